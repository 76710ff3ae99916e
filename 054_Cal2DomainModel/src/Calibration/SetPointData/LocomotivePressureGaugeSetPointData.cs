/*
 * Holds one set point's readings for a calibration test as paired numeric and text properties: a
 * reference value, two device readings (not tapped and tapped), two tolerances, reading errors and
 * a tapped change. The constructor hands the test data and calibration point to SetPointDataBase,
 * and the class adds no logic of its own. Each setter passes the backing field by reference, the
 * new value and the property's name to the base class's SetPropertyValue. Numeric values and their
 * strings are separate fields, so setting one does not update the other.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Common;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
	/// <summary>
	/// Instances can be serialized through the runtime's field-based serialization, so any field
	/// added here must also be of a serializable type or serializing an instance fails.
	/// </summary>
	[Serializable]
	public class LocomotivePressureGaugeSetPointData : SetPointDataBase
	{
		#region " Constructor "

		/// <summary>
		/// Does no work of its own: both arguments go straight to the base constructor, and every
		/// property starts at its field initializer.
		/// </summary>
		public LocomotivePressureGaugeSetPointData(Cal2.DomainModel.Calibration.TestData.TestDataBase testData, Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo calPoint)
			: base(testData, calPoint)
		{
		}

		#endregion

		#region " Properties "

		#region " ReferenceValue "

		/// <summary>
		/// Starts at 0.0, so a point whose reference was never set reads as zero rather than as
		/// missing.
		/// </summary>
		private double _RefValue = 0.0;

		/// <summary>
		/// 標準値
		/// </summary>
		public double RefValue
		{
			get { return this._RefValue; }
			// The name literal must match the property name exactly, since the base receives only
			// this string; renaming the property without it passes the old name.
			set { base.SetPropertyValue(ref this._RefValue, value, "RefValue"); }
		}

		/// <summary>
		/// Stays null until assigned; it is not derived from RefValue.
		/// </summary>
		private string _RefValueString;

		public string RefValueString
		{
			get { return this._RefValueString; }
			set { base.SetPropertyValue(ref this._RefValueString, value, "RefValueString"); }
		}

		#endregion

		#region " NotTappedUUTValue "

		/// <summary>
		/// NaN marks a reading not yet taken, and any comparison with NaN is false, so callers must
		/// test with double.IsNaN rather than ==.
		/// </summary>
		private double _NotTappedUUTValue = double.NaN;

		public double NotTappedUUTValue
		{
			get { return this._NotTappedUUTValue; }
			set { base.SetPropertyValue(ref this._NotTappedUUTValue, value, "NotTappedUUTValue"); }
		}

		#endregion

		#region " TappedUUTValue "

		/// <summary>
		/// Starts as NaN like the not tapped reading, so the two can be told apart from a genuine
		/// zero reading.
		/// </summary>
		private double _TappedUUTValue = double.NaN;

		public double TappedUUTValue
		{
			get { return this._TappedUUTValue; }
			set { base.SetPropertyValue(ref this._TappedUUTValue, value, "TappedUUTValue"); }
		}

		#endregion

		#region " NotTappedUUT Strings "

		/// <summary>
		/// Text form of the not tapped reading, null until set and independent of the numeric
		/// field.
		/// </summary>
		private string _NotTappedUUTValueString;

		public string NotTappedUUTValueString
		{
			get { return this._NotTappedUUTValueString; }
			set { base.SetPropertyValue(ref this._NotTappedUUTValueString, value, "NotTappedUUTValueString"); }
		}
		#endregion

		#region " Tapped UUT Strings "

		private string _TappedUUTValueString;

		public string TappedUUTValueString
		{
			get { return this._TappedUUTValueString; }
			set { base.SetPropertyValue(ref this._TappedUUTValueString, value, "TappedUUTValueString"); }
		}
		#endregion

		#region " ToleranceOfReading "

		/// <summary>
		/// Unlike the readings, both tolerances start at 0.0, not NaN.
		/// </summary>
		private double _ToleranceOfReading = 0.0;

		public double ToleranceOfReading
		{
			get { return this._ToleranceOfReading; }
			set { base.SetPropertyValue(ref this._ToleranceOfReading, value, "ToleranceOfReading"); }
		}

		private string _ToleranceOfReadingString;

		public string ToleranceOfReadingString
		{
			get { return this._ToleranceOfReadingString; }
			set { base.SetPropertyValue(ref this._ToleranceOfReadingString, value, "ToleranceOfReadingString"); }
		}

		#endregion

		#region " ToleranceOfTappedChanges "

		/// <summary>
		/// Kept apart from ToleranceOfReading, so a check on the tapped change can use its own
		/// limit.
		/// </summary>
		private double _ToleranceOfTappedChanges = 0.0;

		public double ToleranceOfTappedChanges
		{
			get { return this._ToleranceOfTappedChanges; }
			set { base.SetPropertyValue(ref this._ToleranceOfTappedChanges, value, "ToleranceOfTappedChanges"); }
		}

		private string _ToleranceOfTappedChangesString;

		public string ToleranceOfTappedChangesString
		{
			get { return this._ToleranceOfTappedChangesString; }
			set { base.SetPropertyValue(ref this._ToleranceOfTappedChangesString, value, "ToleranceOfTappedChangesString"); }
		}

		#endregion

		#region " ReadingError "

		/// <summary>
		/// Set separately from the not tapped and tapped errors that follow; no code here links the
		/// three values.
		/// </summary>
		private double _ReadingError = 0.0;

		public double ReadingError
		{
			get { return this._ReadingError; }
			set { base.SetPropertyValue(ref this._ReadingError, value, "ReadingError"); }
		}

		#endregion

		#region " NotTappedReadingError "

		/// <summary>
		/// Starts at 0.0, so an unset error cannot be told apart from a zero error.
		/// </summary>
		private double _NotTappedReadingError = 0.0;

		public double NotTappedReadingError
		{
			get { return this._NotTappedReadingError; }
			set { base.SetPropertyValue(ref this._NotTappedReadingError, value, "NotTappedReadingError"); }
		}

		#endregion

		#region " TappedReadingError "

		/// <summary>
		/// Same 0.0 default as the other error fields.
		/// </summary>
		private double _TappedReadingError = 0.0;

		public double TappedReadingError
		{
			get { return this._TappedReadingError; }
			set { base.SetPropertyValue(ref this._TappedReadingError, value, "TappedReadingError"); }
		}

		#endregion

		#region " ReadingErrorString "

		private string _ReadingErrorString;

		public string ReadingErrorString
		{
			get { return this._ReadingErrorString; }
			set { base.SetPropertyValue(ref this._ReadingErrorString, value, "ReadingErrorString"); }
		}

		#endregion

		#region " ReadingErrorPercentString "

		/// <summary>
		/// A second text form of the reading error, held beside ReadingErrorString; both stay null
		/// until assigned.
		/// </summary>
		private string _ReadingErrorPercentString;

		public string ReadingErrorPercentString
		{
			get { return this._ReadingErrorPercentString; }
			set { base.SetPropertyValue(ref this._ReadingErrorPercentString, value, "ReadingErrorPercentString"); }
		}

		#endregion

		#region " NotTappedReadingErrorString "

		private string _NotTappedReadingErrorString;

		public string NotTappedReadingErrorString
		{
			get { return this._NotTappedReadingErrorString; }
			set { base.SetPropertyValue(ref this._NotTappedReadingErrorString, value, "NotTappedReadingErrorString"); }
		}

		#endregion

		#region " TappedReadingErrorString "

		private string _TappedReadingErrorString;

		public string TappedReadingErrorString
		{
			get { return this._TappedReadingErrorString; }
			set { base.SetPropertyValue(ref this._TappedReadingErrorString, value, "TappedReadingErrorString"); }
		}

		#endregion

		#region " TappedChanges "

		/// <summary>
		/// Starts at 0.0; nothing here computes it from the two readings, so it must be assigned
		/// explicitly.
		/// </summary>
		private double _TappedChanges = 0.0;

		public double TappedChanges
		{
			get { return this._TappedChanges; }
			set { base.SetPropertyValue(ref this._TappedChanges, value, "TappedChanges"); }
		}

		#endregion

		#region " TappedChangesString "

		/// <summary>
		/// Text form of TappedChanges, null until assigned.
		/// </summary>
		private string _TappedChangesString;

		public string TappedChangesString
		{
			get { return this._TappedChangesString; }
			set { base.SetPropertyValue(ref this._TappedChangesString, value, "TappedChangesString"); }
		}

		#endregion

		#endregion
	}
}
