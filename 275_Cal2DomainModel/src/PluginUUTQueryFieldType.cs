/*
 * Numbers, starting at 1, the device fields that plugin queries can filter on.
 */
namespace Cal2.DomainModel
{
    /// <summary>
    /// 设备查询条件类型，插件名bool状态字段 
    /// </summary>
    public enum PluginUUTQueryFieldType
    {
        FactoryNo = 1,
        SampleNo = 2,
        OrderNo = 3,
        ReserveNoOne = 4,
        ReserveNoTwo = 5,
        DUTNo = 6,
        ConsignationNo = 7,
        CalFee = 8,
    }
}
