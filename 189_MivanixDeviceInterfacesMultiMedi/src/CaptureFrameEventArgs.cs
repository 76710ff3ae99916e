using System.Threading;

namespace Cal2.Device.Interfaces.MultiMedia
{
    /// <summary>
    /// Raised for each captured frame; the Token lets a handler drop the frame if capture is being
    /// stopped.
    /// </summary>
    public delegate void CaptureFrameEventHandler(object sender, CaptureFrameEventArgs eventArgs);

    /// <summary>
    /// Class CaptureFrameEventArgs.
    /// </summary>
    public class CaptureFrameEventArgs
    {
        /// <summary>
        /// The video frame
        /// </summary>
        public FrameInfo Frame;

        /// <summary>
        /// The cancellation token
        /// </summary>
        public CancellationToken Token;
    }
}
