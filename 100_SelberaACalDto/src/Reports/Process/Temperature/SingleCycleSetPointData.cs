/*
 * Carries one test cycle's readings at a calibration point: reference temperature and EMF for the
 * rising and falling passes, the UUT reading for each pass, and the reading and hysteresis errors
 * with their relative forms. Every property is a pass-through to a nullable field, so nothing here
 * derives an error from the readings; all values are written by the caller. Null marks a value not
 * measured or not computed, which lets a cycle with only a rising pass leave every falling field
 * empty. TempSwitchSingleCycleSetPointData and TempTransmitterSingleCycleSetPointData extend this
 * row with extra readings.
 */
namespace Selbera.ACal.Dto.Reports.Process.Temperature
{
    /// <summary>
    /// 单次试验循环温度校准点数据
    /// </summary>
    public class SingleCycleSetPointData
    {
        /// <summary>
        /// 试验循环次序
        /// </summary>
        private int _CycleIndex;

        /// <summary>
        /// 升温-参考值-温度
        /// </summary>
        private double? _AscRefValue;

        /// <summary>
        /// 降温-参考值-温度
        /// </summary>
        private double? _DescRefValue;

        /// <summary>
        /// 升温-参考值-电势
        /// </summary>
        private double? _AscRefEMFValue;

        /// <summary>
        /// 降温-参考值-电势
        /// </summary>
        private double? _DescRefEMFValue;

        /// <summary>
        /// 升温-UUT测试值
        /// </summary>
        private double? _AscUUTValue;

        /// <summary>
        /// 降温-UUT测试值
        /// </summary>
        private double? _DescUUTValue;

        /// <summary>
        /// 示值误差
        /// </summary>
        private double? _ReadingError;

        /// <summary>
        /// 示值相对误差
        /// </summary>
        private double? _ReadingErrorPercent;

        /// <summary>
        /// 升温示值误差
        /// </summary>
        private double? _AscReadingError;

        /// <summary>
        /// 升温示值相对误差
        /// </summary>
        private double? _AscReadingErrorPercent;

        /// <summary>
        /// 降温示值误差
        /// </summary>
        private double? _DescReadingError;

        /// <summary>
        /// 降温示值相对误差
        /// </summary>
        private double? _DescReadingErrorPercent;

        /// <summary>
        /// 回程误差
        /// </summary>
        private double? _HysteresisError;

        /// <summary>
        /// 回程误差相对误差
        /// </summary>
        private double? _HysteresisErrorPercent;

        /// <summary>
        /// 单次试验循环次序
        /// </summary>
        public int CycleIndex
        {
            get
            {
                // Not nullable, so a row whose cycle number was never set reads 0; callers that
                // tell cycles apart by this value must assign it.
                return _CycleIndex;
            }
            set
            {
                _CycleIndex = value;
            }
        }

        /// <summary>
        /// 升温-参考值-温度
        /// </summary>
        public double? AscRefValue
        {
            get
            {
                // Rising-pass reference temperature; its EMF counterpart sits in AscRefEMFValue as
                // a separate field, so a row may carry either one or both.
                return _AscRefValue;
            }
            set
            {
                _AscRefValue = value;
            }
        }

        /// <summary>
        /// 降温-参考值-温度
        /// </summary>
        public double? DescRefValue
        {
            get
            {
                return _DescRefValue;
            }
            set
            {
                _DescRefValue = value;
            }
        }

        /// <summary>
        /// 升温-参考值-电势
        /// </summary>
        public double? AscRefEMFValue
        {
            get
            {
                return _AscRefEMFValue;
            }
            set
            {
                _AscRefEMFValue = value;
            }
        }

        /// <summary>
        /// 降温-参考值-电势
        /// </summary>
        public double? DescRefEMFValue
        {
            get
            {
                return _DescRefEMFValue;
            }
            set
            {
                _DescRefEMFValue = value;
            }
        }

        /// <summary>
        /// 升温-UUT测试值
        /// </summary>
        public double? AscUUTValue
        {
            get
            {
                return _AscUUTValue;
            }
            set
            {
                _AscUUTValue = value;
            }
        }

        /// <summary>
        /// 降温-UUT测试值
        /// </summary>
        public double? DescUUTValue
        {
            get
            {
                // Falling-pass UUT reading; it is paired with DescRefValue by name only, as no
                // code here links the two.
                return _DescUUTValue;
            }
            set
            {
                _DescUUTValue = value;
            }
        }

        /// <summary>
        /// 示值误差
        /// </summary>
        public double? ReadingError
        {
            get
            {
                // ReadingError stands beside AscReadingError and DescReadingError, and nothing
                // here ties it to either, so the caller decides which pass or combination it
                // holds.
                return _ReadingError;
            }
            set
            {
                _ReadingError = value;
            }
        }

        /// <summary>
        /// 示值相对误差
        /// </summary>
        public double? ReadingErrorPercent
        {
            get
            {
                // The relative form is stored, not computed from ReadingError, so changing one
                // leaves the other unchanged until the caller rewrites it.
                return _ReadingErrorPercent;
            }
            set
            {
                _ReadingErrorPercent = value;
            }
        }

        /// <summary>
        /// 升温示值误差
        /// </summary>
        public double? AscReadingError
        {
            get
            {
                // Rising-pass error, kept apart from DescReadingError so each pass can be judged
                // on its own.
                return _AscReadingError;
            }
            set
            {
                _AscReadingError = value;
            }
        }

        /// <summary>
        /// 升温示值相对误差
        /// </summary>
        public double? AscReadingErrorPercent
        {
            get
            {
                // Null in a new row; a value of 0 means a zero relative error, not a missing one.
                return _AscReadingErrorPercent;
            }
            set
            {
                _AscReadingErrorPercent = value;
            }
        }

        /// <summary>
        /// 降温示值误差
        /// </summary>
        public double? DescReadingError
        {
            get
            {
                return _DescReadingError;
            }
            set
            {
                _DescReadingError = value;
            }
        }

        /// <summary>
        /// 降温示值相对误差
        /// </summary>
        public double? DescReadingErrorPercent
        {
            get
            {
                return _DescReadingErrorPercent;
            }
            set
            {
                _DescReadingErrorPercent = value;
            }
        }

        /// <summary>
        /// 回程误差
        /// </summary>
        public double? HysteresisError
        {
            get
            {
                // Stored as given; nothing here derives it from the rising and falling readings,
                // so it can disagree with them if only one side is updated.
                return _HysteresisError;
            }
            set
            {
                _HysteresisError = value;
            }
        }

        /// <summary>
        /// 回程误差相对误差
        /// </summary>
        public double? HysteresisErrorPercent
        {
            get
            {
                return _HysteresisErrorPercent;
            }
            set
            {
                _HysteresisErrorPercent = value;
            }
        }
    }
}
