/*
 * Code-behind for the calibration solution configuration user control; it only loads the control's
 * XAML layout.
 */
using System.Windows.Controls;


using Cal2.Wpf.Business.Base;


namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.Task
{
    /// <summary>
    /// UcCalSolutionConfig.xaml 的交互逻辑
    /// </summary>
    public partial class UcCalSolutionConfig : UserControl
    {
         public UcCalSolutionConfig()
        {
            // Builds the visual tree and named elements declared in the XAML.
            this.InitializeComponent();
        }
    }
}
