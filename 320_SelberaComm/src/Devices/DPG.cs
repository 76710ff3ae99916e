/*
 * Declares two device classes built on DPGTradCalBase. DPG adds no commands of its own. Instead it
 * exposes three variant objects, ConST211V01, ConST211HV02 and DPGMV03, each created on first use
 * around this object's CommInstance, so all of them use one connection, and creation is guarded by
 * one shared lock. DPG4 sets its own name and recognizes its device from the version reply. It
 * also adds two read queries, pressure range and temperature, which follow one pattern: send a
 * command, check the reply with AnalyseResult, parse its fields, and retry after RetryTimeSpan
 * until RetryCount is used up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Core;
using Selbera.Comm.Data.DPG;
using Selbera.Comm.Data.Common;
using System.Threading;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Digital Pressure Gauge
    /// </summary>
    [Serializable]
    public class DPG : DPGTradCalBase
    {
        #region 公共构造函数
        /// <summary>
        /// DPG's constructors only forward to the base; unlike DPG4 and the variant classes, they
        /// assign no Name.
        /// </summary>
        public DPG(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public DPG(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
        }

        public DPG(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public DPG(String serialPortName)
            : base(serialPortName)
        {
        }

        public DPG(CommSettings settings)
            : base(settings)
        {
        }

        public DPG(ICommClient commInstance)
            : base(commInstance)
        {
        }

        #endregion

        #region 属性
        /// <summary>
        /// Lazy Load Instance
        /// </summary>
        private ConST211V01 _V01;
        /// <summary>
        /// Get the Oldest Version Instance
        /// </summary>
        public ConST211V01 Version01
        {
            // Builds a ConST211V01 over this object's CommInstance the first time it is read.
            // Commands sent through Version01 therefore use this DPG's connection, and later reads
            // return the same instance.
            get
            {
                // The unlocked check lets reads after creation skip the lock. The second check
                // inside the lock stops two threads that both saw null from each creating an
                // instance.
                if (_V01 == null)
                {
                    // _VerLock is set by a field initializer, so it exists before any getter runs;
                    // all three version properties lock on it.
                    lock (_VerLock)
                    {
                        if (_V01 == null) _V01 = new ConST211V01(base.CommInstance);
                    }
                }
                return _V01;
            }
        }
        /// <summary>
        /// Cache for Version02, filled on first read in the same way as _V01.
        /// </summary>
        private ConST211HV02 _V02;
        /// <summary>
        /// Get the v0.2 instance
        /// </summary>
        public ConST211HV02 Version02
        {
            get
            {
                if (_V02 == null)
                {
                    lock (_VerLock)
                    {
                        if (_V02 == null) _V02 = new ConST211HV02(base.CommInstance);
                    }
                }
                return _V02;
            }
        }
        /// <summary>
        /// Cache for Version03; its getter wraps the shared CommInstance in a DPGMV03.
        /// </summary>
        private DPGMV03 _V03;
        /// <summary>
        /// Get the v0.3 instance
        /// </summary>
        public DPGMV03 Version03
        {
            get
            {
                if (_V03 == null)
                {
                    lock (_VerLock)
                    {
                        if (_V03 == null) _V03 = new DPGMV03(base.CommInstance);
                    }
                }
                return _V03;
            }
        }
        /// <summary>
        /// Multi-Thread Locker
        /// </summary>
        private Object _VerLock = new Object();

        #endregion
    }

    /// <summary>
    /// A standalone device class with its own version check and two queries: ORAN reads the
    /// pressure range and OTEMP reads the temperature.
    /// </summary>
    public class DPG4:DPGTradCalBase
    {
        #region 构造函数
        public DPG4(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public DPG4(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public DPG4(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public DPG4(String serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }

        public DPG4(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public DPG4(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        #endregion

        #region 默认设置
        private void ConstructDefaultInfo()
        {
            // This name differs from both the class name and the strings IsDpg4 searches for.
            base.Name = "ConST218A";
        }

        #endregion

        #region 公共接口
        public override bool IsExist()
        {
            // Reports the device as present only when the version query succeeds and IsDpg4
            // accepts the returned string. A failed query and a non-matching string both give
            // false, and the caller cannot tell which happened.
            iResponse<String> result = base.GetVersion();
            if (result.IsCorrect)
            {
                if (IsDpg4(result.Result))
                {
                    return true;
                }
                else return false;
            }
            return false;
        }

        public Boolean IsDpg4(String versionPrefix)
        {
            // Both spellings are checked because "DPG V04" does not contain "DPG V4". The match
            // ignores case, so "dpg v4.1" also passes.
            if (versionPrefix.ToUpper().Contains("DPG V4") || versionPrefix.ToUpper().Contains("DPG V04"))
            {
                return true;
            }
            else return false;
        }
        /// <summary>
        /// 获取压力量程
        /// </summary>
        /// <returns>压力量程（下限、上限与压力单位）</returns>
        public iResponse<PressureRange> GetPressureRange()
        {
            String cmd = "ORAN";
            List<iResult> results = new List<iResult>();
            String[] results2;
            iErrorCode code = new iErrorCode();
            PressureRange result = new PressureRange();
            // Makes up to RetryCount + 1 attempts and keeps every raw reply in results, so the
            // response carries the whole exchange. With RetryCount 2 that is three sends and two
            // sleeps, because the loop breaks before sleeping after the last attempt.
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result2 = Execute(RWMark.Read, cmd);
                results.Add(result2);
                // On success, results2 holds the reply fields; the first two are read below as the
                // two range values.
                if (AnalyseResult(out results2, out code, result2, cmd, 5, 3, 2))
                {
                    bool isCorrect = true;
                    string rangeLower = string.Empty;
                    string rangeUpper = string.Empty;
                    string unitStr = string.Empty;
                    // Splits the first field at its first character that is not a digit, space,
                    // point or minus sign, so "-1.000bar" gives number "-1.000" and unit "bar". A
                    // field with no such character leaves both strings empty.
                    for (int j = 0; j < results2[0].Length; j++)
                    {
                        if (!((results2[0][j] >= '0' && results2[0][j] <= '9') || results2[0][j] == ' ' || results2[0][j] == '.' || results2[0][j] == '-'))
                        {
                            rangeLower = results2[0].Substring(0, j);
                            unitStr = results2[0].Substring(j, results2[0].Length - j);
                            break;
                        }
                    }
                    for (int j = 0; j < results2[1].Length; j++)
                    {
                        if (!((results2[1][j] >= '0' && results2[1][j] <= '9') || results2[1][j] == ' ' || results2[1][j] == '.' || results2[1][j] == '-'))
                        {
                            rangeUpper = results2[1].Substring(0, j);
                            // The unit on the second field must equal the first field's unit
                            // exactly, including case, or the reply is rejected.
                            if (!unitStr.Equals(results2[1].Substring(j, results2[1].Length - j))) isCorrect = false;
                            break;
                        }
                    }
                    double _upper = double.NaN;
                    double _lower = double.NaN;
                    // Both numbers must parse. The || short-circuits, so the second number is not
                    // tried once the first fails.
                    if (!iAnalyzer.ICStringToDouble(rangeLower, out _upper) || !iAnalyzer.ICStringToDouble(rangeUpper, out _lower)) isCorrect = false;
                    Unit unit = PressureUnit.Parse(unitStr);
                    // A unit string that PressureUnit.Parse does not recognize rejects the reply.
                    if (unit == PressureUnit.unknown) isCorrect = false;
                    // The range is built even when a check failed, so the final failure response
                    // still carries the last parsed values.
                    result = new PressureRange(_upper, _lower, unit);
                    // A reply rejected here is recorded as Fault3001 and retried. When
                    // AnalyseResult itself fails, the code it set is kept instead.
                    if (isCorrect) return new iResponse<PressureRange>(results, result);
                    else code = iErrorCode.Fault3001;
                }
                if (i >= RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            // Reached only when every attempt failed. code comes from the last attempt, and result
            // stays a default PressureRange if no reply got past AnalyseResult.
            return new iResponse<PressureRange>(results, code, result);
        }
        /// <summary>
        /// 获取温度
        /// </summary>
        /// <returns>温度（摄氏度）</returns>
        public iResponse<global::Selbera.Domain.Thermology.Temperature> GetTemperature()//查询温度
        {
            List<iResult> results = new List<iResult>();
            String[] results2;
            iErrorCode code = new iErrorCode();
            String cmd = "OTEMP";
            // Same retry and reply-collecting pattern as GetPressureRange, but only the first
            // reply field is read.
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = Execute(RWMark.Read, cmd);
                results.Add(result);
                if (AnalyseResult(out results2, out code, result, cmd, 4, 3, 1))
                {
                    bool isCorrect = true;
                    Double temperatureValue = Double.NaN;
                    // If the whole field does not parse, its last character is dropped and parsing
                    // is tried again. A number followed by one extra character is therefore still
                    // accepted.
                    if (!iAnalyzer.ICStringToDouble(results2[0], out temperatureValue))
                    {
                        if (!iAnalyzer.ICStringToDouble(results2[0].Substring(0, results2[0].Length - 1), out temperatureValue))
                            isCorrect = false;
                    }
                    // The value is always taken as degrees Celsius, whatever character was
                    // stripped.
                    if (isCorrect) return new iResponse<Temperature>(results, new Temperature(temperatureValue, TemperatureUnit.C));
                    else code = iErrorCode.Fault3001;
                }
                if (i >= RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            // The failure response carries the raw replies and the last code but no temperature.
            return new iResponse<Temperature>(results, code);
        }


        #endregion
    }
}
