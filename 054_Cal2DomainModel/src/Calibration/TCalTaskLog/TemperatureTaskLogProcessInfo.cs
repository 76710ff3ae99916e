/*
 * Holds one entry of a temperature task's process log, plus the observable collection that groups
 * such entries. Each entry stores raw fields (time, set point, channel readings, error text). Its
 * InfoTypeID decides how the computed properties render it: InfoType turns the ID into a
 * ProcessInfoType, and Note builds localized multi-line text whose content follows that type. The
 * [NotMapped] members are left out of the storage mapping, and SequenceNumber is also skipped by
 * binary serialization. The collection takes in a batch of entries, passes them to
 * SequencingService once all are added, and offers filtered or copied views.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using Cal2.Core.Interfaces;
using Cal2.Core.Services;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.TCalTaskLog
{
    [Serializable]
    public class TemperatureTaskLogProcessInfo : SimpleViewModel, ISequencedObject
    {
        /// <summary>
        /// Marked NonSerialized and NotMapped, so a deserialized or freshly loaded entry holds 0
        /// here until a sequence is set again, for example by TempTaskProcessInfoCollection's
        /// constructor.
        /// </summary>
        [NonSerialized]
        private int _sequenceNumber;
        [NotMapped]
        public int SequenceNumber
        {
            get { return _sequenceNumber; }
            set { SetPropertyValue(ref _sequenceNumber, value, "SequenceNumber"); }
        }

        private string _ID;
        public string ID
        {
            get { return _ID; }
            set { SetPropertyValue(ref _ID, value, () => ID); }
        }

        private string _LogID;
        public string LogID
        {
            get { return _LogID; }
            set { SetPropertyValue(ref _LogID, value, () => LogID); }
        }

        private DateTime _LogTime;
        public DateTime LogTime
        {
            get { return _LogTime; }
            set { SetPropertyValue(ref _LogTime, value, () => LogTime); }
        }

        private double _CurrentSetPoint;
        public double CurrentSetPoint
        {
            get { return _CurrentSetPoint; }
            set { SetPropertyValue(ref _CurrentSetPoint, value, () => CurrentSetPoint); }
        }

        private string _TemperatureUnit;
        public string TemperatureUnit
        {
            get { return _TemperatureUnit; }
            set { SetPropertyValue(ref _TemperatureUnit, value, () => TemperatureUnit); }
        }

        private string _TaskStatus;
        public string TaskStatus
        {
            get { return _TaskStatus; }
            set { SetPropertyValue(ref _TaskStatus, value, () => TaskStatus); }
        }

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue(ref _Description, value, () => Description); }
        }

        /// <summary>
        /// Null means no type was recorded; InfoType then reports ProcessInfoType.General and
        /// IsCommError reads false.
        /// </summary>
        private byte? _InfoTypeID = null;
        public byte? InfoTypeID
        {
            get { return _InfoTypeID; }
            set
            {
                SetPropertyValue(ref _InfoTypeID, value, () => InfoTypeID);
                // IsCommError is derived from this ID and has no backing field of its own, so its
                // change has to be announced here for bound views to refresh.
                RaisePropertyChanged("IsCommError");
            }
        }

        /// <summary>
        /// IsAsc starts as true and GroupIndex and CycleIndex as -1; the parameterless constructor
        /// leaves them at these values.
        /// </summary>
        private bool _IsAsc = true;
        public bool IsAsc
        {
            get { return _IsAsc; }
            set { SetPropertyValue(ref _IsAsc, value, () => IsAsc); }
        }
        private int _GroupIndex = -1;
        public int GroupIndex
        {
            get { return _GroupIndex; }
            set { SetPropertyValue(ref _GroupIndex, value, () => GroupIndex); }
        }
        private int _CycleIndex = -1;
        public int CycleIndex
        {
            get { return _CycleIndex; }
            set { SetPropertyValue(ref _CycleIndex, value, () => CycleIndex); }
        }

        private string _Message;
        public string Message
        {
            get { return _Message; }
            set { SetPropertyValue(ref _Message, value, () => Message); }
        }

        private double? _OriginalElectricalSignalValue;
        public double? OriginalElectricalSignalValue
        {
            get { return _OriginalElectricalSignalValue; }
            set { SetPropertyValue(ref _OriginalElectricalSignalValue, value, () => OriginalElectricalSignalValue); }
        }

        private double? _CJCValue;
        public double? CJCValue
        {
            get { return _CJCValue; }
            set { SetPropertyValue(ref _CJCValue, value, () => CJCValue); }
        }

        private double? _ElectricalSignalValue;
        public double? ElectricalSignalValue
        {
            get { return _ElectricalSignalValue; }
            set { SetPropertyValue(ref _ElectricalSignalValue, value, () => ElectricalSignalValue); }
        }

        private double? _TemperatureValue;
        public double? TemperatureValue
        {
            get { return _TemperatureValue; }
            set { SetPropertyValue(ref _TemperatureValue, value, () => TemperatureValue); }
        }

        private string _ElectricalUnit;
        public string ElectricalUnit
        {
            get { return _ElectricalUnit; }
            set { SetPropertyValue(ref _ElectricalUnit, value, () => ElectricalUnit); }
        }

        private string _ChannelName;
        public string ChannelName
        {
            get { return _ChannelName; }
            set { SetPropertyValue(ref _ChannelName, value, () => ChannelName); }
        }

        private string _PanelName;
        public string PanelName
        {
            get { return _PanelName; }
            set { SetPropertyValue(ref _PanelName, value, () => PanelName); }
        }

        private string _ErrorInfo;
        public string ErrorInfo
        {
            get { return _ErrorInfo; }
            set { SetPropertyValue(ref _ErrorInfo, value, () => ErrorInfo); }
        }

        private string _Details;
        public string Details
        {
            get { return _Details; }
            set { SetPropertyValue(ref _Details, value, () => Details); }
        }

        private string _CommContent;
        public string CommContent
        {
            get { return _CommContent; }
            set { SetPropertyValue(ref _CommContent, value, () => CommContent); }
        }

        private double? _TemperatureControllerPV;
        public double? TemperatureControllerPV
        {
            get { return _TemperatureControllerPV; }
            set { SetPropertyValue(ref _TemperatureControllerPV, value, () => TemperatureControllerPV); }
        }

        private double? _StandardTemperature;
        public double? StandardTemperature
        {
            get { return _StandardTemperature; }
            set { SetPropertyValue(ref _StandardTemperature, value, () => StandardTemperature); }
        }
        [NotMapped]
        public string LogTimeString
        {
            get
            {
                // Fixed 24-hour pattern. In a .NET custom format the '/' is replaced by the
                // current culture's date separator, so the output can differ between cultures.
                return LogTime.ToString("yyyy/MM/dd HH:mm:ss");
            }
        }
        [NotMapped]
        public string CurrentSetPointString
        {
            get
            {
                // A NaN set point renders as an empty string instead of "NaN". Otherwise the
                // result is the value, a space and the unit: 150 with unit "C" gives "150 C", with
                // number formatting following the current culture.
                if (double.IsNaN(CurrentSetPoint))
                {
                    return "";
                }
                else
                {
                    return CurrentSetPoint.ToString() + " " + TemperatureUnit;
                }
            }
        }
        [NotMapped]
        public ProcessInfoType InfoType
        {
            // Reading maps a stored ID through ProcessInfoType.Parse and falls back to General
            // when none is stored. Writing stores only the ID, so the InfoTypeID setter runs and
            // raises the IsCommError notification.
            get {
                if (InfoTypeID.HasValue)
                {
                    return ProcessInfoType.Parse(InfoTypeID.Value);
                }
                else
                    return ProcessInfoType.General;
            }
            set
            {
                InfoTypeID = value.ID;
            }
        }
        [NotMapped]
        public bool IsCommError
        {
            get
            {
                // A null InfoTypeID compares unequal to any ID, so entries without a type are
                // never reported as comm errors.
                return InfoTypeID == ProcessInfoType.CommError.ID;
            }
        }
        [NotMapped]
        public string Note
        {
            get
            {
                // Builds the display text by type. Each localized label is followed by ": " and a
                // value, and lines are joined by CRLF; a nullable number with no value prints as
                // an empty string.
                string s = string.Empty;
                if (InfoType == ProcessInfoType.ChannelData)
                {
                    s+= LanguageHelper.Instance.GetString("LANG_SCANNERDATATYPE_CHANNEL") + ": " + ChannelName + "\r\n";
                    s += LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_SENSOR") + ": " + PanelName + "\r\n";
                    // A unit containing "mv" in any letter case is shown as a potential reading
                    // and adds the CJC value under the cold-junction label. Any other unit shows
                    // the original signal under the resistance label. For a value 4.1 with unit
                    // "mV" the line reads "<label>: 4.1mV", with no space before the unit.
                    if (ElectricalUnit.ToLower().Contains("mv"))
                    {
                        s += LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_ORIGINALPOTENTIAL") + ": " + OriginalElectricalSignalValue.ToString() + ElectricalUnit + "\r\n";

                        s += LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_COLDJUNCTIONTEMPERATURE") + ": " + CJCValue.ToString() + TemperatureUnit;
                    }
                    else
                    {
                        s += LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_RESISTANCE") + ": " + OriginalElectricalSignalValue.ToString() + ElectricalUnit;
                    }
                    // The temperature line is added only when a value exists and is not NaN. It
                    // starts with its own CRLF because the line before it ends without one.
                    if(TemperatureValue.HasValue && !double.IsNaN(TemperatureValue.Value))
                        s += "\r\n" + LanguageHelper.Instance.GetString("LANG_UUT_TEMPERATUREVALUE") + ": " + TemperatureValue.ToString() + TemperatureUnit;
                }
                else if (InfoType == ProcessInfoType.ChartPoint)
                {
                    // Chart points show the controller PV and the standard temperature, both in
                    // the entry's temperature unit.
                    s += LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_CONTROLLERPV") + ": " + TemperatureControllerPV.ToString() + TemperatureUnit + "\r\n";
                    s += LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SECONDARY_TEMPERATURE_REFTEMPERATURE") + ": " + StandardTemperature.ToString() + TemperatureUnit;
                }
                else if (InfoType == ProcessInfoType.Error
                    || InfoType == ProcessInfoType.CommError)
                {
                    // Error and CommError share this layout. The channel and sensor lines appear
                    // only when those names are non-empty, while the details line is always added,
                    // even when Details is empty.
                    s += LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_ERRORINFO") + ": " + ErrorInfo + "\r\n";
                    if (!string.IsNullOrEmpty(ChannelName))
                        s += LanguageHelper.Instance.GetString("LANG_SCANNERDATATYPE_CHANNEL") + ": " + ChannelName + "\r\n";
                    if (!string.IsNullOrEmpty(PanelName))
                        s += LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_SENSOR") + ": " + PanelName + "\r\n";
                    s += LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_DETAILS") + ": " + Details;
                }
                else
                {
                    // Every other type, including General, shows Message as it is, which may be
                    // null.
                    s = Message;
                }
                return s;
            }
        }
        [NotMapped]
        public string CommErrorNote
        {
            get
            {
                // Unlike Note, this always uses the error layout whatever InfoType is. It adds
                // Description and CommContent lines when they are present and drops the details
                // line when Details is empty, so the result can end with a trailing CRLF.
                string s = string.Empty;
                s += LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_ERRORINFO") + ": " + ErrorInfo + "\r\n";
                if (!string.IsNullOrEmpty(ChannelName))
                    s += LanguageHelper.Instance.GetString("LANG_SCANNERDATATYPE_CHANNEL") + ": " + ChannelName + "\r\n";
                if (!string.IsNullOrEmpty(PanelName))
                    s += LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_SENSOR") + ": " + PanelName + "\r\n";
                if (!string.IsNullOrEmpty(Description))
                    s += Description + "\r\n";
                if (!string.IsNullOrEmpty(CommContent))
                    s += LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_COMMCONTENT") + ": " + CommContent +"\r\n";
                if (!string.IsNullOrEmpty(Details))
                    s += LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_DETAILS") + ": " + Details;
                return s;
            }
        }

        /// <summary>
        /// Leaves every field at its initializer, so InfoTypeID is null and the entry reads as
        /// General.
        /// </summary>
        public TemperatureTaskLogProcessInfo()
        { }
        /// <summary>
        /// ID, LogID, InfoTypeID and the reading fields are left unset, so CycleIndex stays -1 and
        /// the type stays General.
        /// </summary>
        public TemperatureTaskLogProcessInfo(DateTime logTime, double setPoint, string tempUnit, string taskStatus, string description, bool isAsc, int groupIndex)
            :this()
        {
            LogTime = logTime;
            CurrentSetPoint = setPoint;
            TemperatureUnit = tempUnit;
            TaskStatus = taskStatus;
            Description = description;
            IsAsc = isAsc;
            GroupIndex = groupIndex;
        }
    }
    /// <summary>
    /// Observable list of log entries that raises change notifications for bound views.
    /// </summary>
    [Serializable]
    public class TempTaskProcessInfoCollection : ObservableCollection<TemperatureTaskLogProcessInfo>
    {
        public TempTaskProcessInfoCollection()
        {
        }
        /// <summary>
        /// Entries are added one at a time, and each addition raises a collection-changed event.
        /// The sequencing call runs only after the whole batch is in, so it sees the final list.
        /// Passing a null infos throws when the foreach tries to enumerate it.
        /// </summary>
        public TempTaskProcessInfoCollection(IEnumerable<TemperatureTaskLogProcessInfo> infos):this()
        {
            foreach (TemperatureTaskLogProcessInfo info in infos)
            {
                Add(info);
            }
            SequencingService.SetCollectionSequence<TemperatureTaskLogProcessInfo>(this.Items);
        }
        public List<TemperatureTaskLogProcessInfo> GetChartPoints()
        {
            // Returns a new list of the non-null entries whose type is ChartPoint, in collection
            // order; later changes to this collection do not alter it.
            return this.Where(t => t != null && t.InfoType == ProcessInfoType.ChartPoint).ToList();
        }
        public ObservableCollection<TemperatureTaskLogProcessInfo> GetItems()
        {
            // Copies the current entries into a separate ObservableCollection, so adding or
            // removing there leaves this collection unchanged, though both hold the same entry
            // objects.
            return new ObservableCollection<TemperatureTaskLogProcessInfo>(Items);
        }
    }
}
