/*
 * Code-behind with no logic of its own: the MetroWindow loads its XAML through InitializeComponent
 * and is tagged with an ExportUIVisualizer key.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Base.Views
{
    /// <summary>
    /// Interaction logic for NewTemperatureCompensatingCableView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Temperature_CompensatingCable_Edit_View")]
    public partial class NewTemperatureCompensatingCableView : MetroWindow
    {
        public NewTemperatureCompensatingCableView()
        {
            InitializeComponent();
        }
    }
}
