using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Electrics
{
    /// <summary>
    /// Selects a range by the expected value instead of by a named gear. The RTD overload also sets
    /// the wire type.
    /// </summary>
    public interface IMultimeterRangeGear
    {
        /// <summary>
        /// 设置万用表挡位
        /// </summary>
        /// <param name="range">量程</param>
        /// <param name="isAC">是否交流</param>
        /// <returns></returns>
        bool SetRangeGear(PhysicalQuantity range, bool isAC = false);
        bool SetRangeGear(PhysicalQuantity range, RTDWireType wire, bool isAC = false);

        /// <summary>
        /// 获取测量值
        /// </summary>
        /// <returns></returns>
        PhysicalQuantity GetMeasureValue();
    }
}
