/*
 * Extends the single-cycle row with the UUT's displayed value for the rising and falling passes.
 * These are held beside the inherited AscUUTValue and DescUUTValue, so a device can report a
 * displayed reading separately from its test value. Both new properties are null until set and
 * only pass through to their fields.
 */
namespace Selbera.ACal.Dto.Reports.Process.Temperature
{

    /// <summary>
    /// 温度传感器单次试验循环温度校准点数据
    /// </summary>
    public class TempTransmitterSingleCycleSetPointData : SingleCycleSetPointData
    {

        /// <summary>
        /// 升温-UUT显示值
        /// </summary>
        private double? _AscUUTDisplayValue;

        /// <summary>
        /// 降温-UUT显示值
        /// </summary>
        private double? _DescUUTDisplayValue;

        /// <summary>
        /// 升温-UUT显示值
        /// </summary>
        public double? AscUUTDisplayValue
        {
            get
            {
                return _AscUUTDisplayValue;
            }
            set
            {
                _AscUUTDisplayValue = value;
            }
        }

        /// <summary>
        /// 降温-UUT显示值
        /// </summary>
        public double? DescUUTDisplayValue
        {
            get
            {
                return _DescUUTDisplayValue;
            }
            set
            {
                _DescUUTDisplayValue = value;
            }
        }
    }
}
