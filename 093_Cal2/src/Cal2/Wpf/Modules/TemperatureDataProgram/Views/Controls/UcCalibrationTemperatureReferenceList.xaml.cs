/*
 * Code-behind for a user control whose content comes entirely from its XAML.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.Controls
{
  public partial class UcCalibrationTemperatureReferenceList : UserControl
  {
    public UcCalibrationTemperatureReferenceList()
    {
      InitializeComponent();
    }
  }
}
