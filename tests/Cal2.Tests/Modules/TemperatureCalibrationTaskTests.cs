using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Cal2.Core;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// A Pt100 task from the Calibration Center's new temperature task dialog (294) on a copy of the
    /// factory database, to the record the profile's data program (093, JJG 229-2010) stores from
    /// the Center's task data, with the readings typed in (reference ℃, the Pt100's Ω). The run
    /// (TemperatureCalTaskManager's dashboard and devices) is WPF and stays out.
    /// </summary>
    [Collection("ModuleBase")]
    public class TemperatureCalibrationTaskTests
    {
        [Fact]
        public void ANewRtdTaskGetsItsRecordCorrectionsAndResultStored()
        {
            using (new FactoryDatabaseCopy("TemperatureCalibrationTaskTests"))
            {
                // The RTD profile (183's editor). The factory database has no system device: the
                // virtual switch is saved as device management saves one (162) and put in a
                // temperature solution as the solution center does; an RTD needs a multi-channel one.
                UUTConfiguration profile = FactoryDatabaseCopy.NewProfile(200, 200200, "Cal2Temperature_RTDTestProgramVM",
                    "Cal2DataProgram_JJG229_2010_RTDDataProgramViewModel", "RTD");
                Assert.True(DeviceDAO.Save(new ConfigurableDevice { DeviceName = "Switch", Manufacturer = "-", DeviceTypeID = 6520, IsEnable = true, CreateDate = DateTime.Now, UpdateDate = DateTime.Now,
                    AssemblyEntry = "Cal2.Device.VirtualMultiplexChannelSwitch.VirtualMultiplexChannelSwitch, Cal2" }, true));
                TestConfigurationGlobal.AllConfigurableDeviceList = DeviceDAO.GetAllDevices();
                var solution = new NewTestSolution { Code = "T-1", Name = "Bath", SolutionType = 200, IsEnable = true, IsLabSolution = true, Scopes = "", CreateDate = DateTime.Now, UpdateDate = DateTime.Now };
                solution.LoadConfig(TestConfigurationGlobal.AllConfigurableDeviceList);
                var solutionSwitch = (ConfigurableDevice)TestConfigurationGlobal.AllConfigurableDeviceList.Single().Clone();
                solutionSwitch.InnerConfigID = Cal2Guid.NewGuid();
                solution.SolutionDeviceList.Add(solutionSwitch);
                solution.SolutionConfigs.Single(t => t.InterfaceInfo.InterfaceID == "IMultiplexChannelSwitch").InterfaceSolutionDevices.Add(solutionSwitch);
                solution.SaveConfig();
                FactoryDatabaseCopy.SaveSubscribed(solution);

                // The dialog as the Center opens it for the RTD type; the Pt100 as the UUT editor
                // fills it in (graduation, range, ±0.3 ℃, digits, its default α tolerance).
                UUTType rtd = UUTTypeHelper.GetUUTType(200200);
                var dialog = new NewTemperatureCalTaskViewModel(new TemperatureCalTask { UUTType = rtd }, true);
                Assert.Equal(profile.ID, dialog.SelectedUUTConfiguration.ID);
                Assert.Equal("℃", dialog.SelectedSetPointUnit.Display);
                var uut = new UUT { CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(200), CurrentUUTType = rtd, Name = "Pt100", FactoryNo = "P-1" };
                Assert.Equal("Pt100(385)", uut.UUTSubType.Name);
                uut.InputSignalLRV = -50;
                uut.InputSignalURV = 150;
                uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
                uut.ToleranceSpan = 0.3;
                uut.UUTResolution = 2;
                uut.UUTResolution2 = 3;
                RTDInfo.SetDefaultDeltaTCRTolerance(uut);
                dialog.HandleNewUUT(new[] { (RTDInfo)UUTBaseInfo.CreateInstance(uut) });
                dialog.Task.TaskName = "Pt100 P-1";
                Assert.Equal(new[] { 0d, 100d }, dialog.TestItemOfIndicator.TestItem.Points.Select(t => t.SetPoint));
                Assert.All(dialog.TestItemOfIndicator.TestItem.Points, t => Assert.Equal(solution.ID, t.SelectedTestSolution.ID));
                Assert.True(dialog.OKCommand.CanExecute(null));
                dialog.OKCommand.Execute(null);

                // The Center's task data (148 OpenTemperatureTaskData): the data program stores the
                // task's record.
                TemperatureCalTask task = CalibrationTaskDataDAO.GetTaskByID(dialog.Task.TaskID, true, false);
                Assert.Equal(TemperatureCalTaskStatus.Pending, task.Status);
                object located;
                Assert.True(ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(task.CalConfiguration.DataProcessorDefinition.DataProgram, out located));
                var dataProgram = Assert.IsType<JJG229_2010_RTDDataProgramViewModel>(located);
                var record = new CalibrationRecord { UUTConfiguration = task.CalConfiguration };
                record.JJGCalibrationMode = (task.CalConfiguration.StandardType == IndustryStandardType.JJG) ? GlobalParam.Instance.IsCalibrationMode : true;
                Assert.True(dataProgram.InitializeCalibrationRecordByCalTask(record, task));
                Assert.Single(CalibrationDataDAO.GetCalibrationRecordByTemperatureTaskID(task.TaskID));

                // The reference at 0.02 and 100.05 ℃, the Pt100 at 100.050 and 138.600 Ω; saved as
                // the save command saves before its message box (a dispatcher call Mono lacks).
                string[,] readings = { { "0.02", "100.050" }, { "100.05", "138.600" } };
                for (int i = 0; i < 2; i++)
                {
                    var point = (TemperatureDUTSetPointDataFinalResultBase)dataProgram.AsFoundTestDataViewModel.SetPointDatas[i].UUTSetPointDataList[0];
                    var data = (RTDSetPointData)point.RoundTripSetPointData[0].AscSetPointData;
                    data.RefTemperatureData.ToList().ForEach(t => t.BindingString = readings[i, 0]);
                    data.UUTData.ToList().ForEach(t => t.BindingString = readings[i, 1]);
                }
                MethodInfo save = typeof(TemperatureDataProgramViewModelBase).GetMethod("Save", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(bool) }, null);
                Assert.True((bool)save.Invoke(dataProgram, new object[] { false }));

                // Read back: the resistance brought to the set point, the error and its correction,
                // α from R(100)/R(0), the result; the task is finished.
                CalibrationRecord stored = Assert.Single(CalibrationDataDAO.GetCalibrationRecordByTemperatureTaskID(task.TaskID));
                Assert.Equal(CalibrationRecordTestItemStatus.Pass, stored.CalibrationInfo.CalibrationResult);
                var testData = Assert.IsType<JJG229_2010_TestData>(stored.AsFoundData);
                var points = testData.TestItemOfIndicator.SetPointDatas.Select(t => (RTDSetPointData)t.RoundTripSetPointData[0].AscSetPointData).ToArray();
                Assert.Equal(new[] { 100.042, 138.581 }, points.Select(t => Math.Round(t.e, 3)));
                Assert.Equal(new[] { 0.11, 0.20 }, points.Select(t => Math.Round(t.Delta_t, 2)));
                Assert.Equal(new[] { "-0.11", "-0.20" }, points.Select(t => t.CorrectedString_t));
                Assert.Equal("0.003852", testData.TestItemOfIndicator.TestItemOfDeltaTCR.TCRStr);
                Assert.Equal(TemperatureCalTaskStatus.Finished, CalibrationTaskDataDAO.GetTaskByID(task.TaskID, false, false).Status);
            }
        }

        [Fact]
        public void ASingleRecordGetsItsChecksAndUutSyncedIntoItsAsFoundData()
        {
            // The data program reads its customers from the database.
            using (new FactoryDatabaseCopy("TemperatureCalibrationTaskTests"))
            {
                // One thermocouple with as-found and as-left data (JJG 351-1996): the appearance
                // check edited on the record's data and its UUT info reach the as-found data too.
                var record = new CalibrationRecord { UUTInfo = new CheapMetalTCInfo() };
                record.AsFoundData = new JJG351_1996_TestData(null, null, null);
                record.AsLeftData = new JJG351_1996_TestData(null, null, null);
                var dataProgram = new JJG351_1996_CheapMetalTCDataProgramViewModel
                {
                    CalibrationRecords = new ObservableCollection<CalibrationRecord> { record },
                    CalRecord = record,
                    AsFoundTestDataViewModel = new TemperatureTestDataViewModel(),
                    AsLeftTestDataViewModel = new TemperatureTestDataViewModel(),
                };

                MethodInfo sync = typeof(JJG351_1996_CheapMetalTCDataProgramViewModel).GetMethod("SynchronousTestData", BindingFlags.NonPublic | BindingFlags.Instance);
                sync.Invoke(dataProgram, null);

                var asFound = (JJG351_1996_TestData)record.AsFoundData;
                Assert.Same(((JJG351_1996_TestData)record.TestData).TestItemOfAppearanceCheck, asFound.TestItemOfAppearanceCheck);
                Assert.Same(record.UUTInfo, asFound.UUTInfo);
            }
        }

        [Fact]
        public void ARecordWithoutTestDataStillGetsItsInstrumentRow()
        {
            // A record with no test data yet keeps its own device details in the instrument table
            // and gets channel 1.
            using (new FactoryDatabaseCopy("TemperatureCalibrationTaskTests"))
            {
                var dataProgram = new TemperatureSwitchDataProgramViewModel();
                var record = new CalibrationRecord { UUTInfo = new TemperatureUUTInfo() };
                dataProgram.CalibrationRecords.Add(record);
                typeof(TemperatureDataProgramViewModelBase).GetMethod("InitializeTable", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dataProgram, null);
                DUTInfoTitle title = Assert.Single(dataProgram.DUTInfoTitles);
                Assert.Same(record.UUTInfo, title.UUTInfo);
                Assert.Equal(1, record.UUTInfo.SequenceNumber);
            }
        }

        [Fact]
        public void TheBValueTestTurnsCoefficientsOnWithAsFoundSwitchedOff()
        {
            // The first thermistor tests its B value; its as-found data is switched off.
            using (new FactoryDatabaseCopy("TemperatureCalibrationTaskTests"))
            {
                var uutInfo = new ThermistorThermometerInfo { Accuracy = new TemperatureAccuracy { IsThermistorTestBValue = true } };
                var dataProgram = new ThermistorThermometerDataProgramViewModel();
                dataProgram.CalibrationRecords.Add(new CalibrationRecord { UUTInfo = uutInfo });
                Assert.True(dataProgram.IsEnableCoefficient);
            }
        }

        [Fact]
        public void AControllerWithoutSetPointsLeavesTheErrorChartUndrawn()
        {
            // A temperature controller whose indicator item has no set points yet.
            using (new FactoryDatabaseCopy("TemperatureCalibrationTaskTests"))
            {
                var uutInfo = new TemperatureIndicationController();
                var testData = new JJG874_2007_TestData(uutInfo, null, new ObservableCollection<CalibrationItem>());
                Assert.Empty(testData.TestItemOfIndicator.SetPointDatas);
                var dataProgram = new JJG874_2007_TemperatureIndicationControllerDataProgramViewModel { UUTIndex = 1 };
                dataProgram.CalibrationRecords.Add(new CalibrationRecord { UUTInfo = uutInfo, AsFoundData = testData });
                dataProgram.RefreshErrorLineData();
            }
        }
    }
}
