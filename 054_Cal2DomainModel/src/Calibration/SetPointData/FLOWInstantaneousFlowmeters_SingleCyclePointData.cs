/*
 * Keeps one calibration point's ascending and descending readings for an instantaneous flowmeter
 * and derives its errors as values are entered. References pass through PressureToEMF on the
 * unit's info, which must implement ISingalConverterLikeTransmitter, to give an expected signal.
 * Each pass error is the unit reading minus that signal. Every error change reselects ReadingError
 * as the larger-magnitude pass error, and hysteresis is the absolute gap between the two pass
 * errors. All derived text is rounded to UUTDecimalDigits of TestData, which therefore has to be
 * set before any computing setter runs.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using System;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class FLOWInstantaneousFlowmeters_SingleCyclePointData : SetPointDataBase
    {
        double _AscRefValue = 0;
        double _DescRefValue = 0;
        double _AscRefEMFValue = 0;
        double _DescRefEMFValue = 0;
        double _ReadingError = 0;
        /// <summary>
        /// Starts as null rather than empty, and stays null until a non-NaN ReadingError or a
        /// direct assignment fills it.
        /// </summary>
        string _ReadingErrorStr = null;
        /// <summary>
        /// Hands the calibration point to the base and assigns TestData, which supplies UUTInfo and
        /// the rounding digits.
        /// </summary>
        public FLOWInstantaneousFlowmeters_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            TestData = testData;
        }

        /// <summary>
        /// Only TestData is assigned; the base is built with its parameterless constructor.
        /// </summary>
        public FLOWInstantaneousFlowmeters_SingleCyclePointData(TestDataBase testData)
        {
            TestData = testData;
        }

        /// <summary>
        /// TestData stays unassigned here and must be set before the computing setters or the
        /// rounding text setters are used.
        /// </summary>
        public FLOWInstantaneousFlowmeters_SingleCyclePointData()
        {

        }

        string _AscRefValueStr = string.Empty;
        /// <summary>
        /// Stores the reference and its PressureToEMF signal, then sets AscReadingError once
        /// AscUUTValue exists. For example, a signal of 4.00 against a reading of 3.98 gives -0.02.
        /// </summary>
        public double AscRefValue
        {
            get { return _AscRefValue; }
            set
            {
                SetPropertyValue(ref _AscRefValue, value, "AscRefValue");
                // A UUTInfo that does not implement the interface gives null here, and the next
                // call then throws NullReferenceException.
                ISingalConverterLikeTransmitter e = TestData.UUTInfo as ISingalConverterLikeTransmitter;
                // The field is set directly, so the AscRefEMFValue setter logic is skipped and
                // the errors are updated below.
                SetPropertyValue(ref _AscRefEMFValue, e.PressureToEMF(value), "AscRefEMFValue");
                if (!double.IsNaN(_AscUUTValue) && !double.IsNaN(_AscRefEMFValue))
                    AscReadingError = _AscUUTValue - _AscRefEMFValue;
                if (!double.IsNaN(DescReadingError) && !double.IsNaN(AscReadingError))
                    HysterisisError = System.Math.Abs(DescReadingError - AscReadingError);
            }
        }
        /// <summary>
        /// Keeps the entered text and derives only the signal text, rounded to UUTDecimalDigits;
        /// empty or unparsable text empties AscRefEMFValueStr. The numeric reference and the errors
        /// are left alone.
        /// </summary>
        public string AscRefValueStr
        {
            get { return _AscRefValueStr; }
            set
            {
                SetPropertyValue(ref _AscRefValueStr, value, "AscRefValueStr");
                ISingalConverterLikeTransmitter e = TestData.UUTInfo as ISingalConverterLikeTransmitter;

                double d;
                if (double.TryParse(value, out d))
                    AscRefEMFValueStr = Util.DecimalDigitsRound.Round(e.PressureToEMF(d), TestData.UUTDecimalDigits);
                else
                    AscRefEMFValueStr = string.Empty;
            }
        }
        string _DescRefValueStr = string.Empty;
        /// <summary>
        /// Descending version of AscRefValue: it stores the converted signal, then updates
        /// DescReadingError and hysteresis when the needed values are numbers.
        /// </summary>
        public double DescRefValue
        {
            get { return _DescRefValue; }
            set
            {
                SetPropertyValue(ref _DescRefValue, value, "DescRefValue");
                ISingalConverterLikeTransmitter e = TestData.UUTInfo as ISingalConverterLikeTransmitter;
                // This bypasses the DescRefEMFValue setter; the errors are updated below.
                SetPropertyValue(ref _DescRefEMFValue, e.PressureToEMF(value), "DescRefEMFValue");
                if (!double.IsNaN(_DescUUTValue) && !double.IsNaN(_DescRefEMFValue))
                    DescReadingError = _DescUUTValue - _DescRefEMFValue;
                if (!double.IsNaN(DescReadingError) && !double.IsNaN(AscReadingError))
                    HysterisisError = System.Math.Abs(DescReadingError - AscReadingError);
            }
        }
        /// <summary>
        /// Parses the descending text and writes the converted, rounded signal text, or empty text
        /// when parsing fails.
        /// </summary>
        public string DescRefValueStr
        {
            get { return _DescRefValueStr; }
            set
            {
                SetPropertyValue(ref _DescRefValueStr, value, "DescRefValueStr");
                ISingalConverterLikeTransmitter e = TestData.UUTInfo as ISingalConverterLikeTransmitter;

                double d;
                if (double.TryParse(value, out d))
                    DescRefEMFValueStr = Util.DecimalDigitsRound.Round(e.PressureToEMF(d), TestData.UUTDecimalDigits);
                else
                    DescRefEMFValueStr = string.Empty;
            }
        }
        string _AscRefEMFValueStr = string.Empty;
        /// <summary>
        /// Direct entry of the ascending expected signal, independent of AscRefValue. The error and
        /// hysteresis are recomputed only when their inputs are already numbers.
        /// </summary>
        public double AscRefEMFValue
        {
            get { return _AscRefEMFValue; }
            set
            {
                SetPropertyValue(ref _AscRefEMFValue, value, "AscRefEMFValue");
                if (double.IsNaN(_AscRefEMFValue))
                {
                    ISingalConverterLikeTransmitter e = TestData.UUTInfo as ISingalConverterLikeTransmitter;
                    AscRefEMFValueStr = Util.DecimalDigitsRound.Round(e.PressureToEMF(_AscRefEMFValue), TestData.UUTDecimalDigits);
                }
                if (!double.IsNaN(AscUUTValue) && !double.IsNaN(AscRefEMFValue))
                {
                    // The signed error goes through the AscReadingError setter, so ReadingError
                    // is refreshed as on the AscUUTValue path.
                    AscReadingError = AscUUTValue - AscRefEMFValue;
                    if (!double.IsNaN(DescReadingError))
                        HysterisisError = System.Math.Abs(DescReadingError - AscReadingError);
                }
            }
        }
        public string AscRefEMFValueStr
        {
            get { return _AscRefEMFValueStr; }
            set { SetPropertyValue(ref _AscRefEMFValueStr, value, "AscRefEMFValueStr"); }
        }
        string _DescRefEMFValueStr = string.Empty;
        /// <summary>
        /// Direct entry of the descending signal. NaN is written out as its plain ToString text,
        /// while a number updates DescReadingError if DescUUTValue is set.
        /// </summary>
        public double DescRefEMFValue
        {
            get { return _DescRefEMFValue; }
            set
            {
                SetPropertyValue(ref _DescRefEMFValue, value, "DescRefEMFValue");
                if (double.IsNaN(_DescRefEMFValue))
                {
                    DescRefEMFValueStr = _DescRefEMFValue.ToString();
                }
                if (!double.IsNaN(_DescRefEMFValue) && !double.IsNaN(_DescUUTValue))
                {
                    // The signed error, set through DescReadingError so ReadingError is updated,
                    // as on the DescUUTValue path.
                    DescReadingError = _DescUUTValue - _DescRefEMFValue;
                    if (!double.IsNaN(AscReadingError))
                        HysterisisError = System.Math.Abs(DescReadingError - AscReadingError);
                }
            }
        }
        public string DescRefEMFValueStr
        {
            get { return _DescRefEMFValueStr; }
            set { SetPropertyValue(ref _DescRefEMFValueStr, value, "DescRefEMFValueStr"); }
        }
        double _AscUUTValue = double.NaN;
        /// <summary>
        /// Recomputes AscReadingError from the new reading and the stored signal; a NaN reading
        /// leaves the previous error as it was.
        /// </summary>
        public double AscUUTValue
        {
            get { return _AscUUTValue; }
            set
            {
                SetPropertyValue(ref _AscUUTValue, value, "AscUUTValue");
                if (!double.IsNaN(_AscUUTValue) && !double.IsNaN(_AscRefEMFValue))
                {
                    AscReadingError = AscUUTValue - AscRefEMFValue;
                }
                // Runs whether or not the error was just updated, so hysteresis always reflects
                // the stored errors.
                if (!double.IsNaN(DescReadingError) && !double.IsNaN(AscReadingError))
                {
                    HysterisisError = System.Math.Abs(DescReadingError - AscReadingError);
                }
            }
        }
        string _AscUUTValueStr = string.Empty;
        /// <summary>
        /// Plain text storage; it is not parsed and triggers no recomputation.
        /// </summary>
        public string AscUUTValueStr
        {
            get { return _AscUUTValueStr; }
            set
            {
                SetPropertyValue(ref _AscUUTValueStr, value, "AscUUTValueStr");
            }
        }
        double _DescUUTValue = double.NaN;
        /// <summary>
        /// Descending counterpart of AscUUTValue, pairing the reading with _DescRefEMFValue.
        /// </summary>
        public double DescUUTValue
        {
            get { return _DescUUTValue; }
            set
            {
                SetPropertyValue(ref _DescUUTValue, value, "DescUUTValue");
                if (!double.IsNaN(_DescRefEMFValue) && !double.IsNaN(_DescUUTValue))
                {
                    DescReadingError = _DescUUTValue - _DescRefEMFValue;
                }
                if (!double.IsNaN(DescReadingError) && !double.IsNaN(AscReadingError))
                {
                    HysterisisError = System.Math.Abs(DescReadingError - AscReadingError);
                }
            }
        }
        string _DescUUTValueStr = string.Empty;
        public string DescUUTValueStr
        {
            get { return _DescUUTValueStr; }
            set
            {
                SetPropertyValue(ref _DescUUTValueStr, value, "DescUUTValueStr");
            }
        }
        double _AscReadingError = double.NaN;
        /// <summary>
        /// ReadingError takes whichever pass error is larger in magnitude, keeping its sign, and
        /// the descending one wins ties. For example, 0.04 and -0.01 give 0.04. While the
        /// descending error is NaN the comparison is false, so ReadingError becomes NaN.
        /// </summary>
        public double AscReadingError
        {
            get { return _AscReadingError; }
            set
            {
                SetPropertyValue(ref _AscReadingError, value, "AscReadingError");
                ReadingError = System.Math.Abs(_AscReadingError) > System.Math.Abs(_DescReadingError) ? _AscReadingError : _DescReadingError;
            }
        }

        double _AscReadingErrorPercent = double.NaN;
        /// <summary>
        /// Nothing in this class derives the percent. Setting it stores the value and writes its
        /// 2-place text into the read-only AscReadingErrorPercentStr.
        /// </summary>
        public double AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set
            {
                _AscReadingErrorPercent = value;

                SetPropertyValue(ref _AscReadingErrorPercentStr, Util.DecimalDigitsRound.Round(value, 2), "AscReadingErrorPercentStr");
            }
        }

        string _AscReadingErrorStr = string.Empty;
        /// <summary>
        /// Rounds the assigned text to UUTDecimalDigits; AscReadingError never writes it.
        /// </summary>
        public string AscReadingErrorStr
        {
            get { return _AscReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _AscReadingErrorStr, Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits), "AscReadingErrorStr");
            }
        }

        string _AscReadingErrorPercentStr = "";
        public string AscReadingErrorPercentStr
        {
            get { return _AscReadingErrorPercentStr; }
        }

        string _DescReadingErrorPercentStr = "";
        public string DescReadingErrorPercentStr
        {
            get { return _DescReadingErrorPercentStr; }
        }

        double _DescReadingError = double.NaN;
        /// <summary>
        /// Same selection as AscReadingError, so with the ascending error still NaN the descending
        /// value becomes ReadingError directly.
        /// </summary>
        public double DescReadingError
        {
            get { return _DescReadingError; }
            set
            {
                SetPropertyValue(ref _DescReadingError, value, "DescReadingError");
                ReadingError = System.Math.Abs(_AscReadingError) > System.Math.Abs(_DescReadingError) ? _AscReadingError : _DescReadingError;
            }
        }

        double _DescReadingErrorPencent = double.NaN;
        /// <summary>
        /// Stores the descending percent and fills DescReadingErrorPercentStr with it rounded to 2
        /// places.
        /// </summary>
        public double DescReadingErrorPencent
        {
            get { return _DescReadingErrorPencent; }
            set
            {
                _DescReadingErrorPencent = value;

                SetPropertyValue(ref _DescReadingErrorPercentStr, Util.DecimalDigitsRound.Round(value, 2), "DescReadingErrorPercentStr");
            }
        }

        string _DescReadingErrorStr = string.Empty;
        /// <summary>
        /// Rounds the assigned text to UUTDecimalDigits; DescReadingError never writes it.
        /// </summary>
        public string DescReadingErrorStr
        {
            get { return _DescReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _DescReadingErrorStr, Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits), "DescReadingErrorStr");
            }
        }
        /// <summary>
        /// Its text is refreshed only for non-NaN values, so NaN keeps the last rounded text.
        /// </summary>
        public double ReadingError
        {
            get { return _ReadingError; }
            set
            {
                SetPropertyValue(ref _ReadingError, value, () => ReadingError);
                //Set value depend on the Reading Error Value
                if (!double.IsNaN(_ReadingError)) SetPropertyValue(ref _ReadingErrorStr, Util.DecimalDigitsRound.Round(_ReadingError.ToString(), TestData.UUTDecimalDigits), "ReadingErrorStr");
            }
        }
        /// <summary>
        /// Manual override of the text, which is kept until the next non-NaN ReadingError.
        /// </summary>
        public string ReadingErrorStr
        {
            get { return _ReadingErrorStr; }
            set
            {
                _ReadingErrorStr = value;
                SetPropertyValue(ref _ReadingErrorStr, value, () => ReadingErrorStr);
            }
        }
        double _HysterisisError = double.NaN;
        /// <summary>
        /// Assigned from the setters as an absolute difference, for example errors of 0.04 and
        /// -0.01 give 0.05. Its text is refreshed only when the value is not NaN.
        /// </summary>
        public double HysterisisError
        {
            get { return _HysterisisError; }
            set
            {
                SetPropertyValue(ref _HysterisisError, value, "HysterisisError");
                if (!double.IsNaN(_HysterisisError)) SetPropertyValue(ref _HysterisisErrorStr, Util.DecimalDigitsRound.Round(_HysterisisError.ToString(), TestData.UUTDecimalDigits), "HysterisisErrorStr");
            }
        }
        string _HysterisisErrorStr = string.Empty;
        public string HysterisisErrorStr
        {
            get { return _HysterisisErrorStr; }
            set
            {
                SetPropertyValue(ref _HysterisisErrorStr, value, "HysterisisErrorStr");
            }
        }
        bool _IsAscCollecting = false;
        bool _IsAscCollected = false;
        /// <summary>
        /// True latches IsAscCollected; later setting false leaves it true, since only this setter
        /// touches the private flag.
        /// </summary>
        public bool IsAscCollecting
        {
            get { return _IsAscCollecting; }
            set
            {
                SetPropertyValue(ref _IsAscCollecting, value, "IsAscCollecting");
                if (value) IsAscCollected = true;
            }
        }
        public bool IsAscCollected
        {
            get { return _IsAscCollected; }
            private set
            {
                SetPropertyValue(ref _IsAscCollected, value, "IsAscCollected");
            }
        }
        bool _IsDescCollecting = false;
        bool _IsDescCollected = false;
        /// <summary>
        /// Same one-way latch for IsDescCollected.
        /// </summary>
        public bool IsDescCollecting
        {
            get { return _IsDescCollecting; }
            set
            {
                SetPropertyValue(ref _IsDescCollecting, value, "IsDescCollecting");
                if (value) IsDescCollected = true;
            }
        }
        public bool IsDescCollected
        {
            get { return _IsDescCollected; }
            private set
            {
                SetPropertyValue(ref _IsDescCollected, value, "IsDescCollected");
            }
        }

        /// <summary>
        /// Returns false while either unit reading is still at its initial NaN, or while any value
        /// checked here has been set to NaN.
        /// </summary>
        public override bool ValidData()
        {
            if (double.IsNaN(AscRefValue) || double.IsNaN(DescRefValue) || double.IsNaN(AscUUTValue) || double.IsNaN(DescUUTValue))
                return false;

            return true;
        }
    }
}
