using System;
using System.Collections.ObjectModel;
using System.Threading;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// Panels of 154's process test programs on a copy of the factory database, each on the
    /// instantaneous flowmeter program with the profile of its own instrument; the user's buttons
    /// are the panel's methods.
    /// </summary>
    [Collection("ModuleBase")]
    public class ProcessTestPanelTests
    {
        [Fact]
        public void ReadInstrumentShowsTheFlowmetersAveragedOutputAsItsReading()
        {
            using (new FactoryDatabaseCopy("ProcessTestPanelTests"))
            {
                var program = ProgramWith(new FLOWInstantaneousFlowmetersCalibrationProfile { CollectionTimes = 1 });
                var panel = new InstantaneousFlowmeterTestPanelViewModel(new FLOWInstantaneousFlowmetersGaugeInfo(), program.TestConfiguration, program);
                program.MultimeterValueCollection.Add(PhysicalQuantity.CreateRightInstance(12.0, "mA"));
                program.MultimeterValueCollection.Add(PhysicalQuantity.CreateRightInstance(12.2, "mA"));

                // Read Instrument: the meter's average is the reading that Take Reading confirms.
                panel.ManualCollectData();
                DateTime end = DateTime.Now.AddSeconds(10);
                while (!panel.IsOnceCollectionFinished && DateTime.Now < end)
                    Thread.Sleep(20);

                Assert.Equal(12.1, panel.UUTDisplayValue, 6);
            }
        }

        [Fact]
        public void ASwitchValueTypedOnTheWayDownIsStoredAsTheResetValue()
        {
            using (new FactoryDatabaseCopy("ProcessTestPanelTests"))
            {
                var profile = new Pro_TemperatureSwitchCalibrationProfile { SwitchCycle = 1 };
                profile.SwitchPoints = new ObservableCollection<CalibrationPointInfo> { new ProNew_SwitchCalibrationPointInfo(100, "℃") };
                var program = ProgramWith(profile);
                var panel = new TemperatureSwitchTestPanelViewModel(new Pro_TemperatureSwitchGaugeInfo(), program.TestConfiguration, program);
                var cycle = (Pro_TemperatureSwitch_SingleCyclePointData)((Pro_TemperatureSwitch_TestData)panel.UUTTestData).SwitchProcessData[0].GetSetPointData(0);

                // The switch resets at 98.5 on the descending stroke; the operator types it and goes on.
                panel.PointIndex = 0;
                panel.CycleIndex = 1;
                panel.CurrentTestStroke = TestStroke.Desc;
                panel.IsSwitchOccurred = true;
                cycle.ResetValueStr = "98.5";
                panel.NextCalPoint();

                Assert.Equal(98.5, cycle.ResetValue);
                Assert.True(double.IsNaN(cycle.SetValue));
            }
        }

        /// <summary>The program a panel belongs to, with the profile it calibrates by.</summary>
        private static InstantaneousFlowmeterTestProgramViewModel ProgramWith(CalibrationProfileBase profile)
        {
            var program = new InstantaneousFlowmeterTestProgramViewModel();
            program.TestConfiguration = new TestProgramConfiguration { Configuration = new UUTConfiguration(), Profile = profile };
            program.CalibrationProfile = profile;
            return program;
        }
    }
}
