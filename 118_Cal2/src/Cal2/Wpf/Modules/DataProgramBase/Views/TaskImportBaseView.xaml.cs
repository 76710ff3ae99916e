/*
 * Code-behind for the task import base user control; the constructor only loads its XAML element
 * tree.
 */
using Cal2.DomainModel.TestConfiguration;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataProgramBase.Views
{
    /// <summary>
    /// Interaction logic for TaskImportBaseView.xaml
    /// </summary>
    public partial class TaskImportBaseView : UserControl
    {
        public TaskImportBaseView()
        {
            InitializeComponent();
        }
    }
}
