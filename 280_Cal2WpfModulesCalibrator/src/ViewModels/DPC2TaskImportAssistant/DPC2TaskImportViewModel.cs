/*
 * Connects to a DPC2 calibrator, lets the user query either its stored calibration tasks and
 * results or its DUT records, and then imports, deletes or reorganises them. ReadTask and
 * RefreshScan check that the device is present and hand a TaskKindSelectViewModel of search
 * criteria to GetCalibratorTaskData or GetDUTInfo. Those start a background thread that rebuilds
 * the device folder tree, pages headers off the device and fills ScanedTasks, ScanedTaskTypes and
 * the DataContext of each tree node, then closes the device. The import and delete commands run on
 * their own background threads. They report through BarMaxValue, BarCurrentValue, ImportShowInfo,
 * ImportShowDetail and StatusFlag, and they pass UI changes through DispatcherInvoke. The folder
 * commands work on SeletedFolderNode and on the DownloadTaskViewModel built by the last query.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;
using System.Linq;
using System.Collections;
using System.Threading;
using System.Windows.Data;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPC2;
using Microsoft.Win32;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    using Environment = System.Environment;
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// Exactly one of QueryTask and QueryDUT is set, by the device constructor, and that choice
    /// decides which query path, popup flags and selection logic every command uses for the life of
    /// the instance.
    /// </summary>
    public class DPC2TaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Appended after the start date of a range so that a date-only filter covers the whole
        /// first day, for example "&lt;start&gt; 0:0:0,&lt;end&gt; 23:59:59" in
        /// GetConditionInstruments and GetTaskResultHeader.
        /// </summary>
        private const string StartTime = "0:0:0";
        /// <summary>
        /// Paired with StartTime so that the last selected day is included in full rather than cut
        /// off at its midnight.
        /// </summary>
        private const string EndTime = "23:59:59";
        /// <summary>
        /// Holds the worker thread of the latest query; each call to GetDUTInfo or
        /// GetCalibratorTaskData replaces the reference with a new background thread, and nothing
        /// joins or aborts the previous one.
        /// </summary>
        private Thread ReadDataThr;

        /// <summary>
        /// Filled by MEF composition and passed to ModuleManager.ShowView in ReadTask to open the
        /// search-criteria dialog; it stays null if the instance is built without composition.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// Reset to zero before each import worker starts and read once the loop ends to choose
        /// between the success and failure messages; ImportTask adds one per imported DUT, while
        /// ImportTaskResult adds the value returned by the helper.
        /// </summary>
        private int importSuccessedCount = 0;
        /// <summary>
        /// Copied from GlobalParam.IsUpdateTaskNotMap at the start of each ImportTaskResult and
        /// then pushed onto every task that is imported, so a change to the global setting takes
        /// effect on the next import.
        /// </summary>
        private bool IsNotSearchUUT = false;
        /// <summary>
        /// Collects the ImportShowDetail text of each item that failed, so the final message can
        /// list them one per line after the fail-count line; it is replaced with a new list at the
        /// start of each import.
        /// </summary>
        private List<string> importFailInfos = new List<string>();

        #region Inherited
        /// <summary>
        /// 导入已有任务记录时保存设备DUT信息
        /// </summary>
        private bool _SaveDUTWhileSaveRecord = false;
        
        /// <summary>
        /// Set from the dialog's checkbox in ReadTask; ImportTaskResult reads it to decide whether
        /// the device's instrument record is also saved as a local UUT after a successful result
        /// import.
        /// </summary>
        public bool SaveDUTWhileSaveRecord
        {
            get { return _SaveDUTWhileSaveRecord; }
            set
            {
                // SetPropertyValue stores the value and raises change notification for the named
                // property, which is the pattern every bound property below follows.
                SetPropertyValue(ref _SaveDUTWhileSaveRecord, value, () => SaveDUTWhileSaveRecord);
            }
        }
        #endregion
        #region Commands

        public IDelegateCommand AutoScanCommand { get; private set; }
        public IDelegateCommand ImportTaskCommand { get; private set; }
        public IDelegateCommand ImportTaskResultCommand { get; private set; }
        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand DeleteResultCommand { get; private set; }
        public IDelegateCommand DeleteTaskCommand { get; private set; }
        public IDelegateCommand SelectAllTaskCommand { get; private set; }
        public IDelegateCommand UnselectAllTaskCommand { get; private set; }
        public IDelegateCommand SelectAllTaskResultCommand { get; private set; }
        public IDelegateCommand UnselectAllTaskResultCommand { get; private set; }
        public IDelegateCommand SelectedModeChangedCommand { get; private set; }
        public IDelegateCommand AsLeftTaskResultSelectedCommand { get; private set; }
        public IDelegateCommand AsFoundTaskResultSelectedCommand { get; private set; }
        public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }
        public IDelegateCommand SwitchStyleCommand { get; private set; }
        public IDelegateCommand ReNameCommand { get; private set; }
        public IDelegateCommand AddChildFolderCommand { get; private set; }
        public IDelegateCommand ReNamePopupCommand { get; private set; }
        public IDelegateCommand AddChildFolderPopupCommand { get; private set; }
        public IDelegateCommand DeleteFolderCommand { get; private set; }
        public IDelegateCommand SelectTypeChangedCommand { get; private set; }

        #endregion

        #region Constructors
       
        /// <summary>
        /// Creates every command up front so bindings exist before any device is attached. Import,
        /// result import and both delete commands use HasSelectedTask as their can-execute check,
        /// which is false while a worker runs. Rename and delete folder need a selected non-root
        /// node, and add folder only needs some node selected.
        /// </summary>
        public DPC2TaskImportViewModel()
            : base()
            {
                // Bound to the scan action; it goes through ReadTask, which shows the criteria
                // dialog, whereas RefreshCommand reruns the search with default criteria and no
                // dialog.
                AutoScanCommand = new DelegateCommand(ReadTask);
                ImportTaskCommand = new DelegateCommand(ImportTask, () => HasSelectedTask);
                ImportTaskResultCommand = new DelegateCommand(ImportTaskResult, () => HasSelectedTask);
                RefreshCommand = new DelegateCommand(RefreshScan);
                DeleteResultCommand = new DelegateCommand(DeleteResult, () => HasSelectedTask);
                DeleteTaskCommand = new DelegateCommand(DeleteTask, () => HasSelectedTask);
                SelectAllTaskCommand = new DelegateCommand(SelectAllTask);
                UnselectAllTaskCommand = new DelegateCommand(UnselectAllTask);
                SelectAllTaskResultCommand = new DelegateCommand(SelectAllTaskResult);
                UnselectAllTaskResultCommand = new DelegateCommand(UnselectAllTaskResult);
                // Typed on RoutedPropertyChangedEventArgs<Object> because it receives the
                // TreeView's SelectedItemChanged arguments, and NewValue is expected to be a
                // TreeViewNode.
                OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<Object>>(OnSelectedItemChanged);
                SwitchStyleCommand = new DelegateCommand(SwitchStyle);
                ReNameCommand = new DelegateCommand(ReName, () => CanReNameAddDeleteNode);
                AddChildFolderCommand = new DelegateCommand(AddChildFolder, () => CanAddNode);
                ReNamePopupCommand = new DelegateCommand(ReNamePopup, () => CanReNameAddDeleteNode);
                AddChildFolderPopupCommand = new DelegateCommand(AddChildFolderPopup, () => CanAddNode);
                DeleteFolderCommand = new DelegateCommand(DeleteFolder, () => CanReNameAddDeleteNode);
                SelectedModeChangedCommand = new DelegateCommand(SelectedModeChanged);
                AsLeftTaskResultSelectedCommand = new DelegateCommand(AsLeftTaskResultSelected);
                AsFoundTaskResultSelectedCommand = new DelegateCommand(AsFoundTaskResultSelected);
                SelectTypeChangedCommand = new DelegateCommand(SelectTypeChanged);
                // The settings area, and with it SettingMode, is offered only when GlobalParam
                // reports calibration mode or when the product's company setting equals the one
                // enum value tested here; GetCalibratorTaskData repeats this check before each
                // query.
                IsSettingVisible = (GlobalParam.Instance.IsCalibrationMode || ACalProductInfo.Company == CompanyName.APPLIED) ? true : false;
            }

        /// <summary>
        /// Builds the device wrapper from the communication settings and reads its name, serial
        /// number and version once so the header can show them before any query. If any device call
        /// throws, the remaining assignments, including DeviceFolderName and ScanedTasks, are
        /// skipped and the exception goes to ExceptionHelper instead of the caller.
        /// </summary>
        public DPC2TaskImportViewModel(CommSettings comSetting, string deviceFolderName, bool isQueryDUT)
            : this()
        {
            try
            {
                // The two flags are set as opposites here, so a window opened for DUT queries
                // never runs the task-query branches, and the reverse.
                this.QueryDUT = isQueryDUT;
                this.QueryTask = !isQueryDUT;
                this.DeviceInstance = new DPC2Device(comSetting);
                this.Name = DeviceInstance.GetName();
                this.SN = DeviceInstance.GetSN();
                // Result blocks the calling thread until the device answers, so this constructor
                // waits on device I/O.
                this.Version = DeviceInstance.GetVersion().Result;
                // The retry count is set only after the identity reads above, so those first reads
                // run with the device's default policy and all later requests use three tries.
                this.DeviceInstance.Policy.TryCount = 3;
                // The connection is released right after the identity reads; each query and import
                // worker below also ends with Close.
                this.DeviceInstance.Close();
                this.DeviceFolderName = deviceFolderName;
                this.ScanedTasks = new ObservableCollection<ScanedTask>();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion

        /// <summary>
        /// Read from the Config section, Prefix key, of the import-assistant INI file on every
        /// access, so edits to the file are picked up without restarting.
        /// </summary>
        public override string RecordNoPrefix
        {
            get { return INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "Prefix"); }
        }

        public override bool SupportQueryCalibratorData
        {
            get { return true; }
        }

        /// <summary>
        /// The shared entry point for querying calibrator data goes through the same dialog-driven
        /// path as the scan button.
        /// </summary>
        public override void QueryCalibratorData()
        {
            ReadTask();
        }

        #region INotifyPropertyChanged
        /// <summary>
        /// 是否查询DUT信息
        /// </summary>
        private bool _QueryDUT = false;

        public bool QueryDUT
        {
            get { return _QueryDUT; }
            set
            {
                SetPropertyValue(ref _QueryDUT, value, () => QueryDUT);
            }
        }

        /// <summary>
        /// 是否查询Task信息
        /// </summary>
        private bool _QueryTask = false;

        public bool QueryTask
        {
            get { return _QueryTask; }
            set
            {
                SetPropertyValue(ref _QueryTask, value, () => QueryTask);
            }
        }

        /// <summary>
        /// 文件夹树展示格式
        /// </summary>
        private bool _IsFolderStyle = false;

        public bool IsFolderStyle
        {
            get { return _IsFolderStyle; }
            set
            {
                SetPropertyValue(ref _IsFolderStyle, value, () => IsFolderStyle);
            }
        }

        /// <summary>
        /// Starts at the "reading data" text because StatusFlag starts at 0 and its setter is what
        /// keeps the two in step.
        /// </summary>
        private string _ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");
        public string ReadingStatus
        {
            get { return _ReadingStatus; }
            set
            {
                SetPropertyValue(ref  _ReadingStatus, value, () => ReadingStatus);
            }
        }

        private int _StatusFlag = 0;
        /// <summary>
        /// Encodes the phase of the current operation, and the setter maps it to ReadingStatus: 0
        /// reading, 1 read finished, 2 importing, 3 import succeeded, 4 import failed, and any
        /// other value falls back to the read-finished text.
        /// </summary>
        public int StatusFlag
        {
            get { return _StatusFlag; }
            set
            {
                SetPropertyValue(ref _StatusFlag, value, () => StatusFlag);
                // The switch runs on every assignment, even when the value is unchanged, so
                // setting the same flag again still refreshes the text in the current UI language.
                switch (value)
                {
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
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTDATAFAILD");
                        break;
                    default:
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                        break;
                }
            }
        }

        private bool _IsEnableOperate = true;
        /// <summary>
        /// Cleared while a query, import or delete runs and set again when it ends; HasSelectedTask
        /// depends on it, so it also disables the import and delete commands during work.
        /// </summary>
        public bool IsEnableOperate
        {
            get { return _IsEnableOperate; }
            set
            {
                SetPropertyValue(ref _IsEnableOperate, value, () => IsEnableOperate);
            }
        }

        /// <summary>
        /// True only when no operation is running, the task list exists and at least one task has
        /// IsSelected set; an empty or null ScanedTasks gives false. This is the can-execute check
        /// for the import and delete commands.
        /// </summary>
        public bool HasSelectedTask
        {
            get
            {
                if (IsEnableOperate)
                {
                    if (ScanedTasks != null)
                    {
                        if (ScanedTasks.Count(t => t.IsSelected) > 0)
                            return true;
                    }
                }
                return false;
            }
        }

        private int _BarMaxValue = 0;
        /// <summary>
        /// Upper bound of the progress bar. It holds the number of selected tasks or results for
        /// the running operation and is reset to 0 when that operation ends.
        /// </summary>
        public int BarMaxValue
        {
            get { return _BarMaxValue; }
            set
            {
                SetPropertyValue(ref _BarMaxValue, value, () => BarMaxValue);
            }
        }

        private int _BarCurrentValue = 0;
        /// <summary>
        /// Progress bar position. During deletes it counts only the device calls that succeeded,
        /// and the workers compare it with BarMaxValue to decide whether everything was deleted.
        /// </summary>
        public int BarCurrentValue
        {
            get { return _BarCurrentValue; }
            set
            {
                SetPropertyValue(ref _BarCurrentValue, value, () => BarCurrentValue);
            }
        }

        private bool _IsBarVisibleFlag = false;
        public bool IsBarVisibleFlag
        {
            get { return _IsBarVisibleFlag; }
            set
            {
                SetPropertyValue(ref _IsBarVisibleFlag, value, () => IsBarVisibleFlag);
            }
        }

        private string _ImportShowInfo = string.Empty;
        /// <summary>
        /// 当前读取或导入信息
        /// </summary>
        public string ImportShowInfo
        {
            get { return _ImportShowInfo; }
            set
            {
                SetPropertyValue(ref _ImportShowInfo, value, () => ImportShowInfo);
            }
        }
        private string _ImportShowDetail = string.Empty;
        /// <summary>
        /// 当前读取或导入的具体Task信息
        /// </summary>
        public string ImportShowDetail
        {
            get { return _ImportShowDetail; }
            set
            {
                SetPropertyValue(ref _ImportShowDetail, value, () => ImportShowDetail);
            }
        }

        private bool _IsNotSelectedDevice = true;
        /// <summary>
        /// Starts true and is cleared as soon as a query begins, marking that device data is now
        /// being shown.
        /// </summary>
        public bool IsNotSelectedDevice
        {
            get { return _IsNotSelectedDevice; }
            set
            {
                SetPropertyValue(ref _IsNotSelectedDevice, value, () => IsNotSelectedDevice);
            }
        }

        /// <summary>
        /// 是否显示模块重命名的弹窗
        /// </summary>
        private bool _ShowReNamePopupTask = false;
        /// <summary>
        /// There are separate rename and add popup flags for the task view and the DUT view; the
        /// commands set or clear the one matching QueryTask or QueryDUT, so only the popup of the
        /// active view opens.
        /// </summary>
        public bool ShowReNamePopupTask
        {
            get { return _ShowReNamePopupTask; }
            set
            {
                SetPropertyValue(ref _ShowReNamePopupTask, value, () => ShowReNamePopupTask);
            }
        }

        private bool _ShowReNamePopupDut = false;
        public bool ShowReNamePopupDut
        {
            get { return _ShowReNamePopupDut; }
            set
            {
                SetPropertyValue(ref _ShowReNamePopupDut, value, () => ShowReNamePopupDut);
            }
        }
        /// <summary>
        /// 是否显示添加模块的弹窗
        /// </summary>
        private bool _ShowAddPopupTask = false;
        public bool ShowAddPopupTask
        {
            get { return _ShowAddPopupTask; }
            set
            {
                SetPropertyValue(ref _ShowAddPopupTask, value, () => ShowAddPopupTask);
            }
        }

        private bool _ShowAddPopupDut = false;
        public bool ShowAddPopupDut
        {
            get { return _ShowAddPopupDut; }
            set
            {
                SetPropertyValue(ref _ShowAddPopupDut, value, () => ShowAddPopupDut);
            }
        }

        /// <summary>
        /// 文件夹名称
        /// </summary>
        private string _FolderName;
        /// <summary>
        /// The name the user typed into the rename or add-folder popup. ReName and AddChildFolder
        /// do nothing when it is null or empty, and in that case the popup stays open.
        /// </summary>
        public string FolderName
        {
            get { return _FolderName; }
            set { SetPropertyValue(ref _FolderName, value, () => FolderName); }
        }

        /// <summary>
        /// 是文件夹且非Root时可重命名、增加子文件夹、删除文件夹
        /// 是文件夹时可新增文件夹
        /// </summary>
        public bool CanReNameAddDeleteNode
        {
            get
            {
                // A folder can be renamed or deleted only if a node is selected and it is not the
                // root node; for example, with the root selected only add is allowed.
                return SeletedFolderNode != null && !SeletedFolderNode.IsRootNode;
            }
        }

        public bool CanAddNode
        {
            get
            {
                // Adding only needs a selected node, so a child can be created under the root;
                // AddChildFolderPopup applies the depth limit separately.
                return SeletedFolderNode != null;
            }
        }

        private string _DeviceFolderName;
        /// <summary>
        /// This setter raises no change notification, unlike the other properties; the value is
        /// only handed to DownloadTaskViewModel when a query starts.
        /// </summary>
        public string DeviceFolderName
        {
            get { return _DeviceFolderName; }
            set { _DeviceFolderName = value; }
        }

        private bool _IsSettingVisible = false;
        public bool IsSettingVisible
        {
            get { return _IsSettingVisible; }
            set { SetPropertyValue(ref _IsSettingVisible, value, () => IsSettingVisible); }
        }

        private bool _SettingMode = false;
        /// <summary>
        /// Chooses which result lists are used: when true, the As Left and As Found lists drive
        /// selection and record ids; when false, the combined DefaultTaskResultInfo list does. It
        /// is passed to GetSelectDataIds and to the import helper.
        /// </summary>
        public bool SettingMode
        {
            get { return _SettingMode; }
            set { SetPropertyValue(ref _SettingMode, value, () => SettingMode); }
        }

        /// <summary>
        /// Built anew by every query thread and kept for the folder commands, which use its
        /// FolderOfRoot, AddNode and InitFields after a query has run.
        /// </summary>
        private DownloadTaskViewModel downloadTaskViewModel = null;

        /// <summary>
        /// 当前选中的文件夹对应的节点属性
        /// </summary>
        private TreeViewNode SeletedFolderNode { get; set; }

        private Cursor _CursorStatus = Cursors.Arrow;
        public Cursor CursorStatus
        {
            get { return _CursorStatus; }
            set
            {
                SetPropertyValue(ref _CursorStatus, value, () => CursorStatus);
            }
        }

        private DPC2Device _DeviceInstance;
        /// <summary>
        /// The single connection used by every query, import, delete and folder call in this class,
        /// from UI and worker threads alike.
        /// </summary>
        public DPC2Device DeviceInstance
        {
            get { return _DeviceInstance; }
            set { SetPropertyValue(ref _DeviceInstance, value, () => DeviceInstance); }
        }

        /// <summary>
        /// 任务结果分组查看
        /// </summary>
        private ListCollectionView _GroupedDeviceTasks;
        /// <summary>
        /// Flat list of the tasks in the selected folder, ordered by UUTTypeFirstBy then
        /// UUTTypeSecondBy and grouped by UUTTypeName through TaskQueryHelpers.RefreshData. Each
        /// refresh replaces it with a new ListCollectionView.
        /// </summary>
        public ListCollectionView GroupedDeviceTasks
        {
            get { return _GroupedDeviceTasks; }
            set { SetPropertyValue(ref _GroupedDeviceTasks, value, () => GroupedDeviceTasks); }
        }

        /// <summary>
        /// 搜索到的文件类型
        /// </summary>
        private ScanedTaskType _SelectedTaskType;
        public ScanedTaskType SelectedTaskType
        {
            get { return _SelectedTaskType; }
            set { SetPropertyValue(ref _SelectedTaskType, value, () => SelectedTaskType); }
        }

        private ObservableCollection<ScanedTaskType> _ScanedTaskTypes;
        /// <summary>
        /// One entry per instrument category ticked in the search dialog; each carries its own task
        /// list, filled by InitailScanType.
        /// </summary>
        public ObservableCollection<ScanedTaskType> ScanedTaskTypes
        {
            get { return _ScanedTaskTypes; }
            set { SetPropertyValue(ref _ScanedTaskTypes, value, () => ScanedTaskTypes); }
        }

        /// <summary>
        /// 搜索到的任务
        /// </summary>
        private ScanedTask _SelectedTask;
        public ScanedTask SelectedTask
        {
            get { return _SelectedTask; }
            set { SetPropertyValue(ref _SelectedTask, value, () => SelectedTask); }
        }

        private ObservableCollection<ScanedTask> _ScanedTasks;
        /// <summary>
        /// Every task found by the current query across all folders and types. The import, delete
        /// and select-all commands iterate it, and each new query replaces it with an empty
        /// collection before the worker fills it.
        /// </summary>
        public ObservableCollection<ScanedTask> ScanedTasks
        {
            get { return _ScanedTasks; }
            set { SetPropertyValue(ref _ScanedTasks, value, () => ScanedTasks); }
        }

        private ObservableCollection<TreeViewNode> _AllFolderNodes;
        /// <summary>
        /// The folder tree read from the device through DownloadTaskViewModel; its first element is
        /// treated as the root throughout this class.
        /// </summary>
        public ObservableCollection<TreeViewNode> AllFolderNodes
        {
            get { return _AllFolderNodes; }
            set { SetPropertyValue(ref _AllFolderNodes, value, () => AllFolderNodes); }
        }
        
        private List<DITTaskHeader> _TaskHeaders;
        public List<DITTaskHeader> TaskHeaders
        {
            get { return _TaskHeaders; }
            set { SetPropertyValue(ref _TaskHeaders, value, () => TaskHeaders); }
        }

        private List<DITRsultInfoHeader> _ResultInfoHeaders;
        /// <summary>
        /// Buffer of result headers collected by GetTaskResultHeader. It is cleared only when
        /// GetCalibratorTaskData starts, so each query builds on an empty list and
        /// GetScanedTaskList matches headers to tasks from it.
        /// </summary>
        public List<DITRsultInfoHeader> ResultInfoHeaders
        {
            get { return _ResultInfoHeaders; }
            set { SetPropertyValue(ref _ResultInfoHeaders, value, () => ResultInfoHeaders); }
        }
        #endregion

        #region private Method

        /// <summary>
        /// 读取任务 
        /// </summary>
        private void ReadTask()
        {
            // The device is checked before any dialog opens, so when the calibrator is missing the
            // user gets the power-on notice and nothing else changes.
            bool isExist = DeviceInstance.IsExist();
            //如果连接成功则显示提示从设备获取任务数据的View
            if (isExist)
            {
                // Identity fields are read again because the connected device may differ from the
                // one seen when the view model was built.
                SN = DeviceInstance.GetSerialNumber().Result; ;
                Name = DeviceInstance.GetName();
                Version = DeviceInstance.GetVersion().Result;
                TaskKindSelectViewModel m_KindSelectViewModel = new TaskKindSelectViewModel(this.QueryDUT);
                // Opens the search-criteria dialog modally with the view resolved by its full type
                // name; the view model is created with QueryDUT so it shows the criteria for the
                // right mode.
                var r = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.DPC2TaskImportAssistant.TaskKindSelectView", m_KindSelectViewModel);
                // A closed dialog returns null, which GetValueOrDefault turns into false, so
                // cancel and close both release the device without querying.
                bool showTask = r.GetValueOrDefault();
                if (showTask)
                {
                    //保存DUT
                    this.SaveDUTWhileSaveRecord = m_KindSelectViewModel.SaveDUTWhileSaveRecord;
                    if (this.QueryTask)
                    {
                        // The query thread started here closes the device itself when it finishes,
                        // so there is no Close on this path.
                        GetCalibratorTaskData(m_KindSelectViewModel);
                    }
                    else if (this.QueryDUT)
                    {
                        GetDUTInfo(m_KindSelectViewModel);
                    }
                }
                else
                {
                    DeviceInstance.Close();
                }
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
            }
        }
        /// <summary>
        /// 刷新设备
        /// </summary>
        private void RefreshScan()
        {
            // Reruns the last kind of query without the dialog, using a new
            // TaskKindSelectViewModel with its default criteria; the delete workers call this
            // through the dispatcher after every successful delete.
            bool isExist = DeviceInstance.IsExist();
            //如果连接成功则显示提示从设备获取任务数据的View
            if (isExist)
            {
                SN = DeviceInstance.GetSerialNumber().Result;
                Name = DeviceInstance.GetName();
                Version = DeviceInstance.GetVersion().Result;
                // A new criteria object is used rather than the one from the last dialog, so
                // anything the user changed in the dialog is not carried over.
                TaskKindSelectViewModel searchVM = new TaskKindSelectViewModel(this.QueryDUT);

                if (this.QueryTask)
                {
                    GetCalibratorTaskData(searchVM);
                }
                else if (this.QueryDUT)
                {
                    GetDUTInfo(searchVM);
                }
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
            }
        }
                
        /// <summary>
        /// 导入任务至本地数据库时读取Task和ResultDatas
        /// </summary>
        private void ImportTask()
        {
            try
            {
                if (DeviceInstance != null)
                {
                    // Cast is lazy, so the worker reads ScanedTasks and each IsSelected flag when
                    // it runs, not when the import is started.
                    IEnumerable<ScanedTask> dataList = ScanedTasks.Cast<ScanedTask>();
                    IsEnableOperate = false;
                    StatusFlag = 2;
                    IsBarVisibleFlag = true;
                    BarCurrentValue = 0;
                    // The bar maximum is the number of selected tasks at start; for example 5
                    // selected of 12 shows 0/5 at first and 5/5 when done.
                    BarMaxValue = dataList.Where(t => t.IsSelected).Count();
                    ImportShowInfo = string.Format("{0}({1}/{2})\r\n", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"),
                                                                       BarCurrentValue.ToString(), BarMaxValue.ToString());
                    importFailInfos = new List<string>();
                    importSuccessedCount = 0;
                    // The import runs on a background thread so the window stays responsive;
                    // UI-bound updates inside it go through DispatcherInvoke, and IsEnableOperate
                    // stays false until the worker finishes.
                    Thread iWork = new Thread(() =>
                        {
                            // Tracks whether the calibrator still answers. ImportDUT clears it
                            // through its out parameter, and once it is false no later task is
                            // attempted, so each of them counts as a failure.
                            bool isExist = true;
                            foreach (ScanedTask data in dataList)
                            {
                                if (!data.IsSelected)
                                {
                                    continue;
                                }
                                // Progress is advanced before the import call, so the counter
                                // shows the item being worked on rather than the number already
                                // done.
                                DispatcherInvoke(() =>
                                {
                                    BarCurrentValue++;
                                    ImportShowInfo = string.Format("{0}({1}/{2})",
                                        LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"),
                                        BarCurrentValue.ToString(), BarMaxValue.ToString());
                                    ImportShowDetail = string.Format("{0} {1} {2}", data.ScanedUUTType, data.DeviceName, data.DeviceNo);
                                });
                                bool success = false;
                                // When the device stopped answering on an earlier item, success
                                // stays false. For example, with 5 selected and the device lost on
                                // the third, the result is 2 imported and 3 listed as failed.
                                if(isExist)
                                 success = TaskImportHelpers.Instance.ImportDUT(data, this.DeviceInstance, out isExist);
                                if (success)
                                {
                                    importSuccessedCount++;
                                }
                                else
                                {
                                    // Records the detail text of the current item; the text was
                                    // set through DispatcherInvoke just before the import call.
                                    importFailInfos.Add(ImportShowDetail);
                                }
                            }

                            DispatcherInvoke(() =>
                            {
                                IsBarVisibleFlag = false;
                            });
                            // At least one success gives status 3 and a summary of the count, then
                            // the failed items one per line, then a device-status hint if the
                            // connection was lost. Zero successes gives status 4 with only the
                            // generic failure text and the same optional hint.
                            if (importSuccessedCount > 0)
                            {
                                StatusFlag = 3;
                                string msg = string.Format("{0} {1} {2}\r\n", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFINISH"),
                                    importSuccessedCount, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UUTCOUNTS"));
                                if (importFailInfos.Count > 0)
                                {
                                    msg += Environment.NewLine + string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_IMPORT_FAIL_DUT"), importFailInfos.Count);
                                    foreach (string info in importFailInfos)
                                    {
                                        msg += Environment.NewLine + info;
                                    }
                                }
                                if (!isExist)
                                {
                                    msg += Environment.NewLine + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CALIBRATORSTATUSCHECK");
                                }
                                DispatcherInvoke(() =>
                                {
                                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                                });
                            }
                            else
                            {
                                StatusFlag = 4;
                                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                                string msg = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILED");
                                if (!isExist)
                                {
                                    msg += Environment.NewLine + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CALIBRATORSTATUSCHECK");
                                }
                                DispatcherInvoke(() =>
                                {
                                    ACalMessageBox.ShowInfo(info, msg);
                                });
                            }
                            // The command state is restored and the bars are reset whatever the
                            // outcome, and the device connection is closed at the end of every
                            // import run.
                            this.IsEnableOperate = true;
                            BarMaxValue = 0;
                            BarCurrentValue = 0;
                            this.DeviceInstance.Close();
                        });
                    // Gives the worker thread the current UI culture so the localized strings it
                    // builds match the window's language.
                    LanguageHelper.Instance.SetNonUIThreadCulture(iWork);
                    iWork.IsBackground = true;
                    iWork.Start();
                }
            }
            catch (Exception ex)
            {
                // Handles failures that occur while the worker is being set up; exceptions thrown
                // inside the worker itself do not reach this catch.
                ExceptionHelper.HandleException(ex);
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string msg = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTUUT") + LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILD");
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(info, msg);
                });
                StatusFlag = 4;
                this.IsBarVisibleFlag = false;
                BarMaxValue = 0;
                BarCurrentValue = 0;
                IsEnableOperate = true;
            }
        }

        private void ImportTaskResult()
        {
            try
            {
                if (DeviceInstance != null)
                {
                    StatusFlag = 2;
                    IsEnableOperate = false;

                    //是否强制生成任务数据
                    this.IsNotSearchUUT = GlobalParam.Instance.IsUpdateTaskNotMap;
                    // Selected tasks for which at least one of the chosen record ids already
                    // exists in the local database and is not marked deleted.
                    List<ScanedTask> modified = new List<ScanedTask>();
                    string content =
                        string.Format("{0}\r\n\r\n{1}", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_COVERRECORING"),
                                                        LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME"));
                    //检查当前记录是否已经导入
                    using (Cal2Context dbContext = Cal2Context.CreateInstance(false))
                    {
                        foreach (ScanedTask task in ScanedTasks)
                        {
                            if (!task.IsSelected)
                                continue;

                            // The ids depend on SettingMode, so the duplicate check looks at the
                            // same records that the import will write.
                            IList<string> testIds = task.GetSelectDataIds(SettingMode);
                            foreach (string recordId in testIds)
                            {
                                CalibrationData condition = dbContext.CalibrationDatas.Where(t => t.IsDelete != true && t.DataID == recordId).FirstOrDefault();
                                if (condition != null)
                                {
                                    //显示提示信息 是否覆盖
                                    content += string.Format("\r\n{0}", task.DeviceName);
                                    modified.Add(task);
                                    // One match is enough to flag the task, so each task name
                                    // appears at most once in the overwrite prompt.
                                    break;
                                }
                            }
                        }
                    }
                    //显示提示信息 是否覆盖
                    if (modified.Count != 0)
                    {
                        MessageBoxResult r = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                            content, MessageBoxResult.Yes);
                        // Yes keeps every flagged task selected so its records are overwritten.
                        // No, or closing the dialog, deselects only the flagged tasks, and the
                        // others are still imported.
                        if (r == MessageBoxResult.No || r == MessageBoxResult.None)
                        {
                            foreach (ScanedTask task in modified)
                            {
                                task.IsSelected = false;
                            }
                        }
                    }
                    // BarMaxValue is built up by adding one per task still selected after the
                    // prompt, starting from the value the previous operation left behind.
                    foreach (ScanedTask task in ScanedTasks)
                    {
                        if (task.IsSelected)
                            BarMaxValue++;
                    }

                    // If every task was deselected, for example all were flagged and the user
                    // answered No, the method restores the UI and reports status 1 without
                    // starting a worker.
                    if (BarMaxValue == 0)
                    {
                        IsEnableOperate = true;
                        StatusFlag = 1;
                        return;
                    }
                    else
                    {
                        this.IsBarVisibleFlag = true;
                        importFailInfos = new List<string>();
                        importSuccessedCount = 0;
                        Thread iWork = new Thread(() =>
                            {
                                bool isExist = true;
                                foreach (ScanedTask task in ScanedTasks)
                                {
                                    if (!task.IsSelected)
                                        continue;
                                    SetTaskResultImportProgress(task);
                                    int uutID = 0;

                                    //判断勾选的明细数
                                    if (task.DefaultTaskResultInfo.Count(p => p.IsSelected == true) == 0)
                                    {
                                        continue;
                                    }

                                    if (isExist)
                                    {
                                        //导入ResultInfo时设置是否有生成的任务信息
                                        task.IsNotSearchUUT = this.IsNotSearchUUT;
                                        //Instrument是与Test对应，此条记录包含设定值
                                        task.Instrument = DeviceInstance.GetTaskInstrument(task.TaskHeader.ID.ToString()).Result;
                                        if (task.Instrument == null)
                                            isExist = false;
                                        if (isExist)
                                        {
                                            foreach (TaskResultInfo result in task.DefaultTaskResultInfo)
                                            {
                                                if (result.IsSelected)
                                                {
                                                    //ResultInfo包含Results，是实际记录的读数
                                                    result.ResultInfo = DeviceInstance.GetTaskResult(result.ResultInfoHeader.ID.ToString()).Result;
                                                    if (result.ResultInfo == null)
                                                    {
                                                        isExist = false;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        // The helper is called for this task even if a fetch above
                                        // just failed; isExist only stops the device fetches for
                                        // the tasks that follow. A return of 0 means the import
                                        // failed.
                                        uutID = TaskImportHelpers.Instance.ImportTaskResult(task, this.SettingMode);
                                        if (this.SaveDUTWhileSaveRecord && uutID > 0)
                                        {
                                            try
                                            {
                                                bool isNew = false;
                                                // isNew is passed by reference so the conversion can
                                                // report whether the UUT already exists locally, and
                                                // Save then inserts or updates accordingly.
                                                UUT readingUUT = TaskImportHelpers.Instance.DIInstrumentToUUT(task.Instrument, ref isNew);
                                                if (readingUUT != null)
                                                {
                                                    UUTDAO.Save(readingUUT, isNew);
                                                }
                                            }
                                            catch
                                            {

                                            }
                                        }
                                    }
                                    if (uutID == 0)
                                    {
                                        importFailInfos.Add(ImportShowDetail);
                                    }
                                    else
                                    {
                                        // The helper's return value is added, so
                                        // importSuccessedCount is a sum of the returned values
                                        // rather than a count of tasks.
                                        importSuccessedCount += uutID;
                                    }
                                }

                                DispatcherInvoke(() =>
                                {
                                    IsBarVisibleFlag = false;
                                });

                                if (importSuccessedCount > 0)
                                {
                                    StatusFlag = 3;
                                    string msg = string.Format("{0} {1} {2}\r\n", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFINISH"),
                                        importSuccessedCount, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKCOUNTS"));
                                    if (importFailInfos.Count > 0)
                                    {
                                        msg += Environment.NewLine + string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_IMPORT_FAIL_INFO"), importFailInfos.Count);
                                        foreach (string info in importFailInfos)
                                        {
                                            msg += Environment.NewLine + info;
                                        }
                                    }
                                    if (!isExist)
                                    {
                                        msg += Environment.NewLine + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CALIBRATORSTATUSCHECK");
                                    }
                                    DispatcherInvoke(() =>
                                    {
                                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                                    });
                                }
                                else
                                {
                                    StatusFlag = 4;
                                    string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                                    string msg = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILED");
                                    if (!isExist)
                                    {
                                        msg += Environment.NewLine + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CALIBRATORSTATUSCHECK");
                                    }
                                    DispatcherInvoke(() =>
                                    {
                                        ACalMessageBox.ShowInfo(info, msg);
                                    });
                                }
                                // The bars, command state and device connection are reset once the
                                // loop ends, whether any result was imported or not.
                                BarMaxValue = 0;
                                BarCurrentValue = 0;
                                this.IsEnableOperate = true;
                                this.DeviceInstance.Close();
                            })
                        { IsBackground = true };
                        iWork.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures while checking the database or before the worker starts land here. The
                // bar is hidden and the failure shown, but the device connection is left as it is.
                this.IsBarVisibleFlag = false;
                StatusFlag = 4;
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string msg = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(info, msg);
                    BarMaxValue = 0;
                    BarCurrentValue = 0;
                });
                this.IsEnableOperate = true;
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Marshals one progress step to the UI thread and shows the task's type, name and number
        /// as the current detail; ImportTaskResult's failure list later reads that detail back.
        /// </summary>
        void SetTaskResultImportProgress(ScanedTask task)
        {
            DispatcherInvoke(() =>
            {
                BarCurrentValue++;
                ImportShowInfo = string.Format("{0}", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"));
                ImportShowDetail = string.Format("{0} {1} {2}", task.ScanedUUTType,
                                                                task.DeviceName, task.DeviceNo);
            });
        }

        /// <summary>
        /// 全选
        /// </summary>
        private void SelectAllTask()
        {
            // Only the task-level flag is set; the result-level flags are left unchanged, unlike
            // SelectAllTaskResult.
            foreach (ScanedTask task in ScanedTasks)
            {
                task.IsSelected = true;
            }
        }

        /// <summary>
        /// 全不选
        /// </summary>
        private void UnselectAllTask()
        {
            foreach (ScanedTask task in ScanedTasks)
            {
                task.IsSelected = false;
            }
        }

        /// <summary>
        /// 删除设备中的记录
        /// </summary>
        void DeleteResult()
        {
            try
            {
                // The question defaults to No, so anything but an explicit Yes leaves the device
                // untouched.
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                                               LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETODELETERESULT"), MessageBoxResult.No) != MessageBoxResult.Yes)
                {
                    return;
                }
                // The total counts selected results inside selected tasks only; for example, a
                // selected task with 2 of 3 results ticked plus an unselected task with 4 ticked
                // gives 2.
                BarMaxValue = ScanedTasks.Where(p => p.IsSelected).Sum(t => t.DefaultTaskResultInfo.Count(o => o.IsSelected));
                //进度框
                this.IsBarVisibleFlag = true;
                Thread iWork = new Thread(() =>
                {
                    foreach (ScanedTask it in ScanedTasks)
                    {
                        if (!it.IsSelected)
                            continue;
                        foreach (var record in it.DefaultTaskResultInfo)
                        {
                            if (!record.IsSelected)
                                continue;
                            // The shown count is BarCurrentValue, which rises only on successful
                            // deletes, so it shows how many deletes succeeded so far rather than
                            // the position in the list.
                            ImportShowInfo = string.Format("{0}({1}/{2})", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DELETEDATA"), BarCurrentValue.ToString(), BarMaxValue.ToString());
                            ImportShowDetail = string.Format("{0}:{1}!{2}:{3}\r\n", LanguageHelper.Instance.GetString("LANG_UUT_UUTTYPE"),
                                    it.ScanedUUTType.Name, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME"), it.DeviceName);
                            // The device expects the result id in the 32-digit "N" form,
                            // upper-cased.
                            iResponse response = DeviceInstance.DeleteResult(record.ResultInfoHeader.ID.ToString("N").ToUpper());
                            if (response.IsCorrect)
                            {
                                //记录数结果加1
                                BarCurrentValue++;
                            }
                        }
                    }

                    // Counts as successful only if every targeted delete succeeded; even one
                    // failed reply shows the failure message and skips the refresh.
                    bool isSuccessful = BarCurrentValue == BarMaxValue;
                    if (isSuccessful)
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DELETESUCCESS"));
                    }
                    else
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DELETEFAILED"));
                    }
                    this.BarMaxValue = 0;
                    this.BarCurrentValue = 0;
                    this.IsBarVisibleFlag = false;
                    // After a full success the list is read again from the device on the UI
                    // thread, which drops the deleted records from the view.
                    if (isSuccessful)
                    {
                        DispatcherInvoke(() => {
                            this.RefreshScan();
                        });
                    }
                })
                { IsBackground = true };
                iWork.Start();
            }
            catch (Exception ex)
            {
                this.IsBarVisibleFlag = false;
                this.BarCurrentValue = 0;
                this.BarMaxValue = 0;
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 删除设备中的任务
        /// </summary>
        void DeleteTask()
        {
            try
            {
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                                               LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETODELETETASK"), MessageBoxResult.No) != MessageBoxResult.Yes)
                {
                    return;
                }
                // One step per selected task, since each task is deleted with a single device
                // call.
                this.BarMaxValue = ScanedTasks.Count(t => t.IsSelected);
                //进度框
                this.IsBarVisibleFlag = true;
                Thread iWork = new Thread(() =>
                {
                    foreach (ScanedTask it in ScanedTasks)
                    {
                        if (!it.IsSelected ) 
                            continue;
                        ImportShowInfo = string.Format("{0}({1}/{2})", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DELETEDATA"), BarCurrentValue.ToString(), BarMaxValue.ToString());
                        ImportShowDetail = string.Format("{0}:{1}!{2}:{3}\r\n", LanguageHelper.Instance.GetString("LANG_UUT_UUTTYPE"),
                                it.UUTTypeName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME"), it.DeviceName);
                        // The task is identified by its Guid in upper-case "N" form, the same
                        // formatting the result delete uses.
                        iResponse response = DeviceInstance.DeleteTask(it.Guid.ToString("N").ToUpper());
                        if (response.IsCorrect)
                        {
                            //记录数结果加1
                            BarCurrentValue++;
                        }
                    }

                    // As with result deletion, a single failed reply makes the run unsuccessful,
                    // and the list is then not refreshed.
                    bool isSuccessful = BarCurrentValue == BarMaxValue;
                    if (isSuccessful)
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DELETESUCCESS"));
                    }
                    else
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DELETEFAILED"));
                    }
                    this.BarMaxValue = 0;
                    this.BarCurrentValue = 0;
                    this.IsBarVisibleFlag = false;
                    if (isSuccessful)
                    {
                        DispatcherInvoke(() => {
                            this.RefreshScan();
                        });
                    }
                })
                { IsBackground = true };
                iWork.Start();
            }
            catch (Exception ex)
            {
                this.IsBarVisibleFlag = false;
                this.BarCurrentValue = 0;
                this.BarMaxValue = 0;
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 全选
        /// </summary>
        private void SelectAllTaskResult()
        {
            // Unlike SelectAllTask, this also works when no query has run yet, and null entries
            // are skipped.
            if (ScanedTasks == null)
                return;

            foreach (ScanedTask task in ScanedTasks)
            {
                if (task == null)
                    continue;
                // Ticks the task and every result in all three lists, so both the default and the
                // setting-mode views end up fully selected.
                task.IsSelected = true;
                SetTaskResultsSelected(task.DefaultTaskResultInfo, true);
                SetTaskResultsSelected(task.AsLeftTaskResultInfo, true);
                SetTaskResultsSelected(task.AsFoundTaskResultInfo, true);
            }
        }

        /// <summary>
        /// 全不选
        /// </summary>
        private void UnselectAllTaskResult()
        {
            if (ScanedTasks == null)
                return;
            foreach (ScanedTask task in ScanedTasks)
            {
                if (task == null)
                    continue;
                task.IsSelected = false;
                SetTaskResultsSelected(task.DefaultTaskResultInfo, false);
                SetTaskResultsSelected(task.AsLeftTaskResultInfo, false);
                SetTaskResultsSelected(task.AsFoundTaskResultInfo, false);
            }
        }

        /// <summary>
        /// Sets or clears the selection flag on every result in the list; a null list or null items
        /// are ignored.
        /// </summary>
        private static void SetTaskResultsSelected(IEnumerable<TaskResultInfo> results, bool isSelected)
        {
            if (results == null)
                return;
            foreach (TaskResultInfo result in results)
            {
                if (result != null)
                    result.IsSelected = isSelected;
            }
        }
        #endregion
        /// <summary>
        /// 切换DUTType搜索Task信息 是树形结构展现方式的切换函数
        /// </summary>
        private void SwitchStyle()
        {
            // Toggles between the folder tree view and the flat view, then rebuilds what the list
            // shows for the new style.
            this.IsFolderStyle = !this.IsFolderStyle;

            #region 根据文件夹切换查看方式
            if (this.QueryDUT)
            {
                #region QueryDUT搜索DUT信息
                if (IsFolderStyle)
                {
                    // In folder style the DUT list shows only the selected folder's tasks, ordered
                    // by UUTTypeID, and is left unchanged if no folder or no data is selected.
                    if (SeletedFolderNode != null && SeletedFolderNode.DataContext != null)
                    {
                        var datacontext = SeletedFolderNode.DataContext as ObservableCollection<ScanedTask>;
                        GroupedDeviceTasks = new ListCollectionView(datacontext == null ? null : datacontext.OrderBy(p => p.UUTTypeID).ToList());
                        TaskQueryHelpers.Instance.RefreshData(GroupedDeviceTasks, "UUTTypeName");
                    }
                }
                else
                {
                    // In flat style the DUT list shows every scanned task in the same type order
                    // used elsewhere, grouped by type name.
                    GroupedDeviceTasks = new ListCollectionView(ScanedTasks == null ? null : ScanedTasks.OrderBy(p => p.UUTTypeFirstBy).ThenBy(p => p.UUTTypeSecondBy).ToList());
                    TaskQueryHelpers.Instance.RefreshData(GroupedDeviceTasks, "UUTTypeName");
                }
                #endregion
            }
            else
            {
                #region QueryTask搜索Task信息
                if (this.IsFolderStyle)
                {

                    if (SeletedFolderNode != null && SeletedFolderNode.DataContext != null)
                    {
                        // In folder style the detail pane shows the first task of the selected
                        // folder, or nothing when the folder holds no tasks.
                        SelectedTask = (SeletedFolderNode.DataContext as ObservableCollection<ScanedTask>)?.FirstOrDefault();
                    }
                    else
                    {
                        SelectedTask = null;
                    }
                }
                else
                {
                    // In flat style a type is needed to pick a task; when none is chosen yet the
                    // first scanned type is used, and SelectTypeChanged then selects its first
                    // task.
                    SelectedTaskType = SelectedTaskType ?? ScanedTaskTypes.FirstOrDefault();
                    SelectTypeChanged();
                }
                #endregion
            }
            #endregion
        }
        #region Treeview
        /// <summary>
        /// 双击文件夹改名
        /// </summary>
        private void ReName()
        {
            // An empty name ends the rename without closing the popup, so the user can still type
            // one.
            if (string.IsNullOrEmpty(FolderName))
                return;

            if (QueryTask) ShowReNamePopupTask = false;
            if (QueryDUT) ShowReNamePopupDut = false;

            string id = SeletedFolderNode.ID;
            // The folder must still exist on the device; if it does not, or the device refuses the
            // update, the node keeps its old name.
            if (IsExistFolder(id))
            {
                iResponse response = DeviceInstance.UpDateFolder(id, FolderName);
                if (response.IsCorrect)
                {
                    // The tree node is renamed only after the device confirms, which keeps the
                    // tree and the device in step.
                    SeletedFolderNode.Name = FolderName;
                }
            }
        }

        private void ReNamePopup()
        {
            if (QueryTask) ShowReNamePopupTask = true;
            if (QueryDUT) ShowReNamePopupDut = true;
        }

        /// <summary>
        /// 文件夹右键添加子文件夹
        /// </summary>
        void AddChildFolder()
        {
            // As in ReName, an empty name leaves the popup open and sends nothing to the device.
            if (string.IsNullOrEmpty(FolderName))
                return;

            if (QueryTask) ShowAddPopupTask = false;
            if (QueryDUT) ShowAddPopupDut = false;

            string id = SeletedFolderNode.ID;
            if (IsExistFolder(id))
            {
                iResponse response = DeviceInstance.AddFolder(FolderName, id);
                if (response.IsCorrect)
                {
                    // For a folder other than the root, the new folder is found by reading the
                    // parent's children (ChildGroupCount + 1 entries from offset 0) and taking the
                    // most recently updated one, which is taken to be the folder just created.
                    if (id != Guid.Empty.ToString("N").ToUpper())
                    {
                        DITGroup folderOne = downloadTaskViewModel.FolderOfRoot.
                             Where(t => t.ID.ToString("N").ToUpper() == id).FirstOrDefault();
                        if (folderOne != null)
                        {
                            iResponse<List<DITGroup>> responseList = DeviceInstance.GetFolderList(0, folderOne.ChildGroupCount + 1, id);
                            if (responseList.IsCorrect)
                            {
                                DITGroup group = responseList.Result.OrderByDescending(t => t.UpdateTime).FirstOrDefault();
                                foreach (TreeViewNode parent in AllFolderNodes)
                                {
                                    // AddNode is called for each top-level node so the new child
                                    // is placed under the matching parent wherever it sits in the
                                    // tree.
                                    downloadTaskViewModel.AddNode(parent, id, group, FolderName);
                                }
                            }
                        }
                    }
                    else//追加至根目录末尾
                    {
                        // The root branch reads the full folder list, using GetFoldersCount for
                        // the size, takes the newest entry by UpdateTime and adds it as a
                        // collapsed level-1 node under the first top node.
                        iResponse<List<DITGroup>> responseList = DeviceInstance.GetFolderList(0, DeviceInstance.GetFoldersCount().Result, id);
                        if (responseList.IsCorrect)
                        {
                            DITGroup group = responseList.Result.OrderByDescending(t => t.UpdateTime).FirstOrDefault();
                            if (group != null)
                            {
                                TreeViewNode child = new TreeViewNode(FolderName, null, AllFolderNodes.FirstOrDefault());
                                child.ID = group.ID.ToString("N");
                                child.ExpandedIcon = DownloadTaskViewModel.iconOpenUrl;
                                child.NotExpandedIcon = DownloadTaskViewModel.iconClosedUrl;
                                child.IsExpanded = false;
                                child.Level = 1;
                                AllFolderNodes.FirstOrDefault().Nodes.Add(child);
                            }
                        }
                    }

                    //刷新任务文件夹结构
                    downloadTaskViewModel.InitFields();
                    AllFolderNodes = downloadTaskViewModel.AllFolderNodeList;
                    RaisePropertyChanged(() => AllFolderNodes);
                }
            }
        }

        bool IsExistFolder(string id)
        {
            // A null or empty id returns false without a device call; otherwise the device's reply
            // decides.
            if (!string.IsNullOrEmpty(id))
            {
                iResponse rp = DeviceInstance.ExistFolder(id);
                if (rp.IsCorrect)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 双击文件夹添加子文件夹
        /// </summary>
        void AddChildFolderPopup()
        {
            // New folders may only go under nodes at level 0 or 1, so the deepest folder is level
            // 2; selecting a level-2 node shows a notice instead of the popup.
            if (SeletedFolderNode.Level >= 2)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                    LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DEVICECANNOTCREATEFOLDERONCURRENTLEVEL"));
                return;
            }
            if (QueryTask) ShowAddPopupTask = true;
            if (QueryDUT) ShowAddPopupDut = true;
        }

        /// <summary>
        /// 文件夹右键删除文件夹
        /// </summary>
        void DeleteFolder()
        {
            string id = SeletedFolderNode.ID;
            if (IsExistFolder(id))
            {
                // Deletion needs an explicit Yes, since the question defaults to No.
                MessageBoxResult r = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                                                                  LanguageHelper.Instance.GetString("LANG_MOUDLE_UUT_DELETEMESSAGE"), MessageBoxResult.No);
                if (r == MessageBoxResult.Yes)
                {
                    iResponse rp = DeviceInstance.DeleteFolder(id);
                    if (rp.IsCorrect)
                    {
                        //递归删除并刷新treeview
                        foreach (TreeViewNode parent in AllFolderNodes)
                        {
                            // DeleteNode is applied from each top node and removes the node with
                            // this id wherever it is nested; the tree is changed only after the
                            // device confirms the delete.
                            DownloadTaskViewModel.DeleteNode(parent, id);
                        }
                        RaisePropertyChanged(() => AllFolderNodes);
                    }
                }
            }
        }

        /// <summary>
        /// TreeView右键选中某个文件夹
        /// </summary>
        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<Object> e)
        {
            // A selection that is not a TreeViewNode clears SeletedFolderNode, which disables the
            // folder commands, and returns without changing the list.
            SeletedFolderNode = e.NewValue as TreeViewNode;
            if (SeletedFolderNode == null) return;
            if (QueryTask)
            {
                if (SeletedFolderNode.DataContext != null)
                {
                    var datacontext = SeletedFolderNode.DataContext as ObservableCollection<ScanedTask>;
                    // The task view lists the folder's tasks sorted by the type sort keys; a
                    // folder without data gets an empty view rather than keeping the previous
                    // folder's tasks.
                    GroupedDeviceTasks = new ListCollectionView(datacontext == null ? null : datacontext.OrderBy(p => p.UUTTypeFirstBy).ThenBy(p => p.UUTTypeSecondBy).ToList());
                }
                else
                {
                    GroupedDeviceTasks = new ListCollectionView(new ObservableCollection<ScanedTask>());
                }
                TaskQueryHelpers.Instance.RefreshData(GroupedDeviceTasks, "UUTTypeName");
                // SelectedTask changes only when the folder has at least one task, so an empty
                // folder leaves the previous task shown in the detail pane.
                if (((SeletedFolderNode.DataContext as ObservableCollection<ScanedTask>)?.FirstOrDefault()) != null)
                {
                    SelectedTask = (SeletedFolderNode.DataContext as ObservableCollection<ScanedTask>)?.FirstOrDefault();
                }
            }
            else if (QueryDUT)
            {
                ObservableCollection<ScanedTask> datacontext = new ObservableCollection<ScanedTask>();
                if (SeletedFolderNode.DataContext != null)
                {
                    datacontext = SeletedFolderNode.DataContext as ObservableCollection<ScanedTask>;
                }
                GroupedDeviceTasks = new ListCollectionView(datacontext == null ? null : datacontext.OrderBy(p => p.UUTTypeFirstBy).ThenBy(p => p.UUTTypeSecondBy).ToList());
                TaskQueryHelpers.Instance.RefreshData(GroupedDeviceTasks, "UUTTypeName");
            }
        }

        private void SelectedModeChanged()
        {
            // Applies the default selection for the current mode: every result is cleared, then
            // only the first entry of each list is ticked if it is not yet imported. The lists are
            // sorted newest first when loaded, so that entry is the latest result.
            if (SettingMode)
            {
                foreach (ScanedTask data in ScanedTasks)
                {
                    foreach (TaskResultInfo result in data.AsLeftTaskResultInfo)
                        result.IsSelected = false;
                    if (data.AsLeftTaskResultInfo.FirstOrDefault() != null)
                    {
                        // An already imported newest result leaves the list with nothing ticked
                        // rather than moving on to an older one.
                        if (!data.AsLeftTaskResultInfo.FirstOrDefault().Imported)
                            data.AsLeftTaskResultInfo.FirstOrDefault().IsSelected = true;
                    }
                    foreach (TaskResultInfo result in data.AsFoundTaskResultInfo)
                        result.IsSelected = false;

                    if (data.AsFoundTaskResultInfo.FirstOrDefault() != null)
                    {
                        if (!data.AsFoundTaskResultInfo.FirstOrDefault().Imported)
                            data.AsFoundTaskResultInfo.FirstOrDefault().IsSelected = true;
                    }
                }
            }
            else
            {
                foreach (ScanedTask data in ScanedTasks)
                {
                    foreach (TaskResultInfo result in data.DefaultTaskResultInfo)
                        result.IsSelected = false;

                    if (data.DefaultTaskResultInfo.FirstOrDefault() != null)
                    {
                        if (!data.DefaultTaskResultInfo.FirstOrDefault().Imported)
                            data.DefaultTaskResultInfo.FirstOrDefault().IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps exactly one As Left result ticked, the one now selected in the detail pane, which
        /// makes the list behave like radio buttons.
        /// </summary>
        private void AsLeftTaskResultSelected()
        {
            if (SelectedTask != null)
            {
                foreach (TaskResultInfo result in SelectedTask.AsLeftTaskResultInfo)
                {
                    if (result != SelectedTask.SelectedAsLeftTaskResultInfo)
                        result.IsSelected = false;
                    else
                        result.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Same single-choice rule for the As Found list, driven by SelectedAsFoundTaskResultInfo.
        /// </summary>
        private void AsFoundTaskResultSelected()
        {
            if (SelectedTask != null)
            {
                foreach (TaskResultInfo result in SelectedTask.AsFoundTaskResultInfo)
                {
                    if (result != SelectedTask.SelectedAsFoundTaskResultInfo)
                        result.IsSelected = false;
                    else
                        result.IsSelected = true;
                }
            }
        }

        void SelectTypeChanged()
        {
            if (SelectedTaskType != null)
            {
                // Shows the first task of the chosen type, or nothing when its list is null or
                // empty.
                SelectedTask = SelectedTaskType.ScanedTaskList ?. FirstOrDefault();
            }
        }

        /// <summary>
        /// 查询符合条件的设备DUT信息
        /// </summary>
        /// <param name="searchVM"></param>
        private void GetDUTInfo(TaskKindSelectViewModel searchVM)
        {
            try
            {
                if (searchVM != null)
                {
                    // The UI is switched to folder style and locked, and the task list is emptied
                    // before the worker starts, so the window never shows a mix of old and new
                    // DUTs.
                    this.IsFolderStyle = true;
                    this.IsEnableOperate = false;
                    this.StatusFlag = 0;
                    this.IsNotSelectedDevice = false;
                    this.ScanedTasks = new ObservableCollection<ScanedTask>();
                    GroupedDeviceTasks = new ListCollectionView(ScanedTasks == null ? null : ScanedTasks.OrderBy(p => p.UUTTypeFirstBy).ThenBy(p => p.UUTTypeSecondBy).ToList());

                    //Task线程查询Task和Result
                    ReadDataThr = new Thread(() =>
                    {
                        #region ExternalProtocol提供的方式指定条件查找
                        // The folder tree is rebuilt from the device on the worker thread before
                        // GetConditionInstruments runs, because that method places each DUT into
                        // this tree by its group id.
                        downloadTaskViewModel = new DownloadTaskViewModel(this.DeviceInstance, this.DeviceFolderName);
                        AllFolderNodes = downloadTaskViewModel.AllFolderNodeList;
                        this.GetConditionInstruments(searchVM);
                        #endregion
                        //任务断开
                        this.DeviceInstance.Close();
                        // Status 1 is set once the reads end; exceptions inside
                        // GetConditionInstruments are logged there, so this line is reached even
                        // after a failed read.
                        this.StatusFlag = 1;
                        DispatcherInvoke(() =>
                        {
                            this.IsEnableOperate = true;
                        });
                    });
                    ReadDataThr.IsBackground = true;
                    ReadDataThr.Start();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void GetCalibratorTaskData(TaskKindSelectViewModel searchVM)
        {
            //更改设置模式
            IsSettingVisible = (GlobalParam.Instance.IsCalibrationMode || ACalProductInfo.Company == CompanyName.APPLIED)
                ? true : false;
            if (!IsSettingVisible && SettingMode)
            {
                SettingMode = false;
            }

            if (searchVM != null)
            {
                this.IsFolderStyle = true;
                this.GroupedDeviceTasks = null;
                this.StatusFlag = 0;
                this.IsNotSelectedDevice = false;
                IsEnableOperate = false;
                this.ScanedTasks = new ObservableCollection<ScanedTask>();
                this.ScanedTaskTypes = new ObservableCollection<ScanedTaskType>();
                // The result header buffer is emptied here, since GetConditionResultInfoList only
                // appends to it.
                ResultInfoHeaders = new List<DITRsultInfoHeader>();
                //Task线程查询Task和Result
                ReadDataThr = new Thread(() =>
                {
                    try
                    {
                        #region ExternalProtocol提供的方式指定条件查找
                        downloadTaskViewModel = new DownloadTaskViewModel(this.DeviceInstance, this.DeviceFolderName);
                        AllFolderNodes = downloadTaskViewModel.AllFolderNodeList;
                        //任务头数量
                        this.GetTaskResultHeader(searchVM);

                        //设定值和读数
                        this.GetConditionResultDatas(searchVM);

                        //赋子集的值
                        using (Cal2Context dbContext = Cal2Context.CreateInstance(false))
                        {
                            foreach (ScanedTask it in ScanedTasks)
                            {
                                //表结构变更后赋予子集属性与Datacontext关联
                                it.DefaultTaskResultInfo = (new ObservableCollection<TaskResultInfo>(
                                                   it.DefaultTaskResultInfo.OrderByDescending(p => p.ExecuteDateTime).ToList()));
                                it.AsLeftTaskResultInfo = (new ObservableCollection<TaskResultInfo>(
                                                          it.AsLeftTaskResultInfo.OrderByDescending(p => p.ExecuteDateTime).ToList()));
                                it.AsFoundTaskResultInfo = (new ObservableCollection<TaskResultInfo>(
                                                          it.AsFoundTaskResultInfo.OrderByDescending(p => p.ExecuteDateTime).ToList()));

                                //判断读数是否导入
                                foreach (TaskResultInfo result in it.DefaultTaskResultInfo)
                                {
                                    // A plain result counts as imported when a non-deleted local
                                    // record has its full id in upper-case "N" form as DataID; the
                                    // result and its task are then marked imported and deselected.
                                    string recordId = result.ResultInfoHeader.ID.ToString("N").ToUpper();
                                    CalibrationData condition = dbContext.CalibrationDatas.Where(t => t.IsDelete != true && t.DataID == recordId).FirstOrDefault();
                                    if (condition != null)
                                    {
                                        result.IsSelected = false;
                                        result.Imported = true;
                                        it.Imported = true;
                                        it.IsSelected = false;
                                    }
                                }
                                foreach (TaskResultInfo asLeft in it.AsLeftTaskResultInfo)
                                {
                                    foreach (TaskResultInfo asFound in it.AsFoundTaskResultInfo)
                                    {
                                        // A setting-mode record id joins the last 16 hex digits of
                                        // the As Left id with the last 16 of the As Found id into
                                        // 32 characters. Every pair is checked, so 2 As Left and 3
                                        // As Found results cost 6 lookups.
                                        string recordId = asLeft.ResultInfoHeader.ID.ToString("N").ToUpper().Substring(16) + asFound.ResultInfoHeader.ID.ToString("N").ToUpper().Substring(16);
                                        CalibrationData condition = dbContext.CalibrationDatas.Where(t => t.IsDelete != true && t.DataID == recordId).FirstOrDefault();
                                        if (condition != null)
                                        {
                                            asLeft.IsSelected = false;
                                            asLeft.Imported = true;
                                            asFound.IsSelected = false;
                                            asFound.Imported = true;
                                            it.Imported = true;
                                            it.IsSelected = false;
                                        }
                                    }
                                }
                            }

                            //第一次加载默认选择
                            if ((SeletedFolderNode?.DataContext as ObservableCollection<ScanedTask>)?.FirstOrDefault() != null)
                            {
                                SelectedTask = (SeletedFolderNode.DataContext as ObservableCollection<ScanedTask>)?.FirstOrDefault();
                            }
                            SelectedModeChanged();
                        }
                        #endregion
                        //任务断开
                        this.DeviceInstance.Close();
                        this.StatusFlag = 1;
                        DispatcherInvoke(() =>
                        {
                            this.IsEnableOperate = true;
                            // When no task could be selected, InitialRootNodeNullData sets up the
                            // grouped view from the tree instead of leaving the earlier one.
                            if (SelectedTask == null)
                            {
                                InitialRootNodeNullData();
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        // On failure the device is still closed and the UI unlocked, and the
                        // status reads as finished, so the window never stays locked.
                        ExceptionHelper.HandleException(ex);
                        this.DeviceInstance.Close();
                        this.StatusFlag = 1;
                        DispatcherInvoke(() =>
                        {
                            this.IsEnableOperate = true;
                        });
                    }
                });
                ReadDataThr.IsBackground = true;
                ReadDataThr.Start();
            }
        }

        /// <summary>
        /// 获取任务头数据
        /// 条件键 0：UUTType 1：createtime 2：updatetime 3：latestcount
        /// </summary>
        private void GetConditionInstruments(TaskKindSelectViewModel searchVM)
        {
            try
            {
                Dictionary<int, string> conditionList = new Dictionary<int, string>();
                // The type filter comes back as a comma-separated list; a leading comma is
                // removed, so ",a,b" becomes "a,b" before it is sent as condition 0.
                string uuttypes = TaskQueryHelpers.Instance.GetCategoryTypeValue(searchVM);
                if (uuttypes.IndexOf(",") == 0)
                {
                    uuttypes = uuttypes.Substring(1, uuttypes.Length - 1);
                }
                conditionList.Add(0, uuttypes);
                if (searchVM.IsEnableCreateTime)
                {
                    conditionList.Add(1, string.Format("{0} {1},{2} {3}", searchVM.CreateStartTimes,
                        StartTime, searchVM.CreateEndTimes, EndTime));
                }
                if (searchVM.IsEnableUpdateTime)
                {
                    conditionList.Add(2, string.Format("{0} {1},{2} {3}", searchVM.UpdateStartTimes,
                        StartTime, searchVM.UpdateEndTimes, EndTime));
                }
                if (searchVM.IsEnableLatestCount)
                {
                    conditionList.Add(3, searchVM.LatestCounts.ToString());
                }

                // The device first reports how many headers match, and the headers are then
                // fetched in pages of ten.
                iResponse<int> response = DeviceInstance.GetQueryTaskCount(conditionList);
                if (response.IsCorrect)
                {
                    int count = response.Result;
                    if (count > 0)
                    {
                        int yu = count % 10;
                        // With 25 matches, yu is 5 and the loop asks for 10 at offset 0, 10 at
                        // offset 10 and 5 at offset 20. With 20 matches the third pass would ask
                        // for 0, so the check below stops it.
                        for (int i = 0; i < count / 10 + 1; i++)
                        {
                            if (count / 10 == i && yu == 0)
                            {
                                break;
                            }
                            iResponse<List<DITTaskHeader>> headers = DeviceInstance.GetQueryTaskHeader(conditionList, 10 * i, i == count / 10 ? yu : 10);
                            if (headers.IsCorrect && headers.Result != null && headers.Result.Count > 0)
                            {
                                foreach (DITTaskHeader response1 in headers.Result)
                                {
                                    // Once ScanedTasks holds LatestCounts tasks, the rest of the
                                    // page is skipped; later pages are still requested, but each
                                    // of their headers hits the same check.
                                    if (searchVM.IsEnableLatestCount && ScanedTasks.Count >= searchVM.LatestCounts)
                                    {
                                        break;
                                    }
                                    // New DUT entries start ticked, and their type comes from the
                                    // header's category through TaskQueryHelpers.GetUUTType.
                                    ScanedTask task = new ScanedTask
                                    {
                                        Guid = response1.ID,
                                        IsSelected = true,
                                        Category = response1.Category,
                                        CreateDate = response1.CreateTime,
                                        UpdateDate = response1.UpdateTime,
                                        DeviceName = response1.Name,
                                        DeviceID = response1.ItemID.ToString(),
                                        DeviceNo = response1.SN,
                                        ScanedUUTType = TaskQueryHelpers.Instance.GetUUTType(response1.Category),
                                    };

                                    task.UUTTypeName = task.ScanedUUTType.Name;
                                    task.UUTTypeID = task.ScanedUUTType.UUTTypeID;
                                    DispatcherInvoke(() =>
                                    {
                                        ScanedTasks.Add(task);
                                        //处理树形结构
                                        TreeViewNode parentNode = null;
                                        // The parent folder is found by the header's group id in
                                        // upper-case "N" form. A header whose group is not in the
                                        // tree is still listed but belongs to no folder.
                                        TaskQueryHelpers.Instance.GetNodeWithID(AllFolderNodes.FirstOrDefault(),
                                            ref parentNode, response1.GroupID.ToString("N").ToUpper());
                                        if (parentNode != null)
                                        {
                                            if (parentNode.DataContext == null)
                                            {
                                                parentNode.DataContext = new ObservableCollection<ScanedTask>();
                                            }
                                            (parentNode.DataContext as ObservableCollection<ScanedTask>).Add(task);
                                            // After each add, the folder's list is replaced by a
                                            // new collection ordered by UpdateDate, newest first,
                                            // so the folder always lists its latest DUTs at the
                                            // top.
                                            parentNode.DataContext = new ObservableCollection<ScanedTask>
                                                 ((parentNode.DataContext as ObservableCollection<ScanedTask>).OrderByDescending(t => t.UpdateDate));
                                        }
                                        //第一次搜索到裂变项时
                                        if (parentNode != null && parentNode.IsRootNode)
                                        {
                                            SeletedFolderNode = parentNode;
                                        }
                                    });
                                }
                            }
                        }

                        DispatcherInvoke(() =>
                        {
                            // After all pages, the list shows the selected folder's DUTs; if no
                            // folder with data was chosen, InitialRootNodeNullData sets up the
                            // view instead.
                            if (SeletedFolderNode != null && SeletedFolderNode.DataContext != null)
                            {
                                ObservableCollection<ScanedTask> datacontext = new ObservableCollection<ScanedTask>();
                                datacontext = SeletedFolderNode.DataContext as ObservableCollection<ScanedTask>;
                                GroupedDeviceTasks = new ListCollectionView(datacontext == null ? null : datacontext.OrderBy(p => p.UUTTypeFirstBy).ThenBy(p => p.UUTTypeSecondBy).ToList());
                                TaskQueryHelpers.Instance.RefreshData(GroupedDeviceTasks, "UUTTypeName");
                            }
                            else
                            {
                                InitialRootNodeNullData();
                            }
                        });
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is only logged; the caller cannot tell an empty result from a failed
                // read.
                Cal2Logger.Instance.Exception(e);
            }
        }

        /// <summary>
        /// 查询Task的Header
        /// </summary>
        private void GetTaskResultHeader(TaskKindSelectViewModel searchVM)
        {
            try
            {
                // These condition keys differ from the task query: here 0 is As Found or As Left
                // ("0" or "1"), 1 is the pass state ("1" passed, "0" not) and 2 is the
                // creation-time range.
                Dictionary<int, string> conditionList = new Dictionary<int, string>();
                //默认状态为查询AsFound和AsLeft或者按创建时间查询
                if (searchVM.IsEnableCreateTime)
                {
                    conditionList.Add(2, string.Format("{0} {1},{2} {3}", searchVM.CreateStartTimes,
                            StartTime, searchVM.CreateEndTimes, EndTime));
                }

                //如果状态为AsFound和AsLeft或者按创建时间查询
                if (searchVM.IsCheckedAsFound && searchVM.IsCheckedAsLeft)
                {
                    //创建时间查询
                    if (conditionList.Count == 0)
                    {
                        //把通过状态设置为0还是1进行各查询一遍并添加进List 不加AsFound和AsLeft条件
                        if (searchVM.Pass && searchVM.UnPass)
                        {
                            // Passed and failed are fetched as two queries, key 1 "0" and then
                            // "1", and both results are appended to ResultInfoHeaders.
                            conditionList.Add(1, "0");
                            GetConditionResultInfoList(conditionList);
                            conditionList[1] = "1";
                            GetConditionResultInfoList(conditionList);
                        }
                        else
                        {
                            conditionList.Add(1, searchVM.Pass ? "1" : "0");
                            GetConditionResultInfoList(conditionList);
                        }
                    }
                    else
                    {
                        // When a creation-time range is set, only that range is sent, and the pass
                        // and fail choices are not applied.
                        GetConditionResultInfoList(conditionList);
                    }
                }//AsFound或者AsLeft
                else
                {
                    // Only one kind is wanted: "0" when As Found is ticked, otherwise "1"; this
                    // branch also runs, sending "1", when neither box is ticked.
                    conditionList.Add(0, searchVM.IsCheckedAsFound ? "0" : "1");
                    //加入通过和未通过
                    if (searchVM.Pass && searchVM.UnPass)
                    {
                        // With both pass states wanted, key 1 is left out so a single query
                        // returns both.
                        GetConditionResultInfoList(conditionList);
                    }
                    else//通过状态为0或1
                    {
                        conditionList.Add(1, searchVM.Pass ? "1" : "0");
                        GetConditionResultInfoList(conditionList);
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 查询ResultInfo的Header
        /// </summary>
        /// <param name="conditionList"></param>
        private void GetConditionResultInfoList(Dictionary<int, string> conditionList)
        {
            try
            {
                // Results are paged like task headers: the count comes first, then pages of at
                // most ten, all appended to ResultInfoHeaders.
                iResponse<int> rp = DeviceInstance.GetQueryResultCount(conditionList);
                if (rp.IsCorrect)
                {
                    int count = rp.Result;
                    if (count > 0)
                    {
                        for (int i = 0; i < count / 10 + 1; i++)
                        {
                            // currno is the size of the current page; with 25 results the pages
                            // are 10, 10 and 5. With 20 the third pass gets 0 and is skipped by
                            // the range check below.
                            int currno = (count - i * 10) / 10 > 0 ? 10 : (count - i * 10) % 10;
                            if (currno < 1 || currno > 10)
                                continue;
                            iResponse<List<DITRsultInfoHeader>> headers = DeviceInstance.GetQueryResultHeader(conditionList,
                                 i * 10, currno);
                            if (headers.IsCorrect && headers.Result != null && headers.Result.Count > 0)
                            {
                                foreach (DITRsultInfoHeader header in headers.Result)
                                {
                                    ResultInfoHeaders.Add(header);
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 根据条件查询搜索CalConfig数据
        /// 添加Task数据  并创建分支Task数据库Item表数据
        /// </summary>
        /// <param name="searchVM"></param>
        private void GetConditionResultDatas(TaskKindSelectViewModel searchVM)
        {
            ScanedTaskType it;
            // Every task header on the device is fetched once, and each ticked category below then
            // filters this one list instead of querying the device again.
            iResponse<int> count = DeviceInstance.GetAllTaskCount();
            var taskHeaders = GetTaskHeaderAll(count.Result);

            if (searchVM.IsSelectedDial)
            {
                // Each ticked category gets its own ScanedTaskType carrying the UUT type id,
                // resource key and localized name shown in the type list, and InitailScanType
                // fills in its tasks.
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 100100;
                it.ScanedUUTType.ResxName = "TASKIMPORTASSISTANT_DIALPRESSUREGAUGE";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DIALPRESSUREGAUGE");
                InitailScanType(it, InstrumentCategory.DialGauge, taskHeaders);
            }
            if (searchVM.IsSelectedDigital)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 100200;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
                InitailScanType(it, InstrumentCategory.DigitalGauge, taskHeaders);
            }
            if (searchVM.IsSelectedTransmitter)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 100300;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURETRANSMITTER";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
                InitailScanType(it, InstrumentCategory.Transmitter, taskHeaders);
            }
            if (searchVM.IsSelectedSwitch)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 100400;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURESWITCHES";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");
                InitailScanType(it, InstrumentCategory.Switch, taskHeaders);
            }
            if (searchVM.IsSelectedIPConverter)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 1001100;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_IPCONVERTERS";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");
                InitailScanType(it, InstrumentCategory.Converter, taskHeaders);
            }
            if (searchVM.IsSelectedSensor)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 100600;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURESENSORS";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESENSORS");
                InitailScanType(it, InstrumentCategory.Sensor, taskHeaders);
            }
            if (searchVM.IsSelectedTemperatureIndicator)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 400010;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_TEMPERATUREINDICATIONCONTROLLER";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATUREINDICATIONCONTROLLER");
                InitailScanType(it, InstrumentCategory.TemperatureIndicator, taskHeaders);
            }
            if (searchVM.IsSelectedTemperatureTransmitters)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 400020;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_TEMPERATURETRANSMITTER";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURETRANSMITTER");
                InitailScanType(it, InstrumentCategory.TemperatureTransmitter, taskHeaders);
            }
            // This and the other temperature transmitter entry share a resource key but differ in
            // type id and device category, so both can appear under the same label.
            if (searchVM.IsSelectedTTemperatureTransmitters)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 220010;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_TEMPERATURETRANSMITTER";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURETRANSMITTER");
                InitailScanType(it, InstrumentCategory.ThermometerTransmitter, taskHeaders);
            }
            if (searchVM.IsSelectedTemperatureSwitches)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 400030;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_TEMPERATURESWITCH";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURESWITCH");
                InitailScanType(it, InstrumentCategory.TemperatureSwitch, taskHeaders);
            }
            if (searchVM.IsSelectedTTemperatureSwitches)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 220020;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_TEMPERATURESWITCH";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURESWITCH");
                InitailScanType(it, InstrumentCategory.ThermometerSwitch, taskHeaders);
            }

            //过程回路校验仪
            if (searchVM.IsSelectedTemperatureIndicatorWithSensor)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 220000;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_TEMPERATUREINDICATIONCONTROLLER";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATUREINDICATIONCONTROLLER");
                InitailScanType(it, InstrumentCategory.TemperatureIndicatorWithSensor, taskHeaders);
            }
            if (searchVM.IsSelectedLoopIndicators)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 330010;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_LOOPINDICATORS";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_LOOPINDICATORS");
                InitailScanType(it, InstrumentCategory.LoopIndicator, taskHeaders);
            }
            if (searchVM.IsSelectedSensorsTransmitters)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 330030;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_SENSORSTRANSMITTERS";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SENSORSTRANSMITTERS");
                InitailScanType(it, InstrumentCategory.SensorsTransmitters, taskHeaders);
            }
            if (searchVM.IsSelectedSignalIsolator)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 330020;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_SIGNALISOLATORCONVERTERS";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SIGNALISOLATORCONVERTERS");
                InitailScanType(it, InstrumentCategory.SignalIsolator, taskHeaders);
            }
            if (searchVM.IsSelectedLimitSwitchesAlarms)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 330040;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_LIMITSWITCHESALARMS";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_LIMITSWITCHESALARMS");
                InitailScanType(it, InstrumentCategory.LimitSwitchesAlarms, taskHeaders);
            }
            //流量计项目
            if (searchVM.IsSelectedDeltaPressureFlowmeters)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 320010;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DELTAPRESSUREFLOWMETERS";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DELTAPRESSUREFLOWMETERS");
                InitailScanType(it, InstrumentCategory.DeltaPressureFlowmeters, taskHeaders);
            }
            if (searchVM.IsSelectedInstantaneousFlowmeters)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 320020;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_INSTANTANEOUSFLOWMETERS";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INSTANTANEOUSFLOWMETERS");
                InitailScanType(it, InstrumentCategory.InstantaneousFlowmeters, taskHeaders);
            }
            if (searchVM.IsSelectedFlowVolumeTotalizers)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 320030;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_FLOWVOLUMETOTALIZERS";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_FLOWVOLUMETOTALIZERS");
                InitailScanType(it, InstrumentCategory.FlowVolumeTotalizers, taskHeaders);
            }
            if (searchVM.IsSelectedTachometersVortexMeters)
            {
                it = new ScanedTaskType();
                it.ScanedUUTType.UUTTypeID = 320040;
                it.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_TACHOMETERSVORTEXMETERS";
                it.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TACHOMETERSVORTEXMETERS");
                InitailScanType(it, InstrumentCategory.TachometersVortexMeters, taskHeaders);
            }
        }

        private void InitailScanType(ScanedTaskType scanType, InstrumentCategory category, List<DITTaskHeader> taskHeaders)
        {
            // Headers of this category are ordered by UpdateTime, newest first, before tasks are
            // built, so each type lists its latest tasks first.
            List<DITTaskHeader> headersSort = taskHeaders.Where(t => t.Category == category).OrderByDescending(t => t.UpdateTime).ToList();

            scanType.ScanedTaskList = GetScanedTaskList(scanType.ScanedUUTType.UUTTypeID, headersSort);
            scanType.TaskCounts = scanType.ScanedTaskList.Count;
            DispatcherInvoke(() =>
            {
                // The type is added to the bound collection on the UI thread, after its task list
                // and count are set.
                ScanedTaskTypes.Add(scanType);
            });
        }

        /// <summary>
        /// 根据任务头信息获取任务数据信息
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<ScanedTask> GetScanedTaskList(int uutid, List<DITTaskHeader> taskHeaders)
        {
            try
            {
                List<ScanedTask> scanedTasks = new List<ScanedTask>();
                foreach (DITTaskHeader taskHeader in taskHeaders)
                {
                    // A header with no matching result header is skipped, so tasks without any
                    // recorded runs never appear.
                    List<DITRsultInfoHeader> resultInfoHeadersList = ResultInfoHeaders.Where(p => p.InstrumentID == taskHeader.ID).ToList();
                    if (resultInfoHeadersList != null && resultInfoHeadersList.Count() > 0)
                    {
                        ScanedTask scanedTask = new ScanedTask()
                        {
                            TaskHeader = taskHeader,
                            DeviceName = taskHeader.Name,
                            DeviceNo = taskHeader.SN,
                            CreateDate = taskHeader.CreateTime,
                            UpdateDate = taskHeader.UpdateTime,
                            UUTTypeID = uutid
                        };
                        scanedTasks.Add(scanedTask);
                        // Each task goes into both this type's list and the shared ScanedTasks,
                        // which the import and delete commands iterate.
                        ScanedTasks.Add(scanedTask);

                        DispatcherInvoke(() =>
                        {
                            // The helper places the task in the folder tree on the UI thread,
                            // keyed by the type id given here.
                            TaskQueryHelpers.Instance.AddTaskToFolder(AllFolderNodes.FirstOrDefault(), scanedTask, uutid);
                        });
                        foreach (DITRsultInfoHeader resultInfoHeader in resultInfoHeadersList)
                        {
                            if (resultInfoHeader.InstrumentID == taskHeader.ID)
                            {
                                TaskResultInfo tempResult = new TaskResultInfo()
                                {
                                    ResultInfoHeader = resultInfoHeader,
                                    ResultType = resultInfoHeader.ResultType,
                                    ExecuteDateTime = resultInfoHeader.ExecuteDateTime,
                                    IsPassed = resultInfoHeader.IsPassed,
                                    Imported = false
                                };
                                // Each result goes into DefaultTaskResultInfo and also into one
                                // mode list: Verify results become As Left and all others As
                                // Found, so the default list is the union of the two.
                                if (resultInfoHeader.ResultType == ResultType.Verify)
                                {
                                    scanedTask.AsLeftTaskResultInfo.Add(tempResult);
                                }
                                else
                                {
                                    scanedTask.AsFoundTaskResultInfo.Add(tempResult);
                                }
                                scanedTask.DefaultTaskResultInfo.Add(tempResult);
                            }
                        }
                    }
                }
                DispatcherInvoke(() =>
                {
                    if (AllFolderNodes.Count > 0 && AllFolderNodes.FirstOrDefault().DataContext != null)
                    {
                        ObservableCollection<ScanedTask> datacontext = AllFolderNodes.FirstOrDefault().DataContext as ObservableCollection<ScanedTask>;
                        // The grouped view is rebuilt from the root node after each type is
                        // processed, so the list grows type by type while the query runs.
                        GroupedDeviceTasks = new ListCollectionView(datacontext == null ? null : datacontext.OrderBy(p => p.UUTTypeFirstBy).ThenBy(p => p.UUTTypeSecondBy).ToList());
                        TaskQueryHelpers.Instance.RefreshData(GroupedDeviceTasks, "UUTTypeName");
                    }
                    //添加索引
                    scanedTasks = scanedTasks.OrderByDescending(t => t.UpdateDate).ToList();
                    for (int i = 0; i < scanedTasks.Count; i++)
                    {
                        scanedTasks[i].RankNumber = i + 1;
                    }
                });

                return new ObservableCollection<ScanedTask>(scanedTasks);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            // On any failure the type gets an empty list, and its TaskCounts becomes 0.
            return new ObservableCollection<ScanedTask>();

        }

        /// <summary>
        /// Reads headers in pages of ten until count is covered; for example, 25 gives requests at
        /// offsets 0, 10 and 20. On an exception the headers read so far are returned and the error
        /// is logged.
        /// </summary>
        public List<DITTaskHeader> GetTaskHeaderAll(int count)
        {
            List<DITTaskHeader> result = new List<DITTaskHeader>();
            try
            {
                for (int i = 0; i < count; i += 10)
                {
                    iResponse<List<DITTaskHeader>> taskHeads = DeviceInstance.GetTaskHeader(i, 10);
                    result.AddRange(taskHeads.Result);
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

            return result;
        }

        /// <summary>
        /// 当root节点前没有数据时,初始化Null的数据
        /// </summary>
        void InitialRootNodeNullData()
        {
            // node starts as a fresh placeholder rather than null and keeps it when no node in the
            // tree has data.
            TreeViewNode node = new TreeViewNode();
            FindFirstNodeWithData(AllFolderNodes, ref node);

            ObservableCollection<ScanedTask> datacontext = new ObservableCollection<ScanedTask>();

            if (node != null && node.DataContext != null)
            {
                datacontext = node.DataContext as ObservableCollection<ScanedTask>;
            }
            GroupedDeviceTasks = new ListCollectionView(datacontext == null ? null : datacontext.OrderBy(p => p.UUTTypeFirstBy).ThenBy(p => p.UUTTypeSecondBy).ToList());
            TaskQueryHelpers.Instance.RefreshData(GroupedDeviceTasks, "UUTTypeName");

            GroupedDeviceTasks = new ListCollectionView(new ObservableCollection<ScanedTask>());
            TaskQueryHelpers.Instance.RefreshData(GroupedDeviceTasks, "UUTTypeName");
        }

        /// <summary>
        /// Walks the tree depth first and takes a node that has data, descending only into nodes
        /// whose DataContext is null; null nodes and null child lists are skipped.
        /// </summary>
        static void FindFirstNodeWithData(ObservableCollection<TreeViewNode> allFolderNodes, ref TreeViewNode node)
        {
            foreach (TreeViewNode it in allFolderNodes)
            {
                if (it != null)
                {
                    if (it.DataContext != null)
                    {
                        node = it;
                        return;
                    }
                    else
                    {
                        if (it.Nodes != null)
                        {
                            FindFirstNodeWithData(it.Nodes, ref node);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
