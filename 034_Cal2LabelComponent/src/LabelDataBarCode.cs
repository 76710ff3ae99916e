/*
 * Barcode label object that carries encoded content, caption text, a font, a caption position and
 * the spacing between caption and bars.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
namespace Cal2.LabelComponent
{
    public class BarcodeObject:LabelObject//条码
    {
        public BarcodeObject(string name, float x, float y, float width, float height)
            : base(name, x, y, width, height)
        { }

        public bool MultiLine { get; set; }
        public Font Font { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 文本
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 文本位置
        /// </summary>
        public BarcodeTextLocation TextLocation { get; set; }

        /// <summary>
        /// 文本与条码的内边距
        /// </summary>
        public float TextPadding { get; set; }

        /// <summary>
        /// Only the caption Text is filled from the value; the encoded Content has to be set
        /// through its own property.
        /// </summary>
        public override void SetValue(string value)
        {
            this.Text = value;
        }

        public override void DrawObject(PrintPageEventArgs e)
        {
        }
    }

    /// <summary>
    /// Byte-backed caption position. Bottom is 0, so a BarcodeObject whose TextLocation was never
    /// set places its caption at the bottom.
    /// </summary>
    public enum BarcodeTextLocation : byte
    {
        Bottom = 0,

        Top = 1,
    }
}
