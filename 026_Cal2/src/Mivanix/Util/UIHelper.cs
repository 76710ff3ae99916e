/*
 * Toggles editability of a WPF control tree. Text boxes and DataGrid columns become read-only,
 * buttons and other plain content controls stop receiving hit tests, and containers are walked
 * recursively. SetUIElementChildrenEnable handles the top-level element and passes its children to
 * SetNotEditable, where true means editable and false means locked.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Util
{
    public class UIHelper
    {
        public static void SetUIElementChildrenEnable(object sender, bool newvalue)
        {
            // A GroupBox is walked only when its content is a Panel; any other content is left as
            // is.
            if (sender is GroupBox && (sender as GroupBox).Content is Panel)
            {
                SetNotEditable(((sender as GroupBox).Content as Panel).Children, newvalue);
            }

            // Only StackPanel and Grid are recognized here; other Panel types passed as sender are
            // not changed.
            if (sender is StackPanel || sender is Grid)
            {
                SetNotEditable((sender as Panel).Children, newvalue);
            }

            if (sender is DataGrid)
            {
                foreach (DataGridColumn column in (sender as DataGrid).Columns)
                {
                    column.IsReadOnly = !newvalue;
                }
            }
        }

        /// <summary>
        /// Branch order matters. Button and UserControl are ContentControls and are tested before
        /// the general ContentControl branch. That branch excludes GroupBox, Expander and
        /// ScrollViewer so they reach their own container branches. Elements of any other type,
        /// such as a WrapPanel or DockPanel, are neither changed nor recursed into.
        /// </summary>
        public static void SetNotEditable(UIElementCollection uiControls, bool value)
        {
            foreach (UIElement uiControl in uiControls)
            {
                if (uiControl is TextBox)
                {
                    (uiControl as TextBox).IsReadOnly = !value;
                }
                else if (uiControl is DataGrid)
                {
                    foreach (DataGridColumn column in (uiControl as DataGrid).Columns)
                    {
                        column.IsReadOnly = !value;
                    }
                }
                else if (uiControl is Button)
                {
                    (uiControl as Button).IsHitTestVisible = value;
                }
                else if (uiControl is UserControl)
                {
                    // Only a UserControl whose Content is a Grid is walked; other content is
                    // ignored.
                    Grid userGrid = (uiControl as UserControl).Content as Grid;
                    if (userGrid != null)
                        SetNotEditable(userGrid.Children, value);
                }
                else if (uiControl is ContentControl && !(uiControl is GroupBox) && !(uiControl is Expander) && !(uiControl is ScrollViewer))
                {
                    (uiControl as ContentControl).IsHitTestVisible = value;
                }
                else if (uiControl is Grid)
                {
                    SetNotEditable((uiControl as Grid).Children, value);
                }
                else if (uiControl is GroupBox)
                {
                    Panel groupPanel = (uiControl as GroupBox).Content as Panel;
                    if (groupPanel != null)
                        SetNotEditable(groupPanel.Children, value);
                }
                else if (uiControl is Expander)
                {
                    (uiControl as Expander).IsHitTestVisible = true;
                    // The expander itself stays hit-testable whatever value is passed; only a
                    // StackPanel or Grid content is recursed into.
                    if ((uiControl as Expander).Content is StackPanel)
                    {
                        StackPanel sp = (uiControl as Expander).Content as StackPanel;
                        SetNotEditable(sp.Children, value);
                    }
                    else if ((uiControl as Expander).Content is Grid)
                    {
                        Grid grid = (uiControl as Expander).Content as Grid;
                        SetNotEditable(grid.Children, value);
                    }
                }
                else if (uiControl is StackPanel)
                {
                    SetNotEditable((uiControl as StackPanel).Children, value);
                }
                else if (uiControl is ScrollViewer)
                {
                    // Only a StackPanel placed directly inside a ScrollViewer is walked.
                    StackPanel panel = (uiControl as ScrollViewer).Content as StackPanel;
                    if (panel != null)
                        SetNotEditable(panel.Children, value);
                }
            }
        }
    }
}
