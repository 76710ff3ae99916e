/*
 * Drives a programmable thermostat through SCPI-style text commands, reached over Ethernet, a
 * serial port, a settings object or an existing client. Every constructor ends by calling
 * ConstructDefaultInfo, so all instances share the same defaults for communication, retries and
 * command terminators. Commands and queries go through the base OnExecute. Query replies are
 * parsed by local handlers that read only the first reply string and turn it into a temperature, a
 * range or a process snapshot, always in Celsius. Model, serial number and version are fields cut
 * from the *IDN? reply.
 */
using System;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Common;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.DEARTO
{
    //# 程控恒温器仪器类
    [Serializable]
    public class DTL : SCPIBaseDevice
    {
        //# 构造函数 - 以太网通讯
        public DTL(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Each constructor runs this after the base constructor, so these defaults apply
            // whichever transport was chosen.
            ConstructDefaultInfo();
        }

        public DTL(IPAddress ipAddress, int port) : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        //# 构造函数 - 串口通讯
        public DTL(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        //# 构造函数 - 串口通讯
        public DTL(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            // These serial parameters are the same ones that ConstructDefaultInfo registers as the
            // device defaults: 9600 baud, 8 data bits, one stop bit, no parity.
            ConstructDefaultInfo();
        }

        //# 构造函数 - 通讯设定实例对象
        public DTL(CommSettings settings) : base(settings)
        {
            ConstructDefaultInfo();
        }

        //# 构造函数 - 通讯实例对象
        public DTL(ICommClient commInstance) : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            //# 初始化默认的通讯设置参数
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One,
                                                                       Parity.None));
            //# 设置功能指令参数
            Name = "DTL";
            SN = String.Empty;
            Tag = new object();
            Policy = new iPolicy();
            CmdPostfixs = new[] { '\n', '\r' };
            RetryCount = 2;
            RetryTimeSpan = 300;
            WaitInterval = 100;
        }

        //# 获取仪器标识
        public iResponse<string> GetInstrumentIdentify()
        {
            var cmd = "*IDN?";
            return OnExecute(cmd);
        }

        //# 仪器复位
        public iResponse ProgramReset()
        {
            var cmd = "*RST";
            return OnExecute(cmd);
        }

        //# 重写检测仪器是否存在
        public override bool IsExist()
        {
            // The device counts as present whenever the *IDN? query returns a correct response;
            // the identity text itself is not checked.
            var resp = GetInstrumentIdentify();
            return resp.IsCorrect;
        }

        //# 获取仪器版本
        public iResponse<string> GetVersion()
        {
            return GetIDN(3);
        }

        //# 获取仪器序列号
        public iResponse<string> GetSerialNumber()
        {
            return GetIDN(2);
        }

        //# 获取仪器型号
        public iResponse<string> GetDevType()
        {
            return GetIDN(1);
        }

        /// <summary>
        /// The reply is split on commas and spaces with empty pieces dropped, so "A,B C,D" gives
        /// ["A","B","C","D"] and index 2 returns "C". A field that contains a space therefore moves
        /// the later indices. An index at or past the field count throws instead of returning an
        /// error response.
        /// </summary>
        public iResponse<string> GetIDN(int index)
        {
            iResponse<string> resp = GetInstrumentIdentify();

            if (resp.IsCorrect && !string.IsNullOrWhiteSpace(resp.Result))
            {
                var split = resp.Result.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);

                return new iResponse<string>(resp.Content, split[index]);
            }

            // A failed or blank identity reply keeps the identify call's content and error code.
            return new iResponse<string>(resp.Content, resp.ErrorCode);
        }

        //# 设定目标温度
        public iResponse SetTargetTemperature(float temperature)
        {
            // The set point is formatted by DataConverter.DoubleToICString with argument 7 before
            // it is inserted into the command.
            var cmd1 = String.Format("SOURce:SPO {0}", DataConverter.DoubleToICString(temperature, 7));
            var cmd2 = String.Format("SOURce:OUTPut:STAT RUN");
            // The set point is sent before output is switched to RUN, so setting a target also
            // starts control at the new value.
            return OnExecute(cmd1, cmd2);
        }

        //# 获取设定温度
        public iResponse<Temperature> GetTargetTemperature()
        {
            var cmd = "SOURce:SPO?";
            return InnerGetTemperature(cmd);
        }

        //# 获取温控器当前状态的全部信息
        public iResponse<TemperatureControllerProcessValue> GetControllerInfo()
        {
            var cmd1 = "SOURce:OUTPut:STAT?";
            var cmd2 = "SOURce:DATA?";
            var cmd3 = "SOURce:FLUCtuation:TEMPture?";
            return InnerGetCurrentControlData(cmd1, cmd2, cmd3);
        }


        //# 获取温控器的温度设定范围
        public iResponse<TemperatureRange> GetControllerTemperatureRange()
        {
            var cmd = "SOURce:RANGe?";
            return InnerGetControllerTemperatureRange(cmd);
        }

        //# 设定温度测量状态
        public iResponse SetMeasureState()
        {
            // Switches output to STBY, which is the counterpart of the RUN state sent by
            // SetTargetTemperature.
            var cmd = "SOURce:OUTPut:STAT STBY";
            return OnExecute(cmd);
        }

        //# 控温参数设定
        public iResponse SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
        {
            // StabilityDurationTime is inserted with String.Format's default formatting, which
            // uses the current culture.
            var cmd = String.Format("SOURce:FLUCtuation:MINUte {0}", settings.StabilityDurationTime);
            return OnExecute(cmd);
        }

        public Unit GetTemperatureUnit()
        {
            // Always returns Celsius without querying the device, which matches the unit every
            // parsing handler assigns.
            return TemperatureUnit.C;
        }

        private iResponse<Temperature> InnerGetTemperature(string cmd)
        {
            AnalyseReturnValueHandler<Temperature> handler = (string[] returnValue, out Temperature range) =>
            {
                // Split always returns at least one element, so the length check below always
                // passes and only a failed number parse leads to the failure path.
                var split = returnValue[0].Split(new[] { ',' });

                if (split.Length >= 1)
                {
                    Unit unit = TemperatureUnit.C;
                    double value;
                    if (iAnalyzer.ICStringToDouble(split[0], out value))
                    {
                        range = new Temperature(value, unit);
                        return true;
                    }
                }
                // On failure the out value is the default Temperature and false is returned.
                range = default(Temperature);
                return false;
            };

            return OnExecute(handler, cmd);
        }

        private iResponse<TemperatureControllerProcessValue> InnerGetCurrentControlData(params string[] cmds)
        {
            AnalyseReturnValueHandler<TemperatureControllerProcessValue> handler =
                (string[] returnValue, out TemperatureControllerProcessValue controllerProcessValue) =>
                {
                    // Only the first reply string is read, and it is expected as
                    // state;measured;fluctuation. For example, "run;25.01;0.02" gives Runing,
                    // 25.01 °C measured and 0.02 °C difference.
                    var split = returnValue[0].Split(new[] { ';' });

                    // Created before any check so the out parameter is always assigned, even when
                    // false is returned.
                    controllerProcessValue = new TemperatureControllerProcessValue();

                    if (split.Length >= 3)
                    {
                        Unit unit = TemperatureUnit.C;
                        double v1, v2;

                        if (iAnalyzer.ICStringToDouble(split[1], out v1) &&
                            iAnalyzer.ICStringToDouble(split[2], out v2))
                        {
                            controllerProcessValue.MeasureTemperature = new Temperature(v1, unit);
                            // The comparison ignores case, and any state other than RUN maps to
                            // Off.
                            controllerProcessValue.ControlState = split[0].ToUpper() == "RUN"
                                                                      ? ControllingTemperatureState.Runing
                                                                      : ControllingTemperatureState.Off;
                            controllerProcessValue.DiffTemperature = new Temperature(v2, unit);
                            return true;
                        }
                    }
                    return false;
                };

            return OnExecute(handler, cmds);
        }

        private iResponse<TemperatureRange> InnerGetControllerTemperatureRange(string cmd)
        {
            AnalyseReturnValueHandler<TemperatureRange> handler = (string[] returnValue, out TemperatureRange tempRange) =>
            {
                // The range is read as low~high. For example, "-40~150" gives a range from -40 °C
                // to 150 °C.
                var split = returnValue[0].Split(new[] { '~' });
                // TemperatureRange.Empty is the out value whenever fewer than two parts are found
                // or either bound fails to parse.
                tempRange = TemperatureRange.Empty;

                if (split.Length >= 2)
                {
                    Unit unit = TemperatureUnit.C;
                    double lv, hi;
                    if (iAnalyzer.ICStringToDouble(split[0], out lv) && iAnalyzer.ICStringToDouble(split[1], out hi))
                    {
                        tempRange = new TemperatureRange(lv, hi, unit);
                        return true;
                    }
                }
                return false;
            };

            return OnExecute(handler, cmd);
        }
    }
}
