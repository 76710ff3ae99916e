/*
 * Converts a scanned DPC digital-pressure task into a calibration record. It builds ascending (up)
 * and descending (down) set-point rows from the task's point list and readings, and files them
 * into the record's AsFound and/or AsLeft test data. It then drops the data set that the task
 * state and standard rule out, recalculates what remains and saves the record to the data center.
 * Which blocks run depends on three inputs read together: GlobalParam.Instance.IsCalibrationMode,
 * the record's IndustryStandardType and the task's ExcuteState. A successful import appends the
 * record number to recordNos and increments ImportTaskCount, while an exception is shown to the
 * user and logged instead of propagating.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.Text;
using Selbera.Comm.Data.DPC;
using Selbera.Comm.Devices.DPC2;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    /// <summary>
    /// DPC任务文件导入
    /// </summary>
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 导入数字压检测台数据
        /// </summary>
        /// <param name="scanedTask"></param>
        /// <param name="item"></param>
        public void ImportP_DigitalData(Task22X scanedTask,CalibrationRecord calibrationRecord,ref string recordNos)
        {
            // Everything runs inside one try, so a failure partway leaves the record partly filled
            // and unsaved, skips the recordNos and ImportTaskCount updates, and only shows a
            // message and logs.
            try
            {
                // Reassigning the non-ref parameter affects only this method; the rest of the
                // import works on whatever record CommonDigitalRecord returns.
                calibrationRecord = CommonDigitalRecord(calibrationRecord, scanedTask);

                // Scratch lists of up and down rows; despite the names they are reused for the
                // as-left pass further down.
                ObservableCollection<DigitalPressureGaugeSetPointData> asfoundTestDatas_up = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                ObservableCollection<DigitalPressureGaugeSetPointData> asfoundTestDatas_down = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                // The as-found pass runs in calibration mode, for ISO17025 records, or when the
                // task state is AsFound, and reads its readings from CalDataAsFound.
                if ((GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025) 
                    || scanedTask.CalState == ExcuteState.AsFound)
                {

                    asfoundTestDatas_up = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                    asfoundTestDatas_down = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                    // One up row and one down row are built per entry of TaskCalPointList; the
                    // four reading lists are indexed with the same i, so any reading list shorter
                    // than the point list throws and lands in the catch.
                    for (int i = 0; i < scanedTask.TaskCalInfo.TaskCalPointList.Count; i++ )
                    {
                        CalibrationPointInfo sourcePressureSetPoint = new CalibrationPointInfo();

                        sourcePressureSetPoint.SequenceNumber = i + 1;
                        sourcePressureSetPoint.Unit = scanedTask.TaskCalInfo.UUTInputUnit;

                        // floatToDouble converts the task's stored set point, and the next lines
                        // round it with 7 as the digit count, so SetPoint ends up holding the
                        // rounded value.
                        double setPoint = floatToDouble(scanedTask.TaskCalInfo.TaskCalPointList[i]);

                        sourcePressureSetPoint.SetPoint = setPoint;
                        sourcePressureSetPoint.SetPoint = DecimalDigitsRound.RoundDouble45(sourcePressureSetPoint.SetPoint, 7);
                        // Both rows share this one CalibrationPointInfo and are created against
                        // AsFoundData.
                        DigitalPressureGaugeSetPointData up = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, sourcePressureSetPoint);
                        DigitalPressureGaugeSetPointData down = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, sourcePressureSetPoint);

                        // Up rows are numbered 1..n and down rows count back from TaskCalPoints*2;
                        // with TaskCalPoints = 5 and i = 0..4, this branch gives up 1,2,3,4,5 and
                        // down 10,9,8,7,6.
                        if (scanedTask.TaskCalInfo.TaskPointMode == TaskCalPointMode.Symmetric)
                        {
                            up.SequenceNumber = i + 1;
                            down.SequenceNumber = scanedTask.TaskCalInfo.TaskCalPoints * 2 - i;
                        }
                        else
                        {
                            // For ISO17025 with asymmetric points the down numbers start one
                            // lower: with TaskCalPoints = 5, down gets 9,8,7,6,5, so the i = 4 row
                            // repeats the last up number and is skipped when the rows are appended
                            // below.
                            if ( calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                up.SequenceNumber = i + 1;
                                down.SequenceNumber = scanedTask.TaskCalInfo.TaskCalPoints * 2 - i - 1;
                            }
                            else
                            {
                                up.SequenceNumber = i + 1;
                                down.SequenceNumber = scanedTask.TaskCalInfo.TaskCalPoints * 2 - i;
                            }
                        }

                        // Only one cycle is imported, so every row gets CycleIndex 1.
                        up.CycleIndex = 1;
                        down.CycleIndex = 1;

                        // Reading precision for both rows comes from the task's UUT input
                        // decimals.
                        up.DataDigits = scanedTask.TaskCalInfo.UUTInputDecimals;
                        down.DataDigits = scanedTask.TaskCalInfo.UUTInputDecimals;
                        up.CalibrationPoint = sourcePressureSetPoint;
                        down.CalibrationPoint = sourcePressureSetPoint;
                        // RefValue takes the process input reading and UUTValue the process output
                        // reading, each from the list matching the row's direction.
                        up.RefValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                        down.RefValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                        up.UUTValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                        down.UUTValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];

                        asfoundTestDatas_up.Add(up);
                        asfoundTestDatas_down.Add(down);
                    }

                    // Up rows go into SourcePressureData first, in ascending order; the as cast
                    // yields null if AsFoundData is not DigitalPressureGauge_TestData, and the
                    // resulting exception ends in the catch.
                    for (int i = 0; i < asfoundTestDatas_up.Count; i++)
                    {
                        (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(asfoundTestDatas_up[i]);
                    }

                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && scanedTask.TaskCalInfo.TaskPointMode == TaskCalPointMode.Dissymmetric)
                    {
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.RoundTrip;

                        // Starting at Count-2 leaves out the top down row; with 5 points the
                        // appended sequence is 1,2,3,4,5 then 6,7,8,9, and the profile is marked
                        // RoundTrip.
                        for (int i = asfoundTestDatas_down.Count - 2; i > -1; i--)
                        {
                            (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(asfoundTestDatas_down[i]);
                        }
                    }
                    else
                    {
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                        // All down rows are appended in reverse, so with 5 points the sequence
                        // runs 1..10, matching the Symmetric profile.
                        for (int i = asfoundTestDatas_down.Count - 1; i > -1; i--)
                        {
                            (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(asfoundTestDatas_down[i]);
                        }
                    }
                }
                else if ( scanedTask.CalState == ExcuteState.AsLeft || scanedTask.CalState == ExcuteState.AsFoundAndAsLeft)
                {
                    // Reached only outside calibration mode, for non-ISO17025 records whose task
                    // state includes as-left; the as-left readings are filed into AsFoundData
                    // here, which the JJG cases of the switch below keep while clearing
                    // AsLeftData.
                    asfoundTestDatas_up = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                    asfoundTestDatas_down = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                    for (int i = 0; i < scanedTask.TaskCalInfo.TaskCalPointList.Count; i++)
                    {
                        CalibrationPointInfo sourcePressureSetPoint = new CalibrationPointInfo();
                        sourcePressureSetPoint.SequenceNumber = i + 1;
                        sourcePressureSetPoint.Unit = scanedTask.TaskCalInfo.UUTInputUnit;

                        double setPoint = floatToDouble(scanedTask.TaskCalInfo.TaskCalPointList[i]);

                        sourcePressureSetPoint.SetPoint = setPoint;
                        sourcePressureSetPoint.SetPoint = DecimalDigitsRound.RoundDouble45(sourcePressureSetPoint.SetPoint, 7);
                        DigitalPressureGaugeSetPointData up = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, sourcePressureSetPoint);
                        DigitalPressureGaugeSetPointData down = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, sourcePressureSetPoint);

                        // This pass always uses the symmetric numbering with no top-point skip, so
                        // every down row is appended below.
                        up.SequenceNumber = i + 1;
                        down.SequenceNumber = scanedTask.TaskCalInfo.TaskCalPoints * 2 - i;

                        up.CycleIndex = 1;
                        down.CycleIndex = 1;

                        up.DataDigits = scanedTask.TaskCalInfo.UUTInputDecimals;
                        down.DataDigits = scanedTask.TaskCalInfo.UUTInputDecimals;
                        up.CalibrationPoint = sourcePressureSetPoint;
                        down.CalibrationPoint = sourcePressureSetPoint;
                        up.RefValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                        down.RefValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                        up.UUTValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                        down.UUTValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];


                        asfoundTestDatas_up.Add(up);
                        asfoundTestDatas_down.Add(down);
                    }

                    // The profile is set to Symmetric to match the full 2×n row list built by this
                    // pass.
                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    for (int i = 0; i < asfoundTestDatas_up.Count; i++)
                    {
                        (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(asfoundTestDatas_up[i]);
                    }
                    for (int i = asfoundTestDatas_down.Count - 1; i > -1; i--)
                    {
                        (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(asfoundTestDatas_down[i]);
                    }
                }


                // Runs in calibration mode or for ISO17025 regardless of task state, so in those
                // cases both data sets are built; it repeats the first pass but reads
                // CalDataAsLeft.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {

                    asfoundTestDatas_up = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                    asfoundTestDatas_down = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                    for (int i = 0; i < scanedTask.TaskCalInfo.TaskCalPointList.Count; i++)
                    {
                        CalibrationPointInfo sourcePressureSetPoint = new CalibrationPointInfo();

                        sourcePressureSetPoint.SequenceNumber = i + 1;
                        sourcePressureSetPoint.Unit = scanedTask.TaskCalInfo.UUTInputUnit;

                        double setPoint = floatToDouble(scanedTask.TaskCalInfo.TaskCalPointList[i]);

                        sourcePressureSetPoint.SetPoint = setPoint;
                        sourcePressureSetPoint.SetPoint = DecimalDigitsRound.RoundDouble45(sourcePressureSetPoint.SetPoint, 7);
                        // Rows in this pass are bound to AsLeftData rather than AsFoundData.
                        DigitalPressureGaugeSetPointData up = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, sourcePressureSetPoint);
                        DigitalPressureGaugeSetPointData down = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, sourcePressureSetPoint);

                        if (scanedTask.TaskCalInfo.TaskPointMode == TaskCalPointMode.Symmetric)
                        {
                            up.SequenceNumber = i + 1;
                            down.SequenceNumber = scanedTask.TaskCalInfo.TaskCalPoints * 2 - i;
                        }
                        else
                        {
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                up.SequenceNumber = i + 1;
                                down.SequenceNumber = scanedTask.TaskCalInfo.TaskCalPoints * 2 - i - 1;
                            }
                            else
                            {
                                up.SequenceNumber = i + 1;
                                down.SequenceNumber = scanedTask.TaskCalInfo.TaskCalPoints * 2 - i;
                            }
                        }

                        up.CycleIndex = 1;
                        down.CycleIndex = 1;

                        up.DataDigits = scanedTask.TaskCalInfo.UUTInputDecimals;
                        down.DataDigits = scanedTask.TaskCalInfo.UUTInputDecimals;

                        up.CalibrationPoint = sourcePressureSetPoint;
                        down.CalibrationPoint = sourcePressureSetPoint;

                        up.RefValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                        down.RefValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                        up.UUTValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                        down.UUTValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];

                        asfoundTestDatas_up.Add(up);
                        asfoundTestDatas_down.Add(down);
                    }

                    for (int i = 0; i < asfoundTestDatas_up.Count; i++)
                    {
                        (calibrationRecord.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(asfoundTestDatas_up[i]);
                    }


                    // Same rule as the as-found pass: for ISO17025 with asymmetric points the top
                    // down row is skipped and DivisionMethod becomes RoundTrip, otherwise all down
                    // rows are appended and it becomes Symmetric.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && scanedTask.TaskCalInfo.TaskPointMode == TaskCalPointMode.Dissymmetric)
                    {
                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.RoundTrip;

                        for (int i = asfoundTestDatas_down.Count - 2; i > -1; i--)
                        {
                            (calibrationRecord.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(asfoundTestDatas_down[i]);
                        }
                    }
                    else
                    {
                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                        for (int i = asfoundTestDatas_down.Count - 1; i > -1; i--)
                        {
                            (calibrationRecord.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(asfoundTestDatas_down[i]);
                        }
                    }
                }

                //处理无效数据
                switch (scanedTask.CalState)
                {
                    // A pure as-found task keeps only AsFoundData.
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    // For an as-left task, JJG outside calibration mode keeps AsFoundData, which
                    // holds the as-left readings from the second block; every other combination
                    // clears AsFoundData.
                    case ExcuteState.AsLeft:
                        if (GlobalParam.Instance.IsCalibrationMode == false && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                            calibrationRecord.AsFoundData = null;
                        break;
                    // Both sets are kept except for JJG outside calibration mode, where the
                    // as-left readings already sit in AsFoundData; states other than these three
                    // leave both untouched.
                    case ExcuteState.AsFoundAndAsLeft:
                        if (GlobalParam.Instance.IsCalibrationMode == false && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                }

                //在校准考核模式下AsFound和AsLeft都存在
                if (calibrationRecord.AsFoundData != null)
                {
                    // Each remaining data set gets the record's UUTInfo before Calculate, and its
                    // TestResult is copied to the record's CalibrationResult.
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }
                if (calibrationRecord.AsLeftData != null)
                {
                    // This runs after the as-found block, so when both sets exist the as-left
                    // result is the one left in CalibrationResult.
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }
                //保存至数据中心
                CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                // Each successful import adds the record number to the caller's string as "[No]"
                // followed by two spaces.
                recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);

                // The count is raised only after the save call returns without throwing.
                ImportTaskCount++;
            }
            catch(Exception ex)
            {
                // The message names the task's UUTID; showing the box is wrapped in an Action
                // passed to DispatcherInvoke, then the exception is logged and not rethrown, so
                // the caller sees no error.
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string message = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(info, message);
                }));
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
