namespace Cal2.Device.Base.InstrumentRecognizer
{
    /// <summary>
    /// One reading area found on a digital gauge: its rectangle in pixels and the value read
    /// there. Two areas are equal when their rectangles are equal.
    /// </summary>
    public class RecognizeAreaInfo
    {
        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }

        public double Value { get; set; } = double.NaN;

        public string StrValue { get; set; } = string.Empty;

        /// <summary>
        /// The area the reader currently reads from.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// The area the recognizer recommends.
        /// </summary>
        public bool IsRecommended { get; set; }

        /// <summary>
        /// The colour the auto reader outlines the area with on its snapshot; red, the colour of
        /// its pen, until set.
        /// </summary>
        public System.Drawing.Color BorderColor { get; set; } = System.Drawing.Color.Red;

        public override bool Equals(object obj)
        {
            var other = obj as RecognizeAreaInfo;
            return other != null && Left == other.Left && Top == other.Top
                && Right == other.Right && Bottom == other.Bottom;
        }

        public override int GetHashCode()
        {
            return Left ^ (Top << 8) ^ (Right << 16) ^ (Bottom << 24);
        }
    }
}
