/*
 * Backs a WPF dialog that reads calibration tasks stored on a connected calibrator and lets the
 * user select, delete or clear them. The constructor opens the device once to read its name,
 * serial number and version, then closes it. Choosing a gauge or finishing an auto scan calls
 * GetCalibratorTaskData. That method starts a background thread which reads each enabled task
 * type, builds one ScanedUUTData group per type with tasks, and adds groups and tasks to
 * UUTTypeList through DispatcherInvoke. The flags IsReadingData, IsSelectedDevice and
 * IsSelectedTask are recombined after each step into IsEnableSelect and IsEnableImport, which gate
 * the view's controls.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Data;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.APC;
using Selbera.Comm.Devices;
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Commands bound by the view. Each is created once in the constructor and wired to its
        /// handler. ExitCommand is the only one that takes a parameter, a CancelEventArgs.
        /// </summary>
        public IDelegateCommand AutoScanCommand { get; private set; }
        public IDelegateCommand ImportCommand { get; private set; }
        public IDelegateCommand SettingCommand { get; private set; }
        public IDelegateCommand ExitCommand { get; private set; }
        public IDelegateCommand StopScanCommand { get; private set; }
        public IDelegateCommand SelecteGaugeCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand DeleteAllTaskInstrumentCommand { get; private set; }
        /// <summary>
        /// 是否未选择仪器
        /// </summary>
        private bool _IsNotSelectedDevice = true;
        /// <summary>
        /// The setter also sets IsSelectedDevice to the opposite value and recomputes
        /// IsEnableSelect, so selection state should change through this property. For example,
        /// setting false while IsReadingData is false makes IsSelectedDevice true and
        /// IsEnableSelect true.
        /// </summary>
        public bool IsNotSelectedDevice
        {
            get
            {
                return _IsNotSelectedDevice;
            }

            set
            {
                SetPropertyValue(ref _IsNotSelectedDevice, value, "IsNotSelectedDevice");
                IsSelectedDevice = !IsNotSelectedDevice;
                IsEnableSelect = IsSelectedDevice && !IsReadingData;
            }
        }
        /// <summary>
        /// 是否已选择仪器
        /// </summary>
        private bool _IsSelectedDevice = false;
        /// <summary>
        /// Kept as the inverse of IsNotSelectedDevice by that property's setter. Setting this one
        /// directly updates neither IsNotSelectedDevice nor IsEnableSelect.
        /// </summary>
        public bool IsSelectedDevice
        {
            get { return _IsSelectedDevice; }
            set { SetPropertyValue(ref _IsSelectedDevice, value, "IsSelectedDevice"); }
        }
        /// <summary>
        /// 当前扫描到的仪器
        /// </summary>
        private ConSTBaseDevice _ScanedDevice;
        /// <summary>
        /// The device handle that every device operation in this class uses. It is created in the
        /// constructor and opened by SelecteGauge. The reader thread, DeleteTask, ClearTasks and
        /// StopScan close it. When the constructor fails to create it, it stays null and
        /// SelecteGauge reports that no device was scanned.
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
        /// 光标
        /// </summary>
        private Cursor _CursorStatus = Cursors.Arrow;
        /// <summary>
        /// Bound by the view; IsReadingData switches it between the wait cursor and the arrow.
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
        private bool _IsReadingData = false;
        /// <summary>
        /// The setter also switches ReadingStatus and CursorStatus, so one assignment changes the
        /// view between its reading and finished look. It does not recompute IsEnableSelect or
        /// IsEnableImport, which is why callers recompute both right after assigning it.
        /// </summary>
        public bool IsReadingData
        {
            get
            {
                return _IsReadingData;
            }
            set
            {
                SetPropertyValue(ref _IsReadingData, value, "IsReadingData");
                ReadingStatus = IsReadingData ? LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA") : LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                CursorStatus = IsReadingData ? Cursors.Wait : Cursors.Arrow;
            }
        }

        /// <summary>
        /// 正在读取的状态字符串
        /// </summary>
        private string _ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");
        /// <summary>
        /// Starts as the reading text, and the IsReadingData setter replaces it with the reading or
        /// finished text.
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
        /// 仪器扫描到的测试项目类型
        /// </summary>
        private ObservableCollection<ScanedUUTData> _UUTTypeList = new ObservableCollection<ScanedUUTData>();
        /// <summary>
        /// Holds one group per device task type that had at least one task at the last read.
        /// GetCalibratorTaskData and a successful clear-all replace it with a new empty collection,
        /// and the property change notification rebinds the view to the new instance.
        /// </summary>
        public ObservableCollection<ScanedUUTData> UUTTypeList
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
        /// <summary>
        /// 选中的测试项目类型
        /// </summary>
        private ScanedUUTData _SelectedUUTType = new ScanedUUTData();
        /// <summary>
        /// During a read it is set to the most recently added group, so the view moves to the
        /// newest type. It is reset to a fresh empty instance before each read.
        /// </summary>
        public ScanedUUTData SelectedUUTType
        {
            get
            {
                return _SelectedUUTType;
            }

            set
            {
                SetPropertyValue(ref _SelectedUUTType, value, "SelectedUUTType");
            }
        }
        /// <summary>
        /// 选中的任务
        /// </summary>
        private ScanedTask _SelectedScanedTask;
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
        /// 用于存放已选中任务的列表
        /// </summary>
        ObservableCollection<ScanedTask> _SelectTasks;
        /// <summary>
        /// Used by DeleteTask as a scratch list. It is replaced for each type group and collects
        /// the tasks whose device deletion succeeded, and those tasks are then removed from that
        /// group's list.
        /// </summary>
        public ObservableCollection<ScanedTask> SelectTasks
        {
            get
            {
                return _SelectTasks;
            }

            set
            {
                SetPropertyValue(ref _SelectTasks, value, "SelectTasks");
            }
        }

        private bool _IsSelectedTask;
        /// <summary>
        /// True when any task in any group is selected. TaskSelectionMethod keeps it current, and
        /// each ScanedTask calls that method through its TaskSelectedChanged event.
        /// </summary>
        public bool IsSelectedTask
        {
            get { return _IsSelectedTask; }
            set
            {
                SetPropertyValue(ref _IsSelectedTask, value, "IsSelectedTask");
            }
        }

        /// <summary>
        /// 是否可以导入仪器
        /// </summary>
        private bool _IsEnableImport = false;
        /// <summary>
        /// Always assigned as !IsReadingData &amp;&amp; IsSelectedTask, recomputed wherever either
        /// input changes.
        /// </summary>
        public bool IsEnableImport
        {
            get
            {
                return _IsEnableImport;
            }
            set
            {
                SetPropertyValue(ref _IsEnableImport, value, "IsEnableImport");
            }
        }
        /// <summary>
        /// 是否可以选择其他检测校准仪器
        /// </summary>
        private bool _IsEnableSelect = false;
        /// <summary>
        /// Always assigned as IsSelectedDevice &amp;&amp; !IsReadingData, recomputed wherever
        /// either input changes.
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
        // UI visualization service
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// Wires the commands, clears the shared serial port name, and loads the task prefix from
        /// the import settings file when that file exists. It then creates the device from
        /// comSetting and reads its identity. Any exception there is swallowed, so a failure leaves
        /// ScanedDevice null if creation threw, or leaves Name, SN or Version unset if a later read
        /// threw.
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
            // GlobalParam is a shared singleton, so this resets the port name for every reader of
            // it, not only this dialog.
            GlobalParam.Instance.SerialPortName = string.Empty;
            //初始化导入配置文件
            if (System.IO.File.Exists(Cal2FileSystem.Instance.ImportTaskAssistFile))
            {
                GlobalParam.Instance.Prefix = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Prefix");
            }
            
            try
            {
                ScanedDevice = new APCBase(comSetting);
                Name = ScanedDevice.GetName();
                SN = ScanedDevice.GetSN();
                if (ScanedDevice is APCBase)
                {
                    // .Result blocks until the version reply arrives. The type test holds here
                    // because the device was just created as APCBase.
                    Version = (ScanedDevice as APCBase).GetVersion().Result;
                }
                // Closed after the identity read; SelecteGauge opens it again before the task data
                // is read.
                ScanedDevice.Close();
            }
            catch
            {

            }
        }
        /// <summary>
        /// 停止新扫描
        /// </summary>
        public void StopScan()
        {
            // Aborts the reader thread only while a read is flagged, and any exception from Abort
            // is ignored. The aborted thread catches ThreadAbortException and runs its own
            // finally, which also closes the device and clears the flags.
            try
            {
                if (IsReadingData)
                {
                    thrReadData.Abort();
                }
            }
            catch 
            {

            }
            finally
            {
                // Runs whether or not the abort succeeded, so the device is closed and the
                // controls are re-enabled from the current selection flags. Import is re-enabled
                // only when a task is still selected.
                if (this.ScanedDevice != null)
                    this.ScanedDevice.Close();
                IsReadingData = false;
                IsEnableSelect = IsSelectedDevice && !IsReadingData;
                IsEnableImport = !IsReadingData && IsSelectedTask;
            }
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        private void DeleteTask()
        {
            // Asks for confirmation, then walks every type group. For each selected task it
            // deletes the task on the device through TaskRefresh. Only tasks whose deletion
            // returned IsCorrect go into SelectTasks, and they are removed from the group after
            // that group's index loop finishes. The local list therefore keeps its indices while
            // the device deletions run.
            string errorTitle = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            string errorMsg = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE");
            bool isConfirmed = ACalMessageBox.ShowQuestion(errorTitle, errorMsg) == MessageBoxResult.Yes;
            //如果没警告之间退出，如果警告，看是否删除
            if (!isConfirmed) return;
            //删除任务项
            foreach (ScanedUUTData scanedUUTDataTemp in UUTTypeList)
            {
                //先清空选中任务队列
                SelectTasks =new ObservableCollection<ScanedTask>();

                //找到将所有选中项目依次添加到选中任务队列
                for (int i = 0; i < scanedUUTDataTemp.ScanedUUTTaskList.Count; i++)
                {
                    // i indexes the local list, which still contains the tasks already deleted on
                    // the device in this pass. TaskRefresh converts i into the matching device
                    // position.
                    if (scanedUUTDataTemp.ScanedUUTTaskList[i].IsSelected)
                    {
                        // Each gauge type maps to the device task type of the same kind. Selected
                        // tasks of any other type are neither deleted nor removed.
                        switch (scanedUUTDataTemp.ScanedUUTTaskList[i].TaskData.TaskingType)
                        {
                            case PressureGaugeType.Dial: //指针压力表
                                // Passes the group's count before any removal, so TaskRefresh can
                                // tell how many of this type the device has already lost.
                                bool result0 = TaskRefresh(TaksType.Dial, scanedUUTDataTemp.ScanedUUTTaskList.Count, i);
                                if (result0)
                                {
                                    SelectTasks.Add(scanedUUTDataTemp.ScanedUUTTaskList[i]);
                                }
                                break;
                            case PressureGaugeType.Digital: //数字压力表
                                bool result1 = TaskRefresh(TaksType.Digital, scanedUUTDataTemp.ScanedUUTTaskList.Count, i);
                                if (result1)
                                {
                                    SelectTasks.Add(scanedUUTDataTemp.ScanedUUTTaskList[i]);
                                }
                                break;
                            case PressureGaugeType.Transmitter://压力变送器
                                bool result2 = TaskRefresh(TaksType.Transmitter, scanedUUTDataTemp.ScanedUUTTaskList.Count, i);
                                if (result2)
                                {
                                    SelectTasks.Add(scanedUUTDataTemp.ScanedUUTTaskList[i]);
                                }
                                break;
                            case PressureGaugeType.Switch://压力开关
                                bool result3 = TaskRefresh(TaksType.Switch, scanedUUTDataTemp.ScanedUUTTaskList.Count, i);
                                if (result3)
                                {
                                    SelectTasks.Add(scanedUUTDataTemp.ScanedUUTTaskList[i]);
                                }
                                break;
                            case PressureGaugeType.IPConverter://IP转换器
                                bool result4 = TaskRefresh(TaksType.IPConverter, scanedUUTDataTemp.ScanedUUTTaskList.Count, i);
                                if (result4)
                                {
                                    SelectTasks.Add(scanedUUTDataTemp.ScanedUUTTaskList[i]);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }

                //添加任务后进行刷新
                ScanedDevice.Close();
                // Each task is checked for IsSelected again before it is removed from the group. A
                // task whose device deletion failed was never added to SelectTasks, so it stays
                // listed.
                foreach(ScanedTask scanedTaskTemp in SelectTasks)
                {
                    if(scanedTaskTemp.IsSelected)
                    {
                        scanedUUTDataTemp.ScanedUUTTaskList.Remove(scanedTaskTemp);
                    }
                }
            }
            //将选中任务队列移除后，再比较是否为多选
            TaskSelectionMethod();
        }
        /// <summary>
        /// 移除选中的任务后，遍历完所有选中项目依次添加到选中任务队列
        /// </summary>
        /// <param name="type"></param>
        /// <param name="originalCount"></param>
        /// <param name="selectIndex"></param>
        /// <returns></returns>
        private bool TaskRefresh(TaksType type, int originalCount, int selectIndex)
        {
            // Works out the one-based device position of a local entry. It reads the device's
            // current count for this type, treats the shortfall from originalCount as tasks
            // already deleted in this pass, and shifts the position down by that amount. Example:
            // 5 tasks listed, indices 1 and 3 selected. Index 1 sends 1+1-0=2. The device then
            // reports 4, so index 3 sends 3+1-1=3. The method returns the IsCorrect flag of the
            // delete reply and requires ScanedDevice to be a non-null APCBase.
            int lastNumber = (ScanedDevice as APCBase).GetTaskCount(type).Result;
            int deleteNum = originalCount - lastNumber;
            bool result1 = (ScanedDevice as APCBase).DeleteTask(type, (selectIndex + 1 - deleteNum)).IsCorrect;
            if (result1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 清空任务
        /// </summary>
        private void ClearTasks()
        {
            // After confirmation, asks the device to delete every task. Only a successful reply
            // clears the local groups and shows the success message. The groups are cleared only
            // when a device was selected, and that goes through IsNotSelectedDevice so the enable
            // flags follow. The device is closed whether or not the delete succeeded, but only
            // when ScanedDevice is not null.
            string errorTitle = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            string errorMsg = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETOCLEARTASK");
            string succTitle = LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_CLEARSUCCESS");
            bool result1 = ACalMessageBox.ShowQuestion(errorTitle, errorMsg) == MessageBoxResult.Yes;
            if (!result1) return;
            if (ScanedDevice != null)
            {
                bool result2 = (ScanedDevice as APCBase).DeleteAllTasks().IsCorrect;
                if (result2)
                {
                    if (IsSelectedDevice)
                    {
                        IsNotSelectedDevice = true;
                        UUTTypeList = new ObservableCollection<ScanedUUTData>();
                    }
                    ACalMessageBox.ShowInfo(errorTitle, succTitle);
                }
                ScanedDevice.Close();
            }
        }
        /// <summary>
        /// 选中任务是否大于0
        /// </summary>
        public void TaskSelectionMethod()
        {
            // Stops at the first selected task it finds in any group. With no groups, or no task
            // selected, the loops fall through and IsSelectedTask is cleared. Either way
            // IsEnableImport is recomputed from the new value. DeleteTask calls this method, and
            // so does each task's TaskSelectedChanged event.
            foreach (ScanedUUTData scanedUUTDataTemp in UUTTypeList)
            {
                foreach (ScanedTask scanedTaskTemp in scanedUUTDataTemp.ScanedUUTTaskList)
                {
                    if (scanedTaskTemp.IsSelected)
                    {
                        IsSelectedTask = true;
                        IsEnableImport = !IsReadingData && IsSelectedTask;
                        return;
                    }
                }
            }
            IsSelectedTask = false;
            IsEnableImport = !IsReadingData && IsSelectedTask;
        }
        /// <summary>
        /// 选择校准器
        /// </summary>
        public void SelecteGauge()
        {
            // A null device means the constructor could not create it, so the user is asked to
            // check the connection instead.
            if (ScanedDevice != null)
            {
                //正在读数的时候不响应选仪器操作
                if (IsReadingData)
                {
                    return;
                }
                // Opens the device and checks that it responds before showing the gauge dialog.
                // When IsExist returns false, nothing more happens here.
                try
                {
                    ScanedDevice.Open();
                    bool result0 = ScanedDevice.IsExist();
                    if (result0)
                    {
                        GaugeSelectionViewModel gaugeSelectionViewModelTemp = new GaugeSelectionViewModel();
                        // result1.Value requires ShowView to return a non-null result. A null
                        // would throw and land in the catch below.
                        bool? result1 = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant.GaugeSelectionView", gaugeSelectionViewModelTemp, null);
                        // On true, GetCalibratorTaskData starts the reader thread, whose finally
                        // closes the device. On false no read starts, so the device is closed here
                        // instead.
                        GetCalibratorTaskData(result1.Value);
                        if (!result1.Value)
                        {
                            ScanedDevice.Close();
                        }
                    }
                }
                catch
                {
                    // Any failure while opening, checking or showing the dialog is reported as a
                    // connection problem, and the device selection is reset.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
                    IsNotSelectedDevice = true;
                }
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTSCANDEVICE") + "\r\n" + LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
            }
        }

        /// <summary>
        /// 自动扫描
        /// </summary>
        public void AutoScan()
        {
            // Shows the scan dialog and passes its result to GetCalibratorTaskData. Unlike
            // SelecteGauge, nothing here opens ScanedDevice first, and result1.Value requires a
            // non-null dialog result.
            ScanDeviceViewModel scanDeviceViewModelTemp = new ScanDeviceViewModel();
            bool? result1 = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant.ScanDeviceView", scanDeviceViewModelTemp, null);
            GetCalibratorTaskData(result1.Value);
        }
        /// <summary>
        /// 读取校准器中的任务信息
        /// </summary>
        public void GetCalibratorTaskData(bool result1)
        {
            try
            {
                // On false the method does nothing. On true with a device, it marks the device
                // selected and reading, resets the lists, and loads from the settings file which
                // task types to read. It then starts a background thread and returns at once, and
                // the thread's finally clears the reading flags. On true with no device, the
                // selection is cleared.
                if (result1)
                {
                    if (ScanedDevice != null)
                    {
                        IsNotSelectedDevice = false;
                        IsReadingData = true;
                        IsEnableSelect = IsSelectedDevice && !IsReadingData;
                        IsEnableImport = !IsReadingData && IsSelectedTask;
                        //初始化
                        UUTTypeList = new ObservableCollection<ScanedUUTData>();
                        SelectedUUTType = new ScanedUUTData();
                        //读取相关设置
                        bool IsSelectedDial = false;
                        bool IsSelectedDigital = false;
                        bool IsSelectedTransmitter = false;
                        bool IsSelectedSwitch = false;
                        bool IsSelectedIPconverter = false;
                        IsNotSelectedDevice = false;

                        try
                        {
                            if (System.IO.File.Exists(Cal2FileSystem.Instance.ImportTaskAssistFile))
                            {
                                // A missing key or a value that bool.Parse rejects throws here.
                                // The catch then leaves that type and every type parsed after it
                                // unread, while types parsed earlier keep their values.
                                IsSelectedDial = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedDial"));
                                IsSelectedDigital = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedDigital"));
                                IsSelectedTransmitter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedTransmitter"));
                                IsSelectedSwitch = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedSwitch"));
                                IsSelectedIPconverter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedIPConverter"));
                            }
                        }
                        catch { }
                        // Runs off the UI thread, so the blocking .Result device calls do not
                        // freeze the view. Every change to bound collections goes through
                        // DispatcherInvoke. Types are read in a fixed order (dial, digital,
                        // transmitter, switch, IP converter), and each adds a group only when its
                        // task count is above zero.
                        thrReadData = new Thread(delegate ()
                        {
                            try
                            {
                            ScanedDevice.RetryCount = 3;
                            //读取指针压力表
                            if (IsSelectedDial)
                            {
                                // A count of zero or less skips this type entirely, so no empty
                                // group appears.
                                int taskCount = (ScanedDevice as APCBase).GetTaskCount(TaksType.Dial).Result;//指针压力表
                                if (taskCount > 0)
                                {
                                    ScanedUUTData uutDataTemp = new ScanedUUTData();
                                    uutDataTemp.ScanedUUTType.UUTTypeID = 100100;
                                    uutDataTemp.ScanedUUTType.ResxName = "TASKIMPORTASSISTANT_DIALPRESSUREGAUGE";
                                    uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DIALPRESSUREGAUGE");
                                    // The group goes into UUTTypeList before its tasks are read,
                                    // and its tasks are added to it one by one afterwards.
                                    // SelectedUUTType follows the newest group.
                                    DispatcherInvoke(delegate
                                    {
                                        UUTTypeList.Add(uutDataTemp);
                                        SelectedUUTType = UUTTypeList[UUTTypeList.Count - 1];
                                    });
                                    for (int i = 0; i < taskCount; i++)
                                    {
                                        // Device task numbers are one-based, so loop index i reads
                                        // task i + 1, and the same number is stored as
                                        // SequenceNumber.
                                        Selbera.Comm.Data.APC.Task taskData = (ScanedDevice as APCBase).GetTask(TaksType.Dial, i + 1).Result;
                                        //始化已扫描到测试项目
                                        ScanedTask scanedTaskTemp = new ScanedTask();
                                        scanedTaskTemp.TaskData = taskData;
                                        // Each task reports selection changes to
                                        // TaskSelectionMethod, which keeps IsSelectedTask and
                                        // IsEnableImport in step with the checkboxes.
                                        scanedTaskTemp.TaskSelectedChanged += TaskSelectionMethod;
                                        scanedTaskTemp.IsSelected = false;
                                        scanedTaskTemp.SequenceNumber = i + 1;
                                        // Builds the task's grouped as-found and as-left views
                                        // according to its status before the task is added to the
                                        // list.
                                        ReadDialData(scanedTaskTemp);
                                        DispatcherInvoke(delegate
                                        {
                                            uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);
                                        });
                                    }
                                }
                            }
                            //读取数字压力表
                            if (IsSelectedDigital)
                            {
                                // Same steps as the dial block, using the digital task type, its
                                // type ID and its resource name.
                                int taskCount = (ScanedDevice as APCBase).GetTaskCount(TaksType.Digital).Result;//数字压力表
                                if (taskCount > 0)
                                {
                                    ScanedUUTData uutDataTemp = new ScanedUUTData();
                                    uutDataTemp.ScanedUUTType.UUTTypeID = 100200;
                                    uutDataTemp.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE";
                                    uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
                                    DispatcherInvoke(delegate
                                    {
                                        UUTTypeList.Add(uutDataTemp);
                                        SelectedUUTType = UUTTypeList[UUTTypeList.Count - 1];
                                    });
                                    for (int i = 0; i < taskCount; i++)
                                    {
                                        Selbera.Comm.Data.APC.Task taskData = (ScanedDevice as APCBase).GetTask(TaksType.Digital, i + 1).Result;
                                        //始化已扫描到测试项目
                                        ScanedTask scanedTaskTemp = new ScanedTask();
                                        scanedTaskTemp.TaskData = taskData;
                                        scanedTaskTemp.TaskSelectedChanged += TaskSelectionMethod;
                                        scanedTaskTemp.IsSelected = false;
                                        scanedTaskTemp.SequenceNumber = i + 1;
                                        // The returned instance is the one passed in, so
                                        // reassigning the variable keeps the same task object.
                                        scanedTaskTemp = ReadDigitalData(scanedTaskTemp);
                                        DispatcherInvoke(delegate
                                        {
                                            uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);
                                        });
                                    }
                                }
                            }
                            //读取压力压力变送器
                            if (IsSelectedTransmitter)
                            {
                                // Same steps as the dial block, using the transmitter task type,
                                // its type ID and its resource name.
                                int taskCount = (ScanedDevice as APCBase).GetTaskCount(TaksType.Transmitter).Result;//压力压力变送器
                                if (taskCount > 0)
                                {
                                    ScanedUUTData uutDataTemp = new ScanedUUTData();
                                    uutDataTemp.ScanedUUTType.UUTTypeID = 100300;
                                    uutDataTemp.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURETRANSMITTER";
                                    uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
                                    DispatcherInvoke(delegate
                                    {
                                        UUTTypeList.Add(uutDataTemp);
                                        SelectedUUTType = UUTTypeList[UUTTypeList.Count - 1];
                                    });
                                    for (int i = 0; i < taskCount; i++)
                                    {
                                        Selbera.Comm.Data.APC.Task taskData = (ScanedDevice as APCBase).GetTask(TaksType.Transmitter, i + 1).Result;
                                        //始化已扫描到测试项目
                                        ScanedTask scanedTaskTemp = new ScanedTask();
                                        scanedTaskTemp.TaskData = taskData;
                                        scanedTaskTemp.TaskSelectedChanged += TaskSelectionMethod;
                                        scanedTaskTemp.IsSelected = false;
                                        scanedTaskTemp.SequenceNumber = i + 1;
                                        scanedTaskTemp = ReadTransmitterData(scanedTaskTemp);
                                        DispatcherInvoke(delegate
                                        {
                                            uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);
                                        });
                                    }
                                }
                            }
                            //读取压力开关式压力表
                            if (IsSelectedSwitch)
                            {
                                // Same steps as the dial block, using the switch task type, its
                                // type ID and its resource name.
                                int taskCount = (ScanedDevice as APCBase).GetTaskCount(TaksType.Switch).Result;//压力开关
                                if (taskCount > 0)
                                {
                                    ScanedUUTData uutDataTemp = new ScanedUUTData();
                                    uutDataTemp.ScanedUUTType.UUTTypeID = 100400;
                                    uutDataTemp.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURESWITCHES";
                                    uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");
                                    DispatcherInvoke(delegate
                                    {
                                        UUTTypeList.Add(uutDataTemp);
                                        SelectedUUTType = UUTTypeList[UUTTypeList.Count - 1];
                                    });
                                    for (int i = 0; i < taskCount; i++)
                                    {
                                        Selbera.Comm.Data.APC.Task taskData = (ScanedDevice as APCBase).GetTask(TaksType.Switch, i + 1).Result;
                                        //始化已扫描到测试项目
                                        ScanedTask scanedTaskTemp = new ScanedTask();
                                        scanedTaskTemp.TaskData = taskData;
                                        scanedTaskTemp.TaskSelectedChanged += TaskSelectionMethod;
                                        scanedTaskTemp.IsSelected = false;
                                        scanedTaskTemp.SequenceNumber = i + 1;
                                        ReadSwitchData(scanedTaskTemp);
                                        DispatcherInvoke(delegate
                                        {
                                            uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);
                                        });
                                    }
                                }
                            }
                            //读取IP转换器
                            if (IsSelectedIPconverter)
                            {
                                // Same steps as the dial block, using the IP converter task type,
                                // its type ID and its resource name.
                                int taskCount = (ScanedDevice as APCBase).GetTaskCount(TaksType.IPConverter).Result;//IP转换器
                                if (taskCount > 0)
                                {
                                    ScanedUUTData uutDataTemp = new ScanedUUTData();
                                    uutDataTemp.ScanedUUTType.UUTTypeID = 1001100;
                                    uutDataTemp.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_IPCONVERTERS";
                                    uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");
                                    DispatcherInvoke(delegate
                                    {
                                        UUTTypeList.Add(uutDataTemp);
                                        SelectedUUTType = UUTTypeList[UUTTypeList.Count - 1];
                                    });
                                    for (int i = 0; i < taskCount; i++)
                                    {
                                        Selbera.Comm.Data.APC.Task taskData = (ScanedDevice as APCBase).GetTask(TaksType.IPConverter, i + 1).Result;
                                        //始化已扫描到测试项目
                                        ScanedTask scanedTaskTemp = new ScanedTask();
                                        scanedTaskTemp.TaskData = taskData;
                                        scanedTaskTemp.TaskSelectedChanged += TaskSelectionMethod;
                                        scanedTaskTemp.IsSelected = false;
                                        scanedTaskTemp.SequenceNumber = i + 1;
                                        ReadIPConverterData(scanedTaskTemp);
                                        DispatcherInvoke(delegate
                                        {
                                            uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);
                                        });
                                    }
                                }
                            }
                            }
                            catch (ThreadAbortException)
                            {
                            }
                            catch (Exception ex)
                            {
                                // Any other exception stops reading at the failing task and is
                                // logged. Groups and tasks already added stay in the list.
                                Cal2Logger.Instance.Exception(ex);
                            }
                            finally
                            {
                            // The device is closed when the read ends, which is why SelecteGauge
                            // leaves it open on success.
                            ScanedDevice.Close();
                            // Runs on the reader thread. Clearing IsReadingData here also restores
                            // the arrow cursor and the finished text, and the two lines below
                            // re-enable the controls.
                            IsReadingData = false;
                            IsEnableSelect = IsSelectedDevice && !IsReadingData;
                            IsEnableImport = !IsReadingData && IsSelectedTask;
                            }
                        });
                        // A background thread does not keep the process alive, so an unfinished
                        // read ends when the application exits.
                        thrReadData.IsBackground = true;
                        thrReadData.Start();
                    }
                    else
                    {
                        // A true dialog result with no device clears the selection instead of
                        // reading.
                        IsNotSelectedDevice = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors before the thread starts are only logged; flags already set above keep
                // their values.
                Cal2Logger.Instance.Exception(ex);
            }
        }
        /// <summary>
        /// 当前读取数据的线程
        /// </summary>
        Thread thrReadData;
        /// <summary>
        /// 用于记录当前测试项目测试类型的前缀
        /// </summary>
        private ObservableCollection<UUTType> uutTypeList = new ObservableCollection<UUTType>();//测试项目

        /// <summary>
        /// 指定任务的名字只读取名字的前缀
        /// </summary>
        int TaskNameChoose = 20;
        /// <summary>
        /// 是否不匹配任务
        /// </summary>
        bool IsNotMatchUUT = false;

        /// <summary>
        /// 读取指示压力表数据
        /// </summary>
        /// <param name="scanedTaskTemp"></param>
        public ScanedTask ReadDialData(ScanedTask scanedTaskTemp)
        {
            // Picks what to read from the task's status code. Status 0 reads with the flag true
            // and builds the as-found view, status 1 reads with the flag false and builds the
            // as-left view, and status 2 does both. Any other value only sets the date text to the
            // unexecuted string. Each built view wraps its calibration list in a
            // ListCollectionView grouped by CycleIndex, so the view shows one group per cycle. The
            // method returns the same instance it was given.
            switch ((int)scanedTaskTemp.TaskData.Status)
            {
                case 0:
                    //未执行
                    ReadDialDataFoundLeft(scanedTaskTemp, true);
                    //任务数据绑定
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);
                    //数据分组
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear();
                    // Clearing before adding leaves exactly one grouping level on the view.
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                case 1:
                    //已执行
                    ReadDialDataFoundLeft(scanedTaskTemp, false);
                    //任务数据绑定
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    //数据分组
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    // As-left data gets the same single CycleIndex grouping as as-found data.
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                case 2:
                    //As Found As left
                    ReadDialDataFoundLeft(scanedTaskTemp, true);
                    //任务数据绑定
                    scanedTaskTemp.AsFoundGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsFoundCalibrationDataList);
                    //数据分组
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsFoundGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    // For status 2 the as-left read follows the as-found read on the same task, so
                    // both grouped views end up set.
                    ReadDialDataFoundLeft(scanedTaskTemp, false);
                    //任务数据绑定
                    scanedTaskTemp.AsLeftGroupedTestDataList = new ListCollectionView(scanedTaskTemp.AsLeftCalibrationDataList);
                    //数据分组
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Clear();
                    scanedTaskTemp.AsLeftGroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
                    break;
                default:
                    // For these status values neither grouped view is built here; only the date
                    // text changes.
                    scanedTaskTemp.CalDateBinding = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                    break;
            }
            return scanedTaskTemp;
        }
    }
}
