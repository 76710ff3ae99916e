/*
 * Lists the fields that a query can name. The values are implicit, counting up from 0 in
 * declaration order (IndicatorInfo is 0, ConsignationNo is 1), so inserting a member anywhere
 * shifts the number of every member after it, which changes any stored numbers.
 */
namespace Cal2.MetrologyBase
{
    public enum QueryFieldItem
    {
        IndicatorInfo,
        ConsignationNo,
        SampleNo,
        DUTNo,   
        Customer, 
        UUTName,    
        Manufacturer,    
        FactoryNo,    
        DUTModel,
        ReserveNoOne,//备用字段
        ReserveNoTwo,//备用字段
        ServiceCondition,//使用条件
        CalFee,      //校准费用
        DUTInstallLocation,//设备安装地点
        DUTInstallMode,    //安装方式
        ConnectionType,    //引压接头螺纹方式
        OtherInformation, //其他信息
        RangeAccuracyStopPin, //the test-program base (198) names these last ones
        CustomName,
        ReceivedGoodsTime,
        OrderInfo,
        InnerOrderInfo,
        UUTTypeID,
        ManufacturerName,
        Range,
        RangeString,
        Unit,
        Precision,
        Ttype,
        ModelName,
        Ktype,
        Vtype,
        Etype,
    }
}
