/*
 * Pairs a device filter record with paging info for one lab-device query; either may be null.
 */
namespace BrasaVo.Common.Models
{
    /// <summary>
    /// 查询实验室设备的条件
    /// </summary>
    public class ACalLabDeviceQueryCondition
    {
        public ACalLabDeviceInfo ACalLabDeviceInfo { get; set; }

        public QueryPagingInfo PagingInfo { get; set; }
    }
}
