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
        ALL_SERECT=1,
        /// <summary>
        /// 到期 (the payment term's renewal code of the sales-limit dialog); a name the callers use, next free value.
        /// </summary>
        DaoQi=2,
        /// <summary>
        /// 永久 (the sales limit's permanent unlock code); a name the callers use, next free value.
        /// </summary>
        YongJiu=3
    }
}
