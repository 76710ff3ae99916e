namespace Cal2.DomainModel
{
    /// <summary>
    /// 操作类型
    /// </summary>
    public enum ReportOperationType
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnow = 0,

        /// <summary>
        /// 导出报告
        /// </summary>
        Export = 1,

        /// <summary>
        /// 导出并有文件打印
        /// </summary>
        Print = 2,
    }
}
