namespace Cal2.Device.AutoCameraFirstBase.Math
{
    /// <summary>
    /// The dial outline on the camera image: its centre (X, Y) and its two radii, in pixels.
    /// </summary>
    public class Ellipse
    {
        public float X { get; set; }

        public float Y { get; set; }

        /// <summary>
        /// The horizontal radius.
        /// </summary>
        public float ra { get; set; }

        /// <summary>
        /// The vertical radius.
        /// </summary>
        public float rb { get; set; }
    }
}
