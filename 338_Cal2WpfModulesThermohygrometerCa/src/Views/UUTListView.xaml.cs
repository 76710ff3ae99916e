/*
 * Code-behind for a view exported as a UI visualizer keyed by its own fully qualified type name;
 * the constructor only loads the XAML.
 */
using System.Windows.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Views
{
    /// <summary>
    /// UUTListView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.ThermohygrometerCalBase.Views.UUTListView")]
    public partial class UUTListView
    {
        public UUTListView()
        {
            this.InitializeComponent();
        }
    }
}
