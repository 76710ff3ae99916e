/*
 * Code-behind for a Metro-style window that only loads its XAML layout; the attribute tags the
 * window with a string key.
 */
namespace PlatformUUTSearch.Views
{
    using Cal2.Metro.Controls;
    using Cal2.Windows.UI;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// PlatformSearchUUTView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_UUT_PlatformSearchUUTView")]
    public partial class PlatformSearchUUTView : MetroWindow
    {
        public PlatformSearchUUTView()
        {
            InitializeComponent();
        }
    }
}
