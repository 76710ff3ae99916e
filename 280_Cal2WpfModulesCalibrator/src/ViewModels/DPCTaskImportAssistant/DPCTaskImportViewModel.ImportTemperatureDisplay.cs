/*
 * Turns a scanned temperature-display task into a calibration record and saves it.
 * ImportP_TeamperatureDisplay first fills in the record's UUT information. Then, for each phase
 * the task flags as calibrated, it builds one data object per calibration point from the task's
 * point lists. These objects are shaped one way for the JJG standard type and another way for all
 * other types. The task's state can then drop one phase, and each remaining phase is calculated
 * and copies its result into the record before the save. A successful save appends the record
 * number to a caller-held string and increments ImportTaskCount, while an exception is shown to
 * the user and logged instead of propagating.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.ProcessNew.SetPointData.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.CalibratorBase;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 实现za

        /// <summary>
        /// recordNos is passed by ref so repeated calls over several tasks build up one string of
        /// record numbers, and isTC is only forwarded to SetPro_TeamperatureDisplayUUTInfo. No
        /// exception leaves this method, so callers learn of a failed import only through the
        /// message box and an unchanged ImportTaskCount.
        /// </summary>
        public void ImportP_TeamperatureDisplay(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos,bool isTC)
        {
            try
            {
                // Everything below, including the final save, works on the record this call
                // returns. Because calibrationRecord is not a ref parameter, the caller's variable
                // still refers to the object it passed in.
                calibrationRecord = this.SetPro_TeamperatureDisplayUUTInfo(calibrationRecord, scanedTask, isTC);
                // hasLeftNotNaNPoints holds IsCalibratedAsFound and gates the block that fills
                // AsFoundData, while hasFoundNotNaNPoints holds IsCalibratedAsLeft and gates the
                // block that fills AsLeftData.
                bool hasLeftNotNaNPoints = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                bool hasFoundNotNaNPoints = scanedTask.TaskCalInfo.IsCalibratedAsLeft;
                if (hasLeftNotNaNPoints)
                {
                    // With true this count bounds the as-found loops, which index TaskCalPointList
                    // and the four CalDataAsFound lists from 0 to bCount-1. Each of those lists
                    // must hold at least bCount entries, or the indexing throws and the catch
                    // block reports the import as failed.
                    int bCount = this.GetBNoNaNCount(scanedTask, true);

                    ObservableCollection<ProMultichannel_SetPointData_Base> pro_SetPointDatas = new ObservableCollection<ProMultichannel_SetPointData_Base>();
                    ObservableCollection<Pro_SetPointData_Base> sourceProcessData = new ObservableCollection<Pro_SetPointData_Base>();
                    // For JJG each point gets a set-point object with a channel object nested
                    // under it, feeding both SetPointDatas and SourceProcessData. Other standard
                    // types build only channels, for SourceProcessData.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        for (int i = 0; i < bCount; i++)
                        {
                            Pro_Display_ChannelData pro_Display_ChannelData = new Pro_Display_ChannelData(calibrationRecord.AsFoundData, new CalibrationPointInfo());
                            Pro_Display_SetPointData pro_Display_SetPointData = new Pro_Display_SetPointData(calibrationRecord.AsFoundData, new CalibrationPointInfo());
                            double point;
                            // The set point and the reference value are both the task's
                            // calibration point, so a point of 100 gives SetPoint = UUTRefValue =
                            // 100, and sequence numbers start at 1.
                            pro_Display_ChannelData.SetPoint = pro_Display_SetPointData.SetPoint = point = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            int sequence;
                            pro_Display_ChannelData.SequenceNumber = pro_Display_SetPointData.SequenceNumber = sequence = i + 1;
                            double uutRefValue;
                            pro_Display_ChannelData.UUTRefValue = pro_Display_SetPointData.UUTRefValue = uutRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            // The reference value is converted through the UUT info's
                            // TemperatureToEMF. The as cast yields null if UUTInfo is another
                            // type, and the call then throws a NullReferenceException that the
                            // catch block handles.
                            pro_Display_ChannelData.UUTRefMEFValue = pro_Display_SetPointData.UUTRefMEFValue = point = (calibrationRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo).TemperatureToEMF(pro_Display_SetPointData.UUTRefValue);

                            // The cycle record is created over the set-point object's TestData but
                            // stored in the channel's SetPointDataList. Its ascending and
                            // descending readings come from the Up and Down input/output lists at
                            // the same index i.
                            Pro_Display_SingleCyclePointData singleCyclePointData = new Pro_Display_SingleCyclePointData(pro_Display_SetPointData.TestData);
                            singleCyclePointData.SequenceNumber = (i+1);
                            singleCyclePointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            singleCyclePointData.AscRefValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                            singleCyclePointData.AscUUTValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                            singleCyclePointData.DescRefValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                            singleCyclePointData.DescUUTValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                            pro_Display_ChannelData.SetPointDataList.Add(singleCyclePointData);
                            // The same channel instance goes into SourceProcessData and into the
                            // set point's ChannelDataList, so both collections share it.
                            sourceProcessData.Add(pro_Display_ChannelData);

                            pro_Display_SetPointData.ChannelDataList.Add(pro_Display_ChannelData);
                            pro_SetPointDatas.Add(pro_Display_SetPointData);
                        }
                        (calibrationRecord.AsFoundData as Pro_JJF1664_2017_TestData).SetPointDatas = pro_SetPointDatas;
                        (calibrationRecord.AsFoundData as Pro_JJF1664_2017_TestData).SourceProcessData = sourceProcessData;
                    }
                    else
                    {
                        // This path does no TemperatureToEMF conversion and does not assign
                        // SetPointDatas, so only SourceProcessData on AsFoundData is replaced.
                        for (int i = 0; i < bCount; i++)
                        {
                            Pro_Display_ChannelData pro_Display_ChannelData = new Pro_Display_ChannelData(calibrationRecord.AsFoundData, new CalibrationPointInfo());
                            pro_Display_ChannelData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            pro_Display_ChannelData.SequenceNumber = i + 1;
                            pro_Display_ChannelData.UUTRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i];

                            // Here the cycle record is tied to the channel's own TestData, since
                            // this branch creates no set-point object.
                            Pro_Display_SingleCyclePointData singleCyclePointData = new Pro_Display_SingleCyclePointData(pro_Display_ChannelData.TestData);
                            singleCyclePointData.SequenceNumber = (i+1);
                            singleCyclePointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            singleCyclePointData.AscRefValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                            singleCyclePointData.AscUUTValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                            singleCyclePointData.DescRefValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                            singleCyclePointData.DescUUTValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                            pro_Display_ChannelData.SetPointDataList.Add(singleCyclePointData);
                            sourceProcessData.Add(pro_Display_ChannelData);
                        }
                        (calibrationRecord.AsFoundData as Pro_JJF1664_2017_TestData).SourceProcessData = sourceProcessData;
                    }
                }
                // This block mirrors the as-found block, but it attaches every object to
                // AsLeftData and reads the CalDataAsLeft lists.
                if (hasFoundNotNaNPoints)
                {
                    ObservableCollection<ProMultichannel_SetPointData_Base> pro_SetPointDatas = new ObservableCollection<ProMultichannel_SetPointData_Base>();
                    ObservableCollection<Pro_SetPointData_Base> sourceProcessData = new ObservableCollection<Pro_SetPointData_Base>();
                    // With false the count bounds the as-left loops, and the same rule applies:
                    // each CalDataAsLeft list and TaskCalPointList must hold at least bCount
                    // entries.
                    int bCount = this.GetBNoNaNCount(scanedTask, false);
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        for (int i = 0; i < bCount; i++)
                        {
                            Pro_Display_ChannelData pro_Display_ChannelData = new Pro_Display_ChannelData(calibrationRecord.AsLeftData, new CalibrationPointInfo());
                            Pro_Display_SetPointData pro_Display_SetPointData = new Pro_Display_SetPointData(calibrationRecord.AsLeftData, new CalibrationPointInfo());
                            double point;
                            pro_Display_ChannelData.SetPoint = pro_Display_SetPointData.SetPoint = point = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            int sequence;
                            pro_Display_ChannelData.SequenceNumber = pro_Display_SetPointData.SequenceNumber = sequence = i + 1;

                            double uutRefValue;
                            pro_Display_ChannelData.UUTRefValue = pro_Display_SetPointData.UUTRefValue = uutRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            // As in the as-found branch, a UUTInfo that is not
                            // Pro_TemperatureDisplayGaugeInfo makes this call throw into the catch
                            // block.
                            pro_Display_ChannelData.UUTRefMEFValue = pro_Display_SetPointData.UUTRefMEFValue = point = (calibrationRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo).TemperatureToEMF(pro_Display_SetPointData.UUTRefValue);

                            Pro_Display_SingleCyclePointData singleCyclePointData = new Pro_Display_SingleCyclePointData(pro_Display_SetPointData.TestData);
                            singleCyclePointData.SequenceNumber = (i+1);
                            singleCyclePointData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[i];
                            singleCyclePointData.AscRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                            singleCyclePointData.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                            singleCyclePointData.DescRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                            singleCyclePointData.DescUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                            pro_Display_ChannelData.SetPointDataList.Add(singleCyclePointData);
                            sourceProcessData.Add(pro_Display_ChannelData);

                            pro_Display_SetPointData.ChannelDataList.Add(pro_Display_ChannelData);
                            pro_SetPointDatas.Add(pro_Display_SetPointData);
                        }
                        (calibrationRecord.AsLeftData as Pro_JJF1664_2017_TestData).SetPointDatas = pro_SetPointDatas;
                        (calibrationRecord.AsLeftData as Pro_JJF1664_2017_TestData).SourceProcessData = sourceProcessData;
                    }
                    else
                    {
                        // The non-JJG as-left path replaces only SourceProcessData on AsLeftData
                        // and leaves SetPointDatas as it was.
                        for (int i = 0; i < bCount; i++)
                        {
                            Pro_Display_ChannelData pro_Display_ChannelData = new Pro_Display_ChannelData(calibrationRecord.AsLeftData, new CalibrationPointInfo());
                            pro_Display_ChannelData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[i];
                            pro_Display_ChannelData.SequenceNumber = i + 1;
                            pro_Display_ChannelData.UUTRefValue = (double)scanedTask.TaskCalInfo.TaskCalPointList[i];

                            Pro_Display_SingleCyclePointData singleCyclePointData = new Pro_Display_SingleCyclePointData(pro_Display_ChannelData.TestData);
                            singleCyclePointData.SequenceNumber = (i+1);
                            singleCyclePointData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[i];
                            singleCyclePointData.AscRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                            singleCyclePointData.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                            singleCyclePointData.DescRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                            singleCyclePointData.DescUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                            pro_Display_ChannelData.SetPointDataList.Add(singleCyclePointData);
                            sourceProcessData.Add(pro_Display_ChannelData);

                        }
                        (calibrationRecord.AsLeftData as Pro_JJF1664_2017_TestData).SourceProcessData = sourceProcessData;
                    }
                }
                // The task state decides which phases survive. AsFound discards the as-left data
                // just built, AsLeft discards the as-found data, and any other state keeps both.
                switch (scanedTask.CalState)
                {
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case ExcuteState.AsLeft:
                        calibrationRecord.AsFoundData = null;
                        break;
                }
                // UUTInfo is attached before Calculate so that the calculation runs against the
                // record's current UUT info.
                if (calibrationRecord.AsFoundData != null)
                {
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();

                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }
                // When both phases survive, this block runs second and overwrites
                // CalibrationResult. The stored result is then AsLeftData.TestResult whatever
                // AsFoundData.TestResult was.
                if (calibrationRecord.AsLeftData != null)
                {

                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }
                // Only a true return updates the outputs. A false return leaves recordNos and
                // ImportTaskCount unchanged and shows no message.
                bool succeed = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                if (succeed)
                {

                    // Each entry is the record number in brackets followed by two spaces, so two
                    // successful imports give "[R1]  [R2]  ".
                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                    ImportTaskCount++;
                }
            }
            catch (Exception ex)
            {
                #region 14.11.24 通知详细信息

                // The message starts with the task's UUTID, followed by a localized failure text,
                // and the title is a localized information caption.
                string message = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");

                // The message box is shown through DispatcherInvoke rather than directly. The
                // exception is then logged and not rethrown, so the caller goes on to the next
                // task.
                this.DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(title, message);
                }));
                Cal2Logger.Instance.Exception(ex);
                #endregion
            }
        }


        #endregion
    }
}
