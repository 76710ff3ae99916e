/*
 * Holds the readings taken at one set point of a switch: the value where it set and the value
 * where it reset, each mirrored into a display string. Assigning SetValue derives the error
 * against the inherited SetPoint. Both reading setters derive the absolute set/reset difference,
 * so whichever reading arrives second fills it in. Each change goes through the base class's
 * SetPropertyValue with the property's name. ValidData treats the point as complete once both
 * readings are non-NaN.
 */
using System;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class RTDSwitches_SingleCyclePointData : SetPointDataBase
    {
        /// <summary>
        /// Passes the test data and calibration point to the base class. SetPoint, which the
        /// SetValue setter reads, is inherited from there.
        /// </summary>
        public RTDSwitches_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        { }
        /// <summary>
        /// Leaves every reading at NaN and every string empty, as the field initializers set them.
        /// </summary>
        public RTDSwitches_SingleCyclePointData()
        { }
        /// <summary>
        /// NaN marks a reading that hasn't been taken; ValidData and every derived-value check test
        /// for it.
        /// </summary>
        double _SetValue = double.NaN;
        public double SetValue
        {
            get { return _SetValue; }
            set
            {
                SetPropertyValue(ref _SetValue, value, "SetValue");
                // The string is refreshed only for a real number. Assigning NaN puts the number
                // back to NaN but keeps the last display text.
                if (!double.IsNaN(value))
                {
                    SetPropertyValue(ref _SetValueStr, value.ToString(), "SetValueStr");
                }
                // Assigned through the property, so SetPointErrorStr is updated as well. For
                // example, with SetPoint 100 and SetValue 101.5 the error becomes 1.5.
                if (!double.IsNaN(value) && !double.IsNaN(SetPoint))
                {
                    SetPointError = value - SetPoint;
                }
                // Absolute difference, so the order of the readings doesn't matter: set 101.5 and
                // reset 99.0 give 2.5, and so do set 99.0 and reset 101.5.
                if (!double.IsNaN(_SetValue) && !double.IsNaN(ResetValue))
                {
                    SetResetDiffValue = Math.Abs(_SetValue - ResetValue);
                }
            }
        }
        string _SetValueStr = string.Empty;
        public string SetValueStr
        {
            get { return _SetValueStr; }
            set
            {
                SetPropertyValue(ref _SetValueStr, value, "SetValueStr");
            }
        }
        double _ResetValue = double.NaN;
        public double ResetValue
        {
            get { return _ResetValue; }
            set
            {
                SetPropertyValue(ref _ResetValue, value, "ResetValue");
                // Same rule as SetValue: only a real number rewrites the display string.
                if (!double.IsNaN(value))
                {
                    SetPropertyValue(ref _ResetValueStr, value.ToString(), "ResetValueStr");
                }
                // Mirrors the check in SetValue, so the difference is computed whichever of the
                // two readings is entered last.
                if (!double.IsNaN(_SetValue) && !double.IsNaN(ResetValue))
                {
                    SetResetDiffValue = Math.Abs(_SetValue - ResetValue);
                }
            }
        }
        string _ResetValueStr = string.Empty;
        public string ResetValueStr
        {
            get { return _ResetValueStr; }
            set
            {
                SetPropertyValue(ref _ResetValueStr, value, "ResetValueStr");
            }
        }
        double _SetResetDiffValue = double.NaN;
        public double SetResetDiffValue
        {
            get { return _SetResetDiffValue; }
            set
            {
                // The difference and error strings use plain ToString formatting, with no rounding
                // to a digit count.
                SetPropertyValue(ref _SetResetDiffValue, value, "SetResetDiffValue");
                if (!double.IsNaN(value))
                {
                    SetPropertyValue(ref _SetResetDiffValueStr, value.ToString(), "SetResetDiffValueStr");
                }
            }
        }
        string _SetResetDiffValueStr = string.Empty;
        public string SetResetDiffValueStr
        {
            get { return _SetResetDiffValueStr; }
            set
            {
                SetPropertyValue(ref _SetResetDiffValueStr, value, "SetResetDiffValueStr");
            }
        }
        double _SetPointError = double.NaN;
        public double SetPointError
        {
            get { return _SetPointError; }
            set
            {
                SetPropertyValue(ref _SetPointError, value, "SetPointError");
                if (!double.IsNaN(value))
                {
                    SetPropertyValue(ref _SetPointErrorStr, value.ToString(), "SetPointErrorStr");
                }
            }
        }
        string _SetPointErrorStr = string.Empty;
        public string SetPointErrorStr
        {
            get { return _SetPointErrorStr; }
            set
            {
                SetPropertyValue(ref _SetPointErrorStr, value, "SetPointErrorStr");
            }
        }
        /// <summary>
        /// Only the two raw readings are checked. SetPointError may still be NaN on a valid point
        /// when SetPoint is NaN.
        /// </summary>
        public override bool ValidData()
        {
            if (double.IsNaN(SetValue) || double.IsNaN(ResetValue))
                return false;
            else
                return true;
        }
    }
}
