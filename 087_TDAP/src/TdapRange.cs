/*
 * Protobuf-net message holding two doubles, Lrv and Urv, with a shared UnitId. Absent fields read
 * as 0.
 */
using ProtoBuf;

[ProtoContract()]
public class TdapRange : IExtensible
{
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
        return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [ProtoMember(1)]
    public double Lrv { get; set; }

    [ProtoMember(2)]
    public double Urv { get; set; }

    /// <summary>
    /// A single unit id applies to both Lrv and Urv.
    /// </summary>
    [ProtoMember(3)]
    public int UnitId { get; set; }
}
