using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.ModuleBase;
using Xunit;
using TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// The verdict of one set point of a process record (054): an analogue temperature indicator
    /// (JJG 951-2000) and a temperature switch, from the readings entered at that point.
    /// </summary>
    [Collection("ModuleBase")]
    public class ProcessSwitchAndIndicatorPointTests
    {
        [Fact]
        public void AnAnalogueIndicatorPointFailsOnItsOwnHysteresis()
        {
            // A linear 0~100 ℃ indicator: readings may be 1 ℃ off, up and down 0.5 ℃ apart.
            Pro_JJG951_2000_TestData record = new Pro_JJG951_2000_TestData();
            Pro_AnalogueIndicator_SetPointData point = new Pro_AnalogueIndicator_SetPointData(record, new CalibrationPointInfo(50, "℃"));
            record.UUTInfo = new Pro_AnalogIndicatorGaugeInfo
            {
                ElectricSignalProcessingType = ElectricSignalProcessingType.Linear,
                SubUUTType = new UUTType { UUTTypeID = 40008010 },
            };
            record.UUTDecimalDigits = 1;
            record.ReferenceDecimalDigits = 2;
            record.ToleranceOfReading = 1.0;
            record.ToleranceOfHysteresis = 0.5;
            record.IsCheckHysteresisError = true;

            // Up 50.2 and down 49.4: errors of −0.2 and 0.6 pass, the hysteresis of 0.8 does not.
            Pro_AnalogueIndicator_SingleCyclePointData cycle = new Pro_AnalogueIndicator_SingleCyclePointData(record);
            cycle.AscRefZeroDeviationValue = 50.2;
            cycle.DescRefZeroDeviationValue = 49.4;
            point.SetPointDataList.Add(cycle);

            Assert.True(point.Calculate());
            Assert.Equal(0.8, point.MaxHysteresisError, 9);
            Assert.False(point.Passed);
        }

        [Fact]
        public void ATwoWaySwitchIsJudgedByItsLargerSetPointError()
        {
            // Set point 100 ℃ within ±0.5 ℃: it switches on at 100.1 ℃ but back at 99.2 ℃.
            Pro_TemperatureSwitch_TestData record = new Pro_TemperatureSwitch_TestData();
            record.UUTDecimalDigits = 1;
            record.ToleranceOfSetPoint = 0.5;
            Pro_TemperatureSwitch_SetPointData point = new Pro_TemperatureSwitch_SetPointData(record, new CalibrationPointInfo(100, "℃"));
            point.Type = PressureSwitchSetPointControlType.HighAndLow;
            point.MaxSwitchingValue = 5;
            Pro_TemperatureSwitch_SingleCyclePointData cycle = new Pro_TemperatureSwitch_SingleCyclePointData(record);
            cycle.SetValue = 100.1;
            cycle.ResetValue = 99.2;
            point.SetPointDataList.Add(cycle);

            Assert.True(point.Calculate());
            Assert.Equal(-0.8, point.MaxSetPointError, 9);
            Assert.False(point.Passed);
        }

        [Fact]
        public void ARecordedEmfReadsBackAsTheSameEmf()
        {
            // A Pt100 temperature switch: a 50 ℃ reference is 119.397 Ω.
            Pro_TemperatureSwitch_TestData record = new Pro_TemperatureSwitch_TestData();
            record.ReferenceDecimalDigits = 3;
            record.UUTInfo = new Pro_TemperatureSwitchGaugeInfo
            {
                InputSignalType = new UUTType { UUTTypeID = SubUUTTypeConstant.T_RTD_PT100_385 },
                InputSignalUnit = TemperatureUnit.C,
            };
            Pro_TemperatureSwitch_SingleCyclePointData cycle = new Pro_TemperatureSwitch_SingleCyclePointData(record);
            cycle.AscRefValueStr = cycle.DescRefValueStr = "50";
            Assert.Equal("119.397", cycle.AscRefEMFValueStr);

            // Taking the entered texts over converts the temperature once, not the EMF again.
            cycle.AssignmentData();
            Assert.Equal("119.397", cycle.AscRefEMFValueStr);
            Assert.Equal("119.397", cycle.DescRefEMFValueStr);
        }
    }
}
