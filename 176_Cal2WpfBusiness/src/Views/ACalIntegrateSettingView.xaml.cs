/*
 * Code-behind for a MetroWindow whose content comes from its XAML. ExportUIVisualizer tags it with
 * the key Cal2UI_Business_ACalIntegrateSettingView.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Views
{
    /// <summary>
    /// ACalIntegrateSettingView.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Business_ACalIntegrateSettingView")]
    public partial class ACalIntegrateSettingView : MetroWindow
    {
        public ACalIntegrateSettingView()
        {
            InitializeComponent();
        }
    }
}
