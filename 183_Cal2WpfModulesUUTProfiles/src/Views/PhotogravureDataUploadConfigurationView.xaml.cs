/*
 * Code-behind for the photogravure upload settings window, marked with ExportUIVisualizer under
 * the key Cal2PhotogravureDataUploadConfigurationView; its constructor only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUTProfiles.Views
{
	/// <summary>
	/// PhotogravureDataUploadConfigurationView.xaml 的交互逻辑
	/// </summary>
    [ExportUIVisualizer("Cal2PhotogravureDataUploadConfigurationView")]
	public partial class PhotogravureDataUploadConfigurationView : MetroWindow
	{
        public PhotogravureDataUploadConfigurationView()
		{
			this.InitializeComponent();
		}
	}
}
