namespace Cal2.Device.Base.InstrumentRecognizer
{
    /// <summary>
    /// The rectangle of the recognized instrument in the camera image, in pixels.
    /// </summary>
    public class RecognizeDUTRegion
    {
        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }
    }
}
