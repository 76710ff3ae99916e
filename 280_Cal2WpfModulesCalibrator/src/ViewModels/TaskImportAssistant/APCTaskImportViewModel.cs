/*
 * Reads pressure-gauge tasks from a connected calibrator and lets the user pick tasks to import,
 * or delete tasks from the device. The constructor opens the device once to fill in its name,
 * serial number and version, then closes the port. SelecteGauge or AutoScan shows a dialog and
 * passes its result to GetCalibratorTaskData. That method starts a background thread that fills
 * UUTTypeList with one group per enabled task type, adding to the list through DispatcherInvoke.
 * The IsReadingData, IsSelectedDevice and IsSelectedTask flags together decide IsEnableSelect and
 * IsEnableImport, and each flag change recomputes them. DeleteTask and ClearTasks change the
 * device first and then the local lists.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Threading;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Selbera.Comm.Data.APC;
using Cal2.Util;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;


namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// MEF fills this field when the view model is composed. It is passed to every ShowView
        /// call that opens a dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        #region 共有性質
        /// <summary>
        /// Set once in the constructor. It stays null when creating the device object throws there,
        /// and SelecteGauge and GetCalibratorTaskData check for that null.
        /// </summary>
        private ConSTBaseDevice _ScanedDevice;
        /// <summary>
        /// 掃描到的Gauge
        /// </summary>
        public ConSTBaseDevice ScanedDevice
        {
            get { return _ScanedDevice; }
            set { SetPropertyValue(ref _ScanedDevice, value, "ScanedDevice"); }
        }
        /// <summary>
        /// 選中的Task
        /// </summary>
        private ScanedTask _SelectedScanedTask;
        /// <summary>
        /// DeleteTask does not read this. It works from each task's IsSelected flag instead.
        /// </summary>
        public ScanedTask SelectedScanedTask
        {
            get { return _SelectedScanedTask; }
            set { SetPropertyValue(ref _SelectedScanedTask, value, "SelectedScanedTask"); }
        }
        /// <summary>
        /// Starts as true so that no device counts as selected until GetCalibratorTaskData clears
        /// it.
        /// </summary>
        private bool _IsNotSelectedDevice = true;
        /// <summary>
        /// 未連接到Gauge
        /// </summary>
        public bool IsNotSelectedDevice
        {
            get { return _IsNotSelectedDevice; }
            // Setting this also sets IsSelectedDevice to its negation and recomputes
            // IsEnableSelect. Setting IsNotSelectedDevice = true therefore turns off both the
            // selected state and the select button.
            set
            {
                SetPropertyValue(ref _IsNotSelectedDevice, value, "IsNotSelectedDevice");
                IsSelectedDevice = !IsNotSelectedDevice;
                IsEnableSelect = IsSelectedDevice && !IsReadingData;
            }
        }
        private bool _IsSelectedDevice = false;
        /// <summary>
        /// 連接到Gauge
        /// </summary>
        public bool IsSelectedDevice
        {
            get { return _IsSelectedDevice; }
            set
            {
                SetPropertyValue(ref _IsSelectedDevice, value, "IsSelectedDevice");
            }
        }
        private Cursor _CursorStatus = Cursors.Arrow;
        /// <summary>
        /// 鼠標游標
        /// </summary>
        public Cursor CursorStatus
        {
            get { return _CursorStatus; }
            set { SetPropertyValue(ref _CursorStatus, value, "CursorStatus"); }
        }
        private bool _IsReadingData = false;
        /// <summary>
        /// 是否正在讀取數據
        /// </summary>
        public bool IsReadingData
        {
            get { return _IsReadingData; }
            // Each change also swaps the status text between the reading and finished resource
            // strings, and switches the cursor between Wait and Arrow. Callers therefore only need
            // to set this one flag.
            set { SetPropertyValue(ref _IsReadingData, value, "IsReadingData"); ReadingStatus = IsReadingData ? LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA") : LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER"); CursorStatus = IsReadingData ? Cursors.Wait : Cursors.Arrow; }
        }
        /// <summary>
        /// The status starts with the reading text even though IsReadingData starts false.
        /// </summary>
        private string _ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");
        /// <summary>
        /// 狀態顯示
        /// </summary>
        public string ReadingStatus
        {
            get { return _ReadingStatus; }
            set { SetPropertyValue(ref _ReadingStatus, value, "ReadingStatus"); }
        }
        /// <summary>
        /// Replaced with a new collection at the start of each read and after a full clear. Items
        /// are added only through DispatcherInvoke, because the reader thread fills it.
        /// </summary>
        private ObservableCollection<ScanedUUTData> _UUTTypeList = new ObservableCollection<ScanedUUTData>();
        /// <summary>
        /// 掃描到的UUTType
        /// </summary>
        public ObservableCollection<ScanedUUTData> UUTTypeList
        {
            get { return _UUTTypeList; }
            set { SetPropertyValue(ref _UUTTypeList, value, "UUTTypeList"); }
        }
        /// <summary>
        /// The reader thread sets this to the group it added last, so after a full read it points
        /// at the last non-empty type group.
        /// </summary>
        private ScanedUUTData _SelectedUUTType = new ScanedUUTData();
        /// <summary>
        /// 選中的UUTType
        /// </summary>
        public ScanedUUTData SelectedUUTType
        {
            get { return _SelectedUUTType; }
            set { SetPropertyValue(ref _SelectedUUTType, value, "SelectedUUTType"); }
        }

        private bool _SelectedUUTTypeTaskAllCheck;
        /// <summary>
        /// 全選
        /// </summary>
        public bool SelectedUUTTypeTaskAllCheck
        {
            get { return _SelectedUUTTypeTaskAllCheck; }
            set
            {
                // Stores the flag first, then copies the same value to every task of the selected
                // group. If no group is selected or the group has no tasks, only the flag changes.
                SetPropertyValue(ref _SelectedUUTTypeTaskAllCheck, value, () => SelectedUUTTypeTaskAllCheck);
                if (SelectedUUTType != null && SelectedUUTType.ScanedUUTTaskList != null && SelectedUUTType.ScanedUUTTaskList.Count > 0)
                    foreach (ScanedTask t in SelectedUUTType.ScanedUUTTaskList)
                        t.IsSelected = value;
            }
        }

        /// <summary>
        /// 選中的Task組合,方便删除
        /// </summary>
        private ObservableCollection<ScanedTask> _SelectTasks;
        /// <summary>
        /// Rebuilt for each UUT group in DeleteTask. It collects the tasks whose device-side delete
        /// succeeded, so that only those are removed from the local list.
        /// </summary>
        public ObservableCollection<ScanedTask> SelectTasks
        {
            get { return _SelectTasks; }
            set { SetPropertyValue(ref _SelectTasks, value, "SelectTasks"); }
        }
        /// <summary>
        /// 判斷該UUT是否被選中，決定刪除按鈕是否可用
        /// </summary>
        private bool _IsSelectedTask;
        /// <summary>
        /// Set only by TaskSelectionMethod. It is true when any task in any group is checked.
        /// </summary>
        public bool IsSelectedTask
        {
            get { return _IsSelectedTask; }
            set { SetPropertyValue(ref _IsSelectedTask, value, "IsSelectedTask"); }
        }

        /// <summary>
        /// Every place that sets this uses the same rule: enabled only when no read is running and
        /// at least one task is checked.
        /// </summary>
        private bool _IsEnableImport = false;
        /// <summary>
        /// 導入Task按鈕是否可用
        /// </summary>
        public bool IsEnableImport
        {
            get { return _IsEnableImport; }
            set { SetPropertyValue(ref _IsEnableImport, value, "IsEnableImport"); }
        }
        /// <summary>
        /// Enabled only while a device is selected and no read is running.
        /// </summary>
        private bool _IsEnableSelect = false;
        /// <summary>
        /// 創建掃描按鈕是否可用
        /// </summary>
        public bool IsEnableSelect
        {
            get { return _IsEnableSelect; }
            set { SetPropertyValue(ref _IsEnableSelect, value, "IsEnableSelect"); }
        }
        public IDelegateCommand AutoScanCommand { get; private set; }
        public IDelegateCommand ImportCommand { get; private set; }
        public IDelegateCommand SettingCommand { get; private set; }
        public IDelegateCommand ExitCommand { get; private set; }
        public IDelegateCommand StopScanCommand { get; private set; }
        public IDelegateCommand SelecteGaugeCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand DeleteAllTaskInstrumentCommand { get; private set; }
        public IDelegateCommand SelectAllTaskCommand { get; private set; }
        public IDelegateCommand InverseAllTaskCommand { get; private set; }
        private ObservableCollection<Cal2.Wpf.ModuleBase.UUTType> uutTypeList = new ObservableCollection<Cal2.Wpf.ModuleBase.UUTType>();
        /// <summary>
        /// Written by the reader thread before any task is read. Every ScanedTask built afterwards
        /// receives it, and GetValidInputUnit and GetValidOutputUnit choose their path based on it.
        /// </summary>
        public iVersion Ivs { get; set; }
        private int TaskNameChoose = 20;
        private bool IsNotMatchUUT = false;
        /// <summary>
        /// Holds the current reader thread so that StopScan can abort it. It is replaced on each
        /// read.
        /// </summary>
        private Thread thrReadData;
        /// <summary>
        /// 開啟Task名稱前綴
        /// </summary>
        public override string RecordNoPrefix
        {
            // Reads the Prefix key of the Config section from the import-assistant INI file each
            // time, so a changed setting applies without reloading.
            get
            {
                return INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Prefix");
            }
        }
        #endregion
        #region 數據
        /// <summary>
        /// Connects each command to its handler. ExitCommand receives the CancelEventArgs of the
        /// close. The constructor then talks to the device once, using the given communication
        /// settings.
        /// </summary>
        public APCTaskImportViewModel(CommSettings comSetting)
        {
            AutoScanCommand = new DelegateCommand(AutoScan);
            ImportCommand = new DelegateCommand(Import);
            SettingCommand = new DelegateCommand(Setting);
            ExitCommand = new DelegateCommand<CancelEventArgs>(Exit);
            StopScanCommand = new DelegateCommand(StopScan);
            SelecteGaugeCommand = new DelegateCommand(SelecteGauge);
            DeleteCommand = new DelegateCommand(DeleteTask);
            DeleteAllTaskInstrumentCommand = new DelegateCommand(ClearTasks);
            SelectAllTaskCommand = new DelegateCommand(SelectAllTask);
            InverseAllTaskCommand = new DelegateCommand(InverseAllTask);
            GlobalParam.Instance.SerialPortName = string.Empty;
            // Name, SN and Version are read in order and the port is closed. Any exception is
            // swallowed, so fields set before the failing step keep their values. If the device
            // object could not be created, ScanedDevice stays null and later actions report that
            // no device was scanned.
            try
            {
                //掃描Gauge
                ScanedDevice = new APCBase(comSetting);
                //Gauge名稱賦值
                Name = ScanedDevice.GetName();
                //Gauge序列號賦值
                SN = ScanedDevice.GetSN();
                //Gauge版本號賦值
                Version = (ScanedDevice as APCBase).GetVersion().Result;
                //關閉端口
                ScanedDevice.Close();
            }
            catch
            {
            }
        }
        /// <summary>
        /// 停止掃描
        /// </summary>
        public void StopScan()
        {
            // Aborts the reader only while a read is flagged as running. An abort failure is
            // ignored so that the cleanup in finally still runs.
            try
            {
                if (IsReadingData)
                    thrReadData.Abort();
            }
            catch
            { }
            finally
            {
                // The port is closed and the flags are reset even when no read was running.
                // IsReadingData is cleared first, because both enable rules read it.
                if (ScanedDevice != null)
                    ScanedDevice.Close();
                IsReadingData = false;
                IsEnableSelect = IsSelectedDevice && !IsReadingData;
                IsEnableImport = !IsReadingData && IsSelectedTask;
            }
        }
        /// <summary>
        /// 刪除Task
        /// </summary>
        private void DeleteTask()
        {
            // The initial value is always overwritten by a case that matches the task's gauge type
            // before it is used.
            Selbera.Comm.Data.APC.TaksType type = TaksType.Dial;
            string strTittle = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            string strCaption = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE");
            // Nothing is touched on the device or in the lists unless the user confirms.
            bool result = ACalMessageBox.ShowQuestion(strTittle, strCaption) == MessageBoxResult.Yes;
            if (!result) return;

            // Each group is handled separately. Within a group, deletes go to the device in
            // ascending index order, and TaskRefresh uses that order to correct the device index.
            foreach (ScanedUUTData uut in this.UUTTypeList)
            {
                SelectTasks = new ObservableCollection<ScanedTask>();
                // The loop uses the original indices, because nothing is removed from the list
                // until the loop ends. That keeps i equal to the task's position as it was read.
                for (int i = 0; i < uut.ScanedUUTTaskList.Count; i++)
                {
                    if (uut.ScanedUUTTaskList[i].IsSelected)
                        switch (uut.ScanedUUTTaskList[i].TaskData.TaskingType)
                        {
                            case PressureGaugeType.Dial:
                                type = TaksType.Dial;
                                // TaskRefresh receives the list count, which is still the
                                // pre-delete count, together with the local index. The task is
                                // queued for local removal only when the device confirms the
                                // delete.
                                bool result1 = TaskRefresh(type, uut.ScanedUUTTaskList.Count, i);
                                if (result1)
                                {
                                    SelectTasks.Add(uut.ScanedUUTTaskList[i]);
                                }
                                else
                                { }
                                break;
                            case PressureGaugeType.Digital:
                                type = TaksType.Digital;
                                bool result2 = TaskRefresh(type, uut.ScanedUUTTaskList.Count, i);
                                if (result2)
                                {
                                    SelectTasks.Add(uut.ScanedUUTTaskList[i]);
                                }
                                break;
                            case PressureGaugeType.Transmitter:
                                type = TaksType.Transmitter;
                                bool result3 = TaskRefresh(type, uut.ScanedUUTTaskList.Count, i);
                                if (result3)
                                {
                                    SelectTasks.Add(uut.ScanedUUTTaskList[i]);
                                }
                                break;
                            case PressureGaugeType.Switch:
                                type = TaksType.Switch;
                                bool result4 = TaskRefresh(type, uut.ScanedUUTTaskList.Count, i);
                                if (result4)
                                {
                                    SelectTasks.Add(uut.ScanedUUTTaskList[i]);
                                }
                                break;
                            case PressureGaugeType.IPConverter:
                                type = TaksType.IPConverter;
                                bool result5 = TaskRefresh(type, uut.ScanedUUTTaskList.Count, i);
                                if (result5)
                                {
                                    SelectTasks.Add(uut.ScanedUUTTaskList[i]);
                                }
                                break;
                        }
                }
                // The port is closed after each group's deletes.
                ScanedDevice.Close();
                // Removal happens here, after the index loop, so that the indices used above were
                // not shifted. Only tasks that are still checked are removed.
                foreach (ScanedTask t in SelectTasks)
                {
                    if (t.IsSelected)
                    {
                        uut.ScanedUUTTaskList.Remove(t);
                    }
                }
            }
            (this.TaskSelectionMethod)();
        }
        /// <summary>
        /// 刷新Gauge任務
        /// </summary>
        private bool TaskRefresh(Selbera.Comm.Data.APC.TaksType type, int originalCount, int selectIndex)
        {
            // Asks the device how many tasks of this type remain. Because the local list has not
            // shrunk yet, the difference from originalCount is the number already deleted in this
            // pass.
            int afterCount = (ScanedDevice as APCBase).GetTaskCount(type).Result;
            // Example: a group of 5 tasks with indices 1 and 3 checked. The first delete sees
            // afterCount 5, so sel is 0. The second delete sees afterCount 4, so sel is 1.
            int sel = originalCount - afterCount;
            // Device task numbers are 1-based and close up after each delete. In the example,
            // index 1 deletes device task 2, and index 3 deletes device task 3 + 1 - 1 = 3, which
            // is the task first read as number 4. A failed delete leaves the count unchanged, so
            // later indices stay aligned.
            bool revoeResult = (ScanedDevice as APCBase).DeleteTask(type, selectIndex + 1 - sel).IsCorrect;
            if (revoeResult)
            {
                return true;
            }
            else
                return false;
        }


        /// <summary>
        /// Removes every task of every type from the device, after confirmation.
        /// </summary>
        private void ClearTasks()
        {
            string strTittle = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            string strCaption = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETOCLEARTASK");
            string str = LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_CLEARSUCCESS");
            bool result = ACalMessageBox.ShowQuestion(strTittle, strCaption) == MessageBoxResult.Yes;
            if (!result) return;
            if (ScanedDevice != null)
            {
                // The local list and selection are reset only when the device reports success. On
                // failure no message is shown.
                bool temp = (ScanedDevice as APCBase).DeleteAllTasks().IsCorrect;
                if (temp)
                {
                    // Setting IsNotSelectedDevice also clears IsSelectedDevice and disables
                    // selection, so the user must select the device again to reload tasks.
                    if (IsSelectedDevice)
                    {
                        IsNotSelectedDevice = true;
                        UUTTypeList = new ObservableCollection<ScanedUUTData>();
                    }
                    ACalMessageBox.ShowInfo(strTittle, str);
                }
                // The port is closed whether or not the clear succeeded.
                ScanedDevice.Close();
            }
        }
        /// <summary>
        /// 判斷該UUT是否被選中，一個被選中就算被選中了該UUT
        /// </summary>
        public void TaskSelectionMethod()
        {
            // Returns at the first checked task, so the work done depends on how early a checked
            // task appears. Tasks from the reader thread call this through their
            // TaskSelectedChanged subscription.
            foreach (ScanedUUTData t in UUTTypeList)
            {
                foreach (ScanedTask k in t.ScanedUUTTaskList)
                {
                    if (k.IsSelected)
                    {
                        IsSelectedTask = true;
                        IsEnableImport = !IsReadingData && IsSelectedTask;
                        return;
                    }
                }
            }
            // This is reached only when no task in any group is checked, which includes the case
            // where there are no groups.
            IsSelectedTask = false;
            IsEnableImport = !IsReadingData && IsSelectedTask;
        }
        /// <summary>
        /// 連接之前先查看該校驗儀的任務
        /// </summary>
        public void SelecteGauge()
        {
            // With no scanned device, the else branch asks the user to check the connection and
            // power.
            if (ScanedDevice != null)
            {
                //若正在讀取數據不允許連接到新的微壓計
                if (IsReadingData) return;
                try
                {
                    // The selection dialog opens only when the device reports that it exists.
                    if (ScanedDevice.IsExist())
                    {
                        GaugeSelectionViewModel vm = new GaugeSelectionViewModel();
                        // Shows the gauge selection dialog. Its result decides whether a read
                        // starts.
                        var rets = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant.GaugeSelectionView", vm);
                        // GetCalibratorTaskData starts the background read only for a true result.
                        // For any other result it does nothing.
                        GetCalibratorTaskData(rets.Value);
                        //未選擇則關閉端口

                        if (!rets.Value)
                        {
                            // The port stays open when the user confirms the dialog, because the
                            // reader thread uses it and closes it itself.
                            ScanedDevice.Close();
                        }
                    }
                }
                catch
                {
                    // Any exception during the check, the dialog or starting the read ends here.
                    // The device is marked as not selected.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
                    IsNotSelectedDevice = true;
                }
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTSCANDEVICE"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON")));
            }

        }

        /// <summary>
        /// 顯示掃描頁
        /// </summary>
        public void AutoScan()
        {
            // Shows the device scan dialog and, as in SelecteGauge, starts a read only if the
            // dialog returns true.
            ScanDeviceViewModel vm = new ScanDeviceViewModel();
            var rets = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant.ScanDeviceView", vm);
            GetCalibratorTaskData(rets.Value);
        }

        /// <summary>
        /// Uses the version-aware unit lookup once the device version is known. Before that, or if
        /// the version request failed, it returns the raw unit stored in the task.
        /// </summary>
        private string GetValidInputUnit(Selbera.Comm.Data.APC.Task task)
        {
            if (Ivs == null)
            {
                return task.InputingUnit;
            }
            else
            {
                return task.GetInputingUnit(Ivs);
            }
        }

        /// <summary>
        /// Uses the same version rule as GetValidInputUnit, applied to the output unit.
        /// </summary>
        private string GetValidOutputUnit(Selbera.Comm.Data.APC.Task task)
        {
            if (Ivs == null)
            {
                return task.OutputingUnit;
            }
            else
            {
                return task.GetOutputingUnit(Ivs);
            }
        }

        /// <summary>
        /// 讀取Gauge中的數據
        /// </summary>
        /// <param name="result1"></param>
        public void GetCalibratorTaskData(bool result1)
        {
            // The outer catch logs errors from the setup on the calling thread. The reader thread
            // has its own handlers.
            try
            {
                if (result1 == true)
                {
                    if (ScanedDevice != null)
                    {
                        // The flags are set in this order so that both enable rules see
                        // IsReadingData as true. As a result, select and import stay disabled
                        // while the read runs.
                        IsNotSelectedDevice = false;
                        IsReadingData = true;
                        IsEnableSelect = IsSelectedDevice && !IsReadingData;
                        IsEnableImport = !IsReadingData && IsSelectedTask;
                        // Fresh collections replace the old ones so that no tasks from a previous
                        // read remain.
                        UUTTypeList = new ObservableCollection<ScanedUUTData>();
                        SelectedUUTType = new ScanedUUTData();

                        // Each task type is read only if its flag is true in the INI file. Every
                        // flag defaults to false, so a missing file leaves all groups empty.
                        bool IsSelectedDial = false;
                        bool IsSelectedDigital = false;
                        bool IsSelectedTransmitter = false;
                        bool IsSelectedSwitch = false;
                        bool IsSelectedIPconverter = false;
                        IsNotSelectedDevice = false;
                        try
                        {
                            if (File.Exists(Cal2FileSystem.Instance.ImportTaskAssistFile))
                            {
                                // The parses run in order inside a single try block. If one value
                                // is missing or not a boolean, the flags before it keep their
                                // parsed values and the rest stay false.
                                IsSelectedDial = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedDial"));
                                IsSelectedDigital = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedDigital"));
                                IsSelectedTransmitter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedTransmitter"));
                                IsSelectedSwitch = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedSwitch"));
                                IsSelectedIPconverter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedIPConverter"));
                            }
                        }
                        catch
                        { }
                        //開啟線程讀取Task中數據          
                        thrReadData = new Thread(new ThreadStart(() =>
                        {
                            // Everything inside this block runs on the reader thread. Collection
                            // changes are marshalled through DispatcherInvoke, but the flag
                            // properties are set directly.
                            try
                            {
                            // Each device request may be retried up to three times.
                            ScanedDevice.RetryCount = 3;
                            // The version is fetched before any task, so that every ScanedTask
                            // created below is built with it.
                            iResponse<iVersion> iVersionResponse = (ScanedDevice as APCBase).GetiVersion();
                            if (iVersionResponse.IsCorrect)
                            {
                                Ivs = iVersionResponse.Result;
                            }

                            #region Dial
                            // The Dial, Digital, Transmitter, Switch and IPConverter blocks follow
                            // the same pattern and run in that order. When the count is zero, no
                            // group is created for that type.
                            if (IsSelectedDial)
                            {
                                //先獲取該微壓計中有多少個Task
                                int taskCount = (ScanedDevice as APCBase).GetTaskCount(Selbera.Comm.Data.APC.TaksType.Dial).Result;
                                // Example: a count of 3 adds one group and then reads device tasks
                                // 1, 2 and 3.
                                if (taskCount > 0)
                                {
                                    ScanedUUTData uutDataTemp = new ScanedUUTData();
                                    uutDataTemp.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE;
                                    uutDataTemp.ScanedUUTType.ResxName = "TASKIMPORTASSISTANT_DIALPRESSUREGAUGE";
                                    uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DIALPRESSUREGAUGE");
                                    // The group is added and selected on the UI thread before its
                                    // tasks arrive, so its task list fills while the user watches.
                                    DispatcherInvoke(() =>
                                    {
                                        UUTTypeList.Add(uutDataTemp);
                                        SelectedUUTType = UUTTypeList[UUTTypeList.Count - 1];
                                    });
                                    for (int i = 0; i < taskCount; i++)
                                    {
                                        // The device numbers tasks from 1, so the loop index is
                                        // offset by one. DeleteTask relies on the same numbering.
                                        Selbera.Comm.Data.APC.Task taskTemp = (ScanedDevice as APCBase).GetTask(Selbera.Comm.Data.APC.TaksType.Dial, i + 1).Result;

                                        ScanedTask scanedTaskTemp = new ScanedTask(Ivs);
                                        scanedTaskTemp.TaskData = taskTemp;
                                        // This subscription connects each task's checkbox to the
                                        // import-button state.
                                        scanedTaskTemp.TaskSelectedChanged += TaskSelectionMethod;
                                        scanedTaskTemp.IsSelected = false;
                                        scanedTaskTemp.SequenceNumber = i + 1;
                                        // Fills the Dial-specific details into the task before it
                                        // is added to the visible list.
                                        ReadDialData(scanedTaskTemp);
                                        DispatcherInvoke(() =>
                                        {
                                            uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);
                                        });

                                    }
                                }
                            }
                            #endregion
                            #region Digital
                            // The Digital block keeps the object returned by ReadDigitalData as
                            // the task to add.
                            if (IsSelectedDigital)
                            {
                                //先獲取該微壓計中有多少個Task
                                int taskCount = (ScanedDevice as APCBase).GetTaskCount(Selbera.Comm.Data.APC.TaksType.Digital).Result;
                                if (taskCount > 0)
                                {
                                    ScanedUUTData uutDataTemp = new ScanedUUTData();
                                    uutDataTemp.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE;
                                    uutDataTemp.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE";
                                    uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
                                    DispatcherInvoke(() =>
                                    {
                                        UUTTypeList.Add(uutDataTemp);
                                        SelectedUUTType = UUTTypeList[UUTTypeList.Count - 1];
                                    });
                                    for (int i = 0; i < taskCount; i++)
                                    {
                                        //根據獲取的Task數依次讀取
                                        Selbera.Comm.Data.APC.Task taskTemp = (ScanedDevice as APCBase).GetTask(Selbera.Comm.Data.APC.TaksType.Digital, i + 1).Result;

                                        ScanedTask scanedTaskTemp = new ScanedTask(Ivs);
                                        scanedTaskTemp.TaskData = taskTemp;
                                        scanedTaskTemp.TaskSelectedChanged += TaskSelectionMethod;
                                        scanedTaskTemp.IsSelected = false;
                                        scanedTaskTemp.SequenceNumber = i + 1;
                                        // The returned task replaces the local reference, and that
                                        // is the object added to the group.
                                        scanedTaskTemp = ReadDigitalData(scanedTaskTemp);
                                        DispatcherInvoke(() =>
                                        {

                                            uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);

                                        });
                                    }
                                }
                            }
                            #endregion
                            #region Transmitter
                            // The Transmitter block, like Digital, adds the object returned by its
                            // reader method.
                            if (IsSelectedTransmitter)
                            {
                                //先獲取該微壓計中有多少個Task
                                int taskCount = (ScanedDevice as APCBase).GetTaskCount(Selbera.Comm.Data.APC.TaksType.Transmitter).Result;
                                if (taskCount > 0)
                                {
                                    ScanedUUTData uutDataTemp = new ScanedUUTData();
                                    uutDataTemp.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_TRANSMITTER;
                                    uutDataTemp.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURETRANSMITTER";
                                    uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
                                    DispatcherInvoke(() =>
                                    {
                                        UUTTypeList.Add(uutDataTemp);
                                        SelectedUUTType = UUTTypeList[UUTTypeList.Count - 1];
                                    });
                                    for (int i = 0; i < taskCount; i++)
                                    {
                                        //根據獲取的Task數依次讀取
                                        Selbera.Comm.Data.APC.Task taskTemp = (ScanedDevice as APCBase).GetTask(Selbera.Comm.Data.APC.TaksType.Transmitter, i + 1).Result;

                                        ScanedTask scanedTaskTemp = new ScanedTask(Ivs);
                                        scanedTaskTemp.TaskData = taskTemp;
                                        scanedTaskTemp.TaskSelectedChanged += TaskSelectionMethod;
                                        scanedTaskTemp.IsSelected = false;
                                        scanedTaskTemp.SequenceNumber = i + 1;
                                        scanedTaskTemp = ReadTransmitterData(scanedTaskTemp);
                                        DispatcherInvoke(() =>
                                        {

                                            uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);

                                        });
                                    }
                                }
                            }
                            #endregion
                            #region Switch
                            // The Switch block fills data through ReadSwitchData without
                            // reassigning the task.
                            if (IsSelectedSwitch)
                            {
                                //先獲取該微壓計中有多少個Task
                                int taskCount = (ScanedDevice as APCBase).GetTaskCount(Selbera.Comm.Data.APC.TaksType.Switch).Result;
                                if (taskCount > 0)
                                {
                                    ScanedUUTData uutDataTemp = new ScanedUUTData();
                                    uutDataTemp.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_SWITCHES;
                                    uutDataTemp.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURESWITCHES";
                                    uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");
                                    DispatcherInvoke(() =>
                                    {
                                        UUTTypeList.Add(uutDataTemp);
                                        SelectedUUTType = UUTTypeList[UUTTypeList.Count - 1];
                                    });
                                    for (int i = 0; i < taskCount; i++)
                                    {
                                        //根據獲取的Task數依次讀取
                                        Selbera.Comm.Data.APC.Task taskTemp = (ScanedDevice as APCBase).GetTask(Selbera.Comm.Data.APC.TaksType.Switch, i + 1).Result;

                                        ScanedTask scanedTaskTemp = new ScanedTask(Ivs);
                                        scanedTaskTemp.TaskData = taskTemp;
                                        scanedTaskTemp.TaskSelectedChanged += TaskSelectionMethod;
                                        scanedTaskTemp.IsSelected = false;
                                        scanedTaskTemp.SequenceNumber = i + 1;
                                        ReadSwitchData(scanedTaskTemp);
                                        DispatcherInvoke(() =>
                                        {
                                            uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);
                                        });
                                    }
                                }
                            }
                            #endregion
                            #region IPConverter
                            // The IPConverter block is the last one, so when its count is above
                            // zero its group becomes the final SelectedUUTType.
                            if (IsSelectedIPconverter)
                            {
                                //先獲取該微壓計中有多少個Task
                                int taskCount = (ScanedDevice as APCBase).GetTaskCount(Selbera.Comm.Data.APC.TaksType.IPConverter).Result;
                                if (taskCount > 0)
                                {
                                    ScanedUUTData uutDataTemp = new ScanedUUTData();
                                    uutDataTemp.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_IPCONVERTERS;
                                    uutDataTemp.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_IPCONVERTERS";
                                    uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");
                                    DispatcherInvoke(() =>
                                    {
                                        UUTTypeList.Add(uutDataTemp);
                                        SelectedUUTType = UUTTypeList[UUTTypeList.Count - 1];
                                    });
                                    for (int i = 0; i < taskCount; i++)
                                    {
                                        //根據獲取的Task數依次讀取
                                        Selbera.Comm.Data.APC.Task taskTemp = (ScanedDevice as APCBase).GetTask(Selbera.Comm.Data.APC.TaksType.IPConverter, i + 1).Result;

                                        ScanedTask scanedTaskTemp = new ScanedTask(Ivs);
                                        scanedTaskTemp.TaskData = taskTemp;
                                        scanedTaskTemp.TaskSelectedChanged += TaskSelectionMethod;
                                        scanedTaskTemp.IsSelected = false;
                                        scanedTaskTemp.SequenceNumber = i + 1;
                                        ReadIPConverterData(scanedTaskTemp);
                                        DispatcherInvoke(() =>
                                        {
                                            uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);
                                        });
                                    }
                                }
                            }
                            #endregion
                            }
                            catch (ThreadAbortException)
                            {
                            }
                            catch (Exception ex)
                            {
                                // Errors other than the abort from StopScan are logged. The groups
                                // read before the error remain in the list.
                                Cal2Logger.Instance.Exception(ex);
                            }
                            finally
                            {
                            // These steps run on the reader thread when the read ends.
                            // Releasing the port and the flags here lets the user select again or
                            // import.
                            ScanedDevice.Close();
                            IsReadingData = false;
                            IsEnableSelect = IsSelectedDevice && !IsReadingData;
                            IsEnableImport = !IsReadingData && IsSelectedTask;
                            }
                        }));
                        // A background thread does not keep the process alive, so closing the
                        // application does not wait for a read to finish.
                        thrReadData.IsBackground = true;
                        // The method returns right away. The read finishes later on its own
                        // thread, and its finally block then re-enables the buttons.
                        thrReadData.Start();
                    }
                    else
                    {
                        // A true result with no device object only marks the device as not
                        // selected.
                        IsNotSelectedDevice = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions here come from the setup steps only. Exceptions inside the reader
                // thread are handled there.
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion
    }
}
