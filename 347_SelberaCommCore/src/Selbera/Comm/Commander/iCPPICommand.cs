using System;
using System.Collections.Generic;

namespace Selbera.Comm.Commander
{
    /// <summary>
    /// A CPPI binary command: SYNC, FLAG (the address), the control byte, the command code (low
    /// byte, high byte), the data size (low byte, high byte), the data and a check byte (the sum
    /// of every byte before it, modulo 256).
    /// </summary>
    [Serializable]
    public class iCPPICommand : iCommand
    {
        /// <summary>
        /// The byte every CPPI frame starts with.
        /// </summary>
        public const byte Sync = 0xAA;

        public iCPPICommand(byte flag, ushort command, byte[] data)
        {
            Flag = flag;
            Command = command;
            Content = data ?? new byte[0];
            Data = Build(flag, 0, command, Content);
        }

        public byte Flag { get; private set; }

        /// <summary>
        /// The command code.
        /// </summary>
        public ushort Command { get; private set; }

        /// <summary>
        /// The data of the command, without the frame.
        /// </summary>
        public byte[] Content { get; private set; }

        /// <summary>
        /// The frame of a command.
        /// </summary>
        public static byte[] Build(byte flag, byte control, ushort command, byte[] data)
        {
            List<byte> frame = new List<byte>();
            frame.Add(Sync);
            frame.Add(flag);
            frame.Add(control);
            frame.Add((byte)(command & 0xFF));
            frame.Add((byte)(command >> 8));
            frame.Add((byte)(data.Length & 0xFF));
            frame.Add((byte)(data.Length >> 8));
            frame.AddRange(data);
            frame.Add(Checksum(frame, frame.Count));
            return frame.ToArray();
        }

        /// <summary>
        /// Checks a reply frame to <paramref name="command"/> and takes its data: a frame too
        /// short, without SYNC, of a wrong length or check byte gives Fault2001, the reply to
        /// another command Fault2002.
        /// </summary>
        public static bool TryParse(byte[] frame, ushort command, out byte[] data, out iErrorCode errorCode)
        {
            data = new byte[0];
            errorCode = new iErrorCode();
            if (frame == null || frame.Length < 8 || frame[0] != Sync)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }
            int length = frame[5] | (frame[6] << 8);
            if (frame.Length < 8 + length || Checksum(frame, 7 + length) != frame[7 + length])
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }
            if ((frame[3] | (frame[4] << 8)) != command)
            {
                errorCode = iErrorCode.Fault2002;
                return false;
            }
            data = new byte[length];
            Array.Copy(frame, 7, data, 0, length);
            return true;
        }

        /// <summary>
        /// The sum of the first <paramref name="count"/> bytes, modulo 256.
        /// </summary>
        public static byte Checksum(IList<byte> bytes, int count)
        {
            int sum = 0;
            for (int i = 0; i < count; i++)
                sum += bytes[i];
            return (byte)(sum & 0xFF);
        }
    }
}
