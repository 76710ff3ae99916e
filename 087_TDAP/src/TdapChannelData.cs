using System;
using ProtoBuf;

/// <summary>
/// One reading per channel; Value is only meaningful together with UnitId, which UnitHelper.Convert
/// maps to a symbol.
/// </summary>
[ProtoContract()]
public class TdapChannelData : IExtensible
{
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
        return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    // type of the data
    [ProtoMember(1)]
    public TdapDataType Type { get; set; }

    // value of the data
    [ProtoMember(2)]
    public double Value { get; set; }

    // measured unit id
    [ProtoMember(3)]
    public int UnitId { get; set; }
}
