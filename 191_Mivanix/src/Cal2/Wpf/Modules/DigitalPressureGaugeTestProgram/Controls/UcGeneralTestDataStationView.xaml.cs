/*
 * Code-behind for a station-level test data view with three boolean dependency properties for XAML
 * to bind. It keeps the data grid scrolled to the set point selected in the view model. It also
 * stretches the otherTestItem panel to the grid's width when its columns fit. The selection
 * handler works only when the DataContext is a PressureTestProgramBaseViewModel; the size handler
 * uses element sizes alone.
 */
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.Windows.Controls.Primitives;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Controls
{
    /// <summary>
    /// UcGeneralTestDataStationView.xaml 的互動邏輯
    /// </summary>
    public partial class UcGeneralTestDataStationView : UserControl
    {
        /// <summary>
        /// Registered with a default of false, like the other two flags here, so the view starts
        /// with each off until a binding or setter changes it.
        /// </summary>
        public static readonly DependencyProperty IsShowTARProperty =
            DependencyProperty.Register("IsShowTAR", typeof(bool), typeof(UcGeneralTestDataStationView), new PropertyMetadata(false));
        public bool IsShowTAR
        {
            get { return (bool)GetValue(IsShowTARProperty); }
            set { this.SetValue(IsShowTARProperty, value); }
        }

        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty =
           DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool), typeof(UcGeneralTestDataStationView), new PropertyMetadata(false));
        public bool IsEnableAltitudeCorrection
        {
            get { return (bool)GetValue(IsEnableAltitudeCorrectionProperty); }
            set { this.SetValue(IsEnableAltitudeCorrectionProperty, value); }
        }

        /// <summary>
        /// Scrolls the grid that raised the event to the first UUT panel's
        /// SelectedPressureSetPointData, not to the grid's own selection; any exception thrown
        /// during the lookup or the scroll is caught and ignored.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(DataContext is PressureTestProgramBaseViewModel))
                    return;

                var model = DataContext as PressureTestProgramBaseViewModel;
                // With a null or empty panel list there is no selected set point to reveal, so the
                // handler stops before indexing panel 0.
                if (model.UUTTestPanels == null || model.UUTTestPanels.Count == 0)
                    return;
                var selectedSetPointData = model.UUTTestPanels[0].SelectedPressureSetPointData;
                var dataGrid = (DataGrid)sender;
                dataGrid.ScrollIntoView(selectedSetPointData);
            }
            catch
            {
            }
        }

        public static readonly DependencyProperty IsHorizontalLayoutProperty =
            DependencyProperty.Register("IsHorizontalLayout", typeof(bool), typeof(UcGeneralTestDataStationView), new PropertyMetadata(false));

        public bool IsHorizontalLayout
        {
            get { return (bool)GetValue(IsHorizontalLayoutProperty); }
            set { this.SetValue(IsHorizontalLayoutProperty, value); }
        }

        public UcGeneralTestDataStationView()
        {
            InitializeComponent();
        }

        private void dataView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var addCollectionComponent = TreeHelper.FindChildren<UcTestItem>(otherTestItem, false).FirstOrDefault();
            // Widens otherTestItem only when one column's footprint times the UniformGrid's
            // Columns is narrower than the grid. The footprint is MinWidth plus left and right
            // margins. For example, MinWidth 200 with margins 5 and 5 over 3 columns gives 630, so
            // an 800-wide grid sets the panel to 800, while a 600-wide grid leaves it unchanged.
            if (addCollectionComponent != null &&
                (((addCollectionComponent as FrameworkElement).MinWidth + ((addCollectionComponent as FrameworkElement).Margin.Left +
                    (addCollectionComponent as FrameworkElement).Margin.Right)) *
                (otherTestItem as UniformGrid).Columns) < dataView.ActualWidth)
            {
                otherTestItem.Width = dataView.ActualWidth;
            }
        }

      

    }
}
