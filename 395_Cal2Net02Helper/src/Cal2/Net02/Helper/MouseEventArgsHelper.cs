namespace Cal2.Net02.Helper
{
    /// <summary>
    /// A mouse click on a camera image, handed to the devices that place the dial's circle centre:
    /// which button, the point clicked and the size the image was shown at.
    /// </summary>
    public class MouseEventArgsHelper
    {
        /// <summary>
        /// True for the right button.
        /// </summary>
        public bool IsRight { get; private set; }

        /// <summary>
        /// The shown height of the image.
        /// </summary>
        public double Height { get; private set; }

        /// <summary>
        /// The shown width of the image.
        /// </summary>
        public double Width { get; private set; }

        /// <summary>
        /// The clicked point, in the shown image's coordinates.
        /// </summary>
        public float X { get; private set; }

        public float Y { get; private set; }

        public MouseEventArgsHelper(bool isRight, double height, double width, double x, double y)
        {
            IsRight = isRight;
            Height = height;
            Width = width;
            X = (float)x;
            Y = (float)y;
        }
    }
}
