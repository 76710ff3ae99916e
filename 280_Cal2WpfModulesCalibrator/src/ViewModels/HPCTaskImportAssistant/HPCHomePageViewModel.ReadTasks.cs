/*
 * Reads calibration tasks from a connected HPC device and groups them by instrument category into
 * ScanedTaskType entries in UUTTypeList. It also loads the test-result headers for the task the
 * user picks. GetCalibratorTaskData reads import filters from an INI file. On a background thread
 * it then queries each enabled category through ShowBriefInfo, which fetches every task's
 * instrument with up to three tries in GetTaskInstrument. Each group is added through
 * DispatcherInvoke, and ModeRead then sets each group's setting flags from its default UUT profile
 * and the calibration-mode flag. IsReadingData is shared state: it is set while a read runs, and
 * MySelectedTaskRead returns early while it is true.
 */
#region 命名空间
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.IO;

using System.Threading;
using System.Windows.Controls;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.HPCTask;
using Cal2.Device.Interfaces;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Util;

#endregion 命名空间结束

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    #region HPCHomePageViewModel

    /// <summary>
    /// HPCHomePageViewModel Class 
    /// </summary>
    public partial class HPCHomePageViewModel : EmbedToolViewModel
    {
        #region MyRegion

        /// <summary>
        /// 获取HPC任务数据
        /// </summary>
        public void GetCalibratorTaskData()
        {
            // The try covers only the setup and the thread start; the thread body runs later on
            // another thread, so its exceptions do not reach this catch.
            try
            {
                // A device is taken as chosen here. IsReadingData stays true until the background
                // thread clears it, which makes MySelectedTaskRead return early in the meantime.
                IsNotSelectedDevice = false;
                IsReadingData = true;

                //读取配置中导入条件
                #region MyRegion
                bool IsSelectedDial = false,
                    IsSelectedDigital = false,
                    IsSelectedTransmitter = false,
                    IsSelectedSwitch = false,
                    IsSelectedIPConverter = false,
                    IsEnableUpdateTime = false,
                    IsEnableCreateTime = false,
                    IsEnableLatestCount = false;

                // These empty strings are passed into each query when the matching time filter is
                // not enabled in the INI file.
                string createStartTime = string.Empty,
                    createEndTime = string.Empty,
                    updateStartTime = string.Empty,
                    updateEndTime = string.Empty;

                // Stays 0 unless IsEnableLatestCount is true and the LatestCounts value parses.
                Int32 latestCount = 0;

                // All values are read in sequence inside one try. If one parse throws, the later
                // keys are not read: flags already set keep their values, and the rest keep the
                // defaults above.
                try
                {
                    // When the INI file is absent every category flag stays false, so the
                    // background thread adds no group and UUTTypeList stays as it was.
                    if (System.IO.File.Exists(Cal2FileSystem.Instance.ImportHPCTaskAssistFile))
                    {
                        IsSelectedDial = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDial"));
                        IsSelectedDigital = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDigital"));
                        IsSelectedTransmitter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedTransmitter"));
                        IsSelectedSwitch = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedSwitch"));
                        IsSelectedIPConverter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedIPConveretr"));
                        IsEnableUpdateTime = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableUpdateTime"));
                        IsEnableCreateTime = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableCreateTime"));
                        IsEnableLatestCount = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableLatestCount"));
                        // P06Prefix is a field, not a local, and is read whenever the file exists,
                        // regardless of the filter flags.
                        P06Prefix = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "Prefix");
                        // Each time range is read only when its flag is on; otherwise both of its
                        // bounds remain empty strings.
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
                        if (IsEnableLatestCount)
                        {
                            // Int32.Parse throws on a non-integer value; the catch below then
                            // leaves latestCount at 0.
                            latestCount = Int32.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "LatestCounts"));
                        }
                    }
                }
                catch (Exception ex)
                {

                }

                // The lambda captures the flags and filter locals read above. The categories run
                // in a fixed order (dial, digital, transmitter, switch, I/P converter), so the
                // groups reach UUTTypeList in that order.
                ReadDataThr = new Thread(() =>
                {
                    if (IsSelectedDial)
                    {
                        // ResxName and Name come from the same resource key, so the stored key and
                        // the shown text match.
                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE;
                        scanType.ScanedUUTType.ResxName = "TASKIMPORTASSISTANT_DIALPRESSUREGAUGE";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DIALPRESSUREGAUGE");

                        // The first condition object serves only to get a category list holding
                        // this single category. That list is then passed, with the filters, to the
                        // constructor that builds the real query; a null string read from the INI
                        // becomes empty.
                        DIQueryInstumentConditions mycondition = new DIQueryInstumentConditions();
                        mycondition.InstrumentCategories.Clear();
                        mycondition.InstrumentCategories.Add(InstrumentCategory.DialPressureGauge);
                        mycondition = new DIQueryInstumentConditions(mycondition.InstrumentCategories,
                         createStartTime == null ? string.Empty : createStartTime,
                         createEndTime == null ? string.Empty : createEndTime,
                         updateStartTime == null ? string.Empty : updateStartTime,
                         updateEndTime == null ? string.Empty : updateEndTime,
                         latestCount);

                        // ShowBriefInfo makes blocking device calls for every task, which is why
                        // the loop runs on the background thread; TaskCounts keeps the count for
                        // display.
                        scanType.ScanedTaskList = ShowBriefInfo(mycondition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;

                        // Dial gauges stay as one group when the company is Drareria or nothing
                        // was found; otherwise they are split by accuracy into normal and precise
                        // groups, each with its own UUT type ID.
                        if (ACalProductInfo.Company == CompanyName.Drareria || scanType.TaskCounts == 0)
                        {
                            // Inside this thread, UUTTypeList is changed only through
                            // DispatcherInvoke.
                            DispatcherInvoke(() =>
                            {
                                UUTTypeList.Add(scanType);
                            });
                        }
                        else
                        {
                            ObservableCollection<ScanedTask> precise = new ObservableCollection<ScanedTask>();
                            ObservableCollection<ScanedTask> normal = new ObservableCollection<ScanedTask>();

                            foreach (var item in scanType.ScanedTaskList)
                            {
                                DIInstrumentPressure device = null;
                                // This call bypasses the three-attempt retry in GetTaskInstrument
                                // and reads Result directly; a task without a dial-gauge
                                // instrument is placed in the normal group.
                                device = this.HPCdeviceInstance.GetTaskInstrument(item.TaskInstrument.Id).Result as DIInstrumentPressure;

                                DIInstrumentPressureDialGauge pressureGauge = device as DIInstrumentPressureDialGauge;
                                // The cast yields null when the instrument is not a dial gauge.
                                // AccuracyFS 1.6 goes to normal and 0.4 goes to precise; exactly 1
                                // counts as normal.
                                if (pressureGauge == null || pressureGauge.AccuracyFS >= 1)
                                {
                                    normal.Add(item);

                                }
                                else
                                {
                                    precise.Add(item);
                                }
                            }

                            // A group is added only when it holds tasks, so if every gauge is
                            // precise no normal dial group appears, and the reverse.
                            if (normal.Count > 0)
                            {
                                // The normal group keeps the plain dial UUT type ID but takes its
                                // name from the LANG_UUTTYPE_NAME key, not the key used for the
                                // single-group case.
                                ScanedTaskType scanTypeDail = new ScanedTaskType();
                                scanTypeDail.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE;
                                scanTypeDail.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DIALPRESSUREGAUGE";

                                scanTypeDail.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIALPRESSUREGAUGE");

                                scanTypeDail.ScanedTaskList = normal;
                                scanTypeDail.TaskCounts = normal.Count;

                                DispatcherInvoke(() =>
                                {
                                    UUTTypeList.Add(scanTypeDail);
                                });

                            }

                            if (precise.Count > 0)
                            {
                                ScanedTaskType scanTypePrecise = new ScanedTaskType();

                                // The precise group gets its own UUT type ID, which ModeRead later
                                // uses to find a separate default profile.
                                scanTypePrecise.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE;
                                scanTypePrecise.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRECISEDIALPRESSUREGAUGE";

                                scanTypePrecise.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRECISEDIALPRESSUREGAUGE");

                                scanTypePrecise.ScanedTaskList = precise;
                                scanTypePrecise.TaskCounts = precise.Count;


                                DispatcherInvoke(() =>
                                {
                                    UUTTypeList.Add(scanTypePrecise);
                                });

                            }
                        }
                    }

                    // Digital gauges, transmitters, switches and I/P converters each follow the
                    // same pattern: one query, one group, added even when its task list is empty.
                    if (IsSelectedDigital)
                    {

                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE";

                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");


                        DIQueryInstumentConditions mycondition = new DIQueryInstumentConditions();
                        mycondition.InstrumentCategories.Clear();
                        mycondition.InstrumentCategories.Add(InstrumentCategory.DigitalPressureGauge);
                        // Same filter values as the dial query; only the category differs.
                        mycondition = new DIQueryInstumentConditions(mycondition.InstrumentCategories,
                               createStartTime == null ? string.Empty : createStartTime,
                               createEndTime == null ? string.Empty : createEndTime,
                               updateStartTime == null ? string.Empty : updateStartTime,
                               updateEndTime == null ? string.Empty : updateEndTime,
                               latestCount);

                        scanType.ScanedTaskList = ShowBriefInfo(mycondition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;

                        // Unlike the dial case, this group is added even with zero tasks, so an
                        // empty category still shows up in the list.
                        DispatcherInvoke(() =>
                        {
                            UUTTypeList.Add(scanType);
                        });
                    }
                    if (IsSelectedTransmitter)
                    {

                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_TRANSMITTER;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURETRANSMITTER";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");

                        DIQueryInstumentConditions mycondition = new DIQueryInstumentConditions();
                        mycondition.InstrumentCategories.Clear();
                        mycondition.InstrumentCategories.Add(InstrumentCategory.PressureTransmitter);
                        mycondition = new DIQueryInstumentConditions(mycondition.InstrumentCategories,
                               createStartTime == null ? string.Empty : createStartTime,
                               createEndTime == null ? string.Empty : createEndTime,
                               updateStartTime == null ? string.Empty : updateStartTime,
                               updateEndTime == null ? string.Empty : updateEndTime,
                               latestCount);

                        // TaskCounts mirrors the list size at query time; nothing here updates it
                        // later.
                        scanType.ScanedTaskList = ShowBriefInfo(mycondition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;


                        DispatcherInvoke(() =>
                        {
                            UUTTypeList.Add(scanType);
                        });
                    }
                    if (IsSelectedSwitch)
                    {
                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_SWITCHES;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURESWITCHES";

                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");

                        DIQueryInstumentConditions mycondition = new DIQueryInstumentConditions();
                        mycondition.InstrumentCategories.Clear();
                        mycondition.InstrumentCategories.Add(InstrumentCategory.PressureSwitch);
                        mycondition = new DIQueryInstumentConditions(mycondition.InstrumentCategories,
                           createStartTime == null ? string.Empty : createStartTime,
                           createEndTime == null ? string.Empty : createEndTime,
                           updateStartTime == null ? string.Empty : updateStartTime,
                           updateEndTime == null ? string.Empty : updateEndTime,
                           latestCount);

                        scanType.ScanedTaskList = ShowBriefInfo(mycondition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;

                        DispatcherInvoke(() =>
                        {
                            UUTTypeList.Add(scanType);
                        });
                    }
                    // The I/P converter category maps to
                    // InstrumentCategory.IntelligentPressureConverter and its own UUT type ID.
                    if (IsSelectedIPConverter)
                    {
                        ScanedTaskType scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_IPCONVERTERS;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_IPCONVERTERS";

                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");


                        DIQueryInstumentConditions mycondition = new DIQueryInstumentConditions();
                        mycondition.InstrumentCategories.Clear();
                        mycondition.InstrumentCategories.Add(InstrumentCategory.IntelligentPressureConverter);
                        mycondition = new DIQueryInstumentConditions(mycondition.InstrumentCategories,
                         createStartTime == null ? string.Empty : createStartTime,
                         createEndTime == null ? string.Empty : createEndTime,
                         updateStartTime == null ? string.Empty : updateStartTime,
                         updateEndTime == null ? string.Empty : updateEndTime,
                         latestCount);

                        scanType.ScanedTaskList = ShowBriefInfo(mycondition);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;

                        DispatcherInvoke(() =>
                        {
                            UUTTypeList.Add(scanType);
                        });
                    }

                    // ModeRead runs once all categories have been queried, so each group gets its
                    // setting flags before the first group is selected.
                    ModeRead();

                    // IsReadingData is cleared before IsEnableImport is computed, so whenever a
                    // group exists IsEnableImport comes out true.
                    IsReadingData = false;
                    this.StatusFlag = 1;

                    // With no groups, IsHasTask and IsEnableImport keep their earlier values.
                    if (UUTTypeList != null && UUTTypeList.Count > 0)
                    {
                        IsHasTask = true;
                        IsEnableImport = !IsReadingData && IsHasTask;
                        DispatcherInvoke(() =>
                        {
                            // The first group becomes the selection, set through the dispatcher
                            // like the list changes.
                            SelectedTaskType = UUTTypeList[0];
                        });
                    }
                });
                #endregion

                ReadDataThr.IsBackground = true;
                ReadDataThr.Start();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 读取写模式属性
        /// </summary>
        private void ModeRead()
        {
            // Sets IsSettingVisible and SettingMode for each group. JJG with calibration mode off
            // gives false and false. JJG with calibration mode on gives true and true. Any other
            // standard also gives true and true.
            if (UUTTypeList != null && UUTTypeList.Count > 0)
            {
                for (var i = 0; i < UUTTypeList.Count; i++)
                {
                    UUTType uUTType = new UUTType();
                    // Matches the group's UUT type ID against the uutTypeList field;
                    // FirstOrDefault gives null when no entry has that ID.
                    uUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeList[i].ScanedUUTType.UUTTypeID).FirstOrDefault();
                    // The default profile for the UUT type decides, through its StandardType,
                    // which rule below applies.
                    UUTConfiguration config = UUTProfileDAO.GetDefaultUUTProfile(uUTType);//读取UUT的修正标准
                    if (config.StandardType == IndustryStandardType.JJG)
                    {


                        // Only JJG profiles depend on the global calibration-mode flag.
                        var isCalibratorMode = GlobalParam.Instance.IsCalibrationMode;//获取计量状态
                        if (!isCalibratorMode)//正常模式
                        {
                            UUTTypeList[i].IsSettingVisible = false;
                            UUTTypeList[i].SettingMode = false;
                        }
                        else//计量状态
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
        /// 选择类型改变
        /// </summary>
        private void SelectTypeChanged()
        {
            // Copies the group's SettingMode into IsSwitchMode. When no import is running, the
            // group's first task also becomes MySelectedTask; an empty group leaves MySelectedTask
            // unchanged.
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
        /// 重新扫描连接设备
        /// </summary>
        private void RefreshScan()
        {
            // With no device instance only a message is shown and no state changes. While an
            // import runs, the method returns before IsReadingData is touched.
            if (HPCdeviceInstance != null)
            {
                if (IsImportTask)//正在导入任务
                {
                    return;
                }

                // From here every branch either clears IsReadingData itself or hands off to
                // GetCalibratorTaskData, whose thread clears it.
                IsReadingData = true;
                bool isExist = HPCdeviceInstance.IsExist();
                if (isExist)
                {

                    // The task-kind dialog is shown before scanning; only a true result starts a
                    // new read.
                    var viewModel = new TaskKindSelectViewModel(false);

                    bool result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.HPCTaskImportAssistant.TaskKindSelectView", viewModel).Value;
                    if (result)
                    {
                        // A fresh collection replaces the old one, so groups from the previous
                        // scan are dropped before the new read starts.
                        UUTTypeList = new ObservableCollection<ScanedTaskType>();

                        GetCalibratorTaskData();

                    }
                    else
                    {
                        IsReadingData = false;
                        this.StatusFlag = 1;
                    }

                }
                else
                {
                    // The device is no longer present: the user is told, the view is marked as
                    // having no device, and the group list is emptied.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_EXCHANGEDEVICE"));
                    IsNotSelectedDevice = true;
                    UUTTypeList = new ObservableCollection<ScanedTaskType>();

                    IsReadingData = false;
                    this.StatusFlag = 1;
                }
            }
            else
            {
                // The two message texts are joined with a line break into one dialog.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}",
                    LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTSCANDEVICE"),
                    LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON")));
            }
        }

        /// <summary>
        /// 显示获取到的详细任务
        /// </summary>
        /// <param name="mycondition">筛选条件</param>
        /// <returns></returns>
        private ObservableCollection<ScanedTask> ShowBriefInfo(Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions mycondition)
        {
            // Always returns a collection, empty when there is no device or no brief info, so
            // callers can read Count directly.
            List<DIInstrumentBriefInfo> briefInfoList = new List<DIInstrumentBriefInfo>();

            ObservableCollection<ScanedTask> tempscanedTaskType = new ObservableCollection<ScanedTask>();

            if (HPCdeviceInstance != null)
            {
                // The condition decides which instrument category and time or count limits the
                // brief list covers.
                briefInfoList = GetAllTasksBriefInfo(HPCdeviceInstance, mycondition);
                if (briefInfoList != null)
                {
                    if (briefInfoList.Count > 0)
                    {
                        for (int i = 0; i < briefInfoList.Count; i++)
                        {
                            ScanedTask scanedTask = new ScanedTask();

                            // When all three attempts fail GetTaskInstrument returns null and
                            // the task is skipped.
                            iResponse<DIInstrument> instrumentRes = GetTaskInstrument(briefInfoList[i].InstrumentID);
                            if (instrumentRes == null)
                                continue;
                            // The cast yields null TaskInstrument when the instrument is not a
                            // DIInstrumentPressure.
                            scanedTask.TaskInstrument = instrumentRes.Result as DIInstrumentPressure;

                            // Rank follows the position in the brief list, so skipped tasks leave
                            // gaps: if the second of three fails, the ranks are 1 and 3.
                            scanedTask.RankNumber = i + 1;
                            tempscanedTaskType.Add(scanedTask);
                        }
                    }
                }
            }
            return tempscanedTaskType;
        }

        /// <summary>
        /// 尝试获取被测物详细信息
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        private iResponse<DIInstrument> GetTaskInstrument(Guid guid)
        {
            // Makes up to three attempts. A response with IsCorrect false and a thrown exception
            // both count as a failure, and the first correct response is returned. For example,
            // fail, throw, succeed returns the third call's response; three failures return null.
            int count = 0;
            do
            {
                try
                {
                    iResponse<DIInstrument> res = HPCdeviceInstance.GetTaskInstrument(guid);
                    if (res.IsCorrect)
                        return res;
                    count++;
                }
                catch (Exception ex)
                {
                    count++;
                }
            } while (count < 3);
            return null;
        }

        /// <summary>
        ///单机选择设置
        /// </summary>
        private void SelectedTaskName()
        {
            // Toggles the clicked task only when exactly one row is selected (IsEnableEdit) and
            // its first-check flag is clear. When the flag is set, the click only clears it, so
            // the next click toggles.
            if (MySelectedTask != null)
            {
                if (IsEnableEdit)
                {
                    if (!MySelectedTask.IsFirstCheckFlag)
                    {
                        MySelectedTask.IsSelected = !MySelectedTask.IsSelected;


                        // Recomputes IsAllSelected after the toggle. The first unselected task
                        // sets it false and ends the method; inside this branch the first-check
                        // flag is already false, so leaving early skips nothing.
                        foreach (ScanedTask item in SelectedTaskType.ScanedTaskList)
                        {
                            if (!item.IsSelected)//此选项为未选中状态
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
        /// 多选改变时
        /// </summary>
        /// <param name="e"></param>
        private void TaskSelectionChanged(SelectionChangedEventArgs e)
        {
            // Rebuilds mySelectedTasks from the DataGrid that raised the event, in the order of
            // its SelectedItems.
            mySelectedTasks = new ObservableCollection<ScanedTask>();
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                mySelectedTasks.Add((ScanedTask)(e.Source as DataGrid).SelectedItems[i]);
            }

            // Editing is allowed only for exactly one selected row; zero or several rows disable
            // it.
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
        /// 属性切换
        /// </summary>
        /// <param name="e"></param>
        public void SaveModeChanged(RoutedEventArgs e)
        {
            // Acts only when the toggle differs from the group's SettingMode. IsSettingVisibelFlag
            // is then set from SettingMode as it stands after ModeSwitch returns: false gives
            // true, and true gives false.
            if (IsSwitchMode != SelectedTaskType.SettingMode)
            {
                ModeSwitch();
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
        /// 读取选中任务，异步多线程
        /// </summary>
        public void MySelectedTaskRead()
        {
            // Ignored while a group scan or another task read is running.
            if (IsReadingData)
                return;
            if (HPCdeviceInstance != null)
            {
                if (MySelectedTask != null)
                {
                    // MySelectedTask is read when the thread runs, not when it is created.
                    Thread thr0 = new Thread(() =>
                    {
                        readTask(MySelectedTask);
                    });
                    thr0.IsBackground = true;
                    thr0.Start();
                }
            }
        }

        /// <summary>
        /// 读取选中任务，异步多线程
        /// </summary>
        /// <param name="mytask"></param>
        private void readTask(ScanedTask mytask)
        {
            // Each task's results are loaded once: IsHaveReadTask is set at the end even when no
            // headers came back, so later selections skip the device call.
            if (!mytask.IsHaveReadTask)
            {
                IsReadingData = true;

                // Result headers for the task's instrument ID, read from the device.
                List<DITestResultInfoHeader> resultHeaders = GetInstrumentResultHeader(HPCdeviceInstance, mytask.TaskInstrument.Id);
                if (resultHeaders.Count > 0)
                {
                    List<TaskResultInfo> List1 = new List<TaskResultInfo>();
                    List<TaskResultInfo> List2 = new List<TaskResultInfo>();
                    for (int i = 0; i < resultHeaders.Count; i++)
                    {
                        TaskResultInfo taskInfo = new TaskResultInfo();
                        taskInfo.TaskResultInstance = resultHeaders[i];
                        // In setting mode, as-found headers go to FoundResultList and as-left
                        // headers to LeftResultList, each in header order. The first entry of each
                        // list is marked selected.
                        if (SelectedTaskType.SettingMode)
                        {
                            if (resultHeaders[i].ResultType == TaskResultTypes.AsFound)
                            {
                                taskInfo.ResultType = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_ASFOUND");
                                // The result is named by its execution date in yyyy-MM-dd form.
                                taskInfo.ResultName = resultHeaders[i].ExecuteDateTime.ToString("yyyy-MM-dd");

                                DispatcherInvoke(() =>
                                {
                                    mytask.FoundResultList.Add(taskInfo);
                                    mytask.FoundResultList[0].IsSelected = true;
                                });
                            }
                            if (resultHeaders[i].ResultType == TaskResultTypes.AsLeft)
                            {
                                taskInfo.ResultType = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_ASLEFT");
                                taskInfo.ResultName = resultHeaders[i].ExecuteDateTime.ToString("yyyy-MM-dd");

                                DispatcherInvoke(() =>
                                {
                                    mytask.LeftResultList.Add(taskInfo);
                                    mytask.LeftResultList[0].IsSelected = true;
                                });
                            }
                        }
                        else
                        {
                            // In non-setting mode, headers are first split into as-found (List1)
                            // and as-left (List2) and then merged into one ResultList below.
                            if (resultHeaders[i].ResultType == TaskResultTypes.AsFound)
                            {
                                taskInfo.ResultType = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_ASFOUND");
                                taskInfo.ResultName = resultHeaders[i].ExecuteDateTime.ToString("yyyy-MM-dd");
                                List1.Add(taskInfo);
                            }
                            if (resultHeaders[i].ResultType == TaskResultTypes.AsLeft)
                            {
                                taskInfo.ResultType = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_ASLEFT");
                                taskInfo.ResultName = resultHeaders[i].ExecuteDateTime.ToString("yyyy-MM-dd");

                                List2.Add(taskInfo);
                            }
                        }
                    }
                    // ResultList gets every as-found entry first, then every as-left entry, so the
                    // first as-left item sits at index List1.Count.
                    if (!SelectedTaskType.SettingMode)//当前是否处于非设置模式
                    {
                        if (List1.Count > 0)
                        {
                            for (int j = 0; j < List1.Count; j++)
                            {
                                // A new local per iteration gives each dispatched lambda its own
                                // item rather than a shared loop value.
                                TaskResultInfo tempInfo = new TaskResultInfo();
                                tempInfo = List1[j];


                                DispatcherInvoke(() =>
                                {
                                    mytask.ResultList.Add(tempInfo);
                                    mytask.ResultList[0].IsSelected = true;
                                });
                            }
                        }
                        if (List2.Count > 0)
                        {
                            for (int j = 0; j < List2.Count; j++)
                            {
                                TaskResultInfo tempInfo = new TaskResultInfo();
                                tempInfo = List2[j];

                                DispatcherInvoke(() =>
                                {
                                    mytask.ResultList.Add(tempInfo);
                                    // Without as-found entries, the first as-left entry is the one
                                    // selected.
                                    if (List1.Count == 0)
                                    {
                                        mytask.ResultList[0].IsSelected = true;
                                    }
                                    else
                                    {
                                        // When the first as-left header is not older than the
                                        // first as-found one, selection moves to the first as-left
                                        // entry. For example, with two as-found entries, index 0
                                        // is deselected and index 2 is selected.
                                        if (List2[0].TaskResultInstance.ExecuteDateTime >= List1[0].TaskResultInstance.ExecuteDateTime)
                                        {
                                            mytask.ResultList[0].IsSelected = false;
                                            mytask.ResultList[List1.Count].IsSelected = true;
                                        }
                                    }
                                });
                            }
                        }
                    }
                }

                // Marks the task as read and clears IsReadingData, which lets MySelectedTaskRead
                // start another read.
                mytask.IsHaveReadTask = true;

                IsReadingData = false;
                StatusFlag = 1;
            }
        }
        #endregion MyRegion
    }
    #endregion HPCHomePageViewModel

}
