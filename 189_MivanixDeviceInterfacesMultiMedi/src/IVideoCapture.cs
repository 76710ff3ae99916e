/*
 * Describes a video source that finds devices, initializes with a default or chosen device, starts
 * and stops live capture, and raises frame events that carry a FrameInfo.
 */
using System.Collections.Generic;

namespace Cal2.Device.Interfaces.MultiMedia
{
    public interface IVideoCapture
    {
        VideoCaptureDeviceInfo Device { get; }
        List<VideoCaptureDeviceInfo> SystemDevices { get; }
        FrameInfo LatestFrame { get; }

        event CaptureFrameEventHandler NewFrame;
        event CaptureFrameEventHandler SnapshotFrame;

        List<VideoCaptureDeviceInfo> Detect();
        void Initialize();
        void Initialize(VideoCaptureDeviceInfo sourceDevice);
        void StartLive();
        void StopLive();
    }
}
