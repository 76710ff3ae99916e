/*
 * Code-behind for the ISO17025 variant of the station test data view. It exposes IsShowTAR,
 * IsEnableAltitudeCorrection and IsHorizontalLayout as dependency properties defaulting to false,
 * and scrolls its data grid to the selected set point.
 */
using System.Windows;
using System.Windows.Controls;



namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Controls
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

        /// <summary>
        /// Uses the same scrolling steps as the general views but accepts only a
        /// GeneralTestProgramViewModel DataContext; with any other type, or with no UUT panels, it
        /// does nothing.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(DataContext is ViewModels.GeneralTestProgramViewModel))
                    return;

                var model = DataContext as ViewModels.GeneralTestProgramViewModel;
                if (model.UUTTestPanels == null || model.UUTTestPanels.Count == 0)
                    return;
                // Reads the first panel's selection, so the grid follows panel 0 whatever the grid
                // itself has selected; exceptions from here on are swallowed by the empty catch.
                var selectedSetPointData = model.UUTTestPanels[0].SelectedPressureSetPointData;
                var dataGrid = (DataGrid)sender;
                dataGrid.ScrollIntoView(selectedSetPointData);
            }
            catch
            {
            }
        }

        public static readonly DependencyProperty IsShowTARProperty =
           DependencyProperty.Register("IsShowTAR", typeof(bool), typeof(UcISO17025_GeneralTestDataStationView), new PropertyMetadata(false));
        public bool IsShowTAR
        {
            get { return (bool)GetValue(IsShowTARProperty); }
            set { this.SetValue(IsShowTARProperty, value); }
        }

        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty =
         DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool), typeof(UcISO17025_GeneralTestDataStationView), new PropertyMetadata(false));
        public bool IsEnableAltitudeCorrection
        {
            get { return (bool)GetValue(IsEnableAltitudeCorrectionProperty); }
            set { this.SetValue(IsEnableAltitudeCorrectionProperty, value); }
        }

        /// <summary>
        /// Defaults to false and is stored as a dependency property so XAML can bind to it or style
        /// on it.
        /// </summary>
        public static readonly DependencyProperty IsHorizontalLayoutProperty =
         DependencyProperty.Register("IsHorizontalLayout", typeof(bool), typeof(UcISO17025_GeneralTestDataStationView), new PropertyMetadata(false));
        public bool IsHorizontalLayout
        {
            get { return (bool)GetValue(IsHorizontalLayoutProperty); }
            set { this.SetValue(IsHorizontalLayoutProperty, value); }
        }
    }
}
