/*
 * Drives the HPC task-import page's commands: it toggles which task results are selected, imports
 * the checked tasks from the connected HPC device, deletes tasks on the device and rebuilds the
 * local task lists, and closes the device on exit. Import first makes sure a lab device record
 * exists for the HPC's serial number. It then counts the checked tasks to size the progress bar
 * and starts a background thread. That thread passes each task, by instrument category, to a
 * category-specific import method, and every such method appends to one shared record-number
 * string passed by ref. Bound progress text and the closing message box are set through
 * DispatcherInvoke. IsImportTask is shared between Import and Exit so the page cannot be closed
 * while an import runs, and two paging helpers read task briefs in chunks of 25 and result headers
 * in chunks of 10.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Util;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.HPCTask;
using Selbera.Comm.Devices.SME;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    /// <summary>
    /// HPC首页类。
    /// </summary>
    public partial class HPCHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// 检定任务选定时执行操作
        /// </summary>
        private void FoundResultSelect()
        {
            // Nothing happens unless both a task and one of its found results are selected.
            if (MySelectedTask != null)
            {
                if (SelectedFoundResult != null)
                {
                    // The clicked result is toggled, so clicking the same entry twice deselects
                    // it; every other entry in FoundResultList is then cleared, leaving at most
                    // that one entry selected in the list.
                    SelectedFoundResult.IsSelected = !SelectedFoundResult.IsSelected;
                    foreach (TaskResultInfo resultInfo in MySelectedTask.FoundResultList)
                    {
                        if (resultInfo != SelectedFoundResult)
                        {
                            resultInfo.IsSelected = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 检定后任务选定时执行
        /// </summary>
        private void LeftResultSelect()
        {
            // Same single-selection toggle as FoundResultSelect, applied to SelectedLeftResult and
            // LeftResultList.
            if (MySelectedTask != null)
            {
                if (SelectedLeftResult != null)
                {
                    SelectedLeftResult.IsSelected = !SelectedLeftResult.IsSelected;
                    foreach (TaskResultInfo resultInfo in MySelectedTask.LeftResultList)
                    {
                        if (resultInfo != SelectedLeftResult)
                        {
                            resultInfo.IsSelected = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 检定任务被选定时执行
        /// </summary>
        private void ResultSelect()
        {
            // Unlike the two methods above, no other entries are cleared here, so several results
            // can be selected at the same time.
            if (MySelectedTask != null)
            {
                if (SelectedResult != null)
                {
                    SelectedResult.IsSelected = !SelectedResult.IsSelected;
                }
            }
        }

        /// <summary>
        /// 导入
        /// </summary>
        private void Import()
        {
            // Without a connected HPC device instance the import command does nothing at all.
            if (HPCdeviceInstance != null)
            {
                Boolean deleteFlag = false;
                //控制 导入按钮 以及 清空按钮 是否被点击
                IsEnableImport = false;
                // Import and Clear stay disabled until the background thread re-enables them after
                // its completion message has been dispatched.
                IsEnableClear = false;

                // While IsImportTask is true, Exit cancels the close request; the thread sets it
                // back to false on the UI thread when the loop ends.
                IsImportTask = true;

                // The delete button is hidden for the duration of the import, and deleteFlag
                // records whether it was visible so the thread can show it again afterwards.
                if (this.IsShowDelete)
                {
                    deleteFlag = true;
                    this.IsShowDelete = false;
                }

                //查找是否已存在HPC设备
                LabDevice labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(this.SN);
                // An exception thrown while building or saving the new device is caught and
                // ignored, and the import then goes on with whatever labDevice holds at that
                // point.
                try
                {
                    if (labDevice == null)
                    {
                        //不存在则添加，默认实验室为新实验室。
                        string manuName = "";
                        // The model defaults to the page's Name and the manufacturer to an empty
                        // string; the configured device's values replace these only when they are
                        // non-empty.
                        string modelName = this.Name;

                        //查询该设备的名称、型号和厂家。
                        var configureDevice = DeviceDAO.GetSpecifyDevice("35E491CA45774FF0BB4B4D7CA251720E");
                        if (configureDevice != null)
                        {
                            if (!string.IsNullOrEmpty(configureDevice.DeviceName))
                            {
                                // This assigns the page's own Name property, not a local copy, so
                                // the new name also becomes the model default for any later
                                // import.
                                this.Name = configureDevice.DeviceName;
                            }
                            if (!string.IsNullOrEmpty(configureDevice.DeviceModel))
                            {
                                modelName = configureDevice.DeviceModel;
                            }
                            if (!string.IsNullOrEmpty(configureDevice.Manufacturer))
                            {
                                manuName = configureDevice.Manufacturer;
                            }
                        }

                        IApp app = Application.Current as IApp;
                        // The new record uses a 12-month calibration interval with cyclic
                        // calibration switched on, and it stores SN as DeviceNo so the lookup by
                        // serial number finds it on the next import.
                        labDevice = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "35E491CA45774FF0BB4B4D7CA251720E",
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = manuName,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = this.Name,
                            IsCycleCal = true,
                            DeviceNo = this.SN,
                            Model = modelName,
                            TechnicalSpecification = "",
                            NewCategoryID = "1", //这个地方是实验室温度、压力、相对湿度
                            Remark = "",
                            Operator = app.LoginUser
                        };
                        LabDeviceDAO.Save(labDevice);
                    }
                }
                catch { }

                //创建默认实验室
                CalibrationLabInfo  labInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                // importRecordNos is passed by ref to every category import; whether it is still
                // empty after the loop decides between the finished and the failed message.
                string importRecordNos = string.Empty;

                // BarMaxValue is increased rather than assigned, so it relies on the thread
                // resetting it to 0 at the end. For example, two types with 3 and 2 checked tasks
                // give BarMaxValue 5 when it starts from 0.
                foreach (ScanedTaskType type in UUTTypeList)
                {
                   
                    foreach (ScanedTask task in type.ScanedTaskList)
                    {
                        //计算任务的个数
                        if (task.IsSelected)
                        {
                            this.BarMaxValue = this.BarMaxValue + 1;
                        }
                    }
                }
                IsBarVisibleFlag = true;
                string importingInfo = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA");
                // The first progress text is shown before the thread starts, for example "(0/5)"
                // when five tasks are checked.
                this.ImportShowInfo = string.Format("{0}({1}/{2})\r\n", importingInfo, this.BarCurrentValue.ToString(), this.BarMaxValue.ToString());
                // Device reads and database writes run on this thread so the UI stays responsive;
                // it walks UUTTypeList in the same order as the counting loop above.
                Thread thread = new Thread(() =>
                {
                    foreach (ScanedTaskType type in UUTTypeList)
                    {
                        // The flag is read once per type and handed to that type's category
                        // imports as their isSettingmode argument.
                        bool isSettingmode = false;

                        //判断是否导入设定值：false 说明勾选导入机构 则表示用设定值导入
                        if (type.SettingMode)
                        {
                            isSettingmode = true;
                        }

                        // SelectedTaskType follows the type currently being imported and is set
                        // back to the first type once the loop ends.
                        SelectedTaskType = type;
                        foreach (ScanedTask s in type.ScanedTaskList)
                        {
                            if (s.IsSelected)
                            {
                                // The counter is advanced before the text is built, so the third
                                // checked task out of five shows "(3/5)".
                                this.BarCurrentValue = this.BarCurrentValue + 1;
                                string importingData = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA");
                                string barText = string.Format("{0}({1}/{2})", importingData, this.BarCurrentValue.ToString(), this.BarMaxValue.ToString());
                                string uutType = LanguageHelper.Instance.GetString("LANG_UUT_UUTTYPE");
                                string taskName = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME");
                                string detailInfo = string.Format("({0}: {1}. {2}: {3} )\r\n", uutType, type.ScanedUUTType.Name, taskName, s.TaskInstrument.Name);
                                // The strings are prepared on the worker thread and only assigned
                                // to the bound properties on the UI thread through
                                // DispatcherInvoke.
                                System.Action del = () =>
                                {
                                    this.ImportShowInfo = barText;
                                    this.ImportShowDetail = detailInfo;
                                };
                                DispatcherInvoke(del);
                                // Categories that are not listed here are skipped without being
                                // imported, but they have already been counted in the progress
                                // values.
                                switch (s.TaskInstrument.Category)
                                {
                                    case Selbera.Comm.Devices.HPCTask.InstrumentCategory.PressureGauge:
                                        ImportDialData(s, labDevice, isSettingmode, ref importRecordNos);
                                        break;
                                    case Selbera.Comm.Devices.HPCTask.InstrumentCategory.DigitalGauge:
                                        ImportDigitalData(s, labDevice, isSettingmode, ref importRecordNos);
                                        break;
                                    case Selbera.Comm.Devices.HPCTask.InstrumentCategory.PressureTransmitters:
                                        ImportTransmitterData(s, labDevice, isSettingmode, ref importRecordNos);
                                        break;
                                    case Selbera.Comm.Devices.HPCTask.InstrumentCategory.PressureSwitches:
                                        ImportSwitchData(s, labDevice, isSettingmode, ref importRecordNos);
                                        break;
                                    case Selbera.Comm.Devices.HPCTask.InstrumentCategory.IPConverter:
                                        ImportIPConverterData(s, labDevice, isSettingmode, ref importRecordNos);
                                        break;
                                }
                            }
                        }
                    }
                    // This UI reset is dispatched before the completion message so the progress
                    // bar is hidden first.
                    System.Action dtt = () =>
                    {
                        this.IsImportTask = false;
                        this.IsBarVisibleFlag = false;
                        // The first type is selected again when the import finishes, if the list
                        // holds any type.
                        if (this.UUTTypeList.Count > 0)
                        {
                            this.SelectedTaskType = this.UUTTypeList[0];
                        }
                    };
                    DispatcherInvoke(dtt);

                    #region 导入完成提示
                    // A non-empty importRecordNos means at least one import appended a record
                    // number; that case sets StatusFlag 3 and shows the task count, and any other
                    // case sets StatusFlag 4 and shows the failure text.
                    if (!string.IsNullOrEmpty(importRecordNos))
                    {
                        StatusFlag = 3;
                        string infomation = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                        string importFinished = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFINISH");
                        string taskCounts = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_TASKCOUNTS");
                        // ImportTaskCount is read into the message on the worker thread and only
                        // reset to 0 inside the dispatched action, after the box has been shown.
                        string message = string.Format("{0} {1} {2}\r\n", importFinished, this.ImportTaskCount.ToString(), taskCounts);
                        System.Action dt = () =>
                        {
                            ACalMessageBox.ShowInfo(infomation, message);
                            ImportTaskCount = 0;
                        };
                        DispatcherInvoke(dt);
                    }
                    else
                    {
                        StatusFlag = 4;
                        string infomation = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                        string message = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                        System.Action dt = () =>
                        {
                            ACalMessageBox.ShowInfo(infomation, message);
                        };
                        DispatcherInvoke(dt);
                    }
                    #endregion
                    // These resets run directly on the worker thread after the message has been
                    // dispatched, which puts the buttons back into their pre-import state.
                    BarMaxValue = 0;
                    BarCurrentValue = 0;
                    IsEnableImport = true;
                    IsEnableClear = true;
                    // The delete button comes back only if it was visible before the import
                    // started.
                    if(deleteFlag)
                    {
                        this.IsShowDelete = true;
                        deleteFlag = false;
                    }
                });
                // Because it is a background thread, it does not keep the process alive once the
                // application exits.
                thread.IsBackground = true;
                thread.Start();
            }
        }     

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="e">取消退出事件</param>
        private void Exit(CancelEventArgs e)
        {
            // During an import, the close is cancelled whenever event args are supplied; otherwise
            // the device is closed, any error from Close is ignored, and a close request is
            // raised.
            if (this.IsImportTask)
            {
                if (e != null)
                    e.Cancel = true;
            }
            else
            {
                if(HPCdeviceInstance != null)
                {
                    try
                    {
                        HPCdeviceInstance.Close();
                    }
                    catch{}
                }
                this.RaiseCloseRequest(true);
            }
            
        }

        /// <summary>
        /// 清空任务
        /// </summary>
        private void ClearTasks()
        {
            // Nothing is cleared unless the user answers Yes. After that, the local list is
            // rebuilt only if the device reports that deleting all instruments succeeded; on
            // failure the list stays unchanged.
            string infomation = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            string message = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETOCLEARTASK");
            bool flag = ACalMessageBox.ShowQuestion(infomation, message) == System.Windows.MessageBoxResult.Yes;
            if (!flag)
                return;
            if (HPCdeviceInstance != null)
            {
                bool isDeleteAll = DeleteAllInstruments(HPCdeviceInstance);
                if (isDeleteAll)
                {
                    // A new collection replaces the old one instead of clearing it, and
                    // refreshClear then fills it with empty type entries.
                    UUTTypeList = new ObservableCollection<ScanedTaskType>();
                    refreshClear();

                    IsEnableClear = false;
                }
            }

        }

        /// <summary>
        /// 刷新清空
        /// </summary>
        private void refreshClear()
        {
            // All four flags start as false. If the INI file is missing they all stay false, and
            // if a read or parse fails, the flags read before the failure keep their values while
            // the later ones stay false.
            bool IsSelectedDial = false;
            bool IsSelectedDigita = false;
            bool IsSelectedTramsmitter = false;
            bool IsSelectedSwitch = false;

            try
            {
                if (File.Exists(Cal2FileSystem.Instance.ImportHPCTaskAssistFile))
                {
                    IsSelectedDial = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDial"));
                    IsSelectedDigita = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDigital"));
                    IsSelectedTramsmitter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedTransmitter"));
                    IsSelectedSwitch = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedSwitch"));
                }
            }
            catch { }
            //刷新    
            if (IsSelectedDial)
            {
                // Each enabled type is added with a fixed UUTTypeID (100100, 100200, 100300,
                // 100400 in the order dial, digital, transmitter, switch), a resource key for its
                // localized name, and TaskCounts set to 0.
                ScanedTaskType type = new ScanedTaskType();
                type.ScanedUUTType.UUTTypeID = 100100;
                type.ScanedUUTType.ResxName = "TASKIMPORTASSISTANT_DIALPRESSUREGAUGE";
                type.ScanedUUTType.Name = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DIALPRESSUREGAUGE");
                type.TaskCounts = 0;
                UUTTypeList.Add(type);
            }
            if (IsSelectedDigita)
            {
                ScanedTaskType type = new ScanedTaskType();
                type.ScanedUUTType.UUTTypeID = 100200;
                type.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE";
                type.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
                type.TaskCounts = 0;
                UUTTypeList.Add(type);
            }
            if (IsSelectedTramsmitter)
            {
                ScanedTaskType type = new ScanedTaskType();
                type.ScanedUUTType.UUTTypeID = 100300;
                type.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURETRANSMITTER";
                type.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
                type.TaskCounts = 0;
                UUTTypeList.Add(type);
            }
            if (IsSelectedSwitch)
            {
                ScanedTaskType type = new ScanedTaskType();
                type.ScanedUUTType.UUTTypeID = 100400;
                type.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURESWITCHES";
                type.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");
                type.TaskCounts = 0;
                UUTTypeList.Add(type);
            }
        }


        /// <summary>
        /// 删除任务
        /// </summary>
        private void DeleteTask()
        {
            // With more than one task selected, the user is asked to confirm and all IDs are
            // deleted in one device call. With zero or one selected, the TaskDeleteView dialog is
            // opened for MySelectedTask instead. Any exception here is passed to ExceptionHelper.
            try
            {
                if (HPCdeviceInstance != null)
                {
                    if (mySelectedTasks.Count > 1)
                    {
                        string infomation = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                        string message = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETODELETETASK");
                        bool flag = ACalMessageBox.ShowQuestion(infomation, message) == System.Windows.MessageBoxResult.Yes;
                        if (!flag)
                            return;
                        else
                        {
                            // The device identifies tasks by TaskInstrument.InstrumentID, so only
                            // those GUIDs are collected for the call.
                            List<Guid> guidList = new List<Guid>();
                            for (int i = 0; i < mySelectedTasks.Count; i++)
                            {
                                guidList.Add(mySelectedTasks[i].TaskInstrument.InstrumentID);
                            }
                            bool isDelete = this.DeleteTasks(HPCdeviceInstance, guidList);
                            if (isDelete)
                            {
                                this.refreshTaskList();
                            }
                        }
                    }
                    else
                    {
                        // The dialog path needs a selected type that still holds tasks and a
                        // current task.
                        if (SelectedTaskType != null && SelectedTaskType.ScanedTaskList.Count > 0)
                        {
                            if (MySelectedTask != null)
                            {
                                TaskDeleteViewModel taskDelete = new TaskDeleteViewModel(MySelectedTask, HPCdeviceInstance, SelectedTaskType.SettingMode);
                                // A true dialog result means the dialog deleted the task, so the
                                // list is refreshed; any other result restores MySelectedTask from
                                // the dialog's MyDeleteTask.
                                if (ModuleManager.Instance.ShowView(this._uiVisualizer, "Cal2.Wpf.Modules.DataProgramBase.Views.HPCTaskImportAssistant.TaskDeleteView", taskDelete).Value)
                                {
                                    this.refreshTaskList();
                                }
                                else
                                {
                                    MySelectedTask = taskDelete.MyDeleteTask;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 刷新任务列表
        /// </summary>
        private void refreshTaskList()
        {
            // TaskCounts drops by the number of selected tasks, but only while it is positive; for
            // example, 5 with 2 selected gives 3.
            if (SelectedTaskType.TaskCounts > 0)
            {
                SelectedTaskType.TaskCounts = SelectedTaskType.TaskCounts - mySelectedTasks.Count;
            }

            // Clear stays enabled only while some type still has a positive TaskCounts; this check
            // looks at the counts, not at the task lists.
            IsEnableClear = false;
            foreach (ScanedTaskType item in this.UUTTypeList)
            {
                if (item.TaskCounts > 0)
                {
                    this.IsEnableClear = true;
                    break;
                }
            }
            // The selected tasks are removed from the current type's list after the counts have
            // been adjusted.
            foreach (ScanedTask t in mySelectedTasks)
            {
                SelectedTaskType.ScanedTaskList.Remove(t);
            }

            if (SelectedTaskType.ScanedTaskList.Count > 0)
            {
                // The remaining tasks are renumbered from 1, so three survivors get RankNumber 1,
                // 2 and 3, and the first of them becomes the current task. If the list is now
                // empty, MySelectedTask is left unchanged.
                for (int index = 0; index < SelectedTaskType.ScanedTaskList.Count; index++)
                {
                    SelectedTaskType.ScanedTaskList[index].RankNumber = index + 1;
                }

                MySelectedTask = SelectedTaskType.ScanedTaskList[0];
            }
        }

        //HPC相关函数
        //列出所有工作
        /// <summary>
        /// 得到所有任务简要信息
        /// </summary>
        /// <param name="USBDeviceInstance">HPC系统</param>
        /// <param name="conditions">查询HPC系统任务条件</param>
        /// <returns>HPC系统任务列表</returns>
        public List<DIInstrumentBriefInfo> GetAllTasksBriefInfo(Selbera.Comm.Devices.HPC USBDeviceInstance, DIQueryInstumentConditions conditions)
        {
            // The count and every page request block on .Result. A count of 25 or less is fetched
            // in one request of that size; a larger count is fetched as full pages of 25 plus one
            // request for the remainder.
            int t = USBDeviceInstance.GetQueryTaskCount(conditions).Result;
            if (conditions.LatestCount > 0)
            {
                // A positive LatestCount caps the total; for example, with 100 tasks on the device
                // and LatestCount 30, only 30 are fetched.
                t = t > conditions.LatestCount ? conditions.LatestCount : t;
            }
            int pages = 0;
            int remainder = t;

            // Example: t = 60 gives pages 2 at offsets 0 and 25 plus a remainder of 10 at offset
            // 50; t = 50 gives exactly two pages and no extra request; t = 0 requests nothing and
            // returns an empty list.
            if (t > 25)
            {
                //整数倍
                pages = t / 25;
                //余数
                remainder = t - pages * 25;
            }

            List<DIInstrumentBriefInfo> briefInfoList = new List<DIInstrumentBriefInfo>();
            for (int i = 0; i < pages; i++)
            {
                briefInfoList.AddRange(USBDeviceInstance.GetQueryTaskBriefInfo(conditions, i * 25, 25).Result);
            }
            if (remainder > 0)
            {
                briefInfoList.AddRange(USBDeviceInstance.GetQueryTaskBriefInfo(conditions, pages * 25, remainder).Result);
            }
            return briefInfoList;
        }

        /// <summary>
        /// 得到任务检定数据头
        /// </summary>
        /// <param name="USBDeviceInstance">HPC系统</param>
        /// <param name="instrumentId">检测任务数据GUID</param>
        /// <returns>检测任务数据头</returns>
        public List<DITestResultInfoHeader> GetInstrumentResultHeader(Selbera.Comm.Devices.HPC USBDeviceInstance, Guid instrumentId)
        {
            List<DITestResultInfoHeader> header = new List<DITestResultInfoHeader>();
            // Headers are paged like the task briefs but with a page size of 10, with the offset
            // cast to uint and the last count to ushort.
            int instrumentCount = USBDeviceInstance.GetTaskInstrumentResultCount(instrumentId).Result;
            //分页
            int pages = 0;
            int remainder = instrumentCount;

            // Example: 23 results are read as 10 at offset 0, 10 at offset 10, and then 3 at
            // offset 20.
            if (instrumentCount > 10)
            {
                //整数倍
                pages = instrumentCount / 10;
                //余数
                remainder = instrumentCount - pages * 10;
            }

            for (int i = 0; i < pages; i++)
            {
                header.AddRange(USBDeviceInstance.GetTaskInstrumentResultHeader(instrumentId, (uint)(i * 10), 10).Result);
            }
            if (remainder > 0)
            {
                header.AddRange(USBDeviceInstance.GetTaskInstrumentResultHeader(instrumentId, (uint)(pages * 10), (ushort)remainder).Result);
            }
            return header;
        }

        /// <summary>
        /// 删除所有任务
        /// </summary>
        /// <param name="USBDeviceInstance">HPC系统</param>
        /// <returns>返回成功标志</returns>
        public bool DeleteAllInstruments(Selbera.Comm.Devices.HPC USBDeviceInstance)
        {
            // The device response's IsCorrect flag is returned as the success result.
            if (USBDeviceInstance.DeleteAllInstruments().IsCorrect)
                return true;
            else
                return false;           
        }

        /// <summary>
        /// 删除任务
        /// </summary>
        /// <param name="USBDeviceInstance">HPC系统</param>
        /// <param name="instrumentIds">检测任务数据GUID序列</param>
        /// <returns>返回成功标志</returns>
        public bool DeleteTasks(Selbera.Comm.Devices.HPC USBDeviceInstance, List<Guid> instrumentIds)
        {
            // All IDs are sent in a single device call, so the caller gets one success flag for
            // the whole batch.
            var response = USBDeviceInstance.DeleteTaskInstruments(instrumentIds);
            //返回成功标志
            if (response.IsCorrect)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 为记录创建公共信息
        /// </summary>
        /// <param name="labDevice">设备</param>
        /// <returns>返回公共记录信息</returns>
        private CalibrationRecord InliCommonRecord(LabDevice labDevice)
        {
            // The record is marked as coming from the HPC and carries the current atmosphere value
            // and unit, the logged-in user as verifier, and that user's default laboratory.
            CalibrationLabInfo labInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            CalibrationRecord record = new CalibrationRecord()
            {
                DataSource = CalRecordDataSource.HPC,
                CalibrationInfo = new CalibrationInfo
                {
                    Atmosphere = GlobalDAO.GetAtmosphereValue(), //获取大气压，
                    AtmosphereUnit = GlobalDAO.GetAtmosphereUnit(), //大气压单位
                    Verifier = GlobalParam.Instance.LoginUser.UserName,
                    LabInfo = labInfo
                }
            };


            //添加公共设备
            if (labDevice != null)
            {
                record.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                record.CalibrationInfo.CalibrationDeviceList.Add(labDevice);
            }

            return record;
        }

        /// <summary>
        /// float类型转为double
        /// </summary>
        /// <param name="f">float</param>
        /// <returns>double</returns>
        private double floatToDouble(float f)
        {
            // The value goes through its string form instead of a widening cast, so 0.1f becomes
            // 0.1 rather than 0.100000001490116. Both ToString and TryParse use the current
            // culture, and a failed parse returns NaN.
            double result = Double.NaN;
            double doubleValue = Double.NaN;
            if (Double.TryParse(f.ToString(), out result))
            {
                doubleValue = result;
            }
            return doubleValue;
        }
    }

}
