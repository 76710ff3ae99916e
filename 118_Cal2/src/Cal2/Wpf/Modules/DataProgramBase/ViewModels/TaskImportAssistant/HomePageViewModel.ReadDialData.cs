/*
 * Builds display rows and binding strings for a scanned dial calibration task from the raw
 * as-found or as-left readings in its TaskData. ReadDialDataFoundLeft picks one side by its flag.
 * It copies that side's temperature, humidity, date and process mode into binding properties, then
 * walks up to three cycles of per-point readings. Each point becomes a SingleCalibrationData whose
 * numbers are turned into strings, with a -255 placeholder shown as a run of dashes. The row is
 * then appended to that side's calibration data list, and the filled task is returned.
 */
using System;
using System.ComponentModel.Composition;
using Cal2.Wpf.Helpers;
using Cal2.Windows;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Microsoft.Win32;
using Selbera.Comm.Data.APC;

using Cal2.DomainModel.Calibration;

using Cal2.DataAccess;
using System.Windows;


using Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant;
using Cal2.DomainModel;
using System.Windows.Threading;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    public partial class HomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// isAsFound true reads the AsFound* fields of TaskData and fills
        /// AsFoundCalibrationDataList; false reads the AsLeft* fields and fills
        /// AsLeftCalibrationDataList. The range error binding and the three cleared strings at the
        /// top are handled the same way on both paths. TaskData, the target list and
        /// CalibrationPointValue are accessed without null checks, so each must be present or the
        /// first access to it throws.
        /// </summary>
        public ScanedTask ReadDialDataFoundLeft(ScanedTask scanedTaskTemp, bool isAsFound)
        {
            ScanedTask scanedTaskCurrent = scanedTaskTemp;
            // The range error is shown as a percent of full scale by appending %FS, so a
            // RangeErrorValue of 0.5 becomes "0.5%FS". string.Format without a provider formats
            // the number with the current culture.
            scanedTaskCurrent.RangeErrorBinding = string.Format("{0}%FS", scanedTaskTemp.TaskData.RangeErrorValue);

            // These three strings are emptied here and not filled anywhere in this method, so a
            // task reused for another reading keeps no values from the previous one.
            scanedTaskTemp.RangeErrorPercent = string.Empty;
            scanedTaskTemp.ReadErrorBinding = string.Empty;
            scanedTaskTemp.ReadErrorPercent = string.Empty;

            // The two branches differ only in their AsFound versus AsLeft source fields and target
            // list. A change to one, such as the placeholder rule or the cycle limit, has to be
            // repeated in the other to keep both sides consistent.
            if (isAsFound)
            {
                // Temperature, humidity and time come from the as-found run, so the bound fields
                // describe the same run as the rows built below.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;
                // CalDate keeps the full time value, while CalDateBinding keeps only year, month
                // and day joined by hyphens, so the time of day is dropped from the displayed
                // date.
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // The stored process mode is a number: 1 maps to RoundTrip, 2 to Symmetric, and
                // every other value, including 0 and negatives, falls through to OneWay.
                switch (scanedTaskTemp.TaskData.AsFoundProcessMode)
                {
                    case 1:
                        {
                            scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip;
                            break;
                        }
                    case 2:
                        {
                            scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                            break;
                        }
                    default:
                        {
                            scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                            break;
                        }
                }

                // The loop runs AsFoundCycles times, but the switch has cases only for indexes 0
                // to 2, so at most three cycles produce rows. A count of 5 still yields cycles one
                // to three only, and a count of 0 or less adds nothing.
                for(int currentCycleIndex=0;currentCycleIndex<scanedTaskTemp.TaskData.AsFoundCycles;currentCycleIndex++)
                {
                    // Each case reads its own per-cycle list. Rows are appended in cycle order, so
                    // the list ends up grouped as all points of cycle 1, then all of cycle 2, then
                    // all of cycle 3.
                    switch (currentCycleIndex)
                    {
                        case 0:
                            {
                                // The point count comes from this cycle's own list, so cycles may
                                // differ in length and a shorter cycle simply adds fewer rows.
                                for (int currentCalibrationPointIndex = 0; currentCalibrationPointIndex < scanedTaskTemp.TaskData.AsFoundCalDataCycleOne.Count; currentCalibrationPointIndex++)
                                {
                                    // A new row object is created for every point, so no two rows
                                    // share field values by reference.
                                    SingleCalibrationData temp = new SingleCalibrationData();
                                    // CycleIndex is one-based, unlike the zero-based loop index:
                                    // loop index 0 gives CycleIndex 1.
                                    temp.CycleIndex = 1;
                                    // The set point is taken by the same index from
                                    // CalibrationPointValue, which every cycle shares. That
                                    // collection needs at least as many entries as this cycle
                                    // list, or the index access throws.
                                    temp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[currentCalibrationPointIndex].ToString();
                                    // A stored value within 0.01 of -255 is treated as having no
                                    // reading and shown as five dashes. -255 and -254.995 both
                                    // give "-----", while -254.98 is 0.02 away and is printed as a
                                    // number.
                                    temp.StandardValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[currentCalibrationPointIndex].StandardValueUp + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[currentCalibrationPointIndex].StandardValueUp.ToString();
                                    // The down value gets the same placeholder check on its own,
                                    // so a row can show a number going up and dashes coming down.
                                    temp.StandardValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[currentCalibrationPointIndex].StandardValueDown + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[currentCalibrationPointIndex].StandardValueDown.ToString();
                                    // IsTapped belongs to the whole task, so every row takes the
                                    // same branch. When it is false, only the plain up/down
                                    // readings are filled, and the NoTapped fields keep whatever a
                                    // new SingleCalibrationData holds.
                                    if (!scanedTaskTemp.TaskData.IsTapped)
                                    {
                                        temp.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[currentCalibrationPointIndex].ReadingValueUp + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[currentCalibrationPointIndex].ReadingValueUp.ToString();
                                        temp.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[currentCalibrationPointIndex].ReadingValueDown + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[currentCalibrationPointIndex].ReadingValueDown.ToString();
                                    }
                                    else
                                    {
                                        // The NoTapped readings come from their own fields of the
                                        // same cycle entry, not from the plain readings, so a
                                        // tapped row can show different values in the two pairs.
                                        temp.ReadingValueNoTappedUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[currentCalibrationPointIndex].ReadingValueNoTappedUp + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[currentCalibrationPointIndex].ReadingValueNoTappedUp.ToString();
                                        temp.ReadingValueNoTappedDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[currentCalibrationPointIndex].ReadingValueNoTappedDown + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[currentCalibrationPointIndex].ReadingValueNoTappedDown.ToString();

                                        // In the tapped case the plain up/down readings are filled
                                        // as well, so both pairs appear on the row, each with its
                                        // own -255 check.
                                        temp.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[currentCalibrationPointIndex].ReadingValueUp + 255f) < 0.01) ?
                                                                           "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[currentCalibrationPointIndex].ReadingValueUp.ToString();
                                        temp.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[currentCalibrationPointIndex].ReadingValueDown + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[currentCalibrationPointIndex].ReadingValueDown.ToString();

                                    }
                                    // Rows are added to the existing list without clearing it, so
                                    // each call appends another full set to whatever the list
                                    // already holds.
                                    scanedTaskTemp.AsFoundCalibrationDataList.Add(temp);
                                }
                                break;
                            }
                        case 1:
                            {
                                // Cycle two repeats the cycle one steps against
                                // AsFoundCalDataCycleTwo; only the source list and the CycleIndex
                                // of 2 differ.
                                for (int currentCalibrationPointIndex = 0; currentCalibrationPointIndex < scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo.Count; currentCalibrationPointIndex++)
                                {
                                    SingleCalibrationData temp = new SingleCalibrationData();
                                    // Tagging rows as cycle 2 is what tells them apart from cycle
                                    // one rows that carry the same set points.
                                    temp.CycleIndex = 2;
                                    // Point i of every cycle is paired with the same
                                    // CalibrationPointValue[i], so set points line up across
                                    // cycles.
                                    temp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[currentCalibrationPointIndex].ToString();
                                    temp.StandardValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[currentCalibrationPointIndex].StandardValueUp + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[currentCalibrationPointIndex].StandardValueUp.ToString();
                                    temp.StandardValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[currentCalibrationPointIndex].StandardValueDown + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[currentCalibrationPointIndex].StandardValueDown.ToString();
                                    if (!scanedTaskTemp.TaskData.IsTapped)
                                    {
                                        temp.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueUp + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueUp.ToString();
                                        temp.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueDown + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueDown.ToString();
                                    }
                                    else
                                    {
                                        // Same tapped handling as cycle one: the NoTapped pair is
                                        // read from its own stored fields before the plain pair is
                                        // filled.
                                        temp.ReadingValueNoTappedUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueNoTappedUp + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueNoTappedUp.ToString();
                                        temp.ReadingValueNoTappedDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueNoTappedDown + 255f) < 0.01) ?
                                                                             "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueNoTappedDown.ToString();
                                        temp.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueUp + 255f) < 0.01) ?
                                                                           "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueUp.ToString();
                                        temp.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueDown + 255f) < 0.01) ?
                                                                          "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueDown.ToString();

                                    }
                                    // These rows land after the cycle one rows added earlier in
                                    // this call, keeping the cycle grouping.
                                    scanedTaskTemp.AsFoundCalibrationDataList.Add(temp);
                                }
                                break;
                            }
                        case 2:
                            {
                                // This is the third and last cycle the switch handles, read from
                                // AsFoundCalDataCycleThree with CycleIndex 3. Any loop index above
                                // 2 reaches no case.
                                for (int currentCalibrationPointIndex = 0; currentCalibrationPointIndex < scanedTaskTemp.TaskData.AsFoundCalDataCycleThree.Count; currentCalibrationPointIndex++)
                                {
                                    SingleCalibrationData temp = new SingleCalibrationData();
                                    temp.CycleIndex = 3;
                                    temp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[currentCalibrationPointIndex].ToString();
                                    // The same -255 placeholder rule applies to every standard and
                                    // reading value in this cycle.
                                    temp.StandardValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[currentCalibrationPointIndex].StandardValueUp + 255f) < 0.01) ?
                                                                        "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[currentCalibrationPointIndex].StandardValueUp.ToString();
                                    temp.StandardValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[currentCalibrationPointIndex].StandardValueDown + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[currentCalibrationPointIndex].StandardValueDown.ToString();
                                    if (!scanedTaskTemp.TaskData.IsTapped)
                                    {
                                        temp.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[currentCalibrationPointIndex].ReadingValueUp + 255f) < 0.01) ?
                                                                           "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[currentCalibrationPointIndex].ReadingValueUp.ToString();
                                        temp.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[currentCalibrationPointIndex].ReadingValueDown + 255f) < 0.01) ?
                                                                           "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[currentCalibrationPointIndex].ReadingValueDown.ToString();
                                    }
                                    else
                                    {
                                        temp.ReadingValueNoTappedUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[currentCalibrationPointIndex].ReadingValueNoTappedUp + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[currentCalibrationPointIndex].ReadingValueNoTappedUp.ToString();
                                        temp.ReadingValueNoTappedDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[currentCalibrationPointIndex].ReadingValueNoTappedDown + 255f) < 0.01) ?
                                                                             "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[currentCalibrationPointIndex].ReadingValueNoTappedDown.ToString();
                                        temp.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[currentCalibrationPointIndex].ReadingValueUp + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[currentCalibrationPointIndex].ReadingValueUp.ToString();
                                        temp.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[currentCalibrationPointIndex].ReadingValueDown + 255f) < 0.01) ?
                                                                           "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[currentCalibrationPointIndex].ReadingValueDown.ToString();

                                    }
                                    // Appended after cycles one and two, which completes the
                                    // as-found rows for this call.
                                    scanedTaskTemp.AsFoundCalibrationDataList.Add(temp);
                                }
                                break;
                            }

                    }
                }
                // The as-found path returns here, so the as-left fields and list are not touched
                // on this call.
                return scanedTaskTemp;
            }
            else
            {
                // The as-left path takes temperature, humidity and time from the AsLeft fields, so
                // the same binding properties now describe the as-left run instead.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
                // The date text is cut to year, month and day here too; CalDate itself keeps the
                // time.
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // Same mapping as for as-found: 1 is RoundTrip, 2 is Symmetric, anything else is
                // OneWay. The as-left mode is read from its own field, so the two sides can show
                // different modes.
                switch (scanedTaskTemp.TaskData.AsLeftProcessMode)
                {
                    case 1:
                        {
                            scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip;
                            break;
                        }
                    case 2:
                        {
                            scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                            break;
                        }
                    default:
                        {
                            scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                            break;
                        }
                }

                // The same three-cycle limit applies: an AsLeftCycles value above 3 adds nothing
                // past cycle three, and 0 or less adds no rows.
                for (int currentCycleIndex = 0; currentCycleIndex < scanedTaskTemp.TaskData.AsLeftCycles; currentCycleIndex++)
                {
                    switch (currentCycleIndex)
                    {
                        case 0:
                            {
                                // Cycle one of the as-left data; each point of
                                // AsLeftCalDataCycleOne becomes one row with CycleIndex 1.
                                for (int currentCalibrationPointIndex = 0; currentCalibrationPointIndex < scanedTaskTemp.TaskData.AsLeftCalDataCycleOne.Count; currentCalibrationPointIndex++)
                                {
                                    SingleCalibrationData temp = new SingleCalibrationData();
                                    temp.CycleIndex = 1;
                                    // Set points come from the same CalibrationPointValue used by
                                    // the as-found rows, so both sides share set point labels by
                                    // index.
                                    temp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[currentCalibrationPointIndex].ToString();
                                    // Same placeholder test as elsewhere: a value whose distance
                                    // from -255 is under 0.01 becomes "-----".
                                    temp.StandardValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[currentCalibrationPointIndex].StandardValueUp + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[currentCalibrationPointIndex].StandardValueUp.ToString();
                                    temp.StandardValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[currentCalibrationPointIndex].StandardValueDown + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[currentCalibrationPointIndex].StandardValueDown.ToString();
                                    // As on the as-found side, IsTapped decides for every as-left
                                    // row whether the NoTapped pair is filled.
                                    if (!scanedTaskTemp.TaskData.IsTapped)
                                    {
                                        temp.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[currentCalibrationPointIndex].ReadingValueUp + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[currentCalibrationPointIndex].ReadingValueUp.ToString();
                                        temp.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[currentCalibrationPointIndex].ReadingValueDown + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[currentCalibrationPointIndex].ReadingValueDown.ToString();
                                    }
                                    else
                                    {
                                        temp.ReadingValueNoTappedUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[currentCalibrationPointIndex].ReadingValueNoTappedUp + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[currentCalibrationPointIndex].ReadingValueNoTappedUp.ToString();
                                        temp.ReadingValueNoTappedDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[currentCalibrationPointIndex].ReadingValueNoTappedDown + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[currentCalibrationPointIndex].ReadingValueNoTappedDown.ToString();
                                        temp.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[currentCalibrationPointIndex].ReadingValueUp + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[currentCalibrationPointIndex].ReadingValueUp.ToString();
                                        temp.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[currentCalibrationPointIndex].ReadingValueDown + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[currentCalibrationPointIndex].ReadingValueDown.ToString();

                                    }
                                    // As-left rows go only to AsLeftCalibrationDataList, which is
                                    // also appended to rather than cleared.
                                    scanedTaskTemp.AsLeftCalibrationDataList.Add(temp);
                                }
                                break;
                            }
                        case 1:
                            {
                                // Cycle two of the as-left data follows the same steps with
                                // CycleIndex 2, reading AsLeftCalDataCycleTwo.
                                for (int currentCalibrationPointIndex = 0; currentCalibrationPointIndex < scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo.Count; currentCalibrationPointIndex++)
                                {
                                    SingleCalibrationData temp = new SingleCalibrationData();
                                    temp.CycleIndex = 2;
                                    temp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[currentCalibrationPointIndex].ToString();
                                    temp.StandardValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[currentCalibrationPointIndex].StandardValueUp + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[currentCalibrationPointIndex].StandardValueUp.ToString();
                                    temp.StandardValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[currentCalibrationPointIndex].StandardValueDown + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[currentCalibrationPointIndex].StandardValueDown.ToString();
                                    if (!scanedTaskTemp.TaskData.IsTapped)
                                    {
                                        temp.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueUp + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueUp.ToString();
                                        temp.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueDown + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueDown.ToString();
                                    }
                                    else
                                    {
                                        // Tapped rows again get the NoTapped pair from its own
                                        // stored fields, then the plain pair.
                                        temp.ReadingValueNoTappedUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueNoTappedUp + 255f) < 0.01) ?
                                                                           "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueNoTappedUp.ToString();
                                        temp.ReadingValueNoTappedDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueNoTappedDown + 255f) < 0.01) ?
                                                                             "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueNoTappedDown.ToString();
                                        temp.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueUp + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueUp.ToString();
                                        temp.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueDown + 255f) < 0.01) ?
                                                                           "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[currentCalibrationPointIndex].ReadingValueDown.ToString();

                                    }
                                    // Appended after the as-left cycle one rows, keeping the cycle
                                    // order.
                                    scanedTaskTemp.AsLeftCalibrationDataList.Add(temp);
                                }
                                break;
                            }
                        case 2:
                            {
                                // Cycle three of the as-left data, the last one the switch
                                // handles, read from AsLeftCalDataCycleThree.
                                for (int currentCalibrationPointIndex = 0; currentCalibrationPointIndex < scanedTaskTemp.TaskData.AsLeftCalDataCycleThree.Count; currentCalibrationPointIndex++)
                                {
                                    SingleCalibrationData temp = new SingleCalibrationData();
                                    temp.CycleIndex = 3;
                                    temp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[currentCalibrationPointIndex].ToString();
                                    temp.StandardValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[currentCalibrationPointIndex].StandardValueUp + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[currentCalibrationPointIndex].StandardValueUp.ToString();
                                    temp.StandardValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[currentCalibrationPointIndex].StandardValueDown + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[currentCalibrationPointIndex].StandardValueDown.ToString();
                                    if (!scanedTaskTemp.TaskData.IsTapped)
                                    {
                                        temp.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[currentCalibrationPointIndex].ReadingValueUp + 255f) < 0.01) ?
                                                                           "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[currentCalibrationPointIndex].ReadingValueUp.ToString();
                                        temp.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[currentCalibrationPointIndex].ReadingValueDown + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[currentCalibrationPointIndex].ReadingValueDown.ToString();
                                    }
                                    else
                                    {
                                        temp.ReadingValueNoTappedUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[currentCalibrationPointIndex].ReadingValueNoTappedUp + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[currentCalibrationPointIndex].ReadingValueNoTappedUp.ToString();
                                        temp.ReadingValueNoTappedDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[currentCalibrationPointIndex].ReadingValueNoTappedDown + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[currentCalibrationPointIndex].ReadingValueNoTappedDown.ToString();
                                        temp.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[currentCalibrationPointIndex].ReadingValueUp + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[currentCalibrationPointIndex].ReadingValueUp.ToString();
                                        temp.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[currentCalibrationPointIndex].ReadingValueDown + 255f) < 0.01) ?
                                                                            "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[currentCalibrationPointIndex].ReadingValueDown.ToString();

                                    }
                                    // Appended last, after the as-left cycles one and two.
                                    scanedTaskTemp.AsLeftCalibrationDataList.Add(temp);
                                }
                                break;
                            }

                    }
                }
                // Returns after the as-left rows are added; the as-found fields and list are left
                // as they were.
                return scanedTaskTemp;
            }
        }
    }
}
