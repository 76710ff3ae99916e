/*
 * Declares the abstract T01Base class with its full interface list, plus static tables that turn
 * numeric task, sensor and switch codes into category and type enums. TASK_TYPE_IDS holds exactly
 * the keys of TASK_TYPE_DICTIONARY in the same order, and TC_TYPE_ACL_DICTIONARY is the exact
 * inverse of TC_TYPE_DICTIONARY, so any code added or changed in one must be mirrored in its
 * partner. Several RTD codes share one sensor type, so RTD_TYPE_DICTIONARY cannot be reversed into
 * single codes. A duplicate key in any initializer throws when the type is first initialized. The
 * references are readonly, but the collections stay mutable and shared.
 */
using System;
using System.Collections.Generic;
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Extends;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.CalibratorTask;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Temperatures;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Util;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.ATC;
using Selbera.Comm.Devices.ATC.Data;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITasks;
using Selbera.Comm.Devices.ATC.Task.Serialization.SearchCandition;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Drivers.DriverInstaller;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Device.T01
{
    /// <summary>
    /// ATC设备的父类
    /// </summary>
    public abstract partial class T01Base : 
        ISolutionDevice,
        ITemperatureController, ITemperatureSlewrateValue, ITemperatureSlewratePercent, 
        ITemperatureField, IInnerTemperatureSensor, ITemperatureGauge, 
        ITemperatureCalibrator, IInnerColdJunctionCompensator, ITemperatureReference, 
        IInstallDriver,
        ICalibratorTask,
        IMeasuringCapability
    {
        public static readonly Version SupportTCmVFunctionMinimumVersion = new Version(1, 0, 1, 6);

        #region 项目类型

        /// <summary>
        /// 支持的报表类型列表
        /// </summary>
        public static readonly List<int> TASK_TYPE_IDS = new List<int>
        {
            200200, //铂热电阻
            200100, //镍热电阻
            200000, //铜热电阻
            200300, //钨热电阻
            200400, //热敏热电阻
            220010, //变送器
            220020, //切换器
            210000, //数字式压力表
            220000, //温控器
            210020, //双金属温度计
            210010, //充液压力温度计
            210060, //变压器温度计
            210030, //电接点式表面温度计
            210040, //数字式温度表
        };

        /// <summary>
        /// 支持的标准器类型列表
        /// </summary>
        public static readonly List<string> REFERENCE_TYPE_IDS = new List<string>
        {
            "00475EDF9FB3470C8DC814A30593924B", //铂电阻标准器类型
            "89852FE28CE446F4AF03A4EFFDBD6D82", //铜电阻标准器类型
        };

        /// <summary>
        /// 任务类型对应表
        /// </summary>
        public static readonly Dictionary<int, InstrumentCategory> TASK_TYPE_DICTIONARY = new Dictionary<int, InstrumentCategory>
        {
            { 200200, InstrumentCategory.RTD }, //铂热电阻           
            { 200100, InstrumentCategory.TC }, //镍热电阻
            { 200000, InstrumentCategory.TC }, //铜热电阻
            { 200300, InstrumentCategory.TC }, //钨热电阻
            { 200400, InstrumentCategory.Thermistor }, //热敏热电阻
            { 220010, InstrumentCategory.Transmitter }, //变送器
            { 220020, InstrumentCategory.Switch }, //切换器
            { 210000, InstrumentCategory.Gauge }, //数字式压力表
            { 220000, InstrumentCategory.TemperatureController }, //温控器
            { 210020, InstrumentCategory.BimetallicThermometer }, //双金属温度计
            { 210010, InstrumentCategory.FilledSystemThermometer }, //充液压力温度计
            { 210060, InstrumentCategory.ThermometersForTransformerWindings }, //变压器温度计
            { 210030, InstrumentCategory.Surface }, //电接点式表面温度计
            { 210040, InstrumentCategory.DigitGauge }, //数字式温度表
        };

        /// <summary>
        /// 热电阻对应表
        /// </summary>
        public static readonly Dictionary<int, RTDSensorType> RTD_TYPE_DICTIONARY = new Dictionary<int, RTDSensorType>
        {
            { 20020000, RTDSensorType.Cu50 }, //铜电阻 Cu50
            { 20021010, RTDSensorType.Cu50 }, //铜电阻 Cu50
            { 20021015, RTDSensorType.Cu50 }, //铜电阻 Cu50
            { 20021020, RTDSensorType.Cu50 }, //铜电阻 Cu50
            { 20021030, RTDSensorType.Cu50 }, //铜电阻 Cu50
            { 20021040, RTDSensorType.Cu50 }, //铜电阻 Cu50
            { 20021050, RTDSensorType.Cu50 }, //铜电阻 Cu50
            { 20021060, RTDSensorType.Cu50 }, //铜电阻 Cu50
            { 20021070, RTDSensorType.Cu50 }, //铜电阻 Cu50
            { 20021080, RTDSensorType.Cu50 }, //铜电阻 Cu50
            
            { 20020020, RTDSensorType.Cu100 }, //铜电阻 Cu100
            
            { 20020025, RTDSensorType.Cu53 }, //铜电阻 Cu53
            
            { 20020030, RTDSensorType.Cu10 }, //铜电阻 Cu10
            
            { 20020040, RTDSensorType.Cu100told }, //铜电阻 Cu100（told)

            { 20022030, RTDSensorType.Pt10 }, //铂电阻 Pt10
            
            { 20022010, RTDSensorType.Pt100 }, //铂电阻 Pt100
            { 20022020, RTDSensorType.Pt100 }, //铂电阻 Pt100
            
            { 20023000, RTDSensorType.Ni100 }, //镍电阻 Ni100
            { 20023010, RTDSensorType.Ni100 }, //镍电阻 Ni100
            { 20023020, RTDSensorType.Ni100120 }, //镍电阻 Ni100/120
            { 20023030, RTDSensorType.Ni120 }, //镍电阻 Ni120
            { 20023040, RTDSensorType.Ni100 }, //镍电阻 Ni100
            
            { 20029999, RTDSensorType.User }, //自定义类型
        };

        /// <summary>
        /// 热电偶对应表
        /// </summary>
        public static readonly Dictionary<int, TCType> TC_TYPE_DICTIONARY = new Dictionary<int, TCType>
        {
            { 20011001, TCType.B }, //B
            
            { 20000003, TCType.C }, //C
            
            { 20011002, TCType.E }, //E
            
            { 20011003, TCType.J }, //J
            
            { 20010003, TCType.K }, //（镍铬-镍硅）//K
            
            { 20011004, TCType.L }, //L(DIN 43710)
            
            { 20010004, TCType.M }, //（镍铬-铜镍）铜镍
            
            { 20010001, TCType.N }, //N
            
            { 20011005, TCType.P }, //铂铑-铂
            
            { 20011006, TCType.P2 }, //铂铑-铂铑
            
            { 20010002, TCType.R }, //R
            
            { 20000002, TCType.S }, //S
            
            { 20000001, TCType.T }, //T
            
            { 20010005, TCType.U }, //U
            
            { 20011007, TCType.W5 }, //W5
        };

        /// <summary>
        /// 热电偶对应表
        /// </summary>
        public static readonly Dictionary<TCType, int> TC_TYPE_ACL_DICTIONARY = new Dictionary<TCType, int>
        {
            { TCType.B, 20011001 }, //B
            
            { TCType.C, 20000003 }, //C
            
            { TCType.E, 20011002 }, //E
            
            { TCType.J, 20011003 }, //J
            
            { TCType.K, 20010003 }, //（镍铬-镍硅）//K
            
            { TCType.L, 20011004 }, //L(DIN 43710)
            
            { TCType.M, 20010004 }, //（镍铬-铜镍）铜镍
            
            { TCType.N, 20010001 }, //N
            
            { TCType.P, 20011005 }, //铂铑-铂
            
            { TCType.P2, 20011006 }, //铂铑-铂铑
            
            { TCType.R, 20010002 }, //R
            
            { TCType.S, 20000002 }, //S
            
            { TCType.T, 20000001 }, //T
            
            { TCType.U, 20010005 }, //U
            
            { TCType.W5, 20011007 }, //W5
        };

        /// <summary>
        /// 热敏电阻对应表
        /// </summary>
        public static readonly Dictionary<int, ThermistorType> THERMISTOR_TYPE_DICTIONARY = new Dictionary<int, ThermistorType>
        {
            { 20040010, ThermistorType.Type_001 }, //001型
            
            { 20040020, ThermistorType.Type_002 }, //002型
        };

        /// <summary>
        /// 切换类型对应表
        /// </summary>
        public static readonly Dictionary<int, SwitchCategory> SWITCH_CATEGORY_DICTIONARY = new Dictionary<int, SwitchCategory>
        {
            { 22000010, SwitchCategory.Thermoswitch }, //温度开关
            { 22000020, SwitchCategory.Thermostat }, //温度控制器
            { 22000030, SwitchCategory.LevelSwitch }, //液位开关
            { 22000040, SwitchCategory.GeneralSwitch }, //通用开关
        };
        #endregion
    }
} 
