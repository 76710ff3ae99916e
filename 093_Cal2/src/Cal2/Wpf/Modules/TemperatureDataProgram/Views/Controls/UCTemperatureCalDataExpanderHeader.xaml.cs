/*
 * Only loads the control's markup through InitializeComponent; this header adds no properties,
 * state or handlers of its own.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.Controls
{
    public partial class UcTemperatureCalDataExpanderHeader : UserControl
    {
        public UcTemperatureCalDataExpanderHeader()
        {
            InitializeComponent();
        }
    }
}
