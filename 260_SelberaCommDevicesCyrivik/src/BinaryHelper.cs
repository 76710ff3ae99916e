/*
 * Frames commands for the binary protocol and unframes replies. GetCommandBuffer writes the
 * command as two big-endian bytes plus the payload, appends a big-endian CRC from calcCrc over
 * those bytes, escapes 0x04 as 1B FC and 0x1B as 1B E5, then ends with one raw 0x04.
 * ResolveResponseBytes skips the first two bytes of a reply and undoes the same escaping.
 */
using System.Collections.Generic;

namespace Selbera.Comm.Devices.Cyrivik
{
    public static class BinaryHelper
    {
        /// <summary>
        /// CRC-16 step with polynomial 0x8005, top bit first; CheckSum above 0x7FFF means bit 15 is
        /// about to shift out, and the ushort casts drop bit 16. Example: crcSum 0 and byte 0x01
        /// start at 0x0100, seven shifts reach 0x8000, and the eighth gives 0x10000 ^ 0x8005, cast
        /// to 0x8005.
        /// </summary>
        public static ushort calcCrc(ushort crcSum, byte datachar)
        {
            int CheckSum = crcSum ^ (datachar << 8);

            for (int i = 0; i <= 7; i++)
            {
                if (CheckSum > 0x7FFF)
                    CheckSum = (ushort)((CheckSum * 2) ^ 0x8005);
                else
                    CheckSum = (ushort)((CheckSum * 2));
            }
            return (ushort)CheckSum;
        }

        /// <summary>
        /// 返回转换后的命令字节
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] GetCommandBuffer(ushort cmd, params byte[] data)
        {
            List<byte> list = new List<byte>();
            List<byte> cmdList = new List<byte>();
            cmdList.AddRange(IBitConverter.GetBytes(cmd, false));
            cmdList.AddRange(data); 

            foreach (var c in cmdList)
            {
                list.Add(c);
            }

            //CRC校验和
            ushort ushortCRC = 0;
            // The CRC covers only the command and payload, before escaping. Example: cmd 0x0001
            // with no data gives CRC 0x8005 and the frame 00 01 80 05 04.
            foreach (var c in list)
            {
                ushortCRC = BinaryHelper.calcCrc(ushortCRC, c);
            }

            var crcBytes = IBitConverter.GetBytes(ushortCRC, false);
            foreach (var c in crcBytes)
            {
                list.Add(c);
            }

            //进行转换
            List<byte> result = new List<byte>();
            foreach (var c in list)
            {
                if (c == 0x04)
                {
                    result.Add(0x1B);
                    result.Add(0xFC);
                }
                else if (c == 0x1b)
                {
                    result.Add(0x1B);
                    result.Add(0xE5);
                }
                else
                {
                    result.Add(c);
                }
            }

            //结束标识
            result.Add(0x04);

            return result.ToArray();
        }

        /// <summary>
        /// 解析返回的数据，转换需要进行转换的
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] ResolveResponseBytes(byte[] data)
        {
            List<byte> list = new List<byte>();
            bool mightResolve = false;

            for (int i = 2; i < data.Length; i++)
            {
                byte tempData = data[i];

                // 0x1B only flags the next byte: FC yields 0x04, E5 yields 0x1B, and any other
                // byte is dropped along with the flag. The first two input bytes never reach the
                // output, and a raw 0x04 such as a terminator is copied through.
                if (tempData == 0x1B)
                {
                    mightResolve = true;
                }
                else
                {
                    if (mightResolve)
                    {
                        if (tempData == 0xFC)
                        {
                            list.Add(0x04);
                        }
                        else if (tempData == 0xE5)
                        {
                            list.Add(0x1B);
                        }
                        mightResolve = false;
                    }
                    else
                        list.Add(tempData);
                }
            }

            return list.ToArray();
        }
    }
}
