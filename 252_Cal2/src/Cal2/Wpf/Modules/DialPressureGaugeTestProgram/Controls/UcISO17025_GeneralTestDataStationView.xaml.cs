/*
 * Code-behind for a WPF user control that exposes IsShowTAR, IsEnableAltitudeCorrection and
 * IsHorizontalLayout as boolean dependency properties defaulting to false, for a parent view to
 * bind. Its single handler, for a DataGrid's SelectionChanged, takes the set point selected in the
 * first UUT test panel of a PressureTestProgramBaseViewModel DataContext and scrolls the grid to
 * that row.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Controls
{
    /// <summary>
    /// UcISO17025_GeneralTestDataStationView.xaml 的互動邏輯
    /// </summary>
    public partial class UcISO17025_GeneralTestDataStationView : UserControl
    {
        public UcISO17025_GeneralTestDataStationView()
        {
            InitializeComponent();
        }

        public bool IsShowTAR
        {
            get { return (bool)GetValue(IsShowTARProperty); }
            set { SetValue(IsShowTARProperty, value); }
        }

        public static readonly DependencyProperty IsShowTARProperty = DependencyProperty.Register("IsShowTAR", typeof(bool), typeof(UcISO17025_GeneralTestDataStationView),
        new PropertyMetadata(false));



        public bool IsEnableAltitudeCorrection
        {
            get { return (bool)GetValue(IsEnableAltitudeCorrectionProperty); }
            set { SetValue(IsEnableAltitudeCorrectionProperty, value); }
        }

        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty = DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool), typeof(UcISO17025_GeneralTestDataStationView),
        new PropertyMetadata(false));

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is PressureTestProgramBaseViewModel)) return;
                PressureTestProgramBaseViewModel vm = this.DataContext as PressureTestProgramBaseViewModel;
                // Both the null and the empty case must return here, since index 0 is read next.
                if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0) return;
                SetPointDataBase data = vm.UUTTestPanels[0].SelectedPressureSetPointData;

                // The grid scrolled is whichever raised the event; a sender of another type throws
                // InvalidCastException, which the empty catch discards like any other exception.
                DataGrid dg = (DataGrid)sender;
                dg.ScrollIntoView(data);
            }
            catch { }
        }

        public bool IsHorizontalLayout
        {
            get { return (bool)GetValue(IsHorizontalLayoutProperty); }
            set { SetValue(IsHorizontalLayoutProperty, value); }
        }

        /// <summary>
        /// The name string passed to Register must match the wrapper property, since XAML bindings
        /// locate the property by that name.
        /// </summary>
        public static readonly DependencyProperty IsHorizontalLayoutProperty = DependencyProperty.Register("IsHorizontalLayout", typeof(bool), typeof(UcISO17025_GeneralTestDataStationView),
        new PropertyMetadata(false));
    }
}
