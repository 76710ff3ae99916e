/*
 * Code-behind with no logic beyond InitializeComponent, for the view registered as
 * Cal2UI_System_DictionaryManagementView.
 */
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Views
{
    [ExportUIVisualizer("Cal2UI_System_DictionaryManagementView")]
    public partial class SystemDictionaryManagementView 
    {
        public SystemDictionaryManagementView()
        {
            InitializeComponent();
        }
    }
}
