/*
 * Code-behind for a WPF user control whose constructor only calls InitializeComponent, so its
 * content comes from the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Controls
{
    /// <summary>
    /// Interaction logic for UcVacuumDirectionCheckPanel.xaml
    /// </summary>
    public partial class UcVacuumDirectionCheckPanel : UserControl
    {
        public UcVacuumDirectionCheckPanel()
        {
            InitializeComponent();

        }
    }
}
