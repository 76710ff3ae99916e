using System;
using AForge.Video.DirectShow;

namespace Cal2.Device.Interfaces.MultiMedia
{
    /// <summary>
    /// Class ResolutionInfo.
    /// </summary>
    public class ResolutionInfo
    {
        /// <summary>
        /// Gets or sets the video capability.
        /// </summary>
        /// <value>The video capability.</value>
        public VideoCapabilities VideoCapability { get; set; }

        #region Base Override Methods

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // Formats the capability as, for example, "1280x720p / 30fps".
            return String.Format("{0}x{1}p / {2}fps",
                VideoCapability.FrameSize.Width,
                VideoCapability.FrameSize.Height,
                VideoCapability.AverageFrameRate);
        }

        /// <summary>
        /// The hash comes from the capability and is persisted as UsingResolutionHashCode. It must
        /// stay consistent with Equals so a saved resolution can be found again.
        /// </summary>
        public override int GetHashCode()
        {
            return this.VideoCapability.GetHashCode();
        }

        /// <summary>
        /// Two instances are equal when their capabilities compare equal with ==.
        /// </summary>
        public override bool Equals(object obj)
        {
            ResolutionInfo info = obj as ResolutionInfo;
            if (info == null)
            {
                return false;
            }
            return this.VideoCapability == info.VideoCapability;
        }

        #endregion
    }
}
