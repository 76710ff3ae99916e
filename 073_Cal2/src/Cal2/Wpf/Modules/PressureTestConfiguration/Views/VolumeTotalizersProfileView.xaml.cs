/*
 * Code-behind for a view laid out in XAML; it adds no behaviour of its own.
 */
namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    ///     体积累积器方案视图
    /// </summary>
    public partial class VolumeTotalizersProfileView
    {
        /// <summary>
        ///     默认构造
        /// </summary>
        public VolumeTotalizersProfileView()
        {
            // Loads the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
