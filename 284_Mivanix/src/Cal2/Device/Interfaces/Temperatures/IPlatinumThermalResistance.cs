/*
 * Extends IGeneralTemperatureSensor for platinum resistance thermometers by adding a read-only
 * GraudationTypeID string.
 */
using Cal2.Device.Base.Attributes;

namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// The attribute's indicator list names range, uncertainty and the PT coefficient keys RTP, A,
    /// B, C, W100, A4 and B4. Its last argument is empty, unlike ITemperatureController, which
    /// supplies a solution-device argument there.
    /// </summary>
    [DeviceInterface(4230, "IPlatinumThermalResistance", "Platinum thermal resistance", "LANG_DEVICE_INTERFACES_THERMALRESISTANCE_SPRT",
     300, "Temperature Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_TEMPERATURES", "LANG_LABDEVICE_TECHNICALINDICATOR_RANGE,LANG_LABDEVICE_TECHNICALINDICATOR_UNCERTAINTY,LANG_LABDEVICE_TECHNICALINDICATOR_PT_RTP,LANG_LABDEVICE_TECHNICALINDICATOR_PT_A,LANG_LABDEVICE_TECHNICALINDICATOR_PT_B,LANG_LABDEVICE_TECHNICALINDICATOR_PT_C,LANG_LABDEVICE_TECHNICALINDICATOR_PT_W100,LANG_LABDEVICE_TECHNICALINDICATOR_PT_A4,LANG_LABDEVICE_TECHNICALINDICATOR_PT_B4" , "")]
    public interface IPlatinumThermalResistance : IGeneralTemperatureSensor
    {
        /// <summary>
        /// 该参数是用来在获取SPRT最终推荐分度表公式时使用的，
        /// 之前根据参考SPRT是否带有R0值来决定使用TPW还是IPTS68
        /// 那要求在创建设备时必须查看SPRT是否设置了R0
        /// 但通过导入该参数发现标准SPRT的产品的R0是否设置与分度表类型无关
        /// 需要推翻重新设计
        /// 重要的是CalBase2.0里对标准SPRT的ID也做了比较大的改动所以可能与A12的硬件代码导致发生冲突
        /// </summary>
        string GraudationTypeID { get; }


    }
}
