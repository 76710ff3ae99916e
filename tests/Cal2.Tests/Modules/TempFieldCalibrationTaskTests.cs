using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using Cal2.Core;
using Cal2.Core.Services;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Communications;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.ViewModels.SpaceTemperatureField;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TempFieldTestProgram;
using Cal2.Wpf.Modules.TempFieldTestProgram.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// An environmental test chamber's temperature-field task from the Calibration Center's new
    /// task dialog (294) on a copy of the factory database, run by the profile's program (250, JJF
    /// 1101-2003) as TempFieldCalTaskManager.StartTempFieldCalibration hands it on, the readings
    /// scanned by a stand-in acquisition device that the program creates from the solution's
    /// device, to the record it stores, started by its command. WPF pieces Mono lacks are left out
    /// where they stand: the dashboard window, the field model's drawing, the channel-setting
    /// window; the chart's lines run on the tests' WPF shim.
    /// </summary>
    [Collection("ModuleBase")]
    public class TempFieldCalibrationTaskTests
    {
        [Fact]
        public void AChamberTaskRunsOnScannedReadingsToItsStoredRecord()
        {
            using (new FactoryDatabaseCopy("TempFieldCalibrationTaskTests"))
            {
                // The profile, the acquisition device saved as device management saves one (the
                // device code of 114's SOLTAFEN685, which it stands in for) and put in a
                // temperature-field solution for its interface, as the solution center does.
                UUTConfiguration profile = FactoryDatabaseCopy.NewProfile(500, UUTTypeConstant.TF_ENVIRONMENTAL_TEST_EQUIPMENT, "Cal2TempField_EnvironmentalEquipmentTestProgramVM",
                    "Cal2DataProgram_JJF1101_2003_DataProgramViewModel", "Chambers");
                Assert.True(DeviceDAO.Save(new ConfigurableDevice { DeviceName = "Scanner", Manufacturer = "-", DeviceTypeID = 6535, IsEnable = true, CreateDate = DateTime.Now, UpdateDate = DateTime.Now,
                    AssemblyEntry = typeof(StandInTempFieldDevice).FullName + ", Cal2.Tests" }, true));
                TestConfigurationGlobal.AllConfigurableDeviceList = DeviceDAO.GetAllDevices();
                var solution = new NewTestSolution { Code = "F-1", Name = "Scanner", SolutionType = 500, IsEnable = true, IsLabSolution = true, Scopes = "", CreateDate = DateTime.Now, UpdateDate = DateTime.Now };
                solution.LoadConfig(TestConfigurationGlobal.AllConfigurableDeviceList);
                var solutionDevice = (ConfigurableDevice)TestConfigurationGlobal.AllConfigurableDeviceList.Single().Clone();
                solutionDevice.InnerConfigID = Cal2Guid.NewGuid();
                solution.SolutionDeviceList.Add(solutionDevice);
                solution.SolutionConfigs.Single(t => t.InterfaceInfo.InterfaceID == "ITempFieldTestDevice").InterfaceSolutionDevices.Add(solutionDevice);
                solution.SaveConfig();
                // Its communication set in the solution center, saved with the subscription (a
                // device without one stops the run's start with a request to configure it).
                solutionDevice.CurrentCommunicationConfig = new CommunicationConfiguration { CommunicationMode = CommunicationMode.Network, IPAddress = "127.0.0.1", Port = "5025" };
                var configured = new SubscribedTestSolutionDataView { NonVirtualDeviceList = new ObservableCollection<ConfigurableDevice> { solutionDevice } };
                FactoryDatabaseCopy.SaveSubscribed(solution, configured.BuildConfigXML());

                // A field model of three temperature points (the model editor's Insert) and a
                // probe set of three virtual 4-wire Pt100s on box channels 1-3, the second
                // corrected by +0.10 ℃ (the probe set editor's fill).
                var modelEditor = new NewFieldModelViewModel(FieldModelType.ConceptualModel);
                modelEditor.FormLoadCommand.Execute(null);
                modelEditor.FieldModel.Name = "Chamber";
                var diagram = (ConceptualFieldModelDiagramViewModel)modelEditor.FieldModelDiagramViewModel;
                for (int i = 1; i <= 3; i++)
                    diagram.TemperaturePoints.Add(new ConceptualFieldModelTestPointInfo { Sign = "T" + i });
                modelEditor.SaveCommand.Execute(null);
                var probes = new ObservableCollection<TempFieldProbeView>(new[] { 0, 0.1, 0 }.Select((correction, i) => new TempFieldProbeView
                {
                    ChannelInfo = string.Format("{0:D2}A", i + 1), WireType = 4, Unit = "℃", IsVirtualProbe = true, SupportBoxID = DataCollectionBox.TemperatureBox.ID,
                    SystemDeviceTypeID = "E3F65B387F9C4BB18B5846A3870D5193", SubTypeID = SubUUTTypeConstant.T_RTD_PT100_385,
                    CorrectionValue = new TempFieldProbeCorrectionValue("℃") { CorrectionValueLists = { new TempFieldProbeSetPointCorrection("℃") { CorrectionValue = correction } } }
                }));
                var probeSet = new TempFieldProbeSolution { Name = "Pt100 x3", BoxNo = "B-1", SupportBox = DataCollectionBox.TemperatureBox, ProbesList = probes, CreateDate = DateTime.Now, UpdateDate = DateTime.Now };
                Assert.True(TempFieldProbeSolutionDAO.Save(probeSet));

                // The dialog as the Center opens it for the type; the chamber added by New
                // Instrument (-40..150 ℃, its default kind, digits and tolerances); the model and the
                // probe set picked; one point at 40 ℃, temperature only, 2 cycles.
                var dialog = new NewTempFieldCalTaskViewModel(new TempFieldCalTask { UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.TF_ENVIRONMENTAL_TEST_EQUIPMENT) }, true);
                Assert.Equal(profile.ID, dialog.SelectedUUTConfiguration.ID);
                Assert.Equal(solution.ID, dialog.SelectedTestSolution.ID);
                var user = new CalibrationStartTests.StandInUser();
                typeof(NewTempFieldCalTaskViewModel).GetField("_uiVisualizer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, user);
                user.Answer("EditUUTView", (EditUUTViewModel edit) =>
                {
                    edit.UUT.Name = "Chamber";
                    edit.UUT.FactoryNo = "C-1";
                    edit.UUT.InputSignalLRV = -40;
                    edit.UUT.InputSignalURV = 150;
                    edit.AddCommand.Execute(null);
                });
                dialog.NewUUTCommand.Execute(null);
                var chamber = Assert.IsType<EnvironmentalTestEquipmentInfo>(dialog.Task.DUTInfo);
                Assert.Equal(SubUUTTypeConstant.T_ENVIRONMENTALTESTEQUIPMENT_TEMPERATURE, chamber.SubUUTType.UUTTypeID);
                // Picking the model draws it (RefreshSpaceModel: a WPF control Mono lacks), then
                // the user picks the centre point, the first.
                Assert.Throws<MissingFieldException>(() => dialog.SelectedFieldModel = dialog.FieldModelList.Single());
                dialog.Task.CalProfile.TemperatureCenterPoint = "T1";
                dialog.SelectedTempFieldProbeSolutions = new ObservableCollection<TempFieldProbeSolution>(dialog.TempFieldProbeSolutionList);
                dialog.AddSetPointCommand.Execute(null);
                var setPoint = (TempFieldCalibrationPointInfo)dialog.Task.CalProfile.Points.Single();
                setPoint.BindingSetPoint = "40";
                dialog.Task.CalProfile.Cycles = 2;
                dialog.Task.TaskName = "Chamber C-1";
                Assert.True(dialog.StartCalibrationCommand.CanExecute(null));
                dialog.StartCalibrationCommand.Execute(null);
                Assert.True(dialog.SelectedStartCalibration);

                // StartTempFieldCalibration: the task read again, the program found by the
                // profile's key, given the task (which draws the model again: its flags set as
                // RefreshSpaceModel sets them after the drawing) and a window for its in-view
                // dialogs, initialized and put on the dashboard.
                TempFieldCalTask task = CalibrationTaskDataDAO.GetTempFieldCalTaskByID(dialog.Task.TaskID);
                object located;
                Assert.True(ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(task.CalConfiguration.TestProgramDefinition.TestProgram, out located));
                var program = Assert.IsType<EnvironmentalEquipmentTestProgramViewModel>(located);
                Assert.Throws<MissingFieldException>(() => program.CalibrationTask = task);
                program.IsShowTemperatureData = true;
                program.MyViewWindow = new Window();
                program.InitializeTestProgram();
                TempFieldCalTaskManager.Instance.DashboardViewModel.OnlineTestProgramViewModelList.Add(program);
                try
                {
                    // The channel-setting window's OK: each point of the model on a probe of the
                    // set, on its channel of the device's first box.
                    var board = new DataAcquisitionBoardInfo(1, "B-1", DataAcquisitionBoardType.PrimaryBox);
                    var channels = program.TempFieldProbeSolutions.Single().ProbesList.Select((probe, i) =>
                    {
                        probe.BoxIndex = "CH1-";
                        probe.ChannelProfile = new DataAcquisitionChannelInfo(board, i + 1) { SubChannelInfoList = { new DataAcquisitionSubChannelInfo() } };
                        return new SpacePointView("T" + (i + 1), null, task.CalProfile.TempFieldModelID) { IsTemperaturePoint = true, Probe = probe };
                    });
                    program.ChannelViews = new ObservableCollection<SpacePointView>(channels);
                    program.TemperatureChannelViews = new ObservableCollection<SpacePointView>(program.ChannelViews);
                    program.HumidityChannelViews = new ObservableCollection<SpacePointView>();

                    // The program's start (no password asked, as set by default): Calibrate on its
                    // thread opens and registers the device, writes the channels, starts the scan,
                    // the chart and the reading thread, then runs the point.
                    Assert.False(GlobalParam.Instance.ProfileParameterDisplay.IsPasswordRequiredInCalibration);
                    program.StartCalibrationCommand.Execute(null);
                    Assert.True(WaitFor(() => program.WorkingTempFieldTestDevice != null && program.WorkingTempFieldTestDevice.CommInstance != null));
                    var device = Assert.IsType<StandInTempFieldDevice>(program.WorkingTempFieldTestDevice.CommInstance);

                    // The start's notice in the program's window, closed with its OK; the first
                    // scan, collection forced once it shows; each cycle forced once its scan shows
                    // (the dialog's interval for chambers, 120 s, cut short).
                    Assert.True(WaitFor(() => program.ModalDialog.IsOpen));
                    Assert.Equal(new[] { "CH1-01A", "CH1-02A", "CH1-03A" }, device.Channels);
                    program.ModalDialog.Result = program.ModalDialog.Button3.ClickResult;
                    program.ModalDialog.IsOpen = false;
                    Assert.True(WaitFor(() => program.ProgramStatus == TemperatureTestProgramStatus.BalancingTemperature));
                    double[][] scans = { new[] { 40.12, 39.95, 40.31 }, new[] { 40.20, 39.81, 40.27 } };
                    var positions = program.DUTPanel.TestData.SetPointDatas.Single().TemperaturePositionPointDatas;
                    double[] shown = null;
                    for (int cycle = 0; cycle < 2; cycle++)
                    {
                        double[] scan = scans[cycle];
                        device.Scan(Enumerable.Range(0, 3).ToDictionary(i => string.Format("CH1-{0:D2}A", i + 1), i => (PhysicalQuantity)new Temperature(scan[i], dialog.SelectedSetPointUnit)));
                        shown = new[] { scan[0], Math.Round(scan[1] + 0.1, 2), scan[2] };
                        Assert.True(WaitFor(() => program.ChannelViews.All(t => t.CurrentChannelData != null) && program.ChannelViews.Select(t => t.CurrentChannelData.Value).SequenceEqual(shown)));
                        if (cycle == 0)
                            program.CollectDataCommand.Execute(null);
                        Assert.True(WaitFor(() => program.CollectProcessString == (cycle + 1) + "/2"));
                        program.ForceCollectCurrentDataCommand.Execute(null);
                        Assert.True(WaitFor(() => positions.All(t => !double.IsNaN(t.Datas[cycle].Value))));
                    }

                    // Calibrate's end: the point saved, the task's status saved, the run stopped;
                    // the chart's line of each probe ends on its last reading.
                    Assert.True(WaitFor(() => program.ProgramStatus == TemperatureTestProgramStatus.Finished));
                    Assert.Equal(new[] { "T1", "T2", "T3" }, program.TemperatureLines.Select(t => t.Name));
                    Assert.Equal(shown, program.TemperatureLines.Select(t => t.DataSource.Collection.Last().YValue));
                }
                finally
                {
                    if (program.IsTaskRunning())
                        Invoke(program, "StopCalibration", false, true, false);
                    TempFieldCalTaskManager.Instance.DashboardViewModel.OnlineTestProgramViewModelList.Remove(program);
                }

                // Read back (JJF 1101-2003 at the centre point T1): deviation = 40 less its mean
                // (40.12, 40.20) = -0.16; uniformity = the mean spread of a cycle ((40.31 - 40.05 +
                // 40.27 - 39.91) / 2) = 0.31; fluctuation = half the centre's range = 0.04; the
                // second probe's readings with its correction; the device as the lab device saved
                // under the code it reported.
                CalibrationRecord stored = Assert.Single(CalibrationDataDAO.GetCalibrationRecordByTemperatureTaskID(task.TaskID));
                Assert.Equal(CalibrationRecordTestItemStatus.Pass, stored.CalibrationInfo.CalibrationResult);
                var data = Assert.IsType<JJF1101_2003_TestData>(stored.AsFoundData);
                var point = data.SetPointDatas.Single();
                Assert.Equal("TF-1", point.EReference.DeviceNo);
                Assert.Equal(new[] { "40.16", "39.98", "40.29" }, point.TemperaturePositionPointDatas.Select(t => t.AverageString));
                var temperature = data.TestItemOfTemperature;
                Assert.Equal(new[] { "-0.16", "0.31", "0.04" }, new[] { temperature.TestItemOfDeviation.ErrorStr, temperature.TestItemOfUniformity.ErrorStr, temperature.TestItemOfStability.ErrorStr });
                Assert.Equal(TemperatureCalTaskStatus.Finished, CalibrationTaskDataDAO.GetTempFieldCalTaskByID(task.TaskID).Status);
            }
        }

        /// <summary>A protected step of the program's run.</summary>
        private static object Invoke(TempFieldTestProgramViewModeBase program, string name, params object[] arguments)
        {
            return typeof(TempFieldTestProgramViewModeBase).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(program, arguments);
        }

        /// <summary>Waits up to 30 s for the condition; true when it holds.</summary>
        private static bool WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Thread.Sleep(20);
            }
            return true;
        }
    }
}
