/// <summary>
/// Declares the protobuf-net enums used by the Tdap message classes. TdapDataType names the
/// measured quantity of a channel or output, TdapInstrumentType the kind of instrument, and
/// TdapSensorType the sensor on its input. Each enum has a zero member ending in Unknown, which an
/// enum property holds when its field is absent from the data. The numbers, not the names, go on
/// the wire, so changing a value breaks reading of data written before.
/// </summary>
[global::ProtoBuf.ProtoContractAttribute()]
public enum TdapDataType
{
    DataTypeUnknown = 0,
    Pressure = 1,
    Temperature = 2,
    Humidity = 3,
    Current = 4,
    Voltage = 5,
    Resistance = 6,
    Frequency = 7,
    Percent = 8,
}

/// <summary>
/// Values run 1 to 4 and then 11 to 12, so numbers in the gap have no named member.
/// </summary>
[global::ProtoBuf.ProtoContractAttribute()]
public enum TdapInstrumentType
{
    InstrumentTypeUnknown = 0,
    PressureTransmitter = 1,
    DigitalPrssureGauge = 2,
    DigitalBarometer = 3,
    PressureSensor = 4,
    TemperatureTransmitter = 11,
    DigitalTemperatureIndicator = 12,
}

/// <summary>
/// Codes are eight-digit numbers, grouped by their leading digits. As with the other enums, the
/// number is what gets serialized.
/// </summary>
[global::ProtoBuf.ProtoContractAttribute()]
public enum TdapSensorType
{
    SensorTypeUnknown = 0,
    S = 20000001,
    R = 20000002,
    B = 20000003,
    K = 20010001,
    N = 20010002,
    E = 20010003,
    J = 20010004,
    T = 20010005,
    A = 20011001,
    C = 20011002,
    D = 20011003,
    G = 20011004,
    L = 20011005,
    /// <summary>
    /// ProtoEnum Name sets the schema name, here LR, while the C# identifier follows .NET casing.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"LR")]
    Lr = 20011006,
    U = 20011007,
    /// <summary>
    /// From here on, the schema names keep an underscore that the identifiers drop. For example,
    /// Pt100_385 becomes Pt100385.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"Pt100_385")]
    Pt100385 = 20020000,
    [global::ProtoBuf.ProtoEnum(Name = @"Pt100_3910")]
    Pt1003910 = 20020020,
    [global::ProtoBuf.ProtoEnum(Name = @"Pt100_3911")]
    Pt1003911 = 20020025,
    [global::ProtoBuf.ProtoEnum(Name = @"Pt100_3926")]
    Pt1003926 = 20020040,
    [global::ProtoBuf.ProtoEnum(Name = @"Pt10_385")]
    Pt10385 = 20021010,
    [global::ProtoBuf.ProtoEnum(Name = @"Pt25_385")]
    Pt25385 = 20021015,
    [global::ProtoBuf.ProtoEnum(Name = @"Pt50_385")]
    Pt50385 = 20021020,
    [global::ProtoBuf.ProtoEnum(Name = @"Pt200_385")]
    Pt200385 = 20021030,
    [global::ProtoBuf.ProtoEnum(Name = @"Pt300_385")]
    Pt300385 = 20021040,
    [global::ProtoBuf.ProtoEnum(Name = @"Pt400_385")]
    Pt400385 = 20021050,
    [global::ProtoBuf.ProtoEnum(Name = @"Pt500_385")]
    Pt500385 = 20021060,
    [global::ProtoBuf.ProtoEnum(Name = @"Pt1000_385")]
    Pt1000385 = 20021070,
    [global::ProtoBuf.ProtoEnum(Name = @"Pt2000_385")]
    Pt2000385 = 20021080,
    [global::ProtoBuf.ProtoEnum(Name = @"Cu50_426")]
    Cu50426 = 20022000,
    [global::ProtoBuf.ProtoEnum(Name = @"Cu50_428")]
    Cu50428 = 20022010,
    [global::ProtoBuf.ProtoEnum(Name = @"Cu100_428")]
    Cu100428 = 20022020,
    [global::ProtoBuf.ProtoEnum(Name = @"Cu10_427")]
    Cu10427 = 20022030,
    [global::ProtoBuf.ProtoEnum(Name = @"Ni100_617")]
    Ni100617 = 20023010,
    [global::ProtoBuf.ProtoEnum(Name = @"Ni100_618")]
    Ni100618 = 20023020,
    [global::ProtoBuf.ProtoEnum(Name = @"Ni120_672")]
    Ni120672 = 20023030,
    /// <summary>
    /// Ni1000 has no ProtoEnum attribute, so its C# name is also its schema name.
    /// </summary>
    Ni1000 = 20023040,
    [global::ProtoBuf.ProtoEnum(Name = @"CVD")]
    Cvd = 20029999,
}
