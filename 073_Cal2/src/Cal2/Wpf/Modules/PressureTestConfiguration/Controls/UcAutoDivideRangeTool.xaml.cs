/*
 * Code-behind for a range-splitting tool control that toggles its data context's points-list
 * display on hover: entering shows the list and rechecks the range, while leaving hides it.
 */
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.Profiles;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Controls
{
    /// <summary>
    /// UcAutoDivideRangeTool.xaml 的交互逻辑
    /// </summary>
    public partial class UcAutoDivideRangeTool : UserControl
    {
        public UcAutoDivideRangeTool()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Requires DataContext to be an AutoDividRangeInfo; any other or null context makes the
        /// as-cast yield null, and the member access then throws.
        /// </summary>
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            (this.DataContext as AutoDividRangeInfo).IsShowPointsListStr = true;
            (this.DataContext as AutoDividRangeInfo).CheckRangeIsOver();
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            (this.DataContext as AutoDividRangeInfo).IsShowPointsListStr = false;
        }
    }
}
