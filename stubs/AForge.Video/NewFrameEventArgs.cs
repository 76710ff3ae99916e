// Stand-in for the frame event of AForge.Video (AForge.NET, not served by any registry here):
// the arguments a video source hands to its NewFrame listeners.
using System;
using System.Drawing;

namespace AForge.Video
{
    /// <summary>
    /// Handles a new frame of a video source.
    /// </summary>
    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);

    /// <summary>
    /// Arguments of the NewFrame event: the frame the source has just captured.
    /// </summary>
    public class NewFrameEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance with the captured frame.
        /// </summary>
        public NewFrameEventArgs(Bitmap frame)
        {
            Frame = frame;
        }

        /// <summary>
        /// The captured frame; the source owns it, so listeners clone what they keep.
        /// </summary>
        public Bitmap Frame { get; }
    }
}
