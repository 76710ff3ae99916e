/*
 * A profile window that only loads its XAML. It also exposes its ExportUIVisualizer key as a
 * public constant.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;


namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// Pro_TemperatureSwitchesProfileView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.Pro_TemperatureSwitchesProfileView")]
    public partial class Pro_TemperatureSwitchesProfileView : MetroWindow
    {
        public Pro_TemperatureSwitchesProfileView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Holds exactly the attribute's key string, so other code can refer to this view without
        /// repeating the literal.
        /// </summary>
        public const string ProTemperatureSwitchesProfileView = "Cal2.Wpf.Modules.UUT.Views.Profile.Pro_TemperatureSwitchesProfileView";
    }
}
