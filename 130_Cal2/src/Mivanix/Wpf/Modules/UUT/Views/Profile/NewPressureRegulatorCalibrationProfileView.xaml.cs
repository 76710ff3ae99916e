/*
 * Calibration profile window whose width follows the bound view model: after the XAML is built, it
 * listens for DataContext changes and, when the new context is a
 * PressureRegulatorCalibrationProfileViewModel, picks a width from the profile's
 * IsIgnoreLowPressureGauge flag. Any other or null context leaves the width as it was.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Metro.Controls;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// NewPressureRegulatorCalibrationProfileView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.NewPressureRegulatorCalibrationProfileView")]
    public partial class NewPressureRegulatorCalibrationProfileView : MetroWindow
    {
        public NewPressureRegulatorCalibrationProfileView()
        {
            InitializeComponent();
            // The handler runs on each later DataContext assignment, so the width is recomputed
            // whenever a new view model is set.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(OnDataContextChanged);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                PressureRegulatorCalibrationProfileViewModel vm = this.DataContext as PressureRegulatorCalibrationProfileViewModel;
                if (vm!= null)
                {
                    // Profile must be a PressureRegulatorCalibrationProfile; otherwise the as-cast
                    // gives null and reading the flag throws. Example: flag true gives Width 500,
                    // false gives 1000.
                    this.Width = (vm.Profile as PressureRegulatorCalibrationProfile).IsIgnoreLowPressureGauge ? 500 : 1000;
                }
            }
        }
    }
}
