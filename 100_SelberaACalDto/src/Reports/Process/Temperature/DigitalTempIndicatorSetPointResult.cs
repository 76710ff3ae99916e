using Newtonsoft.Json;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Process.Temperature
{
    /// <summary>
    /// 被校温度显示仪表校准校准点数据
    /// </summary>
    public class DigitalTempIndicatorSetPointResult : ProcessSetPointResult<SingleCycleSetPointData>
    {
    }
}
