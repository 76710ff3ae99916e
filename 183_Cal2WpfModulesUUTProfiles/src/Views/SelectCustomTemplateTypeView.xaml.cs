/*
 * Code-behind for the template type selection window, marked with ExportUIVisualizer under
 * Cal2ModuleSelectCustomTemplateTypeView; its constructor only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUTProfiles.Views
{
	/// <summary>
	/// SelectCustomTemplateTypeView.xaml 的交互逻辑
	/// </summary>
    [ExportUIVisualizer("Cal2ModuleSelectCustomTemplateTypeView")]
	public partial class SelectCustomTemplateTypeView : MetroWindow
	{
        public SelectCustomTemplateTypeView()
		{
			this.InitializeComponent();
		}
	}
}
