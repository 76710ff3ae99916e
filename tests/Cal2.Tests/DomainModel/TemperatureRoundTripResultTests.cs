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
    }
}
