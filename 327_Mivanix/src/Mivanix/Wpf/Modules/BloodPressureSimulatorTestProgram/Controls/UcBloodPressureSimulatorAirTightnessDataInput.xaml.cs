/*
 * Code-behind for the air-tightness data input control. Its constructor fills PressureUnitList
 * with the names of two pressure units so the XAML can offer them as choices.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.Controls
{
    /// <summary>
    /// UcBloodPressureSimulatorAirTightnessDataInput.xaml 的交互逻辑
    /// </summary>
    public partial class UcBloodPressureSimulatorAirTightnessDataInput : UserControl
    {
        public UcBloodPressureSimulatorAirTightnessDataInput()
        {
            this.InitializeComponent();
            // The order is fixed: mmHg first, kPa second.
            PressureUnitList = new List<string> { PressureUnit.mmHg.Name, PressureUnit.kPa.Name };
        }

        private List<string> _PressureUnitList;
        public List<string> PressureUnitList
        {
            get { return _PressureUnitList; }
            set { _PressureUnitList = value; }
        }
    }
}
