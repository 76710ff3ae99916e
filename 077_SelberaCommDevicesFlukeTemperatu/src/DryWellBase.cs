/*
 * Adds high-limit control for dry-well models to the Fluke controller base. SetHighLimit checks
 * the request, chooses C or F, cuts the value to a whole number, sends a unit command and then
 * "hl=<value>", and confirms the result through GetHighLimit. GetHighLimit reads the number with
 * "hl" and the unit with a separate query, then combines them. All command results from every step
 * are gathered into one response.
 */
using System;
using System.Collections.Generic;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.FlukeTemperatureController.Base;
using Selbera.Domain.Thermology;
using Selbera.Domain.DataProcessing;

namespace Selbera.Comm.Devices.FlukeTemperatureController
{
    /// <summary>
    /// 干体炉
    /// </summary>
    public abstract class DryWellBase : FlukeTemperatureControllerBase
    {
        #region 构造函数

        /// <summary>
        /// Each constructor only passes its arguments to FlukeTemperatureControllerBase and does no
        /// setup of its own.
        /// </summary>
        public DryWellBase(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public DryWellBase(string serialPortName)
            : base(serialPortName)
        {
        }

        public DryWellBase(CommSettings settings)
            : base(settings)
        {

        }

        public DryWellBase(ICommClient commInstance)
            : base(commInstance)
        {

        }

        #endregion

        #region 设置上限温度

        /// <summary>
        /// 设置上限温度
        /// </summary>
        /// <param name="highLimit"></param>
        /// <returns></returns>
        public iResponse SetHighLimit(Temperature highLimit)
        {
            // An empty input returns Fault4000 with this list still empty, because no command has
            // been sent yet.
            var cmds = new List<iResult>();

            //空对象验证
            if (Temperature.IsEmpty(highLimit))
                return new iResponse(cmds, iErrorCode.Fault4000);

            //温度单位转换
            var temperature = highLimit;
            // After this step the cast below truncates toward zero, so 150.9 becomes 150 and -10.7
            // becomes -10.
            if (highLimit.Unit != TemperatureUnit.C && highLimit.Unit != TemperatureUnit.F)
                temperature = highLimit.ToUnit(TemperatureUnit.C);

            //温度值取整
            temperature.Value = (int)temperature.Value;

            //设置温度单位指令
            if (temperature.Unit == TemperatureUnit.C)
                cmds.Add(Execute(ModeUnitClass.C));
            else if (temperature.Unit == TemperatureUnit.F)
                cmds.Add(Execute(ModeUnitClass.F));

            //设置指令
            cmds.Add(Execute("hl=" + temperature.Value));

            //读取
            var response = GetHighLimit();
            // The readback's commands are kept even when it fails. Success needs the read
            // Temperature to equal the truncated target under Temperature's == operator; anything
            // else gives Fault5000.
            cmds.AddRange(response.Content);

            //比较
            if (temperature == response.Result)
                return new iResponse(cmds);
            else
                return new iResponse(cmds, iErrorCode.Fault5000);
        }

        #endregion

        #region 获取温度上限

        /// <summary>
        /// 获取温度上限
        /// </summary>
        /// <returns></returns>
        public iResponse<Temperature> GetHighLimit()
        {
            // Holds the results of both reads: the limit value and the unit.
            var cmds = new List<iResult>();

            //设置读取指令
            var handle1 = new AnalyseReturnValueHandler_Fluke<double>((string returnValue, out double result, out iErrorCode errorCode) =>
                {
                    result = double.NaN;
                    errorCode = iErrorCode.Empty;
                    // A reply that does not start with "hl:" is rejected with Fault2002 before any
                    // parsing.
                    if (!returnValue.StartsWith("hl:"))
                    {
                        errorCode = iErrorCode.Fault2002;
                        return false;
                    }

                    // A reply such as "hl: 150" leaves "150". A remainder that fails
                    // ICStringToDouble gives Fault2003.
                    var resStr = returnValue.Replace("hl:", "").Trim();

                    double val = double.NaN;
                    if (!DataConverter.ICStringToDouble(resStr, out val))
                    {
                        errorCode = iErrorCode.Fault2003;
                        return false;
                    }

                    result = val;

                    return true;
                });


            // OnExecute sends "hl" and runs the handler on the reply. If this fails, the method
            // returns at once and the unit is never read.
            var response1 = OnExecute(handle1, "hl");
            cmds.AddRange(response1.Content);

            if (!response1.IsCorrect)
                return new iResponse<Temperature>(cmds, response1.ErrorCode);


            //读取温度单位
            var response2 = GetTemperatureUnit();
            // The limit reply holds only a number, so the unit comes from GetTemperatureUnit. If
            // that query fails, its error code is passed on.
            cmds.AddRange(response2.Content);

            if (!response2.IsCorrect)
                return new iResponse<Temperature>(cmds, response2.ErrorCode);


            //返回值
            var temperature = new Temperature(response1.Result, response2.Result);
            // The number from the first read and the unit from the second together make the
            // returned Temperature.
            return new iResponse<Temperature>(cmds, temperature);
        }

        #endregion
    }
}
