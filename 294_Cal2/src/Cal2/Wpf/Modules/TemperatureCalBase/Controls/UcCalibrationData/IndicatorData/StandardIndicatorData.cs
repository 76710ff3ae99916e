/*
 * Builds the view models behind a temperature indicator data table, with one block per test cycle
 * and one row per set point, and marks the row now being calibrated. Setting CalTask fetches the
 * profile's Indicator test item and rebuilds CycleInfos. Each rebuild also sets the alternating
 * row colouring and, for each point, the index of its first calibrating UUT. Any change to
 * CalibrationPointID, CalibrationGroup or IsAscCalibration, and the end of every rebuild, clears
 * all rows' calibrating flags and then sets the ascending or descending flag on the matching row.
 * The partial subclasses only call InitializeComponent, so they share this logic through
 * TemperatureIndicatorData.
 */
namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData.IndicatorData
{
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.Windows.Mvvm;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public partial class StandardIndicatorDataPanel : UserControl
    {
        /// <summary>
        /// Registered with a default of false and no change callback.
        /// </summary>
        public static readonly DependencyProperty IsSimpleCalibrationProperty =
            DependencyProperty.Register("IsSimpleCalibration", typeof(bool), typeof(StandardIndicatorDataPanel), new PropertyMetadata(false));

        public StandardIndicatorDataPanel() { InitializeComponent(); }

        public bool IsSimpleCalibration
        {
            get { return (bool)GetValue(IsSimpleCalibrationProperty); }
            set { SetValue(IsSimpleCalibrationProperty, value); }
        }
    }

    public partial class STCIndicatorData : TemperatureIndicatorData
    {
        public STCIndicatorData()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Base for the indicator panels: inputs arrive through dependency properties, and the CLR
    /// properties TestIndicatorItem, CycleInfos and IsOtherItemFirstRowDiscoloration report changes
    /// through INotifyPropertyChanged.
    /// </summary>
    public class TemperatureIndicatorData : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Has no change callback, so assigning a new list does not rebuild CycleInfos.
        /// </summary>
        public static readonly DependencyProperty DUTTestPanelListProperty =
            DependencyProperty.Register("DUTTestPanelList", typeof(ObservableCollection<ViewModels.TemperatureDUTTestPanel>), typeof(TemperatureIndicatorData), new PropertyMetadata(null));

        public ObservableCollection<ViewModels.TemperatureDUTTestPanel> DUTTestPanelList
        {
            get { return (ObservableCollection<ViewModels.TemperatureDUTTestPanel>)GetValue(DUTTestPanelListProperty); }
            set { SetValue(DUTTestPanelListProperty, value); }
        }

        public static readonly DependencyProperty CalTaskProperty =
            DependencyProperty.Register("CalTask", typeof(TemperatureCalTask), typeof(TemperatureIndicatorData),
            new PropertyMetadata(null, CalTaskChangedCallback));

        public TemperatureCalTask CalTask
        {
            get { return (TemperatureCalTask)GetValue(CalTaskProperty); }
            set { SetValue(CalTaskProperty, value); }
        }
        /// <summary>
        /// If the new task is null or has no CalProfile, the method returns early, so
        /// TestIndicatorItem and CycleInfos keep their previous values rather than being cleared.
        /// </summary>
        private static void CalTaskChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is TemperatureIndicatorData temIndicatorData) || temIndicatorData.CalTask == null) return;
            var calProfile = temIndicatorData.CalTask.CalProfile;
            if (calProfile != null)
            {
                temIndicatorData.TestIndicatorItem = calProfile.GetTestItem(Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItemType.Indicator);
                // Must come after the TestIndicatorItem assignment, because the rebuild reads that
                // property; if the item is null the rebuild leaves CycleInfos empty.
                temIndicatorData.RefreshCycleInfoViewModel();
            }
        }

        private Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItem _TestIndicatorItem;
        public Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItem TestIndicatorItem
        {
            get { return _TestIndicatorItem; }
            set { _TestIndicatorItem = value; OnPropertyChanged("TestIndicatorItem"); }
        }

        private ObservableCollection<CycleInfoViewModel> _CycleInfos;
        public ObservableCollection<CycleInfoViewModel> CycleInfos
        {
            get { return _CycleInfos; }
            set { _CycleInfos = value; OnPropertyChanged("CycleInfos"); }
        }

        /// <summary>
        /// Starts true before any rebuild; afterwards it holds the colouring the row following this
        /// table's last row should take, so the alternation can continue past this table.
        /// </summary>
        private bool _IsOtherItemFirstRowDiscoloration = true;
        public bool IsOtherItemFirstRowDiscoloration
        {
            get { return _IsOtherItemFirstRowDiscoloration; }
            set { _IsOtherItemFirstRowDiscoloration = value; OnPropertyChanged("IsOtherItemFirstRowDiscoloration"); }
        }

        /// <summary>
        /// Replaces CycleInfos with fresh rows for every group of TestIndicatorItem, then reapplies
        /// the current calibration position to them.
        /// </summary>
        private void RefreshCycleInfoViewModel()
        {
            // Assigned before the null checks, so a missing item, task or point list leaves an
            // empty table instead of stale rows.
            CycleInfos = new ObservableCollection<CycleInfoViewModel>();
            if (TestIndicatorItem == null || CalTask == null || TestIndicatorItem.Points == null) return;
            //点号及UUT索引表
            Dictionary<string, int> pointUUTIndexDic = new Dictionary<string, int>();
            // Maps each set-point key to the lowest UUTList index whose UUT is calibrating and is
            // listed in that key's config; keys with no such UUT get no entry.
            if (TestIndicatorItem.SetPointConfigDicts != null && CalTask.UUTList != null)
            {
                foreach (var setPointConfig in TestIndicatorItem.SetPointConfigDicts)
                {
                    for (int i = 0; i < CalTask.UUTList.Count; i++)
                    {
                        var uut = CalTask.UUTList[i];
                        if (uut != null && uut.IsCalibrating && setPointConfig.Value.Contains(uut.UUTID))
                        {
                            // Dictionary.Add throws if the same key comes up twice while
                            // enumerating SetPointConfigDicts.
                            pointUUTIndexDic.Add(setPointConfig.Key, i);
                            // Stops at the first match, so if UUTs 0 and 2 both qualify the point
                            // records 0.
                            break;
                        }
                    }
                }
            }
            //对称模式下双向变色
            bool isSymmetric = CalTask.CalProfile != null && CalTask.CalProfile.PointDivisionMethod == CalibrationPointDivisionMethod.Symmetric;
            // Row counter shared by all cycles and never reset per cycle. With two cycles of two
            // one-way points each, the rows colour true, false, true, false and the counter ends
            // at 4.
            int discoloration = 0;
            // A Groups value of zero or less produces no cycles.
            for (int i = 0; i < TestIndicatorItem.Groups; i++)
            {
                CycleInfoViewModel cycleInfo = new CycleInfoViewModel();
                cycleInfo.CycleIndex = i;
                cycleInfo.CycleNumber = i + 1;
                // Cycle numbers are shown only when there is more than one group.
                cycleInfo.IsShowCycleNumber = TestIndicatorItem.Groups > 1;
                cycleInfo.SetPointInfos = new ObservableCollection<SetPointInfoViewModel>();
                foreach (var setPoint in TestIndicatorItem.Points)
                {
                    if (setPoint?.TestGroupProgress == null) continue;
                    // A point appears in cycle i only if its progress list has an entry for i, so
                    // a point with fewer entries drops out of later cycles.
                    if (i < setPoint.TestGroupProgress.Count)
                    {
                        SetPointInfoViewModel setPointInfo = new SetPointInfoViewModel();
                        setPointInfo.BindingSetPoint = setPoint.BindingSetPoint;
                        setPointInfo.CycleIndex = i;
                        setPointInfo.SetPointId = setPoint.InnerID;
                        // A point without a map entry keeps the default FirstCalPointUUTIndex of
                        // 0.
                        if (pointUUTIndexDic.ContainsKey(setPointInfo.SetPointId))
                            setPointInfo.FirstCalPointUUTIndex = pointUUTIndexDic[setPointInfo.SetPointId];
                        var progress = setPoint.TestGroupProgress[i];
                        // A row is a round trip only in Symmetric division mode and only when both
                        // directions are visible for this cycle.
                        if (isSymmetric && progress.IsVisibleAsc && progress.IsVisibleDesc)
                        {
                            setPointInfo.IsRoundTrip = true;
                        }
                        // A round trip uses two counter steps: at counter 0, ascending gets true
                        // and descending (at 1) gets false, so the next point starts at 2 and gets
                        // true again.
                        setPointInfo.IsAscDiscoloration = discoloration++ % 2 == 0;
                        if (setPointInfo.IsRoundTrip) setPointInfo.IsDescDiscoloration = discoloration++ % 2 == 0;
                        cycleInfo.SetPointInfos.Add(setPointInfo);
                    }
                }
                CycleInfos.Add(cycleInfo);
            }
            // An even total row count means the row after this table gets colouring.
            IsOtherItemFirstRowDiscoloration = discoloration % 2 == 0;
            // Reapplies the current point, group and direction to the new rows; the callback never
            // reads its event args, so default is passed.
            RefreshCalibrationProgress(this, default);
        }

        /// <summary>
        /// Compared with SetPointId, which is the point's InnerID, to find the active row; the
        /// default is "1".
        /// </summary>
        public static readonly DependencyProperty CalibrationPointIDProperty =
            DependencyProperty.Register("CalibrationPointID", typeof(string), typeof(TemperatureIndicatorData), new PropertyMetadata("1", RefreshCalibrationProgress));
        public string CalibrationPointID
        {
            get { return (string)GetValue(CalibrationPointIDProperty); }
            set { SetValue(CalibrationPointIDProperty, value); }
        }

        /// <summary>
        /// One-based: group g matches CycleIndex g - 1, so the default 0 matches no cycle and no
        /// row gets marked.
        /// </summary>
        public static readonly DependencyProperty CalibrationGroupProperty =
            DependencyProperty.Register("CalibrationGroup", typeof(int), typeof(TemperatureIndicatorData), new PropertyMetadata(0, RefreshCalibrationProgress));
        public int CalibrationGroup
        {
            get { return (int)GetValue(CalibrationGroupProperty); }
            set { SetValue(CalibrationGroupProperty, value); }
        }

        /// <summary>
        /// Selects which flag the active row receives: true sets IsAscCalibrating, false sets
        /// IsDescCalibrating.
        /// </summary>
        public static readonly DependencyProperty IsAscCalibrationProperty =
            DependencyProperty.Register("IsAscCalibration", typeof(bool), typeof(TemperatureIndicatorData), new PropertyMetadata(true, RefreshCalibrationProgress));
        public bool IsAscCalibration
        {
            get { return (bool)GetValue(IsAscCalibrationProperty); }
            set { SetValue(IsAscCalibrationProperty, value); }
        }
        /// <summary>
        /// Shared change callback for the three position properties, also called directly after a
        /// rebuild. For example, group 2, point "3" and descending find the cycle with CycleIndex 1
        /// and set IsDescCalibrating on its row "3".
        /// </summary>
        private static void RefreshCalibrationProgress(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Does nothing before the first rebuild, while CycleInfos is still null.
            if (!(d is TemperatureIndicatorData temIndicatorData) || temIndicatorData.CycleInfos == null) return;
            foreach (var cycle in temIndicatorData.CycleInfos)
            {
                // Clears every cycle first, so only the first matching row stays flagged.
                cycle.ResetCalibrationState();
            }
            CycleInfoViewModel cyclePanel = temIndicatorData.CycleInfos.FirstOrDefault(c => c.CycleIndex == (temIndicatorData.CalibrationGroup - 1));
            if (cyclePanel != null && cyclePanel.SetPointInfos != null)
            {
                var setPointPanel = cyclePanel.SetPointInfos.FirstOrDefault(s => s.SetPointId == temIndicatorData.CalibrationPointID);
                if (setPointPanel != null)
                {
                    if (temIndicatorData.IsAscCalibration) setPointPanel.IsAscCalibrating = true;
                    else setPointPanel.IsDescCalibrating = true;
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Takes the property name as a string literal, so renaming a property also means changing
        /// the string passed here.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// 校验循环信息
    /// </summary>
    public class CycleInfoViewModel : Cal2.Windows.Mvvm.SimpleViewModel
    {
        /// <summary>
        /// Zero-based index that RefreshCalibrationProgress compares with CalibrationGroup - 1.
        /// </summary>
        private int _CycleIndex;
        public int CycleIndex
        {
            get { return _CycleIndex; }
            set { SetPropertyValue(ref _CycleIndex, value, () => CycleIndex); }
        }

        /// <summary>
        /// Display number, always set to CycleIndex + 1 during a rebuild.
        /// </summary>
        private int _CycleNumber;
        public int CycleNumber
        {
            get { return _CycleNumber; }
            set { SetPropertyValue(ref _CycleNumber, value, () => CycleNumber); }
        }

        private bool _IsShowCycleNumber;
        public bool IsShowCycleNumber
        {
            get { return _IsShowCycleNumber; }
            set { SetPropertyValue(ref _IsShowCycleNumber, value, () => IsShowCycleNumber); }
        }

        private ObservableCollection<SetPointInfoViewModel> _SetPointInfos;
        public ObservableCollection<SetPointInfoViewModel> SetPointInfos
        {
            get { return _SetPointInfos; }
            set { SetPropertyValue(ref _SetPointInfos, value, () => SetPointInfos); }
        }

        /// <summary>
        /// Clears both direction flags on every row of this cycle; a null SetPointInfos is skipped.
        /// </summary>
        public void ResetCalibrationState()
        {
            if (SetPointInfos != null)
            {
                foreach (var c in SetPointInfos)
                {
                    c.IsAscCalibrating = false;
                    c.IsDescCalibrating = false;
                }
            }
        }
    }

    /// <summary>
    /// 单点视图模型
    /// </summary>
    public class SetPointInfoViewModel : Windows.Mvvm.SimpleViewModel
    {
        /// <summary>
        /// Copied from the owning cycle's index during a rebuild.
        /// </summary>
        private int _CycleIndex;
        public int CycleIndex
        {
            get { return _CycleIndex; }
            set { SetPropertyValue(ref _CycleIndex, value, () => CycleIndex); }
        }

        private string _BindingSetPoint;
        public string BindingSetPoint
        {
            get { return _BindingSetPoint; }
            set { SetPropertyValue(ref _BindingSetPoint, value, () => BindingSetPoint); }
        }

        /// <summary>
        /// Holds the point's InnerID, which is the key used for both the UUT map and the
        /// CalibrationPointID match.
        /// </summary>
        private string _SetPointId;
        public string SetPointId
        {
            get { return _SetPointId; }
            set { SetPropertyValue(ref _SetPointId, value, () => SetPointId); }
        }

        /// <summary>
        /// True only for Symmetric mode with both directions visible; such a row gets its own
        /// descending colouring.
        /// </summary>
        private bool _IsRoundTrip;
        public bool IsRoundTrip
        {
            get { return _IsRoundTrip; }
            set { SetPropertyValue(ref _IsRoundTrip, value, () => IsRoundTrip); }
        }

        private bool _IsAscCalibrating;
        public bool IsAscCalibrating
        {
            get { return _IsAscCalibrating; }
            set { SetPropertyValue(ref _IsAscCalibrating, value, () => IsAscCalibrating); }
        }

        /// <summary>
        /// Can be set by RefreshCalibrationProgress even when IsRoundTrip is false, since that
        /// method does not check IsRoundTrip.
        /// </summary>
        private bool _IsDescCalibrating;
        public bool IsDescCalibrating
        {
            get { return _IsDescCalibrating; }
            set { SetPropertyValue(ref _IsDescCalibrating, value, () => IsDescCalibrating); }
        }

        /// <summary>
        /// Stays 0 when the point has no calibrating UUT in the map, which is the same value as a
        /// match on the first UUT.
        /// </summary>
        private int _FirstCalPointUUTIndex = 0;
        public int FirstCalPointUUTIndex
        {
            get { return _FirstCalPointUUTIndex; }
            set { SetPropertyValue(ref _FirstCalPointUUTIndex, value, () => FirstCalPointUUTIndex); }
        }

        private bool _IsAscDiscoloration;
        public bool IsAscDiscoloration
        {
            get { return _IsAscDiscoloration; }
            set { SetPropertyValue(ref _IsAscDiscoloration, value, () => IsAscDiscoloration); }
        }

        /// <summary>
        /// Set only for round-trip rows; on other rows it stays false.
        /// </summary>
        private bool _IsDescDiscoloration;
        public bool IsDescDiscoloration
        {
            get { return _IsDescDiscoloration; }
            set { SetPropertyValue(ref _IsDescDiscoloration, value, () => IsDescDiscoloration); }
        }
    }

    public partial class BimetalThermometerIndicatorData : TemperatureIndicatorData
    {
        /// <summary>
        /// Adds nothing beyond its XAML and inherits the cycle building and progress marking.
        /// </summary>
        public BimetalThermometerIndicatorData()
        {
            InitializeComponent();
        }
    }

    public partial class ThermometerIndicatorData : TemperatureIndicatorData
    {
        public ThermometerIndicatorData()
        {
            InitializeComponent();
        }
    }

    public partial class TransformerWindingThermometerIndicatorData : TemperatureIndicatorData
    {
        public TransformerWindingThermometerIndicatorData()
        {
            InitializeComponent();
        }
    }

    public partial class TransmitterIndicatorData : TemperatureIndicatorData
    {
        /// <summary>
        /// Same as the other subclasses: only the markup differs.
        /// </summary>
        public TransmitterIndicatorData()
        {
            InitializeComponent();
        }
    }
}
