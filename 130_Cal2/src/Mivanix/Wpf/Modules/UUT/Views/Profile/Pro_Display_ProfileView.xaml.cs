/*
 * MetroWindow code-behind that only loads its XAML; the ExportUIVisualizer key is exactly its
 * namespace-qualified type name.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;


namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// Pro_Display_ProfileView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.Pro_Display_ProfileView")]
    public partial class Pro_Display_ProfileView : MetroWindow
    {
        public Pro_Display_ProfileView()
        {
            InitializeComponent();
        }
    }
}
