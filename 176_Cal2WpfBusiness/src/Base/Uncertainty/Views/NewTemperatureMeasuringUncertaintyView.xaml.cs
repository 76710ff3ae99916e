using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Base.Uncertainty.Views
{
    /// <summary>
    /// The uncertainty record editor that 093's temperature data program and
    /// <see cref="ViewModels.TemperatureUncertaintyManagementViewModel"/> show under this key with a
    /// <see cref="Base.ViewModels.NewTemperatureMeasuringUncertaintyViewModel"/>; it only loads its XAML,
    /// the view model saves the record and closes the window through its close request.
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Temperature_Uncertainty_Edit_View")]
    public partial class NewTemperatureMeasuringUncertaintyView : MetroWindow
    {
        public NewTemperatureMeasuringUncertaintyView()
        {
            InitializeComponent();
        }
    }
}
