/*
 * Serializable base record shared by the ConST811 task types. It extends BaseCalTask with task
 * setup (number, classification, delay, point count and list, transfer function, HART and switch
 * flags, port numbers), measured value lists, and string results for as-found and as-left errors
 * and their standard limits. Every member is a field with a pass-through property, so no value is
 * checked, clamped or derived here. The constructor prepares the point list and four result
 * dictionaries, and the subclasses then set UUTData and ReferData. Because of [Serializable],
 * every field type, and BaseCalTask itself, must also be serializable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Telveria.FW.Common;
using Telveria.FW.ApplicationData;
using Telveria.FW.Machine.Base;

namespace Telveria.FW.Machine.ConST811
{
    /// <summary>
    /// 450小程序中任务信息，继承于BaseCalTask
    /// </summary>
    [Serializable]
    public class ConST811TaskInfoBase : BaseCalTask
    {
        #region  实现ICalTask的五个方法字段

        /// <summary>
        /// 暂停后启动任务的处理方式
        /// 0->继续当前点的校验
        /// 1->重新开始本次校验
        /// 不做重启操作时,值为-1
        /// </summary>
        private TaskDealMode _dealMode;


        #endregion
        /// <summary>
        /// 暂停后启动任务的处理方式
        /// 0->继续当前点的校验
        /// 1->重新开始本次校验
        /// 不做重启操作时,值为-1
        /// </summary>
        public TaskDealMode DealMode
        {
            // The field is never initialised here, so a new task holds the enum's zero value, not
            // -1, until DealMode is assigned.
            get { return _dealMode; }
            set { _dealMode = value; }
        }

        /// <summary>
        /// 任务分类
        /// </summary>
        private KindOfTask _taskClassification;

        /// <summary>
        /// 任务分类(区别于任务号)
        /// </summary>
        public KindOfTask TaskClassification
        {
            // TaskClassification and TaskNum are separate fields with no link between them;
            // setting one leaves the other unchanged.
            get { return _taskClassification; }
            set { _taskClassification = value; }
        }

        /// <summary>
        /// 任务号
        /// </summary>
        private int _taskNum;

        /// <summary>
        /// 任务号
        /// </summary>
        public int TaskNum
        {
            get { return _taskNum; }
            set { _taskNum = value; }
        }

        /// <summary>
        /// 再现性要保存可以选需要测量的被检器件的编号
        /// </summary>
        private string _deviceNumber;

        /// <summary>
        /// 器件编号
        /// </summary>
        public string DeviceNumber
        {
            // DeviceNumber is the second segment ToString prints, so a null number shows as an
            // empty segment in log lines.
            get { return _deviceNumber; }
            set { _deviceNumber = value; }
        }
        /// <summary>
        /// 电量精度点使用的计算精度，以%定义
        /// </summary>
        private string _readingError;

        /// <summary>
        /// 读数误差,使用在压力开关上(电量精度点)
        /// </summary>
        public string ReadingError
        {
            // ReadingError and FullRangeError are held as text and never parsed here. If such text
            // is passed to CalculateStandardValue as accuracy and does not parse, it becomes 0 and
            // gives a zero tolerance.
            get { return _readingError; }
            set { _readingError = value; }
        }
        /// <summary>
        /// 精度点使用的计算精度，以%定义
        /// </summary>
        private string _fullRangeError;

        /// <summary>
        /// 确保被检器件稳定的时间
        /// </summary>
        private double _delay = 1;//初值不能不能改变

        /// <summary>
        /// 确保被检器件稳定的时间
        /// </summary>
        public double Delay
        {
            // Delay is the only numeric setting given a starting value, 1. Every other numeric
            // field in this class starts at 0 until assigned.
            get { return _delay; }
            set { _delay = value; }
        }
        /// <summary>
        /// 满量程误差
        /// </summary>
        public string FullRangeError
        {
            get { return _fullRangeError; }
            set { _fullRangeError = value; }
        }

        /// <summary>
        /// 测压点的数量
        /// </summary>
        private int _calPoints;

        /// <summary>
        /// 测压点的数量
        /// </summary>
        public int CalPoints
        {
            // The setters do not keep CalPoints equal to CalPointsList.Count; each can change
            // without the other.
            get { return _calPoints; }
            set { _calPoints = value; }
        }

        private TransferFunction _transferFun;
        /// <summary>
        /// When this value is passed to TrunsferCalibrationPointToStandard, only
        /// TransferFunction.SquareRoot changes the mapping; every other value maps points linearly.
        /// </summary>
        public TransferFunction TransferFun
        {
            get { return _transferFun; }
            set { _transferFun = value; }
        }

        /// <summary>
        /// 压力点的列表
        /// </summary>
        private List<double> _calPointsList;

        /// <summary>
        /// 压力点的值
        /// </summary>
        public List<double> CalPointsList
        {
            // The constructor creates an empty list, but the setter also accepts null, after which
            // readers get null back.
            get { return _calPointsList; }
            set { _calPointsList = value; }
        }

        /// <summary>
        /// 用于区分小程序定义的错误值
        ///分别有:-000.00,-100.00,-110.00
        /// 如果以后需要再加
        /// </summary>
        private int _errorFlg;

        /// <summary>
        /// 用于区分小程序定义的错误值
        ///分别有:-000.00,-100.00,-110.00
        /// 如果以后需要再加
        /// </summary>
        public int ErrorFlg
        {
            // ErrorFlg is a plain int that starts at 0; nothing here limits it to particular
            // values.
            get { return _errorFlg; }
            set { _errorFlg = value; }
        }

        /// <summary>
        /// 用于存储HartProcess时，发送设定的HART压力点集合
        /// </summary>
        private List<double> _hartValueList;

        /// <summary>
        /// 用于如果执行的是HartProcess时，用于发送设定的HART压力点集合
        /// </summary>
        public List<double> HartValueList
        {
            // Unlike CalPointsList, the lists HartValueList, MeasureValueList, SourceValueList and
            // StandardPointList are not created by the constructor and read as null until
            // assigned.
            get { return _hartValueList; }
            set { _hartValueList = value; }
        }

        /// <summary>
        /// 量化拱取被校器件值,已校正过的值
        /// </summary>
        private List<double> _measureValueList;

        /// <summary>
        /// 用于量化拱取被校器件值,已经校正过的值
        /// </summary>
        public List<double> MeasureValueList
        {
            get { return _measureValueList; }
            set { _measureValueList = value; }
        }

        /// <summary>
        /// 标准表的量化值，用于跟被检器件值进行计算误差
        /// </summary>
        private List<double> _sourceValueList;

        /// <summary>
        /// 标准表的量化值，用于跟被检器件值进行计算误差
        /// </summary>
        public List<double> SourceValueList
        {
            // The class does not keep SourceValueList and MeasureValueList the same length, so
            // code that pairs them by index must check both counts.
            get { return _sourceValueList; }
            set { _sourceValueList = value; }
        }

        /// <summary>
        ///量化拱取的单位
        /// </summary>
        private string _units;

        /// <summary>
        ///量化拱取的单位
        /// </summary>
        public string Units
        {
            get { return _units; }
            set { _units = value; }
        }

        /// <summary>
        /// 上升时点数，用于设定测试器件的值到了上升
        /// </summary>
        private int _mPoints;

        /// <summary>
        /// 上升时点数，用于设定测试器件的值到了上升
        /// </summary>
        public int MPoints
        {
            // MPoints and SPoints are independent counts, both 0 on a new task.
            get { return _mPoints; }
            set { _mPoints = value; }
        }

        /// <summary>
        /// 下降时点数,用于设定测试器件的值到了下降
        /// </summary>
        private int _sPoints;

        /// <summary>
        /// 下降时点数,用于设定测试器件的值到了下降
        /// </summary>
        public int SPoints
        {
            get { return _sPoints; }
            set { _sPoints = value; }
        }

        /// <summary>
        /// 用于是温度校准的任务
        /// </summary>
        private double _temperatureValueAsFound;

        /// <summary>
        /// 正常校准前的温度值
        /// </summary>
        public double TemperatureValueAsFound
        {
            // Temperature and humidity readings are plain doubles that start at 0, so an unset
            // reading cannot be told apart from a measured 0.
            get { return _temperatureValueAsFound; }
            set { _temperatureValueAsFound = value; }
        }

        /// <summary>
        /// 用于是温度校准的任务
        /// </summary>
        private double _temperatureValueAsLeft;

        /// <summary>
        /// 正常校准后的温度值
        /// </summary>
        public double TemperatureValueAsLeft
        {
            get { return _temperatureValueAsLeft; }
            set { _temperatureValueAsLeft = value; }
        }
        /// <summary>
        /// 用于是湿度校准的任务
        /// </summary>
        private double _humidityAsFound;

        /// <summary>
        /// 正常校准前的湿度值
        /// </summary>
        public double HumidityAsFound
        {
            get { return _humidityAsFound; }
            set { _humidityAsFound = value; }
        }

        /// <summary>
        /// 用于是湿度校准的任务
        /// </summary>
        private double _humidityAsLeft;

        /// <summary>
        /// 正常校准后的湿度值
        /// </summary>
        public double HumidityAsLeft
        {
            get { return _humidityAsLeft; }
            set { _humidityAsLeft = value; }
        }


        /// <summary>
        /// 用于确定是否要跟被检器件进行HART协议通讯,从而做HART相关任务
        /// 0,1
        /// 当为00/01—小于1000笔/小于1000笔
        ///为02/03—然后大于1000笔
        ///原来只有0和1所以更改为此
        /// </summary>
        private int _isHart;

        /// <summary>
        /// 用于确定是否要跟被检器件进行HART协议通讯,从而做HART相关任务
        /// 0,1
        /// 当为00/01—小于1000笔/小于1000笔
        ///为02/03—然后大于1000笔
        ///原来只有0和1所以更改为此
        /// 可用的
        ///DecreasingStepsHart                = 10 
        ///DecreasingStepsHart2 = 11, 
        ///UpStepsHart  = 12, 
        ///DownStepsHart = 13,
        ///UpDownCalibrationHart = 14, 
        ///DownUpCalibrationHart = 15,
        ///ReadPVUHart = 16
        ///SuccessiveApproachPointHart = 17,
        ///HartHysteresisHart =18,
        ///DeadbandHart=19 
        /// </summary>
        public int IsHart
        {
            // IsHart is a plain int; the setter accepts any integer, including ones outside the
            // codes listed above.
            get { return _isHart; }
            set { _isHart = value; }
        }

        /// <summary>
        /// 当使用Hart过程量时，是回读传感器采样温度还是PV传感器采样温度
        /// 还是通讯标准器采样温度
        /// </summary>
        private HartProcessType hartProcess;

        /// <summary>
        /// 当使用Hart过程量时，是回读传感器采样温度还是PV传感器采样温度
        /// 还是通讯标准器采样温度
        /// </summary>
        public HartProcessType HartProcess
        {
            // HartProcess holds the enum's zero member until it is assigned.
            get { return hartProcess; }
            set { hartProcess = value; }
        }
        /// <summary>
        ///  只有在压力开关中才会用到他，默认为-1
        ///  如果小于0的话(一般是-1)，用计算量进行判断
        ///  如果为0，则用量化拱取数据进行判断
        /// </summary>
        private int _spErrFlag;

        /// <summary>
        /// 只有在压力开关中才会用到他，默认为-1
        ///  如果小于0的话(一般是-1)，用计算量进行判断
        ///  如果为0，则用量化拱取数据进行判断
        /// </summary>
        public int SpErrFlag
        {
            // The field is not initialised here, so a new task holds 0, the second of the two
            // documented modes, until SpErrFlag is set.
            get { return _spErrFlag; }
            set { _spErrFlag = value; }
        }
        /// <summary>
        ///  HART相关的PV与温度的误差值(压力开关在用)
        ///  如果小于conSkipDeviceData(-523.0f)，依次与PV、温度进行比较，小的设给他
        ///  如果没有小于conSkipDeviceData(-523.0f)的，则为误差值计算
        /// </summary>
        private double _spError;

        /// <summary>
        /// HART相关的PV与温度的误差值(压力开关在用)
        ///  如果小于conSkipDeviceData(-523.0f)，依次与PV、温度进行比较，小的设给他
        ///  如果没有小于conSkipDeviceData(-523.0f)的，则为误差值计算
        /// </summary>
        public double SpError
        {
            // SpError starts at 0; the threshold comparison described above is not done in this
            // class.
            get { return _spError; }
            set { _spError = value; }
        }

        /// <summary>
        /// Hart通讯的PV是第几位
        /// </summary>
        private int _hartPVUNumber;

        /// <summary>
        /// Hart通讯的PV是第几位
        /// </summary>
        public int HartPVUNumber
        {
            get { return _hartPVUNumber; }
            set { _hartPVUNumber = value; }
        }

        /// <summary>
        /// 上升是否是PV,0：不是，其他：是
        /// </summary>
        private int _hartPVUFlag;

        /// <summary>
        /// 上升是否是PV,0：不是，其他：是
        /// </summary>
        public int HartPVUFlag
        {
            get { return _hartPVUFlag; }
            set { _hartPVUFlag = value; }
        }

        /// <summary>
        /// 上升是否动作，0：不，1：是
        /// </summary>
        private int _swUpFlag;

        /// <summary>
        /// 上升是否动作，0：不是，其他：是
        /// </summary>
        public int SwUpFlag
        {
            // SwUpFlag and SwDownFlag are not clamped, so any non-zero value, including a negative
            // one, counts as yes under the rule in their comments.
            get { return _swUpFlag; }
            set { _swUpFlag = value; }
        }

        /// <summary>
        /// 下降是否动作，0：不是，其他：是
        /// </summary>
        private int _swDownFlag;

        /// <summary>
        /// 下降是否动作，0：不是，其他：是
        /// </summary>
        public int SwDownFlag
        {
            get { return _swDownFlag; }
            set { _swDownFlag = value; }
        }

        /// <summary>
        /// 标准表通讯串口号
        /// </summary>
        private int _mNumber;

        /// <summary>
        /// 标准表通讯串口号
        /// </summary>
        public int MNumber
        {
            // The port numbers are stored with no range check.
            get { return _mNumber; }
            set { _mNumber = value; }
        }

        /// <summary>
        /// 被检表通讯串口号
        /// </summary>
        private int _sNumber;

        /// <summary>
        /// 被检表通讯串口号
        /// </summary>
        public int SNumber
        {
            get { return _sNumber; }
            set { _sNumber = value; }
        }

        /// <summary>
        /// Repeats starts at 0 until it is assigned.
        /// </summary>
        private int repeats;

        /// <summary>
        ///重复执行次数
        /// </summary>
        public int Repeats
        {
            get { return repeats; }
            set { repeats = value; }
        }
        #region 工具部分

        #region"结果数据相关成员变量及属性"
        /// <summary>
        /// 存小程序返回的数据结果
        /// </summary>
        private Dictionary<string, List<string>> executeResult;
        /// <summary>
        /// 存小程序返回的数据结果(取大小必须为1横1纵)
        /// </summary>
        public Dictionary<string, List<string>> ExecuteResult
        {
            // ExecuteResult is created empty by the constructor; the setter accepts null, and
            // readers would then get null.
            get { return executeResult; }
            set { executeResult = value; }
        }

        /// <summary>
        /// 存小程序返回的数据(用于精度)
        /// </summary>
        private Dictionary<string, List<string>> toleranceDict;
        /// <summary>
        /// 存小程序返回的数据(用于精度)
        /// </summary>
        public Dictionary<string, List<string>> ToleranceDict
        {
            // The dictionaries map a string key to a list of strings, the same type as the
            // per-point lists from CaculateReadingErrorList and CaculateBackhaulErrorList, so
            // those lists can be stored without conversion.
            get { return toleranceDict; }
            set { toleranceDict = value; }
        }
        /// <summary>
        /// 存小程序返回的数据回差误差(用于精度)
        /// </summary>
        private Dictionary<string, List<string>> backhaulErrorDict;
        /// <summary>
        /// 存小程序返回的数据(回差误差)
        /// </summary>
        public Dictionary<string, List<string>> BackhaulErrorDict
        {
            get { return backhaulErrorDict; }
            set { backhaulErrorDict = value; }
        }

        /// <summary>
        /// 存小程序返回的数据读数误差(用于精度)
        /// </summary>
        private Dictionary<string, List<string>> readingErrorDict;
        /// <summary>
        /// 存小程序返回的数据(读数误差)
        /// </summary>
        public Dictionary<string, List<string>> ReadingErrorDict
        {
            get { return readingErrorDict; }
            set { readingErrorDict = value; }
        }


        /// <summary>
        /// 最大读数误差
        /// 有数据格式，以计算精度
        /// </summary>
        private string maxReadingErrorAsFound;
        /// <summary>
        /// 最大读数误差
        /// 有数据格式，以计算精度
        /// </summary>
        public string MaxReadingErrorAsFound
        {
            // Each as-found result is independent of its as-left partner. All of them are null
            // until set, and as strings they can also hold dash markers such as "-------".
            get { return maxReadingErrorAsFound; }
            set { maxReadingErrorAsFound = value; }
        }
        /// <summary>
        /// This is the as-left counterpart of maxReadingErrorAsFound.
        /// </summary>
        private string maxReadingErrorAsLeft;
        /// <summary>
        /// 最大读数误差
        /// 有数据格式，以计算精度
        /// </summary>
        public string MaxReadingErrorAsLeft
        {
            get { return maxReadingErrorAsLeft; }
            set { maxReadingErrorAsLeft = value; }
        }

        /// <summary>
        /// 最大回差误差
        /// 有数据格式，以计算精度
        /// </summary>
        private string maxBackhaulErrorAsFound;
        /// <summary>
        /// 最大回差误差
        /// 有数据格式，以计算精度
        /// </summary>
        public string MaxBackhaulErrorAsFound
        {
            get { return maxBackhaulErrorAsFound; }
            set { maxBackhaulErrorAsFound = value; }
        }

        /// <summary>
        /// This is the as-left counterpart of maxBackhaulErrorAsFound.
        /// </summary>
        private string maxBackhaulErrorAsLeft;
        /// <summary>
        /// 最大回差误差
        /// 有数据格式，以计算精度
        /// </summary>
        public string MaxBackhaulErrorAsLeft
        {
            get { return maxBackhaulErrorAsLeft; }
            set { maxBackhaulErrorAsLeft = value; }
        }
        /// <summary>
        /// 最大死区误差
        /// 有数据格式，以计算精度
        /// </summary>
        private string maxDeadbandErrorAsFound;
        /// <summary>
        /// 最大死区误差
        /// 有数据格式，以计算精度
        /// </summary>
        public string MaxDeadbandErrorAsFound
        {
            // Its string type matches the text CalculateMaxSwitchError returns.
            get { return maxDeadbandErrorAsFound; }
            set { maxDeadbandErrorAsFound = value; }
        }
        private string maxDeadbandErrorAsLeft;
        /// <summary>
        /// 最大死区误差
        /// 有数据格式，以计算精度
        /// </summary>
        public string MaxDeadbandErrorAsLeft
        {
            get { return maxDeadbandErrorAsLeft; }
            set { maxDeadbandErrorAsLeft = value; }
        }
        /// <summary>
        /// If this field is filled from CalculateMaxCycleError, an empty string means one side had
        /// fewer than two readings.
        /// </summary>
        private string maxCycleErrorAsFound;
        /// <summary>
        /// 最大重复性误差
        /// 有格式化，以计算精度
        /// </summary>
        public string MaxCycleErrorAsFound
        {
            get { return maxCycleErrorAsFound; }
            set { maxCycleErrorAsFound = value; }
        }
        private string maxCycleErrorAsLeft;
        /// <summary>
        /// 最大重复性误差
        /// 有格式化，以计算精度
        /// </summary>
        public string MaxCycleErrorAsLeft
        {
            get { return maxCycleErrorAsLeft; }
            set { maxCycleErrorAsLeft = value; }
        }

        /// <summary>
        /// 最大碰撞误差值
        /// </summary>
        private string maxTappingAsFound;
        /// <summary>
        /// 最大碰撞误差值
        /// </summary>
        public string MaxTappingAsFound
        {
            // The tapping maxima are text, matching what CalculateMaxTappingValue returns,
            // including its "-----" marker.
            get { return maxTappingAsFound; }
            set { maxTappingAsFound = value; }
        }

        /// <summary>
        /// 最大碰撞误差值
        /// </summary>
        private string maxTappingAsLeft;
        /// <summary>
        /// 最大碰撞误差值
        /// </summary>
        public string MaxTappingAsLeft
        {
            get { return maxTappingAsLeft; }
            set { maxTappingAsLeft = value; }
        }

        /// <summary>
        /// 标准的读数误差
        /// </summary>
        private string standardReadingError;
        /// <summary>
        /// 标准的读数误差
        /// </summary>
        public string StandardReadingError
        {
            // The standard limits are kept as text with no parsing here; CalculateStandardValue
            // returns values of this form.
            get { return standardReadingError; }
            set { standardReadingError = value; }
        }


        /// <summary>
        /// 标准的回程误差
        /// </summary>
        private string standardBackhaulError;
        /// <summary>
        /// 标准的回程误差
        /// </summary>
        public string StandardBackhaulError
        {
            get { return standardBackhaulError; }
            set { standardBackhaulError = value; }
        }

        /// <summary>
        /// 标准的扰动误差
        /// </summary>
        private string standardCycleError;
        /// <summary>
        /// 标准的扰动误差
        /// </summary>
        public string StandardCycleError
        {
            get { return standardCycleError; }
            set { standardCycleError = value; }
        }
        /// <summary>
        /// 标准的碰撞
        /// </summary>
        private string standardTapping;
        /// <summary>
        /// 标准的碰撞
        /// </summary>
        public string StandardTapping
        {
            get { return standardTapping; }
            set { standardTapping = value; }
        }

        #endregion

        /// <summary>
        /// 计算精度用的目标点
        /// </summary>
        private List<double> standardPointList;
        /// <summary>
        /// 计算精度用的目标点
        /// </summary>
        public List<double> StandardPointList
        {
            // The list has the same type that TrunsferCalibrationPointToStandard returns, and it
            // stays null until assigned.
            get { return standardPointList; }
            set { standardPointList = value; }
        }


        /// <summary>
        /// 进行计算的位数。根据DataPrecision格式化
        /// </summary>
        private int decimals;
        /// <summary>
        /// 进行计算的位数。根据DataPrecision格式化
        /// </summary>
        public int Decimals
        {
            // Decimals starts at 0, so passing it unset to the rounding helpers rounds to whole
            // numbers.
            get { return decimals; }
            set { decimals = value; }
        }
        #endregion

        #region 压力开关用
        /// <summary>
        /// 有线路动作值(压力开关用)
        /// </summary>
        private STActionType switchActionType;
        /// <summary>
        /// 有线路动作值(压力开关用)
        /// </summary>
        public STActionType SwitchActionType
        {
            // SwitchActionType holds the enum's zero member until it is assigned.
            get { return switchActionType; }
            set { switchActionType = value; }
        }
        /// <summary>
        /// The tapping setting for the task.
        /// </summary>
        private Tapping tapped;
        /// <summary>
        /// 是否撞击
        /// </summary>
        public Tapping Tapped
        {
            get { return tapped; }
            set { tapped = value; }
        }
        #endregion
        #region 数字压力表与数字压力传感器专用

        private DataFormatEnum _dataFormat;

        /// <summary>
        /// 从配置中获取标准器的数据格式
        /// </summary>
        public DataFormatEnum DataFormat
        {
            // DataFormat holds the enum's zero member until it is assigned.
            get { return _dataFormat; }
            set { _dataFormat = value; }
        }
        #endregion
        /// <summary>
        /// The base constructor runs first; this body then creates the point list and the four
        /// result dictionaries, so those five collections are non-null on every new task.
        /// </summary>
        public ConST811TaskInfoBase()
            : base()
        {
            CalPointsList = new List<double>();
            ExecuteResult = new Dictionary<string, List<string>>();
            ToleranceDict = new Dictionary<string, List<string>>();
            ReadingErrorDict = new Dictionary<string, List<string>>();
            BackhaulErrorDict = new Dictionary<string, List<string>>();


        }


        /// <summary>
        /// 用于日志记录：任务名与器件编号
        /// </summary>
        public override string ToString()
        {
            // The result is task name, then device number, each followed by a colon: "T1" and "D7"
            // give "T1:D7:". A null device number gives "T1::".
            string returnValue = string.Empty;
            StringBuilder builder = new StringBuilder();

            builder.Append(this.TaskName + ":");
            builder.Append(this.DeviceNumber + ":");
            returnValue = builder.ToString();
            return returnValue;
        }
    }
}
