/*
 * Code-behind for a toolbar that exposes its set-point content host and can move focus to the
 * auto-recognize button. It also keeps a tooltip open while the pointer is over either the
 * reference info or the tooltip itself.
 */
namespace Cal2.Wpf.Modules.TestProgramBase
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UcTestProgramStationToolbar.xaml
    /// </summary>
    public partial class UcTestProgramStationToolbar : UserControl
    {
        public UcTestProgramStationToolbar()
        {
            this.InitializeComponent();
            // The property starts out pointing at the named XAML element, but its public setter
            // lets callers replace it.
            this.SetPointContentControl = this.setPointContentControl;
        }

        public ContentControl SetPointContentControl { get; set; }

        public void AutoRecognizeDutInfoGotFocus()
        {
            this.btnAutoRecognizeDutInfo.Focus();
        }

        private void referenceInfo_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.toolTip.IsOpen = true;
        }

        private void toolTip_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.toolTip.IsOpen = false;
        }

        private void referenceInfo_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Moving from the reference info onto the tooltip keeps it open; toolTip_MouseLeave
            // closes it once the pointer leaves the tooltip.
            if (this.toolTip.IsMouseOver == false)
            {
                this.toolTip.IsOpen = false;
            }
        }
    }
}
