/*
 * Reads instrument records from a connected HPC device and lists them for import into the
 * calibration database. The constructor wires the commands, creates the device object with a try
 * count of 3 and closes it again. AutoScan checks that the device answers and reads its serial
 * number and version. It then shows a search dialog and either loads task data or starts
 * GetDUTInfo. GetDUTInfo pages through the matching instruments on a background thread, maps each
 * category to a UUT type with GetACalUUTType, and fills DutList through DispatcherInvoke before
 * building a grouped view. Flags such as IsReadingData, StatusFlag and CoursorFlag set one another
 * and drive the status text, cursor and opacity that the view binds to.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using Selbera.Comm.Devices;
using Selbera.Comm.Core;


namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 用到的接口

        /// <summary>
        /// Filled by MEF composition. AutoScan passes it to ModuleManager.ShowView to open the
        /// search dialog, so it must be composed before a scan runs.
        /// </summary>
        [Import] private IUIVisualizer _uiVisualizer = null;
        #endregion 用到的接口

        #region Commands

        /// <summary>
        /// All of these are assigned once in the constructor. Import, ImportTask, SelectAll and
        /// InverseAll get a can-execute predicate, and the others are built without one.
        /// </summary>
        public IDelegateCommand AutoScanCommand { get; private set; }
        public IDelegateCommand ImportCommand { get; private set; }
        public IDelegateCommand ImportTaskCommand { get; private set; }
        public IDelegateCommand DeleteAllTaskInstrumentCommand { get; private set; }
        public IDelegateCommand ExitCommand { get; private set; }
        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand SelectTypeChangedCommand { get; private set; }
        public IDelegateCommand FoundResultSetCommand { get; private set; }
        public IDelegateCommand LeftResultSetCommand { get; private set; }
        public IDelegateCommand ResultSetCommand { get; private set; }
        public IDelegateCommand SelectedTaskNameCommand { get; private set; }
        public IDelegateCommand SelectedModeChangedCommand { get; private set; }
        public IDelegateCommand TaskRecordSelectionChangedCommand { get; private set; }

        public IDelegateCommand SelectAllCommand { get; private set; }

        public IDelegateCommand InverseAllCommand { get; private set; } 
        #endregion Commands

        #region Prop
        /// <summary>
        /// Copied from the search dialog in AutoScan each time the dialog is accepted.
        /// </summary>
        private bool _SaveDUTWhileSaveRecord = false;
        /// <summary>
        /// selected device in devices table will be created automatically
        /// </summary>
        public bool SaveDUTWhileSaveRecord {
            get { return _SaveDUTWhileSaveRecord; }
            set { SetPropertyValue(ref _SaveDUTWhileSaveRecord, value,
                () => this.SaveDUTWhileSaveRecord); }
        }

        /// <summary>
        /// Read from the "Prefix" key of the "Config" section of the assistant's INI file on every
        /// get, with no caching, so edits to the file show up on the next read.
        /// </summary>
        public override string RecordNoPrefix {
            get {
                return INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "Prefix");
            }
        }

        /// <summary>
        /// task assistant config file path
        /// </summary>
        public string GetFilePath {
            get {
                return Cal2FileSystem.Instance.ImportHPCTaskAssistFile;
            }
        }

        /// <summary>
        /// The constructor sets this and QueryTask as opposites. Neither setter updates the other,
        /// so anything that switches mode must set both.
        /// </summary>
        private bool _QueryDUT = true;
        /// <summary>
        /// find if it is queried UUT or task
        /// </summary>
        public bool QueryDUT {
            get { return _QueryDUT; }
            set { SetPropertyValue(ref _QueryDUT, value, "QueryDUT"); }
        }

        /// <summary>
        /// Replaced with a fresh collection at the start of each DUT scan. GroupedDUTList is a view
        /// over it that is built again once loading ends.
        /// </summary>
        private ObservableCollection<HPCDutData> _DutList = new ObservableCollection<HPCDutData>();
        public ObservableCollection<HPCDutData> DutList {
            get { return _DutList; }
            set { SetPropertyValue(ref _DutList, value, () => this.DutList); }
        }
        private ListCollectionView _GroupedDUTList;

        public ListCollectionView GroupedDUTList {
            get { return _GroupedDUTList; }
            set { SetPropertyValue(ref _GroupedDUTList, value, () => this.GroupedDUTList); }
        }

        private bool _QueryTask = false;
        /// <summary>
        /// find if it is task or queried UUT
        /// </summary>
        public bool QueryTask {
            get { return _QueryTask; }
            set { SetPropertyValue(ref _QueryTask, value, "QueryTask"); }
        }
        private bool _IsNotSelectedDevice = true;
        /// <summary>
        /// Its setter also sets IsSelectedDevice to the opposite value. IsSelectedDevice does not
        /// flip this one back, so setting this property keeps the pair consistent.
        /// </summary>
        public bool IsNotSelectedDevice {
            get { return _IsNotSelectedDevice; }
            set {
                SetPropertyValue(ref _IsNotSelectedDevice, value, "IsNotSelectedDevice");
                this.IsSelectedDevice = !this.IsNotSelectedDevice;
            }
        }
        private bool _IsSelectedDevice = false;
        public bool IsSelectedDevice {
            get { return _IsSelectedDevice; }
            set {
                SetPropertyValue(ref _IsSelectedDevice, value, "IsSelectedDevice");
            }
        }
        private bool _IsReadingData = false;
        /// <summary>
        /// 开始读取刷新数据，结束读取，停止刷新数据
        /// </summary>
        public bool IsReadingData {
            get { return _IsReadingData; }
            set {
                SetPropertyValue(ref _IsReadingData, value, "IsReadingData");
                if(value) {
                    StatusFlag = 0;
                    CoursorFlag = true;
                } else {
                    CoursorFlag = false;
                }
            }
        }
        private bool _IsImportTask = false;
        /// <summary>
        /// Setting true switches the status text to "importing" through StatusFlag 2. Setting false
        /// leaves the status alone. CanImportTask stays false while this is true.
        /// </summary>
        public bool IsImportTask {
            get { return _IsImportTask; }
            set {
                SetPropertyValue(ref _IsImportTask, value, "IsImportTask");
                if(value) {
                    StatusFlag = 2;
                }
            }
        }

        private int _StatusFlag = 0;
        /// <summary>
        /// Each code 0 to 4 picks a localized status string: reading, read done, importing, import
        /// succeeded, import failed. Any other value shows the same text as 1. For example, setting
        /// 7 displays the read-done message.
        /// </summary>
        public int StatusFlag {
            get { return _StatusFlag; }
            set {
                SetPropertyValue(ref _StatusFlag, value, "StatusFlag");
                switch(value) {
                    case 0:
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");
                        break;
                    case 1:
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                        break;
                    case 2:
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA");
                        break;
                    case 3:
                        ReadingStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_IMPORTSUCCESSFUL");
                        break;
                    case 4:
                        ReadingStatus = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                        break;
                    default:
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                        break;
                }
            }
        }
        private bool _CoursorFlag = false;
        /// <summary>
        /// True gives a wait cursor and opacity 0.7, and false gives an arrow cursor and full
        /// opacity. It is normally driven through IsReadingData rather than set directly.
        /// </summary>
        public bool CoursorFlag {
            get { return _CoursorFlag; }
            set {
                SetPropertyValue(ref _CoursorFlag, value, "CoursorFlag");
                if(value) {
                    CursorStatus = Cursors.Wait;
                    ReadingTaskOpacity = 0.7;
                } else {
                    CursorStatus = Cursors.Arrow;
                    ReadingTaskOpacity = 1;
                }
            }
        }

        private bool _IsHasTask = false;
        public bool IsHasTask {
            get { return _IsHasTask; }
            set { SetPropertyValue(ref _IsHasTask, value, "IsHasTask"); }
        }
        #endregion Prop

        #region ACalProp
        private double _ReadingTaskOpacity = 1.0;
        public double ReadingTaskOpacity {
            get {
                return _ReadingTaskOpacity;
            }
            set {
                SetPropertyValue(ref _ReadingTaskOpacity, value, "ReadingTaskOpacity");
            }
        }
        private bool _IsEnableClear = true;
        public bool IsEnableClear {
            get {
                return _IsEnableClear;
            }
            set {
                SetPropertyValue(ref _IsEnableClear, value, "IsEnableClear");
            }
        }
        private bool _IsShowDelete = false;
        public bool IsShowDelete {
            get {
                return _IsShowDelete;
            }
            set {
                SetPropertyValue(ref _IsShowDelete, value, "IsShowDelete");
            }
        }
        private bool _IsEnableImport = true;
        public bool IsEnableImport {
            get {
                return _IsEnableImport;
            }
            set {
                SetPropertyValue(ref _IsEnableImport, value, "IsEnableImport");
            }
        }
        private bool _IsEnableImportTask = true;
        public bool IsEnableImportTask {
            get {
                return _IsEnableImportTask;
            }
            set {
                SetPropertyValue(ref _IsEnableImportTask, value, "IsEnableImportTask");
            }
        }

        /// <summary>
        /// Stays null if creating the device in the constructor throws. In that case AutoScan does
        /// nothing.
        /// </summary>
        private HPC _HPCdeviceInstance;
        public HPC HPCdeviceInstance {
            get {
                return _HPCdeviceInstance;
            }
            set {
                SetPropertyValue(ref _HPCdeviceInstance, value, "HPCdeviceInstance");
            }
        }
        private Cursor _CursorStatus = Cursors.Arrow;
        public Cursor CursorStatus {
            get {
                return _CursorStatus;
            }
            set {
                SetPropertyValue(ref _CursorStatus, value, "CursorStatus");
            }
        }
        /// <summary>
        /// The initial text is looked up once when the object is built, so it uses the language
        /// active at that time until StatusFlag next changes.
        /// </summary>
        private string _ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");
        public string ReadingStatus {
            get {
                return _ReadingStatus;
            }
            set {
                SetPropertyValue(ref _ReadingStatus, value, "ReadingStatus");
            }
        }
        private ObservableCollection<ScanedTaskType> _UUTTypeList = new ObservableCollection<ScanedTaskType>();
        public ObservableCollection<ScanedTaskType> UUTTypeList {
            get {
                return _UUTTypeList;
            }
            set {
                SetPropertyValue(ref _UUTTypeList, value, "UUTTypeList");
            }
        }
        private ScanedTaskType _SelectedTaskType = new ScanedTaskType();
        /// <summary>
        /// task combox selected item
        /// </summary>
        public ScanedTaskType SelectedTaskType {
            get {
                return _SelectedTaskType;
            }
            set {
                SetPropertyValue(ref _SelectedTaskType, value, "SelectedTaskType");
            }
        }
        private bool _IsEnableEdit = false;
        /// <summary>
        /// task list box enabled
        /// </summary>
        public bool IsEnableEdit {
            get {
                return _IsEnableEdit;
            }
            set {
                SetPropertyValue(ref _IsEnableEdit, value, "IsEnableEdit");
            }
        }
        private ScanedTask _mySelectedTask = new ScanedTask();
        public ScanedTask MySelectedTask {
            get {
                return _mySelectedTask;
            }

            // The new task is stored first, then MySelectedTaskRead runs against it. The delete
            // button is shown only when a task is actually selected.
            set {
                SetPropertyValue(ref _mySelectedTask, value, "MySelectedTask");
                MySelectedTaskRead();
                if(value != null)
                    IsShowDelete = true;
                else IsShowDelete = false;
            }
        }
        private ObservableCollection<ScanedTask> _mySelectedTasks = new ObservableCollection<ScanedTask>();
        public ObservableCollection<ScanedTask> mySelectedTasks {
            get {
                return _mySelectedTasks;
            }
            set {
                SetPropertyValue(ref _mySelectedTasks, value, "mySelectedTasks");
            }
        }

        private TaskResultInfo _SelectedFoundResult = new TaskResultInfo();
        /// <summary>
        /// found icon selcetde change begin create record
        /// </summary>
        public TaskResultInfo SelectedFoundResult {
            get {
                return _SelectedFoundResult;
            }
            set {
                SetPropertyValue(ref _SelectedFoundResult, value, "SelectedFoundResult");
            }
        }
        private TaskResultInfo _SelectedLeftResult = new TaskResultInfo();
        /// <summary>
        /// left icon selcetde change begin create record
        /// </summary>
        public TaskResultInfo SelectedLeftResult {
            get {
                return _SelectedLeftResult;
            }
            set {
                SetPropertyValue(ref _SelectedLeftResult, value, "SelectedLeftResult");
            }
        }
        /// <summary>
        /// False selects locking by config ID, per the summary above.
        /// </summary>
        private bool _IsSwitchMode = false;
        /// <summary>
        /// selector radio of lock by task deviceuniqueID or configid 
        ///  is swithc mode is deviceuniqueID
        /// </summary>
        public bool IsSwitchMode {
            get {
                return _IsSwitchMode;
            }
            set {
                SetPropertyValue(ref _IsSwitchMode, value, "IsSwitchMode");
            }
        }
        private bool _IsBarVisibleFlag = false;

        public bool IsBarVisibleFlag {
            get {
                return _IsBarVisibleFlag;
            }
            set {
                SetPropertyValue(ref _IsBarVisibleFlag, value, "IsBarVisibleFlag");
            }
        }


        /// <summary>
        /// Together with BarCurrentValue this feeds the import progress bar. Both are plain counts
        /// with no clamping here.
        /// </summary>
        private int _BarMaxValue = 0;
        /// <summary>
        /// import progress count of all
        /// </summary>
        public int BarMaxValue {
            get {
                return _BarMaxValue;
            }
            set {
                SetPropertyValue(ref _BarMaxValue, value, "BarMaxValue");
            }
        }

        private int _BarCurrentValue = 0;
        /// <summary>
        /// import progress importing now count
        /// </summary>
        public int BarCurrentValue {
            get {
                return _BarCurrentValue;
            }
            set {
                SetPropertyValue(ref _BarCurrentValue, value, "BarCurrentValue");
            }
        }
        private string _ImportShowInfo = string.Empty;
        public string ImportShowInfo {
            get {
                return _ImportShowInfo;
            }
            set {
                SetPropertyValue(ref _ImportShowInfo, value, "ImportShowInfo");
            }
        }

        private string _ImportShowDetail = string.Empty;
        public string ImportShowDetail {
            get {
                return _ImportShowDetail;
            }
            set {
                SetPropertyValue(ref _ImportShowDetail, value, "ImportShowDetail");
            }
        }
        private bool _IsSettingVisibelFlag = false;
        public bool IsSettingVisibelFlag {
            get {
                return _IsSettingVisibelFlag;
            }
            set {
                SetPropertyValue(ref _IsSettingVisibelFlag, value, "IsSettingVisibelFlag");
            }
        }

        private TaskResultInfo _SelectedResult = new TaskResultInfo();

        public TaskResultInfo SelectedResult {
            get {
                return _SelectedResult;
            }
            set {
                SetPropertyValue(ref _SelectedResult, value, "SelectedResult");
            }
        }
        #endregion ACalProp

        #region Field
        /// <summary>
        /// Filled in the constructor with only the pressure-instrument UUT types that support task
        /// management.
        /// </summary>
        ObservableCollection<UUTType> uutTypeList = new ObservableCollection<UUTType>();
        private List<string> importFailInfos = new List<string>();
        private int importSuccessedCount = 0;
        /// <summary>
        /// Counters and text used by the task import logic held in other parts of this partial
        /// class.
        /// </summary>
        private int ImportTaskCount = 0;
        private string P06Prefix = String.Empty;
        private int TaskNameChoose = 0;
        private bool IsNotSearchUUT = false;
        /// <summary>
        /// Holds the most recent background reader. Each GetDUTInfo call replaces it with a new
        /// thread and does not stop or wait for the previous one.
        /// </summary>
        private Thread ReadDataThr;
        public string CommInstanceDeviceID = string.Empty;
        /// <summary>
        /// Shared state for the task import and record creation code in other parts of this partial
        /// class.
        /// </summary>
        bool IsTaskResultImported = true;
        private CalibrationRecord calibrationRecord;
        #endregion Field

        #region Init
        /// <summary>
        /// isQueryDUT picks between listing instruments (true) and listing tasks (false).
        /// commInstanceDeviceID is kept in the public CommInstanceDeviceID field.
        /// </summary>
        public HPCTaskImportViewModel(CommSettings comSetting,string commInstanceDeviceID, bool isQueryDUT) {
            this.QueryDUT = isQueryDUT;
            this.QueryTask = !isQueryDUT;
            CommInstanceDeviceID = commInstanceDeviceID;
            AutoScanCommand = new DelegateCommand(AutoScan);
            // Import is enabled only when at least one listed DUT is selected, and ImportTask only
            // when CanImportTask holds.
            ImportCommand = new DelegateCommand(Import, () => HasSelectedData);
            ImportTaskCommand = new DelegateCommand(ImportTaskComd, () => CanImportTask);
            DeleteAllTaskInstrumentCommand = new DelegateCommand(ClearTasks);
            ExitCommand = new DelegateCommand<CancelEventArgs>(Exit);
            RefreshCommand = new DelegateCommand(RefreshScan);
            DeleteCommand = new DelegateCommand(DeleteTask);
            FoundResultSetCommand = new DelegateCommand(FoundResultSelect);
            LeftResultSetCommand = new DelegateCommand(LeftResultSelect);
            ResultSetCommand = new DelegateCommand(ResultSelect);
            SelectedTaskNameCommand = new DelegateCommand(SelectedTaskName);
            SelectTypeChangedCommand = new DelegateCommand(SelectTypeChanged);
            SelectedModeChangedCommand = new DelegateCommand<RoutedEventArgs>(SaveModeChanged);
            TaskRecordSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(TaskSelectionChanged);

            // Both bulk selection commands share CanSelect, so they are disabled in task mode and
            // when the DUT list is empty.
            SelectAllCommand = new DelegateCommand(SelectAll,()=>CanSelect);
            InverseAllCommand = new DelegateCommand(InverseAll,()=>CanSelect);

            UUTClassification taskUUTType = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            // Walks the classification backwards, so the kept types end up in reverse order. For
            // example, types [A, B, C] where A and C support task management give [C, A].
            for(int count = taskUUTType.UUTTypeList.Count -1; count >= 0   ; count--) {
                if(taskUUTType.UUTTypeList[count].SupportTaskManagement) {
                    uutTypeList.Add(taskUUTType.UUTTypeList[count]);
                }
            }
            //comm
            try {
                HPCdeviceInstance = new Selbera.Comm.Devices.HPC(comSetting);
                HPCdeviceInstance.Policy.TryCount = 3;
                // The device is closed straight after setup and stays unused until AutoScan checks
                // it.
                HPCdeviceInstance.Close();
            } catch {

            }
        }
        #endregion Init

        #region Function

        /// <summary>
        /// LINQ All is used only to visit elements. The lambda always returns true, so every DUT is
        /// reached and marked selected. Nothing happens in task mode.
        /// </summary>
        private void SelectAll() {
            if (QueryDUT) {
                DutList.All((dut) => {
                    dut.IsSelected = true;
                    return true;
                });
            }
        }
        /// <summary>
        /// Flips each DUT's selection, so a list of [selected, unselected] becomes [unselected,
        /// selected]. Nothing happens in task mode.
        /// </summary>
        private void InverseAll() {
            if (QueryDUT) {
                DutList.All((dut) => {
                    dut.IsSelected = !dut.IsSelected;
                    return true;
                });
            }
        }
        /// <summary>
        /// True only in DUT mode with a non-null, non-empty list.
        /// </summary>
        public bool CanSelect {
            get {
                if (QueryDUT && DutList != null) {
                    return DutList.Count() > 0;
                }
                return false;
            }
        }
        #region Property
        /// <summary>
        /// True only in DUT mode when at least one DUT is selected. Because GetDUTInfo preselects
        /// every entry it loads, this becomes true as soon as any instrument is listed.
        /// </summary>
        public bool HasSelectedData {
            get {
                if (QueryDUT && DutList != null) {
                    return DutList.Count(t => t.IsSelected) > 0 ;
                }
                return false;
            }
        }

        /// <summary>
        /// Requires no import in progress, task mode, and at least one selected task that has a
        /// selected entry in its ResultList, LeftResultList or FoundResultList. A selected task
        /// with no selected results in any of the three lists does not count.
        /// </summary>
        public bool CanImportTask {
            get {
                return !IsImportTask && QueryTask
                    && UUTTypeList.Any(t => t.ScanedTaskList.Any(m => (m.IsSelected
                        && (m.ResultList.Any(n => n.IsSelected) || m.LeftResultList.Any(n => n.IsSelected)
                            || m.FoundResultList.Any(n => n.IsSelected)))));
            }
        }


        #endregion Property

        /// <summary>
        /// ACalAutoScan
        /// </summary>
        private void AutoScan() {
            // Does nothing at all when the device object could not be created.
            if(HPCdeviceInstance != null) {


                // Confirms the device answers before anything is read from it. If it does not, the
                // user gets a prompt to connect and power on the calibrator.
                bool IsComSuccess = HPCdeviceInstance.IsExist();

                if(IsComSuccess) {
                    // SN and Version take the Result of each response as returned.
                    SN = HPCdeviceInstance.GetSerialNumber().Result;
                    Version = HPCdeviceInstance.GetVersion().Result;

                    TaskKindSelectViewModel searchVM = new TaskKindSelectViewModel(QueryDUT);//use windows dialog of task search choose
                    // ShowView returns a nullable result whose Value decides the branch. Accepting
                    // the dialog starts the chosen query, and cancelling closes the device.
                    if(ModuleManager.Instance.ShowView(_uiVisualizer,"Cal2.Wpf.Modules.Calibrator.Views.HPCTaskImportAssistant.TaskKindSelectView",searchVM).Value) {
                        SaveDUTWhileSaveRecord = searchVM.SaveDUTWhileSaveRecord;

                        if(QueryTask) {
                            // The type list is replaced before loading so that task types from an
                            // earlier scan do not mix with the new ones.
                            UUTTypeList = new ObservableCollection<ScanedTaskType>();
                            GetCalibratorTaskData();
                        } else if(QueryDUT) {
                            GetDUTInfo(searchVM);
                        }
                    } else {
                        HPCdeviceInstance.Close();
                    }

                } else {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
                }
            }
        }

        /// <summary>
        /// Sets the reading flags on the calling thread, then moves all device traffic to a
        /// background thread so the window keeps responding while pages are fetched.
        /// </summary>
        private void GetDUTInfo(TaskKindSelectViewModel searchVM) {
            try {
                // This also sets IsSelectedDevice to true. Setting IsReadingData to true shows the
                // "reading" status with a wait cursor.
                IsNotSelectedDevice = false;
                IsReadingData = true;
                System.Timers.Timer oTimer = new System.Timers.Timer();
                ReadDataThr = new Thread((ThreadStart)delegate {
                    // The bound collection and its view are replaced through DispatcherInvoke
                    // rather than directly from the worker thread.
                    DispatcherInvoke(() => {
                        DutList = new ObservableCollection<HPCDutData>();
                        GroupedDUTList = new ListCollectionView(DutList);
                    });
                    Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions queryDeviceCondition = new Selbera.Comm.Devices.HPCTask.DIQueryInstumentConditions();
                    //if search by time then return time
                    if(searchVM.IsEnableUpdateTime) {
                        queryDeviceCondition.UpdateStartTime = searchVM.UpdateStartTimes;
                        queryDeviceCondition.UpdateEndTime = searchVM.UpdateEndTimes;
                    } else {
                        queryDeviceCondition.CreateEndTime = "";
                        queryDeviceCondition.CreateStartTime = "";
                        queryDeviceCondition.UpdateEndTime = "";
                        queryDeviceCondition.UpdateStartTime = "";
                    }
                    if(searchVM.IsEnableCreateTime) {
                        queryDeviceCondition.CreateStartTime = searchVM.CreateStartTimes;
                        queryDeviceCondition.CreateEndTime = searchVM.CreateEndTimes;
                    }
                    // A LatestCount of 0 is sent when the latest-count limit is unchecked.
                    if(searchVM.IsEnableLatestCount)
                        queryDeviceCondition.LatestCount = searchVM.LatestCounts;
                    else
                        queryDeviceCondition.LatestCount = 0;
                    // The category list holds one entry per checkbox ticked in the dialog. If none
                    // are ticked, it is sent empty.
                    queryDeviceCondition.Category = new List<Selbera.Comm.Devices.HPCTask.InstrumentCategory>();
                    //if has type choose selected items
                    if(searchVM.IsSelectedDial) queryDeviceCondition.Category.Add(Selbera.Comm.Devices.HPCTask.InstrumentCategory.PressureGauge);
                    if(searchVM.IsSelectedDigital) queryDeviceCondition.Category.Add(Selbera.Comm.Devices.HPCTask.InstrumentCategory.DigitalPressureGauge);
                    if(searchVM.IsSelectedIPConverter) queryDeviceCondition.Category.Add(Selbera.Comm.Devices.HPCTask.InstrumentCategory.IPConverter);
                    if(searchVM.IsSelectedSwitch) queryDeviceCondition.Category.Add(Selbera.Comm.Devices.HPCTask.InstrumentCategory.Switches);
                    if(searchVM.IsSelectedTransmitter) queryDeviceCondition.Category.Add(Selbera.Comm.Devices.HPCTask.InstrumentCategory.Transmitter);


                    // The count is asked for first so the brief info can be fetched in pages. If
                    // the count request is not correct, reading ends with StatusFlag 4 (import
                    // failed text).
                    iResponse<int> QueryDevicesResult = HPCdeviceInstance.GetQueryTaskCount(queryDeviceCondition);
                    if(QueryDevicesResult.IsCorrect) {
                        if(QueryDevicesResult.Result > 0) {
                            //search count less than max count
                            int getcount = 0;
                            iResponse<List<Selbera.Comm.Devices.HPCTask.DIInstrumentBriefInfo>> Result = null;
                            // Pages hold 25 entries, and (count + 24) / 25 rounds the page count
                            // up. For 60 matches there are 3 pages: the first two ask for 25
                            // entries because (60 − 0) / 25 and (60 − 25) / 25 are above 0, and
                            // the last asks for 60 − 50 = 10.
                            for(int taskcount = 0; taskcount < (QueryDevicesResult.Result + 24) / 25; taskcount++) {
                                getcount = ((QueryDevicesResult.Result - (taskcount * 25)) / 25) > 0 ? 25 : ((QueryDevicesResult.Result - (taskcount * 25)) % 25);
                                Result = HPCdeviceInstance.GetQueryTaskBriefInfo(queryDeviceCondition, taskcount * 25, getcount);
                                // A null page response is skipped, and the remaining pages are
                                // still requested.
                                if(Result != null) {
                                    for(int taskbriefcount = 0; taskbriefcount < Result.Result.Count; taskbriefcount++) {
                                        HPCDutData taskInfo = new HPCDutData();
                                        // Every loaded entry starts selected, so an import right
                                        // after the scan takes all of them unless the user clears
                                        // some.
                                        taskInfo.IsSelected = true;
                                        // Each brief entry triggers a further device call for the
                                        // full instrument, which GetACalUUTType needs to tell
                                        // precise dial gauges apart; an entry whose read fails all
                                        // three tries is skipped.
                                        iResponse<Selbera.Comm.Devices.HPCTask.DIInstrument> instrumentRes = GetTaskInstrument(Result.Result[taskbriefcount].InstrumentID);
                                        if(instrumentRes == null)
                                            continue;
                                        taskInfo.DIInstrument = instrumentRes.Result;
                                        taskInfo.Category = Result.Result[taskbriefcount].Category;
                                        // Both the brief category and the full instrument are
                                        // passed in, because the precise dial gauge case depends
                                        // on the instrument's accuracy.
                                        taskInfo.DeviceType = GetACalUUTType(Result.Result[taskbriefcount].Category , taskInfo.DIInstrument);
                                 
                                        
                                        //UUT
                                        taskInfo.DeviceName = Result.Result[taskbriefcount].Name;
                                        // The numeric instrument ID is stored as text.
                                        taskInfo.DeviceID = Result.Result[taskbriefcount].InstrumentID.ToString();
                                        // Each entry is added through DispatcherInvoke one at a
                                        // time, so the list fills while later pages are still
                                        // being read.
                                        DispatcherInvoke(()=> {
                                            DutList.Add(taskInfo);
                                        });
                                    }
                                }
                            }
                            // Runs after all pages are done. It builds a new view over the filled
                            // list and passes the DeviceType.Name and DeviceType.UUTTypeID paths
                            // to RefreshData.
                            DispatcherInvoke(() => {
                                GroupedDUTList = new ListCollectionView(DutList);
                                RefreshData(GroupedDUTList, "DeviceType.Name", "DeviceType.UUTTypeID");
                            });
                            // Clearing IsReadingData restores the cursor but keeps the status
                            // text, so StatusFlag 1 is set next to show the read-done message.
                            IsReadingData = false;
                            StatusFlag = 1;
                            // This checks only the last page fetched. IsEnableImport is assigned
                            // !IsReadingData, which is true here because reading was just cleared.
                            if(Result != null && Result.Result.Count > 0) {
                                IsShowDelete = true;
                                IsEnableImport = !IsReadingData;
                            }
                        } else {
                            // A query that matches nothing ends reading with the read-done status
                            // and an empty list.
                            IsReadingData = false;
                            StatusFlag = 1;
                        }
                    } else {
                        IsReadingData = false;
                        StatusFlag = 4;
                    }
                });
                // A background thread does not keep the process alive if the window closes
                // mid-read.
                ReadDataThr.IsBackground = true;
                ReadDataThr.Start();
            } catch {

            }
        }

        /// <summary>
        /// Returns a new UUTType with ClassID 100 on each call. Its name and UUTTypeID come from
        /// the device category. UNKNOWN and any unlisted category both give UUTTypeID 0 with the
        /// localized "unknown" name.
        /// </summary>
        private UUTType GetACalUUTType(Selbera.Comm.Devices.HPCTask.InstrumentCategory category, Selbera.Comm.Devices.HPCTask.DIInstrument taskInstrument) {
            UUTType type = new UUTType{ClassID = 100 };
            switch(category) {
                
                    case Selbera.Comm.Devices.HPCTask.InstrumentCategory.PressureGauge:
                        type.Name = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIALPRESSUREGAUGE");
                        type.UUTTypeID = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE;
                        break;
                    case Selbera.Comm.Devices.HPCTask.InstrumentCategory.DigitalPressureGauge:
                        type.Name = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
                        type.UUTTypeID = UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE;
                        break;
                    case Selbera.Comm.Devices.HPCTask.InstrumentCategory.Transmitter:
                        type.Name = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
                        type.UUTTypeID = UUTTypeConstant.P_TRANSMITTER;
                        break;
                    case Selbera.Comm.Devices.HPCTask.InstrumentCategory.Switches:
                        type.Name = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");
                        type.UUTTypeID = UUTTypeConstant.P_SWITCHES;
                        break;
                    case Selbera.Comm.Devices.HPCTask.InstrumentCategory.IPConverter:
                        type.Name = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");
                        type.UUTTypeID = UUTTypeConstant.P_IPCONVERTERS;
                        break;
                    case Selbera.Comm.Devices.HPCTask.InstrumentCategory.UNKNOWN:
                        type.Name = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN");
                        type.UUTTypeID = 0;
                        break;
                    default:
                        type.UUTTypeID = 0;
                        type.Name = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN");
                        break;
                }

            // A dial gauge is upgraded to the precise dial gauge type only when four things hold:
            // the product's company setting equals the constant tested here, the instrument is the
            // dial-gauge subtype, and its AccuracyFS is below 1, on top of the type already being
            // a dial gauge. For example, AccuracyFS 0.4 becomes precise, while 1.0 stays a plain
            // dial gauge.
            if(type.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE && Cal2.Wpf.ModuleBase.ACalProductInfo.Company == CompanyName.LANDADOR && taskInstrument is Selbera.Comm.Devices.HPCTask.DIInstrumentPressureDialGauge && (((Selbera.Comm.Devices.HPCTask.DIInstrumentPressureDialGauge)taskInstrument).AccuracyFS < 1)) {
                type.Name = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRECISEDIALPRESSUREGAUGE");
                type.UUTTypeID = UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE;
            }
            return type;

        }

        #endregion Function
    }
}
