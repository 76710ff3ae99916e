/*
 * Reads one of two temperature channels from a device over a network or serial link, with each
 * constructor running ConstructDefaultInfo to set Name, SN, Tag and Policy. GetTemperature sends
 * one ExecuteScalar request under Policy, clamps the requested channel, then picks that channel's
 * number out of a reply that carries both channels at once. IsExist sends its own request and only
 * checks the reply text, without parsing a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Core;
using Selbera.Domain;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Commander;
using Selbera.Domain.Thermology;
namespace Selbera.Comm.Devices.HuaGeRCY
{
    public class RCY1G:BaseDevice
    {
        public RCY1G(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public RCY1G(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public RCY1G(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public RCY1G(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public RCY1G(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            Name = "RCY1G";
            SN = string.Empty;
            Tag = new object();
            Policy = new iPolicy(2000, 500, 3);
        }

        public override bool IsExist()
        {
            var res = ExecuteScalar(Policy);
            if (res.IsCorrect)
            {
                // Any reply received correctly that contains a lowercase 't' counts as the device
                // being present.
                if (res.GetResultString().Contains("t") || res.GetResultString().Contains("t1"))
                    return true;
            }
            return false;
        }

        public bool IsMultiChannel { get { return true; } }

        public iResponse<Temperature> GetTemperature(int channel)
        {
            var res = ExecuteScalar(Policy);
            if (res.IsCorrect)
            {
                // Clamping happens only after a correct reply, so an out-of-range channel still
                // costs a request and then reads channel 1 or 2.
                channel = ChannelNoFiltration(channel);
                double t;
                var isValue = DataParsing(res.GetResultString(), channel, out t);
                if (isValue)
                {
                    var value = new Temperature(t,Unit.Parse(1001));
                    return new iResponse<Temperature>(new List<iResult>() { res }, value);
                }
                else
                    return new iResponse<Temperature>(new List<iResult>() { res }, iErrorCode.Fault2001);
                
            }
            else
                return new iResponse<Temperature>(new List<iResult>() { res }, iErrorCode.Fault2004);
        }


        private bool DataParsing(string res, int channel, out double data)
        {
            try
            {
                //Str Case: "t1:+025.04\rt2:+025.35"
                if (!string.IsNullOrEmpty(res))
                {   
                    // For "t1:+025.04\rt2:+025.35" the replacements give "|+025.04\r|+025.35".
                    // This splits into an empty first part, then channel 1, then channel 2, so the
                    // clamped channel number indexes the array directly.
                    res = res.Replace("：", "").Replace(":", "").Replace("t1", "|").Replace("t2", "|");
                    var strs = res.Split('|');
                    // Exactly three parts are required. A reply missing a marker, or carrying
                    // extra ones, fails and falls through to NaN.
                    if (strs.Length == 3)
                    {
                        double val;
                        if (Data.Common.iAnalyzer.ICStringToDouble(strs[channel], out val))
                        {
                            data = val;
                            return true;
                        }
                    }
                }
            }
            catch { }

            data = double.NaN;
            return false;
        }

        /// <summary>
        /// Forces the channel into the range 1 to 2: 0 or any negative becomes 1, and 5 becomes 2.
        /// This means index 0, the empty part before the 't1' marker, is never read.
        /// </summary>
        private int ChannelNoFiltration(int channelNo)
        {
            if (channelNo < 1)
                channelNo = 1;
            else if (channelNo > 2)
                channelNo = 2;
            return channelNo;
        }
    }
}
