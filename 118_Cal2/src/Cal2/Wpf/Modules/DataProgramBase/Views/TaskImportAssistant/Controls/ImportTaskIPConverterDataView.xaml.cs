namespace Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant.Controls
{
	/// <summary>
	/// Interaction logic for ImportTaskIPConverterDataView.xaml
	/// </summary>
	public partial class ImportTaskIPConverterDataView
	{
		/// <summary>
		/// Partial class with no base; the base type comes from the XAML.
		/// </summary>
		public ImportTaskIPConverterDataView()
		{
			this.InitializeComponent();
		}
	}
}
