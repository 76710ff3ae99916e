/*
 * Runs a task-import dialog that reads calibration tasks from an APCBase device over a serial port
 * and lists them by UUT category for the user to tick. AutoScan shows a scan dialog and passes its
 * outcome to GetCalibratorTaskData, which starts a background thread that opens the device from
 * GlobalParam's serial settings, reads its name, SN and version, and then reads every task of each
 * category enabled in the import-assist INI file. Each ScanedTask reports tick changes to
 * TaskSelectionMethod, which sets IsSelectedTask. IsReadingData, IsSelectedDevice and
 * IsSelectedTask feed IsEnableSelect and IsEnableImport, which every method recomputes after
 * changing them. ScanedDevice and thrReadData are shared between the UI thread and the reader
 * thread: StopScan aborts the reader and closes the device, and SelecteGauge checks that the same
 * device is still attached before it reads again.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Controls;
    using Cal2.Wpf.ModuleBase.EmbedTools;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Threading;
    using Selbera.Comm.Core;
    using Selbera.Comm.Data.APC;
    using Selbera.Comm.Data.Common;
    using Selbera.Comm.Devices;
    
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_EmbedToolViewModel_APCTaskImport")]
    public partial class HomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Filled by MEF composition and stays null until then. AutoScan and SelecteGauge pass it
        /// to ModuleManager.ShowView to show their dialogs.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        #region Private Member

        #region
        /// <summary>
        /// The skin image path is built from ACalProductInfo.Company, so the picture changes with
        /// that value.
        /// </summary>
        private string _SoftwarePicture = string.Format("pack://application:,,,/ ACal;component/skin/Loading/{0}.jpg", ACalProductInfo.Company);
        /// <summary>
        /// This field and _IsSelectedDevice are kept as opposites by the IsNotSelectedDevice
        /// setter. The starting values put the view in the no-device state.
        /// </summary>
        private bool _IsNotSelectedDevice = true;
        private bool _IsSelectedDevice = false;
        /// <summary>
        /// Created on the reader thread in GetCalibratorTaskData and closed from the UI thread by
        /// StopScan and SelecteGauge. It is null until the first scan reaches the APCBase
        /// constructor.
        /// </summary>
        private ConSTBaseDevice _ScanedDevice;
        private Cursor _CursorStatus = Cursors.Arrow;
        /// <summary>
        /// True from the moment GetCalibratorTaskData starts a read until the reader thread
        /// finishes, fails or is stopped.
        /// </summary>
        private bool _IsReadingData = false;
        /// <summary>
        /// Starts with the reading text, and the IsReadingData setter keeps it in step after that.
        /// </summary>
        private string _ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");

        private string _Name;
        private string _SN;
        private string _Version;
        /// <summary>
        /// One entry per UUT category that reported at least one task. Each new scan replaces the
        /// whole collection instead of clearing it.
        /// </summary>
        private ObservableCollection<ScanedUUTData> _UUTTypeList = new ObservableCollection<ScanedUUTData>();
        /// <summary>
        /// Starts as an empty ScanedUUTData so the binding has an object before any scan.
        /// </summary>
        private ScanedUUTData _SelectedUUTType = new ScanedUUTData();
        private ScanedTask _SelectedScanedTask;
        private bool _IsSelectedTask = false;
        /// <summary>
        /// Kept so StopScan can abort the read. A new thread replaces it on each scan.
        /// </summary>
        private Thread thrReadData;
        /// <summary>
        /// Kept equal to !IsReadingData &amp;&amp; IsSelectedTask by every method that changes
        /// either input.
        /// </summary>
        private bool _IsEnableImport = false;
        /// <summary>
        /// Kept equal to IsSelectedDevice &amp;&amp; !IsReadingData by every method that changes
        /// either input.
        /// </summary>
        private bool _IsEnableSelect = false;
        #endregion
        private ObservableCollection<UUTType> uutTypeList = new ObservableCollection<UUTType>();


        #endregion

        #region Public Properties
        /// <summary>
        /// All six commands are created in the constructor and never reassigned, because their
        /// setters are private.
        /// </summary>
        public IDelegateCommand AutoScanCommand { get; private set; }
        public IDelegateCommand ImportCommand { get; private set; }
        public IDelegateCommand SettingCommand { get; private set; }
        public IDelegateCommand ExitCommand { get; private set; }
        public IDelegateCommand StopScanCommand { get; private set; }
        public IDelegateCommand SelecteGaugeCommand { get; private set; }

        /// <summary>
        /// Set on the reader thread only when GetiVersion reports IsCorrect. Otherwise the value
        /// from an earlier scan, or null, is what every new ScanedTask receives.
        /// </summary>
        public iVersion Ivs { get; set; }

        public string SoftwarePicture
        {
            get
            {
                return this._SoftwarePicture;
            }
            set
            {
                SetPropertyValue(ref this._SoftwarePicture, value, "SoftwarePicture");
            }
        }

        /// <summary>
        /// Setting this also sets IsSelectedDevice and IsEnableSelect. Callers should change the
        /// device state through this property, because IsSelectedDevice's own setter leaves the
        /// other two alone.
        /// </summary>
        public bool IsNotSelectedDevice
        {
            get
            {
                return this._IsNotSelectedDevice;
            }
            set
            {
                SetPropertyValue(ref this._IsNotSelectedDevice, value, "IsNotSelectedDevice");
                // IsSelectedDevice must be updated before the next line reads it. Example: with
                // IsReadingData true, setting this to false makes IsSelectedDevice true but
                // IsEnableSelect false.
                this.IsSelectedDevice = !IsNotSelectedDevice;
                IsEnableSelect = IsSelectedDevice && !IsReadingData;
            }
        }

        public bool IsSelectedDevice
        {
            get
            {
                return this._IsSelectedDevice;
            }
            set
            {
                // A plain setter with no side effects; IsNotSelectedDevice is what keeps the pair
                // consistent.
                SetPropertyValue(ref this._IsSelectedDevice, value, "IsSelectedDevice");
            }
        }

        /// <summary>
        /// The device property is assigned from the reader thread, and the UI thread reads it in
        /// StopScan and SelecteGauge.
        /// </summary>
        public ConSTBaseDevice ScanedDevice
        {
            get
            {
                return this._ScanedDevice;
            }
            set
            {
                SetPropertyValue(ref this._ScanedDevice, value, "ScanedDevice");
            }
        }

        public Cursor CursorStatus
        {
            get
            {
                return this._CursorStatus;
            }
            set
            {
                SetPropertyValue(ref this._CursorStatus, value, "CursorStatus");
            }
        }

        /// <summary>
        /// The setter also switches ReadingStatus and the cursor, but it does not recompute
        /// IsEnableSelect or IsEnableImport. Every caller does that right after setting it.
        /// </summary>
        public bool IsReadingData
        {
            get
            {
                return this._IsReadingData;
            }
            set
            {
                SetPropertyValue(ref this._IsReadingData, value, "IsReadingData");
                this.ReadingStatus = this.IsReadingData ? LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA") : LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                // Shows the wait cursor while reading is true and the arrow cursor otherwise.
                this.CursorStatus = this.IsReadingData ? Cursors.Wait : Cursors.Arrow;
            }
        }

        public string ReadingStatus
        {
            get
            {
                return this._ReadingStatus;
            }
            set
            {
                SetPropertyValue(ref this._ReadingStatus, value, "ReadingStatus");
            }
        }
        /// <summary>
        /// Name, SN and Version are written by the reader thread from the device's GetName, GetSN
        /// and GetVersion replies.
        /// </summary>
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                SetPropertyValue(ref this._Name, value, "Name");
            }
        }
        /// <summary>
        /// The SN from the last scan is what SelecteGauge compares against the device's current
        /// reply.
        /// </summary>
        public string SN
        {
            get
            {
                return this._SN;
            }
            set
            {
                SetPropertyValue(ref this._SN, value, "SN");
            }
        }
        public string Version
        {
            get
            {
                return this._Version;
            }
            set
            {
                SetPropertyValue(ref this._Version, value, "Version");
            }
        }

        /// <summary>
        /// Dispatched delegates on the reader thread read this property when they run. They
        /// therefore add to whichever collection it holds at that moment.
        /// </summary>
        public ObservableCollection<ScanedUUTData> UUTTypeList
        {
            get
            {
                return this._UUTTypeList;
            }
            set
            {
                SetPropertyValue(ref this._UUTTypeList, value, "UUTTypeList");
            }
        }


        /// <summary>
        /// The reader thread sets this to each category as it adds it, so after a scan the last
        /// category that had tasks is selected.
        /// </summary>
        public ScanedUUTData SelectedUUTType
        {
            get
            {
                return this._SelectedUUTType;
            }
            set
            {
                SetPropertyValue(ref this._SelectedUUTType, value, "SelectedUUTType");
            }
        }

        public ScanedTask SelectedScanedTask
        {
            get 
            {
                return this._SelectedScanedTask;
            }
            set
            {
                SetPropertyValue(ref this._SelectedScanedTask, value, "SelectedScanedTask");
            }
        }

        /// <summary>
        /// Set by TaskSelectionMethod: true while at least one task in any category is ticked.
        /// </summary>
        public bool IsSelectedTask
        {
            get
            {
                return this._IsSelectedTask;
            }
            set
            {
                SetPropertyValue(ref this._IsSelectedTask, value, "IsSelectedTask");
            }
        }
        
        /// <summary>
        /// Bound as the import button's enable state, following the rule !IsReadingData &amp;&amp;
        /// IsSelectedTask.
        /// </summary>
        public bool IsEnableImport
        {
            get
            {
                return this._IsEnableImport;
            }
            set
            {
                SetPropertyValue(ref this._IsEnableImport, value, "IsEnableImport");
            }
        }

        /// <summary>
        /// Bound as the gauge-select enable state, following the rule IsSelectedDevice &amp;&amp;
        /// !IsReadingData.
        /// </summary>
        public bool IsEnableSelect
        {
            get
            {
                return this._IsEnableSelect;
            }
            set
            {
                SetPropertyValue(ref this._IsEnableSelect, value, "IsEnableSelect");
            }
        }

        /// <summary>
        /// Overrides EmbedToolViewModel.View with the fully qualified name of the view paired with
        /// this view model.
        /// </summary>
        public override string View
        {
            get
            {
                return "Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant.HomePageView";
            }
        }
        #endregion

        /// <summary>
        /// Wires the commands to their handlers and prepares the global settings that the import
        /// flow reads later.
        /// </summary>
        public HomePageViewModel()
        {
            AutoScanCommand = new DelegateCommand(AutoScan);
            ImportCommand = new DelegateCommand(Import);
            SettingCommand = new DelegateCommand(Setting);
            ExitCommand = new DelegateCommand<System.ComponentModel.CancelEventArgs>(Exit);
            StopScanCommand = new DelegateCommand(StopScan);
            SelecteGaugeCommand = new DelegateCommand(SelecteGauge);
            // Clears any port left from an earlier use. A scan that ends without the dialog
            // choosing a port then falls into GetCalibratorTaskData's no-device branch.
            GlobalParam.Instance.SerialPortName = string.Empty;
            // Prefix is read only when the INI file exists. Otherwise GlobalParam keeps whatever
            // value it already had.
            if (File.Exists(Cal2FileSystem.Instance.ImportTaskAssistFile))
            {
                GlobalParam.Instance.Prefix = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Prefix");
            }
        }

        #region Public Methods
        /// <summary>
        /// Stops an ongoing read and returns the controls to their idle enable states. It can be
        /// called whether or not a read is running.
        /// </summary>
        public void StopScan()
        {
            try
            {
                // Abort runs only while reading. A thread that has already finished is left as it
                // is, and any exception from Abort is swallowed.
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
                // Closing and clearing the flags in finally ensures the port is released and the
                // buttons re-enabled even if Abort throws. ScanedDevice is still null when the
                // reader thread has not created it yet.
                if (ScanedDevice != null)
                    ScanedDevice.Close();
                IsReadingData = false;
                // Both enable flags are recomputed here because the IsReadingData setter does not
                // update them.
                IsEnableSelect = IsSelectedDevice && !IsReadingData;
                IsEnableImport = !IsReadingData && IsSelectedTask;
            }
        }

        /// <summary>
        /// Handles each ScanedTask's TaskSelectedChanged event. It walks every category and task
        /// and stops at the first ticked one, so the cost depends on where that task sits.
        /// </summary>
        public void TaskSelectionMethod()
        {
            // Example: categories with 3 and 2 tasks where only the second category's first task
            // is ticked. The loop checks 4 tasks, sets IsSelectedTask true, and enables import
            // unless a read is running.
            foreach (ScanedUUTData uutTypeIndex in UUTTypeList)
            {
                 foreach (ScanedTask scanedTaskIndex in uutTypeIndex.ScanedUUTTaskList)
                 {
                     if (scanedTaskIndex.IsSelected)
                     {
                         IsSelectedTask = true;
                         IsEnableImport = !IsReadingData && IsSelectedTask;
                         return; 
                     }
                 }
            }
            // This is reached when nothing is ticked, including when UUTTypeList is empty, and it
            // disables import.
            IsSelectedTask = false;
            IsEnableImport = !IsReadingData && IsSelectedTask;
        }

        /// <summary>
        /// Does nothing when no device has been scanned. Otherwise it confirms that the same device
        /// is still attached before showing the gauge selection dialog and reading again.
        /// </summary>
        public void SelecteGauge()
        {
            if (this.ScanedDevice != null)
            {
                try
                {
                    // The stored SN must be a substring of the current reply. Example: a stored
                    // "123" passes against "A123".
                    string tmpSN = (this.ScanedDevice as APCBase).GetSN();
                    if (!tmpSN.Contains(this.SN))
                    {
                        // A mismatch shows the exchange-device message and returns to the
                        // no-device state with empty lists. The comm link is closed quietly before
                        // returning.
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_EXCHANGEDEVICE"));
                        this.IsNotSelectedDevice = true;
                        this.UUTTypeList = new ObservableCollection<ScanedUUTData>();
                        this.SelectedUUTType = new ScanedUUTData();
                        try
                        {
                            this.ScanedDevice.CommInstance.Close();
                            this.ScanedDevice.CommInstance.Dispose();
                        }
                        catch
                        { 
                        }
                        return;
                    }
                    // The gauge selection dialog runs modally, and its result decides below
                    // whether a new read starts.
                    GaugeSelectionViewModel gaugeSelectionWindowViewModel = new GaugeSelectionViewModel();
                    bool ? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant.GaugeSelectionView", gaugeSelectionWindowViewModel);
                    try
                    {
                        // Closes and disposes the current comm link before GetCalibratorTaskData
                        // opens a new APCBase on the same port. Close errors are ignored.
                        this.ScanedDevice.CommInstance.Close();
                        this.ScanedDevice.CommInstance.Dispose();
                    }
                    catch
                    { 
                    }
                    // A false result leaves the lists and flags as they are.
                    GetCalibratorTaskData((bool)result);
                }
                catch
                {
                    // Any failure in the checks above, such as GetSN throwing, is handled like a
                    // device mismatch, except that the comm link is not closed here.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_EXCHANGEDEVICE"));
                    this.IsNotSelectedDevice = true;
                    this.UUTTypeList = new ObservableCollection<ScanedUUTData>();
                    this.SelectedUUTType = new ScanedUUTData();
                }


            }
        }

        /// <summary>
        /// Shows the scan dialog and passes its outcome on. GetCalibratorTaskData then uses
        /// GlobalParam.Instance.SerialPortName and falls back to the no-device state while it is
        /// empty.
        /// </summary>
        public void AutoScan()
        {
            ScanDeviceViewModel scanDeviceViewModel = new ScanDeviceViewModel();
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant.ScanDeviceView", scanDeviceViewModel);
            GetCalibratorTaskData((bool)result);
        }

        /// <summary>
        /// result1 is the dialog outcome. When false, nothing changes. Exceptions on the calling
        /// thread are logged, and exceptions inside the reader thread are logged by that thread.
        /// </summary>
        public void GetCalibratorTaskData(bool result1)
        {
            try
            {
                if (result1)
                {
                    // An empty port name sends control to the else branch, which only marks that
                    // no device is selected.
                    if (!string.IsNullOrEmpty(GlobalParam.Instance.SerialPortName))
                    {
                        // The flags are set before the thread starts, so IsEnableSelect and
                        // IsEnableImport are already false while the read runs.
                        this.IsNotSelectedDevice = false;
                        this.IsReadingData = true;
                        this.IsEnableSelect = IsSelectedDevice && !IsReadingData;
                        this.IsEnableImport = !IsReadingData && IsSelectedTask;
                        // New collections replace the old ones, so results from an earlier scan
                        // disappear from the view.
                        this.UUTTypeList = new ObservableCollection<ScanedUUTData>();
                        this.SelectedUUTType = new ScanedUUTData();
                        // Every category switch defaults to off. With all five off the thread
                        // still connects and reads the device identity, but it lists no tasks.
                        bool IsSelectedDial = false;
                        bool IsSelectedDigital = false;
                        bool IsSelectedTransmitter = false;
                        bool IsSelectedSwitch = false;
                        bool IsSelectedIPconverter = false;
                        IsNotSelectedDevice = false;
                        try
                        {
                            // The switches are parsed in order, and the first bad value ends
                            // parsing. Example: if IsSelectedDigital is not a valid bool, Dial
                            // keeps its parsed value while Digital and every later switch stay
                            // false.
                            if (File.Exists(Cal2FileSystem.Instance.ImportTaskAssistFile))
                            {
                                IsSelectedDial = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedDial"));
                                IsSelectedDigital = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedDigital"));
                                IsSelectedTransmitter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedTransmitter"));
                                IsSelectedSwitch = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedSwitch"));
                                IsSelectedIPconverter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedIPConverter"));
                            }
                        }
                        catch
                        {
                        }

                        // Runs the device reads off the UI thread. Its body ends either normally
                        // or in its catch, and both paths close the device and clear
                        // IsReadingData.
                        thrReadData = new Thread(new ThreadStart(
                            delegate
                            {
                                try
                                {
                                CommSettings commSettings = null;
                                // The serial settings are taken from GlobalParam when the thread
                                // runs, not when GetCalibratorTaskData is called.
                                commSettings = new SerialPortCommSettings(GlobalParam.Instance.SerialPortName, GlobalParam.Instance.Baudrate, GlobalParam.Instance.DataByte, GlobalParam.Instance.StopByte, GlobalParam.Instance.Parity);

                                // ScanedDevice is assigned here, on the reader thread. A StopScan
                                // that runs earlier finds it null, or still holding the previous
                                // scan's device.
                                this.ScanedDevice = new APCBase(commSettings);
                                iResponse<iVersion> iiVersion = (this.ScanedDevice as APCBase).GetiVersion();
                                if (iiVersion.IsCorrect)
                                {
                                    this.Ivs = iiVersion.Result;
                                }
                                this.Name = (this.ScanedDevice as APCBase).GetName();
                                this.SN = (this.ScanedDevice as APCBase).GetSN();
                                this.Version = (this.ScanedDevice as APCBase).GetVersion().Result;

                                // Set after the identity reads, so it is in place for the
                                // task-count and task reads that follow.
                                this.ScanedDevice.RetryCount = 3;
                                // Each enabled category follows the same pattern. It reads the
                                // task count, and when that is above zero it adds a ScanedUUTData,
                                // selects it, then reads each task and adds it to that category.
                                if (IsSelectedDial)
                                {
                                    int taskCount = (this.ScanedDevice as APCBase).GetTaskCount(TaksType.Dial).Result;
                                    if (taskCount > 0)
                                    {
                                        ScanedUUTData uutDataTemp = new ScanedUUTData();
                                        uutDataTemp.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE;
                                        uutDataTemp.ScanedUUTType.ResxName = "TASKIMPORTASSISTANT_DIALPRESSUREGAUGE";
                                        uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DIALPRESSUREGAUGE");
                                        // Collection changes and the selection go through
                                        // DispatcherInvoke instead of being made directly from
                                        // this background thread.
                                        DispatcherInvoke(new Action(
                                            delegate
                                            {
                                                this.UUTTypeList.Add(uutDataTemp);
                                                this.SelectedUUTType = this.UUTTypeList[this.UUTTypeList.Count - 1];
                                            }));
                                        // Device task numbers start at 1. Example: a count of 3
                                        // calls GetTask(Dial, 1), (Dial, 2) and (Dial, 3), with
                                        // SequenceNumber values 1 to 3.
                                        for (int index = 0; index < taskCount; index++)
                                        {
                                            Task task = (this.ScanedDevice as APCBase).GetTask(TaksType.Dial, index + 1).Result;
                                            ScanedTask scanedTaskTemp = new ScanedTask(this.Ivs);
                                            scanedTaskTemp.TaskData = task;
                                            // Each task is linked to TaskSelectionMethod, so
                                            // ticking it in the view updates IsSelectedTask and
                                            // IsEnableImport.
                                            scanedTaskTemp.TaskSelectedChanged += new ScanedTask.SelectionChanged(TaskSelectionMethod);
                                            scanedTaskTemp.IsSelected = false;
                                            scanedTaskTemp.SequenceNumber = index + 1;
                                            // ReadDialData fills the task in place and returns the
                                            // same instance, so its return value is not needed
                                            // here.
                                            ReadDialData(scanedTaskTemp);
                                            DispatcherInvoke(new Action(
                                                delegate
                                                {
                                                    // scanedTaskTemp is declared inside the loop body,
                                                    // so each delegate captures its own task rather than
                                                    // the last one.
                                                    uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);
                                                }));
                                        }
                                    }
                                }

                                // The digital-gauge category follows the dial pattern with its own
                                // type ID and resource key.
                                if (IsSelectedDigital)
                                {
                                    int taskCount = (this.ScanedDevice as APCBase).GetTaskCount(TaksType.Digital).Result; 
                                    if (taskCount > 0)
                                    {
                                        ScanedUUTData uutDataTemp = new ScanedUUTData();
                                        uutDataTemp.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE;
                                        uutDataTemp.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE";
                                        uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
                                        DispatcherInvoke(new Action(
                                            delegate
                                            {
                                                this.UUTTypeList.Add(uutDataTemp);
                                                this.SelectedUUTType = this.UUTTypeList[this.UUTTypeList.Count - 1];
                                            }));
                                        for (int index = 0; index < taskCount; index++)
                                        {
                                            Task task = (this.ScanedDevice as APCBase).GetTask(TaksType.Digital, index + 1).Result;
                                            ScanedTask scanedTaskTemp = new ScanedTask(this.Ivs);
                                            scanedTaskTemp.TaskData = task;
                                            scanedTaskTemp.TaskSelectedChanged += new ScanedTask.SelectionChanged(TaskSelectionMethod);
                                            scanedTaskTemp.IsSelected = false;
                                            scanedTaskTemp.SequenceNumber = index + 1;
                                            // Here the object from ReadDigitalData replaces
                                            // scanedTaskTemp before the delegate is queued, so the
                                            // returned object is the one added to the list.
                                            scanedTaskTemp = ReadDigitalData(scanedTaskTemp);
                                            DispatcherInvoke(new Action(
                                                delegate
                                                {
                                                    uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);
                                                }));
                                        }
                                    }
                                }

                                // The transmitter category follows the same pattern, with its task
                                // object replaced by ReadTransmitterData's result.
                                if (IsSelectedTransmitter)
                                {
                                    int taskCount = (this.ScanedDevice as APCBase).GetTaskCount(TaksType.Transmitter).Result;
                                    if (taskCount > 0)
                                    {
                                        ScanedUUTData uutDataTemp = new ScanedUUTData();
                                        uutDataTemp.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_TRANSMITTER;
                                        uutDataTemp.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURETRANSMITTER";
                                        uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
                                        DispatcherInvoke(new Action(
                                            delegate
                                            {
                                                this.UUTTypeList.Add(uutDataTemp);
                                                this.SelectedUUTType = this.UUTTypeList[this.UUTTypeList.Count - 1];
                                            }));
                                        for (int index = 0; index < taskCount; index++)
                                        {
                                            Task task = (this.ScanedDevice as APCBase).GetTask(TaksType.Transmitter, index + 1).Result;
                                            ScanedTask scanedTaskTemp = new ScanedTask(this.Ivs);
                                            scanedTaskTemp.TaskData = task;
                                            scanedTaskTemp.TaskSelectedChanged += new ScanedTask.SelectionChanged(TaskSelectionMethod);
                                            scanedTaskTemp.IsSelected = false;
                                            scanedTaskTemp.SequenceNumber = index + 1;
                                            scanedTaskTemp = ReadTransmitterData(scanedTaskTemp);
                                            DispatcherInvoke(new Action(
                                                delegate
                                                {
                                                    uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);
                                                }));
                                        }
                                    }
                                }

                                // The switch category follows the same pattern, using
                                // ReadSwitchData in place.
                                if (IsSelectedSwitch)
                                {
                                    int taskCount = (this.ScanedDevice as APCBase).GetTaskCount(TaksType.Switch).Result;
                                    if (taskCount > 0)
                                    {
                                        ScanedUUTData uutDataTemp = new ScanedUUTData();
                                        uutDataTemp.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_SWITCHES;
                                        uutDataTemp.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURESWITCHES";
                                        uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");
                                        DispatcherInvoke(new Action(
                                            delegate
                                            {
                                                this.UUTTypeList.Add(uutDataTemp);
                                                this.SelectedUUTType = this.UUTTypeList[this.UUTTypeList.Count - 1];
                                            }));
                                        for (int index = 0; index < taskCount; index++)
                                        {
                                            Task task = (this.ScanedDevice as APCBase).GetTask(TaksType.Switch, index + 1).Result;
                                            ScanedTask scanedTaskTemp = new ScanedTask(this.Ivs);
                                            scanedTaskTemp.TaskData = task;
                                            scanedTaskTemp.TaskSelectedChanged += new ScanedTask.SelectionChanged(TaskSelectionMethod);
                                            scanedTaskTemp.IsSelected = false;
                                            scanedTaskTemp.SequenceNumber = index + 1;
                                            ReadSwitchData(scanedTaskTemp);
                                            DispatcherInvoke(new Action(
                                                delegate
                                                {
                                                    uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);
                                                }));
                                        }
                                    }
                                }

                                // The I/P converter category follows the same pattern, using
                                // ReadIPConverterData in place.
                                if (IsSelectedIPconverter)
                                {
                                    int taskCount = (this.ScanedDevice as APCBase).GetTaskCount(TaksType.IPConverter).Result; 
                                    if (taskCount > 0)
                                    {
                                        ScanedUUTData uutDataTemp = new ScanedUUTData();
                                        uutDataTemp.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_IPCONVERTERS;
                                        uutDataTemp.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_IPCONVERTERS";
                                        uutDataTemp.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");
                                        DispatcherInvoke(new Action(
                                            delegate
                                            {
                                                this.UUTTypeList.Add(uutDataTemp);
                                                this.SelectedUUTType = this.UUTTypeList[this.UUTTypeList.Count - 1];
                                            }));
                                        for (int index = 0; index < taskCount; index++)
                                        {
                                            Task task = (this.ScanedDevice as APCBase).GetTask(TaksType.IPConverter, index + 1).Result;

                                            ScanedTask scanedTaskTemp = new ScanedTask(this.Ivs);
                                            scanedTaskTemp.TaskData = task;
                                            scanedTaskTemp.TaskSelectedChanged += new ScanedTask.SelectionChanged(TaskSelectionMethod);
                                            scanedTaskTemp.IsSelected = false;
                                            scanedTaskTemp.SequenceNumber = index + 1;
                                            ReadIPConverterData(scanedTaskTemp);
                                            DispatcherInvoke(new Action(
                                                delegate
                                                {
                                                    uutDataTemp.ScanedUUTTaskList.Add(scanedTaskTemp);
                                                }));
                                        }
                                    }
                                }
                                // The device is closed once every category has been read. The
                                // flags are then cleared from this thread, and with a device
                                // selected IsEnableSelect becomes true.
                                this.ScanedDevice.Close();
                                IsReadingData = false;
                                IsEnableSelect = IsSelectedDevice && !IsReadingData;
                                IsEnableImport = !IsReadingData && IsSelectedTask;
                                }
                                catch (Exception ex)
                                {
                                    // Any failure, including the ThreadAbortException raised by
                                    // StopScan's Abort, ends up here. Categories and tasks already
                                    // added stay in the lists.
                                    Cal2Logger.Instance.Exception(ex);
                                    try
                                    {
                                        if (this.ScanedDevice != null)
                                        {
                                            // Closing can itself fail on a broken link, so it is
                                            // wrapped to keep the flag reset below reachable.
                                            this.ScanedDevice.Close();
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    IsReadingData = false;
                                    IsEnableSelect = IsSelectedDevice && !IsReadingData;
                                    IsEnableImport = !IsReadingData && IsSelectedTask;
                                }
                            }
                        ));

                        // As a background thread it does not keep the process running when the
                        // application exits.
                        thrReadData.IsBackground = true;
                        // Start returns at once, so this method returns while reading continues.
                        // IsReadingData stays true until the thread ends.
                        thrReadData.Start();

                        
                    }
                    else
                    {
                        // This branch is reached when the dialog succeeded but no port name is
                        // set.
                        this.IsNotSelectedDevice = true;
                    }

                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Chooses what to read from TaskData.Status. AsFound and AsLeft fill one side,
        /// AsFoundAsLeft fills as-found first and then as-left, and any other status reads nothing
        /// and sets CalDateBinding to the unexecuted text. It returns the same instance it
        /// received.
        /// </summary>
        public ScanedTask ReadDialData(ScanedTask scanedTaskTemp)
        {
            switch (scanedTaskTemp.TaskData.Status)
            {
                case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFound:
                    // The bool picks the side: true fills the as-found calibration list and false
                    // the as-left list, as the grouping call that follows each one shows.
                    ReadDialDataFoundLeft(scanedTaskTemp, true);
                    // The grouped list is built from the calibration list just read, using the
                    // "CycleIndex" key.
                    scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");
                    break;
                case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeft:
                    ReadDialDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");
                    break;
                case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFoundAsLeft:
                    ReadDialDataFoundLeft(scanedTaskTemp, true);
                    scanedTaskTemp.AsFoundGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsFoundCalibrationDataList, "CycleIndex");
                    ReadDialDataFoundLeft(scanedTaskTemp, false);
                    scanedTaskTemp.AsLeftGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(scanedTaskTemp.AsLeftCalibrationDataList, "CycleIndex");
                    break;
                default:
                    scanedTaskTemp.CalDateBinding = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                    break;
            }
            return scanedTaskTemp;
        }
        #endregion
    }
}
