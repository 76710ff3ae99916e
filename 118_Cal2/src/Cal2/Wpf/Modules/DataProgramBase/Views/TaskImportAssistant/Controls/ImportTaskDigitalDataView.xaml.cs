namespace Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant.Controls
{
	/// <summary>
	/// Interaction logic for ImportTaskDigitalDataView.xaml
	/// </summary>
	public partial class ImportTaskDigitalDataView
	{
                
		/// <summary>
		/// Partial class with no base; the base type comes from the XAML.
		/// </summary>
		public ImportTaskDigitalDataView()
		{ 
			this.InitializeComponent();
		}
	}
}
