/*
 * Imports tasks and result data read from a connected pressure calibrator into local calibration
 * records, and manages the task list shown in the import assistant. ImportTask makes sure a lab
 * device record exists for the connected serial number. It asks whether already-recorded tasks or
 * results should be imported again, then walks the selected tasks type by type on a background
 * thread, sending each to a category-specific import method and flagging imported results.
 * ImportDutInfo runs the same progress-bar-and-summary pattern for device data items with a
 * caller-supplied import function. ClearTasks, DeleteTask and refreshTaskList remove tasks on the
 * device and then bring the in-memory type lists, counts and selection back in line.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.Calibrator.Views.HPCTaskImportAssistant;
using Newtonsoft.Json;
using Selbera.Comm;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.HPCTask;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    using Environment = System.Environment;
    using UUT = Cal2.DomainModel.UUT;
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region private methods
        /// <summary>
        /// 通过仪器所属类型获取需要检定校准器的型号，用于在检定系统中的显示
        /// </summary>
        /// <param name="transmitterType">压力变送器的类型</param>
        /// <returns>需要检定校准器的型号</returns>
        private int? GetTransmitterUUTSubTypeID(TransmitterTypes transmitterType)
        {
            // Maps the transmitter type onto a fixed UUT sub-type ID. Any type not listed falls
            // back to the same ID as ThreeLine, so the nullable return is never actually null.
            switch (transmitterType)
            {
                case TransmitterTypes.ThreeLine:
                    return 10030010;
                case TransmitterTypes.TwoLine:
                    return 10030020;
                case TransmitterTypes.Differential:
                    return 10030030;
                case TransmitterTypes.Absolute:
                    return 10030040;
                default:
                    return 10030010;
            }
        }

        /// <summary>
        /// 通过工作气压计压力类型获取校准器的压力类型
        /// </summary>
        /// <param name="pressType">工作气压计上的压力类型</param>
        /// <returns>校准器上的压力类型</returns>
        private PressureSensorType SetUUTPressureSensorType(DIPressureType pressType)
        {
            // Translates the device's pressure type into the calibrator-side sensor type. Any
            // value other than Gauge, Absolute or Differential yields Unknow rather than throwing.
            switch (pressType)
            {
                case DIPressureType.Gauge:
                    return PressureSensorType.G;
                case DIPressureType.Absolute:
                    return PressureSensorType.A;
                case DIPressureType.Differential:
                    return PressureSensorType.D;
                default:
                    return PressureSensorType.Unknow;
            }
        }

        /// <summary>
        /// Stores deviceNo in exactly one UUT field, chosen by the ID of the global
        /// SelectedTaskNameNoSetting. The other number fields keep their existing values.
        /// </summary>
        private void SetUUTDeviceNo(string deviceNo, ref UUT uut)
        {
            // The setting is read at call time, so changing the global selection between imports
            // changes which field receives the number.
            int selectedID = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
            switch (selectedID)
            {
                case 10:
                    {
                        uut.ConsignationNo = deviceNo;
                        break;
                    }
                case 30:
                    {
                        uut.SampleNo = deviceNo;
                        break;
                    }
                case 40:
                    {
                        uut.ReserveNoOne = deviceNo;
                        break;
                    }
                case 50:
                    {
                        uut.ReserveNoTwo = deviceNo;
                        break;
                    }
                // IDs 10, 30, 40 and 50 pick dedicated fields. Every other ID, including unknown
                // ones, stores the number as the factory number.
                default:
                    {
                        uut.FactoryNo = deviceNo;
                        break;
                    }
            }
        }

        /// <summary>
        /// 导入工作气压计上的数据的公共方法
        /// </summary>
        /// <param name="dataList">工作气压计上的数据集</param>
        /// <param name="importDataFunction">将工作气压计的数据集导入到检定记录里面的函数</param>
        private void ImportDutInfo(IEnumerable<HPCDutData> dataList, Func<HPCDutData, bool> importDataFunction)
        {
            // Without a device instance nothing happens: no flag, progress value or message
            // changes.
            if (HPCdeviceInstance != null)
            {
                // Status 2 and the cursor flag mark the import as running before the worker
                // starts. The worker later sets 3 or 4 depending on whether anything succeeded.
                StatusFlag = 2;
                CoursorFlag = true;
                BarCurrentValue = 0;
                // The bar maximum counts only selected items, matching what the loop processes.
                // For example, five items with three selected give a bar running from 0 to 3.
                BarMaxValue = dataList.Where(t => t.IsSelected).Count();
                IsBarVisibleFlag = true;
                ImportShowInfo = string.Format("{0}({1}/{2})\r\n", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"), BarCurrentValue.ToString(), BarMaxValue.ToString());
                // The failure list and success count are shared fields that the worker accumulates
                // into, so they are reset on every call before the thread starts.
                importFailInfos = new List<string>();
                importSuccessedCount = 0;
                // The loop runs off the UI thread so the window stays responsive, and on-screen
                // text is pushed through DispatcherInvoke.
                Thread dataImportThread = new Thread(() =>
                    {
                        foreach (HPCDutData data in dataList)
                        {
                            // Unselected items are skipped without moving the bar, so the counter
                            // never exceeds BarMaxValue.
                            if (!data.IsSelected) continue;
                            // The counter is incremented before the label update, so the first
                            // selected item shows (1/N) rather than (0/N).
                            BarCurrentValue += 1;
                            DispatcherInvoke(new Action(delegate
                            {
                                ImportShowInfo = string.Format("{0}({1}/{2})", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"), BarCurrentValue.ToString(), BarMaxValue.ToString());
                                ImportShowDetail = data.GetDeviceInfo();
                            }));
                            // The caller-supplied function does the actual import, and its bool
                            // decides the outcome. On false, the current ImportShowDetail text is
                            // added to the failure list used in the final message.
                            bool result = importDataFunction(data);
                            if (result) importSuccessedCount++;
                            else importFailInfos.Add(ImportShowDetail);
                        }
                        DispatcherInvoke(new Action(delegate { IsBarVisibleFlag = false; }));
                        // A single success is enough to report a finished import, with any
                        // failures listed below the summary. For example, three selected items
                        // with one failure report 2 tasks followed by one failed device line.
                        if (importSuccessedCount > 0)
                        {
                            StatusFlag = 3;
                            var message = string.Format("{0} {1} {2}\r\n",
                                LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFINISH"),
                                importSuccessedCount,
                                LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_TASKCOUNTS"));
                            if (importFailInfos.Count > 0)
                            {
                                message += Environment.NewLine + string.Format(
                                    LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_IMPORT_FAIL_INFO"),
                                    importFailInfos.Count);

                                // Failed device details follow the localized failure count, one
                                // per line.
                                message += Environment.NewLine + string.Join(Environment.NewLine, importFailInfos);
                            }
                            DispatcherInvoke(new Action(
                                delegate
                                {
                                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                            message);
                                }));
                        }
                        else
                        {
                            // This branch is reached when no item succeeded, which includes the
                            // case where none was selected.
                            StatusFlag = 4;
                            string message = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                            string info = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                            DispatcherInvoke(new Action(delegate { ACalMessageBox.ShowInfo(message, info); }));
                        }
                        // Progress state is reset and the device closed after either message, so
                        // the next import starts from zero.
                        CoursorFlag = false;
                        BarMaxValue = 0;
                        BarCurrentValue = 0;
                        HPCdeviceInstance.Close();
                    });
                LanguageHelper.Instance.SetNonUIThreadCulture(dataImportThread);
                // A background thread lets the application exit without waiting for an unfinished
                // import.
                dataImportThread.IsBackground = true;
                dataImportThread.Start();
            }
        }

        /// <summary>
        /// Imports the selected tasks. It locks the import and clear buttons, makes sure a lab
        /// device exists for SN, and resolves conflicts with existing records. It then runs the
        /// per-task import on a background thread that restores the buttons when done.
        /// </summary>
        private void ImportTask()
        {
            if (HPCdeviceInstance != null)
            {
                // deleteFlag remembers whether the delete button was visible, so the worker can
                // show it again after the import. If the button was hidden, it stays hidden.
                bool deleteFlag = false;
                IsEnableImportTask = false;
                IsEnableClear = false;
                IsImportTask = true;
                if (IsShowDelete)
                {
                    deleteFlag = true;
                    IsShowDelete = false;
                }
                // The connected device is looked up among lab devices by serial number. The
                // resulting record is passed to every category import below.
                LabDevice labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(SN);
                if (labDevice == null)
                {
                    // PSTC2000PU时间里面只有一条气压校准器记录，而这里按SN查找不到本地数据库中有标准器，
                    // 获取标准器的信息时会报“序列中没有任何元素”的错误导致未找到标准器信息。因此，此处增加处理，根据
                    // 同种类型的标准器获取标准器信息，用于导入检定/校准任务时可以找到标准器信息
                    try
                    {
                        // A default system device ID is used unless the comm device ID contains
                        // P27, which switches to the other ID. The spec device's name, model and
                        // manufacturer are used only when non-empty; otherwise the current Name
                        // and an empty manufacturer remain.
                        var specDeviceID = "35E491CA45774FF0BB4B4D7CA251720E";
                        if (!string.IsNullOrEmpty(CommInstanceDeviceID) && CommInstanceDeviceID.Contains("P27"))
                        {
                            specDeviceID = "9C1BD5439E1F50D069A2DD8FF0558A4D";
                        }
                        var manufacturer = "";
                        var deviceModel = Name;
                        var specDevice = DeviceDAO.GetSpecifyDevice(specDeviceID);
                        if (specDevice != null)
                        {
                            // Name is a view-model property, so a found spec device name also
                            // replaces the displayed name, not only the new record's name.
                            if (!string.IsNullOrEmpty(specDevice.DeviceName))
                                Name = specDevice.DeviceName;

                            if (!string.IsNullOrEmpty(specDevice.DeviceModel))
                                deviceModel = specDevice.DeviceModel;

                            if (!string.IsNullOrEmpty(specDevice.Manufacturer))
                                manufacturer = specDevice.Manufacturer;
                        }
                        // The new lab device gets a 12-month cyclic calibration interval, SN as
                        // its device number and the application's logged-in user as operator.
                        var app = System.Windows.Application.Current as IApp;
                        labDevice = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = specDeviceID,
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = manufacturer,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = Name,
                            IsCycleCal = true,
                            DeviceNo = SN,
                            Model = deviceModel,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser,
                        };
                        // If building or saving throws, the empty catch below ignores it and the
                        // import continues with whatever labDevice holds at that point.
                        LabDeviceDAO.Save(labDevice);
                    }
                    catch { }
                }

                CalibrationLabInfo cli = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                // The task-name choice and the no-mapping flag are copied from global parameters
                // at the start of each import.
                TaskNameChoose = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
                IsNotSearchUUT = GlobalParam.Instance.IsUpdateTaskNotMap;

                // importRecordNos is passed by ref to each category import. A non-empty value at
                // the end is what the worker treats as success.
                string importRecordNos = string.Empty;
                List<ScanedTask> existTasks = new List<ScanedTask>();
                List<TaskResultInfo> existResults = new List<TaskResultInfo>();
                int existCount = 0;
                string existInfo = string.Empty;
                // existInfo starts as a header row (UUT ID, task name) and gains one numbered line
                // per task found with existing data.
                existInfo = string.Format("{0}\r\n\r\n  {1}\t{2}", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_COVERRECORING"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME"));
                // Existing non-deleted calibration data is looked up by ID within one context,
                // which is disposed before any dialog appears.
                using (var context = Cal2Context.CreateInstance(false))
                {
                    foreach (ScanedTaskType type in this.UUTTypeList)
                    {
                        foreach (ScanedTask task in type.ScanedTaskList)
                        {
                            if (task.IsSelected)
                            {
                                // Tasks with selected results are checked result by result, and
                                // tasks without selected results are checked by their own ID. A
                                // match copies the record's data number and certificate number
                                // back onto that result or task.
                                if (task.ResultList != null && task.ResultList.Where(t => t.IsSelected).Count() > 0)
                                {
                                    foreach (var result in task.ResultList.Where(t => t.IsSelected))
                                    {
                                        var dataID = result.ID;
                                        CalibrationData cd = context.CalibrationDatas.Where(t => t.IsDelete != true && t.DataID == dataID).FirstOrDefault();
                                        if (cd != null)
                                        {
                                            result.RecordNo = cd.DataNumber;
                                            result.CertificateNo = cd.CertNo;
                                            // 在此处先将子任务内的记录信息拿出来
                                            existTasks.Add(task);
                                            existResults.Add(result);
                                        }
                                    }
                                    // The task gets a numbered line whenever it has selected
                                    // results, whether or not any of them matched. existTasks
                                    // gains the task once per matching result, so two matches add
                                    // it twice.
                                    existInfo += string.Format("\r\n  {0}\t{1}\t\t{2}", ++existCount, task.TaskInstrument.DeviceName, string.Empty);
                                }
                                else
                                {
                                    var dataID = task.ID;
                                    CalibrationData cd = context.CalibrationDatas.Where(t => t.IsDelete != true && t.DataID == dataID).FirstOrDefault();
                                    if (cd != null)
                                    {
                                        task.RecordNo = cd.DataNumber;
                                        task.CertificateNo = cd.CertNo;
                                        existInfo += string.Format("\r\n  {0}\t{1}", ++existCount, task.TaskInstrument.DeviceName, string.Empty);
                                        existTasks.Add(task);
                                    }
                                }
                            }
                        }
                    }
                }
                // The question is asked only when at least one selected task or result already has
                // stored data, with Yes as the default button.
                if (existTasks.Count > 0 || existResults.Count > 0)
                {
                    MessageBoxResult result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), existInfo, MessageBoxResult.Yes);
                    // No, or closing the box, deselects the conflicting items so only items
                    // without stored data go on to import. Yes leaves the selection unchanged.
                    if (result == MessageBoxResult.No || result == MessageBoxResult.None)
                    {
                        foreach (var existScanedTask in existTasks)
                        {
                            foreach (ScanedTaskType type in this.UUTTypeList)
                            {
                                foreach (ScanedTask task in type.ScanedTaskList)
                                {
                                    if (task.IsSelected)
                                    {
                                        // For tasks with selected results, only the matching
                                        // results are deselected. Tasks without results are
                                        // deselected as a whole when they are in existTasks. The
                                        // outer loop repeats this scan once per entry in
                                        // existTasks with the same outcome.
                                        if (task.ResultList != null && task.ResultList.Where(t => t.IsSelected).Count() > 0)
                                        {
                                            foreach (var existTaskResultInfo in existResults)
                                            {
                                                if (task.ResultList.Contains(existTaskResultInfo))
                                                {
                                                    task.ResultList.Where(t => t == existTaskResultInfo).FirstOrDefault().IsSelected = false;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (type.ScanedTaskList.Contains(existScanedTask))
                                            {
                                                type.ScanedTaskList.Where(t => t == existScanedTask).FirstOrDefault().IsSelected = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Selected tasks are counted after conflict handling, which sets the progress
                // maximum. A task whose results were all deselected still counts, because only
                // task.IsSelected is checked here.
                foreach (ScanedTaskType type in this.UUTTypeList)
                {
                    foreach (ScanedTask task in type.ScanedTaskList)
                    {
                        if (task.IsSelected) BarMaxValue++;
                    }
                }

                // With nothing left to import, the buttons are re-enabled and status 1 is restored
                // without starting a thread or closing the device.
                if (BarMaxValue == 0)
                {
                    IsEnableImportTask = true;
                    IsEnableClear = true;
                    IsImportTask = false;
                    StatusFlag = 1;
                }
                else
                {
                    IsBarVisibleFlag = true;
                    string strBar = "{0}({1}/{2})\r\n";
                    string strCurrent = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA");
                    string strBarValue = BarCurrentValue.ToString();
                    string strMaxValue = BarMaxValue.ToString();
                    ImportShowInfo = string.Format(strBar, strCurrent, strBarValue, strMaxValue);
                    // The worker imports in order, type by type and then task by task. The same
                    // labDevice and the shared importRecordNos are used across all tasks.
                    Thread gpTask = new Thread(delegate()
                    {
                        foreach (ScanedTaskType type in this.UUTTypeList)
                        {
                            bool updateTask = false;
                            // Types in setting mode pass updateTask as true, which changes both
                            // the category import call and which result lists are flagged
                            // afterwards.
                            if (type.SettingMode) updateTask = true;
                            // SelectedTaskType follows the type being imported and is set back to
                            // the first type when the run ends.
                            SelectedTaskType = type;
                            foreach (ScanedTask task in type.ScanedTaskList)
                            {
                                if (task.IsSelected)
                                {
                                    // Preset to true for each task; the flagging below runs only
                                    // if it is still true after the category import returns.
                                    IsTaskResultImported = true;
                                    string info = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA");
                                    // The pre-increment numbers tasks from 1, so the first of four
                                    // selected tasks reads (1/4).
                                    string barText = string.Format("{0}({1}/{2})", info, ++BarCurrentValue, BarMaxValue);
                                    string uutType = LanguageHelper.Instance.GetString("LANG_UUT_UUTTYPE");
                                    string assName = type.ScanedUUTType.Name;
                                    string taskName = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME");
                                    string detailInfo = string.Format("({0}: {1} ! {2}:  {3} )\r\n", uutType, assName, taskName, task.TaskInstrument.DeviceName);
                                    DispatcherInvoke(new Action(
                                        delegate { ImportShowInfo = barText; ImportShowDetail = detailInfo; }
                                        ));
                                    // calibrationRecord is cleared before each task so that a
                                    // record from the previous task is not carried into the next
                                    // import.
                                    calibrationRecord = null;
                                    Thread.Sleep(100);
                                    // Dispatches by instrument category. A category without a case
                                    // imports nothing but still passes through the flagging below.
                                    switch (task.TaskInstrument.Category)
                                    {
                                        case InstrumentCategory.PressureDialGauge:
                                            this.ImportDialData(task, labDevice, updateTask, ref importRecordNos);
                                            break;
                                        case InstrumentCategory.PressureDigitalGauge:
                                            this.ImportDigitalData(task, labDevice, updateTask, ref importRecordNos);
                                            break;
                                        case InstrumentCategory.PressureTransmitter:
                                            this.ImportTransmitterData(task, labDevice, updateTask, ref importRecordNos);
                                            break;
                                        case InstrumentCategory.PressureSwitch:
                                            this.ImportSwitchData(task, labDevice, updateTask, ref importRecordNos);
                                            break;
                                        case InstrumentCategory.PressureIP_Converter:
                                            this.ImportIPConverterData(task, labDevice, updateTask, ref importRecordNos);
                                            break;
                                    }
                                    //此处不能够改成 task.ResultList != null && task.ResultList.Where(t => t.IsSelected).Count() > 0
                                    //否则，在已存在的任务中不合理设置IsSelected则会导致数据无法标识为Imported
                                    if (IsTaskResultImported)
                                    {
                                        // Setting-mode tasks flag both FoundResultList and
                                        // LeftResultList; other tasks flag ResultList. Each
                                        // selected result is recorded as imported in the file at
                                        // GetFilePath, marked Imported and deselected, so a later
                                        // run does not select it again by default.
                                        if (updateTask)
                                        {
                                            foreach (TaskResultInfo tri in task.FoundResultList)
                                            {
                                                if (tri.IsSelected)
                                                {
                                                    TestResultImportHelper.AddImportFlag(GetFilePath, tri.ID);
                                                    tri.Imported = true;
                                                    tri.IsSelected = false;
                                                }
                                            }
                                            //导入时左右面板都要标为Imported
                                            foreach (TaskResultInfo tri in task.LeftResultList)
                                            {
                                                if (tri.IsSelected)
                                                {
                                                    TestResultImportHelper.AddImportFlag(GetFilePath, tri.ID);
                                                    tri.Imported = true;
                                                    tri.IsSelected = false;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            foreach (TaskResultInfo tri in task.ResultList)
                                            {
                                                if (tri.IsSelected)
                                                {
                                                    TestResultImportHelper.AddImportFlag(GetFilePath, tri.ID);
                                                    tri.Imported = true;
                                                    tri.IsSelected = false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // UUTTypeList[0] exists here because reaching the worker required
                        // BarMaxValue above zero, which needs at least one selected task in some
                        // type.
                        DispatcherInvoke(new Action(
                                   delegate
                                   {
                                       IsImportTask = false; IsBarVisibleFlag = false; SelectedTaskType = UUTTypeList[0];
                                   }
                                   ));
                        // Success is judged by whether any import appended a record number, not by
                        // a task count. The count shown comes from ImportTaskCount, which is reset
                        // to zero after the message.
                        if (!string.IsNullOrEmpty(importRecordNos))
                        {
                            StatusFlag = 3;
                            string quesInfo = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                            string quesStr = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFINISH");
                            string taskCounts = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_TASKCOUNTS");
                            string quesResult = string.Format("{0} {1} {2}\r\n", quesStr, ImportTaskCount.ToString(), taskCounts);
                            DispatcherInvoke(new Action(
                                    delegate { ACalMessageBox.ShowInfo(quesInfo, quesResult); ImportTaskCount = 0; }
                                   ));
                        }
                        else
                        {
                            StatusFlag = 4;
                            string quesInfo = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                            string failedInfo = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                            DispatcherInvoke(new Action(delegate { ACalMessageBox.ShowInfo(quesInfo, failedInfo); }));
                        }
                        // Progress values are reset after either outcome so the next run's
                        // counting starts from zero. The delete button returns only if it was
                        // visible when the import began.
                        BarMaxValue = 0;
                        BarCurrentValue = 0;
                        IsEnableImportTask = true;
                        IsEnableClear = true;
                        if (deleteFlag)
                        {
                            IsShowDelete = true;
                            deleteFlag = false;
                        }
                        HPCdeviceInstance.Close();
                    });
                    gpTask.IsBackground = true;
                    gpTask.Start();
                }
            }
        }

        private void Exit(System.ComponentModel.CancelEventArgs e)
        {
            // While an import runs, the close is cancelled. The device stays open and no close
            // request is raised.
            if (IsImportTask)
            {
                if (e != null)
                    e.Cancel = true;
            }
            else
            {
                // Outside an import, any error from closing the device is ignored and the close
                // request is still raised with false.
                if (HPCdeviceInstance != null)
                {
                    try
                    {
                        HPCdeviceInstance.Close();
                    }
                    catch { }
                }
                this.RaiseCloseRequest(false);
            }
        }

        /// <summary>
        /// Asks for confirmation, then deletes all instruments on the device. The local lists are
        /// emptied only when deletion reports success and a device is selected.
        /// </summary>
        private void ClearTasks()
        {
            string message = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            string info = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETOCLEARTASK");
            string successInfo = LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_CLEARSUCCESS");
            bool isClear = ACalMessageBox.ShowQuestion(message, info) == MessageBoxResult.Yes;
            if (!isClear) return;
            if (HPCdeviceInstance != null)
            {
                // The device is closed whether or not deletion succeeded. No message appears when
                // it fails.
                bool result = DeleteAllInstruments(HPCdeviceInstance);
                if (result)
                {
                    if (IsSelectedDevice)
                    {
                        IsNotSelectedDevice = true;
                        // A new empty collection drops all types at once, and import is disabled
                        // because nothing is left to select.
                        UUTTypeList = new ObservableCollection<ScanedTaskType>();
                        IsEnableImportTask = false;
                    }
                    ACalMessageBox.ShowInfo(message, successInfo);
                }
                HPCdeviceInstance.Close();
            }
        }

        /// <summary>
        /// Appends one empty type entry, with zero tasks, for each true IsSelected key in the
        /// Config section of the import assistant INI file, in the order dial, digital,
        /// transmitter, switch. Entries are added to the existing UUTTypeList rather than replacing
        /// it.
        /// </summary>
        private void refreshClear()
        {
            bool isSelectedDial = false; bool isSelectedDigital = false; bool isSelectedTransmitter = false; bool isSelectedSwitch = false;
            // A missing file leaves all four flags false. A parse error stops reading and keeps
            // the flags read before it; for example, if IsSelectedDigital fails, only the dial
            // flag can be true.
            try
            {
                if (File.Exists(Cal2FileSystem.Instance.ImportHPCTaskAssistFile))
                {
                    isSelectedDial = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDial"));
                    isSelectedDigital = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDigital"));
                    isSelectedTransmitter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedTransmitter"));
                    isSelectedSwitch = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedSwitch"));
                }
            }
            catch { }

            if (isSelectedDial)
            {
                ScanedTaskType scanedTaskType = new ScanedTaskType();
                // ResxName stores the resource key, while Name is that key resolved in the current
                // language when the entry is built.
                scanedTaskType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE;
                scanedTaskType.ScanedUUTType.ResxName = "TASKIMPORTASSISTANT_DIALPRESSUREGAUGE";
                scanedTaskType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DIALPRESSUREGAUGE");
                scanedTaskType.TaskCounts = 0;
                UUTTypeList.Add(scanedTaskType);
            }
            if (isSelectedDigital)
            {
                ScanedTaskType scanedTaskType = new ScanedTaskType();
                scanedTaskType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE;
                scanedTaskType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE";
                scanedTaskType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
                scanedTaskType.TaskCounts = 0;
                UUTTypeList.Add(scanedTaskType);
            }
            if (isSelectedTransmitter)
            {
                ScanedTaskType scanedTaskType = new ScanedTaskType();
                scanedTaskType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_TRANSMITTER;
                scanedTaskType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURETRANSMITTER";
                scanedTaskType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
                scanedTaskType.TaskCounts = 0;
                UUTTypeList.Add(scanedTaskType);
            }
            if (isSelectedSwitch)
            {
                ScanedTaskType scanedTaskType = new ScanedTaskType();
                scanedTaskType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_SWITCHES;
                scanedTaskType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURESWITCHES";
                scanedTaskType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");
                scanedTaskType.TaskCounts = 0;
                UUTTypeList.Add(scanedTaskType);
            }
        }

        /// <summary>
        /// With more than one selected task, all of them are deleted on the device by instrument Id
        /// after confirmation. With one or none, the delete dialog opens for MySelectedTask
        /// instead.
        /// </summary>
        private void DeleteTask()
        {
            try
            {
                if (HPCdeviceInstance != null)
                {
                    if (mySelectedTasks.Count > 1)
                    {
                        string message = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                        string info = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETODELETETASK");
                        bool isDelete = ACalMessageBox.ShowQuestion(message, info) == MessageBoxResult.Yes;
                        // Declining returns from inside the try, before the device is closed
                        // below.
                        if (!isDelete) return;
                        List<Guid> selectIds = new List<Guid>();
                        for (int i = 0; i < this.mySelectedTasks.Count; i++)
                        {
                            selectIds.Add(mySelectedTasks[i].TaskInstrument.Id);
                        }
                        bool result = DeleteTasks(HPCdeviceInstance, selectIds);
                        if (result)
                        {
                            refreshTaskList();
                        }
                    }
                    else
                    {
                        // The dialog path requires a selected type that has tasks and a selected
                        // task. The dialog receives the type's setting mode along with the device.
                        if (SelectedTaskType != null && SelectedTaskType.ScanedTaskList.Count > 0 && MySelectedTask != null)
                        {
                            TaskDeleteViewModel vm = new TaskDeleteViewModel(MySelectedTask, HPCdeviceInstance, SelectedTaskType.SettingMode);
                            var result = Cal2.Wpf.ModuleBase.ModuleManager.Instance.ShowView(this._uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.HPCTaskImportAssistant.TaskDeleteView", vm, null);
                            // On true the lists are refreshed. Otherwise the task held by the
                            // dialog's view model becomes MySelectedTask.
                            if (result.Value)
                            {
                                refreshTaskList();
                            }
                            else
                            {
                                MySelectedTask = vm.MyDeleteTask;
                            }
                        }
                    }
                    HPCdeviceInstance.Close();
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from confirmation, deletion or the dialog goes to the shared
                // exception handler instead of propagating.
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Brings local state in line after mySelectedTasks were deleted. It lowers the selected
        /// type's count, enables Clear if any type still has tasks, removes the deleted tasks, and
        /// renumbers and reselects the rest.
        /// </summary>
        private void refreshTaskList()
        {
            if (SelectedTaskType.TaskCounts > 0)
            {
                // The count drops by the number of selected tasks; for example, 5 minus 2 deleted
                // leaves 3. A count already at 0 is left untouched.
                SelectedTaskType.TaskCounts = SelectedTaskType.TaskCounts - mySelectedTasks.Count;
            }
            IsEnableClear = false;
            // The check runs on the already-lowered count, so deleting a type's last tasks can
            // disable Clear if no other type has any.
            foreach (ScanedTaskType type in UUTTypeList)
            {
                if (type.TaskCounts > 0)
                {
                    IsEnableClear = true;
                    break;
                }
            }
            foreach (var task in mySelectedTasks)
                SelectedTaskType.ScanedTaskList.Remove(task);
            if (SelectedTaskType.ScanedTaskList.Count > 0)
            {
                // The remaining tasks get consecutive RankNumber values from 1; after the second
                // of three is removed, the old third becomes 2. The first task becomes selected.
                // An emptied list leaves MySelectedTask unchanged.
                for (int i = 0; i < SelectedTaskType.ScanedTaskList.Count; i++)
                    SelectedTaskType.ScanedTaskList[i].RankNumber = i + 1;
                MySelectedTask = SelectedTaskType.ScanedTaskList[0];
            }
        }
        #endregion
    }
}
