/*
 * Keeps a tooltip open while the pointer is over either the reference info area or the tooltip
 * itself, so the pointer can move onto the tooltip without it closing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// UcSource.xaml 的互動邏輯
    /// </summary>
    public partial class UcSource : UserControl
    {
        public UcSource()
        {
            InitializeComponent();
        }

        private void referenceInfo_MouseEnter(object sender, MouseEventArgs e)
        {
            this.toolTip.IsOpen = true;
        }

        private void toolTip_MouseLeave(object sender, MouseEventArgs e)
        {
            this.toolTip.IsOpen = false;
        }

        private void referenceInfo_MouseLeave(object sender, MouseEventArgs e)
        {
            // Moving from the area onto the tooltip keeps it open; toolTip_MouseLeave closes it
            // later.
            if (!this.toolTip.IsMouseOver)
            {
                this.toolTip.IsOpen = false;
            }
        }
    }
}
