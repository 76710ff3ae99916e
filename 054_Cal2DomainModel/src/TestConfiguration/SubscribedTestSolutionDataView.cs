/*
 * Holds one subscribed test solution's stored row together with the editable configuration behind
 * it, and converts that configuration to and from two XML strings. LoadConfig builds a
 * NewTestSolution from the row fields, has it parse SolutionDeviceConfigXML against the full
 * device list, and copies its device and interface lists onto this object. BuildConfigXML writes
 * the communication settings of those non-virtual devices. LoadReferenceConfig parses
 * ReferenceConfigXML into reference, station, temperature, blowdown and other profile properties,
 * fills defaults for whatever is absent, and returns the plain reference IDs;
 * BuildReferenceConfigXML writes the same properties under matching element names. LoadConfig has
 * to run first, because both builders and the default-filling step read the lists it sets.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Core.Interfaces;
using Cal2.Wpf.Helpers;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.MetrologyBase;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Util;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Others;
using Cal2.Wpf.ModuleBase;
using System.Windows;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Device.Base.Communications;
using Cal2.Device.Base;
using System.Reflection;
using System.Xml.Serialization;
using Cal2.Metro;
using System.Text;
using Cal2.Core;
using System.Windows.Controls;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo.Temperature;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase.Localization;
namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    ///     测试解决方案已订阅解决方案视图）(用于管理界面)
    /// </summary>
    public class SubscribedTestSolutionDataView : SimpleViewModel, ISequencedObject
    {
        #region Fields

        /// <summary>
        ///     测试解决方案
        /// </summary>
        private NewTestSolution _TestSolution;

        /// <summary>
        ///     解决方案的仪器
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _SolutionDeviceList;

        /// <summary>
        ///     解决方案的仪器接口配置
        /// </summary>
        private ObservableCollection<InterfaceDeviceConfigViewModel> _SolutionConfigs;

        /// <summary>
        ///     非虚拟的仪器列表
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _NonVirtualDeviceList;

        /// <summary>
        ///     方案校验器
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _CalibratorList;

        /// <summary>
        /// 使用的参考
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _UsingReferences = new ObservableCollection<ConfigurableDevice>();

        /// <summary>
        ///  使用的参考组
        /// </summary>
        private ObservableCollection<UsingPressureReferenceGroup> _UsingReferenceGroups = new ObservableCollection<UsingPressureReferenceGroup>();

        /// <summary>
        /// 使用的计量标准
        /// </summary>
        private List<string> _UsingMeasurementStandardInfos = new List<string>();

        /// <summary>
        /// 是否使用指定参考
        /// </summary>
        private bool _IsUsingSpecifiedReferences;

        /// <summary>
        /// 是否自动获取参考信息
        /// </summary>
        private bool _IsAutoGetRefInfo = false;

        /// <summary>
        /// 是否增员内部模式信息
        /// </summary>
        private bool _IsAddInnerModuleInfo;

        /// <summary>
        /// 当前测量参考设备ID
        /// </summary>
        private string _MeasurementReferenceDeviceID;

        /// <summary>
        /// 当前敲击模式
        /// </summary>
        private TappingMode _CurrentTapingMode = TappingMode.PrimaryTapMode;

        /// <summary>
        /// 默认参考温度传感器ID
        /// </summary>
        private string _DefaultReferenceTemperatureSensorID;

        /// <summary>
        /// 默认参考露点仪ID
        /// </summary>
        private string _DefaultReferenceDewPointMeterID;

        /// <summary>
        /// 是否启用自定义温度电参考
        /// </summary>
        private bool _EnableCustomTemperatureElectricReference;

        /// <summary>
        /// 温度电参考ID
        /// </summary>
        private string _TemperatureElectricReferenceID;

        /// <summary>
        /// 方案制冷端信息
        /// </summary>
        private SolutionCoolendProfile _CoolendProfile;

        /// <summary>
        /// 方案数据采集信息
        /// </summary>
        private SolutionDataCollectProfile _DataCollectProfile;

        /// <summary>
        /// 方案通道运行配置
        /// </summary>
        private TemperatureSolutionOtherProfile _TemperatureSolutionOtherProfile;

        /// <summary>
        /// 标准端通道信息
        /// </summary>
        private StandardSolutionProfile _StandardEndInfo = new StandardSolutionProfile();

        /// <summary>
        /// 方案通道信息
        /// </summary>
        private TemperatureSolutionChannelProfile _DefaultChannelProfile;

        /// <summary>
        /// 工作介质
        /// </summary>
        private string _WorkMedium;

        /// <summary>
        /// 执行校准之前设置介质
        /// </summary>
        private bool _SettingWorkMediumBeforeCal;

        /// <summary>
        /// 排气配置
        /// </summary>
        private BlowdownProfile _BlowndownProfile;

        /// <summary>
        /// 是否使用传统模组
        /// </summary>
        private bool _UsingTraditionalModel = true;

        /// <summary>
        /// 多通道切换开关的工位数量
        /// </summary>
        private int _StationNumber = 3;

        /// <summary>
        /// 工位信息
        /// </summary>
        private ObservableCollection<PressureStationInfo> _PressureStationInfomation = 
            new ObservableCollection<PressureStationInfo>() 
            {
                new PressureStationInfo() { StationIndex = 1 , StationCustomName = "001" },
                new PressureStationInfo() { StationIndex = 2 , StationCustomName = "002" },
                new PressureStationInfo() { StationIndex = 3 , StationCustomName = "003" }
            };

        /// <summary>
        /// 工位信息
        /// </summary>
        private ObservableCollection<PressureStationInfo> _ProcessStationInfomation =
            new ObservableCollection<PressureStationInfo>()
            {
                new PressureStationInfo() { StationIndex = 1 , StationCustomName = "001" }
            };

        /// <summary>
        /// 工位布局方法
        /// </summary>
        private LayoutMethod _StationLayoutMethod = LayoutMethod.ColumnMajor;

        /// <summary>
        /// 多通道开关的工位通道配置
        /// </summary>
        private ObservableCollection<StationChannelConfigForMultiChannelSwitch> _StationChannelConfigsForMultiChannelSwitch;

        /// <summary>
        /// 电磁阀端口ID
        /// </summary>
        private int _SolenoidValvePortId = -1;

        /// <summary>
        /// 多功能表采集数据配置
        /// </summary>
        private MultimeterDataCollectProfile _MultimeterDataCollectProfile;

        /// <summary>
        /// 是否启用安静模式
        /// </summary>
        private bool _SilentModeEnabled;

        /// <summary>
        /// 压力控制速率（钟型阀）
        /// </summary>
        private PressureControlRateProfile _PressureControlRateProfile;

        /// <summary>
        /// 集成击驱动器配置
        /// </summary>
        private IntegratedTapperProfile _IntegratedTapperProfile;

        /// <summary>
        /// 排气设备
        /// </summary>
        private VentControlDevice _VentControlDevice = VentControlDevice.Unknow;

        /// <summary>
        /// 通讯线路列表
        /// </summary>
        private ObservableCollection<CommunicationLine> _CommunicationLines;

        /// <summary>
        /// 当前的UUT型号列表（主键集合）
        /// </summary>
        private List<string> _CurrrentUUTTypeModelPrimaryKeyList;

        /// <summary>
        /// 当前选中的UUTType
        /// </summary>
        private UUTType _SelectedUUTType;
        #endregion
        #region Properties

        /// <summary>
        ///     得到或设置客户端标识
        /// </summary>
        public string ClientID { get; set; }

        /// <summary>
        ///     得到或设置订阅标识
        /// </summary>
        public string SubScriptionID { get; set; }

        /// <summary>
        ///     得到或设置方案标识
        /// </summary>
        public string SolutionID { get; set; }

        /// <summary>
        ///     得到或设置代码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        ///     得到或设置名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     得到或设置用于
        /// </summary>
        public string Scopes { get; set; }

        /// <summary>
        ///     得到或设置配置XML
        /// </summary>
        public string ConfigXml { get; set; }

        /// <summary>
        ///     得到或设置解决方案类型
        /// </summary>
        public int SolutionType { get; set; }

        /// <summary>
        ///     得到或设置一个值，该值是否实验室解决方案
        /// </summary>
        public bool IsLabSolution { get; set; }

        /// <summary>
        ///     得到或者设置一个值，该值是否启用方案
        /// </summary>
        public bool IsEnable { get; set; }

        /// <summary>
        ///     得到或设置一个值，该值是否删除
        /// </summary>
        public bool IsDelete { get; set; }

        /// <summary>
        ///     得到或设置创建日期
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        ///     得到或设置更新日期
        /// </summary>
        public DateTime UpdateDate { get; set; }

        /// <summary>
        ///     得到或设置操作者
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        ///     得到或设置方案的仪器配置XML
        /// </summary>
        public string SolutionDeviceConfigXML { get; set; }

        /// <summary>
        ///     得到或设置排序编号
        /// </summary>
        public int? SortID { get; set; }

        /// <summary>
        ///     得到或设置默认方案
        /// </summary>
        public bool? IsDefault { get; set; }

        /// <summary>
        ///     得到或设置UUT类ID
        /// </summary>
        public int UUTClassID { get; set; }
        
        /// <summary>
        ///     得到或设置资源名称
        /// </summary>
        public string ResxName { get; set; }

        /// <summary>
        /// 得到或设置参考配置Xml
        /// </summary>
        public string ReferenceConfigXML { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        [NotMapped]
        public int SequenceNumber { get; set; }

        /// <summary>
        /// 分组名称
        /// </summary>
        [NotMapped]
        public string IsLabSolutionGroupName
        {
            // Builds the group label used to split solutions by IsLabSolution, preferring
            // localized text over a fixed English fallback.
            get
            {
                // English fallback, kept whenever the localized lookup below gives null or empty
                // text.
                string result = IsLabSolution ? "Lab Solutions" : "System Solutions";
                // Looks up the label under one of two resource keys chosen by IsLabSolution; the
                // looked-up text replaces the fallback only when it has content.
                string name = IsLabSolution ? LanguageHelper.Instance.GetString("LANGS_SOFTWAREMODULES_TESTSOLUTIONS_LABSOLUTIONS")
                    : LanguageHelper.Instance.GetString("LANGS_SOFTWAREMODULES_TESTSOLUTIONS_SYSSOLUTIONS");
                if (!string.IsNullOrEmpty(name))
                    result = name;
                return result;
            }
        }

        /// <summary>
        ///     得到或设置 解决方案
        /// </summary>
        [NotMapped]
        public NewTestSolution TestSolution
        {
            // Holds the solution created by LoadConfig; GetNotNullSolutionConfigs and the
            // temperature default in LoadReferenceConfig both depend on it being set.
            get { return _TestSolution; }
            // Goes through the base-class SetPropertyValue helper with a property expression,
            // unlike the four device-list setters below, which only store the field.
            set { SetPropertyValue(ref _TestSolution, value, () => TestSolution); }
        }
        
        /// <summary>
        ///     得到或设置 解决方案的仪器
        /// </summary>
        [NotMapped]
        public ObservableCollection<ConfigurableDevice> SolutionDeviceList
        {
            // Has no initializer, so it stays null until LoadConfig copies it from the
            // NewTestSolution.
            get { return _SolutionDeviceList; }
            set
            {
                // Stores the passed collection without calling SetPropertyValue, so this
                // assignment does not go through the same path as most properties here.
                _SolutionDeviceList = value;
            }
        }

        /// <summary>
        ///     得到或设置解决方案的仪器接口配置
        /// </summary>
        [NotMapped]
        public ObservableCollection<InterfaceDeviceConfigViewModel> SolutionConfigs
        {
            // Interface configurations copied from the solution by LoadConfig; null before that.
            get { return _SolutionConfigs; }
            set
            {
                // Plain assignment without SetPropertyValue, like the other lists set by
                // LoadConfig.
                _SolutionConfigs = value;
            }
        }

        /// <summary>
        ///     得到或设置 非虚拟的仪器列表
        /// </summary>
        [NotMapped]
        public ObservableCollection<ConfigurableDevice> NonVirtualDeviceList
        {
            // BuildConfigXML indexes this list without a null check, so LoadConfig must have set
            // it first; LoadReferenceConfig reads it through null-conditional calls, treating null
            // as having no devices.
            get { return _NonVirtualDeviceList; }
            set
            {
                // Plain assignment without SetPropertyValue.
                _NonVirtualDeviceList = value;
            }
        }

        /// <summary>
        ///     得到或设置方案的校验器
        /// </summary>
        [NotMapped]
        public ObservableCollection<ConfigurableDevice> CalibratorList
        {
            // Copied from the solution by LoadConfig; no other member of this class reads it.
            get { return _CalibratorList; }
            set
            {
                // Plain assignment without SetPropertyValue.
                _CalibratorList = value;
            }
        }

        /// <summary>
        /// 得到或设置当前的参考设备
        /// </summary>
        [NotMapped]
        public ObservableCollection<ConfigurableDevice> UsingReferences
        {
            // Starts as an empty collection and LoadReferenceConfig replaces it with a new empty
            // one; the reference IDs it reads are returned rather than added here.
            // BuildReferenceConfigXML writes each member's LabDeviceInfo.DeviceID.
            get { return _UsingReferences; }
            set { SetPropertyValue(ref _UsingReferences, value, () => UsingReferences); }
        }

        /// <summary>
        /// 得到或设置使用的参考组
        /// </summary>
        [NotMapped]
        public ObservableCollection<UsingPressureReferenceGroup> UsingReferenceGroups
        {
            // Each group is written with its ID, pressure range, work medium, measurement
            // reference and reference IDs, and LoadReferenceConfig rebuilds new group objects from
            // those elements.
            get { return _UsingReferenceGroups; }
            set { SetPropertyValue(ref _UsingReferenceGroups, value, () => UsingReferenceGroups); }
        }

        /// <summary>
        /// 得到或设置使用的计量标准
        /// </summary>
        [NotMapped]
        public List<string> UsingMeasurementStandardInfos
        {
            // Plain strings, written as Item elements under MeasurementStandardList and appended
            // back in the same order on load.
            get { return _UsingMeasurementStandardInfos; }
            set { SetPropertyValue(ref _UsingMeasurementStandardInfos, value, () => UsingMeasurementStandardInfos); }
        }

        /// <summary>
        /// 得到或设置UUTType
        /// </summary>
        [NotMapped]
        public int UUTTypeID { get; set; }

        /// <summary>
        /// 得到或设置是否使用指定的参考
        /// </summary>
        [NotMapped]
        public bool IsUsingSpecifiedReferences
        {
            // LoadReferenceConfig first sets this from the solution type (true only for
            // temperature solutions), and a stored non-empty IsUsingSpecifiedReference element
            // then overrides it.
            get { return _IsUsingSpecifiedReferences; }
            set { SetPropertyValue(ref _IsUsingSpecifiedReferences, value, () => IsUsingSpecifiedReferences); }
        }

        /// <summary>
        /// 得到或设置是否自动获取参考信息
        /// </summary>
        [NotMapped]
        public bool IsAutoGetRefInfo
        {
            // Stored as "1" or "0"; on load any text other than "1", or a missing element, gives
            // false.
            get { return _IsAutoGetRefInfo; }
            set { SetPropertyValue(ref _IsAutoGetRefInfo, value, () => IsAutoGetRefInfo); }
        }

        /// <summary>
        /// 得到或设置是否增加内部模组信息
        /// </summary>
        [NotMapped]
        public bool IsAddInnerModuleInfo
        {
            // Same "1"/"0" rule as IsAutoGetRefInfo: only the exact text "1" turns it on.
            get { return _IsAddInnerModuleInfo; }
            set { SetPropertyValue(ref _IsAddInnerModuleInfo, value, () => IsAddInnerModuleInfo); }
        }

        /// <summary>
        /// 得到或设置当前敲击模式
        /// </summary>
        [NotMapped]
        public TappingMode CurrentTapingMode
        {
            // Starts at TappingMode.PrimaryTapMode; written with TappingMode.Serialize and read
            // back by base-64 binary deserialization, after which SetTappingDevice pushes it to
            // the tapper device.
            get { return _CurrentTapingMode; }
            set { SetPropertyValue(ref _CurrentTapingMode, value, () => CurrentTapingMode); }
        }

        /// <summary>
        /// 得到或设置当前测量参考设备ID
        /// </summary>
        [NotMapped]
        public string MeasurementReferenceDeviceID
        {
            // LoadReferenceConfig resets it to an empty string and only restores it when specified
            // references are on and a ReferenceList element exists.
            get { return _MeasurementReferenceDeviceID; }
            set { SetPropertyValue(ref _MeasurementReferenceDeviceID, value, () => MeasurementReferenceDeviceID); }
        }

        /// <summary>
        /// 得到或设置默认参考温度传感器
        /// </summary>
        [NotMapped]
        public string DefaultReferenceTemperatureSensorID
        {
            // Written as empty text when null; reloaded whenever its element exists, so it comes
            // back as an empty string rather than null.
            get { return _DefaultReferenceTemperatureSensorID; }
            set { SetPropertyValue(ref _DefaultReferenceTemperatureSensorID, value, () => DefaultReferenceTemperatureSensorID); }
        }

        /// <summary>
        /// 得到或设置默认参考露点仪
        /// </summary>
        [NotMapped]
        public string DefaultReferenceDewPointMeterID
        {
            // Same handling as the default temperature sensor: null is written as empty text and
            // any present element is reloaded as-is.
            get { return _DefaultReferenceDewPointMeterID; }
            set { SetPropertyValue(ref _DefaultReferenceDewPointMeterID, value, () => DefaultReferenceDewPointMeterID); }
        }

        /// <summary>
        /// 得到或设置是否启用自定义温度电参考
        /// </summary>
        [NotMapped]
        public bool EnableCustomTemperatureElectricReference
        {
            // Written as "1"/"0"; on load only "1" gives true, and a missing element leaves the
            // current value untouched.
            get { return _EnableCustomTemperatureElectricReference; }
            set { SetPropertyValue(ref _EnableCustomTemperatureElectricReference, value, () => EnableCustomTemperatureElectricReference); }
        }

        /// <summary>
        /// 得到或设置温度电参考ID
        /// </summary>
        [NotMapped]
        public string TemperatureElectricReferenceID
        {
            // Written as empty text when null, under the element name TemperatureEReferenceID.
            get { return _TemperatureElectricReferenceID; }
            set { SetPropertyValue(ref _TemperatureElectricReferenceID, value, () => TemperatureElectricReferenceID); }
        }

        /// <summary>
        /// 得到或设置温度方案制冷端信息
        /// </summary>
        [NotMapped]
        public SolutionCoolendProfile CoolendProfile
        {
            // Null until loaded; both BuildReferenceConfigXML and LoadReferenceConfig create a
            // default instance when null, and loading also turns an unknown RTD wire type into
            // four-wire.
            get { return _CoolendProfile; }
            set { SetPropertyValue(ref _CoolendProfile, value, () => CoolendProfile); }
        }

        /// <summary>
        /// 得到或设置方案数据采集配置
        /// </summary>
        [NotMapped]
        public SolutionDataCollectProfile DataCollectProfile
        {
            // Both XML methods create a default instance when this is null, so after either call
            // it is never null.
            get { return _DataCollectProfile; }
            set { SetPropertyValue(ref _DataCollectProfile, value, () => DataCollectProfile); }
        }

        /// <summary>
        /// 得到或设置通道运行配置
        /// </summary>
        [NotMapped]
        public TemperatureSolutionOtherProfile TemperatureSolutionOtherProfile
        {
            // When no stored value exists, LoadReferenceConfig creates a new one and turns
            // EnabledDeviceShareStrategy off if the solution's first temperature controller device
            // is virtual.
            get { return _TemperatureSolutionOtherProfile; }
            set { SetPropertyValue(ref _TemperatureSolutionOtherProfile, value, () => TemperatureSolutionOtherProfile); }
        }

        /// <summary>
        /// 得到或设置标准端通道信息
        /// </summary>
        [NotMapped]
        public StandardSolutionProfile StandardEndInfo
        {
            // The field starts with a new instance; it is stored as base-64 binary data under
            // StandardChannel and skipped on write only when a caller has set it to null.
            get { return _StandardEndInfo; }
            set { SetPropertyValue(ref _StandardEndInfo, value, () => StandardEndInfo); }
        }

        /// <summary>
        /// 得到或设置默认的温度通道信息信息
        /// </summary>
        [NotMapped]
        public TemperatureSolutionChannelProfile  DefaultChannelProfile
        {
            // Written under the element name SolutionChannelProfile; created with defaults when
            // null before writing or after loading.
            get { return _DefaultChannelProfile; }
            set { SetPropertyValue(ref _DefaultChannelProfile, value, () => DefaultChannelProfile); }
        }

        /// <summary>
        /// 得到或设置工作介质
        /// </summary>
        [NotMapped]
        public string WorkMedium
        {
            // Written as empty text when null; reloaded whenever its element exists.
            get { return _WorkMedium; }
            set { SetPropertyValue(ref _WorkMedium, value, () => WorkMedium); }
        }

        /// <summary>
        /// 得到或设置执行校准之前设置介质
        /// </summary>
        [NotMapped]
        public bool SettingWorkMediumBeforeCal
        {
            // Only the exact text "1" gives true on load; a missing element leaves the current
            // value.
            get { return _SettingWorkMediumBeforeCal; }
            set { SetPropertyValue(ref _SettingWorkMediumBeforeCal, value, () => SettingWorkMediumBeforeCal); }
        }

        /// <summary>
        /// 得到或设置排气配置
        /// </summary>
        [NotMapped]
        public BlowdownProfile BlowndownProfile
        {
            // Always written, with a default instance created first if null; on load a missing
            // element also yields a new instance, and its Enable and Tip flags are forced off when
            // the global supply-blowdown setting is hidden.
            get { return _BlowndownProfile; }
            set { SetPropertyValue(ref _BlowndownProfile, value, () => BlowndownProfile); }
        }

        /// <summary>
        /// 得到或设置是否使用传统的模组布局
        /// </summary>
        [NotMapped]
        public bool UsingTraditionalModel
        {
            // Defaults to true; LoadReferenceConfig sets it to the opposite of whether an
            // instrument recognizer is present, and then a stored element may override that.
            get { return _UsingTraditionalModel; }
            set { SetPropertyValue(ref _UsingTraditionalModel, value, () => UsingTraditionalModel); }
        }

        /// <summary>
        /// 得到或设置多通道切换开关的工位数量
        /// </summary>
        [NotMapped]
        public int StationNumber
        {
            // Defaults to 3, matching the three stations preset in PressureStationInfomation; when
            // no station list is stored, LoadReferenceConfig generates this many stations.
            get { return _StationNumber; }
            set { SetPropertyValue(ref _StationNumber, value, () => StationNumber); }
        }

        /// <summary>
        /// 得到或设置工位信息
        /// </summary>
        [NotMapped]
        public ObservableCollection<PressureStationInfo> PressureStationInfomation
        {
            // Preset with three stations named 001, 002 and 003 (the initializer leaves IsEnable
            // unset); stored as base-64 binary data.
            get { return _PressureStationInfomation; }
            set { SetPropertyValue(ref _PressureStationInfomation, value, () => PressureStationInfomation); }
        }

        /// <summary>
        /// 得到或设置工位信息
        /// </summary>
        [NotMapped]
        public ObservableCollection<PressureStationInfo> ProcessStationInfomation
        {
            // Preset with a single station, yet when the stored XML has no process station list it
            // is regenerated with StationNumber entries, e.g. three by default.
            get { return _ProcessStationInfomation; }
            set { SetPropertyValue(ref _ProcessStationInfomation, value, () => ProcessStationInfomation); }
        }

        /// <summary>
        /// 得到或设置工位布局方式
        /// </summary>
        [NotMapped]
        public LayoutMethod StationLayoutMethod
        {
            // Stored as the enum's integer value; on load a missing, non-numeric or undefined
            // number falls back to ColumnMajor.
            get { return _StationLayoutMethod; }
            set { SetPropertyValue(ref _StationLayoutMethod, value, () => StationLayoutMethod); }
        }

        /// <summary>
        /// 得到或多通道开关的通讯通道配置
        /// </summary>
        [NotMapped]
        public ObservableCollection<StationChannelConfigForMultiChannelSwitch> StationChannelConfigsForMultiChannelSwitch
        {
            // Has no initializer, so it stays null unless loaded; BuildReferenceConfigXML writes
            // it only when non-null.
            get { return _StationChannelConfigsForMultiChannelSwitch; }
            set { SetPropertyValue(ref _StationChannelConfigsForMultiChannelSwitch, value, () => StationChannelConfigsForMultiChannelSwitch); }
        }

        /// <summary>
        /// 得到电磁阀端口ID
        /// </summary>
        [NotMapped]
        public int SolenoidValvePortId
        {
            // Starts at -1 and is replaced on load only when the stored text parses as an int.
            get { return _SolenoidValvePortId; }
            set { SetPropertyValue(ref _SolenoidValvePortId, value, () => SolenoidValvePortId); }
        }
 
        /// <summary>
        /// 得到或设置多功能表采集数据配置
        /// </summary>
        [NotMapped]
        public MultimeterDataCollectProfile MultimeterDataCollectProfile
        {
            // Always written, with a default instance created if null; a missing element on load
            // also gives a new instance.
            get { return _MultimeterDataCollectProfile; }
            set { SetPropertyValue(ref _MultimeterDataCollectProfile, value, () => MultimeterDataCollectProfile); }
        }

        /// <summary>
        /// 得到或设置集成击驱动器配置
        /// </summary>
        [NotMapped]
        public IntegratedTapperProfile IntegratedTapperProfile
        {
            // Always written with a default instance if null; on load a missing or empty element
            // replaces it with a fresh default.
            get { return _IntegratedTapperProfile; }
            set { SetPropertyValue(ref _IntegratedTapperProfile, value, () => IntegratedTapperProfile); }
        }

        /// <summary>
        /// 得到或设置是否开启安静模式
        /// </summary>
        [NotMapped]
        public bool SilentModeEnabled
        {
            // LoadReferenceConfig first sets this from instrument-recognizer presence; when stored
            // XML exists, the element then makes it true unless its text is exactly "0", and a
            // missing element also gives true.
            get { return _SilentModeEnabled; }
            set { SetPropertyValue(ref _SilentModeEnabled, value, () => SilentModeEnabled); }
        }

        /// <summary>
        /// 得到或设置排气控制设备
        /// </summary>
        [NotMapped]
        public VentControlDevice VentControlDevice
        {
            // Starts as Unknow; written as element text and read back with Enum.TryParse. If still
            // Unknow after loading, it is inferred from CPS or junction-board devices.
            get { return _VentControlDevice; }
            set { SetPropertyValue(ref _VentControlDevice, value, () => VentControlDevice); }
        }

        /// <summary>
        /// 得到或设置压力控制速率
        /// </summary>
        [NotMapped]
        public PressureControlRateProfile PressureControlRateProfile
        {
            // Written only when non-null and never defaulted on load, so it can remain null after
            // both XML methods.
            get { return _PressureControlRateProfile; }
            set { SetPropertyValue(ref _PressureControlRateProfile, value, () => PressureControlRateProfile); }
        }

        /// <summary>
        /// 得到或设置当前定义的通讯线路
        /// </summary>
        [NotMapped]
        public ObservableCollection<CommunicationLine> CommunicationLines
        {
            // Written as one LineConfig per entry; on load an existing collection is cleared in
            // place rather than replaced.
            get { return _CommunicationLines; }
            set { SetPropertyValue(ref _CommunicationLines, value, () => CommunicationLines); }
        }

        /// <summary>
        /// 得到或设置当前的UUT型号列表（主键集合）
        /// </summary>
        [NotMapped]
        public List<string> CurrrentUUTTypeModelPrimaryKeyList
        {
            // Joined with commas on write and split on commas on load, so a key containing a comma
            // does not come back as one key.
            get { return _CurrrentUUTTypeModelPrimaryKeyList; }
            set { SetPropertyValue(ref _CurrrentUUTTypeModelPrimaryKeyList, value, () => CurrrentUUTTypeModelPrimaryKeyList); }
        }

        /// <summary>
        /// 得到或设置当前选中的UUTType
        /// </summary>
        [NotMapped]
        public UUTType SelectedUUTType
        {
            // Written as its numeric UUTTypeID, or as empty text when null, which reloads as null.
            get { return _SelectedUUTType; }
            set { SetPropertyValue(ref _SelectedUUTType, value, () => SelectedUUTType); }
        }

        #endregion

        #region Methods

        /// <summary>
        ///     加载配置
        /// </summary>
        /// <param name="AllDeviceList">所有的仪器列表</param>
        public void LoadConfig(ObservableCollection<ConfigurableDevice> AllDeviceList)
        {
            //根据指定的解决方案结果集合来创建解决方案
            _TestSolution = CreateNewTestSoltuion();
            // The solution parses SolutionDeviceConfigXML against the full device list; the lists
            // read in the following lines are those it exposes after this call.
            _TestSolution.LoadConfig(AllDeviceList,SolutionDeviceConfigXML);

            // Gives this object the solution's lists so BuildConfigXML and LoadReferenceConfig can
            // use them without going through TestSolution.
            SolutionDeviceList = _TestSolution.SolutionDeviceList;
            SolutionConfigs = _TestSolution.SolutionConfigs;
            NonVirtualDeviceList = _TestSolution.NonVirtualDeviceList;

            // Last of the copied lists; LoadConfig replaces all four on every call because it
            // builds a new solution each time.
            CalibratorList = _TestSolution.CalibratorList;
        }

        /// <summary>
        /// 获取非空的仪器接口配置
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<InterfaceDeviceConfigViewModel> GetNotNullSolutionConfigs()
        {
            // Relies on _TestSolution having been assigned by LoadConfig or the TestSolution
            // setter.
            return this._TestSolution.GetNotNullSolutionConfigs();
        }




        /// <summary>
        /// 把当前通信配置编写成Xml
        /// </summary>
        public string BuildConfigXML()
        {
            // Produces a SolutionConfiguration root with one Communication child that holds a
            // SolutionDevice per non-virtual device, e.g. two devices give two SolutionDevice
            // elements.
            XDocument result = new XDocument();
            XElement root = new XElement("SolutionConfiguration");
            result.Add(root);

            #region 通讯配置

            XElement comm = new XElement("Communication");
            root.Add(comm);
            // NonVirtualDeviceList is indexed without a null check, so LoadConfig has to have run
            // before this method.
            for (int i = 0; i < NonVirtualDeviceList.Count; i++)
            {
                XElement device = new XElement("SolutionDevice");
                // Every device gets its InnerConfigID attribute, even when it has no communication
                // configuration.
                device.SetAttributeValue("InnerConfigID", NonVirtualDeviceList[i].InnerConfigID);
                // Devices without a current communication configuration are still written, just
                // without a Communication attribute.
                if (NonVirtualDeviceList[i].CurrentCommunicationConfig != null)
                {
                    // The BuildXML result is stored as attribute text, so any markup in it is
                    // escaped instead of becoming child elements.
                    device.SetAttributeValue("Communication", NonVirtualDeviceList[i].CurrentCommunicationConfig.BuildXML());
                }
                comm.Add(device);
            }
            #endregion
            // SaveOptions.None keeps indentation; XDocument.ToString does not emit an XML
            // declaration.
            return result.ToString(SaveOptions.None);
        }

        /// <summary>
        /// 把参考配置编写成Xml
        /// </summary>
        public string BuildReferenceConfigXML()
        {
            // Every element written here has a reader in LoadReferenceConfig under the same name;
            // renaming one side alone makes that setting fall back to its default on reload.
            XDocument result = new XDocument();
            XElement root = new XElement("ReferenceConfiguration");
            result.Add(root);

            #region 参考配置

            XElement usingSpecifiedReference = new XElement("IsUsingSpecifiedReference");
            // Booleans are stored as "1" or "0"; LoadReferenceConfig treats only "1" as true for
            // this flag.
            usingSpecifiedReference.SetValue(IsUsingSpecifiedReferences ? "1" : "0");
            root.Add(usingSpecifiedReference);

            //增加模组的信息
            XElement addInnerModuleInfo = new XElement("IsAddInnerModuleInfo");
            addInnerModuleInfo.SetValue(IsAddInnerModuleInfo ? "1" : "0");
            root.Add(addInnerModuleInfo);

            //是否自动获取参考的信息
            XElement autoRefInfo = new XElement("IsAutoGetRefInfo");
            autoRefInfo.SetValue(IsAutoGetRefInfo ? "1" : "0");
            root.Add(autoRefInfo);

            //是否启用安静模式
            XElement silentModeEnabled = new XElement("SilentModeEnabled");
            silentModeEnabled.SetValue(SilentModeEnabled ? "1" : "0");
            root.Add(silentModeEnabled);

            //当前的敲击模式
            XElement currentTapingMode = new XElement("CurrentTapingMode");
            // Serialize output is decoded on load as base-64 binary data of a TappingMode, so the
            // two formats must stay paired.
            currentTapingMode.SetValue(CurrentTapingMode.Serialize());
            root.Add(currentTapingMode);

            // Pushes the current tapping mode to the solution's tapper as a side effect of saving;
            // nothing happens if SolutionDeviceList is null or empty.
            SetTappingDevice();

            //默认的参考温度传感器
            XElement defaultReferenceTemperatureSensorID = new XElement("DefaultReferenceTemperatureSensorID");
            // Null IDs become empty elements, which reload as empty strings rather than null.
            defaultReferenceTemperatureSensorID.SetValue(DefaultReferenceTemperatureSensorID ?? "");
            root.Add(defaultReferenceTemperatureSensorID);

            //默认的参考露点仪
            XElement defaultReferenceDewPointMeterID = new XElement("DefaultReferenceDewPointMeterID");
            defaultReferenceDewPointMeterID.SetValue(DefaultReferenceDewPointMeterID ?? "");
            root.Add(defaultReferenceDewPointMeterID);

            //当前的测量参考
            XElement measurementReferenceID = new XElement("MeasurementReferenceDeviceID");
            measurementReferenceID.SetValue(MeasurementReferenceDeviceID ?? "");
            root.Add(measurementReferenceID);

            // The ReferenceList element is omitted when nothing is selected, which reloads as no
            // reference IDs and an empty measurement reference.
            if (UsingReferences != null && UsingReferences.Count > 0)
            {
                XElement referenceRoot = new XElement("ReferenceList");
                root.Add(referenceRoot);

                foreach (ConfigurableDevice pressureReference in UsingReferences)
                {
                    // References without LabDeviceInfo are skipped, so the stored list can be
                    // shorter than UsingReferences.
                    if (pressureReference.LabDeviceInfo != null)
                    {
                        XElement deviceConfig = new XElement("Reference");
                        deviceConfig.SetValue(pressureReference.LabDeviceInfo.DeviceID);
                        referenceRoot.Add(deviceConfig);
                    }
                }
            }

            // Group data is written only when at least one group exists; LoadReferenceConfig reads
            // it back only when specified references are on.
            if(UsingReferenceGroups != null && UsingReferenceGroups.Count > 0)
            {
                XElement referenceRoot = new XElement("ReferenceGroups");
                root.Add(referenceRoot);

                foreach(UsingPressureReferenceGroup group in UsingReferenceGroups)
                {
                    XElement groupConfig = new XElement("ReferenceGroup");
                    groupConfig.SetAttributeValue("ID", group.ID);
                    referenceRoot.Add(groupConfig);

                    XElement rangeConfig = new XElement("Range");
                    // Only the P component of each range end is stored, plus the unit;
                    // LoadReferenceConfig parses Down, Up and Unit back into a PressureRange.
                    rangeConfig.SetAttributeValue("Down", group.Range.Down.P);
                    rangeConfig.SetAttributeValue("Up", group.Range.Up.P);
                    rangeConfig.SetAttributeValue("Unit", group.Range.Unit);
                    groupConfig.Add(rangeConfig);

                    XElement groupWorkMediumConfig = new XElement("WorkMedium");
                    // Null work medium is written as empty text, so every group element always has
                    // a WorkMedium child for the loader to read.
                    groupWorkMediumConfig.SetValue(group.WorkMedium ?? "");
                    groupConfig.Add(groupWorkMediumConfig);

                    XElement pressureMeasurementReferenceConfig = new XElement("MeasurementReferenceDeviceID");
                    pressureMeasurementReferenceConfig.SetValue(group.MeasurementReferenceDeviceID ?? "");
                    groupConfig.Add(pressureMeasurementReferenceConfig);

                    XElement refListConfig = new XElement("ReferenceList");
                    groupConfig.Add(refListConfig);
                    // UsingReferenceIDs is iterated directly, so every group must carry a non-null
                    // list.
                    foreach(string refID in group.UsingReferenceIDs)
                    {
                        XElement itemConfig = new XElement("Reference");
                        itemConfig.SetValue(refID);
                        refListConfig.Add(itemConfig);
                    }
                }
            }

            // Measurement standards are written only when the list has items.
            if (UsingMeasurementStandardInfos != null && UsingMeasurementStandardInfos.Count > 0)
            {
                XElement standardRoot = new XElement("MeasurementStandardList");
                root.Add(standardRoot);

                foreach (string measurementStandardInfo in UsingMeasurementStandardInfos)
                {
                    XElement itemConfig = new XElement("Item");
                    itemConfig.SetValue(measurementStandardInfo);
                    standardRoot.Add(itemConfig);
                }
            }

            // Missing profiles are created before serializing, so saving also assigns default
            // instances to these four properties.
            if (CoolendProfile == null)
                CoolendProfile = new SolutionCoolendProfile();
            if (DataCollectProfile == null)
                DataCollectProfile = new SolutionDataCollectProfile();
            if (DefaultChannelProfile == null)
                DefaultChannelProfile = new TemperatureSolutionChannelProfile();
            if (TemperatureSolutionOtherProfile == null)
                TemperatureSolutionOtherProfile = new TemperatureSolutionOtherProfile();

            XElement coolendProfile = new XElement("SolutionCoolendProfile");
            // Serialize output is stored as element text and decoded on load by base-64 binary
            // deserialization into the same type.
            coolendProfile.SetValue(CoolendProfile.Serialize());
            root.Add(coolendProfile);

            XElement dataCollectProfile = new XElement("SolutionDataCollectProfile");
            dataCollectProfile.SetValue(DataCollectProfile.Serialize());
            root.Add(dataCollectProfile);

            XElement solutionChannelProfile = new XElement("SolutionChannelProfile");
            solutionChannelProfile.SetValue(DefaultChannelProfile.Serialize());
            root.Add(solutionChannelProfile);

            XElement timeslots = new XElement("TemperatureSolutionOtherProfile");
            timeslots.SetValue(TemperatureSolutionOtherProfile.Serialize());
            root.Add(timeslots);

            XElement standardChannelConfig = new XElement("StandardChannel");
            // StandardEndInfo starts with an instance, so this element is omitted only after a
            // caller sets it to null.
            if (StandardEndInfo != null)
            {
                // Binary-serialized and base-64 encoded so the data fits as element text.
                standardChannelConfig.SetValue(Convert.ToBase64String(SerializerFactory.BinarySerialize(StandardEndInfo).GetBuffer()));
                root.Add(standardChannelConfig);
            }

            //当前的工作介质
            XElement workMediumConfig = new XElement("WorkMedium");
            workMediumConfig.SetValue(WorkMedium ?? "");
            root.Add(workMediumConfig);

            //自动设置工作介质
            XElement autoSetWorkMediumConfig = new XElement("SettingWorkMediumBeforeCal");
            autoSetWorkMediumConfig.SetValue(SettingWorkMediumBeforeCal ? "1" : "0");
            root.Add(autoSetWorkMediumConfig);

            //是否使用传统的模组模式
            XElement usingTraditionalModelConfig = new XElement("UsingTraditionalModel");
            usingTraditionalModelConfig.SetValue(UsingTraditionalModel ? "1" : "0");
            root.Add(usingTraditionalModelConfig);

            //多通道切换开关的工位数量
            XElement stationNumberConfig = new XElement("StationNumber");
            // Written as a decimal integer; LoadReferenceConfig only applies it when int.TryParse
            // succeeds.
            stationNumberConfig.SetValue(StationNumber.ToString() ?? "-1");
            root.Add(stationNumberConfig);

            //工位信息
            if(PressureStationInfomation != null)
            {
                XElement pressureStationInfomationConfig = new XElement("PressureStationInfomation");
                // The whole station collection is stored as one base-64 binary block, not as
                // per-station elements.
                pressureStationInfomationConfig.SetValue(Convert.ToBase64String(SerializerFactory.BinarySerialize(PressureStationInfomation).GetBuffer()));
                root.Add(pressureStationInfomationConfig);
            }

            //工位信息
            if (ProcessStationInfomation != null)
            {
                XElement processStationInfomationConfig = new XElement("ProcessStationInfomation");
                // Same encoding as the pressure stations, under its own element name.
                processStationInfomationConfig.SetValue(Convert.ToBase64String(SerializerFactory.BinarySerialize(ProcessStationInfomation).GetBuffer()));
                root.Add(processStationInfomationConfig);
            }

            //工位布局方式
            XElement stationLayoutMethodConfig = new XElement("StationLayoutMethod");
            // Stored as the enum's integer, not its name; the loader checks the number with
            // Enum.IsDefined before using it.
            stationLayoutMethodConfig.SetValue(((int)StationLayoutMethod).ToString() ?? "1");
            root.Add(stationLayoutMethodConfig);

            //多通道切换开关的工位通道配置
            if (StationChannelConfigsForMultiChannelSwitch != null)
            {
                XElement stationChannelConfigs = new XElement("StationChannelConfigsForMultiChannelSwitch");
                // Written only when the channel configuration list exists; otherwise the loader
                // keeps its current value.
                stationChannelConfigs.SetValue(Convert.ToBase64String(SerializerFactory.BinarySerialize(StationChannelConfigsForMultiChannelSwitch).GetBuffer()));
                root.Add(stationChannelConfigs);
            }

            //电磁阀端口ID
            XElement solenoidValvePortId = new XElement("SolenoidValvePortId");
            // Written as a decimal integer; -1 is the field's starting value.
            solenoidValvePortId.SetValue(SolenoidValvePortId.ToString() ?? "-1");
            root.Add(solenoidValvePortId);

            //温度电标准
            XElement temperatureEReferenceConfig = new XElement("TemperatureEReferenceID");
            // Element name TemperatureEReferenceID pairs with the loader's reader for
            // TemperatureElectricReferenceID.
            temperatureEReferenceConfig.SetValue(TemperatureElectricReferenceID ?? "");
            root.Add(temperatureEReferenceConfig);

            XElement enableTemperatureEReferenceConfig = new XElement("EnableCustomTemperatureEReference");
            // Same "1"/"0" encoding as the other flags.
            enableTemperatureEReferenceConfig.SetValue(EnableCustomTemperatureElectricReference ? "1" : "0");
            root.Add(enableTemperatureEReferenceConfig);

            //排气配置
            if (BlowndownProfile == null)
                BlowndownProfile = new BlowdownProfile();
            // Blowdown is always written; a null profile is replaced with a default first, which
            // also assigns that default to the property.
            XElement blowndownProfileConfig = new XElement("BlowndownProfile");
            blowndownProfileConfig.SetValue(Convert.ToBase64String(SerializerFactory.BinarySerialize(BlowndownProfile).GetBuffer()));
            root.Add(blowndownProfileConfig);

            //多功能表的采集
            if (MultimeterDataCollectProfile == null)
                MultimeterDataCollectProfile = new MultimeterDataCollectProfile();
            // Like blowdown, always written after creating a default when null.
            XElement multimeterDataCollectProfileConfig = new XElement("MultimeterDataCollectProfile");
            multimeterDataCollectProfileConfig.SetValue(Convert.ToBase64String(SerializerFactory.BinarySerialize(MultimeterDataCollectProfile).GetBuffer()));
            root.Add(multimeterDataCollectProfileConfig);

            //压力控制率
            if (PressureControlRateProfile != null)
            {
                // Unlike the blowdown and multimeter profiles, this one is skipped when null
                // rather than defaulted.
                XElement pressureControlRateProfile = new XElement("PressureControlRateProfile");
                pressureControlRateProfile.SetValue(Convert.ToBase64String(SerializerFactory.BinarySerialize(PressureControlRateProfile).GetBuffer()));
                root.Add(pressureControlRateProfile);
            }

            //默认的集成击配置
            if (IntegratedTapperProfile == null)
                IntegratedTapperProfile = new IntegratedTapperProfile();
            // Always written, with a default instance created when null.
            XElement integratedTapperProfileConfig = new XElement("IntegratedTapperProfile");
            integratedTapperProfileConfig.SetValue(Convert.ToBase64String(SerializerFactory.BinarySerialize(IntegratedTapperProfile).GetBuffer()));
            root.Add(integratedTapperProfileConfig);

            //排气控制设备
            XElement ventControlDevice = new XElement("VentControlDevice");
            // The enum value becomes the element text, which LoadReferenceConfig parses with
            // Enum.TryParse.
            ventControlDevice.SetValue(VentControlDevice);
            root.Add(ventControlDevice);

            // Written only when at least one key exists; since the loader leaves the list
            // untouched when the element is missing, saving an empty list does not clear it on
            // reload.
            if(CurrrentUUTTypeModelPrimaryKeyList != null && CurrrentUUTTypeModelPrimaryKeyList.Count > 0)
            {
                XElement UUTTypeModel = new XElement("CurrrentUUTTypeModel");
                // Keys are joined with commas, e.g. "A" and "B" give "A,B", which the loader
                // splits back into two keys.
                string temStr = string.Join(",", CurrrentUUTTypeModelPrimaryKeyList);
                #region 可以配为空
                // A list holding one empty key joins to empty text, so no Value attribute is
                // written; the loader treats a missing Value as empty text and rebuilds one empty
                // key.
                if (!string.IsNullOrEmpty(temStr))
                    UUTTypeModel.SetAttributeValue("Value", temStr);
                #endregion
                // Written as the selected type's numeric ID, or empty text when none is selected;
                // empty text fails the loader's int parse and gives null.
                UUTTypeModel.SetAttributeValue("UUTType", SelectedUUTType != null ? SelectedUUTType.UUTTypeID.ToString() : "");
                root.Add(UUTTypeModel);
            }

            // Communication lines are written only when at least one exists.
            if(CommunicationLines != null && CommunicationLines.Count > 0)
            {
                XElement Communications = new XElement("CommunicationLinesConfig");
                root.Add(Communications);
                for (int i = 0; i < CommunicationLines.Count; i++)
                {
                    XElement lineConfig = new XElement("LineConfig");
                    // A null line still produces an empty LineConfig element, which the loader
                    // skips because it has no Value attribute.
                    if (CommunicationLines[i] != null)
                    {
                        // Each line's BuildXML result is stored as attribute text and handed back
                        // to CommunicationLine.LoadConfig on reload.
                        lineConfig.SetAttributeValue("Value", CommunicationLines[i].BuildXML());
                    }
                    Communications.Add(lineConfig);
                }
            }
            #endregion
            // Same output format as BuildConfigXML: indented text without an XML declaration.
            return result.ToString(SaveOptions.None);
        }

        /// <summary>
        /// 加载参考
        /// </summary>
        /// <returns>返回参考设备ID集合</returns>
        public List<string> LoadReferenceConfig()
        {
            // Reference collections are replaced with fresh empty instances so nothing from a
            // previous load remains; other properties are only overwritten where the XML or the
            // defaults below set them.
            UsingReferences = new ObservableCollection<ConfigurableDevice>();
            UsingReferenceGroups = new ObservableCollection<UsingPressureReferenceGroup>();
            UsingMeasurementStandardInfos = new List<string>();

            // Collects only the top-level Reference IDs from ReferenceList; group references go
            // into UsingReferenceGroups instead.
            List<string> result = new List<string>();
            // Temperature solutions default to specified references and others do not; a stored
            // non-empty IsUsingSpecifiedReference element overrides this below.
            IsUsingSpecifiedReferences = false;
            if (SolutionType == TestSolutionType.Temperature.ID)
            {
                IsUsingSpecifiedReferences = true;
            }

            // Cleared so a previously loaded measurement reference does not survive when the XML
            // has no ReferenceList.
            MeasurementReferenceDeviceID = "";

            // Any non-virtual device whose communication instance is an IInstrumentRecognizer
            // turns silent mode on and traditional layout off; a null device list counts as having
            // none.
            bool isSilentModeEnabled = NonVirtualDeviceList?.FirstOrDefault(t => t.CommInstance is IInstrumentRecognizer) != null;
            SilentModeEnabled = isSilentModeEnabled;
            UsingTraditionalModel = !isSilentModeEnabled;
            #region 参考配置
            // With no stored XML, only the flags above and the default-filling step after this
            // block apply, and an empty list is returned.
            if (!string.IsNullOrEmpty(ReferenceConfigXML))
            {
                // The XML string is encoded as UTF-8 bytes and loaded through a stream; malformed
                // text makes XDocument.Load throw out of this method.
                using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(ReferenceConfigXML)))
                {
                    XDocument doc = XDocument.Load(stream);
                    XElement root = doc.Root;

                    //是否使用指定参考
                    XElement usingSpecifiedReference = root.Element("IsUsingSpecifiedReference");

                    //增加模组的信息
                    XElement addInnerModuleInfo = root.Element("IsAddInnerModuleInfo");
                    // Only the exact text "1" turns the flag on; "0", "true", empty text or a
                    // missing element leave it off.
                    if (addInnerModuleInfo != null && !string.IsNullOrEmpty(addInnerModuleInfo.Value) &&
                        addInnerModuleInfo.Value.Equals("1"))
                    {
                        IsAddInnerModuleInfo = true;
                    }
                    else
                    {
                        IsAddInnerModuleInfo = false;
                    }

                    //是否自动获取参考的信息
                    XElement autoRefInfo = root.Element("IsAutoGetRefInfo");
                    // Same rule as IsAddInnerModuleInfo: only "1" counts as true.
                    if (autoRefInfo != null && !string.IsNullOrEmpty(autoRefInfo.Value) &&
                        autoRefInfo.Value.Equals("1"))
                    {
                        IsAutoGetRefInfo = true;
                    }
                    else
                    {
                        IsAutoGetRefInfo = false;
                    }

                    //是否启用安静模式
                    XElement silentModeEnabled = root.Element("SilentModeEnabled");
                    // Silent mode uses the opposite rule: only the exact text "0" turns it off, so
                    // a missing element or any other text turns it on, overriding the device-based
                    // value set earlier.
                    if (silentModeEnabled?.Value?.Equals("0") != true)
                    {
                        SilentModeEnabled = true;
                    }
                    else
                    {
                        SilentModeEnabled = false; 
                    }

                    //当前的敲击模式
                    XElement currentTapingMode = root.Element("CurrentTapingMode");
                    // A missing or empty element keeps the current tapping mode, which is
                    // PrimaryTapMode on a fresh instance.
                    if (currentTapingMode != null && !string.IsNullOrEmpty(currentTapingMode.Value))
                    {
                        // The as cast yields null if the decoded object is not a TappingMode.
                        CurrentTapingMode = SerializerFactory.BinaryDeserialize(typeof(TappingMode), Convert.FromBase64String(currentTapingMode.Value)) as TappingMode;
                    }

                    // Applies the tapping mode just loaded or kept to the solution's tapper
                    // device.
                    SetTappingDevice();

                    //当前测量参考设备ID
                    XElement measurementReferenceID = root.Element("MeasurementReferenceDeviceID");

                    // When this element is missing or empty, IsUsingSpecifiedReferences keeps the
                    // solution-type default and no references or groups are loaded.
                    if (usingSpecifiedReference != null && !string.IsNullOrEmpty(usingSpecifiedReference.Value))
                    {
                        if (usingSpecifiedReference.Value.Equals("1"))
                        {
                            IsUsingSpecifiedReferences = true;

                            XElement usingReferenceIDs = root.Element("ReferenceList");
                            // The measurement reference ID is read only inside this branch, so
                            // without a ReferenceList it stays empty.
                            if (usingReferenceIDs != null)
                            {
                                //温度参考选择只能单选数据
                                if(measurementReferenceID != null)
                                    MeasurementReferenceDeviceID = measurementReferenceID.Value;

                                // Each Reference element's text becomes one returned ID, in
                                // document order.
                                var itemList = usingReferenceIDs.Elements("Reference");
                                foreach (XElement item in itemList)
                                {
                                    result.Add(item.Value);
                                }
                            }

                            XElement referenceGroups = root.Element("ReferenceGroups");
                            if(referenceGroups != null)
                            {
                                var groupList = referenceGroups.Elements("ReferenceGroup");
                                if(groupList != null)
                                {
                                    foreach (XElement groupItem in groupList)
                                    {
                                        UsingPressureReferenceGroup group = new UsingPressureReferenceGroup();
                                        // ID, Range, WorkMedium and MeasurementReferenceDeviceID
                                        // are read without null checks, so every stored group
                                        // needs them, as BuildReferenceConfigXML always writes
                                        // them.
                                        group.ID = groupItem.Attribute("ID").Value;

                                        XElement rangeItem = groupItem.Element("Range");
                                        XAttribute unitItem = rangeItem.Attribute("Unit");
                                        double downValue, upValue;
                                        // The range is built only when both ends parse as numbers,
                                        // neither is NaN, and a Unit attribute exists; e.g.
                                        // Down="abc" fails the parse and gives
                                        // PressureRange.Empty.
                                        if(double.TryParse(rangeItem.Attribute("Down").Value,out downValue) && 
                                            double.TryParse(rangeItem.Attribute("Up").Value, out upValue) &&
                                            !double.IsNaN(downValue) && 
                                            !double.IsNaN(upValue) &&
                                            unitItem != null)
                                        {
                                            // Unit is read again through the attribute lookup;
                                            // unitItem was checked above, so it is present here.
                                            group.Range = new PressureRange(downValue, upValue, rangeItem.Attribute("Unit").Value);
                                        }
                                        else
                                        {
                                            group.Range = PressureRange.Empty;
                                        }

                                        // An empty WorkMedium element reloads as an empty string.
                                        group.WorkMedium = groupItem.Element("WorkMedium").Value;
                                        // Per-group measurement reference, independent of the
                                        // top-level MeasurementReferenceDeviceID.
                                        group.MeasurementReferenceDeviceID = groupItem.Element("MeasurementReferenceDeviceID").Value;

                                        XElement items = groupItem.Element("ReferenceList");
                                        if(items != null)
                                        {
                                            var usingReferenceItems = items.Elements("Reference");
                                            if(usingReferenceItems != null)
                                            {
                                                foreach (var referenceID in usingReferenceItems)
                                                {
                                                    // Added to the group's existing UsingReferenceIDs
                                                    // list, which the new group object has to provide.
                                                    group.UsingReferenceIDs.Add(referenceID.Value);
                                                }
                                            }
                                        }
                                        // Groups are appended in document order to the collection
                                        // reset at the start of this method.
                                        UsingReferenceGroups.Add(group);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any value other than "1" switches specified references off, even for
                            // temperature solutions.
                            IsUsingSpecifiedReferences = false;
                        }
                    }

                    //加载计量标准
                    XElement usingMeasurementStandards = root.Element("MeasurementStandardList");
                    // Standards are read regardless of the specified-reference flag and appended
                    // to the list reset at the start of this method.
                    if (usingMeasurementStandards != null)
                    {
                        var itemList = usingMeasurementStandards.Elements("Item");
                        foreach (XElement item in itemList)
                        {
                            UsingMeasurementStandardInfos.Add(item.Value);
                        }
                    }

                    //默认参考温度传感器
                    XElement defaultReferenceTemperatureSensorID = root.Element("DefaultReferenceTemperatureSensorID");
                    // Any present element replaces the value, including with an empty string.
                    if (defaultReferenceTemperatureSensorID != null)
                        DefaultReferenceTemperatureSensorID = defaultReferenceTemperatureSensorID.Value;

                    //默认参考露点仪
                    XElement defaultReferenceDewPointMeterID = root.Element("DefaultReferenceDewPointMeterID");
                    if (defaultReferenceDewPointMeterID != null)
                        DefaultReferenceDewPointMeterID = defaultReferenceDewPointMeterID.Value;

                    // Each profile below is decoded only when its element has text; otherwise the
                    // current value stays and the null checks after the XML block supply defaults.
                    XElement coolendProfile = root.Element("SolutionCoolendProfile");
                    if (coolendProfile != null && !string.IsNullOrEmpty(coolendProfile.Value))
                    {
                        CoolendProfile = SerializerFactory.BinaryDeserialize(typeof(SolutionCoolendProfile), Convert.FromBase64String(coolendProfile.Value)) as SolutionCoolendProfile;
                    }

                    XElement dataCollectProfile = root.Element("SolutionDataCollectProfile");
                    if (dataCollectProfile != null && !string.IsNullOrEmpty(dataCollectProfile.Value))
                    {
                        DataCollectProfile = SerializerFactory.BinaryDeserialize(typeof(SolutionDataCollectProfile), Convert.FromBase64String(dataCollectProfile.Value)) as SolutionDataCollectProfile;
                    }

                    XElement solutionChannelProfile = root.Element("SolutionChannelProfile");
                    if (solutionChannelProfile != null && !string.IsNullOrEmpty(solutionChannelProfile.Value))
                    {
                        DefaultChannelProfile = SerializerFactory.BinaryDeserialize(typeof(TemperatureSolutionChannelProfile), Convert.FromBase64String(solutionChannelProfile.Value)) as TemperatureSolutionChannelProfile;
                    }

                    XElement otherProfile = root.Element("TemperatureSolutionOtherProfile");
                    if (otherProfile != null && !string.IsNullOrEmpty(otherProfile.Value))
                    {
                        TemperatureSolutionOtherProfile = SerializerFactory.BinaryDeserialize(typeof(TemperatureSolutionOtherProfile), Convert.FromBase64String(otherProfile.Value)) as TemperatureSolutionOtherProfile;
                    }

                    XElement standardChannelConfig = root.Element("StandardChannel");
                    if (standardChannelConfig != null && !string.IsNullOrEmpty(standardChannelConfig.Value))
                    {
                        // A missing element keeps the current StandardEndInfo, which starts as a
                        // fresh instance.
                        StandardEndInfo = SerializerFactory.BinaryDeserialize(typeof(StandardSolutionProfile), Convert.FromBase64String(standardChannelConfig.Value)) as StandardSolutionProfile;
                    }

                    //当前的工作介质
                    XElement workMediumConfig = root.Element("WorkMedium");
                    // Any present element replaces the work medium, including with an empty
                    // string.
                    if (workMediumConfig != null)
                        WorkMedium = workMediumConfig.Value;

                    //自动设置工作介质
                    XElement autoSetWorkMediumConfig = root.Element("SettingWorkMediumBeforeCal");
                    // Only the exact text "1" sets it; any other present value sets false, and a
                    // missing element leaves the current value.
                    if (autoSetWorkMediumConfig != null)
                        SettingWorkMediumBeforeCal = autoSetWorkMediumConfig.Value.Equals("1");

                    //是否使用传统的模组模式
                    XElement usingTraditionalModelConfig = root.Element("UsingTraditionalModel");
                    // A present element overrides the value derived from the instrument recognizer
                    // above; "1" is the only text that gives true.
                    if (usingTraditionalModelConfig != null)
                        UsingTraditionalModel = usingTraditionalModelConfig.Value.Equals("1");

                    //多通道切换开关的工位数量
                    XElement stationNumberConfig = root.Element("StationNumber");
                    // station starts at -1 but is applied only when TryParse succeeds, e.g. "4"
                    // sets four stations while "x" keeps the previous StationNumber.
                    int station = -1;
                    if (stationNumberConfig != null && int.TryParse(stationNumberConfig.Value, out station))
                        StationNumber = station;

                    //工位信息
                    XElement pressureStationInfomationConfig = root.Element("PressureStationInfomation");
                    // A stored list always wins; generation from StationNumber happens only when
                    // the element is missing or empty.
                    if (pressureStationInfomationConfig != null && !string.IsNullOrEmpty(pressureStationInfomationConfig.Value))
                    {
                        PressureStationInfomation = SerializerFactory.BinaryDeserialize(typeof(ObservableCollection<PressureStationInfo>), Convert.FromBase64String(pressureStationInfomationConfig.Value)) as ObservableCollection<PressureStationInfo>;
                    }else if (StationNumber > 0)
                    {
                        // Generated stations take indexes 1 to StationNumber, e.g. 4 gives
                        // stations 001 to 004, all enabled; with 0 or less the existing list
                        // stays.
                        PressureStationInfomation = new ObservableCollection<PressureStationInfo>();
                        for (int i = 0; i < StationNumber; i++)
                        {
                            // ToString("000") zero-pads to three digits, so station 12 is named
                            // 012 and station 1000 keeps all four digits.
                            PressureStationInfomation.Add( new PressureStationInfo() { StationIndex = i + 1, StationCustomName = (i + 1).ToString("000"), IsEnable = true });
                        }
                    }

                    //工位信息
                    XElement processStationInfomationConfig = root.Element("ProcessStationInfomation");
                    if (processStationInfomationConfig != null && !string.IsNullOrEmpty(processStationInfomationConfig.Value))
                    {
                        ProcessStationInfomation = SerializerFactory.BinaryDeserialize(typeof(ObservableCollection<PressureStationInfo>), Convert.FromBase64String(processStationInfomationConfig.Value)) as ObservableCollection<PressureStationInfo>;
                    }
                    else if (StationNumber > 0)
                    {
                        // Process stations follow the same rule, so a missing element replaces the
                        // single preset station with StationNumber generated ones.
                        ProcessStationInfomation = new ObservableCollection<PressureStationInfo>();
                        for (int i = 0; i < StationNumber; i++)
                        {
                            ProcessStationInfomation.Add(new PressureStationInfo() { StationIndex = i + 1, StationCustomName = (i + 1).ToString("000"), IsEnable = true });
                        }
                    }

                    //工位布局方式
                    XElement stationLayoutMethodConfig = root.Element("StationLayoutMethod");
                    // ColumnMajor is the fallback for a missing, non-numeric or undefined value.
                    LayoutMethod stationLayoutMethod = LayoutMethod.ColumnMajor;
                    int layoutConfig = (int)stationLayoutMethod;
                    if (stationLayoutMethodConfig != null && int.TryParse(stationLayoutMethodConfig.Value, out layoutConfig))
                    {
                        // Enum.IsDefined rejects numbers with no named member, e.g. a stored 99,
                        // which keeps ColumnMajor.
                        if (Enum.IsDefined(typeof(LayoutMethod), layoutConfig))
                        {
                            stationLayoutMethod = (LayoutMethod)Enum.Parse(typeof(LayoutMethod), layoutConfig.ToString());
                        }
                    }
                    // Assigned unconditionally, so every load resets the layout to the stored or
                    // fallback value.
                    StationLayoutMethod = stationLayoutMethod;

                    //多通道切换开关的工位通道配置
                    XElement stationChannelConfigsConfig = root.Element("StationChannelConfigsForMultiChannelSwitch");
                    // A missing or empty element keeps the current channel configuration list,
                    // which may be null.
                    if (stationChannelConfigsConfig != null && !string.IsNullOrEmpty(stationChannelConfigsConfig.Value))
                        StationChannelConfigsForMultiChannelSwitch = SerializerFactory.BinaryDeserialize(typeof(ObservableCollection<StationChannelConfigForMultiChannelSwitch>), Convert.FromBase64String(stationChannelConfigsConfig.Value)) as ObservableCollection<StationChannelConfigForMultiChannelSwitch>;


                    //电磁阀端口ID
                    XElement solenoidValvePortId = root.Element("SolenoidValvePortId");
                    // port starts at -1 but is applied only when TryParse succeeds; otherwise
                    // SolenoidValvePortId keeps its current value.
                    int port = -1;
                    if (solenoidValvePortId != null && int.TryParse(solenoidValvePortId.Value, out port))
                        SolenoidValvePortId = port;

                    //是否已经启用温度电参考
                    XElement enableTemperatureEReference = root.Element("EnableCustomTemperatureEReference");
                    // Only the exact text "1" gives true; a missing element leaves the current
                    // value.
                    if (enableTemperatureEReference != null)
                        EnableCustomTemperatureElectricReference = enableTemperatureEReference.Value.Equals("1");

                    //当前使用的温度电参考
                    XElement temperatureEReference = root.Element("TemperatureEReferenceID");
                    // Any present element replaces the reference ID, including with an empty
                    // string.
                    if (temperatureEReference != null)
                        TemperatureElectricReferenceID = temperatureEReference.Value;

                    //排气配置
                    XElement blowndownProfileConfig = root.Element("BlowndownProfile");
                    // Unlike most profiles, a missing or empty blowdown element replaces the
                    // current value with a fresh default.
                    if (blowndownProfileConfig != null && !string.IsNullOrEmpty(blowndownProfileConfig.Value))
                        BlowndownProfile = SerializerFactory.BinaryDeserialize(typeof(BlowdownProfile), Convert.FromBase64String(blowndownProfileConfig.Value)) as BlowdownProfile;
                    else
                        BlowndownProfile = new BlowdownProfile();

                    //多功能表的采集
                    XElement multimeterDataCollectProfileConfig = root.Element("MultimeterDataCollectProfile");
                    // A missing or empty element also resets the multimeter profile to a fresh
                    // default.
                    if (multimeterDataCollectProfileConfig != null && !string.IsNullOrEmpty(multimeterDataCollectProfileConfig.Value))
                        MultimeterDataCollectProfile = SerializerFactory.BinaryDeserialize(typeof(MultimeterDataCollectProfile), Convert.FromBase64String(multimeterDataCollectProfileConfig.Value)) as MultimeterDataCollectProfile;
                    else
                        MultimeterDataCollectProfile = new MultimeterDataCollectProfile();

                    //压力控制率
                    XElement pressureControlRateProfileConfig = root.Element("PressureControlRateProfile");
                    // A missing element leaves PressureControlRateProfile unchanged, which may be
                    // null.
                    if (pressureControlRateProfileConfig != null && !string.IsNullOrEmpty(pressureControlRateProfileConfig.Value))
                        PressureControlRateProfile = SerializerFactory.BinaryDeserialize(typeof(PressureControlRateProfile), Convert.FromBase64String(pressureControlRateProfileConfig.Value)) as PressureControlRateProfile;

                    //默认的集成击驱动器配置
                    XElement integratedTapperConfig = root.Element("IntegratedTapperProfile");
                    // A missing or empty element resets the integrated tapper profile to a fresh
                    // default.
                    if (integratedTapperConfig != null && !string.IsNullOrEmpty(integratedTapperConfig.Value))
                    {
                        IntegratedTapperProfile = SerializerFactory.BinaryDeserialize(typeof(IntegratedTapperProfile), Convert.FromBase64String(integratedTapperConfig.Value)) as IntegratedTapperProfile;
                    }
                    else
                    {
                        IntegratedTapperProfile = new IntegratedTapperProfile();
                    }

                    //排气控制设备
                    XElement ventDeviceConfig = root.Element("VentControlDevice");
                    // Enum.TryParse accepts a member name or a numeric string; a missing element
                    // or unparsable text resets to Unknow, which the inference step below then
                    // tries to resolve.
                    if(ventDeviceConfig != null && Enum.TryParse<VentControlDevice>(ventDeviceConfig.Value,out VentControlDevice vent))
                    {
                        VentControlDevice = vent;
                    }
                    else
                    {
                        VentControlDevice = VentControlDevice.Unknow;
                    }

                    //当前的UUT型号列表
                    XElement UUTTypeModelConfig = root.Element("CurrrentUUTTypeModel");
                    // When the element is missing, the key list and SelectedUUTType keep their
                    // current values.
                    if(UUTTypeModelConfig != null)
                    {
                        // Whatever list this leaves is superseded by the split below, which
                        // assigns a new list.
                        if (CurrrentUUTTypeModelPrimaryKeyList == null)
                            CurrrentUUTTypeModelPrimaryKeyList = new List<string>();
                        else
                            CurrrentUUTTypeModelPrimaryKeyList.Clear();
                        XAttribute valueConfig = UUTTypeModelConfig.Attribute("Value");
                        // A missing Value attribute is treated as empty text, which splits into
                        // one empty key.
                        string temStr = valueConfig?.Value ?? "";
                        CurrrentUUTTypeModelPrimaryKeyList = new List<string>(temStr.Split(','));
                        XAttribute typeConfig = UUTTypeModelConfig.Attribute("UUTType");
                        // The UUTType attribute is read without a null check;
                        // BuildReferenceConfigXML always writes it together with the element.
                        string typeStr = typeConfig.Value;
                        int type;
                        // A numeric UUTType is resolved through UUTTypeHelper; the empty text
                        // written for no selection fails TryParse and gives null.
                        if (int.TryParse(typeStr, out type))
                            SelectedUUTType = UUTTypeHelper.GetUUTType(type);
                        else
                            SelectedUUTType = null;
                    }

                    //当前的通讯线路
                    UUTTypeModelConfig = root.Element("CommunicationLinesConfig");
                    // The variable named for UUT models is reused here for the communication lines
                    // element.
                    if (UUTTypeModelConfig != null)
                    {
                        // An existing collection is cleared in place rather than replaced.
                        if(CommunicationLines == null)
                            CommunicationLines = new ObservableCollection<CommunicationLine>();
                        else
                            CommunicationLines.Clear();
                        IEnumerable<XElement> lineItems = UUTTypeModelConfig.Elements("LineConfig");
                        foreach (var item in lineItems)
                        {
                            XAttribute valueAttri = item.Attribute("Value");
                            if (valueAttri != null)
                            {
                                string lineConfig = valueAttri.Value;
                                if (lineConfig != null)
                                {
                                    // Lines for which CommunicationLine.LoadConfig returns null
                                    // are dropped.
                                    CommunicationLine comunicationLine = CommunicationLine.LoadConfig(lineConfig);
                                    if (comunicationLine != null)
                                        CommunicationLines.Add(comunicationLine);
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            // Defaults are filled after parsing so that every call, including one without stored
            // XML, leaves these profiles non-null.
            if (CoolendProfile == null)
                CoolendProfile = new SolutionCoolendProfile();
            // An unknown RTD wire type becomes four-wire.
            if (CoolendProfile.WireType == RTDWireType.Unknow)
                CoolendProfile.WireType = RTDWireType.Wire4;
            if (DataCollectProfile == null)
                DataCollectProfile = new SolutionDataCollectProfile();
            if (DefaultChannelProfile == null)
                DefaultChannelProfile = new TemperatureSolutionChannelProfile();
            ConfigurableDevice tempChamberDevice;
            // Only a newly created other-profile gets the device check below; a loaded one is kept
            // as stored.
            if(TemperatureSolutionOtherProfile == null)
            {
                TemperatureSolutionOtherProfile = new TemperatureSolutionOtherProfile();
                // Needs LoadConfig to have set the device list and solution; without them the new
                // profile keeps its own defaults.
                if(SolutionDeviceList != null && TestSolution != null)
                {
                    tempChamberDevice = null;
                    // Finds the interface whose InterfaceID equals the name of
                    // ITemperatureController; the loop stops at that interface even when it has no
                    // devices.
                    foreach (var item in TestSolution.SolutionConfigs)
                    {
                        if (item.InterfaceInfo.InterfaceID.Equals(typeof(ITemperatureController).Name))
                        {
                            if (item.InterfaceSolutionDevices == null || item.InterfaceSolutionDevices.Count == 0)
                                break;
                            // Only the first device of that interface is checked; if its
                            // communication instance is virtual, device sharing is turned off in
                            // the new profile.
                            tempChamberDevice = item.InterfaceSolutionDevices[0];
                            break;
                        }
                    }
                    //找到温度箱，判断是否为虚拟
                    if (tempChamberDevice != null && tempChamberDevice.CommInstance != null && tempChamberDevice.CommInstance.IsVirtualed)
                        TemperatureSolutionOtherProfile.EnabledDeviceShareStrategy = false;
                }
            }

            // Inference runs only when no vent device came from the XML; a CPS device wins over a
            // junction board, and with neither it stays Unknow.
            if (VentControlDevice == VentControlDevice.Unknow)
            {
                // Both checks scan the non-virtual devices only, treating a null list as having
                // none.
                bool isCPS = NonVirtualDeviceList?.FirstOrDefault(t => t.CommInstance is IDriveCPS) != null;
                bool isJunctionBoard = NonVirtualDeviceList?.FirstOrDefault(t => t.CommInstance is IPressureJunctionBoard) != null;
                if(isCPS)
                {
                    VentControlDevice = VentControlDevice.CPS;
                }else if(isJunctionBoard)
                {
                    VentControlDevice = VentControlDevice.JunctionBoard;
                }
                else
                {
                    VentControlDevice = VentControlDevice.Unknow;
                }
            }
            #region 表明页面和配置文件同时存在Blowdown 时，最终界面上抛Blowdown 控件的配置以文件配置为准
            // When the global setting hides the supply blowdown configuration, the blowdown
            // profile is forced off (Enable and Tip false) whatever the stored XML said.
            if (!GlobalParam.Instance.IsShowSupplyBlowdownConfig && BlowndownProfile != null)
            {
                BlowndownProfile.Enable = false;
                BlowndownProfile.Tip = false;
            }
            #endregion


            // Returns only the top-level reference IDs; empty when specified references are off,
            // when no ReferenceList exists, or when no XML is stored.
            return result;
        }
        /// <summary>
        /// Hands CurrentTapingMode to the first solution device whose communication instance
        /// implements ITapper and stops there, so any later tapper keeps its own mode; with a null
        /// or empty SolutionDeviceList nothing happens. Both XML reference methods call it right
        /// after handling the tapping mode.
        /// </summary>
        public void SetTappingDevice()
        {
            if (SolutionDeviceList != null && SolutionDeviceList.Count > 0)
            {
                //找到敲击器，进行设置
                foreach (ConfigurableDevice item in SolutionDeviceList)
                {
                    if(item.CommInstance is ITapper)
                    {
                        var tapper = item.CommInstance as ITapper;
                        // Assigns the mode object from this view to the tapper, so the tapper
                        // receives the current mode without a separate copy step here.
                        tapper.CurrentTapingMode = CurrentTapingMode;
                        break;
                    }
                }
            }
        }

        /// <summary>
        ///     创建新的解决方案
        /// </summary>
        /// <returns>解决方案集合</returns>
        public NewTestSolution CreateNewTestSoltuion()
        {
            // Copies the row's identity and metadata into a new NewTestSolution, with SolutionID
            // becoming ID; SolutionDeviceConfigXML, ReferenceConfigXML, SortID, IsDefault and
            // UUTClassID are not copied, and LoadConfig passes the device XML separately.
            NewTestSolution subScriptionSolution = new NewTestSolution()
            {
                ID = SolutionID,
                Code = Code,
                Name = Name,
                Scopes = Scopes,
                ConfigXml = ConfigXml,
                SolutionType = SolutionType,
                IsLabSolution = IsLabSolution,
                IsEnable = IsEnable,
                IsDelete = IsDelete,
                CreateDate = CreateDate,
                UpdateDate = UpdateDate,
                Operator = Operator,
                ResxName = ResxName,
            };
            // Each call returns a new instance; LoadConfig replaces _TestSolution with it every
            // time.
            return subScriptionSolution;
        }

        /// <summary>
        /// 加载配置的其它信息
        /// </summary>
        private void LoadOtherConfig()
        {
            // Reads the UUT model keys and communication lines from SolutionDeviceConfigXML, using
            // the same element layout that BuildReferenceConfigXML writes into ReferenceConfigXML;
            // any exception is caught and ignored, leaving whatever was assigned before it.
            try
            {
                #region 加载配置的其它信息
                // A null or empty string skips parsing, leaving both properties unchanged.
                if (!string.IsNullOrEmpty(SolutionDeviceConfigXML))
                {
                    using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(SolutionDeviceConfigXML)))
                    {
                        XDocument doc = XDocument.Load(stream);

                        #region 加载方案的一些配置信息
                        XElement root = doc.Root;
                        //当前的UUT型号列表
                        XElement UUTTypeModelConfig = root.Element("CurrrentUUTTypeModel");
                        if (UUTTypeModelConfig != null)
                        {
                            if (CurrrentUUTTypeModelPrimaryKeyList == null)
                                CurrrentUUTTypeModelPrimaryKeyList = new List<string>();
                            else
                                CurrrentUUTTypeModelPrimaryKeyList.Clear();
                            XAttribute valueConfig = UUTTypeModelConfig.Attribute("Value");
                            // Here the Value attribute is required: a missing attribute throws and
                            // ends the load in the catch block, unlike LoadReferenceConfig, which
                            // treats it as empty text.
                            string temStr = valueConfig.Value;
                            CurrrentUUTTypeModelPrimaryKeyList = new List<string>(temStr.Split(','));
                            XAttribute typeConfig = UUTTypeModelConfig.Attribute("UUTType");
                            string typeStr = typeConfig.Value;
                            int type;
                            if (int.TryParse(typeStr, out type))
                                SelectedUUTType = UUTTypeHelper.GetUUTType(type);
                            else
                                SelectedUUTType = null;
                        }

                        // The variable is reused for the communication lines element, read the
                        // same way as in LoadReferenceConfig.
                        UUTTypeModelConfig = root.Element("CommunicationLinesConfig");
                        if (UUTTypeModelConfig != null)
                        {
                            if (CommunicationLines == null)
                                CommunicationLines = new ObservableCollection<CommunicationLine>();
                            else
                                CommunicationLines.Clear();
                            // Each LineConfig element contributes at most one line; elements
                            // without a Value attribute are skipped.
                            IEnumerable<XElement> lineItems = UUTTypeModelConfig.Elements("LineConfig");
                            foreach (var item in lineItems)
                            {
                                XAttribute valueAttri = item.Attribute("Value");
                                if (valueAttri != null)
                                {
                                    string lineConfig = valueAttri.Value;
                                    if (lineConfig != null)
                                    {
                                        // Lines for which CommunicationLine.LoadConfig returns
                                        // null are dropped, as in LoadReferenceConfig.
                                        CommunicationLine comunicationLine = CommunicationLine.LoadConfig(lineConfig);
                                        if (comunicationLine != null)
                                            CommunicationLines.Add(comunicationLine);
                                    }
                                }
                            }
                        }
                        #endregion

                    }
                }
                #endregion
            }
            catch (Exception)
            {
                
            }
        }

        #endregion
    }
}
