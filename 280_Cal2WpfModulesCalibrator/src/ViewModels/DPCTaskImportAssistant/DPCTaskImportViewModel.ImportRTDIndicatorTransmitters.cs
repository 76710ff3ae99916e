/*
 * Imports one scanned Task22X process calibration, for an RTD indicator or an RTD transmitter,
 * into a CalibrationRecord and saves it. Each method first sets the record's UUT info through a
 * helper. It then copies the scanned as-found and as-left up/down input and output readings into
 * set-point collections on the record's test data, and drops the half that the task's CalState
 * does not keep. What remains is run through Calculate and saved through
 * CalibrationDataBAO.SaveForDataCenter. A successful save appends the record number to the
 * caller's recordNos string and increments the shared ImportTaskCount; any exception is shown in a
 * localized message and logged, and is not rethrown, so the caller continues.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    /// <summary>
    /// 类：DPC导入任务辅助工具视图模型.
    /// </summary>
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region Public Method
        /// <summary>
        /// 方法：导入过程校准数据P_RTD指示.
        /// </summary>
        /// <param name="scanedTask">Task22X任务</param>
        /// <param name="calibrationRecord">过程校准记录数据</param>
        ///<param name="recordNos">记录编号数组</param>
        public void ImportP_RTDIndicator(Task22X scanedTask, CalibrationRecord calibrationRecord,ref string recordNos)
        {
            // Every step below runs inside this try, so a failure anywhere (a null test-data half,
            // a bad cast, an index past the end of a scanned list, or a save error) is handled by
            // the catch and not thrown to the caller.
            try
            {

                #region 设置校准数据的UUT信息

                // Later steps use the record returned by SetRTDInditorUUTInfo; because
                // calibrationRecord is not a ref parameter, the caller's own variable is not
                // reassigned here.
                calibrationRecord = SetRTDInditorUUTInfo(calibrationRecord, scanedTask);
                #endregion

                // These flags decide which halves get built, while CalState in the switch below
                // decides which halves are kept; a half can be built here and still be nulled
                // there.
                bool isFound = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                bool isLeft = scanedTask.TaskCalInfo.IsCalibratedAsLeft;

                #region 设置过程校准的校准数据

                #region 设置校准前数据

                // Building the as-found points needs calibrationRecord.AsFoundData to be non-null,
                // since it is passed to each set point and its digit counts are read; a null here
                // throws into the catch.
                if (isFound)
                {
                    // The loop runs exactly this many times, and each iteration reads index i from
                    // TaskCalPointList and from all four as-found process lists, so every one of
                    // them must hold at least this many entries.
                    int _n_Count =GetBNoNaNCount(scanedTask,true); 

                    // The new points are gathered in a fresh collection and attached to the test
                    // data only after the loop; an exception part-way leaves SourceProcessData as
                    // it was.
                    ObservableCollection<RTDIndicator_SetPointData> data = new ObservableCollection<RTDIndicator_SetPointData>();
                    // The JJG branch and the non-JJG branch fill each point identically; any
                    // change to the field mapping has to be made in both.
                    if (calibrationRecord.UUTConfiguration.StandardType==IndustryStandardType.JJG)
                    {
                        for (int i = 0; i < _n_Count; i++)
                        {
                           
                            // Set points are numbered from 1 while list indexes start at 0; with a
                            // count of 3 the points get SequenceNumber 1, 2, 3 from indexes 0, 1,
                            // 2.
                            RTDIndicator_SetPointData setPointData = new RTDIndicator_SetPointData(calibrationRecord.AsFoundData);
                            setPointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            setPointData.SequenceNumber = i + 1;
                            // The indicator's single-cycle point is built on the set point's own
                            // TestData, unlike the transmitter import below, which builds it on
                            // the record's test data directly.
                            RTDIndicator_SingleCyclePointData dataPoint = new RTDIndicator_SingleCyclePointData(setPointData.TestData);
                            dataPoint.SequenceNumber = i + 1;
                            dataPoint.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            // Asc values come from the Up lists and Desc values from the Down
                            // lists; input lists feed the reference values and output lists feed
                            // the UUT values.
                            dataPoint.AscRefValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                            // The numeric value keeps its full precision; its Str copy is what
                            // DecimalDigitsRound.Round gives for ReferenceDecimalDigits, and UUT
                            // values use UUTDecimalDigits instead.
                            dataPoint.AscRefValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.AscRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                            dataPoint.AscUUTValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                            dataPoint.AscUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.AscUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                            dataPoint.DescRefValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                            dataPoint.DescRefValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.DescRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                            dataPoint.DescUUTValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i]; 
                            dataPoint.DescUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.DescUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                            setPointData.SetPointDataList.Add(dataPoint);
                            // Each set point holds exactly one single-cycle point. After the loop,
                            // the collection replaces SourceProcessData through an as-cast, so
                            // test data that is not Process_RTD_Indicator_TestData gives null and
                            // a NullReferenceException that ends in the catch.
                            data.Add(setPointData);


                        }
                        
                        (calibrationRecord.AsFoundData as Process_RTD_Indicator_TestData).SourceProcessData = new ObservableCollection<RTDIndicator_SetPointData>();

                        (calibrationRecord.AsFoundData as Process_RTD_Indicator_TestData).SourceProcessData = data;
                        
                    }
                    else
                    {
                        // This branch covers every standard other than JJG and produces the same
                        // points as the JJG branch.
                        for (int i = 0; i < _n_Count; i++)
                        {
                            RTDIndicator_SetPointData setPointData = new RTDIndicator_SetPointData(calibrationRecord.AsFoundData);
                            setPointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            setPointData.SequenceNumber = i + 1;
                            RTDIndicator_SingleCyclePointData dataPoint = new RTDIndicator_SingleCyclePointData(setPointData.TestData);
                            dataPoint.SequenceNumber = i + 1;
                            dataPoint.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            dataPoint.AscRefValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                            dataPoint.AscRefValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.AscRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                            dataPoint.AscUUTValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                            dataPoint.AscUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.AscUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                            dataPoint.DescRefValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                            dataPoint.DescRefValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.DescRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                            dataPoint.DescUUTValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                            dataPoint.DescUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.DescUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                            setPointData.SetPointDataList.Add(dataPoint);
                            data.Add(setPointData);

                        }
                        (calibrationRecord.AsFoundData as Process_RTD_Indicator_TestData).SourceProcessData = new ObservableCollection<RTDIndicator_SetPointData>();

                        (calibrationRecord.AsFoundData as Process_RTD_Indicator_TestData).SourceProcessData =data ;

                    }


                }

                #endregion

                #region “校后”校准数据设置

                // The as-left build mirrors the as-found one but reads CalDataAsLeft and uses
                // AsLeftData for the parent object and both digit counts.
                if (isLeft)
                {
                    // Passing false asks GetBNoNaNCount for the as-left count, which can differ
                    // from the as-found count computed above.
                    int _n_Count = GetBNoNaNCount(scanedTask, false);
                    ObservableCollection<RTDIndicator_SetPointData> data = new ObservableCollection<RTDIndicator_SetPointData>();
                    if (calibrationRecord.UUTConfiguration.StandardType==IndustryStandardType.JJG)
                    {
                        for (int i = 0; i < _n_Count; i++)
                        {
                            // AsLeftData must be non-null whenever IsCalibratedAsLeft is set, or
                            // this constructor call fails into the catch.
                            RTDIndicator_SetPointData setPointData = new RTDIndicator_SetPointData(calibrationRecord.AsLeftData);
                            setPointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            setPointData.SequenceNumber = i + 1;
                            RTDIndicator_SingleCyclePointData dataPoint = new RTDIndicator_SingleCyclePointData(setPointData.TestData);
                            dataPoint.SequenceNumber = i + 1;
                            dataPoint.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            dataPoint.AscRefValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                            dataPoint.AscRefValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.AscRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                            dataPoint.AscUUTValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                            dataPoint.AscUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.AscUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);
                            dataPoint.DescRefValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                            dataPoint.DescRefValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.DescRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                            dataPoint.DescUUTValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i]; 
                            dataPoint.DescUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.DescUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);
                            setPointData.SetPointDataList.Add(dataPoint);
                            data.Add(setPointData);
                        }
                         
                        (calibrationRecord.AsLeftData as Process_RTD_Indicator_TestData).SourceProcessData = new ObservableCollection<RTDIndicator_SetPointData>();

                        (calibrationRecord.AsLeftData as Process_RTD_Indicator_TestData).SourceProcessData = data;
                        
                    }
                    else
                    {
                        // This branch has the same field mapping as the JJG as-left branch above,
                        // so the two must stay in step.
                        for (int i = 0; i < _n_Count; i++)
                        {
                            RTDIndicator_SetPointData setPointData = new RTDIndicator_SetPointData(calibrationRecord.AsLeftData);
                            setPointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            setPointData.SequenceNumber = i + 1;
                            RTDIndicator_SingleCyclePointData dataPoint = new RTDIndicator_SingleCyclePointData(setPointData.TestData);
                            dataPoint.SequenceNumber = i + 1;
                            dataPoint.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            dataPoint.AscRefValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                            dataPoint.AscRefValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.AscRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                            dataPoint.AscUUTValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                            dataPoint.AscUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.AscUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);
                            dataPoint.DescRefValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                            dataPoint.DescRefValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.DescRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                            dataPoint.DescUUTValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                            dataPoint.DescUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.DescUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);
                            setPointData.SetPointDataList.Add(dataPoint);
                            data.Add(setPointData);
                        }
                        (calibrationRecord.AsLeftData as Process_RTD_Indicator_TestData).SourceProcessData = new ObservableCollection<RTDIndicator_SetPointData>();

                        (calibrationRecord.AsLeftData as Process_RTD_Indicator_TestData).SourceProcessData = data;

                    }

                }

                #endregion

                //不校准的数据什么也不做
                switch (scanedTask.CalState)
                {
                    // A task run only as-found keeps just the as-found half, even if as-left
                    // points were built above.
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;//清除校后数据
                        break;
                    // A task run only as-left keeps just the as-left half.
                    case ExcuteState.AsLeft:
                        calibrationRecord.AsFoundData = null;//清除校前数据
                        break;
                    // Both halves stay, so both are calculated below, and the as-left result is
                    // the one kept as the record's result.
                    case ExcuteState.AsFoundAndAsLeft:
                        break;
                    default:
                        break;
                }





                #endregion

                #region 计算结果

                // UUTInfo is copied onto the test data before Calculate, so the calculation sees
                // the UUT info set by the helper at the start.
                if (calibrationRecord.AsFoundData != null)
                {
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    // This result is overwritten below whenever AsLeftData is also present.
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }
                // With both halves present, AsLeft runs second, so CalibrationResult ends as
                // AsLeftData.TestResult; with only AsFoundData left, it stays the as-found result.
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }

                #endregion

                // The record is saved whether the result is a pass or a fail; only a false return
                // from the save skips the bookkeeping below.
                bool flag = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                if (flag)
                {
                    // The format string becomes "[{0}]  ", so a RecordNo of R7 appends "[R7]"
                    // followed by two spaces, which the caller sees through the ref parameter.
                    recordNos += string.Format("[{0}]" + "  ", calibrationRecord.CalibrationInfo.RecordNo);   
                    // The count is raised only after a successful save, so failed or thrown
                    // imports are not counted.
                    ImportTaskCount ++;
                }
            }
            catch (Exception ex)
            {
                // The message names the task's UUTID followed by a localized import-failure text,
                // so the user can tell which task failed.
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string message = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                // The message box is shown through DispatcherInvoke, and the exception is logged
                // right after.
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(info, message);
                }));

                // Nothing is rethrown, so a failure before the save leaves recordNos and
                // ImportTaskCount unchanged and the caller goes on.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 方法：导入过程校准数据P_RTD变送器.
        /// </summary>
        /// <param name="scanedTask">Task22X任务</param>
        /// <param name="calibrationRecord">过程校准记录数据</param>
        ///<param name="recordNos">记录编号数组</param>
        public void ImportP_RTDTransmitters(Task22X scanedTask, CalibrationRecord calibrationRecord,ref string recordNos)
        {
            // Any exception from the steps below is caught, shown and logged the same way as in
            // the indicator import.
            try
            {
                #region 设置校准数据的UUT信息

                // Transmitters get their UUT info from SetRTDTransmittersUUTInfo; the record it
                // returns is used from here on.
                calibrationRecord = SetRTDTransmittersUUTInfo(calibrationRecord, scanedTask);
                #endregion

                bool isFound = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                bool isLeft = scanedTask.TaskCalInfo.IsCalibratedAsLeft;

                #region 设置过程校准的校准数据

                #region 设置校准前数据
                // Unlike the indicator import, this build does not branch on the industry
                // standard; the standard only matters in the CalState switch below.
                if (isFound)
                {
                    // The loop count comes from GetBNoNaNCount for the as-found side, and every
                    // indexed list must be at least this long.
                    int _n_Count = GetBNoNaNCount(scanedTask, true);

                    ObservableCollection<RTDTransmitters_SetPointData> data = new ObservableCollection<RTDTransmitters_SetPointData>();
                    // With a count of 2, this yields two set points, SequenceNumber 1 and 2, each
                    // holding one single-cycle point read from index 0 and index 1.
                    for (int i = 0; i < _n_Count; i++)
                    {
                        RTDTransmitters_SetPointData setPointData = new RTDTransmitters_SetPointData(calibrationRecord.AsFoundData);
                        setPointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                        setPointData.SequenceNumber = i + 1;
                        // The transmitter's single-cycle point is built on
                        // calibrationRecord.AsFoundData itself, not on the set point's TestData as
                        // in the indicator import.
                        RTDTransmitters_SingleCyclePointData dataPoint = new RTDTransmitters_SingleCyclePointData(calibrationRecord.AsFoundData);
                        dataPoint.SequenceNumber = i + 1;
                        dataPoint.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                        dataPoint.AscRefValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                        dataPoint.AscRefValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.AscRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        dataPoint.AscUUTValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                        dataPoint.AscUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.AscUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                        dataPoint.DescRefValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                        dataPoint.DescRefValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.DescRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        dataPoint.DescUUTValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                        dataPoint.DescUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.DescUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                        setPointData.SetPointDataList.Add(dataPoint);
                        // After the loop the collection is assigned through an as-cast to
                        // Process_RTD_Transmitters_TestData, which has to match the record's test
                        // data type or the assignment throws into the catch.
                        data.Add(setPointData);
                        
                    }
                    (calibrationRecord.AsFoundData as Process_RTD_Transmitters_TestData).SourceProcessData = new ObservableCollection<RTDTransmitters_SetPointData>();

                    (calibrationRecord.AsFoundData as Process_RTD_Transmitters_TestData).SourceProcessData = data;
                }

                #endregion

                #region “校后”校准数据设置

                // The as-left build reads CalDataAsLeft and uses AsLeftData for the parent objects
                // and the rounding digits.
                if (isLeft)
                {
                    int _n_Count = GetBNoNaNCount(scanedTask, false);
                    ObservableCollection<RTDTransmitters_SetPointData> data = new ObservableCollection<RTDTransmitters_SetPointData>();
                    for (int i = 0; i < _n_Count; i++)
                    {
                        RTDTransmitters_SetPointData setPointData = new RTDTransmitters_SetPointData(calibrationRecord.AsLeftData);
                        setPointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                        setPointData.SequenceNumber = i + 1;
                        // As in the as-found build, the point is attached to AsLeftData directly.
                        RTDTransmitters_SingleCyclePointData dataPoint = new RTDTransmitters_SingleCyclePointData(calibrationRecord.AsLeftData);
                        dataPoint.SequenceNumber = i + 1;
                        dataPoint.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                        dataPoint.AscRefValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                        dataPoint.AscRefValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.AscRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                        dataPoint.AscUUTValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                        dataPoint.AscUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.AscUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);
                        dataPoint.DescRefValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                        dataPoint.DescRefValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.DescRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                        dataPoint.DescUUTValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                        dataPoint.DescUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(dataPoint.DescUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);
                        setPointData.SetPointDataList.Add(dataPoint);
                        // A count of 0 leaves the collection empty, and SourceProcessData is still
                        // replaced with that empty collection.
                        data.Add(setPointData);
                    }
                    (calibrationRecord.AsLeftData as Process_RTD_Transmitters_TestData).SourceProcessData = new ObservableCollection<RTDTransmitters_SetPointData>();

                    (calibrationRecord.AsLeftData as Process_RTD_Transmitters_TestData).SourceProcessData = data;
                }

                #endregion

                //不校准的数据什么也不做
                switch (scanedTask.CalState)
                {
                    // An as-found-only task discards the as-left half before calculation.
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;//清除校后数据
                        break;
                    case ExcuteState.AsLeft:
                        // Outside calibration mode with a JJG standard, an as-left-only task also
                        // drops the as-found half, since only as-left was measured, so the saved
                        // result comes from the as-left data.
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsFoundData = null;
                        }
                        else
                            calibrationRecord.AsFoundData = null;//清除校前数据
                        // Both branches of the if above null AsFoundData, so the mode and standard
                        // make no difference for an as-left-only task.
                        break;
                    case ExcuteState.AsFoundAndAsLeft:
                        // Outside calibration mode with a JJG standard, a task run both ways keeps
                        // only the as-found half. In any other combination both halves are kept.
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            // With AsLeftData gone, the result below comes from AsFoundData; in
                            // calibration mode, or with another standard, AsLeftData stays and its
                            // TestResult wins.
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                    default:
                        break;
                }





                #endregion

                #region 计算结果

                // UUTInfo is copied onto each remaining half before its Calculate, in as-found
                // then as-left order.
                if (calibrationRecord.AsFoundData != null)
                {
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }
                // When both halves survive the switch, this as-left assignment overwrites the
                // as-found result set just above.
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }

                #endregion

                // SaveForDataCenter's boolean alone decides whether the record is reported back to
                // the caller.
                bool flag = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                if (flag)
                {
                    // Same "[RecordNo]" plus two-space entry as in the indicator import, appended
                    // to the caller's string through ref.
                    recordNos += string.Format("[{0}]" + "  ", calibrationRecord.CalibrationInfo.RecordNo);   
                    ImportTaskCount ++;
                }
            }
            catch (Exception ex)
            {
                // The failure message combines the task's UUTID with a localized import-failure
                // text.
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string message = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(info, message);
                }));

                // The exception is only logged and not rethrown, so the import of other tasks by
                // the caller is not stopped.
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion
    }
}
