/*
 * Drives a page that reads measurement tasks from a calibrator over a serial port so they can be
 * picked for import. A scan dialog (AutoScan) or a re-check of the connected device (SelecteGauge)
 * leaves a port name in GlobalParam. GetCalibratorTaskData then starts a background thread that
 * reads the device's name, serial number and version. For each task category switched on in the
 * import-assistant INI file, the thread reads the task count and every task, and fills UUTTypeList
 * with one ScanedUUTData per category holding its ScanedTask items. IsReadingData drives the
 * status text and cursor, and callers recompute IsEnableSelect and IsEnableImport after every
 * change to it. Each task's selection event calls TaskSelectionMethod, and StopScan aborts a
 * running read.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Threading;
using System.Windows.Data;
using System.Windows.Input;
using Selbera.Comm.Core;
using Selbera.Comm.Data.APC;
using Selbera.Comm.Devices;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    /// <summary>
    /// 任务导入助手页面
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_EmbedToolViewModel_APCTaskImport")]
    public partial class HomePageViewModel : EmbedToolViewModel
    {
        #region 视图模型初始化函数

        /// <summary>
        /// 视图显示器
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// 软件界面图片
        /// </summary>
        private string _SoftwarePicture = null;

        /// <summary>
        /// 是否未选择设备
        /// </summary>
        private bool _IsNotSelectedDevice = true;

        /// <summary>
        /// 是否已选择设备
        /// </summary>
        private bool _IsSelectedDevice = false;

        /// <summary>
        /// 扫描到的设备
        /// </summary>
        private ConSTBaseDevice _ScanedDevice = null;

        /// <summary>
        /// 光标状态
        /// </summary>
        private Cursor _CursorStatus = Cursors.Arrow;

        /// <summary>
        /// 是否正在读取数据
        /// </summary>
        private bool _IsReadingData = false;

        /// <summary>
        /// 读取设备状态
        /// </summary>
        private string _ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");

        /// <summary>
        /// 扫描到的设备名
        /// </summary>
        private string _Name = null;

        /// <summary>
        /// 扫描到的设备序列号
        /// </summary>
        private string _SN = null;

        /// <summary>
        /// 扫描到的设备版本号
        /// </summary>
        private string _Version = null;

        /// <summary>
        /// 标定器任务
        /// </summary>
        private ObservableCollection<ScanedUUTData> _UUTTypeList = new ObservableCollection<ScanedUUTData>();

        /// <summary>
        /// 检定规程类型
        /// </summary>
        private ScanedUUTData _SelectedUUTType = new ScanedUUTData();

        /// <summary>
        /// 已选定的任务
        /// </summary>
        private ScanedTask _SelectedScanedTask = null;

        /// <summary>
        /// 是否选定任务
        /// </summary>
        private bool _IsSelectedTask = false;

        /// <summary>
        /// 是否可点击导入按钮
        /// </summary>
        private bool _IsEnableImport = false;

        /// <summary>
        /// 是否可选择设备
        /// </summary>
        private bool _IsEnableSelect = false;

        /// <summary>
        /// 读取数据线程
        /// </summary>
        private Thread thrReadData = null;

        /// <summary>
        /// 检定规程类型集合
        /// </summary>
        private ObservableCollection<UUTType> uutTypeList = new ObservableCollection<UUTType>();

        /// <summary>
        /// 自动扫库命令
        /// </summary>
        public IDelegateCommand AutoScanCommand
        {
            // Assigned once in the constructor to AutoScan, which opens the scan dialog and starts
            // a read when the dialog succeeds.
            get;
            private set;
        }

        /// <summary>
        /// 导入命令
        /// </summary>
        public IDelegateCommand ImportCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 设置命令
        /// </summary>
        public IDelegateCommand SettingCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 退出命令
        /// </summary>
        public IDelegateCommand ExitCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 停止扫库命令
        /// </summary>
        public IDelegateCommand StopScanCommand
        {
            // Runs StopScan, which aborts a running read thread and restores the idle state of the
            // page.
            get;
            private set;
        }

        /// <summary>
        /// 选择设备命令
        /// </summary>
        public IDelegateCommand SelecteGaugeCommand
        {
            // Runs SelecteGauge, which first checks that the connected device still reports the
            // stored serial number before offering gauge selection.
            get;
            private set;
        }

        #endregion

        #region 视图模型属性

        /// <summary>
        /// 软件界面图片
        /// </summary>
        public string SoftwarePicture
        {
            get
            {
                // Holds the image path that the constructor builds from the company name.
                return _SoftwarePicture;
            }
            set
            {
                SetPropertyValue(ref _SoftwarePicture, value, "SoftwarePicture");
            }
        }

        /// <summary>
        /// 是否未选择设备
        /// </summary>
        public bool IsNotSelectedDevice
        {
            get
            {
                return _IsNotSelectedDevice;
            }
            set
            {
                // Setting this flag also sets IsSelectedDevice to its inverse and recomputes
                // IsEnableSelect, so code only needs to set this one flag to switch the page
                // between its device and no-device states.
                SetPropertyValue(ref _IsNotSelectedDevice, value, "IsNotSelectedDevice");
                // Keeps the pair of opposite flags in step so the view can bind to either one
                // without a converter.
                IsSelectedDevice = !IsNotSelectedDevice;
                // Selection is allowed only with a device and no read running. For example,
                // setting this to false while IsReadingData is false gives IsSelectedDevice true
                // and IsEnableSelect true; the same call during a read gives IsEnableSelect false.
                IsEnableSelect = IsSelectedDevice && !IsReadingData;
            }
        }

        /// <summary>
        /// 是否已选择设备
        /// </summary>
        public bool IsSelectedDevice
        {
            get
            {
                return _IsSelectedDevice;
            }
            set
            {
                SetPropertyValue(ref _IsSelectedDevice, value, "IsSelectedDevice");
            }
        }

        /// <summary>
        /// 扫描到的设备
        /// </summary>
        public ConSTBaseDevice ScanedDevice
        {
            get
            {
                return _ScanedDevice;
            }
            set
            {
                SetPropertyValue(ref _ScanedDevice, value, "ScanedDevice");
            }
        }

        /// <summary>
        /// 光标状态
        /// </summary>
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
        ///是否正在读取数据
        /// </summary>
        public bool IsReadingData
        {
            get
            {
                return _IsReadingData;
            }
            set
            {
                // This setter changes only the status text and cursor. It does not touch
                // IsEnableSelect or IsEnableImport, so every place that sets IsReadingData
                // recomputes those two flags on the next lines.
                SetPropertyValue(ref _IsReadingData, value, "IsReadingData");
                // Picks the localized "reading" or "read finished" text, so the status label
                // follows the flag with no separate assignment.
                ReadingStatus = IsReadingData ? LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA") : LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                // Shows the wait cursor for the whole read. The worker thread's finally block
                // turns it back to the arrow.
                CursorStatus = IsReadingData ? Cursors.Wait : Cursors.Arrow;
            }
        }

        /// <summary>
        /// 读取设备状态
        /// </summary>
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

        /// <summary>
        /// 扫描到的设备名
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                SetPropertyValue(ref _Name, value, "Name");
            }
        }

        /// <summary>
        /// 扫描到的设备序列号
        /// </summary>
        public string SN
        {
            get
            {
                return _SN;
            }
            set
            {
                // Filled from the device on the read thread. SelecteGauge later compares it with a
                // fresh reading to detect that a different device was plugged in.
                SetPropertyValue(ref _SN, value, "SN");
            } 
        }

        /// <summary>
        /// 扫描到的设备版本号
        /// </summary>
        public string Version
        {
            get
            {
                return _Version;
            }
            set
            {
                SetPropertyValue(ref _Version, value, "Version");
            }
        }

        /// <summary>
        /// 标定器任务
        /// </summary>
        public ObservableCollection<ScanedUUTData> UUTTypeList
        {
            get
            {
                return _UUTTypeList;
            }
            set
            {
                // Resets give this property a new collection instead of clearing the old one.
                // Bindings then follow the new instance through the change notification, and the
                // read thread adds to whichever instance is current when its dispatcher call runs.
                SetPropertyValue(ref _UUTTypeList, value, "UUTTypeList");
            }
        }

        /// <summary>
        /// 被选定的检定规程类型
        /// </summary>
        public ScanedUUTData SelectedUUTType
        {
            get
            {
                return _SelectedUUTType;
            }
            set
            {
                // The read thread sets this to the most recently added category. After a read, the
                // last enabled category that had tasks is therefore the one selected.
                SetPropertyValue(ref _SelectedUUTType, value, "SelectedUUTType");
            }
        }

        /// <summary>
        /// 已选定的任务
        /// </summary>
        public ScanedTask SelectedScanedTask
        {
            get
            {
                return _SelectedScanedTask;
            }
            set
            {
                SetPropertyValue(ref _SelectedScanedTask, value, "SelectedScanedTask");
            }
        }

        /// <summary>
        /// 是否选定任务
        /// </summary>
        public bool IsSelectedTask
        {
            get
            {
                return _IsSelectedTask;
            }
            set
            {
                // Maintained by TaskSelectionMethod. It is true while at least one task in any
                // category is ticked.
                SetPropertyValue(ref _IsSelectedTask, value, "IsSelectedTask");
            }
        }

        /// <summary>
        /// 是否可点击导入按钮
        /// </summary>
        public bool IsEnableImport
        {
            get
            {
                return _IsEnableImport;
            }
            set
            {
                // Kept equal to "no read running and some task selected" by each method that
                // changes either input.
                SetPropertyValue(ref _IsEnableImport, value, "IsEnableImport");
            }
        }

        /// <summary>
        /// 是否可选择设备
        /// </summary>
        public bool IsEnableSelect
        {
            get
            {
                return _IsEnableSelect;
            }
            set
            {
                SetPropertyValue(ref _IsEnableSelect, value, "IsEnableSelect");
            }
        }

        #endregion

        #region 视图模型重写函数

        /// <summary>
        /// 重写视图从资源名
        /// </summary>
        public override string View
        {
            get
            {
                // Resource name of the view that hosts this view model. It must match the view's
                // full type name, or the view cannot be resolved.
                return "Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant.HomePageView";
            }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public HomePageViewModel()
        {
            //页面初始化
            SoftwarePicture = "pack://application:,,,/ ACal;component/skin/Loading/{0}.jpg".FormatWith(ACalProductInfo.Company);
            // Each command is bound to a method of this class. The commands are created once and
            // never replaced, so bindings never need a change notification for them.
            AutoScanCommand = new DelegateCommand(AutoScan);
            ImportCommand = new DelegateCommand(Import);
            SettingCommand = new DelegateCommand(Setting);
            // Uses the generic command so the CancelEventArgs passed as the command parameter
            // reach Exit.
            ExitCommand = new DelegateCommand<CancelEventArgs>(Exit);
            StopScanCommand = new DelegateCommand(StopScan);
            SelecteGaugeCommand = new DelegateCommand(SelecteGauge);
            // Clears the port name so that GetCalibratorTaskData sees no device until a dialog
            // stores one. Its empty check relies on this reset.
            GlobalParam.Instance.SerialPortName = string.Empty;
            // The prefix is read only when the INI file exists. Otherwise GlobalParam keeps
            // whatever prefix it already had.
            if (File.Exists(Cal2FileSystem.Instance.ImportTaskAssistFile))
            {
                GlobalParam.Instance.Prefix = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Prefix");
            }
        }

        #endregion

        #region 内部函数

        /// <summary>
        /// 停止扫库
        /// </summary>
        public void StopScan()
        {
            //终止读取线程
            try
            {
                // Aborting raises ThreadAbortException inside the worker, whose own handler
                // ignores it and whose finally block also closes the device. Any exception from
                // Abort itself is swallowed by the empty catch below.
                if (IsReadingData) { thrReadData.Abort(); }
            }
            catch { }//不做任何处理
            finally
            {
                // Closes the device and resets the same flags as the worker's finally block, so
                // the page becomes idle at once without waiting for the thread to unwind.
                if (ScanedDevice != null)
                    ScanedDevice.Close();
                IsReadingData = false;
                // Recomputed after IsReadingData changes, because that setter updates only the
                // status text and cursor.
                IsEnableSelect = IsSelectedDevice && !IsReadingData;
                IsEnableImport = !IsReadingData && IsSelectedTask;
            }
        }

        /// <summary>
        /// 任务选择
        /// </summary>
        public void TaskSelectionMethod()
        {
            // Called through each ScanedTask's TaskSelectedChanged event. It scans every category
            // and stops at the first ticked task. For example, if only the third task of the
            // second category is ticked, the scan reaches it and sets IsSelectedTask to true.
            foreach (var uut in UUTTypeList)
            {
                foreach (var scanedTask in uut.ScanedUUTTaskList)
                {
                    if (scanedTask.IsSelected)
                    {
                        // One ticked task is enough. Import still stays disabled while a read is
                        // running.
                        IsSelectedTask = true;
                        IsEnableImport = !IsReadingData && IsSelectedTask;
                        return;
                    }
                }
            }
            // Reached when no task is ticked, including when UUTTypeList is empty or every
            // category has no tasks.
            IsSelectedTask = false;
            IsEnableImport = !IsReadingData && IsSelectedTask;
        }

        /// <summary>
        /// 选择设备
        /// </summary>
        public void SelecteGauge()
        {
            // Without a device from an earlier read there is nothing to compare, so the click does
            // nothing.
            if (ScanedDevice == null)
            {
                return;
            }
            else
            {
                //防止未为一台设备时出错
                try
                {
                    //如果点击按钮时连接设备的序列号和原有设备的序列号不一致包含，跳出
                    string tempSN = (ScanedDevice as APCBase).GetSN();
                    // The check uses containment rather than equality. A fresh serial number that
                    // includes the stored one counts as the same device.
                    if (!tempSN.Contains(SN))
                    {
                        //提示更换设备
                        ACalMessageBox.ShowInfo
                        (
                            LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_EXCHANGEDEVICE")
                        );
                        // Setting this to true also clears IsSelectedDevice and IsEnableSelect.
                        // The new collection and the empty selection remove the tasks read from
                        // the old device.
                        IsNotSelectedDevice = true;
                        UUTTypeList = new ObservableCollection<ScanedUUTData>();
                        SelectedUUTType = new ScanedUUTData();
                        //关闭串口
                        try
                        {
                            // Releases the serial port so a new scan can open it. Errors while
                            // closing are ignored because the page is being reset anyway.
                            ScanedDevice.CommInstance.Close();
                            ScanedDevice.CommInstance.Dispose();
                        }
                        catch { }//不做任何处理
                        return;
                    }
                    // Shown modally. The dialog is expected to store the chosen port settings in
                    // GlobalParam before it returns.
                    GaugeSelectionViewModel gaugeSelectionViewModel = new GaugeSelectionViewModel();
                    //连线过设备
                    bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant.GaugeSelectionView", gaugeSelectionViewModel);
                    //关闭串口
                    try
                    {
                        // The port must be closed before GetCalibratorTaskData creates a new
                        // connection on the port named in GlobalParam.
                        ScanedDevice.CommInstance.Close();
                        ScanedDevice.CommInstance.Dispose();
                    }
                    catch { }//不做任何处理
                    // A null dialog result makes this cast throw InvalidOperationException. The
                    // outer catch handles it like a device change.
                    GetCalibratorTaskData((bool)result);
                }
                catch
                {
                    //提示更换设备
                    ACalMessageBox.ShowInfo
                    (
                        LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_EXCHANGEDEVICE")
                    );
                    // Any failure in the block above resets the page to its no-device state, the
                    // same way as a serial number mismatch.
                    IsNotSelectedDevice = true;
                    UUTTypeList = new ObservableCollection<ScanedUUTData>();
                    SelectedUUTType = new ScanedUUTData();
                }
            }
        }

        /// <summary>
        /// 自动扫库
        /// </summary>
        public void AutoScan()
        {
            ScanDeviceViewModel scanDeviceViewModel = new ScanDeviceViewModel();
            // Shows the device scan dialog modally. Its result decides whether a read starts.
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant.ScanDeviceView", scanDeviceViewModel);
            // A null dialog result makes this cast throw InvalidOperationException. No catch
            // exists in this method, so the exception leaves AutoScan.
            GetCalibratorTaskData((bool)result);
        }

        /// <summary>
        /// 获取标定器任务
        /// </summary>
        /// <param name="result1"></param>
        public void GetCalibratorTaskData(bool result1)
        {
            // This try covers only the setup on the calling thread. Exceptions inside the read
            // thread are handled by the thread's own handlers.
            try
            {
                // A cancelled or failed dialog leaves the page exactly as it was.
                if (result1)
                {
                    // The dialogs fill the port name. An empty name means no device was found, and
                    // the else branch marks the page as having no device.
                    if (!string.IsNullOrEmpty(GlobalParam.Instance.SerialPortName))
                    {
                        // Order matters here. Clearing IsNotSelectedDevice while IsReadingData is
                        // still false sets IsEnableSelect to true. Setting IsReadingData next and
                        // recomputing the flag turns selection off again for the length of the
                        // read.
                        IsNotSelectedDevice = false;
                        IsReadingData = true;
                        IsEnableSelect = IsSelectedDevice && !IsReadingData;
                        IsEnableImport = !IsReadingData && IsSelectedTask;
                        // Gives the view new, empty category and selection objects, so tasks from
                        // an earlier read disappear before the new ones arrive.
                        UUTTypeList = new ObservableCollection<ScanedUUTData>();
                        SelectedUUTType = new ScanedUUTData();
                        //是否机械压力表
                        bool IsSelectedDial = false;
                        //是否数字压力表
                        bool IsSelectedDigital = false;
                        //是否压力变送器
                        bool IsSelectedTransmitter = false;
                        //是否压力开关
                        bool IsSelectedSwitch = false;
                        //是否IP转换器
                        bool IsSelectedIPconverter = false;
                        IsNotSelectedDevice = false;
                        // If the INI file is missing, every category flag stays false and the
                        // thread reads only the device's name, serial number and version.
                        try
                        {
                            if (File.Exists(Cal2FileSystem.Instance.ImportTaskAssistFile))
                            {
                                // bool.Parse throws on a missing or non-boolean value, and the
                                // empty catch then stops parsing. Flags read before the bad key
                                // keep their values. For example, a bad IsSelectedTransmitter
                                // keeps Dial and Digital as read and leaves Transmitter, Switch
                                // and IPconverter false.
                                IsSelectedDial = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedDial"));
                                IsSelectedDigital = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedDigital"));
                                IsSelectedTransmitter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedTransmitter"));
                                IsSelectedSwitch = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedSwitch"));
                                IsSelectedIPconverter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedIPConverter"));
                            }
                        }
                        catch { }
                        // The lambda captures the five local category flags. Changing the INI file
                        // after this point does not affect a running read.
                        thrReadData = new Thread(() =>
                        {
                            try
                            {
                            CommSettings commSetting = null;
                            // Builds the serial settings from the port, baud rate, data bits, stop
                            // bits and parity stored in GlobalParam by the dialogs.
                            commSetting = new Selbera.Comm.Core.SerialPortCommSettings
                                               (
                                                   GlobalParam.Instance.SerialPortName,
                                                   GlobalParam.Instance.Baudrate,
                                                   GlobalParam.Instance.DataByte,
                                                   GlobalParam.Instance.StopByte,
                                                   GlobalParam.Instance.Parity
                                               );
                            // The device is created on the worker thread and stored in
                            // ScanedDevice, where StopScan and SelecteGauge reach it later.
                            ScanedDevice = new APCBase(commSetting);
                            Name = (ScanedDevice as APCBase).GetName();
                            SN = (ScanedDevice as APCBase).GetSN();
                            // GetVersion returns a task, and .Result blocks the worker thread
                            // until the reply arrives.
                            Version = (ScanedDevice as APCBase).GetVersion().Result;
                            // The retry count is set after the identity reads, so it applies to
                            // the task-count and task reads that follow.
                            ScanedDevice.RetryCount = 3;
                            //如果包含机械压力表
                            if (IsSelectedDial)
                            {
                                //获取机械压力表任务总数
                                int taskCount = (ScanedDevice as APCBase).GetTaskCount(TaksType.DialPressureGauge).Result;
                                //如果存在机械压力表任务
                                if (taskCount > 0)
                                {
                                    //初始化检定规程类型
                                    ScanedUUTData uutDataTemp = new ScanedUUTData();
                                    // Each category gets its own fixed UUTTypeID and resource key.
                                    // Its display name is resolved here from that key.
                                    uutDataTemp.ScanedUUTType.UUTTypeID = 100100;
                                    uutDataTemp.ScanedUUTType.ResxName = "TASKIMPORTASSISTANT_DIALPRESSUREGAUGE";
                                    uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DIALPRESSUREGAUGE");
                                    // ObservableCollection changes bound to WPF must run on the
                                    // dispatcher thread, so every add is sent through
                                    // DispatcherInvoke. A category is added before its tasks are
                                    // read, so it shows up empty first.
                                    DispatcherInvoke(new Action(() =>
                                    {
                                        UUTTypeList.Add(uutDataTemp);
                                        SelectedUUTType = UUTTypeList[UUTTypeList.Count - 1];
                                    }));
                                    // Device task numbers start at 1. Loop index 0 asks for task 1
                                    // and stores SequenceNumber 1, and a taskCount of 5 reads
                                    // tasks 1 to 5.
                                    for (int i = 0; i < taskCount; i++)
                                    {
                                        //获取机械压力表任务状态
                                        Task task = (ScanedDevice as APCBase).GetTask(TaksType.DialPressureGauge, i + 1).Result;
                                        ScanedTask scanedTaskTemp = new ScanedTask();
                                        scanedTaskTemp.TaskData = task;
                                        // Subscribing means that ticking this task in the view
                                        // re-runs TaskSelectionMethod, which keeps IsSelectedTask
                                        // and IsEnableImport current.
                                        scanedTaskTemp.TaskSelectedChanged += new ScanedTask.SelectionChanged(TaskSelectionMethod);
                                        scanedTaskTemp.IsSelected = false;
                                        scanedTaskTemp.SequenceNumber = i + 1;
                                        // ReadDialData fills this same instance, so its return
                                        // value is not needed here.
                                        ReadDialData(scanedTaskTemp);
                                        // scanedTaskTemp is declared inside the loop body, so each
                                        // queued delegate captures its own task and not the last
                                        // one read.
                                        DispatcherInvoke(new Action(() =>
                                        {
                                            uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);
                                        }));
                                    }
                                }
                            }
                            //如果包含数字压力表
                            if (IsSelectedDigital)
                            {
                                //获取数字压力表任务总数
                                int taskCount = (ScanedDevice as APCBase).GetTaskCount(TaksType.DigitalPressureGauge).Result;
                                //如果存在数字压力表任务
                                if (taskCount > 0)
                                {
                                    //初始化检定规程类型
                                    ScanedUUTData uutDataTemp = new ScanedUUTData();
                                    uutDataTemp.ScanedUUTType.UUTTypeID = 100200;
                                    uutDataTemp.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE";
                                    uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
                                    DispatcherInvoke(new Action(() =>
                                    {
                                        UUTTypeList.Add(uutDataTemp);
                                        SelectedUUTType = UUTTypeList[UUTTypeList.Count - 1];
                                    }));
                                    for (int i = 0; i < taskCount; i++)
                                    {
                                        //获取数字压力表任务状态
                                        Task task = (ScanedDevice as APCBase).GetTask(TaksType.DigitalPressureGauge, i + 1).Result;
                                        ScanedTask scanedTaskTemp = new ScanedTask();
                                        scanedTaskTemp.TaskData = task;
                                        scanedTaskTemp.TaskSelectedChanged += new ScanedTask.SelectionChanged(TaskSelectionMethod);
                                        scanedTaskTemp.IsSelected = false;
                                        scanedTaskTemp.SequenceNumber = i + 1;
                                        // Assigns the returned instance before it is queued, so
                                        // the delegate adds whatever task the reader returns.
                                        scanedTaskTemp = ReadDigitalData(scanedTaskTemp);
                                        DispatcherInvoke(new Action(() =>
                                        {
                                            uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);
                                        }));
                                    }
                                }
                            }
                            //如果包含压力变送器
                            if (IsSelectedTransmitter)
                            {
                                //获取压力变送器任务总数
                                int taskCount = (ScanedDevice as APCBase).GetTaskCount(TaksType.PressureTransmitter).Result;
                                //如果存在压力变送器任务
                                if (taskCount > 0)
                                {
                                    //初始化检定规程类型
                                    ScanedUUTData uutDataTemp = new ScanedUUTData();
                                    uutDataTemp.ScanedUUTType.UUTTypeID = 100300;
                                    uutDataTemp.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURETRANSMITTER";
                                    uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
                                    DispatcherInvoke(new Action(() =>
                                    {
                                        UUTTypeList.Add(uutDataTemp);
                                        SelectedUUTType = UUTTypeList[UUTTypeList.Count - 1];
                                    }));
                                    for (int i = 0; i < taskCount; i++)
                                    {
                                        //获取压力变送器任务状态
                                        Task task = (ScanedDevice as APCBase).GetTask(TaksType.PressureTransmitter, i + 1).Result;
                                        ScanedTask scanedTaskTemp = new ScanedTask();
                                        scanedTaskTemp.TaskData = task;
                                        scanedTaskTemp.TaskSelectedChanged += new ScanedTask.SelectionChanged(TaskSelectionMethod);
                                        scanedTaskTemp.IsSelected = false;
                                        scanedTaskTemp.SequenceNumber = i + 1;
                                        scanedTaskTemp = ReadTransmitterData(scanedTaskTemp);
                                        DispatcherInvoke(new Action(() =>
                                        {
                                            uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);
                                        }));
                                    }
                                }
                            }
                            //如果包含压力开关
                            if (IsSelectedSwitch)
                            {
                                //获取压力开关任务总数
                                int taskCount = (ScanedDevice as APCBase).GetTaskCount(TaksType.PressureSwitches).Result;
                                //如果存在压力开关任务
                                if (taskCount > 0)
                                {
                                    //初始化检定规程类型
                                    ScanedUUTData uutDataTemp = new ScanedUUTData();
                                    uutDataTemp.ScanedUUTType.UUTTypeID = 100400;
                                    uutDataTemp.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURESWITCHES";
                                    uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");
                                    DispatcherInvoke(new Action(() =>
                                    {
                                        UUTTypeList.Add(uutDataTemp);
                                        SelectedUUTType = UUTTypeList[UUTTypeList.Count - 1];
                                    }));
                                    for (int i = 0; i < taskCount; i++)
                                    {
                                        //获取压力开关任务状态
                                        Task task = (ScanedDevice as APCBase).GetTask(TaksType.PressureSwitches, i + 1).Result;
                                        ScanedTask scanedTaskTemp = new ScanedTask();
                                        scanedTaskTemp.TaskData = task;
                                        scanedTaskTemp.TaskSelectedChanged += new ScanedTask.SelectionChanged(TaskSelectionMethod);
                                        scanedTaskTemp.IsSelected = false;
                                        scanedTaskTemp.SequenceNumber = i + 1;
                                        ReadSwitchData(scanedTaskTemp);
                                        DispatcherInvoke(new Action(() =>
                                        {
                                            uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);
                                        }));
                                    }
                                }
                            }
                            //如果包含IP转换器
                            if (IsSelectedIPconverter)
                            {
                                //获取IP转换器任务总数
                                int taskCount = (ScanedDevice as APCBase).GetTaskCount(TaksType.IPConverters).Result;
                                //如果存在IP转换器任务
                                if (taskCount > 0)
                                {
                                    //初始化检定规程类型
                                    ScanedUUTData uutDataTemp = new ScanedUUTData();
                                    // Same steps as the other categories, with this category's own
                                    // ID, resource key and task type.
                                    uutDataTemp.ScanedUUTType.UUTTypeID = 1001100;
                                    uutDataTemp.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_IPCONVERTERS";
                                    uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");
                                    DispatcherInvoke(new Action(() =>
                                    {
                                        UUTTypeList.Add(uutDataTemp);
                                        SelectedUUTType = UUTTypeList[UUTTypeList.Count - 1];
                                    }));
                                    for (int i = 0; i < taskCount; i++)
                                    {
                                        //获取IP转换器任务状态
                                        Task task = (ScanedDevice as APCBase).GetTask(TaksType.IPConverters, i + 1).Result;
                                        ScanedTask scanedTaskTemp = new ScanedTask();
                                        scanedTaskTemp.TaskData = task;
                                        scanedTaskTemp.TaskSelectedChanged += new ScanedTask.SelectionChanged(TaskSelectionMethod);
                                        scanedTaskTemp.IsSelected = false;
                                        scanedTaskTemp.SequenceNumber = i + 1;
                                        ReadIPConverterData(scanedTaskTemp);
                                        DispatcherInvoke(new Action(() =>
                                        {
                                            uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);
                                        }));
                                    }
                                }
                            }
                            }
                            catch (ThreadAbortException)
                            {
                            }
                            catch (Exception ex)
                            {
                                // An abort from StopScan lands in the empty ThreadAbortException
                                // handler above and is not logged. Any other failure is logged and
                                // ends the read, and categories and tasks already added stay in
                                // the view.
                                Cal2Logger.Instance.Exception(ex);
                            }
                            finally
                            {
                            // Runs when the read ends. Clearing the reading flag resets the status
                            // text and cursor and re-enables Select and Import as appropriate.
                            if (ScanedDevice != null)
                                ScanedDevice.Close();
                            IsReadingData = false;
                            IsEnableSelect = IsSelectedDevice && !IsReadingData;
                            IsEnableImport = !IsReadingData && IsSelectedTask;
                            }
                        });
                        // A background thread does not keep the process alive if the application
                        // exits during a read.
                        thrReadData.IsBackground = true;
                        thrReadData.Start();
                    }
                    else
                    {
                        // No port was chosen, so the page returns to its no-device state and
                        // Select is disabled through the setter cascade.
                        IsNotSelectedDevice = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs failures during setup. Flags set before the failure keep their values,
                // since there is no reset here.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 读取机械压力表数据
        /// </summary>
        /// <param name="scanedTaskTemp"></param>
        public ScanedTask ReadDialData(ScanedTask scanedTaskTemp)
        {
            // The status is switched on as an integer. Any value other than 0, 1 or 2 marks the
            // task as not executed and reads no measurement data.
            switch ((int)scanedTaskTemp.TaskData.Status)
            {
                //如果任务已执行完毕
                case 0:
                    // The boolean picks which set of results ReadDialDataFoundLeft reads. True
                    // fills the as-found list, which the next line wraps.
                    ReadDialDataFoundLeft(scanedTaskTemp, true);
                    // A ListCollectionView over the list lets the view show rows grouped by cycle
                    // without copying the data.
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);
                    // Clearing first guarantees exactly one grouping, by CycleIndex, on the new
                    // view.
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                //如果任务只有示值误差测试
                case 1:
                    // False reads the as-left results, the only set this status has.
                    ReadDialDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                //如果任务执行到一半
                case 2:
                    // This status needs both sets. For example, status 2 reads the as-found list
                    // with true, then the as-left list with false, and builds two grouped views.
                    ReadDialDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    ReadDialDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                default:
                    // Unexecuted tasks show this localized text where the calibration date would
                    // go. Their grouped views stay unset.
                    scanedTaskTemp.CalDateBinding = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                    break;
            }
            // Returns the same instance it was given, which has been filled in place.
            return scanedTaskTemp;
        }

        #endregion
    }
}
