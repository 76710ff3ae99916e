/*
 * Supports the UUT-related commands of the pressure test program view model: it checks a dynamic
 * pressure acquisition module's range against the first UUT's range, sorts solution devices into
 * controller, reference, multimeter and parallel-collector lists by interface ID, and lets the
 * user edit a device's lab record through a dialog. UUTs arrive either from a platform search
 * dialog or from a user-plugin search whose FuncCode picks the action. In station mode the results
 * are dealt to the enabled stations in order; otherwise they become test panels or entries in
 * UserUUTs. Other members renumber panels, derive the calibrating state and the default save
 * options from ProgramStatus, the profile and the panel records, and assemble the lab devices and
 * measurement standards linked to the report. The methods work through the view model's shared
 * panels, stations, TestConfiguration and device properties rather than passing data to each
 * other.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;

using Cal2.Core.Extensions;
using Cal2.Device.Interfaces.Pressure;
using Cal2.MetrologyBase;
using Cal2.UserPlugin;
using UserPluginHelper = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper;
using Cal2.UserPlugs.UserPlugsBase;

using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.TestConfiguration.ViewModels;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using PlatformSearchUUTViewModel = PlatformUUTSearch.ViewModels.PlatformSearchUUTViewModel;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        /// <summary>
        /// Warns when the reference range of the dynamic pressure acquisition module does not cover
        /// the UUT's range. The check runs only when the module, its comm instance and its lab
        /// device info are all set. A range problem does not fail validation; it only adds a
        /// message fragment.
        /// </summary>
        protected virtual bool ValidDynamicPressureHighSpeedAcquisitionModule()
        {
            try
            {
                if (WorkingDynamicPressureHighSpeedAcquisitionModule != null && WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance != null
                    && WorkingDynamicPressureHighSpeedAcquisitionModule.LabDeviceInfo != null)
                {
                    // The range comes from the first test panel, so at least one panel must exist.
                    // If its UUTInfo is not a PressureGaugeInfo, the cast gives null and reading
                    // Range throws, which makes the method return false.
                    var uutInfo = (UUTTestPanels[0].UUTInfo as PressureGaugeInfo);
                    PressureRange uutRange = uutInfo.Range;
                    // When the configuration uses a specified reference, the module's range is not
                    // checked against the UUT. A null TestConfiguration also skips the check.
                    if (TestConfiguration != null && !TestConfiguration.IsUsingSpecifiedReference)
                    {
                        PressureRange workingPressureSourceReferenceRange = ConfigurableDeviceHelper.GetPressureReferenceRange(WorkingDynamicPressureHighSpeedAcquisitionModule);
                        // An empty reference range means its limits are unknown, so no warning is
                        // raised. Otherwise IsOverrideRange decides whether the reference range
                        // covers the UUT range.
                        if (!workingPressureSourceReferenceRange.IsEmpty() && !workingPressureSourceReferenceRange.IsOverrideRange(uutRange))
                        {
                            // The message has three lines: the prompt asking whether to continue,
                            // the UUT's set-point range, and the reference module's range.
                            StringBuilder messageTemplate = new StringBuilder();

                            messageTemplate.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INPUTRANGEFLOWOUTDYNAMICPRESSUREREF_CONTINUE"));
                            messageTemplate.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CURRENTDUTRANGE"), SetPointPressureRangeToString(uutRange)));
                            messageTemplate.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DYNAMICRESSUREREFRANGE"), workingPressureSourceReferenceRange.ToString()));

                            // The fragment is added to the shared _ValidateDeviceMessageFragments
                            // list instead of being shown here. Other device checks can therefore
                            // add their own fragments to the same list.
                            _ValidateDeviceMessageFragments.Add(messageTemplate);
                        }
                    }
                }
                // True means the check ran, whether or not a warning was added. False comes only
                // from an exception, such as an empty panel list.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 从测试方案中提取控制器，标准器和万用表.
        /// </summary>
        public virtual void GetSolutionDeviceByInterfaces()
        {
            // All four lists are replaced with new empty collections, so calling this again
            // rebuilds them rather than adding duplicates.
            AllPressureControllers = new ObservableCollection<ConfigurableDevice>();
            AllPressureReferences = new ObservableCollection<ConfigurableDevice>();
            AllMultimeters = new ObservableCollection<ConfigurableDevice>();
            AllParallelCollector = new ObservableCollection<ConfigurableDevice>();


            // Each solution config goes to a list according to its interface ID. Configs with a
            // null or empty device list are skipped before their interface is looked at.
            foreach (InterfaceDeviceConfigViewModel item in TestConfiguration.TestSolution.SolutionConfigs)
            {
                if (item.InterfaceSolutionDevices == null || item.InterfaceSolutionDevices.Count == 0)
                {
                    continue;
                }
                ObservableCollection<ConfigurableDevice> bindingToList = null;
                // The ID is compared by exact, case-sensitive string equality with the interface
                // type's simple name, with no namespace, for example "IPressureController".
                if (item.InterfaceInfo.InterfaceID.Equals(typeof(IPressureController).Name))
                {
                    bindingToList = AllPressureControllers;
                }
                else if (item.InterfaceInfo.InterfaceID.Equals(typeof(IPressureGauge).Name))
                {
                    bindingToList = AllPressureReferences;
                }
                else if (item.InterfaceInfo.InterfaceID.Equals(typeof(Cal2.Device.Interfaces.Electrics.IMultimeter).Name))
                {
                    bindingToList = AllMultimeters;
                }
                else if (item.InterfaceInfo.InterfaceID.Equals(typeof(Cal2.Device.Interfaces.Electrics.IParallelCollector).Name))
                {
                    bindingToList = AllParallelCollector;
                }
                // Configs whose interface matches none of the four types fall through with a null
                // list and add nothing.
                if (bindingToList == null)
                {
                    continue;
                }
                foreach (ConfigurableDevice vm in item.InterfaceSolutionDevices)
                {
                    // Devices keep the order of the solution configs, and within each config the
                    // order of its device list.
                    bindingToList.Add(vm);
                }
            }
        }


        /// <summary>
        /// 获取工作中的Tapper
        /// </summary>
        /// <returns></returns>
        public virtual ConfigurableDevice GetWorkingTapper()
        {
            // Returns the first device in UsingSolutionDevices whose comm instance implements
            // ITapper, or null when none does.
            foreach (ConfigurableDevice sd in UsingSolutionDevices)
            {
                if (sd.CommInstance is Cal2.Device.Interfaces.Others.ITapper)
                    return sd;
            }
            return null;
        }


        /// <summary>
        /// 修改设备信息.
        /// </summary>
        public void EditLabDeviceInfo(ConfigurableDevice solutionDevice)
        {
            try
            {
                // Only devices with a real, non-virtual comm instance can be edited. For a null
                // device, a missing comm instance or a virtual one, the method does nothing.
                if (solutionDevice != null && solutionDevice.CommInstance != null && !solutionDevice.CommInstance.IsVirtualed)
                {
                    LabDevice labDevice = solutionDevice.LabDeviceInfo;
                    // When the device has no lab record yet, a default one is built. It links back
                    // through SystemDeviceID, has a 12-month cycle interval, and leaves the device
                    // number, model and specification empty.
                    if (labDevice == null)
                    {
                        // If the running application is not an IApp, instance is null and reading
                        // LoginUser throws. The exception is passed to ExceptionHelper and no
                        // dialog opens.
                        IApp instance = Application.Current as IApp;
                        labDevice = new LabDevice
                        {
                            IsDelete = false,
                            DeviceNo = "",
                            SystemDeviceID = solutionDevice.ID,
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = solutionDevice.Manufacturer,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = solutionDevice.DeviceName,
                            IsCycleCal = true,
                            Model = "",
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = instance.LoginUser
                        };
                    }
                    // The same labDevice object is handed to the dialog's view model, so what the
                    // dialog edits is the record written back below.
                    NewLabDeviceViewModelV2 newLabDeviceViewModel = new NewLabDeviceViewModelV2(labDevice);
                    newLabDeviceViewModel.IsShowEditRecordButton = true;
                    bool? ok = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemConfiguration_V2NewLabDeviceView", newLabDeviceViewModel, View, MyWindow);
                    // Only an explicit true result writes the record back. Cancel or a null result
                    // leaves the device's LabDeviceInfo reference as it was.
                    if (ok.HasValue && ok.Value)
                    {
                        // The pressure technical specification change is raised before the record
                        // is assigned to the device.
                        labDevice.RaisePressureTechnicalSpecificationPropertyChanged();
                        solutionDevice.LabDeviceInfo = labDevice;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 记录列表.
        /// </summary>
        public ObservableCollection<CalibrationRecord> CalRecordList
        {
            get { return _CalRecordList; }
            // SetPropertyValue stores the value under the name "CalRecordList", which is the name
            // used for change notification.
            set { SetPropertyValue(ref _CalRecordList, value, "CalRecordList"); }
        }


        #region 方法


        #region 客户端枪扫功能


        /// <summary>
        /// 扫描二维码添加UUT.
        /// </summary>
        public virtual void ScanUUT()
        {
        }

        #endregion 客户端枪扫功能

        #region 添加UUT

        /// <summary>
        /// 新建UUT,添加到UUTList集合中
        /// </summary>
        protected virtual void NewUUT()
        {
            // Uses the parameterless AddUUT, which builds a UUT from the configured UUT type.
            AddUUT();
        }


        /// <summary>
        /// 批量新建UUT
        /// </summary>
        protected virtual void BatchNewUUT()
        {
        }

        protected virtual void BatchNewUUT(ObservableCollection<UUT> uutList)
        {
        }


        /// <summary>
        /// 通过用户插件, 补充UUT的信息.
        /// </summary>
        /// <param name="uutMsg"></param>
        protected virtual void UserPluginDUTInfoSupplement(UUTResponseMsg uutMsg)
        {
        }


        /// <summary>
        /// 添加UUT到当前的列表中
        /// </summary>
        /// <param name="uut">在用户向导界面编辑的UUT信息</param>
        public virtual bool AddUUT(UUT uut)
        {
            // The base version adds nothing and returns false. AddUUT() and the TASK_DOWNLOAD
            // branch call it virtually, so an override decides what adding a UUT means.
            return false;
        }

        /// <summary>
        /// 按标配添加一个新的UUT.
        /// </summary>
        public void AddUUT()
        {
            // The new UUT takes its type from TestConfiguration.Configuration, so that
            // configuration must already be loaded.
            UUT newUUT = new UUT();
            newUUT.CurrentUUTType = TestConfiguration.Configuration.CurrentUUTType;
            AddUUT(newUUT);
            // InitCalibrationProfile runs after every add, even when AddUUT(UUT) returned false.
            InitCalibrationProfile();
        }

        #endregion 添加UUT

        #region 站点选择校准

        /// <summary>
        /// 站点选择校准
        /// </summary>
        private void StationSelectionDUT()
        {
            // Takes a snapshot of each station's Enabled flag and Name, in station order, for the
            // selection dialog. Each station's earlier field replacement info is cleared first.
            ObservableCollection<StationSelectionInfo> stationInfos = new ObservableCollection<StationSelectionInfo>();
            foreach (PressureTestProgramStationViewModel stationViewModel in TestProgramStations)
            {
                stationViewModel.ClearDutInfoFieldReplaceInfos();
                stationInfos.Add(new StationSelectionInfo() { Enabled = stationViewModel.Enabled, Name = stationViewModel.Name });
            }

            StationSelectionDUTViewModel viewModel = new StationSelectionDUTViewModel(TestConfiguration.UUTType
                , stationInfos, GetDUTFieldVisibility());
            // The dialog works on the snapshot list. Stations change only if the dialog returns
            // true.
            bool? ok = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_StationSelectionDUTView"
                , viewModel, View, MyWindow);
            if (ok.HasValue && ok.Value)
            {
                // The query field settings are read once and used for every station.
                List<QueryFieldSetting> queryFieldSettings = GetQueryFieldSettings();
                for (int index = 0; index < TestProgramStations.Count; index++)
                {
                    var stationModel = TestProgramStations[index];
                    // Entry index of StationInfos is mapped back to station index, so the dialog
                    // must keep the list's order and count. With three stations, entry 2 always
                    // goes to station 2.
                    StationSelectionInfo stationSelectionInfo = viewModel.StationInfos[index];
                    if (stationSelectionInfo != null && stationSelectionInfo.UUTInfo != null)
                    {
                        // The final argument is true here; both search paths below pass false.
                        stationModel.ApplyQueryDutInfo(stationSelectionInfo.UUTInfo.ConvertToUUT(), queryFieldSettings, true);
                    }
                    // Enabled is written only when the dialog's value differs from the station's
                    // current value.
                    if (stationModel.Enabled != stationSelectionInfo.Enabled)
                    {
                        stationModel.Enabled = stationSelectionInfo.Enabled;
                    }
                }
            }
        }


        /// <summary>
        /// 获取查询对话框中显示的DUT信息项显示状态.
        /// </summary>
        /// <returns></returns>
        public virtual StationSelectionDUTFieldVisibilityState GetDUTFieldVisibility()
        {
            // The base returns a default visibility state; overrides can choose which DUT fields
            // the selection dialog shows.
            return new StationSelectionDUTFieldVisibilityState();
        }

        #endregion 站点选择校准


        /// <summary>
        /// 查阅用户
        /// </summary>
        protected void ViewUserUUT()
        {
            try
            {
                // Station mode is used only when the configuration is not in the traditional model
                // and stations are supported. Otherwise UUTs become panels or UserUUTs entries.
                if (!TestConfiguration.UsingTraditionalModel && IsSupportStation)
                {
                    StationModelViewUserUUT();
                }
                else
                {
                    TraditionalModelViewUserUUT();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from either path are logged and not rethrown, so a failed search
                // leaves the UI running.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Fills enabled stations from the platform search or the user-plugin search. Each
        /// station's earlier field replacement info is cleared before either search runs.
        /// </summary>
        private void StationModelViewUserUUT()
        {
            foreach (PressureTestProgramStationViewModel stationModel in TestProgramStations)
            {
                stationModel.ClearDutInfoFieldReplaceInfos();
            }
            if (IsXCal)
            {
                PlatformSearchUUTViewModel vm = new PlatformSearchUUTViewModel(TestConfiguration.UUTType, false);
                bool? ok = _uiVisualizer.ShowDialog("Cal2UI_UUT_PlatformSearchUUTView", vm, MyViewWindow);
                TestProgramHelper helper = new TestProgramHelper() { ParentViewKey = "Module_UUT" };
                if (vm.StartTaskUUTs != null && vm.StartTaskUUTs.Count > 0)
                {
                    #region uut
                    // stationCount counts enabled stations only, so the nth enabled station gets
                    // the nth UUT. With stations [on, off, on] and two UUTs, station 0 gets UUT 0
                    // and station 2 gets UUT 1. Extra UUTs are ignored.
                    int stationCount = 0;
                    foreach (PressureTestProgramStationViewModel stationModel in TestProgramStations)
                    {
                        if (stationModel.Enabled)
                        {
                            // A null entry still uses up its slot. That station keeps its current
                            // DUT info, and the next enabled station takes the next UUT.
                            if (vm.StartTaskUUTs.Count > stationCount && vm.StartTaskUUTs[stationCount] != null)
                            {
                                stationModel.ApplyQueryDutInfo(vm.StartTaskUUTs[stationCount], GetQueryFieldSettings(), false);
                            }
                            stationCount++;
                        }
                    }
                    #endregion
                }
                // The platform path ends here, so the user-plugin search is not also run.
                return;
            }
            UUTResponseMsg responseModel = UserPluginHelper.SearchUUT(TestConfiguration.UUTType.UUTTypeID, false);
            if (responseModel != null)
            {
                // FuncCode is upper-cased before comparison, so its case does not matter. Both
                // calibration codes fill the stations.
                if (responseModel.FuncCode.ToUpper().Equals("CALIBRATION") || responseModel.FuncCode.ToUpper().Equals("SAVEUUT_CALIBRATION"))
                {
                    // SAVEUUT_CALIBRATION always saves the UUTs first. CALIBRATION saves them only
                    // when EnabledAutoSaveUUT is set. Both calls pass false as the last argument,
                    // while the plain SAVEUUT case below passes true.
                    if (UserPluginProfile.EnabledAutoSaveUUT || responseModel.FuncCode.ToUpper().Equals("SAVEUUT_CALIBRATION")) SearchUUTHelper.SaveUUT(responseModel, GlobalParam.Instance.LoginUser.NewUserID, false);
                    if (responseModel.UUTList.Count > 0)
                    {
                        #region uut
                        int stationCount = 0;
                        foreach (PressureTestProgramStationViewModel stationModel in TestProgramStations)
                        {
                            if (stationModel.Enabled)
                            {
                                if (responseModel.UUTList.Count > stationCount && responseModel.UUTList[stationCount] != null)
                                {
                                    stationModel.ApplyQueryDutInfo(responseModel.UUTList[stationCount], GetQueryFieldSettings(), false);
                                }
                                stationCount++;
                            }
                        }
                        #endregion
                    }
                }
                else if (responseModel.FuncCode.ToUpper().Equals("TASK_DOWNLOAD"))
                {
                    if (responseModel.UUTList.Count > 0)
                    {
                        #region uut
                        int stationCount = 0;
                        foreach (PressureTestProgramStationViewModel stationModel in TestProgramStations)
                        {
                            if (stationModel.Enabled)
                            {
                                if (responseModel.UUTList.Count > stationCount && responseModel.UUTList[stationCount] != null)
                                {
                                    stationModel.ApplyQueryDutInfo(responseModel.UUTList[stationCount], GetQueryFieldSettings(), false);
                                }
                                stationCount++;
                            }
                        }
                        #endregion
                    }
                }
                else
                {
                    // ADDTOCALLIST and SAVEUUT only hand the response to SearchUUTHelper and leave
                    // the stations unchanged. Any other FuncCode is ignored.
                    if (responseModel.FuncCode.ToUpper().Equals("ADDTOCALLIST")) SearchUUTHelper.AddToCalList(responseModel, GlobalParam.Instance.LoginUser.NewUserID, true);
                    else if (responseModel.FuncCode.ToUpper().Equals("SAVEUUT")) SearchUUTHelper.SaveUUT(responseModel, GlobalParam.Instance.LoginUser.NewUserID, true);
                }
            }
        }

        /// <summary>
        /// Adds searched UUTs as test panels, or as UserUUTs entries when IsGen2Recognizer is set.
        /// UserUUTs is emptied first, but UUTTestPanels is not, so new panels are added after the
        /// existing ones.
        /// </summary>
        private void TraditionalModelViewUserUUT()
        {
            UserUUTs.Clear();
            if (IsXCal)
            {
                PlatformSearchUUTViewModel vm = new PlatformSearchUUTViewModel(TestConfiguration.UUTType, false);
                bool? ok = _uiVisualizer.ShowDialog("Cal2UI_UUT_PlatformSearchUUTView", vm, MyViewWindow);
                TestProgramHelper helper = new TestProgramHelper() { ParentViewKey = "Module_UUT" };
                if (vm.StartTaskUUTs != null && vm.StartTaskUUTs.Count > 0)
                {
                    #region uut
                    // Every UUT returned by the platform is wrapped through
                    // UUTBaseInfo.CreateInstance. A null wrapper skips only that UUT.
                    for (int index = 0; index < vm.StartTaskUUTs.Count; index++)
                    {
                        UUTBaseInfo uutContext = UUTBaseInfo.CreateInstance(vm.StartTaskUUTs[index]);
                        if (uutContext == null)
                            continue;
                        // Without the Gen2 recognizer each UUT gets its own test panel straight
                        // away. With it, the UUTs are only collected in UserUUTs.
                        if (!IsGen2Recognizer)
                        {
                            var panel = CreateUUTTestPanel(uutContext);
                            UUTTestPanels.Add(panel);
                        }
                        else
                        {
                            UserUUTs.Add(uutContext);
                        }
                    }
                    #endregion
                }
            }
            else
            {
                UUTResponseMsg responseModel = UserPluginHelper.SearchUUT(TestConfiguration.UUTType.UUTTypeID);
                if (responseModel != null)
                {
                    // Only UUTs whose type ID matches the configured UUT type are kept. If three
                    // come back and one has another type, that one is shown in the cannot-add list
                    // and the other two continue.
                    var uutList = responseModel.UUTList.Where(u => u.UUTTypeID == TestConfiguration.UUTType.UUTTypeID).ToList();
                    if (uutList.Count < responseModel.UUTList.Count)
                    {
                        // Except compares with UUT's equality and also drops duplicate entries
                        // from the list of rejected UUTs.
                        List<UUT> errorUUTs = responseModel.UUTList.Except(uutList).ToList();
                        ShowCannotAddingUUTList(errorUUTs);
                        if (uutList.Count == 0)
                        {
                            // If no UUT matches, the method stops after showing the rejected list,
                            // whatever the FuncCode is.
                            return;
                        }
                        // The response's list is replaced with the matching UUTs, so the FuncCode
                        // branches below never see a UUT of another type.
                        responseModel.UUTList = new ObservableCollection<UUT>(uutList);
                    }

                    // Same save rule as in station mode. Each remaining UUT is then wrapped and
                    // becomes a panel or a UserUUTs entry.
                    if (responseModel.FuncCode.ToUpper().Equals("CALIBRATION") || responseModel.FuncCode.ToUpper().Equals("SAVEUUT_CALIBRATION"))
                    {
                        if (UserPluginProfile.EnabledAutoSaveUUT || responseModel.FuncCode.ToUpper().Equals("SAVEUUT_CALIBRATION")) SearchUUTHelper.SaveUUT(responseModel, GlobalParam.Instance.LoginUser.NewUserID, false);
                        #region uut
                        for (int index = 0; index < responseModel.UUTList.Count; index++)
                        {
                            UUTBaseInfo uutContext = UUTBaseInfo.CreateInstance(responseModel.UUTList[index]);
                            if (uutContext == null)
                                continue;
                            if (!IsGen2Recognizer)
                            {
                                var panel = CreateUUTTestPanel(uutContext);
                                UUTTestPanels.Add(panel);
                            }
                            else
                            {
                                UserUUTs.Add(uutContext);
                            }
                        }
                        #endregion
                    }
                    else if (responseModel.FuncCode.ToUpper().Equals("TASK_DOWNLOAD"))
                    {
                        // Only the first UUT's class ID is checked, and a null class ID counts as
                        // 0. For any class other than 100, TASK_DOWNLOAD adds nothing.
                        if (responseModel.UUTList[0].UUTClassID.GetValueOrDefault() == 100)//不等于模块
                        {
                            // A single UUT goes through the virtual AddUUT(UUT). Several UUTs are
                            // handed to UserPluginDUTInfoSupplement, which does nothing in the
                            // base class.
                            if (responseModel.UUTList.Count == 1)
                            {
                                AddUUT(responseModel.UUTList[0]);
                            }
                            else
                            {
                                UserPluginDUTInfoSupplement(responseModel);
                            }
                        }
                    }
                    else
                    {
                        // As in station mode, these codes only pass the response to
                        // SearchUUTHelper with true as the last argument. Other codes do nothing.
                        if (responseModel.FuncCode.ToUpper().Equals("ADDTOCALLIST")) SearchUUTHelper.AddToCalList(responseModel, GlobalParam.Instance.LoginUser.NewUserID, true);
                        else if (responseModel.FuncCode.ToUpper().Equals("SAVEUUT")) SearchUUTHelper.SaveUUT(responseModel, GlobalParam.Instance.LoginUser.NewUserID, true);
                    }
                }
            }
        }


        /// <summary>
        /// 打开资源管理平台.
        /// </summary>
        protected void OpenBrowser()
        {
            UserPluginHelper.OpenBrowser();
        }

        /// <summary>
        /// 保存UUTInfo到Temp文件夹下的 UUTBase.dat ，Temp/UutType/UUTBase.Dat
        /// </summary>
        protected bool SaveToDat(UUTBaseInfo uut)
        {
            try
            {
                // The type ID is appended directly to UUTTempConfigPath, so that path must end
                // with a separator. A base path ending in Temp\ with type ID 7 gives
                // Temp\7\UUTBase.dat.
                string path = string.Format("{0}{1}", Cal2FileSystem.Instance.UUTTempConfigPath, uut.UUTType.UUTTypeID);
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                string fileName = string.Format("{0}\\UUTBase.dat", path);
                // FileMode.Create replaces any existing file, so the file always holds only the
                // latest BuildInfo bytes.
                using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
                {
                    byte[] bytes = uut.BuildInfo();
                    fs.Write(bytes, 0, bytes.Length);
                    fs.Flush();
                }
                return true;
            }
            catch (Exception)
            {
                // Any failure returns false, whether it is a directory or file error or a null UUT
                // or type.
                return false;
            }
        }

        /// <summary>
        /// 创建UUTTestPanel，设置其他属性
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public virtual UUTTestPanelViewModelBase CreateUUTTestPanel(CalibrationRecord record)
        {
            // The panel is built through the UUTBaseInfo overload. The record is attached before
            // InitializeOtherItemTestData runs.
            var panel = CreateUUTTestPanel(record.UUTInfo);
            panel.CalRecord = record;
            panel.InitializeOtherItemTestData();

            return panel;
        }

        /// <summary>
        /// 按UUT的序号重命名名称.
        /// </summary>
        public virtual void AutoRenameUUTPanel()
        {
            // Numbering starts at 1 on each call.
            int sequenceNumber = 1;
            // With the null-conditional operator, a null TestConfiguration gives null rather than
            // false, so that case uses the traditional numbering.
            if (TestConfiguration?.UsingTraditionalModel == false && IsSupportStation)
            {
                foreach (PressureTestProgramStationViewModel stationViewModel in TestProgramStations)
                {
                    // Stations without a panel are skipped without using a number. Stations
                    // [panel, none, panel] are numbered 1 and 2.
                    if (stationViewModel.UUTPanel != null)
                    {
                        stationViewModel.UUTPanel.SequenceNumber = sequenceNumber++;
                    }
                }
            }
            else
            {
                foreach (var panel in UUTTestPanels)
                {
                    // In traditional mode every panel is numbered in list order.
                    panel.SequenceNumber = sequenceNumber++;
                }
            }
        }


        /// <summary>
        /// 清空UUT.
        /// </summary>
        private void ClearUUTPanels()
        {
            MessageBoxResult MBResult = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION")
                , LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SURETOCLEARUUTLIST"));
            // Any answer other than Yes leaves the panels and the status unchanged.
            if (MBResult != MessageBoxResult.Yes) return;
            UUTTestPanels.Clear();

            // After clearing, the status returns to NoStartup, so IsCalibratingStatus reports
            // false and the start button is enabled again.
            ProgramStatus = TestProgramStatus.NoStartup;

        }


        /// <summary>
        /// 选择一个UUT进行向导操作(查询UUT向导).
        /// </summary>
        private void SelectWizardDUT()
        {
            // Only sets the flag; this method does not open anything itself.
            IsOpenWizardSelectDUT = true;
        }


        /// <summary>
        /// 编辑一个UUT信息.
        /// </summary>
        /// <param name="selectedUUTPanel"></param>
        private void DoubleEditWizardUUT(object selectedUUTPanel)
        {
            // The argument arrives as an object, for example a command parameter. A null value or
            // anything other than a panel view model is ignored.
            UUTTestPanelViewModelBase panel = selectedUUTPanel as UUTTestPanelViewModelBase;
            if (panel == null) return;
            panel.EditUUTInfo();
        }


        /// <summary>
        /// 判断当前状态是否是校准中.
        /// </summary>
        /// <returns></returns>
        public bool IsCalibratingStatus()
        {

            // Reads the backing field and, as a side effect, updates IsStartCalibration. Finished,
            // Stopped and NoStartup count as not calibrating; every other status counts as
            // calibrating.
            if (_ProgramStatus == TestProgramStatus.Finished ||
                _ProgramStatus == TestProgramStatus.Stopped ||
                _ProgramStatus == TestProgramStatus.NoStartup)
            {
                IsStartCalibration = false;// 没有启动或已经结束，启动按钮可用
                return false;
            }
            else
            {
                IsStartCalibration = true;// 正在校准中，启动按钮屏蔽
                return true;
            }

        }

        private void InitDefaultSaveOptions()
        {
            // Without profile-controlled modes, the default follows the data. As Left is chosen
            // only when every panel has a record with As Found data; otherwise As Found is chosen.
            // With no panels at all, hasResult stays true and As Left is chosen.
            if (!GlobalParam.Instance.SetCalibrationModeInProfile)
            {
                IsAsFoundSaveOption = IsAsLeftSaveOption = IsAsFoundAsLeftSaveOption = false;
                bool hasResult = true;
                foreach (var panel in UUTTestPanels)
                {
                    if (panel.CalRecord == null || panel.CalRecord.AsFoundData == null)
                    {
                        hasResult = false;
                        break;
                    }
                }
                if (hasResult)// 存在校准数据时才显示结果选项
                {
                    IsAsLeftSaveOption = true;//校准后数据选中
                }
                else
                {
                    IsAsFoundSaveOption = true;
                }
            }
            else
            {
                // In profile mode the three options are copied from the calibration profile. If
                // the profile selects none of them, As Found is used.
                IsAsFoundSaveOption = CalibrationProfile.IsAsFoundSaveOption;
                IsAsLeftSaveOption = CalibrationProfile.IsAsLeftSaveOption;
                IsAsFoundAsLeftSaveOption = CalibrationProfile.IsAsFoundAsLeftSaveOption;
                if (!IsAsFoundSaveOption && !IsAsLeftSaveOption && !IsAsFoundAsLeftSaveOption)
                {
                    IsAsFoundSaveOption = true;
                }
                // Choosing As Found means a fresh as-found run, so records are cleared except for
                // the cases listed below.
                if (IsAsFoundSaveOption)
                {
                    if (!TestConfiguration.UsingTraditionalModel && IsSupportStation)
                    {
                        TestProgramStations.ForEach((station) =>
                        {
                            // A station keeps its record if it is disabled, if its panel is a
                            // retest, or if the call came from the data center and a record
                            // already exists. Every other station's record is set to null.
                            if (!(station.Enabled && !station.UUTPanel.IsRetest) || (TestConfiguration.CallEntry == TestProgramConfiguration.TestProgramCallEntry.DataCenter && station.UUTPanel.CalRecord != null))
                            {
                                ;
                            }
                            else
                            {
                                station.UUTPanel.CalRecord = null;
                            }
                        });
                    }
                    else
                    {
                        UUTTestPanels.ForEach((viewModel) =>
                        {
                            // Retest panels and panels with a record under the data center entry
                            // keep their record; all others are reset to start clean.
                            if (viewModel.IsRetest || (TestConfiguration.CallEntry == TestProgramConfiguration.TestProgramCallEntry.DataCenter && viewModel.CalRecord != null)) { ; }
                            else
                            {
                                // A panel whose As Found result is still InCalibration also keeps
                                // its record. This return leaves only the lambda for that panel,
                                // and the loop continues with the next one.
                                if (viewModel.CalRecord?.AsFoundData?.TestResult == CalibrationRecordTestItemStatus.InCalibration)
                                    return;
                                viewModel.CalRecord = null;
                            }
                        });
                    }
                }
            }
        }


        /// <summary>
        /// 获取报表关联的测量标准.
        /// </summary>
        /// <returns></returns>
        public virtual ObservableCollection<LabDevice> GetUsingReferences()
        {
            // Builds the lab devices shown as references on the report. First come the
            // controller's measure modules and external control modules, then the lab records of
            // the using reference devices. From the external control modules on, entries are
            // skipped when their DeviceID is already in the list.
            ObservableCollection<LabDevice> measurementStandards = new ObservableCollection<LabDevice>();
            if ((TestConfiguration == null || !TestConfiguration.IsUsingSpecifiedReference))//指定参考则没有压力控制器
            {
                // Measure modules are added only when module switching is allowed and some are in
                // use. They are not checked against each other for duplicates.
                if (IsAllowSwitchMeasureModule && WorkingPressureControllerUsingMeasureModules != null && WorkingPressureControllerUsingMeasureModules.Count > 0)
                {
                    foreach (var moduleInfo in WorkingPressureControllerUsingMeasureModules)
                    {
                        // A module is looked up by its serial number as the device number. When no
                        // lab record exists, one is built from the module's serial number, name
                        // and range.
                        LabDevice device = LabDeviceDAO.GetLabDeviceByDeviceNo(moduleInfo.SerialNumber);

                        if (device == null)
                        {
                            PressureModuleInfo pressureModule = new PressureModuleInfo
                            {
                                SerialNumber = moduleInfo.SerialNumber,
                                Name = moduleInfo.Name,
                                Range = moduleInfo.Range,
                            };
                            // The ranges derived from the module fill its accuracy technical
                            // indicators. BuildXml then stores those indicators as the
                            // TechnicalSpecification text.
                            List<PressureRange> pressureModuleRanges = GetPressureRangeFromPressureModuleInfo(pressureModule);
                            ConfigurableDevice item = new ConfigurableDevice();
                            device = item.CreateExtenalPressureModuleInstance(pressureModule);
                            device.DeviceName = moduleInfo.Name;
                            device.DeviceNo = moduleInfo.SerialNumber;
                            device.Model = moduleInfo.Name;
                            LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref device, pressureModuleRanges);
                            device.TechnicalSpecification = device.TechnicalIndicatorManager.BuildXml();
                        }
                        measurementStandards.Add(device);
                    }
                }
                if (ControllerUsedExternalControlModules != null && ControllerUsedExternalControlModules.Count > 0)//添加控制器中使用的外置压力模块
                {
                    foreach (LabDevice controllerModule in ControllerUsedExternalControlModules)
                    {
                        if (controllerModule != null && !measurementStandards.Any(reference => reference.DeviceID == controllerModule.DeviceID))
                        {

                            measurementStandards.Add(controllerModule);
                        }
                    }
                }
            }
            // This loop runs even when a specified reference is used. In that case it is the only
            // source of references.
            foreach (ConfigurableDevice device in UsingReferences)
            {
                if (device.LabDeviceInfo != null && !measurementStandards.Any(reference => reference.DeviceID == device.LabDeviceInfo.DeviceID))
                {
                    List<PressureRange> workingControllerUsingRange = new List<PressureRange>();
                    // Only the working pressure controller's own lab record gets the ranges the
                    // controller is actually using. Other references keep their stored ranges.
                    if (WorkingPressureController != null && WorkingPressureController.LabDeviceInfo != null && WorkingPressureController.LabDeviceInfo.DeviceID == device.LabDeviceInfo.DeviceID && WorkingPressureControllerUsingRange != null && WorkingPressureControllerUsingRange.Count > 0)
                    {
                        workingControllerUsingRange = WorkingPressureControllerUsingRange;//改变控制器技术指标这个和校准参数对应上
                    }

                    if (workingControllerUsingRange != null && workingControllerUsingRange.Count > 0)
                    {
                        // The ranges are joined one per line using each PressureRange's text form,
                        // and the specification XML is rebuilt from them. Both changes are made on
                        // the device's LabDeviceInfo object itself, so they remain after this
                        // method returns.
                        device.LabDeviceInfo.PressureGauge_Range = string.Join(System.Environment.NewLine, workingControllerUsingRange);
                        device.LabDeviceInfo.TechnicalSpecification = device.LabDeviceInfo.TechnicalIndicatorManager.BuildXml();
                    }

                    measurementStandards.Add(device.LabDeviceInfo);
                }
            }
            return measurementStandards;
        }

        /// <summary>
        /// 获取报表关联的资产设备.
        /// </summary>
        /// <returns></returns>
        public virtual ObservableCollection<MeasurementStandardInfo> GetUsingMeasurementStandars()
        {
            // Returns the measurement standards from UsingMeasurementStandards whose UUT type list
            // includes the configured UUT type. A null ID list gives an empty result.
            ObservableCollection<MeasurementStandardInfo> measurementStandards = new ObservableCollection<MeasurementStandardInfo>();
            if (UsingMeasurementStandards != null)
            {
                foreach (string assetID in UsingMeasurementStandards)
                {
                    // Each asset ID is looked up on its own. IDs that return null are skipped.
                    MeasurementStandardInfo MSInfo = MeasurementStandarDAO.GetMeasurementStandarInfoByID(assetID);
                    if (MSInfo != null)
                    {
                        // The UUTTypeID text is split on non-digit characters and whole IDs are
                        // compared, so type 100100 does not match an entry listing 1001000.
                        if (MSInfo.UUTTypeID.Split(MSInfo.UUTTypeID.Where(c => !char.IsDigit(c)).Distinct().ToArray(), StringSplitOptions.RemoveEmptyEntries)
                            .Contains(TestConfiguration.UUTType.UUTTypeID.ToString()))
                        {
                            // Standards are added in the order of the asset IDs. An ID that
                            // appears twice is added twice.
                            measurementStandards.Add(MSInfo);
                        }
                    }
                }
            }
            return measurementStandards;
        }
        #endregion
    }
}
