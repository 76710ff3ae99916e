/*
 * Holds the rising and falling readings of one calibration point for a temperature display gauge,
 * kept as reference EMF values. Each EMF setter keeps a rounded display string in step and
 * converts the EMF to a temperature through the gauge info; the temperature's own setter then
 * formats it at UUT precision. Assigning NaN clears the chain, leaving empty strings and NaN
 * values. The zero-deviation values drive the base class's AscUUTValue and DescUUTValue only for
 * gauges that are not digital, while the positive and negative deviation values feed their own UUT
 * fields. The collecting flags latch matching collected flags that outside code cannot reset.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;
namespace Cal2.DomainModel.Calibration.SetPointData
{   
    [Serializable]
    public class Pro_Display_SingleCyclePointData : Pro_SingleCyclePointData_Base
    {
        /// <summary>
        /// Starts as NaN without running the setter, so the matching string stays null rather than
        /// empty until a value is first assigned.
        /// </summary>
        private double _AscRefEMFPositiveDeviationValue = double.NaN;
        private bool _IsAscPositiveDeviationCollecting = false;
        public bool IsAscPositiveDeviationCollecting
        {
            get
            {
                return _IsAscPositiveDeviationCollecting;
            }
            set
            {
                // Setting true also latches the collected flag; setting false leaves it true, so
                // the collected flag records that collection happened at least once.
                this.SetPropertyValue(ref _IsAscPositiveDeviationCollecting, value, "IsAscPositiveDeviationCollecting");
                if (value)
                    IsAscCPositiveDeviationollected = true;
            }
        }

        private bool _IsAscPositiveDeviationCollected = false;
        public bool IsAscCPositiveDeviationollected
        {
            get
            {
                return _IsAscPositiveDeviationCollected;
            }
            // Private setter: only the collecting flag raises this, and nothing in this class
            // lowers it again.
            private set
            {
                this.SetPropertyValue(ref _IsAscPositiveDeviationCollected, value, "IsAscCPositiveDeviationollected");
            }
        }

        private double _DescRefEMFZeroDeviationValue = double.NaN;
        /// <summary>
        /// Backing fields for the falling values. They are set through their properties, whose
        /// setters also update the dependent strings and UUT values.
        /// </summary>
        private double _DescRefEMFNegativeDeviationValue = double.NaN;
        private bool _IsDescNegativeDeviationCollecting = false;
        public bool IsDescNegativeDeviationCollecting
        {
            get
            {
                return _IsDescNegativeDeviationCollecting;
            }
            set
            {
                this.SetPropertyValue(ref _IsDescNegativeDeviationCollecting, value, "IsDescNegativeDeviationCollecting");
                // Same latch as on the rising side: once collecting is switched on, the collected
                // flag stays true.
                if (value)
                    IsDescNegativeDeviationCollected = true;
            }
        }

        private bool _IsDescNegativeDeviationCollected = false;
        public bool IsDescNegativeDeviationCollected
        {
            get
            {
                return _IsDescNegativeDeviationCollected;
            }
            private set
            {
                this.SetPropertyValue(ref _IsDescNegativeDeviationCollected, value, "IsDescNegativeDeviationCollected");
            }
        }

        /// <summary>
        /// Within this class these are assigned by the deviation EMF setters, so they follow their
        /// EMF source.
        /// </summary>
        private double _AscUUTPositiveDeviationValue = double.NaN;
        private double _DescUUTNegativeDeviationValue = double.NaN;

        #region 构造函数

        /// <summary>
        /// Both constructors assign TestData again after the base call. Every value setter here
        /// reads TestData for digit counts and gauge info, so it must be set before any reading is
        /// assigned.
        /// </summary>
        public Pro_Display_SingleCyclePointData(TestDataBase testData,
            CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            this.TestData = testData;
        }
        public Pro_Display_SingleCyclePointData(TestDataBase testData)
            : base(testData)
        {
            this.TestData = testData;
        }
        #endregion

        #region 属性

        public double AscRefEMFPositiveDeviationValue
        {
            get
            {
                return _AscRefEMFPositiveDeviationValue;
            }
            set
            {
                // The derived string and UUT value are updated before the backing field, so
                // listeners to those notifications still read the previous EMF.
                if (double.IsNaN(value))
                {
                    AscRefEMFPositiveDeviationValueStr = string.Empty;
                    AscUUTPositiveDeviationValue = double.NaN;
                }
                else
                {
                    // The EMF is formatted with reference digits, while the converted temperature
                    // is formatted with UUT digits by its own setter.
                    AscRefEMFPositiveDeviationValueStr = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                    AscUUTPositiveDeviationValue = (TestData.UUTInfo as Pro_TemperatureDisplayGaugeInfo).EMFToTemperautre(value);
                }
                this.SetPropertyValue(ref _AscRefEMFPositiveDeviationValue, value, "AscRefEMFPositiveDeviationValue");
            }
        }

        /// <summary>
        /// Display text for the rising positive-deviation EMF: empty after NaN is assigned, null
        /// before the first assignment.
        /// </summary>
        private string _AscRefEMFPositiveDeviationValueStr;
        public string AscRefEMFPositiveDeviationValueStr
        {
            get { return _AscRefEMFPositiveDeviationValueStr; }
            set { this.SetPropertyValue(ref _AscRefEMFPositiveDeviationValueStr, value, "AscRefEMFPositiveDeviationValueStr"); }
        }

        private double _AscRefEMFZeroDeviationValue = double.NaN;
        public double AscRefEMFZeroDeviationValue
        {
            get
            {
                return _AscRefEMFZeroDeviationValue;
            }
            set
            {
                if (double.IsNaN(value))
                {
                    AscRefEMFZeroDeviationValueStr = string.Empty;
                    // For digital gauges AscUUTValue is not derived from this EMF; it is left as
                    // it is, both when clearing and when setting.
                    if (!(TestData.UUTInfo as Pro_TemperatureDisplayGaugeInfo).IsDigitalGauge)
                    {
                        AscUUTValue = double.NaN;
                    }
                }
                else
                {
                    AscRefEMFZeroDeviationValueStr = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                    if (!(TestData.UUTInfo as Pro_TemperatureDisplayGaugeInfo).IsDigitalGauge)
                    {
                        AscUUTValue = (TestData.UUTInfo as Pro_TemperatureDisplayGaugeInfo).EMFToTemperautre(value);
                    }
                }
                // Stored last, after the UUT reading has been refreshed, so the notification for
                // this property comes with its dependents already in step.
                this.SetPropertyValue(ref _AscRefEMFZeroDeviationValue, value, "AscRefEMFZeroDeviationValue");
            }
        }

        private string _AscRefEMFZeroDeviationValueStr;
        public string AscRefEMFZeroDeviationValueStr
        {
            get { return _AscRefEMFZeroDeviationValueStr; }
            set { this.SetPropertyValue(ref _AscRefEMFZeroDeviationValueStr, value, "AscRefEMFZeroDeviationValueStr"); }
        }



        public double DescRefEMFZeroDeviationValue
        {
            get
            {
                return _DescRefEMFZeroDeviationValue;
            }
            set
            {
                if (double.IsNaN(value))
                {
                    DescRefEMFZeroDeviationValueStr = string.Empty;
                    // Mirrors the rising zero-deviation setter: digital gauges keep DescUUTValue
                    // unchanged.
                    if (!(TestData.UUTInfo as Pro_TemperatureDisplayGaugeInfo).IsDigitalGauge)
                    {
                        DescUUTValue = double.NaN;
                    }
                }
                else
                {
                    DescRefEMFZeroDeviationValueStr = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                    if (!(TestData.UUTInfo as Pro_TemperatureDisplayGaugeInfo).IsDigitalGauge)
                    {
                        DescUUTValue = (TestData.UUTInfo as Pro_TemperatureDisplayGaugeInfo).EMFToTemperautre(value);
                    }
                }
                this.SetPropertyValue(ref _DescRefEMFZeroDeviationValue, value, "DescRefEMFZeroDeviationValue");
            }
        }

        private string _DescRefEMFZeroDeviationValueStr;
        public string DescRefEMFZeroDeviationValueStr
        {
            get { return _DescRefEMFZeroDeviationValueStr; }
            set { this.SetPropertyValue(ref _DescRefEMFZeroDeviationValueStr, value, "DescRefEMFZeroDeviationValueStr"); }
        }

        public double DescRefEMFNegativeDeviationValue
        {
            get
            {
                return _DescRefEMFNegativeDeviationValue;
            }
            set
            {
                // Clearing with NaN also clears DescUUTNegativeDeviationValue, whose own setter
                // then empties its string.
                if (double.IsNaN(value))
                {
                    DescRefEMFNegativeDeviationValueStr = string.Empty;
                    DescUUTNegativeDeviationValue = double.NaN;
                }
                else
                {
                    DescRefEMFNegativeDeviationValueStr = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                    DescUUTNegativeDeviationValue = (TestData.UUTInfo as Pro_TemperatureDisplayGaugeInfo).EMFToTemperautre(value);
                }
                // Example: assigning NaN after a reading leaves
                // DescRefEMFNegativeDeviationValueStr and DescUUTNegativeDeviationValueStr empty,
                // and both doubles NaN.
                this.SetPropertyValue(ref _DescRefEMFNegativeDeviationValue, value, "DescRefEMFNegativeDeviationValue");
            }
        }

        private string _DescRefEMFNegativeDeviationValueStr;
        public string DescRefEMFNegativeDeviationValueStr
        {
            get { return _DescRefEMFNegativeDeviationValueStr; }
            set { this.SetPropertyValue(ref _DescRefEMFNegativeDeviationValueStr, value, "DescRefEMFNegativeDeviationValueStr"); }
        }


        public double AscUUTPositiveDeviationValue
        {
            get
            {
                return _AscUUTPositiveDeviationValue;
            }
            set
            {
                // NaN gives an empty string rather than formatted text, so an unset value shows
                // blank.
                if (double.IsNaN(value))
                    AscUUTPositiveDeviationValueStr = string.Empty;
                else
                    AscUUTPositiveDeviationValueStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                this.SetPropertyValue(ref _AscUUTPositiveDeviationValue, value, "AscUUTPositiveDeviationValue");
            }
        }

        private string _AscUUTPositiveDeviationValueStr;
        public string AscUUTPositiveDeviationValueStr
        {
            get { return _AscUUTPositiveDeviationValueStr; }
            set { this.SetPropertyValue(ref _AscUUTPositiveDeviationValueStr, value, "AscUUTPositiveDeviationValueStr"); }
        }

        public double DescUUTNegativeDeviationValue
        {
            get
            {
                return _DescUUTNegativeDeviationValue;
            }
            set
            {
                // Formatted with UUT digits, unlike the EMF strings, which use reference digits.
                if (double.IsNaN(value))
                    DescUUTNegativeDeviationValueStr = string.Empty;
                else
                    DescUUTNegativeDeviationValueStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                this.SetPropertyValue(ref _DescUUTNegativeDeviationValue, value, "DescUUTNegativeDeviationValue");
            }
        }

        private string _DescUUTNegativeDeviationValueStr;
        
        public string DescUUTNegativeDeviationValueStr
        {
            get { return _DescUUTNegativeDeviationValueStr; }
            set { this.SetPropertyValue(ref _DescUUTNegativeDeviationValueStr, value, "DescUUTNegativeDeviationValueStr"); }
        }
        #endregion 
    }
}
