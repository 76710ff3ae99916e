/*
 * Tags a pressure switch card edit view with a visualizer key spelled with Eidt, unlike the class
 * name, so lookups need the key exactly as written.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// PressureSwitchCardEditView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UIPressureSwitchCardEidtView")]
    public partial class PressureSwitchCardEditView 
    {
        public PressureSwitchCardEditView()
        {
            // Builds the element tree from XAML.
            InitializeComponent();
        }
    }
}
