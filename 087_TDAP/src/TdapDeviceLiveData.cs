/*
 * Top-level protobuf-net message combining the DC and DUT descriptions with a list of channel
 * readings.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract()]
public class TdapDeviceLiveData : IExtensible
{
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
        return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [ProtoMember(1)]
    public TdapDCInfo DCInfo { get; set; }

    [ProtoMember(2)]
    public TdapDUTInfo DUTInfo { get; set; }

    /// <summary>
    /// Get-only and created up front, so decoding appends to it and it is never null. Callers add
    /// items instead of assigning a new list.
    /// </summary>
    [ProtoMember(3)]
    public List<TdapChannelData> Channels { get; } = new List<TdapChannelData>();
}
