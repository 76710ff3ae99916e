/*
 * Code-behind for a view laid out in XAML; it adds no behaviour of its own.
 */
namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    ///     测量记录仪方案视图
    /// </summary>
    public partial class MeasurementRecorderProfileView
    {
        /// <summary>
        ///     默认构造
        /// </summary>
        public MeasurementRecorderProfileView()
        {
            // Loads the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
