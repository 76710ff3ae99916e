/*
 * Code-behind for a WPF user control that has no logic of its own: the constructor only builds the
 * layout defined in its markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.Calibrator.Views.DPCTaskImportAssistant
{
    /// <summary>
	/// DPCTaskImportView.xaml 的交互逻辑
	/// </summary>
	public partial class DPCTaskImportView : UserControl
    {
        public DPCTaskImportView()
        {
            this.InitializeComponent();
        }

    }
}
