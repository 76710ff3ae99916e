/*
 * Turns a scanned calibration task's raw instrument data into display strings and row lists,
 * written straight onto the same ScanedTask object, for transmitter, switch and IPConverter tasks.
 * The switch and IPConverter entry methods read TaskData.Status to choose the as-found side, the
 * as-left side or both. They then wrap each filled row list in a ListCollectionView grouped by
 * cycle number. The per-side readers write the same temperature, humidity and date fields, so
 * whichever side is read last leaves its values there. The transmitter and switch readers append
 * rows to the task's existing lists rather than replacing them, and each method returns the
 * instance it was given.
 */
using System;
using System.Windows.Data;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    public partial class APCTaskImportViewModel
    {
        #region 读取transmitter数据，并将其应用于显示界面
        /// <summary>
        /// Fills one side of a transmitter task, as-found when isAsFound is true and as-left
        /// otherwise: environment, date, process mode, and one SingleCalibrationData row per point
        /// for each of up to three cycles. Rows are appended to AsFoundCalibrationDataList or
        /// AsLeftCalibrationDataList without clearing, so a second call for the same side adds the
        /// rows again. No grouped view is built here.
        /// </summary>
        public ScanedTask ReadTransmitterDataFoundLeft(ScanedTask scanedTaskTemp, bool isAsFound)
        {
            // The range error text is set the same way for both sides; a RangeErrorValue of 0.5
            // becomes "0.5%FS", with the number formatted in the current culture.
            scanedTaskTemp.RangeErrorBinding = string.Format("{0}%FS", scanedTaskTemp.TaskData.RangeErrorValue);
            // The three remaining error strings are reset to empty on every call, so text left by
            // an earlier read is dropped.
            scanedTaskTemp.RangeErrorPercent = string.Empty;
            scanedTaskTemp.ReadErrorBinding = string.Empty;
            scanedTaskTemp.ReadErrorPercent = string.Empty;

            if (isAsFound)
            {
                // Environment values are copied straight from TaskData; if both sides are read,
                // the later call overwrites them.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;

                //校准时间
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                // CalDateBinding is a text copy of CalDate formatted as year-month-day; later
                // changes to CalDate do not update it.
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");

                #region Transmitter校准过程数据
                // Process mode code 1 maps to RoundTrip and 2 maps to Symmetric; any other code,
                // including 0 or an unexpected value, falls to OneWay.
                switch (scanedTaskTemp.TaskData.AsFoundProcessMode)
                {
                    case 1://round trip
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip;
                        break;

                    case 2://symmetric
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                        break;

                    default://one-way
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                        break;
                }

                // Runs once per recorded cycle, but the switch only has cases 0 to 2. An
                // AsFoundCycles of 4 therefore adds rows for three cycles and skips the fourth,
                // and a count of 0 adds no rows.
                for (int cycleOut = 0; cycleOut < scanedTaskTemp.TaskData.AsFoundCycles; cycleOut++)
                {
                    switch (cycleOut)
                    {
                        case 0:
                            // The row count follows this cycle's list, while SetPoint is read from
                            // CalibrationPointValue at the same index. CalibrationPointValue must
                            // therefore hold at least as many entries as the cycle list.
                            for (int TempIndex = 0; TempIndex < scanedTaskTemp.TaskData.AsFoundCalDataCycleOne.Count; TempIndex++)
                            {
                                SingleCalibrationData singTemp = new SingleCalibrationData();

                                // CycleIndex is one-based and is the property the grouped views
                                // key on, so rows of the first cycle form group 1.
                                singTemp.CycleIndex = 1;
                                singTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[TempIndex].ToString();
                                // A stored value within 0.01 of -255 is shown as "-----" instead
                                // of a number. For -255.004 the sum is -0.004, whose absolute
                                // value is below 0.01, so dashes are shown; for -254.98 it is
                                // 0.02, so the number is printed. The same test applies to all
                                // four values of every row.
                                singTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[TempIndex].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[TempIndex].StandardValueUp.ToString();
                                singTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[TempIndex].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[TempIndex].StandardValueDown.ToString();
                                singTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[TempIndex].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[TempIndex].ReadingValueUp.ToString();
                                singTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[TempIndex].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[TempIndex].ReadingValueDown.ToString();

                                // Appends to the list already on the task, so rows from earlier
                                // calls stay ahead of these.
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(singTemp);
                            }
                            break;

                        case 1:
                            for (int TempIndex = 0; TempIndex < scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo.Count; TempIndex++)
                            {
                                SingleCalibrationData singTemp = new SingleCalibrationData();

                                // Same steps as the first cycle, but reading
                                // AsFoundCalDataCycleTwo and tagging rows with CycleIndex 2.
                                singTemp.CycleIndex = 2;
                                singTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[TempIndex].ToString();
                                singTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[TempIndex].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[TempIndex].StandardValueUp.ToString();
                                singTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[TempIndex].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[TempIndex].StandardValueDown.ToString();
                                singTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[TempIndex].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[TempIndex].ReadingValueUp.ToString();
                                singTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[TempIndex].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[TempIndex].ReadingValueDown.ToString();
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(singTemp);
                            }
                            break;

                        case 2:
                            for (int TempIndex = 0; TempIndex < scanedTaskTemp.TaskData.AsFoundCalDataCycleThree.Count; TempIndex++)
                            {
                                SingleCalibrationData singTemp = new SingleCalibrationData();

                                // Third and last handled cycle: reads AsFoundCalDataCycleThree and
                                // tags rows with CycleIndex 3.
                                singTemp.CycleIndex = 3;
                                singTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[TempIndex].ToString();
                                singTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[TempIndex].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[TempIndex].StandardValueUp.ToString();
                                singTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[TempIndex].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[TempIndex].StandardValueDown.ToString();
                                singTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[TempIndex].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[TempIndex].ReadingValueUp.ToString();
                                singTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[TempIndex].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[TempIndex].ReadingValueDown.ToString();
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(singTemp);
                            }
                            break;
                    }
                }
                #endregion

                // Returns the same instance that was passed in, now filled; callers may use either
                // reference.
                return scanedTaskTemp;

            }
            //  As Left
            else
            {
                // The as-left branch mirrors the as-found branch field for field, reading the
                // AsLeft data and appending to AsLeftCalibrationDataList.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;

                //校准时间
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");

                #region Transmitter校准过程数据

                // Same mapping as the as-found side: 1 gives RoundTrip, 2 gives Symmetric, and
                // anything else gives OneWay.
                switch (scanedTaskTemp.TaskData.AsLeftProcessMode)
                {
                    case 1://round trip
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip;
                        break;

                    case 2://symmetric
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                        break;

                    default://one-way
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                        break;
                }


                // As in the as-found loop, only cycle positions 0 to 2 add rows, so an
                // AsLeftCycles above 3 contributes nothing further.
                for (int cycleOut = 0; cycleOut < scanedTaskTemp.TaskData.AsLeftCycles; cycleOut++)
                {
                    switch (cycleOut)
                    {
                        case 0:
                            for (int TempIndex = 0; TempIndex < scanedTaskTemp.TaskData.AsLeftCalDataCycleOne.Count; TempIndex++)
                            {
                                SingleCalibrationData singTemp = new SingleCalibrationData();

                                singTemp.CycleIndex = 1;
                                // SetPoint again comes from the shared CalibrationPointValue, so
                                // as-found and as-left rows at the same index show the same set
                                // point.
                                singTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[TempIndex].ToString();
                                singTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[TempIndex].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[TempIndex].StandardValueUp.ToString();
                                singTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[TempIndex].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[TempIndex].StandardValueDown.ToString();
                                singTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[TempIndex].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[TempIndex].ReadingValueUp.ToString();
                                singTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[TempIndex].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[TempIndex].ReadingValueDown.ToString();

                                scanedTaskTemp.AsLeftCalibrationDataList.Add(singTemp);
                            }
                            break;

                        case 1:
                            for (int TempIndex = 0; TempIndex < scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo.Count; TempIndex++)
                            {
                                SingleCalibrationData singTemp = new SingleCalibrationData();

                                singTemp.CycleIndex = 2;
                                singTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[TempIndex].ToString();
                                singTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[TempIndex].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[TempIndex].StandardValueUp.ToString();
                                singTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[TempIndex].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[TempIndex].StandardValueDown.ToString();
                                singTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[TempIndex].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[TempIndex].ReadingValueUp.ToString();
                                singTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[TempIndex].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[TempIndex].ReadingValueDown.ToString();
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(singTemp);
                            }
                            break;

                        case 2:
                            for (int TempIndex = 0; TempIndex < scanedTaskTemp.TaskData.AsLeftCalDataCycleThree.Count; TempIndex++)
                            {
                                SingleCalibrationData singTemp = new SingleCalibrationData();

                                singTemp.CycleIndex = 3;
                                singTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[TempIndex].ToString();
                                singTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[TempIndex].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[TempIndex].StandardValueUp.ToString();
                                singTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[TempIndex].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[TempIndex].StandardValueDown.ToString();
                                singTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[TempIndex].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[TempIndex].ReadingValueUp.ToString();
                                singTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[TempIndex].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[TempIndex].ReadingValueDown.ToString();
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(singTemp);
                            }
                            break;
                    }
                }
                #endregion

                // Returns the passed-in instance, now holding the as-left values.
                return scanedTaskTemp;

            }
        }

        /// <summary>
        /// Entry point for switch tasks. TaskData.Status selects the sides to read: 0 reads
        /// as-found only, 1 reads as-left only, 2 reads both, and any other value marks the task
        /// unexecuted without reading data. After each read, that side's row list is wrapped in a
        /// fresh ListCollectionView grouped by CycleIndex, replacing any earlier view in that
        /// property.
        /// </summary>
        public ScanedTask ReadSwitchData(ScanedTask scanedTaskTemp)
        {
            switch (scanedTaskTemp.TaskData.Status)
            {
                case 0:
                    #region Found
                    // The return value is ignored because the reader fills the passed-in task
                    // directly.
                    ReadSwitchDataFoundLeft(scanedTaskTemp, true);

                    //将list装配到数据表格
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear();
                    // Grouping names the property as a string, so renaming CycleIndex on
                    // SingleCalibrationData would break the grouping without a compile error.
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    #endregion

                    break;
                case 1:
                    #region Left
                    ReadSwitchDataFoundLeft(scanedTaskTemp, false);

                    //将list装配到数据表格
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    #endregion

                    break;
                case 2:
                    #region Both found and left
                    // The as-found read runs first and the as-left read second.
                    // TemperatureBingding, HumididtyBinding, CalDate and CalDateBinding therefore
                    // end up holding the as-left values when both sides exist.
                    ReadSwitchDataFoundLeft(scanedTaskTemp, true);
                    //将list装配到数据表格
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));

                    // Each side has its own list and view, so this second read leaves the as-found
                    // rows built just above untouched.
                    ReadSwitchDataFoundLeft(scanedTaskTemp, false);
                    //将list装配到数据表格
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    #endregion

                    break;
                default:
                    // Only CalDateBinding changes here, taking the localized not-executed text;
                    // the row lists and views stay as they were.
                    scanedTaskTemp.CalDateBinding = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                    break;
            }
            // Returns the same object that was passed in, so callers lose nothing by ignoring the
            // result.
            return scanedTaskTemp;
        }

        /// <summary>
        /// Fills one side of a pressure switch task: a localized trip-type label, environment and
        /// date, then exactly one row per cycle holding two switch states and their values. Like
        /// the transmitter reader, it appends to the target list without clearing it and returns
        /// the instance it received.
        /// </summary>
        public ScanedTask ReadSwitchDataFoundLeft(ScanedTask scanedTaskTemp, bool isAsFound)
        {
            // TripType 0 and 1 pick two different localized labels, and any other code gets a
            // third fixed key.
            switch (scanedTaskTemp.TaskData.TripType)
            {
                case 0:
                    // The trip type comes from TaskData rather than from either side, so both
                    // calls in the both-sides case set the same label.
                    scanedTaskTemp.TripTypeString = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STABILITYHIGH");
                    break;
                case 1:
                    scanedTaskTemp.TripTypeString = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STABILITYLOW");
                    break;
                default:
                    scanedTaskTemp.TripTypeString = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALINTERVALDATETYPE_NONE");
                    break;
            }

            if (isAsFound)
            {
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;

                //校准时间
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");

                #region 获得压力开关校准过程中的数据
                // Unlike the transmitter reader, this loop has no cap on cycles.
                // AsFoundPressureSwitchCalData must hold at least AsFoundCycles entries, one per
                // cycle.
                for (int cycleIndex = 0; cycleIndex < scanedTaskTemp.TaskData.AsFoundCycles; cycleIndex++)
                {
                    SingleCalibrationData singTemp = new SingleCalibrationData();

                    // CycleIndex is one-based, so cycle position 0 becomes group 1 in the grouped
                    // view.
                    singTemp.CycleIndex = (cycleIndex + 1);


                    // Switch state code 0 reads as "Open" and every other code reads as "Closed".
                    // These labels are fixed English text and are not looked up through
                    // LanguageHelper.
                    switch (scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[cycleIndex].SwitchTypeI)
                    {
                        case 0:
                            singTemp.SwitchTypeIString = "Open";
                            break;
                        default:
                            singTemp.SwitchTypeIString = "Closed";
                            break;
                    }
                    // The set value uses the same near -255 test as the transmitter rows: within
                    // 0.01 it shows five dashes, otherwise the float's text.
                    singTemp.SetValueString = Math.Abs(scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[cycleIndex].SwitchValueI + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[cycleIndex].SwitchValueI.ToString();

                    switch (scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[cycleIndex].SwitchTypeII)
                    {
                        case 0:
                            singTemp.SwitchTypeIIString = "Open";
                            break;
                        default:
                            singTemp.SwitchTypeIIString = "Closed";
                            break;
                    }
                    // The reset value uses the same test, but its placeholder is six dashes.
                    singTemp.ResetValueString = Math.Abs(scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[cycleIndex].SwitchValueII + 255f) < 0.01 ? "------" : scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[cycleIndex].SwitchValueII.ToString();

                    // Adds one row per cycle, so a three-cycle task adds three rows to the
                    // as-found list, each forming its own group.
                    scanedTaskTemp.AsFoundCalibrationDataList.Add(singTemp);
                }
                #endregion

                return scanedTaskTemp;

            }
            //  As Left
            else
            {
                // The as-left branch repeats the same steps with the AsLeft fields, appending to
                // AsLeftCalibrationDataList.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;

                //校准时间
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");

                #region 获得压力开关校准过程中的数据

                // AsLeftPressureSwitchCalData must hold at least AsLeftCycles entries; a cycle
                // count of 0 adds no rows.
                for (int cycleIndex = 0; cycleIndex < scanedTaskTemp.TaskData.AsLeftCycles; cycleIndex++)
                {
                    SingleCalibrationData singTemp = new SingleCalibrationData();
                    singTemp.CycleIndex = (cycleIndex + 1);

                    // Same state mapping as the as-found side: 0 reads "Open" and anything else
                    // reads "Closed".
                    switch (scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[cycleIndex].SwitchTypeI)
                    {
                        case 0:
                            singTemp.SwitchTypeIString = "Open";
                            break;
                        default:
                            singTemp.SwitchTypeIString = "Closed";
                            break;
                    }
                    singTemp.SetValueString = Math.Abs(scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[cycleIndex].SwitchValueI + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[cycleIndex].SwitchValueI.ToString();

                    switch (scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[cycleIndex].SwitchTypeII)
                    {
                        case 0:
                            singTemp.SwitchTypeIIString = "Open";
                            break;
                        default:
                            singTemp.SwitchTypeIIString = "Closed";
                            break;
                    }
                    // As on the as-found side, the reset placeholder has six dashes and the set
                    // placeholder has five.
                    singTemp.ResetValueString = Math.Abs(scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[cycleIndex].SwitchValueII + 255f) < 0.01 ? "------" : scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[cycleIndex].SwitchValueII.ToString();

                    scanedTaskTemp.AsLeftCalibrationDataList.Add(singTemp);
                }
                #endregion

                // Returns the passed-in instance, which now holds the as-left environment and
                // date.
                return scanedTaskTemp;
            }
        }

        /// <summary>
        /// IPConverter counterpart of ReadSwitchData, with the same Status rules: 0 reads as-found,
        /// 1 reads as-left, 2 reads both in that order, and other values only set CalDateBinding to
        /// the localized not-executed text. The rows come from ReadIPConverterDataFoundLeft; this
        /// method only selects sides and wraps each filled list in a fresh view grouped by
        /// CycleIndex.
        /// </summary>
        private ScanedTask ReadIPConverterData(ScanedTask scanedTaskTemp)
        {
            switch (scanedTaskTemp.TaskData.Status)
            {
                case 0:
                    #region Found
                    ReadIPConverterDataFoundLeft(scanedTaskTemp, true);

                    //将list装配到数据表格
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear();
                    // The view groups on the CycleIndex property name, so rows of each cycle are
                    // shown together.
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    #endregion
                    break;
                case 1:
                    #region Left
                    ReadIPConverterDataFoundLeft(scanedTaskTemp, false);

                    //将list装配到数据表格
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    #endregion
                    break;
                case 2:
                    #region Both found and left
                    // As with switches, the as-left read follows the as-found read, so any task
                    // field both calls write ends up with the as-left value.
                    ReadIPConverterDataFoundLeft(scanedTaskTemp, true);
                    //将list装配到数据表格
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));

                    // This read fills the separate as-left list, so the as-found view created
                    // above keeps its rows.
                    ReadIPConverterDataFoundLeft(scanedTaskTemp, false);
                    //将list装配到数据表格
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    #endregion

                    break;
                default:
                    // Unknown Status: no rows are read and no views are created; only the date
                    // text changes.
                    scanedTaskTemp.CalDateBinding = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                    break;
            }
            // Returns the instance it was given, updated in place.
            return scanedTaskTemp;
        }

        #endregion
    }
}
