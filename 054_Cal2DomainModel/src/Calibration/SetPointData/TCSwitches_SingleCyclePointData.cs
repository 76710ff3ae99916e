/*
 * Holds the set and reset readings of a switch at one set point, each mirrored into a display
 * string. The property flow matches RTDSwitches_SingleCyclePointData, except that here the
 * set/reset difference is signed: SetValue minus ResetValue. Assigning SetValue also derives the
 * error against the inherited SetPoint. ValidData requires both readings.
 */
using System;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class TCSwitches_SingleCyclePointData : SetPointDataBase
    {
        /// <summary>
        /// Passes the test data and calibration point to the base class. SetPoint, which the
        /// SetValue setter reads, is inherited from there.
        /// </summary>
        public TCSwitches_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        { }
        public TCSwitches_SingleCyclePointData()
        { }
        /// <summary>
        /// NaN marks a reading not yet taken; the derived-value checks and ValidData test for it.
        /// </summary>
        double _SetValue = double.NaN;
        public double SetValue
        {
            get { return _SetValue; }
            set
            {
                SetPropertyValue(ref _SetValue, value, "SetValue");
                // Only a real number rewrites the display string, so assigning NaN leaves the
                // previous text.
                if (!double.IsNaN(value))
                {
                    SetPropertyValue(ref _SetValueStr, value.ToString(), "SetValueStr");
                }
                // Assigned through the property, so SetPointErrorStr is updated as well.
                if (!double.IsNaN(value) && !double.IsNaN(SetPoint))
                {
                    // Signed error: SetPoint 100 and SetValue 98.7 give −1.3.
                    SetPointError = value - SetPoint;
                }
                if (!double.IsNaN(_SetValue) && !double.IsNaN(ResetValue))
                {
                    // Signed, so the order matters: set 101.5 and reset 99.0 give 2.5, while set
                    // 99.0 and reset 101.5 give −2.5.
                    SetResetDiffValue = _SetValue - ResetValue;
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
                if (!double.IsNaN(value))
                {
                    SetPropertyValue(ref _ResetValueStr, value.ToString(), "ResetValueStr");
                }
                // Same rule as in SetValue, so the difference is computed whichever reading is
                // entered last.
                if (!double.IsNaN(_SetValue) && !double.IsNaN(ResetValue))
                {
                    SetResetDiffValue = _SetValue - ResetValue;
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
                SetPropertyValue(ref _SetResetDiffValue, value, "SetResetDiffValue");
                // Only a real number reaches the string, formatted with plain ToString.
                if (!double.IsNaN(_SetResetDiffValue))
                {
                    SetPropertyValue(ref _SetResetDiffValueStr, _SetResetDiffValue.ToString(), "SetResetDiffValueStr");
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
                // Same rule for the error string.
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
        /// Only the two raw readings are checked. SetPointError stays NaN on a valid point when
        /// SetPoint is NaN.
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
