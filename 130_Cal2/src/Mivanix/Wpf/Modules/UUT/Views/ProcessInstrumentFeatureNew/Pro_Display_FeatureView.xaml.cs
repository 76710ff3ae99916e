/*
 * Plain WPF user control code-behind: the constructor calls InitializeComponent to build the
 * XAML-declared content, and no other code runs here.
 */
using System.Windows;
using System.Windows.Controls;


namespace Cal2.Wpf.Modules.UUT.Views.ProcessInstrumentFeatureNew
{
    /// <summary>
    /// Pro_Display_FeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class Pro_Display_FeatureView :UserControl
    {
        public Pro_Display_FeatureView()
        {
            this.InitializeComponent();
        }
    }
}
