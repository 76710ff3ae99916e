/*
 * Builds outgoing ASCII command packets and takes replies apart. A reply is laid out as head byte,
 * command byte, flag byte, data characters, two hex checksum characters and a tail byte. The data
 * runs 4 characters for TR_T and 2 for TR_W, so replies are 10 or 8 bytes. Requests use the same
 * order, framed with '@' and '\r', and multi-digit values are sent and received least significant
 * hex digit first. The checksum adds the characters from the command byte through the data modulo
 * 256 and swaps the two nibbles.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Selbera.Comm.Devices.CF31
{
    public class CF3XDatPackBase
    {
        /// <summary>
        /// HEAD and TAIL frame a reply, TR_T and TR_W are the only command bytes accepted, and the
        /// remaining members are flag values.
        /// </summary>
        public enum DEF
        {
            HEAD = 0x40,
            TAIL = 0x0D,
            TR_T = 0x52,
            TR_W = 0x57,
            TC_TEP = 0x54,
            TC_HR = 0x48,

            WRF_TOPEN = 0x4F,
            WRF_TSHUT = 0x50,
            WRF_HOPEN = 0x51,
            WRF_HSHUT = 0x52,
            WRF_LOPEN = 0x53,
            WRF_LSHUT = 0x55,

            WRR_20HR = 0x61,
            WRR_40HR = 0x62,
            WRR_60HR = 0x63,
            WRR_80HR = 0x64,
            WRR_90HR = 0x65,
            WRR_15T = 0x66,
            WRR_20T = 0x67,
            WRR_30T = 0x68,
            WRR_40T = 0x69

        }

        //DP方法
        // 读取数据包中的命令T,H,R,W
        static internal byte GetCmd(byte[] dp)
        {
            // No bounds check: callers must have validated the packet length, or indexing throws
            // IndexOutOfRangeException; the same holds for GetFlag.
            return dp[1];
        }

        // 读命令中的flag
        static internal byte GetFlag(byte[] dp)
        {
            return dp[2];
        }

        // 读取并转换校验码
        static internal byte GetRXCheckSum(byte[] dp)
        {
            int count = GetRXDataCount(GetCmd(dp));
            Debug.Assert(count == 2 || count == 4);

            StringBuilder id = new StringBuilder(2);
            // The checksum characters follow the data, so a TR_T reply holds them at indexes 7 and
            // 8; Convert.ToByte throws FormatException if they are not hex.
            int index = count + 3;
            id.Append((char)dp[index++]);
            Debug.Assert(index < dp.Length);
            id.Append((char)dp[index]);
            return Convert.ToByte(id.ToString(0, 2), 16);
        }

        #region ReadDP

        // 发送通配
        static internal int GetTXDataCount(byte cmd)
        {
            // Read requests carry no data and write requests carry a four-character parameter; any
            // other command byte throws.
            switch (cmd)
            {
                case (byte)DEF.TR_T:
                    return 0;
                case (byte) DEF.TR_W:
                    return 4;
                default:
                    throw new NotSupportedException(String.Format("不支持的命令:{0}", cmd));
            }
        }

        // 接收通配
        static internal int GetRXDataCount(byte cmd)
        {
            // Reply data length: four value digits for TR_T, two status characters for TR_W.
            switch (cmd)
            {
                case (byte)DEF.TR_T:
                    return 4;
                case (byte) DEF.TR_W:
                    return 2;
                default:
                    throw new NotSupportedException(String.Format("不支持的命令:{0}", cmd));
            }
        }

        /// <summary>
        /// Adds the character codes in byte arithmetic, so the sum wraps modulo 256; the loop runs
        /// backwards, which does not change the sum.
        /// </summary>
        static internal byte Checksum(StringBuilder dpBuf, int startIndex, int length)
        {
            byte sum = 0;
            int offIndex = startIndex + length;
            for (int i = offIndex - 1; i >= startIndex; i--)
            {
                sum += (byte) dpBuf[i];
            }
            // Swaps the high and low nibbles, for example 0xC3 becomes 0x3C; the cast drops bits
            // shifted past eight.
            sum = (byte)((sum << 4) | (sum >> 4));
            return sum;
        }

        // 发送数据包校验码获取
        static internal string TX_Check(StringBuilder dpBuf, int startIndex, int length)
        {
            return Checksum(dpBuf, startIndex, length).ToString("X2");
        }

        // 读取并转换校验码
        static internal byte RX_Check(byte[] dpBuf)
        {
            // Recomputes a reply's checksum for comparison with GetRXCheckSum; it copies lenth+6
            // bytes, so a shorter array throws.
            StringBuilder dpstr = new StringBuilder();

            int lenth = GetRXDataCount(dpBuf[1]);

            int index = lenth + 6;
            for (int i = 0; i < index; i++)
            {
                dpstr.Append((char)dpBuf[i]);
            }
            // Starting at 1 skips the head byte, and lenth+2 covers command, flag and data but not
            // the checksum characters or the tail.
            return Checksum(dpstr, 1, lenth+2);
        }

        static internal string MakeReqDP(char cmd, char flag, string param = null)
        {
            var sb = new StringBuilder();

            sb.Append('@');
            sb.Append(cmd);
            sb.Append(flag);

            int plen = 0;
            if (!string.IsNullOrEmpty(param))
            {
                plen = param.Length;
                // Parameters go out reversed, so "09F6" is sent as "6F90"; GetValueFromDP undoes
                // the same order on replies.
                sb.Append( param.Reverse().ToArray() );
            }
            // The checksum excludes the '@' head: it covers the command, flag and reversed
            // parameter, which is 2+plen characters from index 1.
            sb.Append(TX_Check(sb, 1, 2 + plen));
            sb.Append('\r');

            return sb.ToString();
        }

        static internal string MakeCtrlCmdDP(char flag, string param)
        {
            return MakeReqDP('W', flag, param);
        }

        static internal double GetValueFromDP(byte[] dp)
        {
            Debug.Assert(dp.Length >= 10);

            StringBuilder rsb = new StringBuilder(4);
            // Reads indexes 6 down to 3 to undo the device's reversed digit order before parsing.
            rsb.Append((char)dp[6]);
            rsb.Append((char)dp[5]);
            rsb.Append((char)dp[4]);
            rsb.Append((char)dp[3]);
            int dec = Convert.ToInt32(rsb.ToString(), 16);

            // Four unsigned hex digits divided by 100 give a range of 0 to 655.35; non-hex input
            // throws FormatException in the line above.
            var val = ((double)dec)/100;

            return val;
        }

        static internal string GetOKFromDP(byte[] dp)
        {
            Debug.Assert(dp.Length >= 8);

            // The two status characters also arrive reversed, so index 4 comes before index 3 in
            // the result.
            StringBuilder rsb = new StringBuilder(2);
            rsb.Append((char)dp[4]);
            rsb.Append((char)dp[3]);
            return rsb.ToString();
        }

        static internal bool IsCtrlDP(byte[] dp)
        {
            // Each matcher below turns one byte into a one-character string and tests it against a
            // letter class: control flags here, the a to i flags next, and a W command with a T or
            // H flag last.
            return Regex.Match(string.Format("{0}",(char)dp[2]), "[OPQRSU]").Success;
        }

        static internal bool IsCorrectDP(byte[] dp)
        {
            return Regex.Match(string.Format("{0}",(char)dp[2]), "[abcdefghi]").Success;
        }

        static internal bool IsSetValueDP(byte[] dp)
        {
            if(!Regex.Match(string.Format("{0}",(char)dp[1]), "[W]").Success)
                return false;
            if (!Regex.Match(string.Format("{0}", (char) dp[2]), "[TH]").Success)
                return false;
            return true;
        }

        static internal bool IsValidRxDP(byte[] dp)
        {
            // Bytes 0 and 1 are read before the length check, so an empty array throws instead of
            // returning false.
            if (dp[0] != (byte)DEF.HEAD)
                return false;

            if ((dp[1] != (byte)DEF.TR_T) && (dp[1] != (byte)DEF.TR_W))
                return false;
            // Total length is data plus six framing bytes: 10 for TR_T and 8 for TR_W.
            int count = GetRXDataCount(dp[1]) + 6;
            if (dp.Length < count)
                return false;

            if (!Regex.Match(string.Format("{0}", (char)dp[2]), "[THOPQRSUabcdefghi]").Success)
                return false;

            // The tail must sit at count-1, for example index 9 for TR_T; any bytes after it are
            // ignored, and the checksum is not verified here.
            if (dp[(count) - 1] != (byte)DEF.TAIL)
                return false;


            return true;
        }

        #endregion
    }
}
