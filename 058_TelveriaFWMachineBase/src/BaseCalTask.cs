/*
 * Holds the shared record of one calibration task and turns a whole task into bytes and back. The
 * record covers identity, customer, ambient conditions, operator, as-found and as-left dates and
 * states, the unit under test, the reference and task data, and number-format settings. Every
 * property is a plain wrapper over its own field, with no validation, conversion or change
 * notification, so values are stored exactly as assigned. Subclasses create the instances, and the
 * two virtual methods pass the whole object to CommonMethod's binary helpers.
 */
using System;
using Telveria.FW.ApplicationData;
using Telveria.FW.Common;

namespace Telveria.FW.Machine.Base
{
    /// <summary>
    /// Marking the class serializable lets runtime serialization of a subclass include these
    /// private fields, so renaming or retyping a field can change the stored form.
    /// </summary>
    [Serializable]
    public abstract class BaseCalTask
    {
        /// <summary>
        /// Protected, so only derived task classes can create an instance.
        /// </summary>
        protected BaseCalTask()
        {
        }

        private int _taskID;
        /// <summary>
        /// 页面的ID
        /// </summary>
        public int TaskID
        {
            get { return _taskID; }
            set { _taskID = value; }
        }
        private string _certNo;
        /// <summary>
        /// 证书编号
        /// </summary>
        public string CertNo
        {
            get { return _certNo; }
            set { _certNo = value; }
        }
        private string _taskName;
        /// <summary>
        /// 任务名称
        /// </summary>
        public string TaskName
        {
            get { return _taskName; }
            set { _taskName = value; }
        }
        private string _customer;
        /// <summary>
        /// 客户名称
        /// </summary>
        public string Customer
        {
            get { return _customer; }
            set { _customer = value; }
        }
        private double _temperatureValue;
        /// <summary>
        /// 温度(校准地方的温度,不一定是外面的环境温度)
        /// </summary>
        public double TemperatureValue
        {
            get { return _temperatureValue; }
            set { _temperatureValue = value; }
        }

        /// <summary>
        /// Defaults to degrees Celsius; the setter only swaps the label and never converts
        /// TemperatureValue, so the value and tag must be changed together.
        /// </summary>
        private string _temperatureUnitTag = "℃";
        public string TemperatureUnitTag
        {
            get { return _temperatureUnitTag; }
            set { _temperatureUnitTag = value; }
        }

        private double _humidity;
        /// <summary>
        /// 湿度
        /// </summary>
        public double Humidity
        {
            get { return _humidity; }
            set { _humidity = value; }
        }

        /// <summary>
        /// Defaults to percent relative humidity; as with temperature, changing the tag leaves
        /// Humidity untouched.
        /// </summary>
        private string _humidityUnitTag = "%RH";
        public string HumidityUnitTag
        {
            get { return _humidityUnitTag; }
            set { _humidityUnitTag = value; }
        }

        private string _operator;
        /// <summary>
        /// 操作员
        /// </summary>
        public string Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }
        private DateTime _createDateTime;
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDateTime
        {
            get { return _createDateTime; }
            set { _createDateTime = value; }
        }
        private DateTime _updateDateTime;
        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime UpdateDateTime
        {
            get { return _updateDateTime; }
            set { _updateDateTime = value; }
        }

        /// <summary>
        /// As-found and as-left each have their own date and state, so the two calibration passes
        /// can be recorded apart.
        /// </summary>
        private DateTime _calDateAsFound;
        /// <summary>
        /// 校准时间As Found
        /// </summary>
        public DateTime CalDateAsFound
        {
            get { return _calDateAsFound; }
            set { _calDateAsFound = value; }
        }
        private DateTime _calDateAsLeft;
        /// <summary>
        /// 校准时间As Left
        /// </summary>
        public DateTime CalDateAsLeft
        {
            get { return _calDateAsLeft; }
            set { _calDateAsLeft = value; }
        }

        /// <summary>
        /// Despite the Is prefix this holds a TaskExecuteState rather than a bool, so it can hold
        /// whatever states that type defines for the as-found pass.
        /// </summary>
        private TaskExecuteState _isCalibratedAsFound;
        /// <summary>
        /// 是否已经校准
        /// </summary>
        public TaskExecuteState IsCalibratedAsFound
        {
            get { return _isCalibratedAsFound; }
            set { _isCalibratedAsFound = value; }
        }
        private TaskExecuteState _isCalibratedAsLeft;
        /// <summary>
        /// 是否已经校准
        /// </summary>
        public TaskExecuteState IsCalibratedAsLeft
        {
            get { return _isCalibratedAsLeft; }
            set { _isCalibratedAsLeft = value; }
        }

        private InstrumentData _uutData;
        /// <summary>
        /// UUT设备信息
        /// </summary>
        public InstrumentData UUTData
        {
            get { return _uutData; }
            set { _uutData = value; }
        }
        private ReferenceData _referData;
        /// <summary>
        /// 参考设备信息
        /// </summary>
        public ReferenceData ReferData
        {
            get { return _referData; }
            set { _referData = value; }
        }

        private CalibrationTaskData _taskData;
        /// <summary>
        /// Task任务数据
        /// </summary>
        public CalibrationTaskData TaskData
        {
            get { return _taskData; }
            set { _taskData = value; }
        }

        private ReferenceVersionStruct referenceVersion;
        /// <summary>
        /// 参考源的版本
        /// </summary>
        public ReferenceVersionStruct ReferenceVersion
        {
            get { return referenceVersion; }
            set { referenceVersion = value; }
        }

        /// <summary>
        /// Stored as a double, so the version can only be compared numerically, not as a dotted
        /// string.
        /// </summary>
        private double _adjustFirmwareVersion;
        public double AdjustFirmwareVersion
        {
            get { return _adjustFirmwareVersion; }
            set { _adjustFirmwareVersion = value; }
        }

        private int _taskCount;
        public int TaskCount
        {
            get { return _taskCount; }
            set { _taskCount = value; }
        }

        /// <summary>
        /// Kept with the task so the separator in force when the task was saved travels with the
        /// serialized bytes.
        /// </summary>
        private string _numberDecimalSeparator;
        public string NumberDecimalSeparator
        {
            get { return _numberDecimalSeparator; }
            set { _numberDecimalSeparator = value; }
        }

        /// <summary>
        /// The input and output settings are stored as plain integers with no range check, so
        /// negative or zero values pass through unchanged.
        /// </summary>
        private int _inputDataBits;
        public int InputDataBits
        {
            get { return _inputDataBits; }
            set { _inputDataBits = value; }
        }

        private int _inputDecimals;
        public int InputDecimals
        {
            get { return _inputDecimals; }
            set { _inputDecimals = value; }
        }

        private int _outputDataBits;
        public int OutputDataBits
        {
            get { return _outputDataBits; }
            set { _outputDataBits = value; }
        }

        private int _outputDecimals;
        public int OutputDecimals
        {
            get { return _outputDecimals; }
            set { _outputDecimals = value; }
        }

        #region 将本对象进行二进制序列化
        /// <summary>
        /// 将本对象进行二进制序列化
        /// </summary>
        /// <returns></returns>
        public virtual byte[] BinarySerializeCalData()
        {
            // Passes this, the runtime object, so the helper receives the derived instance rather
            // than only the base part.
            System.IO.MemoryStream stream = CommonMethod.BinarySerialize(this);
            // A null or zero-length stream makes the method return null rather than an empty
            // array, so callers must check for null before storing or sending the result.
            if (stream == null || stream.Length == 0)
                return null;
            // Returns the stream's underlying buffer directly instead of building a new array with
            // ToArray.
            return stream.GetBuffer();
        }
        #endregion

        #region 二进制反序列化
        /// <summary>
        /// 二进制反序列化
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public virtual T BinaryDeserializeCalData<T>(byte[] buffer) where T : class
        {
            // The as cast gives null instead of throwing when the deserialized object is not a T.
            // The method reads no instance state and returns a new object rather than filling this
            // one, so any instance can decode a buffer for any class type.
            T calTask = CommonMethod.BinaryDeserialize(typeof(T), buffer) as T;
            return calTask;
        }
        #endregion
    }
}
