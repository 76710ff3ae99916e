using System.Linq;
using global::Aspose.Words;
using global::Aspose.Words.Layout;
using global::Aspose.Words.Replacing;

namespace Selbera.Aspose.Word
{
    /// <summary>
    /// Cuts a document into one document a page: a page's document is a copy of the whole that
    /// keeps only the body content starting on that page, without its page breaks.
    /// </summary>
    public class DocumentPageSplitter
    {
        private readonly Document _Document;

        public DocumentPageSplitter(Document source)
        {
            _Document = source;
        }

        /// <summary>
        /// The document of the page with the given 1-based index.
        /// </summary>
        public Document GetDocumentOfPage(int pageIndex)
        {
            Document page = _Document.Clone();
            LayoutCollector collector = new LayoutCollector(page);
            foreach (Section section in page.Sections.ToList())
            {
                foreach (Node node in section.Body.ChildNodes)
                {
                    if (collector.GetStartPageIndex(node) != pageIndex)
                    {
                        node.Remove();
                    }
                }
                if (section.Body.ChildNodes.Count == 0)
                {
                    section.Remove();
                }
            }
            page.Range.Replace("&m", string.Empty, new FindReplaceOptions());
            return page;
        }
    }
}
