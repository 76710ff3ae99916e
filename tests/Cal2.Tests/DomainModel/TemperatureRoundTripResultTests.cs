using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase;
using TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// The result of one temperature point from its round trips (054): the volatility limit of a
    /// standard platinum resistance thermometer point and the hysteresis of a digital thermometer.
    /// </summary>
    [Collection("ModuleBase")]
    public class TemperatureRoundTripResultTests
    {
        [Fact]
        public void TheVolatilityLimitIsTheVolatilityToleranceOfTheRoundTrip()
        {
            SPRTInfo uut = new SPRTInfo
            {
                UUTType = new UUTType { UUTTypeID = UUTTypeConstant.T_SPRT },
                Accuracy = new TemperatureAccuracy { Level = TemperatureUUTCalibrationLevel.WorkingStandard },
                MeasureRange = new TemperatureRange(0, 420, TemperatureUnit.C),
            };
            JJG160_2007_TestData record = new JJG160_2007_TestData(uut, new TemperatureCalibrationProfile(), new ObservableCollection<CalibrationItem>());
            GeneralTemperatureTaskCalPointInfo setPoint = new GeneralTemperatureTaskCalPointInfo(100, "℃");
            SPRTSetPointDataFinalResult point = new SPRTSetPointDataFinalResult(setPoint, record);

            // The round trip moved 0.3 mK within ±0.5 mK; its reading may be 2 mK off.
            SPRTRoundTripSetPointData trip = new SPRTRoundTripSetPointData(setPoint, record, new List<SetPointDataTripType>());
            trip.MaxVolatility = 0.3;
            trip.ToleranceOfVolatility = new ToleranceValue { Lower = -0.5, Upper = 0.5 };
            trip.ToleranceOfMaxReadingError = new ToleranceValue { Lower = -2, Upper = 2 };
            point.RoundTripSetPointData.Add(trip);

            point.CalculateIndicatorResult();
            Assert.Equal(0.3, point.MaxVolatility, 9);
            Assert.Equal(0.5, point.ToleranceOfMaxVolatility.Upper, 9);
        }

        [Fact]
        public void TheHysteresisKeepsTheDigitsOfTheAverages()
        {
            // A digital thermometer reading to 0.01 ℃ within ±0.1 ℃; without analogue output it
            // has no electrical resolution, so its general digits differ from its 2 temperature digits.
            TemperatureIndicatorCalibrationItem indicator = new TemperatureIndicatorCalibrationItem { Cycles = 1 };
            GeneralTemperatureTaskCalPointInfo setPoint = indicator.NewPoint(100, "℃");
            setPoint.TestGroupProgress.Add(new TestGroupProgress(1, true));
            indicator.Points.Add(setPoint);
            TemperatureCalibrationProfile profile = new TemperatureCalibrationProfile { PointDivisionMethod = CalibrationPointDivisionMethod.Symmetric };
            profile.TestItems.Add(indicator);
            DigitalThermometerInfo uut = new DigitalThermometerInfo
            {
                Resolution = 0.01,
                MeasureRange = new TemperatureRange(0, 200, TemperatureUnit.C),
                Accuracy = new TemperatureAccuracy { Type = TemperatureAccuracyType.FixedValue, Value = 0.1 },
            };
            DigitalThermometerTestData record = new DigitalThermometerTestData(uut, profile, new ObservableCollection<CalibrationItem>());
            TemperatureDUTRoundTripSetPointDataBase trip = record.TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0];

            // Against a reference of 100.00 ℃ it reads 100.05 up and 99.92 down: 0.13 ℃ apart.
            foreach (ThermometerSetPointDataBase data in new[] { trip.AscSetPointData, trip.DescSetPointData })
                data.RefTemperatureData[0].BindingString = "100.00";
            ((ThermometerSetPointDataBase)trip.AscSetPointData).UUTData[0].BindingString = "100.05";
            ((ThermometerSetPointDataBase)trip.DescSetPointData).UUTData[0].BindingString = "99.92";
            trip.AssignmentData();

            Assert.True(trip.Calculate());
            Assert.Equal(0.13, trip.HysteresisError, 9);
            Assert.False(trip.IsHysteresisErrorPassed);
        }
    }
}
