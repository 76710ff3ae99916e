/*
 * Command handlers for the import assistant's view model, which moves calibration tasks and
 * results from an HPC device into the local database. Import counts the selected tasks and makes
 * sure a LabDevice record exists for the device serial number. It then hands each selected task,
 * on a background thread, to the import method for its instrument category, and reports progress
 * through the dispatcher. Delete and Clear remove tasks on the device and then bring the local
 * lists back in line through refreshTaskList. Paging helpers read task summaries and result
 * headers in fixed-size batches. InliCommonRecord and GetUUTDetailInfo build the shared parts of
 * each imported record, and the latter reads the TaskNameChoose value that Import sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;
using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Behaviors;
using System.Collections.ObjectModel;
using Selbera.Comm.Devices;
using System.Text;
using Microsoft.Win32;
using System.IO;
using System.Data;
using System.Threading;
using System.Windows;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using System.Data.Entity;
using Cal2.DomainModel;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Common;
using Selbera.Comm.Devices.HPCTask;
using Cal2.MetrologyBase;
using DDD = DynamicDataDisplay;
using System.ComponentModel;
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 数据库导入任务助手ViewModel类
    /// </summary>
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 界面操作命令方法
        /// <summary>
        /// 已经导入的校准结果选中事件
        /// </summary>
        private void FoundResultSelect()
        {
            if (MySelectedTask != null)
            {
                if (SelectedFoundResult != null)
                {
                    // Flips the clicked found result, then clears every other entry in the task's
                    // FoundResultList, so at most one found result stays selected; clicking the
                    // same entry twice deselects it.
                    SelectedFoundResult.IsSelected = !SelectedFoundResult.IsSelected;
                    // The reference comparison skips the clicked entry, so only its newly toggled
                    // state survives the loop.
                    foreach (TaskResultInfo info in MySelectedTask.FoundResultList)
                    {
                        if (info != SelectedFoundResult)
                        {
                            info.IsSelected = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 还剩下的校准结果选中事件
        /// </summary>
        private void LeftResultSelect()
        {
            if (MySelectedTask != null)
            {
                if (SelectedLeftResult != null)
                {
                    // Applies the same one-selection-at-a-time rule as the found results, but to
                    // LeftResultList.
                    SelectedLeftResult.IsSelected = !SelectedLeftResult.IsSelected;
                    foreach (TaskResultInfo info in MySelectedTask.LeftResultList)
                    {
                        if (info != SelectedLeftResult)
                        {
                            info.IsSelected = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 选中计量点事件
        /// </summary>
        private void ResultSelect()
        {
            if (MySelectedTask != null)
            {
                if (SelectedResult != null)
                {
                    // Unlike the two handlers above, this toggles only the clicked point and
                    // leaves the others alone, so several measuring points can be selected at
                    // once.
                    SelectedResult.IsSelected = !SelectedResult.IsSelected;
                }
            }
        }

        /// <summary>
        /// 导入事件
        /// </summary>
        private void Import()
        {
            // With no open HPC device there is nothing to read, so the whole import is skipped.
            if (HPCdeviceInstance != null)
            {
                bool deleteFlag = false;
                // Import and Clear stay disabled until the worker thread finishes. IsImportTask is
                // the flag Exit checks to refuse closing the window mid-import.
                IsEnableImport = false;
                IsEnableClear = false;
                IsImportTask = true;
                // deleteFlag records whether the delete option was visible, so the worker restores
                // it only in that case and leaves it hidden otherwise.
                if (IsShowDelete)
                {
                    deleteFlag = true;
                    IsShowDelete = false;
                }                
                // Looks up the calibrator record by the device serial number SN. A new one is
                // created only when none exists yet.
                LabDevice labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(SN);
                try
                {
                    if (labDevice == null)
                    {
                        string manufacturer = string.Empty;
                        string model = Name;
                        // A template device is fetched by a fixed system ID. Each of its name,
                        // model and manufacturer replaces the default only when non-empty;
                        // otherwise the model falls back to Name and the manufacturer stays empty.
                        ConfigurableDevice device = DeviceDAO.GetSpecifyDevice("35E491CA45774FF0BB4B4D7CA251720E");
                        if (device != null)
                        {
                            if (!string.IsNullOrEmpty(device.DeviceName))
                                Name = device.DeviceName;
                            if (!string.IsNullOrEmpty(device.DeviceModel))
                                model = device.DeviceModel;
                            if (!string.IsNullOrEmpty(device.Manufacturer))
                                manufacturer = device.Manufacturer;
                        }
                        IApp app = Application.Current as IApp;
                        // The new calibrator gets a 12-month periodic calibration interval and is
                        // stamped with the current time and the logged-in user.
                        labDevice = new LabDevice
                        {
                            IsDelete = false,
                            SystemDeviceID = "35E491CA45774FF0BB4B4D7CA251720E",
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

                        // labDevice is assigned before Save, so if Save throws, the swallowed
                        // exception still leaves the unsaved object to be passed to the importers.
                        LabDeviceDAO.Save(labDevice);
                    }
                }
                catch (Exception)
                {
                }
                CalibrationLabInfo info = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                // TaskNameChoose is captured here because GetUUTDetailInfo reads it to decide
                // which number field of each record receives the task serial.
                TaskNameChoose = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
                IsNotSearchUUT = GlobalParam.Instance.IsUpdateTaskNotMap;                
                string importRecordNos = string.Empty;
                // BarMaxValue grows by the number of selected tasks across all types. The worker
                // resets it to 0 afterwards; for example, 3 selected tasks give a maximum of 3.
                foreach (var uututType in UUTTypeList)
                {                    
                    foreach (ScanedTask task in uututType.ScanedTaskList)
                    {
                        if (task.IsSelected)
                        {
                            BarMaxValue = BarMaxValue + 1;
                        }
                    }
                }
                IsBarVisibleFlag = true;
                // The initial progress text shows the current and maximum counts, e.g. (0/3)
                // before the first task starts.
                ImportShowInfo = string.Format("{0}({1}/{2})\r\n", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"), BarCurrentValue.ToString(), BarMaxValue.ToString());
                // The import loop runs off the UI thread, and every UI text change inside it goes
                // through DispatcherInvoke. importRecordNos is captured by the lambda and filled
                // by the importers through ref.
                Thread t = new Thread(() =>
                {
                    foreach (var uututType in UUTTypeList)
                    {
                        bool flag = false;
                        // The type's SettingMode becomes the flag passed to every importer for
                        // that type's tasks.
                        if (uututType.SettingMode)
                        {
                            flag = true;
                        }                        
                        // Points the selection at the type currently being imported while its
                        // tasks are processed.
                        SelectedTaskType = uututType;
                        foreach (ScanedTask task in uututType.ScanedTaskList)
                        {
                            if (task.IsSelected)
                            {
                                // The counter moves before the task is imported, so the text reads
                                // (1/3) while the first of three tasks is still in progress.
                                BarCurrentValue = BarCurrentValue + 1;
                                string barText = string.Format("{0}({1}/{2})", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"), BarCurrentValue.ToString(), BarMaxValue.ToString());
                                string detailInfo = string.Format("({0}: {1}. {2}: {3} )\r\n", LanguageHelper.Instance.GetString("LANG_UUT_UUTTYPE"), uututType.ScanedUUTType.Name, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME"), task.TaskInstrument.Name);
                                DispatcherInvoke(new Action(() =>
                                {
                                    ImportShowInfo = barText;
                                    ImportShowDetail = detailInfo;
                                }));
                                // Chooses the importer by instrument category. A category not
                                // listed here is skipped, yet it has already been counted in the
                                // progress.
                                switch (task.TaskInstrument.Category)
                                {
                                    case InstrumentCategory.DIDialInstrument:
                                        ImportDialData(task, labDevice, flag, ref importRecordNos);
                                        break;
                                    case InstrumentCategory.DIDigitalDisplayInstrument:
                                        ImportDigitalData(task, labDevice, flag, ref importRecordNos);
                                        break;
                                    case InstrumentCategory.DITransmitterInstrument:
                                        ImportTransmitterData(task, labDevice, flag, ref importRecordNos);
                                        break;
                                    case InstrumentCategory.DISwitchInstrument:
                                        ImportSwitchData(task, labDevice, flag, ref importRecordNos);
                                        break;
                                    case InstrumentCategory.DIConverterInstrument:
                                        ImportIPConverterData(task, labDevice, flag, ref importRecordNos);
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    // Once all types are processed, the progress bar is hidden and the selection
                    // returns to the first type in UUTTypeList.
                    DispatcherInvoke(new Action(() =>
                        {
                            IsImportTask = false;
                            IsBarVisibleFlag = false;
                            SelectedTaskType = UUTTypeList[0];
                        }
                    ));
                    // Success is judged only by whether any importer appended to importRecordNos.
                    // StatusFlag becomes 3 and ImportTaskCount is shown and then reset; otherwise
                    // StatusFlag becomes 4 and a failure message is shown.
                    if (!string.IsNullOrEmpty(importRecordNos))
                    {
                        StatusFlag = 3;
                        string tipTitle = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                        string tipInfor = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFINISH");
                        string taskCounts = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_TASKCOUNTS");
                        string msg = string.Format("{0} {1} {2}\r\n", tipInfor, ImportTaskCount.ToString(), taskCounts);
                        DispatcherInvoke(new Action(() =>
                        {
                            ACalMessageBox.ShowInfo(tipTitle, msg);
                            ImportTaskCount = 0;
                        }));
                    }
                    else
                    {
                        StatusFlag = 4;
                        string tipTitle = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");                        
                        string msg = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                        DispatcherInvoke(new Action(() =>
                        {
                            ACalMessageBox.ShowInfo(tipTitle, msg);
                        }));
                    }
                    // Resetting both counters makes the next Import start again from (0/0).
                    BarMaxValue = 0;
                    BarCurrentValue = 0;
                    IsEnableImport = true;
                    IsEnableClear = true;
                    if (deleteFlag)
                    {
                        IsShowDelete = true;
                        deleteFlag = false;
                    }
                    // The device is closed once the import finishes, whatever the outcome.
                    HPCdeviceInstance.Close();
                });
                // As a background thread it does not keep the process alive if the application
                // shuts down during an import.
                t.IsBackground = true;
                t.Start();
            }
        }

        /// <summary>
        /// 退出事件
        /// </summary>
        private void Exit(CancelEventArgs e)
        {
            // While an import runs, the close is cancelled, so the window stays open.
            if (IsImportTask)
            {
                if (e != null)
                    e.Cancel = true;
            }
            else
            {//否则直接退出
                // When no import is running, the device is closed with any error ignored, and then
                // the view is asked to close.
                if (HPCdeviceInstance != null)
                {
                    try
                    {
                        HPCdeviceInstance.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
                this.RaiseCloseRequest(false);
            }
        }

        /// <summary>
        /// 清空
        /// </summary>
        private void ClearTasks()
        {
            string tipTitle = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            string question = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETOCLEARTASK");
            string msg = LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_CLEARSUCCESS");
            // Nothing is deleted unless the user answers Yes to the confirmation.
            bool flag = (ACalMessageBox.ShowQuestion(tipTitle,question) == System.Windows.MessageBoxResult.Yes);
            if (!flag)
                return;
            if (HPCdeviceInstance != null)
            {                
                // Deletes every task on the device. The local list is emptied and Import disabled
                // only when the device call reports success and a device is selected.
                bool successFlag = DeleteAllInstruments(HPCdeviceInstance);
                if (successFlag)
                {
                    if (IsSelectedDevice)
                    {
                        IsNotSelectedDevice = true;
                        UUTTypeList = new ObservableCollection<ScanedTaskType>();
                        IsEnableImport = false;
                    }
                    ACalMessageBox.ShowInfo(tipTitle, msg);
                }
                // The device is closed whether or not the delete succeeded.
                HPCdeviceInstance.Close();
            }            
        }

        /// <summary>
        /// 刷新Clear
        /// </summary>
        void refreshClear()
        {
            // Rebuilds the type entries from four booleans in the assistant's INI file. A missing
            // file leaves all four false, so nothing is added.
            bool dialFlag = false;
            bool digitalFlag = false;
            bool transmitterFlag = false;
            bool switchFlag = false;
            try
            {
                if (File.Exists(Cal2FileSystem.Instance.ImportHPCTaskAssistFile))
                {
                    // A value that fails to parse throws and skips the rest. For example, if
                    // IsSelectedDigital is unreadable, dialFlag keeps its parsed value while the
                    // other three stay false.
                    dialFlag = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDial"));
                    digitalFlag = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDigital"));
                    transmitterFlag = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedTransmitter"));
                    switchFlag = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedSwitch"));
                }
            }
            catch (Exception)
            {
            }
            // Each enabled flag appends an entry with its fixed type ID and zero tasks, in the
            // order dial, digital, transmitter, switch. Existing entries in UUTTypeList are kept.
            if (dialFlag)
            {
                ScanedTaskType scanedTask = new ScanedTaskType();
                scanedTask.ScanedUUTType.UUTTypeID = 100100;
                scanedTask.ScanedUUTType.ResxName = "TASKIMPORTASSISTANT_DIALPRESSUREGAUGE";
                scanedTask.ScanedUUTType.Name = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DIALPRESSUREGAUGE");
                scanedTask.TaskCounts = 0;
                UUTTypeList.Add(scanedTask);
            }
            if (digitalFlag)
            {
                ScanedTaskType scanedTask = new ScanedTaskType();
                scanedTask.ScanedUUTType.UUTTypeID = 100200;
                scanedTask.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE";
                scanedTask.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
                scanedTask.TaskCounts = 0;
                UUTTypeList.Add(scanedTask);
            }
            if (transmitterFlag)
            {
                ScanedTaskType scanedTask = new ScanedTaskType();
                scanedTask.ScanedUUTType.UUTTypeID = 100300;
                scanedTask.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURETRANSMITTER";
                scanedTask.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
                scanedTask.TaskCounts = 0;
                UUTTypeList.Add(scanedTask);
            }
            if (switchFlag)
            {
                ScanedTaskType scanedTask = new ScanedTaskType();
                scanedTask.ScanedUUTType.UUTTypeID = 100400;
                scanedTask.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURESWITCHES";
                scanedTask.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");
                scanedTask.TaskCounts = 0;
                UUTTypeList.Add(scanedTask);
            }            
        }

        /// <summary>
        /// 删除
        /// </summary>
        private void DeleteTask()
        {
            try
            {
                if (HPCdeviceInstance != null)
                {
                    // More than one selected task uses a confirmed batch delete on the device;
                    // otherwise the single-task path opens the delete dialog.
                    if(mySelectedTasks.Count>1)
                    {
                        string tipTitle = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                        string question = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETODELETETASK");
                        bool flag = (ACalMessageBox.ShowQuestion(tipTitle, question) == System.Windows.MessageBoxResult.Yes);
                        if (!flag)
                            return;
                        List<Guid> instrumentIdList = new List<Guid>();
                        for (int i = 0; i < mySelectedTasks.Count; i++)
                        {
                            // Collects the device-side instrument IDs of the selected tasks, which
                            // is what DeleteTasks sends in one call.
                            instrumentIdList.Add(mySelectedTasks[i].TaskInstrument.InstrumentID);
                        } 
                        bool result = DeleteTasks(HPCdeviceInstance, instrumentIdList);
                        if (result)
                        {
                            refreshTaskList();
                        }
                    }
                    else
                    {
                        // The single-task path needs a selected type that has tasks and a current
                        // task; otherwise nothing is deleted.
                        if (SelectedTaskType != null && SelectedTaskType.ScanedTaskList.Count > 0 && MySelectedTask != null)
                        {
                            TaskDeleteViewModel viewDelModel = new TaskDeleteViewModel(MySelectedTask, HPCdeviceInstance, SelectedTaskType.SettingMode);
                            bool? dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer,
                                "Cal2.Wpf.Modules.DataProgramBase.Views.HPCTaskImportAssistant.TaskDeleteView", viewDelModel);
                            // Local lists are refreshed only when the dialog reports true.
                            if (dialogResult.Value)
                            {
                                refreshTaskList();
                            }
                            else
                            {
                                // On cancel, the selection is restored from the task the dialog
                                // held, since the dialog may have changed MySelectedTask.
                                MySelectedTask = viewDelModel.MyDeleteTask;
                            }
                        }
                    }
                    HPCdeviceInstance.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure during deletion is passed to the shared exception handler instead of
                // propagating.
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// 刷新任务列表
        /// </summary>
        void refreshTaskList()
        {
            // Subtracts the number of selected tasks from the type's count. For example, 5 tasks
            // with 2 deleted leave 3; a count already at 0 is left alone.
            if (SelectedTaskType.TaskCounts > 0)
            {
                SelectedTaskType.TaskCounts = SelectedTaskType.TaskCounts - mySelectedTasks.Count;
            }
            IsEnableClear = false;
            // Clear stays enabled only while at least one type still reports a task count above
            // zero.
            foreach (var item in UUTTypeList)
            {
                if (item.TaskCounts > 0)
                {
                    IsEnableClear = true;
                    break;
                }
            }
            // Removes the deleted tasks from the visible list after the counts have been adjusted.
            foreach (ScanedTask task in mySelectedTasks)
            {
                SelectedTaskType.ScanedTaskList.Remove(task);
            }
            if (SelectedTaskType.ScanedTaskList.Count > 0)
            {
                // Renumbers the remaining tasks from 1 with no gaps, e.g. after deleting the 2nd
                // of 4, the ranks become 1, 2, 3.
                for (int i = 0; i < SelectedTaskType.ScanedTaskList.Count; i++)
                {
                    SelectedTaskType.ScanedTaskList[i].RankNumber = i + 1;
                }
                // Selects the first remaining task; when the list is empty, the selection is left
                // as it was.
                MySelectedTask = SelectedTaskType.ScanedTaskList[0];
            }
        }
        /// <summary>
        /// 得到仪器任务
        /// </summary>
        public List<DIInstrumentBriefInfo> GetAllTasksBriefInfo(HPC USBDeviceInstance, DIQueryInstumentConditions conditions)
        {
            // Asks the device how many tasks match, blocking on .Result, and then reads their
            // summaries in pages of 25.
            int queryTaskResultCount = USBDeviceInstance.GetQueryTaskCount(conditions).Result;
            if (conditions.LatestCount > 0)
            {
                // A positive LatestCount caps the total. For example, 60 matches with LatestCount
                // 30 gives 30.
                queryTaskResultCount = queryTaskResultCount > conditions.LatestCount ? conditions.LatestCount : queryTaskResultCount;
            }
            int queryCount = 0;
            int queryNumber = queryTaskResultCount;
            // Splits the total into full pages and a remainder. For 60 this gives two pages of 25
            // at offsets 0 and 25, plus 10 at offset 50; exactly 25 is read as one request of 25
            // at offset 0.
            if (queryTaskResultCount > 25)
            {
                queryCount = queryTaskResultCount / 25;
                queryNumber = queryTaskResultCount - (queryCount * 25);
            }
            List<DIInstrumentBriefInfo> instrumentAllInfoList = new List<DIInstrumentBriefInfo>();
            for (int i = 0; i < queryCount; i++)
            {
                instrumentAllInfoList.AddRange(USBDeviceInstance.GetQueryTaskBriefInfo(conditions, i * 25, 25).Result);
            }
            if (queryNumber > 0)
            {
                // The remainder request starts right after the last full page.
                instrumentAllInfoList.AddRange(USBDeviceInstance.GetQueryTaskBriefInfo(conditions, queryCount * 25, queryNumber).Result);
            }
            return instrumentAllInfoList;
        }
        /// <summary>
        /// 得到任务结果
        /// </summary>
        public List<DITestResultInfoHeader> GetInstrumentResultHeader(HPC USBDeviceInstance,Guid instrumentId)
        {
            List<DITestResultInfoHeader> queryResultList = new List<DITestResultInfoHeader>();
            // Same paging scheme as the task summaries, with a page size of 10. For example, 23
            // results are read as 10 at 0, 10 at 10 and 3 at 20.
            int queryTaskResultCount = USBDeviceInstance.GetTaskInstrumentResultCount(instrumentId).Result;
            int queryCount = 0;
            int queryNumber = queryTaskResultCount;
            if (queryTaskResultCount > 10)
            {
                queryCount = queryTaskResultCount / 10;
                queryNumber = queryTaskResultCount - (queryCount * 10);
            }
            for (int i = 0; i < queryCount; i++)
            {
                // The device API takes the offset as uint and the page size as ushort, hence the
                // conversions.
                queryResultList.AddRange(USBDeviceInstance.GetTaskInstrumentResultHeader(instrumentId, Convert.ToUInt32(i * 10), (ushort)10).Result);
            }
            if (queryNumber > 0)
            {
                queryResultList.AddRange(USBDeviceInstance.GetTaskInstrumentResultHeader(instrumentId, Convert.ToUInt32(queryCount * 10), (ushort)queryNumber).Result);
            }
            return queryResultList;
        }
        /// <summary>
        /// 全部删除
        /// </summary>
        public bool DeleteAllInstruments(HPC USBDeviceInstance)
        {
            // Reduces the device response to true only when it reports IsCorrect.
            iResponse result = USBDeviceInstance.DeleteAllInstruments();
            if (result.IsCorrect)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 删除任务
        /// </summary>
        public bool DeleteTasks(HPC USBDeviceInstance, List<Guid> instrumentIds)
        {
            // Deletes all listed instruments in one device call and reports success through the
            // response's IsCorrect flag.
            iResponse result = USBDeviceInstance.DeleteTaskInstruments(instrumentIds);
            if (result.IsCorrect)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 初始化通用的校准记录
        /// </summary>
        /// <param name="labDevice">校准器</param>
        /// <returns></returns>
        private CalibrationRecord InliCommonRecord(LabDevice labDevice)
        {
            // Builds the parts shared by every imported record: the default lab for the logged-in
            // verifier, the global atmosphere value and unit, and the verifier's name.
            CalibrationLabInfo info = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            CalibrationRecord calibrationRecord = new CalibrationRecord();
            #region HPC 软件导入的校准记录类型
            // Marks the record's data source as an HPC import.
            calibrationRecord.DataSource = CalRecordDataSource.HPCImportRecord;
            #endregion
            calibrationRecord.CalibrationInfo = new CalibrationInfo();
            calibrationRecord.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
            calibrationRecord.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
            calibrationRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
            calibrationRecord.CalibrationInfo.LabInfo = info;
            // The calibrator is attached as the only calibration device when one exists. With a
            // null labDevice, the device list is left as CalibrationInfo created it.
            if (labDevice != null)
            {
                calibrationRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                calibrationRecord.CalibrationInfo.CalibrationDeviceList.Add(labDevice);
            }
            return calibrationRecord;
        }
        /// <summary>
        /// 被校设备详情
        /// </summary>
        /// <param name="taskSN"></param>
        /// <returns></returns>
        private CalibrationRecord GetUUTDetailInfo(CalibrationRecord calibrationRecord,string taskSN)
        {
            // The task serial serves as the device name only when the record has no name yet.
            if(calibrationRecord.UUTInfo.UUTName==null)
                calibrationRecord.UUTInfo.UUTName = taskSN;
            // TaskNameChoose picks which number field receives the serial: 10 consignation, 30
            // sample, 40 ReserveNoOne, 50 ReserveNoTwo, and any other value the factory number.
            if(TaskNameChoose==10)
                calibrationRecord.UUTInfo.ConsignationNo = taskSN;
            else if(TaskNameChoose==30)
                calibrationRecord.UUTInfo.SampleNo = taskSN;
            else if(TaskNameChoose==40)
                calibrationRecord.UUTInfo.ReserveNoOne = taskSN;
            else if(TaskNameChoose==50)
                calibrationRecord.UUTInfo.ReserveNoTwo = taskSN;
            else
                calibrationRecord.UUTInfo.FactoryNo = taskSN;
            UUT uut;
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Details are copied from the database only when the record already names a UUTID.
                if (calibrationRecord.UUTInfo.UUTID != null)
                {//查找源模式
                    // Loads non-deleted devices with that ID, with their customer, newest update
                    // first, into the context's local cache; the first local entry is then used.
                    context.UUTs.Include(u => u.Customer)
                                .Where(t => t.IsDelete != true && t.UUTID == calibrationRecord.UUTInfo.UUTID)
                                .OrderByDescending(t => t.UpdateDate).Load();
                    if (context.UUTs.Local.Count > 0)
                    {
                        uut = context.UUTs.Local[0];
                        if (uut.ManufactureDate.HasValue)
                        {
                            calibrationRecord.UUTInfo.ManufactureDate = uut.ManufactureDate.Value;
                        }
                        if (uut.Customer != null)
                        {
                            calibrationRecord.UUTInfo.Customer = uut.Customer.Name;
                        }
                        calibrationRecord.UUTInfo.Manufacturer = uut.ManufacturerName;
                        calibrationRecord.UUTInfo.Model = uut.Model;
                        // Copies the other four number fields from the stored device and never
                        // overwrites the one just filled from the serial. For example, with 30 the
                        // sample number keeps the serial and the other four come from the
                        // database.
                        if(TaskNameChoose == 10)
                        {
                            calibrationRecord.UUTInfo.FactoryNo = uut.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = uut.SampleNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = uut.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = uut.ReserveNoTwo;
                        }
                        else if(TaskNameChoose == 30)
                        {
                            calibrationRecord.UUTInfo.FactoryNo = uut.FactoryNo;
                            calibrationRecord.UUTInfo.ConsignationNo = uut.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = uut.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = uut.ReserveNoTwo;
                        }
                        else if(TaskNameChoose == 40)
                        {
                            calibrationRecord.UUTInfo.FactoryNo = uut.FactoryNo;
                            calibrationRecord.UUTInfo.ConsignationNo = uut.ConsignationNo;
                            calibrationRecord.UUTInfo.SampleNo = uut.SampleNo;
                            calibrationRecord.UUTInfo.ReserveNoTwo = uut.ReserveNoTwo;
                        }
                        else if(TaskNameChoose == 50)
                        {
                            calibrationRecord.UUTInfo.FactoryNo = uut.FactoryNo;
                            calibrationRecord.UUTInfo.ConsignationNo = uut.ConsignationNo;
                            calibrationRecord.UUTInfo.SampleNo = uut.SampleNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = uut.ReserveNoOne;
                        }
                        else
                        {
                            calibrationRecord.UUTInfo.SampleNo = uut.SampleNo;
                            calibrationRecord.UUTInfo.ConsignationNo = uut.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = uut.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = uut.ReserveNoTwo;
                        }
                    }
                }
            }
            return calibrationRecord;
        }
        /// <summary>
        /// FLoat类型转Double类型
        /// </summary>
        /// <returns></returns>
        private double floatToDouble(float f)
        {
            // Converts through the float's string form, so 0.1f yields 0.1 rather than the float's
            // exact binary value. A string that fails to parse yields NaN.
            double doublevalue = double.NaN;
            double dVal = double.NaN;
            if (double.TryParse(f.ToString(), out doublevalue))
            {
                dVal = doublevalue;
            }
            return dVal;
        }
        #endregion
    }
}
