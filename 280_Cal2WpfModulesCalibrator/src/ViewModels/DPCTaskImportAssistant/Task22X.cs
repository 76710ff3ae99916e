/*
 * Defines the data objects of the task import screen. Task22X holds one imported task, with its
 * header and data structs plus the display and selection state bound to the grid. ImportUUTtype
 * pairs a type ID with a localized name, and QueryConditions carries the filters of a task query.
 * Most properties raise change notification through SetPropertyValue, while the struct, ID and
 * filter properties assign their fields silently. Task22X is serialized by Newtonsoft.Json field
 * by field, so its private fields, not its properties, form its JSON shape and renaming one
 * changes that shape.
 */
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Text;
using Selbera.Comm.Data.DPC;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    /// <summary>
    /// RS22x/RS32x/TMX/Rji等外部软件产生的任务表
    /// </summary>
    [JsonObject(MemberSerialization.Fields)]
    public class Task22X : SimpleViewModel
    {
        /// <summary>
        /// Header info of the task. ScanedTaskChanged reads its category, type and input and output
        /// numbers from here and writes the resolved numbers back into it.
        /// </summary>
        private TaskCPPICalInfoStruct _CalInfo = new TaskCPPICalInfoStruct();

        private TaskCPPICalDataStruct _CalData = new TaskCPPICalDataStruct();

        /// <summary>
        /// Starts at 1 rather than 0.
        /// </summary>
        private int _indexInMachineTaskList = 1;

        /// <summary>
        /// New tasks start selected, matching the select-all default of DeviceTaskType.
        /// </summary>
        private bool _IsSelected = true;

        private string _UUTtypeName = string.Empty;

        /// <summary>
        /// Taken from LanguageHelper when the object is constructed, so it keeps that language even
        /// after the language changes.
        /// </summary>
        private string _IsCalibrated = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_UNEXECUTED");

        private ExcuteState _CalState = ExcuteState.Unknown;

        private string _TaskUpdateTime = string.Empty;

        /// <summary>
        /// The range texts and the transfer function text show "-----" until something assigns a
        /// value.
        /// </summary>
        private string _InputRange = "-----";

        private string _OutputRange = "-----";

        private string _TaskError;

        private string _TransferFunc = "-----";

        /// <summary>
        /// Separate from TaskCalInfo.UUTOutputAppNumber, which is the value that ScanedTaskChanged
        /// resolves and writes; the same holds for the input field below.
        /// </summary>
        private AppMEANumber _UUTOutputAppNumber;

        private AppSourceNumber _UUTInputAppNumber;

        private bool _IsFirstCheckFlag = true;

        /// <summary>
        /// IsHaveReadTask assigns this field without change notification.
        /// </summary>
        private bool _IsHaveReadTask = false;

        private List<ImportUUTtype> _ImportTypeList = new List<ImportUUTtype>();

        private ImportUUTtype _SelectImportType;

        /// <summary>
        /// Starts empty, not null. The view model's Single lookups over this list throw while it is
        /// still empty.
        /// </summary>
        private List<UUTType> _ImportUUTTypeList = new List<UUTType>();

        private UUTType _SelectImportUUTType;

        /// <summary>
        /// 任务头 基本信息
        /// </summary>
        public TaskCPPICalInfoStruct TaskCalInfo
        {
            get { return _CalInfo; }

            // Assigning a new struct raises no PropertyChanged, so this setter does not refresh
            // bindings on its members. TaskCalData behaves the same way.
            set
            {
                _CalInfo = value;
            }
        }

        /// <summary>
        /// 任务数据的信息
        /// </summary>
        public Selbera.Comm.Data.DPC.TaskCPPICalDataStruct TaskCalData
        {
            get
            {
                return _CalData;
            }

            set
            {
                _CalData = value;
            }
        }

        public int IndexInMachineTaskList
        {
            get { return _indexInMachineTaskList; }
            set { SetPropertyValue<int>(ref _indexInMachineTaskList, value, "IndexInMachineTaskList"); }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue<bool>(ref _IsSelected, value, "IsSelected"); }
        }

        /// <summary>
        /// For the selected task, a change of this name is what the view model's handler listens
        /// for. The handler then replaces the name from ImportUUTTypeList and refreshes the
        /// summary.
        /// </summary>
        public string UUTTypeName
        {
            get { return _UUTtypeName; }
            set
            {
                SetPropertyValue<string>(ref _UUTtypeName, value, "UUTTypeName");
            }
        }

        /// <summary>
        /// 任务是否已经校验通过
        /// </summary>
        public string IsCalibrated
        {
            get
            {
                return _IsCalibrated;
            }

            set
            {
                SetPropertyValue<string>(ref _IsCalibrated, value, "IsCalibrated");
            }
        }

        /// <summary>
        /// 任务是否已经校验通过
        /// </summary>
        public ExcuteState CalState
        {
            // InitialTable counts tasks by this state. The starting value Unknown is counted as
            // not started.
            get
            {
                return _CalState;
            }

            set
            {
                SetPropertyValue<ExcuteState>(ref _CalState, value, "CalState");
            }
        }

        /// <summary>
        /// 任务的修改日期
        /// </summary>
        public string TaskUpdateTime
        {
            get { return _TaskUpdateTime; }
            set
            {
                SetPropertyValue<string>(ref _TaskUpdateTime, value, "TaskUpdateTime");
            }
        }

        public string InputRange
        {
            get { return _InputRange; }
            set
            {
                SetPropertyValue<string>(ref _InputRange, value, "InputRange");
            }
        }

        public string OutputRange
        {
            get { return _OutputRange; }
            set
            {
                SetPropertyValue<string>(ref _OutputRange, value, "OutputRange");
            }
        }

        /// <summary>
        /// 任务错误类
        /// </summary>
        public string TaskError
        {
            get { return _TaskError; }
            set
            {
                SetPropertyValue<string>(ref _TaskError, value, "TaskError");
            }
        }

        public string TransferFunc
        {
            get { return _TransferFunc; }
            set
            {
                SetPropertyValue<string>(ref _TransferFunc, value, "TransferFunc");
            }
        }

        public AppMEANumber UUTOutputAppNumber
        {
            get { return _UUTOutputAppNumber; }
            set { SetPropertyValue<AppMEANumber>(ref _UUTOutputAppNumber, value, "UUTOutputAppNumber"); }
        }

        public AppSourceNumber UUTInputAppNumber
        {
            get { return _UUTInputAppNumber; }
            set { SetPropertyValue<AppSourceNumber>(ref _UUTInputAppNumber, value, "UUTInputAppNumber"); }
        }

        public bool IsFirstCheckFlag
        {
            get { return _IsFirstCheckFlag; }
            set { SetPropertyValue<bool>(ref _IsFirstCheckFlag, value, "IsFirstCheckFlag"); }
        }

        public bool IsHaveReadTask
        {
            get
            {
                return _IsHaveReadTask;
            }

            set
            {
                _IsHaveReadTask = value;
            }
        }

        /// <summary>
        /// 设备可切换的类型
        /// </summary>
        public List<ImportUUTtype> ImportTypeList
        {
            get { return _ImportTypeList; }
            set { SetPropertyValue<List<ImportUUTtype>>(ref _ImportTypeList, value, "ImportTypeList"); }
        }

        /// <summary>
        /// 切换的设备名称
        /// </summary>
        public ImportUUTtype SelectImportType
        { get { return _SelectImportType; } set { SetPropertyValue<ImportUUTtype>(ref _SelectImportType, value, "SelectImportType"); } }

        /// <summary>
        /// 设备可切换的类型
        /// </summary>
        public List<UUTType> ImportUUTTypeList
        {
            get { return _ImportUUTTypeList; }
            set { SetPropertyValue<List<UUTType>>(ref _ImportUUTTypeList, value, "ImportUUTTypeList"); }
        }

        /// <summary>
        /// 切换的设备名称
        /// </summary>
        public UUTType SelectImportUUTType
        { get { return _SelectImportUUTType; } set { SetPropertyValue<UUTType>(ref _SelectImportUUTType, value, "SelectImportUUTType"); } }
    }

    /// <summary>
    /// Pairs a type ID with a localized display name. ID and OriginalName assign silently, without
    /// change notification.
    /// </summary>
    public class ImportUUTtype : SimpleViewModel
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _OriginalName;
        public string OriginalName
        {
            get { return _OriginalName; }
            set { _OriginalName = value; }
        }

        /// <summary>
        /// Leaves ID 0 and OriginalName null. Only the int constructor looks up a name, so new
        /// ImportUUTtype() and new ImportUUTtype(0) differ.
        /// </summary>
        public ImportUUTtype()
        {
        }

        /// <summary>
        /// Maps the ID to a localized name for 63 to 67 and for 0 to 2, 16 to 18, 32 to 35 and 48
        /// to 51. Any other ID leaves OriginalName null. The name is fetched once here and does not
        /// follow later language changes.
        /// </summary>
        public ImportUUTtype(int id)
        {
            _ID = id;
            if (_ID == 64)
            {
                _OriginalName = LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DPCDAILGUAGR");
            }
            else if (_ID == 63)
            {
                _OriginalName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
            }
            else if (_ID == 65)
            {
                _OriginalName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
            }
            else if (_ID == 67)
            {
                _OriginalName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");
            }
            else if (_ID == 66)
            {
                _OriginalName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");
            }
            else if (_ID == 0)
            {
                _OriginalName = LanguageHelper.Instance.GetString("Lang_UUTType_Name_RTDIndicatorsRecorders");
            }
            else if (_ID == 1)
            {
                _OriginalName = LanguageHelper.Instance.GetString("Lang_UUTType_Name_RTDTransmitters");
            }
            else if (_ID == 2)
            {
                _OriginalName = LanguageHelper.Instance.GetString("Lang_UUTType_Name_RTDSwitchesThermostats");
            }
            else if (_ID == 16)
            {
                _OriginalName = LanguageHelper.Instance.GetString("Lang_UUTType_Name_TCIndicatorsRecorders");
            }
            else if (_ID == 17)
            {
                _OriginalName = LanguageHelper.Instance.GetString("Lang_UUTType_Name_TCTransmitters");
            }
            else if (_ID == 18)
            {
                _OriginalName = LanguageHelper.Instance.GetString("Lang_UUTType_Name_TCSwitchesThermostats");
            }
            else if (_ID == 32)
            {
                _OriginalName = LanguageHelper.Instance.GetString("Lang_UUTType_Name_DeltaPressureFlowmeters");
            }
            else if (_ID == 33)
            {
                _OriginalName = LanguageHelper.Instance.GetString("Lang_UUTType_Name_InstantaneousFlowmeters");
            }
            else if (_ID == 34)
            {
                _OriginalName = LanguageHelper.Instance.GetString("Lang_UUTType_Name_FlowVolumeTotalizers");
            }
            else if (_ID == 35)
            {
                _OriginalName = LanguageHelper.Instance.GetString("Lang_UUTType_Name_TachometersVortexMeters");
            }
            else if (_ID == 48)
            {
                _OriginalName = LanguageHelper.Instance.GetString("Lang_UUTType_Name_LoopIndicators");
            }
            else if (_ID == 49)
            {
                _OriginalName = LanguageHelper.Instance.GetString("Lang_UUTType_Name_SignalIsolatorConverters");
            }
            else if (_ID == 50)
            {
                _OriginalName = LanguageHelper.Instance.GetString("Lang_UUTType_Name_SensorsTransmitters");
            }
            else if (_ID == 51)
            {
                _OriginalName = LanguageHelper.Instance.GetString("Lang_UUTType_Name_LimitSwitchesAlarms");
            }
        }
    }

    /// <summary>
    /// Holds the filters of a task query. Only IsReadUnexecute raises change notification; Category
    /// and CreateStartTime assign silently.
    /// </summary>
    public class QueryConditions : SimpleViewModel
    {
        private List<InstrumentType> _category;

        public List<InstrumentType> Category
        {
            get { return _category; }
            set { _category = value; }
        }
        private string _createStartTime;

        public string CreateStartTime
        {
            get { return _createStartTime; }
            set { _createStartTime = value; }
        }
        private bool _IsReadUnexecute;

        public bool IsReadUnexecute
        {
            get { return _IsReadUnexecute; }
            set { SetPropertyValue<bool>(ref _IsReadUnexecute, value, "IsReadUnexecute"); }
        }

        public QueryConditions()
        {
        }

        /// <summary>
        /// Assigns through the properties, so IsReadUnexecute goes through SetPropertyValue while
        /// the other two are stored directly. Category keeps the caller's list object rather than a
        /// copy.
        /// </summary>
        public QueryConditions(bool isReadUnexecute, List<InstrumentType> category, string createStartTime)
        {
            IsReadUnexecute = isReadUnexecute;
            Category = category;
            CreateStartTime = createStartTime;
        }
    }
}
