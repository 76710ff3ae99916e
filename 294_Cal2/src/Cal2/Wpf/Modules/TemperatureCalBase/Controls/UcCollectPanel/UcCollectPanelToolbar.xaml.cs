/*
 * Code-behind for the collect-panel toolbar user control; its constructor only builds the layout
 * defined in XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCollectPanel
{
    /// <summary>
    /// UcCollectPanelToolbar.xaml 的交互逻辑
    /// </summary>
    public partial class UcCollectPanelToolbar : UserControl
    {
        public UcCollectPanelToolbar()
        {
            InitializeComponent(); 
        }
    }
}
