using System;
using System.Drawing.Printing;

namespace Cal2.LabelComponent
{
    /// <summary>
    /// Base for every label item; IComparable orders items by ZIndex so lower values are drawn
    /// first and end up underneath.
    /// </summary>
    [Serializable]
    public abstract class LabelObject : IComparable<LabelObject>
    {
        /// <summary>
        /// Each subclass decides what the value string means, such as text, a file path, or nothing
        /// at all.
        /// </summary>
        public abstract void SetValue(string value);

        public abstract void DrawObject(PrintPageEventArgs e);

        public string Name { get; set; }

        public float X { get; set; }

        public float Y { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public bool Visible { get; set; }

        public int ZIndex { get; set; }

        /// <summary>
        /// New objects start visible with ZIndex 0, so items that never set ZIndex keep their
        /// relative order only if the sort happens to preserve it.
        /// </summary>
        public LabelObject(string name, float x, float y, float width, float height)
        {
            this.Name = name;
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
            Visible = true;
        }

        /// <summary>
        /// 比较ZIndex
        /// Integer::CompareTo方法：If x < y; that is, if x is less than y, then the result will be negative. If x == y, then the result will be zero. Or if x > y, then the result will be positive.
        /// 所以ZIndex越小越靠底部,越大越上层
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(LabelObject other)
        {
            // Throws on a null other; a list holding null entries cannot be sorted here.
            return this.ZIndex.CompareTo(other.ZIndex);
        }
    }
}
