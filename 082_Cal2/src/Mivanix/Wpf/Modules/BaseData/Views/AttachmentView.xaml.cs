/*
 * Code-behind for a Metro window exported under a UI visualizer key. The constructor just loads
 * the window's XAML-declared content.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.BaseData.Views
{
    /// <summary>
    /// AttachmentView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Modules_Attachment_AttachmentView")]
    public partial class AttachmentView : MetroWindow
    {
        public AttachmentView()
        {
            InitializeComponent();
        }
    }
}
