/*
 * Handles the commands of the task-import view: switching how each scanned task's results are
 * grouped, toggling which results are selected, importing the selected tasks into calibration
 * records, deleting tasks on the device, clearing everything, and exiting. All handlers work on
 * shared view-model state: UUTTypeList, SelectedTaskType, MySelectedTask, mySelectedTasks, the
 * progress-bar values and the button-enable flags. Import turns Import, Clear and Delete off, runs
 * on a background thread, and turns them back on when it ends. Exit refuses to close while that
 * import runs. The helpers page device queries in fixed-size batches and build the common part of
 * a calibration record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Cal2.Device.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using System.IO;
using Cal2.Util;
using System.Threading;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.HPCTask;
using Cal2.DataAccess;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{

    public partial class HPCHomePageViewModel : EmbedToolViewModel
    {
        #region Commands

        /// <summary>
        /// Command to set mode for calibration or manifactutring
        /// </summary>
        private void ModeSwitch()
        {
            // While SettingMode is true, a task's results sit in FoundResultList and
            // LeftResultList; while it is false, they sit in one ResultList. Only tasks with
            // IsHaveReadTask are regrouped, and the others are left as they are. The branch taken
            // depends on the mode being left, because SettingMode is flipped only after every task
            // has been moved.
            if (SelectedTaskType != null)
            {
                //we need to remember which result will be  displayed
                for (int i = 0; i < SelectedTaskType.ScanedTaskList.Count; i++)
                {
                    //设置为显示操作过存储过的task
                    if (SelectedTaskType.ScanedTaskList[i].IsHaveReadTask)
                    {
                        //提取Matufacturing模式时候的操作历史
                        if (SelectedTaskType.SettingMode)
                        {
                            //如果能找到对应的found result的话
                            if (SelectedTaskType.ScanedTaskList[i].FoundResultList.Count > 0)
                            {
                                //等待保存的值都设置为False
                                for (int j = 0; j < SelectedTaskType.ScanedTaskList[i].FoundResultList.Count; j++)
                                {
                                    // Found results are appended before left results. Indices 0 to
                                    // FoundResultList.Count-1 of ResultList therefore hold found
                                    // results, and the left results follow them.
                                    TaskResultInfo mytemp = new TaskResultInfo();
                                    mytemp = SelectedTaskType.ScanedTaskList[i].FoundResultList[j];
                                    mytemp.IsSelected = false;
                                    SelectedTaskType.ScanedTaskList[i].ResultList.Add(mytemp);
                                }
                                //显示第一个
                                SelectedTaskType.ScanedTaskList[i].ResultList[0].IsSelected = true;
                            }
                            //如果能找到对应的left result的话
                            if (SelectedTaskType.ScanedTaskList[i].LeftResultList.Count > 0)
                            {
                                //等待保存的值都设置为False
                                for (int j = 0; j < SelectedTaskType.ScanedTaskList[i].LeftResultList.Count; j++)
                                {
                                    // The fresh TaskResultInfo is replaced at once by the list
                                    // entry. The selection flag is cleared on the entry before it
                                    // is appended.
                                    TaskResultInfo mytemp = new TaskResultInfo();
                                    SelectedTaskType.ScanedTaskList[i].LeftResultList[j].IsSelected = false;
                                    mytemp = SelectedTaskType.ScanedTaskList[i].LeftResultList[j];
                                    SelectedTaskType.ScanedTaskList[i].ResultList.Add(mytemp);
                                }
                                // With no found results, ResultList[0] is the first left result,
                                // so that one is shown.
                                if (SelectedTaskType.ScanedTaskList[i].FoundResultList.Count == 0)
                                {
                                    SelectedTaskType.ScanedTaskList[i].ResultList[0].IsSelected = true;
                                }
                                else
                                {
                                     // When the first left result was executed at the same time
                                     // as, or later than, the first found result, the selection
                                     // moves to the first left entry, at index
                                     // FoundResultList.Count. Example: with 2 found and 3 left
                                     // results, ResultList holds 5 entries and index 2 is
                                     // selected.
                                     if (SelectedTaskType.ScanedTaskList[i].LeftResultList[0].TaskResultInstance.ExecuteDateTime >= SelectedTaskType.ScanedTaskList[i].FoundResultList[0].TaskResultInstance.ExecuteDateTime)
                                    {
                                        SelectedTaskType.ScanedTaskList[i].ResultList[0].IsSelected = false;
                                        SelectedTaskType.ScanedTaskList[i].ResultList[SelectedTaskType.ScanedTaskList[i].FoundResultList.Count].IsSelected = true;
                                    }
                                }
                            }
                            // Both split lists are replaced by empty collections, so that
                            // switching back rebuilds them only from ResultList.
                            SelectedTaskType.ScanedTaskList[i].FoundResultList = new ObservableCollection<TaskResultInfo>();
                            SelectedTaskType.ScanedTaskList[i].LeftResultList = new ObservableCollection<TaskResultInfo>();
                        }
                        //提取Calibration模式时候的操作历史
                        else
                        {
                            //等待读取操作存储过
                            if (SelectedTaskType.ScanedTaskList[i].ResultList.Count > 0)
                            {
                                // All selection flags are cleared first, so that only the entries
                                // selected below stay marked.
                                for (int j = 0; j < SelectedTaskType.ScanedTaskList[i].ResultList.Count; j++)
                                {
                                    SelectedTaskType.ScanedTaskList[i].ResultList[j].IsSelected = false;
                                }
                                // Each result is sorted by its ResultType. A result of any other
                                // type goes into neither list and is dropped when ResultList is
                                // replaced below.
                                for (int j = 0; j < SelectedTaskType.ScanedTaskList[i].ResultList.Count; j++)
                                {
                                    TaskResultInfo mytemp = new TaskResultInfo();
                                    mytemp = SelectedTaskType.ScanedTaskList[i].ResultList[j];
                                    if (SelectedTaskType.ScanedTaskList[i].ResultList[j].TaskResultInstance.ResultType == TaskResultTypes.FoundAsFCTestResult)
                                    {
                                        SelectedTaskType.ScanedTaskList[i].FoundResultList.Add(mytemp);
                                        // Setting index 0 on every add leaves the first entry of
                                        // each split list selected.
                                        SelectedTaskType.ScanedTaskList[i].FoundResultList[0].IsSelected = true;
                                    }
                                    if (SelectedTaskType.ScanedTaskList[i].ResultList[j].TaskResultInstance.ResultType == TaskResultTypes.LeftAsFCTestResult)
                                    {
                                        SelectedTaskType.ScanedTaskList[i].LeftResultList.Add(mytemp);
                                        SelectedTaskType.ScanedTaskList[i].LeftResultList[0].IsSelected = true;
                                    }
                                }
                                // The merged list is emptied once its entries have been
                                // distributed, so each result lives in one place for each mode.
                                SelectedTaskType.ScanedTaskList[i].ResultList = new ObservableCollection<TaskResultInfo>();
                            }
                        }
                    }
                }
                // The flip comes last, after all tasks have been regrouped for the mode being
                // entered.
                SelectedTaskType.SettingMode = !SelectedTaskType.SettingMode;
            }
        }

        /// <summary>
        /// Command to select one found result 
        /// </summary>
        private void FoundResultSelect()
        {
            // Clicking the selected found result toggles it, and every other found result of the
            // same task is cleared. So at most one found result is selected at any time.
            if (MySelectedTask != null)
            {
                //选中结果
                if (SelectedFoundResult != null)
                {
                    SelectedFoundResult.IsSelected = !SelectedFoundResult.IsSelected;
                    //只允许选中一个
                    foreach (TaskResultInfo tempData in MySelectedTask.FoundResultList)
                    {
                        if (tempData != SelectedFoundResult)
                            tempData.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Command to select one left result 
        /// </summary>
        private void LeftResultSelect()
        {
            // This follows the same rule as the found-result selection: it toggles the clicked
            // left result and clears the others, leaving at most one selected.
            if (MySelectedTask != null)
            {
                //选中结果
                if (SelectedLeftResult != null)
                {
                    SelectedLeftResult.IsSelected = !SelectedLeftResult.IsSelected;
                    //只允许选中一个
                    foreach (TaskResultInfo tempData in MySelectedTask.LeftResultList)
                    {
                        if (tempData != SelectedLeftResult)
                            tempData.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Command to select one calibration result 
        /// </summary>
        private void ResultSelect()
        {
            // Unlike the found and left lists, this toggles only the clicked result and leaves the
            // others as they are, so several results in ResultList can be selected at once.
            if (MySelectedTask != null)
            {
                //选中结果
                if (SelectedResult != null)
                {
                    SelectedResult.IsSelected = !SelectedResult.IsSelected;
                }
            }
        }
        

        /// <summary>
        /// Command to import data by task file
        /// </summary>
        private void Import()
        {
            // Without a connected device nothing happens. Otherwise the buttons are locked, a lab
            // device record is ensured, the progress total is counted, and a background thread
            // imports every selected task.
            if (HPCdeviceInstance != null)
            {
                // This records whether Delete was visible before the import, so the thread can
                // show it again at the end.
                bool deleteFlag = false;
                //按钮状态
                IsEnableImport = false;
                IsEnableClear = false;
                IsImportTask = true;
                //将删除按钮设置为false,防止导入过程中删除数据,结束后需要设置回来
                if (IsShowDelete == true)
                {
                    deleteFlag = true;
                    IsShowDelete = false;
                }
                // The lab device is looked up by the device serial SN. When no record exists, one
                // is created and saved from the configured device entry.
                LabDevice labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(SN);
                try
                {
                    if (labDevice == null)
                    {
                        // The model defaults to the current Name, read before Name can be
                        // overwritten below.
                        string manufacturer = "";
                        string model = Name;
                        // The same fixed id is used for this lookup and as SystemDeviceID of the
                        // new record.
                        ConfigurableDevice configurableDevice = Cal2.DataAccess.Config.DeviceDAO.GetSpecifyDevice("35E491CA45774FF0BB4B4D7CA251720E");//hardcode id 电子压力
                        if (configurableDevice != null)
                        {
                            // Each configured value replaces its default only when it is
                            // non-empty. Assigning Name also changes the DeviceName stored below.
                            if (!string.IsNullOrEmpty(configurableDevice.DeviceName))//可能有的设备里没有这两个的值
                                Name = configurableDevice.DeviceName;
                            if (!string.IsNullOrEmpty(configurableDevice.DeviceModel))
                                model = configurableDevice.DeviceModel;
                            if (!string.IsNullOrEmpty(configurableDevice.Manufacturer))
                                manufacturer = configurableDevice.Manufacturer;
                        }
                        // The operator comes from the running application cast to IApp.
                        IApp app = Application.Current as IApp;

                        labDevice = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "35E491CA45774FF0BB4B4D7CA251720E",//注意，这是电子压力控制器的 Id，字典中找不到。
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
                            NewCategoryID = "1",//电子压力控制器的Category id为1. 
                            Remark = "",
                            Operator = app.LoginUser,
                        };
                        // Any exception thrown while looking up or creating the record is
                        // swallowed. The import then goes on with whatever labDevice holds,
                        // possibly null.
                        LabDeviceDAO.Save(labDevice);
                    }
                }
                catch
                {
                }
                CalibrationLabInfo lab = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                // Each import helper receives this string by ref. If it is still empty after all
                // tasks, the import is reported as failed.
                string importRecordNos = string.Empty;
               
                // The total adds one per selected task across all types. It builds on the current
                // BarMaxValue, which the thread resets to 0 at the end.
                foreach (ScanedTaskType temptype in UUTTypeList)
                {
                    foreach (ScanedTask tempTask in temptype.ScanedTaskList)
                    {
                        if(tempTask.IsSelected)
                            BarMaxValue++;
                    }
                }
                IsBarVisibleFlag = true;
                // The pattern gives the localized prefix, then the current and total counts in
                // brackets. Example: 0 done of 3 selected gives the prefix followed by "(0/3)".
                string addInfo = "{0}({1}/{2})\r\n";
                string importPre = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA");
                string current = BarCurrentValue.ToString();
                string total = BarMaxValue.ToString();
                ImportShowInfo = string.Format(addInfo, importPre, current, total );
                // The thread reads labDevice, deleteFlag and importRecordNos from the enclosing
                // method. UI-bound text is pushed through DispatcherInvoke.
                Thread threadread = new Thread(delegate()
                {
                    foreach (ScanedTaskType temptype in UUTTypeList)
                    {
                        // The mode is taken per type, so each type's tasks are imported with that
                        // type's own SettingMode.
                        bool tempMode = false;
                        //存储当前导入的UUT类型属于什么模式
                        if (temptype.SettingMode)
                        {
                            tempMode = true;
                        }
                        // SelectedTaskType is set to the type being imported, from the background
                        // thread.
                        SelectedTaskType = temptype;
                        foreach (ScanedTask tempTask in temptype.ScanedTaskList)
                        {
                            if (tempTask.IsSelected)
                            {
                                // The counter is raised before the task is imported, so the text
                                // shows the position of the task in progress. Example: the first
                                // of 3 shows 1/3.
                                BarCurrentValue++;
                                var importPre1 = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA");
                                string barText = "{0}({1}/{2})" ;
                                string barText1 = importPre1;
                                string barText2 = BarCurrentValue.ToString();
                                string barText3 = BarMaxValue.ToString();
                                barText = string.Format(barText,barText1,barText2,barText3);

                                var importing1 = LanguageHelper.Instance.GetString("LANG_UUT_UUTTYPE");
                                var importing2 = temptype.ScanedUUTType.Name;
                                var importing3 = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME");
                                // The detail line names the type and the task instrument's
                                // DeviceName.
                                string detailInfo = string.Format("({0}: {1}. {2}: {3} )\r\n", importing1, importing2, importing3, tempTask.TaskInstrument.DeviceName);
                                DispatcherInvoke(delegate
                                {
                                    ImportShowInfo = barText;
                                    ImportShowDetail = detailInfo;
                                });
                           

                                // The import routine is chosen by the instrument category. A
                                // category not listed here is skipped but still counts toward the
                                // progress.
                                switch (tempTask.TaskInstrument.Category)
                                {
                                    //导入压力表数据
                                    case InstrumentCategory.Dial:
                                        ImportDialData(tempTask, labDevice, tempMode, ref importRecordNos);
                                        break;
                                    //导入电子压力表/标数据
                                    case InstrumentCategory.Digital :
                                        ImportDigitalData(tempTask, labDevice, tempMode, ref importRecordNos);
                                        break;
                                    //导入压力变送器数据
                                    case InstrumentCategory.Transmitter:
                                        ImportTransmitterData(tempTask, labDevice, tempMode, ref importRecordNos);
                                        break;
                                    //导入压力开关数据
                                    case InstrumentCategory.Switch:
                                        ImportSwitchData(tempTask, labDevice, tempMode, ref importRecordNos);
                                        break;
                                    case InstrumentCategory.IpConverter:
                                        ImportIPConverterData(tempTask, labDevice, tempMode, ref importRecordNos);
                                        break;
                                }
                            }
                        }
                    }
                    // The progress state is reset on the UI thread once every type has been
                    // processed.
                    DispatcherInvoke(delegate
                    {
                        //导入完毕，清除临时数据
                        IsImportTask = false;
                        IsBarVisibleFlag = false;
                        // The first type is selected again when the import ends, if the list
                        // holds any type.
                        if (UUTTypeList.Count > 0)
                            SelectedTaskType = UUTTypeList[0];
                    });
                    //绑定错误信号
                    if (!string.IsNullOrEmpty(importRecordNos))
                    {
                        // Some record numbers were collected, so the finish message reports
                        // ImportTaskCount. That count is set back to 0 on the UI thread after the
                        // message is shown.
                        StatusFlag = 3;
                        string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                        string msgFirst = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFINISH");
                        string msgLast = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_TASKCOUNTS");
                        string msg = string.Format("{0} {1} {2}\r\n", msgFirst, ImportTaskCount.ToString(), msgLast);
                        DispatcherInvoke(delegate
                        {
                            ACalMessageBox.ShowInfo(info, msg);
                            ImportTaskCount = 0;
                        });
                    }
                    else
                    {
                        // No record numbers were collected, so the import is reported as failed.
                        StatusFlag = 4;
                        string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                        string msg = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                        DispatcherInvoke(delegate
                        {
                            ACalMessageBox.ShowInfo(info, msg);
                        });
                    }
                    //重新设置进度条的值
                    BarMaxValue = 0;
                    // These resets run on the background thread after the messages have been
                    // queued.
                    BarCurrentValue = 0;
                    IsEnableImport = true;
                    IsEnableClear = true;
                    // Delete comes back only if it was visible when the import started.
                    if (deleteFlag == true)
                    {
                        IsShowDelete = true;
                        deleteFlag = false;
                    }
                });
                threadread.IsBackground = true;
                threadread.Start();
            }
        }
        /// <summary>
        /// Command to exit hpc view
        /// </summary>
        /// <param name="e">exit parameter</param>
        private void Exit(System.ComponentModel.CancelEventArgs e)
        {
            // During an import, closing is cancelled through the event args. With null args, the
            // call does nothing while the import runs.
            if (IsImportTask)
            {
                if (e != null)
                    e.Cancel = true;
            }
            else
            {
                if (HPCdeviceInstance != null)
                {
                    // Errors from closing the device are ignored, so the close request is always
                    // raised.
                    try
                    {
                        HPCdeviceInstance.Close();
                    }
                    catch
                    {
                    }
                }
                this.RaiseCloseRequest(true);
            }
        }

        /// <summary>
        ///  Command to Clear all available tasks
        /// </summary>
        private void ClearTasks()
        {

            // The user must confirm. Answering anything but Yes leaves the device and the lists
            // untouched.
            string msgTitle = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            string msg = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETOCLEARTASK");
            bool isConfigSel = ACalMessageBox.ShowQuestion(msgTitle, msg) == MessageBoxResult.Yes;
            if (!isConfigSel)
                return;
            if (HPCdeviceInstance != null)
            {
                // The cached lists are rebuilt only after the device reports that all instruments
                // were deleted.
                bool isSuccess = DeleteAllInstruments(HPCdeviceInstance);
                if (isSuccess)
                {
                    //清除缓存数据
                    UUTTypeList = new ObservableCollection<ScanedTaskType>();
                    // The new empty UUTTypeList is refilled with empty entries for the configured
                    // instrument types.
                    refreshClear();
                    IsEnableClear = false;
                }
            }
        }

        /// <summary>
        ///清空后显示的界面刷新
        /// </summary>
        private void refreshClear()
        {
            //读取INI文件
            bool isDialCus = false;
            // The flags start false. A missing file leaves them all false. An exception while
            // reading or parsing stops at that key: flags read earlier keep their values and the
            // later ones stay false.
            bool isDigitalCus = false;
            bool isTransmitterCus = false;
            bool isSwitchCus = false;
            try
            {
                if (File.Exists(Cal2FileSystem.Instance.ImportHPCTaskAssistFile))
                {
                    isDialCus = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDial"));
                    isDigitalCus = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDigital"));
                    isTransmitterCus = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedTransmitter"));
                    isSwitchCus = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedSwitch"));
                }
            }
            catch
            {

            }

            // Each enabled type adds an entry with TaskCounts 0, in the order dial, digital,
            // transmitter, switch. ResxName keeps the resource key and Name holds its localized
            // text.
            if (isDialCus)
            {
                //压力表
                ScanedTaskType tempType = new ScanedTaskType();
                tempType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE;
                tempType.ScanedUUTType.ResxName = "TASKIMPORTASSISTANT_DIALPRESSUREGAUGE";
                tempType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DIALPRESSUREGAUGE");
                tempType.TaskCounts = 0;
                this.UUTTypeList.Add(tempType);
            }

            // The digital gauge entry uses its own UUT type id and resource key, but is otherwise
            // built like the dial entry.
            if (isDigitalCus)
            {
                //压力表
                ScanedTaskType tempType = new ScanedTaskType();
                tempType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE;
                tempType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE";
                tempType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
                tempType.TaskCounts = 0;
                this.UUTTypeList.Add(tempType);
            }

            // This adds the pressure transmitter entry when the INI flag is set.
            if (isTransmitterCus)
            {
                //压力变送器
                ScanedTaskType tempType = new ScanedTaskType();
                tempType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_TRANSMITTER;
                tempType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURETRANSMITTER";
                tempType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
                tempType.TaskCounts = 0;
                this.UUTTypeList.Add(tempType);
            }

            // This adds the pressure switch entry when the INI flag is set.
            if (isSwitchCus)
            {
                //压力开关
                ScanedTaskType tempType = new ScanedTaskType();
                tempType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_SWITCHES;
                tempType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURESWITCHES";
                tempType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");
                tempType.TaskCounts = 0;
                this.UUTTypeList.Add(tempType);
            }
        }

        /// <summary>
        ///  Command to DeleteTask,开放多选删除”
        /// </summary>
        private void DeleteTask()
        {
            // With several tasks selected, they are deleted directly after one confirmation. With
            // one or none, a delete dialog for MySelectedTask is shown instead. Any exception goes
            // to ExceptionHelper.
            try
            {
                if (HPCdeviceInstance != null)
                {
                    //考虑多选的情况
                    if (mySelectedTasks.Count > 1)
                    {
                        string msgTitle = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                        string msg = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETODELETETASK");
                        bool isConfigSel = ACalMessageBox.ShowQuestion(msgTitle, msg) == MessageBoxResult.Yes;
                        if (!isConfigSel)
                            return;
                        // The device deletes tasks by their TaskInstrument Id.
                        List<Guid> list = new List<Guid>();
                        for (int i = 0; i < mySelectedTasks.Count; i++)
                        {
                            list.Add(mySelectedTasks[i].TaskInstrument.Id);
                        }
                        bool isSuccess;
                        isSuccess = DeleteTasks(HPCdeviceInstance, list);
                        if (isSuccess)
                        {
                            refreshTaskList();
                        }
                                
                    }
                    else
                    {
                         // The dialog path needs a selected type that still holds tasks and a
                         // current task. It gets the type's SettingMode so it can show the
                         // matching results.
                         if (SelectedTaskType != null && SelectedTaskType.ScanedTaskList.Count > 0 && MySelectedTask != null)
                        {
                            TaskDeleteViewModel dialog = new TaskDeleteViewModel(MySelectedTask, HPCdeviceInstance, SelectedTaskType.SettingMode);
                            // A true result from the dialog means the deletion went through and
                            // the lists are refreshed. Any other result restores MySelectedTask
                            // from the dialog.
                            if (ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.HPCTaskImportAssistant.TaskDeleteView", dialog) == true)
                            {
                                refreshTaskList();
                            }
                            else
                            {
                                MySelectedTask = dialog.MyDeleteTask;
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
        /// Both delete paths use this to update the view. It uses mySelectedTasks as the set of
        /// removed tasks.
        /// </summary>
        private void refreshTaskList()
        {
           //刷新缓存Task数量显示
            if (SelectedTaskType.TaskCounts > 0)
            {
                // The count drops by the number of selected tasks, only while it is positive.
                // Example: 5 tasks with 2 deleted leaves 3.
                SelectedTaskType.TaskCounts = SelectedTaskType.TaskCounts - mySelectedTasks.Count;
            }
            // Clear stays enabled only while at least one type still reports tasks.
            IsEnableClear = false;
            foreach (ScanedTaskType temptype in UUTTypeList)
            {
                if (temptype.TaskCounts > 0)
                 {
                     IsEnableClear = true;
                     break;
                 }
            }

            //刷新界面的显示
            foreach (ScanedTask data in mySelectedTasks)
            {
                // The deleted tasks are removed from the selected type's visible list.
                SelectedTaskType.ScanedTaskList.Remove(data);
            }
            if (SelectedTaskType.ScanedTaskList.Count > 0)
            {
                for (int j = 0; j < SelectedTaskType.ScanedTaskList.Count; j++)
                {
                    // The remaining tasks are renumbered from 1 in list order. Example: removing
                    // the second of three leaves ranks 1 and 2.
                    SelectedTaskType.ScanedTaskList[j].RankNumber = j + 1;
                }
                // The first remaining task becomes the current one. When none are left,
                // MySelectedTask is not changed here.
                MySelectedTask = SelectedTaskType.ScanedTaskList[0];
            }
        }

        #endregion

        #region Helper
        /// <summary>
        /// Get All intruments brief information
        /// </summary>
        /// <param name="USBDeviceInstance"></param>
        /// <param name="conditions"></param>
        /// <returns></returns>
        public List<DIInstrumentBriefInfo> GetAllTasksBriefInfo(HPC USBDeviceInstance, DIQueryInstumentConditions conditions)
        {
            //每次读取25个

            int count = USBDeviceInstance.GetQueryTaskCount(conditions).Result;
            // A positive LatestCount caps the number of tasks fetched. Example: 60 tasks with
            // LatestCount 30 gives 30.
            if (conditions.LatestCount > 0)
            {
                count = count > conditions.LatestCount ? conditions.LatestCount : count;
            }
            // Tasks are fetched in blocks of 25 plus one remainder block, each call waiting on
            // .Result. Example: 60 tasks gives offsets 0 and 25 with 25 each, then offset 50 with
            // 10. A count of 25 or less is fetched in one call, and a count of 0 makes no call and
            // returns an empty list.
            int groupnumber = 0;
            int reminder = count;
            if (count > 25)
            {
                groupnumber = count / 25;
                reminder = count - groupnumber * 25;//余下的数量
            }
            List<DIInstrumentBriefInfo> temp = new List<DIInstrumentBriefInfo>();
            for (int i = 0; i < groupnumber; i++)
            {
                temp.AddRange(USBDeviceInstance.GetQueryTaskBriefInfo(conditions, i * 25, 25).Result);
            }
            if (reminder > 0)
            {
                temp.AddRange(USBDeviceInstance.GetQueryTaskBriefInfo(conditions, groupnumber * 25, reminder).Result);
            }
            return temp;
        }

        /// <summary>
        /// Get all results header by intrument id
        /// </summary>
        /// <param name="USBDeviceInstance"></param>
        /// <param name="instrumentId"></param>
        /// <returns></returns>
        public List<DITestResultInfoHeader> GetInstrumentResultHeader(HPC USBDeviceInstance, Guid instrumentId)
        {
            // Result headers are fetched in blocks of 10, blocking on each call. Example: 23
            // results gives offsets 0 and 10 with 10 each, then offset 20 with 3. No results means
            // no call.
            List<DITestResultInfoHeader> list = new List<DITestResultInfoHeader>();
            int count = USBDeviceInstance.GetTaskInstrumentResultCount(instrumentId).Result;
            int groupnumber = 0;
            int reminder = count;
            if (count > 10)
            {
                groupnumber = count / 10;
                reminder = count - groupnumber * 10;//余下的数量
            }
            for (int i = 0; i < groupnumber; i++)
            {
                list.AddRange(USBDeviceInstance.GetTaskInstrumentResultHeader(instrumentId, (uint)(i * 10), 10).Result);
            }
            if (reminder > 0)
            {
                list.AddRange(USBDeviceInstance.GetTaskInstrumentResultHeader(instrumentId, (uint)(groupnumber * 10), (ushort)reminder).Result);
            }
            return list;
        }
        /// <summary>
        /// Delete all Task from device
        /// </summary>
        /// <param name="USBDeviceInstance"></param>
        public bool DeleteAllInstruments(HPC USBDeviceInstance)
        {
            // This returns the device response's IsCorrect flag.
            if (USBDeviceInstance.DeleteAllInstruments().IsCorrect)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Delete tasks from the device provided by task ids
        /// </summary>
        /// <param name="USBDeviceInstance"></param>
        /// <param name="instrumentIds"></param>
        public bool DeleteTasks(HPC USBDeviceInstance,List<Guid> instrumentIds)
        {
            // All ids go to the device in one request, and the response's IsCorrect flag decides
            // the result.
            iResponse response = USBDeviceInstance.DeleteTaskInstruments(instrumentIds);
            if (response.IsCorrect)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 初始化Record一般数据
        /// </summary>
        /// <param name="labDevice"></param>
        /// <returns></returns>
        private CalibrationRecord InliCommonRecord(LabDevice labDevice)
        {
            // This builds a record marked as coming from the calibrator. It holds the stored
            // atmosphere value and unit, the login user's name as verifier, and that user's
            // default laboratory.
            CalibrationLabInfo lab = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            CalibrationRecord calRecord = new CalibrationRecord();
            calRecord.DataSource = CalRecordDataSource.Calibrator;
            calRecord.CalibrationInfo = new CalibrationInfo();
            calRecord.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
            calRecord.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
            calRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
            calRecord.CalibrationInfo.LabInfo = lab;
            // The lab device is listed only when one exists. Otherwise CalibrationDeviceList keeps
            // whatever CalibrationInfo sets it to.
            if (labDevice != null)
            {
                calRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                calRecord.CalibrationInfo.CalibrationDeviceList.Add(labDevice);
            }
            return calRecord;
        }
        /// <summary>
        /// float转double加判断，主要...6.4095376504594395E-43F  超大Float按照正常方式读取会报错
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        private double floatToDouble(float f)
        {
            // The float is converted through its string form, so the double takes the printed
            // decimal value instead of the float's binary value. Example: 0.1f becomes 0.1 rather
            // than 0.100000001490116. If parsing fails, the result is NaN.
            double result = double.NaN;
            double temp = double.NaN;
            if (double.TryParse(f.ToString(), out result))
            {
                temp = result;
            }
            return temp;
        }
        #endregion
    }
}
