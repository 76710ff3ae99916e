/*
 * Code-behind for a view laid out in XAML; it adds no behaviour of its own.
 */
namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    ///     信号隔离器/转换器方案视图
    /// </summary>
    public partial class SignalIsolatorORConverterProfileView
    {
        /// <summary>
        ///     默认构造
        /// </summary>
        public SignalIsolatorORConverterProfileView()
        {
            // Loads the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
