/*
 * Turns one scanned Task22X into a saved CalibrationRecord, with one public method for each of
 * three instrument families: TC transmitters, TC switches and delta-pressure flowmeters. Each
 * method first runs a family-specific Set...UUTInfo helper. Then, for each side the task marks as
 * calibrated, it copies the task's up and down process lists into set-point objects with rounded
 * display strings and makes them that side's SourceProcessData. CalState then decides which side
 * to null out, each remaining side is calculated with the record's UUTInfo, and the record is
 * passed to CalibrationDataBAO.SaveForDataCenter. A successful save adds the record number to the
 * caller's ref string and increments the shared ImportTaskCount, while any exception is logged and
 * shown to the user without being rethrown.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using Cal2.Core;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base;
using System.Windows;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Builds as-found and as-left TC transmitter data in which every set point holds exactly
        /// one single-cycle point carrying both its ascending and descending readings, then trims,
        /// calculates and saves the record. recordNos is ref so that each successful save can
        /// extend the caller's running list. calibrationRecord is not ref, so reassigning it below
        /// changes only this method's variable.
        /// </summary>
        public void ImportP_TCTransmitters(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            try
            {
                // Every later step works on the record this helper returns. The casts and digit
                // reads below expect its AsFoundData and AsLeftData to be non-null
                // Process_TC_Transmitters_TestData, and anything else ends in the catch.
                calibrationRecord = SetTCTransmittersUUTInfo(calibrationRecord, scanedTask);

                // These flags decide only which sides get new source data, and removing a side is
                // left to the CalState switch. A side whose flag is false keeps whatever the
                // helper put there, and it can still be calculated and saved.
                bool TestStateAsFound = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                bool TestStateAsLeft  = scanedTask.TaskCalInfo.IsCalibratedAsLeft;

                if (TestStateAsFound)
                {
                    // This count bounds the loop. TaskCalPointList and all four as-found lists are
                    // indexed up to it, so each must hold at least this many entries or the
                    // indexer throws into the catch. A count of zero leaves SourceProcessData
                    // empty.
                    int cyclesCount = GetBNoNaNCount(scanedTask, true);
                    ObservableCollection<TCTransmitters_SetPointData> processSetPointDataList = new ObservableCollection<TCTransmitters_SetPointData>();
                    for (int i = 0; i < cyclesCount; i++)
                    {
                        // Each index gets its own set point wrapping one single-cycle point with
                        // the same sequence number and set point. A count of 3 therefore yields
                        // three set points numbered 1, 2 and 3, each with a list of one point.
                        TCTransmitters_SetPointData processSetpointData  = new TCTransmitters_SetPointData(calibrationRecord.AsFoundData);
                        processSetpointData.SetPoint                     = scanedTask.TaskCalInfo.TaskCalPointList[i];
                        processSetpointData.SequenceNumber               = i + 1;
                        TCTransmitters_SingleCyclePointData singlecyclePoint = new TCTransmitters_SingleCyclePointData(calibrationRecord.AsFoundData);
                        singlecyclePoint.SequenceNumber                      = i + 1;
                        singlecyclePoint.SetPoint                            = scanedTask.TaskCalInfo.TaskCalPointList[i];
                        //获取标准表值
                        singlecyclePoint.AscRefValue                         = scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                        // Reference readings are rounded with ReferenceDecimalDigits and UUT
                        // readings with UUTDecimalDigits, and the raw double is kept next to its
                        // string.
                        singlecyclePoint.AscRefValueStr                      = DecimalDigitsRound.Round(singlecyclePoint.AscRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        //被检表的值
                        singlecyclePoint.AscUUTValue                         = scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                        singlecyclePoint.AscUUTValueStr                      = DecimalDigitsRound.Round(singlecyclePoint.AscUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
            
                        //增减信息获取
                        singlecyclePoint.DescRefValue                        = scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                        // The Desc fields read the same index from the Down lists, so one point
                        // pairs the ascending and descending readings taken at the same set point.
                        singlecyclePoint.DescRefValueStr                     = DecimalDigitsRound.Round(singlecyclePoint.DescRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        singlecyclePoint.DescUUTValue                        = scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                        singlecyclePoint.DescUUTValueStr                     = DecimalDigitsRound.Round(singlecyclePoint.DescUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);

                        processSetpointData.SetPointDataList.Add(singlecyclePoint);

                        // The set point is added inside the loop, one per index. After the loop
                        // this list becomes the final value of the side's SourceProcessData, so
                        // any set points the helper had put there are replaced.
                        processSetPointDataList.Add(processSetpointData);
                    }
                    (calibrationRecord.AsFoundData as Process_TC_Transmitters_TestData).SourceProcessData = new ObservableCollection<TCTransmitters_SetPointData>();
                    (calibrationRecord.AsFoundData as Process_TC_Transmitters_TestData).SourceProcessData = processSetPointDataList;

                }

                // Mirrors the as-found block but reads CalDataAsLeft and attaches objects and
                // rounding digits to AsLeftData. Its count comes from GetBNoNaNCount with false,
                // so the two sides can end up with different numbers of set points.
                if (TestStateAsLeft)
                {
                    ObservableCollection<TCTransmitters_SetPointData> processSetPointDataList = new ObservableCollection<TCTransmitters_SetPointData>();
                    // The as-left lists and TaskCalPointList must each hold at least this many
                    // entries.
                    int CalibratedCycles = GetBNoNaNCount(scanedTask, false);

                    for (int i = 0; i < CalibratedCycles; i++)
                    {
                        TCTransmitters_SetPointData processSetpointData = new TCTransmitters_SetPointData(calibrationRecord.AsLeftData);
                        processSetpointData.SetPoint                    = scanedTask.TaskCalInfo.TaskCalPointList[i];
                        processSetpointData.SequenceNumber              = i + 1;

                        TCTransmitters_SingleCyclePointData singlecyclePoint = new TCTransmitters_SingleCyclePointData(calibrationRecord.AsLeftData);
                        singlecyclePoint.SequenceNumber                      = i + 1;
                        singlecyclePoint.SetPoint                            = scanedTask.TaskCalInfo.TaskCalPointList[i];

                        //获取标准表值
                        singlecyclePoint.AscRefValue                         = scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                        singlecyclePoint.AscRefValueStr                      = DecimalDigitsRound.Round(singlecyclePoint.AscRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                        //被检表的值
                        singlecyclePoint.AscUUTValue                         = scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                        singlecyclePoint.AscUUTValueStr                      = DecimalDigitsRound.Round(singlecyclePoint.AscUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);

                        //增减信息获取
                        singlecyclePoint.DescRefValue    = scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                        singlecyclePoint.DescRefValueStr = DecimalDigitsRound.Round(singlecyclePoint.DescRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                        singlecyclePoint.DescUUTValue    = scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                        singlecyclePoint.DescUUTValueStr = DecimalDigitsRound.Round(singlecyclePoint.DescUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);

                        processSetpointData.SetPointDataList.Add(singlecyclePoint);
                        processSetPointDataList.Add(processSetpointData);
                    }

                    (calibrationRecord.AsLeftData as Process_TC_Transmitters_TestData).SourceProcessData = new ObservableCollection<TCTransmitters_SetPointData>();
                    (calibrationRecord.AsLeftData as Process_TC_Transmitters_TestData).SourceProcessData = processSetPointDataList;
                    
                }
                // Which sides survive is decided only by CalState, after both sides were built.
                // AsFound keeps only as-found. AsLeft keeps as-left, the only measured half.
                // AsFoundAndAsLeft keeps both, unless outside calibration mode under a JJG
                // standard, where as-left is dropped.
                switch (scanedTask.CalState)
                {
                    // AsFound discards the as-left side even when the task marks it as calibrated,
                    // so the data just built for it is neither calculated nor saved. Any CalState
                    // other than the three listed matches no case and leaves both sides as they
                    // were built.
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
                
                // Only sides that survived the switch reach this point. The record's UUTInfo is
                // copied onto the side before Calculate runs, and TestResult is read only after
                // Calculate.
                if (calibrationRecord.AsFoundData != null)
                {
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }
                // As-left is handled second, so when both sides remain its TestResult overwrites
                // the as-found one as the record's CalibrationResult. If both sides were nulled,
                // CalibrationResult keeps whatever value it already had.
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }
                // Only a save that returns true counts as imported. The record number is appended
                // in brackets with two trailing spaces, so after records 12 and 13 the string
                // reads "[12]  [13]  ", and ImportTaskCount rises by one per record. A false
                // return changes neither of them and shows no message.
                bool saveflag = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                if (saveflag)
                {
                    recordNos = recordNos + string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                    ImportTaskCount++;
                }
            }
            catch (Exception exception)
            {
                //数据错误
                string importFaildata = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                // Every failure ends here with the same data-error text prefixed by the UUT ID,
                // whether it comes from a failed cast, a short list, Calculate or the save. The
                // exception is logged and not rethrown, so the caller can go on to the next task,
                // and recordNos and ImportTaskCount stay as they were.
                string strMessage = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(importFaildata, strMessage);
                });
                Cal2Logger.Instance.Exception(exception);
            }
        }

        /// <summary>
        /// Unlike the transmitter import, each side gets a single set point from
        /// TaskCalPointList[0] holding one single-cycle point per repeated cycle, each with a set
        /// reading and a reset reading. The trimming, calculation, save and error handling that
        /// follow match ImportP_TCTransmitters.
        /// </summary>
        public void ImportP_TCSwitches(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            try
            {
                // The record returned here is used from now on. Its AsFoundData and AsLeftData
                // must be Process_TC_Switches_TestData for the SourceProcessData casts to succeed,
                // otherwise the assignment throws into the catch.
                calibrationRecord = SetTCSwitchesUUTInfo(calibrationRecord, scanedTask);

                bool TestStateAsFound = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                bool TestStateAsLeft  = scanedTask.TaskCalInfo.IsCalibratedAsLeft;

                if (TestStateAsFound)
                {
                     // The cycle count comes from GetSwitchCycleCount rather than GetBNoNaNCount,
                     // and both as-found output lists must hold at least that many entries.
                     int CalibratedCycles = GetSwitchCycleCount(scanedTask, true);

                    ObservableCollection<TCSwitches_SetPointData> processSetPointDataList = new ObservableCollection<TCSwitches_SetPointData>();

                    // One set point covers the whole side, always with sequence 1 and the first
                    // calibration point. TaskCalPointList therefore needs at least one entry even
                    // when no cycles follow.
                    TCSwitches_SetPointData processSetpointData = new TCSwitches_SetPointData(calibrationRecord.AsFoundData);
                    processSetpointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[0];
                    processSetpointData.SequenceNumber   = 1;

                    for (int i = 0; i < CalibratedCycles; i++)
                    {

                        // All cycles share SequenceNumber 1 and the same set point and are told
                        // apart only by CycleIndex, so three cycles give CycleIndex 1, 2 and 3
                        // under one set point. This point type is built without the test-data
                        // argument that the transmitter points take.
                        TCSwitches_SingleCyclePointData singlecyclePoint = new TCSwitches_SingleCyclePointData();
                        singlecyclePoint.SequenceNumber                  = 1;
                        singlecyclePoint.SetPoint                        = scanedTask.TaskCalInfo.TaskCalPointList[0];
                        singlecyclePoint.CycleIndex                      = i + 1;
                        //被检表的值
                        singlecyclePoint.SetValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                        // Both readings come from output lists, and no input list is read for
                        // switches. The set string is rounded with ReferenceDecimalDigits, while
                        // the reset and error strings use UUTDecimalDigits.
                        singlecyclePoint.SetValueStr = DecimalDigitsRound.Round(singlecyclePoint.SetValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        //增减信息获取
                        singlecyclePoint.ResetValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                        singlecyclePoint.ResetValueStr = DecimalDigitsRound.Round(singlecyclePoint.ResetValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                        // SetPointError is never assigned in this method, so its value comes from
                        // the point type itself. It is turned into a string only when it is a
                        // number, and a NaN leaves SetPointErrorStr as the new point has it.
                        if (!double.IsNaN(singlecyclePoint.SetPointError))
                        {
                            singlecyclePoint.SetPointErrorStr = DecimalDigitsRound.Round(singlecyclePoint.SetPointError, calibrationRecord.AsFoundData.UUTDecimalDigits);
                        }
                        // Every cycle is linked to the first point of the test configuration's
                        // profile, but only when each object in the chain exists and the list is
                        // non-empty. Otherwise CalibrationPoint stays unset.
                        if (calibrationRecord.TestConfiguration != null && calibrationRecord.TestConfiguration.Profile != null && calibrationRecord.TestConfiguration.Profile.Points != null && calibrationRecord.TestConfiguration.Profile.Points.Count > 0)
                        {
                            singlecyclePoint.CalibrationPoint = calibrationRecord.TestConfiguration.Profile.Points[0];
                        }

                        processSetpointData.SetPointDataList.Add(singlecyclePoint);
                    }
                    // The set point is added once, after the loop, so this side's
                    // SourceProcessData holds exactly one set point. It is still added when the
                    // cycle count is zero, just with an empty point list.
                    processSetPointDataList.Add(processSetpointData);
                    (calibrationRecord.AsFoundData as Process_TC_Switches_TestData).SourceProcessData = new ObservableCollection<TCSwitches_SetPointData>();
                    (calibrationRecord.AsFoundData as Process_TC_Switches_TestData).SourceProcessData = processSetPointDataList;

                }

                // The as-left switch data reads the CalDataAsLeft lists for its values. Its
                // container and its rounding digits are taken from AsLeftData.
                if (TestStateAsLeft)
                {
                    ObservableCollection<TCSwitches_SetPointData> processSetPointDataList = new ObservableCollection<TCSwitches_SetPointData>();

                    // The as-left cycle count is taken separately with false, so the two sides can
                    // carry different numbers of cycles.
                    int CalibratedCycles = GetSwitchCycleCount(scanedTask, false);

                    // The single as-left set point again uses TaskCalPointList[0] and sequence 1,
                    // with AsLeftData as its owner.
                    TCSwitches_SetPointData processSetpointData = new TCSwitches_SetPointData(calibrationRecord.AsLeftData);
                    processSetpointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[0];
                    processSetpointData.SequenceNumber = 1;

                    for (int i = 0; i < CalibratedCycles; i++)
                    {
                        TCSwitches_SingleCyclePointData singlecyclePoint = new TCSwitches_SingleCyclePointData();
                        singlecyclePoint.SequenceNumber                  = 1;
                        singlecyclePoint.SetPoint                        = scanedTask.TaskCalInfo.TaskCalPointList[0];
                        singlecyclePoint.CycleIndex                      = i + 1;
                        //被检表的值
                        singlecyclePoint.SetValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                        singlecyclePoint.SetValueStr = DecimalDigitsRound.Round(singlecyclePoint.SetValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                        //增减信息获取
                        singlecyclePoint.ResetValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                        singlecyclePoint.ResetValueStr = DecimalDigitsRound.Round(singlecyclePoint.ResetValue, calibrationRecord.AsLeftData.UUTDecimalDigits);

                        if (!double.IsNaN(singlecyclePoint.SetPointError))
                        {
                            singlecyclePoint.SetPointErrorStr = DecimalDigitsRound.Round(singlecyclePoint.SetPointError, calibrationRecord.AsLeftData.UUTDecimalDigits);
                        }
                        if (calibrationRecord.TestConfiguration != null && calibrationRecord.TestConfiguration.Profile != null && calibrationRecord.TestConfiguration.Profile.Points != null && calibrationRecord.TestConfiguration.Profile.Points.Count > 0)
                        {
                            singlecyclePoint.CalibrationPoint = calibrationRecord.TestConfiguration.Profile.Points[0];
                        }

                        processSetpointData.SetPointDataList.Add(singlecyclePoint);
                    }

                    processSetPointDataList.Add(processSetpointData);

                    (calibrationRecord.AsLeftData as Process_TC_Switches_TestData).SourceProcessData = new ObservableCollection<TCSwitches_SetPointData>();
                    (calibrationRecord.AsLeftData as Process_TC_Switches_TestData).SourceProcessData = processSetPointDataList;

                }
                // The trimming matches the transmitter import. AsFound drops as-left, and AsLeft
                // drops as-found whichever branch is taken. AsFoundAndAsLeft drops as-left only
                // outside calibration mode under a JJG standard.
                switch (scanedTask.CalState)
                {
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case ExcuteState.AsLeft:
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            calibrationRecord.AsFoundData = null;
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
                
                // Surviving sides are calculated in the same order as in the transmitter import,
                // as-found first.
                if (calibrationRecord.AsFoundData != null)
                {
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }
                // As-left runs last, so its TestResult becomes CalibrationResult whenever both
                // sides remain.
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }
                // Only a save that returns true adds "[RecordNo]  " to recordNos and increments
                // ImportTaskCount.
                bool saveflag = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                if (saveflag)
                {
                    recordNos = recordNos + string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                    ImportTaskCount++;
                }
            }
            catch (Exception exception)
            {
                //数据错误
                string importFaildata = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                // Any exception from building, calculating or saving produces the same
                // UUT-ID-prefixed message and a log entry, and the method returns normally.
                string strMessage = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(importFaildata, strMessage);
                });
                Cal2Logger.Instance.Exception(exception);
            }
        }

        /// <summary>
        /// Builds flowmeter data in the same way as ImportP_TCTransmitters: one set point per
        /// index, each holding one single-cycle point with ascending and descending reference and
        /// UUT readings. It uses the FLOWDeltaPressureFlowmeters types, and both sides must be
        /// Process_FLOW_DeltaPressureFlowmeters_TestData.
        /// </summary>
        public void ImportP_FlowDelta(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            try
            {

                // The later casts need the AsFoundData and AsLeftData returned here to be the
                // flowmeter test-data type. An as cast that yields null makes the
                // SourceProcessData assignment throw into the catch.
                calibrationRecord = SetFlowDeltaUUTInfo(calibrationRecord, scanedTask);
                bool TestStateAsFound = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                bool TestStateAsLeft = scanedTask.TaskCalInfo.IsCalibratedAsLeft;
                if (TestStateAsFound)
                {
                    // TaskCalPointList and the four as-found lists are indexed up to this count,
                    // so each must be at least this long. A count of zero gives an empty
                    // SourceProcessData.
                    int cyclesCount = GetBNoNaNCount(scanedTask, true);
                    ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData> processSetPointDataList = new ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData>();
                    for (int i = 0; i < cyclesCount; i++)
                    {
                        // A count of 2 yields set points with sequence 1 and 2, each with its own
                        // one-point list.
                        FLOWDeltaPressureFlowmeters_SetPointData processSetpointData = new FLOWDeltaPressureFlowmeters_SetPointData(calibrationRecord.AsFoundData);
                        processSetpointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                        processSetpointData.SequenceNumber = i + 1;
                        FLOWDeltaPressureFlowmeters_SingleCyclePointData singlecyclePoint = new FLOWDeltaPressureFlowmeters_SingleCyclePointData(calibrationRecord.AsFoundData);
                        singlecyclePoint.SequenceNumber = i + 1;
                        singlecyclePoint.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                        //获取标准表值
                        singlecyclePoint.AscRefValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                        // Reference values are rounded with ReferenceDecimalDigits and UUT values
                        // with UUTDecimalDigits, the same split the transmitter import uses.
                        singlecyclePoint.AscRefValueStr = DecimalDigitsRound.Round(singlecyclePoint.AscRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        //被检表的值
                        singlecyclePoint.AscUUTValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                        singlecyclePoint.AscUUTValueStr = DecimalDigitsRound.Round(singlecyclePoint.AscUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                        //增减信息获取
                        singlecyclePoint.DescRefValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                        // The descending pair reads the same index from the Down lists, so
                        // ascending and descending readings for one set point sit on one object.
                        singlecyclePoint.DescRefValueStr = DecimalDigitsRound.Round(singlecyclePoint.DescRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        singlecyclePoint.DescUUTValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                        singlecyclePoint.DescUUTValueStr = DecimalDigitsRound.Round(singlecyclePoint.DescUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);


                        processSetpointData.SetPointDataList.Add(singlecyclePoint);
                        // The set point is added per index, and the finished list then becomes the
                        // side's final SourceProcessData.
                        processSetPointDataList.Add(processSetpointData);
                    }
                    (calibrationRecord.AsFoundData as Process_FLOW_DeltaPressureFlowmeters_TestData).SourceProcessData = new ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData>();
                    (calibrationRecord.AsFoundData as Process_FLOW_DeltaPressureFlowmeters_TestData).SourceProcessData = processSetPointDataList;

                }
                // Mirrors the as-found block against CalDataAsLeft and AsLeftData, with its own
                // count from GetBNoNaNCount with false.
                if (TestStateAsLeft)
                {
                    ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData> processSetPointDataList = new ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData>();
                    int CalibratedCycles = GetBNoNaNCount(scanedTask, false);

                    for (int i = 0; i < CalibratedCycles; i++)
                    {
                        FLOWDeltaPressureFlowmeters_SetPointData processSetpointData = new FLOWDeltaPressureFlowmeters_SetPointData(calibrationRecord.AsLeftData);
                        processSetpointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                        processSetpointData.SequenceNumber = i + 1;
                        FLOWDeltaPressureFlowmeters_SingleCyclePointData singlecyclePoint = new FLOWDeltaPressureFlowmeters_SingleCyclePointData(calibrationRecord.AsLeftData);
                        singlecyclePoint.SequenceNumber = i + 1;
                        singlecyclePoint.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];

                        //获取标准表值
                        singlecyclePoint.AscRefValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                        singlecyclePoint.AscRefValueStr = DecimalDigitsRound.Round(singlecyclePoint.AscRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                        //被检表的值
                        singlecyclePoint.AscUUTValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                        singlecyclePoint.AscUUTValueStr = DecimalDigitsRound.Round(singlecyclePoint.AscUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);

                        //增减信息获取
                        singlecyclePoint.DescRefValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                        singlecyclePoint.DescRefValueStr = DecimalDigitsRound.Round(singlecyclePoint.DescRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                        singlecyclePoint.DescUUTValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                        singlecyclePoint.DescUUTValueStr = DecimalDigitsRound.Round(singlecyclePoint.DescUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);

                        processSetpointData.SetPointDataList.Add(singlecyclePoint);
                        processSetPointDataList.Add(processSetpointData);
                    }

                    (calibrationRecord.AsLeftData as Process_FLOW_DeltaPressureFlowmeters_TestData).SourceProcessData = new ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData>();
                    (calibrationRecord.AsLeftData as Process_FLOW_DeltaPressureFlowmeters_TestData).SourceProcessData = processSetPointDataList;

                }
                // The trimming matches the other two imports. The JJG and calibration-mode test
                // changes the outcome only for AsFoundAndAsLeft, where it removes as-left.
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
                
                // Each surviving side gets the record's UUTInfo before Calculate, and its
                // TestResult is read afterwards.
                if (calibrationRecord.AsFoundData != null)
                {
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }
                // Because as-left is processed last, its TestResult is the one kept when both
                // sides remain.
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }
                // A true result appends the bracketed record number and counts the import, while a
                // false result is silent.
                bool saveflag = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                if (saveflag)
                {
                    recordNos = recordNos + string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                    ImportTaskCount++;
                }
            }
            catch (Exception exception)
            {
                //数据错误
                string importFaildata = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                // The failure path is the same as in the other imports: a message with the UUT ID,
                // a log entry, and no rethrow.
                string strMessage = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(importFaildata, strMessage);
                });
                Cal2Logger.Instance.Exception(exception);
            }
        }
    }
}
