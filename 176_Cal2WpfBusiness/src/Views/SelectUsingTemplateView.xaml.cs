/*
 * Code-behind for a Metro-style window that is exported as a UI visualizer under the key
 * "Cal2ModuleSelectUsingTemplateView" and only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Business.Views
{
    /// <summary>
    /// SelectUsingTemplateView.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer("Cal2ModuleSelectUsingTemplateView")]
    public partial class SelectUsingTemplateView : MetroWindow
    {
        public SelectUsingTemplateView()
        {
            this.InitializeComponent();
        }
    }
}
