/*
 * Runs a dialog that binds measuring channels of a data acquisition board to the instruments of a
 * temperature calibration task by barcode scans. The constructor reads the board list through the
 * task program view model, counts how many panels need a channel, and restores any channel
 * configuration already on the calibration task. Each scan first selects a unit under test, a
 * reference or a cold-junction instrument into CurrentChannelConfig. A later "serial,channel" scan
 * then binds a board channel to it, checks that the channel can measure it, and pushes the channel
 * into the matching test panel. New entries go into ChannelConfigInfo in InstrumentSequenceNo
 * order; the commands delete or reset entries, or copy the list back to the task and close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Core;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.MetrologyBase.Scanner;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// View model for the scan-driven channel configuration view; its state lives in
    /// ChannelConfigInfo, CurrentChannelConfig and IndexOfLatestChannelConfig, which the scan
    /// handler and the commands keep in step.
    /// </summary>
    public class TemperatureMulitFunctionChannelSettingWithScanViewModel : ViewModel
    {
        #region 构造函数

        /// <summary>
        /// Creates the five commands bound by the view; the task-based constructor chains to this
        /// one so the commands exist before any state is loaded.
        /// </summary>
        public TemperatureMulitFunctionChannelSettingWithScanViewModel()
            : base()
        {
            StartTestCommand = new DelegateCommand(StartTest);
            DeleteCommand = new DelegateCommand(Delete);
            ResetCommand = new DelegateCommand(Reset);
            CancelCommand = new DelegateCommand(Cancel);
            ClosingCommand = new DelegateCommand(Closing);
        }

        public TemperatureMulitFunctionChannelSettingWithScanViewModel(TemperatureTestProgramViewModelBase taskViewModel 
            ) :this()
        {
            // The backing field is set before Title is built, because the title text reads
            // TaskProgramViewModel.CurrentSetPoint.
            _TaskProgramViewModel = taskViewModel;
            CalibrationTask = taskViewModel.CalibrationTask;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_BOARDSETTINGS") + " - " + LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_BOARDSETTINGSWITHSCAN") +
                ": " + TaskProgramViewModel.CurrentSetPoint.SubscribedTestSolution.Name;

            // When board info cannot be read, the failure is only spoken. NumberOfRequiredDUT
            // stays 0, ChannelConfigInfo stays empty and the task's saved configuration is neither
            // restored nor replaced.
            if (!this.GetBoardInfoList())
            {
                ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FAILED_OBTAIN_CHANNEL_CONFIG_MSG"), true);
            }
            else
            {
                // NumberOfRequiredDUT counts the instruments that need a channel. For example,
                // three DUT panels needing a channel, one sensor reference panel with a Reference
                // set, and a cold-junction panel with a CJC instrument give 5.
                foreach (var panel in TaskProgramViewModel.DUTTestPanelList)
                {
                    if (panel.IsNeedConfigChannel )
                        NumberOfRequiredDUT++;
                }
                foreach (var panel in TaskProgramViewModel.StdTestPanelList)
                {
                    // Standard panels count only when all three conditions hold: sensor panel,
                    // channel needed and a Reference present.
                    if (panel.IsSenser && panel.IsNeedConfigChannel && panel.Reference != null)
                        NumberOfRequiredDUT++;
                }

                // The cold-junction panel adds at most one, and only when a CJC instrument is
                // assigned.
                if (TaskProgramViewModel.CoolTestDataPanel.IsNeedConfigChannel && TaskProgramViewModel.CoolTestDataPanel.CJCInstrument != null)
                    NumberOfRequiredDUT++;

                // Restored entries keep their saved order and are the same objects the task holds,
                // so later edits through this view also change the task's entries.
                if (CalibrationTask.ChannelConfigInfo != null && CalibrationTask.ChannelConfigInfo.Count > 0)
                {
                    //显示最新通道信息
                    foreach (var item in CalibrationTask.ChannelConfigInfo)
                    {
                        ChannelConfigInfo.Add(item);
                    }

                    // Selecting index 0 makes the first restored entry the current one through the
                    // IndexOfLatestChannelConfig setter.
                    IndexOfLatestChannelConfig = 0;
                }
                else
                {
                    // Gives the task an empty list when it had none, so its ChannelConfigInfo is
                    // non-null from here on.
                    CalibrationTask.ChannelConfigInfo = new List<ChannelConfigInfo>();
                }
            }
        }

        #endregion

        #region 自动条形码匹配模块消息处理专用入口

        //1 扫描UUT二维码
        //2 扫描试验设备二维码
        //3: 扫通道,自动选中条码对应的通道
        [MessageMediatorTarget("MODULE_BARCODE")]
        public void BarCode(BarCodeMessage barCodeMsg)
        {
            // The work is queued through DispatcherBeginInvoke so the bound collections and
            // properties are changed on the dispatcher. Any exception inside is passed to
            // ExceptionHelper instead of escaping.
            DispatcherBeginInvoke((Action)(() =>
            {
                try
                {
                    count++;
                    if (barCodeMsg.Message == null)
                        return;


                    // Scans are ignored unless this view is the module view currently activated in
                    // ModuleManager.
                    if ("Cal2UITemperatureMulitFunctionChannelSettingWithScanView" !=
                        ModuleManager.Instance.CurrentModuleActivatedViewKey)
                        return;
                    // Set when a scan edits an existing entry or hits an occupied channel, so the
                    // final "all channels set" announcement is not repeated for such scans.
                    bool isEditConfiguredChannel = false;
                    BarCodeData data = barCodeMsg.Message as BarCodeData;

                    if (data.ScannerDataType == ScannerDataType.Channel)
                    {
                        int channelNo;
                        // A channel scan needs an instrument selected first. InstrumentSampleInfo
                        // is only filled by UpdateCurrentChannelConfig, so an empty current config
                        // makes the user scan a UUT first.
                        if (CurrentChannelConfig != null && CurrentChannelConfig.InstrumentSampleInfo == null)
                        {
                            ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NEEDTOSCANUUT"), true);
                            return;
                        }
                        // Expected text is "serial,channel" with a 1-based channel number. For
                        // "SN01,3", the board whose SerialNumber is "SN01" is found and
                        // Channels[2] is used. A missing part, a non-number or 0 is rejected.
                        string[] dataInfo = data.Data.Split(',');
                        //对应规则：序列号,通道号
                        if (dataInfo.Length < 2 || !int.TryParse(dataInfo[1], out channelNo) || channelNo == 0)
                        {
                            ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CHANNEL_QRCODE_INCORRECTFORMAT"), true);
                            return;
                        }
                        bool chipped = false;
                        // An unknown serial leaves boardInfo null. Nothing new is bound then, but
                        // a channel already on CurrentChannelConfig from an earlier scan still
                        // goes through the binding step below.
                        DataAcquisitionBoardInfo boardInfo = BoardInfoList.FirstOrDefault(t => t.SerialNumber == dataInfo[0]);
                        // A channel counts as occupied when any saved entry, including the current
                        // instrument's own, has the same BindingDescription. chipped then skips
                        // the binding step.
                        if (boardInfo != null)
                        {
                            //判断是否通道被使用
                            if (ChannelConfigInfo.Count > 0 && ChannelConfigInfo.Any(t => t.ChannelInfo.BindingDescription == boardInfo.Channels[channelNo - 1].BindingDescription))
                            {
                                chipped = true;
                                isEditConfiguredChannel = true;
                                ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OCCUPIEDCHANNEL"), true);
                            }
                            else
                            {
                                // The chosen channel is stored on the current config through
                                // CloneHelper.CloneObject. The spoken confirmation appends its
                                // BindingDescription.
                                CurrentChannelConfig.ChannelInfo = CloneHelper.CloneObject(boardInfo.Channels[channelNo - 1]) as DataAcquisitionChannelInfo;
                                ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_CHANNEL") + CurrentChannelConfig.ChannelInfo.BindingDescription, true);
                            }
                        }

                        //设置通道
                        if (CurrentChannelConfig.ChannelInfo != null && !chipped)
                        {
                            // When JudgeCanMeasure rejects the pairing, nothing is bound and
                            // nothing is spoken.
                            if (JudgeCanMeasure(CurrentChannelConfig))
                            {
                                // Any is used for its side effect. The first entry with the same
                                // InstrumentID gets the new channel, its panel's old channel is
                                // cleared and the new one applied. After an edit-mode selection,
                                // CurrentChannelConfig is that same entry object.
                                bool isExsit = ChannelConfigInfo.Any(t =>
                                    {
                                        if (t.InstrumentID == CurrentChannelConfig.InstrumentID)
                                        {
                                            isEditConfiguredChannel = true;
                                            t.ChannelInfo = CloneHelper.CloneObject(CurrentChannelConfig.ChannelInfo) as DataAcquisitionChannelInfo;
                                            ClearnSelectedChannelSettings(CurrentChannelConfig);
                                            SetChannelInfo(CurrentChannelConfig);
                                            return true;
                                        }
                                        else return false;
                                    });
                                // A new instrument gets its channel pushed into its panel and is
                                // then inserted into the ordered list.
                                if (!isExsit)
                                {
                                    SetChannelInfo(CurrentChannelConfig);
                                    AddChannelConfig();
                                }
                            }
                        }
                    }
                    else if (data.ScannerDataType == ScannerDataType.UUT)
                    {
                        //查询DutTestPanel
                        TemperatureDUTTestPanel dutInfo = null;
                        // The scan subtype decides which UUTInfo field is compared with the
                        // scanned text. Unknown and unrecognised subtypes give different spoken
                        // messages and stop.
                        if (data.ScannerDataSubType == ScannerDataSubType.Unknown)
                        {
                            ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE"), true);
                            return;
                        }
                        else if (data.ScannerDataSubType == ScannerDataSubType.Guid)
                        {
                            dutInfo = TaskProgramViewModel.DUTTestPanelList.FirstOrDefault(t => t.UUTInfo.UUTID == data.Data);
                        }
                        else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                        {
                            dutInfo = TaskProgramViewModel.DUTTestPanelList.FirstOrDefault(t => t.UUTInfo.FactoryNo == data.Data);
                        }
                        else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
                        {
                            dutInfo = TaskProgramViewModel.DUTTestPanelList.FirstOrDefault(t => t.UUTInfo.SampleNo == data.Data);
                        }
                        else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                        {
                            dutInfo = TaskProgramViewModel.DUTTestPanelList.FirstOrDefault(t => t.UUTInfo.ConsignationNo == data.Data);
                        }
                        else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
                        {
                            dutInfo = TaskProgramViewModel.DUTTestPanelList.FirstOrDefault(t => t.UUTInfo.ReserveNoOne == data.Data);
                        }
                        else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)
                        {
                            dutInfo = TaskProgramViewModel.DUTTestPanelList.FirstOrDefault(t => t.UUTInfo.ReserveNoTwo == data.Data);
                        }
                        else
                        {
                            ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CODEISNOTRIGHT"), true);
                            return;
                        }

                        // The scanned code matched no DUT panel of the current task.
                        if (dutInfo == null)
                        {
                            ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEISNOTINCURRENTTASKDUTLIST"), true);
                            return;
                        }

                        // A UUT that already has an entry is selected for editing instead of
                        // starting a new config. Returning here also skips the completion
                        // announcement.
                        if (ChannelConfigInfo.Count > 0)
                        {
                            bool isExist = ChannelConfigInfo.Any(t =>
                                {
                                    if (t.UUTInfo != null && t.UUTInfo.UUTID == dutInfo.UUTInfo.UUTID)
                                    {
                                        UpdateCurrentChannelConfig(t.UUTInfo, true);
                                        return true;
                                    }
                                    else return false;
                                });
                            if (isExist)
                                return;
                        }

                        // Starts a fresh config for a UUT not yet configured; it stays outside
                        // ChannelConfigInfo until a channel scan adds it.
                        UpdateCurrentChannelConfig(dutInfo.UUTInfo);
                    }
                    else if (data.ScannerDataType == ScannerDataType.LaBDevice)
                    {
                        // A lab device is matched against the standard panel's Reference first,
                        // then the cold-junction CJC instrument, so a device matching both is
                        // taken as the reference. An unrecognised SubTypeID leaves labDevice null.
                        bool isReference = false;
                        LabDevice labDevice = null;
                        if (data.SubTypeID == LabDeviceQRType.GUID.TypeID)
                        {
                            if (TaskProgramViewModel.StandardTestDataPanel.Reference != null && TaskProgramViewModel.StandardTestDataPanel.Reference.DeviceID == data.Data)
                            {
                                labDevice = TaskProgramViewModel.StandardTestDataPanel.Reference;
                                isReference = true;
                            }
                            else if (TaskProgramViewModel.CoolTestDataPanel.CJCInstrument != null && TaskProgramViewModel.CoolTestDataPanel.CJCInstrument.DeviceID == data.Data)
                            {
                                labDevice = TaskProgramViewModel.CoolTestDataPanel.CJCInstrument;
                                isReference = false;
                            }
                        }
                        else if (data.SubTypeID == LabDeviceQRType.LabDeviceNo.TypeID)
                        {
                            if (TaskProgramViewModel.StandardTestDataPanel.Reference != null && TaskProgramViewModel.StandardTestDataPanel.Reference.DeviceNo == data.Data)
                            {
                                labDevice = TaskProgramViewModel.StandardTestDataPanel.Reference;
                                isReference = true;
                            }
                            else if (TaskProgramViewModel.CoolTestDataPanel.CJCInstrument != null && TaskProgramViewModel.CoolTestDataPanel.CJCInstrument.DeviceNo == data.Data)
                            {
                                labDevice = TaskProgramViewModel.CoolTestDataPanel.CJCInstrument;
                                isReference = false;
                            }
                        }
                        else if (data.SubTypeID == LabDeviceQRType.FactoryNo.TypeID)
                        {
                            // The FactoryNo subtype is compared with LabDeviceNo.
                            if (TaskProgramViewModel.StandardTestDataPanel.Reference != null && TaskProgramViewModel.StandardTestDataPanel.Reference.LabDeviceNo == data.Data)
                            {
                                labDevice = TaskProgramViewModel.StandardTestDataPanel.Reference;
                                isReference = true;
                            }
                            else if (TaskProgramViewModel.CoolTestDataPanel.CJCInstrument != null && TaskProgramViewModel.CoolTestDataPanel.CJCInstrument.LabDeviceNo == data.Data)
                            {
                                labDevice = TaskProgramViewModel.CoolTestDataPanel.CJCInstrument;
                                isReference = false;
                            }
                        }

                        if (labDevice == null)
                        {
                            ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEISNOTINCURRENTTASKDUTLIST"), true);
                            return;
                        }

                        // As with UUTs, an already configured lab device is only selected for
                        // editing, looked up by DeviceID.
                        if (ChannelConfigInfo.Count > 0 )
                        {
                            if (ChannelConfigInfo.Any(t =>{
                                    if (t.LabDevice != null && t.LabDevice.DeviceID == labDevice.DeviceID)
                                    {
                                        UpdateCurrentChannelConfig(labDevice, isReference, true);
                                        return true;
                                    }
                                    else return false;
                                }))
                                return;
                        }

                        UpdateCurrentChannelConfig(labDevice, isReference);
                    }

                    //当扫描通道配置数等于通道数时,发出警报
                    if (ChannelConfigInfo.Count == NumberOfRequiredDUT && !isEditConfiguredChannel)
                    {
                        // Spoken when the entry count exactly equals NumberOfRequiredDUT after a
                        // non-edit scan. For example, with 5 required, the channel scan that adds
                        // the fifth entry triggers it.
                        ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_BOARDSETTINGSOVER"), true);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
            }));
        }
        #endregion

        #region Proprety

        /// <summary>
        /// 扫描数量
        /// </summary>
        public readonly int NumberOfRequiredDUT;

        /// <summary>
        /// The five commands are assigned once in the parameterless constructor and handled by the
        /// private methods in the command region.
        /// </summary>
        public IDelegateCommand StartTestCommand { get; private set; }

        public IDelegateCommand ResetCommand { get; private set; }

        public IDelegateCommand DeleteCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        public IDelegateCommand ClosingCommand { get; private set; }

        /// <summary>
        /// Plays the confirmation sound after each new entry is added in AddChannelConfig.
        /// </summary>
        private ACalAlarmAudioHelper AudioHelper = new ACalAlarmAudioHelper();

        /// <summary>
        /// Title
        /// </summary>

        string _Title;
        public string Title
        {
            get { return _Title; }

            set { SetPropertyValue(ref _Title, value, () => Title); }
        }


        /// <summary>
        /// Source of the DUT, standard and cold-junction panels, the current set point and
        /// multiplex device access; it is set only in the task-based constructor.
        /// </summary>
        private TemperatureTestProgramViewModelBase _TaskProgramViewModel;

        public TemperatureTestProgramViewModelBase TaskProgramViewModel
        {
            get { return _TaskProgramViewModel; }
        }

        private TemperatureCalTask _CalibrationTask;

        /// <summary>
        /// Its ChannelConfigInfo is read in the constructor and replaced with a copy of the list in
        /// StartTest.
        /// </summary>
        public TemperatureCalTask CalibrationTask
        {
            get
            {
                return _CalibrationTask;
            }
            set { SetPropertyValue(ref _CalibrationTask, value, "CalibrationTask"); }
        }
        /// <summary>
        /// 最新的测试组数
        /// </summary>

        int _IndexOfLatestChannelConfig;
        /// <summary>
        /// Index of the selected entry. Setting it also sets CurrentChannelConfig, which is why
        /// Delete and the update methods assign it. With a non-empty list, value must lie between
        /// -1 and Count-1; -1 selects entry 0. With an empty list a fresh config is made.
        /// </summary>
        public int IndexOfLatestChannelConfig
        {
            get { return _IndexOfLatestChannelConfig; }
            set 
            {
                // CurrentChannelConfig is replaced before the index is stored. Setting the same
                // index again still reselects the entry at that position.
                if (ChannelConfigInfo.Count > 0)
                    CurrentChannelConfig = value != -1 ? ChannelConfigInfo[value] : ChannelConfigInfo[value + 1];
                else 
                    CurrentChannelConfig = new ChannelConfigInfo();

                SetPropertyValue(ref _IndexOfLatestChannelConfig, value, "IndexOfLatestChannelConfig"); 
            }
        }

        //当前通道配置
        private ChannelConfigInfo _CurrentChannelConfig = new ChannelConfigInfo();

        /// <summary>
        /// The config being built or edited. After a selection it is the same object as a list
        /// entry, so changing its properties changes that entry.
        /// </summary>
        public ChannelConfigInfo CurrentChannelConfig
        {
            get { return _CurrentChannelConfig; }
            set { 
                SetPropertyValue(ref _CurrentChannelConfig, value, "CurrentChannelConfig"); 
            }
        }

        /// <summary>
        /// 通道配置信息集合
        /// </summary>
        private ObservableCollection<ChannelConfigInfo> _ChannelConfigInfo = new ObservableCollection<ChannelConfigInfo>();
        /// <summary>
        /// 通道配置信息集合
        /// </summary>
        public ObservableCollection<ChannelConfigInfo> ChannelConfigInfo
        {
            // Kept ordered by InstrumentSequenceNo through AddChannelConfig; Delete and Reset
            // remove entries.
            get
            {
                return _ChannelConfigInfo;
            }
            set { SetPropertyValue(ref _ChannelConfigInfo, value, "ChannelConfigInfo"); }
        }


        /// <summary>
        /// Boards read from the multiplex device; channel scans look them up by SerialNumber and
        /// index their Channels.
        /// </summary>
        private List<DataAcquisitionBoardInfo> _BoardInfoList = new List<DataAcquisitionBoardInfo>();

        /// <summary>
        /// 采集板信息集合
        /// </summary>
        public List<DataAcquisitionBoardInfo> BoardInfoList
        {
            get
            {
                return _BoardInfoList;
            }
            set
            {
                SetPropertyValue(ref _BoardInfoList, value, "BoardInfoList");
            }
        }

        int count = 0;

        #endregion

        #region 方法

        /// <summary>
        /// Returns false when shared device communication cannot be verified or no profile is
        /// returned. The StringBuilder collects verification messages that are not read here.
        /// </summary>
        private bool GetBoardInfoList()
        {
            ConfigurableDevice device = TaskProgramViewModel.GetMyWorkingMultiSwitch();
            IGetDataAcquisitionChannelProfile iDataAcquisitionBoard = device.CommInstance as IGetDataAcquisitionChannelProfile;
            //如果是档位类型 先获取配置
            if (!iDataAcquisitionBoard.FixedChannelProfile)
            {
                StringBuilder strb = new StringBuilder();
                if (_TaskProgramViewModel.WorkingMultiChannelTemperatureCollector != null &&
                    !_TaskProgramViewModel.VerifyShareDeviceCommunication(device, _TaskProgramViewModel.InitializeMultiChannelTemperatureCollector, strb))
                {
                    return false;
                }

                if (_TaskProgramViewModel.WorkingMultiplexChannelSwitch != null &&
                    !_TaskProgramViewModel.VerifyShareDeviceCommunication(device, _TaskProgramViewModel.InitializeWorkingMultiplexChannelSwitch, strb))
                {
                    return false;
                }

                BoardInfoList = _TaskProgramViewModel.GetMultiplexChannelDeviceChannelProfile();
            }
            else
            {
                BoardInfoList = _TaskProgramViewModel.GetMultiplexChannelDeviceChannelProfile();
            }
            if (BoardInfoList == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Inserts before the first entry with a larger InstrumentSequenceNo, so equal numbers go
        /// after existing ones. For sequence numbers [1,3,4], a new 2 lands at index 1 and a new 5
        /// is appended at index 3. The index setter then reselects the inserted object as current.
        /// </summary>
        private void AddChannelConfig()
        {
            bool isAdd = false;
            int count1 = CurrentChannelConfig.InstrumentSequenceNo;
            int count2;

            for (int i = 0; i < ChannelConfigInfo.Count; i++)
            {
                count2 = ChannelConfigInfo[i].InstrumentSequenceNo;

                if (count1 < count2)
                {
                    isAdd = true;
                    ChannelConfigInfo.Insert(i, CurrentChannelConfig);
                    IndexOfLatestChannelConfig = i;
                    break;
                }
            }

            if (!isAdd)
            {
                ChannelConfigInfo.Add(CurrentChannelConfig);
                IndexOfLatestChannelConfig = ChannelConfigInfo.Count - 1;
            }

            AudioHelper.PlayMusic(Cal2FileSystem.Instance.TempChannelConfigWithScanSoundFile);

        }

        /// <summary>
        /// 更新当前通道信息
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <param name="isEditConfiguredDUT"></param>
        private void UpdateCurrentChannelConfig(UUTBaseInfo uutInfo, bool isEditConfiguredDUT = false)
        {
            //进行界面和配置项更新
            if (!isEditConfiguredDUT)
            {
                // A new object replaces the current one, so an entry selected earlier in the list
                // is not overwritten by the next instrument.
                CurrentChannelConfig = new ChannelConfigInfo();
                CurrentChannelConfig.UUTInfo = uutInfo;
                CurrentChannelConfig.InstrumentID = uutInfo.UUTID;
                CurrentChannelConfig.InstrumentFactoryNo = uutInfo.FactoryNo;
                CurrentChannelConfig.InstrumentSequenceNo = uutInfo.SequenceNumber;
                // The spoken label is the localized UUT text plus the sequence number. Because it
                // is non-null, a following channel scan is allowed to proceed.
                CurrentChannelConfig.InstrumentSampleInfo = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UUT") + uutInfo.SequenceNumber;
                CurrentChannelConfig.WireType = EndInfoBase.GetWireType(uutInfo);
                CurrentChannelConfig.SensorType = ChannelSensorType.DUT;
            }
            else
            {
                // In edit mode the entry with the same InstrumentID becomes current through the
                // index setter; if none matches, the current config is left as it was.
                for (int i = 0; i < ChannelConfigInfo.Count; i++)
                {
                    if (ChannelConfigInfo[i].InstrumentID == uutInfo.UUTID)
                    {
                        IndexOfLatestChannelConfig = i;
                        break;
                    }
                }
            }

            // Speaks the label of whichever config is now current, new or reselected.
            ACalSpeechHelper.Instance.StartInstantSpeak(CurrentChannelConfig.InstrumentSampleInfo, true);
        }

        /// <summary>
        /// 更新当前通道信息
        /// </summary>
        /// <param name="labInfo"></param>
        /// <param name="isEditConfiguredDUT"></param>
        private void UpdateCurrentChannelConfig(LabDevice labInfo, bool isRefenence, bool isEditConfiguredDUT = false)
        {
            //进行界面和配置项更新
            if (!isEditConfiguredDUT)
            {
                // Same pattern as the UUT overload; isRefenence chooses both the spoken label and
                // whether the sensor type is Reference or Cool.
                CurrentChannelConfig = new ChannelConfigInfo();
                CurrentChannelConfig.LabDevice = labInfo;
                CurrentChannelConfig.InstrumentID = labInfo.DeviceID;
                CurrentChannelConfig.InstrumentFactoryNo = labInfo.DeviceNo;
                CurrentChannelConfig.InstrumentSequenceNo = labInfo.SequenceNumber;
                CurrentChannelConfig.InstrumentSampleInfo = isRefenence ? LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_REFERENCE") : LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_COLDJUNCTION");
                // The wire type comes from a StandardEndInfo built from the device, for
                // cold-junction instruments as well as references.
                StandardEndInfo endInfo = new StandardEndInfo(labInfo);
                CurrentChannelConfig.WireType = endInfo.WireType;
                CurrentChannelConfig.SensorType = isRefenence ? ChannelSensorType.Reference : ChannelSensorType.Cool;
            }
            else
            {
                for (int i = 0; i < ChannelConfigInfo.Count; i++)
                {
                    if (ChannelConfigInfo[i].InstrumentID == labInfo.DeviceID)
                    {
                        IndexOfLatestChannelConfig = i;
                        break;
                    }
                }
            }

            ACalSpeechHelper.Instance.StartInstantSpeak(CurrentChannelConfig.InstrumentSampleInfo, true);
        }

        /// <summary>
        /// 判断是否能测
        /// </summary>
        /// <param name="configInfo"></param>
        /// <returns></returns>
        private bool JudgeCanMeasure(ChannelConfigInfo configInfo)
        {
            // Returns true only when the channel has a measuring capability of the same runtime
            // type as one of the instrument's measuring items and supports its wire type. Under
            // automatic cold-end measurement, thermocouple references and TCInfo UUTs also need
            // HasAutoColdJunctionCompensation. On an exception it returns whatever isTrue held at
            // that point.
            bool isTrue = false;
            EndInfoBase entityInfo = null;
            try
            {
                // Any other sensor type leaves entityInfo null, so the query below throws and
                // false is returned.
                switch (configInfo.SensorType)
                {
                   case ChannelSensorType.Reference:

                        entityInfo = new StandardEndInfo(configInfo.LabDevice);

                        break;
                    case ChannelSensorType.DUT:

                        entityInfo = new DUTEndInfo(configInfo.UUTInfo);
                        
                        break;
                    case ChannelSensorType.Cool:

                        // The cold-junction check uses the set point's cold-end profile rather
                        // than the scanned lab device.
                        entityInfo = new CoolEndInfo(TaskProgramViewModel.CurrentSetPoint.SubscribedTestSolution.CoolendProfile);

                        break;
                }

                // Capabilities are compared by exact runtime type only. A channel with
                // capabilities of types A and B matches an instrument whose items include a B.
                var intersect = from x in configInfo.ChannelInfo.MeasuringCapabilitys
                                where (from y in entityInfo.MeasuringItem where x.GetType() == y.GetType()
                                       select x).Any()
                                select x;

                if (intersect != null &&  intersect.Count() > 0)
                    isTrue = true;

                if (isTrue)
                {
                    // The wire check decides the result on its own once a capability matched.
                    if (configInfo.ChannelInfo.WireCapabilitys.Contains(entityInfo.WireType))
                        isTrue = true;
                    else
                        isTrue = false;

                    //自动检定时, 该通道必须支持冷端补偿, 否则不设置该通道
                    if (TaskProgramViewModel.CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure)
                    {
                        // A reference fails here only when it is a thermocouple reference on a
                        // channel without automatic compensation; cold-junction entries are not
                        // checked here.
                        if (entityInfo is StandardEndInfo)
                        {
                            DomainModel.TestConfiguration.LabDevice reference = (entityInfo as StandardEndInfo).Reference;
                            if (!configInfo.ChannelInfo.HasAutoColdJunctionCompensation && reference.IsTCReference())
                            {
                                isTrue = false;
                            }
                        }
                        else if (entityInfo is DUTEndInfo)
                        {
                            if ((entityInfo as DUTEndInfo).DUTInfo is DomainModel.Calibration.UUTInfo.TCInfo)
                            {
                                if (!configInfo.ChannelInfo.HasAutoColdJunctionCompensation)
                                {
                                    isTrue = false;
                                }
                            }
                        }
                    }
                }

                return isTrue;
            }
            catch (Exception )
            {
                return isTrue;
            }
        }

        /// <summary>
        /// 设置对应测试面板的通道信息
        /// </summary>
        private void SetChannelInfo(ChannelConfigInfo configInfo)
        {
            // A DUT panel is found by UUTID. If none matches, the call on null throws, and the
            // scan handler's catch receives it.
            if (configInfo.SensorType == ChannelSensorType.DUT)
            {
                TemperatureDUTTestPanel dutInfo = _TaskProgramViewModel.DUTTestPanelList.Where(t => t.UUTInfo.UUTID == configInfo.UUTInfo.UUTID).FirstOrDefault();
                dutInfo.SetChannelInfo(configInfo.ChannelInfo);
            }
            else if (configInfo.SensorType == ChannelSensorType.Reference)
            {
                TaskProgramViewModel.StandardTestDataPanel.SetChannelInfo(configInfo.ChannelInfo);
            }
            else if (configInfo.SensorType == ChannelSensorType.Cool)
            {
                TaskProgramViewModel.CoolTestDataPanel.SetChannelInfo(configInfo.ChannelInfo);
            }
        }
        #endregion

        #region Command方法

        private void ClearnChannelSettings()
        {
            // All is used only to visit every panel, since each lambda returns true; DUT,
            // cold-junction and standard panels all lose their channel.
            TaskProgramViewModel.DUTTestPanelList.All(t => { t.SetChannelInfo(null); return true; });
            TaskProgramViewModel.CoolTestDataPanel.SetChannelInfo(null);
            TaskProgramViewModel.StdTestPanelList.All(t => { t.SetChannelInfo(null); return true; });
        }

        private void ClearnSelectedChannelSettings(ChannelConfigInfo configInfo)
        {
            // A UUT entry clears only DUT panels with that UUTID. A lab device entry clears the
            // standard data panel when it is the reference, otherwise the cold-junction panel when
            // it is the CJC instrument.
            if (configInfo.UUTInfo != null)
            {
                TaskProgramViewModel.DUTTestPanelList.All(t =>
                    {
                        if (t.UUTInfo.UUTID == configInfo.UUTInfo.UUTID)
                        {
                            t.SetChannelInfo(null);
                        }
                        return true;
                    });
            }
            else if (configInfo.LabDevice != null)
            {
                if (TaskProgramViewModel.StandardTestDataPanel.Reference != null &&TaskProgramViewModel.StandardTestDataPanel.Reference.DeviceID == configInfo.LabDevice.DeviceID)
                {
                    TaskProgramViewModel.StandardTestDataPanel.SetChannelInfo(null);
                }
                else if (TaskProgramViewModel.CoolTestDataPanel.CJCInstrument != null && TaskProgramViewModel.CoolTestDataPanel.CJCInstrument.DeviceID == configInfo.LabDevice.DeviceID)
                {
                    TaskProgramViewModel.CoolTestDataPanel.SetChannelInfo(null);
                }
            }
        }

        /// <summary>
        /// The task receives a new list holding the same entry objects, and the dialog is then
        /// asked to close with true.
        /// </summary>
        private void StartTest()
        {
            //更新任务头
            CalibrationTask.ChannelConfigInfo = new List<ChannelConfigInfo>();
            foreach (var item in ChannelConfigInfo)
            {
                CalibrationTask.ChannelConfigInfo.Add(item);
            }

            RaiseCloseRequest(true);
        }

        private void Cancel()
        {
            // Closes with the same result as StartTest, but the task's ChannelConfigInfo is left
            // as it was.
            RaiseCloseRequest(true);
        }

        private void Closing()
        {
            // Removes channel info from every panel whenever this command runs.
            ClearnChannelSettings();
        }

        private void Delete()
        {
            // Removes the selected entry, clears its panel and selects the previous one. With
            // three entries, deleting index 2 selects 1, and deleting index 0 keeps index 0, now
            // the former second entry. Deleting the only entry sets -1, which yields a fresh
            // config. Exceptions are discarded.
            DispatcherBeginInvoke((Action)(() =>
            {
                try
                {

                    if (ChannelConfigInfo.Count > 0)
                    {
                        ClearnSelectedChannelSettings(ChannelConfigInfo[IndexOfLatestChannelConfig]);
                        ChannelConfigInfo.Remove(ChannelConfigInfo[IndexOfLatestChannelConfig]);

                        if (IndexOfLatestChannelConfig > 0)
                            IndexOfLatestChannelConfig -= 1;
                        else if (ChannelConfigInfo.Count > 0 && IndexOfLatestChannelConfig != -1)
                            IndexOfLatestChannelConfig = 0;
                        else IndexOfLatestChannelConfig = ChannelConfigInfo.Count - 1;
                    }

                }
                catch (Exception)
                { }
            }));
        }

        private void Reset()
        {
            // Clears all panels and entries. IndexOfLatestChannelConfig keeps its old value, and
            // the task's saved list is not touched.
            ClearnChannelSettings();

            ChannelConfigInfo.Clear();
            CurrentChannelConfig = new ChannelConfigInfo();
        }

        #endregion
    }
}
