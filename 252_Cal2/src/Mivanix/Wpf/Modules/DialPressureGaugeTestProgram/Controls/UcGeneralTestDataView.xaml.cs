/*
 * Code-behind for a user control that shows pressure set-point test data. It registers two bool
 * dependency properties for XAML binding. When a DataGrid's selection changes, it scrolls that
 * grid to the set point selected on the first UUT test panel of a PressureTestProgramBaseViewModel
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.Calibration.SetPointData;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Controls
{
    /// <summary>
    /// UcGeneralTestDataView.xaml 的交互逻辑
    /// </summary>
    public partial class UcGeneralTestDataView : UserControl
    {
        #region Instances
        /// <summary>
        /// Registered with a false default. The CLR wrapper below only forwards to
        /// GetValue/SetValue, so XAML bindings and code see the same stored value.
        /// </summary>
        public static readonly DependencyProperty IsShowTARProperty = DependencyProperty.Register("IsShowTAR", typeof(bool),
            typeof(UcGeneralTestDataView), new PropertyMetadata(false));

        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty = DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool),
           typeof(UcGeneralTestDataView), new PropertyMetadata(false));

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
        /// Scrolls to the first panel's SelectedPressureSetPointData rather than to the items in e,
        /// so the grid follows the view model's selection.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any exception, including a failed cast of sender to DataGrid, is caught and
            // discarded, so a selection change never raises an error.
            try
            {
                if (DataContext is PressureTestProgramBaseViewModel)
                {
                    PressureTestProgramBaseViewModel vm = DataContext as PressureTestProgramBaseViewModel;
                    // With no panels there is nothing to scroll to, and the index 0 below would
                    // throw.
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

        public UcGeneralTestDataView()
        {
            InitializeComponent();
        }
    }

}
