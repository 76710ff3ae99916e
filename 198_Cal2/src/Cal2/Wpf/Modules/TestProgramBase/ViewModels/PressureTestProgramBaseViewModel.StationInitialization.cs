/*
 * Builds and configures the test stations of the pressure test program view model, along with the
 * shared dropdown caches that every station binds to. InitialTestProgramStations runs on a
 * background task. It reloads the caches through LoadDictionaryCache and rebuilds
 * TestProgramStations inside DispatcherInvoke calls, handing each new station to
 * InitialTestProgramStation. It then initializes the calibration profile, reference devices,
 * environment info and auditor. Every station receives the same cache collection instances, and
 * edits to the subscribed caches set _IsStationListCacheChanged. SetPauseStatus blocks its calling
 * thread, polling ProgramStatus until another thread changes it, for example through
 * ContinueCalibration.
 */
using Cal2.Device.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Cal2.MetrologyBase;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Wpf.Modules.PressureTestConfiguration;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 压力检试软件viewmodel
    /// </summary>
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        #region 方法

        #region 公共方法

        /// <summary>
        /// 暂停测试
        /// </summary>
        protected virtual void SetPauseStatus()
        {
            // 通知压力源停止加压(压力源在暂停后保压会出现误报警)
            try
            {
                // In test mode no device is touched. A failure while talking to the controller is
                // only logged, so the pause still takes effect.
                if (!SystemTestDevice.IsTestMode)
                {
                    // Once a stop is under way, return before sending anything to the controller.
                    if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped) return;

                    // Each link of the chain is null-checked, and a virtual comm instance is never
                    // vented.
                    if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                    {
                        // Vent is sent only while the comm instance reports itself online.
                        if (WorkingPressureController.CommInstance.Online) (WorkingPressureController.CommInstance as IPressureController).Vent();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed on purpose so that the status change below still
                // happens.
                Cal2Logger.Instance.Exception(ex);
            }

            // In test mode the block above is skipped, so this is the only stop check there. It
            // also catches a stop that began while the vent call ran.
            if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped) return;

            // Setting Paused and then spinning blocks the caller. The loop polls every 300 ms and
            // returns only after another thread sets a different status, such as Calibrating from
            // ContinueCalibration or a stop state.
            ProgramStatus = TestProgramStatus.Paused;
            while (ProgramStatus == TestProgramStatus.Paused)
            {
                Thread.Sleep(300);
            }
        }

        private void ContinueCalibration()
        {
            // Reference module info is refreshed before the status changes, because setting
            // Calibrating is what releases the wait loop in SetPauseStatus.
            RefreshReferencePressureModuleInfo();
            ProgramStatus = TestProgramStatus.Calibrating;
        }

        private void _StationListCache_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or replace on a subscribed cache list only raises this flag.
            // LoadDictionaryCache attaches this handler to each freshly loaded list.
            _IsStationListCacheChanged = true;
        }

        #endregion

        #region 属性Get&Set方法
        /// <summary>
        /// 型号列表(缓存)
        /// </summary>
        public ObservableCollection<string> UUTNameListCache
        {
            get { return _UUTNameListCache; }
            set
            {
                // The setter raises change notification. InitialTestProgramStation hands this same
                // instance to every station, so replacing it later does not reach stations that
                // were already built.
                SetPropertyValue(ref _UUTNameListCache, value, () => UUTNameListCache);
            }
        }

        /// <summary>
        /// 型号厂家列表(缓存)
        /// </summary>
        public ObservableCollection<string> UUTManufacturerNameListCache
        {
            get { return _UUTManufacturerNameListCache; }
            set
            {
                SetPropertyValue(ref _UUTManufacturerNameListCache, value, () => UUTManufacturerNameListCache);
            }
        }

        /// <summary>
        /// 被检表型号列表
        /// </summary>
        public ObservableCollection<string> UUTModelListCache
        {
            get { return _UUTModelListCache; }
            set
            {
                SetPropertyValue(ref _UUTModelListCache, value, () => UUTModelListCache);
            }
        }
        /// <summary>
        /// 客户列表(缓存)
        /// </summary>
        public ObservableCollection<Customer> CustomerListCache
        {
            get { return _CustomerListCache; }
            set
            {
                SetPropertyValue(ref _CustomerListCache, value, () => CustomerListCache);
            }
        }
        /// <summary>
        /// 安装类型列表(缓存)
        /// </summary>
        public ObservableCollection<string> UUTInstallModeListCache
        {
            get { return _UUTInstallModeListCache; }
            set
            {
                SetPropertyValue(ref _UUTInstallModeListCache, value, () => UUTInstallModeListCache);
            }
        }
        /// <summary>
        /// 安装地点列表(缓存)
        /// </summary>
        public ObservableCollection<string> UUTInstallLocationListCache
        {
            get { return _UUTInstallLocationListCache; }
            set
            {
                SetPropertyValue(ref _UUTInstallLocationListCache, value, () => UUTInstallLocationListCache);
            }
        }
        /// <summary>
        /// 接头信息列表(缓存)
        /// </summary>
        public ObservableCollection<string> UUTConnectionTypeListCache
        {
            get { return _UUTConnectionTypeListCache; }
            set
            {
                SetPropertyValue(ref _UUTConnectionTypeListCache, value, () => UUTConnectionTypeListCache);
            }
        }
        /// <summary>
        /// 其它信息列表(缓存)
        /// </summary>
        public ObservableCollection<string> UUTOtherInformationListCache
        {
            get { return _UUTOtherInformationListCache; }
            set
            {
                SetPropertyValue(ref _UUTOtherInformationListCache, value, () => UUTOtherInformationListCache);
            }
        }

        /// <summary>
        /// 由用户指定的表号锁定校验日期起始值
        /// </summary>
        public DateTime? CalDateStartSelect
        {
            get { return _CalDateStartSelect; }
            set
            {
                // InitialTestProgramStationConfig sets this to the current time when
                // GlobalParam.CalDateOnlyToadyOrLater is on.
                SetPropertyValue(ref _CalDateStartSelect, value, () => CalDateStartSelect);
            }
        }

        public bool StationStatusToolTipEnabled
        {
            get { return _StationStatusToolTipEnabled; }
            set
            {
                SetPropertyValue(ref _StationStatusToolTipEnabled, value, () => StationStatusToolTipEnabled);
            }
        }
        /// <summary>
        /// 操作员列表
        /// </summary>
        public ObservableCollection<string> OperatorList
        {
            get
            {
                return _OperatorList;
            }
            set
            {
                SetPropertyValue(ref _OperatorList, value, () => OperatorList);
            }
        }

        /// <summary>
        /// 核验员列表
        /// </summary>
        public ObservableCollection<string> AuditorList
        {
            get { return _AuditorList; }
            set
            {
                SetPropertyValue(ref _AuditorList, value, () => AuditorList);
            }
        }

        /// <summary>
        /// 介质列表
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get
            {
                return _WorkMediumList;
            }
            set
            {
                SetPropertyValue(ref _WorkMediumList, value, () => WorkMediumList);
            }
        }
        /// <summary>
        /// 校准地点列表
        /// </summary>
        public ObservableCollection<string> CalPlaceList
        {
            get
            {
                return _CalPlaceList;
            }
            set
            {
                SetPropertyValue(ref _CalPlaceList, value, () => CalPlaceList);
            }
        }
        public string Auditor
        {
            get { return _Auditor; }
            set
            {
                // The auditor is saved only when SetPropertyValue reports a change, so assigning
                // the same name again does not write again.
                if (SetPropertyValue(ref _Auditor, value, () => Auditor))
                {
                    //保存核验员
                    StationSetting?.SaveAuditor(_Auditor);
                }
            }
        }

        public bool IsStationSaveAsFound
        {
            get { return _IsStationSaveAsFound; }
            set
            {
                // While calibrating, the new value is dropped and a notification for the unchanged
                // field is raised, so a bound check box snaps back to the stored value.
                if (IsCalibratingStatus())
                {
                    RaisePropertyChanged(() => IsStationSaveAsFound);
                }
                else
                {
                    SetPropertyValue(ref _IsStationSaveAsFound, value, () => IsStationSaveAsFound);
                }
            }
        }

        public bool IsStationSaveAsLeft
        {
            get { return _IsStationSaveAsLeft; }
            set
            {
                // Same guard as IsStationSaveAsFound: the choice cannot be changed during
                // calibration.
                if (IsCalibratingStatus())
                {
                    RaisePropertyChanged(() => IsStationSaveAsLeft);
                }
                else
                {
                    SetPropertyValue(ref _IsStationSaveAsLeft, value, () => IsStationSaveAsLeft);
                }
            }
        }

        /// <summary>
        /// 显示校验日期
        /// </summary>
        public bool IsShowCalDate
        {
            get { return _IsShowCalDate; }
            set
            {
                // Each of these display toggles persists the window command settings, but only on
                // an actual change.
                if (SetPropertyValue(ref _IsShowCalDate, value, () => IsShowCalDate))
                {
                    SaveWindowCommandSettings();
                }
            }
        }

        /// <summary>
        /// 显示考核员
        /// </summary>
        public bool IsShowVerifier
        {
            get { return _IsShowVerifier; }
            set
            {
                if (SetPropertyValue(ref _IsShowVerifier, value, () => IsShowVerifier))
                {
                    SaveWindowCommandSettings();
                }
            }
        }

        /// <summary>
        /// 显示核验员
        /// </summary>
        public bool IsShowAuditor
        {
            get { return _IsShowAuditor; }
            set
            {
                if (SetPropertyValue(ref _IsShowAuditor, value, () => IsShowAuditor))
                {
                    SaveWindowCommandSettings();
                }
            }
        }

        /// <summary>
        /// InitialTestProgramStations reads this to decide whether Auditor is picked from
        /// AuditorList or cleared to an empty string.
        /// </summary>
        public bool CanSetVerifierAndAuditor
        {
            get { return _CanSetVerifierAndAuditor; }
            set
            {
                SetPropertyValue(ref _CanSetVerifierAndAuditor, value, () => CanSetVerifierAndAuditor);
            }
        }

        /// <summary>
        /// 显示业务类型
        /// </summary>
        /// <remarks>业务类型选择区域是否显示</remarks>
        public bool IsShowBusinessType
        {
            get { return _IsShowBusinessType; }
            set
            {
                if (SetPropertyValue(ref _IsShowBusinessType, value, () => IsShowBusinessType))
                {
                    SaveWindowCommandSettings();
                }
            }
        }

        /// <summary>
        /// 在弹出的环境信息窗口中显示业务类型
        /// </summary>
        public bool IsShowBizType
        {
            get { return _IsShowBizType; }
            set
            {
                if (SetPropertyValue(ref _IsShowBizType, value, () => IsShowBizType))
                {
                    SaveWindowCommandSettings();
                }
            }
        }

        /// <summary>
        /// When true, InitialTestProgramStations sets IsStationSaveAsFound on and
        /// IsStationSaveAsLeft off.
        /// </summary>
        public bool CanSetBizType
        {
            get { return _CanSetBizType; }
            set
            {
                SetPropertyValue(ref _CanSetBizType, value, () => CanSetBizType);
            }
        }

        /// <summary>
        /// 显示环境信息设置工具
        /// </summary>
        public bool IsShowWindowCommandEnvironmentInfo
        {
            get { return _IsShowWindowCommandEnvironmentInfo; }
            set
            {
                if (SetPropertyValue(ref _IsShowWindowCommandEnvironmentInfo, value, () => IsShowWindowCommandEnvironmentInfo))
                {
                    SaveWindowCommandSettings();
                }
            }
        }

        public bool IsShowWindowCommandWorkMedium
        {
            get { return _IsShowWindowCommandWorkMedium; }
            set
            {
                if (SetPropertyValue(ref _IsShowWindowCommandWorkMedium, value, () => IsShowWindowCommandWorkMedium))
                {
                    SaveWindowCommandSettings();
                }
            }
        }
        public bool IsShowWindowCommandCalPlace
        {
            get { return _IsShowWindowCommandCalPlace; }
            set
            {
                if (SetPropertyValue(ref _IsShowWindowCommandCalPlace, value, () => IsShowWindowCommandCalPlace))
                {
                    SaveWindowCommandSettings();
                }
            }
        }

        /// <summary>
        /// Factory hook that subclasses can override. A null reader yields a station with no auto
        /// reader. A null return aborts InitialTestProgramStations with ArgumentNullException.
        /// </summary>
        protected virtual PressureTestProgramStationViewModel CreateStation(AutoReaderViewModel autoReader)
        {
            if (autoReader == null)
            {
                return new PressureTestProgramStationViewModel(this);
            }

            return new PressureTestProgramStationViewModel(this, autoReader);
        }
        #endregion
        #region 配置项目
        /// <summary>
        /// 载入校验地点
        /// </summary>
        public void LoadCalPlaceDictionary()
        {
            // The system dictionary is the primary source. The config string is used only when the
            // dictionary gives null or nothing and the string is not empty.
            CalPlaceList = SystemDictionaryDAO.GetSystemDictionaryValues(DictionaryCategory.CalPlace.TypeName);

            if ((CalPlaceList == null || CalPlaceList.Count <= 0) &&
                !string.IsNullOrEmpty(GlobalParam.Instance.CalPlaceListString))
            {
                //如果读取出错,从配置文件读取
                var tmp = new ObservableCollection<string>(GlobalParam.Instance.CalPlaceListString.Replace("\r", "").Split('\n'));
                // Split always yields at least one item. For example, "A\r\nB \nA" becomes "A\nB
                // \nA", which splits into [A, "B ", A] and then trims and de-duplicates to [A, B].
                // A blank line would stay as an empty entry.
                if (tmp != null && tmp.Count > 0)
                {
                    CalPlaceList = new ObservableCollection<string>(tmp.Select(t => t.Trim()).Distinct().ToList());

                    // The parsed fallback values are written back into the system dictionary under
                    // the CalPlace category.
                    SystemDictionaryDAO.BatchAdd(CalPlaceList.ToList(), DictionaryCategory.CalPlace.TypeName);
                }
            }

        }

        /// <summary>
        /// 初始化测试工位
        /// </summary>
        protected virtual void InitialTestProgramStationConfig()
        {
            // Nothing is configured unless the program supports stations and is not using the
            // traditional model.
            if (IsSupportStation && !TestConfiguration.UsingTraditionalModel)
            {
                ReadStationInfos();
                // ReadStationInfos runs first, and StationSetting is read right after it.
                IsStationCanQueryUUTByUUTModule = StationSetting.QueryDUTByDUTModule;
                //检验日期下限为今天或者更晚
                if (GlobalParam.Instance.CalDateOnlyToadyOrLater)
                {
                    CalDateStartSelect = DateTime.Now;
                }

                BusinessTypeList = BusinessType.GetAllTypes();

                // Under JJG the business type selector shows only when more than one type exists,
                // and it defaults to Verification. Other standards hide it and default to
                // Calibration.
                if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
                {
                    BizTypeVisibility = BusinessTypeList?.Count > 1; //计量项目只有一个业务类型时不显示业务类型,否则显示
                    BusinessType = BusinessType.Verification;
                }
                else
                {
                    BizTypeVisibility = false;
                    BusinessType = BusinessType.Calibration;
                }

                // A stored type overrides the default unless it is Unknow, which the base
                // GetBusinessType always returns.
                var oldBizType = GetBusinessType();
                if (oldBizType != BusinessType.Unknow) BusinessType = oldBizType;
                // If BusinessTypeList is null, the comparison gives null rather than false, so the
                // fallback to the first list entry is skipped and the current type is kept.
                if (BusinessTypeList?.Contains(BusinessType) == false)
                {
                    BusinessType = BusinessTypeList.FirstOrDefault();
                }

                // Display settings are loaded last, after the business type is settled.
                LoadWindowCommandSettings();
            }
        }

        /// <summary>
        /// 初始化设备设置
        /// </summary>
        protected virtual  void InitialTestProgramStations(bool isReload = false)
        {
            // All of the work runs on a thread-pool task that is not returned, so callers cannot
            // wait for it. Stations may not exist yet when this method returns.
            Task.Factory.StartNew(() =>
            {
                if (IsSupportStation && !TestConfiguration.UsingTraditionalModel)
                {
                    try
                    {
                        // A reload drops the old records and UUT objects.
                        // InitialTestProgramStation then cannot reuse them by index and falls back
                        // to stored station info.
                        if (isReload)
                        {
                            TestConfiguration.CalibrationRecords?.Clear();
                            TestConfiguration.UUTObjects?.Clear();
                        }

                        // The caches are reloaded before any station is created, so every new
                        // station binds to the fresh lists.
                        LoadDictionaryCache();

                        DispatcherInvoke(() =>
                        {
                            // UI-bound collections are cleared only on the dispatcher. An existing
                            // TestProgramStations instance is reused so bindings stay attached.
                            UUTTestPanels.Clear();

                            //初始化所有工位
                            if (TestProgramStations == null)
                            {
                                TestProgramStations = new ObservableCollection<PressureTestProgramStationViewModel>();
                            }
                            else
                            {
                                TestProgramStations.Clear();
                            }

                        });

                        // The previous profile is kept so its date and verifier can carry over if
                        // a new profile has to be created below.
                        var oldProfiles = CalibrationProfile;

                    int stationNumber;
                    // Gen2 path: readers are walked from last to first and each station is
                    // inserted at the front. With 3 readers, i=2 goes in first, then 1 and 0 go in
                    // front of it, so the final order is 1, 2, 3.
                    if (IsGen2Recognizer)
                    {
                        for (var i = AutoReaderVmList.Count - 1; i >= 0; i--)
                        {
                            var source = AutoReaderVmList[i];
                            // A null station throws, and the catch below shows the message and
                            // logs it.
                            var station = CreateStation(source) ?? throw new ArgumentNullException(nameof(TestProgramStations));
                            if (!string.IsNullOrEmpty(source.PanelName))
                            {
                                // The number is i+1. For example, reader index 1 with panel "Left"
                                // gives the prefix followed by "2-Left".
                                station.Name = $"{_StationPref}{i + 1}-{source.PanelName}";
                            }
                            else
                            {
                                station.Name = $"{_StationPref}{i + 1}";
                            }
                            
                            station.StationCustomName = source.PanelName;
                            station.BarcodeContent = source.BarcodeContent;

                            DispatcherInvoke(() =>
                            {
                                //测试工位顺序为1-2-3
                                TestProgramStations.Insert(0, station);
                                InitialTestProgramStation(station, i, isReload);
                            });
                        }
                    }
                    else
                    {
                        stationNumber = 1;
                        // Disabled entries are skipped. stationNumber counts only enabled stations
                        // for the name, while i is the index in the info list. Infos [on, off, on]
                        // produce names 1 and 2 but pass indexes 0 and 2.
                        var stationInfos = GetAllowedInitializationStationNumber();
                        for (var i = 0; i < stationInfos.Count; i++)
                        {
                            var info = stationInfos[i];
                            if (!info.IsEnable) continue;
                            var station = CreateStation(null) ?? throw new ArgumentNullException(nameof(TestProgramStations));

                            station.Name = $"{_StationPref}{stationNumber}-{info.StationCustomName}";
                            station.StationCustomName = info.StationCustomName;
                            station.BarcodeContent = info.Barcode;

                            DispatcherInvoke(() =>
                            {
                                TestProgramStations.Add(station);
                                // 初始化UUT对象
                                InitialTestProgramStation(station, i, isReload);
                            });

                            stationNumber++;
                        }
                    }

                        // Only enabled stations that have UUT info are added to UUTObjects. After
                        // a reload this rebuilds the list that was cleared earlier.
                        foreach (var tp in TestProgramStations)
                        {
                            if (tp.Enabled && tp.UUTPanel?.UUTInfo != null)
                            {
                                TestConfiguration.UUTObjects.Add(tp.UUTPanel.UUTInfo);
                            }
                        }

                        // 初始化校验项目
                        DispatcherInvoke(() =>
                        {
                            // The profile is initialized first, and then either the explicitly
                            // specified reference devices or the solution's devices are set up.
                            InitCalibrationProfile();
                            if (TestConfiguration.IsUsingSpecifiedReference)
                            {
                                InitializeUsingSpecifiedReference();
                            }
                            else
                            {
                                InitializeUsingSolutionDevices();
                            }
                        });

                        //载入默认环境信息
                        if (CalibrationProfile == null)
                        {
                            // This runs only when InitCalibrationProfile left no profile. The date
                            // and verifier come from the earlier profile if one existed, otherwise
                            // from the current time and the logged-in user.
                            CalibrationProfile = new PressureCalibrationProfile();
                            if (oldProfiles == null)
                            {
                                CalibrationProfile.CalibrationDate = DateTime.Now;
                                CalibrationProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                            }
                            else
                            {
                                CalibrationProfile.CalibrationDate = oldProfiles.CalibrationDate;
                                CalibrationProfile.Verifier = oldProfiles.Verifier;
                            }

                            //载入环境设置项
                            LoadEnvironmentInfo(CalibrationProfile);
                        }

                        //载入核验员
                        if (CanSetVerifierAndAuditor)
                        {
                            // The stored auditor is kept if it is non-empty, differs from the
                            // verifier and is in AuditorList. Otherwise the first list entry that
                            // differs from the verifier is used, or null if there is none.
                            // Example: verifier A, stored A, list [A, B] gives B. The setter also
                            // saves the result.
                            Auditor = (!string.IsNullOrEmpty(StationSetting.Auditor) &&
                                   StationSetting.Auditor != CalibrationProfile.Verifier &&
                                   AuditorList.Contains(StationSetting.Auditor))
                                    ? StationSetting.Auditor
                                    : AuditorList.FirstOrDefault(t => t != CalibrationProfile.Verifier);
                        }
                        else
                        {
                            Auditor = string.Empty;
                        }

                        if (CanSetBizType)
                        {
                            // These assignments go through the property setters, which ignore
                            // changes while calibrating.
                            IsStationSaveAsFound = true;
                            IsStationSaveAsLeft = false;
                        }

                        // The station wizard opens only on the first load and only for Gen2
                        // recognition.
                        if (!isReload && IsGen2Recognizer)
                        {
                            //显示自动识别
                            OpenStationWizardWindow();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure shows its message and is logged. Stations already added
                        // remain in the collection.
                        ACalMessageBox.ShowError(ex.Message);
                        Cal2Logger.Instance.Exception(ex);
                    }


                }
            });
        }

        /// <summary>
        /// The cache lists are shared first. The UUT source is then chosen in this order: the
        /// calibration record at this index, the UUT object at this index, the stored station info,
        /// and finally a new UUT object.
        /// </summary>
        protected virtual void InitialTestProgramStation(PressureTestProgramStationViewModel station, int stationNumber, bool isReload=false)
        {
            if (station == null) return;

            //绑定下拉的型号和生产厂家选项
            station.UUTNameList = UUTNameListCache;
            station.SetCustomerNameList(CustomerListCache);
            station.UUTModelList = UUTModelListCache;
            station.UUTManufacturerNameList = UUTManufacturerNameListCache;
            station.UUTInstallLocationList = UUTInstallLocationListCache;
            station.UUTInstallModeList = UUTInstallModeListCache;
            station.UUTConnectionTypeList = UUTConnectionTypeListCache;
            station.UUTOtherInformationList = UUTOtherInformationListCache;

            // The index is the reader index on the Gen2 path, or the position in the station info
            // list otherwise.
            if (TestConfiguration.CalibrationRecords?.Count > 0 &&
            stationNumber < TestConfiguration.CalibrationRecords?.Count)
            {
                station.InitializeUUT(TestConfiguration.CalibrationRecords[stationNumber]);
            }
            else
            {
                UUT uut=null;
                var enabled = true;

                if(TestConfiguration.UUTObjects?.Count>0 && stationNumber< TestConfiguration.UUTObjects?.Count)
                {
                    uut = TestConfiguration.UUTObjects[stationNumber].ConvertToUUT();
                }
                else
                {
                    // Stored station info supplies both the enabled flag and the UUT, if it has
                    // one.
                    var station2 = GetStationInfo(station);

                    if (station2 != null)
                    {
                        enabled = station2.Enabled;
                        if(station2.UUTInfo != null)
                            uut = station2.UUTInfo.ConvertToUUT();

                    }

                    // Unless the program was opened from the data center or a shortcut,
                    // stations loaded from stored info start disabled on a first load.
                    if (TestConfiguration.CallEntry != TestProgramConfiguration.TestProgramCallEntry.DataCenter &&
                        TestConfiguration.CallEntry != TestProgramConfiguration.TestProgramCallEntry.MyShortcut &&
                        isReload == false) //保养程序或自动分站成功
                    {
                        enabled = false;
                    }
                }

                if (uut == null)
                {
                    // When no source yields a UUT, a fresh one is created with
                    // CreateUUTObject(true).
                    uut = CreateUUTObject(true);
                }

                station.InitializeUUT(uut);
                // Enabled is set only on this branch. A station initialized from a calibration
                // record keeps its current Enabled value.
                station.Enabled = enabled;
            }

            // After the UUT is initialized, the station pushes its data to its auto reader.
            station.SynchronizationDataToAutoReader();

            //显示更改保存方式的选项
            if (IsCalibrationMode && StationSetting.EnableSettingAdjustTypeAtStation && station.UUTPanel!=null)
            {
                // The combined as-found/as-left option turns on both per-station flags.
                station.UUTPanel.IsAsFoundSaveOption = IsAsFoundSaveOption || IsAsFoundAsLeftSaveOption;
                station.UUTPanel.IsAsLeftSaveOption = IsAsLeftSaveOption || IsAsFoundAsLeftSaveOption;
            }
        }

        /// <summary>
        /// Override hook that filters the stations to build. The base returns the full station info
        /// list unchanged.
        /// </summary>
        protected virtual ObservableCollection<PressureStationInfo> GetAllowedInitializationStationNumber()
        {
            return TestConfiguration.PressureStationInfomation;
        }

        /// <summary>
        /// 加载型号列表
        /// </summary>
        private void LoadDictionaryCache()
        {
            // Handlers are detached from the old instances before they are replaced, so stale
            // lists stop setting the change flag.
            if (_UUTManufacturerNameListCache != null)
            {
                _UUTManufacturerNameListCache.CollectionChanged -= _StationListCache_CollectionChanged;
            }

            if (UUTNameListCache != null)
            {
                UUTNameListCache.CollectionChanged -= _StationListCache_CollectionChanged;
            }

            if (_UUTInstallLocationListCache != null)
            {
                _UUTInstallLocationListCache.CollectionChanged -= _StationListCache_CollectionChanged;
            }

            if (_UUTInstallModeListCache != null)
            {
                _UUTInstallModeListCache.CollectionChanged -= _StationListCache_CollectionChanged;
            }

            if (UUTConnectionTypeListCache != null)
            {
                UUTConnectionTypeListCache.CollectionChanged -= _StationListCache_CollectionChanged;
            }

            if (UUTOtherInformationListCache != null)
            {
                UUTOtherInformationListCache.CollectionChanged -= _StationListCache_CollectionChanged;
            }

            // 被检表型号厂家
            UUTDAO.GetUUTManufacturerNameList(out _UUTManufacturerNameListCache);

            // 安装地点
            UUTDAO.GetInstallLocationList(out _UUTInstallLocationListCache);

            // 安装类型
            UUTDAO.GetInstallModeList(out _UUTInstallModeListCache);

            // 被检表型号名称
            UUTNameListCache = UUTDAO.GetUUTNameList(TestConfiguration.Configuration.UUTTypeID);

            // 被检表型号规格
            UUTModelListCache = UUTDAO.GetUUTModelList(TestConfiguration.UUTType.UUTTypeID);

            // 客户列表
            CustomerListCache = CustomerDAO.GetData();

            //接头信息
            UUTConnectionTypeListCache = UUTDAO.GetConnectionTypeList(TestConfiguration.UUTType.UUTTypeID);

            //其他信息
            UUTOtherInformationListCache = UUTDAO.GetOtherInformationList(TestConfiguration.UUTType.UUTTypeID);


            // Three lists are loaded through out parameters straight into their fields, so no
            // property notification is raised for them. The customer and model lists are not
            // subscribed, so edits to them do not set the flag.
            if (_UUTManufacturerNameListCache != null)
            {
                _UUTManufacturerNameListCache.CollectionChanged += _StationListCache_CollectionChanged;
            }
            if (UUTNameListCache != null)
            {
                UUTNameListCache.CollectionChanged += _StationListCache_CollectionChanged;
            }

            if (_UUTInstallLocationListCache != null)
            {
                _UUTInstallLocationListCache.CollectionChanged += _StationListCache_CollectionChanged;
            }

            if (UUTInstallModeListCache != null)
            {
                UUTInstallModeListCache.CollectionChanged += _StationListCache_CollectionChanged;
            }

            if (UUTConnectionTypeListCache != null)
            {
                UUTConnectionTypeListCache.CollectionChanged += _StationListCache_CollectionChanged;
            }

            if (UUTOtherInformationListCache != null)
            {
                UUTOtherInformationListCache.CollectionChanged += _StationListCache_CollectionChanged;
            }
        }

        /// <summary>
        /// 默认的设置环境参数的方式
        /// </summary>
        /// <returns>true:范围值;false:具体数据</returns>
        public bool DefaultEntryMethodForEnvironmentalInfo(PressureCalibrationProfile calProfile)
        {
            // The IsEnviromentUsingRange key in CalibrationConfig.ini decides the result. An empty
            // value or "0" gives false, and any other text, such as "1", gives true.
            var systemReadString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "IsEnviromentUsingRange");
            if (string.IsNullOrEmpty(systemReadString))
            {
                return false;
            }
            return systemReadString != "0";
        }

        public virtual void OpenDataCenter()
        {
        }

        /// <summary>
        /// 切换测试工位显示不同的视图
        /// </summary>
        public virtual void SwitchViewOfVerticalLayoutStaion()
        {
            // Acts only in station mode with vertical layout. The flag is flipped once and the new
            // value is pushed to every station so they all show the same view.
            if (!TestConfiguration.UsingTraditionalModel)
            {
                if (IsSupportStation &&
                   TestConfiguration.StationLayoutMethod == LayoutMethod.Vertical)
                {
                    var isShowCalDataView = !IsVerticalLayoutStationShowCalDataView;
                    foreach (var station in TestProgramStations)
                    {
                        station.IsShowCalDataViewInVerticalLayout = isShowCalDataView;
                    }

                    IsVerticalLayoutStationShowCalDataView = isShowCalDataView;
                }
            }
        }

        /// <summary>
        /// 加载环境信息
        /// </summary>
        public virtual void LoadEnvironmentInfo(CalibrationProfileBase calibrationProfile)
        {
            // A null profile is ignored. The range flag follows the same ini rule as
            // DefaultEntryMethodForEnvironmentalInfo, and then GlobalDAO fills the environment
            // values and converts their temperature unit.
            if (calibrationProfile != null)
            {
                //查找上个环境参数记录
                var systemReadString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "IsEnviromentUsingRange");
                if (string.IsNullOrEmpty(systemReadString))
                {
                    calibrationProfile.IsEnvironmentRange = false;
                }
                else
                {
                    calibrationProfile.IsEnvironmentRange = systemReadString != "0";
                }
                
                GlobalDAO.GetEnvironmentInfo(calibrationProfile);
                GlobalDAO.ConvertEnvitonmentTemperatureUnit(calibrationProfile);
            }
        }
        #endregion
        #region Protected 方法

        /// <summary>
        /// 读取业务类型 
        /// </summary>
        protected virtual BusinessType GetBusinessType()
        {
            // Unknow means no stored type, so InitialTestProgramStationConfig keeps the default it
            // chose from the industry standard.
            return BusinessType.Unknow;
        }

        /// <summary>
        /// Empty hook for subclasses to react to a business type selection.
        /// </summary>
        protected virtual void OnBusinessTypeChecked(object param)
        {
        }
        #endregion
        #endregion
    }
}
