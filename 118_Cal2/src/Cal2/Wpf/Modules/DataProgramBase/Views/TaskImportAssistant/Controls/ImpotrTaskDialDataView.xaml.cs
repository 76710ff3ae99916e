namespace Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant.Controls
{
	/// <summary>
	/// Interaction logic for ImpotrTaskDialDataView.xaml
	/// </summary>
	public partial class ImpotrTaskDialDataView
	{
		/// <summary>
		/// Partial class with no base; the base type comes from the XAML.
		/// </summary>
		public ImpotrTaskDialDataView()
		{
			this.InitializeComponent();
		}
	}
}
