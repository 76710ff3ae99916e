/*
 * Stores the per-cycle readings for one set point: the cycle number, the reference and
 * unit-under-test values on the rising and falling passes, and the reading and hysteresis errors
 * in absolute and percent form. Every measurement is a nullable double, so an unmeasured value
 * stays null rather than becoming zero. Nothing here computes, rounds or validates, so the error
 * fields hold whatever the caller assigned. Subclasses in this namespace, such as the
 * sensor-transmitter type, inherit these fields and may add their own.
 */
namespace Selbera.ACal.Dto.Reports.Process.Loop
{
    public class LoopSingleCycleSetPointData
    {
        /// <summary>
        /// CycleIndex is a plain int, so a new instance reports cycle 0 until it is set. Neither
        /// the base of the index nor its uniqueness is enforced here.
        /// </summary>
        private int _CycleIndex;
        private double? _AscRefValue;
        private double? _DescRefValue;
        private double? _AscUUTValue;
        private double? _DescUUTValue;
        /// <summary>
        /// ReadingError and its percent are stored independently. Setting the rising or falling UUT
        /// values does not refresh them, so any change to the readings needs the errors reassigned
        /// as well.
        /// </summary>
        private double? _ReadingError;
        private double? _ReadingErrorPercent;
        private double? _AscReadingError;
        private double? _AscReadingErrorPercent;
        private double? _DescReadingError;
        private double? _DescReadingErrorPercent;
        /// <summary>
        /// HysteresisError is stored, not derived. With a falling error of 0.3 and a rising error
        /// of 0.1, the documented difference would be 0.2, but the class keeps whatever value is
        /// assigned, even if it disagrees with the two error fields.
        /// </summary>
        private double? _HysteresisError;
        private double? _HysteresisErrorPercent;

        public int CycleIndex
        {
            get { return _CycleIndex; }
            set { _CycleIndex = value; }
        }

        /// <summary>
        /// 标准装置上升时标准值
        /// </summary>
        public double? AscRefValue
        {
            get { return _AscRefValue; }
            set { _AscRefValue = value; }
        }

        /// <summary>
        /// 标准装置降落时标准值
        /// </summary>
        public double? DescRefValue
        {
            get { return _DescRefValue; }
            set { _DescRefValue = value; }
        }

        /// <summary>
        /// 仪表表示上升时示值
        /// </summary>
        public double? AscUUTValue
        {
            get { return _AscUUTValue; }
            set { _AscUUTValue = value; }
        }

        /// <summary>
        /// 仪表表示降落时示值
        /// </summary>
        public double? DescUUTValue
        {
            get { return _DescUUTValue; }
            set { _DescUUTValue = value; }
        }

        /// <summary>
        /// 示值误差=仪表上升降落的平均值-设定值（带符号如2）
        /// </summary>
        public double? ReadingError
        {
            get { return _ReadingError; }
            set { _ReadingError = value; }
        }

        /// <summary>
        /// 示值误差引用百分数（带符号）
        /// </summary>
        public double? ReadingErrorPercent
        {
            get { return _ReadingErrorPercent; }
            set { _ReadingErrorPercent = value; }
        }

        /// <summary>
        /// 上升示值误差
        /// </summary>
        public double? AscReadingError
        {
            get { return _AscReadingError; }
            set { _AscReadingError = value; }
        }

        /// <summary>
        /// 上升示值误差百分数
        /// </summary>
        public double? AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set { _AscReadingErrorPercent = value; }
        }

        /// <summary>
        /// 降落示值误差
        /// </summary>
        public double? DescReadingError
        {
            get { return _DescReadingError; }
            set { _DescReadingError = value; }
        }

        /// <summary>
        /// 降落示值误差百分数
        /// </summary>
        public double? DescReadingErrorPercent
        {
            get { return _DescReadingErrorPercent; }
            set { _DescReadingErrorPercent = value; }
        }

        /// <summary>
        /// 回差=DescReadingError-AscReadingError
        /// </summary>
        public double? HysteresisError
        {
            get { return _HysteresisError; }
            set { _HysteresisError = value; }
        }

        /// <summary>
        /// 回差百分数
        /// </summary>
        public double? HysteresisErrorPercent
        {
            get { return _HysteresisErrorPercent; }
            set { _HysteresisErrorPercent = value; }
        }
    }
}
