/*
 * Backs a WPF user control that lays out the indicator test item of a temperature calibration task
 * as cycles, one per group, each holding a row per set point. Setting CalTask takes the indicator
 * item from the task's profile and rebuilds CycleInfos from its points, recording for each row its
 * first matching UUT index and whether it is a round trip. CalibrationPointID, CalibrationGroup
 * and IsAscCalibration all route to one static callback, which clears every row's calibrating
 * flags and then marks the single current row for the ascending or descending direction. The
 * rebuild ends by calling that same callback, so the current-row marker is applied to the new
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.Modules.BaseData.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData.UncertaintyData
{
    public class TemperatureUncertaintyData : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// This dependency property has no change callback, so setting it never rebuilds or
        /// refreshes anything in this class.
        /// </summary>
        public static readonly DependencyProperty DUTTestPanelListProperty = DependencyProperty.Register(
            "DUTTestPanelList", typeof(ObservableCollection<TemperatureDUTTestPanel>), typeof(TemperatureUncertaintyData),
            new PropertyMetadata(null));

        public ObservableCollection<TemperatureDUTTestPanel> DUTTestPanelList
        {
            get { return (ObservableCollection<TemperatureDUTTestPanel>)GetValue(DUTTestPanelListProperty); }
            set { SetValue(DUTTestPanelListProperty, value); }
        }

        /// <summary>
        /// Its change callback is the only path into RefreshCycleInfoViewModel. WPF raises it only
        /// when a different value is assigned, so changes made inside the same task object do not
        /// rebuild the rows.
        /// </summary>
        public static readonly DependencyProperty CalTaskProperty = DependencyProperty.Register(
            "CalTask", typeof(TemperatureCalTask), typeof(TemperatureUncertaintyData),
            new PropertyMetadata(null, CalTaskChangedCallback));

        public TemperatureCalTask CalTask
        {
            get { return (TemperatureCalTask)GetValue(CalTaskProperty); }
            set { SetValue(CalTaskProperty, value); }
        }

        /// <summary>
        /// If CalTask is set to null or its profile is null, this returns early and leaves the
        /// previous TestIndicatorItem and CycleInfos in place.
        /// </summary>
        private static void CalTaskChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TemperatureUncertaintyData obj = d as TemperatureUncertaintyData;
            if (obj == null || obj.CalTask == null) return;
            TemperatureCalibrationProfile calProfile = obj.CalTask.CalProfile;
            if (calProfile != null)
            {
                // The item must be stored before the rebuild, because RefreshCycleInfoViewModel
                // reads TestIndicatorItem rather than taking it as a parameter.
                obj.TestIndicatorItem = calProfile.GetTestItem(TemperatureCalibrationItemType.Indicator);

                obj.RefreshCycleInfoViewModel();
            }
        }

        private TemperatureCalibrationItem _TestIndicatorItem;
        /// <summary>
        /// A plain property that notifies through the control's own INotifyPropertyChanged instead
        /// of being a dependency property.
        /// </summary>
        public TemperatureCalibrationItem TestIndicatorItem
        {
            get { return _TestIndicatorItem; }
            set
            {
                _TestIndicatorItem = value;
                OnPropertyChanged("TestIndicatorItem");
            }
        }

        /// <summary>
        /// Assigns a fresh empty collection before any check, so a missing item, task or point list
        /// leaves an empty view rather than rows from an earlier task.
        /// </summary>
        private void RefreshCycleInfoViewModel()
        {
            this.CycleInfos = new ObservableCollection<CycleInfoViewModel>();
            if (TestIndicatorItem == null || this.CalTask == null) return;
            if (TestIndicatorItem.Points == null) return;

            // Maps each set-point key to the index of the first UUT in UUTList whose UUTID is in
            // that key's list. For example, UUTList [A, B, C] with key "sp1" listing {B, C} gives
            // sp1 → 1.
            var dict = new Dictionary<string, int>();
            if (TestIndicatorItem.SetPointConfigDicts != null && CalTask.UUTList != null)
            {

                foreach (var item in TestIndicatorItem.SetPointConfigDicts)
                {
                    for (int i = 0; i < CalTask.UUTList.Count; i++)
                    {
                        var uut = CalTask.UUTList[i];

                        // Null entries are skipped rather than removed, so the stored indices
                        // still refer to positions in the original UUTList.
                        if (uut == null) continue;
                        if (item.Value.Contains(uut.UUTID))
                        {
                            dict.Add(item.Key, i);
                            break;
                        }
                    }
                }
            }

            // When the profile is null, this is false, so no row becomes a round trip.
            bool isSymmetric = CalTask.CalProfile != null && CalTask.CalProfile.PointDivisionMethod == CalibrationPointDivisionMethod.Symmetric;

            // Builds one cycle per group; a Groups value of 0 or less produces no cycles at all.
            for (int i = 0; i < TestIndicatorItem.Groups; i++)
            {
                var cycInfo = new CycleInfoViewModel();
                cycInfo.CycleIndex = i;
                cycInfo.CycleNumber = i + 1;
                // The cycle number is shown only when there is more than one group.
                cycInfo.IsShowCycleNumber = TestIndicatorItem.Groups > 1;
                cycInfo.SetPointInfos = new ObservableCollection<SetPointInfoViewModel>();

                // Cast lets null elements through, and those are skipped below. A non-null element
                // of any other type throws InvalidCastException.
                foreach (var item in TestIndicatorItem.Points.Cast<GeneralTemperatureTaskCalPointInfo>())
                {
                    if (item == null || item.TestGroupProgress == null)
                    {
                        continue;
                    }
                    // Points with fewer progress entries than the cycle index are left out of that
                    // cycle, so cycles can differ in row count. For example, with Groups = 3, a
                    // point with two entries appears only in cycles 0 and 1.
                    if (i >= item.TestGroupProgress.Count)
                    {
                        continue;
                    }

                    var spInfo = new SetPointInfoViewModel();

                    spInfo.BindingSetPoint = item.BindingSetPoint;

                    spInfo.CycleIndex = i;
                    spInfo.SetPointId = item.InnerID;

                    // A point with no matching UUT keeps the default index 0, which looks the same
                    // as a match on the first UUT.
                    if (dict.ContainsKey(spInfo.SetPointId))
                        spInfo.FirstCalPointUUTIndex = dict[spInfo.SetPointId];
                    var testGroup = item.TestGroupProgress[i];
                    // A row is a round trip only under symmetric point division, and only when
                    // both the ascending and descending legs are visible for this group.
                    if (isSymmetric && testGroup.IsVisibleAsc && testGroup.IsVisibleDesc)
                    {
                        spInfo.IsRoundTrip = true;
                    }
                    cycInfo.SetPointInfos.Add(spInfo);
                }

                // A cycle is added even when none of its points qualified and its SetPointInfos is
                // empty.
                this.CycleInfos.Add(cycInfo);
            }

            //Resolve refresh data info
            RefreshCalibrationProgress(this,new DependencyPropertyChangedEventArgs());
        }

        private ObservableCollection<CycleInfoViewModel> _CycleInfos;
        public ObservableCollection<CycleInfoViewModel> CycleInfos
        {
            get { return _CycleInfos; }
            set
            {
                _CycleInfos = value;
                OnPropertyChanged("CycleInfos");
            }
        }

        /// <summary>
        /// View model for one cycle: its zero-based CycleIndex, the one-based CycleNumber shown to
        /// the user, and that cycle's set-point rows.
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
            /// Clears both direction flags on every row. RefreshCalibrationProgress calls this on
            /// all cycles before it marks the current row.
            /// </summary>
            public void ResetCalibrationState()
            {
                if (SetPointInfos != null)
                {
                    foreach (var spInfo in SetPointInfos)
                    {
                        spInfo.IsAscCalibrating = false;
                        spInfo.IsDescCalibrating = false;
                    }
                }
            }
        }

        #region 控制数据校准进度
        /// <summary>
        /// Compared by string equality with each row's SetPointId, which comes from the point's
        /// InnerID.
        /// </summary>
        public static readonly DependencyProperty CalibrationPointIDProperty = DependencyProperty.Register(
            "CalibrationPointID", typeof(string), typeof(TemperatureUncertaintyData),
            new PropertyMetadata("1", RefreshCalibrationProgress));

        public string CalibrationPointID
        {
            get { return (string)GetValue(CalibrationPointIDProperty); }
            set { SetValue(CalibrationPointIDProperty, value); }
        }

        /// <summary>
        /// One-based. The default 0 matches no CycleIndex, so nothing is marked; a value of 2
        /// selects the cycle with CycleIndex 1.
        /// </summary>
        public static readonly DependencyProperty CalibrationGroupProperty = DependencyProperty.Register(
            "CalibrationGroup", typeof(int), typeof(TemperatureUncertaintyData),
            new PropertyMetadata(0, RefreshCalibrationProgress));

        public int CalibrationGroup
        {
            get { return (int)GetValue(CalibrationGroupProperty); }
            set { SetValue(CalibrationGroupProperty, value); }
        }

        /// <summary>
        /// Chooses which flag the current row gets: true sets IsAscCalibrating, false sets
        /// IsDescCalibrating.
        /// </summary>
        public static readonly DependencyProperty IsAscCalibrationProperty = DependencyProperty.Register(
            "IsAscCalibration", typeof(bool), typeof(TemperatureUncertaintyData),
            new PropertyMetadata(true, RefreshCalibrationProgress));

        public bool IsAscCalibration
        {
            get { return (bool)GetValue(IsAscCalibrationProperty); }
            set { SetValue(IsAscCalibrationProperty, value); }
        }

        /// <summary>
        /// View model for one set point within one cycle. At most one row across all cycles has a
        /// calibrating flag set after each refresh.
        /// </summary>
        public class SetPointInfoViewModel : SimpleViewModel
        {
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

            private string _SetPointId;
            public string SetPointId
            {
                get { return _SetPointId; }
                set { SetPropertyValue(ref _SetPointId, value, () => SetPointId); }
            }

            private bool _IsRoundTrip;
            public bool IsRoundTrip
            {
                get { return _IsRoundTrip; }
                set { SetPropertyValue(ref _IsRoundTrip, value, () => IsRoundTrip); }
            }

            private bool _IsAscCalibrating = false;
            public bool IsAscCalibrating
            {
                get { return _IsAscCalibrating; }
                set { SetPropertyValue(ref _IsAscCalibrating, value, () => IsAscCalibrating); }
            }

            private bool _IsDescCalibrating = false;
            public bool IsDescCalibrating
            {
                get { return _IsDescCalibrating; }
                set { SetPropertyValue(ref _IsDescCalibrating, value, () => IsDescCalibrating); }
            }

            private int _FirstCalPointUUTIndex = 0;

            public int FirstCalPointUUTIndex
            {
                get { return _FirstCalPointUUTIndex; }
                set { SetPropertyValue(ref _FirstCalPointUUTIndex, value, () => FirstCalPointUUTIndex); }
            }
        }
      
        /// <summary>
        /// Shared change callback for the three progress properties, also called directly after a
        /// rebuild. It does not read e, so an empty args object is enough. It does nothing until
        /// CycleInfos has been built.
        /// </summary>
        private static void RefreshCalibrationProgress(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TemperatureUncertaintyData temIndicatorData = d as TemperatureUncertaintyData;
            if (temIndicatorData == null || temIndicatorData.CycleInfos == null) return;

            foreach (var cycInfo in temIndicatorData.CycleInfos)
            {
                cycInfo.ResetCalibrationState();
            }

            // Converts the one-based group into a zero-based index: CalibrationGroup 1 finds
            // CycleIndex 0.
            var currCycInfo = temIndicatorData.CycleInfos.FirstOrDefault(c => c.CycleIndex == temIndicatorData.CalibrationGroup - 1);
            if (currCycInfo != null && currCycInfo.SetPointInfos != null)
            {
                // Only the first row with a matching id gets a flag. An unknown id leaves every
                // row cleared.
                var currSpInfo = currCycInfo.SetPointInfos.FirstOrDefault(s => s.SetPointId == temIndicatorData.CalibrationPointID);
                if (currSpInfo != null)
                {
                    if (temIndicatorData.IsAscCalibration) currSpInfo.IsAscCalibrating = true;
                    else currSpInfo.IsDescCalibrating = true;
                }
            }

        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the handler to a local first, so a subscriber removed between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler tmp = PropertyChanged;
            if (tmp != null)
                tmp(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
