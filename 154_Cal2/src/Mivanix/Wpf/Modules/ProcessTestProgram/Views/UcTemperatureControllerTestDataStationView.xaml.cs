/*
 * Code-behind for a temperature controller test data view with three boolean dependency
 * properties, all false by default. It scrolls the first UUT panel's selected set point into view,
 * widens the extra test item panel to match the grid, and advances calibration on Return.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Util;
using System.Linq;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.Wpf.Modules.TestProgramBase;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    /// <summary>
    /// UcTemperatureControllerTestDataStationView.xaml 的交互逻辑
    /// </summary>
    public partial class UcTemperatureControllerTestDataStationView : UserControl
    {
        public static readonly DependencyProperty IsShowTARProperty = DependencyProperty.Register("IsShowTAR", typeof(bool), typeof(UcTemperatureControllerTestDataStationView), new PropertyMetadata(false));
        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty = DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool), typeof(UcTemperatureControllerTestDataStationView), new PropertyMetadata(false));
        public static readonly DependencyProperty IsHorizontalLayoutProperty = DependencyProperty.Register("IsHorizontalLayout", typeof(bool), typeof(UcTemperatureControllerTestDataStationView), new PropertyMetadata(false));

        public UcTemperatureControllerTestDataStationView()
        {
            InitializeComponent();
        }

        public bool IsShowTAR
        {
            get { return (bool)GetValue(IsShowTARProperty); }
            set { SetValue(IsShowTARProperty, value); }
        }
        public bool IsEnableAltitudeCorrection
        {
            get { return (bool)GetValue(IsEnableAltitudeCorrectionProperty); }
            set { SetValue(IsEnableAltitudeCorrectionProperty, value); }
        }

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Returns without scrolling when the data context is not a
                // PressureTestProgramBaseViewModel or has no UUT panels. Otherwise the first
                // panel's selected set point is brought into view.
                if (!(DataContext is PressureTestProgramBaseViewModel)) return;
                var dataContext = DataContext as PressureTestProgramBaseViewModel;
                if (dataContext.UUTTestPanels == null || dataContext.UUTTestPanels.Count == 0) return;
                SetPointDataBase setPointDataBase = dataContext.UUTTestPanels[0].SelectedPressureSetPointData;
                DataGrid dataGrid = (DataGrid)sender;
                dataGrid.ScrollIntoView(setPointDataBase);
            }
            catch
            { }
        }

        public bool IsHorizontalLayout
        {
            get { return (bool)GetValue(IsHorizontalLayoutProperty); }
            set { SetValue(IsHorizontalLayoutProperty, value); }
        }

        private void dataView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The first UcTestItem found stands in for every column when estimating the width the
            // panel needs.
            var uiTest = otherTestItem.FindChildren<UcTestItem>().FirstOrDefault();
            // Example: MinWidth 100 with margins of 5 and 5 over 3 columns needs 330. A grid 400
            // wide sets the panel to 400, while a grid 300 wide leaves the panel's width as it
            // was.
            if (uiTest != null && ((uiTest.MinWidth + uiTest.Margin.Left + uiTest.Margin.Right)) * otherTestItem.Columns < dataView.ActualWidth)
            {
                otherTestItem.Width = dataView.ActualWidth;
            }
        }

        private void txtIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void EnterDown(object sender, KeyEventArgs e)
        {
            if (e.KeyStates == Keyboard.GetKeyStates(Key.Return))
            {
                // Unlike the check below, this marks Return handled first, so the key is consumed
                // even when the panel is not calibrating.
                e.Handled = true;
                var currentCalPointDataViewModel = (sender as DataGrid).DataContext as ProcessUUTTestPanelViewModelBase;
                if (currentCalPointDataViewModel != null && currentCalPointDataViewModel.IsCalibrating)
                {
                    // Only a calibrating ProcessUUTTestPanelViewModelBase advances to its next
                    // calibration point.
                    currentCalPointDataViewModel.NextCalPoint();
                }
            }
        }
    }
}
