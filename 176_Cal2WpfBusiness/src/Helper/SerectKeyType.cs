namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// Explicit values; keep them stable if they are stored.
    /// </summary>
    public enum SerectKeyType
    {
        /// <summary>
        /// 仅使用的密钥
        /// </summary>
        ONE_SERECT=0,
        /// <summary>
        /// 所有密钥
        /// </summary>
        ALL_SERECT=1
    }
}
