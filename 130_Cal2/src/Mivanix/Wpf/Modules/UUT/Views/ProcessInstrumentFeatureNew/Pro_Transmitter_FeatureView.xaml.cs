/*
 * WPF user control code-behind with no behavior of its own; construction just runs
 * InitializeComponent, so all content comes from the XAML half of the class.
 */
using System.Windows;
using System.Windows.Controls;


namespace Cal2.Wpf.Modules.UUT.Views.ProcessInstrumentFeatureNew
{
    /// <summary>
    /// Pro_TransmitterFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class Pro_TransmitterFeatureView : UserControl
    {
        public Pro_TransmitterFeatureView()
        {
            this.InitializeComponent();
        }
    }
}
