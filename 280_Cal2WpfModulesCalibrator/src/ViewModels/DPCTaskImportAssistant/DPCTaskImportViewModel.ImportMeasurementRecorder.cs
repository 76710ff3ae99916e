/*
 * Turns one scanned calibrator task into a measurement-recorder calibration record and saves it.
 * The UUT info is filled in first. As-found and as-left point data are then copied from the task's
 * point lists into the record's test data. Under the JJG standard each point gets a set-point
 * object wrapping a channel object; other standards get channel objects only. The task's state may
 * then drop one data set, each remaining set is calculated and sets the record's result, and the
 * record is saved. A successful save appends the record number to the caller's string and counts
 * the import, while any exception shows an information message with the UUT id and is logged.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    public partial class DPCTaskImportViewModel
    {
        /// <summary>
        /// Imports one task: recordNos is passed by ref so it can gather record numbers across
        /// calls, and isTC is only handed on to the UUT-info setup.
        /// </summary>
        public void ImportP_MeasurementRecorder(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos, bool isTC = false)
        {
            try
            {
                // The returned record replaces the local reference, so every later step works on
                // the object this call returns; the caller's own reference is not reassigned.
                calibrationRecord = SetPro_MeasurementRecorderUUTInfo(calibrationRecord, scanedTask, isTC);
                //设置UUT校来的数据。
                //判断是否有校前数据
                bool isAsFound = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                // The two flags are read independently, so a task may fill both data sets, one, or
                // neither; CalState further down decides which sets survive.
                bool isAsLeft = scanedTask.TaskCalInfo.IsCalibratedAsLeft;

                if (isAsFound)
                {
                    // Called with true for as-found; the count bounds both loops below, so
                    // TaskCalPointList and all four as-found process lists must hold at least this
                    // many entries or indexing throws into the catch.
                    int bNoNANCount = GetBNoNaNCount(scanedTask, true);
                    // Collects the per-point set-point objects, which are filled only in the JJG
                    // branch.
                    ObservableCollection<ProMultichannel_SetPointData_Base> channelDatas = new ObservableCollection<ProMultichannel_SetPointData_Base>();
                    // Collects the per-point channel objects, which both branches assign to
                    // SourceProcessData.
                    ObservableCollection<Pro_SetPointData_Base> datas = new ObservableCollection<Pro_SetPointData_Base>();

                    // JJG builds a set-point object that wraps a channel object for each point,
                    // while other standards build only the channel objects.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        //给asfound设值
                        for (int i = 0; i < bNoNANCount; i++)
                        {
                            //每行数据创建一个通道数据的集合。
                            Pro_MeasurementRecorder_ChannelData channelData = new Pro_MeasurementRecorder_ChannelData(calibrationRecord.AsFoundData, new CalibrationPointInfo());
                            //记录器测量记录对象。
                            Pro_MeasurementRecorder_SetPointData mestData = new Pro_MeasurementRecorder_SetPointData(calibrationRecord.AsFoundData, new CalibrationPointInfo());
                            // Set point and reference value are both taken from the same task
                            // point; with a count of 3, indexes 0..2 get sequence numbers 1..3.
                            mestData.SetPoint = channelData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            mestData.SequenceNumber = channelData.SequenceNumber = i + 1;
                            mestData.UUTRefValue = channelData.UUTRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            // The EMF reference is derived from the reference value through the
                            // record's UUT info, so that info must be a
                            // Pro_MeasurementRecorderInfo for the call to succeed.
                            mestData.UUTRefMEFValue = channelData.UUTRefMEFValue = ((calibrationRecord.UUTInfo as Pro_MeasurementRecorderInfo)).TemperatureToEMF(channelData.UUTRefValue);
                            // The cycle point is constructed on the set-point object's TestData,
                            // yet it is added to the channel's list further down.
                            Pro_MeasurementRecorder_SingleCyclePointData cyclePointData = new Pro_MeasurementRecorder_SingleCyclePointData(mestData.TestData);
                            cyclePointData.SequenceNumber = i + 1;
                            cyclePointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            // Ascending pairs come from the up lists and descending pairs from the
                            // down lists, all at the same index i, which keeps each input
                            // (reference) and output (UUT) value aligned with its set point.
                            cyclePointData.AscRefValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                            cyclePointData.AscUUTValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                            cyclePointData.DescRefValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                            cyclePointData.DescUUTValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                            // The same channel object ends up in the source collection and in the
                            // set-point's channel list, so a later change to it shows through
                            // both.
                            channelData.SetPointDataList.Add(cyclePointData);
                            datas.Add(channelData);
                            mestData.ChannelDataList.Add(channelData);
                            channelDatas.Add(mestData);
                        }
                        (calibrationRecord.AsFoundData as Pro_JJG74_2005_TestData).SetPointDatas = channelDatas;
                        (calibrationRecord.AsFoundData as Pro_JJG74_2005_TestData).SourceProcessData = datas;
                    }
                    else
                    {
                        //给asfound设值
                        for (int i = 0; i < bNoNANCount; i++)
                        {
                            // Outside JJG the channel is the only per-point object and is bound
                            // directly to AsFoundData.
                            Pro_MeasurementRecorder_ChannelData channelData = new Pro_MeasurementRecorder_ChannelData(calibrationRecord.AsFoundData, new CalibrationPointInfo());
                            channelData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            // Here the channel also carries SetPointNumber, equal to its sequence
                            // number.
                            channelData.SetPointNumber = channelData.SequenceNumber = i + 1;
                            channelData.UUTRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            // With no set-point object, the cycle point is built on the channel's
                            // own TestData.
                            Pro_MeasurementRecorder_SingleCyclePointData cyclePointData = new Pro_MeasurementRecorder_SingleCyclePointData(channelData.TestData);
                            cyclePointData.SequenceNumber = i + 1;
                            cyclePointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            cyclePointData.AscRefValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                            cyclePointData.AscUUTValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                            cyclePointData.DescRefValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                            cyclePointData.DescUUTValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                            channelData.SetPointDataList.Add(cyclePointData);
                            datas.Add(channelData);
                        }
                        (calibrationRecord.AsFoundData as Pro_JJG74_2005_TestData).SourceProcessData = datas;
                    }
                }

                if (isAsLeft)
                {
                    ObservableCollection<ProMultichannel_SetPointData_Base> channelDatas = new ObservableCollection<ProMultichannel_SetPointData_Base>();
                    ObservableCollection<Pro_SetPointData_Base> datas = new ObservableCollection<Pro_SetPointData_Base>();
                    // Called with false for as-left; the count bounds both as-left loops, and
                    // CalDataAsLeft's four lists must be at least that long.
                    int bNoNANCount = GetBNoNaNCount(scanedTask, false);
                    // Mirrors the as-found split, but reads CalDataAsLeft and binds every object
                    // to AsLeftData.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        //给asleft设值
                        for (int i = 0; i < bNoNANCount; i++)
                        {
                            //每行数据创建一个通道数据的集合。
                            Pro_MeasurementRecorder_ChannelData channelData = new Pro_MeasurementRecorder_ChannelData(calibrationRecord.AsLeftData, new CalibrationPointInfo());
                            //记录器测量记录对象。
                            Pro_MeasurementRecorder_SetPointData mestData = new Pro_MeasurementRecorder_SetPointData(calibrationRecord.AsLeftData, new CalibrationPointInfo());
                            mestData.SetPoint = channelData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            mestData.SequenceNumber = channelData.SequenceNumber = i + 1;
                            mestData.UUTRefValue = channelData.UUTRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            // Uses the same temperature-to-EMF conversion as the as-found branch,
                            // on the as-left reference value.
                            mestData.UUTRefMEFValue = channelData.UUTRefMEFValue = ((calibrationRecord.UUTInfo as Pro_MeasurementRecorderInfo)).TemperatureToEMF(channelData.UUTRefValue);
                            Pro_MeasurementRecorder_SingleCyclePointData cyclePointData = new Pro_MeasurementRecorder_SingleCyclePointData(mestData.TestData);
                            cyclePointData.SequenceNumber = i + 1;
                            cyclePointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            cyclePointData.AscRefValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                            cyclePointData.AscUUTValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                            cyclePointData.DescRefValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                            cyclePointData.DescUUTValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                            channelData.SetPointDataList.Add(cyclePointData);
                            datas.Add(channelData);
                            mestData.ChannelDataList.Add(channelData);
                            // Each pass adds one set-point object, so SetPointDatas and
                            // SourceProcessData end with the same count.
                            channelDatas.Add(mestData);
                        }
                        (calibrationRecord.AsLeftData as Pro_JJG74_2005_TestData).SetPointDatas = channelDatas;
                        (calibrationRecord.AsLeftData as Pro_JJG74_2005_TestData).SourceProcessData = datas;
                    }
                    else
                    {
                        //给asleft设值
                        for (int i = 0; i < bNoNANCount; i++)
                        {
                            // As in the as-found branch, non-JJG standards get channel objects
                            // only, here bound to AsLeftData.
                            Pro_MeasurementRecorder_ChannelData channelData = new Pro_MeasurementRecorder_ChannelData(calibrationRecord.AsLeftData, new CalibrationPointInfo());
                            channelData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            channelData.SetPointNumber = channelData.SequenceNumber = i + 1;
                            channelData.UUTRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            Pro_MeasurementRecorder_SingleCyclePointData cyclePointData = new Pro_MeasurementRecorder_SingleCyclePointData(channelData.TestData);
                            cyclePointData.SequenceNumber = i + 1;
                            cyclePointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            cyclePointData.AscRefValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                            cyclePointData.AscUUTValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                            cyclePointData.DescRefValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                            cyclePointData.DescUUTValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                            channelData.SetPointDataList.Add(cyclePointData);
                            datas.Add(channelData);
                        }
                        (calibrationRecord.AsLeftData as Pro_JJG74_2005_TestData).SourceProcessData = datas;
                    }
                }

                // Only the AsFound and AsLeft states discard a set: state AsFound clears
                // AsLeftData even if isAsLeft filled it above, and any other state keeps both
                // sets.
                switch (scanedTask.CalState)
                {
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case ExcuteState.AsLeft:
                        calibrationRecord.AsFoundData = null;
                        break;
                }

                // Each remaining set is given the record's UUT info before its Calculate call.
                if (calibrationRecord.AsFoundData != null)
                {
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    //给检定证书指定标志结果。
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }
                // When both sets remain, this block runs second, so the as-left TestResult
                // overwrites the as-found one as the record's result.
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    //给检定证书指定标志结果。
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }
                //保存数据记录
                bool result = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                // Only a successful save changes recordNos and ImportTaskCount; a false result
                // leaves both unchanged and shows no message.
                if (result)
                {
                    // Each record number is appended in brackets with two trailing spaces, so an
                    // empty string becomes "[R1]  " and then "[R1]  [R2]  ".
                    recordNos = recordNos + string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                    ImportTaskCount++;
                }
            }
            catch (Exception ex)
            {
                // Any exception above ends up here, including a failed cast or an index past a
                // list's end; the record is not saved and recordNos keeps its earlier value.
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string message = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                // Both texts are built before the delegate is queued, so the delegate only has to
                // show them.
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(info,message);
                }));
                // The exception is logged and not rethrown, so the caller returns normally and
                // sees the failure only through the unchanged recordNos and count.
                Cal2Logger.Instance.Exception(ex);
            }
        }

    }
}
