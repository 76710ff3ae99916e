/*
 * Combines an ascending and a descending aneroid barometer reading at one set point into a single
 * round-trip result. Calculate first has each direction calculate itself, then averages their
 * reference, temperature, DUT and barometric error values and stores the negated average error as
 * the correction. Every numeric setter also writes a formatted string through TestData, so
 * TestData must be set before any numeric property is assigned. For set points that are multiples
 * of 10, the Previous chain is walked back to the nearest earlier multiple-of-10 point, and the
 * change in average error is recorded.
 */
using System;
using System.Linq;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.SetPointData {
  [Serializable]
  public class RoundTripAneroidBarometerSetPointData : SetPointDataBase {
    private string _BarometricErrorCorrectionString;
    public RoundTripAneroidBarometerSetPointData() { }
    /// <summary>
    /// Neither direction is checked for null here; ValidData reports false if either is missing,
    /// while Calculate and ClearTestData call into both directly.
    /// </summary>
    public RoundTripAneroidBarometerSetPointData(TestDataBase testData, AneroidBarometerSetPointData ascData, AneroidBarometerSetPointData descData) {
      TestData = testData;
      AscSetPointData = ascData;
      DescSetPointData = descData;
    }
    public new TestDataBase TestData {
      get { return base.TestData; }
      set { base.TestData = value; }
    }
    private AneroidBarometerSetPointData _AscSetPointData = null;
    public AneroidBarometerSetPointData AscSetPointData {
      get { return _AscSetPointData; }
      private set { SetPropertyValue(ref _AscSetPointData, value, () => AscSetPointData); }
    }
    private AneroidBarometerSetPointData _DescSetPointData = null;
    public AneroidBarometerSetPointData DescSetPointData {
      get { return _DescSetPointData; }
      private set { SetPropertyValue(ref _DescSetPointData, value, () => DescSetPointData); }
    }
    private double _AverageBarometricError = double.NaN;
    public double AverageBarometricError {
      get { return _AverageBarometricError; }
      set {
        // The formatted string is written before the value is stored, using the unit-under-test
        // digit count; with TestData null this dereference throws before anything changes.
        AverageBarometricErrorString = TestData.DoubleValueToStringValue(value, TestData.UUTDecimalDigits);
        SetPropertyValue(ref _AverageBarometricError, value, () => AverageBarometricError);
      }
    }
    private string _AverageBarometricErrorString = string.Empty;
    public string AverageBarometricErrorString {
      get { return _AverageBarometricErrorString; }
      private set { SetPropertyValue(ref _AverageBarometricErrorString, value, () => AverageBarometricErrorString); }
    }
    private double _BarometricErrorCorrection = double.NaN;
    public double BarometricErrorCorrection {
      get { return _BarometricErrorCorrection; }
      set {
        BarometricErrorCorrectionString = TestData.DoubleValueToStringValue(value, TestData.UUTDecimalDigits);
        SetPropertyValue(ref _BarometricErrorCorrection, value, () => BarometricErrorCorrection);
      }
    }
    public string BarometricErrorCorrectionString {
      get { return _BarometricErrorCorrectionString; }
      set { SetPropertyValue(ref _BarometricErrorCorrectionString, value, () => BarometricErrorCorrectionString); }
    }

    private double _MiddleZeroBasedError = double.NaN;
    public double MiddleZeroBasedError {
      get { return _MiddleZeroBasedError; }
      set {
        MiddleZeroBasedErrorString = TestData.DoubleValueToStringValue(value, TestData.UUTDecimalDigits);
        SetPropertyValue(ref _MiddleZeroBasedError, value, () => MiddleZeroBasedError);
      }
    }
    private string _MiddleZeroBasedErrorString = string.Empty;
    public string MiddleZeroBasedErrorString {
      get { return _MiddleZeroBasedErrorString; }
      set { SetPropertyValue(ref _MiddleZeroBasedErrorString, value, () => MiddleZeroBasedErrorString); }
    }

    /// <summary>
    /// Links to an earlier round-trip point, forming a chain that Calculate walks backwards;
    /// ClearTestData unlinks it.
    /// </summary>
    private RoundTripAneroidBarometerSetPointData _Previous = null;
    public RoundTripAneroidBarometerSetPointData Previous {
      get { return _Previous; }
      set { SetPropertyValue(ref _Previous, value, () => Previous); }
    }

    private double _AverageBarometricErrorPreviousDifference = double.NaN;
    public double AverageBarometricErrorPreviousDifference {
      get { return _AverageBarometricErrorPreviousDifference; }
      set {
        AverageBarometricErrorPreviousDifferenceString = TestData.DoubleValueToStringValue(value, TestData.UUTDecimalDigits);
        SetPropertyValue(ref _AverageBarometricErrorPreviousDifference, value, () => AverageBarometricErrorPreviousDifference);
      }
    }
    private string _AverageBarometricErrorPreviousDifferenceString = string.Empty;
    public string AverageBarometricErrorPreviousDifferenceString {
      get { return _AverageBarometricErrorPreviousDifferenceString; }
      private set { SetPropertyValue(ref _AverageBarometricErrorPreviousDifferenceString, value, () => AverageBarometricErrorPreviousDifferenceString); }
    }
    private double _AverageRefValue = double.NaN;
    public double AverageRefValue {
      get { return _AverageRefValue; }
      set {
        // Reference values use ReferenceDecimalDigits rather than UUTDecimalDigits, and the
        // property name is passed as a string instead of an expression.
        AverageRefValueString = TestData.DoubleValueToStringValue(value, TestData.ReferenceDecimalDigits);
        SetPropertyValue(ref _AverageRefValue, value, "AverageRefValue");
      }
    }
    private string _AverageRefValueString;
    public string AverageRefValueString {
      get { return _AverageRefValueString; }
      set { SetPropertyValue(ref _AverageRefValueString, value, "AverageRefValueString"); }
    }
    /// <summary>
    /// Unlike the error fields, this and the temperature backing field start at 0 rather than NaN
    /// until Calculate or ClearTestData assigns them.
    /// </summary>
    private double _AverageDUTValue;
    public double AverageDUTValue {
      get { return _AverageDUTValue; }
      set {
        AverageDUTValueString = TestData.DoubleValueToStringValue(value, TestData.UUTDecimalDigits);
        SetPropertyValue(ref _AverageDUTValue, value, () => AverageDUTValue);
      }
    }
    private string _AverageDUTValueString;
    public string AverageDUTValueString {
      get { return _AverageDUTValueString; }
      set { SetPropertyValue(ref _AverageDUTValueString, value, () => AverageDUTValueString); }
    }
    private double _AverageTemperatureValue;
    public double AverageTemperatureValue {
      get { return _AverageTemperatureValue; }
      set {
        // Temperature is always formatted to one decimal place, whatever the digit settings on
        // TestData.
        AverageTemperatureValueString = TestData.DoubleValueToStringValue(value, 1);
        SetPropertyValue(ref _AverageTemperatureValue, value, () => AverageTemperatureValue);
      }
    }
    private string _AverageTemperatureValueString;
    public string AverageTemperatureValueString {
      get { return _AverageTemperatureValueString; }
      set { SetPropertyValue(ref _AverageTemperatureValueString, value, () => AverageTemperatureValueString); }
    }
    #region // Method //
    public override bool Calculate() {
      // Short-circuits: if the ascending side fails, the descending side is not calculated, and
      // all averages keep their earlier values.
      if (!AscSetPointData.Calculate() || !DescSetPointData.Calculate()) return false;
      AverageRefValue = (AscSetPointData.RefValue + DescSetPointData.RefValue) / 2d;
      AverageTemperatureValue = (AscSetPointData.TemperatureValue + DescSetPointData.TemperatureValue) / 2d;
      AverageDUTValue = (AscSetPointData.DUTValue + DescSetPointData.DUTValue) / 2d;
      // Averaging two values equals their half-sum; for example, errors 0.4 and 0.2 give 0.3 and a
      // correction of -0.3. A NaN on either side makes both NaN.
      AverageBarometricError = new double[] { AscSetPointData.BarometricError, DescSetPointData.BarometricError }.Average();
      BarometricErrorCorrection = -AverageBarometricError;
      // Only set points that are exact multiples of 10, such as 1000, get a comparison with an
      // earlier point; 995 or 1000.5 do not.
      if (SetPoint % 10d == 0d) {
        var savedDataByNearPoint = Previous;
        // Stops at the first earlier point whose set point is a multiple of 10, or at null if none
        // exists. From 1010 with Previous 1005 and then 1000, it stops at 1000.
        for (; savedDataByNearPoint != null; savedDataByNearPoint = savedDataByNearPoint.Previous) {
          if (savedDataByNearPoint.SetPoint % 10d != 0d) continue;
          break;
        }
        // Difference is earlier minus current: 0.5 at 1000 and 0.3 at 1010 give 0.2. With no
        // match, the previous difference is left unchanged.
        if (savedDataByNearPoint != null) AverageBarometricErrorPreviousDifference = savedDataByNearPoint.AverageBarometricError - AverageBarometricError;
      }
      return true;
    }
    public override bool ValidData() {
      // Reset first so every early false return leaves IsValidData false.
      IsValidData = false;
      if (AscSetPointData == null || DescSetPointData == null) return false;
      if (!AscSetPointData.ValidData() || !DescSetPointData.ValidData()) return false;
      IsValidData = true;
      return true;
    }
    public override void ClearTestData() {
      // Both directions must be non-null here, or this throws.
      AscSetPointData.ClearTestData();
      DescSetPointData.ClearTestData();
      // Setting NaN through the setters also writes the NaN text into the strings; the next two
      // lines then overwrite that text with empty strings, so this order must be kept.
      AverageBarometricError = BarometricErrorCorrection = AverageBarometricErrorPreviousDifference = double.NaN;
      AverageRefValue = AverageTemperatureValue = AverageDUTValue = double.NaN;
      AverageBarometricErrorString = BarometricErrorCorrectionString = AverageBarometricErrorPreviousDifferenceString = string.Empty;
      AverageRefValueString = AverageTemperatureValueString = AverageDUTValueString = string.Empty;
      // Clearing Previous means the chain must be relinked before the next Calculate can compute a
      // difference; Passed becomes null rather than false.
      Previous = null;
      Passed = null;
    }
    #endregion
  }
}
