// Stand-in for the document object model of Aspose.Words (paid, not served here): documents,
// sections, bodies, headers and footers, paragraphs with text runs and pictures, tables. Files
// are read and written as .docx through NPOI (XWPF); text, tables, pictures, page breaks and the
// header and footer texts are kept, character and paragraph formatting is not.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Aspose.Words.Drawing;
using Aspose.Words.Replacing;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    /// <summary>
    /// Characters that stand for structure in the text of nodes.
    /// </summary>
    internal static class ControlChar
    {
        public const char ParagraphBreak = '\r';
        public const char Cell = '\a';
        public const char PageBreak = '\f';
    }

    /// <summary>
    /// How an appended document's formatting is taken over.
    /// </summary>
    public enum ImportFormatMode
    {
        KeepSourceFormatting = 1
    }

    /// <summary>
    /// A node of the document tree.
    /// </summary>
    public abstract class Node
    {
        internal CompositeNode Parent;

        public CompositeNode ParentNode
        {
            get { return Parent; }
        }

        public Document Document
        {
            get { return this as Document ?? (Parent == null ? null : Parent.Document); }
        }

        /// <summary>
        /// The text of the node with its structure characters (paragraph ends, cell ends, page
        /// breaks).
        /// </summary>
        public abstract string GetText();

        public Range Range
        {
            get { return new Range(this); }
        }

        public abstract Node Clone(bool isCloneChildren);

        /// <summary>
        /// Takes the node out of its parent.
        /// </summary>
        public void Remove()
        {
            if (Parent != null)
            {
                Parent.RemoveChild(this);
            }
        }
    }

    /// <summary>
    /// A node that holds other nodes.
    /// </summary>
    public abstract class CompositeNode : Node
    {
        internal readonly List<Node> Children = new List<Node>();

        /// <summary>
        /// The child nodes as they are now.
        /// </summary>
        public NodeCollection ChildNodes
        {
            get { return new NodeCollection(Children.ToList()); }
        }

        public override string GetText()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Node child in Children)
            {
                sb.Append(child.GetText());
            }
            return sb.ToString();
        }

        public void RemoveAllChildren()
        {
            foreach (Node child in Children)
            {
                child.Parent = null;
            }
            Children.Clear();
        }

        internal void RemoveChild(Node node)
        {
            if (Children.Remove(node))
            {
                node.Parent = null;
            }
        }

        internal T Add<T>(T node) where T : Node
        {
            return Insert(Children.Count, node);
        }

        internal T Insert<T>(int index, T node) where T : Node
        {
            node.Remove();
            node.Parent = this;
            Children.Insert(index, node);
            return node;
        }

        internal IEnumerable<T> ChildrenOf<T>() where T : Node
        {
            return Children.OfType<T>();
        }

        /// <summary>
        /// Every node of the given type below this one, in document order.
        /// </summary>
        internal IEnumerable<T> Descendants<T>() where T : Node
        {
            foreach (Node child in Children)
            {
                if (child is T)
                {
                    yield return (T)child;
                }
                CompositeNode composite = child as CompositeNode;
                if (composite != null)
                {
                    foreach (T inner in composite.Descendants<T>())
                    {
                        yield return inner;
                    }
                }
            }
        }

        internal T CopyChildrenTo<T>(T copy, bool isCloneChildren) where T : CompositeNode
        {
            if (isCloneChildren)
            {
                foreach (Node child in Children)
                {
                    copy.Add(child.Clone(true));
                }
            }
            return copy;
        }
    }

    /// <summary>
    /// Nodes of one kind under a parent, in order.
    /// </summary>
    public class NodeCollection<T> : IEnumerable<T> where T : Node
    {
        private readonly Func<List<T>> _Items;

        internal NodeCollection(Func<List<T>> items)
        {
            _Items = items;
        }

        public int Count
        {
            get { return _Items().Count; }
        }

        public T this[int index]
        {
            get { return _Items()[index]; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _Items().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Nodes of any kind.
    /// </summary>
    public class NodeCollection : NodeCollection<Node>
    {
        internal NodeCollection(List<Node> nodes)
            : base(() => nodes)
        {
        }
    }

    /// <summary>
    /// A whole document: its sections.
    /// </summary>
    public class Document : CompositeNode
    {
        /// <summary>
        /// An empty document with one empty section.
        /// </summary>
        public Document()
        {
            Section section = Add(new Section());
            section.Body.Add(new Paragraph());
        }

        /// <summary>
        /// Reads a .docx file.
        /// </summary>
        public Document(string fileName)
        {
            DocxFile.Read(this, fileName);
        }

        internal Document(bool empty)
        {
        }

        public SectionCollection Sections
        {
            get { return new SectionCollection(this); }
        }

        /// <summary>
        /// The number of pages, counted from the page breaks and sections (the stand-in does no
        /// page layout).
        /// </summary>
        public int PageCount
        {
            get { return new Layout.LayoutCollector(this).PageCount; }
        }

        public new Document Clone()
        {
            return (Document)Clone(true);
        }

        public override Node Clone(bool isCloneChildren)
        {
            return CopyChildrenTo(new Document(true), isCloneChildren);
        }

        /// <summary>
        /// Appends copies of the sections of the other document.
        /// </summary>
        public void AppendDocument(Document srcDoc, ImportFormatMode importFormatMode)
        {
            foreach (Section section in srcDoc.Sections)
            {
                Add(section.Clone(true));
            }
        }

        /// <summary>
        /// Writes the document as a .docx file.
        /// </summary>
        public void Save(string fileName)
        {
            DocxFile.Write(this, fileName);
        }
    }

    /// <summary>
    /// A section: its body and its headers and footers. Each section after the first starts a
    /// new page.
    /// </summary>
    public class Section : CompositeNode
    {
        public Section()
        {
            Add(new Body());
        }

        private Section(bool empty)
        {
        }

        public Body Body
        {
            get { return ChildrenOf<Body>().FirstOrDefault(); }
        }

        public HeaderFooterCollection HeadersFooters
        {
            get { return new HeaderFooterCollection(this); }
        }

        public override string GetText()
        {
            return Body == null ? string.Empty : Body.GetText();
        }

        public override Node Clone(bool isCloneChildren)
        {
            return CopyChildrenTo(new Section(true), isCloneChildren);
        }
    }

    public class SectionCollection : NodeCollection<Section>
    {
        internal SectionCollection(Document document)
            : base(() => document.ChildrenOf<Section>().ToList())
        {
        }
    }

    /// <summary>
    /// The main text of a section: paragraphs and tables.
    /// </summary>
    public class Body : CompositeNode
    {
        public ParagraphCollection Paragraphs
        {
            get { return new ParagraphCollection(this); }
        }

        public TableCollection Tables
        {
            get { return new TableCollection(this); }
        }

        public override Node Clone(bool isCloneChildren)
        {
            return CopyChildrenTo(new Body(), isCloneChildren);
        }
    }

    /// <summary>
    /// A header or footer of a section.
    /// </summary>
    public class HeaderFooter : CompositeNode
    {
        internal HeaderFooter(bool isHeader)
        {
            IsHeader = isHeader;
        }

        internal bool IsHeader { get; private set; }

        public ParagraphCollection Paragraphs
        {
            get { return new ParagraphCollection(this); }
        }

        public override Node Clone(bool isCloneChildren)
        {
            return CopyChildrenTo(new HeaderFooter(IsHeader), isCloneChildren);
        }
    }

    public class HeaderFooterCollection : NodeCollection<HeaderFooter>
    {
        internal HeaderFooterCollection(Section section)
            : base(() => section.ChildrenOf<HeaderFooter>().ToList())
        {
        }
    }

    /// <summary>
    /// A paragraph: text runs and pictures.
    /// </summary>
    public class Paragraph : CompositeNode
    {
        /// <summary>
        /// Whether the paragraph starts a new page.
        /// </summary>
        internal bool PageBreakBefore { get; set; }

        public override string GetText()
        {
            return base.GetText() + ControlChar.ParagraphBreak;
        }

        public override Node Clone(bool isCloneChildren)
        {
            return CopyChildrenTo(new Paragraph() { PageBreakBefore = PageBreakBefore }, isCloneChildren);
        }

        /// <summary>
        /// Replaces each occurrence of the text in the paragraph; the replacement goes into the
        /// run where the occurrence starts. Returns the number of replacements.
        /// </summary>
        internal int Replace(string pattern, string replacement, FindReplaceOptions options)
        {
            if (string.IsNullOrEmpty(pattern))
            {
                return 0;
            }
            StringComparison comparison = options != null && options.MatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            replacement = replacement ?? string.Empty;
            int count = 0;
            int from = 0;
            while (true)
            {
                List<Run> runs = ChildrenOf<Run>().ToList();
                string text = string.Concat(runs.Select(r => r.Text));
                int index = from <= text.Length ? text.IndexOf(pattern, from, comparison) : -1;
                if (index < 0)
                {
                    return count;
                }
                ReplaceSpan(runs, index, pattern.Length, replacement);
                from = index + replacement.Length;
                count++;
            }
        }

        private static void ReplaceSpan(List<Run> runs, int start, int length, string replacement)
        {
            int offset = 0;
            int end = start + length;
            bool placed = false;
            foreach (Run run in runs)
            {
                string text = run.Text;
                int runStart = offset;
                int runEnd = offset + text.Length;
                offset = runEnd;
                if (runEnd <= start || runStart >= end || text.Length == 0)
                {
                    continue;
                }
                int cutFrom = Math.Max(start, runStart) - runStart;
                int cutTo = Math.Min(end, runEnd) - runStart;
                string kept = text.Substring(0, cutFrom) + (placed ? string.Empty : replacement) + text.Substring(cutTo);
                run.Text = kept;
                placed = true;
            }
        }
    }

    public class ParagraphCollection : NodeCollection<Paragraph>
    {
        internal ParagraphCollection(CompositeNode parent)
            : base(() => parent.ChildrenOf<Paragraph>().ToList())
        {
        }
    }

    /// <summary>
    /// A piece of text of a paragraph; '\f' in it is a page break.
    /// </summary>
    public class Run : Node
    {
        private string _Text = string.Empty;

        internal Run(string text)
        {
            Text = text;
        }

        public string Text
        {
            get { return _Text; }
            set { _Text = value ?? string.Empty; }
        }

        public override string GetText()
        {
            return Text;
        }

        public override Node Clone(bool isCloneChildren)
        {
            return new Run(Text);
        }
    }

    /// <summary>
    /// The text of a node, for finding and replacing.
    /// </summary>
    public class Range
    {
        private readonly Node _Node;

        internal Range(Node node)
        {
            _Node = node;
        }

        public int Replace(string pattern, string replacement)
        {
            return Replace(pattern, replacement, new FindReplaceOptions());
        }

        /// <summary>
        /// Replaces the text in every paragraph of the node; an occurrence does not reach over a
        /// paragraph end. As in Aspose.Words, "&amp;m" stands for a page break and "&amp;&amp;"
        /// for "&amp;". Returns the number of replacements.
        /// </summary>
        public int Replace(string pattern, string replacement, FindReplaceOptions options)
        {
            pattern = ExpandMetaCharacters(pattern);
            replacement = ExpandMetaCharacters(replacement);
            Paragraph paragraph = _Node as Paragraph;
            if (paragraph != null)
            {
                return paragraph.Replace(pattern, replacement, options);
            }
            CompositeNode composite = _Node as CompositeNode;
            if (composite == null)
            {
                return 0;
            }
            int count = 0;
            foreach (Paragraph p in composite.Descendants<Paragraph>().ToList())
            {
                count += p.Replace(pattern, replacement, options);
            }
            return count;
        }

        private static string ExpandMetaCharacters(string text)
        {
            if (string.IsNullOrEmpty(text) || text.IndexOf('&') < 0)
            {
                return text;
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '&' && i + 1 < text.Length && (text[i + 1] == 'm' || text[i + 1] == '&'))
                {
                    sb.Append(text[i + 1] == 'm' ? ControlChar.PageBreak : '&');
                    i++;
                }
                else
                {
                    sb.Append(text[i]);
                }
            }
            return sb.ToString();
        }
    }
}
