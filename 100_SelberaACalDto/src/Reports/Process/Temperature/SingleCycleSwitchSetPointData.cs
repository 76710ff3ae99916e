/*
 * Carries one cycle of a switch temperature test at a set point: rising and falling reference
 * temperatures with their CJC and EMF companions, the UUT readings for each pass, the UUT output
 * value, and the average, set-point deviation and differential recorded for the cycle. It does not
 * derive from SingleCycleSetPointData; it repeats the reference and UUT fields and adds the CJC
 * and switch values. All fields are nullable pass-throughs, so averages and deviations are written
 * by whoever processes the cycle; nothing here computes them.
 * DigitalTempIndicatorSwitchSetPointResult uses it as its per-cycle row type.
 */
namespace Selbera.ACal.Dto.Reports.Process.Temperature
{
    /// <summary>
    /// 动作温度单次试验循环温度校准点数据
    /// </summary>
    public class SingleCycleSwitchSetPointData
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
        /// 升温-参考值-冷端温度
        /// </summary>
        private double? _AscCJCValue;

        /// <summary>
        /// 降温-参考值-温度
        /// </summary>
        private double? _DescRefValue;

        /// <summary>
        /// 降温-参考值-冷端温度
        /// </summary>
        private double? _DescCJCValue;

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
        /// UUT输出值
        /// </summary>
        private double? _SwitchValue;
        /// <summary>
        /// UUT动作温度平均值
        /// </summary>
        private double? _UUTAverageValue;
        /// <summary>
        /// UUT设定点偏差
        /// </summary>
        private double? _SetPointError;

        /// <summary>
        /// UUT回差
        /// </summary>
        private double? _SwitchError;

        /// <summary>
        /// 试验循环次序
        /// </summary>
        public int CycleIndex
        {
            get
            {
                // Not nullable: a row whose cycle was never numbered reads 0, the same as a row
                // deliberately numbered 0.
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
                return _AscRefValue;
            }
            set
            {
                _AscRefValue = value;
            }
        }

        /// <summary>
        /// 升温-参考值-冷端温度
        /// </summary>
        public double? AscCJCValue
        {
            get
            {
                // Held as its own field beside AscRefValue and AscRefEMFValue, so a rising pass
                // can record it even when only one of the other two was read.
                return _AscCJCValue;
            }
            set
            {
                _AscCJCValue = value;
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
        /// 降温-参考值-冷端温度
        /// </summary>
        public double? DescCJCValue
        {
            get
            {
                // Falling-pass counterpart of AscCJCValue; the two passes never share a value.
                return _DescCJCValue;
            }
            set
            {
                _DescCJCValue = value;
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
                return _DescUUTValue;
            }
            set
            {
                _DescUUTValue = value;
            }
        }

        /// <summary>
        /// UUT输出值
        /// </summary>
        public double? SwitchValue
        {
            get
            {
                // The UUT output is stored as given; its unit and scale are set by the caller and
                // are not checked here.
                return _SwitchValue;
            }
            set
            {
                _SwitchValue = value;
            }
        }
        /// <summary>
        /// UUT动作温度平均值
        /// </summary>
        public double? UUTAverageValue
        {
            get
            {
                // A per-cycle average kept apart from the per-point AscUUTAverageValue and
                // DescUUTAverageValue in DigitalTempIndicatorSwitchSetPointResult; nothing here
                // keeps the cycle and point figures consistent.
                return _UUTAverageValue;
            }
            set
            {
                _UUTAverageValue = value;
            }
        }
        /// <summary>
        /// UUT设定点偏差
        /// </summary>
        public double? SetPointError
        {
            get
            {
                // Deviation from the set point is stored rather than derived, so changing the
                // readings does not update it.
                return _SetPointError;
            }
            set
            {
                _SetPointError = value;
            }
        }

        /// <summary>
        /// UUT回差
        /// </summary>
        public double? SwitchError
        {
            get
            {
                // The differential for the cycle is also stored as given; null means it was not
                // computed.
                return _SwitchError;
            }
            set
            {
                _SwitchError = value;
            }
        }
    }
}
