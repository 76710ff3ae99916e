/*
 * A user control that gives XAML two bool dependency properties, both false by default, and keeps
 * its data grid scrolled to the current pressure set point. Whenever the grid's selection changes,
 * it reads the selected set point of the first UUT test panel from the view model and scrolls the
 * grid to that item.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.UUT;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.Modules.PressureTestConfiguration;
using System.Windows.Threading;
namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.Controls
{
    public partial class GeneralTestDataView : UserControl
    {
        /// <summary>
        /// The value lives in the dependency property store, not in the wrapper below. XAML
        /// bindings and styles write it through SetValue directly and never run the CLR setter, so
        /// that setter must not hold any logic.
        /// </summary>
        public static readonly DependencyProperty IsShowTARProperty = DependencyProperty.Register("IsShowTAR", typeof(bool), typeof(GeneralTestDataView), new PropertyMetadata(false));

        public bool IsShowTAR
        {
            get
            {
                return (bool)GetValue(IsShowTARProperty);
            }
            set
            {
                SetValue(IsShowTARProperty, value);
            }
        }
        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty = DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool), typeof(GeneralTestDataView), new PropertyMetadata(false));

        public bool IsEnableAltitudeCorrection
        {
            get
            {
                return (bool)GetValue(IsEnableAltitudeCorrectionProperty);
            }
            set
            {
                SetValue(IsEnableAltitudeCorrectionProperty, value);
            }
        }
        public GeneralTestDataView()
        {
            InitializeComponent();
        }

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Exits with no action until the DataContext is the pressure view model with at
                // least one UUT panel.
                if (DataContext is PressureTestProgramBaseViewModel == false)
                    return;
                PressureTestProgramBaseViewModel model = DataContext as PressureTestProgramBaseViewModel;
                if (model.UUTTestPanels == null || model.UUTTestPanels.Count == 0)
                    return;
                // Only the first panel's selection is used, whichever grid raised the event.
                SetPointDataBase lastData = model.UUTTestPanels[0].SelectedPressureSetPointData;
                DataGrid dataGrid = (DataGrid)sender;
                dataGrid.ScrollIntoView(lastData);
            }
            catch
            {

            }
        }
    }
}
