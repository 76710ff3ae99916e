/*
 * Decodes one fixed-layout binary task record into calibration domain values and flattens it into
 * a colon-separated text line. The record holds byte codes, fixed-size byte, float and double
 * arrays, and two date stamps. Each getter here only reads fields and recomputes its result on
 * every call; nothing is cached. Byte codes are switched into domain types, and unmapped codes
 * fall back to null, an Unknow or Unknown member, a default value, an empty string or zero.
 * Per-point readings come from the AsFoundCalibrationData and AsLeftCalibrationData accessors,
 * indexed as [cycle, slot], through GetAsFoundCalibrationData, GetAsLeftCalibrationData and the
 * pressure switch lists, which TaskToString then combines by device type and Status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Comm.Data.DPC;
using Selbera.Comm.Data.APC.ChildData;
using ProcessCalibrationData = Selbera.Comm.Data.APC.ProcessCalibrationData;

namespace Cal2.DomainModel.TestConfiguration.ConST811Task
{
    /// <summary>
    /// 系统802计算机写入外部任务结果数据结构
    /// </summary>
    public unsafe partial struct Task
    {
        #region 字段

        /// <summary>
        /// UUT类型
        /// </summary>
        private Byte _taskType;

        /// <summary>
        /// 任务名称
        /// </summary>
        private fixed Byte _fileName[16];

        /// <summary>
        /// 压力类型
        /// </summary>
        private Byte _pressureForm;

        /// <summary>
        /// 输出类型
        /// </summary>
        private Byte _outputType;

        /// <summary>
        /// 输出压力下限
        /// </summary>
        private Double _outputLowerValue;

        /// <summary>
        /// 输出压力上限
        /// </summary>
        private Double _outputUpperValue;

        /// <summary>
        /// 输出量程单位
        /// </summary>
        private Byte _outputUnit;

        /// <summary>
        /// 输入类型
        /// </summary>
        private Byte _inputType;

        /// <summary>
        /// 输入下限
        /// </summary>
        private Double _inputLowerValue;

        /// <summary>
        /// 输入上限
        /// </summary>
        private Double _inputUpperValue;

        /// <summary>
        /// 输入量程单位
        /// </summary>
        private Byte _inputUnit;

        /// <summary>
        /// 被检点
        /// </summary>
        private Byte _checkedVeracityItem;

        /// <summary>
        /// 回程允许误差项
        /// </summary>
        private Byte _rdErrorItem;

        /// <summary>
        /// 绝对误差
        /// </summary>
        private float _rangeErrorValue;

        /// <summary>
        /// 读数误差
        /// </summary>
        private float _readErrorValue;

        /// <summary>
        /// 回程误差 % FS数值
        /// </summary>
        private Byte _fsPercent;

        /// <summary>
        /// 校准点个数
        /// </summary>
        private Byte _calibrationPointNum;

        /// <summary>
        /// 校准点
        /// </summary>
        private fixed Double _calibrationPointValue[17];

        /// <summary>
        /// 重复次数
        /// </summary>
        private Byte _runTimes;

        /// <summary>
        /// 分辨力
        /// </summary>
        private float _checkedDiagraphValue;

        /// <summary>
        /// 分辨力位数
        /// </summary>
        private Byte _checkedDiagraphBit;

        /// <summary>
        /// 是否敲击
        /// </summary>
        private Byte _isKnock;

        /// <summary>
        /// 信号
        /// </summary>
        private Byte _signal;

        /// <summary>
        /// 传递函数
        /// </summary>
        private Byte _convertFunction;

        /// <summary>
        /// 是否HART
        /// </summary>
        private Byte _isHART;

        /// <summary>
        /// Hart数字信号
        /// </summary>
        private Byte _whichHARTMeasure;

        /// <summary>
        /// 变ID
        /// </summary>
        private fixed Byte _hartTag[9];

        /// <summary>
        /// 开关 开关类型
        /// </summary>
        private Byte _switchType;

        /// <summary>
        /// 开关 切换动作压力误差
        /// </summary>
        private Double _switchTolerance;

        /// <summary>
        /// 开关 切换动作压力
        /// </summary>
        private Double _switchTripValue;

        /// <summary>
        /// 作业日期时间
        /// </summary>
        private fixed Byte _runDate[22];

        /// <summary>
        /// 调校前时间
        /// </summary>
        private aDateTime _asFoundeTime;

        /// <summary>
        /// 调校后时间
        /// </summary>
        private aDateTime _asLeftTime;

        /// <summary>
        /// 本任务计算结果使用的数据格式,变送器校准中用来判断校准计算的基准压力输出单位(0: 绝对误差%FS, 1: 读数误差%)
        /// </summary>
        private fixed Byte _dataFormate[2];

        /// <summary>
        /// 调校前/后环境温度
        /// </summary>
        private fixed float _temperatureValue[2];

        /// <summary>
        /// 调校前/后环境湿度
        /// </summary>
        private fixed Byte _humidityValue[2];

        /// <summary>
        /// 执行标志 (0:未执行, 1: 仅作调校前, 2: 仅作调校后, 3: 作调校前后)
        /// </summary>
        private Byte _isPerformed;

        /// <summary>
        /// 调校前/后绝压增压
        /// </summary>
        private fixed Byte _pressureIBitNum[4];

        /// <summary>
        /// 调校前/后压差增压
        /// </summary>
        private fixed Byte _pressureEBitNum[2];

        /// <summary>
        /// 调校前/后计量槽M侧静压增压
        /// </summary>
        private fixed Byte _couloMBitNum[2];

        /// <summary>
        /// 调校前/后计量槽S侧静压增压
        /// </summary>
        private fixed Byte _couloSBitNum[2];

        /// <summary>
        /// 划分的压力点升降输出类型
        /// </summary>
        private fixed Byte _strockMode[2];

        /// <summary>
        /// 调校前/后使用的标准气压
        /// </summary>
        private fixed Byte _standardBit[2];

        /// <summary>
        /// 调校前/后的重复次数
        /// </summary>
        private fixed Byte _taskReportRunTimesCount[2];

        /// <summary>
        /// 调校前/后的校验点个数
        /// </summary>
        private fixed Byte _taskReportCheckPointCount[2];

        /// <summary>
        /// 记录上下行标识
        /// </summary>
        private fixed Byte _taskReportUpOrDown[2];

        /// <summary>
        /// 调校前 测量值数组
        /// </summary>
        private fixed float _calibrationPointResultValue[612];

        #endregion 字段

        #region 属性

        /// <summary>
        /// 任务对象类型
        /// </summary>
        public UUTType TaskingType
        {
            // Maps the type byte to a device type through UUTTypeHelper: 1 is the dial gauge, 2
            // the digital gauge, 3 the transmitter, 4 the switch and 5 the I/P converter. Codes 0
            // and 6 and every other value give null, so callers must handle a null result, as
            // TaskToString does with its null-conditional switch.
            get
            {
                // The freshly constructed instance is never returned, because every switch branch
                // overwrites it, either with a helper result or with null.
                UUTType uutType = new UUTType();
                switch (_taskType)
                {
                    case 0:
                        uutType = null;
                        break;
                    case 1:
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIAL_PRESSURE_GAUGE);
                        break;
                    case 2:
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE);
                        break;
                    case 3:
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_TRANSMITTER);
                        break;
                    case 4:
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_SWITCHES);
                        break;
                    case 5:
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_IPCONVERTERS);
                        break;
                    case 6:
                        uutType = null;
                        break;
                    default:
                        uutType = null;
                        break;
                }
                return uutType;
            }
        }

        /// <summary>
        /// 任务名称
        /// </summary>
        public string TaskName
        {
            // Reads the 16-byte name buffer as a zero-terminated string of single-byte characters.
            // Reading stops at the first zero byte. A name that fills all 16 bytes has no
            // terminator and yields 16 characters, and a buffer that starts with zero yields an
            // empty string.
            get
            {
                var sb = new StringBuilder();
                unsafe
                {
                    // Pinning the fixed buffer gives a byte pointer; the index stays within 0..15
                    // because the loop bound matches the declared buffer length.
                    fixed (Byte* p_fileName = _fileName)
                    {
                        for (int i = 0; i < 16; i++)
                        {
                            if (p_fileName[i] == 0) break;
                            // Each byte is widened to a char on its own, so byte values map
                            // straight to U+0000..U+00FF; multi-byte encodings are not decoded
                            // here and would come out as several separate characters.
                            sb.Append((char)p_fileName[i]);
                        }
                    }
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// 压力类型
        /// </summary>
        public PressureSensorType PressureType
        {
            // Maps the pressure form byte: 1 to G, 2 to A and 3 to D; 0 and any other code give
            // Unknow.
            get
            {
                var type = default(PressureSensorType);
                switch (_pressureForm)
                {
                    case 0:
                        type = PressureSensorType.Unknow;
                        break;
                    case 1:
                        type = PressureSensorType.G;
                        break;
                    case 2:
                        type = PressureSensorType.A;
                        break;
                    case 3:
                        type = PressureSensorType.D;
                        break;
                    default:
                        type = PressureSensorType.Unknow;
                        break;
                }
                return type;
            }
        }

        /// <summary>
        /// 输出下限
        /// </summary>
        public double OutputingLow
        {
            get
            {
                // Returned exactly as stored; nothing checks that the lower bound lies below the
                // upper one.
                return _outputLowerValue;
            }
        }

        /// <summary>
        /// 输出上限
        /// </summary>
        public double OutputingHigh
        {
            get
            {
                return _outputUpperValue;
            }
        }

        /// <summary>
        /// 输出单位
        /// </summary>
        public string OutputingUnit
        {
            // Builds the unit text for the output range. Output type 0 always reads as "mA",
            // whatever the unit byte holds. Types 1 and 2 look the unit byte up in the pressure
            // unit table, and any other output type yields an empty string.
            get
            {
                var unit = string.Empty;
                switch (_outputType)
                {
                    case 0:
                        unit = "mA";
                        break;
                    case 1:
                    case 2:
                        // Unit codes 0..11 map to the PressureUnit names in the order listed. A
                        // code of 12 or more matches no case and leaves the result empty, so
                        // output type 1 with unit byte 12 gives "".
                        switch (_outputUnit)
                        {
                            case 0:
                                // Enum ToString yields the member name, so the text is spelled
                                // exactly as in PressureUnit, for example "kPa" for code 1 and
                                // "HPa" for code 11.
                                unit = PressureUnit.Pa.ToString();
                                break;
                            case 1:
                                unit = PressureUnit.kPa.ToString();
                                break;
                            case 2:
                                unit = PressureUnit.MPa.ToString();
                                break;
                            case 3:
                                unit = PressureUnit.psi.ToString();
                                break;
                            case 4:
                                unit = PressureUnit.bar.ToString();
                                break;
                            case 5:
                                unit = PressureUnit.mbar.ToString();
                                break;
                            case 6:
                                unit = PressureUnit.inHg.ToString();
                                break;
                            case 7:
                                unit = PressureUnit.mmHg.ToString();
                                break;
                            case 8:
                                unit = PressureUnit.inH2O.ToString();
                                break;
                            case 9:
                                unit = PressureUnit.mmH2O.ToString();
                                break;
                            case 10:
                                unit = PressureUnit.kgf.ToString();
                                break;
                            case 11:
                                unit = PressureUnit.HPa.ToString();
                                break;
                        }
                        break;
                    default:
                        break;
                }
                return unit;
            }
        }

        /// <summary>
        /// 输入下限
        /// </summary>
        public double InputingLow
        {
            get
            {
                return _inputLowerValue;
            }
        }

        /// <summary>
        /// 输入上限
        /// </summary>
        public double InputingHigh
        {
            get
            {
                return _inputUpperValue;
            }
        }

        /// <summary>
        /// 输入压力单位
        /// </summary>
        public string InputingUnit
        {
            // Uses the same unit table as OutputingUnit but splits the types differently: input
            // type 0 gives "mA", 1 gives "V", 2 through 5 use the unit byte, and anything else
            // gives an empty string. For example, input type 3 with unit byte 3 yields "psi".
            get
            {
                string unit = string.Empty;
                switch (_inputType)
                {
                    case 0:
                        unit = "mA";
                        break;
                    case 1:
                        unit = "V";
                        break;
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        // This inner table must stay in step with the one in OutputingUnit, since
                        // both map codes 0..11 the same way and leave other codes empty.
                        switch (_inputUnit)
                        {
                            case 0:
                                unit = PressureUnit.Pa.ToString();
                                break;
                            case 1:
                                unit = PressureUnit.kPa.ToString();
                                break;
                            case 2:
                                unit = PressureUnit.MPa.ToString();
                                break;
                            case 3:
                                unit = PressureUnit.psi.ToString();
                                break;
                            case 4:
                                unit = PressureUnit.bar.ToString();
                                break;
                            case 5:
                                unit = PressureUnit.mbar.ToString();
                                break;
                            case 6:
                                unit = PressureUnit.inHg.ToString();
                                break;
                            case 7:
                                unit = PressureUnit.mmHg.ToString();
                                break;
                            case 8:
                                unit = PressureUnit.inH2O.ToString();
                                break;
                            case 9:
                                unit = PressureUnit.mmH2O.ToString();
                                break;
                            case 10:
                                unit = PressureUnit.kgf.ToString();
                                break;
                            case 11:
                                unit = PressureUnit.HPa.ToString();
                                break;
                        }
                        break;
                    default:
                        break;
                }
                return unit;
            }
        }

        /// <summary>
        /// 被检点个数
        /// </summary>
        public float CheckedVeracityItem
        {
            // The raw byte widens to float, so the value is always a whole number from 0 to 255.
            get { return _checkedVeracityItem; }
        }

        /// <summary>
        /// 绝对误差
        /// </summary>
        public float RangeErrorValue
        {
            get
            {
                // Also decides the data-format flag that TaskToString writes for dial gauges,
                // where only values below 1 allow that flag to be 1.
                return _rangeErrorValue;
            }
        }

        /// <summary>
        /// 读数误差
        /// </summary>
        public float ReadErrorValue
        {
            get
            {
                return _readErrorValue;
            }
        }

        /// <summary>
        /// % FS数值
        /// </summary>
        public float FSPercent
        {
            get
            {
                // Stored as a byte, so only whole values from 0 to 255 can be expressed; a value
                // such as 0.5 cannot be held.
                return _fsPercent;
            }
        }

        /// <summary>
        /// 校准点个数
        /// </summary>
        public int CalibrationPointNum
        {
            get
            {
                // Returns the stored count without clamping. CalibrationPointValue caps it at 17,
                // and the data getters return empty lists for counts below 2 or above 17.
                return _calibrationPointNum;
            }
        }

        /// <summary>
        /// 校准点
        /// </summary>
        public unsafe List<double> CalibrationPointValue
        {
            // Copies the first N stored points, where N is the stored count capped at
            // MAX_CAL_POINT_COUNT. A count of 5 gives 5 doubles and copies 40 bytes. A count of 30
            // is cut to 17 and copies 136 bytes. A count of 0 gives an empty list and copies
            // nothing.
            get
            {
                List<double> list = new List<double>();
                // The cap keeps the copy within the 17-double fixed buffer even when the count
                // byte holds a larger number.
                double[] array = new double[Math.Min(CalibrationPointNum, MAX_CAL_POINT_COUNT)];
                // Both the managed array and the fixed buffer are pinned, so their addresses stay
                // put during the raw copy.
                fixed (double* p1 = array)
                {
                    fixed (double* p2 = _calibrationPointValue)
                    {
                        // The third argument is a byte count, not an element count, hence the
                        // multiplication by sizeof(double), which is 8.
                        Win32.memcpy(p1, p2, array.Length * sizeof(double));
                    }
                }
                // A new list is built on every access, so indexing CalibrationPointValue inside a
                // loop, as TaskToString does, copies the points again each time.
                list.AddRange(array);
                return list;
            }
        }

        /// <summary>
        /// 循环次数
        /// </summary>
        public int Cycles
        {
            get
            {
                // Drives the per-cycle loops in TaskToString. The data getters accept only cycle
                // indices 0..2 and the switch lists hold three entries, so those loops rely on
                // this value being at most 3.
                return _runTimes;
            }
        }

        /// <summary>
        /// 分辨力
        /// </summary>
        public float Resolution
        {
            get
            {
                return _checkedDiagraphValue;
            }
        }

        /// <summary>
        /// 分辨力位数
        /// </summary>
        public int ResolutionBit
        {
            get
            {
                // Returns the raw byte with no translation, 0..255.
                return _checkedDiagraphBit;
            }
        }

        /// <summary>
        /// 是否敲击
        /// </summary>
        public bool IsTapped
        {
            get
            {
                // Any nonzero byte counts as tapped, not only 1. When this is false, TaskToString
                // writes zero corrections for dial gauges instead of the tapped minus untapped
                // differences.
                return _isKnock != 0;
            }
        }

        /// <summary>
        /// 变送器信号
        /// </summary>
        public int Signal
        {
            get
            {
                // Returns the raw code; TaskToString swaps codes 5 and 6 before writing it for
                // transmitters.
                return _signal;
            }
        }

        /// <summary>
        /// 传递函数
        /// </summary>
        public TransferFunction XmittransferFuncion
        {
            // Maps 0 to Linear and 1 to Square, and any other code to Unknow. TaskToString writes
            // the ID of the chosen value minus one.
            get
            {
                TransferFunction func = default(TransferFunction);
                switch (_convertFunction)
                {
                    case 0:
                        func = TransferFunction.Linear;
                        break;
                    case 1:
                        func = TransferFunction.Square;
                        break;
                    default:
                        func = TransferFunction.Unknow;
                        break;
                }
                return func;
            }
        }

        /// <summary>
        /// 是否HART
        /// </summary>
        public bool IsHARTXmit
        {
            get
            {
                // Any nonzero byte means HART.
                return _isHART != 0;
            }
        }

        /// <summary>
        /// Hart数字信号
        /// </summary>
        public HART HARTXmitVType
        {
            // Maps 0 to PV, 1 to AO, 2 to Percent and 3 to LOOP. Codes 4 and above match no case
            // and return default(HART), the value the variable started with.
            get
            {
                HART type = default(HART);
                switch (_whichHARTMeasure)
                {
                    case 0:
                        type = HART.PV;
                        break;
                    case 1:
                        type = HART.AO;
                        break;
                    case 2:
                        type = HART.Percent;
                        break;
                    case 3:
                        type = HART.LOOP;
                        break;
                }
                return type;
            }
        }

        /// <summary>
        /// 变ID
        /// </summary>
        public string HARTXmitTag
        {
            // Decodes like TaskName but over the 9-byte tag buffer: it stops at the first zero
            // byte, and a tag using all 9 bytes has no terminator and comes out as 9 characters.
            get
            {
                var sb = new StringBuilder();
                unsafe
                {
                    fixed (Byte* p_hartTag = _hartTag)
                    {
                        for (int i = 0; i < 9; i++)
                        {
                            if (p_hartTag[i] == 0) break;
                            sb.Append((char)p_hartTag[i]);
                        }
                    }
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// 开关类型
        /// </summary>
        public PressureSwitchTripType TripType
        {
            // Maps 0 to High and 1 to Low. Any other code returns default(PressureSwitchTripType)
            // directly from the default branch, which is the same value the variable was
            // initialised with.
            get
            {
                var type = default(PressureSwitchTripType);
                switch (_switchType)
                {
                    case 0:
                        type = PressureSwitchTripType.High;
                        break;
                    case 1:
                        type = PressureSwitchTripType.Low;
                        break;
                    default:
                        return type;
                }
                return type;
            }
        }

        /// <summary>
        /// 切换动作压力误差
        /// </summary>
        public double STTolerance
        {
            get
            {
                // Returned as stored in the double field, with no unit conversion.
                return _switchTolerance;
            }
        }

        /// <summary>
        /// 切换动作压力
        /// </summary>
        public double STSetpoint
        {
            get
            {
                // Set point written by TaskToString as the eighth field of a switch record.
                return _switchTripValue;
            }
        }

        /// <summary>
        /// 死区下限
        /// </summary>
        public double STDeadbandMin
        {
            // The dead band limits share the input range fields, so for a switch task the input
            // lower and upper values also serve as the dead band, and InputingLow always equals
            // STDeadbandMin.
            get
            {
                return _inputLowerValue;
            }
        }

        /// <summary>
        /// 死区上限
        /// </summary>
        public double STDeadbandMax
        {
            get
            {
                // Shares its field with InputingHigh. TaskToString writes this value minus
                // STDeadbandMin as the dead band width; for example, 120 minus 100 gives 20.
                return _inputUpperValue;
            }
        }

        /// <summary>
        /// 调校前时间
        /// </summary>
        public DateTime AsFoundTime
        {
            // Builds a DateTime from the stored stamp at second resolution, with unspecified kind.
            // If any part is out of range, such as a month of 0 in a record that was never filled,
            // the constructor throws and the getter returns the current local time instead. The
            // result is therefore never an exception, but it can be the moment of the call.
            get
            {
                var timeValue = _asFoundeTime;
                var dt = new DateTime();
                try
                {
                    // Each component of the stamp is passed straight to the constructor, with no
                    // clamping or defaulting of zero fields beforehand.
                    dt = new DateTime(timeValue.Year, timeValue.Month, timeValue.Day, timeValue.Hour, timeValue.Minute, timeValue.Second);
                }
                catch
                {
                    // Every exception is caught, not only range errors, so callers cannot tell a
                    // fallback time from a recorded one.
                    dt = DateTime.Now;
                }
                return dt;
            }
        }

        /// <summary>
        /// 调校后时间
        /// </summary>
        public DateTime AsLeftTime
        {
            // Applies the same decoding and the same fallback to the current time as AsFoundTime,
            // here to the as-left stamp.
            get
            {
                var timeValue = _asLeftTime;
                var dt = new DateTime();
                try
                {
                    dt = new DateTime(timeValue.Year, timeValue.Month, timeValue.Day, timeValue.Hour, timeValue.Minute, timeValue.Second);
                }
                catch
                {
                    dt = DateTime.Now;
                }
                return dt;
            }
        }

        /// <summary>
        /// 调校前环境温度
        /// </summary>
        public unsafe float AsFoundTemperature
        {
            // Slot 0 of the two-element temperature buffer holds the as-found value; slot 1, read
            // by AsLeftTemperature, holds the as-left one.
            get
            {
                fixed (float* ptr_taskResult = _temperatureValue)
                {
                    return ptr_taskResult[0];
                }
            }
        }

        /// <summary>
        /// 调校后环境温度
        /// </summary>
        public unsafe float AsLeftTemperature
        {
            get
            {
                fixed (float* ptr_taskResult = _temperatureValue)
                {
                    return ptr_taskResult[1];
                }
            }
        }

        /// <summary>
        /// 调校前湿度
        /// </summary>
        public unsafe float AsFoundHumidity
        {
            // Humidity is stored as a byte, so the float returned is a whole number from 0 to 255;
            // slot 0 is as-found and slot 1 as-left.
            get
            {
                fixed (Byte* ptr_taskResult = _humidityValue)
                {
                    return ptr_taskResult[0];
                }
            }
        }

        /// <summary>
        /// 调校后湿度
        /// </summary>
        public unsafe float AsLeftHumidity
        {
            get
            {
                fixed (Byte* ptr_taskResult = _humidityValue)
                {
                    return ptr_taskResult[1];
                }
            }
        }

        /// <summary>
        /// 调校前数据格式 (0: 绝对误差%FS, 1: 读数误差%)
        /// </summary>
        public unsafe int AsFoundDataFormat
        {
            // Returns the raw byte, 0 for absolute error %FS and 1 for reading error %, and passes
            // any other value through unchanged. TaskToString turns it into its dial-gauge flag.
            get
            {
                fixed (Byte* ptr_taskResult = _dataFormate)
                {
                    return ptr_taskResult[0];
                }
            }
        }

        /// <summary>
        /// 调校后数据格式 (0: 绝对误差%FS, 1: 读数误差%)
        /// </summary>
        public unsafe int AsLeftDataFormat
        {
            get
            {
                fixed (Byte* ptr_taskResult = _dataFormate)
                {
                    return ptr_taskResult[1];
                }
            }
        }

        /// <summary>
        /// 任务类型
        /// </summary>
        public TestDataType Status
        {
            // Maps 1 to AsFound, 2 to AsLeft and 3 to AsFoundAndAsLeft; 0 and any code above 3
            // give Unknown. TaskToString uses this to choose which side's data to write, and
            // writes no measurement section when the result is Unknown.
            get
            {
                switch (_isPerformed)
                {
                    case 1: return TestDataType.AsFound;
                    case 2: return TestDataType.AsLeft;
                    case 3: return TestDataType.AsFoundAndAsLeft;
                    default: return TestDataType.Unknown;
                }
            }
        }

        /// <summary>
        /// (调校前)电子绝压(高量程)作业时增压的个数. 
        /// 该变量的值必须是2和6之间的偶数, 为 0 时, 计算机通讯程序将依照高量程进行增压且会将量程进行倍增.
        /// </summary>
        public unsafe int HighAsFoundPressureIBitNum
        {
            // Translates the code in slot 0 of the four-byte buffer: 0 gives 6, 1 gives 5, 2 gives
            // 4, and anything else gives 0. Slots 0 and 1 hold the high-range as-found and as-left
            // codes, and slots 2 and 3 hold the low-range ones.
            get
            {
                fixed (Byte* ptr_taskResult = _pressureIBitNum)
                {
                    var pBit = ptr_taskResult[0];//未知(0:BIT6[4:1],1:BIT5[2,1],2:BIT4[1])
                    // Starts at 0, so codes 3 through 255 match no case and return 0.
                    var ipBit = 0;
                    switch (pBit)
                    {
                        case 0: ipBit = 6; break;
                        case 1: ipBit = 5; break;
                        case 2: ipBit = 4; break;
                    }
                    return ipBit;
                }
            }
        }

        /// <summary>
        /// (调校后)电子绝压(高量程)作业时增压的个数. 
        /// 该变量的值必须是2和6之间的偶数, 为 0 时, 计算机通讯程序将依照高量程进行增压且会将量程进行倍增.
        /// </summary>
        public unsafe int HighAsLeftPressureIBitNum
        {
            // Applies the same translation as HighAsFoundPressureIBitNum to slot 1, the high-range
            // as-left code.
            get
            {
                fixed (Byte* ptr_taskResult = _pressureIBitNum)
                {
                    var pBit = ptr_taskResult[1];//未知(0:BIT6[4:1],1:BIT5[2,1],2:BIT4[1])
                    var ipBit = 0;
                    switch (pBit)
                    {
                        case 0: ipBit = 6; break;
                        case 1: ipBit = 5; break;
                        case 2: ipBit = 4; break;
                    }
                    return ipBit;
                }
            }
        }

        /// <summary>
        /// (调校前)电子绝压(低量程)作业时增压的个数. 
        /// 该变量的值必须是2和6之间的偶数, 为 0 时, 计算机通讯程序将依照高量程进行增压且会将量程进行倍增.
        /// </summary>
        public unsafe int LowAsFoundPressureIBitNum
        {
            // Applies the same translation to slot 2, the low-range as-found code.
            get
            {
                fixed (Byte* ptr_taskResult = _pressureIBitNum)
                {
                    var pBit = ptr_taskResult[2];//未知(0:BIT6[4:1],1:BIT5[2,1],2:BIT4[1])
                    var ipBit = 0;
                    switch (pBit)
                    {
                        case 0: ipBit = 6; break;
                        case 1: ipBit = 5; break;
                        case 2: ipBit = 4; break;
                    }
                    return ipBit;
                }
            }
        }

        /// <summary>
        /// (调校后)电子绝压(低量程)作业时增压的个数. 
        /// 该变量的值必须是2和6之间的偶数, 为 0 时, 计算机通讯程序将依照高量程进行增压且会将量程进行倍增.
        /// </summary>
        public unsafe int LowAsLeftPressureIBitNum
        {
            // Applies the same translation to slot 3, the low-range as-left code.
            get
            {
                fixed (Byte* ptr_taskResult = _pressureIBitNum)
                {
                    var pBit = ptr_taskResult[3];//未知(0:BIT6[4:1],1:BIT5[2,1],2:BIT4[1])
                    var ipBit = 0;
                    switch (pBit)
                    {
                        case 0: ipBit = 6; break;
                        case 1: ipBit = 5; break;
                        case 2: ipBit = 4; break;
                    }
                    return ipBit;
                }
            }
        }

        /// <summary>
        /// (调校前)电子压差作业时增压的个数. 该变量的值必须是2和5之间的偶数, 为 0 时, 计算机通讯程序将依照高量程进行增压且会将量程进行倍增 .
        /// </summary>
        public unsafe int AsFoundPressureEBitNum
        {
            // Uses a two-entry table for the differential buffer: 0 gives 5, 1 gives 4, and any
            // other code gives 0. Slot 0 is as-found and slot 1 as-left.
            get
            {
                fixed (Byte* ptr_taskResult = _pressureEBitNum)
                {
                    var pBit = ptr_taskResult[0];//未知(0:BIT5[2:1],1:BIT4[1])
                    var ieBit = 0;
                    switch (pBit)
                    {
                        case 0: ieBit = 5; break;
                        case 1: ieBit = 4; break;
                    }
                    return ieBit;
                }
            }
        }

        /// <summary>
        /// (调校后)电子压差作业时增压的个数. 该变量的值必须是2和5之间的偶数, 为 0 时, 计算机通讯程序将依照高量程进行增压且会将量程进行倍增 .
        /// </summary>
        public unsafe int AsLeftPressureEBitNum
        {
            // Applies the same two-entry table to slot 1 of the differential buffer.
            get
            {
                fixed (Byte* ptr_taskResult = _pressureEBitNum)
                {
                    var pBit = ptr_taskResult[1];//未知(0:BIT5[2:1],1:BIT4[1])
                    var ieBit = 0;
                    switch (pBit)
                    {
                        case 0: ieBit = 5; break;
                        case 1: ieBit = 4; break;
                    }
                    return ieBit;
                }
            }
        }

        /// <summary>
        /// (调校前)电子计量槽(M)作业时增压的个数. 该变量的值必须是2和6之间的偶数, 为 0 时, 计算机通讯程序将依照高量程进行增压且会将量程进行倍增.
        /// </summary>
        public unsafe int AsFoundCouloMBitNum
        {
            // Uses the same three-code table as the absolute-pressure getters, 0 to 6, 1 to 5, 2
            // to 4 and otherwise 0, on slot 0 of the M-side buffer.
            get
            {
                fixed (Byte* ptr_taskResult = _couloMBitNum)
                {
                    var pBit = ptr_taskResult[0];//未知(0:BIT6[4:1],1:BIT5[2,1],2:BIT4[1])
                    var isMBit = 0;
                    switch (pBit)
                    {
                        case 0: isMBit = 6; break;
                        case 1: isMBit = 5; break;
                        case 2: isMBit = 4; break;
                    }
                    return isMBit;
                }
            }
        }

        /// <summary>
        /// (调校后)电子计量槽(M)作业时增压的个数. 该变量的值必须是2和6之间的偶数, 为 0 时, 计算机通讯程序将依照高量程进行增压且会将量程进行倍增.
        /// </summary>
        public unsafe int AsLeftCouloMBitNum
        {
            // Applies the same three-code table to slot 1 of the M-side buffer.
            get
            {
                fixed (Byte* ptr_taskResult = _couloMBitNum)
                {
                    var pBit = ptr_taskResult[1];//未知(0:BIT6[4:1],1:BIT5[2,1],2:BIT4[1])
                    var isMBit = 0;
                    switch (pBit)
                    {
                        case 0: isMBit = 6; break;
                        case 1: isMBit = 5; break;
                        case 2: isMBit = 4; break;
                    }
                    return isMBit;
                }
            }
        }

        /// <summary>
        /// (调校前)电子计量槽(S)作业时增压的个数. 该变量的值必须是2和5之间的偶数, 为 0 时, 计算机通讯程序将依照高量程进行增压且会将量程进行倍增.
        /// </summary>
        public unsafe int AsFoundCouloSBitNum
        {
            // Uses the two-code table, 0 to 5, 1 to 4 and otherwise 0, on slot 0 of the S-side
            // buffer.
            get
            {
                fixed (Byte* ptr_taskResult = _couloSBitNum)
                {
                    var pBit = ptr_taskResult[0];//未知(0:BIT5[2:1],1:BIT4[1])
                    var isSBit = 0;
                    switch (pBit)
                    {
                        case 0: isSBit = 5; break;
                        case 1: isSBit = 4; break;
                    }
                    return isSBit;
                }
            }
        }

        /// <summary>
        /// (调校后)电子计量槽(S)作业时增压的个数. 该变量的值必须是2和5之间的偶数, 为 0 时, 计算机通讯程序将依照高量程进行增压且会将量程进行倍增.
        /// </summary>
        public unsafe int AsLeftCouloSBitNum
        {
            // Applies the same two-code table to slot 1 of the S-side buffer.
            get
            {
                fixed (Byte* ptr_taskResult = _couloSBitNum)
                {
                    var pBit = ptr_taskResult[1];//未知(0:BIT5[2:1],1:BIT4[1])
                    var isSBit = 0;
                    switch (pBit)
                    {
                        case 0: isSBit = 5; break;
                        case 1: isSBit = 4; break;
                    }
                    return isSBit;
                }
            }
        }

        /// <summary>
        /// (调校前)作业过程中使用标准电子精度气压BIT, 0: BIT5[2:1], 1: BIT6[4:1]
        /// </summary>
        public unsafe int AsFoundStandardBit
        {
            // Returns the raw byte with no translation, unlike the neighbouring getters.
            // TaskToString writes this number directly after the temperature in each measurement
            // header.
            get
            {
                fixed (Byte* ptr_taskResult = _standardBit)
                {
                    return ptr_taskResult[0];
                }
            }
        }

        /// <summary>
        /// (调校后)作业过程中使用标准电子精度气压BIT, 0: BIT5[2:1], 1: BIT6[4:1]
        /// </summary>
        public unsafe int AsLeftStandardBit
        {
            get
            {
                fixed (Byte* ptr_taskResult = _standardBit)
                {
                    return ptr_taskResult[1];
                }
            }
        }

        /// <summary>
        /// (调校前)升降方式  0 for Symmetric (升降对称) 和 1 for OneWay(输出一次方向) ;
        /// </summary>
        public unsafe Calibration.CalibrationPoint.CalibrationPointDivisionMethod AsFoundProcessMode
        {
            // Maps 0 to Symmetric and 1 to OneWay. Any other byte gives a
            // CalibrationPointDivisionMethod made by its parameterless constructor rather than
            // either named value.
            get
            {
                fixed (Byte* ptr_taskResult = _strockMode)
                {
                    if (ptr_taskResult[0] == 0) return Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                    else if (ptr_taskResult[0] == 1) return Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                    else return new Calibration.CalibrationPoint.CalibrationPointDivisionMethod();
                }
            }
        }

        /// <summary>
        /// (调校后)升降方式  0 for Symmetric (升降对称) 和 1 for OneWay(输出一次方向) ;
        /// </summary>
        public unsafe Calibration.CalibrationPoint.CalibrationPointDivisionMethod AsLeftProcessMode
        {
            // Reads slot 1 of the same buffer with the same three-way choice.
            get
            {
                fixed (Byte* ptr_taskResult = _strockMode)
                {
                    if (ptr_taskResult[1] == 0) return Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                    else if (ptr_taskResult[1] == 1) return Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                    else return new Calibration.CalibrationPoint.CalibrationPointDivisionMethod();
                }
            }
        }

        /// <summary>
        /// (调校前)重复次数
        /// </summary>
        public unsafe int AsFoundCycles
        {
            get
            {
                // A per-side cycle count, separate from Cycles; TaskToString loops over Cycles,
                // not over this value.
                fixed (Byte* ptr_taskResult = _taskReportRunTimesCount)
                {
                    return ptr_taskResult[0];
                }
            }
        }

        /// <summary>
        /// (调校后)重复次数
        /// </summary>
        public unsafe int AsLeftCycles
        {
            get
            {
                fixed (Byte* ptr_taskResult = _taskReportRunTimesCount)
                {
                    return ptr_taskResult[1];
                }
            }
        }

        /// <summary>
        /// (调校前)当前循环下的校验个数
        /// </summary>
        public unsafe int AsFoundCalPointCount
        {
            get
            {
                // Raw per-side point count, separate from CalibrationPointNum, which the data
                // getters are given instead.
                fixed (Byte* ptr_taskResult = _taskReportCheckPointCount)
                {
                    return ptr_taskResult[0];
                }
            }
        }

        /// <summary>
        /// (调校后)当前循环下的校验个数
        /// </summary>
        public unsafe int AsLeftCalPointCount
        {
            get
            {
                fixed (Byte* ptr_taskResult = _taskReportCheckPointCount)
                {
                    return ptr_taskResult[1];
                }
            }
        }

        /// <summary>
        /// (调校前)校准点检测数据 1循环
        /// </summary>
        public List<ProcessCalibrationData> AsFoundCalDataCycleOne
        {
            get
            {
                // Passes the task's CalibrationPointNum, so the list is empty when that count lies
                // outside 2..17. This getter reads cycle row 0; the next two read rows 1 and 2.
                return GetAsFoundCalibrationData(CalibrationPointNum, 0);
            }
        }

        /// <summary>
        /// (调校前)校准点检测数据 2循环
        /// </summary>
        public List<ProcessCalibrationData> AsFoundCalDataCycleTwo
        {
            get
            {
                return GetAsFoundCalibrationData(CalibrationPointNum, 1);
            }
        }

        /// <summary>
        /// (调校前)校准点检测数据 3循环
        /// </summary>
        public List<ProcessCalibrationData> AsFoundCalDataCycleThree
        {
            get
            {
                return GetAsFoundCalibrationData(CalibrationPointNum, 2);
            }
        }

        /// <summary>
        /// (调校后)校准点检测数据 1循环
        /// </summary>
        public List<ProcessCalibrationData> AsLeftCalDataCycleOne
        {
            get
            {
                // Passes CalibrationPointNum and cycle row 0 to the as-left reader; the following
                // two getters use rows 1 and 2.
                return GetAsLeftCalibrationData(CalibrationPointNum, 0);
            }
        }

        /// <summary>
        /// (调校后)校准点检测数据 2循环
        /// </summary>
        public List<ProcessCalibrationData> AsLeftCalDataCycleTwo
        {
            get
            {
                return GetAsLeftCalibrationData(CalibrationPointNum, 1);
            }
        }

        /// <summary>
        /// (调校后)校准点检测数据 3循环
        /// </summary>
        public List<ProcessCalibrationData> AsLeftCalDataCycleThree
        {
            get
            {
                return GetAsLeftCalibrationData(CalibrationPointNum, 2);
            }
        }

        /// <summary>
        /// Sets the width of each of the six measurement blocks in a cycle row and the capacity of
        /// the calibration point buffer. The block offsets in the data getters are multiples of it,
        /// so changing it moves every slot index.
        /// </summary>
        public const Int32 MAX_CAL_POINT_COUNT = 17;

        /// <summary>
        /// (调校前) 获取校准点检测数据(cycle:0,1,2指输出第一、二、三次循环的测量数据, 2&lt;=校准点个数&lt;=MAX_CAL_POINT_COUNT) 
        /// </summary>
        /// <param name="cycles">0,1,2指输出第一、二、三次循环的测量数据</param>
        public List<ProcessCalibrationData> GetAsFoundCalibrationData(int calPointCount, int cycles)
        {
            List<ProcessCalibrationData> calList = new List<ProcessCalibrationData>();
            // Returns an empty list, never null, when the count is not 2..17 or the cycle is not
            // 0..2.
            if (calPointCount < 2 || calPointCount > MAX_CAL_POINT_COUNT || cycles < 0 || cycles > 2)
                return calList;

            #region Ready

            // Each cycle row holds six blocks of MAX_CAL_POINT_COUNT slots: up readings at 0, down
            // at 17, untapped up at 34, untapped down at 51, standard up at 68 and standard down
            // at 85. Only the first calPointCount slots of each block are read. With 5 points and
            // cycle 1, the reads are slots 0..4, 17..21, 34..38, 51..55, 68..72 and 85..89 of row
            // 1.
            int indexPointUpStart = 0;
            int indexPointUpEnd = calPointCount;
            int indexPointDownStart = MAX_CAL_POINT_COUNT;
            int indexPointDownEnd = MAX_CAL_POINT_COUNT + calPointCount;
            int indexPointUpNoTappedStart = MAX_CAL_POINT_COUNT * 2;
            int indexPointUpNoTappedEnd = MAX_CAL_POINT_COUNT * 2 + calPointCount;
            int indexPointDownNoTappedStart = MAX_CAL_POINT_COUNT * 3;
            int indexPointDownNoTappedEnd = MAX_CAL_POINT_COUNT * 3 + calPointCount;
            int indexPointStandardUpStart = MAX_CAL_POINT_COUNT * 4;
            int indexPointStandardUpEnd = MAX_CAL_POINT_COUNT * 4 + calPointCount;
            int indexPointStandardDownStart = MAX_CAL_POINT_COUNT * 5;
            int indexPointStandardDownEnd = MAX_CAL_POINT_COUNT * 5 + calPointCount;

            // Each block is copied into its own list so the assembly loop below can use one index
            // for all six.
            List<float> pointUpData = new List<float>();
            for (int i = indexPointUpStart; i < indexPointUpEnd; i++)
            {
                pointUpData.Add(AsFoundCalibrationData[cycles, i]);
            }

            List<float> pointDownData = new List<float>();
            for (int i = indexPointDownStart; i < indexPointDownEnd; i++)
            {
                pointDownData.Add(AsFoundCalibrationData[cycles, i]);
            }

            List<float> pointUpNoTappedData = new List<float>();
            for (int i = indexPointUpNoTappedStart; i < indexPointUpNoTappedEnd; i++)
            {
                pointUpNoTappedData.Add(AsFoundCalibrationData[cycles, i]);
            }

            List<float> pointDownNoTappedData = new List<float>();
            for (int i = indexPointDownNoTappedStart; i < indexPointDownNoTappedEnd; i++)
            {
                pointDownNoTappedData.Add(AsFoundCalibrationData[cycles, i]);
            }

            List<float> pointUpStandardData = new List<float>();
            for (int i = indexPointStandardUpStart; i < indexPointStandardUpEnd; i++)
            {
                pointUpStandardData.Add(AsFoundCalibrationData[cycles, i]);
            }

            List<float> pointDownStandardData = new List<float>();
            for (int i = indexPointStandardDownStart; i < indexPointStandardDownEnd; i++)
            {
                pointDownStandardData.Add(AsFoundCalibrationData[cycles, i]);
            }

            #endregion Ready

            // Point i of the result pairs slot i of every block; for example, point 2 takes slots
            // 2, 19, 36, 53, 70 and 87.
            for (int calPointIndex = 0; calPointIndex < calPointCount; calPointIndex++)
            {
                ProcessCalibrationData processCalData = new ProcessCalibrationData();
                // These are the tapped up and down readings. TaskToString's dial-gauge branch
                // subtracts the untapped values from them to get the tap correction.
                processCalData.ReadingValueUp = pointUpData[calPointIndex];
                processCalData.ReadingValueDown = pointDownData[calPointIndex];
                processCalData.ReadingValueNoTappedUp = pointUpNoTappedData[calPointIndex];
                processCalData.ReadingValueNoTappedDown = pointDownNoTappedData[calPointIndex];
                // Standard values come from the last two blocks and are not read by TaskToString.
                processCalData.StandardValueUp = pointUpStandardData[calPointIndex];
                processCalData.StandardValueDown = pointDownStandardData[calPointIndex];
                calList.Add(processCalData);
            }

            // The list holds exactly calPointCount entries, in point order.
            return calList;
        }

        /// <summary>
        /// (调校后) 获取校准点检测数据(cycle:0,1,2指输出第一、二、三次循环的测量数据, 2&lt;=校准点个数&lt;=MAX_CAL_POINT_COUNT) 
        /// </summary>
        public List<ProcessCalibrationData> GetAsLeftCalibrationData(int calPointCount, int cycles)
        {
            // Mirrors GetAsFoundCalibrationData with identical bounds, block layout and pairing,
            // but reads AsLeftCalibrationData; any change to the layout must be made in both.
            List<ProcessCalibrationData> calList = new List<ProcessCalibrationData>();
            if (calPointCount < 2 || calPointCount > MAX_CAL_POINT_COUNT || cycles < 0 || cycles > 2)
                return calList;

            #region Ready

            // Uses the same six 17-slot block offsets as the as-found reader, so slot k of block b
            // sits at 17 times b plus k.
            int indexPointUpStart = 0;
            int indexPointUpEnd = calPointCount;
            int indexPointDownStart = MAX_CAL_POINT_COUNT;
            int indexPointDownEnd = MAX_CAL_POINT_COUNT + calPointCount;
            int indexPointUpNoTappedStart = MAX_CAL_POINT_COUNT * 2;
            int indexPointUpNoTappedEnd = MAX_CAL_POINT_COUNT * 2 + calPointCount;
            int indexPointDownNoTappedStart = MAX_CAL_POINT_COUNT * 3;
            int indexPointDownNoTappedEnd = MAX_CAL_POINT_COUNT * 3 + calPointCount;
            int indexPointStandardUpStart = MAX_CAL_POINT_COUNT * 4;
            int indexPointStandardUpEnd = MAX_CAL_POINT_COUNT * 4 + calPointCount;
            int indexPointStandardDownStart = MAX_CAL_POINT_COUNT * 5;
            int indexPointStandardDownEnd = MAX_CAL_POINT_COUNT * 5 + calPointCount;

            List<float> pointUpData = new List<float>();
            for (int i = indexPointUpStart; i < indexPointUpEnd; i++)
            {
                pointUpData.Add(AsLeftCalibrationData[cycles, i]);
            }

            List<float> pointDownData = new List<float>();
            for (int i = indexPointDownStart; i < indexPointDownEnd; i++)
            {
                pointDownData.Add(AsLeftCalibrationData[cycles, i]);
            }

            List<float> pointUpNoTappedData = new List<float>();
            for (int i = indexPointUpNoTappedStart; i < indexPointUpNoTappedEnd; i++)
            {
                pointUpNoTappedData.Add(AsLeftCalibrationData[cycles, i]);
            }

            List<float> pointDownNoTappedData = new List<float>();
            for (int i = indexPointDownNoTappedStart; i < indexPointDownNoTappedEnd; i++)
            {
                pointDownNoTappedData.Add(AsLeftCalibrationData[cycles, i]);
            }

            List<float> pointUpStandardData = new List<float>();
            for (int i = indexPointStandardUpStart; i < indexPointStandardUpEnd; i++)
            {
                pointUpStandardData.Add(AsLeftCalibrationData[cycles, i]);
            }

            List<float> pointDownStandardData = new List<float>();
            for (int i = indexPointStandardDownStart; i < indexPointStandardDownEnd; i++)
            {
                pointDownStandardData.Add(AsLeftCalibrationData[cycles, i]);
            }

            #endregion Ready

            // Pairs slot i of every block into one entry, exactly as the as-found reader does.
            for (int calPointIndex = 0; calPointIndex < calPointCount; calPointIndex++)
            {
                ProcessCalibrationData processCalData = new ProcessCalibrationData();
                processCalData.ReadingValueUp = pointUpData[calPointIndex];
                processCalData.ReadingValueDown = pointDownData[calPointIndex];
                processCalData.ReadingValueNoTappedUp = pointUpNoTappedData[calPointIndex];
                processCalData.ReadingValueNoTappedDown = pointDownNoTappedData[calPointIndex];
                processCalData.StandardValueUp = pointUpStandardData[calPointIndex];
                processCalData.StandardValueDown = pointDownStandardData[calPointIndex];
                calList.Add(processCalData);
            }

            return calList;
        }

        /// <summary>
        /// (调校前)开关校准数据
        /// </summary>
        public List<PressureSwitchCalibrationData> AsFoundPressureSwitchCalData
        {
            // Always returns three entries, one per cycle row 0..2, whatever Cycles says. Each row
            // uses only its first four slots: slot 0 is type I, slot 1 value I, slot 2 type II and
            // slot 3 value II.
            get
            {
                List<PressureSwitchCalibrationData> calList = new List<PressureSwitchCalibrationData>();

                #region One Cycle

                PressureSwitchCalibrationData calDataOne = new PressureSwitchCalibrationData();
                // The type code is stored as a float. Casting to int truncates toward zero before
                // the enum cast, so 1.0 and 1.9 both become 1. A number with no matching
                // SwitchTypeMode member still converts, since enum casts do not check range.
                float switchTypeI = AsFoundCalibrationData[0, 0];
                calDataOne.SwitchTypeI = (SwitchTypeMode)(int)switchTypeI;
                calDataOne.SwitchValueI = AsFoundCalibrationData[0, 1];
                float switchTypeII = AsFoundCalibrationData[0, 2];
                calDataOne.SwitchTypeII = (SwitchTypeMode)(int)switchTypeII;
                calDataOne.SwitchValueII = AsFoundCalibrationData[0, 3];

                calList.Add(calDataOne);

                #endregion One Cycle

                #region Two Cycle

                PressureSwitchCalibrationData calDataTwo = new PressureSwitchCalibrationData();
                switchTypeI = AsFoundCalibrationData[1, 0];
                calDataTwo.SwitchTypeI = (SwitchTypeMode)(int)switchTypeI;
                calDataTwo.SwitchValueI = AsFoundCalibrationData[1, 1];
                switchTypeII = AsFoundCalibrationData[1, 2];
                calDataTwo.SwitchTypeII = (SwitchTypeMode)(int)switchTypeII;
                calDataTwo.SwitchValueII = AsFoundCalibrationData[1, 3];

                calList.Add(calDataTwo);

                #endregion Two Cycle

                #region Three Cycle

                PressureSwitchCalibrationData calDataThree = new PressureSwitchCalibrationData();
                switchTypeI = AsFoundCalibrationData[2, 0];
                calDataThree.SwitchTypeI = (SwitchTypeMode)(int)switchTypeI;
                calDataThree.SwitchValueI = AsFoundCalibrationData[2, 1];
                switchTypeII = AsFoundCalibrationData[2, 2];
                calDataThree.SwitchTypeII = (SwitchTypeMode)(int)switchTypeII;
                calDataThree.SwitchValueII = AsFoundCalibrationData[2, 3];

                calList.Add(calDataThree);

                #endregion Three Cycle

                return calList;
            }
        }

        /// <summary>
        /// (调校后)开关校准数据
        /// </summary>
        public List<PressureSwitchCalibrationData> AsLeftPressureSwitchCalData
        {
            // Uses the same four-slot layout per cycle row as the as-found list, read from
            // AsLeftCalibrationData, and again always returns three entries.
            get
            {
                List<PressureSwitchCalibrationData> calList = new List<PressureSwitchCalibrationData>();

                #region One Cycle

                PressureSwitchCalibrationData calDataOne = new PressureSwitchCalibrationData();
                // Truncates the float type code toward zero before the enum cast, as in the
                // as-found list.
                float switchTypeI = AsLeftCalibrationData[0, 0];
                calDataOne.SwitchTypeI = (SwitchTypeMode)(int)switchTypeI;
                calDataOne.SwitchValueI = AsLeftCalibrationData[0, 1];
                float switchTypeII = AsLeftCalibrationData[0, 2];
                calDataOne.SwitchTypeII = (SwitchTypeMode)(int)switchTypeII;
                calDataOne.SwitchValueII = AsLeftCalibrationData[0, 3];

                calList.Add(calDataOne);

                #endregion One Cycle

                #region Two Cycle

                PressureSwitchCalibrationData calDataTwo = new PressureSwitchCalibrationData();
                switchTypeI = AsLeftCalibrationData[1, 0];
                calDataTwo.SwitchTypeI = (SwitchTypeMode)(int)switchTypeI;
                calDataTwo.SwitchValueI = AsLeftCalibrationData[1, 1];
                switchTypeII = AsLeftCalibrationData[1, 2];
                calDataTwo.SwitchTypeII = (SwitchTypeMode)(int)switchTypeII;
                calDataTwo.SwitchValueII = AsLeftCalibrationData[1, 3];

                calList.Add(calDataTwo);

                #endregion Two Cycle

                #region Three Cycle

                PressureSwitchCalibrationData calDataThree = new PressureSwitchCalibrationData();
                switchTypeI = AsLeftCalibrationData[2, 0];
                calDataThree.SwitchTypeI = (SwitchTypeMode)(int)switchTypeI;
                calDataThree.SwitchValueI = AsLeftCalibrationData[2, 1];
                switchTypeII = AsLeftCalibrationData[2, 2];
                calDataThree.SwitchTypeII = (SwitchTypeMode)(int)switchTypeII;
                calDataThree.SwitchValueII = AsLeftCalibrationData[2, 3];

                calList.Add(calDataThree);

                #endregion Three Cycle
                return calList;
            }
        }

        #endregion 属性

        #region 公共方法

        /// <summary>
        /// Builds one colon-separated record in which every field, including the last, is followed
        /// by a colon. Seven common fields come first: name, pressure type, range error, input low,
        /// input high, input unit and cycle count. The type switch then appends the rest, or for
        /// switches and transmitters replaces the prefix. The as-left side is written when Status
        /// is AsLeft or AsFoundAndAsLeft, and the as-found side only when Status is AsFound.
        /// </summary>
        public string TaskToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(TaskName).Append(":");
            // Enum values are appended by name, for example G, A, D or Unknow.
            sb.Append(this.PressureType).Append(":");
            sb.Append(this.RangeErrorValue).Append(":");
            sb.Append(this.InputingLow).Append(":");
            sb.Append(this.InputingHigh).Append(":");
            sb.Append(this.InputingUnit).Append(":");
            sb.Append(this.Cycles).Append(":");

            string values = string.Empty;
            // TaskingType is null for type codes 0, 6 and any unmapped code; such a record, like an
            // I/P converter, gets only the seven common fields.
            switch (this.TaskingType?.UUTTypeID)
            {
                // Dial gauge layout after the common fields: resolution, tap flag, data-format
                // flag, point count, point list, performed flag, then the measurement section.
                case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE:
                    {
                        sb.Append(this.Resolution).Append(":");
                        // Writes the tap flag as 1 or 0 rather than True or False.
                        sb.Append((this.IsTapped ? 1 : 0)).Append(":");
                        if (this.Status == Calibration.TestData.TestDataType.AsLeft ||
                            this.Status == Calibration.TestData.TestDataType.AsFoundAndAsLeft)
                        {
                            // Writes 1 only when the chosen side's data format is 1 and the range
                            // error is below 1. For example, format 1 with range error 0.25 writes
                            // 1, while format 1 with range error 1.6 writes 0, as does format 0
                            // with any error. When Status is Unknown, the flag is 0.
                            sb.Append(this.AsLeftDataFormat == 1 && this.RangeErrorValue < 1 ? 1 : 0).Append(":");
                        }
                        else if (this.Status == Calibration.TestData.TestDataType.AsFound)
                        {
                            sb.Append(this.AsFoundDataFormat == 1 && this.RangeErrorValue < 1 ? 1 : 0).Append(":");
                        }
                        else
                            sb.Append(0).Append(":");

                        // Writes the raw count, then that many point values joined by commas, for
                        // example 0,25,50,75,100 for five points.
                        sb.Append(this.CalibrationPointNum).Append(":");
                        values = string.Empty;
                        for (int i = 0; i < this.CalibrationPointNum; i++)
                        {
                            // CalibrationPointValue builds a fresh list on each index, so this
                            // reads point i from a new copy. That list holds at most 17 values, so
                            // the loop stays within it only while the count is at most 17.
                            values += this.CalibrationPointValue[i];
                            if (i != this.CalibrationPointNum - 1)
                                values += ",";
                        }
                        sb.Append(values).Append(":");
                        // Writes 0 only for an execution byte of 0; any other byte, including
                        // codes above 3 that Status reports as Unknown, writes 1.
                        sb.Append((this._isPerformed == 0 ? "0" : "1")).Append(":");

                        if (this.Status == Calibration.TestData.TestDataType.AsLeft ||
                            this.Status == Calibration.TestData.TestDataType.AsFoundAndAsLeft)
                        {
                            // Header of the as-left section: the date as yyyy-MM-dd with the time
                            // dropped, then humidity, temperature and the standard pressure bit.
                            sb.Append(AsLeftTime.ToString("yyyy-MM-dd")).Append(":");
                            sb.Append(AsLeftHumidity).Append(":");
                            sb.Append(AsLeftTemperature).Append(":");
                            sb.Append(AsLeftStandardBit).Append(":");

                            #region For Performed

                            // Appends one group of four comma lists per cycle, so the record
                            // length grows with Cycles; the cycle index must stay within 0..2 for
                            // the data getter to return points.
                            for (int cycle = 0; cycle < this.Cycles; cycle++)
                            {
                                string values1 = string.Empty;
                                string values2 = string.Empty;
                                string values3 = string.Empty;
                                string values4 = string.Empty;
                                for (int point = 0; point < this.CalibrationPointNum; point++)
                                {
                                    // Each of these four lines calls the getter again, which
                                    // rebuilds the whole point list from the raw readings; every
                                    // call yields the same values.
                                    float pointUpValue = GetAsLeftCalibrationData(CalibrationPointNum, cycle)[point].ReadingValueUp;
                                    float pointDownValue = GetAsLeftCalibrationData(CalibrationPointNum, cycle)[point].ReadingValueDown;
                                    // The tap correction is the tapped reading minus the untapped
                                    // one. For example, an up reading of 10.25 and an untapped
                                    // 10.20 give about 0.05, subject to float rounding.
                                    float pointUpDeltaValue = pointUpValue - GetAsLeftCalibrationData(CalibrationPointNum, cycle)[point].ReadingValueNoTappedUp;
                                    float pointDownDeltaValue = pointDownValue - GetAsLeftCalibrationData(CalibrationPointNum, cycle)[point].ReadingValueNoTappedDown;
                                    // Without tapping, both corrections are written as 0, whatever
                                    // the untapped slots hold.
                                    if (!IsTapped)
                                    {
                                        pointUpDeltaValue = 0.0f;
                                        pointDownDeltaValue = 0.0f;
                                    }
                                    // The first point starts each list and later points add a
                                    // leading comma, so no trailing comma appears inside a list.
                                    if (point == 0)
                                    {
                                        // Converting through decimal keeps the text in positional
                                        // notation, so a float of 0.00001 prints as 0.00001 rather
                                        // than in exponent form; the conversion rounds to about
                                        // seven significant digits. A NaN or infinite reading
                                        // makes the conversion throw OverflowException.
                                        values1 = ((decimal)pointUpValue).ToString();
                                        values2 = ((decimal)pointDownValue).ToString();
                                        values3 = ((decimal)pointUpDeltaValue).ToString();
                                        values4 = ((decimal)pointDownDeltaValue).ToString();
                                    }
                                    else
                                    {
                                        values1 += "," + ((decimal)pointUpValue).ToString();
                                        values2 += "," + ((decimal)pointDownValue).ToString();
                                        values3 += "," + ((decimal)pointUpDeltaValue).ToString();
                                        values4 += "," + ((decimal)pointDownDeltaValue).ToString();
                                    }
                                }
                                // Each list is closed with a colon, giving four fields per cycle
                                // in the order up, down, up correction, down correction.
                                sb.Append(values1).Append(":");//校准点上行检测数值
                                sb.Append(values2).Append(":");//校准点下行检测数值
                                sb.Append(values3).Append(":");//校准点上行检测数值修正值
                                sb.Append(values4).Append(":");//校准点下行检测数值修正值
                            }

                            #endregion For Performed
                        }
                        else if (this.Status == Calibration.TestData.TestDataType.AsFound)
                        {
                            // Writes the as-found header, reached only when Status is exactly
                            // AsFound, with the same four fields as the as-left header.
                            sb.Append(AsFoundTime.ToString("yyyy-MM-dd")).Append(":");
                            sb.Append(AsFoundHumidity).Append(":");
                            sb.Append(AsFoundTemperature).Append(":");
                            sb.Append(AsFoundStandardBit).Append(":");

                            #region For Performed

                            // Writes four lists per cycle here too, built from the as-found rows.
                            for (int cycle = 0; cycle < this.Cycles; cycle++)
                            {
                                string values1 = string.Empty;
                                string values2 = string.Empty;
                                string values3 = string.Empty;
                                string values4 = string.Empty;
                                for (int point = 0; point < this.CalibrationPointNum; point++)
                                {
                                    // Uses the same per-point assembly as the as-left loop above,
                                    // reading the as-found rows.
                                    float pointUpValue = GetAsFoundCalibrationData(CalibrationPointNum, cycle)[point].ReadingValueUp;
                                    float pointDownValue = GetAsFoundCalibrationData(CalibrationPointNum, cycle)[point].ReadingValueDown;
                                    float pointUpDeltaValue = pointUpValue - GetAsFoundCalibrationData(CalibrationPointNum, cycle)[point].ReadingValueNoTappedUp;
                                    float pointDownDeltaValue = pointDownValue - GetAsFoundCalibrationData(CalibrationPointNum, cycle)[point].ReadingValueNoTappedDown;
                                    // Here too, without tapping, both corrections are forced to 0.
                                    if (!IsTapped)
                                    {
                                        pointUpDeltaValue = 0.0f;
                                        pointDownDeltaValue = 0.0f;
                                    }
                                    if (point == 0)
                                    {
                                        values1 = ((decimal)pointUpValue).ToString();
                                        values2 = ((decimal)pointDownValue).ToString();
                                        values3 = ((decimal)pointUpDeltaValue).ToString();
                                        values4 = ((decimal)pointDownDeltaValue).ToString();
                                    }
                                    else
                                    {
                                        values1 += "," + ((decimal)pointUpValue).ToString();
                                        values2 += "," + ((decimal)pointDownValue).ToString();
                                        values3 += "," + ((decimal)pointUpDeltaValue).ToString();
                                        values4 += "," + ((decimal)pointDownDeltaValue).ToString();
                                    }
                                }
                                sb.Append(values1).Append(":");//校准点上行检测数值
                                sb.Append(values2).Append(":");//校准点下行检测数值
                                sb.Append(values3).Append(":");//校准点上行检测数值修正值
                                sb.Append(values4).Append(":");//校准点下行检测数值修正值
                            }

                            #endregion For Performed
                        }
                        break;
                    }
                // Digital gauge layout after the common fields: resolution, point count, point
                // list, performed flag, then only up and down lists per cycle; there is no tap
                // flag, data-format flag or correction list.
                case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE:
                    {
                        sb.Append(Resolution).Append(":");
                        sb.Append(this.CalibrationPointNum).Append(":");
                        values = string.Empty;
                        for (int i = 0; i < this.CalibrationPointNum; i++)
                        {
                            values += this.CalibrationPointValue[i];
                            if (i != this.CalibrationPointNum - 1)
                                values += ",";
                        }
                        sb.Append(values).Append(":");
                        // Writes 0 only when the execution byte is 0, as in the dial-gauge branch.
                        sb.Append((this._isPerformed == 0 ? "0" : "1")).Append(":");

                        if (this.Status == Calibration.TestData.TestDataType.AsLeft ||
                            this.Status == Calibration.TestData.TestDataType.AsFoundAndAsLeft)
                        {
                            // Writes the as-left header with the same four fields as for dial
                            // gauges.
                            sb.Append(AsLeftTime.ToString("yyyy-MM-dd")).Append(":");
                            sb.Append(AsLeftHumidity).Append(":");
                            sb.Append(AsLeftTemperature).Append(":");
                            sb.Append(AsLeftStandardBit).Append(":");

                            #region For Performed

                            // Writes two comma lists per cycle, up then down, each followed by a
                            // colon.
                            for (int cycle = 0; cycle < this.Cycles; cycle++)
                            {
                                string values1 = string.Empty;
                                string values2 = string.Empty;
                                for (int point = 0; point < this.CalibrationPointNum; point++)
                                {
                                    float pointUpValue = GetAsLeftCalibrationData(CalibrationPointNum, cycle)[point].ReadingValueUp;
                                    float pointDownValue = GetAsLeftCalibrationData(CalibrationPointNum, cycle)[point].ReadingValueDown;
                                    if (point == 0)
                                    {
                                        // Decimal conversion keeps small readings out of exponent
                                        // notation here as well.
                                        values1 = ((decimal)pointUpValue).ToString();
                                        values2 = ((decimal)pointDownValue).ToString();
                                    }
                                    else
                                    {
                                        values1 += "," + ((decimal)pointUpValue).ToString();
                                        values2 += "," + ((decimal)pointDownValue).ToString();
                                    }
                                }
                                sb.Append(values1).Append(":");//校准点上行检测数值
                                sb.Append(values2).Append(":");//校准点下行检测数值
                            }

                            #endregion For Performed
                        }
                        else if (this.Status == Calibration.TestData.TestDataType.AsFound)
                        {
                            // Writes the as-found header, used only when Status is exactly
                            // AsFound.
                            sb.Append(AsFoundTime.ToString("yyyy-MM-dd")).Append(":");
                            sb.Append(AsFoundHumidity).Append(":");
                            sb.Append(AsFoundTemperature).Append(":");
                            sb.Append(AsFoundStandardBit).Append(":");

                            #region For Performed

                            // Writes two lists per cycle from the as-found rows.
                            for (int cycle = 0; cycle < this.Cycles; cycle++)
                            {
                                string values1 = string.Empty;
                                string values2 = string.Empty;
                                for (int point = 0; point < this.CalibrationPointNum; point++)
                                {
                                    float pointUpValue = GetAsFoundCalibrationData(CalibrationPointNum, cycle)[point].ReadingValueUp;
                                    float pointDownValue = GetAsFoundCalibrationData(CalibrationPointNum, cycle)[point].ReadingValueDown;
                                    if (point == 0)
                                    {
                                        values1 = ((decimal)pointUpValue).ToString();
                                        values2 = ((decimal)pointDownValue).ToString();
                                    }
                                    else
                                    {
                                        values1 += "," + ((decimal)pointUpValue).ToString();
                                        values2 += "," + ((decimal)pointDownValue).ToString();
                                    }
                                }
                                sb.Append(values1).Append(":");//校准点上行检测数值
                                sb.Append(values2).Append(":");//校准点下行检测数值
                            }

                            #endregion For Performed
                        }
                        break;
                    }
                // Switch records discard the common prefix and rebuild it with their own layout:
                // name, pressure type, an empty placeholder where the range error would go, output
                // low, high and unit, cycle count, set point, dead band width and performed flag.
                case UUTTypeConstant.P_SWITCHES:
                    {
                        // Clearing the builder lets the switch layout reuse the first two field
                        // positions while putting the output range where the input range would be.
                        sb.Remove(0, sb.Length);
                        sb.Append(TaskName).Append(":");
                        sb.Append(this.PressureType).Append(":");
                        // The empty field followed by its colon keeps the field count aligned with
                        // the other layouts and produces two colons in a row.
                        sb.Append("").Append(":");
                        sb.Append(this.OutputingLow).Append(":");
                        sb.Append(this.OutputingHigh).Append(":");
                        sb.Append(this.OutputingUnit).Append(":");
                        sb.Append(this.Cycles).Append(":");
                        sb.Append(this.STSetpoint).Append(":");
                        // Writes the dead band width, with the input range fields standing in for
                        // the dead band limits; 100 and 120 give 20.
                        sb.Append(this.STDeadbandMax - this.STDeadbandMin).Append(":");
                        sb.Append((this._isPerformed == 0 ? "0" : "1")).Append(":");

                        if (this.Status == Calibration.TestData.TestDataType.AsLeft ||
                            this.Status == Calibration.TestData.TestDataType.AsFoundAndAsLeft)
                        {
                            #region For Performed

                            // Writes the as-left header with the same four fields as the other
                            // device types.
                            sb.Append(AsLeftTime.ToString("yyyy-MM-dd")).Append(":");
                            sb.Append(AsLeftHumidity).Append(":");
                            sb.Append(AsLeftTemperature).Append(":");
                            sb.Append(AsLeftStandardBit).Append(":");
                            // Writes four fields per cycle: up switching value, its type code,
                            // down switching value and its type code. The lists have three
                            // entries, so Cycles must not exceed 3.
                            for (int cycle = 0; cycle < this.Cycles; cycle++)
                            {
                                // Each property access rebuilds the three-entry list, so the four
                                // accesses per cycle read the same data four times.
                                float upValue = AsLeftPressureSwitchCalData[cycle].SwitchValueI;
                                // Type codes go out as integers, after the float truncation
                                // applied when the list was built.
                                int upTripType = (int)AsLeftPressureSwitchCalData[cycle].SwitchTypeI;
                                float downValue = AsLeftPressureSwitchCalData[cycle].SwitchValueII;
                                int downTripType = (int)AsLeftPressureSwitchCalData[cycle].SwitchTypeII;
                                // Decimal conversion again keeps small values out of exponent
                                // notation.
                                sb.Append(((decimal)upValue).ToString()).Append(":");//校准点上行检测数值
                                sb.Append(upTripType).Append(":");//开关类型
                                sb.Append(((decimal)downValue).ToString()).Append(":");//校准点下行检测数值
                                sb.Append(downTripType).Append(":");//开关类型
                            }

                            #endregion For Performed
                        }
                        else if (this.Status == Calibration.TestData.TestDataType.AsFound)
                        {
                            #region For Performed

                            // Writes the as-found header, used only when Status is exactly
                            // AsFound.
                            sb.Append(AsFoundTime.ToString("yyyy-MM-dd")).Append(":");
                            sb.Append(AsFoundHumidity).Append(":");
                            sb.Append(AsFoundTemperature).Append(":");
                            sb.Append(AsFoundStandardBit).Append(":");
                            for (int cycle = 0; cycle < this.Cycles; cycle++)
                            {
                                // Reads the as-found switch list with the same four-field layout
                                // per cycle as the as-left branch.
                                float upValue = AsFoundPressureSwitchCalData[cycle].SwitchValueI;
                                int upTripType = (int)AsFoundPressureSwitchCalData[cycle].SwitchTypeI;
                                float downValue = AsFoundPressureSwitchCalData[cycle].SwitchValueII;
                                int downTripType = (int)AsFoundPressureSwitchCalData[cycle].SwitchTypeII;
                                sb.Append(((decimal)upValue).ToString()).Append(":");//校准点上行检测数值
                                sb.Append(upTripType).Append(":");//开关类型
                                sb.Append(((decimal)downValue).ToString()).Append(":");//校准点下行检测数值
                                sb.Append(downTripType).Append(":");//开关类型
                            }

                            #endregion For Performed
                        }
                        break;
                    }
                // Transmitter records also rebuild the prefix, keeping the range error but putting
                // the output range where the input range was; the input range follows the signal
                // code further on.
                case UUTTypeConstant.P_TRANSMITTER:
                    {
                        sb.Remove(0, sb.Length);
                        sb.Append(TaskName).Append(":");
                        sb.Append(this.PressureType).Append(":");
                        sb.Append(this.RangeErrorValue).Append(":");
                        sb.Append(this.OutputingLow).Append(":");
                        sb.Append(this.OutputingHigh).Append(":");
                        sb.Append(this.OutputingUnit).Append(":");
                        sb.Append(this.Cycles).Append(":");

                        #region 变送器特有

                        // Signal codes 5 and 6 trade places in the output and every other code
                        // passes unchanged; for example, 6 is written as 5 and 3 stays 3.
                        int signalBit = this.Signal;
                        if (this.Signal == 6)
                            signalBit = 5;
                        else if (this.Signal == 5)
                            signalBit = 6;
                        sb.Append(signalBit).Append(":");
                        // The input range and unit follow the signal, so a transmitter record
                        // carries both ranges, output first.
                        sb.Append(this.InputingLow).Append(":");
                        sb.Append(this.InputingHigh).Append(":");
                        sb.Append(this.InputingUnit).Append(":");
                        // Writes the transfer function as its ID less one; the resulting number
                        // depends on the IDs that TransferFunction assigns.
                        sb.Append(this.XmittransferFuncion.ID - 1).Append(":");
                        // Appends the HART type through its ToString.
                        sb.Append(this.HARTXmitVType).Append(":");
                        // Writes the point count and the comma-joined point list, built the same
                        // way as for gauges.
                        sb.Append(this.CalibrationPointNum).Append(":");
                        values = string.Empty;
                        for (int i = 0; i < this.CalibrationPointNum; i++)
                        {
                            values += this.CalibrationPointValue[i];
                            if (i != this.CalibrationPointNum - 1)
                                values += ",";
                        }
                        sb.Append(values).Append(":");
                        // Writes 0 only when the execution byte is 0.
                        sb.Append((this._isPerformed == 0 ? "0" : "1")).Append(":");

                        #endregion 变送器特有

                        if (this.Status == Calibration.TestData.TestDataType.AsLeft ||
                            this.Status == Calibration.TestData.TestDataType.AsFoundAndAsLeft)
                        {
                            // Writes the as-left header with the same four fields as the other
                            // device types.
                            sb.Append(AsLeftTime.ToString("yyyy-MM-dd")).Append(":");
                            sb.Append(AsLeftHumidity).Append(":");
                            sb.Append(AsLeftTemperature).Append(":");
                            sb.Append(AsLeftStandardBit).Append(":");

                            #region For Performed

                            // Writes up and down lists per cycle only; no tap corrections are
                            // written for transmitters.
                            for (int cycle = 0; cycle < this.Cycles; cycle++)
                            {
                                string values1 = string.Empty;
                                string values2 = string.Empty;
                                for (int point = 0; point < this.CalibrationPointNum; point++)
                                {
                                    float pointUpValue = GetAsLeftCalibrationData(CalibrationPointNum, cycle)[point].ReadingValueUp;
                                    float pointDownValue = GetAsLeftCalibrationData(CalibrationPointNum, cycle)[point].ReadingValueDown;
                                    if (point == 0)
                                    {
                                        values1 = ((decimal)pointUpValue).ToString();
                                        values2 = ((decimal)pointDownValue).ToString();
                                    }
                                    else
                                    {
                                        values1 += "," + ((decimal)pointUpValue).ToString();
                                        values2 += "," + ((decimal)pointDownValue).ToString();
                                    }
                                }
                                sb.Append(values1).Append(":");//校准点上行检测数值
                                sb.Append(values2).Append(":");//校准点下行检测数值
                            }

                            #endregion For Performed
                        }
                        else if (this.Status == Calibration.TestData.TestDataType.AsFound)
                        {
                            // Writes the as-found header, used only when Status is exactly
                            // AsFound.
                            sb.Append(AsFoundTime.ToString("yyyy-MM-dd")).Append(":");
                            sb.Append(AsFoundHumidity).Append(":");
                            sb.Append(AsFoundTemperature).Append(":");
                            sb.Append(AsFoundStandardBit).Append(":");

                            #region For Performed

                            // Writes two lists per cycle from the as-found rows.
                            for (int cycle = 0; cycle < this.Cycles; cycle++)
                            {
                                string values1 = string.Empty;
                                string values2 = string.Empty;
                                for (int point = 0; point < this.CalibrationPointNum; point++)
                                {
                                    float pointUpValue = GetAsFoundCalibrationData(CalibrationPointNum, cycle)[point].ReadingValueUp;
                                    float pointDownValue = GetAsFoundCalibrationData(CalibrationPointNum, cycle)[point].ReadingValueDown;
                                    if (point == 0)
                                    {
                                        values1 = ((decimal)pointUpValue).ToString();
                                        values2 = ((decimal)pointDownValue).ToString();
                                    }
                                    else
                                    {
                                        values1 += "," + ((decimal)pointUpValue).ToString();
                                        values2 += "," + ((decimal)pointDownValue).ToString();
                                    }
                                }
                                sb.Append(values1).Append(":");//校准点上行检测数值
                                sb.Append(values2).Append(":");//校准点下行检测数值
                            }

                            #endregion For Performed
                        }
                        break;
                    }
                case UUTTypeConstant.P_IPCONVERTERS:
                    break;
            }

            // Every path appends a colon after each field, so the record always ends with one.
            return sb.ToString();
        }

        #endregion 公共方法
    }
}
