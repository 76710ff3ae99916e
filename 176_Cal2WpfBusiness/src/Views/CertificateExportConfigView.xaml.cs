/*
 * Code-behind that only loads its markup, exported through ExportUIVisualizer under a key without
 * the Cal2UI prefix.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;
namespace Cal2.Wpf.Business.Views
{
	[Cal2.Windows.UI.ExportUIVisualizer("Cal2ModuleCertificateExportConfigView")]
	public partial class CertificateExportConfigView
	{
		public CertificateExportConfigView()
		{
			this.InitializeComponent();
		}
	}
}
