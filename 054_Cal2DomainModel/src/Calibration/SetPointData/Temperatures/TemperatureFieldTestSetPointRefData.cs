/*
 * Holds one reference's readings at a temperature-field point as two parallel series, RefData and
 * RefData_T, each created with collectionTimes empty entries. AssignmentData parses the text of
 * every entry into its Value, ValidData checks RefData for NaN, and Calculate averages both series
 * into RefAverage and RefAverage_T. Those average setters also write the display strings, rounded
 * with DecimalDigits and DecimalDigits_T, or blank them for NaN.
 * ThermostaicBathPositionSetPointData owns two of these and fills RefData_T from RefData before
 * calling Calculate.
 */
using Cal2.Util;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.MetrologyBase;
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class TemperatureFieldTestSetPointRefData : SetPointDataBase
    {
        /// <summary>
        /// Digits for RefData entries and RefAverage, 4 unless SetDataDecimalDigits changes it;
        /// RefData_T and RefAverage_T use DecimalDigits_T, default 2.
        /// </summary>
        private int _DecimalDigits = 4;
        public int DecimalDigits
        {
            get { return _DecimalDigits; }
            set
            {
                SetPropertyValue(ref _DecimalDigits, value, () => DecimalDigits);
            }
        }

        private int _DecimalDigits_T = 2;
        public int DecimalDigits_T
        {
            get { return _DecimalDigits_T; }
            set
            {
                SetPropertyValue(ref _DecimalDigits_T, value, () => DecimalDigits_T);
            }
        }

        private ObservableCollection<SetPointDataValue> _RefData;
        public ObservableCollection<SetPointDataValue> RefData
        {
            get { return _RefData; }
            set
            {
                SetPropertyValue(ref _RefData, value, () => RefData);
            }
        }

        private double _RefAverage;
        public double RefAverage
        {
            get { return _RefAverage; }
            set
            {
                // The string is computed with the digit count current at assignment, so changing
                // DecimalDigits later does not reformat it until RefAverage is set again.
                if (double.IsNaN(value))
                    RefDataAverageString = "";
                else
                    RefDataAverageString = DecimalDigitsRound.Round(value, DecimalDigits);
                SetPropertyValue(ref _RefAverage, value, () => RefAverage);
            }
        }

        private string _RefDataAverageString;
        public string RefDataAverageString
        {
            get { return _RefDataAverageString; }
            set
            {
                SetPropertyValue(ref _RefDataAverageString, value, () => RefDataAverageString);
            }
        }

        private ObservableCollection<SetPointDataValue> _RefData_T;
        public ObservableCollection<SetPointDataValue> RefData_T
        {
            get { return _RefData_T; }
            set
            {
                SetPropertyValue(ref _RefData_T, value, () => RefData_T);
            }
        }

        private double _RefAverage_T;
        public double RefAverage_T
        {
            get { return _RefAverage_T; }
            set
            {
                if (double.IsNaN(value))
                    RefDataAverageString_T = "";
                else
                    RefDataAverageString_T = DecimalDigitsRound.Round(value, DecimalDigits_T);
                SetPropertyValue(ref _RefAverage_T, value, () => RefAverage_T);
            }
        }

        private string _RefDataAverageString_T;
        public string RefDataAverageString_T
        {
            get { return _RefDataAverageString_T; }
            set
            {
                SetPropertyValue(ref _RefDataAverageString_T, value, () => RefDataAverageString_T);
            }
        }

        public void DataMapping(TestDataBase testData)
        {
            TestData = testData;
        }

        /// <summary>
        /// point must not be null, since its SetPoint is read without a check. Both series get the
        /// same number of entries, and index i in one matches index i in the other; a
        /// collectionTimes of zero or less leaves them empty.
        /// </summary>
        public TemperatureFieldTestSetPointRefData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, int collectionTimes)
        {
            TestData = testData;
            CalibrationPoint = point;
            SetPoint = point.SetPoint;
            RefData = new ObservableCollection<SetPointDataValue>();
            RefData_T = new ObservableCollection<SetPointDataValue>();
            for (int i = 0; i < collectionTimes; i++)
            {
                RefData.Add(new SetPointDataValue());
                RefData_T.Add(new SetPointDataValue());
            }
        }

        /// <summary>
        /// Only RefData is checked; NaN values in RefData_T pass through to Calculate.
        /// </summary>
        public override bool ValidData()
        {
            List<double> values = new List<double>();
            foreach (SetPointDataValue item in RefData)
            {
                values.Add(item.Value);
            }
            return !PressureDataCalculator.ContainNaN(values);
        }

        /// <summary>
        /// Each entry's BindingString is parsed with double.TryParse under the current culture;
        /// text that does not parse, such as an empty field, becomes NaN. RefData_T is parsed only
        /// when RefData exists.
        /// </summary>
        public override void AssignmentData()
        {
            double value = double.NaN;
            if (RefData != null)
            {
                foreach (SetPointDataValue item in RefData)
                {
                    if (double.TryParse(item.BindingString, out value))
                        item.Value = value;
                    else
                        item.Value = double.NaN;
                }

                if (RefData_T != null)
                {
                    foreach (SetPointDataValue item in RefData_T)
                    {
                        if (double.TryParse(item.BindingString, out value))
                            item.Value = value;
                        else
                            item.Value = double.NaN;
                    }
                }
            }
        }

        /// <summary>
        /// Resets Passed and IsValidData to null and clears the RefData entries and RefAverage;
        /// RefData_T and RefAverage_T are left as they are.
        /// </summary>
        public override void ClearTestData()
        {
            bool? a = null;
            Passed = a;
            IsValidData = a;
            SetPointDataValue.ClearSetPointDataValue(RefData);
            ClearResultData();
        }

        public void ClearResultData()
        {
            RefAverage = double.NaN;
        }

        /// <summary>
        /// Stores both counts and pushes them down to every entry, RefData entries getting
        /// decimalDigits and RefData_T entries decimalDigits_T.
        /// </summary>
        public void SetDataDecimalDigits(
            int decimalDigits,
            int decimalDigits_T)
        {
            DecimalDigits = decimalDigits;
            DecimalDigits_T = decimalDigits_T;
            if (RefData != null && RefData.Count > 0)
            {
                foreach (SetPointDataValue item in RefData)
                {
                    item.DecimalDigits = decimalDigits;
                }
            }
            if (RefData_T != null && RefData_T.Count > 0)
            {
                foreach (SetPointDataValue item in RefData_T)
                {
                    item.DecimalDigits = decimalDigits_T;
                }
            }
        }

        /// <summary>
        /// Returns false, leaving both averages unchanged, when any RefData value is NaN.
        /// Enumerable.Average throws on an empty sequence, so RefData needs at least one entry.
        /// Example: RefData 20.1, 20.2, 20.3 gives RefAverage 20.2; a NaN in RefData_T is not
        /// caught and makes RefAverage_T NaN, which blanks its string.
        /// </summary>
        public override bool Calculate()
        {
            if (!ValidData())
                return false;

            RefAverage = RefData.Average(t => t.Value);

            if (RefData_T != null)
                RefAverage_T = RefData_T.Average(t => t.Value);

            return true;
        }
    }
}
