using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Cal2.Device.AutoCameraFirstBase
{
    /// <summary>
    /// Turns the camera's frames into image data.
    /// </summary>
    public static class MyImage
    {
        /// <summary>
        /// The frame's pixels as <paramref name="size"/>.Width × Height 8-bit grey bytes, row by
        /// row, read from the frame buffer the camera handed over.
        /// </summary>
        public static byte[] CorrectionImageData(IntPtr frame, Size size)
        {
            byte[] data = new byte[size.Width * size.Height];
            Marshal.Copy(frame, data, 0, data.Length);
            return data;
        }
    }
}
