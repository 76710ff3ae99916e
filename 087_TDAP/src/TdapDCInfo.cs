/*
 * Protobuf-net message with four string fields. Each has an empty-string initializer and
 * DefaultValue(""), so an absent field reads as "" rather than null. [Serializable] also allows
 * binary .NET serialization.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

[Serializable]
[ProtoContract()]
public class TdapDCInfo : IExtensible
{
    /// <summary>
    /// Keeps fields this class does not declare, so they survive a read and re-write.
    /// </summary>
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
        return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    // 注解：以下定义所有成员字段均有缺省值，用于兼容和适配第三方实现
    [ProtoMember(1)]
    [DefaultValue("")]
    public string Id { get; set; } = "";

    /// <summary>
    /// Field numbers differ from declaration order (Name is 3, Manufacturer 2), and only the
    /// numbers decide the wire layout.
    /// </summary>
    [ProtoMember(3)]
    [DefaultValue("")]
    public string Name { get; set; } = "";

    [ProtoMember(2)]
    [DefaultValue("")]
    public string Manufacturer { get; set; } = "";

    [ProtoMember(4)]
    [DefaultValue("")]
    public string Version { get; set; } = "";
}
