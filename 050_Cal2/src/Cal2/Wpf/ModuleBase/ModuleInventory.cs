/*
 * Defines string constants whose text names the application's modules, views, view models and user
 * controls, grouped by #region into areas such as system profiles, pressure and temperature test
 * programs, data processing, schedules, templates and database tools. The class has no methods and
 * no instance state. Every member except one is a public const string, so its value is copied into
 * referencing code at compile time, and a changed value reaches other assemblies only after they
 * are rebuilt. The exception, MODULE_CLASS_SYSTEMPROFILES_LIST, is a static List built once from
 * eight of the system-profile constants. Values follow several naming forms ("Module_…",
 * "Cal2UI_…", bare names), so a value cannot be derived from its constant's name.
 */
using Cal2.Wpf.CommonResx;
using System.Collections.Generic;

namespace Cal2.Wpf.ModuleBase
{
    /// <summary>
    /// Not a static class and declares no constructor, so the compiler supplies a public
    /// parameterless one; an instance would carry no data, and members are reached as
    /// ModuleInventory.NAME. The #region blocks below only fold text in the editor and have no
    /// effect on the compiled constants.
    /// </summary>
    public class ModuleInventory
    {
        /// <summary>
        /// Top-level module keys use the Module_Class_ prefix followed by an area word, but name
        /// and value match only loosely: MODULE_CLASS_CERTIFICATECENTER holds
        /// Module_Class_CalCertificates. Callers should reference the constant rather than retype
        /// its text.
        /// </summary>
        public const string MODULE_CLASS_HOME = "Module_Class_Home";
        public const string MODULE_CLASS_TESTCENTER = "Module_Class_TestCenter";
        public const string MODULE_CLASS_DATACENTER = "Module_Class_DataCenter";

        /// <summary>
        /// 证书中心
        /// </summary>
        public const string MODULE_CLASS_CERTIFICATECENTER = "Module_Class_CalCertificates";
        /// <summary>
        /// 不确定度
        /// </summary>
        public const string MODULE_CLASS_UNCERTAINTY = "Module_Class_Uncertainty";
        /// <summary>
        /// 标准器具
        /// </summary>
        public const string MODULE_CLASS_INSTRUMENTS = "Module_Class_Instruments";

        /// <summary>
        /// 受检设备
        /// </summary>
        public const string MODULE_CLASS_INSTRUMENTS_UUT = "Module_UUT";
        /// <summary>
        /// 受检设备
        /// </summary>
        public const string MODULE_CLASS_INSTRUMENTS_ONLY_UUT = "Module_ONLY_UUT";
        /// <summary>
        /// 我的授检队列
        /// </summary>
        public const string MODULE_MYUUTTESTQUEUE = "MODULE_MYUUTTESTQUEUE";

        /// <summary>
        /// 受检设备预约
        /// </summary>
        public const string MODULE_CLASS_INSTRUMENTS_UUTSCHEDULE = "Module_UUTSchedule";
        /// <summary>
        /// 受检设备提醒任务
        /// </summary>
        public const string MODULE_CLASS_INSTRUMENTS_UUTREMINDER = "Module_UUTReminder";
        /// <summary>
        /// 受检设备客户
        /// </summary>
        public const string MODULE_CLASS_INSTRUMENT_CUSTOMER = "Module_Customer";
        /// <summary>
        /// 受检设备型号管理
        /// </summary>
        public const string MODULE_CLASS_INSTRUMENT_DUTMODELMANAGEMENT = "Module_DutModelManagement";

        /// <summary>
        /// 系统配置
        /// </summary>
        public const string MODULE_CLASS_SYSTEMPROFILES = "Module_Class_SystemProfiles";
        /// <summary>
        /// 系统配置--系统设备
        /// </summary>
        public const string MODULE_CLASS_SYSTEMPROFILES_SYSTEMDEVICE = "Module_SystemProfiles_SystemDevice";
        /// <summary>
        /// 系统配置--被检设备模板
        /// </summary>
        public const string MODULE_CLASS_SYSTEMPROFILES_UUTPROFILES = "Module_SystemProfiles_UUTProfiles";
        /// <summary>
        /// 系统配置--检定规程
        /// </summary>
        public const string MODULE_CLASS_SYSTEMPROFILES_INDUSTRYNORMS = "Module_SystemProfiles_IndustryNorms_Definitions";

        /// <summary>
        /// 系统配置--测试流程
        /// </summary>
        public const string MODULE_CLASS_SYSTEMPROFILES_TESTPROGRAMDEFINITIONS = "Module_SystemProfiles_TestProgramDefinitions";

        /// <summary>
        /// 系统配置--数据处理流程
        /// </summary>
        public const string MODULE_CLASS_SYSTEMPROFILES_DATAPROCESSORDEFINITIONS = "Module_SystemProfiles_DataProcessorDefinitions";
        /// <summary>
        /// 系统配置--试验方案
        /// </summary>
        public const string MODULE_CLASS_SYSTEMPROFILES_TESTSOLUTION = "Module_SystemProfiles_TestSolution";

        /// <summary>
        /// 系统配置--不确定度模板
        /// </summary>
        public const string MODULE_CLASS_SYSTEMPROFILES_UNCERTAINTYMODEL = "Module_SystemProfiles_UncertaintyModel";

        /// <summary>
        /// 系统配置--不确定度-计算组件
        /// </summary>


        public const string MODULE_CLASS_SYSTEMPROFILES_UNCERTAINTYCOMPONENT = "Module_SystemProfiles_UncertaintyComponent";
        /// <summary>
        /// Shared, mutable list holding the eight system-profile child keys declared above, in
        /// declaration order; the parent MODULE_CLASS_SYSTEMPROFILES is not in it. It is static and
        /// not readonly, so one list is created when the type is first initialised and every caller
        /// sees that same object; adding or removing an entry changes it for all.
        /// List&lt;string&gt;.Contains uses ordinal, case-sensitive equality, so
        /// "module_systemprofiles_testsolution" would not match. A new system-profile key belongs
        /// to this group only if it is also added here.
        /// </summary>
        public static List<string> MODULE_CLASS_SYSTEMPROFILES_LIST = new List<string>()
        {
            MODULE_CLASS_SYSTEMPROFILES_SYSTEMDEVICE,
            MODULE_CLASS_SYSTEMPROFILES_UUTPROFILES,
            MODULE_CLASS_SYSTEMPROFILES_INDUSTRYNORMS,
            MODULE_CLASS_SYSTEMPROFILES_TESTPROGRAMDEFINITIONS,
            MODULE_CLASS_SYSTEMPROFILES_DATAPROCESSORDEFINITIONS,
            MODULE_CLASS_SYSTEMPROFILES_TESTSOLUTION,
            MODULE_CLASS_SYSTEMPROFILES_UNCERTAINTYMODEL,
            MODULE_CLASS_SYSTEMPROFILES_UNCERTAINTYCOMPONENT
        };

        /// <summary>
        /// 实验室管理
        /// </summary>
        public const string MODULE_CLASS_LABMANAGEMENT = "Module_Class_LabManagement";

        /// <summary>
        /// 实验室管理-实验室信息
        /// </summary>
        public const string MODULE_CLASS_LABMANAGEMENT_CALIBRATIONLABORATORY = "Module_CalibrationLaboratory";
        /// <summary>
        /// 实验室管理-实验室设备
        /// </summary>
        public const string MODULE_CLASS_LABMANAGEMENT_LABDEVICE = "MODULE_LABPROFILES_LABDEVICE";

        /// <summary>
        /// 实验室管理-标准器具模型
        /// </summary>
        public const string MODULE_CLASS_LABMANAGEMENT_LABSOLUTIONS = "MODULE_LABPROFILES_LABSOLUTIONS";
        /// <summary>
        /// 实验室管理-检校校准
        /// </summary>
        public const string MODULE_CLASS_LABMANAGEMENT_REFERENCESCHEDULE = "Module_ReferenceSchedule";

        /// <summary>
        /// 实验室管理-设备提醒任务
        /// </summary>
        public const string MODULE_CLASS_LABMANAGEMENT_LABDEVICEREMINDER = "Module_LabDeviceReminder";
        /// <summary>
        /// 实验室管理-设备分类
        /// </summary>
        public const string MODULE_CLASS_LABMANAGEMENT_INSTRUMENTMANAGECATEGORIES = "Module_InstrumentManageCategories";
        /// <summary>
        /// 实验室管理-环境测试设备
        /// </summary>
        public const string MODULE_CLASS_LABMANAGEMENT_ENVIRONMENTDEVICE = "Module_EnvironmentDevice";

        /// <summary>
        /// 系统设置
        /// </summary>
        public const string MODULE_CLASS_SETTINGS = "Module_Class_Settings";
        /// <summary>
        /// 系统设置--系统
        /// </summary>
        public const string MODULE_CLASS_SETTINGS_SYSTEM = "Module_Settings_System";
        /// <summary>
        /// 系统设置--通讯
        /// </summary>
        public const string MODULE_CLASS_SETTINGS_COMMUNICATION = "Module_Settings_Communication";
        /// <summary>
        /// 系统设置--校准
        /// </summary>
        public const string MODULE_CLASS_SETTINGS_CALIBRATION = "Module_Settings_Calibration";

        /// <summary>
        /// 系统设置--达人代码
        /// </summary>
        public const string MODULE_CLASS_SETTINGS_DBCODE = "Module_Settings_DBCode";

        /// <summary>
        /// 系统配置--证书自定义模板
        /// </summary>
        public const string MODULE_CLASS_SETTINGS_CERTIFICATETEMPLATE = "Module_CustomCertTemplate";

        /// <summary>
        /// 系统设置--证书，记录流水号
        /// </summary>
        public const string MODULE_CLASS_SETTINGS_SERIALNUMBER = "Module_Settings_SerialNumber";

        /// <summary>
        /// 系统设置--重命名字段
        /// </summary>
        public const string MODULE_CLASS_SETTINGS_RENAMEFIELDS = "Module_Settings_RenameFields";

        /// <summary>
        /// 系统
        /// </summary>
        public const string MODULE_CLASS_SYSTEM = "Module_Class_System";
        /// <summary>
        /// 系统--人员管理
        /// </summary>
        public const string MODULE_CLASS_SYSTEM_USERS = "Module_System_Users";
        /// <summary>
        /// 系统--我的信息
        /// </summary>
        public const string MODULE_CLASS_SYSTEM_MYINFORMATION = "Module_System_MyInformation";

        /// <summary>
        /// 我的任务
        /// </summary>
        public const string MODULE_MYTASKS_PENDINGUPLOADCALREOCRD = "MODULE_MYTASKS_PENDINGUPLOADCALREOCRD";
        /// <summary>
        /// Value repeats the constant name exactly, as the upload-record key above does, unlike
        /// most module keys, whose values use mixed-case Module_ text.
        /// </summary>
        public const string MODULE_MYTASKS_PENDINGUPLOADCERTIFICATE = "MODULE_MYTASKS_PENDINGUPLOADCERTIFICATE";

        #region 不确定度相关
        /// <summary>
        /// 不确定度校准数据
        /// </summary>
        public const string MODULE_UNCERTAINTY_DATA = "Module_Uncertainty_Data";

        /// <summary>
        /// Part of the Module_Uncertainty_ family. It is a different value from
        /// MODULE_CLASS_SYSTEMPROFILES_UNCERTAINTYMODEL (Module_SystemProfiles_UncertaintyModel),
        /// so the two keys never compare equal even though both names mention an uncertainty model.
        /// </summary>
        public const string MODULE_UNCERTAINTY_MODEL = "Module_Uncertainty_Model";

        /// <summary>
        /// Likewise distinct from MODULE_CLASS_SYSTEMPROFILES_UNCERTAINTYCOMPONENT, which holds
        /// Module_SystemProfiles_UncertaintyComponent and is the one listed in
        /// MODULE_CLASS_SYSTEMPROFILES_LIST.
        /// </summary>
        public const string MODULE_UNCERTAINTY_COMPONENT = "Module_Uncertainty_Component";

        /// <summary>
        /// Configuration key of the uncertainty family; there is no system-profile counterpart for
        /// it in this class.
        /// </summary>
        public const string MODULE_UNCERTAINTY_CONFIGURATION = "Module_Uncertainty_Configuration";
        #endregion

        #region 界面弹窗                                  
        #region 压力检定Quickstep

        //压力校准模式选择
        public const string PRESSURE_TESTPROGRAM_STATION_MODE_CONFIG_VIEW = "Cal2UI_PressureTestProgram_PressureStationModeConfigView";

        /// <summary>
        /// Retest-item configuration key in the same Cal2UI_PressureTestProgram_ family as the
        /// station-mode key above. The prefix is part of the value and must be kept when matching.
        /// </summary>
        public const string PRESSURE_TESTPROGRAM_RETEST_ITEM_CONFIG_VIEW = "Cal2UI_PressureTestProgram_ReTestItemConfigView";

        //数字表testprogram
        public const string DIALGAUGE_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_DialPressureGaugeTestProgramView";
        //数字表testprogram-station
        public const string DIALGAUGE_TESTPROGRAM_STATION_VIEW = "Cal2UI_PressureTestProgram_DialPressureGaugeTestProgramStationView";

        //数字表testprogram(ISO17025)
        public const string ISO17025_DIALGAUGE_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_ISO17025_DialPressureGaugeTestProgramView";
        //数字表testprogram-station(ISO17025)
        public const string ISO17025_DIALGAUGE_TESTPROGRAM_STATION_VIEW = "Cal2UI_PressureTestProgram_ISO17025_DialPressureGaugeTestProgramStationView";


        //机电式数字压力表 testprogram
        public const string ELECTRICDIALGAUGE_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_ElectricContactPressureGaugeTestProgramView";
        //机电式数字压力表 testprogram(ISO17025)
        public const string ISO17025_ELECTRICDIALGAUGE_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_ISO17025_ElectricContactPressureGaugeTestProgramView";


        //精密压力表testprogram
        public const string PRECISEGAUGE_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_PrecisePressureGaugeTestProgramView";
        //精密压力表testprogram-station
        public const string PRECISEGAUGE_TESTPROGRAM_STATION_VIEW = "Cal2UI_PressureTestProgram_PrecisePressureGaugeTestProgramStationView";

        /// <summary>
        /// Shares the Cal2UI_PressureTestProgram_ prefix and the TestProgramView ending with the
        /// gauge keys around it; the value keeps the mixed-case spelling of the constant name.
        /// </summary>
        public const string DebugLanlatro_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_DebugLanlatroTestProgramView";

        //数字压力表testprogram
        public const string DIGITALGAUGE_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_DigitalPressureGaugeTestProgramView";

        /// <summary>
        /// DUT communication setup for the digital gauge. The digital barometer has a parallel
        /// value further down that differs only in the device word (DigitalBarometer in place of
        /// DigitalPressureGauge).
        /// </summary>
        public const string DIGITALGAUGE_TESTPROGRAM_DUT_COMMUNICATION_CONFIG_VIEW = "Cal2UI_PressureTestProgram_DigitalPressureGaugeDUTCommunicationConfigView";

        // 数字压力表testprogram-station
        public const string DIGITALGAUGE_TESTPROGRAM_STATION_VIEW = "Cal2UI_PressureTestProgram_DigitalPressureGaugeTestProgramStationView";

        //数字压力表testprogram JJG875.2019
        public const string JJG8752019_DIGITALGAUGE_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_JJG875_2019_DigitalPressureGauge";

        //数字压力表testprogram(ISO17025)
        public const string ISO17025_DIGITALGAUGE_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_ISO17025_DigitalPressureGaugeTestProgramView";
        //数字压力表testprogram-station(ISO17025)
        public const string ISO17025_DIGITALGAUGE_TESTPROGRAM_STATION_VIEW = "Cal2UI_PressureTestProgram_ISO17025_DigitalPressureGaugeTestProgramStationView";

        //压力变送器testprogram
        public const string PRESSURETRANSMITTER_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_PressureTransmitterTestProgramView";

        //压力变送器testprogram 2019
        public const string PRESSURETRANSMITTER_TESTPROGRAM2019_VIEW = "Cal2UI_PressureTestProgram_PressureTransmitterTestProgram2019View";

        //新压力变送器 station
        public const string PRESSURETRANSMITTER_TESTPROGRAM_STATION_VIEW = "Cal2UI_PressureTestProgram_PressureTransmitterTestProgramStationView";
        //压力变送器testprogram(ISO17025)
        public const string ISO17025_PRESSURETRANSMITTER_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_ISO17025_PressureTransmitterTestProgramView";
        //压力变送器testprogram-station(ISO17025)
        public const string ISO17025_PRESSURETRANSMITTER_TESTPROGRAM_STATION_VIEW = "Cal2UI_PressureTestProgram_ISO17025_PressureTransmitterTestProgramStationView";

        //压力开关testprogram
        public const string PRESSURESWITCH_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_PressureSwitchTestProgramView";

        //压力传感器testprogram
        public const string PRESSURESENSOR_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_PressureSensorTestProgramView";
        //压力传感器testprogram(ISO17025)
        public const string ISO17025_PRESSURESENSOR_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_ISO17025_PressureSensorTestProgramView";

        //压力控制器testprogram
        public const string PRESSURECONTROLLER_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_PressureControllerTestProgramView";

        //血压计testprogram
        public const string SPHYGMOMANOMETER_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_SphygmomanometerTestProgramView";

        //压力调节器testprogram
        public const string PRESSUREREGULATOR_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_PressureRegulatorTestProgramView";
        /// <summary>
        /// Only a station form exists for the regulator-with-flowmeter variant, and the plain
        /// regulator key above has no station counterpart, so these two are separate values rather
        /// than a base/station pair.
        /// </summary>
        public const string PRESSUREREGULATORWITHFLOWMETER_TESTPROGRAM_STATION_VIEW = "Cal2UI_PressureTestProgram_PressureRegulatorWithFlowmeterTestProgramStationView";
        //机车压力表
        public const string LOCOMOTIVEGAUGE_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_LocomotivePressureGaugeTestProgramView";
        /// <summary>
        /// Station counterpart of the locomotive gauge key: the value is the non-station value with
        /// TestProgramView changed to TestProgramStationView. The dial, precise and digital gauge
        /// pairs above follow the same rule.
        /// </summary>
        public const string LOCOMOTIVEGAUGE_TESTPROGRAM_STATION_VIEW = "Cal2UI_PressureTestProgram_LocomotivePressureGaugeTestProgramStationView";

        //原来exe中压力开关getpoint和adjust测试项的逻辑与以前一样
        //新增GetPoint逻辑module
        //压力开关testprogram(ISO17025)压力开关--无动作测试、开关量设定值、返回差、重复性
        public const string ISO17025_PRESSURESWITCH_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_ISO17025_PressureSwitchTestProgramView";



        /// <summary>
        /// Aneroid barometer test program; the variant on the next constant inserts 2024 before
        /// View, so both exist as distinct values.
        /// </summary>
        public const string ANEROID_BAROMETER_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_AneroidBarometerTestProgramView";

        /// <summary>
        /// Nothing in this class maps the 2024 key to the earlier one, so code that picks between
        /// them must name the constant it wants.
        /// </summary>
        public const string ANEROID_BAROMETER_TESTPROGRAM_2024VIEW = "Cal2UI_PressureTestProgram_AneroidBarometerTestProgram2024View";

        /// <summary>
        /// Environmental-information confirmation step for the aneroid barometer, kept separate
        /// from both aneroid test-program keys above.
        /// </summary>
        public const string ANEROID_BAROMETER_CONFIRM_ENVIRONMENTAL_INFORMATION_VIEW = "Cal2UI_PressureTestProgram_AneroidBarometerConfirmEnvironmentalInformationView";

        /// <summary>
        /// Digital barometer test program. Its station form,
        /// DIGITAL_BAROMETER_TESTPROGRAMSTATION_VIEW, follows the TestProgramView to
        /// TestProgramStationView rule even though that constant name has no underscore before
        /// STATION.
        /// </summary>
        public const string DIGITAL_BAROMETER_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_DigitalBarometerTestProgramView";

        //数字气压计testprogram-station
        public const string DIGITAL_BAROMETER_TESTPROGRAMSTATION_VIEW = "Cal2UI_PressureTestProgram_DigitalBarometerTestProgramStationView";

        /// <summary>
        /// Barometer twin of DIGITALGAUGE_TESTPROGRAM_DUT_COMMUNICATION_CONFIG_VIEW; both values
        /// end in DUTCommunicationConfigView.
        /// </summary>
        public const string DIGITAL_BAROMETER_TESTPROGRAM_DUT_COMMUNICATION_CONFIG_VIEW = "Cal2UI_PressureTestProgram_DigitalBarometerDUTCommunicationConfigView";

        /// <summary>
        /// Unlike most test-program values, this one has no View ending, while its station
        /// counterpart ends in StationView. The station value therefore cannot be produced by
        /// appending text to this one.
        /// </summary>
        public const string ATMOSPHERIC_PRESSURE_SENSOR_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_AtmosphericPressureSensor";

        //大气压力传感器testprogram-station
        public const string ATMOSPHERIC_PRESSURE_SENSOR_TESTPROGRAM_STATION_VIEW = "Cal2UI_PressureTestProgram_AtmosphericPressureSensorStationView";
        /// <summary>
        /// Also has no View ending. Values in this family are not uniform, so code must not build
        /// or parse them by suffix.
        /// </summary>
        public const string PRESSURE_SCANNER_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_PressureScanner";

        /// <summary>
        /// Test-configuration key within the pressure test-program family, not tied to one device
        /// kind in its value.
        /// </summary>
        public const string PRESSURETESTPROGRAM_TESTCONFIGURATION_VIEW = "Cal2UI_PressureTestProgram_TestConfigurationView";


        //血压模拟器testProgramStaiton
        public const string BLOODPRESSURESIMULATOR_TESTPROGRAM_STATION_VIEW = "Cal2UI_PressureTestProgram_BloodPressureSimulatorTestProgramStationView";

        //测试条件界面
        public const string PRESSURETESTPROGRAM_USECONDITION_VIEW = "Cal2UI_PressureTestProgram_UseConditionView";

        //新批量UUT
        public const string PRESSURETESTPROGRAM_NEWBATCHUUT_VIEW = "Cal2UI_UUT_NewBatchUUT";

        /// <summary>
        /// Uses the Cal2UI_UUT_ prefix with an all-capitals tail (COPYVIEW). String comparison is
        /// exact, so the case must be kept.
        /// </summary>
        public const string UUT_COPY_VIEW = "Cal2UI_UUT_COPYVIEW";

        /// <summary>
        /// This value has no underscore after Cal2UI, unlike UUT_SEARCH_VIEW
        /// (Cal2UI_TestProgram_UUTSearchView); the two keys are different strings.
        /// </summary>
        public const string PRESSURETESTPROGRAM_SEARCHUUT_VIEW = "Cal2UITestConfigurationUUTSearchView";

        /// <summary>
        /// Barcode-print key for the test queue. From here to the transmitter card key, the values
        /// drop the underscore after Cal2UI.
        /// </summary>
        public const string PRESSURETESTPROGRAM_MYUUTTESTPRINTBARCODE_VIEW = "Cal2UIUUTTestPrintBarCodeView";
        /// <summary>
        /// The card-edit keys for six device kinds share one shape: Cal2UI, the device name, then
        /// the fixed ending CardEidtView. Only the device name differs between them.
        /// </summary>
        public const string PRESSURETESTPROGRAM_DIALEDITCARD_VIEW = "Cal2UIDialPressureGaugeCardEidtView";
        public const string PRESSURETESTPROGRAM_DIGITALEDITCARD_VIEW = "Cal2UIDigitalPressureGaugeCardEidtView";
        public const string PRESSURETESTPROGRAM_ELECTRICCONTECTEDITCARD_VIEW = "Cal2UIElectricContactPressureGaugeCardEidtView";
        public const string PRESSURETESTPROGRAM_PRECISIONEDITCARD_VIEW = "Cal2UIPrecisionPressureGaugeCardEidtView";
        public const string PRESSURETESTPROGRAM_PRESSURESWITCHEDITCARD_VIEW = "Cal2UIPressureSwitchCardEidtView";
        public const string PRESSURETESTPROGRAM_TRANSMITTEREDITCARD_VIEW = "Cal2UIPressureTransmitterCardEidtView";

        /// <summary>
        /// Pressure profile key; the next constant adds RefStable before View for the
        /// reference-stability variant.
        /// </summary>
        public const string PRESSURETESTPROGRAM_PROFILE_VIEW = "Cal2UIPressureProfileView";

        /// <summary>
        /// Same Cal2UIPressureProfile stem as the key above; the stable-condition config key that
        /// follows extends the stem again.
        /// </summary>
        public const string PRESSURETESTPROGRAM_PROFILE_REFSTABLE_VIEW = "Cal2UIPressureProfileRefStableView";


        /////稳定条件
        public const string PRESSURETESTPROGRAM_PROFILE_STABLECONDITIONCONFIG_VIEW = "Cal2UIPressureProfileStableConditionConfigView";

        //PressureController
        public const string PRESSURETESTPROGRAM_PRESSURECONTROLLER_PROFILE_VIEW = "Cal2UIPressureControllerProfileView";
        /// <summary>
        /// The pressure controller profile and control-test stability keys use the
        /// Cal2UIPressureController… form. The controller setting key on the next line switches to
        /// the Cal2UI_TestProgram_ prefix.
        /// </summary>
        public const string PRESSURETESTPROGRAM_PRESSURECONTROLLER_CONTROLTESTITEMSTABLECONFIG_VIEW = "Cal2UIPressureControllerControlTestItemStableConfigView";
        /// <summary>
        /// Its value ends in SettingView under Cal2UI_TestProgram_, so it does not share a stem
        /// with the two controller keys above it.
        /// </summary>
        public const string PRESSURETESTPROGRAM_PRESSURECONTROLLERSETTING_VIEW = "Cal2UI_TestProgram_PressureControllerSettingView";

        /// <summary>
        /// Change-rate range editor for the switch no-action item. It sits under
        /// Cal2UI_TestProgram_ although the constant name starts with PRESSURETESTPROGRAM.
        /// </summary>
        public const string PRESSURETESTPROGRAM_MODIFYCHANGERATERANGE_VIEW = "Cal2UI_TestProgram_SwitchNoActionModifyChangeRateRangeView";

        /// <summary>
        /// Multiplex switch calibration setting, also under Cal2UI_TestProgram_. It is distinct
        /// from the multiplex channel-setting keys later in this class, which have no prefix.
        /// </summary>
        public const string PRESSURETESTPROGRAM_PRESSUREMULTIPLEXSWITCHCALIBRATIONSETTING_VIEW = "Cal2UI_TestProgram_PressureMultiplexSwitchCalibrationSettingView";
        /// <summary>
        /// Search-point profile key; like the card-edit keys, its value has no underscore after
        /// Cal2UI.
        /// </summary>
        public const string PRESSURETESTPROGRAM_SEARCHPOINTPROFILE_VIEW = "Cal2UISearchPointProfileView";

        /// <summary>
        /// Pending-UUT retrieval key under Cal2UI_TestProgram_.
        /// </summary>
        public const string PRESSURETESTPROGRAM_GETPENDING_VIEW = "Cal2UI_TestProgram_GetPendingUUTView";


        /// <summary>
        /// Test-queue view key. Its value is different from the MODULE_MYUUTTESTQUEUE module key,
        /// so the queue module and this view are identified by separate strings.
        /// </summary>
        public const string PRESSURETESTPROGRAM_MYUUTTESTQUEUE_VIEW = "Cal2UI_TestProgram_UUTTestQueueView";

        /// <summary>
        /// Add-to-queue key, sharing the Cal2UI_TestProgram_ prefix with the queue key above.
        /// </summary>
        public const string PRESSURETESTPROGRAM_ADDUUTTESTQUEUE_VIEW = "Cal2UI_TestProgram_AddUUTTestQueueView";


        //选择测试位界面
        public const string PRESSURETESTPROGRAM_STATIONSELECTIONDUT_VIEW = "Cal2UI_TestProgram_StationSelectionDUTView";
        /// <summary>
        /// Select-from-list companion to the station selection key on the previous constant; both
        /// end in View under Cal2UI_TestProgram_.
        /// </summary>
        public const string PRESSURETESTPROGRAM_SELECTUUTFROMUUTLIST_VIEW = "Cal2UI_TestProgram_SelectUUTFromUUTListView";


        //UUTSearchInfoView
        public const string UUT_SEARCH_VIEW = "Cal2UI_TestProgram_UUTSearchView";
        //数字压力表搜索 testprogram
        public const string PRESSURETESTPROGRAM_SCANDIGITALGAUGE_VIEW = "Cal2UI_TestProgram_ScanDigitalPressureGaugeView";

        //数字表校准参数设置
        public const string PRESSURETESTPROGRAM_DIGITALPRESSUREGAUGEADJUSTMENTCONFIG_VIEW = "Cal2UI_TestProgram_DigitalPressureGaugeAdjustmentConfigView";

        // 数字表大气压修正
        public const string PRESSURETESTPROGRAM_DIGITALPRESSUREGAUGEEDITATMINFO_VIEW = "Cal2UI_TestProgram_EditDigitalPressureGaugeAtmInfoView";

        //43/45压力变送器搜索
        public const string PRESSURETESTPROGRAM_SCANPRESSURETRANSMITTER_VIEW = "Cal2UI_TestProgram_ScanPressureTransmitterView";
        //432搜索
        public const string PRESSURETESTPROGRAM_SCAN_PCONTROLLER_VIEW = "Cal2UI_TestProgram_ScanPressureControllerView";
        //SELVENO790A搜索
        public const string PRESSURETESTPROGRAM_SCANPRESSURESENSOR_VIEW = "Cal2UI_TestProgram_ScanPressureSensorView";

        //数字表搜索 testpro
        public const string PRESSURETESTPROGRAM_SCANDIGITALBAROMETER_VIEW = "Cal2UI_TestProgram_ScanDigitalBarometerView";

        //数字气压计校准参数设置
        public const string PRESSURETESTPROGRAM_DIGITALBAROMETERADJUSTMENTCONFIG_VIEW = "Cal2UI_TestProgram_DigitalBarometerAdjustmentConfigView";

        /// <summary>
        /// The pressure scanner keys from here through the adjustment-data write key share the
        /// Cal2UI_TestProgram_PressureScanner prefix. They cover communication parameters, device
        /// connection, adapter settings, the calibration valve and adjustment-data writing.
        /// </summary>
        public const string PRESSURETESTPROGRAM_PRESSURESCANNERCOMMPARMSETTING_VIEW = "Cal2UI_TestProgram_PressureScannerCommParamSettingView";

        /// <summary>
        /// Connection step in the pressure scanner group; its value ends ConnectDeviceView.
        /// </summary>
        public const string PRESSURETESTPROGRAM_PRESSURESCANNERCONNECTDEVICE_VIEW = "Cal2UI_TestProgram_PressureScannerConnectDeviceView";

        /// <summary>
        /// Adapter settings in the same group; the value ends AdapterSettingsView.
        /// </summary>
        public const string PRESSURETESTPROGRAM_PRESSURESCANNERADAPTERSETTINGS_VIEW = "Cal2UI_TestProgram_PressureScannerAdapterSettingsView";

        /// <summary>
        /// Calibration valve key of the group; the adjustment-data write key on the next line
        /// closes the group.
        /// </summary>
        public const string PRESSURETESTPROGRAM_PRESSURESCANNERCALVALVEAPP_VIEW = "Cal2UI_TestProgram_PressureScannerCalValveAppView";
        public const string PRESSURETESTPROGRAM_PRESSURESCANNERADJUSTMENTDATAWRITE_VIEW = "Cal2UI_TestProgram_PressureScannerAdjustmentDataWriteView";

        /// <summary>
        /// Automatic adjustment key. Its value names no device, unlike the scanner keys above it.
        /// </summary>
        public const string PRESSURETESTPROGRAM_AUTOADJUSTMENT_VIEW = "Cal2UI_TestProgram_AutoAdjustmentView";

        //标准器具自动搜索
        public const string SCAN_REFERENCE_VIEW = "Cal2UI_LabDevice_ScanReferenceView";

        //搜索USB设备
        public const string SCAN_USBDEVICE_VIEW = "Cal2UI_ScanUSBDeviceView";

        //搜索蓝牙设备
        public const string SCAN_BLEDEVICE_VIEW = "Cal2UI_ScanBLEDeviceView";
        //搜索GPIB设备
        public const string SCAN_GPIBDEVICE_VIEW = "Cal2UI_ScanGPIBDeviceView";

        //蓝牙配对、连接
        public const string BLUETOOTH_CONNECT_VIEW = "Cal2UI_BlueToothConnectView";

        //级联设备通讯配置界面
        public const string CASCADE_DEVICE_COMM_CONFIG_VIEW = "Cal2UI_CascadeDeviceCommConfigView";

        //被检信息设置
        public const string PRESSURE_STATION_INFO_SETTING_VIEW = "Cal2UI_PressureStationInfoSettingView";
        /// <summary>
        /// Barcode preview for a pressure station. The value ends in Preview rather than View,
        /// unlike the station info setting key before it.
        /// </summary>
        public const string PRESSURE_STATION_BARCODE_PREVIEW = "Cal2UI_PressureStationBarcodePreview";

        /// <summary>
        /// Pressure scanner channel setting and the group configuration on the next constant use
        /// the shorter Cal2UI_PressureScanner… form, with no TestProgram segment.
        /// </summary>
        public const string PRESSURE_SCANNER_CHANNEL_SETTING_VIEW = "Cal2UI_PressureScannerChannelSettingView";

        /// <summary>
        /// Group configuration in the shorter scanner form; the value ends GroupConfigView.
        /// </summary>
        public const string PRESSURE_SCANNER_GROUP_CONFIG_VIEW = "Cal2UI_PressureScannerGroupConfigView";

        //P24影像识别设备参数设置
        public const string P24_IMAGE_RECOGNIZER_COMM_CONFIG_VIEW = "Cal2UI_P24ImageRecognizerCommConfigView";
        /// <summary>
        /// Temperature recognizer communication setup, parallel to the image recognizer key above.
        /// Both values end in CommConfigView.
        /// </summary>
        public const string TEMPERATURE_RECOGNIZER_COMM_CONFIG_VIEW = "Cal2UI_TemperatureRecognizerCommConfigView";
        // 选择供电方式MessageView
        public const string POWER_SUPPLY_SELECTION_VIEW = "Cal2UI_PowerSupplySelectionView";

        //选择标准器采集方式
        public const string STD_COLLECTIONMODE_SELECTION_VIEW = "Cal2UI_STDCollectionModeSelectionView";

        /// <summary>
        /// Temperature transmitter scan key. The process transmitter key on the next constant
        /// differs by the Pro_ segment in its value.
        /// </summary>
        public const string SCAN_TEMPERATURE_TRANSMITTER_VIEW = "Cal2UI_Scan_TemperatureTransmitterView";

        /// <summary>
        /// Process variant of the scan key above, with Pro_ inserted after Cal2UI_Scan_.
        /// </summary>
        public const string SCAN_PROCESS_TRANSMITTER_VIEW = "Cal2UI_Scan_Pro_TemperatureTransmitterView";

        //搜索一拖多设备
        public const string SCAN_TDAPDEVICE_VIEW = "Cal2UI_Scan_TDAPDeviceView";
        //搜索温度一拖多设备
        public const string SCAN_TEMPERATURE_TDAPDEVICE_VIEW = "Cal2UI_Scan_TemperatureTDAPDeviceView";
        #region 试验方案相关内容

        //选择试验方案类型界面
        public const string SELECT_TESTSOLUTIONTYPE_VIEW = "Cal2UI_TestSolutions_SelectTestSolutionTypeView";

        //切换试验方案界面
        public const string PRESSURETESTPROGRAM_VERIFYTESTSOLUTION_VIEW = "Cal2UI_TestSolutions_VerifyTestSolutionView";

        //确认联机设备；返回空确认联机框；返回False确认模式框
        public const string CONFIRM_DEVICECOMM_VIEW = "Cal2UI_Confirm_DeviceComm_VIEW";




        /// <summary>
        /// Test-solution subscription key under Cal2UI_SystemProfiles_, although the constant name
        /// starts with PRESSURETESTPROGRAM.
        /// </summary>
        public const string PRESSURETESTPROGRAM_SUBSCRIPTION_VIEW = "Cal2UI_SystemProfiles_TestSolutionSubScriptionView";


        /// <summary>
        /// Test-solution browser key; the value has no View ending.
        /// </summary>
        public const string PRESSURETESTPROGRAM_MYTESTSOLUTIONBROWSER_VIEW = "Cal2UI_SystemProfiles_MyTestSolutionBrowser";

        /// <summary>
        /// The value names a lab-device browser under Cal2UI_Modules_LabDevices_, not a pressure
        /// test-program view, so the constant name and its text point to different areas.
        /// </summary>
        public const string PRESSURETESTPROGRAM_BROWSER_VIEW = "Cal2UI_Modules_LabDevices_LabDeviceBrowserView";

        //接口设备设置
        public const string INTERFACE_DEVICE_CONFIG_VIEW = "Cal2UI_InterfaceDeviceConfigView";

        //环境监测信息折线图
        public const string SHOW_ENVIRONMENT_INFO_CHART_VIEW = "Cal2UI_Modules_ShowEnvironmentInfoChartView";

        /// <summary>
        /// The test-solution lab-device key and its group variant on the next line share the
        /// Cal2UI_SystemConfiguration_TesSolutionLabDevice stem; the group value adds _Group_
        /// before View.
        /// </summary>
        public const string PRESSURETESTPROGRAM_TESTSOLUTIONLABDEVICE_VIEW = "Cal2UI_SystemConfiguration_TesSolutionLabDeviceView";
        public const string PRESSURETESTPROGRAM_TESTSOLUTIONLABDEVICE_GROUP_VIEW = "Cal2UI_SystemConfiguration_TesSolutionLabDevice_Group_View";
        /// <summary>
        /// The attachment view and the attachment-remark editor on the next line share the
        /// Cal2UI_Modules_Attachment_ prefix.
        /// </summary>
        public const string BASEDATA_VIEWATTACHMENT_VIEW = "Cal2UI_Modules_Attachment_AttachmentView";
        public const string BASEDATA_EDITATTACHMENTREMARK_VIEW = "Cal2UI_Modules_Attachment_AttachmentRemarkEditView";
        #endregion
        /// <summary>
        /// 校准备注
        /// </summary>
        public const string CALIBRATION_REMARK_VIEW = "Cal2UI_TestProgram_CalibrationRemarkView";
        //压力多路切换导入文件页面
        public const string PRESSURE_MULTIPLEX_SWITCH_CHANNELS_SETTING_VIEW = "PressureMultiplexSwitchChannelsSettingView";
        /// <summary>
        /// Generic multiplex switch channel key. Like the pressure-specific key before it and the
        /// process-specific key later, it has no Cal2UI prefix.
        /// </summary>
        public const string MULTIPLEX_SWITCH_CHANNELS_SETTING_VIEW = "MultiplexSwitchChannelsSettingView";
        
        /// <summary>
        /// Parallel collector board settings, also a bare name with no prefix.
        /// </summary>
        public const string PARALLELCOLLECTOR_BOARDSETTINGS_VIEW = "ParallelCollectorBoardSettingsView";

        /// <summary>
        /// Choice of operations when a test finishes, another bare name.
        /// </summary>
        public const string OPERATION_OPTIONS_ON_FINISHING_TEST_VIEW = "OperationOptionsOnFinishingTestView";

        //压力开关切换信息编辑页面
        public const string PRESSURETESTPROGRAM_PRESSURESWITCHSWITCHINGINFO_VIEW = "Cal2UIPressureSwitchSwichingInfoView";
        //单独添加/更新校准点
        public const string PRESSURETESTPROGRAM_DIALEDITTESTITEM_VIEW = "Cal2UIDialPressureGaugeEidtTestItemView";

        /// <summary>
        /// New temperature calibration task key. It and the channel-configuration key on the next
        /// line both use Cal2UI with no underscore after it.
        /// </summary>
        public const string TEMPERATURE_NEWCALTASK_VIEW = "Cal2UINewTemperatureCalTaskView";
        /// <summary>
        /// Channel setting with scan for the temperature task; the value ends WithScanView.
        /// </summary>
        public const string TEMPERATURE_CALTASK_CHANNEL_CONFIGURATION_WITH_SCAN_VIEW = "Cal2UITemperatureMulitFunctionChannelSettingWithScanView";

        //下面是整体校准页面的切换            
        public const string TEMPERATURE_APPLY_CALPOINT_TO_UUTVIEW = "Cal2UIApplyCalPointToUUTView";
        /// <summary>
        /// Cheap-metal thermocouple test-program key; it has no _ListView partner in this class.
        /// </summary>
        public const string TEMPERATURE_CHEAP_METAL_TC_TESTPROGRAM_VIEW = "Cal2UI_TemperatureTestProgram_CheapMetalTC_TestProgramView";

        /// <summary>
        /// General thermocouple controls come as three test programs (plain, repeatability,
        /// uncertainty). Each has a list-view key whose value is the base value with _ListView
        /// appended. For example, …_General_TC_TestProgramUserControl becomes
        /// …_General_TC_TestProgramUserControl_ListView.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_GENERAL_TC_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_General_TC_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_GENERAL_TC_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_General_TC_TestProgramUserControl_ListView";
        /// <summary>
        /// Repeatability control of the TC group; its list-view key on the next line follows the
        /// append-_ListView rule.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_GENERAL_TC_REPEATABILITY_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_General_TC_Repeatability_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_GENERAL_TC_REPEATABILITY_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_General_TC_Repeatability_TestProgramUserControl_ListView";
        /// <summary>
        /// Uncertainty control of the TC group, paired in the same way with the next line.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_GENERAL_TC_UNCERTAINTY_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_General_TC_Uncertainty_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_GENERAL_TC_UNCERTAINTY_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_General_TC_Uncertainty_TestProgramUserControl_ListView";

        //STC

        public const string USERCONTROL_TEMPERATURE_GENERAL_STC_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_General_STC_TestProgramUserControl";
        /// <summary>
        /// List view for the STC base control on the previous line. The STC group repeats the TC
        /// layout exactly: three controls (base, Repeatability, Uncertainty), each with a partner
        /// built by appending _ListView.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_GENERAL_STC_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_General_STC_TestProgramUserControl_ListView";
        public const string USERCONTROL_TEMPERATURE_GENERAL_STC_REPEATABILITY_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_General_STC_Repeatability_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_GENERAL_STC_REPEATABILITY_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_General_STC_Repeatability_TestProgramUserControl_ListView";
        public const string USERCONTROL_TEMPERATURE_GENERAL_STC_UNCERTAINTY_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_General_STC_Uncertainty_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_GENERAL_STC_UNCERTAINTY_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_General_STC_Uncertainty_TestProgramUserControl_ListView";

        /// <summary>
        /// The armored thermocouple control has no _ListView partner in this class.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_ARMORED_TC_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_Armored_TC_TestProgramUserControl";

        /// <summary>
        /// Indicator control; the list-view value on the next line is this value plus _ListView.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_INDICATOR_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_Indicator_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_INDICATOR_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_Indicator_TestProgramUserControl_ListView";

        /// <summary>
        /// Glass liquid thermometer pair, following the base-plus-_ListView rule.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_GLASSLIQUIDTHERMOMETER_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_GlassLiquidThermometer_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_GLASSLIQUIDTHERMOMETER_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_GlassLiquidThermometer_TestProgramUserControl_ListView";

        /// <summary>
        /// Surface thermometer pair, same rule.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_SURFACE_THERMOMETER_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_SurfaceThermometer_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_SURFACE_THERMOMETER_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_SurfaceThermometer_TestProgramUserControl_ListView";

        /// <summary>
        /// Glass thermometer pair. It is a separate value from the glass liquid thermometer pair
        /// above; the two differ by the Liquid segment.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_GLASS_THERMOMETER_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_GlassThermometer_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_GLASS_THERMOMETER_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_GlassThermometer_TestProgramUserControl_ListView";

        /// <summary>
        /// Medical electronic thermometer control. Its value is under
        /// Cal2UI_TemperatureTestProgram_ although the constant name has no TEMPERATURE segment.
        /// </summary>
        public const string USERCONTROL_MEDICAL_ELECTRONIC_THERMOMETER_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_MedicalElectronicThermometer_TestProgramUserControl"; 
        public const string USERCONTROL_MEDICAL_ELECTRONIC_THERMOMETER_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_MedicalElectronicThermometer_TestProgramUserControl_ListView";

        /// <summary>
        /// This constant name says GENERALINFRAREDEAR while the list-view constant on the next line
        /// says GENERALINFRARED. The values still pair, both built on
        /// GeneralInfraredThermometer_TestProgramUserControl, so the link is in the values, not the
        /// names.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_GENERALINFRAREDEAR_THERMOMETER_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_GeneralInfraredThermometer_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_GENERALINFRARED_THERMOMETER_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_GeneralInfraredThermometer_TestProgramUserControl_ListView";

        /// <summary>
        /// Pressure-filled thermometer pair, base plus _ListView.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_PRESSUREFILLEDTHERMOMETER_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_PressureFilledThermometer_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_PRESSUREFILLEDTHERMOMETER_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_PressureFilledThermometer_TestProgramUserControl_ListView";

        /// <summary>
        /// Bimetal thermometer pair, same rule.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_BIMETALTHERMOMETER_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_BimetalThermometer_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_BIMETALTHERMOMETER_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_BimetalThermometer_TestProgramUserControl_ListView";

        /// <summary>
        /// Digital thermometer pair, same rule.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_DIGITALTHERMOMETER_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_DigitalThermometer_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_DIGITALTHERMOMETER_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_DigitalThermometer_TestProgramUserControl_ListView";

        /// <summary>
        /// TWT pair, same rule.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_TWT_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_TWT_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_TWT_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_TWT_TestProgramUserControl_ListView";

        /// <summary>
        /// TOT pair, same rule.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_TOT_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_TOT_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_TOT_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_TOT_TestProgramUserControl_ListView";

        /// <summary>
        /// Transmitter pair, same rule.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_TRANSMITTER_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_Transmitter_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_TRANSMITTER_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_Transmitter_TestProgramUserControl_ListView";


        /// <summary>
        /// The switch group has two controls, the base and the Action variant on the next line, but
        /// only one list view. That list-view value extends the base value, not the Action one.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_SWITCH_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_Switch_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_SWITCH_ACTION_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_Switch_Action_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_SWITCH_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_Switch_TestProgramUserControl_ListView";
        /// <summary>
        /// Default tab-header key. It is placed among the temperature controls but carries the
        /// general Cal2UI_TestProgram_ prefix.
        /// </summary>
        public const string TESTPROGRAM_TABHEADER_DEFAULT = "Cal2UI_TestProgram_TabHeader_Default";

        /// <summary>
        /// RTD controls repeat the three-part layout of the TC group (base, Repeatability,
        /// Uncertainty), each followed by its _ListView partner.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_RTD_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_RTD_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_RTD_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_RTD_TestProgramUserControl_ListView";

        public const string USERCONTROL_TEMPERATURE_RTD_REPEATABILITY_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_RTD_Repeatability_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_RTD_REPEATABILITY_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_RTD_Repeatability_TestProgramUserControl_ListView";

        public const string USERCONTROL_TEMPERATURE_RTD_UNCERTAINTY_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_RTD_Uncertainty_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_RTD_UNCERTAINTY_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_RTD_Uncertainty_TestProgramUserControl_ListView";

        /// <summary>
        /// SPRT pair, base plus _ListView.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_SPRT_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_SPRT_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_SPRT_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_SPRT_TestProgramUserControl_ListView";

        /// <summary>
        /// The thermistor thermometer has two controls, the base and the CallaTix variant, and one
        /// list view built from the base value.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_THERMISTORTHERMOMETER_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_ThermistorThermometer_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_THERMISTORTHERMOMETER_CALLATIX_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_ThermistorThermometer_CallaTix_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_THERMISTORTHERMOMETER_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_ThermistorThermometer_TestProgramUserControl_ListView";

        /// <summary>
        /// The MetRTD control has no list-view partner.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_METRTD_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_MetRTD_TestProgramUserControl";

        /// <summary>
        /// Alarm beep key under the general Cal2UI_TestProgram_ prefix, not a temperature-specific
        /// one.
        /// </summary>
        public const string TESTPROGRAM_ALARMBEEP = "Cal2UI_TestProgram_AlarmBeep";

        /// <summary>
        /// Thermostatic bath pair, base plus _ListView.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_THERMOSTATICBATH_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_ThermostaticBath_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_THERMOSTATICBATH_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_ThermostaticBath_TestProgramUserControl_ListView";

        /// <summary>
        /// Three calibration furnace controls (generic, JJF1184, JJF1184_2024) are declared first
        /// and their three list views after them. Each list-view value is its control's value plus
        /// _ListView, e.g. …_JJF1184CalibrationFurnace_TestProgramUserControl and
        /// …_JJF1184CalibrationFurnace_TestProgramUserControl_ListView.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_CALIBRATION_FURNACE_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_CalibrationFurnace_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_JJF1184CALIBRATION_FURNACE_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_JJF1184CalibrationFurnace_TestProgramUserControl";

        /// <summary>
        /// Declared across two lines, but the value is one literal, the same as if written on a
        /// single line.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_JJF1184_2024CALIBRATION_FURNACE_TESTPROGRAM =
            "Cal2UI_TemperatureTestProgram_JJF1184_2024CalibrationFurnace_TestProgramUserControl";

        /// <summary>
        /// List views for the three furnace controls, in the same order as those controls.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_CALIBRATION_FURNACE_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_CalibrationFurnace_TestProgramUserControl_ListView";
        public const string USERCONTROL_TEMPERATURE_JJF1184CALIBRATION_FURNACE_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_JJF1184CalibrationFurnace_TestProgramUserControl_ListView";
        public const string USERCONTROL_TEMPERATURE_JJF1184_2024CALIBRATION_FURNACE_TESTPROGRAM_LISTVIEW =
            "Cal2UI_TemperatureTestProgram_JJF1184_2024CalibrationFurnace_TestProgramUserControl_ListView";

        /// <summary>
        /// Channel collect difference pair, base plus _ListView.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_CHANNEL_COLLECT_DIFFERENCE_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_ChannelCollectDifference_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_CHANNEL_COLLECT_DIFFERENCE_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_ChannelCollectDifference_TestProgramUserControl_ListView";

        /// <summary>
        /// Parasitic potential pair, same rule.
        /// </summary>
        public const string USERCONTROL_TEMPERATURE_PARASITIC_POTENTIAL_TESTPROGRAM = "Cal2UI_TemperatureTestProgram_ParasiticPotential_TestProgramUserControl";
        public const string USERCONTROL_TEMPERATURE_PARASITIC_POTENTIAL_TESTPROGRAM_LISTVIEW = "Cal2UI_TemperatureTestProgram_ParasiticPotential_TestProgramUserControl_ListView";

        /// <summary>
        /// Scan auto-adaptation command key under Cal2UI_TestProgram_, shared by no device group.
        /// </summary>
        public const string TESTPROGRAMT_SCAN_AUTO_ADAPTATION_COMMAND_VIEW = "Cal2UI_TestProgram_ScanAutoAdaptationCommandView";

        /// <summary>
        /// The process test-program keys from here through the switch key share the
        /// Cal2UI_ProcessTestProgram_ prefix and end in View.
        /// </summary>
        public const string PROCESS_TESTPROGRAM_TEMPERATURE_TRANSMITTER_VIEW = "Cal2UI_ProcessTestProgram_TemperatureTransmitterView";

        /// <summary>
        /// //new  Temperature Transmitter 2025
        /// </summary>
        public const string PROCESS_TESTPROGRAM_TEMPERATURETRANSMITTER2025_VIEW = "Cal2UI_ProcessTestProgram_TemperatureTransmitter2025View";

        public const string PROCESS_TESTPROGRAM_TEMPERATURE_DIGITALINDICATOR_VIEW = "Cal2UI_ProcessTestProgram_DigitalIndicatorView";

        public const string PROCESS_TESTPROGRAM_TEMPERATURE_CIRCUITDETECTOR_VIEW = "Cal2UI_ProcessTestProgram_CircuitDetectorView";

        public const string PROCESS_TESTPROGRAM_TEMPERATURE_MEASUREMENTRECORDER_VIEW = "Cal2UI_ProcessTestProgram_MeasurementRecorderView";

        public const string PROCESS_TESTPROGRAM_TEMPERATURE_ANALOGUEINDICATOR_VIEW = "Cal2UI_ProcessTestProgram_AnalogueIndicatorView";

        /// <summary>
        /// Process switch key. The multiplex channel key on the next line drops the prefix
        /// altogether.
        /// </summary>
        public const string PROCESS_TESTPROGRAM_TEMPERATURE_SWITCH_VIEW = "Cal2UI_ProcessTestProgram_SwitchView";
        public const string PROCESS_MULTIPLEX_SWITCH_CHANNELS_SETTING_VIEW = "ProcessMultiplexSwitchChannelsSettingView";


        /// <summary>
        /// Flow keys also use Cal2UI_ProcessTestProgram_. The PROCESS_FLOW_ and PROCESS_LOOP_
        /// groupings exist only in the constant names; in the values, all sit directly under the
        /// same prefix.
        /// </summary>
        public const string PROCESS_FLOW_CUMULATIVEFLOWTOTALIZER_VIEW = "Cal2UI_ProcessTestProgram_CumulativeFlowTotalizerView";

        public const string PROCESS_FLOW_DIFFERENTIALPRESSUREFLOWMETER_VIEW = "Cal2UI_ProcessTestProgram_DifferentialPressureFlowmeterView";

        public const string PROCESS_FLOW_INSTANTANEOUSFLOWMETER_VIEW = "Cal2UI_ProcessTestProgram_InstantaneousFlowmeterView";

        public const string PROCESS_FLOW_TACHOMETERORTURBINEFLOWMETER_VIEW = "Cal2UI_ProcessTestProgram_TachometerOrTurbineFlowmeterView";

        /// <summary>
        /// First of the loop keys, which follow the flow keys' form: prefix, device words, View.
        /// </summary>
        public const string PROCESS_LOOP_LOOPINDICATORS_VIEW = "Cal2UI_ProcessTestProgram_LoopIndicatorsView";

        public const string PROCESS_LOOP_SIGNALISOLATORORCONVERTER_VIEW = "Cal2UI_ProcessTestProgram_SignalIsolatorOrConverterView";

        public const string PROCESS_LOOP_SENSORORTRANSMITTER_VIEW = "Cal2UI_ProcessTestProgram_SensorORTransmitterView";

        public const string PROCESS_LOOP_LIMITSWITCHORALARM_VIEW = "Cal2UI_ProcessTestProgram_LimitSwitchORAliarmView";

        /// <summary>
        /// Temperature-field task key with no underscore after Cal2UI. The two field test programs
        /// below use Cal2UI_TempField_ instead.
        /// </summary>
        public const string TEMPFIELD_NEWCALTASK_VIEW = "Cal2UINewTempFieldCalTaskView";

        /// <summary>
        /// Environmental-equipment field test program; its value ends TestProgramUserControl, not
        /// View, although the constant name ends _VIEW.
        /// </summary>
        public const string TEMPFIELD_TESTPROGRAM_ENVIRONMENTALEQUIPMENT_VIEW = "Cal2UI_TempField_EnvironmentalEquipment_TestProgramUserControl";

        /// <summary>
        /// Thermal-treatment furnace field test program, in the same form as the key above.
        /// </summary>
        public const string TEMPFIELD_TESTPROGRAM_THERMALTREATMENTFURNACE_VIEW = "Cal2UI_TempField_ThermalTreatmentFurnace_TestProgramUserControl";

        /// <summary>
        /// Thermohygrometer general control. The new-task key on the next line follows the
        /// Cal2UINew…CalTaskView form also used by the temperature and temperature-field task keys.
        /// </summary>
        public const string USERCONTROL_THERMOHYGROMETER_GENERAL_TESTPROGRAM = "Cal2UI_ThermohygrometerTestProgram_General_TestProgramUserControl";
        public const string THERMOHYGROMETER_NEWCALTASK_VIEW = "Cal2UINewThermohygrometerCalTaskView";

        /// <summary>
        /// Multimeter test program listed under the Cal2UI_PressureTestProgram_ prefix, so that
        /// prefix does not track the measured quantity.
        /// </summary>
        public const string DIGITALMULTIMETER_TESTPROGRAM_VIEW = "Cal2UI_PressureTestProgram_DigitalMultimeterTestProgramView";

        #endregion

        #region 数据修约

        //指定UUT时主动进行检定数据比对修约
        public const string DATACENTER_DATAPROGRAM_SPECIFYUUTDATACENTER_VIEW = "Cal2UI_DataProgram_SpecifyUUTDataCenterView";

        //检定数据工具Setting
        public const string DATACENTER_DATAPROGRAM_TESTTOOL_VIEW = "Cal2UI_DataProgram_TestToolView";
        //检定数据修约--数字表
        public const string DATACENTER_JJG522013_PTBDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG52_2013_PTBDataProgramView";

        //检定数据修约--数字表ISO17025
        public const string DATACENTER_ISO17025_PTBDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_ISO17025_PTBDataProgramView";

        //检定数据修约--修改结论 数字表ISO17025
        public const string DATACENTER_ISO17025_PTBDATAPROGRAMSETDEGRADELIST_VIEW = "Cal2UI_PressureDataProgram_ISO17025_PTBDataProgramSetDegradeListView";

        //检定数据修约--修改结论  精密表ISO17025
        public const string DATACENTER_ISO17025_YLBDATAPROGRAMSETDEGRADELIST_VIEW = "Cal2UI_PressureDataProgram_ISO17025_YLBDataProgramSetDegradeListView";

        //检定数据修约--修改结论  机电式数字压力表ISO17025
        public const string DATACENTER_ISO17025_YLJDATAPROGRAMSETDEGRADELIST_VIEW = "Cal2UI_PressureDataProgram_ISO17025_YLJDataProgramSetDegradeListView";

        //检定数据修约--修改结论  压力控制器ISO17025
        public const string DATACENTER_ISO17025_YLKDATAPROGRAMSETDEGRADELIST_VIEW = "Cal2UI_PressureDataProgram_ISO17025_YLKDataProgramSetDegradeListView";

        //检定数据修约--批量修改  压力开关ISO17025
        public const string DATACENTER_ISO17025_IPZDATAPROGRAMSETDEGRADELIST_VIEW = "Cal2UI_PressureDataProgram_ISO17025_IPZDataProgramSetDegradeListView";

        //检定数据修约--批量修改  压力变送款ISO17025
        public const string DATACENTER_ISO17025_CGQDATAPROGRAMSETDEGRADELIST_VIEW = "Cal2UI_PressureDataProgram_ISO17025_CGQDataProgramSetDegradeListView";

        //检定数据修约--数字压力表--外观检查
        public const string DATACENTER_JJG522013_PTBAPPEARANCECHECK_VIEW = "Cal2UI_PressureDataProgram_JJG52_2013PTBAppearanceCheckItemView";
        //检定数据修约--数字压力表--指针平稳性
        public const string DATACENTER_JJG522013_PTBINDICATORSMOTHNESS_VIEW = "Cal2UI_PressureDataProgram_JJG52_2013PTBIndicatorSmothnessItemView";
        //检定数据修约--数字压力表--其他
        public const string DATACENTER_JJG522013_PTBOTHERCHECK_VIEW = "Cal2UI_PressureDataProgram_JJG52_2013PTBOtherCheckItemView";
        //检定数据修约--数字压力表--示值误差
        public const string DATACENTER_JJG522013_PTBREADINGERROR_VIEW = "Cal2UI_PressureDataProgram_JJG52_2013PTBReadingErrorItemView";
        //检定数据修约--数字压力表--零位误差
        public const string DATACENTER_JJG522013_PTBZEROERROR_VIEW = "Cal2UI_PressureDataProgram_JJG52_2013PTBZeroErrorItemView";

        //检定数据修约--机电式数字压力表--示值误差
        public const string DATACENTER_JJG522013_EPTBREADINGERROR_VIEW = "Cal2UI_PressureDataProgram_JJG52_2013EPTBElectricContactReadingErrorView";
        //检定数据修约--机电式数字压力表--绝缘电阻
        public const string DATACENTER_JJG522013_EPTBINSULATIONRESISTANCE_VIEW = "Cal2UI_PressureDataProgram_JJG52_2013EPTBInsulationResistanceItemView";
        //检定数据修约--机电式数字压力表--绝缘强度
        public const string DATACENTER_JJG522013_EPTBINSULATIONSTRENGTH_VIEW = "Cal2UI_PressureDataProgram_JJG52_2013EPTBInsulationStrengthItemView";

        //检定数据修约--精密表
        public const string DATACENTER_JJG492013_JMBDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG49_2013_JMBDataProgramView";

        //检定数据修约--精密表--外观检查
        public const string DATACENTER_JJG492013_JMBAPPEARANCECHECK_VIEW = "Cal2UI_PressureDataProgram_JJG49_2013JMBAppearanceCheckItemView";
        //检定数据修约--精密表--指针平稳性
        public const string DATACENTER_JJG492013_JMBINDICATORSMOTHNESS_VIEW = "Cal2UI_PressureDataProgram_JJG49_2013JMBIndicatorSmothnessItemView";
        //检定数据修约--精密表--JJG49 2013精密压力表--示值误差
        public const string DATACENTER_JJG492013_JMBREADINGERROR_VIEW = "Cal2UI_PressureDataProgram_JJG49_2013JMBReadingErrorItemView";
        //检定数据修约--精密表--JJG49 2013精密压力表--零位误差
        public const string DATACENTER_JJG492013_JMBZEROERROR_VIEW = "Cal2UI_PressureDataProgram_JJG49_2013JMBZeroErrorItemView";
        //检定数据修约--机电式数字压力表
        public const string DATACENTER_JJG8752005_YLJDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG875_2005_YLJDataProgramView";
        //检定数据修约--数字压力表-- JJG875一2019 
        public const string DATACENTER_JJG8752019_DIGITALPRESSUREGAUGEDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG875_2019_DigitalPressureGauge";
        //检定数据修约--机电式数字压力表ISO17025
        public const string DATACENTER_ISO17025_YLJDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_ISO17025_YLJDataProgramView";

        //检定数据修约--机电式数字压力表外观检查
        public const string DATACENTER_JJG8752005_YLJAPPEARANCECHECK_VIEW = "Cal2UI_PressureDataProgram_JJG875_2005YLJAppearanceCheckItemView";
        //检定数据修约--机电式数字压力表-- 绝缘电阻
        public const string DATACENTER_JJG8752005_YLJINSULATIONRESISTANCE_VIEW = "Cal2UI_PressureDataProgram_JJG875_2005YLJInsulationResistanceItemView";
        //检定数据修约--机电式数字压力表-- 示值误差
        public const string DATACENTER_JJG8752005_YLJREADINGERROR_VIEW = "Cal2UI_PressureDataProgram_JJG875_2005YLJReadingErrorItemView";
        //检定数据修约--机电式数字压力表--静压零位
        public const string DATACENTER_JJG8752005_YLJSTATICPRESSUREZERO_VIEW = "Cal2UI_PressureDataProgram_JJG875_2005YLJStaticPressureZeroItemView";
        //检定数据修约--机电式数字压力表--升压或降压回程状态下输出的零位值与升压前或降压前的初始零位输出值之差
        public const string DATACENTER_JJG8752005_ZEROSHIFT_VIEW = "Cal2UI_PressureDataProgram_JJG875_2005YLJZeroShiftItemView";

        //检定数据修约--压力变送器
        public const string DATACENTER_JJG8822004_YLBDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG882_2004_YLBDataProgramView";
        /// <summary>
        /// 2019 transmitter data program, next to the 2004 key above; its value keeps the
        /// mixed-case TransmitterDataProgramView of the constant name.
        /// </summary>
        public const string DATACENTER_JJG8822019_TransmitterDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG882_2019_TransmitterDataProgramView";

        //检定数据修约--传感器
        public const string DATACENTER_JJG8602015_CGQDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG860_2015_CGQDataProgramView";

        //检定数据修约--传感器ISO17025
        public const string DATACENTER_ISO17025_CGQDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_ISO17025_CGQDataProgramView";
        //检定数据修约--控制器
        public const string DATACENTER_JJG11072015_KZQDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG1107_2015_KZQDataProgramView";
        //检定数据修约--血压计
        public const string DATACENTER_JJG2702008_XYJDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG270_2008_XYJDataProgramView";
        //测力标定机测试数据配置 JJG193-2007
        public const string DATACENTER_JJG1932007_JCBDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG193_2007_JCBDataProgramView";
        //精密数字压力校验仪测试数据配置 JJF1328-2011
        public const string DATACENTER_JJF13282011_JYQDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJF1328_2011_JYQDataProgramView";
        //流量计标定装置（气体法检定）测试数据配置 JJF1328-2011
        public const string DATACENTER_JJF13282011_LLJQTJYQDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJF1328_2011_LLJQTJYQDataProgramView";
        //检定数据修约--压力调节器
        public const string DATACENTER_ISO17025_YLBDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_ISO17025_YLBDataProgramView";
        //检定数据修约--压力开关ISO17025
        public const string DATACENTER_ISO17025_IPZDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_ISO17025_IPZDataProgramView";

        //检定数据修约--压力变送器外观检查
        public const string DATACENTER_JJG8822004_YLBAPPEARANCECHECK_VIEW = "Cal2UI_PressureDataProgram_JJG882_2004YLBAppearanceCheckItemView";
        //检定数据修约--压力变送器--绝缘电阻
        public const string DATACENTER_JJG8822004_YLBINSULATIONRESISTANCE_VIEW = "Cal2UI_PressureDataProgram_JJG882_2004YLBInsulationResistanceItemView";
        //检定数据修约--压力变送器--绝缘强度
        public const string DATACENTER_JJG8822004_YLBINSULATIONSTRENGTH_VIEW = "Cal2UI_PressureDataProgram_JJG882_2004YLBInsulationStrengthItemView";
        //检定数据修约--压力变送器--示值误差
        public const string DATACENTER_JJG8822004_YLBREADINGERROR_VIEW = "Cal2UI_PressureDataProgram_JJG882_2004YLBReadingErrorItemView";
        //检定数据修约--压力变送器--静压影响
        public const string DATACENTER_JJG8822004_YLBSTATICPRESSURE_VIEW = "Cal2UI_PressureDataProgram_JJG882_2004YLBStaticPressureItemView";
        //检定数据修约--压力变送器--密封性能
        public const string DATACENTER_JJG8822004_TIGHTNESS_VIEW = "Cal2UI_PressureDataProgram_JJG882_2004YLBTightnessItemView";

        //检定数据修约--压力控制器
        public const string DATACENTER_JJG5442011_YLKDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG544_2011_YLKDataProgramView";
        //检定数据修约--压力控制器ISO17025
        public const string DATACENTER_ISO17025_YLKDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_ISO17025_YLKDataProgramView";

        //检定数据修约--压力控制器外观检查
        public const string DATACENTER_JJG5442011_YLKAPPEARANCECHECK_VIEW = "Cal2UI_PressureDataProgram_JJG544_2011YLKAppearanceCheckItemView";
        //检定数据修约--压力控制器--绝缘电阻
        public const string DATACENTER_JJG5442011_YLKINSULATIONRESISTANCE_VIEW = "Cal2UI_PressureDataProgram_JJG544_2011YLKInsulationResistanceItemView";
        //检定数据修约--压力控制器--绝缘强度
        public const string DATACENTER_JJG5442011_YLKINSULATIONSTRENGTH_VIEW = "Cal2UI_PressureDataProgram_JJG544_2011YLKInsulationStrengthItemView";
        //检定数据修约--压力控制线--控制线的最大值和最小值
        public const string DATACENTER_JJG5442011_YLKCONTROLRANGE_VIEW = "Cal2UI_PressureDataProgram_JJG544_2011YLKPressureControlRangeItemView";
        //检定数据修约--压力控制线--测量值的准确度（控制点的偏差）
        public const string DATACENTER_JJG5442011_YLKSETPOINTDEVIATION_VIEW = "Cal2UI_PressureDataProgram_JJG544_2011YLKSetPointDeviationItemView";

        //检定数据修约--压力开关
        public const string DATACENTER_JJG231989_IPZDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG23_1989_IPZDataProgramView";

        //指针式气压计 testprogram
        public const string DATACENTER_JJG2722007_ANEROID_BAROMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG272_2007_AneroidBarometerDataProgramView";

        //指针式气压计 testprogram
        public const string DATACENTER_JJG2722024_ANEROID_BAROMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG272_2024_AneroidBarometerDataProgramView";

        //数字气压计 testprogram
        public const string DATACENTER_JJG10842013_DIGITAL_BAROMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG1084_2013_DigitalBarometerDataProgramView";

        //大气压力传感器 testprogram
        public const string DATACENTER_JJG0012015_ATMOSPHERIC_PRESSURE_SENSOR_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG001_2015_AtmosphericPressureSensorDataProgramView";

        //压力扫描阀 testprogram
        public const string DATACENTER_JJF3292022_PRESSURE_SCANNER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJF329_2022_PressureScannerDataProgramView";

        // 露点仪检定测试数据修约
        public const string DATACENTER_ISO17025_DQYDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_ISO17025_DQYDataProgramView";

        // 当地大气压修正
        public const string DATACENTER_ALTITUDE_DIFFERENCE_CORRECTION_VIEW = "Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView";

        //流量标准器流量计检定数据修正
        public const string DATACENTER_FLOWMETER_CORRECTION_VIEW = "Cal2UI_SoftwareBusiness_FlowmeterCorrectionView";

        //环境设备警戒值设置
        public const string DATACENTER_ENVIRONMENT_DEVICE_ALARM_SETTING_VIEW = "Cal2UI_SoftwareBusiness_EnvironmentDeviceAlarmSettingView";

        //检定数据修约--无创电子血压计testprogram
        public const string DATACENTER_JJF1626_2017_NIBPDATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJF1626_2017_NIBPDataProgramView";

        //检定数据修约--贵金属热电偶testprogram
        public const string DATACENTER_JJG1412013_NOBLEMETELTC_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG141_2013_NobleMetalTCDataProgramView";

        //检定数据修约--贵金属热电偶重复性 0325
        public const string DATACENTER_NOBLEMETALTC_REPEATABILITY_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_NobleMetalTCRepeatabilityDataProgramView";

        //检定数据修约--廉价金属热电偶
        public const string DATACENTER_CHEAPMETELTC_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_CheapMetalTCDataProgramView";

        /// <summary>
        /// Second cheap-metal thermocouple data program, told apart from the key above by the
        /// GBT30429_2013 segment in its value.
        /// </summary>
        public const string DATACENTER_GBT30429_CHEAPMETELTC_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_GBT30429_2013_CheapMetalTCDataProgramView";

        //检定数据修约--廉价金属热电偶重复性
        public const string DATACENTER_CHEAPMETALTC_REPEATABILITY_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_CheapMetalTCepeatabilityDataProgramView";

        //检定数据修约--工业铂热电阻测温线
        public const string DATACENTER_JJG2292010_RTD_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG229_2010_RTDDataProgramView";

        //检定数据修约--金属热电阻
        public const string DATACENTER_JJG0022015_MetRTD_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG002_2015_MetRTDDataProgramView";

        //检定数据修约--铂电阻温度计测温线
        public const string DATACENTER_GB301212013_RTD_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_GB30121_2013_RTDDataProgramView";

        //检定数据修约--标准铂热电阻
        public const string DATACENTER_JJG1602007_SPRT_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG160_2007_SPRTDataProgramView";

        //检定数据修约--工业铂热电阻测温线重复性
        public const string DATACENTER_RTD_REPEATABILITY_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_RTDRepeatabilityDataProgramView";

        //检定数据修约--标准铂铑10-铂热电偶
        public const string DATACENTER_JJG751995_STDSTC_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG75_1995_STDSTCDataProgramView";

        //检定数据修约--标准铂铑10-铂热电偶重复性
        public const string DATACENTER_STDSTC_REPEATABILITY_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_STDSTCepeatabilityDataProgramView";

        //检定数据修约--热敏电阻测温仪
        public const string DATACENTER_THERMISTORTHERMOMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_ThermistorThermometerDataProgramView";

        //检定数据修约--热敏电阻测温仪
        public const string DATACENTER_THERMISTORTHERMOMETER_CALLATIX_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_ThermistorThermometerCallaTixDataProgramView";

        //检定数据修约--温度显示调节仪表
        public const string DATACENTER_JJG8742007_TEMPERATUREINDICATIONCONTROLLER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG874_2007_TemperatureIndicationControllerDataProgramView";

        //检定数据修约--温度变送器
        public const string DATACENTER_JJG11832007_TEMPERATURETRANSMITTER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG1183_2007_TemperatureTransmitterDataProgramView";
        /// <summary>
        /// 2025 temperature transmitter data program next to the 2007 key above; the year segment
        /// is the only difference between the two values.
        /// </summary>
        public const string DATACENTER_JJG11832025_TEMPERATURETRANSMITTER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG1183_2025_TemperatureTransmitterDataProgramView";
        //检定数据修约--温度开关
        public const string DATACENTER_TEMPERATURESWITCH_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_TemperatureSwitchDataProgramView";
        /// <summary>
        /// Standard-specific temperature switch data program, separate from the generic key above
        /// it, which has no standard segment.
        /// </summary>
        public const string DATACENTER_JJF16322017_TEMPERATURESWITCH_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJF1632_2017_TemperatureSwitchDataProgramView";

        //检定数据修约--玻璃液体温度计
        public const string DATACENTER_JJG1302011_GLASSLIQUIDTHERMOMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG130_2011_GlassLiquidThermometerDataProgramViewModel";

        //检定数据修约--压力式温度计
        public const string DATACENTER_JJG3102002_PRESSUREFILLEDTHERMOMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG310_2002_PressureFilledThermometerDataProgramView";
        /// <summary>
        /// The pressure-filled thermometer has two data programs, told apart by the standard
        /// segment in the value.
        /// </summary>
        public const string DATACENTER_JJF19092021_PRESSUREFILLEDTHERMOMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJF1909_2021_PressureFilledThermometerDataProgramView";

        //检定数据修约--双金属温度计
        public const string DATACENTER_JJG2262001_BIMETALTHERMOMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG226_2001_BimetalThermometerDataProgramView";
        /// <summary>
        /// The bimetal thermometer likewise has two data programs, one per standard segment.
        /// </summary>
        public const string DATACENTER_JJF19082021_BIMETALTHERMOMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJF1908_2021_BimetalThermometerDataProgramView";

        //检定数据修约--数字温度计
        public const string DATACENTER_DIGITALTHERMOMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_DigitalThermometerDataProgramView";
        /// <summary>
        /// Digital thermometer data program with a JJF1171_2007 segment, alongside the generic key
        /// above.
        /// </summary>
        public const string DATACENTER_JJF11712007_DIGITALTHERMOMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJF1171_2007_DigitalThermometerDataProgramView";

        // 检定数据修约--表面温度计
        public const string DATACENTER_JJG14092013_SURFSCETHERMOMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG1409_2013_SurfaceThermometerDataProgramView";

        //检定数据修约--医用电子体温计
        public const string DATACENTER_JJG1112003_CLINICALTHERMOMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG111_2003_ClinicalThermometerDataProgramView";

        //检定数据修约--变压器油线圈温度计------JBT8450_2005
        public const string DATACENTER_JBT8450_2005_TRANSFORMERWINDINGTHERMOMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JBT8450_2005_TransformerWindingThermometerDataProgramView";

        //检定数据修约--变压器油线圈温度计------JBT8450_2016
        public const string DATACENTER_JBT8450_2016_TRANSFORMERWINDINGTHERMOMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JBT8450_2016_TransformerWindingThermometerDataProgramView";

        //检定数据修约--变压器油线圈温度计------JBT6302_2016
        public const string DATACENTER_JBT6302_2016_TRANSFORMERWINDINGTHERMOMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JBT6302_2016_TransformerWindingThermometerDataProgramView";

        //检定数据修约--红外线耳温计 JJG1164-2019
        public const string DATACENTER_JJG11642019_INFRAREDEARTHERMOMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG1164_2019_InfraredEarThermometerDataProgramView";

        //检定数据修约--红外线体温计 JJF1107-2003
        public const string DATACENTER_JJF11072003_INFRAREDBODYTHERMOMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJF1107_2003_InfraredBodyThermometerDataProgramView";

        //检定数据修约--医用电子体温计
        public const string DATACENTER_JJG11622019_MEDICALELECTRONICTHERMOMETER_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG1162_2019_MedicalElectronicThermometerDataProgramView";


        //检定数据修约--恒温槽
        public const string DATACENTER_JJF1030_2010_THERMOSTATICBATH_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJF1030_2010_ThermostaticBathDataProgramView";
        /// <summary>
        /// Thermostatic bath data program that differs from the key above only in the year segment
        /// of its value.
        /// </summary>
        public const string DATACENTER_JJF1030_2023_THERMOSTATICBATH_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJF1030_2023_ThermostaticBathDataProgramView";

        //检定数据修约--检定/校准炉
        public const string DATACENTER_JJG351_1996_CALIBRATIONFURNACE_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJG351_1996_CalibrationFurnaceDataProgramView";
        /// <summary>
        /// JJF1184 furnace data programs in two editions, alongside the JJG351 key above; the next
        /// line holds the 2024 edition.
        /// </summary>
        public const string DATACENTER_JJF1184_2007_CALIBRATIONFURNACE_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJF1184_2007_CalibrationFurnaceDataProgramView";
        public const string DATACENTER_JJF1184_2024_CALIBRATIONFURNACE_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJF1184_2024_CalibrationFurnaceDataProgramView";

        /// <summary>
        /// The parasitic potential and channel collect difference data programs share one
        /// JJF1098_2003 segment, matching the two test-program control pairs declared earlier.
        /// </summary>
        public const string DATACENTER_JJF1098_2003_PARASITICPOTENTIALL_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJF1098_2003_ParasiticPotentialDataProgramView";
        public const string DATACENTER_JJF1098_2003_CHANNELCOLLECTDIFFERENCE_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJF1098_2003_ChannelCollectDifferenceDataProgramView";

        //选择检定记录
        public const string DATACENTER_SELECTCALRECORDS_VIEW = "Cal2UI_SelectCalRecords_View";

        //管理检定数据
        public const string DATACENTER_MANAGETESTDATA_VIEW = "Cal2UI_ManageTestData_View";

        /// <summary>
        /// Data merge key; the value repeats View (DataMergeView_View).
        /// </summary>
        public const string DATACENTER_DATAMERGEVIEW_VIEW = "Cal2UI_DataMergeView_View";
        /// <summary>
        /// Variant of DATACENTER_MANAGETESTDATA_VIEW's value with JJG141_2013_ inserted after
        /// Cal2UI_.
        /// </summary>
        public const string DATACENTER_JJG141_2013_MANAGETESTDATA_VIEW = "Cal2UI_JJG141_2013_ManageTestData_View";
        #endregion

        #region 基础数据
        //自动搜索温度传感器
        public const string REFERENCE_TEMPERATURE_SENSOR_BROWSER_VIEW = "Cal2UI_Modules_ReferenceTemperatureSensorBrowserView";

        /// <summary>
        /// The data programs from here to the loop signal isolator key all use
        /// Cal2UI_PressureDataProgram_, then a device tag, then _DataProgramView. They include RTD,
        /// thermocouple, flow and loop devices, so the PressureDataProgram prefix does not mean a
        /// pressure device.
        /// </summary>
        public const string DATACENTER_RTDINDICATOR_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_RTDIndicator_DataProgramView";
        public const string DATACENTER_RTDTRANSMITTERS_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_RTDTransmitters_DataProgramView";
        public const string DATACENTER_RTDSWITCHES_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_RTDSwitches_DataProgramView";
        /// <summary>
        /// RTD and thermocouple indicators each have a plain key and a WithJJG617 variant.
        /// </summary>
        public const string DATACENTER_RTDINDICATOR_WITHJJG617_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_RTDIndicator_WithJJG617_DataProgramView";
        public const string DATACENTER_TCINDICATOR_WITHJJG617_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_TCIndicator_WithJJG617_DataProgramView";
        public const string DATACENTER_TCINDICATORS_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_TCIndicators_DataProgramView";
        public const string DATACENTER_TCSWITCHES_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_TCSwitches_DataProgramView";
        public const string DATACENTER_TCTRANSMITTERS_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_TCTransmitters_DataProgramView";
        public const string DATACENTER_TRANSMITTERS_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_ProcessTransmitters_DataProgramView";
        /// <summary>
        /// Flow and loop keys keep mixed-case device words in both the constant name and the value.
        /// </summary>
        public const string DATACENTER_FLOWDeltaPressureFlowmeters_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_FLOWDeltaPressureFlowmeters_DataProgramView";
        public const string DATACENTER_FLOWVolumeTotalizers_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_FLOWVolumeTotalizers_DataProgramView";
        public const string DATACENTER_FLOWInstantaneousFlowmeters_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_FLOWInstantaneousFlowmeters_DataProgramView";
        public const string DATACENTER_FLOWTachometersVortexMeters_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_FLOWTachometersVortexMeters_DataProgramView";
        public const string DATACENTER_LOOPLimitSwitchesAlarms_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_LOOPLimitSwitchesAlarms_DataProgramView";
        public const string DATACENTER_LOOPIndicators_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_LOOPIndicators_DataProgramView";
        public const string DATACENTER_LOOPSensorsTransmitters_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_LOOPSensorsTransmitters_DataProgramView";
        public const string DATACENTER_LOOPSignalIsolatorConverters_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_LOOPSignalIsolatorConverters_DataProgramView";
        //回传 数据 修约 数据处理
        public const string DATACENTER_PRO_TRANSMITTER_DATAPROGRAM_VIEW = "Cal2UI_Pro_Transmitter_DataProgramView";
        /// <summary>
        /// The value drops the PressureDataProgram segment and starts with
        /// Cal2UI_TemperatureTransmitter2025_, unlike the pro transmitter key on the line above.
        /// </summary>
        public const string DATACENTER_PROCESS_TTRANSMITTER2025_DATAPROGRAM_VIEW = "Cal2UI_TemperatureTransmitter2025_DataProgramView";

        /// <summary>
        /// Thermohygrometer data programs use Cal2UI_ThermohygrometerDataProgram_ plus a standard
        /// segment. The transmitter variant of JJF1076_2020 inserts _Transmitter before
        /// _DataProgramView.
        /// </summary>
        public const string DATACENTER_JJF10762020_DATAPROGRAM_VIEW = "Cal2UI_ThermohygrometerDataProgram_JJF1076_2020_DataProgramView";
       
        public const string DATACENTER_JJG2052005_DATAPROGRAM_VIEW = "Cal2UI_ThermohygrometerDataProgram_JJG205_2005_DataProgramView";

        public const string DATACENTER_JJF10762020TRANSMITTER_DATAPROGRAM_VIEW = "Cal2UI_ThermohygrometerDataProgram_JJF1076_2020_Transmitter_DataProgramView";

        public const string DATACENTER_JJG0032011_DATAPROGRAM_VIEW = "Cal2UI_ThermohygrometerDataProgram_JJG003_2011_DataProgramView";

        public const string DATACENTER_JJG4992021_DATAPROGRAM_VIEW = "Cal2UI_ThermohygrometerDataProgram_JJG499_2021_DataProgramView";

        //百用表回传数据显示
        public const string DATACENTER_JJF1587_2016_DIGITALMULTIMETERDATAPROGRAM_VIEW = "Cal2UI_JJF1587_2016_DigitalMultimeterDataProgramView";
        #endregion

        #region Excel校准数据导入 EXCEl工具
        /// <summary>
        /// Excel import key with the Cal2_EmbedToolViewModel_ prefix. DUT_IMPORT_VIEW later uses
        /// Cal2_EmbedToolView_, so the two embedded-tool keys differ in that segment.
        /// </summary>
        public const string EXCEL_CALDATA_IMPORT_VIEW = "Cal2_EmbedToolViewModel_ExcelCalDataImportTool";
        #endregion
        #region 压力检定数据库维护--可拆卸子菜单
        //压力零位差和迟滞回程误差的公差配置
        public const string DATACENTER_EDITTOLERANCE_DIFFERENTIALGAP_VIEW = "Cal2UI_SystemConfiguration_DataCenter_EditToleranceOfDifferentialGapView";
        //更新、查看完整的实验室信息
        public const string DATACENTER_MANAGELABINFO_VIEW = "Cal2UI_SystemConfiguration_DataCenter_ManageLabInfoView";
        //查看误差曲线
        public const string DATACENTER_VIEWERRORCHART_VIEW = "Cal2UI_SystemConfiguration_DataCenter_ViewErrorChartView";

        /// <summary>
        /// The value ends without View, unlike the other DataCenter configuration keys around it.
        /// </summary>
        public const string DATACENTER_GETLASTTIMEPRESSUREDATA_VIEW = "Cal2UI_SystemConfiguration_DataCenter_GetLastTimePressureData";

        /// <summary>
        /// Standard-management key under the same Cal2UI_SystemConfiguration_DataCenter_ prefix as
        /// the tolerance, lab-info and error-chart keys above.
        /// </summary>
        public const string DATACENTER_MANAGESTANDARD_VIEW = "Cal2UI_SystemConfiguration_DataCenter_ManageStandardView";

        #endregion

        /// <summary>
        /// The UUT info management key and the calibration-profile creation keys below share
        /// Cal2UI_SystemConfiguration_DataCenter_.
        /// </summary>
        public const string DATACENTER_MANAGEUUTINFO_VIEW = "Cal2UI_SystemConfiguration_DataCenter_ManageUUTInfoView";
        public const string DATACENTER_NEWCALIBRATIONPROFILE_VIEW = "Cal2UI_SystemConfiguration_DataCenter_NewCalibrationProfileView";
        // cst新增的压力数据集
        public const string DATACENTER_NEWPRESSURECONTROLLER_CALIBRATIONPROFILE_VIEW = "Cal2UI_SystemConfiguration_DataCenter_NewPressureControllerCalibrationProfileView";
        /// <summary>
        /// The E profile, controller profile and regulator profile keys are variants of
        /// NewCalibrationProfileView with a word inserted after New.
        /// </summary>
        public const string DATACENTER_NEWECALIBRATIONPROFILE_VIEW = "Cal2UI_SystemConfiguration_DataCenter_NewECalibrationProfileView";
        public const string DATACENTER_NEWPRESSUREREGULATORCALIBRATIONPROFILE_VIEW = "Cal2UI_SystemConfiguration_DataCenter_NewPressureRegulatorCalibrationProfileView";

        /// <summary>
        /// Export data key under the shorter Cal2UI_DataCenter_ prefix.
        /// </summary>
        public const string DATACENTER_EXPORTDATA_VIEW = "Cal2UI_DataCenter_ExportDataView";

        //批量Excel操作
        public const string BATCH_EXPORT_DOCUMENT_VIEW = "Cal2UI_SoftwareBusiness_ExportProgressView";


        //导入CertInfo  ||检定结果字典全部替换不合格原因，拒检原因

        public const string NOTPASS_CAUSE_TESTITEM_VIEW = "Cal2UI_SoftwareBusiness_NotPassCauseOfTestItemView";


        //项目字典管理
        public const string SYSTEM_DICTIONARY_VIEW = "Cal2UI_System_DictionaryManagementView";


        //<!--放行说明--> 其他模块也用到了
        public const string STATION_TEST_RESULT_ITEM_NOTE_SELECT_VIEW = "Cal2UI_SoftwareBusiness_StationTestResultItemNoteSelectView";

        //修改证书备注
        public const string CERTIFICATECENTER_EDITCERTREMARK_VIEW = "Cal2UI_CalCertificate_CertRemarkEditView";
        //证书批量操作
        public const string CERTIFICATECENTER_BATCHOPERATION_VIEW = "Cal2UI_CalCertificate_BatchOperationView";


        /// <summary>
        /// Permission validation key in the Cal2UI_SoftwareBusiness_ group.
        /// </summary>
        public const string PERMISSION_VALIDATION_VIEW = "Cal2UI_SoftwareBusiness_PermissionValidationView";
        //批量审核
        public const string BATCH_AUDIT_RECORD_VIEW = "Cal2UI_SoftwareBusiness_BatchAuditRecordView";
        /// <summary>
        /// Audit-user selection key, next to the batch audit key in the same SoftwareBusiness
        /// group.
        /// </summary>
        public const string AUDIT_USER_SELECT_VIEW = "Cal2UI_SoftwareBusiness_AuditUserSelectView";

        //复制UUT
        public const string UUTMANEGEMENT_NEWUUT_VIEW = "Cal2UI_UUT_NewUUTView";
        /// <summary>
        /// The UUT import and user-database UUT interface keys use Cal2UI_UUT_; DUT_IMPORT_VIEW
        /// after them does not.
        /// </summary>
        public const string UUT_IMPORT_VIEW = "Cal2UI_UUT_ImportUUTView";
        public const string UUT_USERDBUUT_VIEW = "Cal2UI_UUT_UserDBUUTInterfaceView";
        public const string DUT_IMPORT_VIEW = "Cal2_EmbedToolView_DutImport";

        /// <summary>
        /// Add-UUT keys per device family. The process key's value says AddProgressUUTView, while
        /// the newer process, flow and loop keys use AddNew…UUTView.
        /// </summary>
        public const string ADD_TEMPERATURE_UUT_VIEW = "Cal2UI_UUT_AddTemperatureUUTView";
        public const string ADD_PROCESS_UUT_VIEW = "Cal2UI_UUT_AddProgressUUTView";
        public const string ADD_NEWPROCESS_UUT_VIEW = "Cal2UI_UUT_AddNewProcessUUTView";
        public const string ADD_NEWFLOW_UUT_VIEW = "Cal2UI_UUT_AddNewFlowUUTView";
        public const string ADD_NEWLOOP_UUT_VIEW = "Cal2UI_UUT_AddNewLoopUUTView";

        //输入温度设备信息
        public const string EDIT_RTDTECHNICALINDICATOR_UUT_VIEW = "Cal2UI_UUT_InputRTDTechnicalIndicatorView";

        //百用表设备型号管理
        public const string DIGITALMULTIMETER_MODEL_MANAGEMENT_VIEW = "Cal2UI_UUT_MultimeterModelManagementView";

        //百用表设备型号参数设置
        public const string DIGITALMULTIMETER_MODEL_SETTINGS_VIEW = "Cal2UI_UUT_MultimeterModelSettingsView";

        //系统百用表设备型号管理
        public const string DIGITALMULTIMETER_SYSTEMMODEL_MANAGEMENT_VIEW = "Cal2UI_UUT_SystemMultimeterModelManagementView";

        #region 预约相关界面
        /// <summary>
        /// Schedule and reminder keys share Cal2UI_Schedules_. The lab-device schedule keys later
        /// mirror these three with LabDevice in place of UUT.
        /// </summary>
        public const string UUTSCHEDULE_EDITSCHEDULE_VIEW = "Cal2UI_Schedules_UUTScheduleEditorView";
        public const string UUTSCHEDULE_BUILDSCHEDULE_VIEW = "Cal2UI_Schedules_UUTBuildScheduleView";
        public const string UUTREMINDER_NEWREMINDER_VIEW = "Cal2UI_Schedules_NewUUTReminderView";
        #endregion

        #region 受检设备客户
        /// <summary>
        /// The value is entirely upper case, unlike the new-customer key that follows; comparisons
        /// are exact, so the case must be preserved.
        /// </summary>
        public const string CUSTOMER_MANAGE_VIEW = "CAL2UI_BASEDATA_CUSTOMER_MANAGE_VIEW";
        public const string CUSTOMER_NEWCUSTOMER_VIEW = "Cal2UI_BaseData_NewCustomerView";
        #endregion

        #region 受检设备型号管理
        /// <summary>
        /// DUT model details and the model management tool on the next line sit under
        /// Cal2UI_BaseData_.
        /// </summary>
        public const string DUTMODEL_EDITDUTMODEL_VIEW = "Cal2UI_BaseData_DutModelDetailsView";
        public const string DUTMODEL_DUTMODELMANAGEMENTTOOL_VIEW = "Cal2UI_BaseData_DutModelManagementToolView";

        #endregion

        #region 申请校准间隔相关界面 
        /// <summary>
        /// Calibration-period management key, a bare name with no prefix.
        /// </summary>
        public const string CALIBRATING_PERIOD_MANAGEMENT_VIEW = "CalibratingPeriodManagementView";
        #endregion


        #region 温度不确定度相关界面        
        /// <summary>
        /// Custom tolerance and custom correction keys; only the first carries the Temperature_
        /// segment.
        /// </summary>
        public const string TEMPERATURE_UUT_CUSTOM_TOLERANCE_VIEW = "Cal2UI_Temperature_NewCustomTemperatureToleranceView";
        public const string CUSTOM_CORRECTION_VIEW = "Cal2UI_NewCustomCorrectionView";

        //温度检定点管理UUT_Cal_Level_ManagementView
        public const string TEMPERATURE_UUT_CALLEVEL_MANAGEMENT_VIEW = "Cal2UI_Temperature_UUTCalLevel_Management_View";
        //补偿导线管理界面
        public const string TEMPERATURE_UUT_COMPENSATINGCABLE_MANAGEMENT_VIEW = "Cal2UI_Temperature_CompensatingCable_Management_View";

        //热电偶示值误差检定方案参数管理
        public const string TEMPERATURE_UUT_CALPARAMETER_MANAGEMENT_VIEW = "Cal2UI_Temperature_UUTCalParameter_Management_View";

        //编辑温度检定点管理UUT_Cal_Level_ManagementView
        public const string TEMPERATURE_UUT_CALLEVEL_EDIT_VIEW = "Cal2UI_Temperature_UUTCalLevel_Edit_View";
        //补偿导线编辑界面
        public const string TEMPERATURE_UUT_COMPENSATINGCABLE_EDIT_VIEW = "Cal2UI_Temperature_CompensatingCable_Edit_View";
        //编辑温度检定点管理UUT_Cal_Param_ManagementView
        public const string TEMPERATURE_UUT_CALPARAMETER_EDIT_VIEW = "Cal2UI_Temperature_UUTCalParameter_Edit_View";

        // 编辑公差
        public const string TEMPERATURE_UUT_CALLEVEL_TOLERANCE_VIEW = "Cal2UI_Temperature_UUTCalLevel_Tolerance_View";

        //修正方式
        public const string CORRECTION_VIEW = "Cal2UI_Correction_View";
        //校准策略
        public const string TEMPERATURE_CALSTRATEGY_EDIT_VIEW = "Cal2UI_Temperature_CalStrategy_Edit_View";

        /// <summary>
        /// Model diagram management and edit keys differ only in Management versus Edit. The
        /// temperature level, cable and parameter keys above use the same split.
        /// </summary>
        public const string SPACE_TEMPERATURE_FIELD_MODEL_DIAGRAM_MANAGEMENT_VIEW = "Cal2UI_Space_Temperature_Field_Model_Diagram_Management_View";
        public const string SPACE_TEMPERATURE_FIELD_MODEL_DIAGRAM_EDIT_VIEW = "Cal2UI_Space_Temperature_Field_Model_Diagram_Edit_View";
        /// <summary>
        /// Glass liquid thermometer default-info key under Cal2UI_Temperature_.
        /// </summary>
        public const string TEMPERATURE_UUT_GETDEFAULT_GLASSLIQUIDTHERMOMETER_VIEW = "Cal2UI_Temperature_GetDefaultGlassLiquidThermometerInfoView";
        //温度不确定度MANAGE
        public const string TEMPERATURE_UNCERTAINTY_MANAGEMENT_VIEW = "Cal2UI_Temperature_Uncertainty_Management_View";
        //压力不确定度MANAGE
        public const string PRESSURE_UNCERTAINTY_MANAGEMENT_VIEW = "Cal2UI_Pressure_Uncertainty_Management_View";
        //温度不确定度EDIT
        public const string TEMPERATURE_UNCERTAINTY_EDIT_VIEW = "Cal2UI_Temperature_Uncertainty_Edit_View";
        //压力不确定度EDIT
        public const string PRESSURE_UNCERTAINTY_EDIT_VIEW = "Cal2UI_Pressure_Uncertainty_Edit_View";

        //温度计算方法管理弹窗

        public const string CALCULATION_METHOD_MANAGEMENT_VIEW = "CalculationMethodManagementView";

        /// <summary>
        /// A bare value ending in ConfigView although the constant name ends with MANAGEMENT.
        /// </summary>
        public const string REFERENCE_VALUE_ROUND_METHOD_MANAGEMENT_VUEW = "ReferenceValueRoundMethodConfigView";

        /// <summary>
        /// Measurement standard management and edit keys are bare names differing only in
        /// Management and Edit.
        /// </summary>
        public const string MEASUREMENT_STANDAR_MANAGEMENT_VIEW = "MeasurementStandarManagementView";

        public const string MEASUREMENT_STANDAR_EDIT_VIEW = "MeasurementStandarEditView";


        /// <summary>
        /// A bare value without a View ending.
        /// </summary>
        public const string TEST_SOLUTION_MEASUREMENT_STANDARD = "TeatSolutionMeasurementStandard";
        /// <summary>
        /// Scan calibrator key under Cal2UI_PressureDataProgram_TaskManagement_, while the
        /// task-management keys in the system strategy region use Cal2UI_Settings_TaskManagement_.
        /// </summary>
        public const string TASKMANAGEMENT_SCAN_CALIBRATOR_VIEW = "Cal2UI_PressureDataProgram_TaskManagement_ScanCalibratorView";


        #endregion

        #region 系统配置菜单跳转
        //系统设备
        public const string SYSTEMDEVICE_NEWSYSTEMDEVICE_VIEW = "Cal2UI_SystemConfiguration_NewSystemDeviceView";
        //受检方案i
        public const string UUTPROFILE_NEWUUTPROFILE_VIEW = "Cal2ModuleConfigNewUUTProfileView";
        //检定规程
        public const string INDUSTRYNORM_NEWINDUSTRYNORM_VIEW = "Cal2ModuleConfigNewIndustryNormView";
        //测试流程
        public const string TESTPROGRAMDEFINITIOS_NEWDEFINITIONS_VIEW = "Cal2ModuleConfigNewTestProgramViewModel";
        //数据处理定义
        public const string DATAPROCESSORDEFINITIONS_NEWDEFINITIONS_VIEW = "Cal2ModuleConfigNewDataProcessorView";
        //试验方案
        public const string TESTSOLUTIONDEFINITION_NEWDEFINITION_VIEW = "Cal2UI_SystemProfiles_NewTestSolutionDefinitionView";
        //实验室管理
        public const string LABORATORY_NEWLABORATORY_VIEW = "Cal2UI_BaseData_NewLaboratoryView";
        //校准地点管理
        public const string LABORATORY_CALPLACEMANAGEMENT_VIEW = "Cal2UI_BaseData_CalPlaceManagementView";

        //实验室设备
        public const string LABDEVICE_NEWLABDEVICE_VIEWV2 = "Cal2UI_SystemConfiguration_V2NewLabDeviceView";

        //实验室批量处理设备
        public const string LABDEVICE_BATCHCREATELABDEVICE_VIEW = "Cal2UI_SystemConfiguration_BatchCreateLabDevice";

        //计量平台设备查询
        public const string LABDEVICE_QUERYLABDEVICEFROMPLATFORM_VIEW = "Cal2UI_SystemConfiguration_QueryLabDeviceFromPlatform";
        //设备校准新增修改校准数据
        public const string LABDEVICE_NEWLABCALIBRATIONRECORD_VIEW = "Cal2UI_SystemConfiguration_NewLabCalibrationRecordView";

        //新增修改环境设备
        public const string LABDEVICE_NEWENVIRONMENTDEVICE_VIEW = "Cal2UI_SystemConfiguration_NewEnvironmentDeviceView";
        //新增修改标准器具模型
        public const string LABSOLUTION_NEWLABSOLUTION_VIEW = "Cal2UI_SystemConfiguration_NewLabSolutionView";
        #endregion

        #region 标准器具-->自动更新设备证书校准间隔提醒任务

        //修改已有的预约（编辑预约任务）
        public const string LABDEVICESCHEDULE_EDITSCHEDULE_VIEW = "Cal2UI_Schedules_LabDeviceScheduleEditorView";
        //自动预约
        public const string LABDEVICESCHEDULE_BUILDSCHEDULE_VIEW = "Cal2UI_Schedules_LabDeviceBuildScheduleView";
        /// <summary>
        /// Lab-device reminder key, the LabDevice twin of UUTREMINDER_NEWREMINDER_VIEW.
        /// </summary>
        public const string LABDEVICEREMINDER_NEWREMINDER_VIEW = "Cal2UI_Schedules_NewLabDeviceReminderView";
        #endregion


        #region 标准器具管理
        /// <summary>
        /// The value says ReferenceCategorie under BaseData, with no LabDevice segment, although
        /// the constant name has one.
        /// </summary>
        public const string LABDEVICECATEGORIES_NEWCATEGORIE_VIEW = "Cal2UI_BaseData_NewReferenceCategorieView";
        #endregion

        #region 用户模板
        //证书更新配置
        public const string CERTIFICATEUPDATECONFIGURATION_VIEW = "Cal2ModuleCertificateUpdateConfigurationView";
        //记录更新配置
        public const string RECORDUPDATECONFIGURATION_VIEW = "Cal2ModuleRecordUpdateConfigurationView";
        //导入证书本体模板
        public const string IMPORTUSERTEMPLATE_CERTIFICATEBODY_VIEW = "Cal2ModuleImportCertificateBodyTemplateView";
        //导入证书封面模板
        public const string IMPORTUSERTEMPLATE_CERTIFICATECOVER_VIEW = "Cal2ModuleImportCertificateCoverTemplateView";
        //导入证报告模板
        public const string IMPORTUSERTEMPLATE_CERTIFICATEREPORT_VIEW = "Cal2ModuleImportCertificateReportTemplateView";
        //导入条码模板
        public const string IMPORTUSERTEMPLATE_BARCODE_VIEW = "Cal2ModuleImportBarcodeTemplateView";
        //导入不确定度模板
        public const string IMPORTUSERTEMPLATE_UNCERTAINTY_VIEW = "Cal2ModuleImportUncertaintyTemplateView";
        //模板标签管理
        public const string TEMPLATETAG_TEMPLATETAGMANAGEMENT_VIEW = "Cal2ModuleTemplateTagManagementView";


        //选择正在用模板
        public const string TEMPLATETAG_SELECTUSINGTEMPLATE_VIEW = "Cal2ModuleSelectUsingTemplateView";
        //导出证书弹窗选择模板
        public const string TEMPLATETAG_SELECTTEMPLATE_VIEW = "Cal2ModuleSelectTemplateView";
        //修改模板信息
        public const string TEMPLATETAG_EDITUSERTEMPLATEINFO_VIEW = "Cal2ModuleEditUserTemplateInfoView";
        //导出证书配置
        public const string EXPORTCERTIFICATE_CERTIFICATEEXPORTCONFIG_VIEW = "Cal2ModuleCertificateExportConfigView";
        //用户模板管理
        public const string USERTEMPLATECENTER_TEMPLATESETTINGS_VIEW = "Cal2UI_UserTemplateCenter_TemplateSettingsView";
        #endregion

        #region 流水号
        //新增修改流水号
        public const string SERIALNUMBER_NEWSERIALNUMBER_VIEW = "Cal2_Settings_NewSerialNumber";
        //高级配置
        public const string SERIALNUMBER_ADVANCE_SETTINGS_VIEW = "Cal2_Settings_SerialNumber_AdvanceSettings";
        #endregion

        #region 系统设置--打印机设置
        /// <summary>
        /// 系统设置中的新增打印机配置弹窗
        /// </summary>
        public const string MYSETTING_NEWPRINTERSETTING_VIEW = "Cl2UI_MySetting_NewPrinterSettingView";
        #endregion

        #region 条码设置
        /// <summary>
        /// 从数据库加载字符串
        /// </summary>
        public const string QRCODES_EXTRATEXTEXTCONTENTHELP_VIEW = "Cal2_QrCodes_ExtraTextContentHelpView";
        #endregion

        #region 系统设置--系统策略
        //校准器通讯工具
        public const string TASKMANAGEMENT_CONFIGURATION_VIEW = "Cal2UI_Settings_TaskManagement_CalibratorTaskManagementConfigView";
        /// <summary>
        /// The calibrator task-management keys from the configuration key to the test-task key
        /// share Cal2UI_Settings_TaskManagement_. The send keys differ by what is sent: DUT, lab
        /// device or test task.
        /// </summary>
        public const string TASKMANAGEMENT_VERIFYCOMMUNICATION_VIEW = "Cal2UI_Settings_TaskManagement_VerifyCalibratorCommunicationView";
        public const string TASKMANAGEMENT_CONFIGCALIBRATORCOMMUNICATION_VIEW = "Cal2UI_Settings_TaskManagement_ConfigCalibratorCommunicationView";
        public const string TASKMANAGEMENT_SENDDUTTOCALIBRATOR_VIEW = "Cal2UI_Settings_TaskManagement_SendDUTToCalibratorView";
        public const string TASKMANAGEMENT_SENDLABDEVICETOCALIBRATOR_VIEW = "Cal2UI_Settings_TaskManagement_SendLabDeviceToCalibratorView";
        public const string TASKMANAGEMENT_SENDTESTTASKTOCALIBRATOR_VIEW = "Cal2UI_Settings_TaskManagement_SendTestTaskToCalibratorView";

        /// <summary>
        /// System policy setting key under Cal2UI_Settings_, outside the TaskManagement segment.
        /// </summary>
        public const string SYSTEM_POLICY_SETTING_VIEW = "Cal2UI_Settings_SystemPolicySettingView";
        #endregion

        #region 用户管理

        /// <summary>
        /// User and user-group creation keys use Cal2UI_Users_; the reset-password key uses
        /// Cal2Module_ instead.
        /// </summary>
        public const string USERMANAGEMENT_NEWUSERMANAGEMENT_VIEW = "Cal2UI_Users_NewUserManagementView";
        public const string USERMANAGEMENT_NEWUSERGROUPMANAGEMENT_VIEW = "Cal2UI_Users_NewUserGroupManagementView";
        public const string USERMANAGEMENT_RESETTINGPASSWORD_VIEW = "Cal2Module_ResettingPasswordView";
        #endregion

        #region 我的信息
        /// <summary>
        /// Edit-my-information uses Cal2UI_Users_; change-password uses Cal2Module_, like the reset
        /// key above.
        /// </summary>
        public const string MYINFORMATION_EDITMYINFORMATION_VIEW = "Cal2UI_Users_EditMyInformationView";
        public const string MYINFORMATION_CHANGEPASSWORD_VIEW = "Cal2Module_ChangeUserPassword";
        #endregion

        #region 查看系统日志
        /// <summary>
        /// System log setting and import keys are both under Cal2UI_Users_.
        /// </summary>
        public const string VIEWSYSTEMLOG_SETTING_VIEW = "Cal2UI_Users_SystemLogSettingView";
        public const string VIEWSYSTEMLOG_IMPORTLOG_VIEW = "Cal2UI_Users_SystemLogImportView";
        #endregion

        #region Progress
        /// <summary>
        /// General progress key, separate from Cal2UI_SoftwareBusiness_ProgressShowView in the
        /// database tools region.
        /// </summary>
        public const string VIEW_PROGERSS_VIEW = "Cal2UI_ProgerssView";
        public const string VIEWSYSTEMLOG_SEARCH_VIEW = "";
        #endregion
        #region 内网版专用登录管理界面
        /// <summary>
        /// The constant name and the value are identical here, as with the other SoftwareBusiness
        /// keys in the database tools region.
        /// </summary>
        public const string Cal2UI_SoftwareBusiness_DBManagerView = "Cal2UI_SoftwareBusiness_DBManagerView";
        /// <summary>
        /// The value repeats the constant name in upper case.
        /// </summary>
        public const string UUT_HISTORICAL_ERROR_ANALYSIS_VIEW = "UUT_HISTORICAL_ERROR_ANALYSIS_VIEW";
        #endregion

        #region 数据库工具
        /// <summary>
        /// Name and value are identical, like the database manager key above.
        /// </summary>
        public const string Cal2UI_SoftwareBusiness_NewDBSettingView = "Cal2UI_SoftwareBusiness_NewDBSettingView";
        //归档管理
        public const string Cal2UI_SoftwareBusiness_ArchiverManagerView = "Cal2UI_SoftwareBusiness_ArchiverManagerView";
        //数据库合并
        public const string Cal2UI_SoftwareBusiness_DbMergerView = "Cal2UI_SoftwareBusiness_DbMergerView";
        //进度等页面通用
        public const string Cal2UI_SoftwareBusiness_ProgressShowView = "Cal2UI_SoftwareBusiness_ProgressShowView";
        //Session记录
        public const string Cal2UI_SoftwareBusiness_SessionListView = "Cal2UI_SoftwareBusiness_SessionListView";
        #endregion

        #region 用户定制

        /// <summary>
        /// User-plug search key under Cal2UI_UserPlugs_.
        /// </summary>
        public const string USERPLUGS_LANRELIXUSERPLUGS_SEARCH_VIEW = "Cal2UI_UserPlugs_LanreLixUserPlugs_Search_View";


        #endregion


        //基础数据Modules--环境设备监测
        public const string MODULE_MYLABMONITORINGDEVICE = "Module_MyLabMonitoringDevice";
        //基础数据Modules--实时查看监测信息
        public const string MODULE_REALMONITORINGENVIRONMENTINFO = "Module_RealMonitoringEnvironmentInfo";
        //基础数据Modules--查看环境信息记录
        public const string MODULE_ENVIRONMENTMONITORINGDATAVIEW = "Module_EnvironmentMonitoringDataView";
        //基础数据Modules--环境设备管理界面
        public const string MODULE_ENVIRONMENTDEVICEMANAGEMENTVIEW = "Cal2UI_SoftwareBusiness_EnvironmentDeviceManagementView";
        /// <summary>
        /// This key and the device management key above it hold Cal2UI_SoftwareBusiness_ values
        /// although their constant names start with MODULE_; the three monitoring keys before those
        /// hold Module_ values.
        /// </summary>
        public const string MODULE_MYENVIRONMENTDEVICESVIEW = "Cal2UI_SoftwareBusiness_MyEnvironmentDevicesView";

        //新手引导
        public const string BEGINNERS_GUIDES_PRESSURE_CAL = "Cal2UI_HomePage_PressureCalibrationGuideView";
        /// <summary>
        /// Temperature guide, paired with the pressure guide above under Cal2UI_HomePage_.
        /// </summary>
        public const string BEGINNERS_GUIDES_TEMPERATURE_CAL = "Cal2UI_HomePage_TemperatureCalibrationGuideView";

        //基础数据Modules--摄像头扫描功能的UI
        public const string SCAN_WEBCAMSCANNERVIEW_VIEW = "Cal2UI_Scan_WebCamScannerView";

        //基础数据Modules--搜索授检设备界面  国检库专用，搜索设备。
        public const string SEARCH_USER_UUT_VIEW = "Cal2UI_UserPlugin_SearchUUTView";


        /// <summary>
        /// The intelligent recognizer configuration, offline wait and detail keys share
        /// Cal2UI_SoftwareBusiness_. The other two values say AutoReader and AutoRecognize rather
        /// than IntelligentRecognizer.
        /// </summary>
        public const string INTELLIGENT_RECOGNIZER_CONFIGURATION_VIEW = "Cal2UI_SoftwareBusiness_IntelligentRecognizerConfigurationView";

        public const string INTELLIGENT_RECOGNIZER_OFFLINEWAIT_VIEW = "Cal2UI_SoftwareBusiness_AutoReaderOffLineWaitView";

        public const string INTELLIGENT_RECOGNIZER_Recognize_Dut_Info_Detail_View = "Cal2UI_SoftwareBusiness_AutoRecognizeDutInfoDetailView";

        #region 公共强制选择器具
        /// <summary>
        /// The value equals the constant name and begins with VM_ rather than Cal2UI_. The
        /// temperature-field VM key later adds Cal2UI_ after VM_.
        /// </summary>
        public const string VM_Temperature_NewTemperatureCalTask = "VM_Temperature_NewTemperatureCalTask";
        /// <summary>
        /// 数字压力表（JJG875—2019）检定
        /// </summary>
        public const string VIEWMODEL_DATAPROGRAM_JJG8752019_DIGITALPRESSUREGAUGE = "Cal2Pressure_JJG875_2019_DigitalPressureGaugeDataProgram";
        /// <summary>
        /// Test-program counterpart of the data-program key above; the values differ only in
        /// DataProgram versus TestProgram, both under Cal2Pressure_.
        /// </summary>
        public const string VIEWMODEL_TESTPROGRAM_JJG8752019_DIGITALPRESSUREGAUGE = "Cal2Pressure_JJG875_2019_DigitalPressureGaugeTestProgram";

        #endregion


        #region 空间温度场

        /// <summary>
        /// Space temperature field data programs use Cal2UI_PressureDataProgram_ plus a standard
        /// segment.
        /// </summary>
        public const string DATACENTER_JJF11012003_SPACETEMPERATUREFIELD_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_JJF1101_2003_DataProgramView";

        public const string DATACENTER_GBT94522012_SPACETEMPERATUREFIELD_DATAPROGRAM_VIEW = "Cal2UI_PressureDataProgram_GBT8452_2012_DataProgramView";

        /// <summary>
        /// Tolerance manager under Cal2UI_SpaceTemperatureField_. The probe manager key below names
        /// TempFieldReferenceGroupManagerView in its value rather than a probe manager.
        /// </summary>
        public const string SPACETEMPERATUREFIELD_TOLERANCEMANAGER_VIEW = "Cal2UI_SpaceTemperatureField_SpaceTemperatureFieldToleranceManagerView";

        public const string SPACETEMPERATUREFIELD_PROBEMANAGER_VIEW = "Cal2UI_SpaceTemperatureField_TempFieldReferenceGroupManagerView";

        public const string SPACETEMPERATUREFIELD_NEWPROBESOLUTION_VIEW = "Cal2UI_SpaceTemperatureField_NewTempFieldProbeSolutionView";

        public const string SPACETEMPERATUREFIELD_MANAGEPROBE_VIEW = "Cal2UI_SpaceTemperatureField_ManageProbeView";


        /// <summary>
        /// Probe correction value editor; the value ends in EditView.
        /// </summary>
        public const string SPACETEMPERATUREFIELD_PROBECORRECTIONVALUE_VIEW = "Cal2UI_SpaceTemperatureField_ProbeCorrectionEditView";


        /// <summary>
        /// Channel configuration for the space temperature field, under the same prefix.
        /// </summary>
        public const string SPACETEMPERATUREFIELD_CHANNELCONFIG_VIEW = "Cal2UI_SpaceTemperatureField_ChannelConfigView";

        /// <summary>
        /// The value puts VM_ in front of a Cal2UI_ name, unlike
        /// VM_Temperature_NewTemperatureCalTask.
        /// </summary>
        public const string VM_TEMPFIELD_NEWCALTASK = "VM_Cal2UI_SpaceTemperatureField_NewCaltask";
        #endregion



        /// <summary>
        /// The value equals the constant name.
        /// </summary>
        public const string VIEWMODEL_Thermohygrometer_NewThermohygrometerCalTask = "VIEWMODEL_Thermohygrometer_NewThermohygrometerCalTask";

        /// <summary>
        /// The thermohygrometer calibration-parameter management and edit keys mirror the
        /// temperature UUTCalParameter pair, with Thermohygrometer in place of Temperature.
        /// </summary>
        public const string THERMOHYGROMETER_UUT_CALPARAMETER_MANAGEMENT_VIEW = "Cal2UI_Thermohygrometer_UUTCalParameter_Management_View";
        //热电偶示值误差检定方案参数管理
        public const string THERMOHYGROMETER_UUT_CALPARAMETER_EDIT_VIEW = "Cal2UI_Thermohygrometer_UUTCalParameter_Edit_View";
        #endregion


    }
}
