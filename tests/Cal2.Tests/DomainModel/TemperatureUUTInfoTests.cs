using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Selbera.Domain.Thermology;
using Selbera.Domain.Electricity;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// The header data of temperature instruments (054): the transmitter's transfer function read
    /// back from its output, and the SPRT's sub-ranges found from its calibration points.
    /// </summary>
    public class TemperatureUUTInfoTests
    {
        [Fact]
        public void ASquareTransmitterOutputIsReadBackAsTheTemperatureThatGaveIt()
        {
            // 0~100 ℃ to 4~20 mA, square: 50 ℃ gives 4 + 0.5² × 16 = 8 mA, and 8 mA is 50 ℃.
            TemperatureTransmitterInfo uut = new TemperatureTransmitterInfo
            {
                MeasureRange = new TemperatureRange(0, 100, TemperatureUnit.C),
                OutputSignal = new Signal { LRV = 4, URV = 20, Unit = "mA", Type = SignalType.ElectricSignal },
                TransferFunction = TransferFunction.Square,
            };

            Assert.Equal(8, uut.TemperatureToOutputSignal(50), 9);
            Assert.Equal(50, uut.OutputSignalToTemperature(8), 9);
        }

        [Fact]
        public void ASetPointBelowEveryCustomRangeTakesTheFirstTemperatureRow()
        {
            // The first row is a voltage row (mV tolerance), the second the only temperature row,
            // ±0.5 ℃ over 100~200 ℃. At -10 ℃ no row holds the point, so the nearest temperature
            // row gives the band, never the voltage row.
            TemperatureTolerance voltageRow = new TemperatureTolerance
            {
                Range = new TemperatureRange(0, 100, TemperatureUnit.C),
                Type = TemperatureToleranceType.Voltage,
                ToleranceUnit = VoltageUnit.mV,
                DownToleranceFormula = "0.01",
            };
            TemperatureTolerance temperatureRow = new TemperatureTolerance
            {
                Range = new TemperatureRange(100, 200, TemperatureUnit.C),
                Type = TemperatureToleranceType.Temperature,
                ToleranceUnit = TemperatureUnit.C,
                DownToleranceFormula = "0.5",
            };
            TemperatureTransmitterInfo uut = new TemperatureTransmitterInfo
            {
                MeasureRange = new TemperatureRange(-50, 200, TemperatureUnit.C),
                Accuracy = new TemperatureAccuracy
                {
                    Type = TemperatureAccuracyType.Custom,
                    CustomTolerance = new CustomTemperatureTolerance
                    {
                        Tolerances = new ObservableCollection<TemperatureTolerance> { voltageRow, temperatureRow },
                    },
                },
            };

            TemperatureRange band = uut.GetTolerance(new Temperature(-10, TemperatureUnit.C));

            Assert.Equal(0.5, band.Upper.Value, 9);
            Assert.Equal(TemperatureUnit.C, band.Upper.Unit);
        }

        [Fact]
        public void MercuryAndGalliumPointsGiveTheLowRangeTypeB()
        {
            SPRT_HR_Type hrType;
            SPRT_LR_Type lrType;
            SPRTInfo.GetSPRTType(new List<double> { 29.765, 0.01, -38.834 }, out hrType, out lrType);

            Assert.Equal(SPRT_HR_Type.V_1, hrType);
            Assert.Equal(SPRT_LR_Type.B, lrType);
        }
    }
}
