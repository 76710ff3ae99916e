/*
 * Turns a scanned task's raw calibration record into display-ready fields and row lists for a
 * digital gauge or a transmitter. ReadDigitalData and ReadTransmitterData choose, from
 * TaskData.Status, which phases to load. For digital gauges, ReadDigitalDataFoundLeft fills the
 * phase's flat row list and overwrites the task's shared summary fields. After each load the
 * caller wraps the filled list in a ListCollectionView grouped by CycleIndex. When both phases
 * load, the as-found phase goes first, so the shared summary fields end up holding the as-left
 * values.
 */
using System;
using System.Text;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Microsoft.Win32;
using System.Windows.Data;
using System.Windows;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    #region 首页

    public partial class HomePageViewModel : EmbedToolViewModel
    {
        #region Public Methods

        /// <summary>
        /// 0表示只有执行校前数据，1表示只有执行校后数据，2表示既有执行校前数据也有校后数据.
        /// </summary>
        /// <param name="scanedTaskTemp"></param>
        public ScanedTask ReadDigitalData(ScanedTask scanedTaskTemp)
        {
            // The ScanedTask is changed in place and the same instance is returned. Status 0, 1
            // and 2 load data. Any other value leaves the row lists untouched and only replaces
            // the date text.
            switch (scanedTaskTemp.TaskData.Status)
            {
                // The list must be filled before the view wraps it, which is why the read call
                // comes first in each case. The view is created after the rows exist.
                case 0:
                    ReadDigitalDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);//设置按周期分组
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear();
                    // "CycleIndex" must match the property name on SingleCalibrationData exactly.
                    // A mismatch gives no compile error, and the rows would not group by cycles 1
                    // to 3.
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                case 1:
                    ReadDigitalDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                // The as-found read runs first and the as-left read second. Both write the same
                // TemperatureBingding, HumididtyBinding, CalDate, CalDateBinding and
                // ProcessModeBinding, so after this case those fields show the as-left values.
                // Each phase's rows go into its own list.
                case 2:
                    ReadDigitalDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);//设置按周期分组
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear(); 
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));//设置按周期分组
                    // This second call also recomputes the four error strings from the same
                    // TaskData, so they come out unchanged.
                    ReadDigitalDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));//设置按周期分组
                    break;
                // A task with an unhandled status gets no grouped views. The date column instead
                // shows the localized text stored under TASKIMPORTASSISTANT_UNEXECUTED.
                default: 
                    scanedTaskTemp.CalDateBinding = ModuleBase.Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                    break;
            }
            // The return value is the argument itself, so callers can ignore it or chain on it.
            return scanedTaskTemp;
        }

        /// <summary>
        /// 分解数字表扫描任务的校前和校后数据的读取
        /// </summary>
        /// <param name="scanedTaskTemp"></param>
        /// <param name="isAsFound"></param>
        public ScanedTask ReadDigitalDataFoundLeft(ScanedTask scanedTaskTemp, Boolean isAsFound)
        {
            // FSPercent is compared with a 0.01 tolerance instead of exact equality because it is
            // a floating-point value. Within 0.01 of 0, the full-scale range strings are blanked.
            // For example, FSPercent 30 with RangeErrorValue 0.5 gives "0.5%FS" and "(0~30)%".
            if (Math.Abs(scanedTaskTemp.TaskData.FSPercent - 0) < 0.01)
                scanedTaskTemp.RangeErrorBinding = string.Empty;
            else
                scanedTaskTemp.RangeErrorBinding = string.Format("{0}%FS", scanedTaskTemp.TaskData.RangeErrorValue);

            if (Math.Abs(scanedTaskTemp.TaskData.FSPercent - 0) < 0.01)
                scanedTaskTemp.RangeErrorPercent = string.Empty;
            else
                scanedTaskTemp.RangeErrorPercent = string.Format("(0~{0})%", scanedTaskTemp.TaskData.FSPercent);

            // The reading-error strings are blanked when FSPercent is within 0.01 of 100.
            // Otherwise they cover the remainder of the span: FSPercent 30 with ReadErrorValue 1
            // gives "1%RD" and "(30~100)%". At FSPercent 50, all four strings are filled.
            if (Math.Abs(scanedTaskTemp.TaskData.FSPercent - 100) < 0.01)
                scanedTaskTemp.ReadErrorBinding = string.Empty;
            else
                scanedTaskTemp.ReadErrorBinding = string.Format("{0}%RD", scanedTaskTemp.TaskData.ReadErrorValue);

            if (Math.Abs(scanedTaskTemp.TaskData.FSPercent - 100) < 0.01)
                scanedTaskTemp.ReadErrorPercent = string.Empty;
            else
                scanedTaskTemp.ReadErrorPercent = string.Format("({0}~100)%", scanedTaskTemp.TaskData.FSPercent);

            // The two branches differ only in which TaskData fields (AsFound… or AsLeft…) and
            // which target list they use. A change to one branch usually needs the same change in
            // the other.
            if (isAsFound)
            {
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;
                // The date text is formatted from CalDate after it is assigned, so both fields
                // stay consistent for the current phase.
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // Process mode codes map as follows: 1 is RoundTrip and 2 is Symmetric. Every
                // other value, including 0 and unexpected codes, falls back to OneWay rather than
                // failing.
                switch (scanedTaskTemp.TaskData.AsFoundProcessMode)
                {
                    case 1:
                        scanedTaskTemp.ProcessModeBinding = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case 2:
                        scanedTaskTemp.ProcessModeBinding = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        scanedTaskTemp.ProcessModeBinding = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                        break; 
                }
                // AsFoundCycles sets how many cycles are read. The switch below only handles
                // indices 0, 1 and 2, so a cycle count above 3 adds no rows for the extra cycles.
                // A count of 0 or less adds nothing.
                for (var i = 0; i < scanedTaskTemp.TaskData.AsFoundCycles; i++)
                {
                    // Cycle i maps to the lists CycleOne, CycleTwo and CycleThree, and its rows
                    // get the 1-based CycleIndex i + 1 for grouping.
                    switch (i)
                    {
                        case 0:
                            // Each cycle's row count comes from that cycle's own data list, so
                            // cycles may have different lengths.
                            for (var j = 0; j < scanedTaskTemp.TaskData.AsFoundCalDataCycleOne.Count; j++)
                            {
                                SingleCalibrationData calibrationDataTemp = new SingleCalibrationData();
                                calibrationDataTemp.CycleIndex = 1;
                                // The set point is looked up with the same index j as the cycle
                                // data. CalibrationPointValue must therefore have at least as many
                                // entries as the longest cycle list, or this indexing fails.
                                calibrationDataTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                // Each measured value that lies within 0.01 of -255 is shown as
                                // "-----". Any other value is shown with its default ToString
                                // text. For example, -255.0 becomes "-----" and 12.5 becomes
                                // "12.5". The same test is applied separately to the up and down
                                // standard values and readings.
                                calibrationDataTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueUp.ToString();
                                calibrationDataTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueDown.ToString();
                                calibrationDataTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueUp.ToString();
                                calibrationDataTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueDown.ToString();
                                // Rows are appended without clearing the list first, so reading
                                // the same phase twice into one ScanedTask leaves duplicate rows.
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(calibrationDataTemp);
                            }
                            break;
                        case 1:
                            for (var j = 0; j < scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo.Count; j++)
                            {
                                SingleCalibrationData calibrationDataTemp = new SingleCalibrationData();
                                calibrationDataTemp.CycleIndex = 2;
                                calibrationDataTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                calibrationDataTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueUp.ToString();
                                calibrationDataTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueDown.ToString();
                                calibrationDataTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueUp.ToString();
                                calibrationDataTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueDown.ToString();
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(calibrationDataTemp);
                            }
                            break;
                        case 2:
                            for (var j = 0; j < scanedTaskTemp.TaskData.AsFoundCalDataCycleThree.Count; j++)
                            {
                                SingleCalibrationData calibrationDataTemp = new SingleCalibrationData();
                                calibrationDataTemp.CycleIndex = 3;
                                calibrationDataTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                calibrationDataTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueUp.ToString();
                                calibrationDataTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueDown.ToString();
                                calibrationDataTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueUp.ToString();
                                calibrationDataTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueDown.ToString();
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(calibrationDataTemp);
                            }
                            break;
                    }
                }
                // The as-found branch returns here, so control never falls into the as-left code
                // below.
                return scanedTaskTemp;
            }
            else 
            {
                // These assignments mirror the as-found branch but take the AsLeft… fields. They
                // overwrite whatever summary values an earlier as-found read left on the task.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                switch (scanedTaskTemp.TaskData.AsLeftProcessMode)
                {
                    case 1:
                        scanedTaskTemp.ProcessModeBinding = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case 2:
                        scanedTaskTemp.ProcessModeBinding = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        scanedTaskTemp.ProcessModeBinding = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                        break;
                }
                // AsLeftCycles is handled the same way as AsFoundCycles: only the first three
                // cycles are turned into rows.
                for (var i = 0; i < scanedTaskTemp.TaskData.AsLeftCycles; i++)
                {
                    switch (i)
                    {
                        case 0:
                            for (var j = 0; j < scanedTaskTemp.TaskData.AsLeftCalDataCycleOne.Count; j++)
                            {
                                SingleCalibrationData calibrationDataTemp = new SingleCalibrationData();
                                calibrationDataTemp.CycleIndex = 1;
                                calibrationDataTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                calibrationDataTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueUp.ToString();
                                calibrationDataTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueDown.ToString();
                                calibrationDataTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueUp.ToString();
                                calibrationDataTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueDown.ToString();
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(calibrationDataTemp);
                            }
                            break;
                        case 1:
                            for (var j = 0; j < scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo.Count; j++)
                            {
                                SingleCalibrationData calibrationDataTemp = new SingleCalibrationData();
                                calibrationDataTemp.CycleIndex = 2;
                                calibrationDataTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                calibrationDataTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueUp.ToString();
                                calibrationDataTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueDown.ToString();
                                calibrationDataTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueUp.ToString();
                                calibrationDataTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueDown.ToString();
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(calibrationDataTemp);
                            }
                            break;
                        case 2:
                            for (var j = 0; j < scanedTaskTemp.TaskData.AsLeftCalDataCycleThree.Count; j++)
                            {
                                SingleCalibrationData calibrationDataTemp = new SingleCalibrationData();
                                // The third as-left cycle is tagged 3, matching the as-found
                                // numbering, so both grouped views show the same cycle headings.
                                calibrationDataTemp.CycleIndex = 3;
                                calibrationDataTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                calibrationDataTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueUp.ToString();
                                calibrationDataTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueDown.ToString();
                                calibrationDataTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueUp.ToString();
                                calibrationDataTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueDown.ToString();
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(calibrationDataTemp);
                            }
                            break;
                    }
                }
                // The as-left rows end up in AsLeftCalibrationDataList, which ReadDigitalData then
                // wraps in its grouped view.
                return scanedTaskTemp;
            }
        }

        /// <summary>
        /// 0表示只有执行校前数据，1表示只有执行校后数据，2表示既有执行校前数据也有校后数据.
        /// </summary>
        /// <param name="scanedTaskTemp"></param>
        public ScanedTask ReadTransmitterData(ScanedTask scanedTaskTemp)
        {
            // The dispatch follows ReadDigitalData step for step. The only difference is that each
            // phase is loaded through ReadTransmitterDataFoundLeft, so status handling and
            // grouping behave the same for both instrument kinds.
            switch (scanedTaskTemp.TaskData.Status)
            {
                case 0:
                    ReadTransmitterDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);//设置按周期分组
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                case 1:
                    ReadTransmitterDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                case 2:
                    ReadTransmitterDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);//设置按周期分组
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear(); 
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));//设置按周期分组
                    // As in the digital path, the as-left load comes second, and any shared fields
                    // it sets win over the as-found values.
                    ReadTransmitterDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));//设置按周期分组
                    break;
                // Unknown statuses again build no views and only set the localized unexecuted date
                // text.
                default:
                    scanedTaskTemp.CalDateBinding = ModuleBase.Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                    break;
            }
            // The incoming task is returned, now carrying whichever grouped views the status
            // allowed.
            return scanedTaskTemp;
        }
        #endregion

    }

    #endregion
}
