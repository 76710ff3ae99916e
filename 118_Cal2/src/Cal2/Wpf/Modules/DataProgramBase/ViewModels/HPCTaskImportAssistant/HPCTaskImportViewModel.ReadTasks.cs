/*
 * Scans a connected HPC calibrator for stored tasks, groups them by instrument category into
 * UUTTypeList, and lets the user read each task's result headers and move them between one
 * combined list and separate as-found and as-left lists. RefreshScan asks which task kinds to load
 * and then calls GetCalibratorTaskData. That method reads the saved filter settings, queries the
 * device on a background thread through ShowBriefInfo, and then has ModeRead set each group's
 * starting mode. MySelectedTaskRead and readTask fill a task's result lists once, and
 * SaveModeChanged calls ModeSwitch to regroup them when the mode flips. IsReadingData is the busy
 * flag shared by these paths, and each finished read closes HPCdeviceInstance and sets StatusFlag
 * to 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Windows.Interfaces;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;
using System.Windows;
using System.Threading;
using System.Windows.Controls;
using Selbera.Comm.Devices;
using System.IO;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Devices.HPCTask;
using Cal2.Util;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCTaskImportViewModel:TaskImportBaseViewModel
    {
        #region  方法
        /// <summary>
        /// 读取所有任务
        /// </summary>
        public void GetCalibratorTaskData()
        {
            // Reads the filter settings on the calling thread, then hands all device queries to
            // ReadDataThr, so the caller returns at once. UI collections are changed only through
            // DispatcherInvoke. The outer catch swallows any exception raised before the thread
            // starts.
            try
            {
                // IsReadingData stays true until the background thread reaches its end, and while
                // it is set RefreshScan and MySelectedTaskRead return without doing anything.
                IsNotSelectedDevice = false;
                IsReadingData = true;
                // These defaults apply when the settings file is missing: no category selected, no
                // time filters and a latest count of zero, so the thread then adds no groups at
                // all.
                bool IsSelectedDial = false;//是否选择显示压力表
                bool IsSelectedDigital = false;//是否选择数字压力表
                bool IsSelectedTransmitter = false;//是否选择压力传感器
                bool IsSelectedSwitch = false;//是否选择压力开关
                bool IsSelectedIPConverter = false;//是否选择电流气压转换器
                bool IsEnableUpdateTime = false;
                bool IsEnableCreateTime = false;
                bool IsEnableLatestCount = false;
                string createStartTime = string.Empty;
                string createEndTime = string.Empty;
                string updateStartTime = string.Empty;
                string updateEndTime = string.Empty;
                int latestCount = 0;
                try
                {
                    // The keys are read one after another and parsed with Boolean.Parse and
                    // int.Parse, and any failure is swallowed by the empty catch below. Values
                    // read before the failure are kept and the rest keep their defaults. For
                    // example, if the switch entry fails to parse, the dial, digital and
                    // transmitter flags keep what was read while all later flags stay false.
                    if (File.Exists(Cal2FileSystem.Instance.ImportHPCTaskAssistFile))
                    {
                        IsSelectedDial = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDial"));
                        IsSelectedDigital = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDigital"));
                        IsSelectedTransmitter = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedTransmitter"));
                        IsSelectedSwitch = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedSwitch"));
                        IsSelectedIPConverter = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedIPConveretr"));
                        IsEnableUpdateTime = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableUpdateTime"));
                        IsEnableCreateTime= Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableCreateTime"));
                        IsEnableLatestCount = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableLatestCount"));
                        // P06Prefix is set on the view model from the same Config section,
                        // whatever the category flags are.
                        P06Prefix = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "Prefix");
                        // Date bounds and the latest count are read only when their enable flag is
                        // set; otherwise they stay empty or zero and are passed to every query
                        // that way.
                        if (IsEnableCreateTime)
                        {
                            createStartTime = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "CreateStartTimes");
                            createEndTime= INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "CreateEndTimess");
                        }
                        if (IsEnableUpdateTime)
                        {
                            updateStartTime= INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "UpdateStartTimes");
                            updateEndTime= INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "UpdateEndTimes");
                        }
                        if (IsEnableLatestCount)
                        {
                            latestCount= int.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "LatestCounts"));
                        }
                    }
                }
                catch { }
                // Selected categories are queried in a fixed order: dial, digital, transmitter,
                // switch, IP converter. Groups therefore reach UUTTypeList in that order, and the
                // first one becomes the selected type at the end.
                ReadDataThr = new Thread(() =>
                {
                    if (IsSelectedDial)//显示压力表
                    {
                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = 100100;
                        scanType.ScanedUUTType.ResxName = "TASKIMPORTASSISTANT_DIALPRESSUREGAUGE";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DIALPRESSUREGAUGE");

                        // The parameterless instance is replaced at once by the full constructor,
                        // and null bounds are turned into empty strings before they reach the
                        // query.
                        DIQueryInstumentConditions condition = new DIQueryInstumentConditions();
                        List<InstrumentCategory> wanted = new List<InstrumentCategory>();
                        wanted.Add(InstrumentCategory.DialPressureGauge); 
                        condition = new DIQueryInstumentConditions(wanted, createStartTime==null?string.Empty: createStartTime, createEndTime == null ? string.Empty : createEndTime, updateStartTime == null ? string.Empty : updateStartTime, updateEndTime == null ? string.Empty : updateEndTime, latestCount);
                        // ShowBriefInfo returns an empty collection rather than null when nothing
                        // matches, so Count can be read here without a null check.
                        scanType.ScanedTaskList = ShowBriefInfo(condition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;

                        #region 准确度大于等于1级划分到一类否则划分到另一类
                        // When ACalProductInfo.Company equals the CorpDef value tested here, or
                        // when no dial tasks were found, all dial tasks go into one group with
                        // UUTTypeID 100100. In this path the group is added even when it is empty,
                        // so the category shows with zero tasks.
                        if (ACalProductInfo.Company == CorpDef.Company.Chengdu || scanType.TaskCounts == 0)
                        {
                            DispatcherInvoke(new Action(() =>
                            {
                                UUTTypeList.Add(scanType);
                            }));
                        }
                        else
                        {
                            // Otherwise tasks are split by accuracy. big takes tasks whose
                            // instrument is not a dial gauge or whose AccuracyFS is 1 or more;
                            // small takes dial gauges with AccuracyFS below 1. For example,
                            // AccuracyFS 1.6 goes to big and 0.4 goes to small.
                            ObservableCollection<ScanedTask> big = new ObservableCollection<ScanedTask>();
                            ObservableCollection<ScanedTask> small = new ObservableCollection<ScanedTask>();
                            foreach (ScanedTask task in scanType.ScanedTaskList)
                            {
                                DIInstrumentPressure diinstr = null;
                                // .Result blocks this background thread on one device call per
                                // dial task while the split is built.
                                diinstr = HPCdeviceInstance.GetTaskInstrument(task.TaskInstrument.InstrumentID).Result as DIInstrumentPressure;
                                DIInstrumentPressureDialGauge dial = diinstr as DIInstrumentPressureDialGauge;
                                if (dial == null || dial.AccuracyFS >= 1)
                                {
                                    big.Add(task);
                                }
                                else
                                {
                                    small.Add(task);
                                }
                            }
                            // Each split group is added only when it holds tasks, so in this path
                            // an empty group never appears. big keeps UUTTypeID 100100 and small
                            // uses 100110, and ModeRead looks up each group's default profile by
                            // these IDs.
                            if (big.Count > 0)
                            {
                                ScanedTaskType scanTypeDail = new ScanedTaskType();
                                scanTypeDail.ScanedUUTType.UUTTypeID = 100100;
                                scanTypeDail.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DIALPRESSUREGAUGE";
                                scanTypeDail.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIALPRESSUREGAUGE");
                                scanTypeDail.ScanedTaskList = big;
                                scanTypeDail.TaskCounts = big.Count;
                                DispatcherInvoke(new Action(() =>
                                {
                                    UUTTypeList.Add(scanTypeDail);
                                }));
                            }
                            if (small.Count > 0)
                            {
                                ScanedTaskType scanTypePrecise = new ScanedTaskType();
                                scanTypePrecise.ScanedUUTType.UUTTypeID = 100110;
                                scanTypePrecise.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRECISEDIALPRESSUREGAUGE";
                                scanTypePrecise.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRECISEDIALPRESSUREGAUGE");
                                scanTypePrecise.ScanedTaskList = small;
                                scanTypePrecise.TaskCounts = small.Count;
                                DispatcherInvoke(new Action(() =>
                                {
                                    UUTTypeList.Add(scanTypePrecise);
                                }));
                            }
                        }
                        #endregion
                    }
                    // The remaining categories follow the same pattern without any split: one
                    // group per selected category, added even when it has no tasks.
                    if (IsSelectedDigital)//数字压力表
                    {
                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = 100200;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");

                        DIQueryInstumentConditions condition = new DIQueryInstumentConditions();
                        List<InstrumentCategory> wanted = new List<InstrumentCategory>();
                        wanted.Add(InstrumentCategory.DigitalPressureGauge);
                        condition = new DIQueryInstumentConditions(wanted, createStartTime == null ? string.Empty : createStartTime, createEndTime == null ? string.Empty : createEndTime, updateStartTime == null ? string.Empty : updateStartTime, updateEndTime == null ? string.Empty : updateEndTime, latestCount);
                        scanType.ScanedTaskList = ShowBriefInfo(condition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        DispatcherInvoke(new Action(() =>
                        {
                            UUTTypeList.Add(scanType);
                        }));
                    }
                    if (IsSelectedTransmitter)//压力传感器
                    {
                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = 100300;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURETRANSMITTER";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");

                        DIQueryInstumentConditions condition = new DIQueryInstumentConditions();
                        List<InstrumentCategory> wanted = new List<InstrumentCategory>();
                        wanted.Add(InstrumentCategory.PressureTransmitter);
                        condition = new DIQueryInstumentConditions(wanted, createStartTime == null ? string.Empty : createStartTime, createEndTime == null ? string.Empty : createEndTime, updateStartTime == null ? string.Empty : updateStartTime, updateEndTime == null ? string.Empty : updateEndTime, latestCount);
                        scanType.ScanedTaskList = ShowBriefInfo(condition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        DispatcherInvoke(new Action(() =>
                        {
                            UUTTypeList.Add(scanType);
                        }));
                    }
                    if (IsSelectedSwitch)//压力开关
                    {
                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = 100400;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURESWITCHES";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");

                        DIQueryInstumentConditions condition = new DIQueryInstumentConditions();
                        List<InstrumentCategory> wanted = new List<InstrumentCategory>();
                        wanted.Add(InstrumentCategory.PressureSwitch);
                        condition = new DIQueryInstumentConditions(wanted, createStartTime == null ? string.Empty : createStartTime, createEndTime == null ? string.Empty : createEndTime, updateStartTime == null ? string.Empty : updateStartTime, updateEndTime == null ? string.Empty : updateEndTime, latestCount);
                        scanType.ScanedTaskList = ShowBriefInfo(condition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        DispatcherInvoke(new Action(() =>
                        {
                            UUTTypeList.Add(scanType);
                        }));
                    }
                    if (IsSelectedIPConverter)//电流气压转换器
                    {
                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = 1001100;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_IPCONVERTERS";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");

                        DIQueryInstumentConditions condition = new DIQueryInstumentConditions();
                        List<InstrumentCategory> wanted = new List<InstrumentCategory>();
                        wanted.Add(InstrumentCategory.IPConverters);
                       condition = new DIQueryInstumentConditions(wanted, createStartTime == null ? string.Empty : createStartTime, createEndTime == null ? string.Empty : createEndTime, updateStartTime == null ? string.Empty : updateStartTime, updateEndTime == null ? string.Empty : updateEndTime, latestCount);
                        scanType.ScanedTaskList = ShowBriefInfo(condition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        DispatcherInvoke(new Action(() =>
                        {
                            UUTTypeList.Add(scanType);
                        }));
                    }
                    // ModeRead runs after every group has been handed to the dispatcher; it walks
                    // UUTTypeList on this thread and sets each group's starting SettingMode.
                    ModeRead();
                    // The device is closed once the whole scan is done; readTask uses
                    // HPCdeviceInstance again later and closes it after its own read.
                    HPCdeviceInstance.Close();
                    IsReadingData = false;
                    StatusFlag = 1;
                    // IsEnableImport is computed after IsReadingData has been cleared, so it
                    // becomes true whenever at least one group exists. The first group is then
                    // made the selected type on the UI thread.
                    if(UUTTypeList!=null&&UUTTypeList.Count>0)
                    {
                        IsHasTask = true;
                        IsEnableImport = !IsReadingData && IsHasTask;
                        DispatcherInvoke(new Action(() =>
                        {
                           SelectedTaskType=UUTTypeList[0];
                        }));
                    }
                });
                // As a background thread, the scan does not keep the process alive if the
                // application exits while it is still querying.
                ReadDataThr.IsBackground = true;
                ReadDataThr.Start();
            }
            catch { }
        }
        /// <summary>
        /// 读取各类型的模式
        /// </summary>
        private void ModeRead()
        {
            // For each scanned group, finds the UUTType in uutTypeList with the same UUTTypeID and
            // loads its default UUT profile. Under a JJG standard, the group starts in setting
            // mode only when GlobalParam.IsCalibrationMode is true. Under any other standard it
            // always starts in setting mode. IsSettingVisible is always given the same value as
            // SettingMode.
            if (UUTTypeList != null && UUTTypeList.Count > 0)
            {
                for (int i = 0; i < UUTTypeList.Count; i++)
                {
                    UUTType uut = new UUTType();
                    uut = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeList[i].ScanedUUTType.UUTTypeID).FirstOrDefault();
                    Cal2.DomainModel.TestConfiguration.UUTConfiguration uutconfig = Cal2.DataAccess.Config.UUTProfileDAO.GetDefaultUUTProfile(uut);
                    if (uutconfig.StandardType == MetrologyBase.IndustryStandardType.JJG)
                    {
                        bool ProductMode = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode;
                        if (!ProductMode)
                        {
                            UUTTypeList[i].IsSettingVisible = false;
                            UUTTypeList[i].SettingMode = false;
                        }
                        else
                        {
                            UUTTypeList[i].IsSettingVisible = true;
                            UUTTypeList[i].SettingMode = true;
                        }
                    }
                    else
                    {
                        UUTTypeList[i].IsSettingVisible = true;
                        UUTTypeList[i].SettingMode = true;
                    }
                }
            }
        }
        private void SelectTypeChanged()
        {
            // Copies the group's SettingMode into IsSwitchMode, so SaveModeChanged sees no
            // difference until IsSwitchMode is changed elsewhere. Unless an import is running, the
            // first task of a non-empty group becomes MySelectedTask; an empty group leaves the
            // previous selection as it was.
            if (SelectedTaskType != null)
            {
                IsSwitchMode = SelectedTaskType.SettingMode;
                if (!IsImportTask)
                {
                    if (SelectedTaskType.ScanedTaskList.Count > 0)
                    {
                        MySelectedTask = SelectedTaskType.ScanedTaskList[0];
                    }
                }
            }
        }
        /// <summary>
        /// 刷新
        /// </summary>
        private void RefreshScan()
        {
            // With no scanned device, only a message is shown and no state changes. A refresh
            // requested while a read or an import is running is ignored.
            if (HPCdeviceInstance != null)
            {
                if (IsReadingData)
                {
                    return;
                }
                if (IsImportTask)
                {
                    return;
                }
                // IsReadingData is set before the device check so that no second refresh or task
                // read can start. Every branch below that does not start GetCalibratorTaskData
                // clears it again and sets StatusFlag to 1.
                IsReadingData = true;
                bool isExist = HPCdeviceInstance.IsExist();
                if (isExist)
                {
                    TaskKindSelectViewModel vm = new TaskKindSelectViewModel();
                    // ShowView returns a nullable bool and only its Value is used. When the dialog
                    // confirms, the old groups are discarded and a fresh scan starts; otherwise
                    // the device is closed without scanning.
                    if (ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.DataProgramBase.Views.HPCTaskImportAssistant.TaskKindSelectView", vm, null).Value)
                    {
                        UUTTypeList = new ObservableCollection<ScanedTaskType>();
                        GetCalibratorTaskData();
                    }
                    else
                    {
                        IsReadingData = false;
                        StatusFlag = 1;
                        HPCdeviceInstance.Close();
                    }
                }
                else
                {
                    // When the device is not present, the user gets a message, IsNotSelectedDevice
                    // is raised and the group list is emptied, and the device is not closed.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
                    IsNotSelectedDevice = true;
                    UUTTypeList = new ObservableCollection<ScanedTaskType>();
                    IsReadingData = false;
                    StatusFlag = 1;
                }
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTSCANDEVICE"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON")));
            }
        }
        private ObservableCollection<ScanedTask> ShowBriefInfo(Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions mycondition)
        {
            // Wraps each brief info from GetAllTasksBriefInfo in a ScanedTask with a 1-based
            // RankNumber in the order returned; for example, three results get ranks 1, 2 and 3. A
            // null device or a null or empty result gives an empty collection, never null.
            List<DIInstrumentBriefInfo> List = new List<DIInstrumentBriefInfo>();
            ObservableCollection<ScanedTask> myScanedTaskList = new ObservableCollection<ScanedTask>();
            if (HPCdeviceInstance != null)
            {
                List = GetAllTasksBriefInfo(HPCdeviceInstance, mycondition);
                if (List != null && List.Count > 0)
                {
                    for (int i = 0; i < List.Count; i++)
                    {
                        ScanedTask myScanedTaskInfo = new ScanedTask();
                        myScanedTaskInfo.TaskInstrument = List[i];
                        myScanedTaskInfo.RankNumber = i + 1;
                        myScanedTaskList.Add(myScanedTaskInfo);
                    }
                }
            }
            return myScanedTaskList;
        }
        /// <summary>
        /// 选择的任务名称
        /// </summary>
        private void SelectedTaskName()
        {
            // Acts only while IsEnableEdit is set, which TaskSelectionChanged allows for exactly
            // one selected row. If IsFirstCheckFlag is set, this call only clears the flag, so the
            // first call for a task leaves its IsSelected unchanged and later calls toggle it.
            if (MySelectedTask != null)
            {
                if (IsEnableEdit)
                {
                    if (!MySelectedTask.IsFirstCheckFlag)
                    {
                        MySelectedTask.IsSelected = !MySelectedTask.IsSelected;
                        // Recomputes IsAllSelected for the group. It becomes false at the first
                        // unchecked task, and the method then returns early and skips the flag
                        // reset below. Skipping it changes nothing, because this branch runs only
                        // when the flag is already false.
                        for (int i = 0; i < SelectedTaskType.ScanedTaskList.Count; i++)
                        {
                            if (!SelectedTaskType.ScanedTaskList[i].IsSelected)
                            {
                                SelectedTaskType.IsAllSelected = false;
                                return;
                            }
                        }
                        SelectedTaskType.IsAllSelected = true;
                    }
                    MySelectedTask.IsFirstCheckFlag = false;
                }
            }
        }
        private void TaskSelectionChanged(SelectionChangedEventArgs e)
        {
           // Rebuilds mySelectedTasks from the DataGrid that raised the event, casting each
           // selected item to ScanedTask. Editing is allowed only when exactly one row is
           // selected; zero or several rows turn off SelectedTaskName.
           mySelectedTasks = new ObservableCollection<ScanedTask>();
            for (int j = 0; j < (e.Source as DataGrid).SelectedItems.Count; j++)
            {
                mySelectedTasks.Add((ScanedTask)(e.Source as DataGrid).SelectedItems[j]);
            }
            if (mySelectedTasks.Count == 1)
            {
                IsEnableEdit = true;
            }
            else
            {
                IsEnableEdit = false;
            }
        }
      
        /// <summary>
        /// 切换模式
        /// </summary>
        public void SaveModeChanged(RoutedEventArgs e)
        {
            // Acts only when IsSwitchMode differs from the group's current SettingMode, so
            // repeating the current choice does nothing. ModeSwitch flips SettingMode, and the
            // flag then follows the new mode: after switching to combined mode, where SettingMode
            // is false, IsSettingVisibelFlag becomes true.
            if (IsSwitchMode != SelectedTaskType.SettingMode)
            {
                ModeSwitch();
                if (SelectedTaskType.SettingMode==false)
                {
                    IsSettingVisibelFlag = true;
                }
                else
                {
                    IsSettingVisibelFlag = false;
                }
            }

        }
        #region 设备读取
        /// <summary>
        /// 选择的任务
        /// </summary>
        public void MySelectedTaskRead()
        {
            // Does nothing while a read is in progress or when no device is set. The lambda reads
            // MySelectedTask when the thread runs, not when it is created, so whichever task is
            // selected at that moment is the one read.
            if (IsReadingData) return;
            if (HPCdeviceInstance != null)
            {
                if (MySelectedTask!=null)
                {
                    Thread thr = new Thread(() =>
                    {
                        readTask(MySelectedTask);
                    });
                    thr.IsBackground = true;
                    thr.Start();
                }
            }
        }
        private void readTask(ScanedTask mytask)
        {
            // Each task's headers are read from the device only once. Afterwards IsHaveReadTask
            // stays true, so later calls for the same task return at once without touching
            // IsReadingData or closing the device.
            if (mytask.IsHaveReadTask == false)
            {
                IsReadingData = true;
                //读取结果头信息
                List<DITestResultInfoHeader> TaskResultInfoHeaderList = GetInstrumentResultHeader(HPCdeviceInstance, mytask.TaskInstrument.InstrumentID);
                // An empty header list still marks the task as read, so its result lists stay
                // empty until the next scan builds new ScanedTask objects.
                if (TaskResultInfoHeaderList.Count > 0)
                {
                     List<TaskResultInfo> foundInfoTemp =new List<TaskResultInfo>();
                    List<TaskResultInfo> leftInfoTemp = new List<TaskResultInfo>();
                    for (int i = 0; i < TaskResultInfoHeaderList.Count; i++)
                    {
                        TaskResultInfo myTaskInfo = new TaskResultInfo();
                        myTaskInfo.TaskResultInstance = TaskResultInfoHeaderList[i];
                        // In setting mode, as-found and as-left headers go straight into
                        // FoundResultList and LeftResultList on the UI thread. Each entry is
                        // labelled with its type text and its execute date as yyyy-MM-dd. In
                        // combined mode they are first collected in foundInfoTemp and
                        // leftInfoTemp, so all found entries come before all left entries in
                        // ResultList. Headers of any other result type go into no list.
                        if (SelectedTaskType.SettingMode)
                        {
                             if (TaskResultInfoHeaderList[i].ResultType == TaskResultTypes.AsFoundResult)
                            {
                                myTaskInfo.ResultType = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_ASFOUND");
                                myTaskInfo.ResultName = TaskResultInfoHeaderList[i].ExecuteDateTime.ToString("yyyy-MM-dd");
                                DispatcherInvoke(new Action(() => 
                                {
                                    mytask.FoundResultList.Add(myTaskInfo);
                                    // Each add re-selects index 0, so the first found entry in
                                    // device order is the one marked selected.
                                    mytask.FoundResultList[0].IsSelected = true;
                                }));
                            }
                            if (TaskResultInfoHeaderList[i].ResultType == TaskResultTypes.AsLeftResult)
                            {
                                myTaskInfo.ResultType = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_ASLEFT");
                                myTaskInfo.ResultName = TaskResultInfoHeaderList[i].ExecuteDateTime.ToString("yyyy-MM-dd");
                                DispatcherInvoke(new Action(() => 
                                {
                                    mytask.LeftResultList.Add(myTaskInfo);
                                    mytask.LeftResultList[0].IsSelected = true;
                                }));
                            }
                        }
                        else
                        {
                         if (TaskResultInfoHeaderList[i].ResultType == TaskResultTypes.AsFoundResult)
                            {
                                myTaskInfo.ResultType = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_ASFOUND");
                                myTaskInfo.ResultName = TaskResultInfoHeaderList[i].ExecuteDateTime.ToString("yyyy-MM-dd");                             
                                foundInfoTemp.Add(myTaskInfo);
                            }
                            if (TaskResultInfoHeaderList[i].ResultType == TaskResultTypes.AsLeftResult)
                            {
                                myTaskInfo.ResultType = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_ASLEFT");
                                myTaskInfo.ResultName = TaskResultInfoHeaderList[i].ExecuteDateTime.ToString("yyyy-MM-dd");
                                leftInfoTemp.Add(myTaskInfo);
                            }
                        }
                    }
                    // Combined mode selects one entry: the first found result, unless there are no
                    // found results or the first left result is at least as recent as the first
                    // found one, in which case the first left result is chosen. Example: found F1
                    // at time t1, F2 at t2, left L1 at t2 with t2 after t1 give ResultList [F1,
                    // F2, L1]. L1 is not older than F1, so index 0 is cleared and index 2, which
                    // equals foundInfoTemp.Count, is selected.
                    if (!SelectedTaskType.SettingMode)
                    {
                        if (foundInfoTemp.Count > 0)
                        {
                            for (int i = 0; i < foundInfoTemp.Count; i++)
                            {
                                // temp is declared inside the loop, so each dispatched action adds
                                // its own entry rather than the value from the last pass.
                                TaskResultInfo temp = new TaskResultInfo();
                                temp = foundInfoTemp[i];
                                DispatcherInvoke(new Action(() =>
                                {
                                    mytask.ResultList.Add(temp);
                                    mytask.ResultList[0].IsSelected = true;
                                }));
                            }
                        }
                        if (leftInfoTemp.Count > 0)
                        {
                            for (int i = 0; i < leftInfoTemp.Count; i++)
                            {
                                TaskResultInfo temp = new TaskResultInfo();
                                temp = leftInfoTemp[i];
                                DispatcherInvoke(new Action(() =>
                                {
                                    mytask.ResultList.Add(temp);
                                    if (foundInfoTemp.Count == 0)
                                    {
                                        mytask.ResultList[0].IsSelected = true;
                                    }
                                    else
                                    {
                                        if (leftInfoTemp[0].TaskResultInstance.ExecuteDateTime >= foundInfoTemp[0].TaskResultInstance.ExecuteDateTime)
                                        {
                                            mytask.ResultList[0].IsSelected = false;
                                            mytask.ResultList[foundInfoTemp.Count].IsSelected = true;
                                        }
                                    }
                                }));
                            }
                        }
                    }
                }
                // The task is marked read, the busy flag cleared and the device closed on this
                // background thread, after the result-list actions have been handed to the
                // dispatcher.
                mytask.IsHaveReadTask = true;
                IsReadingData = false;
                StatusFlag = 1;
                HPCdeviceInstance.Close();                
            }
        }
        /// <summary>
        /// Regroups only tasks whose results were already read; unread tasks are filled later by
        /// readTask in whatever mode is then current. From setting mode, found and then left
        /// entries are appended to ResultList with their selection cleared, one entry is selected
        /// by the same rule readTask uses, and the split lists are replaced with empty ones. From
        /// combined mode, ResultList is split by ResultType, the first entry of each list is
        /// selected, and ResultList is replaced with an empty one. SettingMode is flipped last, so
        /// the branch taken depends on the mode before the switch.
        /// </summary>
        private void ModeSwitch()
        {
            if (SelectedTaskType != null)
            {
                for (int i = 0; i < SelectedTaskType.ScanedTaskList.Count; i++)
                {
                    if (SelectedTaskType.ScanedTaskList[i].IsHaveReadTask)
                    {
                        if (SelectedTaskType.SettingMode)
                        {
                            if (SelectedTaskType.ScanedTaskList[i].FoundResultList.Count > 0)
                            {
                                for (int j = 0; j < SelectedTaskType.ScanedTaskList[i].FoundResultList.Count; j++)
                                {
                                    TaskResultInfo temp = new TaskResultInfo();
                                    temp = SelectedTaskType.ScanedTaskList[i].FoundResultList[j];
                                    temp.IsSelected = false;
                                    SelectedTaskType.ScanedTaskList[i].ResultList.Add(temp);
                                }
                                SelectedTaskType.ScanedTaskList[i].ResultList[0].IsSelected = true;
                            }
                            if (SelectedTaskType.ScanedTaskList[i].LeftResultList.Count > 0)
                            {
                                for (int k = 0; k < SelectedTaskType.ScanedTaskList[i].LeftResultList.Count; k++)
                                {
                                    TaskResultInfo temp = new TaskResultInfo();
                                    SelectedTaskType.ScanedTaskList[i].LeftResultList[k].IsSelected = false;
                                    temp = SelectedTaskType.ScanedTaskList[i].LeftResultList[k];
                                    SelectedTaskType.ScanedTaskList[i].ResultList.Add(temp);
                                }
                                if (SelectedTaskType.ScanedTaskList[i].FoundResultList.Count == 0)
                                {
                                    SelectedTaskType.ScanedTaskList[i].ResultList[0].IsSelected = true;
                                }
                                else
                                {
                                    // Same rule as readTask: with found entries F1, F2 and left
                                    // L1, ResultList is [F1, F2, L1], and if L1 is at least as
                                    // recent as F1 the selection moves from index 0 to index 2.
                                    if (SelectedTaskType.ScanedTaskList[i].LeftResultList[0].TaskResultInstance.ExecuteDateTime >= SelectedTaskType.ScanedTaskList[i].FoundResultList[0].TaskResultInstance.ExecuteDateTime)
                                    {
                                        SelectedTaskType.ScanedTaskList[i].ResultList[0].IsSelected = false;
                                        SelectedTaskType.ScanedTaskList[i].ResultList[SelectedTaskType.ScanedTaskList[i].FoundResultList.Count].IsSelected = true;
                                    }
                                }
                            }
                            // The entries now live only in ResultList, and the split lists start
                            // empty so a later switch back fills them afresh.
                            SelectedTaskType.ScanedTaskList[i].FoundResultList = new ObservableCollection<TaskResultInfo>();
                            SelectedTaskType.ScanedTaskList[i].LeftResultList = new ObservableCollection<TaskResultInfo>();
                        }
                        else
                        {
                            if (SelectedTaskType.ScanedTaskList[i].ResultList.Count > 0)
                            {
                                for (int j = 0; j < SelectedTaskType.ScanedTaskList[i].ResultList.Count; j++)
                                {
                                    // Every entry is deselected first, so after the split only the
                                    // first entry of each list ends up selected.
                                    SelectedTaskType.ScanedTaskList[i].ResultList[j].IsSelected = false;
                                }
                                for (int j = 0; j < SelectedTaskType.ScanedTaskList[i].ResultList.Count; j++)
                                {
                                    TaskResultInfo temp = new TaskResultInfo();
                                    temp = SelectedTaskType.ScanedTaskList[i].ResultList[j];
                                    if (SelectedTaskType.ScanedTaskList[i].ResultList[j].TaskResultInstance.ResultType == TaskResultTypes.AsFoundResult)
                                    {
                                        SelectedTaskType.ScanedTaskList[i].FoundResultList.Add(temp);
                                        SelectedTaskType.ScanedTaskList[i].FoundResultList[0].IsSelected = true;
                                    }
                                    if (SelectedTaskType.ScanedTaskList[i].ResultList[j].TaskResultInstance.ResultType == TaskResultTypes.AsLeftResult)
                                    {
                                        SelectedTaskType.ScanedTaskList[i].LeftResultList.Add(temp);
                                        SelectedTaskType.ScanedTaskList[i].LeftResultList[0].IsSelected = true;
                                    }
                                }
                                // ResultList is emptied after the split so that a later switch
                                // back rebuilds it without duplicates.
                                SelectedTaskType.ScanedTaskList[i].ResultList = new ObservableCollection<TaskResultInfo>();
                            }
                        }
                    }
                }
                SelectedTaskType.SettingMode=!SelectedTaskType.SettingMode;
            }
        }

        #endregion
        #endregion
    }
}
