/*
 * Holds the readings and results for two kinds of blood pressure simulator set points, both built
 * on SetPointDataBase. Each numeric property is paired with a display string, and the numeric
 * setter rewrites that string: it is rounded to a digit count taken from TestData, or made empty
 * when the value is NaN. Because of this, TestData must be assigned before any non-NaN value is
 * set. The repeatability class collects ten amplitudes and turns them into a variability
 * percentage and a pass flag. The round-trip class holds ascending and descending reference and
 * UUT readings, and AssignmentData parses the edited strings back into those numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// Set point for a repeatability test. Ten amplitude readings, entered by position, give one
    /// variability percentage that Calculate checks against the simulator's repetitive tolerance.
    /// </summary>
    [Serializable]
    public class BloodPressureSimulatorRepeatabilitySetPointData : SetPointDataBase
    {
        /// <summary>
        /// NaN marks an amplitude that has not been entered yet. ValidData rejects the set point
        /// while any of the ten is still NaN.
        /// </summary>
        private double _FirstAmplitude = double.NaN;
        private double _SecondAmplitude = double.NaN;
        private double _ThirdAmplitude = double.NaN;
        private double _FourthAmplitude = double.NaN;
        private double _FifthAmplitude = double.NaN;
        private double _SixthAmplitude = double.NaN;
        private double _SeventhAmplitude = double.NaN;
        private double _EighthAmplitude = double.NaN;
        private double _NinthAmplitude = double.NaN;
        private double _TenthAmplitude = double.NaN;
        /// <summary>
        /// The display strings start as null and are filled only by the amplitude setters, by
        /// ClearTestData, or by direct assignment.
        /// </summary>
        private string _FirstAmplitudeStr;
        private string _SecondAmplitudeStr;
        private string _ThirdAmplitudeStr;
        private string _FourthAmplitudeStr;
        private string _FifthAmplitudeStr;
        private string _SixthAmplitudeStr;
        private string _SeventhAmplitudeStr;
        private string _EighthAmplitudeStr;
        private string _NinthAmplitudeStr;
        private string _TenthAmplitudeStr;

        /// <summary>
        /// Unlike the amplitudes, these start at 0 and null rather than NaN and empty. They take
        /// their real values only after Calculate, ClearTestData or ClearTestResult runs.
        /// </summary>
        private double _Variability;
        private string _VariabilityStr;
        private double _ToleranceOfVariability;
        private string _ToleranceOfVariabilityStr;

        /// <summary>
        /// All ten amplitude properties follow the same pattern. The backing field is stored
        /// through SetPropertyValue first, then the matching string is regenerated, so the string
        /// always reflects the last number set.
        /// </summary>
        public double FirstAmplitude
        {
            get { return _FirstAmplitude; }
            set 
            {
                SetPropertyValue(ref _FirstAmplitude, value, "FirstAmplitude");
                // A non-NaN value casts TestData to JJF1626_2017_TestData to get
                // RepeatabilityAmplitudeDigits. Any other TestData type throws
                // InvalidCastException here, and a null TestData throws NullReferenceException.
                if (!double.IsNaN(value))
                    this.FirstAmplitudeStr = value.Round(((JJF1626_2017_TestData)TestData).RepeatabilityAmplitudeDigits);
                else
                    this.FirstAmplitudeStr = string.Empty;
            }
        }

        /// <summary>
        /// Position 2 in SetRepeatabilitySetPointDataAmplitude. The formatting rules are the same
        /// as for FirstAmplitude.
        /// </summary>
        public double SecondAmplitude
        {
            get { return _SecondAmplitude; }
            set
            {
                SetPropertyValue(ref _SecondAmplitude, value, "SecondAmplitude");
                if (!double.IsNaN(value))
                    this.SecondAmplitudeStr = value.Round(((JJF1626_2017_TestData)TestData).RepeatabilityAmplitudeDigits);
                else
                    this.SecondAmplitudeStr = string.Empty;
            }
        }

        public double ThirdAmplitude
        {
            get { return _ThirdAmplitude; }
            set
            {
                SetPropertyValue(ref _ThirdAmplitude, value, "ThirdAmplitude");
                if (!double.IsNaN(value))
                    this.ThirdAmplitudeStr = value.Round(((JJF1626_2017_TestData)TestData).RepeatabilityAmplitudeDigits);
                else
                    this.ThirdAmplitudeStr = string.Empty;
            }
        }

        public double FourthAmplitude
        {
            get { return _FourthAmplitude; }
            set
            {
                SetPropertyValue(ref _FourthAmplitude, value, "FourthAmplitude");
                if (!double.IsNaN(value))
                    this.FourthAmplitudeStr = value.Round(((JJF1626_2017_TestData)TestData).RepeatabilityAmplitudeDigits);
                else
                    this.FourthAmplitudeStr = string.Empty;
            }
        }

        public double FifthAmplitude
        {
            get { return _FifthAmplitude; }
            set
            {
                SetPropertyValue(ref _FifthAmplitude, value, "FifthAmplitude");
                if (!double.IsNaN(value))
                    this.FifthAmplitudeStr = value.Round(((JJF1626_2017_TestData)TestData).RepeatabilityAmplitudeDigits);
                else
                    this.FifthAmplitudeStr = string.Empty;
            }
        }

        public double SixthAmplitude
        {
            get { return _SixthAmplitude; }
            set
            {
                SetPropertyValue(ref _SixthAmplitude, value, "SixthAmplitude");
                if (!double.IsNaN(value))
                    this.SixthAmplitudeStr = value.Round(((JJF1626_2017_TestData)TestData).RepeatabilityAmplitudeDigits);
                else
                    this.SixthAmplitudeStr = string.Empty;
            }
        }

        public double SeventhAmplitude
        {
            get { return _SeventhAmplitude; }
            set
            {
                SetPropertyValue(ref _SeventhAmplitude, value, "SeventhAmplitude");
                if (!double.IsNaN(value))
                    this.SeventhAmplitudeStr = value.Round(((JJF1626_2017_TestData)TestData).RepeatabilityAmplitudeDigits);
                else
                    this.SeventhAmplitudeStr = string.Empty;
            }
        }

        public double EighthAmplitude
        {
            get { return _EighthAmplitude; }
            set
            {
                SetPropertyValue(ref _EighthAmplitude, value, "EighthAmplitude");
                if (!double.IsNaN(value))
                    this.EighthAmplitudeStr = value.Round(((JJF1626_2017_TestData)TestData).RepeatabilityAmplitudeDigits);
                else
                    this.EighthAmplitudeStr = string.Empty;
            }
        }

        public double NinthAmplitude
        {
            get { return _NinthAmplitude; }
            set
            {
                SetPropertyValue(ref _NinthAmplitude, value, "NinthAmplitude");
                if (!double.IsNaN(value))
                    this.NinthAmplitudeStr = value.Round(((JJF1626_2017_TestData)TestData).RepeatabilityAmplitudeDigits);
                else
                    this.NinthAmplitudeStr = string.Empty;
            }
        }

        /// <summary>
        /// Position 10, the last reading that Calculate and ValidData include.
        /// </summary>
        public double TenthAmplitude
        {
            get { return _TenthAmplitude; }
            set
            {
                SetPropertyValue(ref _TenthAmplitude, value, "TenthAmplitude");
                if (!double.IsNaN(value))
                    this.TenthAmplitudeStr = value.Round(((JJF1626_2017_TestData)TestData).RepeatabilityAmplitudeDigits); 
                else
                    this.TenthAmplitudeStr = string.Empty;
            }
        }

        /// <summary>
        /// Writing one of these strings directly does not change the numeric amplitude. Calculate
        /// and ValidData read only the doubles, so an edited string has no effect on the result.
        /// </summary>
        public string FirstAmplitudeStr
        {
            get { return _FirstAmplitudeStr; }
            set
            {
                SetPropertyValue(ref _FirstAmplitudeStr, value, "FirstAmplitudeStr");
            }
        }

        public string SecondAmplitudeStr
        {
            get { return _SecondAmplitudeStr; }
            set
            {
                SetPropertyValue(ref _SecondAmplitudeStr, value, "SecondAmplitudeStr");
            }
        }

        public string ThirdAmplitudeStr
        {
            get { return _ThirdAmplitudeStr; }
            set
            {
                SetPropertyValue(ref _ThirdAmplitudeStr, value, "ThirdAmplitudeStr");
            }
        }

        public string FourthAmplitudeStr
        {
            get { return _FourthAmplitudeStr; }
            set
            {
                SetPropertyValue(ref _FourthAmplitudeStr, value, "FourthAmplitudeStr");
            }
        }

        public string FifthAmplitudeStr
        {
            get { return _FifthAmplitudeStr; }
            set
            {
                SetPropertyValue(ref _FifthAmplitudeStr, value, "FifthAmplitudeStr");
            }
        }

        public string SixthAmplitudeStr
        {
            get { return _SixthAmplitudeStr; }
            set
            {
                SetPropertyValue(ref _SixthAmplitudeStr, value, "SixthAmplitudeStr");
            }
        }

        public string SeventhAmplitudeStr
        {
            get { return _SeventhAmplitudeStr; }
            set
            {
                SetPropertyValue(ref _SeventhAmplitudeStr, value, "SeventhAmplitudeStr");
            }
        }

        public string EighthAmplitudeStr
        {
            get { return _EighthAmplitudeStr; }
            set
            {
                SetPropertyValue(ref _EighthAmplitudeStr, value, "EighthAmplitudeStr");
            }
        }

        public string NinthAmplitudeStr
        {
            get { return _NinthAmplitudeStr; }
            set
            {
                SetPropertyValue(ref _NinthAmplitudeStr, value, "NinthAmplitudeStr");
            }
        }

        public string TenthAmplitudeStr
        {
            get { return _TenthAmplitudeStr; }
            set
            {
                SetPropertyValue(ref _TenthAmplitudeStr, value, "TenthAmplitudeStr");
            }
        }

        /// <summary>
        /// The display string always uses two decimal places, whatever RepeatabilityAmplitudeDigits
        /// is. NaN produces an empty string.
        /// </summary>
        public double Variability
        {
            get { return _Variability; }
            set
            {
                SetPropertyValue(ref _Variability, value, "Variability");
                if (!double.IsNaN(value))
                {
                    this.VariabilityStr = value.Round(2);
                }
                else
                {
                    this.VariabilityStr = string.Empty;
                }
            }
        }

        public string VariabilityStr
        {
            get { return _VariabilityStr; }
            set
            {
                SetPropertyValue(ref _VariabilityStr, value, "VariabilityStr");
            }
        }

        /// <summary>
        /// The display string prefixes the value, rounded to two places, with ± to show it is a
        /// symmetric limit. For a tolerance of 2, the string is "±" followed by the rounded text
        /// for 2.
        /// </summary>
        public double ToleranceOfVariability
        {
            get { return _ToleranceOfVariability; }
            set
            {
                SetPropertyValue(ref _ToleranceOfVariability, value, "ToleranceOfVariability");
                if (!double.IsNaN(value))
                {
                    this.ToleranceOfVariabilityStr = String.Format("±{0}", value.Round(2));
                }
                else
                {
                    this.ToleranceOfVariabilityStr = string.Empty;
                }
            }
        }

        public string ToleranceOfVariabilityStr
        {
            get { return _ToleranceOfVariabilityStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfVariabilityStr, value, "ToleranceOfVariabilityStr");
            }
        }

        /// <summary>
        /// Maps a 1-based reading index to its amplitude property, so index 1 sets FirstAmplitude
        /// and index 10 sets TenthAmplitude. Any other index, such as 0 or 11, matches no case and
        /// is ignored without an error.
        /// </summary>
        public void SetRepeatabilitySetPointDataAmplitude(int i, double amplitude)
        {
            switch (i)
            {
                case 1:
                    this.FirstAmplitude = amplitude;
                    break;

                case 2:
                    this.SecondAmplitude = amplitude;
                    break;

                case 3:
                    this.ThirdAmplitude = amplitude;
                    break;

                case 4:
                    this.FourthAmplitude = amplitude;
                    break;

                case 5:
                    this.FifthAmplitude = amplitude;
                    break;

                case 6:
                    this.SixthAmplitude = amplitude;
                    break;

                case 7:
                    this.SeventhAmplitude = amplitude;
                    break;

                case 8:
                    this.EighthAmplitude = amplitude;
                    break;

                case 9:
                    this.NinthAmplitude = amplitude;
                    break;

                case 10:
                    this.TenthAmplitude = amplitude;
                    break;
            }
        }

        /// <summary>
        /// 計算
        /// </summary>
        public override bool Calculate()
        {            
            // Invalid input returns false before any result is written. Variability,
            // ToleranceOfVariability and Passed therefore keep whatever values they had before.
            if (!this.ValidData()) return false;

            // The as-cast yields null for any TestData that is not JJF1626_2017_TestData, and
            // reading the digits from null then throws NullReferenceException.
            int digits = (this.TestData as JJF1626_2017_TestData).RepeatabilityAmplitudeDigits;

            // The calculation works on copies rounded to the same digits as the displayed strings,
            // so the result matches what the user sees. The stored amplitudes are not changed.
            double[] amplitudes = new[]
                      {
                          FirstAmplitude.RoundDouble(digits),
                          SecondAmplitude.RoundDouble(digits),
                          ThirdAmplitude.RoundDouble(digits),
                          FourthAmplitude.RoundDouble(digits),
                          FifthAmplitude.RoundDouble(digits),
                          SixthAmplitude.RoundDouble(digits),
                          SeventhAmplitude.RoundDouble(digits),
                          EighthAmplitude.RoundDouble(digits),
                          NinthAmplitude.RoundDouble(digits),
                          TenthAmplitude.RoundDouble(digits)
                      };

            // Max and min are seeded with the first reading, so the loop needs no sentinel values.
            // The array always has exactly ten elements.
            double max = amplitudes[0];
            double min = amplitudes[0];
            double sum = 0;

            foreach (var amp in amplitudes)
            {
                if (amp > max) max = amp;
                if (amp < min) min = amp;
                sum += amp;
            }
            
            // Only one occurrence of the maximum and one of the minimum are removed, even when
            // either value appears more than once. For ten readings of 100, sum2 is 800.
            double sum2 = sum - max - min; //去除2個極端值的總和
            // Divides by eight, the ten readings minus the two dropped extremes. If the trimmed
            // average is 0, the later division produces infinity or NaN.
            double average = sum2 / (amplitudes.Length - 2); //去除2個極端值後的平均數
            // The largest absolute deviation is taken over all ten readings, including the two
            // extremes that were excluded from the average.
            double aMax = amplitudes.Max(amp => Math.Abs(amp - average)); //相對Average域度中的最大值

            // The limit comes from the simulator's extended UUT info. It falls back to 0 when
            // UUTInfo is not a BloodPressureSimulatorInfo, or when its extended info is null.
            double tolerance = this.TestData.UUTInfo is BloodPressureSimulatorInfo
                ? ((BloodPressureSimulatorInfo)this.TestData.UUTInfo)
                                        .BloodPressureSimulatorExtendInfo
                                        ?.RepetitiveTolerance ?? 0
                : 0;

            // Example: readings 100, 101, 99, 100, 100, 100, 100, 100, 102, 98 sum to 1000.
            // Dropping 102 and 98 leaves 800, so the average is 800 / 8 = 100. The largest
            // deviation is |102 − 100| = 2, giving 2 / 100 × 100 = 2 percent.
            this.Variability = aMax / average * 100.0;
            this.ToleranceOfVariability = tolerance;
            // The limit is inclusive, so with a tolerance of 2 the example above passes. A
            // tolerance of 0 passes only a variability of exactly 0. A NaN variability compares
            // false and fails.
            this.Passed = (Math.Abs(this.Variability) <= tolerance);

            return true;
        }

        /// <summary>
        /// Checks the raw, unrounded amplitudes. As a side effect it records the outcome in
        /// IsValidData, which Calculate relies on through its own call.
        /// </summary>
        public override bool ValidData()
        {
            var lData = new List<double>()
                      {
                          FirstAmplitude,
                          SecondAmplitude,
                          ThirdAmplitude,
                          FourthAmplitude,
                          FifthAmplitude,
                          SixthAmplitude,
                          SeventhAmplitude,
                          EighthAmplitude,
                          NinthAmplitude,
                          TenthAmplitude
                      };

            // IsValidData is the negation of PressureDataCalculator.ContainNaN over the ten
            // readings, in order from first to tenth.
            this.IsValidData = !PressureDataCalculator.ContainNaN(lData);
            return this.IsValidData.Value;
        }

        /// <summary>
        /// Resets both the inputs and the results. Setting an amplitude to NaN already blanks its
        /// string through the setter. The string assignments that follow then set the same empty
        /// values again.
        /// </summary>
        public override void ClearTestData()
        {
            this.FirstAmplitude = this.SecondAmplitude = this.ThirdAmplitude = this.FourthAmplitude =
                this.FifthAmplitude = this.SixthAmplitude = this.SeventhAmplitude = this.EighthAmplitude =
                    this.NinthAmplitude = this.TenthAmplitude = double.NaN;

            this.FirstAmplitudeStr = this.SecondAmplitudeStr = this.ThirdAmplitudeStr = this.FourthAmplitudeStr =
                this.FifthAmplitudeStr = this.SixthAmplitudeStr = this.SeventhAmplitudeStr = this.EighthAmplitudeStr =
                    this.NinthAmplitudeStr = this.TenthAmplitudeStr = string.Empty;

            // Unlike their field initializers, the results are reset to NaN here. Through their
            // setters this also empties both display strings.
            this.Variability = this.ToleranceOfVariability = double.NaN;
            this.VariabilityStr = this.ToleranceOfVariabilityStr = string.Empty;

            // Null for both flags means the set point has not been validated or judged yet, which
            // is different from false.
            this.IsValidData = this.Passed = null;
        }

        /// <summary>
        /// Discards only the computed outcome and keeps all ten amplitudes, so Calculate can be run
        /// again on the same readings.
        /// </summary>
        public void ClearTestResult()
        {
            this.Variability = this.ToleranceOfVariability = double.NaN;
            this.VariabilityStr = this.ToleranceOfVariabilityStr = string.Empty;

            this.IsValidData = this.Passed = null;
        }
    }

    /// <summary>
    /// Set point for a round-trip test. The same reference point is measured on the ascending
    /// stroke and on the descending stroke, giving a reference and a UUT reading for each direction
    /// plus the related reading errors.
    /// </summary>
    [Serializable]
    public class RoundTripBloodPressureSimulatorSetPointData : SetPointDataBase
    {
        /// <summary>
        /// Every numeric value starts as NaN, meaning "not entered or not computed". Each setter
        /// turns NaN into an empty display string.
        /// </summary>
        private double _AscRefValue = double.NaN;
        private double _DescRefValue = double.NaN;
        private double _AscUUTValue = double.NaN;
        private double _DescUUTValue = double.NaN;
        private double _ToleranceOfReading = double.NaN;
        private double _ReadingError = double.NaN;
        private double _ReadingErrorPercent = double.NaN;
        private double _AscReadingError = double.NaN;
        private double _AscReadingErrorPercent = double.NaN;
        private double _DescReadingError = double.NaN;
        private double _DescReadingErrorPercent = double.NaN;
        /// <summary>
        /// These strings are the editable form of the values. They stay null until a setter or a
        /// clear method assigns them.
        /// </summary>
        private string _AscRefValueString;
        private string _DescRefValueString;
        private string _AscUUTValueString;
        private string _DescUUTValueString;
        private string _ToleranceOfReadingString;
        private string _ReadingErrorString;
        private string _ReadingErrorPercentString;
        private string _AscReadingErrorString;
        private string _AscReadingErrorPercentString;
        private string _DescReadingErrorString;
        private string _DescReadingErrorPercentString;

        /// <summary>
        /// Here the string is written before the backing field, the reverse of the repeatability
        /// class. Reference readings are rounded with TestData.ReferenceDecimalDigits.
        /// </summary>
        public double AscRefValue
        {
            get { return _AscRefValue; }
            set
            {
                if (double.IsNaN(value))
                    this.AscRefValueString = "";
                else
                    this.AscRefValueString = Cal2.Util.DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);

                SetPropertyValue(ref _AscRefValue, value, "AscRefValue");
            }
        }

        /// <summary>
        /// Descending counterpart of AscRefValue. It uses the same reference digit count.
        /// </summary>
        public double DescRefValue
        {
            get { return _DescRefValue; }
            set
            {
                if (double.IsNaN(value))
                    this.DescRefValueString = "";
                else
                    this.DescRefValueString = Cal2.Util.DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescRefValue, value, "DescRefValue");
            }
        }

        /// <summary>
        /// Setting the string alone leaves AscRefValue unchanged. AssignmentData is what copies
        /// edited text back into the number.
        /// </summary>
        public string AscRefValueString
        {
            get { return _AscRefValueString; }
            set { SetPropertyValue(ref _AscRefValueString, value, "AscRefValueString"); }
        }

        public string DescRefValueString
        {
            get { return _DescRefValueString; }
            set { SetPropertyValue(ref _DescRefValueString, value, "DescRefValueString"); }
        }

        /// <summary>
        /// UUT readings use TestData.UUTDecimalDigits, which may differ from the reference digit
        /// count used by the Ref properties.
        /// </summary>
        public double AscUUTValue
        {
            get { return _AscUUTValue; }
            set
            {
                if (double.IsNaN(value))
                    this.AscUUTValueString = "";
                else
                    this.AscUUTValueString = Cal2.Util.DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscUUTValue, value, "AscUUTValue");
            }
        }

        public double DescUUTValue
        {
            get { return _DescUUTValue; }
            set
            {
                if (double.IsNaN(value))
                    this.DescUUTValueString = "";
                else
                    this.DescUUTValueString = Cal2.Util.DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescUUTValue, value, "DescUUTValue");
            }
        }


        public string AscUUTValueString
        {
            get { return _AscUUTValueString; }
            set { SetPropertyValue(ref _AscUUTValueString, value, "AscUUTValueString"); }
        }

        public string DescUUTValueString
        {
            get { return _DescUUTValueString; }
            set { SetPropertyValue(ref _DescUUTValueString, value, "DescUUTValueString"); }
        }

        /// <summary>
        /// This setter stores the field before writing the string. The string prefixes the value,
        /// rounded to UUT digits, with ±.
        /// </summary>
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set
            {
                SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading");

                if (double.IsNaN(value))
                    this.ToleranceOfReadingString = "";
                else
                    this.ToleranceOfReadingString = String.Format("±{0}", Cal2.Util.DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits));
            }
        }

        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set { SetPropertyValue(ref _ToleranceOfReadingString, value, "ToleranceOfReadingString"); }
        }

        /// <summary>
        /// The reading error is shown with the UUT digit count, because it is expressed in the
        /// UUT's units.
        /// </summary>
        public double ReadingError
        {
            get { return _ReadingError; }
            set
            {
                if (double.IsNaN(value))
                    this.ReadingErrorString = "";
                else
                    this.ReadingErrorString = Cal2.Util.DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);

                SetPropertyValue(ref _ReadingError, value, "ReadingError");
            }
        }

        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set { SetPropertyValue(ref _ReadingErrorString, value, "ReadingErrorString"); }
        }

        /// <summary>
        /// Percentage errors always display with two decimal places, independent of either digit
        /// setting in TestData.
        /// </summary>
        public double ReadingErrorPercent
        {
            get { return _ReadingErrorPercent; }
            set
            {
                if (double.IsNaN(value))
                    this.ReadingErrorPercentString = "";
                else
                    this.ReadingErrorPercentString = Cal2.Util.DecimalDigitsRound.Round(value, 2);

                SetPropertyValue(ref _ReadingErrorPercent, value, "ReadingErrorPercent");
            }
        }

        public string ReadingErrorPercentString
        {
            get { return _ReadingErrorPercentString; }
            set { SetPropertyValue(ref _ReadingErrorPercentString, value, "ReadingErrorPercentString"); }
        }

        /// <summary>
        /// Error for the ascending stroke only. It follows the same NaN-to-empty and UUT-digit
        /// rules as ReadingError.
        /// </summary>
        public double AscReadingError
        {
            get { return _AscReadingError; }
            set
            {
                if (double.IsNaN(value))
                    this.AscReadingErrorString = "";
                else
                    this.AscReadingErrorString = Cal2.Util.DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);

                SetPropertyValue(ref _AscReadingError, value, "AscReadingError");
            }
        }

        public double AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set
            {
                if (double.IsNaN(value))
                    this.AscReadingErrorPercentString = "";
                else
                    this.AscReadingErrorPercentString = Cal2.Util.DecimalDigitsRound.Round(value, 2);

                SetPropertyValue(ref _AscReadingErrorPercent, value, "AscReadingErrorPercent");
            }
        }

        public string AscReadingErrorString
        {
            get { return _AscReadingErrorString; }
            set { SetPropertyValue(ref _AscReadingErrorString, value, "AscReadingErrorString"); }
        }

        public string AscReadingErrorPercentString
        {
            get { return _AscReadingErrorPercentString; }
            set { SetPropertyValue(ref _AscReadingErrorPercentString, value, "AscReadingErrorPercentString"); }
        }

        /// <summary>
        /// Error for the descending stroke only, formatted like AscReadingError.
        /// </summary>
        public double DescReadingError
        {
            get { return _DescReadingError; }
            set
            {
                if (double.IsNaN(value))
                    this.DescReadingErrorString = "";
                else
                    this.DescReadingErrorString = Cal2.Util.DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);

                SetPropertyValue(ref _DescReadingError, value, "DescReadingError");
            }
        }

        public double DescReadingErrorPercent
        {
            get { return _DescReadingErrorPercent; }
            set
            {
                if (double.IsNaN(value))
                    this.DescReadingErrorPercentString = "";
                else
                    this.DescReadingErrorPercentString = Cal2.Util.DecimalDigitsRound.Round(value, 2);

                SetPropertyValue(ref _DescReadingErrorPercent, value, "DescReadingErrorPercent");
            }
        }

        public string DescReadingErrorString
        {
            get { return _DescReadingErrorString; }
            set { SetPropertyValue(ref _DescReadingErrorString, value, "DescReadingErrorString"); }
        }

        public string DescReadingErrorPercentString
        {
            get { return _DescReadingErrorPercentString; }
            set { SetPropertyValue(ref _DescReadingErrorPercentString, value, "DescReadingErrorPercentString"); }
        }

        /// <summary>
        /// Copies the four editable strings back into their numbers, each rounded to its digit
        /// count. Each numeric setter then regenerates the string, so the text is replaced by its
        /// rounded, formatted form.
        /// </summary>
        public override void AssignmentData()
        {
            double dValue = double.NaN;
            // double.TryParse uses the current culture. A null, empty or unparseable string fails
            // to parse and sets NaN, which in turn blanks that string. For example, "abc" becomes
            // an empty string.
            if (double.TryParse(this.AscRefValueString, out dValue))
                this.AscRefValue = dValue.RoundDouble(this.TestData.ReferenceDecimalDigits);
            else
                this.AscRefValue = double.NaN;

            if (double.TryParse(this.DescRefValueString, out dValue))
                this.DescRefValue = dValue.RoundDouble(this.TestData.ReferenceDecimalDigits);
            else
                this.DescRefValue = double.NaN;

            if (double.TryParse(this.AscUUTValueString, out dValue))
                this.AscUUTValue = dValue.RoundDouble(this.TestData.UUTDecimalDigits);
            else
                this.AscUUTValue = double.NaN;

            if (double.TryParse(this.DescUUTValueString, out dValue))
                this.DescUUTValue = dValue.RoundDouble(this.TestData.UUTDecimalDigits);
            else
                this.DescUUTValue = double.NaN;
        }

        /// <summary>
        /// The base reset runs first, then this class's inputs and the three reading errors are
        /// cleared. ToleranceOfReading and the three percentage values keep their current values.
        /// </summary>
        public override void ClearTestData()
        {
            base.ClearTestData();
            this.AscRefValue = this.DescRefValue = this.AscUUTValue = this.DescUUTValue = double.NaN;
            this.AscRefValueString = this.DescRefValueString = this.AscUUTValueString = this.DescUUTValueString = "";

            this.AscReadingError = this.DescReadingError = this.ReadingError = double.NaN;
            this.AscReadingErrorString = this.DescReadingErrorString = this.ReadingErrorString = "";
        }

        /// <summary>
        /// Partial reset for re-testing one stroke. The descending readings and all three reading
        /// errors are always cleared. Their error strings also become empty through the NaN
        /// setters.
        /// </summary>
        public void ClearTestData(TestStroke stroke)
        {
            base.ClearTestData();

            this.DescRefValue = this.DescUUTValue = double.NaN;
            this.DescRefValueString = this.DescUUTValueString = "";

            this.AscReadingError = this.DescReadingError = this.ReadingError = double.NaN;
            this.ReadingErrorString = "";

            // Re-running the ascending stroke also drops the ascending readings, so the whole
            // round trip starts over. For any other stroke, the ascending readings are kept.
            if (stroke == TestStroke.Ascending)
            {
                this.AscRefValue = this.AscUUTValue = this.DescUUTValue = double.NaN;
                this.AscRefValueString = this.AscUUTValueString = "";
            }
        }
    }
}
