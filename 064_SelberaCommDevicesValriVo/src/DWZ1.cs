/*
 * Drives a temperature probe over a serial or network link using comma-separated text commands
 * that end in CR LF and carry a device type and ID. IsExist sends an identify command and stores
 * the returned type and ID, which every later command appends. GetTemperature clears the link,
 * turns on streamed output through SetSecdOutStatus when the SecdOutStatus flag says it is off,
 * and then polls the received bytes for up to three one-second rounds for a frame wrapped in angle
 * brackets. GetSerialNumber switches streaming off before it sends its own query.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.Linq;
using System.IO.Ports;
using System.Collections.Generic;

using Selbera.Comm.Commander;
    using Selbera.Comm.Core;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.ValriVo
{
    /// <summary>
    /// WS-3P,探测针5mm长
    /// 每次获取温度都是从串口缓存获取最新温度。
    /// </summary>
    public class DWZ1 : SCPIBaseDevice
    {
        /// <summary>
        /// Holds the last parsed reading. It is reset to Temperature.Empty at the start of each
        /// GetTemperature call and stays empty if no valid frame arrives.
        /// </summary>
        public Temperature CurrentTemperature;
        /// <summary>
        /// Set to true only after both DEBUGON and SECDOUTON succeed. Set back to false only after
        /// both SECDOUTOFF and DEBUGOFF succeed.
        /// </summary>
        public bool SecdOutStatus = false;

        /// <summary>
        /// These address fields are used by every command until IsExist overwrites them. IsExist
        /// empties them first, so a failed IsExist leaves later commands going out with empty
        /// fields.
        /// </summary>
        string _DeviceID ="000";
        string _DeviceType ="YTMP";

        public DWZ1(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public DWZ1(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        public DWZ1(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// With only a port name, the link uses 19200 baud, 8 data bits, one stop bit and no
        /// parity.
        /// </summary>
        public DWZ1(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 19200, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public DWZ1(Selbera.Comm.Core.CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            // Every constructor registers the same default settings and the CR LF postfix.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 19200, 8, StopBits.One, Parity.None));
            CmdPostfixs = new char[] { (char)13, (char)10 };
            Name = "DWZ1";
            SN = string.Empty;
            Tag = new object();
            Policy = new iPolicy(1000, 500, 3);
        }

        public string DeviceID
        {
            get { return _DeviceID; }
        }

        public string DeviceType
        {
            get { return _DeviceType; }
        }

        public override bool IsExist()
        {
            // The fields are cleared first so that a failed or malformed reply makes this return
            // false instead of keeping stale values.
            _DeviceID = _DeviceType = string.Empty;

            string cmd = "DI,YALL,FFF";
            iResult res = Execute(cmd);
            if (res.IsCorrect)
            {
                // A reply such as "<ytmp,000>" is reduced by FormattingString to "YTMP,000" and
                // split into two fields.
                List<string> tempnames = FormattingString(res.GetResultString())?.Split(',').ToList();

                // Exactly two fields are required. Any other count leaves both fields empty and
                // the result false.
                if (tempnames != null && tempnames.Count == 2)
                {
                    _DeviceType = tempnames[0];
                    _DeviceID = tempnames[1];
                }
            }
            return !string.IsNullOrEmpty(_DeviceID) && !string.IsNullOrEmpty(_DeviceType);
        }
        public iResponse<string> GetSerialNumber()
        {
            if (SecdOutStatus)
            {
                SetSecdOutStatus(false);
            }

            // The serial number is read from the third field of the reply. A missing or empty
            // third field gives Fault2001, and a failed exchange gives Fault0000.
            string cmd = "SN," + _DeviceType + "," + _DeviceID;
            iResult res = Execute(cmd);
            if (res.IsCorrect)
            {
                List<string> tempnames = FormattingString(res.GetResultString())?.Split(',').ToList();
                if (tempnames != null && tempnames.Count > 2)
                {
                    if (!string.IsNullOrEmpty(tempnames[2]))
                    {
                        return new iResponse<string>(new List<iResult>() { res }, tempnames[2]);
                    }
                }
                return new iResponse<string>(new List<iResult>() { res }, iErrorCode.Fault2001);
            }
            else
                return new iResponse<string>(new List<iResult>() { res }, iErrorCode.Fault0000);

        }
        /// <summary>
        /// When the link is open, this discards buffered bytes so the next read holds only fresh
        /// frames. When it is closed, it connects, enables streaming and waits one second without
        /// clearing anything.
        /// </summary>
        public void Clear()
        {
            if (CommInstance.IsOpen)
                CommInstance.ClearAllBuffer();
            else
            {
                CommInstance.Connect();
                SetSecdOutStatus(true);
                System.Threading.Thread.Sleep(1000);
            }
        }
        public Temperature GetTemperature()
        {
            Clear();

            // Clear may already have enabled streaming. Otherwise it is enabled here, with a
            // one-second wait for the first frames.
            if (!SecdOutStatus)
            {
                SetSecdOutStatus(true);
                System.Threading.Thread.Sleep(1000);
            }

            CurrentTemperature = Temperature.Empty;

            DataReceived();

            return CurrentTemperature;
        }
        /// <summary>
        /// Polls at most three times, sleeping one second before each check, and stops as soon as a
        /// temperature has been parsed.
        /// </summary>
        private void DataReceived()
        {
            int i =0;
            while (CurrentTemperature.IsEmpty() && i < 3)
            {
                System.Threading.Thread.Sleep(1000);

                if (CommInstance.Available > 0)
                {
                    byte[] data ;
                    int len = CommInstance.Read(out data);
                    if (len > 0)
                    {
                        var datalist = OperateRecData(data);

                        try
                        {
                            if (datalist != null && datalist.Count > 0)
                            {
                                // Only the last line of each read is examined. If that line is
                                // incomplete, the whole round is lost even when earlier lines were
                                // complete.
                                var currentdata = datalist.Last();
                                if (!string.IsNullOrEmpty(currentdata) && currentdata.StartsWith("<") && currentdata.EndsWith(">"))
                                {
                                    // For "<25.3,1>" the brackets are removed and the split gives
                                    // "25.3" and "1". At least two fields are required, and the
                                    // first is parsed with invariant-culture rules, giving 25.3
                                    // °C.
                                    string[] temps = currentdata.Replace("<", "").Replace(">", "").Split(',');
                                    double tempvalue;
                                    if (temps.Length > 1 && double.TryParse(temps[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out tempvalue))
                                    {
                                        CurrentTemperature = new Temperature(tempvalue, TemperatureUnit.C);
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                }
                i++;
            }
        }
        /// <summary>
        /// Turning on sends DEBUGON and then SECDOUTON, and turning off sends the reverse order,
        /// each after a 50 ms pause. The result is that of the second command. If the first command
        /// fails, the second is not sent, false is returned and the flag is left unchanged.
        /// </summary>
        public bool SetSecdOutStatus(bool isOn)
        {
            if (isOn)
            {
                System.Threading.Thread.Sleep(50);
                //DEBUGON,YTMP,000
                iResult res1 = Execute("DEBUGON" + "," + _DeviceType + "," + _DeviceID);
                if (res1.IsCorrect)
                {
                    //SECDOUTON,YTMP,000
                    System.Threading.Thread.Sleep(50);
                    iResult res2 = Execute("SECDOUTON" + "," + _DeviceType + "," + _DeviceID);
                    if (res2.IsCorrect)
                    {
                        SecdOutStatus = true;
                    }

                    return res2.IsCorrect;
                }
            }
            else
            {
                System.Threading.Thread.Sleep(50);
                //SECDOUTOFF,YTMP,000
                iResult res2 = Execute("SECDOUTOFF" + "," + _DeviceType + "," + _DeviceID);
                if (res2.IsCorrect)
                {
                    //DEBUGOFF,YTMP,000
                    System.Threading.Thread.Sleep(50);
                    iResult res1 = Execute("DEBUGOFF" + "," + _DeviceType + "," + _DeviceID);
                    if (res1.IsCorrect)
                    {
                        SecdOutStatus = false;
                    }
                    return res1.IsCorrect;
                }
            }
            return false;
        }
        private List<string> OperateRecData(byte[] data)
        {
            List<string> resultData = new List<string>();
            // NUL characters are removed before splitting.
            string responseData = CommInstance.Settings.Encoding.GetString(data).Replace("\0","");
            
            // CR and LF are split separately, so each CR LF pair leaves an empty entry. The length
            // filter drops these entries along with any line of three characters or fewer.
            string[] responseDatas = responseData.Split(new char[] { (char)13, (char)10 });
            for (var i = 0; i < responseDatas.Length; i++)
            {
                if (responseDatas[i].Length > 3)
                {
                    resultData.Add(responseDatas[i]);
                }
            }
            return resultData;
        }
        private string FormattingString(string res)
        {
            // Angle brackets become spaces and are trimmed away, and the text is uppercased. A
            // null input stays null, which is why callers check for null after Split.
            return res?.Replace('<',' ').Replace('>',' ').Trim().ToUpper();
        }
    }
}
