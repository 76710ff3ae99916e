// Stand-in for VideoCaptureDevice and VideoCapabilities of AForge.Video.DirectShow (AForge.NET,
// not served by any registry here). A capture device is opened through DirectShow, which is not
// present here: the device behind a moniker is never found, so it reports no capabilities, never
// starts running and raises no frame.
using System;
using System.Drawing;
using AForge.Video;

namespace AForge.Video.DirectShow
{
    /// <summary>
    /// A video capture device opened by its moniker string.
    /// </summary>
    public class VideoCaptureDevice
    {
        private readonly string _deviceMoniker;

        /// <summary>
        /// Initializes the device for the moniker; nothing is opened until Start.
        /// </summary>
        public VideoCaptureDevice(string deviceMoniker)
        {
            _deviceMoniker = deviceMoniker;
        }

        /// <summary>
        /// Raised for each captured frame.
        /// </summary>
        public event NewFrameEventHandler NewFrame;

        /// <summary>
        /// The frame sizes and rates the device offers. The device cannot be reached here, so
        /// the list is empty.
        /// </summary>
        public VideoCapabilities[] VideoCapabilities
        {
            get { return new VideoCapabilities[0]; }
        }

        /// <summary>
        /// The capability to use on the next Start (null: the device's default).
        /// </summary>
        public VideoCapabilities VideoResolution { get; set; }

        /// <summary>
        /// Whether the capture is running. It never runs here.
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <summary>
        /// Starts capturing. The device behind the moniker is not found, so the capture does not
        /// start and IsRunning stays false.
        /// </summary>
        public void Start()
        {
            IsRunning = false;
        }

        /// <summary>
        /// Asks the capture to stop without waiting.
        /// </summary>
        public void SignalToStop()
        {
            IsRunning = false;
        }

        /// <summary>
        /// Stops the capture.
        /// </summary>
        public void Stop()
        {
            IsRunning = false;
        }

        /// <summary>
        /// Shows the device's own settings dialog. The device behind the moniker cannot be
        /// created here.
        /// </summary>
        public void DisplayPropertyPage(IntPtr parentWindow)
        {
            if (string.IsNullOrEmpty(_deviceMoniker))
            {
                throw new ArgumentException("Video source is not specified.");
            }
            throw new ApplicationException("Failed creating device object for moniker.");
        }

        /// <summary>
        /// Whether the device has a crossbar (a video input switch). The device behind the
        /// moniker cannot be created here, so it has none.
        /// </summary>
        public bool CheckIfCrossbarAvailable()
        {
            return false;
        }

        /// <summary>
        /// Shows the crossbar's settings dialog. The device behind the moniker cannot be
        /// created here.
        /// </summary>
        public void DisplayCrossbarPropertyPage(IntPtr parentWindow)
        {
            if (string.IsNullOrEmpty(_deviceMoniker))
            {
                throw new ArgumentException("Video source is not specified.");
            }
            throw new ApplicationException("Failed creating device object for moniker.");
        }
    }

    /// <summary>
    /// One frame size and rate that a device offers.
    /// </summary>
    public class VideoCapabilities
    {
        internal VideoCapabilities(Size frameSize, int averageFrameRate, int bitCount)
        {
            FrameSize = frameSize;
            AverageFrameRate = averageFrameRate;
            BitCount = bitCount;
        }

        /// <summary>
        /// The frame size in pixels.
        /// </summary>
        public Size FrameSize { get; private set; }

        /// <summary>
        /// The average frame rate, frames per second.
        /// </summary>
        public int AverageFrameRate { get; private set; }

        /// <summary>
        /// Bits per pixel.
        /// </summary>
        public int BitCount { get; private set; }

        /// <summary>
        /// Two capabilities are equal when frame size and bit count are.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as VideoCapabilities);
        }

        /// <summary>
        /// Two capabilities are equal when frame size and bit count are.
        /// </summary>
        public bool Equals(VideoCapabilities other)
        {
            if ((object)other == null)
            {
                return false;
            }
            return FrameSize == other.FrameSize && BitCount == other.BitCount;
        }

        /// <summary>
        /// Hash of frame size and bit count.
        /// </summary>
        public override int GetHashCode()
        {
            return FrameSize.GetHashCode() ^ BitCount;
        }

        /// <summary>
        /// Equality by value; two nulls are equal.
        /// </summary>
        public static bool operator ==(VideoCapabilities a, VideoCapabilities b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if ((object)a == null || (object)b == null)
            {
                return false;
            }
            return a.Equals(b);
        }

        /// <summary>
        /// Inequality by value.
        /// </summary>
        public static bool operator !=(VideoCapabilities a, VideoCapabilities b)
        {
            return !(a == b);
        }
    }
}
