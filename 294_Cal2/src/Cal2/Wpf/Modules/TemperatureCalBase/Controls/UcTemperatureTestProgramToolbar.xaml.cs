/*
 * Only loads the toolbar's markup through InitializeComponent; the class adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls
{
    public partial class UcTemperatureTestProgramToolbar : UserControl
    {
        public UcTemperatureTestProgramToolbar()
        {
            InitializeComponent();
        }

    }
}
