/*
 * Imports one scanned calibration task into a calibration record for one of three instrument
 * types: instantaneous flowmeters, tachometer/vortex flowmeters and loop indicators. Each import
 * method fills the UUT info first. It then copies the as-found and as-left readings for each set
 * point into the record's test data, with ascending values from the Up lists and descending values
 * from the Down lists. It drops the as-found or as-left half according to the task's CalState,
 * runs Calculate on what remains, and saves the record. A successful save appends the record
 * number to the caller's recordNos string and increments the shared ImportTaskCount. Any exception
 * is shown to the user as an import failure for that UUT and is logged, so one bad task does not
 * stop the caller.
 */
using System;
using System.Text;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.Base.DataClass;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.TestData.Process;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Builds fresh instantaneous-flowmeter set point collections from the scanned task,
        /// replacing any SourceProcessData already present. recordNos is passed by ref so that each
        /// successful import adds to the same running list the caller later shows.
        /// </summary>
        public void ImportP_FlowInstant(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            try
            {
                #region UUT INFO
                // The record returned here replaces the local parameter only, and every later step
                // reads from it; the caller's own variable still points to the object it passed
                // in.
                calibrationRecord = SetFlowInstantUUTInfo(calibrationRecord, scanedTask);
                #endregion

                // These two flags decide which halves get data at all; a half whose flag is false
                // keeps whatever test data it already had.
                bool IsAsFoundVirgin = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                bool IsAsLeftVirgin = scanedTask.TaskCalInfo.IsCalibratedAsLeft;

                #region 数据

                #region AsFound
                if (IsAsFoundVirgin)
                {
                    // The loop below reads indexes 0 to count-1 from TaskCalPointList and from all
                    // four process lists of this half, so each list must hold at least that many
                    // entries or the read throws and the catch reports the task as failed.
                    int bNoNANCount = GetBNoNaNCount(scanedTask, true);
                    // The whole collection is built before it is assigned, so SourceProcessData is
                    // replaced in one step rather than growing point by point.
                    ObservableCollection<FLOWInstantaneousFlowmeters_SetPointData> setpointDatas = new ObservableCollection<FLOWInstantaneousFlowmeters_SetPointData>();
                    for (int index = 0; index < bNoNANCount; index++)
                    {
                        // Each set point is created with the as-found test data as its owner, so
                        // that its rounding and later Calculate refer to the right half.
                        FLOWInstantaneousFlowmeters_SetPointData setPointData = new FLOWInstantaneousFlowmeters_SetPointData(calibrationRecord.AsFoundData);
                        setPointData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[index];
                        // Sequence numbers are 1-based: with a count of 3 the set points are
                        // numbered 1, 2 and 3 for indexes 0, 1 and 2.
                        setPointData.SequenceNumber = index + 1;

                        FLOWInstantaneousFlowmeters_SingleCyclePointData singleCyclePointData = new FLOWInstantaneousFlowmeters_SingleCyclePointData(calibrationRecord.AsFoundData);
                        singleCyclePointData.SequenceNumber = index + 1;
                        singleCyclePointData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[index];

                        // Ascending values come from the Up lists and descending values from the
                        // Down lists. Process input is stored as the reference value and process
                        // output as the UUT value.
                        singleCyclePointData.AscRefValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[index];
                        // Each value also gets a string form. Reference values are rounded to
                        // ReferenceDecimalDigits and UUT values to UUTDecimalDigits of the same
                        // test data, so the two columns can differ in precision.
                        singleCyclePointData.AscRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        singleCyclePointData.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[index];
                        singleCyclePointData.AscUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                        singleCyclePointData.DescRefValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[index];
                        singleCyclePointData.DescRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        singleCyclePointData.DescUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[index];
                        singleCyclePointData.DescUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);

                        // Each set point here holds exactly one cycle, which carries both the
                        // ascending and the descending readings.
                        setPointData.SetPointDataList.Add(singleCyclePointData);
                        setpointDatas.Add(setPointData);
                    }
                    (calibrationRecord.AsFoundData as Process_FLOW_InstantaneousFlowmeters_TestData).SourceProcessData = new ObservableCollection<FLOWInstantaneousFlowmeters_SetPointData>();
                    (calibrationRecord.AsFoundData as Process_FLOW_InstantaneousFlowmeters_TestData).SourceProcessData = setpointDatas;
                }
                #endregion

                #region AsLeft
                // Mirror of the as-found block, reading CalDataAsLeft and attaching every object
                // to AsLeftData instead.
                if (IsAsLeftVirgin)
                {
                    int bNoNANCount = GetBNoNaNCount(scanedTask, false);
                    ObservableCollection<FLOWInstantaneousFlowmeters_SetPointData> setpointDatas = new ObservableCollection<FLOWInstantaneousFlowmeters_SetPointData>();
                    for (int index = 0; index < bNoNANCount; index++)
                    {

                        // Owner is AsLeftData, so these set points use the as-left test data's
                        // settings.
                        FLOWInstantaneousFlowmeters_SetPointData setPointData = new FLOWInstantaneousFlowmeters_SetPointData(calibrationRecord.AsLeftData);
                        setPointData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[index];
                        setPointData.SequenceNumber = index + 1;

                        FLOWInstantaneousFlowmeters_SingleCyclePointData singleCyclePointData = new FLOWInstantaneousFlowmeters_SingleCyclePointData(calibrationRecord.AsLeftData);
                        singleCyclePointData.SequenceNumber = index + 1;
                        singleCyclePointData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[index];

                        // Digits for rounding come from AsLeftData here, matching the owner set
                        // above.
                        singleCyclePointData.AscRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[index];
                        singleCyclePointData.AscRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                        singleCyclePointData.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[index];
                        singleCyclePointData.AscUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);
                        singleCyclePointData.DescRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[index];
                        singleCyclePointData.DescRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                        singleCyclePointData.DescUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[index];
                        singleCyclePointData.DescUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);

                        setPointData.SetPointDataList.Add(singleCyclePointData);
                        setpointDatas.Add(setPointData);
                    }
                    (calibrationRecord.AsLeftData as Process_FLOW_InstantaneousFlowmeters_TestData).SourceProcessData = new ObservableCollection<FLOWInstantaneousFlowmeters_SetPointData>();
                    (calibrationRecord.AsLeftData as Process_FLOW_InstantaneousFlowmeters_TestData).SourceProcessData = setpointDatas;
                }
                #endregion

                #endregion

                #region 处理数据
                // Trims the record to the halves this task state keeps. A CalState not listed here
                // leaves both halves as they are.
                switch (scanedTask.CalState)
                {
                    // A pure as-found task keeps no as-left data, even if the as-left flag filled
                    // it above.
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case ExcuteState.AsLeft:
                        // An AsLeft task keeps only the as-left data, the only measured half.
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsFoundData = null;
                        }
                        else
                            calibrationRecord.AsFoundData = null;
                        break;
                    // With both halves measured, both are kept except outside calibration mode
                    // under the JJG standard, where only the as-found half survives.
                    case ExcuteState.AsFoundAndAsLeft:
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                }
                #endregion

                #region 计算
                // Calculation runs after trimming so that a dropped half is never calculated. The
                // order matters: when both halves remain, the as-left result is written last and
                // becomes the record's CalibrationResult.
                if (calibrationRecord.AsFoundData != null)
                {
                    // UUTInfo is copied into the test data before Calculate, which runs on that
                    // test data.
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }
                #endregion

                #region 保存检定记录

                // Only a save that reports success is counted; a false result is silent and
                // neither updates recordNos nor raises the counter.
                bool result = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                if (result)
                {
                    // Each saved record adds its number in brackets followed by two spaces, e.g.
                    // record 42 appends "[42]  " to whatever recordNos already holds.
                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                    // ImportTaskCount is shared across every import method of this view model and
                    // counts saved records only.
                    ImportTaskCount++;
                }
                #endregion
            }
            catch (Exception ex)
            {
                {
                    // The message names the failing UUT by its ID followed by the localized
                    // import-failure text, so the user can tell which task in a batch went wrong.
                    string message = string.Format("{0} {1}",
                        scanedTask.TaskCalInfo.UUTID,
                        LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                    string strInfo = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                    // The message box is raised through DispatcherInvoke rather than called
                    // directly from this method.
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(strInfo, message);
                    });
                }
                // Logging happens after the message is queued. The exception is swallowed here, so
                // the caller carries on with the next task.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Same flow as the instantaneous-flowmeter import, but it builds tachometer/vortex set
        /// point types and casts the test data to the tachometer/vortex process test data type.
        /// </summary>
        public void ImportP_FlowTV(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            try
            {
                #region UUT INFO

                // Uses the tachometer/vortex UUT setup; later steps use the record it returns.
                calibrationRecord = SetFlowTVUUTInfo(calibrationRecord, scanedTask);

                #endregion

                // As before, each flag gates whether that half is rebuilt from the scan.
                bool IsAsFoundVirgin = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                bool IsAsLeftVirgin = scanedTask.TaskCalInfo.IsCalibratedAsLeft;

                #region 数据

                #region AsFound
                if (IsAsFoundVirgin)
                {
                    // The count bounds every list read in this loop; a shorter list throws and
                    // ends in the catch below.
                    int bNoNANCount = GetBNoNaNCount(scanedTask, true);
                    ObservableCollection<FLOWTachometersVortexMeters_SetPointData> setpointDatas = new ObservableCollection<FLOWTachometersVortexMeters_SetPointData>();
                    for (int index = 0; index < bNoNANCount; index++)
                    {
                        // One set point per scanned point, owned by AsFoundData and numbered from
                        // 1.
                        FLOWTachometersVortexMeters_SetPointData setPointData = new FLOWTachometersVortexMeters_SetPointData(calibrationRecord.AsFoundData);
                        setPointData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[index];
                        setPointData.SequenceNumber = index + 1;

                        FLOWTachometersVortexMeters_SingleCyclePointData singleCyclePointData = new FLOWTachometersVortexMeters_SingleCyclePointData(calibrationRecord.AsFoundData);
                        singleCyclePointData.SequenceNumber = index + 1;
                        singleCyclePointData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[index];

                        // Up lists fill the ascending readings and Down lists the descending ones;
                        // inputs are the reference values and outputs are the UUT values.
                        singleCyclePointData.AscRefValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[index];
                        singleCyclePointData.AscRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        singleCyclePointData.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[index];
                        singleCyclePointData.AscUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                        singleCyclePointData.DescRefValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[index];
                        singleCyclePointData.DescRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        singleCyclePointData.DescUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[index];
                        singleCyclePointData.DescUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);


                        // One cycle per set point, as in the instantaneous import.
                        setPointData.SetPointDataList.Add(singleCyclePointData);
                        setpointDatas.Add(setPointData);
                    }
                    (calibrationRecord.AsFoundData as Process_FLOW_TachometersVortexMeters_TestData).SourceProcessData = new ObservableCollection<FLOWTachometersVortexMeters_SetPointData>();
                    (calibrationRecord.AsFoundData as Process_FLOW_TachometersVortexMeters_TestData).SourceProcessData = setpointDatas;
                }
                #endregion

                #region AsLeft
                {
                    // The extra braces around this block only limit scope; the logic matches the
                    // as-found block apart from using the as-left source and owner.
                    if (IsAsLeftVirgin)
                    {
                        int bNoNANCount = GetBNoNaNCount(scanedTask, false);
                        ObservableCollection<FLOWTachometersVortexMeters_SetPointData> setpointDatas = new ObservableCollection<FLOWTachometersVortexMeters_SetPointData>();
                        for (int index = 0; index < bNoNANCount; index++)
                        {

                            // Owned by AsLeftData so that the as-left half's settings apply.
                            FLOWTachometersVortexMeters_SetPointData setPointData = new FLOWTachometersVortexMeters_SetPointData(calibrationRecord.AsLeftData);
                            setPointData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[index];
                            setPointData.SequenceNumber = index + 1;

                            FLOWTachometersVortexMeters_SingleCyclePointData singleCyclePointData = new FLOWTachometersVortexMeters_SingleCyclePointData(calibrationRecord.AsLeftData);
                            singleCyclePointData.SequenceNumber = index + 1;
                            singleCyclePointData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[index];

                            // Values come from CalDataAsLeft and are rounded with AsLeftData's
                            // digit settings.
                            singleCyclePointData.AscRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[index];
                            singleCyclePointData.AscRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                            singleCyclePointData.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[index];
                            singleCyclePointData.AscUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);
                            singleCyclePointData.DescRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[index];
                            singleCyclePointData.DescRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                            singleCyclePointData.DescUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[index];
                            singleCyclePointData.DescUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);

                            setPointData.SetPointDataList.Add(singleCyclePointData);
                            setpointDatas.Add(setPointData);
                        }
                        (calibrationRecord.AsLeftData as Process_FLOW_TachometersVortexMeters_TestData).SourceProcessData = new ObservableCollection<FLOWTachometersVortexMeters_SetPointData>();
                        (calibrationRecord.AsLeftData as Process_FLOW_TachometersVortexMeters_TestData).SourceProcessData = setpointDatas;
                    }
                }
                #endregion

                #endregion

                #region 处理数据
                // Same trimming rules as the instantaneous import: AsFound drops the as-left half,
                // AsLeft drops the as-found half, and both remain unless it is JJG outside
                // calibration mode.
                switch (scanedTask.CalState)
                {
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case ExcuteState.AsLeft:
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsFoundData = null;
                        }
                        else
                            calibrationRecord.AsFoundData = null;
                        break;
                    case ExcuteState.AsFoundAndAsLeft:
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                }
                #endregion

                #region 计算

                // As-left is calculated second, so its TestResult wins whenever both halves
                // remain.
                if (calibrationRecord.AsFoundData != null)
                {
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }
                if (calibrationRecord.AsLeftData != null)
                {
                    // UUTInfo must be in place before Calculate runs on this half.
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;

                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }
                #endregion

                #region 保存检定记录

                // The save result alone decides whether this task is counted and listed.
                bool result = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                if (result)
                {
                    // Appends in the same "[RecordNo]  " form as the other imports, so all three
                    // share one recordNos format.
                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                    ImportTaskCount++;
                }
                #endregion

            }
            catch (Exception ex)
            {
                {
                    // Failure message and logging match the other imports: the UUT ID plus
                    // localized text, shown via the dispatcher.
                    string message = string.Format("{0} {1}",
                        scanedTask.TaskCalInfo.UUTID,
                        LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                    string strInfo = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(strInfo, message);
                    });
                }
                // Swallowed after logging, so a batch import continues past this task.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Unlike the two flow imports, this method creates no set points. It writes the scanned
        /// values into the DataCycle1 of set points already present in SourceProcessData, so any
        /// entries beyond the scanned count keep their earlier contents.
        /// </summary>
        public void ImportP_LoopIndicator(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            try
            {
                #region UUT INFO
                // Loop-indicator UUT setup; the returned record is the one used from here on.
                calibrationRecord = SetLOOPInditorUUTInfo(calibrationRecord, scanedTask);
                #endregion

                bool IsAsFoundVirgin = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                bool IsAsLeftVirgin = scanedTask.TaskCalInfo.IsCalibratedAsLeft;

                #region 数据

                #region AsFound
                if (IsAsFoundVirgin)
                {
                    int bNoNANCount = GetBNoNaNCount(scanedTask, true);
                    // The as-found test data is used as the loop-indicator process type;
                    // everything below reads and writes through temp.
                    var temp = calibrationRecord.AsFoundData as Process_LOOP_Indicators_TestData;
                    // A null collection is replaced by an empty one. The loop still indexes
                    // entries 0 to count-1, so with a positive count the collection must already
                    // hold that many set points or the indexer throws into the catch.
                    if (temp.SourceProcessData == null)
                        temp.SourceProcessData = new ObservableCollection<LOOPIndicators_SetPointData>();
                    for (int index = 0; index < bNoNANCount; index++)
                    {
                        // The existing first cycle is changed in place; the set point object
                        // itself gets no new SetPoint or SequenceNumber here.
                        var singleCyclePointData = temp.SourceProcessData[index].DataCycle1;
                        // Cycle numbering is 1-based, like the flow imports: index 0 becomes
                        // sequence 1.
                        singleCyclePointData.SequenceNumber = index + 1;
                        singleCyclePointData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[index];

                        // Up lists fill the ascending readings and Down lists the descending ones,
                        // with inputs as reference values and outputs as UUT values.
                        singleCyclePointData.AscRefValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[index];
                        // Reference strings are rounded to ReferenceDecimalDigits and UUT strings
                        // to UUTDecimalDigits, both taken from AsFoundData.
                        singleCyclePointData.AscRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        singleCyclePointData.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[index];
                        singleCyclePointData.AscUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                        singleCyclePointData.DescRefValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[index];
                        singleCyclePointData.DescRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        singleCyclePointData.DescUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[index];
                        singleCyclePointData.DescUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                    }
                }
                #endregion

                #region AsLeft
                if (IsAsLeftVirgin)
                {
                    int bNoNANCount = GetBNoNaNCount(scanedTask, false);
                    // As-left counterpart: same in-place update of existing set points, here those
                    // of the as-left test data.
                    var temp = calibrationRecord.AsLeftData as Process_LOOP_Indicators_TestData;
                    // Same guard as the as-found block; an empty collection with a positive count
                    // still throws at the indexer.
                    if (temp.SourceProcessData == null)
                        temp.SourceProcessData = new ObservableCollection<LOOPIndicators_SetPointData>();
                    for (int index = 0; index < bNoNANCount; index++)
                    {
                        // Updates the first cycle of each existing as-left set point in place.
                        var singleCyclePointData = temp.SourceProcessData[index].DataCycle1;
                        singleCyclePointData.SequenceNumber = index + 1;
                        singleCyclePointData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[index];

                        // Readings come from CalDataAsLeft. The digit settings in these calls are
                        // read from AsFoundData.
                        singleCyclePointData.AscRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[index];
                        singleCyclePointData.AscRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        singleCyclePointData.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[index];
                        singleCyclePointData.AscUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                        singleCyclePointData.DescRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[index];
                        singleCyclePointData.DescRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        singleCyclePointData.DescUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[index];
                        singleCyclePointData.DescUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                    }
                }
                #endregion

                #endregion

                #region 处理数据
                // Same trimming by CalState as the flow imports; states not listed leave both
                // halves in place.
                switch (scanedTask.CalState)
                {
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case ExcuteState.AsLeft:
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsFoundData = null;
                        }
                        else
                            calibrationRecord.AsFoundData = null;
                        break;
                    case ExcuteState.AsFoundAndAsLeft:
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                }
                #endregion

                #region 计算

                // Calculated in the same order as the flow imports, so a remaining as-left half
                // sets the final CalibrationResult.
                if (calibrationRecord.AsFoundData != null)
                {
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }
                if (calibrationRecord.AsLeftData != null)
                {
                    // UUTInfo is refreshed on the as-left half before its Calculate.
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }
                #endregion

                #region 保存检定记录

                // A successful save adds the record number to recordNos and counts the import.
                bool result = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                if (result)
                {
                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                    ImportTaskCount++;
                }
                #endregion
            }
            catch (Exception ex)
            {
                {
                    // The UUT ID plus the localized failure text is shown through the dispatcher.
                    string message = string.Format("{0} {1}",
                        scanedTask.TaskCalInfo.UUTID,
                        LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                    string strInfo = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(strInfo, message);
                    });
                }
                // The exception is logged and not rethrown, so the caller goes on to the next
                // scanned task.
                Cal2Logger.Instance.Exception(ex);
            }
        }


    }
}
