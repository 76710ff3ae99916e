using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.TAU
{
    /// <summary>
    /// A channel of the TAU.
    /// </summary>
    public class ChannelNumber
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelNumber"/> class for no channel.
        /// </summary>
        public ChannelNumber()
        {
            TAUName = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelNumber"/> class for a channel of a board.
        /// </summary>
        public ChannelNumber(byte board, byte channel)
        {
            BoxIndex = board;
            ChannelIndex = channel;
            TAUName = string.Format("{0}{1:D2}", board, channel);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelNumber"/> class for a sub-channel of a
        /// secondary box.
        /// </summary>
        public ChannelNumber(byte board, byte channel, byte subChannel)
        {
            BoxIndex = board;
            ChannelIndex = channel;
            SubChannelIndex = subChannel;
            TAUName = string.Format("{0}{1:D2}.{2}", board, channel, subChannel);
        }

        /// <summary>
        /// Gets or sets the channel name the TAU knows the channel by: the board number, the two digit
        /// channel number and, for a sub-channel, a dot and the sub-channel number.
        /// </summary>
        public string TAUName { get; set; }

        /// <summary>
        /// Gets or sets the box index.
        /// </summary>
        public int BoxIndex { get; set; }

        /// <summary>
        /// Gets or sets the channel index.
        /// </summary>
        public int ChannelIndex { get; set; }

        /// <summary>
        /// Gets or sets the sub channel index.
        /// </summary>
        public int? SubChannelIndex { get; set; }
    }
}
