/*
 * Polls the working check source for its live output and publishes it through bindable properties,
 * which the view model also uses to choose working devices, manage UUT test panels and set default
 * save options. ReadCheckSourceLiveData loops until the program status is Finished, Stopping or
 * Stopped. When WorkingCheckSource is set and not virtual it reads the device. Otherwise it
 * derives the values from CurrentUUTTestPanel and CurrentSetPoint. GetSolutionDeviceByInterfaces
 * fills the device lists from the test solution and picks the first device of each kind as the
 * working one. The output properties update their formatted string twins in their setters, so
 * callers never set the string properties directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Serialization;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;

using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.Device.Interfaces.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Exceptions;
using Cal2.Device.Base.Multimeters;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.UserPlugin;
using UserPluginHelper = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper;
using Cal2.UserPlugs.UserPlugsBase;
using System.ComponentModel.Composition;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Selbera.Comm.Core;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels {
    /// <summary>
    /// 温度
    /// </summary>
    public abstract partial class ProcessTestProgramBaseViewModel :
          Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramViewModelBase {

        /// <summary>
        /// 读取标准源的输出实时数据
        /// 不读取数据的情况：虽然有连接标准源，但是与实际物理标准源未连接
        /// </summary>
        public virtual void ReadCheckSourceLiveData() {
            // In system test mode no polling happens at all and the method returns at once.
            if (Device.Base.SystemTestDevice.IsTestMode)
                return;
            // Runs as a long-lived polling loop that ends only when the status check below
            // succeeds or a UserException or thread abort is caught.
            while (true) {
                // Any other status, including NoStartup, keeps the loop running.
                if (ProgramStatus == TestProgramStatus.Finished || ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                    return;
                try {
                    // Used only by the non-temperature branch, where it holds the generic source
                    // reading.
                    PhysicalQuantity param = null;
                    // Real hardware branch: a configured check source whose communication instance
                    // is not virtual.
                    if (WorkingCheckSource != null && !WorkingCheckSource.CommInstance.IsVirtualed) {
                        // A real source that does not implement ITemperatureMultiSource is not
                        // read, so the displayed values keep whatever they held and the loop only
                        // sleeps.
                        if (WorkingCheckSource.CommInstance is ITemperatureMultiSource) {
                            // Temperature process types read the full output info (temperature,
                            // electric value, item type, CJC); other types read a single source
                            // value.
                            if (IsTemperatureProcessType) {
                                var tempSource = WorkingCheckSource.CommInstance as ITemperatureMultiSource;
                                TemperatureSourceOutputInfo result = null;
                                // An offline source leaves result null, so none of the output
                                // properties change on this pass.
                                if (tempSource.Online) {
                                    result = tempSource.GetTemperatureSourceOutputInfo();
                                }
                                if (result != null) {
                                    // Each setter also refreshes its string twin, e.g.
                                    // RealOutputSourceStr becomes "---" if the temperature is null
                                    // or empty.
                                    RealOutputSource = result.Temperature;
                                    RealElectricOutputSource = result.Electric;
                                    // Thermocouple output is labelled with a "TC-" prefix on the
                                    // subtype, e.g. a subtype K gives "TC-K".
                                    if (result.SourceItem == TemperatureSourceItem.TC) {
                                        RealOutputSourceItemStr = string.Format("TC-{0}", result.SourceItemSubType);
                                        RealOutputSourceCJC = result.CJCTemperatureValue;
                                        // Builds "<mode>. <value><unit>"; with CJC value 20 and
                                        // unit display °C this gives "<mode>. 20°C".
                                        RealOutputSourceCJCStr = string.Format("{0}. {1}{2}",
                                            result.CJCMode,
                                            result.CJCTemperatureValue,
                                            result.Temperature.Unit.Display);
                                    } else if (result.SourceItem == TemperatureSourceItem.RTD) {
                                        // RTD output has no cold-junction compensation, so the CJC
                                        // value is set to NaN and its text is set to empty.
                                        RealOutputSourceItemStr = result.SourceItemSubType;
                                        RealOutputSourceCJCStr = string.Empty;
                                        RealOutputSourceCJC = double.NaN;
                                    }
                                    else {
                                        // Chained assignment clears both the item label and the
                                        // CJC text for any other source item.
                                        RealOutputSourceItemStr =
                                            RealOutputSourceCJCStr = string.Empty;
                                        RealOutputSourceCJC = double.NaN;
                                    }
                                }
                            } else {
                                // Offline sources leave param null, which the next check turns
                                // into a cleared output.
                                if (WorkingCheckSource.CommInstance.Online) {
                                    param = (WorkingCheckSource.CommInstance as IMultiSource).GetSourceValue();
                                }
                                // Null or empty readings set RealOutputSource to null, which its
                                // setter shows as "---".
                                if (param == null || PhysicalQuantity.IsEmpty(param)) {
                                    RealOutputSource = null;
                                } else {
                                    // Builds a new quantity from the reading's value and unit
                                    // through CreateRightInstance instead of storing the returned
                                    // object.
                                    RealOutputSource = PhysicalQuantity.CreateRightInstance(param.Value, param.Unit);
                                }
                            }
                        }
                    } else {
                        // Without a usable real source the output is derived from the current UUT;
                        // if there is no current panel, continue goes straight back to the status
                        // check without the 200 ms pause.
                        if (CurrentUUTTestPanel == null) {
                            continue;
                        }
                        //实测值
                        if (CurrentUUTTestPanel.UUTInfo is Pro_TemperatureGaugeInfoBase) {
                            // Only temperature gauge UUTs are simulated; for other UUT types
                            // nothing is updated.
                            var mUUT = CurrentUUTTestPanel.UUTInfo as Pro_TemperatureGaugeInfoBase;
                            //完全模式
                            RealOutputSource = new Temperature(CurrentSetPoint.SetPoint, mUUT.InputSignalUnit);
                            // The source is taken to output exactly the current setpoint, and the
                            // electric value comes from the UUT's own TemperatureToEMF conversion
                            // in its electric input unit.
                            RealElectricOutputSource = PhysicalQuantity.CreateRightInstance(
                                mUUT.TemperatureToEMF(CurrentSetPoint.SetPoint),
                                mUUT.InputSignalElectricUnit
                            );
                            // Simulated thermocouples use a fixed CJC of 0, e.g. "<fixed mode>.
                            // 0<unit>", because 0.0 is formatted as "0".
                            if (mUUT.IsTCType) {
                                RealOutputSourceItemStr = string.Format("TC-{0}", mUUT.InputSignalType.Name);
                                RealOutputSourceCJC = 0.0;//补偿为0
                                RealOutputSourceCJCStr = string.Format("{0}. {1}{2}",
                                    CJCMode.CJCMode_Fixed.CJCModeType,
                                    0.0,
                                    mUUT.InputSignalUnit);
                            } else {
                                // Non-thermocouple UUTs show only the signal type name, with the
                                // CJC value set to NaN and its text set to empty.
                                RealOutputSourceItemStr = mUUT.InputSignalType.Name;
                                RealOutputSourceCJCStr = string.Empty;
                                RealOutputSourceCJC = double.NaN;
                            }
                        }
                    }
                    // Sets the polling interval: at most about five reads per second, plus the
                    // time each device read takes.
                    System.Threading.Thread.Sleep(200);
                } catch (System.Threading.ThreadAbortException te) {
                    #region
                    //忽略
                    #endregion
                    return;
                } catch (UserException ue) {
                    // A UserException ends polling silently, unlike other exceptions, which let
                    // the loop continue.
                    return;
                } catch (Exception ex) {
                    #region
                    // Other exceptions are logged only while the program is still running, so
                    // errors raised during shutdown stay quiet; the 200 ms sleep is inside the
                    // try, so after a caught exception the next pass starts at once.
                    if (!(
                        ProgramStatus == TestProgramStatus.Finished ||
                        ProgramStatus == TestProgramStatus.Stopped ||
                        ProgramStatus == TestProgramStatus.Stopping
                    )) {
                        Cal2Logger.Instance.Exception(ex);
                    }
                    #endregion
                }//end try-catch
            }
        }

        /// <summary>
        /// 不进行升温降温等
        /// 用来刷新整个界面的实时数据
        /// </summary>
        public virtual void ReadUUTLiveData() { }


        #region 测试结果

        #region 【标准源】
        /// <summary>
        /// 标准源--直接使用它的接口逻辑即可!
        /// </summary>
        public DomainModel.TestConfiguration.ConfigurableDevice WorkingCheckSource {
            get {
                return _WorkingCheckSource;
            }
            set {
                // Raises change notification through the shared SetPropertyValue helper; the
                // live-data loop reads this device on every pass.
                SetPropertyValue(ref _WorkingCheckSource, value, () => WorkingCheckSource);
            }
        }
        #endregion

        #region 【万用表/温度源】


        /// <summary>
        /// 标准源--万用表
        /// 继承或子类有可以实现它的接口是在AllMultimeters里
        /// </summary>
        public DomainModel.TestConfiguration.ConfigurableDevice WorkingMultimeter {
            get {
                return _WorkingMultimeter;
            }
            set {
                SetPropertyValue(ref _WorkingMultimeter, value, () => WorkingMultimeter);
            }
        }

        /// <summary>
        /// 是否用万用表
        /// 【检测多功能校准仪的测量值是否准确】
        /// </summary>
        public bool IsUseMultimeter {
            get {
                return _IsUseMultimeter;
            }
            set {
                SetPropertyValue(ref _IsUseMultimeter, value, () => IsUseMultimeter);
            }
        }


        /// <summary>
        /// 多功能表的测量值
        /// </summary>
        public PhysicalQuantity CurrentMultimeterValue {
            get {
                return _CurrentMultimeterValue;
            }
            set {
                SetPropertyValue(ref _CurrentMultimeterValue, value, () => CurrentMultimeterValue);
                // The raw value is stored and notified first, then the display text is derived
                // from it; null or empty quantities display as "---".
                if (value == null || PhysicalQuantity.IsEmpty(value)) {
                    CurrentMultimeterValueStr = "---";
                } else {
                    CurrentMultimeterValueStr = value.ToString();
                }
            }
        }

        /// <summary>
        /// Notifies by a string name instead of an expression, so renaming the property means
        /// updating the literal too.
        /// </summary>
        public ObservableCollection<PhysicalQuantity> MultimeterValueCollection {
            get { return _MultimeterValueCollection; }
            set { SetPropertyValue(ref _MultimeterValueCollection, value, "MultimeterValueCollection"); }
        }

        /// <summary>
        /// 多功能表的测量值格式化字符串
        /// </summary>
        public string CurrentMultimeterValueStr {
            get {
                return _CurrentMultimeterValueStr;
            }
            set {
                SetPropertyValue(ref _CurrentMultimeterValueStr, value, () => CurrentMultimeterValueStr);
            }
        }

        #endregion

        #region 【标准源】

        /// <summary>
        /// 标准源的物理输出
        /// </summary>
        public PhysicalQuantity RealOutputSource {
            get {
                return _RealOutputSource;
            }
            set {
                SetPropertyValue(ref _RealOutputSource, value, () => RealOutputSource);
                // Same pattern as the multimeter value: the setter keeps RealOutputSourceStr in
                // step, with "---" for null or empty output.
                if (value == null || PhysicalQuantity.IsEmpty(value)) {
                    RealOutputSourceStr = "---";
                } else {
                    RealOutputSourceStr = value.ToString();
                }
            }
        }

        /// <summary>
        /// 标准源的物理输出格式化字符串
        /// </summary>
        public string RealOutputSourceStr {
            get {
                return _RealOutputSourceStr;
            }
            set {
                SetPropertyValue(ref _RealOutputSourceStr, value, () => RealOutputSourceStr);
            }
        }



        /// <summary>
        /// 标准源的物理输出：热电转换后的电值
        /// </summary>
        public PhysicalQuantity RealElectricOutputSource {
            get {
                return _RealElectricOutputSource;
            }
            set {
                SetPropertyValue(ref _RealElectricOutputSource, value, () => RealElectricOutputSource);
                // Unlike the other output properties, a missing electric value displays as an
                // empty string rather than "---".
                if (value == null || PhysicalQuantity.IsEmpty(value)) {
                    RealElectricOutputSourceStr = "";
                } else {
                    RealElectricOutputSourceStr = value.ToString();
                }
            }
        }

        /// <summary>
        /// 标准源的物理输出格式化字符串：热电转换后的电值
        /// </summary>
        public string RealElectricOutputSourceStr {
            get {
                return _RealElectricOutputSourceStr;
            }
            set {
                SetPropertyValue(ref _RealElectricOutputSourceStr, value, () => RealElectricOutputSourceStr);
            }
        }

        /// <summary>
        /// 热源测量补偿温度
        /// </summary>
        public double RealOutputSourceCJC {
            // The live-data loop sets NaN here when no cold-junction compensation applies (RTD or
            // other non-thermocouple output).
            get {
                return _RealOutputSourceCJC;
            }
            set {
                SetPropertyValue(ref _RealOutputSourceCJC, value, () => RealOutputSourceCJC);
            }
        }

        /// <summary>
        /// 热源测量补偿温度
        /// </summary>
        public string RealOutputSourceCJCStr {
            get {
                return _RealOutputSourceCJCStr;
            }
            set {
                SetPropertyValue(ref _RealOutputSourceCJCStr, value, () => RealOutputSourceCJCStr);
            }
        }

        /// <summary>
        /// 标准源的物理输出类型：热源的输出类型！
        /// </summary>
        public string RealOutputSourceItemStr {
            get {
                return _RealOutputSourceItem;
            }
            set {
                // The backing field is named _RealOutputSourceItem, while the notification uses
                // the literal property name, which must match RealOutputSourceItemStr exactly.
                SetPropertyValue(ref _RealOutputSourceItem, value, "RealOutputSourceItemStr");
            }
        }

        #endregion

        #region 通讯接口

        /// <summary>
        /// 检查该设备是否具备通讯能力
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public bool HasCommunicationCapability(DomainModel.TestConfiguration.ConfigurableDevice device) {
            // Short-circuit order matters: CreateCommInstance runs only for a non-null device, and
            // IsVirtualed is read only when creation returned true; calling this creates the
            // communication instance as a side effect.
            return device != null && device.CreateCommInstance() && !device.CommInstance.IsVirtualed;
        }

        #endregion

        #endregion

        #region 接口设备的调用

        /// <summary>
        /// 获取该测试方案中按接口分类的设备列表
        /// </summary>
        public virtual void GetSolutionDeviceByInterfaces() {
            // Fresh collections on every call replace earlier lists, so repeated calls do not
            // accumulate devices from previous runs.
            AllMultimeters = new ObservableCollection<DomainModel.TestConfiguration.ConfigurableDevice>();
            AllMultiSource = new ObservableCollection<DomainModel.TestConfiguration.ConfigurableDevice>();
            AllMultiplexChannelDevices = new ObservableCollection<DomainModel.TestConfiguration.ConfigurableDevice>();
            
            // Each interface config is matched to a list by comparing its InterfaceID with the
            // simple type name, e.g. "IMultimeter".
            foreach (InterfaceDeviceConfigViewModel interfaceConfigViewModel in TestConfiguration.TestSolution.SolutionConfigs) {
                if (interfaceConfigViewModel.InterfaceSolutionDevices == null
                    || interfaceConfigViewModel.InterfaceSolutionDevices.Count <= 0) {
                    // Interfaces with a null or empty device list are skipped.
                    continue;
                }
                ObservableCollection<DomainModel.TestConfiguration.ConfigurableDevice> devicesCollection = null;
                // The comparison is ordinal and case-sensitive; any interface ID other than the
                // three listed leaves devicesCollection null and its devices are ignored.
                if (interfaceConfigViewModel.InterfaceInfo.InterfaceID.Equals(typeof(IMultimeter).Name)) {
                    devicesCollection = AllMultimeters;
                } else if (interfaceConfigViewModel.InterfaceInfo.InterfaceID.Equals(typeof (IMultiSource).Name)) {
                    //用万用表/温度源来代表标准源
                    devicesCollection = AllMultiSource;
                } else if (interfaceConfigViewModel.InterfaceInfo.InterfaceID.Equals(typeof(IMultiplexChannelSwitch).Name)) {
                    devicesCollection = AllMultiplexChannelDevices;
                }
                if (devicesCollection != null) {
                    foreach (DomainModel.TestConfiguration.ConfigurableDevice solutionDevice in interfaceConfigViewModel.InterfaceSolutionDevices) {
                        devicesCollection.Add(solutionDevice);
                    }
                }
            }
            // The first device of each kind becomes the working one; an empty list gives null,
            // which sends the live-data loop into its simulated branch.
            WorkingMultimeter = AllMultimeters.FirstOrDefault();
            WorkingCheckSource = AllMultiSource.FirstOrDefault();
            WorkingMultiplexChannelDevice = AllMultiplexChannelDevices.FirstOrDefault();

            // Derived from the selection above, so it is true only when at least one multiplex
            // channel switch is configured.
            IsHasMultiChannelDevice = WorkingMultiplexChannelDevice != null;
        }

        /// <summary>
        /// 获取当前测试方案下所用设备通讯端口列表
        /// </summary>
        /// <returns></returns>
        protected List<string> GetTestSolutionDevicesCommPorts() {
            // Collects the distinct serial port names of the working multimeter, check source and
            // channel switch, in that order; e.g. multimeter and source on COM3 with the switch on
            // COM4 gives [COM3, COM4]. Devices without serial settings are skipped.
            var result = new List<string>();
            //万用表
            if (WorkingMultimeter != null && WorkingMultimeter.CommInstance != null) {
                SerialPortCommSettings param = WorkingMultimeter.CommInstance.CommSettings as SerialPortCommSettings;
                if (param != null) {
                    if (!result.Contains(param.PortName)) {
                        result.Add(param.PortName);
                    }
                }
            }
            //标准源
            if (WorkingCheckSource != null && WorkingCheckSource.CommInstance != null) {
                SerialPortCommSettings param = WorkingCheckSource.CommInstance.CommSettings as SerialPortCommSettings;
                if (param != null) {
                    if (!result.Contains(param.PortName)) {
                        result.Add(param.PortName);
                    }
                }
            }
            //多通道切换开关
            if (WorkingMultiplexChannelDevice != null && WorkingMultiplexChannelDevice.CommInstance != null) {
                SerialPortCommSettings param = WorkingMultiplexChannelDevice.CommInstance.CommSettings as SerialPortCommSettings;
                if (param != null) {
                    if (!result.Contains(param.PortName)) {
                        result.Add(param.PortName);
                    }
                }
            }
            return result;
        }
        #endregion

        #region 查看标准设备信息

        /// <summary>
        /// 编辑标准设备
        /// </summary>
        /// <param name="solutionDevice"></param>
        public void EditLabDeviceInfo(DomainModel.TestConfiguration.ConfigurableDevice solutionDevice) {
            try {
                // Only real devices are edited; null devices, devices without a communication
                // instance and virtual devices are ignored.
                if (solutionDevice != null && solutionDevice.CommInstance != null && !solutionDevice.CommInstance.IsVirtualed) {
                    LabDevice labDevice = solutionDevice.LabDeviceInfo;
                    if (labDevice == null) {
                        //用户是当前用户
                        var app = System.Windows.Application.Current as IApp;
                        // A device with no lab record gets a default one: a 12-month
                        // cycle-calibration interval, category "1", the device's name and
                        // manufacturer, and the logged-in user as operator.
                        labDevice = new LabDevice() {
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
                            Operator = app.LoginUser,
                        };
                    }
                    // Opens the edit dialog; its nullable result must be true for the record to be
                    // written back.
                    var labDeviceRecord = new NewLabDeviceViewModelV2(labDevice);
                    labDeviceRecord.IsShowEditRecordButton = true;
                    var isUpdateSolutionDevice =
                        ModuleManager.Instance.ShowView(_uiVisualizer,
                        "Cal2UI_SystemConfiguration_V2NewLabDeviceView",
                        labDeviceRecord,
                        View,
                        MyWindow);
                    // On cancel a newly created default record is never attached, so the device
                    // keeps a null LabDeviceInfo.
                    if (isUpdateSolutionDevice != null && isUpdateSolutionDevice.Value) {
                        // Notifies the pressure technical specification change before the record
                        // is assigned back to the device.
                        labDevice.RaisePressureTechnicalSpecificationPropertyChanged();
                        solutionDevice.LabDeviceInfo = labDevice;
                    }
                }
            } catch (Exception ex) {
                // Any failure while preparing or showing the dialog is passed to the shared
                // exception handler instead of reaching the caller.
                ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }

        #endregion

        #region 1 新增修改删除UUT
        
        public ObservableCollection<CalibrationRecord> CalRecordList {
            get {
                return _CalRecordList;
            }
            set {
                SetPropertyValue(ref _CalRecordList, value, () => CalRecordList);
            }
        }
        
        /// <summary>
        /// 扫描UUT
        /// </summary>
        public virtual void ScanUUT() { }

        #endregion

        #region 2 开始/停止测试

        /// <summary>
        /// 新增UUT
        /// </summary>
        protected virtual void NewUUT() {
            // Goes through the parameterless AddUUT. The base AddUUT(uut) below is empty, so
            // nothing is added unless a derived class overrides it.
            AddUUT();
        }

        protected virtual void BatchNewUUT() {

        }

        protected virtual void AddUUT(DomainModel.UUT uut) {

        }

        public void AddUUT() {
            var uut = new DomainModel.UUT();
            // The new UUT takes its type from the current test configuration before it is handed
            // to the overridable overload.
            uut.CurrentUUTType = TestConfiguration.Configuration.CurrentUUTType;
            AddUUT(uut);
        }


        /// <summary>
        /// 从外购
        /// 先不考虑从测试界面上添加测试
        /// </summary>
        protected void ViewUserUUT() {
            // Asks the user plugin for UUTs of the configured type; a null response skips straight
            // to resequencing.
            var uutResponseMsg = UserPluginHelper.SearchUUT(TestConfiguration.UUTType.UUTTypeID);
            if (uutResponseMsg != null) {
                // Function codes are upper-cased before comparison, so matching is
                // case-insensitive.
                if (uutResponseMsg.FuncCode.ToUpper().Equals("CALIBRATION")
                    || uutResponseMsg.FuncCode.ToUpper().Equals("SAVEUUT_CALIBRATION")) {
                    // SAVEUUT_CALIBRATION always saves the UUTs first; CALIBRATION saves them only
                    // when auto-save is enabled in the plugin profile.
                    if (UserPluginProfile.EnabledAutoSaveUUT || uutResponseMsg.FuncCode.ToUpper().Equals("SAVEUUT_CALIBRATION")) {
                        //数据采集系统保存相关数据
                        SearchUUTHelper.SaveUUT(uutResponseMsg, DomainModel.TestConfiguration.GlobalParam.Instance.LoginUser.NewUserID, false);
                    }
                    foreach (var uut in uutResponseMsg.UUTList) {
                        // Entries that CreateInstance cannot turn into UUT info come back null and
                        // are skipped.
                        var uutInfo = UUTBaseInfo.CreateInstance(uut);
                        if (uutInfo == null) {
                            continue;
                        }
                        var uutTestPanel = CreateUUTTestPanel(uutInfo);
                        // Every imported UUT becomes a new panel appended to the end of the list.
                        UUTTestPanels.Add(uutTestPanel);
                    }
                } else if (uutResponseMsg.FuncCode.ToUpper().Equals("ADDTOCALLIST")) {
                    // ADDTOCALLIST and SAVEUUT only hand the response to the helper; no test
                    // panels are created for them.
                    SearchUUTHelper.AddToCalList(uutResponseMsg, DomainModel.TestConfiguration.GlobalParam.Instance.LoginUser.NewUserID, true);
                } else if (uutResponseMsg.FuncCode.ToUpper().Equals("SAVEUUT")) {
                    //数据采集系统保存相关数据
                    SearchUUTHelper.SaveUUT(uutResponseMsg, DomainModel.TestConfiguration.GlobalParam.Instance.LoginUser.NewUserID, true);
                }
            }
            // Resequencing runs on every path, including a null response and the codes that add no
            // panels.
            SequencingService.SetCollectionSequence(UUTTestPanels);
        }

        protected void OpenBrowser() {
            UserPluginHelper.OpenBrowser();
        }
        
        
        /// <summary>
        /// 生成DAT文件和读DAT文件应该放在底层实现
        /// 在此处只做操作
        /// 文件路径从系统配置中获取
        /// </summary>
        /// <param name="uut"></param>
        /// <returns></returns>
        protected bool SaveToDat(UUTBaseInfo uut) {
            try {
                #region 在系统临时文件夹中保存配置文件
                // The type ID is appended straight to the temp path with no separator, e.g. a base
                // path ending in "\\" plus ID 5 gives "<base>\\5".
                var uutTempFilePath = string.Format("{0}{1}",
                    Cal2FileSystem.Instance.UUTTempConfigPath,
                    uut.UUTType.UUTTypeID);
                if (!Directory.Exists(uutTempFilePath)) {
                    Directory.CreateDirectory(uutTempFilePath);
                }
                var uutBaseFilePath = string.Format("{0}\\UUTBase.dat", uutTempFilePath);
                // FileMode.Create replaces any existing UUTBase.dat, so each save overwrites the
                // previous file for that type.
                using (FileStream uutfs = new FileStream(uutBaseFilePath, FileMode.Create)) {
                    byte[] buffer = uut.BuildInfo();
                    uutfs.Write(buffer, 0, buffer.Length);
                    uutfs.Flush();
                }
                #endregion
            } catch (Exception) {
                // Any directory, file or BuildInfo failure is reduced to a false result and the
                // exception is discarded.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 加载某一条记录
        /// 该记录可能从UI上添加，也可能从左侧无效记录区域拖拉进来
        /// </summary>
        /// <param name="record"></param>
        public virtual UUTTestPanelViewModelBase CreateUUTTestPanel(CalibrationRecord record) {
            // The record is attached before InitializeOtherItemTestData runs, so that step can use
            // the record's data; record must not be null.
            var uutTestPanel = CreateUUTTestPanel(record.UUTInfo);
            uutTestPanel.CalRecord = record;
            uutTestPanel.InitializeOtherItemTestData();
            return uutTestPanel;
        }

        #region 重排

        /// <summary>
        /// 重排UUTTestPanel的序号
        /// </summary>
        public virtual void AutoRenameUUTPanel() {
            // Numbering restarts at 1 on every call; with three panels they get 1, 2 and 3. In
            // station mode the stations' order decides, otherwise the order of UUTTestPanels.
            var temp = 1;
            if (IsSupportStation) {
                foreach (ProcessTestProgramStationViewModel station in TestProgramStations) {
                    DomainModel.UUT uut = station.UUT;
                    // The chained assignment gives the UUT and its station panel the same number
                    // before temp moves on.
                    station.UUTPanel.SequenceNumber = uut.SequenceNumber = temp++;
                }
            } else {
                foreach (UUTTestPanelViewModelBase uutTestPanel in UUTTestPanels) {
                    var uutInfo = uutTestPanel.UUTInfo;
                    uutInfo.SequenceNumber = uutTestPanel.SequenceNumber = temp++;
                }
            }
        }

        #endregion
        /// <summary>
        /// 清空UUT列表
        /// 最好是有提示(提示未曾保存的记录)
        /// </summary>
        private void ClearUUTPanels() {
            // Any answer other than Yes leaves the list and the program status untouched.
            if (ACalMessageBox.ShowQuestion(
                LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SURETOCLEARUUTLIST")) != MessageBoxResult.Yes) {
                return;
            }
            UUTTestPanels.Clear();
            // After clearing, the program returns to NoStartup, which IsCalibratingStatus treats
            // as not calibrating.
            ProgramStatus = TestProgramStatus.NoStartup;
        }

        /// <summary>
        /// 单击向导选择被检设备
        /// </summary>
        private void SelectWizardDUT() {
            IsOpenWizardSelectDUT = true;
        }

        /// <summary>
        /// 编辑信息
        /// </summary>
        /// <param name="selectedUUTPanel"></param>
        private void DoubleEditWizardUUT(object selectedUUTPanel) {
            // Parameters that are not UUT test panels are ignored.
            var vm = selectedUUTPanel as UUTTestPanelViewModelBase;
            if (vm == null) { return; }
            vm.EditUUTInfo();
        }

        #endregion

        #region 3 校准提示tips

        /// <summary>
        /// 显示校准提示tips
        /// </summary>
        private void ShowTips() {
            // Each call flips the tips panel between shown and hidden.
            IsShowCalibrationTips = !IsShowCalibrationTips;
        }

        #endregion

        #region 手动控制

        /// <summary>
        /// 切换手动控制过程检测点温度
        /// </summary>
        private void ShowManualControlProcessPanel() {
            IsShowManualControlProcessPanel = !IsShowManualControlProcessPanel;
        }

        /// <summary>
        /// 执行手动控制过程检测点温度
        /// </summary>
        protected virtual void ExecuteManualControlProcess() {
            // Needs at least one panel and a current setpoint; the first panel flagged
            // IsCalibrating is the one whose UUT drives the source.
            if (UUTTestPanels != null
                && UUTTestPanels.Count > 0
                && CurrentSetPoint != null) {
                var uut = UUTTestPanels.FirstOrDefault(
                    t => (t as ProcessUUTTestPanelViewModelBase).IsCalibrating);
                if (uut != null) {
                    // Sends the manual value in the current setpoint's unit; when no panel is
                    // calibrating nothing is sent.
                    AutoControlSourceOutput(uut.UUTInfo,
                            new CalibrationPointInfo(ManualControlProcessValue, CurrentSetPoint.Unit));
                }
            }
        }

        /// <summary>
        /// 执行手动控制过程检测点温度
        /// </summary>
        protected virtual void ExecuteResetControlProcess() {
            if (UUTTestPanels != null
                && UUTTestPanels.Count > 0
                && CurrentSetPoint != null) {
                var uut = UUTTestPanels.FirstOrDefault(
                    t => (t as ProcessUUTTestPanelViewModelBase).IsCalibrating);
                if (uut != null) {
                    // A reset puts the manual value back to the setpoint, then reuses
                    // ExecuteManualControlProcess, which repeats the same checks before sending.
                    ManualControlProcessValue = CurrentSetPoint.SetPoint;
                    ExecuteManualControlProcess();
                }
            }
        }

        protected void ManualControlTemperatureSmallDown(object obj) {
            // The step handlers only change ManualControlProcessValue, by 0.1 or 1.0 in the
            // setpoint's unit; e.g. 100.0 after two small ups is about 100.2, subject to
            // floating-point rounding.
            ManualControlProcessValue -= 0.1;
        }

        protected void ManualControlTemperatureSmallUp(object obj) {
            ManualControlProcessValue += 0.1;
        }

        protected void ManualControlTemperatureLargeDown(object obj) {
            ManualControlProcessValue -= 1.0;
        }

        protected void ManualControlTemperatureLargeUp(object obj) {
            ManualControlProcessValue += 1.0;
        }
        #endregion

        #region 选择向导/新加入的UUT状态不进行设置

        /// <summary>
        /// 是否是校准状态
        /// </summary>
        /// <returns></returns>
        public bool IsCalibratingStatus() {
            // Reads the backing field directly; Finished, Stopped and NoStartup also clear
            // IsStartCalibration as a side effect, while Stopping and every other status count as
            // calibrating.
            if (_ProgramStatus == TestProgramStatus.Finished
                || _ProgramStatus == TestProgramStatus.Stopped
                || _ProgramStatus == TestProgramStatus.NoStartup) {
                IsStartCalibration = false;
                return false;
            } else return true;
        }

        #endregion

        #region 默认保存方式选项 2012-07-17 P7 评审意见

        //2012-07-17 评审意见7：
        //默认保存方式：【默认只选中原读数保存哪一种选项？】2012-10-19
        void InitDefaultSaveOptions() {
            // Without profile-defined modes the three options are cleared and exactly one is
            // chosen: AsLeft when every panel already has as-found data, otherwise AsFound; an
            // empty panel list counts as all having data and gives AsLeft.
            if (!DomainModel.TestConfiguration.GlobalParam.Instance.SetCalibrationModeInProfile) {
                IsAsFoundSaveOption = IsAsLeftSaveOption = IsAsFoundAsLeftSaveOption = false;
                bool isAllHaveReadDatas = true;
                foreach (var uutTestPanel in UUTTestPanels) {
                    if (uutTestPanel.CalRecord == null
                        || uutTestPanel.CalRecord.AsFoundData == null) {
                        isAllHaveReadDatas = false;
                        break;
                    }
                }
                if (isAllHaveReadDatas) {
                    //只有为校准后记录，选择此选项
                    IsAsLeftSaveOption = true;
                } else {
                    IsAsFoundSaveOption = true;
                }
            } else {
                // With profile-defined modes the profile's choices are copied, and AsFound is
                // forced on when none is selected.
                IsAsFoundSaveOption = CalibrationProfile.IsAsFoundSaveOption;
                IsAsLeftSaveOption = CalibrationProfile.IsAsLeftSaveOption;
                IsAsFoundAsLeftSaveOption = CalibrationProfile.IsAsFoundAsLeftSaveOption;
                if (!IsAsFoundSaveOption && !IsAsLeftSaveOption && !IsAsFoundAsLeftSaveOption) {
                    IsAsFoundSaveOption = true;
                }
                // Choosing AsFound discards existing records so readings start again, except for
                // panels marked as retests.
                if (IsAsFoundSaveOption) {
                    if (!TestConfiguration.UsingTraditionalModel && IsSupportStation) {
                        TestProgramStations.ForEach(station => {
                            // In station mode, which applies only outside the traditional model,
                            // only enabled stations are cleared.
                            if (station.Enabled && !station.UUTPanel.IsRetest) {//如果不是重测则把记录清空
                                station.UUTPanel.CalRecord = null;
                            }
                        });
                    } else {
                        UUTTestPanels.ForEach(viewModel => {
                            if (!viewModel.IsRetest) {
                                if (viewModel.CalRecord?.AsFoundData?.TestResult == CalibrationRecordTestItemStatus.InCalibration) {
                                    // Returning from the lambda skips just this panel, keeping
                                    // records whose as-found result is still InCalibration.
                                    return;
                                }
                                viewModel.CalRecord = null;
                            }//如果不是重测则把记录清空
                        });
                    }
                }
            }
        }

        #endregion
      
        /// <summary>
        /// 获取所用标准设备信息
        /// </summary>
        /// <returns></returns>
        public virtual ObservableCollection<LabDevice> GetUsingReferences()
        {
            // Only referenced devices that have a lab record are included; the rest are left out
            // silently.
            ObservableCollection<LabDevice> result = new ObservableCollection<LabDevice>();
            foreach (ConfigurableDevice item in UsingReferences)
            {
                if (item.LabDeviceInfo != null) result.Add(item.LabDeviceInfo);
            }
            return result;
        }

        public virtual ObservableCollection<MeasurementStandardInfo> GetUsingMeasurementStandars() {
            ObservableCollection<MeasurementStandardInfo> result = new ObservableCollection<MeasurementStandardInfo>();
            // A null ID list yields an empty collection; each ID is looked up, and a standard is
            // kept only if its UUTTypeID string contains the current type ID as a substring.
            if (UsingMeasurementStandards != null) {
                foreach (var item in UsingMeasurementStandards) {
                    var temp = Cal2.DataAccess.DataClass.MeasurementStandarDAO.GetMeasurementStandarInfoByID(item);
                    if (temp != null) {
                        if (temp.UUTTypeID.Contains(TestConfiguration.UUTType.UUTTypeID.ToString())) {
                            result.Add(temp);
                        }
                    }
                }
            }
            return result;
        }

        //增加启动校准前的验证！
        public virtual bool ValidUUTInfo() {
            // Starting calibration needs at least one panel; otherwise a warning is shown and
            // false is returned.
            if (UUTTestPanels == null || UUTTestPanels.Count == 0) {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SELECTUUTBEFORECALIBRATION"));
                return false;
            } else {

                //校准方式应用温度控制和应用板卡控制的情况下 不同的信号类型不能同时检校
                if (IsNeedInitTestPanelChannelProfile) {
                    // When channel profiles must be initialized, every panel must be a
                    // thermocouple or none may be; e.g. two thermocouples and one other signal
                    // type fail with a warning.
                    if (UUTTestPanels.All(t => (t.UUTInfo as Pro_TemperatureGaugeInfoBase).IsTCType)
                        || UUTTestPanels.All(t => (t.UUTInfo as Pro_TemperatureGaugeInfoBase).IsTCType == false)) {
                        //ok
                    } else {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), "不同输入信号类型的被检不能同时检校！");
                        return false;
                    }
                }

                // Reached when there is at least one panel and the signal type check either passed
                // or did not apply.
                return true;
            }
        }

    }
}
