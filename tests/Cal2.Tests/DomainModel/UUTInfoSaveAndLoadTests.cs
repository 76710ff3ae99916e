using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Domain.Thermology;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// Instrument header data (054) saved into its UUT record and read back from it, as the
    /// instrument editor and the calibration programs do, and a transmitter's pressure to output
    /// conversion before an output signal is set.
    /// </summary>
    [Collection("ModuleBase")]
    public class UUTInfoSaveAndLoadTests
    {
        [Fact]
        public void ATransmitterWithoutAnOutputSignalPassesThePressureThrough()
        {
            // 0~100 kPa, no output signal chosen yet: 25 kPa stays 25.
            PressureTransmitterInfo transmitter = new PressureTransmitterInfo { Range = new PressureRange(0, 100, "kPa") };
            Assert.Equal(25, transmitter.PressureToEMF(25), 9);
        }

        [Fact]
        public void AControllersToleranceTypeIsSavedAndReadBack()
        {
            // A controller graded against a fixed ±1 ℃ rather than 1 % of its span.
            Pro_TemperatureControllerInfo controller = new Pro_TemperatureControllerInfo { ToleranceType = AccuracyType.FixedValue };
            Pro_TemperatureControllerInfo reloaded = new Pro_TemperatureControllerInfo(controller.ConvertToUUT());
            Assert.Equal(AccuracyType.FixedValue, reloaded.ToleranceType);
        }

        [Fact]
        public void AThermistorsBValueTestSwitchedOffIsSavedWithItsResistanceTolerance()
        {
            // A saved thermistor that tests its B value (±0.5 resistance, ±1 % B); the user
            // switches the B value test off, sets the resistance tolerance to 0.2 and saves.
            UUT record = new UUT { CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(200), CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_THERMISTOR),
                IsTestBValue = true, OutputSignalLRV = 0.5, OutputSignalURV = 1 };
            ThermistorThermometerInfo thermistor = new ThermistorThermometerInfo(record);
            thermistor.Accuracy.IsThermistorTestBValue = false;
            thermistor.Accuracy.ResistanceTolerance = 0.2;
            ThermistorThermometerInfo reloaded = new ThermistorThermometerInfo(thermistor.ConvertToUUT());
            Assert.False(reloaded.Accuracy.IsThermistorTestBValue);
            Assert.Equal(0.2, reloaded.Accuracy.ResistanceTolerance, 9);
        }

        [Fact]
        public void ATemperatureSwitchKeepsTheConfigurationOfItsRecord()
        {
            // A K thermocouple switch in ℉, -50~150, resolution 0.1, 0.5 % of span.
            UUT record = new UUT { InputTC_RTD_SignalObject = TC_RTD_SignalType.K, TemperatureUnitObject = TemperatureUnit.F,
                InputSignalLRV = -50, InputSignalURV = 150, Resolution = 0.1, ToleranceSpan = 0.5 };
            Pro_TemperatureSwitchGaugeInfo temperatureSwitch = new Pro_TemperatureSwitchGaugeInfo(record);
            Assert.Equal(TC_RTD_SignalType.K.ID, temperatureSwitch.TC_RTD_SignalTypeSeleted.ID);
            Assert.Equal(TemperatureUnit.F.Display, temperatureSwitch.UnitSelected.Display);
            Assert.Equal(-50, temperatureSwitch.DownValue, 9);
            Assert.Equal(150, temperatureSwitch.UpValue, 9);
            Assert.Equal(0.1, temperatureSwitch.Resolution, 9);
            Assert.Equal(0.5, temperatureSwitch.FullScaleAccuracy, 9);
        }
    }
}
