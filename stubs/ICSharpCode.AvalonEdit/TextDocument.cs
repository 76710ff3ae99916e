// Stand-in for ICSharpCode.AvalonEdit.Document.TextDocument: the text an editor shows and edits.
using System;

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// A text document.
    /// </summary>
    public sealed class TextDocument
    {
        private string _text;

        public TextDocument()
            : this(string.Empty)
        {
        }

        public TextDocument(string initialText)
        {
            _text = initialText ?? string.Empty;
        }

        /// <summary>
        /// Raised after the text changed.
        /// </summary>
        public event EventHandler TextChanged;

        public string Text
        {
            get { return _text; }
            set
            {
                string text = value ?? string.Empty;
                if (text == _text)
                    return;
                _text = text;
                EventHandler handler = TextChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The number of lines (a text without line breaks has one).
        /// </summary>
        public int LineCount
        {
            get
            {
                int count = 1;
                foreach (char c in _text)
                {
                    if (c == '\n')
                        count++;
                }
                return count;
            }
        }
    }
}
