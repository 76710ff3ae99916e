/*
 * Lets the user tie data-acquisition channels, or their A and B sub-channels, to the temperature
 * gauges of a process test program. The constructor wraps the program's channels in binding
 * objects and builds a list of gauge end infos, sorted by sequence number. Save first clears the
 * channel on every test panel. It then takes each channel or sub-channel that carries an end info,
 * finds the panel whose UUTID matches, sets the measuring gear and assigns the channel to it. Save
 * closes the dialog with true, and Cancel closes it with false.
 */
using Cal2.Core;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DM=Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    public class ProcessMultiplexSwitchChannelsSettingViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        #region Private Fields

        private string _Title;
        private ProcessTestProgramBaseViewModel _ProcessTestProgram;
        private ObservableCollection<DataAcquisitionChannelInfoBinding> _AllChannels;
        /// <summary>
        /// Starts as an empty collection; InitializeDUTList replaces it at least once during
        /// construction.
        /// </summary>
        private ObservableCollection<EndInfoBase> _UUTList = new ObservableCollection<EndInfoBase>();

        private bool _IsOpenDefaultConfigMenu;
        #endregion

        #region Public Fields
        public IDelegateCommand SaveCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand DefaultChannelConfigCommand { get; private set; } 
        #endregion

        #region Public Properties
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => Title); }
        }

        public ProcessTestProgramBaseViewModel ProcessTestProgram
        {
            get { return _ProcessTestProgram; }
            set { SetPropertyValue(ref _ProcessTestProgram, value, () => ProcessTestProgram); }
        }

        public ObservableCollection<DataAcquisitionChannelInfoBinding> AllChannels
        {
            get { return _AllChannels; }
            set { SetPropertyValue(ref _AllChannels, value, () => AllChannels); }
        }

        public ObservableCollection<EndInfoBase> UUTList
        {
            get { return _UUTList; }
            set { SetPropertyValue(ref _UUTList, value, () => UUTList); }
        }


        public bool IsOpenDefaultConfigMenu
        {
            get { return _IsOpenDefaultConfigMenu; }
            set { SetPropertyValue(ref _IsOpenDefaultConfigMenu, value, () => IsOpenDefaultConfigMenu); }
        }

        public bool CanDeleteDefaultChannelConfig
        {
            // Fixed at false; nothing in this class changes it.
            get { return false; }
        }
        #endregion

        #region Constructors
        public ProcessMultiplexSwitchChannelsSettingViewModel(ProcessTestProgramBaseViewModel processTestProgram)
        {
            this.SaveCommand = new DelegateCommand(Save);
            this.CancelCommand = new DelegateCommand(Cancel);
            this.DefaultChannelConfigCommand = new DelegateCommand(DefaultChannelConfig);

            this.Title = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_BOARDSETTINGS");

            // Must be set before the two initializers below, because both read the test program's
            // channels and panels.
            ProcessTestProgram = processTestProgram;

            InitializeChannelList();
            InitializeDUTList();

        }

        private void InitializeChannelList()
        {
            // Writes the backing field, so no change notification is raised for this first
            // assignment. When the source has no channels, the collection is left empty rather
            // than null.
            _AllChannels = new ObservableCollection<DataAcquisitionChannelInfoBinding>();
            List<DataAcquisitionChannelInfo> allChannels = ProcessTestProgram.AllChannels.ToList<DataAcquisitionChannelInfo>();
            if (allChannels == null || allChannels.Count == 0)
                return;

            foreach (var item in allChannels)
            {
                DataAcquisitionChannelInfoBinding channelinfo = new DataAcquisitionChannelInfoBinding(item);

                // The wrapper starts with its own sub-channel list, and each source sub-channel is
                // wrapped and added to it in the same order.
                if (item.SubChannelInfoList != null && item.SubChannelInfoList.Count > 0)
                {
                    foreach (var subchannelinfo in item.SubChannelInfoList)
                    {
                        DataAcquisitionSubChannelInfoBinding subchannel = new DataAcquisitionSubChannelInfoBinding(subchannelinfo);
                        channelinfo.SubChannelInfoList.Add(subchannel);
                    }
                }

                AllChannels.Add(channelinfo);
            }
        }

        private void InitializeDUTList()
        {
            UUTList = new ObservableCollection<EndInfoBase>();
            if (ProcessTestProgram.UUTTestPanels != null && ProcessTestProgram.UUTTestPanels.Count > 0)
            {
                foreach (var item in ProcessTestProgram.UUTTestPanels)
                {
                    // Only process temperature gauges are listed; panels with other or null UUT
                    // info are skipped and cannot be mapped.
                    if (item.UUTInfo != null && item.UUTInfo is Pro_TemperatureGaugeInfoBase)
                    {
                        // A gauge without an ID gets a new one, written to both the info and its
                        // UUT. Save matches panels by UUTID, so without this step an ID-less gauge
                        // could never be found again.
                        if (string.IsNullOrEmpty(item.UUTInfo.UUT.UUTID))
                        {
                            item.UUTInfo.UUTID = item.UUTInfo.UUT.UUTID = Cal2Guid.NewGuid();
                        }


                        UUTList.Add(new DUTEndInfo(ConvertToTemperatureUUT(item.UUTInfo as Pro_TemperatureGaugeInfoBase)));

                    }
                }

                // Rebuilds the list through the setter, in ascending sequence number order. Gauges
                // with sequence numbers 3, 1, 2 end up as 1, 2, 3. This cast assumes every entry
                // is a DUTEndInfo, which holds because only DUTEndInfo items are added above.
                UUTList = new ObservableCollection<EndInfoBase>(
                UUTList.OrderBy(t => (t as DUTEndInfo).DUTInfo.SequenceNumber).ToList());
            }


        }

        private TemperatureUUTInfo ConvertToTemperatureUUT(Pro_TemperatureGaugeInfoBase uut)
        {
            TemperatureUUTInfo info;
            // A thermocouple gauge becomes a TCInfo. Any other gauge becomes an RTDInfo, which is
            // always set to four-wire here.
            if (uut.IsTCType)
            {
                info = new TCInfo
                   {
                       UUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(UUTTypeConstant.T_TC),
                       SubUUTType = uut.InputSignalType
                   };
            }
            else
            {
                info = new RTDInfo
                   {
                       UUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(UUTTypeConstant.T_RTD),
                       SubUUTType = uut.InputSignalType,
                       WireType = RTDWireType.Wire4
                   };
            }
            // The copied UUTID is what links the displayed gauge back to its test panel when Save
            // runs.
            info.UUTID = uut.UUTID;
            info.FactoryNo = uut.FactoryNo;
            info.UUTName = uut.UUTName;
            info.SequenceNumber = uut.SequenceNumber;

            return info;
        }
        #endregion

        #region Private Methods
        private void Save()
        {
            try
            {
                var panelViewModelList = ProcessTestProgram.UUTTestPanels;

                // Returns without closing the dialog, so nothing is saved and the dialog stays
                // open.
                if (AllChannels == null || panelViewModelList == null)
                    return;


                // Clearing first means that a panel whose gauge is no longer linked to any channel
                // ends with a null channel. It does not keep its old assignment.
                ClearUUTTestPanelChannelConfig();


                foreach (var channel in AllChannels)
                {
                    // A link on the whole channel takes precedence, and its sub-channels are
                    // examined only when the channel itself has no end info.
                    if (channel.AssociatedEndInfo != null)
                    {
                        // Finds the first panel with the same UUTID; if none matches, the link is
                        // ignored. When several channels point to one panel, the one processed
                        // last in AllChannels wins.
                        UUTTestPanelViewModelBase target = panelViewModelList.Where(t => t.UUTInfo.UUTID == (channel.AssociatedEndInfo as Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel.DUTEndInfo).DUTInfo.UUTID).FirstOrDefault();
                        if (target != null)
                        {
                            // The gear is written onto the shared channel info object before that
                            // same object is handed to the panel.
                            channel.ChannelInfo.Gear = GetGear(target.UUTInfo);
                            target.ChannelInfo = channel.ChannelInfo;
                        }

                    }
                    else
                    {
                        // A and B are checked independently, so one channel can feed two different
                        // gauges through its sub-channels.
                        if (channel.SubChannelInfoA.AssociatedEndInfo != null)
                        {
                            UUTTestPanelViewModelBase target = panelViewModelList.Where(t => t.UUTInfo.UUTID == (channel.SubChannelInfoA.AssociatedEndInfo as Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel.DUTEndInfo).DUTInfo.UUTID).FirstOrDefault();
                            if (target != null)
                            {
                                channel.SubChannelInfoA.ChannelInfo.Gear = GetGear(target.UUTInfo);
                                target.ChannelInfo = channel.SubChannelInfoA.ChannelInfo;
                            }
                        }

                        if (channel.SubChannelInfoB.AssociatedEndInfo != null)
                        {
                            UUTTestPanelViewModelBase target = panelViewModelList.Where(t => t.UUTInfo.UUTID == (channel.SubChannelInfoB.AssociatedEndInfo as Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel.DUTEndInfo).DUTInfo.UUTID).FirstOrDefault();
                            if (target != null)
                            {
                                channel.SubChannelInfoB.ChannelInfo.Gear = GetGear(target.UUTInfo);
                                target.ChannelInfo = channel.SubChannelInfoB.ChannelInfo;
                            }
                        }

                    }
                }

                // Only reached when every assignment succeeded; an exception skips the close and
                // is swallowed by the empty catch.
                RaiseCloseRequest(true);
            }
            catch
            {

            }
        }

        private MeasuringGearBase GetGear(UUTBaseInfo uutInfo)
        {
            // A TCInfo or a thermocouple-type process gauge gets the thermocouple auto range. Any
            // other info gets the RTD auto range.
            bool isTC = uutInfo is TCInfo || (uutInfo is Pro_TemperatureGaugeInfoBase && (uutInfo as Pro_TemperatureGaugeInfoBase).IsTCType);
            return isTC ? TCMeasuringGear.AutoRange : RTDMeasuringGear.AutoRange;
        }

        private void ClearUUTTestPanelChannelConfig()
        {
            if (ProcessTestProgram == null)
                return;

            // Iterates over a copied list and sets every panel's channel to null, ready for Save
            // to reassign.
            ProcessTestProgram.UUTTestPanels.ToList().ForEach(t => t.ChannelInfo = null);
        }

        private void Cancel()
        {
            // Closes with false and leaves the panels' channel assignments untouched.
            RaiseCloseRequest(false);
        }

        private void DefaultChannelConfig()
        {
        }

        #endregion
    }
}
