using System;
using System.Collections.Generic;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using System.Linq;

namespace Selbera.Comm.Devices.ZoglabTM2000
{
    /// <summary>
    /// 申光温度巡检仪
    /// </summary>
    public class LorranoTM2000 : SCPIBaseDevice
    {
        /// <summary>
        /// Construct new instance of <see cref="LorranoTM2000"/> using the given udp settings.
        /// </summary>
        /// <param name="ipAddress">The ip address of <see cref="LorranoTM2000"/>.</param>
        /// <param name="port">The connected net port to instrument.</param>
        /// <param name="isConnectionOriented">Indicates whether the connection is oriented or not.</param>
        public LorranoTM2000(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented) {

            // Every constructor ends by calling ConstructDefaultInfo, so name, terminators and
            // policy are the same whatever transport is used.
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Construct new instance of <see cref="LorranoTM2000"/> using the given udp settings.
        /// </summary>
        /// <param name="ipAddress">The ipAddress of <see cref="LorranoTM2000"/>.</param>
        /// <param name="port">The connected udp net port to instrument.</param>
        public LorranoTM2000(IPAddress ipAddress, int port)
            : base(ipAddress, port) {

            ConstructDefaultInfo();
        }
        /// <summary>
        /// Construct new instance of <see cref="LorranoTM2000"/> using the given serial port settings.
        /// </summary>
        /// <param name="serialPortName">The serial port name.</param>
        /// <param name="baudrate">The baudrate of serial port.</param>
        /// <param name="databits">The databits of serial port.</param>
        /// <param name="stopBits">The stop bits of serial port.</param>
        /// <param name="parity">The parity of serial port.</param>
        public LorranoTM2000(String serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) {

            ConstructDefaultInfo();
        }
        /// <summary>
        /// Construct new instance of <see cref="LorranoTM2000"/> using the given serial port settings.
        /// Th other settings directly defined the default device settings.
        /// </summary>
        /// <param name="serialPortName"> The serail port name.</param>
        public LorranoTM2000(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None)) {

            ConstructDefaultInfo();
        }
        /// <summary>
        /// Construct new instance of <see cref="LorranoTM2000"/> using the given communication settings.
        /// </summary>
        /// <param name="settings"> The communication settings.</param>
        public LorranoTM2000(CommSettings settings)
            : base(settings) {

            ConstructDefaultInfo();
        }

        /// <summary>
        /// Construct default info.
        /// </summary>
        private void ConstructDefaultInfo() {
            Name = "LorranoTM2000";
            SN = String.Empty;
            Tag = new object();
            // Replies and commands are terminated with CR LF, which DataParsing relies on when it
            // splits the reply into lines.
            CmdPostfixs = new char[] { '\r', '\n' };
            Policy = new iPolicy(2000, 500, 3);
        }
        /// <summary>
        /// Returns information about device exist or not.
        /// </summary>
        public override Boolean IsExist() {
            // The device only counts as present when the exchange succeeds and the reply contains
            // "OK!".
            var res = Execute("AT*TakeInfo");
            if (res.IsCorrect) {
                var resStr = res.GetResultString();
                if (resStr.Contains("OK!"))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gets a value indicating the instrument is multi channel or not.
        /// </summary>
        public Boolean IsMultiChannel {
            get { return true; }
        }
        /// <summary>
        /// 获得温度值
        /// </summary>
        /// <param name="channelNo"> 通道号 </param>
        /// <returns>温度值</returns>
        public iResponse<Temperature> GetTemperature(int channelNo) {
            // The number used in the command is the filtered index, not the value the caller
            // passed.
            channelNo = ChannelNoFiltration(channelNo);
            var res = Execute(String.Format("AT*ReadSensor:{0}" , channelNo));
            if (res.IsCorrect) {
                double data;
                // A reply that arrives but cannot be read is reported as Fault2001. A failed
                // exchange is reported as Fault0000 further down. The raw result is attached in
                // both cases.
                var toContinue = DataParsing(res.GetResultString(), out data);
                if (toContinue) {
                    var temp = new Temperature(data, Unit.Parse(1001));
                    return new iResponse<Temperature>(new List<iResult>() { res }, temp);
                } else
                    return new iResponse<Temperature>(new List<iResult>() { res }, iErrorCode.Fault2001);
            } else
                return new iResponse<Temperature>(new List<iResult>() { res }, iErrorCode.Fault0000);
        }

        private Boolean DataParsing(String res, out double data) {
            try {
                // A null or empty reply, or one without the "OK!" marker, is rejected before any
                // parsing is attempted.
                if (String.IsNullOrEmpty(res) || !res.Contains("OK!")) {
                    data = double.NaN;
                    return false;
                }

                // Each CRLF becomes '|' so the reply can be split into lines. The first line that
                // contains "Temp" and has a value that parses wins. A line whose value does not
                // parse is skipped, and the search moves on to the next line.
                var lines = res.Replace("\r\n", "|").Split('|');
                foreach (var line in lines) {
                    if (String.IsNullOrEmpty(line) || !line.Contains("Temp"))
                        continue;

                    // A "Temp" line with no ':' leaves parts[1] out of range. The catch below
                    // absorbs that, so the method returns false with NaN.
                    var parts = line.Split(':');
                    // The "℃" suffix is stripped before parsing, so only the bare number is handed
                    // to iAnalyzer.
                    var tempStr = parts[1].Replace("℃", "");
                    double temp;
                    if (iAnalyzer.ICStringToDouble(tempStr, out temp)) {
                        data = temp ;
                        return true;
                    }
                }
            } catch { }
            // Every failure path, including an exception, leaves data as NaN and returns false.
            data = double.NaN;
            return false;
        }

        /// <summary>
        /// Maps the caller's channel number onto the index sent to the instrument, always in the
        /// range 0 to 2. For example, 1 gives 0, 2 gives 1 and 3 gives 2, while 4 gives 1 and 0 or
        /// any negative number gives 0.
        /// </summary>
        private int ChannelNoFiltration(int channelNo) {
            channelNo --;
            if (channelNo < 1)
                channelNo = 0;
            else if (channelNo > 2)
                channelNo = 1;

            return channelNo;
        }
    }
}
