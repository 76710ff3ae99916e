/*
 * Code-behind for a user control whose look and behaviour come from its XAML. The constructor only
 * loads that markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TempFieldTestProgram.Controls
{
    /// <summary>
    /// UcSpaceModelView.xaml 的交互逻辑
    /// </summary>
    public partial class UcSpaceModelView : UserControl
    {
        public UcSpaceModelView()
        {
            InitializeComponent();
        }
    }
}
