/*
 * Imports the results of one IP converter task from the HPC device into calibration records and
 * saves each record to the data center. The single method reads the instrument and the selected
 * results through HPCdeviceInstance, blocking on each call. It turns every cycle and calibration
 * point into a RoundTripIPConvertersSetPointData entry on a JJG23_1989_TestData set. With mode
 * false, each selected result becomes its own record; with mode true, the first selected as-found
 * result and the first selected as-left result are paired into one record. Each save appends the
 * record number to recordNos and adds one to ImportTaskCount; any exception ends the import with a
 * message box and a log entry.
 */
using System;
using System.ComponentModel.Composition;
using System.Data.Entity;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Devices.HPCTask;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Builds and saves calibration records for the selected task on the calling thread; only
        /// the failure message is dispatched. recordNos is passed by reference, so the caller sees
        /// every number appended here, including those saved before a later failure. lab is handed
        /// to InliCommonRecord each time a new record is started.
        /// </summary>
        private void ImportIPConverterData(ScanedTask taskSelect, LabDevice lab, bool mode, ref string recordNos)
        {
            // Every step, including the blocking device reads, sits inside this try. A failure
            // anywhere, such as an index past the end of a process-data array, ends in the catch
            // below instead of reaching the caller.
            try
            {
                Selbera.Comm.Devices.HPCTask.DIInstrumentPressure DIInstrumentPressure = null;
                // GetTaskInstrument returns a task, and reading Result blocks until the device
                // answers. The as cast yields null rather than throwing when the instrument is of
                // another type.
                DIInstrumentPressure =
                    (HPCdeviceInstance).GetTaskInstrument(taskSelect.TaskInstrument.InstrumentID).Result as
                    Selbera.Comm.Devices.HPCTask.DIInstrumentPressure;
                // Everything below reads InputInfo.Unit.Name from this converter view and passes
                // it to CommonIPConverterRecord. If the instrument is not a
                // DIInstrumentIPConverter, this variable is null, the first member access on it
                // throws, and the catch reports the import as failed.
                var DIInstrumentIPConverter = DIInstrumentPressure as Selbera.Comm.Devices.HPCTask.DIInstrumentIPConverter;
                // In paired mode, taskresult holds the as-found result and taskresultup the
                // as-left result. In per-result mode, only taskresultup is used, for whichever
                // result is being imported.
                Selbera.Comm.Devices.HPCTask.DITestResultInfo taskresult = new Selbera.Comm.Devices.HPCTask.DITestResultInfo();
                Selbera.Comm.Devices.HPCTask.DITestResultInfo taskresultup = new Selbera.Comm.Devices.HPCTask.DITestResultInfo();
                Selbera.Comm.Devices.HPCTask.DITestResultInfo taskresultdown = new Selbera.Comm.Devices.HPCTask.DITestResultInfo();
                // readTask is called only while IsHaveReadTask is false, and always before any
                // result list of the task is read below.
                if (!taskSelect.IsHaveReadTask)
                {
                    readTask(taskSelect);
                }

                // isone marks data treated as one-way. It is set when the first cycle lacks an up
                // or down input array, or when the two arrays have different lengths. When it is
                // true, each point's descending values are copied from its ascending values and
                // the set's profile is switched to OneWay.
                bool isone = false;
                // mode false imports every selected entry of ResultList as a separate record; mode
                // true pairs one as-found and one as-left result into a single record.
                if (!mode)
                {
                    // An empty ResultList imports nothing, shows no message and leaves recordNos
                    // unchanged.
                    if (taskSelect.ResultList.Count > 0)
                    {
                        // Results are saved one at a time. An exception partway through stops the
                        // loop, but results saved on earlier passes stay saved and listed in
                        // recordNos.
                        foreach (TaskResultInfo tri in taskSelect.ResultList)
                        {
                            // The result and isone are reset on each pass, so one result's one-way
                            // state never carries into the next.
                            taskresultup = new Selbera.Comm.Devices.HPCTask.DITestResultInfo();
                            isone = false;
                            CalibrationRecord recordup = InliCommonRecord(lab);
                            if (tri.IsSelected)
                            {
                                // Only selected entries are fetched and imported; like the
                                // instrument read, this fetch blocks on Result.
                                taskresultup = (HPCdeviceInstance).GetTaskAResult(tri.TaskResultInstance.Id).Result;
                                // Only the first cycle, ProcessDatas[0], decides whether the whole
                                // result is round-trip. Example: 5 up and 5 down inputs give isone
                                // false, while a null down array, or 5 up and 3 down, gives isone
                                // true. An empty ProcessDatas throws here and lands in the catch.
                                if (taskresultup.ProcessDatas[0].InputUpDatas != null &&
                                    taskresultup.ProcessDatas[0].InputDownDatas != null &&
                                    taskresultup.ProcessDatas[0].InputDownDatas.Length ==
                                    taskresultup.ProcessDatas[0].InputUpDatas.Length)
                                {
                                    isone = false;
                                }
                                else
                                {
                                    isone = true;
                                }
                                // CommonIPConverterRecord fills the record from the converter and
                                // this result, then returns it. The code below casts its
                                // AsFoundData and AsLeftData to JJG23_1989_TestData to reach
                                // PressureData.
                                recordup = CommonIPConverterRecord(recordup, DIInstrumentIPConverter, taskresultup);
                                // In calibration mode, or for a unit under the ISO17025 standard
                                // type, both sets are built. The measured readings go into the set
                                // named by ResultType, and the other set gets entries with points
                                // but no readings. Otherwise the else branch below builds only an
                                // as-found set.
                                if (GlobalParam.Instance.IsCalibrationMode || recordup.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    // A Left result fills AsLeftData with readings and gives
                                    // AsFoundData placeholder entries.
                                    if (taskresultup.ResultType == TaskResultTypes.Left)
                                    {
                                        //添加多个压力点数据
                                        (recordup.AsLeftData as JJG23_1989_TestData).PressureData =
                                            new System.Collections.ObjectModel.ObservableCollection
                                                <RoundTripIPConvertersSetPointData>();
                                        // Cycles run in the outer loop and points in the inner
                                        // one. With Repeats 2 and 3 points, the list holds 6
                                        // entries: cycle 0 points 1 to 3, then cycle 1 points 1 to
                                        // 3. ProcessDatas needs at least Repeats entries, and each
                                        // data array needs at least CalPoints.Length values.
                                        for (int i = 0; i < taskresultup.Repeats; i++)
                                        {
                                            Selbera.Comm.Devices.HPCTask.DITestProcessData preup = taskresultup.ProcessDatas[i];
                                            for (int j = 0; j < taskresultup.CalPoints.Length; j++)
                                            {
                                                CalibrationPointInfo calibrationpoint = new CalibrationPointInfo();
                                                // SequenceNumber is one-based while the loop index
                                                // and CycleIndex are zero-based, so j = 0 becomes
                                                // point 1 of cycle 0.
                                                calibrationpoint.SequenceNumber = j + 1;
                                                // Every point carries the converter's input unit
                                                // name, taken from the instrument rather than from
                                                // the result.
                                                calibrationpoint.Unit = DIInstrumentIPConverter.InputInfo.Unit.Name;
                                                // Each set point comes from the result's CalPoints
                                                // entry at the same index, converted through
                                                // floatToDouble before it is stored on the
                                                // calibration point.
                                                double setPoint = floatToDouble(taskresultup.CalPoints[j]);
                                                calibrationpoint.SetPoint = setPoint;
                                                RoundTripIPConvertersSetPointData setPointData =
                                                    new RoundTripIPConvertersSetPointData();
                                                // For round-trip data, the ascending and descending
                                                // readings come from the up and down arrays at the
                                                // same index. Reference values come from the input
                                                // arrays and UUT values from the output arrays.
                                                if (!isone)
                                                {
                                                    setPointData.TestData = recordup.AsLeftData;
                                                    setPointData.CalibrationPoint = calibrationpoint;
                                                    setPointData.SequenceNumber = j + 1;
                                                    setPointData.AscRefValue = preup.InputUpDatas[j];
                                                    setPointData.DescRefValue = preup.InputDownDatas[j];
                                                    setPointData.AscUUTValue = preup.OutputUpDatas[j];
                                                    setPointData.DescUUTValue = preup.OutputDownDatas[j];
                                                    setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                                    // CycleIndex keeps the zero-based repeat number,
                                                    // which separates entries that share a
                                                    // SequenceNumber across cycles.
                                                    setPointData.CycleIndex = i;
                                                    (recordup.AsLeftData as JJG23_1989_TestData).PressureData.Add(setPointData);
                                                }
                                                else
                                                {
                                                    // One-way data switches this set's profile to
                                                    // OneWay. In the round-trip branch, the profile is
                                                    // left as CommonIPConverterRecord set it.
                                                    recordup.AsLeftData.Profile.DivisionMethod =
                                                        CalibrationPointDivisionMethod.OneWay;
                                                    setPointData.TestData = recordup.AsLeftData;
                                                    setPointData.CalibrationPoint = calibrationpoint;
                                                    setPointData.SequenceNumber = j + 1;
                                                    setPointData.AscRefValue = preup.InputUpDatas[j];
                                                    // The descending values mirror the ascending ones,
                                                    // so an up input of 8.0 at a point is stored as 8.0
                                                    // in both directions. The down arrays are never read
                                                    // here, which allows them to be null.
                                                    setPointData.DescRefValue = setPointData.AscRefValue;
                                                    setPointData.AscUUTValue = preup.OutputUpDatas[j];
                                                    setPointData.DescUUTValue = setPointData.AscUUTValue;
                                                    setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                                    setPointData.CycleIndex = i;
                                                    (recordup.AsLeftData as JJG23_1989_TestData).PressureData.Add(setPointData);
                                                }
                                            }
                                        }
                                        (recordup.AsFoundData as JJG23_1989_TestData).PressureData =
                                            new System.Collections.ObjectModel.ObservableCollection
                                                <RoundTripIPConvertersSetPointData>();
                                        // The opposite set receives the same grid of cycles and
                                        // points. Each entry carries only the calibration point,
                                        // the sequence number and the cycle index, with no
                                        // reference or UUT readings.
                                        for (int x = 0; x < taskresultup.Repeats; x++)
                                        {
                                            for (int y = 0; y < taskresultup.CalPoints.Length; y++)
                                            {
                                                CalibrationPointInfo calibrationpoint = new CalibrationPointInfo();
                                                calibrationpoint.SequenceNumber = y + 1;
                                                calibrationpoint.Unit = DIInstrumentIPConverter.InputInfo.Unit.Name;
                                                double setPoint = floatToDouble(taskresultup.CalPoints[y]);
                                                calibrationpoint.SetPoint = setPoint;
                                                RoundTripIPConvertersSetPointData setPointData =
                                                    new RoundTripIPConvertersSetPointData();
                                                // Both placeholder branches build identical entries;
                                                // the one-way branch differs only in switching the
                                                // as-found profile to OneWay, which matches the
                                                // measured set.
                                                if (!isone)
                                                {
                                                    setPointData.TestData = recordup.AsFoundData;
                                                    setPointData.CalibrationPoint = calibrationpoint;
                                                    setPointData.SequenceNumber = y + 1;
                                                    setPointData.CalibrationPoint.SequenceNumber = y + 1;
                                                    setPointData.CycleIndex = x;
                                                    (recordup.AsFoundData as JJG23_1989_TestData).PressureData.Add(setPointData);
                                                }
                                                else
                                                {
                                                    recordup.AsFoundData.Profile.DivisionMethod =
                                                        CalibrationPointDivisionMethod.OneWay;
                                                    setPointData.TestData = recordup.AsFoundData;
                                                    setPointData.CalibrationPoint = calibrationpoint;
                                                    setPointData.SequenceNumber = y + 1;
                                                    setPointData.CalibrationPoint.SequenceNumber = y + 1;
                                                    setPointData.CycleIndex = x;
                                                    (recordup.AsFoundData as JJG23_1989_TestData).PressureData.Add(setPointData);
                                                }
                                            }
                                        }
                                    }
                                    // A Found result is the mirror case: the readings go into
                                    // AsFoundData and AsLeftData gets placeholders. A result whose
                                    // type is neither Left nor Found skips both blocks and is
                                    // calculated and saved with whatever data
                                    // CommonIPConverterRecord put on the record.
                                    if (taskresultup.ResultType == TaskResultTypes.Found)
                                    {
                                        (recordup.AsFoundData as JJG23_1989_TestData).PressureData =
                                            new System.Collections.ObjectModel.ObservableCollection
                                                <RoundTripIPConvertersSetPointData>();
                                        for (int i = 0; i < taskresultup.Repeats; i++)
                                        {
                                            // The readings for cycle i come only from
                                            // ProcessDatas[i]; the point index j selects the value
                                            // within each array.
                                            Selbera.Comm.Devices.HPCTask.DITestProcessData preup = taskresultup.ProcessDatas[i];
                                            for (int j = 0; j < taskresultup.CalPoints.Length; j++)
                                            {
                                                CalibrationPointInfo calibrationpoint = new CalibrationPointInfo();
                                                calibrationpoint.SequenceNumber = j + 1;
                                                calibrationpoint.Unit = DIInstrumentIPConverter.InputInfo.Unit.Name;
                                                double setPoint = floatToDouble(taskresultup.CalPoints[j]);
                                                calibrationpoint.SetPoint = setPoint;
                                                RoundTripIPConvertersSetPointData setPointData =
                                                    new RoundTripIPConvertersSetPointData();
                                                // The round-trip branch keeps the up and down
                                                // readings as measured, and the profile as
                                                // CommonIPConverterRecord left it.
                                                if (!isone)
                                                {
                                                    setPointData.TestData = recordup.AsFoundData;
                                                    setPointData.CalibrationPoint = calibrationpoint;
                                                    setPointData.SequenceNumber = j + 1;
                                                    setPointData.AscRefValue = preup.InputUpDatas[j];
                                                    setPointData.DescRefValue = preup.InputDownDatas[j];
                                                    setPointData.AscUUTValue = preup.OutputUpDatas[j];
                                                    setPointData.DescUUTValue = preup.OutputDownDatas[j];
                                                    setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                                    setPointData.CycleIndex = i;
                                                    (recordup.AsFoundData as JJG23_1989_TestData).PressureData.Add(setPointData);
                                                }
                                                else
                                                {
                                                    // As on the Left path, one-way data turns the
                                                    // measured set's profile to OneWay before its
                                                    // entries are added.
                                                    recordup.AsFoundData.Profile.DivisionMethod =
                                                        CalibrationPointDivisionMethod.OneWay;
                                                    setPointData.TestData = recordup.AsFoundData;
                                                    setPointData.CalibrationPoint = calibrationpoint;
                                                    setPointData.SequenceNumber = j + 1;
                                                    setPointData.AscRefValue = preup.InputUpDatas[j];
                                                    setPointData.DescRefValue = setPointData.AscRefValue;
                                                    setPointData.AscUUTValue = preup.OutputUpDatas[j];
                                                    setPointData.DescUUTValue = setPointData.AscUUTValue;
                                                    setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                                    setPointData.CycleIndex = i;
                                                    (recordup.AsFoundData as JJG23_1989_TestData).PressureData.Add(setPointData);
                                                }
                                            }
                                        }
                                        (recordup.AsLeftData as JJG23_1989_TestData).PressureData =
                                            new System.Collections.ObjectModel.ObservableCollection
                                                <RoundTripIPConvertersSetPointData>();
                                        // This is the placeholder grid for the as-left set, built
                                        // from the same Repeats and CalPoints as the found
                                        // readings, so both sets hold the same number of entries.
                                        for (int x = 0; x < taskresultup.Repeats; x++)
                                        {
                                            for (int y = 0; y < taskresultup.CalPoints.Length; y++)
                                            {
                                                CalibrationPointInfo calibrationpoint = new CalibrationPointInfo();
                                                calibrationpoint.SequenceNumber = y + 1;
                                                calibrationpoint.Unit = DIInstrumentIPConverter.InputInfo.Unit.Name;
                                                double setPoint = floatToDouble(taskresultup.CalPoints[y]);
                                                calibrationpoint.SetPoint = setPoint;
                                                RoundTripIPConvertersSetPointData setPointData =
                                                    new RoundTripIPConvertersSetPointData();
                                                if (!isone)
                                                {
                                                    setPointData.TestData = recordup.AsLeftData;
                                                    setPointData.CalibrationPoint = calibrationpoint;
                                                    setPointData.SequenceNumber = y + 1;
                                                    setPointData.CalibrationPoint.SequenceNumber = y + 1;
                                                    setPointData.CycleIndex = x;
                                                    (recordup.AsLeftData as JJG23_1989_TestData).PressureData.Add(setPointData);
                                                }
                                                else
                                                {
                                                    // The placeholder set follows the same isone rule,
                                                    // so both sets of the record end with the same
                                                    // division method.
                                                    recordup.AsLeftData.Profile.DivisionMethod =
                                                        CalibrationPointDivisionMethod.OneWay;
                                                    setPointData.TestData = recordup.AsLeftData;
                                                    setPointData.CalibrationPoint = calibrationpoint;
                                                    setPointData.SequenceNumber = y + 1;
                                                    setPointData.CalibrationPoint.SequenceNumber = y + 1;
                                                    setPointData.CycleIndex = x;
                                                    (recordup.AsLeftData as JJG23_1989_TestData).PressureData.Add(setPointData);
                                                }
                                            }
                                        }
                                    }
                                    // Each set that is present is given the record's UUTInfo
                                    // before Calculate runs. Found is calculated first and left
                                    // second, so when both exist, CalibrationResult ends as the
                                    // as-left TestResult.
                                    if (recordup.AsFoundData != null)
                                    {
                                        recordup.AsFoundData.UUTInfo = recordup.UUTInfo;
                                        recordup.AsFoundData.Calculate();
                                        recordup.CalibrationInfo.CalibrationResult = recordup.AsFoundData.TestResult;
                                    }
                                    if (recordup.AsLeftData != null)
                                    {
                                        recordup.AsLeftData.UUTInfo = recordup.UUTInfo;
                                        recordup.AsLeftData.Calculate();
                                        recordup.CalibrationInfo.CalibrationResult = recordup.AsLeftData.TestResult;
                                    }
                                    // Each saved record adds "[RecordNo]  " with two trailing
                                    // spaces to recordNos, so records numbered 17 and 18 give
                                    // "[17]  [18]  ". ImportTaskCount rises by one for each saved
                                    // record.
                                    CalibrationDataDAO.SaveForDataCenter(recordup);
                                    recordNos = recordNos + string.Format("[{0}]  ", recordup.CalibrationInfo.RecordNo);
                                    ImportTaskCount++;
                                }
                                else
                                {
                                    // On this path only as-found data is built. The profile is set
                                    // once, to OneWay for one-way data and to Symmetric otherwise.
                                    // Only the mirrored descending values differ
                                    // between the two branches.
                                    recordup.AsFoundData.Profile.DivisionMethod = isone ? CalibrationPointDivisionMethod.OneWay : CalibrationPointDivisionMethod.Symmetric;
                                    (recordup.AsFoundData as JJG23_1989_TestData).PressureData =
                                        new System.Collections.ObjectModel.ObservableCollection<RoundTripIPConvertersSetPointData>();
                                    // This uses the same cycle-and-point grid as above, but only
                                    // the as-found set is built, and it holds the readings
                                    // whatever the ResultType is.
                                    for (int i = 0; i < taskresultup.Repeats; i++)
                                    {
                                        Selbera.Comm.Devices.HPCTask.DITestProcessData preup = taskresultup.ProcessDatas[i];
                                        for (int j = 0; j < taskresultup.CalPoints.Length; j++)
                                        {
                                            CalibrationPointInfo calibrationpoint = new CalibrationPointInfo();
                                            calibrationpoint.SequenceNumber = j + 1;
                                            calibrationpoint.Unit = DIInstrumentIPConverter.InputInfo.Unit.Name;
                                            double setPoint = floatToDouble(taskresultup.CalPoints[j]);
                                            calibrationpoint.SetPoint = setPoint;
                                            RoundTripIPConvertersSetPointData setPointData =
                                                new RoundTripIPConvertersSetPointData();
                                            // Round-trip entries take both directions from the
                                            // device arrays.
                                            if (!isone)
                                            {
                                                setPointData.TestData = recordup.AsFoundData;
                                                setPointData.CalibrationPoint = calibrationpoint;
                                                setPointData.SequenceNumber = j + 1;
                                                setPointData.AscRefValue = preup.InputUpDatas[j];
                                                setPointData.DescRefValue = preup.InputDownDatas[j];
                                                setPointData.AscUUTValue = preup.OutputUpDatas[j];
                                                setPointData.DescUUTValue = preup.OutputDownDatas[j];
                                                setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                                setPointData.CycleIndex = i;
                                                (recordup.AsFoundData as JJG23_1989_TestData).PressureData.Add(setPointData);
                                            }
                                            else
                                            {
                                                // One-way entries copy the ascending values into the
                                                // descending ones; the profile was already set above
                                                // the loop.
                                                setPointData.TestData = recordup.AsFoundData;
                                                setPointData.CalibrationPoint = calibrationpoint;
                                                setPointData.SequenceNumber = j + 1;
                                                setPointData.AscRefValue = preup.InputUpDatas[j];
                                                setPointData.DescRefValue = setPointData.AscRefValue;
                                                setPointData.AscUUTValue = preup.OutputUpDatas[j];
                                                setPointData.DescUUTValue = setPointData.AscUUTValue;
                                                setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                                setPointData.CycleIndex = i;
                                                (recordup.AsFoundData as JJG23_1989_TestData).PressureData.Add(setPointData);
                                            }
                                        }
                                    }
                                    // Only the as-found set is calculated on this path, so its
                                    // TestResult alone sets CalibrationResult before the save.
                                    recordup.AsFoundData.UUTInfo = recordup.UUTInfo;
                                    recordup.AsFoundData.Calculate();
                                    recordup.CalibrationInfo.CalibrationResult = recordup.AsFoundData.TestResult;
                                    CalibrationDataDAO.SaveForDataCenter(recordup);
                                    recordNos = recordNos + string.Format("[{0}]  ", recordup.CalibrationInfo.RecordNo);
                                    ImportTaskCount++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // foundhave and lefthave record whether a selected found or left result was
                    // fetched. foundcan and leftcan are those results' one-way flags, using the
                    // same ProcessDatas[0] test as the per-result path.
                    bool foundhave = false;
                    bool lefthave = false;
                    bool foundcan = false;
                    bool leftcan = false;
                    //每任务只导入任务的成对结果
                    if (taskSelect.FoundResultList.Count > 0)
                    {
                        // Only the first selected entry of each list is used, and later selected
                        // entries are ignored, so this path saves at most one record per call.
                        foreach (TaskResultInfo tri in taskSelect.FoundResultList)
                        {
                            if (tri.IsSelected)
                            {
                                foundhave = true;
                                taskresult = (HPCdeviceInstance).GetTaskAResult(tri.TaskResultInstance.Id).Result;
                                break;
                            }
                        }
                        if (foundhave)
                        {
                            // The negated test sets foundcan when the first cycle lacks an input
                            // array or its up and down lengths differ, the same rule that sets
                            // isone in per-result mode.
                            if (!(taskresult.ProcessDatas[0].InputUpDatas != null &&
                                    taskresult.ProcessDatas[0].InputDownDatas != null &&
                                    (taskresult.ProcessDatas[0].InputDownDatas.Length ==
                                    taskresult.ProcessDatas[0].InputUpDatas.Length)))
                            {
                                foundcan = true;
                            }
                        }
                    }
                    if (taskSelect.LeftResultList.Count > 0)
                    {
                        foreach (TaskResultInfo tri in taskSelect.LeftResultList)
                        {
                            if (tri.IsSelected)
                            {
                                lefthave = true;
                                // The left result goes into taskresultup, which both the pairing
                                // checks and the left-only branch below read.
                                taskresultup = (HPCdeviceInstance).GetTaskAResult(tri.TaskResultInstance.Id).Result;
                                break;
                            }
                        }
                        if (lefthave)
                        {
                            if (!(taskresultup.ProcessDatas[0].InputUpDatas != null &&
                                    taskresultup.ProcessDatas[0].InputDownDatas != null &&
                                    (taskresultup.ProcessDatas[0].InputDownDatas.Length ==
                                    taskresultup.ProcessDatas[0].InputUpDatas.Length)))
                            {
                                leftcan = true;
                            }
                        }
                    }
                    // With nothing selected in either list, the method returns without a message,
                    // a record or a change to recordNos.
                    if (!foundhave && !lefthave)
                    {
                        return;
                    }
                    // Both results must describe the same test: equal cal point counts, equal
                    // values at each index, the same one-way flag and the same Repeats. Any
                    // mismatch returns silently without saving. Example: points 0, 50, 100 against
                    // 0, 50, 90 return at index 2. Using & on two bools gives the same result as
                    // &&.
                    if (foundhave & lefthave)
                    {
                        // Values are compared only when the counts match; a count mismatch is
                        // caught by the test that follows.
                        if (taskresult.CalPoints.Length == taskresultup.CalPoints.Length)
                        {
                            for (int i = 0; i < taskresult.CalPoints.Length; i++)
                            {
                                // The comparison is exact equality, so both sides must hold
                                // identical point values.
                                if (taskresult.CalPoints[i] != taskresultup.CalPoints[i])
                                {
                                    return;
                                }
                            }
                        }
                        if (taskresult.CalPoints.Length != taskresultup.CalPoints.Length ||
                            foundcan != leftcan || taskresult.Repeats != taskresultup.Repeats)
                        {
                            return;
                        }
                        // After the checks, foundcan equals leftcan, so either one can set isone.
                        isone = foundcan;
                    }
                    else
                    {
                        // With only one side present, that side's own one-way flag decides isone.
                        if (foundhave && !lefthave)
                        {
                            isone = foundcan;
                        }
                        if (!foundhave && lefthave)
                        {
                            isone = leftcan;
                        }
                    }
                    // Paired mode builds a single record per call from here on.
                    CalibrationRecord record = InliCommonRecord(lab);
                    // When a found result exists, the record is filled from it, so its instrument
                    // data and CalPoints define the record. Left readings, if any, are matched to
                    // it by cycle and point index.
                    if (foundhave)
                    {
                        record = CommonIPConverterRecord(record, DIInstrumentIPConverter, taskresult);
                        (record.AsFoundData as JJG23_1989_TestData).PressureData =
                            new System.Collections.ObjectModel.ObservableCollection
                                <RoundTripIPConvertersSetPointData>();
                        for (int i = 0; i < taskresult.Repeats; i++)
                        {
                            Selbera.Comm.Devices.HPCTask.DITestProcessData preup = taskresult.ProcessDatas[i];
                            for (int j = 0; j < taskresult.CalPoints.Length; j++)
                            {
                                CalibrationPointInfo calibrationpoint = new CalibrationPointInfo();
                                calibrationpoint.SequenceNumber = j + 1;
                                calibrationpoint.Unit = DIInstrumentIPConverter.InputInfo.Unit.Name;
                                double setPoint = floatToDouble(taskresult.CalPoints[j]);
                                calibrationpoint.SetPoint = setPoint;
                                RoundTripIPConvertersSetPointData setPointData =
                                    new RoundTripIPConvertersSetPointData();
                                if (!isone)
                                {
                                    setPointData.TestData = record.AsFoundData;
                                    setPointData.CalibrationPoint = calibrationpoint;
                                    setPointData.SequenceNumber = j + 1;
                                    setPointData.AscRefValue = preup.InputUpDatas[j];
                                    setPointData.DescRefValue = preup.InputDownDatas[j];
                                    setPointData.AscUUTValue = preup.OutputUpDatas[j];
                                    setPointData.DescUUTValue = preup.OutputDownDatas[j];
                                    setPointData.CycleIndex = i;
                                    (record.AsFoundData as JJG23_1989_TestData).PressureData.Add(setPointData);
                                }
                                else
                                {
                                    record.AsFoundData.Profile.DivisionMethod =
                                        CalibrationPointDivisionMethod.OneWay;
                                    setPointData.TestData = record.AsFoundData;
                                    setPointData.CalibrationPoint = calibrationpoint;
                                    setPointData.SequenceNumber = j + 1;
                                    setPointData.AscRefValue = preup.InputUpDatas[j];
                                    setPointData.DescRefValue = setPointData.AscRefValue;
                                    setPointData.AscUUTValue = preup.OutputUpDatas[j];
                                    setPointData.DescUUTValue = setPointData.AscUUTValue;
                                    setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                    setPointData.CycleIndex = i;
                                    (record.AsFoundData as JJG23_1989_TestData).PressureData.Add(setPointData);
                                }
                            }
                        }
                        (record.AsLeftData as JJG23_1989_TestData).PressureData =
                            new System.Collections.ObjectModel.ObservableCollection
                                <RoundTripIPConvertersSetPointData>();
                        // The as-left loop runs over the found result's Repeats and CalPoints.
                        // Whenever a left result exists, the checks above have made its counts
                        // equal to these.
                        for (int x = 0; x < taskresult.Repeats; x++)
                        {
                            // Without a left result, preup stays a fresh DITestProcessData and is
                            // never read, because every reading assignment below is guarded by
                            // lefthave. The as-left entries then carry points but no readings.
                            Selbera.Comm.Devices.HPCTask.DITestProcessData preup = new Selbera.Comm.Devices.HPCTask.DITestProcessData();
                            if (lefthave)
                            {
                                preup = taskresultup.ProcessDatas[x];
                            }
                            for (int y = 0; y < taskresult.CalPoints.Length; y++)
                            {
                                CalibrationPointInfo calibrationpoint = new CalibrationPointInfo();
                                calibrationpoint.SequenceNumber = y + 1;
                                calibrationpoint.Unit = DIInstrumentIPConverter.InputInfo.Unit.Name;
                                double setPoint = floatToDouble(taskresult.CalPoints[y]);
                                calibrationpoint.SetPoint = setPoint;
                                RoundTripIPConvertersSetPointData setPointData =
                                    new RoundTripIPConvertersSetPointData();
                                // Round-trip as-left entries copy up and down readings from the
                                // left result at the same point index, so cycle x of the found set
                                // lines up with cycle x of the left set.
                                if (!isone)
                                {
                                    setPointData.TestData = record.AsLeftData;
                                    setPointData.CalibrationPoint = calibrationpoint;
                                    setPointData.SequenceNumber = y + 1;
                                    setPointData.CycleIndex = x;
                                    if (lefthave)
                                    {
                                        setPointData.AscRefValue = preup.InputUpDatas[y];
                                        setPointData.DescRefValue = preup.InputDownDatas[y];
                                        setPointData.AscUUTValue = preup.OutputUpDatas[y];
                                        setPointData.DescUUTValue = preup.OutputDownDatas[y];
                                    }
                                    (record.AsLeftData as JJG23_1989_TestData).PressureData.Add(setPointData);
                                }
                                else
                                {

                                    // The as-left set follows the shared isone, so it takes OneWay
                                    // exactly when the found set does.
                                    record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    setPointData.TestData = record.AsLeftData;
                                    setPointData.CalibrationPoint = calibrationpoint;
                                    setPointData.SequenceNumber = y + 1;
                                    setPointData.CycleIndex = x;
                                    // With a left result, the descending values mirror the
                                    // ascending ones, as for every one-way entry.
                                    if (lefthave)
                                    {
                                        setPointData.AscRefValue = preup.InputUpDatas[y];
                                        setPointData.DescRefValue = setPointData.AscRefValue;
                                        setPointData.AscUUTValue = preup.OutputUpDatas[y];
                                        setPointData.DescUUTValue = setPointData.AscUUTValue;
                                    }
                                    (record.AsLeftData as JJG23_1989_TestData).PressureData.Add(setPointData);
                                }
                            }
                        }
                        // Both sets are calculated, found first, so CalibrationResult ends up
                        // holding the as-left TestResult.
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                        record.AsFoundData.Calculate();
                        record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                        record.AsLeftData.UUTInfo = record.UUTInfo;
                        record.AsLeftData.Calculate();
                        record.CalibrationInfo.CalibrationResult = record.AsLeftData.TestResult;
                        // The save and bookkeeping match the per-result path: one record, one
                        // bracketed number in recordNos and one added to ImportTaskCount.
                        CalibrationDataDAO.SaveForDataCenter(record);
                        recordNos = recordNos + string.Format("[{0}]  ", record.CalibrationInfo.RecordNo);
                        ImportTaskCount++;
                    }
                    else
                    {
                        // Left-only import: the record is filled from the left result, its
                        // readings go to AsLeftData, and AsFoundData receives placeholder entries.
                        record = CommonIPConverterRecord(record, DIInstrumentIPConverter, taskresultup);
                        (record.AsLeftData as JJG23_1989_TestData).PressureData =
                            new System.Collections.ObjectModel.ObservableCollection
                                <RoundTripIPConvertersSetPointData>();
                        for (int i = 0; i < taskresultup.Repeats; i++)
                        {
                            // Cycle i of the left result supplies the readings for every point of
                            // that cycle.
                            Selbera.Comm.Devices.HPCTask.DITestProcessData preup = taskresultup.ProcessDatas[i];
                            for (int j = 0; j < taskresultup.CalPoints.Length; j++)
                            {
                                CalibrationPointInfo calibrationpoint = new CalibrationPointInfo();
                                calibrationpoint.SequenceNumber = j + 1;
                                calibrationpoint.Unit = DIInstrumentIPConverter.InputInfo.Unit.Name;
                                double setPoint = floatToDouble(taskresultup.CalPoints[j]);
                                calibrationpoint.SetPoint = setPoint;
                                RoundTripIPConvertersSetPointData setPointData =
                                    new RoundTripIPConvertersSetPointData();
                                // Round-trip entries take the ascending and descending reference
                                // and UUT values straight from the left result's arrays.
                                if (!isone)
                                {
                                    setPointData.TestData = record.AsLeftData;
                                    setPointData.CalibrationPoint = calibrationpoint;
                                    setPointData.SequenceNumber = j + 1;
                                    setPointData.AscRefValue = preup.InputUpDatas[j];
                                    setPointData.DescRefValue = preup.InputDownDatas[j];
                                    setPointData.AscUUTValue = preup.OutputUpDatas[j];
                                    setPointData.DescUUTValue = preup.OutputDownDatas[j];
                                    setPointData.CycleIndex = i;
                                    (record.AsLeftData as JJG23_1989_TestData).PressureData.Add(setPointData);
                                }
                                else
                                {

                                    // One-way as-left data turns the profile to OneWay and stores
                                    // each ascending value in both directions.
                                    record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    setPointData.TestData = record.AsLeftData;
                                    setPointData.CalibrationPoint = calibrationpoint;
                                    setPointData.SequenceNumber = j + 1;
                                    setPointData.AscRefValue = preup.InputUpDatas[j];
                                    setPointData.DescRefValue = setPointData.AscRefValue;
                                    setPointData.AscUUTValue = preup.OutputUpDatas[j];
                                    setPointData.DescUUTValue = setPointData.AscUUTValue;
                                    setPointData.CalibrationPoint.SequenceNumber = j + 1;
                                    setPointData.CycleIndex = i;
                                    (record.AsLeftData as JJG23_1989_TestData).PressureData.Add(setPointData);
                                }
                            }
                        }
                        (record.AsFoundData as JJG23_1989_TestData).PressureData =
                            new System.Collections.ObjectModel.ObservableCollection
                                <RoundTripIPConvertersSetPointData>();
                        // Placeholders for the as-found set are built, one for each cycle and
                        // point of the left result, with no readings.
                        for (int x = 0; x < taskresultup.Repeats; x++)
                        {
                            for (int y = 0; y < taskresultup.CalPoints.Length; y++)
                            {
                                CalibrationPointInfo calibrationpoint = new CalibrationPointInfo();
                                calibrationpoint.SequenceNumber = y + 1;
                                calibrationpoint.Unit = DIInstrumentIPConverter.InputInfo.Unit.Name;
                                double setPoint = floatToDouble(taskresultup.CalPoints[y]);
                                calibrationpoint.SetPoint = setPoint;
                                RoundTripIPConvertersSetPointData setPointData =
                                    new RoundTripIPConvertersSetPointData();
                                if (!isone)
                                {
                                    setPointData.TestData = record.AsFoundData;
                                    setPointData.CalibrationPoint = calibrationpoint;
                                    setPointData.SequenceNumber = y + 1;
                                    setPointData.CycleIndex = x;
                                    (record.AsFoundData as JJG23_1989_TestData).PressureData.Add(setPointData);
                                }
                                else
                                {
                                    // The placeholder set takes OneWay under the same isone, so
                                    // the division method matches between the two sets.
                                    record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    setPointData.TestData = record.AsFoundData;
                                    setPointData.CalibrationPoint = calibrationpoint;
                                    setPointData.SequenceNumber = y + 1;
                                    setPointData.CycleIndex = x;
                                    (record.AsFoundData as JJG23_1989_TestData).PressureData.Add(setPointData);
                                }
                            }
                        }
                        // Calculation order is again found then left, so the as-left TestResult is
                        // the one kept in CalibrationResult when the record is saved.
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                        record.AsFoundData.Calculate();
                        record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                        record.AsLeftData.UUTInfo = record.UUTInfo;
                        record.AsLeftData.Calculate();
                        record.CalibrationInfo.CalibrationResult = record.AsLeftData.TestResult;
                        CalibrationDataDAO.SaveForDataCenter(record);
                        recordNos = recordNos + string.Format("[{0}]  ", record.CalibrationInfo.RecordNo);
                        ImportTaskCount++;
                    }
                }
            }
            catch (Exception e)
            {
                // On any exception, the user sees an information box naming the task's instrument
                // with a localized failure text, and the exception is logged. Nothing is rethrown,
                // and records saved before the failure remain saved and listed in recordNos.
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string message = String.Format("{0} {1}", taskSelect.TaskInstrument.Name, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                // Both strings are built before the call, so the lambda passed to DispatcherInvoke
                // only captures ready text for the message box.
                base.DispatcherInvoke(() => { ACalMessageBox.ShowInfo(info, message); });
                Cal2Logger.Instance.Exception(e);
            }
        }

    }

}
