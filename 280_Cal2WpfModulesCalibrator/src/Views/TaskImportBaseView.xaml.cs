/*
 * Code-behind for a user control whose constructor only loads the paired XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.Calibrator.Views
{
    /// <summary>
    /// TaskImportBaseView.xaml 的交互逻辑
    /// </summary>
    public partial class TaskImportBaseView : UserControl
    {
        public TaskImportBaseView()
        {
            InitializeComponent();
        }
    }
}
