/*
 * Builds and takes apart the byte frames of the device protocol, and converts between reply bytes
 * and numbers or units. An outgoing frame is the two-byte Head, an optional address byte, the
 * command body, one check byte from BCC.Xor, and the two-byte Tail. The Remove methods strip those
 * parts from a reply, and RemoveFunctionBytes then cuts out the echoed function bytes so that the
 * payload can be read with CommandBytesToSingle. All members are static and share Head, Tail and
 * the lookup tables for device types, error codes and unit bytes. FirstIndexOfSequence is the
 * search that every strip step relies on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Comm.Devices.Cspmk;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.Cspmk.Pressure.Data
{
    /// <summary>
    /// 命令帮助方法类，用于实现命令字节数组及各类对象的相互转换。
    /// </summary>
    public class CommandUtil
    {
        /// <summary>
        /// 命令帧头字节数组
        /// </summary>
        public static readonly ReadOnlyCollection<byte> Head = new List<byte> { 0x55, 0x55 }.AsReadOnly();
        /// <summary>
        /// 命令帧尾字节数组
        /// </summary>
        public static readonly ReadOnlyCollection<byte> Tail = new List<byte> { 0xAA, 0xAA }.AsReadOnly();
        /// <summary>
        /// 广播地址。
        /// </summary>
        public const byte BROADCAST_ADDRESS = 0x00;
        /// <summary>
        /// 设备类型字节与设备名的映射字典
        /// </summary>
        public static readonly Dictionary<byte, string> CommandByte_DeviceType = new Dictionary<byte, string> {
            {0x00, "未定义"},
            {0x01, "JALDATRO2001"},
            {0x02, "JALDATRO2002"},
            {0x03, "JALDATRO2003"},
            {0x04, "JALDATRO2003D"},
            {0x05, "JALDATRO2000T"},
            {0x06, "JALDATRO3003"},
            {0x07, "JALDATRO3005"},
            {0x08, "压力模块"},
            {0x09, "多通道通讯转换器"},
            {0x0A, "JALDATRO700"},
            {0x0B, "JALDATRO710/JALDATRO223"},
            {0x55, "表示无压力模块"}
        };
        /// <summary>
        /// 错误码与相应信息的映射字典
        /// </summary>
        public static readonly Dictionary<string, string> ErrorCodes = new Dictionary<string, string> {
            {"00-00", "通信成功命令已执行"},
            {"10-00", "没有相匹配的指令"},
            {"10-01", "读写标志错误"},
            {"10-02", "校验码错误"},
            {"10-03", "指令参数超范围"},
            {"10-04", "量程上限小于量程下限"},
            {"10-05", "线性点数超范围"},
            {"10-06", "线性总点数超范围"},
            {"10-07", "当前状态不支持此类操作"},
            {"10-08", "电池电量低"},
            {"10-09", "压力值超量程"},
            {"10-0A", "电测值超量程"}
        };
        /// <summary>
        /// 压力控制器设备信号类型的映射字典。
        /// </summary>
        public static readonly  List<Tuple<byte, Unit>> CommandByte_Unit
            = new List<Tuple<byte, Unit>> {
                new Tuple<byte, Unit>(0x00, PressureUnit.mmH2O),
                new Tuple<byte, Unit>(0x01, PressureUnit.mmHg),
                new Tuple<byte, Unit>(0x02, PressureUnit.mbar),
                new Tuple<byte, Unit>(0x03, PressureUnit.bar),
                new Tuple<byte, Unit>(0x04, PressureUnit.psi),
                new Tuple<byte, Unit>(0x05, PressureUnit.Pa),
                new Tuple<byte, Unit>(0x06, PressureUnit.MPa),
                new Tuple<byte, Unit>(0x07, PressureUnit.kPa),
                new Tuple<byte, Unit>(0x08, CurrentUnit.mA),
                new Tuple<byte, Unit>(0x09, VoltageUnit.V),
                new Tuple<byte, Unit>(0x0A, PressureUnit.inHg),
                new Tuple<byte, Unit>(0x0B, PressureUnit.inH2O),
                new Tuple<byte, Unit>(0x0C, PressureUnit.kg_cm2),
            };

        /// <summary>
        /// 将命令体字节给异或，得到 BCC 校验码；
        /// 将该命令体字节追加到帧头之后、 BCC 校验码之前，并在 BCC 校验码之后追加帧尾。
        /// </summary>
        /// <param name="commandBody"></param>
        /// <returns></returns>
        public static byte[] AddHeadBccTail(IEnumerable<byte> commandBody) {
            // 异或获得 BCC
            byte bcc = BCC.Xor(commandBody);

            // The single check byte is wrapped in a list so it can be chained with Concat between
            // the body and the tail.
            List<byte> tailBytes = new List<byte> { bcc, };

            // The result is the body length plus 5; a body of 11 22 becomes 55 55 11 22 B AA AA,
            // where B is the check byte.
            return Head.Concat(commandBody).Concat(tailBytes).Concat(Tail).ToArray();
        }

        /// <summary>
        /// 先在命令体之前插上地址字节，然后同上面的函数都一样处理。
        /// </summary>
        /// <param name="commandBody"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public static byte[] AddHeadAddressBccTail(IEnumerable<byte> commandBody, byte? address) {
            // A null address falls back to 0x00, the same value as BROADCAST_ADDRESS.
            List<byte> addressBytes = new List<byte> { address ?? 0x00, };

            // The check byte is computed over the body alone; the address byte is not part of the
            // XOR.
            byte bcc = BCC.Xor(commandBody);
            List<byte> bccBytes = new List<byte> { bcc, };

            // The result is the body length plus 6: head, address, body, check byte and tail.
            return Head.Concat(addressBytes).Concat(commandBody).Concat(bccBytes).Concat(Tail).ToArray();
        }

        /// <summary>
        /// 先除去命令帧头，然后除去相应 BCC 校验码和命令帧尾。
        /// 以便在命令收到后再去掉响应帧头和 BCC 校验码和帧尾, 获得响应给其它方法处理。
        /// </summary>
        /// <param name="commandTotal"></param>
        /// <returns></returns>
        public static List<byte> RemoveHeadBccTail(IEnumerable<byte> commandTotal)
        {
            // Works on a copy, so the caller's sequence is not changed; input shorter than the
            // minimum comes back unchanged as a list.
            List<byte> result = commandTotal.ToList();

            // The smallest frame that is stripped is 2 head + 1 check + 2 tail = 5 bytes.
            int wholeCommandLength = Head.Count + 1 + Tail.Count;

            if (result.Count() >= wholeCommandLength)
            {
                // Only the first head match is removed, since the body may itself contain the head
                // bytes later on.
                int index = CommandUtil.FirstIndexOfSequence(result, Head);
                if (index >= 0)
                {
                    result.RemoveRange(index, Head.Count);
                }
                // The tail search starts at the head's former position, which after removal is
                // where the body begins. Trace: 55 55 11 22 B AA AA becomes 11 22 B AA AA; the
                // tail is found at 3, removing it leaves 11 22 B, and removing index 2 drops B to
                // give 11 22.
                int index2 = CommandUtil.FirstIndexOfSequence(result, Tail, index);
                if (index2 >= 0)
                {
                    result.RemoveRange(index2, Tail.Count);
                    // The byte just before the tail is taken as the check byte; with the tail at
                    // index 0 there is nothing to remove.
                    if (index2 >= 1)
                    {
                        result.RemoveAt(index2 - 1);
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// 先除去命令帧头，然后除去相应 BCC 校验码地址和命令帧尾。
        /// 以便在命令收到后再去掉响应帧头和 BCC 校验码地址和帧尾, 获得响应给其它方法处理。
        /// </summary>
        /// <param name="commandTotal"></param>
        /// <returns></returns>
        public static List<byte> RemoveHeadAddressBccTail(IEnumerable<byte> commandTotal) {
            // Works on a copy of the reply, so the input is not changed.
            List<byte> result = commandTotal.ToList();

            // Head, address, check byte and tail take 2 + 1 + 1 + 2 = 6 bytes, so shorter input is
            // returned untouched.
            const int wholeCommandLength = 2 + 1 + 1 + 2;

            if (result.Count() >= wholeCommandLength) {
                int index = CommandUtil.FirstIndexOfSequence(result, Head);
                if (index >= 0) {
                    result.RemoveRange(index, Head.Count);
                    // Once the head is gone, the address byte has shifted into the head's old
                    // index, so removing at that same index drops it.
                    result.RemoveAt(index);
                }
                // Example: 55 55 03 11 22 B AA AA loses head and address to become 11 22 B AA AA;
                // the tail is found at 3, and the check byte at 2 is removed, leaving 11 22.
                int index2 = CommandUtil.FirstIndexOfSequence(result, Tail, index);
                if(index2 >= 0) {
                    result.RemoveRange(index2, Tail.Count);
                    if (index2 >= 1) {
                        result.RemoveAt(index2 - 1);
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// 去除命令体 commandBody 中的功能字节，而将其它的地址字节等留下来，以便获得用于处理的响应值。
        /// </summary>
        /// <param name="commandBody"></param>
        /// <param name="commandFunction"></param>
        /// <returns></returns>
        public static List<byte> RemoveFunctionBytes(IEnumerable<byte> commandBody, IEnumerable<byte> commandFunction) {
            // Copy of the body. The first match of the function bytes is removed wherever it lies,
            // not only at the start, and a body with no match comes back unchanged.
            List<byte> result = commandBody.ToList();

            int commandBodyLength = commandBody.Count();
            int commandFunctionLength = commandFunction.Count();

            if(commandBodyLength >= commandFunctionLength) {
                int index = CommandUtil.FirstIndexOfSequence(result, commandFunction);
                if(index >= 0) {
                    // Example: body F1 F2 A B C D with function F1 F2 leaves A B C D.
                    result.RemoveRange(index, commandFunctionLength);
                }
            }

            return result;
        }
        /// <summary>
        /// 将从命令返回的最少字节数的字节数组转换为单精度 IEEE754 浮点数。
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static Single CommandBytesToSingle(IEnumerable<byte> source) {
            // NaN marks that fewer than four bytes were given.
            Single result = Single.NaN;

            const int requiredLength = 4;

            // Example: 41 20 00 00 is reversed to 00 00 20 41 and read as 10.0 on a little-endian
            // machine.
            if(source.Count() >= requiredLength) {
                // Bytes past the fourth are ignored, so a five-byte group of value plus type byte
                // can be passed whole.
                var effectiveResource = source.Take(requiredLength);

                // 命令返回中高位在前、低位在后；而机器内部则为低位在前，所以要反序
                result = BitConverter.ToSingle(effectiveResource.Reverse().ToArray(), 0);
            }

            return result;
        }
        /// <summary>
        /// 将从命令返回的字节转换相应的压力测量器件的单位。
        /// </summary>
        /// <remarks>
        /// 此函数仅供调用它的调用者处调试之用，不可作为通用的转换，因为从 GetPressureMeasureUnitConfiguration 命令返回的字节可能会大于1，故而命令体部分进一步分析时可能会被截断。
        /// </remarks>
        /// <param name="source"></param>
        /// <returns></returns>
        public static Unit CommandByteToPressureUnit(byte source) {
            // Bytes not in CommandByte_Unit, such as 0x20, fall back to kPa, while 0x05 gives Pa.
            Unit result = PressureUnit.kPa;

            // This is a linear search, and FirstOrDefault yields null for the Tuple when nothing
            // matches, which the next check depends on.
            var foundResult = CommandByte_Unit.FirstOrDefault(t => t.Item1 == source);
            if (foundResult != null) {
                result = foundResult.Item2;
            }

            return result;
        }
        /// <summary>
        /// 得到要压力测量器件(控制器)及压力自动校准设备的要求的压力单位的字节表示。
        /// </summary>
        /// <remarks>
        /// 此函数仅供调用它的调用者处调试之用，不可作为通用的转换。
        /// OEM SPK2000 的用户手册给出的 压力控制器/压力计设备信号类型 表中，缺少了 inHg 和 inH2O 这两种测量单位，
        /// 导致了有些压力控制器测量单位不能进行转换。
        /// 综上，此函数仅用于特定软件系统及设备的指定压力测量单位的转换。
        /// </remarks>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static byte PressureUnitToCommandByte(Unit unit) {
            // 0x07 is the byte that CommandByte_Unit pairs with kPa, so an unmatched unit maps to
            // kPa, mirroring the fallback of CommandByteToPressureUnit.
            byte result = 0x07;

            // Units are compared by their Value, not by reference, and the first entry with an
            // equal Value wins.
            var foundResult = CommandByte_Unit.FirstOrDefault(t => t.Item2.Value == unit.Value);
            if(foundResult != null) {
                result = foundResult.Item1;
            }

            return result;
        }

        /// <summary>
        /// 从索引 0 开始，搜索源中与模式匹配的子序列的第一个元素的索引。
        /// </summary>
        /// <param name="source">要搜索的子序列</param>
        /// <param name="pattern">要在源中搜索的序列</param>
        /// <returns>如果在源中找到该模式，则为 source 中匹配子序列的第一个元素的起始索引从 0 开始的索引；否则，为 -1。</returns>
        public static int FirstIndexOfSequence(
            IEnumerable<byte> source,
            IEnumerable<byte> pattern)
        {
            // The search begins at index 0.
            return FirstIndexOfSequence(source, pattern, 0);
        }
        /// <summary>
        /// 从指定的起始索引开始，搜索源中与模式匹配的子序列的第一个元素的索引。
        /// </summary>
        /// <param name="source">要搜索的子序列</param>
        /// <param name="pattern">要在源中搜索的序列</param>
        /// <param name="startIndex">开始搜索的起始索引。</param>
        /// <returns>如果在源中找到该模式，则为 source 中匹配子序列的第一个元素的起始索引从 0 开始的索引；否则，为 -1。</returns>
        public static int FirstIndexOfSequence(
            IEnumerable<byte> source,
            IEnumerable<byte> pattern,
            int startIndex)
        {
            // Stays -1 when the pattern is longer than the source or never matches.
            int result = -1;

            int sourceLength = source.Count();
            int patternLength = pattern.Count();
            if (sourceLength >= patternLength)
            {
                // This is the last start position where the whole pattern still fits; a 7-byte
                // source and a 2-byte pattern give 5.
                int lastIndex = sourceLength - patternLength;
                // A startIndex beyond lastIndex skips the loop, so the result is -1.
                for (int i = startIndex; i <= lastIndex; i++)
                {
                    // Each candidate re-walks the source with Skip and Take, so the cost grows
                    // with source length times pattern length; an empty pattern matches at the
                    // first index tried.
                    if (source.Skip(i).Take(patternLength).SequenceEqual(pattern))
                    {
                        result = i;
                        break;
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// 从末尾开始，逆向搜索源中与模式匹配的子序列的第一个元素的索引。
        /// </summary>
        /// <param name="source">要搜索的子序列</param>
        /// <param name="pattern">要在源中搜索的序列</param>
        /// <returns>如果在源中找到该模式，则为 source 中匹配子序列的第一个元素的起始索引从 0 开始的索引；否则，为 -1。</returns>
        public static int LastIndexOfSequence(
            IEnumerable<byte> source,
            IEnumerable<byte> pattern) {
            // Same scan as FirstIndexOfSequence but from the end, so the last occurrence is found,
            // or -1 if there is none.
            int result = -1;

            int sourceLength = source.Count();
            int patternLength = pattern.Count();
            if (sourceLength >= patternLength) {
                int lastIndex = sourceLength - patternLength;
                // Starts at the last position where the pattern fits; for 55 55 55 and pattern 55
                // 55 the result is 1, where the forward search gives 0.
                for (int i = lastIndex; i >= 0; i--) {
                    if (source.Skip(i).Take(patternLength).SequenceEqual(pattern)) {
                        result = i;
                        break;
                    }
                }
            }

            return result;
        }
    }
}
