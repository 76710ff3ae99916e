/*
 * Models one task row for the DPC2 task import assistant as a bindable view model. The UUTTypeID
 * setter also fills the display name from a fixed table, and two read-only properties split that
 * ID into its leading two digits and the rest. Each task carries three lists of TaskResultInfo
 * (as-left, as-found and default), plus a selected entry for each of the first two.
 * GetSelectDataIds and GetAllDataIds read those lists and build the upper-case hex ID strings that
 * identify results, pairing as-left with as-found results when the caller passes settingMode true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Comm.Devices.DPC2;
using System.Collections.ObjectModel;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows.Resources;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    /// <summary>
    /// Every setter passes its backing field by reference to SetPropertyValue, some with a lambda
    /// and some with the property name as a string. If a property is renamed, its string must be
    /// changed to match.
    /// </summary>
    public class ScanedTask : SimpleViewModel, ISequencedObject
    {

        private int _SequenceNumber;

        #region model property
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { this.SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }

        /// <summary>
        /// Normally written by the UUTTypeID setter, though it can also be set on its own.
        /// </summary>
        private string _UUTTypeName;

        public string UUTTypeName
        {
            get { return _UUTTypeName; }
            set { this.SetPropertyValue(ref _UUTTypeName, value, "UUTTypeName"); }
        }

        /// <summary>
        /// Parses the first two decimal digits of UUTTypeID: 100200 gives "10" and so 10. An ID
        /// with fewer than two characters, such as 5, makes Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int UUTTypeFirstBy
        {
            get { return Int32.Parse(UUTTypeID.ToString().Substring(0, 2)); }
        }
        /// <summary>
        /// Parses every digit after the first two: 100200 gives "0200", so 200, and 1001100 gives
        /// "01100", so 1100. A two-digit ID leaves an empty string, and Int32.Parse throws
        /// FormatException.
        /// </summary>
        public int UUTTypeSecondBy
        {
            get
            {
                return Int32.Parse(UUTTypeID.ToString().Substring(2, UUTTypeID.ToString().Length - 2));
            }
        }

        private int _UUTTypeID;

        public int UUTTypeID
        {
            get { return _UUTTypeID; }
            set
            {
                // The name switch below runs on every assignment, even when the value is
                // unchanged, so assigning the same ID again looks the localized name up again.
                this.SetPropertyValue(ref _UUTTypeID, value, "UUTTypeID");
                // Only the listed IDs get a specific name. For example, 100200 looks up the
                // digital pressure gauge text, while 100500 is not listed and falls to the
                // default.
                switch(value)
                {
                    case 100100:
                        UUTTypeName = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DIALPRESSUREGAUGE");
                        break;
                    case 100200:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
                        break;
                    case 100300:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
                        break;
                    case 100400:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");
                        break;
                    case 1001100:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");
                        break;
                    case 100600:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESENSORS");
                        break;
                    case 400010:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTCLASS_NAME_DIGITALINDICATOR");
                        break;
                    case 400020:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURETRANSMITTER");
                        break;
                    case 400030:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURESWITCH");
                        break;
                    case 330010:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_LOOPINDICATORS");
                        break;
                    case 330030:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SENSORSTRANSMITTERS");
                        break;
                    case 330020:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SIGNALISOLATORCONVERTERS");
                        break;
                    case 330040:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_LIMITSWITCHESALARMS");
                        break;
                    case 320010:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DELTAPRESSUREFLOWMETERS");
                        break;
                    case 320020:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INSTANTANEOUSFLOWMETERS");
                        break;
                    case 320040:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TACHOMETERSVORTEXMETERS");
                        break;
                    case 320030:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_FLOWVOLUMETOTALIZERS");
                        break;
                    case 220010:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUT_P15_TEMPERATURETRANSMITTERWITHSENSOR");
                        break;
                    case 220020:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUT_P15_TEMPERATURESWITCHWITHSENSOR");
                        break;
                    case 220000:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_UUT_P15_TEMPERATUREINDICATORWITHSENSOR");
                        break;
                    // Any ID not in the table, including zero, is shown with the unknown pressure
                    // gauge text.
                    default:
                        UUTTypeName = LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_UNKNOWNPRESSUREGAUGE");
                        break;
                }
            }
        }

        private int _RankNumber;

        public int RankNumber
        {
            get { return _RankNumber; }
            set { this.SetPropertyValue(ref _RankNumber, value, "RankNumber"); }
        }

        /// <summary>
        /// New rows start selected, unlike TaskResultInfo entries, which start unselected.
        /// </summary>
        private bool _IsSelected = true;

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { this.SetPropertyValue(ref _IsSelected, value, "IsSelected"); }
        }

        private string _DeviceName;

        public string DeviceName
        {
            get { return _DeviceName; }
            set { this.SetPropertyValue(ref _DeviceName, value, () => DeviceName); }
        }

        private string _DeviceNo;

        public string DeviceNo
        {
            get { return _DeviceNo; }
            set { this.SetPropertyValue(ref _DeviceNo, value, () => DeviceNo); }
        }

        private string _DeviceID;

        public string DeviceID
        {
            get { return _DeviceID; }
            set { this.SetPropertyValue(ref _DeviceID, value, () => DeviceID); }
        }


        private Guid _Guid;

        public Guid Guid
        {
            get { return _Guid; }
            set { this.SetPropertyValue(ref _Guid, value, () => Guid); }
        }

        private bool _Imported = false;

        public bool Imported
        {
            get { return _Imported; }
            set { this.SetPropertyValue(ref _Imported, value, () => Imported); }
        }


        private int _TaskCounts;

        public int TaskCounts
        {
            get { return _TaskCounts; }
            set { this.SetPropertyValue(ref _TaskCounts, value, () => TaskCounts); }
        }

        private DateTime _CreateDate;

        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { this.SetPropertyValue(ref _CreateDate, value, () => CreateDate); }
        }

        private DateTime _UpdateDate;

        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { this.SetPropertyValue(ref _UpdateDate, value, () => UpdateDate); }
        }

        private bool isNotSearchUUT = false;

        public bool IsNotSearchUUT
        {
            get { return isNotSearchUUT; }
            set { this.SetPropertyValue(ref isNotSearchUUT, value, () => IsNotSearchUUT); }
        }


        private TaskStruct _TaskStruct;

        public TaskStruct TaskStruct
        {
            get { return _TaskStruct; }
            set { this.SetPropertyValue(ref _TaskStruct, value, () => TaskStruct); }
        }

        private InstrumentCategory _Category;
        public InstrumentCategory Category
        {
            get { return _Category; }
            set { this.SetPropertyValue(ref _Category, value, () => Category); }
        }

        public DITTaskHeader _TaskHeader;
        public DITTaskHeader TaskHeader
        {
            get { return _TaskHeader; }
            set { this.SetPropertyValue(ref _TaskHeader, value, () => TaskHeader); }
        }

        private DIInstrument _Instrument;
        public DIInstrument Instrument
        {
            get { return _Instrument; }
            set { this.SetPropertyValue(ref _Instrument, value, () => Instrument); }
        }


        /// <summary>
        /// Starts as a fresh UUTType rather than null, so it is non-null until replaced.
        /// </summary>
        private UUTType _ScanedUUTType = new UUTType();

        public UUTType ScanedUUTType
        {
            get { return _ScanedUUTType; }
            set { this.SetPropertyValue(ref _ScanedUUTType, value, () => ScanedUUTType); }
        }

        /// <summary>
        /// The selected as-left and as-found entries start as empty placeholders rather than null.
        /// They are separate from the IsSelected flags that the ID methods read.
        /// </summary>
        private TaskResultInfo _SelectedAsLeftTaskResultInfo = new TaskResultInfo();

        public TaskResultInfo SelectedAsLeftTaskResultInfo
        {
            get
            {
                return this._SelectedAsLeftTaskResultInfo;
            }
            set
            {
                this.SetPropertyValue(ref this._SelectedAsLeftTaskResultInfo, value, () => this.SelectedAsLeftTaskResultInfo);
            }
        }

        private TaskResultInfo _SelectedAsFoundTaskResultInfo = new TaskResultInfo();

        public TaskResultInfo SelectedAsFoundTaskResultInfo
        {
            get
            {
                return this._SelectedAsFoundTaskResultInfo;
            }
            set
            {
                this.SetPropertyValue(ref this._SelectedAsFoundTaskResultInfo, value, () => this.SelectedAsFoundTaskResultInfo);
            }
        }


        /// <summary>
        /// The three result lists start empty rather than null, so the Count and foreach calls in
        /// the ID methods work on a new row; setting one to null would make them throw.
        /// </summary>
        private ObservableCollection<TaskResultInfo> _AsLeftTaskResultInfo = new ObservableCollection<TaskResultInfo>();

        public ObservableCollection<TaskResultInfo> AsLeftTaskResultInfo
        {
            get { return _AsLeftTaskResultInfo; }
            set { this.SetPropertyValue(ref _AsLeftTaskResultInfo, value, () => AsLeftTaskResultInfo); }
        }

        private ObservableCollection<TaskResultInfo> _AsFoundTaskResultInfo = new ObservableCollection<TaskResultInfo>();

        public ObservableCollection<TaskResultInfo> AsFoundTaskResultInfo
        {
            get { return _AsFoundTaskResultInfo; }
            set { this.SetPropertyValue(ref _AsFoundTaskResultInfo, value, () => AsFoundTaskResultInfo); }
        }

        private ObservableCollection<TaskResultInfo> _DefaultTaskResultInfo = new ObservableCollection<TaskResultInfo>();

        public ObservableCollection<TaskResultInfo> DefaultTaskResultInfo
        {
            get { return _DefaultTaskResultInfo; }
            set { this.SetPropertyValue(ref _DefaultTaskResultInfo, value, () => DefaultTaskResultInfo); }
        }

        #endregion


        #region Commands

        public IDelegateCommand IsAllSelectedChangedCommand { get; private set; }


        #endregion

        #region functions

       

        /// <summary>
        /// Returns the IDs of the chosen results. In settingMode, when both the as-left and
        /// as-found lists have at least one selected entry, it returns one combined ID per selected
        /// pair. Otherwise, including settingMode with one side unselected, it returns the full IDs
        /// of the selected default results. The list is empty when nothing qualifies.
        /// </summary>
        public List<String> GetSelectDataIds(bool settingMode)
        {
            List<String> Ids = new List<String>();
            // Both sides must have a selection: with two as-left entries selected and no as-found
            // entry selected, the pairing branch is skipped and the default list is used instead.
            if (settingMode && AsLeftTaskResultInfo.Count(p => p.IsSelected) > 0
                && AsFoundTaskResultInfo.Count(p => p.IsSelected) > 0)
            {
                // The as-left loop is outer, so all pairs for the first selected as-left result
                // come before those for the next; two selected as-left and three selected as-found
                // give six IDs.
                foreach (TaskResultInfo asleft in AsLeftTaskResultInfo)
                {
                    if (!asleft.IsSelected)
                        continue;
                    foreach (TaskResultInfo asFound in AsFoundTaskResultInfo)
                    {
                        if (!asFound.IsSelected)
                            continue;
                        // Each combined ID joins the upper-case "N" text of the as-left ID from
                        // index 16 onward with the same tail of the as-found ID. For a Guid, "N"
                        // has 32 hex digits, so each tail is the last 16 and the result is 32
                        // characters.
                        Ids.Add(asleft.ResultInfoHeader.ID.ToString("N").ToUpper().Substring(16) + asFound.ResultInfoHeader.ID.ToString("N").ToUpper().Substring(16));
                    }
                }
            }
            else
            {
                foreach (TaskResultInfo t in DefaultTaskResultInfo)
                {
                    if (t.IsSelected)
                    {
                        // Default results keep the whole upper-case "N" text of their ID.
                        Ids.Add(t.ResultInfoHeader.ID.ToString("N").ToUpper());
                    }
                }
            }
            return Ids;
        }


        /// <summary>
        /// Returns IDs for every result, ignoring IsSelected: first each default result's full ID,
        /// then, only in settingMode, a combined ID for every as-left and as-found pair. Two
        /// default, two as-left and three as-found results give 2 + 6 = 8 IDs with settingMode
        /// true, and 2 with it false. Duplicates are kept.
        /// </summary>
        public List<String> GetAllDataIds(bool settingMode)
        {
            List<String> Ids = new List<String>();
          
                foreach (TaskResultInfo t in DefaultTaskResultInfo)
                {
                    Ids.Add(t.ResultInfoHeader.ID.ToString("N").ToUpper());
                }

               
                    if (settingMode)
                    {
                        foreach (TaskResultInfo asleft in AsLeftTaskResultInfo)
                        {

                            foreach (TaskResultInfo asFound in AsFoundTaskResultInfo)
                            {

                                // Built the same way as in GetSelectDataIds, so a given pair
                                // yields the same string from both methods.
                                Ids.Add(asleft.ResultInfoHeader.ID.ToString("N").ToUpper().Substring(16) + asFound.ResultInfoHeader.ID.ToString("N").ToUpper().Substring(16));
                            }
                        }
                    }
               

                   
                
            
            return Ids;
        }


        #endregion
    }
}
