/*
 * Byte enum of certificate message encodings: Json is zero, then Hybrid.
 */
namespace Cal2.DomainModel
{
    /// <summary>
    /// 证书信息编码
    /// </summary>
    public enum CertficateMessageFormat : byte
    {
        Json = 0,
        Hybrid,
    }
}
