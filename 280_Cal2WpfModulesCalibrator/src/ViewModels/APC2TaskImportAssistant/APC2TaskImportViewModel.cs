/*
 * Imports task results or device-under-test data from an APC2 calibrator through a WPF assistant
 * view model, working in one of two mutually exclusive modes chosen at construction: QueryTask or
 * QueryDUT. The parameterized constructor picks the mode, collects the pressure-instrument UUT
 * types that support task management, and reads the device's name, serial number and version
 * before closing it. AutoScan later checks that the device is present, refreshes that identity and
 * asks the user which kind of data to read through a dialog. It then hands off to the task or DUT
 * reading path for the active mode. The selection properties HasSelectedTask, HasSelectedResult,
 * CanSelect and the folder-node checks feed the CanExecute predicates of the bound commands.
 * StatusFlag and CoursorFlag turn numeric and boolean progress state into localized status text,
 * cursor shape and panel opacity.
 */
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.Calibrator.Views.APC2TaskImportAssistant;
using Cal2.Wpf.Modules.CalibratorBase;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.Views;
using Cal2.Wpf.Modules.LabDevices;
using Cal2.Wpf.Modules.UUT;
using Cal2.Wpf.Modules.UUT.Views;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Newtonsoft.Json;
using System;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.Devices.PCB;
using Selbera.Comm.Common;
using Selbera.Comm.Data.Common;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    /// <summary>
    /// Implementation of Task Import Assistant for PC2 Type Device
    /// </summary>
    public partial class APC2TaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Time-of-day bounds covering a whole day, from midnight to the last second before the
        /// next midnight; EndTime below is the matching upper bound.
        /// </summary>
        private const string StartTime = "0:0:0";

        private const string EndTime = "23:59:59";

        #region Private Fields
        private Thread ReadDataThr;
        private List<PressureRange> _DevicePressureRanges;
        private APC2Device _APC2deviceInstance;
        private CalibrationRecord calibrationRecord = null;
        private bool _QueryDUT;
        private ObservableCollection<ScanedTaskType> _ScanedTaskTypeList;
        private ObservableCollection<UUTType> _UUTTypeList;
        private bool _QueryTask;
        private bool _IsFolderStyle;
        private ScanedTaskType _SelectedTaskType;
        private ScanedTask _MySelectedTask;
        private ObservableCollection<APC2DutData> _DeviceTaskList;
        private ListCollectionView _GroupedDeviceTaskList;
        private bool _IsEnableOperatorResult;
        private bool _IsEnableOperatorTask;
        private List<DITRsultInfoHeader> _ResultInfoHeaderList;
        private ObservableCollection<TreeViewNode> _AllFolderNodeList = null;

        private bool _ShowReNamePopupTask;
        private bool _ShowReNamePopupDut;
        private bool _ShowAddPopupTask;
        private bool _ShowAddPopupDut;
        private string _FolderName;

        /// <summary>
        /// Filled in by MEF composition, so it stays null until imports are satisfied; AutoScan
        /// passes it to ModuleManager.ShowView to display the task kind dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        private Cursor _CursorStatus = Cursors.Arrow;
        private bool _SaveDUTWhileSaveRecord = false;

        private int TaskNameChoose = 0;
        private bool IsNotSearchUUT = false;
        private int ImportTaskCount = 0;
        /// <summary>
        /// Starts as an empty collection rather than null, so in folder mode HasSelectedResult
        /// simply reports false until tasks are added.
        /// </summary>
        private ObservableCollection<ScanedTask> _SeletedTaskListOfFloder = new ObservableCollection<ScanedTask>();
        private DownloadTaskViewModel downloadTaskViewModel = null;
        #endregion Private Fields

        #region Const Field
        /// <summary>
        /// Pack URI of the check-mark image held in the Cal2 assembly resources.
        /// </summary>
        private readonly string checkedUrl = "pack://application:,,,/Cal2;component/Images/checkon.png";
        private readonly string unCheckUrl = string.Empty;
        private bool _IsSelectedAsFound = false;
        private bool _IsSelectedAsLeft = false;

        #endregion Const Field

        #region Constructor
        /// <summary>
        /// Wires every command and gives the guarded ones their predicates. ImportTaskCommand and
        /// DeleteTaskCommand need HasSelectedTask, which is DUT mode with a selected row.
        /// ImportTaskResultCommand and DeleteResultCommand need HasSelectedResult. Select-all and
        /// inverse need CanSelect. Rename and delete need a non-root folder node, while adding a
        /// child only needs some node selected.
        /// </summary>
        public APC2TaskImportViewModel()
        {
            AutoScanCommand = new DelegateCommand(AutoScan);
            ImportTaskCommand = new DelegateCommand(ImportTaskComd, () => HasSelectedTask);
            ImportTaskResultCommand = new DelegateCommand(ImportTaskResultComd, () => HasSelectedResult);
            ExitCommand = new DelegateCommand<CancelEventArgs>(Exit);
            RefreshCommand = new DelegateCommand(RefreshScan);
            DeleteResultCommand = new DelegateCommand(DeleteResult, () => HasSelectedResult);
            DeleteTaskCommand = new DelegateCommand(DeleteTask, () => HasSelectedTask);
            FoundResultSetCommand = new DelegateCommand(FoundResultSelect);
            LeftResultSetCommand = new DelegateCommand(LeftResultSelect);
            ResultSetCommand = new DelegateCommand(ResultSelect);
            SelectAllTaskCommand = new DelegateCommand(SelectAllTask, () => CanSelect);
            InverseAllTaskCommand = new DelegateCommand(InverseAllTask, () => CanSelect);
            SelectTypeDoubleClickedCommand = new DelegateCommand(SelectTypeDoubleClicked);
            SelectedTaskResultCheckedStateChangedCommand = new DelegateCommand(SelectedTaskResultCheckedstatedChandged);
            SelectAllTaskResultCommand = new DelegateCommand(SelectAllTaskResult);
            InverseAllTaskResultCommand = new DelegateCommand(InverseAllTaskResult);

            // Created here because the parameterized constructor chains to this one through :
            // this() and then adds to UUTTypeList, so the collection must already exist.
            UUTTypeList = new ObservableCollection<UUTType>();
            ResultInfoHeaderList = new List<DITRsultInfoHeader>();
            OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnSelectedItemChanged);
            SwitchStyleCommand = new DelegateCommand(SwitchStyle);
            ReNameCommand = new DelegateCommand(ReName, () => CanReNameAddDeleteNode);
            AddChildFolderCommand = new DelegateCommand(AddChildFolder, () => CanAddNode);
            ReNamePopupCommand = new DelegateCommand(ReNamePopup, () => CanReNameAddDeleteNode);
            AddChildFolderPopupCommand = new DelegateCommand(AddChildFolderPopup, () => CanAddNode);
            DeleteFolderCommand = new DelegateCommand(DeleteFolder, () => CanReNameAddDeleteNode);
        }

        /// <summary>
        /// isQueryDUT picks the mode: true reads device-under-test data, false reads calibrator
        /// tasks and their results.
        /// </summary>
        public APC2TaskImportViewModel(CommSettings comSetting, string deviceFolderName, bool isQueryDUT)
            : this()
        {
            // The two flags are always set as complements, so exactly one mode is active.
            // HasSelectedTask and CanSelect can only be true in DUT mode, while HasSelectedResult
            // and CanClearAllResults can only be true in task mode.
            this.QueryDUT = isQueryDUT;
            this.QueryTask = !isQueryDUT;

            // A failure in the classification lookup or in device communication goes to
            // ExceptionHelper and is not rethrown. The view model is still built, and every step
            // after the failing one keeps its default, for example Name, SN or DeviceFolderName.
            try
            {
                UUTClassification c = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);

                // Walks the classification's list backwards, so UUTTypeList ends up in reverse
                // order. For types [A, B, C] where only A and C support task management, the
                // result is [C, A].
                for (int i = c.UUTTypeList.Count - 1; i >= 0; i--)
                {
                    if (c.UUTTypeList[i].SupportTaskManagement)
                    {
                        UUTTypeList.Add(c.UUTTypeList[i]);
                    }
                }


                // The device is built from the passed communication settings, and the same
                // instance is reused later by AutoScan.
                APC2deviceInstance = new APC2Device(comSetting);
                this.Name = APC2deviceInstance.GetName();
                this.SN = APC2deviceInstance.GetSN();
                // .Result blocks the calling thread until the asynchronous version query
                // completes, so the constructor waits on device communication.
                this.Version = APC2deviceInstance.GetVersion().Result;
                // While trying to import tasks after closing the GUI app,
                // GUI app fails to import the tasks because device is busy. Add try count to
                // number of tries while opening the device.
                APC2deviceInstance.Policy.TryCount = 3;
                // The connection is closed once the identity has been read; AutoScan queries the
                // device again through this same instance.
                APC2deviceInstance.Close();

                // Assigned last, so it stays unset if any earlier device call throws.
                this.DeviceFolderName = deviceFolderName;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        #endregion Constructor

        /// <summary>
        /// Commands are exposed for binding and assigned only in the parameterless constructor,
        /// which is why the setters are private.
        /// </summary>
        public IDelegateCommand AutoScanCommand { get; private set; }

        public IDelegateCommand ImportTaskCommand { get; private set; }

        public IDelegateCommand ImportTaskResultCommand { get; private set; }

        public IDelegateCommand ExitCommand { get; private set; }

        public IDelegateCommand RefreshCommand { get; private set; }

        public IDelegateCommand DeleteResultCommand { get; private set; }

        public IDelegateCommand DeleteTaskCommand { get; private set; }

        public IDelegateCommand FoundResultSetCommand { get; private set; }

        public IDelegateCommand LeftResultSetCommand { get; private set; }

        public IDelegateCommand ResultSetCommand { get; private set; }

        public IDelegateCommand SelectAllTaskCommand { get; private set; }

        public IDelegateCommand InverseAllTaskCommand { get; private set; }

        public IDelegateCommand SelectTypeDoubleClickedCommand { get; private set; }

        public IDelegateCommand SelectedTaskResultCheckedStateChangedCommand { get; private set; }

        public IDelegateCommand SelectAllTaskResultCommand { get; private set; }

        public IDelegateCommand InverseAllTaskResultCommand { get; private set; }

        public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }

        public IDelegateCommand SwitchStyleCommand { get; private set; }

        public IDelegateCommand ReNameCommand { get; private set; }

        public IDelegateCommand AddChildFolderCommand { get; private set; }

        public IDelegateCommand ReNamePopupCommand { get; private set; }

        public IDelegateCommand AddChildFolderPopupCommand { get; private set; }

        public IDelegateCommand DeleteFolderCommand { get; private set; }

        #region Properties
        private iVersion Ivs { get; set; }

        /// <summary>
        /// Read from the Prefix key of the Config section of the assistant's INI file on every
        /// access, with no caching. A change to the file shows up on the next read.
        /// </summary>
        public override string RecordNoPrefix
        {
            get { return INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "Prefix"); }
        }

        public Cursor CursorStatus
        {
            get { return _CursorStatus; }
            set
            {
                this.SetPropertyValue(ref this._CursorStatus, value, () => this.CursorStatus);
            }
        }

        /// <summary>
        /// Copied from TaskKindSelectViewModel in AutoScan, and only when the user confirms that
        /// dialog.
        /// </summary>
        public bool SaveDUTWhileSaveRecord
        {
            get { return _SaveDUTWhileSaveRecord; }
            set
            {
                this.SetPropertyValue(ref this._SaveDUTWhileSaveRecord, value, () => this.SaveDUTWhileSaveRecord);
            }
        }

        /// <summary>
        /// for CIC-753
        /// save the pressure ranges of instrument the device connected to
        /// </summary>
        public List<PressureRange> DevicePressureRanges
        {
            get { return _DevicePressureRanges; }
            set
            {
                this.SetPropertyValue(ref this._DevicePressureRanges, value, () => this.DevicePressureRanges);
            }
        }

        public APC2Device APC2deviceInstance
        {
            get
            {
                return this._APC2deviceInstance;
            }

            set
            {
                // The property name is passed as a string literal here, so it must be updated by
                // hand if the property is renamed, or change notification will target the wrong
                // name.
                this.SetPropertyValue(ref this._APC2deviceInstance, value, "APC2deviceInstance");
            }
        }

        public bool QueryDUT
        {
            get
            {
                return this._QueryDUT;
            }

            set
            {
                this.SetPropertyValue(ref this._QueryDUT, value, "QueryDUT");
            }
        }

        /// <summary>
        /// HasSelectedResult and CanClearAllResults both treat a null list as nothing selected.
        /// </summary>
        public ObservableCollection<ScanedTaskType> ScanedTaskTypeList
        {
            get
            {
                return this._ScanedTaskTypeList;
            }

            set
            {
                this.SetPropertyValue(ref this._ScanedTaskTypeList, value, "ScanedTaskTypeList");
            }
        }

        public ObservableCollection<UUTType> UUTTypeList
        {
            get
            {
                return this._UUTTypeList;
            }

            set
            {
                this.SetPropertyValue(ref this._UUTTypeList, value, "UUTTypeList");
            }
        }

        public bool QueryTask
        {
            get
            {
                return this._QueryTask;
            }

            set
            {
                this.SetPropertyValue(ref this._QueryTask, value, "QueryTask");
            }
        }

        /// <summary>
        /// Switches HasSelectedResult between scanning ScanedTaskTypeList and scanning
        /// SeletedTaskListOfFloder.
        /// </summary>
        public bool IsFolderStyle
        {
            get
            {
                return this._IsFolderStyle;
            }

            set
            {
                this.SetPropertyValue(ref this._IsFolderStyle, value, () => this.IsFolderStyle);
            }
        }

        /// <summary>
        /// Normally driven through StatusFlag rather than set directly; its initial text matches
        /// the initial flag value of 0.
        /// </summary>
        public string ReadingStatus
        {
            get { return _ReadingStatus; }
            set { this.SetPropertyValue(ref this._ReadingStatus, value, "ReadingStatus"); }
        }

        /// <summary>
        /// 0 Is Reading Data.
        /// 1 Read Data Over.
        /// 2 Is Importing.
        /// 3 Import Successful.
        /// 4 Import Failed.
        /// </summary>
        public int StatusFlag
        {
            get
            {
                return this._StatusFlag;
            }

            // The switch runs on every assignment after the value is stored, so the status text is
            // refreshed even when the same flag is set again. Any value outside 0 to 4, for
            // example 7, shows the same text as 1.
            set
            {
                this.SetPropertyValue(ref this._StatusFlag, value, "StatusFlag");

                switch (value)
                {
                    case 0:
                        this.ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");
                        break;
                    case 1:
                        this.ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                        break;
                    case 2:
                        this.ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA");
                        break;
                    case 3:
                        this.ReadingStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_IMPORTSUCCESSFUL");
                        break;
                    case 4:
                        this.ReadingStatus = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                        break;
                    default:
                        this.ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                        break;
                }
            }
        }

        public ScanedTaskType SelectedTaskType
        {
            get
            {
                return this._SelectedTaskType;
            }

            set
            {
                this.SetPropertyValue(ref this._SelectedTaskType, value, "SelectedTaskType");
                // A new type auto-selects its first task only when no task is selected yet.
                // Choosing a type with three tasks while MySelectedTask is null selects the first
                // of the three. Switching to another type afterwards leaves the earlier task
                // selected.
                if (value != null &&
                    value.ScanedTaskList.Count > 0 &&
                    MySelectedTask == null)
                {
                    MySelectedTask = value.ScanedTaskList.FirstOrDefault();
                }
            }
        }

        public ScanedTask MySelectedTask
        {
            get
            {
                return this._MySelectedTask;
            }
            set
            {

                this.SetPropertyValue(ref this._MySelectedTask, value, () => this.MySelectedTask);
                if (value != null)
                {
                    // SetMode is called on every non-null assignment, including when the same task
                    // is assigned again.
                    value.SetMode();
                }

            }
        }

        public ObservableCollection<APC2DutData> DeviceTaskList
        {
            get
            {
                return this._DeviceTaskList;
            }
            set
            {
                this.SetPropertyValue(ref this._DeviceTaskList, value, () => this.DeviceTaskList);
            }
        }

        public ListCollectionView GroupedDeviceTaskList
        {
            get
            {
                return _GroupedDeviceTaskList;
            }

            set
            {
                this.SetPropertyValue(ref this._GroupedDeviceTaskList, value, () => this.GroupedDeviceTaskList);
            }
        }

        public bool IsEnableOperatorResult
        {
            get
            {
                return this._IsEnableOperatorResult;
            }
            set
            {
                this.SetPropertyValue(ref this._IsEnableOperatorResult, value, () => this.IsEnableOperatorResult);
            }
        }

        public bool IsEnableOperatorTask
        {
            get
            {
                return this._IsEnableOperatorTask;
            }
            set
            {
                this.SetPropertyValue(ref this._IsEnableOperatorTask, value, () => this.IsEnableOperatorTask);
            }
        }

        /// <summary>
        /// True only in DUT mode when DeviceTaskList is non-null and has at least one selected row;
        /// ImportTaskCommand and DeleteTaskCommand use it as their CanExecute.
        /// </summary>
        public bool HasSelectedTask
        {
            get
            {
                bool hasSelectedResult = false;
                if (QueryDUT && DeviceTaskList != null)
                {
                    if (this.DeviceTaskList.Count(t => t.IsSelected) > 0)
                    {
                        hasSelectedResult = true;
                    }
                }

                return hasSelectedResult;

            }
        }

        /// <summary>
        /// True only in task mode. In list view it is true if any type holds a selected task. In
        /// folder view it is true if any task in SeletedTaskListOfFloder is selected. For two types
        /// where only the second has one selected task, the list-view check returns true.
        /// </summary>
        public bool HasSelectedResult
        {
            get
            {
                bool hasResult = false;
                if (!IsFolderStyle)
                {
                    if (QueryTask && ScanedTaskTypeList != null)
                    {
                        // Every ScanedTaskType in the list must have a non-null ScanedTaskList,
                        // because the inner Count is called on it directly and a null list would
                        // throw.
                        if (this.ScanedTaskTypeList.Count(t => t.ScanedTaskList.Count(o => o.IsSelected) > 0) > 0)
                        {
                            hasResult = true;
                        }
                    }
                }
                else
                {
                    if (QueryTask && this.SeletedTaskListOfFloder != null)
                    {
                        if (this.SeletedTaskListOfFloder.Count(t => t.IsSelected) > 0)
                        {
                            hasResult = true;
                        }
                    }

                }
                return hasResult;
            }
        }

        /// <summary>
        /// Looks at the IsSelected flag of each type itself, not at the tasks inside it, so it can
        /// differ from HasSelectedResult.
        /// </summary>
        public bool CanClearAllResults
        {
            get
            {
                bool canClearAllResults = false;
                if (QueryTask && ScanedTaskTypeList != null)
                {
                    if (this.ScanedTaskTypeList.Count(t => t.IsSelected) > 0)
                    {
                        canClearAllResults = true;
                    }
                }
                return canClearAllResults;
            }
        }

        //before read serils number,can't check.
        public bool CanSelect
        {
            get
            {
                // True only in DUT mode once DeviceTaskList holds at least one row; it gates the
                // select-all and inverse-selection commands.
                bool hasDutInfo = false;
                if (QueryDUT && DeviceTaskList != null)
                {
                    if (this.DeviceTaskList.Count > 0)
                    {
                        hasDutInfo = true;
                    }
                }

                return hasDutInfo;
            }
        }

        #region For reading status
        /// <summary>
        /// The text is looked up once, when the instance is created, using the language active at
        /// that moment.
        /// </summary>
        private string _ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");
        private int _StatusFlag = 0;
        private double _ReadingTaskOpacity = 1;
        public double ReadingTaskOpacity
        {
            get { return _ReadingTaskOpacity; }
            set
            {
                this.SetPropertyValue(ref this._ReadingTaskOpacity, value, "ReadingTaskOpacity");
            }
        }

        private bool _CoursorFlag = false;
        /// <summary>
        /// Acts as the busy indicator: true shows the wait cursor and dims the panel to 0.7
        /// opacity, and false restores the arrow cursor and full opacity.
        /// </summary>
        public bool CoursorFlag
        {
            get { return _CoursorFlag; }
            set
            {
                this.SetPropertyValue(ref this._CoursorFlag, value, "CoursorFlag");
                if (value)
                {
                    CursorStatus = Cursors.Wait;
                    ReadingTaskOpacity = 0.7;
                }
                else
                {
                    CursorStatus = Cursors.Arrow;
                    ReadingTaskOpacity = 1;
                }
            }
        }

        /// <summary>
        /// BarMaxValue and BarCurrentValue below both start at 0 and only raise change
        /// notifications when set.
        /// </summary>
        private int _BarMaxValue = 0;
        public int BarMaxValue
        {
            get { return _BarMaxValue; }
            set
            {
                this.SetPropertyValue(ref this._BarMaxValue, value, "BarMaxValue");
            }
        }

        private int _BarCurrentValue = 0;
        public int BarCurrentValue
        {
            get { return _BarCurrentValue; }
            set
            {
                this.SetPropertyValue(ref this._BarCurrentValue, value, "BarCurrentValue");
            }
        }

        private bool _IsBarVisibleFlag = false;
        public bool IsBarVisibleFlag
        {
            get { return _IsBarVisibleFlag; }
            set
            {
                this.SetPropertyValue(ref this._IsBarVisibleFlag, value, "IsBarVisibleFlag");
            }
        }

        private string _ImportShowInfo = string.Empty;
        public string ImportShowInfo
        {
            get { return _ImportShowInfo; }
            set
            {
                this.SetPropertyValue(ref this._ImportShowInfo, value, "ImportShowInfo");
            }
        }

        private string _ImportShowDetail = string.Empty;
        public string ImportShowDetail
        {
            get { return _ImportShowDetail; }
            set
            {
                this.SetPropertyValue(ref this._ImportShowDetail, value, "ImportShowDetail");
            }
        }

        /// <summary>
        /// Keys are compared ignoring case, so "ABC" and "abc" address the same cached instrument.
        /// </summary>
        private readonly Dictionary<string, DIInstrument> _taskInstrumentCache =
            new Dictionary<string, DIInstrument>(StringComparer.OrdinalIgnoreCase);

        List<string> importFailInfos = new List<string>();


        #endregion

        bool _IsNotSelectedDevice = true;
        public bool IsNotSelectedDevice
        {
            get { return _IsNotSelectedDevice; }
            // Keeps IsSelectedDevice as the negation of this flag. Setting IsSelectedDevice
            // directly does not update IsNotSelectedDevice, so the pair should be changed through
            // this property.
            set
            {
                this.SetPropertyValue(ref this._IsNotSelectedDevice, value, "IsNotSelectedDevice");
                IsSelectedDevice = !IsNotSelectedDevice;
            }
        }

        bool _IsSelectedDevice = false;
        public bool IsSelectedDevice
        {
            get { return _IsSelectedDevice; }
            set
            {
                this.SetPropertyValue(ref this._IsSelectedDevice, value, "IsSelectedDevice");
            }
        }

        public List<DITRsultInfoHeader> ResultInfoHeaderList
        {
            get
            {
                return this._ResultInfoHeaderList;
            }
            set
            {
                this.SetPropertyValue(ref this._ResultInfoHeaderList, value, () => this.ResultInfoHeaderList);
            }
        }

        #region Folder Mode
        public ObservableCollection<TreeViewNode> AllFolderNodeList
        {
            get
            {
                return this._AllFolderNodeList;
            }
            set
            {
                this.SetPropertyValue(ref this._AllFolderNodeList, value, () => this.AllFolderNodeList);
            }
        }

        public ObservableCollection<ScanedTask> SeletedTaskListOfFloder
        {
            get { return _SeletedTaskListOfFloder; }
            set
            {
                this.SetPropertyValue(ref this._SeletedTaskListOfFloder, value, "SeletedTaskListOfFloder");
            }
        }

        /// <summary>
        /// A private auto-property with no change notification; CanReNameAddDeleteNode and
        /// CanAddNode read it.
        /// </summary>
        private TreeViewNode SeletedFolderNode { get; set; }

        public bool ShowReNamePopupTask
        {
            get
            {
                return this._ShowReNamePopupTask;
            }

            set
            {
                this.SetPropertyValue(ref this._ShowReNamePopupTask, value, () => this.ShowReNamePopupTask);
            }
        }

        public bool ShowReNamePopupDut
        {
            get
            {
                return this._ShowReNamePopupDut;
            }

            set
            {
                this.SetPropertyValue(ref this._ShowReNamePopupDut, value, () => this.ShowReNamePopupDut);
            }
        }

        public bool ShowAddPopupTask
        {
            get
            {
                return this._ShowAddPopupTask;
            }

            set
            {
                this.SetPropertyValue(ref this._ShowAddPopupTask, value, () => this.ShowAddPopupTask);
            }
        }

        public bool ShowAddPopupDut
        {
            get
            {
                return this._ShowAddPopupDut;
            }

            set
            {
                this.SetPropertyValue(ref this._ShowAddPopupDut, value, () => this.ShowAddPopupDut);
            }
        }

        public string FolderName
        {
            get
            {
                return this._FolderName;
            }

            set
            {
                this.SetPropertyValue(ref this._FolderName, value, () => this.FolderName);
            }
        }
        #endregion Folder Mode

        #region CanExecute for MenuItem in ContextMenu

        /// <summary>
        /// The root node can gain child folders, but it can never be renamed or deleted.
        /// </summary>
        public bool CanReNameAddDeleteNode
        {
            get
            {

                return SeletedFolderNode != null && !SeletedFolderNode.IsRootNode;
            }
        }

        public bool CanAddNode
        {
            get
            {
                return SeletedFolderNode != null;
            }
        }

        #endregion CanExecute for MenuItem in ContextMenu

        /// <summary>
        /// A plain auto-property without change notification, set only by the parameterized
        /// constructor.
        /// </summary>
        public string DeviceFolderName {get;set;}
        #endregion Properties

        #region Command

        /// <summary>
        /// Search APC2 Device and read all Task and Data .
        /// </summary>
        private void AutoScan()
        {
            // Checks that the device is present before any other call. If it is absent, the user
            // only sees an information box asking to check the connection and power, and nothing
            // else changes.
            bool IsExist = this.APC2deviceInstance.IsExist();

            if (IsExist)
            {
                // Identity is re-read on each scan. The serial number comes from GetSerialNumber
                // here, while the constructor used GetSN. Both .Result calls block until the
                // device answers.
                this.SN = this.APC2deviceInstance.GetSerialNumber().Result;
                this.Name = this.APC2deviceInstance.GetName();
                this.Version = this.APC2deviceInstance.GetVersion().Result;

                TaskKindSelectViewModel viewModel = new TaskKindSelectViewModel(QueryDUT);
                bool? dialoResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.APC2TaskImportAssistant.TaskKindSelectView", viewModel, null);
                // A null dialog result, as when the window is closed without a choice, counts the
                // same as cancel.
                if (dialoResult ?? false)
                {
                    SaveDUTWhileSaveRecord = viewModel.SaveDUTWhileSaveRecord;
                    // QueryTask is checked first. Because the constructor sets the two flags as
                    // complements, exactly one branch runs.
                    if (this.QueryTask)
                    {
                        GetCalibratorTaskData(viewModel);
                    }
                    else if (this.QueryDUT)
                    {
                        GetDUTInfo(viewModel);
                    }
                }
                else
                {
                    // On cancel the device connection is closed, and no data is read.
                    this.APC2deviceInstance.Close();
                }
            }
            else
            {
                ACalMessageBox.ShowInfo(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
            }
        }

        /// <summary>
        /// Import Data
        /// </summary>
        private void ImportTaskComd()
        {
            // Passes the whole DeviceTaskList together with ImportDUT as the per-item action; Cast
            // adds no conversion because the list is already typed APC2DutData. The command's
            // predicate HasSelectedTask is only true when DeviceTaskList is non-null.
            ImportDutInfo(DeviceTaskList.Cast<APC2DutData>(), p => ImportDUT(p));
        }

        #endregion

    }
}
