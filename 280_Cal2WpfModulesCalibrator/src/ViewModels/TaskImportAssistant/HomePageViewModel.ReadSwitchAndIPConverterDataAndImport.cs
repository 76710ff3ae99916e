/*
 * Turns calibration task data scanned from an external device into display rows, then imports the
 * selected tasks as calibration records. ReadSwitchDataFoundLeft and ReadIPConverterDataFoundLeft
 * copy the as-found or as-left half of a task's raw TaskData into the ScanedTask's binding fields
 * and append one SingleCalibrationData row per cycle or point. ReadIPConverterData chooses which
 * halves to read from the task status and groups the rows by cycle. Import makes sure a lab device
 * exists for the serial number SN. It then builds a CalibrationRecord for every selected, executed
 * task and hands it to a type-specific importer, collecting their output in one shared string for
 * a final message box. The ScanedTask fields filled by the read methods (date, temperature,
 * humidity) are what Import later copies into each record, so reading must happen before
 * importing.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    public partial class HomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Fills the pressure-switch view of one task for either the as-found half (isAsFound true)
        /// or the as-left half. It writes the shared binding fields (trip type label, temperature,
        /// humidity, date) and appends one row per cycle to the matching list. It mutates and
        /// returns the same ScanedTask that was passed in. Rows are appended to whatever the list
        /// already holds, so reading the same half twice yields duplicate cycles.
        /// </summary>
        public ScanedTask ReadSwitchDataFoundLeft(ScanedTask scanedTaskTemp, bool isAsFound)
        {
            #region 压力开关数据

            // The trip type stored as an int is turned into a localized label; any value other
            // than the two named trip types gets the NONE resource string.
            switch (scanedTaskTemp.TaskData.TripType)
            {
                case (int)Selbera.Comm.Data.Common.TripTypeInSwitch.Low:
                    scanedTaskTemp.TripTypeString = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STABILITYHIGH");
                    break;
                case (int)Selbera.Comm.Data.Common.TripTypeInSwitch.High:
                    scanedTaskTemp.TripTypeString = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STABILITYLOW");
                    break;
                default:
                    scanedTaskTemp.TripTypeString = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALINTERVALDATETYPE_NONE");
                    break;
            }

            // Both branches write the same TemperatureBingding, HumididtyBinding, CalDate and
            // CalDateBinding fields, so whichever half is read last decides what is shown and
            // later imported.
            if (isAsFound)
            {
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;

                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                // The display date keeps only the day part, e.g. a found time of 2 PM on the 5th
                // of March shows as the yyyy-MM-dd form of that day, with no time.
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");

                // AsFoundCycles drives the loop and indexes AsFoundPressureSwitchCalData directly,
                // so that collection must hold at least that many entries or the index throws. A
                // count of zero adds no rows.
                for (int i = 0; i < scanedTaskTemp.TaskData.AsFoundCycles; i++)
                {
                    SingleCalibrationData calTemp = new SingleCalibrationData();
                    // Cycle numbers are one-based for display and for grouping: loop index 0
                    // becomes cycle 1.
                    calTemp.CycleIndex = i + 1;

                    // Only the Open state is tested explicitly; every other state value, including
                    // unknown ones, is labelled Closed.
                    switch ((int)scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[i].SwitchTypeI)
                    {
                        case (int)Selbera.Comm.Data.Common.PressureSwitchState.Open:
                            calTemp.SwitchTypeIString = "Open";
                            break;
                        default:
                            calTemp.SwitchTypeIString = "Closed";
                            break;
                    }

                    // A stored value within 0.01 of -255 is shown as a row of dashes instead of a
                    // number. For example, -255.005 gives |0.005| < 0.01 and shows dashes, while
                    // -254.9 shows "-254.9".
                    calTemp.SetValueString = Math.Abs(scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[i].SwitchValueI + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[i].SwitchValueI.ToString();

                    switch ((int)scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[i].SwitchTypeII)
                    {
                        case (int)Selbera.Comm.Data.Common.PressureSwitchState.Open:
                            calTemp.SwitchTypeIIString = "Open";
                            break;
                        default:
                            calTemp.SwitchTypeIIString = "Closed";
                            break;
                    }

                    // The reset value gets the same -255 test as the set value, applied to
                    // SwitchValueII.
                    calTemp.ResetValueString = Math.Abs(scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[i].SwitchValueII + 255.0f) < 0.01 ? "------" : scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[i].SwitchValueII.ToString();
                    scanedTaskTemp.AsFoundCalibrationDataList.Add(calTemp);
                }

                return scanedTaskTemp;
            }
            else
            {
                // The as-left branch mirrors the as-found one field for field, reading the AsLeft*
                // sources and filling AsLeftCalibrationDataList instead.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;

                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");

                // AsLeftCycles must not exceed the number of entries in
                // AsLeftPressureSwitchCalData, for the same indexing reason as the as-found loop.
                for (int i = 0; i < scanedTaskTemp.TaskData.AsLeftCycles; i++)
                {
                    SingleCalibrationData calTemp = new SingleCalibrationData();
                    calTemp.CycleIndex = i + 1;

                    switch ((int)scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[i].SwitchTypeI)
                    {
                        case (int)Selbera.Comm.Data.Common.PressureSwitchState.Open:
                            calTemp.SwitchTypeIString = "Open";
                            break;
                        default:
                            calTemp.SwitchTypeIString = "Closed";
                            break;
                    }

                    calTemp.SetValueString = Math.Abs(scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[i].SwitchValueI + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[i].SwitchValueI.ToString();

                    switch ((int)scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[i].SwitchTypeII)
                    {
                        case (int)Selbera.Comm.Data.Common.PressureSwitchState.Open:
                            calTemp.SwitchTypeIIString = "Open";
                            break;
                        default:
                            calTemp.SwitchTypeIIString = "Closed";
                            break;
                    }

                    calTemp.ResetValueString = Math.Abs(scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[i].SwitchValueII + 255.0f) < 0.01 ? "------" : scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[i].SwitchValueII.ToString();
                    scanedTaskTemp.AsLeftCalibrationDataList.Add(calTemp);
                }

                return scanedTaskTemp;
            }

            #endregion
        }

        /// <summary>
        /// Chooses from the task status which halves of an I/P converter task to read, then groups
        /// the resulting rows by their CycleIndex property for display. The caller receives the
        /// same object it passed in.
        /// </summary>
        private ScanedTask ReadIPConverterData(ScanedTask scanedTaskTemp)
        {
            switch (scanedTaskTemp.TaskData.Status)
            {
                case (int)Selbera.Comm.Data.Common.TaskCalibrationStatus.AsFounded:
                    ReadIPConverterDataFoundLeft(scanedTaskTemp, true);
                    
                    // Grouping runs after the list has been filled, so the grouped list reflects
                    // every row appended so far, including any left from an earlier read.
                    scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");

                    break;
                case (int)Selbera.Comm.Data.Common.TaskCalibrationStatus.AsLefted:
                    ReadIPConverterDataFoundLeft(scanedTaskTemp, false);
                    
                    scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");

                    break;
                // For a task with both halves, as-found is read first and as-left second. The
                // shared date, temperature, humidity and process-mode fields therefore end up
                // holding the as-left values.
                case (int)Selbera.Comm.Data.Common.TaskCalibrationStatus.Both:
                    ReadIPConverterDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");

                    ReadIPConverterDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");

                    break;
                default:
                    // Any other status, including unexecuted, fills no rows. Only the date column
                    // is set, to a localized "unexecuted" text instead of a date.
                    scanedTaskTemp.CalDateBinding = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                    break;
            }

            return scanedTaskTemp;
        }

        /// <summary>
        /// Fills the I/P converter view for one half of a task. It sets the shared binding fields
        /// and the process mode, then appends one row per calibration point for up to three cycles.
        /// The returned value is the same ScanedTask, which the shown caller ignores.
        /// </summary>
        private ScanedTask ReadIPConverterDataFoundLeft(ScanedTask scanedTaskTemp,bool isAsFound)
        {
            // Only the range error is shown, as a percent of full scale: a RangeErrorValue of 0.5
            // becomes "0.5%FS". The other three error columns are blanked.
            scanedTaskTemp.RangeErrorBinding = string.Format("{0}%FS", scanedTaskTemp.TaskData.RangeErrorValue);
            scanedTaskTemp.RangeErrorPercent = string.Empty;
            scanedTaskTemp.ReadErrorBinding = string.Empty;
            scanedTaskTemp.ReadErrorPercent = string.Empty;

            if (isAsFound)
            {
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");

                // Round-trip and symmetric device modes map to the matching division methods;
                // every other mode value falls back to one-way.
                switch (scanedTaskTemp.TaskData.AsFoundProcessMode)
                {
                    case Selbera.Comm.Data.Common.TaskProcessMode.RoundTip:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case Selbera.Comm.Data.Common.TaskProcessMode.Symmetric:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.OneWay;
                        break;
                }

                // Each cycle has its own data list on the device side (CycleOne, CycleTwo,
                // CycleThree), so the loop index selects a list rather than indexing one.
                for (int i = 0; i < scanedTaskTemp.TaskData.AsFoundCycles; i++)
                {
                    // For example, with AsFoundCycles = 2 and five points per cycle, ten rows are
                    // appended: five with CycleIndex 1 from CycleOne, then five with CycleIndex 2
                    // from CycleTwo.
                    switch (i)
                    {
                        case 0:
                            // The number of rows per cycle comes from that cycle's own list, not
                            // from the calibration point list.
                            for (int j = 0; j < scanedTaskTemp.TaskData.AsFoundCalDataCycleOne.Count; j++)
                            {
                                SingleCalibrationData calTemp = new SingleCalibrationData();

                                calTemp.CycleIndex = 1;

                                // The set point for row j is taken by position from
                                // CalibrationPointValue. That list must be at least as long as
                                // every cycle list, or the index throws.
                                calTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();

                                // Each of the four measured values gets its own -255 test, so one
                                // missing reading shows dashes while the other values in the row
                                // still appear.
                                calTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueUp + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueUp.ToString();
                                calTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueDown + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueDown.ToString();

                                calTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueUp + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueUp.ToString();
                                calTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueDown + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueDown.ToString();

                                // Rows are appended in cycle order and, within a cycle, in point
                                // order; the grouping done by the caller relies only on
                                // CycleIndex.
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(calTemp);
                            }
                            break;
                        case 1:
                            for (int j = 0; j < scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo.Count; j++)
                            {
                                SingleCalibrationData calTemp = new SingleCalibrationData();

                                calTemp.CycleIndex = 2;

                                calTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();

                                calTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueUp + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueUp.ToString();
                                calTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueDown + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueDown.ToString();

                                calTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueUp + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueUp.ToString();
                                calTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueDown + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueDown.ToString();

                                scanedTaskTemp.AsFoundCalibrationDataList.Add(calTemp);
                            }
                            break;
                        case 2:
                            for (int j = 0; j < scanedTaskTemp.TaskData.AsFoundCalDataCycleThree.Count; j++)
                            {
                                SingleCalibrationData calTemp = new SingleCalibrationData();

                                calTemp.CycleIndex = 3;

                                calTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();

                                calTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueUp + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueUp.ToString();
                                calTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueDown + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueDown.ToString();

                                calTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueUp + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueUp.ToString();
                                calTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueDown + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueDown.ToString();

                                scanedTaskTemp.AsFoundCalibrationDataList.Add(calTemp);
                            }
                            break;
                        // A cycle count above three is tolerated, but the extra cycles produce no
                        // rows.
                        default:
                            break;
                    }
                }

                return scanedTaskTemp;
            }
            else
            {
                // The as-left branch repeats the as-found logic against the AsLeft* fields and
                // fills AsLeftCalibrationDataList.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");

                switch (scanedTaskTemp.TaskData.AsLeftProcessMode)
                {
                    case Selbera.Comm.Data.Common.TaskProcessMode.RoundTip:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case Selbera.Comm.Data.Common.TaskProcessMode.Symmetric:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.OneWay;
                        break;
                }

                // As in the as-found branch, only cycles one to three are read, however large
                // AsLeftCycles is.
                for (int i = 0; i < scanedTaskTemp.TaskData.AsLeftCycles; i++)
                {
                    switch (i)
                    {
                        case 0:
                            for (int j = 0; j < scanedTaskTemp.TaskData.AsLeftCalDataCycleOne.Count; j++)
                            {
                                SingleCalibrationData calTemp = new SingleCalibrationData();

                                calTemp.CycleIndex = 1;

                                calTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();

                                calTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueUp + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueUp.ToString();
                                calTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueDown + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueDown.ToString();

                                calTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueUp + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueUp.ToString();
                                calTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueDown + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueDown.ToString();

                                scanedTaskTemp.AsLeftCalibrationDataList.Add(calTemp);
                            }
                            break;
                        case 1:
                            for (int j = 0; j < scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo.Count; j++)
                            {
                                SingleCalibrationData calTemp = new SingleCalibrationData();

                                calTemp.CycleIndex = 2;

                                calTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();

                                calTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueUp + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueUp.ToString();
                                calTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueDown + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueDown.ToString();

                                calTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueUp + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueUp.ToString();
                                calTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueDown + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueDown.ToString();

                                scanedTaskTemp.AsLeftCalibrationDataList.Add(calTemp);
                            }
                            break;
                        case 2:
                            for (int j = 0; j < scanedTaskTemp.TaskData.AsLeftCalDataCycleThree.Count; j++)
                            {
                                SingleCalibrationData calTemp = new SingleCalibrationData();

                                calTemp.CycleIndex = 3;

                                calTemp.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();

                                calTemp.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueUp + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueUp.ToString();
                                calTemp.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueDown + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueDown.ToString();

                                calTemp.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueUp + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueUp.ToString();
                                calTemp.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueDown + 255.0f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueDown.ToString();

                                scanedTaskTemp.AsLeftCalibrationDataList.Add(calTemp);
                            }
                            break;
                        default:
                            break;
                    }
                }

                return scanedTaskTemp;
            }
        }

        /// <summary>
        /// Imports every selected scanned task as a calibration record. It first ensures a lab
        /// device with serial number SN exists, then resolves the verifier's default laboratory. It
        /// builds one record per selected executed task and dispatches it by gauge type to the
        /// matching Import*Data method. Those methods receive the shared record string by
        /// reference, and that string decides the final message.
        /// </summary>
        public void Import()
        {
            // This lookup is outside the try block, so a failure here propagates to the caller
            // instead of being swallowed.
            LabDevice device = LabDeviceDAO.GetLabDeviceByDeviceNo(SN);
            try
            {
                // A new device is created only when none matches SN; an existing device is reused
                // unchanged.
                if (device == null)
                {
                    string manufacturer="";
                    string modelName = Name;
                    // Values from the configurable device override the defaults: its name replaces
                    // the view model's Name property itself, not just the new device's name. Empty
                    // or null configuration values leave the defaults in place.
                    ConfigurableDevice apcv4Cfg = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                    if (apcv4Cfg != null)
                    {
                        if (!string.IsNullOrEmpty(apcv4Cfg.DeviceName)) Name = apcv4Cfg.DeviceName;
                        if (!string.IsNullOrEmpty(apcv4Cfg.DeviceModel)) modelName = apcv4Cfg.DeviceModel;
                        if (!string.IsNullOrEmpty(apcv4Cfg.Manufacturer)) manufacturer = apcv4Cfg.Manufacturer;
                    }
                    IApp app = Application.Current as IApp;
                    // The new device gets a twelve-month calibration interval and cycle
                    // calibration enabled. The current login user from the application object is
                    // recorded as operator.
                    device = new LabDevice()
                    {
                        IsDelete = false,
                        SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",//apc v4系统Guid
                        CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                        CalIntervalValue = 12,
                        Manufacturer = manufacturer,
                        CreateDate = DateTime.Now,
                        UpdateDate = DateTime.Now,
                        DeviceName = Name,
                        IsCycleCal = true,
                        DeviceNo = SN,
                        Model = modelName,
                        TechnicalSpecification = "",
                        NewCategoryID = "1",
                        Remark = "",
                        Operator =app.LoginUser
                    };
                    // If saving throws, the catch below swallows it. Because device was already
                    // assigned, the unsaved object is still attached to the records built later.
                    LabDeviceDAO.Save(device);
                }
            }
            catch (Exception ex)
            {
                //因为签名文件格式修改，迁移到以新配置文件作为确定设备显示型号后，会造成批处理添加的设备做APC导入计量任务的时候出错，所以加了try cache方法过滤报错，不影响全局
            }

            //all lab same 
            CalibrationLabInfo lab = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // The pressure instrument types that support task management are collected by walking
            // the list from the end; each matching type is added to uutTypeList.
            var uutClassificationRoot = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            for (int i = uutClassificationRoot.UUTTypeList.Count - 1; i >= 0; i--)
            {
                if (uutClassificationRoot.UUTTypeList[i].SupportTaskManagement)
                {
                    uutTypeList.Add(uutClassificationRoot.UUTTypeList[i]);
                }
            }
            var uutTypeListTemp = uutTypeList.OrderBy(t => t.UUTTypeID);


            // record collects the importers' output across all tasks. It stays empty when nothing
            // was imported, and that selects which message is shown at the end.
            String record = string.Empty;

            // isCheck records whether any task was selected at all, even one that is then skipped
            // as unexecuted.
            bool isCheck = false;
            foreach (ScanedUUTData uut in UUTTypeList)
            {
                foreach (ScanedTask taskTemp in uut.ScanedUUTTaskList)
                {
                    // Unselected tasks are skipped entirely; selection is checked per task inside
                    // each scanned UUT entry.
                    if (taskTemp.IsSelected)
                    {
                        isCheck = true;
                        // Each unexecuted task shows its own message and is skipped, so several
                        // such tasks produce several message boxes in a row.
                        if (taskTemp.TaskData.Status == (int)Selbera.Comm.Data.Common.TaskCalibrationStatus.Unexecuted)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", taskTemp.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILNOTEXECUTED")));//导入计量任务失败，原因：该计量任务未执行
                            continue;
                        }

                        // The record's environment fields come from the ScanedTask, so the read
                        // methods must have filled CalDate, TemperatureBingding and
                        // HumididtyBinding for this task beforehand. For a task with both halves,
                        // these are the as-left values.
                        CalibrationRecord calibrationRecord = new CalibrationRecord();
                        calibrationRecord.DataSource = CalRecordDataSource.DataProgram;
                        calibrationRecord.CalibrationInfo = new CalibrationInfo();
                        calibrationRecord.CalibrationInfo.CalibrationDate = taskTemp.CalDate;
                        calibrationRecord.CalibrationInfo.Temperature = taskTemp.TemperatureBingding.ToString();
                        // The temperature unit is taken from the default ambient temperature
                        // setting, not from the task data.
                        calibrationRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;// "'C";
                        calibrationRecord.CalibrationInfo.Humidity = taskTemp.HumididtyBinding.ToString();
                        // Atmospheric pressure and its unit come from global settings and are the
                        // same for every imported task.
                        calibrationRecord.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                        calibrationRecord.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                        calibrationRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                        calibrationRecord.CalibrationInfo.LabInfo = lab;
                        // The device list is only created when a device is available; if the
                        // earlier block failed before assigning one, the record has no calibration
                        // device.
                        if (device != null)
                        {
                            calibrationRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                            calibrationRecord.CalibrationInfo.CalibrationDeviceList.Add(device);
                        }

                        // Gauge types outside the five handled ones are skipped silently: no
                        // record is imported and record is not touched.
                        switch (taskTemp.TaskData.TaskingType)
                        {
                            case Selbera.Comm.Data.Common.PressureGaugeType.Dial:
                                ImportDialData(taskTemp, calibrationRecord, ref record);
                                break;
                            case Selbera.Comm.Data.Common.PressureGaugeType.Digital:
                                ImportDigitalData(taskTemp, calibrationRecord, ref record);
                                break;
                            case Selbera.Comm.Data.Common.PressureGaugeType.Transmitter:
                                ImportTransmitterData(taskTemp, calibrationRecord, ref record);
                                break;
                            case Selbera.Comm.Data.Common.PressureGaugeType.Switch:
                                ImportSwitchData(taskTemp, calibrationRecord, ref record);
                                break;
                            case Selbera.Comm.Data.Common.PressureGaugeType.IPConverter:
                                ImportIPConverterData(taskTemp, calibrationRecord, ref record);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            // When at least one importer extended record, one success message lists it.
            if (!string.IsNullOrEmpty(record))
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTSUCCEEDRECORDNUMBERS"), record));//导入计量任务成功,生成计量记录编号
            else if (!isCheck)
            {
                // When nothing was selected, the user is prompted to select first and import is
                // disabled. If tasks were selected but record stayed empty, for example because
                // all were unexecuted, neither message appears.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_SELECTTASKBEFOREIMPORT"));   //提示：请先选择任务之后在进行导入。
                IsEnableImport = false;
            }

        }
    }
}
