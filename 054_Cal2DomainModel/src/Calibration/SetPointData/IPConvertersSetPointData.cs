/*
 * Holds one set point of an I/P converter test: nominal, reference and unit-under-test values with
 * their display strings, a reading tolerance, and the reading error in absolute and percent form.
 * Setting RefValue also fills RefEMF through the UUT info. Setting ReadingErrorPercent rewrites
 * its display string. Every other property is a plain store through SetPropertyValue, and callers
 * fill the string twins.
 */
using System;
using Cal2.Util;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class IPConvertersSetPointData : SetPointDataBase
    {
        /// <summary>
        /// Forwards both arguments to the base constructor; no validation or calculation runs at
        /// construction.
        /// </summary>
        public IPConvertersSetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
        }

        double _NominalValue;
        public double NominalValue
        {
            get { return _NominalValue; }
            set { SetPropertyValue(ref _NominalValue, value, "NominalValue"); }
        }

        string _NominalValueString;
        public string NominalValueString
        {
            get { return _NominalValueString; }
            set { SetPropertyValue(ref _NominalValueString, value, "NominalValueString"); }
        }

        double _RefEMF;
        public double RefEMF
        {
            get { return _RefEMF; }
            set { SetPropertyValue(ref _RefEMF, value, "RefEMF"); }
        }

        string _RefEMFString;
        public string RefEMFString
        {
            get { return _RefEMFString; }
            set { SetPropertyValue(ref _RefEMFString, value, "RefEMFString"); }
        }

        double _RefValue;
        public double RefValue
        {
            get { return _RefValue; }
            // RefEMF is updated before RefValue itself is stored. NaN passes through as NaN; any
            // other value goes to EMFToPressure on TestData.UUTInfo cast to IPConvertersInfo, so a
            // non-NaN value needs TestData set and a UUT info of that type. RefEMFString is left
            // untouched.
            set
            {
                if (double.IsNaN(value))
                {
                    this.RefEMF = double.NaN;
                }
                else
                {
                    this.RefEMF = (this.TestData.UUTInfo as IPConvertersInfo).EMFToPressure(value);

                }
                SetPropertyValue(ref _RefValue, value, "RefValue");
            }
        }

        string _RefValueString;
        public string RefValueString
        {
            get { return _RefValueString; }
            set { SetPropertyValue(ref _RefValueString, value, "RefValueString"); }
        }

        /// <summary>
        /// Starts as NaN so that an unread output can be told apart from zero; the other numeric
        /// fields start at 0.0.
        /// </summary>
        double _UUTValue = double.NaN;
        public double UUTValue
        {
            get { return _UUTValue; }
            set { SetPropertyValue(ref _UUTValue, value, "UUTValue"); }
        }

        string _UUTValueString;
        public string UUTValueString
        {
            get { return _UUTValueString; }
            set { SetPropertyValue(ref _UUTValueString, value, "UUTValueString"); }
        }

        double _ToleranceOfReading;
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading"); }
        }

        string _ToleranceOfReadingString;
        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set { SetPropertyValue(ref _ToleranceOfReadingString, value, "ToleranceOfReadingString"); }
        }

        double _ReadingError;
        public double ReadingError
        {
            get { return _ReadingError; }
            set { SetPropertyValue(ref _ReadingError, value, "ReadingError"); }
        }

        string _ReadingErrorString;
        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set { SetPropertyValue(ref _ReadingErrorString, value, "ReadingErrorString"); }
        }

        double _ReadingErrorPercent;
        public double ReadingErrorPercent
        {
            get { return _ReadingErrorPercent; }
            // NaN clears ReadingErrorPercentString to "". Any other value is formatted with
            // DecimalDigitsRound.Round at a fixed two digits that do not depend on TestData, and
            // the string is updated before the number is stored.
            set
            {
                if (double.IsNaN(value))
                    ReadingErrorPercentString = "";
                else
                    ReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _ReadingErrorPercent, value, "ReadingErrorPercent");
            }
        }

        string _ReadingErrorPercentString;
        public string ReadingErrorPercentString
        {
            get { return _ReadingErrorPercentString; }
            set { SetPropertyValue(ref _ReadingErrorPercentString, value, "ReadingErrorPercentString"); }
        }
    }
}
