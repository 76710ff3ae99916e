/*
 * Builds and maintains the row model for a temperature-switch calibration table. Assigning CalTask
 * pulls the switch test item from its profile, and RefreshCycleInfoViewModel turns each set point
 * into a group with one cycle row per test group, striping rows by a running counter. Changing
 * CalibrationPointID or CurrentSwtichCycle clears every in-progress flag and sets the matching
 * point and cycle. CLR properties notify through this control's own PropertyChanged event.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData {
    /// <summary>
    /// 摘要:
    ///     TemperatureSwitchJJF1632Data.xaml 的交互逻辑
    /// </summary>
    public partial class TemperatureSwitchJJF1632Data : UserControl, INotifyPropertyChanged {
        /// <summary>
        /// Starts true so the rows after the table are striped before any task loads;
        /// RefreshCycleInfoViewModel overwrites it with the parity of the final row count.
        /// </summary>
        private bool _IsOtherItemFirstRowDiscoloration = true;
        public TemperatureSwitchJJF1632Data() {
            InitializeComponent();

        }

        //***********************是否是传感器通道*******************************
        public bool IsSenser {
            get {
                return (bool)GetValue(IsSenserProperty);
            }
            set {
                SetValue(IsSenserProperty, value);
            }
        }

        public static readonly DependencyProperty IsSenserProperty =
               DependencyProperty.Register("IsSenser", typeof(bool), typeof(TemperatureSwitchJJF1632Data), new PropertyMetadata(false));



        public ObservableCollection<TemperatureDUTTestPanel> DUTTestPanelList {
            get {
                return (ObservableCollection<TemperatureDUTTestPanel>)GetValue(DUTTestPanelListProperty);
            }
            set {
                SetValue(DUTTestPanelListProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for DUTTestPanelList.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DUTTestPanelListProperty =
            DependencyProperty.Register("DUTTestPanelList", typeof(ObservableCollection<TemperatureDUTTestPanel>), typeof(TemperatureSwitchJJF1632Data), new PropertyMetadata(null));



        #region 温度开关参数

        public TemperatureCalTask CalTask {
            get {
                return (TemperatureCalTask)GetValue(CalTaskProperty);
            }
            set {
                SetValue(CalTaskProperty, value);
            }
        }

        /// <summary>
        /// Each new CalTask reference fires CalTaskChangedCallback, the only path that rebuilds
        /// SetPointInfos; changing members inside the same task object does not trigger it.
        /// </summary>
        public static readonly DependencyProperty CalTaskProperty =
            DependencyProperty.Register("CalTask", typeof(TemperatureCalTask), typeof(TemperatureSwitchJJF1632Data), new PropertyMetadata(null, new PropertyChangedCallback(CalTaskChangedCallback)));

        /// <summary>
        /// A null task, or a task whose CalProfile is null, returns before any rebuild, so the
        /// previous SetPointInfos stays in place.
        /// </summary>
        private static void CalTaskChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            TemperatureSwitchJJF1632Data ctrl = d as TemperatureSwitchJJF1632Data;
            if (ctrl == null || ctrl.CalTask == null)
                return;

            TemperatureCalibrationProfile profile = ctrl.CalTask.CalProfile;
            if (profile != null) {
                // TestSwitchItem must be set first because the rebuild reads it; a null result
                // from GetTestItem ends in an empty collection.
                ctrl.TestSwitchItem = profile.GetTestItem(TemperatureCalibrationItemType.Switch);
                ctrl.RefreshCycleInfoViewModel();
            }

        }

        private TemperatureCalibrationItem _TestSwitchItem;


        public TemperatureCalibrationItem TestSwitchItem {

            get { return _TestSwitchItem; }
            set {
                _TestSwitchItem = value;
                OnPropertyChanged("TestSwitchItem");
            }
        }
        public bool IsOtherItemFirstRowDiscoloration {

            get { return _IsOtherItemFirstRowDiscoloration; }
            set {
                _IsOtherItemFirstRowDiscoloration = value;
                OnPropertyChanged("IsOtherItemFirstRowDiscoloration");
            }
        }

        /// <summary>
        /// A single counter, rowIndex, runs across all set points so striping alternates through
        /// the whole table. Example with two points and Groups = 3: the cycle rows take counts 0 to
        /// 2 (striped, plain, striped) and then 3 to 5 (plain, striped, plain). The result rows get
        /// 3 % 2 == 0, which is false, and then 6 % 2 == 0, which is true.
        /// IsOtherItemFirstRowDiscoloration ends true.
        /// </summary>
        private void RefreshCycleInfoViewModel() {
            // The collection is replaced before the guard, so a missing item, task or point list
            // leaves an empty table rather than the previous task's rows.
            SetPointInfos = new ObservableCollection<SetPointInfoViewModel>();
            if (TestSwitchItem == null || CalTask == null || TestSwitchItem.Points == null)
                return;

            int rowIndex = 0;
            foreach (GeneralTemperatureTaskCalPointInfo pointInfo in TestSwitchItem.Points) {
                // Skipped points use no row count, so they do not shift the striping.
                if (pointInfo == null || pointInfo.TestGroupProgress == null)
                    continue;

                var setPoinfViewModel = new SetPointInfoViewModel();
                setPoinfViewModel.BindingSetPoint = pointInfo.BindingSetPoint;
                setPoinfViewModel.SetPointId = pointInfo.InnerID;
                setPoinfViewModel.CycleInfos = new ObservableCollection<CycleInfoViewModel>();
                // Assumes every point is a TemperatureSwitchCalPointInfo; for any other type the
                // as-cast yields null and reading GetControlTypePointDesc throws.
                setPoinfViewModel.OtherInformation = (pointInfo as TemperatureSwitchCalPointInfo).GetControlTypePointDesc;
               
                // Groups sets the number of cycle rows per point; zero or a negative value gives a
                // point with a result row and no cycles.
                for (int i = 0; i < TestSwitchItem.Groups; i++) {
                    var cycleInfoViewModel = new CycleInfoViewModel();
                    // CycleIndex is zero-based and is matched against CurrentSwtichCycle - 1 when
                    // progress is refreshed; CycleNumber is its one-based counterpart.
                    cycleInfoViewModel.CycleIndex = i;
                    cycleInfoViewModel.CycleNumber = i + 1;
                    // The post-increment tests parity before counting this row, so the table's
                    // first cycle row is striped.
                    cycleInfoViewModel.IsDiscoloration = rowIndex++ % 2 == 0;
                    setPoinfViewModel.CycleInfos.Add(cycleInfoViewModel);
                }

                // The result row takes the parity of the next count without incrementing it, so
                // its stripe flag equals that of the next included point's first cycle row.
                setPoinfViewModel.IsResultFirstRowDiscoloration = rowIndex % 2 == 0;
                SetPointInfos.Add(setPoinfViewModel);
            }

            // This line is reached only after the loop, so when the loop added no rows rowIndex is
            // 0 and the flag becomes true.
            IsOtherItemFirstRowDiscoloration = rowIndex % 2 == 0;

        }

        private ObservableCollection<SetPointInfoViewModel> _SetPointInfos;

        /// <summary>
        /// RefreshCycleInfoViewModel raises PropertyChanged once for the new empty collection; rows
        /// added afterwards reach bindings through ObservableCollection's own notifications.
        /// </summary>
        public ObservableCollection<SetPointInfoViewModel> SetPointInfos {
            get { return _SetPointInfos; }
            set {
                _SetPointInfos = value;
                OnPropertyChanged("SetPointInfos");
            }
        }


        public class SetPointInfoViewModel : SimpleViewModel {
            private String _BindingSetPoint;

            public String BindingSetPoint {
                get { return _BindingSetPoint; }
                set {
                    SetPropertyValue(ref _BindingSetPoint, value, () => BindingSetPoint);
                }
            }


            private String _SetPointId;

            public String SetPointId {
                get { return _SetPointId; }
                set {
                    SetPropertyValue(ref _SetPointId, value, () => SetPointId);
                }
            }


            private bool _IsCalibrating;  //当前校正点

            public bool IsCalibrating {
                get { return _IsCalibrating; }
                set {
                    SetPropertyValue(ref _IsCalibrating, value, () => IsCalibrating);
                }
            }

            private ObservableCollection<CycleInfoViewModel> _CycleInfos;

            public ObservableCollection<CycleInfoViewModel> CycleInfos {
                get { return _CycleInfos; }
                set {
                    SetPropertyValue(ref _CycleInfos, value, () => CycleInfos);
                }
            }

            private bool _IsResultFirstRowDiscoloration;

            public bool IsResultFirstRowDiscoloration {
                get { return _IsResultFirstRowDiscoloration; }
                set {
                    SetPropertyValue(ref _IsResultFirstRowDiscoloration, value, () => IsResultFirstRowDiscoloration);
                }
            }


            private String _OtherInformation;

            public String OtherInformation {
                get { return _OtherInformation; }
                set {
                    SetPropertyValue(ref _OtherInformation, value, () => OtherInformation);
                }
            }

            /// <summary>
            /// Clears the point's flag and the flag on each of its cycles; when CycleInfos is null,
            /// only the point's own flag is cleared.
            /// </summary>
            public void ResetCalibrationState() {
                IsCalibrating = false;
                if (CycleInfos != null) {
                    foreach (var item in CycleInfos)
                        item.IsCalibrating = false;
                }
            }

        }

        public class CycleInfoViewModel : SimpleViewModel {
            private int _CycleIndex;

            public int CycleIndex {
                get { return _CycleIndex; }
                set {
                    SetPropertyValue(ref _CycleIndex, value, () => CycleIndex);
                }
            }


            private int _CycleNumber;

            public int CycleNumber {
                get { return _CycleNumber; }
                set {
                    SetPropertyValue(ref _CycleNumber, value, () => CycleNumber);
                }
            }


            private bool _IsCalibrating;

            public bool IsCalibrating {
                get { return _IsCalibrating; }
                set {
                    SetPropertyValue(ref _IsCalibrating, value, () => IsCalibrating);
                }
            }


            private bool _IsDiscoloration;

            public bool IsDiscoloration {
                get { return _IsDiscoloration; }
                set {
                    SetPropertyValue(ref _IsDiscoloration, value, () => IsDiscoloration);
                }
            }

        }

        #endregion



        /// <summary>
        /// 當前工序
        /// </summary>
        public string CalibrationPointID {
            // The default is "1", so a cycle change that arrives before this property is bound
            // matches the set point whose InnerID is "1"; changes run RefreshCalibrationProgress.
            get { return (string)GetValue(CalibrationPointIDProperty); }
            set { SetValue(CalibrationPointIDProperty, value); }
        }

        // Using a DependencyProperty as the backing store for CalibrationPointID.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CalibrationPointIDProperty =
            DependencyProperty.Register("CalibrationPointID", typeof(string), typeof(TemperatureSwitchJJF1632Data), new PropertyMetadata("1", new PropertyChangedCallback(RefreshCalibrationProgress)));


        /// <summary>
        /// 当前校正循环
        /// </summary>
        public int CurrentSwtichCycle {
            // Counts cycles from one; the default 0 maps to CycleIndex -1, which matches no row,
            // so only the set point is highlighted.
            get { return (int)GetValue(CurrentSwtichCycleProperty); }
            set { SetValue(CurrentSwtichCycleProperty, value); }
        }
        // Using a DependencyProperty as the backing store for CurrentSwtichCycle.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CurrentSwtichCycleProperty =
            DependencyProperty.Register("CurrentSwtichCycle", typeof(int), typeof(TemperatureSwitchJJF1632Data), new PropertyMetadata(0, new PropertyChangedCallback(RefreshCalibrationProgress)));

        /// <summary>
        /// Shared callback for both progress properties. Example: an ID of "2" and cycle 3 mark the
        /// point with SetPointId "2" and its row with CycleIndex 2. It runs only when one of the
        /// two values changes, so rows rebuilt for a new CalTask carry no highlight until the next
        /// change.
        /// </summary>
        private static void RefreshCalibrationProgress(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            TemperatureSwitchJJF1632Data temperatureSwitchData = d as TemperatureSwitchJJF1632Data;
            if (temperatureSwitchData == null || temperatureSwitchData.SetPointInfos == null)
                return;

            foreach (var item in temperatureSwitchData.SetPointInfos) {
                item.ResetCalibrationState();
            }

            // String == compares ordinally; FirstOrDefault marks only the earliest of any
            // duplicate IDs, and no match leaves every flag cleared.
            var setpointInfo = temperatureSwitchData.SetPointInfos.FirstOrDefault(s => s.SetPointId == temperatureSwitchData.CalibrationPointID);

            if (setpointInfo != null) {
                setpointInfo.IsCalibrating = true;
                var cycleInfo = setpointInfo.CycleInfos.FirstOrDefault(c => c.CycleIndex == temperatureSwitchData.CurrentSwtichCycle - 1);
                if (cycleInfo != null) {
                    cycleInfo.IsCalibrating = true;
                }
            }

        }
        #region INotifyPropertyChanged成员

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Used only for the CLR properties; the dependency properties notify through the WPF
        /// property system instead.
        /// </summary>
        private void OnPropertyChanged(string propertyName) {

            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }
        #endregion
    }
}
