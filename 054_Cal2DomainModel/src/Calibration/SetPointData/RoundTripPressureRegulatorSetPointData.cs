/*
 * Represents one regulator set point measured on the way up and on the way down, keeping each
 * reading, correction, error and change both as a number and as display text. Each numeric setter
 * that derives text writes its string first: blank for NaN, otherwise rounded by reference digits,
 * by the UUT resolution chosen through IsHigh, or by UUTDecimalDigits. It then stores the number
 * with SetPropertyValue. The string properties only store text, and AssignmentData parses the six
 * input strings back into numbers, which rewrites them through those setters. The pass properties
 * compare the computed errors against the tolerances, and TestData must be assigned before any
 * formatting setter runs.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class RoundTripPressureRegulatorSetPointData : SetPointDataBase
    {
        /// <summary>
        /// Leaves TestData unassigned. Because the formatting setters read this.TestData, it has to
        /// be set before any of them is called.
        /// </summary>
        public RoundTripPressureRegulatorSetPointData() { }

        /// <summary>
        /// Joins an ascending and a descending PressureRegulatorSetPointData into one round-trip
        /// point by copying the reference, not-tapped and tapped readings of each direction. It
        /// then hands itself to TestData.CalculateSingleSetPoint when TestData.ValidSingleSetPoint
        /// accepts it.
        /// </summary>
        public RoundTripPressureRegulatorSetPointData(TestDataBase testData, PressureRegulatorSetPointData ascData, PressureRegulatorSetPointData descData)
        {
            // This is assigned first because every setter called below reads this.TestData for its
            // digits or resolution. Moving it lower would dereference a null TestData.
            this.TestData = testData;
            // The calibration point comes from the ascending data only; the descending data
            // contributes just its three readings.
            this.CalibrationPoint = ascData.CalibrationPoint;
            // These assignments go through the property setters, so each copy also fills its
            // display string; for example, a NaN reading becomes an empty string.
            AscRefValue = ascData.RefValue;
            AscNotTappedValue = ascData.NotTappedUUTValue;
            AscTappedValue = ascData.TappedUUTValue;
            DescRefValue = descData.RefValue;
            DescNotTappedValue = descData.NotTappedUUTValue;
            DescTappedValue = descData.TappedUUTValue;

            // The calculation runs only when ValidSingleSetPoint accepts this point. Otherwise the
            // errors, changes and tolerances keep their initial NaN or 0, and all three pass
            // checks are false, because any comparison with NaN is false.
            if (this.TestData.ValidSingleSetPoint(this))
            {
                this.TestData.CalculateSingleSetPoint(this);
            }
        }

        /// <summary>
        /// Marks the point as having no usable input. Nothing in this class sets it to true.
        /// AssignmentData clears it as soon as one of the six input strings parses, and while it
        /// stays true that method overwrites all six with "---".
        /// </summary>
        private bool _IsInvalidData = false;
        /// <summary>
        /// 数据是否无效已填写
        /// </summary>
        public bool IsInvalidData
        {
            get { return _IsInvalidData; }
            set { SetPropertyValue(ref this._IsInvalidData, value, "IsInvalidData"); }
        }

       
        /// <summary>
        /// NaN means no reference reading yet. The field initializer bypasses the setter, so
        /// AscRefValueString stays null, not empty, until a value is assigned.
        /// </summary>
        private double _AscRefValue = double.NaN;
        /// <summary>
        /// 升压参考值
        /// </summary>
        public double AscRefValue
        {
            get { return _AscRefValue; }
            set
            {
                // NaN blanks the text. Any other value is turned into text by
                // DecimalDigitsRound.Round with TestData.ReferenceDecimalDigits, which is the
                // reference-side precision, not the UUT resolution used by the reading setters
                // below.
                if (double.IsNaN(value))
                    AscRefValueString = "";
                else
                    AscRefValueString = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);

                // The string is written before the number is stored, so when SetPropertyValue
                // handles AscRefValue the text already matches it.
                SetPropertyValue(ref this._AscRefValue, value, "AscRefValue");
            }
        }

        /// <summary>
        /// Descending counterpart of AscRefValue, formatted the same way with
        /// ReferenceDecimalDigits.
        /// </summary>
        private double _DescRefValue = double.NaN;
        /// <summary>
        /// 降压参考值
        /// </summary>
        public double DescRefValue
        {
            get { return _DescRefValue; }
            set
            {
                if (double.IsNaN(value))
                    DescRefValueString = "";
                else
                    DescRefValueString = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref this._DescRefValue, value, "DescRefValue");
            }
        }

        /// <summary>
        /// Written by the AscRefValue setter and also by callers. Setting it alone leaves
        /// AscRefValue unchanged until AssignmentData parses it back.
        /// </summary>
        private string _AscRefValueString;
        /// <summary>
        /// 升压参考值字符串
        /// </summary>
        public string AscRefValueString
        {
            get { return _AscRefValueString; }
            set { SetPropertyValue(ref this._AscRefValueString, value, "AscRefValueString"); }
        }

        private string _DescRefValueString;
        /// <summary>
        /// 降压参考值字符串
        /// </summary>
        public string DescRefValueString
        {
            get { return _DescRefValueString; }
            set { SetPropertyValue(ref this._DescRefValueString, value, "DescRefValueString"); }
        }

        /// <summary>
        /// NaN means no reading. Any other value also refreshes AscNotTappedValueString from the
        /// UUT resolution.
        /// </summary>
        private double _AscNotTappedValue = double.NaN;
        /// <summary>
        /// 升压非调压点被检仪器值
        /// </summary>
        public double AscNotTappedValue
        {
            get { return _AscNotTappedValue; }
            set
            {
                // uutInfo is fetched before the NaN test but used only in the else branch, so
                // clearing to NaN needs nothing more than a non-null TestData.
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;
                if (double.IsNaN(value))
                    AscNotTappedValueString = "";
                else
                {
                    // For a real value, TestData must be a JJF1328_2011_InnerDevice_TestData and
                    // its UUTInfo a PressureRegulatorInfo. Otherwise the as casts yield null and
                    // the next line throws a NullReferenceException.
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    // IsHigh selects Resolution, and otherwise Resolution2. The same choice is
                    // repeated in each resolution-formatted setter and in AssignmentData, so they
                    // must be changed together.
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    // The display text is rounded by that resolution together with
                    // EstimatedAccuracy, while the stored number keeps the exact value passed in.
                    this.AscNotTappedValueString = DecimalDigitsRound.RoundDataByResolution(value, resolution, uutInfo.EstimatedAccuracy);
                }
                SetPropertyValue(ref this._AscNotTappedValue, value, "AscNotTappedValue");
            }
        }

        /// <summary>
        /// Ascending reading at the tapped point, formatted exactly like AscNotTappedValue.
        /// </summary>
        private double _AscTappedValue = double.NaN;
        /// <summary>
        /// 升压调压点被检仪器值
        /// </summary>
        public double AscTappedValue
        {
            get { return _AscTappedValue; }
            set
            {
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;
                if (double.IsNaN(value))
                    AscTappedValueString = "";
                else
                {
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    this.AscTappedValueString = DecimalDigitsRound.RoundDataByResolution(value, resolution, uutInfo.EstimatedAccuracy);

                }
                SetPropertyValue(ref this._AscTappedValue, value, "AscTappedValue");
            }
        }

        /// <summary>
        /// Descending not-tapped reading, with the same NaN and resolution rules as its ascending
        /// counterpart.
        /// </summary>
        private double _DescNotTappedValue = double.NaN;
        /// <summary>
        /// 降压非调压点被检仪器值
        /// </summary>
        public double DescNotTappedValue
        {
            get { return _DescNotTappedValue; }
            set
            {
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;
                if (double.IsNaN(value))
                    DescNotTappedValueString = "";
                else
                {
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    this.DescNotTappedValueString = DecimalDigitsRound.RoundDataByResolution(value, resolution, uutInfo.EstimatedAccuracy);
                }
                SetPropertyValue(ref this._DescNotTappedValue, value, "DescNotTappedValue");
            }
        }

        /// <summary>
        /// Descending tapped reading, formatted like the other three readings.
        /// </summary>
        private double _DescTappedValue = double.NaN;
        /// <summary>
        /// 降压调压点被检仪器值
        /// </summary>
        public double DescTappedValue
        {
            get { return _DescTappedValue; }
            set
            {
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;
                if (double.IsNaN(value))
                    DescTappedValueString = "";
                else
                {
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    this.DescTappedValueString = DecimalDigitsRound.RoundDataByResolution(value, resolution, uutInfo.EstimatedAccuracy);
                }
                SetPropertyValue(ref this._DescTappedValue, value, "DescTappedValue");
            }
        }

        /// <summary>
        /// Plain storage. Setting this text does not update AscNotTappedValue; AssignmentData does
        /// that by parsing it.
        /// </summary>
        private string _AscNotTappedValueString;
        /// <summary>
        /// 升压非调压点被检仪器值字符串
        /// </summary>
        public string AscNotTappedValueString
        {
            get { return _AscNotTappedValueString; }
            set
            {
                SetPropertyValue(ref this._AscNotTappedValueString, value, "AscNotTappedValueString");
            }
        }

        private string _AscTappedValueString;
        /// <summary>
        /// 升压调压点被检仪器值字符串
        /// </summary>
        public string AscTappedValueString
        {
            get { return _AscTappedValueString; }
            set
            {
                SetPropertyValue(ref this._AscTappedValueString, value, "AscTappedValueString");
            }
        }

        /// <summary>
        /// Setting this has no effect on DescNotTappedValue until AssignmentData parses it.
        /// </summary>
        private string _DescNotTappedValueString;
        public string DescNotTappedValueString
        {
            get { return _DescNotTappedValueString; }
            set
            {
                SetPropertyValue(ref this._DescNotTappedValueString, value, "DescNotTappedValueString");
            }
        }

        private string _DescTappedValueString;
        public string DescTappedValueString
        {
            get { return _DescTappedValueString; }
            set
            {
                SetPropertyValue(ref this._DescTappedValueString, value, "DescTappedValueString");
            }
        }

        /// <summary>
        /// The correction values are not assigned anywhere in this class, so they keep NaN and a
        /// null string until set from outside. When set, they are formatted by the UUT resolution
        /// like the readings.
        /// </summary>
        private double _AscNotTappedCorrectionValue = double.NaN;
        public double AscNotTappedCorrectionValue
        {
            get { return _AscNotTappedCorrectionValue; }
            set
            {
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;
                if (double.IsNaN(value))
                    AscNotTappedCorrectionValueString = "";
                else
                {
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    this.AscNotTappedCorrectionValueString = DecimalDigitsRound.RoundDataByResolution(value, resolution, uutInfo.EstimatedAccuracy);
                }
                SetPropertyValue(ref this._AscNotTappedCorrectionValue, value, "AscNotTappedCorrectionValue");
            }
        }

        private double _AscTappedCorrectionValue = double.NaN;
        public double AscTappedCorrectionValue
        {
            get { return _AscTappedCorrectionValue; }
            set
            {
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;

                if (double.IsNaN(value))
                    AscTappedCorrectionValueString = "";
                else
                {
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    this.AscTappedCorrectionValueString = DecimalDigitsRound.RoundDataByResolution(value, resolution, uutInfo.EstimatedAccuracy);
                }
                SetPropertyValue(ref this._AscTappedCorrectionValue, value, "AscTappedCorrectionValue");
            }
        }

        private double _DescNotTappedCorrectionValue = double.NaN;
        public double DescNotTappedCorrectionValue
        {
            get { return _DescNotTappedCorrectionValue; }
            set
            {
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;

                if (double.IsNaN(value))
                    DescNotTappedCorrectionValueString = "";
                else
                {
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    this.DescNotTappedCorrectionValueString = DecimalDigitsRound.RoundDataByResolution(value, resolution, uutInfo.EstimatedAccuracy);
                }
                SetPropertyValue(ref this._DescNotTappedCorrectionValue, value, "DescNotTappedCorrectionValue");
            }
        }

        private double _DescTappedCorrectionValue = double.NaN;
        public double DescTappedCorrectionValue
        {
            get { return _DescTappedCorrectionValue; }
            set
            {
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;
                if (double.IsNaN(value))
                    DescTappedCorrectionValueString = "";
                else
                {
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    this.DescTappedCorrectionValueString = DecimalDigitsRound.RoundDataByResolution(value, resolution, uutInfo.EstimatedAccuracy);
                }
                SetPropertyValue(ref this._DescTappedCorrectionValue, value, "DescTappedCorrectionValue");
            }
        }

        /// <summary>
        /// Written by the AscNotTappedCorrectionValue setter; AssignmentData does not parse this
        /// string back.
        /// </summary>
        private string _AscNotTappedCorrectionValueString;
        public string AscNotTappedCorrectionValueString
        {
            get { return _AscNotTappedCorrectionValueString; }
            set
            {
                this.SetPropertyValue(ref this._AscNotTappedCorrectionValueString, value, "AscNotTappedCorrectionValueString");
            }
        }

        private string _AscTappedCorrectionValueString;
        public string AscTappedCorrectionValueString
        {
            get { return _AscTappedCorrectionValueString; }
            set
            {
                SetPropertyValue(ref this._AscTappedCorrectionValueString, value, "AscTappedCorrectionValueString");
            }
        }

        private string _DescNotTappedCorrectionValueString;
        public string DescNotTappedCorrectionValueString
        {
            get { return _DescNotTappedCorrectionValueString; }
            set
            {
                SetPropertyValue(ref this._DescNotTappedCorrectionValueString, value, "DescNotTappedCorrectionValueString");
            }
        }

        private string _DescTappedCorrectionValueString;
        public string DescTappedCorrectionValueString
        {
            get { return _DescTappedCorrectionValueString; }
            set
            {
                SetPropertyValue(ref this._DescTappedCorrectionValueString, value, "DescTappedCorrectionValueString");
            }
        }

        /// <summary>
        /// Setting this does not produce ToleranceOfReadingString; the two are stored
        /// independently. While it is NaN, IsReadingPass is false for every reading error.
        /// </summary>
        private double _ToleranceOfReading = double.NaN;
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set
            {
                SetPropertyValue(ref this._ToleranceOfReading, value, "ToleranceOfReading");
            }
        }

        private string _ToleranceOfReadingString;
        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set
            {
                SetPropertyValue(ref this._ToleranceOfReadingString, value, "ToleranceOfReadingString");
            }
        }

        /// <summary>
        /// Its NaN default keeps IsTappedChangePass false until a tolerance is assigned.
        /// </summary>
        private double _ToleranceOfTappedChanges = double.NaN;
        /// <summary>
        /// 当前检测点调节容许误差绝对值
        /// </summary>
        public double ToleranceOfTappedChanges
        {
            get { return _ToleranceOfTappedChanges; }
            set
            {
                SetPropertyValue(ref this._ToleranceOfTappedChanges, value, "ToleranceOfTappedChanges");
            }
        }

        /// <summary>
        /// Compared against the signed HysteresisError in IsHysteresisPass; its NaN default makes
        /// that check false.
        /// </summary>
        private double _ToleranceOfHysteresisError = double.NaN;
        /// <summary>
        /// 当前检测点迟滞容许误差绝对值
        /// </summary>
        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set
            {
                SetPropertyValue(ref this._ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError");
            }
        }

        /// <summary>
        /// Ascending reading error. Its text uses the UUT resolution like the readings.
        /// </summary>
        private double _AscReadingError = double.NaN;
        public double AscReadingError
        {
            get { return _AscReadingError; }
            set
            {
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;
                if (double.IsNaN(value))
                    AscReadingErrorString = "";
                else
                {
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    this.AscReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, resolution, uutInfo.EstimatedAccuracy);
                }
                SetPropertyValue(ref this._AscReadingError, value, "AscReadingError");
            }
        }

        /// <summary>
        /// Descending reading error, formatted like AscReadingError.
        /// </summary>
        private double _DescReadingError = double.NaN;
        public double DescReadingError
        {
            get
            {
                return _DescReadingError;
            }
            set
            {
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;
                if (double.IsNaN(value))
                    DescReadingErrorString = "";
                else
                {
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    this.DescReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, resolution, uutInfo.EstimatedAccuracy);
                }
                SetPropertyValue(ref this._DescReadingError, value, "DescReadingError");
            }
        }

        /// <summary>
        /// Error at the ascending not-tapped reading, with the same NaN and resolution rules as the
        /// other resolution-formatted setters.
        /// </summary>
        private double _AscNotTappedReadingError = double.NaN;
        public double AscNotTappedReadingError
        {
            get { return _AscNotTappedReadingError; }
            set
            {
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;
                if (double.IsNaN(value))
                    AscNotTappedReadingErrorString = "";
                else
                {
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    AscNotTappedReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, resolution, uutInfo.EstimatedAccuracy);
                }
                SetPropertyValue(ref this._AscNotTappedReadingError, value, "AscNotTappedReadingError");
            }
        }

        private double _DescNotTappedReadingError = double.NaN;
        public double DescNotTappedReadingError
        {
            get { return _DescNotTappedReadingError; }
            set
            {
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;
                if (double.IsNaN(value))
                    DescNotTappedReadingErrorString = "";
                else
                {
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    DescNotTappedReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, resolution, uutInfo.EstimatedAccuracy);
                }
                SetPropertyValue(ref this._DescNotTappedReadingError, value, "DescNotTappedReadingError");
            }
        }

        /// <summary>
        /// Error at the ascending tapped reading. Like the other per-point errors, it is not read
        /// by any pass check in this class.
        /// </summary>
        private double _AscTappedReadingError = double.NaN;
        public double AscTappedReadingError
        {
            get { return _AscTappedReadingError; }
            set
            {
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;
                if (double.IsNaN(value))
                    AscTappedReadingErrorString = "";
                else
                {
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    this.AscTappedReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, resolution, uutInfo.EstimatedAccuracy);
                }
                SetPropertyValue(ref this._AscTappedReadingError, value, "AscTappedReadingError");
            }
        }

        private double _DescTappedReadingError = double.NaN;
        public double DescTappedReadingError
        {
            get { return _DescTappedReadingError; }
            set
            {
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;
                if (double.IsNaN(value))
                    DescTappedReadingErrorString = "";
                else
                {
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    DescTappedReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, resolution, uutInfo.EstimatedAccuracy);
                }
                SetPropertyValue(ref this._DescTappedReadingError, value, "DescTappedReadingError");
            }
        }

        /// <summary>
        /// The single reading error that IsReadingPass checks against ToleranceOfReading.
        /// </summary>
        private double _ReadingError = double.NaN;
        public double ReadingError
        {
            get { return _ReadingError; }
            set
            {
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;
                if (double.IsNaN(value))
                    ReadingErrorString = "";
                else
                {
                    // The next line dereferences this cast, so a real value still requires
                    // TestData to be a JJF1328_2011_InnerDevice_TestData.
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    // Unlike the neighbouring setters, this text comes from
                    // TestDataBase.GetBindingValueWithPlusSign with TestData.UUTDecimalDigits and
                    // an empty third argument. Its digits therefore follow UUTDecimalDigits rather
                    // than Resolution or Resolution2.
                    ReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(value, this.TestData.UUTDecimalDigits, "");
                }
                SetPropertyValue(ref this._ReadingError, value, "ReadingError");
            }
        }

        /// <summary>
        /// Numeric source of AscTappedChangeValueString, formatted by the UUT resolution.
        /// </summary>
        private double _AscTappedChangeValue = double.NaN;
        public double AscTappedChangeValue
        {
            get { return _AscTappedChangeValue; }
            set
            {
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;
                if (double.IsNaN(value))
                    AscTappedChangeValueString = "";
                else
                {
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    AscTappedChangeValueString = DecimalDigitsRound.RoundDataByResolution(value, resolution, uutInfo.EstimatedAccuracy);
                }
                SetPropertyValue(ref this._AscTappedChangeValue, value, "AscTappedChangeValue");
            }
        }

        /// <summary>
        /// Numeric source of DescTappedChangeValueString, formatted the same way as the ascending
        /// value.
        /// </summary>
        private double _DescTappedChangeValue = double.NaN;
        public double DescTappedChangeValue
        {
            get { return _DescTappedChangeValue; }
            set
            {
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;
                if (double.IsNaN(value))
                    DescTappedChangeValueString = "";
                else
                {
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    DescTappedChangeValueString = DecimalDigitsRound.RoundDataByResolution(value, resolution, uutInfo.EstimatedAccuracy);
                }
                SetPropertyValue(ref this._DescTappedChangeValue, value, "DescTappedChangeValue");
            }
        }

        /// <summary>
        /// Starts at 0, not NaN like the other computed values. TappedChangesString still stays
        /// null until the setter runs, because the initializer bypasses it.
        /// </summary>
        private double _TappedChanges = 0;
        /// <summary>
        /// 调节量
        /// </summary>
        public double TappedChanges
        {
            get { return _TappedChanges; }
            set
            {
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;
                if (double.IsNaN(value))
                    TappedChangesString = "";
                else
                {
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    TappedChangesString = DecimalDigitsRound.RoundDataByResolution(value, resolution, uutInfo.EstimatedAccuracy);
                }

                SetPropertyValue(ref this._TappedChanges, value, "TappedChanges");
            }
        }

        /// <summary>
        /// Also starts at 0 with a null HysteresisErrorString, for the same reason as
        /// TappedChanges.
        /// </summary>
        private double _HysteresisError = 0;
        /// <summary>
        /// 迟滞误差
        /// </summary>
        public double HysteresisError
        {
            get { return _HysteresisError; }
            set
            {
                var uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;
                if (double.IsNaN(value))
                    HysteresisErrorString = "";
                else
                {
                    var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
                    var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                    this.HysteresisErrorString = DecimalDigitsRound.RoundDataByResolution(value, resolution, uutInfo.EstimatedAccuracy);
                }
                SetPropertyValue(ref this._HysteresisError, value, "HysteresisError");
            }
        }

        private string _AscReadingErrorString;
        public string AscReadingErrorString
        {
            get { return _AscReadingErrorString; }
            set
            {
                SetPropertyValue(ref this._AscReadingErrorString, value, "AscReadingErrorString");
            }
        }

        private string _DescReadingErrorString;
        public string DescReadingErrorString
        {
            get { return _DescReadingErrorString; }
            set
            {
                SetPropertyValue(ref this._DescReadingErrorString, value, "DescReadingErrorString");
            }
        }

        private string _AscNotTappedReadingErrorString;
        public string AscNotTappedReadingErrorString
        {
            get { return _AscNotTappedReadingErrorString; }
            set
            {
                SetPropertyValue(ref this._AscNotTappedReadingErrorString, value, "AscNotTappedReadingErrorString");
            }
        }

        private string _DescNotTappedReadingErrorString;
        public string DescNotTappedReadingErrorString
        {
            get { return _DescNotTappedReadingErrorString; }
            set
            {
                SetPropertyValue(ref this._DescNotTappedReadingErrorString, value, "DescNotTappedReadingErrorString");
            }
        }

        private string _AscTappedReadingErrorString;
        public string AscTappedReadingErrorString
        {
            get { return _AscTappedReadingErrorString; }
            set
            {
                SetPropertyValue(ref this._AscTappedReadingErrorString, value, "AscTappedReadingErrorString");
            }
        }

        private string _DescTappedReadingErrorString;
        public string DescTappedReadingErrorString
        {
            get { return _DescTappedReadingErrorString; }
            set
            {
                SetPropertyValue(ref this._DescTappedReadingErrorString, value, "DescTappedReadingErrorString");
            }
        }

        /// <summary>
        /// Holds the text from GetBindingValueWithPlusSign written by ReadingError's setter, not
        /// text based on the resolution.
        /// </summary>
        private string _ReadingErrorString;
        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set
            {
                SetPropertyValue(ref this._ReadingErrorString, value, "ReadingErrorString");
            }
        }

        private string _AscTappedChangeValueString;
        /// <summary>
        /// 调节前
        /// </summary>
        public string AscTappedChangeValueString
        {
            get { return _AscTappedChangeValueString; }
            set
            {
                SetPropertyValue(ref this._AscTappedChangeValueString, value, "AscTappedChangeValueString");
            }
        }

        private string _DescTappedChangeValueString;
        /// <summary>
        /// 调节后
        /// </summary>
        public string DescTappedChangeValueString
        {
            get { return _DescTappedChangeValueString; }
            set
            {
                SetPropertyValue(ref this._DescTappedChangeValueString, value, "DescTappedChangeValueString");
            }
        }

        private string _TappedChangesString;
        /// <summary>
        /// 调节量
        /// </summary>
        public string TappedChangesString
        {
            get { return _TappedChangesString; }
            set
            {
                SetPropertyValue(ref this._TappedChangesString, value, "TappedChangesString");
            }
        }

        private string _HysteresisErrorString;
        public string HysteresisErrorString
        {
            get { return _HysteresisErrorString; }
            set
            {
                SetPropertyValue(ref this._HysteresisErrorString, value, "HysteresisErrorString");
            }
        }

        /// <summary>
        /// Stored as given. No display string is derived, so AltitudeCorrectionString must be set
        /// separately.
        /// </summary>
        private double _AltitudeCorrection = double.NaN;
        /// <summary>
        /// 海拔校正
        /// </summary>
        public double AltitudeCorrection
        {
            get { return _AltitudeCorrection; }
            set { SetPropertyValue(ref this._AltitudeCorrection, value, "AltitudeCorrection"); }
        }

        private string _AltitudeCorrectionString;
        public string AltitudeCorrectionString
        {
            get { return _AltitudeCorrectionString; }
            set { SetPropertyValue(ref this._AltitudeCorrectionString, value, "AltitudeCorrectionString"); }
        }


        /// <summary>
        /// 是否合格
        /// </summary>
        public bool IsPass
        {
            // True only when all three checks pass. A NaN on either side of any check makes that
            // check, and so IsPass, false.
            get
            {
                if (IsReadingPass && IsHysteresisPass && IsTappedChangePass)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 示值误差是否合格
        /// </summary>
        public bool IsReadingPass
        {
            get
            {
                // Compares the magnitude, so errors of either sign pass within the tolerance.
                // ReadingError -0.03 with ToleranceOfReading 0.05 gives 0.03 <= 0.05, which is
                // true; -0.06 gives false.
                return Math.Abs(ReadingError) <= ToleranceOfReading;
            }
        }

        /// <summary>
        /// 迟滞误差是否合格
        /// </summary>
        public bool IsHysteresisPass
        {
            get
            {
                // Compared signed, unlike the other two checks. With a tolerance of 0.1, 0.08
                // passes and 0.12 fails, and -0.2 also passes because -0.2 <= 0.1.
                return HysteresisError <= ToleranceOfHysteresisError;
            }
        }

        /// <summary>
        /// 调节量是否合格
        /// </summary>
        public bool IsTappedChangePass
        {
            get
            {
                // A magnitude check like IsReadingPass. With the initial TappedChanges of 0, it
                // passes only once a tolerance of zero or more is set.
                return Math.Abs(TappedChanges) <= ToleranceOfTappedChanges;
            }
        }

        /// <summary>
        /// Turns the six editable input strings back into numbers. Each string that parses clears
        /// IsInvalidData and is stored after rounding; each that does not becomes NaN. Because the
        /// assignments go through the setters, every string is rewritten from the stored number, so
        /// typed text ends up in the same display form the setters produce.
        /// </summary>
        public override void AssignmentData()
        {
            PressureRegulatorInfo uutInfo = this.TestData.UUTInfo as PressureRegulatorInfo;
            // 判断是否是高压点
            var testData = this.TestData as JJF1328_2011_InnerDevice_TestData;
            // The resolution is chosen once here with the same IsHigh rule as the setters.
            // testData is dereferenced unconditionally, and uutInfo whenever a UUT string parses,
            // so this method needs a JJF1328_2011_InnerDevice_TestData with a
            // PressureRegulatorInfo.
            var resolution = testData.IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
            double temp = Double.NaN;
            // Double.TryParse uses the current culture, so the accepted decimal separator follows
            // the machine settings. Text such as "---" or an empty string fails and leads to NaN.
            if (Double.TryParse(AscRefValueString, out temp))
            {
                // Any single successful parse resets the flag, so one valid field is enough to
                // stop the "---" overwrite at the end.
                IsInvalidData = false;
                // Reference values are rounded with ReferenceDecimalDigits, matching how the
                // AscRefValue setter formats them.
                AscRefValue = DecimalDigitsRound.RoundDouble(temp, this.TestData.ReferenceDecimalDigits);
            }
            else
            {
                // Assigning NaN through the setter also blanks AscRefValueString, so unparsable
                // text is replaced by an empty string.
                AscRefValue = Double.NaN;
            }
            if (Double.TryParse(DescRefValueString, out temp))
            {
                IsInvalidData = false;
                DescRefValue = DecimalDigitsRound.RoundDouble(temp, this.TestData.ReferenceDecimalDigits);
            }
            else
            {
                DescRefValue = Double.NaN;
            }

            // UUT readings are rounded by resolution and EstimatedAccuracy rather than by
            // reference digits, matching their setters.
            if (Double.TryParse(AscNotTappedValueString, out temp))
            {
                IsInvalidData = false;
                AscNotTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(temp, resolution, uutInfo.EstimatedAccuracy);
            }
            else
            {
                AscNotTappedValue = Double.NaN;
            }
            if (Double.TryParse(DescNotTappedValueString, out temp))
            {
                IsInvalidData = false;
                DescNotTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(temp, resolution, uutInfo.EstimatedAccuracy);
            }
            else
            {
                DescNotTappedValue = Double.NaN;
            }
            if (Double.TryParse(AscTappedValueString, out temp))
            {
                IsInvalidData = false;
                AscTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(temp, resolution, uutInfo.EstimatedAccuracy);
            }
            else
            {
                AscTappedValue = Double.NaN;
            }
            if (Double.TryParse(DescTappedValueString, out temp))
            {
                IsInvalidData = false;
                DescTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(temp, resolution, uutInfo.EstimatedAccuracy);
            }
            else
            {
                DescTappedValue = Double.NaN;
            }
            // IsInvalidData can only still be true if it was true on entry and no string parsed.
            // The chained assignment then sets all six strings to "---", replacing the blanks the
            // NaN setters just wrote. Since "---" never parses, the marker persists across calls:
            // six "---" strings become NaN, then blank, then "---" again.
            if (IsInvalidData)
                AscRefValueString = AscNotTappedValueString = AscTappedValueString = DescRefValueString = DescNotTappedValueString = DescTappedValueString = "---";
        }
    }
}
