/*
 * Code-behind for a WPF user control that exposes two boolean dependency properties, IsShowTAR and
 * IsEnableAltitudeCorrection, both defaulting to false, for a parent view or XAML to bind. Its one
 * handler responds to a DataGrid's SelectionChanged by scrolling into view the set point that the
 * first UUT test panel of an ElectricContactPressureGaugeTestProgramViewModel has selected. It
 * does nothing for any other DataContext or when there are no panels.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels;
using Cal2.DomainModel.Calibration.SetPointData;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Controls
{
    /// <summary>
    /// UcElectricContactPressureGaugeTestDataView.xaml 的互動邏輯
    /// </summary>
    public partial class UcElectricContactPressureGaugeTestDataView : UserControl
    {
        public UcElectricContactPressureGaugeTestDataView()
        {
            InitializeComponent();
        }

        public bool IsShowTAR
        {
            get { return (bool)GetValue(IsShowTARProperty); }
            set { SetValue(IsShowTARProperty, value); }
        }

        /// <summary>
        /// The wrapper above must do nothing but GetValue and SetValue, because bindings and styles
        /// write the value through this registration and skip the wrapper.
        /// </summary>
        public static readonly DependencyProperty IsShowTARProperty = DependencyProperty.Register("IsShowTAR", typeof(bool), typeof(UcElectricContactPressureGaugeTestDataView),
        new PropertyMetadata(false));



        public bool IsEnableAltitudeCorrection
        {
            get { return (bool)GetValue(IsEnableAltitudeCorrectionProperty); }
            set { SetValue(IsEnableAltitudeCorrectionProperty, value); }
        }

        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty = DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool), typeof(UcElectricContactPressureGaugeTestDataView),
        new PropertyMetadata(false));

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is ElectricContactPressureGaugeTestProgramViewModel)) return;
                ElectricContactPressureGaugeTestProgramViewModel vm = this.DataContext as ElectricContactPressureGaugeTestProgramViewModel;
                if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0) return;
                SetPointDataBase data = vm.UUTTestPanels[0].SelectedPressureSetPointData;

                DataGrid dg = (DataGrid)sender;
                dg.ScrollIntoView(data);
            }
            catch { }
        }

    }
}
