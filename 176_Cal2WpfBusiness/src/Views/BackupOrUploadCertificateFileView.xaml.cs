/*
 * Code-behind that only loads its markup. The attribute's key names backup, while the class also
 * names upload.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;
namespace Cal2.Wpf.Business.Views
{
	[Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_SoftwareBusiness_BackupCertificateFileView")]
	public partial class BackupOrUploadCertificateFileView
	{
		public BackupOrUploadCertificateFileView()
		{
			this.InitializeComponent();		
		}
	}
}
