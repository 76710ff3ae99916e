/*
 * Declares protobuf-net message contracts for a control module's reading and the extended status
 * items sent alongside it. Each ProtoMember number is a field tag on the wire, so renumbering or
 * reusing a tag breaks decoding against the device. A field missing from a message leaves its
 * property at the CLR default, such as 0, false or null. ExtendInfo is polymorphic: tags 3 and 4
 * carry the ExtendStatistics and ExtendSwitch subtypes.
 */
using System;
using ProtoBuf;

namespace Selbera.Comm.Devices.MPC2.PB
{
    /// <summary>
    /// Range and RawValueText arrive as text, while Value and TareValue arrive as doubles.
    /// </summary>
    [ProtoContract]
    public class ControlModuleInfo
    {
        /// <summary>
        /// 模块类型
        /// </summary>
        [ProtoMember(1)]
        public ModuleType ModuleType { get; set; }

        /// <summary>
        /// 模块量程
        /// </summary>
        [ProtoMember(2)]
        public string Range { get; set; }

        /// <summary>
        /// 压力值，其小数个数可以根据上面的小数个数得出，目前均为4
        /// </summary>
        [ProtoMember(3)]
        public double Value { get; set; }

        /// <summary>
        /// 质量状态
        /// </summary>
        [ProtoMember(4)]
        public MesaureState MesaureState { get; set; }

        /// <summary>
        /// 稳定性标志，0表示不稳定1表示稳定6/3添加
        /// </summary>
        [ProtoMember(5)]
        public bool Stable { get; set; }

        /// <summary>
        /// 压力类型
        /// </summary>
        [ProtoMember(6)]
        public PressureType PressureType { get; set; }

        /// <summary>
        /// 模块的滤波器状态
        /// </summary>
        [ProtoMember(7)]
        public bool IsFilterEnable { get; set; }

        /// <summary>
        /// 校零状态
        /// </summary>
        [ProtoMember(8)]
        public bool IsTareEnable { get; set; }

        /// <summary>
        /// 高度修正状态
        /// </summary>
        [ProtoMember(9)]
        public bool IsHeightCorrection { get; set; }

        /// <summary>
        /// 压力校零值
        /// </summary>
        [ProtoMember(10)]
        public double TareValue { get; set; }

        /// <summary>
        /// 压力原始值
        /// </summary>
        [ProtoMember(11)]
        public string RawValueText { get; set; }

        /// <summary>
        /// 斜率限制是否生效
        /// </summary>
        [ProtoMember(12)]
        public bool SlewRateLimitEnable { get; set; }

        /// <summary>
        /// 排气斜率限制是否生效
        /// </summary>
        [ProtoMember(13)]
        public bool VentSlewRateLimitEnable { get; set; }

        /// <summary>
        /// 设定点上下限是否生效
        /// </summary>
        [ProtoMember(14)]
        public bool SetPointLimitsEnable { get; set; }
    }

    /// <summary>
    /// Tags 3 and 4 carry subtype data, so ExtendInfo's own members cannot use them. A list of
    /// ExtendInfo decodes each item as ExtendStatistics, ExtendSwitch or the base type, depending
    /// on which of those fields is present.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(3, typeof(ExtendStatistics))]
    [ProtoInclude(4, typeof(ExtendSwitch))]
    public class ExtendInfo
    {
        /// <summary>
        /// 拓展状态显示类型
        /// </summary>
        [ProtoMember(1)]
        public ExtendType ExtendType { get; set; }

        /// <summary>
        /// 当前项是否选中
        /// </summary>
        [ProtoMember(2)]
        public bool IsSelctive { get; set; }
    }

    /// <summary>
    /// Decimals is sent separately from Value instead of being inferred from it.
    /// </summary>
    [ProtoContract]
    public class MeasureChannel
    {
        [ProtoMember(1)]
        public double Value { get; set; }

        [ProtoMember(2)]
        public int Decimals { get; set; }

        [ProtoMember(3)]
        public MeasureType Type { get; set; }
    }

    /// <summary>
    /// Tags 1 and 2 here live inside the subtype's own nested message, so they do not clash with
    /// ExtendInfo's tags 1 and 2.
    /// </summary>
    [ProtoContract]
    public class ExtendStatistics : ExtendInfo
    {
        /// <summary>
        /// 拓展状态的值
        /// </summary>
        [ProtoMember(1)]
        public string Value { get; set; }

        /// <summary>
        /// 统计单位
        /// </summary>
        [ProtoMember(2)]
        public string UnitText { get; set; }
    }

    /// <summary>
    /// Carries the current switch state, two SwitchValue entries with their own states and value
    /// text, and the switch's category.
    /// </summary>
    [ProtoContract]
    public class ExtendSwitch : ExtendInfo
    {
        [ProtoMember(1)]
        public SwitchState Current_Status { get; set; }

        [ProtoMember(2)]
        public SwitchValue SwitchValue1 { get; set; }

        [ProtoMember(3)]
        public SwitchValue SwitchValue2 { get; set; }

        [ProtoMember(4)]
        public SwitchCategory Category { get; set; }
    }

    [ProtoContract]
    public class SwitchValue
    {
        [ProtoMember(1)]
        public SwitchState Status { get; set; }


        /// <summary>
        /// Value is text, not a number.
        /// </summary>
        [ProtoMember(2)]
        public string Value { get; set; }
    }
}
