// Stand-in for the drawing objects of Aspose.Words (paid, not served here); see Nodes.cs.
namespace Aspose.Words.Drawing
{
    /// <summary>
    /// What a picture's horizontal position is measured from.
    /// </summary>
    public enum RelativeHorizontalPosition
    {
        Page = 1
    }

    /// <summary>
    /// What a picture's vertical position is measured from.
    /// </summary>
    public enum RelativeVerticalPosition
    {
        Page = 1
    }

    /// <summary>
    /// How text flows around a picture.
    /// </summary>
    public enum WrapType
    {
        Inline = 0
    }

    /// <summary>
    /// A picture in a paragraph; its size is in points.
    /// </summary>
    public class Shape : Node
    {
        internal Shape(byte[] imageBytes, int pictureType, double width, double height)
        {
            ImageBytes = imageBytes;
            PictureType = pictureType;
            Width = width;
            Height = height;
        }

        internal byte[] ImageBytes { get; private set; }

        /// <summary>
        /// The picture format as NPOI numbers it.
        /// </summary>
        internal int PictureType { get; private set; }

        internal double Width { get; private set; }

        internal double Height { get; private set; }

        public override string GetText()
        {
            return string.Empty;
        }

        public override Node Clone(bool isCloneChildren)
        {
            return new Shape(ImageBytes, PictureType, Width, Height);
        }
    }
}
