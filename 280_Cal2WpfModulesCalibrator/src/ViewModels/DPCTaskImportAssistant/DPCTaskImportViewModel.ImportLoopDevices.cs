/*
 * Imports three kinds of loop task (switches, transmitters and signal isolator/converters) from a
 * scanned Task22X into a CalibrationRecord and saves it to the data center. Each import method
 * fills the record's UUT info through a matching helper, then builds set-point data from the
 * task's up/down input and output point lists for the as-found and as-left snapshots. It then
 * prunes snapshots by the task's execution state, runs Calculate on each remaining snapshot and
 * saves. A successful save appends the record number to the caller's ref string and increments
 * ImportTaskCount, which all three methods share. Any exception is logged and reported by UUT id,
 * and the method returns normally.
 */
using System;

using System.Collections.ObjectModel;
using System.Text;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.Process;

using Cal2.DomainModel.TestConfiguration;

using Cal2.MetrologyBase;

using Cal2.Util;

using Cal2.Wpf.Business.Base.DataClass;

using Cal2.Wpf.CommonResx;


using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

using Selbera.Comm.Devices.DPC2;
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 开关回路数据导入
        /// </summary>
        public void ImportP_LoopSwitches(
            Task22X scanedTask,
            CalibrationRecord calibrationRecord,
            ref string recordNos)
        {
            // One try wraps the whole import, so any failure ends in the catch below, and saving
            // is the last step. The caller learns of a failure only because recordNos and
            // ImportTaskCount stay unchanged.
            try
            {
                // The helper's return value replaces the local reference, and every later step
                // works on that returned record. Because the parameter is not passed by ref, the
                // caller's own variable is not reassigned.
                calibrationRecord = this.SetLoopSwitchesUUTInfo(calibrationRecord, scanedTask);

                //解析开关回路AsFound数据
                if (scanedTask.TaskCalInfo.IsCalibratedAsFound)
                {
                    // The boolean picks the as-found side (true) or the as-left side (false). The
                    // same count sets the profile's Cycles and bounds the loop below, so the two
                    // agree.
                    Int32 cycleCount = this.GetSwitchCycleCount(scanedTask, true);

                    // The profile cycle count is written before the data is built, so it is
                    // already set when Calculate runs later on this snapshot.
                    calibrationRecord.AsFoundData.Profile.Cycles = cycleCount;

                    //new ObservableCollection
                    ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData> asFoundSPDList
                        = new ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData>();
                    //new SetPointData
                    LOOPLimitSwitchesAlarms_SetPointData spd_create
                        = new LOOPLimitSwitchesAlarms_SetPointData(calibrationRecord.AsFoundData);
                    // A switch loop uses a single set point: only the first entry of
                    // TaskCalPointList is read, so an empty list throws here and lands in the
                    // catch.
                    spd_create.SetPoint = (Double)scanedTask.TaskCalInfo.TaskCalPointList[0];
                    spd_create.SequenceNumber = 1;

                    // Builds one single-cycle entry per cycle, all under the single set-point
                    // data. Example: a cycleCount of 3 gives entries with CycleIndex 1, 2 and 3,
                    // which read index 0, 1 and 2 of the up and down output lists.
                    for (Int32 index = 0; index < cycleCount; index++)
                    {
                        LOOPLimitSwitchesAlarms_SingleCyclePointData singleCyclePointData = new LOOPLimitSwitchesAlarms_SingleCyclePointData();

                        singleCyclePointData.SequenceNumber = 1;
                        singleCyclePointData.SetPoint = (Double)scanedTask.TaskCalInfo.TaskCalPointList[0];
                        singleCyclePointData.CycleIndex = index + 1;
                        // The set value comes from the up output list and the reset value from the
                        // down output list at the same index. Either list shorter than cycleCount
                        // throws.
                        singleCyclePointData.SetValue = (Double)scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[index];
                        // The set value string is rounded with the reference digit count, while
                        // the reset and error strings below use the UUT digit count.
                        singleCyclePointData.SetValueStr = DecimalDigitsRound.Round(singleCyclePointData.SetValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);

                        singleCyclePointData.ResetValue = (Double)scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[index];
                        singleCyclePointData.ResetValueStr = DecimalDigitsRound.Round(singleCyclePointData.ResetValue, calibrationRecord.AsFoundData.UUTDecimalDigits);

                        // When SetPointError is NaN, SetPointErrorStr is left unassigned instead
                        // of holding a rounded NaN.
                        if (!Double.IsNaN(singleCyclePointData.SetPointError))
                        {
                            singleCyclePointData.SetPointErrorStr = DecimalDigitsRound.Round(singleCyclePointData.SetPointError, calibrationRecord.AsFoundData.UUTDecimalDigits);
                        }

                        // Each cycle receives the first configured calibration point only when the
                        // configuration, its profile and its point list all exist and the list is
                        // non-empty. Otherwise CalibrationPoint keeps its default.
                        if (calibrationRecord.TestConfiguration != null && calibrationRecord.TestConfiguration.Profile != null && calibrationRecord.TestConfiguration.Profile.Points != null && calibrationRecord.TestConfiguration.Profile.Points.Count > 0)
                        {
                            singleCyclePointData.CalibrationPoint = calibrationRecord.TestConfiguration.Profile.Points[0];
                        }

                        spd_create.SetPointDataList.Add(singleCyclePointData);
                    }
                    // For switches the list always holds exactly one set-point data. The as-casts
                    // below yield null if the snapshot is of another test-data type, and assigning
                    // through that null throws into the catch.
                    asFoundSPDList.Add(spd_create);

                    //将生成的CalInfo添加到record
                    (calibrationRecord.AsFoundData as Process_LOOP_LimitSwitchesAlarms_TestData).SourceProcessData = new ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData>();
                    (calibrationRecord.AsFoundData as Process_LOOP_LimitSwitchesAlarms_TestData).SourceProcessData = asFoundSPDList;

                }

                //解析开关回路AsLeft数据
                if (scanedTask.TaskCalInfo.IsCalibratedAsLeft)
                {
                    // Mirrors the as-found block, but reads CalDataAsLeft and rounds with the
                    // as-left snapshot's digit counts.
                    Int32 cycleCount = this.GetSwitchCycleCount(scanedTask, false);

                    calibrationRecord.AsLeftData.Profile.Cycles = cycleCount;

                    //new ObservableCollection
                    ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData> asLeftSPDList
                        = new ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData>();
                    //new SetPointData
                    LOOPLimitSwitchesAlarms_SetPointData spd_create
                        = new LOOPLimitSwitchesAlarms_SetPointData(calibrationRecord.AsLeftData);
                    // As with as-found, only the first calibration point is used as the single set
                    // point.
                    spd_create.SetPoint = (Double)scanedTask.TaskCalInfo.TaskCalPointList[0];
                    spd_create.SequenceNumber = 1;

                    for (Int32 index = 0; index < cycleCount; index++)
                    {
                        LOOPLimitSwitchesAlarms_SingleCyclePointData singleCyclePointData = new LOOPLimitSwitchesAlarms_SingleCyclePointData();

                        singleCyclePointData.SequenceNumber = 1;
                        singleCyclePointData.SetPoint = (Double)scanedTask.TaskCalInfo.TaskCalPointList[0];
                        singleCyclePointData.CycleIndex = index + 1;
                        // The as-left up and down output lists must each hold at least cycleCount
                        // entries.
                        singleCyclePointData.SetValue = (Double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[index];
                        singleCyclePointData.SetValueStr = DecimalDigitsRound.Round(singleCyclePointData.SetValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);

                        singleCyclePointData.ResetValue = (Double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[index];
                        singleCyclePointData.ResetValueStr = DecimalDigitsRound.Round(singleCyclePointData.ResetValue, calibrationRecord.AsLeftData.UUTDecimalDigits);

                        if (!Double.IsNaN(singleCyclePointData.SetPointError))
                        {
                            singleCyclePointData.SetPointErrorStr = DecimalDigitsRound.Round(singleCyclePointData.SetPointError, calibrationRecord.AsLeftData.UUTDecimalDigits);
                        }

                        if (calibrationRecord.TestConfiguration != null && calibrationRecord.TestConfiguration.Profile != null && calibrationRecord.TestConfiguration.Profile.Points != null && calibrationRecord.TestConfiguration.Profile.Points.Count > 0)
                        {
                            singleCyclePointData.CalibrationPoint = calibrationRecord.TestConfiguration.Profile.Points[0];
                        }

                        spd_create.SetPointDataList.Add(singleCyclePointData);
                    }
                    asLeftSPDList.Add(spd_create);

                    //将生成的CalInfo添加到record
                    (calibrationRecord.AsLeftData as Process_LOOP_LimitSwitchesAlarms_TestData).SourceProcessData = new ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData>();
                    (calibrationRecord.AsLeftData as Process_LOOP_LimitSwitchesAlarms_TestData).SourceProcessData = asLeftSPDList;
                }

                // Only the snapshot matching the task's execution state is kept. AsFound keeps
                // only as-found data. AsLeft keeps only as-left data. AsFoundAndAsLeft keeps
                // both, except under the JJG standard outside calibration mode, where as-left is
                // dropped.
                switch (scanedTask.CalState)
                {
                    // Snapshots are built from the IsCalibratedAsFound/IsCalibratedAsLeft flags
                    // before this pruning, so a built snapshot can still be dropped here. A
                    // CalState that matches no case leaves both snapshots as built.
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case ExcuteState.AsLeft:
                        // Both branches clear AsFoundData, so the mode and standard test does not
                        // change the outcome in this case.
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsFoundData = null;
                        }
                        else
                        {
                            calibrationRecord.AsFoundData = null;
                        }
                        break;
                    case ExcuteState.AsFoundAndAsLeft:
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                }

                //计算
                if (calibrationRecord.AsFoundData != null)
                {
                    // The record's UUT info is copied onto the snapshot before Calculate, so the
                    // calculation sees what the UUT info helper set.
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();

                    // With only the as-found snapshot left, this becomes the record's result.
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }

                // Runs after the as-found block, so when both snapshots remain, the record's
                // CalibrationResult ends up as the as-left TestResult. With neither snapshot, the
                // result is left unchanged.
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();

                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }

                // Only a true return counts as imported. A false return adds nothing to recordNos
                // or ImportTaskCount and shows no message.
                Boolean isSuccess = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                if (isSuccess)
                {
                    // Example: after records R1 and R2 are saved, the accumulated string reads
                    // "[R1]  [R2]  ", with two spaces after each bracket.
                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);

                    // ImportTaskCount is shared by the three import methods, so it counts
                    // successful saves across all loop types.
                    ImportTaskCount++;
                }
            }
            catch (System.Exception ex)
            {
                {
                    // Both strings are looked up by key through the localization helper at the
                    // time of failure.
                    string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                    // The message names the task's UUT id so the user can tell which task failed.
                    string msg = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                    
                    // The message box is raised through the base class's dispatcher helper, not
                    // called directly from this method.
                    base.DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(title,msg);
                    });
                }

                // The exception is logged and not rethrown, so the caller can go on to the next
                // task.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 变送器回路数据导入
        /// </summary>
        public void ImportP_LoopTransmitters(Task22X scanedTask,
            CalibrationRecord calibrationRecord,
            ref string recordNos)
        {
            // Follows the same build, prune, calculate and save flow as the switch import, but
            // creates one set-point data per calibration point instead of one per cycle.
            try
            {
                // As in the switch import, later steps use the record returned by the transmitter
                // UUT-info helper.
                calibrationRecord = this.SetLoopTransmittersUUTInfo(calibrationRecord, scanedTask);

                //解析变送器回路AsFound数据
                if (scanedTask.TaskCalInfo.IsCalibratedAsFound)
                {
                    // GetBNoNaNCount gives how many points to import for the chosen side. That
                    // count must not exceed TaskCalPointList or any of the four point lists, or
                    // indexing throws into the catch.
                    Int32 pointCountFound = this.GetBNoNaNCount(scanedTask, true);
                    //new ObservableCollection
                    ObservableCollection<LOOPSensorsTransmitters_SetPointData> asFoundSPDList
                        = new ObservableCollection<LOOPSensorsTransmitters_SetPointData>();
                    //new SetPointData
                    for (Int32 index = 0; index < pointCountFound; index++)
                    {
                        // Example: a count of 4 yields four set-point data with SequenceNumber 1
                        // to 4, each holding one single-cycle entry for TaskCalPointList[0] to
                        // [3].
                        LOOPSensorsTransmitters_SetPointData spd_create
                       = new LOOPSensorsTransmitters_SetPointData(calibrationRecord.AsFoundData);
                        spd_create.SetPoint = (Double)scanedTask.TaskCalInfo.TaskCalPointList[index];
                        spd_create.SequenceNumber = index + 1;
                        // The single-cycle entry is built with the as-found snapshot, the same one
                        // its parent set-point data receives.
                        LOOPSensorsTransmitters_SingleCyclePointData spd = new LOOPSensorsTransmitters_SingleCyclePointData(calibrationRecord.AsFoundData);
                        spd.SequenceNumber = index + 1;
                        spd.SetPoint = (Double)scanedTask.TaskCalInfo.TaskCalPointList[index];
                        // Ascending values come from the up lists and descending values from the
                        // down lists. Input lists fill the reference values and output lists fill
                        // the UUT values.
                        spd.AscRefValue = (Double)scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[index];
                        // Reference values are rounded with ReferenceDecimalDigits and UUT values
                        // with UUTDecimalDigits.
                        spd.AscRefValueStr = DecimalDigitsRound.Round(spd.AscRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        spd.AscUUTValue = (Double)scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[index];
                        spd.AscUUTValueStr = DecimalDigitsRound.Round(spd.AscUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                        spd.DescRefValue = (Double)scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[index];
                        spd.DescRefValueStr = DecimalDigitsRound.Round(spd.DescRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        spd.DescUUTValue = (Double)scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[index];
                        spd.DescUUTValueStr = DecimalDigitsRound.Round(spd.DescUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);

                        spd_create.SetPointDataList.Add(spd);
                        // The set-point data is added once per index, so the list length equals
                        // the point count.
                        asFoundSPDList.Add(spd_create);
                    }
                    //将生成的CalInfo添加到record
                    (calibrationRecord.AsFoundData as Process_LOOP_SensorsTransmitters_TestData).SourceProcessData = new ObservableCollection<LOOPSensorsTransmitters_SetPointData>();
                    (calibrationRecord.AsFoundData as Process_LOOP_SensorsTransmitters_TestData).SourceProcessData = asFoundSPDList;
                }
                // Builds as-left data the same way, from CalDataAsLeft and the as-left snapshot's
                // digit counts.
                if (scanedTask.TaskCalInfo.IsCalibratedAsLeft)
                {
                    //解析变送器回路AsLeft数据
                    Int32 pointCountLeft = this.GetBNoNaNCount(scanedTask, false);
                    //new ObservableCollection
                    ObservableCollection<LOOPSensorsTransmitters_SetPointData> asLeftSPDList
                        = new ObservableCollection<LOOPSensorsTransmitters_SetPointData>();
                    //new SetPointData
                    for (Int32 index = 0; index < pointCountLeft; index++)
                    {
                        // Each as-left point gets its own set-point data bound to the as-left
                        // snapshot.
                        LOOPSensorsTransmitters_SetPointData spd_create2
                            = new LOOPSensorsTransmitters_SetPointData(calibrationRecord.AsLeftData);
                        spd_create2.SetPoint = (Double)scanedTask.TaskCalInfo.TaskCalPointList[index];
                        spd_create2.SequenceNumber = index + 1;
                        LOOPSensorsTransmitters_SingleCyclePointData spd = new LOOPSensorsTransmitters_SingleCyclePointData(calibrationRecord.AsLeftData);
                        spd.SequenceNumber = index + 1;
                        spd.SetPoint = (Double)scanedTask.TaskCalInfo.TaskCalPointList[index];
                        // The as-left up and down input and output lists must each hold at least
                        // pointCountLeft entries.
                        spd.AscRefValue = (Double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[index];
                        spd.AscRefValueStr = DecimalDigitsRound.Round(spd.AscRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                        spd.AscUUTValue = (Double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[index];
                        spd.AscUUTValueStr = DecimalDigitsRound.Round(spd.AscUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);
                        spd.DescRefValue = (Double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[index];
                        spd.DescRefValueStr = DecimalDigitsRound.Round(spd.DescRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                        spd.DescUUTValue = (Double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[index];
                        spd.DescUUTValueStr = DecimalDigitsRound.Round(spd.DescUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);

                        spd_create2.SetPointDataList.Add(spd);
                        asLeftSPDList.Add(spd_create2);
                    }
                    //将生成的CalInfo添加到record
                    (calibrationRecord.AsLeftData as Process_LOOP_SensorsTransmitters_TestData).SourceProcessData = new ObservableCollection<LOOPSensorsTransmitters_SetPointData>();
                    (calibrationRecord.AsLeftData as Process_LOOP_SensorsTransmitters_TestData).SourceProcessData = asLeftSPDList;
                }
                // Applies the same state-based pruning as the switch import. Only the three listed
                // states change anything.
                switch (scanedTask.CalState)
                {
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case ExcuteState.AsLeft:
                        // As in the switch import, both branches clear AsFoundData.
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsFoundData = null;
                        }
                        else
                        {
                            calibrationRecord.AsFoundData = null;
                        }
                        break;
                    case ExcuteState.AsFoundAndAsLeft:
                        // Here the mode and standard test decides whether the as-left snapshot
                        // survives.
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                }

                //计算
                if (calibrationRecord.AsFoundData != null)
                {
                    // The UUT info must be set before Calculate, as in the switch import.
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();

                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }

                // Runs last, so the as-left result wins when both snapshots remain.
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();

                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }

                // Recording and counting depend only on this save result.
                Boolean isSuccess = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                if (isSuccess)
                {
                    // Uses the same bracketed, two-space format as the other imports, so the
                    // accumulated string stays uniform.
                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);

                    ImportTaskCount++;
                }
            }
            catch (System.Exception ex)
            {
                {
                    // Uses the same localized title and message keys as the other imports.
                    string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                    string msg = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                    
                    // The message is shown through the dispatcher helper, as in the other imports.
                    base.DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(title,msg);
                    });
                }

                // The failure is logged and swallowed, so the import of later tasks is not
                // interrupted.
                Cal2Logger.Instance.Exception(ex);
            }
        }


        /// <summary>
        /// 信号隔离转换器数据导入
        /// </summary>
        public void ImportP_LoopConvertors(Task22X scanedTask, CalibrationRecord calibrationRecord,
            ref string recordNos)
        {
            // Has the same structure as the transmitter import, applied to signal
            // isolator/converter test data.
            try
            {
                // The later steps use the record returned by the converter UUT-info helper.
                calibrationRecord = this.SetLoopConvertorUUTInfo(calibrationRecord, scanedTask);
                //解析信号隔离转换器AsFound数据
                if (scanedTask.TaskCalInfo.IsCalibratedAsFound)
                {
                    // The count bounds indexing into TaskCalPointList and the four as-found point
                    // lists.
                    Int32 count = this.GetBNoNaNCount(scanedTask, true);

                    //new ObservableCollection
                    ObservableCollection<LOOPSignalIsolatorConverters_SetPointData> asFoundSPDList
                        = new ObservableCollection<LOOPSignalIsolatorConverters_SetPointData>();
                    //new SetPointData
                    for (Int32 index = 0; index < count; index++)
                    {
                        // Each point gets its own set-point data, so SequenceNumber runs from 1 to
                        // count.
                        LOOPSignalIsolatorConverters_SetPointData spd_create
                            = new LOOPSignalIsolatorConverters_SetPointData(calibrationRecord.AsFoundData);
                        spd_create.SetPoint = (Double)scanedTask.TaskCalInfo.TaskCalPointList[index];
                        spd_create.SequenceNumber = index + 1;

                        // Unlike the transmitter entry, this single-cycle entry is constructed
                        // without the test data argument.
                        LOOPSignalIsolatorConverters_SingleCyclePointData spd = new LOOPSignalIsolatorConverters_SingleCyclePointData();
                        spd.SequenceNumber = index + 1;
                        spd.SetPoint = (Double)scanedTask.TaskCalInfo.TaskCalPointList[index];
                        // Input lists give reference values and output lists give UUT values, with
                        // up lists ascending and down lists descending.
                        spd.AscRefValue = (Double)scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[index];
                        // Reference values use ReferenceDecimalDigits and UUT values use
                        // UUTDecimalDigits.
                        spd.AscRefValueStr = DecimalDigitsRound.Round(spd.AscRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        spd.AscUUTValue = (Double)scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[index];
                        spd.AscUUTValueStr = DecimalDigitsRound.Round(spd.AscUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                        spd.DescRefValue = (Double)scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[index];
                        spd.DescRefValueStr = DecimalDigitsRound.Round(spd.DescRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        spd.DescUUTValue = (Double)scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[index];
                        spd.DescUUTValueStr = DecimalDigitsRound.Round(spd.DescUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);

                        spd_create.SetPointDataList.Add(spd);
                        // Adds one set-point data per index, each with a single cycle entry.
                        asFoundSPDList.Add(spd_create);
                    }
                    //将生成的CalInfo添加到record
                    (calibrationRecord.AsFoundData as Process_LOOP_SignalIsolatorConverters_TestData).SourceProcessData = new ObservableCollection<LOOPSignalIsolatorConverters_SetPointData>();
                    (calibrationRecord.AsFoundData as Process_LOOP_SignalIsolatorConverters_TestData).SourceProcessData = asFoundSPDList;
                }

                // The as-left block mirrors the as-found one, reading CalDataAsLeft and the
                // as-left snapshot's digit counts.
                if (scanedTask.TaskCalInfo.IsCalibratedAsLeft)
                {
                    //解析信号隔离转换器AsLeft数据
                    Int32 count = this.GetBNoNaNCount(scanedTask, false);

                    //new ObservableCollection
                    ObservableCollection<LOOPSignalIsolatorConverters_SetPointData> asLeftSPDList
                        = new ObservableCollection<LOOPSignalIsolatorConverters_SetPointData>();
                    //new SetPointData
                    for (Int32 index = 0; index < count; index++)
                    {
                        LOOPSignalIsolatorConverters_SetPointData spd_create
                             = new LOOPSignalIsolatorConverters_SetPointData(calibrationRecord.AsLeftData);
                        spd_create.SetPoint = (Double)scanedTask.TaskCalInfo.TaskCalPointList[index];
                        spd_create.SequenceNumber = index + 1;

                        // This entry is also built without a test data argument, unlike its parent
                        // set-point data.
                        LOOPSignalIsolatorConverters_SingleCyclePointData spd = new LOOPSignalIsolatorConverters_SingleCyclePointData();
                        spd.SequenceNumber = index + 1;
                        spd.SetPoint = (Double)scanedTask.TaskCalInfo.TaskCalPointList[index];
                        spd.AscRefValue = (Double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[index];
                        spd.AscRefValueStr = DecimalDigitsRound.Round(spd.AscRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                        spd.AscUUTValue = (Double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[index];
                        spd.AscUUTValueStr = DecimalDigitsRound.Round(spd.AscUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);
                        spd.DescRefValue = (Double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[index];
                        spd.DescRefValueStr = DecimalDigitsRound.Round(spd.DescRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                        spd.DescUUTValue = (Double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[index];
                        spd.DescUUTValueStr = DecimalDigitsRound.Round(spd.DescUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);

                        spd_create.SetPointDataList.Add(spd);
                        asLeftSPDList.Add(spd_create);
                    }
                    //将生成的CalInfo添加到record
                    (calibrationRecord.AsLeftData as Process_LOOP_SignalIsolatorConverters_TestData).SourceProcessData = new ObservableCollection<LOOPSignalIsolatorConverters_SetPointData>();
                    (calibrationRecord.AsLeftData as Process_LOOP_SignalIsolatorConverters_TestData).SourceProcessData = asLeftSPDList;
                }

                // Applies the same state-based pruning as the other two imports.
                switch (scanedTask.CalState)
                {
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case ExcuteState.AsLeft:
                        // Both branches clear AsFoundData.
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsFoundData = null;
                        }
                        else
                        {
                            calibrationRecord.AsFoundData = null;
                        }
                        break;
                    case ExcuteState.AsFoundAndAsLeft:
                        // Only under the JJG standard outside calibration mode is the as-left
                        // snapshot dropped here.
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                }

                //计算
                if (calibrationRecord.AsFoundData != null)
                {
                    // The UUT info is copied onto the snapshot before it is calculated.
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();

                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }

                // Because this block runs last, the as-left result replaces the as-found result
                // when both are present.
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();

                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }

                // A false return silently skips recording and counting.
                Boolean isSuccess = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                if (isSuccess)
                {
                    // The record number is appended in the shared "[No]  " format.
                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);

                    ImportTaskCount++;
                }
            }
            catch (System.Exception ex)
            {
                {
                    // The failure message is built from localized strings plus the task's UUT id.
                    string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                    string msg = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                    
                    base.DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(title,msg);
                    });
                }

                // The exception is logged and not rethrown.
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
