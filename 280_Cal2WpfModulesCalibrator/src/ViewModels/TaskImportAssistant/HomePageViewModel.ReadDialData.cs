/*
 * Converts the raw calibration record held in a ScanedTask's TaskData into display-ready text and
 * lists on that same ScanedTask, for its as-found pass, its as-left pass or both.
 * ReadDialDataFoundLeft copies temperature, humidity and date, maps the process mode, and expands
 * up to three cycles of measurement points into SingleCalibrationData rows whose numbers are
 * turned into strings. ReadDigitalData picks which passes to load from TaskData.Status, calls
 * ReadDigitalDataFoundLeft for each, then groups the resulting list by CycleIndex. Both methods
 * change the object they receive and return that same reference.
 */
using System;
using System.Text;
using System.Data;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.Device;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.CommonResx;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Data.APC;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.ATC;
using Selbera.Comm.Devices.ATCU;
using Selbera.Comm.Devices.Common;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    public partial class HomePageViewModel : EmbedToolViewModel
    {
        #region "For Standard Task"
        /// <summary>
        /// Fills the bindings and the calibration data list for one pass. When isAsFound is true it
        /// reads the AsFound members of TaskData and appends to AsFoundCalibrationDataList; when
        /// false it reads the AsLeft members and appends to AsLeftCalibrationDataList. Temperature,
        /// humidity, date and process mode bindings are single fields shared by both passes, so a
        /// call for as-found followed by one for as-left leaves the as-left values in them. The
        /// lists are appended to and never cleared here, so a second call for the same pass on one
        /// object adds every row again.
        /// </summary>
        public ScanedTask ReadDialDataFoundLeft(ScanedTask scanedTaskTemp, bool isAsFound)
        {
            // The range error text is built before the branch and is the same for both passes: a
            // RangeErrorValue of 1.5 gives "1.5%FS", with the decimal separator taken from the
            // current culture.
            scanedTaskTemp.RangeErrorBinding = string.Format("{0}%FS", scanedTaskTemp.TaskData.RangeErrorValue);
            // The percent and read error fields are emptied on every call, so text left from an
            // earlier call on the same object does not carry over.
            scanedTaskTemp.RangeErrorPercent = String.Empty;
            scanedTaskTemp.ReadErrorBinding = String.Empty;
            scanedTaskTemp.ReadErrorPercent = String.Empty;
            if (isAsFound)
            {
                // As-found branch: every value below comes from the AsFound members of TaskData;
                // the else branch repeats these steps one for one with the AsLeft members.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                // CalDate keeps the full value, while CalDateBinding holds only year, month and
                // day as dash-separated text, so the time of day is dropped from what is
                // displayed.
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");

                // Only RoundTrip and Symmetrical are matched by name. The default arm comes first
                // in the source but still runs only when neither of them matches, so any other
                // mode value is shown as OneWay.
                switch (scanedTaskTemp.TaskData.AsFoundProcessMode)
                {
                    default:
                        {
                            scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.OneWay;
                            break;
                        }
                    case ProcessCalibrationData.ProcessMode.RoundTrip:
                        {
                            scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.RoundTrip;
                            break;
                        }
                    case ProcessCalibrationData.ProcessMode.Symmetrical:
                        {
                            scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.Symmetric;
                            break;
                        }
                }
                // A cycle count of zero or less skips the expansion and leaves
                // AsFoundCalibrationDataList as it was.
                if (scanedTaskTemp.TaskData.AsFoundCycles >= 1)
                {
                    for (int i = 0; i < scanedTaskTemp.TaskData.AsFoundCycles; i++)
                    {
                        // The loop index picks which per-cycle list to read: 0, 1 and 2 map to
                        // cycle one, two and three. There is no case for 3 or more, so with
                        // AsFoundCycles of 5 only three cycles of rows are produced and the last
                        // two iterations do nothing.
                        switch (i)
                        {
                            case 0:
                                {
                                    // The row count comes from this cycle's own list, while the
                                    // set point is read from CalibrationPointValue at the same
                                    // index j. That collection therefore needs at least as many
                                    // entries as the cycle list for every row to get a set point.
                                    for (int j = 0; j < scanedTaskTemp.TaskData.AsFoundCalDataCycleOne.Count; j++)
                                    {
                                        // A new row object is created for each point, so no two
                                        // rows share an instance.
                                        SingleCalibrationData singleCalibrationDataTemp = new SingleCalibrationData();
                                        // CycleIndex is 1-based, numbering the cycle rather than
                                        // copying the loop index. The grouping calls in
                                        // ReadDigitalData use the property name "CycleIndex" as
                                        // their key.
                                        singleCalibrationDataTemp.CycleIndex = 1;
                                        singleCalibrationDataTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                        // Every numeric field goes through the same test. A value
                                        // within 0.01 of -255 becomes the text "-----", and any
                                        // other value becomes its ToString form. For example,
                                        // -255.004 gives |0.004| < 0.01 and shows dashes, while
                                        // -254.98 gives 0.02 and shows the number. The float sum
                                        // is compared against a double threshold, so the test is
                                        // done in double.
                                        singleCalibrationDataTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueUp.ToString();
                                        singleCalibrationDataTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueDown.ToString();
                                        // When IsTapped is false, only the up and down readings
                                        // are filled, and the two NoTapped fields keep whatever
                                        // value a new SingleCalibrationData starts with. When
                                        // IsTapped is true, all four reading fields are filled.
                                        if (!scanedTaskTemp.TaskData.IsTapped)
                                        {
                                            singleCalibrationDataTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueUp.ToString();
                                            singleCalibrationDataTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueDown.ToString();
                                        }
                                        else
                                        {
                                            // Tapped branch: the NoTapped readings are set first,
                                            // then the ordinary up and down readings are filled
                                            // exactly as in the untapped branch, using the same
                                            // dash rule.
                                            singleCalibrationDataTemp.ReadingValueNoTappedUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueNoTappedUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueNoTappedUp.ToString();
                                            singleCalibrationDataTemp.ReadingValueNoTappedDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueNoTappedDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueNoTappedDown.ToString();
                                            singleCalibrationDataTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueUp.ToString();
                                            singleCalibrationDataTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueDown.ToString();
                                        }
                                        // Rows are appended in cycle order and, inside a cycle, in
                                        // the order of that cycle's list. The finished list holds
                                        // all of cycle 1, then all of cycle 2, then all of cycle
                                        // 3.
                                        scanedTaskTemp.AsFoundCalibrationDataList.Add(singleCalibrationDataTemp);
                                    }
                                } break;
                            // Cycle two repeats the cycle one steps against AsFoundCalDataCycleTwo
                            // and tags its rows with CycleIndex 2. Set points are again taken from
                            // CalibrationPointValue by position, so every cycle reuses the same
                            // set point list.
                            case 1:
                                {
                                    for (int j = 0; j < scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo.Count; j++)
                                    {
                                        SingleCalibrationData singleCalibrationDataTemp = new SingleCalibrationData();
                                        singleCalibrationDataTemp.CycleIndex = 2;
                                        singleCalibrationDataTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                        singleCalibrationDataTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueUp.ToString();
                                        singleCalibrationDataTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueDown.ToString();
                                        if (!scanedTaskTemp.TaskData.IsTapped)
                                        {
                                            singleCalibrationDataTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueUp.ToString();
                                            singleCalibrationDataTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueDown.ToString();
                                        }
                                        else
                                        {
                                            singleCalibrationDataTemp.ReadingValueNoTappedUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueNoTappedUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueNoTappedUp.ToString();
                                            singleCalibrationDataTemp.ReadingValueNoTappedDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueNoTappedDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueNoTappedDown.ToString();
                                            singleCalibrationDataTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueUp.ToString();
                                            singleCalibrationDataTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueDown.ToString();
                                        }
                                        scanedTaskTemp.AsFoundCalibrationDataList.Add(singleCalibrationDataTemp);
                                    }
                                } break;
                            // Cycle three follows the same steps with AsFoundCalDataCycleThree and
                            // CycleIndex 3. Any change to how a row is built has to be repeated in
                            // all six copies of this block, three for each pass.
                            case 2:
                                {
                                    for (int j = 0; j < scanedTaskTemp.TaskData.AsFoundCalDataCycleThree.Count; j++)
                                    {
                                        SingleCalibrationData singleCalibrationDataTemp = new SingleCalibrationData();
                                        singleCalibrationDataTemp.CycleIndex = 3;
                                        singleCalibrationDataTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                        singleCalibrationDataTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueUp.ToString();
                                        singleCalibrationDataTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueDown.ToString();
                                        if (!scanedTaskTemp.TaskData.IsTapped)
                                        {
                                            singleCalibrationDataTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueUp.ToString();
                                            singleCalibrationDataTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueDown.ToString();
                                        }
                                        else
                                        {
                                            singleCalibrationDataTemp.ReadingValueNoTappedUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueNoTappedUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueNoTappedUp.ToString();
                                            singleCalibrationDataTemp.ReadingValueNoTappedDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueNoTappedDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueNoTappedDown.ToString();
                                            singleCalibrationDataTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueUp.ToString();
                                            singleCalibrationDataTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueDown.ToString();
                                        }
                                        scanedTaskTemp.AsFoundCalibrationDataList.Add(singleCalibrationDataTemp);
                                    }
                                } break;
                        }
                    }
                }
                // Returns the same object that was passed in, now filled for the as-found pass.
                return scanedTaskTemp;
            }
            else
            {
                // As-left branch: it matches the as-found branch except that it reads the AsLeft
                // members and appends to AsLeftCalibrationDataList. It overwrites the shared
                // temperature, humidity, date and process mode bindings.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // Same mapping as for as-found: anything other than RoundTrip or Symmetrical is
                // shown as OneWay.
                switch (scanedTaskTemp.TaskData.AsLeftProcessMode)
                {
                    default:
                        {
                            scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.OneWay;
                            break;
                        }
                    case ProcessCalibrationData.ProcessMode.RoundTrip:
                        {
                            scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.RoundTrip;
                            break;
                        }
                    case ProcessCalibrationData.ProcessMode.Symmetrical:
                        {
                            scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.Symmetric;
                            break;
                        }
                }
                // The as-left cycle count is read separately from the as-found one, so the two
                // passes may hold different numbers of cycles. Again, only the first three are
                // expanded.
                if (scanedTaskTemp.TaskData.AsLeftCycles >= 1)
                {
                    for (int i = 0; i < scanedTaskTemp.TaskData.AsLeftCycles; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                {
                                    // Rows are built exactly as in the as-found cycle one block,
                                    // including the dash rule near -255 and the IsTapped split.
                                    for (int j = 0; j < scanedTaskTemp.TaskData.AsLeftCalDataCycleOne.Count; j++)
                                    {
                                        SingleCalibrationData singleCalibrationDataTemp = new SingleCalibrationData();
                                        singleCalibrationDataTemp.CycleIndex = 1;
                                        singleCalibrationDataTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                        singleCalibrationDataTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueUp.ToString();
                                        singleCalibrationDataTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueDown.ToString();
                                        if (!scanedTaskTemp.TaskData.IsTapped)
                                        {
                                            singleCalibrationDataTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueUp.ToString();
                                            singleCalibrationDataTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueDown.ToString();
                                        }
                                        else
                                        {
                                            singleCalibrationDataTemp.ReadingValueNoTappedUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueNoTappedUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueNoTappedUp.ToString();
                                            singleCalibrationDataTemp.ReadingValueNoTappedDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueNoTappedDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueNoTappedDown.ToString();
                                            singleCalibrationDataTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueUp.ToString();
                                            singleCalibrationDataTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueDown.ToString();
                                        }
                                        // As-left rows go to their own list, so any as-found rows
                                        // already loaded on this object are left as they are.
                                        scanedTaskTemp.AsLeftCalibrationDataList.Add(singleCalibrationDataTemp);
                                    }
                                } break;
                            case 1:
                                {
                                    for (int j = 0; j < scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo.Count; j++)
                                    {
                                        SingleCalibrationData singleCalibrationDataTemp = new SingleCalibrationData();
                                        singleCalibrationDataTemp.CycleIndex = 2;
                                        singleCalibrationDataTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                        singleCalibrationDataTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueUp.ToString();
                                        singleCalibrationDataTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueDown.ToString();
                                        if (!scanedTaskTemp.TaskData.IsTapped)
                                        {
                                            singleCalibrationDataTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueUp.ToString();
                                            singleCalibrationDataTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueDown.ToString();
                                        }
                                        else
                                        {
                                            singleCalibrationDataTemp.ReadingValueNoTappedUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueNoTappedUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueNoTappedUp.ToString();
                                            singleCalibrationDataTemp.ReadingValueNoTappedDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueNoTappedDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueNoTappedDown.ToString();
                                            singleCalibrationDataTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueUp.ToString();
                                            singleCalibrationDataTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueDown.ToString();
                                        }
                                        scanedTaskTemp.AsLeftCalibrationDataList.Add(singleCalibrationDataTemp);
                                    }
                                } break;
                            // Cycle three of the as-left pass reads AsLeftCalDataCycleThree and
                            // tags its rows with CycleIndex 3.
                            case 2:
                                {
                                    for (int j = 0; j < scanedTaskTemp.TaskData.AsLeftCalDataCycleThree.Count; j++)
                                    {
                                        SingleCalibrationData singleCalibrationDataTemp = new SingleCalibrationData();
                                        singleCalibrationDataTemp.CycleIndex = 3;
                                        singleCalibrationDataTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                        singleCalibrationDataTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueUp.ToString();
                                        singleCalibrationDataTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueDown.ToString();
                                        if (!scanedTaskTemp.TaskData.IsTapped)
                                        {
                                            singleCalibrationDataTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueUp.ToString();
                                            singleCalibrationDataTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueDown.ToString();
                                        }
                                        else
                                        {
                                            singleCalibrationDataTemp.ReadingValueNoTappedUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueNoTappedUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueNoTappedUp.ToString();
                                            singleCalibrationDataTemp.ReadingValueNoTappedDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueNoTappedDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueNoTappedDown.ToString();
                                            singleCalibrationDataTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueUp.ToString();
                                            singleCalibrationDataTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueDown.ToString();
                                        }
                                        scanedTaskTemp.AsLeftCalibrationDataList.Add(singleCalibrationDataTemp);
                                    }
                                } break;
                        }
                    }
                }
                // Returns the same object that was passed in, now filled for the as-left pass.
                return scanedTaskTemp;
            }
        }
        #endregion

        #region "For Digital Task"
        /// <summary>
        /// Loads one or both passes of a digital task based on TaskData.Status, then builds grouped
        /// lists keyed by each row's CycleIndex. The per-pass reading is done by
        /// ReadDigitalDataFoundLeft. Its return value is not used, so the grouping works only on
        /// what that call leaves in scanedTaskTemp's lists.
        /// </summary>
        public ScanedTask ReadDigitalData(ScanedTask scanedTaskTemp)
        {
            // Status selects the passes to load: AsFound, AsLeft, both, or none for any other
            // value.
            switch (scanedTaskTemp.TaskData.Status)
            {             
                case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFound:
                    {
                        ReadDigitalDataFoundLeft(scanedTaskTemp, true);
                        // The grouped list is created from AsFoundCalibrationDataList as it stands
                        // after the read, so it has to come after that call.
                        scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");
                        break;
                    }
                case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeft:
                    {
                        ReadDigitalDataFoundLeft(scanedTaskTemp, false);
                        // The as-left grouping is built the same way, from
                        // AsLeftCalibrationDataList after the as-left read.
                        scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");
                        break;
                    }
                // Both passes: as-found is read and grouped first, then as-left. Any single-value
                // binding that both reads write ends up holding the as-left value, because that
                // read runs last.
                case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFoundAsLeft:
                    {
                        ReadDigitalDataFoundLeft(scanedTaskTemp, true);
                        scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");
                        ReadDigitalDataFoundLeft(scanedTaskTemp, false);
                        scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");
                        break;
                    }
                // Any other status loads no pass: no list is filled or grouped, and only the date
                // text is changed.
                default:
                    {
                        // The date text is replaced with the string LanguageHelper returns for the
                        // key TASKIMPORTASSISTANT_UNEXECUTED, so the current language decides what
                        // is shown.
                        scanedTaskTemp.CalDateBinding = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                        break;
                    }
            }
            // The same instance is returned in every case, whether or not any data was loaded.
            return scanedTaskTemp;
        }
        #endregion
    }
}
