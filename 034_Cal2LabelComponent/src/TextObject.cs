/*
 * Text label object whose value becomes its Text. It is drawn in black with its own font, either
 * wrapped inside its bounds or as one line starting at its top-left point.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;

namespace Cal2.LabelComponent
{
    [Serializable]
    public class TextObject : LabelObject//文本
    {
        public TextObject(string name, Font font, float x, float y, float width, float height)
            : base(name, x, y, width, height)
        {
            // Drawing reads this font directly, and DrawString throws on a null font.
            this.Font = font;
        }

        /// <summary>
        /// 获取或设置或是否指定边界
        /// </summary>
        public bool MultiLine { get; set; }

        /// <summary>
        /// 文字Font
        /// </summary>
        public Font Font { get; set; }

        /// <summary>
        /// 文字
        /// </summary>
        public string Text { get; set; }

        public override void SetValue(string value)
        {
            this.Text = value;
        }

        public override void DrawObject(PrintPageEventArgs e)
        {
            // Only the MultiLine form uses Width and Height, laying the text out inside that
            // rectangle; otherwise the text starts at (X, Y) and the size is ignored.
            if (this.MultiLine)
            { e.Graphics.DrawString(this.Text, this.Font, Brushes.Black, new RectangleF(this.X, this.Y, this.Width, this.Height)); }
            else
            { e.Graphics.DrawString(this.Text, this.Font, Brushes.Black, this.X, this.Y); }
        }
    }
}
