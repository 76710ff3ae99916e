/*
 * Holds one snapshot of a temperature controller's readings and settings as a mutable property
 * bag. It covers furnace and set-point temperatures, the unit, the control state, stability and
 * target flags, the measurement configuration, knob and key values, total output power and ambient
 * temperature. For the middle, external, left and right channels it also holds each heater's
 * temperature, cold-junction reference temperature and thermoelectric voltage. Every property
 * simply stores and returns its private field, with no validation, conversion or change
 * notification, so the code that fills it decides units and consistency, and any unset value keeps
 * its type default.
 */
using System;
using Selbera.Comm.Devices.TCF.Enum;
using Selbera.Domain;

namespace Selbera.Comm.Devices.TCF.Data
{
    /// <summary>
    /// [Serializable] lets serializers that honour this attribute persist or copy the object
    /// through its private fields, so renaming or retyping a backing field changes that serialized
    /// shape.
    /// </summary>
    [Serializable]
    public class ControllerInfo
    {
        private double _PV;
        /// <summary>
        /// 炉温
        /// </summary>
        public double PV
        {
            get { return _PV; }
            set { _PV = value; }
        }
        private double _SV;
        /// <summary>
        /// 设定炉温
        /// </summary>
        public double SV
        {
            get { return _SV; }
            set { _SV = value; }
        }
        private Unit _Unit;
        /// <summary>
        /// 温度单位
        /// </summary>
        public Unit Unit
        {
            get { return _Unit; }
            set { _Unit = value; }
        }
        private ControlState _State;
        /// <summary>
        /// 控制状态
        /// </summary>
        public ControlState State
        {
            get { return _State; }
            set { _State = value; }
        }
        private bool _IsStable;
        /// <summary>
        /// 当前炉温是否稳定
        /// </summary>
        public bool IsStable
        {
            get { return _IsStable; }
            set { _IsStable = value; }
        }
        private MeasureConfiguration _MeasureConfig;
        /// <summary>
        /// 当前测量方式
        /// </summary>
        public MeasureConfiguration MeasureConfig
        {
            get { return _MeasureConfig; }
            set { _MeasureConfig = value; }
        }
        /// <summary>
        /// This flag is separate from IsStable, and nothing in this class ties reaching the target
        /// to being stable, so whoever fills the snapshot sets each flag independently.
        /// </summary>
        private bool _IsReachTarget;

        public bool IsReachTarget
        {
            get { return _IsReachTarget; }
            set { _IsReachTarget = value; }
        }
        /// <summary>
        /// KeyValue and KnobPosition have no documentation and no logic here; each is stored as a
        /// double exactly as assigned.
        /// </summary>
        private double _KeyValue;
        public double KeyValue
        {
            get { return _KeyValue; }
            set { _KeyValue = value; }
        }

        private double _KnobPosition;

        public double KnobPosition
        {
            get { return _KnobPosition; }
            set { _KnobPosition = value; }
        }
        private double _OutputPower;
        /// <summary>
        /// 总输出功率
        /// </summary>
        public double OutputPower
        {
            get { return _OutputPower; }
            set { _OutputPower = value; }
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
        /// The backing field is spelled _MiddleTemperature while the property is MiddelTemperature,
        /// so anything keyed on field names, such as field-based serialization, sees the other
        /// spelling.
        /// </summary>
        private double _MiddleTemperature;
        /// <summary>
        /// 中间发热体温度 发热体1
        /// </summary>
        public double MiddelTemperature
        {
            get { return _MiddleTemperature; }
            set { _MiddleTemperature = value; }
        }
        private double _ExtTemperature;
        /// <summary>
        /// 外控发热体温度 发热体2
        /// </summary>
        public double ExtTemperature
        {
            get { return _ExtTemperature; }
            set { _ExtTemperature = value; }
        }
        private double _LeftTemperature;
        /// <summary>
        /// 左发热体温度
        /// </summary>
        public double LeftTemperature
        {
            get { return _LeftTemperature; }
            set { _LeftTemperature = value; }
        }
        private double _RightTemperature;
        /// <summary>
        /// 右发热体温度
        /// </summary>
        public double RightTemperature
        {
            get { return _RightTemperature; }
            set { _RightTemperature = value; }
        }
        /// <summary>
        /// Each cold-junction reference temperature pairs with the thermoelectric voltage of the
        /// same channel further down (middle, external, left, right). The class stores both values
        /// but performs no compensation itself.
        /// </summary>
        private double _MiddelCJCTemperature;
        /// <summary>
        /// 中间热电偶参考温度 发热体1
        /// </summary>
        public double MiddelCJCTemperature
        {
            get { return _MiddelCJCTemperature; }
            set { _MiddelCJCTemperature = value; }
        }
        private double _ExtCJCTemperature;
        /// <summary>
        /// 外控热电偶参考温度 发热体2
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
        private double _MiddelMillivolt;
        /// <summary>
        /// 中间热电偶热电势 发热体1
        /// 对标准热电偶必须进行冷端补偿，单位：mV 
        /// 对智能标准热电偶返回为 智能内置模块计算的温度值
        /// </summary>
        public double MiddelMillivolt
        {
            get { return _MiddelMillivolt; }
            set { _MiddelMillivolt = value; }
        }
        private double _ExtMillivolt;
        /// <summary>
        /// 外控热电偶热电势 发热体2
        /// 对标准热电偶必须进行冷端补偿，单位：mV
        /// 对智能标准热电偶返回为 智能内置模块计算的温度值
        /// </summary>
        public double ExtMillivolt
        {
            get { return _ExtMillivolt; }
            set { _ExtMillivolt = value; }
        }
        /// <summary>
        /// Unlike the middle and external voltages, the left and right voltages carry no note about
        /// smart sensors, yet the class treats all four the same way, as plain doubles.
        /// </summary>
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
    }
}
