/*
 * Holds one reading of a calibration box: target and current temperature, a stable flag, a control
 * mode, a time limit, a fluctuation limit and the actual fluctuation. Each numeric value is paired
 * with display strings. Setting a value property stores the raw field and then fills the matching
 * string properties through SetPropertyValue. A null temperature or a NaN number gives empty
 * strings. Numbers become text through DecimalDigitsRound.Round with NUMBER_DIGITS, and the time
 * limit through TimeSpanFormat.
 */
using System;
using Cal2.Util;
using Cal2.MetrologyBase.Temperatures;
namespace Cal2.MetrologyBase.MeasureValue
{
	/// <summary>
	/// The explicit values 0 to 3 fix each member's integer. UnKnown is the mode that Empty
	/// assigns.
	/// </summary>
	public enum AneroidBarometerCalibrationBoxControlMode
	{
		Constant = 0,
		Programming = 1,
		Manual = 2,
		UnKnown = 3,
	}

	[Serializable]
	public class AneroidBarometerCalibrationBoxMeasureValue : MeasureValueBase
	{
		/// <summary>
		/// The backslashes make the colons literal in a custom TimeSpan format, so 1 hour 5 minutes
		/// 3 seconds shows as "01:05:03". A changed format only affects later LimitTimeCapacity
		/// assignments.
		/// </summary>
		public string TimeSpanFormat = "hh\\:mm\\:ss";

		/// <summary>
		/// Digit count passed to DecimalDigitsRound.Round for every numeric display string in this
		/// class.
		/// </summary>
		public const int NUMBER_DIGITS = 1;
		private Temperature _TargetTemperature;
		private string _TargetTemperatureString;
		private string _TargetTemperatureUnitString;
		private Temperature _CurrentTemperature;
		private string _CurrentTemperatureString;
		private string _CurrentTemperatureUnitString;

		private bool _StableState;
		private AneroidBarometerCalibrationBoxControlMode _ControlMode;

		private System.TimeSpan _LimitTimeCapacity;
		private string _LimitTimeCapacityString;
		private double _LimitFluctuateValue;
		private string _LimitFluctuateValueString;

		private double _ActualFluctuateValue;
		private string _ActualFluctuateValueString;

		/// <summary>
		/// Returns a new instance on each read. The temperatures go through their setters, which
		/// fill their strings. The limit and fluctuation fields keep their default values, and
		/// their strings stay null because no setter ran for them.
		/// </summary>
		public static AneroidBarometerCalibrationBoxMeasureValue Empty
		{
			get
			{
				AneroidBarometerCalibrationBoxMeasureValue instance = new AneroidBarometerCalibrationBoxMeasureValue()
				{
					TargetTemperature = Temperature.Empty,
					CurrentTemperature = Temperature.Empty,
					StableState = false,
					ControlMode = AneroidBarometerCalibrationBoxControlMode.UnKnown,
				};
				return instance;
			}
		}

		public Temperature TargetTemperature
		{
			get { return _TargetTemperature; }
			set
			{
				_TargetTemperature = value;
				// Null and a NaN Value are treated alike and blank both strings. The raw field is
				// stored first in either case.
				if (_TargetTemperature == null || double.IsNaN(_TargetTemperature.Value))
				{
					TargetTemperatureString = string.Empty;
					TargetTemperatureUnitString = string.Empty;
				}
				else
				{
					TargetTemperatureString = DoubleValueToStringValue(_TargetTemperature.Value, NUMBER_DIGITS);
					TargetTemperatureUnitString = _TargetTemperature.Unit.ToString();
				}
			}
		}

		public string TargetTemperatureString
		{
			get { return _TargetTemperatureString; }
			set { SetPropertyValue(ref _TargetTemperatureString, value, () => this.TargetTemperatureString); }
		}

		public string TargetTemperatureUnitString
		{
			get { return _TargetTemperatureUnitString; }
			set { SetPropertyValue(ref _TargetTemperatureUnitString, value, () => this.TargetTemperatureUnitString); }
		}

		public Temperature CurrentTemperature
		{
			get { return _CurrentTemperature; }
			set
			{
				_CurrentTemperature = value;
				// Same rule as TargetTemperature: a null or NaN temperature blanks both the value
				// string and the unit string.
				if (_CurrentTemperature == null || double.IsNaN(_CurrentTemperature.Value))
				{
					CurrentTemperatureString = string.Empty;
					CurrentTemperatureUnitString = string.Empty;
				}
				else
				{
					CurrentTemperatureString = DoubleValueToStringValue(_CurrentTemperature.Value, NUMBER_DIGITS);
					CurrentTemperatureUnitString = _CurrentTemperature.Unit.ToString();
				}
			}
		}

		public string CurrentTemperatureString
		{
			get { return _CurrentTemperatureString; }
			set { SetPropertyValue(ref _CurrentTemperatureString, value, () => this.CurrentTemperatureString); }
		}

		public string CurrentTemperatureUnitString
		{
			get { return _CurrentTemperatureUnitString; }
			set { SetPropertyValue(ref _CurrentTemperatureUnitString, value, () => this.CurrentTemperatureUnitString); }
		}

		public bool StableState
		{
			get { return _StableState; }
			set { SetPropertyValue(ref _StableState, value, () => this.StableState); }
		}

		public AneroidBarometerCalibrationBoxControlMode ControlMode
		{
			get { return _ControlMode; }
			// Unlike the other properties, this setter writes the field directly and does not go
			// through SetPropertyValue.
			set { _ControlMode = value; }
		}

		public System.TimeSpan LimitTimeCapacity
		{
			get { return _LimitTimeCapacity; }
			set
			{
                // The display string is refreshed only when SetPropertyValue returns true.
                if (SetPropertyValue(ref _LimitTimeCapacity, value, () => this.LimitTimeCapacity))
					LimitTimeCapacityString = _LimitTimeCapacity.ToString(TimeSpanFormat);
			}
		}

		public string LimitTimeCapacityString
		{
			get { return _LimitTimeCapacityString; }
			set { SetPropertyValue(ref _LimitTimeCapacityString, value, () => this.LimitTimeCapacityString); }
		}

		public double LimitFluctuateValue
		{
			get { return _LimitFluctuateValue; }
			set
			{
                // The string is refreshed only when SetPropertyValue returns true. A NaN limit
                // becomes an empty string through DoubleValueToStringValue.
                if (SetPropertyValue(ref _LimitFluctuateValue, value, () => this.LimitFluctuateValue))
					LimitFluctuateValueString = DoubleValueToStringValue(_LimitFluctuateValue, NUMBER_DIGITS);
			}
		}

		public string LimitFluctuateValueString
		{
			get { return _LimitFluctuateValueString; }
			set { SetPropertyValue(ref _LimitFluctuateValueString, value, () => this.LimitFluctuateValueString); }
		}

		public double ActualFluctuateValue
		{
			get { return _ActualFluctuateValue; }
			set
			{
                // Same rule as LimitFluctuateValue: the string is refreshed only when
                // SetPropertyValue returns true, and NaN gives an empty string.
                if (SetPropertyValue(ref _ActualFluctuateValue, value, () => this.ActualFluctuateValue))
					ActualFluctuateValueString = DoubleValueToStringValue(_ActualFluctuateValue, NUMBER_DIGITS);
			}
		}

		public string ActualFluctuateValueString
		{
			get { return _ActualFluctuateValueString; }
			set { SetPropertyValue(ref _ActualFluctuateValueString, value, () => this.ActualFluctuateValueString); }
		}


		/// <summary>
		/// NaN becomes an empty string rather than "NaN". Every other value, infinities included,
		/// is passed to DecimalDigitsRound.Round.
		/// </summary>
		private string DoubleValueToStringValue(double doubleValue, int digits)
		{
			string result = string.Empty;
			if (double.IsNaN(doubleValue))
				result = string.Empty;
			else
				result = DecimalDigitsRound.Round(doubleValue, digits);
			return result;
		}
	}
}
