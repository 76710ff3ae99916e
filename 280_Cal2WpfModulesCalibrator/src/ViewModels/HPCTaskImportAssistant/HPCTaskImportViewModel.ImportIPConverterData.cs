/*
 * Turns the measured results of a scanned task for a current-to-pressure converter into saved
 * calibration records. ImportIPConverterData reads the task once if needed. In forward mode it
 * builds one record per selected result; in reverse mode it merges the first selected as-found
 * result and the first selected as-left result into a single record. For every record it fills
 * round-trip set-point entries per cycle and point, runs Calculate on the filled data sets, saves
 * through SaveToDataCenterAndDUT, appends the record number to the caller's recordNos and raises
 * ImportTaskCount. All of this goes through the class-level calibrationRecord: InliCommonRecord
 * runs first, then CommonIPConverterRecord replaces calibrationRecord, and only then are the data
 * lists filled.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.Calibrator.Views;
using Cal2.Wpf.Modules.LabDevices;
using Selbera.Comm.Devices.HPCTask;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Common;
using Selbera.Domain;
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// import all IPConverter Data Result above one
        /// </summary>
        private void ImportIPConverterData(ScanedTask taskSelect, Cal2.DomainModel.TestConfiguration.LabDevice lab, bool mode, ref string recordNos)
        {
            // Any exception below ends the whole import of this task; the catch block reports the
            // device by name and logs the error, and records already saved in earlier loop passes
            // stay saved.
            try
            {
                // The instrument is read from the scanned task. The catch block reads the same
                // TaskInstrument property again to name the device in its message.
                DIInstrumentPressure diInsPress = null;
                diInsPress = taskSelect.TaskInstrument;

                // Without an instrument there is nothing to map the readings onto, so the task is
                // skipped silently and nothing is counted.
                if (diInsPress == null)
                    return;

                // This cast yields null for any instrument that is not a current-to-pressure
                // converter; the unit lookups further down read through it.
                DIInstrumentIPConverter DIIPConverter = diInsPress as DIInstrumentIPConverter;

                // The three result holders start as empty objects, not null. In reverse mode a
                // side that is not selected keeps its empty object, so resultFirst can still be
                // dereferenced when the module-info source is chosen, even if only as-left was
                // selected.
                DITestResultInfo resultFirst = new DITestResultInfo();
                // In reverse mode this holds the as-left result, and it is replaced only when a
                // selected item is found in LeftResultList.
                DITestResultInfo resultSecond = new DITestResultInfo();
                // Used only in forward mode; it is replaced for each listed item inside the loop.
                DITestResultInfo oneResult = new DITestResultInfo();

                #region 读取多个结果

                // The result lists below are filled by reading the task, so this has to run before
                // they are walked; reading happens only once per task.
                if (!taskSelect.IsHaveReadTask)
                {
                    readTask(taskSelect);
                }

                // True means the result has no usable descending run, so each point is stored
                // one-way with its descending values copied from the ascending ones.
                bool bDescExist = false;

                #region 正测
                // In forward mode every selected result becomes its own record. In reverse mode at
                // most one as-found and one as-left result are merged into a single record.
                if (!mode)
                {
                    // An empty result list prepares and saves nothing, so recordNos and
                    // ImportTaskCount keep the values they had on entry.
                    if (taskSelect.ResultList.Count > 0)
                    {
                        // Each listed item is handled on its own, and each selected item yields
                        // its own saved record. With three selected items, three bracketed record
                        // numbers are appended and ImportTaskCount rises by three.
                        foreach (var item in taskSelect.ResultList)
                        {
                            // Both per-item values are reset so that nothing from the previous
                            // item carries over, in particular a one-way flag set by an earlier
                            // result.
                            oneResult = new DITestResultInfo();
                            // Starting at false assumes a round trip until the array check below
                            // decides otherwise.
                            bDescExist = false;
                            // The record is prepared for every listed item, even unselected ones,
                            // before the selection check.
                            InliCommonRecord(lab, item);

                            // Unselected items stop here after their record preparation, and
                            // nothing is saved or counted for them.
                            if (item.IsSelected)
                            {
                                // A null result ends the whole method, not just this item, so
                                // later selected items are not imported; records saved earlier in
                                // the loop are kept.
                                oneResult = GetTaskAResult(item.TaskResultInstance.Id);
                                // This return leaves IsTaskResultImported unchanged and shows no
                                // message, unlike the exception path in the catch block.
                                if (oneResult == null)
                                    return;

                                // The descending run counts as present only when both input arrays
                                // exist and have the same length. For example, 5 up readings and 0
                                // down readings fall back to one-way.
                                if (oneResult.ProcessDatas[0].InputUpDatas != null && oneResult.ProcessDatas[0].InputDownDatas != null && oneResult.ProcessDatas[0].InputDownDatas.Length == oneResult.ProcessDatas[0].InputUpDatas.Length)
                                {
                                    // Only the first cycle's input arrays decide this. The
                                    // resulting flag then governs every cycle, and the output
                                    // arrays are never compared.
                                    bDescExist = false;
                                }
                                else
                                {
                                    // For example, 5 up readings with a null down array, or 5 up
                                    // readings with 4 down readings, both land here and make the
                                    // whole result one-way.
                                    bDescExist = true;
                                }

                                // The standard module info has to be set before the record is
                                // built from this result.
                                InitCDPModuleInfo(oneResult.InputStandardInfos);

                                // The current record goes in and the returned record replaces it,
                                // so everything below writes into the AsFoundData and AsLeftData
                                // of the object CommonIPConverterRecord returns.
                                calibrationRecord = CommonIPConverterRecord(calibrationRecord, DIIPConverter, oneResult);

                                // Only in calibration mode, or under the ISO17025 standard, is the
                                // result split into as-found and as-left. Otherwise all readings
                                // go into as-found only.
                                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    // For a Loop result the measured readings belong to as-left.
                                    // As-found still gets one entry per point and cycle, but with
                                    // set points only and no readings.
                                    if (oneResult.ResultType == TaskResultTypes.Loop)
                                    {
                                        ((JJG23_1989_TestData)(calibrationRecord.AsLeftData)).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                                        // ProcessDatas is indexed by cycle, so it must hold at
                                        // least Repeats entries. Each cycle adds one entry per
                                        // calibration point; for example 3 cycles of 5 points give
                                        // 15 entries.
                                        for (int repeat = 0; repeat < oneResult.Repeats; repeat++)
                                        {
                                            // Readings come from ProcessDatas by cycle index,
                                            // while all cycles share the same set points through
                                            // CalPoints.
                                            DITestProcessData pressData = oneResult.ProcessDatas[repeat];
                                            // CalPoints alone sets how many entries each cycle
                                            // produces. The reading arrays are indexed to match it
                                            // and are never used to size the loop.
                                            for (int i = 0; i < oneResult.CalPoints.Length; i++)
                                            {
                                                // Each entry gets its own point object, so a set
                                                // point or unit on one entry never affects another.
                                                CalibrationPointInfo calPoint = new CalibrationPointInfo();
                                                // Sequence numbers are 1-based while the arrays are
                                                // 0-based.
                                                calPoint.SequenceNumber = i + 1;
                                                // Every point is labelled with the converter's input
                                                // unit; the output side's unit is not consulted
                                                // here.
                                                calPoint.Unit = DIIPConverter.InputInfo.Unit.Name;
                                                // Set points arrive as floats and are widened to
                                                // double through floatToDouble before they are
                                                // stored.
                                                double calPoints = floatToDouble(oneResult.CalPoints[i]);
                                                calPoint.SetPoint = calPoints;
                                                // Each entry is created once per point and cycle and
                                                // is added to exactly one data set's list below.
                                                RoundTripIPConvertersSetPointData RTIPSData = new RoundTripIPConvertersSetPointData();
                                                // In the round-trip case each direction keeps its
                                                // own measured readings.
                                                if (!bDescExist)
                                                {
                                                    // TestData links the entry back to the data set
                                                    // whose PressureData list it joins, here AsLeftData.
                                                    RTIPSData.TestData = calibrationRecord.AsLeftData;
                                                    RTIPSData.CalibrationPoint = calPoint;
                                                    RTIPSData.SequenceNumber = i + 1;
                                                    // The up and down arrays are read at the same index
                                                    // as the calibration point, so each must be at least
                                                    // as long as CalPoints.
                                                    RTIPSData.AscRefValue = pressData.InputUpDatas[i];
                                                    // The down readings use the same index as the up
                                                    // readings, so index i means the same set point in
                                                    // both directions.
                                                    RTIPSData.DescRefValue = pressData.InputDownDatas[i];
                                                    // Reference values come from the input arrays and
                                                    // unit-under-test values from the output arrays, in
                                                    // both directions.
                                                    RTIPSData.AscUUTValue = pressData.OutputUpDatas[i];
                                                    RTIPSData.DescUUTValue = pressData.OutputDownDatas[i];
                                                    // This writes the value calPoint already received
                                                    // when it was created, since CalibrationPoint is
                                                    // that same object.
                                                    RTIPSData.CalibrationPoint.SequenceNumber = i + 1;
                                                    // CycleIndex stays 0-based, unlike SequenceNumber;
                                                    // the second cycle's third point gets CycleIndex 1
                                                    // and SequenceNumber 3.
                                                    RTIPSData.CycleIndex = repeat;
                                                    ((JJG23_1989_TestData)(calibrationRecord.AsLeftData)).PressureData.Add(RTIPSData);
                                                }
                                                else
                                                {
                                                    // The division method is switched to one-way
                                                    // whenever the descending run is missing. It is
                                                    // written again on every point, which has the same
                                                    // effect as writing it once.
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;                                                
                                                    // In the one-way case the entry still links to
                                                    // as-left, as in the round-trip branch; only the
                                                    // descending values differ.
                                                    RTIPSData.TestData = calibrationRecord.AsLeftData;
                                                    RTIPSData.CalibrationPoint = calPoint;
                                                    RTIPSData.SequenceNumber = i + 1;
                                                    RTIPSData.AscRefValue = pressData.InputUpDatas[i];
                                                    // With no descending data, the ascending values are
                                                    // mirrored so that any later calculation over
                                                    // descending values sees the same numbers.
                                                    RTIPSData.DescRefValue = RTIPSData.AscRefValue;
                                                    // The output up reading is mirrored in the same way,
                                                    // so one reading serves as the UUT value for both
                                                    // directions at this point.
                                                    RTIPSData.AscUUTValue = pressData.OutputUpDatas[i];
                                                    RTIPSData.DescUUTValue = RTIPSData.AscUUTValue;
                                                    RTIPSData.CalibrationPoint.SequenceNumber = i + 1;
                                                    RTIPSData.CycleIndex = repeat;
                                                    ((JJG23_1989_TestData)(calibrationRecord.AsLeftData)).PressureData.Add(RTIPSData);
                                                }
                                            }
                                        }

                                        ((JJG23_1989_TestData)(calibrationRecord.AsFoundData)).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                                        // The as-found entries mirror the as-left layout in points
                                        // and cycles but carry no readings for a Loop result.
                                        for (int repeat = 0; repeat < oneResult.Repeats; repeat++)
                                        {
                                            // Both lists use the same CalPoints and Repeats, so
                                            // as-found and as-left line up one to one by cycle and
                                            // sequence number.
                                            for (int i = 0; i < oneResult.CalPoints.Length; i++)
                                            {
                                                CalibrationPointInfo calPoint = new CalibrationPointInfo();
                                                calPoint.SequenceNumber = i + 1;
                                                calPoint.Unit = DIIPConverter.InputInfo.Unit.Name;
                                                double calPoints = floatToDouble(oneResult.CalPoints[i]);
                                                calPoint.SetPoint = calPoints;
                                                RoundTripIPConvertersSetPointData RTIPSData = new RoundTripIPConvertersSetPointData();
                                                // Even without readings, this branch matters,
                                                // because it decides whether as-found is switched to
                                                // one-way.
                                                if (!bDescExist)
                                                {
                                                    // A placeholder gets only its link, point, sequence
                                                    // number and cycle; its reading properties stay as
                                                    // the new object holds them.
                                                    RTIPSData.TestData = calibrationRecord.AsFoundData;
                                                    RTIPSData.CalibrationPoint = calPoint;
                                                    RTIPSData.SequenceNumber = i + 1;
                                                    RTIPSData.CalibrationPoint.SequenceNumber = i + 1;
                                                    RTIPSData.CycleIndex = repeat;
                                                    ((JJG23_1989_TestData)(calibrationRecord.AsFoundData)).PressureData.Add(RTIPSData);
                                                }
                                                else
                                                {
                                                    // Switching as-found to one-way as well keeps both
                                                    // data sets of this record on the same division
                                                    // method.
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    RTIPSData.TestData = calibrationRecord.AsFoundData;
                                                    RTIPSData.CalibrationPoint = calPoint;
                                                    RTIPSData.SequenceNumber = i + 1;
                                                    RTIPSData.CalibrationPoint.SequenceNumber = i + 1;
                                                    RTIPSData.CycleIndex = repeat;
                                                    ((JJG23_1989_TestData)(calibrationRecord.AsFoundData)).PressureData.Add(RTIPSData);
                                                }
                                            }
                                        }
                                    }
                                    else if (oneResult.ResultType == TaskResultTypes.TODOWN)
                                    {
                                        ((JJG23_1989_TestData)(calibrationRecord.AsFoundData)).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                                        for (int repeat = 0; repeat < oneResult.Repeats; repeat++)
                                        {
                                            DITestProcessData pressData = oneResult.ProcessDatas[repeat];
                                            // The loop has the same shape as the Loop branch; only
                                            // the target data set is different.
                                            for (int i = 0; i < oneResult.CalPoints.Length; i++)
                                            {
                                                CalibrationPointInfo calPoint = new CalibrationPointInfo();
                                                calPoint.SequenceNumber = i + 1;
                                                calPoint.Unit = DIIPConverter.InputInfo.Unit.Name;
                                                double calPoints = floatToDouble(oneResult.CalPoints[i]);
                                                calPoint.SetPoint = calPoints;
                                                RoundTripIPConvertersSetPointData RTIPSData = new RoundTripIPConvertersSetPointData();
                                                if (!bDescExist)
                                                {
                                                    // Entries link to AsFoundData, because this result
                                                    // type records its readings as found.
                                                    RTIPSData.TestData = calibrationRecord.AsFoundData;
                                                    RTIPSData.CalibrationPoint = calPoint;
                                                    RTIPSData.SequenceNumber = i + 1;
                                                    RTIPSData.AscRefValue = pressData.InputUpDatas[i];
                                                    RTIPSData.DescRefValue = pressData.InputDownDatas[i];
                                                    RTIPSData.AscUUTValue = pressData.OutputUpDatas[i];
                                                    RTIPSData.DescUUTValue = pressData.OutputDownDatas[i];
                                                    RTIPSData.CalibrationPoint.SequenceNumber = i + 1;
                                                    RTIPSData.CycleIndex = repeat;
                                                    ((JJG23_1989_TestData)(calibrationRecord.AsFoundData)).PressureData.Add(RTIPSData);
                                                }
                                                else
                                                {                                                   
                                                    // As-found becomes one-way at the first point of the
                                                    // first cycle and stays so for the whole list.
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    RTIPSData.TestData = calibrationRecord.AsFoundData;
                                                    RTIPSData.CalibrationPoint = calPoint;
                                                    RTIPSData.SequenceNumber = i + 1;
                                                    RTIPSData.AscRefValue = pressData.InputUpDatas[i];
                                                    // The descending reference equals the ascending one
                                                    // at every point, as in the Loop branch.
                                                    RTIPSData.DescRefValue = RTIPSData.AscRefValue;
                                                    RTIPSData.AscUUTValue = pressData.OutputUpDatas[i];
                                                    RTIPSData.DescUUTValue = RTIPSData.AscUUTValue;
                                                    RTIPSData.CalibrationPoint.SequenceNumber = i + 1;
                                                    RTIPSData.CycleIndex = repeat;
                                                    ((JJG23_1989_TestData)(calibrationRecord.AsFoundData)).PressureData.Add(RTIPSData);
                                                }
                                            }
                                        }

                                        ((JJG23_1989_TestData)(calibrationRecord.AsLeftData)).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                                        // As-left gets placeholder entries with the same point and
                                        // cycle layout but no readings.
                                        for (int repeat = 0; repeat < oneResult.Repeats; repeat++)
                                        {
                                            // As-left placeholders follow the set points of this
                                            // same result, with one entry per point and cycle.
                                            for (int i = 0; i < oneResult.CalPoints.Length; i++)
                                            {
                                                CalibrationPointInfo calPoint = new CalibrationPointInfo();
                                                calPoint.SequenceNumber = i + 1;
                                                calPoint.Unit = DIIPConverter.InputInfo.Unit.Name;
                                                double calPoints = floatToDouble(oneResult.CalPoints[i]);
                                                calPoint.SetPoint = calPoints;
                                                RoundTripIPConvertersSetPointData RTIPSData = new RoundTripIPConvertersSetPointData();
                                                // This branch only decides whether as-left becomes
                                                // one-way; neither side copies readings here.
                                                if (!bDescExist)
                                                {
                                                    RTIPSData.TestData = calibrationRecord.AsLeftData;
                                                    RTIPSData.CalibrationPoint = calPoint;
                                                    RTIPSData.SequenceNumber = i + 1;
                                                    RTIPSData.CalibrationPoint.SequenceNumber = i + 1;
                                                    RTIPSData.CycleIndex = repeat;
                                                    ((JJG23_1989_TestData)(calibrationRecord.AsLeftData)).PressureData.Add(RTIPSData);
                                                }
                                                else
                                                {
                                                    // As-left is made one-way to match as-found when the
                                                    // result has no descending run.
                                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    RTIPSData.TestData = calibrationRecord.AsLeftData;
                                                    RTIPSData.CalibrationPoint = calPoint;
                                                    RTIPSData.SequenceNumber = i + 1;
                                                    RTIPSData.CalibrationPoint.SequenceNumber = i + 1;
                                                    RTIPSData.CycleIndex = repeat;
                                                    ((JJG23_1989_TestData)(calibrationRecord.AsLeftData)).PressureData.Add(RTIPSData);
                                                }
                                            }
                                        }
                                    }

                                    // As-found is calculated first and as-left second, so when
                                    // both exist the record's overall result is the as-left
                                    // result.
                                    if (calibrationRecord.AsFoundData != null)
                                    {
                                        // UUTInfo must be attached before Calculate, because the
                                        // evaluation runs against the data set and not the record.
                                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                                        calibrationRecord.AsFoundData.Calculate();
                                        // This value is provisional whenever as-left is present,
                                        // since the next block overwrites it.
                                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                                    }
                                    // A null data set is skipped, and the record's result then
                                    // comes from the other data set alone.
                                    if (calibrationRecord.AsLeftData != null)
                                    {
                                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                                        calibrationRecord.AsLeftData.Calculate();
                                        // When both data sets exist, this is the result the saved
                                        // record carries, whatever as-found evaluated to.
                                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                                    }

                                    // The record is saved before its number is read, so RecordNo
                                    // is expected to be assigned by the save.
                                    SaveToDataCenterAndDUT(calibrationRecord, DIIPConverter);
                                    // Record numbers accumulate in the caller's string; two
                                    // imports produce "[A]  [B]  ", with two trailing spaces after
                                    // each bracket.
                                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                                    // The count rises only after the save returns, so it counts
                                    // saved records, not listed or selected items.
                                    ImportTaskCount++;
                                }
                                else
                                {
                                    // Symmetric is the starting point here; the one-way branch
                                    // below overrides it when no descending run exists.
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    
                                    ((JJG23_1989_TestData)(calibrationRecord.AsFoundData)).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                                    // Outside calibration mode the result type is not checked, and
                                    // every reading goes into as-found.
                                    for (int repeat = 0; repeat < oneResult.Repeats; repeat++)
                                    {
                                        // Each cycle's arrays come from ProcessDatas by cycle
                                        // index, as in the calibration-mode branches.
                                        DITestProcessData pressData = oneResult.ProcessDatas[repeat];
                                        for (int i = 0; i < oneResult.CalPoints.Length; i++)
                                        {
                                            CalibrationPointInfo calPoint = new CalibrationPointInfo();
                                            calPoint.SequenceNumber = i + 1;
                                            calPoint.Unit = DIIPConverter.InputInfo.Unit.Name;
                                            double calPoints = floatToDouble(oneResult.CalPoints[i]);
                                            calPoint.SetPoint = calPoints;
                                            RoundTripIPConvertersSetPointData RTIPSData = new RoundTripIPConvertersSetPointData();
                                            // In the round-trip case the division method stays
                                            // Symmetric, as set just before the loop.
                                            if (!bDescExist)
                                            {
                                                RTIPSData.TestData = calibrationRecord.AsFoundData;
                                                RTIPSData.CalibrationPoint = calPoint;
                                                RTIPSData.SequenceNumber = i + 1;
                                                // Up and down readings go into as-found at the same
                                                // point index.
                                                RTIPSData.AscRefValue = pressData.InputUpDatas[i];
                                                RTIPSData.DescRefValue = pressData.InputDownDatas[i];
                                                RTIPSData.AscUUTValue = pressData.OutputUpDatas[i];
                                                RTIPSData.DescUUTValue = pressData.OutputDownDatas[i];
                                                RTIPSData.CalibrationPoint.SequenceNumber = i + 1;
                                                RTIPSData.CycleIndex = repeat;
                                                ((JJG23_1989_TestData)(calibrationRecord.AsFoundData)).PressureData.Add(RTIPSData);
                                            }
                                            else
                                            {
                                                // This replaces the Symmetric setting from the first
                                                // point onward, so every entry in the list is
                                                // evaluated as one-way.
                                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                RTIPSData.TestData = calibrationRecord.AsFoundData;
                                                RTIPSData.CalibrationPoint = calPoint;
                                                RTIPSData.SequenceNumber = i + 1;
                                                RTIPSData.AscRefValue = pressData.InputUpDatas[i];
                                                // The descending values copy the ascending ones, so
                                                // both directions carry the same reading.
                                                RTIPSData.DescRefValue = RTIPSData.AscRefValue;
                                                RTIPSData.AscUUTValue = pressData.OutputUpDatas[i];
                                                RTIPSData.DescUUTValue = RTIPSData.AscUUTValue;
                                                RTIPSData.CalibrationPoint.SequenceNumber = i + 1;
                                                RTIPSData.CycleIndex = repeat;
                                                ((JJG23_1989_TestData)(calibrationRecord.AsFoundData)).PressureData.Add(RTIPSData);
                                            }

                                        }
                                    }
                                    // Only as-found is evaluated on this path, so it alone sets
                                    // the record's result.
                                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                                    // As-left is neither filled nor evaluated on this path; it
                                    // keeps whatever the record-building step put there.
                                    calibrationRecord.AsFoundData.Calculate();
                                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;

                                    // The save comes after evaluation, so the stored record
                                    // includes the computed result.
                                    SaveToDataCenterAndDUT(calibrationRecord, DIIPConverter);
                                    // The number is appended in the same bracketed form used on
                                    // the calibration-mode path.
                                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                                    // Counted once per saved record, as on the calibration-mode
                                    // path.
                                    ImportTaskCount++;
                                }
                            }

                        }
                    }
                }
                #endregion
                #region 反测
                else
                {
                    // In reverse mode only the first selected item in each list is used; any
                    // further selections are ignored.
                    bool bAsFoundExist = false;
                    // Each side has its own presence flag and its own one-way flag; bDescExist is
                    // derived from them only after both lists are scanned.
                    bool bAsLeftExist = false;
                    // True means the as-found result lacks a usable descending run, the same
                    // meaning bDescExist has.
                    bool bFoundDescExist = false;
                    // The same meaning as the as-found flag, applied to the as-left result.
                    bool bLeftDescExist = false;
                    // An empty FoundResultList leaves bAsFoundExist false, the same outcome as a
                    // list with nothing selected.
                    if (taskSelect.FoundResultList.Count > 0)
                    {
                        // The loop stops at the first selected item, so when several are selected,
                        // list order decides which result is used.
                        foreach (var item in taskSelect.FoundResultList)
                        {
                            if (item.IsSelected)
                            {
                                bAsFoundExist = true;
                                // The result is fetched by its instance Id, the same lookup
                                // forward mode uses.
                                resultFirst = GetTaskAResult(item.TaskResultInstance.Id);
                                break;
                            }
                        }
                        // The descending check is the same one used in forward mode, but it is
                        // applied separately to the as-found result and the as-left result.
                        if (bAsFoundExist)
                        {
                            // The check is negated here, so the flag turns true only when the
                            // first cycle's input arrays are missing or differ in length.
                            if (!(resultFirst.ProcessDatas[0].InputUpDatas != null && resultFirst.ProcessDatas[0].InputDownDatas != null && resultFirst.ProcessDatas[0].InputDownDatas.Length == resultFirst.ProcessDatas[0].InputUpDatas.Length))
                            {
                                bFoundDescExist = true;
                            }
                        }
                    }

                    // As-left is scanned independently of as-found, so either side on its own can
                    // drive the import.
                    if (taskSelect.LeftResultList.Count > 0)
                    {
                        foreach (var item in taskSelect.LeftResultList)
                        {
                            if (item.IsSelected)
                            {
                                bAsLeftExist = true;
                                // The fetched as-left result is kept in resultSecond; it drives
                                // the record only when as-found is absent.
                                resultSecond = GetTaskAResult(item.TaskResultInstance.Id);
                                break;
                            }
                        }
                        if (bAsLeftExist)
                        {
                            if (!(resultSecond.ProcessDatas[0].InputUpDatas != null && resultSecond.ProcessDatas[0].InputDownDatas != null && resultSecond.ProcessDatas[0].InputDownDatas.Length == resultSecond.ProcessDatas[0].InputUpDatas.Length))
                            {
                                bLeftDescExist = true;
                            }
                        }
                    }

                    // With neither side selected, no record is created and nothing is counted.
                    if (!bAsFoundExist && !bAsLeftExist)
                    {
                        // This return is silent: no message, no change to IsTaskResultImported,
                        // and recordNos stays as it was.
                        return;
                    }
                    else if (bAsFoundExist & bAsLeftExist)
                    {
                        // If both sides are selected they must share identical set points, in the
                        // same order and compared exactly as floats; any difference drops the
                        // whole task without a message.
                        if (resultFirst.CalPoints.Length == resultSecond.CalPoints.Length)
                        {
                            // Set points are compared pairwise by index. This loop runs only when
                            // both sides have the same count, and a count mismatch is caught by
                            // the check after it.
                            for (int i = 0; i < resultFirst.CalPoints.Length; i++)
                            {
                                // The comparison is exact on floats: 4.0 against 4.0001 stops the
                                // import, while identical values pass.
                                if (resultFirst.CalPoints[i] != resultSecond.CalPoints[i])
                                {
                                    // Returning here skips every save for this task, so no record
                                    // is created for either side.
                                    return;
                                }
                            }
                        }

                        // The two sides must also agree on point count, cycle count and whether a
                        // descending run exists. This is what lets the as-left loops below reuse
                        // resultFirst's counts.
                        if (resultFirst.CalPoints.Length != resultSecond.CalPoints.Length || bFoundDescExist != bLeftDescExist || resultFirst.Repeats != resultSecond.Repeats)
                        {
                            // For example, 3 as-found cycles against 2 as-left cycles, or a
                            // one-way as-found result against a round-trip as-left result, ends
                            // the import here.
                            return;
                        }
                        else
                        {
                            // The two flags are equal at this point, so either one could be used.
                            bDescExist = bFoundDescExist;
                        }

                    }
                    else if (bAsFoundExist && !bAsLeftExist)
                    {
                        // Only as-found is selected, so its own flag decides the direction mode.
                        bDescExist = bFoundDescExist;
                    }
                    else if (!bAsFoundExist && bAsLeftExist)
                    {
                        // Only as-left is selected, so its own flag decides the direction mode.
                        bDescExist = bLeftDescExist;
                    }

                    // Module info comes from the as-found result when it has one, and otherwise
                    // from the as-left result.
                    if (resultFirst.InputStandardInfos != null)
                        InitCDPModuleInfo(resultFirst.InputStandardInfos);
                    else
                        InitCDPModuleInfo(resultSecond.InputStandardInfos);

                    // The record is prepared once per task here, unlike forward mode, which
                    // prepares it once per listed item.
                    InliCommonRecord(lab, taskSelect);

                    // As-found on its own or together with as-left takes this branch; the else
                    // branch handles as-left on its own.
                    if (bAsFoundExist)
                    {
                        // When as-found exists the record is built from the as-found result, and
                        // as-left is filled into that same record.
                        calibrationRecord = CommonIPConverterRecord(calibrationRecord, DIIPConverter, resultFirst);
                        ((JJG23_1989_TestData)(calibrationRecord.AsFoundData)).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                        // Clearing as-left makes the save and evaluation below see an
                        // as-found-only record.
                        if (!bAsLeftExist)
                            calibrationRecord.AsLeftData = null;

                        // The cycle count comes from the as-found result; when as-left is present
                        // too, the counts were checked to be equal.
                        for (int repeat = 0; repeat < resultFirst.Repeats; repeat++)
                        {
                            DITestProcessData pressData = resultFirst.ProcessDatas[repeat];
                            for (int i = 0; i < resultFirst.CalPoints.Length; i++)
                            {
                                CalibrationPointInfo calPoint = new CalibrationPointInfo();
                                calPoint.SequenceNumber = i + 1;
                                calPoint.Unit = DIIPConverter.InputInfo.Unit.Name;
                                double calPoints = floatToDouble(resultFirst.CalPoints[i]);
                                calPoint.SetPoint = calPoints;
                                RoundTripIPConvertersSetPointData RTIPSData = new RoundTripIPConvertersSetPointData();

                                // The round-trip case sets no division method here, so as-found
                                // keeps whatever the record-building step assigned.
                                if (!bDescExist)
                                {
                                    RTIPSData.TestData = calibrationRecord.AsFoundData;
                                    RTIPSData.CalibrationPoint = calPoint;
                                    RTIPSData.SequenceNumber = i + 1;
                                    RTIPSData.AscRefValue = pressData.InputUpDatas[i];
                                    RTIPSData.DescRefValue = pressData.InputDownDatas[i];
                                    RTIPSData.AscUUTValue = pressData.OutputUpDatas[i];
                                    RTIPSData.DescUUTValue = pressData.OutputDownDatas[i];
                                    // Unlike the one-way branch, CalibrationPoint.SequenceNumber
                                    // is not written again here; calPoint already holds i + 1 from
                                    // its creation.
                                    RTIPSData.CycleIndex = repeat;
                                    ((JJG23_1989_TestData)(calibrationRecord.AsFoundData)).PressureData.Add(RTIPSData);
                                }
                                else
                                {                                    
                                    // Once set, one-way applies to the whole as-found set; writing
                                    // it on every point repeats the same value.
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    RTIPSData.TestData = calibrationRecord.AsFoundData;
                                    RTIPSData.CalibrationPoint = calPoint;
                                    RTIPSData.SequenceNumber = i + 1;
                                    RTIPSData.AscRefValue = pressData.InputUpDatas[i];
                                    RTIPSData.DescRefValue = RTIPSData.AscRefValue;
                                    RTIPSData.AscUUTValue = pressData.OutputUpDatas[i];
                                    RTIPSData.DescUUTValue = RTIPSData.AscUUTValue;
                                    RTIPSData.CalibrationPoint.SequenceNumber = i + 1;
                                    RTIPSData.CycleIndex = repeat;
                                    ((JJG23_1989_TestData)(calibrationRecord.AsFoundData)).PressureData.Add(RTIPSData);
                                }
                            }
                        }
                        // As-left is filled only when it was selected; otherwise AsLeftData was
                        // cleared above.
                        if (bAsLeftExist)
                        {
                            ((JJG23_1989_TestData)(calibrationRecord.AsLeftData)).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                            // Cycles and points are counted from resultFirst, which is valid only
                            // because equal counts were enforced above.
                            for (int repeat = 0; repeat < resultFirst.Repeats; repeat++)
                            {
                                // This placeholder is replaced at once by the as-left cycle below.
                                DITestProcessData pressData = new DITestProcessData();
                                // This branch is entered only when bAsLeftExist is true, so the
                                // condition always holds here.
                                if (bAsLeftExist)
                                {
                                    // As-left readings come from resultSecond's cycles and pair
                                    // with as-found through the same cycle index.
                                    pressData = resultSecond.ProcessDatas[repeat];
                                }
                                for (int i = 0; i < resultFirst.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo calPoint = new CalibrationPointInfo();
                                    calPoint.SequenceNumber = i + 1;
                                    calPoint.Unit = DIIPConverter.InputInfo.Unit.Name;
                                    // Set points are taken from resultFirst; the exact-match check
                                    // above makes them equal to those in resultSecond.
                                    double calPoints = floatToDouble(resultFirst.CalPoints[i]);
                                    calPoint.SetPoint = calPoints;
                                    RoundTripIPConvertersSetPointData RTIPSData = new RoundTripIPConvertersSetPointData();
                                    // Here bDescExist equals both sides' flags, so as-left uses
                                    // the same direction mode as as-found.
                                    if (!bDescExist)
                                    {
                                        RTIPSData.TestData = calibrationRecord.AsLeftData;
                                        RTIPSData.CalibrationPoint = calPoint;
                                        RTIPSData.SequenceNumber = i + 1;
                                        RTIPSData.CycleIndex = repeat;
                                        if (bAsLeftExist)
                                        {
                                            // As-left readings sit at the same point and cycle
                                            // positions as the as-found ones, so the two sets can
                                            // be compared entry by entry.
                                            RTIPSData.AscRefValue = pressData.InputUpDatas[i];
                                            RTIPSData.DescRefValue = pressData.InputDownDatas[i];
                                            RTIPSData.AscUUTValue = pressData.OutputUpDatas[i];
                                            RTIPSData.DescUUTValue = pressData.OutputDownDatas[i];
                                        }
                                        ((JJG23_1989_TestData)(calibrationRecord.AsLeftData)).PressureData.Add(RTIPSData);
                                    }
                                    else
                                    {
                                        // As-left switches to one-way together with as-found, so
                                        // the record's two data sets agree on the division method.
                                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;                                      
                                        RTIPSData.TestData = calibrationRecord.AsLeftData;
                                        RTIPSData.CalibrationPoint = calPoint;
                                        RTIPSData.SequenceNumber = i + 1;
                                        RTIPSData.CycleIndex = repeat;
                                        if (bAsLeftExist)
                                        {
                                            RTIPSData.AscRefValue = pressData.InputUpDatas[i];
                                            RTIPSData.DescRefValue = RTIPSData.AscRefValue;
                                            RTIPSData.AscUUTValue = pressData.OutputUpDatas[i];
                                            RTIPSData.DescUUTValue = RTIPSData.AscUUTValue;
                                        }
                                        ((JJG23_1989_TestData)(calibrationRecord.AsLeftData)).PressureData.Add(RTIPSData);
                                    }
                                }
                            }
                        }
                        // As-left is calculated last, so its result overrides the as-found result
                        // on the record.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        // As-found is still evaluated when as-left exists, so it gets its own
                        // TestResult, though the record keeps the as-left result.
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                        if (bAsLeftExist)
                        {
                            calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                            calibrationRecord.AsLeftData.Calculate();
                            calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                        }

                        // One save stores the record with both data sets, so reverse mode adds at
                        // most one record number per task.
                        SaveToDataCenterAndDUT(calibrationRecord, DIIPConverter);
                        recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                        // Counted once per task here, whereas forward mode counts once per
                        // selected result.
                        ImportTaskCount++;
                    }
                    else
                    {
                        // Only the as-left side is selected on this path, so the record is built
                        // from the as-left result.
                        calibrationRecord = CommonIPConverterRecord(calibrationRecord, DIIPConverter, resultSecond);
                        ((JJG23_1989_TestData)(calibrationRecord.AsLeftData)).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                        // bAsFoundExist is always false here, so as-found is cleared and the loop
                        // at 588 never runs.
                        if (!bAsFoundExist)
                            calibrationRecord.AsFoundData = null;

                        // Cycles and points come from resultSecond, the only result fetched on
                        // this path.
                        for (int repeat = 0; repeat < resultSecond.Repeats; repeat++)
                        {
                            DITestProcessData pressData = resultSecond.ProcessDatas[repeat];
                            for (int i = 0; i < resultSecond.CalPoints.Length; i++)
                            {
                                CalibrationPointInfo calPoint = new CalibrationPointInfo();
                                calPoint.SequenceNumber = i + 1;
                                calPoint.Unit = DIIPConverter.InputInfo.Unit.Name;
                                double calPoints = floatToDouble(resultSecond.CalPoints[i]);
                                calPoint.SetPoint = calPoints;
                                RoundTripIPConvertersSetPointData RTIPSData = new RoundTripIPConvertersSetPointData();
                                if (!bDescExist)
                                {
                                    // Entries link to AsLeftData, the only data set kept on this
                                    // path.
                                    RTIPSData.TestData = calibrationRecord.AsLeftData;
                                    RTIPSData.CalibrationPoint = calPoint;
                                    RTIPSData.SequenceNumber = i + 1;
                                    RTIPSData.AscRefValue = pressData.InputUpDatas[i];
                                    RTIPSData.DescRefValue = pressData.InputDownDatas[i];
                                    RTIPSData.AscUUTValue = pressData.OutputUpDatas[i];
                                    RTIPSData.DescUUTValue = pressData.OutputDownDatas[i];
                                    // CalibrationPoint.SequenceNumber is not rewritten in this
                                    // branch; calPoint already holds i + 1.
                                    RTIPSData.CycleIndex = repeat;
                                    ((JJG23_1989_TestData)(calibrationRecord.AsLeftData)).PressureData.Add(RTIPSData);
                                }
                                else
                                {
                                    // The whole as-left set becomes one-way when the as-left
                                    // result lacks a descending run.
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    RTIPSData.TestData = calibrationRecord.AsLeftData;
                                    RTIPSData.CalibrationPoint = calPoint;
                                    RTIPSData.SequenceNumber = i + 1;
                                    RTIPSData.AscRefValue = pressData.InputUpDatas[i];
                                    RTIPSData.DescRefValue = RTIPSData.AscRefValue;
                                    RTIPSData.AscUUTValue = pressData.OutputUpDatas[i];
                                    RTIPSData.DescUUTValue = RTIPSData.AscUUTValue;
                                    RTIPSData.CalibrationPoint.SequenceNumber = i + 1;
                                    RTIPSData.CycleIndex = repeat;
                                    ((JJG23_1989_TestData)(calibrationRecord.AsLeftData)).PressureData.Add(RTIPSData);
                                }
                            }
                        }
                        if (bAsFoundExist)
                        {
                            ((JJG23_1989_TestData)(calibrationRecord.AsFoundData)).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                            for (int repeat = 0; repeat < resultSecond.Repeats; repeat++)
                            {
                                for (int i = 0; i < resultSecond.CalPoints.Length; i++)
                                {
                                    CalibrationPointInfo calPoint = new CalibrationPointInfo();
                                    calPoint.SequenceNumber = i + 1;
                                    calPoint.Unit = DIIPConverter.InputInfo.Unit.Name;
                                    double calPoints = floatToDouble(resultSecond.CalPoints[i]);
                                    calPoint.SetPoint = calPoints;
                                    RoundTripIPConvertersSetPointData RTIPSData = new RoundTripIPConvertersSetPointData();
                                    if (!bDescExist)
                                    {
                                        RTIPSData.TestData = calibrationRecord.AsFoundData;
                                        RTIPSData.CalibrationPoint = calPoint;
                                        RTIPSData.SequenceNumber = i + 1;
                                        RTIPSData.CycleIndex = repeat;
                                        ((JJG23_1989_TestData)(calibrationRecord.AsFoundData)).PressureData.Add(RTIPSData);
                                    }
                                    else
                                    {
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;                                     
                                        RTIPSData.TestData = calibrationRecord.AsFoundData;
                                        RTIPSData.CalibrationPoint = calPoint;
                                        RTIPSData.SequenceNumber = i + 1;
                                        RTIPSData.CycleIndex = repeat;
                                        ((JJG23_1989_TestData)(calibrationRecord.AsFoundData)).PressureData.Add(RTIPSData);
                                    }

                                }
                            }
                        }
                        // As-found is evaluated only if it was kept; as-left is always evaluated
                        // and its result is final.
                        if (bAsFoundExist)
                        {
                            calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                            calibrationRecord.AsFoundData.Calculate();
                            calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                        }
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;

                        // The saved record carries only as-left data, since as-found was set to
                        // null before the save.
                        SaveToDataCenterAndDUT(calibrationRecord, DIIPConverter);
                        recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                        // Counted once per task, as in the as-found branch.
                        ImportTaskCount++;
                    }
                }
                #endregion

                #endregion
            }
            catch (Exception ex)
            {
                // Marking the import as failed lets the caller tell that this task's result did
                // not go through.
                IsTaskResultImported = false;
                // The caption and the body text are looked up by resource key through
                // LanguageHelper.
                string cap = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                // The device name goes first in the message, followed by a space and the localized
                // failure text, so the user can tell which task failed.
                string msg = string.Format("{0} {1}", taskSelect.TaskInstrument.DeviceName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));

                // The message box is shown through the dispatcher, since this code may run off the
                // UI thread.
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(cap, msg);
                });
                // The exception is logged and not rethrown, so the method returns normally. Record
                // numbers appended to recordNos in earlier passes stay in the caller's string.
                Cal2Logger.Instance.Exception(ex);
            }

        }
    }
}
