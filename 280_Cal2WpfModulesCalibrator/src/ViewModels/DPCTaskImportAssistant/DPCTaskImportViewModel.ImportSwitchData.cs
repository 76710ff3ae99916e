/*
 * Turns one scanned switch-type task into a pressure-switch calibration record and stores it. The
 * single import method builds one set point and a one-point profile from the task. It then creates
 * as-found and as-left test data of the kind the record's standard type calls for and fills them
 * from the task's up and down readings. Depending on calibration mode and the task's execution
 * state, it drops one of the data sets, calculates the rest and saves the record. On success it
 * appends the record number to the caller's running list and raises the import count; on any
 * failure it shows a message and logs the exception instead.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.Modules.CalibratorBase.ViewModels;
using System;
using System.Text;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;
using Selbera.Comm.Data;
using Selbera.Comm.Data.DPC;
using System.Windows;
using System.ComponentModel.Composition;
using Cal2.Metro;
using Cal2.DomainModel.Common;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Helpers;
using Cal2.Util;
using System.Windows.Threading;
using Selbera.Comm.Devices.Common;
using Cal2.Device.Interfaces;
using Cal2.Device.Base;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    using SwitchTripType = Selbera.Comm.Data.DPC.SwitchTripType;
     public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {

        //开关类任务
         public void ImportP_SwitchData(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
         {

             // Any exception in the block below is caught, and that includes index errors on empty
             // task lists or a save failure. In that case recordNos and ImportTaskCount stay
             // unchanged, so a failed task never shows up among the imported record numbers.
             try
             {
                 // Everything after this line works on the record returned here. Because the
                 // parameter is not passed by ref, the caller's own variable keeps the reference
                 // it passed in.
                 calibrationRecord = CommonP_SwitchRecord(calibrationRecord, scanedTask);

                 var point = new SwitchCalibrationPointInfo();
                 //---------------------------------------以下为测试数据------------------------------
                 //测试点
                 point.Unit = scanedTask.TaskCalInfo.UUTInputUnit;
                 // Only the first calibration point of the task is used, so TaskCalPointList must
                 // hold at least one entry or the import fails into the catch block.
                 point.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[0];
                 point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                 // A High trip type maps to a High control type; every other trip type value maps
                 // to Low.
                 point.Type = scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchTripType == SwitchTripType.High ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;

                 // Deadband limits are copied only for ISO17025 records; for other standard types
                 // they keep their defaults.
                 if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                 {
                     point.DeadBandMin = (double)scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchDeadbandMin;
                     point.DeadBandMax = (double)scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchDeadbandMax;
                 }

                 //校准方案
                 var profile = new PressureSwitchCalibrationProfile();
                 // If UUTInfo is not a PressureSwitchInfo, the cast yields null and reading Range
                 // throws, which aborts this import through the catch block.
                 profile.Range = (calibrationRecord.UUTInfo as PressureSwitchInfo).Range;//设置一个默认的量程
                 // The profile always has one positive set point, no negative set points and one
                 // cycle, matching the single point added to it.
                 profile.SetPointNumber = 1;
                 profile.NegativeSetPointNumber = 0;
                 profile.Cycles = 1;
                 profile.Points.Add(point);

                 //初始化校准数据,不同的质量体系,测试数据的类型不一样
                 if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                 {
                     // Both data sets are built with the same profile and the global
                     // pressure-switch accuracy. The JJG standard type gets
                     // PressureSwitch_TestData, and every other standard type falls to the
                     // ISO17025 classes in the else branch.
                     calibrationRecord.AsFoundData = new PressureSwitch_TestData((calibrationRecord.UUTInfo as PressureSwitchInfo), profile, GlobalParam.Instance.PressureSwitch.Accuracy);
                     calibrationRecord.AsLeftData = new PressureSwitch_TestData((calibrationRecord.UUTInfo as PressureSwitchInfo), profile, GlobalParam.Instance.PressureSwitch.Accuracy);//UUT实际的精度
                 }
                 else
                 {
                     calibrationRecord.AsFoundData = new ISO17025_PressureSwitch_TestData((calibrationRecord.UUTInfo as PressureSwitchInfo), profile, GlobalParam.Instance.PressureSwitch.Accuracy);
                     calibrationRecord.AsLeftData = new ISO17025_PressureSwitch_TestData((calibrationRecord.UUTInfo as PressureSwitchInfo), profile, GlobalParam.Instance.PressureSwitch.Accuracy);//UUT实际的精度
                 }

                 // This block fills AsFoundData. It takes as-found readings whenever calibration
                 // mode is on, the record is ISO17025, or the task is as-found only. If none of
                 // these is true, the else-if branch below takes over.
                 if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025 
                     || scanedTask.CalState == ExcuteState.AsFound)
                 {
                     if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                     {
                         var setpoint = new PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                         setpoint.CycleIndex = 1;
                         setpoint.SequenceNumber = 1;
                         // The converted value is overwritten on the next line, so SetPoint ends
                         // up as the rounded profile point set in the lines above.
                         double cpoint = floatToDouble(scanedTask.TaskCalInfo.TaskCalPointList[0]);
                         setpoint.SetPoint = cpoint;
                         setpoint.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                         setpoint.CalibrationPoint = point;

                         // For a High trip the rising (up) reading is the high switching value and
                         // the falling (down) reading is the low one. For a Low trip the pairing
                         // is swapped.
                         if (scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchTripType == SwitchTripType.High)
                         {
                             point.Type = PressureSwitchSetPointControlType.High;
                             setpoint.HighSwitchingValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[0];
                             setpoint.LowSwitchingValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[0];
                         }
                         else
                         {
                             point.Type = PressureSwitchSetPointControlType.Low;
                             setpoint.LowSwitchingValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[0];
                             setpoint.HighSwitchingValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[0];
                         }

                         (calibrationRecord.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(setpoint);

                     }
                     else 
                     { 
                         // ISO17025 data does not depend on trip direction. The up reading is
                         // always the set value and the down reading the reset value.
                         var setpoint = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                         setpoint.CycleIndex = 1;
                         setpoint.SequenceNumber = 1;
                         double cpoint = floatToDouble(scanedTask.TaskCalInfo.TaskCalPointList[0]);
                         setpoint.SetPoint = cpoint;
                         setpoint.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                         setpoint.CalibrationPoint = point;
                         setpoint.SetValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[0];
                         setpoint.ResetValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[0];
                         (calibrationRecord.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(setpoint);
                     }
                 }
                 else if (scanedTask.CalState == ExcuteState.AsLeft || scanedTask.CalState == ExcuteState.AsFoundAndAsLeft)
                 {
                     // This branch runs only outside calibration mode for a JJG record in the
                     // AsLeft or AsFoundAndAsLeft state. Here the as-left readings are stored in
                     // AsFoundData, which is the set kept by the switch further below. For
                     // example, an AsFoundAndAsLeft task in this mode ends with its as-left
                     // readings in AsFoundData, its as-found readings unused, and AsLeftData set
                     // to null.
                     if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                     {
                         var setpoint = new PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                         setpoint.CycleIndex = 1;
                         setpoint.SequenceNumber = 1;
                         double cpoint = floatToDouble(scanedTask.TaskCalInfo.TaskCalPointList[0]);
                         setpoint.SetPoint = cpoint;
                         setpoint.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                         setpoint.CalibrationPoint = point;

                         if (scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchTripType == SwitchTripType.High)
                         {
                             point.Type = PressureSwitchSetPointControlType.High;
                             setpoint.HighSwitchingValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[0];
                             setpoint.LowSwitchingValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[0];
                         }
                         else
                         {
                             point.Type = PressureSwitchSetPointControlType.Low;
                             setpoint.LowSwitchingValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[0];
                             setpoint.HighSwitchingValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[0];
                         }

                         (calibrationRecord.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(setpoint);

                     }
                     else
                     { 
                         // Same as the JJG branch above, but it uses the set/reset value pair
                         // instead of high/low switching values.
                         var setpoint = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                         setpoint.CycleIndex = 1;
                         setpoint.SequenceNumber = 1;
                         double cpoint = floatToDouble(scanedTask.TaskCalInfo.TaskCalPointList[0]);
                         setpoint.SetPoint = cpoint;
                         setpoint.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                         setpoint.CalibrationPoint = point;
                         setpoint.SetValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[0];
                         setpoint.ResetValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[0];
                         (calibrationRecord.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(setpoint);
                     }
                 
                 }


                 // This block fills a separate AsLeftData set. That happens only in calibration
                 // mode or for ISO17025 records, and only when the task carries as-left results.
                 if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                 {
                     if (scanedTask.CalState == ExcuteState.AsLeft || scanedTask.CalState == ExcuteState.AsFoundAndAsLeft)
                     {
                         if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                         {
                             var setpoint = new PressureSwitchSetPointData(calibrationRecord.AsLeftData, point);
                             setpoint.CycleIndex = 1;
                             setpoint.SequenceNumber = 1;
                             double cpoint = floatToDouble(scanedTask.TaskCalInfo.TaskCalPointList[0]);
                             setpoint.SetPoint = cpoint;
                             setpoint.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                             setpoint.CalibrationPoint = point;

                             // The High/Low pairing of up and down readings follows the same rule
                             // as in the as-found block.
                             if (scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchTripType == SwitchTripType.High)
                             {
                                 point.Type = PressureSwitchSetPointControlType.High;
                                 setpoint.HighSwitchingValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[0];
                                 setpoint.LowSwitchingValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[0];
                             }
                             else
                             {
                                 point.Type = PressureSwitchSetPointControlType.Low;
                                 setpoint.LowSwitchingValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[0];
                                 setpoint.HighSwitchingValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[0];
                             }

                             (calibrationRecord.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add(setpoint);

                         }
                         else
                         { 
                             // The as-left set and reset values come from the task's up and down
                             // as-left lists.
                             var setpoint = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsLeftData, point);
                             setpoint.CycleIndex = 1;
                             setpoint.SequenceNumber = 1;
                             double cpoint = floatToDouble(scanedTask.TaskCalInfo.TaskCalPointList[0]);
                             setpoint.SetPoint = cpoint;
                             setpoint.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                             setpoint.CalibrationPoint = point;
                             setpoint.SetValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[0];
                             setpoint.ResetValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[0];
                             (calibrationRecord.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(setpoint);
                         }
                     }
                 }

                 //数据初始化完成，计算测试结果
                 switch (scanedTask.CalState)
                 {
                     // An as-found-only task never keeps an as-left data set.
                     case ExcuteState.AsFound:
                         calibrationRecord.AsLeftData = null;
                         break;
                     // Outside calibration mode, a JJG record keeps AsFoundData, which the earlier
                     // else-if branch filled with the as-left readings. In every other case the
                     // as-found set is dropped, leaving only the separately filled AsLeftData.
                     case ExcuteState.AsLeft:
                         if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                         {
                             calibrationRecord.AsLeftData = null;
                         }
                         else
                             calibrationRecord.AsFoundData = null;
                         break;
                     // Both sets survive only in calibration mode or for ISO17025 records; a JJG
                     // record outside calibration mode keeps just AsFoundData.
                     case ExcuteState.AsFoundAndAsLeft:
                         if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                         {
                             calibrationRecord.AsLeftData = null;
                         }
                         break;
                 }
                 // The calculation needs the record's UUTInfo assigned to the data set first, so
                 // the assignment must come before Calculate.
                 if (calibrationRecord.AsFoundData != null)
                 {
                     calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                     calibrationRecord.AsFoundData.Calculate();
                     // When both sets remain, this as-found result is overwritten by the as-left
                     // result below, so the record's final result is the as-left one.
                     calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                 }
                 if (calibrationRecord.AsLeftData != null)
                 {
                     calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                     calibrationRecord.AsLeftData.Calculate();
                     calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                 }
                 //数据入库
                 CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                 // Each successful import appends its number in brackets followed by two spaces.
                 // For example, records A1 and B2 give "[A1]  [B2]  ".
                 recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                 // The counter goes up only after the save has returned, so it counts stored
                 // records and not attempted tasks.
                 ImportTaskCount++;

             }
             catch (Exception ex)
             {
                 string dispInfo = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                 // The message names the task's UUT ID so the user can see which task failed to
                 // import.
                 string dispMessage = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));

                 // The strings are built before the call, and only the message box display is
                 // handed to DispatcherInvoke.
                 DispatcherInvoke((Action)(() =>
                 {
                     ACalMessageBox.ShowInfo(dispInfo, dispMessage);
                 }));

                 // The exception is logged after the message box call has been handed over and is
                 // then swallowed, so the caller keeps running with the next task.
                 Cal2Logger.Instance.Exception(ex);
             }
         }



    }
}
