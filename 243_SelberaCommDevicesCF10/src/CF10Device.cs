/*
 * Drives a serial-attached channel switching unit by building four-character text commands,
 * appending a two-character checksum and sending them through the base class's Execute.
 * SetChannel, SetDirection and SetLine share one pattern: build the command, run it through
 * CheckSum, then send it up to three times with a 300 ms pause between attempts, judging each
 * reply with IsNullOrEmptyData0. CurrChannel is the shared state. SetChannel changes it only after
 * an acknowledged reply, and NextChannel and UpperChannel step from it. Every constructor finishes
 * with ConstructDefaultInfo, so every instance gets the same defaults: 9600, 7, one stop bit and
 * even parity, with a line feed as end-of-frame.
 */
using System;
using System.Collections.Generic;
using Selbera.Comm.Core;
using System.IO.Ports;
using Selbera.Comm.Commander;
using System.Threading;

namespace Selbera.Comm.Devices.CF10
{
    public class CF10Device : BaseDevice
    {
        public CF10Device(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            // Runs after the base constructor, so these defaults replace whatever the base set up,
            // whichever constructor was used.
            this.ConstructDefaultInfo();
        }

        public CF10Device(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 7, StopBits.One, Parity.Even))
        {
            this.ConstructDefaultInfo();
        }

        public CF10Device(CommSettings settings)
            : base(settings)
        {
            this.ConstructDefaultInfo();
        }

        public CF10Device(ICommClient commInstance)
            : base(commInstance)
        {
            this.ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 7, StopBits.One, Parity.Even));
            this.Name = "CF10Device";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy();
            // Sets the line feed as the policy's only end-of-frame character.
            Policy.Eof = new char[] { '\n' };
            this.CurrChannel = 0;
        }

        /// <summary>
        /// 当前通道
        /// </summary>
        public int CurrChannel { get; set; }

        #region 命令定义
        /// <summary>
        /// 置通道开关命令
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private string SwitchGoCommand(int p)
        {
            char[] code;
            // Channel 0 sends the same 0x33 0x33 pair as SwitchTestCommand. Any other p puts 0x2F
            // + p in the third position, so p = 1 gives 0x30 and p = 10 gives 0x39. The fourth
            // character is always 0x30.
            if (p == 0)
                code = new char[] { 'a', 'd', (char)0x33, (char)0x33 };
            else
                code = new char[] { 'a', 'd', (char)(0x2F + p), (char)(0x30) };
            return new string(code);
        }

        /// <summary>
        /// 测试开关命令
        /// </summary>
        /// <returns></returns>
        private string SwitchTestCommand()
        {
            return new string(new char[] { 'a', 'd', (char)0x33, (char)0x33 });
        }

        /// <summary>
        /// 测试对通、反通命令
        /// </summary>
        /// <returns></returns>
        private string DTongTestCommand(bool bFX)
        {
            char[] code;
            if (bFX)
                code = new char[] { 'a', 'd', (char)0x24, (char)0x24 };
            else
                code = new char[] { 'a', 'd', (char)0x25, (char)0x25 };
            return new string(code);
        }

        /// <summary>
        /// 线缆换向
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        private string RevereCommand(bool b)
        {
            char[] code;
            if (b)
                code = new char[] { 'a', 'd', (char)0x22, (char)0x22 };
            else
                code = new char[] { 'a', 'd', (char)0x23, (char)0x23 };
            return new string(code);
        }
        #endregion

        #region IDevice 成员
        public override string GetSN()
        {
            // Returns Name, the same value as GetName, not the SN field.
            return this.Name;
        }

        public override string GetName()
        {
            return this.Name;
        }
        #endregion

        #region ICF10 成员
        /// <summary>
        /// 确认连接是否存在
        /// </summary>
        /// <returns></returns>
        public virtual bool IsExist()
        {
            // Probes the link by selecting channel 0. On success this also resets CurrChannel to
            // 0.
            iResponse<int> resp = this.SetChannel(0);

            if (resp.IsCorrect)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 设置通道
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public iResponse<int> SetChannel(int p)
        {
            string cmdstr = SwitchGoCommand(p);
            // The four command characters gain two checksum characters, so six characters go out.
            cmdstr = CheckSum(cmdstr);

            List<iResult> results = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();
            // At most three attempts. The loop ends at the first acknowledged reply.
            for (int i = 0; i < 3; i++)
            {
                iResult result = this.Execute(new iTextCommand(cmdstr));
                results.Add(result);
                errorcode = IsNullOrEmptyData0(result, errorcode);
                if (errorcode.IsEmpty())
                {
                    // CurrChannel changes only here, after an acknowledged reply, so a failed
                    // SetChannel keeps the previous channel.
                    this.CurrChannel = p;
                    return new iResponse<int>(results, p);
                }

                // No pause follows the third attempt, so a complete failure costs two 300 ms waits
                // on top of the three exchanges.
                if (i < 2)
                    Thread.Sleep(300);
            }
            // Returns the results from all three attempts, together with the error code from the
            // last one.
            return new iResponse<int>(results, errorcode);

        }

        /// <summary>
        /// 当前通道加1
        /// </summary>
        /// <returns></returns>
        public iResponse<int> NextChannel()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();
            int p = this.CurrChannel + 1;
            // Stepping up from 31 gives 32, which is refused with Fault4000 and an empty results
            // list, so nothing is sent. Channels therefore top out at 31.
            if (p == 32)
            {
                errorcode = iErrorCode.Fault4000;
                return new iResponse<int>(results, errorcode);
            }
            else
                return this.SetChannel(p);

        }

        /// <summary>
        ///  当前通道减1
        /// </summary>
        /// <returns></returns>
        public iResponse<int> UpperChannel()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();
            int p = this.CurrChannel - 1;
            // Stepping down from 1 gives 0, which is refused, so this method cannot reach channel
            // 0. SetChannel(0) or IsExist can.
            if (p <= 0)
            {
                errorcode = iErrorCode.Fault4000;
                return new iResponse<int>(results, errorcode);
            }
            else
                return this.SetChannel(p);
        }

        /// <summary>
        /// 读取当前通道
        /// </summary>
        /// <returns></returns>
        public int ReadChannel()
        {
            // A value outside 0..32 is reset to 0, and -1 is returned once as the signal.
            if (this.CurrChannel > 32 || this.CurrChannel < 0)
            {
                this.CurrChannel = 0;
                return -1;
            }
            else
                return this.CurrChannel;
        }

        /// <summary>
        /// 改变当前通道的方向
        /// </summary>
        /// <param name="bF"></param>
        /// <returns></returns>
        public iResponse<int> SetDirection(bool bF)
        {
            string cmdstr = DTongTestCommand(bF);
            cmdstr = CheckSum(cmdstr);
            List<iResult> results = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();
            for (int i = 0; i < 3; i++)
            {
                iResult result = this.Execute(new iTextCommand(cmdstr));
                results.Add(result);
                errorcode = IsNullOrEmptyData0(result, errorcode);
                if (errorcode.IsEmpty())
                {
                    // Success returns 0 as the value. CurrChannel is not touched by direction or
                    // line commands.
                    return new iResponse<int>(results, 0);
                }
                if (i < 2)
                    Thread.Sleep(300);
            }

            return new iResponse<int>(results, errorcode);
        }

        /// <summary>
        /// 设置线缆换向
        /// </summary>
        /// <param name="bX"></param>
        /// <returns></returns>
        public iResponse<int> SetLine(bool bX)
        {
            // True selects the 0x22 pair and false the 0x23 pair. The retry and reply handling
            // match SetChannel.
            string cmdstr = RevereCommand(bX);
            cmdstr = CheckSum(cmdstr);
            List<iResult> results = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();
            for (int i = 0; i < 3; i++)
            {
                iResult result = this.Execute(new iTextCommand(cmdstr));
                results.Add(result);
                errorcode = IsNullOrEmptyData0(result, errorcode);
                if (errorcode.IsEmpty())
                {
                    return new iResponse<int>(results, 0);
                }
                if (i < 2)
                    Thread.Sleep(300);
            }

            return new iResponse<int>(results, errorcode);
        }

        /// <summary>
        /// 校验
        /// </summary>
        /// <param name="commandstr"></param>
        /// <returns></returns>
        private string CheckSum(string commandstr)
        {
            int intsum = 0;
            string strout = "";
            string strin = "";
            if (commandstr.Length > 0)
            {
                char[] b = commandstr.ToCharArray();
                foreach (char c in b)
                {
                    // Each character adds its numeric code. For "ad" followed by 0x33 0x33 the sum
                    // is 97 + 100 + 51 + 51 = 299.
                    intsum += c;
                }
            }

            // Four hex digits give the sum as 16 bits. Because ConvertHex keeps only the last four
            // digits, sums above 0xFFFF wrap. For 299 the result is "012B".
            strout = ConvertHex(intsum.ToString(), 4);
            string cs1, cs2;
            cs1 = strout.Substring(0, 2);
            cs2 = strout.Substring(strout.Length - 2, 2);
            // Each pair of hex digits is parsed back to a number and cast to a char. For 299 that
            // yields 0x01 and 0x2B, the high and low bytes of the sum.
            cs1 = ((char)Convert.ToInt16(cs1, 16)).ToString(); ;
            cs2 = ((char)Convert.ToInt16(cs2, 16)).ToString();
            strin = cs1 + cs2;
            // The checksum characters go after the command, so "ad33" becomes "ad33" + (char)0x01
            // + "+".
            commandstr += strin;
            return commandstr;
        }

        private string ConvertHex(string value, int chang)
        {
            string rt = string.Empty;
            try
            {
                // Builds hex by repeated division: each remainder mod 16 becomes one digit,
                // prepended to rt. Tracing 299: remainder 11 gives "B" and 18 is carried,
                // remainder 2 gives "2B" and 1 is carried, and the loop stops below 16.
                while (ulong.Parse(value) >= 16)
                {
                    ulong num1 = ulong.Parse(value);
                    rt = this.GetHexChar((num1 % 16).ToString()) + rt;
                    value = Math.Floor(Convert.ToDouble(num1 / 16)).ToString();
                }
                // The final quotient, below 16, becomes the leading digit. For 299 that gives
                // "12B".
                rt = this.GetHexChar(value) + rt;
                if (rt.Length < chang)
                {
                    // Short results are zero-padded on the left, and long ones keep only their
                    // rightmost chang digits.
                    rt = rt.PadLeft(chang, '0');
                }
                else
                    if (rt.Length > chang)
                {
                    rt = rt.Substring(rt.Length - chang, chang);
                }
            }
            catch
            {
                // Any parse failure, such as a non-numeric or negative value, yields "FFFF".
                rt = "FFFF";
            }
            return rt;
        }

        private string GetHexChar(string value)
        {
            string rt;
            // Maps decimal remainder strings "10" to "15" onto "A" to "F". Values 0 to 9 pass
            // through unchanged as their own digit.
            switch (value)
            {
                case "10":
                    rt = "A";
                    break;
                case "11":
                    rt = "B";
                    break;
                case "12":
                    rt = "C";
                    break;
                case "13":
                    rt = "D";
                    break;
                case "14":
                    rt = "E";
                    break;
                case "15":
                    rt = "F";
                    break;
                default:
                    rt = value;
                    break;
            }
            return rt;
        }

        /// <summary>
        /// The incoming errCode is never read. Only the returned value matters to callers.
        /// </summary>
        private iErrorCode IsNullOrEmptyData0(iResult result, iErrorCode errCode)
        {

            // The unit acknowledges with a reply whose first byte is 0x41. Any other first byte
            // gives Fault3001, and an empty reply gives Fault3002. Otherwise an empty code is
            // returned.
            if (result.Data.Length != 0)
            {
                if (result.Data[0].Equals(0x41))
                {
                    return new iErrorCode();
                }
                else
                {
                    errCode = iErrorCode.Fault3001;
                    return errCode;
                }
            }
            else
            {
                errCode = iErrorCode.Fault3002;
                return errCode;
            }
        }
        #endregion
    }
}
