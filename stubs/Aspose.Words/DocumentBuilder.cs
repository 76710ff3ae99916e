// Stand-in for Aspose.Words.DocumentBuilder (paid, not served here); see Nodes.cs.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Aspose.Words.Drawing;

namespace Aspose.Words
{
    /// <summary>
    /// Adds content at a cursor in a document.
    /// </summary>
    public class DocumentBuilder
    {
        private readonly Document _Document;
        private Paragraph _Paragraph;

        public DocumentBuilder(Document doc)
        {
            _Document = doc;
            _Paragraph = doc.Descendants<Paragraph>().LastOrDefault();
        }

        /// <summary>
        /// Moves the cursor to the end of the paragraph (or of the paragraph holding the node).
        /// </summary>
        public void MoveTo(Node node)
        {
            Node current = node;
            while (current != null && !(current is Paragraph))
            {
                current = current.ParentNode;
            }
            if (current == null)
            {
                throw new ArgumentException("The node is not in a paragraph.", nameof(node));
            }
            _Paragraph = (Paragraph)current;
        }

        /// <summary>
        /// Puts the picture in line at the cursor, with the given size in points; a size of 0 or
        /// less takes the picture's own size.
        /// </summary>
        public void InsertImage(Image image, RelativeHorizontalPosition horzPos, double left, RelativeVerticalPosition vertPos, double top, double width, double height, WrapType wrapType)
        {
            if (_Paragraph == null)
            {
                throw new InvalidOperationException("The document has no paragraph to insert into.");
            }
            if (width <= 0)
            {
                width = image.Width * 72.0 / image.HorizontalResolution;
            }
            if (height <= 0)
            {
                height = image.Height * 72.0 / image.VerticalResolution;
            }
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.Png);
                _Paragraph.Add(new Shape(ms.ToArray(), (int)NPOI.XWPF.UserModel.PictureType.PNG, width, height));
            }
        }
    }
}
