 
 
/*
 * Code-behind for a user control whose constructor only loads its XAML content through
 * InitializeComponent, with no further logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Controls
{
    /// <summary>
    /// UcTemperatureSensorReolution.xaml 的交互逻辑
    /// </summary>
    public partial class UcTemperatureSensorReolution : UserControl
    {
        public UcTemperatureSensorReolution()
        {
            InitializeComponent();
        }

      

      
    }
}
