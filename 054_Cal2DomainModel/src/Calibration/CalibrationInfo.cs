/*
 * Holds the descriptive and workflow data of one calibration record as bindable properties:
 * identity, environment readings, people, dates, statuses, interval, lab, norms, devices and
 * standards. Every setter raises change notifications through SimpleViewModel. The whole object is
 * stored as one blob: BuildInfo binary-serializes and compresses it, and LoadInfo reverses that.
 * The LoadInfo overload taking CalibrationData then overwrites header fields with the record's own
 * columns. A few setters keep related properties consistent: switching IsEnvironmentRange converts
 * between single readings and ranges, and setting Auditor or Approver fills or clears the matching
 * date and status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Collections.ObjectModel;

using Cal2.Windows.Mvvm;

using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration;

using Cal2.DomainModel.Common;
using Cal2.Util;

using Cal2.DomainModel.TestConfiguration;

using Cal2.Wpf.ModuleBase.Localization;

using Selbera.Domain;
using Selbera.Domain.Thermology;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration
{
    /// <summary>
    /// Marked Serializable because BuildInfo and LoadInfo round-trip the entire instance, so every
    /// field added here becomes part of the stored blob unless it is marked NonSerialized, as
    /// AuditorList is.
    /// </summary>
    [Serializable]
    public class CalibrationInfo : SimpleViewModel
    {
        public CalibrationInfo()
        {
        }

        /// <summary>
        /// A new record starts as InCalibration until a result is assigned or LoadInfo copies
        /// TestResultStatus into it.
        /// </summary>
        private CalibrationRecordTestItemStatus _CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
        private string _TestSolutionCode;
        public string TestSolutionCode
        {
            get { return _TestSolutionCode; }
            set { SetPropertyValue(ref _TestSolutionCode, value, () => TestSolutionCode); }
        }

        private string _TestSolutionName;
        public string TestSolutionName
        {
            get { return _TestSolutionName; }
            set { SetPropertyValue(ref _TestSolutionName, value, () => TestSolutionName); }
        }

        private string _RecordNo;
        public string RecordNo
        {
            get { return _RecordNo; }
            set { SetPropertyValue(ref _RecordNo, value, () => RecordNo); }
        }

        public Cal2.MetrologyBase.CalibrationRecordTestItemStatus CalibrationResult
        {
            get { return _CalibrationResult; }
            set { SetPropertyValue(ref _CalibrationResult, value, "CalibrationResult", true); }
        }

        private string _Verifier;
        public string Verifier
        {
            get { return _Verifier; }
            set { SetPropertyValue(ref _Verifier, value, () => Verifier); }
        }

        private DateTime _CalibrationDate;
        public DateTime CalibrationDate
        {
            get { return _CalibrationDate; }
            set { SetPropertyValue(ref _CalibrationDate, value, () => CalibrationDate); }
        }

        /// <summary>
        /// Kept as text; IsEnvironmentRange parses it with TryParse, so null or non-numeric text
        /// leaves no temperature range rather than failing.
        /// </summary>
        private string _Temperature;
        public string Temperature
        {
            get { return _Temperature; }
            set { SetPropertyValue(ref _Temperature, value, () => Temperature); }
        }


        /// <summary>
        /// Starts as the display text of the unit of AmbientTemperatureDefault, and TemperatureUnit
        /// falls back to the same text.
        /// </summary>
        private string _TemperatureUnit = AmbientTemperatureDefault.Unit.Display;
        public string TemperatureUnit
        {
            get {
                // A null unit, for example after a caller assigns null, is replaced on read by the
                // default unit's display text, so the getter never returns null.
                if (_TemperatureUnit == null)
                    _TemperatureUnit = AmbientTemperatureDefault.Unit.Display;
                return _TemperatureUnit; }
            set { SetPropertyValue(ref _TemperatureUnit, value, ()=>TemperatureUnit); }
        }

        private bool _IsEnvironmentRange = false;
        public bool IsEnvironmentRange
        {
            get { return _IsEnvironmentRange; }
            set
            {
                // The flag is stored first, and then the three readings are converted; the
                // conversions only fill in missing data and never overwrite an existing range or
                // single reading.
                SetPropertyValue(ref _IsEnvironmentRange, value, () => IsEnvironmentRange);
                if (value == true)
                {
                    // Turning ranges on seeds a missing range from the single reading, with Up and
                    // Down both equal to it; for example, Temperature "23.5" gives Up 23.5 and
                    // Down 23.5.
                    if (EnvitonmentTemperatureRange == null)
                    {
                        double temperatureValue;
                        if (Temperature != null && double.TryParse(Temperature, out temperatureValue))
                        {
                            EnvitonmentTemperatureRange = new EnvironmentRange
                            {
                                Up = temperatureValue,
                                Down = temperatureValue,
                            };
                        }
                    }
                }
                if (value == false)
                {
                    // Turning ranges off restores the single reading from the range's average, but
                    // only when no single reading exists, so a Temperature that is already set is
                    // kept.
                    if (Temperature == null && EnvitonmentTemperatureRange != null)
                    {
                        Temperature = EnvitonmentTemperatureRange.GetAverage();
                    }
                }
                if (value == true)
                {
                    if (EnvitonmentHumidityRange == null)
                    {
                        // Humidity is converted with double.Parse, so a non-numeric Humidity
                        // throws here after the flag has already been stored and the temperature
                        // range already seeded.
                        if (Humidity != null)
                        {
                            EnvitonmentHumidityRange = new EnvironmentRange
                            {
                                Up = double.Parse(Humidity),
                                Down = double.Parse(Humidity),
                            };
                        }
                    }
                }
                if (value == false)
                {
                    // Same restore rule as temperature: the range average is used only when
                    // Humidity is null.
                    if (Humidity == null && EnvitonmentHumidityRange != null)
                    {
                        Humidity = EnvitonmentHumidityRange.GetAverage();
                    }
                }

                if (value == true)
                {
                    if (EnvitonmentAtmosphereRange == null)
                    {
                        // Atmosphere follows the humidity rule: it is parsed with double.Parse
                        // when non-null, and Up and Down are set to the same value.
                        if (Atmosphere != null)
                        {
                            EnvitonmentAtmosphereRange = new EnvironmentRange
                            {
                                Up = double.Parse(Atmosphere),
                                Down = double.Parse(Atmosphere),
                            };
                        }
                    }
                }
                if (value == false)
                {
                    // Atmosphere is restored from its range average only when no value is set.
                    if (Atmosphere == null && EnvitonmentAtmosphereRange != null)
                    {
                        Atmosphere = EnvitonmentAtmosphereRange.GetAverage();
                    }
                }
            }
        }

        private EnvironmentRange _EnvitonmentTemperatureRange;
        public EnvironmentRange EnvitonmentTemperatureRange
        {
            get { return _EnvitonmentTemperatureRange; }
            set { SetPropertyValue(ref _EnvitonmentTemperatureRange, value, () => EnvitonmentTemperatureRange); }
        }

        private EnvironmentRange _EnvitonmentHumidityRange;
        public EnvironmentRange EnvitonmentHumidityRange
        {
            get { return _EnvitonmentHumidityRange; }
            set { SetPropertyValue(ref _EnvitonmentHumidityRange, value, () => EnvitonmentHumidityRange); }
        }



        private EnvironmentRange _EnvitonmentAtmosphereRange;
        public EnvironmentRange EnvitonmentAtmosphereRange
        {
            get { return _EnvitonmentAtmosphereRange; }
            set { SetPropertyValue(ref _EnvitonmentAtmosphereRange, value, () => EnvitonmentAtmosphereRange); }
        }

        /// <summary>
        /// A single shared instance of 20 in unit C, used for the initial TemperatureUnit and
        /// exposed for callers that need a default ambient temperature.
        /// </summary>
        static readonly Temperature _AmbientTemperatureDefault = new Temperature(20, Selbera.Domain.Thermology.TemperatureUnit.C);
        public static Temperature AmbientTemperatureDefault
        {
            get { return _AmbientTemperatureDefault; }
        }

        /// <summary>
        /// Converts a temperature given as value text and unit text into the target unit. Each
        /// parse step returns false at its first failure, and the ref strings are written only at
        /// the very end, so on false they keep the caller's original text. The value is parsed with
        /// NumberStyles.Any in the current culture, and the converted value is written back with
        /// double.ToString, also current-culture, along with the target unit's display text.
        /// </summary>
        public static bool TryParseAmbientTemperatureToUnit(string targetTemperatureUnitString, ref string sourceTemperatureValueString, ref string sourceTemperatureUnitString)
        {
            double sourceTemperatureValue;
            if (!Double.TryParse(sourceTemperatureValueString, System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.CurrentInfo, out sourceTemperatureValue))
                return false;
            Unit sourceTemperatureUnit;
            if(!Unit.TryParse(sourceTemperatureUnitString,out sourceTemperatureUnit))
                return false;
            Unit targetTemperatureUnit;
            if (!Unit.TryParse(targetTemperatureUnitString, out targetTemperatureUnit))
                return false;
            Temperature sourceTemperature = default(Temperature);
            if (!Selbera.Domain.Thermology.Temperature.TryParse(sourceTemperatureValue, sourceTemperatureUnit, out sourceTemperature))
                return false;

            Temperature targetTemperature = sourceTemperature.ToUnit(targetTemperatureUnit);
            // An empty result from ToUnit is treated as failure and leaves both ref strings
            // untouched.
            if (targetTemperature.IsEmpty())
                return false;
            sourceTemperatureValueString = targetTemperature.Value.ToString();
            sourceTemperatureUnitString = targetTemperature.Unit.Display;

            return true;
        }
        private string _Humidity;
        public string Humidity
        {
            get { return _Humidity; }
            set { SetPropertyValue(ref _Humidity, value, () => Humidity); }
        }

        private string _CertificateNo;
        public string CertificateNo
        {
            get { return _CertificateNo; }
            set { SetPropertyValue(ref _CertificateNo, value, () => CertificateNo); }
        }

        private DateTime? _DueDate;
        public DateTime? DueDate
        {
            get { return _DueDate; }
            set { SetPropertyValue(ref _DueDate, value, () => DueDate); }
        }

        private string _Auditor;
        public string Auditor
        {
            get { return _Auditor; }
            set
            {
                SetPropertyValue(ref _Auditor, value, () => Auditor);

                // Clearing the auditor (null or empty) clears VerificationDate and AuditStatus.
                // Naming one fills VerificationDate with the current time and AuditStatus with
                // true only where they are still unset, so existing values survive a change of
                // auditor.
                if (string.IsNullOrEmpty(value))
                {
                    VerificationDate = null;
                    AuditStatus = null;
                }
                else
                {
                    if (!VerificationDate.HasValue)
                        VerificationDate = DateTime.Now;
                    if (!AuditStatus.HasValue)
                        AuditStatus = true;
                }
            }
        }

        private string _Approver;
        public string Approver
        {
            get { return _Approver; }
            set
            {
                SetPropertyValue(ref _Approver, value, () => Approver);

                // Unlike Auditor, any non-empty approver resets ApproveDate to the current time
                // and ApprovalStatus to true, even if they already held values; an empty approver
                // clears both.
                if (string.IsNullOrEmpty(value))
                {
                    ApproveDate = null;
                    ApprovalStatus = null;
                }
                else
                {
                    ApproveDate = DateTime.Now;
                    ApprovalStatus = true;
                }
            }
        }
        /// <summary>
        /// Starts at construction time, so a new record already has a verification date before any
        /// auditor is named, and the Auditor setter then leaves it in place.
        /// </summary>
        private DateTime? _VerificationDate = DateTime.Now;
        public DateTime? VerificationDate
        {
            get { return _VerificationDate; }
            set { SetPropertyValue(ref _VerificationDate, value, () => VerificationDate); }
        }

        private DateTime? _ApproveDate;
        public DateTime? ApproveDate
        {
            get { return _ApproveDate; }
            set { SetPropertyValue(ref _ApproveDate, value, () => ApproveDate); }
        }

        private string _Remark;
        public string Remark
        {
            get { return _Remark; }
            set { SetPropertyValue(ref _Remark, value, () => Remark); }
        }

        /// <summary>
        /// IsCycleCal, CalIntervalValue and CalIntervalDateType are plain auto-properties, so they
        /// raise no change notifications and bound views do not refresh when they change.
        /// </summary>
        public bool? IsCycleCal
        {
            get;
            set;
        }

        public int? CalIntervalValue
        {
            get;
            set;
        }

        /// <summary>
        /// Stores the interval type as its numeric ID; CalIntervalDateTypeObject is the typed view
        /// over this value.
        /// </summary>
        public int? CalIntervalDateType
        {
            get;
            set;
        }

        /// <summary>
        /// Maps the stored ID through CalibrationIntervalDateType.Parse and returns None when no ID
        /// is set. The setter stores value.ID into the auto-property, so no notification is raised
        /// for either property.
        /// </summary>
        public CalibrationIntervalDateType CalIntervalDateTypeObject
        {
            get
            {
                if (CalIntervalDateType.HasValue)
                    return CalibrationIntervalDateType.Parse(CalIntervalDateType.Value);
                else
                    return CalibrationIntervalDateType.None;
            }
            set
            { CalIntervalDateType = value.ID; }
        }

        private List<CalibrationIntervalDateType> _CalIntervalTypes;

        public List<CalibrationIntervalDateType> CalIntervalTypes
        {
            get { return _CalIntervalTypes; }
            set { SetPropertyValue(ref _CalIntervalTypes, value, () => CalIntervalTypes); }
        }

        /// <summary>
        /// Defaults to BusinessType.Unknow until it is assigned or LoadInfo parses BusinessTypeID.
        /// </summary>
        private BusinessType _BusinessType = BusinessType.Unknow;
        public BusinessType BusinessType
        {
            get { return _BusinessType; }
            set { SetPropertyValue(ref _BusinessType, value, () => BusinessType); }
        }

        private string _Atmosphere;
        public string Atmosphere
        {
            get { return _Atmosphere; }
            set { SetPropertyValue(ref _Atmosphere, value, () => Atmosphere); }
        }

        private string _AtmosphereUnit;
        public string AtmosphereUnit
        {
            get { return _AtmosphereUnit; }
            set { SetPropertyValue(ref _AtmosphereUnit, value, () => AtmosphereUnit); }
        }

        private string _WordsOfCertificate;
        public string WordsOfCertificate
        {
            get { return _WordsOfCertificate; }
            set { SetPropertyValue(ref _WordsOfCertificate, value, () => WordsOfCertificate); }
        }

        /// <summary>
        /// ReceivedDate and InstallDate, like VerificationDate, default to the construction time
        /// rather than null.
        /// </summary>
        private DateTime? _ReceivedDate = DateTime.Now;
        public DateTime? ReceivedDate
        {
            get { return _ReceivedDate; }
            set { SetPropertyValue(ref _ReceivedDate, value, () => ReceivedDate); }
        }

        private DateTime? _InstallDate = DateTime.Now;
        public DateTime? InstallDate
        {
            get { return _InstallDate; }
            set { SetPropertyValue(ref _InstallDate, value, () => InstallDate); }
        }

        private string _InstallPerson;
        public string InstallPerson
        {
            get { return _InstallPerson; }
            set { SetPropertyValue(ref _InstallPerson, value, () => InstallPerson); }
        }

        private bool _IsCalculation = false;
        public bool IsCalculation
        {
            get { return _IsCalculation; }
            set { SetPropertyValue(ref _IsCalculation, value, () => IsCalculation); }
        }

        private bool? _AuditStatus;
        public bool? AuditStatus
        {
            get { return _AuditStatus; }
            set { SetPropertyValue(ref _AuditStatus, value, () => AuditStatus); }
        }

        private bool? _ApprovalStatus;
        public bool? ApprovalStatus
        {
            get { return _ApprovalStatus; }
            set { SetPropertyValue(ref _ApprovalStatus, value, ()=>ApprovalStatus); }
        }

        private bool? _UploadStatus;
        public bool? UploadStatus
        {
            get { return _UploadStatus; }
            set { SetPropertyValue(ref _UploadStatus, value, () => UploadStatus); }
        }

        private DateTime? _UploadDate;
        public DateTime? UploadDate
        {
            get { return _UploadDate; }
            set { SetPropertyValue(ref _UploadDate, value, () => UploadDate); }
        }

        private CalibrationLabInfo _LabInfo;
        private string _CalFee;
        public string CalFee
        {
            get { return _CalFee; }
            set { SetPropertyValue(ref _CalFee, value, () => CalFee); }
        }

        private string _RestrictedCondition;
        public string RestrictedCondition
        {
            get
            {
                return _RestrictedCondition;
            }
            set { SetPropertyValue(ref _RestrictedCondition, value, () => RestrictedCondition); }
        }

        public CalibrationLabInfo LabInfo
        {
            get { return _LabInfo; }
            set { SetPropertyValue(ref _LabInfo, value, () => LabInfo); }
        }

        /// <summary>
        /// Filled by ImportIndustryNorms, which wraps each IndustryNorm in a
        /// SerializableIndustryNorm; the list is part of the serialized blob.
        /// </summary>
        private ObservableCollection<SerializableIndustryNorm> _IndustryNormList;
        public ObservableCollection<SerializableIndustryNorm> IndustryNormList
        {
            get { return _IndustryNormList; }
            set { SetPropertyValue(ref _IndustryNormList, value, () => IndustryNormList); }
        }

        private string _IndustryNormCode;
        public string IndustryNormCode
        {
            get { return _IndustryNormCode; }
            set { SetPropertyValue(ref _IndustryNormCode, value, () => IndustryNormCode); }
        }

        private string _IndustryNormName;
        public string IndustryNormName
        {
            get { return _IndustryNormName; }
            set { SetPropertyValue(ref _IndustryNormName, value, () => IndustryNormName); }
        }

        /// <summary>
        /// Always replaces IndustryNormList with a new collection, so after the call it is never
        /// null. It is empty when normList is null or empty, and otherwise holds one wrapper per
        /// item in enumeration order.
        /// </summary>
        public void ImportIndustryNorms(ICollection<IndustryNorm> normList)
        {
            IndustryNormList = new  ObservableCollection<SerializableIndustryNorm>();
            if (normList == null || normList.Count == 0)
                return;
            foreach (var item in normList)
            {
                IndustryNormList.Add(new SerializableIndustryNorm(item));
            }
        }

        private ObservableCollection<LabDevice> _CalibrationDeviceList;
        public ObservableCollection<LabDevice> CalibrationDeviceList
        {
            get { return _CalibrationDeviceList; }
            set { SetPropertyValue(ref _CalibrationDeviceList, value, () => CalibrationDeviceList); }
        }

        private ObservableCollection<MeasurementStandardInfo> _MeasurementStandarList;
        public ObservableCollection<MeasurementStandardInfo> MeasurementStandarList
        {
            get { return _MeasurementStandarList; }
            set { SetPropertyValue(ref _MeasurementStandarList, value, () => MeasurementStandarList); }
        }

        /// <summary>
        /// Decompresses the bytes with ZipHelper and binary-deserializes them, reversing BuildInfo;
        /// the as cast yields null when the result is not a CalibrationInfo.
        /// </summary>
        public static CalibrationInfo LoadInfo(byte[] data)
        {
            return SerializerFactory.BinaryDeserialize(typeof(CalibrationInfo), ZipHelper.DecompressBytes(data)) as CalibrationInfo;
        }

        /// <summary>
        /// Restores the blob held in CalInfo and then overwrites header fields with the record's
        /// columns, so these columns take precedence over the same values stored inside the blob.
        /// It returns null without copying anything when the blob does not produce a
        /// CalibrationInfo.
        /// </summary>
        public static CalibrationInfo LoadInfo(Cal2.DomainModel.TestConfiguration.CalibrationData calibrationData)
        {
            CalibrationInfo info = LoadInfo(calibrationData.CalInfo);
            if (info == null)
                return info;
            info.RecordNo = calibrationData.DataNumber;
            info.CertificateNo = calibrationData.CertNo;
            info.Verifier = calibrationData.Verifier;
            // A missing CalDate becomes default(DateTime), which is DateTime.MinValue.
            info.CalibrationDate = calibrationData.CalDate.GetValueOrDefault();
            info.DueDate = calibrationData.DueDate;
            // Auditor is set before VerificationDate and AuditStatus, and Approver before
            // ApproveDate and ApprovalStatus, because those setters fill in the current time and
            // true. The assignments that follow replace those fillers with the stored values,
            // including null. Reversing the order would let the current time overwrite the stored
            // dates.
            info.Auditor = calibrationData.Auditor;
            info.VerificationDate = calibrationData.AuditDate;
            info.AuditStatus = calibrationData.AuditStatus;
            info.Approver = calibrationData.Approver;
            info.ApproveDate = calibrationData.ApprovalDate;
            info.ApprovalStatus = calibrationData.ApprovalStatus;
            info.UploadDate = calibrationData.UploadDate;
            info.UploadStatus = calibrationData.UploadStatus;
            // A missing BusinessTypeID is parsed as 0.
            info.BusinessType = BusinessType.Parse(calibrationData.BusinessTypeID.GetValueOrDefault());
            info.CalFee = calibrationData.CalFee;
            info.CalibrationResult = calibrationData.TestResultStatus;

            return info;
        }

        /// <summary>
        /// Serializes the whole object, including the fields of any derived type, and compresses
        /// the bytes with ZipHelper. It returns null when serialization yields no stream or an
        /// empty one. Because it is virtual, derived types may replace how the blob is built.
        /// </summary>
        public virtual byte[] BuildInfo()
        {
            using (MemoryStream stream = SerializerFactory.BinarySerialize(this))
            {
                if (stream != null && stream.Length > 0)
                {
                    return ZipHelper.CompressBytes(stream.GetBuffer());
                }
            }
            return null;
        }

        private ObservableCollection<CalibrationItem> _CalibrationItemConfig;
        public ObservableCollection<CalibrationItem> CalibrationItemConfig
        {
            get { return _CalibrationItemConfig; }
            set { SetPropertyValue(ref _CalibrationItemConfig, value, () => CalibrationItemConfig); }
        }

        private bool _IsUserEditNoPassContent = false;
        public bool IsUserEditNoPassContent
        {
            get { return _IsUserEditNoPassContent; }
            set { SetPropertyValue(ref _IsUserEditNoPassContent, value, () => IsUserEditNoPassContent); }
        }

        private string _NoPassContent;
        public string NoPassContent
        {
            get { return _NoPassContent; }
            set { SetPropertyValue(ref _NoPassContent, value, () => NoPassContent); }
        }

        /// <summary>
        /// Returns NoPassContent unchanged when it is null or empty. Otherwise it appends, with no
        /// separator, the localized text that LanguageHelper returns for the
        /// LANG_MODULE_CERTIFICATE_FOLLOWINGBLANK key.
        /// </summary>
        public string GetExpotNoPassContent()
        {
            if (string.IsNullOrEmpty(NoPassContent))
                return NoPassContent;
            var bstr = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_FOLLOWINGBLANK");
            return NoPassContent + bstr;
        }
        /// <summary>
        /// Excluded from serialization, so BuildInfo does not store it, and an instance returned by
        /// LoadInfo has no auditor list until one is assigned.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<string> _AuditorList;
        public ObservableCollection<string> AuditorList
        {
            get { return _AuditorList; }
            set { SetPropertyValue(ref _AuditorList, value, () => AuditorList); }
        }
    }
}
