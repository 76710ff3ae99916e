 
 
/*
 * Code-behind for a user control whose constructor only loads its XAML content through
 * InitializeComponent; it adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Controls.TemperatureAccuracys
{
    /// <summary>
    /// UcBatchTemperatureSensorReolution.xaml 的交互逻辑
    /// </summary>
    public partial class UcBatchTemperatureSensorReolution : UserControl
    {
        public UcBatchTemperatureSensorReolution()
        {
            InitializeComponent();
        }

    }
}
