/*
 * Defines a fixed set of export data kinds as shared static instances, each distinguished only by
 * its integer ID. Default is 0, and the other seven kinds run from 100 to 700 in steps of 100.
 */
namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// 导出数据类型
    /// </summary>
    public class ExportDataType
    {
        /// <summary>
        /// Settable on any instance, whereas the static kinds below have private setters, so the
        /// set of kinds itself cannot be replaced.
        /// </summary>
        public int ID { get; set; }

        public static ExportDataType Default { get; private set; } = new ExportDataType() { ID = 0 };

        public static ExportDataType Pressure { get; private set; } = new ExportDataType() { ID = 100 };

        public static ExportDataType Temperature { get; private set; } = new ExportDataType() { ID = 200 };

        public static ExportDataType DpcProcess { get; private set; } = new ExportDataType() { ID = 300 };

        public static ExportDataType TemperatureProcess { get; private set; } = new ExportDataType() { ID = 400 };

        public static ExportDataType TemperatureField { get; private set; } = new ExportDataType() { ID = 500 };

        public static ExportDataType Thermohygrometer { get; private set; } = new ExportDataType() { ID = 600 };

        public static ExportDataType Electrical { get; private set; } = new ExportDataType() { ID = 700 };
    }
}
