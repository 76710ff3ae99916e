/*
 * Builds the dialog state for assigning channels of a multi-channel temperature collector to DUT
 * and reference signal ends of one subscribed test solution. The constructor fills the DUT list
 * and the reference list from the online solution. It then reads the board and channel layout from
 * the collector and restores the channels saved in the solution's default channel profile, moving
 * each one from its board's available list into SelectedChannels. OK turns SelectedChannels back
 * into a channel profile, stores it on the subscribed solution, writes the rebuilt reference XML
 * to the subscription record, and closes with true only when saving succeeds. Close closes with
 * false.
 */
using Cal2.Core.Extensions;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program;
using Cal2.DomainModel.Calibration.UUTInfo.Thermohygrometer.Domain;
using Cal2.Device.Interfaces.Temperatures;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels
{
    public class MulitFunctionChannelSettingViewModel : ViewModel
    {
        #region Fields
        private string _Title;
        private OnlineSolutionViewModel _OnlineSolutionVM;
        private SubscribedTestSolutionDataView _SubscribedTestSolution;
        private bool _ReadingChannelProfileError;
        /// <summary>
        /// One entry per measuring gear of each DUT panel that needs a channel; InitializeDUTList
        /// replaces this collection rather than clearing it.
        /// </summary>
        private ObservableCollection<EndInfoBase> _UUTList = new ObservableCollection<EndInfoBase>();
        private ObservableCollection<EndInfoBase> _StandardEndInfoList = new ObservableCollection<EndInfoBase>();
        private ObservableCollection<DataAcquisitionBoardInfoBinding> _BoardInfoList = new ObservableCollection<DataAcquisitionBoardInfoBinding>();
        /// <summary>
        /// Channels already assigned; an entry here has been removed from its board's
        /// AvaiableChannels, so a channel is never listed in both places.
        /// </summary>
        private ObservableCollection<DataAcquisitionChannelInfoBinding> _SelectedChannels = new ObservableCollection<DataAcquisitionChannelInfoBinding>();
        /// <summary>
        /// Taken from the online solution's working multi-channel collector in
        /// RecoverChannelConfig; BuildChannelProfile reads its CommInstance.DeviceID.
        /// </summary>
        private ConfigurableDevice _MultiplexChannelDevice;
        #endregion ;

        #region Constructors
        /// <summary>
        /// The order of steps matters: OnlineSolutionVM and SubscribedTestSolution must be set
        /// before the three initialisers, because they all read these properties, and the channel
        /// restore runs last.
        /// </summary>
        public MulitFunctionChannelSettingViewModel(OnlineSolutionViewModel solutionViewModel, SubscribedTestSolutionDataView subscribedTestSolution)
        {
            this.OKCommand = new DelegateCommand(this.OK);
            this.CloseCommand = new DelegateCommand(this.Close);
            this.OnlineSolutionVM = solutionViewModel;
            this.SubscribedTestSolution = subscribedTestSolution;
            // Reads subscribedTestSolution.Name directly, so a null subscribed solution throws
            // here before any list is built.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_BOARDSETTINGS") + " - " + subscribedTestSolution.Name;
            this.InitializeDUTList();
            this.InitializeREFList();
            this.RecoverChannelConfig();
        }
        #endregion ;

        #region Properties
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CloseCommand { get; private set; }
        public string Title
        {
            get
            {
                return this._Title;
            }
            set
            {
                this.SetPropertyValue(ref this._Title, value, "Title");
            }
        }
        public OnlineSolutionViewModel OnlineSolutionVM
        {
            get
            {
                return this._OnlineSolutionVM;
            }
            set
            {
                this.SetPropertyValue(ref this._OnlineSolutionVM, value, "OnlineSolutionVM");
            }
        }
        public SubscribedTestSolutionDataView SubscribedTestSolution
        {
            get
            {
                return this._SubscribedTestSolution;
            }
            set
            {
                this.SetPropertyValue(ref this._SubscribedTestSolution, value, "SubscribedTestSolution");
            }
        }
        /// <summary>
        /// Cleared at the start of RecoverChannelConfig and set when the communication check fails
        /// or any exception is caught there.
        /// </summary>
        public bool ReadingChannelProfileError
        {
            get
            {
                return this._ReadingChannelProfileError;
            }
            set
            {
                this.SetPropertyValue(ref this._ReadingChannelProfileError, value, "ReadingChannelProfileError");
            }
        }
        public ObservableCollection<EndInfoBase> UUTList
        {
            get
            {
                return this._UUTList;
            }
            set
            {
                this.SetPropertyValue(ref this._UUTList, value, "UUTList");
            }
        }
        public ObservableCollection<EndInfoBase> StandardEndInfoList
        {
            get
            {
                return this._StandardEndInfoList;
            }
            set
            {
                this.SetPropertyValue(ref this._StandardEndInfoList, value, "StandardEndInfoList");
            }
        }
        public ConfigurableDevice MultiplexChannelDevice
        {
            get
            {
                return this._MultiplexChannelDevice;
            }
            set
            {
                this.SetPropertyValue(ref this._MultiplexChannelDevice, value, "MultiplexChannelDevice");
            }
        }
        public ObservableCollection<DataAcquisitionBoardInfoBinding> BoardInfoList
        {
            get
            {
                return this._BoardInfoList;
            }
            set
            {
                this.SetPropertyValue(ref this._BoardInfoList, value, "BoardInfoList");
            }
        }
        public ObservableCollection<DataAcquisitionChannelInfoBinding> SelectedChannels
        {
            get
            {
                return this._SelectedChannels;
            }
            set
            {
                this.SetPropertyValue(ref this._SelectedChannels, value, "SelectedChannels");
            }
        }
        #endregion ;

        #region Methods

        #region Initialize
        #region Method InitializeDUTList
        /// <summary>
        /// Panels with IsNeedConfigChannel false or no measuring gears add nothing; a panel with
        /// three gears adds three entries that share the same UUTInfo.
        /// </summary>
        public void InitializeDUTList()
        {
            this.UUTList = new ObservableCollection<EndInfoBase>();
            // The foreach casts each program view model to
            // ThermohygrometerTestProgramViewModelBase, so an item of another type throws
            // InvalidCastException.
            foreach (ThermohygrometerTestProgramViewModelBase item in this.OnlineSolutionVM.TestProgramViewModels)
            {
                foreach (Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain.ThermohygrometerDUTTestPanel dutTestPanel in item.DUTTestPanelList)
                {
                    if (dutTestPanel.IsNeedConfigChannel && dutTestPanel.UUTInfo.MeasuringGears.Count > 0)
                    {
                        foreach (DUTRequiredChannelInfo dutRequiredChannelInfo in dutTestPanel.UUTInfo.MeasuringGears)
                        {
                            UUTList.Add(new Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain.DUTSignalEndInfo(dutTestPanel.UUTInfo, dutRequiredChannelInfo));
                        }
                    }
                }
            }
        }
        #endregion

        #region Method InitializeREFList
        /// <summary>
        /// Adds at most one reference entry, and only when a working temperature reference exists,
        /// is a temperature sensor and carries lab device info; otherwise the list stays as it was.
        /// </summary>
        public void InitializeREFList()
        {
            if (this.OnlineSolutionVM.WorkingTemperatureReference != null && this.OnlineSolutionVM.WorkingTemperatureReference.DeviceTypeID == Cal2.Device.Base.DeviceType.TemperatureSensor.ID && this.OnlineSolutionVM.WorkingTemperatureReference.LabDeviceInfo != null)
            {
                this.StandardEndInfoList.Add(new Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain.REFSignalEndInfo(this.OnlineSolutionVM.WorkingTemperatureReference.LabDeviceInfo));
            }
        }
        #endregion
        #endregion

        #region Load Device Profile
        #region Method RecoverChannelConfig
        /// <summary>
        /// Exceptions are logged and swallowed; a failure midway leaves BoardInfoList and
        /// SelectedChannels partly filled and sets ReadingChannelProfileError.
        /// </summary>
        public void RecoverChannelConfig()
        {
            try
            {
                // Reset first so a previous failure does not stay flagged after a successful read.
                this.ReadingChannelProfileError = false;

                this.SelectedChannels = new ObservableCollection<DataAcquisitionChannelInfoBinding>();
                // Runs before DefaultChannelProfile and CoolendProfile are read further down in
                // this method.
                this.SubscribedTestSolution.LoadReferenceConfig();
                // Assigned before the communication check, so BuildChannelProfile still has a
                // device even when reading the profile fails.
                this.MultiplexChannelDevice = this.OnlineSolutionVM.WorkingMultiChannelTemperatureCollector;
                // When the shared device cannot be reached, the error flag is set and
                // BoardInfoList stays empty, so no channel can be restored or chosen.
                if (!this.OnlineSolutionVM.VerifySharingDeviceCommunication(this.MultiplexChannelDevice, this.OnlineSolutionVM.InitializeMultiChannelTemperatureCollector, new System.Text.StringBuilder(), false, this.OnlineSolutionVM.IsRunning))
                {
                    this.ReadingChannelProfileError = true;
                    return;
                }
                // The port is opened and closed here only when the solution is not running; while
                // a test runs, its connection state is left untouched.
                if (!this.OnlineSolutionVM.IsRunning)
                    this.MultiplexChannelDevice.CommInstance.Open();

                // The as cast yields null when the comm instance does not implement
                // IGetDataAcquisitionChannelProfile; the call below then throws, and the outer
                // catch sets the error flag.
                IGetDataAcquisitionChannelProfile getDataAcquisitionChannelProfile = this.MultiplexChannelDevice.CommInstance as IGetDataAcquisitionChannelProfile;
                List<DataAcquisitionBoardInfo> boardInfoList;
                // The finally block closes the port even if GetChannelProfile throws, pairing it
                // with the conditional Open above.
                try
                {
                    boardInfoList = getDataAcquisitionChannelProfile.GetChannelProfile();
                }
                finally
                {
                    if (!this.OnlineSolutionVM.IsRunning)
                        this.MultiplexChannelDevice.CommInstance.Close();
                }

                // A null or empty profile adds no boards; boards without channels are skipped in
                // the loop below.
                if (boardInfoList != null && boardInfoList.Count > 0)
                {
                    foreach (var boardInfo in boardInfoList)
                    {
                        DataAcquisitionBoardInfoBinding boardInfoBinding = new DataAcquisitionBoardInfoBinding(boardInfo);
                        if (boardInfo.Channels != null && boardInfo.Channels.Count > 0)
                        {
                            int n = 0;
                            foreach (var channelInfo in boardInfo.Channels)
                            {
                                ++n;
                                // Each channel is wrapped together with wrappers for all of its
                                // sub-channels, so the binding mirrors the device's two-level
                                // layout.
                                DataAcquisitionChannelInfoBinding channelInfoBinding = new DataAcquisitionChannelInfoBinding(channelInfo);
                                if (channelInfo.SubChannelInfoList != null && channelInfo.SubChannelInfoList.Count > 0)
                                {
                                    foreach (var subChannelInfo in channelInfo.SubChannelInfoList)
                                    {
                                        DataAcquisitionSubChannelInfoBinding subChannelInfoBinding = new DataAcquisitionSubChannelInfoBinding(subChannelInfo);
                                        channelInfoBinding.SubChannelInfoList.Add(subChannelInfoBinding);
                                    }
                                }
                                boardInfoBinding.AvaiableChannels.Add(channelInfoBinding);
                            }
                            if (n > 0)
                                BoardInfoList.Add(boardInfoBinding);
                        }
                    }
                }

                // Restore step: for each saved channel, the board is matched by BoardType and
                // BoardNumber and the channel by ChannelNumber. For example, a saved entry for
                // board 2, channel 5 is found only if board 2 of the same type reported channel 5.
                var channelProfile = SubscribedTestSolution.DefaultChannelProfile;
                if (channelProfile != null)
                {
                    if (channelProfile.AllChannels != null && channelProfile.AllChannels.Count > 0 && BoardInfoList != null && BoardInfoList.Count > 0)
                    {
                        foreach (var channel in channelProfile.AllChannels)
                        {
                            foreach (var boardInfoBinding in BoardInfoList)
                            {
                                if (boardInfoBinding.AvaiableChannels != null && boardInfoBinding.AvaiableChannels.Count > 0)
                                {
                                    if (boardInfoBinding.BoardInfo.BoardType == channel.BoardType && boardInfoBinding.BoardInfo.BoardNumber == channel.BoardNumber)
                                    {
                                        // A channel already moved to SelectedChannels is no longer
                                        // in AvaiableChannels, so a second saved entry for the
                                        // same channel finds nothing and is skipped.
                                        var chanelBinding = boardInfoBinding.AvaiableChannels.Where(t => t.ChannelInfo.ChannelNumber == channel.ChannelNumber).FirstOrDefault();
                                        if (chanelBinding != null)
                                        {
                                            boardInfoBinding.AvaiableChannels.Remove(chanelBinding);
                                            // The saved CJC type is matched by ID against the
                                            // current CoolendProfile list. If that ID is absent,
                                            // the first listed type is used, or null if the list
                                            // is empty.
                                            if (this.SubscribedTestSolution.CoolendProfile.CJCTypeList.Any(t => t.ID == channel.SelectedCJCType.ID))
                                                chanelBinding.SelectedCJCType = this.SubscribedTestSolution.CoolendProfile.CJCTypeList.FirstOrDefault(t => t.ID == channel.SelectedCJCType.ID);
                                            else
                                                chanelBinding.SelectedCJCType = this.SubscribedTestSolution.CoolendProfile.CJCTypeList.FirstOrDefault();

                                            this.SelectedChannels.Add(chanelBinding);
                                            // Stops scanning further boards once the saved channel
                                            // is placed. Saved channels whose board or channel no
                                            // longer exists are dropped without a message.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged, not rethrown, so the dialog still opens with whatever was
                // loaded before the failure.
                this.ReadingChannelProfileError = true;
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion
        #endregion

        #region Save Device Profile
        /// <summary>
        /// Returns the DAO's save result. The in-memory DefaultChannelProfile is replaced before
        /// the record is loaded, so it holds the new profile even when saving fails.
        /// </summary>
        public bool SaveChannelSetting()
        {
            var channelProfile = BuildChannelProfile();
            this.SubscribedTestSolution.DefaultChannelProfile = channelProfile;
            TestSolutionSubScription testSolutionSubScription = TestSolutionSubScriptionDAO.GetTestSolutionSubScription(SubscribedTestSolution.SubScriptionID);
            if (testSolutionSubScription != null)
            {
                // BuildReferenceConfigXML runs after DefaultChannelProfile was assigned above, so
                // the XML written to the record includes the new channel assignment; the same XML
                // is copied back to the subscribed solution.
                testSolutionSubScription.ReferenceConfigXML = this.SubscribedTestSolution.BuildReferenceConfigXML();
                this.SubscribedTestSolution.ReferenceConfigXML = testSolutionSubScription.ReferenceConfigXML;
                testSolutionSubScription.UpdateDate = DateTime.Now;
                // The operator is the login user of the running application, which is expected to
                // implement IApp.
                IApp applicatin = System.Windows.Application.Current as IApp;
                testSolutionSubScription.Operator = applicatin.LoginUser;
            }
            return TestSolutionSubScriptionDAO.Save(testSolutionSubScription);
        }

        #region Method BuildChangelProfile
        /// <summary>
        /// Produces one DataAcquisitionChannelProfile per entry of SelectedChannels, in that order.
        /// Board number, serial number and type come from the channel's own board info.
        /// </summary>
        private TemperatureSolutionChannelProfile BuildChannelProfile()
        {
            var channelProfile = new TemperatureSolutionChannelProfile();
            channelProfile.DataAcquisitionDeviceSystemID = this.MultiplexChannelDevice.CommInstance.DeviceID;

            channelProfile.PowerSupply = 1;
            if (this.SelectedChannels != null && this.SelectedChannels.Count > 0)
            {
                foreach (DataAcquisitionChannelInfoBinding boardInfoBinding in this.SelectedChannels)
                {
                    DataAcquisitionChannelProfile channel = new DataAcquisitionChannelProfile();
                    channel.BoardNumber = boardInfoBinding.ChannelInfo.BoardInfo.BoardNumber;
                    channel.BoardSerialNumber = boardInfoBinding.ChannelInfo.BoardInfo.SerialNumber;
                    channel.BoardType = boardInfoBinding.ChannelInfo.BoardInfo.BoardType;
                    channel.ChannelNumber = boardInfoBinding.ChannelInfo.ChannelNumber;

                    // A channel with no associated end info is saved with a null
                    // AssociateInstrument rather than being left out.
                    channel.AssociateInstrument = boardInfoBinding.AssociatedEndInfo == null ? null : boardInfoBinding.AssociatedEndInfo.CreateChannelAssociatedInstance();

                    // Always a fresh list, so a channel without sub-channels is saved with an
                    // empty list instead of null.
                    channel.SubChannelProfile = new List<DataAcquisitionSubChannelProfile>();
                    channel.SelectedCJCType = boardInfoBinding.SelectedCJCType;

                    if (boardInfoBinding.SubChannelInfoList != null && boardInfoBinding.SubChannelInfoList.Count > 0)
                    {
                        foreach (var subBoard in boardInfoBinding.SubChannelInfoList)
                        {
                            DataAcquisitionSubChannelProfile subChannel = new DataAcquisitionSubChannelProfile();
                            // Each sub-channel records its parent channel's number alongside its
                            // own, so it can be matched to the right channel when read back.
                            subChannel.ParentChannelNumber = subBoard.ChannelInfo.ParentChannelInfo.ChannelNumber;
                            subChannel.ChannelNumber = subBoard.ChannelInfo.ChannelNumber;
                            subChannel.AssociateInstrument = subBoard.AssociatedEndInfo == null ? null : subBoard.AssociatedEndInfo.CreateChannelAssociatedInstance();
                            channel.SubChannelProfile.Add(subChannel);
                        }
                    }

                    channelProfile.AllChannels.Add(channel);
                }
            }
            return channelProfile;
        }
        #endregion
        #endregion

        #region Command Handle
        /// <summary>
        /// When saving fails, the dialog stays open with its current selections.
        /// </summary>
        public void OK()
        {
            if (this.SaveChannelSetting())
            {
                this.RaiseCloseRequest(true);
            }
        }

        public void Close()
        {
            this.RaiseCloseRequest(false);
        }
        #endregion ;

        #endregion ;
    }
}
