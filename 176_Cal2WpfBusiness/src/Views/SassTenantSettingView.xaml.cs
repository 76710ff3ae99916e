/*
 * Code-behind for a MetroWindow built entirely from XAML, tagged with the key
 * Cal2UI_Business_SassTenantSettingView.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Views
{
    /// <summary>
    /// SassTenantSettingView.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Business_SassTenantSettingView")]
    public partial class SassTenantSettingView : MetroWindow
    {
        public SassTenantSettingView()
        {
            InitializeComponent();
        }
    }
}
