using System.Drawing;

namespace Cal2.DomainModel.Properties
{
    /// <summary>
    /// The domain model's resources. The first commit lacks the resource file, so the default user
    /// picture (shown when an account has none) is drawn here: a grey head and shoulders on white.
    /// </summary>
    internal static class Resource1
    {
        /// <summary>
        /// The default user picture (a new bitmap on each read; callers save it to a stream).
        /// </summary>
        internal static Bitmap user
        {
            get
            {
                var bitmap = new Bitmap(64, 64);
                using (Graphics g = Graphics.FromImage(bitmap))
                using (Brush brush = new SolidBrush(Color.FromArgb(160, 160, 160)))
                {
                    g.Clear(Color.White);
                    g.FillEllipse(brush, 20, 8, 24, 24);
                    g.FillEllipse(brush, 8, 36, 48, 40);
                }
                return bitmap;
            }
        }
    }
}
