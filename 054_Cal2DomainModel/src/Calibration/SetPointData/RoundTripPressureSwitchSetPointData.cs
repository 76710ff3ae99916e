/*
 * Keeps one pressure-switch set point's measured switching values, deviations, differential gaps
 * and tolerances, and pairs most numeric values with a display string that the setter rebuilds.
 * The detailed constructor copies sequence, cycle and calibration point from a
 * PressureSwitchSetPointData. It takes either the min/max switching pairs or the single pair,
 * depending on the device's regulate type, then asks TestData to validate and calculate this set
 * point. AssignmentData parses the display strings back into rounded numbers, and
 * DataToBindingStrings rebuilds the strings from the numbers, so edits can flow either way.
 * TestData must be assigned before any formatting setter runs, because those setters read its
 * ReferenceDecimalDigits or its formatting helper.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;


namespace Cal2.DomainModel.Calibration.SetPointData
{
/// <summary>
/// 압력스위치 설정점 데이터 클래스
/// </summary>
    [Serializable]
    public class RoundTripPressureSwitchSetPointData : SetPointDataBase
    {
        /// <summary>
        /// The parameterless constructor leaves TestData unassigned, so a caller must set TestData
        /// before writing any switching, deviation, gap or percent property, since those setters
        /// read it to format their strings.
        /// </summary>
        public RoundTripPressureSwitchSetPointData()
        {
        }

        /// <summary>
        /// Builds the set point from an existing PressureSwitchSetPointData for the given test
        /// data; testData's UUTInfo is read as a PressureSwitchInfo to get the regulate type.
        /// </summary>
        public RoundTripPressureSwitchSetPointData(Cal2.DomainModel.Calibration.TestData.TestDataBase testData, PressureSwitchSetPointData pointData)
        {
            // Assigned first because every switching-value setter below reads
            // TestData.ReferenceDecimalDigits to build its display string, and the validation step
            // at the end calls into TestData.
            TestData = testData;

            // Sequence, cycle and calibration point are in place before ValidSingleSetPoint and
            // CalculateSingleSetPoint receive this object.
            this.SequenceNumber = pointData.SequenceNumber;
            this.CycleIndex = pointData.CycleIndex;
            this.CalibrationPoint = pointData.CalibrationPoint;

            //Regulate DifferentialGap이면
            if ((TestData.UUTInfo as Calibration.UUTInfo.PressureSwitchInfo).RegulateDifferentGap == RegulateType.Regulate)
            {
                // In regulate mode all four min/max switching values are copied, and each setter
                // also produces its rounded string.
                HighSwitchingValueOfMinDifferentialGap = pointData.HighSwitchingValueOfMinDifferentialGap;
                LowSwitchingValueOfMinDifferentialGap = pointData.LowSwitchingValueOfMinDifferentialGap;

                HighSwitchingValueOfMaxDifferentialGap = pointData.HighSwitchingValueOfMaxDifferentialGap;
                LowSwitchingValueOfMaxDifferentialGap = pointData.LowSwitchingValueOfMaxDifferentialGap;
            }
            else
            {
                // Otherwise only the single high/low pair is copied, into the Min slots. Both Max
                // values keep their NaN initializers, and their strings stay null because their
                // setters never run. Later, AssignmentData turns those null strings back into NaN,
                // because Double.TryParse fails on null.
                HighSwitchingValueOfMinDifferentialGap = pointData.HighSwitchingValue;
                LowSwitchingValueOfMinDifferentialGap = pointData.LowSwitchingValue;
            }

            // The calculation runs only when TestData accepts this set point, and only after every
            // copied value has been assigned; when the check fails, no calculation is made here.
            if (TestData.ValidSingleSetPoint(this))
            {
                TestData.CalculateSingleSetPoint(this);
            }

        }


        #region Properties

        /// <summary>
        /// Marks a point with separate high and low set points; TryMakeDataValid fills
        /// HighSetPointTolerance and LowSetPointTolerance only when this is true.
        /// </summary>
        bool _IsHighLowSetPoint;
        public bool IsHighLowSetPoint
        {
            get { return _IsHighLowSetPoint; }
            set
            {
                SetPropertyValue(ref _IsHighLowSetPoint, value, () => IsHighLowSetPoint);
            }
        }


        double _HighSetPoint;
        public virtual double HighSetPoint
        {
            get { return _HighSetPoint; }
            set
            {
                // The binding string is rewritten only when SetPropertyValue returns true, and it
                // uses plain ToString with no rounding to ReferenceDecimalDigits, unlike the
                // switching values below.
                if (SetPropertyValue(ref _HighSetPoint, value, () => HighSetPoint))
                {
                    BindingHighSetPoint = value.ToString();
                }
            }
        }

        /// <summary>
        /// Text form of HighSetPoint; writing it directly does not change HighSetPoint, since
        /// nothing in this class parses it back.
        /// </summary>
        string _BindingHighSetPoint;
        public string BindingHighSetPoint
        {
            get { return _BindingHighSetPoint; }
            set
            {
                SetPropertyValue(ref _BindingHighSetPoint, value, () => BindingHighSetPoint);
            }
        }


        double _LowSetPoint;
        public virtual double LowSetPoint
        {
            get { return _LowSetPoint; }
            set
            {
                // Same pattern as HighSetPoint: BindingLowSetPoint follows only when
                // SetPropertyValue returns true.
                if (SetPropertyValue(ref _LowSetPoint, value, () => LowSetPoint))
                {
                    BindingLowSetPoint = value.ToString();
                }
            }
        }

        string _BindingLowSetPoint;
        public string BindingLowSetPoint
        {
            get { return _BindingLowSetPoint; }
            set
            {
                SetPropertyValue(ref _BindingLowSetPoint, value, () => BindingLowSetPoint);
            }
        }

        /// <summary>
        /// NaN marks a value not yet measured; the setter turns NaN into an empty display string.
        /// </summary>
        double _HighSwitchingValueOfMinDifferentialGap = Double.NaN;
        /// <summary>
        /// 상한 동작값 Min
        /// </summary>
        public double HighSwitchingValueOfMinDifferentialGap
        {
            get { return _HighSwitchingValueOfMinDifferentialGap; }
            set
            {
                // The display string is written before the number and regardless of
                // SetPropertyValue's result, so re-assigning an unchanged value still rebuilds it;
                // DataToBindingStrings relies on this. For example, NaN gives "", which
                // AssignmentData then parses back to NaN.
                if (double.IsNaN(value))
                    HighSwitchingValueOfMinDifferentialGapStr = "";
                else
                    HighSwitchingValueOfMinDifferentialGapStr = value.Round(TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _HighSwitchingValueOfMinDifferentialGap, value, "HighSwitchingValueOfMinDifferentialGap");
            }
        }

        /// <summary>
        /// Display text for the high min value; AssignmentData parses it back into
        /// HighSwitchingValueOfMinDifferentialGap, so text that Double.TryParse rejects turns the
        /// number into NaN.
        /// </summary>
        string _HighSwitchingValueOfMinDifferentialGapStr;
        public string HighSwitchingValueOfMinDifferentialGapStr
        {
            get { return _HighSwitchingValueOfMinDifferentialGapStr; }
            set
            {
                SetPropertyValue(ref _HighSwitchingValueOfMinDifferentialGapStr, value, "HighSwitchingValueOfMinDifferentialGapStr");
            }
        }

        /// <summary>
        /// The detailed constructor fills this only in regulate mode; otherwise it stays at NaN
        /// unless set later.
        /// </summary>
        double _HighSwitchingValueOfMaxDifferentialGap = Double.NaN;
        /// <summary>
        /// 상한 동작값 Max
        /// </summary>
        public double HighSwitchingValueOfMaxDifferentialGap
        {
            get { return _HighSwitchingValueOfMaxDifferentialGap; }
            set
            {
                // Same string-then-number order as the min value, with the same NaN-to-empty rule.
                if (double.IsNaN(value))
                    HighSwitchingValueOfMaxDifferentialGapStr = "";
                else
                    HighSwitchingValueOfMaxDifferentialGapStr = value.Round(TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _HighSwitchingValueOfMaxDifferentialGap, value, "HighSwitchingValueOfMaxDifferentialGap");
            }
        }

        string _HighSwitchingValueOfMaxDifferentialGapStr;
        public string HighSwitchingValueOfMaxDifferentialGapStr
        {
            get { return _HighSwitchingValueOfMaxDifferentialGapStr; }
            set
            {
                SetPropertyValue(ref _HighSwitchingValueOfMaxDifferentialGapStr, value, "HighSwitchingValueOfMaxDifferentialGapStr");
            }
        }

        /// <summary>
        /// Also receives the plain LowSwitchingValue when the device is not in regulate mode.
        /// </summary>
        double _LowSwitchingValueOfMinDifferentialGap = Double.NaN;
        /// <summary>
        /// 하한 동작값 Min
        /// </summary>
        public double LowSwitchingValueOfMinDifferentialGap
        {
            get { return _LowSwitchingValueOfMinDifferentialGap; }
            set
            {
                if (double.IsNaN(value))
                    LowSwitchingValueOfMinDifferentialGapStr = "";
                else
                    LowSwitchingValueOfMinDifferentialGapStr = value.Round(TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _LowSwitchingValueOfMinDifferentialGap, value, "LowSwitchingValueOfMinDifferentialGap");
            }
        }

        string _LowSwitchingValueOfMinDifferentialGapStr;
        public string LowSwitchingValueOfMinDifferentialGapStr
        {
            get { return _LowSwitchingValueOfMinDifferentialGapStr; }
            set
            {
                SetPropertyValue(ref _LowSwitchingValueOfMinDifferentialGapStr, value, "LowSwitchingValueOfMinDifferentialGapStr");
            }
        }

        /// <summary>
        /// Set by the constructor only in regulate mode; the report properties below read only the
        /// Min strings, never this Max value.
        /// </summary>
        double _LowSwitchingValueOfMaxDifferentialGap = Double.NaN;
        /// <summary>
        /// 하한 동작값 Max
        /// </summary>
        public double LowSwitchingValueOfMaxDifferentialGap
        {
            get { return _LowSwitchingValueOfMaxDifferentialGap; }
            set
            {
                if (double.IsNaN(value))
                    LowSwitchingValueOfMaxDifferentialGapStr = "";
                else
                    LowSwitchingValueOfMaxDifferentialGapStr = value.Round(TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _LowSwitchingValueOfMaxDifferentialGap, value, "LowSwitchingValueOfMaxDifferentialGap");
            }
        }

        string _LowSwitchingValueOfMaxDifferentialGapStr;
        public string LowSwitchingValueOfMaxDifferentialGapStr
        {
            get { return _LowSwitchingValueOfMaxDifferentialGapStr; }
            set
            {
                SetPropertyValue(ref _LowSwitchingValueOfMaxDifferentialGapStr, value, "LowSwitchingValueOfMaxDifferentialGapStr");
            }
        }

        /// <summary>
        /// Starts at 0 rather than NaN; TryMakeDataValid treats both 0 and NaN as missing and fills
        /// the value from the device.
        /// </summary>
        double _SetPointTolerance;
        public double SetPointTolerance
        {
            get { return _SetPointTolerance; }
            set
            {
                SetPropertyValue(ref _SetPointTolerance, value, () => SetPointTolerance);
            }
        }

        /// <summary>
        /// NaN means not yet filled; TryMakeDataValid sets it only for high/low points.
        /// </summary>
        double _HighSetPointTolerance = Double.NaN;
        public double HighSetPointTolerance
        {
            get { return _HighSetPointTolerance; }
            set
            {
                SetPropertyValue(ref _HighSetPointTolerance, value, () => HighSetPointTolerance);
            }
        }

        double _LowSetPointTolerance = Double.NaN;
        public double LowSetPointTolerance
        {
            get { return _LowSetPointTolerance; }
            set
            {
                SetPropertyValue(ref _LowSetPointTolerance, value, () => LowSetPointTolerance);
            }
        }

        /// <summary>
        /// Deviation of the high switching value; its setter also decides whether the formatted
        /// text becomes the shared SetPointDeviationStr.
        /// </summary>
        double _HighSetPointDeviation = Double.NaN;
        public double HighSetPointDeviation
        {
            get { return _HighSetPointDeviation; }
            set
            {
                // RoundWithSymbol is used here instead of Round, unlike the switching values; NaN
                // again yields an empty string.
                if (double.IsNaN(value))
                    HighSetPointDeviationStr = "";
                else
                    HighSetPointDeviationStr = Cal2.Util.DecimalDigitsRound.RoundWithSymbol(value, TestData.ReferenceDecimalDigits);

                // The switch point's own Type decides first, and the device's TripType is
                // consulted only when CalibrationPoint is not a SwitchCalibrationPointInfo. For
                // example, a point of Type High copies this string into SetPointDeviationStr,
                // while a Low point leaves that to LowSetPointDeviation. If neither check matches,
                // SetPointDeviationStr keeps its earlier value.
                if (CalibrationPoint is Calibration.CalibrationPoint.SwitchCalibrationPointInfo)
                {
                    if ((CalibrationPoint as Calibration.CalibrationPoint.SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.High)
                        SetPointDeviationStr = HighSetPointDeviationStr;
                }
                else if (TestData.UUTInfo is Calibration.UUTInfo.PressureSwitchInfo)
                {
                    // Fallback branch: with no switch calibration point, a PressureSwitchInfo
                    // whose TripType is High selects the high deviation.
                    Calibration.UUTInfo.PressureSwitchInfo uut = TestData.UUTInfo as Calibration.UUTInfo.PressureSwitchInfo;
                    if (uut.TripType == PressureSwitchTripType.High)
                        SetPointDeviationStr = HighSetPointDeviationStr;
                }

                SetPropertyValue(ref _HighSetPointDeviation, value, "HighSetPointDeviation");
            }
        }

        double _HighSetPointDeviationPercent = Double.NaN;
        public double HighSetPointDeviationPercent
        {
            get { return _HighSetPointDeviationPercent; }
            set
            {
                // Percent text always uses 2 digits through TestData.DoubleValueToStringValue,
                // independent of ReferenceDecimalDigits, and this setter has no NaN check of its
                // own.
                HighSetPointDeviationPercentStr = TestData.DoubleValueToStringValue(value, 2);

                // Same choice as in HighSetPointDeviation, but it feeds
                // SetPointDeviationPercentStr: the switch point's Type High first, otherwise the
                // device's TripType High.
                if (CalibrationPoint is Calibration.CalibrationPoint.SwitchCalibrationPointInfo)
                {
                    if ((CalibrationPoint as Calibration.CalibrationPoint.SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.High)
                        SetPointDeviationPercentStr = HighSetPointDeviationPercentStr;
                }
                else if (TestData.UUTInfo is Calibration.UUTInfo.PressureSwitchInfo)
                {
                    Calibration.UUTInfo.PressureSwitchInfo uut = TestData.UUTInfo as Calibration.UUTInfo.PressureSwitchInfo;
                    if (uut.TripType == PressureSwitchTripType.High)
                        SetPointDeviationPercentStr = HighSetPointDeviationPercentStr;
                }

                SetPropertyValue(ref _HighSetPointDeviationPercent, value, "HighSetPointDeviationPercent");
            }
        }

        /// <summary>
        /// Mirror of HighSetPointDeviation for the low side; SetPointDeviationStr follows it when
        /// the point's Type, or failing that the device's TripType, is Low.
        /// </summary>
        double _LowSetPointDeviation = Double.NaN;
        public double LowSetPointDeviation
        {
            get { return _LowSetPointDeviation; }
            set
            {
                if (double.IsNaN(value))
                    LowSetPointDeviationStr = "";
                else
                    LowSetPointDeviationStr = Cal2.Util.DecimalDigitsRound.RoundWithSymbol(value, TestData.ReferenceDecimalDigits);

                // Each deviation setter writes the shared string only for its own side and never
                // clears it, so the shared text always comes from the last matching-side setter.
                if (CalibrationPoint is Calibration.CalibrationPoint.SwitchCalibrationPointInfo)
                {
                    if ((CalibrationPoint as Calibration.CalibrationPoint.SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.Low)
                        SetPointDeviationStr = LowSetPointDeviationStr;
                }
                else if (TestData.UUTInfo is Calibration.UUTInfo.PressureSwitchInfo)
                {
                    Calibration.UUTInfo.PressureSwitchInfo uut = TestData.UUTInfo as Calibration.UUTInfo.PressureSwitchInfo;
                    if (uut.TripType == PressureSwitchTripType.Low)
                        SetPointDeviationStr = LowSetPointDeviationStr;
                }

                SetPropertyValue(ref _LowSetPointDeviation, value, "LowSetPointDeviation");
            }
        }

        double _LowSetPointDeviationPercent = Double.NaN;
        public double LowSetPointDeviationPercent
        {
            get { return _LowSetPointDeviationPercent; }
            set
            {
                // Two-digit percent text, as on the high side.
                LowSetPointDeviationPercentStr = TestData.DoubleValueToStringValue(value, 2);

                if (CalibrationPoint is Calibration.CalibrationPoint.SwitchCalibrationPointInfo)
                {
                    if ((CalibrationPoint as Calibration.CalibrationPoint.SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.Low)
                        SetPointDeviationPercentStr = LowSetPointDeviationPercentStr;
                }
                else if (TestData.UUTInfo is Calibration.UUTInfo.PressureSwitchInfo)
                {
                    Calibration.UUTInfo.PressureSwitchInfo uut = TestData.UUTInfo as Calibration.UUTInfo.PressureSwitchInfo;
                    if (uut.TripType == PressureSwitchTripType.Low)
                        SetPointDeviationPercentStr = LowSetPointDeviationPercentStr;
                }

                SetPropertyValue(ref _LowSetPointDeviationPercent, value, "LowSetPointDeviationPercent");
            }
        }

        /// <summary>
        /// Shared deviation text for the point's active side; only the High or Low deviation
        /// setters write it, and it is not recomputed on read.
        /// </summary>
        string _SetPointDeviationStr;
        public string SetPointDeviationStr
        {
            get { return _SetPointDeviationStr; }
            set
            {
                SetPropertyValue(ref _SetPointDeviationStr, value, "SetPointDeviationStr");
            }
        }

        /// <summary>
        /// Shared percent text, filled by the High or Low percent setters in the same way.
        /// </summary>
        string _SetPointDeviationPercentStr;
        public string SetPointDeviationPercentStr
        {
            get { return _SetPointDeviationPercentStr; }
            set
            {
                SetPropertyValue(ref _SetPointDeviationPercentStr, value, "SetPointDeviationPercentStr");
            }
        }

        /// <summary>
        /// High-side deviation text, also returned by AscSetErrorValue or AscResetErrorValue,
        /// depending on the point type.
        /// </summary>
        string _HighSetPointDeviationStr;
        public string HighSetPointDeviationStr
        {
            get { return _HighSetPointDeviationStr; }
            set
            {
                SetPropertyValue(ref _HighSetPointDeviationStr, value, "HighSetPointDeviationStr");
            }
        }

        string _HighSetPointDeviationPercentStr;
        public string HighSetPointDeviationPercentStr
        {
            get { return _HighSetPointDeviationPercentStr; }
            set
            {
                SetPropertyValue(ref _HighSetPointDeviationPercentStr, value, "HighSetPointDeviationPercentStr");
            }
        }

        /// <summary>
        /// Low-side deviation text, returned by DescSetErrorValue or DescResetErrorValue.
        /// </summary>
        string _LowSetPointDeviationStr;
        public string LowSetPointDeviationStr
        {
            get { return _LowSetPointDeviationStr; }
            set
            {
                SetPropertyValue(ref _LowSetPointDeviationStr, value, "LowSetPointDeviationStr");
            }
        }

        string _LowSetPointDeviationPercentStr;
        public string LowSetPointDeviationPercentStr
        {
            get { return _LowSetPointDeviationPercentStr; }
            set
            {
                SetPropertyValue(ref _LowSetPointDeviationPercentStr, value, "LowSetPointDeviationPercentStr");
            }
        }

        /// <summary>
        /// NaN until a value is set; the setter formats it to 2 digits.
        /// </summary>
        double _RepeatabilityErrorPercent = Double.NaN;
        /// <summary>
        /// 동작값 반복오차
        /// </summary>
        public double RepeatabilityErrorPercent
        {
            get { return _RepeatabilityErrorPercent; }
            set
            {
                // String first, then number, as in the other percent setters.
                RepeatabilityErrorPercentStr = TestData.DoubleValueToStringValue(value, 2);
                SetPropertyValue(ref _RepeatabilityErrorPercent, value, "RepeatabilityErrorPercent");
            }
        }

        string _RepeatabilityErrorPercentStr;
        public string RepeatabilityErrorPercentStr
        {
            get { return _RepeatabilityErrorPercentStr; }
            set
            {
                SetPropertyValue(ref _RepeatabilityErrorPercentStr, value, "RepeatabilityErrorPercentStr");
            }
        }

        /// <summary>
        /// The differential gap values follow the same rounding and NaN-to-empty rule as the
        /// switching values; their percent forms use 2-digit text.
        /// </summary>
        double _DifferentialGapMin = Double.NaN;
        /// <summary>
        /// 회귀차 동작값 Min
        /// </summary>
        public double DifferentialGapMin
        {
            get { return _DifferentialGapMin; }
            set
            {
                if (double.IsNaN(value))
                    DifferentialGapMinStr = "";
                else
                    DifferentialGapMinStr = value.Round(TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DifferentialGapMin, value, "DifferentialGapMin");
            }
        }

        double _DifferentialGapPercentMin = Double.NaN;
        /// <summary>
        /// 회귀차 동작값 % Min
        /// </summary>
        public double DifferentialGapPercentMin
        {
            get { return _DifferentialGapPercentMin; }
            set
            {
                // Percent text is built by DoubleValueToStringValue at 2 digits, so it does not
                // depend on ReferenceDecimalDigits.
                DifferentialGapPercentMinStr = TestData.DoubleValueToStringValue(value, 2);
                SetPropertyValue(ref _DifferentialGapPercentMin, value, "DifferentialGapPercentMin");
            }
        }

        double _DifferentialGapMax = Double.NaN;
        /// <summary>
        /// 회귀차 동작값 Max
        /// </summary>
        public double DifferentialGapMax
        {
            get { return _DifferentialGapMax; }
            set
            {
                if (double.IsNaN(value))
                    DifferentialGapMaxStr = "";
                else
                    DifferentialGapMaxStr = value.Round(TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DifferentialGapMax, value, "DifferentialGapMax");
            }
        }

        double _DifferentialGapPercentMax = Double.NaN;
        /// <summary>
        /// 회귀차 동작값 % Max
        /// </summary>
        public double DifferentialGapPercentMax
        {
            get { return _DifferentialGapPercentMax; }
            set
            {
                DifferentialGapPercentMaxStr = TestData.DoubleValueToStringValue(value, 2);
                SetPropertyValue(ref _DifferentialGapPercentMax, value, "DifferentialGapPercentMax");
            }
        }

        /// <summary>
        /// Nothing in this class parses the gap strings back, unlike the switching-value strings in
        /// AssignmentData.
        /// </summary>
        string _DifferentialGapMinStr;
        public string DifferentialGapMinStr
        {
            get { return _DifferentialGapMinStr; }
            set
            {
                SetPropertyValue(ref _DifferentialGapMinStr, value, "DifferentialGapMinStr");
            }
        }

        string _DifferentialGapPercentMinStr;
        public string DifferentialGapPercentMinStr
        {
            get { return _DifferentialGapPercentMinStr; }
            set
            {
                SetPropertyValue(ref _DifferentialGapPercentMinStr, value, "DifferentialGapPercentMinStr");
            }
        }

        string _DifferentialGapMaxStr;
        public string DifferentialGapMaxStr
        {
            get { return _DifferentialGapMaxStr; }
            set
            {
                SetPropertyValue(ref _DifferentialGapMaxStr, value, "DifferentialGapMaxStr");
            }
        }

        string _DifferentialGapPercentMaxStr;
        public string DifferentialGapPercentMaxStr
        {
            get { return _DifferentialGapPercentMaxStr; }
            set
            {
                SetPropertyValue(ref _DifferentialGapPercentMaxStr, value, "DifferentialGapPercentMaxStr");
            }
        }

        /// <summary>
        /// AltitudeCorrection and AltitudeCorrectionString are independent: setting the number does
        /// not rebuild the string, so callers must set both.
        /// </summary>
        double _AltitudeCorrection = double.NaN;
        public double AltitudeCorrection
        {
            get { return _AltitudeCorrection; }
            set
            {
                SetPropertyValue(ref _AltitudeCorrection, value, "AltitudeCorrection");
            }
        }

        string _AltitudeCorrectionString;
        public string AltitudeCorrectionString
        {
            get { return _AltitudeCorrectionString; }
            set
            {
                SetPropertyValue(ref _AltitudeCorrectionString, value, "AltitudeCorrectionString");
            }
        }

        #region Rtp Report MT Data

        /// <summary>
        /// The report values depend only on whether CalibrationPoint is a
        /// SwitchCalibrationPointInfo of Type Low. For a Low point, the high min string is reported
        /// as ascending reset and the low min string as descending set. For any other point,
        /// including non-switch points, the high min string is ascending set and the low min string
        /// is descending reset. Each set/reset pair thus yields one string and one empty string.
        /// </summary>
        public string AscSetValue
        {
            get
            {
                if (CalibrationPoint is Calibration.CalibrationPoint.SwitchCalibrationPointInfo &&
                    (CalibrationPoint as Calibration.CalibrationPoint.SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.Low)
                { return ""; }
                else return HighSwitchingValueOfMinDifferentialGapStr;
            }
        }
        /// <summary>
        /// Non-empty only for a Low switch point, where it returns the high min switching string.
        /// </summary>
        public string AscResetValue
        {
            get
            {
                if (CalibrationPoint is Calibration.CalibrationPoint.SwitchCalibrationPointInfo &&
                    (CalibrationPoint as Calibration.CalibrationPoint.SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.Low)
                { return HighSwitchingValueOfMinDifferentialGapStr; }
                else return String.Empty;
            }
        }
        /// <summary>
        /// Returns the low min switching string only for a Low switch point.
        /// </summary>
        public string DescSetValue
        {
            get
            {
                if (CalibrationPoint is Calibration.CalibrationPoint.SwitchCalibrationPointInfo &&
                    (CalibrationPoint as Calibration.CalibrationPoint.SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.Low)
                { return LowSwitchingValueOfMinDifferentialGapStr; }
                else return String.Empty;
            }
        }
        /// <summary>
        /// For every point except a Low switch point, the low min switching string is the
        /// descending reset value.
        /// </summary>
        public string DescResetValue
        {
            get
            {
                if (CalibrationPoint is Calibration.CalibrationPoint.SwitchCalibrationPointInfo &&
                    (CalibrationPoint as Calibration.CalibrationPoint.SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.Low)
                { return String.Empty; }
                else return LowSwitchingValueOfMinDifferentialGapStr;
            }
        }
        /// <summary>
        /// The error values follow the same Low-point rule as the switching values but return
        /// HighSetPointDeviationStr and LowSetPointDeviationStr. They have no backing field, so
        /// each read reflects the latest deviation strings.
        /// </summary>
        public string AscSetErrorValue
        {
            get
            {
                if (CalibrationPoint is Calibration.CalibrationPoint.SwitchCalibrationPointInfo &&
                   (CalibrationPoint as Calibration.CalibrationPoint.SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.Low)
                { return ""; }
                else return HighSetPointDeviationStr;
            }
        }
        /// <summary>
        /// Returns the high-side deviation only for a Low switch point.
        /// </summary>
        public string AscResetErrorValue
        {
            get
            {

                if (CalibrationPoint is Calibration.CalibrationPoint.SwitchCalibrationPointInfo &&
                   (CalibrationPoint as Calibration.CalibrationPoint.SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.Low)
                { return HighSetPointDeviationStr; }
                else return String.Empty;
            }
        }
        /// <summary>
        /// Returns the low-side deviation only for a Low switch point.
        /// </summary>
        public string DescSetErrorValue
        {
            get
            {
                if (CalibrationPoint is Calibration.CalibrationPoint.SwitchCalibrationPointInfo &&
                   (CalibrationPoint as Calibration.CalibrationPoint.SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.Low) 
                { return LowSetPointDeviationStr; }
                else return String.Empty;
            }
        }
        /// <summary>
        /// Every point other than a Low switch point reports the low-side deviation as the
        /// descending reset error.
        /// </summary>
        public string DescResetErrorValue
        {
            get
            {
                if (CalibrationPoint is Calibration.CalibrationPoint.SwitchCalibrationPointInfo &&
                    (CalibrationPoint as Calibration.CalibrationPoint.SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.Low)
                { return ""; }
                else return LowSetPointDeviationStr;
            }
        }

        #endregion

        #endregion

        #region SetPointDataBase Abstract Member


        /// <summary>
        /// Parses the four switching-value strings back into numbers with the current culture's
        /// format and rounds each one to ReferenceDecimalDigits with RoundDouble. A string that
        /// fails Double.TryParse, such as the empty string written for NaN or a null Max string
        /// left by the constructor outside regulate mode, sets the value to NaN. Each assignment
        /// goes through the setter, which rebuilds the string in its rounded form.
        /// </summary>
        public override void AssignmentData()
        {
            // A failed TryParse leaves tempValue at 0, so each else branch sets NaN explicitly
            // rather than using tempValue.
            double tempValue = Double.NaN;

            if (Double.TryParse(HighSwitchingValueOfMinDifferentialGapStr, out tempValue))
                HighSwitchingValueOfMinDifferentialGap = tempValue.RoundDouble(TestData.ReferenceDecimalDigits);
            else HighSwitchingValueOfMinDifferentialGap = Double.NaN;
            if (Double.TryParse(LowSwitchingValueOfMinDifferentialGapStr, out tempValue))
                LowSwitchingValueOfMinDifferentialGap = tempValue.RoundDouble(TestData.ReferenceDecimalDigits);
            else LowSwitchingValueOfMinDifferentialGap = Double.NaN;

            if (Double.TryParse(HighSwitchingValueOfMaxDifferentialGapStr, out tempValue))
                HighSwitchingValueOfMaxDifferentialGap = tempValue.RoundDouble(TestData.ReferenceDecimalDigits);
            else HighSwitchingValueOfMaxDifferentialGap = Double.NaN;
            if (Double.TryParse(LowSwitchingValueOfMaxDifferentialGapStr, out tempValue))
                LowSwitchingValueOfMaxDifferentialGap = tempValue.RoundDouble(TestData.ReferenceDecimalDigits);
            else LowSwitchingValueOfMaxDifferentialGap = Double.NaN;

        }

        /// <summary>
        /// Rebuilds the four switching-value display strings from the stored numbers by assigning
        /// each property to itself.
        /// </summary>
        public override void DataToBindingStrings()
        {
            // Self-assignment works because each setter writes the string before, and regardless
            // of, SetPropertyValue, so a changed ReferenceDecimalDigits takes effect in the text
            // even though the number is unchanged.
            HighSwitchingValueOfMinDifferentialGap = HighSwitchingValueOfMinDifferentialGap;
            LowSwitchingValueOfMinDifferentialGap = LowSwitchingValueOfMinDifferentialGap;
            HighSwitchingValueOfMaxDifferentialGap = HighSwitchingValueOfMaxDifferentialGap;
            LowSwitchingValueOfMaxDifferentialGap = LowSwitchingValueOfMaxDifferentialGap;

        }

        /// <summary>
        /// Fills any tolerance that is NaN or 0 from the device under test. Each filled value is
        /// written both here and on a switch calibration point, so the two stay equal. This method
        /// always returns true.
        /// </summary>
        public override bool TryMakeDataValid()
        {
            bool status = true;

            // The device information supplies each missing tolerance through GetTolerance, called
            // here with the same set point as both arguments.
            Calibration.UUTInfo.PressureSwitchInfo uut = TestData.UUTInfo as Calibration.UUTInfo.PressureSwitchInfo;
            Calibration.CalibrationPoint.SwitchCalibrationPointInfo cp = CalibrationPoint as Calibration.CalibrationPoint.SwitchCalibrationPointInfo;
            // 0 counts as missing as well as NaN, which matters because SetPointTolerance starts
            // at 0; a tolerance of exactly 0 is replaced too.
            if (Double.IsNaN(SetPointTolerance) || SetPointTolerance == 0)
            {
                double tempTolerance =
                    uut.GetTolerance(SetPoint, SetPoint);
                this.SetPointTolerance = tempTolerance;
                // cp is null when CalibrationPoint is not a SwitchCalibrationPointInfo, and then
                // only this object's tolerance is set.
                if (cp != null)
                    cp.SetPointTolerance = tempTolerance;
            }

            // High and low tolerances are filled only for high/low points, and each filled value
            // is also written to the point as a PressureSwitchHighLowCalibrationPointInfo.
            if (IsHighLowSetPoint)
            {
                PressureSwitchHighLowCalibrationPointInfo dcp = cp as PressureSwitchHighLowCalibrationPointInfo;

                // Each side is filled independently, so an existing non-zero high tolerance is
                // kept even when the low one is recomputed.
                if (Double.IsNaN(HighSetPointTolerance) || HighSetPointTolerance == 0)
                {
                    double tempTolerance =
                        uut.GetTolerance(HighSetPoint, HighSetPoint);
                    this.HighSetPointTolerance = tempTolerance;
                    dcp.HighSetPointTolerance = tempTolerance;
                }

                if (Double.IsNaN(LowSetPointTolerance) || LowSetPointTolerance == 0)
                {
                    double tempTolerance =
                        uut.GetTolerance(LowSetPoint, LowSetPoint);
                    this.LowSetPointTolerance = tempTolerance;
                    dcp.LowSetPointTolerance = tempTolerance;
                }
            }

            return status;
        }
        #endregion


    }


}
