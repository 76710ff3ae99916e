using System;

namespace Cal2.Device.AutoCamera.Gen2
{
    /// <summary>
    /// 图像缓冲区
    /// </summary>
    public struct ImageBuf
    {
         /// <summary>
        /// 图像数据
        /// </summary>
        public IntPtr ImageData;
 
        /// <summary>
        /// 图像宽度
        /// </summary>
        public int Width;
 
        /// <summary>
        /// 图像高度
        /// </summary>
        public int Height;
 
        /// <summary>
        /// Wraps the frame pointer and its size for the native gauge calls. It holds no copy of the
        /// pixels, so the buffer must stay valid while it is in use.
        /// </summary>
        public ImageBuf(IntPtr imageData, int width, int height)
        {
            this.ImageData = imageData;
            this.Width = width;
            this.Height = height;
        }
    }
}
