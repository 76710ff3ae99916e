/*
 * When the confirm button is clicked while keyboard focus sits inside a NumericUpDown, writes the
 * edited TextBox text back to its binding source and then takes keyboard focus away from the
 * editor. FindAncestor finds the enclosing NumericUpDown and TextBox by walking up the visual
 * tree, or the logical tree for content elements.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// FlowmeterReverseCalDataInput.xaml 的互動邏輯
    /// </summary>
    public partial class FlowmeterReverseCalDataInput : UserControl
    {
        public FlowmeterReverseCalDataInput()
        {
            InitializeComponent();
            // Click is raised before a button's Command executes, so the bound value is already
            // written back when any command on this button runs.
            this.btnConfirmDataInput.Click += BtnConfirmDataInput_Click;
        }

        private void BtnConfirmDataInput_Click(object sender, RoutedEventArgs e)
        {
            var focused = Keyboard.FocusedElement as DependencyObject;
            if (focused == null) return;

            // 找是否是在 NumericUpDown 裡
            var num = FindAncestor<NumericUpDown>(focused);
            // If focus is anywhere outside a NumericUpDown, the click does nothing here.
            if (num == null) return;

            // 如果焦點在 NumericUpDown 裡的 TextBox，先做 Binding 更新
            var tb = focused as TextBox ?? FindAncestor<TextBox>(focused);
            if (tb != null)
            {
                var be = BindingOperations.GetBindingExpression(tb, TextBox.TextProperty);
                be?.UpdateSource();

                // 把焦點先移走，確保不再拉 Caret/IME
                tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }

            var btn = sender as Button;
            if (btn != null && btn.Focusable && btn.IsEnabled)
            {
                    btn.Focus();
            }
            else
            {
                    this.Focus();
            }

            // Focusing the button or the control first pulls focus out of the editor. ClearFocus
            // then leaves no element with keyboard focus.
            Keyboard.ClearFocus();

        }

        /// <summary>
        /// Returns current itself when it is already a T. Returns null at the root, or at an
        /// element that is neither a visual nor a FrameworkContentElement.
        /// </summary>
        private static T FindAncestor<T>(DependencyObject current) where T : DependencyObject
        {
                while (current != null)
                {
                    if (current is T) return (T)current;

                    // 先走 Visual 樹，再走 Logical 樹
                    if (current is Visual || current is System.Windows.Media.Media3D.Visual3D)
                        current = VisualTreeHelper.GetParent(current);
                    else if (current is FrameworkContentElement fce)
                        current = fce.Parent; // Logical 父節點
                    else
                        current = null;
                }
                return null;
        }
    }
}
