/*
 * Builds ASCII command frames for a SHIMAX device reached over serial or Ethernet, sends them
 * through the inherited Execute, and checks the replies. Every constructor ends in
 * ConstructDefaultInfo, which registers 9600-8-N-1 defaults and switches the channel to ASCII
 * encoding. A frame is the start character, the station address, a fixed "1", R or W, a four-digit
 * hex command code, the data text and the end character. After that come a two-digit XOR checksum
 * and a carriage return. ResolveDataStr checks the same framing and checksum on a reply and
 * extracts its value, while OnExecute and OnExecuteCheckError serialize each exchange under
 * ExecuteLock and retry it. The _IsATT flag picks the delimiters for both building and parsing, so
 * it must match the mode the device is in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices.SHIMAX.Base
{
    /// <summary>
    /// 设备基类
    /// </summary>
    public class SHIMAX_Base : BaseDevice
    {
        /// <summary>
        /// 是否为ATT读写方式（默认为ATT方式；设置为ANSII方式如需强制指定）
        /// </summary>
        public bool _IsATT = true;

        /// <summary>
        /// 设备站号
        /// </summary>
        protected string _DeviceAddress = "01";

        #region 构造函数

        /// <summary>
        /// 构造函数（以太网）
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="isConnectionOriented"></param>
        public SHIMAX_Base(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            //执行初始化
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数（面向连接的以太网）
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        public SHIMAX_Base(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            //执行初始化
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数（串口）
        /// </summary>
        /// <param name="serialPortName"></param>
        /// <param name="baudrate"></param>
        /// <param name="databits"></param>
        /// <param name="stopBits"></param>
        /// <param name="parity"></param>
        public SHIMAX_Base(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            //执行初始化
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数（串口）
        /// </summary>
        /// <param name="serialPortName">serialPortName</param>
        public SHIMAX_Base(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            //执行初始化
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数（传入CommSettings）
        /// </summary>
        /// <param name="settings"></param>
        public SHIMAX_Base(CommSettings settings)
            : base(settings)
        {
            // As in every other constructor, ConstructDefaultInfo runs after base setup, so the
            // ASCII encoding it sets replaces whatever encoding the passed settings carried.
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commInstance"></param>
        public SHIMAX_Base(ICommClient commInstance)
            : base(commInstance)
        {
            this.ConstructDefaultInfo();
        }

        #endregion

        #region 基础信息

        /// <summary>
        /// 执行初始化
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers 9600 baud, 8 data bits, one stop bit and no parity as this device's
            // default serial settings.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true,
                9600, 8, StopBits.One, Parity.None));

            this.Name = "SHIMAX";

            // The encoding is changed on the existing settings object and then reapplied through
            // SetCommSettings so the open channel actually uses ASCII.
            this.CommInstance.Settings.Encoding = Encoding.ASCII;
            this.CommInstance.SetCommSettings(this.CommInstance.Settings);
        }

        /// <summary>
        /// 激光器开始符号
        /// </summary>
        public char StartCharacter
        {
            get
            {
                // ATT mode frames start with '@'; otherwise the STX control character (0x02) is
                // used, and ResolveDataStr relies on the matching end character.
                return _IsATT ? '@' : (char)2;
            }
        }

        /// <summary>
        /// 激光器结束符号
        /// </summary>
        public char EndCharacter
        {
            get
            {
                // ATT mode frames end with ':'; otherwise ETX (0x03). The checksum range in both
                // builder and parser runs up to and including this character.
                return _IsATT ? ':' : (char)3;
            }
        }
        #endregion

        #region 数据处理
        /// <summary>
        /// 指定数量和数值-->ASCII字节组
        /// </summary>
        /// <param name="isRead"></param>
        /// <param name="count">个数</param>
        /// <param name="data">数值</param>
        /// <returns></returns>
        public byte[] GetDataBytes(bool isRead, byte count, short data)
        {

            // A read request sends only the item count minus one as hex, e.g. count 1 gives "0";
            // "x1" is a minimum width, so count 17 gives "10".
            if (isRead)
            {
                return Encoding.ASCII.GetBytes((count - 1).ToString("x1"));
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append((count - 1).ToString("x1"));
                sb.Append(',');
                // Written values are four hex digits; a negative short prints its 16-bit two's
                // complement, so -1 becomes "ffff" before upper-casing. Example: count 1, data 500
                // gives "0,01F4".
                sb.Append(data.ToString("x4"));
                return Encoding.ASCII.GetBytes(sb.ToString().ToUpper());
            }
        }

        /// <summary>
        /// 数据字符串 --> ASCII字节组
        /// </summary>
        /// <param name="isRead"></param>
        /// <param name="cmdCode"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte[] GetCommandStr(bool isRead, ushort cmdCode, byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(StartCharacter);
            sb.Append(_DeviceAddress);
            // A literal "1" always sits between the address and the R/W letter in every frame
            // built here.
            sb.Append("1");
            sb.Append(isRead ? "R" : "W");
            // Example: command code 0x0102 becomes "0102"; X4 pads to four upper-case digits.
            sb.Append(cmdCode.ToString("X4").ToUpper());//命令十六进制文本
            // The caller's data bytes are inserted as ASCII text, typically the output of
            // GetDataBytes.
            sb.Append(Encoding.ASCII.GetString(data, 0, data.Length));
            sb.Append(EndCharacter);

            //计算校验码
            byte[] cmdCodeAndData = Encoding.ASCII.GetBytes(sb.ToString().ToUpper());
            byte jyb = 0;
            int i = 0;
            // Starting at index 1 skips the start character, so the XOR covers the address through
            // the end character inclusive, the same span ResolveDataStr checks on replies.
            for (int j = 1; j < cmdCodeAndData.Length; j++)//计算cmdCodeAndData异或
            {
                i = i ^ cmdCodeAndData[j];
            }
            jyb = (byte)(i);
            // The XOR byte is written as two upper-case hex digits, e.g. 0x5A as "5A", followed by
            // a carriage return.
            sb.Append(jyb.ToString("X2").ToUpper());
            sb.Append('\r');

            // Upper-casing does not touch the STX/ETX delimiters of non-ATT mode, so the frame
            // bytes match the checksum computed above.
            return Encoding.ASCII.GetBytes(sb.ToString().ToUpper());
        }

        /// <summary>
        /// 命令码 --> ASCII字节组
        /// </summary>
        /// <param name="isRead"></param>
        /// <param name="cmdCode"></param>
        /// <returns></returns>
        public byte[] GetCommandStr(bool isRead, ushort cmdCode)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(StartCharacter);
            sb.Append(_DeviceAddress);
            sb.Append("1");
            sb.Append(isRead ? "R" : "W");
            sb.Append(cmdCode.ToString("X4").ToUpper());//命令十六进制文本
            // Uses GetDataBytes with one item and value 0, giving "0" for a read and "0,0000" for
            // a write. Example read frame in ATT mode with address "01" and code 0x0102 is
            // "@011R01020:" plus checksum and CR.
            sb.Append(Encoding.ASCII.GetString(GetDataBytes(isRead, 1, 0), 0, GetDataBytes(isRead, 1, 0).Length));//只读写一个时，地址数据在写时需要全0
            sb.Append(EndCharacter);


            //计算校验码
            byte[] cmdCodeAndData = Encoding.ASCII.GetBytes(sb.ToString().ToUpper());
            byte jyb = 0;
            int i = 0;
            for (int j = 1; j < cmdCodeAndData.Length; j++) //计算cmdCodeAndData异或
            {
                i = i ^ cmdCodeAndData[j];
            }
            jyb = (byte)(i);
            sb.Append(jyb.ToString("X2").ToUpper());
            sb.Append('\r');

            return Encoding.ASCII.GetBytes(sb.ToString().ToUpper());
        }

        /// <summary>
        /// ASCII字节组 --> 数据码 (valueBuf:返回ASCII值或Int16Bytes值)；
        /// 如果返回ASCII值，则需要转换；
        /// 如果返回Int16Bytes值，不需要转换
        /// </summary>
        /// <param name="dataBuf"></param>
        /// <param name="valueBuf"></param>
        /// <returns></returns>
        public bool ResolveDataStr(byte[] dataBuf, out byte[] valueBuf)
        {
            // Defaults to two zero bytes, which is what a successful write acknowledgement
            // returns.
            valueBuf = new byte[2];
            string dataStr = string.Empty;
            //查找
            string dataStrTemp = Encoding.ASCII.GetString(dataBuf, 0, dataBuf.Length);
            // String indices equal byte indices here because ASCII decoding maps each byte to one
            // character, which the checksum loop below depends on.
            int endIndex = dataStrTemp.IndexOf(EndCharacter);
            if (endIndex < 0)//没有终止符
            {
                return false;
            }

            //验证校验码-----Start
            if (dataStrTemp.Length > endIndex + 2)
            {
                int i = 0;
                //取接收过来的校验码
                byte jybRecievedNum;
                // The received checksum is parsed as two hex digits, and non-hex text fails the
                // reply.
                if (!byte.TryParse(dataStrTemp.Substring(endIndex + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out jybRecievedNum))
                {
                    return false;
                }
                //计算校验码（异或）
                for (int j = 1; j <= endIndex; j++)
                {
                    i = i ^ dataBuf[j];
                }
                byte jybCalcNum = (byte)(i);
                //如果计算的校验码与收到的校验码不一样，则无效
                if (jybCalcNum != jybRecievedNum)
                {
                    return false;
                }
            }
            else//没有校验位
            {
                return false;
            }
            //验证校验码-----End

            if (!string.IsNullOrEmpty(dataStrTemp) && !(dataStrTemp.Length < 7))
            {
                // 82 is ASCII 'R' and 87 is ASCII 'W'; any other byte here yields false.
                byte resOrCmd = dataBuf[4];//第一个标志位 R：Response；W：Write
                string statusCodeStr = dataStrTemp.Substring(5, 2); //从第五位开始，两位表示状态码  //00表示正常，其它有错误
                if (statusCodeStr.Equals("00", StringComparison.OrdinalIgnoreCase))
                {
                    if (resOrCmd == 82)//表示R
                    {
                        // The value is the text after the first comma up to the end character;
                        // with no comma, index is 0 and the reply fails because dataStr stays
                        // empty.
                        int index = dataStrTemp.IndexOf(',') + 1;
                        if (index > 0)
                        {
                            dataStr = dataStrTemp.Substring(index, endIndex - index);//数据位，可能为2位，可能为4位
                            try //转换机制
                            {
                                // The hex text is read as a 16-bit two's-complement number, so
                                // "FFFF" gives -1; "01F4" gives 500, stored in the machine's byte
                                // order (F4 01 on little-endian).
                                valueBuf = BitConverter.GetBytes(Convert.ToInt16(dataStr, 16));
                            }
                            catch
                            {
                                // Text that is not valid hex or exceeds 16 bits is returned as raw
                                // ASCII bytes, which the caller's analyse handler must then
                                // convert.
                                valueBuf = Encoding.ASCII.GetBytes(dataStr);
                            }

                        }
                    }
                    else if (resOrCmd == 87)//表示W
                    {
                        // A write acknowledgement with status "00" succeeds without any data
                        // field.
                        valueBuf = new byte[2];
                        return true;
                    }
                }

                // Reached with an empty dataStr when the status is not "00" or a read reply has no
                // comma, giving false.
                if (!string.IsNullOrEmpty(dataStr))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion


        #region Execute

        /// <summary>
        /// 执行命令
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="analyseReturnValue"></param>
        /// <param name="cmd"></param>
        /// <returns></returns>
        protected iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, byte[] cmd)
        {
            // The lock covers every attempt and the waits between them, so another command cannot
            // interleave with a retry sequence.
            lock (this.ExecuteLock)
            {
                List<iResult> results = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();
                // The loop makes at most RetryCount + 1 attempts; with RetryCount 2, three frames
                // are sent.
                int retryCount = 0;

                while (true)
                {
                    iResult result = this.Execute(new iBinaryCommand(cmd), Policy);
                    // Every attempt's raw result is kept and returned, whether it succeeded or
                    // failed.
                    results.Add(result);

                    byte[] valueBuf;
                    if (ResolveDataStr(result.Data, out valueBuf))
                    {
                        T returnValue;
                        if (analyseReturnValue(valueBuf, out returnValue))
                        {
                            return new iResponse<T>(results, returnValue);
                        }
                        else
                        {
                            // Each failed attempt overwrites errorCode, so only the last failure's
                            // reason reaches the caller.
                            errorCode = new iErrorCode("1", "analyseReturnValue方法解析错误,返回值：" + Encoding.ASCII.GetString(result.Data, 0, result.Data.Length));
                        }
                    }
                    else
                    {
                        errorCode = new iErrorCode("1", "ResolveDataStr方法解析错误");
                    }

                    retryCount++;
                    if (retryCount > this.RetryCount)
                    {
                        break;
                    }
                    // This method waits a fixed 300 ms between attempts, whereas both
                    // OnExecuteCheckError overloads wait RetryTimeSpan.
                    Thread.Sleep(300);
                }

                return new iResponse<T>(results, errorCode);
            }
        }

        /// <summary>
        /// 判断指定位置的值是否 00 ；不关心返回值
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        protected iResponse OnExecuteCheckError(byte[] cmd)
        {
            lock (this.ExecuteLock)
            {
                List<iResult> results = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();
                int retryCount = 0;

                while (true)
                {
                    iResult result = this.Execute(new iBinaryCommand(cmd), Policy);
                    results.Add(result);

                    // Only transport-level correct results are inspected; the status is read from
                    // characters 5–6 without verifying the checksum or end character.
                    if (result.IsCorrect)
                    {
                        bool isSuccess = false;
                        try
                        {
                            string dataStr = Encoding.ASCII.GetString(result.Data);
                            string statusCodeStr = dataStr.Substring(5, 2);
                            // Unlisted status codes leave errorCode as it was from an earlier
                            // attempt, or as the default if none set it.
                            switch (statusCodeStr)
                            {
                                case "00":
                                    isSuccess = true;
                                    break;
                                case "07":
                                    errorCode = new iErrorCode("07", "报文格式错误");
                                    break;
                                case "08":
                                    errorCode = new iErrorCode("08", "数值的数据地址错误");
                                    break;
                                case "09":
                                    errorCode = new iErrorCode("09", "数据错误");
                                    break;
                                case "0A":
                                    errorCode = new iErrorCode("0A", "执行命令错误");
                                    break;
                                case "0B":
                                    errorCode = new iErrorCode("0B", "写方式错误");
                                    break;
                                case "0C":
                                    errorCode = new iErrorCode("0C", "规格选择错误");
                                    break;
                            }
                        }
                        catch { }
                        if (isSuccess)
                        {
                            return new iResponse(results);
                        }
                    }
                    retryCount++;
                    if (retryCount > this.RetryCount)
                    {
                        break;
                    }
                    Thread.Sleep(this.RetryTimeSpan);
                }

                // The error code is that of the most recent attempt that returned one of the
                // listed status codes.
                return new iResponse(results, errorCode);
            }
        }


        /// <summary>
        /// 判断指定位置的值是否 00
        /// </summary>
        /// <param name="analyseReturnValue"></param>
        /// <param name="cmd"></param>
        /// <returns></returns>
        protected iResponse OnExecuteCheckError(AnalyseReturnValueHandler_Byte analyseReturnValue, byte[] cmd)
        {
            lock (this.ExecuteLock)
            {
                List<iResult> results = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();
                int retryCount = 0;

                while (true)
                {
                    iResult result = this.Execute(new iBinaryCommand(cmd), Policy);
                    results.Add(result);

                    if (result.IsCorrect)
                    {
                        // Success is decided entirely by the caller's handler on the raw reply
                        // bytes, with no framing or checksum check here.
                        if (analyseReturnValue(result.Data))
                        {
                            return new iResponse(results);
                        }
                    }
                    retryCount++;
                    if (retryCount > this.RetryCount)
                    {
                        break;
                    }
                    Thread.Sleep(this.RetryTimeSpan);
                }

                // errorCode is never assigned in this overload, so exhausting the retries returns
                // the default iErrorCode alongside all results.
                return new iResponse(results, errorCode);
            }
        }

        #endregion


        #region 基本信息

        /// <summary>
        /// 设备序列号
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// 设备版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        public string DeviceType { get; set; }

        #endregion
    }
}
