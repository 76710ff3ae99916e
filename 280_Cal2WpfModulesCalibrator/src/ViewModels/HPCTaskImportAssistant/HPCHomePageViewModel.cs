/*
 * Drives the HPC task import page: it picks a connected HPC device through a scan dialog, holds
 * that device's identity, and exposes the flags, texts, cursor and opacity the view binds to while
 * task data is read and imported. Most state changes cascade through property setters.
 * IsReadingData sets StatusFlag and CoursorFlag, StatusFlag picks the localized ReadingStatus
 * text, and CoursorFlag sets CursorStatus and ReadingTaskOpacity. So one assignment updates
 * several bound values at once. Commands are created in the constructor and routed to handler
 * methods. AutoScan is the entry point that fills the device fields and then starts
 * GetCalibratorTaskData.
 */
using System;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Devices;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;
using System.ComponentModel;
using Cal2.Wpf.Helpers;
using System.Data;
using System.Threading;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Selbera.Comm.Common;
using Selbera.Domain;
using System.Collections.Generic;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_EmbedToolViewModel_HPCTaskImport")]
    public partial class HPCHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Filled in by composition rather than by the constructor, so it stays null until the part
        /// is composed. AutoScan needs it to show the device scan dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Pack URI for the startup image, chosen by the string form of ACalProductInfo.Company
        /// when the instance is created.
        /// </summary>
        private string _SoftwarePicture = $"pack://application:,,,/ ACal;component/skin/Loading/{ACalProductInfo.Company.ToString()}.jpg";
        /// <summary>
        /// 软件启动界面
        /// </summary>
        public string SoftwarePicture
        {
            get
            {
                return _SoftwarePicture;
            }
            set { SetPropertyValue(ref _SoftwarePicture, value); }
        }
        /// <summary>
        /// 还未连接设备时为TRUE
        /// </summary>
        private bool _IsNotSelectedDevice = true;
        /// <summary>
        /// Paired with IsSelectedDevice. Setting this property is the only shown way the pair stays
        /// consistent, because IsSelectedDevice has its own public setter that does not write back.
        /// </summary>
        public bool IsNotSelectedDevice
        {
            get
            {
                return _IsNotSelectedDevice;
            }
            set
            {
                SetPropertyValue(ref _IsNotSelectedDevice, value);
                // Reads the getter after the field has been updated, so IsSelectedDevice always
                // receives the inverse of the new value.
                IsSelectedDevice = !IsNotSelectedDevice;
            }
        }
        /// <summary>
        /// 选择设备时TRUE
        /// </summary>
        private bool _IsSelectedDevice = false;
        public bool IsSelectedDevice
        {
            get
            {
                return _IsSelectedDevice;
            }
            set
            {
                SetPropertyValue(ref _IsSelectedDevice, value);
            }
        }

        private bool _IsReadingData = false;
        /// <summary>
        /// TRUE is reading data
        /// </summary>
        public bool IsReadingData
        {
            get { return _IsReadingData; }
            // The setter drives other state. Setting true resets StatusFlag to 0, so the status
            // text shows "reading", and turns on the wait cursor via CoursorFlag. Setting false
            // only restores the cursor and opacity and leaves StatusFlag unchanged.
            set
            {
                _ = SetPropertyValue(ref _IsReadingData, value);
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

        private bool _IsImportTask = false;
        /// <summary>
        /// Is import task
        /// </summary>
        public bool IsImportTask
        {
            get
            {
                return _IsImportTask;
            }
            // Only true has a side effect, moving StatusFlag to 2. Setting false leaves the
            // current status text in place.
            set
            {
                SetPropertyValue(ref _IsImportTask, value);
                if (value)
                {
                    StatusFlag = 2;
                }
            }
        }

        private int _StatusFlag = 0;

        /// <summary>
        /// 0:正在读取数据 1:数据读取完成 2:正在导入任务 3:导入成功 4:导入失败
        /// </summary>
        public int StatusFlag
        {
            get
            {
                return _StatusFlag;
            }
            // The stored number and the displayed ReadingStatus text are set together here, so the
            // view should bind to ReadingStatus for the text and not map StatusFlag itself.
            set
            {
                _ = SetPropertyValue(ref _StatusFlag, value);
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
                        ReadingStatus = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                        break;
                    // Any value outside 0 to 4 shows the same "read data over" text as 1. For
                    // example, 7 displays the same as 1.
                    default:
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                        break;
                }
            }
        }

        private bool _CoursorFlag = false;
        /// <summary>
        /// Coursor状态
        /// </summary>
        public bool CoursorFlag
        {
            get
            {
                return _CoursorFlag;
            }
            // Couples the wait cursor with a dimmed page: true gives Cursors.Wait and opacity 0.7,
            // and false gives Cursors.Arrow and full opacity 1.
            set
            {
                _ = SetPropertyValue(ref _CoursorFlag, value);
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

        private bool _IsHasTask = false;
        /// <summary>
        /// 是否有任务，用于开启导入按钮和删除按钮
        /// </summary>
        public bool IsHasTask
        {
            get { return _IsHasTask; }
            set { _ = SetPropertyValue(ref _IsHasTask, value); }
        }

        private double _ReadingTaskOpacity = 1;
        /// <summary>
        /// 读取透明度
        /// </summary>
        public double ReadingTaskOpacity
        {
            get
            {
                return _ReadingTaskOpacity;
            }
            set
            {
                _ = SetPropertyValue(ref _ReadingTaskOpacity, value);
            }
        }

        private bool _IsEnableClear = false;
        public bool IsEnableClear
        {
            get
            {
                return _IsEnableClear;
            }
            set
            {
                _ = SetPropertyValue(ref _IsEnableClear, value);
            }
        }

        private bool _IsShowDelete = false;

        /// <summary>
        /// 选中结果后启用删除按钮
        /// </summary>
        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set { _ = SetPropertyValue(ref _IsShowDelete, value); }
        }

        /// <summary>
        /// 启用导入按钮
        /// </summary>
        private bool _IsEnableImport = false;
        public bool IsEnableImport
        {
            get
            {
                return _IsEnableImport;
            }
            set
            {
                _ = SetPropertyValue(ref _IsEnableImport, value);
            }
        }

        /// <summary>
        /// Set by AutoScan from the scan dialog's chosen device. AutoScan assigns it before testing
        /// for null, so a chosen entry without an instance replaces any previously held device with
        /// null.
        /// </summary>
        private HPC _HPCdeviceInstance = null;
        /// <summary>
        /// 已连接的HPC设备
        /// </summary>
        public HPC HPCdeviceInstance
        {
            get { return _HPCdeviceInstance; }
            set
            {
                _ = SetPropertyValue(ref _HPCdeviceInstance, value);
            }
        }

        private string _Name = string.Empty;
        /// <summary>
        /// 设备名称
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                _ = SetPropertyValue(ref _Name, value);
            }
        }

        private string _SN = string.Empty;
        /// <summary>
        /// 设备序列号
        /// </summary>
        public string SN
        {
            get { return _SN; }
            set
            {
                _ = SetPropertyValue(ref _SN, value);
            }
        }

        private string _Version = string.Empty;

        /// <summary>
        /// 设备版本
        /// </summary>
        public string Version
        {
            get { return _Version; }
            set
            {
                _ = SetPropertyValue(ref _Version, value);
            }
        }


        /// <summary>
        /// Cursor状态
        /// </summary>
        private Cursor _CursorStatus = Cursors.Arrow;
        public Cursor CursorStatus
        {
            get
            {
                return _CursorStatus;
            }
            set
            {
                _ = SetPropertyValue(ref _CursorStatus, value);
            }
        }

        /// <summary>
        ///     读数据是的状态
        /// </summary>
        private string _ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");
        public string ReadingStatus
        {
            get { return _ReadingStatus; }
            set
            {
                _ = SetPropertyValue(ref _ReadingStatus, value);
            }
        }

        /// <summary>
        /// UUT列表
        /// </summary>
        private ObservableCollection<ScanedTaskType> _UUTTypeList = new ObservableCollection<ScanedTaskType>();
        /// <summary>
        /// Holds ScanedTaskType entries for the view. It is separate from the private uutTypeList
        /// field, which holds UUTType definitions built in the constructor.
        /// </summary>
        public ObservableCollection<ScanedTaskType> UUTTypeList
        {
            get { return _UUTTypeList; }
            set { _ = SetPropertyValue(ref _UUTTypeList, value); }
        }

        /// <summary>
        /// TREEVIEW中选择测量功能
        /// </summary>
        private ScanedTaskType _SelectedTaskType = new ScanedTaskType();
        /// <summary>
        /// 选中UUTTYPE
        /// </summary>
        public ScanedTaskType SelectedTaskType
        {
            get { return _SelectedTaskType; }
            // On a non-null selection, IsEnableClear becomes true as soon as any entry in
            // UUTTypeList has TaskCounts above 0. If no entry has tasks, the flag keeps whatever
            // value it had before. A null selection always sets it to false.
            set
            {
                _ = SetPropertyValue(ref _SelectedTaskType, value);
                if (value != null)
                {
                    // The scan stops at the first entry with tasks. For counts [0, 3, 5], it stops
                    // at the second entry.
                    foreach (var item in UUTTypeList)
                    {
                        if (item.TaskCounts > 0)
                        {
                            IsEnableClear = true;
                            break;
                        }
                    }
                }
                else
                {
                    IsEnableClear = false;
                }
            }
        }
        /// <summary>
        /// 启用编辑 （MODE列表中名称列）
        /// </summary>
        private bool _IsEnableEdit = false;
        public bool IsEnableEdit
        {
            get { return _IsEnableEdit; }
            set {
                _ = SetPropertyValue(ref _IsEnableEdit, value);
            }
        }
        private ScanedTask _mySelectedTask = new ScanedTask();

        /// <summary>
        /// My SelectedTask
        /// </summary>
        public ScanedTask MySelectedTask
        {
            get { return _mySelectedTask; }
            // MySelectedTaskRead runs after the field is updated, so it sees the new selection. It
            // also runs when the value is null, before IsShowDelete is cleared.
            set
            {
                _ = SetPropertyValue(ref _mySelectedTask, value);
                MySelectedTaskRead();
                // The delete button follows the selection: any non-null task enables it, and
                // clearing the selection disables it.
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
        /// MySelectedTask List
        /// </summary>
        public ObservableCollection<ScanedTask> mySelectedTasks
        {
            get { return _mySelectedTasks; }
            set { _ = SetPropertyValue(ref _mySelectedTasks, value); }
        }

        /// <summary>
        /// 上部选择结果
        /// </summary>
        private TaskResultInfo _SelectedFoundResult = new TaskResultInfo();
        public TaskResultInfo SelectedFoundResult
        {
            get { return _SelectedFoundResult; }
            set { _ = SetPropertyValue(ref _SelectedFoundResult, value); }
        }
        /// <summary>
        /// 下部选择结果
        /// </summary>
        private TaskResultInfo _SelectedLeftResult = new TaskResultInfo();
        public TaskResultInfo SelectedLeftResult
        {
            get { return _SelectedLeftResult; }
            set { _ = SetPropertyValue(ref _SelectedLeftResult, value); }
        }

        /// <summary>
        /// Toggled from the view through SelectedModeChangedCommand, whose handler receives the
        /// RoutedEventArgs of the toggle event.
        /// </summary>
        private bool _IsSwitchMode = false;
        /// <summary>
        /// 切换模式
        /// 针对此页面work，隐藏结果行
        /// </summary>
        public bool IsSwitchMode
        {
            get
            {
                return _IsSwitchMode;
            }
            set
            {
                _ = SetPropertyValue(ref _IsSwitchMode, value);
            }
        }

        private bool _IsBarVisibleFlag = false;
        public bool IsBarVisibleFlag
        {
            get { return _IsBarVisibleFlag; }
            set { _ = SetPropertyValue(ref _IsBarVisibleFlag, value); }

        }
        /// <summary>
        /// The progress bar is driven by BarMaxValue and BarCurrentValue, with IsBarVisibleFlag
        /// controlling whether it is shown. Both values start at 0.
        /// </summary>
        private int _BarMaxValue = 0;
        /// <summary>
        /// Bar MaxValue
        /// </summary>
        public int BarMaxValue
        {
            get { return _BarMaxValue; }
            set { _ = SetPropertyValue(ref _BarMaxValue, value); }
        }

        private int _BarCurrentValue = 0;

        /// <summary>
        ///  Bar当前值
        /// </summary>
        public int BarCurrentValue
        {
            get { return _BarCurrentValue; }
            set { _ = SetPropertyValue(ref _BarCurrentValue, value); }
        }

        private string _ImportShowInfo = string.Empty;
        /// <summary>
        /// 导入状态
        /// </summary>
        public string ImportShowInfo
        {
            get { return _ImportShowInfo; }
            set { _ = SetPropertyValue(ref _ImportShowInfo, value); }
        }
        private string _ImportShowDetail = string.Empty;
        /// <summary>
        /// 导入状态
        /// </summary>
        public string ImportShowDetail
        {
            get { return _ImportShowDetail; }
            set { _ = SetPropertyValue(ref _ImportShowDetail, value); }
        }

        /// <summary>
        /// Starts false, so the settings area of this page starts hidden.
        /// </summary>
        private bool _IsSettingVisibelFlag = false; //設定欄搜尋不顯示
        public bool IsSettingVisibelFlag
        {
            get
            {
                return _IsSettingVisibelFlag;
            }
            set
            {
                _ = SetPropertyValue(ref _IsSettingVisibelFlag, value);
            }
        }
        private TaskResultInfo _SelectedResult = new TaskResultInfo();
        /// <summary>
        ///  选中的结果
        /// </summary>
        public TaskResultInfo SelectedResult
        {
            get { return _SelectedResult; }
            set
            {
                _ = SetPropertyValue(ref _SelectedResult, value);
            }
        }

        /// <summary>
        /// Each command is created once in the constructor and has a private setter, so bindings
        /// made after construction always see the same instances.
        /// </summary>
        public IDelegateCommand AutoScanCommand { get; private set; }
        public IDelegateCommand ImportCommand { get; private set; }

        public IDelegateCommand DeleteAllTaskInstrumentCommand { get; private set; }

        public IDelegateCommand ExitCommand { get; private set; }
        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }

        /// <summary>
        /// TREEVIEW中选择测量功能
        /// </summary>
        public IDelegateCommand SelectTypeChangedCommand { get; private set; }

        /// <summary>
        /// 上部选择结果
        /// </summary>
        public IDelegateCommand FoundResultSetCommand { get; private set; }
        /// <summary>
        /// 下部选择结果
        /// </summary>
        public IDelegateCommand LeftResultSetCommand { get; private set; }
        /// <summary>
        /// Result框中选择结果
        /// </summary>
        public IDelegateCommand ResultSetCommand { get; private set; }
        /// <summary>
        /// Task name selected
        /// </summary>
        public IDelegateCommand SelectedTaskNameCommand { get; private set; }
        /// <summary>
        /// 切换模式事件
        /// </summary>
        public IDelegateCommand SelectedModeChangedCommand { get; private set; }
        /// <summary>
        /// MODE选中
        /// </summary>
        public IDelegateCommand TaskRecordSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Full type name of the view that the embed tool framework pairs with this view model.
        /// </summary>
        public override string View { get { return "Cal2.Wpf.Modules.Calibrator.Views.HPCTaskImportAssistant.HPCHomePageView"; } }

        /// <summary>
        /// Pressure instrument types that support task management, filled once by the constructor
        /// and kept in reverse of the helper's order.
        /// </summary>
        ObservableCollection<UUTType> uutTypeList = new ObservableCollection<UUTType>();

        #region 构造函数
        /// <summary>
        /// Builds every command and the list of supported UUT types. No device is connected here.
        /// That waits until the user runs AutoScan.
        /// </summary>
        public HPCHomePageViewModel()
        {
            AutoScanCommand = new DelegateCommand(AutoScan);
            ImportCommand = new DelegateCommand(Import);
            DeleteAllTaskInstrumentCommand = new DelegateCommand(ClearTasks);
            // Receives CancelEventArgs, so the view can route a cancellable event to Exit through
            // this command.
            ExitCommand = new DelegateCommand<CancelEventArgs>(Exit);
            RefreshCommand = new DelegateCommand(RefreshScan);
            DeleteCommand = new DelegateCommand(DeleteTask);
            FoundResultSetCommand = new DelegateCommand(FoundResultSelect);
            LeftResultSetCommand = new DelegateCommand(LeftResultSelect);
            ResultSetCommand = new DelegateCommand(ResultSelect);
            SelectedTaskNameCommand = new DelegateCommand(SelectedTaskName);
            SelectTypeChangedCommand = new DelegateCommand(SelectTypeChanged);
            // The two generic commands pass the raw event arguments to their handlers, so the view
            // must bind them to events that supply RoutedEventArgs and SelectionChangedEventArgs.
            SelectedModeChangedCommand = new DelegateCommand<RoutedEventArgs>(SaveModeChanged);
            TaskRecordSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(TaskSelectionChanged);

            // Takes the type definitions of the pressure instrument classification, and only these
            // types are offered on this page.
            UUTClassification uutClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            // Walks the list from the end and keeps only types with SupportTaskManagement set.
            // Walking backward reverses their order. For example, [A, B, C] with A and C supported
            // gives [C, A].
            for (int i = uutClassification.UUTTypeList.Count - 1; i >= 0; i--)
            {
                if (uutClassification.UUTTypeList[i].SupportTaskManagement)
                {
                    uutTypeList.Add(uutClassification.UUTTypeList[i]);
                }
            }
        }
        #endregion
        #region 变量
        /// <summary>
        /// Fields for the reading and import work that uses this view model. None of them is set in
        /// the constructor or in AutoScan.
        /// </summary>
        Thread ReadDataThr;
        int ImportTaskCount = 0;

        string P06Prefix = string.Empty;

        #endregion
        #region function

        /// <summary>
        /// 扫描连结设备
        /// </summary>
        private void AutoScan()
        {
            DeviceScanViewModel viewModel = new DeviceScanViewModel();

            // Calls Value on the result of ShowView, so the call expects the dialog to report true
            // or false. Cancelling the dialog skips every change below.
            if (ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.HPCTaskImportAssistant.DeviceScanView", viewModel, null).Value)
            {
                if (viewModel.SelectedDevice != null)
                {
                    // The selected entry's HPCBaseInstance becomes the active device, and the
                    // checks that follow read it back through the property.
                    HPCdeviceInstance = viewModel.SelectedDevice.HPCBaseInstance;
                    // Name, Version and SN are only refreshed when an instance exists. If it does
                    // not, these fields keep the values of the previous device.
                    if (HPCdeviceInstance != null)
                    {
                        Name = viewModel.SelectedDevice.DeviceName;
                        Version = viewModel.SelectedDevice.DeviceVersion;
                        SN = viewModel.SelectedDevice.SerialNumber;

                        // Runs only after the device and its identity fields are set, so the task
                        // data load sees the newly chosen device.
                        GetCalibratorTaskData();
                    }
                }
            }
        }
        #endregion
    }

}
