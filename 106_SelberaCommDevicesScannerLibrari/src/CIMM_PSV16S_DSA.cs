/*
 * Drives a 16-channel pressure scanner through the text command layer inherited from
 * SCPIBaseDevice, sending short commands with Execute and parsing line-based replies. Query
 * methods stop the streaming scan first, and SecdOutStatus records whether SCAN is running.
 * GetAllChannelPressure reads the unit coefficient once into EUCoefficient and starts SCAN when
 * the flag is off. It then hands off to DataReceived, which reads raw bytes from CommInstance for
 * up to three seconds. DataReceived splits the bytes into "Frame #" blocks and parses the newest
 * complete frame into CurrentPressure, dividing each reading by EUCoefficient.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.ScannerLibraries
{
    /// <summary>
    /// CIMM PSV-16S和PSV-16SQ设备。
    /// </summary>
    public class CIMM_PSV16S_DSA : SCPIBaseDevice
    {
        /// <summary>
        /// GetAllChannelPressure replaces this with a new empty list on every call, so after a
        /// timeout or a failed read it holds no readings rather than older ones.
        /// </summary>
        public List<ChannelData<string>> CurrentPressure;

        /// <summary>
        /// NaN means the coefficient has not been read yet; in this class it is only assigned once,
        /// from the CVTUNIT reply, and ParseFrameData divides every raw reading by it.
        /// </summary>
        public double EUCoefficient = double.NaN;

        /// <summary>
        /// Set to true only when SCAN returns a correct result, and cleared by every call to
        /// SetSecondOutStatus(false), including the one at the start of each query method.
        /// </summary>
        public bool SecdOutStatus = false;

        #region 构造

        /// <summary>
        /// The constructors differ only in how the transport is built; each one ends in
        /// ConstructDefaultInfo, so name, terminators and policy are the same for every transport.
        /// </summary>
        public CIMM_PSV16S_DSA(IPAddress ipAddress, int port, bool isConnectionOriented) :
            base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public CIMM_PSV16S_DSA(IPAddress ipAddress, int port) :
            base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public CIMM_PSV16S_DSA(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// With only a port name, the serial link uses 9600 baud, 8 data bits, one stop bit and no
        /// parity, the same values ConstructDefaultInfo registers as defaults.
        /// </summary>
        public CIMM_PSV16S_DSA(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(
                false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public CIMM_PSV16S_DSA(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public CIMM_PSV16S_DSA(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 设备对象普通属性的初始化
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(
                false, false, true, 9600, 8, StopBits.One, Parity.None));
            Name = "CIMM_PSV16S";
            SN = string.Empty;
            Tag = new object();

            CmdPostfixs = new char[] { '\r', '\n' };

            // Default execution policy for every Execute call that does not pass its own iPolicy.
            Policy = new iPolicy(1000, 100, 3);
        }

        /// <summary>
        /// 基础参数设置
        /// </summary>
        public void SetBaseParam()
        {
            // The results of these four commands are not checked, so SCAN is still sent by
            // SetSecondOutStatus even if one of them fails.
            Execute("SET AVG 32");
            Execute("SET BIN 0");
            Execute("SET PERIOD 500");
            Execute("SET FPS 0");
        }

        #endregion

        #region IDevice Methods

        /// <summary>
        /// 判断设备是否存在
        /// </summary>
        /// <returns></returns>
        public override bool IsExist()
        {
            // Because GetModel sends STOP first, checking for the device also ends any running
            // scan.
            var response = this.GetModel();
            return response.IsCorrect && !string.IsNullOrEmpty(response.Result);
        }

        #endregion

        #region 基础方法

        /// <summary>
        /// 获取型号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetModel()
        {
            //需要先关闭二次透传
            SetSecondOutStatus(false);

            // The reply must split into more than three non-empty lines; the last space-separated
            // word of the first line containing MODEL is returned as the model.
            var result = Execute("LIST I");
            if (result.IsCorrect)
            {
                var resultStr = result.GetResultString().Trim();

                var strs = resultStr.Split(CmdPostfixs, StringSplitOptions.RemoveEmptyEntries);
                if (strs != null && strs.Count() > 3)
                {
                    string model = GetParam(strs, "MODEL");
                    if (!string.IsNullOrEmpty(model))
                    {
                        return new iResponse<string>(new List<iResult> {result}, model);
                    }
                }
            }
            // Both a failed command and a reply without a usable MODEL value end here with
            // Fault0000.
            return new iResponse<string>(new List<iResult> {result}, iErrorCode.Fault0000);
        }

        /// <summary>
        /// 获取设备gas push标定阀通气的压力范围
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetPushCalValvePressureRange()
        {
            // No command is sent; the range is a fixed 90 to 145 psi and the response carries an
            // empty result list.
            return new iResponse<PressureRange>(new List<iResult>(), new PressureRange(90, 145, PressureUnit.psi));
		}

        /// <summary>
        /// 获取设备版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion()
        {
            //需要先关闭二次透传
            SetSecondOutStatus(false);

            var result = Execute("Version");
            if (result.IsCorrect)
            {
                var resultStr = result.GetResultString().Trim();

                // The model text after the first colon is returned trimmed, so a reply shaped
                // "Version: X" gives "X"; a reply without a colon, or with nothing after it,
                // yields Fault0000.
                var strs = resultStr.Split(new char[] { ':' });
                if (strs.Length > 1 && !string.IsNullOrEmpty(strs[1]))
                {
                    return new iResponse<string>(new List<iResult> {result}, strs[1].Trim());
                }
            }
            return new iResponse<string>(new List<iResult> {result}, iErrorCode.Fault0000);
        }

        public iResponse<List<PressureRange>> GetPressureRange()
        {
            //需要先关闭二次透传
            SetSecondOutStatus(false);

            // Both commands are always sent, even when the first fails, and both results go into
            // the response either way.
            var resultH = Execute("LIST H");
            var resultL = Execute("LIST L");
            if (resultH.IsCorrect && resultL.IsCorrect)
            {
                string resultMax = resultH.GetResultString().Trim();
                string resultMin = resultL.GetResultString().Trim();
                //LIST H
                //SET MAX 100
                //READY
                double max = ParseRangeValue(resultMax, "MAX");

                //LIST L
                //SET MIN 0
                //READY
                double min = ParseRangeValue(resultMin, "MIN");

                // The lower and upper values form a single range, always tagged psi whatever unit
                // the device is set to.
                if (!double.IsNaN(max) && !double.IsNaN(min))
                {
                    List<PressureRange> ranges = new List<PressureRange>
                    {
                        new PressureRange
                        {
                            LowerValue = min, UpperValue = max, Unit = PressureUnit.psi
                        }
                    };
                    return new iResponse<List<PressureRange>>(new List<iResult> {resultH, resultL}, ranges);
                }
            }
            return new iResponse<List<PressureRange>>(new List<iResult> {resultH, resultL}, iErrorCode.Fault0000);
        }

        /// <summary>
        /// 获取设备压力单位
        /// </summary>
        /// <returns></returns>
        public iResponse<Unit> GetPressureUnit()
        {
            //需要先关闭二次透传
            SetSecondOutStatus(false);

            // A correct reply with no parsable UNITSCAN value yields Fault2001, while a failed
            // LIST S command yields Fault0000, so callers can tell a bad reply from a failed
            // exchange.
            var result = Execute("LIST S");
            if (result.IsCorrect)
            {
                var resultStr = result.GetResultString().Trim();

                var strs = resultStr.Split(CmdPostfixs, StringSplitOptions.RemoveEmptyEntries);
                if (strs != null && strs.Count() > 0)
                {
                    // GetParam takes the first line that merely contains this text, then its last
                    // space-separated word.
                    string pressUnitCode = GetParam(strs, "UNITSCAN");
                    if (!string.IsNullOrEmpty(pressUnitCode) &&
                        Unit.TryParse(pressUnitCode, out Unit pressUnit))
                    {
                        return new iResponse<Unit>(new List<iResult> {result}, pressUnit);
                    }
                }
                return new iResponse<Unit>(new List<iResult> {result}, iErrorCode.Fault2001);
            }
            return new iResponse<Unit>(new List<iResult> {result}, iErrorCode.Fault0000);
        }

        /// <summary>
        /// psi单位与设置单位的换算系数
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetPressureUnitCoefficient()
        {
            //需要先关闭二次透传
            SetSecondOutStatus(false);

            // Same LIST S reply as GetPressureUnit, but here the CVTUNIT value is parsed as a
            // number with invariant culture, so a reply like "SET CVTUNIT 2.5" gives 2.5 on any
            // system locale.
            var result = Execute("LIST S");
            if (result.IsCorrect)
            {
                var resultStr = result.GetResultString().Trim();

                var strs = resultStr.Split(CmdPostfixs, StringSplitOptions.RemoveEmptyEntries);
                if (strs != null && strs.Count() > 0)
                {
                    string cvtUnit = GetParam(strs, "CVTUNIT");
                    if (!string.IsNullOrEmpty(cvtUnit) &&
                        double.TryParse(cvtUnit, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands,
                            System.Globalization.CultureInfo.InvariantCulture, out var cvt))
                    {
                        return new iResponse<double>(new List<iResult> {result}, cvt);
                    }
                }
                return new iResponse<double>(new List<iResult> {result}, iErrorCode.Fault2001);
            }
            return new iResponse<double>(new List<iResult> { result }, iErrorCode.Fault0000);
        }

        /// <summary>
        /// 获取通道压力数据；
        /// 压力数据按设备换算系数转换为psi
        /// </summary>
        /// <returns></returns>
        public List<ChannelData<string>> GetAllChannelPressure()
        {
            // The coefficient is fetched only while EUCoefficient is NaN; once a correct reply
            // sets it, later calls reuse it without sending LIST S again.
            if (double.IsNaN(EUCoefficient))
            {
                //获取psi单位与设置单位的换算系数
                var EU = this.GetPressureUnitCoefficient();
                if (EU.IsCorrect)
                    EUCoefficient = EU.Result;
            }
            //获取设备psi单位与设置单位的换算系数
            if (double.IsNaN(EUCoefficient) || Math.Abs(EUCoefficient) < Math.Pow(10, -10))//判断不为0时认为换算系数有效
                return new List<ChannelData<string>>();
            // Reached only with a coefficient whose magnitude is at least 1e-10, since
            // ParseFrameData divides by it. Clearing the buffers drops bytes left over from
            // earlier frames; if the port is closed, the method instead tries to reconnect.
            Clear();
            // The scan is started only when the flag is off. The flag is set only when SCAN
            // succeeds, so a failed start is retried on the next call.
            if (!SecdOutStatus)
            {
                SetSecondOutStatus(true); // 启用二次传输
            }
            // The fresh list is what the caller gets if DataReceived finds no frame within its
            // timeout.
            CurrentPressure = new List<ChannelData<string>>();
            DataReceived();
            return CurrentPressure;
        }

        /// <summary>
        /// 设置二次输出状态
        /// </summary>
        /// <param name="isOn">二次输出状态</param>
        /// <returns></returns>
        public bool SetSecondOutStatus(bool isOn)
        {
            // Any query method sends STOP and clears the flag, so the next GetAllChannelPressure
            // call reloads the base parameters and sends SCAN again.
            if (isOn)
            {
                //设备重启后需要加载扫描参数
                SetBaseParam();
                // SCAN runs with its own policy instead of the default set in
                // ConstructDefaultInfo.
                var result = Execute(new iPolicy(1 * 1000, 1, 3), "SCAN");
                SecdOutStatus = result.IsCorrect;
                return result.IsCorrect;
            }
            else
            {
                // The flag is cleared before STOP is sent, so even a failed STOP makes the next
                // pressure read restart the scan.
                SecdOutStatus = false;
                var result = Execute("STOP");
                return result.IsCorrect;
            }
        }

        /// <summary>
        /// 置零
        /// </summary>
        /// <param name="channels"></param>
        /// <returns></returns>
        public iResponse<List<double>> ZeroCal(List<int> channels, Pressure calPoint)
        {
            //需要先关闭二次透传
            SetSecondOutStatus(false);
            // The response wraps the CALZ result and always carries an empty list; success is read
            // from IsCorrect.
            var result = Execute("CALZ");
            return new iResponse<List<double>>(new List<iResult> { result }, new List<double>());
        }

        public iResponse<Dictionary<int, double>> GetAllChannelGain()
        {
            //需要先关闭二次透传
            SetSecondOutStatus(false);

            var result = Execute("LIST G");
            if (!result.IsCorrect)
            {
                return new iResponse<Dictionary<int, double>>(new List<iResult> { result }, iErrorCode.Fault0000);
            }

            Dictionary<int, double> channelGainDic = new Dictionary<int, double>();
            // Reply lines look like "SET GAIN 3 1.000000": the third word is the channel and the
            // fourth the gain. Lines of any other shape are skipped, a repeated channel keeps its
            // last value, and a correct reply with no matching lines returns an empty dictionary.
            string[] datas = result.GetResultString().Split(CmdPostfixs, StringSplitOptions.RemoveEmptyEntries);

            //SET GAIN 0 1.000000
            //SET GAIN 1 1.000000
            //SET GAIN 2 1.000000
            //SET GAIN 3 1.000000
            //读取  SET GAIN 0 1.000000。0为通道号，1.000000为当前系数
            foreach (string data in datas)
            {
                string[] tempArray = data.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (tempArray.Length >= 4 && tempArray[0] == "SET" && tempArray[1] == "GAIN" &&
                    int.TryParse(tempArray[2], out int chanel) &&
                    double.TryParse(tempArray[3], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands,
                        System.Globalization.CultureInfo.InvariantCulture, out double gain))
                {
                    channelGainDic[chanel] = gain;
                }
            }

            return new iResponse<Dictionary<int, double>>(new List<iResult> { result }, channelGainDic);
        }

        /// <summary>
        /// Channels outside 0 to 15 and NaN or infinite gains are rejected with Fault4000 before
        /// anything is sent, and the response then has no results.
        /// </summary>
        public iResponse SetChannelGain(int channel, double gain)
        {
            // 确保值在合理范围内
            if (channel < 0 || channel > 15// 16通道设备
                || double.IsNaN(gain) || double.IsInfinity(gain)
                )
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }

            // Invariant formatting keeps a period as the decimal mark, so channel 3 with gain 1.25
            // sends "SET GAIN 3 1.25" on any locale.
            var result = Execute($"SET GAIN {channel} {gain.ToString(System.Globalization.CultureInfo.InvariantCulture)}");

            return new iResponse(new List<iResult> { result });
        }

        public iResponse SaveDataToPersistentStorage()
        {
            // Unlike the query methods, SAVE does not stop the scan first, and it uses its own
            // execution policy.
            var result = Execute(new iPolicy(1 * 1000, 500, 1), "SAVE");

            return new iResponse(new List<iResult> { result });
        }

        #endregion

        #region 类私有方法
        /// <summary>
        /// 接收数据处理
        /// </summary>
        private void DataReceived()
        {
            try
            {
                // Polls CommInstance every millisecond and appends each chunk to one byte list.
                // The whole list is decoded as ASCII on every pass, so a frame split across reads
                // is seen once its bytes have all arrived.
                DateTime start = DateTime.Now;
                List<byte> buffer = new List<byte>();
                const double TIMEOUT_SECONDS = 3;

                // After three seconds without a parsable frame the loop ends and CurrentPressure
                // keeps the empty list set by the caller.
                while ((DateTime.Now - start).TotalSeconds < TIMEOUT_SECONDS)// 超时保护
                {
                    if (CommInstance.Available <= 0)
                    {
                        Thread.Sleep(1);
                        continue;
                    }
                    var num = CommInstance.Read(out var buf);
                    if (num <= 0 || buf == null) continue;

                    buffer.AddRange(buf);
                    string fullText = Encoding.ASCII.GetString(buffer.ToArray());

                    // 1. 提取完整帧（以 "Frame #" 开头，到下一个 Frame 之前）
                    List<string> completeFrames = ExtractCompleteFrames(fullText);
                    // A frame counts as complete only once the next "Frame #" marker has arrived,
                    // so a single frame stays unparsed until the following one starts.
                    if (completeFrames.Count == 0) continue;

                    // 2. 取最后一个完整帧（最新扫描）
                    string latestFrame = completeFrames.Last();

                    // 3. 解析该帧的数据行
                    List<ChannelData<string>> parsedData = ParseFrameData(latestFrame);
                    // Returns on the first frame that yields at least one row; older complete
                    // frames in the same buffer are discarded.
                    if (parsedData.Any())// 解析出有效数据，清空缓冲区并返回
                    {
                        CurrentPressure = parsedData;
                        buffer.Clear();
                        return;
                    }
                    // 若解析失败，保留未解析部分继续接收
                    TrimParsedBuffer(ref buffer, fullText, latestFrame); // 丢弃已解析帧
                }
            }
            catch (Exception ex)
            {
                // Exceptions are written to the console and not rethrown, so the caller still gets
                // CurrentPressure, empty unless a frame was parsed.
                Console.WriteLine($"串口接收异常：{ex.Message}\r\n{ex.StackTrace}");
            }
        }

        /// <summary>
        /// 从文本中提取所有完整帧（保留起始标识）
        /// </summary>
        private List<string> ExtractCompleteFrames(string sourceText)
        {
            List<string> frames = new List<string>();
            // Example: "tail Frame #13\r\n0 20 psi\r\nFrame #14" splits into "tail ", "13\r\n0 20
            // psi\r\n" and "14". The first two come back as frames and "14" is held back as
            // possibly incomplete. Text starting exactly with the marker leaves no empty first
            // part.
            var frameParts = sourceText.Split(new[] { "Frame #" }, StringSplitOptions.RemoveEmptyEntries);// 按帧标识拆分文本
            if (frameParts.Length < 2) return frames; // 无完整帧

            // 遍历拆分后的段落（排除最后一段可能不完整的帧）
            for (int i = 0; i < frameParts.Length - 1; i++)
            {
                // Text before the first marker, such as a partial frame left in the buffer, also
                // becomes a frame; it is only used when it is the newest complete one.
                string frameContent = frameParts[i].Trim();
                if (string.IsNullOrWhiteSpace(frameContent)) continue;

                // 重新添加帧标识（避免被拆分掉）
                string fullFrame = "Frame #" + frameContent;
                frames.Add(fullFrame);
            }

            return frames;
        }

        /// <summary>
        /// 解析单个帧的数据（通道号+原始值+单位）
        /// </summary>
        private List<ChannelData<string>> ParseFrameData(string frameContent)
        {
            // The first line is the frame header and is skipped. Each row needs at least three
            // space-separated columns and a number in the second. With EUCoefficient 2, the row "0
            // 20 psi" becomes channel "0" at 10 psi.
            List<ChannelData<string>> extractedData = new List<ChannelData<string>>();
            // 按行拆分帧内容（排除空行）
            string[] lines = frameContent.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

            // 从第2行开始解析（第1行为帧标识 "Frame #13"）
            for (int i = 1; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (string.IsNullOrWhiteSpace(line)) continue;

                // 按空格拆分列：[通道号, 原始值, 单位]
                string[] columns = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (columns.Length < 3) continue; // 列数不足，跳过

                // 提取并转换数据
                string channelNumber = columns[0];
                if (!double.TryParse(columns[1], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands,
                        System.Globalization.CultureInfo.InvariantCulture, out double rawPressure)) continue;

                // 提取数据添加到对象列表中
                ChannelData<string> intenData = new ChannelData<string>()
                {
                    ChannelNumber = channelNumber,
                    ChannelPressure = new Pressure(rawPressure / EUCoefficient, PressureUnit.psi)
                };
                extractedData.Add(intenData);
            }

            return extractedData;
        }

        /// <summary>
        /// 从缓冲区移除已解析的帧，保留未解析部分
        /// </summary>
        private void TrimParsedBuffer(ref List<byte> buffer, string fullText, string parsedFrame)
        {
            // 找到已解析帧在文本中的位置，移除前面的未解析数据 + 该帧
            int frameEndIndex = fullText.LastIndexOf(parsedFrame) + parsedFrame.Length;
            // The new buffer begins right after the last occurrence of the frame, so the next,
            // still incomplete frame stays for the following read; ref lets DataReceived keep the
            // replaced list.
            string remainingText = fullText.Substring(frameEndIndex);
            buffer = new List<byte>(Encoding.ASCII.GetBytes(remainingText));
        }

        /// <summary>
        /// 清空设备发送缓冲区，如果当前串口未打开，尝试重新连接
        /// </summary>
        public void Clear()
        {
            // When the port is open, pending data in both directions is dropped; when it is
            // closed, the connection is retried, and no buffers are cleared on that call.
            if (CommInstance.IsOpen) //打开状态
            {
                CommInstance.ClearAllBuffer();  //清理缓存
            }
            else
            {
                CommInstance.Connect();//尝试重新连接
            }
        }

        /// <summary>
        /// 根据搜索词从数组中获取参数值
        /// </summary>
        /// <param name="array">待搜索的字符串数组</param>
        /// <param name="searchTerm">搜索词（如"MODEL"）</param>
        /// <returns>参数值，未找到返回空字符串</returns>
        private string GetParam(string[] array, string searchTerm)
        {
            // Takes the first line containing the term anywhere and returns its last
            // space-separated word, so "SET CVTUNIT 2.5" gives "2.5". A trailing space leaves an
            // empty last word and the result is an empty string.
            var line = array?.FirstOrDefault(item => item?.Contains(searchTerm) == true);

            if (!string.IsNullOrEmpty(line))
            {
                var segments = line.Split(new[] { ' ' });
                // 仅保留非空参数值
                if (segments.Count() > 0 && !string.IsNullOrEmpty(segments.LastOrDefault()))
                {
                    return segments.LastOrDefault();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Only three-word lines count. The first word must be SET in any case, and the second must
        /// start with the code, case-sensitively. The first parsable third word wins, so "SET MAX
        /// 100" gives 100, "READY" is skipped, and NaN comes back when no line matches.
        /// </summary>
        private double ParseRangeValue(string resultString, string code)
        {
            double value = double.NaN;
            // 拆分返回结果为行
            string[] lines = resultString.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string line in lines)
            {
                string trimLine = line.Trim();
                if (string.IsNullOrWhiteSpace(trimLine))// 跳过空行
                    continue;

                // 拆分行内容为单词（按空格分割）
                string[] words = trimLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // 检查行是否为"SET MAX [数值]"格式
                if (words.Length != 3)
                    continue;

                // 验证SET关键字
                if (!words[0].Equals("SET",
                        StringComparison.OrdinalIgnoreCase) ||
                    !words[1].StartsWith(code))
                    continue;

                // 尝试解析数值
                if (!double.TryParse(words[2], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands,
                        System.Globalization.CultureInfo.InvariantCulture, out double parsedValue))
                    continue;

                // 检查是否为有效数值
                if (!double.IsNaN(parsedValue))
                {
                    value = parsedValue;
                    break;
                }
            }
            return value;
        }
        #endregion
    }
}
