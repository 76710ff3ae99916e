/*
 * Holds one cycle of a moving-coil indicator check at a single point. Setting SetPoint derives a
 * rounded nominal EMF. Setting each rising or falling reference EMF reading refreshes its display
 * string and the base class's UUT temperature. Calculate turns the two readings into errors
 * against the nominal value, keeps the error with the larger magnitude and sets Passed from the
 * reading tolerance in the test data.
 */
namespace Cal2.DomainModel.Calibration.SetPointData
{
    using System;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.ProcessNew;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    using Cal2.DomainModel.Common;
    using Cal2.Util;

    /// <summary>
    /// 工艺仪表检定一个周期的数据
    /// </summary>
    [System.Serializable]
    public class Pro_MovingCoilIndicator_SingleCyclePointData : Pro_SingleCyclePointData_Base
    {
        /// <summary>
        /// Readings start as NaN, so Calculate fails a point until both sides have been entered;
        /// SetPoint and the nominal value start at zero.
        /// </summary>
        private double _SetPoint;
        private double _NominalEMFValue;
        private string _NominalEMFValueStr;
        private double _AscRefEMFValue = double.NaN;
        private string _AscRefEMFValueStr;
        private double _DescRefEMFValue = double.NaN;
        private string _DescRefEMFValueStr;
        private double _AscRefEMFError;
        private string _AscRefEMFErrorStr;
        private double _DescRefEMFError;
        private string _DescRefEMFErrorStr;

        public Pro_MovingCoilIndicator_SingleCyclePointData(TestDataBase testData)
            : base(testData)
        {
            // TestData is assigned again after the base constructor; the setters read
            // ReferenceDecimalDigits and UUTInfo through it.
            this.TestData = testData;
        }
        public Pro_MovingCoilIndicator_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            this.TestData = testData;
        }

        /// <summary>
        /// 设定点的值
        /// </summary>
        public double SetPoint
        {
            get { return _SetPoint; }
            set
            {
                // The nominal EMF is rounded as a number to ReferenceDecimalDigits, the same
                // digits used for NominalEMFValueStr, so the errors are computed from the value
                // shown. A NaN set point gives a NaN nominal value and an empty string.
                if(double.IsNaN(value))
                    NominalEMFValue = double.NaN;
                else
                    NominalEMFValue = Cal2.Util.DecimalDigitsRound.RoundDouble((TestData.UUTInfo as Pro_TemperatureGaugeInfoBase).TemperatureToEMF(value), TestData.ReferenceDecimalDigits);
                this.SetPropertyValue(ref _SetPoint, value, "SetPoint");
            }
        }

        /// <summary>
        /// 公称电动势值
        /// </summary>
        public double NominalEMFValue
        {
            get { return _NominalEMFValue; }
            set
            {
                if (double.IsNaN(value))
                    NominalEMFValueStr = "";
                else
                    NominalEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                this.SetPropertyValue(ref _NominalEMFValue, value, () => NominalEMFValue);
            }
        }
        public string NominalEMFValueStr
        {
            get { return _NominalEMFValueStr; }
            set
            {
                this.SetPropertyValue(ref _NominalEMFValueStr, value, () => NominalEMFValueStr);
            }
        }


        #region 实验数据
        /// <summary>
        /// 升程电动势值
        /// </summary>
        public double AscRefEMFValue
        {
            get { return _AscRefEMFValue; }
            set
            {
                // NaN clears the text and the derived UUT temperature. Otherwise the reading is
                // shown rounded and is converted to temperature through the gauge info before the
                // reading field is stored.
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
                // Same handling for the falling reading, writing DescUUTValue.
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
        /// 升程误差
        /// </summary>
        public double AscRefEMFError
        {
            get
            {
                return _AscRefEMFError;
            }
            set
            {
                // A NaN error shows as an empty string, as the other derived values do.
                if (double.IsNaN(value))
                    AscRefEMFErrorStr = "";
                else
                    AscRefEMFErrorStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                this.SetPropertyValue(ref _AscRefEMFError, value, () => AscRefEMFError);
            }
        }
        public string AscRefEMFErrorStr
        {
            get { return _AscRefEMFErrorStr; }
            set
            {
                this.SetPropertyValue(ref _AscRefEMFErrorStr, value, () => AscRefEMFErrorStr);
            }
        }

        /// <summary>
        /// 降程误差
        /// </summary>
        public double DescRefEMFError
        {
            get
            {
                return _DescRefEMFError;
            }
            set
            {
                if (double.IsNaN(value))
                    DescRefEMFErrorStr = "";
                else
                    DescRefEMFErrorStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                this.SetPropertyValue(ref _DescRefEMFError, value, () => DescRefEMFError);
            }
        }
        public string DescRefEMFErrorStr
        {
            get { return _DescRefEMFErrorStr; }
            set
            {
                this.SetPropertyValue(ref _DescRefEMFErrorStr, value, () => DescRefEMFErrorStr);
            }
        }
        #endregion

        public override bool Calculate()
        {

            // Errors are nominal minus reading, so a reading above nominal gives a negative error.
            // Example: nominal 8.138 with readings 8.130 and 8.150 gives errors of 0.008 and
            // -0.012.
            AscRefEMFError = NominalEMFValue - AscRefEMFValue;
            DescRefEMFError = NominalEMFValue - DescRefEMFValue;

            // Keeps the error with the larger magnitude, and a tie goes to the falling side. A NaN
            // rising error is picked directly, and a NaN falling error is also picked because any
            // comparison with NaN is false. In the example, -0.012 is kept.
            double error = double.IsNaN(AscRefEMFError) || Math.Abs(AscRefEMFError) > Math.Abs(DescRefEMFError) ? AscRefEMFError : DescRefEMFError;
            // A NaN error makes this comparison false, so a missing reading fails the point.
            // Otherwise the point passes when the kept magnitude is at most ToleranceOfReading.
            // TestData must be a Pro_JJG186_1997_TestData.
            Passed = Math.Abs(error) <= (TestData as Pro_JJG186_1997_TestData).ToleranceOfReading;

            return true;
        }


    }
}
