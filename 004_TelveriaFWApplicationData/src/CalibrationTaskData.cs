/*
 * Holds the settings of one calibration task and converts them to and from a single
 * colon-separated text record of 29 positional fields. ParseCalTask splits the record on ':' and
 * assigns each property by its index, from TaskName at 0 to HartProcess at 28, passing values
 * through CommonMethod helpers. IntegrateCalTask writes the same properties in the same order, so
 * a field that is added or moved must change both methods together. Field 22 nests a
 * comma-separated list of calibration points. TaskID, Customer, UpdateDateTime, SwitchActionType,
 * UUTData and DownloadScheduleData are outside the record, so neither method reads or writes them.
 */
using System;
using System.Collections.Generic;
using Telveria.FW.Common;
using System.Text;

namespace Telveria.FW.ApplicationData
{
    /// <summary>
    /// [Serializable] lets the runtime serializer copy every field, so a binary copy of a task
    /// succeeds only if the types held in UUTData and DownloadScheduleData can be serialized as
    /// well.
    /// </summary>
    [Serializable]
    public class CalibrationTaskData
    {
        #region Member variables

        private int _taskID;
        private string _taskName;
        private string _customer;
        private double _temperatureValue;
        private string _temperatureUnitTag;
        private double _humidity;
        private string _humidityUnitTag;
        private string _operator;
        /// <summary>
        /// Starts as -1 cast to the enum rather than the enum's zero value, so a task that is never
        /// parsed or assigned writes -1 in field 26 of the record. Casting an int to an enum never
        /// throws, so ParseCalTask also accepts numbers that name no member.
        /// </summary>
        private MeasureItemIPConverter measureItem = (MeasureItemIPConverter)(-1);
        private DateTime _createDateTime;
        private DateTime _updateDateTime;
        private TransferFunction _transferFun;
        private HartProcessType hartProcess;
        private SwitchOptionsEnum switchOptions;
        private STActionType switchActionType;
        private string switchErrorNativeString;
        private int _toleranceDecimals;
        private CJCModeEnum _cJCMode;
        private string _cJCNativeValue;
        private string _outputUnitName;
        /// <summary>
        /// Held as float although ParseCalTask reads fields 18 and 19 as double and narrows them
        /// with a cast, so values needing more than float precision are rounded on every read.
        /// </summary>
        private float _pulseFrequency;
        private float _kFactor;
        private double _total;
        private string _toleranceNativeValue;
        /// <summary>
        /// Count from field 21, read separately from the list in field 22. Nothing here checks that
        /// it equals CalPointsList.Count, so the two can disagree after a parse or after either
        /// setter is used.
        /// </summary>
        private int _calPoints;
        /// <summary>
        /// Null on a new object until ParseCalTask or the setter assigns it. Each parse replaces it
        /// with a fresh list, so a list obtained earlier from the getter is no longer the one the
        /// task holds.
        /// </summary>
        private List<double> _calPointsList;
        private int _inputDataBits;
        private int _inputDecimals;
        private int _outputDataBits;
        private int _outputDecimals;
        private int _repeats;
        private Tapping tapped;
        private DataFormatEnum dataFormat;
        private InstrumentData _uutData;
        private DownloadTaskListData _downloadScheduleData;
        /// <summary>
        /// Used only when writing, to convert the CJC, tolerance and switch-error native strings
        /// into record form. ParseCalTask does not use it, so reading relies on the CommonMethod
        /// helpers alone.
        /// </summary>
        private string _numberDecimalSeparator;

        #endregion Member variables

        #region Properties

        /// <summary>
        /// Not part of the text record, so a task filled by ParseCalTask keeps whatever ID it
        /// already had.
        /// </summary>
        public int TaskID
        {
            get
            {
                return _taskID;
            }
            set
            {
                _taskID = value;
            }
        }


        public string TaskName
        {
            get
            {
                return _taskName;
            }
            set
            {
                _taskName = value;
            }
        }


        /// <summary>
        /// Not carried by the text record, so a value set here survives ParseCalTask unchanged and
        /// is absent from IntegrateCalTask output.
        /// </summary>
        public string Customer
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


        public double TemperatureValue
        {
            get
            {
                return _temperatureValue;
            }
            set
            {
                _temperatureValue = value;
            }
        }


        public string TemperatureUnitTag
        {
            get
            {
                return _temperatureUnitTag;
            }
            set
            {
                _temperatureUnitTag = value;
            }
        }


        public double Humidity
        {
            get
            {
                return _humidity;
            }
            set
            {
                _humidity = value;
            }
        }


        public string HumidityUnitTag
        {
            get
            {
                return _humidityUnitTag;
            }
            set
            {
                _humidityUnitTag = value;
            }
        }


        public string Operator
        {
            get
            {
                return _operator;
            }
            set
            {
                _operator = value;
            }
        }


        public DateTime CreateDateTime
        {
            get
            {
                return _createDateTime;
            }
            set
            {
                _createDateTime = value;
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


        public TransferFunction TransferFun
        {
            get
            {
                return _transferFun;
            }
            set
            {
                _transferFun = value;
            }
        }

        public HartProcessType HartProcess
        {
            get
            {
                return hartProcess;
            }
            set
            {
                hartProcess = value;
            }
        }

        public SwitchOptionsEnum SwitchOptions
        {
            get
            {
                return switchOptions;
            }
            set
            {
                switchOptions = value;
            }
        }

        public STActionType SwitchActionType
        {
            get
            {
                return switchActionType;
            }
            set
            {
                switchActionType = value;
            }
        }

        public string SwitchErrorNativeString
        {
            get
            {
                return switchErrorNativeString;
            }
            set
            {
                switchErrorNativeString = value;
            }
        }

        public int ToleranceDecimals
        {
            get
            {
                return _toleranceDecimals;
            }
            set
            {
                _toleranceDecimals = value;
            }
        }


        public CJCModeEnum CJCMode
        {
            get
            {
                return _cJCMode;
            }
            set
            {
                _cJCMode = value;
            }
        }


        public string CJCNativeValue
        {
            get
            {
                return _cJCNativeValue;
            }
            set
            {
                _cJCNativeValue = value;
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


        public float PulseFrequency
        {
            get
            {
                return _pulseFrequency;
            }
            set
            {
                _pulseFrequency = value;
            }
        }


        public float KFactor
        {
            get
            {
                return _kFactor;
            }
            set
            {
                _kFactor = value;
            }
        }


        public double Total
        {
            get
            {
                return _total;
            }
            set
            {
                _total = value;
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


        public int CalPoints
        {
            get
            {
                return _calPoints;
            }
            set
            {
                _calPoints = value;
            }
        }


        public List<double> CalPointsList
        {
            get
            {
                return _calPointsList;
            }
            set
            {
                _calPointsList = value;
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


        public int Repeats
        {
            get
            {
                return _repeats;
            }
            set
            {
                _repeats = value;
            }
        }


        public Tapping Tapped
        {
            get
            {
                return tapped;
            }
            set
            {
                tapped = value;
            }
        }

        public DataFormatEnum DataFormat
        {
            get
            {
                return dataFormat;
            }
            set
            {
                dataFormat = value;
            }
        }

        public InstrumentData UUTData
        {
            get
            {
                return _uutData;
            }
            set
            {
                _uutData = value;
            }
        }


        public DownloadTaskListData DownloadScheduleData
        {
            get
            {
                return _downloadScheduleData;
            }
            set
            {
                _downloadScheduleData = value;
            }
        }

        public MeasureItemIPConverter MeasureItem
        {
            get
            {
                return measureItem;
            }
            set
            {
                measureItem = value;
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
        /// Returns false and changes nothing when taskContent is null, empty or only whitespace.
        /// For any other input it assigns the fields it finds and returns true without validating
        /// any of them, so a true result does not show that the record was complete. Example: a
        /// record whose field 22 is "0,50,100" yields CalPointsList [0, 50, 100], and CalPoints
        /// comes from field 21 regardless of that count.
        /// </summary>
        public bool ParseCalTask(string taskContent)
        {
            bool result = true;
            if (String.IsNullOrEmpty(taskContent) || taskContent.Trim().Length == 0)
            {
                result = false;
                return result;
            }
            // Text values must not contain ':'. IntegrateCalTask writes them unescaped and this
            // split cuts on every colon, so an embedded colon would shift every later index by
            // one.
            string[] strArray = taskContent.Split(':');
            TaskName = CommonMethod.GetZHCNStringValue(strArray, 0);
            TemperatureValue = CommonMethod.GetNativeDoubleFromZHCN(strArray, 1);
            TemperatureUnitTag = CommonMethod.GetZHCNStringValue(strArray, 2);
            Humidity = CommonMethod.GetNativeDoubleFromZHCN(strArray, 3);
            HumidityUnitTag = CommonMethod.GetZHCNStringValue(strArray, 4);
            Operator = CommonMethod.GetZHCNStringValue(strArray, 5);
            CreateDateTime = CommonMethod.GetDateTimeValue(strArray, 6);
            InputDataBits = CommonMethod.GetNativeIntFromZHCN(strArray, 7);
            InputDecimals = CommonMethod.GetNativeIntFromZHCN(strArray, 8);
            OutputDataBits = CommonMethod.GetNativeIntFromZHCN(strArray, 9);
            OutputDecimals = CommonMethod.GetNativeIntFromZHCN(strArray, 10);
            // Enum fields travel as their int values. An int outside the enum still casts without
            // error and is stored as given.
            TransferFun = (TransferFunction)CommonMethod.GetNativeIntFromZHCN(strArray, 11);
            SwitchOptions = (SwitchOptionsEnum)CommonMethod.GetNativeIntFromZHCN(strArray, 12);
            CJCMode = (CJCModeEnum)CommonMethod.GetNativeIntFromZHCN(strArray, 13);
            // The CJC and tolerance values are read in two steps: the raw field is taken first,
            // then converted to native text. IntegrateCalTask reverses this with
            // NumberDecimalSeparator.
            string zHCNStringValue1 = CommonMethod.GetZHCNStringValue(strArray, 14);
            CJCNativeValue = CommonMethod.ConvertToNativeStringFromZHCN(zHCNStringValue1);
            string zHCNStringValue2 = CommonMethod.GetZHCNStringValue(strArray, 15);
            ToleranceNativeValue = CommonMethod.ConvertToNativeStringFromZHCN(zHCNStringValue2);
            ToleranceDecimals = CommonMethod.GetNativeIntFromZHCN(strArray, 16);
            Total = CommonMethod.GetNativeDoubleFromZHCN(strArray, 17);
            PulseFrequency = (float)CommonMethod.GetNativeDoubleFromZHCN(strArray, 18);
            KFactor = (float)CommonMethod.GetNativeDoubleFromZHCN(strArray, 19);
            OutputUnitName = CommonMethod.GetZHCNStringValue(strArray, 20);
            CalPoints = CommonMethod.GetNativeIntFromZHCN(strArray, 21);
            // Recreated before field 22 is checked, so an empty field leaves an empty list rather
            // than null or the previous points.
            CalPointsList = new List<double>();
            string zHCNStringValue3 = CommonMethod.GetZHCNStringValue(strArray, 22);
            if (!string.IsNullOrEmpty(zHCNStringValue3))
            {
                // Splits on ',' to match the separator IntegrateCalTask passes to
                // IntegrateCalPoints. Each piece is converted and appended in turn, so the points
                // keep their written order.
                string[] strArray2 = zHCNStringValue3.Split(',');
                for (int i = 0; i < strArray2.Length; i++)
                {
                    double _doubleValue = CommonMethod.ConvertToDoubleFromZHCNString(strArray2[i]);
                    CalPointsList.Add(_doubleValue);
                }
            }
            Repeats = CommonMethod.GetNativeIntFromZHCN(strArray, 23);
            Tapped = (Tapping)CommonMethod.GetNativeIntFromZHCN(strArray, 24);
            DataFormat = (DataFormatEnum)CommonMethod.GetNativeIntFromZHCN(strArray, 25);
            MeasureItem = (MeasureItemIPConverter)CommonMethod.GetNativeIntFromZHCN(strArray, 26);
            string zHCNStringValue4 = CommonMethod.GetZHCNStringValue(strArray, 27);
            SwitchErrorNativeString = CommonMethod.ConvertToNativeStringFromZHCN(zHCNStringValue4);
            // Field 28 is optional. A 28-field record (indices 0 to 27) skips it, and HartProcess
            // keeps its previous value, which on a new object is the enum's zero value.
            // IntegrateCalTask always writes it, so its own records have 29 fields.
            if (strArray.Length >= 29)
                HartProcess = (HartProcessType)CommonMethod.GetNativeIntFromZHCN(strArray, 28);
            return result;
        }

        /// <summary>
        /// Builds the record in the exact index order ParseCalTask reads. StringBuilder.Append adds
        /// nothing for a null string property, which leaves an empty field whose colons still keep
        /// later positions aligned.
        /// </summary>
        public string IntegrateCalTask()
        {
            StringBuilder outputString = new StringBuilder();
            outputString.Append(TaskName).Append(":");
            outputString.Append(CommonMethod.ConvertToZHCNString(TemperatureValue)).Append(":");
            outputString.Append(TemperatureUnitTag).Append(":");
            outputString.Append(CommonMethod.ConvertToZHCNString(Humidity)).Append(":");
            outputString.Append(HumidityUnitTag).Append(":");
            outputString.Append(Operator).Append(":");
            // Only the date is written, so any time of day in CreateDateTime is lost once the
            // record is written and parsed again.
            outputString.Append(CreateDateTime.ToString("yyyy-MM-dd")).Append(":");
            outputString.Append(InputDataBits).Append(":");
            outputString.Append(InputDecimals).Append(":");
            outputString.Append(OutputDataBits).Append(":");
            outputString.Append(OutputDecimals).Append(":");
            outputString.Append((int)TransferFun).Append(":");
            outputString.Append((int)SwitchOptions).Append(":");
            outputString.Append((int)CJCMode).Append(":");
            outputString.Append(CommonMethod.ConvertToZHCNStringFromNative(CJCNativeValue, NumberDecimalSeparator)).Append(":");
            outputString.Append(CommonMethod.ConvertToZHCNStringFromNative(ToleranceNativeValue, NumberDecimalSeparator)).Append(":");
            outputString.Append(ToleranceDecimals).Append(":");
            outputString.Append(CommonMethod.ConvertToZHCNString(Total)).Append(":");
            outputString.Append(CommonMethod.ConvertToZHCNString(PulseFrequency)).Append(":");
            outputString.Append(CommonMethod.ConvertToZHCNString(KFactor)).Append(":");
            outputString.Append(OutputUnitName).Append(":");

            outputString.Append(CalPoints).Append(":");
            // Uses ',' to match the split in ParseCalTask. The resulting text must contain no ':',
            // or it would break the outer record into extra fields.
            outputString.Append(CommonMethod.IntegrateCalPoints(CalPointsList, ',')).Append(":");
            outputString.Append(Repeats).Append(":");
            outputString.Append((int)Tapped).Append(":");
            outputString.Append((int)DataFormat).Append(":");
            outputString.Append((int)MeasureItem).Append(":");
            outputString.Append(CommonMethod.ConvertToZHCNStringFromNative(SwitchErrorNativeString, NumberDecimalSeparator)).Append(":");
            // The last field has no trailing ':', which gives 28 colons and 29 fields. A new field
            // added after it needs a ':' appended here first.
            outputString.Append((int)HartProcess);
            return outputString.ToString();
        }
        #endregion Methods
    }
}
