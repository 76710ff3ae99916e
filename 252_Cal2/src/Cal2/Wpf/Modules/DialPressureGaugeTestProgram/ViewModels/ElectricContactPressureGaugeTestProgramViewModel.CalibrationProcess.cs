/*
 * Runs one full calibration for a set of electric contact pressure gauges, one per UUT test panel,
 * and writes the readings into each panel's JJG52_2013_TestIemData. It resets the test dates
 * first. When one of the two test items is turned off, it patches the shared calibration profile
 * and panel data from an earlier calibration record, and only then rebuilds each panel's test
 * data. The pressure item runs its cycles through CalibratePointsForCurrentCycle and saves its
 * state before the contact item begins. The contact item drives the pressure controller through
 * fast approaches and slow sweeps for each set point: four passes over two rows per point in
 * three-adjustment mode, or two passes over one row in multipoint mode, each sweep ending in a
 * debounced wait on the switches. ProgramStatus, CurrentSetPoint, PointIndex and each panel's
 * SelectedElectricContactData are polled or set at every step; a stop returns at once and a pause
 * repeats the current point.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.Core.Extensions;
using Cal2.DataAccess.DataClass;
using Cal2.Device;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    public partial class ElectricContactPressureGaugeTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Runs the whole calibration on the worker thread: pressure indication first, then
        /// electric contact switching points. Every exit path, including return on stop, timeout or
        /// failed controller command, passes through the finally block that stops the step
        /// controller thread.
        /// </summary>
        public override void CalibrationProcess()
        {
            // The whole run sits inside one try block. A return from any check below leaves the
            // method without setting Finished. Every exception thrown in this block is caught by
            // one of the two handlers below, so none leaves the method.
            try
            {
                // ProgramStatus is set to Calibrating before anything else. This method never sets
                // Pausing or Stopping itself; the loops below only poll for those values, so they
                // can only arrive from outside the method while it runs.
                ProgramStatus = TestProgramStatus.Calibrating;
                // uutInfo is read from the first panel only, so the hysteresis offsets further
                // down use the first gauge's instrument type, range and accuracy for every panel.
                var uutInfo = UUTTestPanels[0].UUTInfo as ElectricContactPressureGaugeInfo;

                // Reset the test dates on every panel before any item runs, so that a rerun never
                // keeps a stale finish date.
                for (int index = 0; index < UUTTestPanels.Count; index++)
                {

                    // Every panel's UUTTestData has to be a JJG52_2013_TestIemData. If the as cast
                    // yields null, the assignment on the next line throws a
                    // NullReferenceException. The general catch below logs it while the status is
                    // still Calibrating, and the run ends before any item is tested.
                    var testData = UUTTestPanels[index].UUTTestData as JJG52_2013_TestIemData;
                    testData.StartTestDate = DateTime.Now;
                    testData.FinishTestDate = null;
                    // The results of these two All calls are discarded, so these lines change no
                    // state.
                    testData.PressureDataFinalResult.All(tsd => tsd.IsPass);
                    testData.ElectricContactPressureData.All(tsd => tsd.IsPass);
                }

                // eCalProfile is the same object as CalibrationProfile, typed for this gauge. The
                // patching below writes into it, so every later read of Cycles, Points or the
                // contact set points sees the reused values. If the cast yields null, the if on
                // the next line throws and the run ends in the general catch.
                var eCalProfile = CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile;
                // When either test item is turned off, its points and data are filled in from an
                // earlier calibration record, so the skipped item still has values to report.
                if (!eCalProfile.EnablePressureTestItem || !eCalProfile.EnableElectricContactPointTestItem)
                {
                    // Each panel is handled on its own. A continue anywhere in this loop leaves
                    // that panel's test data exactly as it was and moves on, so panels with and
                    // without usable records can be mixed in one run.
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        // Panels with no record, or with a record that holds no as-found or
                        // as-left data, keep whatever test data they already have.
                        if (UUTTestPanels[i].CalRecord == null)
                            continue;
                        // The record is held in a local so that a record rebuilt below can stand
                        // in for it during this loop only. The panel's own CalRecord property is
                        // not reassigned here.
                        var calRecord = UUTTestPanels[i].CalRecord;
                        if (calRecord.AsFoundData == null && calRecord.AsLeftData == null)
                        {
                            if (calRecord.SourceCalData == null)
                                continue;
                            // A record that only points at source data is rebuilt from that
                            // source. If it still has no data after the rebuild, the panel is
                            // skipped.
                            calRecord = CalibrationDataDAO.CreateCalibrationRecord(calRecord.SourceCalData);
                            if (calRecord.AsFoundData == null && calRecord.AsLeftData == null)
                                continue;
                        }
                        TestDataType optionTestDataType = TestDataType.AsFound;
                        // Outside calibration mode the choice stays AsFound. In calibration mode
                        // the save options pick the data set, and if neither option is set it also
                        // stays AsFound.
                        if (IsCalibrationMode)
                        {
                            if (UUTTestPanels[i].IsAsFoundSaveOption && !UUTTestPanels[i].IsAsLeftSaveOption)
                            {
                                optionTestDataType = TestDataType.AsFound;
                            }
                            else if (!UUTTestPanels[i].IsAsFoundSaveOption && UUTTestPanels[i].IsAsLeftSaveOption)
                            {
                                optionTestDataType = TestDataType.AsLeft;
                            }
                            else if (UUTTestPanels[i].IsAsFoundSaveOption && UUTTestPanels[i].IsAsLeftSaveOption)
                            {
                                // With both save options set, the record's as-left data is
                                // preferred and as-found is the fallback. That is the same source
                                // order as the AsLeft option alone, so only one data set is ever
                                // taken from a record.
                                optionTestDataType = TestDataType.AsFoundAndAsLeft;
                            }
                        }
                        TestDataBase testDataBase = null;
                        if (optionTestDataType == TestDataType.AsFound)
                        {
                            // In AsFound mode, as-left data stands in only in calibration mode.
                            // The AsLeft and combined modes prefer as-left data and fall back to
                            // as-found.
                            if (calRecord.AsFoundData != null)
                                testDataBase = calRecord.AsFoundData;
                            else if (IsCalibrationMode && calRecord.AsLeftData != null)
                                testDataBase = calRecord.AsLeftData;

                        }
                        else if (optionTestDataType == TestDataType.AsLeft)
                        {
                            // This branch and the combined one are reached only in calibration
                            // mode, because outside it the choice never leaves AsFound. Here
                            // as-found data stands in whenever as-left data is missing.
                            if (calRecord.AsLeftData != null)
                                testDataBase = calRecord.AsLeftData;
                            else if (calRecord.AsFoundData != null)
                                testDataBase = calRecord.AsFoundData;
                        }
                        else if (optionTestDataType == TestDataType.AsFoundAndAsLeft)
                        {
                            if (calRecord.AsLeftData != null)
                                testDataBase = calRecord.AsLeftData;
                            else if (calRecord.AsFoundData != null)
                                testDataBase = calRecord.AsFoundData;
                        }
                        // testDataBase stays null when the chosen order finds nothing. For
                        // example, AsFound outside calibration mode, with a record that holds only
                        // as-left data, picks nothing. That panel is skipped and keeps its current
                        // data even though the record was not empty.
                        if (testDataBase == null)
                            continue;

                        // The profile is cloned so the stored record's profile is not changed. Its
                        // lists are then assigned into the live profile by reference.
                        var profile = testDataBase.Profile.Clone() as ElectricContactPressureGaugeCalibrationProfile;
                        //不做压力测试项，使用已校准的量程点和设定点作为压力测试项的点
                        if (!eCalProfile.EnablePressureTestItem)
                        {
                            // This copies into the shared live profile, so when several panels
                            // have records, the values from the last matched panel are the ones
                            // kept.
                            eCalProfile.Cycles = profile.Cycles;
                            eCalProfile.SetPointNumber = profile.SetPointNumber;
                            eCalProfile.NegativeSetPointNumber = profile.NegativeSetPointNumber;
                            // Points and TestProgramPoints come from the clone. Later reads of
                            // them, such as PointCount in the pressure item, therefore use the
                            // reused values rather than the ones the profile held before.
                            eCalProfile.Points = profile.Points;
                            eCalProfile.TestProgramPoints = profile.TestProgramPoints;
                        }
                        //不做电接点测试项，使用已校准的低、中、高电接点设定点作为电接点校准的点
                        if (!eCalProfile.EnableElectricContactPointTestItem)
                        {
                            // The contact set-point number and both set-point lists are replaced
                            // together, so that ElectricContactSetPoints and
                            // ElectricContactUpperLimitSetPoints keep matching indexes. The
                            // three-adjustment loop reads both lists at the same pointIndex for
                            // every point below ElectricContactSetPointNumber.
                            eCalProfile.ElectricContactSetPointNumber = profile.ElectricContactSetPointNumber;
                            eCalProfile.ElectricContactSetPoints = profile.ElectricContactSetPoints;
                            eCalProfile.ElectricContactUpperLimitSetPoints = profile.ElectricContactUpperLimitSetPoints;
                        }
                        // InitializeTestData has to run after the profile is patched, so that the
                        // new test data is built from the reused points. The reused data is then
                        // written on top of it.
                        UUTTestPanels[i].InitializeTestData();
                        // testData is read only after InitializeTestData returns, so the reused
                        // lists below are written onto the test data the panel holds once it has
                        // been rebuilt.
                        var testData = UUTTestPanels[i].UUTTestData as JJG52_2013_TestIemData;
                        if (!eCalProfile.EnablePressureTestItem)
                        {
                            ObservableCollection<RoundTripDialPressureGaugeSetPointData> pressureData = null;
                            // Data held as ElectricContactPressureGauge_TestData is turned into
                            // round-trip set-point rows by ConvertToSymmetricPressureData, which
                            // is given the freshly built test data. Data held as
                            // JJG52_2013_TestIemData already has a PressureData list of the right
                            // type and is taken as it is. Any other type leaves pressureData null,
                            // so nothing is replaced.
                            if (testDataBase is ElectricContactPressureGauge_TestData)
                                pressureData = (testDataBase as ElectricContactPressureGauge_TestData).ConvertToSymmetricPressureData(testData);
                            else if (testDataBase is JJG52_2013_TestIemData)
                            {
                                pressureData = (testDataBase as JJG52_2013_TestIemData).PressureData;
                            }
                            // An empty converted list is ignored, so the freshly initialized
                            // points stay in place rather than an empty grid.
                            if (pressureData != null && pressureData.Count > 0)
                            {
                                testData.PressureData = pressureData;
                                // Rebuilding the grouping by CycleIndex keeps the per-cycle views
                                // in step with the replaced PressureData.
                                testData.GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(testData.PressureData, "CycleIndex");
                            }
                        }
                        if (!eCalProfile.EnableElectricContactPointTestItem)
                        {
                            ObservableCollection<ElectricContactPressureGaugeSetPointData> electricContactPressureData = null;
                            if (testDataBase is ElectricContactPressureGauge_TestData)
                            {
                                electricContactPressureData = (testDataBase as ElectricContactPressureGauge_TestData).SourceElectricContactData;
                            }
                            else if (testDataBase is JJG52_2013_TestIemData)
                            {
                                // JJG52_2013_TestIemData records give their
                                // ElectricContactPressureData directly. For
                                // ElectricContactPressureGauge_TestData, the contact rows come
                                // from SourceElectricContactData with no conversion, unlike the
                                // pressure rows above.
                                electricContactPressureData = (testDataBase as JJG52_2013_TestIemData).ElectricContactPressureData;
                            }

                            // Only null is rejected here. Unlike the pressure list above, an empty
                            // contact list is still assigned, and the clearing and tolerance loops
                            // further down then have no rows to visit for that panel.
                            if (electricContactPressureData != null)
                            {
                                testData.ElectricContactPressureData = electricContactPressureData;
                            }
                        }

                    }
                }

                // The pressure indication item runs only when it is enabled. When it is off, its
                // points and data were filled in from a record above, and the method goes straight
                // to the pass/fail marking.
                if (eCalProfile.EnablePressureTestItem)
                {
                    //进行压力设定点基本误差测试
                    IsPressureTestItem = true;
                    // The set-point toolbar is turned on for the pressure item and turned off
                    // again when the contact item starts.
                    IsShowSetPointControlToolbar = true;
                    // SelectedTestItemIndex 0 is used for the pressure item and 1 for the contact
                    // item further down. The cycle loop compares against the CycleCount property
                    // on every turn, so it runs eCalProfile.Cycles times unless CycleCount is
                    // changed while it runs.
                    SelectedTestItemIndex = 0;
                    CycleCount = eCalProfile.Cycles;
                    PointCount = eCalProfile.Points.Count;
                    // If Cycles is zero, the loop body never runs and the item goes straight to
                    // clearing its flags and saving.
                    for (int ii = 0; ii < CycleCount; ii++)
                    {
                        // Pause and stop are checked both before and after each cycle. A stop
                        // returns straight away, so the finish dates and the Finished status are
                        // not set.
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            // After SetPauseStatus returns, the Stopping check follows at once, so
                            // a stop chosen while paused ends the method here without running the
                            // cycle.
                            SetPauseStatus();
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                        // CycleIndex counts from 1 while ii counts from 0. For example, Cycles 2
                        // gives CycleIndex 1 and then 2, so the last cycle shows CycleIndex equal
                        // to CycleCount.
                        CycleIndex = ii + 1;
                        // PointIndex is set to -1 at the start of every cycle, outside the 0-based
                        // range of point indexes, before CalibratePointsForCurrentCycle moves
                        // through the points.
                        PointIndex = -1;
                        // For a compound range with ascending points and more than one
                        // negative point, the negative points run first from index
                        // NegativeSetPointNumber-2 down to 0. The remaining points then run upward
                        // from NegativeSetPointNumber-1. For example, with 3 negative points out
                        // of 8, the first pass covers 1 down to 0 and the second covers 2 up to 7.
                        if (eCalProfile.Range.RangeType == PressureRangeType.Compound && eCalProfile.isPointsInAscOrder() && eCalProfile.NegativeSetPointNumber > 1)
                        {
                            // The extra true argument is passed only for this first, downward run.
                            // If NegativeSetPointNumber is 2, the first call covers index 0 alone
                            // and the second runs from 1 to the last point.
                            CalibratePointsForCurrentCycle(eCalProfile.NegativeSetPointNumber - 2, 0, true);
                            CalibratePointsForCurrentCycle(eCalProfile.NegativeSetPointNumber - 1, eCalProfile.Points.Count - 1);
                        }
                        else
                        {
                            // All other cases run every point once, from index 0 to the last. With
                            // an empty Points list this passes 0 and -1.
                            CalibratePointsForCurrentCycle(0, eCalProfile.Points.Count - 1);
                        }

                        // The same checks run after each cycle, so a stop given during the last
                        // cycle still returns before the results are saved.
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            SetPauseStatus();
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                    }

                    // Both flags are cleared only once every cycle has finished. A stop inside the
                    // loop returns before this point, so IsPressureTestItem stays set and
                    // SaveCurrentTestDataStatus is not called.
                    IsPressureTestItem = false;
                    IsOpenDataInputPanel = false;
                    UUTTestPanels.ForEach(tp =>
                    {
                    });
                    // The pressure item's state is saved before the contact item starts, so a stop
                    // during contact testing does not lose the pressure results.
                    SaveCurrentTestDataStatus();
                }

                // Gauges that already failed get their finish date now. The UI is marked as
                // all-fail or partial-pass before contact testing starts.
                var UnPassUUTTestPanels = new ObservableCollection<UUTTestPanelViewModelBase>();
                // Pass or fail comes from each panel's GetIsDataCalcPass. When the pressure item
                // was turned off, the data judged here is either the data reused from a record
                // above or, for a panel with no usable record, the data it already had.
                foreach (var tp in UUTTestPanels)
                {
                    if (!tp.UUTTestData.GetIsDataCalcPass())
                    {
                        // The cast is not checked; every panel is taken to hold
                        // JJG52_2013_TestIemData, as in the date reset at the start.
                        JJG52_2013_TestIemData testData = tp.UUTTestData as JJG52_2013_TestIemData;
                        testData.FinishTestDate = DateTime.Now;
                        UnPassUUTTestPanels.Add(tp);
                    }
                }
                // For example, with three panels and one failing, the partial variant is invoked;
                // with all three failing, the all-fail variant is invoked; with none failing,
                // neither is called. Contact testing still runs afterward for every panel, failing
                // ones included.
                if (UnPassUUTTestPanels.Count > 0)
                {
                    if (UnPassUUTTestPanels.Count != UUTTestPanels.Count)
                    {
                        DispatcherInvoke(() => SetPartData_Fail_PartialPass());
                    }
                    else
                    {
                        DispatcherInvoke(() => SetPartData_Fail());
                    }
                }

                // SetColliQR is invoked only when IsGen2Recognizer is set, after the pass/fail
                // marking and before the contact item starts.
                if (IsGen2Recognizer)
                {
                    DispatcherInvoke(() => SetColliQR());
                }

                // This may be null when there is no working controller. The anti-shake checks
                // below receive it as is.
                IPressureController pressureController = WorkingPressureController?.CommInstance as IPressureController;
                // Switch debounce: a switch counts as actioned after 5 checks spaced 200 ms apart.
                // Each wait for a switch gives up after 5 minutes and polls every 10 ms.
                int checkShakeTimes = 5;
                var checkShakePeriod = TimeSpan.FromMilliseconds(200);
                var timeout = TimeSpan.FromMinutes(5);
                var timeInterval = TimeSpan.FromMilliseconds(10);
                if (eCalProfile.EnableElectricContactPointTestItem)
                {
                    if (WorkingPressureController != null && WorkingPressureController.CommInstance is IStepPressureController)
                    {
                        // A step controller is driven by its own thread. The finally block always
                        // stops that thread.
                        StartStepControllerThread(WorkingPressureController.CommInstance as IStepPressureController);
                    }


                    //进行电接点设定点基本误差测试
                    IsElectricContactPointTestItem = true;
                    // The set-point toolbar shown for the pressure item is hidden here. CycleIndex
                    // is fixed to 1 because the contact item makes a single run over its set
                    // points.
                    IsShowSetPointControlToolbar = false;
                    SelectedTestItemIndex = 1;
                    CycleIndex = 1;
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        // Clear earlier contact readings on every panel so that pass/fail is
                        // judged only on this run's switch actions.
                        UUTTestPanels[i].IsConfirmUUTValue = false;
                        // The rows are cleared in place through ClearTestData, so each panel keeps
                        // the same row objects, and the row selections made later point into these
                        // same lists.
                        ObservableCollection<ElectricContactPressureGaugeSetPointData> electricContactPressureData =
                            (UUTTestPanels[i].UUTTestData as JJG52_2013_TestIemData).ElectricContactPressureData;
                        for (int j = 0; j < electricContactPressureData.Count; j++)
                        {
                            electricContactPressureData[j].ClearTestData();
                        }
                    }
                    // The largest tolerance over all contact set points of all panels sets a
                    // shared approach window, 2x for the near target, and a settle band, 0.1x, for
                    // the whole group.
                    double maxTolerance = 0.0;
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        var uutInfo1 = UUTTestPanels[i].UUTInfo as ElectricContactPressureGaugeInfo;
                        ObservableCollection<ElectricContactPressureGaugeSetPointData> electricContactPressureData =
                            (UUTTestPanels[i].UUTTestData as JJG52_2013_TestIemData).ElectricContactPressureData;
                        for (int j = 0; j < electricContactPressureData.Count; j++)
                        {
                            // uutInfo1 is read for each panel here, unlike uutInfo above, and
                            // GetTolerance gets the row's set point as both arguments. For
                            // example, tolerances of 0.016 on one panel and 0.025 on another give
                            // a maxTolerance of 0.025, a near-target offset of 0.05 and a settle
                            // band of 0.0025. With no contact rows at all, maxTolerance stays 0.
                            // The hand-written distance tests below need a difference strictly
                            // below zero, so they can never pass, and those waits end only on
                            // stable, pause, test mode or stop.
                            double tolerance = ((PressureGaugeInfo)uutInfo1).GetTolerance(
                                electricContactPressureData[j].SetPoint, electricContactPressureData[j].SetPoint);
                            if (tolerance > maxTolerance)
                                maxTolerance = tolerance;
                        }
                    }

                    // Real particular-type controllers are put into high-stability work mode before they
                    // are driven. Virtual controllers are left as they are.
                    if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed
                        && WorkingPressureController.CommInstance is IParticularPressureController)
                    {
                        ((WorkingPressureController.CommInstance as IParticularPressureController)).SetWorkMode(WorkMode.HSTable);
                    }
                    //自动启停控制器进行电接点检定
                    if (eCalProfile.IsControllerAutoCalibration)
                    {
                        // In controller auto-calibration, a multiplex switch runs each panel in
                        // turn on its own channel. Without one, a single run is started for the
                        // first panel whose first point is at maximum vacuum.
                        if (EnabledPressureMultiplexSwitch)
                        {
                            // Every panel is flagged for controller auto-calibration before the
                            // shared measure mode is set, so the flag is already in place when the
                            // first panel's run starts.
                            for (int i = 0; i < UUTTestPanels.Count; i++)
                            {
                                ElectricContactPressureGaugeTestPanelViewModel electricContactPressureGaugeTestPanelViewModel =
                                    UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel;
                                electricContactPressureGaugeTestPanelViewModel.IsControllerAutoCalibration = true;
                            }
                            // SetSingleSwitchMeasureMode runs once, before the first channel is
                            // selected, and not again for each panel.
                            SetSingleSwitchMeasureMode();
                            // foreach with an explicit element type casts each panel, so every
                            // panel must be an ElectricContactPressureGaugeTestPanelViewModel;
                            // otherwise an InvalidCastException ends the run through the general
                            // catch. Panels run strictly one after another, in list order.
                            foreach (ElectricContactPressureGaugeTestPanelViewModel electricContactPressureGaugeTestPanelViewModel in UUTTestPanels)
                            {
                                // The channel is switched before collection is turned on, and
                                // collection is turned off as soon as that panel's run returns, so
                                // only one panel is collecting at any time.
                                SetPressureMultiplexSwitchChannel(electricContactPressureGaugeTestPanelViewModel);
                                electricContactPressureGaugeTestPanelViewModel.IsCollectingData = true;
                                // On this path the contact run for each panel is done by
                                // StartPressureControllerCalibrationProcess. The three-adjustment
                                // and multipoint loops below belong to the other branch and are
                                // not used.
                                StartPressureControllerCalibrationProcess(electricContactPressureGaugeTestPanelViewModel);
                                electricContactPressureGaugeTestPanelViewModel.IsCollectingData = false;
                            }
                        }
                        else
                        {
                            // The filter also needs at least one group holding at least one row,
                            // so a panel whose GroupedTestDataList is empty is passed over rather
                            // than indexed.
                            UUTTestPanelViewModelBase walPressureTestPanelViewModelBase =
                                UUTTestPanels.Where(utp =>
                                    utp.UUTTestData.GroupedTestDataList.Count > 0 &&
                                    utp.UUTTestData.GroupedTestDataList[0].TestDataList.Count > 0 &&
                                    utp.UUTTestData.GroupedTestDataList[0].TestDataList[0].SetPointVacuumAttributes ==
                                    SetPointVacuumAttributes.MaxVacuum).FirstOrDefault();
                            // If no panel matches the maximum-vacuum filter, FirstOrDefault gives
                            // null and null is passed on.
                            StartPressureControllerCalibrationProcess(walPressureTestPanelViewModelBase as ElectricContactPressureGaugeTestPanelViewModel);
                        }
                    }
                    else
                    {
                        if (EnabledPressureMultiplexSwitch)
                        {
                            // Without auto-calibration and with a multiplex switch, every panel
                            // collects at the same time. IsControllerAutoCalibration is cleared on
                            // each panel, and collection stays on until both point loops have
                            // finished.
                            for (int i = 0; i < UUTTestPanels.Count; i++)
                            {
                                ElectricContactPressureGaugeTestPanelViewModel electricContactPressureGaugeTestPanelViewModel =
                                    UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel;
                                electricContactPressureGaugeTestPanelViewModel.IsControllerAutoCalibration = false;
                                electricContactPressureGaugeTestPanelViewModel.IsCollectingData = true;
                            }
                        }

                        // isThreeAdjustment and isUpper tell GetMaxActionOccuredVlaue which
                        // contact and which method a reading belongs to.
                        bool isThreeAdjustment = false;
                        bool isUpper = false;
                        // Any adjust type other than ThreeAdjustment runs the multipoint method in
                        // the else branch.
                        if (eCalProfile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                        {
                            isThreeAdjustment = true;
                            //三修调法测试
                            for (int pointIndex = 0; pointIndex < eCalProfile.ElectricContactSetPointNumber; pointIndex++)
                            {
                                // PointIndex mirrors the loop variable. After a pause restarts a
                                // point, it is set again to the same index.
                                PointIndex = pointIndex;


                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    SetPauseStatus();
                                }
                                if (ProgramStatus == TestProgramStatus.Stopping)
                                {
                                    return;
                                }


                                // The status is forced back to Calibrating here, after a pause has
                                // been resumed.
                                ProgramStatus = TestProgramStatus.Calibrating;


                                //设定气压控制器的目标压力
                                if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    // With no controller or a virtual one, nothing is sent to a
                                    // controller and both state flags are cleared. The set-point
                                    // prompt, the row resets and the switch waits below still run.
                                    PressureControllerStableState = PressureControllerControlState = false;
                                }
                                else if (!SetSlewrate(SlewRateMode.Middle))
                                    return;
                                else
                                {
                                    // The controller starts each point from zero, or from the
                                    // range end nearest zero when zero lies outside the range. For
                                    // example, a range of 2 to 10 starts at 2.
                                    Pressure defaultTargetPressure = ZERO_PRESSURE;
                                    if (!CalibrationProfile.Range.Contains(ZERO_PRESSURE))
                                    {
                                        double realValue = _StrokeHelper.GetTheNearestOne(ZERO_PRESSURE.P, new List<double> { CalibrationProfile.Range.Down.P, CalibrationProfile.Range.Up.P });
                                        defaultTargetPressure = new Pressure(realValue, CalibrationProfile.Range.Unit.Name);
                                    }
                                    // Only the vacuum handler is applied to this start target. The
                                    // zero handler, which every sweep target passes through, is
                                    // not used here.
                                    defaultTargetPressure = VacuumTargetPressureHandle(defaultTargetPressure);
                                    // A rejected start target ends the method before any row of
                                    // this point is touched.
                                    bool isSetOk = SetTargetPressure(defaultTargetPressure);
                                    if (!isSetOk)
                                        return;
                                    // This short delay lets the controller accept the new target
                                    // before live data is read back.
                                    System.Threading.Thread.Sleep(100);

                                    // The live reading is taken once, 100 ms after the target is
                                    // set, and only its pressure is converted before it is stored.
                                    PressureControllerMeasureValue liveValue = ((WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData());
                                    // Live pressure is converted to the profile's range unit, so
                                    // that later comparisons with the targets use the same unit.
                                    liveValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(liveValue.CurrentPressure.P, liveValue.CurrentPressure.Unit, CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                                    RealControllerValue = liveValue;
                                    // This loop waits until the controller is stable or within 5%
                                    // of span of the target. For example, on a 0 to 10 range that
                                    // is within 0.5. Stop is checked inside this loop; pause is
                                    // not.
                                    while (true)
                                    {
                                        // In test mode the loop ends at once and SetMeasureMode is
                                        // not called. Only the stable or close-to-target branch
                                        // switches the controller to measure mode before the
                                        // passes begin.
                                        if (SystemTestDevice.IsTestMode)
                                        {
                                            break;
                                        }
                                        if (ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }
                                        DispatcherSleeper.Sleep(0.1);
                                        if (_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureCloseToTarget(defaultTargetPressure, CalibrationProfile.Range.GetSpan() * 0.05))
                                        {
                                            (WorkingPressureController.CommInstance as IPressureController).SetMeasureMode();
                                            break;
                                        }
                                    }
                                }


                                //提示用户设定气压测试点，如果需要的话
                                if (eCalProfile.NeedToPromptInfoOfSetPoint)
                                {
                                    // The prompt comes after the start pressure has settled, or
                                    // straight away when no real controller is driven.
                                    DispatcherInvoke(() => PromptWhenRealValueIsOk());
                                }
                                //把之前的实测数据重置
                                for (int j = 0; j < UUTTestPanels.Count; j++)
                                {
                                    // Both rows of this point are opened on every panel before the
                                    // first pass; rows of other points keep their dates.
                                    JJG52_2013_TestIemData testData = UUTTestPanels[j].UUTTestData as JJG52_2013_TestIemData;
                                    // Two rows per set point: the lower contact at 2*pointIndex
                                    // and the upper contact at 2*pointIndex+1. For example, point
                                    // 1 uses rows 2 and 3.
                                    testData.ElectricContactPressureData[pointIndex * 2].StartTestDate = DateTime.Now;
                                    testData.ElectricContactPressureData[pointIndex * 2].FinishTestDate = null;
                                    testData.ElectricContactPressureData[pointIndex * 2 + 1].StartTestDate = DateTime.Now;
                                    testData.ElectricContactPressureData[pointIndex * 2 + 1].FinishTestDate = null;
                                }
                                // RealReferencePressure is read once and must not be null here,
                                // because its P value feeds the stroke calculation that follows; a
                                // null would throw and end the run through the general catch.
                                Pressure pressure = RealReferencePressure;

                                // The stroke direction is worked out from the current reference
                                // pressure toward the lower and upper set points of this point.
                                var currentStroke = _StrokeHelper.CalculateStrokeInfo(TestStroke.Desc, pressure.P, new List<double> { eCalProfile.ElectricContactSetPoints[pointIndex].SetPoint, eCalProfile.ElectricContactUpperLimitSetPoints[pointIndex].SetPoint });
                                // A pause at this check is served in place and the point carries
                                // on. From the row selection onward, a pause instead leaves the
                                // point and repeats it from the start.
                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    SetPauseStatus();
                                }
                                if (ProgramStatus == TestProgramStatus.Stopping)
                                {
                                    return;
                                }

                                // targetPressure is shared by all four passes of the point, and
                                // each pass computes it afresh before sending it.
                                Pressure fromPressure = Pressure.Empty;
                                Pressure targetPressure = Pressure.Empty;
                                bool isAllPass = true;

                                bool isNeedToContinueWorking = false;

                                // Both start as NaN and get a value only from
                                // GetMaxActionOccuredVlaue. The up-stroke passes add the restart
                                // offset to them, so if no reading was stored the restart target
                                // is NaN too, because any sum with NaN is NaN.
                                double instiantaneousContactPressure = double.NaN;
                                double hallwayContactPressure = double.NaN;

                                //页面动作，切换到下限电接点设定点位
                                isUpper = false;
                                // Every pass opens the same way. CurrentSetPoint is set for the
                                // contact under test, testPointCount goes back to 0 and each
                                // panel's IsConfirmUUTValue is cleared, before each panel's
                                // selected row is moved to that contact's row.
                                CurrentSetPoint = eCalProfile.ElectricContactSetPoints[pointIndex];
                                testPointCount = 0;
                                foreach (ElectricContactPressureGaugeTestPanelViewModel electricContactPressureGaugeTestPanelViewModel in UUTTestPanels)
                                {
                                    electricContactPressureGaugeTestPanelViewModel.IsConfirmUUTValue = false;
                                }

                                for (int j = 0; j < UUTTestPanels.Count; j++)
                                {
                                    JJG52_2013_TestIemData testData = UUTTestPanels[j].UUTTestData as JJG52_2013_TestIemData;

                                    // The lower contact row, 2*pointIndex, becomes the selected
                                    // row. Its dates, set a moment ago for both rows, are set
                                    // again.
                                    testData.SelectedElectricContactData = testData.ElectricContactPressureData[pointIndex * 2 + 0];
                                    testData.SelectedElectricContactData.StartTestDate = DateTime.Now;
                                    testData.SelectedElectricContactData.FinishTestDate = null;
                                }


                                // The pause pattern decrements pointIndex and continues, so that
                                // after the pause the loop repeats the same point from the start.
                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    pointIndex--;
                                    continue;
                                }
                                if (ProgramStatus == TestProgramStatus.Stopping)
                                {
                                    return;
                                }

                                //下限电接点瞬时接点行程的计算
                                GetWorkingSolutionDevice(CurrentSetPoint);
                                // The stroke worked out from the live pressure above is passed
                                // back with Desc for this first pass. Each later pass feeds in the
                                // stroke of the pass before it in the same way.
                                currentStroke = _StrokeHelper.CalculateStrokeInfo(TestStroke.Desc, currentStroke);
                                // Lower-contact down stroke: approach fast to just outside the set
                                // point, then move slowly through it until the switch acts. The
                                // pass repeats when the operator asks to change the rate range.
                                do
                                {
                                    // This flag is cleared at the top of every repeat, so the pass
                                    // runs once unless AskForModifyChangeRateRange sets it again.
                                    isNeedToContinueWorking = false;
                                    // The switch states are reset with the current contact flag at
                                    // every repeat, so a reading left from an earlier pass or
                                    // repeat is not taken as this pass's action.
                                    ResetAllSwitchStatus(isUpper);
                                    // A null or virtual controller skips both the fast approach
                                    // and the slow sweep of this pass; only the debounced wait
                                    // below runs.
                                    if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        PressureControllerStableState = PressureControllerControlState = false;
                                    }
                                    else if (!SetSlewrate(SlewRateMode.Middle))
                                        return;
                                    else
                                    {
                                        // The near target lies within 2*maxTolerance of the set
                                        // point on the approach side, so the switch should not act
                                        // during the fast approach.
                                        _StrokeHelper.TryGetSlewRateLowNearPressure(out targetPressure, currentStroke, CurrentSetPoint.SetPoint, maxTolerance * 2, CalibrationProfile.Range);
                                        targetPressure = VacuumTargetPressureHandle(targetPressure);
                                        targetPressure = ZeroTargetPressureHandle(targetPressure);
                                        // The approach target is sent without its result being
                                        // checked, and the wait below runs either way.
                                        SetTargetPressure(targetPressure);
                                        System.Threading.Thread.Sleep(100);


                                        // The live reading is taken 100 ms after the target is
                                        // sent and converted to the range unit, as at the start of
                                        // the point.
                                        PressureControllerMeasureValue liveValue = ((WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData());
                                        liveValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(liveValue.CurrentPressure.P, liveValue.CurrentPressure.Unit, CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                                        RealControllerValue = liveValue;

                                        // While approaching, if any switch already reads actioned,
                                        // isAllPass drops and the wait ends early. The multiplex
                                        // path checks IsOccurredL, the lower contact's flag.
                                        do
                                        {
                                            // A pause leaves this wait. The check just after it
                                            // then leaves the pass loop, and the check after the
                                            // pass loop steps pointIndex back so the whole point
                                            // runs again.
                                            if (ProgramStatus == TestProgramStatus.Pausing)
                                            {
                                                break;
                                            }
                                            // In test mode the approach wait is skipped entirely
                                            // and the pass goes straight on to the slow sweep.
                                            if (SystemTestDevice.IsTestMode)
                                            {
                                                break;
                                            }
                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                            {
                                                return;
                                            }
                                            // The approach ends when the controller is stable or
                                            // within 0.1*maxTolerance of the near target.
                                            if (_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, 0.1 * maxTolerance))
                                            {
                                                break;
                                            }
                                            // isAllPass is set true again on every poll, so only a
                                            // switch seen as actioned on this poll ends the wait.
                                            isAllPass = true;
                                            if (EnabledPressureMultiplexSwitch)
                                            {
                                                for (int index = 0; index < UUTTestPanels.Count; index++)
                                                {
                                                    ElectricContactPressureGaugeTestPanelViewModel electricContactPressureGaugeTestPanelViewModel =
                                                        UUTTestPanels[index] as ElectricContactPressureGaugeTestPanelViewModel;
                                                    if (electricContactPressureGaugeTestPanelViewModel.SwitchValue.IsOccurredL)
                                                    {
                                                        isAllPass = false;
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Without a multiplex switch, each panel's own
                                                // switch reading is polled.
                                                for (int index = 0; index < UUTTestPanels.Count; index++)
                                                {
                                                    ElectricContactPressureGaugeTestPanelViewModel electricContactPressureGaugeTestPanelViewModel =
                                                        UUTTestPanels[index] as ElectricContactPressureGaugeTestPanelViewModel;
                                                    // Panels with no multimeter cannot report a switch,
                                                    // so they are skipped rather than blocking the
                                                    // approach.
                                                    if (electricContactPressureGaugeTestPanelViewModel.WorkingMultimeter == null)
                                                        continue;
                                                    if (electricContactPressureGaugeTestPanelViewModel.SwitchValue.IsOccurred)
                                                    {
                                                        isAllPass = false;
                                                        break;
                                                    }
                                                }
                                            }

                                            // The approach is polled every 100 ms until one of the
                                            // exits above is taken or a switch reads actioned.
                                            System.Threading.Thread.Sleep(100);
                                        } while (isAllPass);
                                        // A pause during the approach leaves the pass loop here,
                                        // so neither the slow sweep nor the debounced wait of this
                                        // pass runs.
                                        if (ProgramStatus == TestProgramStatus.Pausing)
                                        {
                                            break;
                                        }
                                    }
                                    // The slow sweep is started only for a real controller.
                                    // Otherwise no pressure is commanded, and the debounced wait
                                    // below only watches the switches until they act or the
                                    // five-minute timeout passes.
                                    if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        // The rate drops to Low before the sweep target is set, so
                                        // the switch is passed at the slow rate.
                                        if (!SetSlewrate(SlewRateMode.Low))
                                            return;
                                        //设定下降合格瞬时接点靠近之前的目标压力
                                        if (eCalProfile.ElectricContactSetPoints[pointIndex].SetPoint < 0 && eCalProfile.ElectricContactUpperLimitSetPoints[pointIndex].SetPoint > 0)
                                        {
                                            // With the lower set point below zero and the upper
                                            // above zero, the sweep runs to the range's lower end;
                                            // with the reverse signs it runs to the upper end. For
                                            // example, set points of -0.05 and 0.1 aim at
                                            // Range.Down. A set point of exactly zero matches
                                            // neither test and falls to the last case.
                                            targetPressure = CalibrationProfile.Range.Down;
                                        }
                                        else if (eCalProfile.ElectricContactSetPoints[pointIndex].SetPoint > 0 && eCalProfile.ElectricContactUpperLimitSetPoints[pointIndex].SetPoint < 0)
                                        {
                                            targetPressure = CalibrationProfile.Range.Up;
                                        }
                                        else
                                        {
                                            // For same-sign set points, their midpoint is offered
                                            // together with both range ends. For example, on a 0
                                            // to 1.0 range, set points of 0.4 and 0.8 give 0.6,
                                            // and TryGetSlewRateLowFarPressure gets 0, 1.0 and 0.6
                                            // along with the live reference pressure.
                                            Pressure middlePressure = new Pressure((eCalProfile.ElectricContactSetPoints[pointIndex].SetPoint + eCalProfile.ElectricContactUpperLimitSetPoints[pointIndex].SetPoint) / 2, eCalProfile.ElectricContactSetPoints[pointIndex].Unit);
                                            List<double> pointList = new List<double> { CalibrationProfile.Range.Down.P, CalibrationProfile.Range.Up.P, middlePressure.P };
                                            _StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke, RealReferencePressure.P, pointList, CalibrationProfile.Range.Unit.Name);
                                        }
                                        // Vacuum and zero handling is applied after every target
                                        // calculation, so the controller is never sent the raw
                                        // computed value.
                                        targetPressure = VacuumTargetPressureHandle(targetPressure);
                                        targetPressure = ZeroTargetPressureHandle(targetPressure);
                                        fromPressure = RealReferencePressure;
                                        if (WorkingPressureController != null && WorkingPressureController.CommInstance is IStepPressureController)
                                        {
                                            // A step controller is pushed or pulled by the stroke
                                            // sign, not given a target. Sign 0 counts as push.
                                            bool isPush = currentStroke.Sign >= 0;
                                            // The second argument is true only for the first slow
                                            // sweep of a point: this lower-contact down pass here
                                            // and the down pass in multipoint mode. The other
                                            // passes pass false.
                                            StartStepControl(isPush, true);
                                        }
                                        else
                                        {
                                            // A pressure-target controller gets the computed
                                            // target, while the step controller was started by
                                            // push or pull above instead.
                                            SetTargetPressure(targetPressure);
                                        }
                                    }
                                    bool isAllSwitchActioned = false;
                                    // ReferenceTuple holds the debounce result so the lambda below
                                    // can write it. Each call checks the contact row for this
                                    // pass.
                                    ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool> isAllSwitchActionedAntiShake = new ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool>(IsAllSwitchActionedAntiShake, isAllSwitchActioned);
                                    bool isRealPressureWentThroughTarget = false;
                                    var isRealPressureWentThroughTargetArg = new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(_SwitchHelper.IsRealReferencePressureWentThroughTarget, isRealPressureWentThroughTarget);
                                    // A false return from the wait is taken as a timeout, and the
                                    // whole method returns, leaving the point without a finish
                                    // date.
                                    bool isTimeout = !WaitRealReferencePressureUntil(rst =>
                                    {
                                        // This is called on every poll with the row for this pass,
                                        // 2*pointIndex for the lower contact, and this pass's
                                        // stroke. For example, point 1 on the down stroke checks
                                        // row 2. Every three-adjustment pass passes the two false
                                        // arguments, while the multipoint passes pass true.
                                        isAllSwitchActionedAntiShake.Item2 = isAllSwitchActionedAntiShake.Item1(pressureController, checkShakeTimes, checkShakePeriod, pointIndex * 2, currentStroke.Stroke, false, false);
                                        if (!isAllSwitchActionedAntiShake.Item2)
                                        {
                                            return false;
                                        }

                                        // retVal1 is always true at this point, because a false
                                        // debounce result has already returned.
                                        bool retVal1 = isAllSwitchActionedAntiShake.Item2 || IsSwitchIterationCountOver(WorkingMultimeter, pointIndex * 2);
                                        return retVal1;
                                    }, timeout, timeInterval);
                                    if (isTimeout)
                                    {
                                        return;
                                    }
                                    // isRealPressureWentThroughTargetArg.Item2 is set false and
                                    // nothing in this method changes it, so this branch never runs
                                    // here.
                                    if (isRealPressureWentThroughTargetArg.Item2)
                                    {
                                        //立即停止压力台常速档和慢速档动作,开关动作了
                                        PauseLowSpeedControl(pressureController);
                                        AskForModifyChangeRateRange(out isNeedToContinueWorking);
                                    }
                                    if (ProgramStatus == TestProgramStatus.Pausing)
                                    {
                                        break;
                                    }
                                } while (isNeedToContinueWorking);

                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    pointIndex--;
                                    continue;
                                }

                                if (WorkingPressureController != null && WorkingPressureController.CommInstance is IStepPressureController)
                                {
                                    // Stop stepping before reading results, so the pressure is no
                                    // longer moving while the action value is captured.
                                    StopStepControl();
                                }

                                // The pressure at which the lower contact switched on the down
                                // stroke is kept in instiantaneousContactPressure for the later
                                // lower-contact up pass.
                                GetMaxActionOccuredVlaue(currentStroke, isThreeAdjustment, isUpper, out instiantaneousContactPressure);

                                //页面动作，切换到上限电接点设定点位
                                isUpper = true;
                                // From here the upper contact, taken from
                                // ElectricContactUpperLimitSetPoints at the same index, is the
                                // current set point. isUpper is set first, so the switch resets
                                // and the result lookup use the upper contact.
                                CurrentSetPoint = eCalProfile.ElectricContactUpperLimitSetPoints[pointIndex];
                                testPointCount = 0;
                                foreach (ElectricContactPressureGaugeTestPanelViewModel electricContactPressureGaugeTestPanelViewModel in UUTTestPanels)
                                {
                                    electricContactPressureGaugeTestPanelViewModel.IsConfirmUUTValue = false;
                                }

                                for (int j = 0; j < UUTTestPanels.Count; j++)
                                {
                                    // The upper contact row is selected. The next two passes
                                    // record into row 2*pointIndex+1.
                                    JJG52_2013_TestIemData testData = UUTTestPanels[j].UUTTestData as JJG52_2013_TestIemData;
                                    testData.SelectedElectricContactData = testData.ElectricContactPressureData[pointIndex * 2 + 1];
                                }

                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    pointIndex--;
                                    continue;
                                }
                                if (ProgramStatus == TestProgramStatus.Stopping)
                                {
                                    return;
                                }

                                //下限电接点滞环接点行程的计算
                                GetWorkingSolutionDevice(CurrentSetPoint);
                                // The upper contact is also met first on a down stroke, continuing
                                // from the stroke of the lower pass.
                                currentStroke = _StrokeHelper.CalculateStrokeInfo(TestStroke.Desc, currentStroke);
                                do
                                {
                                    isNeedToContinueWorking = false;
                                    ResetAllSwitchStatus(isUpper);
                                    if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        PressureControllerStableState = PressureControllerControlState = false;
                                    }
                                    else if (!SetSlewrate(SlewRateMode.Middle))
                                        return;
                                    else
                                    {
                                        // The fast approach is the same as in the lower pass, now
                                        // aiming within 2*maxTolerance of the upper set point.
                                        _StrokeHelper.TryGetSlewRateLowNearPressure(out targetPressure, currentStroke, CurrentSetPoint.SetPoint, maxTolerance * 2, CalibrationProfile.Range);
                                        targetPressure = VacuumTargetPressureHandle(targetPressure);
                                        targetPressure = ZeroTargetPressureHandle(targetPressure);
                                        SetTargetPressure(targetPressure);
                                        System.Threading.Thread.Sleep(100);


                                        PressureControllerMeasureValue liveValue = ((WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData());
                                        liveValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(liveValue.CurrentPressure.P, liveValue.CurrentPressure.Unit, CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                                        RealControllerValue = liveValue;

                                        do
                                        {
                                            if (ProgramStatus == TestProgramStatus.Pausing)
                                            {
                                                break;
                                            }
                                            if (SystemTestDevice.IsTestMode)
                                            {
                                                break;
                                            }
                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                            {
                                                return;
                                            }
                                            if (_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, 0.1 * maxTolerance))
                                            {
                                                break;
                                            }
                                            isAllPass = true;
                                            if (EnabledPressureMultiplexSwitch)
                                            {
                                                for (int index = 0; index < UUTTestPanels.Count; index++)
                                                {
                                                    ElectricContactPressureGaugeTestPanelViewModel electricContactPressureGaugeTestPanelViewModel =
                                                        UUTTestPanels[index] as ElectricContactPressureGaugeTestPanelViewModel;
                                                    // In this pass the multiplex path checks IsOccurred,
                                                    // the same flag as the direct path, instead of
                                                    // IsOccurredL.
                                                    if (electricContactPressureGaugeTestPanelViewModel.SwitchValue.IsOccurred)
                                                    {
                                                        isAllPass = false;
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                for (int index = 0; index < UUTTestPanels.Count; index++)
                                                {
                                                    ElectricContactPressureGaugeTestPanelViewModel electricContactPressureGaugeTestPanelViewModel =
                                                        UUTTestPanels[index] as ElectricContactPressureGaugeTestPanelViewModel;
                                                    if (electricContactPressureGaugeTestPanelViewModel.WorkingMultimeter == null)
                                                        continue;
                                                    if (electricContactPressureGaugeTestPanelViewModel.SwitchValue.IsOccurred)
                                                    {
                                                        isAllPass = false;
                                                        break;
                                                    }
                                                }
                                            }

                                            System.Threading.Thread.Sleep(100);
                                        } while (isAllPass);
                                        if (ProgramStatus == TestProgramStatus.Pausing)
                                        {
                                            break;
                                        }
                                    }
                                    if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        if (!SetSlewrate(SlewRateMode.Low))
                                            return;
                                        //设定上限低于合格滞环接点的目标压力
                                        Pressure upperTargetPressure = PressureRangeUpperTargetPressureHandle();
                                        // The far target is picked from both range ends and the
                                        // value from PressureRangeUpperTargetPressureHandle,
                                        // starting from the live reference pressure. Unlike the
                                        // lower pass, the signs of the set points play no part
                                        // here.
                                        var pointList1 = new List<double> { CalibrationProfile.Range.Down.P, CalibrationProfile.Range.Up.P, upperTargetPressure.P };
                                        _StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke, RealReferencePressure.P, pointList1, CalibrationProfile.Range.Unit.Name);
                                        targetPressure = VacuumTargetPressureHandle(targetPressure);
                                        targetPressure = ZeroTargetPressureHandle(targetPressure);
                                        fromPressure = RealReferencePressure;
                                        if (WorkingPressureController != null && WorkingPressureController.CommInstance is IStepPressureController)
                                        {
                                            bool isPush = currentStroke.Sign >= 0;
                                            // The step controller gets false as the second
                                            // argument here and in every later pass of the point.
                                            StartStepControl(isPush, false);
                                        }
                                        else
                                        {
                                            // As in the lower down pass, the sweep target is sent
                                            // without its result being checked.
                                            SetTargetPressure(targetPressure);
                                        }
                                    }
                                    bool isAllSwitchActioned = false;
                                    ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool> isAllSwitchActionedAntiShake = new ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool>(IsAllSwitchActionedAntiShake, isAllSwitchActioned);
                                    bool isRealPressureWentThroughTarget = false;
                                    var isRealPressureWentThroughTargetArg = new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(_SwitchHelper.IsRealReferencePressureWentThroughTarget, isRealPressureWentThroughTarget);
                                    bool isTimeout = !WaitRealReferencePressureUntil(rst =>
                                    {
                                        // The upper contact's row, 2*pointIndex+1, is checked; for
                                        // example, point 1 checks row 3.
                                        isAllSwitchActionedAntiShake.Item2 = isAllSwitchActionedAntiShake.Item1(pressureController, checkShakeTimes, checkShakePeriod,
                                            pointIndex * 2 + 1, currentStroke.Stroke, false, false);
                                        if (!isAllSwitchActionedAntiShake.Item2)
                                        {
                                            return false;
                                        }
                                        bool retVal1 = isAllSwitchActionedAntiShake.Item2 || IsSwitchIterationCountOver(WorkingMultimeter, pointIndex * 2 + 1);
                                        return retVal1;
                                    }, timeout, timeInterval);
                                    if (isTimeout)
                                    {
                                        return;
                                    }
                                    if (isRealPressureWentThroughTargetArg.Item2)
                                    {
                                        //立即停止压力台常速档和慢速档动作,开关动作了
                                        PauseLowSpeedControl(pressureController);
                                        AskForModifyChangeRateRange(out isNeedToContinueWorking);
                                    }
                                    if (ProgramStatus == TestProgramStatus.Pausing)
                                    {
                                        break;
                                    }
                                } while (isNeedToContinueWorking);


                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    pointIndex--;
                                    continue;
                                }


                                if (WorkingPressureController != null && WorkingPressureController.CommInstance is IStepPressureController)
                                {
                                    StopStepControl();
                                }

                                // The upper contact's down-stroke switching value is kept in
                                // hallwayContactPressure. The up stroke below starts a little
                                // above it.
                                GetMaxActionOccuredVlaue(currentStroke, isThreeAdjustment, isUpper, out hallwayContactPressure);

                                // The upper contact stays selected while the direction turns from
                                // down stroke to up stroke.
                                CurrentSetPoint = eCalProfile.ElectricContactUpperLimitSetPoints[pointIndex];
                                testPointCount = 0;
                                foreach (ElectricContactPressureGaugeTestPanelViewModel electricContactPressureGaugeTestPanelViewModel in UUTTestPanels)
                                {
                                    electricContactPressureGaugeTestPanelViewModel.IsConfirmUUTValue = false;
                                }

                                for (int j = 0; j < UUTTestPanels.Count; j++)
                                {
                                    JJG52_2013_TestIemData testData = UUTTestPanels[j].UUTTestData as JJG52_2013_TestIemData;
                                    // The same upper row stays selected for the coming up-stroke
                                    // pass.
                                    testData.SelectedElectricContactData = testData.ElectricContactPressureData[pointIndex * 2 + 1];
                                }

                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    pointIndex--;
                                    continue;
                                }
                                if (ProgramStatus == TestProgramStatus.Stopping)
                                {
                                    return;
                                }

                                //上限电接点滞环接点行程的计算
                                GetWorkingSolutionDevice(CurrentSetPoint);
                                // The direction turns to Asc here, and both remaining passes of
                                // this point run upward.
                                currentStroke = _StrokeHelper.CalculateStrokeInfo(TestStroke.Asc, currentStroke);
                                do
                                {
                                    isNeedToContinueWorking = false;
                                    // isUpper is still true, so the reset works on the upper
                                    // contact.
                                    ResetAllSwitchStatus(isUpper);
                                    if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        PressureControllerStableState = PressureControllerControlState = false;
                                    }
                                    else if (!SetSlewrate(SlewRateMode.Middle))
                                        return;
                                    else
                                    {

                                        // The restart offset is added to the recorded switching
                                        // pressure so the up stroke begins past the contact. For a
                                        // direct-operated gauge it is span*FS%, for example 0 to
                                        // 10 at 1.6% gives +0.16; otherwise it is 1% of span, for
                                        // example +0.1.
                                        if (uutInfo.InstrumentType == ElectricContactPressureGaugeType.DirectOperated)
                                            hallwayContactPressure += Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P) * uutInfo.Accuracy.FSPercent * 0.01;
                                        else
                                            hallwayContactPressure += Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P) * 0.01;

                                        // The target is rounded to the controller's decimal places
                                        // so that it can be set exactly.
                                        targetPressure = new Pressure(DecimalDigitsRound.RoundDouble(hallwayContactPressure, PressureControllerDigitDecimals), CalibrationProfile.Range.Unit.Name);
                                        // The restart target is sent without its result being
                                        // checked, and the wait below then holds until the
                                        // pressure settles near it.
                                        SetTargetPressure(targetPressure);
                                        System.Threading.Thread.Sleep(100);
                                        PressureControllerMeasureValue liveValue = ((WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData());
                                        liveValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(liveValue.CurrentPressure.P, liveValue.CurrentPressure.Unit, CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                                        RealControllerValue = liveValue;
                                        while (true)
                                        {
                                            if (ProgramStatus == TestProgramStatus.Pausing)
                                            {
                                                break;
                                            }
                                            if (SystemTestDevice.IsTestMode)
                                            {
                                                break;
                                            }
                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                            {
                                                return;
                                            }
                                            // The settle test is written out here rather than
                                            // calling IsRealReferencePressureCloseToTarget, and it
                                            // needs RealReferencePressure to be non-null.
                                            if (_SwitchHelper.IsRealControllerStable()
                                                || RealReferencePressure != null
                                                && Math.Abs((RealReferencePressure - targetPressure).P) < 0.1 * maxTolerance)
                                            {
                                                break;
                                            }
                                            // This settle wait polls every 100 ms and, unlike the
                                            // fast approach of the down passes, does not look at
                                            // the switches.
                                            System.Threading.Thread.Sleep(100);
                                        }
                                        if (ProgramStatus == TestProgramStatus.Pausing)
                                        {
                                            break;
                                        }
                                    }
                                    if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        if (!SetSlewrate(SlewRateMode.Low))
                                            return;
                                        // Only the signs of the two set points and their midpoint
                                        // are used from here on.
                                        double setPoint = eCalProfile.ElectricContactSetPoints[pointIndex].SetPoint;
                                        double upperLimitSetPoint = eCalProfile.ElectricContactUpperLimitSetPoints[pointIndex].SetPoint;
                                        // For opposite-sign set points the slow up sweep goes to
                                        // their midpoint. For example, -0.2 and 0.6 give 0.2.
                                        if (Math.Sign(setPoint) == -1 && Math.Sign(upperLimitSetPoint) == 1)
                                        {
                                            targetPressure = new Pressure((setPoint + upperLimitSetPoint) / 2, eCalProfile.ElectricContactSetPoints[pointIndex].Unit);
                                        }
                                        else if (Math.Sign(setPoint) == 1 && Math.Sign(upperLimitSetPoint) == -1)
                                        {
                                            // The reverse sign pair gives the same midpoint; for
                                            // example, 0.6 and -0.2 also give 0.2. The lower
                                            // contact's down pass ran to a range end for opposite
                                            // signs, but this up sweep stops at the midpoint.
                                            targetPressure = new Pressure((setPoint + upperLimitSetPoint) / 2, eCalProfile.ElectricContactSetPoints[pointIndex].Unit);
                                        }
                                        else
                                        {
                                            // For same-sign set points, or a set point of exactly
                                            // zero where Math.Sign gives 0, the midpoint is
                                            // offered to TryGetSlewRateLowFarPressure together
                                            // with both range ends.
                                            Pressure middlePressure = new Pressure((setPoint + upperLimitSetPoint) / 2, eCalProfile.ElectricContactSetPoints[pointIndex].Unit);
                                            List<double> pointList = new List<double> { CalibrationProfile.Range.Down.P, CalibrationProfile.Range.Up.P, middlePressure.P };
                                            _StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke, RealReferencePressure.P, pointList, CalibrationProfile.Range.Unit.Name);
                                        }
                                        targetPressure = VacuumTargetPressureHandle(targetPressure);
                                        targetPressure = ZeroTargetPressureHandle(targetPressure);
                                        fromPressure = RealReferencePressure;
                                        if (WorkingPressureController != null && WorkingPressureController.CommInstance is IStepPressureController)
                                        {
                                            bool isPush = currentStroke.Sign >= 0;
                                            StartStepControl(isPush, false);
                                        }
                                        else
                                        {
                                            // A rejected sweep target ends the method here, as it
                                            // also does in the last pass of the point.
                                            if (!SetTargetPressure(targetPressure))
                                                return;
                                        }
                                    }
                                    bool isAllSwitchActioned = false;
                                    ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool> isAllSwitchActionedAntiShake = new ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool>(IsAllSwitchActionedAntiShake, isAllSwitchActioned);
                                    bool isRealPressureWentThroughTarget = false;
                                    var isRealPressureWentThroughTargetArg = new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(_SwitchHelper.IsRealReferencePressureWentThroughTarget, isRealPressureWentThroughTarget);
                                    bool isTimeout = !WaitRealReferencePressureUntil(rst =>
                                    {
                                        // Row 2*pointIndex+1 is checked again, now with the Asc
                                        // stroke, so the up-stroke action is checked against the
                                        // same upper contact row as the down-stroke one.
                                        isAllSwitchActionedAntiShake.Item2 = isAllSwitchActionedAntiShake.Item1(pressureController, checkShakeTimes, checkShakePeriod,
                                            pointIndex * 2 + 1, currentStroke.Stroke, false, false);
                                        if (!isAllSwitchActionedAntiShake.Item2)
                                        {
                                            return false;
                                        }
                                        bool retVal1 = isAllSwitchActionedAntiShake.Item2 || IsSwitchIterationCountOver(WorkingMultimeter, pointIndex * 2 + 1);
                                        return retVal1;
                                    }, timeout, timeInterval);
                                    if (isTimeout)
                                    {
                                        return;
                                    }
                                    if (isRealPressureWentThroughTargetArg.Item2)
                                    {
                                        //立即停止压力台常速档和慢速档动作,开关动作了
                                        PauseLowSpeedControl(pressureController);
                                        AskForModifyChangeRateRange(out isNeedToContinueWorking);
                                    }
                                    if (ProgramStatus == TestProgramStatus.Pausing)
                                    {
                                        break;
                                    }
                                } while (isNeedToContinueWorking);
                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    pointIndex--;
                                    continue;
                                }

                                if (WorkingPressureController != null && WorkingPressureController.CommInstance is IStepPressureController)
                                {
                                    StopStepControl();
                                }

                                // The upper contact's up-stroke switching pressure overwrites
                                // hallwayContactPressure. It is not used again for this point.
                                GetMaxActionOccuredVlaue(currentStroke, isThreeAdjustment, isUpper, out hallwayContactPressure);

                                //页面动作，切换到下限电接点设定点位
                                isUpper = false;
                                // The lower contact becomes current again for the last pass.
                                // isUpper goes back to false, so the switch reset and the result
                                // lookup use the lower contact.
                                CurrentSetPoint = eCalProfile.ElectricContactSetPoints[pointIndex];
                                testPointCount = 0;
                                foreach (ElectricContactPressureGaugeTestPanelViewModel electricContactPressureGaugeTestPanelViewModel in UUTTestPanels)
                                {
                                    electricContactPressureGaugeTestPanelViewModel.IsConfirmUUTValue = false;
                                }

                                for (int j = 0; j < UUTTestPanels.Count; j++)
                                {
                                    JJG52_2013_TestIemData testData = UUTTestPanels[j].UUTTestData as JJG52_2013_TestIemData;
                                    // Row 2*pointIndex is selected again. Its dates are not reset,
                                    // so the start date from the beginning of the point still
                                    // holds.
                                    testData.SelectedElectricContactData = testData.ElectricContactPressureData[pointIndex * 2 + 0];
                                }

                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    pointIndex--;
                                    continue;
                                }
                                if (ProgramStatus == TestProgramStatus.Stopping)
                                {
                                    return;
                                }

                                //上限电接点瞬时接点行程的计算
                                GetWorkingSolutionDevice(CurrentSetPoint);
                                // Last pass: the lower contact on the up stroke, started from the
                                // lower switching point found on the down stroke plus the same
                                // offset as above.
                                currentStroke = _StrokeHelper.CalculateStrokeInfo(TestStroke.Asc, currentStroke);
                                do
                                {
                                    isNeedToContinueWorking = false;
                                    ResetAllSwitchStatus(isUpper);
                                    if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        PressureControllerStableState = PressureControllerControlState = false;
                                    }
                                    else if (!SetSlewrate(SlewRateMode.Middle))
                                        return;
                                    else
                                    {
                                        // The offset is added to the lower contact's down-stroke
                                        // reading. For example, a gauge that is not
                                        // direct-operated, with a 0 to 1.6 range, gives an offset
                                        // of 0.016, so a reading of 0.4 becomes a restart target
                                        // of 0.416 before rounding.
                                        if (uutInfo.InstrumentType == ElectricContactPressureGaugeType.DirectOperated)
                                            instiantaneousContactPressure += Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P) * uutInfo.Accuracy.FSPercent * 0.01;
                                        else
                                            instiantaneousContactPressure += Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P) * 0.01;

                                        targetPressure = new Pressure(DecimalDigitsRound.RoundDouble(instiantaneousContactPressure, PressureControllerDigitDecimals), CalibrationProfile.Range.Unit.Name);
                                        SetTargetPressure(targetPressure);
                                        System.Threading.Thread.Sleep(100);

                                        PressureControllerMeasureValue liveValue = ((WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData());
                                        liveValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(liveValue.CurrentPressure.P, liveValue.CurrentPressure.Unit, CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                                        RealControllerValue = liveValue;
                                        while (true)
                                        {
                                            if (ProgramStatus == TestProgramStatus.Pausing)
                                            {
                                                break;
                                            }
                                            if (SystemTestDevice.IsTestMode)
                                            {
                                                break;
                                            }
                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                            {
                                                return;
                                            }
                                            if (_SwitchHelper.IsRealControllerStable()
                                                || RealReferencePressure != null
                                                && Math.Abs((RealReferencePressure - targetPressure).P) < 0.1 * maxTolerance)
                                            {
                                                break;
                                            }
                                            System.Threading.Thread.Sleep(100);
                                        }
                                        if (ProgramStatus == TestProgramStatus.Pausing)
                                        {
                                            break;
                                        }
                                    }
                                    if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        if (!SetSlewrate(SlewRateMode.Low))
                                            return;
                                        //设定上升合格瞬时接点靠近之后的目标压力
                                        _StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke, RealReferencePressure.P, CalibrationProfile.Range);
                                        targetPressure = VacuumTargetPressureHandle(targetPressure);
                                        targetPressure = ZeroTargetPressureHandle(targetPressure);
                                        fromPressure = RealReferencePressure;

                                        if (WorkingPressureController != null && WorkingPressureController.CommInstance is IStepPressureController)
                                        {
                                            bool isPush = currentStroke.Sign >= 0;
                                            StartStepControl(isPush, false);
                                        }
                                        else
                                        {
                                            if (!SetTargetPressure(targetPressure))
                                                return;
                                        }
                                    }
                                    bool isAllSwitchActioned = false;
                                    ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool> isAllSwitchActionedAntiShake = new ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool>(IsAllSwitchActionedAntiShake, isAllSwitchActioned);
                                    bool isRealPressureWentThroughTarget = false;
                                    var isRealPressureWentThroughTargetArg = new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(_SwitchHelper.IsRealReferencePressureWentThroughTarget, isRealPressureWentThroughTarget);
                                    bool isTimeout = !WaitRealReferencePressureUntil(rst =>
                                    {
                                        // Row 2*pointIndex is checked with the Asc stroke, which
                                        // gives the lower contact's up-stroke action.
                                        isAllSwitchActionedAntiShake.Item2 = isAllSwitchActionedAntiShake.Item1(pressureController, checkShakeTimes, checkShakePeriod,
                                            pointIndex * 2, currentStroke.Stroke, false, false);
                                        if (!isAllSwitchActionedAntiShake.Item2)
                                        {
                                            return false;
                                        }
                                        bool retVal1 = isAllSwitchActionedAntiShake.Item2 || IsSwitchIterationCountOver(WorkingMultimeter, pointIndex * 2);
                                        return retVal1;
                                    }, timeout, timeInterval);
                                    if (isTimeout)
                                    {
                                        return;
                                    }
                                    if (isRealPressureWentThroughTargetArg.Item2)
                                    {
                                        //立即停止压力台常速档和慢速档动作,开关动作了
                                        PauseLowSpeedControl(pressureController);
                                        AskForModifyChangeRateRange(out isNeedToContinueWorking);
                                    }
                                    if (ProgramStatus == TestProgramStatus.Pausing)
                                    {
                                        break;
                                    }
                                } while (isNeedToContinueWorking);
                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    pointIndex--;
                                    continue;
                                }

                                if (WorkingPressureController != null && WorkingPressureController.CommInstance is IStepPressureController)
                                {
                                    StopStepControl();
                                }

                                // The lower contact's up-stroke reading overwrites
                                // instiantaneousContactPressure. Both readings are locals declared
                                // inside the point loop, so the next point starts again from NaN.
                                GetMaxActionOccuredVlaue(currentStroke, isThreeAdjustment, isUpper, out instiantaneousContactPressure);

                                for (int j = 0; j < UUTTestPanels.Count; j++)
                                {
                                    JJG52_2013_TestIemData testData = UUTTestPanels[j].UUTTestData as JJG52_2013_TestIemData;

                                    // Both rows get their finish date only after all four passes.
                                    // A stop or timeout earlier leaves them open.
                                    testData.ElectricContactPressureData[pointIndex * 2].FinishTestDate = DateTime.Now;
                                    testData.ElectricContactPressureData[pointIndex * 2 + 1].FinishTestDate = DateTime.Now;
                                }
                                // A pause that arrives after the finish dates are written still
                                // steps pointIndex back. The finished point then runs again, and
                                // its dates are reset at its start.
                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    pointIndex--;
                                    continue;
                                }

                            }

                        }
                        else
                        {
                            // Multipoint method: one data row per set point, found by one slow
                            // down-stroke pass and then one slow up-stroke pass.
                            isThreeAdjustment = false;
                            isUpper = false;
                            //多点测试法
                            for (int pointIndex = 0; pointIndex < eCalProfile.ElectricContactSetPointNumber; pointIndex++)
                            {
                                PointIndex = pointIndex;
                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    SetPauseStatus();
                                }
                                if (ProgramStatus == TestProgramStatus.Stopping)
                                {
                                    return;
                                }
                                ProgramStatus = TestProgramStatus.Calibrating;

                                if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    PressureControllerStableState = PressureControllerControlState = false;
                                }
                                else if (!SetSlewrate(SlewRateMode.Middle))
                                    return;
                                else
                                {
                                    // The start-at-zero sequence is the same as in
                                    // three-adjustment mode: zero, or the range end nearest zero,
                                    // with only the vacuum handler applied, followed by a wait
                                    // until the controller is stable or within 5% of span.
                                    Pressure defaultTargetPressure = ZERO_PRESSURE;
                                    if (!CalibrationProfile.Range.Contains(ZERO_PRESSURE))
                                    {
                                        double realValue = _StrokeHelper.GetTheNearestOne(ZERO_PRESSURE.P, new List<double> { CalibrationProfile.Range.Down.P, CalibrationProfile.Range.Up.P });
                                        defaultTargetPressure = new Pressure(realValue, CalibrationProfile.Range.Unit.Name);
                                    }
                                    defaultTargetPressure = VacuumTargetPressureHandle(defaultTargetPressure);
                                    bool isSetOk = SetTargetPressure(defaultTargetPressure);
                                    if (!isSetOk)
                                        return;
                                    System.Threading.Thread.Sleep(100);
                                    PressureControllerMeasureValue liveValue = ((WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData());
                                    liveValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(liveValue.CurrentPressure.P, liveValue.CurrentPressure.Unit, CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                                    RealControllerValue = liveValue;

                                    while (true)
                                    {
                                        if (SystemTestDevice.IsTestMode)
                                        {
                                            break;
                                        }
                                        if (ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }
                                        DispatcherSleeper.Sleep(0.1);
                                        if (_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureCloseToTarget(defaultTargetPressure, CalibrationProfile.Range.GetSpan() * 0.05))
                                        {
                                            (WorkingPressureController.CommInstance as IPressureController).SetMeasureMode();
                                            break;
                                        }
                                    }
                                }
                                //提示用户设定气压测试点，如果需要的话
                                if (eCalProfile.NeedToPromptInfoOfSetPoint)
                                {
                                    DispatcherInvoke(() => PromptWhenRealValueIsOk());
                                }
                                //把之前的实测数据重置
                                for (int j = 0; j < UUTTestPanels.Count; j++)
                                {
                                    JJG52_2013_TestIemData testData = UUTTestPanels[j].UUTTestData as JJG52_2013_TestIemData;
                                    // Each set point owns one row here, at pointIndex itself. For
                                    // example, point 1 uses row 1, where three-adjustment mode
                                    // would use rows 2 and 3.
                                    testData.ElectricContactPressureData[pointIndex].StartTestDate = DateTime.Now;
                                    testData.ElectricContactPressureData[pointIndex].FinishTestDate = null;
                                }

                                Pressure pressure = RealReferencePressure;
                                // Only the lower set point decides the stroke direction here.
                                // There is no upper set point in this method.
                                var currentStroke = _StrokeHelper.CalculateStrokeInfo(TestStroke.Desc, pressure.P, eCalProfile.ElectricContactSetPoints[pointIndex].SetPoint);
                                // As in three-adjustment mode, a pause at this check is served in
                                // place, while from the row selection onward a pause repeats the
                                // point.
                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    SetPauseStatus();
                                }
                                if (ProgramStatus == TestProgramStatus.Stopping)
                                {
                                    return;
                                }
                                // This method reads only the lower set-point list;
                                // ElectricContactUpperLimitSetPoints is not read anywhere in the
                                // multipoint branch.
                                CurrentSetPoint = eCalProfile.ElectricContactSetPoints[pointIndex];
                                testPointCount = 0;
                                foreach (ElectricContactPressureGaugeTestPanelViewModel electricContactPressureGaugeTestPanelViewModel in UUTTestPanels)
                                {
                                    electricContactPressureGaugeTestPanelViewModel.IsConfirmUUTValue = false;
                                }

                                for (int j = 0; j < UUTTestPanels.Count; j++)
                                {
                                    JJG52_2013_TestIemData testData = UUTTestPanels[j].UUTTestData as JJG52_2013_TestIemData;
                                    testData.SelectedElectricContactData = testData.ElectricContactPressureData[pointIndex];
                                }
                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    pointIndex--;
                                    continue;
                                }

                                // GetWorkingSolutionDevice is called once per point here, and not
                                // again before the up-stroke pass.
                                GetWorkingSolutionDevice(CurrentSetPoint);
                                Pressure fromPressure = Pressure.Empty;
                                Pressure targetPressure = Pressure.Empty;
                                // actualValue starts as NaN and carries the down-stroke reading
                                // into the up-stroke restart target.
                                double actualValue = double.NaN;

                                bool isNeedToContinueWorking = false;
                                currentStroke = _StrokeHelper.CalculateStrokeInfo(TestStroke.Desc, currentStroke);

                                do
                                {

                                    isNeedToContinueWorking = false;
                                    ResetAllSwitchStatus(isUpper);
                                    if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        PressureControllerStableState = PressureControllerControlState = false;
                                    }
                                    else if (!SetSlewrate(SlewRateMode.Middle))
                                        return;
                                    else
                                    {
                                        // The fast approach aims within 2*maxTolerance of the
                                        // point's only set point, the same window as in
                                        // three-adjustment mode.
                                        _StrokeHelper.TryGetSlewRateLowNearPressure(out targetPressure, currentStroke, CurrentSetPoint.SetPoint, maxTolerance * 2, CalibrationProfile.Range);
                                        targetPressure = VacuumTargetPressureHandle(targetPressure);
                                        targetPressure = ZeroTargetPressureHandle(targetPressure);
                                        SetTargetPressure(targetPressure);
                                        System.Threading.Thread.Sleep(100);
                                        PressureControllerMeasureValue liveValue = ((WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData());
                                        liveValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(liveValue.CurrentPressure.P, liveValue.CurrentPressure.Unit, CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                                        RealControllerValue = liveValue;
                                        // Unlike the three-adjustment approach, this wait does not
                                        // look at the switches. It ends only on stable, close to
                                        // target, pause, test mode or stop.
                                        while (true)
                                        {
                                            if (ProgramStatus == TestProgramStatus.Pausing)
                                            {
                                                break;
                                            }
                                            if (SystemTestDevice.IsTestMode)
                                            {
                                                break;
                                            }
                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                            {
                                                return;
                                            }
                                            if (_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, 0.1 * maxTolerance))
                                            {
                                                break;
                                            }
                                            System.Threading.Thread.Sleep(100);
                                        }
                                        if (ProgramStatus == TestProgramStatus.Pausing)
                                        {
                                            break;
                                        }
                                    }

                                    // Switch states are cleared again after the fast approach, so
                                    // an action seen during the approach is not counted in the
                                    // slow sweep.
                                    ResetAllSwitchStatus(isUpper);
                                    if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        if (!SetSlewrate(SlewRateMode.Low))
                                            return;
                                        //设定上升合格滞环接点靠近之后的目标压力
                                        Pressure upperTargetPressure = PressureRangeUpperTargetPressureHandle();
                                        // The down sweep aims at the same list as the upper
                                        // contact's down pass in three-adjustment mode, the range
                                        // ends plus the handled upper value, starting from the
                                        // live reference pressure.
                                        var pointList1 = new List<double> { CalibrationProfile.Range.Down.P, CalibrationProfile.Range.Up.P, upperTargetPressure.P };
                                        _StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke, RealReferencePressure.P, pointList1, CalibrationProfile.Range.Unit.Name);
                                        targetPressure = VacuumTargetPressureHandle(targetPressure);
                                        targetPressure = ZeroTargetPressureHandle(targetPressure);
                                        fromPressure = RealReferencePressure;

                                        if (WorkingPressureController != null && WorkingPressureController.CommInstance is IStepPressureController)
                                        {
                                            bool isPush = currentStroke.Sign >= 0;
                                            // As the first slow sweep of the point, the step
                                            // controller gets true as the second argument here.
                                            StartStepControl(isPush, true);
                                        }
                                        else
                                        {
                                            SetTargetPressure(targetPressure);
                                        }
                                    }
                                    bool isAllSwitchActioned = false;
                                    ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool> isAllSwitchActionedAntiShake = new ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool>(IsAllSwitchActionedAntiShake, isAllSwitchActioned);
                                    bool isRealPressureWentThroughTarget = false;
                                    var isRealPressureWentThroughTargetArg = new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(_SwitchHelper.IsRealReferencePressureWentThroughTarget, isRealPressureWentThroughTarget);
                                    bool isTimeout = !WaitRealReferencePressureUntil(rst =>
                                    {
                                        // The trailing true arguments mark multipoint mode. Row
                                        // pointIndex is checked rather than 2*pointIndex.
                                        isAllSwitchActionedAntiShake.Item2 = isAllSwitchActionedAntiShake.Item1(pressureController, checkShakeTimes, checkShakePeriod,
                                            pointIndex, currentStroke.Stroke, true, true);
                                        if (!isAllSwitchActionedAntiShake.Item2)
                                        {
                                            return false;
                                        }
                                        bool retVal1 = isAllSwitchActionedAntiShake.Item2 || IsSwitchIterationCountOver(WorkingMultimeter, pointIndex);
                                        return retVal1;
                                    }, timeout, timeInterval);
                                    if (isTimeout)
                                    {
                                        return;
                                    }
                                    if (isRealPressureWentThroughTargetArg.Item2)
                                    {
                                        //立即停止压力台常速档和慢速档动作,开关动作了
                                        PauseLowSpeedControl(pressureController);
                                        AskForModifyChangeRateRange(out isNeedToContinueWorking);
                                    }
                                    if (ProgramStatus == TestProgramStatus.Pausing)
                                    {
                                        break;
                                    }
                                } while (isNeedToContinueWorking);
                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    pointIndex--;
                                    continue;
                                }

                                if (WorkingPressureController != null && WorkingPressureController.CommInstance is IStepPressureController)
                                {
                                    StopStepControl();
                                }

                                // The down-stroke switching value becomes the base of the
                                // up-stroke restart target.
                                GetMaxActionOccuredVlaue(currentStroke, isThreeAdjustment, isUpper, out actualValue);

                                // The direction turns to Asc for the second and last pass of this
                                // point.
                                currentStroke = _StrokeHelper.CalculateStrokeInfo(TestStroke.Asc, currentStroke);

                                do
                                {
                                    isNeedToContinueWorking = false;
                                    ResetAllSwitchStatus(isUpper);
                                    if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        PressureControllerStableState = PressureControllerControlState = false;
                                    }
                                    else if (!SetSlewrate(SlewRateMode.Middle))
                                        return;
                                    else
                                    {
                                        // The same offset as in three-adjustment mode is used, FS%
                                        // of span or 1% of span, again from the first panel's
                                        // gauge info.
                                        if (uutInfo.InstrumentType == ElectricContactPressureGaugeType.DirectOperated)
                                            actualValue += Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P) * uutInfo.Accuracy.FSPercent * 0.01;
                                        else
                                            actualValue += Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P) * 0.01;

                                        // The restart target is the down-stroke reading plus the
                                        // offset, rounded to the controller's decimals. For
                                        // example, a direct-operated 0 to 10 gauge at 1.6% with a
                                        // reading of 4.0 gives 4.16 before rounding.
                                        targetPressure = new Pressure(DecimalDigitsRound.RoundDouble(actualValue, PressureControllerDigitDecimals), CalibrationProfile.Range.Unit.Name);
                                        SetTargetPressure(targetPressure);
                                        System.Threading.Thread.Sleep(100);


                                        PressureControllerMeasureValue liveValue = ((WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData());
                                        liveValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(liveValue.CurrentPressure.P, liveValue.CurrentPressure.Unit, CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                                        RealControllerValue = liveValue;
                                        while (true)
                                        {
                                            if (ProgramStatus == TestProgramStatus.Pausing)
                                            {
                                                break;
                                            }
                                            if (SystemTestDevice.IsTestMode)
                                            {
                                                break;
                                            }
                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                            {
                                                return;
                                            }
                                            if (_SwitchHelper.IsRealControllerStable()
                                                || RealReferencePressure != null
                                                && Math.Abs((RealReferencePressure - targetPressure).P) < 0.1 * maxTolerance)
                                            {
                                                break;
                                            }
                                            System.Threading.Thread.Sleep(100);
                                        }
                                        if (ProgramStatus == TestProgramStatus.Pausing)
                                        {
                                            break;
                                        }
                                    }
                                    ResetAllSwitchStatus(isUpper);
                                    if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        if (!SetSlewrate(SlewRateMode.Low))
                                            return;
                                        //设定上升合格滞环接点靠近之后的目标压力
                                        _StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke, RealReferencePressure.P, CalibrationProfile.Range);
                                        targetPressure = VacuumTargetPressureHandle(targetPressure);
                                        targetPressure = ZeroTargetPressureHandle(targetPressure);
                                        fromPressure = RealReferencePressure;

                                        if (WorkingPressureController != null && WorkingPressureController.CommInstance is IStepPressureController)
                                        {
                                            bool isPush = currentStroke.Sign >= 0;
                                            StartStepControl(isPush, false);
                                        }
                                        else
                                        {
                                            if (!SetTargetPressure(targetPressure))
                                                return;
                                        }
                                    }
                                    bool isAllSwitchActioned = false;
                                    ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool> isAllSwitchActionedAntiShake = new ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool>(IsAllSwitchActionedAntiShake, isAllSwitchActioned);
                                    bool isRealPressureWentThroughTarget = false;
                                    var isRealPressureWentThroughTargetArg = new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(_SwitchHelper.IsRealReferencePressureWentThroughTarget, isRealPressureWentThroughTarget);
                                    bool isTimeout = !WaitRealReferencePressureUntil(rst =>
                                    {
                                        // The same row and the same true flags are used as in the
                                        // down pass, now with the Asc stroke.
                                        isAllSwitchActionedAntiShake.Item2 = isAllSwitchActionedAntiShake.Item1(pressureController, checkShakeTimes, checkShakePeriod,
                                            pointIndex, currentStroke.Stroke, true, true);
                                        if (!isAllSwitchActionedAntiShake.Item2)
                                        {
                                            return false;
                                        }
                                        bool retVal1 = isAllSwitchActionedAntiShake.Item2 || IsSwitchIterationCountOver(WorkingMultimeter, pointIndex);
                                        return retVal1;
                                    }, timeout, timeInterval);
                                    if (isTimeout)
                                    {
                                        return;
                                    }
                                    if (isRealPressureWentThroughTargetArg.Item2)
                                    {
                                        //立即停止压力台常速档和慢速档动作,开关动作了
                                        PauseLowSpeedControl(pressureController);
                                        AskForModifyChangeRateRange(out isNeedToContinueWorking);
                                    }
                                    if (ProgramStatus == TestProgramStatus.Pausing)
                                    {
                                        break;
                                    }
                                } while (isNeedToContinueWorking);
                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    pointIndex--;
                                    continue;
                                }

                                if (WorkingPressureController != null && WorkingPressureController.CommInstance is IStepPressureController)
                                {
                                    StopStepControl();
                                }


                                // The up-stroke reading overwrites actualValue. The per-row
                                // results are written by GetMaxActionOccuredVlaue.
                                GetMaxActionOccuredVlaue(currentStroke, isThreeAdjustment, isUpper, out actualValue);

                                for (int j = 0; j < UUTTestPanels.Count; j++)
                                {
                                    JJG52_2013_TestIemData testData = UUTTestPanels[j].UUTTestData as JJG52_2013_TestIemData;

                                    // Only this point's single row gets a finish date here; the
                                    // panel's overall finish date is set after all points.
                                    testData.ElectricContactPressureData[pointIndex].FinishTestDate = DateTime.Now;
                                }
                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    pointIndex--;
                                    continue;
                                }
                            }
                        }

                        // Only the manual path turns collection off here. The auto path clears it
                        // for each panel inside its own loop.
                        if (EnabledPressureMultiplexSwitch)
                        {
                            // Collection is turned off on every panel only after every point is
                            // done, after being turned on before the first point on this manual
                            // multiplex path.
                            for (int i = 0; i < UUTTestPanels.Count; i++)
                            {
                                ElectricContactPressureGaugeTestPanelViewModel electricContactPressureGaugeTestPanelViewModel =
                                    UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel;
                                electricContactPressureGaugeTestPanelViewModel.IsCollectingData = false;
                            }
                        }
                    }
                    // This flag is cleared only when the contact item runs to its end. A return
                    // inside it leaves the flag set.
                    IsElectricContactPointTestItem = false;
                }

                foreach (UUTTestPanelViewModelBase tp in UUTTestPanels)
                {
                    JJG52_2013_TestIemData testData = tp.UUTTestData as JJG52_2013_TestIemData;
                    // Every panel gets a finish date, passing and failing alike, overwriting the
                    // earlier failure time set after the pressure item.
                    testData.FinishTestDate = DateTime.Now;
                }

                // Finished is set only here. Every return above leaves the status as it was at
                // that moment, for example Stopping or Calibrating.
                ProgramStatus = TestProgramStatus.Finished;
            }
            catch (UserException)
            {

            }
            catch (Exception ex)
            {
                // Exceptions raised after the program has finished or is stopping are not logged.
                // A UserException is swallowed and leaves the status as it was.
                if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                {
                    // The exception goes to the shared Cal2Logger instance, and the run is left in
                    // whatever status it had when the exception was thrown.
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            finally
            {
                // Always stop the step controller thread, whatever the outcome, so a push or pull
                // never keeps running after the method leaves.
                StopStepControllerThread();
            }

        }

    }
}
