using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ACalAPIService;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature;
using Cal2.Wpf.Modules.UUTProfiles.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// Calibrations from the Calibration Center on a copy of the factory database, the admin logged
    /// in (FactoryDatabaseCopy). A new profile (183's editor) picks the programs the database
    /// lists, and the start (148 StartPressureCalibration) reads it back, finds its test and data
    /// programs by their keys and initializes the test program with the configuration it builds.
    /// A digital pressure gauge's run goes on as the user drives the program's window: the gauge is
    /// added (New Instrument's dialog), the run started (with the factory setting that takes the
    /// gauge's profile without its window), a reading typed and confirmed in the data input at each
    /// point; the program computes the errors and at the end stores the record. A pressure
    /// transmitter's run (259's program, JJG 882-2004) takes its own path: the data input offers
    /// the output expected at each point, and the errors are of the output signal. The windows do
    /// not run here: a stand-in of the program's window service answers the dialogs as the user
    /// does (the load shim's dispatcher runs at once).
    /// </summary>
    [Collection("ModuleBase")]
    public class CalibrationStartTests
    {
        [Fact]
        public void ANewDialGaugeProfilePicksTheFactoryProgramsAndStartFindsThem()
        {
            using (new FactoryDatabaseCopy("CalibrationStartTests"))
            {
                // A new profile is for the first instrument type, the dial gauge, and offers first
                // its test program and its JJG 52-2013 data program.
                UUTConfiguration profile = new UUTConfiguration();
                NewUUTProfileViewModel editor = new NewUUTProfileViewModel(profile);
                Assert.Equal(UUTTypeConstant.P_DIAL_PRESSURE_GAUGE, editor.SelectedUUTType.UUTTypeID);
                Assert.Equal("Cal2DialPressureTestProgramVM", editor.SelectedTestProgramDefinition.TestProgram);
                Assert.Equal("Cal2DataProgram_JJG52_2013_PTBDataProgramViewModel", editor.SelectedDataProcessorDefinition.DataProgram);
                editor.ProfileName = "Dial gauges";
                editor.OKCommand.Execute(null);

                // The start locates the profile's test program, a pressure program; the data
                // program opens the profile's records.
                PressureTestProgramBaseViewModel testProgram = StartPressureCalibration(profile.ID);
                Assert.Equal("Cal2UI_PressureTestProgram_DialPressureGaugeTestProgramView", testProgram.View);
                object dataProgram;
                Assert.True(ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(testProgram.TestConfiguration.Configuration.DataProcessorDefinition.DataProgram, out dataProgram));
                Assert.IsAssignableFrom<DataProgramViewModelBase>(dataProgram);
                // A new record of the data program starts from the profile's last one: the query,
                // through the indexes it names, finds none yet.
                Assert.Null(CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(UUTTypeConstant.P_DIAL_PRESSURE_GAUGE, profile.ID));
            }
        }

        [Fact]
        public void ACalibrationDateChangedWithNoIntervalTypeLeavesTheDueDate()
        {
            using (new FactoryDatabaseCopy("CalibrationStartTests"))
            {
                UUTConfiguration profile = new UUTConfiguration();
                NewUUTProfileViewModel editor = new NewUUTProfileViewModel(profile);
                editor.ProfileName = "Dial gauges";
                editor.OKCommand.Execute(null);
                object located;
                Assert.True(ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(profile.DataProcessorDefinition.DataProgram, out located));
                DataProgramViewModelBase dataProgram = Assert.IsAssignableFrom<DataProgramViewModelBase>(located);

                // A record of 12 with the interval type "None" chosen (stored as its ID, 0): the
                // user changes the calibration date, and the due date stays as it was.
                DateTime? due = new DateTime(2025, 5, 31);
                dataProgram.CalRecord = new CalibrationRecord
                {
                    CalibrationInfo = new CalibrationInfo
                    {
                        CalibrationDate = new DateTime(2024, 6, 1),
                        VerificationDate = new DateTime(2024, 6, 1),
                        CalIntervalValue = 12,
                        CalIntervalDateType = CalibrationIntervalDateType.None.ID,
                        DueDate = due,
                    },
                };
                dataProgram.CalibrationDataChangedCommand.Execute(null);
                Assert.Equal(due, dataProgram.CalRecord.CalibrationInfo.DueDate);
            }
        }

        [Fact]
        public void ADigitalGaugeRunStoresTheReadingsConfirmedAtEachPointWithTheirErrors()
        {
            using (new FactoryDatabaseCopy("CalibrationStartTests"))
            {
                UUTConfiguration profile = new UUTConfiguration();
                NewUUTProfileViewModel editor = new NewUUTProfileViewModel(profile);
                editor.SelectedUUTType = editor.SelectedUUTClassification.UUTTypeList.First(t => t.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE);
                editor.SelectedTestProgramDefinition = editor.TestProgramDefinitionList.First(t => t.TestProgram == "Cal2DigitalPressureGaugeTestProgramVM");
                editor.SelectedDataProcessorDefinition = editor.DataProcessorDefinitionList.First(t => t.DataProgram == "Cal2DataProgram_JJG875_2005_YLJDataProgramViewModel");
                editor.ProfileName = "Digital gauges";
                editor.OKCommand.Execute(null);
                // The laboratory calibrates without a reference instrument (a calibration setting):
                // the reference of each point is its set point.
                GlobalParam.Instance.IsEnableReferenceUnnecessary = true;

                PressureTestProgramBaseViewModel program = StartPressureCalibration(profile.ID);
                StandInUser user = new StandInUser();
                typeof(PressureTestProgramBaseViewModel).GetField("_uiVisualizer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(program, user);

                // New Instrument: a 0-1.6 MPa gauge of class 0.05 with its profile's points.
                user.Answer("EditUUTView", (EditUUTViewModel dialog) =>
                {
                    dialog.UUT.Name = "Digital pressure gauge";
                    dialog.UUT.FactoryNo = "D-0815";
                    dialog.UUT.InputSignalLRV = 0;
                    dialog.UUT.InputSignalURV = 1.6;
                    dialog.UUT.InputSignalUnitObject = Unit.GetUnit("MPa");
                    dialog.UUT.SelectedToleranceType = AccuracyType.VerificationLevel;
                    dialog.UUT.ToleranceLevelSelectedItem = 0.05;
                    dialog.UUT.Resolution = 0.0001;
                    dialog.AddCommand.Execute(null);
                });
                program.AddUUTCommand.Execute(null);
                UUTTestPanelViewModelBase panel = Assert.Single(program.UUTTestPanels);
                program.StartCalibrationCommand.Execute(null);

                // At each point the data input shows the set point as the reading; the user types
                // the gauge's reading (up, then down) and confirms. 1.12 MPa reads 0.0011 MPa high on
                // the way up, beyond the 0.0008 MPa the class permits. 11 points, 22 readings.
                HashSet<double> readUp = new HashSet<double>();
                for (int reading = 0; reading < 22 && WaitFor(() => program.ProgramStatus == TestProgramStatus.Finished
                    || program.ProgramStatus == TestProgramStatus.CollectingData && !panel.IsConfirmUUTValue)
                    && program.ProgramStatus != TestProgramStatus.Finished; reading++)
                {
                    Thread.Sleep(100);
                    double setPoint = program.CurrentSetPoint.SetPoint;
                    panel.UUTValue = setPoint + (!readUp.Add(setPoint) ? 0.0005 : setPoint == 1.12 ? 0.0011 : 0.0003);
                    program.ConfirmDataInputCommand.Execute(null);
                }
                Assert.True(WaitFor(() => user.WasShown("OperationOptionsOnFinishingTestView")), "The run ended without storing its record.");

                // The record the Data Center lists for the profile, with what was read and computed.
                CalibrationRecord stored = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE, profile.ID);
                Assert.Equal("D-0815", stored.UUTInfo.FactoryNo);
                JJG875_2005_TestData data = Assert.IsType<JJG875_2005_TestData>(stored.AsFoundData);
                Assert.Equal(new[] { 0, 0.16, 0.32, 0.48, 0.64, 0.8, 0.96, 1.12, 1.28, 1.44, 1.6 }, data.PressureData.Select(p => p.SetPoint));
                Assert.Equal("1.1211", data.PressureData[7].AscUUTValueString);
                Assert.Equal("1.1205", data.PressureData[7].DescUUTValueString);
                Assert.Equal(new[] { "0.0005", "0.0005", "0.0005", "0.0005", "0.0005", "0.0005", "0.0005", "0.0011", "0.0005", "0.0005", "0.0003" },
                    data.PressureData.Select(p => p.ReadingErrorString));
                Assert.Equal(data.PressureData.Select(p => p.SetPoint != 1.12), data.PressureData.Select(p => p.IsPass));
                Assert.Equal(CalibrationRecordTestItemStatus.UnPass, stored.CalibrationInfo.CalibrationResult);
            }
        }

        [Fact]
        public void APressureTransmitterRunStoresTheOutputTypedAtEachPointWithItsJJG882Errors()
        {
            using (new FactoryDatabaseCopy("CalibrationStartTests"))
            {
                UUTConfiguration profile = FactoryDatabaseCopy.NewProfile(100, UUTTypeConstant.P_TRANSMITTER, "Cal2PressureTransmitterTestProgramVM",
                    "Cal2DataProgram_JJG882_2004_YLBDataProgramViewModel", "Pressure transmitters");
                GlobalParam.Instance.IsEnableReferenceUnnecessary = true;
                PressureTestProgramBaseViewModel program = StartPressureCalibration(profile.ID);
                StandInUser user = new StandInUser();
                typeof(PressureTestProgramBaseViewModel).GetField("_uiVisualizer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(program, user);

                // New Instrument: a general 0-100 kPa transmitter with a 4-20 mA output, class 0.2.
                user.Answer("EditUUTView", (EditUUTViewModel dialog) =>
                {
                    PressureTransmitterFeatureViewModel feature = Assert.IsType<PressureTransmitterFeatureViewModel>(dialog.UUTFeatureData);
                    dialog.UUT.Name = "Pressure transmitter";
                    dialog.UUT.FactoryNo = "T-0816";
                    dialog.UUT.UUTSubType = dialog.UUT.CurrentUUTType.SubUUTTypeList.First(t => t.UUTTypeID == SubUUTTypeConstant.P_TRANSMITTER_GENERAL);
                    feature.UUTSubTypeSelectionChanged();
                    dialog.UUT.PressureTransimitterOutputSignalTypeObject = SignalType.ElectricSignal;
                    feature.OutputSignalUnitSelectedItem = feature.OutputSignalUnitList.First(u => u.Name == "mA");
                    dialog.UUT.OutputSignalLRV = 4;
                    dialog.UUT.OutputSignalURV = 20;
                    dialog.UUT.InputSignalLRV = 0;
                    dialog.UUT.InputSignalURV = 100;
                    dialog.UUT.InputSignalUnitObject = Unit.GetUnit("kPa");
                    dialog.UUT.SelectedToleranceType = AccuracyType.VerificationLevel;
                    dialog.UUT.ToleranceLevelSelectedItem = feature.AccuracyGradeCN.First(level => level == 0.2);
                    dialog.AddCommand.Execute(null);
                });
                program.AddUUTCommand.Execute(null);
                UUTTestPanelViewModelBase panel = Assert.Single(program.UUTTestPanels);
                program.StartCalibrationCommand.Execute(null);

                // Without a multimeter the data input shows the output expected at the point (4-20 mA
                // over 0-100 kPa) on the way up, and the reading up on the way down; the user types
                // the transmitter's output and confirms. 12.040 mA at 50 kPa is 0.040 mA high, beyond
                // the 0.032 mA (0.2 % of 16 mA) the class permits. The top point is read once.
                double[] up = { 4.004, 8.004, 12.040, 16.004, 20.004 }, down = { 4.012, 8.012, 12.030, 16.012 };
                List<double> shown = new List<double>(), references = new List<double>();
                for (int reading = 0; reading < 10 && WaitFor(() => program.ProgramStatus == TestProgramStatus.Finished
                    || program.ProgramStatus == TestProgramStatus.CollectingData && !panel.IsConfirmUUTValue)
                    && program.ProgramStatus != TestProgramStatus.Finished; reading++)
                {
                    Thread.Sleep(100);
                    shown.Add(panel.UUTValue);
                    references.Add(panel.RefValue);
                    int point = (int)(program.CurrentSetPoint.SetPoint / 25);
                    panel.UUTValue = reading < up.Length ? up[point] : down[point];
                    program.ConfirmDataInputCommand.Execute(null);
                }
                Assert.Equal(new[] { 4, 8, 12, 16, 20, 16.004, 12.04, 8.004, 4.004 }, shown);
                Assert.Equal(new double[] { 4, 8, 12, 16, 20, 16, 12, 8, 4 }, references);
                Assert.True(WaitFor(() => user.WasShown("OperationOptionsOnFinishingTestView")), "The run ended without storing its record.");

                // JJG 882-2004: the error is the output less the expected output, up and down, the
                // larger kept; the hysteresis the difference of the two, within 0.16 % of 16 mA at a
                // first calibration.
                CalibrationRecord stored = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(UUTTypeConstant.P_TRANSMITTER, profile.ID);
                PressureTransmitterInfo transmitter = Assert.IsType<PressureTransmitterInfo>(stored.UUTInfo);
                Assert.Equal("T-0816", transmitter.FactoryNo);
                Assert.Equal(SubUUTTypeConstant.P_TRANSMITTER_GENERAL, transmitter.TransmitterType.UUTTypeID);
                Assert.Equal(ServiceConditionType.FirstCalibration, transmitter.ServiceCondition);
                JJG882_2004_TestData data = Assert.IsType<JJG882_2004_TestData>(stored.AsFoundData);
                Assert.Equal(new double[] { 0, 25, 50, 75, 100 }, data.PressureData.Select(p => p.CalibrationPoint.SetPoint));
                Assert.Equal(new[] { "4.0120", "8.0120", "12.0300", "16.0120", "20.0040" }, data.PressureData.Select(p => p.DescUUTValueString));
                Assert.Equal(new[] { "0.0120", "0.0120", "0.0400", "0.0120", "0.0040" }, data.PressureData.Select(p => p.ReadingErrorString));
                Assert.Equal(new[] { "0.0080", "0.0080", "0.0100", "0.0080", "0.0000" }, data.PressureData.Select(p => p.HysteresisErrorString));
                Assert.Equal("±0.0320mA", data.ToleranceOfReadingStr);
                Assert.Equal("0.0256mA", data.ToleranceOfHysteresisErrorStr);
                Assert.Equal(new[] { true, true, false, true, true }, data.PressureData.Select(p => p.IsPass));
                Assert.Equal(CalibrationRecordTestItemStatus.UnPass, data.TestItemOfReadingError);
                Assert.Equal(CalibrationRecordTestItemStatus.Pass, data.TestItemOfHysteresisError);
                Assert.Equal(CalibrationRecordTestItemStatus.UnPass, stored.CalibrationInfo.CalibrationResult);
            }
        }

        [Fact]
        public void ADialGaugeRunUsesOnlyTheStandardsListedForItsType()
        {
            using (new FactoryDatabaseCopy("CalibrationStartTests"))
            {
                UUTConfiguration profile = new UUTConfiguration();
                NewUUTProfileViewModel editor = new NewUUTProfileViewModel(profile);
                editor.ProfileName = "Dial gauges";
                editor.OKCommand.Execute(null);
                PressureTestProgramBaseViewModel program = StartPressureCalibration(profile.ID);

                // One standard is for locomotive gauges (1001000) only, the other for dial gauges
                // (100100); the solution names both.
                MeasurementStandardInfo locomotive = new MeasurementStandardInfo { Name = "Locomotive", UUTTypeID = "|1001000|" };
                MeasurementStandardInfo dial = new MeasurementStandardInfo { Name = "Dial", UUTTypeID = "|100100|100300|" };
                Assert.True(MeasurementStandarDAO.Save(locomotive) && MeasurementStandarDAO.Save(dial));
                program.UsingMeasurementStandards = new List<string> { locomotive.ID, dial.ID };

                Assert.Equal(new[] { "Dial" }, program.GetUsingMeasurementStandars().Select(t => t.Name));
            }
        }

        [Fact]
        public void APressureSensorWithoutAMeterOpensTheDataInputThoughATDAPSensorFollowsIt()
        {
            using (new FactoryDatabaseCopy("CalibrationStartTests"))
            {
                UUTConfiguration profile = FactoryDatabaseCopy.NewProfile(100, UUTTypeConstant.P_SENSOR, "Cal2PressureSensorTestProgramVM",
                    "Cal2DataProgram_JJG860_2015_CGQDataProgramViewModel", "Pressure sensors");
                PressureTestProgramBaseViewModel program = StartPressureCalibration(profile.ID);
                // Two 0-100 kPa sensors, each on its panel.
                MethodInfo addPanel = program.GetType().GetMethod("AddUUTPanel", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(UUTBaseInfo) }, null);
                foreach (string serial in new[] { "S-1", "S-2" })
                {
                    UUT sensor = new UUT { CurrentUUTType = profile.CurrentUUTType, Name = "Pressure sensor", FactoryNo = serial,
                        InputSignalLRV = 0, InputSignalURV = 100, InputSignalUnitObject = Unit.GetUnit("kPa") };
                    addPanel.Invoke(program, new object[] { UUTBaseInfo.CreateInstance(sensor) });
                }
                Assert.Equal(2, program.UUTTestPanels.Count);

                // The first sensor has no meter, so its reading is typed; the second is read over
                // TDAP. The data input opens for the first, whatever follows it in the list.
                program.UUTTestPanels[1].IsTDAPDevice = true;
                program.GetType().GetMethod("OpenDataInputPanel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(program, null);
                Assert.True(program.IsOpenDataInputPanel);
            }
        }

        /// <summary>
        /// 148 StartPressureCalibration's set-up of the profile's test program: the profile read
        /// again with its item settings, the program found by its key, its configuration (the
        /// profile, the subscribed solution: a pressure solution without instruments in its
        /// traditional layout, the type) and its initialization.
        /// </summary>
        private static PressureTestProgramBaseViewModel StartPressureCalibration(string profileID)
        {
            UUTConfiguration profile = UUTProfileDAO.GetUUTProfile(profileID);
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { profile }, null);
            NewTestSolution solution = new NewTestSolution { ID = "Manual", Name = "Manual", SolutionType = TestSolutionType.Pressure.ID, IsEnable = true };
            solution.LoadConfig(TestConfigurationGlobal.AllConfigurableDeviceList);
            object located;
            Assert.True(ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(profile.TestProgramDefinition.TestProgram, out located));
            PressureTestProgramBaseViewModel program = Assert.IsAssignableFrom<PressureTestProgramBaseViewModel>(located);
            program.TestConfiguration = new TestProgramConfiguration();
            program.TestConfiguration.Configuration = profile;
            program.TestConfiguration.TestSolution = solution;
            program.TestConfiguration.UUTType = profile.CurrentUUTType;
            program.TestConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.UUTType;
            program.TestConfiguration.UsingTraditionalModel = true;
            program.InitializeTestProgram();
            return program;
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

        /// <summary>
        /// The user at the program's windows: a dialog with an answer is answered (the view model's
        /// commands, as the user clicks them) and closes with the result its view model asks for;
        /// any other window is closed by the user at once.
        /// </summary>
        internal sealed class StandInUser : IUIVisualizer
        {
            private readonly Dictionary<string, Action<object>> answers = new Dictionary<string, Action<object>>();

            private readonly List<string> shown = new List<string>();

            /// <summary>Whether the window of the key was shown (the finishing options follow a stored record).</summary>
            public bool WasShown(string key)
            {
                lock (shown)
                    return shown.Contains(key);
            }

            public void Answer<T>(string key, Action<T> answer)
            {
                answers[key] = state => answer((T)state);
            }

            public bool? ShowDialog(string key, object state)
            {
                lock (shown)
                    shown.Add(key);
                Action<object> answer;
                if (!answers.TryGetValue(key, out answer))
                    return null;
                bool? result = null;
                EventHandler<CloseRequestEventArgs> close = (sender, e) => result = e.Result;
                ViewModel viewModel = state as ViewModel;
                if (viewModel != null)
                    viewModel.CloseRequest += close;
                answer(state);
                if (viewModel != null)
                    viewModel.CloseRequest -= close;
                return result;
            }

            public bool? ShowDialog(string key, object state, object owner)
            {
                return ShowDialog(key, state);
            }

            public bool Show(string key, object state)
            {
                return ShowDialog(key, state) != null;
            }

            public bool Show(string key, object state, bool setOwner, EventHandler<UICompletedEventArgs> completedProc)
            {
                return Show(key, state);
            }

            public bool Show(string key, object state, bool setOwner, EventHandler<UICompletedEventArgs> completedProc, string windowId)
            {
                return Show(key, state);
            }

            public bool Show(string key, object state, object owner, EventHandler<UICompletedEventArgs> completedProc)
            {
                return Show(key, state);
            }
        }
    }
}
