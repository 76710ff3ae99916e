/*
 * Converts one scanned DPC pressure-transmitter task into a calibration record and saves it. The
 * method first fills the record's shared fields through CommonTransmitterRecord. It then builds
 * up-stroke and down-stroke set points from the task's calibration points and readings, and
 * appends them to the as-found and/or as-left test data. Next it drops whichever side the task
 * state, online mode and standard do not keep, recalculates the remaining side or sides, and saves
 * the record through CalibrationDataBAO. On success the record number is appended to the caller's
 * ref string and ImportTaskCount grows; any exception is instead shown to the user in a message
 * box and logged.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;

using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Microsoft.Win32;
using Selbera.Comm.Data.APC;
using Selbera.Comm.Data.DPC;
using Selbera.Comm.Data.TAU;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    /// <summary>
    /// DPC任务导入ViewModel
    /// </summary>
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {

        #region 导入压力任务
        /// <summary>
        /// 导入P_Transmitter数据 
        /// </summary>
        /// <param name="scanedTask">任务</param>
        /// <param name="recordNos">已经成功导入的记录号</param>
        public void ImportP_TransmitterData(Task22X scanedTask, Cal2.DomainModel.Calibration.CalibrationRecord calibrationRecord, ref string recordNos)
        {
            // Every step sits in one try block, so an exception anywhere skips saving and counting
            // this task and goes to the catch. Examples are a reading list shorter than
            // TaskCalPointList, or UUTInfo not being a PressureTransmitterInfo, so that the as
            // cast yields null.
            try
            {
                //初始化公共信息
                calibrationRecord = CommonTransmitterRecord(calibrationRecord, scanedTask);

                // The up and down strokes are collected separately so they can later be appended
                // to the test data in ascending sequence order; each block below starts again with
                // fresh collections.
                ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.PressureTransmitterSetPointData> UpPointList
                    = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.PressureTransmitterSetPointData>();
                ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.PressureTransmitterSetPointData> DownPointList
                    = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.PressureTransmitterSetPointData>();
                // This condition equals IsCalibrationMode or ISO17025 or an AsFound task. Online
                // or ISO records always get as-found readings here, which the switch below
                // discards for a pure AsLeft task. Offline non-ISO records reach this branch only
                // for an AsFound task.
                if (!(!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType != IndustryStandardType.ISO17025) || scanedTask.CalState == ExcuteState.AsFound)
                {
                    UpPointList = new ObservableCollection<PressureTransmitterSetPointData>();
                    DownPointList = new ObservableCollection<PressureTransmitterSetPointData>();
                    for (int i = 0; i < scanedTask.TaskCalInfo.TaskCalPointList.Count; i++)
                    {
                        // Both strokes of one point share this CalibrationPointInfo instance, and
                        // its own SequenceNumber stays i + 1 for both.
                        CalibrationPointInfo analogCalPointInfo = new CalibrationPointInfo();
                        analogCalPointInfo.SequenceNumber = i + 1;
                        analogCalPointInfo.Unit = scanedTask.TaskCalInfo.UUTInputUnit;

                        double pressureCalPoint = floatToDouble(scanedTask.TaskCalInfo.TaskCalPointList[i]);
                        analogCalPointInfo.SetPoint = pressureCalPoint;
                        // The converted set point is replaced by its value rounded to 7 decimals
                        // through RoundDouble45.
                        analogCalPointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(analogCalPointInfo.SetPoint, 7);
                        PressureTransmitterSetPointData setPointAsFoundUp = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, analogCalPointInfo);
                        PressureTransmitterSetPointData setPointAsFoundDown = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, analogCalPointInfo);
                        // Symmetric numbering: with TaskCalPoints = 5, up points get 1 to 5, and
                        // down points run from 10 (i = 0) to 6 (i = 4), giving 2N distinct
                        // numbers.
                        if (scanedTask.TaskCalInfo.TaskPointMode == Selbera.Comm.Data.DPC.TaskCalPointMode.Symmetric)
                        {
                            setPointAsFoundUp.SequenceNumber = i + 1;
                            setPointAsFoundDown.SequenceNumber = 2 * scanedTask.TaskCalInfo.TaskCalPoints - i;
                        }
                        else
                        {
                            // Dissymmetric ISO17025 shifts down numbers by one: with 5 points,
                            // down runs from 9 (i = 0) to 5 (i = 4). The last down point therefore
                            // shares number 5 with the top up point, and it is left out when the
                            // lists are appended below.
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                setPointAsFoundUp.SequenceNumber = i + 1;
                                setPointAsFoundDown.SequenceNumber = 2 * scanedTask.TaskCalInfo.TaskCalPoints - i - 1;
                            }
                            else
                            {
                                // Dissymmetric tasks under other standards use the same numbering
                                // as symmetric ones.
                                setPointAsFoundUp.SequenceNumber = i + 1;
                                setPointAsFoundDown.SequenceNumber = 2 * scanedTask.TaskCalInfo.TaskCalPoints - i;


                            }
                        }
                        // Every point belongs to cycle 1 and takes the task's UUT input decimal
                        // count as its data digits.
                        setPointAsFoundUp.CycleIndex = 1;
                        setPointAsFoundDown.CycleIndex = 1;
                        setPointAsFoundUp.DataDigits = scanedTask.TaskCalInfo.UUTInputDecimals;
                        setPointAsFoundDown.DataDigits = scanedTask.TaskCalInfo.UUTInputDecimals;
                        setPointAsFoundUp.CalibrationPoint = analogCalPointInfo;
                        setPointAsFoundDown.CalibrationPoint = analogCalPointInfo;
                        // Readings are indexed by the same i as the calibration points, so all
                        // four as-found lists need at least TaskCalPointList.Count entries.
                        setPointAsFoundUp.RefValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                        setPointAsFoundDown.RefValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                        setPointAsFoundUp.UUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                        setPointAsFoundDown.UUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                        // Only electric-signal transmitters get a reference EMF. Each stroke's
                        // reference pressure is converted by PressureToEMF and also kept as a
                        // string rounded to the test data's ReferenceDecimalDigits.
                        if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == Cal2.DomainModel.SignalType.ElectricSignal)
                        {
                            setPointAsFoundUp.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointAsFoundUp.RefValue);
                            setPointAsFoundUp.RefEMFString = DecimalDigitsRound.Round(setPointAsFoundUp.RefEMF, setPointAsFoundUp.TestData.ReferenceDecimalDigits);
                            setPointAsFoundDown.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointAsFoundDown.RefValue);
                            setPointAsFoundDown.RefEMFString = DecimalDigitsRound.Round(setPointAsFoundDown.RefEMF, setPointAsFoundDown.TestData.ReferenceDecimalDigits);
                        }
                        UpPointList.Add(setPointAsFoundUp);
                        DownPointList.Add(setPointAsFoundDown);

                    }
                    // Up points go in first, in ascending order.
                    for (int y = 0; y < UpPointList.Count; y++)
                    {
                        (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(UpPointList[y]);
                    }
                    // Dissymmetric ISO17025 uses RoundTrip division and starts from the
                    // second-to-last down element, so the shared top point is stored once. With 5
                    // points the stored numbers are 1 to 5, then 6 to 9.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && scanedTask.TaskCalInfo.TaskPointMode == Selbera.Comm.Data.DPC.TaskCalPointMode.Dissymmetric)
                    {
                        // 解决双向校准下合格判定时不计算数据中数据量程最大点出现两次的情况。
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.RoundTrip;
                        for (int n = DownPointList.Count - 2; n > -1; n--)   //去除down point 中与 up point 重复的一个
                        {
                            (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(DownPointList[n]);
                        }
                    }
                    else
                    {
                        // 解决双向校准下合格判定时不计算数据中数据量程最大点出现两次的情况。
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                        // All down points are appended in reverse so their numbers keep ascending:
                        // with 5 points, 6 (i = 4) through 10 (i = 0).
                        for (int n = DownPointList.Count - 1; n > -1; n--)
                        {
                            (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(DownPointList[n]);
                        }
                    }
                }
                else if (scanedTask.CalState == ExcuteState.AsLeft || scanedTask.CalState == ExcuteState.AsFoundAndAsLeft)
                {
                    // Reached only offline under a non-ISO standard for an AsLeft or
                    // AsFoundAndAsLeft task. The as-left readings are then stored in AsFoundData,
                    // always numbered symmetrically (1 to N up, 2N down to N + 1) with Symmetric
                    // division, whatever TaskPointMode says.
                    UpPointList = new ObservableCollection<PressureTransmitterSetPointData>();
                    DownPointList = new ObservableCollection<PressureTransmitterSetPointData>();
                    for (int i = 0; i < scanedTask.TaskCalInfo.TaskCalPointList.Count; i++)
                    {
                        CalibrationPointInfo analogCalPointInfo = new CalibrationPointInfo();
                        analogCalPointInfo.SequenceNumber = i + 1;
                        analogCalPointInfo.Unit = scanedTask.TaskCalInfo.UUTInputUnit;

                        double pressureCalPoint = floatToDouble(scanedTask.TaskCalInfo.TaskCalPointList[i]);
                        analogCalPointInfo.SetPoint = pressureCalPoint;
                        analogCalPointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(analogCalPointInfo.SetPoint, 7);

                        PressureTransmitterSetPointData setPointAsFoundUp = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, analogCalPointInfo);
                        PressureTransmitterSetPointData setPointAsFoundDown = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, analogCalPointInfo);
                        setPointAsFoundUp.SequenceNumber = i + 1;
                        setPointAsFoundDown.SequenceNumber = 2 * scanedTask.TaskCalInfo.TaskCalPoints - i;

                        setPointAsFoundUp.CycleIndex = 1;
                        setPointAsFoundDown.CycleIndex = 1;
                        setPointAsFoundUp.DataDigits = scanedTask.TaskCalInfo.UUTInputDecimals;
                        setPointAsFoundDown.DataDigits = scanedTask.TaskCalInfo.UUTInputDecimals;
                        setPointAsFoundUp.CalibrationPoint = analogCalPointInfo;
                        setPointAsFoundDown.CalibrationPoint = analogCalPointInfo;
                        // Readings come from CalDataAsLeft even though these set points are bound
                        // to AsFoundData.
                        setPointAsFoundUp.RefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                        setPointAsFoundDown.RefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                        setPointAsFoundUp.UUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                        setPointAsFoundDown.UUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                        if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == Cal2.DomainModel.SignalType.ElectricSignal)
                        {
                            setPointAsFoundUp.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointAsFoundUp.RefValue);
                            setPointAsFoundUp.RefEMFString = DecimalDigitsRound.Round(setPointAsFoundUp.RefEMF, setPointAsFoundUp.TestData.ReferenceDecimalDigits);
                            setPointAsFoundDown.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointAsFoundDown.RefValue);
                            setPointAsFoundDown.RefEMFString = DecimalDigitsRound.Round(setPointAsFoundDown.RefEMF, setPointAsFoundDown.TestData.ReferenceDecimalDigits);
                        }
                        UpPointList.Add(setPointAsFoundUp);
                        DownPointList.Add(setPointAsFoundDown);


                    }
                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    for (int n = 0; n < UpPointList.Count; n++)
                    {
                        (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(UpPointList[n]);
                    }
                    // Down points are appended in reverse, so the sequence numbers keep ascending
                    // after the up points.
                    for (int m = DownPointList.Count - 1; m > -1; m--)
                    {
                        (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(DownPointList[m]);
                    }
                }

                // Online or ISO17025 records also get an as-left side. It is built like the first
                // block, but its readings come from CalDataAsLeft and it is attached to
                // AsLeftData.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025) //在线模式或ISO标准下复制过去
                {
                    UpPointList = new ObservableCollection<PressureTransmitterSetPointData>();
                    DownPointList = new ObservableCollection<PressureTransmitterSetPointData>();
                    for (int i = 0; i < scanedTask.TaskCalInfo.TaskCalPointList.Count; i++)
                    {
                        CalibrationPointInfo analogCalPointInfo = new CalibrationPointInfo();
                        analogCalPointInfo.SequenceNumber = i + 1;
                        analogCalPointInfo.Unit = scanedTask.TaskCalInfo.UUTInputUnit;
                        double pressureCalPoint = floatToDouble(scanedTask.TaskCalInfo.TaskCalPointList[i]);
                        analogCalPointInfo.SetPoint = pressureCalPoint;
                        analogCalPointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(analogCalPointInfo.SetPoint, 7);
                        // These set points are bound to AsLeftData, although the variables keep
                        // the as-found names.
                        PressureTransmitterSetPointData setPointAsFoundUp = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, analogCalPointInfo);
                        PressureTransmitterSetPointData setPointAsFoundDown = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, analogCalPointInfo);

                        if (scanedTask.TaskCalInfo.TaskPointMode == Selbera.Comm.Data.DPC.TaskCalPointMode.Symmetric)
                        {
                            setPointAsFoundUp.SequenceNumber = i + 1;
                            setPointAsFoundDown.SequenceNumber = 2 * scanedTask.TaskCalInfo.TaskCalPoints - i;
                        }
                        else
                        {
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                setPointAsFoundUp.SequenceNumber = i + 1;
                                setPointAsFoundDown.SequenceNumber = 2 * scanedTask.TaskCalInfo.TaskCalPoints - i - 1;
                            }
                            else
                            {
                                setPointAsFoundUp.SequenceNumber = i + 1;
                                setPointAsFoundDown.SequenceNumber = 2 * scanedTask.TaskCalInfo.TaskCalPoints - i;
                            }
                        }
                        setPointAsFoundUp.CycleIndex = 1;
                        setPointAsFoundDown.CycleIndex = 1;
                        setPointAsFoundUp.DataDigits = scanedTask.TaskCalInfo.UUTInputDecimals;
                        setPointAsFoundDown.DataDigits = scanedTask.TaskCalInfo.UUTInputDecimals;
                        setPointAsFoundUp.CalibrationPoint = analogCalPointInfo;
                        setPointAsFoundDown.CalibrationPoint = analogCalPointInfo;
                        setPointAsFoundUp.RefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                        setPointAsFoundDown.RefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                        setPointAsFoundUp.UUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                        setPointAsFoundDown.UUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];

                        if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == Cal2.DomainModel.SignalType.ElectricSignal)
                        {
                            setPointAsFoundUp.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointAsFoundUp.RefValue);
                            setPointAsFoundUp.RefEMFString = DecimalDigitsRound.Round(setPointAsFoundUp.RefEMF, setPointAsFoundUp.TestData.ReferenceDecimalDigits);
                            setPointAsFoundDown.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointAsFoundDown.RefValue);
                            setPointAsFoundDown.RefEMFString = DecimalDigitsRound.Round(setPointAsFoundDown.RefEMF, setPointAsFoundDown.TestData.ReferenceDecimalDigits);
                        }
                        UpPointList.Add(setPointAsFoundUp);
                        DownPointList.Add(setPointAsFoundDown);

                    }
                    for (int y = 0; y < UpPointList.Count; y++)
                    {
                        (calibrationRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(UpPointList[y]);
                    }
                    // The as-left side makes the same choice between RoundTrip and Symmetric
                    // division, with the same removal of the duplicated top point.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && scanedTask.TaskCalInfo.TaskPointMode == Selbera.Comm.Data.DPC.TaskCalPointMode.Dissymmetric)
                    {
                        // 解决双向校准下合格判定时不计算数据中数据量程最大点出现两次的情况。
                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.RoundTrip;
                        for (int n = DownPointList.Count - 2; n > -1; n--)   //去除down point 中与 up point 重复的一个
                        {
                            (calibrationRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(DownPointList[n]);
                        }
                    }
                    else
                    {
                        // 解决双向校准下合格判定时不计算数据中数据量程最大点出现两次的情况。
                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                        for (int n = DownPointList.Count - 1; n > -1; n--)
                        {
                            (calibrationRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(DownPointList[n]);
                        }
                    }
                }

                // Drops the side that is not kept. AsFound keeps only as-found data. AsLeft keeps
                // AsFoundData (which then holds as-left readings) when offline under JJG, and
                // AsLeftData otherwise. AsFoundAndAsLeft keeps both sides, except offline under
                // JJG, where only AsFoundData remains.
                switch (scanedTask.CalState)
                {
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case ExcuteState.AsLeft:
                        if (GlobalParam.Instance.IsCalibrationMode == false
                            && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)//离线,JJG
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else//在线或ISO
                            calibrationRecord.AsFoundData = null;
                        break;
                    case ExcuteState.AsFoundAndAsLeft:
                        {
                            if (GlobalParam.Instance.IsCalibrationMode == false &&
                                calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)//离线JJG
                            {
                                calibrationRecord.AsLeftData = null;
                            }
                            break;
                        }

                    default:
                        break;
                }

                // Each surviving side is linked to the record's UUTInfo before Calculate, and its
                // TestResult is then copied into the record's CalibrationResult.
                if (calibrationRecord.AsFoundData != null)
                {
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }
                // This runs after the as-found block, so when both sides survive, the record's
                // CalibrationResult ends up as the as-left result.
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }

                // The record is saved only after both sides are calculated, and recordNos and
                // ImportTaskCount change only if the save returns without throwing.
                CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                // Each imported record adds its number in brackets followed by two spaces, so two
                // imports of records 12 and 13 give "[12]  [13]  ".
                recordNos = recordNos + string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                ImportTaskCount++;

            }
            catch (Exception e)
            {
                // The message is built from the task's UUTID and localized strings, shown through
                // DispatcherInvoke, and the exception is then logged. The record is not saved and
                // recordNos is left unchanged.
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string message = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(info, message);
                }));
                Cal2Logger.Instance.Exception(e);
            }
        }
        #endregion
    }
}
