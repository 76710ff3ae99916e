/*
 * Holds the result of one pressure switch set point evaluated as a single point: set and reset
 * pressures, tolerance, deviation in absolute and percent form, dead band and its deviation,
 * maxima, and uncertainty results. Each numeric setter derives its display string from
 * TestData.ReferenceDecimalDigits, mostly with Round45, so TestData must be assigned before any of
 * them is written. One constructor builds a point from calibration info. The other converts an
 * existing PressureSwitchSetPointData, taking its high and low switching values as set and reset.
 * Both then let TestData validate and calculate the point, and AssignmentData parses edited set
 * and reset strings back into numbers.
 */
using System;
using System.Linq.Expressions;
using Cal2.Util;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Uncertainty;


namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// 請勿使用於 ASC, DESC 分開校正的Device, 請參考  PressureSwitchSetPointData
    /// </summary>
    [Serializable]
    public class ISO17025_PressureSwitchSetPointData : SetPointDataBase
    {
        /// <summary>
        /// Leaves TestData unset; every numeric setter here reads TestData.ReferenceDecimalDigits,
        /// so TestData must be assigned before values are set.
        /// </summary>
        public ISO17025_PressureSwitchSetPointData()
        {
            
        }
        /// <summary>
        /// Does not chain to the two-argument base constructor. TestData is assigned first because
        /// the SetValue and ResetValue setters below read its ReferenceDecimalDigits. The set
        /// point, sequence number, cycle index and calibration point are copied before
        /// ValidSingleSetPoint runs, so both the check and CalculateSingleSetPoint see them.
        /// </summary>
        public ISO17025_PressureSwitchSetPointData(TestDataBase testData, PressureSwitchSetPointData pointData)
        {
            this.TestData = testData;
            this.SetPoint = pointData.SetPoint;
            this.SequenceNumber = pointData.SequenceNumber;
            this.CycleIndex = pointData.CycleIndex;
            this.CalibrationPoint = pointData.CalibrationPoint;

            this.SetValue = pointData.HighSwitchingValue;
            this.ResetValue = pointData.LowSwitchingValue;

            if (this.TestData.ValidSingleSetPoint(this))
            {
                this.TestData.CalculateSingleSetPoint(this);
            }
        }

        /// <summary>
        /// As in the converting constructor, CalculateSingleSetPoint runs only when
        /// ValidSingleSetPoint accepts this point; otherwise the results keep their initial values.
        /// </summary>
        public ISO17025_PressureSwitchSetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            this.CalibrationPoint = calPoint;

            if (this.TestData.ValidSingleSetPoint(this))
            {
                this.TestData.CalculateSingleSetPoint(this);
            }
        }



        double _SetValue = double.NaN;
        public double SetValue
        {
            get { return _SetValue; }
            // NaN clears SetValueString to "". Otherwise the string is formatted with
            // DecimalDigitsRound.Round45 at ReferenceDecimalDigits before the number is stored, so
            // each assignment here overwrites any text in SetValueString.
            set
            {
                if (double.IsNaN(value))
                    SetValueString = "";
                else
                    SetValueString = DecimalDigitsRound.Round45(value, this.TestData.ReferenceDecimalDigits);

                SetPropertyValue(ref _SetValue, value, "SetValue");
            }
        }

        string _SetValueString;
        public string SetValueString
        {
            get { return _SetValueString; }
            set
            {
                SetPropertyValue(ref _SetValueString, value, "SetValueString");
            }
        }

        double _ResetValue = double.NaN;
        public double ResetValue
        {
            get { return _ResetValue; }
            // Follows the same pattern as SetValue, for the reset pressure.
            set
            {
                if (double.IsNaN(value))
                    ResetValueString = "";
                else
                    ResetValueString = DecimalDigitsRound.Round45(value, this.TestData.ReferenceDecimalDigits);

                SetPropertyValue(ref _ResetValue, value, "ResetValue");
            }
        }

        string _ResetValueString;
        public string ResetValueString
        {
            get { return _ResetValueString; }
            set
            {
                SetPropertyValue(ref _ResetValueString, value, "ResetValueString");
            }
        }

        double _SetPointTolerance = double.NaN;
        public double SetPointTolerance
        {
            get { return _SetPointTolerance; }
            // The display string gets a "±" prefix ahead of the Round45 text; NaN still gives ""
            // with no sign.
            set
            {
                if (double.IsNaN(value))
                    SetPointToleranceString = "";
                else
                    SetPointToleranceString = "±" + DecimalDigitsRound.Round45(value, this.TestData.ReferenceDecimalDigits);

                SetPropertyValue(ref _SetPointTolerance, value, "SetPointTolerance");
            }
        }

        string _SetPointToleranceString;
        public string SetPointToleranceString
        {
            get { return _SetPointToleranceString; }
            set
            {
                SetPropertyValue(ref _SetPointToleranceString, value, "SetPointToleranceString");
            }
        }

        double _SetPointDeviation = double.NaN;
        public double SetPointDeviation
        {
            get { return _SetPointDeviation; }
            set
            {
                if (double.IsNaN(value))
                    SetPointDeviationString = "";
                else
                    SetPointDeviationString = DecimalDigitsRound.Round45(value, this.TestData.ReferenceDecimalDigits);

                SetPropertyValue(ref _SetPointDeviation, value, "SetPointDeviation");
            }
        }

        string _SetPointDeviationString;
        public string SetPointDeviationString
        {
            get { return _SetPointDeviationString; }
            set
            {
                SetPropertyValue(ref _SetPointDeviationString, value, "SetPointDeviationString");
            }
        }

        double _SetPointDeviationPercent = double.NaN;
        public double SetPointDeviationPercent
        {
            get { return _SetPointDeviationPercent; }
            // Formatted at ReferenceDecimalDigits like the absolute deviation, not at a fixed two
            // digits.
            set
            {
                if (double.IsNaN(value))
                    SetPointDeviationPercentString = "";
                else
                    SetPointDeviationPercentString = DecimalDigitsRound.Round45(value, this.TestData.ReferenceDecimalDigits);

                SetPropertyValue(ref _SetPointDeviationPercent, value, "SetPointDeviationPercent");
            }
        }

        string _SetPointDeviationPercentString;
        public string SetPointDeviationPercentString
        {
            get { return _SetPointDeviationPercentString; }
            set
            {
                SetPropertyValue(ref _SetPointDeviationPercentString, value, "SetPointDeviationPercentString");
            }
        }

        double _SetPointDeadBand = double.NaN;
        public double SetPointDeadBand
        {
            get { return _SetPointDeadBand; }
            // Same pattern as SetValue; no unit is appended to this string or to the other Round45
            // strings.
            set
            {
                if (double.IsNaN(value))
                    SetPointDeadBandString = "";
                else
                    SetPointDeadBandString = DecimalDigitsRound.Round45(value, this.TestData.ReferenceDecimalDigits);

                SetPropertyValue(ref _SetPointDeadBand, value, "SetPointDeadBand");
            }
        }

        string _SetPointDeadBandString;
        public string SetPointDeadBandString
        {
            get { return _SetPointDeadBandString; }
            set
            {
                SetPropertyValue(ref _SetPointDeadBandString, value, "SetPointDeadBandString");
            }
        }

        double _SetPointDeadBandDeviation = double.NaN;
        public double SetPointDeadBandDeviation
        {
            get { return _SetPointDeadBandDeviation; }
            set
            {
                if (double.IsNaN(value))
                    SetPointDeadBandDeviationString = "";
                else
                    SetPointDeadBandDeviationString = DecimalDigitsRound.Round45(value, this.TestData.ReferenceDecimalDigits);

                SetPropertyValue(ref _SetPointDeadBandDeviation, value, "SetPointDeadBandDeviation");
            }
        }

        string _SetPointDeadBandDeviationString;
        public string SetPointDeadBandDeviationString
        {
            get { return _SetPointDeadBandDeviationString; }
            set
            {
                SetPropertyValue(ref _SetPointDeadBandDeviationString, value, "SetPointDeadBandDeviationString");
            }
        }

        /// <summary>
        /// Starts at 0.0 rather than NaN, so an unset maximum reads as zero, and its string stays
        /// null until the setter runs.
        /// </summary>
        double _MaxSetPointDeviation;
        public double MaxSetPointDeviation
        {
            get { return _MaxSetPointDeviation; }
            // Uses DecimalDigitsRound.Round rather than Round45 and appends the unit of the
            // PressureSwitchInfo range, so a non-NaN value needs TestData.UUTInfo to be a
            // PressureSwitchInfo. The field itself is written directly, not through
            // SetPropertyValue.
            set
            {
                if (double.IsNaN(value))
                    MaxSetPointDeviationString = "";
                else
                    MaxSetPointDeviationString = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits) + (this.TestData.UUTInfo as PressureSwitchInfo).Range.Unit.ToString();

                _MaxSetPointDeviation = value;
            }
        }

        string _MaxSetPointDeviationString;
        public string MaxSetPointDeviationString
        {
            get { return _MaxSetPointDeviationString; }
            set
            {
                SetPropertyValue(ref _MaxSetPointDeviationString, value, "MaxSetPointDeviationString");
            }
        }

        double _MaxDeadBandDeviation;
        public double MaxDeadBandDeviation
        {
            get { return _MaxDeadBandDeviation; }
            // Same formatting and unit suffix as MaxSetPointDeviation, and the field is likewise
            // stored directly.
            set
            {
                if (double.IsNaN(value))
                    MaxDeadBandDeviationString = "";
                else
                    MaxDeadBandDeviationString = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits) + (this.TestData.UUTInfo as PressureSwitchInfo).Range.Unit.ToString();

                _MaxDeadBandDeviation = value;
            }
        }

        string _MaxDeadBandDeviationString;
        public string MaxDeadBandDeviationString
        {
            get { return _MaxDeadBandDeviationString; }
            set
            {
                SetPropertyValue(ref _MaxDeadBandDeviationString, value, "MaxDeadBandDeviationString");
            }
        }

        /// <summary>
        /// Uncertainty results and their model IDs are stored as given; nothing here computes them.
        /// </summary>
        SetPointUncertainty _DifferentialGapUncertainty;
        public SetPointUncertainty DifferentialGapUncertainty
        {
            get { return _DifferentialGapUncertainty; }
            set { SetPropertyValue(ref _DifferentialGapUncertainty, value, () => this.DifferentialGapUncertainty); }
        }

        string _DifferentialGapUncertaintyModelID;
        public string DifferentialGapUncertaintyModelID
        {
            get { return _DifferentialGapUncertaintyModelID; }
            set { SetPropertyValue(ref _DifferentialGapUncertaintyModelID, value, () => this.DifferentialGapUncertaintyModelID); }
        }

        SetPointUncertainty _SetPointUncertainty;
        public SetPointUncertainty SetPointUncertainty
        {
            get { return _SetPointUncertainty; }
            set { SetPropertyValue(ref _SetPointUncertainty, value, () => this.SetPointUncertainty); }
        }

        string _SetPointUncertaintyModelID;
        public string SetPointUncertaintyModelID
        {
            get { return _SetPointUncertaintyModelID; }
            set { SetPropertyValue(ref _SetPointUncertaintyModelID, value, () => this.SetPointUncertaintyModelID); }
        }

        /// <summary>
        /// NaN when CalibrationPoint is null or not a SwitchCalibrationPointInfo, otherwise that
        /// point's DeadBandMin; it is looked up again on each read.
        /// </summary>
        public double DeadBandMin
        {
            get
            {
                SwitchCalibrationPointInfo switchCalPoint = this.CalibrationPoint as SwitchCalibrationPointInfo;
                return switchCalPoint == null ? double.NaN : switchCalPoint.DeadBandMin;
            }
        }

        /// <summary>
        /// Same lookup as DeadBandMin, for the upper bound.
        /// </summary>
        public double DeadBandMax
        {
            get
            {
                SwitchCalibrationPointInfo switchCalPoint = this.CalibrationPoint as SwitchCalibrationPointInfo;
                return switchCalPoint == null ? double.NaN : switchCalPoint.DeadBandMax;
            }
        }

        /// <summary>
        /// Each string is parsed with double.TryParse under the current culture, rounded with
        /// RoundDouble to ReferenceDecimalDigits and assigned through its property, whose setter
        /// rewrites the string with Round45. For example, "" fails to parse, so SetValue becomes
        /// NaN and SetValueString is cleared to "". Tolerance, deviations and the dead band are not
        /// recomputed here.
        /// </summary>
        public override void AssignmentData()
        {
            double TempDouble = double.NaN;
            if (double.TryParse(this.SetValueString, out TempDouble))
                this.SetValue = DecimalDigitsRound.RoundDouble(TempDouble, this.TestData.ReferenceDecimalDigits);
            else
                this.SetValue = double.NaN;

            if (double.TryParse(this.ResetValueString, out TempDouble))
                this.ResetValue = DecimalDigitsRound.RoundDouble(TempDouble, this.TestData.ReferenceDecimalDigits);
            else
                this.ResetValue = double.NaN;
        }
    }
}
