/*
 * Protobuf-net message describing an instrument: identity strings, instrument type, range,
 * accuracy, resolution, output quantity, sensor input type and address. Strings default to "" when
 * absent, while Range has no initializer.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

[ProtoContract()]
public class TdapDUTInfo : IExtensible
{
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
        return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    // 注解：以下定义所有成员字段均有缺省值，用于兼容和适配第三方实现
    [ProtoMember(1)]
    [DefaultValue("")]
    public string SerialNumber { get; set; } = "";

    /// <summary>
    /// Absent on the wire, this reads as InstrumentTypeUnknown, the zero member.
    /// </summary>
    [ProtoMember(2)]
    public TdapInstrumentType Type { get; set; }

    [ProtoMember(3)]
    [DefaultValue("")]
    public string Manufacturer { get; set; } = "";

    [ProtoMember(4)]
    [DefaultValue("")]
    public string Model { get; set; } = "";

    [ProtoMember(5)]
    [DefaultValue("")]
    public string Name { get; set; } = ""; 

    /// <summary>
    /// Nested message that stays null when not sent, so check it before reading Lrv, Urv or UnitId.
    /// </summary>
    [ProtoMember(6)]
    public TdapRange Range { get; set; }

    [ProtoMember(7)]
    public double Accuracy { get; set; }

    [ProtoMember(8)]
    public double Resolution { get; set; }

    [ProtoMember(9)]
    public TdapDataType OutputType { get; set; }

    /// <summary>
    /// Holds a TdapSensorType code, with zero meaning SensorTypeUnknown.
    /// </summary>
    [ProtoMember(10)]
    public TdapSensorType InputType { get; set; }

    [ProtoMember(11)]
    [DefaultValue("")]
    public string DeviceAddress { get; set; } = "";
}
