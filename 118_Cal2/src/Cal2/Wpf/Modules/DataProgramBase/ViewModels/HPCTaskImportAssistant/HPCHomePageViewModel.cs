/*
 * Runs an embedded tool page where an operator picks an HPC device through a scan dialog, and then
 * reads and imports its tasks. Most properties are plain change-notifying wrappers for binding,
 * but a few setters cascade into others. IsReadingData and IsImportTask set StatusFlag, StatusFlag
 * chooses the localized ReadingStatus text, and CoursorFlag switches the cursor and list opacity.
 * The constructor fills backing fields directly, wires every command to a handler, and builds the
 * list of UUT types that support task management. AutoScan stores the chosen device's instance and
 * identity fields before calling GetCalibratorTaskData.
 */
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using HPCUA = Selbera.Comm.Devices.HPC;


namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2_EmbedToolViewModel_HPCTaskImport")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class HPCHomePageViewModel : Cal2.Wpf.ModuleBase.EmbedTools.EmbedToolViewModel
    {
        #region 自定义变量

        /// <summary>
        /// MEF fills this field during composition, after the constructor has run. AutoScan hands
        /// it to ModuleManager.ShowView to open the device scan dialog, so it must be composed
        /// before that command is used.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;

        #endregion

        #region 接口实现

        /// <summary>
        /// The private setters keep bindings from swapping the commands; each one is created once
        /// in the constructor and bound to its handler there.
        /// </summary>
        public IDelegateCommand AutoScanCommand { get; private set; }

        public IDelegateCommand ImportCommand { get; private set; }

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
        #endregion

        #region 属性

        /// <summary>
        /// Returns the full type name of the paired view as a string, so moving or renaming that
        /// view class needs this text changed with it.
        /// </summary>
        public override string View
        {
            get { return "Cal2.Wpf.Modules.DataProgramBase.Views.HPCTaskImportAssistant.HPCHomePageView"; }
        }

        /// <summary>
        /// 界面左上角显示图片
        /// </summary>
        private string _SoftwarePicture;
        public string SoftwarePicture
        {
            get { return _SoftwarePicture; }
            set
            {
                SetPropertyValue(ref _SoftwarePicture, value, "SoftwarePicture");
            }
        }

        //状态显示标示位
        #region 状态显示

        private bool _IsNotSelectedDevice;
        /// <summary>
        /// Setting this flag also sets IsSelectedDevice to its inverse, which keeps the two
        /// opposite. The link only runs this way: assigning IsSelectedDevice directly leaves this
        /// flag as it was.
        /// </summary>
        public bool IsNotSelectedDevice
        {
            get { return _IsNotSelectedDevice; }
            set
            {
                SetPropertyValue(ref _IsNotSelectedDevice, value, "IsNotSelectedDevice");
                IsSelectedDevice = !IsNotSelectedDevice;
            }
        }

        private bool _IsSelectedDevice;
        public bool IsSelectedDevice
        {
            get {  return _IsSelectedDevice; }
            set {  SetPropertyValue(ref _IsSelectedDevice, value, "IsSelectedDevice"); }
        }

        /// <summary>
        /// Turning reading on sets StatusFlag to 0 and CoursorFlag to true, which show the reading
        /// text, the wait cursor and 0.7 opacity. Turning it off only restores the cursor and
        /// opacity, and StatusFlag keeps its old value, so a finished status has to be set through
        /// StatusFlag on its own.
        /// </summary>
        private bool _IsReadingData;
        /// <summary>
        /// 表示正在读取操作员是否进行了该操作
        /// </summary>
        public bool IsReadingData
        {
            get { return _IsReadingData; }
            set
            {

                SetPropertyValue(ref _IsReadingData, value, "IsReadingData");
                if (value)
                {
                    StatusFlag = 0;
                    CoursorFlag = true;
                }
                else
                {
                    CoursorFlag = false;
                }
            }
        }

        /// <summary>
        /// Only true has a side effect, which sets StatusFlag to 2. Assigning false leaves
        /// StatusFlag, the status text and the cursor unchanged.
        /// </summary>
        private bool _IsImportTask;
        /// <summary>
        /// 表示是否进行导入操作，用于底层是否转动cursor
        /// </summary>
        public bool IsImportTask
        {
            get { return _IsImportTask; }
            set
            {
                SetPropertyValue(ref _IsImportTask, value, "IsImportTask");
                if (value)
                {
                    StatusFlag = 2;
                }
            }
        }

        /// <summary>
        /// Every assignment rewrites ReadingStatus from a localized key, even when the number is
        /// unchanged, because the switch runs after SetPropertyValue regardless. Values outside 0
        /// to 4 reuse the case 1 text, so 7 shows the same message as 1.
        /// </summary>
        private int _StatusFlag;
        /// <summary>
        /// 当前底层执行的操作标示位
        /// </summary>
        public int StatusFlag
        {
            get { return _StatusFlag; }
            set
            {
                SetPropertyValue(ref _StatusFlag, value, "StatusFlag");
                switch (value)
                {
                    case 0://此时，正在读取任务标志位
                        {
                            ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");
                        }
                        break;
                    case 1://此时读取数据完毕
                        {
                            ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                        }
                        break;
                    case 2://此时正在导入任务标志位
                        {
                            ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA");
                        }
                        break;
                    case 3://导入完成标志位
                        {
                            ReadingStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_IMPORTSUCCESSFUL");
                        }
                        break;
                    case 4:
                        {
                            ReadingStatus = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                        }
                        break;
                    default:
                        {
                            ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                        } break;
                }
            }
        }

        /// <summary>
        /// True gives Cursors.Wait with ReadingTaskOpacity 0.7, and false gives Cursors.Arrow with
        /// full opacity 1. IsReadingData is the setter that drives it.
        /// </summary>
        private bool _CoursorFlag;
        /// <summary>
        /// 指针符号切换，当处于读取数据时为true，其它时候为false
        /// </summary>
        public bool CoursorFlag
        {
            get { return _CoursorFlag; }
            set
            {
                SetPropertyValue(ref _CoursorFlag, value, "CoursorFlag");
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

        private bool _IsHasTask;
        /// <summary>
        /// 用于标示是否能够进行导入的标示位
        /// </summary>
        public bool IsHasTask
        {
            get { return _IsHasTask; }
            set
            {
                SetPropertyValue(ref _IsHasTask, value, "IsHasTask");
            }
        }

        private double _ReadingTaskOpacity;
        /// <summary>
        /// 任务读取时视觉效果
        /// </summary>
        public double ReadingTaskOpacity
        {
            get { return _ReadingTaskOpacity; }
            set { SetPropertyValue(ref _ReadingTaskOpacity, value, "ReadingTaskOpacity"); }
        }

        /// <summary>
        /// Switched by the SelectedTaskType setter, which turns it on when any scanned type has
        /// tasks and off when the selection is null.
        /// </summary>
        private bool _IsEnableClear;
        /// <summary>
        /// 用于判断是否能够进行删除所有扫描到的任务
        /// </summary>
        public bool IsEnableClear
        {
            get { return _IsEnableClear; }
            set
            {
                SetPropertyValue(ref _IsEnableClear, value, "IsEnableClear");
            }
        }

        private bool _IsShowDelete;
        /// <summary>
        /// 该标示位用于显示删除一个任务的Replace层
        /// </summary>
        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set { SetPropertyValue(ref _IsShowDelete, value, "IsShowDelete"); }
        }

        /// <summary>
        /// Nothing in the setter links this to IsHasTask, so the two import-related flags are kept
        /// separately.
        /// </summary>
        private bool _IsEnableImport;

        public bool IsEnableImport
        {
            get { return _IsEnableImport; }
            set { SetPropertyValue(ref _IsEnableImport, value, "IsEnableImport"); }
        }

        #endregion

        #region 机台信息

        /// <summary>
        /// Holds the device object from the scan dialog. AutoScan overwrites it with the selected
        /// device's HPCBaseInstance, which may be null.
        /// </summary>
        private HPCUA _HPCdeviceInstance;
        /// <summary>
        /// 获取选中机台的实例
        /// </summary>
        public HPCUA HPCdeviceInstance
        {
            get { return _HPCdeviceInstance; }
            set { SetPropertyValue(ref _HPCdeviceInstance, value, "HPCdeviceInstance"); }
        }
        
        private string _Name;
        /// <summary>
        /// 系统名称
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, "Name"); }
        }

        private string _SN;
        /// <summary>
        /// 序列号
        /// </summary>
        public string SN
        {
            get { return _SN; }
            set { SetPropertyValue(ref _SN, value, "SN"); }
        }

        private string _Version;
        /// <summary>
        /// 通用SCPI版本
        /// </summary>
        public string Version
        {
            get { return _Version; }
            set { SetPropertyValue(ref _Version, value, "Version"); }
        }

        private Cursor _CursorStatus;

        /// <summary>
        /// CoursorFlag assigns this cursor, and the constructor starts it at Cursors.Arrow to match
        /// a CoursorFlag of false.
        /// </summary>
        public Cursor CursorStatus
        {
            get { return _CursorStatus; }
            set { SetPropertyValue(ref _CursorStatus, value, "CursorStatus"); }
        }

        /// <summary>
        /// StatusFlag rewrites this text. The constructor seeds it with the status 0 key because
        /// assigning the backing field skips the StatusFlag switch.
        /// </summary>
        private string _ReadingStatus;
        /// <summary>
        /// 显示系统实时状态
        /// </summary>
        public string ReadingStatus
        {
            get { return _ReadingStatus; }
            set { SetPropertyValue(ref _ReadingStatus, value, "ReadingStatus"); }
        }
        #endregion

        #region 任务扫描类型

        private ObservableCollection<ScanedTaskType> _UUTTypeList;
        public ObservableCollection<ScanedTaskType> UUTTypeList
        {
            get
            {
                return _UUTTypeList;
            }
            set
            {
                SetPropertyValue(ref _UUTTypeList, value, "UUTTypeList");
            }
        }

        private ScanedTaskType _SelectedTaskType;
        /// <summary>
        /// 当前选中的左侧扫描到任务条数对应的选项
        /// </summary>
        public ScanedTaskType SelectedTaskType
        {
            get { return _SelectedTaskType; }
            set
            {
                SetPropertyValue(ref _SelectedTaskType, value, "SelectedTaskType");
                if (value!=null)
                {
                    // The loop stops at the first type that has tasks, so counts [0, 3, 5] stop at
                    // the second entry. It enumerates UUTTypeList, which must therefore be
                    // non-null.
                    foreach (ScanedTaskType q in UUTTypeList)
                    {
                        if (q.TaskCounts > 0)
                        {
                            IsEnableClear = true;
                            break;
                        }
                    }
                }
                else
                {
                    IsEnableClear=false;
                }
            }
        }

        private bool _IsEnableEdit;
        /// <summary>
        /// 标示任务名称可编辑
        /// </summary>
        public bool IsEnableEdit
        {
            get { return _IsEnableEdit; }
            set { SetPropertyValue(ref _IsEnableEdit, value, "IsEnableEdit"); }
        }
        #endregion

        #region ScanedTask和ScanedResult
        private ScanedTask _mySelectedTask;
        /// <summary>
        /// 左侧当前选中的任务
        /// </summary>
        public ScanedTask MySelectedTask
        {
            get { return _mySelectedTask; }
            set
            {
                SetPropertyValue(ref _mySelectedTask, value, "MySelectedTask");
                MySelectedTaskRead();//先进行值的刷新
                if (value!=null)
                {
                    IsShowDelete = true;

                }
                else
                {
                    IsShowDelete = false;
                }
}
        }

        private ObservableCollection<ScanedTask> _mySelectedTasks;
        /// <summary>
        /// 左侧任务扫描到的任务列表
        /// </summary>
        public ObservableCollection<ScanedTask> mySelectedTasks
        {
            get { return _mySelectedTasks; }
            set
            {
                SetPropertyValue(ref _mySelectedTasks, value, "mySelectedTasks");
            }
        }

        private TaskResultInfo _SelectedFoundResult;

        public TaskResultInfo SelectedFoundResult
        {
            get { return _SelectedFoundResult; }
            set { SetPropertyValue(ref _SelectedFoundResult, value, "SelectedFoundResult"); }
        }

        private TaskResultInfo _SelectedLeftResult;

        public TaskResultInfo SelectedLeftResult
        {
            get { return _SelectedLeftResult; }
            set { SetPropertyValue(ref _SelectedLeftResult, value, "SelectedLeftResult"); }
        }
        #endregion

        #region 任务保存模式设置

        private bool _IsSwitchMode;
        /// <summary>
        /// False:表示校准模式
        /// </summary>
        public bool IsSwitchMode
        {
            get { return _IsSwitchMode; }
            set
            {
                SetPropertyValue(ref _IsSwitchMode, value, "IsSwitchMode");
            }
        }
        #endregion

        #region Bar指针

        /// <summary>
        /// The progress bar is described by three values: visibility, a maximum and a current
        /// count, with the current count meant to lie between 0 and BarMaxValue.
        /// </summary>
        private bool _IsBarVisibleFlag;
        /// <summary>
        /// Bar指针是否显示
        /// </summary>
        public bool IsBarVisibleFlag { get { return _IsBarVisibleFlag; } set { SetPropertyValue(ref _IsBarVisibleFlag, value, "IsBarVisibleFlag"); } }

        private int _BarMaxValue;
        /// <summary>
        /// Bar指针最大值
        /// </summary>
        public int BarMaxValue
        {
            get { return _BarMaxValue; }
            set { SetPropertyValue(ref _BarMaxValue, value, "BarMaxValue"); }
        }

        private int _BarCurrentValue;
        /// <summary>
        /// Bar指针当前值
        /// </summary>
        public int BarCurrentValue
        {
            get { return _BarCurrentValue; }
            set { SetPropertyValue(ref _BarCurrentValue, value, "BarCurrentValue"); }
        }
        #endregion

        private string _ImportShowInfo;

        public string ImportShowInfo
        {
            get { return _ImportShowInfo; }
            set { SetPropertyValue(ref _ImportShowInfo, value, "ImportShowInfo"); }
        }


        /// <summary>
        /// 比较显示详细的任务要求信息
        /// </summary>
        private string _ImportShowDetail;

        public string ImportShowDetail
        {
            get { return _ImportShowDetail; }
            set { SetPropertyValue(ref _ImportShowDetail, value, "ImportShowDetail"); }
        }

        private bool _IsSettingVisibelFlag;

        public bool IsSettingVisibelFlag
        {
            get
            {
                return _IsSettingVisibelFlag;
            }
            set
            {
                SetPropertyValue(ref _IsSettingVisibelFlag, value, "IsSettingVisibelFlag");
            }
        }

        private System.Threading.Thread ReadDataThr;

        /// <summary>
        /// 按照UUT类型可分
        /// </summary>
        private ObservableCollection<UUTType> uutTypeList;


        private TaskResultInfo _SelectedResult;

        public TaskResultInfo SelectedResult
        {
            get { return _SelectedResult; }
            set { SetPropertyValue(ref _SelectedResult, value, "SelectedResult"); }
        }

        /// <summary>
        /// 本轮读取任务的总数
        /// </summary>
        private int ImportTaskCount;

        private string P06Prefix;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public HPCHomePageViewModel()
        {
            // MEF sets [Import] fields after construction finishes, so this null lasts only until
            // composition completes.
            _uiVisualizer = null;
            // Builds a pack URI to a .jpg under skin/Loading named after ACalProductInfo.Company,
            // so each possible value needs a matching image resource.
            _SoftwarePicture = string.Format(@"pack://application:,,,/ ACal;component/skin/Loading/{0}.jpg", ACalProductInfo.Company);
            // Assigning backing fields skips SetPropertyValue and the setter side effects, so no
            // notifications fire and the StatusFlag and CoursorFlag switches do not run. The
            // values here are chosen to agree with one another: reading off, arrow cursor, opacity
            // 1.
            _IsNotSelectedDevice = true;
            _IsSelectedDevice = false;
            _IsReadingData = false;
            _IsImportTask = false;
            _StatusFlag = 0;
            _CoursorFlag = false;
            _IsHasTask = false;
            _ReadingTaskOpacity = 1;
            _IsEnableClear = false;
            _IsShowDelete = false;
            _IsEnableImport = false;
            _HPCdeviceInstance = null;
            _CursorStatus = Cursors.Arrow;
            _ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");
            _UUTTypeList = new ObservableCollection<ScanedTaskType>();
            // The selection fields start as empty objects rather than null. Setters are bypassed
            // here, so the null checks in SelectedTaskType and MySelectedTask do not run yet.
            _SelectedTaskType = new ScanedTaskType();
            _IsEnableEdit = false;
            _mySelectedTask = new ScanedTask();
            _mySelectedTasks = new ObservableCollection<ScanedTask>();
            _SelectedFoundResult = new TaskResultInfo();
            _SelectedLeftResult = new TaskResultInfo();
            _IsSwitchMode = false;
            _IsBarVisibleFlag = false;
            _BarMaxValue = 0;
            _BarCurrentValue = 0;
            _ImportShowInfo = string.Empty;
            _ImportShowDetail = string.Empty;
            _IsSettingVisibelFlag = false;
            _SelectedResult = new TaskResultInfo();

            // Filled by the loop at the end of the constructor, separately from UUTTypeList, which
            // starts empty.
            uutTypeList = new ObservableCollection<UUTType>();
            ImportTaskCount = 0;
            P06Prefix = string.Empty;

            // Button commands take no parameter. The generic Exit, SaveModeChanged and
            // TaskSelectionChanged commands receive the triggering UI event's arguments:
            // CancelEventArgs, RoutedEventArgs and SelectionChangedEventArgs.
            AutoScanCommand = new DelegateCommand(AutoScan);
            ImportCommand = new DelegateCommand(Import);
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

            UUTClassification classifiction = UUTTypeHelper.GetUUTClassification(100);
            // Only types with SupportTaskManagement are kept, walking from the last index down to
            // 0, so the kept types come out reversed. For example, types [A, B, C] with B
            // unsupported give [C, A].
            for (int i = classifiction.UUTTypeList.Count - 1; i >= 0; i--)
            {
                if (classifiction.UUTTypeList[i].SupportTaskManagement)
                {
                    uutTypeList.Add(classifiction.UUTTypeList[i]);

                }
            }
        }

        #region 按钮响应函数

        /// <summary>
        /// 自动扫描机台
        /// </summary>
        private void AutoScan()
        {
            // A new scan view model is made on each call, so a selection from an earlier scan does
            // not carry over.
            DeviceScanViewModel modle = new DeviceScanViewModel();

            // ShowView opens the scan view through _uiVisualizer, and its result is read with
            // .Value. The device fields are updated only when that result is true.
            if (ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.DataProgramBase.Views.HPCTaskImportAssistant.DeviceScanView", modle).Value)
            {
                if (modle.SelectedDevice != null)
                {
                    // This is assigned before the null check, so a selected device without an
                    // HPCBaseInstance clears any instance held from an earlier scan.
                    HPCdeviceInstance = modle.SelectedDevice.HPCBaseInstance;

                    if (HPCdeviceInstance != null)
                    {
                        //获取机台的任务               
                        Name = modle.SelectedDevice.DeviceName;
                        // Name, Version and SN are updated only when an instance exists, and they
                        // are set before GetCalibratorTaskData is called, so they are in place
                        // when that call runs.
                        Version = modle.SelectedDevice.DeviceVersion;
                        SN = modle.SelectedDevice.SerialNumber;
                        GetCalibratorTaskData();
                    }
                }
            }
        }
        #endregion
    }
}
