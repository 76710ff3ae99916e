using Selbera.ACal.Dto.Reports;

namespace Selbera.ACal.Dto.Data
{
    /// <summary>
    /// 计量器具Dto模型
    /// </summary>
    public class MeasurementStandardDtoModel : MeasurementStandard
    {
        /// <summary>
        /// 器具类型ID，传输时使用
        /// </summary>
        public string UUTClassID { get; set; }
        /// <summary>
        /// 计量性能要求ID，传输时使用
        /// </summary>
        public string UUTTypeID { get; set; }
    }
}
