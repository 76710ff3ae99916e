/*
 * Reads a single temperature from a device over a network or serial link, through the base
 * device's ExecuteScalar request under the Policy set at construction. GetTemperature sends one
 * request, parses the reply text into a number and returns it with the raw result in an iResponse.
 * IsExist is simply a reading that succeeded and parsed. Every constructor runs
 * ConstructDefaultInfo after the base constructor, so Name, SN, Tag and Policy are set before any
 * call.
 */
using System;
using System.Collections.Generic;
using Selbera.Comm.Core;
using Selbera.Domain;
using System.Net;
using System.IO.Ports;
using Selbera.Domain.Thermology;
using Selbera.Comm.Commander;
namespace Selbera.Comm.Devices.HuaGeRCY
{
    public class RCY1A:BaseDevice
    {
        public RCY1A(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public RCY1A(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public RCY1A(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// The serial-only constructor fixes the link at 9600 baud, 8 data bits, one stop bit and
        /// no parity.
        /// </summary>
        public RCY1A(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public RCY1A(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            Name = "RCY1A";
            SN = string.Empty;
            Tag = new object();
            Policy = new iPolicy(2000, 500, 3);
        }

        public override bool IsExist()
        {
            var temp = this.GetTemperature();
            return temp.IsCorrect;
        }

        public bool IsMultiChannel { get { return false; } }

        /// <summary>
        /// A failed request yields Fault2004. A request that returned but whose text did not parse
        /// yields Fault2001. Both keep the raw result in the response.
        /// </summary>
        public iResponse<Temperature> GetTemperature()
        {
            var res = ExecuteScalar(Policy);
            if (res.IsCorrect)
            {
                double t;
                var isValue = DataParsing(res.GetResultString(), out t);
                if (isValue)
                {
                    var value = new Temperature(t, Unit.Parse(1001));
                    return new iResponse<Temperature>(new List<iResult>() { res }, value);
                }
                else
                    return new iResponse<Temperature>(new List<iResult>() { res }, iErrorCode.Fault2001);

            }
            else
                return new iResponse<Temperature>(new List<iResult>() { res }, iErrorCode.Fault2004);
        }

        private bool DataParsing(string res, out double data)
        {
            try
            {
                if (!string.IsNullOrEmpty(res))
                {
                    //Str Case: "+020.35", int=8
                    int pos = res.LastIndexOf("\r\n");
                    // Takes the 7 characters that end one character before the last CRLF. For
                    // "+020.35X\r\n", pos is 8 and Substring(0, 7) gives "+020.35". A pos below 8
                    // leaves too little text in front, so the reading fails.
                    if (pos >= 8)
                    {
                        string d = res.Substring(pos - 8, 7);
                        double val;
                        if (Data.Common.iAnalyzer.ICStringToDouble(d, out val))
                        {
                            data = val;
                            return true;
                        }
                    }

                }
            }
            catch { }

            // Reached on empty input, no usable CRLF, an unparsable value or any exception caught
            // above; NaN marks the missing reading.
            data = double.NaN;
            return false;
        }
    }
}
