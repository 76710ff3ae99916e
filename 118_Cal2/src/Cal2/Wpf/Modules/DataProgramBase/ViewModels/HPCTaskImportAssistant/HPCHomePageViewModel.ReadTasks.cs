/*
 * Loads calibration tasks from the connected HPC device into UUTTypeList, grouped by instrument
 * category. It also controls how each task's as-found and as-left result headers are laid out.
 * GetCalibratorTaskData reads filter settings from the INI file named by ImportHPCTaskAssistFile.
 * It then queries each enabled category on a background thread through ShowBriefInfo, posts one or
 * more ScanedTaskType entries to the UI thread, and calls ModeRead to set each entry's SettingMode
 * from its default profile. readTask fetches one task's result headers on demand and places them
 * in FoundResultList and LeftResultList, or in one combined ResultList, depending on SettingMode;
 * ModeSwitch moves already-read results between these two layouts and flips SettingMode.
 * IsReadingData is raised while a scan or read runs and cleared with StatusFlag set to 1 when it
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.ComponentModel.Composition;

using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using System.Windows.Controls;
using System.Collections.ObjectModel;

using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Devices;
using Cal2.Wpf.Business;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.Wpf.Business.Base;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCHomePageViewModel : Wpf.ModuleBase.EmbedTools.EmbedToolViewModel
    {
        /// <summary>
        /// 读取主控版数据，并且读取任务列表
        /// </summary>
        public void GetCalibratorTaskData()
        {
            // This try only covers building and starting the reader thread; code inside the thread
            // body runs after Start returns and is outside it.
            try
            {
                // The view is marked busy before the thread starts; the thread clears
                // IsReadingData once all enabled categories have been queried.
                IsNotSelectedDevice = false;
                IsReadingData = true;
                // Every category and filter defaults to off, so with no INI file the thread
                // queries nothing and adds no entry to UUTTypeList.
                bool IsSelectedDial = false;//压力表
                bool IsSelectedDigital = false;//数字压力表
                bool IsSelectedTransmitter = false;//压力变送器
                bool IsSelectedSwitch = false;//压力开关
                bool IsSelectedIPConverter = false;//电气转换器
                bool IsEnableUpdateTime = false;//是否启用修改时间筛选
                bool IsEnableCreateTime = false;//是否启用新建时间筛选
                bool IsEnableLatestCount = false;//是否启用最新任务数目筛选

                // Disabled time filters reach the query conditions as empty strings.
                string createStartTime = string.Empty;
                string createEndTime = string.Empty;

                string updateStartTime = string.Empty;
                string updateEndTime = string.Empty;

                // Stays 0 unless the latest-count filter is enabled and LatestCounts parses as an
                // integer.
                int latestCount = 0;
                //获得配置文件的值，决定查询的功能（如 查询压力表、电子压力表、压力变送器、压力开关）
                try
                {
                    // Keys are read in order inside one try, and a failed bool.Parse or int.Parse
                    // jumps to the empty catch. That value and every later one stay at their
                    // defaults, while earlier values keep what was read. For example, a
                    // non-boolean IsSelectedSwitch keeps Dial, Digital and Transmitter as read but
                    // leaves the IP converter, all time filters and the count off, and P06Prefix
                    // unchanged.
                    if (System.IO.File.Exists(ModuleBase.Cal2FileSystem.Instance.ImportHPCTaskAssistFile))
                    {
                        IsSelectedDial = bool.Parse(Util.INIFile.ReadINIValue(ModuleBase.Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDial"));
                        IsSelectedDigital = bool.Parse(Util.INIFile.ReadINIValue(ModuleBase.Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDigital"));
                        IsSelectedTransmitter = bool.Parse(Util.INIFile.ReadINIValue(ModuleBase.Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedTransmitter"));
                        IsSelectedSwitch = bool.Parse(Util.INIFile.ReadINIValue(ModuleBase.Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedSwitch"));
                        IsSelectedIPConverter = bool.Parse(Util.INIFile.ReadINIValue(ModuleBase.Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedIPConveretr"));
                        IsEnableUpdateTime = bool.Parse(Util.INIFile.ReadINIValue(ModuleBase.Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableUpdateTime"));
                        IsEnableCreateTime = bool.Parse(Util.INIFile.ReadINIValue(ModuleBase.Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableCreateTime"));
                        IsEnableLatestCount = bool.Parse(Util.INIFile.ReadINIValue(ModuleBase.Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableLatestCount"));


                        // P06Prefix is a view-model member rather than a local, so it outlives
                        // this call; it changes only when every earlier parse succeeded.
                        P06Prefix = Util.INIFile.ReadINIValue(ModuleBase.Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "Prefix");

                        // Time bounds are kept as raw strings and passed to the query conditions
                        // without being parsed here.
                        if (IsEnableCreateTime)
                        {
                            createStartTime = Util.INIFile.ReadINIValue(ModuleBase.Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "CreateStartTimes");
                            createEndTime = Util.INIFile.ReadINIValue(ModuleBase.Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "CreateEndTimess");
                        }
                        if (IsEnableUpdateTime)
                        {
                            updateStartTime = Util.INIFile.ReadINIValue(ModuleBase.Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "UpdateStartTimes");
                            updateEndTime = Util.INIFile.ReadINIValue(ModuleBase.Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "UpdateEndTimes");
                        }

                        if (IsEnableLatestCount)
                        {
                            latestCount = int.Parse(Util.INIFile.ReadINIValue(ModuleBase.Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "LatestCounts"));
                        }
                    }
                }
                catch
                {
                }


                // Device queries run on this background thread. Each Add to UUTTypeList is posted
                // through DispatcherInvoke, and the categories are handled one after another in a
                // fixed order: dial, digital, transmitter, switch, IP converter.
                ReadDataThr = new Thread(() =>
                {
                    #region Dail压力表
                    if (IsSelectedDial)
                    {
                        // A ScanedTaskType pairs a UUT type identity (ID, resource key, localized
                        // name) with the tasks found for it and their count.
                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = 100100;
                        scanType.ScanedUUTType.ResxName = "TASKIMPORTASSISTANT_DIALPRESSUREGAUGE";
                        scanType.ScanedUUTType.Name = ModuleBase.Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DIALPRESSUREGAUGE");

                        Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions condition = new Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions();
                        List<Selbera.Comm.Devices.HPCTask.InstrumentCategory> types = new List<Selbera.Comm.Devices.HPCTask.InstrumentCategory>();
                        types.Add(Selbera.Comm.Devices.HPCTask.InstrumentCategory.Dial);

                        // One condition per category: its category list holds a single
                        // InstrumentCategory, while the time bounds and latest count are the same
                        // for every category. The empty condition built just above is replaced
                        // here.
                        condition = new Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions
                                   (types, createStartTime ?? string.Empty, createEndTime ?? string.Empty, updateStartTime ?? string.Empty, updateEndTime ?? string.Empty, latestCount);

                        // ShowBriefInfo returns an empty collection rather than null when there is
                        // no device or no result, so Count below is read directly.
                        scanType.ScanedTaskList = ShowBriefInfo(condition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        // When ACalProductInfo.Company as an int equals 200, or no dial task was
                        // found, the category is added unsplit under the
                        // TASKIMPORTASSISTANT_DIALPRESSUREGAUGE name. Otherwise the tasks are
                        // split by accuracy into up to two entries.
                        if ((int)ACalProductInfo.Company == 200 || scanType.TaskCounts == 0)
                        {
                            DispatcherInvoke(new Action(() =>
                            {
                                UUTTypeList.Add(scanType);
                            }));
                        }
                        else
                        {
                            // Accuracylt1 receives tasks whose instrument is not a
                            // DIInstrumentPressureDialGauge or has AccuracyFS of 1 or more;
                            // Accuracyeq1 receives dial gauges with AccuracyFS below 1. For
                            // example, AccuracyFS 1.6 goes to Accuracylt1 and 0.4 to Accuracyeq1.
                            ObservableCollection<ScanedTask> Accuracylt1 = new ObservableCollection<ScanedTask>();
                            ObservableCollection<ScanedTask> Accuracyeq1 = new ObservableCollection<ScanedTask>();
                            foreach (ScanedTask task in scanType.ScanedTaskList)
                            {
                                Selbera.Comm.Devices.HPCTask.DIInstrumentPressure instru = null;
                                // The full instrument record is fetched from the device by
                                // InstrumentID, once per task in list order.
                                instru = HPCdeviceInstance.GetTaskInstrument(task.TaskInstrument.InstrumentID).Result as Selbera.Comm.Devices.HPCTask.DIInstrumentPressure;
                                // Either as-cast gives null when the record is not of that type,
                                // and such a task falls into Accuracylt1.
                                Selbera.Comm.Devices.HPCTask.DIInstrumentPressureDialGauge instrumat = instru as Selbera.Comm.Devices.HPCTask.DIInstrumentPressureDialGauge;
                                if (instrumat == null || instrumat.AccuracyFS >= 1)
                                {
                                    Accuracylt1.Add(task);
                                }
                                else
                                {
                                    Accuracyeq1.Add(task);
                                }
                            }
                            // Empty groups are skipped, and since TaskCounts is above 0 here, the
                            // dial category yields one or two entries. They keep ID 100100 for
                            // Accuracylt1 and use 100110 for Accuracyeq1, which ModeRead uses to
                            // look up each default profile.
                            if (Accuracylt1.Count > 0)
                            {
                                ScanedTaskType scanTypeDail = new ScanedTaskType();
                                scanTypeDail.ScanedUUTType.UUTTypeID = 100100;
                                // This entry uses the LANG_UUTTYPE_NAME key, not the
                                // TASKIMPORTASSISTANT key of the unsplit entry, so ID 100100 can
                                // appear under two different display names.
                                scanTypeDail.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DIALPRESSUREGAUGE";
                                scanTypeDail.ScanedUUTType.Name = ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIALPRESSUREGAUGE");
                                // RankNumber values set in ShowBriefInfo are carried over
                                // unchanged, so a group can have gaps. For example, tasks ranked
                                // 1, 2 and 3, where only 2 is precise, leave Accuracylt1 with
                                // ranks 1 and 3.
                                scanTypeDail.ScanedTaskList = Accuracylt1;
                                scanTypeDail.TaskCounts = Accuracylt1.Count;
                                DispatcherInvoke(new Action(() =>
                                {
                                    UUTTypeList.Add(scanTypeDail);
                                }));
                            }
                            if (Accuracyeq1.Count > 0)
                            {
                                ScanedTaskType scanTypePrecise = new ScanedTaskType();
                                scanTypePrecise.ScanedUUTType.UUTTypeID = 100110;
                                scanTypePrecise.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRECISEDIALPRESSUREGAUGE";
                                scanTypePrecise.ScanedUUTType.Name = ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRECISEDIALPRESSUREGAUGE");
                                scanTypePrecise.ScanedTaskList = Accuracyeq1;
                                scanTypePrecise.TaskCounts = Accuracyeq1.Count;
                                DispatcherInvoke(new Action(() =>
                                {
                                    UUTTypeList.Add(scanTypePrecise);
                                }));
                            }
                        }
                    }
                    #endregion

                    #region Digital压力表
                    // The digital, transmitter, switch and IP converter categories follow the same
                    // steps as the dial case with no split. Each is added even when TaskCounts is
                    // 0, so an empty category still appears.
                    if (IsSelectedDigital)
                    {
                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = 100200;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE";
                        scanType.ScanedUUTType.Name = ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");

                        Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions condition = new Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions();
                        List<Selbera.Comm.Devices.HPCTask.InstrumentCategory> types = new List<Selbera.Comm.Devices.HPCTask.InstrumentCategory>();
                        types.Add(Selbera.Comm.Devices.HPCTask.InstrumentCategory.Digital);

                        condition = new Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions
                                    (types, createStartTime ?? string.Empty, createEndTime ?? string.Empty, updateStartTime ?? string.Empty, updateEndTime ?? string.Empty, latestCount);

                        scanType.ScanedTaskList = ShowBriefInfo(condition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        DispatcherInvoke(new Action(() =>
                        {
                            UUTTypeList.Add(scanType);
                        }));
                    }
                    #endregion

                    #region 压力变送器
                    if (IsSelectedTransmitter)
                    {
                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = 100300;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURETRANSMITTER";
                        scanType.ScanedUUTType.Name = ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");

                        Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions condition = new Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions();
                        List<Selbera.Comm.Devices.HPCTask.InstrumentCategory> types = new List<Selbera.Comm.Devices.HPCTask.InstrumentCategory>();
                        types.Add(Selbera.Comm.Devices.HPCTask.InstrumentCategory.Transmitter);

                        condition = new Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions
                                    (types, createStartTime ?? string.Empty, createEndTime ?? string.Empty, updateStartTime ?? string.Empty, updateEndTime ?? string.Empty, latestCount);

                        scanType.ScanedTaskList = ShowBriefInfo(condition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        DispatcherInvoke(new Action(() =>
                        {
                            UUTTypeList.Add(scanType);
                        }));
                    }
                    #endregion

                    #region 压力开关
                    if (IsSelectedSwitch)
                    {
                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = 100400;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURESWITCHES";
                        scanType.ScanedUUTType.Name = ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");

                        Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions condition = new Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions();
                        List<Selbera.Comm.Devices.HPCTask.InstrumentCategory> types = new List<Selbera.Comm.Devices.HPCTask.InstrumentCategory>();
                        types.Add(Selbera.Comm.Devices.HPCTask.InstrumentCategory.Switches);

                        condition = new Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions
                                    (types, createStartTime ?? string.Empty, createEndTime ?? string.Empty, updateStartTime ?? string.Empty, updateEndTime ?? string.Empty, latestCount);

                        scanType.ScanedTaskList = ShowBriefInfo(condition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        DispatcherInvoke(new Action(() =>
                        {
                            UUTTypeList.Add(scanType);
                        }));
                    }
                    #endregion

                    #region 电器转换器
                    if (IsSelectedIPConverter)
                    {
                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = 1001100;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_IPCONVERTERS";
                        scanType.ScanedUUTType.Name = ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");

                        Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions condition = new Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions();
                        List<Selbera.Comm.Devices.HPCTask.InstrumentCategory> types = new List<Selbera.Comm.Devices.HPCTask.InstrumentCategory>();
                        types.Add(Selbera.Comm.Devices.HPCTask.InstrumentCategory.IPConverters);

                        condition = new Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions
                                    (types, createStartTime ?? string.Empty, createEndTime ?? string.Empty, updateStartTime ?? string.Empty, updateEndTime ?? string.Empty, latestCount);

                        scanType.ScanedTaskList = ShowBriefInfo(condition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        DispatcherInvoke(new Action(() =>
                        {
                            UUTTypeList.Add(scanType);
                        }));
                    }
                    #endregion

                    // ModeRead runs after all category adds have been posted and sets
                    // IsSettingVisible and SettingMode on each entry from its UUT type's default
                    // profile.
                    ModeRead();
                    // The busy flag is cleared and StatusFlag set to 1 whether or not any task was
                    // found.
                    IsReadingData = false;
                    StatusFlag = 1;
                    // IsHasTask is only set when at least one entry exists; with an empty list it
                    // keeps its previous value.
                    if (UUTTypeList != null && UUTTypeList.Count > 0)
                    {
                        IsHasTask = true;
                        // IsReadingData was just cleared, so this evaluates to true.
                        IsEnableImport = !IsReadingData && IsHasTask;
                        DispatcherInvoke(new Action(() =>
                        {
                            // Like the adds above, selecting the first category is posted to the
                            // UI thread.
                            SelectedTaskType = UUTTypeList[0];
                        }));
                    }
                });
                // A background thread does not keep the process alive. ReadDataThr holds only the
                // most recently started reader.
                ReadDataThr.IsBackground = true;
                ReadDataThr.Start();
            }
            catch
            {
            }
        }
        /// <summary>
        /// 检定校准模式开关
        /// </summary>
        private void ModeRead()
        {
            // For each entry, the matching UUTType is found in uutTypeList by UUTTypeID and its
            // default UUT configuration is loaded. Under JJG, IsSettingVisible and SettingMode
            // both follow GlobalParam.Instance.IsCalibrationMode; under any other standard both
            // are set true.
            if (UUTTypeList != null && UUTTypeList.Count > 0)
            {
                for (int i = 0; i < UUTTypeList.Count; i++)
                {
                    UUTType myUUTType = new UUTType();
                    myUUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeList[i].ScanedUUTType.UUTTypeID).FirstOrDefault();
                    // The profile is looked up per entry, so the split dial entries 100100 and
                    // 100110 can each get a mode from their own profile.
                    DomainModel.TestConfiguration.UUTConfiguration defaultUUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(myUUTType);
                    if (defaultUUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                    {
                        if (!DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode)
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
        /// <summary>
        /// 对左侧类型的选中checkbox的响应
        /// </summary>
        private void SelectTypeChanged()
        {
            if (SelectedTaskType != null)
            {
                // IsSwitchMode starts equal to the chosen type's SettingMode; SaveModeChanged
                // compares the two to detect a toggle.
                IsSwitchMode = SelectedTaskType.SettingMode;
                // The first task is auto-selected only while no import runs and the list is
                // non-empty; otherwise MySelectedTask keeps its previous value.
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
        /// 绑定的relaodButton的响应，是为了刷新功能设计的
        /// </summary>
        private void RefreshScan()
        {
            // With no device instance only a message is shown, and IsReadingData is left as it
            // was.
            if (HPCdeviceInstance != null)
            {
                // No rescan starts while an import is running.
                if (IsImportTask == true) return;
                IsReadingData = true;
                // IsExist checks that the device is still present. IsReadingData is already true
                // here, and each branch below either clears it or hands off to the reader thread,
                // which clears it.
                bool cheakresult = HPCdeviceInstance.IsExist();
                if (cheakresult)
                {
                    var taskKindSelectViewModel = new TaskKindSelectViewModel();
                    // The TaskKindSelectView dialog gets a fresh TaskKindSelectViewModel. .Value
                    // reads its nullable bool result, and only true clears the list and reloads.
                    bool dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.DataProgramBase.Views.HPCTaskImportAssistant.TaskKindSelectView", taskKindSelectViewModel, null).Value;
                    if (dialogResult)
                    {
                        // A new collection replaces the old one, so the reader thread appends into
                        // an empty list.
                        UUTTypeList = new ObservableCollection<ScanedTaskType>();
                        GetCalibratorTaskData();
                    }
                    else
                    {
                        IsReadingData = false;
                        StatusFlag = 1;
                    }
                }
                else
                {
                    ACalMessageBox.ShowInfo(ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                ModuleBase.Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_EXCHANGEDEVICE"));
                    // IsNotSelectedDevice is raised and the list emptied, so no tasks from the
                    // missing device stay shown.
                    IsNotSelectedDevice = true;
                    UUTTypeList = new ObservableCollection<ScanedTaskType>();

                    IsReadingData = false;
                    StatusFlag = 1;
                }
            }
            else
            {
                ACalMessageBox.ShowInfo(ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                            string.Format("{0}\r\n{1}", ModuleBase.Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTSCANDEVICE"), ModuleBase.Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON")));
            }
        }
        /// <summary>
        /// 任务列表简略信息
        /// </summary>
        /// <param name="mycondition">查询条件</param>
        ObservableCollection<ScanedTask> ShowBriefInfo(Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions mycondition)
        {
            // resultList is replaced by GetAllTasksBriefInfo when a device exists; a null or empty
            // result leaves tasklist empty.
            List<Selbera.Comm.Devices.HPCTask.DIInstrumentBriefInfo> resultList = new List<Selbera.Comm.Devices.HPCTask.DIInstrumentBriefInfo>();
            ObservableCollection<ScanedTask> tasklist = new ObservableCollection<ScanedTask>();
            if (HPCdeviceInstance != null)
            {
                resultList = GetAllTasksBriefInfo(HPCdeviceInstance, mycondition);
                if (resultList != null && resultList.Count > 0)
                {
                    for (int i = 0; i < resultList.Count; i++)
                    {
                        ScanedTask myscan = new ScanedTask();
                        myscan.TaskInstrument = resultList[i];
                        // RankNumber is 1-based in device order: three brief-info records get 1, 2
                        // and 3.
                        myscan.RankNumber = i + 1;
                        tasklist.Add(myscan);
                    }
                }
            }
            return tasklist;
        }
        /// <summary>
        /// 选中项的状态响应
        /// </summary>
        private void SelectedTaskName()
        {
            if (MySelectedTask != null)
            {
                // IsEnableEdit is true only when TaskSelectionChanged saw exactly one selected
                // row, so multi-row selections never toggle here.
                if (IsEnableEdit)
                {
                    // IsFirstCheckFlag makes the first call after it is set skip the toggle and
                    // then clears the flag, so later calls toggle.
                    if (!MySelectedTask.IsFirstCheckFlag)
                    {
                        MySelectedTask.IsSelected = !MySelectedTask.IsSelected;
                        // IsAllSelected is then recomputed: the first unselected task sets it
                        // false and ends the method. It becomes true only when every task of
                        // SelectedTaskType is selected.
                        foreach (ScanedTask item in SelectedTaskType.ScanedTaskList)
                        {
                            if (!item.IsSelected)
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
        /// <summary>
        /// 任务选择的改变的选择事件
        /// </summary>
        /// <param name="e"></param>
        private void TaskSelectionChanged(SelectionChangedEventArgs e)
        {
            // Rebuilt from scratch on each selection change; e.Source is cast to DataGrid, so the
            // event must come from one.
            mySelectedTasks = new ObservableCollection<ScanedTask>();
            for (int i = 0; i < ((System.Windows.Controls.DataGrid)e.Source).SelectedItems.Count; i++)
            {
                mySelectedTasks.Add(((ScanedTask)((System.Windows.Controls.DataGrid)e.Source).SelectedItems[i]));
            }
            // Zero or several selected rows disable editing, which makes SelectedTaskName do
            // nothing.
            if (mySelectedTasks.Count == 1)
            {
                this.IsEnableEdit = true;
            }
            else
            {
                this.IsEnableEdit = false;
            }
        }
        /// <summary>
        /// 选择复选框的改变响应，检定-校准的转换
        /// </summary>
        /// <param name="e"></param>
        public void SaveModeChanged(System.Windows.RoutedEventArgs e)
        {
            // IsSwitchMode holds the new checkbox value and SettingMode the current layout. They
            // differ only on a real toggle, so a repeated event with the same value does nothing.
            if (IsSwitchMode != SelectedTaskType.SettingMode)
            {
                ModeSwitch();
                // ModeSwitch has already flipped SettingMode, so IsSettingVisibelFlag ends up true
                // when the new mode is false and false when it is true.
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
        /// 选择进行读取数据的选项
        /// </summary>
        public void MySelectedTaskRead()
        {
            // A running scan or read blocks a new read, since both raise IsReadingData.
            if (IsReadingData)
                return;
            if (HPCdeviceInstance != null)
            {
                // Nothing happens without a device or a selected task.
                if (MySelectedTask != null)
                {
                    // The lambda reads MySelectedTask when the thread runs, not when it is
                    // created, so a selection change in between reads the newer task.
                    Thread thread1 = new Thread(() =>
                    {
                        readTask(MySelectedTask);
                    });
                    thread1.IsBackground = true;
                    thread1.Start();
                }
            }
        }
        /// <summary>
        /// 点击task获得数据列表
        /// </summary>
        /// <param name="mytask"></param>
        private void readTask(ScanedTask mytask)
        {
            // Each task is read from the device at most once. IsHaveReadTask is set at the end
            // even when no result headers come back, so later clicks on it do nothing.
            if (!mytask.IsHaveReadTask)
            {
                IsReadingData = true;

                //检定查询as-found & as-left结果
                List<Selbera.Comm.Devices.HPCTask.DITestResultInfoHeader> resultList = GetInstrumentResultHeader(HPCdeviceInstance, mytask.TaskInstrument.InstrumentID);
                if (resultList.Count > 0)
                {
                    List<TaskResultInfo> List1 = new List<TaskResultInfo>();
                    List<TaskResultInfo> List2 = new List<TaskResultInfo>();

                    for (int i = 0; i < resultList.Count; i++)
                    {
                        TaskResultInfo taskInfo = new TaskResultInfo();
                        taskInfo.TaskResultInstance = resultList[i];
                        // The layout follows SettingMode at read time. True fills FoundResultList
                        // and LeftResultList directly; false collects into List1 (as-found) and
                        // List2 (as-left) and merges them into ResultList afterwards. Headers of
                        // any other ResultType are dropped in both layouts.
                        if (SelectedTaskType.SettingMode)
                        {
                            if (resultList[i].ResultType == Selbera.Comm.Devices.HPCTask.TaskResultTypes.Found)
                            {
                                taskInfo.ResultType = ModuleBase.Localization.LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_ASFOUND");
                                // ResultName shows only the execution date, formatted
                                // year-month-day.
                                taskInfo.ResultName = resultList[i].ExecuteDateTime.ToString("yyyy-MM-dd");
                                DispatcherInvoke(new Action(() =>
                                {
                                    mytask.FoundResultList.Add(taskInfo);
                                    // Selecting index 0 after each add keeps the first as-found
                                    // header selected in that list.
                                    mytask.FoundResultList[0].IsSelected = true;
                                }));

                            }
                            if (resultList[i].ResultType == Selbera.Comm.Devices.HPCTask.TaskResultTypes.Left)
                            {
                                taskInfo.ResultType = ModuleBase.Localization.LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_ASLEFT");
                                taskInfo.ResultName = resultList[i].ExecuteDateTime.ToString("yyyy-MM-dd");
                                DispatcherInvoke(new Action(() =>
                                {
                                    mytask.LeftResultList.Add(taskInfo);
                                    mytask.LeftResultList[0].IsSelected = true;
                                }));
                            }
                        }
                        else
                        {
                            if (resultList[i].ResultType == Selbera.Comm.Devices.HPCTask.TaskResultTypes.Found)
                            {
                                taskInfo.ResultType = ModuleBase.Localization.LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_ASFOUND");
                                taskInfo.ResultName = resultList[i].ExecuteDateTime.ToString("yyyy-MM-dd");
                                List1.Add(taskInfo);
                            }
                            if (resultList[i].ResultType == Selbera.Comm.Devices.HPCTask.TaskResultTypes.Left)
                            {
                                taskInfo.ResultType = ModuleBase.Localization.LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_ASLEFT");
                                taskInfo.ResultName = resultList[i].ExecuteDateTime.ToString("yyyy-MM-dd");
                                List2.Add(taskInfo);
                            }
                        }




                    }

                    // Found entries are appended before left entries, so ResultList is List1
                    // followed by List2, and the first left entry sits at index List1.Count.
                    if (!SelectedTaskType.SettingMode)
                    {
                        if (List1.Count > 0)
                        {
                            for (int i = 0; i < List1.Count; i++)
                            {
                                TaskResultInfo info = new TaskResultInfo();
                                info = List1[i];
                                // info is declared inside the loop, so each posted action adds its
                                // own entry.
                                DispatcherInvoke(new Action(() =>
                                {
                                    mytask.ResultList.Add(info);
                                    mytask.ResultList[0].IsSelected = true;
                                }));
                            }
                        }
                        if (List2.Count > 0)
                        {
                            for (int i = 0; i < List2.Count; i++)
                            {
                                TaskResultInfo info = new TaskResultInfo();
                                info = List2[i];
                                DispatcherInvoke(new Action(() =>
                                {
                                    mytask.ResultList.Add(info);
                                    if (List1.Count == 0)
                                    {
                                        mytask.ResultList[0].IsSelected = true;
                                    }
                                    else
                                    {
                                        // Only the first as-found and first as-left headers are
                                        // compared; when the left one is at least as recent,
                                        // selection moves from index 0 to index List1.Count. For
                                        // example, two found and one left header give found,
                                        // found, left, and a left date on or after the first found
                                        // date selects index 2. The check runs again for each left
                                        // entry posted and gives the same result.
                                        if (List2[0].TaskResultInstance.ExecuteDateTime >= List1[0].TaskResultInstance.ExecuteDateTime)
                                        {
                                            mytask.ResultList[0].IsSelected = false;
                                            mytask.ResultList[List1.Count].IsSelected = true;
                                        }
                                    }
                                }));
                            }
                        }
                    }
                }
                // Marks the task read and ends the busy state, even when no headers came back.
                mytask.IsHaveReadTask = true;
                IsReadingData = false;
                StatusFlag = 1;
            }
        }
        /// <summary>
        /// 检定-校准的转换
        /// </summary>
        private void ModeSwitch()
        {
            // Only tasks already read are rearranged; unread tasks are later read by readTask in
            // whichever layout the flipped SettingMode selects.
            if (SelectedTaskType != null)
            {

                for (int i = 0; i < SelectedTaskType.ScanedTaskList.Count; i++)
                {
                    if (SelectedTaskType.ScanedTaskList[i].IsHaveReadTask)
                    {
                        // SettingMode true means separate lists are in use, so results are merged
                        // into ResultList: found first, then left, with the same date rule as
                        // readTask choosing the selected entry. Both separate lists are then
                        // replaced by empty ones.
                        if (SelectedTaskType.SettingMode)
                        {
                            if (SelectedTaskType.ScanedTaskList[i].FoundResultList.Count > 0)
                            {
                                for (int j = 0; j < SelectedTaskType.ScanedTaskList[i].FoundResultList.Count; j++)
                                {
                                    TaskResultInfo myinfo = new TaskResultInfo();
                                    myinfo = SelectedTaskType.ScanedTaskList[i].FoundResultList[j];
                                    myinfo.IsSelected = false;
                                    SelectedTaskType.ScanedTaskList[i].ResultList.Add(myinfo);
                                }
                                // Index 0 is the first as-found entry; when there are no found
                                // entries, the left branch below selects index 0 instead.
                                SelectedTaskType.ScanedTaskList[i].ResultList[0].IsSelected = true;
                            }
                            if (SelectedTaskType.ScanedTaskList[i].LeftResultList.Count > 0)
                            {
                                for (int k = 0; k < SelectedTaskType.ScanedTaskList[i].LeftResultList.Count; k++)
                                {
                                    TaskResultInfo myinfo = new TaskResultInfo();
                                    SelectedTaskType.ScanedTaskList[i].LeftResultList[k].IsSelected = false;
                                    myinfo = SelectedTaskType.ScanedTaskList[i].LeftResultList[k];
                                    SelectedTaskType.ScanedTaskList[i].ResultList.Add(myinfo);
                                }
                                if (SelectedTaskType.ScanedTaskList[i].FoundResultList.Count == 0)
                                {
                                    SelectedTaskType.ScanedTaskList[i].ResultList[0].IsSelected = true;
                                }
                                else
                                {
                                    // For example, with three found and two left results,
                                    // ResultList holds found entries at 0 to 2 and left entries at
                                    // 3 and 4; a first-left date on or after the first-found date
                                    // moves selection to index 3.
                                    if (SelectedTaskType.ScanedTaskList[i].LeftResultList[0].TaskResultInstance.ExecuteDateTime >= SelectedTaskType.ScanedTaskList[i].FoundResultList[0].TaskResultInstance.ExecuteDateTime)
                                    {
                                        SelectedTaskType.ScanedTaskList[i].ResultList[0].IsSelected = false;
                                        SelectedTaskType.ScanedTaskList[i].ResultList[SelectedTaskType.ScanedTaskList[i].FoundResultList.Count].IsSelected = true;
                                    }
                                }
                            }
                            SelectedTaskType.ScanedTaskList[i].FoundResultList = new ObservableCollection<TaskResultInfo>();
                            SelectedTaskType.ScanedTaskList[i].LeftResultList = new ObservableCollection<TaskResultInfo>();
                        }
                        else
                        {
                            // SettingMode false means ResultList is split back. All selections are
                            // cleared, each entry goes to FoundResultList or LeftResultList by its
                            // ResultType, the first of each list is selected, and ResultList is
                            // replaced by an empty collection.
                            if (SelectedTaskType.ScanedTaskList[i].ResultList.Count > 0)
                            {
                                for (int j = 0; j < SelectedTaskType.ScanedTaskList[i].ResultList.Count; j++)//取消所有设置为false
                                {
                                    SelectedTaskType.ScanedTaskList[i].ResultList[j].IsSelected = false;
                                }
                                for (int j = 0; j < SelectedTaskType.ScanedTaskList[i].ResultList.Count; j++)
                                {
                                    TaskResultInfo myinfo = new TaskResultInfo();
                                    myinfo = SelectedTaskType.ScanedTaskList[i].ResultList[j];
                                    // An entry whose ResultType is neither Found nor Left goes to
                                    // neither list and is lost when ResultList is replaced.
                                    if (SelectedTaskType.ScanedTaskList[i].ResultList[j].TaskResultInstance.ResultType == Selbera.Comm.Devices.HPCTask.TaskResultTypes.Found)
                                    {
                                        SelectedTaskType.ScanedTaskList[i].FoundResultList.Add(myinfo);
                                        SelectedTaskType.ScanedTaskList[i].FoundResultList[0].IsSelected = true;
                                    }
                                    if (SelectedTaskType.ScanedTaskList[i].ResultList[j].TaskResultInstance.ResultType == Selbera.Comm.Devices.HPCTask.TaskResultTypes.Left)
                                    {
                                        SelectedTaskType.ScanedTaskList[i].LeftResultList.Add(myinfo);
                                        SelectedTaskType.ScanedTaskList[i].LeftResultList[0].IsSelected = true;
                                    }
                                }
                                SelectedTaskType.ScanedTaskList[i].ResultList = new ObservableCollection<TaskResultInfo>();

                            }

                        }
                    }
                }
                // SettingMode is flipped last, after the lists are rearranged, so it names the
                // layout read tasks now use; SaveModeChanged reads it right after this call.
                SelectedTaskType.SettingMode = !SelectedTaskType.SettingMode;
            }
        }
    }
}
