/*
 * Turns the raw data of pressure-switch and I/P-converter tasks into display rows, then imports
 * the selected tasks as calibration records. Each Read*Data method looks at the task's Status to
 * decide whether to read the as-found phase, the as-left phase or both. For each phase it calls
 * its *FoundLeft helper, which copies that phase's temperature, humidity and date onto the
 * ScanedTask and appends one SingleCalibrationData row per cycle or point. The rows are then
 * grouped by CycleIndex. Import makes sure a lab device exists for this.SN, builds a
 * CalibrationRecord for every selected task and sends it to the importer for its gauge type.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess;
using Selbera.Comm.Data.Common;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// APC任务导入模型
    /// </summary>
    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 读取APC压力开关任务数据
        /// </summary>
        public ScanedTask ReadSwitchData(ScanedTask scanedTaskTemp)
        {
            // Status picks the phases to read: 0 reads as-found only, 1 reads as-left only, 2
            // reads both. Each phase is grouped right after its rows are built, so the grouped
            // list matches the list it was built from.
            switch (scanedTaskTemp.TaskData.Status)
            {
                case 0:
                    ReadSwitchDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");
                    break;
                case 1:
                    ReadSwitchDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");
                    break;
                // As-found is read first and as-left second. Both calls write TemperatureBingding,
                // HumididtyBinding, CalDate and CalDateBinding, so for status 2 the as-left values
                // are the ones left on the task.
                case 2:
                    ReadSwitchDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");
                    ReadSwitchDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");
                    break;
                default:
                    // Any other status, -1 for example, builds no rows and leaves CalDate as it
                    // was. The date column shows the localized not-executed text instead of a
                    // date.
                    scanedTaskTemp.CalDateBinding = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                    break;
            }

            // The same instance is returned after being changed in place. The helper calls above
            // ignore their return value because they also change this object.
            return scanedTaskTemp;
        }

        /// <summary>
        /// 读取压力开关任务数据
        /// </summary>
        public ScanedTask ReadSwitchDataFoundLeft(ScanedTask scanedTaskTemp, bool isAsFound)
        {
            // TripType 0 gets the stability-high label and 1 gets the stability-low label. Any
            // other value gets the "none" label, which is borrowed from the calibration-interval
            // resources.
            switch (scanedTaskTemp.TaskData.TripType)
            {
                case 0:
                    scanedTaskTemp.TripTypeString = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STABILITYHIGH");
                    break;
                case 1:
                    scanedTaskTemp.TripTypeString = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STABILITYLOW");
                    break;
                default:
                    scanedTaskTemp.TripTypeString = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALINTERVALDATETYPE_NONE");
                    break;
            }

            // isAsFound selects both the TaskData fields that are read and the list that receives
            // the rows. The two branches are otherwise the same.
            if (isAsFound)
            {
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                // Only the date part is kept, as a four-digit year, two-digit month and two-digit
                // day joined by hyphens. The time of day is dropped from the displayed text but
                // stays in CalDate.
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // AsFoundPressureSwitchCalData must hold at least AsFoundCycles entries, or the
                // indexing throws. Rows are appended to AsFoundCalibrationDataList, and nothing
                // here clears that list first.
                for (int i = 0; i < scanedTaskTemp.TaskData.AsFoundCycles; i++)
                {
                    SingleCalibrationData item = new SingleCalibrationData();
                    // CycleIndex is one-based, so the first cycle gets 1. This is the property the
                    // caller groups on.
                    item.CycleIndex = i + 1;
                    // The switch type is cast to int. Only 0 maps to "Open", and every other
                    // value, negative ones included, maps to "Closed".
                    switch ((int)scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[i].SwitchTypeI)
                    {
                        case 0:
                            item.SwitchTypeIString = "Open";
                            break;
                        default:
                            item.SwitchTypeIString = "Closed";
                            break;
                    }

                    // A value within 0.01 of -255 is shown as dashes rather than as a number. For
                    // example, -254.995 gives |0.005| < 0.01 and shows "-----", while -254.9 gives
                    // 0.1 and shows "-254.9".
                    item.SetValueString = Math.Abs(scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[i].SwitchValueI + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[i].SwitchValueI.ToString();

                    switch ((int)scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[i].SwitchTypeII)
                    {
                        case 0:
                            item.SwitchTypeIIString = "Open";
                            break;
                        default:
                            item.SwitchTypeIIString = "Closed";
                            break;
                    }

                    // This uses the same -255 test as the set value, but the reset column shows
                    // six dashes rather than five.
                    item.ResetValueString = Math.Abs(scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[i].SwitchValueII + 255f) < 0.01 ? "------" : scanedTaskTemp.TaskData.AsFoundPressureSwitchCalData[i].SwitchValueII.ToString();
                    scanedTaskTemp.AsFoundCalibrationDataList.Add(item);
                }

                return scanedTaskTemp;
            }
            else
            {
                // This mirrors the as-found branch with the AsLeft* fields and appends to
                // AsLeftCalibrationDataList.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // AsLeftPressureSwitchCalData must hold at least AsLeftCycles entries, or the
                // indexing throws.
                for (int i = 0; i < scanedTaskTemp.TaskData.AsLeftCycles; i++)
                {
                    SingleCalibrationData item = new SingleCalibrationData();
                    item.CycleIndex = i + 1;
                    switch ((int)scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[i].SwitchTypeI)
                    {
                        case 0:
                            item.SwitchTypeIString = "Open";
                            break;
                        default:
                            item.SwitchTypeIString = "Closed";
                            break;
                    }

                    item.SetValueString = Math.Abs(scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[i].SwitchValueI + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[i].SwitchValueI.ToString();

                    switch ((int)scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[i].SwitchTypeII)
                    {
                        case 0:
                            item.SwitchTypeIIString = "Open";
                            break;
                        default:
                            item.SwitchTypeIIString = "Closed";
                            break;
                    }

                    item.ResetValueString = Math.Abs(scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[i].SwitchValueII + 255f) < 0.01 ? "------" : scanedTaskTemp.TaskData.AsLeftPressureSwitchCalData[i].SwitchValueII.ToString();
                    scanedTaskTemp.AsLeftCalibrationDataList.Add(item);
                }

                return scanedTaskTemp;
            }
        }

        /// <summary>
        /// 读取IP转换器任务数据
        /// </summary>
        private ScanedTask ReadIPConverterData(ScanedTask scanedTaskTemp)
        {
            // This follows the same status dispatch as ReadSwitchData but uses the I/P converter
            // helper. Status 0 gives as-found, 1 gives as-left, 2 gives both and anything else
            // gives the not-executed text.
            switch (scanedTaskTemp.TaskData.Status)
            {
                case 0:
                    ReadIPConverterDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");
                    break;
                case 1:
                    ReadIPConverterDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");
                    break;
                // With status 2 the as-left call runs last, so its temperature, humidity, date and
                // process mode are what stay on the task.
                case 2:
                    ReadIPConverterDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");
                    ReadIPConverterDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");
                    break;
                default:
                    // No rows are built here, so both grouped lists keep whatever they held
                    // before.
                    scanedTaskTemp.CalDateBinding = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                    break;
            }

            return scanedTaskTemp;
        }

        /// <summary>
        /// 读取IP转换器任务数据
        /// </summary>
        private ScanedTask ReadIPConverterDataFoundLeft(ScanedTask scanedTaskTemp, bool isAsFound)
        {
            // The range error text is the raw value with a "%FS" suffix; a RangeErrorValue of 0.5
            // becomes "0.5%FS". The three related text fields are emptied, so no earlier text is
            // shown.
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
                // The stored process mode maps 1 to RoundTrip and 2 to Symmetric. Any other
                // number, 0 included, maps to OneWay.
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

                // Each cycle number has its own source list: i = 0 reads AsFoundCalDataCycleOne, 1
                // reads CycleTwo and 2 reads CycleThree. For AsFoundCycles above 3 the extra
                // passes match no case and add no rows.
                for (int i = 0; i < scanedTaskTemp.TaskData.AsFoundCycles; i++)
                {
                    switch (i)
                    {
                        case 0:
                            // The number of rows in this cycle comes from the length of the cycle
                            // list, not from the number of calibration points.
                            for (int j = 0; j < scanedTaskTemp.TaskData.AsFoundCalDataCycleOne.Count; j++)
                            {
                                SingleCalibrationData item = new SingleCalibrationData();
                                item.CycleIndex = 1;
                                // The same j indexes both CalibrationPointValue and the cycle
                                // list, so point j's set value is paired with measurement j.
                                // CalibrationPointValue must have at least as many entries as the
                                // cycle list.
                                item.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                // Each of the four readings uses the -255 test on its own. A row
                                // can therefore show dashes in one column and a number in another,
                                // for example a down value that was never taken.
                                item.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueUp.ToString();
                                item.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].StandardValueDown.ToString();
                                item.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueUp.ToString();
                                item.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[j].ReadingValueDown.ToString();
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(item);
                            }

                            break;
                        case 1:
                            // This is the second cycle: CycleIndex 2, rows built from
                            // AsFoundCalDataCycleTwo against the same calibration points.
                            for (int j = 0; j < scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo.Count; j++)
                            {
                                SingleCalibrationData item = new SingleCalibrationData();
                                item.CycleIndex = 2;
                                item.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                item.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueUp.ToString();
                                item.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].StandardValueDown.ToString();
                                item.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueUp.ToString();
                                item.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[j].ReadingValueDown.ToString();
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(item);
                            }

                            break;
                        case 2:
                            // This is the third cycle: CycleIndex 3, rows built from
                            // AsFoundCalDataCycleThree.
                            for (int j = 0; j < scanedTaskTemp.TaskData.AsFoundCalDataCycleThree.Count; j++)
                            {
                                SingleCalibrationData item = new SingleCalibrationData();
                                item.CycleIndex = 3;
                                item.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                item.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueUp.ToString();
                                item.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].StandardValueDown.ToString();
                                item.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueUp.ToString();
                                item.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[j].ReadingValueDown.ToString();
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(item);
                            }

                            break;
                    }
                }

                return scanedTaskTemp;
            }
            else
            {
                // The as-left branch copies the as-left environment and date, replacing anything
                // the as-found branch set earlier on this task.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // The mapping is the same as for as-found, but it reads AsLeftProcessMode, so the
                // two phases can show different modes.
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

                // The same limit of three cycles applies here. Rows go to
                // AsLeftCalibrationDataList, and each keeps its one-based CycleIndex.
                for (int i = 0; i < scanedTaskTemp.TaskData.AsLeftCycles; i++)
                {
                    switch (i)
                    {
                        case 0:
                            // Cycle one of the as-left phase: rows pair AsLeftCalDataCycleOne[j]
                            // with CalibrationPointValue[j].
                            for (int j = 0; j < scanedTaskTemp.TaskData.AsLeftCalDataCycleOne.Count; j++)
                            {
                                SingleCalibrationData item = new SingleCalibrationData();
                                item.CycleIndex = 1;
                                item.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                item.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueUp.ToString();
                                item.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].StandardValueDown.ToString();
                                item.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueUp.ToString();
                                item.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[j].ReadingValueDown.ToString();
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(item);
                            }

                            break;
                        case 1:
                            // Cycle two of the as-left phase, CycleIndex 2.
                            for (int j = 0; j < scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo.Count; j++)
                            {
                                SingleCalibrationData item = new SingleCalibrationData();
                                item.CycleIndex = 2;
                                item.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                item.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueUp.ToString();
                                item.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].StandardValueDown.ToString();
                                item.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueUp.ToString();
                                item.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[j].ReadingValueDown.ToString();
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(item);
                            }

                            break;
                        case 2:
                            // Cycle three of the as-left phase, CycleIndex 3.
                            for (int j = 0; j < scanedTaskTemp.TaskData.AsLeftCalDataCycleThree.Count; j++)
                            {
                                SingleCalibrationData item = new SingleCalibrationData();
                                item.CycleIndex = 3;
                                item.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[j].ToString();
                                item.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueUp.ToString();
                                item.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].StandardValueDown.ToString();
                                item.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueUp + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueUp.ToString();
                                item.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueDown + 255f) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[j].ReadingValueDown.ToString();
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(item);
                            }

                            break;
                    }
                }

                return scanedTaskTemp;
            }
        }

        /// <summary>
        /// 导入任务数据
        /// </summary>
        public void Import()
        {
            //检验实验室设备SN是否已存在
            LabDevice resultLabDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(this.SN);
            // The lookup by SN runs before this try, so only the creation and save of a new device
            // are guarded here.
            try
            {
                // A new lab device is created only when no device with this SN exists. Otherwise
                // the existing one is attached to every record.
                if (resultLabDevice == null)
                {
                    // The manufacturer starts empty and the model starts as this.Name. Each is
                    // replaced only by a non-empty value from the configured device.
                    string deviceManufacturer = string.Empty;
                    string deviceModel = this.Name;
                    // The same fixed identifier is used both to look up the configured device and
                    // as the new device's SystemDeviceID, which ties the two together.
                    ConfigurableDevice specifyDevice = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                    if (specifyDevice != null)
                    {
                        // this.Name is overwritten here, so the new device's DeviceName takes the
                        // configured name when there is one.
                        if (!string.IsNullOrEmpty(specifyDevice.DeviceName))
                            this.Name = specifyDevice.DeviceName;
                        if (!string.IsNullOrEmpty(specifyDevice.DeviceModel))
                            deviceModel = specifyDevice.DeviceModel;
                        if (!string.IsNullOrEmpty(specifyDevice.Manufacturer))
                            deviceManufacturer = specifyDevice.Manufacturer;
                    }

                    IApp currentApp = Application.Current as IApp;
                    // The new device gets a 12-month cycle-calibration interval, both timestamps
                    // set to now, category "1" and the current app's login user as operator.
                    resultLabDevice = new LabDevice
                    {
                        IsDelete = false,
                        SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                        CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                        CalIntervalValue = 12,
                        Manufacturer = deviceManufacturer,
                        CreateDate = DateTime.Now,
                        UpdateDate = DateTime.Now,
                        DeviceName = this.Name,
                        IsCycleCal = true,
                        DeviceNo = this.SN,
                        Model = deviceModel,
                        TechnicalSpecification = "",
                        NewCategoryID = "1",
                        Remark = "",
                        Operator = currentApp.LoginUser
                    };
                    // If anything in this block throws, the empty catch lets the import go on.
                    // resultLabDevice then holds whatever had been assigned before the failure.
                    LabDeviceDAO.Save(resultLabDevice);
                }
            }
            catch
            {
            }

            //添加记录
            this.TaskNameChoose = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
            // Both values are read from the global settings when Import starts, so changes made
            // later do not affect this run.
            this.IsNotMatchUUT = GlobalParam.Instance.IsUpdateTaskNotMap;
            // This default laboratory depends on the logged-in user's ID. It is attached to every
            // record created in this run.
            CalibrationLabInfo itemLab = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            UUTClassification UUTClassificationBase = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            // The loop runs from the end of the pressure-instrument type list to the start. Only
            // types with SupportTaskManagement set to true are appended to uutTypeList.
            for (int i = UUTClassificationBase.UUTTypeList.Count - 1; i >= 0; i--)
            {
                if (UUTClassificationBase.UUTTypeList[i].SupportTaskManagement == true)
                {
                    this.uutTypeList.Add(UUTClassificationBase.UUTTypeList[i]);
                }
            }

            System.Linq.IOrderedEnumerable<UUTType> uutTypeListTemp = uutTypeList.OrderBy(t => t.UUTTypeID);

            // pointNumberSum is passed by reference to every type-specific importer. If it has
            // text after the loop, that text appears in the success message.
            string pointNumberSum = string.Empty;
            // Despite its name, isEmpty becomes true as soon as any task is selected. It is used
            // only to tell "nothing selected" apart from "selected but nothing imported".
            bool isEmpty = false;
            foreach (var item in this.UUTTypeList)
            {
                foreach (var itemise in item.ScanedUUTTaskList)
                {
                    // Only tasks the user ticked are imported. Unselected tasks are skipped
                    // without any message.
                    if (itemise.IsSelected)
                    {
                        // isEmpty is set before the status check, so a selected task that is not
                        // executed still counts as a selection.
                        isEmpty = true;
                        // A status of -1 makes Import report that task by name and move on to the
                        // next task. No record is created for it.
                        if (itemise.TaskData.Status == -1)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                string.Format("{0} {1}", itemise.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILNOTEXECUTED")));
                            continue;
                        }

                        //检定记录
                        CalibrationRecord rec = new CalibrationRecord
                        {
                            IsCalibratorImportingData = true,
                            DataSource = CalRecordDataSource.Calibrator,
                            CalibrationInfo = new CalibrationInfo
                            {
                                CalibrationDate = itemise.CalDate,
                                ReceivedDate = null,
                                Temperature = itemise.TemperatureBingding.ToString(),
                                TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display,
                                Humidity = itemise.HumididtyBinding.ToString(),
                                Atmosphere = GlobalDAO.GetAtmosphereValue(),
                                AtmosphereUnit = GlobalDAO.GetAtmosphereUnit(),
                                Verifier = GlobalParam.Instance.LoginUser.UserName
                            }
                        };

                        // The lab is set after the initializer, on the CalibrationInfo object that
                        // was just created.
                        rec.CalibrationInfo.LabInfo = itemLab;

                        // A device list is added only when a lab device was found or created.
                        // Otherwise CalibrationDeviceList keeps its default.
                        if (resultLabDevice != null)
                        {
                            rec.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                            rec.CalibrationInfo.CalibrationDeviceList.Add(resultLabDevice);
                        }

                        // currentUUT starts null for each task and is passed by reference to the
                        // importer.
                        UUT currentUUT = null;
                        try
                        {
                            // TaskingType selects the importer. A gauge type not listed here
                            // imports nothing and raises no message.
                            switch (itemise.TaskData.TaskingType)
                            {
                                case PressureGaugeType.Dial:
                                    ImportDialData(itemise, rec, ref pointNumberSum, ref currentUUT);
                                    break;
                                case PressureGaugeType.Digital:
                                    ImportDigitalData(itemise, rec, ref pointNumberSum, ref currentUUT);
                                    break;
                                case PressureGaugeType.Transmitter:
                                    ImportTransmitterData(itemise, rec, ref pointNumberSum, ref currentUUT);
                                    break;
                                case PressureGaugeType.Switch:
                                    ImportSwitchData(itemise, rec, ref pointNumberSum, ref currentUUT);
                                    break;
                                case PressureGaugeType.IPConverter:                                   
                                    ImportIPConverterData(itemise, rec, ref pointNumberSum, ref currentUUT);
                                    break;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // An exception from one task's import is logged, and the loop goes on
                            // with the remaining tasks.
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                }
            }

            // A non-empty pointNumberSum shows the success heading with that text on the next
            // line.
            if (!string.IsNullOrEmpty(pointNumberSum))
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTSUCCEEDRECORDNUMBERS"), pointNumberSum));
            else if (!isEmpty)
            {
                // This case is reached only when no task was selected at all. The prompt is shown
                // and IsEnableImport is set to false. If tasks were selected but none added text
                // to pointNumberSum, no final message appears.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_SELECTTASKBEFOREIMPORT"));
                IsEnableImport = false;
            }
        }
    }
}
