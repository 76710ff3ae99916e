/*
 * Holds the state of a process test-program view model and the handlers that put scanned or
 * looked-up devices on screen. SetUUT and the consignation-number barcode handler take one of two
 * paths. With the traditional model, or without station support, devices are panels in
 * UUTTestPanels. Otherwise each device belongs to a station in TestProgramStations, chosen by its
 * bound auto reader or by the first station whose scanner flag is set. With a recognizer, incoming
 * data is first matched to an AutoReaderViewModel and dropped when no reader is found. Other
 * methods start calibration on enabled stations, merge database parameters into a plugin device,
 * copy as-found data to as-left and save it, and edit per-panel remarks in a sub-window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Threading;
using System.Threading;
using System.Data;
using System.IO;
using System.Text;

using Cal2.Core;
using Cal2.Util;
using Cal2.Core.Extensions;
using Cal2.Device.Interfaces;
using Cal2.Device.Base;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;

using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Uncertainty;

using Cal2.DataAccess.DataClass;

using Cal2.Windows.Interfaces;

using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.TestSolutions;
using Cal2.Wpf.Modules.BaseData;
using Cal2.Wpf.Modules.LabDevices;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;

using Cal2.UserPlugin;
using Cal2.UserPlugs.UserPlugsBase;

using Selbera.Comm.Common;
using Selbera.Comm.Core;

using AForge;
using AForge.Imaging;

using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using TDAP;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;


namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    public abstract partial class ProcessTestProgramBaseViewModel : TestProgramViewModelBase
    {
        /// <summary>
        /// Placeholder text for a missing value; it has five dashes, unlike the three-dash start
        /// text of _CurrentMultimeterValueStr and _RealOutputSourceStr.
        /// </summary>
        protected readonly string emptyValueStr = "-----";

        /// <summary>
        /// Stays null until another member fills it, so any reader must handle null.
        /// </summary>
        private List<StationInfo> StationsCache = null;
        /// <summary>
        /// Looked up once when the instance is built, so this instance keeps the text of the
        /// language active at that moment.
        /// </summary>
        protected string _StationPref = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION");
        protected string _StationBarcodePref = "ACalStation";

        private DispatcherOperation taskReceivedOperation = null;

        private bool _IsStationListCacheChanged = false;

        private bool _IsSupportStation = false;

        private ObservableCollection<AutoReaderViewModel> _AutoReaderVmList = new ObservableCollection<AutoReaderViewModel>();


        private bool _BizTypeVisibility = false;
        private bool _IsShowBusinessType = false;
        private bool _CanSetBizType = false;

        private string _Auditor = string.Empty;
        private bool _IsStationSaveAsFound = false;
        private bool _IsStationSaveAsLeft = false;

        private bool _IsShowCalDate = false;
        private bool _IsShowVerifier = false;
        private bool _IsShowAuditor = false;
        private bool _CanSetVerifierAndAuditor = false;
        
        private bool _IsShowWindowCommandEnvironmentInfo = false;

        private bool _IsShowBizType = false;
        private bool _IsShowStartCalButton = true;

        private bool _IsOpenTestProgramStatusPanel = false;
        private bool _EnabledReconginerImageToolTip = false;

        /// <summary>
        /// 工位集合
        /// </summary>
        private ObservableCollection<ProcessTestProgramStationViewModel> _TestProgramStations = new ObservableCollection<ProcessTestProgramStationViewModel>();

        private bool _IsShowHorizontalScrollBar = false;

        protected ProcessTestProgramBaseViewModel()
        {
        }


        void RefreshUUTPanelWidth()
        {
            SetUUTPanelWidth();
        }

        #region Cal2UI_Station input sign command

        /// <summary>
        /// Null until a monitor thread is created.
        /// </summary>
        private Thread autoStandbyMonitor = null;
        private bool isStopAutoStandbyMonitor = false;
        private bool isMinimized = false;
        private bool isStandbyMode = false;
        private bool isReceiveTaskFromAutoReader = false;

        #endregion

        #region test
        private DateTime? lastCalibratingTime = null;
        #endregion

        private int _DelayBeforeCollect = 1;

        private int _UploadTimeout = 3;

        private int _CollectRetryTimes = 3;

        /// <summary>
        /// Set by MEF composition through [Import] and null until the part is composed;
        /// EditCalRemark passes it to ShowSubWindow to open the remark dialog.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// One helper per view model, shared by the scan-success sound in SetUUT and in the barcode
        /// handler, and stopped by StopAlarmAudio.
        /// </summary>
        ACalAlarmAudioHelper AudioHelper = new ACalAlarmAudioHelper();
        private object _lock = new object();

        private bool _IsMultichannel = false;
        /// <summary>
        /// Channel state starts at -1, meaning not yet set; while ChannelCount is -1, SwitchChannel
        /// returns at once because -1 &lt;= 1.
        /// </summary>
        private int _CycleIndex = -1;
        private int _ChannelIndex = -1;
        private int _ChannelCount = -1;


        private bool _IsShowSource = true;



        /// <summary>
        /// Hidden, unlike Collapsed, keeps the button's layout space while it is not shown.
        /// </summary>
        protected Visibility _PauseButtonVisibility = Visibility.Hidden;


        private bool _IsOpenSavePanel = false;

        private bool _IsStopCalibration = false;

        private bool _IsPauseCalibration = false;

        private bool _IsContinueCalibration = false;

        #region Parameter-ManualControlProcessInterval setting




        private bool _IsOpenDataInputPanel = false;

        #endregion

        private ObservableCollection<UUTTestPanelViewModelBase> _UUTTestPanels = new ObservableCollection<UUTTestPanelViewModelBase>();

        private bool _IsShowAddUUTTestQueue = true;
        private bool _IsSwitch = false;


        // 温度源类型如果为True
        private bool _IsTemperatureProcessType = true;

        private bool firstActivated = true;

        private bool doNotTip = false;

        private bool _IsUseMultimeter = false;

        ObservableCollection<PhysicalQuantity> _MultimeterValueCollection = new ObservableCollection<PhysicalQuantity>();

        private string _CurrentMultimeterValueStr = "---";

        private string _RealOutputSourceStr = "---";

        private bool _IsAutomatic = true;

        /// <summary>
        /// Starts each enabled station whose process panel is idle and has valid device info, and
        /// sets EnableStartCal on every enabled process panel, even one it does not start. An
        /// exception from one station leaves the loop, so later stations are skipped, and it is
        /// only logged. The stop and pause buttons are then shown if any enabled station is
        /// calibrating; they are never hidden here. Example: station A idle and valid, B
        /// calibrating, C disabled: A starts, B is left alone, C is skipped, and the buttons are
        /// shown.
        /// </summary>
        private void StartAllStationsCalibration()
        {
            try
            {
                foreach (ProcessTestProgramStationViewModel station in TestProgramStations)
                {
                    if (station != null && station.Enabled)
                    {
                        // The as-cast gives null for a panel that is not a process panel, and the
                        // next check skips that station.
                        ProcessUUTTestPanelViewModelBase uutTestPanel = station?.UUTPanel as ProcessUUTTestPanelViewModelBase;

                        if (uutTestPanel != null)
                        {
                            uutTestPanel.EnableStartCal = true;
                            if (uutTestPanel.IsCalibrating == false && uutTestPanel.IsUUTInfoValid == true)
                            {
                                uutTestPanel.StartStationCalibrationByTestProgram();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

            // This check runs outside the try block. An enabled station without a process panel
            // counts as not calibrating.
            if (TestProgramStations.Any(t => t.Enabled == true && (t.UUTPanel as ProcessUUTTestPanelViewModelBase)?.IsCalibrating == true))
            {
                IsShowStopCalButton = true;
                IsShowPauseCalButton = true;
            }
        }

        /// <summary>
        /// Unlike StartAllStationsCalibration, this sets EnableStartCal only on panels it actually
        /// starts, has no try/catch, so an exception reaches the caller, and leaves the stop and
        /// pause buttons as they are. Each started station becomes CurrentTestProgramStation just
        /// before its start, so after the loop the last started station is current.
        /// </summary>
        private void StartPendingStationsCalibration()
        {
            foreach (ProcessTestProgramStationViewModel station in TestProgramStations)
            {
                if (station != null && station.Enabled)
                {
                    ProcessUUTTestPanelViewModelBase uutTestPanel = station?.UUTPanel as ProcessUUTTestPanelViewModelBase;

                    if (uutTestPanel != null)
                    {
                        if (uutTestPanel.IsCalibrating == false && uutTestPanel.IsUUTInfoValid == true)
                        {
                            uutTestPanel.EnableStartCal = true;
                            // Assigned before the start call, so the station is already current
                            // while it starts.
                            this.CurrentTestProgramStation = station;

                            uutTestPanel.StartStationCalibrationByTestProgram();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 将温度类型下的分度号加入输入信号类型列表
        /// </summary>
        private bool AddTemperatureSubUUTTypes(int uutTypeID)
        {
            // All serves only as a loop: the lambda returns true, so every sub type is visited and
            // appended. The method returns true in every case, and duplicates are not filtered, so
            // a second call appends the list again.
            UUTTypeHelper.GetTemperatureUUTType(uutTypeID).SubUUTTypeList.All(graduationType =>
            {
                InputSignalTypesList.Add(graduationType);
                return true;
            });
            return true;
        }

        void RefreshUUTPanelWidthAgain()
        {
            SetUUTPanelWidth();
        }

        /// <summary>
        /// Puts a device on screen in one of two modes. Panel mode adds a panel to UUTTestPanels
        /// unless the device is already listed; station mode writes the device into one station.
        /// targetInstance is the recognizer source and may be null. isVoiceBroadcast enables the
        /// duplicate speech and the success sound in station mode. setMeterInfo is passed on to the
        /// auto reader updates.
        /// </summary>
        private void SetUUT(object targetInstance, UUT uut, bool isVoiceBroadcast, bool setMeterInfo = true)
        {
            AutoReaderViewModel autoReader = null;
            // With a recognizer, a reader must be found before anything else: a null source maps
            // to the reader that has no device yet, any other source to the reader bound to that
            // communication instance. If no reader is found, the data is dropped.
            if (IsRecognizer)
            {
                if (targetInstance == null)
                {
                    autoReader = QueryNullUUTAutoReader();
                }
                else
                {
                    autoReader = QueryAutoReaderByXmasCommInstance(targetInstance);
                }

                if (autoReader == null)
                {
                    return;
                }
            }

            #region 压力模块查看过程数据流程
            if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
            {
                AutoReaderViewModel prvAutoReader = null;
                // Scans every panel for the same UUTID. Without a recognizer, a match shows a
                // message and returns. With a recognizer the loop continues, so prvAutoReader ends
                // up holding the reader of the last matching panel, or null when that reader is
                // the one that just reported.
                foreach (var item in UUTTestPanels)
                {
                    if (item.UUTInfo.UUTID.Equals(uut.UUTID))
                    {
                        if (!IsRecognizer)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEEXISTSINLIST"));
                            return;
                        }
                        else
                        {
                            prvAutoReader = QueryAutoReaderByUUTPanel(item);
                            // A null source whose device is already bound to a reader returns here
                            // and changes nothing.
                            if (targetInstance == null && prvAutoReader != null)
                            {
                                return;
                            }

                            if (prvAutoReader == autoReader)
                            {
                                // 同一UUT扫描个数据需要更新UUT信息
                                prvAutoReader = null;
                            }
                        }
                    }
                }

                // Example: reader R1 already shows device X and reader R2 now reports X.
                // prvAutoReader is R1, so ReplaceAutoReaderUUTPanel gets R2 and R1 and no panel is
                // created. If R1 reports X again, prvAutoReader was cleared, and a new panel is
                // created below.
                if (IsRecognizer && prvAutoReader != null)
                {
                    // 用之前识别到的覆盖新接收到的
                    ReplaceAutoReaderUUTPanel(autoReader, prvAutoReader, setMeterInfo);
                }
                else
                {
                    var uutInfo = UUTBaseInfo.CreateInstance(uut);
                    // A null result returns before any panel is added, and InitCalibrationProfile
                    // is not called.
                    if (uutInfo == null) return;
                    UUTTestPanelViewModelBase panel = CreateUUTTestPanel(uutInfo);
                    UUTTestPanels.Add(panel);

                    // 1st 增加新UUT的Panel至UUTPanelCollection,，移除列表中的AutoReaderViewModel
                    // 2nd 如果未找到识别器对象,则不做如下处理直接返回
                    // 3rd 采用识别器的信息更新UUT
                    if (IsRecognizer)
                    {
                        // A false result returns at once. The new panel stays in UUTTestPanels,
                        // but SetAutoReaderUUTInfo and InitCalibrationProfile are skipped.
                        if (!RemoveAutoReaderCurrentUUTPanel(autoReader))
                        {
                            return;
                        }
                        else
                        {
                            SetAutoReaderUUTInfo(autoReader, setMeterInfo);
                        }
                    }
                }

                // Runs after a panel is added or replaced in panel mode; each early return above
                // skips it.
                InitCalibrationProfile();
            }
            else
            {
                // In station mode the reader picks the station only when a recognizer gives a
                // source instance. Otherwise the first station whose scanner flag is set is used.
                // With an empty list or no flag set, no station is found and the device is
                // ignored.
                ProcessTestProgramStationViewModel station = null;

                if (IsRecognizer && targetInstance != null)
                {
                    station = TestProgramStations.FirstOrDefault(t => t.AutoReader == autoReader);
                }
                else
                {
                    if (TestProgramStations != null && TestProgramStations.Count > 0)
                    {
                        station = TestProgramStations.FirstOrDefault(t => t.IsScannerWorkingAtCurrentStation);
                    }
                }

                if (station != null)
                {
                    // The device info is written first, before the customer text, the panel update
                    // and the duplicate check that follow it.
                    station.UpdateUUTInfo(uut, true, true, true);
                    station.SetUUTCustomerText();

                    // 如果之前是手工输入设备,则删除手工输入的设备并增加扫描的设备
                    station.UpdateUUTPanel();

                    #region 压力模块防呆
                    // 一个工位之扫描到条码后停止搜寻影像功能
                    // 扫描到相同的条码时，语音提示重复录入
                    if (station.IsUniqueFieldOfStationSameAsOther)
                    {
                        // 声音提示重复扫描
                        if (isVoiceBroadcast)
                        {
                            ACalSpeechHelper.Instance.StartInstantSpeak(string.Format(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_FIELDS_DUPLICATE_ENTRY"), station.StationVoiceBroadcastName), true, 100, 1);
                        }
                    }
                    else
                    {
                        // 关闭搜寻影像功能
                        station.IsScannerWorkingAtCurrentStation = false;
                        // Clearing the flag above means the scanner-flag search no longer picks
                        // this station. The sound is queued on the dispatcher and plays only if
                        // the sound file exists, so a missing file stays silent.
                        if (isVoiceBroadcast)
                        {
                            DispatcherBeginInvoke(new Action(() =>
                            {
                                if (File.Exists(Cal2FileSystem.Instance.PressureStationScanQrCodeSuccessSoundFile))
                                {
                                    AudioHelper.PlayMusic(Cal2FileSystem.Instance.PressureStationScanQrCodeSuccessSoundFile);
                                }
                            }));
                        }
                    }
                    #endregion
                }
            }
            #endregion
        }

        /// <summary>
        /// Handles a scanned consignation number and works only in station mode; in panel mode it
        /// does nothing. The station is chosen as in SetUUT, and a recognizer sender with no
        /// matching reader drops the data. The number is stored on the station's device. Then
        /// either the order lookup runs, given the global prompt-sound flag in place of a
        /// parameter, or the scanner flag is cleared and the success sound plays.
        /// </summary>
        private void UserPluginConsignationNoBarcodeHandler(BarCodeData value)
        {
            if (!TestConfiguration.UsingTraditionalModel && IsSupportStation)
            {
                ProcessTestProgramStationViewModel station = null;

                if (IsRecognizer && value.Sender != null)
                {
                    AutoReaderViewModel autoReader = QueryAutoReaderByXmasCommInstance(value.Sender);
                    if (autoReader == null)
                    {
                        return;
                    }
                    station = TestProgramStations.FirstOrDefault(t => t.AutoReader == autoReader);
                }
                else
                {
                    if (TestProgramStations != null && TestProgramStations.Count > 0)
                    {
                        station = TestProgramStations.FirstOrDefault(t => t.IsScannerWorkingAtCurrentStation);
                    }
                }

                if (station != null)
                {
                    station.UUT.ConsignationNo = value.Data;
                    // With order lookup enabled, the scanner flag is not cleared in this method.
                    if (UserPluginProfile.EnableSearchOrderInfo)
                    {
                        station.SearchOrderInfoHandler(GlobalParam.Instance.EnabledScannedPromptSound);
                    }
                    else
                    {
                        station.IsScannerWorkingAtCurrentStation = false;
                        if (GlobalParam.Instance.EnabledScannedPromptSound)
                        {
                            DispatcherBeginInvoke(new Action(() =>
                            {
                                if (File.Exists(Cal2FileSystem.Instance.PressureStationScanQrCodeSuccessSoundFile))
                                {
                                    AudioHelper.PlayMusic(Cal2FileSystem.Instance.PressureStationScanQrCodeSuccessSoundFile);
                                }
                            }));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 初始化用户对象中的量程、单位等参数
        /// </summary>
        /// <param name="userUUT">扫描后带回的对象</param>
        /// <param name="acalUUT">通过uutID查询数据库对应的对象</param>
        private void InitialUserUUTByACalUUT(UUT userUUT, UUT acalUUT)
        {
            // 这儿需要根据uutID加载所下的参数到所做的UUT中
            if (acalUUT != null && userUUT.UUTTypeID == acalUUT.UUTTypeID)
            {
                //当工位变量和CID中描述的UUT一致时才进行带值操作。
                userUUT.UUTID = acalUUT.UUTID;
                // Nothing is merged when acalUUT is null or its type ID differs; userUUT must not
                // be null. UUTID, this plugin flag, Resolution, Model, the service condition pair
                // and PressureSensorType always come from acalUUT. Text and date fields are filled
                // only where userUUT is empty. Example: a userUUT with WorkMedium "oil" and no
                // Remark keeps "oil" and gets the database remark.
                userUUT.IsUserPluinUUT = false;

                //如果用户对象没有工作介质，则用ACal数据库中的进行初始化，否则保留以前的。
                if (string.IsNullOrEmpty(userUUT.WorkMedium))
                    userUUT.WorkMedium = acalUUT.WorkMedium;

                //如果用户对象没有精度信息，则用ACal数据库中的进行初始化，否则保留以前的。
                if (string.IsNullOrEmpty(userUUT.Uncertainty))
                    userUUT.Uncertainty = acalUUT.Uncertainty;

                //如果用户对象没有设备安装地点信息，则用ACal数据库中的进行初始化，否则保留以前的。
                if (string.IsNullOrEmpty(userUUT.InstallLocation))
                    userUUT.InstallLocation = acalUUT.InstallLocation;

                //如果用户对象没有使用条件信息，则用ACal数据库中的进行初始化，否则保留以前的。
                if (string.IsNullOrEmpty(userUUT.InstallMode))
                    userUUT.InstallMode = acalUUT.InstallMode;

                //如果用户对象没有备注信息，则用ACal数据库中的进行初始化，否则保留以前的。
                if (string.IsNullOrEmpty(userUUT.Remark))
                    userUUT.Remark = acalUUT.Remark;

                //如果用户对象没有校准日期信息，则用ACal数据库中的进行初始化，否则保留以前的。
                if (!userUUT.CalDateObject.HasValue)
                    userUUT.CalDateObject = acalUUT.CalDateObject;

                //如果用户对象没有到期日期信息，则用ACal数据库中的进行初始化，否则保留以前的。
                if (!userUUT.DueDate.HasValue)
                    userUUT.DueDate = acalUUT.DueDate;

                //如果用户对象没有出厂日期信息，则用ACal数据库中的进行初始化，否则保留以前的。
                if (!userUUT.ManufactureDate.HasValue)
                    userUUT.ManufactureDate = acalUUT.ManufactureDate;

                //如果用户对象没有量程信息，则用ACal数据库中的进行初始化，否则保留以前的。
                if (!userUUT.IsValialRange() && acalUUT.IsValialRange())
                {
                    // LRV, URV and unit are copied together, only when the user range is invalid
                    // and the database range is valid, so the three values always come from one
                    // source.
                    userUUT.InputSignalLRV = acalUUT.InputSignalLRV;
                    userUUT.InputSignalURV = acalUUT.InputSignalURV;
                    userUUT.InputSignalUnit = acalUUT.InputSignalUnit;
                }

                //如果用户对象没有精度信息，则用ACal数据库中的进行初始化，否则保留以前的。
                if (!userUUT.IsValialAccuracy() && acalUUT.IsValialAccuracy())
                {
                    // The same all-or-nothing copy applies to the accuracy group: the tolerance
                    // type and the five accuracy fields after it.
                    userUUT.SelectedToleranceType = acalUUT.SelectedToleranceType;

                    userUUT.SegmentAccuracy = acalUUT.SegmentAccuracy;
                    userUUT.ToleranceFullSpan = acalUUT.ToleranceFullSpan;
                    userUUT.ToleranceLevelSelectedItem = acalUUT.ToleranceLevelSelectedItem;
                    userUUT.ToleranceReading = acalUUT.ToleranceReading;
                    userUUT.ToleranceSpan = acalUUT.ToleranceSpan;
                }

                //用ACal数据库中的分辨率信息进行覆盖。
                userUUT.Resolution = acalUUT.Resolution;

                //如果用户对象没有输出信号信息，则用ACal数据库中的进行初始化，否则保留以前的。
                if (!userUUT.IsValidOutputSignal() && acalUUT.IsValidOutputSignal())
                {
                    // The output signal group is copied as a whole, with the unit string next to
                    // the unit, only when the user side is invalid and the database side is valid.
                    userUUT.OutputSignalTypeID = acalUUT.OutputSignalTypeID;
                    userUUT.OutputSignalLRV = acalUUT.OutputSignalLRV;
                    userUUT.OutputSignalUnit = acalUUT.OutputSignalUnit;
                    userUUT.OutputSignalURV = acalUUT.OutputSignalURV;
                    userUUT.OutputSignalUnitString = acalUUT.OutputSignalUnitString;
                }

                // From here on, values are overwritten even when the user object already has them.
                userUUT.Model = acalUUT.Model;

                #region 使用条件
                userUUT.ServiceConditionID = acalUUT.ServiceConditionID;
                userUUT.ServiceCondition = acalUUT.ServiceCondition;
                #endregion

                userUUT.PressureSensorType = acalUUT.PressureSensorType;
            }
        }

        /// <summary>
        /// Does nothing here; being virtual, a subclass can supply the behavior.
        /// </summary>
        public virtual void SetUUTMultimeters()
        {
        }

        /// <summary>
        /// 一些用户的特殊需求
        /// </summary>
        private void EditCalRemark()
        {
            // Builds one note entry per panel, in panel order, and opens the remark dialog. On
            // confirmation the notes are written back by index, which relies on NoteList keeping
            // the order and count of UUTTestPanels. A false or null dialog result changes nothing.
            var dutNoteInfos = UUTTestPanels.Select(t => new DUTNoteInfo(t.PanelName, t.CalRemark));
            var vm = new CalibrationRemarkViewModel(dutNoteInfos.ToList());
            var result = ShowSubWindow(_uiVisualizer, "Cal2UI_TestProgram_CalibrationRemarkView", vm);

            if (result.HasValue && result.Value == true)
            {
                for (int i = 0; i < vm.NoteList.Count; i++)
                {
                    UUTTestPanels[i].CalRemark = vm.NoteList[i].Note;
                }
            }
        }

        #region 静音
        /// <summary>
        /// 静音
        /// </summary>
        public void StopAlarmAudio()
        {
            // Any exception from stopping the player is swallowed, so a failure to stop does not
            // reach the caller.
            try
            {
                AudioHelper.PlayerStop();
            }
            catch
            {
            }
        }
        #endregion
        
        /// <summary>
        /// Converts the device to panel info and forwards it to the UUTBaseInfo overload; a null
        /// conversion adds nothing.
        /// </summary>
        protected virtual void AddUUTPanel(UUT uut)
        {
            var uutInfo = UUTBaseInfo.CreateInstance(uut);
            if (uutInfo != null)
            {
                AddUUTPanel(uutInfo);
            }
        }

        /// <summary>
        /// 对压力模块基类中的停止、暂停、继续按钮的触发执行做重复执行操作。
        /// 仅供压力模块继承调用
        /// </summary>
        public virtual void ButtonEvent()
        {
            // While the status is Pausing, this runs the pause handling again.
            if (this.ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();
            }

            if (this.ProgramStatus == TestProgramStatus.Stopping)
            {
            }
        }

        /// <summary>
        /// Handles each checked panel that has a record and as-found data. The as-found data is
        /// built, loaded back as the as-left data and then mapped. The record is queued even when
        /// loading yields null. All queued records go to a single Save call. With no eligible
        /// panel, only a prompt is shown.
        /// </summary>
        public void LoadAsFoundToAsLeft()
        {
            ObservableCollection<CalibrationRecord> records = new ObservableCollection<CalibrationRecord>();
            foreach (var uut in UUTTestPanels)
            {
                if (uut.IsCheckedSave && uut.CalRecord != null && uut.CalRecord.AsFoundData != null)
                {
                    var TestData = uut.CalRecord.AsFoundData.BuildData();
                    uut.CalRecord.AsLeftData = TestDataBase.LoadData(TestData);
                    if (uut.CalRecord.AsLeftData != null)
                        uut.CalRecord.AsLeftData.DataMapping();
                    records.Add(uut.CalRecord);
                }
            }

            // If Save returns false, nothing is shown or logged.
            if (records.Count > 0)
            {
                var saveResult = CalibrationDataBAO.Save(records);
                if (saveResult)
                {
                    if (GlobalParam.Instance.IsRecordSystemLog)
                    {
                        SystemLog log = new SystemLog();
                        string ModuleClass = LanguageHelper.Instance.GetString("Module_Class_TestCenter");
                        // Only records[0] sets the module item. Example: records of types P and Q
                        // are both logged under P's name.
                        string ModuleItem = UUTTypeHelper.GetUUTType(records[0].UUTConfiguration.UUTTypeID).Name;
                        List<string> ConsignationNos = new List<string>();
                        List<string> RecordIDs = new List<string>();
                        foreach (var item in records)
                        {
                            ConsignationNos.Add(item.CalibrationInfo.RecordNo);
                            RecordIDs.Add(item.RecordID);
                        }
                        // Both lists follow record order, so the i-th number and the i-th ID
                        // belong to the same record.
                        log = SystemLog.CreateLog(ModuleClass, ModuleItem, LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_ASLEFTCALIBRATION"), ConsignationNos,
                            new List<string>(), RecordIDs);
                        var _systemDAO = new SystemLogDAO();
                        _systemDAO.AddLog(log);
                    }
                }
            }
            else
            {
                // 提示信息
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_PLEASESELECTUUT");
            }
        }
        
        /// <summary>
        /// Returns at once with one channel or none, including the starting count of -1. Otherwise
        /// the message is shown through DispatcherInvoke, not the DispatcherBeginInvoke used for
        /// sounds. Example: ChannelCount 4 and channelNum 2 show the message formatted with 2.
        /// </summary>
        public virtual void SwitchChannel(int channelNum)
        {
            if (ChannelCount <= 1) return;
            DispatcherInvoke(new Action(() =>
            {
                ShowModalInfo(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_SWITCHCHANNELMESSAGE"), channelNum));
            }));
        }

        #region 设置全局配置-提升TDAP245的测量精度
        /// <summary>
        /// The base version does nothing; being virtual, a subclass can supply the settings.
        /// </summary>
        protected virtual void TDAPDUTCalibrationSettings()
        {

        }
        #endregion
    }
}
