/*
 * Code-behind for the station point toolbar of the blood test program. The constructor only loads
 * the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.Controls
{
    /// <summary>
    /// UcBloodTestProgramStationPointToolbar.xaml 的交互逻辑
    /// </summary>
    public partial class UcBloodTestProgramStationPointToolbar : UserControl
    {
        public UcBloodTestProgramStationPointToolbar()
        {
            InitializeComponent();
        }
    }
}
