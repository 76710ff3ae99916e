/*
 * Reads pressure calibration tasks from an HPC calibrator device and builds the grouped task lists
 * the import assistant shows, along with the selection rules that go with them. RefreshScan starts
 * a scan: it checks that the device answers, shows the task-kind dialog, and then calls
 * GetCalibratorTaskData or GetDUTInfo. GetCalibratorTaskData loads filter settings from an INI
 * file. It then starts a background thread that queries each chosen instrument category through
 * ShowBriefInfo and adds one ScanedTaskType per category to UUTTypeList through DispatcherInvoke.
 * On the same thread it runs ModeRead, reads every task's result headers with readTask, and marks
 * headers that were already imported. IsReadingData is the shared busy flag: the scan, single-task
 * reads and readTask all check or set it, and it decides which caller closes the device
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Cal2.Core.Interfaces;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.HPCTask;
using Cal2.Wpf.Modules.UUT.Views;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region Public methods

        /// <summary>
        /// 当前的数据视图进行排序，并且按照着GroupName进行分类
        /// </summary>
        /// <param name="lcv"></param>
        /// <param name="groupingPropertyName"></param>
        /// <param name="orderPropertyName"></param>
        private void RefreshData(ListCollectionView lcv, string groupingPropertyName, string orderPropertyName, IValueConverter converter = null)
        {
            // Clears the current position first, so that MoveCurrentToFirst below lands on the
            // first item of the order produced by the new sort and group descriptions.
            lcv.MoveCurrentToPosition(-1);
            //add sorting
            lcv.SortDescriptions.Add(new System.ComponentModel.SortDescription(orderPropertyName, System.ComponentModel.ListSortDirection.Ascending));
            //add groupname
            lcv.GroupDescriptions.Add(new PropertyGroupDescription(groupingPropertyName, converter));
            // Numbering follows the view's order, sorted and then grouped, not the order of the
            // source collection. For example, items whose sort keys are C, A, B receive 1 for A, 2
            // for B and 3 for C.
            lcv.MoveCurrentToFirst();
            // Each call adds one more sort description and one more group description to the view.
            // The count restarts at 1 on every call.
            int i = 0;

            //计算每条序号
            while (lcv.CurrentItem != null)
            {
                // Items that do not implement ISequencedObject end the numbering. Items after the
                // first such item keep whatever SequenceNumber they already had.
                ISequencedObject o = lcv.CurrentItem as ISequencedObject;

                if (o == null)
                    break;

                // Pre-increment makes the first item 1, not 0.
                o.SequenceNumber = ++i;

                // MoveCurrentToNext returns false after the last item, which ends the loop once
                // every item has been visited.
                if (!lcv.MoveCurrentToNext())
                    break;
            }
        }

        /// <summary>
        /// 获取压力校准源任务数据（设备控制）
        /// </summary>
        public void GetCalibratorTaskData()
        {
            // Any exception thrown while preparing the query or starting the thread is swallowed
            // here. The flags set just below stay as they were set.
            try
            {
                // IsReadingData stays true until the background thread finishes. While it is true,
                // RefreshScan and MySelectedTaskRead return early, and readTask does not close the
                // device itself.
                IsNotSelectedDevice = false;
                IsReadingData = true;

                #region 查询条件
                // These locals are captured by the thread lambda below. When the INI file is
                // missing, every category stays unselected and no time or count filter applies:
                // empty strings and a count of 0.
                bool IsSelectedDial = false;
                bool IsSelectedDigital = false;
                bool IsSelectedTransmitter = false;
                bool IsSelectedSwitch = false;
                bool IsSelectedIPConverter = false;
                bool IsEnableUpdateTime = false;
                bool IsEnableCreateTime = false;
                bool IsEnableLatestCount = false;
                string createStartTime = string.Empty;
                string createEndTime = string.Empty;
                string updateStartTime = string.Empty;
                string updateEndTime = string.Empty;
                int latestCount = 0;               

                // Clears the previous scan's groups, so the thread starts adding into an empty
                // list.
                UUTTypeList.Clear();

                // bool.Parse and int.Parse throw on a missing or malformed value. The catch below
                // then stops reading at that key: values parsed before it are kept, and the rest
                // keep their defaults. For example, if IsSelectedDial parses as true and the next
                // key is absent, only the dial category is queried.
                try
                {
                    if (System.IO.File.Exists(Cal2FileSystem.Instance.ImportHPCTaskAssistFile))
                    {
                        IsSelectedDial = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDial"));
                        IsSelectedDigital = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDigital"));
                        IsSelectedTransmitter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedTransmitter"));
                        IsSelectedSwitch = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedSwitch"));
                        // The key names are read exactly as written here and must match the keys
                        // stored in the INI file character for character.
                        IsSelectedIPConverter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedIPConveretr"));
                        IsEnableUpdateTime = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableUpdateTime"));
                        IsEnableCreateTime = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableCreateTime"));
                        IsEnableLatestCount = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableLatestCount"));

                        // Date ranges are read only when their enable flag is set. Otherwise they
                        // stay empty strings and are passed to the query as empty.
                        if (IsEnableCreateTime)
                        {
                            createStartTime = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "CreateStartTimes");
                            createEndTime = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "CreateEndTimess");
                        }

                        if (IsEnableUpdateTime)
                        {
                            updateStartTime = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "UpdateStartTimes");
                            updateEndTime = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "UpdateEndTimes");
                        }

                        // latestCount stays 0 unless the latest-count option is enabled and its
                        // value parses as an integer.
                        if(IsEnableLatestCount)
                        {
                            latestCount = int.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "LatestCounts"));
                        }
                    }
                }
                catch
                {
                }

                #endregion

                // Every device query, the result-header reads and the import checks run on this
                // thread. Only the changes to UUTTypeList and to the selected type are marshalled
                // through DispatcherInvoke.
                ReadDataThr = new Thread(() =>
                {
                    //指针式压力表
                    if (IsSelectedDial)
                    {
                        // Dial gauges are queried as one category first. They may then be split
                        // into ordinary and precision groups below.
                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE;
                        scanType.ScanedUUTType.ResxName = "TASKIMPORTASSISTANT_DIALPRESSUREGAUGE";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DIALPRESSUREGAUGE");

                        DIQueryInstumentConditions myCondition = new DIQueryInstumentConditions();
                        List<InstrumentCategory> list = new List<InstrumentCategory>();
                        list.Add(InstrumentCategory.PrecisionPressureDial);
                        // The null checks turn any null returned by ReadINIValue into an empty
                        // string before the strings reach the query conditions.
                        myCondition = new DIQueryInstumentConditions(list, createStartTime == null ? string.Empty : createStartTime, createEndTime == null ? string.Empty : createEndTime,
                            updateStartTime == null ? string.Empty : updateStartTime, updateEndTime == null ? string.Empty : updateEndTime, latestCount);
                        // ShowBriefInfo returns the tasks sorted by instrument update time, newest
                        // first. TaskCounts copies the count so the group header can show it.
                        scanType.ScanedTaskList = ShowBriefInfo(myCondition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;

                        // For this company, or when no dial tasks were found, all dial tasks stay
                        // in a single group under the dial resource name, and no split by accuracy
                        // is made.
                        if (ACalProductInfo.Company == CompanyName.TALTERIO || scanType.TaskCounts == 0)
                        {
                            // UUTTypeList is bound to the view, so the add is dispatched rather
                            // than done on this background thread.
                            DispatcherInvoke(new System.Action(() =>
                            {
                                UUTTypeList.Add(scanType);
                            }));
                        }
                        else
                        {
                            //拆分 普表 精密表
                            ObservableCollection<ScanedTask> listdail = new ObservableCollection<ScanedTask>();//普表
                            // Tasks whose TaskInstrument is null go into neither list, so they are
                            // dropped from the dial results in this branch.
                            ObservableCollection<ScanedTask> listprecise = new ObservableCollection<ScanedTask>();//精密表
                            foreach (ScanedTask st in scanType.ScanedTaskList)
                            {                          
                                DIInstrumentPressure pressInstrument = null;
                                pressInstrument = st.TaskInstrument;
                                if (pressInstrument != null)
                                {
                                    DIInstrumentPressureDialGauge myPressInstrument = pressInstrument as DIInstrumentPressureDialGauge;
                                    // The split is made on full-scale accuracy. A gauge rated 1.6
                                    // goes to the ordinary list and one rated 0.4 goes to the
                                    // precision list. An instrument that is not a
                                    // DIInstrumentPressureDialGauge also counts as ordinary.
                                    if (myPressInstrument == null || myPressInstrument.AccuracyFS >= 1f)
                                    {
                                        listdail.Add(st);
                                    }
                                    else
                                    { 
                                        listprecise.Add(st);
                                    }
                                }                             
                            }
                            // A sub-group is added only when it has tasks, so the split can
                            // produce zero, one or two dial groups.
                            if (listdail.Count > 0)
                            {
                                ScanedTaskType scanTypeDail = new ScanedTaskType();
                                scanTypeDail.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE;
                                scanTypeDail.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DIALPRESSUREGAUGE";
                                scanTypeDail.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIALPRESSUREGAUGE");
                                scanTypeDail.ScanedTaskList = listdail;
                                scanTypeDail.TaskCounts = listdail.Count;
                                DispatcherInvoke(new System.Action(() =>
                                {
                                    UUTTypeList.Add(scanTypeDail);
                                }));
                            }
                            if (listprecise.Count > 0)
                            {
                                ScanedTaskType scanTypePrecise = new ScanedTaskType();
                                // The precision group uses its own UUT type ID. ModeRead later
                                // looks up the matching profile with that ID.
                                scanTypePrecise.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE;
                                scanTypePrecise.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRECISEDIALPRESSUREGAUGE";
                                scanTypePrecise.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRECISEDIALPRESSUREGAUGE");
                                scanTypePrecise.ScanedTaskList = listprecise;
                                scanTypePrecise.TaskCounts = listprecise.Count;
                                DispatcherInvoke(new System.Action(() =>
                                {
                                    UUTTypeList.Add(scanTypePrecise);
                                }));
                            }
                        }
                    }

                    //数显式压力计
                    if (IsSelectedDigital)
                    {
                        // The digital, transmitter, switch and I/P converter categories each
                        // follow the same pattern: query one category with the shared filters,
                        // then add one group even when it has no tasks.
                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");

                        DIQueryInstumentConditions myCondition = new DIQueryInstumentConditions();
                        List<InstrumentCategory> list = new List<InstrumentCategory>();
                        list.Add(InstrumentCategory.DigitialPressureDial);
                        // Every category shares the same creation and update date ranges and the
                        // same latest-count limit read from the INI file.
                        myCondition = new DIQueryInstumentConditions(list, createStartTime == null ? string.Empty : createStartTime,
                            createEndTime == null ? string.Empty : createEndTime, updateStartTime == null ? string.Empty : updateStartTime,
                            updateEndTime == null ? string.Empty : updateEndTime, latestCount);
                        scanType.ScanedTaskList = ShowBriefInfo(myCondition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        // Unlike the dial branch, this group is added even with zero tasks, so an
                        // empty category still shows up in the list.
                        DispatcherInvoke(new System.Action(() =>
                        {
                            UUTTypeList.Add(scanType);
                        }));
                    }

                    //压力变送器
                    if (IsSelectedTransmitter)
                    {
                        // Pressure transmitters use the same query pattern and filters as the
                        // digital gauges above.
                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_TRANSMITTER;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURETRANSMITTER";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");

                        DIQueryInstumentConditions myCondition = new DIQueryInstumentConditions();
                        List<InstrumentCategory> list = new List<InstrumentCategory>();
                        list.Add(InstrumentCategory.PressureTransmitter);
                        myCondition = new DIQueryInstumentConditions(list, createStartTime == null ? string.Empty : createStartTime, createEndTime == null ? string.Empty : createEndTime,
                            updateStartTime == null ? string.Empty : updateStartTime, updateEndTime == null ? string.Empty : updateEndTime, latestCount);
                        scanType.ScanedTaskList = ShowBriefInfo(myCondition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        DispatcherInvoke(new System.Action(() =>
                        {
                            UUTTypeList.Add(scanType);
                        }));
                    }

                    //压力开关
                    if (IsSelectedSwitch)
                    {
                        // Pressure switches use the same query pattern and filters as the digital
                        // gauges above.
                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_SWITCHES;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURESWITCHES";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");

                        DIQueryInstumentConditions myCondition = new DIQueryInstumentConditions();
                        List<InstrumentCategory> list = new List<InstrumentCategory>();
                        list.Add(InstrumentCategory.PressureSwitches);
                        myCondition = new DIQueryInstumentConditions(list, createStartTime == null ? string.Empty : createStartTime, createEndTime == null ? string.Empty : createEndTime,
                            updateStartTime == null ? string.Empty : updateStartTime, updateEndTime == null ? string.Empty : updateEndTime, latestCount);
                        scanType.ScanedTaskList = ShowBriefInfo(myCondition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        DispatcherInvoke(new System.Action(() =>
                        {
                            UUTTypeList.Add(scanType);
                        }));
                    }

                    //IP转换器
                    if (IsSelectedIPConverter)
                    {
                        // I/P converters use the same query pattern and filters as the digital
                        // gauges above.
                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_IPCONVERTERS;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_IPCONVERTERS";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");

                        DIQueryInstumentConditions myCondition = new DIQueryInstumentConditions();
                        List<InstrumentCategory> list = new List<InstrumentCategory>();
                        list.Add(InstrumentCategory.IPConverter);
                        myCondition = new DIQueryInstumentConditions(list, createStartTime == null ? string.Empty : createStartTime, createEndTime == null ? string.Empty : createEndTime, 
                            updateStartTime == null ? string.Empty : updateStartTime, updateEndTime == null ? string.Empty : updateEndTime, latestCount);
                        scanType.ScanedTaskList = ShowBriefInfo(myCondition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        DispatcherInvoke(new System.Action(() =>
                        {
                            UUTTypeList.Add(scanType);
                        }));
                    }
                    // Must run before the result headers are read, because readTask sorts headers
                    // into lists according to the SettingMode that ModeRead assigns to each group.
                    ModeRead();
                    #region 判断压力校准源里的标校记录是否已经导入
                    // Each header is checked against the import record for GetFilePath by its
                    // result ID.
                    using (Cal2Context dataContext = Cal2Context.CreateInstance(false))
                    {
                        foreach (ScanedTaskType taskType in UUTTypeList)
                        {
                            // readTask reads SettingMode from SelectedTaskType, so the current
                            // group is made the selected type before its tasks are read.
                            SelectedTaskType = taskType;
                            foreach (ScanedTask theTask in taskType.ScanedTaskList)
                            {
                                // IsReadingData is still true here, so readTask leaves the device
                                // open, and the connection is closed once after all tasks.
                                readTask(theTask);

                                foreach (TaskResultInfo tri in theTask.ResultList)
                                {
                                    // Every entry in the combined list is marked selected, and
                                    // entries already imported are then deselected and flagged.
                                    // This replaces the single default selection readTask makes in
                                    // ResultList.
                                    tri.IsSelected = true;
                                    // The as-left and as-found lists below only get imported
                                    // entries deselected. Their other selection state is left as
                                    // readTask set it.
                                    if (TestResultImportHelper.IsImported(this.GetFilePath, tri.ID))
                                    {
                                        tri.Imported = true;
                                        tri.IsSelected = false;
                                    }
                                }

                                // Handles the as-left headers that readTask separates out when the
                                // group is in setting mode.
                                foreach (TaskResultInfo tri in theTask.LeftResultList)
                                {
                                    if (TestResultImportHelper.IsImported(this.GetFilePath, tri.ID))
                                    {
                                        tri.Imported = true;
                                        tri.IsSelected = false;
                                    }
                                }

                                // Handles the as-found headers that readTask separates out when
                                // the group is in setting mode.
                                foreach (TaskResultInfo tri in theTask.FoundResultList)
                                {
                                    if (TestResultImportHelper.IsImported(this.GetFilePath, tri.ID))
                                    {
                                        tri.Imported = true;
                                        tri.IsSelected = false;
                                    }
                                }
                            }
                        }
                    }
                    #endregion

                    // Closes the connection once, after all categories and all result headers have
                    // been read.
                    HPCdeviceInstance.Close();

                    // Clears the busy flag so RefreshScan and MySelectedTaskRead accept requests
                    // again.
                    IsReadingData = false;
                    StatusFlag = 1;

                    // When no group was added, IsHasTask and IsEnableImportTask keep their earlier
                    // values and no type is selected.
                    if (UUTTypeList != null && UUTTypeList.Count > 0)
                    {
                        IsHasTask = true;
                        // At this point IsReadingData is false and IsHasTask is true, so this
                        // always evaluates to true.
                        IsEnableImportTask = IsReadingData == true || IsHasTask == false ? false : true;
                        DispatcherInvoke(new System.Action(() =>
                        {
                            // Selects the first group so that the view shows its tasks straight
                            // away.
                            SelectedTaskType = UUTTypeList[0];
                        }));
                    }
                });
                // As a background thread, the scan does not keep the process alive when the
                // application exits.
                ReadDataThr.IsBackground = true;
                ReadDataThr.Start();
            }
            catch
            {
            }
        }

        //查询当前模式
        private void ModeRead()
        {
            // Decides per group whether its settings are shown and whether its results are split
            // into separate as-found and as-left lists. Groups with no default profile are left
            // unchanged.
            if (this.UUTTypeList != null && UUTTypeList.Count > 0)
            {
                for (int i = 0; i < UUTTypeList.Count; i++)
                {
                    UUTType myType = new UUTType();
                    // Matches on UUTTypeID against the uutTypeList field. When there is no match,
                    // myType is null and is passed to the profile lookup as it is.
                    myType = this.uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeList[i].ScanedUUTType.UUTTypeID).FirstOrDefault();
                    UUTConfiguration froupInfo = UUTProfileDAO.GetDefaultUUTProfile(myType);
                    if (froupInfo == null)
                        continue;
                    // Only JJG-standard profiles follow the global calibration-mode switch. Every
                    // other standard always turns setting mode and its visibility on.
                    if (froupInfo.StandardType == IndustryStandardType.JJG)
                    {
                        // For JJG profiles, setting mode and its visibility both follow
                        // GlobalParam.IsCalibrationMode: on when it is true, off when it is false.
                        bool mode = GlobalParam.Instance.IsCalibrationMode;
                        if (!mode)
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
        //判断当前标校任务类型
        private void SelectTypeChanged()
        {
            // Runs when the selected group changes. With no selected group, nothing happens.
            if (SelectedTaskType != null)
            {
                // Mirrors the group's SettingMode into IsSwitchMode. SaveModeChanged compares the
                // two to detect a user change.
                IsSwitchMode = SelectedTaskType.SettingMode;
                // While an import is running, the current task selection is kept. Otherwise the
                // first task of the new group is selected, and an empty group leaves
                // MySelectedTask as it was.
                if (!IsImportTask)
                {
                    if (SelectedTaskType.ScanedTaskList.Count > 0)
                    {
                        MySelectedTask = SelectedTaskType.ScanedTaskList[0];
                    }
                }
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// 重新扫描并读取HPC设备任务校准器中的数据
        /// </summary>
        private void RefreshScan()
        {
            // With no device instance, only a message is shown and IsReadingData is left
            // unchanged.
            if (HPCdeviceInstance != null)
            {
                // A scan already in progress, or an import running, makes a second request do
                // nothing.
                if (IsReadingData)
                {
                    return;
                }
                if (IsImportTask)
                {
                    return; 
                }
                // Set before the device check so that a repeated click during the check or the
                // dialog returns at the guard above.
                IsReadingData = true;

                // Checks that the calibrator answers. When it does not, the user is told to check
                // the connection and power, and the task list is emptied.
                bool result = HPCdeviceInstance.IsExist();
                if (result)//连接成功
                {
                    // The dialog view model is built from the current QueryDUT value. The branch
                    // below follows QueryTask and QueryDUT after the dialog closes.
                    TaskKindSelectViewModel test = new TaskKindSelectViewModel(QueryDUT);
                    // A result other than true counts as cancel: the busy flag is cleared and the
                    // device is closed.
                    if (ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.HPCTaskImportAssistant.TaskKindSelectView", test).Value)
                    {
                        // Copies the dialog's save-DUT choice before the read starts.
                        SaveDUTWhileSaveRecord = test.SaveDUTWhileSaveRecord;
                        // Assigns a fresh collection before the read, so any earlier groups are
                        // dropped from the view.
                        if (this.QueryTask)
                        {
                            UUTTypeList = new ObservableCollection<ScanedTaskType>();
                            GetCalibratorTaskData();
                        }
                        else if(this.QueryDUT)
                        {
                            // The DUT branch passes the dialog view model on, and IsReadingData is
                            // cleared by that path rather than here.
                            GetDUTInfo(test);
                        }

                    }
                    else
                    {
                        // Cancelling the dialog ends the attempt. The flags are reset and the
                        // device opened by IsExist is closed.
                        IsReadingData = false;
                        StatusFlag = 1;
                        HPCdeviceInstance.Close();
                    }
                }
                else
                {
                    // Shown when the device does not answer.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
                    IsNotSelectedDevice = true;
                    // Replaces the list with an empty one, so no task from an earlier scan is left
                    // showing after a failed connection.
                    UUTTypeList = new ObservableCollection<ScanedTaskType>();
                    IsReadingData = false;
                    StatusFlag = 1;
                }
            }
            else
            {
                // Shown when no device instance exists. Both the no-device text and the connection
                // hint are joined on separate lines.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTSCANDEVICE") + "\r\n" + LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
            }
        }

        /// <summary>
        /// 根据类型条件查询出所有任务的简要信息实例
        /// </summary>
        /// <param name="mycondition"></param>
        /// <returns></returns>
        private ObservableCollection<ScanedTask> ShowBriefInfo(DIQueryInstumentConditions mycondition)
        {
            // Returns an empty collection when there is no device, or when the query returns null
            // or nothing.
            List<DIInstrumentBriefInfo> list = new List<DIInstrumentBriefInfo>();
            List<ScanedTask> mytaskList = new List<ScanedTask>();
            if (HPCdeviceInstance != null)
            {
                // Fetches the brief entries matching the category and filters. Then each entry's
                // full instrument is fetched one by one below.
                list = GetAllTasksBriefInfo(HPCdeviceInstance, mycondition);
                if (list != null && list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        ScanedTask task = new ScanedTask();
                        iResponse<DIInstrument> instrumentRes = GetTaskInstrument(list[i].InstrumentID);
                        // Entries whose instrument cannot be fetched are skipped. RankNumber still
                        // comes from the entry's position in the device list, so ranks can have
                        // gaps: with three entries where the second fails, the ranks are 1 and 3.
                        if (instrumentRes == null)
                            continue;
                        // Instruments that are not DIInstrumentPressure end up with a null
                        // TaskInstrument here.
                        task.TaskInstrument = instrumentRes.Result as DIInstrumentPressure;
                        // RankNumber records the order the device returned the entries in. The
                        // list is re-sorted below by the instrument's update time, newest first,
                        // so the displayed order can differ from the ranks.
                        task.RankNumber = i + 1;
                        mytaskList.Add(task);
                    }
                }
            }
            //根据InstrumentUpdatetime进行排序
            mytaskList = mytaskList.OrderByDescending(t => t.TaskInstrument.UpdateTime).ToList();

            // Wrapped in an ObservableCollection so the view can bind to it directly.
            return new ObservableCollection<ScanedTask>(mytaskList);
        }

        /// <summary>
        /// 选择的任务名称
        /// </summary>
        private void SelectedTaskName()
        {
            // Toggles the clicked task only when exactly one row is selected, which
            // TaskSelectionChanged records in IsEnableEdit.
            if (MySelectedTask != null)
            {
                if (IsEnableEdit)
                {
                    // A task with IsFirstCheckFlag set is not toggled on this call. The flag is
                    // cleared below, so the next call toggles it.
                    if (!MySelectedTask.IsFirstCheckFlag)
                    {
                        // After the toggle, IsAllSelected is recalculated from every task in the
                        // selected group.
                        MySelectedTask.IsSelected = !MySelectedTask.IsSelected;
                        // Stops at the first unselected task and clears IsAllSelected. In that
                        // case IsFirstCheckFlag is not reset, because the method returns before
                        // reaching that line.
                        for (int i = 0; i < SelectedTaskType.ScanedTaskList.Count; i++)
                        {
                            if (!SelectedTaskType.ScanedTaskList[i].IsSelected)
                            {
                                SelectedTaskType.IsAllSelected = false;
                                return;
                            }
                        }
                        // Reached only when every task is selected, and also when the group has no
                        // tasks.
                        SelectedTaskType.IsAllSelected = true;
                    }
                    // Reached after a full-selection check, and when the first-check flag skipped
                    // the toggle.
                    MySelectedTask.IsFirstCheckFlag = false;
                }
            }
        }
        /// <summary>
        /// 传入SelectionChangedEventArgs-e,复制选择项集合
        /// </summary>
        /// <param name="e"></param>
        private void TaskSelectionChanged(SelectionChangedEventArgs e)
        {

            // Builds a new collection on each change. The event source must be a DataGrid for the
            // casts below to work.
            mySelectedTasks = new ObservableCollection<ScanedTask>();
            // Copies the grid's current selection in selection order.
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                mySelectedTasks.Add((ScanedTask)(e.Source as DataGrid).SelectedItems[i]);
            }
            // Editing a single task's check state is allowed only when exactly one row is
            // selected. Zero rows or several rows turn it off.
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
        /// 查询当前HPCTask
        /// </summary>
        /// <param name="e"></param>
        public void SaveModeChanged(RoutedEventArgs e)
        {
            // Acts only when the switch state differs from the group's SettingMode, so repeated
            // events with no change do nothing.
            if (IsSwitchMode != SelectedTaskType.SettingMode)
            {
                // After ModeSwitch runs, the settings visibility flag is set to the opposite of
                // the group's SettingMode as it stands at that point.
                ModeSwitch();
                // A false SettingMode shows the settings panel, and a true one hides it.
                if (!SelectedTaskType.SettingMode)
                {
                    IsSettingVisibelFlag = true;
                }
                else
                {
                    IsSettingVisibelFlag = false;
                }
            }
        }

        /// <summary>
        /// 当前HPC任务的读取
        /// </summary>
        public void MySelectedTaskRead()
        {
            // Ignored while a scan or another read is running.
            if (IsReadingData) return;
            if (HPCdeviceInstance != null)
            {
                if (MySelectedTask != null)
                {
                    // Reads the selected task's result headers off the UI thread. Because
                    // IsReadingData is false on entry, readTask closes the device itself when it
                    // finishes.
                    Thread ReadTaskThr = new Thread(() =>
                    {
                        readTask(MySelectedTask);
                    });
                    // As a background thread, the read does not keep the process alive when the
                    // application exits.
                    ReadTaskThr.IsBackground = true;
                    ReadTaskThr.Start();
                }
            }
        }

        /// <summary>
        /// 根据任务实例信息查询该任务内所有测试结果的头信息，并给ScanedTask中的TaskResultInfo赋值
        /// </summary>
        /// <param name="mytask"></param>
        private void readTask(ScanedTask mytask)
        {
            // Each task is read from the device at most once. IsHaveReadTask is set even when no
            // headers come back, so a task without results is not queried again.
            if (!mytask.IsHaveReadTask)
            {
                // Saves the caller's busy state. Only a call that was not already inside a read
                // clears the flag and closes the device at the end.
                bool wasReading = IsReadingData;
                IsReadingData = true;
                // This is a device round trip. The device connection is closed again at the end of
                // each standalone read, so every such read reopens it.
                List<DITestResultInfoHeader> resultHeaderList = GetInstrumentResultHeader(HPCdeviceInstance, mytask.TaskInstrument.Id);
                // When no headers are returned, all result lists stay as they are, and the task is
                // still marked as read.
                if (resultHeaderList.Count > 0)
                {
                    // List1 collects as-found headers and List2 collects as-left headers. They are
                    // used only when the group is not in setting mode.
                    List<TaskResultInfo> List1 = new List<TaskResultInfo>();
                    List<TaskResultInfo> List2 = new List<TaskResultInfo>();
                    for (int i = 0; i < resultHeaderList.Count; i++)
                    {
                        TaskResultInfo newTaskInfo = new TaskResultInfo();
                        newTaskInfo.TaskResultInstance = resultHeaderList[i];
                        // In setting mode, as-found and as-left headers go to separate lists, and
                        // the first entry of each list is selected. Otherwise both kinds are
                        // merged into ResultList below.
                        if (this.SelectedTaskType.SettingMode)
                        {
                            // Headers whose type is neither as-found nor as-left are not added to
                            // any list.
                            if (resultHeaderList[i].ResultType == TaskResultTypes.AsFound)
                            {
                                newTaskInfo.ResultType = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_ASFOUND");
                                newTaskInfo.ResultName = resultHeaderList[i].ExecuteDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                                DispatcherInvoke(new System.Action(() =>
                                {
                                    mytask.FoundResultList.Add(newTaskInfo);
                                    // The first entry is marked again on every add, so the first
                                    // header of each kind stays selected.
                                    mytask.FoundResultList[0].IsSelected = true;
                                }));
                            }
                            if (resultHeaderList[i].ResultType == TaskResultTypes.AsLeft)
                            {
                                newTaskInfo.ResultType = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_ASLEFT");
                                newTaskInfo.ResultName = resultHeaderList[i].ExecuteDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                                DispatcherInvoke(new System.Action(() =>
                                {
                                    mytask.LeftResultList.Add(newTaskInfo);
                                    mytask.LeftResultList[0].IsSelected = true;
                                }));
                            }
                        }
                        else
                        {
                            if (resultHeaderList[i].ResultType == TaskResultTypes.AsFound)
                            {
                                newTaskInfo.ResultType = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_ASFOUND");
                                newTaskInfo.ResultName = resultHeaderList[i].ExecuteDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                                List1.Add(newTaskInfo);
                            }
                            if (resultHeaderList[i].ResultType == TaskResultTypes.AsLeft)
                            {
                                newTaskInfo.ResultType = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_ASLEFT");
                                newTaskInfo.ResultName = resultHeaderList[i].ExecuteDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                                List2.Add(newTaskInfo);
                            }
                        }
                    }
                    // The merged list holds all as-found headers first, then all as-left headers,
                    // each in the order the device returned them.
                    if (!this.SelectedTaskType.SettingMode)
                    {
                        if (List1.Count > 0)
                        {
                            // Each add marks index 0, so the first as-found entry is the default
                            // selection.
                            for (int k = 0; k < List1.Count; k++)
                            {
                                TaskResultInfo info = new TaskResultInfo();
                                // A copy of the reference is taken per loop pass, so each
                                // dispatched action adds its own entry.
                                info = List1[k];
                                DispatcherInvoke(new System.Action(() =>
                                {
                                    mytask.ResultList.Add(info);
                                    mytask.ResultList[0].IsSelected = true;
                                }));
                            }

                        }
                        if (List2.Count > 0)
                        {
                            for (int k = 0; k < List2.Count; k++)
                            {
                                TaskResultInfo info = new TaskResultInfo();
                                info = List2[k];
                                DispatcherInvoke(new System.Action(() =>
                                {
                                    mytask.ResultList.Add(info);
                                    if (List1.Count == 0)
                                    {
                                        mytask.ResultList[0].IsSelected = true;
                                    }
                                    else
                                    {
                                        // Compares only the first header of each kind. For
                                        // example, with two as-found entries at indexes 0 and 1
                                        // and one as-left entry at index 2, an as-left time of
                                        // 10:00 against an as-found time of 09:00 moves the
                                        // selection from index 0 to index 2.
                                        if (List2[0].TaskResultInstance.ExecuteDateTime >= List1[0].TaskResultInstance.ExecuteDateTime)
                                        {
                                            mytask.ResultList[0].IsSelected = false;
                                            // Index List1.Count is where the first as-left entry
                                            // sits, right after all the as-found entries.
                                            mytask.ResultList[List1.Count].IsSelected = true;
                                        }
                                    }
                                }));
                            }
                        }
                    }                   
                }
                // Marks the task as read, so later calls for the same task skip the device round
                // trip.
                mytask.IsHaveReadTask = true;
                // When called from inside the full scan, the flag and the connection are left for
                // the scan thread, which closes the device once after all tasks.
                if (!wasReading)
                {
                    IsReadingData = false;
                    StatusFlag = 1;
                    // Closes the connection that this standalone read opened.
                    HPCdeviceInstance.Close();
                }
            }
        }

        #endregion
    }
}
