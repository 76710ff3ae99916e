/*
 * Converts a scanned circuit-detector task into a calibration record and saves it to the data
 * center. The UUT info is set first, because the point-building steps read it. Then each enabled
 * phase (as found, as left) turns every counted calibration point into channel data that holds one
 * single-cycle entry with the ascending and descending readings. Under the JJG standard each point
 * is also wrapped in multichannel set-point data and given an EMF reference value. The task's
 * state then drops one phase, the remaining data is calculated, and the record is saved. Any
 * exception ends in a user message and a log entry instead of propagating.
 */
using Cal2.DomainModel;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Devices.DPC2;
using Selbera.Domain;
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Imports one task. Reassigning calibrationRecord inside affects only this method's local
        /// variable, while recordNos is passed by ref so appended record numbers reach the caller;
        /// isTC is only forwarded to the UUT info setup.
        /// </summary>
        public void ImportP_CircuitDetector(Task22X scanedTask, DomainModel.Calibration.CalibrationRecord calibrationRecord, ref string recordNos, bool isTC)
        {
            try
            {
                // Must run before the point loops: the JJG branches cast UUTInfo to
                // Pro_CircuitDetectorInfo to call TemperatureToEMF, so a record whose UUTInfo is
                // another type fails there and lands in the catch block.
                calibrationRecord = SetPro_CircuitDetectorUUTInfo(calibrationRecord, scanedTask, isTC);
                bool isCalibratedAsFound = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                bool IsCalibratedAsLeft = scanedTask.TaskCalInfo.IsCalibratedAsLeft;

                if (isCalibratedAsFound)
                {
                    // The count bounds every index into the point and reading lists below; a list
                    // shorter than this count throws and the whole import falls to the catch. True
                    // selects the as-found count, and the as-left pass passes false.
                    int iTask_B_No_NaNCount = GetBNoNaNCount(scanedTask,true);
                    // The test data takes its profile from the record's test configuration before
                    // any points are added.
                    calibrationRecord.AsFoundData.Profile = calibrationRecord.TestConfiguration.Profile;
                    var multipleChannelDataList = new ObservableCollection<ProMultichannel_SetPointData_Base>();
                    var dataList = new ObservableCollection<Pro_SetPointData_Base>();
                    // JJG needs both a channel list and a multichannel set-point list, and each
                    // point needs an EMF reference; the other standards fill only the source
                    // process list.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        for (var i = 0; i < iTask_B_No_NaNCount; i++)
                        {
                            // Channel data and its multichannel wrapper are built separately
                            // against the same as-found test data, and the channel is attached to
                            // the wrapper explicitly further down.
                            var data = new Pro_CircuitDetector_ChannelData(calibrationRecord.AsFoundData, new CalibrationPointInfo());
                            var multipleChannelData = new Pro_CircuitDetector_SetPoitnData(calibrationRecord.AsFoundData, new CalibrationPointInfo());
                            // Chained assignments keep wrapper and channel identical; with points
                            // [100, 200], i = 0 gives SetPoint 100, SequenceNumber 1, UUTRefValue
                            // 100 and the EMF of 100 on both.
                            multipleChannelData.SetPoint = data.SetPoint= scanedTask.TaskCalInfo.TaskCalPointList[i];
                            multipleChannelData.SequenceNumber = data.SequenceNumber = i + 1;
                            multipleChannelData.UUTRefValue = data.UUTRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            multipleChannelData.UUTRefMEFValue = data.UUTRefMEFValue = (calibrationRecord.UUTInfo as Pro_CircuitDetectorInfo).TemperatureToEMF(data.UUTRefValue);

                            // One single-cycle entry per point carries the raw readings; the
                            // numbering is 1-based to match the channel.
                            var singleCycelData = new Pro_CircuitDetector_SingleCyclePointData(multipleChannelData.TestData);
                            singleCycelData.SequenceNumber = i + 1;
                            singleCycelData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            // Ascending values come from the up-process lists and descending ones
                            // from the down-process lists, with input lists as reference values
                            // and output lists as UUT values.
                            singleCycelData.AscRefValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                            singleCycelData.AscUUTValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                            singleCycelData.DescRefValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                            singleCycelData.DescUUTValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                            // The same channel object goes into three places: its own cycle list,
                            // the flat source list and the wrapper's channel list.
                            data.SetPointDataList.Add(singleCycelData);
                            dataList.Add(data);
                            multipleChannelData.ChannelDataList.Add(data);
                            multipleChannelDataList.Add(multipleChannelData);


                        }
                        (calibrationRecord.AsFoundData as Pro_JJF1171_2007_TestData).SetPointDatas = multipleChannelDataList;
                        (calibrationRecord.AsFoundData as Pro_JJF1171_2007_TestData).SourceProcessData = dataList;

                    }
                    else
                    {
                        // Non-JJG points get no EMF value and no multichannel list is stored.
                        for (var i = 0; i < iTask_B_No_NaNCount; i++)
                        {
                            var multipleChannelData = new Pro_CircuitDetector_SetPoitnData(calibrationRecord.AsFoundData, new CalibrationPointInfo());


                            // Relies on the set-point constructor having already created a channel
                            // at index 0; an empty list throws, and a channel of another type
                            // makes the cast yield null.
                            var data = (multipleChannelData.ChannelDataList[0]) as Pro_CircuitDetector_ChannelData;
                            data.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            data.SequenceNumber = i + 1;
                            data.UUTRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            var singleCycelData = new Pro_CircuitDetector_SingleCyclePointData(data.TestData);
                            singleCycelData.SequenceNumber = i + 1;
                            singleCycelData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            singleCycelData.AscRefValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                            singleCycelData.AscUUTValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                            singleCycelData.DescRefValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                            singleCycelData.DescUUTValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                            data.SetPointDataList.Add(singleCycelData);
                            dataList.Add(data);

                        }
                        (calibrationRecord.AsFoundData as Pro_JJF1171_2007_TestData).SourceProcessData = dataList;

                    }
                }

                // Mirrors the as-found pass but reads CalDataAsLeft and writes into AsLeftData.
                if (IsCalibratedAsLeft)
                {
                    var multipleChannelDataList = new ObservableCollection<ProMultichannel_SetPointData_Base>();
                    var dataList = new ObservableCollection<Pro_SetPointData_Base>();
                    calibrationRecord.AsLeftData.Profile = calibrationRecord.TestConfiguration.Profile;
                    // False picks the as-left point count, which may differ from the as-found
                    // count.
                    int iTask_B_No_NaNCount = GetBNoNaNCount(scanedTask, false);
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        for (var i = 0; i < iTask_B_No_NaNCount; i++)
                        {
                            // Same construction order as the as-found JJG branch, except the
                            // single-cycle entry is built from the channel's own test data.
                            var multipleChannelData = new Pro_CircuitDetector_SetPoitnData(calibrationRecord.AsLeftData, new CalibrationPointInfo());
                            var data = new Pro_CircuitDetector_ChannelData(calibrationRecord.AsLeftData, new CalibrationPointInfo());
                            multipleChannelData.SetPoint = data.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            multipleChannelData.SequenceNumber = data.SequenceNumber = i + 1;
                            multipleChannelData.UUTRefValue = data.UUTRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            multipleChannelData.UUTRefMEFValue = data.UUTRefMEFValue = (calibrationRecord.UUTInfo as Pro_CircuitDetectorInfo).TemperatureToEMF(data.UUTRefValue);
                            var singleCycelData = new Pro_CircuitDetector_SingleCyclePointData(data.TestData);
                            singleCycelData.SequenceNumber = i + 1;
                            singleCycelData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            singleCycelData.AscRefValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                            singleCycelData.AscUUTValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                            singleCycelData.DescRefValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                            singleCycelData.DescUUTValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                            data.SetPointDataList.Add(singleCycelData);
                            dataList.Add(data);
                            multipleChannelData.ChannelDataList.Add(data);
                            multipleChannelDataList.Add(multipleChannelData);
                        }
                        (calibrationRecord.AsLeftData as Pro_JJF1171_2007_TestData).SetPointDatas = multipleChannelDataList;
                        (calibrationRecord.AsLeftData as Pro_JJF1171_2007_TestData).SourceProcessData = dataList;
                    }
                    else//JJG之外的标准
                    {
                       
                        // As in the as-found branch, the channel comes from the set-point
                        // constructor rather than being built here.
                        for (var i = 0; i < iTask_B_No_NaNCount; i++)
                        {
                            var multipleChannelData = new Pro_CircuitDetector_SetPoitnData(calibrationRecord.AsLeftData, new CalibrationPointInfo());
                            var data = (multipleChannelData.ChannelDataList[0]) as Pro_CircuitDetector_ChannelData;
                            data.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            data.SequenceNumber = i + 1; 
                            data.UUTRefValue = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            var singleCycelData = new Pro_CircuitDetector_SingleCyclePointData(data.TestData);
                            singleCycelData.SequenceNumber = i + 1;
                            singleCycelData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                            singleCycelData.AscRefValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                            singleCycelData.AscUUTValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                            singleCycelData.DescRefValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                            singleCycelData.DescUUTValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                            data.SetPointDataList.Add(singleCycelData);
                            dataList.Add(data);
                            
                        }
                        (calibrationRecord.AsLeftData as Pro_JJF1171_2007_TestData).SourceProcessData = dataList;

                    }
                }
                // The scanned state overrides the phase flags: AsFound discards as-left data and
                // AsLeft discards as-found data even if they were just built; any other state
                // keeps both.
                switch (scanedTask.CalState)
                {
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case ExcuteState.AsLeft:
                        calibrationRecord.AsFoundData = null;
                        break;
                }

                // UUTInfo is assigned before Calculate so the calculation sees the same UUT info
                // as the record.
                if (calibrationRecord.AsFoundData != null)
                {
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }

                // Runs after the as-found block, so when both phases remain the as-left result
                // replaces the as-found one; an as-found fail followed by an as-left pass records
                // a pass.
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }

                // Only a successful save appends the record number, in the form "[number]  ", and
                // increments ImportTaskCount; a false result leaves both unchanged without any
                // message.
                var saveResult = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                if (saveResult)
                {
                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                    ImportTaskCount++;
                }
            }
            catch (Exception e)
            {
                {
                    // The failure message names the task's UUT ID, and it is shown through
                    // DispatcherInvoke so the message box runs on the dispatcher thread. The
                    // exception is logged and not rethrown, so the caller can continue with other
                    // tasks.
                    var TaskMessageTitle = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                    var TaskMessage = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                    base.DispatcherInvoke(() => { ACalMessageBox.ShowInfo(TaskMessageTitle, TaskMessage); });
                }
                Cal2Logger.Instance.Exception(e);
            }
        }
    }


}
