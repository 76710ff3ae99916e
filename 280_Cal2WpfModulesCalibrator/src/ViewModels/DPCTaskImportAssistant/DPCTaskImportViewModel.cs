/*
 * Lets a user read calibration tasks stored on a DPC device, filter them by settings kept in an
 * INI file, and browse them grouped by instrument family before importing. The constructor reads
 * the device serial number and the import-as-digital flag, and collects every UUT type that
 * supports task management into P_uutTypeList. ReadTask shows a settings dialog and, on
 * confirmation, calls GetCalTaskData. That starts a background thread which reads every task
 * record into totalCalInfoList and then builds one DeviceTaskType group per selected family
 * through phaseTaskInfo. The status properties (IsReadingData, StatusFlag, IsEnableClear,
 * IsEnableImport) drive the cursor, the opacity, the status text and the button states while the
 * thread runs.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using Cal2.Util;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using Cal2.Wpf.Business.Base;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.Localization;
    using System.IO;
    using System.Collections.ObjectModel;
    using Selbera.Comm.Core;
    using Selbera.Comm.Data.DPC;
    using Selbera.Comm.Devices;
    using Cal2.DomainModel;
    using Cal2.DataAccess;



    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 对话框
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Created by the constructor from the supplied comm settings. If the DPC constructor
        /// throws, this stays null and ReadTask does nothing.
        /// </summary>
        private DPC _DPCdeviceInstance;

        /// <summary>
        /// Every task record read from the device, in device order. Position i becomes
        /// IndexInMachineTaskList i + 1 in phaseTaskInfo. ReadTask replaces it before each read,
        /// and the reading thread fills it.
        /// </summary>
        private ObservableCollection<TaskCPPICalInfoStruct> totalCalInfoList = new ObservableCollection<TaskCPPICalInfoStruct>();

        //是否选择测试设备
        private bool _IsSelectedDevice = false;

        /// <summary>
        /// Switched between Arrow and Wait by the IsReadingData setter, not set directly elsewhere
        /// in this class.
        /// </summary>
        private Cursor _CursorStatus = Cursors.Arrow;

        /// <summary>
        /// 1 when idle and 0.7 while reading, as set by IsReadingData, so the bound view dims
        /// during a read.
        /// </summary>
        private double _SetOpacity = 1;

        /// <summary>
        /// Starts with the same text the StatusFlag setter gives StatusType.Reading, which matches
        /// the initial value of _StatusFlag.
        /// </summary>
        private string _ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");

        /// <summary>
        /// Holds the most recent reading thread. GetCalTaskData assigns a new Thread on each call.
        /// </summary>
        private Thread ReadDataThr;

        /// <summary>
        /// False while a read is running or after a failed read. It becomes true only when the
        /// reading thread completes normally.
        /// </summary>
        private bool _IsEnableImport = false;

        //设备类型表
        private ObservableCollection<DeviceTaskType> _DeviceTypeList = new ObservableCollection<DeviceTaskType>();

        //选择类型
        private DeviceTaskType _SelectedTaskType = new DeviceTaskType();

        /// <summary>
        /// Set true at the start of the reading thread and false at either of its exits.
        /// </summary>
        private bool _IsReadingData = false;

        private bool _IsImportTask = false;

        private bool _IsSelectedTask = false;

        /// <summary>
        /// The setter also rewrites ReadingStatus, so assigning this field directly would leave the
        /// status text stale.
        /// </summary>
        private StatusType _StatusFlag = StatusType.Reading;

        /// <summary>
        /// Cleared while the device is being read and set again when the read ends, whether it
        /// succeeds or fails.
        /// </summary>
        private bool _IsEnableClear = true;

        /// <summary>
        /// Starts as an empty Task22X rather than null, so bindings to its members have an object
        /// before any task is chosen.
        /// </summary>
        private Task22X _SelectedTask = new Task22X();

        private bool _IsBarVisibleFlag = false;

        private int _BarMaxValue = 0;

        private int _BarCurrentValue = 0;

        private string _ImportShowTitle = string.Empty;

        private string _ImportShowDetail = string.Empty;

        public ObservableCollection<DeviceTaskType> DeviceTypeList
        {
            get
            {
                return _DeviceTypeList;
            }

            set
            {
                SetPropertyValue(ref _DeviceTypeList, value, "DeviceTypeList");
            }
        }

        public DeviceTaskType SelectedTaskType
        {
            get
            {
                return _SelectedTaskType;
            }

            set
            {
                SetPropertyValue(ref _SelectedTaskType, value, "SelectedTaskType");
            }
        }

        public bool IsReadingData
        {
            get
            {
                return _IsReadingData;
            }

            // A true value moves the status to Reading, shows the wait cursor and dims the view to
            // 0.7. A false value only restores the arrow cursor and full opacity. The status text
            // is left as it is, so the success path sets StatusFlag to FinishRead separately.
            set
            {
                SetPropertyValue(ref _IsReadingData, value, "IsReadingData");
                if (value)
                {
                    this.StatusFlag = StatusType.Reading;
                    this.CursorStatus = Cursors.Wait;
                    this.SetOpacity = 0.7;
                }
                else
                {
                    this.CursorStatus = Cursors.Arrow;
                    this.SetOpacity = 1;
                }
            }
        }

        public bool IsImportTask
        {
            get
            {
                return _IsImportTask;
            }

            // A true value moves the status to Importing. A false value changes nothing else, so
            // whoever ends an import must set ImportSuccess or ImportFailed through StatusFlag.
            set
            {
                SetPropertyValue(ref _IsImportTask, value, "IsImportTask");
                if (value)
                {
                    this.StatusFlag = StatusType.Importing;
                }
            }
        }

        public bool IsSelectedTask
        {
            get
            {
                return _IsSelectedTask;
            }

            set
            {
                SetPropertyValue(ref _IsSelectedTask, value, "IsSelectedTask");
            }
        }

        public StatusType StatusFlag
        {
            get
            {
                return this._StatusFlag;
            }

            // Maps each known status to its localized text. Any other value falls back to the
            // read-finished text. Because every assignment goes through here, ReadingStatus always
            // follows the latest StatusFlag.
            set
            {
                this.SetPropertyValue(ref this._StatusFlag, value, "StatusFlag");
                switch (value)
                {
                    case StatusType.Reading:
                        this.ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");
                        break;
                    case StatusType.FinishRead:
                        this.ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                        break;
                    case StatusType.Importing:
                        this.ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA");
                        break;
                    case StatusType.ImportSuccess:
                        this.ReadingStatus = LanguageHelper.Instance.GetString("LANG_SCHEDULE_FINISHED");
                        break;
                    case StatusType.ImportFailed:
                        this.ReadingStatus = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                        break;
                    default:
                        this.ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                        break;
                }
            }
        }

        public bool IsEnableClear
        {
            get
            {
                return _IsEnableClear;
            }

            set
            {
                SetPropertyValue(ref _IsEnableClear, value, "IsEnableClear");
            }
        }

        public Task22X SelectedTask
        {
            get
            {
                return this._SelectedTask;
            }

            // Storing the task and then calling GetTaskCalData means every new selection from the
            // view immediately loads that task's calibration data. Setting the same value again
            // still triggers the call.
            set
            {
                this.SetPropertyValue(ref this._SelectedTask, value, "SelectedTask");
                GetTaskCalData(value);
            }
        }

        public bool IsBarVisibleFlag
        {
            get
            {
                return _IsBarVisibleFlag;
            }

            set
            {
                this.SetPropertyValue(ref this._IsBarVisibleFlag, value, "IsBarVisibleFlag");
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
                this.SetPropertyValue(ref this._BarMaxValue, value, "BarMaxValue");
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
                this.SetPropertyValue(ref this._BarCurrentValue, value, "BarCurrentValue");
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
                this.SetPropertyValue(ref this._ImportShowTitle, value, "ImportShowTitle");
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
                this.SetPropertyValue(ref this._ImportShowDetail, value, "ImportShowDetail");
            }
        }

        public IDelegateCommand ReadTaskCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ImportCommand
        {
            get;
            private set;
        }

        public IDelegateCommand DeleteCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ClearTaskInstrumentCommand
        {
            get;
            private set;
        }

        public IDelegateCommand SelectTypeChangedCommand
        {
            get;
            private set;
        }

        public IDelegateCommand SelectedTaskNameCommand
        {
            get;
            private set;
        }

        public DPC DPCdeviceInstance
        {
            get
            {
                return this._DPCdeviceInstance;
            }

            set
            {
                this.SetPropertyValue(ref this._DPCdeviceInstance, value, "DPCdeviceInstance");
            }
        }

        /// <summary>
        /// Set true by ReadTask once the settings dialog is confirmed and the read has been
        /// started.
        /// </summary>
        public bool IsSelectedDevice
        {
            get
            {
                return this._IsSelectedDevice;
            }

            set
            {
                this.SetPropertyValue(ref this._IsSelectedDevice, value, "IsSelectedDevice");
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
                this.SetPropertyValue(ref this._CursorStatus, value, "CursorStatus");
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
                this.SetPropertyValue(ref this._SetOpacity, value, "SetOpacity");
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
                this.SetPropertyValue(ref this._ReadingStatus, value, "ReadingStatus");
            }
        }

        /// <summary>
        /// The reading thread clears this at its start and sets it only after every group has been
        /// built.
        /// </summary>
        public bool IsEnableImport
        {
            get
            {
                return _IsEnableImport;
            }

            set
            {
                this.SetPropertyValue(ref this._IsEnableImport, value, "IsEnableImport");
            }
        }

        /// <summary>
        /// Read from the Config/Prefix key of the DPC import INI file on every access, so edits to
        /// the file apply without recreating the view model.
        /// </summary>
        public override string RecordNoPrefix
        {
            get
            {
                return INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "Prefix");
            }
        }




        //导入设备时是否导入为数字设备,  true为数字设备，false为模拟设备
        private bool IsImportAsDigital = false;


        private int ImportTaskCount = 0;


        private int TaskNameChoose = 20;

        private bool IsNotMatchUUT = false;


        /// <summary>
        /// Each command wraps one method of this class. The remaining work gathers device and
        /// configuration data, and every part of it tolerates failure so the view model can still
        /// be built.
        /// </summary>
        public DPCTaskImportViewModel(CommSettings comSetting)
        {
            this.ReadTaskCommand = new DelegateCommand(this.ReadTask);
            this.ImportCommand = new DelegateCommand(this.Import);
            this.DeleteCommand = new DelegateCommand(this.DeleteTasks);
            this.ClearTaskInstrumentCommand = new DelegateCommand(this.ClearTasks);
            this.SelectedTaskNameCommand = new DelegateCommand(this.SelectedTaskName);
            this.SelectTypeChangedCommand = new DelegateCommand(this.SelectTypeChanged);

            // The device is opened only long enough to read its serial number into SN and is
            // closed again. Any exception is swallowed, leaving SN unset and, if the DPC
            // constructor itself threw, DPCdeviceInstance null.
            try
            {
                this.DPCdeviceInstance = new DPC(comSetting);
                this.SN = DPCdeviceInstance.GetSN();
                this.DPCdeviceInstance.Close();
            }
            catch
            {
            }

            try
            {
                // The key is read only when the INI file exists. Boolean.Parse accepts "True" or
                // "False" in any case, and any other text throws. The exception is caught, so the
                // flag stays false.
                if (System.IO.File.Exists(Cal2FileSystem.Instance.ImportDPCTaskAssistFile))
                {
                    IsImportAsDigital = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "ImportAsDialOrDigt"));
                }
            }
            catch 
            { 
            }


            // Walks the classification's type list from last to first, so types are appended to
            // P_uutTypeList in reverse of their stored order. Only types with
            // SupportTaskManagement are kept. A null classification is skipped.
            UUTClassification classification = UUTTypeHelper.GetUUTClassification(100);
            if (classification != null)
            {
                for (int i = classification.UUTTypeList.Count - 1; i >= 0; i--)
                {
                    if (classification.UUTTypeList[i].SupportTaskManagement)
                    {
                        this.P_uutTypeList.Add(classification.UUTTypeList[i]);
                    }
                }
            }
            // Same reverse-order filtering as above, applied to a second classification and
            // appended after the first one's types.
            UUTClassification classification1 = UUTTypeHelper.GetUUTClassification(300);
            if (classification1 != null)
            {
                for (int i = classification1.UUTTypeList.Count - 1; i >= 0; i--)
                {
                    if (classification1.UUTTypeList[i].SupportTaskManagement)
                    {
                        this.P_uutTypeList.Add(classification1.UUTTypeList[i]);
                    }
                }
            }

            // Appends task-management types from each process-instrument classification, in the
            // order GetProcessInstrumentClassications returns them. Each list is again walked in
            // reverse.
            int[] processInstrumentClassications = UUTClassificationConstant.GetProcessInstrumentClassications();
            foreach (int classifcationID in processInstrumentClassications)
            {
                UUTClassification classification2 = UUTTypeHelper.GetUUTClassification(classifcationID);
                if (classification2 != null)
                {
                    for (int i = classification2.UUTTypeList.Count - 1; i >= 0; i--)
                    {
                        if (classification2.UUTTypeList[i].SupportTaskManagement)
                        {
                            this.P_uutTypeList.Add(classification2.UUTTypeList[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing without a device instance. Otherwise it asks for the read settings and
        /// starts a fresh read only when the dialog returns true.
        /// </summary>
        private void ReadTask()
        {
            if (this.DPCdeviceInstance != null)
            {
                //显示设置对话框
                UserSettingViewModel settingVM = new UserSettingViewModel();
                // The dialog writes its choices to the INI file that GetCalTaskData reads, so the
                // read must start only after the dialog closes.
                if (ModuleManager.Instance.ShowView(this._uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.DPCTaskImportAssistant.UserSettingView", settingVM).Value == true)
                {
                    // Fresh collections are assigned instead of cleared, so the view gets a
                    // property change and the previous read's groups and records are dropped
                    // before the new thread starts filling totalCalInfoList.
                    this.DeviceTypeList = new ObservableCollection<DeviceTaskType>();
                    this.SelectedTaskType = new DeviceTaskType();
                    totalCalInfoList = new ObservableCollection<TaskCPPICalInfoStruct>();
                    GetCalTaskData();
                    this.IsSelectedDevice = true;
                }

                // Runs whether the dialog was confirmed or cancelled. GetCalTaskData returns as
                // soon as its thread has started.
                DPCdeviceInstance.Close();
            }
        }

        /// <summary>
        /// 获取校准任务
        /// </summary>
        public void GetCalTaskData()
        {
            // Family-level flags derived later from the subtype flags. A family group is built
            // only when at least one of its subtypes is selected.
            bool IsSelectPressureDevice = false;
            bool IsSelectRTDDevice = false;
            bool IsSelectTCDevice = false;
            bool IsSelectLoopDevice = false;
            bool IsSelectFlowDevice = false;

            bool IsSelectedGeneral = false;
            bool IsSelectedTransmitter = false;
            bool IsSelectedSwitch = false;
            bool IsSelectedIPConverter = false;
            bool IsEnableCreateTime = false;
            bool IsSelectUnexecuteTask = false;
            bool IsSelectedRTDIndicator = false;
            bool IsSelectedRTDTransmitters = false;
            bool IsSelectedRTDSwitchesThermostats = false;
            bool IsSelectedTCIndicatorsRecorders = false;
            bool IsSelectedTCSwitchesThermostats = false;
            bool IsSelectedTCTransmitters = false;
            bool IsSelectedLimitSwitchesAlarms = false;
            bool IsSelectedLoopIndicators = false;
            bool IsSelectedSensorsTransmitters = false;
            bool IsSelectedSignalIsolatorConverters = false;
            bool IsSelectedDeltaPressureFlowmeters = false;
            bool IsSelectedFlowVolumeTotalizers = false;
            bool IsSelectedInstantaneousFlowmeters = false;
            bool IsSelectedTachometersVortexMeters = false;
            string CreateTimeLow = string.Empty;

            // All flags come from the Config section, in the order listed. If one key is missing
            // or is not a valid Boolean, the exception stops the remaining reads, so that flag and
            // every later one stay false while earlier ones keep their values.
            try
            {
                if (File.Exists(Cal2FileSystem.Instance.ImportDPCTaskAssistFile))
                {
                    IsSelectUnexecuteTask = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectUnexecuteTask"));

                    IsSelectedGeneral = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedGeneral"));

                    IsSelectedTransmitter = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedTransmitter"));

                    IsSelectedSwitch = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedSwitch"));

                    IsSelectedIPConverter = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedIPConverter"));

                    IsEnableCreateTime = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsEnableCreateTime"));

                    IsSelectedRTDIndicator = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedRTDIndicator"));

                    IsSelectedRTDTransmitters = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedRTDTransmitters"));

                    IsSelectedRTDSwitchesThermostats = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedRTDSwitchesThermostats"));

                    IsSelectedTCIndicatorsRecorders = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedTCIndicatorsRecorders"));

                    IsSelectedTCSwitchesThermostats = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedTCSwitchesThermostats"));

                    IsSelectedTCTransmitters = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedTCTransmitters"));

                    IsSelectedLimitSwitchesAlarms = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedLimitSwitchesAlarms"));

                    IsSelectedLoopIndicators = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedLoopIndicators"));

                    IsSelectedSensorsTransmitters = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedSensorsTransmitters"));

                    IsSelectedSignalIsolatorConverters = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedSignalIsolatorConverters"));

                    IsSelectedDeltaPressureFlowmeters = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedDeltaPressureFlowmeters"));

                    IsSelectedFlowVolumeTotalizers = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedFlowVolumeTotalizers"));

                    IsSelectedInstantaneousFlowmeters = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedInstantaneousFlowmeters"));

                    IsSelectedTachometersVortexMeters = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedTachometersVortexMeters"));

                    // Without the create-time option CreateTimeLow stays empty, and phaseTaskInfo
                    // treats an empty start time as no date filter.
                    if (IsEnableCreateTime)
                    {
                        CreateTimeLow = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "CreateTimeLow");
                    }
                }
            }
            catch
            {

            }


            //筛选条件
            QueryConditions condition = new QueryConditions();
            // Each selected subtype adds exactly one InstrumentType. phaseTaskInfo keeps only
            // records whose UUTType is in this list, so a selected family with no selected
            // subtypes cannot occur here.
            List<InstrumentType> catergory = new List<InstrumentType>();
            if (IsSelectedGeneral)
            {
                catergory.Add(InstrumentType.PGauge);
            }

            if (IsSelectedTransmitter)
            {
                catergory.Add(InstrumentType.PTransmitter);
            }

            if (IsSelectedSwitch)
            {
                catergory.Add(InstrumentType.PSwitch);
            }

            if (IsSelectedIPConverter)
            {
                catergory.Add(InstrumentType.PConverter);
            }

            if (IsSelectedRTDIndicator)
            {
                catergory.Add(InstrumentType.RTDIndictaor);
            }

            if (IsSelectedRTDTransmitters)
            {
                catergory.Add(InstrumentType.RTDTransmitter);
            }

            if (IsSelectedRTDSwitchesThermostats)
            {
                catergory.Add(InstrumentType.RTDSwitch);
            }

            if (IsSelectedTCIndicatorsRecorders)
            {
                catergory.Add(InstrumentType.TCIndictaor);
            }

            if (IsSelectedTCSwitchesThermostats)
            {
                catergory.Add(InstrumentType.TCSwitch);
            }

            if (IsSelectedTCTransmitters)
            {
                catergory.Add(InstrumentType.TCTransmitter);
            }

            if (IsSelectedLimitSwitchesAlarms)
            {
                catergory.Add(InstrumentType.LoopSwitch);
            }

            if (IsSelectedLoopIndicators)
            {
                catergory.Add(InstrumentType.LoopIndicator);
            }

            if (IsSelectedSensorsTransmitters)
            {
                catergory.Add(InstrumentType.LoopTransmitter);
            }

            if (IsSelectedSignalIsolatorConverters)
            {
                catergory.Add(InstrumentType.LoopSignal);
            }

            if (IsSelectedDeltaPressureFlowmeters)
            {
                catergory.Add(InstrumentType.FlowDP);
            }

            if (IsSelectedFlowVolumeTotalizers)
            {
                catergory.Add(InstrumentType.FlowTotalizer);
            }

            if (IsSelectedInstantaneousFlowmeters)
            {
                catergory.Add(InstrumentType.FlowInstant);
            }

            if (IsSelectedTachometersVortexMeters)
            {
                catergory.Add(InstrumentType.FlowVortexmeter);
            }

            // Non-short-circuit OR on bools gives the same result as ||. A family is read if any
            // one of its subtypes is selected.
            if (IsSelectedGeneral | IsSelectedTransmitter | IsSelectedSwitch | IsSelectedIPConverter)
            {
                IsSelectPressureDevice = true;
            }

            if (IsSelectedRTDIndicator | IsSelectedRTDTransmitters | IsSelectedRTDSwitchesThermostats)
            {
                IsSelectRTDDevice = true;
            }

            if (IsSelectedTCIndicatorsRecorders | IsSelectedTCSwitchesThermostats | IsSelectedTCTransmitters)
            {
                IsSelectTCDevice = true;
            }

            if (IsSelectedLimitSwitchesAlarms | IsSelectedLoopIndicators | IsSelectedSensorsTransmitters | IsSelectedSignalIsolatorConverters)
            {
                IsSelectLoopDevice = true;
            }

            if (IsSelectedDeltaPressureFlowmeters | IsSelectedFlowVolumeTotalizers | IsSelectedInstantaneousFlowmeters | IsSelectedTachometersVortexMeters)
            {
                IsSelectFlowDevice = true;
            }

            // Replaces the empty condition built above. It carries the unexecuted-task choice, the
            // subtype list and the optional start date into each phaseTaskInfo call.
            condition = new QueryConditions(IsSelectUnexecuteTask, catergory, CreateTimeLow);

            ReadDataThr = new Thread(() =>
            {
                // These setters run on the background thread and raise their change notifications
                // from there. Only the DeviceTypeList changes and the SelectedTaskType assignment
                // are marshalled through DispatcherInvoke.
                this.IsReadingData = true;
                this.IsEnableClear = false;
                this.IsEnableImport = false;

                // Device calls block on .Result from this background thread; an exception here is
                // logged, the device is closed and the reading state is cleared.
                try
                {
                    // The device calls return tasks, and .Result blocks this thread until each
                    // finishes. Tasks are fetched by index 0 to taskCount - 1, so totalCalInfoList
                    // mirrors the device order. A count of zero leaves the list empty and every
                    // group empty.
                    int taskCount = DPCdeviceInstance.GetTaskCount().Result;
                    for (int count = 0; count < taskCount; count++)
                    {

                        TaskCPPICalInfoStruct taskInfo = new TaskCPPICalInfoStruct();

                        taskInfo = DPCdeviceInstance.GetTaskInfo(count).Result;

                        totalCalInfoList.Add(taskInfo);
                    }
                }
                catch (Exception ex)
                {
                    // On failure the error is logged, the device is closed with its own errors
                    // ignored, and the clear button is re-enabled. No groups are added, import
                    // stays disabled and the status text stays at the reading message.
                    Cal2Logger.Instance.Exception(ex);
                    try
                    {
                        this.DPCdeviceInstance.Close();
                    }
                    catch
                    {
                    }

                    this.IsReadingData = false;
                    this.IsEnableClear = true;
                    return;
                }


                // Groups are added in the fixed order pressure, RTD, thermocouple, flow and loop,
                // each with its own UUT class code and the main-type number that phaseTaskInfo
                // matches against. A selected family is added even when it matched no tasks, with
                // TaskCounts 0.
                if (IsSelectPressureDevice == true)
                {
                    DeviceTaskType deviceType = new DeviceTaskType();
                    deviceType.ScanedUUTClass = 100100;
                    deviceType.ScanedUUTClassName = LanguageHelper.Instance.GetString("LANG_UUTCLASS_NAME_PRESSUREINSTRUMENTS");
                    deviceType.ScanedTaskList = phaseTaskInfo(4, condition);
                    deviceType.TaskCounts = deviceType.ScanedTaskList.Count;

                    // The group is built on this thread and only the collection add is sent to the
                    // dispatcher, so the bound collection changes on the UI thread.
                    this.DispatcherInvoke(() =>
                    {
                        this.DeviceTypeList.Add(deviceType);
                    });
                }

                if (IsSelectRTDDevice == true)
                {
                    DeviceTaskType deviceType = new DeviceTaskType();
                    deviceType.ScanedUUTClass = 300010;
                    deviceType.ScanedUUTClassName = LanguageHelper.Instance.GetString("LANG_UUTCLASS_NAME_RTDSINSTRUMENTS");
                    deviceType.ScanedTaskList = phaseTaskInfo(0, condition);
                    deviceType.TaskCounts = deviceType.ScanedTaskList.Count;

                    this.DispatcherInvoke(() =>
                    {
                        this.DeviceTypeList.Add(deviceType);
                    });
                }

                if (IsSelectTCDevice == true)
                {
                    DeviceTaskType deviceType = new DeviceTaskType();
                    deviceType.ScanedUUTClass = 310010;
                    deviceType.ScanedUUTClassName = LanguageHelper.Instance.GetString("LANG_UUTCLASS_NAME_THERMOCOUPLESINSTRUMENTS");
                    deviceType.ScanedTaskList = phaseTaskInfo(1, condition);
                    deviceType.TaskCounts = deviceType.ScanedTaskList.Count;

                    this.DispatcherInvoke(() =>
                    {
                        this.DeviceTypeList.Add(deviceType);
                    });
                }

                if (IsSelectFlowDevice == true)
                {
                    DeviceTaskType deviceType = new DeviceTaskType();
                    deviceType.ScanedUUTClass = 320010;
                    deviceType.ScanedUUTClassName = LanguageHelper.Instance.GetString("LANG_UUTCLASS_NAME_FLOWMETERS");
                    deviceType.ScanedTaskList = phaseTaskInfo(2, condition);
                    deviceType.TaskCounts = deviceType.ScanedTaskList.Count;

                    this.DispatcherInvoke(() =>
                    {
                        this.DeviceTypeList.Add(deviceType);
                    });
                }

                if (IsSelectLoopDevice == true)
                {
                    DeviceTaskType deviceType = new DeviceTaskType();
                    deviceType.ScanedUUTClass = 330010;
                    deviceType.ScanedUUTClassName = LanguageHelper.Instance.GetString("LANG_UUTCLASS_NAME_LOOPINSTRUMENTS");
                    deviceType.ScanedTaskList = phaseTaskInfo(3, condition);
                    deviceType.TaskCounts = deviceType.ScanedTaskList.Count;

                    this.DispatcherInvoke(() =>
                    {
                        this.DeviceTypeList.Add(deviceType);
                    });
                }


                //关闭操作设备
                this.DPCdeviceInstance.Close();
                this.IsReadingData = false;
                this.IsEnableClear = true;
                this.IsEnableImport = true;
                // Set after IsReadingData is cleared, which changes only cursor and opacity, so
                // the status text switches to the read-finished message here.
                this.StatusFlag = StatusType.FinishRead;


                // Selects the first group in the fixed order above, so the first selected family
                // is shown. With no family selected in the settings, nothing is selected.
                if (this.DeviceTypeList != null && DeviceTypeList.Count > 0)
                {
                    this.DispatcherInvoke(() =>
                    {
                        this.SelectedTaskType = this.DeviceTypeList[0];   //选择类型
                    });
                }
                
                //选择任务
                TaskSelectionMethod();
            });

            // A background thread does not keep the process alive, so closing the application
            // during a read does not wait for the device.
            ReadDataThr.IsBackground = true;
            ReadDataThr.Start();
        }

        /// <summary>
        /// Builds the task rows for one main type from totalCalInfoList, applying the execution,
        /// date and subtype filters in that order. The main type sits in bits 4 to 7 of UUTType.
        /// For example, 0x42 gives (0x42 &amp; 0xF0) &gt;&gt; 4 = 4, which puts it in the pressure
        /// group, and 0x15 gives 1, the thermocouple group.
        /// </summary>
        private ObservableCollection<Task22X> phaseTaskInfo(int mainType, QueryConditions condition)
        {
            ObservableCollection<Task22X> tasks = new ObservableCollection<Task22X>();
            if (totalCalInfoList != null && totalCalInfoList.Count > 0)
            {
                for (int i = 0; i < totalCalInfoList.Count; i++)
                {
                    int type = ((int)totalCalInfoList[i].UUTType & 0xF0) >> 4;
                    if (type == mainType) 
                    {
                        Task22X task = new Task22X();
                        task.TaskCalInfo = totalCalInfoList[i];
                        // One-based position of the record on the device, so the first record read
                        // becomes task 1.
                        task.IndexInMachineTaskList = i + 1;
                        task.UUTTypeName = IDToSubTypeConverter.UUTTypeDictionary[(int)(totalCalInfoList[i].UUTType)];

                        try
                        {
                            // On any exception the error is logged and today's date is shown
                            // instead, so the row still gets a date string.
                            task.TaskUpdateTime = totalCalInfoList[i].UpdateDateTime.ToString("yyyy-MM-dd");
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);

                            task.TaskUpdateTime = DateTime.Now.ToString("yyyy-MM-dd");
                        }

                        // A task counts as executed when either its as-found or its as-left run is
                        // done.
                        if (totalCalInfoList[i].IsCalibratedAsFound || totalCalInfoList[i].IsCalibratedAsLeft)
                        {
                            task.IsCalibrated = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_EXECUTED");
                        }
                        else
                        {
                            task.IsCalibrated = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");
                        }

                        // Maps the two run flags to a state. As-found only gives AsFound, as-left
                        // only gives AsLeft, both give AsFoundAndAsLeft, and neither gives
                        // Unknown.
                        if (totalCalInfoList[i].IsCalibratedAsFound && !totalCalInfoList[i].IsCalibratedAsLeft)
                        {
                            task.CalState = ExcuteState.AsFound;
                        }
                        else if (!totalCalInfoList[i].IsCalibratedAsFound && totalCalInfoList[i].IsCalibratedAsLeft)
                        {
                            task.CalState = ExcuteState.AsLeft;
                        }
                        else if (totalCalInfoList[i].IsCalibratedAsFound && totalCalInfoList[i].IsCalibratedAsLeft)
                        {
                            task.CalState = ExcuteState.AsFoundAndAsLeft;
                        }
                        else
                        {
                            task.CalState = ExcuteState.Unknown;
                        }

                        // Tasks with neither run done are dropped unless the settings ask for
                        // unexecuted tasks, so with IsReadUnexecute false every remaining row has
                        // at least one run.
                        if (task.CalState == ExcuteState.Unknown && !condition.IsReadUnexecute)
                        {
                            continue;
                        }


                        // The parsed start date has a zero time of day, so a task updated at any
                        // time on that day or later passes, and only earlier updates are dropped.
                        if (condition.CreateStartTime != string.Empty)
                        {
                            DateTime lowTime = DateTime.ParseExact(condition.CreateStartTime, "yyyy-MM-dd", System.Globalization.CultureInfo.CurrentCulture);
                            if (totalCalInfoList[i].UpdateDateTime < lowTime)
                            {
                                continue;
                            }
                        }


                        // The group chooses only the family. This check keeps only records whose
                        // exact subtype was ticked, so a family with two of three subtypes
                        // selected drops the third.
                        if (!condition.Category.Contains(totalCalInfoList[i].UUTType))
                        {
                            continue;
                        }

                        // Extra UUT details are filled in only for records that passed every
                        // filter, just before the row is added.
                        GetUUTOtherInfo(task);

                        tasks.Add(task);
                    }
                }
            }
            return tasks;
        }

        /// <summary>
        /// Parses a yyyy-MM-dd string with the invariant culture. TryParseExact always assigns its
        /// out argument, so a non-matching string returns DateTime.MinValue rather than the initial
        /// DateTime.Now.
        /// </summary>
        private DateTime GetDatetime(string dt)
        {
            DateTime time = DateTime.Now;

            bool isOK = DateTime.TryParseExact(dt, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out time);

            return time;
        }
    }
}
