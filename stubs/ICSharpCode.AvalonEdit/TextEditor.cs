// Stand-in for ICSharpCode.AvalonEdit.TextEditor: a code editor control over a TextDocument, with
// an optional line-number margin (template in Themes/Generic.xaml: a text box PART_TextArea and a
// text block PART_LineNumbers).
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit
{
    /// <summary>
    /// A text editor.
    /// </summary>
    [TemplatePart(Name = PART_TextArea, Type = typeof(TextBox))]
    [TemplatePart(Name = PART_LineNumbers, Type = typeof(TextBlock))]
    public class TextEditor : Control
    {
        private const string PART_TextArea = "PART_TextArea";
        private const string PART_LineNumbers = "PART_LineNumbers";

        public static readonly DependencyProperty DocumentProperty =
            DependencyProperty.Register("Document", typeof(TextDocument), typeof(TextEditor),
                new FrameworkPropertyMetadata(null, OnDocumentChanged));

        public static readonly DependencyProperty ShowLineNumbersProperty =
            DependencyProperty.Register("ShowLineNumbers", typeof(bool), typeof(TextEditor), new FrameworkPropertyMetadata(false));

        private TextBox _textArea;
        private TextBlock _lineNumbers;
        private bool _updating;

        static TextEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextEditor), new FrameworkPropertyMetadata(typeof(TextEditor)));
        }

        public TextEditor()
        {
            Document = new TextDocument();
        }

        public TextDocument Document
        {
            get { return (TextDocument)GetValue(DocumentProperty); }
            set { SetValue(DocumentProperty, value); }
        }

        /// <summary>
        /// The text of the document.
        /// </summary>
        public string Text
        {
            get { return Document != null ? Document.Text : string.Empty; }
            set
            {
                // With no document, this stub creates one; AvalonEdit's setter throws an
                // InvalidOperationException when no document is assigned.
                if (Document == null)
                    Document = new TextDocument();
                Document.Text = value;
            }
        }

        public bool ShowLineNumbers
        {
            get { return (bool)GetValue(ShowLineNumbersProperty); }
            set { SetValue(ShowLineNumbersProperty, value); }
        }

        /// <summary>
        /// The text box that holds the text, once the template is applied.
        /// </summary>
        internal TextBox TextArea
        {
            // In AvalonEdit, TextArea is a public TextArea control with its own caret and
            // selection. Here it is the template's TextBox, and it is null until OnApplyTemplate
            // has run.
            get { return _textArea; }
        }

        /// <summary>
        /// Writes the text to the file, as UTF-8.
        /// </summary>
        public void Save(string fileName)
        {
            File.WriteAllText(fileName, Text, Encoding.UTF8);
        }

        public override void OnApplyTemplate()
        {
            if (_textArea != null)
                _textArea.TextChanged -= TextArea_TextChanged;
            base.OnApplyTemplate();
            _textArea = GetTemplateChild(PART_TextArea) as TextBox;
            _lineNumbers = GetTemplateChild(PART_LineNumbers) as TextBlock;
            if (_textArea != null)
            {
                _textArea.TextChanged += TextArea_TextChanged;
            }
            ShowDocument();
        }

        private static void OnDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = (TextEditor)d;
            var oldDocument = e.OldValue as TextDocument;
            if (oldDocument != null)
                oldDocument.TextChanged -= editor.Document_TextChanged;
            var newDocument = e.NewValue as TextDocument;
            if (newDocument != null)
                newDocument.TextChanged += editor.Document_TextChanged;
            editor.ShowDocument();
        }

        private void Document_TextChanged(object sender, System.EventArgs e)
        {
            ShowDocument();
        }

        private void TextArea_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_updating || Document == null)
                return;
            _updating = true;
            try
            {
                Document.Text = _textArea.Text;
            }
            finally
            {
                _updating = false;
            }
            ShowLineNumberTexts();
        }

        private void ShowDocument()
        {
            if (_textArea != null && !_updating)
            {
                _updating = true;
                try
                {
                    _textArea.Text = Text;
                }
                finally
                {
                    _updating = false;
                }
            }
            ShowLineNumberTexts();
        }

        private void ShowLineNumberTexts()
        {
            if (_lineNumbers == null)
                return;
            int count = Document != null ? Document.LineCount : 1;
            _lineNumbers.Text = string.Join("\n", Enumerable.Range(1, count));
        }
    }
}
