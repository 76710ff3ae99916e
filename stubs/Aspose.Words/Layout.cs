// Stand-in for Aspose.Words.Layout (paid, not served here). There is no page layout: pages are
// told apart only by page breaks, paragraphs that start a new page and sections.
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Words.Layout
{
    /// <summary>
    /// Tells on which page the nodes of a document's bodies start.
    /// </summary>
    public class LayoutCollector
    {
        private readonly Dictionary<Node, int> _StartPages = new Dictionary<Node, int>();

        public LayoutCollector(Document doc)
        {
            int page = 1;
            bool first = true;
            foreach (Section section in doc.Sections)
            {
                bool sectionStart = true;
                foreach (Node child in section.Body.Children)
                {
                    Paragraph paragraph = child as Paragraph;
                    if (!first && (sectionStart || (paragraph != null && paragraph.PageBreakBefore)))
                    {
                        page++;
                    }
                    Register(child, page);
                    page += child.GetText().Count(c => c == ControlChar.PageBreak);
                    first = false;
                    sectionStart = false;
                }
            }
            PageCount = page;
        }

        internal int PageCount { get; private set; }

        /// <summary>
        /// The 1-based page the node starts on; 0 for a node outside the bodies (e.g. in a
        /// header).
        /// </summary>
        public int GetStartPageIndex(Node node)
        {
            int page;
            return _StartPages.TryGetValue(node, out page) ? page : 0;
        }

        private void Register(Node node, int page)
        {
            _StartPages[node] = page;
            CompositeNode composite = node as CompositeNode;
            if (composite != null)
            {
                foreach (Node inner in composite.Descendants<Node>())
                {
                    _StartPages[inner] = page;
                }
            }
        }
    }
}
