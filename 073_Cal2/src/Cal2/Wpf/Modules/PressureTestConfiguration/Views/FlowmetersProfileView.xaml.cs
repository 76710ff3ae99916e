/*
 * Code-behind for a view laid out in XAML, with no behaviour of its own.
 */
namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    ///     流量计方案视图
    /// </summary>
    public partial class FlowmetersProfileView
    {
        /// <summary>
        ///     默认构造
        /// </summary>
        public FlowmetersProfileView()
        {
            // Loads the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
