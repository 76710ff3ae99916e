/*
 * Holds the data for one task as a bindable row, built on SimpleViewModel and ISequencedObject. It
 * carries a sequence and rank number, a selection flag, an imported flag, device identity strings,
 * text dates and a task count. It also holds references to the task header, a generic instrument,
 * four typed instrument objects, and as-found and as-left result records. Every property stores
 * its value through SetPropertyValue. The only logic is in the UUTTypeID setter, which also fills
 * UUTTypeName with a localized string. Writing UUTTypeID therefore overwrites any UUTTypeName
 * assigned before it.
 */
using Cal2.Windows.Mvvm;
using Selbera.Comm.Devices.DPCEX;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    /// <summary>
    /// IsSelected starts true and Imported starts false, so a newly created row is selected and not
    /// marked as imported until code changes either flag.
    /// </summary>
    public class ScanedTask : SimpleViewModel, Cal2.Core.Interfaces.ISequencedObject
    {
        #region
        private int _SequenceNumber;
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber);
            }
        }

        /// <summary>
        /// The UUTTypeID setter normally fills this. A value assigned here directly lasts only
        /// until UUTTypeID is next written.
        /// </summary>
        private string _UUTTypeName;
        public string UUTTypeName
        {
            get { return _UUTTypeName; }
            set
            {
                SetPropertyValue(ref _UUTTypeName, value);
            }
        }

        private int _UUTTypeID;
        public int UUTTypeID
        {
            get { return _UUTTypeID; }
            set
            {
                // The ID is stored before the name is looked up. The switch below runs on every
                // assignment, even when the same ID is written again, so UUTTypeName is rewritten
                // each time.
                SetPropertyValue(ref _UUTTypeID, value);
                // Maps each listed ID to a localization key and fetches the string once, at
                // assignment time. The stored name stays in the language that was active then.
                // Example: assigning 100200 stores the text for
                // LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE.
                switch (value)
                {
                    case 100100:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DIALPRESSUREGAUGE");
                        break;
                    case 100200:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
                        break;
                    case 100300:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
                        break;
                    case 100400:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");
                        break;
                    case 1001100:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");
                        break;
                    case 100600:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESENSORS");
                        break;
                    case 400010:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INDICATORSRECORDERS");
                        break;
                    case 400020:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TRANSMITTERS");
                        break;
                    case 400030:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTCLASS_NAME_PROCESSINSTRUMENTS");
                        break;
                    case 220020:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SWITCHESTHERMOSTATS");
                        break;
                    case 330010:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_LOOPINDICATORS");
                        break;
                    case 330030:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUT_P15_SIGNALISOLATORCONVERTERS");
                        break;
                    case 330020:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SIGNALISOLATORCONVERTERS");
                        break;
                    case 330040:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_LIMITSWITCHESALARMS");
                        break;
                    case 320010:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DELTAPRESSUREFLOWMETERS");
                        break;
                    case 320020:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INSTANTANEOUSFLOWMETERS");
                        break;
                    case 320040:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TACHOMETERSVORTEXMETERS");
                        break;
                    case 320030:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_FLOWVOLUMETOTALIZERS");
                        break;
                    // Any ID not listed, including an explicit 0, gets this fallback text rather
                    // than null. If UUTTypeID is never assigned at all, UUTTypeName stays null.
                    default:
                        this.UUTTypeName = LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_UNKNOWNPRESSUREGAUGE");
                        break;
                }
            }
        }

        /// <summary>
        /// Plain stored number. Nothing in this class derives it from SequenceNumber or checks its
        /// range.
        /// </summary>
        private int _RankNumber;
        public int RankNumber
        {
            get { return _RankNumber; }
            set
            {
                SetPropertyValue(ref _RankNumber, value);
            }
        }

        /// <summary>
        /// Defaults to true, so a new row starts selected until it is cleared.
        /// </summary>
        private bool _IsSelected = true;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                SetPropertyValue(ref _IsSelected, value);
            }
        }

        /// <summary>
        /// DeviceName, DeviceNo, DeviceID and Guid are independent strings. None is checked for
        /// format, uniqueness or null here.
        /// </summary>
        private string _DeviceName;
        public string DeviceName
        {
            get { return _DeviceName; }
            set
            {
                SetPropertyValue(ref _DeviceName, value, () => DeviceName);
            }
        }

        private string _DeviceNo;
        public string DeviceNo
        {
            get { return _DeviceNo; }
            set
            {
                SetPropertyValue(ref _DeviceNo, value, () => DeviceNo);
            }
        }

        private string _DeviceID;
        public string DeviceID
        {
            get { return _DeviceID; }
            set
            {
                SetPropertyValue(ref _DeviceID, value, () => DeviceID);
            }
        }

        private string _Guid;
        public string Guid
        {
            get { return _Guid; }
            set
            {
                SetPropertyValue(ref _Guid, value, () => Guid);
            }
        }

        /// <summary>
        /// Starts false, and no code in this class sets it.
        /// </summary>
        private bool _Imported = false;
        public bool Imported
        {
            get { return _Imported; }
            set
            {
                SetPropertyValue(ref _Imported, value, () => Imported);
            }
        }

        /// <summary>
        /// Stored as given. Nothing here counts tasks to produce this value.
        /// </summary>
        private int _TaskCounts;
        public int TaskCounts
        {
            get { return _TaskCounts; }
            set
            {
                SetPropertyValue(ref _TaskCounts, value, () => TaskCounts);
            }
        }

        /// <summary>
        /// Both dates are kept as plain strings. No parsing or format check happens here.
        /// </summary>
        private string _CreateDate;
        public string CreateDate
        {
            get { return _CreateDate; }
            set
            {
                SetPropertyValue(ref _CreateDate, value, () => CreateDate);
            }
        }

        private string _UpdateDate;
        public string UpdateDate 
        {
            get { return _UpdateDate; }
            set
            {
                SetPropertyValue(ref _UpdateDate, value, () => UpdateDate);
            }
        }


        /// <summary>
        /// Starts false and is only changed through its setter.
        /// </summary>
        private bool isNotSearchUUT = false;
        public bool IsNotSearchUUT
        {
            get { return isNotSearchUUT; }
            set
            {
                SetPropertyValue(ref isNotSearchUUT, value, () => IsNotSearchUUT);
            }
        }

        /// <summary>
        /// Starts as a new UUTType instance rather than null, so its members can be read before any
        /// assignment. Assigning null replaces that instance.
        /// </summary>
        private UUTType _ScanedUUTType = new UUTType();
        public UUTType ScanedUUTType
        {
            get { return _ScanedUUTType; }
            set
            {
                SetPropertyValue(ref _ScanedUUTType, value, () => ScanedUUTType);
            }
        }

        /// <summary>
        /// Stored independently. Nothing here ties it to UUTTypeID or to which instrument property
        /// is filled.
        /// </summary>
        private InstrumentCategory _Category;
        public InstrumentCategory Category
        {
            get { return _Category; }
            set
            {
                SetPropertyValue(ref _Category, value, () => Category);
            }
        }

        /// <summary>
        /// 任务
        /// </summary>
        public TTask _TaskHeader;
        /// <summary>
        /// Writes go through SetPropertyValue on the backing field declared above.
        /// </summary>
        public TTask TaskHeader
        {
            get { return _TaskHeader; }
            set
            {
                SetPropertyValue(ref _TaskHeader, value, () => TaskHeader);
            }
        }

        /// <summary>
        /// Instrument and the four typed instrument properties below are separate slots. Setting
        /// one leaves the others unchanged, and none is derived from another.
        /// </summary>
        private Instrument _Instrument;
        public Instrument Instrument
        {
            get { return _Instrument; }
            set
            {
                SetPropertyValue(ref _Instrument, value, () => Instrument);
            }
        }

        private PressureInstrument _PressureInstrument;
        public PressureInstrument PressureInstrument
        {
            get { return _PressureInstrument; }
            set
            {
                SetPropertyValue(ref _PressureInstrument, value, () => PressureInstrument);
            }
        }

        private TempInstrument _TempInstrument;
        public TempInstrument TempInstrument
		{
			get { return _TempInstrument; }
			set
			{
				SetPropertyValue(ref _TempInstrument, value, () => TempInstrument);
			}
		}

        private LoopInstrument _LoopInstrument;
        public LoopInstrument LoopInstrument
        {
            get { return _LoopInstrument; }
            set
            {
                SetPropertyValue(ref _LoopInstrument, value, () => LoopInstrument);
            }
        }

        private FlowInstrument _FlowInstrument;
        public FlowInstrument FlowInstrument
        {
            get { return _FlowInstrument; }
            set
            {
                SetPropertyValue(ref _FlowInstrument, value, () => FlowInstrument);
            }
        }

        /// <summary>
        /// The as-left and as-found results are held apart. Each stays null until it is assigned.
        /// </summary>
        private TaskResultInfo _AsLeftTaskResultInfo;
        public TaskResultInfo AsLeftTaskResultInfo
        {
            get { return _AsLeftTaskResultInfo; }
            set
            {
                SetPropertyValue(ref _AsLeftTaskResultInfo, value, () => AsLeftTaskResultInfo);
            }
        }

        private TaskResultInfo _AsFoundTaskResultInfo;
        public TaskResultInfo AsFoundTaskResultInfo
        {
            get { return _AsFoundTaskResultInfo; }
            set
            {
                SetPropertyValue(ref _AsFoundTaskResultInfo, value, () => AsFoundTaskResultInfo);
            }
        }

        #endregion


    }
}
