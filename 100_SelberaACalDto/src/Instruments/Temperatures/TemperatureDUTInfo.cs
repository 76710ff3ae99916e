using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Profiles;

namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 温度仪表
    /// <remarks>条款：温度仪表</remarks>
    /// </summary>
    public abstract class TemperatureDUTInfo : Instrument
    {
        /// <summary>
        /// 温度仪表准确度等级
        /// <remarks>
        /// 条款:
        /// [温度显示仪表:JJG617:3.2温度显示仪表的准确度等级为0.1、0.2、0.5级];
        /// [铂热电动势数字温度计: JJG161: 表1铂热电动势数字温度计示值误差极限:准确度等级 0.03、0.05、0.1、0.2];
        /// [温度变送器: JJG228: 表 1 准确度等级: 0.1、0.2、0.5级]
        /// [玻璃液体温度计: JJG 130: 3.3.1 二等标准水银温度计的准确度等级一般为 0.02 级<p>3.4.1 三等标准水银温度计的准确度等级为 0.05 级<p>3.5.1 工作级水银温度计的准确度等级为 0.10 级]
        /// [工业铂、铜热电阻：检定：JJF1637:3.1.1按照测量不确定度，分为AA级、A级  其他：JJG229:4.2准确度等级分为A、B、C三级、JJG 960: 3.3 热电阻按准确度等级分为AA 级、A级、B级、C 级]
        /// [工业热电偶：检定：JJF1637:3.1.2按照测量不确定度，分为I级、II级、III级、IV级；JJF624衡量最大允许误差：其他：JJG 229; JJG 351; GB/T16839.1]
        /// </remarks>
        /// </summary>
        public Accuracy Accuracy { get; set; }

        /// <summary>
        /// 准确度等级2
        /// <p>温度变送器的输出精度。如果温度变送器测量温度,
        /// 该准确度适用于输出信号;如果温度变送器测量输出信号,
        /// 该准确度适用于温度信号的换算值。</p>
        /// </summary>
        public Accuracy Accuracy2 { get; set; }

        /// <summary>
        /// 测量范围
        /// </summary>
        public PhysicalQuantityRange MeasureRange { get; set; }

        /// <summary>
        /// 工业铂、铜热电偶热电阻校准级[JJF1637 3.1.1]
        /// </summary>
        public TemperatureSensorLevelAccuracy CalibrationLevel { get; set; }

        /// <summary>
        /// 温度仪表分辨力
        /// </summary>
        public double Resolution { get; set; }

        /// <summary>
        /// 热电动势分辨力（电阻比值）  温度变送器的输入参数
        /// <remarks>
        /// [温度变送器输出分辨力] 条款：温度变送器：JJG228：8.4.2.1：设置在输入0％、100％，50％量程点，每次待其示值稳定后读取示值，反复3次，并记录。然后计算出最大值与最小值之差，与4.5要求比较。
        /// </remarks>
        /// </summary>
        public double ElectricalResolution { get; set; }

    }
}
