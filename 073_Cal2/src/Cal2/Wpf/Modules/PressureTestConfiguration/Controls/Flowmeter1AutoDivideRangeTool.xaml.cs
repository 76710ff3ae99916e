/*
 * Code-behind for a user control whose data context is an AutoDividRangeInfo. When the pointer
 * enters the control, it turns on that object's IsShowPointsListStr flag and then calls
 * CheckRangeIsOver. When the pointer leaves, it turns the flag off again.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Controls
{
    /// <summary>
    /// Interaction logic for Flowmeter1AutoDivideRangeTool.xaml
    /// </summary>
    public partial class Flowmeter1AutoDivideRangeTool : UserControl
    {
        public Flowmeter1AutoDivideRangeTool()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The flag is set before CheckRangeIsOver runs, so the check sees the points list already
        /// switched on.
        /// </summary>
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            (this.DataContext as Cal2.DomainModel.Calibration.Profiles.AutoDividRangeInfo).IsShowPointsListStr = true;
            (this.DataContext as Cal2.DomainModel.Calibration.Profiles.AutoDividRangeInfo).CheckRangeIsOver();
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            (this.DataContext as Cal2.DomainModel.Calibration.Profiles.AutoDividRangeInfo).IsShowPointsListStr = false;
        }
    }
}
