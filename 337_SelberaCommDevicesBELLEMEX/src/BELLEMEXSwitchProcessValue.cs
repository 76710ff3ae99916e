using System;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.BELLEMEX
{
    /// <summary>
    /// The states of the two contacts of one switch channel, as the board reports them.
    /// </summary>
    [Serializable]
    public class BELLEMEXSwitchProcessValue
    {
        public BELLEMEXSwitchProcessValue(int channel, OpenCloseState highActionState, OpenCloseState lowActionState)
        {
            Channel = channel;
            HighActionState = highActionState;
            LowActionState = lowActionState;
        }

        /// <summary>
        /// The channel, from 1.
        /// </summary>
        public int Channel { get; private set; }

        /// <summary>
        /// The state of the first contact (the channel's first bit).
        /// </summary>
        public OpenCloseState HighActionState { get; private set; }

        /// <summary>
        /// The state of the second contact (the channel's second bit).
        /// </summary>
        public OpenCloseState LowActionState { get; private set; }
    }
}
