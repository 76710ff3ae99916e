namespace Cal2.Device.Base.AutoCamera
{
    /// <summary>
    /// The rectangle, in image pixels, where a recognized value was found.
    /// </summary>
    public class ValueRegion
    {
        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }
    }
}
