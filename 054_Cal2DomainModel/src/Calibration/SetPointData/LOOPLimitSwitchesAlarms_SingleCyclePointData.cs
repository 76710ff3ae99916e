/*
 * Holds the readings for one set point of a single-cycle check: a set value, a reset value, their
 * absolute difference and a set-point error, each kept both as a number and as text. Every numeric
 * setter stores through the base SetPropertyValue helper. When the new number is not NaN, it then
 * rewrites the matching text with value.ToString(); a NaN leaves the old text in place. SetValue
 * and ResetValue each recompute SetResetDiffValue once both are non-NaN, so they may be set in
 * either order. Four flags track the ascending and descending collection passes, and ValidData
 * only asks that both readings exist.
 */
using System;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class LOOPLimitSwitchesAlarms_SingleCyclePointData : SetPointDataBase
    {
        /// <summary>
        /// NaN marks a number as not set yet: ValidData fails and no difference is worked out until
        /// both readings replace it. The text fields start empty.
        /// </summary>
        private double _SetValue = double.NaN;
        private string _SetValueStr = string.Empty;
        private double _ResetValue = double.NaN;
        private string _ResetValueStr = string.Empty;
        private double _SetResetDiffValue = double.NaN;
        private string _SetResetDiffValueStr = string.Empty;
        private double _SetPointError = double.NaN;
        private string _SetPointErrorStr = string.Empty;

        /// <summary>
        /// Setting a Collecting flag to true also sets the matching Collected flag. No setter in
        /// this class turns a Collected flag back to false.
        /// </summary>
        private bool _IsAscCollecting = false;
        private bool _IsAscCollected = false;
        private bool _IsDescCollecting = false;
        private bool _IsDescCollected = false;

        /// <summary>
        /// Hands the test data and calibration point to the base. The parameterless constructor
        /// below skips them and keeps only the field initial values.
        /// </summary>
        public LOOPLimitSwitchesAlarms_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {

        }

        public LOOPLimitSwitchesAlarms_SingleCyclePointData()
        { }

        public double SetValue
        {
            get { return _SetValue; }
            set 
            { 
                // The number is stored before the difference check below, so that check reads the
                // new _SetValue.
                base.SetPropertyValue(ref _SetValue, value, "SetValue");
                // A NaN does not clear SetValueStr: setting 10.5 and then NaN leaves the text
                // written for 10.5.
                if (!Double.IsNaN(value))
                {
                    base.SetPropertyValue(ref _SetValueStr, value.ToString(), "SetValueStr");
                }
                // The difference is only worked out once both readings exist. Here it is the
                // absolute value, e.g. set 10.5 and reset 9.8 give 0.7. Writing through the property
                // also refreshes SetResetDiffValueStr.
                if (!Double.IsNaN(_SetValue) && !Double.IsNaN(ResetValue))
                { SetResetDiffValue = Math.Abs(_SetValue - ResetValue); }
            }
        }

        public string SetValueStr
        {
            get { return _SetValueStr; }
            set { base.SetPropertyValue(ref _SetValueStr, value, "SetValueStr"); }
        }

        public double ResetValue
        {
            get { return _ResetValue; }
            set
            {
                // Works the same way as SetValue: store, refresh the text unless NaN, then
                // recompute the difference if SetValue is also present.
                base.SetPropertyValue(ref _ResetValue, value, "ResetValue"); 
                if (!Double.IsNaN(value))
                {
                    base.SetPropertyValue(ref _ResetValueStr, value.ToString(), "ResetValueStr");
                }
                if (!Double.IsNaN(_SetValue) && !Double.IsNaN(ResetValue))
                {
                    // This path also takes the absolute value, so set 10.5 and reset 9.8 give 0.7,
                    // and set 9.8 and reset 10.5 give 0.7 as well, matching the SetValue setter.
                    SetResetDiffValue = Math.Abs(_SetValue - ResetValue);
                }
            }
        }

        public string ResetValueStr
        {
            get { return _ResetValueStr; }
            set { base.SetPropertyValue(ref _ResetValueStr, value, "ResetValueStr"); }
        }

        public double SetResetDiffValue
        {
            get { return _SetResetDiffValue; }
            set
            {
                base.SetPropertyValue(ref _SetResetDiffValue, value, "SetResetDiffValue");
                // The text follows only non-NaN differences. A NaN keeps the previous text.
                if (!Double.IsNaN(_SetResetDiffValue))
                {
                    base.SetPropertyValue(ref _SetResetDiffValueStr, _SetResetDiffValue.ToString(),
                                          "SetResetDiffValueStr");
                }
            }
        }

        public string SetResetDiffValueStr
        {
            get { return _SetResetDiffValueStr; }
            set { base.SetPropertyValue(ref _SetResetDiffValueStr, value, "SetResetDiffValueStr"); }
        }

        /// <summary>
        /// No code in this class computes SetPointError. It is only stored, and its text follows
        /// non-NaN values as the readings' text does.
        /// </summary>
        public double SetPointError
        {
            get { return _SetPointError; }
            set 
            { 
                base.SetPropertyValue(ref _SetPointError, value, "SetPointError");

                if (!double.IsNaN(value))
                {
                    base.SetPropertyValue(ref _SetPointErrorStr, value.ToString(), "SetPointErrorStr");
                }
            }
        }

        public string SetPointErrorStr
        {
            get { return _SetPointErrorStr; }
            set { base.SetPropertyValue(ref _SetPointErrorStr, value, "SetPointErrorStr"); }
        }

        public bool IsAscCollecting
        {
            get { return _IsAscCollecting; }
            set
            {
                base.SetPropertyValue(ref _IsAscCollecting, value, "IsAscCollecting");

                // Only true is passed on. Setting false leaves IsAscCollected as it was.
                if (value)
                {
                    IsAscCollected = true;
                }
            }
        }

        public bool IsAscCollected
        {
            get { return _IsAscCollected; }
            set
            {
                base.SetPropertyValue(ref _IsAscCollected, value, "IsAscCollected");
            }
        }

        public bool IsDescCollecting
        {
            get { return _IsDescCollecting; }
            set
            {
                base.SetPropertyValue(ref _IsDescCollecting, value, "IsDescCollecting");

                // Same rule for the descending pass: true marks it collected and false changes
                // nothing else.
                if (value)
                {
                    IsDescCollected = true;
                }
            }
        }

        public bool IsDescCollected
        {
            get { return _IsDescCollected; }
            set
            {
                base.SetPropertyValue(ref _IsDescCollected, value, "IsDescCollected");
            }
        }

        /// <summary>
        /// Checks only SetValue and ResetValue. SetPointError and the flags are ignored, so
        /// SetValue 10.5 with ResetValue still NaN gives false.
        /// </summary>
        public override bool ValidData()
        {
            if (Double.IsNaN(SetValue) || Double.IsNaN(ResetValue))
                return false;
            else
                return true;
        }
    }
}
