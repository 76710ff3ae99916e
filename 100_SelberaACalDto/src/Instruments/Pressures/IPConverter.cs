/*
 * Describes a current-to-pressure converter as a pressure gauge that also records its output
 * signal range and transfer function; it only stores them and computes nothing from them.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Instruments.Pressures
{
    /// <summary>
    /// 电/气转换器
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Pressure_IPConverter)]
    public class IPConverter : PressureGauge
    {
        public IPConverter()
        {
            InstrumentType = InstrumentType.Pressure_IPConverter;
        }

        //1输出信号范围
        //2转换函数 （线性，开方。。）
        public PhysicalQuantityRange OutputSignalRange { get; set; }

        public TransferFunction Function { get; set; }
    }
}
