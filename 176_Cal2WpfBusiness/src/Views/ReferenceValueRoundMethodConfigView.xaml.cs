/*
 * Code-behind with no logic beyond InitializeComponent, for the view registered as
 * ReferenceValueRoundMethodConfigView.
 */
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Views
{
    [ExportUIVisualizer("ReferenceValueRoundMethodConfigView")]
    public partial class ReferenceValueRoundMethodConfigView
    {
        public ReferenceValueRoundMethodConfigView()
        {
            InitializeComponent();
        }
    }
}
