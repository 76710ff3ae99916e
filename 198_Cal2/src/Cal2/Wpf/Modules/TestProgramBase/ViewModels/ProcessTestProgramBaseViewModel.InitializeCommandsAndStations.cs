/*
 * Sets up the commands and the stations of a process test program view model.
 * InitializeStationTestProgram builds the commands, reads the station configuration, and fills the
 * operator, auditor and place lists. InitialTestProgramStations builds the station view models on
 * a background task. In recognizer mode it makes one station per auto reader; otherwise it makes
 * one per enabled saved station entry. Changes to bound collections go through DispatcherInvoke,
 * and the method then assigns sources, channels, references and the default auditor.
 * InitializeGen2AutoReader fills AutoReaderVmList and sets IsRecognizer, which both station paths
 * read. TestConfiguration holds the records, UUT objects and profile shared by all stations.
 */
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess;
using Cal2.Device.Communications;
using Cal2Chart;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Base.Communications;
using Cal2.Windows;

using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 测试流程ViewModel
    /// </summary>
    public abstract partial class ProcessTestProgramBaseViewModel : TestProgramViewModelBase
    {
        #region InitializeCommand

        /// <summary>
        /// Binds each command to its handler. StartStationCalibration, UUTPointConfig,
        /// OpenStationConfig and MulitSourcesConfig also get a CanExecute delegate that reads a
        /// property each time it is queried. Each call replaces the existing command instances with
        /// new ones.
        /// </summary>
        protected virtual void InitializeCommands()
        {
            StartStationCalibrationCommand 
                = new DelegateCommand(StartStationCalibration, () => CanStartCalibration);

            StopStationCalibrationCommand = new DelegateCommand(StopStationCalibration);

            PauseStationCalibrationCommand = new DelegateCommand(PauseStationCalibration);

            ContinueStationCalibrationCommand = new DelegateCommand(ContinueStationCalibration);

            UUTPointConfigCommand = new DelegateCommand(UUTPointConfig, () => CanSetUUTPointConfig);

            OpenStationConfigCommand = new DelegateCommand(OpenStationConfig, () => CanOpenStationConfig);

            UpLoadRecordsCommand = new DelegateCommand(UpLoadRecords);

            OpenDataCenterCommand = new DelegateCommand(OpenDataCenter);

            OnContentRenderedCommand = new DelegateCommand(OnContentRendered);

            // The generic command passes the window's CancelEventArgs through, so the handler can
            // set Cancel to keep the window open.
            OnClosingStationWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingStationWindow);

            OnStationWindowSizeChangedCommand = new DelegateCommand<SizeChangedEventArgs>(OnStationWindowSizeChanged);

            OnBusinessTypeCheckedCommand = new DelegateCommand(OnBusinessTypeChecked);

            OpenTestProgramStatusPanelCommand = new DelegateCommand(OpenTestProgramStatusPanel);

            MulitSourcesConfigCommand 
                = new DelegateCommand(MulitSourcesConfig, () => CanMulitSourcesConfig);

            CtrlAndRightShortcutKeyTriggerCommand = new DelegateCommand(CtrlAndRightShortcutKeyTrigger);

            CtrlAndLeftShortcutKeyTriggerCommand = new DelegateCommand(CtrlAndLeftShortcutKeyTrigger);

            ManageCalPlaceDictionaryCommand = new DelegateCommand(ManageCalPlaceDictionary);

            OnCalPlaceChangedCommand = new DelegateCommand(OnCalPlaceChanged);

            // All three must hold: the plugin is enabled, its entry program exists on disk, and
            // order search is switched on. File.Exists gives false for a null or empty path, so a
            // missing entry program hides the search.
            IsShowSearchOrderInfo = UserPluginProfile.Enabled && 
                    File.Exists(UserPluginProfile.EntryProgram) && UserPluginProfile.EnableSearchOrderInfo;
        }

        protected virtual void InitializeStationTestProgram()
        {
            // Reset so the view treats the stations as not ready until InitialTestProgramStations
            // creates the first one.
            IsStationsInitialized = false;
            InitializeCommands(); //初始化命令
            if(StationSetting != null)
            {
                // Exactly one of the two settings sections is shown: multi-channel device settings
                // or multi-source settings.
                StationSetting.IsShowMultiChannelDeviceSetting = IsHasMultiChannelDevice;
                StationSetting.IsShowMulitSourceSetting = !IsHasMultiChannelDevice;
            }
            GetAIReaderSolutionDeviceByInterfaces(); //初始化自动读取设备
            InitialTestProgramStationConfig();  

            //初始化配置参数及默认值，初始化操作人列表。
            OperatorList = new ObservableCollection<string>(UserHelper.Operators);
            // The logged-in user is appended when missing, so the current user can always be
            // picked. The Contains check avoids a duplicate entry.
            if (!OperatorList.Contains(GlobalParam.Instance.LoginUser.FullName))
            {
                OperatorList.Add(GlobalParam.Instance.LoginUser.FullName);
            }
            //初始化核验人列表。
            AuditorList = new ObservableCollection<string>(UserHelper.Auditors);
            if (!AuditorList.Contains(GlobalParam.Instance.LoginUser.FullName))
            {
                AuditorList.Add(GlobalParam.Instance.LoginUser.FullName);
            }
            //初始化地点字典
            LoadCalPlaceDictionary();
            // This is a preliminary value; the finally block of InitialTestProgramStations
            // recomputes it from the stations actually created. Example: three saved entries, two
            // of them enabled, and no multi-channel device gives false.
            if(IsRecognizer)
            {
                IsOneStationOrHasMultiChannelDevice = AutoReaderVmList.Count == 1 || IsHasMultiChannelDevice;
            }
            else
            {
                IsOneStationOrHasMultiChannelDevice =
                    TestConfiguration.PressureStationInfomation.Count(t => t.IsEnable) == 1 || IsHasMultiChannelDevice;
            }
        }

        /// <summary>
        /// Reads the station infos, makes sure a calibration profile exists, and then settles
        /// BusinessType from three sources in rising priority: the Calibration default, the
        /// candidate from GetBusinessType, and a fallback to a supported type.
        /// </summary>
        protected virtual void InitialTestProgramStationConfig()
        {
            ReadStationInfos(); //加载工位配置信息
            // A default profile is created only when none was loaded. It is dated now and its
            // verifier is the logged-in user.
            if (CalibrationProfile == null)
            {
                CalibrationProfile = new CalibrationProfileBase();
                CalibrationProfile.CalibrationDate = DateTime.Now;
                CalibrationProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
            }           
            LoadEnvironmentInfo(CalibrationProfile);
            if (GlobalParam.Instance.CalDateOnlyToadyOrLater)
            {
                CalDateStartSelect = DateTime.Now;
            }
            //检定、校准类型
            BusinessTypeList = BusinessType.GetAllTypes();
            // Both branches default to Calibration; only the JJG standard can show the selector.
            // With a null list, the lifted comparison null > 1 is false, so the selector stays
            // hidden.
            if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                BizTypeVisibility = BusinessTypeList?.Count > 1;
                BusinessType = BusinessType.Calibration;
            }
            else
            {
                BizTypeVisibility = false;
                BusinessType = BusinessType.Calibration;
            }
            //如果上次修改过查找设置为 到场位置，则使用上次的查找设置；如果从命令行启动测试程序，则忽略上次设置
            //命令行设置的 业务类型优先级 大于 上次查找设置，优先采用命令行设置的业务类型。
            var candidateBusinessType = GetBusinessType();
            // Unknow means no preference was found, and then the default stays.
            if (candidateBusinessType != BusinessType.Unknow)
            {
                BusinessType = candidateBusinessType;
            }
            // The lifted comparison is false when the list is null, so a null list skips the
            // fallback. An unsupported type is replaced by the first listed type, or by the
            // default value when the list is empty.
            if (BusinessTypeList?.Contains(BusinessType) == false)
            {
                BusinessType = BusinessTypeList.FirstOrDefault();
            }
            //加载其他命令设置参数
            LoadWindowCommandSettings();
            
        }

        /// <summary>
        /// 初始化测试与检定工位
        /// </summary>
        protected virtual void InitialTestProgramStations(bool isReload = false)
        {
            // The body runs on a pool thread. Every change to bound collections or the current
            // station is wrapped in DispatcherInvoke. Any exception is caught inside the body, so
            // the continuation still runs after a failure.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // After clearing, InitialTestProgramStation finds no record or UUT object at
                    // any index and falls back to the saved station info. Because isReload is
                    // true, it also keeps that info's Enabled flag.
                    if (isReload)
                    {
                        TestConfiguration.CalibrationRecords?.Clear();
                        TestConfiguration.UUTObjects?.Clear();
                    }                    

                    // Called before any station exists, because InitialTestProgramStation copies
                    // the list caches into each new station.
                    LoadDictionaryCache();
                    DispatcherInvoke(new Action(() =>
                    {
                        UUTTestPanels.Clear();
                        if (TestProgramStations == null)
                        {
                            TestProgramStations = new ObservableCollection<ProcessTestProgramStationViewModel>();
                        }
                        else
                        {
                            TestProgramStations.Clear();
                        }
                        IsStationsInitialized = false;
                    }));

                    if (IsRecognizer)
                    {
                        // The loop walks the readers backwards and inserts each station at index
                        // 0, so the final order matches the reader order. Example: with readers 0,
                        // 1 and 2, the inserts are 2, then 1 in front of it, then 0, giving 0, 1,
                        // 2.
                        for (var i = AutoReaderVmList.Count - 1; i >= 0; i--)
                        {
                            var autoReader = AutoReaderVmList[i];
                            // A null station throws here; the catch below shows the message and
                            // logs it, and the stations already added stay.
                            var station = CreateStation(autoReader) ?? throw new ArgumentNullException(nameof(TestProgramStations));
                            if (!string.IsNullOrEmpty(autoReader.PanelName))
                            {
                                // Names are numbered from 1. Example: i = 1 with PanelName "A"
                                // gives the prefix followed by "2-A"; with an empty PanelName it
                                // gives the prefix followed by "2".
                                station.Name = $"{_StationPref}{i + 1}-{autoReader.PanelName}";
                            }
                            else
                            {
                                station.Name = $"{_StationPref}{i + 1}"; //工位自定义名称
                            }
                            station.StationCustomName = autoReader.PanelName;
                            station.BarcodeContent = autoReader.BarcodeContent;
                            DispatcherInvoke(new Action(() =>
                            {
                                if (!IsStationsInitialized) IsStationsInitialized = true;
                                if (CurrentTestProgramStation == null) CurrentTestProgramStation = station;
                                TestProgramStations.Insert(0, station);
                                InitialTestProgramStation(station, i, isReload);
                            }));
                        }
                    }
                    else
                    {
                        // stationNumebr names only the enabled entries, while i, the raw index, is
                        // what InitialTestProgramStation receives. Example: entries [enabled,
                        // disabled, enabled] give names 1 and 2 with indices 0 and 2.
                        var stationNumebr = 1; //工位命名自动完成
                        for (var i = 0; i < TestConfiguration.PressureStationInfomation.Count; i++)
                        {
                            // The loop walks every saved entry, disabled ones included, because
                            // StationNumber can count only the enabled stations.
                            var pInfo = TestConfiguration.PressureStationInfomation[i];
                            if (!pInfo.IsEnable) continue;
                            var station = CreateStation(null) ?? throw new ArgumentNullException(nameof(TestProgramStations));
                            station.Name = $"{_StationPref}{stationNumebr}-{pInfo.StationCustomName}";
                            station.StationCustomName = pInfo.StationCustomName;
                            station.BarcodeContent = pInfo.Barcode;
                            DispatcherInvoke(new Action(() =>
                            {
                                if (!IsStationsInitialized) IsStationsInitialized = true;
                                if (CurrentTestProgramStation == null) CurrentTestProgramStation = station;
                                TestProgramStations.Add(station);
                                InitialTestProgramStation(station, i, isReload);                               
                            }));
                            stationNumebr++;
                        }
                    }

                    //将各个Station的记录添加到%TestConfiguration.UutObjects，以供后续使用
                    foreach (var station in TestProgramStations)
                    {
                        // Only enabled stations that have UUT info are added to the UUT objects.
                        // On the next lines, removing the handler before adding it keeps at most
                        // one OnStationStatusChanged subscription per panel.
                        if (station.Enabled && station.UUTPanel?.UUTInfo != null)
                        {
                            TestConfiguration.UUTObjects.Add(station.UUTPanel.UUTInfo);
                        }
                        (station.UUTPanel as ProcessUUTTestPanelViewModelBase).TestProgramStatusChangedAction -= OnStationStatusChanged;
                        (station.UUTPanel as ProcessUUTTestPanelViewModelBase).TestProgramStatusChangedAction += OnStationStatusChanged;
                    }
                    //初始化默认核验人
                    if (CanSetVerifierAndAuditor)
                    {
                        // The saved auditor is used when it is set and differs from the verifier.
                        // Otherwise the first list entry that differs from the verifier is used,
                        // or null if there is none. Example: verifier "X", saved "X" and list
                        // ["X","Y"] give "Y".
                        var auditor = string.Empty;
                        if (!string.IsNullOrEmpty(StationSetting.Auditor) && StationSetting.Auditor != CalibrationProfile.Verifier)
                        {
                            auditor = StationSetting.Auditor;
                        }
                        else
                        {
                            auditor = AuditorList.FirstOrDefault(t => t != CalibrationProfile.Verifier);
                        }
                        Auditor = auditor;
                        // An auditor taken from the settings but missing from the list is put at
                        // the top of the list on the UI thread.
                        if(!string.IsNullOrEmpty(Auditor) && !AuditorList.Contains(Auditor))
                        {
                            DispatcherInvoke(new Action(() =>
                            {
                                AuditorList.Insert(0, Auditor);
                            }));
                        }
                    }
                    else
                    {
                        Auditor = string.Empty;
                    }                 
                    // This counts every created station, including ones whose Enabled flag was
                    // later set false. Disabled saved entries never became stations, so they are
                    // not counted.
                    TestConfiguration.StationNumber = TestProgramStations.Count; //最终确认的工位数

                    //设置MultipexSource
                    if (AllMultiSource != null)
                    {
                        SetToStationDefaultMultiSource();
                    }

                    //初始化通道温度配置信息
                    if (IsNeedInitTestPanelChannelProfile)
                    {
                        TestProgramStations.ForEach(d =>
                        {
                            InitialStationChannelProfile(d);
                        });
                    }
                    if (TestConfiguration.IsUsingSpecifiedReference)
                    {
                        // Each enabled panel gets its own collection holding the same device
                        // objects, so adding or removing items in one panel's list leaves the
                        // others unchanged.
                        TestProgramStations
                            .Where(t => t.Enabled)
                            .ForEach(e => (e.UUTPanel as ProcessUUTTestPanelViewModelBase).UsingReferences = new ObservableCollection<ConfigurableDevice>(UsingReferences)
                            );
                    }

                    // The as-found option is selected and the as-left option cleared whenever the
                    // business type can be set.
                    if (CanSetBizType)
                    {
                        //默认保存为到场
                        IsStationSaveAsFound = true;
                        IsStationSaveAsLeft = false;
                    }
                }
                catch (Exception ex)
                {
                    ACalMessageBox.ShowError(ex.Message);
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    // Runs even after an error, using the stations actually created. A null
                    // collection makes the lifted comparison false.
                    IsOneStationOrHasMultiChannelDevice = TestProgramStations?.Count() == 1 || IsHasMultiChannelDevice;
                }
            }).ContinueWith(t =>
            {
                // Runs once the task ends; because exceptions are caught in the body, this also
                // happens after a failure.
                OnInitialTestProgramStationsFinished();
            });
        }

        /// <summary>
        /// 设置默认的MultifunctionSource
        /// </summary>
        protected virtual void SetToStationDefaultMultiSource()
        {
            // Without a multi-channel device, each station is matched to the source whose
            // StationIndex is its one-based position. With such a device, every station shares the
            // working source and channel device.
            if (TestProgramStations != null && TestProgramStations.Count > 0)
            {
                if (!IsHasMultiChannelDevice)
                {
                    // When every source still has index "0", the sources are numbered in list
                    // order. Example: three such sources become "1", "2" and "3", and station 0
                    // then gets source "1". An empty list also passes All, but the loop then does
                    // nothing.
                    var isEmptySource = AllMultiSource.All(t => t.StationIndex == "0");
                    if (isEmptySource)
                    {
                        for (int i = 0; i < AllMultiSource.Count; i++)
                        {
                            var source = AllMultiSource[i];
                            source.StationIndex = (i + 1).ToString();
                        }
                    }
                    for (int i = 0; i < TestProgramStations.Count; i++)
                    {
                        // A station with no matching source keeps whatever source it already had.
                        var defaultSource = AllMultiSource.Where(t => t.StationIndex == (i + 1).ToString()).FirstOrDefault();
                        if (defaultSource != null)
                        {
                            TestProgramStations[i].MultifunctionSource = defaultSource;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < TestProgramStations.Count; i++)
                    {
                        TestProgramStations[i].MultifunctionSource = WorkingCheckSource;
                        TestProgramStations[i].MultiplexChannelDevice = WorkingMultiplexChannelDevice;
                    }
                }

                // True only when more than one station has a source. Example: in the multi-channel
                // branch, two stations with a non-null WorkingCheckSource give true.
                IsHasMultiSourceDevices = TestProgramStations.Count(t => t.MultifunctionSource != null) > 1;
            }
        }

        /// <summary>
        /// 创建工位
        /// </summary>
        /// <returns></returns>
        protected virtual ProcessTestProgramStationViewModel CreateStation(AutoReaderViewModel autoReader)
        {
            // Without an auto reader the station is built from the view model alone; with one, the
            // reader is passed in too.
            if (autoReader == null)
            {
                return new ProcessTestProgramStationViewModel(this);
            }
            else
            {
                return new ProcessTestProgramStationViewModel(this, autoReader);
            }
        }
        public void LoadCalPlaceDictionary()
        {
            CalPlaceList =
                SystemDictionaryDAO.GetSystemDictionaryValues(DictionaryCategory.CalPlace.TypeName);
            //如果常用地点字典为空，则转换全局参数中CalPlaceListString到字典表
            if ((CalPlaceList == null || CalPlaceList.Count <= 0) && !string.IsNullOrEmpty(GlobalParam.Instance.CalPlaceListString))
            {
                // Migrates the global newline-separated string into the dictionary table, so later
                // loads read the table instead. Carriage returns are removed, each entry is
                // trimmed and duplicates are dropped after trimming. Example: "A\r\n B\r\nA"
                // becomes ["A","B"]. A trailing newline leaves an empty entry.
                var calPlaces = new ObservableCollection<String>(
                    GlobalParam.Instance.CalPlaceListString.Replace("\r", "").Split('\n'));
                if (calPlaces != null && calPlaces.Count > 0)
                {
                    CalPlaceList = new ObservableCollection<string>(
                                        calPlaces.Select(t => t.Trim()).Distinct().ToList());
                    SystemDictionaryDAO.BatchAdd(CalPlaceList.ToList(), DictionaryCategory.CalPlace.TypeName);
                }
            }
        }
        /// <summary>
        /// Returns false only when there are no panels. Otherwise it prepares every panel's data,
        /// takes over the shared profile when all panels have a record, applies the save options,
        /// and returns true.
        /// </summary>
        public virtual bool InitCalibrationProfile()//初始化创建模板（顶部的调整前检定条件等）
        {
            if (UUTTestPanels == null || UUTTestPanels.Count == 0)
                return false;
            foreach (var dutPanel in UUTTestPanels)
            {
                InitDUTCalibrationProfile(dutPanel);
            }
            // The shared profile is taken over only when every panel has a record. The first
            // panel's UUT becomes the only UUT object. calPanel is null if no panel has a
            // DUTProfile, and then the current profile is kept.
            if (UUTTestPanels.All(t => t.CalRecord != null))
            {
                TestConfiguration.UUTObjects.Clear();
                TestConfiguration.UUTObjects.Add(UUTTestPanels[0].UUTInfo);
                var calPanel = UUTTestPanels.Where(t => t.UUTInfo.DUTProfile != null).FirstOrDefault();
                var calProfile = calPanel?.UUTInfo.DUTProfile;
                if (calPanel != null) CalibrationProfile = calProfile as ProcessCalibrationProfile;
                TestConfiguration.Profile = CalibrationProfile;
            }
            // Applied even when some panels lack a record, and then against whatever
            // TestConfiguration.Profile already holds.
            SetProfileSaveOption();
            return true;
        }
        /// <summary>
        /// Returns true whenever the global flag is set, even with no profile. Only one option is
        /// set to true: as-left when the IntelR check passes, otherwise as-found. The other option
        /// is left as it was.
        /// </summary>
        private bool SetProfileSaveOption()
        {
            var result = false;
            //使用智能仪表进行物模智能校准的时候，保存模板设置为校准中的IntelR配置
            if (GlobalParam.Instance.SetCalibrationModeInProfile)
            {
                var canIntelRDataStore = SetIntelRProfileSaveOption();  //由使用智能仪表进行物模智能校准的时候，保存模板设置为校准中的IntelR配置
                if (TestConfiguration.Profile != null)
                {
                    if (canIntelRDataStore)
                    {
                        TestConfiguration.Profile.IsAsLeftSaveOption = true;
                    }
                    else
                    {
                        TestConfiguration.Profile.IsAsFoundSaveOption = true;
                    }
                }
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Outside calibration mode the result is false. In station mode without the traditional
        /// model, it is true only when the business type is settable, shown and set to save
        /// as-left. Otherwise it is true when any panel's record has valid as-found data.
        /// </summary>
        private bool SetIntelRProfileSaveOption()
        {
            var result = false;
            if (IsCalibrationMode)
            {
                if (!TestConfiguration.UsingTraditionalModel && IsSupportStation)
                {
                    if (CanSetBizType && IsShowBizType && IsStationSaveAsLeft)
                    {
                        return result = true;
                    }
                    return result;
                }
                foreach (var viewModel in UUTTestPanels)
                {
                    if (viewModel.CalRecord?.AsFoundData?.IsValidData() == true)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns false only when the communication instance cannot be created. After that,
        /// recognizer mode is on and the list is cleared. Without a cascade config the list stays
        /// empty but true is still returned.
        /// </summary>
        protected bool InitializeGen2AutoReader(ConfigurableDevice autoReader)
        {
            if (autoReader?.CreateCommInstance() == true) //组合测试系统
            {
                AutoReaderVmList.Clear();
                IsRecognizer = true;
                //采集结果集合配置
                if (!string.IsNullOrEmpty(autoReader.CurrentCommunicationConfig.CascadeConfig))//工位一
                {
                    var config = CascadeCommConfig.LoadConfig(autoReader.CurrentCommunicationConfig.CascadeConfig);
                    // Each enabled device in the cascade config becomes a cloned reader with its
                    // own communication config. That config is replaced by the inner string when
                    // the communication instance can parse one.
                    var deviceConfigs = config.DeviceConfigs.Where(t => t.IsEnable);
                    foreach (var deviceConfig in deviceConfigs)
                    {
                        var reader = (autoReader.Clone() as ConfigurableDevice);
                        reader.CurrentCommunicationConfig = config.GetCommConfig(deviceConfig);
                        if (reader.CommInstance is ICommunicationConfigurationExtension i)
                        {
                            var commuConfig = i.StringToCommunicationConfiguration(deviceConfig.InnerConfigString);
                            reader.CurrentCommunicationConfig = commuConfig;
                        }
                        // The instance used to parse the inner config is dropped. A new one is
                        // created and initialized with the final configuration before the reader
                        // is registered.
                        reader.CommInstance = null;
                        reader.CreateCommInstance();
                        reader.CommInstance.InitializeCommunication(reader.CurrentCommunicationConfig);
                        RegisterRecognizer(reader);
                        var autoReaderVm = new AutoReaderViewModel(reader, this, emptyValueStr);
                        autoReaderVm.StartMonitor();
                        autoReaderVm.BarcodeContent = deviceConfig.Barcode;
                        DispatcherInvoke(new Action(() =>
                        {
                            // Readers are queued to the UI thread in the order of the enabled
                            // device configs.
                            AutoReaderVmList.Add(autoReaderVm);
                        }));
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns false only for a null panel. Test data, other item data and the graph are
        /// initialized in that order.
        /// </summary>
        public bool InitDUTCalibrationProfile(UUTTestPanelViewModelBase dutPanel)
        {
            if (dutPanel == null)
                return false;
            dutPanel.InitializeTestData();
            dutPanel.InitializeOtherItemTestData();
            dutPanel.InitialGraph();
            return true;
        }
        /// <summary>
        /// 初始化单个测试与检定工位
        /// </summary>
        /// <param name="station"></param>
        protected virtual void InitialTestProgramStation(ProcessTestProgramStationViewModel station, int stationNumber, bool isReload = false)
        {
            // The UUT is taken from the first of these that exists: the calibration record at
            // stationNumber, the UUT object at stationNumber, the saved station info from
            // GetStationInfo, or a new UUT from CreateUUTObject(true). stationNumber is the raw
            // entry index, so it may skip numbers.
            if (station == null) return;

            // Each station gets its own copy of each cache list, so edits to one station's lists
            // do not reach the others.
            station.UUTNameList = new ObservableCollection<string>(UUTNameListCache);
            station.SetCustomerNameList(CustomerListCache);
            station.UUTModelList = new ObservableCollection<string>(UUTModelListCache);
            station.UUTManufacturerNameList = new ObservableCollection<string>(UUTManufacturerNameListCache);
            station.UUTInstallLocationList = new ObservableCollection<string>(UUTInstallLocationListCache);
            station.UUTInstallModeList = new ObservableCollection<string>(UUTInstallModeListCache);
            station.UUTConnectionTypeList = new ObservableCollection<string>(UUTConnectionTypeListCache);
            station.UUTOtherInformationList = new ObservableCollection<string>(UUTOtherInformationListCache);

            // A null record list makes the lifted comparisons false. Example: two records and
            // stationNumber 2 fall through to the next source.
            if (TestConfiguration.CalibrationRecords?.Count > 0 && stationNumber < TestConfiguration.CalibrationRecords?.Count)
            {
                station.InitializeUUT(TestConfiguration.CalibrationRecords[stationNumber]); //根据存在的对象作为工位的UUT
            }
            else
            {
                UUT uut = null;
                var isEnabled = true;
                if (TestConfiguration.UUTObjects?.Count > 0 && stationNumber < TestConfiguration.UUTObjects?.Count)
                {
                    uut = TestConfiguration.UUTObjects[stationNumber].ConvertToUUT();
                }
                else
                {
                    var containsStationInfo = GetStationInfo(station);
                    if (containsStationInfo != null)
                    {
                        isEnabled = containsStationInfo.Enabled;
                        if (containsStationInfo.UUTInfo != null)
                        {
                            uut = containsStationInfo.UUTInfo.ConvertToUUT();
                        }
                    }
                    // Outside the data center and shortcut entry points, and outside a reload,
                    // stations start disabled, even when the saved info says they were enabled.
                    if (TestConfiguration.CallEntry != TestProgramConfiguration.TestProgramCallEntry.DataCenter && TestConfiguration.CallEntry != TestProgramConfiguration.TestProgramCallEntry.MyShortcut && !isReload)
                    {
                        isEnabled = false;
                    }                    
                }
                if (uut == null)
                {
                    uut = CreateUUTObject(true);
                }
                station.InitializeUUT(uut);
                // Enabled is set only on this path; a station built from a calibration record
                // keeps the Enabled value it already has.
                station.Enabled = isEnabled;//使用工位
                
            }
            // Called after the UUT is in place, so the reader is synchronized with the station's
            // current data.
            station.SynchronizationDataToAutoReader();
            //通过命令行指定的调整方式，更新工位下的调整方式
            if (IsCalibrationMode && StationSetting.EnableSettingAdjustTypeAtStation && station.UUTPanel != null)
            {
                // The combined option turns on both flags. Example: with only
                // IsAsFoundAsLeftSaveOption set, both panel options become true.
                station.UUTPanel.IsAsFoundSaveOption = IsAsFoundSaveOption || IsAsFoundAsLeftSaveOption;
                station.UUTPanel.IsAsLeftSaveOption = IsAsLeftSaveOption || IsAsFoundAsLeftSaveOption;
            }
        }
        /// <summary>
        /// 初始化温度通道数据采集通道开关
        /// </summary>
        /// <param name="station"></param>
        protected virtual void InitialStationChannelProfile(ProcessTestProgramStationViewModel station)
        {
            //多通道开关通道温度配置
            if (TestConfiguration.StationChannelConfigsForMultiChannelSwitch != null && AllChannels?.Count > 0)
            {
                // The config is found by the panel's name. Channels are searched in order: a
                // top-level channel with the matching description wins, otherwise the first
                // matching sub-channel in a group is used, and the search stops at the first
                // match. With no match, ChannelInfo is left unchanged.
                var config = TestConfiguration.StationChannelConfigsForMultiChannelSwitch.FirstOrDefault(m => m.StationName == station.UUTPanel.PanelName);
                if (config != null)//选择的通道存在
                {
                    foreach (var channel in AllChannels)
                    {
                        if (channel.Description == config.ChannelName) //选择的通道为单独的通道
                        {
                            station.UUTPanel.ChannelInfo = channel;
                            break;
                        }
                        else if (channel.SubChannelInfoList?.Count > 0) //选择的通道为分组下的单个通道
                        {
                            var subChannel = channel.SubChannelInfoList.FirstOrDefault(t => t.Description == config.ChannelName);
                            if (subChannel != null)
                            {
                                station.UUTPanel.ChannelInfo = subChannel;
                                break;
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
