/*
 * Code-behind for a test data view. It exposes IsShowTAR and IsEnableAltitudeCorrection as
 * dependency properties, both false by default. It keeps its data grid scrolled to the set point
 * chosen in a PressureTestProgramBaseViewModel DataContext.
 */
using System.Windows;
using System.Windows.Controls;


namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Controls
{
    /// <summary>
    /// UcGeneralTestDataView.xaml 的互動邏輯
    /// </summary>
    public partial class UcGeneralTestDataView : UserControl
    {
        public static readonly DependencyProperty IsShowTARProperty =
            DependencyProperty.Register("IsShowTAR", typeof(bool), typeof(UcGeneralTestDataView), new PropertyMetadata(false));
        public bool IsShowTAR
        {
            get { return (bool)GetValue(IsShowTARProperty); }
            set { this.SetValue(IsShowTARProperty, value); }
        }

        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty =
          DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool), typeof(UcGeneralTestDataView), new PropertyMetadata(false));
        public bool IsEnableAltitudeCorrection
        {
            get { return (bool)GetValue(IsEnableAltitudeCorrectionProperty); }
            set { this.SetValue(IsEnableAltitudeCorrectionProperty, value); }
        }
        public UcGeneralTestDataView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On each selection change, scrolls the sending grid to SelectedPressureSetPointData of
        /// UUTTestPanels[0]. It returns early for any other DataContext type or a null or empty
        /// panel list, and any exception raised inside is caught and ignored.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(DataContext is TestProgramBase.ViewModels.PressureTestProgramBaseViewModel))
                    return;

                var model = DataContext as TestProgramBase.ViewModels.PressureTestProgramBaseViewModel;
                if (model.UUTTestPanels == null || model.UUTTestPanels.Count == 0)
                    return;
                // Only the first panel is consulted, even when the view model holds several.
                var selectedSetPointData = model.UUTTestPanels[0].SelectedPressureSetPointData;
                var dataGrid = (DataGrid)sender;
                dataGrid.ScrollIntoView(selectedSetPointData);
            }
            catch
            {
            }
        }

    }
}
