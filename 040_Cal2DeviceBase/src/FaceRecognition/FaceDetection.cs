namespace Cal2.Device.Base.FaceRecognition
{
    /// <summary>
    /// A face found in an image: its rectangle in pixels and the detector's confidence.
    /// </summary>
    public class FaceDetection
    {
        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
        public double Confidence { get; }

        public FaceDetection(int left, int top, int right, int bottom, double confidence)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
            Confidence = confidence;
        }
    }
}
