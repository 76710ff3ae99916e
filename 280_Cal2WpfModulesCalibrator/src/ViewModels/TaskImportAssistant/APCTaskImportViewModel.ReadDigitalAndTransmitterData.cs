/*
 * Turns the raw test record of a scanned calibration task into the display strings and per-point
 * rows that the import view binds to, with one pair of methods for digital readings and one for
 * transmitter readings. ReadDigitalData and ReadTransmitterData switch on the task status and call
 * their matching ...FoundLeft worker once for an As-Found or As-Left run, or twice, As-Found
 * first, for a combined run. After each pass they build a grouped list from the rows that pass
 * appended. The workers change the passed ScanedTask in place: they set error-limit text,
 * temperature, humidity, date and process mode, then add one SingleCalibrationData row per
 * calibration point for each of up to three cycles. Scalar fields are shared between passes, so in
 * a combined run the As-Left pass overwrites what the As-Found pass wrote.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    using System;
    using System.Text;
    using Cal2.Device.Interfaces;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Common;
    using Cal2.MetrologyBase;
    using Cal2.Util;
    using Cal2.Wpf.Business.Base;
    using Cal2.Wpf.Business.Base.ViewModels;
    using Cal2.Wpf.CommonResx;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.Modules.CalibratorBase;
    using Cal2.Wpf.Modules.DataProgramBase;
    using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
    using Cal2.Wpf.Modules.TemperatureCalBase;
    using Cal2.Wpf.Modules.UUT.ViewModels;

    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {

        /// <summary>
        /// Sets all the properties for the given scanned task.
        /// </summary>
        public ScanedTask ReadDigitalData(ScanedTask scanedTaskTemp)
        {
            // TaskData.Status holds a TestDataType code: which tests of the task were run.
            switch (scanedTaskTemp.TaskData.Status)
            {
                // As-Found only: one pass fills AsFoundCalibrationDataList, and the grouped list
                // is built from it right after, so the grouping sees every row that pass added.
                // The As-Left lists are not touched here.
                case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFound:
                    this.ReadDigitalDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");
                    break;
                // As-Left only: same as the As-Found case, but the worker reads the As-Left fields
                // of TaskData and appends to AsLeftCalibrationDataList.
                case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeft:
                    this.ReadDigitalDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");
                    break;
                // Combined run: the As-Found pass runs first and the As-Left pass second, so
                // temperature, humidity, CalDate, CalDateBinding and ProcessModeBinding end up
                // holding the As-Left values. The row lists stay apart, because each pass appends
                // only to its own list, and each grouped list is built from its own list.
                case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFoundAsLeft:
                    this.ReadDigitalDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");
                    this.ReadDigitalDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");
                    break;
                // Any other status is treated as a task that was never run: only CalDateBinding is
                // set, to the localized text for the TASKIMPORTASSISTANT_UNEXECUTED key. No rows,
                // error texts or environment values are written, so those keep whatever the
                // ScanedTask already held.
                default:
                    scanedTaskTemp.CalDateBinding = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                    break;
            }
            // The same instance that came in is returned, now filled in; callers may use either
            // the argument or the return value.
            return scanedTaskTemp;
        }

        /// <summary>
        /// Fills one pass (As-Found when isAsFound is true, As-Left otherwise) of a digital task.
        /// It first builds the error-limit texts from FSPercent, then copies the environment
        /// values, date and process mode of the chosen pass, and finally appends one row per
        /// calibration point for each cycle. It returns the same ScanedTask it was given, and
        /// ReadDigitalData ignores that return value.
        /// </summary>
        public ScanedTask ReadDigitalDataFoundLeft(ScanedTask scanedTaskTemp, bool isAsFound)
        {
            // FSPercent splits the range between a full-scale limit below it and a reading-based
            // limit above it. Within 0.01 of 0 there is no full-scale part, so its text is left
            // empty. For example, FSPercent 30 with RangeErrorValue 0.1 gives "0.1%FS".
            if (Math.Abs(scanedTaskTemp.TaskData.FSPercent - 0) < 0.01)
            {
                scanedTaskTemp.RangeErrorBinding = string.Empty;
            }
            else
            {
                scanedTaskTemp.RangeErrorBinding = string.Format("{0}%FS", scanedTaskTemp.TaskData.RangeErrorValue);
            }

            // Same test as above, repeated for the span text. With FSPercent 30 this becomes
            // "(0~30)%". The float is formatted by string.Format with the current culture, so the
            // decimal separator can vary.
            if (Math.Abs(scanedTaskTemp.TaskData.FSPercent - 0) < 0.01)
            {
                scanedTaskTemp.RangeErrorPercent = string.Empty;
            }
            else
            {
                scanedTaskTemp.RangeErrorPercent = string.Format("(0~{0})%", scanedTaskTemp.TaskData.FSPercent);
            }

            // Within 0.01 of 100 the whole range is covered by the full-scale limit, so the
            // reading-based text is left empty. Otherwise FSPercent 30 with ReadErrorValue 0.2
            // gives "0.2%RD".
            if (Math.Abs(scanedTaskTemp.TaskData.FSPercent - 100) < 0.01)
            {
                scanedTaskTemp.ReadErrorBinding = string.Empty;
            }
            else
            {
                scanedTaskTemp.ReadErrorBinding = string.Format("{0}%RD", scanedTaskTemp.TaskData.ReadErrorValue);
            }

            // Span of the reading-based part, from FSPercent up to 100. With FSPercent 30 this
            // becomes "(30~100)%". A value between 0.01 and 99.99 fills all four texts, and one
            // near 0 or near 100 empties only its own pair.
            if (Math.Abs(scanedTaskTemp.TaskData.FSPercent - 100) < 0.01)
            {
                scanedTaskTemp.ReadErrorPercent = string.Empty;
            }
            else
            {
                scanedTaskTemp.ReadErrorPercent = string.Format("({0}~100)%", scanedTaskTemp.TaskData.FSPercent);
            }

            // From here on only the fields of the chosen pass are read. Both branches write the
            // same ScanedTask properties, which is why a second call in a combined run replaces
            // the first call's values.
            if (isAsFound)
            {
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;
                // CalDate keeps the raw time, and CalDateBinding shows it as year-month-day with
                // no time part.
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // Maps the device's process mode to the domain's calibration point division
                // method. RoundTrip and Symmetric map to the enum values of the same name.
                switch (scanedTaskTemp.TaskData.AsFoundProcessMode)
                {
                    case Selbera.Comm.Data.APC.TaskProcessMode.RoundTrip:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case Selbera.Comm.Data.APC.TaskProcessMode.Symmetric:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.Symmetric;
                        break;
                    // Every other device mode, including ones added to the device enum later,
                    // falls back to OneWay, so an unknown mode never throws here.
                    default:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.OneWay;
                        break;
                }

                // AsFoundCycles sets how many cycles are read. Only cycle numbers 0, 1 and 2 have
                // a case below, so a count above 3 adds nothing for the extra cycles, and a count
                // of 0 or less adds no rows.
                for (int cycleIndex = 0; cycleIndex < scanedTaskTemp.TaskData.AsFoundCycles; cycleIndex++)
                {
                    // Each cycle has its own list in TaskData (One, Two, Three), so the switch
                    // picks the list instead of indexing a collection. The three cases differ only
                    // in that list and in the CycleIndex written.
                    switch (cycleIndex)
                    {
                        case 0:
                            // The row count follows the cycle's own list. CalibrationPointValue is
                            // read at the same index, so it must hold at least as many entries as
                            // the list, or the indexer throws.
                            for (int i = 0; i < scanedTaskTemp.TaskData.AsFoundCalDataCycleOne.Count; i++)
                            {
                                var singleCalibrationData = new SingleCalibrationData();
                                // Rows store a 1-based cycle number, so loop value 0 becomes 1.
                                // The grouped list built by the caller is keyed on this property.
                                singleCalibrationData.CycleIndex = 1;
                                // The set point comes from the shared CalibrationPointValue list,
                                // not from the cycle data, so every cycle labels point i with the
                                // same set point.
                                singleCalibrationData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                // A value within 0.01 of -255 is shown as the five-dash text
                                // instead of a number. The same test is applied to each of the
                                // four values on their own, so one row can mix numbers and dashes.
                                // For example, -255 gives "-----", and -254.5 gives its number
                                // text.
                                singleCalibrationData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueUp.ToString();
                                singleCalibrationData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueDown.ToString();
                                singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueUp.ToString();
                                singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueDown.ToString();

                                // Rows are appended to the list already on the ScanedTask. Nothing
                                // in this method clears it, so a repeated call for the same pass
                                // adds the rows again.
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(singleCalibrationData);
                            }

                            break;
                        // Second cycle: same row building as the first, reading
                        // AsFoundCalDataCycleTwo and tagging rows with 2.
                        case 1:
                            for (int i = 0; i < scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo.Count; i++)
                            {
                                var singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 2;
                                singleCalibrationData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                singleCalibrationData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueUp.ToString();
                                singleCalibrationData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueDown.ToString();
                                singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueUp.ToString();
                                singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueDown.ToString();

                                scanedTaskTemp.AsFoundCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                        // Third cycle, tagged 3. It is the last cycle handled, and any further
                        // cycle number has no case and falls through the switch without adding
                        // rows.
                        case 2:
                            for (int i = 0; i < scanedTaskTemp.TaskData.AsFoundCalDataCycleThree.Count; i++)
                            {
                                var singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 3;
                                singleCalibrationData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                singleCalibrationData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueUp.ToString();
                                singleCalibrationData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueDown.ToString();
                                singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueUp.ToString();
                                singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueDown.ToString();

                                scanedTaskTemp.AsFoundCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                    }
                }

                // Returns early so the As-Left branch below never runs for an As-Found pass.
                return scanedTaskTemp;
            }
            else
            {
                // As-Left pass: the same steps as the As-Found branch, but reading the AsLeft
                // fields of TaskData.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // Same mode mapping as above, applied to the As-Left mode. Any mode other than
                // RoundTrip or Symmetric becomes OneWay.
                switch (scanedTaskTemp.TaskData.AsLeftProcessMode)
                {
                    case Selbera.Comm.Data.APC.TaskProcessMode.RoundTrip:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case Selbera.Comm.Data.APC.TaskProcessMode.Symmetric:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.OneWay;
                        break;
                }

                // AsLeftCycles bounds the loop, and it can differ from AsFoundCycles. As before,
                // only the first three cycles produce rows.
                for (int cycleIndex = 0; cycleIndex < scanedTaskTemp.TaskData.AsLeftCycles; cycleIndex++)
                {
                    switch (cycleIndex)
                    {
                        case 0:
                            for (int i = 0; i < scanedTaskTemp.TaskData.AsLeftCalDataCycleOne.Count; i++)
                            {
                                var singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 1;
                                // Set points again come from the shared CalibrationPointValue
                                // list, so As-Found and As-Left rows for point i carry the same
                                // set point.
                                singleCalibrationData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                singleCalibrationData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueUp.ToString();
                                singleCalibrationData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueDown.ToString();
                                singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueUp.ToString();
                                singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueDown.ToString();

                                // As-Left rows go only into AsLeftCalibrationDataList, so a
                                // combined run keeps the two passes' rows in separate lists.
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(singleCalibrationData);
                            }

                            break;
                        case 1:
                            for (int i = 0; i < scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo.Count; i++)
                            {
                                var singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 2;
                                singleCalibrationData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                singleCalibrationData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueUp.ToString();
                                singleCalibrationData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueDown.ToString();
                                singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueUp.ToString();
                                singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueDown.ToString();

                                scanedTaskTemp.AsLeftCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                        // Third As-Left cycle, tagged 3. It reads AsLeftCalDataCycleThree under
                        // the same -255 dash rule.
                        case 2:
                            for (int i = 0; i < scanedTaskTemp.TaskData.AsLeftCalDataCycleThree.Count; i++)
                            {
                                var singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 3;
                                singleCalibrationData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                singleCalibrationData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueUp.ToString();
                                singleCalibrationData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueDown.ToString();
                                singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueUp.ToString();
                                singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueDown.ToString();

                                scanedTaskTemp.AsLeftCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                    }
                }

                // Returns the same instance. ReadDigitalData does not use this value.
                return scanedTaskTemp;
            }
        }

        /// <summary>
        /// Sets all the properties for the given scanned task.
        /// </summary>
        public ScanedTask ReadTransmitterData(ScanedTask scanedTaskTemp)
        {
            // Same dispatch as ReadDigitalData, but it calls the transmitter worker. The status
            // values, the As-Found-before-As-Left order and the unexecuted fallback are identical.
            switch (scanedTaskTemp.TaskData.Status)
            {
                case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFound:
                    this.ReadTransmitterDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");
                    break;
                case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeft:
                    this.ReadTransmitterDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");
                    break;
                // Combined transmitter run: as in the digital case, the As-Left pass runs second,
                // so the shared scalar fields end with As-Left values, while each row list is
                // grouped on its own.
                case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFoundAsLeft:
                    this.ReadTransmitterDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");
                    this.ReadTransmitterDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");
                    break;
                // Unknown status: only CalDateBinding gets the localized unexecuted text, and no
                // rows are added.
                default:
                    scanedTaskTemp.CalDateBinding = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                    break;
            }
            return scanedTaskTemp;
        }

        /// <summary>
        /// Transmitter version of the pass worker. It differs from ReadDigitalDataFoundLeft only in
        /// the error texts: FSPercent is not read, only a full-scale limit is shown, and the
        /// reading-based and span texts are always empty. The environment, date, process-mode and
        /// row logic below matches the digital worker step for step.
        /// </summary>
        public ScanedTask ReadTransmitterDataFoundLeft(ScanedTask scanedTaskTemp, bool isAsFound)
        {
            // Always set, even when RangeErrorValue is 0. For example, 0.25 gives "0.25%FS".
            scanedTaskTemp.RangeErrorBinding = string.Format("{0}%FS", scanedTaskTemp.TaskData.RangeErrorValue);
            // These three are cleared on every call, so values left by an earlier digital read of
            // the same ScanedTask do not carry over.
            scanedTaskTemp.RangeErrorPercent = string.Empty;
            scanedTaskTemp.ReadErrorBinding = string.Empty;
            scanedTaskTemp.ReadErrorPercent = string.Empty;

            // Selects the pass. Both branches write the same scalar properties, so in a combined
            // run the later As-Left call wins.
            if (isAsFound)
            {
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // Same device-to-domain mode mapping as in the digital worker, with OneWay as the
                // fallback.
                switch (scanedTaskTemp.TaskData.AsFoundProcessMode)
                {
                    case Selbera.Comm.Data.APC.TaskProcessMode.RoundTrip:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case Selbera.Comm.Data.APC.TaskProcessMode.Symmetric:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.OneWay;
                        break;
                }

                // AsFoundCycles bounds the loop. Only cycles 0 to 2 have cases, so at most three
                // cycles of rows are added.
                for (int cycleIndex = 0; cycleIndex < scanedTaskTemp.TaskData.AsFoundCycles; cycleIndex++)
                {
                    switch (cycleIndex)
                    {
                        case 0:
                            for (int i = 0; i < scanedTaskTemp.TaskData.AsFoundCalDataCycleOne.Count; i++)
                            {
                                var singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 1;
                                // Point i's set point is taken from CalibrationPointValue, which
                                // must be at least as long as this cycle's data list.
                                singleCalibrationData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                // The same -255 placeholder test as the digital worker: a value
                                // within 0.01 of -255 becomes "-----", and anything else becomes
                                // its ToString text.
                                singleCalibrationData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueUp.ToString();
                                singleCalibrationData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueDown.ToString();
                                singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueUp.ToString();
                                singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueDown.ToString();

                                // Appends to the existing As-Found list. The caller builds the
                                // grouped list only after this method returns, so every cycle's
                                // rows are included.
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(singleCalibrationData);
                            }

                            break;
                        case 1:
                            for (int i = 0; i < scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo.Count; i++)
                            {
                                var singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 2;
                                singleCalibrationData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                singleCalibrationData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueUp.ToString();
                                singleCalibrationData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueDown.ToString();
                                singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueUp.ToString();
                                singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueDown.ToString();

                                scanedTaskTemp.AsFoundCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                        // Third As-Found cycle, rows tagged 3. Any further cycle count is ignored.
                        case 2:
                            for (int i = 0; i < scanedTaskTemp.TaskData.AsFoundCalDataCycleThree.Count; i++)
                            {
                                var singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 3;
                                singleCalibrationData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                singleCalibrationData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueUp.ToString();
                                singleCalibrationData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueDown.ToString();
                                singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueUp.ToString();
                                singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueDown.ToString();

                                scanedTaskTemp.AsFoundCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                    }
                }

                // Early return keeps the As-Left branch from running during an As-Found pass.
                return scanedTaskTemp;
            }
            else
            {
                // As-Left pass of the transmitter worker, reading the AsLeft environment values,
                // time and mode.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                switch (scanedTaskTemp.TaskData.AsLeftProcessMode)
                {
                    case Selbera.Comm.Data.APC.TaskProcessMode.RoundTrip:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case Selbera.Comm.Data.APC.TaskProcessMode.Symmetric:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.OneWay;
                        break;
                }

                // AsLeftCycles may differ from AsFoundCycles, and each pass reads only its own
                // count and its own cycle lists.
                for (int cycleIndex = 0; cycleIndex < scanedTaskTemp.TaskData.AsLeftCycles; cycleIndex++)
                {
                    switch (cycleIndex)
                    {
                        case 0:
                            for (int i = 0; i < scanedTaskTemp.TaskData.AsLeftCalDataCycleOne.Count; i++)
                            {
                                var singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 1;
                                // As in every branch, the set point at index i is shared between
                                // passes and cycles.
                                singleCalibrationData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                singleCalibrationData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueUp.ToString();
                                singleCalibrationData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueDown.ToString();
                                singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueUp.ToString();
                                singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueDown.ToString();

                                // As-Left rows go into AsLeftCalibrationDataList.
                                // ReadTransmitterData groups that list right after this call.
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(singleCalibrationData);
                            }

                            break;
                        case 1:
                            for (int i = 0; i < scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo.Count; i++)
                            {
                                var singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 2;
                                singleCalibrationData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                singleCalibrationData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueUp.ToString();
                                singleCalibrationData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueDown.ToString();
                                singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueUp.ToString();
                                singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueDown.ToString();

                                scanedTaskTemp.AsLeftCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                        // Third As-Left cycle, tagged 3. This is the last case handled.
                        case 2:
                            for (int i = 0; i < scanedTaskTemp.TaskData.AsLeftCalDataCycleThree.Count; i++)
                            {
                                var singleCalibrationData = new SingleCalibrationData();
                                singleCalibrationData.CycleIndex = 3;
                                singleCalibrationData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                singleCalibrationData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueUp.ToString();
                                singleCalibrationData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueDown.ToString();
                                singleCalibrationData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueUp.ToString();
                                singleCalibrationData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueDown.ToString();

                                scanedTaskTemp.AsLeftCalibrationDataList.Add(singleCalibrationData);
                            }
                            break;
                    }
                }

                // Returns the instance that was passed in. ReadTransmitterData ignores it and
                // keeps using its own reference.
                return scanedTaskTemp;
            }
        }
    }
}
