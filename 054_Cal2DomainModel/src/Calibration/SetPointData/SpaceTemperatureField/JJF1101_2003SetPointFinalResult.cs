/*
 * Computes the JJF1101_2003 temperature and humidity results for one calibration set point of
 * environmental test equipment. The constructor creates position entries for the temperature
 * points and for the humidity points of the conceptual field model, each list only when the set
 * point collects that quantity. InitializeItems must run first, because it creates the two items
 * whose IsCheck flags IsValidData reads. Caculate fills every position and rejects NaN readings.
 * It then derives deviation and stability from the center position, and uniformity from the
 * per-cycle spread across all positions.
 */
using System;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.SpaceTemperatureField;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using HumidityRange = Cal2.MetrologyBase.SpaceTemperatureField.HumidityRange;

namespace Cal2.DomainModel.Calibration.SetPointData.SpaceTemperatureField
{
    [Serializable]
    public class JJF1101_2003SetPointFinalResult : SpaceTemperatureFieldSetPointFinalResultBase
    {
        public JJF1101_2003SetPointFinalResult(CalibrationPointInfo point, TestDataBase testdata)
            : base(point, testdata)
        {
            TempFieldCalibrationPointInfo calPoint = point as TempFieldCalibrationPointInfo;
            JJF1101_2003_TestData testDataJJF1101 = testdata as JJF1101_2003_TestData;
            TempFieldCalibrationProfile profile = testDataJJF1101.Profile as TempFieldCalibrationProfile;

            TemperatureCenterPointTag = profile.TemperatureCenterPoint;
            HumidityCenterPointTag = profile.HumidityCenterPoint;

            var humidityPoints = (profile.TempFieldModel.FieldModelConfig as ConceptualFieldModelConfig).HumidityPoints;
            var temperaturePoints = (profile.TempFieldModel.FieldModelConfig as ConceptualFieldModelConfig).TemperaturePoints;
            // Temperature positions round to the unit-under-test digit count.
            if (calPoint.IsCollectTemperatureData)
            {
                IsCollectTemperatureData = true;
                foreach (ConceptualFieldModelTestPointInfo temperaturePoint in temperaturePoints)
                {
                    TemperaturePositionPointDatas.Add(
                        new JJF1101_2003PositionPointData(calPoint, temperaturePoint, testdata)
                        {
                            DataDigits = testdata.UUTDecimalDigits
                        });
                }
            }
            if (calPoint.IsCollectHumidityData)
            {
                IsCollectHumidityData = true;
                foreach (ConceptualFieldModelTestPointInfo humidityPoint in humidityPoints)
                {
                    JJF1101_2003PositionPointData positionData = new JJF1101_2003PositionPointData(calPoint, humidityPoint, testdata);
                    // Humidity positions use the separate humidity digit count, which requires
                    // testdata to be a SpaceTemperatureFieldTestDataBase.
                    positionData.DataDigits = (testdata as SpaceTemperatureFieldTestDataBase).UUTDecimalDigits_H;
                    HumidityPositionPointDatas.Add(positionData);
                }
            }
        }
        JJF1101_2003CurrencyTestDataItem _TestItemOfTemperature;
        public JJF1101_2003CurrencyTestDataItem TestItemOfTemperature
        {
            get { return _TestItemOfTemperature; }
            set
            {
                SetPropertyValue<JJF1101_2003CurrencyTestDataItem>(ref _TestItemOfTemperature, value, () => TestItemOfTemperature);
            }
        }
        JJF1101_2003CurrencyTestDataItem _TestItemOfHumidity;
        public JJF1101_2003CurrencyTestDataItem TestItemOfHumidity
        {
            get { return _TestItemOfHumidity; }
            set
            {
                SetPropertyValue<JJF1101_2003CurrencyTestDataItem>(ref _TestItemOfHumidity, value, () => TestItemOfHumidity);
            }
        }
        /// <summary>
        /// Caculate does not set this. ClearResultData resets it to null.
        /// </summary>
        bool? _Passed;
        public bool? Passed
        {
            get { return _Passed; }
            set
            {
                SetPropertyValue<bool?>(ref _Passed, value, "Passed");
            }
        }
        public override bool Caculate()
        {
            EnvironmentalTestEquipmentInfo equipment = TestData.UUTInfo as EnvironmentalTestEquipmentInfo;
            // The results need equipment tolerances, so any other unit-under-test type returns
            // false with nothing computed.
            if (equipment == null) return false;
            Temperature setPoint = new Temperature(CalibrationSetPoint.SetPoint, TemperatureUnit.Parse(CalibrationSetPoint.Unit));

            foreach (PositionPointDataBase positiondata in TemperaturePositionPointDatas)
            {
                positiondata.Caculate();
            }
            foreach (PositionPointDataBase positiondata in HumidityPositionPointDatas)
            {
                positiondata.Caculate();
            }

            // Both lists are computed before validation. A NaN reading anywhere in a checked list
            // stops the method with false.
            if (!IsValidData())
                return false;

            // The center is found by tag. When no temperature position carries the center tag, all
            // temperature items keep their previous values, and the method still returns true.
            PositionPointDataBase temperatureCenter = TemperaturePositionPointDatas.FirstOrDefault(t => t.Tag == TemperatureCenterPointTag);
            if (temperatureCenter != null)
            {
                // values is lazy, and Average, Max and Min below each enumerate it again.
                var values = temperatureCenter.Datas.Select(t => t.Value);
                TemperatureRange deviationTolerance = equipment.GetTemperatureTolerance();
                // Deviation is the set point minus the center mean, so readings below the set
                // point give a positive error. Example: set point 50 with readings 49.8, 50.1 and
                // 49.9 gives a mean of 49.933 and an error of 0.067.
                TestItemOfTemperature.TestItemOfDeviation.Error = TemperatureSetPoint - values.Average();
                TestItemOfTemperature.TestItemOfDeviation.ErrorStr = DecimalDigitsRound.Round(TestItemOfTemperature.TestItemOfDeviation.Error, TemperatureDataDigits);
                TestItemOfTemperature.TestItemOfDeviation.Tolerance.SetToleranceValue(deviationTolerance, TemperatureDataDigits);
                TestItemOfTemperature.TestItemOfDeviation.IsPassed();

                TemperatureRange uniformityTolerance = equipment.GetTemperatureToleranceOfUniformity();
                double rangeSum = 0;
                // For each cycle i, takes the i-th reading from every temperature position and
                // adds that cycle's max-min spread. Each position must hold at least Cycles
                // readings. Example: spreads of 0.8 and 0.6 over two cycles give a uniformity of
                // 0.7. With zero cycles the loop is skipped, and 0/0 yields NaN.
                for (int i = 0; i < TestData.Profile.Cycles; i++)
                {
                    // The lambda captures i. Max and Min both enumerate it before the loop
                    // advances, so each sees the current cycle.
                    var cycleValues = TemperaturePositionPointDatas.Select(t => t.Datas[i].Value);
                    rangeSum += cycleValues.Max() - cycleValues.Min();
                }
                TestItemOfTemperature.TestItemOfUniformity.Error = rangeSum / TestData.Profile.Cycles;
                TestItemOfTemperature.TestItemOfUniformity.ErrorStr = DecimalDigitsRound.Round(TestItemOfTemperature.TestItemOfUniformity.Error, TemperatureDataDigits);
                TestItemOfTemperature.TestItemOfUniformity.Tolerance.SetToleranceValue(uniformityTolerance, TemperatureDataDigits);
                TestItemOfTemperature.TestItemOfUniformity.IsPassed();

                TemperatureRange stabilityTolerance = equipment.GetTemperatureToleranceOfStability();
                // Stability is half the center position's peak-to-peak value. Example: readings
                // from 49.8 to 50.2 give 0.2.
                TestItemOfTemperature.TestItemOfStability.Error = (values.Max() - values.Min()) / 2;
                TestItemOfTemperature.TestItemOfStability.ErrorStr = DecimalDigitsRound.Round(TestItemOfTemperature.TestItemOfStability.Error, TemperatureDataDigits);
                TestItemOfTemperature.TestItemOfStability.Tolerance.SetToleranceValue(stabilityTolerance, TemperatureDataDigits);
                TestItemOfTemperature.TestItemOfStability.IsPassed();
                TestItemOfTemperature.IsShowResult = true;
            }

            // Humidity repeats the three calculations on the humidity center and humidity
            // positions. Its tolerances are applied through SetSingleToleranceValue with the
            // range's lower and upper bounds.
            PositionPointDataBase humidityCenter = HumidityPositionPointDatas.FirstOrDefault(t => t.Tag == HumidityCenterPointTag);
            if (humidityCenter != null)
            {
                var values = humidityCenter.Datas.Select(t => t.Value);
                HumidityRange deviationTolerance = equipment.GetHumidityTolerance();
                TestItemOfHumidity.TestItemOfDeviation.Error = HumiditySetPoint - values.Average();
                TestItemOfHumidity.TestItemOfDeviation.ErrorStr = DecimalDigitsRound.Round(TestItemOfHumidity.TestItemOfDeviation.Error, HumidityDataDigits);
                TestItemOfHumidity.TestItemOfDeviation.Tolerance.SetSingleToleranceValue(deviationTolerance.Lower, deviationTolerance.Upper, HumidityDataDigits);
                TestItemOfHumidity.TestItemOfDeviation.IsPassed();

                double rangeSum = 0;
                HumidityRange uniformityTolerance = equipment.GetHumidityToleranceOfUniformity();
                for (int i = 0; i < TestData.Profile.Cycles; i++)
                {
                    var cycleValues = HumidityPositionPointDatas.Select(t => t.Datas[i].Value);
                    rangeSum += cycleValues.Max() - cycleValues.Min();
                }
                TestItemOfHumidity.TestItemOfUniformity.Error = rangeSum / TestData.Profile.Cycles;
                TestItemOfHumidity.TestItemOfUniformity.ErrorStr = DecimalDigitsRound.Round(TestItemOfHumidity.TestItemOfUniformity.Error, HumidityDataDigits);
                TestItemOfHumidity.TestItemOfUniformity.Tolerance.SetSingleToleranceValue(uniformityTolerance.Lower, uniformityTolerance.Upper, HumidityDataDigits);
                TestItemOfHumidity.TestItemOfUniformity.IsPassed();

                HumidityRange stabilityTolerance = equipment.GetHumidityToleranceOfStability();
                TestItemOfHumidity.TestItemOfStability.Error = (values.Max() - values.Min()) / 2;
                TestItemOfHumidity.TestItemOfStability.ErrorStr = DecimalDigitsRound.Round(TestItemOfHumidity.TestItemOfStability.Error, HumidityDataDigits);
                TestItemOfHumidity.TestItemOfStability.Tolerance.SetSingleToleranceValue(stabilityTolerance.Lower, stabilityTolerance.Upper, HumidityDataDigits);
                TestItemOfHumidity.TestItemOfStability.IsPassed();
                TestItemOfHumidity.IsShowResult = true;
            }
            return true;
        }
        public override void ClearResultData()
        {
            // Both items are null until InitializeItems runs, hence the guards.
            if (TestItemOfTemperature != null)
                TestItemOfTemperature.ClearResult();
            if (TestItemOfHumidity != null)
                TestItemOfHumidity.ClearResult();
            foreach (PositionPointDataBase positiondata in TemperaturePositionPointDatas)
            {
                positiondata.ClearResult();
            }
            foreach (PositionPointDataBase positiondata in HumidityPositionPointDatas)
            {
                positiondata.ClearResult();
            }
            // Clearing returns Passed to its no-result state after every position's readings are
            // cleared.
            Passed = null;
        }
        public override void InitializeItems()
        {
            // Creates each item with its check flag taken from the collect flags, or updates the
            // flag on an existing item, so IsValidData follows the current collection setting.
            if (TestItemOfTemperature == null)
                TestItemOfTemperature = new JJF1101_2003CurrencyTestDataItem("SpaceTemperature", IsCollectTemperatureData);
            else
                TestItemOfTemperature.IsCheck = IsCollectTemperatureData;

            if (TestItemOfHumidity == null)
                TestItemOfHumidity = new JJF1101_2003CurrencyTestDataItem("SpaceHumidity", IsCollectHumidityData);
            else
                TestItemOfHumidity.IsCheck = IsCollectHumidityData;
        }
        public override bool IsValidData()
        {
            // Only lists whose item is checked are validated. Both items must exist, which
            // InitializeItems ensures.
            if (TestItemOfTemperature.IsCheck)
            {
                foreach (PositionPointDataBase positiondata in TemperaturePositionPointDatas)
                {
                    // A single NaN reading in any position invalidates the whole set point.
                    if (positiondata.Datas.Any(t => double.IsNaN(t.Value)))
                        return false;
                }
            }
            if (TestItemOfHumidity.IsCheck)
            {
                foreach (PositionPointDataBase positiondata in HumidityPositionPointDatas)
                {
                    if (positiondata.Datas.Any(t => double.IsNaN(t.Value)))
                        return false;
                }
            }
            return true;
        }
    }
}
