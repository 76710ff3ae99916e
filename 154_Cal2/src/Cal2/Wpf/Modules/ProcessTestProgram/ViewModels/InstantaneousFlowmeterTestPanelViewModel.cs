/*
 * Runs the automatic and manual calibration of one instantaneous flowmeter under test and stores
 * each reading in its per-point, per-cycle test data. AutoCalibration walks every profile cycle
 * through the set points, first ascending and then descending. At each point it sets PointIndex,
 * CycleIndex and CurrentTestStroke, and then calls AutoCollectData or
 * ConverselyCalibrationAutoCollectData. Those methods read the same three fields to find the
 * single-cycle record to fill. The converse path waits for IsClickSaveValueCommand, which
 * NextCalPoint sets once an entered value parses. When all cycles are done, the test data is
 * assigned and calculated, and every panel may start again.
 */
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using System;
using System.Linq;
using System.Threading;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    public class InstantaneousFlowmeterTestPanelViewModel : ProcessUUTTestPanelViewModelBase
    {
        public InstantaneousFlowmeterTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
        }

        /// <summary>
        /// Stops this panel's run: it aborts the auto-calibration thread if one is still alive,
        /// clears the calibrating and collecting flags, and clears the ascending and descending
        /// collecting markers on every set point. The empty catch swallows every exception, so a
        /// stop request never throws back to the caller.
        /// </summary>
        public override void OnStoppingCalibration()
        {
            try
            {
                if (autoCalibrationThread != null && autoCalibrationThread.ThreadState != ThreadState.Stopped)
                    autoCalibrationThread.Abort();

                CanStartAutoCalibration = false;
                IsCalibrating = IsShowDisplayValueCollentionPanel = IsCollecting = IsOnceCollectionFinished = false;

                if (UUTTestData != null)
                {
                    var processUUTTestData = UUTTestData as Process_FLOW_InstantaneousFlowmeters_TestData;
                    if (processUUTTestData != null && processUUTTestData.SourceProcessData != null)
                    {
                        foreach (var p in processUUTTestData.SourceProcessData)
                        {
                            if (p.SetPointDataList == null) continue;

                            // ToList iterates over a snapshot of the set-point list, so the
                            // markers are reset on each entry.
                            p.SetPointDataList.ToList().ForEach(t =>
                            {
                                t.IsAscCollecting = t.IsDescCollecting = false;
                            });
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Ignored while a read is already running. Otherwise it reads the averaged multimeter
        /// value on a background thread, so the caller is not blocked during ReadDutElectricy's
        /// sleep.
        /// </summary>
        public override void ManualCollectData()
        {
            if (IsCollecting)
                return;

            var r = new Thread(() =>
            {
                try
                {
                    UUTDisplayValue = ReadDutElectricy().Value;
                }
                catch (Exception ex)
                {
                    // ReadDutElectricy clears IsCollecting only when it returns normally, so the
                    // flag is reset here on failure. Without this, later manual reads would be
                    // refused.
                    IsCollecting = false;
                    Cal2Logger.Instance.Exception(ex);
                }
            });
            r.IsBackground = true;
            r.Start();
        }

        /// <summary>
        /// Runs synchronously through every cycle and point, so it blocks its calling thread for
        /// the whole calibration. Collection failures are logged inside the collect methods, and
        /// the loop moves on to the next point.
        /// </summary>
        public override void AutoCalibration()
        {
            IsCalibrating = true;
            IsCalibrationFinished = false;

            // All is used only to visit every panel (the lambda always returns true), so no panel
            // can start its own auto calibration during this run.
            PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                (t as ProcessUUTTestPanelViewModelBase).CanStartAutoCalibration = false;
                return true;
            });

            var profile = PROTestProgramViewModel.CalibrationProfile as FLOWInstantaneousFlowmetersCalibrationProfile;
            PROTestProgramViewModel.IsShowOpenDataInputPanelButton = false;

            for (int i = 0; i < profile.Cycles; i++)         //一次校准进行几个循环
            {
                PROTestProgramViewModel.ButtonEvent();
                // CycleIndex is 1-based, and the collect methods convert it with CycleIndex - 1
                // when they fetch the cycle's data.
                PROTestProgramViewModel.CycleIndex = CycleIndex = i + 1;
                PointIndex = -1;

                var strokes = new[] { TestStroke.Asc, TestStroke.Desc };
                foreach (var type in strokes)
                {
                    CurrentTestStroke = type;

                    int index = 0;
                    // pointIndex starts one step outside the range, so the first step of the loop
                    // lands on the first point for that stroke. With 3 points, Asc visits 0, 1, 2
                    // and Desc starts at 3 and visits 2, 1, 0.
                    int pointIndex = -1;
                    if (type == TestStroke.Desc)
                    {
                        pointIndex = profile.Points.Count;
                    }

                    while ((++index) <= profile.Points.Count)
                    {
                        if (type == TestStroke.Asc)
                        {
                            pointIndex++;
                        }
                        else
                        {
                            pointIndex--;
                        }

                        PROTestProgramViewModel.CurrentSetPoint = profile.Points[pointIndex];
                        // SourceProcessData is indexed in step with profile.Points, so it needs at
                        // least as many entries as there are points.
                        SelectedSourceProcessData = (UUTTestData as Process_FLOW_InstantaneousFlowmeters_TestData).SourceProcessData[pointIndex];
                        PointIndex = pointIndex;

                        PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
                        if (profile.IsConverselyCalibration)
                            ConverselyCalibrationAutoCollectData();
                        else
                            AutoCollectData();

                        GlobalDAO.GetEnvironmentRealInfo(profile);
                        PROTestProgramViewModel.ButtonEvent();
                    }
                }
            }

            // Results are assigned and calculated only once, after every cycle and both strokes
            // are collected.
            UUTTestData.AssignmentData();
            UUTTestData.Calculate();
            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.Calibrating;
            IsShowDisplayValueCollentionPanel = false;
            IsCalibrating = false;
            IsCalibrationFinished = true;

            PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                var panel = t as ProcessUUTTestPanelViewModelBase;
                panel.CanStartAutoCalibration = true;
                return true;
            });
        }

        /// <summary>
        /// Returns without storing anything for this point if the multimeter range cannot be set.
        /// In normal mode the source outputs the set point, and the display is prefilled with
        /// PressureToEMF of the set point. On the descending stroke the ascending reading is reused
        /// when it already exists.
        /// </summary>
        public override void AutoCollectData()
        {
            if (!PROTestProgramViewModel.SetMultimeterGear(UUTInfo))
                return;

            FLOWInstantaneousFlowmetersGaugeInfo uutInfo = UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo;
            FLOWInstantaneousFlowmetersCalibrationProfile profile = PROTestProgramViewModel.CalibrationProfile as FLOWInstantaneousFlowmetersCalibrationProfile;
            FLOWInstantaneousFlowmeters_SingleCyclePointData spdata =
                (UUTTestData as Process_FLOW_InstantaneousFlowmeters_TestData).SourceProcessData[PointIndex].GetSetPointData(CycleIndex - 1);

            bool isAsc = CurrentTestStroke == TestStroke.Asc;

            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
            var spPoint = PROTestProgramViewModel.CurrentSetPoint.SetPoint;

            if (profile.IsConverselyCalibration)
            {
                PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, new CalibrationPointInfo(spPoint, PROTestProgramViewModel.CurrentSetPoint.Unit));
                PROTestProgramViewModel.ManualControlProcessValue = spPoint;
            }
            else
            {
                PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, PROTestProgramViewModel.CurrentSetPoint);

                if (isAsc)
                    UUTDisplayValue = uutInfo.PressureToEMF(spPoint);
                else
                    UUTDisplayValue = double.IsNaN(spdata.AscUUTValue) ? uutInfo.PressureToEMF(spPoint) : spdata.AscUUTValue;

                UUTDisplayUnit = uutInfo.OutputUnitStr;
            }

            // Exactly one of the two collecting markers is true while this point is being read.
            spdata.IsAscCollecting = isAsc;
            spdata.IsDescCollecting = !isAsc;

            WaitForManualDataCollection();

            // A value is written only when the slot is still NaN, so a value already stored for
            // that stroke (for example by NextCalPoint) is kept. The string copy is rounded to
            // UUTDecimalDigits.
            DispatcherInvoke(new Action(() =>
            {
                if (CurrentTestStroke == TestStroke.Asc)
                {
                    if (double.IsNaN(spdata.AscUUTValue))
                    {
                        spdata.AscUUTValue = profile.IsConverselyCalibration ? PROTestProgramViewModel.ManualControlProcessValue : UUTDisplayValue;
                        spdata.AscUUTValueStr = DecimalDigitsRound.Round(spdata.AscUUTValue, UUTTestData.UUTDecimalDigits);
                    }
                }
                else
                {
                    if (double.IsNaN(spdata.DescUUTValue))
                    {
                        spdata.DescUUTValue = profile.IsConverselyCalibration ? PROTestProgramViewModel.ManualControlProcessValue : UUTDisplayValue;
                        spdata.DescUUTValueStr = DecimalDigitsRound.Round(spdata.DescUUTValue, UUTTestData.UUTDecimalDigits);
                    }
                }
            }));

            RaisePropertyChanged("UUTTestData");

            // Markers are cleared after storing, so only the point currently being read is
            // flagged.
            spdata.IsAscCollecting = spdata.IsDescCollecting = false;
            IsOnceCollectionFinished = false;
        }

        /// <summary>
        /// Drives the source to the current set point and opens the data input panel. It then waits
        /// for the operator to save, and stores RealOutputSource as the stroke's reading.
        /// Exceptions are logged and not rethrown, so AutoCalibration carries on with the next
        /// point.
        /// </summary>
        public void ConverselyCalibrationAutoCollectData()
        {
            try
            {
                if (!PROTestProgramViewModel.SetMultimeterGear(UUTInfo))
                    return;

                var profile = PROTestProgramViewModel.CalibrationProfile as FLOWInstantaneousFlowmetersCalibrationProfile;
                FLOWInstantaneousFlowmeters_SingleCyclePointData spdata =
                    (UUTTestData as Process_FLOW_InstantaneousFlowmeters_TestData).SourceProcessData[PointIndex].GetSetPointData(CycleIndex - 1);
                var uutInfo = UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo;

                PROTestProgramViewModel.IsShowOpenDataInputPanelButton = true;
                var spPoint = PROTestProgramViewModel.CurrentSetPoint.SetPoint;
                PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, PROTestProgramViewModel.CurrentSetPoint);

                if (profile.IsConverselyCalibration)
                    PROTestProgramViewModel.ManualControlProcessValue = spPoint;
                else
                    UUTDisplayValue = spPoint;

                bool isAsc = CurrentTestStroke == TestStroke.Asc;
                PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
                spdata.IsAscCollecting = isAsc;
                spdata.IsDescCollecting = !isAsc;

                PROTestProgramViewModel.IsOpenDataInputPanel = true;
                // The empty loop spins on the calling thread until IsClickSaveValueCommand becomes
                // true. NextCalPoint sets that flag after a successful parse.
                do
                {

                } while (!IsClickSaveValueCommand);

                // Reset so the next point waits for a new save.
                IsClickSaveValueCommand = false;

                DispatcherInvoke(new Action(() =>
                {
                    // If RealOutputSource is null or empty, nothing is written and the point keeps
                    // its previous reading.
                    if (PROTestProgramViewModel.RealOutputSource != null && !PROTestProgramViewModel.RealOutputSource.IsEmpty())
                    {
                        if (CurrentTestStroke == TestStroke.Asc)
                            spdata.AscUUTValue = PROTestProgramViewModel.RealOutputSource.Value;
                        else
                            spdata.DescUUTValue = PROTestProgramViewModel.RealOutputSource.Value;
                    }
                }));

                PROTestProgramViewModel.IsOpenDataInputPanel = false;
                RaisePropertyChanged("UUTTestData");
                spdata.IsAscCollecting = spdata.IsDescCollecting = false;
                IsOnceCollectionFinished = false;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Waits CollectionTimes × 500 ms, so 4 gives 2000 ms. It then averages every value in
        /// MultimeterValueCollection and tags the result with the unit of the first entry. An empty
        /// collection makes Average throw, and IsCollecting then stays true.
        /// </summary>
        public PhysicalQuantity ReadDutElectricy()
        {
            IsOnceCollectionFinished = false;
            IsCollecting = true;

            // The wait length comes from TestConfiguration.Profile, not from the program view
            // model's CalibrationProfile.
            var profile = TestConfiguration.Profile as FLOWInstantaneousFlowmetersCalibrationProfile;
            Thread.Sleep(profile.CollectionTimes * 500);

            var collection = PROTestProgramViewModel.MultimeterValueCollection;
            PhysicalQuantity cqty = PhysicalQuantity.CreateRightInstance(collection.Select(t => t.Value).Average(), collection.FirstOrDefault().Unit);

            IsCollecting = false;
            IsOnceCollectionFinished = true;
            return cqty;
        }

        /// <summary>
        /// Builds fresh test data only when a calibration profile is set. Otherwise any existing
        /// UUTTestData is left as it is.
        /// </summary>
        public override void InitializeTestData()
        {
            var uutInfo = UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo;
            if (PROTestProgramViewModel.CalibrationProfile != null)
            {
                UUTTestData = new Process_FLOW_InstantaneousFlowmeters_TestData(uutInfo, PROTestProgramViewModel.CalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            }
        }

        public override void InitializeOtherItemTestData()
        {
            var uutInfo = UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo;
            // Prefers the record's as-left data, then its as-found data, and builds new test data
            // only when the record or both of these are missing. In every case the current gauge
            // info is attached afterwards.
            if (CalRecord == null || (CalRecord.AsLeftData == null && CalRecord.AsFoundData == null))
            {
                OtherItemTestData = new Process_FLOW_InstantaneousFlowmeters_TestData(uutInfo, PROTestProgramViewModel.CalibrationProfile as ProcessCalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            }
            else
            {
                if (CalRecord.AsLeftData != null) OtherItemTestData = CalRecord.AsLeftData;
                else OtherItemTestData = CalRecord.AsFoundData;
            }

            OtherItemTestData.UUTInfo = uutInfo;
        }

        /// <summary>
        /// Builds a gauge info from UUTInfo's built info, keeps a second one loaded from that in
        /// _tempUUTBaseInfo, and converts it to a UUT for the edit dialog. The existing profile
        /// data is carried over to that UUT. dialogResult is set only on OK, and UUTInfo is
        /// replaced only when the edited UUT produces a flowmeter gauge info.
        /// </summary>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            var tUUTInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as FLOWInstantaneousFlowmetersGaugeInfo;
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(tUUTInfo.BuildInfo());
            var uut = (_tempUUTBaseInfo as FLOWInstantaneousFlowmetersGaugeInfo).ConvertToUUT();
            if (UUTInfo.UUT != null) uut.CalProfileData = UUTInfo.UUT.CalProfileData;

            var vm = new EditUUTViewModel(uut, null, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false
            };

            bool? b1 = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, PROTestProgramViewModel.View, PROTestProgramViewModel.MyWindow);
            if (b1.HasValue && b1.Value)
            {
                dialogResult = true;
                tUUTInfo = UUTBaseInfo.CreateInstance(uut) as FLOWInstantaneousFlowmetersGaugeInfo;
                if (tUUTInfo != null)
                    UUTInfo = tUUTInfo;
            }
        }

        /// <summary>
        /// Does nothing when the program view model is in converse mode. For the current stroke it
        /// parses the entered string; for example, "12.5" stores 12.5 as the reading, shows it, and
        /// sets IsClickSaveValueCommand.
        /// </summary>
        public override void NextCalPoint()
        {
            if (PROTestProgramViewModel.IsConverselyCalibration)
                return;

            double r = 0d;
            var data = (UUTTestData as Process_FLOW_InstantaneousFlowmeters_TestData).SourceProcessData[PointIndex].GetSetPointData(CycleIndex - 1);

            if (CurrentTestStroke == TestStroke.Asc)
            {
                if (!double.TryParse(data.AscUUTValueStr, out r))
                    return; //不符合要求的数值,不做响应

                data.AscUUTValue = r;
            }
            else
            {
                if (!double.TryParse(data.DescUUTValueStr, out r))
                    return; //不符合要求的数值,不做响应

                data.DescUUTValue = r;
            }

            UUTDisplayValue = r;
            IsClickSaveValueCommand = true;
        }

        public override void SetDefaultValue()
        {
            if (UUTTestData != null)
            {
                Process_FLOW_InstantaneousFlowmeters_TestData data = UUTTestData as Process_FLOW_InstantaneousFlowmeters_TestData;
                if (data == null)
                    return;
            }
        }
    }
}
