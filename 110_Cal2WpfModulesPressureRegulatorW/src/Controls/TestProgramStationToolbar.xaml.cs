/*
 * Code-behind for a toolbar. It exposes its set-point content host to outside code and lets
 * callers move keyboard focus to the auto-recognize button. It also keeps a tooltip open while the
 * pointer is over the reference info element or over the tooltip itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.PressureTestConfiguration;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT;
using System.Windows.Controls.Primitives;
using Cal2.Wpf.Modules.TestProgramBase.Controls;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.Controls
{    
    public partial class TestProgramStationToolbar : UserControl
    {
        public ContentControl SetPointContentControl { get; set; }

        public TestProgramStationToolbar()
        {
            this.InitializeComponent();
            // Set after InitializeComponent because the named field is only filled in by XAML
            // loading; callers may replace the property later.
            this.SetPointContentControl = this.setPointContentControl;
        }

        public void AutoRecognizeDutInfoGotFocus()
        {
            btnAutoRecognizeDutInfo.Focus();
        }
        private void referenceInfo_MouseEnter(object sender, MouseEventArgs e)
        {
            toolTip.IsOpen = true;
        }

        private void toolTip_MouseLeave(object sender, MouseEventArgs e)
        {
            toolTip.IsOpen = false;
        }

        /// <summary>
        /// Closes only if the pointer has not moved into the tooltip, so the user can cross into
        /// it; leaving the tooltip then closes it in toolTip_MouseLeave.
        /// </summary>
        private void referenceInfo_MouseLeave(object sender, MouseEventArgs e)
        {
            if (toolTip.IsMouseOver == false)
            {
                toolTip.IsOpen = false;
            }
        }
    }
}
