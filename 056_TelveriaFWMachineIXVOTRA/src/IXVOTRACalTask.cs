/*
 * Holds one calibration task for an instrument under test and turns a device record of type
 * BRARANIX22XTaskCPPIStruct into such a task with computed results. ParseIXVOTRATaskInfo copies
 * identity, environment, ranges, special parameters and the raw As Found and As Left readings into
 * a new task. It maps the instrument type to input and output item IDs and formats each reading as
 * a string. It then picks one of four result routines by instrument type: switch, transmitter,
 * indicator or flow totalizer. Each routine reads the formatted lists back, calls IXVOTRAMethod
 * helpers, and stores errors, maxima, averages, zero, span and deadband values as strings on the
 * same task, so the formatting step must run first.
 */
using System;
using System.Collections.Generic;
using Telveria.FW.ApplicationData;
using Telveria.FW.Common;
using Telveria.FW.Machine.Base;

namespace Telveria.FW.Machine.IXVOTRA
{
    /// <summary>
    /// Marked Serializable, so every field declared here is part of a task's serialized form,
    /// including the result strings and lists. An instance plays two roles. As the parser, its
    /// ReferData and _temperatureUnitArray feed the new tasks. It is also the type of the tasks
    /// produced. The calculation methods work on the task passed in as an argument, not on this.
    /// </summary>
    [Serializable]
    public class IXVOTRACalTask : BaseCalTask
    {
        #region 字段

        /// <summary>
        /// 任务序号
        /// </summary>
        private int _taskNum;

        /// <summary>
        /// As Found 校准时参考数据
        /// </summary>
        private ReferenceData _referDataPMAsFound;

        /// <summary>
        /// As Left 校准时参考数据
        /// </summary>
        private ReferenceData _referDataPMAsLeft;

        /// <summary>
        /// 传输方式
        /// </summary>
        private Common.TransferFunction _transferFun;

        /// <summary>
        /// HART过程（HART类型通道时）
        /// </summary>
        private Common.HARTProcess hartProcess;

        /// <summary>
        /// 开关量选项
        /// </summary>
        private Common.SwitchOptionsEnum switchOptions;

        /// <summary>
        /// 开关量设定值
        /// </summary>
        private Common.SwitchState switchSetState;

        /// <summary>
        /// 开关量动作方式
        /// </summary>
        private Common.ADT22XSwitchTripType switchTripType;

        /// <summary>
        /// 开关量死区最小
        /// </summary>
        private float switchDeadbandMin;

        /// <summary>
        /// 开关量死区最大
        /// </summary>
        private float switchDeadbandMax;

        /// <summary>
        /// 结果小数位
        /// </summary>
        private int _toleranceDecimals;

        /// <summary>
        /// 冷端补偿方式
        /// </summary>
        private Common.CJCModeEnum _cJCMode;

        /// <summary>
        /// 冷端补偿值
        /// </summary>
        private string _cJCNativeValue;

        /// <summary>
        /// 输出工程单位名称
        /// </summary>
        private string _outputUnitName;

        /// <summary>
        /// 流量系数 脉冲\升
        /// </summary>
        private float _pulseFrequency;

        /// <summary>
        /// K值
        /// </summary>
        private float _kFactor;

        /// <summary>
        /// 累积流量
        /// </summary>
        private double _total;

        /// <summary>
        /// 容差输出值
        /// </summary>
        private string _toleranceNativeValue;

        /// <summary>
        /// 校准点数
        /// </summary>
        private int _calPoints;

        /// <summary>
        /// 校准点列表
        /// </summary>
        private List<double> _calPointsList;

        /// <summary>
        /// As Found 过程值上行 输入标准值列表
        /// </summary>
        private List<string> _asFoundUpStandardList;

        /// <summary>
        /// As Found 过程值上行  输出实际值列表
        /// </summary>
        private List<string> _asFoundUpProcessList;

        /// <summary>
        /// As Found 过程值下行  输入标准值列表
        /// </summary>
        private List<string> _asFoundDownStandardList;

        /// <summary>
        /// As Found 过程值下行  输出实际值列表
        /// </summary>
        private List<string> _asFoundDownProcessList;

        /// <summary>
        /// As Left 过程值上行 输入标准值列表
        /// </summary>
        private List<string> _asLeftUpStandardList;

        /// <summary>
        /// As Left 过程值上行  输出实际值列表
        /// </summary>
        private List<string> _asLeftUpProcessList;

        /// <summary>
        /// As Left 过程值下行  输入标准值列表
        /// </summary>
        private List<string> _asLeftDownStandardList;

        /// <summary>
        /// As Left 过程值下行  输出实际值列表
        /// </summary>
        private List<string> _asLeftDownProcessList;

        /// <summary>
        /// As Found  上下行 示值误差列表
        /// </summary>
        private List<string> _errorAsFound;

        /// <summary>
        /// As Left  上下行 示值误差列表
        /// </summary>
        private List<string> _errorAsLeft;

        /// <summary>
        /// As Found   迟滞误差列表
        /// </summary>
        private List<string> _hysteresisErrorAsFound;

        /// <summary>
        /// As Left   迟滞误差列表
        /// </summary>
        private List<string> _hysteresisErrorAsLeft;

        /// <summary>
        /// As Found  最大示值误差
        /// </summary>
        private string _maxErrorAsFound;

        /// <summary>
        /// As Left  最大示值误差
        /// </summary>
        private string _maxErrorAsLeft;

        /// <summary>
        /// As Found  最大误差迟滞
        /// </summary>
        private string _maxHysteresisErrorAsFound;

        /// <summary>
        /// As Found  最小误差迟滞
        /// </summary>
        private string _minHysteresisErrorAsFound;

        /// <summary>
        /// As Left  最大误差迟滞
        /// </summary>
        private string _maxHysteresisErrorAsLeft;

        /// <summary>
        /// As Left  最小误差迟滞
        /// </summary>
        private string _minHysteresisErrorAsLeft;

        /// <summary>
        /// As Found   死区
        /// </summary>
        private string _DeadbandErrorAsFound;

        /// <summary>
        /// As Left   死区
        /// </summary>
        private string _DeadbandErrorAsLeft;

        /// <summary>
        /// As Found  量程误差
        /// </summary>
        private string _spanErrorAsFound;

        /// <summary>
        /// As Left  量程误差
        /// </summary>
        private string _spanErrorAsLeft;

        /// <summary>
        /// As Found  零点误差
        /// </summary>
        private string _zeroErrorAsFound;

        /// <summary>
        /// As Left  零点误差
        /// </summary>
        private string _zeroErrorAsLeft;

        /// <summary>
        /// As Found  过程值平均数上行
        /// </summary>
        private string _averageUpAsFound;

        /// <summary>
        /// As Found  过程值平均数下行
        /// </summary>
        private string _averageDownAsFound;

        /// <summary>
        /// As Found  平均误差
        /// </summary>
        private string _averageErrorAsFound;

        /// <summary>
        /// As Left  过程值平均数上行
        /// </summary>
        private string _averageUpAsLeft;

        /// <summary>
        /// As Left  过程值平均数下行
        /// </summary>
        private string _averageDownAsLeft;

        /// <summary>
        /// As Left  平均误差
        /// </summary>
        private string _averageErrorAsLeft;

        /// <summary>
        /// 温度单位数组
        /// </summary>
        private List<TemperatureUnit> _temperatureUnitArray;

        #endregion

        #region 属性

        /// <summary>
        /// 任务序号
        /// </summary>
        public int TaskNum
        {
            // Parse stores the caller's zero-based index plus one, so the record parsed with
            // taskNum 0 becomes task 1.
            get { return _taskNum; }
            set { _taskNum = value; }
        }

        /// <summary>
        /// As Found 校准时参考数据
        /// </summary>
        public ReferenceData ReferDataPMAsFound
        {
            // Parse gives each task a new ReferenceData whose only assigned member is
            // SerialNumber, taken from the As Found calibration data. It is kept apart from
            // ReferData, which comes from the parsing instance.
            get { return _referDataPMAsFound; }
            set { _referDataPMAsFound = value; }
        }

        /// <summary>
        /// As Left 校准时参考数据
        /// </summary>
        public ReferenceData ReferDataPMAsLeft
        {
            // Built the same way as ReferDataPMAsFound, but from the reference serial number in
            // the As Left calibration data.
            get { return _referDataPMAsLeft; }
            set { _referDataPMAsLeft = value; }
        }

        /// <summary>
        /// 传输方式
        /// </summary>
        public TransferFunction TransferFun
        {
            // Of the result routines here, only CaculateTransmitterResult reads it, passing it to
            // IXVOTRAMethod together with both the input and output ranges. The indicator, switch
            // and flow routines do not pass it on.
            get { return _transferFun; }
            set { _transferFun = value; }
        }


        /// <summary>
        /// HART过程（HART类型通道时）
        /// </summary>
        public HARTProcess HARTProcess
        {
            get { return hartProcess; }
            set { hartProcess = value; }
        }

        /// <summary>
        /// 开关量选项
        /// </summary>
        public SwitchOptionsEnum SwitchOptions
        {
            get { return switchOptions; }
            set { switchOptions = value; }
        }

        /// <summary>
        /// 开关量设定值
        /// </summary>
        public SwitchState SwitchSetState
        {
            get { return switchSetState; }
            set { switchSetState = value; }
        }

        /// <summary>
        /// 开关量动作方式
        /// </summary>
        public ADT22XSwitchTripType SwitchTripType
        {
            // Parse fills it by casting the raw trip-type value to ADT22XSwitchTripType. An enum
            // cast does not validate, so a value with no matching member is kept as an unnamed
            // number rather than rejected.
            get { return switchTripType; }
            set { switchTripType = value; }
        }

        /// <summary>
        /// 开关量死区最小
        /// </summary>
        public float SwitchDeadbandMin
        {
            // Lower edge of the accepted deadband window in CaculateSwitchResultHasSwitchOptions.
            // A maximum hysteresis below it yields a negative deadband error equal to the
            // shortfall; for example, 0.2 against a minimum of 0.5 with two decimals gives
            // "-0.30".
            get { return switchDeadbandMin; }
            set { switchDeadbandMin = value; }
        }

        /// <summary>
        /// 开关量死区最大
        /// </summary>
        public float SwitchDeadbandMax
        {
            // Upper edge of the same window. A maximum hysteresis above it yields a positive
            // excess; for example, 2.0 against 1.5 with two decimals gives "0.50". Values from Min
            // to Max inclusive give "0".
            get { return switchDeadbandMax; }
            set { switchDeadbandMax = value; }
        }

        /// <summary>
        /// 结果小数位
        /// </summary>
        public int ToleranceDecimals
        {
            // Passed as the decimals argument to each IXVOTRAMethod call that takes one, and used
            // as the F format in the deadband step, so 2 turns 0.6 into "0.60". It governs
            // computed results only; raw readings are formatted with InputDecimals and
            // OutputDecimals instead.
            get { return _toleranceDecimals; }
            set { _toleranceDecimals = value; }
        }

        /// <summary>
        /// 冷端补偿方式
        /// </summary>
        public CJCModeEnum CJCMode
        {
            get { return _cJCMode; }
            set { _cJCMode = value; }
        }

        /// <summary>
        /// 冷端补偿值
        /// </summary>
        public string CJCNativeValue
        {
            // Parse copies the mode and this value from the thermocouple special parameters. The
            // value is kept as the float's ToString text, which depends on the current culture.
            get { return _cJCNativeValue; }
            set { _cJCNativeValue = value; }
        }

        /// <summary>
        /// 输出工程单位名称
        /// </summary>
        public string OutputUnitName
        {
            get { return _outputUnitName; }
            set { _outputUnitName = value; }
        }

        /// <summary>
        /// 脉冲频率 脉冲\升
        /// </summary>
        public float PulseFrequency
        {
            get { return _pulseFrequency; }
            set { _pulseFrequency = value; }
        }

        /// <summary>
        /// K值
        /// </summary>
        public float KFactor
        {
            get { return _kFactor; }
            set { _kFactor = value; }
        }

        /// <summary>
        /// 累积流量
        /// </summary>
        public double Total
        {
            // Kept as a double and cast to decimal only when the flow routine uses it as the
            // reference total.
            get { return _total; }
            set { _total = value; }
        }

        /// <summary>
        /// 容差值
        /// </summary>
        public string ToleranceNativeValue
        {
            // Parse sets this task-level copy only in the flow totalizer case, copying
            // UUTData.ToleranceNativeValue, which holds UUTFSError as text for every type.
            get { return _toleranceNativeValue; }
            set { _toleranceNativeValue = value; }
        }

        /// <summary>
        /// /校准点数
        /// </summary>
        public int CalPoints
        {
            // Bound for the loop that formats readings. Each of the eight raw As Found and As Left
            // lists in the record must hold at least this many values, and every formatted list
            // ends up with exactly this many entries. With 0 the lists stay empty, and every
            // result routine returns at its guard.
            get { return _calPoints; }
            set { _calPoints = value; }
        }

        /// <summary>
        /// 校准点列表
        /// </summary>
        public List<double> CalPointsList
        {
            // Copied point by point from TaskCalPointList, independent of CalPoints. Switch types
            // use entry 0 as the set point. The transmitter and indicator routines treat the first
            // and last entries as the bottom and top of the range, so the list is relied on to be
            // ascending.
            get { return _calPointsList; }
            set { _calPointsList = value; }
        }

        /// <summary>
        /// As Found 过程值上行 输入标准值列表
        /// </summary>
        public List<string> AsFoundUpStandardList
        {
            // Each entry is the input reading formatted with F plus InputDecimals, or "------"
            // when the reading is NaN; for example, 12.5 with 3 decimals becomes "12.500". The
            // transmitter and indicator routines pass these strings back to IXVOTRAMethod.
            get { return _asFoundUpStandardList; }
            set { _asFoundUpStandardList = value; }
        }

        /// <summary>
        /// As Found 过程值上行  输出实际值列表
        /// </summary>
        public List<string> AsFoundUpProcessList
        {
            // Output readings formatted with F plus OutputDecimals, with NaN written as "------".
            // Every result routine reads this list, and an empty list is part of each routine's
            // early-return guard.
            get { return _asFoundUpProcessList; }
            set { _asFoundUpProcessList = value; }
        }

        /// <summary>
        /// As Found 过程值下行  输入标准值列表
        /// </summary>
        public List<string> AsFoundDownStandardList
        {
            get { return _asFoundDownStandardList; }
            set { _asFoundDownStandardList = value; }
        }

        /// <summary>
        /// As Found 过程值下行  输出实际值列表
        /// </summary>
        public List<string> AsFoundDownProcessList
        {
            get { return _asFoundDownProcessList; }
            set { _asFoundDownProcessList = value; }
        }

        /// <summary>
        /// As Left 过程值上行 输入标准值列表
        /// </summary>
        public List<string> AsLeftUpStandardList
        {
            // The As Left lists are formatted with the same two format strings as As Found, so
            // both phases share the input and output decimals.
            get { return _asLeftUpStandardList; }
            set { _asLeftUpStandardList = value; }
        }

        /// <summary>
        /// As Left 过程值上行  输出实际值列表
        /// </summary>
        public List<string> AsLeftUpProcessList
        {
            get { return _asLeftUpProcessList; }
            set { _asLeftUpProcessList = value; }
        }

        /// <summary>
        /// As Left 过程值下行  输入标准值列表
        /// </summary>
        public List<string> AsLeftDownStandardList
        {
            get { return _asLeftDownStandardList; }
            set { _asLeftDownStandardList = value; }
        }

        /// <summary>
        /// As Left 过程值下行  输出实际值列表
        /// </summary>
        public List<string> AsLeftDownProcessList
        {
            get { return _asLeftDownProcessList; }
            set { _asLeftDownProcessList = value; }
        }

        /// <summary>
        /// As Found  上下行 示值误差列表
        /// </summary>
        public List<string> ErrorAsFound
        {
            // What it holds depends on the routine that filled it. The switch routines compare
            // readings with the set point, and the flow routine compares them with Total. The
            // transmitter and indicator routines merge the up and down error lists.
            // ZeroErrorAsFound copies its first entry.
            get { return _errorAsFound; }
            set { _errorAsFound = value; }
        }

        /// <summary>
        /// As Left  上下行 示值误差列表
        /// </summary>
        public List<string> ErrorAsLeft
        {
            get { return _errorAsLeft; }
            set { _errorAsLeft = value; }
        }

        /// <summary>
        /// As Found   迟滞误差列表
        /// </summary>
        public List<string> HysteresisErrorAsFound
        {
            // The switch-option routine builds it directly from the up and down process lists. The
            // transmitter and indicator routines build it from the per-direction error lists
            // instead.
            get { return _hysteresisErrorAsFound; }
            set { _hysteresisErrorAsFound = value; }
        }

        /// <summary>
        /// As Left   迟滞误差列表
        /// </summary>
        public List<string> HysteresisErrorAsLeft
        {
            get { return _hysteresisErrorAsLeft; }
            set { _hysteresisErrorAsLeft = value; }
        }

        /// <summary>
        /// As Found  最大示值误差
        /// </summary>
        public string MaxErrorAsFound
        {
            get { return _maxErrorAsFound; }
            set { _maxErrorAsFound = value; }
        }

        /// <summary>
        /// As Left  最大示值误差
        /// </summary>
        public string MaxErrorAsLeft
        {
            get { return _maxErrorAsLeft; }
            set { _maxErrorAsLeft = value; }
        }

        /// <summary>
        /// As Found  最大误差迟滞
        /// </summary>
        public string MaxHysteresisErrorAsFound
        {
            // In CaculateSwitchResultHasSwitchOptions this string is parsed back as a float to
            // derive DeadbandErrorAsFound, so its text format matters there.
            get { return _maxHysteresisErrorAsFound; }
            set { _maxHysteresisErrorAsFound = value; }
        }

        /// <summary>
        /// As Found  最小误差迟滞
        /// </summary>
        public string MinHysteresisErrorAsFound
        {
            // Filled only by the two switch routines; the transmitter, indicator and flow routines
            // leave it as it was.
            get { return _minHysteresisErrorAsFound; }
            set { _minHysteresisErrorAsFound = value; }
        }

        /// <summary>
        /// As Left  最大误差迟滞
        /// </summary>
        public string MaxHysteresisErrorAsLeft
        {
            get { return _maxHysteresisErrorAsLeft; }
            set { _maxHysteresisErrorAsLeft = value; }
        }

        /// <summary>
        /// As Left  最小误差迟滞
        /// </summary>
        public string MinHysteresisErrorAsLeft
        {
            get { return _minHysteresisErrorAsLeft; }
            set { _minHysteresisErrorAsLeft = value; }
        }

        /// <summary>
        /// As Found  死区
        /// </summary>
        public string DeadbandErrorAsFound
        {
            // Holds "0" when the maximum hysteresis lies inside the Min–Max window. Outside the
            // window it holds a signed distance formatted with ToleranceDecimals. It holds
            // "------" when the maximum hysteresis text does not parse as a float.
            get { return _DeadbandErrorAsFound; }
            set { _DeadbandErrorAsFound = value; }
        }

        /// <summary>
        /// As Left  死区
        /// </summary>
        public string DeadbandErrorAsLeft
        {
            get { return _DeadbandErrorAsLeft; }
            set { _DeadbandErrorAsLeft = value; }
        }

        /// <summary>
        /// As Found  量程误差
        /// </summary>
        public string SpanErrorAsFound
        {
            // Set to "------" when the merged error list is empty or when the last calibration
            // point differs from the top of the range. Otherwise it is computed from the up and
            // down process lists.
            get { return _spanErrorAsFound; }
            set { _spanErrorAsFound = value; }
        }

        /// <summary>
        /// As Left  量程误差
        /// </summary>
        public string SpanErrorAsLeft
        {
            get { return _spanErrorAsLeft; }
            set { _spanErrorAsLeft = value; }
        }

        /// <summary>
        /// As Found  零点误差
        /// </summary>
        public string ZeroErrorAsFound
        {
            // Holds the first merged error entry when the first calibration point exactly equals
            // the bottom of the range, and "------" otherwise.
            get { return _zeroErrorAsFound; }
            set { _zeroErrorAsFound = value; }
        }

        /// <summary>
        /// As Left  零点误差
        /// </summary>
        public string ZeroErrorAsLeft
        {
            get { return _zeroErrorAsLeft; }
            set { _zeroErrorAsLeft = value; }
        }

        /// <summary>
        /// As Found  过程值平均数上行
        /// </summary>
        public string AverageUpAsFound
        {
            // Average of the up process list. The switch and flow routines fill it; the flow
            // routine then compares it with Total to form the average error.
            get { return _averageUpAsFound; }
            set { _averageUpAsFound = value; }
        }

        /// <summary>
        /// As Found  过程值平均数下行
        /// </summary>
        public string AverageDownAsFound
        {
            // Filled only by the switch routines; the flow routine averages just the up list and
            // leaves this unset.
            get { return _averageDownAsFound; }
            set { _averageDownAsFound = value; }
        }

        /// <summary>
        /// As Found  平均误差
        /// </summary>
        public string AverageErrorAsFound
        {
            // The switch routines derive it from both averages and the set point. The flow routine
            // derives it from the up average and Total.
            get { return _averageErrorAsFound; }
            set { _averageErrorAsFound = value; }
        }

        /// <summary>
        /// As Left  过程值平均数上行
        /// </summary>
        public string AverageUpAsLeft
        {
            get { return _averageUpAsLeft; }
            set { _averageUpAsLeft = value; }
        }

        /// <summary>
        /// As Left  过程值平均数下行
        /// </summary>
        public string AverageDownAsLeft
        {
            get { return _averageDownAsLeft; }
            set { _averageDownAsLeft = value; }
        }

        /// <summary>
        /// As Left  平均误差
        /// </summary>
        public string AverageErrorAsLeft
        {
            get { return _averageErrorAsLeft; }
            set { _averageErrorAsLeft = value; }
        }

        
        #endregion

        /// <summary>
        /// 构造方法
        /// </summary>
        public IXVOTRACalTask()
        {
            // A new task starts with a non-null UUTData and ReferData, so ToString has an identity
            // to read and Parse has a ReferData to hand to the tasks it builds.
            this.UUTData = new InstrumentData();
            this.ReferData = new ReferenceData();
        }

        /// <summary>
        /// 重写ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns empty text when there is no UUTData. Otherwise it returns UUTData.Identity,
            // which Parse fills from UUTID.
            if (this.UUTData == null)
            {
                return string.Empty;
            }
            return this.UUTData.Identity;
        }

        /// <summary>
        /// 根据结构创建任务
        /// </summary>
        /// <param name="taskCPPI"></param>
        /// <param name="taskNum"></param>
        /// <returns></returns>
        private IXVOTRACalTask ParseIXVOTRATaskInfo(BRARANIX22XTaskCPPIStruct taskCPPI, int taskNum)
        {
            // Builds a separate task rather than filling this one. The receiver supplies only
            // ReferData and the temperature unit list. Every later step writes to taskInfo, and
            // the result routines are called on this with taskInfo as their argument.
            IXVOTRACalTask taskInfo = new IXVOTRACalTask();
            taskInfo.ReferData = this.ReferData;
            taskInfo.UUTData = new InstrumentData();
            // The caller passes a zero-based position; the stored task number is one-based.
            taskInfo.TaskNum = taskNum + 1;
            taskInfo.UUTData.Identity = taskCPPI.TaskCalInfo.UUTID;
            taskInfo.TaskName = taskCPPI.TaskCalInfo.UUTName;
            taskInfo.UUTData.Customer = new CustomerData();
            taskInfo.UUTData.Customer.Tag = taskCPPI.TaskCalInfo.UUTCustomer;

            taskInfo.TemperatureValue = taskCPPI.TaskCalInfo.TaskTemperature;
            // The temperature unit tag is the first entry of this instance's
            // _temperatureUnitArray. With a null or empty list the tag is not set, while the
            // temperature value still is. Humidity gets the fixed unit %RH in every case.
            if (_temperatureUnitArray != null && _temperatureUnitArray.Count > 0)
            {
                taskInfo.TemperatureUnitTag = _temperatureUnitArray[0].Tag;
            }
            taskInfo.Humidity = taskCPPI.TaskCalInfo.TaskHumidity;
            taskInfo.HumidityUnitTag = "%RH";

            taskInfo.Operator = taskCPPI.TaskCalInfo.TaskOperator;

            // Both CreateDateTime and UUTData.FirstCalDate take the record's UpdateDateTime.
            taskInfo.CreateDateTime = taskCPPI.TaskCalInfo.UpdateDateTime;

            taskInfo.UUTData.FirstCalDate = taskCPPI.TaskCalInfo.UpdateDateTime;
            // A record flagged TaskIsCalCreated is typed as TSI whatever UUTType holds. TSI has no
            // case in either switch below, so such a task gets no item IDs, no set point and no
            // computed results.
            taskInfo.UUTData.UutTypeID = (taskCPPI.TaskCalInfo.TaskIsCalCreated) ? InstrumentTypeEnum.TSI : taskCPPI.TaskCalInfo.UUTType;

            taskInfo.UUTData.InputAppNumber = taskCPPI.TaskCalInfo.UUTInputAppNumber;
            // Range bounds are kept as ToString text in the current culture, and the result
            // routines parse them back with decimal.Parse. Formatting and parsing must therefore
            // run under a culture that reads the same text.
            taskInfo.UUTData.InputMinNativeString = taskCPPI.TaskCalInfo.UUTInputMin.ToString();
            taskInfo.UUTData.InputMaxNativeString = taskCPPI.TaskCalInfo.UUTInputMax.ToString();
            // Unit names are built by passing the ToString text of the raw unit value through
            // CommonMethod.ConvertUnit.
            taskInfo.UUTData.InputUnitName = CommonMethod.ConvertUnit(taskCPPI.TaskCalInfo.UUTInputUnit.ToString());
            // The chained assignment puts the same data bits and decimals on both UUTData and the
            // task. The task's InputDecimals then drives the input format string below.
            taskInfo.UUTData.InputDataBits = taskInfo.InputDataBits = taskCPPI.TaskCalInfo.UUTInputDataBits;
            taskInfo.UUTData.InputDecimals = taskInfo.InputDecimals = taskCPPI.TaskCalInfo.UUTInputDecimals;
            // Format string for input readings; for example, InputDecimals 3 gives "F3", so 12.5
            // prints as "12.500". asFoundOutputEnd below does the same with OutputDecimals. Both
            // strings are also used for the As Left readings.
            string asFoundInputEnd = string.Format("F{0}", taskInfo.InputDecimals);

            taskInfo.UUTData.OutputAppNumber = taskCPPI.TaskCalInfo.UUTOutputAppNumber;
            taskInfo.UUTData.OutputMinNativeString = taskCPPI.TaskCalInfo.UUTOutputMin.ToString();
            taskInfo.UUTData.OutputMaxNativeString = taskCPPI.TaskCalInfo.UUTOutputMax.ToString();
            taskInfo.UUTData.OutputUnitName = CommonMethod.ConvertUnit(taskCPPI.TaskCalInfo.UUTOutputUnit.ToString());
            taskInfo.UUTData.OutputDataBits = taskInfo.OutputDataBits = taskCPPI.TaskCalInfo.UUTOutputDataBits;
            taskInfo.UUTData.OutputDecimals = taskInfo.OutputDecimals = taskCPPI.TaskCalInfo.UUTOutputDecimals;
            string asFoundOutputEnd = string.Format("F{0}", taskInfo.OutputDecimals);

            taskInfo.TransferFun = taskCPPI.TaskCalInfo.UUTTransferFunc;

            // Full-scale error, reading error and full-scale percent are stored as text.
            // ToleranceDecimals, not these values, sets the number of digits in computed results.
            taskInfo.UUTData.ToleranceNativeValue = taskCPPI.TaskCalInfo.UUTFSError.ToString();
            taskInfo.UUTData.ReadErrorValue = taskCPPI.TaskCalInfo.UUTRDError.ToString();
            taskInfo.UUTData.FSPercent = taskCPPI.TaskCalInfo.UUTFSPercent.ToString();
            taskInfo.ToleranceDecimals = taskCPPI.TaskCalInfo.UUTErrorDecimals;
            taskInfo.CalPoints = taskCPPI.TaskCalInfo.TaskCalPoints;
            // A new list is created on every call, so CalPointsList is non-null after Parse. It is
            // empty when the record has no points, which makes the switch, transmitter and
            // indicator routines return at their guards.
            taskInfo.CalPointsList = new List<double>();
            for (int index = 0; index < taskCPPI.TaskCalInfo.TaskCalPointList.Count; index++)
            {
                taskInfo.CalPointsList.Add(taskCPPI.TaskCalInfo.TaskCalPointList[index]);
            }
            // The thermocouple, flow and switch special values are copied for every type, whether
            // or not that type's routine reads them.
            taskInfo.CJCMode = taskCPPI.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode;
            taskInfo.CJCNativeValue = taskCPPI.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Value.ToString();
            taskInfo.PulseFrequency = taskCPPI.TaskCalInfo.TaskSpecialParameter.Special_FlowParam.FlowPulse;
            taskInfo.KFactor = taskCPPI.TaskCalInfo.TaskSpecialParameter.Special_FlowParam.FlowK;
            taskInfo.SwitchSetState = taskCPPI.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchSetState;
            taskInfo.SwitchTripType = (ADT22XSwitchTripType)taskCPPI.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchTripType;
            taskInfo.SwitchDeadbandMin = taskCPPI.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchDeadbandMin;
            taskInfo.SwitchDeadbandMax = taskCPPI.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchDeadbandMax;

            // Scratch item numbers from IXVOTRAMethod.GetItemNumber. Each case compares them with
            // ADT22XModeEnum values and writes the matching item enum as an int ID.
            int itemNum = 0;
            int itemNumInput = 0;
            int itemNumOutput = 0;
            int itemNumInternal = 0;

            // Types with no case here, such as Transmitter_HighFreq, Transmitter_NetWork,
            // Transmitter_HART and Transmitter_Frequency, leave the item IDs and set point as the
            // new InstrumentData has them. Those types still reach a result routine below.
            switch (taskInfo.UUTData.UutTypeID)
            {
                case InstrumentTypeEnum.Indicator:
                case InstrumentTypeEnum.Indicator_Bidirectional:
                    {
                        // Indicators take the item number of the input app number as the input ID
                        // without translation, and set no output ID.
                        taskInfo.UUTData.InputItemID = IXVOTRAMethod.GetItemNumber(taskInfo.UUTData.InputAppNumber);

                        break;
                    }
                case InstrumentTypeEnum.Transmitter:
                case InstrumentTypeEnum.Transmitter_Bidirectional:
                    {
                        taskInfo.UUTData.InputItemID = IXVOTRAMethod.GetItemNumber(taskInfo.UUTData.InputAppNumber);
                        itemNum = IXVOTRAMethod.GetItemNumber(taskInfo.UUTData.OutputAppNumber);
                        // The output mode picks a source item. CURRENT gives SOURCE_mA, VOLTAGE
                        // gives SOURCE_V and RESISTANCE gives SOURCE_OHM. Any other mode falls
                        // through to SOURCE_PULSE.
                        if (itemNum == (int)ADT22XModeEnum.CURRENT)
                        {
                            taskInfo.UUTData.OutputItemID = (int)ADT22XItemEnum.SOURCE_mA;
                        }
                        else if (itemNum == (int)ADT22XModeEnum.VOLTAGE)
                        {
                            taskInfo.UUTData.OutputItemID = (int)ADT22XItemEnum.SOURCE_V;
                        }
                        else if (itemNum == (int)ADT22XModeEnum.RESISTANCE)
                        {
                            taskInfo.UUTData.OutputItemID = (int)ADT22XItemEnum.SOURCE_OHM;
                        }
                        else
                        {
                            taskInfo.UUTData.OutputItemID = (int)ADT22XItemEnum.SOURCE_PULSE;
                        }
                        break;
                    }
                case InstrumentTypeEnum.Switch:
                case InstrumentTypeEnum.Switch_Bidirectional:
                    {
                        taskInfo.UUTData.InputItemID = IXVOTRAMethod.GetItemNumber(taskInfo.UUTData.InputAppNumber);
                        // The set point is the first calibration point written as text. With no
                        // points SetPointNativeString is not set, but the switch routine then
                        // returns at its CalPointsList guard before it would parse it.
                        if (taskInfo.CalPointsList != null && taskInfo.CalPointsList.Count > 0)
                        {
                            double setPointValue = taskInfo.CalPointsList[0];
                            taskInfo.UUTData.SetPointNativeString = setPointValue.ToString();
                        }
                        break;
                    }
                case InstrumentTypeEnum.FlowVolumeTotalizers:
                    {
                        // When the raw output unit code equals 999, the task's OutputUnitName
                        // takes the flow custom unit text. In every other case Parse does not set
                        // OutputUnitName on the task. UUTData.OutputUnitName is still filled
                        // through ConvertUnit for every type.
                        if ((int)taskCPPI.TaskCalInfo.UUTOutputUnit == 999)
                        {
                            taskInfo.OutputUnitName = taskCPPI.TaskCalInfo.TaskSpecialParameter.Special_FlowParam.FlowCustomUnit;
                        }
                        // Total is parsed from the output maximum text; for example, "100" gives
                        // 100. It becomes the reference value in
                        // CaculateFlowVolumeTotalizersResult. Flow totalizers set no item IDs.
                        string strFormat = taskInfo.UUTData.OutputMaxNativeString;
                        taskInfo.Total = CommonMethod.ConvertToDoubleFromNativeString(strFormat);
                        taskInfo.ToleranceNativeValue = taskInfo.UUTData.ToleranceNativeValue;
                        break;
                    }
                case InstrumentTypeEnum.Transmitter_Resistance:
                    {
                        // Resistance transmitters translate the input mode into
                        // ADT22XRESInputItemEnum. The 2-wire, 3-wire, 4-wire and RTD modes each
                        // have a member, and anything else defaults to 2-wire.
                        itemNumInput = IXVOTRAMethod.GetItemNumber(taskInfo.UUTData.InputAppNumber);
                        if (itemNumInput == (int)ADT22XModeEnum.RESISTANCE2W)
                        {
                            taskInfo.UUTData.InputItemID = (int)ADT22XRESInputItemEnum.RESITANCE_2Wire;
                        }
                        else if (itemNumInput == (int)ADT22XModeEnum.RESISTANCE3W)
                        {
                            taskInfo.UUTData.InputItemID = (int)ADT22XRESInputItemEnum.RESISTANCE_3Wire;
                        }
                        else if (itemNumInput == (int)ADT22XModeEnum.RESISTANCE4W)
                        {
                            taskInfo.UUTData.InputItemID = (int)ADT22XRESInputItemEnum.RESISTANCE_4Wire;
                        }
                        else if (itemNumInput == (int)ADT22XModeEnum.RTD) //PT100
                        {
                            taskInfo.UUTData.InputItemID = (int)ADT22XRESInputItemEnum.PT100;
                        }
                        else
                        {
                            taskInfo.UUTData.InputItemID = (int)ADT22XRESInputItemEnum.RESITANCE_2Wire;
                        }
                        break;
                    }
                case InstrumentTypeEnum.Transmitter_Pulse:
                    {
                        // Pulse transmitters map the output mode to ADT22XRESOutputItemEnum. The
                        // 2-wire and 4-wire modes map directly, and every other mode becomes
                        // PT100.
                        itemNumInternal = IXVOTRAMethod.GetItemNumber(taskInfo.UUTData.OutputAppNumber);

                        if (itemNumInternal == (int)ADT22XModeEnum.RESISTANCE2W)
                        {
                            taskInfo.UUTData.OutputItemID = (int)ADT22XRESOutputItemEnum.RESITANCE_2Wire;
                        }
                        else if (itemNumInternal == (int)ADT22XModeEnum.RESISTANCE4W)
                        {
                            taskInfo.UUTData.OutputItemID = (int)ADT22XRESOutputItemEnum.RESISTANCE_4Wire;
                        }
                        else
                        {
                            taskInfo.UUTData.OutputItemID = (int)ADT22XRESOutputItemEnum.PT100;
                        }
                        break;
                    }
                case InstrumentTypeEnum.Transmitter_Thermocouple:
                    {
                        // Thermocouple transmitters set only an output ID. J, K and T map to their
                        // own members, and any other mode maps to TC_J.
                        itemNumOutput = IXVOTRAMethod.GetItemNumber(taskInfo.UUTData.OutputAppNumber);

                        if (itemNumOutput == (int)ADT22XModeEnum.TC_J)
                        {
                            taskInfo.UUTData.OutputItemID = (int)ADT22XTCOutputItemEnum.TC_J;
                        }
                        else if (itemNumOutput == (int)ADT22XModeEnum.TC_K)
                        {
                            taskInfo.UUTData.OutputItemID = (int)ADT22XTCOutputItemEnum.TC_K;
                        }
                        else if (itemNumOutput == (int)ADT22XModeEnum.TC_T)
                        {
                            taskInfo.UUTData.OutputItemID = (int)ADT22XTCOutputItemEnum.TC_T;
                        }
                        else
                        {
                            taskInfo.UUTData.OutputItemID = (int)ADT22XTCOutputItemEnum.TC_J;
                        }
                        break;
                    }
                case InstrumentTypeEnum.Transmitter_Thermocouple_Bidirectional:
                    {
                        // The bidirectional thermocouple type maps the input instead. It
                        // recognizes J and K and treats anything else as TC_J.
                        itemNumInput = IXVOTRAMethod.GetItemNumber(taskInfo.UUTData.InputAppNumber);

                        if (itemNumInput == (int)ADT22XModeEnum.TC_J)
                        {
                            taskInfo.UUTData.InputItemID = (int)ADT22XTCInputItemEnum.TC_J;
                        }
                        else if (itemNumInput == (int)ADT22XModeEnum.TC_K)
                        {
                            taskInfo.UUTData.InputItemID = (int)ADT22XTCInputItemEnum.TC_K;
                        }
                        else
                        {
                            taskInfo.UUTData.InputItemID = (int)ADT22XTCInputItemEnum.TC_J;
                        }

                        break;
                    }
                case InstrumentTypeEnum.Transmitter_RTD:
                    {
                        // RTD transmitters set both IDs. The input comes from the RTD and
                        // resistance modes, defaulting to 2-wire. The output comes from the
                        // thermocouple modes, defaulting to TC_J.
                        itemNumInput = IXVOTRAMethod.GetItemNumber(taskInfo.UUTData.InputAppNumber);
                        if (itemNumInput == (int)ADT22XModeEnum.RTD)
                        {
                            taskInfo.UUTData.InputItemID = (int)ADT22XRTDInputItemEnum.PT100;
                        }
                        else if (itemNumInput == (int)ADT22XModeEnum.RESISTANCE2W)
                        {
                            taskInfo.UUTData.InputItemID = (int)ADT22XRTDInputItemEnum.RESITANCE_2Wire;
                        }
                        else if (itemNumInput == (int)ADT22XModeEnum.RESISTANCE3W)
                        {
                            taskInfo.UUTData.InputItemID = (int)ADT22XRTDInputItemEnum.RESISTANCE_3Wire;
                        }
                        else if (itemNumInput == (int)ADT22XModeEnum.RESISTANCE4W)
                        {
                            taskInfo.UUTData.InputItemID = (int)ADT22XRTDInputItemEnum.RESISTANCE_4Wire;
                        }
                        else
                        {
                            taskInfo.UUTData.InputItemID = (int)ADT22XRTDInputItemEnum.RESITANCE_2Wire;
                        }

                        itemNumOutput = IXVOTRAMethod.GetItemNumber(taskInfo.UUTData.OutputAppNumber);
                        if (itemNumOutput == (int)ADT22XModeEnum.TC_J)
                        {
                            taskInfo.UUTData.OutputItemID = (int)ADT22XTCOutputItemEnum.TC_J;
                        }
                        else if (itemNumOutput == (int)ADT22XModeEnum.TC_K)
                        {
                            taskInfo.UUTData.OutputItemID = (int)ADT22XTCOutputItemEnum.TC_K;
                        }
                        else if (itemNumOutput == (int)ADT22XModeEnum.TC_T)
                        {
                            taskInfo.UUTData.OutputItemID = (int)ADT22XTCOutputItemEnum.TC_T;
                        }
                        else
                        {
                            taskInfo.UUTData.OutputItemID = (int)ADT22XTCOutputItemEnum.TC_J;
                        }
                        break;
                    }
                case InstrumentTypeEnum.Switch_Resistance:
                    {
                        // Same input mapping as the resistance transmitter, but into
                        // ADT22XSwitchResInputItemEnum. It is followed by the same set point step
                        // used by the other switch types.
                        itemNumInput = IXVOTRAMethod.GetItemNumber(taskInfo.UUTData.InputAppNumber);
                        if (itemNumInput == (int)ADT22XModeEnum.RESISTANCE2W)
                        {
                            taskInfo.UUTData.InputItemID = (int)ADT22XSwitchResInputItemEnum.RESITANCE_2Wire;
                        }
                        else if (itemNumInput == (int)ADT22XModeEnum.RESISTANCE3W)
                        {
                            taskInfo.UUTData.InputItemID = (int)ADT22XSwitchResInputItemEnum.RESISTANCE_3Wire;
                        }
                        else if (itemNumInput == (int)ADT22XModeEnum.RESISTANCE4W)
                        {
                            taskInfo.UUTData.InputItemID = (int)ADT22XSwitchResInputItemEnum.RESISTANCE_4Wire;
                        }
                        else if (itemNumInput == (int)ADT22XModeEnum.RTD) //PT100
                        {
                            taskInfo.UUTData.InputItemID = (int)ADT22XSwitchResInputItemEnum.PT100;
                        }
                        else
                        {
                            taskInfo.UUTData.InputItemID = (int)ADT22XSwitchResInputItemEnum.RESITANCE_2Wire;
                        }
                        if (taskInfo.CalPointsList != null && taskInfo.CalPointsList.Count > 0)
                        {
                            double setPointValue = taskInfo.CalPointsList[0];
                            taskInfo.UUTData.SetPointNativeString = setPointValue.ToString();
                        }
                        break;
                    }
                case InstrumentTypeEnum.Switch_Analog:
                    {
                        // Analog switches set no item ID, only the set point, under the same
                        // empty-list rule as the other switch types.
                        if (taskInfo.CalPointsList != null && taskInfo.CalPointsList.Count > 0)
                        {
                            double setPointValue = taskInfo.CalPointsList[0];
                            taskInfo.UUTData.SetPointNativeString = setPointValue.ToString();
                        }
                        break;
                    }

            }

            #region As Found\As Left
            // Calibrated flags, dates and reference serial numbers are copied for both phases
            // regardless of the flags. The result routines later compare IsCalibratedAsFound and
            // IsCalibratedAsLeft with TaskExecuteState.YES to decide which phase to compute.
            taskInfo.IsCalibratedAsFound = taskCPPI.TaskCalInfo.IsCalibratedAsFound;
            taskInfo.CalDateAsFound = taskCPPI.TaskCalData.CalDataAsFound.CalDataUpdateDateTime;
            ReferenceData referDataAsFound = new ReferenceData();
            referDataAsFound.SerialNumber = taskCPPI.TaskCalData.CalDataAsFound.CalDataReferencePMSN;
            taskInfo.ReferDataPMAsFound = referDataAsFound;

            taskInfo.IsCalibratedAsLeft = taskCPPI.TaskCalInfo.IsCalibratedAsLeft;
            taskInfo.CalDateAsLeft = taskCPPI.TaskCalData.CalDataAsLeft.CalDataUpdateDateTime;
            ReferenceData referDataAsLeft = new ReferenceData();
            referDataAsLeft.SerialNumber = taskCPPI.TaskCalData.CalDataAsLeft.CalDataReferencePMSN;
            taskInfo.ReferDataPMAsLeft = referDataAsLeft;

            // All eight lists are created for every type, so the null checks in the result
            // routines pass. Only an empty list can stop a routine.
            taskInfo.AsFoundUpStandardList = new List<string>();
            taskInfo.AsFoundUpProcessList = new List<string>();
            taskInfo.AsFoundDownStandardList = new List<string>();
            taskInfo.AsFoundDownProcessList = new List<string>();

            taskInfo.AsLeftUpStandardList = new List<string>();
            taskInfo.AsLeftUpProcessList = new List<string>();
            taskInfo.AsLeftDownStandardList = new List<string>();
            taskInfo.AsLeftDownProcessList = new List<string>();

            // Each pass fills the same index in all eight lists, which keeps the up and down,
            // standard and process entries aligned by calibration point. Standard values use the
            // input format and process values use the output format. Any NaN reading becomes
            // "------".
            for (int indexPoint = 0; indexPoint < taskInfo.CalPoints; indexPoint++)
            {
                string asFoundUpPort = float.IsNaN(taskCPPI.TaskCalData.CalDataAsFound.UpProcessInputPointList[indexPoint]) ? "------" : taskCPPI.TaskCalData.CalDataAsFound.UpProcessInputPointList[indexPoint].ToString(asFoundInputEnd);
                taskInfo.AsFoundUpStandardList.Add(asFoundUpPort);

                string asFoundProcessUp = float.IsNaN(taskCPPI.TaskCalData.CalDataAsFound.UpProcessOutputPointList[indexPoint]) ? "------" : taskCPPI.TaskCalData.CalDataAsFound.UpProcessOutputPointList[indexPoint].ToString(asFoundOutputEnd);
                taskInfo.AsFoundUpProcessList.Add(asFoundProcessUp);

                string asFoundDownPort = float.IsNaN(taskCPPI.TaskCalData.CalDataAsFound.DownProcessInputPointList[indexPoint]) ? "------" : taskCPPI.TaskCalData.CalDataAsFound.DownProcessInputPointList[indexPoint].ToString(asFoundInputEnd);
                taskInfo.AsFoundDownStandardList.Add(asFoundDownPort);

                string asFoundProcessDown = float.IsNaN(taskCPPI.TaskCalData.CalDataAsFound.DownProcessOutputPointList[indexPoint]) ? "------" : taskCPPI.TaskCalData.CalDataAsFound.DownProcessOutputPointList[indexPoint].ToString(asFoundOutputEnd);
                taskInfo.AsFoundDownProcessList.Add(asFoundProcessDown);

                string asLeftUpPort = float.IsNaN(taskCPPI.TaskCalData.CalDataAsLeft.UpProcessInputPointList[indexPoint]) ? "------" : taskCPPI.TaskCalData.CalDataAsLeft.UpProcessInputPointList[indexPoint].ToString(asFoundInputEnd);
                taskInfo.AsLeftUpStandardList.Add(asLeftUpPort);

                string asLeftProcessUp = float.IsNaN(taskCPPI.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[indexPoint]) ? "------" : taskCPPI.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[indexPoint].ToString(asFoundOutputEnd);
                taskInfo.AsLeftUpProcessList.Add(asLeftProcessUp);

                string asLeftDownPort = float.IsNaN(taskCPPI.TaskCalData.CalDataAsLeft.DownProcessInputPointList[indexPoint]) ? "------" : taskCPPI.TaskCalData.CalDataAsLeft.DownProcessInputPointList[indexPoint].ToString(asFoundInputEnd);
                taskInfo.AsLeftDownStandardList.Add(asLeftDownPort);

                string asLeftProcessDown = float.IsNaN(taskCPPI.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[indexPoint]) ? "------" : taskCPPI.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[indexPoint].ToString(asFoundOutputEnd);
                taskInfo.AsLeftDownProcessList.Add(asLeftProcessDown);
            }
            #endregion

            // Dispatches to a result routine by type. Transmitter_Thermocouple goes to the
            // indicator routine, while the RTD, pulse and bidirectional thermocouple transmitters
            // go to the transmitter routine. The results are written onto taskInfo, which is then
            // returned.
            switch (taskInfo.UUTData.UutTypeID)
            {
                case InstrumentTypeEnum.FlowVolumeTotalizers:
                    {
                        this.CaculateFlowVolumeTotalizersResult(taskInfo);
                        break;
                    }
                case InstrumentTypeEnum.Switch:
                case InstrumentTypeEnum.Switch_Bidirectional:
                case InstrumentTypeEnum.Switch_Resistance:
                case InstrumentTypeEnum.Switch_Analog:
                    {
                        this.CaculateSwitchResultHasSwitchOptions(taskInfo, taskInfo.SwitchOptions);
                        break;
                    }
                case InstrumentTypeEnum.Indicator:
                case InstrumentTypeEnum.Indicator_Bidirectional:
                case InstrumentTypeEnum.Transmitter_Resistance:
                case InstrumentTypeEnum.Transmitter_Thermocouple:
                case InstrumentTypeEnum.Transmitter_Frequency:
                    {
                        this.CaculateIndicatorResult(taskInfo);
                        break;
                    }
                case InstrumentTypeEnum.Transmitter:
                case InstrumentTypeEnum.Transmitter_Bidirectional:
                case InstrumentTypeEnum.Transmitter_HighFreq:
                case InstrumentTypeEnum.Transmitter_NetWork:
                case InstrumentTypeEnum.Transmitter_HART:
                case InstrumentTypeEnum.Transmitter_RTD:
                case InstrumentTypeEnum.Transmitter_Pulse:
                case InstrumentTypeEnum.Transmitter_Thermocouple_Bidirectional:
                    {
                        this.CaculateTransmitterResult(taskInfo);
                        break;
                    }
            }

            return taskInfo;

        }

        /// <summary>
        /// 计算开关量仪表的结果
        /// </summary>
        /// <param name="taskInfo">任务数据</param>
        private void CaculateSwitchResult(IXVOTRACalTask taskInfo)
        {
            // Computes switch results from the set point and both direction lists. It returns
            // without changes when the task, CalPointsList or any process list is null or empty.
            // The As Left lists are checked even when only As Found was calibrated.
            if (taskInfo == null
                || taskInfo.CalPointsList == null
                || taskInfo.CalPointsList.Count == 0
                || taskInfo.AsFoundUpProcessList == null
                || taskInfo.AsFoundUpProcessList.Count == 0
                || taskInfo.AsFoundDownProcessList == null
                || taskInfo.AsFoundDownProcessList.Count == 0
                || taskInfo.AsLeftUpProcessList == null
                || taskInfo.AsLeftUpProcessList.Count == 0
                || taskInfo.AsLeftDownProcessList == null
                || taskInfo.AsLeftDownProcessList.Count == 0)
            {
                return;
            }
            // Reads back, as a decimal, the set point text that Parse wrote from CalPointsList[0].
            // The CalPointsList guard above ensures Parse had a first point to write.
            decimal setPointValue = decimal.Parse(taskInfo.UUTData.SetPointNativeString);
            int decimals = taskInfo.ToleranceDecimals;
            // Each phase is computed only when its flag is YES. A phase that was not calibrated
            // leaves its result fields untouched.
            if (taskInfo.IsCalibratedAsFound == TaskExecuteState.YES)
            {
                List<string> hysteresisErrorAsFound = new List<string>();

                taskInfo.ErrorAsFound = IXVOTRAMethod.CaculatorSwitchReadingValueError(setPointValue, taskInfo.AsFoundUpProcessList, taskInfo.AsFoundDownProcessList, decimals);
                // Here hysteresis is kept in a local list, and only its maximum and minimum are
                // stored. HysteresisErrorAsFound itself is not written by this routine.
                hysteresisErrorAsFound = IXVOTRAMethod.CaculatorHysteresisErrorList(taskInfo.AsFoundUpProcessList, taskInfo.AsFoundDownProcessList, decimals);

                taskInfo.MaxErrorAsFound = IXVOTRAMethod.CaculatorMaxSwitchReadingError(taskInfo.ErrorAsFound, decimals);
                taskInfo.MaxHysteresisErrorAsFound = IXVOTRAMethod.CaculatorMaxSwitchError(hysteresisErrorAsFound, decimals);
                taskInfo.MinHysteresisErrorAsFound = IXVOTRAMethod.CaculatorMinSwitchError(hysteresisErrorAsFound, decimals);
                taskInfo.AverageUpAsFound = IXVOTRAMethod.CaculatorAverageValue(taskInfo.AsFoundUpProcessList, decimals);
                taskInfo.AverageDownAsFound = IXVOTRAMethod.CaculatorAverageValue(taskInfo.AsFoundDownProcessList, decimals);
                // The average error combines the two average strings just computed with the set
                // point, so it must follow those two calls.
                taskInfo.AverageErrorAsFound = IXVOTRAMethod.CaculatorAverageError(taskInfo.AverageUpAsFound, taskInfo.AverageDownAsFound, setPointValue, decimals);
            }
            // As Left repeats the As Found steps on the As Left lists and fields.
            if (taskInfo.IsCalibratedAsLeft == TaskExecuteState.YES)
            {
                List<string> hysteresisErrorAsLeft = new List<string>();

                taskInfo.ErrorAsLeft = IXVOTRAMethod.CaculatorSwitchReadingValueError(setPointValue, taskInfo.AsLeftUpProcessList, taskInfo.AsLeftDownProcessList, decimals);
                hysteresisErrorAsLeft = IXVOTRAMethod.CaculatorHysteresisErrorList(taskInfo.AsLeftUpProcessList, taskInfo.AsLeftDownProcessList, decimals);

                taskInfo.MaxErrorAsLeft = IXVOTRAMethod.CaculatorMaxSwitchReadingError(taskInfo.ErrorAsLeft, decimals);
                taskInfo.MaxHysteresisErrorAsLeft = IXVOTRAMethod.CaculatorMaxSwitchError(hysteresisErrorAsLeft, decimals);
                taskInfo.MinHysteresisErrorAsLeft = IXVOTRAMethod.CaculatorMinSwitchError(hysteresisErrorAsLeft, decimals);
                taskInfo.AverageUpAsLeft = IXVOTRAMethod.CaculatorAverageValue(taskInfo.AsLeftUpProcessList, decimals);
                taskInfo.AverageDownAsLeft = IXVOTRAMethod.CaculatorAverageValue(taskInfo.AsLeftDownProcessList, decimals);
                taskInfo.AverageErrorAsLeft = IXVOTRAMethod.CaculatorAverageError(taskInfo.AverageUpAsLeft, taskInfo.AverageDownAsLeft, setPointValue, decimals);
            }
        }

        /// <summary>
        /// 计算开关量仪表的结果
        /// </summary>
        /// <param name="taskInfo">任务数据</param>
        /// <returns>开关量LED仪表，将开关量仪表的迟滞误差直接输出</returns>
        private void CaculateSwitchResultHasSwitchOptions(IXVOTRACalTask taskInfo, SwitchOptionsEnum switchOption)
        {
            // Uses the same guard as CaculateSwitchResult, but differs in three ways. It uses only
            // the up list for reading error, it stores the hysteresis lists on the task, and it
            // derives a deadband error from the maximum hysteresis.
            if (taskInfo == null
               || taskInfo.CalPointsList == null
               || taskInfo.CalPointsList.Count == 0
               || taskInfo.AsFoundUpProcessList == null
               || taskInfo.AsFoundUpProcessList.Count == 0
               || taskInfo.AsFoundDownProcessList == null
               || taskInfo.AsFoundDownProcessList.Count == 0
               || taskInfo.AsLeftUpProcessList == null
               || taskInfo.AsLeftUpProcessList.Count == 0
               || taskInfo.AsLeftDownProcessList == null
               || taskInfo.AsLeftDownProcessList.Count == 0)
            {
                return;
            }
            decimal setPointValue = decimal.Parse(taskInfo.UUTData.SetPointNativeString);
            int decimals = taskInfo.ToleranceDecimals;
            if (taskInfo.IsCalibratedAsFound == TaskExecuteState.YES)
            {
                // Reading error uses the overload that takes only the up process list, so the down
                // readings affect just hysteresis and the down average.
                taskInfo.ErrorAsFound = IXVOTRAMethod.CaculatorSwitchReadingValueError(setPointValue, taskInfo.AsFoundUpProcessList, decimals);
                taskInfo.MaxErrorAsFound = IXVOTRAMethod.CaculatorMaxSwitchReadingError(taskInfo.ErrorAsFound, decimals);

                taskInfo.HysteresisErrorAsFound = IXVOTRAMethod.CaculatorHysteresisErrorList(taskInfo.AsFoundUpProcessList, taskInfo.AsFoundDownProcessList, decimals);

                taskInfo.MaxHysteresisErrorAsFound = IXVOTRAMethod.CaculatorMaxSwitchError(taskInfo.HysteresisErrorAsFound, decimals);
                taskInfo.MinHysteresisErrorAsFound = IXVOTRAMethod.CaculatorMinSwitchError(taskInfo.HysteresisErrorAsFound, decimals);

                float deadbandValue = 0;
                // The maximum hysteresis string is parsed back as a float in the current culture.
                // Text that does not parse yields "------" for the deadband.
                if (float.TryParse(taskInfo.MaxHysteresisErrorAsFound, out deadbandValue))
                {
                    // Checks the window against SwitchDeadbandMin and SwitchDeadbandMax, both
                    // inclusive. For example, with a window of 0.5 to 1.5, a maximum of 1.0 gives
                    // the literal "0", which is not formatted with decimals.
                    if (deadbandValue >= taskInfo.SwitchDeadbandMin && deadbandValue <= taskInfo.SwitchDeadbandMax)
                    {
                        taskInfo.DeadbandErrorAsFound = "0";
                    }
                    else if (deadbandValue < taskInfo.SwitchDeadbandMin)
                    {
                        // Below the window the result is negative; for example, 0.2 against a
                        // minimum of 0.5 with 2 decimals gives "-0.30".
                        taskInfo.DeadbandErrorAsFound = (deadbandValue - taskInfo.SwitchDeadbandMin).ToString(string.Format("F{0}", decimals));
                    }
                    else if (deadbandValue > taskInfo.SwitchDeadbandMax)
                    {
                        // Above the window the result is positive; for example, 2.0 against a
                        // maximum of 1.5 with 2 decimals gives "0.50".
                        taskInfo.DeadbandErrorAsFound = (deadbandValue - taskInfo.SwitchDeadbandMax).ToString(string.Format("F{0}", decimals));
                    }
                }
                else
                {
                    taskInfo.DeadbandErrorAsFound = "------";
                }

                // The averages and average error follow the same steps as in CaculateSwitchResult
                // and depend on the lists formatted by Parse.
                taskInfo.AverageUpAsFound = IXVOTRAMethod.CaculatorAverageValue(taskInfo.AsFoundUpProcessList, decimals);
                taskInfo.AverageDownAsFound = IXVOTRAMethod.CaculatorAverageValue(taskInfo.AsFoundDownProcessList, decimals);
                taskInfo.AverageErrorAsFound = IXVOTRAMethod.CaculatorAverageError(taskInfo.AverageUpAsFound, taskInfo.AverageDownAsFound, setPointValue, decimals);
            }
            // As Left repeats every As Found step, including the deadband window, on the As Left
            // lists and fields.
            if (taskInfo.IsCalibratedAsLeft == TaskExecuteState.YES)
            {
                taskInfo.ErrorAsLeft = IXVOTRAMethod.CaculatorSwitchReadingValueError(setPointValue, taskInfo.AsLeftUpProcessList, decimals);
                taskInfo.MaxErrorAsLeft = IXVOTRAMethod.CaculatorMaxSwitchReadingError(taskInfo.ErrorAsLeft, decimals);

                taskInfo.HysteresisErrorAsLeft = IXVOTRAMethod.CaculatorHysteresisErrorList(taskInfo.AsLeftUpProcessList, taskInfo.AsLeftDownProcessList, decimals);

                taskInfo.MaxHysteresisErrorAsLeft = IXVOTRAMethod.CaculatorMaxSwitchError(taskInfo.HysteresisErrorAsLeft, decimals);
                taskInfo.MinHysteresisErrorAsLeft = IXVOTRAMethod.CaculatorMinSwitchError(taskInfo.HysteresisErrorAsLeft, decimals);

                float deadbandValue = 0;
                if (float.TryParse(taskInfo.MaxHysteresisErrorAsLeft, out deadbandValue))
                {
                    if (deadbandValue >= taskInfo.SwitchDeadbandMin && deadbandValue <= taskInfo.SwitchDeadbandMax)
                    {
                        taskInfo.DeadbandErrorAsLeft = "0";
                    }
                    else if (deadbandValue < taskInfo.SwitchDeadbandMin)
                    {
                        taskInfo.DeadbandErrorAsLeft = (deadbandValue - taskInfo.SwitchDeadbandMin).ToString(string.Format("F{0}", decimals));
                    }
                    else if (deadbandValue > taskInfo.SwitchDeadbandMax)
                    {
                        taskInfo.DeadbandErrorAsLeft = (deadbandValue - taskInfo.SwitchDeadbandMax).ToString(string.Format("F{0}", decimals));
                    }
                }
                else
                {
                    taskInfo.DeadbandErrorAsLeft = "------";
                }

                taskInfo.AverageUpAsLeft = IXVOTRAMethod.CaculatorAverageValue(taskInfo.AsLeftUpProcessList, decimals);
                taskInfo.AverageDownAsLeft = IXVOTRAMethod.CaculatorAverageValue(taskInfo.AsLeftDownProcessList, decimals);
                taskInfo.AverageErrorAsLeft = IXVOTRAMethod.CaculatorAverageError(taskInfo.AverageUpAsLeft, taskInfo.AverageDownAsLeft, setPointValue, decimals);
            }
        }

        /// <summary>
        /// 计算变送器仪表的结果
        /// </summary>
        /// <param name="taskInfo">任务数据</param>
        private void CaculateTransmitterResult(IXVOTRACalTask taskInfo)
        {
            // Computes transmitter results. It uses the same guard as the switch routines; after
            // that, both phases share the range bounds parsed below.
            if (taskInfo == null
                || taskInfo.CalPointsList == null
                || taskInfo.CalPointsList.Count == 0
                || taskInfo.AsFoundUpProcessList == null
                || taskInfo.AsFoundUpProcessList.Count == 0
                || taskInfo.AsFoundDownProcessList == null
                || taskInfo.AsFoundDownProcessList.Count == 0
                || taskInfo.AsLeftUpProcessList == null
                || taskInfo.AsLeftUpProcessList.Count == 0
                || taskInfo.AsLeftDownProcessList == null
                || taskInfo.AsLeftDownProcessList.Count == 0)
            {
                return;
            }
            // All four range bounds are parsed with decimal.Parse from the strings written by
            // ParseIXVOTRATaskInfo using float.ToString(). A value that does not parse in the
            // current culture throws here.
            decimal inputMin = decimal.Parse(taskInfo.UUTData.InputMinNativeString);
            decimal inputMax = decimal.Parse(taskInfo.UUTData.InputMaxNativeString);
            decimal outputMin = decimal.Parse(taskInfo.UUTData.OutputMinNativeString);
            decimal outputMax = decimal.Parse(taskInfo.UUTData.OutputMaxNativeString);
            // Decimals come from ToleranceDecimals and are shared by both phases.
            int decimals = taskInfo.ToleranceDecimals;
            if (taskInfo.IsCalibratedAsFound == TaskExecuteState.YES)
            {
                // The transmitter error is computed per direction from the standard (input) list
                // and the process (output) list. Both input and output ranges and the transfer
                // function are passed, so the mapping from input to expected output lies in
                // IXVOTRAMethod.
                List<string> errorUpAsFound = IXVOTRAMethod.CaculatorTransmitterReadingValueErrorList(taskInfo.AsFoundUpStandardList, taskInfo.AsFoundUpProcessList, inputMin, inputMax, outputMin, outputMax, taskInfo.TransferFun, decimals);
                List<string> errorDownAsFound = IXVOTRAMethod.CaculatorTransmitterReadingValueErrorList(taskInfo.AsFoundDownStandardList, taskInfo.AsFoundDownProcessList, inputMin, inputMax, outputMin, outputMax, taskInfo.TransferFun, decimals);

                // The two-argument overload merges the up and down error lists into ErrorAsFound
                // without a decimals argument. Hysteresis is taken from the same two error lists
                // rather than from the raw readings.
                taskInfo.ErrorAsFound = IXVOTRAMethod.CaculatorIndicatorReadingValueErrorList(errorUpAsFound, errorDownAsFound);
                taskInfo.HysteresisErrorAsFound = IXVOTRAMethod.CaculatorHysteresisErrorList(errorUpAsFound, errorDownAsFound, decimals);

                // Maxima use CaculatorMaxError and CaculatorMaxHysteresisError, not the switch
                // variants.
                taskInfo.MaxErrorAsFound = IXVOTRAMethod.CaculatorMaxError(taskInfo.ErrorAsFound, decimals);
                taskInfo.MaxHysteresisErrorAsFound = IXVOTRAMethod.CaculatorMaxHysteresisError(taskInfo.HysteresisErrorAsFound, decimals);
                if (taskInfo.ErrorAsFound == null || taskInfo.ErrorAsFound.Count == 0)
                {
                    taskInfo.ZeroErrorAsFound = "------";
                    taskInfo.SpanErrorAsFound = "------";
                }
                else
                {
                    // Zero and span are reported only when the calibration covers the ends of the
                    // input range, checked by exact double equality. For example, an input range
                    // of 4 to 20 with points 4, 8, 12, 16 and 20 gives a zero error from
                    // ErrorAsFound[0] and a computed span. Points starting at 5 give "------" for
                    // zero.
                    double minValue = taskInfo.CalPointsList[0];
                    double maxValue = taskInfo.CalPointsList[taskInfo.CalPointsList.Count - 1];
                    if (minValue == (double)inputMin)
                    {
                        taskInfo.ZeroErrorAsFound = taskInfo.ErrorAsFound[0];
                    }
                    else
                    {
                        taskInfo.ZeroErrorAsFound = "------";
                    }
                    if (maxValue == (double)inputMax)
                    {
                        // Span error is computed from the two process lists against the output
                        // range. The indicator routine differs here: it passes the single range it
                        // has chosen.
                        taskInfo.SpanErrorAsFound = IXVOTRAMethod.CaculatorSpanError(taskInfo.AsFoundUpProcessList, taskInfo.AsFoundDownProcessList, outputMin, outputMax, decimals);
                    }
                    else
                    {
                        taskInfo.SpanErrorAsFound = "------";
                    }
                }
            }
            // As Left repeats the same steps on the As Left standard and process lists.
            if (taskInfo.IsCalibratedAsLeft == TaskExecuteState.YES)
            {
                List<string> errorUpAsLeft = IXVOTRAMethod.CaculatorTransmitterReadingValueErrorList(taskInfo.AsLeftUpStandardList, taskInfo.AsLeftUpProcessList, inputMin, inputMax, outputMin, outputMax, taskInfo.TransferFun, decimals);
                List<string> errorDownAsLeft = IXVOTRAMethod.CaculatorTransmitterReadingValueErrorList(taskInfo.AsLeftDownStandardList, taskInfo.AsLeftDownProcessList, inputMin, inputMax, outputMin, outputMax, taskInfo.TransferFun, decimals);

                taskInfo.ErrorAsLeft = IXVOTRAMethod.CaculatorIndicatorReadingValueErrorList(errorUpAsLeft, errorDownAsLeft);
                taskInfo.HysteresisErrorAsLeft = IXVOTRAMethod.CaculatorHysteresisErrorList(errorUpAsLeft, errorDownAsLeft, decimals);

                taskInfo.MaxErrorAsLeft = IXVOTRAMethod.CaculatorMaxError(taskInfo.ErrorAsLeft, decimals);
                taskInfo.MaxHysteresisErrorAsLeft = IXVOTRAMethod.CaculatorMaxHysteresisError(taskInfo.HysteresisErrorAsLeft, decimals);
                if (taskInfo.ErrorAsLeft == null || taskInfo.ErrorAsLeft.Count == 0)
                {
                    taskInfo.ZeroErrorAsLeft = "------";
                    taskInfo.SpanErrorAsLeft = "------";
                }
                else
                {
                    double minValue = taskInfo.CalPointsList[0];
                    double maxValue = taskInfo.CalPointsList[taskInfo.CalPointsList.Count - 1];
                    if (minValue == (double)inputMin)
                    {
                        taskInfo.ZeroErrorAsLeft = taskInfo.ErrorAsLeft[0];
                    }
                    else
                    {
                        taskInfo.ZeroErrorAsLeft = "------";
                    }
                    if (maxValue == (double)inputMax)
                    {
                        taskInfo.SpanErrorAsLeft = IXVOTRAMethod.CaculatorSpanError(taskInfo.AsLeftUpProcessList, taskInfo.AsLeftDownProcessList, outputMin, outputMax, decimals);
                    }
                    else
                    {
                        taskInfo.SpanErrorAsLeft = "------";
                    }
                }
            }
        }

        /// <summary>
        /// 计算显示表仪表的结果
        /// </summary>
        /// <param name="taskInfo">任务数据</param>
        private void CaculateIndicatorResult(IXVOTRACalTask taskInfo)
        {
            // Computes indicator results. It is also used for resistance, thermocouple and
            // frequency transmitters, and it uses the same guard as the other routines.
            if (taskInfo == null
                || taskInfo.CalPointsList == null
                || taskInfo.CalPointsList.Count == 0
                || taskInfo.AsFoundUpProcessList == null
                || taskInfo.AsFoundUpProcessList.Count == 0
                || taskInfo.AsFoundDownProcessList == null
                || taskInfo.AsFoundDownProcessList.Count == 0
                || taskInfo.AsLeftUpProcessList == null
                || taskInfo.AsLeftUpProcessList.Count == 0
                || taskInfo.AsLeftDownProcessList == null
                || taskInfo.AsLeftDownProcessList.Count == 0)
            {
                return;
            }

            // inputMin and inputMax hold the range used for errors, zero and span. For
            // Transmitter_Thermocouple this is the output range; for every other type sent here it
            // is the input range.
            decimal inputMin = new decimal();
            decimal inputMax = new decimal();
            if (taskInfo.UUTData.UutTypeID == InstrumentTypeEnum.Transmitter_Thermocouple)
            {
                inputMin = decimal.Parse(taskInfo.UUTData.OutputMinNativeString);
                inputMax = decimal.Parse(taskInfo.UUTData.OutputMaxNativeString);
            }
            else
            {
                inputMin = decimal.Parse(taskInfo.UUTData.InputMinNativeString);
                inputMax = decimal.Parse(taskInfo.UUTData.InputMaxNativeString);
            }
            int decimals = taskInfo.ToleranceDecimals;
            if (taskInfo.IsCalibratedAsFound == TaskExecuteState.YES)
            {
                // Per-direction errors use the five-argument overload with this single range and
                // no transfer function.
                List<string> errorUpAsFound = IXVOTRAMethod.CaculatorIndicatorReadingValueErrorList(taskInfo.AsFoundUpStandardList, taskInfo.AsFoundUpProcessList, inputMin, inputMax, decimals);
                List<string> errorDownAsFound = IXVOTRAMethod.CaculatorIndicatorReadingValueErrorList(taskInfo.AsFoundDownStandardList, taskInfo.AsFoundDownProcessList, inputMin, inputMax, decimals);

                // Merging and hysteresis work as in the transmitter routine. The merged list comes
                // from the two error lists, and hysteresis is taken from them as well.
                taskInfo.ErrorAsFound = IXVOTRAMethod.CaculatorIndicatorReadingValueErrorList(errorUpAsFound, errorDownAsFound);
                taskInfo.HysteresisErrorAsFound = IXVOTRAMethod.CaculatorHysteresisErrorList(errorUpAsFound, errorDownAsFound, decimals);

                taskInfo.MaxErrorAsFound = IXVOTRAMethod.CaculatorMaxError(taskInfo.ErrorAsFound, decimals);
                taskInfo.MaxHysteresisErrorAsFound = IXVOTRAMethod.CaculatorMaxHysteresisError(taskInfo.HysteresisErrorAsFound, decimals);
                if (taskInfo.ErrorAsFound == null || taskInfo.ErrorAsFound.Count == 0)
                {
                    taskInfo.ZeroErrorAsFound = "------";
                    taskInfo.SpanErrorAsFound = "------";
                }
                else
                {
                    // The zero and span checks compare the first and last calibration points with
                    // the chosen range. For a thermocouple transmitter, the points must therefore
                    // match the output bounds exactly.
                    double minValue = taskInfo.CalPointsList[0];
                    double maxValue = taskInfo.CalPointsList[taskInfo.CalPointsList.Count - 1];
                    if (minValue == (double)inputMin)
                    {
                        taskInfo.ZeroErrorAsFound = taskInfo.ErrorAsFound[0];
                    }
                    else
                    {
                        taskInfo.ZeroErrorAsFound = "------";
                    }
                    if (maxValue == (double)inputMax)
                    {
                        // Span error uses the same chosen range as the errors, not a separate
                        // output range.
                        taskInfo.SpanErrorAsFound = IXVOTRAMethod.CaculatorSpanError(taskInfo.AsFoundUpProcessList, taskInfo.AsFoundDownProcessList, inputMin, inputMax, decimals);
                    }
                    else
                    {
                        taskInfo.SpanErrorAsFound = "------";
                    }
                }
            }
            // As Left mirrors As Found on the As Left lists, with the same chosen range.
            if (taskInfo.IsCalibratedAsLeft == TaskExecuteState.YES)
            {
                List<string> errorUpAsLeft = IXVOTRAMethod.CaculatorIndicatorReadingValueErrorList(taskInfo.AsLeftUpStandardList, taskInfo.AsLeftUpProcessList, inputMin, inputMax, decimals);
                List<string> errorDownAsLeft = IXVOTRAMethod.CaculatorIndicatorReadingValueErrorList(taskInfo.AsLeftDownStandardList, taskInfo.AsLeftDownProcessList, inputMin, inputMax, decimals);

                taskInfo.ErrorAsLeft = IXVOTRAMethod.CaculatorIndicatorReadingValueErrorList(errorUpAsLeft, errorDownAsLeft);
                taskInfo.HysteresisErrorAsLeft = IXVOTRAMethod.CaculatorHysteresisErrorList(errorUpAsLeft, errorDownAsLeft, decimals);

                taskInfo.MaxErrorAsLeft = IXVOTRAMethod.CaculatorMaxError(taskInfo.ErrorAsLeft, decimals);
                taskInfo.MaxHysteresisErrorAsLeft = IXVOTRAMethod.CaculatorMaxHysteresisError(taskInfo.HysteresisErrorAsLeft, decimals);
                if (taskInfo.ErrorAsLeft == null || taskInfo.ErrorAsLeft.Count == 0)
                {
                    taskInfo.ZeroErrorAsLeft = "------";
                    taskInfo.SpanErrorAsLeft = "------";
                }
                else
                {
                    double minValue = taskInfo.CalPointsList[0];
                    double maxValue = taskInfo.CalPointsList[taskInfo.CalPointsList.Count - 1];
                    if (minValue == (double)inputMin)
                    {
                        taskInfo.ZeroErrorAsLeft = taskInfo.ErrorAsLeft[0];
                    }
                    else
                    {
                        taskInfo.ZeroErrorAsLeft = "------";
                    }
                    if (maxValue == (double)inputMax)
                    {
                        taskInfo.SpanErrorAsLeft = IXVOTRAMethod.CaculatorSpanError(taskInfo.AsLeftUpProcessList, taskInfo.AsLeftDownProcessList, inputMin, inputMax, decimals);
                    }
                    else
                    {
                        taskInfo.SpanErrorAsLeft = "------";
                    }
                }
            }
        }

        /// <summary>
        /// 计算流量累积仪表的结果
        /// </summary>
        /// <param name="taskInfo">任务数据</param>
        private void CaculateFlowVolumeTotalizersResult(IXVOTRACalTask taskInfo)
        {
            // Computes flow totalizer results. The guard checks only the process lists and not
            // CalPointsList, because this routine does not use calibration points.
            if (taskInfo == null
                || taskInfo.AsFoundUpProcessList == null
                || taskInfo.AsFoundUpProcessList.Count == 0
                || taskInfo.AsFoundDownProcessList == null
                || taskInfo.AsFoundDownProcessList.Count == 0
                || taskInfo.AsLeftUpProcessList == null
                || taskInfo.AsLeftUpProcessList.Count == 0
                || taskInfo.AsLeftDownProcessList == null
                || taskInfo.AsLeftDownProcessList.Count == 0)
            {
                return;
            }
            // Total is converted to decimal as the reference value. An explicit double-to-decimal
            // cast throws OverflowException for NaN, infinity or a value outside decimal's range.
            decimal totalValue = (decimal)taskInfo.Total;
            int decimals = taskInfo.ToleranceDecimals;
            if (taskInfo.IsCalibratedAsFound == TaskExecuteState.YES)
            {
                // Reading errors reuse CaculatorSwitchReadingValueError with Total as the
                // reference, over both the up and down lists.
                taskInfo.ErrorAsFound = IXVOTRAMethod.CaculatorSwitchReadingValueError(totalValue, taskInfo.AsFoundUpProcessList, taskInfo.AsFoundDownProcessList, decimals);
                // The maximum uses the flow-specific helper rather than the switch or transmitter
                // variants.
                taskInfo.MaxErrorAsFound = IXVOTRAMethod.CaculatorMaxFlowVolumeTotalizersError(taskInfo.ErrorAsFound, decimals);

                // Only the up list is averaged, so AverageDownAsFound is left as it was. The
                // average error then compares the up average with Total.
                taskInfo.AverageUpAsFound = IXVOTRAMethod.CaculatorAverageValue(taskInfo.AsFoundUpProcessList, decimals);
                taskInfo.AverageErrorAsFound = IXVOTRAMethod.CaculatorFlowAverageError(taskInfo.AverageUpAsFound, totalValue, decimals);
            }
            // As Left repeats these steps on the As Left lists with the same Total.
            if (taskInfo.IsCalibratedAsLeft == TaskExecuteState.YES)
            {
                taskInfo.ErrorAsLeft = IXVOTRAMethod.CaculatorSwitchReadingValueError(totalValue, taskInfo.AsLeftUpProcessList, taskInfo.AsLeftDownProcessList, decimals);
                taskInfo.MaxErrorAsLeft = IXVOTRAMethod.CaculatorMaxFlowVolumeTotalizersError(taskInfo.ErrorAsLeft, decimals);

                taskInfo.AverageUpAsLeft = IXVOTRAMethod.CaculatorAverageValue(taskInfo.AsLeftUpProcessList, decimals);
                taskInfo.AverageErrorAsLeft = IXVOTRAMethod.CaculatorFlowAverageError(taskInfo.AverageUpAsLeft, totalValue, decimals);
            }
        }
    }
}
