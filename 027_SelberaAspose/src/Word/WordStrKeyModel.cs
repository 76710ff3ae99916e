using global::Aspose.Words;

namespace Selbera.Aspose.Word
{
    /// <summary>
    /// A text key of a Word template (with its marks, e.g. "#CS#") and the paragraph it is in.
    /// </summary>
    public class WordStrKeyModel
    {
        public string Key { get; set; }

        public Node Paragraph { get; set; }
    }
}
