/*
 * Turns scanned IP converter task data into display-bound values, and imports the selected scanned
 * tasks as calibration records. ReadIPConverterDataFoundLeft copies the temperature, humidity,
 * date, process mode and per-cycle readings of either the As Found or the As Left pass into the
 * ScanedTask, which is mutated in place. Import first makes sure a LabDevice exists for SN, then
 * loads the verifier's default lab and the UUT types that support task management. For each
 * selected, executed task it builds a CalibrationRecord and hands it to a type-specific
 * Import*Data method, which appends to a shared importTask string. It ends by showing either a
 * success summary or a prompt to select a task.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Common;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    public partial class HomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// 读IP转换器AS Found或者As Left值
        /// </summary>
        /// <param name="scanedTaskTemp">已扫描的任务</param>
        /// <param name="isAsFound">false表示读AsLeft值 true 表示读AsFound值</param>
        /// <returns></returns>
        private ScanedTask ReadIPConverterDataFoundLeft(ScanedTask scanedTaskTemp, Boolean isAsFound)
        {
            // The range error text is the raw value with "%FS" appended, so a RangeErrorValue of
            // 0.5 gives "0.5%FS". The percent and read-error strings are cleared so that no values
            // from an earlier read stay on screen.
            scanedTaskTemp.RangeErrorBinding = string.Format("{0}%FS", scanedTaskTemp.TaskData.RangeErrorValue);
            scanedTaskTemp.RangeErrorPercent = string.Empty;
            scanedTaskTemp.ReadErrorBinding = string.Empty;
            scanedTaskTemp.ReadErrorPercent = string.Empty;
            // Both branches have the same shape. The flag only picks which TaskData fields are
            // read and which list on the task receives the rows.
            if (isAsFound)
            {
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                // The date is shown as year-month-day, so 5 March 2021 becomes "2021-03-05".
                // CalDate itself keeps the full DateTime for the record built in Import.
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                // Process mode codes map as follows: 1 to RoundTrip, 2 to Symmetric, and any other
                // value, including 0, to OneWay.
                switch (scanedTaskTemp.TaskData.AsFoundProcessMode)
                {
                    case 1:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case 2:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                        break;
                }
                // The switch only handles i equal to 0, 1 and 2. So with AsFoundCycles of 5, only
                // three cycles add rows, and with 0 or a negative count the list is left
                // unchanged.
                for (int i = 0; i < scanedTaskTemp.TaskData.AsFoundCycles; i++)
                {
                    switch (i)
                    {
                        case 0:
                            // The set point for row m is taken from CalibrationPointValue[m]. That
                            // collection must therefore have at least as many entries as the
                            // cycle's data list, or the index is out of range.
                            for (int m = 0; m < scanedTaskTemp.TaskData.AsFoundCalDataCycleOne.Count; m++)
                            {
                                SingleCalibrationData single = new SingleCalibrationData();
                                // CycleIndex is 1-based, while the loop counter i is 0-based.
                                single.CycleIndex = 1;
                                single.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[m].ToString();
                                // A reading within 0.01 of -255 is shown as "-----" instead of a
                                // number. For example, -255 and -254.995 both give "-----", while
                                // -254.5 gives "-254.5" through ToString. The same test is applied
                                // separately to each of the four values.
                                single.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[m].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[m].StandardValueUp.ToString();
                                single.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[m].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[m].StandardValueDown.ToString();
                                single.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[m].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[m].ReadingValueUp.ToString();
                                single.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[m].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[m].ReadingValueDown.ToString();
                                // Rows are appended and the list is not cleared here. Calling this
                                // method twice on the same task with isAsFound true adds every row
                                // a second time.
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(single);
                            }
                            break;
                        case 1:
                            for (int m = 0; m < scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo.Count; m++)
                            {
                                SingleCalibrationData single = new SingleCalibrationData();
                                // Second cycle: the rows get CycleIndex 2 and go into the same As
                                // Found list after the first cycle's rows, so the list is ordered
                                // by cycle and then by point.
                                single.CycleIndex = 2;
                                single.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[m].ToString();
                                single.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[m].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[m].StandardValueUp.ToString();
                                single.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[m].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[m].StandardValueDown.ToString();
                                single.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[m].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[m].ReadingValueUp.ToString();
                                single.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[m].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[m].ReadingValueDown.ToString();
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(single);
                            }
                            break;
                        case 2:
                            for (int m = 0; m < scanedTaskTemp.TaskData.AsFoundCalDataCycleThree.Count; m++)
                            {
                                SingleCalibrationData single = new SingleCalibrationData();
                                // Third cycle: CycleIndex 3, using the same set-point indexing and
                                // the same -255 display rule as the first two cycles.
                                single.CycleIndex = 3;
                                single.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[m].ToString();
                                single.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[m].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[m].StandardValueUp.ToString();
                                single.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[m].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[m].StandardValueDown.ToString();
                                single.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[m].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[m].ReadingValueUp.ToString();
                                single.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[m].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[m].ReadingValueDown.ToString();
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(single);
                            }
                            break;
                    }
                }
                // Returns the same instance it was given, after mutating it, so callers may use
                // either reference.
                return scanedTaskTemp;
            }
            else
            {
                // The As Left branch mirrors the As Found branch. It reads the AsLeft*
                // environment, time and process-mode fields instead.
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                switch (scanedTaskTemp.TaskData.AsLeftProcessMode)
                {
                    case 1:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case 2:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                        break;
                }
                // The same three-cycle limit applies here: AsLeftCycles beyond 3 adds nothing
                // more, and 0 adds nothing.
                for (int i = 0; i < scanedTaskTemp.TaskData.AsLeftCycles; i++)
                {
                    switch (i)
                    {
                        case 0:
                            for (int m = 0; m < scanedTaskTemp.TaskData.AsLeftCalDataCycleOne.Count; m++)
                            {
                                SingleCalibrationData single = new SingleCalibrationData();
                                single.CycleIndex = 1;
                                single.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[m].ToString();
                                single.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[m].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[m].StandardValueUp.ToString();
                                single.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[m].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[m].StandardValueDown.ToString();
                                single.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[m].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[m].ReadingValueUp.ToString();
                                single.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[m].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[m].ReadingValueDown.ToString();
                                // As Left rows go only into AsLeftCalibrationDataList. The As
                                // Found list is left untouched by this branch.
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(single);
                            }
                            break;
                        case 1:
                            for (int m = 0; m < scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo.Count; m++)
                            {
                                SingleCalibrationData single = new SingleCalibrationData();
                                single.CycleIndex = 2;
                                single.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[m].ToString();
                                single.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[m].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[m].StandardValueUp.ToString();
                                single.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[m].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[m].StandardValueDown.ToString();
                                single.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[m].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[m].ReadingValueUp.ToString();
                                single.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[m].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[m].ReadingValueDown.ToString();
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(single);
                            }
                            break;
                        case 2:
                            for (int m = 0; m < scanedTaskTemp.TaskData.AsLeftCalDataCycleThree.Count; m++)
                            {
                                SingleCalibrationData single = new SingleCalibrationData();
                                single.CycleIndex = 3;
                                single.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[m].ToString();
                                single.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[m].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[m].StandardValueUp.ToString();
                                single.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[m].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[m].StandardValueDown.ToString();
                                single.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[m].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[m].ReadingValueUp.ToString();
                                single.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[m].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[m].ReadingValueDown.ToString();
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(single);
                            }
                            break;
                    }
                }
                // Returns the mutated task, just as the As Found branch does.
                return scanedTaskTemp;
            }
        }

        /// <summary>
        /// 导入
        /// 要支持主站被测
        /// 首先找出被测设备的信息
        /// 凡是导入的记录都是正常状态的  计算
        /// </summary>
        public void Import()
        {
            // Looks up the lab device by the scanned serial number. A null result means no record
            // exists yet and one is created below.
            LabDevice labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(SN);

            #region 保存非工作站设备
            try
            {
                // Any exception inside this block is swallowed by the empty catch, and the import
                // then continues with whatever labDevice holds at that moment. That may be null,
                // or an object built but not saved if Save failed.
                if (labDevice == null)
                {
                    string manufacturer = "";
                    // The model defaults to the view model's current Name. Template values below
                    // replace the defaults only when they are non-empty.
                    string model        = this.Name;
                    //设备为数字压力计
                    ConfigurableDevice deviceConfigurable = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                    // If the template device with the fixed ID is not found, Name keeps its value,
                    // the manufacturer stays empty and the model stays equal to Name.
                    if (deviceConfigurable != null)
                    {
                        // This assigns the view model's own Name, not a local copy. The new
                        // device's DeviceName and later uses of Name therefore see the template
                        // name.
                        if (!string.IsNullOrEmpty(deviceConfigurable.DeviceName))
                            this.Name = deviceConfigurable.DeviceName;
                        if (!string.IsNullOrEmpty(deviceConfigurable.DeviceModel))
                            model = deviceConfigurable.DeviceModel;
                        if (!string.IsNullOrEmpty(deviceConfigurable.Manufacturer))
                            manufacturer = deviceConfigurable.Manufacturer;
                    }

                    // If Application.Current does not implement IApp, app is null. Reading
                    // app.LoginUser then throws, which the empty catch absorbs, so no device is
                    // saved.
                    IApp app = Application.Current as IApp;
                    // The new device reuses the template's system ID, is marked for cyclic
                    // calibration every 12 months, and is stamped with the current time for both
                    // creation and update.
                    labDevice = new LabDevice
                    {
                        IsDelete = false,
                        SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                        CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                        CalIntervalValue = 12,
                        Manufacturer = manufacturer,
                        CreateDate = DateTime.Now,
                        UpdateDate = DateTime.Now,
                        DeviceName = Name,
                        IsCycleCal = true,
                        DeviceNo = SN,
                        Model = model,
                        TechnicalSpecification = "",
                        NewCategoryID = "1",
                        Remark = "",
                        Operator = app.LoginUser
                    };                    
                    LabDeviceDAO.Save(labDevice);
                }
            }
            catch { }
            #endregion

            // The lab attached to every record is the default lab of the logged-in user, looked up
            // by that user's ID.
            CalibrationLabInfo lab = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            UUTClassification UUTClassification = UUTTypeHelper.GetUUTClassification(100);
            // Walks the classification's types from last to first and keeps only those that
            // support task management. The uutTypeList field is not cleared here, so each call to
            // Import appends the matching types again.
            for (int i = UUTClassification.UUTTypeList.Count - 1; i >= 0; i--)
            {
                if (UUTClassification.UUTTypeList[i].SupportTaskManagement)
                {
                    uutTypeList.Add(UUTClassification.UUTTypeList[i]);
                }
            }
            IOrderedEnumerable<UUTType> UUTTypes = uutTypeList.
                OrderBy(t => t.UUTTypeID);
            // importTask is passed by ref to each Import*Data call and collects their output. If
            // it is still empty at the end, no record was reported as imported.
            string importTask = string.Empty;
            // Set as soon as any task is selected, even if that task is then skipped as not
            // executed. This lets the final message tell "nothing selected" apart from "nothing
            // imported".
            Boolean isCheckSelect = false;
            foreach (ScanedUUTData scanedUUTData in UUTTypeList)
            {
                foreach (ScanedTask task in scanedUUTData.ScanedUUTTaskList)
                {
                    if (task.IsSelected)
                    {
                        isCheckSelect = true;
                        CalibrationRecord record;
                        // Tasks that were never executed are not imported. A separate message box
                        // is shown for each one, naming the task.
                        if (task.TaskData.Status == CalibrationTaskStatus.NotExecuted)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), task.TaskData.TaskName +" "+ LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILNOTEXECUTED"));
                        }
                        
                        else
                        {
                            // A new record is built for every imported task. Its environment
                            // values come from the bindings that ReadIPConverterDataFoundLeft or a
                            // similar reader filled in earlier.
                            record = new CalibrationRecord();
                            record.DataSource = CalRecordDataSource.Task;

                            record.CalibrationInfo = new CalibrationInfo();
                            record.CalibrationInfo.CalibrationDate = task.CalDate;
                            record.CalibrationInfo.Temperature = task.TemperatureBingding.ToString();
                            record.CalibrationInfo.Humidity = task.HumididtyBinding.ToString();
                            //大气压读取GlobalDAO
                            record.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                            record.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                            record.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                            record.CalibrationInfo.LabInfo = lab;

                            // The device list is only created when a device is available.
                            // Otherwise CalibrationDeviceList keeps its default value.
                            if (labDevice != null)
                            {
                                record.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                                record.CalibrationInfo.CalibrationDeviceList.Add(labDevice);
                            }
                            // Dispatches on the gauge type. For a type with no case here, the
                            // record is built but passed nowhere, and nothing is added to
                            // importTask.
                            switch (task.TaskData.TaskingType)
                            {
                                //判断当前的仪器类型
                                case PressureGaugeType.Dial:

                                    #region 导入指针压力表任务
                                    // Each Import*Data call receives the prepared record and the
                                    // ref string. Saving and reporting success are handled inside
                                    // those calls.
                                    ImportDialData(task, record, ref importTask);
                                    #endregion

                                    break;
                                case PressureGaugeType.Digital:
                                    #region 导入数字压力计任务
                                    ImportDigitalData(task, record, ref importTask);
                                    #endregion
                                    break;
                                case PressureGaugeType.PressureTransmitter:
                                    #region 导入压力变送器任务
                                    ImportTransmitterData(task, record, ref importTask);
                                    #endregion
                                    break;
                                case PressureGaugeType.PressureSwitch:
                                    #region 导入压力开关任务
                                    ImportSwitchData(task, record, ref importTask);
                                    #endregion
                                    break;
                                case PressureGaugeType.IPConverter:
                                    #region 导入IP转换器任务
                                    // IP converter tasks take the same path as the other types,
                                    // through their own import routine.
                                    ImportIPConverterData(task, record, ref importTask);
                                    #endregion
                                    break;

                            }
                        }
                    }
                }
            }
            // Shows one summary: a localized heading followed by the collected importTask text.
            if (!string.IsNullOrEmpty(importTask))
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTSUCCEEDRECORDNUMBERS"), importTask));
            else
                if (!isCheckSelect)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_SELECTTASKBEFOREIMPORT"));
                    // Disables the import action until something re-enables it from outside this
                    // method.
                    IsEnableImport = false;

                }
        }
    }
}
