/*
 * Lets the user choose which pressure scanner channels to use, either as one flat channel list or
 * as several groups that each have their own start and end channel number. Range edits on a group
 * go through ChannelRangeChangedCommand, which rebuilds that group's channel list from its range,
 * limited by ChannelCount. SaveCommand checks each group's range and requires at least one checked
 * channel in each list. If a check fails it shows a message and returns; otherwise it raises a
 * close request with true.
 */
using Cal2.Core.Extensions;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Cal2.DomainModel.TestConfiguration.ViewModels
{
    public class PressureScannerChannelSettingViewModel : ViewModel
    {
        /// <summary>
        /// Holds the result of Clone on the constructor argument; every channel edit and check in
        /// this class acts on this instance, not on the object that was passed in.
        /// </summary>
        private PressureScannerExtendInfo _PressureScannerExtendInfo;
        public PressureScannerExtendInfo PressureScannerExtendInfo
        {
            get
            {
                return _PressureScannerExtendInfo;
            }
            set
            {
                SetPropertyValue(ref _PressureScannerExtendInfo, value, () => PressureScannerExtendInfo);
            }
        }

        /// <summary>
        /// Upper bound for every channel range; while it is null no range counts as valid, and
        /// OnChannelRangeChanged then leaves the group unchanged.
        /// </summary>
        private int? _ChannelCount;
        public int? ChannelCount
        {
            get { return _ChannelCount; }
            set
            {
                SetPropertyValue(ref _ChannelCount, value, () => ChannelCount);
            }
        }

        public IDelegateCommand SaveCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ChannelRangeChangedCommand
        {
            get;
            private set;
        }

        public PressureScannerChannelSettingViewModel(PressureScannerExtendInfo extendInfo, int? channelCount)
        {
            this.PressureScannerExtendInfo = extendInfo.Clone<PressureScannerExtendInfo>();
            this.ChannelCount = channelCount;

            SaveCommand = new DelegateCommand(Save);
            ChannelRangeChangedCommand = new DelegateCommand<PressureScannerChannelGroup>(OnChannelRangeChanged);
        }

        private void Save()
        {
            // With multiple groups the loop stops at the first group whose range falls outside
            // 1..ChannelCount or that has no checked channel, so one bad group blocks the whole
            // save.
            if (PressureScannerExtendInfo.IsMultiGroup)
            {
                bool isValid = true;
                foreach (var group in PressureScannerExtendInfo.ChannelGroups)
                {
                    if (!ValidChannelRange(group.ChannelStartNumber, group.ChannelEndNumber, ChannelCount))
                    {
                        isValid = false;
                        break;
                    }

                    if (group.Channels == null || group.Channels.Count == 0 || group.Channels.All(c => c.IsChecked == false))
                    {
                        isValid = false;
                        break;
                    }
                }

                if (!isValid)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PRESSURESCANNER_CHANNELSETTING_ERROR"));
                    return;
                }
            }
            else
            {
                // With a single list, only the top-level Channels must contain at least one
                // checked entry; no range is checked on this path.
                if (PressureScannerExtendInfo.Channels == null || PressureScannerExtendInfo.Channels.Count == 0 || PressureScannerExtendInfo.Channels.All(c => c.IsChecked == false))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PRESSURESCANNER_CHANNELSETTING_ERROR"));
                    return;
                }
            }

            // Reached only after the checks above pass; true marks the settings as accepted.
            this.RaiseCloseRequest(true);
        }

        /// <summary>
        /// A valid range rebuilds the group's list with exactly those channel numbers, and an
        /// invalid one falls back to channels 1 through ChannelCount. For example, with
        /// ChannelCount 16, start 3 and end 5 give channels 3, 4 and 5, while start 0 gives 1 to
        /// 16. Either way the old list and its check marks are replaced by new entries. A null
        /// group, or an invalid range with a null ChannelCount, changes nothing.
        /// </summary>
        private void OnChannelRangeChanged(PressureScannerChannelGroup group)
        {
            if (group == null)
            {
                return;
            }

            if (ValidChannelRange(group.ChannelStartNumber, group.ChannelEndNumber, ChannelCount))
            {
                group.Channels = GenerateChannel(group.ChannelEndNumber.Value, group.ChannelStartNumber.Value).Clone<ObservableCollection<PressureScannerChannelInfo>>();
            }
            else if (ChannelCount.HasValue)
            {
                group.Channels = GenerateChannel(ChannelCount.Value).Clone<ObservableCollection<PressureScannerChannelInfo>>();
            }
        }

        /// <summary>
        /// True only when all three values are present and 1 &lt;= start &lt;= end &lt;= count; for
        /// example, count 8 accepts 2..8 but rejects 5..3 and 0..4.
        /// </summary>
        private bool ValidChannelRange(int? channelStartNumber, int? channelEndNumber, int? channelCount)
        {
            return channelCount.HasValue && channelStartNumber.HasValue && channelEndNumber.HasValue && channelStartNumber > 0 && channelStartNumber <= channelCount && channelEndNumber > 0 && channelEndNumber <= channelCount && channelEndNumber >= channelStartNumber;
        }

        /// <summary>
        /// The end number comes first, so a call with one argument yields 1..endNumber. If
        /// endNumber is below startNumber (for example ChannelCount 0) the loop never runs and an
        /// empty collection is returned.
        /// </summary>
        private ObservableCollection<PressureScannerChannelInfo> GenerateChannel(int endNumber, int startNumber = 1)
        {
            var channels = new ObservableCollection<PressureScannerChannelInfo>();
            for (var i = startNumber; i <= endNumber; i++)
            {
                channels.Add(new PressureScannerChannelInfo()
                {
                    ChannelNumber = i,
                });
            }

            return channels;
        }
    }
}
