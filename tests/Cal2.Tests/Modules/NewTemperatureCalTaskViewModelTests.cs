/*
 * Builds the new temperature task dialog for the RTD type on a factory database copy and checks
 * two of its rules: a UUT can still be added after every test item is disabled, and the set point
 * unit can be set to null on a task that already has a profile. NewRtdDialog must run inside the
 * copy's scope, since it saves a profile, a switch device and a solution before creating the
 * dialog. NewPt100 builds the UUT info object that HandleNewUUT accepts.
 */
using System;
using System.Linq;
using Cal2.Core;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// The Calibration Center's new temperature task dialog (294) for a Pt100 on a copy of the
    /// factory database.
    /// </summary>
    [Collection("ModuleBase")]
    public class NewTemperatureCalTaskViewModelTests
    {
        private static NewTemperatureCalTaskViewModel NewRtdDialog()
        {
            // The RTD profile and a temperature solution with a multi-channel switch, as in
            // TemperatureCalibrationTaskTests.
            FactoryDatabaseCopy.NewProfile(200, 200200, "Cal2Temperature_RTDTestProgramVM",
                "Cal2DataProgram_JJG229_2010_RTDDataProgramViewModel", "RTD");
            // Save must succeed; AssemblyEntry names the virtual switch type the program creates
            // for this device.
            Assert.True(DeviceDAO.Save(new ConfigurableDevice { DeviceName = "Switch", Manufacturer = "-", DeviceTypeID = 6520, IsEnable = true, CreateDate = DateTime.Now, UpdateDate = DateTime.Now,
                AssemblyEntry = "Cal2.Device.VirtualMultiplexChannelSwitch.VirtualMultiplexChannelSwitch, Cal2" }, true));
            // Reloads the global device list so it holds the switch just saved.
            TestConfigurationGlobal.AllConfigurableDeviceList = DeviceDAO.GetAllDevices();
            var solution = new NewTestSolution { Code = "T-1", Name = "Bath", SolutionType = 200, IsEnable = true, IsLabSolution = true, Scopes = "", CreateDate = DateTime.Now, UpdateDate = DateTime.Now };
            solution.LoadConfig(TestConfigurationGlobal.AllConfigurableDeviceList);
            // Single throws unless the list holds exactly one device; the clone gets its own
            // InnerConfigID so the solution's copy is distinct from the stored device.
            var solutionSwitch = (ConfigurableDevice)TestConfigurationGlobal.AllConfigurableDeviceList.Single().Clone();
            solutionSwitch.InnerConfigID = Cal2Guid.NewGuid();
            solution.SolutionDeviceList.Add(solutionSwitch);
            // The switch is also attached to the solution's IMultiplexChannelSwitch slot; Single
            // throws if that slot is missing or repeated.
            solution.SolutionConfigs.Single(t => t.InterfaceInfo.InterfaceID == "IMultiplexChannelSwitch").InterfaceSolutionDevices.Add(solutionSwitch);
            // SaveConfig runs after both additions so the saved configuration includes the switch.
            solution.SaveConfig();
            FactoryDatabaseCopy.SaveSubscribed(solution);
            // The dialog gets a task whose UUT type is the RTD type set up above.
            return new NewTemperatureCalTaskViewModel(new TemperatureCalTask { UUTType = UUTTypeHelper.GetUUTType(200200) }, true);
        }

        private static RTDInfo NewPt100(string factoryNo)
        {
            UUTType rtd = UUTTypeHelper.GetUUTType(200200);
            var uut = new UUT { CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(200), CurrentUUTType = rtd, Name = "Pt100", FactoryNo = factoryNo };
            // The range is -50 to 150 with a fixed tolerance of 0.3; CreateInstance turns the UUT
            // into its info object, cast to RTDInfo.
            uut.InputSignalLRV = -50;
            uut.InputSignalURV = 150;
            uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
            uut.ToleranceSpan = 0.3;
            uut.UUTResolution = 2;
            uut.UUTResolution2 = 3;
            return (RTDInfo)UUTBaseInfo.CreateInstance(uut);
        }

        [Fact]
        public void AUUTIsAddedWhileNoTestItemIsEnabled()
        {
            using (new FactoryDatabaseCopy("NewTemperatureCalTaskViewModelTests"))
            {
                var dialog = NewRtdDialog();
                dialog.HandleNewUUT(new[] { NewPt100("P-1") });
                // Every test item is disabled only after the first UUT is in, which is the case
                // under test.
                dialog.TestItemViewModels.ToList().ForEach(t => t.TestItem.IsEnable = false);

                dialog.HandleNewUUT(new[] { NewPt100("P-2") });

                // Both factory numbers must be in the task's list, in the order added.
                Assert.Equal(new[] { "P-1", "P-2" }, dialog.Task.UUTList.Select(t => t.FactoryNo));
            }
        }

        [Fact]
        public void TheSetPointUnitIsClearedOnALoadedTask()
        {
            using (new FactoryDatabaseCopy("NewTemperatureCalTaskViewModelTests"))
            {
                var dialog = NewRtdDialog();
                // The profile must exist, so the null below is applied to a loaded task rather
                // than an empty one.
                Assert.NotNull(dialog.Task.CalProfile);

                // Setting null must stick and not be replaced by a default unit.
                dialog.SelectedSetPointUnit = null;

                Assert.Null(dialog.SelectedSetPointUnit);
            }
        }
    }
}
