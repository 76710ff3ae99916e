/*
 * Reads an I/P converter task from the calibrator and saves its results as calibration records.
 * The instrument and each chosen result are fetched through HPCdeviceInstance, and the code blocks
 * on every fetch with Result. Each record starts from InliCommonRecord and is set up by
 * CommonIPConverterRecord from one result. Its JJG23_1989_TestData sides then get one
 * RoundTripIPConvertersSetPointData per cycle and set point, are calculated and saved through
 * CalibrationDataDAO.SaveForDataCenter. With mode false, every selected result becomes its own
 * record; with mode true, the first selected as-found result and the first selected as-left result
 * share one record. Each saved record extends recordNos and raises ImportTaskCount.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using System;
using Cal2.Util;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Devices.HPCTask;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 导入IP转换器
        /// </summary>
        private void ImportIPConverterData(ScanedTask taskSelect, LabDevice lab, bool mode, ref string recordNos)
        {
            // Any exception in this method is caught at the bottom, shown to the user and logged.
            // Records saved before the failure stay saved, and their numbers stay in recordNos.
            try
            {
                // uutIPConverter gives the unit name for every point built below. If either cast
                // yields null, the first point throws and control moves to the catch block at the
                // bottom, before any record of this task is saved.
                Selbera.Comm.Devices.HPCTask.DIInstrumentPressure uutPressure = null;
                // This blocks on the task until the instrument is read from the calibrator. The
                // as-cast yields null if the instrument is not a pressure type, and the next cast
                // yields null if it is not an I/P converter.
                uutPressure = (HPCdeviceInstance.GetTaskInstrument(taskSelect.TaskInstrument.InstrumentID)).Result as Selbera.Comm.Devices.HPCTask.DIInstrumentPressure;
                var uutIPConverter = uutPressure as Selbera.Comm.Devices.HPCTask.DIInstrumentIPConverter;
                // These three holders start as empty objects. comTestResult is replaced only in
                // the per-result mode, and foundTaskResult and leftTaskResult only in the merged
                // mode.
                Selbera.Comm.Devices.HPCTask.DITestResultInfo foundTaskResult = new DITestResultInfo();
                // In the merged mode, a side with no selection keeps this empty object, and the
                // code reads no data from it.
                Selbera.Comm.Devices.HPCTask.DITestResultInfo leftTaskResult = new DITestResultInfo();
                // comTestResult is created again for each result in the loop, so this first
                // instance is only a starting value.
                Selbera.Comm.Devices.HPCTask.DITestResultInfo comTestResult = new DITestResultInfo();
                // The task's result lists are filled by readTask, so it must run before
                // ResultList, FoundResultList or LeftResultList are read.
                if (!taskSelect.IsHaveReadTask)
                {
                    // readTask runs at most once per call, and only when IsHaveReadTask is false.
                    // Otherwise the lists already held by taskSelect are used as they are.
                    readTask(taskSelect);
                }
                // True means the data is one-way: the down readings are missing or do not match
                // the up readings in length. In that case each descending value copies its
                // ascending value, and the profile becomes OneWay.
                bool isSameResult = false;
                //导出文件
                if (mode == false)
                {
                    // In this mode, each selected result becomes its own record, and the result's
                    // type decides which side holds the readings.
                    if (taskSelect.ResultList.Count > 0)
                    {
                        // Results are handled in list order, so records are saved and numbers are
                        // appended to recordNos in that same order. A failure part way through
                        // leaves the earlier records saved.
                        foreach (TaskResultInfo taskResultInfo in taskSelect.ResultList)
                        {
                            // Both values are reset for each result, so the shape or data of the
                            // previous result never carries over into this one.
                            comTestResult = new DITestResultInfo();
                            isSameResult = false;
                            // A new base record is built for every result, including unselected
                            // ones, but only selected results are filled and saved.
                            CalibrationRecord record = InliCommonRecord(lab);
                            // Only selected results are fetched from the calibrator. The base
                            // record that was built for an unselected result is dropped without
                            // being saved.
                            if (taskResultInfo.IsSelected)
                            {
                                // Only the first cycle's arrays are checked for symmetry, and
                                // every later cycle is assumed to have the same shape.
                                comTestResult = HPCdeviceInstance.GetTaskAResult(taskResultInfo.TaskResultInstance.Id).Result;
                                //判断输入端，上升下降数据是否对称
                                if (comTestResult.ProcessDatas[0].InputUpDatas!=null && comTestResult.ProcessDatas[0].InputDownDatas!=null && comTestResult.ProcessDatas[0].InputDownDatas.Length == comTestResult.ProcessDatas[0].InputUpDatas.Length)
                                {
                                    // Both input arrays exist and have equal length, so the result
                                    // is treated as a round trip and all four arrays are read per
                                    // point.
                                    isSameResult = false;
                                }
                                else
                                {
                                    // This branch covers, for example, 5 up readings against 3
                                    // down readings, or no down array at all. An empty
                                    // ProcessDatas throws on the index above, and the catch block
                                    // handles it instead.
                                    isSameResult = true;
                                }
                                // CommonIPConverterRecord returns the record to use from here on.
                                // Its AsFoundData and AsLeftData are cast to JJG23_1989_TestData
                                // below.
                                record = CommonIPConverterRecord(record, uutIPConverter, comTestResult);

                                // Calibration mode or ISO17025 records keep both as-found and
                                // as-left data. Any other record keeps only as-found data, built
                                // in the else branch.
                                if (GlobalParam.Instance.IsCalibrationMode || record.UUTConfiguration.StandardType==IndustryStandardType.ISO17025)
                                {
                                    //双压力
                                    if (comTestResult.ResultType == TaskResultTypes.DualDegassedPressure)
                                    {
                                        //进口压力
                                        JJG23_1989_TestData testData = record.AsLeftData as JJG23_1989_TestData;
                                        // The collection is replaced rather than cleared, so no
                                        // points from record setup survive. There is one entry per
                                        // cycle and set point; for example, 3 repeats and 5 points
                                        // give 15 entries.
                                        testData.PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                                        // ProcessDatas is indexed by cycle, so it needs at least
                                        // Repeats entries.
                                        for (int i = 0; i < comTestResult.Repeats; i++)
                                        {
                                            // processData holds the readings of cycle i. Its
                                            // arrays are indexed by set point j in the inner loop.
                                            DITestProcessData processData = comTestResult.ProcessDatas[i];
                                            // The number of points per cycle comes from
                                            // CalPoints.Length. The readings arrays are read with
                                            // the same j, so they must be at least that long.
                                            for (int j = 0; j < comTestResult.CalPoints.Length; j++)
                                            {
                                                CalibrationPointInfo calpoint = new CalibrationPointInfo();
                                                // Sequence numbers count from 1: j = 0 gives point
                                                // 1, and with 5 set points the last point is 5.
                                                calpoint.SequenceNumber = j + 1;
                                                // The unit always comes from the instrument's input
                                                // information, for every point on both sides of the
                                                // record.
                                                calpoint.Unit = uutIPConverter.InputInfo.Unit.Name;
                                                // The calibrator's set points are floats.
                                                // floatToDouble turns each one into the double the
                                                // set point stores.
                                                double setPoint = floatToDouble(comTestResult.CalPoints[j]);
                                                calpoint.SetPoint = setPoint;
                                                // Each point gets a new object, which is added once
                                                // to exactly one collection.
                                                RoundTripIPConvertersSetPointData setPointData = new RoundTripIPConvertersSetPointData();
                                                // isSameResult is fixed once per result, so every
                                                // point of this result takes the same branch and the
                                                // grid has one shape throughout.
                                                if (!isSameResult)
                                                {
                                                    // In a round trip, each set point takes the up and
                                                    // down readings from the same cycle and the same
                                                    // index j. This requires all four arrays to hold at
                                                    // least CalPoints.Length values.
                                                    setPointData.TestData = record.AsLeftData;
                                                    // Each point is linked back to the test data that
                                                    // owns it and to the calibration point that was
                                                    // built for index j.
                                                    setPointData.CalibrationPoint = calpoint;
                                                    setPointData.SequenceNumber = j + 1;
                                                    // Reference values come from the input arrays and
                                                    // UUT values come from the output arrays. The
                                                    // explicit casts convert the calibrator's readings
                                                    // to double.
                                                    setPointData.AscRefValue = (double)processData.InputUpDatas[j];
                                                    setPointData.DescRefValue = (double)processData.InputDownDatas[j];
                                                    setPointData.AscUUTValue = (double)processData.OutputUpDatas[j];
                                                    setPointData.DescUUTValue = (double)processData.OutputDownDatas[j];
                                                    // This repeats the value that was set when calpoint
                                                    // was built, so the point and its calibration point
                                                    // both carry j + 1.
                                                    setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                                    // CycleIndex counts from 0, while SequenceNumber
                                                    // counts from 1.
                                                    setPointData.CycleIndex = i;
                                                    // Points are appended cycle by cycle. With 5 points,
                                                    // cycle 0 fills positions 0 to 4 and cycle 1 fills
                                                    // positions 5 to 9.
                                                    testData.PressureData.Add(setPointData);
                                                }
                                                else
                                                {
                                                    // This is set again for every point, which has the
                                                    // same effect as setting it once, and it happens
                                                    // only in one-way data.
                                                    record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    // As in the round-trip branch, the point belongs to
                                                    // the as-left test data and to the calibration point
                                                    // for index j.
                                                    setPointData.TestData = record.AsLeftData;
                                                    setPointData.CalibrationPoint = calpoint;
                                                    setPointData.SequenceNumber = j + 1;
                                                    // Only the up arrays are read in this branch, so it
                                                    // still works when InputDownDatas or OutputDownDatas
                                                    // is null.
                                                    setPointData.AscRefValue = (double)processData.InputUpDatas[j];
                                                    // The descending value copies the ascending one. For
                                                    // example, an up reference of 20.0 also becomes the
                                                    // down reference of 20.0.
                                                    setPointData.DescRefValue = setPointData.AscRefValue;
                                                    setPointData.AscUUTValue = (double)processData.OutputUpDatas[j];
                                                    setPointData.DescUUTValue = setPointData.AscUUTValue;
                                                    setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                                    setPointData.CycleIndex = i;
                                                    testData.PressureData.Add(setPointData);
                                                }
                                            }
                                        }
                                        //出口压力
                                        JJG23_1989_TestData testDatas = record.AsFoundData as JJG23_1989_TestData;
                                        // The as-found grid of a dual result matches the as-left
                                        // grid point for point, with the same set points, cycles
                                        // and count, but it holds no readings.
                                        testDatas.PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                                        // No process data is read in this loop, so ProcessDatas is
                                        // not indexed here and its length does not matter.
                                        for (int i = 0; i < comTestResult.Repeats; i++)
                                        {
                                            for (int j = 0; j < comTestResult.CalPoints.Length; j++)
                                            {
                                                CalibrationPointInfo calpoint = new CalibrationPointInfo();
                                                calpoint.SequenceNumber = j + 1;
                                                calpoint.Unit = uutIPConverter.InputInfo.Unit.Name;
                                                double setPoint = floatToDouble(comTestResult.CalPoints[j]);
                                                calpoint.SetPoint = setPoint;
                                                RoundTripIPConvertersSetPointData setPointData = new RoundTripIPConvertersSetPointData();
                                                if (!isSameResult)
                                                {
                                                    // This is a placeholder point: it has a set point
                                                    // and a cycle but no readings.
                                                    setPointData.TestData = record.AsFoundData;
                                                    setPointData.CalibrationPoint = calpoint;
                                                    setPointData.SequenceNumber = j + 1;
                                                    setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                                    setPointData.CycleIndex = i;
                                                    testDatas.PressureData.Add(setPointData);
                                                }
                                                else
                                                {
                                                    // The one-way flag is set on this side as well, so
                                                    // both sides of the record keep the same profile.
                                                    record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    setPointData.TestData = record.AsFoundData;
                                                    setPointData.CalibrationPoint = calpoint;
                                                    setPointData.SequenceNumber = j + 1;
                                                    setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                                    setPointData.CycleIndex = i;
                                                    testDatas.PressureData.Add(setPointData);
                                                }
                                            }
                                        }
                                    }
                                    //单压力
                                    if (comTestResult.ResultType == TaskResultTypes.DegassedPressure)
                                    {
                                        //出口压力
                                        JJG23_1989_TestData testDatas = record.AsFoundData as JJG23_1989_TestData;
                                        // For a single-pressure result the roles are reversed:
                                        // as-found gets the readings and as-left gets the empty
                                        // grid. A result of any other type skips both blocks, but
                                        // it is still calculated and saved below.
                                        testDatas.PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                                        for (int i = 0; i < comTestResult.Repeats; i++)
                                        {
                                            // The readings for cycle i come from the same result
                                            // that CommonIPConverterRecord used to set up the
                                            // record.
                                            DITestProcessData processData = comTestResult.ProcessDatas[i];
                                            for (int j = 0; j < comTestResult.CalPoints.Length; j++)
                                            {
                                                CalibrationPointInfo calpoint = new CalibrationPointInfo();
                                                calpoint.SequenceNumber = j + 1;
                                                calpoint.Unit = uutIPConverter.InputInfo.Unit.Name;
                                                double setPoint = floatToDouble(comTestResult.CalPoints[j]);
                                                calpoint.SetPoint = setPoint;
                                                RoundTripIPConvertersSetPointData setPointData = new RoundTripIPConvertersSetPointData();
                                                // The same branch choice applies here, so these
                                                // readings form the one-way or round-trip shape that
                                                // was decided above.
                                                if (!isSameResult)
                                                {
                                                    setPointData.TestData = record.AsFoundData;
                                                    setPointData.CalibrationPoint = calpoint;
                                                    setPointData.SequenceNumber = j + 1;
                                                    // The mapping is the same as in the dual case: input
                                                    // arrays go to reference values and output arrays go
                                                    // to UUT values, both at index j.
                                                    setPointData.AscRefValue = (double)processData.InputUpDatas[j];
                                                    setPointData.DescRefValue = (double)processData.InputDownDatas[j];
                                                    setPointData.AscUUTValue = (double)processData.OutputUpDatas[j];
                                                    setPointData.DescUUTValue = (double)processData.OutputDownDatas[j];
                                                    setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                                    setPointData.CycleIndex = i;
                                                    testDatas.PressureData.Add(setPointData);
                                                }
                                                else
                                                {
                                                    // The one-way profile is set on the side that holds
                                                    // the readings.
                                                    record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    setPointData.TestData = record.AsFoundData;
                                                    setPointData.CalibrationPoint = calpoint;
                                                    setPointData.SequenceNumber = j + 1;
                                                    setPointData.AscRefValue = (double)processData.InputUpDatas[j];
                                                    setPointData.DescRefValue = setPointData.AscRefValue;
                                                    setPointData.AscUUTValue = (double)processData.OutputUpDatas[j];
                                                    setPointData.DescUUTValue = setPointData.AscUUTValue;
                                                    setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                                    setPointData.CycleIndex = i;
                                                    testDatas.PressureData.Add(setPointData);
                                                }
                                            }
                                        }
                                        //进口压力
                                        JJG23_1989_TestData testData = record.AsLeftData as JJG23_1989_TestData;
                                        // In the single case, the as-left side gets the empty
                                        // grid, sized Repeats times CalPoints.Length like the
                                        // as-found side.
                                        testData.PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                                        // These points carry only a set point, a sequence number
                                        // and a cycle index.
                                        for (int i = 0; i < comTestResult.Repeats; i++)
                                        {
                                            for (int j = 0; j < comTestResult.CalPoints.Length; j++)
                                            {
                                                CalibrationPointInfo calpoint = new CalibrationPointInfo();
                                                calpoint.SequenceNumber = j + 1;
                                                calpoint.Unit = uutIPConverter.InputInfo.Unit.Name;
                                                double setPoint = floatToDouble(comTestResult.CalPoints[j]);
                                                calpoint.SetPoint = setPoint;
                                                RoundTripIPConvertersSetPointData setPointData = new RoundTripIPConvertersSetPointData();
                                                if (!isSameResult)
                                                {
                                                    setPointData.TestData = record.AsLeftData;
                                                    setPointData.CalibrationPoint = calpoint;
                                                    setPointData.SequenceNumber = j + 1;
                                                    setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                                    setPointData.CycleIndex = i;
                                                    testData.PressureData.Add(setPointData);
                                                }
                                                else
                                                {
                                                    // The empty side also gets the one-way flag, so both
                                                    // profiles match.
                                                    record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    setPointData.TestData = record.AsLeftData;
                                                    setPointData.CalibrationPoint = calpoint;
                                                    setPointData.SequenceNumber = j + 1;
                                                    setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                                    setPointData.CycleIndex = i;
                                                    testData.PressureData.Add(setPointData);
                                                }
                                            }
                                        }

                                    }
                                    // AsLeftData is calculated last, so the saved
                                    // CalibrationResult is the as-left result whenever as-left
                                    // data exists.
                                    if (record.AsFoundData != null)
                                    {
                                        // UUTInfo must be copied before Calculate, which works on
                                        // the test data alone.
                                        record.AsFoundData.UUTInfo = record.UUTInfo;
                                        // TestResult is read right after Calculate, so the value
                                        // that is stored comes from this calculation.
                                        record.AsFoundData.Calculate();
                                        record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                                    }
                                    // When only one side exists, its result is the one kept. When
                                    // both exist, the as-left result replaces the as-found result.
                                    if (record.AsLeftData != null)
                                    {
                                        record.AsLeftData.UUTInfo = record.UUTInfo;
                                        record.AsLeftData.Calculate();
                                        record.CalibrationInfo.CalibrationResult = record.AsLeftData.TestResult;
                                    }

                                    // recordNos and ImportTaskCount change only after
                                    // SaveForDataCenter returns. A save that throws adds nothing
                                    // to either.
                                    CalibrationDataDAO.SaveForDataCenter(record);
                                    // Each saved record adds "[RecordNo]" followed by two spaces
                                    // to the caller's list.
                                    recordNos += string.Format("[{0}]  ", record.CalibrationInfo.RecordNo);
                                    // ImportTaskCount counts saved records, not tasks, so one task
                                    // with several selected results adds several here.
                                    ImportTaskCount++;
                                }
                                else
                                {
                                    // Symmetric is set first. The one-way branch below changes it
                                    // to OneWay, with descending values that equal the ascending ones.
                                    record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                                    // Only the as-found side is filled in this branch. AsLeftData
                                    // is not touched and not calculated.
                                    JJG23_1989_TestData testData = record.AsFoundData as JJG23_1989_TestData;
                                    // The collection is replaced, so each record starts with a
                                    // grid of Repeats times CalPoints.Length entries.
                                    testData.PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                                    for (int i = 0; i < comTestResult.Repeats; i++)
                                    {
                                        // ProcessDatas needs at least Repeats entries, because
                                        // each cycle reads its own element.
                                        DITestProcessData processData = comTestResult.ProcessDatas[i];
                                        for (int j = 0; j < comTestResult.CalPoints.Length; j++)
                                        {
                                            CalibrationPointInfo calpoint = new CalibrationPointInfo();
                                            calpoint.SequenceNumber = j + 1;
                                            calpoint.Unit = uutIPConverter.InputInfo.Unit.Name;
                                            double setPoint = floatToDouble(comTestResult.CalPoints[j]);
                                            calpoint.SetPoint = setPoint;
                                            RoundTripIPConvertersSetPointData setPointData = new RoundTripIPConvertersSetPointData();
                                            // isSameResult was fixed by the symmetry check above,
                                            // so every point of this result takes the same branch.
                                            if (!isSameResult)
                                            {
                                                setPointData.TestData = record.AsFoundData;
                                                setPointData.CalibrationPoint = calpoint;
                                                setPointData.SequenceNumber = j + 1;
                                                setPointData.AscRefValue = (double)processData.InputUpDatas[j];
                                                setPointData.DescRefValue = (double)processData.InputDownDatas[j];
                                                setPointData.AscUUTValue = (double)processData.OutputUpDatas[j];
                                                setPointData.DescUUTValue = (double)processData.OutputDownDatas[j];
                                                setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                                setPointData.CycleIndex = i;
                                                testData.PressureData.Add(setPointData);
                                            }
                                            else
                                            {
                                                // This replaces the Symmetric value that was set
                                                // before the loop. The replacement happens only when
                                                // the data is one-way.
                                                record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                setPointData.TestData = record.AsFoundData;
                                                setPointData.CalibrationPoint = calpoint;
                                                setPointData.SequenceNumber = j + 1;
                                                setPointData.AscRefValue = (double)processData.InputUpDatas[j];
                                                setPointData.DescRefValue = setPointData.AscRefValue;
                                                setPointData.AscUUTValue = (double)processData.OutputUpDatas[j];
                                                setPointData.DescUUTValue = setPointData.AscUUTValue;
                                                setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                                setPointData.CycleIndex = i;
                                                testData.PressureData.Add(setPointData);
                                            }
                                        }
                                    }
                                    record.AsFoundData.UUTInfo = record.UUTInfo;
                                    record.AsFoundData.Calculate();
                                    // Without an as-left side, the saved result in this branch is
                                    // always the as-found result.
                                    record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                                    // Each selected result in this branch becomes its own saved
                                    // record, just as in the other branch.
                                    CalibrationDataDAO.SaveForDataCenter(record);
                                    // The record number is appended in the same "[RecordNo]"
                                    // format, followed by two spaces, so the caller gets a single
                                    // list.
                                    recordNos += string.Format("[{0}]  ", record.CalibrationInfo.RecordNo);
                                    // In the per-result mode, each saved record also adds one to
                                    // ImportTaskCount here.
                                    ImportTaskCount++;
                                }
                            }
                        }
                    }
                }
                else//保存多个文件
                {
                    // In this mode, the first selected as-found result and the first selected
                    // as-left result are merged into a single record.
                    bool isuutResult = false;
                    // isuutResult and isleftResult tell whether a selection was found in each
                    // list. foundSIsymmetry and leftIssymmetry hold each side's one-way flag,
                    // where true means one-way.
                    bool isleftResult = false;
                    bool foundSIsymmetry = false;
                    bool leftIssymmetry = false;
                    // An empty list leaves its side unselected, which later decides which branch
                    // builds the record.
                    if (taskSelect.FoundResultList.Count > 0)
                    {
                        // The list is scanned in order, and only the first selected entry is
                        // fetched from the calibrator.
                        foreach (TaskResultInfo taskResultInfo in taskSelect.FoundResultList)
                        {
                            if (taskResultInfo.IsSelected)
                            {
                                isuutResult = true;
                                // Only the selected entry's full result is read, and the other
                                // entries are never fetched.
                                foundTaskResult = HPCdeviceInstance.GetTaskAResult(taskResultInfo.TaskResultInstance.Id).Result;
                                // Only the first selected result in each list is used, and any
                                // further selections are ignored.
                                break;
                            }
                        }
                        // The shape check runs only when a result was fetched, so the empty
                        // starting object is never indexed.
                        if (isuutResult)
                        {
                            //出口判断对称
                            if (foundTaskResult.ProcessDatas[0].InputUpDatas != null && foundTaskResult.ProcessDatas[0].InputDownDatas != null && foundTaskResult.ProcessDatas[0].InputDownDatas.Length == foundTaskResult.ProcessDatas[0].InputUpDatas.Length)
                            {
                                // Both input arrays exist and have the same length, so the
                                // as-found side is a round trip.
                                foundSIsymmetry = false;
                            }
                            else
                            {
                                // A missing down array, or down and up arrays of different
                                // lengths, makes the as-found side one-way.
                                foundSIsymmetry = true;
                            }
                        }
                    }
                    // The as-left list is checked the same way, independently of the as-found
                    // list.
                    if (taskSelect.LeftResultList.Count > 0)
                    {
                        // As with as-found, the first selected entry wins and later selections are
                        // ignored.
                        foreach (TaskResultInfo taskResultInfo in taskSelect.LeftResultList)
                        {
                            if (taskResultInfo.IsSelected)
                            {
                                isleftResult = true;
                                // This fetch blocks until the calibrator returns the result.
                                leftTaskResult = HPCdeviceInstance.GetTaskAResult(taskResultInfo.TaskResultInstance.Id).Result;
                                break;
                            }
                        }
                        // The shape is checked only for a fetched result, using the first cycle's
                        // input arrays.
                        if (isleftResult)
                        {
                            //进口判断对称
                            if (leftTaskResult.ProcessDatas[0].InputUpDatas != null && leftTaskResult.ProcessDatas[0].InputDownDatas != null && leftTaskResult.ProcessDatas[0].InputDownDatas.Length == leftTaskResult.ProcessDatas[0].InputUpDatas.Length)
                            {
                                // Both input arrays exist and have equal length, so the as-left
                                // side is a round trip.
                                leftIssymmetry = false;
                            }
                            else
                            {
                                // In any other case the as-left side is one-way.
                                leftIssymmetry = true;
                            }
                        }
                    }

                    // If neither list has a selection, nothing is saved and recordNos is
                    // unchanged.
                    if (!isuutResult && !isleftResult)
                    {
                        // Returning here bypasses the catch block, so no message is shown and
                        // ImportTaskCount stays unchanged.
                        return;
                    }
                    else
                    {
                        // The set point, shape and repeat checks apply only when both sides exist.
                        if (isuutResult && isleftResult)
                        {
                            // Both results must have the same set points, compared element by
                            // element as floats. Any difference ends the import with no message
                            // and no record.
                            if (foundTaskResult.CalPoints.Length == leftTaskResult.CalPoints.Length)
                            {
                                // The comparison is exact float equality. For example, found
                                // points {0, 50, 100} against left points {0, 50, 100.5} return at
                                // i = 2.
                                for (int i = 0; i < foundTaskResult.CalPoints.Length; i++)
                                {
                                    // This return, like the ones after it, saves nothing and shows
                                    // no message.
                                    if (foundTaskResult.CalPoints[i] != leftTaskResult.CalPoints[i])
                                        return;
                                }
                            }
                            // The two sides must also agree in point count, one-way or round-trip
                            // shape, and repeat count, because one grid is used for both sides of
                            // the record.
                            if (foundTaskResult.CalPoints.Length != leftTaskResult.CalPoints.Length || foundSIsymmetry != leftIssymmetry
                                 || foundTaskResult.Repeats != leftTaskResult.Repeats)
                            {
                                // This check also catches a difference in length, because the
                                // element loop above runs only when the lengths agree. For
                                // example, 5 repeats against 3 repeats stops here.
                                return;
                            }
                            //判断对称
                            isSameResult = foundSIsymmetry;
                        }

                        // When only one side was selected, that side's shape decides whether the
                        // record is one-way.
                        if (isuutResult && !isleftResult)
                        {
                            // With only the as-found side present, its own one-way flag decides
                            // the shape of both grids.
                            isSameResult = foundSIsymmetry;
                        }
                        // With only the as-left side present, its flag decides the shape instead.
                        // When both sides exist, isSameResult was already set above, since the
                        // flags must be equal.
                        if (!isuutResult && isleftResult)
                        {
                            isSameResult = leftIssymmetry;
                        }
                        


                        // Only one record is built in this mode, whichever sides are present.
                        CalibrationRecord record = InliCommonRecord(lab);
                        // The as-found side takes priority: when it is present it sets up the
                        // record, and the else branch handles the case where only as-left exists.
                        if (isuutResult)
                        {
                            // The record is set up from the as-found result, and its set points
                            // and repeats build both sides' grids.
                            record = CommonIPConverterRecord(record, uutIPConverter, foundTaskResult);
                            // As-found readings come from foundTaskResult for every cycle and set
                            // point.
                            JJG23_1989_TestData testDatas = record.AsFoundData as JJG23_1989_TestData;
                            // Replacing the collection drops any points that were left from
                            // setting up the record.
                            testDatas.PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                            for (int i = 0; i < foundTaskResult.Repeats; i++)
                            {
                                // ProcessDatas must hold at least Repeats entries, because each
                                // cycle reads its own element.
                                DITestProcessData processData = foundTaskResult.ProcessDatas[i];
                                for (int j = 0; j < foundTaskResult.CalPoints.Length; j++)
                                {
                                    CalibrationPointInfo calpoint = new CalibrationPointInfo();
                                    calpoint.SequenceNumber = j + 1;
                                    calpoint.Unit = uutIPConverter.InputInfo.Unit.Name;
                                    double setPoint = floatToDouble(foundTaskResult.CalPoints[j]);
                                    calpoint.SetPoint = setPoint;
                                    RoundTripIPConvertersSetPointData setPointData = new RoundTripIPConvertersSetPointData();
                                    // The branch follows isSameResult, which was fixed before the
                                    // record was built.
                                    if (!isSameResult)
                                    {
                                        setPointData.TestData = record.AsFoundData;
                                        setPointData.CalibrationPoint = calpoint;
                                        setPointData.SequenceNumber = j + 1;
                                        setPointData.AscRefValue = (double)processData.InputUpDatas[j];
                                        setPointData.DescRefValue = (double)processData.InputDownDatas[j];
                                        setPointData.AscUUTValue = (double)processData.OutputUpDatas[j];
                                        setPointData.DescUUTValue = (double)processData.OutputDownDatas[j];
                                        // The cycle index counts from 0, matching the outer loop.
                                        setPointData.CycleIndex = i;
                                        testDatas.PressureData.Add(setPointData);
                                    }
                                    else
                                    {
                                        // The one-way flag is set only in this branch, on the side
                                        // that holds the readings.
                                        record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        setPointData.TestData = record.AsFoundData;
                                        setPointData.CalibrationPoint = calpoint;
                                        setPointData.SequenceNumber = j + 1;
                                        setPointData.AscRefValue = (double)processData.InputUpDatas[j];
                                        setPointData.DescRefValue = setPointData.AscRefValue;
                                        setPointData.AscUUTValue = (double)processData.OutputUpDatas[j];
                                        setPointData.DescUUTValue = setPointData.AscUUTValue;
                                        setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                        setPointData.CycleIndex = i;
                                        testDatas.PressureData.Add(setPointData);
                                    }
                                }
                            }

                            // The as-left grid uses foundTaskResult's set points and repeats. When
                            // both sides exist, the checks above required them to equal
                            // leftTaskResult's.
                            JJG23_1989_TestData testData = record.AsLeftData as JJG23_1989_TestData;
                            testData.PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                            // The grid size is the same as the as-found grid, so both sides line
                            // up point for point.
                            for (int i = 0; i < foundTaskResult.Repeats; i++)
                            {
                                // This empty object is used only when no as-left result exists,
                                // and then its arrays are never read.
                                DITestProcessData processData = new DITestProcessData();
                                // Only an existing as-left result supplies readings, and otherwise
                                // the empty object stays in place.
                                if (isleftResult)
                                {
                                    // The same cycle index i is used for the as-left result, which
                                    // works because the repeat counts had to match above.
                                    processData = leftTaskResult.ProcessDatas[i];
                                }
                                // The inner index j also indexes leftTaskResult's arrays, since
                                // both sides share the same number of points.
                                for (int j = 0; j < foundTaskResult.CalPoints.Length; j++)
                                {
                                    CalibrationPointInfo calpoint = new CalibrationPointInfo();
                                    calpoint.SequenceNumber = j + 1;
                                    calpoint.Unit = uutIPConverter.InputInfo.Unit.Name;
                                    double setPoint = floatToDouble(foundTaskResult.CalPoints[j]);
                                    calpoint.SetPoint = setPoint;
                                    RoundTripIPConvertersSetPointData setPointData = new RoundTripIPConvertersSetPointData();
                                    // Both sides share the same isSameResult, because the checks
                                    // above required their shapes to match.
                                    if (!isSameResult)
                                    {
                                        setPointData.TestData = record.AsLeftData;
                                        setPointData.CalibrationPoint = calpoint;
                                        setPointData.SequenceNumber = j + 1;
                                        setPointData.CycleIndex = i;
                                        // Without an as-left result, the as-left points stay
                                        // placeholders with set points only.
                                        if (isleftResult)
                                        {
                                            setPointData.AscRefValue = (double)processData.InputUpDatas[j];
                                            setPointData.DescRefValue = (double)processData.InputDownDatas[j];
                                            setPointData.AscUUTValue = (double)processData.OutputUpDatas[j];
                                            setPointData.DescUUTValue = (double)processData.OutputDownDatas[j];

                                        }
                                        // The point is added whether or not it has readings, so
                                        // the as-left grid always holds Repeats times
                                        // CalPoints.Length entries.
                                        testData.PressureData.Add(setPointData);
                                    }
                                    else
                                    {
                                        // The as-left side gets the one-way flag even when it has
                                        // no readings, so both profiles match.
                                        record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        setPointData.TestData = record.AsLeftData;
                                        setPointData.CalibrationPoint = calpoint;
                                        setPointData.SequenceNumber = j + 1;
                                        setPointData.CycleIndex = i;
                                        // The up arrays are read only when an as-left result
                                        // exists.
                                        if (isleftResult)
                                        {
                                            setPointData.AscRefValue = (double)processData.InputUpDatas[j];
                                            setPointData.DescRefValue = setPointData.AscRefValue;
                                            setPointData.AscUUTValue = (double)processData.OutputUpDatas[j];
                                            setPointData.DescUUTValue = setPointData.AscUUTValue;

                                        }
                                        // As in the round-trip branch, every point is added,
                                        // filled or not.
                                        testData.PressureData.Add(setPointData);
                                    }
                                }
                            }
                            // As-found data is calculated and its result stored first. The as-left
                            // calculation that follows replaces CalibrationResult.
                            record.AsFoundData.UUTInfo = record.UUTInfo;
                            record.AsFoundData.Calculate();
                            record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                            //这句是为了让评定初始化，没任何意思
                            record.AsLeftData.UUTInfo = record.UUTInfo;
                            record.AsLeftData.Calculate();
                            record.CalibrationInfo.CalibrationResult = record.AsLeftData.TestResult;
                            // The merged record is saved once, after both sides are calculated.
                            CalibrationDataDAO.SaveForDataCenter(record);
                            // The record number is appended in the same "[RecordNo]" format,
                            // followed by two spaces, as in the other mode.
                            recordNos += string.Format("[{0}]  ", record.CalibrationInfo.RecordNo);
                            // In the merged mode, each call adds at most one record and one count.
                            ImportTaskCount++;
                        }
                        else
                        {
                            // Only the as-left result was selected, so it sets up the record and
                            // supplies the set points and repeats for both sides.
                            record = CommonIPConverterRecord(record, uutIPConverter, leftTaskResult);
                            // leftTaskResult now sets up the record and supplies the set points
                            // and repeats for both sides.
                            JJG23_1989_TestData testData = record.AsLeftData as JJG23_1989_TestData;
                            // Replacing the collection drops any points that were left from
                            // setting up the record.
                            testData.PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                            // The as-left grid holds readings for every cycle of leftTaskResult.
                            for (int i = 0; i < leftTaskResult.Repeats; i++)
                            {
                                // ProcessDatas must hold at least Repeats entries, because each
                                // cycle reads its own element.
                                DITestProcessData processData = leftTaskResult.ProcessDatas[i];
                                for (int j = 0; j < leftTaskResult.CalPoints.Length; j++)
                                {
                                    CalibrationPointInfo calpoint = new CalibrationPointInfo();
                                    calpoint.SequenceNumber = j + 1;
                                    calpoint.Unit = uutIPConverter.InputInfo.Unit.Name;
                                    double setPoint = floatToDouble(leftTaskResult.CalPoints[j]);
                                    calpoint.SetPoint = setPoint;
                                    RoundTripIPConvertersSetPointData setPointData = new RoundTripIPConvertersSetPointData();
                                    // The branch follows leftIssymmetry, which was copied into
                                    // isSameResult above.
                                    if (!isSameResult)
                                    {
                                        setPointData.TestData = record.AsLeftData;
                                        setPointData.CalibrationPoint = calpoint;
                                        setPointData.SequenceNumber = j + 1;
                                        // As elsewhere, input arrays go to reference values and
                                        // output arrays go to UUT values, at index j.
                                        setPointData.AscRefValue = (double)processData.InputUpDatas[j];
                                        setPointData.DescRefValue = (double)processData.InputDownDatas[j];
                                        setPointData.AscUUTValue = (double)processData.OutputUpDatas[j];
                                        setPointData.DescUUTValue = (double)processData.OutputDownDatas[j];
                                        setPointData.CycleIndex = i;
                                        testData.PressureData.Add(setPointData);
                                    }
                                    else
                                    {
                                        // The one-way profile is set on the side that holds the
                                        // readings.
                                        record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        setPointData.TestData = record.AsLeftData;
                                        setPointData.CalibrationPoint = calpoint;
                                        setPointData.SequenceNumber = j + 1;
                                        // Only the up arrays are read here, so the down arrays may
                                        // be missing.
                                        setPointData.AscRefValue = (double)processData.InputUpDatas[j];
                                        setPointData.DescRefValue = setPointData.AscRefValue;
                                        setPointData.AscUUTValue = (double)processData.OutputUpDatas[j];
                                        setPointData.DescUUTValue = setPointData.AscUUTValue;
                                        setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                        setPointData.CycleIndex = i;
                                        testData.PressureData.Add(setPointData);
                                    }
                                }
                            }

                            //出口压力没有数据的赋值
                            JJG23_1989_TestData testDatas = record.AsFoundData as JJG23_1989_TestData;
                            // The as-found grid mirrors the as-left grid in set points, cycles and
                            // count, with no readings.
                            testDatas.PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                            // No process data is read in this loop, so only Repeats and CalPoints
                            // matter.
                            for (int i = 0; i < leftTaskResult.Repeats; i++)
                            {
                                for (int j = 0; j < leftTaskResult.CalPoints.Length; j++)
                                {
                                    CalibrationPointInfo calpoint = new CalibrationPointInfo();
                                    calpoint.SequenceNumber = j + 1;
                                    calpoint.Unit = uutIPConverter.InputInfo.Unit.Name;
                                    double setPoint = floatToDouble(leftTaskResult.CalPoints[j]);
                                    calpoint.SetPoint = setPoint;
                                    RoundTripIPConvertersSetPointData setPointData = new RoundTripIPConvertersSetPointData();
                                    // Both branches build the same empty points and differ only in
                                    // the profile flag they set.
                                    if (!isSameResult)
                                    {
                                        setPointData.TestData = record.AsFoundData;
                                        setPointData.CalibrationPoint = calpoint;
                                        setPointData.SequenceNumber = j + 1;
                                        setPointData.CycleIndex = i;
                                        testDatas.PressureData.Add(setPointData);
                                    }
                                    else
                                    {
                                        // Setting the one-way flag here keeps the as-found profile
                                        // in line with the as-left side.
                                        record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        setPointData.TestData = record.AsFoundData;
                                        setPointData.CalibrationPoint = calpoint;
                                        setPointData.SequenceNumber = j + 1;
                                        setPointData.CycleIndex = i;
                                        testDatas.PressureData.Add(setPointData);
                                    }
                                }
                            }
                            // Both sides are calculated even though as-found holds only
                            // placeholders. Because as-left is calculated last, its result is the
                            // one saved.
                            record.AsFoundData.UUTInfo = record.UUTInfo;
                            // The as-found side is calculated over points that carry set points
                            // only.
                            record.AsFoundData.Calculate();
                            record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                            //这句是为了让评定初始化，没任何意思
                            record.AsLeftData.UUTInfo = record.UUTInfo;
                            // The as-left calculation runs last, so its TestResult is the one that
                            // is saved.
                            record.AsLeftData.Calculate();
                            record.CalibrationInfo.CalibrationResult = record.AsLeftData.TestResult;
                            // The record is saved once, with both sides calculated.
                            CalibrationDataDAO.SaveForDataCenter(record);
                            // Exactly one number is appended in this mode, using the same format
                            // as the other paths.
                            recordNos += string.Format("[{0}]  ", record.CalibrationInfo.RecordNo);
                            // This is the last step of the merged mode, which adds at most one
                            // record per call.
                            ImportTaskCount++;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are reported on the UI thread through DispatcherInvoke, because this
                // import may run off that thread.
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                // The message names the instrument, so a failure can be traced to its task.
                string message = string.Format("{0} {1}", taskSelect.TaskInstrument.Name, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                // The message text is built before the call, so the lambda only passes along
                // strings that are already prepared.
                base.DispatcherInvoke(() =>
                {
                    // ShowInfo receives the localized information title and the message that
                    // starts with the instrument name.
                    ACalMessageBox.ShowInfo(info, message);
                });
                // The exception is logged after the message is queued, and it is not rethrown. The
                // caller therefore goes on with any remaining tasks.
                Cal2Logger.Instance.Exception(e);
            }
        }
    }
}
