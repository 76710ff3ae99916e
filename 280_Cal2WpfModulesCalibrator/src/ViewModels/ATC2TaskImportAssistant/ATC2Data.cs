/*
 * Holds the bindable row models for an ATC task import assistant: device-under-test records,
 * reference temperature sensors and test results, plus a converter that turns a sensor type into
 * display text. All three models derive from one abstract base that carries the sequence number,
 * the selection flag and the device ID, name and number. Every setter passes its backing field,
 * the new value and a lambda naming the property to the shared SetPropertyValue helper. Each
 * subclass builds a one-line summary in GetDeviceInfo from its own type field plus name and
 * number. The DUT and result models also keep the deserialized DIInstrument or DIResult object
 * beside the fields that are shown.
 */
using System;
using Cal2.Windows.Mvvm;
using Cal2.Core.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.TestData;
using Selbera.Comm.Devices.ATCU.Data;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIResults;
using SensorType = Selbera.Comm.Devices.ATC.Data.SensorType;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATC2TaskImportAssistant
{
    /// <summary>
    /// Subclasses must implement GetDeviceInfo; the fields declared here are common to every row
    /// type in the assistant.
    /// </summary>
    public abstract class ATC2DataBase : SimpleViewModel, ISequencedObject
    {
        private int _SequenceNumber;
        public int SequenceNumber
        {
            get
            {
                return _SequenceNumber;
            }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber);
            }
        }
        private bool _IsSelected;
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                SetPropertyValue(ref _IsSelected, value, () => IsSelected);
            }
        }

        private string _DeviceID;

        public string DeviceID
        {
            get
            {
                return _DeviceID;
            }
            set
            {
                SetPropertyValue(ref _DeviceID, value, () => DeviceID);   
            }
        }

        private string _DeviceName;

        public string DeviceName
        {
            get
            {
                return _DeviceName;
            }
            set
            {
                SetPropertyValue(ref _DeviceName, value, () => DeviceName);
            }
        }

        private string _DeviceNo;
        public string DeviceNo
        {
            get
            {
                return _DeviceNo;
            }
            set
            {
                SetPropertyValue(ref _DeviceNo, value, () => DeviceNo);
            }
        }
        
        /// <summary>
        /// Guid.ToString() with no format gives the hyphenated 36-character form, so this overload
        /// always yields 32 uppercase hex characters.
        /// </summary>
        public static string GetACalGUID(Guid guid)
        {
            return GetACalGUID(guid.ToString());
        }
        /// <summary>
        /// Null or empty input returns an empty string instead of throwing. Otherwise every hyphen
        /// is removed and the rest is uppercased with the current culture, so "ab-12" becomes
        /// "AB12". The input is not checked to be a GUID, and any text passes through.
        /// </summary>
        public static string GetACalGUID(string guid)
        {
            if (string.IsNullOrEmpty(guid)) return string.Empty;
            return guid.Replace("-", "").ToUpper();
        }
        /// <summary>
        /// Each subclass returns its type, name and number joined by single spaces.
        /// </summary>
        public abstract string GetDeviceInfo();
    }

    /// <summary>
    /// Row model for an instrument under test, keeping the deserialized DIInstrument next to its
    /// display fields.
    /// </summary>
    public class ATC2DutData : ATC2DataBase
    {

        private UUTType _DeviceType;
        /// <summary>
        /// UUT类型
        /// </summary>
        public UUTType DeviceType
        {
            get
            {
                return _DeviceType;
            }

            set
            {
                SetPropertyValue(ref _DeviceType, value, () => DeviceType);
            }
        }
        
        private InstrumentCategory _Category;
        public InstrumentCategory Category
        {
            get
            {
                return _Category;
            }
            set
            {
                SetPropertyValue(ref _Category, value, () => Category);
            }
        }

        private DateTime _CreateDate;
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { SetPropertyValue(ref _CreateDate, value, () => CreateDate); }
        }

        private DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { SetPropertyValue(ref _UpdateDate, value, () => UpdateDate); }
        }

        /// <summary>
        /// The deserialized instrument record that this row was built from.
        /// </summary>
        private DIInstrument _DIInstrument;
        public DIInstrument DIInstrument
        {
            get { return _DIInstrument; }
            set { SetPropertyValue(ref _DIInstrument, value, () => DIInstrument); }
        }

        /// <summary>
        /// string.Format prints a null argument as empty text, so a row with no name gives
        /// "TypeName  123" with two spaces.
        /// </summary>
        public override string GetDeviceInfo()
        {
            return string.Format("{0} {1} {2}", DeviceType, DeviceName, DeviceNo);
        }
    }

    /// <summary>
    /// Row model for a reference temperature sensor with its calibration date and interval.
    /// </summary>
    public class ATC2RefTempSensor : ATC2DataBase
    {
        private SensorType _Type;
        /// <summary>
        /// 温度传感器类型
        /// </summary>
        public SensorType Type
        {
            get
            {
                return _Type;
            }
            set
            {
                SetPropertyValue(ref _Type, value, () => Type);
            }
        }

        private bool _IsSmart;
        public bool IsSmart
        {
            get
            {
                return _IsSmart;
            }
            set
            {
                SetPropertyValue(ref _IsSmart, value, () => IsSmart);
            }
        }

        private DateTime _CalDate;
        /// <summary>
        /// 校准日期
        /// </summary>
        public System.DateTime CalDate
        {
            get
            {
                return _CalDate;
            }
            set
            {
                SetPropertyValue(ref _CalDate, value, () => CalDate);
            }
        }

        private int _CalIntervalDays;
        /// <summary>
        /// 校准间隔时间（天数）
        /// </summary>
        public int CalIntervalDays
        {
            get
            {
                return _CalIntervalDays;
            }
            set
            {
                SetPropertyValue(ref _CalIntervalDays, value, () => CalIntervalDays);
            }
        }

        /// <summary>
        /// 校准间隔天数字符串
        /// </summary>
        public string CalIntervalString
        {
            get
            {
                // The day count and the localized suffix are joined with no space between them, so
                // 365 becomes "365" followed directly by the suffix text. The value is computed on
                // each read and has no backing field.
                return CalIntervalDays.ToString() + LanguageHelper.Instance.GetString("LANG_DOMAIN_CALINTERVALDATETYPE_DAYS");
            }
        }

        public override string GetDeviceInfo()
        {
            // Type is formatted with the enum's own ToString, not through SensorTypeConverter, so
            // the summary shows the raw member name even for STC and BTC.
            return string.Format("{0} {1} {2}", Type, DeviceName, DeviceNo);
        }
    }

    /// <summary>
    /// Row model for one test result, keeping the deserialized DIResult next to the task name, data
    /// type, calibration date and pass flag.
    /// </summary>
    public class ATC2TestResult : ATC2DataBase
    {
        #region TestResult
        /// <summary>
        /// Result identifier, kept as text.
        /// </summary>
        private string _ResultID;
        public string ResultID
        {
            get
            {
                return _ResultID;
            }
            set
            {
                SetPropertyValue(ref _ResultID, value, () => ResultID);
            }
        }

        private UUTType _DeviceType;
        public UUTType DeviceType
        {
            get
            {
                return _DeviceType;
            }
            set
            {
                SetPropertyValue(ref _DeviceType, value, () => DeviceType);
            }
        }
        
        private InstrumentCategory _Category;
        public InstrumentCategory Category
        {
            get
            {
                return _Category;
            }
            set
            {
                SetPropertyValue(ref _Category, value, () => Category);
            }
        }

        private string _TaskName;

        public string TaskName
        {
            get
            {
                return _TaskName;
            }
            set
            {
                SetPropertyValue(ref _TaskName, value, () => TaskName);   
            }
        }
        private TestDataType _DataType;
        public TestDataType DataType
        {
            get
            {
                return _DataType;
            }
            set
            {
                SetPropertyValue(ref _DataType, value, () => DataType);
            }
        }

        private DateTime _CalDate;
        public DateTime CalDate
        {
            get { return _CalDate; }
            set { SetPropertyValue(ref _CalDate, value, () => CalDate); }
        }

        private bool _Pass;
        public bool Pass
        {
            get { return _Pass; }
            set { SetPropertyValue(ref _Pass, value, () => Pass); }
        }
        
        public override string GetDeviceInfo()
        {            
            // Uses the same layout as the DUT summary, so a DUT row and a result row for the same
            // device read alike.
            return string.Format("{0} {1} {2}", DeviceType, DeviceName,DeviceNo);
        }

        /// <summary>
        /// The deserialized result record that this row was built from.
        /// </summary>
        private DIResult _DIResult;
        public DIResult DIResult { get { return _DIResult; } set { SetPropertyValue(ref _DIResult, value, () => DIResult); } }
        #endregion
    }

    /// <summary>
    /// One-way value converter for showing a SensorType in bound views.
    /// </summary>
    public class SensorTypeConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing needs a boxed SensorType. A null value throws NullReferenceException and
            // any other type throws InvalidCastException.
            SensorType tmp = (SensorType)value;
            // SPRT and CVD are returned as fixed text in every language. STC and BTC are looked up
            // through the language resources, and any other member falls back to its enum name.
            if (tmp == SensorType.SPRT) return "SPRT";
            if (tmp == SensorType.CVD) return "CVD";
            if (tmp == SensorType.STC) return LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_STC");
            if (tmp == SensorType.BTC) return LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_BTC");
            return tmp.ToString();
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so a binding that uses this converter must not
            // write values back to the source.
            throw new NotSupportedException();
        }
    }
}
