/*
 * A profile window with no behaviour in code; the constructor loads the XAML markup, and the
 * attribute key repeats the full namespace-qualified name.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;


namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// Pro_Digital_IndicatorProfileView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.Pro_Digital_IndicatorProfileView")]
    public partial class Pro_Digital_IndicatorProfileView : MetroWindow
    {
        public Pro_Digital_IndicatorProfileView()
        {
            InitializeComponent();
        }
    }
}
