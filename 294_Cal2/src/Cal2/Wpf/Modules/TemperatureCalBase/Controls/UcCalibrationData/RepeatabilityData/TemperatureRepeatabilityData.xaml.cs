/*
 * Turns a temperature calibration task into per-set-point cycle rows for a repeatability panel and
 * marks the cycle being calibrated. Assigning CalTask fetches the profile's indicator test item
 * and rebuilds SetPointInfos: one row per usable point, one cycle per test group, plus the index
 * of the first UUT configured for that point. CalibrationPointID, CalibrationGroup and
 * IsAscCalibration select the active cycle. Any change to them, and every rebuild, clears all
 * flags and then sets the ascending or descending flag on the matching cycle. TestIndicatorItem
 * and SetPointInfos notify through the control's own PropertyChanged event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using System.ComponentModel;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData.RepeatabilityData
{
    /// <summary>
    ///     Panel for repeatability test results.
    /// </summary>
    public class TemperatureRepeatabilityData : UserControl, INotifyPropertyChanged
    {
        #region field


        /// <summary>
        /// Indicator test item taken from the current task's profile; the source of the points,
        /// group count and per-point UUT configuration used when rebuilding.
        /// </summary>
        private TemperatureCalibrationItem _TestIndicatorItem;
        /// <summary>
        /// Replaced with a new collection on every rebuild rather than edited in place.
        /// </summary>
        private ObservableCollection<SetPointInfoViewModel> _SetPointInfos;

        #endregion


        #region public property
        /// <summary>
        /// Registered with no default value and no change callback, so assigning it triggers no
        /// code in this class.
        /// </summary>
        public static readonly DependencyProperty DUTTestPanelListProperty =
            DependencyProperty.Register("DUTTestPanelList", typeof(ObservableCollection<TemperatureDUTTestPanel>), typeof(TemperatureRepeatabilityData), new PropertyMetadata(null, null));

        public ObservableCollection<TemperatureDUTTestPanel> DUTTestPanelList
        {
            get { return (ObservableCollection<TemperatureDUTTestPanel>)GetValue(DUTTestPanelListProperty); }
            set { SetValue(DUTTestPanelListProperty, value); }
        }

        /// <summary>
        /// The callback fires only when a different task object is assigned; changes inside an
        /// already assigned task do not rebuild the set point list.
        /// </summary>
        public static readonly DependencyProperty CalTaskProperty =
            DependencyProperty.Register("CalTask", typeof(TemperatureCalTask), typeof(TemperatureRepeatabilityData), new PropertyMetadata(null, CalTaskChangedCallback));

        public TemperatureCalTask CalTask
        {
            get { return (TemperatureCalTask)GetValue(CalTaskProperty); }
            set { SetValue(CalTaskProperty, value); }
        }

        private static void CalTaskChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var temIndicatorData = d as TemperatureRepeatabilityData;
            // Setting CalTask to null returns here, leaving the previous TestIndicatorItem and
            // SetPointInfos as they were.
            if (temIndicatorData == null || temIndicatorData.CalTask == null) return;
            var profile = temIndicatorData.CalTask.CalProfile;
            if (profile != null)
            {
                // Must be set before the rebuild below, which reads TestIndicatorItem rather than
                // the profile; with a null profile neither step runs.
                temIndicatorData.TestIndicatorItem = profile.GetTestItem(TemperatureCalibrationItemType.Indicator);
                temIndicatorData.RefreshCycleInfoViewModel();
            }
        }

        /// <summary>
        /// Assigning this does not rebuild SetPointInfos by itself; only the CalTask callback
        /// triggers the rebuild.
        /// </summary>
        public TemperatureCalibrationItem TestIndicatorItem
        {
            get { return _TestIndicatorItem; }
            set
            {
                _TestIndicatorItem = value;
                this.OnPropertyChanged("TestIndicatorItem");
            }
        }

        /// <summary>
        /// 刷新设置点周期信息模型。
        /// </summary>
        private void RefreshCycleInfoViewModel()
        {
            // Replaced even when the checks below fail, so missing data yields an empty list
            // rather than stale rows.
            SetPointInfos = new ObservableCollection<SetPointInfoViewModel>();
            // Needs the test item, the task and its point list; without SetPointConfigDicts or
            // UUTList the UUT lookup is skipped and every point keeps index 0.
            if (TestIndicatorItem != null && CalTask != null && TestIndicatorItem.Points != null)
            {
                #region 统计每个温区第一个校准点的UUT
                // Maps each set point key to the position in CalTask.UUTList of the first UUT
                // listed for it. Example: UUTList [A, B, C] and a config whose value holds B and C
                // gives index 1.
                var pointUUTIndexDict = new Dictionary<string, int>();
                if (TestIndicatorItem.SetPointConfigDicts != null && CalTask.UUTList != null)
                {
                    foreach (var config in TestIndicatorItem.SetPointConfigDicts)
                    {
                        for (var i = 0; i < CalTask.UUTList.Count; i++)
                        {
                            var uut = CalTask.UUTList[i];
                            if (uut != null && config.Value.Contains(uut.UUTID))
                            {
                                // Dictionary.Add throws ArgumentException if the same key is added
                                // twice, so config keys must be distinct.
                                pointUUTIndexDict.Add(config.Key, i);
                                // Stopping at the first match keeps the lowest index; a key with
                                // no matching UUT gets no entry.
                                break;
                            }
                        }
                    }
                }
                #endregion

                // Round trips are recognized only when the profile divides points symmetrically; a
                // null profile counts as not symmetric.
                var isSymmetric = CalTask.CalProfile != null && CalTask.CalProfile.PointDivisionMethod == CalibrationPointDivisionMethod.Symmetric;
                // The foreach casts each element to GeneralTemperatureTaskCalPointInfo, so an
                // element of another type throws InvalidCastException.
                foreach (GeneralTemperatureTaskCalPointInfo point in TestIndicatorItem.Points)
                {
                    // Points without progress data are skipped, so SetPointInfos can hold fewer
                    // rows than Points.
                    if (point == null || point.TestGroupProgress == null) continue;
                    var setPointInfo = new SetPointInfoViewModel();
                    setPointInfo.BindingSetPoint = point.BindingSetPoint;
                    setPointInfo.SetPointId = point.InnerID;
                    // Set points with no matching UUT keep the default index 0.
                    if (pointUUTIndexDict.ContainsKey(setPointInfo.SetPointId))
                        setPointInfo.FirstCalPointUUTIndex = pointUUTIndexDict[setPointInfo.SetPointId];
                    setPointInfo.CycleInfos = new ObservableCollection<CycleInfoViewModel>();
                    // Creates min(Groups, TestGroupProgress.Count) cycles. Example: Groups 3 with
                    // two progress entries yields cycles with index 0 and 1, numbered 1 and 2.
                    for (var i = 0; i < TestIndicatorItem.Groups; i++)
                    {
                        if (i < point.TestGroupProgress.Count)
                        {
                            var item = new CycleInfoViewModel();
                            item.CycleIndex = i;
                            item.CycleNumber = i + 1;
                            // Judged by Groups rather than by how many cycles were actually
                            // created for this point.
                            item.IsShowCycleNumber = TestIndicatorItem.Groups > 1;
                            item.SetPointId = point.InnerID;
                            var progress = point.TestGroupProgress[i];
                            // Example: with a symmetric profile and both the ascending and
                            // descending legs visible in this group, the cycle is a round trip;
                            // otherwise it stays false.
                            if (isSymmetric && progress.IsVisibleAsc && progress.IsVisibleDesc) item.IsRoundTrip = true;
                            setPointInfo.CycleInfos.Add(item);
                        }
                    }
                    SetPointInfos.Add(setPointInfo);
                }

                // Reapplies the current point, group and direction selection to the new cycles,
                // which start with all calibrating flags false.
                RefreshCalibrationProgress(this, new DependencyPropertyChangedEventArgs());
            }
        }

        /// <summary>
        /// 设置点信息模型。
        /// </summary>
        public ObservableCollection<SetPointInfoViewModel> SetPointInfos
        {
            get { return _SetPointInfos; }
            set
            {
                _SetPointInfos = value;
                this.OnPropertyChanged("SetPointInfos");
            }
        }

        /// <summary>
        /// Defaults to "1"; matched by exact string equality against SetPointId, which comes from
        /// the point's InnerID.
        /// </summary>
        public static readonly DependencyProperty CalibrationPointIDProperty =
            DependencyProperty.Register("CalibrationPointID", typeof(string), typeof(TemperatureRepeatabilityData), new PropertyMetadata("1", RefreshCalibrationProgress));

        /// <summary>
        /// 校准点ID。
        /// </summary>
        public string CalibrationPointID
        {
            get { return (string)GetValue(CalibrationPointIDProperty); }
            set { SetValue(CalibrationPointIDProperty, value); }
        }

        /// <summary>
        /// One-based: RefreshCalibrationProgress looks for CycleIndex equal to this value minus 1,
        /// so the default 0 marks no cycle.
        /// </summary>
        public static readonly DependencyProperty CalibrationGroupProperty =
            DependencyProperty.Register("CalibrationGroup", typeof(int), typeof(TemperatureRepeatabilityData), new PropertyMetadata(0, RefreshCalibrationProgress));

        /// <summary>
        /// 校准组。
        /// </summary>
        public int CalibrationGroup
        {
            get { return (int)GetValue(CalibrationGroupProperty); }
            set { SetValue(CalibrationGroupProperty, value); }
        }

        public static readonly DependencyProperty IsAscCalibrationProperty =
            DependencyProperty.Register("IsAscCalibration", typeof(bool), typeof(TemperatureRepeatabilityData), new PropertyMetadata(true, RefreshCalibrationProgress));

        /// <summary>
        /// 是否升序。
        /// </summary>
        public bool IsAscCalibration
        {
            get { return (bool)GetValue(IsAscCalibrationProperty); }
            set { SetValue(IsAscCalibrationProperty, value); }
        }

        /// <summary>
        /// Change callback for all three selection properties and also called directly after a
        /// rebuild; the event args are never read, so a default instance can be passed.
        /// </summary>
        private static void RefreshCalibrationProgress(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var temIndicatorData = d as TemperatureRepeatabilityData;
            // Does nothing before the first rebuild, while SetPointInfos is still null.
            if (temIndicatorData == null || temIndicatorData.SetPointInfos == null) return;
            foreach (var setPointInfo in temIndicatorData.SetPointInfos)
            {
                // Clearing every cycle first leaves at most one cycle flagged after each call.
                setPointInfo.ResetCalibrationState();
            }
            var setPointInfoItem = temIndicatorData.SetPointInfos.FirstOrDefault((s) => s.SetPointId == temIndicatorData.CalibrationPointID);
            if (setPointInfoItem != null && setPointInfoItem.CycleInfos != null)
            {
                // Example: CalibrationGroup 2 selects the cycle with CycleIndex 1. If no set point
                // or cycle matches, all flags stay cleared.
                var cycleInfoItem = setPointInfoItem.CycleInfos.FirstOrDefault((c) => c.CycleIndex == temIndicatorData.CalibrationGroup - 1);
                if (cycleInfoItem != null)
                {
                    if (temIndicatorData.IsAscCalibration) cycleInfoItem.IsAscCalibrating = true;
                    else cycleInfoItem.IsDescCalibrating = true;
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps a handler removed between the null check and
            // the call from causing a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// One row per set point; RefreshCycleInfoViewModel fills its CycleInfos and
        /// RefreshCalibrationProgress drives their calibrating flags.
        /// </summary>
        public class SetPointInfoViewModel : SimpleViewModel
        {
            #region private field

            private string _BindingSetPoint;
            private string _SetPointId;
            private int _FirstCalPointUUTIndex = 0;
            private ObservableCollection<CycleInfoViewModel> _CycleInfos;
            #endregion

            #region public property
            /// <summary>
            /// 综合温度点。
            /// </summary>
            public string BindingSetPoint
            {
                get { return _BindingSetPoint; }
                set { this.SetPropertyValue(ref _BindingSetPoint, value, () => this.BindingSetPoint); }
            }

            /// <summary>
            /// 设置点ID。
            /// </summary>
            public string SetPointId
            {
                get { return _SetPointId; }
                set { this.SetPropertyValue(ref _SetPointId, value, () => this.SetPointId); }
            }

            /// <summary>
            /// 设置点第一个校准点UUT索引。
            /// </summary>
            public int FirstCalPointUUTIndex
            {
                get { return _FirstCalPointUUTIndex; }
                set { this.SetPropertyValue(ref _FirstCalPointUUTIndex, value, () => this.FirstCalPointUUTIndex); }
            }

            /// <summary>
            /// 周期信息列表
            /// </summary>
            public ObservableCollection<CycleInfoViewModel> CycleInfos
            {
                get { return _CycleInfos; }
                set { this.SetPropertyValue(ref _CycleInfos, value, () => this.CycleInfos); }
            }

            #endregion

            #region public method
            /// <summary>
            /// Clears both direction flags on every cycle; a null CycleInfos list is skipped.
            /// </summary>
            public void ResetCalibrationState()
            {
                if (CycleInfos != null)
                {
                    foreach (var cycleInfo in CycleInfos)
                    {
                        cycleInfo.IsAscCalibrating = false;
                        cycleInfo.IsDescCalibrating = false;
                    }
                }
            }
            #endregion

        }

        /// <summary>
        /// One test group of a set point; CycleIndex is zero-based while CycleNumber is CycleIndex
        /// plus 1, for display.
        /// </summary>
        public class CycleInfoViewModel : SimpleViewModel
        {
            #region private field
            private int _CycleIndex;
            private int _CycleNumber;
            private bool _IsShowCycleNumber;
            private string _SetPointId;
            private bool _IsRoundTrip;
            /// <summary>
            /// Set by RefreshCalibrationProgress on the selected cycle in ascending mode; after
            /// each refresh, at most one flag of either direction is set across all cycles.
            /// </summary>
            private bool _IsAscCalibrating;
            private bool _IsDescCalibrating;
            #endregion

            #region public property
            /// <summary>
            /// 周期索引
            /// </summary>
            public int CycleIndex
            {
                get { return _CycleIndex; }
                set { this.SetPropertyValue(ref _CycleIndex, value, () => this.CycleIndex); }
            }

            /// <summary>
            /// 周期序号
            /// </summary>
            public int CycleNumber
            {
                get { return _CycleNumber; }
                set { this.SetPropertyValue(ref _CycleNumber, value, () => this.CycleNumber); }
            }

            /// <summary>
            /// 是否显示周期号。
            /// </summary>
            public bool IsShowCycleNumber
            {
                get { return _IsShowCycleNumber; }
                set { this.SetPropertyValue(ref _IsShowCycleNumber, value, () => this.IsShowCycleNumber); }
            }

            /// <summary>
            /// 设置点ID。
            /// </summary>
            public string SetPointId
            {
                get { return _SetPointId; }
                set { this.SetPropertyValue(ref _SetPointId, value, () => this.SetPointId); }
            }

            /// <summary>
            /// 是往返校准。
            /// </summary>
            public bool IsRoundTrip
            {
                get { return _IsRoundTrip; }
                set { this.SetPropertyValue(ref _IsRoundTrip, value, () => this.IsRoundTrip); }
            }

            /// <summary>
            /// 正在升序校准。
            /// </summary>
            public bool IsAscCalibrating
            {
                get { return _IsAscCalibrating; }
                set { this.SetPropertyValue(ref _IsAscCalibrating, value, () => this.IsAscCalibrating); }
            }

            /// <summary>
            /// 正在降序校准。
            /// </summary>
            public bool IsDescCalibrating
            {
                get { return _IsDescCalibrating; }
                set { this.SetPropertyValue(ref _IsDescCalibrating, value, () => this.IsDescCalibrating); }
            }
            #endregion

        }
    }
}
