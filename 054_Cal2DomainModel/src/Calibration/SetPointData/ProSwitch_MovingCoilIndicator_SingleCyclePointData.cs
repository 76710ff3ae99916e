/*
 * Holds one cycle of reference EMF readings for a moving-coil indicator's switching test: a rising
 * and falling pair for the set point and a second pair for the switching difference. Each numeric
 * setter keeps a rounded display string in step and converts the EMF into a temperature, stored in
 * the base AscUUTValue or DescUUTValue. Both pairs therefore write the same two UUT values, and
 * the later write wins. Calculate only fills the two averages, AssignmentData rebuilds the numbers
 * from their strings, and each Collecting flag latches its Collected partner.
 */
namespace Cal2.DomainModel.Calibration.SetPointData
{
    using System;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.ProcessNew;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.Temperatures;
    using Cal2.MetrologyBase.Temperatures.Conversions;
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase;

    /// <summary>
    /// 工艺动圈仪表设定点检定一个周期的数据
    /// </summary>
    [System.Serializable]
    public class ProSwitch_MovingCoilIndicator_SingleCyclePointData : ProSwitch_SingleCyclePointData_Base
    {
        /// <summary>
        /// Readings start as NaN, so a reading that was never entered is distinct from a genuine
        /// zero; the averages and the deviation start at zero.
        /// </summary>
        private double _AscRefEMFValue = double.NaN;
        private string _AscRefEMFValueStr;
        private double _DescRefEMFValue = double.NaN;
        private string _DescRefEMFValueStr;

        private double _RefEMFAverage;
        private string _RefEMFAverageStr;

        private double _AscRefSwitchEMFValue = double.NaN;
        private string _AscRefSwitchEMFValueStr;
        private double _DescRefSwitchEMFValue = double.NaN;
        private string _DescRefSwitchEMFValueStr;

        private double _RefSwitchEMFAverage;
        private string _RefSwitchEMFAverageStr;

        private double _SetPointDeviation;
        private string _SetPointDeviationStr;

        /// <summary>
        /// Setting a Collecting flag to true also sets the matching Collected flag, and clearing
        /// Collecting later leaves Collected true.
        /// </summary>
        private bool _IsAscSwitchCollecting = false;
        private bool _IsAscSwitchCollected = false;
        private bool _IsDescSwitchCollecting = false;
        private bool _IsDescSwitchCollected = false;

        public ProSwitch_MovingCoilIndicator_SingleCyclePointData(TestDataBase testData)
            : base(testData)
        {
            // TestData is assigned again after the base constructor; every setter below reads
            // ReferenceDecimalDigits and UUTInfo through it.
            this.TestData = testData;
        }
        public ProSwitch_MovingCoilIndicator_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            this.TestData = testData;
        }

        #region 设定点测试部分的实验数据
        /// <summary>
        /// 升程电动势值
        /// </summary>
        public double AscRefEMFValue
        {
            get { return _AscRefEMFValue; }
            set
            {
                // NaN clears both the display string and the derived UUT temperature. A number is
                // shown rounded to ReferenceDecimalDigits and is converted to temperature through
                // the gauge info, which must be a Pro_TemperatureGaugeInfoBase. The string and the
                // UUT value are updated before the reading itself is stored.
                if (double.IsNaN(value))
                {
                    AscUUTValue = Double.NaN;
                    AscRefEMFValueStr = string.Empty;
                }
                else
                {
                    AscRefEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                    AscUUTValue = (TestData.UUTInfo as Pro_TemperatureGaugeInfoBase).EMFToTemperautre(value);
                }
                this.SetPropertyValue(ref _AscRefEMFValue, value, () => AscRefEMFValue);

            }
        }

        public string AscRefEMFValueStr
        {
            get { return _AscRefEMFValueStr; }
            set
            {
                this.SetPropertyValue(ref _AscRefEMFValueStr, value, () => AscRefEMFValueStr);
            }
        }
        /// <summary>
        /// 降程电动势值
        /// </summary>
        public double DescRefEMFValue
        {
            get { return _DescRefEMFValue; }
            set
            {
                // Same handling as the rising reading, writing DescUUTValue instead.
                if (double.IsNaN(value))
                {
                    DescUUTValue = Double.NaN;
                    DescRefEMFValueStr = string.Empty;
                }
                else
                {
                    DescRefEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                    DescUUTValue = (TestData.UUTInfo as Pro_TemperatureGaugeInfoBase).EMFToTemperautre(value);
                }
                this.SetPropertyValue(ref _DescRefEMFValue, value, () => DescRefEMFValue);
            }
        }

        public string DescRefEMFValueStr
        {
            get { return _DescRefEMFValueStr; }
            set
            {
                this.SetPropertyValue(ref _DescRefEMFValueStr, value, () => DescRefEMFValueStr);
            }
        }

        /// <summary>
        /// 标准电动势平均值
        /// </summary>
        public double RefEMFAverage
        {
            get
            {
                return _RefEMFAverage;
            }
            set
            {
                // A NaN average, which results when either reading is missing, shows as an empty
                // string.
                if (double.IsNaN(value))
                    RefEMFAverageStr = "";
                else
                    RefEMFAverageStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                this.SetPropertyValue(ref _RefEMFAverage, value, () => this.RefEMFAverage);
            }
        }
        public string RefEMFAverageStr
        {
            get { return _RefEMFAverageStr; }
            set
            {
                this.SetPropertyValue(ref _RefEMFAverageStr, value, () => RefEMFAverageStr);
            }
        }

        #endregion

        #region 回差测试部分的实验数据

        /// <summary>
        /// 升程标准电动势值
        /// </summary>
        public Double AscRefSwitchEMFValue
        {
            get { return _AscRefSwitchEMFValue; }
            set
            {
                // Writes AscUUTValue just as AscRefEMFValue does. Setting a switch reading
                // therefore replaces the temperature derived from the set-point reading, and a NaN
                // here clears it.
                if (double.IsNaN(value))
                {
                    AscUUTValue = Double.NaN;
                    AscRefSwitchEMFValueStr = string.Empty;
                }
                else
                {
                    AscRefSwitchEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                    AscUUTValue = (TestData.UUTInfo as Pro_TemperatureGaugeInfoBase).EMFToTemperautre(value);
                }
                this.SetPropertyValue(ref _AscRefSwitchEMFValue, value, () => AscRefSwitchEMFValue);
            }
        }
        public string AscRefSwitchEMFValueStr
        {
            get { return _AscRefSwitchEMFValueStr; }
            set
            {
                this.SetPropertyValue(ref _AscRefSwitchEMFValueStr, value, () => AscRefSwitchEMFValueStr);
            }
        }
        /// <summary>
        /// 降程标准电动势值
        /// </summary>
        public Double DescRefSwitchEMFValue
        {
            get { return _DescRefSwitchEMFValue; }
            set
            {
                // Mirrors the rising switch reading, writing DescUUTValue.
                if (double.IsNaN(value))
                {
                    DescUUTValue = Double.NaN;
                    DescRefSwitchEMFValueStr = string.Empty;
                }
                else
                {
                    DescRefSwitchEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                    DescUUTValue = (TestData.UUTInfo as Pro_TemperatureGaugeInfoBase).EMFToTemperautre(value);
                }
                this.SetPropertyValue(ref _DescRefSwitchEMFValue, value, () => DescRefSwitchEMFValue);
            }
        }
        public string DescRefSwitchEMFValueStr
        {
            get { return _DescRefSwitchEMFValueStr; }
            set
            {
                this.SetPropertyValue(ref _DescRefSwitchEMFValueStr, value, () => DescRefSwitchEMFValueStr);
            }
        }
        /// <summary>
        /// 标准电动势平均值
        /// </summary>
        public double RefSwitchEMFAverage
        {
            get
            {
                return _RefSwitchEMFAverage;
            }
            set
            {
                // Follows the same NaN-to-empty rule as the set-point average.
                if (double.IsNaN(value))
                    RefSwitchEMFAverageStr = "";
                else
                    RefSwitchEMFAverageStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                this.SetPropertyValue(ref _RefSwitchEMFAverage, value, () => RefSwitchEMFAverage);
            }
        }

        public string RefSwitchEMFAverageStr
        {
            get { return _RefSwitchEMFAverageStr; }
            set
            {
                this.SetPropertyValue(ref _RefSwitchEMFAverageStr, value, () => RefSwitchEMFAverageStr);
            }
        }

        #endregion
        /// <summary>
        /// 设定点偏差
        /// </summary>
        public double SetPointDeviation
        {
            get
            {
                return _SetPointDeviation;
            }
            set
            {
                // No method in this class assigns the deviation; its string follows the same
                // NaN-to-empty rule as the other derived values.
                if (double.IsNaN(value))
                    SetPointDeviationStr = "";
                else
                    SetPointDeviationStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                this.SetPropertyValue(ref _SetPointDeviation, value, () => SetPointDeviation);
            }
        }
        public string SetPointDeviationStr
        {
            get { return _SetPointDeviationStr; }
            set
            {
                this.SetPropertyValue(ref _SetPointDeviationStr, value, () => SetPointDeviationStr);
            }
        }

        public bool IsAscSwitchCollecting
        {
            get { return _IsAscSwitchCollecting; }
            set
            {
                // The field is stored first, and a true value then latches IsAscSwitchCollected. A
                // false value leaves Collected unchanged, so Collected records that the rising
                // switch side was measured at least once.
                this.SetPropertyValue(ref _IsAscSwitchCollecting, value, () => IsAscSwitchCollecting);
                if (value)
                    this.IsAscSwitchCollected = true;
            }
        }

        /// <summary>
        /// 回差升程是否已经测量过，用于标示稳定性达到之后，此项自动标识为“是”
        /// </summary>
        public bool IsAscSwitchCollected
        {
            get { return _IsAscSwitchCollected; }
            set
            {
                this.SetPropertyValue(ref _IsAscSwitchCollected, value, () => IsAscSwitchCollected);
            }
        }

        public bool IsDescSwitchCollecting
        {
            get { return _IsDescSwitchCollecting; }
            set
            {
                this.SetPropertyValue(ref _IsDescSwitchCollecting, value, () => IsDescSwitchCollecting);
                // Same latch for the falling side.
                if (value)
                    this.IsDescSwitchCollected = true;
            }
        }

        /// <summary>
        /// 回差降程是否已经测量过，用于标示稳定性达到之后，此项自动标识为“是”
        /// </summary>
        public bool IsDescSwitchCollected
        {
            get { return _IsDescSwitchCollected; }
            set
            {
                this.SetPropertyValue(ref _IsDescSwitchCollected, value, () => IsDescSwitchCollected);
            }
        }

        public override bool Calculate()
        {
            // Plain means of each pair. NaN in either reading makes the mean NaN and its display
            // string empty. Example: 4.10 and 4.12 give 4.11.
            RefEMFAverage = (AscRefEMFValue + DescRefEMFValue) / 2;
            RefSwitchEMFAverage = (AscRefSwitchEMFValue + DescRefSwitchEMFValue) / 2;
            return true;
        }


        /// <summary>
        /// Rebuilds the numeric readings from their display strings, for example after the strings
        /// were restored or edited. Unparsable or empty text becomes NaN, which also clears the
        /// string and, for set-point readings, the derived UUT value.
        /// </summary>
        public override void AssignmentData()
        {
            // Order matters: the set-point readings are rebuilt first and the switch readings
            // last. Because both pairs write the same UUT values, a parsed switch reading decides
            // the final AscUUTValue and DescUUTValue.
            double value;
            // double.TryParse uses the current culture, so decimal separators depend on regional
            // settings. An empty or null string fails to parse and becomes NaN.
            if (double.TryParse(AscRefEMFValueStr, out value))
                this.AscRefEMFValue = value;
            else
                this.AscRefEMFValue = double.NaN;

            if (double.TryParse(DescRefEMFValueStr, out value))
                this.DescRefEMFValue = value;
            else
                this.DescRefEMFValue = double.NaN;

            if (double.TryParse(AscRefSwitchEMFValueStr, out value))
                this.AscRefSwitchEMFValue = value;
            else
            {
                // An empty or unparsable switch string still clears the reading and its text. The
                // UUT value is saved and restored around that so the temperature just derived from
                // the set-point reading survives. Example: set-point text 4.096 parses and the
                // switch text is empty, so AscUUTValue keeps the value converted from 4.096.
                var ascUUT = AscUUTValue;
                this.AscRefSwitchEMFValue = double.NaN;
                AscUUTValue = ascUUT;
            }

            if (double.TryParse(DescRefSwitchEMFValueStr, out value))
                this.DescRefSwitchEMFValue = value;
            else
            {
                // Same preservation for the falling side.
                var descUUT = DescUUTValue;
                this.DescRefSwitchEMFValue = double.NaN;
                DescUUTValue = descUUT;
            }
        }
    }
}
