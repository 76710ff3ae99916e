/*
 * Only loads the control's markup through InitializeComponent; no properties or handlers are added
 * here.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.Controls
{
    public partial class UcTemperatureDataProgrameToolBar : UserControl
    {
        public UcTemperatureDataProgrameToolBar()
        {
            InitializeComponent();
        }
    }
}
