/*
 * Backs a WPF task-import assistant: it exposes bound commands and notifying properties, holds an
 * HPC device object built from the communication settings, and reports reading and import progress
 * in the UI. Setters pass state along in a chain. IsReadingData and IsImportTask set StatusFlag,
 * StatusFlag picks the localized ReadingStatus text, and CoursorFlag sets the cursor and panel
 * opacity. The constructor wires each command to its handler, keeps the UUT types that support
 * task management, and creates the device and then closes it. AutoScan later reopens the device,
 * checks that it is present, asks the user for the task kind, and only on confirmation goes on to
 * read the task data.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Cal2.Wpf.Modules.LabDevices;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using System.Windows.Threading;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Stays null if building the device in the constructor throws, and in that case AutoScan
        /// does nothing when clicked.
        /// </summary>
        private HPC _HPCdeviceInstance = null;
        private Thread ReadDataThr;

        /// <summary>
        /// Filled by MEF composition after construction, so it is still null inside the
        /// constructor; AutoScan passes it to ModuleManager.ShowView to open the task-kind dialog.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Each command is assigned once in the constructor; the private setters keep the view from
        /// replacing them.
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
        /// <summary>
        /// Setting this also sets IsSelectedDevice to the opposite value, so the view can bind to
        /// either flag. Setting IsSelectedDevice directly does not change this one.
        /// </summary>
        private bool _IsNotSelectedDevice = true;
        public bool IsNotSelectedDevice
        {
            get { return _IsNotSelectedDevice; }
            set
            {
                SetPropertyValue(ref this._IsNotSelectedDevice, value, "IsNotSelectedDevice");
                this.IsSelectedDevice = !this.IsNotSelectedDevice;
            }
        }
        private bool _IsSelectedDevice = false;
        public bool IsSelectedDevice
        {
            get { return _IsSelectedDevice; }
            set
            {
                SetPropertyValue(ref this._IsSelectedDevice, value, "IsSelectedDevice");
            }
        }
        /// <summary>
        /// True resets StatusFlag to 0, which shows the reading text, and turns on the wait cursor.
        /// False only restores the cursor and leaves StatusFlag and its text as they were, for
        /// example at 1 after a finished read.
        /// </summary>
        private bool _IsReadingData = false;
        public bool IsReadingData
        {
            get { return this._IsReadingData; }
            set
            {
                SetPropertyValue(ref this._IsReadingData, value, "IsReadingData");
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
        /// Only true has an effect on status, setting StatusFlag to 2 (importing text); setting it
        /// back to false leaves the status message unchanged.
        /// </summary>
        private bool _IsImportTask = false;
        public bool IsImportTask
        {
            get { return this._IsImportTask; }
            set
            {
                SetPropertyValue(ref this._IsImportTask, value, "IsImportTask");
                if (value)
                {
                    StatusFlag = 2;
                }
            }
        }

        /// <summary>
        /// Codes used by the setter: 0 reading, 1 read finished, 2 importing, 3 import successful,
        /// 4 import failed. Any other value, such as 5 or -1, falls to the default and shows the
        /// read-finished text. The text is looked up only when this property is set, so a later
        /// language change does not update ReadingStatus until the next assignment.
        /// </summary>
        private int _StatusFlag = 0;
        public int StatusFlag
        {
            get { return this._StatusFlag; }
            set
            {
                SetPropertyValue(ref this._StatusFlag, value, "StatusFlag");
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

        /// <summary>
        /// True shows the wait cursor and dims the task area to 0.7 opacity. False restores the
        /// arrow cursor and full opacity 1. IsReadingData drives this flag, so the two normally
        /// change together.
        /// </summary>
        private bool _CoursorFlag = false;
        public bool CoursorFlag
        {
            get { return this._CoursorFlag; }
            set
            {
                SetPropertyValue(ref this._CoursorFlag, value, "CoursorFlag");
                if (value)
                {
                    this.CursorStatus = Cursors.Wait;
                    this.ReadingTaskOpacity = 0.7;
                }
                else
                {
                    this.CursorStatus = Cursors.Arrow;
                    this.ReadingTaskOpacity = 1;
                }
            }
        }
        private bool _IsHasTask = false;
        public bool IsHasTask
        {
            get { return _IsHasTask; }
            set
            {
                SetPropertyValue(ref this._IsHasTask, value, "IsHasTask");
            }
        }
        private double _ReadingTaskOpacity = 1;
        public double ReadingTaskOpacity
        {
            get { return this._ReadingTaskOpacity; }
            set
            {
                SetPropertyValue(ref this._ReadingTaskOpacity, value, "ReadingTaskOpacity");
            }
        }

        private bool _IsEnableClear = true;
        public bool IsEnableClear
        {
            get { return this._IsEnableClear; }
            set
            {
                SetPropertyValue(ref this._IsEnableClear, value, "IsEnableClear");
            }
        }

        private bool _IsShowDelete = false;
        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set
            {
                SetPropertyValue(ref this._IsShowDelete, value, "IsShowDelete");
            }
        }

        private bool _IsEnableImport = false;
        public bool IsEnableImport
        {
            get { return this._IsEnableImport; }
            set
            {
                SetPropertyValue(ref this._IsEnableImport, value, "IsEnableImport");
            }
        }

        public HPC HPCdeviceInstance
        {
            get { return _HPCdeviceInstance; }
            set
            {
                SetPropertyValue(ref this._HPCdeviceInstance, value, "HPCdeviceInstance");
            }
        }

        private Cursor _CursorStatus = Cursors.Arrow;
        public Cursor CursorStatus
        {
            get { return _CursorStatus; }
            set
            {
                SetPropertyValue(ref this._CursorStatus, value, "CursorStatus");
            }
        }

        /// <summary>
        /// Starts with the same text that StatusFlag 0 produces, so the initial message matches
        /// _StatusFlag = 0 without running the StatusFlag setter.
        /// </summary>
        private string _ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");
        public string ReadingStatus
        {
            get { return _ReadingStatus; }
            set
            {
                SetPropertyValue(ref this._ReadingStatus, value, "ReadingStatus");
            }
        }

        /// <summary>
        /// Bound list of scanned task types. It is separate from the private uutTypeList below,
        /// whose name differs only in case and which holds UUTType items.
        /// </summary>
        private ObservableCollection<ScanedTaskType> _UUTTypeList = new ObservableCollection<ScanedTaskType>();
        /// <summary>
        /// 被测件类型
        /// </summary>
        public ObservableCollection<ScanedTaskType> UUTTypeList
        {
            get { return _UUTTypeList; }
            set
            {
                SetPropertyValue(ref this._UUTTypeList, value, "UUTTypeList");
            }
        }

        /// <summary>
        /// Filled only in the constructor with the UUT types whose SupportTaskManagement is true.
        /// </summary>
        private ObservableCollection<UUTType> uutTypeList = new ObservableCollection<UUTType>();

        /// <summary>
        /// Starts as an empty instance rather than null, so bindings to its members have an object
        /// before any selection is made.
        /// </summary>
        private ScanedTaskType _SelectedTaskType = new ScanedTaskType();
        public ScanedTaskType SelectedTaskType
        {
            get { return _SelectedTaskType; }
            set
            {
                SetPropertyValue(ref this._SelectedTaskType, value, "SelectedTaskType");
            }
        }
        private bool _IsEnableEdit = false;
        public bool IsEnableEdit
        {
            get { return _IsEnableEdit; }
            set
            {
                SetPropertyValue(ref this._IsEnableEdit, value, "IsEnableEdit");
            }
        }

        private int ImportTaskCount = 0;

        String P06Prefix = String.Empty;

        /// <summary>
        /// Setting this also calls MySelectedTaskRead and updates IsShowDelete, so assigning the
        /// property has side effects that writing the field does not.
        /// </summary>
        private ScanedTask _mySelectedTask = new ScanedTask();
        public ScanedTask MySelectedTask
        {
            get
            {
                return _mySelectedTask;
            }
            set
            {
                SetPropertyValue(ref this._mySelectedTask, value,
                    "MySelectedTask");

                // Runs after SetPropertyValue has received the new value. It also runs when the
                // value is null, for example when the selection is cleared.
                MySelectedTaskRead();

                // The delete control is shown only while a task is selected; a null selection
                // hides it.
                if (value != null)
                {
                    IsShowDelete = true;
                }
                else
                {
                    IsShowDelete = false;
                }
            }
        }

        private ObservableCollection<ScanedTask> _mySelectedTasks = new ObservableCollection<ScanedTask>();
        /// <summary>
        /// The public name starts with a lowercase letter, and the view binds to it under that
        /// exact name.
        /// </summary>
        public ObservableCollection<ScanedTask> mySelectedTasks
        {
            get
            {
                return _mySelectedTasks;
            }
            set
            {
                SetPropertyValue(ref this._mySelectedTasks, value,
                    "mySelectedTasks");
            }
        }

        /// <summary>
        /// The found, left and plain result selections each start as empty TaskResultInfo
        /// instances, not null.
        /// </summary>
        private TaskResultInfo _SelectedFoundResult = new TaskResultInfo();
        public TaskResultInfo SelectedFoundResult
        {
            get { return _SelectedFoundResult; }
            set
            {
                SetPropertyValue(ref this._SelectedFoundResult, value, "SelectedFoundResult");
            }
        }
        private TaskResultInfo _SelectedLeftResult = new TaskResultInfo();
        public TaskResultInfo SelectedLeftResult
        {
            get { return _SelectedLeftResult; }
            set
            {
                SetPropertyValue(ref this._SelectedLeftResult, value, "SelectedLeftResult");
            }
        }



        private bool _IsSwitchMode = false;
        public bool IsSwitchMode
        {
            get { return _IsSwitchMode; }
            set
            {
                SetPropertyValue(ref this._IsSwitchMode, value, "IsSwitchMode");
            }
        }
        private bool _IsBarVisibleFlag = false;
        public bool IsBarVisibleFlag
        {
            get { return _IsBarVisibleFlag; }
            set
            {
                SetPropertyValue(ref this._IsBarVisibleFlag, value, "IsBarVisibleFlag");
            }
        }
        /// <summary>
        /// Progress bar limits. Nothing here checks that BarCurrentValue stays within 0 and
        /// BarMaxValue.
        /// </summary>
        private int _BarMaxValue = 0;
        public int BarMaxValue
        {
            get { return _BarMaxValue; }
            set
            {
                SetPropertyValue(ref this._BarMaxValue, value, "BarMaxValue");
            }
        }

        private int _BarCurrentValue = 0;
        public int BarCurrentValue
        {
            get { return _BarCurrentValue; }
            set
            {
                SetPropertyValue(ref this._BarCurrentValue, value, "BarCurrentValue");
            }
        }

        private string _ImportShowInfo = string.Empty;
        public string ImportShowInfo
        {
            get { return _ImportShowInfo; }
            set
            {
                SetPropertyValue(ref this._ImportShowInfo, value, "ImportShowInfo");
            }
        }

        private string _ImportShowDetail = string.Empty;
        public string ImportShowDetail
        {
            get { return _ImportShowDetail; }
            set
            {
                SetPropertyValue(ref this._ImportShowDetail, value, "ImportShowDetail");
            }
        }

        private bool _IsSettingVisibelFlag = false;
        public bool IsSettingVisibelFlag
        {
            get { return _IsSettingVisibelFlag; }
            set
            {
                SetPropertyValue(ref this._IsSettingVisibelFlag, value, "IsSettingVisibelFlag");
            }
        }
        private TaskResultInfo _SelectedResult = new TaskResultInfo();
        public TaskResultInfo SelectedResult
        {
            get { return _SelectedResult; }
            set
            {
                SetPropertyValue(ref this._SelectedResult, value, "SelectedResult");
            }
        }

        private int TaskNameChoose = 0;
        private Boolean IsNotSearchUUT = false;

        //硬件连接总入口 

        public HPCTaskImportViewModel(CommSettings comSetting)
        {
            // Each command forwards to its handler method. ExitCommand is typed for
            // CancelEventArgs, so the view can pass the closing event arguments through.
            AutoScanCommand = new DelegateCommand(AutoScan);
            ImportCommand = new DelegateCommand(Import);
            DeleteAllTaskInstrumentCommand = new DelegateCommand(this.ClearTasks);// 清空表格中的任務
            ExitCommand = new DelegateCommand<CancelEventArgs>(Exit);
            RefreshCommand = new DelegateCommand(RefreshScan);
            DeleteCommand = new DelegateCommand(DeleteTask);
            FoundResultSetCommand = new DelegateCommand(FoundResultSelect);
            LeftResultSetCommand = new DelegateCommand(LeftResultSelect);
            ResultSetCommand = new DelegateCommand(ResultSelect);
            this.SelectedTaskNameCommand = new DelegateCommand(SelectedTaskName);
            SelectTypeChangedCommand = new DelegateCommand(this.SelectTypeChanged);
            // These two lambdas forward the raw WPF event arguments, RoutedEventArgs and
            // SelectionChangedEventArgs, to their handlers.
            this.SelectedModeChangedCommand = new DelegateCommand<System.Windows.RoutedEventArgs>((para) => this.SaveModeChanged(para));
            this.TaskRecordSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>((para) => this.TaskSelectionChanged(para));

            // The loop runs from the last index down to 0, so uutTypeList receives the supported
            // types in reverse order. Example: with [A, B, C] where A and C support task
            // management, the result is [C, A].
            UUTClassification newuut = UUTTypeHelper.GetUUTClassification(100);
            for (int i = newuut.UUTTypeList.Count - 1; i >= 0; i--)
            {
                if (newuut.UUTTypeList[i].SupportTaskManagement)
                {
                    uutTypeList.Add(newuut.UUTTypeList[i]);
                }
            }
            // The settings are cast with "as", so settings that are not UsbCommSettings reach the
            // HPC constructor as null. Any exception is swallowed. If HPC construction throws,
            // HPCdeviceInstance stays null; if only Close throws, the instance stays assigned.
            try
            {
                UsbCommSettings usbSetting = comSetting as UsbCommSettings;
                this.HPCdeviceInstance = new HPC(usbSetting);
                // The device is closed right after creation, so the connection is open only
                // between AutoScan's Open call and a later Close.
                this.HPCdeviceInstance.Close();
            }
            catch
            {
            }

        }

        /// <summary>
        /// 获取数据 上位机点击“AUTO SCAN”按钮会访问这个方法
        /// </summary>
        private void AutoScan()
        {
            // With no device instance the click does nothing and shows no message.
            if (HPCdeviceInstance != null)
            {
                // Open must come before IsExist, because the presence check runs on the opened
                // connection.
                this.HPCdeviceInstance.Open();
                bool status = this.HPCdeviceInstance.IsExist();
                if (status)
                {
                    // The dialog's own view model is created here and not read again after
                    // ShowView returns; only the returned bool? decides what happens next.
                    TaskKindSelectViewModel child = new TaskKindSelectViewModel();
                    bool? issearch = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.DataProgramBase.Views.HPCTaskImportAssistant.TaskKindSelectView", child, null);
                    if (issearch.Value)
                    {
                        // On confirmation the device stays open while GetCalibratorTaskData reads
                        // the tasks.
                        GetCalibratorTaskData();
                    }
                    else
                    {
                        // On cancel the device is closed here; the branch for a device that is not
                        // found shows a message and does not call Close.
                        this.HPCdeviceInstance.Close();
                    }
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
                }
            }
        }
    }
}
