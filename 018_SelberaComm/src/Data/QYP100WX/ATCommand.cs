/*
 * Builds an AT command frame for the attached radio. The ASCII command and optional parameter are
 * wrapped with a start byte, a big-endian length, two fixed prefix bytes and a trailing checksum.
 * Datagram is recomputed on every read, so changing Command or Parameter changes the next frame.
 */
using System;
using System.Text;
using System.IO.Ports;

namespace Selbera.Comm.Data.QYP100WX
{
    /// <summary>
    /// AT命令帧
    /// </summary>
    public class ATCommand
    {
        private string _Command = string.Empty;
        public string Command
        {
            get { return _Command; }
            set { _Command = value; }
        }

        private string _Parameter = string.Empty;
        public string Parameter
        {
            get { return _Parameter; }
            set { _Parameter = value; }
        }

        public byte[] Datagram
        {
            get
            {
                #region 格式
                //1.开始标志：0X7E
                //2.长度：长度 = 指令（1字节）+ 参数（n字节）+ 校验和（1字节）
                //3.指令：指令（1字节）+ 参数（n字节）不包括01 08
                //4.校验：校验和（1字节）
                //AT命令帧由开始标志和长度确定，校验和用于整体数据传输过程中的数据差错检测。
                #endregion
                int length = Command.Length + Parameter.Length + 2;
                // The length covers the two prefix bytes plus the command and parameter; the array
                // adds the start byte, two length bytes and the checksum. "VR" gives length 4 and
                // 8 bytes in all.
                byte[] datagram = new byte[length + 4];
                datagram[0] = 0x7E;
                datagram[1] = (byte)(length >> 8);
                datagram[2] =(byte)length;
                datagram[3] = 0x08;
                datagram[4] = 0x01;
               
                byte[] buff = Encoding.ASCII.GetBytes(Command);
                Array.Copy(buff, 0, datagram, 5, buff.Length);

                if (!string.IsNullOrEmpty(Parameter))
                {
                    byte[] prama = Encoding.ASCII.GetBytes(Parameter);
                    Array.Copy(prama, 0, datagram, 5 + Command.Length, prama.Length);
                }

                byte sum = 0;
                // Sums the bytes from index 3 up to the one before the checksum, keeping only the
                // low byte, then subtracts from 0xFF. For "VR", 0x08+0x01+0x56+0x52 = 0xB1, so the
                // checksum is 0x4E; _DataReceived checks incoming frames the same way.
                for (int i = 3; i < datagram.Length - 1; i++)
                {
                    sum += datagram[i];
                }
                datagram[datagram.Length - 1] = unchecked( (byte)(0xFF - sum));
                return datagram;
            }
        }

        public ATCommand(string command) : this(command, string.Empty) { }
        public ATCommand(string command, string parameter)
        {
            Command = command;
            Parameter = parameter;
        }
    }
}
