/*
 * Drives a BELLEMEX switching unit over a serial or network link through the command/response
 * machinery of CPPIBaseDevice. Every constructor passes its transport to the base and then calls
 * ConstructDefaultInfo, which fixes the default serial settings, timing policy, address and ASCII
 * encoding. Each public operation maps to one numeric command code and goes through OnExecute.
 * Read operations pass a parser delegate that turns the reply payload into a typed result and
 * returns false when the payload is too short. Several commands are shared by a pair of methods
 * that differ only in the single argument byte.
 */
using System.Text;
using System.Globalization;
using System;
using System.Collections.Generic;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.BELLEMEX
{
    [Serializable()]
    public class BELLEMEX : CPPIBaseDevice
    {

        char[] eofChars = new char[] { '\r', '\n' };
        Encoding encoding = Encoding.ASCII;

        #region construct 

        public BELLEMEX(System.Net.IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented)
        {

            ConstructDefaultInfo();

        }

        public BELLEMEX(System.Net.IPAddress ipAddress, int port) : base(ipAddress, port)
        {

            ConstructDefaultInfo();

        }

        public BELLEMEX(String serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public BELLEMEX(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 115200, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None))
        {
            ConstructDefaultInfo();
        }

        public BELLEMEX(Selbera.Comm.Core.CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public BELLEMEX(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }


        /// <summary>
        /// Shared by all six constructors, so each transport starts with the same defaults. It runs
        /// after the base constructor, so CommInstance already exists when its settings are changed
        /// here.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Declares 115200 baud, 8 data bits, one stop bit and no parity as the defaults. The
            // serial-port-name constructor passes the same values to the base.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 115200, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None));
            Name = "BELLEMEX";
            // A fresh policy replaces whatever the base set up before the two timeouts are
            // assigned to it.
            Policy = new iPolicy();
            Policy.RequestTimeOut = 1000;
            Policy.ReceiveIdleTimeOut = 50;

            Address = 1;
            Control = 0x02;
            RetryTimeSpan = 50;

            // The encoding is changed on the settings object and then pushed back through
            // SetCommSettings; the assignment alone does not apply it to the link.
            CommInstance.Settings.Encoding = Encoding.ASCII;
            CommInstance.SetCommSettings(CommInstance.Settings);
        }

        #endregion construct 
        /// <summary>
        /// 判断设备是否存在
        /// </summary>
        /// <returns></returns>
        public override bool IsExist()
        {
            // Presence detection is a real round trip: it needs a readable firmware-version reply
            // whose text isBELLEMEX accepts. A failed or rejected reply gives false.
            var ver = GetFirmwareVersion();
            if (ver.IsCorrect)
                if (isBELLEMEX(ver.Result))
                    return true;

            return false;
        }
        #region device info

        /// <summary>
        /// 获取设备类型
        /// command name GetDeviceType
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDeviceType()
        {
            const ushort command = 0x02;

            // The reply is decoded as ASCII and every NUL character is removed, so a fixed-width
            // field padded with zeros comes back as plain text. The parser accepts any payload,
            // including an empty one, which yields an empty string.
            return this.OnExecute<string>((byte[] returnvalue, out string result) =>
            {
                result = Encoding.ASCII.GetString(returnvalue).Replace("\0", "");
                return true;
            }, command, new byte[0] { });
        }

        /// <summary>
        /// 设置设备类型
        /// command name SetDeviceType
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse SetDeviceType(string type)
        {
            const ushort command = 0x03;

            // The string goes out as raw ASCII bytes with no terminator or length prefix.
            // Non-ASCII characters become '?' under Encoding.ASCII.
            byte[] args = Encoding.ASCII.GetBytes(type);

            return this.OnExecute(command, args);
        }

        /// <summary>
        /// 获取序列号
        /// command name GetSerialNumber
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSerialNumber()
        {
            const ushort command = 0x04;

            return this.OnExecute<string>((byte[] returnvalue, out string result) =>
            {
                result = Encoding.ASCII.GetString(returnvalue).Replace("\0", "");
                return true;
            }, command, new byte[0] { });
        }

        /// <summary>
        /// 设置序列号
        /// command name SetSerialNumber
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public iResponse SetSerialNumber(string sn)
        {
            const ushort command = 0x05;

            byte[] args = Encoding.ASCII.GetBytes(sn);

            return this.OnExecute(command, args);
        }

        /// <summary>
        /// 获取固件版本
        /// command name GetFirmwareVersion
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetFirmwareVersion()
        {
            const ushort command = 0x06;

            return this.OnExecute<string>((byte[] returnvalue, out string result) =>
            {
                result = Encoding.ASCII.GetString(returnvalue).Replace("\0", "");
                return true;
            }, command, new byte[0] { });
        }

        /// <summary>
        /// 获取标签信息
        /// command name GetLable
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetLable()
        {
            const ushort command = 0x0A;

            return this.OnExecute<string>((byte[] returnvalue, out string result) =>
            {
                result = Encoding.ASCII.GetString(returnvalue).Replace("\0", "");
                return true;
            }, command, new byte[0] { });
        }

        /// <summary>
        /// 设置标签信息
        /// command name SetLable
        /// </summary>
        /// <param name="lable"></param>
        /// <returns></returns>
        public iResponse SetLable(string lable)
        {
            const ushort command = 0x0B;

            byte[] args = Encoding.ASCII.GetBytes(lable);

            return this.OnExecute(command, args);
        }

        /// <summary>
        /// 获取生产日期
        /// command name GetProductionDate
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetProductionDate()
        {
            const ushort command = 0x0E;

            return this.OnExecute<DateTime>((byte[] returnvalue, out DateTime result) =>
            {
                // Assigned first because the out parameter must be set before ParseExact, which
                // may throw.
                result = DateTime.MinValue;

                var value = Encoding.ASCII.GetString(returnvalue).Replace("\0", "");
                // The NUL-stripped text must be exactly eight digits in year-month-day order.
                // Anything else makes ParseExact throw a FormatException inside the parser rather
                // than return false.
                result = DateTime.ParseExact(value, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture);

                return true;
            }, command, new byte[0] { });
        }

        /// <summary>
        /// 设置生产日期
        /// command name SetProductionDate
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public iResponse SetProductionDate(DateTime date)
        {
            const ushort command = 0x0F;

            // Sends the date as six ASCII digits: a two-digit year, then month and day.
            byte[] args = Encoding.ASCII.GetBytes(date.ToString("yyMMdd"));

            return this.OnExecute(command, args);
        }
        #endregion device info

        #region switch / meas

        /// <summary>
        /// 切换主通道
        /// </summary>
        /// <param name="targetChannel">要切换的目标通道，不可为空，通道组范围：1-8</param>
        public iResponse SwitchChannel(byte targetChannel)
        {
            const ushort command = 0x1F5;

            // The channel byte is sent as given, with no range check in this method.
            return this.OnExecute(command, new byte[] { targetChannel });
        }
        /// <summary>
        /// 获取主通道状态
        /// command name GetChannelState
        /// </summary>
        /// <returns></returns>
        public iResponse<byte> GetChannelState()
        {
            const ushort command = 0x1F6;

            // Only the first payload byte is used. An empty payload leaves the result at 0 and
            // reports failure.
            return this.OnExecute<byte>((byte[] returnvalue, out byte result) =>
            {
                result = 0;
                if (returnvalue.Length > 0)
                {
                    result = returnvalue[0];
                    return true;
                }

                return false;

            }, command, new byte[0] { });
        }
        /// <summary>
        /// 设置单路模式
        /// 建议采用此方式，以后统一采用设置开关模式命令
        /// </summary>
        /// <returns></returns>
        public iResponse SetSingleSwitchMeasMode()
        {
            // Shares command 0x01FC with SetDualSwitchMeasMode. The argument byte 0 selects single
            // mode and 1 selects dual mode.
            const ushort command = 0x01fC;

            return this.OnExecute(command, new byte[] { 0 });
        }
        /// <summary>
        /// 设置双路模式
        /// </summary>
        /// <returns></returns>
        public iResponse SetDualSwitchMeasMode()
        {
            const ushort command = 0x01fC;

            return this.OnExecute(command, new byte[] { 1 });
        }
        /// <summary>
        /// 设置开关模式
        /// </summary>
        /// <param name="channelsModeDic"></param>
        /// <returns></returns>
        public iResponse SetSwitchMode(Dictionary<int, BELLEMEXSwitchType> channelsModeDic)
        {
            const ushort command = 0x01F7;

            byte targetBit = 0;
            byte targetType = 0;

            foreach (var kvp in channelsModeDic)
            {
                // Each key is a 1-based channel that selects bit (key - 1). targetBit marks which
                // channels are being set, and targetType carries the int value of the
                // BELLEMEXSwitchType at that same bit. For example, keys 1 and 3 give targetBit
                // 0b00000101. Because the values are shifted into a byte, keys above 8 do not fit.
                // An empty dictionary sends two zero bytes.
                targetBit |= (byte)(1 << (kvp.Key - 1));
                // The enum's integer value is shifted unmasked, so any value above 1 would also
                // set bits belonging to higher channels.
                targetType |= (byte)((int)kvp.Value << (kvp.Key - 1));
            }

            // Payload order is the channel mask first, then the type bits.
            List<byte> args = new List<byte>() { targetBit, targetType };

            return this.OnExecute(command, args.ToArray());
        }
        /// <summary>
        /// 读取状态及处理值
        /// </summary>
        public iResponse<List<BELLEMEXSwitchProcessValue>> GetSwitchProcessValue()
        {
            ushort command = 0x01F8;

            return OnExecute<List<BELLEMEXSwitchProcessValue>>((byte[] returnvalue, out List<BELLEMEXSwitchProcessValue> result) =>
            {
                result = new List<BELLEMEXSwitchProcessValue>();

                // Both status bytes are indexed below, so a shorter payload is rejected before any
                // access.
                if (returnvalue.Length < 2)
                    return false;

                byte intv = returnvalue[0];

                // Swaps the first two bytes in place, so the second byte received is read as
                // channels 1 to 4. This also modifies the caller's reply buffer.
                returnvalue[0] = returnvalue[1];
                returnvalue[1] = intv;

                // Six passes, one per channel, each reading a pair of bits: i/8 picks the byte and
                // i%8 and (i+1)%8 pick the bits. Trace: received bytes 0x05 then 0x01 are swapped
                // to 0x01, 0x05. Channel 1 reads bits 0 and 1 of 0x01 and gets Open, Close.
                // Channel 5 reads bits 0 and 1 of 0x05 and gets Open, Close. Channel 6 reads bits
                // 2 and 3 of 0x05 and gets Open, Close.
                for (int i = 0; i < 12; i += 2)
                {
                    byte targetBit = returnvalue[i / 8];

                    byte targetOC = (byte)(i % 8);
                    byte targetClose = (byte)((i + 1) % 8);

                    int targetCh = (i / 2) + 1;

                    // In both positions a set bit maps to Open and a clear bit to Close.
                    OpenCloseState open = ((targetBit >> targetOC) & 1) == 1 ? OpenCloseState.Open : OpenCloseState.Close;
                    OpenCloseState close = ((targetBit >> targetClose) & 1) == 1 ? OpenCloseState.Open : OpenCloseState.Close;

                    BELLEMEXSwitchProcessValue value = new BELLEMEXSwitchProcessValue(targetCh, open, close);
                    result.Add(value);
                }

                return true;
            }, command, new byte[] { });
        }
        /// <summary>
        /// 读取开关模式
        /// </summary>
        public iResponse<Dictionary<int, BELLEMEXSwitchType>> GetSwitchMode()
        {
            ushort command = 0x201;

            return OnExecute<Dictionary<int, BELLEMEXSwitchType>>((byte[] returnvalue, out Dictionary<int, BELLEMEXSwitchType> result) =>
            {
                result = new Dictionary<int, BELLEMEXSwitchType>();

                // Only the second byte carries the modes, and the first is ignored. A payload of
                // fewer than two bytes fails with an empty dictionary.
                if (returnvalue.Length > 1)
                {
                    // Padding to six digits gives at least six channels. A byte with bit 6 or 7
                    // set gives a longer string and therefore seven or eight entries.
                    string modeStr = Convert.ToString(returnvalue[1], 2).PadLeft(6, '0');
                    int ch = 1;
                    // The rightmost digit is bit 0 and becomes channel 1. Trace: 0x05 gives
                    // "000101", so channels 1 and 3 are SWITCHMEAS and channels 2, 4, 5 and 6 are
                    // ONLYSWITCH.
                    for (int i = modeStr.Length - 1; i >= 0; i--)
                    {
                        result.Add(ch++, modeStr[i].ToString().Equals("0") ? BELLEMEXSwitchType.ONLYSWITCH : BELLEMEXSwitchType.SWITCHMEAS);
                    }
                    return true;
                }
                else
                {
                    return false;
                }

            }, command, new byte[] { });
        }

        #endregion switch / meas

        #region other interface
        /// <summary>
        /// 断开主通道
        /// </summary>
        /// <returns></returns>
        public iResponse DisconnectedMainCircuit()
        {
            // Argument 0 on command 0x01FE means disconnect. ConnectedMainCircuit uses the same
            // command with a channel number from 1 to 6.
            return this.OnExecute(0x01fe, new byte[] { 0 });

        }
        /// <summary>
        /// 连接主通道
        /// </summary>
        /// <returns></returns>
        public iResponse ConnectedMainCircuit(byte targetChannel)
        {
            // An out-of-range channel is silently replaced by 1 rather than rejected. This also
            // keeps 0, the disconnect value, from being sent through this method.
            if (targetChannel < 1 || targetChannel > 6)
            {
                targetChannel = 1;
            }

            return this.OnExecute(0x01fe, new byte[] { targetChannel });
        }


        /// <summary>
        /// 设置指示灯
        /// </summary>
        /// <param name="lampStatesList">六个bool值，第index-1控制第index灯是否亮，index = [1,2,3,4,5,6]</param>
        /// <returns></returns>
        public iResponse SetPilotLampState(List<bool> lampStatesList)
        {
            string targetStr = "";
            byte target;

            // Walking the list backwards writes the last entry first, so list index 0 lands in the
            // least significant bit. Trace: [true, false, true] becomes "101", which is 5.
            for (int index = lampStatesList.Count - 1; index >= 0; index--)
            {
                if (lampStatesList[index])
                    targetStr += "1";
                else
                    targetStr += "0";
            }

            // The binary string must fit in a byte, so at most eight entries are usable.
            target = Convert.ToByte(targetStr, 2);

            return this.OnExecute(0x01ff, new byte[] { target });
        }
        /// <summary>
        /// 关闭指示灯
        /// </summary>
        /// <returns></returns>
        public iResponse TurnOffAllPilotLamps()
        {
            // A one-element array defaults to 0, which clears every lamp bit in the same command
            // SetPilotLampState uses.
            return this.OnExecute(0x01ff, new byte[1]);
        }

        /// <summary>
        /// 获取指示灯状态
        /// </summary>
        /// <returns></returns>
        public iResponse<List<bool>> GetPilotLampState()
        {

            ushort command = 0x0200;

            return this.OnExecute<List<bool>>((byte[] returnvalue, out List<bool> result) =>
            {
                result = new List<bool>();
                if (returnvalue.Length > 0)
                {
                    // The first byte is expanded to at least six bits, then read from the right so
                    // that bit 0 is lamp 1. Trace: 0x03 gives "000011", so lamps 1 and 2 are true
                    // and lamps 3 to 6 are false.
                    var list = Convert.ToString(returnvalue[0], 2).PadLeft(6, '0');

                    for (int index = list.Length - 1; index >= 0; index--)
                    {
                        result.Add(list[index].ToString().Equals("0") ? false : true);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }, command, new byte[0]);
        }

        /// <summary>
        /// 打开气阀
        /// </summary>
        /// <returns></returns>
        public iResponse OpenVentValve()
        {
            // Command 0x01FA with 1 opens the valve and with 0 closes it. The 24V, lock and PAFF
            // pairs follow the same 1/0 pattern on their own codes.
            return this.OnExecute(0x01FA, new byte[] { 1 });
        }

        /// <summary>
        /// 关闭气阀
        /// </summary>
        /// <returns></returns>
        public iResponse CloseVentValve()
        {
            return this.OnExecute(0x01FA, new byte[] { 0 });
        }

        /// <summary>
        /// 打开24V
        /// </summary>
        /// <returns></returns>
        public iResponse Open24V()
        {
            return this.OnExecute(0x01FB, new byte[] { 1 });
        }

        /// <summary>
        /// 关闭24V
        /// </summary>
        /// <returns></returns>
        public iResponse Close24V()
        {
            return this.OnExecute(0x01FB, new byte[] { 0 });
        }

        /// <summary>
        /// 锁定设备
        /// </summary>
        /// <returns></returns>
        public iResponse LockDevice()
        {
            return this.OnExecute(0x01fD, new byte[] { 1 });
        }

        /// <summary>
        /// 解锁设备
        /// </summary>
        /// <returns></returns>
        public iResponse UnLockDevice()
        {
            return this.OnExecute(0x01fD, new byte[] { 0 });
        }
        /// <summary>
        /// 打开气加气减压（PAFF）模式
        /// </summary>
        /// <returns></returns>
        public iResponse OpenPAFFMode()
        {
            return this.OnExecute(0x0203, new byte[] { 1 });
        }
        /// <summary>
        /// 关闭气加气减压（PAFF）模式
        /// </summary>
        /// <returns></returns>
        public iResponse ClosePAFFMode()
        {
            return this.OnExecute(0x0203, new byte[] { 0 });
        }
        #endregion other interface


        #region some extra function

        /// <summary>
        /// Matches case-insensitively anywhere in the version text, not only at its start. A null
        /// argument throws at ToUpper.
        /// </summary>
        public virtual bool isBELLEMEX(String versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("APC-MC") || versionPrefix.ToUpper().Contains("MPT-HOST"))
                return true;

            return false;
        }

        #endregion
    }
}
