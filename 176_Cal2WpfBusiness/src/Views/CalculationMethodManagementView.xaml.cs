/*
 * Code-behind with no logic beyond InitializeComponent, for the view registered as
 * CalculationMethodManagementView.
 */
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Views
{
    [ExportUIVisualizer("CalculationMethodManagementView")]
    public partial class CalculationMethodManagementView
    {
        public CalculationMethodManagementView()
        {
            InitializeComponent();
        }
    }
}
