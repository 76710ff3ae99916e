using System.Drawing;
using global::Aspose.Words;

namespace Selbera.Aspose.Word
{
    /// <summary>
    /// A picture key of a Word template and the paragraph it is in. The key (without its marks)
    /// is "Name:img[:width[:height]][&amp;rotation]", e.g. "A:img:3:1.5&amp;90": the picture
    /// named A, 3 by 1.5 in size, turned by 90 degrees. A size left out is 0.
    /// </summary>
    public class WordPictureModel
    {
        public WordPictureModel(string key, Node paragraph)
        {
            Key = key;
            Paragraph = paragraph;

            string body = key;
            int rotateIndex = body.LastIndexOf('&');
            if (rotateIndex >= 0)
            {
                string rotate = body.Substring(rotateIndex + 1);
                if (rotate == "90")
                    RotateFlipType = RotateFlipType.Rotate90FlipNone;
                else if (rotate == "180")
                    RotateFlipType = RotateFlipType.Rotate180FlipNone;
                else if (rotate == "270")
                    RotateFlipType = RotateFlipType.Rotate270FlipNone;
                body = body.Substring(0, rotateIndex);
            }

            int markIndex = body.IndexOf(WordHelper.ImgMarkStr);
            Name = markIndex >= 0 ? body.Substring(0, markIndex) : body;
            string[] sizes = markIndex >= 0 ? body.Substring(markIndex + WordHelper.ImgMarkStr.Length).Split(':') : new string[0];
            double value;
            if (sizes.Length > 1 && double.TryParse(sizes[1], out value))
            {
                Width = value;
            }
            if (sizes.Length > 2 && double.TryParse(sizes[2], out value))
            {
                Height = value;
            }
        }

        /// <summary>
        /// The key as written between the marks.
        /// </summary>
        public string Key { get; set; }

        public string Name { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public RotateFlipType RotateFlipType { get; set; } = RotateFlipType.RotateNoneFlipNone;

        public Node Paragraph { get; set; }
    }
}
