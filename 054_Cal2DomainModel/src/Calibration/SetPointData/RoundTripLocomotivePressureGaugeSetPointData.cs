/*
 * Holds one calibration set point for a locomotive pressure gauge, combining an ascending and a
 * descending pass into one record. Nearly every quantity is stored twice: as a double, where NaN
 * means "no value", and as a display string. Each formatting numeric setter rewrites its string
 * mirror, and AssignmentData works the other way, parsing the edited reference and gauge-reading
 * strings back into doubles. The constructor merges two single-direction records and then hands
 * the result to the shared TestData object for validation and calculation. The pass flags at the
 * end compare the calculated errors with tolerances that other code stores here.
 */
using System;
using System.Linq.Expressions;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// Serializable record derived from SetPointDataBase. Most double fields start as NaN, so unset
    /// quantities show as empty strings. TappedChanges, HysteresisError and their black
    /// counterparts start at 0 instead, which affects the pass flags until they are calculated.
    /// </summary>
    [Serializable]
    public class RoundTripLocomotivePressureGaugeSetPointData : SetPointDataBase
    {
        /// <summary>
        /// Sets nothing itself. TestData must be assigned before any formatting numeric setter is
        /// used, because those setters read TestData to format their string mirrors.
        /// </summary>
        public RoundTripLocomotivePressureGaugeSetPointData()
        {
        }

        /// <summary>
        /// Builds the round-trip record from the ascending and descending records of the same
        /// point. It copies their reference, not-tapped and tapped readings, then runs the shared
        /// single-set-point validation and calculation on the combined object.
        /// </summary>
        public RoundTripLocomotivePressureGaugeSetPointData(TestDataBase testData, LocomotivePressureGaugeSetPointData ascData,LocomotivePressureGaugeSetPointData descData)
        {
            // Has to come first: every setter called below reads TestData (ReferenceDecimalDigits
            // or UUTInfo) to build its display string, so assigning values before this line would
            // dereference an unset TestData.
            TestData = testData;
            // The calibration point is taken from the ascending record only; descData's
            // CalibrationPoint is not read.
            CalibrationPoint = ascData.CalibrationPoint;

            // Each assignment goes through a property setter, so the matching string mirror is
            // filled as well. For example, a NaN RefValue in ascData leaves AscRefValueString
            // empty.
            AscRefValue = ascData.RefValue;
            // Non-NaN gauge readings need TestData.UUTInfo to be a LocomotivePressureGaugeInfo.
            // The setters read its Resolution and EstimatedAccuracy to format the text.
            AscNotTappedValue = ascData.NotTappedUUTValue;
            AscTappedValue = ascData.TappedUUTValue;

            // The descending side mirrors the ascending assignments, so both halves are filled
            // before validation looks at the object.
            DescRefValue = descData.RefValue;
            DescNotTappedValue = descData.NotTappedUUTValue;
            DescTappedValue = descData.TappedUUTValue;

            // Calculation runs only when TestData accepts this set point. If it rejects it, every
            // derived value (errors, tapped changes, hysteresis) keeps its initial NaN or 0.
            if (TestData.ValidSingleSetPoint(this))
            {
                TestData.CalculateSingleSetPoint(this);
            }
        }

        /// <summary>
        /// String mirrors of the reference and UUT readings. The numeric setters write them, and
        /// AssignmentData parses them. They start null until the first numeric assignment or UI
        /// edit.
        /// </summary>
        private string _AscRefValueString;
        private string _DescRefValueString;
        private string _AscNotTappedValueString;
        private string _AscTappedValueString;
        private string _DescNotTappedValueString;
        private string _DescTappedValueString;

        /// <summary>
        /// Mirrors for the black-pointer readings. AssignmentData parses these only for the single
        /// UUT sub-type it checks for.
        /// </summary>
        private string _AscNotTappedBlackValueString;
        private string _AscTappedBlackValueString;
        private string _DescNotTappedBlackValueString;
        private string _DescTappedBlackValueString;

        /// <summary>
        /// Image file identifiers for each reading. They are plain strings with no numeric
        /// counterpart, and AssignmentData does not touch them.
        /// </summary>
        private string _AscNotTappedImageFileID;
        private string _AscTappedImageFileID;
        private string _DescNotTappedImageFileID;
        private string _DescTappedImageFileID;

        /// <summary>
        /// Text forms of the correction values. Only the correction setters below fill them;
        /// nothing here parses them back.
        /// </summary>
        private string _AscNotTappedCorrectionValueString;
        private string _AscTappedCorrectionValueString;
        private string _DescNotTappedCorrectionValueString;
        private string _DescTappedCorrectionValueString;

        private string _AscNotTappedBlackCorrectionValueString;
        private string _AscTappedBlackCorrectionValueString;
        private string _DescNotTappedBlackCorrectionValueString;
        private string _DescTappedBlackCorrectionValueString;

        /// <summary>
        /// Display text for the reading tolerance. Unlike most strings here, no setter fills it
        /// automatically, so callers must keep it in step with ToleranceOfReading.
        /// </summary>
        private string _ToleranceOfReadingString;




        /// <summary>
        /// NaN marks a reading that has not been entered. A NaN reading formats to an empty string
        /// in its setter and fails every pass comparison it takes part in.
        /// </summary>
        private double _AscRefValue = double.NaN;
        private double _DescRefValue = double.NaN;
        private double _AscNotTappedValue = double.NaN;
        private double _AscTappedValue = double.NaN;
        private double _DescNotTappedValue = double.NaN;
        private double _DescTappedValue = double.NaN;


        /// <summary>
        /// Black-pointer readings. They follow the same NaN convention and the same
        /// resolution-based formatting as the main readings.
        /// </summary>
        private double _AscNotTappedBlackValue = double.NaN;
        private double _AscTappedBlackValue = double.NaN;
        private double _DescNotTappedBlackValue = double.NaN;
        private double _DescTappedBlackValue = double.NaN;




        /// <summary>
        /// Correction values for each reading. They are set only through their numeric setters;
        /// AssignmentData never parses their strings back.
        /// </summary>
        private double _AscNotTappedCorrectionValue = double.NaN;
        private double _AscTappedCorrectionValue = double.NaN;
        private double _DescNotTappedCorrectionValue = double.NaN;
        private double _DescTappedCorrectionValue = double.NaN;


        private double _AscNotTappedBlackCorrectionValue = double.NaN;
        private double _AscTappedBlackCorrectionValue = double.NaN;
        private double _DescNotTappedBlackCorrectionValue = double.NaN;
        private double _DescTappedBlackCorrectionValue = double.NaN;


        /// <summary>
        /// Ascending reference value. Its setter formats with the reference digit count rather than
        /// the gauge resolution that the UUT readings use.
        /// </summary>
        public double AscRefValue
        {
            get { return _AscRefValue; }
            set
            {
                // NaN becomes an empty string instead of formatted text. Any other value is
                // rounded by DecimalDigitsRound.Round to TestData.ReferenceDecimalDigits places.
                if (Double.IsNaN(value))
                    AscRefValueString = "";
                else
                    AscRefValueString = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                // The string mirror is written before the numeric field, so both are current once
                // the setter returns.
                SetPropertyValue(ref _AscRefValue, value, "AscRefValue");
            }
        }

        /// <summary>
        /// Descending reference value. It applies the same NaN check and reference-digit formatting
        /// as AscRefValue.
        /// </summary>
        public double DescRefValue
        {
            get { return _DescRefValue; }
            set
            {
                if (Double.IsNaN(value))
                    DescRefValueString = "";
                else
                    DescRefValueString = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescRefValue, value, "DescRefValue");
            }
        }

        /// <summary>
        /// Setting the string only stores the text. The number changes only when AssignmentData
        /// parses it, so an edited string and its double can differ in between.
        /// </summary>
        public string AscRefValueString
        {
            get { return _AscRefValueString; }
            set
            {
                SetPropertyValue(ref _AscRefValueString, value, "AscRefValueString");
            }
        }

        public string DescRefValueString
        {
            get { return _DescRefValueString; }
            set
            {
                SetPropertyValue(ref _DescRefValueString, value, "DescRefValueString");
            }
        }

        /// <summary>
        /// Ascending reading without tapping. Its string is formatted from the gauge's resolution
        /// and estimated accuracy rather than a fixed digit count.
        /// </summary>
        public double AscNotTappedValue
        {
            get { return _AscNotTappedValue; }
            set
            {
                // The `as` cast yields null when UUTInfo is some other type. loco is dereferenced
                // only in the non-NaN branch, so assigning NaN works either way.
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    AscNotTappedValueString = "";
                else
                    AscNotTappedValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _AscNotTappedValue, value, "AscNotTappedValue");
            }
        }

        /// <summary>
        /// Ascending tapped reading. It is formatted the same way as the not-tapped one.
        /// </summary>
        public double AscTappedValue
        {
            get { return _AscTappedValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    AscTappedValueString = "";
                else
                    AscTappedValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _AscTappedValue, value, "AscTappedValue");
            }
        }


        /// <summary>
        /// Descending not-tapped reading. It follows the same NaN and resolution formatting pattern
        /// as the ascending side.
        /// </summary>
        public double DescNotTappedValue
        {
            get { return _DescNotTappedValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    DescNotTappedValueString = "";
                else
                    DescNotTappedValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _DescNotTappedValue, value, "DescNotTappedValue");
            }
        }

        /// <summary>
        /// Descending tapped reading. Together with the three readings above, it is one of the four
        /// main-pointer inputs that the constructor and AssignmentData fill.
        /// </summary>
        public double DescTappedValue
        {
            get { return _DescTappedValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    DescTappedValueString = "";
                else
                    DescTappedValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _DescTappedValue, value, "DescTappedValue");
            }
        }




        /// <summary>
        /// Black-pointer reading, ascending and not tapped. Its setter matches the main readings,
        /// using the same gauge resolution and accuracy.
        /// </summary>
        public double AscNotTappedBlackValue
        {
            get { return _AscNotTappedBlackValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    AscNotTappedBlackValueString = "";
                else
                    AscNotTappedBlackValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _AscNotTappedBlackValue, value, "AscNotTappedBlackValue");
            }
        }

        /// <summary>
        /// Black-pointer reading, ascending and tapped.
        /// </summary>
        public double AscTappedBlackValue
        {
            get { return _AscTappedBlackValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    AscTappedBlackValueString = "";
                else
                    AscTappedBlackValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _AscTappedBlackValue, value, "AscTappedBlackValue");
            }
        }


        /// <summary>
        /// Black-pointer reading, descending and not tapped.
        /// </summary>
        public double DescNotTappedBlackValue
        {
            get { return _DescNotTappedBlackValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    DescNotTappedBlackValueString = "";
                else
                    DescNotTappedBlackValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _DescNotTappedBlackValue, value, "DescNotTappedBlackValue");
            }
        }

        /// <summary>
        /// Black-pointer reading, descending and tapped. AssignmentData fills this and the three
        /// above only inside its UUT sub-type check.
        /// </summary>
        public double DescTappedBlackValue
        {
            get { return _DescTappedBlackValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    DescTappedBlackValueString = "";
                else
                    DescTappedBlackValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _DescTappedBlackValue, value, "DescTappedBlackValue");
            }
        }







        /// <summary>
        /// Text of the main readings. These four strings are what AssignmentData parses, so their
        /// format has to be one that Double.TryParse accepts under the current culture.
        /// </summary>
        public string AscNotTappedValueString
        {
            get { return _AscNotTappedValueString; }
            set { SetPropertyValue(ref _AscNotTappedValueString, value, "AscNotTappedValueString"); }
        }

        public string AscTappedValueString
        {
            get { return _AscTappedValueString; }
            set { SetPropertyValue(ref _AscTappedValueString, value, "AscTappedValueString"); }
        }

        public string DescNotTappedValueString
        {
            get { return _DescNotTappedValueString; }
            set { SetPropertyValue(ref _DescNotTappedValueString, value, "DescNotTappedValueString"); }
        }

        public string DescTappedValueString
        {
            get { return _DescTappedValueString; }
            set { SetPropertyValue(ref _DescTappedValueString, value, "DescTappedValueString"); }
        }

        /// <summary>
        /// Black-pointer reading text. It is parsed back only for the sub-type handled in
        /// AssignmentData; for other types, editing it leaves the doubles unchanged.
        /// </summary>
        public string AscNotTappedBlackValueString
        {
            get { return _AscNotTappedBlackValueString; }
            set { SetPropertyValue(ref _AscNotTappedBlackValueString, value, "AscNotTappedBlackValueString"); }
        }

        public string AscTappedBlackValueString
        {
            get { return _AscTappedBlackValueString; }
            set { SetPropertyValue(ref _AscTappedBlackValueString, value, "AscTappedBlackValueString"); }
        }

        public string DescNotTappedBlackValueString
        {
            get { return _DescNotTappedBlackValueString; }
            set { SetPropertyValue(ref _DescNotTappedBlackValueString, value, "DescNotTappedBlackValueString"); }
        }

        public string DescTappedBlackValueString
        {
            get { return _DescTappedBlackValueString; }
            set { SetPropertyValue(ref _DescTappedBlackValueString, value, "DescTappedBlackValueString"); }
        }

        /// <summary>
        /// Uses the SetPropertyValue overload that takes a property expression, which is why
        /// System.Linq.Expressions is imported. The other image IDs pass the property name as a
        /// string instead.
        /// </summary>
        public string AscNotTappedImageFileID
        {
            get { return _AscNotTappedImageFileID; }
            set { SetPropertyValue(ref _AscNotTappedImageFileID, value, () => AscNotTappedImageFileID); }
        }

        /// <summary>
        /// String-name overload of SetPropertyValue; the name passed must match the property name
        /// exactly.
        /// </summary>
        public string AscTappedImageFileID
        {
            get { return _AscTappedImageFileID; }
            set { SetPropertyValue(ref _AscTappedImageFileID, value, "AscTappedImageFileID"); }
        }

        public string DescNotTappedImageFileID
        {
            get { return _DescNotTappedImageFileID; }
            set { SetPropertyValue(ref _DescNotTappedImageFileID, value, "DescNotTappedImageFileID"); }
        }

        public string DescTappedImageFileID
        {
            get { return _DescTappedImageFileID; }
            set { SetPropertyValue(ref _DescTappedImageFileID, value, "DescTappedImageFileID"); }
        }





        /// <summary>
        /// Ascending not-tapped correction value. It is formatted with the gauge resolution, and
        /// its string is only ever output, never read back.
        /// </summary>
        public double AscNotTappedCorrectionValue
        {
            get { return _AscNotTappedCorrectionValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    AscNotTappedCorrectionValueString = "";
                else
                    AscNotTappedCorrectionValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _AscNotTappedCorrectionValue, value, "AscNotTappedCorrectionValue");
            }
        }

        /// <summary>
        /// Ascending tapped correction value, following the same pattern as the other correction
        /// values.
        /// </summary>
        public double AscTappedCorrectionValue
        {
            get { return _AscTappedCorrectionValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    AscTappedCorrectionValueString = "";
                else
                    AscTappedCorrectionValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _AscTappedCorrectionValue, value, "AscTappedCorrectionValue");
            }
        }

        /// <summary>
        /// Descending not-tapped correction value.
        /// </summary>
        public double DescNotTappedCorrectionValue
        {
            get { return _DescNotTappedCorrectionValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    DescNotTappedCorrectionValueString = "";
                else
                    DescNotTappedCorrectionValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _DescNotTappedCorrectionValue, value, "DescNotTappedCorrectionValue");
            }
        }

        /// <summary>
        /// Descending tapped correction value.
        /// </summary>
        public double DescTappedCorrectionValue
        {
            get { return _DescTappedCorrectionValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    DescTappedCorrectionValueString = "";
                else
                    DescTappedCorrectionValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _DescTappedCorrectionValue, value, "DescTappedCorrectionValue");
            }
        }



        /// <summary>
        /// Black-pointer correction values. They are formatted exactly like the main correction
        /// values, with the same gauge resolution and accuracy.
        /// </summary>
        public double AscNotTappedBlackCorrectionValue
        {
            get { return _AscNotTappedBlackCorrectionValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    AscNotTappedBlackCorrectionValueString = "";
                else
                    AscNotTappedBlackCorrectionValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _AscNotTappedBlackCorrectionValue, value, "AscNotTappedBlackCorrectionValue");
            }
        }

        public double AscTappedBlackCorrectionValue
        {
            get { return _AscTappedBlackCorrectionValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    AscTappedBlackCorrectionValueString = "";
                else
                    AscTappedBlackCorrectionValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _AscTappedBlackCorrectionValue, value, "AscTappedBlackCorrectionValue");
            }
        }

        public double DescNotTappedBlackCorrectionValue
        {
            get { return _DescNotTappedBlackCorrectionValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    DescNotTappedBlackCorrectionValueString = "";
                else
                    DescNotTappedBlackCorrectionValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _DescNotTappedBlackCorrectionValue, value, "DescNotTappedBlackCorrectionValue");
            }
        }

        public double DescTappedBlackCorrectionValue
        {
            get { return _DescTappedBlackCorrectionValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    DescTappedBlackCorrectionValueString = "";
                else
                    DescTappedBlackCorrectionValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _DescTappedBlackCorrectionValue, value, "DescTappedBlackCorrectionValue");
            }
        }




        /// <summary>
        /// Text of the correction values. Only the numeric setters above assign these in this
        /// class.
        /// </summary>
        public string AscNotTappedCorrectionValueString
        {
            get { return _AscNotTappedCorrectionValueString; }
            set { SetPropertyValue(ref _AscNotTappedCorrectionValueString, value, "AscNotTappedCorrectionValueString"); }
        }

        public string AscTappedCorrectionValueString
        {
            get { return _AscTappedCorrectionValueString; }
            set { SetPropertyValue(ref _AscTappedCorrectionValueString, value, "AscTappedCorrectionValueString"); }
        }

        public string DescNotTappedCorrectionValueString
        {
            get { return _DescNotTappedCorrectionValueString; }
            set { SetPropertyValue(ref _DescNotTappedCorrectionValueString, value, "DescNotTappedCorrectionValueString"); }
        }

        public string DescTappedCorrectionValueString
        {
            get { return _DescTappedCorrectionValueString; }
            set { SetPropertyValue(ref _DescTappedCorrectionValueString, value, "DescTappedCorrectionValueString"); }
        }




        /// <summary>
        /// Text of the black-pointer correction values, written only by their numeric setters.
        /// </summary>
        public string AscNotTappedBlackCorrectionValueString
        {
            get { return _AscNotTappedBlackCorrectionValueString; }
            set { SetPropertyValue(ref _AscNotTappedBlackCorrectionValueString, value, "AscNotTappedBlackCorrectionValueString"); }
        }

        public string AscTappedBlackCorrectionValueString
        {
            get { return _AscTappedBlackCorrectionValueString; }
            set { SetPropertyValue(ref _AscTappedBlackCorrectionValueString, value, "AscTappedBlackCorrectionValueString"); }
        }

        public string DescNotTappedBlackCorrectionValueString
        {
            get { return _DescNotTappedBlackCorrectionValueString; }
            set { SetPropertyValue(ref _DescNotTappedBlackCorrectionValueString, value, "DescNotTappedBlackCorrectionValueString"); }
        }

        public string DescTappedBlackCorrectionValueString
        {
            get { return _DescTappedBlackCorrectionValueString; }
            set { SetPropertyValue(ref _DescTappedBlackCorrectionValueString, value, "DescTappedBlackCorrectionValueString"); }
        }


        /// <summary>
        /// Starts as NaN, so IsReadingPass and IsBlackReadingPass are false until a tolerance is
        /// stored. Any comparison with NaN is false.
        /// </summary>
        private double _ToleranceOfReading = double.NaN;

        /// <summary>
        /// Stored without touching ToleranceOfReadingString, so the two can differ unless the
        /// caller sets both.
        /// </summary>
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading"); }
        }

        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set { SetPropertyValue(ref _ToleranceOfReadingString, value, "ToleranceOfReadingString"); }
        }



        private double _ToleranceOfTappedChanges = double.NaN;

        /// <summary>
        /// Tolerance shared by IsTappedChangePass and IsBlackTappedChangePass. While it is NaN,
        /// both flags are false.
        /// </summary>
        public double ToleranceOfTappedChanges
        {
            get { return _ToleranceOfTappedChanges; }
            set { SetPropertyValue(ref _ToleranceOfTappedChanges, value, "ToleranceOfTappedChanges"); }
        }


        private double _ToleranceOfHysteresisError = double.NaN;

        /// <summary>
        /// Tolerance shared by the main and black hysteresis checks. It has no string mirror in
        /// this class.
        /// </summary>
        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError"); }
        }


        private double _ToleranceOfTwoPointerReading = double.NaN;

        /// <summary>
        /// Stored through SetPropertyValue with no formatting and no string mirror.
        /// </summary>
        public double ToleranceOfTwoPointerReading
        {
            get { return _ToleranceOfTwoPointerReading; }
            set { SetPropertyValue(ref _ToleranceOfTwoPointerReading, value, "ToleranceOfTwoPointerReading"); }
        }

        private double _AscReadingError = double.NaN;

        /// <summary>
        /// Ascending reading error. Like the readings, its text uses resolution-based formatting,
        /// and it is filled only by numeric assignment.
        /// </summary>
        public double AscReadingError
        {
            get { return _AscReadingError; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    AscReadingErrorString = "";
                else
                    AscReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _AscReadingError, value, "AscReadingError");
            }
        }


        private double _DescReadingError = double.NaN;

        /// <summary>
        /// Descending reading error.
        /// </summary>
        public double DescReadingError
        {
            get { return _DescReadingError; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    DescReadingErrorString = "";
                else
                    DescReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _DescReadingError, value, "DescReadingError");
            }
        }


        private double _AscNotTappedReadingError = double.NaN;

        /// <summary>
        /// Ascending not-tapped reading error.
        /// </summary>
        public double AscNotTappedReadingError
        {
            get { return _AscNotTappedReadingError; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    AscNotTappedReadingErrorString = "";
                else
                    AscNotTappedReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _AscNotTappedReadingError, value, "AscNotTappedReadingError");
            }
        }


        private double _DescNotTappedReadingError = double.NaN;

        /// <summary>
        /// Descending not-tapped reading error.
        /// </summary>
        public double DescNotTappedReadingError
        {
            get { return _DescNotTappedReadingError; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    DescNotTappedReadingErrorString = "";
                else
                    DescNotTappedReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _DescNotTappedReadingError, value, "DescNotTappedReadingError");
            }
        }


        private double _AscTappedReadingError = double.NaN;

        /// <summary>
        /// Ascending tapped reading error.
        /// </summary>
        public double AscTappedReadingError
        {
            get { return _AscTappedReadingError; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    AscTappedReadingErrorString = "";
                else
                    AscTappedReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _AscTappedReadingError, value, "AscTappedReadingError");
            }
        }


        private double _DescTappedReadingError = double.NaN;

        /// <summary>
        /// Descending tapped reading error.
        /// </summary>
        public double DescTappedReadingError
        {
            get { return _DescTappedReadingError; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    DescTappedReadingErrorString = "";
                else
                    DescTappedReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _DescTappedReadingError, value, "DescTappedReadingError");
            }
        }

        private double _ReadingError = double.NaN;

        /// <summary>
        /// Combined reading error that IsReadingPass checks by absolute value. For example, -0.3
        /// against a tolerance of 0.5 passes, because 0.3 &lt;= 0.5.
        /// </summary>
        public double ReadingError
        {
            get { return _ReadingError; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                // Formatted through TestDataBase.GetBindingValueWithPlusSign with
                // TestData.UUTDecimalDigits and an empty third argument. Its neighbours use
                // resolution-based rounding instead, so its text can show a different number of
                // digits.
                if (Double.IsNaN(value))
                    ReadingErrorString = "";
                else
                    ReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(value, TestData.UUTDecimalDigits, "");
                SetPropertyValue(ref _ReadingError, value, "ReadingError");
            }
        }


        private double _AscTappedChangeValue = double.NaN;

        /// <summary>
        /// Tapped change on the ascending pass. It is formatted with the gauge resolution like the
        /// readings.
        /// </summary>
        public double AscTappedChangeValue
        {
            get { return _AscTappedChangeValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    AscTappedChangeValueString = "";
                else
                    AscTappedChangeValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _AscTappedChangeValue, value, "AscTappedChangeValue");
            }
        }


        private double _DescTappedChangeValue = double.NaN;

        /// <summary>
        /// Tapped change on the descending pass.
        /// </summary>
        public double DescTappedChangeValue
        {
            get { return _DescTappedChangeValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    DescTappedChangeValueString = "";
                else
                    DescTappedChangeValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _DescTappedChangeValue, value, "DescTappedChangeValue");
            }
        }


        /// <summary>
        /// Starts at 0 rather than NaN, and its string stays null until the setter runs. With a
        /// tolerance stored but no calculation done, IsTappedChangePass is already true, since |0|
        /// &lt;= any tolerance of zero or more.
        /// </summary>
        private double _TappedChanges = 0;

        public double TappedChanges
        {
            get { return _TappedChanges; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    TappedChangesString = "";
                else
                    TappedChangesString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _TappedChanges, value, "TappedChanges");
            }
        }



        /// <summary>
        /// Also starts at 0. For example, with ToleranceOfHysteresisError = 0.5 and no calculation
        /// yet, IsHysteresisPass is true because 0 &lt;= 0.5.
        /// </summary>
        private double _HysteresisError = 0;

        public double HysteresisError
        {
            get { return _HysteresisError; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    HysteresisErrorString = "";
                else
                    HysteresisErrorString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _HysteresisError, value, "HysteresisError");
            }
        }


        /// <summary>
        /// Text mirrors for the main error and change values. Each is written only by its numeric
        /// setter, so a value still at its initial 0 or NaN has a null string.
        /// </summary>
        private string _AscReadingErrorString;
        private string _DescReadingErrorString;
        private string _AscNotTappedReadingErrorString;
        private string _DescNotTappedReadingErrorString;
        private string _AscTappedReadingErrorString;
        private string _DescTappedReadingErrorString;
        private string _ReadingErrorString;
        private string _AscTappedChangeValueString;
        private string _DescTappedChangeValueString;
        private string _TappedChangesString;
        private string _HysteresisErrorString;


        /// <summary>
        /// Black-pointer ascending reading error. It uses the same resolution-based formatting as
        /// the main errors.
        /// </summary>
        private double _AscBlackReadingError = double.NaN;

        public double AscBlackReadingError
        {
            get { return _AscBlackReadingError; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    AscBlackReadingErrorString = "";
                else
                    AscBlackReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _AscBlackReadingError, value, "AscBlackReadingError");
            }
        }


        private double _DescBlackReadingError = double.NaN;

        /// <summary>
        /// Black-pointer descending reading error.
        /// </summary>
        public double DescBlackReadingError
        {
            get { return _DescBlackReadingError; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    DescBlackReadingErrorString = "";
                else
                    DescBlackReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _DescBlackReadingError, value, "DescBlackReadingError");
            }
        }


        private double _AscNotTappedBlackReadingError = double.NaN;

        /// <summary>
        /// Black-pointer ascending not-tapped reading error.
        /// </summary>
        public double AscNotTappedBlackReadingError
        {
            get { return _AscNotTappedBlackReadingError; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    AscNotTappedBlackReadingErrorString = "";
                else
                    AscNotTappedBlackReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _AscNotTappedBlackReadingError, value, "AscNotTappedBlackReadingError");
            }
        }


        private double _DescNotTappedBlackReadingError = double.NaN;

        /// <summary>
        /// Black-pointer descending not-tapped reading error.
        /// </summary>
        public double DescNotTappedBlackReadingError
        {
            get { return _DescNotTappedBlackReadingError; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    DescNotTappedBlackReadingErrorString = "";
                else
                    DescNotTappedBlackReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _DescNotTappedBlackReadingError, value, "DescNotTappedBlackReadingError");
            }
        }


        private double _AscTappedBlackReadingError = double.NaN;

        /// <summary>
        /// Black-pointer ascending tapped reading error.
        /// </summary>
        public double AscTappedBlackReadingError
        {
            get { return _AscTappedBlackReadingError; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    AscTappedBlackReadingErrorString = "";
                else
                    AscTappedBlackReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _AscTappedBlackReadingError, value, "AscTappedBlackReadingError");
            }
        }


        private double _DescTappedBlackReadingError = double.NaN;

        /// <summary>
        /// Black-pointer descending tapped reading error.
        /// </summary>
        public double DescTappedBlackReadingError
        {
            get { return _DescTappedBlackReadingError; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    DescTappedBlackReadingErrorString = "";
                else
                    DescTappedBlackReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _DescTappedBlackReadingError, value, "DescTappedBlackReadingError");
            }
        }

        private double _BlackReadingError = double.NaN;

        /// <summary>
        /// Combined black-pointer reading error, checked by IsBlackReadingPass against the same
        /// ToleranceOfReading as the main pointer.
        /// </summary>
        public double BlackReadingError
        {
            get { return _BlackReadingError; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                // Uses the same plus-sign formatter and UUTDecimalDigits as ReadingError, not the
                // resolution rounding used by the other black values.
                if (Double.IsNaN(value))
                    BlackReadingErrorString = "";
                else
                    BlackReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(value, TestData.UUTDecimalDigits, "");
                SetPropertyValue(ref _BlackReadingError, value, "BlackReadingError");
            }
        }


        private double _AscTappedChangeBlackValue = double.NaN;

        /// <summary>
        /// Black-pointer tapped change on the ascending pass.
        /// </summary>
        public double AscTappedChangeBlackValue
        {
            get { return _AscTappedChangeBlackValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    AscTappedChangeBlackValueString = "";
                else
                    AscTappedChangeBlackValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _AscTappedChangeBlackValue, value, "AscTappedChangeBlackValue");
            }
        }


        private double _DescTappedChangeBlackValue = double.NaN;

        /// <summary>
        /// Black-pointer tapped change on the descending pass.
        /// </summary>
        public double DescTappedChangeBlackValue
        {
            get { return _DescTappedChangeBlackValue; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    DescTappedChangeBlackValueString = "";
                else
                    DescTappedChangeBlackValueString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _DescTappedChangeBlackValue, value, "DescTappedChangeBlackValue");
            }
        }


        /// <summary>
        /// Starts at 0 like TappedChanges, so IsBlackTappedChangePass is true from the outset once
        /// a tolerance is stored.
        /// </summary>
        private double _BlackTappedChanges = 0;

        public double BlackTappedChanges
        {
            get { return _BlackTappedChanges; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    BlackTappedChangesString = "";
                else
                    BlackTappedChangesString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _BlackTappedChanges, value, "BlackTappedChanges");
            }
        }



        /// <summary>
        /// Starts at 0 like HysteresisError. The black hysteresis check therefore passes against
        /// any non-negative tolerance before a calculation writes a real value.
        /// </summary>
        private double _BlackHysteresisError = 0;

        public double BlackHysteresisError
        {
            get { return _BlackHysteresisError; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    BlackHysteresisErrorString = "";
                else
                    BlackHysteresisErrorString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _BlackHysteresisError, value, "BlackHysteresisError");
            }
        }


        /// <summary>
        /// Two-pointer indication error. It is formatted with the gauge resolution, and none of the
        /// pass flags in this class read it.
        /// </summary>
        private double _TwoPointerIndicationError = double.NaN;

        public double TwoPointerIndicationError
        {
            get { return _TwoPointerIndicationError; }
            set
            {
                var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
                if (Double.IsNaN(value))
                    TwoPointerIndicationErrorString = "";
                else
                    TwoPointerIndicationErrorString = DecimalDigitsRound.RoundDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                SetPropertyValue(ref _TwoPointerIndicationError, value, "TwoPointerIndicationError");
            }
        }






        /// <summary>
        /// Text mirrors for the black-pointer errors and the two-pointer error. They stay null
        /// until their numeric setters run.
        /// </summary>
        private string _AscBlackReadingErrorString;
        private string _DescBlackReadingErrorString;
        private string _AscNotTappedBlackReadingErrorString;
        private string _DescNotTappedBlackReadingErrorString;
        private string _AscTappedBlackReadingErrorString;
        private string _DescTappedBlackReadingErrorString;
        private string _BlackReadingErrorString;
        private string _AscTappedChangeBlackValueString;
        private string _DescTappedChangeBlackValueString;
        private string _BlackTappedChangesString;
        private string _BlackHysteresisErrorString;
        private string _TwoPointerIndicationErrorString;

        /// <summary>
        /// Read-only in practice. Only the ReadingError-group setters assign these strings, and
        /// AssignmentData never parses them.
        /// </summary>
        public string AscReadingErrorString
        {
            get { return _AscReadingErrorString; }
            set { SetPropertyValue(ref _AscReadingErrorString, value, "AscReadingErrorString"); }
        }

        public string DescReadingErrorString
        {
            get { return _DescReadingErrorString; }
            set { SetPropertyValue(ref _DescReadingErrorString, value, "DescReadingErrorString"); }
        }

        public string AscNotTappedReadingErrorString
        {
            get { return _AscNotTappedReadingErrorString; }
            set { SetPropertyValue(ref _AscNotTappedReadingErrorString, value, "AscNotTappedReadingErrorString"); }
        }

        public string DescNotTappedReadingErrorString
        {
            get { return _DescNotTappedReadingErrorString; }
            set { SetPropertyValue(ref _DescNotTappedReadingErrorString, value, "DescNotTappedReadingErrorString"); }
        }

        public string AscTappedReadingErrorString
        {
            get { return _AscTappedReadingErrorString; }
            set { SetPropertyValue(ref _AscTappedReadingErrorString, value, "AscTappedReadingErrorString"); }
        }

        public string DescTappedReadingErrorString
        {
            get { return _DescTappedReadingErrorString; }
            set { SetPropertyValue(ref _DescTappedReadingErrorString, value, "DescTappedReadingErrorString"); }
        }

        /// <summary>
        /// Holds whatever text GetBindingValueWithPlusSign produced, or an empty string when
        /// ReadingError is NaN.
        /// </summary>
        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set { SetPropertyValue(ref _ReadingErrorString, value, "ReadingErrorString"); }
        }

        public string AscTappedChangeValueString
        {
            get { return _AscTappedChangeValueString; }
            set { SetPropertyValue(ref _AscTappedChangeValueString, value, "AscTappedChangeValueString"); }
        }

        public string DescTappedChangeValueString
        {
            get { return _DescTappedChangeValueString; }
            set { SetPropertyValue(ref _DescTappedChangeValueString, value, "DescTappedChangeValueString"); }
        }

        /// <summary>
        /// Stays null while TappedChanges keeps its initial 0, because the field initializer
        /// bypasses the setter.
        /// </summary>
        public string TappedChangesString
        {
            get { return _TappedChangesString; }
            set { SetPropertyValue(ref _TappedChangesString, value, "TappedChangesString"); }
        }

        public string HysteresisErrorString
        {
            get { return _HysteresisErrorString; }
            set { SetPropertyValue(ref _HysteresisErrorString, value, "HysteresisErrorString"); }
        }



        /// <summary>
        /// Text of the black-pointer error values, assigned only by their numeric setters.
        /// </summary>
        public string AscBlackReadingErrorString
        {
            get { return _AscBlackReadingErrorString; }
            set { SetPropertyValue(ref _AscBlackReadingErrorString, value, "AscBlackReadingErrorString"); }
        }

        public string DescBlackReadingErrorString
        {
            get { return _DescBlackReadingErrorString; }
            set { SetPropertyValue(ref _DescBlackReadingErrorString, value, "DescBlackReadingErrorString"); }
        }

        public string AscNotTappedBlackReadingErrorString
        {
            get { return _AscNotTappedBlackReadingErrorString; }
            set { SetPropertyValue(ref _AscNotTappedBlackReadingErrorString, value, "AscNotTappedBlackReadingErrorString"); }
        }

        public string DescNotTappedBlackReadingErrorString
        {
            get { return _DescNotTappedBlackReadingErrorString; }
            set { SetPropertyValue(ref _DescNotTappedBlackReadingErrorString, value, "DescNotTappedBlackReadingErrorString"); }
        }

        public string AscTappedBlackReadingErrorString
        {
            get { return _AscTappedBlackReadingErrorString; }
            set { SetPropertyValue(ref _AscTappedBlackReadingErrorString, value, "AscTappedBlackReadingErrorString"); }
        }

        public string DescTappedBlackReadingErrorString
        {
            get { return _DescTappedBlackReadingErrorString; }
            set { SetPropertyValue(ref _DescTappedBlackReadingErrorString, value, "DescTappedBlackReadingErrorString"); }
        }

        public string BlackReadingErrorString
        {
            get { return _BlackReadingErrorString; }
            set { SetPropertyValue(ref _BlackReadingErrorString, value, "BlackReadingErrorString"); }
        }

        public string AscTappedChangeBlackValueString
        {
            get { return _AscTappedChangeBlackValueString; }
            set { SetPropertyValue(ref _AscTappedChangeBlackValueString, value, "AscTappedChangeBlackValueString"); }
        }

        public string DescTappedChangeBlackValueString
        {
            get { return _DescTappedChangeBlackValueString; }
            set { SetPropertyValue(ref _DescTappedChangeBlackValueString, value, "DescTappedChangeBlackValueString"); }
        }

        public string BlackTappedChangesString
        {
            get { return _BlackTappedChangesString; }
            set { SetPropertyValue(ref _BlackTappedChangesString, value, "BlackTappedChangesString"); }
        }

        public string BlackHysteresisErrorString
        {
            get { return _BlackHysteresisErrorString; }
            set { SetPropertyValue(ref _BlackHysteresisErrorString, value, "BlackHysteresisErrorString"); }
        }

        /// <summary>
        /// Text of the two-pointer indication error, filled by its numeric setter.
        /// </summary>
        public string TwoPointerIndicationErrorString
        {
            get { return _TwoPointerIndicationErrorString; }
            set { SetPropertyValue(ref _TwoPointerIndicationErrorString, value, "TwoPointerIndicationErrorString"); }
        }



        private double _AltitudeCorrection = double.NaN;

        /// <summary>
        /// Stored with no formatting. AltitudeCorrectionString is a separate property that must be
        /// set on its own.
        /// </summary>
        public double AltitudeCorrection
        {
            get { return _AltitudeCorrection; }
            set { SetPropertyValue(ref _AltitudeCorrection, value, "AltitudeCorrection"); }
        }

        private string _AltitudeCorrectionString;

        public string AltitudeCorrectionString
        {
            get { return _AltitudeCorrectionString; }
            set { SetPropertyValue(ref _AltitudeCorrectionString, value, "AltitudeCorrectionString"); }
        }





        /// <summary>
        /// True only when the reading, hysteresis and tapped-change checks all pass. Any NaN value
        /// or tolerance among them makes the result false.
        /// </summary>
        public bool IsPass
        {
            get
            {
                // For example, |ReadingError| 0.2 <= 0.5 and TappedChanges 0.1 <= 0.3 pass, but a
                // HysteresisError of 0.6 against 0.5 fails, so IsPass is false.
                if (IsReadingPass && IsHysteresisPass && IsTappedChangePass)
                    return true;
                return false;
            }
        }

        public bool IsReadingPass
        {
            // Compares the magnitude, so a reading error of -0.4 and one of +0.4 give the same
            // result against a tolerance of 0.4: both pass.
            get { return Math.Abs(ReadingError) <= ToleranceOfReading; }
        }

        public bool IsHysteresisPass
        {
            // Compares the signed hysteresis value directly, with no Math.Abs, unlike the reading
            // and tapped-change checks.
            get { return HysteresisError <= ToleranceOfHysteresisError; }
        }

        public bool IsTappedChangePass
        {
            // Magnitude comparison, like IsReadingPass. A NaN TappedChanges or a NaN tolerance
            // gives false.
            get { return Math.Abs(TappedChanges) <= ToleranceOfTappedChanges; }
        }





        /// <summary>
        /// Same three-part check as IsPass, applied to the black-pointer results while reusing the
        /// main pointer's tolerances.
        /// </summary>
        public bool IsBlackPass
        {
            get
            {
                if (IsBlackReadingPass && IsBlackHysteresisPass && IsBlackTappedChangePass)
                    return true;
                return false;
            }
        }

        public bool IsBlackReadingPass
        {
            // Uses ToleranceOfReading; the black pointer has no tolerance of its own.
            get { return Math.Abs(BlackReadingError) <= ToleranceOfReading; }
        }

        public bool IsBlackHysteresisPass
        {
            // Signed comparison, matching IsHysteresisPass.
            get { return BlackHysteresisError <= ToleranceOfHysteresisError; }
        }

        public bool IsBlackTappedChangePass
        {
            // Magnitude comparison against the shared ToleranceOfTappedChanges.
            get { return Math.Abs(BlackTappedChanges) <= ToleranceOfTappedChanges; }
        }



        /// <summary>
        /// Reverse of the setters. It parses the edited reference and reading strings, rounds them,
        /// and stores the doubles. Because each assignment goes through a setter, the string is
        /// then rewritten in normalized form. Correction, error and tolerance strings are left
        /// alone.
        /// </summary>
        public override void AssignmentData()
        {
            // Needs UUTInfo to be a LocomotivePressureGaugeInfo whenever a reading string parses,
            // because loco's Resolution and EstimatedAccuracy are read in those branches.
            var loco = TestData.UUTInfo as LocomotivePressureGaugeInfo;
            // One variable is reused for every parse. TryParse always overwrites it, so no value
            // carries over from one block to the next.
            double value = Double.NaN;
            // Parses using the current culture. Null, empty or non-numeric text fails, and the
            // value becomes NaN. For example, "abc" gives AscRefValue = NaN, and its setter then
            // turns AscRefValueString into "".
            if (Double.TryParse(AscRefValueString, out value))
            {
                // Rounds to ReferenceDecimalDigits before storing. The setter then formats the
                // rounded number back into AscRefValueString, so the text shown matches the stored
                // double.
                AscRefValue = DecimalDigitsRound.RoundDouble(value, TestData.ReferenceDecimalDigits);
            }
            else
            {
                AscRefValue = Double.NaN;
            }


            // The descending reference value is handled the same way as the ascending one.
            if (Double.TryParse(DescRefValueString, out value))
            {
                DescRefValue = DecimalDigitsRound.RoundDouble(value, TestData.ReferenceDecimalDigits);
            }
            else
            {
                DescRefValue = Double.NaN;
            }

            // UUT readings are rounded by the gauge resolution and estimated accuracy, the same
            // inputs the setter uses to format them back to text.
            if (Double.TryParse(AscNotTappedValueString, out value))
            {
                AscNotTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
            }
            else
            {
                AscNotTappedValue = Double.NaN;
            }
            
            // The four main readings are parsed in the order not-tapped, then tapped; each block
            // depends on nothing from the others.
            if (Double.TryParse(DescNotTappedValueString, out value))
            {
                DescNotTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
            }
            else
            {
                DescNotTappedValue = Double.NaN;
            }

            if (Double.TryParse(AscTappedValueString, out value))
            {
                AscTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
            }
            else
            {
                AscTappedValue = Double.NaN;
            }

            if (Double.TryParse(DescTappedValueString, out value))
            {
                DescTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
            }
            else
            {
                DescTappedValue = Double.NaN;
            }

            
            // Black-pointer strings are parsed only when UUTType is non-null and the sub-type's
            // UUTTypeID equals this constant. For any other gauge, the black doubles keep whatever
            // values they already had.
            if (TestData.UUTInfo.UUTType != null && TestData.UUTInfo.SubUUTType.UUTTypeID == 100100020)
            {
                // Same parse-round-store pattern as the main readings: a failed parse gives NaN
                // and an empty string.
                if (Double.TryParse(AscNotTappedBlackValueString, out value))
                {
                    AscNotTappedBlackValue = DecimalDigitsRound.RoundDoubleDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                }
                else
                {
                    AscNotTappedBlackValue = Double.NaN;
                }

                if (Double.TryParse(DescNotTappedBlackValueString, out value))
                {
                    DescNotTappedBlackValue = DecimalDigitsRound.RoundDoubleDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                }
                else
                {
                    DescNotTappedBlackValue = Double.NaN;
                }

                if (Double.TryParse(AscTappedBlackValueString, out value))
                {
                    AscTappedBlackValue = DecimalDigitsRound.RoundDoubleDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                }
                else
                {
                    AscTappedBlackValue = Double.NaN;
                }

                // The last black reading parsed. After this block, every reading this method
                // handles has its double and string in agreement.
                if (Double.TryParse(DescTappedBlackValueString, out value))
                {
                    DescTappedBlackValue = DecimalDigitsRound.RoundDoubleDataByResolution(value, loco.Resolution, loco.EstimatedAccuracy);
                }
                else
                {
                    DescTappedBlackValue = Double.NaN;
                }

            }
        }
    }
}
