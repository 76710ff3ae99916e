/*
 * Turns a scanned APC task's raw readings into the display fields and row lists of a ScanedTask.
 * ReadDialData reads the task's recorded status and calls ReadDialDataFoundLeft for the as-found
 * side, the as-left side or both, then groups each filled flat list by cycle number.
 * ReadDialDataFoundLeft copies environment values, the date and the processing mode onto scalar
 * bindings shared by both sides. It also appends one SingleCalibrationData row per point per
 * cycle, showing numbers near -255 as dashes. Both methods change the passed ScanedTask in place
 * and return it, so the shared bindings keep the values of whichever side was converted last.
 */
using System;
using System.ComponentModel.Composition;
using System.Text;
using Selbera.Comm.Data.APC;
using Selbera.Comm.Core;
using System.Windows.Threading;
using Cal2.DomainModel;
using Microsoft.Win32;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    public partial class APCTaskImportViewModel:TaskImportBaseViewModel
    {
        /// <summary>
        ///由读出的原始数据至各属性值的赋值操作
        /// </summary>
        public ScanedTask ReadDialData(ScanedTask scanedTaskTemp)
        {
            // The status decides which halves of the raw data get converted. Any value other than
            // the three named ones falls to the default branch, which leaves both flat row lists
            // and both grouped lists untouched.
            switch (scanedTaskTemp.TaskData.Status)
            {
                //只有AsFound
                case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFound:
                    {
                        // Appends the as-found rows and sets the shared bindings from the as-found
                        // values. It has to run before the grouping call below, because the
                        // grouped list is built from the flat list that this call fills.
                        ReadDialDataFoundLeft(scanedTaskTemp, true);
                        // Rows are grouped by their CycleIndex property, which
                        // ReadDialDataFoundLeft sets to 1, 2 or 3, so all rows of one cycle land
                        // in the same group.
                        scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");
                        break;
                    }
                //只有AsLeft
                case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeft:
                    {
                        // Only the as-left side is converted here. The as-found flat list and its
                        // grouped list keep whatever they held before.
                        ReadDialDataFoundLeft(scanedTaskTemp, false);
                        // As in the as-found case, grouping reads the list that was just filled,
                        // so it has to follow the conversion call.
                        scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");
                        break;
                    }
                //二者都有
                case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFoundAsLeft:
                    {

                        // As-found is converted first and as-left second. Both calls write the
                        // same temperature, humidity, date and process-mode bindings, so the
                        // values left on display afterwards are the as-left ones. Swapping the two
                        // calls would leave the as-found values on display instead.
                        ReadDialDataFoundLeft(scanedTaskTemp, true);
                        scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");
                        // Each side appends to its own list, so the as-found rows added above are
                        // not touched by this call.
                        ReadDialDataFoundLeft(scanedTaskTemp, false);
                        scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");
                        break;

                    }
                //二者都没有
                default:
                    {
                        // Even without executed data the range error is still shown. For example,
                        // a RangeErrorValue of 0.5 becomes "0.5%FS", with the decimal separator
                        // taken from the current culture.
                        scanedTaskTemp.RangeErrorBinding = string.Format("{0}%FS", scanedTaskTemp.TaskData.RangeErrorValue);
                        scanedTaskTemp.RangeErrorPercent = String.Empty;
                        // Both error-percent fields and the read-error text are blanked, matching
                        // what ReadDialDataFoundLeft writes for these fields.
                        scanedTaskTemp.ReadErrorBinding = String.Empty;
                        scanedTaskTemp.ReadErrorPercent = String.Empty;
                        // The date column shows a localized text looked up by key instead of a
                        // date. CalDate itself, the temperature, the humidity and the process mode
                        // are not touched in this branch.
                        scanedTaskTemp.CalDateBinding = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                        break;
                    }

            }
            // Returns the same instance that was passed in, after it has been changed in place.
            return scanedTaskTemp;
        }

        /// <summary>
        /// 将数据从任务转化到屏幕显示数据表中
        /// </summary>
        /// <param name="isAsFound">true则将同步后的数据转换为AsFound数据，否则转换为AsLeft数据</param>
        public ScanedTask ReadDialDataFoundLeft(ScanedTask scanedTaskTemp, bool isAsFound)
        {
            // These four header fields are written the same way for both sides. Calling the method
            // for as-found and then for as-left simply rewrites them with identical values.
            scanedTaskTemp.RangeErrorBinding = string.Format("{0}%FS", scanedTaskTemp.TaskData.RangeErrorValue);
            scanedTaskTemp.RangeErrorPercent = String.Empty;
            scanedTaskTemp.ReadErrorBinding = String.Empty;
            scanedTaskTemp.ReadErrorPercent = String.Empty;
            // The flag picks both the source fields on TaskData (AsFound or AsLeft) and the target
            // list on ScanedTask (AsFoundCalibrationDataList or AsLeftCalibrationDataList).
            if (isAsFound)
            {
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;
                // CalDate keeps the full timestamp, while CalDateBinding keeps only the date part.
                // The "yyyy-MM-dd" pattern drops the time of day, so two readings taken on the
                // same day show the same text.
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // The stored mode is an integer, so it is matched against the enum values cast to
                // int. Any code that is neither RoundTrip nor Symmetric, including an unknown one,
                // maps to OneWay.
                switch (scanedTaskTemp.TaskData.AsFoundProcessMode)
                {
                    case (int)ProcessCalibrationData.ProcessCalibrationDataMethod.RoundTrip:
                        {
                            scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.RoundTrip;
                            break;
                        }
                    case (int)ProcessCalibrationData.ProcessCalibrationDataMethod.Symmetric:
                        {
                            scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.Symmetric;
                            break;
                        }
                    default:
                        {
                            scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.OneWay;
                            break;
                        }
                }

                // The switch below only has cases for indexes 0, 1 and 2. With AsFoundCycles at 5,
                // only cycles 1 to 3 produce rows; with 0 or a negative count, no rows are
                // appended at all.
                for (int i = 0; i < scanedTaskTemp.TaskData.AsFoundCycles; i++)
                {
                    // The loop index selects which of the three per-cycle source lists to read.
                    // Index 0 reads CycleOne, 1 reads CycleTwo and 2 reads CycleThree, and each
                    // case stamps its rows with the index plus one.
                    switch (i)
                    {
                        //如果是第一周期的数据
                        case 0:
                            {
                                //循环表数据列表数量
                                for (int j = 0; j < scanedTaskTemp.TaskData.AsFoundCalDataCycleOne.Count; j++)
                                {
                                    // One new row is created per calibration point.
                                    // CalibrationPointValue is indexed by the same j as the cycle
                                    // list, so it must hold at least as many entries as
                                    // AsFoundCalDataCycleOne.
                                    SingleCalibrationData tempData = new SingleCalibrationData();
                                    //为该数据设置周期号
                                    tempData.CycleIndex = 1;
                                    //循环点值
                                    tempData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                    //对标准器设定值处理
                                    tempData.StandardValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueUp.ToString();
                                    // A stored value within 0.01 of -255 is shown as five dashes
                                    // instead of a number. For example, -255 and -254.995 both
                                    // give "-----", while -254.98 differs by 0.02 and is shown as
                                    // its float text. All other values go through float.ToString,
                                    // which uses the current culture.
                                    tempData.StandardValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueDown + 255f) < 0.01) ? "-----" :scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueDown.ToString();

                                    // When IsTapped is false, only the plain up and down readings
                                    // are filled. The NoTapped fields keep the values a new
                                    // SingleCalibrationData starts with.
                                    if (!scanedTaskTemp.TaskData.IsTapped)
                                    {
                                        //对读数值的处理
                                        tempData.ReadingValueUp = ((Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueUp + 255f) < 0.01)) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueUp.ToString();
                                        tempData.ReadingValueDown = ((Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueDown + 255f) < 0.01)) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueDown.ToString();
                                    }
                                    else
                                    {
                                        //对读数值的处理
                                        tempData.ReadingValueNoTappedUp = ((Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueNoTappedUp + 255f) < 0.01)) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueNoTappedUp.ToString();
                                        // When IsTapped is true, both reading pairs are filled,
                                        // the NoTapped pair first. Each value gets the same -255
                                        // check as the standard values.
                                        tempData.ReadingValueNoTappedDown = ((Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueNoTappedDown + 255f) < 0.01)) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueNoTappedDown.ToString();

                                        // The plain readings are filled in this branch as well, so
                                        // ReadingValueUp and ReadingValueDown are set whatever the
                                        // IsTapped flag is.
                                        tempData.ReadingValueUp = ((Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueUp + 255f) < 0.01)) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueUp.ToString();
                                        tempData.ReadingValueDown = ((Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueDown + 255f) < 0.01)) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueDown.ToString();
                                    }
                                    // Rows are appended to whatever the list already contains, and
                                    // the list is never cleared here. Converting the same side
                                    // twice therefore adds the rows a second time. The list must
                                    // already exist before this method runs.
                                    scanedTaskTemp.AsFoundCalibrationDataList.Add(tempData);

                                }
                                // Ends the first cycle. The outer loop then moves to index 1, if
                                // AsFoundCycles allows it.
                                break;
                            }
                        // The second cycle applies the same conversion as the first, but reads
                        // AsFoundCalDataCycleTwo and tags its rows with CycleIndex 2.
                        case 1:
                            {
                                // The set points again come from index j, so point j of every
                                // cycle shows the same set point value. This list's length also
                                // has to stay within CalibrationPointValue.
                                for (int j = 0; j < scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo.Count; j++)
                                {
                                    SingleCalibrationData tempData = new SingleCalibrationData();

                                    //为该数据设置周期号
                                    tempData.CycleIndex = 2;
                                    //循环点值
                                    tempData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                    //对标准器设定值处理
                                    tempData.StandardValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueUp.ToString();
                                    // The same dash rule applies here: a standard value of
                                    // -255.004 shows "-----", while -255.2 shows the number.
                                    tempData.StandardValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueDown.ToString();

                                    // IsTapped is read from the task, not from the cycle, so all
                                    // cycles of one task use the same branch.
                                    if (!scanedTaskTemp.TaskData.IsTapped)
                                    {
                                        //对读数值的处理
                                        tempData.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueUp.ToString();
                                        tempData.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueDown.ToString();
                                    }
                                    else
                                    {
                                        // The NoTapped readings are filled only in the tapped
                                        // branch and with the same sentinel check.
                                        tempData.ReadingValueNoTappedUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueNoTappedUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueNoTappedUp.ToString();
                                        tempData.ReadingValueNoTappedDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueNoTappedDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueNoTappedDown.ToString();

                                        tempData.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueUp.ToString();
                                        tempData.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueDown.ToString();
                                    }
                                    // Cycle-two rows are added after every cycle-one row, so the
                                    // flat list is ordered by cycle first and point second.
                                    scanedTaskTemp.AsFoundCalibrationDataList.Add(tempData);
                                }
                                break;
                            }
                        // The third cycle is the last one with a case, and it tags its rows with
                        // CycleIndex 3.
                        case 2:
                            {
                                // It loops over AsFoundCalDataCycleThree, so its length sets how
                                // many cycle-three rows are produced.
                                for (int j = 0; j < scanedTaskTemp.TaskData.AsFoundCalDataCycleThree.Count; j++)
                                {
                                    SingleCalibrationData tempData = new SingleCalibrationData();

                                    //为该数据设置周期号
                                    tempData.CycleIndex = 3;
                                    //循环点值
                                    tempData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                    //对标准器设定值处理
                                    tempData.StandardValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueUp.ToString();
                                    // The dash rule is the same: a value is shown as dashes only
                                    // when it differs from -255 by less than 0.01.
                                    tempData.StandardValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueDown.ToString();

                                    if (!scanedTaskTemp.TaskData.IsTapped)
                                    {
                                        //对读数值的处理
                                        tempData.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueUp.ToString();
                                        tempData.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueDown.ToString();
                                    }
                                    else
                                    {
                                        //对读数值的处理
                                        tempData.ReadingValueNoTappedUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueNoTappedUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueNoTappedUp.ToString();
                                        // The tapped branch fills the NoTapped pair, and the plain
                                        // pair follows on the next lines.
                                        tempData.ReadingValueNoTappedDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueNoTappedDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueNoTappedDown.ToString();

                                        tempData.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueUp.ToString();
                                        tempData.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueDown.ToString();
                                    }
                                    // After this append the flat as-found list holds the
                                    // cycle-one, cycle-two and cycle-three rows in that order.
                                    scanedTaskTemp.AsFoundCalibrationDataList.Add(tempData);
                                }
                                break;
                            }
                    }
                }

                // Returns early, so the as-left branch below never runs during an as-found
                // conversion.
                return scanedTaskTemp;

            }
            else
            {
                // This branch mirrors the as-found one but reads every value from the AsLeft
                // fields. It overwrites the same shared bindings, which is why ReadDialData's
                // combined case leaves the as-left environment and date on display.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
                // Only the date part of AsLeftTime is displayed, formatted with the same pattern
                // as for as-found.
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // AsLeftProcessMode is mapped the same way as the as-found mode: any code other
                // than RoundTrip or Symmetric becomes OneWay.
                switch (scanedTaskTemp.TaskData.AsLeftProcessMode)
                {
                    case (int)ProcessCalibrationData.ProcessCalibrationDataMethod.RoundTrip:
                        {
                            scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.RoundTrip;
                            break;
                        }
                    case (int)ProcessCalibrationData.ProcessCalibrationDataMethod.Symmetric:
                        {
                            scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.Symmetric;
                            break;
                        }
                    default:
                        {
                            scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.OneWay;
                            break;
                        }
                }
                // AsLeftCycles works independently of AsFoundCycles. Here too only indexes 0 to 2
                // have cases, so at most three cycles of as-left rows are produced.
                for (int i = 0; i < scanedTaskTemp.TaskData.AsLeftCycles; i++)
                {
                    switch (i)
                    {
                        //如果是第一周期的数据
                        case 0:
                            {
                                //循环表数据列表数量
                                for (int j = 0; j < scanedTaskTemp.TaskData.AsLeftCalDataCycleOne.Count; j++)
                                {
                                    // A row is created for each point, and CalibrationPointValue
                                    // must hold at least as many entries as AsLeftCalDataCycleOne.
                                    SingleCalibrationData tempData = new SingleCalibrationData();
                                    //为该数据设置周期号
                                    tempData.CycleIndex = 1;
                                    //循环点值
                                    tempData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                    //对标准器设定值处理

                                    tempData.StandardValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueUp.ToString();
                                    // Standard values within 0.01 of -255 become "-----"; all
                                    // others are shown as culture-formatted float text.
                                    tempData.StandardValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueDown.ToString();
                                    // The same IsTapped flag as on the as-found side decides
                                    // whether the NoTapped fields are filled.
                                    if (!scanedTaskTemp.TaskData.IsTapped)
                                    {
                                        //对读数值的处理
                                        tempData.ReadingValueUp = ((Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueUp + 255f) < 0.01)) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueUp.ToString();
                                        tempData.ReadingValueDown = ((Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueDown + 255f) < 0.01)) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueDown.ToString();
                                    }
                                    else
                                    {
                                        // In the tapped branch the NoTapped pair is filled first,
                                        // then the plain pair.
                                        tempData.ReadingValueNoTappedUp = ((Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueNoTappedUp + 255f) < 0.01)) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueNoTappedUp.ToString();
                                        tempData.ReadingValueNoTappedDown = ((Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueNoTappedDown + 255f) < 0.01)) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueNoTappedDown.ToString();

                                        tempData.ReadingValueUp = ((Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueUp + 255f) < 0.01)) ? "-----" :scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueUp.ToString();
                                        tempData.ReadingValueDown = ((Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueDown + 255f) < 0.01)) ? "-----" :scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueDown.ToString();
                                    }
                                    // Rows go into the as-left list and never into the as-found
                                    // list, so the two sides stay apart even when both are
                                    // converted.
                                    scanedTaskTemp.AsLeftCalibrationDataList.Add(tempData);

                                }
                                break;
                            }
                        // The second as-left cycle reads AsLeftCalDataCycleTwo and tags its rows
                        // with CycleIndex 2.
                        case 1:
                            {
                                for (int j = 0; j < scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo.Count; j++)
                                {
                                    SingleCalibrationData tempData = new SingleCalibrationData();

                                    //为该数据设置周期号
                                    tempData.CycleIndex = 2;
                                    //循环点值
                                    tempData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                    //对标准器设定值处理
                                    tempData.StandardValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueUp.ToString();
                                    // The dash rule is the same as for every other value: within
                                    // 0.01 of -255 means "-----".
                                    tempData.StandardValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueDown.ToString();
                                    // Without tapping, only ReadingValueUp and ReadingValueDown
                                    // are set.
                                    if (!scanedTaskTemp.TaskData.IsTapped)
                                    {
                                        //对读数值的处理
                                        tempData.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueUp.ToString();
                                        tempData.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueDown.ToString();
                                    }
                                    else
                                    {
                                        tempData.ReadingValueNoTappedUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueNoTappedUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueNoTappedUp.ToString();
                                        tempData.ReadingValueNoTappedDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueNoTappedDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueNoTappedDown.ToString();

                                        tempData.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueUp.ToString();
                                        tempData.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueDown.ToString();
                                    }
                                    // Appends after the cycle-one rows without clearing the list.
                                    scanedTaskTemp.AsLeftCalibrationDataList.Add(tempData);
                                }
                                break;
                            }
                        // The third as-left cycle tags its rows with CycleIndex 3, and its length
                        // is taken from AsLeftCalDataCycleThree.
                        case 2:
                            {
                                for (int j = 0; j < scanedTaskTemp.TaskData.AsLeftCalDataCycleThree.Count; j++)
                                {
                                    SingleCalibrationData tempData = new SingleCalibrationData();

                                    //为该数据设置周期号
                                    tempData.CycleIndex = 3;
                                    //循环点值
                                    tempData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                    //对标准器设定值处理                                  
                                    tempData.StandardValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueUp.ToString();
                                    // The standard values go through the same -255 check as in the
                                    // other cycles.
                                    tempData.StandardValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueDown.ToString();
                                    if (!scanedTaskTemp.TaskData.IsTapped)
                                    {
                                        //对读数值的处理
                                        tempData.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueUp.ToString();
                                        tempData.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueDown.ToString();
                                    }
                                    else
                                    {
                                        // The tapped branch fills the NoTapped readings, followed
                                        // by the plain ones.
                                        tempData.ReadingValueNoTappedUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueNoTappedUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueNoTappedUp.ToString();
                                        tempData.ReadingValueNoTappedDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueNoTappedDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueNoTappedDown.ToString();

                                        tempData.ReadingValueUp = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueUp + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueUp.ToString();
                                        tempData.ReadingValueDown = (Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueDown + 255f) < 0.01) ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueDown.ToString();
                                    }
                                    // After the last cycle the flat as-left list is ordered by
                                    // cycle and then by point, ready for grouping by CycleIndex.
                                    scanedTaskTemp.AsLeftCalibrationDataList.Add(tempData);
                                }
                                break;
                            }
                    }
                }
                // Returns the same instance that was passed in, now holding the as-left bindings
                // and rows.
                return scanedTaskTemp;
            }
        }
    }
}
