/*
 * Holds one captured frame as a Bitmap, its encoded bytes and a timestamp, and converts between
 * bitmaps and byte arrays. Clone gives a deep copy so that each receiver can keep a frame of its
 * own.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Cal2.Device.Interfaces.MultiMedia
{
    public class FrameInfo : ICloneable
    {
        public Bitmap Image;
        public byte[] ImageData;

        public DateTime Timestamp;

        public object Clone()
        {
            try
            {
                var frameClone = new FrameInfo
                {
                    Image = (Bitmap)Image?.Clone(),
                    Timestamp = this.Timestamp,
                };
                // A null ImageData throws here, and the catch then returns the original instance
                // instead of a copy.
                frameClone.ImageData = new byte[ImageData.Length];
                ImageData.CopyTo(frameClone.ImageData, 0);
                return frameClone;
            }
            catch (Exception)
            {
                return this;
            }
        }

        private Bitmap UnlockCopy(Bitmap source)
        {
            // Drawing onto a new bitmap gives a copy that does not hold the source's lock.
            Bitmap com = new Bitmap(source.Width, source.Height);
            Graphics g = Graphics.FromImage(com);
            g.DrawImage(source, 0, 0);
            return com;
        }

        public byte[] ConvertBitmap(Bitmap BpSource)
        {
            byte[] Argb32 = null;
            try
            {
                int intWidth = BpSource.Width;
                int intHeight = BpSource.Height;

                Rectangle rect = new Rectangle(0, 0, intWidth, intHeight);
                PixelFormat pixelFormat = BpSource.PixelFormat;
                // Asks for 32bpp ARGB whatever the source format is, so each pixel takes 4 bytes
                // and each row is width*4 bytes long.
                BitmapData bmpData = BpSource.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                IntPtr Iptr = bmpData.Scan0;
                // For example, 640x480 gives 1,228,800 bytes.
                int intSize = intWidth * intHeight * 4;
                Argb32 = new byte[intSize];
                Marshal.Copy(Iptr, Argb32, 0, intSize);
                BpSource.UnlockBits(bmpData);
                return Argb32;
            }
            catch
            {
                Argb32 = null;
                return null;
            }
        }

        public Bitmap Bytes2Bitmap(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            {
                using (Bitmap bmp = new Bitmap(ms))
                {
                    // Copying into a new Bitmap lets the result outlive the stream and the decoded
                    // bitmap, which are disposed on return.
                    return new Bitmap(bmp);
                }
            }
        }
    }
}
