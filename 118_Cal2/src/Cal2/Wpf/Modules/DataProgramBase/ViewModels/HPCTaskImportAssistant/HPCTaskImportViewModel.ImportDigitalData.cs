/*
 * Turns digital pressure gauge task results read from the HPC device into calibration records. It
 * fills the as-found and as-left test data with per-point reference and gauge readings, calculates
 * each data set and saves the record. ImportDigitalData fetches the task instrument, reads the
 * task if needed, then follows the path chosen by mode: with mode false each selected entry of
 * ResultList becomes its own record; with mode true one selected entry from FoundResultList and
 * one from LeftResultList are combined into a single record after their points, repeats and
 * direction are checked to match. Each cycle builds an up list and a down list and appends the up
 * entries, then the down entries in reverse, to SourcePressureData. Every saved record adds its
 * number to recordNos and increments ImportTaskCount, and any exception is logged and shown in a
 * message box rather than rethrown.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Devices.HPCTask;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Imports the digital gauge results of one scanned task. recordNos is passed by ref, so
        /// the caller's string collects the number of every record saved here. mode false makes one
        /// record per selected result, and mode true builds at most one record from a found result
        /// and a left result. Everything runs inside one try, so records saved before a failure
        /// stay saved and counted, while the remaining results of the same call are not imported.
        /// </summary>
        private void ImportDigitalData(ScanedTask taskSelect, LabDevice lab, bool mode, ref string recordNos)
        {
            // Every failure below ends in the catch at the bottom, which reports and logs it
            // without rethrowing. This covers a null taskInstrument, too few values in a process
            // data array, an empty ProcessDatas, and failures of the device or save calls.
            try
            {
                // Starts as null and is replaced on the next line; the as cast leaves it null
                // rather than throwing when the returned instrument is not a DIInstrumentPressure.
                DIInstrumentPressure digitalPressureTaskInstrument = null;
                // Looks up the task's instrument on the device by its InstrumentID and reads the
                // Result of that call before anything else happens.
                digitalPressureTaskInstrument = HPCdeviceInstance.GetTaskInstrument(taskSelect.TaskInstrument.InstrumentID).Result as DIInstrumentPressure;
                // taskInstrument supplies the unit name of every calibration point and is passed
                // to CommonDigitalRecord. If the instrument is not this gauge type, it is null and
                // the first read of InputInfo throws into the catch.
                DIInstrumentPressureDigitialGauge taskInstrument = digitalPressureTaskInstrument as DIInstrumentPressureDigitialGauge;
                // These start as empty result objects. taskFoundResult and taskLeftResult are
                // replaced by device results only when a selected entry is found, and mode true
                // tests its own flags, not these objects, to tell whether a result was picked.
                DITestResultInfo taskSelectResult = new DITestResultInfo();
                DITestResultInfo taskLeftResult = new DITestResultInfo();
                DITestResultInfo taskFoundResult = new DITestResultInfo();

                // readTask runs only when IsHaveReadTask is false, and always before any of the
                // task's result lists are walked below.
                if (!taskSelect.IsHaveReadTask)
                {
                    readTask(taskSelect);//读取任务信息结果信息
                }

                // Shared direction flag read by every fill loop. False builds separate up and down
                // readings; true copies each up reading into its down partner. Mode false
                // recomputes it for each selected result, while mode true sets it once from the
                // chosen results.
                bool DivisionMethodOneway = false;
                #region 只导入一个task
                // mode false: each selected entry in ResultList is imported on its own and saved
                // as a separate record with its own record number.
                if (mode == false)
                {
                    // An empty ResultList imports nothing and leaves recordNos and ImportTaskCount
                    // as they were.
                    if (taskSelect.ResultList.Count > 0)
                    {
                        foreach (TaskResultInfo taskResultSelect in taskSelect.ResultList)
                        {
                            // Reset for each entry; only a selected entry replaces it with a
                            // result fetched from the device.
                            taskFoundResult = new DITestResultInfo();

                            DivisionMethodOneway = false;
                            // A new record is created from the lab device for every entry,
                            // selected or not. Only selected entries go on to be filled and saved.
                            CalibrationRecord pressure = InliCommonRecord(lab);

                            if (taskResultSelect.IsSelected) //任务结果被选中 
                            {
                                // Fetches the full result by the id of the selected entry:
                                // calibration points, repeat count, result type and per-cycle
                                // process data.
                                taskFoundResult = HPCdeviceInstance.GetTaskAResult(taskResultSelect.TaskResultInstance.Id).Result;

                                // Direction is judged from the first cycle only. Both input arrays
                                // present and of equal length means two-way; a null array or
                                // unequal lengths means one-way. For example, 5 up and 5 down
                                // readings give two-way, and 5 up with a null down array gives
                                // one-way. Later cycles are not checked.
                                if (taskFoundResult.ProcessDatas[0].InputUpDatas != null && taskFoundResult.ProcessDatas[0].InputDownDatas != null && taskFoundResult.ProcessDatas[0].InputDownDatas.Length == taskFoundResult.ProcessDatas[0].InputUpDatas.Length)
                                {
                                    DivisionMethodOneway = false;
                                }
                                else
                                {
                                    DivisionMethodOneway = true;
                                }

                                // CommonDigitalRecord fills the record from the instrument and the
                                // result. pressure is reassigned from its return value, so the
                                // UUTConfiguration tested next belongs to the returned record.
                                pressure = CommonDigitalRecord(pressure, taskInstrument, taskFoundResult);

                                // Both lists are replaced at the start of every cycle, so each
                                // holds exactly one cycle's entries when it is appended.
                                ObservableCollection<DigitalPressureGaugeSetPointData> setPointDataRefUpList = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                ObservableCollection<DigitalPressureGaugeSetPointData> setPointDataRefDownList = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                // In calibration mode, or for an ISO17025 record, both AsFoundData
                                // and AsLeftData are filled. Otherwise only AsFoundData receives
                                // data, in the else branch further down.
                                if (GlobalParam.Instance.IsCalibrationMode||pressure.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    // A Result type puts the measured readings into AsLeftData and
                                    // gives AsFoundData matching entries without readings; the
                                    // FixedDataResult block below does the reverse. Any other
                                    // ResultType skips both blocks but still reaches the calculate
                                    // and save steps.
                                    if (taskFoundResult.ResultType == TaskResultTypes.Result)
                                    {
                                        // One pass per repeat. Cycle k reads ProcessDatas[k], so
                                        // ProcessDatas must hold at least Repeats entries.
                                        for (int ScanedTaskCycles = 0; ScanedTaskCycles < taskFoundResult.Repeats; ScanedTaskCycles++)
                                        {
                                            setPointDataRefUpList = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            setPointDataRefDownList = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            // This cycle's arrays: the Input arrays feed RefValue
                                            // and the Output arrays feed UUTValue, each indexed by
                                            // calibration point.
                                            DITestProcessData processData_0 = taskFoundResult.ProcessDatas[ScanedTaskCycles];                                      

                                            for (int j = 0; j < taskFoundResult.CalPoints.Length; j++)
                                            {
                                                // Each calibration point gets its own
                                                // CalibrationPointInfo, and the same pointInfo is
                                                // given to both the up and the down entry of that
                                                // point.
                                                CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                                pointInfo.SequenceNumber = j + 1;
                                                pointInfo.Unit = taskInstrument.InputInfo.Unit.Name;
                                                // The set point is the j-th calibration point
                                                // converted by floatToDouble, and its unit is the
                                                // name of the task instrument's input unit.
                                                double x1 = floatToDouble(taskFoundResult.CalPoints[j]);
                                                pointInfo.SetPoint = x1;

                                                // Two-way: the up entry takes index j of the up
                                                // arrays and the down entry takes index j of the
                                                // down arrays. All four arrays therefore need at
                                                // least CalPoints.Length values.
                                                if (!DivisionMethodOneway)//双向  根据是的上下压力的个数是否相等判断是不是单方法
                                                {
                                                    // Both entries are created against AsLeftData,
                                                    // because this Result block stores its readings in
                                                    // the as-left data.
                                                    DigitalPressureGaugeSetPointData setPointDataRefUp = new DigitalPressureGaugeSetPointData(pressure.AsLeftData, pointInfo);
                                                    DigitalPressureGaugeSetPointData setPointDataRefDown = new DigitalPressureGaugeSetPointData(pressure.AsLeftData, pointInfo);
                                                    setPointDataRefUp.SequenceNumber = j + 1;
                                                    // Up entries are numbered j+1 and down entries 2N-j,
                                                    // where N is the number of calibration points. With
                                                    // N = 5, up gets 1 to 5 and down gets 10 for j = 0
                                                    // down to 6 for j = 4. Once the down list is
                                                    // appended in reverse, a cycle reads 1 to 10 in
                                                    // order.
                                                    setPointDataRefDown.SequenceNumber = taskFoundResult.CalPoints.Length * 2 - j;
                                                    // CycleIndex is 1-based: repeat 0 is stored as cycle
                                                    // 1, repeat 1 as cycle 2.
                                                    setPointDataRefUp.CycleIndex = (ScanedTaskCycles + 1);
                                                    setPointDataRefDown.CycleIndex = (ScanedTaskCycles + 1);
                                                    setPointDataRefUp.CalibrationPoint = pointInfo;
                                                    setPointDataRefDown.CalibrationPoint = pointInfo;
                                                    setPointDataRefUp.RefValue = (double)processData_0.InputUpDatas[j];
                                                    setPointDataRefDown.RefValue = (double)processData_0.InputDownDatas[j];
                                                    setPointDataRefUp.UUTValue = (double)processData_0.OutputUpDatas[j];
                                                    setPointDataRefDown.UUTValue = (double)processData_0.OutputDownDatas[j];

                                                    setPointDataRefUpList.Add(setPointDataRefUp);
                                                    setPointDataRefDownList.Add(setPointDataRefDown);
                                                }
                                                else//单方法
                                                {
                                                    // One-way: only the up arrays are read. The down
                                                    // entry copies the up reference and gauge values, so
                                                    // its data is still set if this cycle is stored as
                                                    // symmetric below.
                                                    DigitalPressureGaugeSetPointData setPointDataRefUp = new DigitalPressureGaugeSetPointData(pressure.AsLeftData, pointInfo);
                                                    DigitalPressureGaugeSetPointData setPointDataRefDown = new DigitalPressureGaugeSetPointData(pressure.AsLeftData, pointInfo);
                                                    setPointDataRefUp.SequenceNumber = j + 1;
                                                    setPointDataRefDown.SequenceNumber = taskFoundResult.CalPoints.Length * 2 - j;
                                                    setPointDataRefUp.CycleIndex = (ScanedTaskCycles + 1);
                                                    setPointDataRefDown.CycleIndex = (ScanedTaskCycles + 1);
                                                    setPointDataRefUp.CalibrationPoint = pointInfo;
                                                    setPointDataRefDown.CalibrationPoint = pointInfo;
                                                    setPointDataRefUp.RefValue = (double)processData_0.InputUpDatas[j];
                                                    // Copied from the up entry rather than read from
                                                    // InputDownDatas, which in one-way data may be null
                                                    // or shorter than the point list.
                                                    setPointDataRefDown.RefValue = setPointDataRefUp.RefValue;
                                                    setPointDataRefUp.UUTValue = (double)processData_0.OutputUpDatas[j];
                                                    setPointDataRefDown.UUTValue = setPointDataRefUp.UUTValue;

                                                    setPointDataRefUpList.Add(setPointDataRefUp);
                                                    setPointDataRefDownList.Add(setPointDataRefDown);
                                                }
                                            }


                                            // One-way data stays one-way only for ISO17025
                                            // records. In calibration mode with another standard
                                            // it goes to the else branch and is stored as
                                            // symmetric, using the copied down entries. Both data
                                            // sets get their division method on every cycle, with
                                            // the same value each time.
                                            if (DivisionMethodOneway && pressure.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                pressure.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                pressure.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                // Only the up entries are appended; the down list
                                                // built for this cycle is not used.
                                                for (int i = 0; i < setPointDataRefUpList.Count; i++)
                                                {
                                                    ((DigitalPressureGauge_TestData)pressure.AsLeftData).SourcePressureData.Add(setPointDataRefUpList[i]);
                                                }
                                            }
                                            else
                                            {
                                                pressure.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                pressure.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                for (int i = 0; i < setPointDataRefUpList.Count; i++)
                                                {
                                                    ((DigitalPressureGauge_TestData)pressure.AsLeftData).SourcePressureData.Add(setPointDataRefUpList[i]);
                                                }

                                                // Down entries are appended from last to first, so
                                                // their sequence numbers continue upward after the
                                                // up entries, for example 6, 7, 8, 9, 10 after 1 to
                                                // 5.
                                                for (int i = setPointDataRefDownList.Count - 1; i > -1; i--)
                                                {
                                                    ((DigitalPressureGauge_TestData)pressure.AsLeftData).SourcePressureData.Add(setPointDataRefDownList[i]);
                                                }
                                            }
                                        }

                                        // Second pass: builds the same grid of points in
                                        // AsFoundData, with sequence and cycle numbers but no
                                        // readings. AsFoundData thus gets the same number and
                                        // order of entries as AsLeftData. This pass reads no
                                        // process data.
                                        for (int ScanedTaskCycles = 0; ScanedTaskCycles < taskFoundResult.Repeats; ScanedTaskCycles++)
                                        {
                                            setPointDataRefUpList = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            setPointDataRefDownList = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                                            for (int j = 0; j < taskFoundResult.CalPoints.Length; j++)
                                            {
                                                CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                                pointInfo.SequenceNumber = j + 1;
                                                pointInfo.Unit = taskInstrument.InputInfo.Unit.Name;
                                                double x1 = floatToDouble(taskFoundResult.CalPoints[j]);
                                                pointInfo.SetPoint = x1;

                                                // Both branches of this test build identical
                                                // entries; DivisionMethodOneway only changes which
                                                // entries are appended below.
                                                if (!DivisionMethodOneway)//双向
                                                {
                                                    DigitalPressureGaugeSetPointData setPointDataUutUp = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                                    DigitalPressureGaugeSetPointData setPointDataUutDown = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                                    setPointDataUutUp.SequenceNumber = j + 1;
                                                    setPointDataUutDown.SequenceNumber = taskFoundResult.CalPoints.Length * 2 - j;
                                                    setPointDataUutUp.CycleIndex = (ScanedTaskCycles + 1);
                                                    setPointDataUutDown.CycleIndex = (ScanedTaskCycles + 1);
                                                    setPointDataUutUp.CalibrationPoint = pointInfo;
                                                    setPointDataUutDown.CalibrationPoint = pointInfo;

                                                    setPointDataRefUpList.Add(setPointDataUutUp);
                                                    setPointDataRefDownList.Add(setPointDataUutDown);
                                                }
                                                else
                                                {
                                                    DigitalPressureGaugeSetPointData setPointDataUutUp = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                                    DigitalPressureGaugeSetPointData setPointDataUutDown = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                                    setPointDataUutUp.SequenceNumber = j + 1;
                                                    setPointDataUutDown.SequenceNumber = taskFoundResult.CalPoints.Length * 2 - j;
                                                    setPointDataUutUp.CycleIndex = (ScanedTaskCycles + 1);
                                                    setPointDataUutDown.CycleIndex = (ScanedTaskCycles + 1);
                                                    setPointDataUutUp.CalibrationPoint = pointInfo;
                                                    setPointDataUutDown.CalibrationPoint = pointInfo;

                                                    setPointDataRefUpList.Add(setPointDataUutUp);
                                                    setPointDataRefDownList.Add(setPointDataUutDown);
                                                }
                                            }

                                            // Same append rule as the first pass. The division
                                            // method is not set here, because the first pass
                                            // already set it on both data sets.
                                            if (DivisionMethodOneway && pressure.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                for (int i = 0; i < setPointDataRefUpList.Count; i++)
                                                {
                                                    ((DigitalPressureGauge_TestData)pressure.AsFoundData).SourcePressureData.Add(setPointDataRefUpList[i]);
                                                }
                                            }
                                            else
                                            {
                                                for (int i = 0; i < setPointDataRefUpList.Count; i++)
                                                {
                                                    ((DigitalPressureGauge_TestData)pressure.AsFoundData).SourcePressureData.Add(setPointDataRefUpList[i]);
                                                }
                                                for (int i = setPointDataRefDownList.Count - 1; i > -1; i--)
                                                {
                                                    ((DigitalPressureGauge_TestData)pressure.AsFoundData).SourcePressureData.Add(setPointDataRefDownList[i]);
                                                }
                                            }

                                        }
                                    }
                                    // FixedDataResult mirrors the Result block with the roles
                                    // swapped: measured readings go into AsFoundData, and
                                    // AsLeftData gets entries without readings.
                                    if (taskFoundResult.ResultType == TaskResultTypes.FixedDataResult)
                                    {
                                        //foundData 
                                        for (int ScanedTaskCycles = 0; ScanedTaskCycles < taskFoundResult.Repeats; ScanedTaskCycles++)
                                        {
                                            setPointDataRefUpList = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            setPointDataRefDownList = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            // Reads cycle k's arrays, so this block also needs
                                            // ProcessDatas to hold at least Repeats entries.
                                            DITestProcessData processData_0 = taskFoundResult.ProcessDatas[ScanedTaskCycles];

                                            for (int j = 0; j < taskFoundResult.CalPoints.Length; j++)
                                            {
                                                CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                                pointInfo.SequenceNumber = j + 1;
                                                pointInfo.Unit = taskInstrument.InputInfo.Unit.Name;
                                                double x1 = floatToDouble(taskFoundResult.CalPoints[j]);
                                                pointInfo.SetPoint = x1;

                                                if (!DivisionMethodOneway)//双向
                                                {
                                                    // Entries belong to AsFoundData here, since this
                                                    // result type stores its readings as found.
                                                    DigitalPressureGaugeSetPointData setPointDataRefUp = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                                    DigitalPressureGaugeSetPointData setPointDataRefDown = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                                    setPointDataRefUp.SequenceNumber = j + 1;
                                                    setPointDataRefDown.SequenceNumber = taskFoundResult.CalPoints.Length * 2 - j;
                                                    setPointDataRefUp.CycleIndex = (ScanedTaskCycles + 1);
                                                    setPointDataRefDown.CycleIndex = (ScanedTaskCycles + 1);
                                                    setPointDataRefUp.CalibrationPoint = pointInfo;
                                                    setPointDataRefDown.CalibrationPoint = pointInfo;
                                                    setPointDataRefUp.RefValue = (double)processData_0.InputUpDatas[j];
                                                    setPointDataRefDown.RefValue = (double)processData_0.InputDownDatas[j];
                                                    setPointDataRefUp.UUTValue = (double)processData_0.OutputUpDatas[j];
                                                    setPointDataRefDown.UUTValue = (double)processData_0.OutputDownDatas[j];

                                                    setPointDataRefUpList.Add(setPointDataRefUp);
                                                    setPointDataRefDownList.Add(setPointDataRefDown);
                                                }
                                                else
                                                {
                                                    // One-way copy as before: the down entry repeats the
                                                    // up reference and gauge values taken from the up
                                                    // arrays.
                                                    DigitalPressureGaugeSetPointData setPointDataRefUp = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                                    DigitalPressureGaugeSetPointData setPointDataRefDown = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                                    setPointDataRefUp.SequenceNumber = j + 1;
                                                    setPointDataRefDown.SequenceNumber = taskFoundResult.CalPoints.Length * 2 - j;
                                                    setPointDataRefUp.CycleIndex = (ScanedTaskCycles + 1);
                                                    setPointDataRefDown.CycleIndex = (ScanedTaskCycles + 1);
                                                    setPointDataRefUp.CalibrationPoint = pointInfo;
                                                    setPointDataRefDown.CalibrationPoint = pointInfo;
                                                    setPointDataRefUp.RefValue = (double)processData_0.InputUpDatas[j];
                                                    setPointDataRefDown.RefValue = setPointDataRefUp.RefValue;
                                                    setPointDataRefUp.UUTValue = (double)processData_0.OutputUpDatas[j];
                                                    setPointDataRefDown.UUTValue = setPointDataRefUp.UUTValue;

                                                    setPointDataRefUpList.Add(setPointDataRefUp);
                                                    setPointDataRefDownList.Add(setPointDataRefDown);
                                                }
                                            }


                                            // Same ISO17025-only one-way rule as in the Result
                                            // block, applied now with AsFoundData holding the
                                            // readings.
                                            if (DivisionMethodOneway && pressure.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                pressure.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                pressure.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                for (int i = 0; i < setPointDataRefUpList.Count; i++)
                                                {
                                                    ((DigitalPressureGauge_TestData)pressure.AsFoundData).SourcePressureData.Add(setPointDataRefUpList[i]);
                                                }
                                            }
                                            else
                                            {
                                                pressure.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                pressure.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                for (int i = 0; i < setPointDataRefUpList.Count; i++)
                                                {
                                                    ((DigitalPressureGauge_TestData)pressure.AsFoundData).SourcePressureData.Add(setPointDataRefUpList[i]);
                                                }

                                                for (int i = setPointDataRefDownList.Count - 1; i > -1; i--)
                                                {
                                                    ((DigitalPressureGauge_TestData)pressure.AsFoundData).SourcePressureData.Add(setPointDataRefDownList[i]);
                                                }
                                            }
                                        }

                                        // Second pass of this block: adds reading-free entries to
                                        // AsLeftData, in the same count and order as the as-found
                                        // entries.
                                        for (int ScanedTaskCycles = 0; ScanedTaskCycles < taskFoundResult.Repeats; ScanedTaskCycles++)
                                        {
                                            setPointDataRefUpList = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            setPointDataRefDownList = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                                            for (int j = 0; j < taskFoundResult.CalPoints.Length; j++)
                                            {
                                                CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                                pointInfo.SequenceNumber = j + 1;
                                                pointInfo.Unit = taskInstrument.InputInfo.Unit.Name;
                                                double x1 = floatToDouble(taskFoundResult.CalPoints[j]);
                                                pointInfo.SetPoint = x1;

                                                // As in the Result block, both branches create
                                                // identical entries without readings.
                                                if (!DivisionMethodOneway)//双向
                                                {
                                                    DigitalPressureGaugeSetPointData setPointDataUutUp = new DigitalPressureGaugeSetPointData(pressure.AsLeftData, pointInfo);
                                                    DigitalPressureGaugeSetPointData setPointDataUutDown = new DigitalPressureGaugeSetPointData(pressure.AsLeftData, pointInfo);
                                                    setPointDataUutUp.SequenceNumber = j + 1;
                                                    setPointDataUutDown.SequenceNumber = taskFoundResult.CalPoints.Length * 2 - j;
                                                    setPointDataUutUp.CycleIndex = (ScanedTaskCycles + 1);
                                                    setPointDataUutDown.CycleIndex = (ScanedTaskCycles + 1);
                                                    setPointDataUutUp.CalibrationPoint = pointInfo;
                                                    setPointDataUutDown.CalibrationPoint = pointInfo;

                                                    setPointDataRefUpList.Add(setPointDataUutUp);
                                                    setPointDataRefDownList.Add(setPointDataUutDown);
                                                }
                                                else
                                                {
                                                    DigitalPressureGaugeSetPointData setPointDataUutUp = new DigitalPressureGaugeSetPointData(pressure.AsLeftData, pointInfo);
                                                    DigitalPressureGaugeSetPointData setPointDataUutDown = new DigitalPressureGaugeSetPointData(pressure.AsLeftData, pointInfo);
                                                    setPointDataUutUp.SequenceNumber = j + 1;
                                                    setPointDataUutDown.SequenceNumber = taskFoundResult.CalPoints.Length * 2 - j;
                                                    setPointDataUutUp.CycleIndex = (ScanedTaskCycles + 1);
                                                    setPointDataUutDown.CycleIndex = (ScanedTaskCycles + 1);
                                                    setPointDataUutUp.CalibrationPoint = pointInfo;
                                                    setPointDataUutDown.CalibrationPoint = pointInfo;

                                                    setPointDataRefUpList.Add(setPointDataUutUp);
                                                    setPointDataRefDownList.Add(setPointDataUutDown);
                                                }
                                            }

                                            // The division method is already set by the first
                                            // pass; this pass only chooses whether down entries
                                            // are appended.
                                            if (DivisionMethodOneway && pressure.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                for (int i = 0; i < setPointDataRefUpList.Count; i++)
                                                {
                                                    ((DigitalPressureGauge_TestData)pressure.AsLeftData).SourcePressureData.Add(setPointDataRefUpList[i]);
                                                }
                                            }
                                            else
                                            {
                                                for (int i = 0; i < setPointDataRefUpList.Count; i++)
                                                {
                                                    ((DigitalPressureGauge_TestData)pressure.AsLeftData).SourcePressureData.Add(setPointDataRefUpList[i]);
                                                }
                                                for (int i = setPointDataRefDownList.Count - 1; i > -1; i--)
                                                {
                                                    ((DigitalPressureGauge_TestData)pressure.AsLeftData).SourcePressureData.Add(setPointDataRefDownList[i]);
                                                }
                                            }

                                        }

                                    }
                                    // AsFoundData is calculated first and AsLeftData second, and
                                    // each writes its TestResult into CalibrationResult. When both
                                    // exist, the saved result is therefore the as-left outcome;
                                    // the null checks let either one be absent.
                                    if (pressure.AsFoundData != null)
                                    {
                                        // UUTInfo is copied from the record onto the data set
                                        // before its Calculate call, after every cycle has been
                                        // appended.
                                        pressure.AsFoundData.UUTInfo = pressure.UUTInfo;
                                        pressure.AsFoundData.Calculate();
                                        pressure.CalibrationInfo.CalibrationResult = pressure.AsFoundData.TestResult;
                                    }
                                    if (pressure.AsLeftData != null)
                                    {
                                        pressure.AsLeftData.UUTInfo = pressure.UUTInfo;
                                        pressure.AsLeftData.Calculate();
                                        pressure.CalibrationInfo.CalibrationResult = pressure.AsLeftData.TestResult;
                                    }
                                    // Saving happens once per selected result, so in mode false
                                    // two selected results produce two saved records and two
                                    // record numbers.
                                    CalibrationDataDAO.SaveForDataCenter(pressure);
                                    // recordNos grows by the record number in brackets followed by
                                    // two spaces. For example, records 12 and 13 give "[12]  [13]
                                    // ".
                                    recordNos = recordNos + string.Format("[{0}]  ", pressure.CalibrationInfo.RecordNo);
                                    // Counts saved records. It is never reset in this method, so
                                    // it keeps growing across calls.
                                    ImportTaskCount++;
                                }
                                else
                                {
                                    // Outside calibration mode and ISO17025, only AsFoundData is
                                    // filled, and it is always symmetric: one-way data still
                                    // appends the copied down entries, and AsLeftData gets nothing
                                    // in this branch.
                                    pressure.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    //foundData 
                                    for (int ScanedTaskCycles = 0; ScanedTaskCycles < taskFoundResult.Repeats; ScanedTaskCycles++)
                                    {
                                        setPointDataRefUpList = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                        setPointDataRefDownList = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                        // Cycle k's readings; as in the other filled passes,
                                        // ProcessDatas must hold at least Repeats entries.
                                        DITestProcessData processData_0 = taskFoundResult.ProcessDatas[ScanedTaskCycles];

                                        for (int j = 0; j < taskFoundResult.CalPoints.Length; j++)
                                        {
                                            CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                            pointInfo.SequenceNumber = j + 1;
                                            pointInfo.Unit = taskInstrument.InputInfo.Unit.Name;
                                            double x1 = floatToDouble(taskFoundResult.CalPoints[j]);
                                            pointInfo.SetPoint = x1;

                                            // Two-way: reference and gauge values come from the
                                            // matching index of the up and down arrays.
                                            if (!DivisionMethodOneway)//双向
                                            {
                                                DigitalPressureGaugeSetPointData setPointDataRefUp = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                                DigitalPressureGaugeSetPointData setPointDataRefDown = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                                setPointDataRefUp.SequenceNumber = j + 1;
                                                setPointDataRefDown.SequenceNumber = taskFoundResult.CalPoints.Length * 2 - j;
                                                setPointDataRefUp.CycleIndex = (ScanedTaskCycles + 1);
                                                setPointDataRefDown.CycleIndex = (ScanedTaskCycles + 1);
                                                setPointDataRefUp.CalibrationPoint = pointInfo;
                                                setPointDataRefDown.CalibrationPoint = pointInfo;
                                                setPointDataRefUp.RefValue = (double)processData_0.InputUpDatas[j];
                                                setPointDataRefDown.RefValue = (double)processData_0.InputDownDatas[j];
                                                setPointDataRefUp.UUTValue = (double)processData_0.OutputUpDatas[j];
                                                setPointDataRefDown.UUTValue = (double)processData_0.OutputDownDatas[j];

                                                setPointDataRefUpList.Add(setPointDataRefUp);
                                                setPointDataRefDownList.Add(setPointDataRefDown);
                                            }
                                            else
                                            {
                                                // One-way: the down entry mirrors the up values,
                                                // because the symmetric append below always includes
                                                // the down list.
                                                DigitalPressureGaugeSetPointData setPointDataRefUp = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                                DigitalPressureGaugeSetPointData setPointDataRefDown = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                                setPointDataRefUp.SequenceNumber = j + 1;
                                                setPointDataRefDown.SequenceNumber = taskFoundResult.CalPoints.Length * 2 - j;
                                                setPointDataRefUp.CycleIndex = (ScanedTaskCycles + 1);
                                                setPointDataRefDown.CycleIndex = (ScanedTaskCycles + 1);
                                                setPointDataRefUp.CalibrationPoint = pointInfo;
                                                setPointDataRefDown.CalibrationPoint = pointInfo;
                                                setPointDataRefUp.RefValue = (double)processData_0.InputUpDatas[j];
                                                setPointDataRefDown.RefValue = setPointDataRefUp.RefValue;
                                                setPointDataRefUp.UUTValue = (double)processData_0.OutputUpDatas[j];
                                                setPointDataRefDown.UUTValue = setPointDataRefUp.UUTValue;

                                                setPointDataRefUpList.Add(setPointDataRefUp);
                                                setPointDataRefDownList.Add(setPointDataRefDown);
                                            }
                                        }


                                        // No standard check here: up entries, then reversed down
                                        // entries, are appended whatever the direction.
                                        for (int i = 0; i < setPointDataRefUpList.Count; i++)
                                        {
                                            ((DigitalPressureGauge_TestData)pressure.AsFoundData).SourcePressureData.Add(setPointDataRefUpList[i]);
                                        }

                                        for (int i = setPointDataRefDownList.Count - 1; i > -1; i--)
                                        {
                                            ((DigitalPressureGauge_TestData)pressure.AsFoundData).SourcePressureData.Add(setPointDataRefDownList[i]);
                                        }

                                    }


                                    // Only AsFoundData is calculated in this branch, with no null
                                    // check, so CalibrationResult is its TestResult.
                                    pressure.AsFoundData.UUTInfo = pressure.UUTInfo;
                                    pressure.AsFoundData.Calculate();
                                    pressure.CalibrationInfo.CalibrationResult = pressure.AsFoundData.TestResult;
                                    // Saved and counted in the same way as the calibration-mode
                                    // path above.
                                    CalibrationDataDAO.SaveForDataCenter(pressure);
                                    recordNos = recordNos + string.Format("[{0}]  ", pressure.CalibrationInfo.RecordNo);
                                    ImportTaskCount++;
                                }
                            }



                        }
                    }
                }
                #endregion

                #region 同时导入左侧和右侧任务
                else
                {
                    // These flags record whether a selected result was found in each list and the
                    // direction of each. They drive the compatibility checks and the choice of
                    // branch below.
                    bool BoolIsFoundResult = false;//是否有左侧数据
                    bool BoolIsLeftResult = false;
                    bool BoolFound_DivisionMethodOneway = false;
                    bool BoolLeft_DivisionMethodOneway = false;

                    // From FoundResultList only the first selected entry is used; the break
                    // ignores any later selections in that list.
                    if (taskSelect.FoundResultList.Count > 0)
                    {
                        #region 从左侧复选框中得到结果
                        foreach (TaskResultInfo taskResultSelect in taskSelect.FoundResultList)
                        {
                            if (taskResultSelect.IsSelected)
                            {
                                BoolIsFoundResult = true;
                                // Replaces the empty taskFoundResult with the device result for
                                // that entry.
                                taskFoundResult = HPCdeviceInstance.GetTaskAResult(taskResultSelect.TaskResultInstance.Id).Result;
                                break;
                            }
                        }
                        #endregion

                        if (BoolIsFoundResult)
                        {
                            // Same first-cycle direction test as in mode false, kept separately
                            // for each side so the two sides can be compared.
                            if (taskFoundResult.ProcessDatas[0].InputUpDatas != null && taskFoundResult.ProcessDatas[0].InputDownDatas != null && taskFoundResult.ProcessDatas[0].InputDownDatas.Length == taskFoundResult.ProcessDatas[0].InputUpDatas.Length)
                            {
                                BoolFound_DivisionMethodOneway = false;
                            }
                            else
                            {
                                BoolFound_DivisionMethodOneway = true;
                            }
                        }
                    }


                    // LeftResultList is handled the same way: its first selected entry fills
                    // taskLeftResult and its direction flag.
                    if (taskSelect.LeftResultList.Count > 0)
                    {
                        #region 从右侧复选框中得到结果

                        foreach (TaskResultInfo taskResultSelect in taskSelect.LeftResultList)
                        {
                            if (taskResultSelect.IsSelected)
                            {
                                BoolIsLeftResult = true;
                                taskLeftResult = HPCdeviceInstance.GetTaskAResult(taskResultSelect.TaskResultInstance.Id).Result;
                                break;
                            }
                        }
                        #endregion

                        if (BoolIsLeftResult)
                        {
                            // Direction of the left side, judged only from its first cycle, as for
                            // the found side.
                            if (taskLeftResult.ProcessDatas[0].InputUpDatas != null && taskLeftResult.ProcessDatas[0].InputDownDatas != null && taskLeftResult.ProcessDatas[0].InputDownDatas.Length == taskLeftResult.ProcessDatas[0].InputUpDatas.Length)
                            {
                                BoolLeft_DivisionMethodOneway = false;
                            }
                            else
                            {
                                BoolLeft_DivisionMethodOneway = true;
                            }
                        }
                    }

                    // Nothing selected on either side: returns without creating or saving a record
                    // and without changing recordNos.
                    if (!BoolIsFoundResult && !BoolIsLeftResult)
                    {
                        return;
                    }
                    else if (BoolIsFoundResult & BoolIsLeftResult)
                    {
                        #region 左右侧数据
                        // When both sides are selected they must describe the same test: equal
                        // point values in the same order, equal point counts, the same direction
                        // and the same repeat count. Any mismatch returns silently, saving nothing
                        // and showing no message.
                        if (taskFoundResult.CalPoints.Length == taskLeftResult.CalPoints.Length)
                        {
                            for (int i = 0; i < taskFoundResult.CalPoints.Length; i++)
                            {
                                // Compares the raw point values exactly. For example, points 0,
                                // 10, 20 against 0, 10, 25 stop at the third point.
                                if (taskFoundResult.CalPoints[i] != taskLeftResult.CalPoints[i])
                                {
                                    return;
                                }
                            }
                        }


                        // This test also catches unequal point counts, which the loop above
                        // skipped. Repeats must match because the as-left pass below loops over
                        // taskFoundResult.Repeats while reading taskLeftResult.ProcessDatas.
                        if (taskFoundResult.CalPoints.Length != taskLeftResult.CalPoints.Length || BoolFound_DivisionMethodOneway != BoolLeft_DivisionMethodOneway || taskFoundResult.Repeats != taskLeftResult.Repeats)
                        {
                            return;
                        }
                        else
                        {
                            // Both sides agree, so either side's direction can be used.
                            DivisionMethodOneway = BoolFound_DivisionMethodOneway;
                        }
                        #endregion
                    }
                    else if (BoolIsFoundResult && BoolIsLeftResult == false)
                    {
                        // Found side only: its direction decides how both data sets are built.
                        DivisionMethodOneway = BoolFound_DivisionMethodOneway;
                    }
                    else if (!BoolIsFoundResult && BoolIsLeftResult)
                    {
                        // Left side only: its direction decides how both data sets are built.
                        DivisionMethodOneway = BoolLeft_DivisionMethodOneway;
                    }


                    // Mode true builds and saves at most this one record.
                    CalibrationRecord pressure = InliCommonRecord(lab);

                    //选择了左侧结果
                    if ((BoolIsFoundResult & BoolIsLeftResult) || (BoolIsFoundResult && BoolIsLeftResult == false))
                    {
                        // Whenever the found side is selected, the record is initialised from the
                        // found result, whether or not a left result is also present.
                        pressure = CommonDigitalRecord(pressure, taskInstrument, taskFoundResult);

                        ObservableCollection<DigitalPressureGaugeSetPointData> setPointDataRefUpList = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        ObservableCollection<DigitalPressureGaugeSetPointData> setPointDataRefDownList = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                        //foundData 
                        for (int ScanedTaskCycles = 0; ScanedTaskCycles < taskFoundResult.Repeats; ScanedTaskCycles++)
                        {
                            setPointDataRefUpList = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                            setPointDataRefDownList = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                            // Found readings go into AsFoundData cycle by cycle, laid out as in
                            // the FixedDataResult block of mode false.
                            DITestProcessData processData_0 = taskFoundResult.ProcessDatas[ScanedTaskCycles];
                            
                            for (int j = 0; j < taskFoundResult.CalPoints.Length; j++)
                            {
                                CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                pointInfo.SequenceNumber = j + 1;
                                pointInfo.Unit = taskInstrument.InputInfo.Unit.Name;
                                double x1 = floatToDouble(taskFoundResult.CalPoints[j]);
                                pointInfo.SetPoint = x1;

                                if (!DivisionMethodOneway)//双向
                                {
                                    DigitalPressureGaugeSetPointData setPointDataRefUp = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                    DigitalPressureGaugeSetPointData setPointDataRefDown = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                    setPointDataRefUp.SequenceNumber = j + 1;
                                    // Same numbering as mode false: with N points, up entries get
                                    // 1..N and down entries 2N..N+1, in ascending order once
                                    // reversed.
                                    setPointDataRefDown.SequenceNumber = taskFoundResult.CalPoints.Length * 2 - j;
                                    setPointDataRefUp.CycleIndex = (ScanedTaskCycles + 1);
                                    setPointDataRefDown.CycleIndex = (ScanedTaskCycles + 1);
                                    setPointDataRefUp.CalibrationPoint = pointInfo;
                                    setPointDataRefDown.CalibrationPoint = pointInfo;
                                    setPointDataRefUp.RefValue = (double)processData_0.InputUpDatas[j];
                                    setPointDataRefDown.RefValue = (double)processData_0.InputDownDatas[j];
                                    setPointDataRefUp.UUTValue = (double)processData_0.OutputUpDatas[j];
                                    setPointDataRefDown.UUTValue = (double)processData_0.OutputDownDatas[j];

                                    setPointDataRefUpList.Add(setPointDataRefUp);
                                    setPointDataRefDownList.Add(setPointDataRefDown);
                                }
                                else
                                {
                                    DigitalPressureGaugeSetPointData setPointDataRefUp = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                    DigitalPressureGaugeSetPointData setPointDataRefDown = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                    setPointDataRefUp.SequenceNumber = j + 1;
                                    setPointDataRefDown.SequenceNumber = taskFoundResult.CalPoints.Length * 2 - j;
                                    setPointDataRefUp.CycleIndex = (ScanedTaskCycles + 1);
                                    setPointDataRefDown.CycleIndex = (ScanedTaskCycles + 1);
                                    setPointDataRefUp.CalibrationPoint = pointInfo;
                                    setPointDataRefDown.CalibrationPoint = pointInfo;
                                    setPointDataRefUp.RefValue = (double)processData_0.InputUpDatas[j];
                                    setPointDataRefDown.RefValue = setPointDataRefUp.RefValue;
                                    setPointDataRefUp.UUTValue = (double)processData_0.OutputUpDatas[j];
                                    setPointDataRefDown.UUTValue = setPointDataRefUp.UUTValue;

                                    setPointDataRefUpList.Add(setPointDataRefUp);
                                    setPointDataRefDownList.Add(setPointDataRefDown);
                                }
                            }

                            // Here the ISO17025 test applies on its own, with no calibration-mode
                            // check. One-way data under another standard is stored as symmetric,
                            // with the copied down entries.
                            if (DivisionMethodOneway && pressure.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                pressure.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                pressure.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                for (int i = 0; i < setPointDataRefUpList.Count; i++)
                                {
                                    ((DigitalPressureGauge_TestData)pressure.AsFoundData).SourcePressureData.Add(setPointDataRefUpList[i]);
                                }
                            }
                            else
                            {
                                pressure.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                pressure.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                for (int i = 0; i < setPointDataRefUpList.Count; i++)
                                {
                                    ((DigitalPressureGauge_TestData)pressure.AsFoundData).SourcePressureData.Add(setPointDataRefUpList[i]);
                                }

                                for (int i = setPointDataRefDownList.Count - 1; i > -1; i--)
                                {
                                    ((DigitalPressureGauge_TestData)pressure.AsFoundData).SourcePressureData.Add(setPointDataRefDownList[i]);
                                }
                            }
                        }

                        // Builds AsLeftData over the found side's points and repeat count, which
                        // match the left side's when both were selected. With the found side only,
                        // these entries get no readings.
                        for (int ScanedTaskCycles = 0; ScanedTaskCycles < taskFoundResult.Repeats; ScanedTaskCycles++)
                        {
                            setPointDataRefUpList = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                            setPointDataRefDownList = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                            for (int j = 0; j < taskFoundResult.CalPoints.Length; j++)
                            {
                                CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                pointInfo.SequenceNumber = j + 1;
                                pointInfo.Unit = taskInstrument.InputInfo.Unit.Name;
                                double x1 = floatToDouble(taskFoundResult.CalPoints[j]);
                                pointInfo.SetPoint = x1;

                                if (!DivisionMethodOneway)//双向
                                {
                                    // Entries go to AsLeftData; readings are set only in the
                                    // nested check below.
                                    DigitalPressureGaugeSetPointData setPointDataUutUp = new DigitalPressureGaugeSetPointData(pressure.AsLeftData, pointInfo);
                                    DigitalPressureGaugeSetPointData setPointDataUutDown = new DigitalPressureGaugeSetPointData(pressure.AsLeftData, pointInfo);
                                    setPointDataUutUp.SequenceNumber = j + 1;
                                    setPointDataUutDown.SequenceNumber = taskFoundResult.CalPoints.Length * 2 - j;
                                    setPointDataUutUp.CycleIndex = (ScanedTaskCycles + 1);
                                    setPointDataUutDown.CycleIndex = (ScanedTaskCycles + 1);
                                    setPointDataUutUp.CalibrationPoint = pointInfo;
                                    setPointDataUutDown.CalibrationPoint = pointInfo;

                                    // 如果同时导入上下侧数据就将左侧数据写入
                                    if (BoolIsLeftResult)
                                    {
                                        // Reached only when a left result was selected. That
                                        // result's arrays for this cycle supply the as-left
                                        // readings at the same index j.
                                        DITestProcessData processData_0 = taskLeftResult.ProcessDatas[ScanedTaskCycles];

                                        setPointDataUutUp.RefValue = (double)processData_0.InputUpDatas[j];
                                        setPointDataUutDown.RefValue = (double)processData_0.InputDownDatas[j];
                                        setPointDataUutUp.UUTValue = (double)processData_0.OutputUpDatas[j];
                                        setPointDataUutDown.UUTValue = (double)processData_0.OutputDownDatas[j];
                                    }

                                    setPointDataRefUpList.Add(setPointDataUutUp);
                                    setPointDataRefDownList.Add(setPointDataUutDown);
                                }
                                else
                                {
                                    DigitalPressureGaugeSetPointData setPointDataUutUp = new DigitalPressureGaugeSetPointData(pressure.AsLeftData, pointInfo);
                                    DigitalPressureGaugeSetPointData setPointDataUutDown = new DigitalPressureGaugeSetPointData(pressure.AsLeftData, pointInfo);
                                    setPointDataUutUp.SequenceNumber = j + 1;
                                    setPointDataUutDown.SequenceNumber = taskFoundResult.CalPoints.Length * 2 - j;
                                    setPointDataUutUp.CycleIndex = (ScanedTaskCycles + 1);
                                    setPointDataUutDown.CycleIndex = (ScanedTaskCycles + 1);
                                    setPointDataUutUp.CalibrationPoint = pointInfo;
                                    setPointDataUutDown.CalibrationPoint = pointInfo;

                                    // 如果同时导入上下侧数据就将左侧数据写入
                                    if (BoolIsLeftResult)
                                    {
                                        // One-way: only the left result's up arrays are read, and
                                        // the down entry copies the up values.
                                        DITestProcessData processData_0 = taskLeftResult.ProcessDatas[ScanedTaskCycles];

                                        setPointDataUutUp.RefValue = (double)processData_0.InputUpDatas[j];
                                        setPointDataUutDown.RefValue = setPointDataUutUp.RefValue;
                                        setPointDataUutUp.UUTValue = (double)processData_0.OutputUpDatas[j];
                                        setPointDataUutDown.UUTValue = setPointDataUutUp.UUTValue;
                                    }

                                    setPointDataRefUpList.Add(setPointDataUutUp);
                                    setPointDataRefDownList.Add(setPointDataUutDown);
                                }
                            }

                            // Appended in the same way as the found side, but the division method
                            // is not set again.
                            if (DivisionMethodOneway && pressure.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                for (int i = 0; i < setPointDataRefUpList.Count; i++)
                                {
                                    ((DigitalPressureGauge_TestData)pressure.AsLeftData).SourcePressureData.Add(setPointDataRefUpList[i]);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < setPointDataRefUpList.Count; i++)
                                {
                                    ((DigitalPressureGauge_TestData)pressure.AsLeftData).SourcePressureData.Add(setPointDataRefUpList[i]);
                                }
                                for (int i = setPointDataRefDownList.Count - 1; i > -1; i--)
                                {
                                    ((DigitalPressureGauge_TestData)pressure.AsLeftData).SourcePressureData.Add(setPointDataRefDownList[i]);
                                }
                            }

                        }

                        // Both data sets are calculated, with no null checks. As-left runs last,
                        // so its TestResult is what CalibrationResult holds when the record is
                        // saved.
                        pressure.AsFoundData.UUTInfo = pressure.UUTInfo;
                        pressure.AsFoundData.Calculate();
                        pressure.CalibrationInfo.CalibrationResult = pressure.AsFoundData.TestResult;

                        pressure.AsLeftData.UUTInfo = pressure.UUTInfo;
                        pressure.AsLeftData.Calculate();
                        pressure.CalibrationInfo.CalibrationResult = pressure.AsLeftData.TestResult;
                        // Saving, recording the number and counting happen once for the combined
                        // record.
                        CalibrationDataDAO.SaveForDataCenter(pressure);
                        recordNos = recordNos + string.Format("[{0}]  ", pressure.CalibrationInfo.RecordNo);
                        ImportTaskCount++;
                    }
                    //只选择了右侧结果
                    else
                    {
                        // Only the left side is selected. The record is initialised from the left
                        // result and the roles flip: readings go into AsLeftData and reading-free
                        // entries into AsFoundData.
                        pressure = CommonDigitalRecord(pressure, taskInstrument, taskLeftResult);

                        ObservableCollection<DigitalPressureGaugeSetPointData> setPointDataRefUpList = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        ObservableCollection<DigitalPressureGaugeSetPointData> setPointDataRefDownList = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                        for (int ScanedTaskCycles = 0; ScanedTaskCycles < taskLeftResult.Repeats; ScanedTaskCycles++)
                        {
                            setPointDataRefUpList = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                            setPointDataRefDownList = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                            // Cycle k of the left result; its ProcessDatas must hold at least
                            // Repeats entries.
                            DITestProcessData processData_0 = taskLeftResult.ProcessDatas[ScanedTaskCycles];


                            for (int j = 0; j < taskLeftResult.CalPoints.Length; j++)
                            {
                                CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                pointInfo.SequenceNumber = j + 1;
                                pointInfo.Unit = taskInstrument.InputInfo.Unit.Name;
                                double x1 = floatToDouble(taskLeftResult.CalPoints[j]);
                                pointInfo.SetPoint = x1;

                                // Two-way: index j of the left result's up and down arrays fills
                                // the pair.
                                if (!DivisionMethodOneway)//双向
                                {
                                    DigitalPressureGaugeSetPointData setPointDataRefUp = new DigitalPressureGaugeSetPointData(pressure.AsLeftData, pointInfo);
                                    DigitalPressureGaugeSetPointData setPointDataRefDown = new DigitalPressureGaugeSetPointData(pressure.AsLeftData, pointInfo);
                                    setPointDataRefUp.SequenceNumber = j + 1;
                                    setPointDataRefDown.SequenceNumber = taskLeftResult.CalPoints.Length * 2 - j;
                                    setPointDataRefUp.CycleIndex = (ScanedTaskCycles + 1);
                                    setPointDataRefDown.CycleIndex = (ScanedTaskCycles + 1);
                                    setPointDataRefUp.CalibrationPoint = pointInfo;
                                    setPointDataRefDown.CalibrationPoint = pointInfo;
                                    setPointDataRefUp.RefValue = (double)processData_0.InputUpDatas[j];
                                    setPointDataRefDown.RefValue = (double)processData_0.InputDownDatas[j];
                                    setPointDataRefUp.UUTValue = (double)processData_0.OutputUpDatas[j];
                                    setPointDataRefDown.UUTValue = (double)processData_0.OutputDownDatas[j];

                                    setPointDataRefUpList.Add(setPointDataRefUp);
                                    setPointDataRefDownList.Add(setPointDataRefDown);

                                    // Set inside the point loop for two-way data. The per-cycle
                                    // block below then sets the division method of both data sets
                                    // again.
                                    pressure.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                }
                                else
                                {
                                    // One-way: the down entry copies the up values read from the
                                    // left result.
                                    DigitalPressureGaugeSetPointData setPointDataRefUp = new DigitalPressureGaugeSetPointData(pressure.AsLeftData, pointInfo);
                                    DigitalPressureGaugeSetPointData setPointDataRefDown = new DigitalPressureGaugeSetPointData(pressure.AsLeftData, pointInfo);
                                    setPointDataRefUp.SequenceNumber = j + 1;
                                    setPointDataRefDown.SequenceNumber = taskLeftResult.CalPoints.Length * 2 - j;
                                    setPointDataRefUp.CycleIndex = (ScanedTaskCycles + 1);
                                    setPointDataRefDown.CycleIndex = (ScanedTaskCycles + 1);
                                    setPointDataRefUp.CalibrationPoint = pointInfo;
                                    setPointDataRefDown.CalibrationPoint = pointInfo;
                                    setPointDataRefUp.RefValue = (double)processData_0.InputUpDatas[j];
                                    setPointDataRefDown.RefValue = setPointDataRefUp.RefValue;
                                    setPointDataRefUp.UUTValue = (double)processData_0.OutputUpDatas[j];
                                    setPointDataRefDown.UUTValue = setPointDataRefUp.UUTValue;

                                    setPointDataRefUpList.Add(setPointDataRefUp);
                                    setPointDataRefDownList.Add(setPointDataRefDown);
                                }
                            }

                            // Same ISO17025-only one-way rule, with AsLeftData holding the
                            // readings.
                            if (DivisionMethodOneway && pressure.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                pressure.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                pressure.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                for (int i = 0; i < setPointDataRefUpList.Count; i++)
                                {
                                    ((DigitalPressureGauge_TestData)pressure.AsLeftData).SourcePressureData.Add(setPointDataRefUpList[i]);
                                }
                            }
                            else
                            {
                                pressure.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                pressure.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                for (int i = 0; i < setPointDataRefUpList.Count; i++)
                                {
                                    ((DigitalPressureGauge_TestData)pressure.AsLeftData).SourcePressureData.Add(setPointDataRefUpList[i]);
                                }

                                for (int i = setPointDataRefDownList.Count - 1; i > -1; i--)
                                {
                                    ((DigitalPressureGauge_TestData)pressure.AsLeftData).SourcePressureData.Add(setPointDataRefDownList[i]);
                                }
                            }
                        }

                        // Second pass: reading-free AsFoundData entries over the left side's
                        // points and repeat count.
                        for (int ScanedTaskCycles = 0; ScanedTaskCycles < taskLeftResult.Repeats; ScanedTaskCycles++)
                        {
                            setPointDataRefUpList = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                            setPointDataRefDownList = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                            for (int j = 0; j < taskLeftResult.CalPoints.Length; j++)
                            {
                                CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                pointInfo.SequenceNumber = j + 1;
                                pointInfo.Unit = taskInstrument.InputInfo.Unit.Name;
                                double x1 = floatToDouble(taskLeftResult.CalPoints[j]);
                                pointInfo.SetPoint = x1;

                                // Both branches build identical entries without readings.
                                if (!DivisionMethodOneway)//双向
                                {
                                    DigitalPressureGaugeSetPointData setPointDataUutUp = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                    DigitalPressureGaugeSetPointData setPointDataUutDown = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                    setPointDataUutUp.SequenceNumber = j + 1;
                                    setPointDataUutDown.SequenceNumber = taskLeftResult.CalPoints.Length * 2 - j;
                                    setPointDataUutUp.CycleIndex = (ScanedTaskCycles + 1);
                                    setPointDataUutDown.CycleIndex = (ScanedTaskCycles + 1);
                                    setPointDataUutUp.CalibrationPoint = pointInfo;
                                    setPointDataUutDown.CalibrationPoint = pointInfo;

                                    setPointDataRefUpList.Add(setPointDataUutUp);
                                    setPointDataRefDownList.Add(setPointDataUutDown);
                                }
                                else
                                {
                                    DigitalPressureGaugeSetPointData setPointDataUutUp = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                    DigitalPressureGaugeSetPointData setPointDataUutDown = new DigitalPressureGaugeSetPointData(pressure.AsFoundData, pointInfo);
                                    setPointDataUutUp.SequenceNumber = j + 1;
                                    setPointDataUutDown.SequenceNumber = taskLeftResult.CalPoints.Length * 2 - j;
                                    setPointDataUutUp.CycleIndex = (ScanedTaskCycles + 1);
                                    setPointDataUutDown.CycleIndex = (ScanedTaskCycles + 1);
                                    setPointDataUutUp.CalibrationPoint = pointInfo;
                                    setPointDataUutDown.CalibrationPoint = pointInfo;

                                    setPointDataRefUpList.Add(setPointDataUutUp);
                                    setPointDataRefDownList.Add(setPointDataUutDown);
                                }
                            }

                            // Appends as in the other reading-free passes, without setting the
                            // division method again.
                            if (DivisionMethodOneway && pressure.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                for (int i = 0; i < setPointDataRefUpList.Count; i++)
                                {
                                    ((DigitalPressureGauge_TestData)pressure.AsFoundData).SourcePressureData.Add(setPointDataRefUpList[i]);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < setPointDataRefUpList.Count; i++)
                                {
                                    ((DigitalPressureGauge_TestData)pressure.AsFoundData).SourcePressureData.Add(setPointDataRefUpList[i]);
                                }
                                for (int i = setPointDataRefDownList.Count - 1; i > -1; i--)
                                {
                                    ((DigitalPressureGauge_TestData)pressure.AsFoundData).SourcePressureData.Add(setPointDataRefDownList[i]);
                                }
                            }

                        }

                        // Both data sets are calculated; as-left is last, so its TestResult ends
                        // up in CalibrationResult.
                        pressure.AsFoundData.UUTInfo = pressure.UUTInfo;
                        pressure.AsFoundData.Calculate();
                        pressure.CalibrationInfo.CalibrationResult = pressure.AsFoundData.TestResult;

                        pressure.AsLeftData.UUTInfo = pressure.UUTInfo;
                        pressure.AsLeftData.Calculate();
                        pressure.CalibrationInfo.CalibrationResult = pressure.AsLeftData.TestResult;
                        // The single combined record is saved, its number added to recordNos and
                        // the count increased.
                        CalibrationDataDAO.SaveForDataCenter(pressure);
                        recordNos = recordNos + string.Format("[{0}]  ", pressure.CalibrationInfo.RecordNo);
                        ImportTaskCount++;
                    }

                }
                #endregion
            }
            catch (Exception ex)
            {
                // The message is the task instrument's name followed by the localized
                // import-failed text.
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string message = string.Format("{0} {1}", taskSelect.TaskInstrument.Name, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                // The message box call is passed to DispatcherInvoke as an Action.
                DispatcherInvoke(new Action(() => { ACalMessageBox.ShowInfo(info, message); }));
                // The exception is logged and not rethrown. The caller continues and sees only
                // what recordNos and ImportTaskCount gained before the failure.
                Cal2Logger.Instance.Exception(ex);
            }
        }



    }
}
