/*
 * Reads the tasks stored on a connected DPCEX documentor device, lets the user filter, group and
 * tick them, and then imports their results or their UUTs into the local database or deletes them
 * on the device. The constructor with parameters opens the device once to fill Name, SN and
 * Version, and then closes it. A scan runs from ReadTask, or from RefreshScan without the dialog,
 * into GetTaskInfo. GetTaskInfo starts a worker thread that calls ScanTaskData, which calls
 * InitailScanTaskData once per ticked category, and that calls GetScanedTaskList. The shared
 * ScanedTask objects sit both in ScanedTasks and in each type's list, and their IsSelected flags
 * drive ImportTask, ImportUUT and DeleteTask. Each of these does its work on a background thread,
 * updates the progress properties, shows message boxes through DispatcherInvoke, and closes the
 * device when it finishes.
 */
#region Using Directives



using System;

using System.Collections.Generic;

using System.Data;

using System.Linq;

using System.Text;

using System.Threading;


using System.Windows;

using System.Windows.Controls;

using System.Windows.Data;

using System.Windows.Documents;

using System.Windows.Ink;

using System.Windows.Input;


using System.Windows.Media.Animation;

using Cal2.Wpf.ModuleBase;

using Cal2.Windows.Interfaces;

using Cal2.Windows.Mvvm;

using System.ComponentModel.Composition;

using System.Collections.ObjectModel;


using Cal2.Wpf.Modules.Calibrator.Views.DPCEXTaskImportAssistant;

using Cal2.DomainModel.TestConfiguration;

using Cal2.DataAccess.DataClass;

using System.Windows.Controls.Primitives;

using Cal2.DataAccess.Config;


using Cal2.DataAccess;

using Selbera.Comm.Core;


using Selbera.Comm.Devices;

using Cal2.DomainModel.Common;

using Selbera.Comm.Devices.DPCEX;

using Cal2.Wpf.ModuleBase.Localization;

using Cal2.Util;

using Cal2.Wpf.Modules.Calibrator.Views;

#endregion



namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant



{
    /// <summary>

    /// 任务导入

    /// </summary>

    public class DPCEXTaskImportViewModel : TaskImportBaseViewModel, IDisposable

    {

        #region Fields

        /// <summary>
        /// Failure detail lines for the current import run. Each import replaces the list with a
        /// new one before it starts, and the lines are appended to the summary message box at the
        /// end.
        /// </summary>
        List<string> importFailInfos = new List<string>();

        /// <summary>
        /// Success counter for the current import run. ImportUUT adds one for each DUT saved.
        /// ImportTask adds the value returned by ImportTaskResult, so the total can be larger than
        /// the number of tasks selected.
        /// </summary>
        int importSuccessedCount = 0;



        /// <summary>
        /// Filled by MEF composition through the Import attribute, and handed to
        /// ModuleManager.ShowView to open the task-kind dialog in ReadTask.
        /// </summary>
        [Import]

        private IUIVisualizer _uiVisualizer = null;



        /// <summary>
        /// Device connection used by every read, import and delete in this class. Both Dispose
        /// routes dispose its CommInstance and then set it to null.
        /// </summary>
        private Selbera.Comm.Devices.DPCEXDocumentorDevice _DeviceInstance;

        private Cursor _CursorStatus = Cursors.Arrow;



        /// <summary>
        /// Copied from the dialog in ReadTask. When it is true, ImportTask also turns each task
        /// whose result import returned more than zero into a UUT and saves it.
        /// </summary>
        private bool _SaveDUTWhileSaveRecord = false;

        /// <summary>
        /// Bound opacity for the view. The IsReadingData setter moves it between 0.7 while reading
        /// and 1.0 when reading ends.
        /// </summary>
        private double _SetOpacity = 1.0;

        /// <summary>
        /// Starts true and becomes false when GetTaskInfo begins a scan.
        /// </summary>
        private bool _IsNotSelectedDevice = true;

        private bool _IsEnableOperate = true;

        private bool _IsReadingData = false;

        /// <summary>
        /// Toggled by SwitchStyle and forced to true at the start of every scan in GetTaskInfo, so
        /// a new scan always opens in folder style.
        /// </summary>
        private bool _IsFolderStyle = false;

        /// <summary>
        /// The starting text matches the starting StatusFlag of Reading. Later changes go through
        /// the StatusFlag setter.
        /// </summary>
        private string _ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");

        private StatusType _StatusFlag = StatusType.Reading;

        private bool _IsShowProgressPanel = false;

        private bool _IsShowBar = true;

        /// <summary>
        /// Progress range. ImportUUT counts the selected tasks, ImportTask counts the selected
        /// result parts, and DeleteTask uses it only to find an empty selection.
        /// </summary>
        private int _BarMaxValue = 0;

        private int _BarCurrentValue = 0;

        private string _ImportShowTitle = string.Empty;

        private string _ImportShowDetail = string.Empty;

        /// <summary>
        /// QueryDUT and QueryTask are set to opposite values by the constructor with parameters, so
        /// exactly one of them is true after it runs. The constructor without parameters leaves
        /// both false.
        /// </summary>
        private bool _QueryDUT = false;

        private bool _QueryTask = false;



        /// <summary>
        /// View over ScanedTasks that SwitchStyle rebuilds when the list style is entered. It is
        /// grouped by "UUTTypeName" through TaskQueryHelpers.RefreshData.
        /// </summary>
        private ListCollectionView _GroupedDeviceTasks;



        /// <summary>
        /// One entry for each instrument category ticked in the dialog, in the order ScanTaskData
        /// checks them. Each entry holds its own ScanedTaskList.
        /// </summary>
        private ObservableCollection<ScanedTaskType> _ScanedTaskTypes;



        private ScanedTaskType _SelectedScanedTaskType;



        /// <summary>
        /// Flat list of every scanned task across all types. The same ScanedTask instances also sit
        /// in the per-type lists, so ticking a task in either view changes the one object that the
        /// import and delete methods read.
        /// </summary>
        private ObservableCollection<ScanedTask> _ScanedTasks;



        private ScanedTask _SelectedTask;



        /// <summary>
        /// Bound to the scan button. It runs ReadTask, which shows the filter dialog first.
        /// </summary>
        public IDelegateCommand AutoScanCommand { get; private set; }



        /// <summary>
        /// Rescans with a dialog model that is never shown, so its default filter settings are
        /// used.
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }



        public IDelegateCommand ImportCommand { get; private set; }



        public IDelegateCommand ImportUUTCommand { get; private set; }



        public IDelegateCommand DeleteTaskCommand { get; private set; }



        public IDelegateCommand SelectTypeChangedCommand { get; private set; }



        public IDelegateCommand SelectAllCommand { get; private set; }



        public IDelegateCommand InverseAllCommand { get; private set; }



        public IDelegateCommand SwitchStyleCommand { get; private set; }



        #endregion



        #region Prpoperties

        public DPCEXDocumentorDevice DeviceInstance

        {

            get

            {

                return _DeviceInstance;

            }

            set

            {

                // Uses the string-name overload of SetPropertyValue. The properties below that
                // pass a lambda get their name from the expression instead.
                SetPropertyValue(ref _DeviceInstance, value, "DeviceInstance");

            }

        }



        public Cursor CursorStatus

        {

            get

            {

                return _CursorStatus;

            }

            set

            {

                SetPropertyValue(ref _CursorStatus, value, "CursorStatus");

            }

        }



        /// <summary>

        /// 导入任务时是否同时保存DUT

        /// </summary>

        public bool SaveDUTWhileSaveRecord

        {

            get

            {

                return _SaveDUTWhileSaveRecord;

            }

            set

            {

                SetPropertyValue(ref _SaveDUTWhileSaveRecord, value, () => SaveDUTWhileSaveRecord);

            }

        }



        public double SetOpacity

        {

            get

            {

                return _SetOpacity;

            }

            set

            {

                SetPropertyValue(ref _SetOpacity, value, "SetOpacity");

            }

        }



        public bool IsNotSelectedDevice

        {

            get

            {

                return _IsNotSelectedDevice;

            }

            set

            {

                SetPropertyValue(ref _IsNotSelectedDevice, value, () => IsNotSelectedDevice);

            }

        }



        public bool IsEnableOperate

        {

            get

            {

                return _IsEnableOperate;

            }

            set

            {

                SetPropertyValue(ref _IsEnableOperate, value, () => IsEnableOperate);

            }

        }



        public bool IsFolderStyle

        {

            get

            {

                return _IsFolderStyle;

            }

            set

            {

                SetPropertyValue(ref _IsFolderStyle, value, () => IsFolderStyle);

            }

        }



        public bool IsReadingData

        {

            get

            {

                return _IsReadingData;

            }

            set

            {

                // Raises the change first and then updates the related visuals. Setting it to
                // false restores the cursor and opacity but leaves StatusFlag alone, so callers
                // such as GetTaskInfo set FinishRead themselves.
                SetPropertyValue(ref _IsReadingData, value, "IsReadingData");

                if (value)

                {

                    StatusFlag = StatusType.Reading;

                    CursorStatus = Cursors.Wait;

                    SetOpacity = 0.7;

                }

                else

                {

                    CursorStatus = Cursors.Arrow;

                    SetOpacity = 1.0;

                }

            }

        }



        public string ReadingStatus

        {

            get

            {

                return _ReadingStatus;

            }

            set

            {

                SetPropertyValue(ref _ReadingStatus, value, "ReadingStatus");

            }

        }



        public StatusType StatusFlag

        {

            get

            {

                return _StatusFlag;

            }

            set

            {

                // Every status write also rewrites ReadingStatus with the matching localized text.
                // Any value not listed falls back to the same text as FinishRead.
                SetPropertyValue(ref _StatusFlag, value, "StatusFlag");

                switch (value)

                {

                    case StatusType.Reading:

                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");

                        break;

                    case StatusType.FinishRead:

                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");

                        break;

                    case StatusType.Importing:

                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA");

                        break;

                    case StatusType.ImportSuccess:

                        ReadingStatus = LanguageHelper.Instance.GetString("LANG_SCHEDULE_FINISHED");

                        break;

                    case StatusType.ImportFailed:

                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILED");

                        break;

                    default:

                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");

                        break;

                }

            }

        }



        public bool IsShowProgressPanel

        {

            get

            {

                return _IsShowProgressPanel;

            }

            set

            {

                SetPropertyValue(ref _IsShowProgressPanel, value, () => IsShowProgressPanel);

            }

        }



        public bool IsShowBar

        {

            get

            {

                return _IsShowBar;

            }

            set

            {

                SetPropertyValue(ref _IsShowBar, value, "IsShowBar");

            }

        }





        public int BarMaxValue

        {

            get

            {

                return _BarMaxValue;

            }

            set

            {

                SetPropertyValue(ref _BarMaxValue, value, "BarMaxValue");

            }

        }



        public int BarCurrentValue

        {

            get

            {

                return _BarCurrentValue;

            }

            set

            {

                SetPropertyValue(ref _BarCurrentValue, value, "BarCurrentValue");

            }

        }



        public string ImportShowTitle

        {

            get

            {

                return _ImportShowTitle;

            }

            set

            {

                SetPropertyValue(ref _ImportShowTitle, value, "ImportShowTitle");

            }

        }



        public string ImportShowDetail

        {

            get

            {

                return _ImportShowDetail;

            }

            set

            {

                SetPropertyValue(ref _ImportShowDetail, value, "ImportShowDetail");

            }

        }

            

        public bool QueryDUT

        {

            get

            {

                return _QueryDUT;

            }

            set

            {

                SetPropertyValue(ref _QueryDUT, value, () => QueryDUT);

            }

        }



        public bool QueryTask

        {

            get

            {

                return _QueryTask;

            }

            set

            {

                SetPropertyValue(ref _QueryTask, value, () => QueryTask);

            }

        }



        public ListCollectionView GroupedDeviceTasks

        {

            get

            {

                return _GroupedDeviceTasks;

            }

            set

            {

                SetPropertyValue(ref _GroupedDeviceTasks, value, () => GroupedDeviceTasks);

            }

        }



        public ObservableCollection<ScanedTaskType> ScanedTaskTypes

        {

            get

            {

                return _ScanedTaskTypes;

            }

            set

            {

                SetPropertyValue(ref _ScanedTaskTypes, value, () => ScanedTaskTypes);

            }

        }



        public ScanedTaskType SelectedScanedTaskType

        {

            get

            {

                return _SelectedScanedTaskType;

            }

            set

            {

                SetPropertyValue(ref _SelectedScanedTaskType, value, () => SelectedScanedTaskType);

            }

        }



        public ObservableCollection<ScanedTask> ScanedTasks

        {

            get

            {

                return _ScanedTasks;

            }

            set

            {

                SetPropertyValue(ref _ScanedTasks, value, () => ScanedTasks);

            }

        }



        public ScanedTask SelectedTask

        {

            get

            {

                return _SelectedTask;

            }

            set

            {

                SetPropertyValue(ref _SelectedTask, value, () => SelectedTask);

            }

        }

        #endregion



        #region 构造方法

        /// <summary>

        /// 无参构造方法

        /// </summary>

        public DPCEXTaskImportViewModel()

        {

            //搜索

            AutoScanCommand = new DelegateCommand(ReadTask);

            // Each command calls its private method directly with no CanExecute check, so enabling
            // and disabling the controls rests on IsEnableOperate in the view.
            RefreshCommand = new DelegateCommand(RefreshScan);

            ImportCommand = new DelegateCommand(ImportTask);

            ImportUUTCommand = new DelegateCommand(ImportUUT);

            DeleteTaskCommand = new DelegateCommand(DeleteTask);

            SelectTypeChangedCommand = new DelegateCommand(SelectTypeChanged);

            SelectAllCommand = new DelegateCommand(SelectAll);

            InverseAllCommand = new DelegateCommand(InverseAll);

            SwitchStyleCommand = new DelegateCommand(SwitchStyle);

        }



        public override string RecordNoPrefix

        {

            get

            {

                // The INI file is read again on every get, with no caching, so a change to the
                // "Prefix" key under "Config" shows at the next read.
                return INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "Prefix");

            }

        }



        public override bool SupportQueryCalibratorData

        {

            get

            {

                // Returning true lets the base class call QueryCalibratorData, which this class
                // sends to ReadTask.
                return true;

            }

        }

        /// <summary>

        /// 带参数的构造方法，接受当前选择的设备

        /// </summary>

        /// <param name="comSetting"></param>

        public DPCEXTaskImportViewModel(CommSettings comSetting, bool isQueryDUT)

            : this()

        {

            // The identity reads use .Result, which blocks the constructing thread until each
            // device reply arrives. TryCount is set to 3 only after these reads, so they run under
            // the device's starting retry policy. The device is closed once the identity is
            // cached.
            try

            {

                QueryDUT = isQueryDUT;

                QueryTask = !isQueryDUT;

                // If the device object cannot be created, control jumps to the catch and
                // DeviceInstance stays null. Later commands such as ReadTask call DeviceInstance
                // without a null check.
                DeviceInstance = new DPCEXDocumentorDevice(comSetting);

                Name = DeviceInstance.GetName();

                SN = DeviceInstance.GetSN();

                Version = DeviceInstance.GetVersion().Result;

                DeviceInstance.Policy.TryCount = 3;

                DeviceInstance.Close();

            }

            catch (Exception ex)

            {

                // All failures in the block above end here, and every step after the failing one
                // is skipped.
                ex.HandleException();

            }

        }



        public override void QueryCalibratorData()

        {

            // Same entry point as AutoScanCommand: a device check, the filter dialog, then a
            // background scan.
            ReadTask();

        }

        #endregion



        /// <summary>

        /// 释放资源

        /// </summary>

        /// <param name="isDisposing"></param>

        protected override void Dispose(bool isDisposing)

        {

            // The isDisposing flag is not looked at. Both this override and the explicit
            // IDisposable.Dispose below run the same steps, and the null check makes a second call
            // do nothing.
            if (DeviceInstance != null)

            {

                DeviceInstance.CommInstance.Dispose();

            }

            DeviceInstance = null;

        }

        #region IDisposable 成员



        void IDisposable.Dispose()

        {

            if (DeviceInstance != null)

            {

                DeviceInstance.CommInstance.Dispose();

            }

            DeviceInstance = null;

        }



        #endregion



        #region Private Methods

        /// <summary>

        /// 读取任务

        /// </summary>

        private void ReadTask()

        {

            // Only a device that IsExist reports as present goes on. Its serial number, name and
            // version are read again so a swapped device is shown correctly before scanning.
            if (DeviceInstance.IsExist())

            {

                // The serial here comes from GetSerialNumber, while the constructor uses GetSN.
                // Both write into the same SN property.
                SN = DeviceInstance.GetSerialNumber().Result;

                Name = DeviceInstance.GetName();

                Version = DeviceInstance.GetVersion().Result;

               TaskKindSelectViewModel searchVM = new TaskKindSelectViewModel( QueryDUT);

                System.Nullable<bool> result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.DPCEXTaskImportAssistant.TaskKindSelectView", searchVM, null);

                // ShowView returns a nullable bool. A dialog closed without a result gives null,
                // and "?? false" treats that the same as cancel.
                if (result ?? false)

                {

                    this.SaveDUTWhileSaveRecord = searchVM.SaveDUTWhileSaveRecord;



                    // This holds whenever the constructor with parameters was used, since it sets
                    // one of the two flags to true.
                    if (this.QueryTask || this.QueryDUT)

                    {

                        GetTaskInfo(searchVM);

                    }

                }

                else

                {

                    // On cancel no scan thread will run to close the device, so it is closed here.
                    DeviceInstance.Close();

                }

            }

            else

            {

                // The device is missing: only the message box is shown, and the current list and
                // state stay as they were.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString( "LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString( "TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));

            }

        }



        /// <summary>

        /// 刷新

        /// </summary>

        private void RefreshScan()

        {

            // Same steps as ReadTask without the dialog. The new TaskKindSelectViewModel supplies
            // its default filter choices, and SaveDUTWhileSaveRecord keeps its last value.
            // DeleteTask calls this on the UI thread after a successful delete.
            bool isOpen = DeviceInstance.IsExist();

            if (isOpen)

            {

                this.SN = DeviceInstance.GetSerialNumber().Result;

                Name = DeviceInstance.GetName();

                Version = DeviceInstance.GetVersion().Result;

                TaskKindSelectViewModel searchVM = new TaskKindSelectViewModel(QueryDUT);



                if (this.QueryTask || this.QueryDUT)

                {

                    GetTaskInfo(searchVM);

                }

            }

            else

            {

                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString( "LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString( "TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));

            }

        }



        /// <summary>

        /// 切换样式

        /// </summary>

        private void SwitchStyle()

        {

            // Flips the style first, so the checks below test the new value. Entering the list
            // style (IsFolderStyle false) rebuilds the grouped view from the current ScanedTasks.
            this.IsFolderStyle = !this.IsFolderStyle;

            // In DUT mode a switch never changes the selected task. In task mode the first task is
            // selected in whichever style is now shown.
            if (this.QueryDUT)

            {

                if (!IsFolderStyle)

                {

                    GroupedDeviceTasks = new ListCollectionView(ScanedTasks);

                    TaskQueryHelpers.Instance.RefreshData(GroupedDeviceTasks, "UUTTypeName", null);

                }

            }

            else

            {

                if (!IsFolderStyle)

                {

                    GroupedDeviceTasks = new ListCollectionView(ScanedTasks);

                    TaskQueryHelpers.Instance.RefreshData(GroupedDeviceTasks, "UUTTypeName", null);

                    // Both counts are checked so that FirstOrDefault returns a real task and the
                    // grouped view is not empty. An empty scan leaves SelectedTask as it was.
                    if (this.ScanedTasks != null && this.ScanedTasks.Count > 0 && this.GroupedDeviceTasks != null && this.GroupedDeviceTasks.Count > 0)

                    {

                        this.SelectedTask = this.ScanedTasks.FirstOrDefault();

                    }

                }

                else

                {

                    // Folder style selects the first task of the current type. A type with no
                    // tasks leaves the selection as it was.
                    if (this.SelectedScanedTaskType != null && this.SelectedScanedTaskType.ScanedTaskList.Count > 0)

                    {

                        this.SelectedTask = this.SelectedScanedTaskType.ScanedTaskList[0];

                    }

                }

            }



        }



        /// <summary>

        /// 切换任务类型

        /// </summary>

        private void SelectTypeChanged()

        {

            if (this.SelectedScanedTaskType != null)

            {

                // The null-conditional call gives null when the list is null, and FirstOrDefault
                // gives null when it is empty. Either way the selection is cleared.
                this.SelectedTask = this.SelectedScanedTaskType.ScanedTaskList?.FirstOrDefault();

            }

        }



        /// <summary>

        /// 全选

        /// </summary>

        private void SelectAll()

        {

            // Works only after a scan, because ScanedTasks is created in GetTaskInfo.
            if (this.QueryDUT || this.QueryTask)

            {

                // All() is used only to walk the list. It stops at the first element whose
                // callback returns false, so the callback must return true for every task to be
                // visited.
                this.ScanedTasks.All(task =>

                {

                    task.IsSelected = true;

                    return true;

                });

            }

        }



        /// <summary>

        /// 反选

        /// </summary>

        private void InverseAll()

        {

            if (this.QueryDUT || this.QueryTask)

            {

                // Same All() walk as SelectAll. Each flag is flipped, so with 3 of 5 tasks ticked
                // the other 2 end up ticked.
                this.ScanedTasks.All(dut =>

                {

                    dut.IsSelected = !dut.IsSelected;

                    return true;

                });

            }

        }



        /// <summary>

        /// 导入UUT

        /// </summary>

        private void ImportUUT()

        {

            // Setup runs on the calling thread. The DUT saves run on a worker thread, which also
            // resets the progress state and closes the device when it finishes.
            try

            {

                if (this.DeviceInstance != null)

                {

                    // dataList reads ScanedTasks live and is not a snapshot, so the worker sees
                    // the selection as it is when the loop runs.
                    IEnumerable<ScanedTask> dataList = this.ScanedTasks.Cast<ScanedTask>();

                    IsEnableOperate = false;

                    StatusFlag = StatusType.Importing;

                    IsShowProgressPanel = true;

                    BarCurrentValue = 0;

                    // For example, 5 tasks with 2 ticked give BarMaxValue 2 and a title ending
                    // "(0/2)".
                    BarMaxValue = dataList.Where(t => t.IsSelected).Count();

                    ImportShowTitle = String.Format("{0}({1}/{2})\r\n", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"), BarCurrentValue.ToString(), BarMaxValue.ToString());

                    ImportShowDetail = string.Empty;

                    importFailInfos = new List<string>();

                    importSuccessedCount = 0;

                    // Nothing is ticked: the panel is hidden, a "select one" message is shown, and
                    // the controls are enabled again before returning. No thread is started and
                    // the device is not closed.
                    if (this.BarMaxValue == 0)

                    {

                        this.DispatcherInvoke(new Action(() =>

                         {

                             this.IsShowProgressPanel = false;

                             ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_SELECTONETASK"));

                         }));



                        IsEnableOperate = true;

                        StatusFlag = StatusType.FinishRead;

                        return;

                    }

                    // Worker body. Property writes here happen off the UI thread except inside
                    // DispatcherInvoke, and the counters and failure list are shared with the
                    // setup code above.
                    Thread importTaskThread = new Thread(() =>

                    {

                        foreach (ScanedTask dut in dataList)

                        {

                            if (!dut.IsSelected)//未选择

                            {

                                continue;

                            }



                            // The counter goes up before the import, so the first DUT is shown as
                            // "(1/2)" while it is being saved.
                            BarCurrentValue++;

                            string detailInfo = String.Format("({0}:  {1} ,{2}:  {3} )\r\n", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME"), dut.DeviceName, LanguageHelper.Instance.GetString("LANG_UUT_NO"), dut.DeviceNo);



                            // detailInfo is a new local on each pass, so every dispatched action
                            // shows its own task's name and number.
                            this.DispatcherInvoke(new Action(() =>

                            {

                                ImportShowTitle = String.Format("{0}({1}/{2})", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"), BarCurrentValue.ToString(), BarMaxValue.ToString());

                                ImportShowDetail = detailInfo;

                            }));

                            // Each selected DUT is saved by TaskImportHelpers through the same
                            // DeviceInstance. A false result counts as a failure.
                            bool success = TaskImportHelpers.Instance.ImportDUT(dut, DeviceInstance);

                            if (success)

                            {

                                importSuccessedCount++;

                            }

                            else

                            {

                                importFailInfos.Add(detailInfo);

                            }

                        }



                        // The panel is hidden before the summary. The worker carries on without
                        // waiting for the UI.
                        this.DispatcherInvoke(new Action(() =>

                        {

                            this.IsShowProgressPanel = false;

                        }));



                        // At least one success gives ImportSuccess and a count message. For
                        // example, 3 ticked with 1 failure gives a count of 2, then the localized
                        // failure header formatted with 1, then that task's detail line.
                        if (importSuccessedCount > 0)

                        {

                            StatusFlag = StatusType.ImportSuccess;

                            string msg = String.Format("{0} {1} {2}\r\n", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFINISH"), importSuccessedCount, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UUTCOUNTS"));

                            if (importFailInfos.Count > 0)

                            {

                                msg += System.Environment.NewLine + String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_IMPORT_FAIL_INFO"), importFailInfos.Count) + System.Environment.NewLine;

                                foreach (string ss in importFailInfos)

                                {

                                    msg += ss;

                                }

                            }

                            this.DispatcherInvoke(new Action(() =>

                            {

                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);

                            }));

                        }

                        else

                        {

                            // No successes at all gives ImportFailed and a plain failure message.
                            // The failed detail lines are not listed on this path.
                            StatusFlag = StatusType.ImportFailed;

                            var new1 = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");

                            var new2 = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILED");

                            this.DispatcherInvoke(new Action(() =>

                            {

                                ACalMessageBox.ShowInfo(new1, new2);

                            }));

                        }

                        // Reset on the worker thread after the summary is queued, so the controls
                        // come back and the device is closed whatever the outcome.
                        IsEnableOperate = true;

                        BarMaxValue = 0;

                        BarCurrentValue = 0;

                        this.DeviceInstance.Close();

                    });

                    // LanguageHelper prepares the thread before it starts, because a thread's
                    // settings must be in place before Start. IsBackground keeps the worker from
                    // holding the process open on exit.
                    LanguageHelper.Instance.SetNonUIThreadCulture(importTaskThread);

                    importTaskThread.IsBackground = true;

                    importTaskThread.Start();

                }

            }

            catch (Exception ex)

            {

                // Catches only failures in the setup above on the calling thread. An exception
                // thrown inside the worker thread does not reach this handler.
                ex.HandleException();

                var new0 = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");

                var new1 = String.Format("{0}{1}", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTUUT"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILD"));

                this.DispatcherInvoke(new Action(() =>

                {

                    ACalMessageBox.ShowInfo(new0, new1);

                }));

                StatusFlag = StatusType.ImportFailed;

                this.IsShowProgressPanel = false;

                this.BarMaxValue = 0;

                this.BarCurrentValue = 0;

                IsEnableOperate = true;

            }

        }



        /// <summary>

        /// 导入任务

        /// </summary>

        private void ImportTask()

        {

            // Imports calibration results instead of UUTs. Progress is counted in result parts (As
            // Found and As Left) and not in tasks, with a counting rule that depends on the mode.
            try

            {

                if (this.DeviceInstance != null)

                {

                    IEnumerable<ScanedTask> dataList = this.ScanedTasks.Cast<ScanedTask>();

                    IsEnableOperate = false;

                    StatusFlag = StatusType.Importing;

                    IsShowProgressPanel = true;

                    // Starts at 1 so the title shows the number of the part about to be processed.
                    // barText below caps it at BarMaxValue.
                    BarCurrentValue = 1;

                    ImportShowTitle = string.Empty;

                    ImportShowDetail = string.Empty;

                    importFailInfos = new List<string>();

                    importSuccessedCount = 0;

                    int maxValue = 0;



                    foreach (ScanedTask task in dataList)

                    {

                        if (task.IsSelected)

                        {

                            // In calibration mode, or when ACalProductInfo.Company is 200, a task
                            // with any selected part counts once. Otherwise each selected part
                            // counts. For example, a task with both parts selected adds 1 in the
                            // first case and 2 in the second.
                            if (GlobalParam.Instance.IsCalibrationMode || (int)ACalProductInfo.Company == 200)

                            {

                                if ((task.AsFoundTaskResultInfo != null && task.AsFoundTaskResultInfo.IsSelected) || (task.AsLeftTaskResultInfo != null && task.AsLeftTaskResultInfo.IsSelected))

                                {

                                    maxValue++;

                                }

                            }

                            else

                            {

                                if (task.AsFoundTaskResultInfo != null && task.AsFoundTaskResultInfo.IsSelected)

                                {

                                    maxValue++;

                                }

                                if (task.AsLeftTaskResultInfo != null && task.AsLeftTaskResultInfo.IsSelected)

                                {

                                    maxValue++;

                                }

                            }





                        }

                    }

                    BarMaxValue = maxValue;

                    // No selected part was found: this includes tasks that are ticked but whose
                    // result code created no As Found or As Left entry in GetScanedTaskList.
                    if (BarMaxValue == 0)

                    {

                        this.DispatcherInvoke(new Action(() =>

                        {

                            this.IsShowProgressPanel = false;

                            var new0 = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");

                            ACalMessageBox.ShowInfo(new0, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_SELECTONETASK"));

                        }));

                        IsEnableOperate = true;

                        StatusFlag = StatusType.FinishRead;

                        return;

                    }

                    // Looked up, or created and saved, on the calling thread before the worker
                    // starts. It is null if that fails, and it is still handed to
                    // TaskImportHelpers for every task.
                    LabDevice calibrator = GetLabDevices();



                    Thread importTaskThread = new Thread(() =>

                    {



                        foreach (ScanedTask task in dataList)

                        {

                            if (task.IsSelected)//选中了

                            {

                                // The shown value is capped at BarMaxValue. For example,
                                // BarMaxValue 3 with BarCurrentValue 4 shows "(3/3)".
                                string barText = String.Format("{0}({1}/{2})", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"), BarCurrentValue <= BarMaxValue ? BarCurrentValue.ToString() : BarMaxValue.ToString(), BarMaxValue.ToString());

                                string detailInfo = String.Format("({0}:  {1},{2}:  {3} )\r\n", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME"), task.DeviceName, LanguageHelper.Instance.GetString("LANG_UUT_NO"), task.DeviceNo);

                                this.DispatcherInvoke(new Action(() =>

                                {

                                    ImportShowTitle = barText;

                                    ImportShowDetail = detailInfo;

                                }));



                                // Only tasks with a selected part are read from the device. A
                                // ticked task with no such part updates the title but is neither
                                // imported nor counted.
                                if ((task.AsFoundTaskResultInfo != null && task.AsFoundTaskResultInfo.IsSelected) || (task.AsLeftTaskResultInfo != null && task.AsLeftTaskResultInfo.IsSelected))

                                {

                                    TaskInstrument hpcInstance = null;

                                    try

                                    {

                                        // Full task data is fetched with the header taken at scan
                                        // time. .Result blocks the worker until the device
                                        // replies, and a read exception is logged and then handled
                                        // as a null result below.
                                        hpcInstance = DeviceInstance.GetTaskInstrumentAll(task.TaskHeader).Result;

                                    }

                                    catch (Exception readEx)

                                    {

                                        Cal2Logger.Instance.Exception(readEx);

                                    }

                                    if (hpcInstance == null)

                                    {

                                        importFailInfos.Add(detailInfo);

                                        // A failed read records the detail line and skips the
                                        // progress increment, so the bar can finish below
                                        // BarMaxValue.
                                        continue;

                                    }



                                    if (task.AsFoundTaskResultInfo != null && task.AsFoundTaskResultInfo.IsSelected && hpcInstance.AsFoudResult != null && hpcInstance.AsFoudResult.runInfo != null)

                                    {

                                        task.AsFoundTaskResultInfo = new TaskResultInfo()

                                        {

                                            ResultInfo = hpcInstance.AsFoudResult,

                                            IsSelected = true

                                        };

                                    }

                                    if (task.AsLeftTaskResultInfo != null && task.AsLeftTaskResultInfo.IsSelected && hpcInstance.AsLeftResult != null && hpcInstance.AsLeftResult.runInfo != null)

                                    {

                                        task.AsLeftTaskResultInfo = new TaskResultInfo()

                                        {

                                            ResultInfo = hpcInstance.AsLeftResult,

                                            IsSelected = true

                                        };

                                    }

                                    // The instrument data is copied onto the task because
                                    // ImportTaskResult and TaskInstrumentToUUT take only the task.
                                    task.Instrument = hpcInstance.Instrument;

                                    task.PressureInstrument = hpcInstance.PressureInstrument;

                                    task.TempInstrument = hpcInstance.TempInstrument;

                                    task.LoopInstrument = hpcInstance.LoopInstrument;

                                    task.FlowInstrument = hpcInstance.FlowInstrument;

                                    // TaskImportHelpers is a shared singleton, so the lab device
                                    // is set again before each import call.
                                    TaskImportHelpers.Instance.LabDevice = calibrator;

                                    var result = TaskImportHelpers.Instance.ImportTaskResult(task);

                                    // The UUT is saved only after a result import returned more
                                    // than zero. TaskInstrumentToUUT sets updateByUUTID through
                                    // ref, which tells UUTDAO.Save how to store it. Any failure in
                                    // this block is swallowed, so it never changes the success
                                    // count or the failure list.
                                    if (this.SaveDUTWhileSaveRecord && result > 0)

                                    {

                                        try

                                        {

                                            bool updateByUUTID = false;

                                            var newUUT = TaskImportHelpers.Instance.TaskInstrumentToUUT(task, ref updateByUUTID);

                                            if (newUUT != null)

                                            {

                                                UUTDAO.Save(newUUT, updateByUUTID);

                                            }

                                        }

                                        catch

                                        {



                                        }

                                    }

                                  

                                    // A result of 0 counts as a failure. Any other value is added
                                    // to the success count as it stands.
                                    if (result == 0)

                                    {

                                        importFailInfos.Add(detailInfo);

                                    }

                                    else

                                    {

                                        importSuccessedCount += result;

                                    }

                                    // Moves the bar in the same units used to count BarMaxValue
                                    // above, so a fully successful run ends at BarMaxValue + 1,
                                    // which barText caps.
                                    if (GlobalParam.Instance.IsCalibrationMode || (int)ACalProductInfo.Company == 200)

                                    {

                                        if ((task.AsFoundTaskResultInfo != null && task.AsFoundTaskResultInfo.IsSelected) || (task.AsLeftTaskResultInfo != null && task.AsLeftTaskResultInfo.IsSelected))

                                        {

                                            BarCurrentValue++;

                                        }

                                    }

                                    else

                                    {
                                        if (task.AsFoundTaskResultInfo != null && task.AsFoundTaskResultInfo.IsSelected)

                                        {

                                            BarCurrentValue++;

                                        }

                                        if (task.AsLeftTaskResultInfo != null && task.AsLeftTaskResultInfo.IsSelected)

                                        {

                                            BarCurrentValue++;

                                        }

                                    }

                                 

                                }



                            }

                        }



                        this.DispatcherInvoke(new Action(() =>

                        {

                            this.IsShowProgressPanel = false;

                        }));



                        if (importSuccessedCount > 0)

                        {

                            StatusFlag = StatusType.ImportSuccess;

                            // Same summary shape as ImportUUT, with the task-count wording.
                            // importSuccessedCount here is the sum of the ImportTaskResult values.
                            string msg = String.Format("{0} {1} {2}\r\n", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFINISH"), importSuccessedCount, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKCOUNTS"));

                            if (importFailInfos.Count > 0)

                            {

                                msg += System.Environment.NewLine + String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_IMPORT_FAIL_INFO"), importFailInfos.Count) + System.Environment.NewLine;

                                foreach (string ss in importFailInfos)

                                {

                                    msg += ss;

                                }

                            }

                            this.DispatcherInvoke(new Action(() =>

                            {

                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);

                            }));

                        }

                        else

                        {

                            StatusFlag = StatusType.ImportFailed;

                            var new1 = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");

                            var new2 = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILED");

                            this.DispatcherInvoke(new Action(() =>

                            {

                                ACalMessageBox.ShowInfo(new1, new2);

                            }));

                        }

                        IsEnableOperate = true;

                        BarMaxValue = 0;

                        BarCurrentValue = 0;

                        this.DeviceInstance.Close();

                    });

                    importTaskThread.IsBackground = true;

                    importTaskThread.Start();

                }

            }

            catch (Exception x)

            {

                // Only setup failures on the calling thread reach this handler. It restores the
                // progress and enable state that the setup changed.
                x.HandleException();

                var new0 = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");

                var new1 = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTDATAFAILD");

                this.DispatcherInvoke(new Action(() =>

                {

                    ACalMessageBox.ShowInfo(new0, new1);

                }));

                StatusFlag = StatusType.ImportFailed;

                this.IsShowProgressPanel = false;

                this.BarMaxValue = 0;

                this.BarCurrentValue = 0;

                IsEnableOperate = true;

            }

        }



        /// <summary>

        /// 删除任务

        /// </summary>

        private void DeleteTask()

        {

            // Deletes every ticked task on the device in one call, after a confirmation. On
            // success the list is rescanned from the device.
            try

            {

                IEnumerable<ScanedTask> dataList = this.ScanedTasks.Cast<ScanedTask>();

                // Count(predicate) gives the same number as Where(...).Count() in ImportUUT. The
                // value here serves only as the empty-selection test.
                BarMaxValue = dataList.Count(t => t.IsSelected);

                if (this.BarMaxValue == 0)

                {

                    this.DispatcherInvoke(new Action(() =>

                    {

                        this.IsShowProgressPanel = false;

                        var new0 = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");

                        ACalMessageBox.ShowInfo(new0, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_SELECTONETASK"));

                    }));

                    IsEnableOperate = true;

                    StatusFlag = StatusType.FinishRead;

                    return;

                }

                // The question's default button is No, and only an explicit Yes goes on. Declining
                // returns without touching any state.
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETODELETETASK"), MessageBoxResult.No) == MessageBoxResult.Yes)

                {

                    IsShowProgressPanel = true;

                    // Delete shows the panel with its title only. The bar is hidden because one
                    // device call gives no steps to count, and IsShowBar is set back to true when
                    // the worker ends.
                    IsShowBar = false;

                    IsEnableOperate = false;



                    ImportShowTitle = LanguageHelper .Instance.GetString( "TASKIMPORTASSISTANT_DELETEDATA");

                    ImportShowDetail = string.Empty;

                    Thread deleteTaskThread = new Thread(() =>

                    {

                        // The IDs are collected on the worker when it runs, so the selection at
                        // that moment is what gets deleted.
                        var selectIDs = new List<string>();

                        foreach (ScanedTask task in dataList)

                        {

                            if (task.IsSelected)//选中了

                            {

                                selectIDs.Add(task.DeviceID);

                            }

                        }

                        // A single request carries the count and the full ID list, and IsCorrect
                        // on the reply decides between the success path and the failure path.
                        iResponse<bool> result = DeviceInstance.DeleteTaskByGuid(selectIDs.Count, selectIDs);

                        if (result.IsCorrect)

                        {

                            var new0 = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");

                            var new1 = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DELETESUCCESS");

                            this.DispatcherInvoke(new Action(() =>

                            {

                                this.IsShowProgressPanel = false;

                                ACalMessageBox.ShowInfo(new0, new1);

                                // The rescan runs inside the dispatched action after the message
                                // box. RefreshScan then starts a new scan thread, which replaces
                                // ScanedTasks.
                                this.RefreshScan();

                            }));

                        }

                        else

                        {

                            var new0 = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");

                            // The failure text adds two localized hint lines labelled "a." and
                            // "b." under the failure message.
                            var new1 = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DELETEFAILED") + "\r\n\r\na." + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CALIBRATORSTATUSCHECK") + "\r\nb." + LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_OPERATEFAILED");

                            this.DispatcherInvoke(new Action(() =>

                            {

                                this.IsShowProgressPanel = false;

                                ACalMessageBox.ShowInfo(new0, new1);

                            }));

                        }

                        // Runs after either branch has queued its UI work, so the controls come
                        // back whatever the device replied.
                        IsEnableOperate = true;

                        IsShowBar = true;

                    })

                    {

                        IsBackground = true

                    };

                    deleteTaskThread.Start();

                }

            }

            catch (Exception x)

            {

                // A setup failure, such as ScanedTasks being null before any scan, restores the
                // panel, the bar and the controls before the exception is handled.
                IsEnableOperate = true;

                this.IsShowProgressPanel = false;

                IsShowBar = true;

                x.HandleException();

            }

        }



        /// <summary>

        /// 获取查询任务信息

        /// </summary>

        /// <param name="searchVM"></param>

        private void GetTaskInfo(TaskKindSelectViewModel searchVM)

        {

            // A null dialog model does nothing. Otherwise one background thread does the whole
            // scan.
            if (searchVM != null)

            {

                Thread tack = new Thread(() =>

                {

                    try

                    {

                        IsFolderStyle = true;

                        this.IsReadingData = true;

                        IsEnableOperate = false;

                        this.IsNotSelectedDevice = false;

                        // New collections replace the old ones, so results from the previous scan
                        // are dropped before the device is read. These writes happen on the worker
                        // thread.
                        ScanedTasks = new ObservableCollection<ScanedTask>();

                        ScanedTaskTypes = new ObservableCollection<ScanedTaskType>();

                        ScanTaskData(searchVM);

                    }

                    catch (Exception ex)

                    {

                        Cal2Logger.Instance.Exception(ex);

                    }

                    finally

                    {

                        // The finally block closes the device and ends the reading state even when
                        // the scan throws, for example on a date that cannot be parsed in
                        // ScanTaskData.
                        this.DeviceInstance.Close();

                        this.IsReadingData = false;

                        IsEnableOperate = true;

                        StatusFlag = StatusType.FinishRead;

                        // The first type is selected on the UI thread once the scan has ended. An
                        // empty scan leaves the type selection as it was.
                        if (ScanedTaskTypes != null && ScanedTaskTypes.Count > 0)

                        {

                            DispatcherInvoke(new Action(() =>

                            {

                                this.SelectedScanedTaskType = ScanedTaskTypes[0];

                            }

                            ));

                        }



                    }

                });

                tack.IsBackground = true;

                tack.Start();

            }

        }

        /// <summary>

        /// 扫描任务

        /// </summary>

        /// <param name="searchVM"></param>

        public void ScanTaskData(TaskKindSelectViewModel searchVM)

        {

            // Reads every task header from the device, then applies the filters in order: creation
            // date, update date, then latest count. Each filter works on the output of the one
            // before.
            List<TTask> ttasks = TaskQueryHelpers.Instance.GetAllTasksHeader(DeviceInstance);



            //条件查询

            if (searchVM.IsEnableCreateTime)

            {

                ttasks = ttasks.Where(t =>

                 {

                    // A task is dropped when its date is empty or either bound is empty. The end
                    // bound is pushed out by 23:59:59, so a bound that parses to midnight of a day
                    // still covers that whole day.
                    if (!string.IsNullOrEmpty(t.createDate) && !string.IsNullOrEmpty(searchVM.CreateStartTimes) && !string.IsNullOrEmpty(searchVM.CreateEndTimes))

                    {

                        // DateTime.Parse throws on text it cannot read. The exception leaves
                        // ScanTaskData and is logged by GetTaskInfo, and no categories are filled.
                        var createDate = DateTime.Parse(t.createDate);

                        if (createDate >= DateTime.Parse(searchVM.CreateStartTimes) && createDate <= DateTime.Parse(searchVM.CreateEndTimes).AddHours(23).AddMinutes(59).AddSeconds(59))

                        {

                            return true;

                        }

                    }

                    return false;

                }

                ).ToList();

            }



            if (searchVM.IsEnableUpdateTime)

            {

                ttasks = ttasks.Where(t =>

                {

                    if (!string.IsNullOrEmpty(t.updateDate) && !string.IsNullOrEmpty(searchVM.UpdateStartTimes) && !string.IsNullOrEmpty(searchVM.UpdateEndTimes))

                    {

                        var updateDate = DateTime.Parse(t.updateDate);

                        if (updateDate >= DateTime.Parse(searchVM.UpdateStartTimes) && updateDate <= DateTime.Parse(searchVM.UpdateEndTimes).AddHours(23).AddMinutes(59).AddSeconds(59))

                        {

                            return true;

                        }

                    }

                    return false;

                }

                ).ToList();

            }



            if (searchVM.IsEnableLatestCount)

            {

                // The updateDate values are ordered as strings, not as parsed dates, and Take
                // keeps the first LatestCounts of them. A count larger than the list keeps the
                // whole list.
                ttasks = ttasks.OrderByDescending(t => t.updateDate).Take(searchVM.LatestCounts).ToList();

            }



            // Each ticked category builds its own type entry. The order of these blocks is the
            // order of ScanedTaskTypes, and ScanedUUTID is passed on as each task's UUTTypeID.
            ScanedTaskType scanType;

            if (searchVM.IsSelectedDial)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 100100;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/100100.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "TASKIMPORTASSISTANT_DIALPRESSUREGAUGE");

                InitailScanTaskData(scanType, InstrumentCategory.DialPressureGauge, ttasks);

            }



            if (searchVM.IsSelectedDigital)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 100200;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/100200.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");

                InitailScanTaskData(scanType, InstrumentCategory.DigitalPressureGauge, ttasks);

            }



            if (searchVM.IsSelectedTransmitter)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 100300;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/100300.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");

                InitailScanTaskData(scanType, InstrumentCategory.PressureTransmitter, ttasks);

            }



            if (searchVM.IsSelectedSwitch)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 100400;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/100400.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "LANG_UUTTYPE_NAME_PRESSURESWITCHES");

                InitailScanTaskData(scanType, InstrumentCategory.PressureSwitch, ttasks);

            }



            if (searchVM.IsSelectedIPConverter)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 1001100;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/1001100.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "LANG_UUTTYPE_NAME_IPCONVERTERS");

                // The category is given as a cast integer. InitailScanTaskData compares it with
                // the task's numeric Category, so only the number has to match.
                InitailScanTaskData(scanType, (InstrumentCategory)5, ttasks);

            }



            if (searchVM.IsSelectedSensor)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 100600;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/100600.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "LANG_UUTTYPE_NAME_PRESSURESENSORS");

                InitailScanTaskData(scanType, InstrumentCategory.PressureSensor, ttasks);

            }



            if (searchVM.IsSelectedLoopIndicators)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 330010;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/330010.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "LANG_UUTTYPE_NAME_LOOPINDICATORS");

                InitailScanTaskData(scanType, (InstrumentCategory)7, ttasks);

            }



            if (searchVM.IsSelectedSignalIsolator)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 330020;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/330020.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "LANG_UUTTYPE_NAME_SIGNALISOLATORCONVERTERS");

                InitailScanTaskData(scanType, (InstrumentCategory)8, ttasks);

            }



            if (searchVM.IsSelectedSensorsTransmitters)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 330030;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/330030.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "LANG_UUT_P15_SIGNALISOLATORCONVERTERS");

                InitailScanTaskData(scanType, (InstrumentCategory)9, ttasks);

            }



            if (searchVM.IsSelectedLimitSwitchesAlarms)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 330040;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/330040.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "LANG_UUTTYPE_NAME_LIMITSWITCHESALARMS");

                InitailScanTaskData(scanType, (InstrumentCategory)10, ttasks);

            }



            if (searchVM.IsSelectedTemperatureIndicator)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 400010;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/300010.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "LANG_UUTTYPE_NAME_INDICATORSRECORDERS");

                InitailScanTaskData(scanType, (InstrumentCategory)11, ttasks);

            }





            if (searchVM.IsSelectedTemperatureTransmitters)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 400020;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/300020.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "LANG_UUTTYPE_NAME_TRANSMITTERS");

                InitailScanTaskData(scanType, (InstrumentCategory)12, ttasks);

            }



            if (searchVM.IsSelectedTempTransmittersWithSensor)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 220010;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/300020.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "LANG_UUT_P15_TEMPERATURETRANSMITTERWITHSENSOR");

                InitailScanTaskData(scanType, (InstrumentCategory)19, ttasks);

            }



            if (searchVM.IsSelectedTTemperatureSwitches)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 400030;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/300030.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "LANG_UUTCLASS_NAME_PROCESSINSTRUMENTS");

                InitailScanTaskData(scanType, (InstrumentCategory)13, ttasks);

            }

            if (searchVM.IsSelectedTemperatureSwitches)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 220020;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/300030.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "LANG_UUTTYPE_NAME_SWITCHESTHERMOSTATS");

                InitailScanTaskData(scanType, (InstrumentCategory)14, ttasks);

            }

            if (searchVM.IsSelectedDeltaPressureFlowmeters)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 320010;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/320010.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "LANG_UUTTYPE_NAME_DELTAPRESSUREFLOWMETERS");

                InitailScanTaskData(scanType, (InstrumentCategory)15, ttasks);

            }



            if (searchVM.IsSelectedInstantaneousFlowmeters)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 320020;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/320020.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "LANG_UUTTYPE_NAME_INSTANTANEOUSFLOWMETERS");

                InitailScanTaskData(scanType, (InstrumentCategory)16, ttasks);

            }



            if (searchVM.IsSelectedFlowVolumeTotalizers)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 320030;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/320030.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "LANG_UUTTYPE_NAME_FLOWVOLUMETOTALIZERS");

                InitailScanTaskData(scanType, (InstrumentCategory)17, ttasks);

            }



            if (searchVM.IsSelectedTachometersVortexMeters)

            {

                scanType = new ScanedTaskType();

                scanType.ScanedUUTID = 320040;

                scanType.ScanedUUTImage = "/Cal2.DomainModel.TestConfiguration;component/Images/320040.png";

                scanType.ScanedUUTName = LanguageHelper.Instance.GetString( "LANG_UUTTYPE_NAME_TACHOMETERSVORTEXMETERS");

                InitailScanTaskData(scanType, (InstrumentCategory)18, ttasks);

            }

        }



        private void InitailScanTaskData(ScanedTaskType scanType, InstrumentCategory category, List<TTask> ttask)

        {

            // Keeps the headers whose Category equals the category as a UInt32 and orders them by
            // updateDate, newest first as strings. It then builds the task list and its count for
            // this type.
            var taskTypes = ttask.Where(t => t.Category == (UInt32)category).OrderByDescending(t => t.updateDate).ToList();

            scanType.ScanedTaskList = GetScanedTaskList(scanType.ScanedUUTID, taskTypes);

            scanType.TaskCounts = scanType.ScanedTaskList.Count;

            // ScanedTaskTypes is bound to the view, so the Add is sent to the dispatcher from the
            // scan thread. Types are added in the order ScanTaskData processes them.
            this.DispatcherInvoke(new Action(() =>

            {

                ScanedTaskTypes.Add(scanType);

            }));

        }



        private ObservableCollection<ScanedTask> GetScanedTaskList(int uutid, List<TTask> ttasks)

        {

            try

            {



                List<ScanedTask> scanedTasks = new List<ScanedTask>();

                foreach (TTask task in ttasks)

                {

                    // The header is kept as TaskHeader so ImportTask can fetch the full task data
                    // later. DeviceID is the value DeleteTask sends to the device.
                    ScanedTask scanTask = new ScanedTask()

                    {

                        TaskHeader = task,

                        DeviceName = task.Name,

                        DeviceNo = task.Sn,

                        CreateDate = task.createDate,

                        UpdateDate = task.updateDate,

                        UUTTypeID = uutid,

                        DeviceID = task.Id

                    };



                    scanedTasks.Add(scanTask);

                    // The same instance goes into the local list and into the shared flat
                    // ScanedTasks, which is what ties the folder and list views to one selection.
                    ScanedTasks.Add(scanTask);



                    if (task.Result == 5 || task.Result == 4 || task.Result == 6 || task.Result == 7)

                    {

                        scanTask.AsFoundTaskResultInfo = new TaskResultInfo()

                        {

                            IsSelected = true

                        };

                    }

                    if (task.Result == 3 || task.Result == 2 || task.Result == 6 || task.Result == 7)

                    {

                        scanTask.AsLeftTaskResultInfo = new TaskResultInfo()

                        {

                            IsSelected = true

                        };

                    }

                }

                // Ordered by UpdateDate descending, RankNumber gives 1 to the most recently
                // updated task. The lambda reassigns the captured scanedTasks, which the return
                // statement below reads.
                this.DispatcherInvoke(new Action(() =>

                {



                    scanedTasks = scanedTasks.OrderByDescending(t => t.UpdateDate).ToList();

                    for (int i = 0; i < scanedTasks.Count; i++)

                    {

                        scanedTasks[i].RankNumber = i + 1;

                    }

                }));

                return new ObservableCollection<ScanedTask>(scanedTasks);

            }

            catch (Exception ee)

            {

                Cal2Logger.Instance.Exception(ee);

            }

            // Reached only after an exception. The type then reports TaskCounts 0, though tasks
            // added to ScanedTasks before the failure stay there.
            return new ObservableCollection<ScanedTask>();

        }



        /// <summary>
        /// Finds the lab-device record for the connected calibrator by its serial number, or builds
        /// and saves one. Returns null, after logging, if any step fails.
        /// </summary>
        private LabDevice GetLabDevices()

        {

            try

            {

                var calibrator = LabDeviceDAO.GetLabDeviceByDeviceNo(SN);

                if (calibrator == null)

                {

                    string manufacture = string.Empty;

                    // The model falls back to the device name read from the calibrator, and the
                    // manufacturer falls back to an empty string when the config entry is missing.
                    string model = this.Name;

                    ConfigurableDevice deviceconfig = Cal2.DataAccess.Config.DeviceDAO.GetSpecifyDevice("9F13E61E58584C68B652C801DB8CBAB9");

                    if (deviceconfig != null)

                    {

                        if (!string.IsNullOrEmpty(deviceconfig.DeviceName))

                        {

                            // This writes the view model's own Name and not a local, so the
                            // configured device name replaces the one read from the device.
                            Name = deviceconfig.DeviceName;

                        }

                        if (!string.IsNullOrEmpty(deviceconfig.DeviceModel))

                        {

                            model = deviceconfig.DeviceModel;

                        }

                        if (!string.IsNullOrEmpty(deviceconfig.Manufacturer))

                        {

                            manufacture = deviceconfig.Manufacturer;

                        }

                    }

                    var app = Application.Current as IApp;

                    // A new record gets a 12-month interval with cyclic calibration. It is tied to
                    // the same fixed system device ID used for the config lookup, and its operator
                    // is the current IApp login user.
                    calibrator = new LabDevice()

                    {

                        IsDelete = false,

                        SystemDeviceID = "9F13E61E58584C68B652C801DB8CBAB9",

                        CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,

                        CalIntervalValue = 12,

                        Manufacturer = manufacture,

                        CreateDate = DateTime.Now,

                        UpdateDate = DateTime.Now,

                        DeviceName = this.Name,

                        IsCycleCal = true,

                        DeviceNo = SN,

                        Model = model,

                        TechnicalSpecification = string.Empty,

                        NewCategoryID = "1",

                        Remark = string.Empty,

                        Operator = app.LoginUser

                    };

                    LabDeviceDAO.Save(calibrator);

                }

                return calibrator;

            }

            catch (Exception ex)

            {

                Cal2Logger.Instance.Exception(ex);

                return null;

            }



        }

        #endregion

    }

}
