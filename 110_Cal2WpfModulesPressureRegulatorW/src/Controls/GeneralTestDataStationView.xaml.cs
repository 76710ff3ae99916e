/*
 * Code-behind for a station test-data panel with bindable layout and display flags, all defaulting
 * to false, and a station view model reference defaulting to null. When the grid's selection
 * changes, it scrolls the first UUT panel's selected pressure set point into view. When the grid
 * is resized, it widens otherTestItem to the grid's width if that panel's items fit.
 */
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.UserPlugs.UserPlugsBase;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.Controls
{
    /// <summary>
    /// GeneralTestDataStationView.xaml 的交互逻辑
    /// </summary>    
    public partial class GeneralTestDataStationView : UserControl
    {
        public static readonly DependencyProperty IsShowTARProperty =
           DependencyProperty.Register("IsShowTAR", typeof(bool), typeof(GeneralTestDataStationView), new PropertyMetadata(false));

        public bool IsShowTAR
        {
            get { return (bool)GetValue(IsShowTARProperty); }
            set { SetValue(IsShowTARProperty, value); }
        }

        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty = DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool), typeof(GeneralTestDataStationView), new PropertyMetadata(false));
        public bool IsEnableAltitudeCorrection
        {
            get => (bool)GetValue(IsEnableAltitudeCorrectionProperty);
            set => SetValue(IsEnableAltitudeCorrectionProperty, value);
        }

        public static readonly DependencyProperty StationViewModelProperty =
            DependencyProperty.Register("StationViewModel", typeof(PressureTestProgramStationViewModel), typeof(GeneralTestDataStationView), new PropertyMetadata(null));

        public PressureTestProgramStationViewModel StationViewModel
        {
            get { return (PressureTestProgramStationViewModel)GetValue(StationViewModelProperty); }
            set { SetValue(StationViewModelProperty, value); }
        }

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The handler needs a PressureTestProgramBaseViewModel as DataContext; a null or
                // other DataContext makes it return without scrolling.
                if (!(DataContext is PressureTestProgramBaseViewModel viewModel))
                    return;
                if (viewModel.UUTTestPanels == null || viewModel.UUTTestPanels.Count == 0)
                    return;
                // Only panel 0's SelectedPressureSetPointData is scrolled to, whichever panel the
                // row belongs to. Any exception from here on, such as a failed cast of sender, is
                // swallowed by the empty catch.
                var setPointData = viewModel.UUTTestPanels[0].SelectedPressureSetPointData;
                var dataGridObj = (DataGrid)sender;
                dataGridObj.ScrollIntoView(setPointData);
            }
            catch
            {
            }
        }

        public static readonly DependencyProperty IsHorizontalLayoutProperty = DependencyProperty.Register("IsHorizontalLayout", typeof(bool), typeof(GeneralTestDataStationView), new PropertyMetadata(false));

        public bool IsHorizontalLayout
        {
            get => (bool)GetValue(IsHorizontalLayoutProperty);
            set => SetValue(IsHorizontalLayoutProperty, value);
        }

        public GeneralTestDataStationView()
        {
            this.InitializeComponent();
        }

        private void dataView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var first = TreeHelper.FindChildren<UcTestItem>(otherTestItem, false).FirstOrDefault();
            // Needed width is (MinWidth + left margin + right margin) × Columns. With MinWidth
            // 100, margins 5 and 5 and 3 columns, that is 330, so a grid 400 wide sets
            // otherTestItem.Width to 400. A grid 300 wide, or no UcTestItem child, leaves the
            // width unchanged.
            if (first != null && (first.MinWidth + first.Margin.Left + first.Margin.Right) * otherTestItem.Columns < dataView.ActualWidth)
            {
                //自动设置otherTestItem的Width使得它能够正好跟下面的dataView宽度对齐
                this.otherTestItem.Width = dataView.ActualWidth;
            }
        }
    }
}
