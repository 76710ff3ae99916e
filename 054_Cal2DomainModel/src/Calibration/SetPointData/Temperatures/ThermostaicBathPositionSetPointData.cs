/*
 * Holds the readings taken at one position of a thermostatic bath uniformity test as two
 * TemperatureFieldTestSetPointRefData series, kept in RefSetPointDatas and exposed as Ref1 and
 * Ref2. Assignment, clearing, data mapping and decimal-digit settings are passed down to both
 * series. Calculate finds the bath set-point data with the same set point in the JJF1030 test
 * data, converts each series' RefData into RefData_T with the sensor conversion of the bath's
 * Reference or Reference2, averages both series and stores Ref2 minus Ref1 as the deviations.
 */
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using System.Linq;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures.Conversions;
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class ThermostaicBathPositionSetPointData : SetPointDataBase
    {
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

        /// <summary>
        /// The setter calls ToString on the new value before storing it, so assigning null throws
        /// NullReferenceException.
        /// </summary>
        private ThermostaticBathUniformityTestPoint _PositionPoint;
        public ThermostaticBathUniformityTestPoint PositionPoint
        {
            get { return _PositionPoint; }
            set
            {
                PositionDisplay = value.ToString();
                SetPropertyValue(ref _PositionPoint, value, () => PositionPoint);
            }
        }

        private string _PositionDisplay;
        public string PositionDisplay
        {
            get { return _PositionDisplay; }
            set
            {
                SetPropertyValue(ref _PositionDisplay, value, () => PositionDisplay);
            }
        }

        private ObservableCollection<TemperatureFieldTestSetPointRefData> _RefSetPointDatas;
        public ObservableCollection<TemperatureFieldTestSetPointRefData> RefSetPointDatas
        {
            get { return _RefSetPointDatas; }
            set
            {
                SetPropertyValue(ref _RefSetPointDatas, value, () => RefSetPointDatas);
            }
        }

        /// <summary>
        /// Ref1 is entry 0 and Ref2 entry 1; each returns null when the collection is null or too
        /// short.
        /// </summary>
        public TemperatureFieldTestSetPointRefData Ref1
        {
            get
            {
                if (RefSetPointDatas != null && RefSetPointDatas.Count > 0)
                    return RefSetPointDatas[0];
                return null;
            }
        }

        public TemperatureFieldTestSetPointRefData Ref2
        {
            get
            {
                if (RefSetPointDatas != null && RefSetPointDatas.Count > 1)
                    return RefSetPointDatas[1];
                return null;
            }
        }

        /// <summary>
        /// Declared with new rather than override, so a call through a SetPointDataBase reference
        /// runs the base method and does not reach the two series. RefSetPointDatas must exist
        /// here, which the constructor provides only for non-null arguments.
        /// </summary>
        public new void DataMapping(TestDataBase testData)
        {
            TestData = testData;
            foreach (TemperatureFieldTestSetPointRefData item in RefSetPointDatas)
            {
                item.DataMapping(TestData);
            }
        }

        public ThermostaicBathPositionSetPointData(
            GeneralTemperatureTaskCalPointInfo point,
            TestDataBase testData,
            int collectionTimes)
        {
            // With a null point or test data the constructor returns early and RefSetPointDatas
            // stays null, so the methods that loop over it must not be called. Otherwise both
            // series share the point, the test data and collectionTimes slots.
            if (point == null || testData == null)
                return;
            CalibrationPoint = point;
            TestData = testData;
            RefSetPointDatas = new ObservableCollection<TemperatureFieldTestSetPointRefData>()
            {
                new TemperatureFieldTestSetPointRefData(point,testData,collectionTimes),
                new TemperatureFieldTestSetPointRefData(point,testData,collectionTimes)
            };
        }

        private double _RefDeviation;
        public double RefDeviation
        {
            get { return _RefDeviation; }
            set
            {
                // NaN blanks the display string; any other value is rounded with DecimalDigits at
                // the moment of assignment. RefDeviation_T uses DecimalDigits_T the same way.
                if (double.IsNaN(value))
                    RefDeviationString = "";
                else
                    RefDeviationString = DecimalDigitsRound.Round(value, DecimalDigits);
                SetPropertyValue(ref _RefDeviation, value, () => RefDeviation);
            }
        }

        private string _RefDeviationString;
        public string RefDeviationString
        {
            get { return _RefDeviationString; }
            set
            {
                SetPropertyValue(ref _RefDeviationString, value, () => RefDeviationString);
            }
        }
        private double _RefDeviation_T;
        public double RefDeviation_T
        {
            get { return _RefDeviation_T; }
            set
            {
                if (double.IsNaN(value))
                    RefDeviationString_T = "";
                else
                    RefDeviationString_T = DecimalDigitsRound.Round(value, DecimalDigits_T);
                SetPropertyValue(ref _RefDeviation_T, value, () => RefDeviation_T);
            }
        }

        private string _RefDeviationString_T;
        public string RefDeviationString_T
        {
            get { return _RefDeviationString_T; }
            set
            {
                SetPropertyValue(ref _RefDeviationString_T, value, () => RefDeviationString_T);
            }
        }

        /// <summary>
        /// True only when every series has no NaN in RefData; an empty collection counts as valid.
        /// </summary>
        public override bool ValidData()
        {
            return RefSetPointDatas.All(t => t.ValidData());
        }

        public override void AssignmentData()
        {
            foreach (TemperatureFieldTestSetPointRefData item in RefSetPointDatas)
            {
                if (item != null)
                {
                    item.AssignmentData();
                }
            }
        }

        /// <summary>
        /// Clears Passed and IsValidData here, then each series' readings and averages, then the
        /// deviations through ClearResultData.
        /// </summary>
        public override void ClearTestData()
        {
            bool? a = null;
            Passed = a;
            IsValidData = a;
            foreach (TemperatureFieldTestSetPointRefData item in RefSetPointDatas)
            {
                if (item != null)
                {
                    item.ClearTestData();
                }
            }
            ClearResultData();
        }

        public void ClearResultData()
        {
            foreach (TemperatureFieldTestSetPointRefData item in RefSetPointDatas)
            {
                if (item != null)
                {
                    item.ClearResultData();
                }
            }
            // Setting NaN also blanks RefDeviationString and RefDeviationString_T through the setters.
            RefDeviation = double.NaN;
            RefDeviation_T = double.NaN;
        }

        /// <summary>
        /// decimalDigits and decimalDigits_T format this position's deviations; Ref1 and Ref2 each
        /// get their own digit count for RefData but share decimalDigits_T for their RefData_T
        /// series.
        /// </summary>
        public void SetDataDecimalDigits(
            int decimalDigits,
            int decimalDigits_T,
            int decimalDigits_ref1,
            int decimalDigits_ref2)
        {
            DecimalDigits = decimalDigits;
            DecimalDigits_T = decimalDigits_T;
            if (Ref1 != null)
                Ref1.SetDataDecimalDigits(decimalDigits_ref1, decimalDigits_T);
            if (Ref2 != null)
                Ref2.SetDataDecimalDigits(decimalDigits_ref2, decimalDigits_T);
        }

        public override bool Calculate()
        {
            // Decided before any conversion: fewer than two series makes the result false, though
            // an existing Ref1 is still converted.
            bool provide = (RefSetPointDatas != null && RefSetPointDatas.Count >= 2);
            ThermostaicBathSetPointData bathSetPointData = null;

            // Only JJF1030_2010 and JJF1030_2023 test data are searched; the first test item must
            // be the matching bath test item, and the first bath set-point entry whose SetPoint
            // equals this point's is used. Any other test data, item type or missing match leaves
            // bathSetPointData null.
            if (TestData is JJF1030_2010_TestData)
            {
                JJF1030_2010_ThermostaticBathTestDataItem bathtestItem = (TestData as JJF1030_2010_TestData)?.TestItems[0] as JJF1030_2010_ThermostaticBathTestDataItem;
                bathSetPointData = bathtestItem?.SetPointDatas
                  .Where(t => t.SetPoint == CalibrationPoint.SetPoint)
                  .FirstOrDefault();
            }
            else if (TestData is JJF1030_2023_TestData)
            {
                JJF1030_2023_ThermostaticBathTestDataItem bathtestItem = (TestData as JJF1030_2023_TestData)?.TestItems[0] as JJF1030_2023_ThermostaticBathTestDataItem;
                bathSetPointData = bathtestItem?.SetPointDatas
                  .Where(t => t.SetPoint == CalibrationPoint.SetPoint)
                  .FirstOrDefault();
            }

            // Without matching bath data the conversion is skipped and RefData_T keeps whatever
            // values it already holds, which are then averaged.
            if (bathSetPointData != null)
            {
                if (Ref1 != null)
                {
                    // A missing reference device or sensor indicator returns false before any
                    // series is averaged, leaving earlier results in place.
                    if (bathSetPointData.Reference == null)
                        return false;
                    TSensorTechnicalIndicator TSensorTechnicalIndicator = bathSetPointData.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                    if (TSensorTechnicalIndicator == null)
                        return false;

                    TSensorConverterBase TSensorConverter = TSensorConverterHelper.GetReferenceSensorConversion(TSensorTechnicalIndicator);
                    // The loop runs over RefData's count and writes the same index in RefData_T,
                    // relying on the constructor having made both the same length.
                    for (int i = 0; i < Ref1.RefData.Count; i++)
                    {
                        Ref1.RefData_T[i].Value = TSensorConverter.EtoT(Ref1.RefData[i].Value);
                    }
                }

                if (Ref2 != null)
                {
                    // Ref2 is converted with the bath's Reference2, as Ref1 is with its Reference.
                    if (bathSetPointData.Reference2 == null)
                        return false;
                    TSensorTechnicalIndicator TSensorTechnicalIndicator = bathSetPointData.Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                    if (TSensorTechnicalIndicator == null)
                        return false;

                    TSensorConverterBase TSensorConverter = TSensorConverterHelper.GetReferenceSensorConversion(TSensorTechnicalIndicator);
                    for (int i = 0; i < Ref2.RefData.Count; i++)
                    {
                        Ref2.RefData_T[i].Value = TSensorConverter.EtoT(Ref2.RefData[i].Value);
                    }
                }
            }

            if (provide)
            {
                // Every series is calculated even after one fails, so some averages can change
                // while the method still returns false.
                foreach (TemperatureFieldTestSetPointRefData item in RefSetPointDatas)
                {
                    if (item == null || item.Calculate() == false)
                        provide = false;
                }
            }
            if (!provide)
                return false;
            // Example: Ref1 average 100.021 and Ref2 average 100.025 give RefDeviation 0.004,
            // rounded to DecimalDigits for RefDeviationString; RefDeviation_T subtracts the
            // converted averages the same way.
            RefDeviation = Ref2.RefAverage - Ref1.RefAverage;
            RefDeviation_T = Ref2.RefAverage_T - Ref1.RefAverage_T;
            return true;
        }
    }
}
