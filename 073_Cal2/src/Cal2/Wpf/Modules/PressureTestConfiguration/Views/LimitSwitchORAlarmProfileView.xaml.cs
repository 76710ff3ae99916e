/*
 * Code-behind for a view laid out in XAML; it adds no behaviour of its own.
 */
namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    ///     限位开关/报警器方案视图
    /// </summary>
    public partial class LimitSwitchORAlarmProfileView
    {
        /// <summary>
        ///     默认构造
        /// </summary>
        public LimitSwitchORAlarmProfileView()
        {
            // Loads the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
