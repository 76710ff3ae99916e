using System;
using System.Linq;
using System.Reflection;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.ThermohygrometerCalBase;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base;
using Cal2.Wpf.Modules.ThermohygrometerTestProgram.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// A digital thermohygrometer task from the Calibration Center's new thermohygrometer task
    /// dialog (338) on a copy of the factory database, run as the Center hands it on (338's
    /// OnlineSolutionsManager: the solution's tab and the profile's JJF 1076-2020 test program of
    /// 271), readings typed in at each set point the tab picks, to the record the test program
    /// stores. The dashboard window and the chamber's devices are WPF and stay out.
    /// </summary>
    [Collection("ModuleBase")]
    public class ThermohygrometerCalibrationTaskTests
    {
        [Fact]
        public void ANewThermohygrometerTaskRunsToItsStoredRecord()
        {
            using (new FactoryDatabaseCopy("ThermohygrometerCalibrationTaskTests"))
            {
                // The profile and a chamber solution subscribed for thermohygrometers (the type
                // requires no interface of it; the readings are typed in). The system devices are
                // loaded as the login loads them (GlobalDAO.Initialize): none.
                UUTConfiguration profile = FactoryDatabaseCopy.NewProfile(600, 600010, "Cal2Thermohygrometer_JJF1076_2020_TestProgramVM",
                    "Cal2DataProgram_JJF1076_2020_DataProgramViewModel", "Thermohygrometers");
                TestConfigurationGlobal.AllConfigurableDeviceList = DeviceDAO.GetAllDevices();
                var solution = new NewTestSolution { Code = "H-1", Name = "Chamber", SolutionType = 600, IsEnable = true, IsLabSolution = true, Scopes = "", CreateDate = DateTime.Now, UpdateDate = DateTime.Now };
                solution.LoadConfig(TestConfigurationGlobal.AllConfigurableDeviceList);
                solution.SaveConfig();
                FactoryDatabaseCopy.SaveSubscribed(solution);

                // The dialog as the Center opens it for the type; the instrument as the UUT editor
                // hands it on (-20..60 ℃ and 0..100 %RH, one digit each, ±0.5 ℃ and ±3 %RH); a
                // temperature point at 30 ℃ and a humidity point at 20 ℃, 50 %RH.
                var dialog = new NewThermohygrometerCalTaskViewModel(new ThermohygrometerCalTask { UUTType = UUTTypeHelper.GetUUTType(600010) }, true);
                Assert.Equal(profile.ID, dialog.SelectedUUTConfiguration.ID);
                Assert.Equal(solution.ID, dialog.SelectedTestSolution.ID);
                var uut = new UUT { CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(600), CurrentUUTType = dialog.SelectedUUTType, Name = "TH", FactoryNo = "H-1",
                    InputSignalLRV = -20, InputSignalURV = 60, TemperatureUnitObject = dialog.SetPointTemperatureUnit, InputSignalLRV2 = 0, InputSignalURV2 = 100,
                    HumidityUnitObject = dialog.SetPointHumidityUnit, UUTResolution = 1, UUTResolution2 = 1, ToleranceFullSpan = 0.5, ToleranceFullSpan2 = 3 };
                typeof(NewThermohygrometerCalTaskViewModel).GetMethod("HandleNewUUT", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(UUT) }, null).Invoke(dialog, new object[] { uut });
                dialog.AddTemperatureSetPoint(dialog.TestItemOfIndicator);
                dialog.AddHumiditySetPoint(dialog.TestItemOfIndicator);
                dialog.TestItemOfIndicator.TestItem.Points[0].BindingSetPoint = "30";
                dialog.TestItemOfIndicator.TestItem.Points[1].BindingHumiditySetPoint = "50";
                dialog.Task.TaskName = "TH H-1";
                Assert.True(dialog.StartCalibrationCommand.CanExecute(null));
                dialog.StartCalibrationCommand.Execute(null);
                Assert.True(dialog.SelectedStartCalibration);

                // The Center reads the task again and hands it on: the solution's tab (as its
                // Initialize but for the chart, WPF pens), the task's test program found by the
                // profile's key.
                ThermohygrometerCalTask task = CalibrationTaskDataDAO.GetThermohygrometerCalTaskByID(dialog.Task.TaskID);
                var tab = new OnlineSolutionViewModel(task.CalProfile.SubscribedTestSolution, task.UUTType);
                tab.InitializeCommands();
                tab.InitializeWorkingSolution();
                OnlineSolutionsManager.Instance.DashboardViewModel.OnlineSolutionViewModelList.Add(tab);
                try
                {
                    Assert.True(tab.AddCalibrationTask(task));
                    var program = Assert.IsType<JJF1076_2020_TestProgramViewModel>(tab.TestProgramViewModels.Single());

                    // At each set point the tab picks (humidity point first), the reference's and the
                    // instrument's two readings typed in, then saved as the manual collection saves
                    // on OK (the run's threads and the chamber's devices stay out).
                    MethodInfo nextSetPoint = typeof(OnlineSolutionViewModel).GetMethod("GetNextSetPoint", BindingFlags.NonPublic | BindingFlags.Instance);
                    string[][] readings = { new[] { "20.1", "50.2", "20.3", "48.6" }, new[] { "30.2", "", "30.0", "" } };
                    foreach (string[] r in readings)
                    {
                        Assert.NotNull(nextSetPoint.Invoke(tab, null));
                        Assert.Same(program, tab.CurrentSetPointTestProgramViewModels.Single());
                        foreach (var data in program.REFTestPanel.CollectDataList) { data.TemperatureValueString = r[0]; data.HumidityValueString = r[1]; }
                        foreach (var data in program.DUTTestPanelList.Single().CollectDataList) { data.TemperatureValueString = r[2]; data.HumidityValueString = r[3]; }
                        program.SaveData();
                    }
                    Assert.Null(nextSetPoint.Invoke(tab, null));

                    // Read back: the corrections the program computed (reference mean less the
                    // instrument's), the result; the task is finished.
                    CalibrationRecord stored = Assert.Single(CalibrationDataDAO.GetCalibrationRecordByTemperatureTaskID(task.TaskID));
                    Assert.Equal(CalibrationRecordTestItemStatus.Pass, stored.CalibrationInfo.CalibrationResult);
                    var item = Assert.IsType<JJF1076_2020_TestData>(stored.AsFoundData).TestItemOfIndication;
                    var humidity = item.HumiditySetPointDatas.Single().IndicationPoint;
                    var temperature = item.TemperatureSetPointDatas.Single().IndicationPoint;
                    Assert.Equal(new[] { -0.2, 1.6, 0.2 }, new[] { humidity.StandardCorrectionValue.TemperatureValue.Value,
                        humidity.StandardCorrectionValue.HumidityValue.Value, temperature.StandardCorrectionValue.TemperatureValue.Value }.Select(t => Math.Round(t, 2)));
                    Assert.Equal(TemperatureCalTaskStatus.Finished, CalibrationTaskDataDAO.GetThermohygrometerCalTaskByID(task.TaskID).Status);
                }
                finally
                {
                    OnlineSolutionsManager.Instance.DashboardViewModel.OnlineSolutionViewModelList.Remove(tab);
                }
            }
        }

        [Fact]
        public void OneReferenceForTemperatureAndHumidityGivesTheHumidityDigits()
        {
            using (new FactoryDatabaseCopy("ThermohygrometerReferenceDigitsTests"))
            {
                // A reference thermohygrometer (humidity to one digit) named in the solution as both
                // its temperature sensor and its dew-point meter; the solution has no devices.
                var reference = new LabDevice { DeviceName = "Reference thermohygrometer" };
                reference.TechnicalIndicatorManager.SetTechnicalIndicator(new HygroGaugeTechnicalIndicator { DecimalDigits = 1 });
                reference.TechnicalSpecification = reference.TechnicalIndicatorManager.BuildXml();
                Assert.True(LabDeviceDAO.Save(reference));
                TestConfigurationGlobal.AllConfigurableDeviceList = DeviceDAO.GetAllDevices();
                var solution = new NewTestSolution { Code = "H-2", Name = "Chamber", SolutionType = 600, IsEnable = true, IsLabSolution = true, Scopes = "", CreateDate = DateTime.Now, UpdateDate = DateTime.Now };
                solution.LoadConfig(TestConfigurationGlobal.AllConfigurableDeviceList);
                solution.SaveConfig();
                FactoryDatabaseCopy.SaveSubscribed(solution);
                SubscribedTestSolutionDataView subscribed = SubscribedTestSolutionDataViewDAO.GetSubscribedTestSolutionView(TestConfigurationGlobal.ClientID, solution.ID);
                subscribed.DefaultReferenceTemperatureSensorID = subscribed.DefaultReferenceDewPointMeterID = reference.DeviceID;
                subscribed.ReferenceConfigXML = subscribed.BuildReferenceConfigXML();

                var tab = new OnlineSolutionViewModel(subscribed, UUTTypeHelper.GetUUTType(600010));
                tab.InitializeWorkingSolution();
                Assert.Equal(1, tab.RefHumidityDigits);
            }
        }
    }
}
