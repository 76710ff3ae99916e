/*
 * Edits the channel groups stored in a UUT's PressureScannerExtendInfo and validates them before
 * saving. The constructor fills the lookup lists the view binds to: sensor types, pressure units,
 * accuracy grades and resolutions. NewGroup and DeleteGroup change ChannelGroups directly and move
 * SelectedChannelGroup. OnChannelRangeChanged rebuilds a group's channel list from its start and
 * end numbers. Save runs IsValidData, which also writes UUT.InputSignalString, and only after that
 * succeeds does it call SetDataToUUT and close the dialog with true.
 */
using Cal2.Core.Extensions;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace Cal2.DomainModel.ViewModels
{
    public class PressureScannerGroupConfigViewModel : ViewModel
    {
        private UUT _UUT;
        public UUT UUT
        {
            get { return _UUT; }
            set { SetPropertyValue(ref _UUT, value, () => this.UUT); }
        }

        /// <summary>
        /// Computed from SelectedChannelGroup on every read, and used as the can-execute check of
        /// DeleteGroupCommand.
        /// </summary>
        public bool CanEditGroup => this.SelectedChannelGroup != null;

        private PressureScannerChannelGroup _SelectedChannelGroup;
        public PressureScannerChannelGroup SelectedChannelGroup
        {
            get { return _SelectedChannelGroup; }
            set { SetPropertyValue(ref _SelectedChannelGroup, value, () => this.SelectedChannelGroup); }
        }

        private List<PressureSensorType> _PressureSensorTypeList;
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, nameof(PressureSensorTypeList)); }
        }

        private List<Unit> _PressureUnitList;
        public List<Unit> PressureUnitList
        {
            get { return _PressureUnitList; }
            set { SetPropertyValue(ref _PressureUnitList, value, nameof(PressureUnitList)); }
        }

        private ObservableCollection<double> _AccuracyGradeCN;
        /// <summary>
        /// 精度允许误差等级
        /// </summary>
        public ObservableCollection<double> AccuracyGradeCN
        {
            get => _AccuracyGradeCN;
            set
            {
                SetPropertyValue(ref _AccuracyGradeCN, value, nameof(AccuracyGradeCN));
            }
        }

        private List<double> _ResolutionList;
        /// <summary>
        /// 分辨力列表
        /// </summary>
        public List<double> ResolutionList
        {
            get => _ResolutionList;
            set
            {
                SetPropertyValue(ref _ResolutionList, value, nameof(ResolutionList));
            }
        }

        #region Command
        /// <summary>
        /// 保存，并退出
        /// </summary>
        public IDelegateCommand SaveCommand { get; private set; }

        public IDelegateCommand NewGroupCommand { get; private set; }

        public IDelegateCommand DeleteGroupCommand { get; private set; }

        public IDelegateCommand ChannelRangeChangedCommand { get; private set; }
        #endregion

        public PressureScannerGroupConfigViewModel(UUT uut)
        {
            UUT = uut;

            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();

            PressureUnitList = Unit.GetPressureUnits();

            // Accuracy grades come from the global pressure scanner parameters rather than from
            // the UUT.
            AccuracyGradeCN = TestConfiguration.GlobalParam.Instance.PressureScanner.Accuracy.AccuracyList;

            // The offered resolutions are the six powers of ten from 1 down to 0.00001. NewGroup's
            // default of 0.001 is one of them.
            ResolutionList = new List<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };

            this.SaveCommand = new DelegateCommand(Save);
            this.NewGroupCommand = new DelegateCommand(NewGroup);
            this.DeleteGroupCommand = new DelegateCommand(DeleteGroup, () => this.CanEditGroup);
            this.ChannelRangeChangedCommand = new DelegateCommand<PressureScannerChannelGroup>(OnChannelRangeChanged);
        }

        /// <summary>
        /// 保存，并关闭窗口
        /// </summary>
        private void Save()
        {
            // When the data is invalid, the dialog stays open, an error is shown and nothing is
            // written back to the UUT.
            if (!IsValidData())
            {
                ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_PRESSURESCANNER_CHECKDUTINFO");
            }
            else
            {
                SetDataToUUT();

                this.RaiseCloseRequest(true);
            }
        }

        private void NewGroup()
        {

            // Without a UUT or its extension data there is nowhere to add a group, so nothing
            // happens.
            if (this.UUT == null || this.UUT.PressureScannerExtendInfo == null)
                return;

            var extraInfo = this.UUT.PressureScannerExtendInfo;

            if (extraInfo.ChannelGroups == null)
                extraInfo.ChannelGroups = new ObservableCollection<PressureScannerChannelGroup>();

            // A new group starts with a fresh id, the first known sensor type (null if the list is
            // empty), psi as its unit, a tolerance of 0.05 and a resolution of 0.001.
            PressureScannerChannelGroup channelGroup = new PressureScannerChannelGroup()
            {
                GroupID = Cal2.Core.Cal2Guid.NewGuid(),
                PressureSensorType = this.PressureSensorTypeList.FirstOrDefault(),
                InputSignalUnitObject = PressureUnit.psi,
                ToleranceLevelSelectedItem = 0.05,
                UUTResolution = 0.001,
            };

            // ChannelCount is nullable, and a null count fails this test. With a known count the
            // group covers every channel: ChannelCount 8 gives channels 1 to 8, with start 1 and
            // end 8.
            if (this.UUT.ChannelCount > 0)
            {
                var channelCount = this.UUT.ChannelCount.GetValueOrDefault();
                channelGroup.Channels = GenerateChannel(channelCount).Clone();
                channelGroup.ChannelStartNumber = 1;
                channelGroup.ChannelEndNumber = channelCount;
            }

            extraInfo.ChannelGroups.Add(channelGroup);

            SelectedChannelGroup = channelGroup;
        }

        private void DeleteGroup()
        {

            var extraInfo = UUT?.PressureScannerExtendInfo;

            var channelGroups = extraInfo?.ChannelGroups;

            if (channelGroups == null || channelGroups.Count == 0)
                return;

            // When nothing is selected, the first group is the one deleted.
            var channelGroup = SelectedChannelGroup ?? channelGroups.FirstOrDefault();

            if (channelGroup == null)
                return;

            var index = channelGroups.IndexOf(channelGroup);

            if (index < 0)
                return;

            channelGroups.RemoveAt(index);

            PressureScannerChannelGroup selectedGroup = null;

            if (channelGroups.Count > 0)
            {
                // Selection moves to the group that took the deleted one's place, or to the new
                // last group. Deleting index 2 of three groups leaves two and selects index min(2,
                // 1) = 1. Deleting index 0 selects the former second group, now at 0. An empty
                // list clears the selection.
                var newIndex = Math.Min(index, channelGroups.Count - 1);

                selectedGroup = channelGroups[newIndex];
            }

            SelectedChannelGroup = selectedGroup;
        }

        /// <summary>
        /// With ChannelCount 16, start 3 and end 5 give channels 3, 4 and 5. An invalid range such
        /// as start 10 and end 4 falls back to all 16 channels, but the start and end numbers stay
        /// as entered. With no channel count, the list is left untouched.
        /// </summary>
        private void OnChannelRangeChanged(PressureScannerChannelGroup group)
        {
            if (group == null)
                return;

            if (ValidChannelRange(group.ChannelStartNumber, group.ChannelEndNumber, this.UUT.ChannelCount))
            {
                group.Channels = GenerateChannel(group.ChannelEndNumber.Value, group.ChannelStartNumber.Value).Clone();
            }
            else if (this.UUT.ChannelCount.HasValue)
            {
                group.Channels = GenerateChannel(this.UUT.ChannelCount.Value).Clone();
            }

        }

        /// <summary>
        /// True only when all three values are present and 1 &lt;= start &lt;= end &lt;= count.
        /// Start equal to end, meaning a single channel, is allowed.
        /// </summary>
        private bool ValidChannelRange(int? channelStartNumber, int? channelEndNumber, int? channelCount)
        {
            return channelCount != null &&
                channelStartNumber != null && channelStartNumber > 0 && channelStartNumber <= channelCount &&
                channelEndNumber != null && channelEndNumber > 0 && channelEndNumber <= channelCount &&
                channelEndNumber >= channelStartNumber;
        }

        /// <summary>
        /// Numbers the channels from startNumber to endNumber inclusive, and each new entry carries
        /// only its number. If start exceeds end, the list is empty.
        /// </summary>
        private ObservableCollection<PressureScannerChannelInfo> GenerateChannel(int endNumber, int startNumber = 1)
        {
            ObservableCollection<PressureScannerChannelInfo> list = new ObservableCollection<PressureScannerChannelInfo>();

            for (int i = startNumber; i <= endNumber; i++)
            {
                list.Add(new PressureScannerChannelInfo()
                {
                    ChannelNumber = i
                });
            }

            return list;
        }

        /// <summary>
        /// 数据合法性
        ///在开始校准之前需要对校准参数进行初步检查，初步检查的参数都是标红，防止初步的录入错误。检查项目如下：
        ///* 压力通道数量，必须是正整数；
        ///* 量程下限值、量程上限值，默认带单位、且数值不能为空；
        ///* 允许误差，默认带%,数值不能为空；
        ///* 测量精度、分度值，默认带单位，数值不能为空
        ///* 压力组
        /// </summary>
        /// <returns></returns>
        public bool IsValidData()
        {
            // The pattern "is null or 0" rejects both a missing and a zero channel count.
            if (this.UUT.PressureScannerExtendInfo == null || this.UUT.ChannelCount is null or 0)
                return false;

            var channelGroups = this.UUT.PressureScannerExtendInfo.ChannelGroups;

            if (channelGroups is null or { Count: 0 })
                return false;

            // One range text is collected per group. It reaches the UUT only if every group
            // passes, because any failure returns before the join.
            List<string> singleValue = new List<string>();
            foreach (var item in channelGroups)
            {
                if (!ValidGroupRange(item))
                    return false;

                // Each group also needs a tolerance above zero, a positive resolution, a known
                // sensor type, a channel range inside the UUT's channel count and a non-empty
                // channel list.
                if (!(item.ToleranceLevelSelectedItem > 0))
                    return false;

                if (!(item.UUTResolution is not null && item.UUTResolution > 0))
                    return false;

                if (item.PressureSensorType.IsUnknown())
                {
                    return false;
                }

                if (!ValidChannelRange(item.ChannelStartNumber, item.ChannelEndNumber, this.UUT.ChannelCount))
                    return false;

                if (item.Channels is null or { Count: 0 })
                    return false;

                // Two groups from 0 to 100 and from -50 to 50, in a unit named kPa, join into
                // "(0~100)kPa,(-50~50)kPa".
                singleValue.Add($"({item.InputSignalLRV.Value}~{item.InputSignalURV.Value}){item.InputSignalUnitObject.Name}");
            }

            this.UUT.InputSignalString = string.Join(",", singleValue);

            return true;
        }

        /// <summary>
        /// Both range ends must be present and not NaN, and the unit must be present and not empty.
        /// Only after that are the limit and order rules applied.
        /// </summary>
        private bool ValidGroupRange(PressureScannerChannelGroup group)
        {
            if (group.InputSignalLRV is null ||
                double.IsNaN(group.InputSignalLRV.Value) ||
                group.InputSignalURV is null ||
                double.IsNaN(group.InputSignalURV.Value) ||
                group.InputSignalUnitObject == null ||
                Unit.IsEmpty(group.InputSignalUnitObject))
            {
                return false;
            }

            // lowerlimit is the smaller end whichever way round the ends are entered. LRV 0 and
            // URV -120 in kPa give -120, which lies below -105 kPa and fails for every sensor type
            // except D. A conversion that throws also fails.
            var lowerlimit = group.InputSignalLRV.Value < group.InputSignalURV.Value ? group.InputSignalLRV.Value : group.InputSignalURV.Value;

            if (group.PressureSensorType != PressureSensorType.D)
            {
                try
                {
                    if (new Pressure(lowerlimit, group.InputSignalUnitObject.Name) < new Pressure(-105, "kPa"))
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }

            // When both ends are at or below zero, only equal ends are rejected, so -10 to -50
            // passes. Otherwise the upper value must not be below the lower: 100 to 0 fails while
            // 0 to 100 passes.
            if (group.InputSignalLRV.Value <= 0 && group.InputSignalURV.Value <= 0)
            {
                if (group.InputSignalLRV == group.InputSignalURV)
                    return false;
            }
            else
            {
                if (group.InputSignalURV < group.InputSignalLRV)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Delegates the write-back to the UUT. Save calls it only after IsValidData succeeds.
        /// </summary>
        public void SetDataToUUT()
        {
            this.UUT.SetPressureScannerExtendInfo();
        }
    }
}
