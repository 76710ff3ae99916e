/*
 * Holds the stored description of one instrument: identity and serial data, separate input and
 * output range definitions, tolerance and resolution values, calibration schedule dates, and
 * manufacturer, location and customer objects. Range limits, set point and resolution are kept as
 * native-format strings next to a NumberDecimalSeparator that this class never reads. Apart from
 * two initial defaults, the class stores what callers assign without checks. ToString returns
 * Identity, so an instrument shown as text appears by that value. CalibrationTaskData holds one of
 * these as UUTData but keeps its own copies of data bits and decimals.
 */
using System;
using Telveria.FW.Common;

namespace Telveria.FW.ApplicationData
{
    /// <summary>
    /// [Serializable] makes a binary copy include the manufacturer, location and customer objects
    /// held here, so that copy succeeds only if those types can be serialized too.
    /// </summary>
    [Serializable]
    public class InstrumentData
    {
        #region Member variables

        private int _uutID;
        private string _identity;
        private string _model;
        private string _description;
        private string _serialNumber;
        private string _remarks;
        /// <summary>
        /// Shares its name with the tolerance field on CalibrationTaskData, but nothing in either
        /// class copies one value into the other.
        /// </summary>
        private string _toleranceNativeValue;
        /// <summary>
        /// Stored as plain text. No conversion or decimal separator is applied to it here.
        /// </summary>
        private string _readErrorValue;
        /// <summary>
        /// Starts as the string "100" rather than null, so an instrument built without setting it
        /// reports "100". Callers that need a number must parse this string form.
        /// </summary>
        private string _fsPercent = "100";		//FSPercent
        /// <summary>
        /// Starts at PressureType.None instead of the enum's zero value, so a new object reports
        /// None until it is assigned.
        /// </summary>
        private PressureType pType = PressureType.None;
        /// <summary>
        /// Plain int with no range check; any value the caller stores is kept.
        /// </summary>
        private int _asCalCategory;
        private int _inputItemID;
        private string _inputItemName;
        private string _inputItemNickName;
        private int _inputAppNumber;
        /// <summary>
        /// The minimum and maximum are strings, not numbers, so no min-not-above-max ordering is
        /// enforced here. Comparing them requires parsing with the matching decimal separator.
        /// </summary>
        private string _inputMinNativeString;
        private string _inputMaxNativeString;
        /// <summary>
        /// These duplicate InputDataBits and InputDecimals on CalibrationTaskData. Neither class
        /// updates the other, so a task can carry values different from its UUTData.
        /// </summary>
        private int _inputDataBits;
        private int _inputDecimals;
        /// <summary>
        /// The unit index and unit name are stored independently; setting one does not update the
        /// other. The same holds for the output pair below.
        /// </summary>
        private int _inputUnitIndex;
        private string _inputUnitName;
        private int _outputItemID;
        private string _outputItemNickName;
        private string _outputItemName;
        private int _outputAppNumber;
        private string _outputMinNativeString;
        private string _outputMaxNativeString;
        private int _outputDataBits;
        private int _outputDecimals;
        private int _outputUnitIndex;
        private string _outputUnitName;
        private string _setPointNativeString;
        /// <summary>
        /// Enum fields with no initializer start at their zero value on a new object.
        /// </summary>
        private InstrumentStatusEnum _status;
        private ClassificationEnum _classification;
        private ManufacturerData _manufacturer;
        private LocationData _location;
        private CustomerData _customer;
        /// <summary>
        /// Stored beside the three calibration dates but not used to compute them, so NextCalDate
        /// is only what the caller assigns.
        /// </summary>
        private CalibrationFrequencyEnum _calibrationFrequency;
        /// <summary>
        /// A date that is never set stays DateTime.MinValue.
        /// </summary>
        private DateTime _firstCalDate;
        private DateTime _lastCalDate;
        private DateTime _nextCalDate;
        /// <summary>
        /// Defaults to false, and nothing in this class acts on it.
        /// </summary>
        private bool _isKeepOnSchedule;
        private InstrumentTypeEnum _uutTypeID;
        private DateTime _updateDateTime;
        /// <summary>
        /// Kept as native-format text like the range limits, with no numeric check in the setter.
        /// </summary>
        private string _resolutionNativeString;
        /// <summary>
        /// Carried for converting the native strings above. No member of this class reads it.
        /// </summary>
        private string _numberDecimalSeparator;

        #endregion Member variables

        #region Properties

        public int UUTID
        {
            get
            {
                return _uutID;
            }
            set
            {
                _uutID = value;
            }
        }


        public string Identity
        {
            get
            {
                return _identity;
            }
            set
            {
                _identity = value;
            }
        }


        public string Model
        {
            get
            {
                return _model;
            }
            set
            {
                _model = value;
            }
        }


        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }


        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
            set
            {
                _serialNumber = value;
            }
        }


        public string Remarks
        {
            get
            {
                return _remarks;
            }
            set
            {
                _remarks = value;
            }
        }


        public string ToleranceNativeValue
        {
            get
            {
                return _toleranceNativeValue;
            }
            set
            {
                _toleranceNativeValue = value;
            }
        }


        public string ReadErrorValue
        {
            get
            {
                return _readErrorValue;
            }
            set
            {
                _readErrorValue = value;
            }
        }


        public string FSPercent
        {
            get
            {
                return _fsPercent;
            }
            set
            {
                _fsPercent = value;
            }
        }


        public int AsCalCategory
        {
            get
            {
                return _asCalCategory;
            }
            set
            {
                _asCalCategory = value;
            }
        }


        public int InputItemID
        {
            get
            {
                return _inputItemID;
            }
            set
            {
                _inputItemID = value;
            }
        }


        public string InputItemName
        {
            get
            {
                return _inputItemName;
            }
            set
            {
                _inputItemName = value;
            }
        }


        public string InputItemNickName
        {
            get
            {
                return _inputItemNickName;
            }
            set
            {
                _inputItemNickName = value;
            }
        }


        public int InputAppNumber
        {
            get
            {
                return _inputAppNumber;
            }
            set
            {
                _inputAppNumber = value;
            }
        }


        public string InputMinNativeString
        {
            get
            {
                return _inputMinNativeString;
            }
            set
            {
                _inputMinNativeString = value;
            }
        }


        public string InputMaxNativeString
        {
            get
            {
                return _inputMaxNativeString;
            }
            set
            {
                _inputMaxNativeString = value;
            }
        }


        public int InputDataBits
        {
            get
            {
                return _inputDataBits;
            }
            set
            {
                _inputDataBits = value;
            }
        }


        public int InputDecimals
        {
            get
            {
                return _inputDecimals;
            }
            set
            {
                _inputDecimals = value;
            }
        }


        public int InputUnitIndex
        {
            get
            {
                return _inputUnitIndex;
            }
            set
            {
                _inputUnitIndex = value;
            }
        }


        public string InputUnitName
        {
            get
            {
                return _inputUnitName;
            }
            set
            {
                _inputUnitName = value;
            }
        }


        public int OutputItemID
        {
            get
            {
                return _outputItemID;
            }
            set
            {
                _outputItemID = value;
            }
        }


        public string OutputItemNickName
        {
            get
            {
                return _outputItemNickName;
            }
            set
            {
                _outputItemNickName = value;
            }
        }


        public string OutputItemName
        {
            get
            {
                return _outputItemName;
            }
            set
            {
                _outputItemName = value;
            }
        }


        public int OutputAppNumber
        {
            get
            {
                return _outputAppNumber;
            }
            set
            {
                _outputAppNumber = value;
            }
        }


        public string OutputMinNativeString
        {
            get
            {
                return _outputMinNativeString;
            }
            set
            {
                _outputMinNativeString = value;
            }
        }


        public string OutputMaxNativeString
        {
            get
            {
                return _outputMaxNativeString;
            }
            set
            {
                _outputMaxNativeString = value;
            }
        }


        public int OutputDataBits
        {
            get
            {
                return _outputDataBits;
            }
            set
            {
                _outputDataBits = value;
            }
        }


        public int OutputDecimals
        {
            get
            {
                return _outputDecimals;
            }
            set
            {
                _outputDecimals = value;
            }
        }


        public int OutputUnitIndex
        {
            get
            {
                return _outputUnitIndex;
            }
            set
            {
                _outputUnitIndex = value;
            }
        }


        public string OutputUnitName
        {
            get
            {
                return _outputUnitName;
            }
            set
            {
                _outputUnitName = value;
            }
        }


        /// <summary>
        /// Native-format text stored as given. It is not checked against the input or output range
        /// strings.
        /// </summary>
        public string SetPointNativeString
        {
            get
            {
                return _setPointNativeString;
            }
            set
            {
                _setPointNativeString = value;
            }
        }


        public InstrumentStatusEnum Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }


        public ClassificationEnum Classification
        {
            get
            {
                return _classification;
            }
            set
            {
                _classification = value;
            }
        }


        public ManufacturerData Manufacturer
        {
            get
            {
                return _manufacturer;
            }
            set
            {
                _manufacturer = value;
            }
        }


        public LocationData Location
        {
            get
            {
                return _location;
            }
            set
            {
                _location = value;
            }
        }


        public CustomerData Customer
        {
            get
            {
                return _customer;
            }
            set
            {
                _customer = value;
            }
        }


        public CalibrationFrequencyEnum CalibrationFrequency
        {
            get
            {
                return _calibrationFrequency;
            }
            set
            {
                _calibrationFrequency = value;
            }
        }


        public DateTime FirstCalDate
        {
            get
            {
                return _firstCalDate;
            }
            set
            {
                _firstCalDate = value;
            }
        }


        public DateTime LastCalDate
        {
            get
            {
                return _lastCalDate;
            }
            set
            {
                _lastCalDate = value;
            }
        }


        public DateTime NextCalDate
        {
            get
            {
                return _nextCalDate;
            }
            set
            {
                _nextCalDate = value;
            }
        }


        public bool IsKeepOnSchedule
        {
            get
            {
                return _isKeepOnSchedule;
            }
            set
            {
                _isKeepOnSchedule = value;
            }
        }


        public InstrumentTypeEnum UutTypeID
        {
            get
            {
                return _uutTypeID;
            }
            set
            {
                _uutTypeID = value;
            }
        }


        public DateTime UpdateDateTime
        {
            get
            {
                return _updateDateTime;
            }
            set
            {
                _updateDateTime = value;
            }
        }

        public PressureType PType
        {
            get
            {
                return pType;
            }
            set
            {
                pType = value;
            }
        }

        public string ResolutionNativeString
        {
            get
            {
                return _resolutionNativeString;
            }
            set
            {
                _resolutionNativeString = value;
            }
        }

        public string NumberDecimalSeparator
        {
            get
            {
                return _numberDecimalSeparator;
            }
            set
            {
                _numberDecimalSeparator = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns Identity unchanged, so a null Identity gives null. Two instruments with the same
        /// Identity look identical wherever ToString is used as their label.
        /// </summary>
        public override string ToString()
        {
            return Identity;
        }

        #endregion Methods
    }
}
