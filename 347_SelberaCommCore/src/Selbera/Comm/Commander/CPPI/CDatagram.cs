using System;

namespace Selbera.Comm.Commander.CPPI
{
    /// <summary>
    /// A CPPI frame as received (the layout of <see cref="iCPPICommand"/>), taken apart.
    /// </summary>
    [Serializable]
    public class CDatagram
    {
        /// <summary>
        /// Reads the frame; a frame without SYNC or shorter than its header has an empty block
        /// and no answer code.
        /// </summary>
        public CDatagram(byte[] frame)
        {
            Block = new byte[0];
            Response = (CResponse)0xFF;
            if (frame == null || frame.Length < 7 || frame[0] != iCPPICommand.Sync)
                return;
            Flag = frame[1];
            Response = (CResponse)frame[2];
            Command = (ushort)(frame[3] | (frame[4] << 8));
            int length = Math.Min(frame[5] | (frame[6] << 8), frame.Length - 7);
            Block = new byte[length];
            Array.Copy(frame, 7, Block, 0, length);
        }

        /// <summary>
        /// The FLAG byte (the address) of the frame.
        /// </summary>
        public byte Flag { get; private set; }

        /// <summary>
        /// The answer code of a reply (its control byte).
        /// </summary>
        public CResponse Response { get; private set; }

        /// <summary>
        /// The command code of the frame.
        /// </summary>
        public ushort Command { get; private set; }

        /// <summary>
        /// The data of the frame.
        /// </summary>
        public byte[] Block { get; private set; }
    }
}
