/*
 * Code-behind for a WPF user control built around a data grid named dataView and an element named
 * otherTestItem, exposing IsShowTAR, IsEnableAltitudeCorrection and IsHorizontalLayout as boolean
 * dependency properties that default to false. When the grid's selection changes, it scrolls into
 * view the set point selected in the first UUT test panel of a PressureTestProgramBaseViewModel.
 * When the grid's size changes, it stretches otherTestItem to the grid's width if one full row of
 * test items is narrower than the grid.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.Metro.Controls;
using Cal2.UserPlugs.UserPlugsBase;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Controls
{
    /// <summary>
    /// UcGeneralTestDataStationView.xaml 的互動邏輯
    /// </summary>
    public partial class UcGeneralTestDataStationView : UserControl
    {
        public UcGeneralTestDataStationView()
        {
            InitializeComponent();
        }

        public bool IsShowTAR
        {
            get { return (bool)GetValue(IsShowTARProperty); }
            set { SetValue(IsShowTARProperty, value); }
        }

        public static readonly DependencyProperty IsShowTARProperty = DependencyProperty.Register("IsShowTAR", typeof(bool), typeof(UcGeneralTestDataStationView),
        new PropertyMetadata(false));



        public bool IsEnableAltitudeCorrection
        {
            get { return (bool)GetValue(IsEnableAltitudeCorrectionProperty); }
            set { SetValue(IsEnableAltitudeCorrectionProperty, value); }
        }

        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty = DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool), typeof(UcGeneralTestDataStationView),
        new PropertyMetadata(false));

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Any view model derived from PressureTestProgramBaseViewModel passes this check;
                // a null or other DataContext ends the handler quietly.
                if (!(this.DataContext is PressureTestProgramBaseViewModel)) return;
                PressureTestProgramBaseViewModel vm = this.DataContext as PressureTestProgramBaseViewModel;
                if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0) return;
                SetPointDataBase data = vm.UUTTestPanels[0].SelectedPressureSetPointData;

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

        public static readonly DependencyProperty IsHorizontalLayoutProperty = DependencyProperty.Register("IsHorizontalLayout", typeof(bool), typeof(UcGeneralTestDataStationView),
        new PropertyMetadata(false));

        private void dataView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UcTestItem testItem = otherTestItem.FindChildren<UcTestItem>(false).FirstOrDefault();
            if (testItem != null)
            {
                // One item's footprint is its MinWidth plus both side margins, e.g. 200 + 5 + 5 =
                // 210; with Columns 3 a row needs 630, so a grid 800 wide sets Width to 800, while
                // a grid 600 wide leaves Width at its last value.
                var testItemWidth = testItem.MinWidth + testItem.Margin.Left + testItem.Margin.Right;
                if (testItemWidth * otherTestItem.Columns < dataView.ActualWidth)
                {
                    otherTestItem.Width = dataView.ActualWidth;
                }

            }

        }
    }
}
