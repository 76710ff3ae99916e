/*
 * Stores the reference and UUT readings of one pressure-controller set point for the ascending and
 * descending strokes, each with a display string. Alongside them it keeps correction values,
 * reading and hysteresis errors, and an altitude correction. ReadingError and HysteresisError
 * build their own strings with TestData.UUTDecimalDigits. The other errors and every other string
 * are filled by the caller. The ClearTestData methods blank readings and errors either completely
 * or for one stroke. ValidData requires all four readings to be present.
 */
using Cal2.MetrologyBase;
using Cal2.Util;
using System;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class RoundTripPressureControllerSetPointData : SetPointDataBase
    {
        /// <summary>
        /// Reference values have no NaN initializer and start at 0, so a fresh object fails
        /// ValidData only through its NaN UUT values.
        /// </summary>
        double _AscRefValue;
        double _DescRefValue;
        string _AscRefValueString;
        string _DescRefValueString;

        /// <summary>
        /// UUT readings start as NaN, marking them as not yet taken.
        /// </summary>
        double _AscUUTValue = double.NaN;
        double _DescUUTValue = double.NaN;
        string _AscUUTValueString;
        string _DescUUTValueString;

        /// <summary>
        /// Correction values start as NaN and are only stored here; no method in this class
        /// computes or clears them.
        /// </summary>
        double _AscUUTCorrectionValue = double.NaN;
        double _DescUUTCorrectionValue = double.NaN;
        string _AscUUTCorrectionValueString;
        string _DescUUTCorrectionValueString;

        double _AscReadingError;
        double _DescReadingError;
        double _ReadingError;
        double _HysteresisError;
        string _AscReadingErrorString;
        string _DescReadingErrorString;
        string _ReadingErrorString;
        string _HysteresisErrorString;

        /// <summary>
        /// Altitude correction also starts as NaN and is neither computed nor cleared in this
        /// class.
        /// </summary>
        double _AltitudeCorrection = double.NaN;
        string _AltitudeCorrectionString;

        public RoundTripPressureControllerSetPointData()
        {
        }

        /// <summary>
        /// Copies only the reference and UUT readings and their strings. Corrections, errors and
        /// altitude correction keep their initial values: NaN for corrections and altitude, 0 or
        /// null for the rest.
        /// </summary>
        public RoundTripPressureControllerSetPointData(RoundTripPressureControllerSetPointData data)
        {
            AscRefValue = data.AscRefValue;
            DescRefValue = data.DescRefValue;
            AscUUTValue = data.AscUUTValue;
            DescUUTValue = data.DescUUTValue;
            AscRefValueString = data.AscRefValueString;
            DescRefValueString = data.DescRefValueString;
            AscUUTValueString = data.AscUUTValueString;
            DescUUTValueString = data.DescUUTValueString;
        }

        public double AscRefValue
        {
            get
            {
                return _AscRefValue;
            }
            set
            {
                SetPropertyValue<double>(ref _AscRefValue, value, "AscRefValue");
            }
        }

        public double DescRefValue
        {
            get
            {
                return _DescRefValue;
            }
            set
            {
                SetPropertyValue<double>(ref _DescRefValue, value, "DescRefValue");
            }
        }

        public string AscRefValueString
        {
            get
            {
                return _AscRefValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _AscRefValueString, value, "AscRefValueString");
            }
        }

        public string DescRefValueString
        {
            get
            {
                return _DescRefValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _DescRefValueString, value, "DescRefValueString");
            }
        }

        public double AscUUTValue
        {
            get
            {
                return _AscUUTValue;
            }
            set
            {
                SetPropertyValue<double>(ref _AscUUTValue, value, "AscUUTValue");
            }
        }

        public double DescUUTValue
        {
            get
            {
                return _DescUUTValue;
            }
            set
            {
                SetPropertyValue<double>(ref _DescUUTValue, value, "DescUUTValue");
            }
        }

        public string AscUUTValueString
        {
            get
            {
                return _AscUUTValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _AscUUTValueString, value, "AscUUTValueString");
            }
        }

        public string DescUUTValueString
        {
            get
            {
                return _DescUUTValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _DescUUTValueString, value, "DescUUTValueString");
            }
        }

        public double AscUUTCorrectionValue
        {
            get
            {
                return _AscUUTCorrectionValue;
            }
            set
            {
                SetPropertyValue<double>(ref _AscUUTCorrectionValue, value, "AscUUTCorrectionValue");
            }
        }

        public double DescUUTCorrectionValue
        {
            get
            {
                return _DescUUTCorrectionValue;
            }
            set
            {
                SetPropertyValue<double>(ref _DescUUTCorrectionValue, value, "DescUUTCorrectionValue");
            }
        }

        public string AscUUTCorrectionValueString
        {
            get
            {
                return _AscUUTCorrectionValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _AscUUTCorrectionValueString, value, "AscUUTCorrectionValueString");
            }
        }

        public string DescUUTCorrectionValueString
        {
            get
            {
                return _DescUUTCorrectionValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _DescUUTCorrectionValueString, value, "DescUUTCorrectionValueString");
            }
        }

        public double AscReadingError
        {
            get
            {
                return _AscReadingError;
            }
            set
            {
                SetPropertyValue<double>(ref _AscReadingError, value, "AscReadingError");
            }
        }

        public double DescReadingError
        {
            get
            {
                return _DescReadingError;
            }
            set
            {
                SetPropertyValue<double>(ref _DescReadingError, value, "DescReadingError");
            }
        }

        public double ReadingError
        {
            get
            {
                return _ReadingError;
            }
            set
            {
                // NaN gives an empty string. Any other value goes to
                // DecimalDigitsRound.RoundWithSymbol with the UUT digit count, before the number
                // is stored.
                if (double.IsNaN(value))
                    ReadingErrorString = "";
                else
                 ReadingErrorString = DecimalDigitsRound.RoundWithSymbol(value, TestData.UUTDecimalDigits);

                SetPropertyValue<double>(ref _ReadingError, value, "ReadingError");
            }
        }

        public double HysteresisError
        {
            get
            {
                return _HysteresisError;
            }
            set
            {
                // Same order as ReadingError, but it uses DecimalDigitsRound.Round rather than
                // RoundWithSymbol.
                if (double.IsNaN(value))
                    HysteresisErrorString = "";
                else
                HysteresisErrorString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);

                SetPropertyValue<double>(ref _HysteresisError, value, "HysteresisError");
            }
        }

        public string AscReadingErrorString
        {
            get
            {
                return _AscReadingErrorString;
            }
            set
            {
                SetPropertyValue<string>(ref _AscReadingErrorString, value, "AscReadingErrorString");
            }
        }

        public string DescReadingErrorString
        {
            get
            {
                return _DescReadingErrorString;
            }
            set
            {
                SetPropertyValue<string>(ref _DescReadingErrorString, value, "DescReadingErrorString");
            }
        }
 
        public string ReadingErrorString
        {
            get
            {
                return _ReadingErrorString;
            }
            set
            {
                SetPropertyValue<string>(ref _ReadingErrorString, value, "ReadingErrorString");
            }
        }

        public string HysteresisErrorString
        {
            get
            {
                return _HysteresisErrorString;
            }
            set
            {
                SetPropertyValue<string>(ref _HysteresisErrorString, value, "HysteresisErrorString");
            }
        }

        public double AltitudeCorrection
        {
            get
            {
                return _AltitudeCorrection;
            }
            set
            {
                SetPropertyValue<double>(ref _AltitudeCorrection, value, "AltitudeCorrection");
            }
        }

        public string AltitudeCorrectionString
        {
            get
            {
                return _AltitudeCorrectionString;
            }
            set
            {
                SetPropertyValue<string>(ref _AltitudeCorrectionString, value, "AltitudeCorrectionString");
            }
        }

        /// <summary>
        /// Calls the base reset, then blanks all four readings and all four errors along with their
        /// strings. Corrections and altitude correction are left as they are.
        /// </summary>
        public override void ClearTestData()
        {
            base.ClearTestData();

            DescUUTValue = AscUUTValue = DescRefValue = AscRefValue = double.NaN;
            DescUUTValueString = AscUUTValueString = DescRefValueString = AscRefValueString = "";

            // Setting ReadingError and HysteresisError to NaN already empties their strings
            // through the setters; the next line empties them again together with the others.
            HysteresisError = ReadingError = DescReadingError = AscReadingError = double.NaN;
            HysteresisErrorString = ReadingErrorString = DescReadingErrorString = AscReadingErrorString = "";
        }

        /// <summary>
        /// Prepares to re-run one stroke. The descending readings and every error are always
        /// cleared, because each error depends on both strokes.
        /// </summary>
        public void ClearTestData(TestStroke stroke)
        {
            base.ClearTestData();

            DescUUTValue = DescRefValue = double.NaN;
            DescUUTValueString = DescRefValueString = "";

            ReadingError = HysteresisError = DescReadingError = AscReadingError = double.NaN;
            ReadingErrorString = HysteresisErrorString = DescReadingErrorString =AscReadingErrorString = "";

            // Restarting from the ascending stroke invalidates the ascending readings too. A
            // descending re-run keeps them.
            if (stroke == TestStroke.Asc)
            {
                DescUUTValue = AscUUTValue = AscRefValue = double.NaN;
                AscUUTValueString = AscRefValueString = "";
            }
        }

        /// <summary>
        /// True only when both reference values and both UUT values are non-NaN. The errors and
        /// corrections are not checked.
        /// </summary>
        public override bool ValidData()
        {
            if (double.IsNaN(AscRefValue) || double.IsNaN(DescRefValue)
                || double.IsNaN(AscUUTValue) || double.IsNaN(DescUUTValue))
                return false;
            else 
                return true;
        }
    }
}
