/*
 * Runs the calibration of a tachometer or turbine flow meter unit under test inside a process test
 * program. AutoCalibration walks each profile cycle through every set point, first ascending and
 * then descending. For each point it drives the source output and calls AutoCollectData, which
 * blocks in ReadDutElectricy until the multimeter collection yields an averaged reading. Manual
 * entry goes through WaitForManualDataCollection, which polls until NextCalPoint accepts a typed
 * value. OnStoppingCalibration aborts the worker thread and clears the collection flags.
 * EditUUTInfo edits a rebuilt copy of the UUT info in a dialog.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Collections.ObjectModel;
using Cal2.DomainModel;
using Cal2.Util;
using Cal2.DataAccess;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    public class TachometerORTurbineFlowMeterTestPanelViewModel : ProcessUUTTestPanelViewModelBase
    {
        private ProSwitch_SetPointData_Base _SelectedSwitchProcessData;

        public ProSwitch_SetPointData_Base SelectedSwitchProcessData
        {
            get { return _SelectedSwitchProcessData; }
            set { SetPropertyValue(ref _SelectedSwitchProcessData, value, "SelectedSwitchProcessData"); }
        }

        public byte[] Address64 = new byte[8];    
    
        public TachometerORTurbineFlowMeterTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
        }

        #region Methods
        /// <summary>
        /// Aborts the auto-calibration thread only when it exists and has not already stopped. It
        /// then clears the panel state and the per-point collecting highlights. Any exception along
        /// the way is absorbed, so stopping never throws to the caller.
        /// </summary>
        public override void OnStoppingCalibration()
        {
            try
            {
                if ((autoCalibrationThread != null) && (autoCalibrationThread.ThreadState != ThreadState.Stopped))
                    autoCalibrationThread.Abort();

                CanStartAutoCalibration = false;

                // The chained assignment sets all five status flags to false in one statement.
                IsCalibrationFinished = IsCalibrating = IsCollecting = IsOnceCollectionFinished = IsShowDisplayValueCollentionPanel = false;
                if (UUTTestData != null)
                {
                    Process_FLOW_TachometersVortexMeters_TestData processData = UUTTestData as Process_FLOW_TachometersVortexMeters_TestData;
                    if (processData != null && processData.SourceProcessData != null)
                    {
                        foreach (FLOWTachometersVortexMeters_SetPointData setPointData in processData.SourceProcessData)
                        {
                            if (setPointData.SetPointDataList == null) continue;
                            // ToList is needed only to reach ForEach; every point entry of every
                            // set point gets both stroke flags cleared.
                            setPointData.SetPointDataList.ToList().ForEach(t => { t.IsAscCollecting = t.IsDescCollecting = false; });
                        }
                    }
                }

            }
            catch { }

        }

        /// <summary>
        /// Blocks for the whole run, so it is expected to run on the auto-calibration thread rather
        /// than the UI thread. Every panel's start button stays disabled from the start until the
        /// run ends or the multimeter range setup fails.
        /// </summary>
        public override void AutoCalibration()
        {
            IsCalibrating = true;
            IsCalibrationFinished = false;

            // All is used as a loop here: the lambda always returns true, so every panel in the
            // program is visited and disabled.
            PROTestProgramViewModel.UUTTestPanels.All(t =>
                {
                    (t as ProcessUUTTestPanelViewModelBase).CanStartAutoCalibration = false;
                    return true;
                });

            FLOWTachometersVortexMetersCalibrationProfile profile = PROTestProgramViewModel.CalibrationProfile as FLOWTachometersVortexMetersCalibrationProfile;

            PROTestProgramViewModel.IsShowOpenDataInputPanelButton = false;

            // If the multimeter range cannot be set the method returns early, clearing
            // IsCalibrating and re-enabling auto calibration on every panel.
            bool isCollectingPhysicalQuantity = PROTestProgramViewModel.SetMultimeterGear(UUTInfo);

            if (!isCollectingPhysicalQuantity)
            {
                IsCalibrating = false;
                PROTestProgramViewModel.UUTTestPanels.All(t =>
                    {
                        (t as ProcessUUTTestPanelViewModelBase).CanStartAutoCalibration = true;
                        return true;
                    });
                return;
            }

            for (int cycleIndex = 0; cycleIndex < profile.Cycles; cycleIndex++)
            {
                PROTestProgramViewModel.ButtonEvent();

                // CycleIndex is 1-based (cycle 0 becomes 1), and AutoCollectData subtracts one to
                // index the per-cycle point data.
                PROTestProgramViewModel.CycleIndex = CycleIndex = cycleIndex + 1;

                PointIndex = -1;

                TestStroke[] strokes = new[] { TestStroke.Asc, TestStroke.Desc };

                foreach (TestStroke testStroke in strokes)
                {
                    CurrentTestStroke = testStroke;

                    int count = 0;

                    int pointIndex = -1;

                    // Descending starts one past the last point so the first decrement lands on
                    // the last one. For 3 points, Asc visits 0, 1, 2 and Desc visits 2, 1, 0.
                    if (testStroke == TestStroke.Desc)
                    {
                        pointIndex = profile.Points.Count;
                    }

                    // Count caps each stroke at exactly Points.Count visits, whichever direction
                    // the index moves.
                    while ((++count) <= profile.Points.Count)
                    {
                        if (testStroke == TestStroke.Asc)
                        {
                            pointIndex++;
                        }
                        else
                        {
                            pointIndex--;
                        }

                        PROTestProgramViewModel.CurrentSetPoint = profile.Points[pointIndex];
                        // Assumes SourceProcessData is ordered like profile.Points and has at
                        // least as many entries. PointIndex set below is what AutoCollectData and
                        // NextCalPoint use to find the same entry.
                        SelectedSourceProcessData = (UUTTestData as Process_FLOW_TachometersVortexMeters_TestData).SourceProcessData[pointIndex];

                        PointIndex = pointIndex;

                        // The source is driven to the set point before collection, so the reading
                        // belongs to that point.
                        PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, PROTestProgramViewModel.CurrentSetPoint);
                        PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;

                        AutoCollectData();

                        // Environment readings are taken after each point's collection, inside the
                        // point loop.
                        GlobalDAO.GetEnvironmentRealInfo(profile);

                        PROTestProgramViewModel.ButtonEvent();
                    }

                }

            }

            // 为CalResult各Item赋值
            UUTTestData.AssignmentData();

            // 计算CalResult, 即as left, as found
            UUTTestData.Calculate();

            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.Calibrating;

            IsShowDisplayValueCollentionPanel = false;

            IsCalibrating = false;
            IsCalibrationFinished = true;

             // Re-enables starting on every panel once results are calculated, mirroring the
             // disable at the start.
             PROTestProgramViewModel.UUTTestPanels.All(t =>
                 {
                    ProcessUUTTestPanelViewModelBase profileUUTPanel = (ProcessUUTTestPanelViewModelBase)t;
                    profileUUTPanel.CanStartAutoCalibration = true;
                     return true;
                 });
        }

        /// <summary>
        /// Reads one value for the current point, cycle and stroke. The stroke flags let the view
        /// highlight the cell being filled. The value is then written on the dispatcher, but only
        /// into a slot that is still empty.
        /// </summary>
        public override void AutoCollectData()
        {
            // CycleIndex - 1 converts the 1-based cycle number to the per-cycle data index, so
            // cycle 1 reads slot 0.
            FLOWTachometersVortexMeters_SingleCyclePointData spdata = (UUTTestData as Process_FLOW_TachometersVortexMeters_TestData).SourceProcessData[PointIndex].GetSetPointData(CycleIndex - 1);

            FLOWTachometersVortexMetersCalibrationProfile profile = PROTestProgramViewModel.CalibrationProfile as FLOWTachometersVortexMetersCalibrationProfile;


            FLOWTachometersVortexMetersGaugeInfo flowmeterInfo = UUTInfo as FLOWTachometersVortexMetersGaugeInfo;

            bool isAsc = CurrentTestStroke == TestStroke.Asc;

            spdata.IsAscCollecting = isAsc;
            spdata.IsDescCollecting = !isAsc;

            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;

            UUTDisplayUnit = flowmeterInfo.OutputUnitStr;

            spdata.IsAscCollecting = isAsc;
            spdata.IsDescCollecting = !isAsc;

            // Blocks until the multimeter collection has at least one value; see ReadDutElectricy.
            UUTDisplayValue = ReadDutElectricy().Value;

            DispatcherInvoke(() =>
            {

                if (CurrentTestStroke == TestStroke.Asc)
                {
                    // NaN marks a slot not yet filled, so a value already present for this cycle,
                    // point and stroke is kept rather than overwritten.
                    if (double.IsNaN(spdata.AscUUTValue))
                    {
                        spdata.AscUUTValue = UUTDisplayValue;
                        // The display string is rounded to the test data's UUT decimal digits; the
                        // stored double keeps full precision.
                        spdata.AscUUTValueStr = DecimalDigitsRound.Round(spdata.AscUUTValue, UUTTestData.UUTDecimalDigits);
                    }
                }
                else
                {
                    if (double.IsNaN(spdata.DescUUTValue))
                    {
                        spdata.DescUUTValue = UUTDisplayValue;
                        spdata.DescUUTValueStr = DecimalDigitsRound.Round(spdata.DescUUTValue, UUTTestData.UUTDecimalDigits);
                    }
                }

            });

            RaisePropertyChanged("UUTTestData");
            // Clears the highlight after the value is stored, so only the point being read is ever
            // marked.
            spdata.IsAscCollecting = spdata.IsDescCollecting = false;

            IsOnceCollectionFinished = false;
        }

        /// <summary>
        /// Opens the data input panel and polls every 200 ms, refreshing the display with the
        /// latest multimeter reading. It loops until NextCalPoint sets IsClickSaveValueCommand.
        /// Resetting the flag afterwards makes the next wait block again.
        /// </summary>
        public override void WaitForManualDataCollection()
        {
            PROTestProgramViewModel.IsOpenDataInputPanel = true;

            do
            {
                Thread.Sleep(200);
                PROTestProgramViewModel.ButtonEvent();

                if (PROTestProgramViewModel.CurrentMultimeterValue != null)
                    UUTDisplayValue = PROTestProgramViewModel.CurrentMultimeterValue.Value;
            }
            while (!IsClickSaveValueCommand);

            IsClickSaveValueCommand = false;

        }

        /// <summary>
        /// Builds fresh test data only when a calibration profile is set; otherwise UUTTestData is
        /// left as it was.
        /// </summary>
        public override void InitializeTestData()
        {
            FLOWTachometersVortexMetersGaugeInfo uut = UUTInfo as FLOWTachometersVortexMetersGaugeInfo;

            if (PROTestProgramViewModel.CalibrationProfile != null)
            {
                UUTTestData = new Process_FLOW_TachometersVortexMeters_TestData(uut, PROTestProgramViewModel.CalibrationProfile as FLOWTachometersVortexMetersCalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            }
        }

        /// <summary>
        /// Prefers as-left data from the existing record, then as-found data. Only with no record,
        /// or a record holding neither, is new data built from the profile. In every branch the
        /// current UUT info is attached afterwards.
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            FLOWTachometersVortexMetersGaugeInfo uut = UUTInfo as FLOWTachometersVortexMetersGaugeInfo;

            if (CalRecord == null || (CalRecord.AsLeftData == null && CalRecord.AsFoundData == null))
            {
                OtherItemTestData = new Process_FLOW_TachometersVortexMeters_TestData(uut, PROTestProgramViewModel.CalibrationProfile as ProcessCalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            }
            else
            {
                if(CalRecord.AsLeftData != null)
                {
                    OtherItemTestData = CalRecord.AsLeftData;
                }
                else
                {
                    OtherItemTestData = CalRecord.AsFoundData; 
                }
            }

            OtherItemTestData.UUTInfo = uut;
        }

        /// <summary>
        /// Rebuilds the UUT info so the dialog edits a separate UUT object, carrying over the
        /// current calibration profile data. UUTInfo is replaced only on OK and only when the
        /// edited UUT yields this gauge type. dialogResult is only ever set to true, never cleared.
        /// </summary>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            FLOWTachometersVortexMetersGaugeInfo uutInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as FLOWTachometersVortexMetersGaugeInfo;

            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(uutInfo.BuildInfo());

            Cal2.DomainModel.UUT editUUT = (_tempUUTBaseInfo as FLOWTachometersVortexMetersGaugeInfo).ConvertToUUT();

            if (UUTInfo.UUT != null)
                editUUT.CalProfileData = UUTInfo.UUT.CalProfileData;

            EditUUTViewModel uutViewModel = new EditUUTViewModel(editUUT, null, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false,
            };

            // A null or false result means cancel, and the rebuilt copy is simply dropped.
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", uutViewModel, PROTestProgramViewModel.View, PROTestProgramViewModel.MyWindow);
            if (result.HasValue && result.Value)
            {
                dialogResult = true;

                uutInfo = UUTBaseInfo.CreateInstance(editUUT) as FLOWTachometersVortexMetersGaugeInfo;

                if (uutInfo != null)
                    UUTInfo = uutInfo;

            }
        }

        /// <summary>
        /// Accepts the value typed for the current stroke's cell and releases
        /// WaitForManualDataCollection. It does nothing during converse calibration. Text that does
        /// not parse leaves everything unchanged and the wait keeps polling; for example "12.5"
        /// stores 12.5 and shows it.
        /// </summary>
        public override void NextCalPoint()
        {
            if (PROTestProgramViewModel.IsConverselyCalibration) return;

            double uutValue = 0;

            FLOWTachometersVortexMeters_SingleCyclePointData spdata = (UUTTestData as Process_FLOW_TachometersVortexMeters_TestData).SourceProcessData[PointIndex].GetSetPointData(CycleIndex - 1);

            if (CurrentTestStroke == TestStroke.Asc)
            {
                if (!double.TryParse(spdata.AscUUTValueStr, out uutValue)) return;

                spdata.AscUUTValue = uutValue;
            }
            else
            {
                if (!double.TryParse(spdata.DescUUTValueStr, out uutValue)) return;

                spdata.DescUUTValue = uutValue;
            }

            UUTDisplayValue = uutValue;

            IsClickSaveValueCommand = true;
        }

        public override void SetDefaultValue() {
            if (UUTTestData != null)
            {
                Process_FLOW_TachometersVortexMeters_TestData testData = UUTTestData as Process_FLOW_TachometersVortexMeters_TestData;

                if (testData != null)
                {
                }
            }
        }

        /// <summary>
        /// Waits CollectionTimes × 500 ms before reading; for example, 4 collections wait 2000 ms.
        /// It then polls every 500 ms until the multimeter collection is non-empty, with no
        /// timeout. The busy flags bracket the wait so the view can show progress.
        /// </summary>
        public PhysicalQuantity ReadDutElectricy()
        {
            IsOnceCollectionFinished = false;
            IsCollecting = true;

            FLOWTachometersVortexMetersCalibrationProfile profile = TestConfiguration.Profile as FLOWTachometersVortexMetersCalibrationProfile;
            Thread.Sleep(profile.CollectionTimes * 500);

            ObservableCollection<PhysicalQuantity> multimeterValues = PROTestProgramViewModel.MultimeterValueCollection;

            PhysicalQuantity[] values = new PhysicalQuantity[0];
            while (true)
            {
                // The collection is copied to an array inside DispatcherInvoke, so averaging below
                // works on a snapshot rather than the live collection.
                DispatcherInvoke(() => { values = PROTestProgramViewModel.MultimeterValueCollection.ToArray(); });
                if (values.Length > 0) break;
                Thread.Sleep(500);
            }

            // The reading is the mean of every value in a snapshot of the multimeter collection,
            // carrying the unit of its first entry; the snapshot is taken once it holds a value.
            PhysicalQuantity pq = PhysicalQuantity.CreateRightInstance(values.Select(t => t.Value).Average(),
                                 values[0].Unit);


            // Marks one collection done; AutoCollectData clears IsOnceCollectionFinished again
            // after storing the value.
            IsCollecting = false;
            IsOnceCollectionFinished = true;

            return pq;
        }
        #endregion



    }
}
