/*
 * Code-behind for a user control that shows pressure set-point test data. It exposes IsShowTAR and
 * IsEnableAltitudeCorrection as bool dependency properties, both false by default, for the XAML to
 * bind against. Its selection handler keeps the sending DataGrid scrolled to the set point the
 * view model marks as selected on its first UUT test panel.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.Modules.TestProgramBase.Controls;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Controls
{
    /// <summary>
    /// UcISO17025_GeneralTestDataView.xaml 的交互逻辑
    /// </summary>
    public partial class UcISO17025_GeneralTestDataView : UserControl
    {
        #region Instances
        public static readonly DependencyProperty IsShowTARProperty = DependencyProperty.Register("IsShowTAR", typeof(bool),
            typeof(UcISO17025_GeneralTestDataView), new PropertyMetadata(false));

        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty = DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool),
           typeof(UcISO17025_GeneralTestDataView), new PropertyMetadata(false));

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
        /// Ignores the added and removed items in e and reads the selection from the view model
        /// instead. If DataContext is not a PressureTestProgramBaseViewModel, nothing happens.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The empty catch swallows every exception here, for example when sender is not a
            // DataGrid.
            try
            {
                if (DataContext is PressureTestProgramBaseViewModel)
                {
                    PressureTestProgramBaseViewModel vm = DataContext as PressureTestProgramBaseViewModel;
                    // Guards the [0] access: a null or empty panel list ends the handler without
                    // scrolling.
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

        public UcISO17025_GeneralTestDataView()
        {
            InitializeComponent();
        }
    }

}
