/*
 * Code-behind of a user control whose constructor only loads its XAML; it adds no properties or
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Controls.CollectPanel
{
    /// <summary>
    /// UcProcessCollectPanel.xaml 的交互逻辑
    /// </summary>
    public partial class UcProcessCollectPanel : UserControl
    {
        public UcProcessCollectPanel()
        {
            InitializeComponent();
        }
    }
}
