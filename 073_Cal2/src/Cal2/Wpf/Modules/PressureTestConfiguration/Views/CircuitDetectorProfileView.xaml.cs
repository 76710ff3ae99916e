/*
 * Code-behind for a view laid out in XAML; it adds no behaviour of its own.
 */
namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    ///     电路检测器方案视图
    /// </summary>
    public partial class CircuitDetectorProfileView
    {
        /// <summary>
        ///     默认构造
        /// </summary>
        public CircuitDetectorProfileView()
        {
            // Loads the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
