namespace Cal2.Wpf.Business
{
    /// <summary>
    /// Excel操作类型
    /// </summary>
    public enum ExcelOperationType
    {
        /// <summary>
        /// 导出
        /// </summary>
        Export,
        /// <summary>
        /// 预览
        /// </summary>
        Preview,
        /// <summary>
        /// 打印
        /// </summary>
        Print,
        /// <summary>
        /// 备份
        /// </summary>
        Backup
    }
}
