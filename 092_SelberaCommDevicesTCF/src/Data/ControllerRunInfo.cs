/*
 * Carries one run-status record of the controller as a plain mutable property bag. It holds the
 * error code, control state and measurement configuration, set and current temperatures, ambient
 * and heater temperatures, and per-heater powers. It also holds fan duty-cycle settings and
 * measured fan speeds, AC supply readings, rotary-knob counters, per-channel thermoelectric
 * voltages with their cold-junction reference temperatures, sensor-type strings, the
 * measuring-module temperature and the supply-rail voltages. Every property only stores and
 * returns its backing field, so ranges and units are whatever the filling code writes, and unlike
 * ControllerInfo the class is not marked [Serializable].
 */
using Selbera.Comm.Devices.TCF.Enum;

namespace Selbera.Comm.Devices.TCF.Data
{
    /// <summary>
    /// 控制器运行信息
    /// </summary>
    public class ControllerRunInfo
    {
        /// <summary>
        /// The error code is kept as a string rather than a number, so it passes through verbatim
        /// and stays null until assigned.
        /// </summary>
        private string _ErrorCode;
        /// <summary>
        /// 系统错误代码
        /// </summary>
        public string ErrorCode
        {
            get { return _ErrorCode; }
            set { _ErrorCode = value; }
        }
        private ControlState _State;
        /// <summary>
        /// 控制器控温状态（未控温、正常控温、过热停止运行）
        /// </summary>
        public ControlState State
        {
            get { return _State; }
            set { _State = value; }
        }
        private MeasureConfiguration _MeasureConfig;
        /// <summary>
        /// 控制状态（冷端补偿方式、控制方式、块温模式）
        /// 冷端补偿： 0：内部参考；1：外部参考
        /// 控制方式： 0：中间外控；1：内外双控
        /// 块温模式： 0：簇芯块温；1：尖端块温
        /// </summary>
        public MeasureConfiguration MeasureConfig
        {
            get { return _MeasureConfig; }
            set { _MeasureConfig = value; }
        }
        private double _SV;
        /// <summary>
        /// 设定温度
        /// </summary>
        public double SV
        {
            get { return _SV; }
            set { _SV = value; }
        }
        private double _PV;
        /// <summary>
        /// 当前温度 作为剩余状态返回
        /// </summary>
        public double PV
        {
            get { return _PV; }
            set { _PV = value; }
        }
        private double _EnvironmentTemperature;
        /// <summary>
        /// 环境温度
        /// </summary>
        public double EnvironmentTemperature
        {
            get { return _EnvironmentTemperature; }
            set { _EnvironmentTemperature = value; }
        }
        /// <summary>
        /// The backing field is spelled _MiddleTemperature behind the MiddelTemperature property,
        /// the same split as in ControllerInfo.
        /// </summary>
        private double _MiddleTemperature;
        /// <summary>
        /// 发热体1的温度
        /// </summary>
        public double MiddelTemperature
        {
            get { return _MiddleTemperature; }
            set { _MiddleTemperature = value; }
        }
        private double _ExtTemperature;
        /// <summary>
        /// 发热体2的温度
        /// </summary>
        public double ExtTemperature
        {
            get { return _ExtTemperature; }
            set { _ExtTemperature = value; }
        }
        /// <summary>
        /// This property has no documentation but follows the same pattern as the middle, external
        /// and right sensor-type strings further down. All four are free-form strings that stay
        /// null until set, and none is checked against a fixed list.
        /// </summary>
        private string _LeftTemperatureSensorType;

        public string LeftTemperatureSensorType
        {
            get { return _LeftTemperatureSensorType; }
            set { _LeftTemperatureSensorType = value; }
        }
        private double _LeftTemperature;
        /// <summary>
        /// 左块温度
        /// </summary>
        public double LeftTemperature
        {
            get { return _LeftTemperature; }
            set { _LeftTemperature = value; }
        }
        private double _RightTemperature;
        /// <summary>
        /// 右块温度
        /// </summary>
        public double RightTemperature
        {
            get { return _RightTemperature; }
            set { _RightTemperature = value; }
        }
        /// <summary>
        /// Power is recorded per heater for the middle, left and right heaters only. There is no
        /// external-heater power field and no total like ControllerInfo.OutputPower.
        /// </summary>
        private double _MiddlePower;
        /// <summary>
        /// 中间发热体功率
        /// </summary>
        public double MiddlePower
        {
            get { return _MiddlePower; }
            set { _MiddlePower = value; }
        }
        private double _LeftPower;
        /// <summary>
        /// 左发热体功率
        /// </summary>
        public double LeftPower
        {
            get { return _LeftPower; }
            set { _LeftPower = value; }
        }
        private double _RightPower;
        /// <summary>
        /// 右发热体功率
        /// </summary>
        public double RightPower
        {
            get { return _RightPower; }
            set { _RightPower = value; }
        }
        /// <summary>
        /// The ...Set properties hold commanded duty cycles, while ForceCoolFanSpeed and
        /// EnvirCoolFanSpeed_1/_2 further down hold measured speeds in r/min. They are unrelated
        /// fields, so writing a setting here leaves the speeds unchanged.
        /// </summary>
        private double _ForceCoolFanSpeedSet;
        /// <summary>
        /// 强制风冷风扇设定占空比
        /// </summary>
        public double ForceCoolFanSpeedSet
        {
            get { return _ForceCoolFanSpeedSet; }

            set { _ForceCoolFanSpeedSet = value; }
        }
        private double _EnvirCoolFanSpeedSet;
        /// <summary>
        /// 环境冷却风扇设定占空比
        /// </summary>
        public double EnvirCoolFanSpeedSet
        {
            get { return _EnvirCoolFanSpeedSet; }
            set { _EnvirCoolFanSpeedSet = value; }
        }
        /// <summary>
        /// This undocumented AC voltage value is stored alongside AcVotage further down. The class
        /// keeps the two independently and derives neither from the other.
        /// </summary>
        private double _AcVotageMeasure;
        public double AcVotageMeasure
        {
            get { return _AcVotageMeasure; }
            set { _AcVotageMeasure = value; }
        }

        /// <summary>
        /// The three knob values are ints, unlike the double KnobPosition in ControllerInfo, and
        /// this class converts nothing between them.
        /// </summary>
        private int _TurnButtonSwitchValue;
        /// <summary>
        /// 旋钮开关值
        /// </summary>
        public int TurnButtonSwitchValue
        {
            get { return _TurnButtonSwitchValue; }
            set { _TurnButtonSwitchValue = value; }
        }

        private int _TurnButtonAddValue;
        /// <summary>
        /// 旋钮脉冲计数值
        /// </summary>
        public int TurnButtonAddValue
        {
            get { return _TurnButtonAddValue; }
            set { _TurnButtonAddValue = value; }
        }

        private int _TurnButtonPositionValue;
        /// <summary>
        /// 旋钮位置计数值
        /// </summary>
        public int TurnButtonPositionValue
        {
            get { return _TurnButtonPositionValue; }
            set { _TurnButtonPositionValue = value; }
        }

        private double _MiddelMillivolt;
        /// <summary>
        /// 中间热电偶热电势
        /// 对智能标准热电偶读取的是智能模块计算的温度值（返回温度值的相反数）
        /// </summary>
        public double MiddelMillivolt
        {
            get { return _MiddelMillivolt; }
            set { _MiddelMillivolt = value; }
        }

        private double _ExtMillivolt;
        /// <summary>
        /// 外控热电偶热电势
        /// 对智能标准热电偶读取的是智能模块计算的温度值（返回温度值的相反数）
        /// </summary>
        public double ExtMillivolt
        {
            get { return _ExtMillivolt; }
            set { _ExtMillivolt = value; }
        }

        private double _LeftMillivolt;
        /// <summary>
        /// 左热电偶热电势
        /// </summary>
        public double LeftMillivolt
        {
            get { return _LeftMillivolt; }
            set { _LeftMillivolt = value; }
        }

        private double _RightMillivolt;
        /// <summary>
        /// 右热电偶热电势
        /// </summary>
        public double RightMillivolt
        {
            get { return _RightMillivolt; }
            set { _RightMillivolt = value; }
        }

        /// <summary>
        /// The four reference temperatures match the four thermoelectric voltages above by channel
        /// name. Keep the two sets in step when a channel is added or removed.
        /// </summary>
        private double _MiddelCJCTemperature;
        /// <summary>
        /// 中间热电偶参考温度
        /// </summary>
        public double MiddelCJCTemperature
        {
            get { return _MiddelCJCTemperature; }
            set { _MiddelCJCTemperature = value; }
        }

        private double _ExtCJCTemperature;
        /// <summary>
        /// 外控热电偶参考温度
        /// </summary>
        public double ExtCJCTemperature
        {
            get { return _ExtCJCTemperature; }
            set { _ExtCJCTemperature = value; }
        }

        private double _LeftCJCTemperature;
        /// <summary>
        /// 左热电偶参考温度
        /// </summary>
        public double LeftCJCTemperature
        {
            get { return _LeftCJCTemperature; }
            set { _LeftCJCTemperature = value; }
        }

        private double _RightCJCTemperature;
        /// <summary>
        /// 右热电偶参考温度
        /// </summary>
        public double RightCJCTemperature
        {
            get { return _RightCJCTemperature; }
            set { _RightCJCTemperature = value; }
        }

        private string _MiddelTemperatureSensorType;
        /// <summary>
        /// 中间发热体1温度传感器类型
        /// </summary>
        public string MiddelTemperatureSensorType
        {
            get { return _MiddelTemperatureSensorType; }
            set { _MiddelTemperatureSensorType = value; }
        }

        private string _ExtTemperatureSensorType;
        /// <summary>
        /// 外控发热体2温度传感器类型
        /// </summary>
        public string ExtTemperatureSensorType
        {
            get { return _ExtTemperatureSensorType; }
            set { _ExtTemperatureSensorType = value; }
        }

        private string _RightTemperatureSensorType;
        /// <summary>
        /// 右发热体温度传感器类型
        /// </summary>
        public string RightTemperatureSensorType
        {
            get { return _RightTemperatureSensorType; }
            set { _RightTemperatureSensorType = value; }
        }

        /// <summary>
        /// AC supply voltage and frequency are plain doubles, held in whatever units the decoder
        /// writes.
        /// </summary>
        private double _AcVotage;
        /// <summary>
        /// 交流电源电压
        /// </summary>
        public double AcVotage
        {
            get { return _AcVotage; }
            set { _AcVotage = value; }
        }

        private double _AcFrequency;
        /// <summary>
        /// 交流电源频率
        /// </summary>
        public double AcFrequency
        {
            get { return _AcFrequency; }
            set { _AcFrequency = value; }
        }

        private double _ForceCoolFanSpeed;
        /// <summary>
        /// 强制风冷风扇转速 单位：r/min
        /// </summary>
        public double ForceCoolFanSpeed
        {
            get { return _ForceCoolFanSpeed; }
            set { _ForceCoolFanSpeed = value; }
        }

        private double _EnvirCoolFanSpeed_1;
        /// <summary>
        /// 环境冷却风扇1风扇转速 单位：r/min
        /// </summary>
        public double EnvirCoolFanSpeed_1
        {
            get { return _EnvirCoolFanSpeed_1; }
            set { _EnvirCoolFanSpeed_1 = value; }
        }

        private double _EnvirCoolFanSpeed_2;
        /// <summary>
        /// 环境冷却风扇2风扇转速 单位：r/min
        /// </summary>
        public double EnvirCoolFanSpeed_2
        {
            get { return _EnvirCoolFanSpeed_2; }
            set { _EnvirCoolFanSpeed_2 = value; }
        }

        /// <summary>
        /// The module temperature and the +5 V, +2.5 V and -2.5 V rails are stored exactly as
        /// given. The sign of the negative rail therefore depends on the code that fills it.
        /// </summary>
        private double _MeasureModuleTemperature;
        /// <summary>
        /// 测量模块温度
        /// </summary>
        public double MeasureModuleTemperature
        {
            get { return _MeasureModuleTemperature; }
            set { _MeasureModuleTemperature = value; }
        }

        private double _P5VVotage;
        /// <summary>
        /// +5V电压
        /// </summary>
        public double P5VVotage
        {
            get { return _P5VVotage; }
            set { _P5VVotage = value; }
        }

        private double _P2_5VVotage;
        /// <summary>
        /// +2.5V电压
        /// </summary>
        public double P2_5VVotage
        {
            get { return _P2_5VVotage; }
            set { _P2_5VVotage = value; }
        }

        private double _N2_5VVotage;
        /// <summary>
        /// -2.5V电压
        /// </summary>
        public double N2_5VVotage
        {
            get { return _N2_5VVotage; }
            set { _N2_5VVotage = value; }
        }
    }
}
