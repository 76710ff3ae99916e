/*
 * Code-behind for a user control that shows pressure set-point test data. It registers two bool
 * dependency properties, IsShowTAR and IsEnableAltitudeCorrection, each false unless set. When the
 * sending DataGrid's selection changes, the grid scrolls to the selected pressure set point of the
 * first UUT test panel in a PressureTestProgramBaseViewModel DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.Calibration.SetPointData;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Controls
{
    /// <summary>
    /// UcPrecisePressureGaugeTestDataView.xaml 的交互逻辑
    /// </summary>
    public partial class UcPrecisePressureGaugeTestDataView : UserControl
    {
        #region Instances
        public static readonly DependencyProperty IsShowTARProperty = DependencyProperty.Register("IsShowTAR", typeof(bool),
            typeof(UcPrecisePressureGaugeTestDataView), new PropertyMetadata(false));

        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty = DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool),
           typeof(UcPrecisePressureGaugeTestDataView), new PropertyMetadata(false));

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
        /// The scroll target comes from the view model, not from e. The grid therefore tracks the
        /// first panel's selected set point even when the event carries other items.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A catch-all with an empty body discards any exception, such as an invalid cast of
            // sender to DataGrid.
            try
            {
                if (DataContext is PressureTestProgramBaseViewModel)
                {
                    PressureTestProgramBaseViewModel vm = DataContext as PressureTestProgramBaseViewModel;
                    // Returns early on a null or empty panel list, because index 0 is read next.
                    if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0) return;
                    SetPointDataBase selectedItem = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                    DataGrid panel = (DataGrid)sender;
                    panel.ScrollIntoView(selectedItem);
                }
            }
            catch
            { }
        }
        #endregion

        public UcPrecisePressureGaugeTestDataView()
        {
            InitializeComponent();
        }
    }


}
