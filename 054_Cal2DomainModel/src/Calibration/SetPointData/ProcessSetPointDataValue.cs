/*
 * Wraps one numeric reading for binding and keeps Value and a rounded BindingString in step.
 * Setting Value re-renders the string with the current DecimalDigits, and changing DecimalDigits
 * re-renders it from the current Value. The two static helpers reset a whole collection of
 * readings to NaN or zero through the same setter, so the strings follow.
 */
using System;
using System.Collections.ObjectModel;
using Cal2.Util;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class ProcessSetPointDataValue : SimpleViewModel
    {
        /// <summary>
        /// Starts as NaN, the same value ClearSetPointDataValue restores. BindingString stays null
        /// until Value is set or DecimalDigits changes.
        /// </summary>
        private double _Value = double.NaN;
        public double Value
        {
            get {return _Value;}
            set
            {
                // The string is updated before the number is stored and change-notified.
                BindingString = DecimalDigitsRound.Round(value, DecimalDigits);
                SetPropertyValue(ref _Value, value, () => Value);
            }
        }

        private string _BindingString;
        public string BindingString
        {
            get { return _BindingString; }
            set { SetPropertyValue(ref _BindingString, value, () => BindingString); }
        }

        private int _DecimalDigits = 4;
        public int DecimalDigits
        {
            get { return _DecimalDigits; }
            set 
            {
                // Re-renders only when SetPropertyValue reports a change, so assigning the same
                // digit count leaves BindingString as it is.
                if (SetPropertyValue(ref _DecimalDigits, value, () => DecimalDigits))
                {
                    BindingString = DecimalDigitsRound.Round(Value, _DecimalDigits);
                }
            }
        }

        /// <summary>
        /// Collecting and edit state are excluded from binary serialization, so a deserialized
        /// reading has both set to false.
        /// </summary>
        [NonSerialized]
        private bool _IsCollecting = false;
        public bool IsCollecting
        {
            get { return _IsCollecting; }
            set { SetPropertyValue(ref _IsCollecting, value, () => IsCollecting); }
        }

        [NonSerialized]
        private bool _IsEditEnable = false;
        public bool IsEditEnable
        {
            get { return _IsEditEnable; }
            set { SetPropertyValue(ref _IsEditEnable, value, () => IsEditEnable); }
        }

        public ProcessSetPointDataValue()
        {
        }

        public ProcessSetPointDataValue(double value)
        {
            // Field initializers have already run at this point, so the initial value is rendered
            // with the default of 4 digits.
            Value = value;
        }

        public static void ClearSetPointDataValue(ObservableCollection<ProcessSetPointDataValue> spDataValues)
        {
            // A null or empty collection is ignored.
            if (spDataValues != null && spDataValues.Count > 0)
            {
                foreach (ProcessSetPointDataValue value in spDataValues)
                {
                    value.Value = double.NaN;
                }
            }
        }

        public static void SetZeroSetPointDataValue(ObservableCollection<ProcessSetPointDataValue> spDataValues)
        {
            if (spDataValues != null && spDataValues.Count > 0)
            {
                foreach (ProcessSetPointDataValue value in spDataValues)
                {
                    value.Value = 0;
                }
            }
        }
    }
}
