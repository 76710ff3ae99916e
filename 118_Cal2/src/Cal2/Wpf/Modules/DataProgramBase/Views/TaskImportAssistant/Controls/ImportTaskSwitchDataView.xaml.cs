/*
 * Code-behind for a partial view whose base type comes from its XAML; the constructor only builds
 * the markup's element tree.
 */
using System.Windows.Controls;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
namespace Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant.Controls
{
	/// <summary>
	/// Interaction logic for ImportTaskSwitchDataView.xaml
	/// </summary>
	public partial class ImportTaskSwitchDataView
	{
        public ImportTaskSwitchDataView()
        {
            this.InitializeComponent();
           
        }

    }
}
