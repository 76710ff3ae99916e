namespace BrasaVo.Common.Models
{
    /// <summary>
    /// 分页查询相关信息
    /// </summary>
    public class QueryPagingInfo
    {
        /// <summary>
        /// 需要查询数据的页码(标号从1开始)
        /// </summary>
        public long? QueryPageNumber { get; set; }

        /// <summary>
        /// 所有查询结果每一页含有的数据项数
        /// </summary>
        public long? ItemsCountPerPage { get; set; }

        /// <summary>
        /// 返回结果中的数据项总量
        /// </summary>
        public long? ItemsCount { get; set; }
    }
}
