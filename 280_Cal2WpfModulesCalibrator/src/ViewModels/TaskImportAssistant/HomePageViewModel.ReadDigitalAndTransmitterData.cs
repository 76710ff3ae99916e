/*
 * Fills a scanned task's display fields and per-cycle calibration rows from its raw TaskData, for
 * digital, transmitter and switch tasks. The ReadTransmitterData and ReadSwitchData dispatchers
 * check TaskData.Status to decide whether to load as-found data, as-left data, or both. For each
 * phase they call the matching FoundLeft method, then group that phase's rows by CycleIndex into
 * its grouped test data list. The FoundLeft methods shown here change the passed ScanedTask in
 * place: they set the error-limit strings, temperature, humidity, date and process mode, and
 * append one SingleCalibrationData row per point for up to three cycles. When a transmitter task
 * loads both phases, as-left runs second, so the shared header fields end up holding as-left
 * values.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase;
using Microsoft.Win32;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using TestDataBase = Cal2.DomainModel.Calibration.TestData.TestDataBase;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    public partial class HomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Loads one phase of a digital task into display fields and rows. With isAsFound true it
        /// reads the AsFound* members of TaskData and fills AsFoundCalibrationDataList; with false
        /// it reads the AsLeft* members and fills AsLeftCalibrationDataList. Unlike
        /// ReadTransmitterDataFoundLeft, it splits the error-limit text at TaskData.FSPercent into
        /// a full-scale part below that value and a reading part above it. The task is changed in
        /// place and the same reference is returned.
        /// </summary>
        public ScanedTask ReadDigitalDataFoundLeft(ScanedTask scanedTaskTemp, bool isAsFound)
        {
            // When FSPercent is within 0.01 of 0, the full-scale strings are left empty; otherwise
            // RangeErrorValue is shown with a %FS suffix, so RangeErrorValue 0.5 gives "0.5%FS".
            if (Math.Abs(scanedTaskTemp.TaskData.FSPercent - 0) < 0.01)
                scanedTaskTemp.RangeErrorBinding = string.Empty;
            else
                scanedTaskTemp.RangeErrorBinding =
                    $"{scanedTaskTemp.TaskData.RangeErrorValue}%FS";
            // The same zero test guards the band text, which runs from 0 up to FSPercent;
            // FSPercent 30 gives "(0~30)%".
            if (Math.Abs(scanedTaskTemp.TaskData.FSPercent - 0) < 0.01)
                scanedTaskTemp.RangeErrorPercent = string.Empty;
            else
                scanedTaskTemp.RangeErrorPercent =
                    $"(0~{scanedTaskTemp.TaskData.FSPercent})%";
            // The reading-error strings are cleared when FSPercent is within 0.01 of 100, since
            // then no band lies above it; otherwise ReadErrorValue is shown with a %RD suffix,
            // e.g. 0.2 gives "0.2%RD".
            if (Math.Abs(scanedTaskTemp.TaskData.FSPercent - 100) < 0.01)
                scanedTaskTemp.ReadErrorBinding = string.Empty;
            else
                scanedTaskTemp.ReadErrorBinding =
                    $"{scanedTaskTemp.TaskData.ReadErrorValue}%RD";
            // The reading band runs from FSPercent to 100, so FSPercent 30 gives "(30~100)%". With
            // FSPercent 0 only this pair is filled, as "(0~100)%"; with FSPercent 100 only the
            // full-scale pair is filled, also as "(0~100)%".
            if (Math.Abs(scanedTaskTemp.TaskData.FSPercent - 100) < 0.01)
                scanedTaskTemp.ReadErrorPercent = string.Empty;
            else
                scanedTaskTemp.ReadErrorPercent =
                    $"({scanedTaskTemp.TaskData.FSPercent}~100)%";
            // The as-found branch returns at its end, so the as-left code below runs only when
            // isAsFound is false. Both branches write the same shared fields on the task.
            if (isAsFound)
            {
                // Temperature and humidity are copied straight from TaskData with no formatting or
                // conversion.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;
                // CalDate keeps the DateTime value, and CalDateBinding holds its text as a
                // four-digit year, month and day joined by hyphens.
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // Process mode codes: 1 maps to RoundTrip, 2 to Symmetric, and every other value,
                // including 0 and negatives, falls back to OneWay.
                switch (scanedTaskTemp.TaskData.AsFoundProcessMode)
                {
                    case 1:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case 2:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.OneWay;
                        break;
                }
                // Only the first three cycles have data lists. A j of 3 or more matches no case,
                // so AsFoundCycles above 3 adds no extra rows, and 0 or less adds none at all.
                // Cycles are read in order, so the list holds cycle one's rows, then two's, then
                // three's.
                for (var j = 0; j < scanedTaskTemp.TaskData.AsFoundCycles; j++)
                {
                    switch (j)
                    {
                        case 0:
                            // The row count for each cycle comes from that cycle's own list. The
                            // set point for row i is CalibrationPointValue[i], so that list must
                            // be at least as long as the cycle list or the indexing throws.
                            for (var i = 0; i < scanedTaskTemp.TaskData.AsFoundCalDataCycleOne.Count; i++)
                            {
                                // A new SingleCalibrationData is created for each point, so rows
                                // never share an instance.
                                var tempSingleCalibraitonData = new SingleCalibrationData();
                                // CycleIndex is 1-based (1, 2, 3) while j is 0-based; the
                                // dispatchers group rows on this property.
                                tempSingleCalibraitonData.CycleIndex = 1;        //将单次校准数据添加到Task的数据集里
                                tempSingleCalibraitonData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                // A stored value within 0.01 of -255 is shown as the text "-----"
                                // instead of a number; anything else goes through ToString, so the
                                // decimal separator follows the current culture. The same test is
                                // applied to each of the four values.
                                tempSingleCalibraitonData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueUp).ToString();
                                tempSingleCalibraitonData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueDown).ToString();
                                tempSingleCalibraitonData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueUp).ToString();
                                tempSingleCalibraitonData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueDown).ToString();
                                // Rows are appended to whatever the list already holds; nothing in
                                // this method clears it.
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(tempSingleCalibraitonData);
                            }

                            break;
                        case 1:
                            // Cycle two is read the same way as cycle one, tagging rows with
                            // CycleIndex 2 and pairing row i with CalibrationPointValue[i].
                            for (var i = 0; i < scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo.Count; i++)
                            {
                                var tempSingleCalibraitonData = new SingleCalibrationData();
                                tempSingleCalibraitonData.CycleIndex = 2;        //将单次校准数据添加到Task的数据集里
                                tempSingleCalibraitonData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                tempSingleCalibraitonData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueUp).ToString();
                                tempSingleCalibraitonData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueDown).ToString();
                                tempSingleCalibraitonData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueUp).ToString();
                                tempSingleCalibraitonData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueDown).ToString();
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(tempSingleCalibraitonData);
                            }
                            break;
                        case 2:
                            // Cycle three follows the same pattern with CycleIndex 3; no later
                            // cycle is handled.
                            for (var i = 0; i < scanedTaskTemp.TaskData.AsFoundCalDataCycleThree.Count; i++)
                            {
                                var tempSingleCalibraitonData = new SingleCalibrationData();
                                tempSingleCalibraitonData.CycleIndex = 3;        //将单次校准数据添加到Task的数据集里
                                tempSingleCalibraitonData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                tempSingleCalibraitonData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueUp).ToString();
                                tempSingleCalibraitonData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueDown).ToString();
                                tempSingleCalibraitonData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueUp).ToString();
                                tempSingleCalibraitonData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueDown).ToString();
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(tempSingleCalibraitonData);
                            }
                            break;
                    }


                }
                // Returning here stops an as-found call from running the as-left code and
                // overwriting the fields just set.
                return scanedTaskTemp;
            }
            // As-left branch: the same fields are filled from the AsLeft* members of TaskData, so
            // an as-left call made after an as-found one replaces the temperature, humidity, date
            // and process mode on the task.
            scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
            scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;
            scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
            scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
            // Same code mapping as the as-found branch: 1 RoundTrip, 2 Symmetric, anything else
            // OneWay.
            switch (scanedTaskTemp.TaskData.AsLeftProcessMode)
            {
                case 1:
                    scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.RoundTrip;
                    break;
                case 2:
                    scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.Symmetric;
                    break;
                default:
                    scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.OneWay;
                    break;
            }
            // As with as-found, AsLeftCycles values above 3 yield no more than three cycles of
            // rows, and the rows go to AsLeftCalibrationDataList.
            for (var j = 0; j < scanedTaskTemp.TaskData.AsLeftCycles; j++)
            {
                switch (j)
                {
                    case 0:

                        // Each row's set point again comes from the shared CalibrationPointValue
                        // list at the same index, so as-found and as-left rows for one point carry
                        // the same set point text.
                        for (var i = 0; i < scanedTaskTemp.TaskData.AsLeftCalDataCycleOne.Count; i++)
                        {
                            var tempSingleCalibraitonData = new SingleCalibrationData();
                            tempSingleCalibraitonData.CycleIndex = 1;        //将单次校准数据添加到Task的数据集里
                            tempSingleCalibraitonData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                            tempSingleCalibraitonData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueUp).ToString();
                            tempSingleCalibraitonData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueDown).ToString();
                            tempSingleCalibraitonData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueUp).ToString();
                            tempSingleCalibraitonData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueDown).ToString();
                            // Appends without clearing, matching the as-found branch.
                            scanedTaskTemp.AsLeftCalibrationDataList.Add(tempSingleCalibraitonData);
                        }


                        break;
                    case 1:
                        for (var i = 0; i < scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo.Count; i++)
                        {
                            var tempSingleCalibraitonData = new SingleCalibrationData();
                            tempSingleCalibraitonData.CycleIndex = 2;        //将单次校准数据添加到Task的数据集里
                            tempSingleCalibraitonData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                            tempSingleCalibraitonData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueUp).ToString();
                            tempSingleCalibraitonData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueDown).ToString();
                            tempSingleCalibraitonData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueUp).ToString();
                            tempSingleCalibraitonData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueDown).ToString();
                            scanedTaskTemp.AsLeftCalibrationDataList.Add(tempSingleCalibraitonData);
                        }
                        break;
                    case 2:
                        // Third as-left cycle, tagged CycleIndex 3.
                        for (var i = 0; i < scanedTaskTemp.TaskData.AsLeftCalDataCycleThree.Count; i++)
                        {
                            var tempSingleCalibraitonData = new SingleCalibrationData();
                            tempSingleCalibraitonData.CycleIndex = 3;        //将单次校准数据添加到Task的数据集里
                            tempSingleCalibraitonData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                            tempSingleCalibraitonData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueUp).ToString();
                            tempSingleCalibraitonData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueDown).ToString();
                            tempSingleCalibraitonData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueUp).ToString();
                            tempSingleCalibraitonData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueDown).ToString();
                            scanedTaskTemp.AsLeftCalibrationDataList.Add(tempSingleCalibraitonData);
                        }
                        break;
                }
            }
            // Returns the same task instance that was passed in.
            return scanedTaskTemp;
        }
        /// <summary>
        /// 变送器任务
        /// </summary>
        /// <param name="scanedTaskTemp"></param>
        /// <returns></returns>
        public ScanedTask ReadTransmitterData(ScanedTask scanedTaskTemp)
        {
            // Status selects which phases get loaded: 0 loads as-found only, 1 loads as-left only,
            // and 2 loads both in that order. Any other value loads no data and only sets the date
            // text to the localized unexecuted string.
            switch (scanedTaskTemp.TaskData.Status)
            {         //判断是Found\Left\Found and Left
                case 0:
                    // The return value is not used because the call changes scanedTaskTemp in
                    // place.
                    ReadTransmitterDataFoundLeft(scanedTaskTemp, true);
                    // Grouping must come after the fill, because it reads
                    // AsFoundCalibrationDataList as it stands at this point. The property name
                    // CycleIndex is passed as a string.
                    scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");
                    break;
                case 1:
                    ReadTransmitterDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");
                    break;
                // Both phases: as-found is loaded and grouped first, then as-left. The second call
                // overwrites the shared header fields, so afterwards the task shows as-left
                // temperature, humidity, date, process mode and error text.
                case 2:
                    ReadTransmitterDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");
                    ReadTransmitterDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");
                    break;
                // For any other Status no rows are read and the grouped lists are left as they
                // were.
                default:
                    // The date cell shows the localized text under the
                    // TASKIMPORTASSISTANT_UNEXECUTED key instead of a date.
                    scanedTaskTemp.CalDateBinding = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                    break;
            }
            return scanedTaskTemp;
        }
        /// <summary>
        /// Loads the same temperature, humidity, date, process mode and per-cycle rows as
        /// ReadDigitalDataFoundLeft. The difference is the error text: it always shows the range
        /// error as %FS and clears the band and reading-error strings, with no FSPercent split.
        /// </summary>
        public ScanedTask ReadTransmitterDataFoundLeft(ScanedTask scanedTaskTemp, bool isAsFound)
        {        //变送器读as Found/as Left的函数
            // RangeErrorValue is shown even when it is zero; 0.25 gives "0.25%FS". Emptying the
            // three strings below also removes any text an earlier call left on the task.
            scanedTaskTemp.RangeErrorBinding =
                $"{scanedTaskTemp.TaskData.RangeErrorValue}%FS";
            scanedTaskTemp.RangeErrorPercent = string.Empty;
            scanedTaskTemp.ReadErrorBinding = string.Empty;
            scanedTaskTemp.ReadErrorPercent = string.Empty;
            // As in the digital version, the as-found branch returns early, so each call loads
            // exactly one phase, chosen by isAsFound.
            if (isAsFound)
            {
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // 1 maps to RoundTrip, 2 to Symmetric, any other code to OneWay.
                switch (scanedTaskTemp.TaskData.AsFoundProcessMode)
                {
                    case 1:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case 2:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.OneWay;
                        break;
                }
                // Only j values 0 to 2 have a case, so at most three cycles are loaded whatever
                // AsFoundCycles holds.
                for (var j = 0; j < scanedTaskTemp.TaskData.AsFoundCycles; j++)
                {        //根据as found的周期数读取数据,装载校准数据
                    switch (j)
                    {
                        case 0:
                            for (var i = 0; i < scanedTaskTemp.TaskData.AsFoundCalDataCycleOne.Count; i++)
                            {
                                var tempSingleCalibraitonData = new SingleCalibrationData();
                                tempSingleCalibraitonData.CycleIndex = 1;        //将单次校准数据添加到Task的数据集里
                                // Index i must exist in CalibrationPointValue; each cycle list is
                                // walked by its own Count.
                                tempSingleCalibraitonData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                // Values within 0.01 of -255 become "-----": for instance,
                                // -255.005 is replaced, while -254.9 is printed as a number.
                                tempSingleCalibraitonData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueUp).ToString();
                                tempSingleCalibraitonData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueDown).ToString();
                                tempSingleCalibraitonData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueUp).ToString();
                                tempSingleCalibraitonData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueDown).ToString();
                                // Rows from all cycles build up in this one list and are told
                                // apart only by CycleIndex.
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(tempSingleCalibraitonData);
                            }

                            break;
                        case 1:
                            for (var i = 0; i < scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo.Count; i++)
                            {
                                var tempSingleCalibraitonData = new SingleCalibrationData();
                                tempSingleCalibraitonData.CycleIndex = 2;        //将单次校准数据添加到Task的数据集里
                                tempSingleCalibraitonData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                tempSingleCalibraitonData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueUp).ToString();
                                tempSingleCalibraitonData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueDown).ToString();
                                tempSingleCalibraitonData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueUp).ToString();
                                tempSingleCalibraitonData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueDown).ToString();
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(tempSingleCalibraitonData);
                            }
                            break;
                        // Cycle three is the last one handled.
                        case 2:
                            for (var i = 0; i < scanedTaskTemp.TaskData.AsFoundCalDataCycleThree.Count; i++)
                            {
                                var tempSingleCalibraitonData = new SingleCalibrationData();
                                tempSingleCalibraitonData.CycleIndex = 3;        //将单次校准数据添加到Task的数据集里
                                tempSingleCalibraitonData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                tempSingleCalibraitonData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueUp).ToString();
                                tempSingleCalibraitonData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueDown).ToString();
                                tempSingleCalibraitonData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueUp).ToString();
                                tempSingleCalibraitonData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueDown).ToString();
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(tempSingleCalibraitonData);
                            }
                            break;
                    }


                }
                // The early return keeps the as-left code below from overwriting the as-found
                // values.
                return scanedTaskTemp;
            }
            // As-left branch, reached only when isAsFound is false; it fills the same shared
            // fields from the AsLeft* members.
            scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
            scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;
            scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
            scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
            switch (scanedTaskTemp.TaskData.AsLeftProcessMode)
            {
                case 1:
                    scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.RoundTrip;
                    break;
                case 2:
                    scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.Symmetric;
                    break;
                default:
                    scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.OneWay;
                    break;
            }
            // Cycles beyond three are skipped here as well, and rows go to
            // AsLeftCalibrationDataList.
            for (var j = 0; j < scanedTaskTemp.TaskData.AsLeftCycles; j++)
            {
                switch (j)
                {
                    case 0:

                        for (var i = 0; i < scanedTaskTemp.TaskData.AsLeftCalDataCycleOne.Count; i++)
                        {
                            var tempSingleCalibraitonData = new SingleCalibrationData();
                            tempSingleCalibraitonData.CycleIndex = 1;        //将单次校准数据添加到Task的数据集里
                            // The set point text comes from the same CalibrationPointValue list
                            // used for as-found rows.
                            tempSingleCalibraitonData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                            tempSingleCalibraitonData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueUp).ToString();
                            tempSingleCalibraitonData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueDown).ToString();
                            tempSingleCalibraitonData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueUp).ToString();
                            tempSingleCalibraitonData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueDown).ToString();
                            // Appended without clearing AsLeftCalibrationDataList first.
                            scanedTaskTemp.AsLeftCalibrationDataList.Add(tempSingleCalibraitonData);
                        }


                        break;
                    case 1:
                        for (var i = 0; i < scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo.Count; i++)
                        {
                            var tempSingleCalibraitonData = new SingleCalibrationData();
                            // Second as-left cycle, tagged CycleIndex 2.
                            tempSingleCalibraitonData.CycleIndex = 2;        //将单次校准数据添加到Task的数据集里
                            tempSingleCalibraitonData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                            tempSingleCalibraitonData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueUp).ToString();
                            tempSingleCalibraitonData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueDown).ToString();
                            tempSingleCalibraitonData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueUp).ToString();
                            tempSingleCalibraitonData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueDown).ToString();
                            scanedTaskTemp.AsLeftCalibrationDataList.Add(tempSingleCalibraitonData);
                        }
                        break;
                    case 2:
                        for (var i = 0; i < scanedTaskTemp.TaskData.AsLeftCalDataCycleThree.Count; i++)
                        {
                            var tempSingleCalibraitonData = new SingleCalibrationData();
                            tempSingleCalibraitonData.CycleIndex = 3;        //将单次校准数据添加到Task的数据集里
                            tempSingleCalibraitonData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                            tempSingleCalibraitonData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueUp).ToString();
                            tempSingleCalibraitonData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueDown).ToString();
                            tempSingleCalibraitonData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueUp - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueUp).ToString();
                            tempSingleCalibraitonData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueDown - (-255)) < 0.01 ? @"-----" : (scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueDown).ToString();
                            scanedTaskTemp.AsLeftCalibrationDataList.Add(tempSingleCalibraitonData);
                        }
                        break;
                }
            }
            // Returns the passed task, now holding the as-left rows.
            return scanedTaskTemp;
        }
        /// <summary>
        /// Switch tasks use the same Status dispatch as transmitter tasks, but each phase is loaded
        /// by ReadSwitchDataFoundLeft before its rows are grouped by CycleIndex.
        /// </summary>
        public ScanedTask ReadSwitchData(ScanedTask scanedTaskTemp)
        {
            switch (scanedTaskTemp.TaskData.Status)
            {         //判断是Found\Left\Found and Left
                case 0:
                    ReadSwitchDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");
                    break;
                case 1:
                    ReadSwitchDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");
                    break;
                // Status 2 loads as-found before as-left, and each list is grouped right after its
                // own load.
                case 2:
                    ReadSwitchDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");
                    ReadSwitchDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");
                    break;
                // Unknown Status values load nothing and only set the date text to the localized
                // unexecuted string.
                default:
                    scanedTaskTemp.CalDateBinding = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                    break;
            }
            // The caller gets back the same instance it passed in.
            return scanedTaskTemp;
        }

    }
}
