/*
 * Code-behind for a Metro window registered through a UI visualizer export attribute. The
 * constructor only initializes the components defined in XAML.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.BaseData.Views
{
    /// <summary>
    /// AttachmentRemarkEditView 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Modules_Attachment_AttachmentRemarkEditView")]
    public partial class AttachmentRemarkEditView : MetroWindow
    {
        public AttachmentRemarkEditView()
        {
            InitializeComponent();
        }
    }
}
