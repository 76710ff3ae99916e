/*
 * Hosts a XAML-defined channel setup view whose code-behind only loads its components.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TestProgramBase
{
	public partial class UcMultiplexSwitchCHSetup : UserControl
    {
		public UcMultiplexSwitchCHSetup()
        {
            InitializeComponent();
        }
	}
}
