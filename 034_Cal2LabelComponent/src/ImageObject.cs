/*
 * Image label object. SetValue loads the picture either from embedded bytes or from a file path,
 * and DrawObject stretches that picture over the object's bounds.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using Cal2.Util;

namespace Cal2.LabelComponent
{
    [Serializable]
    public class ImageObject : LabelObject//图片
    {
        public ImageObject(string name, float x, float y, float width, float height)
            : base(name, x, y, width, height)
        { }

        /// <summary>
        /// 获取或设置是否图片是否已嵌入到标签文件中
        /// </summary>
        public bool IsEmbedded { get; set; }
        /// <summary>
        /// 获取或设置图片数据
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// This field is excluded from serialization, so after deserializing the image is null
        /// until SetValue runs again; Data still holds the bytes.
        /// </summary>
        [NonSerialized]
        private Image _Image;
        /// <summary>
        /// 获取或设置图片
        /// </summary>
        public Image Image
        {
            get { return this._Image; }
            set { this._Image = value; }
        }

        public override void SetValue(string value)
        {
            // When IsEmbedded is set, value is not used and the picture is rebuilt from Data;
            // otherwise value is opened as a file path.
            if (this.IsEmbedded)
            { this.Image = BitmapImageHelper.Bytes2Bitmap(this.Data); }
            else
            { this.Image = Image.FromFile(value); }
        }

        public override void DrawObject(PrintPageEventArgs e)
        {
            // The picture is scaled to fill the X, Y, Width, Height rectangle. SetValue must run
            // first, because DrawImage throws on a null image.
            e.Graphics.DrawImage(this.Image, new RectangleF(this.X, this.Y, this.Width, this.Height));
        }
    }

}
