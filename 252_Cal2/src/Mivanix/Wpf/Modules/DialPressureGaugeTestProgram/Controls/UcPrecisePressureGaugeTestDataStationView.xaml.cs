/*
 * Code-behind for a station test-data user control. It offers three bool dependency properties for
 * XAML binding: IsShowTAR, IsEnableAltitudeCorrection and IsHorizontalLayout, all false by
 * default. On a DataGrid selection change, it scrolls that grid to the first UUT panel's selected
 * pressure set point. When dataView is resized, it widens otherTestItem to dataView's width once
 * the first UcTestItem's minimum footprint times the column count fits inside it.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.Calibration.SetPointData;
using System.Linq;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.UserPlugs.UserPlugsBase;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Controls
{
    /// <summary>
    /// UcPrecisePressureGaugeTestDataStationView.xaml 的交互逻辑
    /// </summary>
    public partial class UcPrecisePressureGaugeTestDataStationView : UserControl
    {
        #region Instances
        public static readonly DependencyProperty IsShowTARProperty = DependencyProperty.Register("IsShowTAR", typeof(bool),
            typeof(UcPrecisePressureGaugeTestDataStationView), new PropertyMetadata(false));

        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty = DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool),
           typeof(UcPrecisePressureGaugeTestDataStationView), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to false. Only the wrapper below reads or writes it in this code-behind.
        /// </summary>
        public static readonly DependencyProperty IsHorizontalLayoutProperty = DependencyProperty.Register("IsHorizontalLayout", typeof(bool),
           typeof(UcPrecisePressureGaugeTestDataStationView), new PropertyMetadata(false));
        #endregion


        #region Implicit Instances
        public bool IsShowTAR
        {
            get { return (bool)this.GetValue(IsShowTARProperty); }
            set { this.SetValue(IsShowTARProperty, value); }
        }

        public bool IsEnableAltitudeCorrection
        {
            get
            {
                return (bool)this.GetValue(IsEnableAltitudeCorrectionProperty);
            }
            set { this.SetValue(IsEnableAltitudeCorrectionProperty, value); }
        }

        /// <summary>
        /// Every exception, including a cast failure on sender, is caught and discarded.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (DataContext is PressureTestProgramBaseViewModel)
                {
                    PressureTestProgramBaseViewModel vm = DataContext as PressureTestProgramBaseViewModel;
                    // A null or empty UUTTestPanels list ends the handler before the [0] access.
                    if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0) return;
                    SetPointDataBase selectedItem = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                    DataGrid panel = (DataGrid)sender;
                    panel.ScrollIntoView(selectedItem);
                }
            }
            catch
            { }
        }
        public bool IsHorizontalLayout
        {
            get
            {
                return (bool)this.GetValue(IsHorizontalLayoutProperty);
            }
            set { this.SetValue(IsHorizontalLayoutProperty, value); }
        }
        #endregion

        public UcPrecisePressureGaugeTestDataStationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only widens otherTestItem: if dataView later narrows below the required width, the width
        /// set earlier stays in place.
        /// </summary>
        private void dataView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var firstItem = TreeHelper.FindChildren<UcTestItem>(otherTestItem, false).FirstOrDefault();
            // Required width is (MinWidth + left margin + right margin) × Columns. For example,
            // MinWidth 100 with margins 5 and 5 over 3 columns gives 330. At ActualWidth 400 the
            // width becomes 400, and at 300 it is left unchanged. Without a UcTestItem child,
            // nothing is changed.
            if (firstItem != null && (firstItem.MinWidth + firstItem.Margin.Left + firstItem.Margin.Right) * otherTestItem.Columns < dataView.ActualWidth)
            {
                otherTestItem.Width = dataView.ActualWidth;
            }
        }
    }

}
