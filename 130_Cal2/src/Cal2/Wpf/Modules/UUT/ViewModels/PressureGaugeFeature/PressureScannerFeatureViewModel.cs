/*
 * Edits a multi-channel pressure unit under test, whose channel count drives the generated channel
 * lists for the whole unit and for each channel group. In multi-group mode each group carries its
 * own range, tolerance level, resolution and sensor type, and the calibration profile on the
 * shared DUTWindowVM is cleared or rebuilt when those ranges change. In single-group mode the base
 * class handles range edits and validation. UI commands add and delete groups, open a channel
 * dialog and react to changes in channel count, group mode or a group's channel span, and
 * IsValidData also writes a summary of the group ranges onto the unit.
 */
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.UUT;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    [DUTFeatureViewModelAttribute("1001500")]
	public class PressureScannerFeatureViewModel : PressureGaugeFeatureViewModelData
	{
        #region Field
        /// <summary>
        /// Backing field for the selected group. NewGroup, DeleteGroup and ChannelCountChanged all
        /// move the selection.
        /// </summary>
        private PressureScannerChannelGroup _SelectedChannelGroup;
        #endregion
        #region Property 
        public bool CanEditGroup
        {
            get
            {
                // Serves as the can-execute condition of DeleteGroupCommand.
                return this.SelectedChannelGroup != null;
            }
        }
        public bool CanManageChannel
        {
            get
            {
                if (this.UUT == null)
                {
                    return false;
                }
                // A null ChannelCount compares as false under the lifted > operator, so channel
                // management stays disabled until a count is set.
                return this.UUT.ChannelCount > 0;
            }
        }
        public PressureScannerChannelGroup SelectedChannelGroup
        {
            get
            {
                return this._SelectedChannelGroup;
            }
            set
            {
                base.SetPropertyValue<PressureScannerChannelGroup>(ref this._SelectedChannelGroup, value, () => this.SelectedChannelGroup);
            }
        }

        public IDelegateCommand NewGroupCommand { get; private set; }
        public IDelegateCommand DeleteGroupCommand { get; private set; }
        public IDelegateCommand ChannelManagementCommand { get; private set; }
        public IDelegateCommand ChannelCountChangedCommand { get; private set; }
        public IDelegateCommand IsMultiGroupChangedCommand { get; private set; }
        public IDelegateCommand ChannelRangeChangedCommand { get; private set; }
        #endregion
        #region Constructor
        public PressureScannerFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
			: base(dutWindowVM, uut, configuration)
		{
			// Initialize reads this list to pick a default tolerance level.
			AccuracyGradeCN = GlobalParam.Instance.PressureScanner.Accuracy.AccuracyList; 
            NewGroupCommand = new DelegateCommand(NewGroup);
            DeleteGroupCommand = new DelegateCommand(DeleteGroup, () => CanEditGroup);
            ChannelManagementCommand = new DelegateCommand(ChannelManagement, () => CanManageChannel);
            ChannelCountChangedCommand = new DelegateCommand(ChannelCountChanged);
            IsMultiGroupChangedCommand = new DelegateCommand(OnIsMultiGroupChanged);
            // Generic command: the group whose channel span was edited arrives as the command
            // parameter.
            ChannelRangeChangedCommand = new DelegateCommand<PressureScannerChannelGroup>(OnChannelRangeChanged);
        }
        #endregion
        #region Public Method
        public override void Initialize()
		{
            // Defaults are applied only to new, non-plugin units, and only to fields still empty
            // or unknown.
            if (UUT.IsNew && !this.UUT.IsUserPluinUUT)
            {
                //Pressure Sensor Type
                if (UUT.PressureSensorType == PressureSensorType.Unknow) UUT.PressureSensorType = PressureSensorType.G;
                //Tolerance Type
                if (UUT.SelectedToleranceType == AccuracyType.Unknow) UUT.SelectedToleranceType = AccuracyTypeList.FirstOrDefault();
                //Tolerance Level
                if (UUT.ToleranceLevelSelectedItem == 0 && AccuracyGradeCN != null)
                {
                    // When 0 is not in the list, this picks 0.05 if present, otherwise
                    // FirstOrDefault yields 0. For example, {0.02, 0.05, 0.1} gives 0.05. The else
                    // branch looks up 0 itself and so leaves the level at 0.
                    if (!AccuracyGradeCN.Contains(UUT.ToleranceLevelSelectedItem)) UUT.ToleranceLevelSelectedItem = AccuracyGradeCN.FirstOrDefault(i => i == 0.05);
                    else UUT.ToleranceLevelSelectedItem = AccuracyGradeCN.FirstOrDefault(t => t == UUT.ToleranceLevelSelectedItem);
                }
                //ASMEGrade
                if (AccuracyGradeList != null)
                {
                    // An unknown grade becomes the first in the list. A known one is replaced by
                    // the list entry with the same TypeID, so the unit then holds the list's own
                    // instance.
                    if (!AccuracyGradeList.Contains(UUT.ASMEGrade)) UUT.ASMEGrade = AccuracyGradeList.FirstOrDefault();
                    else UUT.ASMEGrade = AccuracyGradeList.FirstOrDefault(t => t.TypeID == UUT.ASMEGrade.TypeID);
                }
                if (UUT.InputSignalUnitObject == null)
                {
                    UUT.InputSignalUnitObject = PressureUnit.psi;
                }
                if (UUT.Resolution == null) UUT.Resolution = 0.001;

                if (UUT.ChannelCount == null || UUT.ChannelCount <= 0)
                {
                    UUT.ChannelCount = 16;
                    // Builds the default channel lists for 16 channels. ChannelCountChanged
                    // returns at once while PressureScannerExtendInfo is null.
                    ChannelCountChanged();
                }

            }

        }
        public override void OnRangeTextChanged(RoutedEventArgs e)
        {
            // MultiRange changed
            if (UUT.PressureScannerExtendInfo == null)
                return;
            // With a null group list, the ?.Count test is false, and MultiRangeValid below then
            // returns false, so nothing changes.
            if (UUT.PressureScannerExtendInfo.IsMultiGroup)
            {
                if (UUT.PressureScannerExtendInfo.ChannelGroups?.Count == 0)
                {
                    //not has any group
                    DUTWindowVM.UUTProfile = null;
                    UUT.CalProfileData = null;
                }
                else if (MultiRangeValid() && IsMultiRangeProfileNeedUpdate())
                {
                    // range changed
                    DUTWindowVM.UUTProfile = null;
                    UUT.CalProfileData = null;
                    // IsMultiRangeProfileNeedUpdate may itself have stored a profile. That profile
                    // and the cal data are dropped here, and a new profile is built from the
                    // current groups.
                    UUTCalProfileHelper helper = new UUTCalProfileHelper(UUT, null);
                    DUTWindowVM.UUTProfile = helper.Profile;
                }
            }
            else
            {
                // In single-group mode the base class handles range changes.
                base.OnRangeTextChanged(e);
            }
        }
        /// <summary>
        /// True only when every group passes ValidGroupRange. An empty list gives true, but the
        /// caller handles zero groups before calling this.
        /// </summary>
        protected bool MultiRangeValid()
        {
            if (UUT.PressureScannerExtendInfo.ChannelGroups == null)
                return false;
            foreach (var item in UUT.PressureScannerExtendInfo.ChannelGroups)
            {
                if (!ValidGroupRange(item))
                    return false;
            }
            return true;
        }
        private bool ValidGroupRange(PressureScannerChannelGroup group)
        {
            // A group needs both range ends as real numbers and a non-empty unit; otherwise it is
            // invalid.
            if (group.InputSignalLRV == null || double.IsNaN(group.InputSignalLRV.Value)
                || group.InputSignalURV == null || double.IsNaN(group.InputSignalURV.Value)
                || group.InputSignalUnitObject == null || Unit.IsEmpty(group.InputSignalUnitObject))
            {
                return false;
            }
            // The lower of the two ends is used, so a range typed in reverse order is still
            // checked at its true minimum.
            var minValue = group.InputSignalLRV.Value < group.InputSignalURV.Value ? group.InputSignalLRV.Value : group.InputSignalURV.Value;
            // For Gauge and Absolute type, the lower limit must be greater than or equal to -105kPa
            if (group.PressureSensorType != PressureSensorType.D)
            {
                try
                {
                    // For example, a kPa group with an end at -110 fails, while -100 passes. Any
                    // exception from building or comparing the pressures also counts as invalid.
                    if (new Pressure(minValue, group.InputSignalUnitObject.Name) < new Pressure(-105, "kPa"))
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
            //If both values are not positive, the URV≠LRV.
            if (group.InputSignalLRV.Value <= 0 && group.InputSignalURV.Value <= 0)
            {
                // Examples: (-5, -5) fails, while (-10, -2) and even the reversed (0, -5) pass.
                // (0, 0) fails here, but (5, 5) passes the positive branch below.
                if (group.InputSignalLRV == group.InputSignalURV)
                    return false;
            }
            else
            {
                //Otherwise the URV≧LRV.
                if (group.InputSignalURV < group.InputSignalLRV)
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Returns true when the stored profile no longer matches the groups. If no scanner profile
        /// exists yet, one is built and stored on the window view model first, as a side effect.
        /// </summary>
        protected bool IsMultiRangeProfileNeedUpdate()
        {
            var groups = UUT?.PressureScannerExtendInfo?.ChannelGroups;
            if (groups == null || groups.Count == 0)
                return false;
            PressureScannerCalibrationProfile oldProfile = DUTWindowVM.UUTProfile as PressureScannerCalibrationProfile;
            if (oldProfile == null)
            {
                UUTCalProfileHelper helper = new UUTCalProfileHelper(UUT, null);
                DUTWindowVM.UUTProfile = helper.Profile;
                oldProfile = DUTWindowVM.UUTProfile as PressureScannerCalibrationProfile;
            }
            // A profile with no sub-ranges always needs rebuilding.
            if (oldProfile?.SubRangeProfiles == null || oldProfile.SubRangeProfiles.Count == 0)
                return true;
            if (groups.Count != oldProfile.SubRangeProfiles.Count)
                return true;
            foreach (var item in groups)
            {
                // Groups are matched to sub-ranges by GroupID, so a group added or re-created with
                // a new ID forces a rebuild.
                var old = oldProfile.SubRangeProfiles.FirstOrDefault(g => g.GroupID == item.GroupID);
                if (old == null)
                    return true;
                if (item.InputSignalLRV == null || item.InputSignalURV == null || item.InputSignalUnitObject == null)
                    return true;
                var newRange = new PressureRange(item.InputSignalLRV.Value, item.InputSignalURV.Value, item.InputSignalUnitObject);
                // Static Equals is used, so a null old range counts as changed rather than
                // throwing.
                if (!Equals(old.Range, newRange))
                    return true;
            }
            return false;
        }
        public override bool IsValidData()
        {
            // A null or zero channel count fails in both modes. A negative count passes here, but
            // in multi-group mode ValidChannelRange then rejects every group.
            if (UUT.PressureScannerExtendInfo == null || UUT.ChannelCount == null || UUT.ChannelCount == 0)
                return false;
            if (UUT.PressureScannerExtendInfo.IsMultiGroup)
            {
                var groups = UUT.PressureScannerExtendInfo.ChannelGroups;
                if (groups == null || groups.Count == 0)
                    return false;
                List<string> list = new List<string>();
                foreach (var item in groups)
                {
                    if (!ValidGroupRange(item))
                        return false;
                    // Writing !(x > 0) rejects NaN as well as zero and negative values.
                    if (!(item.ToleranceLevelSelectedItem > 0))
                        return false;
                    if (item.UUTResolution == null || !(item.UUTResolution.Value > 0))
                        return false;
                    if (item.PressureSensorType.IsUnknown())
                        return false;
                    if (!ValidChannelRange(item.ChannelStartNumber, item.ChannelEndNumber, UUT.ChannelCount))
                        return false;
                    if (item.Channels == null || item.Channels.Count == 0)
                        return false;
                    // Each group adds text such as "(0~100)psi", and the joined result looks like
                    // "(0~100)psi,(-10~10)kPa". It is written to the unit only when every group
                    // passes.
                    list.Add($"({item.InputSignalLRV.Value}~{item.InputSignalURV.Value}){item.InputSignalUnitObject.Name}");
                }
                UUT.InputSignalString = string.Join(",", list);
                return true;
            }
            else
            {
                if (UUT.PressureScannerExtendInfo.Channels == null || UUT.PressureScannerExtendInfo.Channels.Count == 0)
                    return false;
                // In single-group mode the unit needs its own channel list, and the base class
                // checks the rest.
                return base.IsValidData();
            }
        }
        #endregion
        #region Command Method

        private void NewGroup()
        {
            if (UUT == null || UUT.PressureScannerExtendInfo == null)
                return;
            var extend = UUT.PressureScannerExtendInfo;
            if (extend.ChannelGroups == null)
                extend.ChannelGroups = new ObservableCollection<PressureScannerChannelGroup>();
            // A new group gets a fresh GroupID and preset defaults: the first sensor type, psi,
            // tolerance level 0.05 and resolution 0.001.
            var newGroup = new PressureScannerChannelGroup
            {
                GroupID = Cal2Guid.NewGuid(),
                PressureSensorType = PressureSensorTypeList.FirstOrDefault(),
                InputSignalUnitObject = PressureUnit.psi,
                ToleranceLevelSelectedItem = 0.05,
                UUTResolution = 0.001,
            };
            // With no channel count the group gets no channels and no span, and IsValidData
            // rejects it until one is set.
            int channelCount = UUT.ChannelCount ?? 0;
            if (channelCount > 0)
            {
                newGroup.Channels = GenerateChannel(channelCount, 1).Clone();
                newGroup.ChannelStartNumber = 1;
                newGroup.ChannelEndNumber = channelCount;
            }
            extend.ChannelGroups.Add(newGroup);
            SelectedChannelGroup = newGroup;
            // Runs the range-changed command, if one is set, after the group is added and
            // selected.
            RangeTextChangedCommand?.Execute(null);
        }

        private void DeleteGroup()
        {
            var extend = UUT?.PressureScannerExtendInfo;
            var list = extend?.ChannelGroups;
            if (list == null || list.Count == 0)
                return;
            // With nothing selected, the first group is deleted.
            var toDelete = SelectedChannelGroup ?? list.FirstOrDefault();
            if (toDelete == null)
                return;
            var index = list.IndexOf(toDelete);
            if (index < 0)
                return;
            list.RemoveAt(index);
            PressureScannerChannelGroup newSelected = null;
            if (list.Count > 0)
            {
                // The selection moves to the group that took the deleted one's place, or to the
                // new last group. For example, deleting index 2 of 3 leaves 2 groups and selects
                // index Math.Min(2, 1) = 1.
                int newIndex = Math.Min(index, list.Count - 1);
                newSelected = list[newIndex];
            }
            SelectedChannelGroup = newSelected;
            RangeTextChangedCommand?.Execute(null);
        }

        private void ChannelManagement()
        {
            var viewmodel = new PressureScannerChannelSettingViewModel(UUT.PressureScannerExtendInfo,UUT.ChannelCount);
            bool? ret=_uiVisualizer.ShowDialog("Cal2UI_PressureScannerChannelSettingView", viewmodel);
            // Only an explicit true result applies the dialog's extend info; false or a null
            // result leaves the unit unchanged.
            if (ret != null && ret.Value)
            {
                UUT.PressureScannerExtendInfo = viewmodel.PressureScannerExtendInfo;
                UUT.SetPressureScannerExtendInfo();
            }
        }
        
        private void ChannelCountChanged()
        {
            // Nothing is regenerated without a positive count and an extend info to hold the
            // lists.
            if (UUT == null || !UUT.ChannelCount.HasValue || UUT.ChannelCount.Value <= 0 || UUT.PressureScannerExtendInfo == null)
                return;
            int count = UUT.ChannelCount.Value;
            var extend = UUT.PressureScannerExtendInfo;
            var defalutChannels = GenerateChannel(count, 1);
            extend.Channels = defalutChannels.Clone();
            var groups = extend.ChannelGroups;
            if (groups != null && groups.Count > 0)
            {
                foreach (var group in groups)
                {
                    // Groups whose span still fits are regenerated over that span. Others reset to
                    // the whole range: lowering the count from 16 to 8 keeps a 3–6 group but turns
                    // a 5–12 group into 1–8.
                    if (ValidChannelRange(group.ChannelStartNumber,group.ChannelEndNumber,count))
                    {
                        group.Channels = GenerateChannel(group.ChannelEndNumber.Value, group.ChannelStartNumber.Value).Clone();
                    }
                    else
                    {
                        group.ChannelStartNumber = 1;
                        group.ChannelEndNumber = count;
                        group.Channels = defalutChannels.Clone();
                    }
                }
            }
            // SelectedGroup
            if (SelectedChannelGroup == null && extend.ChannelGroups != null && extend.ChannelGroups.Count > 0)
            {
                SelectedChannelGroup = extend.ChannelGroups.FirstOrDefault();
            }
        }

        private void OnIsMultiGroupChanged()
        {
            //Clear cal file first to ensure user re-generate cal file
            DUTWindowVM.UUTProfile = null;
            // Both the view's profile and the unit's stored cal data are cleared.
            UUT.CalProfileData = null;
        }

        private void OnChannelRangeChanged(PressureScannerChannelGroup group)
        {
            if (group==null)
            {
                return;
            }
            // verify valid
            if (ValidChannelRange(group.ChannelStartNumber,group.ChannelEndNumber,UUT.ChannelCount))
            {
                group.Channels = GenerateChannel(group.ChannelEndNumber.Value, group.ChannelStartNumber.Value).Clone();
            }
            else if (UUT.ChannelCount != null)
            {
                // An invalid span keeps the start and end numbers as entered but gives the group
                // channels 1 to ChannelCount. ChannelCountChanged, by contrast, resets the numbers
                // too.
                group.Channels = GenerateChannel(UUT.ChannelCount.Value, 1).Clone();
            }
        }
        #endregion
        #region SetData
        public override void SetDataToUUT()
        {
            //No multiple groups, clear groups
            if (!this.UUT.PressureScannerExtendInfo.IsMultiGroup)
            {
                var list = this.UUT.PressureScannerExtendInfo.ChannelGroups;
                if (list != null && list.Count > 0)
                    this.UUT.PressureScannerExtendInfo.ChannelGroups = new ObservableCollection<PressureScannerChannelGroup>();
            }
            this.UUT.SetPressureScannerExtendInfo();
        }
        private bool ValidChannelRange(int? channelStartNumber, int? channelEndNumber, int? channelCount)
        {
            // Requires 1 ≤ start ≤ end ≤ count, with all three set. With a count of 16, (3, 10)
            // passes, while (0, 5), (10, 3) and (5, 17) fail.
            return channelCount != null
                && channelStartNumber != null && channelStartNumber > 0 && channelStartNumber <= channelCount
                && channelEndNumber != null && channelEndNumber > 0 && channelEndNumber <= channelCount && channelEndNumber>=channelStartNumber;
        }
        /// <summary>
        /// Numbers channels from startNumber to endNumber inclusive; note that the end comes first.
        /// GenerateChannel(4, 2) yields 2, 3, 4, and a start above the end gives an empty list.
        /// </summary>
        private ObservableCollection<PressureScannerChannelInfo> GenerateChannel(int endNumber, int startNumber = 1)
        {
            var list = new ObservableCollection<PressureScannerChannelInfo>();
            for (int i = startNumber; i <= endNumber; i++)
            {
                list.Add(new PressureScannerChannelInfo { ChannelNumber = i });
            }
            return list;
        }
        #endregion
    }
}
