/*
 * Code-behind for a view laid out in XAML; it adds no behaviour of its own.
 */
namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    ///     传感器/变送器方案视图
    /// </summary>
    public partial class SensorORTransmitterProfileView
    {
        /// <summary>
        ///     默认构造
        /// </summary>
        public SensorORTransmitterProfileView()
        {
            // Loads the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
