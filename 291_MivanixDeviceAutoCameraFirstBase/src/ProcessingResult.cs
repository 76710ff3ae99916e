namespace Cal2.Device.AutoCameraFirstBase
{
    /// <summary>
    /// What the native reader gave for one frame: the grey levels it measured on the image and on
    /// the dial circle, and the reading (NaN when none could be made).
    /// </summary>
    public class ProcessingResult
    {
        public ProcessingResult(int imageGray, int circleGray, double value)
        {
            ImageGray = imageGray;
            CircleGray = circleGray;
            Value = value;
        }

        public int ImageGray { get; private set; }

        public int CircleGray { get; private set; }

        public double Value { get; private set; }
    }
}
