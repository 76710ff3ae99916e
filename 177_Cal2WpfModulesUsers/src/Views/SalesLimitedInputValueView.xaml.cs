/*
 * Code-behind for a MetroWindow carrying an ExportUIVisualizer key; it holds no state or handlers,
 * and its constructor only runs InitializeComponent to build the XAML content.
 */
using System.Windows;
using Cal2.Windows.UI;using Cal2.Metro.Controls;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.Users.Views
{
    /// <summary>
    /// SalesLimitedInputValueView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Users_SalesLimitedInputValueView")]
    public partial class SalesLimitedInputValueView : MetroWindow
    {
        public SalesLimitedInputValueView()
        {
            InitializeComponent();                    
        }
    }
}
