using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace Cal2.Util
{
    /// <summary>
    /// Images as bytes, files, GDI bitmaps and WPF bitmap images (photos of instruments, the
    /// pictures of the recognizers).
    /// </summary>
    public class BitmapImageHelper
    {
        /// <summary>
        /// The image file, loaded at once so the file is not kept open.
        /// </summary>
        public static BitmapImage GetBitmapImage(string fileName)
        {
            return Bytes2BitmapImage(File.ReadAllBytes(fileName));
        }

        /// <summary>
        /// The image held in <paramref name="data"/>.
        /// </summary>
        public static BitmapImage Bytes2BitmapImage(byte[] data)
        {
            BitmapImage image = new BitmapImage();
            using (MemoryStream stream = new MemoryStream(data))
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }

        /// <summary>
        /// The GDI bitmap of the image held in <paramref name="data"/>.
        /// </summary>
        public static Bitmap Bytes2Bitmap(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            using (Image image = Image.FromStream(stream))
            {
                return new Bitmap(image);
            }
        }

        /// <summary>
        /// The bitmap as PNG bytes.
        /// </summary>
        public static byte[] Bitmap2Bytes(Bitmap bitmap)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Writes the image bytes to <paramref name="fileName"/> (its folder is made first).
        /// </summary>
        /// <returns>false when there is nothing to write.</returns>
        public static bool Save(byte[] data, string fileName)
        {
            if (data == null || data.Length == 0)
            {
                return false;
            }
            string directory = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllBytes(fileName, data);
            return true;
        }

        /// <summary>
        /// Copies the image file to <paramref name="newFileName"/> (its folder is made first).
        /// </summary>
        /// <returns>Whether the copy is there.</returns>
        public static bool Copy(string fileName, string newFileName)
        {
            string directory = Path.GetDirectoryName(newFileName);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.Copy(fileName, newFileName, true);
            return File.Exists(newFileName);
        }
    }
}
