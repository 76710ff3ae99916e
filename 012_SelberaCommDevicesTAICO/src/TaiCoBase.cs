/*
 * Drives a pressure controller over a network or serial link by sending text commands through the
 * inherited SCPI device plumbing. Every constructor hands its transport to the base class and then
 * calls ConstructDefaultInfo, which fixes the name, postfix characters and execution policy.
 * Pressure reads go through OnExecute with a parsing delegate. The set-point and vent commands run
 * their own retry loops and accept a reply only when it contains "OK!". The range and model name
 * are fixed values returned without any device traffic.
 */
using System;
using System.Collections.Generic;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mechanics;
using System.Net;
using System.Net.Sockets;
using System.IO.Ports;
using Selbera.Comm.Devices.Interface;
using System.Threading;

namespace Selbera.Comm.Devices.TAICO
{
    /// <summary>
    /// 泰科系列压力控制器
    /// </summary>
    public class TaiCoBase : SCPIBaseDevice, IPressureMeasurementReadable, IPressureRangeReadable
    {
        #region 构造函数

        public TaiCoBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Runs after the base constructor, so the values set here overwrite whatever the base
            // left in Name, SN, Tag, CmdPostfixs and Policy.
            ConstructDefaultInfo();
        }
        public TaiCoBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public TaiCoBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// This overload gives the base a 9600-baud, 8N1 setting. ConstructDefaultInfo then still
        /// registers a 115200-baud default through SetDefaultDeviceCommSettings.
        /// </summary>
        public TaiCoBase(string serialPortName)
            : base(serialPortName, 
            new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None)
            )
        {
            ConstructDefaultInfo();
        }

        public TaiCoBase(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public TaiCoBase(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        #endregion

        private void ConstructDefaultInfo()
        {
            // Every constructor calls this method, so the same 115200-baud, 8-data-bit,
            // one-stop-bit, no-parity default is registered whichever overload ran.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 115200, 8, StopBits.One, Parity.None));
            this.Name = "YKQ-20-B";
            this.SN = string.Empty;
            this.Tag = new Object();
            // Sets the postfix characters to CR then LF; the subclasses leave this value as it is.
            this.CmdPostfixs = new[] { '\r', '\n' };
            // The subclasses replace this policy with one built with an extra '\r' argument.
            this.Policy = new iPolicy(500, 50, 1);
        }
        /// <summary>
        /// 获取压力值
        /// </summary>
        /// <returns>返回压力值</returns>
        public iResponse<Pressure> GetPressure()
        {
            const string GetPressureCmd = "*Ps=?";

            // The delegate looks only at the first returned line. It reports false with
            // Pressure.Empty when that line is null or empty, too short after stripping, or
            // converts to NaN.
            AnalyseReturnValueHandler<Pressure> handler = delegate(string[] returnValue, out Pressure result)
            {
                result = Pressure.Empty;
                if (!string.IsNullOrEmpty(returnValue[0]))
                {
                    // Trimming and then removing "Ps=" turns a reply such as "Ps=1013.25" into
                    // "1013.25". A bare "Ps=" or a one-character value fails the length check
                    // below.
                    string data = returnValue[0].Trim().Replace("Ps=", "");
                    if (data.Length > 1)
                    {
                        var temp1 = DataConverter.ICStringToDouble(data);
                        if (!Double.IsNaN(temp1))
                        {
                            // Readings are always taken as hPa, because no unit is read from the
                            // reply.
                            result = new Pressure(temp1, PressureUnit.hPa);
                            return true;
                        }
                    }
                }
                return false;
            };

            // OnExecute sends the command and applies the delegate to the reply. How a failed
            // parse is reported is decided in the base class.
            return OnExecute(handler, GetPressureCmd);
        }

        /// <summary>
        /// 获取设备的量程
        /// </summary>
        /// <returns>设备支持的压力量程</returns>
        public iResponse<PressureRange> GetPressureRange()
        {
            // Returns a fixed 300–1100 hPa range with an empty result list, without contacting the
            // device.
            List<iResult> results = new List<iResult>();
            PressureRange range = new PressureRange(300.0, 1100.0, PressureUnit.hPa);
            return new iResponse<PressureRange>(results, range);
        }

        /// <summary>
        /// 获取设备型号
        /// </summary>
        /// <returns>返回设备型号</returns>
        public iResponse<string> GetDevType()
        {
            // 设备不支持查询（2014-01-16）
            string devType = "YKQ-20-B";
            return new iResponse<string>(new List<iResult>(), devType); 
        }       

        /// <summary>
        /// 设定目标压力值
        /// </summary>
        /// <param name="pressure">目标压力值</param>
        /// <returns>返回设置的结果</returns>
        public iResponse SetTargetPressure(Pressure pressure)
        {
            string cmd = "SET=";
            
            // The set point is always sent in hPa, so a target of 1013 hPa becomes the command
            // "SET=1013".
            var targetPressure = pressure.ToUnit(PressureUnit.hPa).Value;

            var results = new List<iResult>();
            iErrorCode error= new iErrorCode();

            // The loop makes RetryCount + 1 attempts: with RetryCount = 2, i runs 1, 2, 3 and the
            // loop breaks after the third. RetryTimeSpan is slept only between attempts, and every
            // raw result is kept in results whether it succeeded or not.
            for (int i = 1; ; i++)
            {
                //设置压力，设置前先转换压力单位为hPa,泰科：200 压力单位hPa
                string newCmd = string.Format("{0}{1}", cmd, targetPressure);
                iResult result = base.Execute(newCmd);
                results.Add(result);

                string resultValue = string.Empty;

                // If AnalyseResult fails, the error it outputs is kept. If it succeeds but the
                // text lacks "OK!", Fault3002 replaces that error.
                if (base.AnalyseResult(out resultValue, out error, result))
                {
                    if (resultValue.Contains(SEND_SUCCESS))
                    {
                        return new iResponse(results); //--------------------------->
                    }
                    else
                    {
                        error = iErrorCode.Fault3002; //返回类型不匹配
                    }
                }

                if (i > RetryCount) //最多重试RetryCount
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            // Only the error from the last attempt is returned, together with the results of all
            // attempts.
            return new iResponse(results, error); //---------------------------->
        }

        /// <summary>
        /// 泰科压力控制器切换到压力测量
        /// </summary>
        /// <returns>响应信息</returns>
        public iResponse ChangeToPressureMeasure()
        {
            string cmd = "KILL";
            var results = new List<iResult>();
            // Sent once with no reply check; the response just wraps the raw result.
            iResult result = Execute(cmd);
            results.Add(result);            

            return new iResponse(results);
        }

        /// <summary>
        /// 泰科压力控制器进入压力排空模式
        /// </summary>
        /// <returns>响应信息</returns>
        public iResponse ChangeToVent()
        {
            // The response from switching to measurement is discarded, and its raw result is not
            // part of the list returned here.
            ChangeToPressureMeasure();

            string cmd = "VENT";
            var results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            // Follows the same retry rule as SetTargetPressure: RetryCount + 1 attempts, success
            // only on a reply containing "OK!", and the last error is returned.
            for (int i = 1; ; i++)
            {
                iResult result = base.Execute(cmd);
                results.Add(result);

                string resultValue = string.Empty;

                if (base.AnalyseResult(out resultValue, out error, result))
                {
                    if (resultValue.Contains(SEND_SUCCESS))
                    {
                        return new iResponse(results); //--------------------------->
                    }
                    else
                    {
                        error = iErrorCode.Fault3002;
                    }
                }

                if (i > RetryCount) //最多重试RetryCount
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(results, error); //---------------------------->
        }

        /// <summary>
        /// 判断设备是否存在
        /// </summary>
        /// <returns>成功找到返回true,否则返回false</returns>
        public override bool IsExist()
        {
            // The device counts as present only when a pressure read parses; any failure,
            // including an unparsable reply, yields false.
            var resp = GetPressure(); // 用读压力命令判断设备是否存在
            if (resp.IsCorrect)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matching is by substring, so any reply that contains "OK!" anywhere counts as success.
        /// </summary>
        private const string SEND_SUCCESS = "OK!";
    }
}
