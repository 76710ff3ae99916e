// Stand-in for MVCView, the C# entry points of the MVC USB camera SDK (MVCAPI), which no registry
// here serves. The camera is a device that is not present: initialization finds no camera and
// every call on a camera handle fails with an error code.
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Receives a frame from the camera: the frame data and the user pointer given with the callback.
/// </summary>
public delegate void ImageDataReceivedHandle(IntPtr lpParam, IntPtr lpUser);

/// <summary>
/// The MVC USB camera SDK.
/// </summary>
public static class MVCView
{
    /// <summary>
    /// The SDK's answer when no camera is present.
    /// </summary>
    private const int ErrorNoDevice = -1;

    /// <summary>
    /// The capture settings of a camera.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CapInfoStruct
    {
        /// <summary>The frame buffer.</summary>
        public IntPtr Buffer;

        /// <summary>Capture width in pixels.</summary>
        public int Width;

        /// <summary>Capture height in pixels.</summary>
        public int Height;

        /// <summary>Left edge of the capture window on the sensor.</summary>
        public int HorizontalOffset;

        /// <summary>Top edge of the capture window on the sensor.</summary>
        public int VerticalOffset;

        /// <summary>Exposure.</summary>
        public int Exposure;

        /// <summary>Gains of the three channels.</summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Gain;

        /// <summary>Control flags.</summary>
        public byte Control;
    }

    /// <summary>
    /// Opens the first camera of the class and creates its handle. No camera is present: the
    /// count is 0, the handle empty, and the answer an error.
    /// </summary>
    public static int MV_Usb2Init(string deviceName, out int deviceCount, ref CapInfoStruct capInfo, out IntPtr handle)
    {
        deviceCount = 0;
        handle = IntPtr.Zero;
        return ErrorNoDevice;
    }

    /// <summary>
    /// The number of cameras; fails without a camera handle.
    /// </summary>
    public static int MV_Usb2GetNumberDevices(IntPtr handle, out int deviceCount)
    {
        deviceCount = 0;
        return ErrorNoDevice;
    }

    /// <summary>
    /// Sets the frame callback; fails without a camera.
    /// </summary>
    public static int MV_Usb2SetFrameCallBack(IntPtr handle, ImageDataReceivedHandle callback, IntPtr user)
    {
        return ErrorNoDevice;
    }

    /// <summary>
    /// Changes the capture settings; fails without a camera.
    /// </summary>
    public static int MV_Usb2SetPartOfCapInfo(IntPtr handle, ref CapInfoStruct capInfo)
    {
        return ErrorNoDevice;
    }

    /// <summary>
    /// Starts capturing into the preview window; fails without a camera.
    /// </summary>
    public static int MV_Usb2Start(IntPtr handle, string title, uint style, int x, int y, int width, int height, IntPtr parent, int menu, int threadPriority, int drawThreadPriority)
    {
        return ErrorNoDevice;
    }

    /// <summary>
    /// Releases the camera handle; fails without a camera.
    /// </summary>
    public static int MV_Usb2Uninit(ref IntPtr handle)
    {
        return ErrorNoDevice;
    }
}
