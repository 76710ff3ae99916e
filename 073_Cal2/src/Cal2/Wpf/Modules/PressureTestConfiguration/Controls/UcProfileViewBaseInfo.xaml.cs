/*
 * Code-behind for the profile base-information control; its constructor only loads the XAML
 * content, with no handlers or state.
 */
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Controls
{
    /// <summary>
    /// UcProfileViewBaseInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UcProfileViewBaseInfo : UserControl
    {
        public UcProfileViewBaseInfo()
        {
            InitializeComponent();
        }
    }
}
