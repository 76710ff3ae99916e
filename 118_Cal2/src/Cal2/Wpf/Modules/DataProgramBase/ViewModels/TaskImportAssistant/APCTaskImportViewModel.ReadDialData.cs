/*
 * Fills a scanned task's display fields and per-point calibration rows from its TaskData, for
 * either the as-found or the as-left phase. The one method reads TaskData and writes formatted
 * strings back onto the same ScanedTask instance, then returns that instance, so the caller's
 * reference and the return value show the same changes. The boolean argument chooses which set of
 * inputs is read: temperature, humidity, time, process mode, cycle count and per-cycle point
 * lists. It also chooses which of the two row lists receives the new SingleCalibrationData
 * entries. Any stored value within 0.01 of -255 is shown as the text "-----" rather than as a
 * number.
 */
using System;
using System.Windows;
using Cal2.DomainModel.Calibration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Helpers;
using Selbera.Comm.Data.APC;


namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 读取数据
        /// <summary>
        /// Works on the passed object in place and returns it, so no copy is made. The first block
        /// writes header bindings shared by both phases. The branch on isAsFound then repeats the
        /// same steps over different TaskData members: environment and date, the process-mode
        /// mapping, and up to three cycles of rows. Rows are appended to AsFoundCalibrationDataList
        /// or AsLeftCalibrationDataList. The method never clears them, so anything already in the
        /// target list stays in front of the new rows.
        /// </summary>
        public ScanedTask ReadDialDataFoundLeft(ScanedTask scanedTaskTemp, bool isAsFound)
        {
            // scanedTask and scanedTaskTemp refer to the same object, so the write through
            // scanedTask on the next line also lands on the object that is returned.
            ScanedTask scanedTask = scanedTaskTemp;
            // Puts the range error in a "%FS" suffix format, for example a RangeErrorValue of 0.5
            // gives "0.5%FS". The number goes through string.Format, so its text follows the
            // current culture.
            scanedTask.RangeErrorBinding = string.Format("{0}%FS", scanedTaskTemp.TaskData.RangeErrorValue);
            // The three error fields are reset to empty strings in both phases, so values from an
            // earlier pass on this object are not left visible. Only the range error binding gets
            // new content here.
            scanedTaskTemp.RangeErrorPercent = string.Empty;
            scanedTaskTemp.ReadErrorBinding = string.Empty;
            scanedTaskTemp.ReadErrorPercent = string.Empty;

            // From here on the two branches differ only in whether the AsFound* or the AsLeft*
            // members of TaskData are read, and in which row list gets the results.
            if (isAsFound)
            {
                // The temperature and humidity bindings take the as-found values as they are, with
                // no formatting or sentinel check, unlike the per-point values further down.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                // The date binding is CalDate formatted as four-digit year, two-digit month and
                // two-digit day joined by hyphens. CalDate itself is also kept on the object for
                // other code that needs the full value.
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");

                // Translates the device's ProcessMethod into the calibration-point division method
                // used by the bindings. RoundTrip maps to RoundTrip and Symmetrical maps to
                // Symmetric. Every other value, including any added to ProcessMethod later, falls
                // to OneWay.
                switch (scanedTaskTemp.TaskData.AsFoundProcessMode)
                {
                    case ProcessMethod.RoundTrip:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case ProcessMethod.Symmetrical:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        //single-direction
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                        break;
                }

                // Visits cycle indexes 0 to AsFoundCycles minus one. A count of zero or less adds
                // no rows. The switch only has cases 0, 1 and 2, so a count above 3 still yields
                // only the first three cycles' rows.
                for (int i = 0; i < scanedTaskTemp.TaskData.AsFoundCycles; i++)
                {
                    // Each case reads its own list (CycleOne, CycleTwo or CycleThree) and stamps a
                    // one-based CycleIndex, so cycle i reads list i+1 and tags its rows with i+1.
                    switch (i)
                    {
                        case 0:
                            // Builds one row per point in the cycle-one list. The point count
                            // comes from that list, not from CalibrationPointValue.
                            for (int j = 0; j < scanedTaskTemp.TaskData.AsFoundCalDataCycleOne.Count; j++)
                            {
                                SingleCalibrationData singleCalibrationData = new SingleCalibrationData();
                                // CycleIndex is one-based, unlike the zero-based loop variable i
                                // that chose this case.
                                singleCalibrationData.CycleIndex = 1;
                                // The set point is looked up by position j, so
                                // CalibrationPointValue must hold at least as many entries as this
                                // cycle's list. Entry j of each cycle is paired with point j.
                                singleCalibrationData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                // Each numeric field goes through the same test: add 255 and check
                                // that the absolute result is under 0.01. For example, -255.004
                                // gives 0.004 and becomes "-----", while -254.98 gives 0.02 and is
                                // shown as "-254.98". All other values use plain ToString.
                                singleCalibrationData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueUp.ToString();
                                singleCalibrationData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueDown.ToString();

                                // When IsTapped is false, only the plain up and down readings are
                                // filled. The NoTapped fields of the row are not assigned at all.
                                if (!scanedTaskTemp.TaskData.IsTapped)
                                {
                                    singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueUp.ToString();
                                    singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueDown.ToString();
                                }
                                else
                                {
                                    // When IsTapped is true, the NoTapped up and down readings are
                                    // filled first, using the same -255 placeholder rule. The
                                    // plain up and down readings below are then filled exactly as
                                    // in the other branch, so a tapped task carries four reading
                                    // values per row.
                                    singleCalibrationData.ReadingValueNoTappedUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueNoTappedUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueNoTappedUp.ToString();

                                    singleCalibrationData.ReadingValueNoTappedDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueNoTappedDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueNoTappedDown.ToString();

                                    singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueUp.ToString();

                                    singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueDown.ToString();
                                }

                                // Rows go into the list in cycle order and then point order. For
                                // two points and two cycles, the order is (cycle 1, point 1),
                                // (cycle 1, point 2), (cycle 2, point 1), (cycle 2, point 2).
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                        // Same row building as case 0, but it reads AsFoundCalDataCycleTwo and
                        // tags each row with CycleIndex 2. Its length may differ from cycle one's,
                        // and only the bound on CalibrationPointValue applies.
                        case 1:
                            for (int j = 0; j < scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo.Count; j++)
                            {
                                SingleCalibrationData singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 2;
                                singleCalibrationData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                singleCalibrationData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueUp.ToString();
                                singleCalibrationData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueDown.ToString();

                                if (!scanedTaskTemp.TaskData.IsTapped)
                                {
                                    singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueUp.ToString();
                                    singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueDown.ToString();
                                }
                                else
                                {
                                    singleCalibrationData.ReadingValueNoTappedUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueNoTappedUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueNoTappedUp.ToString();
                                    singleCalibrationData.ReadingValueNoTappedDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueNoTappedDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueNoTappedDown.ToString();
                                    singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueUp.ToString();
                                    singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueDown.ToString();
                                }

                                scanedTaskTemp.AsFoundCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                        // Third and last cycle handled. It reads AsFoundCalDataCycleThree and tags
                        // each row with CycleIndex 3.
                        case 2:
                            for (int j = 0; j < scanedTaskTemp.TaskData.AsFoundCalDataCycleThree.Count; j++)
                            {
                                SingleCalibrationData singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 3;
                                singleCalibrationData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                singleCalibrationData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueUp.ToString();
                                singleCalibrationData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueDown.ToString();

                                if (!scanedTaskTemp.TaskData.IsTapped)
                                {
                                    singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueUp.ToString();
                                    singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueDown.ToString();
                                }
                                else
                                {
                                    singleCalibrationData.ReadingValueNoTappedUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueNoTappedUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueNoTappedUp.ToString();
                                    singleCalibrationData.ReadingValueNoTappedDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueNoTappedDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueNoTappedDown.ToString();
                                    singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueUp.ToString();
                                    singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueDown.ToString();
                                }

                                scanedTaskTemp.AsFoundCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                    }
                }

                // Returns the same instance that was passed in, now holding the as-found bindings
                // and the rows appended above.
                return scanedTaskTemp;
            }
            else
            {
                // The as-left branch fills the same bindings from the AsLeft* members, so the
                // header fields describe whichever phase was asked for last.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // The mapping is identical to the as-found branch but reads AsLeftProcessMode. The
                // two phases can therefore end up with different division methods.
                switch (scanedTaskTemp.TaskData.AsLeftProcessMode)
                {
                    case ProcessMethod.RoundTrip:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case ProcessMethod.Symmetrical:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        //single-direction
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                        break;
                }

                // The loop is bounded by AsLeftCycles, with the same rules as before: zero or less
                // adds nothing, and anything past three cycles is ignored because only cases 0 to
                // 2 exist.
                for (int i = 0; i < scanedTaskTemp.TaskData.AsLeftCycles; i++)
                {
                    switch (i)
                    {
                        case 0:
                            // The cycle-one as-left rows follow the same per-point steps as the
                            // as-found ones. That covers the set point taken by position, the -255
                            // placeholder test on each value, and the IsTapped choice of which
                            // reading fields to fill.
                            for (int j = 0; j < scanedTaskTemp.TaskData.AsLeftCalDataCycleOne.Count; j++)
                            {
                                SingleCalibrationData singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 1;
                                singleCalibrationData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                singleCalibrationData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueUp.ToString();
                                singleCalibrationData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueDown.ToString();

                                if (!scanedTaskTemp.TaskData.IsTapped)
                                {
                                    singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueUp.ToString();
                                    singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueDown.ToString();
                                }
                                else
                                {
                                    singleCalibrationData.ReadingValueNoTappedUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueNoTappedUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueNoTappedUp.ToString();
                                    singleCalibrationData.ReadingValueNoTappedDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueNoTappedDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueNoTappedDown.ToString();
                                    singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueUp.ToString();
                                    singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueDown.ToString();
                                }

                                // As-left rows go into AsLeftCalibrationDataList only, so the
                                // as-found list is untouched on this path.
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                        case 1:
                            // Cycle two of the as-left data. The point count comes from
                            // AsLeftCalDataCycleTwo, and CalibrationPointValue must again be at
                            // least that long.
                            for (int j = 0; j < scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo.Count; j++)
                            {
                                SingleCalibrationData singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 2;
                                singleCalibrationData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                singleCalibrationData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueUp.ToString();
                                singleCalibrationData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueDown.ToString();

                                if (!scanedTaskTemp.TaskData.IsTapped)
                                {
                                    singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueUp.ToString();
                                    singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueDown.ToString();
                                }
                                else
                                {
                                    singleCalibrationData.ReadingValueNoTappedUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueNoTappedUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueNoTappedUp.ToString();
                                    singleCalibrationData.ReadingValueNoTappedDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueNoTappedDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueNoTappedDown.ToString();
                                    singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueUp.ToString();
                                    singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueDown.ToString();
                                }

                                scanedTaskTemp.AsLeftCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                        case 2:
                            // Cycle three of the as-left data, tagged with CycleIndex 3. It is the
                            // last cycle this switch can produce.
                            for (int j = 0; j < scanedTaskTemp.TaskData.AsLeftCalDataCycleThree.Count; j++)
                            {
                                SingleCalibrationData singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 3;
                                singleCalibrationData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                singleCalibrationData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueUp.ToString();
                                singleCalibrationData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueDown.ToString();

                                if (!scanedTaskTemp.TaskData.IsTapped)
                                {
                                    singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueUp.ToString();
                                    singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueDown.ToString();
                                }
                                else
                                {
                                    singleCalibrationData.ReadingValueNoTappedUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueNoTappedUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueNoTappedUp.ToString();
                                    singleCalibrationData.ReadingValueNoTappedDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueNoTappedDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueNoTappedDown.ToString();
                                    singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueUp.ToString();
                                    singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueDown.ToString();
                                }

                                // Appended after any cycle-one and cycle-two rows, keeping the
                                // cycle-then-point order used by the as-found list.
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                    }
                }

                // Returns the passed instance with the as-left bindings set and the as-left rows
                // appended.
                return scanedTaskTemp;
            }
        }
        #endregion
    }
}
