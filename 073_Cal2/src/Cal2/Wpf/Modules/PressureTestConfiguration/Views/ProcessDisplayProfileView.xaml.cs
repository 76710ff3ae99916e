/*
 * Code-behind for a view laid out in XAML; it adds no behaviour of its own.
 */
namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    ///     过程显示仪方案视图
    /// </summary>
    public partial class ProcessDisplayProfileView
    {
        /// <summary>
        ///     默认构造
        /// </summary>
        public ProcessDisplayProfileView()
        {
            // Loads the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
