/*
 * Builds the display values for one scanned task on the task import assistant's home page from its
 * stored calibration record (TaskData). ReadSwitchData and ReadIPConverterData read the task
 * status to pick the As-Found side, the As-Left side, both, or neither. For each chosen side they
 * call a per-side builder and then wrap that side's row list in a ListCollectionView grouped by
 * CycleIndex. ReadTransmitterDataFoundLeft is a per-side builder that makes one row per
 * calibration point per cycle. Every method changes the passed ScanedTask in place and returns
 * that same object. Environment and date fields are shared by both sides, so the side built last
 * sets their final values.
 */
using System;
using System.Text;

using Cal2.Core;
using Cal2.Wpf.ModuleBase.Localization;
using Microsoft.Win32;
using Cal2.Wpf.Helpers;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using Cal2.Wpf.Modules.DataProgramBase.Views;

using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    public partial class HomePageViewModel : Cal2.Wpf.ModuleBase.EmbedTools.EmbedToolViewModel
    {
          #region DataFormat
        /// <summary>
        ///  Read Transmitter Data
        /// </summary>
        /// <param name="isAsFound">true:AsFound false:AsLeft</param>
        public ScanedTask ReadTransmitterDataFoundLeft(ScanedTask scanedTaskTemp,bool isAsFound)
        {
            // Range error is always shown with a "%FS" suffix; for example, a RangeErrorValue of
            // 0.5 becomes "0.5%FS". The other three error strings are reset to empty on every
            // call, whichever side is read.
            scanedTaskTemp.RangeErrorBinding = string.Format("{0}%FS", scanedTaskTemp.TaskData.RangeErrorValue);
            scanedTaskTemp.RangeErrorPercent = string.Empty;
            scanedTaskTemp.ReadErrorBinding = string.Empty;
            scanedTaskTemp.ReadErrorPercent = string.Empty;
            // Both branches run the same steps but read the As-Found or As-Left fields of TaskData
            // and fill the matching row list.
            if (isAsFound)
            {
                // Temperature, humidity and calibration date are single fields shared by both
                // sides, so a later call for the other side overwrites them.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                // Only the date part is shown, in year-month-day order.
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // The stored process mode is compared as an int: 1 maps to RoundTrip, 2 to
                // Symmetric, and any other value, including 0, falls back to OneWay.
                switch ((int)scanedTaskTemp.TaskData.AsFoundProcessMode)
                {
                    case 1:
                        scanedTaskTemp.ProcessModeBinding = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case 2:
                        scanedTaskTemp.ProcessModeBinding = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        scanedTaskTemp.ProcessModeBinding = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                        break;
                }
                // The loop runs once per recorded cycle, and each pass picks the cycle's own data
                // list. A cycle count of 0 adds no rows.
                for (int cycle = 0; cycle < scanedTaskTemp.TaskData.AsFoundCycles; cycle++)
                {
                    // Only three cycle lists exist, so cycles beyond the third reach the default
                    // case and add no rows, even when the cycle count is larger.
                    switch (cycle)
                    {
                        case 0:
                            // One row is made per entry in the cycle's data list, so the rows
                            // follow that list's length and not the number of calibration points.
                            for (int calPoint = 0; calPoint < scanedTaskTemp.TaskData.AsFoundCalDataCycleOne.Count; calPoint++)
                            {
                                SingleCalibrationData scalData = new SingleCalibrationData();
                                scalData.CycleIndex = cycle + 1;
                                // CalibrationPointValue is read at the same index as the cycle
                                // data, so it must have at least as many entries as the cycle's
                                // data list, or the index goes out of range.
                                scalData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[calPoint].ToString();
                                // A value within 0.01 of -255 is shown as "-----" instead of its
                                // number. For example, -255 gives 0 and -254.995 gives 0.005, both
                                // below 0.01, so both show dashes; -254.98 gives 0.02 and prints
                                // as a number. Other values use the default float ToString, which
                                // follows the current culture's decimal separator.
                                scalData.StandardValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[calPoint].StandardValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[calPoint].StandardValueUp.ToString();
                                scalData.StandardValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[calPoint].StandardValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[calPoint].StandardValueDown.ToString();
                                scalData.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[calPoint].ReadingValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[calPoint].ReadingValueUp.ToString();
                                scalData.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[calPoint].ReadingValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[calPoint].ReadingValueDown.ToString();
                                // Rows are appended without clearing the list first, so reading
                                // the same side twice on one ScanedTask yields a second set of
                                // rows.
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(scalData);
                            }
                            break;
                        case 1:
                            // Same per-point conversion as cycle one, applied to the second
                            // cycle's list; CycleIndex becomes 2 so the grouped view can separate
                            // these rows.
                            for (int calPoint = 0; calPoint < scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo.Count; calPoint++)
                            {
                                SingleCalibrationData scalData = new SingleCalibrationData();
                                scalData.CycleIndex = cycle + 1;
                                scalData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[calPoint].ToString();
                                scalData.StandardValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[calPoint].StandardValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[calPoint].StandardValueUp.ToString();
                                scalData.StandardValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[calPoint].StandardValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[calPoint].StandardValueDown.ToString();
                                scalData.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[calPoint].ReadingValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[calPoint].ReadingValueUp.ToString();
                                scalData.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[calPoint].ReadingValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[calPoint].ReadingValueDown.ToString();
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(scalData);
                            }
                            break;
                        case 2:
                            // Third and last handled cycle; CycleIndex becomes 3.
                            for (int calPoint = 0; calPoint < scanedTaskTemp.TaskData.AsFoundCalDataCycleThree.Count; calPoint++)
                            {
                                SingleCalibrationData scalData = new SingleCalibrationData();
                                scalData.CycleIndex = cycle + 1;
                                scalData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[calPoint].ToString();
                                scalData.StandardValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[calPoint].StandardValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[calPoint].StandardValueUp.ToString();
                                scalData.StandardValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[calPoint].StandardValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[calPoint].StandardValueDown.ToString();
                                scalData.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[calPoint].ReadingValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[calPoint].ReadingValueUp.ToString();
                                scalData.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[calPoint].ReadingValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[calPoint].ReadingValueDown.ToString();
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(scalData);
                            }
                            break;
                        default:
                            break;
                    }
                }
                // The caller receives the same ScanedTask object that was passed in, now holding
                // the added rows and bound strings.
                return scanedTaskTemp;
            }
            else
            {
                // As-Left mirror of the branch above: the same mode mapping, placeholder rule and
                // three-cycle limit, applied to the As-Left fields.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                switch ((int)scanedTaskTemp.TaskData.AsLeftProcessMode)
                {
                    case 1:
                        scanedTaskTemp.ProcessModeBinding = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case 2:
                        scanedTaskTemp.ProcessModeBinding = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        scanedTaskTemp.ProcessModeBinding = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                        break;
                }
                // As-Left cycles are counted separately, so the two sides may hold different
                // numbers of cycles and rows.
                for (int cycle = 0; cycle < scanedTaskTemp.TaskData.AsLeftCycles; cycle++)
                {
                    switch (cycle)
                    {
                        case 0:
                            for (int calPoint = 0; calPoint < scanedTaskTemp.TaskData.AsLeftCalDataCycleOne.Count; calPoint++)
                            {
                                SingleCalibrationData scalData = new SingleCalibrationData();
                                scalData.CycleIndex = cycle + 1;
                                scalData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[calPoint].ToString();
                                scalData.StandardValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[calPoint].StandardValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[calPoint].StandardValueUp.ToString();
                                scalData.StandardValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[calPoint].StandardValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[calPoint].StandardValueDown.ToString();
                                scalData.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[calPoint].ReadingValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[calPoint].ReadingValueUp.ToString();
                                scalData.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[calPoint].ReadingValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[calPoint].ReadingValueDown.ToString();
                                // As-Left rows go to their own list, so the As-Found rows already
                                // built stay untouched.
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(scalData);
                            }
                            break;
                        case 1:
                            for (int calPoint = 0; calPoint < scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo.Count; calPoint++)
                            {
                                SingleCalibrationData scalData = new SingleCalibrationData();
                                scalData.CycleIndex = cycle + 1;
                                scalData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[calPoint].ToString();
                                scalData.StandardValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[calPoint].StandardValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[calPoint].StandardValueUp.ToString();
                                scalData.StandardValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[calPoint].StandardValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[calPoint].StandardValueDown.ToString();
                                scalData.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[calPoint].ReadingValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[calPoint].ReadingValueUp.ToString();
                                scalData.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[calPoint].ReadingValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[calPoint].ReadingValueDown.ToString();
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(scalData);
                            }
                            break;
                        case 2:
                            for (int calPoint = 0; calPoint < scanedTaskTemp.TaskData.AsLeftCalDataCycleThree.Count; calPoint++)
                            {
                                SingleCalibrationData scalData = new SingleCalibrationData();
                                scalData.CycleIndex = cycle + 1;
                                scalData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[calPoint].ToString();
                                scalData.StandardValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[calPoint].StandardValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[calPoint].StandardValueUp.ToString();
                                scalData.StandardValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[calPoint].StandardValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[calPoint].StandardValueDown.ToString();
                                scalData.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[calPoint].ReadingValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[calPoint].ReadingValueUp.ToString();
                                scalData.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[calPoint].ReadingValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[calPoint].ReadingValueDown.ToString();
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(scalData);
                            }
                            break;
                        // As on the As-Found side, any cycle index from 3 upward adds no rows.
                        default:
                            break;
                    }
                }
                return scanedTaskTemp;
            }
        }

        /// <summary>
        ///  ReadSwitchData
        /// </summary>
        public ScanedTask ReadSwitchData(ScanedTask scanedTaskTemp)
        {
            // Task status is cast to the calibration status enum to decide which sides hold data
            // and need rows and views.
            switch ((Cal2.DomainModel.Tasks.CalibrationTask.CallibrationStatus)scanedTaskTemp.TaskData.Status)
            {
                case Cal2.DomainModel.Tasks.CalibrationTask.CallibrationStatus.AsFound:
                    // The builder's return value is ignored because it changes scanedTaskTemp in
                    // place.
                    ReadSwitchDataFoundLeft(scanedTaskTemp, true);
                    // A new view is created over the row list just filled, so the grouping
                    // reflects the rows built by this call.
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear();
                    // The group property is named by a string, which WPF resolves by name at run
                    // time, so it must match the CycleIndex property of the row type exactly.
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                case Cal2.DomainModel.Tasks.CalibrationTask.CallibrationStatus.AsLeft:
                    ReadSwitchDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                // For tasks with both sides, As-Found is read first and As-Left second. Because of
                // that order, the shared temperature, humidity and date fields end up with the
                // As-Left values.
                case Cal2.DomainModel.Tasks.CalibrationTask.CallibrationStatus.AsFoundAsLeft:
                    ReadSwitchDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    // Both calls write the same trip-type string, so reading twice does not change
                    // it.
                    ReadSwitchDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                // Any other status builds no rows and leaves the grouped views unset; the date
                // column shows a localized "unexecuted" text instead of a date.
                default:
                    scanedTaskTemp.CalDateBinding = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                    break;
            }
            // The same instance is returned so calls can be chained or assigned back.
            return scanedTaskTemp;
        }

        public ScanedTask ReadSwitchDataFoundLeft(ScanedTask scanedTaskTemp,bool isAsFound)
        {
            // The trip type is set before the side branch, so it is the same for As-Found and
            // As-Left. Only StabilityHigh and StabilityLow get their own localized labels.
            switch ((Cal2.DomainModel.Calibration.CalibrationPoint.AccuracyClassEnum)scanedTaskTemp.TaskData.TripType)
            {
                case Cal2.DomainModel.Calibration.CalibrationPoint.AccuracyClassEnum.StabilityHigh:
                    scanedTaskTemp.TripTypeString = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STABILITYHIGH");
                    break;
                case Cal2.DomainModel.Calibration.CalibrationPoint.AccuracyClassEnum.StabilityLow:
                    scanedTaskTemp.TripTypeString = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STABILITYLOW");
                    break;
                // Any other trip type value shows the localized "none" label.
                default:
                    scanedTaskTemp.TripTypeString = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALINTERVALDATETYPE_NONE");
                    break;
            }
            // Switch data has one row per cycle, unlike transmitter data, which has one row per
            // point per cycle.
            if (isAsFound)
            {
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;
                // Shared date and environment fields are overwritten here, as in the transmitter
                // builder.
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // The cycle count drives direct indexing into AsFoundPressureSwitchCalData, so
                // that list must have at least AsFoundCycles entries.
                for (int cycle = 0; cycle < scanedTaskTemp.TaskData.AsFoundCycles; cycle++)
                {
                    // A fresh row per cycle holds both switch states and both values for that
                    // cycle, with a 1-based CycleIndex.
                    SingleCalibrationData scalData = new SingleCalibrationData();
                    scalData.CycleIndex = cycle + 1;
                    // The state is compared as an int: 0 shows the fixed English text "Open", and
                    // every other value shows "Closed". These strings are not localized.
                    switch ((int)scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[cycle].SwitchTypeI)
                    {
                        case 0:
                            scalData.SwitchTypeIString = "Open";
                            break;
                        default:
                            scalData.SwitchTypeIString = "Closed";
                            break;
                    }
                    // Uses the same -255 placeholder rule as the transmitter values, with a
                    // tolerance of 0.01.
                    scalData.SetValueString = (Math.Abs(scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[cycle].SwitchValueI + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[cycle].SwitchValueI.ToString();
                    switch ((int)scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[cycle].SwitchTypeII)
                    {
                        case 0:
                            scalData.SwitchTypeIIString = "Open";
                            break;
                        default:
                            scalData.SwitchTypeIIString = "Closed";
                            break;
                    }
                    // The second switch value uses the same placeholder test, but its placeholder
                    // text is "------".
                    scalData.ResetValueString = (Math.Abs(scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[cycle].SwitchValueII + 255f) < 0.01) ? "------" : scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[cycle].SwitchValueII.ToString();
                    // Appended without clearing, so the caller's grouped view sees every row added
                    // so far on this side.
                    scanedTaskTemp.AsFoundCalibrationDataList.Add(scalData);
                }
                return scanedTaskTemp;
            }
            else
            {
                // As-Left mirror: it overwrites the shared date, temperature and humidity fields
                // with the As-Left values.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // AsLeftPressureSwitchCalData must hold at least AsLeftCycles entries, since each
                // cycle index reads it directly.
                for (int cycle = 0; cycle < scanedTaskTemp.TaskData.AsLeftCycles; cycle++)
                {
                    SingleCalibrationData scalData = new SingleCalibrationData();
                    scalData.CycleIndex = cycle + 1;
                    // The same 0-is-Open, otherwise-Closed mapping as the As-Found side.
                    switch ((int)scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[cycle].SwitchTypeI)
                    {
                        case 0:
                            scalData.SwitchTypeIString = "Open";
                            break;
                        default:
                            scalData.SwitchTypeIString = "Closed";
                            break;
                    }
                    scalData.SetValueString = (Math.Abs(scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[cycle].SwitchValueI + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[cycle].SwitchValueI.ToString();
                    switch ((int)scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[cycle].SwitchTypeII)
                    {
                        case 0:
                            scalData.SwitchTypeIIString = "Open";
                            break;
                        default:
                            scalData.SwitchTypeIIString = "Closed";
                            break;
                    }
                    scalData.ResetValueString = (Math.Abs(scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[cycle].SwitchValueII + 255f) < 0.01) ? "------" : scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[cycle].SwitchValueII.ToString();
                    scanedTaskTemp.AsLeftCalibrationDataList.Add(scalData);
                }
                // Returns the same instance; ReadSwitchData does not use this return value.
                return scanedTaskTemp;
            }
        }

        /// <summary>
        ///  ReadIPConverter Data
        /// </summary>
       private ScanedTask ReadIPConverterData(ScanedTask scanedTaskTemp)
        {
            // Follows the same status dispatch as ReadSwitchData, but builds rows with
            // ReadIPConverterDataFoundLeft.
            switch ((Cal2.DomainModel.Tasks.CalibrationTask.CallibrationStatus)scanedTaskTemp.TaskData.Status)
            {
                case Cal2.DomainModel.Tasks.CalibrationTask.CallibrationStatus.AsFound:
                    // Rows for the As-Found side must exist before the view is created, since the
                    // grouped view wraps the list filled by this call.
                    ReadIPConverterDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                case Cal2.DomainModel.Tasks.CalibrationTask.CallibrationStatus.AsLeft:
                    ReadIPConverterDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                // Order matters here as well: As-Left runs last, so its date, temperature and
                // humidity stay in the shared fields.
                case Cal2.DomainModel.Tasks.CalibrationTask.CallibrationStatus.AsFoundAsLeft:
                    ReadIPConverterDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    ReadIPConverterDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                // Tasks with no As-Found or As-Left status get only the localized "unexecuted"
                // date text and no grouped views.
                default:
                    scanedTaskTemp.CalDateBinding = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                    break;
            }
            // The same object comes back, now holding the grouped views for each side that was
            // read.
            return scanedTaskTemp;
        }
        #endregion

    }
}
