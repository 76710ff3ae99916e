// Stand-in for CaptureProperty of OpenCvSharp 3, which the served OpenCvSharp4 names
// VideoCaptureProperties; Set hands each property on to the OpenCvSharp4 VideoCapture.
namespace OpenCvSharp
{
    /// <summary>
    /// The capture properties the callers set (same numbers as OpenCV's CAP_PROP_*).
    /// </summary>
    public enum CaptureProperty
    {
        FrameWidth = 3,
        FrameHeight = 4,
    }

    /// <summary>
    /// The OpenCvSharp 3 form of VideoCapture.Set.
    /// </summary>
    public static class CapturePropertyExtensions
    {
        /// <summary>
        /// Sets the property on the capture; returns whether the backend took it.
        /// </summary>
        public static bool Set(this VideoCapture capture, CaptureProperty property, double value)
        {
            return capture.Set((VideoCaptureProperties)(int)property, value);
        }
    }
}
