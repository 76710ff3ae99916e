/*
 * Code-behind that only loads the XAML layout of an exported view.
 */
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TestProgramBase.Views
{
    [ExportUIVisualizer("CAL2UI_BASEDATA_CUSTOMER_MANAGE_VIEW")]
    public partial class CustomerManageView
    {
        public CustomerManageView()
        {
            InitializeComponent();
        }
    }
}
