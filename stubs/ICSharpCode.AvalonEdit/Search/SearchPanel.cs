// Stand-in for ICSharpCode.AvalonEdit.Search.SearchPanel: the find box of a text editor. Once
// installed, Ctrl+F opens it over the editor; Enter or F3 selects the next match (case
// insensitive, wrapping around), Escape closes it.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ICSharpCode.AvalonEdit.Search
{
    /// <summary>
    /// A find box for a text editor.
    /// </summary>
    public class SearchPanel : Control
    {
        /// <summary>
        /// Matching is always a plain, case-insensitive substring search in the current culture,
        /// forward only, with wrap-around; the AvalonEdit panel also offers match case, whole words
        /// and regular expressions, and highlights every match.
        /// </summary>
        private readonly TextEditor _editor;
        private readonly Popup _popup;
        private readonly TextBox _searchBox;

        private SearchPanel(TextEditor editor)
        {
            _editor = editor;
            _searchBox = new TextBox { Width = 200, Margin = new Thickness(4) };
            _searchBox.KeyDown += SearchBox_KeyDown;
            _popup = new Popup
            {
                PlacementTarget = editor,
                Placement = PlacementMode.Relative,
                StaysOpen = true,
                Child = new Border
                {
                    Background = SystemColors.ControlBrush,
                    BorderBrush = SystemColors.ActiveBorderBrush,
                    BorderThickness = new Thickness(1),
                    Child = _searchBox
                }
            };
            editor.CommandBindings.Add(new CommandBinding(ApplicationCommands.Find, (s, e) => Open()));
            editor.InputBindings.Add(new KeyBinding(ApplicationCommands.Find, Key.F, ModifierKeys.Control));
            editor.PreviewKeyDown += (s, e) =>
            {
                // The key is tested without modifiers, so Shift+F3 also searches forward here,
                // while AvalonEdit binds Shift+F3 to find previous.
                if (e.Key == Key.F3)
                {
                    FindNext();
                    e.Handled = true;
                }
            };
        }

        /// <summary>
        /// Gives the editor a find box.
        /// </summary>
        public static SearchPanel Install(TextEditor editor)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");
            return new SearchPanel(editor);
        }

        private void Open()
        {
            _popup.HorizontalOffset = Math.Max(0, _editor.ActualWidth - 220);
            _popup.IsOpen = true;
            _searchBox.Focus();
            _searchBox.SelectAll();
        }

        private void SearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.F3)
            {
                FindNext();
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                _popup.IsOpen = false;
                if (_editor.TextArea != null)
                    _editor.TextArea.Focus();
                e.Handled = true;
            }
        }

        private void FindNext()
        {
            TextBox area = _editor.TextArea;
            string pattern = _searchBox.Text;
            if (area == null || string.IsNullOrEmpty(pattern))
                return;
            string text = area.Text;
            int start = area.SelectionStart + area.SelectionLength;
            int index = start <= text.Length ? text.IndexOf(pattern, start, StringComparison.CurrentCultureIgnoreCase) : -1;
            if (index < 0)
                index = text.IndexOf(pattern, StringComparison.CurrentCultureIgnoreCase);
            if (index < 0)
                return;
            area.Select(index, pattern.Length);
            area.Focus();
        }
    }
}
