/*
 * Imports the tasks ticked in an APC task file as calibration records.
 * ReadIPConverterDataFoundLeft copies one phase of a scanned task's TaskData into its display
 * fields and its per-cycle rows: the temperature, humidity, date, process mode and readings.
 * Import first makes sure a lab device exists for the SN serial and loads the defaults. For each
 * selected task it builds a CalibrationRecord and passes it, with one shared error string, to the
 * import method for that task's gauge type. GetUUTDetailInfo fills a record's UUT info by looking
 * up a stored UUT through the field picked by TaskNameChoose, which Import sets before the records
 * are processed.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Collections.ObjectModel;
using System.Data.Entity;

using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess.Config;
using Cal2.Util;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Comm.Data.Common;


namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    /// <summary>
    /// APC任务文件导入测校记录
    /// </summary>
    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region "读取未校数据"
        /// <summary>
        /// 读取APC未校数据
        /// </summary>
        private ScanedTask ReadIPConverterDataFoundLeft(ScanedTask scanedTaskTemp, bool isAsFound)
        {
            //获取量程误差
            scanedTaskTemp.RangeErrorBinding = string.Format("{0}%FS", scanedTaskTemp.TaskData.RangeErrorValue);
            // The range error is shown as the raw value followed by "%FS", so 0.5 becomes
            // "0.5%FS". The percent and read-error fields are blanked so no text from an earlier
            // read stays on screen.
            scanedTaskTemp.RangeErrorPercent = string.Empty;
            scanedTaskTemp.ReadErrorBinding = string.Empty;
            scanedTaskTemp.ReadErrorPercent = string.Empty;

            // isAsFound picks which half of TaskData is read. As-found fields feed
            // AsFoundCalibrationDataList and as-left fields feed AsLeftCalibrationDataList. Both
            // branches change the object that was passed in and return that same object.
            if (isAsFound) //原始数据
            {
                //获取温湿度和时间
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsFoundTemperature;
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsFoundHumidity;
                // CalDate keeps the full DateTime, which Import copies into the record's
                // CalibrationDate. CalDateBinding is only the display text, in four-digit year,
                // two-digit month and two-digit day form.
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsFoundTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");

                //获取回程方式                
                switch (scanedTaskTemp.TaskData.AsFoundProcessMode)
                {
                    // The process-mode code maps as follows: 1 is RoundTrip, 2 is Symmetric, and
                    // any other value, including 0 or an unknown code, falls back to OneWay.
                    case 1:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case 2:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.OneWay; //默认使用单向
                        break;
                }

                //获取原始数据
                for (int k = 0; k < scanedTaskTemp.TaskData.AsFoundCycles; k++)
                {
                    //APC任务文件没有升降变差和再现性两个数据
                    switch (k)
                    {
                        // k runs from 0 to AsFoundCycles minus 1, and only cases 0, 1 and 2 have
                        // data lists. A cycle count above 3 adds no rows for the extra cycles, and
                        // a count of 0 or less adds no rows at all.
                        case 0:
                            // Each entry of the cycle list becomes one row. SetPoint comes from
                            // CalibrationPointValue at the same index, so that list must have at
                            // least as many entries as the cycle list or the indexing throws.
                            for (int i = 0; i < scanedTaskTemp.TaskData.AsFoundCalDataCycleOne.Count; i++)
                            {
                                SingleCalibrationData singleData = new SingleCalibrationData();
                                // CycleIndex is one-based, so case 0 writes 1.
                                singleData.CycleIndex = 1;
                                // 用Research2对IPConvert进行校准实验时,发现测试点值和任务文件中测试点值不同步
                                singleData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                // A value within 0.01 of -255 is shown as "-----" instead of a
                                // number. For example, -255.005 gives |0.005| < 0.01 and prints
                                // dashes, while -254.98 gives 0.02 and prints "-254.98". The same
                                // test is applied to all four readings in each row.
                                singleData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueUp.ToString();
                                singleData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].StandardValueDown.ToString();
                                singleData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueUp.ToString();
                                singleData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleOne[i].ReadingValueDown.ToString();
                                // Rows are appended without clearing the list, so running the same
                                // phase twice on one task adds a second set of rows.
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(singleData);
                            }
                            break;
                        // The second cycle uses the same conversion as the first, reading
                        // AsFoundCalDataCycleTwo and tagging rows with CycleIndex 2.
                        case 1:
                            for (int i = 0; i < scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo.Count; i++)
                            {
                                SingleCalibrationData singleData = new SingleCalibrationData();
                                singleData.CycleIndex = 2;
                                singleData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                singleData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueUp.ToString();
                                singleData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].StandardValueDown.ToString();
                                singleData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueUp.ToString();
                                singleData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleTwo[i].ReadingValueDown.ToString();
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(singleData);
                            }
                            break;
                        // The third cycle reads AsFoundCalDataCycleThree and tags rows with
                        // CycleIndex 3.
                        case 2:
                            for (int i = 0; i < scanedTaskTemp.TaskData.AsFoundCalDataCycleThree.Count; i++)
                            {
                                SingleCalibrationData singleData = new SingleCalibrationData();
                                singleData.CycleIndex = 3;
                                singleData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                singleData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueUp.ToString();
                                singleData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].StandardValueDown.ToString();
                                singleData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueUp.ToString();
                                singleData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsFoundCalDataCycleThree[i].ReadingValueDown.ToString();
                                scanedTaskTemp.AsFoundCalibrationDataList.Add(singleData);
                            }
                            break;
                        // Cycle indexes of 3 or more have no data list, so they are passed over.
                        default:
                            break;
                    }
                }

                return scanedTaskTemp;
            }
            else
            {
                //获取温湿度和时间
                scanedTaskTemp.TemperatureBingding = scanedTaskTemp.TaskData.AsLeftTemperature;
                // The as-left branch mirrors the as-found one field for field, reading only the
                // AsLeft* members of TaskData.
                scanedTaskTemp.HumididtyBinding = scanedTaskTemp.TaskData.AsLeftHumidity;
                scanedTaskTemp.CalDate = scanedTaskTemp.TaskData.AsLeftTime;
                scanedTaskTemp.CalDateBinding = scanedTaskTemp.CalDate.ToString("yyyy-MM-dd");
                
                //获取回程方式                
                switch (scanedTaskTemp.TaskData.AsLeftProcessMode)
                {
                    // The as-left process mode uses the same code mapping, with OneWay as the
                    // fallback.
                    case 1:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.RoundTrip;
                        break;
                    case 2:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.Symmetric;
                        break;
                    default:
                        scanedTaskTemp.ProcessModeBinding = CalibrationPointDivisionMethod.OneWay; //默认使用单向
                        break;
                }

                //获取原始数据
                for (int k = 0; k < scanedTaskTemp.TaskData.AsLeftCycles; k++)
                {
                    //APC任务文件没有升降变差和再现性两个数据
                    switch (k)
                    {
                        // As-left rows use the same -255 dash rule and one-based CycleIndex, and
                        // are added to AsLeftCalibrationDataList.
                        case 0:
                            for (int i = 0; i < scanedTaskTemp.TaskData.AsLeftCalDataCycleOne.Count; i++)
                            {
                                SingleCalibrationData singleData = new SingleCalibrationData();
                                singleData.CycleIndex = 1;
                                // Both phases take their set points from the single
                                // CalibrationPointValue list, so as-found and as-left rows at the
                                // same index share a set point.
                                singleData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                singleData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueUp.ToString();
                                singleData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].StandardValueDown.ToString();
                                singleData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueUp.ToString();
                                singleData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleOne[i].ReadingValueDown.ToString();
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(singleData);
                            }
                            break;
                        case 1:
                            for (int i = 0; i < scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo.Count; i++)
                            {
                                SingleCalibrationData singleData = new SingleCalibrationData();
                                singleData.CycleIndex = 2;
                                singleData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                singleData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueUp.ToString();
                                singleData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].StandardValueDown.ToString();
                                singleData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueUp.ToString();
                                singleData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleTwo[i].ReadingValueDown.ToString();
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(singleData);
                            }
                            break;
                        case 2:
                            for (int i = 0; i < scanedTaskTemp.TaskData.AsLeftCalDataCycleThree.Count; i++)
                            {
                                SingleCalibrationData singleData = new SingleCalibrationData();
                                singleData.CycleIndex = 3;
                                singleData.SetPoint = scanedTaskTemp.TaskData.CalibrationPointValue[i].ToString();
                                singleData.StandardValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueUp.ToString();
                                singleData.StandardValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].StandardValueDown.ToString();
                                singleData.ReadingValueUp = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueUp + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueUp.ToString();
                                singleData.ReadingValueDown = Math.Abs(scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueDown + 255) < 0.01 ? "-----" : scanedTaskTemp.TaskData.AsLeftCalDataCycleThree[i].ReadingValueDown.ToString();
                                scanedTaskTemp.AsLeftCalibrationDataList.Add(singleData);
                            }
                            break;
                        default:
                            break;
                    }
                }

                // The caller gets back the same instance, now holding the as-left environment,
                // date, mode and rows.
                return scanedTaskTemp;
            }            
        }
        #endregion
        #region "导入"
        /// <summary>
        /// The import runs in three stages: ensure the lab device exists, gather the global
        /// defaults, then build and dispatch one record per selected, executed task. Any error text
        /// is shown in one message at the end.
        /// </summary>
        public void Import()
        {
            // The device is looked up by the SN serial. When a device is found, it is attached to
            // every record created in this run.
            LabDevice newLabDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(SN);
            
            try
            {
                // A missing device is created and saved here. newLabDevice is assigned before Save
                // is called, so it keeps the new object even if Save throws and the empty catch
                // absorbs the exception.
                if (null == newLabDevice) //不存在测量设备（IP转换器）
                {
                    // The manufacturer defaults to blank and the model to the current Name. Both
                    // are replaced only by non-empty values from the configured device. Name
                    // itself is overwritten with that device's name when it has one.
                    string dmeName = "";
                    string dmeModel = Name;
                    // The same fixed system device ID is used to read the configured defaults here
                    // and is stored as SystemDeviceID on the new device below.
                    ConfigurableDevice dmeDevice = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                    if (null != dmeDevice)
                    {
                        if (!string.IsNullOrEmpty(dmeDevice.DeviceName))
                            Name = dmeDevice.DeviceName;
                        if (!string.IsNullOrEmpty(dmeDevice.DeviceModel))
                            dmeModel = dmeDevice.DeviceModel;
                        if (!string.IsNullOrEmpty(dmeDevice.Manufacturer))
                            dmeName = dmeDevice.Manufacturer;
                    }

                    //填充测量设备信息
                    IApp app = Application.Current as IApp;
                    // The new device gets a 12-month calibration interval with cyclic calibration
                    // on. Its DeviceNo is the SN serial and its operator is the login user of the
                    // running application, cast to IApp.
                    newLabDevice = new LabDevice { IsDelete = false, SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123", CalIntervalDateTypeObject = CalibrationIntervalDateType.Months, CalIntervalValue = 12, Manufacturer = dmeName, CreateDate = DateTime.Now, UpdateDate = DateTime.Now, DeviceName = Name, IsCycleCal = true, DeviceNo = SN, Model = dmeModel, TechnicalSpecification = "", NewCategoryID = "1", Remark = "", Operator = app.LoginUser};
                    //自动添加测量设备
                    LabDeviceDAO.Save(newLabDevice);
                }
            }
            catch
            {
            }

            // TaskNameChoose decides which UUT field GetUUTDetailInfo matches the task name
            // against, so it must be set before any record is processed.
            TaskNameChoose = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
            IsNotMatchUUT = GlobalParam.Instance.IsUpdateTaskNotMap;
            
            //默认实验室信息
            var defaultLab = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            
            //获取UUT类型默认，加载所有的支持任务文件管理的UUT类型
            var types = UUTTypeHelper.GetUUTClassification(100);
            //当前支持的UUT类型
            for (int i = types.UUTTypeList.Count - 1; i >= 0; i--)
            {
                // The list is walked from the end and only types with SupportTaskManagement are
                // appended to the uutTypeList field. Because the field is not cleared, each call
                // adds to what is already there.
                if (types.UUTTypeList[i].SupportTaskManagement)
                {
                    uutTypeList.Add(types.UUTTypeList[i]);
                }
            }
            //排序UUT类型，保证一知
            var query = from t in uutTypeList orderby t.UUTTypeID select t;

            //要显示的错误提示内容
            string strErrorInfo = string.Empty;
            // IsSelectOne is true once any task is ticked, even if that task is later skipped.
            // This decides whether the "select a task" prompt appears.
            bool IsSelectOne = false;
            //解析测校记录，并导入
            foreach (ScanedUUTData uutdata in UUTTypeList)
            {
                // Only tasks whose IsSelected flag is set are imported. UUTTypeList holds the
                // scanned UUT groups, which is not the same as the uutTypeList field filled above.
                foreach (ScanedTask task in uutdata.ScanedUUTTaskList)
                {
                    if (task.IsSelected)
                    {
                        IsSelectOne = true;
                        //判断文件未校是否为未执行
                        if (ExeStatus.NotExected == task.TaskData.Status)
                        {
                            // A task whose status is not executed gets its own message immediately
                            // and is skipped. It adds nothing to strErrorInfo.
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", task.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILNOTEXECUTED")));
                            continue;
                        }                        
                        #region "填充测校记录信息"                        
                        // Every selected, executed task gets a new record marked as coming from an
                        // APC file.
                        CalibrationRecord record = new CalibrationRecord();
                        record.DataSource = CalRecordDataSource.APCFile;
                        record.CalibrationInfo = new CalibrationInfo();
                        //记录产生日期
                        record.CalibrationInfo.CalibrationDate = task.CalDate;
                        // Temperature and humidity come from the task's bound values, which are
                        // the fields ReadIPConverterDataFoundLeft fills for the chosen phase.
                        record.CalibrationInfo.Temperature = task.TemperatureBingding.ToString();
                        record.CalibrationInfo.Humidity = task.HumididtyBinding.ToString();
                        // Atmosphere value and unit come from global settings, not from the task
                        // file, so every record in one run shares them.
                        record.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                        record.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                        record.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                        // defaultLab is looked up once per import for the logged-in user and is
                        // shared by all records.
                        record.CalibrationInfo.LabInfo = defaultLab; //实验室信息;                        
                        //固定测量设备
                        if (null != newLabDevice)
                        {
                            // A new one-item device list is made for each record. It holds the
                            // device found or created above.
                            record.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                            record.CalibrationInfo.CalibrationDeviceList.Add(newLabDevice);
                        }                        
                        #endregion

                        //获取记录对应设备的未校数据
                        switch (task.TaskData.TaskingType)
                        {
                            // The record is dispatched on the task's gauge type. Each import
                            // method receives the task, the prepared record and strErrorInfo by
                            // ref, so their messages add up in one string. Tasks of any other type
                            // are passed over without a message.
                            case PressureGaugeType.Dial:
                                ImportDialData(task, record, ref strErrorInfo);
                                break;
                            case PressureGaugeType.Digital:
                                ImportDigitalData(task, record, ref strErrorInfo);
                                break;
                            case PressureGaugeType.Transmitter:
                                ImportTransmitterData(task, record, ref strErrorInfo);
                                break;
                            case PressureGaugeType.Switch:
                                ImportSwitchData(task, record, ref strErrorInfo);
                                break;
                            case PressureGaugeType.IPConverter:
                                ImportIPConverterData(task, record, ref strErrorInfo);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            
            // When the per-type imports produced any text, it is shown together with the
            // import-succeeded heading.
            if (!string.IsNullOrEmpty(strErrorInfo))
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTSUCCEEDRECORDNUMBERS"), strErrorInfo));
            else if (!IsSelectOne)
            {
                // With no error text and no ticked task, the user is asked to select one, and the
                // import action is disabled. If tasks were imported without errors, nothing is
                // shown here.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_SELECTTASKBEFOREIMPORT"));
                IsEnableImport = false;
            }                
        }
        /// <summary>
        /// 获取规定任务名称下的产品详细属性
        /// </summary>
        /// <param name="calibrationRecord">简单符合记录，填充过实验室信息和设备信息</param>
        /// <param name="taskName">规定的任务名称</param>
        /// <returns></returns>
        private CalibrationRecord GetUUTDetailInfo(CalibrationRecord calibrationRecord, string taskName)
        {
            // The context is opened fresh for each call. Its Local collection therefore holds only
            // the UUT rows loaded below, and it is disposed before the record is returned.
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // TaskNameChoose picks the lookup key: 10 is ConsignationNo, 30 is SampleNo, 40 is
                // ReserveNoOne, 50 is ReserveNoTwo, and any other value is FactoryNo. In each
                // branch the key field is first set to taskName, and only the other fields are
                // copied from the match.
                if (TaskNameChoose == 10)
                {
                    if (taskName != null)
                    {
                        calibrationRecord.UUTInfo.ConsignationNo = taskName;
                        // IsDelete != true also keeps rows whose flag is null. Customer is loaded
                        // eagerly so its name can be read inside this using block.
                        context.UUTs.Include("Customer").Where(t => t.IsDelete != true && t.ConsignationNo == taskName).OrderByDescending(t => t.UpdateDate).Load();
                        if (context.UUTs.Local.Count > 0)
                        {
                            // The first loaded row is the one with the latest UpdateDate. If no
                            // row matches, only the key field set above changes on the record.
                            var findUUT = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.UUTName = findUUT.Name;
                            calibrationRecord.UUTInfo.FactoryNo = findUUT.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = findUUT.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = findUUT.ManufacturerName;
                            calibrationRecord.UUTInfo.ReserveNoOne = findUUT.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = findUUT.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = findUUT.Model;
                            // The manufacture date and customer are copied only when the stored
                            // UUT has them, so any values the record already holds are kept
                            // otherwise.
                            if (findUUT.ManufactureDate.HasValue)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = findUUT.ManufactureDate.Value;
                            }
                            if (findUUT.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = findUUT.Customer.Name;
                            }
                        }
                    }
                }
                else if (TaskNameChoose == 30)
                {
                    // For key 30, SampleNo is the key, so ConsignationNo is taken from the stored
                    // UUT instead.
                    if (taskName != null)
                    {
                        calibrationRecord.UUTInfo.SampleNo = taskName;
                        context.UUTs.Include("Customer").Where(t => t.IsDelete != true && t.SampleNo == taskName).OrderByDescending(t => t.UpdateDate).Load();
                        if (context.UUTs.Local.Count > 0)
                        {
                            var findUUT = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.UUTName = findUUT.Name;
                            calibrationRecord.UUTInfo.FactoryNo = findUUT.FactoryNo;
                            calibrationRecord.UUTInfo.Manufacturer = findUUT.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = findUUT.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = findUUT.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = findUUT.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = findUUT.Model;
                            if (findUUT.ManufactureDate.HasValue)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = findUUT.ManufactureDate.Value;
                            }
                            if (findUUT.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = findUUT.Customer.Name;
                            }
                        }
                    }
                }
                else if (TaskNameChoose == 40)
                {
                    // For key 40, ReserveNoOne is the key, and every other identifying field is
                    // filled from the match.
                    if (taskName != null)
                    {
                        calibrationRecord.UUTInfo.ReserveNoOne = taskName;
                        context.UUTs.Include("Customer").Where(t => t.IsDelete != true && t.ReserveNoOne == taskName).OrderByDescending(t => t.UpdateDate).Load();
                        if (context.UUTs.Local.Count > 0)
                        {
                            var findUUT = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.UUTName = findUUT.Name;
                            calibrationRecord.UUTInfo.FactoryNo = findUUT.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = findUUT.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = findUUT.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = findUUT.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoTwo = findUUT.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = findUUT.Model;
                            if (findUUT.ManufactureDate.HasValue)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = findUUT.ManufactureDate.Value;
                            }
                            if (findUUT.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = findUUT.Customer.Name;
                            }
                        }
                    }
                }
                else if (TaskNameChoose == 50)
                {
                    // For key 50, ReserveNoTwo is the key, and ReserveNoOne is copied from the
                    // match.
                    if (taskName != null)
                    {
                        calibrationRecord.UUTInfo.ReserveNoTwo = taskName;
                        context.UUTs.Include("Customer").Where(t => t.IsDelete != true && t.ReserveNoTwo == taskName).OrderByDescending(t => t.UpdateDate).Load();
                        if (context.UUTs.Local.Count > 0)
                        {
                            var findUUT = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.UUTName = findUUT.Name;
                            calibrationRecord.UUTInfo.FactoryNo = findUUT.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = findUUT.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = findUUT.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = findUUT.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = findUUT.ReserveNoOne;
                            calibrationRecord.UUTInfo.Model = findUUT.Model;
                            if (findUUT.ManufactureDate.HasValue)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = findUUT.ManufactureDate.Value;
                            }
                            if (findUUT.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = findUUT.Customer.Name;
                            }
                        }
                    }
                }
                else
                {
                    // This is the fallback for any other TaskNameChoose value, which matches on
                    // the factory number. A null taskName leaves the record untouched in every
                    // branch.
                    if (taskName != null)
                    {
                        calibrationRecord.UUTInfo.FactoryNo = taskName;
                        // The filter reads UUTInfo.FactoryNo, which was just set to taskName, so
                        // it matches the same value as the other branches do.
                        context.UUTs.Include("Customer").Where(t => t.IsDelete != true && t.FactoryNo == calibrationRecord.UUTInfo.FactoryNo).OrderByDescending(t => t.UpdateDate).Load();
                        if (context.UUTs.Local.Count > 0)
                        {
                            var findUUT = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.UUTName = findUUT.Name;
                            calibrationRecord.UUTInfo.SampleNo = findUUT.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = findUUT.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = findUUT.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = findUUT.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = findUUT.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = findUUT.Model;
                            if (findUUT.ManufactureDate.HasValue)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = findUUT.ManufactureDate.Value;
                            }
                            if (findUUT.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = findUUT.Customer.Name;
                            }
                        }
                    }
                }
            }
            // The record passed in is changed in place and returned. UUTInfo must already be
            // non-null, because every branch writes to it.
            return calibrationRecord;
        }


        #endregion
    }
}
