/*
 * Adds nothing to UcTestProgramBase; the empty constructor leaves all behavior to the base class.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls
{
    public class UcTemperatureTestProgramBase: Cal2.Wpf.Modules.TestProgramBase.Controls.UcTestProgramBase
    {
        public UcTemperatureTestProgramBase()
        {
        }
    }
}
