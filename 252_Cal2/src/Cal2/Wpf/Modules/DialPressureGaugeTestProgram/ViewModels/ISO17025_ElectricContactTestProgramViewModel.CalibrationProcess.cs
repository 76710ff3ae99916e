/*
 * Runs a full calibration of electric-contact pressure gauges on every test panel. It has two
 * items: a pressure-indication item that walks the profile's points once per cycle, and a contact
 * item that drives the pressure through each contact setting and records where the switches act.
 * If either item is disabled in the profile, its settings and results are first copied from each
 * panel's stored calibration record. Progress lives in shared view-model state (ProgramStatus,
 * CycleIndex, PointIndex, CurrentSetPoint and each panel's SelectedElectricContactData), which the
 * helper methods read while readings arrive. Every contact stroke keeps one order: reset the
 * switch flags, pre-position at Low slew rate, sweep at Middle slew rate, wait for the anti-shake
 * check, stop step control, then record the switching value. ProgramStatus is polled between
 * steps, so a pause repeats the current contact point and a stop returns at once.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel.Composition;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.UserPlugin;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.SetPointData;
using MeasureValue = Cal2.MetrologyBase.MeasureValue;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    public partial class ISO17025_ElectricContactTestProgramViewModel : Cal2.Wpf.Modules.TestProgramBase.ViewModels.PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// 执行压力示值校准过程
        /// </summary>
        public override void CalibrationProcess()
        {
            try
            {
                // Status is set to Calibrating before anything else. Every pause and stop check in
                // this method reads ProgramStatus again, so the value can change while the run is
                // in progress, and the loops react only at their next check.
                this.ProgramStatus = Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Calibrating;

                //初始化测试数据
                for (int i = 0; i < this.UUTTestPanels.Count; i++)
                {
                    // Each panel must hold ISO17025_DialPressureGauge_TestData. The as-cast gives
                    // null for any other type, and the assignment below then throws
                    // NullReferenceException. The general catch at the end logs that exception
                    // unless the run is already stopping, stopped or finished.
                    ISO17025_DialPressureGauge_TestData testData = this.UUTTestPanels[i].UUTTestData as ISO17025_DialPressureGauge_TestData;
                    // The start time is stamped once per run for every panel. FinishTestDate is
                    // cleared so that only the two later stamps in this method set it: one for
                    // panels that fail the calculation check and one at the normal end of the run.
                    testData.StartTestDate = System.DateTime.Now;
                    testData.FinishTestDate = null;

                    testData.PressureDataFinalResult.All(x => x.IsPass != false);
                    testData.ElectricContactPressureData.All(x => x.IsPass != false);
                }
                // Both casts use as, so a profile or UUT info of another type gives null, and the
                // first member access on it throws. The profile object is shared by all panels, so
                // every panel sees the changes made to it below.
                ElectricContactPressureGaugeCalibrationProfile eCalProfile = this.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile;
                // Only the first panel's gauge info is read. Its instrument type, range and
                // accuracy later size the pre-position offset in both contact modes. Panels
                // holding different gauges therefore still share that one offset.
                ElectricContactPressureGaugeInfo pgInfo = this.UUTTestPanels[0].UUTInfo as ElectricContactPressureGaugeInfo;
                // When one test item is disabled, its profile settings and results are taken from
                // an earlier record instead of being measured.
                if (!eCalProfile.EnablePressureTestItem || !eCalProfile.EnableElectricContactPointTestItem)
                {
                    // Each panel is handled on its own. The shared profile can be patched several
                    // times in this loop, and InitializeTestData runs once per panel that has
                    // usable history.
                    for (int ui = 0; ui < this.UUTTestPanels.Count; ui++)
                    {
                        // Panels without a calibration record are skipped entirely. Their test
                        // data is neither reinitialised nor filled with history, so it keeps
                        // whatever it already held.
                        if (this.UUTTestPanels[ui].CalRecord == null) continue;
                        // The local is reassigned below when the record is rebuilt. The rebuilt
                        // record serves only this pass for this panel and is never written back to
                        // the panel's CalRecord.
                        CalibrationRecord calRecord = this.UUTTestPanels[ui].CalRecord;
                        if (calRecord.AsFoundData == null && calRecord.AsLeftData == null)
                        {
                            // A record with no data of either kind and no SourceCalData cannot be
                            // rebuilt, so its panel is skipped.
                            if (calRecord.SourceCalData == null) continue;
                            // A record holding neither as-found nor as-left data is rebuilt from
                            // its SourceCalData. The panel is skipped when that still yields no
                            // data.
                            calRecord = CalibrationDataDAO.CreateCalibrationRecord(calRecord.SourceCalData);
                            if (calRecord.AsFoundData == null && calRecord.AsLeftData == null) continue;
                        }
                        Cal2.DomainModel.Calibration.TestData.TestDataType currentTestDataType = Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound;
                        // Outside calibration mode the type stays AsFound. Inside calibration
                        // mode, the save options pick AsFound, AsLeft or both. If neither option
                        // is set, the type also stays AsFound.
                        if (this.IsCalibrationMode)
                        {
                            if (this.UUTTestPanels[ui].IsAsFoundSaveOption && !this.UUTTestPanels[ui].IsAsLeftSaveOption) currentTestDataType = Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound;
                            else if (!this.UUTTestPanels[ui].IsAsFoundSaveOption && this.UUTTestPanels[ui].IsAsLeftSaveOption) currentTestDataType = Cal2.DomainModel.Calibration.TestData.TestDataType.AsLeft;
                            else if (this.UUTTestPanels[ui].IsAsFoundSaveOption && this.UUTTestPanels[ui].IsAsLeftSaveOption) currentTestDataType = Cal2.DomainModel.Calibration.TestData.TestDataType.AsFoundAndAsLeft;
                        }

                        // This stays null when the chosen side of the record has no data. For
                        // example, outside calibration mode a record with only as-left data leaves
                        // sourceTestData null, and the panel is skipped below.
                        Cal2.DomainModel.Calibration.TestData.TestDataBase sourceTestData = null;
                        if (currentTestDataType == Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound)
                        {
                            // AsFound falls back to as-left data only in calibration mode. AsLeft
                            // and the combined case prefer as-left data and fall back to as-found
                            // data.
                            if (calRecord.AsFoundData != null) sourceTestData = calRecord.AsFoundData;
                            else if (this.IsCalibrationMode && calRecord.AsLeftData != null) sourceTestData = calRecord.AsLeftData;
                        }
                        else if (currentTestDataType == Cal2.DomainModel.Calibration.TestData.TestDataType.AsLeft)
                        {
                            // This branch is reached only in calibration mode, because the data
                            // type is moved away from AsFound only there. A record with only
                            // as-found data is still used.
                            if (calRecord.AsLeftData != null) sourceTestData = calRecord.AsLeftData;
                            else if (calRecord.AsFoundData != null) sourceTestData = calRecord.AsFoundData;
                        }
                        else if (currentTestDataType == Cal2.DomainModel.Calibration.TestData.TestDataType.AsFoundAndAsLeft)
                        {
                            if (calRecord.AsLeftData != null) sourceTestData = calRecord.AsLeftData;
                            else if (calRecord.AsFoundData != null) sourceTestData = calRecord.AsFoundData;
                        }

                        // A panel with no usable source contributes nothing. The shared profile is
                        // not patched from it, and InitializeTestData is not called for it.
                        if (sourceTestData == null) continue;

                        // The settings are read from a clone of the stored record's profile, cast
                        // to the electric-contact profile type. A stored profile of another type
                        // leaves sourceProfile null, and the first assignment below then throws.
                        var sourceProfile = sourceTestData.Profile.Clone() as ElectricContactPressureGaugeCalibrationProfile;
                        // The copied settings are written into the shared profile. With several
                        // panels, the last panel that has source data decides them.
                        if (!eCalProfile.EnablePressureTestItem)
                        {
                            // The cycle count, both setpoint counts and both point lists are
                            // copied as one set. The profile then describes the same points as the
                            // pressure data that is copied into the panel further down.
                            eCalProfile.Cycles = sourceProfile.Cycles;
                            eCalProfile.SetPointNumber = sourceProfile.SetPointNumber;
                            eCalProfile.NegativeSetPointNumber = sourceProfile.NegativeSetPointNumber;
                            eCalProfile.Points = sourceProfile.Points;
                            eCalProfile.TestProgramPoints = sourceProfile.TestProgramPoints;
                        }

                        if (!eCalProfile.EnableElectricContactPointTestItem)
                        {
                            // The lower setpoints, the upper-limit setpoints and their count are
                            // copied together. Both contact modes read these lists with the same
                            // pointIndex up to ElectricContactSetPointNumber, so they must stay in
                            // step.
                            eCalProfile.ElectricContactSetPointNumber = sourceProfile.ElectricContactSetPointNumber;
                            eCalProfile.ElectricContactSetPoints = sourceProfile.ElectricContactSetPoints;
                            eCalProfile.ElectricContactUpperLimitSetPoints = sourceProfile.ElectricContactUpperLimitSetPoints;
                        }

                        // Test data is rebuilt only after the profile has been patched, so the new
                        // data follows the copied points and contact setpoints.
                        this.UUTTestPanels[ui].InitializeTestData();

                        // This is read after InitializeTestData, so the history below is written
                        // into this panel's freshly initialised data.
                        ISO17025_DialPressureGauge_TestData testData = this.UUTTestPanels[ui].UUTTestData as ISO17025_DialPressureGauge_TestData;
                        if (!eCalProfile.EnablePressureTestItem)
                        {
                            // This stays null unless the source is one of the two known test-data
                            // types. Any other type leaves the initialised pressure data
                            // untouched.
                            ObservableCollection<RoundTripDialPressureGaugeSetPointData> pressureData = null;
                            // Older electric-contact records are converted to the symmetric
                            // round-trip layout. ISO17025 records are reused as they are.
                            if (sourceTestData is Cal2.DomainModel.Calibration.TestData.ElectricContactPressureGauge_TestData)
                                pressureData = (sourceTestData as Cal2.DomainModel.Calibration.TestData.ElectricContactPressureGauge_TestData).ConvertToSymmetricPressureData(testData);
                            else if (sourceTestData is ISO17025_DialPressureGauge_TestData)
                            {
                                // The collection is assigned by reference. After the assignment
                                // below, the panel's test data and the stored record share the
                                // same collection object.
                                pressureData = (sourceTestData as ISO17025_DialPressureGauge_TestData).PressureData;
                            }

                            // An empty converted list leaves the freshly initialised pressure data
                            // in place.
                            if (pressureData != null && pressureData.Count > 0)
                            {
                                testData.PressureData = pressureData;
                                // The grouped list is rebuilt from the newly assigned data and
                                // keyed on CycleIndex, so a grouped view shows the copied cycles
                                // rather than the initialised ones.
                                testData.GroupedTestDataList = Cal2.DomainModel.Calibration.TestData.TestDataBase.CreateGroupedTestDataList(testData.PressureData, "CycleIndex");
                            }
                        }

                        if (!eCalProfile.EnableElectricContactPointTestItem)
                        {
                            // As with the pressure data, this stays null for any source type other
                            // than the two handled below, and the initialised contact data is then
                            // kept.
                            ObservableCollection<ElectricContactPressureGaugeSetPointData> electricContactPressureData = null;
                            if (sourceTestData is Cal2.DomainModel.Calibration.TestData.ElectricContactPressureGauge_TestData)
                            {
                                // Older electric-contact records supply their contact results from
                                // SourceElectricContactData directly. No conversion is applied
                                // here, unlike the pressure data.
                                electricContactPressureData = (sourceTestData as Cal2.DomainModel.Calibration.TestData.ElectricContactPressureGauge_TestData).SourceElectricContactData;
                            }
                            else if (sourceTestData is ISO17025_DialPressureGauge_TestData)
                            {
                                electricContactPressureData = (sourceTestData as ISO17025_DialPressureGauge_TestData).ElectricContactPressureData;
                            }

                            // Unlike the pressure case, there is no count check. An empty but
                            // non-null list from the source still replaces the initialised contact
                            // data.
                            if (electricContactPressureData != null)
                            {
                                // The list is assigned by reference, so the panel and the source
                                // record share it, as with the pressure data.
                                testData.ElectricContactPressureData = electricContactPressureData;
                            }
                        }
                    }
                }
                // The pressure-indication item runs only when it is enabled. When it is disabled,
                // the data copied from history stands, and control goes straight to the
                // calculation check below.
                if (eCalProfile.EnablePressureTestItem)
                {
                    // The view switches to the pressure item. SelectedTestItemIndex 0 marks it and
                    // the setpoint control toolbar is shown; the contact item later sets index 1
                    // and hides the toolbar.
                    this.IsPressureTestItem = true;
                    this.IsShowSetPointControlToolbar = true;
                    this.SelectedTestItemIndex = 0;
                    // CycleCount and PointCount come from the profile. With Cycles = 2 and six
                    // points, the loop below runs two cycles, and each one calibrates point
                    // indices 0 to 5.
                    this.CycleCount = eCalProfile.Cycles;
                    this.PointCount = eCalProfile.Points.Count;

                    for (int c = 0; c < this.CycleCount; c++)
                    {
                        // Pause and stop are checked both before and after each cycle. A stop
                        // returns at once, and the finally block still stops the step controller
                        // thread.
                        if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                        {
                            // The stop check runs right after SetPauseStatus returns. If the
                            // status is Stopping by then, the run ends before this cycle starts.
                            this.SetPauseStatus();
                        }
                        if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping)
                        {
                            return;
                        }

                        // CycleIndex is one-based, so the pass with c = 0 reports cycle 1.
                        // PointIndex goes back to -1 at the start of each cycle, so no point is
                        // marked current before the points run.
                        this.CycleIndex = c + 1;
                        this.PointIndex = -1;

                        #region 单向
                        //完成 CurrentCyclePressurePoints 中，从指定表压到目标表压的校准
                        if (eCalProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
                        {
                            // One-way division calibrates every point in a single pass from index
                            // 0 to the last index, for example 0 to 7 with eight points.
                            this.CalibratePointsForCurrentCycle(0, eCalProfile.Points.Count - 1);//实际校准
                        }
                        #endregion

                        #region 双向
                        else
                        {
                            // A compound range with ascending points and more than one negative
                            // point is run in two passes. The first pass goes from index
                            // NegativeSetPointNumber-2 down to 0 in reverse; the second goes from
                            // NegativeSetPointNumber-1 up to the last point. For example, with 3
                            // negative points out of 8, the passes are 1→0 and then 2→7.
                            if (eCalProfile.Range.RangeType == PressureRangeType.Compound && eCalProfile.isPointsInAscOrder() && eCalProfile.NegativeSetPointNumber > 1)
                            {
                                this.CalibratePointsForCurrentCycle(eCalProfile.NegativeSetPointNumber - 2, 0, true);
                                this.CalibratePointsForCurrentCycle(eCalProfile.NegativeSetPointNumber - 1, eCalProfile.Points.Count - 1);//实际校准
                            }
                            else
                            {
                                // Every other two-way case runs the full list in one pass, like
                                // one-way. These cases are a range that is not compound, points
                                // not in ascending order, or a compound range with zero or one
                                // negative point.
                                this.CalibratePointsForCurrentCycle(0, eCalProfile.Points.Count - 1);//实际校准
                            }
                        }
                        #endregion
                        if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                        {
                            this.SetPauseStatus();
                        }
                        if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping)
                        {
                            return;
                        }
                    }

                    // After all cycles, the pressure item flag, the data input panel and every
                    // panel's confirm flag are cleared, and the current data state is saved. A
                    // stop returns before this point, so a stopped run does not save here.
                    this.IsPressureTestItem = false;
                    this.IsOpenDataInputPanel = false;
                    this.UUTTestPanels.ForEach(x => x.IsConfirmUUTValue = false);
                    this.SaveCurrentTestDataStatus();
                }

                #region [计算示差值]

                // Every panel whose calculation failed gets its finish time here, before the
                // contact test runs.
                ObservableCollection<UUTTestPanelViewModelBase> UnPassUUTTestPanels = new ObservableCollection<UUTTestPanelViewModelBase>();
                // Only panels whose calculation check reports false are collected. Their overall
                // finish time is stamped now and is stamped again at the normal end of the method.
                foreach (UUTTestPanelViewModelBase testPanel in this.UUTTestPanels)
                {
                    if (testPanel.UUTTestData.GetIsDataCalcPass() == false)
                    {
                        ISO17025_DialPressureGauge_TestData testData = testPanel.UUTTestData as ISO17025_DialPressureGauge_TestData;
                        testData.FinishTestDate = System.DateTime.Now;
                        UnPassUUTTestPanels.Add(testPanel);
                    }
                }
                // Nothing is shown when every panel passed. Either way, execution goes on to the
                // contact item afterwards, and no panel is removed from the later steps.
                if (UnPassUUTTestPanels.Count > 0)
                {
                    // The message shown depends on whether only some panels failed or all of them
                    // did.
                    if (UnPassUUTTestPanels.Count != this.UUTTestPanels.Count)
                    {
                        // Some panels failed but not all, so one information dialog with a single
                        // OK button is opened through DispatcherInvoke. The run continues once the
                        // call returns.
                        this.DispatcherInvoke(new Action(() =>
                        {
                            bool userChoice = base.DispatcherPopupTaskDialog.Popup("[目前设定值校准模式为【以设定值为基础】、【向上】、【组及单独动作误差算式: (设定值 - 参考值)/参考值 x 100】，在满刻度时可能产生误差或未能继续校准，我们建议将“偏离距离算法”设定为\"从高压方向完成设定值的校准\"。]", "提醒", base.TestProgramName, TaskDialogCustomButtons.Ok, TaskDialogCommonIcon.Information);
                        }));
                    }
                    else
                    {
                        // Every panel failed, so a different information dialog with a single OK
                        // button is shown. The contact item still runs afterwards.
                        this.DispatcherInvoke(new Action(() =>
                        {
                            bool userChoice = base.DispatcherPopupTaskDialog.Popup("[目前设定值校准模式为【以设定值为基础】、【向上】、【组及单独动作误差算式: (设定值 - 参考值)/量程 x 100】，我们仅测试到您目前误差算式的线性范围内，超过量程范围恕不受理。]", "提醒", base.TestProgramName, TaskDialogCustomButtons.Ok, TaskDialogCommonIcon.Information);
                        }));
                    }
                }


                #endregion

                #region 预先初始化需要用到的数值
                // Without a controller this stays null. It is passed to the anti-shake check and
                // to PauseLowSpeedControl.
                IPressureController pressureController = this.WorkingPressureController?.CommInstance as IPressureController;
                // A switch counts as having acted only after at least 5 checks at least 500 ms
                // apart. That means a decision takes at least about 2 s of readings.
                int checkShakeTimes = 5;//判断开关是否发生动作时，至少要检测5次
                TimeSpan checkShakePeriod = TimeSpan.FromMilliseconds(500);//且每次检测的间隔不小于500ms
                // This is the timeout for each switching wait. A timeout aborts the run through
                // the "if (!...) return" checks.
                TimeSpan waitTimeUsingTestMode = TimeSpan.FromMinutes(5);
                // The wait helper receives this 10 ms step together with the five-minute limit
                // each time it waits for a switching condition below.
                TimeSpan stepInterval = TimeSpan.FromMilliseconds(10);
                #endregion

                // The contact item runs only when it is enabled. When it is disabled, the copied
                // contact results are kept and only the overall finish times are stamped below.
                if (eCalProfile.EnableElectricContactPointTestItem)
                {

                    //开启控制器的阶梯模式
                    if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance is IStepPressureController)
                    {
                        // The step controller thread is started only for controllers that support
                        // step mode. The finally block stops it on every exit path.
                        this.StartStepControllerThread(this.WorkingPressureController.CommInstance as IStepPressureController);
                    }

                    // The view switches to the contact item: index 1 is selected, the setpoint
                    // toolbar is hidden, and the cycle number is fixed at 1 because contact points
                    // run once rather than once per cycle.
                    this.IsElectricContactPointTestItem = true;
                    this.IsShowSetPointControlToolbar = false;
                    this.SelectedTestItemIndex = 1;
                    this.CycleIndex = 1;

                    #region 在计算范围方法之前，先初始化测试值
                    {
                        // Old contact results are cleared before the margin is calculated, so no
                        // stale switching values remain.
                        for (int ui = 0; ui < this.UUTTestPanels.Count; ui++)
                        {
                            // Each panel's confirm flag is cleared together with its contact
                            // entries, so no confirmation from the pressure item carries over.
                            this.UUTTestPanels[ui].IsConfirmUUTValue = false;
                            // The cast assumes the ISO17025 test data type.
                            // ElectricContactPressureData must already be filled, either by
                            // initialisation or by the history copy, because it is cleared entry
                            // by entry here.
                            ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData> curElectricContactPressureData = (this.UUTTestPanels[ui].UUTTestData as ISO17025_DialPressureGauge_TestData).ElectricContactPressureData;
                            for (int pp = 0; pp < curElectricContactPressureData.Count; pp++)
                            {
                                curElectricContactPressureData[pp].ClearTestData();
                            }
                        }
                    }
                    #endregion

                    #region 计算范围
                    // The margin is the largest tolerance over every contact setpoint of every
                    // panel. It stays 0 when there are no setpoints. Later steps use twice this
                    // margin as the slow-approach offset and one tenth of it as the closeness
                    // test.
                    double electricContactDetectAreaMargin = 0.0d;
                    {
                        // Every entry of every panel is scanned, and a tolerance replaces the
                        // margin only when it is larger. The final margin therefore does not
                        // depend on the panel order.
                        for (int ui = 0; ui < this.UUTTestPanels.Count; ui++)
                        {
                            ElectricContactPressureGaugeInfo uutInfo = this.UUTTestPanels[ui].UUTInfo as ElectricContactPressureGaugeInfo;
                            ObservableCollection<ElectricContactPressureGaugeSetPointData> curRoundTripData = (this.UUTTestPanels[ui].UUTTestData as ISO17025_DialPressureGauge_TestData).ElectricContactPressureData;
                            for (int pp = 0; pp <curRoundTripData.Count; pp++)
                            {
                                // The tolerance is taken with the setpoint as both arguments, and
                                // the cast assumes each panel's info is a pressure gauge. For
                                // example, tolerances of 0.16 and 0.25 on two panels give a margin
                                // of 0.25, a slow-approach offset of 0.5 and a closeness window of
                                // 0.025.
                                double tolerance = ((PressureGaugeInfo)uutInfo).GetTolerance(curRoundTripData[pp].SetPoint, curRoundTripData[pp].SetPoint);
                                if (tolerance > electricContactDetectAreaMargin) electricContactDetectAreaMargin = tolerance;
                            }
                        }
                    }
                    #endregion
                    #region 初始化ISI模式
                    // High-stability mode is set only on real controllers of the particular type.
                    // Virtual controllers skip it.
                    if (this.WorkingPressureController != null && (!this.WorkingPressureController.CommInstance.IsVirtualed))
                    {
                        // Only controllers that implement IParticularPressureController receive
                        // SetWorkMode(HSTable). Other real controllers keep their current mode.
                        if (this.WorkingPressureController.CommInstance is IParticularPressureController)
                        {
                            (this.WorkingPressureController.CommInstance as IParticularPressureController).SetWorkMode(WorkMode.HSTable);
                        }
                    }
                    #endregion

                    #region 压力控制器自动校准
                    // Two paths follow. Automatic controller calibration hands the work to
                    // StartPressureControllerCalibrationProcess. The else branch drives every
                    // stroke from this method and detects the switching itself.
                    if (eCalProfile.IsControllerAutoCalibration)//压力控制器自动校准过程
                    {
                        // With the multiplex switch, every panel is flagged for auto-calibration
                        // before the measure mode is narrowed to a single switch branch. The flag
                        // is therefore set on all panels before any channel is chosen.
                        if (this.EnabledPressureMultiplexSwitch)
                        {
                            foreach (ISO17025_ElectricContactTestPanelViewModel testPanel in this.UUTTestPanels)
                            {
                                testPanel.IsControllerAutoCalibration = true;
                            }

                            //工作萤幕将选择到单一的开关接线子分支上
                            this.SetSingleSwitchMeasureMode();
                            // Each panel is switched onto its own relay channel, and the
                            // controller auto-calibration runs one panel at a time.
                            foreach (ISO17025_ElectricContactTestPanelViewModel testPanel in this.UUTTestPanels)
                            {
                                //设定继电器切换状态
                                this.SetPressureMultiplexSwitchChannel(testPanel);
                                // IsCollectingData is on only while this panel's channel is
                                // selected and its calibration runs. It is switched off before the
                                // next panel's channel is set.
                                testPanel.IsCollectingData = true;

                                // The calibration is started for this panel alone, while its relay
                                // channel is active. The loop waits for the call to return before
                                // it moves on to the next panel.
                                StartPressureControllerCalibrationProcess(testPanel);

                                testPanel.IsCollectingData = false;
                            }
                        }
                        else
                        {
                            // Without the multiplex switch, auto-calibration uses the first panel
                            // that has a multimeter.
                            ISO17025_ElectricContactTestPanelViewModel testPanel = this.UUTTestPanels.Where(
                                x => (x as ISO17025_ElectricContactTestPanelViewModel).WorkingMultimeter != null
                                ).FirstOrDefault() as ISO17025_ElectricContactTestPanelViewModel;
                            // The Where cast assumes every panel is an
                            // ISO17025_ElectricContactTestPanelViewModel. When no panel has a
                            // multimeter, FirstOrDefault yields null, and that null is what is
                            // passed on.
                            this.StartPressureControllerCalibrationProcess(testPanel);
                        }
                    }
                    #endregion
                    #region 手动量测模式：使用校准器量测并计算出最大可量测误差值
                    else
                    {
                        //是否使用多工器联动切换各支路的开关
                        if (this.EnabledPressureMultiplexSwitch)
                        {
                            // In manual mode with the multiplex switch, every panel starts
                            // collecting at once and has auto-calibration switched off. Without
                            // the switch, these flags are left as they were.
                            for (int i = 0; i < this.UUTTestPanels.Count; i++)
                            {
                                // The cast assumes every panel is the electric-contact panel type;
                                // any other type gives null, and the next line throws.
                                ISO17025_ElectricContactTestPanelViewModel testPanel = this.UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel;
                                testPanel.IsControllerAutoCalibration = false;
                                testPanel.IsCollectingData = true;//开启手动收集点数功能
                            }
                        }

                        // These two flags are passed to ResetAllSwitchStatus, the anti-shake check
                        // and GetMaxActionOccuredVlaue. They tell those methods which adjustment
                        // mode is active and whether the lower or the upper contact of a pair is
                        // being measured.
                        bool isThreeAdjustment = false;
                        bool isUpper = false;

                        #region [微调模式：选择正向判定或负向判定]
                        // Three-adjustment mode measures a lower and an upper contact for each
                        // point in four strokes. The pressure falls towards the lower setting,
                        // falls towards the upper setting, rises from the upper switching value
                        // plus an offset, and finally rises from the lower switching value plus an
                        // offset.
                        if (eCalProfile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                        {
                            isThreeAdjustment = true;


                            // The loop runs once per contact point. ElectricContactSetPointNumber
                            // must not exceed the length of either setpoint list, because both
                            // lists are read with the same pointIndex.
                            for (int pointIndex = 0; pointIndex < eCalProfile.ElectricContactSetPointNumber; pointIndex++)
                            {
                                // PointIndex is published before the pause check, so the point
                                // about to run is the one shown while paused.
                                this.PointIndex = pointIndex;

                                // Here a pause is handled by SetPauseStatus before the point
                                // starts. The later checks inside the point handle it differently:
                                // they step pointIndex back and restart the point.
                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                {
                                    this.SetPauseStatus();
                                }
                                // A stop at this point ends the run before any pressure is set for
                                // the point.
                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping)
                                {
                                    return;
                                }

                                // Status goes back to Calibrating at the start of each point, so a
                                // Pausing value already handled above no longer trips the checks
                                // that follow.
                                this.ProgramStatus = Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Calibrating;

                                #region 控制压力到对应于最大测试距离的压力

                                // A missing or virtual controller skips all pressure control and
                                // leaves both state flags false.
                                if (this.WorkingPressureController == null || this.WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    this.PressureControllerStableState = this.PressureControllerControlState = false;
                                }
                                else
                                {
                                    //压力控制器开启缓慢控制模式
                                    if (!this.SetSlewrate(SlewRateMode.Low)) return;

                                    #region 接近方向
                                    Pressure firstStabilizedPressure = ZERO_PRESSURE;//首次设定目标
                                    // If zero is outside the range, the first target is the range
                                    // end nearest zero. For a range of 10–100, that end is 10.
                                    if (!this.CalibrationProfile.Range.Contains(ZERO_PRESSURE))
                                    {
                                        double nearstPressure = this._StrokeHelper.GetTheNearestOne(ZERO_PRESSURE.P, new List<double>() { this.CalibrationProfile.Range.Down.P, this.CalibrationProfile.Range.Up.P });
                                        // The start target is expressed in the profile range unit,
                                        // like every target sent to the controller in this method.
                                        firstStabilizedPressure = new Pressure(nearstPressure, this.CalibrationProfile.Range.Unit.Name);
                                    }
                                    // The first target passes through VacuumTargetPressureHandle
                                    // before it is sent, as most targets in this method do.
                                    firstStabilizedPressure = this.VacuumTargetPressureHandle(firstStabilizedPressure);
                                    bool isSetSuccessful = this.SetTargetPressure(firstStabilizedPressure);
                                    // A rejected first target ends the run. The finally block
                                    // still stops the step controller thread.
                                    if (!isSetSuccessful) return;
                                    // The short pause gives the controller time to act on the new
                                    // target before its live data is read.
                                    System.Threading.Thread.Sleep(100);
                                    //这边得再检查一下压力控制器所显示的压力单位是否与校验单位不一致，导致正压跟负压来回跳空问题
                                    MeasureValue.PressureControllerMeasureValue runningValue = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                                    // The live pressure is converted to the profile unit so that
                                    // later comparisons do not mix units.
                                    runningValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(runningValue.CurrentPressure.P, runningValue.CurrentPressure.Unit, this.CalibrationProfile.Range.Unit), this.CalibrationProfile.Range.Unit.Name);
                                    // RealControllerValue receives the converted reading, so
                                    // anything that reads it sees the pressure in the profile
                                    // unit.
                                    this.RealControllerValue = runningValue;

                                    while (true)
                                    {
                                        // In test mode the stabilisation wait is skipped.
                                        if (SystemTestDevice.IsTestMode) break;
                                        // This wait checks only test mode, stop, stability and
                                        // closeness, not pause. A pause requested during it is
                                        // handled at the point-level check further down.
                                        if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping) return;
                                        // The value passed is 0.1, which is the 100 ms interval
                                        // expressed in seconds.
                                        DispatcherSleeper.Sleep(TimeSpan.FromMilliseconds(100).TotalSeconds);
                                        // The wait also ends once the pressure is within 5 % of
                                        // span of the target. On a 0–100 range that window is 5.
                                        if (this._SwitchHelper.IsRealControllerStable() || this._SwitchHelper.IsRealReferencePressureCloseToTarget(firstStabilizedPressure, this.CalibrationProfile.Range.GetSpan() * 0.05))
                                        {
                                            (this.WorkingPressureController.CommInstance as IPressureController).SetMeasureMode();
                                            // Measure mode is set only when the stabilisation
                                            // condition was met. Leaving through test mode skips
                                            // it, and a stop returns before it.
                                            break;
                                        }
                                    }
                                    #endregion

                                }

                                this.DispatcherInvoke(new Action(() =>
                                {
                                    // The data grid column headers are rebuilt for the current
                                    // point through the dispatcher. Only the three-adjustment path
                                    // sets the headers per point.
                                    this.DefaultDataGridColumnHeader = this.GetElectricContactThreeAdjustDGColumnHeader(pointIndex);
                                }));


                                #region 初始化测试数据
                                for (int ui = 0; ui < this.UUTTestPanels.Count; ui++)
                                {
                                    ISO17025_DialPressureGauge_TestData testData = this.UUTTestPanels[ui].UUTTestData as ISO17025_DialPressureGauge_TestData;
                                    // In three-adjustment mode each contact point owns two entries
                                    // in ElectricContactPressureData: index 2k is the lower
                                    // setting and 2k+1 is the upper setting. For example, point 3
                                    // uses entries 6 and 7. This layout must match the size of
                                    // ElectricContactPressureData, or these index reads go out of
                                    // range.
                                    testData.ElectricContactPressureData[pointIndex * 2].StartTestDate = System.DateTime.Now;
                                    testData.ElectricContactPressureData[pointIndex * 2].FinishTestDate = null;

                                    // Both entries of the pair get the same start stamp, because
                                    // all four strokes of the point fill these two entries.
                                    testData.ElectricContactPressureData[pointIndex * 2 + 1].StartTestDate = System.DateTime.Now;
                                    testData.ElectricContactPressureData[pointIndex * 2 + 1].FinishTestDate = null;
                                }
                                #endregion

                                // The stroke is planned from the current reference pressure
                                // towards both settings of this point.
                                Pressure startPressure = this.RealReferencePressure;
                                //1 负向判定
                                Cal2.MetrologyBase.PressureSwitchTestStroke currentStroke = this._StrokeHelper.CalculateStrokeInfo(TestStroke.Down, startPressure.P, new List<double>() { eCalProfile.ElectricContactSetPoints[pointIndex].SetPoint, eCalProfile.ElectricContactUpperLimitSetPoints[pointIndex].SetPoint });
                                #endregion

                                // This is checked again after the approach, which can take a
                                // while, so a pause or stop requested in the meantime is handled
                                // before any stroke of the point begins.
                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                {
                                    this.SetPauseStatus();
                                }
                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping)
                                {
                                    return;
                                }

                                #region 减压与计算
                                {
                                    // targetPressure is shared by all four strokes of the point.
                                    // It receives each out result from the stroke helpers and is
                                    // then adjusted and sent.
                                    Pressure fromPressure = Pressure.Empty;//开始校准的压力（临时影响变数）：当前压力值是什么
                                    Pressure targetPressure = Pressure.Empty;//目标值，负向时，为正，正向时，为负
                                    // isSwitchActioned drives the approach do-while. The loop
                                    // keeps running while it is true, and a scan that finds an
                                    // acted switch sets it to false.
                                    bool isSwitchActioned = true;
                                    bool isNeedLowSpeedControl = false;
                                    // Both values start as NaN and are filled by
                                    // GetMaxActionOccuredVlaue after the first and second strokes.
                                    // The rising strokes add their offset to these values, so
                                    // their pre-position target stays NaN if no value was filled.
                                    double lowerMaxActionOccuredValue = double.NaN;
                                    double upperMaxActionOccuredValue = double.NaN;
                                    // The first stroke measures the lower contact, so the resets
                                    // and checks use isUpper = false.
                                    isUpper = false;

                                    // The lower setting becomes the current target, and
                                    // testPointCount restarts at zero for this stroke.
                                    this.CurrentSetPoint = eCalProfile.ElectricContactSetPoints[pointIndex];//设定点为目标
                                    this.testPointCount = 0;

                                    foreach (ISO17025_ElectricContactTestPanelViewModel testPanel in this.UUTTestPanels)
                                    {
                                        // Confirm flags are cleared so that a value confirmed
                                        // during an earlier stroke is not taken for this one.
                                        testPanel.IsConfirmUUTValue = false;
                                    }

                                    for (int ui = 0; ui < this.UUTTestPanels.Count; ui++)
                                    {
                                        ISO17025_DialPressureGauge_TestData testData = this.UUTTestPanels[ui].UUTTestData as ISO17025_DialPressureGauge_TestData;
                                        // Selecting the lower-setting entry makes the recorded
                                        // switching readings go to that entry.
                                        testData.SelectedElectricContactData = testData.ElectricContactPressureData[pointIndex * 2];
                                        // The lower entry's start time is stamped again each time
                                        // this stroke is entered, including after a pause repeats
                                        // the point.
                                        testData.SelectedElectricContactData.StartTestDate = System.DateTime.Now;
                                        testData.SelectedElectricContactData.FinishTestDate = null;
                                    }

                                    if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                    {
                                        // The loop header adds one again, so stepping back and
                                        // continuing repeats this same contact point after a
                                        // pause; the pause check at the top of the loop then calls
                                        // SetPauseStatus before the point is run again. Every
                                        // later "pointIndex -= 1; continue" works the same way.
                                        pointIndex -= 1;
                                        continue;
                                    }
                                    // A stop here ends the run before any pressure is commanded
                                    // for the stroke.
                                    if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping)
                                    {
                                        return;
                                    }

                                    //根据主测的压力值，连动其他支路的工作压力
                                    this.GetWorkingSolutionDevice(this.CurrentSetPoint);

                                    // The falling stroke is recalculated from the previous stroke,
                                    // so it continues from where the pressure now is.
                                    currentStroke = this._StrokeHelper.CalculateStrokeInfo(TestStroke.Down, currentStroke);
                                    do
                                    {
                                        // The retry flag is cleared first, so a pass that never
                                        // asks the user ends the do-while after one run.
                                        isNeedLowSpeedControl = false;
                                        // Switch state is reset at the start of every attempt, so
                                        // an attempt never reads flags left over from a previous
                                        // one.
                                        this.ResetAllSwitchStatus(isUpper);

                                        #region 开启自动控制压力（或把点数手动递减）
                                        // Without a real controller, no target is sent on this
                                        // stroke and both controller state flags read false. The
                                        // switching wait below still runs against whatever the
                                        // reference pressure does.
                                        if (this.WorkingPressureController == null || this.WorkingPressureController.CommInstance.IsVirtualed)
                                        {
                                            this.PressureControllerStableState = this.PressureControllerControlState = false;
                                        }
                                        else
                                        {
                                            //压力控制器开启矩阵
                                            if (!this.SetSlewrate(SlewRateMode.Low)) return;

                                            // The slow-approach target lies twice the margin away
                                            // from the setpoint on the approach side, clamped to
                                            // the range.
                                            this._StrokeHelper.TryGetSlewRateLowNearPressure(out targetPressure, currentStroke, this.CurrentSetPoint.SetPoint, electricContactDetectAreaMargin * 2, this.CalibrationProfile.Range);
                                            //将有可能存在真空校验范围内的压力值结合真空判定偏移
                                            targetPressure = this.VacuumTargetPressureHandle(targetPressure);
                                            // ZeroTargetPressureHandle runs after the vacuum
                                            // handling, so it sees the vacuum-adjusted value.
                                            // Wherever both are applied in this method, vacuum
                                            // comes first.
                                            targetPressure = this.ZeroTargetPressureHandle(targetPressure);
                                            this.SetTargetPressure(targetPressure);

                                            // As at the first approach, the controller gets 100 ms
                                            // before its live data is read and converted to the
                                            // profile unit.
                                            System.Threading.Thread.Sleep(100);
                                            //这边得再检查一下压力控制器所显示的压力单位是否与校验单位不一致，导致正压跟负压来回跳空问题
                                            MeasureValue.PressureControllerMeasureValue runningValue = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                                            runningValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(runningValue.CurrentPressure.P, runningValue.CurrentPressure.Unit, this.CalibrationProfile.Range.Unit), this.CalibrationProfile.Range.Unit.Name);
                                            this.RealControllerValue = runningValue;

                                            // This loop polls every 100 ms until the controller is
                                            // stable, the pressure is near the target or a switch
                                            // has acted. A pause or test mode leaves at once, and
                                            // a stop ends the run.
                                            do
                                            {
                                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing) break;
                                                if (SystemTestDevice.IsTestMode) break;
                                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping) return;
                                                // The approach ends early once the pressure is
                                                // within one tenth of the margin of the target.
                                                if (this._SwitchHelper.IsRealControllerStable() || this._SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, 0.1 * electricContactDetectAreaMargin)) break;

                                                isSwitchActioned = true;
                                                // With the multiplex switch, the lower flag
                                                // IsOccurredL stops the approach. Otherwise any
                                                // panel with a multimeter whose switch has acted
                                                // stops it, and panels without a multimeter are
                                                // ignored.
                                                if (this.EnabledPressureMultiplexSwitch)
                                                {
                                                    // The scan stops at the first panel whose lower flag
                                                    // is set. One acted panel is enough to end the
                                                    // approach for all of them.
                                                    for (int i = 0; i < this.UUTTestPanels.Count; i++)
                                                    {
                                                        ISO17025_ElectricContactTestPanelViewModel testPanel = this.UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel;
                                                        if (testPanel.SwitchValue.IsOccurredL)
                                                        {
                                                            isSwitchActioned = false;
                                                            break;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    for (int i = 0; i < this.UUTTestPanels.Count; i++)
                                                    {
                                                        ISO17025_ElectricContactTestPanelViewModel testPanel = this.UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel;
                                                        if (testPanel.WorkingMultimeter == null) continue;
                                                        if (testPanel.SwitchValue.IsOccurred)
                                                        {
                                                            isSwitchActioned = false;
                                                            break;
                                                        }
                                                    }
                                                }

                                                System.Threading.Thread.Sleep(100);
                                            }
                                            while (isSwitchActioned);

                                            // A pause during pre-positioning leaves the stroke's
                                            // do-while, and the check after the loop then repeats
                                            // the whole point.
                                            if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing) break;
                                        }
                                        #endregion

                                        #region 动作值计算
                                        // The stroke through the setting runs at Middle slew rate.
                                        // Its end target is the nearest far point allowed by the
                                        // stroke.
                                        if (this.WorkingPressureController != null && (!this.WorkingPressureController.CommInstance.IsVirtualed))
                                        {
                                            //压力控制器开启矩阵
                                            if (!this.SetSlewrate(SlewRateMode.Middle)) return;

                                            // The midpoint between the lower and upper settings is
                                            // offered as a far-point candidate, which stops the
                                            // stroke before it reaches the other contact. For
                                            // settings of 2 and 4, the candidate is 3.
                                            Pressure upTargetPressure = new Pressure((eCalProfile.ElectricContactSetPoints[pointIndex].SetPoint + eCalProfile.ElectricContactUpperLimitSetPoints[pointIndex].SetPoint) / 2d, eCalProfile.ElectricContactSetPoints[pointIndex].Unit);
                                            List<double> farPoints = new List<double>() { this.CalibrationProfile.Range.Down.P, this.CalibrationProfile.Range.Up.P, upTargetPressure.P };
                                            this._StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke, this.RealReferencePressure.P, farPoints, this.CalibrationProfile.Range.Unit.Name);
                                            targetPressure = this.ZeroTargetPressureHandle(targetPressure);

                                            // fromPressure records the reference pressure at the
                                            // moment the sweep starts.
                                            fromPressure = this.RealReferencePressure;
                                            if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance is IStepPressureController)
                                            {
                                                // The stroke sign decides whether the step
                                                // controller raises or lowers the pressure.
                                                bool isRise = currentStroke.Sign >= 0;
                                                // The second argument is true only on the first
                                                // stroke of a point, here and in the other
                                                // adjustment mode. Every later stroke passes false.
                                                this.StartStepControl(isRise, true);
                                            }
                                            else
                                            {
                                                // Without step control, the controller is sent the
                                                // far target and sweeps towards it at Middle slew
                                                // rate.
                                                this.SetTargetPressure(targetPressure);
                                            }
                                        }
                                        #endregion

                                        #region 动作确认

                                        bool isAllSwitchActiond = false;
                                        // The delegate is bound to IsAllSwitchActionedAntiShake.
                                        // The lambda below calls it with the controller, 5 checks,
                                        // 500 ms spacing, 1, the stroke direction, the adjustment
                                        // mode and the contact side.
                                        Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool> antiShakeHandle = this.IsAllSwitchActionedAntiShake;
                                        // The lambda writes its result into this tuple, so it can
                                        // be read after the wait. The plain bool passed in only
                                        // seeds Item2 and is not updated afterwards.
                                        ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool> isAllSwitchActioned =
                                            new ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool>(
                                            antiShakeHandle,
                                            isAllSwitchActiond
                                            );

                                        bool isActualOccuredBeforeActionValue = false;
                                        Func<Pressure, Pressure, bool> isActualOccuredBeforeActionValueHandle = _SwitchHelper.IsRealReferencePressureWentThroughTarget;
                                        // IsRealReferencePressureWentThroughTarget is stored here
                                        // but never invoked. Item2 therefore keeps its initial
                                        // false value unless it is set elsewhere.
                                        ReferenceTuple<Func<Pressure, Pressure, bool>, bool> isRealPressureWentThroughTarget =
                                            new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(
                                            isActualOccuredBeforeActionValueHandle,
                                            isActualOccuredBeforeActionValue
                                            );

                                        // The wait ends when the pressure is stable, when every
                                        // switch has acted after the anti-shake check, or when the
                                        // target was passed. A false result ends the whole process
                                        // through the return below.
                                        bool isStableOfGetAutoTimeout = this.WaitRealReferencePressureUntil(x =>
                                        {
                                            // isUpper is a captured local, so each evaluation uses
                                            // its value at that moment. It is not reassigned
                                            // during the wait, so the side under test stays fixed
                                            // for the whole stroke.
                                            isAllSwitchActioned.Item2 = isAllSwitchActioned.Item1(pressureController, checkShakeTimes, checkShakePeriod, 1, currentStroke.Stroke, isThreeAdjustment, isUpper);
                                            return this.isStable || isAllSwitchActioned.Item2 || isRealPressureWentThroughTarget.Item2;
                                        }, waitTimeUsingTestMode, stepInterval);

                                        if (!isStableOfGetAutoTimeout) return;

                                        // When the pressure passed the target, low-speed control
                                        // is paused and the user is asked about the change-rate
                                        // range. The answer sets isNeedLowSpeedControl, which
                                        // decides whether the enclosing do-while runs this stroke
                                        // again.
                                        if (isRealPressureWentThroughTarget.Item2)
                                        {
                                            this.PauseLowSpeedControl(pressureController);
                                            AskForModifyChangeRateRange(out isNeedLowSpeedControl);
                                        }
                                        // A pause after the sweep leaves the retry loop. The check
                                        // that follows the loop then repeats the point from its
                                        // start.
                                        if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                        {
                                            break;
                                        }
                                        #endregion
                                    }
                                    while (isNeedLowSpeedControl);

                                    if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                    {
                                        pointIndex -= 1;
                                        continue;
                                    }

                                    #region [停止步进控制]
                                    if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance is IStepPressureController)
                                    {
                                        // Step control is stopped before the switching value is
                                        // evaluated. A paused attempt skips this, because its
                                        // continue comes first.
                                        this.StopStepControl();
                                    }
                                    #endregion

                                    //执行完后，统一判定实际动作
                                    this.GetMaxActionOccuredVlaue(currentStroke, isThreeAdjustment, isUpper, out lowerMaxActionOccuredValue);
                                    // From here on, switch checks and resets use the upper
                                    // contact.
                                    isUpper = true;
                                    // The second stroke still falls, but now it targets the
                                    // upper-limit setting of the same point.
                                    this.CurrentSetPoint = eCalProfile.ElectricContactUpperLimitSetPoints[pointIndex];
                                    this.testPointCount = 0;

                                    foreach (ISO17025_ElectricContactTestPanelViewModel testPanel in this.UUTTestPanels)
                                    {
                                        testPanel.IsConfirmUUTValue = false;
                                    }

                                    // Only the selection changes here. Both entries had their
                                    // start times stamped when the point began.
                                    for (int ui = 0; ui < this.UUTTestPanels.Count; ui++)
                                    {
                                        ISO17025_DialPressureGauge_TestData testData = this.UUTTestPanels[ui].UUTTestData as ISO17025_DialPressureGauge_TestData;
                                        // Readings from this stroke go to the upper entry at 2k+1;
                                        // for point 2, that is entry 5.
                                        testData.SelectedElectricContactData = testData.ElectricContactPressureData[pointIndex * 2 + 1];
                                    }

                                    if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                    {
                                        pointIndex -= 1;
                                        continue;
                                    }
                                    if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping)
                                    {
                                        return;
                                    }

                                    //根据主测的压力值，连动其他支路的工作压力
                                    this.GetWorkingSolutionDevice(this.CurrentSetPoint);

                                    // The direction stays Down, and the second sweep continues
                                    // from the pressure where the first one ended.
                                    currentStroke = this._StrokeHelper.CalculateStrokeInfo(TestStroke.Down, currentStroke);
                                    do
                                    {
                                        isNeedLowSpeedControl = false;
                                        // ResetAllSwitchStatus now receives isUpper = true, which
                                        // matches the contact under test.
                                        this.ResetAllSwitchStatus(isUpper);

                                        #region 开启自动控制压力（或把点数手动递减）
                                        if (this.WorkingPressureController == null || this.WorkingPressureController.CommInstance.IsVirtualed)
                                        {
                                            this.PressureControllerStableState = this.PressureControllerControlState = false;
                                        }
                                        else
                                        {
                                            //压力控制器开启矩阵
                                            if (!this.SetSlewrate(SlewRateMode.Low)) return;

                                            // The slow-approach target is recomputed for the upper
                                            // setting, again twice the margin away on the approach
                                            // side.
                                            this._StrokeHelper.TryGetSlewRateLowNearPressure(out targetPressure, currentStroke, this.CurrentSetPoint.SetPoint, electricContactDetectAreaMargin * 2, this.CalibrationProfile.Range);
                                            //将有可能存在真空校验范围内的压力值结合真空判定偏移
                                            targetPressure = this.VacuumTargetPressureHandle(targetPressure);
                                            targetPressure = this.ZeroTargetPressureHandle(targetPressure);
                                            this.SetTargetPressure(targetPressure);

                                            System.Threading.Thread.Sleep(100);
                                            //这边得再检查一下压力控制器所显示的压力单位是否与校验单位不一致，导致正压跟负压来回跳空问题
                                            MeasureValue.PressureControllerMeasureValue runningValue = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                                            runningValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(runningValue.CurrentPressure.P, runningValue.CurrentPressure.Unit, this.CalibrationProfile.Range.Unit), this.CalibrationProfile.Range.Unit.Name);
                                            this.RealControllerValue = runningValue;

                                            do
                                            {
                                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing) break;
                                                if (SystemTestDevice.IsTestMode) break;
                                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping) return;
                                                if (this._SwitchHelper.IsRealControllerStable() || this._SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, 0.1 * electricContactDetectAreaMargin)) break;

                                                isSwitchActioned = true;
                                                // On this stroke the multiplex branch tests
                                                // IsOccurred, the same flag that the branch without
                                                // the switch tests.
                                                if (this.EnabledPressureMultiplexSwitch)
                                                {
                                                    for (int i = 0; i < this.UUTTestPanels.Count; i++)
                                                    {
                                                        ISO17025_ElectricContactTestPanelViewModel testPanel = this.UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel;
                                                        if (testPanel.SwitchValue.IsOccurred)
                                                        {
                                                            isSwitchActioned = false;
                                                            break;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    for (int i = 0; i < this.UUTTestPanels.Count; i++)
                                                    {
                                                        ISO17025_ElectricContactTestPanelViewModel testPanel = this.UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel;
                                                        if (testPanel.WorkingMultimeter == null) continue;
                                                        if (testPanel.SwitchValue.IsOccurred)
                                                        {
                                                            isSwitchActioned = false;
                                                            break;
                                                        }
                                                    }
                                                }

                                                System.Threading.Thread.Sleep(100);
                                            }
                                            while (isSwitchActioned);

                                            if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing) break;
                                        }
                                        #endregion

                                        #region 动作值计算
                                        // The sweep towards the upper setting also runs at Middle
                                        // slew rate.
                                        if (this.WorkingPressureController != null && (!this.WorkingPressureController.CommInstance.IsVirtualed))
                                        {
                                            //压力控制器开启矩阵
                                            if (!this.SetSlewrate(SlewRateMode.Middle)) return;
                                            //找寻远方目标值
                                            Pressure cvTarget = this.PressureRangeUpperTargetPressureHandle();
                                            List<double> farPoints = new List<double>() { this.CalibrationProfile.Range.Down.P, this.CalibrationProfile.Range.Up.P, cvTarget.P };
                                            // The helper picks the far target from the two range
                                            // ends and the extra candidate, using the stroke and
                                            // the current reference pressure.
                                            this._StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke, this.RealReferencePressure.P, farPoints, this.CalibrationProfile.Range.Unit.Name);
                                            targetPressure = this.VacuumTargetPressureHandle(targetPressure);
                                            targetPressure = this.ZeroTargetPressureHandle(targetPressure);
                                            fromPressure = this.RealReferencePressure;
                                            if (this.WorkingPressureController.CommInstance is IStepPressureController)
                                            {
                                                // A stroke sign of zero counts as rising, because
                                                // the test is Sign >= 0.
                                                bool isRise = currentStroke.Sign >= 0;
                                                this.StartStepControl(isRise, false);
                                            }
                                            else
                                            {
                                                this.SetTargetPressure(targetPressure);
                                            }
                                        }
                                        #endregion

                                        #region 动作确认
                                        // New result holders are created for each attempt, so no
                                        // result from an earlier wait is read.
                                        bool isAllSwitchActiond1 = false;
                                        Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool> antiShakeHandle1 = this.IsAllSwitchActionedAntiShake;
                                        ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool> isAllSwitchActioned1 =
                                            new ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool>(
                                            antiShakeHandle1,
                                            isAllSwitchActiond1
                                            );

                                        bool isActualOccuredBeforeActionValue1 = false;
                                        Func<Pressure, Pressure, bool> isActualOccuredBeforeActionValueHandle1 = _SwitchHelper.IsRealReferencePressureWentThroughTarget;
                                        ReferenceTuple<Func<Pressure, Pressure, bool>, bool> isRealPressureWentThroughTarget1 =
                                            new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(
                                            isActualOccuredBeforeActionValueHandle1,
                                            isActualOccuredBeforeActionValue1
                                            );

                                        bool isStableOfGetAutoTimeout1 = this.WaitRealReferencePressureUntil(x =>
                                        {
                                            // This is the same wait as in the first stroke, but
                                            // isUpper is now true, so the anti-shake check looks
                                            // at the upper contact.
                                            isAllSwitchActioned1.Item2 = isAllSwitchActioned1.Item1(pressureController, checkShakeTimes, checkShakePeriod, 1, currentStroke.Stroke, isThreeAdjustment, isUpper);
                                            return this.isStable || isAllSwitchActioned1.Item2 || isRealPressureWentThroughTarget1.Item2;
                                        }, waitTimeUsingTestMode, stepInterval);

                                        if (!isStableOfGetAutoTimeout1) return;

                                        if (isRealPressureWentThroughTarget1.Item2)
                                        {
                                            this.PauseLowSpeedControl(pressureController);
                                            AskForModifyChangeRateRange(out isNeedLowSpeedControl);
                                        }
                                        if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                        {
                                            break;
                                        }
                                        #endregion
                                    }
                                    while (isNeedLowSpeedControl);

                                    if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                    {
                                        pointIndex -= 1;
                                        continue;
                                    }

                                    #region [停止步进控制]
                                    if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance is IStepPressureController)
                                    {
                                        this.StopStepControl();
                                    }
                                    #endregion

                                    //执行完后，统一判定实际动作
                                    this.GetMaxActionOccuredVlaue(currentStroke, isThreeAdjustment, isUpper, out upperMaxActionOccuredValue);
                                    // The same upper entry stays selected for the rising stroke
                                    // that follows.
                                    this.CurrentSetPoint = eCalProfile.ElectricContactUpperLimitSetPoints[pointIndex];
                                    this.testPointCount = 0;

                                    foreach (ISO17025_ElectricContactTestPanelViewModel testPanel in this.UUTTestPanels)
                                    {
                                        testPanel.IsConfirmUUTValue = false;
                                    }

                                    for (int ui = 0; ui < this.UUTTestPanels.Count; ui++)
                                    {
                                        ISO17025_DialPressureGauge_TestData testData = this.UUTTestPanels[ui].UUTTestData as ISO17025_DialPressureGauge_TestData;
                                        testData.SelectedElectricContactData = testData.ElectricContactPressureData[pointIndex * 2 + 1];
                                    }

                                    if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                    {
                                        pointIndex -= 1;
                                        continue;
                                    }
                                    if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping)
                                    {
                                        return;
                                    }

                                    //根据主测的压力值，连动其他支路的工作压力
                                    this.GetWorkingSolutionDevice(this.CurrentSetPoint);

                                    // The rising stroke approaches the upper setting again from
                                    // below.
                                    currentStroke = this._StrokeHelper.CalculateStrokeInfo(TestStroke.Up, currentStroke);
                                    do
                                    {
                                        isNeedLowSpeedControl = false;
                                        this.ResetAllSwitchStatus(isUpper);

                                        #region 前置压力方向
                                        if (this.WorkingPressureController == null || this.WorkingPressureController.CommInstance.IsVirtualed)
                                        {
                                            this.PressureControllerStableState = this.PressureControllerControlState = false;
                                        }
                                        else
                                        {
                                            // Pre-positioning runs at Low slew rate, as on the
                                            // falling strokes.
                                            if (!this.SetSlewrate(SlewRateMode.Low)) return;

                                            // The pre-position target is set beyond the upper
                                            // switching value just found. For a direct-operated
                                            // gauge the offset is span × FS% / 100, so a 0–10
                                            // range at 1.6 % adds 0.16. Any other gauge type adds
                                            // a fixed 1 % of span, which is 0.1 on the same range.
                                            if (pgInfo.InstrumentType == ElectricContactPressureGaugeType.DirectOperated) upperMaxActionOccuredValue += Math.Abs(pgInfo.Range.Up.P - pgInfo.Range.Down.P) * pgInfo.Accuracy.FSPercent * 0.01;
                                            else upperMaxActionOccuredValue += Math.Abs(pgInfo.Range.Up.P - pgInfo.Range.Down.P) * 0.01;
                                            // The offset value is rounded to the controller's
                                            // digit count before it becomes the target.
                                            // upperMaxActionOccuredValue keeps the unrounded sum
                                            // until the measurement below overwrites it.
                                            targetPressure = new Pressure(Cal2.Util.DecimalDigitsRound.RoundDouble(upperMaxActionOccuredValue, this.PressureControllerDigitDecimals), this.CalibrationProfile.Range.Unit.Name);
                                            this.SetTargetPressure(targetPressure);

                                            System.Threading.Thread.Sleep(100);
                                            //这边得再检查一下压力控制器所显示的压力单位是否与校验单位不一致，导致正压跟负压来回跳空问题
                                            MeasureValue.PressureControllerMeasureValue runningValue = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                                            runningValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(runningValue.CurrentPressure.P, runningValue.CurrentPressure.Unit, this.CalibrationProfile.Range.Unit), this.CalibrationProfile.Range.Unit.Name);
                                            this.RealControllerValue = runningValue;

                                            while (true)
                                            {
                                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing) break;
                                                if (SystemTestDevice.IsTestMode) break;
                                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping) return;
                                                // This wait compares the reference pressure with the
                                                // target directly instead of through the helper. A
                                                // null reference reading never counts as close, so
                                                // the loop then waits for stability, a pause, test
                                                // mode or a stop.
                                                if (this._SwitchHelper.IsRealControllerStable() || (this.RealReferencePressure != null && Math.Abs((this.RealReferencePressure - targetPressure).P) < 0.1 * electricContactDetectAreaMargin)) break;

                                                System.Threading.Thread.Sleep(100);
                                            }

                                            if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing) break;
                                        }
                                        #endregion

                                        #region 动作值计算
                                        if (this.WorkingPressureController != null && (!this.WorkingPressureController.CommInstance.IsVirtualed))
                                        {
                                            // Middle slew rate is used again for the sweep itself.
                                            if (!this.SetSlewrate(SlewRateMode.Middle)) return;

                                            // The same midpoint candidate limits the rising stroke
                                            // so that it does not run on into the upper contact.
                                            Pressure upTargetPressure = new Pressure((eCalProfile.ElectricContactSetPoints[pointIndex].SetPoint + eCalProfile.ElectricContactUpperLimitSetPoints[pointIndex].SetPoint) / 2d, eCalProfile.ElectricContactSetPoints[pointIndex].Unit);
                                            List<double> farPoints = new List<double>() { this.CalibrationProfile.Range.Down.P, this.CalibrationProfile.Range.Up.P, upTargetPressure.P };
                                            // The midpoint candidate is built from the two
                                            // setpoint values in the lower setting's unit; for
                                            // settings of 2 and 4 it is 3.
                                            this._StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke, this.RealReferencePressure.P, farPoints, this.CalibrationProfile.Range.Unit.Name);
                                            targetPressure = this.ZeroTargetPressureHandle(targetPressure);
                                            fromPressure = this.RealReferencePressure;
                                            // On this rising stroke, a rejected target without
                                            // step control ends the run.
                                            if (this.WorkingPressureController.CommInstance is IStepPressureController)
                                            {
                                                bool isRise = currentStroke.Sign >= 0;
                                                this.StartStepControl(isRise, false);
                                            }
                                            else if (!this.SetTargetPressure(targetPressure)) return;
                                        }
                                        #endregion

                                        #region 动作确认
                                        // Each stroke builds its own result holders, so the result
                                        // of the previous wait never carries into this one.
                                        bool isAllSwitchActiond = false;
                                        Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool> antiShakeHandle = this.IsAllSwitchActionedAntiShake;
                                        ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool> isAllSwitchActioned =
                                            new ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool>(
                                            antiShakeHandle,
                                            isAllSwitchActiond
                                            );

                                        bool isActualOccuredBeforeActionValue = false;
                                        Func<Pressure, Pressure, bool> isActualOccuredBeforeActionValueHandle = _SwitchHelper.IsRealReferencePressureWentThroughTarget;
                                        ReferenceTuple<Func<Pressure, Pressure, bool>, bool> isRealPressureWentThroughTarget =
                                            new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(
                                            isActualOccuredBeforeActionValueHandle,
                                            isActualOccuredBeforeActionValue
                                            );

                                        bool isStableOfGetAutoTimeout = this.WaitRealReferencePressureUntil(x =>
                                        {
                                            // The check is evaluated with isUpper still true, so
                                            // the first rising stroke also looks at the upper
                                            // contact.
                                            isAllSwitchActioned.Item2 = isAllSwitchActioned.Item1(pressureController, checkShakeTimes, checkShakePeriod, 1, currentStroke.Stroke, isThreeAdjustment, isUpper);
                                            return this.isStable || isAllSwitchActioned.Item2 || isRealPressureWentThroughTarget.Item2;
                                        }, waitTimeUsingTestMode, stepInterval);

                                        if (!isStableOfGetAutoTimeout) return;

                                        if (isRealPressureWentThroughTarget.Item2)
                                        {
                                            this.PauseLowSpeedControl(pressureController);
                                            AskForModifyChangeRateRange(out isNeedLowSpeedControl);
                                        }
                                        if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                        {
                                            break;
                                        }
                                        #endregion
                                    }
                                    while (isNeedLowSpeedControl);

                                    if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                    {
                                        pointIndex -= 1;
                                        continue;
                                    }

                                    #region [停止步进控制]
                                    if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance is IStepPressureController)
                                    {
                                        this.StopStepControl();
                                    }
                                    #endregion

                                    //执行完后，统一判定实际动作
                                    this.GetMaxActionOccuredVlaue(currentStroke, isThreeAdjustment, isUpper, out upperMaxActionOccuredValue);
                                    // The final stroke returns to the lower contact and its entry
                                    // at 2k.
                                    isUpper = false;
                                    this.CurrentSetPoint = eCalProfile.ElectricContactSetPoints[pointIndex];
                                    this.testPointCount = 0;

                                    foreach (ISO17025_ElectricContactTestPanelViewModel testPanel in this.UUTTestPanels)
                                    {
                                        testPanel.IsConfirmUUTValue = false;
                                    }

                                    for (int ui = 0; ui < this.UUTTestPanels.Count; ui++)
                                    {
                                        ISO17025_DialPressureGauge_TestData testData = this.UUTTestPanels[ui].UUTTestData as ISO17025_DialPressureGauge_TestData;
                                        // The last stroke writes to entry 2k again, the same entry
                                        // the first stroke filled.
                                        testData.SelectedElectricContactData = testData.ElectricContactPressureData[pointIndex * 2];
                                    }

                                    if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                    {
                                        pointIndex -= 1;
                                        continue;
                                    }
                                    if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping)
                                    {
                                        return;
                                    }

                                    //根据主测的压力值，连动其他支路的工作压力
                                    this.GetWorkingSolutionDevice(this.CurrentSetPoint);

                                    // The direction is Up again, now towards the lower setting.
                                    currentStroke = this._StrokeHelper.CalculateStrokeInfo(TestStroke.Up, currentStroke);
                                    do
                                    {
                                        isNeedLowSpeedControl = false;
                                        this.ResetAllSwitchStatus(isUpper);

                                        #region 前置压力方向
                                        if (this.WorkingPressureController == null || this.WorkingPressureController.CommInstance.IsVirtualed)
                                        {
                                            this.PressureControllerStableState = this.PressureControllerControlState = false;
                                        }
                                        else
                                        {
                                            if (!this.SetSlewrate(SlewRateMode.Low)) return;

                                            // This is the same pre-position offset as on the upper
                                            // side, applied to the lower switching value before
                                            // the rising stroke towards the lower setting.
                                            if (pgInfo.InstrumentType == ElectricContactPressureGaugeType.DirectOperated) lowerMaxActionOccuredValue += Math.Abs(pgInfo.Range.Up.P - pgInfo.Range.Down.P) * pgInfo.Accuracy.FSPercent * 0.01;
                                            else lowerMaxActionOccuredValue += Math.Abs(pgInfo.Range.Up.P - pgInfo.Range.Down.P) * 0.01;
                                            // The same offset and rounding apply to the lower
                                            // contact. With a 0–10 range on a gauge that is not
                                            // direct-operated, a lower switch at 2.00 gives a
                                            // pre-position target of 2.10.
                                            targetPressure = new Pressure(Cal2.Util.DecimalDigitsRound.RoundDouble(lowerMaxActionOccuredValue, this.PressureControllerDigitDecimals), this.CalibrationProfile.Range.Unit.Name);
                                            this.SetTargetPressure(targetPressure);

                                            System.Threading.Thread.Sleep(100);
                                            //这边得再检查一下压力控制器所显示的压力单位是否与校验单位不一致，导致正压跟负压来回跳空问题
                                            MeasureValue.PressureControllerMeasureValue runningValue = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                                            runningValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(runningValue.CurrentPressure.P, runningValue.CurrentPressure.Unit, this.CalibrationProfile.Range.Unit), this.CalibrationProfile.Range.Unit.Name);
                                            this.RealControllerValue = runningValue;

                                            while (true)
                                            {
                                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing) break;
                                                if (SystemTestDevice.IsTestMode) break;
                                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping) return;
                                                if (this._SwitchHelper.IsRealControllerStable() || (this.RealReferencePressure != null && Math.Abs((this.RealReferencePressure - targetPressure).P) < 0.1 * electricContactDetectAreaMargin)) break;

                                                System.Threading.Thread.Sleep(100);
                                            }

                                            if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing) break;
                                        }
                                        #endregion

                                        #region 动作值计算
                                        if (this.WorkingPressureController != null && (!this.WorkingPressureController.CommInstance.IsVirtualed))
                                        {
                                            if (!this.SetSlewrate(SlewRateMode.Middle)) return;

                                            // The last rising stroke of a point is limited only by
                                            // the range, with no midpoint candidate.
                                            this._StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke, this.RealReferencePressure.P, this.CalibrationProfile.Range);
                                            targetPressure = this.VacuumTargetPressureHandle(targetPressure);
                                            targetPressure = this.ZeroTargetPressureHandle(targetPressure);
                                            fromPressure = this.RealReferencePressure;
                                            if (this.WorkingPressureController.CommInstance is IStepPressureController)
                                            {
                                                bool isRise = currentStroke.Sign >= 0;
                                                // Step control starts with false, because this is
                                                // not the first stroke of the point.
                                                this.StartStepControl(isRise, false);
                                            }
                                            else if (!this.SetTargetPressure(targetPressure)) return;
                                        }
                                        #endregion

                                        #region 动作确认
                                        bool isAllSwitchActiond = false;
                                        Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool> antiShakeHandle = this.IsAllSwitchActionedAntiShake;
                                        ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool> isAllSwitchActioned =
                                            new ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool>(
                                            antiShakeHandle,
                                            isAllSwitchActiond
                                            );

                                        bool isActualOccuredBeforeActionValue = false;
                                        Func<Pressure, Pressure, bool> isActualOccuredBeforeActionValueHandle = _SwitchHelper.IsRealReferencePressureWentThroughTarget;
                                        ReferenceTuple<Func<Pressure, Pressure, bool>, bool> isRealPressureWentThroughTarget =
                                            new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(
                                            isActualOccuredBeforeActionValueHandle,
                                            isActualOccuredBeforeActionValue
                                            );

                                        // The check is evaluated with isUpper false, so the final
                                        // rising stroke looks at the lower contact.
                                        bool isStableOfGetAutoTimeout = this.WaitRealReferencePressureUntil(x =>
                                        {
                                            isAllSwitchActioned.Item2 = isAllSwitchActioned.Item1(pressureController, checkShakeTimes, checkShakePeriod, 1, currentStroke.Stroke, isThreeAdjustment, isUpper);
                                            return this.isStable || isAllSwitchActioned.Item2 || isRealPressureWentThroughTarget.Item2;
                                        }, waitTimeUsingTestMode, stepInterval);

                                        if (!isStableOfGetAutoTimeout) return;

                                        if (isRealPressureWentThroughTarget.Item2)
                                        {
                                            this.PauseLowSpeedControl(pressureController);
                                            AskForModifyChangeRateRange(out isNeedLowSpeedControl);
                                        }
                                        if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                        {
                                            break;
                                        }
                                        #endregion
                                    }
                                    while (isNeedLowSpeedControl);

                                    if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                    {
                                        pointIndex -= 1;
                                        continue;
                                    }

                                    #region [停止步进控制]
                                    if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance is IStepPressureController)
                                    {
                                        this.StopStepControl();
                                    }
                                    #endregion

                                    //执行完后，统一判定实际动作
                                    this.GetMaxActionOccuredVlaue(currentStroke, isThreeAdjustment, isUpper, out lowerMaxActionOccuredValue);

                                    // Both entries of the point get their finish time only after
                                    // all four strokes have completed.
                                    for (int ui = 0; ui < this.UUTTestPanels.Count; ui++)
                                    {
                                        ISO17025_DialPressureGauge_TestData testData = this.UUTTestPanels[ui].UUTTestData as ISO17025_DialPressureGauge_TestData;
                                        testData.ElectricContactPressureData[pointIndex * 2].FinishTestDate = System.DateTime.Now;
                                        testData.ElectricContactPressureData[pointIndex * 2 + 1].FinishTestDate = System.DateTime.Now;
                                    }

                                    // A pause requested after the finish times are written still
                                    // sends the loop round the same point. The point is then
                                    // measured again and its times are stamped again.
                                    if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                    {
                                        pointIndex -= 1;
                                        continue;
                                    }
                                }
                                #endregion
                            }
                        }
                        #endregion
                        #region [微调模式AD]
                        else
                        {
                            // The other adjustment mode measures one contact per point, with one
                            // falling and one rising stroke. isUpper stays false throughout, and
                            // the column headers are not rebuilt per point.
                            isThreeAdjustment = false;
                            isUpper = false;
                            for (int pointIndex = 0; pointIndex < eCalProfile.ElectricContactSetPointNumber; pointIndex++)
                            {
                                // PointIndex is published before the pause check, as in
                                // three-adjustment mode.
                                this.PointIndex = pointIndex;

                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                {
                                    this.SetPauseStatus();
                                }
                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping)
                                {
                                    return;
                                }

                                this.ProgramStatus = Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Calibrating;

                                #region 控制压力到对应于最大测试距离的压力

                                if (this.WorkingPressureController == null || this.WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    this.PressureControllerStableState = this.PressureControllerControlState = false;
                                }
                                else
                                {
                                    //压力控制器开启缓慢控制模式
                                    if (!this.SetSlewrate(SlewRateMode.Low)) return;

                                    #region 接近方向
                                    Pressure firstStabilizedPressure = ZERO_PRESSURE;//首次设定目标
                                    if (!this.CalibrationProfile.Range.Contains(ZERO_PRESSURE))
                                    {
                                        double nearstPressure = this._StrokeHelper.GetTheNearestOne(ZERO_PRESSURE.P, new List<double>() { this.CalibrationProfile.Range.Down.P, this.CalibrationProfile.Range.Up.P });
                                        firstStabilizedPressure = new Pressure(nearstPressure, this.CalibrationProfile.Range.Unit.Name);
                                    }
                                    firstStabilizedPressure = this.VacuumTargetPressureHandle(firstStabilizedPressure);
                                    // A rejected first target ends the run here too.
                                    bool isSetSuccessful = this.SetTargetPressure(firstStabilizedPressure);
                                    if (!isSetSuccessful) return;
                                    System.Threading.Thread.Sleep(100);
                                    //这边得再检查一下压力控制器所显示的压力单位是否与校验单位不一致，导致正压跟负压来回跳空问题
                                    MeasureValue.PressureControllerMeasureValue runningValue = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                                    runningValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(runningValue.CurrentPressure.P, runningValue.CurrentPressure.Unit, this.CalibrationProfile.Range.Unit), this.CalibrationProfile.Range.Unit.Name);
                                    this.RealControllerValue = runningValue;

                                    // As in the other mode, this wait does not check for pause.
                                    // Only test mode, a stop, stability or closeness ends it.
                                    while (true)
                                    {
                                        if (SystemTestDevice.IsTestMode) break;
                                        if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping) return;
                                        // The value passed is again 0.1, the 100 ms interval
                                        // expressed in seconds.
                                        DispatcherSleeper.Sleep(TimeSpan.FromMilliseconds(100).TotalSeconds);
                                        if (this._SwitchHelper.IsRealControllerStable() || this._SwitchHelper.IsRealReferencePressureCloseToTarget(firstStabilizedPressure, this.CalibrationProfile.Range.GetSpan() * 0.05))
                                        {
                                            (this.WorkingPressureController.CommInstance as IPressureController).SetMeasureMode();
                                            break;
                                        }
                                    }
                                    #endregion

                                }

                                #region 初始化测试数据
                                for (int ui = 0; ui < this.UUTTestPanels.Count; ui++)
                                {
                                    ISO17025_DialPressureGauge_TestData testData = this.UUTTestPanels[ui].UUTTestData as ISO17025_DialPressureGauge_TestData;
                                    // In the other adjustment mode each contact point has exactly
                                    // one entry, so the index is the point index itself rather
                                    // than 2k.
                                    testData.ElectricContactPressureData[pointIndex].StartTestDate = System.DateTime.Now;
                                    testData.ElectricContactPressureData[pointIndex].FinishTestDate = null;
                                }
                                #endregion

                                // The stroke is planned from the current reference pressure
                                // towards the single setting of this point.
                                Pressure startPressure = this.RealReferencePressure;
                                
                                //1 负向判定
                                Cal2.MetrologyBase.PressureSwitchTestStroke currentStroke = this._StrokeHelper.CalculateStrokeInfo(TestStroke.Down, startPressure.P, eCalProfile.ElectricContactSetPoints[pointIndex].SetPoint);

                                #endregion

                                // This is checked after the approach, as in three-adjustment mode.
                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                {
                                    this.SetPauseStatus();
                                }
                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping)
                                {
                                    return;
                                }

                                // The single setting becomes the target, and testPointCount
                                // restarts at zero.
                                this.CurrentSetPoint = eCalProfile.ElectricContactSetPoints[pointIndex];//设定点为目标
                                this.testPointCount = 0;

                                foreach (ISO17025_ElectricContactTestPanelViewModel testPanel in this.UUTTestPanels)
                                {
                                    testPanel.IsConfirmUUTValue = false;
                                }

                                for (int ui = 0; ui < this.UUTTestPanels.Count; ui++)
                                {
                                    ISO17025_DialPressureGauge_TestData testData = this.UUTTestPanels[ui].UUTTestData as ISO17025_DialPressureGauge_TestData;
                                    // Readings from both strokes of the point go to the entry at
                                    // pointIndex.
                                    testData.SelectedElectricContactData = testData.ElectricContactPressureData[pointIndex];
                                }

                                // Only a pause is checked here. A stop was checked just above and
                                // is checked again inside the pressure waits.
                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                {
                                    pointIndex -= 1;
                                    continue;
                                }

                                //根据主测的压力值，连动其他支路的工作压力
                                this.GetWorkingSolutionDevice(this.CurrentSetPoint);

                                // isDnNeedLowSpeedControl is the retry flag for both the falling
                                // and the rising do-while of this point.
                                Pressure fromPressure = Pressure.Empty;
                                Pressure targetPressure = Pressure.Empty;
                                double downMaxActionOccuredValue = double.NaN;
                                bool isDnNeedLowSpeedControl = false;

                                //负向方向
                                currentStroke = this._StrokeHelper.CalculateStrokeInfo(TestStroke.Down, currentStroke);

                                #region [按反方向连续测试直到所有开关都发生动作而停止]
                                // In the falling stroke the pressure is pre-positioned near the
                                // setting, the switches are reset, and the sweep runs at Middle
                                // rate until all switches act. The stroke is repeated only when
                                // the user asks for low-speed control.
                                do
                                {
                                    isDnNeedLowSpeedControl = false;
                                    // The first reset clears the flags before pre-positioning, and
                                    // the second reset after the approach clears anything set
                                    // along the way.
                                    this.ResetAllSwitchStatus(isUpper);

                                    #region 开启自动控制压力（或把点数手动递减）
                                    if (this.WorkingPressureController == null || this.WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        this.PressureControllerStableState = this.PressureControllerControlState = false;
                                    }
                                    else
                                    {
                                        //压力控制器开启矩阵
                                        if (!this.SetSlewrate(SlewRateMode.Low)) return;

                                        this._StrokeHelper.TryGetSlewRateLowNearPressure(out targetPressure, currentStroke, this.CurrentSetPoint.SetPoint, electricContactDetectAreaMargin * 2, this.CalibrationProfile.Range);
                                        //将有可能存在真空校验范围内的压力值结合真空判定偏移
                                        targetPressure = this.VacuumTargetPressureHandle(targetPressure);
                                        targetPressure = this.ZeroTargetPressureHandle(targetPressure);
                                        this.SetTargetPressure(targetPressure);

                                        System.Threading.Thread.Sleep(100);
                                        //这边得再检查一下压力控制器所显示的压力单位是否与校验单位不一致，导致正压跟负压来回跳空问题
                                        MeasureValue.PressureControllerMeasureValue runningValue = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                                        runningValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(runningValue.CurrentPressure.P, runningValue.CurrentPressure.Unit, this.CalibrationProfile.Range.Unit), this.CalibrationProfile.Range.Unit.Name);
                                        this.RealControllerValue = runningValue;

                                        // Unlike three-adjustment mode, this approach wait does
                                        // not watch the switch flags. It ends only on stability,
                                        // closeness, a pause, test mode or a stop.
                                        while (true)
                                        {
                                            if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing) break;
                                            if (SystemTestDevice.IsTestMode) break;
                                            if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping) return;
                                            if (this._SwitchHelper.IsRealControllerStable() || this._SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, 0.1 * electricContactDetectAreaMargin)) break;

                                            System.Threading.Thread.Sleep(100);
                                        }

                                        if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing) break;
                                    }
                                    #endregion

                                    // The switches are reset again after pre-positioning, so a
                                    // switch that acted during the approach is not counted as the
                                    // switching value.
                                    this.ResetAllSwitchStatus(isUpper);

                                    #region 动作值计算
                                    if (this.WorkingPressureController != null && (!this.WorkingPressureController.CommInstance.IsVirtualed))
                                    {
                                        if (!this.SetSlewrate(SlewRateMode.Middle)) return;
                                        // The extra far-point candidate again comes from
                                        // PressureRangeUpperTargetPressureHandle, with both vacuum
                                        // and zero handling applied.
                                        Pressure cvTarget = this.PressureRangeUpperTargetPressureHandle();
                                        List<double> farPoints = new List<double>() { this.CalibrationProfile.Range.Down.P, this.CalibrationProfile.Range.Up.P, cvTarget.P };
                                        this._StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke, this.RealReferencePressure.P, farPoints, this.CalibrationProfile.Range.Unit.Name);
                                        targetPressure = this.VacuumTargetPressureHandle(targetPressure);//将有可能存在真空校验范围内的压力值结合真空判定偏移
                                        targetPressure = this.ZeroTargetPressureHandle(targetPressure);
                                        fromPressure = this.RealReferencePressure;

                                        if (this.WorkingPressureController.CommInstance is IStepPressureController)
                                        {
                                            bool isRise = currentStroke.Sign >= 0;
                                            // true marks the first stroke of the point, as in
                                            // three-adjustment mode.
                                            this.StartStepControl(isRise, true);
                                        }
                                        else
                                        {
                                            this.SetTargetPressure(targetPressure);
                                        }
                                    }
                                    #endregion

                                    #region 动作确认

                                    bool isAllSwitchActiond = false;
                                    Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool> antiShakeHandle = this.IsAllSwitchActionedAntiShake;
                                    ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool> isAllSwitchActioned =
                                        new ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool>(
                                        antiShakeHandle,
                                        isAllSwitchActiond
                                        );

                                    bool isActualOccuredBeforeActionValue = false;
                                    Func<Pressure, Pressure, bool> isActualOccuredBeforeActionValueHandle = _SwitchHelper.IsRealReferencePressureWentThroughTarget;
                                    ReferenceTuple<Func<Pressure, Pressure, bool>, bool> isRealPressureWentThroughTarget =
                                        new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(
                                        isActualOccuredBeforeActionValueHandle,
                                        isActualOccuredBeforeActionValue
                                        );

                                    bool isStableOfGetAutoTimeout = this.WaitRealReferencePressureUntil(x =>
                                    {
                                        // In this mode, isThreeAdjustment and isUpper are both
                                        // false on every call.
                                        isAllSwitchActioned.Item2 = isAllSwitchActioned.Item1(pressureController, checkShakeTimes, checkShakePeriod, 1, currentStroke.Stroke, isThreeAdjustment, isUpper);
                                        return this.isStable || isAllSwitchActioned.Item2 || isRealPressureWentThroughTarget.Item2;
                                    }, waitTimeUsingTestMode, stepInterval);

                                    if (!isStableOfGetAutoTimeout) return;

                                    if (isRealPressureWentThroughTarget.Item2)
                                    {
                                        this.PauseLowSpeedControl(pressureController);
                                        // The user's answer sets the retry flag of the falling
                                        // loop.
                                        AskForModifyChangeRateRange(out isDnNeedLowSpeedControl);
                                    }
                                    if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                    {
                                        break;
                                    }
                                    #endregion
                                }
                                while (isDnNeedLowSpeedControl);
                                #endregion

                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                {
                                    pointIndex -= 1;
                                    continue;
                                }

                                #region [停止步进控制]
                                if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance is IStepPressureController)
                                {
                                    this.StopStepControl();
                                }
                                #endregion

                                #region 计算动作值
                                //执行完后，统一判定实际动作
                                this.GetMaxActionOccuredVlaue(currentStroke, isThreeAdjustment, isUpper, out downMaxActionOccuredValue);
                                #endregion

                                //正向方向
                                currentStroke = this._StrokeHelper.CalculateStrokeInfo(TestStroke.Up, currentStroke);
                                // The rising stroke fills the same entry. It starts from the
                                // falling switching value plus the pre-position offset.
                                do
                                {
                                    isDnNeedLowSpeedControl = false;
                                    this.ResetAllSwitchStatus(isUpper);

                                    #region 前置压力方向
                                    if (this.WorkingPressureController == null || this.WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        this.PressureControllerStableState = this.PressureControllerControlState = false;
                                    }
                                    else
                                    {
                                        if (!this.SetSlewrate(SlewRateMode.Low)) return;

                                        // This applies the pre-position offset to the switching
                                        // value from the falling stroke. With a 0–10 range and a
                                        // 1.6 % direct-operated gauge, a switch at 4.00 gives a
                                        // target of 4.16, rounded to
                                        // PressureControllerDigitDecimals.
                                        if (pgInfo.InstrumentType == ElectricContactPressureGaugeType.DirectOperated) downMaxActionOccuredValue += Math.Abs(pgInfo.Range.Up.P - pgInfo.Range.Down.P) * pgInfo.Accuracy.FSPercent * 0.01;
                                        else downMaxActionOccuredValue += Math.Abs(pgInfo.Range.Up.P - pgInfo.Range.Down.P) * 0.01;
                                        targetPressure = new Pressure(Cal2.Util.DecimalDigitsRound.RoundDouble(downMaxActionOccuredValue, this.PressureControllerDigitDecimals), this.CalibrationProfile.Range.Unit.Name);
                                        this.SetTargetPressure(targetPressure);

                                        System.Threading.Thread.Sleep(100);
                                        //这边得再检查一下压力控制器所显示的压力单位是否与校验单位不一致，导致正压跟负压来回跳空问题
                                        MeasureValue.PressureControllerMeasureValue runningValue = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                                        runningValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(runningValue.CurrentPressure.P, runningValue.CurrentPressure.Unit, this.CalibrationProfile.Range.Unit), this.CalibrationProfile.Range.Unit.Name);
                                        this.RealControllerValue = runningValue;

                                        while (true)
                                        {
                                            if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing) break;
                                            if (SystemTestDevice.IsTestMode) break;
                                            if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping) return;
                                            // This is the same direct comparison as in
                                            // three-adjustment mode, and a null reference reading
                                            // never counts as close.
                                            if (this._SwitchHelper.IsRealControllerStable() || (this.RealReferencePressure != null && Math.Abs((this.RealReferencePressure - targetPressure).P) < 0.1 * electricContactDetectAreaMargin)) break;

                                            System.Threading.Thread.Sleep(100);
                                        }

                                        if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing) break;
                                    }
                                    #endregion

                                    // The same second reset applies before the rising stroke.
                                    this.ResetAllSwitchStatus(isUpper);

                                    #region 动作值计算
                                    if (this.WorkingPressureController != null && (!this.WorkingPressureController.CommInstance.IsVirtualed))
                                    {
                                        if (!this.SetSlewrate(SlewRateMode.Middle)) return;
                                        // This far target is limited only by the range, with no
                                        // extra candidate.
                                        this._StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke, this.RealReferencePressure.P, this.CalibrationProfile.Range);
                                        targetPressure = this.VacuumTargetPressureHandle(targetPressure);
                                        targetPressure = this.ZeroTargetPressureHandle(targetPressure);
                                        fromPressure = this.RealReferencePressure;

                                        if (this.WorkingPressureController.CommInstance is IStepPressureController)
                                        {
                                            bool isRise = currentStroke.Sign >= 0;
                                            // false, because this is the second stroke of the
                                            // point.
                                            this.StartStepControl(isRise, false);
                                        }
                                        else if (!this.SetTargetPressure(targetPressure)) return;
                                    }
                                    #endregion

                                    #region 动作确认

                                    bool isAllSwitchActiond = false;
                                    Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool> antiShakeHandle = this.IsAllSwitchActionedAntiShake;
                                    ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool> isAllSwitchActioned =
                                        new ReferenceTuple<Func<IPressureController, int, TimeSpan, int, TestStroke, bool, bool, bool>, bool>(
                                        antiShakeHandle,
                                        isAllSwitchActiond
                                        );

                                    bool isActualOccuredBeforeActionValue = false;
                                    Func<Pressure, Pressure, bool> isActualOccuredBeforeActionValueHandle = _SwitchHelper.IsRealReferencePressureWentThroughTarget;
                                    ReferenceTuple<Func<Pressure, Pressure, bool>, bool> isRealPressureWentThroughTarget =
                                        new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(
                                        isActualOccuredBeforeActionValueHandle,
                                        isActualOccuredBeforeActionValue
                                        );

                                    bool isStableOfGetAutoTimeout = this.WaitRealReferencePressureUntil(x =>
                                    {
                                        isAllSwitchActioned.Item2 = isAllSwitchActioned.Item1(pressureController, checkShakeTimes, checkShakePeriod, 1, currentStroke.Stroke, isThreeAdjustment, isUpper);
                                        return this.isStable || isAllSwitchActioned.Item2 || isRealPressureWentThroughTarget.Item2;
                                    }, waitTimeUsingTestMode, stepInterval);

                                    if (!isStableOfGetAutoTimeout) return;

                                    if (isRealPressureWentThroughTarget.Item2)
                                    {
                                        this.PauseLowSpeedControl(pressureController);
                                        // The answer sets the same flag, which now controls the
                                        // rising loop.
                                        AskForModifyChangeRateRange(out isDnNeedLowSpeedControl);
                                    }
                                    if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                    {
                                        break;
                                    }
                                    #endregion
                                }
                                while (isDnNeedLowSpeedControl);

                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                {
                                    pointIndex -= 1;
                                    continue;
                                }

                                #region [停止步进控制]
                                if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance is IStepPressureController)
                                {
                                    this.StopStepControl();
                                }
                                #endregion

                                // The rising result overwrites the falling value in the local,
                                // which is not read again before the next point.
                                this.GetMaxActionOccuredVlaue(currentStroke, isThreeAdjustment, isUpper, out downMaxActionOccuredValue);

                                for (int ui = 0; ui < this.UUTTestPanels.Count; ui++)
                                {
                                    ISO17025_DialPressureGauge_TestData testData = this.UUTTestPanels[ui].UUTTestData as ISO17025_DialPressureGauge_TestData;
                                    // The single entry gets its finish time only after both
                                    // strokes have completed.
                                    testData.ElectricContactPressureData[pointIndex].FinishTestDate = System.DateTime.Now;
                                }

                                // A pause after the finish time is written still repeats the
                                // point.
                                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                                {
                                    pointIndex -= 1;
                                    continue;
                                }
                            }
                        }
                        #endregion

                        // Only the multiplex case turned data collection on at the start of manual
                        // mode, so only it turns collection off again.
                        if (this.EnabledPressureMultiplexSwitch)
                        {
                            for (int i = 0; i < this.UUTTestPanels.Count; i++)
                            {
                                ISO17025_ElectricContactTestPanelViewModel testPanel = this.UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel;
                                // Manual collection is turned off again for every panel once all
                                // points are done.
                                testPanel.IsCollectingData = false;//关闭手动收集点数功能
                            }
                        }
                    }
                    #endregion

                    // This is reached after all contact points. A stop or a failure returns
                    // earlier and leaves the flag as it is.
                    this.IsElectricContactPointTestItem = false;
                }

                #region [记录交验的终点时间]
                // Every panel's overall finish time is stamped here, replacing the earlier stamp
                // on panels that failed the calculation check.
                for (int ui = 0; ui < this.UUTTestPanels.Count; ui++)
                {
                    ISO17025_DialPressureGauge_TestData testData = this.UUTTestPanels[ui].UUTTestData as ISO17025_DialPressureGauge_TestData;
                    testData.FinishTestDate = System.DateTime.Now;
                }
                #endregion

                // Finished is set only on this normal path. A return after a stop leaves the
                // status unchanged.
                this.ProgramStatus = Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Finished;
            }
            catch (Cal2.Exceptions.UserException)
            {
                //用户异常不记录
            }
            catch (Exception ex)
            {
                // Exceptions raised while the run is stopping, stopped or finished are not logged.
                // User exceptions are not logged at all.
                if (this.ProgramStatus != Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Finished && this.ProgramStatus != Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopped && this.ProgramStatus != Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping)
                    Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // This runs on every return, pause-free stop and exception, so the step thread
                // never outlives the process.
                this.StopStepControllerThread();
            }
        }
    }
}
