/*
 * Calibrates precision pressure gauges held in UUT panels, and handles adding gauges and station
 * setup. CalibrationProcess loops over the profile's cycles and hands each cycle's set points to
 * CalibratePointsForCurrentCycle. That method walks an ascending and then a descending stroke,
 * drives the controller to each point, waits for stability, gathers readings by hand or by auto
 * reader, and stores them in each panel's JJG49_2013_TestData at
 * PressureDataFinalResult[point][cycle]. ProgramStatus is the shared control signal: the waiting
 * loops poll it and return or rewind their indices on stop, pause, redo, previous-point or
 * next-point requests. ReadUUTLiveData is a separate polling loop that flags whether the live
 * reference lies within each gauge's tolerance.
 */
using Cal2.DataAccess;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    //   Cal2UI_PressureTestProgram_PrecisePressureGaugeTestProgramView
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    [Windows.Mvvm.ExportViewModel("Cal2PrecisePressureTestProgramVM")]
    public class PrecisePressureGaugeTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region Field
        /// <summary>
        /// Name of the view this model is shown in. The constructor sets the traditional view, and
        /// InitializeTestProgram replaces it with the station view when the configuration does not
        /// use the traditional model, so View gives its final name only after initialization.
        /// </summary>
        private string _View;

        public override string View
        {
            get { return _View; }
        }
        /// <summary>
        /// Stroke being walked. CalibratePointsForCurrentCycle assigns it at the start of each
        /// ascending and descending pass so bound views follow the run, and the schedule flags read
        /// it back for each point.
        /// </summary>
        private TestStroke _CurrStroke = TestStroke.Asc;

        public TestStroke CurrStroke
        {
            get { return _CurrStroke; }
            set
            {
                SetPropertyValue(ref _CurrStroke, value, () => CurrStroke);
            }
        }
        /// <summary>
        /// Number of set points in the profile. It is set from CalibrationProfile.Points.Count when
        /// a run starts or when the finish check runs.
        /// </summary>
        private int _PointCount = 0;

        public int PointCount
        {
            get { return _PointCount; }
            set
            {
                // When SetPropertyValue reports a change, both navigation properties are announced
                // again, since CanCalNextPoint depends on the profile's point count and views
                // would otherwise keep stale enabled states.
                if (SetPropertyValue(ref _PointCount, value, () => PointCount))
                {
                    this.RaisePropertyChanged(() => CanCalPreviousPoint);
                    this.RaisePropertyChanged(() => CanCalNextPoint);
                }
            }
        }

        #region
        /// <summary>
        /// Backing flag for stepping back. CalibratePointsForCurrentCycle writes it directly at
        /// each point, without a change notification: on the ascending stroke it is true once past
        /// the first point of the run, and on the descending stroke once below the last.
        /// </summary>
        private bool _CanCalPreviousPoint = false;
        public override bool CanCalPreviousPoint
        {
            get
            {
                // The negated pair reduces to a status of Calibrating or OverPressure, plus
                // CollectingData. In any other status, such as Pausing or Finished, the button is
                // disabled whatever the flag holds.
                if (!(ProgramStatus != TestProgramStatus.Calibrating && ProgramStatus != TestProgramStatus.OverPressure) ||
                    (ProgramStatus == TestProgramStatus.CollectingData))
                {
                    return _CanCalPreviousPoint;
                }
                return false;
            }
        }

        /// <summary>
        /// Backing flag for stepping forward, written at each point like _CanCalPreviousPoint.
        /// Ascending sets it to currPointIndex &lt; p.Count and descending to currPointIndex &gt;=
        /// 0, where p is the point subset of the current run.
        /// </summary>
        private bool _CanCalNextPoint = false;
        public override bool CanCalNextPoint
        {
            get
            {
                if (!(ProgramStatus != TestProgramStatus.Calibrating && ProgramStatus != TestProgramStatus.OverPressure) ||
                    (ProgramStatus == TestProgramStatus.CollectingData))
                {
                    // With no profile, no point list, or a single point there is nowhere to move
                    // to, so stepping forward stays disabled even during collection.
                    if (CalibrationProfile == null || CalibrationProfile.Points == null || CalibrationProfile.Points.Count < 2)
                        return false;
                    return _CanCalNextPoint;
                }
                return false;
            }
        }
        #endregion
        #endregion

        #region Constractor
        /// <summary>
        /// Starts in the traditional view. The one-way reverse round-trip setting is copied from
        /// GlobalParam once here, so later global changes do not reach an existing instance.
        /// </summary>
        public PrecisePressureGaugeTestProgramViewModel()
            : base()
        {
            _View = "Cal2UI_PressureTestProgram_PrecisePressureGaugeTestProgramView";
            IsOneWayReverseCalRoundTrip = GlobalParam.Instance.IsOneWayCalRoundTrip;
        }
        #endregion

        #region DataRead
        /// <summary>
        /// Pushes a reading into the first panel's tapped value. It needs at least one panel, and
        /// that panel must be a PrecisePressureGaugeTestPanelViewModel, because the result of the
        /// as-cast is used directly.
        /// </summary>
        private void DataEntry_OutputData(double currentData)
        {
            (UUTTestPanels[0] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValue = currentData;
        }
        public override void InitializeTestProgram()
        {
            // The nullable result is compared with false, so a missing TestConfiguration keeps the
            // traditional view, just as UsingTraditionalModel being true does. Only an explicit
            // false switches to station mode.
            if (this.TestConfiguration?.UsingTraditionalModel == false)
            {
                {
                    _View = "Cal2UI_PressureTestProgram_PrecisePressureGaugeTestProgramStationView";
                    this.IsSupportStation = true;
                    // These are set before base.InitializeTestProgram runs, so the station view
                    // name, IsSupportStation and the station settings are already in place during
                    // base initialization.
                    this.StationSetting = new PrecisePressureGaugeStationModeConfigViewModel(IsGen2Recognizer, TestConfiguration);
                }
            }
            base.InitializeTestProgram();
        }
        /// <summary>
        /// Reads every gauge automatically for the current point. With the tapping option each
        /// gauge is read, tapped and read again on its own task, and the method blocks until all
        /// tasks end. Without tapping the gauges are read one after another.
        /// </summary>
        public void AutoReadUUTValue()
        {
            IsDisplayCameraPlayer = true;
            IsDisplayCameraPlayer = false;
            List<IInstrumentRecognizer> recognizers;
            List<UUTTestPanelViewModelBase> panels;
            // Second-generation recognizers come from AutoReaderVmList, and only the entries bound
            // to a UUT panel are read. Older setups use every UUT panel with its scanned camera
            // and show the camera player.
            if (IsGen2Recognizer)
            {
                recognizers = this.AutoReaderVmList.Select(t => { return t.Reader; }).ToList();
                panels = this.AutoReaderVmList.Where(t => t.UUTPanel != null).Select(t => { return t.UUTPanel; }).ToList();
            }
            else
            {
                recognizers = this.UUTTestPanels.Select(t => { return t.ScanedCamera.CameraInstance; }).ToList();
                panels = this.UUTTestPanels.ToList();
                IsDisplayCameraPlayer = true;
            }
            if (this.CalibrationProfile.IsTapping)
            {
                // One task per precise panel lets all gauges tap and sit out their reading delay
                // at the same time, and WaitAll blocks the caller until every task finishes. With
                // 3 gauges and a 2 second delay that is about 2 seconds of waiting instead of 6.
                // Panels of other types are skipped here.
                List<System.Threading.Tasks.Task> TaskList = new List<System.Threading.Tasks.Task>();
                for (int i = 0; i < panels.Count; i++)
                {
                    UUTTestPanelViewModelBase panel = panels[i];
                    PrecisePressureGaugeTestPanelViewModel precisePanel = panel as PrecisePressureGaugeTestPanelViewModel;
                    if (precisePanel != null)
                    {
                        // precisePanel is declared inside the loop body, so each lambda captures
                        // its own panel rather than a shared loop variable.
                        TaskList.Add(System.Threading.Tasks.Task.Factory.StartNew(() => { ReadingAndTapping(precisePanel); }));
                    }
                }
                System.Threading.Tasks.Task.WaitAll(TaskList.ToArray());
            }
            else
            {
                // Without tapping each panel is read in turn, with true as the second argument,
                // the same value used for the after-tap read in ReadingAndTapping. Here every
                // panel must be a precise panel, because the result of the cast is used directly.
                for (int i = 0; i < panels.Count; i++)
                {
                    (panels[i] as PrecisePressureGaugeTestPanelViewModel).AutoReadValue(this.CalibrationProfile.IsTapping, true);
                }
            }
        }
        /// <summary>
        /// Runs on a task-pool thread, one per gauge. It makes a first read flagged false, a tap, a
        /// pause of ReadingDelay seconds converted to milliseconds (3 becomes 3000), and then a
        /// second read flagged true. The sleep blocks only this gauge's worker.
        /// </summary>
        private void ReadingAndTapping(PrecisePressureGaugeTestPanelViewModel precisePressureGaugeTestPanelViewModel)
        {
            precisePressureGaugeTestPanelViewModel.AutoReadValue(this.CalibrationProfile.IsTapping, false);
            precisePressureGaugeTestPanelViewModel.AutoTapping();
            System.Threading.Thread.Sleep(this.TestConfiguration.IntegratedTapperProfile.ReadingDelay * 1000);
            precisePressureGaugeTestPanelViewModel.AutoReadValue(this.CalibrationProfile.IsTapping, true);
        }
        #endregion

        /// <summary>
        /// Adds a precision-gauge rule on top of base validation: the UUT's selected tolerance
        /// level must appear in the global precision gauge AccuracyList. On failure the message key
        /// is set and every supported accuracy, formatted by DataConverter.DoubleToICString, is
        /// appended so the allowed values can be shown. The result is whether unValidString ended
        /// up empty.
        /// </summary>
        protected override bool IsUUTValid(Cal2.DomainModel.UUT uut, out string messageresxName, out System.Collections.ObjectModel.ObservableCollection<string> unValidString)
        {
            if (base.IsUUTValid(uut, out messageresxName, out unValidString))
            {
                var precisionSetting = GlobalParam.Instance.PrecisionPressureGauge;
                // A missing setting, Accuracy or AccuracyList makes the null-conditional chain
                // yield null, which ?? turns into false, so the UUT counts as unsupported.
                // Membership is a Contains check on the selected level: a level of 0.25 passes
                // only when 0.25 is in the list.
                if (precisionSetting == null || !(precisionSetting.Accuracy?.AccuracyList?.Contains(uut.ToleranceLevelSelectedItem) ?? false))
                {
                    messageresxName = "LANG_AUTOMATICCOLLECTION_SUPPORTEDACCURACY";
                    Core.Extensions.CollectionExtensions.AddRange(unValidString, GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.Select(t => DataConverter.DoubleToICString(t)));
                }
            }
            return unValidString.Count == 0;
        }

        /// <summary>
        /// Automatic reading is reported as available for this gauge type in every configuration.
        /// Whether it is used during a run depends on EnabledInstrumentReconginer and
        /// IsAutoReaderOnLine.
        /// </summary>
        public override bool IsSupportAutoReader()
        {
            return true;
        }

        /// <summary>
        /// Ends the run early once every stored reading is valid. It checks each cycle, panel and
        /// point with ValidSingleSetPoint and returns without changing anything at the first
        /// invalid entry. Only when all pass does it stop the three worker threads, stamp each
        /// panel's finish date and set Finished.
        /// </summary>
        public void IsCalibratUUtFinshed()
        {
            var calibrationProfile = CalibrationProfile;
            CycleCount = calibrationProfile.Cycles;
            // Refreshed from the profile so the loops cover its current cycle and point counts.
            // The PointCount setter also announces the navigation properties again.
            PointCount = calibrationProfile.Points.Count;
            for (int cycleIndex = 0; cycleIndex < CycleCount; cycleIndex++)
            {
                for (int j = 0; j < UUTTestPanels.Count; j++)
                {
                    for (int k = 0; k < PointCount; k++)
                    {
                        // Results are indexed by point first and then by zero-based cycle,
                        // matching the [PointIndex][CycleIndex - 1] lookups made during the run.
                        RoundTripDialPressureGaugeSetPointData data = (UUTTestPanels[j].UUTTestData as JJG49_2013_TestData).PressureDataFinalResult[k][cycleIndex];
                        if (!(UUTTestPanels[j].UUTTestData as JJG49_2013_TestData).ValidSingleSetPoint(data))
                        {
                            return;
                        }
                    }
                }
            }
            // Threads that have not stopped are aborted. ReadUUTLiveData catches
            // ThreadAbortException and returns when it is the loop being aborted.
            if (readLiveDataThread != null && readLiveDataThread.ThreadState != ThreadState.Stopped)
            {
                readLiveDataThread.Abort();
            }
            if (uutLiveDataThread != null && uutLiveDataThread.ThreadState != ThreadState.Stopped)
            {
                uutLiveDataThread.Abort();
            }
            if (calibrationProcedureThread != null && calibrationProcedureThread.ThreadState != ThreadState.Stopped)
            {
                calibrationProcedureThread.Abort();
            }
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                JJG49_2013_TestData td = (UUTTestPanels[i].UUTTestData as JJG49_2013_TestData);
                td.FinishTestDate = DateTime.Now;
            }
            // Finished also ends the ReadUUTLiveData polling loop and disables both navigation
            // properties.
            ProgramStatus = TestProgramStatus.Finished;
        }

        /// <summary>
        /// Runs the whole calibration. It resets the per-point timestamps, then calibrates the
        /// profile's points for each cycle through CalibratePointsForCurrentCycle, checking pause
        /// and stop before and after each cycle, and finally stamps finish dates and sets Finished.
        /// A stop returns early without those stamps. A UserException ends the run silently, and
        /// other exceptions are logged unless the run is already stopping or over.
        /// </summary>
        public override void CalibrationProcess()
        {
            try
            {
                #region Ready
                // Set first so that the navigation properties, which read the status, reflect a
                // running calibration from the start.
                ProgramStatus = TestProgramStatus.Calibrating;
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    JJG49_2013_TestData td = ((UUTTestPanels[i] as PrecisePressureGaugeTestPanelViewModel).UUTTestData as JJG49_2013_TestData);
                    td.StartTestDate = DateTime.Now;
                    // A cleared finish date marks the panel as unfinished until a complete run or
                    // IsCalibratUUtFinshed stamps it.
                    td.FinishTestDate = null;
                    // All is used only to visit every element. Each lambda returns true, so the
                    // empty if body never matters. For every point it clears each entry's start
                    // date and elapsed time. The point's own FinishTestDate is cleared inside the
                    // inner lambda, so a point with an empty SetPointDataList keeps its old finish
                    // date.
                    if (td.PressureDataFinalResult.All(spFinalResult => { spFinalResult.SetPointDataList.All(spData => { spFinalResult.FinishTestDate = null; spData.StartTestDate = null; spData.TestElapsedTime = ""; return true; }); return true; }))
                    {

                    }
                }
                var calibrationProfile = this.CalibrationProfile;
                // The cycle and point counts come from the profile captured just above and bound
                // the cycle loop and each point lookup below.
                CycleCount = calibrationProfile.Cycles;
                PointCount = calibrationProfile.Points.Count;
                #endregion
                for (int cycleIndex = 0; cycleIndex < CycleCount; cycleIndex++)
                {
                    #region Exception Status
                    // Checked before each cycle. When pausing, SetPauseStatus is called. A stop
                    // returns without stamping finish dates or setting Finished.
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                    #endregion
                    // CycleIndex is one-based for display, and every data lookup subtracts one.
                    // PointIndex -1 means no point is selected until the cycle's first point
                    // begins.
                    CycleIndex = 1 + cycleIndex;
                    PointIndex = -1;

                    #region Do-Test
                    // Compound ranges whose points run in ascending order and that have more than
                    // one negative set point are split into two runs. With NegativeSetPointNumber
                    // 3 and 7 points, the first run covers indices 1 down to 0 as the negative
                    // side, and the second covers indices 2 to 6. Index NegativeSetPointNumber - 1
                    // therefore belongs to the second run.
                    if (calibrationProfile.Range.RangeType == PressureRangeType.Compound && calibrationProfile.isPointsInAscOrder() && calibrationProfile.NegativeSetPointNumber > 1)
                    {
                        // Every point's calibrating and completed flags are cleared first. Each
                        // run only updates the points whose set point is in its own subset, so
                        // flags left from the previous cycle would otherwise remain on the other
                        // side.
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            JJG49_2013_TestData td = (UUTTestPanels[i].UUTTestData as JJG49_2013_TestData);
                            if (td != null)
                            {
                                for (int k = 0; k < td.PressureDataFinalResult.Count; k++)
                                {
                                    td.PressureDataFinalResult[k].IsCalibrating = false;
                                    td.PressureDataFinalResult[k].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                }
                            }
                        }
                        // In this call the start index exceeds the end index, so PointIndex counts
                        // down from the start. With NegativeSetPointNumber 3, currPointIndex 0
                        // maps to index 1 and currPointIndex 1 maps to index 0.
                        CalibratePointsForCurrentCycle(calibrationProfile.NegativeSetPointNumber - 2, 0, true);
                        CalibratePointsForCurrentCycle(calibrationProfile.NegativeSetPointNumber - 1, calibrationProfile.Points.Count - 1, false);
                    }
                    else
                    {
                        // Any other range is calibrated in a single run over the whole profile,
                        // from index 0 to the last point.
                        CalibratePointsForCurrentCycle(0, calibrationProfile.Points.Count - 1, false);
                    }

                    #region Exception Status
                    // Checked again after the cycle's points. A stop inside
                    // CalibratePointsForCurrentCycle only returns from that method, and this check
                    // also ends the cycle loop.
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                    #endregion
                    #endregion
                }

                #region End
                {
                    // Reached only after every cycle completed without a stop. The finish stamp
                    // and the Finished status also end the ReadUUTLiveData loop.
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        JJG49_2013_TestData td = (UUTTestPanels[i].UUTTestData as JJG49_2013_TestData);
                        td.FinishTestDate = DateTime.Now;
                    }
                    ProgramStatus = TestProgramStatus.Finished;
                }
                #endregion
            }
            catch (UserException) { }
            catch (Exception ex)
            {
                // Exceptions raised while the run is stopping, stopped or finished are not logged.
                if (this.ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }
        /// <summary>
        /// Calibrates the points from startPointIndex to endpointIndex for the current cycle,
        /// walking an ascending and then a descending stroke. Within a stroke, i counts the points
        /// advanced (1 to p.Count) and currPointIndex indexes p. A pause or redo undoes the last
        /// step and decrements i, so the same point repeats. A previous-point request moves
        /// currPointIndex back two and i back two, so the next step lands one point back.
        /// isNegative marks the negative side of a compound range, which reverses the direction
        /// arrows and the schedule flags.
        /// </summary>
        private void CalibratePointsForCurrentCycle(int startPointIndex, int endpointIndex, bool isNegative = false)
        {
            #region Exception Status - Pause
            if (ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();
            }
            #endregion
            #region Exception Status - Stop
            if (ProgramStatus == TestProgramStatus.Stopping)
            {
                return;
            }
            #endregion
            var calibrationProfile = CalibrationProfile;
            // GetPoints returns the set points of this run. A null result ends the run with
            // nothing done.
            var p = calibrationProfile.GetPoints(startPointIndex, endpointIndex);
            if (p == null) return;
            foreach (TestStroke currStroke in new TestStroke[] { TestStroke.Asc, TestStroke.Desc })
            {
                CurrStroke = currStroke;
                int i = 0;
                int currPointIndex = -1;
                if (currStroke == TestStroke.Desc)
                {
                    // The descending stroke starts one past the end, so its first decrement lands
                    // on the last point of p.
                    currPointIndex = p.Count;
                }
                while (true)
                {
                    // i is pre-incremented, so the stroke ends after p.Count net advances. Rewinds
                    // lower i again, so repeated points do not count toward that limit.
                    if ((++i) > p.Count) break;
                    #region
                    if (currStroke == TestStroke.Asc)
                    {
                        currPointIndex++;
                        // Stepping back is enabled after the first point of the stroke. While
                        // ascending, the negative run shows the left arrow and the positive run
                        // shows the right arrow.
                        _CanCalPreviousPoint = currPointIndex > 0;
                        _CanCalNextPoint = currPointIndex < p.Count;
                        if (isNegative)
                        {
                            IsShowLeftDirectionArrow = true;
                            IsShowRightDirectionArrow = false;
                        }
                        else
                        {
                            IsShowLeftDirectionArrow = false;
                            IsShowRightDirectionArrow = true;
                        }
                    }
                    else
                    {
                        // With DefaultDescEqualAsc the descending stroke is skipped entirely,
                        // because the ascending values were already copied into the descending
                        // fields when each point was stored.
                        if (DefaultDescEqualAsc)
                        {
                            break;
                        }
                        currPointIndex--;
                        // On the descending stroke, stepping back means moving up again, so it is
                        // allowed below the last point of p.
                        _CanCalPreviousPoint = currPointIndex < p.Count - 1;
                        _CanCalNextPoint = currPointIndex >= 0;
                        if (isNegative)
                        {
                            IsShowLeftDirectionArrow = false;
                            IsShowRightDirectionArrow = true;

                        }
                        else
                        {
                            IsShowLeftDirectionArrow = true;
                            IsShowRightDirectionArrow = false;
                        }
                    }
                    // PointIndex maps the position in p to an index in the full profile, counting
                    // down when start > end and up otherwise. With start 2 and currPointIndex 3 it
                    // is 5. With start 1, end 0 and currPointIndex 1 it is 0.
                    PointIndex = (startPointIndex > endpointIndex) ? (startPointIndex - currPointIndex) : (currPointIndex + startPointIndex);
                    #endregion
                    #region
                    // The first descending point is the last ascending point measured just before,
                    // so its ascending readings are copied instead of measuring again. The copy is
                    // skipped when over-pressure is configured for that side (IsOverPressure for
                    // the positive or non-compound side, IsOverPressure2 for the negative side of
                    // a compound range) or when the previous point has just been requested.
                    if (currStroke == TestStroke.Desc && i == 1 && ((!calibrationProfile.IsOverPressure && !calibrationProfile.IsComRange) || (calibrationProfile.IsComRange && (!calibrationProfile.IsOverPressure2 && isNegative || !calibrationProfile.IsOverPressure && !isNegative))) && !(ProgramStatus == TestProgramStatus.CalPreviousPoint))
                    {
                        for (int j = 0; j < UUTTestPanels.Count; j++)
                        {
                            // Each panel's entry for this point and the current zero-based cycle
                            // is filled from its own ascending data.
                            var data = (UUTTestPanels[j].UUTTestData as JJG49_2013_TestData).PressureDataFinalResult[PointIndex][CycleIndex - 1];
                            data.DescRefValue = data.AscRefValue;
                            // With tapping, both descending readings take the ascending tapped
                            // value and its image.
                            if (CalibrationProfile.IsTapping)
                            {
                                data.DescNotTappedValue = data.AscTappedValue;
                                data.DescTappedValue = data.AscTappedValue;
                                data.DescNotTappedImageFileID = data.AscTappedImageFileID;
                                data.DescTappedImageFileID = data.AscTappedImageFileID;
                            }
                            else
                            {
                                // The chained assignment evaluates right to left, so all four
                                // fields end up with AscTappedValue. Both descending image IDs take
                                // the ascending not-tapped image ID on the next line.
                                data.DescNotTappedValue = data.AscNotTappedValue = data.DescTappedValue = data.AscTappedValue;
                                data.DescNotTappedImageFileID = data.DescTappedImageFileID = data.AscNotTappedImageFileID;
                            }
                            // AssignmentData and then Calculate run after the readings are
                            // written, in the same order used when measured readings are stored
                            // later in this method, and the finish time is stamped.
                            data.AssignmentData();
                            data.Calculate();
                            data.FinishTestDate = DateTime.Now;
                        }
                    }
                    else
                    {
                        #region WorkingReference Entry Mode Switching when Virtualed
                        // When stability is judged by the controller and a real controller is
                        // connected, the manual data input panel is closed. When it is judged by
                        // the reference, a real reference closes it. With virtual devices the
                        // panel is left as it is.
                        if (!CalibrationProfile.IsReferenceJudgeStable)
                        {
                            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                IsOpenDataInputPanel = false;
                            }
                        }
                        else
                        {
                            if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                            {
                                IsOpenDataInputPanel = false;
                            }
                        }
                        #endregion

                        // Both states are cleared before moving to the new set point, so the
                        // stability loops below start from false and the display does not carry
                        // the previous point's states.
                        PressureControllerControlState = false;
                        PressureControllerStableState = false;

                        #region Exception Status - Pause
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            SetPauseStatus();
                        }
                        #endregion

                        #region Exception Status - Stop
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                        #endregion

                        // Resets the status to Calibrating for this point, which also consumes any
                        // previous-point, next-point or collecting state left from the point
                        // before. The turnaround check above read the old status first.
                        ProgramStatus = TestProgramStatus.Calibrating;
                        CurrentSetPoint = p[currPointIndex];
                        // Target shown for manual pressure control: the set point plus
                        // ManualControlPressureDiff. For example, 1.0 plus 0.02 gives 1.02.
                        ManualControlPressureValue = CurrentSetPoint.SetPoint + this.ManualControlPressureDiff;
                        IsShowManualControlPressurePanel = false;
                        testPointCount = 0;

                        #region DIAL 控制点待验点误差消除
                        this.DialControlSetPoint = CurrentSetPoint.SetPoint;
                        #endregion

                        #region Init UUT Value
                        // Readings are prefilled unless a virtual reference is connected. A
                        // missing reference satisfies the first test, so the second is not
                        // evaluated. Each gauge starts unconfirmed, with its value, tapped value
                        // and not-tapped value set to the set point rounded for that gauge, and
                        // with empty display strings.
                        if (!(WorkingReference != null && WorkingReference.CommInstance != null) || !WorkingReference.CommInstance.IsVirtualed)
                        {
                            for (int j = 0; j < UUTTestPanels.Count; j++)
                            {
                                UUTTestPanels[j].IsConfirmUUTValue = false;
                                PrecisionPressureGaugeInfo uutInfo = UUTTestPanels[j].UUTInfo as PrecisionPressureGaugeInfo;
                                // Rounding uses the gauge's resolution and the global default
                                // estimated accuracy. 300-box gauges instead convert the pressure
                                // to a scale value and round it with the fixed arguments shown.
                                double value = DecimalDigitsRound.RoundDoubleDataByResolution(CurrentSetPoint.SetPoint, uutInfo.Resolution, GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy);
                                if (uutInfo.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
                                {
                                    value = DecimalDigitsRound.RoundDoubleDataByResolution(uutInfo.PressureToScaleValue(CurrentSetPoint.SetPoint), 1.0, 0.1);
                                }
                                (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).UUTValue = value;
                                (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).NotTappedUUTValue = value;
                                (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValue = value;
                                (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).NotTappedUUTValueString = "";
                                (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValueString = "";
                            }
                        }
                        #endregion

                        #region Initialize calibration schedule
                        // Updates the schedule flags each panel shows: the current point is marked
                        // as calibrating, and the points already passed in this stroke are marked
                        // as completed. Only points whose set point exactly equals one in p are
                        // touched, so the other run's points keep their flags.
                        for (int j = 0; j < UUTTestPanels.Count; j++)
                        {
                            JJG49_2013_TestData td = (UUTTestPanels[j].UUTTestData as JJG49_2013_TestData);
                            if (td != null)
                            {
                                if (isNegative)
                                {
                                    // On the negative run PointIndex moves toward lower indices.
                                    // On the ascending stroke the points above PointIndex count as
                                    // done, and on the descending stroke the points below it. At
                                    // PointIndex 0 while ascending, index 1 is already done.
                                    for (int k = (td.PressureDataFinalResult.Count - 1); k >= 0; k--)
                                    {
                                        var _currPoint = p.FirstOrDefault(t => t.SetPoint == td.PressureDataFinalResult[k].SetPoint);
                                        if (_currPoint == null)
                                        {
                                            continue;
                                        }
                                        if (k == PointIndex)
                                            td.PressureDataFinalResult[k].IsCalibrating = true;
                                        else
                                            td.PressureDataFinalResult[k].IsCalibrating = false;
                                        if (CurrStroke == TestStroke.Asc)
                                        {
                                            if (k > PointIndex)
                                                td.PressureDataFinalResult[k].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                            else
                                                td.PressureDataFinalResult[k].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                        }
                                        else if (CurrStroke == TestStroke.Desc)
                                        {
                                            if (k < PointIndex)
                                                td.PressureDataFinalResult[k].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                            else
                                                td.PressureDataFinalResult[k].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                        }
                                        else
                                            td.PressureDataFinalResult[k].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                    }
                                }
                                else
                                {
                                    // On the positive run, the points below PointIndex are done
                                    // while ascending and the points above it while descending.
                                    // Negative points outside p are forced to done and not
                                    // calibrating, so after the negative run they appear finished
                                    // during the positive one.
                                    for (int k = 0; k < td.PressureDataFinalResult.Count; k++)
                                    {
                                        var _currPoint = p.FirstOrDefault(t => t.SetPoint == td.PressureDataFinalResult[k].SetPoint);
                                        if (_currPoint == null)
                                        {
                                            if (td.PressureDataFinalResult[k].SetPoint < 0)
                                            {
                                                td.PressureDataFinalResult[k].IsCalibrating = false;
                                                td.PressureDataFinalResult[k].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                            }
                                            continue;
                                        }
                                        if (k == PointIndex)
                                            td.PressureDataFinalResult[k].IsCalibrating = true;
                                        else
                                            td.PressureDataFinalResult[k].IsCalibrating = false;
                                        if (CurrStroke == TestStroke.Asc)
                                        {
                                            if (k < PointIndex)
                                                td.PressureDataFinalResult[k].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                            else
                                                td.PressureDataFinalResult[k].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                        }
                                        else if (CurrStroke == TestStroke.Desc)
                                        {
                                            if (k > PointIndex)
                                                td.PressureDataFinalResult[k].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                            else
                                                td.PressureDataFinalResult[k].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                        }
                                        else
                                            td.PressureDataFinalResult[k].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                    }
                                }
                            }
                            // Selects this point's entry for the panel. Only the ascending stroke
                            // restarts its start time and clears its finish time, so the
                            // descending stroke keeps the start time recorded on the way up.
                            UUTTestPanels[j].SelectedPressureSetPointData = td.PressureDataFinalResult[PointIndex][CycleIndex - 1];
                            if (currStroke == TestStroke.Asc)
                            {
                                UUTTestPanels[j].SelectedPressureSetPointData.StartTestDate = DateTime.Now;
                                UUTTestPanels[j].SelectedPressureSetPointData.FinishTestDate = null;
                            }
                        }
                        #endregion

                        #region Status Issue
                        // GetWorkingSolutionDevice is called with the set point before the
                        // reference is checked, so the checks below use the devices it leaves in
                        // place. With a virtual reference, the reference pressure is taken to be
                        // the nominal set point.
                        GetWorkingSolutionDevice(CurrentSetPoint);
                        if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                        {
                            RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                        }

                        // A pause requested while preparing undoes this step and decrements i, so
                        // the loop returns to the same point.
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            if (currStroke == TestStroke.Asc)
                                currPointIndex--;
                            else
                                currPointIndex++;
                            i--;
                            continue;
                        }

                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                        #endregion

                        // Only a real controller is driven. A BeyondSetPointRange failure asks
                        // whether to skip the point: Yes moves on and leaves this point
                        // unmeasured, and No ends the run. Any other controller failure is
                        // rethrown to CalibrationProcess, which logs it.
                        if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                        {
                            Pressure pressure = new Pressure(CurrentSetPoint.SetPoint, calibrationProfile.Range.Unit.Name);
                            PressureControllerMeasureValue pvalue;
                            try
                            {
                                SetTargetPressure(pressure);
                            }
                            catch (PressureControllerSetPressureException spEx)
                            {
                                if (spEx.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                                {
                                    MessageBoxResult result = MessageBoxResult.None;
                                    // The question box is shown through DispatcherInvoke, and its
                                    // answer is captured in result, which is read after the call
                                    // returns.
                                    DispatcherInvoke(() =>
                                    {
                                        var msg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                                        result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                                    });
                                    if (result == MessageBoxResult.Yes)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                else
                                {
                                    throw spEx;
                                }
                            }
                            // After one second the controller's live data are read once and its
                            // pressure is converted into the profile's range unit; for example,
                            // 100 kPa becomes 0.1 when the range is in MPa. The result is stored
                            // in RealControllerValue, which the stability loop reads.
                            System.Threading.Thread.Sleep(1000);
                            pvalue = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                            pvalue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(pvalue.CurrentPressure.P, pvalue.CurrentPressure.Unit, this.CalibrationProfile.Range.Unit), this.CalibrationProfile.Range.Unit.Name);
                            RealControllerValue = pvalue;
                        }
                        //Tolerance
                        double mintolerance = Double.NaN;
                        // Finds the smallest and largest tolerance at this set point across all
                        // gauges, with NaN seeds letting the first gauge set both. Tolerances of
                        // 0.004 and 0.01 give a minimum of 0.004, used by the reference stability
                        // judge, and a maximum of 0.01, passed to the closeness check. range ends
                        // up as the last gauge's range and sets the drift window.
                        double maxTolerance = Double.NaN;
                        PressureRange range = PressureRange.Empty;
                        for (int j = 0; j < UUTTestPanels.Count; j++)
                        {
                            PrecisionPressureGaugeInfo uutInfo = UUTTestPanels[j].UUTInfo as PrecisionPressureGaugeInfo;
                            range = uutInfo.Range;
                            double tolerance = uutInfo.GetTolerance(CurrentSetPoint.SetPoint, Double.NaN);
                            if (Double.IsNaN(mintolerance) || mintolerance > tolerance)
                                mintolerance = tolerance;
                            if (Double.IsNaN(maxTolerance) || maxTolerance < tolerance)
                                maxTolerance = tolerance;
                        }
                        // The stability wait repeats when the controller drops out of stability
                        // during the hold that follows it, which is signalled by repeatStable.
                        bool repeatStable = false;
                        do
                        {
                            #region Stability

                            // Stability judged by the controller. With a real controller the loop
                            // polls its live value and needs StableState on at least three
                            // consecutive polls, and an unstable poll resets the count. Stable,
                            // stable, unstable, then three stable polls exits on the sixth poll.
                            if (!this.CalibrationProfile.IsReferenceJudgeStable)
                            {
                                if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    int stableStateCount = 0;
                                    do
                                    {
                                        #region Exception Status - Stop
                                        if (ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }
                                        #endregion
                                        #region Exception Status - Re-Calibrate
                                        // Any of these requests ends the wait early, and the code
                                        // after the loops decides whether to rewind, move on or
                                        // collect.
                                        if (ProgramStatus == TestProgramStatus.Pausing
                                             || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                            || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                            || ProgramStatus == TestProgramStatus.CalNextPoint
                                            || ProgramStatus == TestProgramStatus.CollectingData)
                                        {
                                            break;
                                        }
                                        #endregion
                                        DispatcherSleeper.Sleep(0.1);
                                        if (RealControllerValue == null)
                                        {

                                        }
                                        else
                                        {
                                            // A fault reading skips the state updates for that
                                            // poll, and continue in a do-while still evaluates the
                                            // exit condition.
                                            if (RealControllerValue.IsFault)
                                                continue;
                                            if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control)
                                            {
                                                PressureControllerControlState = true;
                                            }
                                            if (!RealControllerValue.StableState)
                                                stableStateCount = 0;
                                            else
                                                stableStateCount++;
                                            PressureControllerStableState = RealControllerValue.StableState;
                                        }

                                    } while (!(RealControllerValue != null && RealControllerValue.StableState && stableStateCount >= 3));
                                }
                            }
                            else
                            {
                                // Stability judged by the reference. A new DataCollector is
                                // created for each point with the allowed drift, data size and
                                // collection time from the profile. The loop waits until
                                // IsStableByReferenceJudge passes with the smallest tolerance and
                                // the reference is close enough to the set point.
                                if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                                {
                                    // The allowed drift is StabilityParameter percent of the gauge
                                    // span. A 10 MPa span with 0.05 gives 0.005 MPa.
                                    double calibrationPointCompareDriftValue = range.GetSpan() * (CalibrationProfile.StabilityParameter * 0.01);
                                    // The TimeSpan constructor takes LimitCollectionTime as whole
                                    // seconds.
                                    BalanceInstance = new DataCollector(calibrationPointCompareDriftValue, CalibrationProfile.LimitDataSize, new TimeSpan(0, 0, CalibrationProfile.LimitCollectionTime));
                                    do
                                    {
                                        #region Exception Status - Stop
                                        if (ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }
                                        #endregion
                                        #region Exception Status - Re-Calibrate
                                        if (ProgramStatus == TestProgramStatus.Pausing
                                            ||ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                            || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                            || ProgramStatus == TestProgramStatus.CalNextPoint
                                            || ProgramStatus == TestProgramStatus.CollectingData)
                                        {
                                            break;
                                        }
                                        #endregion
                                        DispatcherSleeper.Sleep(0.1);
                                        if (RealControllerValue == null)
                                        {
                                        }
                                        else
                                        {
                                            if (RealControllerValue.IsFault)
                                                continue;
                                            if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control)
                                            {
                                                PressureControllerControlState = true;
                                            }
                                            PressureControllerStableState = IsStableByReferenceJudge(mintolerance);
                                        }
                                    } while (!(RealControllerValue != null && PressureControllerStableState && RealControllerValue != null && IsReferencePressureCloseToCurrentSetPoint(maxTolerance)));
                                }
                            }
                            #endregion

                            // Cleared on each pass, so only a loss of stability during the hold
                            // below repeats the wait.
                            repeatStable = false;
                            #region Stable
                            // Once stability is confirmed and judged by the controller, the code
                            // holds for DelayAfterStablity seconds, polling about every 30 ms and
                            // pumping the dispatcher. If the controller leaves stability, the hold
                            // stops and the whole wait repeats. A delay of zero or less only
                            // yields once and pumps the dispatcher. Stability judged by the
                            // reference gets no hold.
                            if (PressureControllerStableState)
                            {
                                if (!this.CalibrationProfile.IsReferenceJudgeStable)
                                {
                                    if (GlobalParam.Instance.DelayAfterStablity <= 0)
                                    {
                                        System.Threading.Thread.Sleep(0);
                                        Core.Extensions.DispatcherExtensions.DoEvents(System.Windows.Threading.Dispatcher.CurrentDispatcher);
                                    }
                                    else
                                    {
                                        DateTime startTime = DateTime.Now;
                                        do
                                        {
                                            #region Exception Status - Stop
                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                            {
                                                return;
                                            }
                                            #endregion
                                            #region Exception Status - Re-Calibrate
                                            if (ProgramStatus == TestProgramStatus.Pausing
                                                || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                                || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                                || ProgramStatus == TestProgramStatus.CalNextPoint
                                                || ProgramStatus == TestProgramStatus.CollectingData)
                                            {
                                                break;
                                            }
                                            #endregion
                                            System.Threading.Thread.Sleep(0);
                                            System.Threading.Thread.Sleep(30);
                                            Core.Extensions.DispatcherExtensions.DoEvents(System.Windows.Threading.Dispatcher.CurrentDispatcher);
                                            //If you don't have threadsleep, strange things will happen, because getting the post tasks 
                                            //returned and executed requires message loop processing that containing priorities
                                            if (!RealControllerValue.StableState)
                                            {
                                                // Losing stability mid-hold copies the unstable
                                                // state to the display and makes the outer do-while
                                                // run the stability wait again.
                                                repeatStable = true;
                                                PressureControllerStableState = RealControllerValue.StableState;
                                                break;
                                            }
                                        } while ((DateTime.Now - startTime).TotalSeconds < GlobalParam.Instance.DelayAfterStablity);
                                    }
                                }
                            }
                            #endregion
                            else
                            {
                                // Reached when stability was not confirmed, typically because a
                                // status request ended the wait. Without an instrument recognizer,
                                // and with the judging device missing or virtual, the loop exits
                                // at once so readings can be entered by hand. Otherwise it waits
                                // in 200 ms steps until a status request arrives, such as
                                // collecting data.
                                do
                                {
                                    #region Exception Status - Stop
                                    if (ProgramStatus == TestProgramStatus.Stopping)
                                    {
                                        return;
                                    }
                                    #endregion
                                    #region Exception Status - Re-Calibrate
                                    if (ProgramStatus == TestProgramStatus.Pausing
                                        || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                        || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                        || ProgramStatus == TestProgramStatus.CalNextPoint
                                        || ProgramStatus == TestProgramStatus.CollectingData)
                                    {
                                        break;
                                    }
                                    #endregion
                                    #region Fallback instrument-recognition or reference instrument online
                                    if (!EnabledInstrumentReconginer)
                                    {
                                        if (!CalibrationProfile.IsReferenceJudgeStable)
                                        {
                                            if (WorkingPressureController == null || WorkingPressureController.CommInstance == null
                                                || WorkingPressureController.CommInstance.IsVirtualed == true)
                                            {
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            if (WorkingReference == null || WorkingReference.CommInstance == null
                                                || WorkingReference.CommInstance.IsVirtualed == true)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    #endregion
                                    System.Threading.Thread.Sleep(200);
                                } while (true);
                            }
                        } while (repeatStable);

                        #region Real Value
                        // From here the status left by the waits decides the next step. A stop
                        // returns, and a pause or redo repeats this point by undoing the step and
                        // decrementing i.
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                        if (ProgramStatus == TestProgramStatus.Pausing ||
                            ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (currStroke == TestStroke.Asc)
                                currPointIndex--;
                            else
                                currPointIndex++;
                            i--;
                            continue;
                        }
                        // A next-point request needs no change here and goes on to collecting. A
                        // previous-point request moves back two steps so the next increment lands
                        // one point back: ascending at currPointIndex 2 becomes 0, then 1 on the
                        // next pass. At the first point of the stroke it falls through and
                        // collects the current point.
                        if (ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                        }
                        else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            if (currStroke == TestStroke.Asc)
                            {
                                if (currPointIndex > 0)
                                {
                                    currPointIndex -= 2;
                                    i -= 2;
                                    continue;
                                }
                            }
                            else
                            {
                                if (currPointIndex < p.Count - 1)
                                {
                                    currPointIndex += 2;
                                    i -= 2;
                                    continue;
                                }
                            }
                        }
                        #endregion

                        // Confirmations are cleared unless collection was already requested, in
                        // which case any confirmations already given are kept.
                        if (!(ProgramStatus == TestProgramStatus.CollectingData))
                        {
                            for (int j = 0; j < UUTTestPanels.Count; j++)
                            {
                                UUTTestPanels[j].IsConfirmUUTValue = false;
                            }
                        }
                        // While CollectingData is set, the navigation properties stay enabled, and
                        // the confirmation wait below does not treat this status as a reason to
                        // stop waiting.
                        ProgramStatus = TestProgramStatus.CollectingData;
                        ShowManualControlPressurePanelForReverseCalibration();
                        // Prefills every panel with the rounded set point and then with any
                        // readings already stored for this point and cycle, so a repeated or
                        // revisited point shows its earlier values. NaN marks a reading that was
                        // never stored, and the descending stroke prefers descending readings and
                        // falls back to ascending ones.
                        for (int j = 0; j < UUTTestPanels.Count; j++)
                        {
                            PrecisionPressureGaugeInfo uutInfo = UUTTestPanels[j].UUTInfo as PrecisionPressureGaugeInfo;
                            double value = DecimalDigitsRound.RoundDoubleDataByResolution(CurrentSetPoint.SetPoint, uutInfo.Resolution, GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy);
                            RoundTripDialPressureGaugeSetPointData data = (UUTTestPanels[j].UUTTestData as JJG49_2013_TestData).PressureDataFinalResult[PointIndex][CycleIndex - 1];
                            if (uutInfo.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
                            {
                                value = DecimalDigitsRound.RoundDoubleDataByResolution(uutInfo.PressureToScaleValue(CurrentSetPoint.SetPoint), 1.0, 0.1);
                            }
                            (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).UUTValue = value;
                            (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).NotTappedUUTValue = value;
                            (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValue = value;
                            if (currStroke == TestStroke.Asc)
                            {
                                // With a virtual reference, the first panel alone sets the shared
                                // reference pressure, from the stored reference value or from the
                                // set point when none is stored.
                                if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                                {
                                    if (j == 0)
                                    {
                                        RealReferencePressure = (Double.IsNaN(data.AscRefValue)) ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(data.AscRefValue, CurrentSetPoint.Unit);
                                    }
                                }

                                if (CalibrationProfile.IsTapping)
                                {
                                    if (!Double.IsNaN(data.AscNotTappedValue))
                                        (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).NotTappedUUTValue = data.AscNotTappedValue;
                                    if (!Double.IsNaN(data.AscTappedValue))
                                        (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValue = data.AscTappedValue;
                                }
                                else
                                {
                                    if (!Double.IsNaN(data.AscTappedValue))
                                        (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).UUTValue = data.AscTappedValue;
                                }
                            }
                            else
                            {
                                if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                                {
                                    if (j == 0)
                                    {
                                        RealReferencePressure = (Double.IsNaN(data.DescRefValue)) ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(data.DescRefValue, CurrentSetPoint.Unit);
                                    }
                                }

                                if (CalibrationProfile.IsTapping)
                                {
                                    if (!Double.IsNaN(data.DescNotTappedValue))
                                        (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).NotTappedUUTValue = data.DescNotTappedValue;
                                    else if (!Double.IsNaN(data.AscNotTappedValue))
                                        (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).NotTappedUUTValue = data.AscNotTappedValue;

                                    if (!Double.IsNaN(data.DescTappedValue))
                                        (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValue = data.DescTappedValue;
                                    else if (!Double.IsNaN(data.AscTappedValue))
                                        (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValue = data.AscTappedValue;
                                }
                                else
                                {
                                    if (!Double.IsNaN(data.DescTappedValue))
                                        (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).UUTValue = data.DescTappedValue;
                                    else if (!Double.IsNaN(data.AscTappedValue))
                                        (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).UUTValue = data.AscTappedValue;
                                }
                            }

                            // For DUT-targeting methods without a second-generation recognizer,
                            // the display strings are filled when the reference is virtual or the
                            // method is plain DUTTargeting. They are rounded to the UUT's decimal
                            // digits.
                            if ((CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix || CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting) && !IsGen2Recognizer)
                            {
                                if ((WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed) ||
                                 CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting)
                                {
                                    if (CalibrationProfile.IsTapping)
                                    {
                                        (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).NotTappedUUTValueString = DecimalDigitsRound.Round((UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).NotTappedUUTValue, UUTTestPanels[j].UUTTestData.UUTDecimalDigits);
                                        (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValueString = DecimalDigitsRound.Round((UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValue, UUTTestPanels[j].UUTTestData.UUTDecimalDigits);
                                    }
                                    else
                                        (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValueString = DecimalDigitsRound.Round((UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).UUTValue, UUTTestPanels[j].UUTTestData.UUTDecimalDigits);
                                }
                            }
                        }

                        // Without a recognizer, the dial control is initialized and the manual
                        // entry panel is opened. With one, an online reader reads all gauges,
                        // calling IsZero first at a zero set point on the descending stroke. An
                        // offline reader pauses the calibration instead.
                        if (!EnabledInstrumentReconginer)
                        {
                            InitDialControl();
                            IsOpenDataInputPanel = true;
                        }
                        else
                        {
                            if (IsAutoReaderOnLine())
                            {
                                if (currStroke == TestStroke.Desc && this.CurrentSetPoint?.SetPoint == 0)
                                {
                                    IsZero();
                                }
                                AutoReadUUTValue();
                            }
                            else
                            {
                                PauseCalibration();
                            }
                        }

                        // Waits until every panel has confirmed its reading, polling in short
                        // DispatcherSleeper steps and keeping the control and stability indicators
                        // current. With no panels, flag stays true and the loop ends after one
                        // pass. CollectingData is not a break status here because it is the status
                        // this wait runs under.
                        bool flag = true;
                        do
                        {
                            #region Exception Status - Stop
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }
                            #endregion
                            #region Exception Status - Re-Calibrate
                            if (ProgramStatus == TestProgramStatus.Pausing
                                || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                || ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                break;
                            }
                            #endregion
                            // While waiting, a real controller in control mode with a non-fault
                            // reading lights the control indicator. The stability indicator
                            // follows the controller or the reference judge, whichever the profile
                            // uses.
                            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                if (RealControllerValue != null && !RealControllerValue.IsFault)
                                {
                                    if (RealControllerValue.ControlMode == PressureControlMode.Control)
                                    {
                                        PressureControllerControlState = true;
                                    }
                                }
                            }
                            if (!CalibrationProfile.IsReferenceJudgeStable)
                            {
                                if (RealControllerValue != null)
                                    PressureControllerStableState = RealControllerValue.StableState;
                            }
                            else
                            {
                                if (BalanceInstance != null)
                                    PressureControllerStableState = IsStableByReferenceJudge(mintolerance);
                            }
                            DispatcherSleeper.Sleep(0.2);
                            flag = true;
                            for (int j = 0; j < this.UUTTestPanels.Count; j++)
                            {
                                if (this.UUTTestPanels[j].IsConfirmUUTValue == false)
                                {
                                    flag = false;
                                    break;
                                }
                            }
                        } while (!flag);
                        // Environment readings are fetched into the profile once the readings are
                        // confirmed, before the status is checked for rewinds.
                        GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);
                        #region Exception Status - Pause
                        // A pause or redo after collection repeats the point before anything is
                        // stored.
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (currStroke == TestStroke.Asc)
                                currPointIndex--;
                            else
                                currPointIndex++;
                            i--;
                            continue;
                        }
                        #endregion

                        // A next-point request fills and confirms each panel through
                        // GoNextPointConfirmDataInput and then stores the values like a normal
                        // point. A previous-point request rewinds exactly as it does after the
                        // stability wait.
                        if (ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            GoNextPointConfirmDataInput(currStroke);
                        }
                        else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            if (currStroke == TestStroke.Asc)
                            {
                                if (currPointIndex > 0)
                                {
                                    currPointIndex -= 2;
                                    i -= 2;
                                    continue;
                                }
                            }
                            else
                            {
                                if (currPointIndex < p.Count - 1)
                                {
                                    currPointIndex += 2;
                                    i -= 2;
                                    continue;
                                }
                            }
                        }

                        #region For Reference
                        // Stores each panel's reading for this point and cycle. The reference
                        // value is the live reference pressure, except for DUTTargetingWithFix
                        // without a second-generation recognizer, where the nominal set point is
                        // stored. Without tapping, the single reading fills both the tapped and
                        // not-tapped fields, and only the not-tapped image is stored.
                        for (int j = 0; j < UUTTestPanels.Count; j++)
                        {
                            RoundTripDialPressureGaugeSetPointData reportData = (UUTTestPanels[j].UUTTestData as JJG49_2013_TestData).PressureDataFinalResult[PointIndex][CycleIndex - 1];
                            if (currStroke == TestStroke.Asc)
                            {
                                if (calibrationProfile.CalibrationMethod != PressureCalibrationMethod.DUTTargetingWithFix || IsGen2Recognizer)
                                    reportData.AscRefValue = RealReferencePressure.P;
                                else
                                    reportData.AscRefValue = CurrentSetPoint.SetPoint;
                                #region Positive Value
                                if (CalibrationProfile.IsTapping)
                                {
                                    reportData.AscNotTappedValue = (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).NotTappedUUTValue;
                                    reportData.AscTappedValue = (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValue;
                                    reportData.AscNotTappedImageFileID = (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).NotTappedUUTValueImageFileID;
                                    reportData.AscTappedImageFileID = (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValueImageFileID;
                                }
                                else
                                {
                                    reportData.AscNotTappedValue = reportData.AscTappedValue = (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).UUTValue;
                                    reportData.AscNotTappedImageFileID = (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).NotTappedUUTValueImageFileID;
                                }
                                #endregion
                                // With DefaultDescEqualAsc the descending fields receive the
                                // ascending values now, which is what allows the descending stroke
                                // to be skipped.
                                if (DefaultDescEqualAsc)
                                {
                                    reportData.DescRefValue = reportData.AscRefValue;
                                    if (CalibrationProfile.IsTapping)
                                    {
                                        reportData.DescNotTappedValue = reportData.AscNotTappedValue;
                                        reportData.DescTappedValue = reportData.AscTappedValue;
                                    }
                                    else
                                    {
                                        reportData.DescNotTappedValue = reportData.DescTappedValue = reportData.AscTappedValue;
                                    }
                                }
                            }
                            else
                            {
                                // The descending reference follows the same rule as the ascending
                                // one: the live reference pressure, or the nominal set point for
                                // DUTTargetingWithFix without a second-generation recognizer.
                                if (calibrationProfile.CalibrationMethod != PressureCalibrationMethod.DUTTargetingWithFix || IsGen2Recognizer)
                                {
                                    //重置标准器读数
                                    reportData.DescRefValue = RealReferencePressure.P;
                                }
                                else
                                    reportData.DescRefValue = CurrentSetPoint.SetPoint;
                                #region Negative Value
                                if (CalibrationProfile.IsTapping)
                                {
                                    reportData.DescNotTappedValue = (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).NotTappedUUTValue;
                                    reportData.DescTappedValue = (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValue;
                                    reportData.DescNotTappedImageFileID = (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).NotTappedUUTValueImageFileID;
                                    reportData.DescTappedImageFileID = (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValueImageFileID;
                                }
                                else
                                {
                                    reportData.DescNotTappedValue = reportData.DescTappedValue = (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).UUTValue;
                                    reportData.DescNotTappedImageFileID = (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).NotTappedUUTValueImageFileID;
                                }
                                #endregion
                            }
                            // Derived results are recomputed after the readings are written. Then,
                            // for a zero set point, the pass flag and note of the zero-error test
                            // item are updated.
                            reportData.AssignmentData();
                            reportData.Calculate();
                            reportData.FinishTestDate = DateTime.Now;

                            ZeroCalibrationAutomaticAnnotation(UUTTestPanels[j], reportData);
                        }

                        //**********超压
                        if (currStroke == TestStroke.Asc && this.CalibrationProfile.RequiredExecuteOverPressureOfJJG(PointIndex))
                        {
                            // After an ascending point that the profile marks for over-pressure,
                            // ExecuteOverPressure runs and the status is handled as it is after
                            // collection. An automatic over-pressure result is appended to every
                            // panel's record, creating the list on first use, with the same
                            // OverPressureInfo instance shared by all panels.
                            OverPressureInfo overPressureInfo = ExecuteOverPressure();
                            if (ProgramStatus == TestProgramStatus.Pausing
                                 ||ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                            {
                                if (currStroke == TestStroke.Asc)
                                    currPointIndex--;
                                else
                                    currPointIndex++;
                                i--;
                                continue;
                            }
                            if (ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                            }
                            else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                            {
                                if (currStroke == TestStroke.Asc)
                                {
                                    if (currPointIndex > 0)
                                    {
                                        currPointIndex -= 2;
                                        i -= 2;
                                        continue;
                                    }
                                }
                                else
                                {
                                    if (currPointIndex < p.Count - 1)
                                    {
                                        currPointIndex += 2;
                                        i -= 2;
                                        continue;
                                    }
                                }
                            }
                            if (overPressureInfo != null && overPressureInfo.IsAutoOverPressure)
                            {
                                for (int j = 0; j < UUTTestPanels.Count; j++)
                                {
                                    JJG49_2013_TestData reportData = (UUTTestPanels[j].UUTTestData as JJG49_2013_TestData);
                                    if (reportData.OverPressureRecord == null)
                                        reportData.OverPressureRecord = new List<OverPressureInfo>();
                                    reportData.OverPressureRecord.Add(overPressureInfo);
                                }
                            }
                        }
                        #endregion
                    }
                    #endregion
                }
            }

        }

        /// <summary>
        /// Annotates the zero-error test item only for a set point of exactly 0. It passes when the
        /// absolute reading error is within ToleranceOfReading: an error of -0.012 against a
        /// tolerance of 0.01 fails, and 0.008 passes. The note comes from the dial pressure gauge
        /// settings, chosen by whether Shotpin holds true; a missing Shotpin value takes the other
        /// note.
        /// </summary>
        public void ZeroCalibrationAutomaticAnnotation(UUTTestPanelViewModelBase panel, RoundTripDialPressureGaugeSetPointData dpgData)
        {
            if (dpgData.SetPoint != 0)
                return;
            if (Math.Abs(dpgData.ReadingError) > dpgData.ToleranceOfReading)
            {
                (panel.OtherItemTestData as JJG49_2013_TestData).TestItemOfIsPassZeroErrorWithCode.IsPass = false;
                if (panel.UUTInfo.UUT.Shotpin.HasValue && panel.UUTInfo.UUT.Shotpin.Value)
                    (panel.OtherItemTestData as JJG49_2013_TestData).TestItemOfIsPassZeroErrorWithCode.Note = GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointFailRemark;
                else
                    (panel.OtherItemTestData as JJG49_2013_TestData).TestItemOfIsPassZeroErrorWithCode.Note = GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointFailRemark;
            }
            else
            {
                (panel.OtherItemTestData as JJG49_2013_TestData).TestItemOfIsPassZeroErrorWithCode.IsPass = true;
                if (panel.UUTInfo.UUT.Shotpin.HasValue && panel.UUTInfo.UUT.Shotpin.Value)
                    (panel.OtherItemTestData as JJG49_2013_TestData).TestItemOfIsPassZeroErrorWithCode.Note = GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointPassRemark;
                else
                    (panel.OtherItemTestData as JJG49_2013_TestData).TestItemOfIsPassZeroErrorWithCode.Note = GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointPassRemark;
            }
        }

        #region Abstract Method
        /// <summary>
        /// Handles a next-point request by prefilling each panel like the collection step and then
        /// calling ConfirmDataInput(true). The order of precedence is the rounded set point, then
        /// stored ascending readings, then stored descending readings, unless DefaultDescEqualAsc
        /// applies without a second-generation recognizer. Descending values override on either
        /// stroke, and ascending values serve as the descending fallback only on the descending
        /// stroke.
        /// </summary>
        private void GoNextPointConfirmDataInput(TestStroke currStroke)
        {
            for (int j = 0; j < UUTTestPanels.Count; j++)
            {
                PrecisionPressureGaugeInfo uutInfo = UUTTestPanels[j].UUTInfo as PrecisionPressureGaugeInfo;
                double value = DecimalDigitsRound.RoundDoubleDataByResolution(CurrentSetPoint.SetPoint, uutInfo.Resolution, GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy);
                RoundTripDialPressureGaugeSetPointData pressureData = (UUTTestPanels[j].UUTTestData as JJG49_2013_TestData).PressureDataFinalResult[PointIndex][CycleIndex - 1];
                if (uutInfo.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
                {
                    value = DecimalDigitsRound.RoundDoubleDataByResolution(uutInfo.PressureToScaleValue(CurrentSetPoint.SetPoint), 1.0, 0.1);
                }
                (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).UUTValue = value;
                (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).NotTappedUUTValue = value;
                (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValue = value;
                // Whenever a reference exists, real or virtual, its pressure is reset to the
                // nominal set point.
                if (WorkingReference != null && WorkingReference.CommInstance != null)
                    RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                if (this.CalibrationProfile.IsTapping)
                {
                    if (!Double.IsNaN(pressureData.AscNotTappedValue))
                        (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).NotTappedUUTValue = pressureData.AscNotTappedValue;
                    if (!Double.IsNaN(pressureData.AscTappedValue))
                        (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValue = pressureData.AscTappedValue;
                }
                else
                {

                    if (!Double.IsNaN(pressureData.AscTappedValue))
                        (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).UUTValue = pressureData.AscTappedValue;
                    if (!Double.IsNaN(pressureData.AscTappedValue))
                        (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValue = pressureData.AscTappedValue;
                }
                if (!DefaultDescEqualAsc || IsGen2Recognizer)
                {
                    if (this.CalibrationProfile.IsTapping)
                    {
                        if (!Double.IsNaN(pressureData.DescNotTappedValue))
                            (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).NotTappedUUTValue = pressureData.DescNotTappedValue;
                        else if (currStroke == TestStroke.Desc && !Double.IsNaN(pressureData.AscNotTappedValue))
                            (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).NotTappedUUTValue = pressureData.AscNotTappedValue;

                        if (!Double.IsNaN(pressureData.DescTappedValue))
                            (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValue = pressureData.DescTappedValue;
                        else if (currStroke == TestStroke.Desc && !Double.IsNaN(pressureData.AscTappedValue))
                            (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).TappedUUTValue = pressureData.AscTappedValue;
                    }
                    else
                    {
                        if (!Double.IsNaN(pressureData.DescTappedValue))
                            (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).UUTValue = pressureData.DescTappedValue;
                        else if (currStroke == TestStroke.Desc && !Double.IsNaN(pressureData.AscTappedValue))
                            (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).UUTValue = pressureData.AscTappedValue;
                    }
                }
            }
            ConfirmDataInput(true);
        }

        /// <summary>
        /// Checks whether the reference pressure lies within the allowed deviation of the set
        /// point. The allowed deviation is AllowDeviationParameter percent of the first panel's
        /// span, or NegativeAllowDeviationParameter percent for negative set points when that is
        /// enabled. A 1.6 MPa span with 0.5 gives 0.008, so a set point of 1.0 and a reference of
        /// 1.005, differing by 0.005, pass. A missing set point or reference gives false. At least
        /// one panel must exist.
        /// </summary>
        public override bool IsReferencePressureCloseToCurrentSetPoint(double maxTolerance)
        {
            var range = (UUTTestPanels[0].UUTInfo as PrecisionPressureGaugeInfo).Range;
            if (CurrentSetPoint != null && RealReferencePressure != null)
            {
                Pressure _currentSetPoint = new Pressure(CurrentSetPoint.SetPoint, this.CalibrationProfile.Range.Unit.Name);
                double allowDeviationParameter = this.CalibrationProfile.AllowDeviationParameter * 0.01 * range.GetSpan();
                if (this.CalibrationProfile.IsEnableNegativeAllowDeviationParameter && CurrentSetPoint.SetPoint < 0)
                {
                    allowDeviationParameter = this.CalibrationProfile.NegativeAllowDeviationParameter * 0.01 * range.GetSpan();
                }
                return Math.Abs((_currentSetPoint - RealReferencePressure).P) <= allowDeviationParameter;
            }
            return false;
        }
        protected override void BeforeSaveCalibrationData()
        {
        }
        /// <summary>
        /// With a second-generation recognizer, the profile window hides the calibration and
        /// descending-equals-ascending options for precision gauge profiles. Other profile types
        /// are unchanged.
        /// </summary>
        protected override void ShowingPressureProfile(PressureProfileWindowViewModel profileViewModel)
        {
            if (this.IsGen2Recognizer && profileViewModel.ProfileData is PrecisionPressureGaugeProfileViewModel)
            {
                (profileViewModel.ProfileData as PrecisionPressureGaugeProfileViewModel).IsShowCalibration = false;
                (profileViewModel.ProfileData as PrecisionPressureGaugeProfileViewModel).IsShowDefaultDescEqualAsc = false;
            }
        }
        /// <summary>
        /// After the base opens the panel, the input panel flag is raised only when readings are
        /// entered by hand. With a recognizer it is left as the base set it.
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            base.OpenDataInputPanel();
            if (!this.EnabledInstrumentReconginer)
                IsOpenDataInputPanel = true;
        }
        #endregion

        #region Abstract Imp
        /// <summary>
        /// Every panel this program creates is a PrecisePressureGaugeTestPanelViewModel owned by
        /// this model, which the casts in the calibration code rely on.
        /// </summary>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            return new PrecisePressureGaugeTestPanelViewModel(uutInfo, this.TestConfiguration, this);
        }
        /// <summary>
        /// Opens the add-UUT dialog for the current configuration. Only an explicit true result
        /// adds the chosen UUTs, so a cancelled or closed dialog adds nothing. Any exception goes
        /// to ExceptionHelper instead of propagating.
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                AddUUTViewModel addUUTViewModel = new AddUUTViewModel(this.TestConfiguration);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", addUUTViewModel);
                if (result.HasValue && result.Value)
                {
                    base.ProcessAddingUUTList(addUUTViewModel.UUTList);
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Same flow, but the dialog starts from the given UUT list.
        /// </summary>
        protected override void BatchNewUUT(System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.UUT> uutList)
        {
            try
            {
                AddUUTViewModel addUUTViewModel = new AddUUTViewModel(uutList);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", addUUTViewModel);
                if (result.HasValue && result.Value)
                {
                    base.ProcessAddingUUTList(addUUTViewModel.UUTList);
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Same flow for UUTs supplied by a user plugin, passing its unique numbers along with the
        /// list.
        /// </summary>
        protected override void UserPluginDUTInfoSupplement(Cal2.UserPlugin.UUTResponseMsg uutMsg)
        {
            try
            {
                AddUUTViewModel addUUTViewModel = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", addUUTViewModel);
                if (result.HasValue && result.Value)
                {
                    base.ProcessAddingUUTList(addUUTViewModel.UUTList);
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Opens the edit dialog for a new UUT, handing over AddUUTPanel as the refresh handler.
        /// The batch button is hidden for second-generation recognizers, and saving to the database
        /// is skipped only when such a recognizer is recognizing several DUTs. A missing resolution
        /// only warns, and the panel is still added. Returns true when the dialog was confirmed.
        /// </summary>
        public override bool AddUUT(Cal2.DomainModel.UUT uut)
        {
            RefreshUUTHandler handler = new RefreshUUTHandler(AddUUTPanel);
            EditUUTViewModel editUUTViewModel = new EditUUTViewModel(uut, handler, TestConfiguration.Configuration, this.IsRecognizedDutInfo)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false,
                IsShowEditBatchButton = !this.IsGen2Recognizer,
                IsSaveToDatabase = (!this.IsGen2Recognizer || !IsRecognizingMultipleDutInfo)
            };
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", editUUTViewModel, this.View, this.MyWindow);
            if (result.HasValue && result.Value)
            {
                if (!editUUTViewModel.UUT.Resolution.HasValue)
                    Wpf.ModuleBase.ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                // A single UUT adds one panel. Batch mode adds one panel per listed UUT, and an
                // empty or missing batch list adds none.
                if (!editUUTViewModel.IsBatchMode)
                {
                    AddUUTPanel(editUUTViewModel.UUT);
                }
                else
                {
                    if (editUUTViewModel.BatchUUTList != null && editUUTViewModel.BatchUUTList.Count > 0)
                    {
                        foreach (var item in editUUTViewModel.BatchUUTList)
                        {
                            AddUUTPanel(item);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            PrecisePressureGaugeTestPanelViewModel panel = new PrecisePressureGaugeTestPanelViewModel(uut, this.TestConfiguration, this);
            this.UUTTestPanels.Add(panel);
        }

        /// <summary>
        /// For reverse calibration, each panel collects its not-tapped reading and then its tapped
        /// reading.
        /// </summary>
        public override void ReverseCalDataInput()
        {
            for (int j = 0; j < UUTTestPanels.Count; j++)
            {
                (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).CollectNotTappedUUTValue();
                (UUTTestPanels[j] as PrecisePressureGaugeTestPanelViewModel).CollectTappedUUTValue();
            }
        }

        /// <summary>
        /// Polls every 100 ms until the run is finished or stopping, updating each gauge's
        /// within-tolerance flags from the live reference pressure. Once a set point exists, a
        /// missing or virtual reference ends the loop for good. A thread abort or a UserException
        /// also ends it; other exceptions are logged unless the run is over, and polling continues.
        /// </summary>
        public override void ReadUUTLiveData()
        {
            while (true)
            {
                if (ProgramStatus == TestProgramStatus.Finished || ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                    return;
                Thread.Sleep(100);
                try
                {
                    if (CurrentSetPoint != null)
                    {
                        if (WorkingReference == null || WorkingReference.CommInstance == null || WorkingReference.CommInstance.IsVirtualed)
                            return;

                        foreach (var panel in UUTTestPanels)
                        {
                            PrecisionPressureGaugeInfo uutInfo = panel.UUTInfo as PrecisionPressureGaugeInfo;
                            double tolerance = Math.Abs(uutInfo.GetTolerance(CurrentSetPoint.SetPoint, double.NaN));
                            // The flags compare the reference minus the set point with the gauge's
                            // absolute tolerance. A set point of 1.0, a reference of 1.003 and a
                            // tolerance of 0.004 give 0.003, which is within tolerance. With
                            // tapping, the not-tapped and tapped flags use the same difference.
                            double diffValue = (RealReferencePressure.P - CurrentSetPoint.SetPoint);
                            double error = CurrentSetPoint.SetPoint - diffValue;
                            double diffValueForDescending = (RealReferencePressure.P - CurrentSetPoint.SetPoint);
                            double errorForDescending = CurrentSetPoint.SetPoint - diffValueForDescending;
                            if (CalibrationProfile.IsTapping)
                            {
                                (panel as PrecisePressureGaugeTestPanelViewModel).IsNotTappedIndicationWithinTolerance = (Math.Abs(diffValue) <= tolerance) ? true : false;
                                (panel as PrecisePressureGaugeTestPanelViewModel).IsTappedIndicationWithinTolerance = (Math.Abs(diffValueForDescending) <= tolerance) ? true : false;
                            }
                            else
                            {
                                (panel as PrecisePressureGaugeTestPanelViewModel).IsTappedIndicationWithinTolerance = (Math.Abs(diffValueForDescending) <= tolerance) ? true : false;
                            }
                        }
                    }
                }
                catch (System.Threading.ThreadAbortException) { return; }
                catch (UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (this.ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the data center for this UUT type, owned by this view and its window.
        /// </summary>
        public override void OpenDataCenter()
        {
            SpecifyUUTDataCenterViewModel specifyUUTDataCenterViewModel = new SpecifyUUTDataCenterViewModel(TestConfiguration.UUTType);
            ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_DataProgram_SpecifyUUTDataCenterView", specifyUUTDataCenterViewModel, this.View, this.MyWindow);
        }

        /// <summary>
        /// Fields that have a global numbering setting are shown only when both the field setting
        /// and that numbering setting's IsUsing are true. Customer, name, manufacturer and model
        /// follow the field settings alone.
        /// </summary>
        public override StationSelectionDUTFieldVisibilityState GetDUTFieldVisibility()
        {
            return new StationSelectionDUTFieldVisibilityState()
            {
                ConsignationNoVisibility = DUTFiledSetting.Instance.ConsignationNoVisibility && GlobalParam.Instance.ConsignationNoSetting.IsUsing,
                SampleNoVisibility = DUTFiledSetting.Instance.SampleNoVisibility && GlobalParam.Instance.SampleNoSetting.IsUsing,
                DUTNoVisibility = DUTFiledSetting.Instance.DUTNoVisibility && GlobalParam.Instance.DUTNoSetting.IsUsing,
                CustomerVisibility = DUTFiledSetting.Instance.CustomerVisibility,
                DUTNameVisibility = DUTFiledSetting.Instance.DUTNameVisibility,
                FactoryNoVisibility = DUTFiledSetting.Instance.FactoryNoVisibility && GlobalParam.Instance.FactoryNoSetting.IsUsing,
                ManufacturerVisibility = DUTFiledSetting.Instance.ManufacturerVisibility,
                DUTModelVisibility = DUTFiledSetting.Instance.DUTModelVisibility,
                ReserveNoOneVisibility = DUTFiledSetting.Instance.ReserveNoOneVisibility && GlobalParam.Instance.ReserveNoOneSetting.IsUsing,
                ReserveNoTwoVisibility = DUTFiledSetting.Instance.ReserveNoTwoVisibility && GlobalParam.Instance.ReserveNoTwoSetting.IsUsing,
            };
        }

        /// <summary>
        /// Reads the business type from the precision gauge calibration INI file, in section
        /// BusinessType under key Type. A non-empty integer other than 0 is parsed, so 3 gives
        /// BusinessType.Parse(3). Empty text, 0 or non-numeric text falls back to the base type.
        /// </summary>
        protected override BusinessType GetBusinessType()
        {
            string businessTypeStr = INIFile.ReadINIValue(System.IO.Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "PrecisePressureGaugeCalibrationConfig.ini"), "BusinessType", "Type");
            int businessType;
            if (!string.IsNullOrEmpty(businessTypeStr)
                && int.TryParse(businessTypeStr, out businessType) && businessType != 0)
            {
                return BusinessType.Parse(businessType);
            }
            return base.GetBusinessType();
        }

        /// <summary>
        /// Stores a checked business type, writes its TypeID to the same INI key that
        /// GetBusinessType reads, and passes it on to the station settings. Parameters of any other
        /// type are ignored.
        /// </summary>
        protected override void OnBusinessTypeChecked(object param)
        {
            if (param is BusinessType)
            {
                var businessType = (BusinessType)param;
                this.BusinessType = businessType;
                INIFile.WriteINIValue(System.IO.Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "PrecisePressureGaugeCalibrationConfig.ini"), "BusinessType", "Type", this.BusinessType.TypeID.ToString());
                this.StationSetting.BusinessType = businessType;
            }
        }
        /// <summary>
        /// Copies the tapping choice and calibration method from the precision gauge station
        /// settings into the profile before the base saves. Other station setting types copy
        /// nothing.
        /// </summary>
        protected override void SaveStationConfig()
        {
            if (this.CalibrationProfile != null && this.StationSetting is PrecisePressureGaugeStationModeConfigViewModel)
            {
                this.CalibrationProfile.IsTapping = (this.StationSetting as PrecisePressureGaugeStationModeConfigViewModel).IsTapping;
                this.CalibrationProfile.CalibrationMethod = (this.StationSetting as PrecisePressureGaugeStationModeConfigViewModel).CalibrationMethod;
            }
            base.SaveStationConfig();
        }

        protected override PressureStationModeConfigBaseViewModel CreatePressureStationModeConfigVm()
        {
            return new PrecisePressureGaugeStationModeConfigViewModel(IsGen2Recognizer, TestConfiguration);
        }
        /// <summary>
        /// Without an auto reader, the station is created with only this program.
        /// </summary>
        protected override PressureTestProgramStationViewModel CreateStation(AutoReaderViewModel autoReader)
        {
            if (autoReader == null)
            {
                return new PrecisePressureGaugeStationViewModel(this);
            }
            return new PrecisePressureGaugeStationViewModel(this, autoReader);
        }
        #endregion
        /// <summary>
        /// Only second-generation recognizers are checked. In traditional or non-station mode, each
        /// panel's reader is compared with the panel's range; in station mode, each enabled station
        /// with a reader is checked. Mismatches are listed by name and the user is asked whether to
        /// continue, with No as the default. Any answer other than No lets the test start.
        /// </summary>
        public override bool AdditionalVerificationBeforeTest()
        {
            if (!IsGen2Recognizer)
                return true;
            List<string> errorReaderList = new List<string>();
            if ((this.TestConfiguration.UsingTraditionalModel || (!this.IsSupportStation)))
            {
                if (this.UUTTestPanels?.Count > 0)
                {
                    foreach (var uut in this.UUTTestPanels)
                    {
                        var vm = this.QueryAutoReaderByUUTPanel(uut);
                        if (vm != null && !vm.PanelRangeMatchesRecogRange())
                            errorReaderList.Add(uut.PanelName);
                    }
                }
            }
            else
            {
                if (this.TestProgramStations?.Count > 0)
                {
                    foreach (var station in this.TestProgramStations)
                    {
                        if (station.Enabled && station.AutoReader != null && !station.AutoReader.PanelRangeMatchesRecogRange())
                            errorReaderList.Add(station.Name);
                    }
                }
            }

            if (errorReaderList.Count == 0)
                return true;
            else
            {
                var str = string.Join(System.Environment.NewLine, errorReaderList);
                var buttons = new List<ACalMessageBoxButton>()
                {
                    new ACalMessageBoxButton()
                    {
                        Content=LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"),
                        ClickResult=MessageBoxResult.Yes
                    },
                    new ACalMessageBoxButton()
                    {
                        Content=LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"),
                        ClickResult=MessageBoxResult.No
                    }
                };
                var result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTRANGWITHWRITEANDREC") + System.Environment.NewLine + str, buttons, MessageBoxResult.No, 0);
                return (result != MessageBoxResult.No);
            }
        }
    }
}
