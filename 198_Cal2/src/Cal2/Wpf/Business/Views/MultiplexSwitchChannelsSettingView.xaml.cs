/*
 * Code-behind for a MetroWindow tagged with an export attribute keyed by the view's name; it only
 * loads its markup.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Views
{
    /// <summary>
    /// MultiplexSwitchChannelsSettingView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("MultiplexSwitchChannelsSettingView")]
    public partial class MultiplexSwitchChannelsSettingView : MetroWindow
    {
        public MultiplexSwitchChannelsSettingView()
        {
            // Builds the content declared in the XAML; without this call the window shows nothing.
            InitializeComponent();
        }
    }
}
