/*
 * Builds the rows for a temperature switch test and marks which point and cycle is being
 * calibrated. When CalTask is set, the control takes the switch test item from the task's profile
 * and rebuilds SetPointInfos. Each measurement point gets one entry, holding one cycle row per
 * group plus shading flags that alternate across all points. A change to CalibrationPointID or
 * CurrentSwtichCycle clears every calibrating flag in SetPointInfos and then flags the matching
 * point and cycle. A rebuild does not reapply that mark; it is set again on the next change of
 * either property.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData
{
    /// <summary>
    /// TemperatureSwitchData.xaml 的交互逻辑
    /// </summary>
    public partial class TemperatureSwitchData : UserControl, INotifyPropertyChanged
    {
        Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItem _TestSwitchItem;
        ObservableCollection<SetPointInfoViewModel> _SetPointInfos;
        /// <summary>
        /// Starts true, the same value a rebuild gives when it produces no cycle rows (0 % 2 == 0).
        /// </summary>
        private bool _IsOtherItemFirstRowDiscoloration = true;

        public TemperatureSwitchData()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty IsSenserProperty =
         DependencyProperty.Register("IsSenser", typeof(bool), typeof(TemperatureSwitchData), new PropertyMetadata(false));
        
        public bool IsSenser
        {
            get { return (bool)GetValue(IsSenserProperty); }
            set { SetValue(IsSenserProperty, value); }
        }

        public static readonly DependencyProperty DUTTestPanelListProperty =
           DependencyProperty.Register("DUTTestPanelList", typeof(ObservableCollection<TemperatureDUTTestPanel>), typeof(TemperatureSwitchData), new PropertyMetadata(null));

        public ObservableCollection<TemperatureDUTTestPanel> DUTTestPanelList
        {
            get { return (ObservableCollection<TemperatureDUTTestPanel>)GetValue(DUTTestPanelListProperty); }
            set { SetValue(DUTTestPanelListProperty, value); }
        }

        /// <summary>
        /// Setting CalTask runs CalTaskChangedCallback, which rebuilds SetPointInfos from the
        /// task's profile.
        /// </summary>
        public static readonly DependencyProperty CalTaskProperty =
            DependencyProperty.Register("CalTask", typeof(TemperatureCalTask), typeof(TemperatureSwitchData), new PropertyMetadata(null, CalTaskChangedCallback));

        public TemperatureCalTask CalTask
        {
            get { return (TemperatureCalTask)GetValue(CalTaskProperty); }
            set { SetValue(CalTaskProperty, value); }
        }

        static void CalTaskChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TemperatureSwitchData us = d as TemperatureSwitchData;
            // A null task leaves the current SetPointInfos as it is; a task with a null profile
            // does the same.
            if (us == null || us.CalTask == null)
                return;

            var profile = us.CalTask.CalProfile;
            if (profile != null)
            {
                // GetTestItem may give no switch item; RefreshCycleInfoViewModel then leaves
                // SetPointInfos empty.
                us.TestSwitchItem = profile.GetTestItem(TemperatureCalibrationItemType.Switch);
                us.RefreshCycleInfoViewModel();
            }
        }

        /// <summary>
        /// A plain property that raises this control's own PropertyChanged rather than a dependency
        /// property; the same holds for IsOtherItemFirstRowDiscoloration and SetPointInfos.
        /// </summary>
        public TemperatureCalibrationItem TestSwitchItem
        {
            get
            {
                return _TestSwitchItem;
            }
            set
            {
                _TestSwitchItem = value;
                OnPropertyChanged("TestSwitchItem");
            }
        }

        public bool IsOtherItemFirstRowDiscoloration
        {
            get
            {
                return _IsOtherItemFirstRowDiscoloration;
            }
            set
            {
                _IsOtherItemFirstRowDiscoloration = value;
                OnPropertyChanged("IsOtherItemFirstRowDiscoloration");
            }
        }

        void RefreshCycleInfoViewModel()
        {
            // The collection is replaced before the checks, so any early return leaves an empty
            // list rather than stale rows.
            SetPointInfos = new ObservableCollection<SetPointInfoViewModel>();

            if (TestSwitchItem == null || CalTask == null || TestSwitchItem.Points == null)
                return;

            // indx counts cycle rows across all points, so shading keeps alternating from one
            // point to the next. With Groups = 3 and two points, the cycles get indx 0,1,2 (shaded
            // true, false, true) and then 3,4,5 (false, true, false). The first result row gets 3
            // % 2 == 0, which is false, and the second gets 6 % 2, which is true.
            var indx = 0;
            foreach (GeneralTemperatureTaskCalPointInfo point in TestSwitchItem.Points) // 测量点
            {
                // Skipped points add no rows and do not advance indx.
                if (point == null || point.TestGroupProgress == null)
                    continue;

                SetPointInfoViewModel vm = new SetPointInfoViewModel();
                vm.BindingSetPoint = point.BindingSetPoint;
                vm.SetPointId = point.InnerID;
                vm.CycleInfos = new ObservableCollection<CycleInfoViewModel>();
                TemperatureSwitchCalPointInfo calPointInfo = point as TemperatureSwitchCalPointInfo;

                vm.OtherInformation = calPointInfo.GetControlTypePointDesc;
                // Groups sets how many cycle rows each point gets; zero gives a point with no
                // cycle rows.
                for (int i = 0; i < TestSwitchItem.Groups; i++) // 循环次数
                {
                    CycleInfoViewModel cvm = new CycleInfoViewModel();
                    // CycleIndex is zero-based for lookup; CycleNumber is one-based for display.
                    cvm.CycleIndex = i;
                    cvm.CycleNumber = i + 1;
                    cvm.IsDiscoloration = (indx++) % 2 == 0;
                    vm.CycleInfos.Add(cvm);
                }
                // The point's result row follows its cycle rows, so its shading continues the same
                // alternation.
                vm.IsResultFirstRowDiscoloration = indx % 2 == 0;
                SetPointInfos.Add(vm);
            }

            // Shading for the row after all points, using the final count.
            IsOtherItemFirstRowDiscoloration = indx % 2 == 0;
        }

        public ObservableCollection<SetPointInfoViewModel> SetPointInfos
        {
            get
            {
                return _SetPointInfos;
            }
            set
            {
                _SetPointInfos = value;
                OnPropertyChanged("SetPointInfos");
            }
        }

        /// <summary>
        /// Both this property and CurrentSwtichCycle use RefreshCalibrationProgress as their change
        /// callback.
        /// </summary>
        public static readonly DependencyProperty CalibrationPointIDProperty =
       DependencyProperty.Register("CalibrationPointID", typeof(string), typeof(TemperatureSwitchData), new PropertyMetadata("1", RefreshCalibrationProgress));

        /// <summary>
        /// 当前正在校准的测量点ID,用这个来高亮正在校准的测量点
        /// </summary>
        public string CalibrationPointID
        {
            get { return (string)GetValue(CalibrationPointIDProperty); }
            set { SetValue(CalibrationPointIDProperty, value); }
        }

        /// <summary>
        /// One-based: a value of 1 marks CycleIndex 0, and the default 0 matches no cycle row.
        /// </summary>
        public static readonly DependencyProperty CurrentSwtichCycleProperty =
           DependencyProperty.Register("CurrentSwtichCycle", typeof(int), typeof(TemperatureSwitchData), new PropertyMetadata(0, RefreshCalibrationProgress));

        /// <summary>
        /// 当前正在校准的测量点循环次数,用这个来高亮正在校准的测量点的循环次数
        /// </summary>
        public int CurrentSwtichCycle
        {
            get { return (int)GetValue(CurrentSwtichCycleProperty); }
            set { SetValue(CurrentSwtichCycleProperty, value); }
        }

        /// <summary>
        /// Clears every calibrating flag and then sets it on at most one point and one of its
        /// cycles.
        /// </summary>
        static void RefreshCalibrationProgress(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TemperatureSwitchData us = d as TemperatureSwitchData;
            if (us == null || us.SetPointInfos == null)
                return;

            foreach (SetPointInfoViewModel setPointInfo in us.SetPointInfos)
            {
                setPointInfo.ResetCalibrationState();
            }

            // Matches the point's InnerID, stored as SetPointId, and takes the first entry if IDs
            // repeat. If nothing matches, every flag stays cleared.
            var pointInfo = us.SetPointInfos.FirstOrDefault(s => s.SetPointId == us.CalibrationPointID);
            if (pointInfo != null)
            {
                pointInfo.IsCalibrating = true;
                // For example, CurrentSwtichCycle = 2 marks the cycle with CycleIndex 1, which
                // shows as CycleNumber 2.
                var cy = pointInfo.CycleInfos.FirstOrDefault(c => c.CycleIndex == us.CurrentSwtichCycle - 1);
                if (cy != null)
                {
                    cy.IsCalibrating = true;
                }
            }
        }

        /// <summary>
        /// One entry per measurement point. It holds that point's cycle rows, its description text
        /// and the shading of its result row.
        /// </summary>
        public class SetPointInfoViewModel : SimpleViewModel
        {
            string _BindingSetPoint;
            public string BindingSetPoint
            {
                get { return this._BindingSetPoint; }
                set { SetPropertyValue(ref _BindingSetPoint, value, () => BindingSetPoint); }
            }
            string _SetPointId;
            public string SetPointId
            {
                get { return this._SetPointId; }
                set { SetPropertyValue(ref _SetPointId, value, () => SetPointId); }
            }
            private bool _IsCalibrating;
            public bool IsCalibrating
            {
                get { return this._IsCalibrating; }
                set { SetPropertyValue(ref _IsCalibrating, value, () => IsCalibrating); }
            }
            ObservableCollection<CycleInfoViewModel> _CycleInfos;
            public ObservableCollection<CycleInfoViewModel> CycleInfos
            {
                get { return this._CycleInfos; }
                set { SetPropertyValue(ref _CycleInfos, value, () => CycleInfos); }
            }
            bool _IsResultFirstRowDiscoloration;
            public bool IsResultFirstRowDiscoloration
            {
                get { return this._IsResultFirstRowDiscoloration; }
                set { SetPropertyValue(ref _IsResultFirstRowDiscoloration, value, () => IsResultFirstRowDiscoloration); }
            }

            string _OtherInformation;
            public string OtherInformation
            {
                get { return this._OtherInformation; }
                set { SetPropertyValue(ref _OtherInformation, value, () => OtherInformation); }
            }
            /// <summary>
            /// 重置校准状态
            /// </summary>
            public void ResetCalibrationState()
            {
                IsCalibrating = false;
                // A null cycle list is allowed here; only the point's own flag is then cleared.
                if (CycleInfos != null)
                {
                    foreach (CycleInfoViewModel cycleInfo in CycleInfos)
                        cycleInfo.IsCalibrating = false;
                }
            }

        }

        /// <summary>
        /// One cycle row within a point, with its zero-based index, one-based number, calibrating
        /// mark and alternating shading.
        /// </summary>
        public class CycleInfoViewModel : SimpleViewModel
        {
            private int _CycleIndex;
            public int CycleIndex
            {
                get { return _CycleIndex; }
                set { SetPropertyValue(ref _CycleIndex, value, () => CycleIndex); }
            }
            private int _CycleNumber;
            public int CycleNumber
            {
                get { return _CycleNumber; }
                set { SetPropertyValue(ref _CycleNumber, value, () => CycleNumber); }
            }
            private bool _IsCalibrating;
            public bool IsCalibrating
            {
                get { return this._IsCalibrating; }
                set { SetPropertyValue(ref _IsCalibrating, value, () => IsCalibrating); }
            }
            bool _IsDiscoloration;
            public bool IsDiscoloration
            {
                get { return this._IsDiscoloration; }
                set { SetPropertyValue(ref _IsDiscoloration, value, () => IsDiscoloration); }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Raises change notices for the plain properties of this control so XAML bindings to them
        /// refresh.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
