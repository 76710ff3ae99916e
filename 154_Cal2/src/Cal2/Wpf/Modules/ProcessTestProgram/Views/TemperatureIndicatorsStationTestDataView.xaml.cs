/*
 * User-control code-behind for a temperature indicator station's test data grid. It exposes three
 * bool dependency properties for bindings, IsShowTAR, IsEnableAltitudeCorrection and
 * IsHorizontalLayout, each defaulting to false. Its handlers scroll the first UUT panel's selected
 * pressure set point into view on selection change and advance a calibrating panel to its next
 * point on Enter. They also re-raise wheel input from the sender, and either push enabled-state
 * changes to child elements or focus a text box that becomes enabled.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    /// <summary>
    /// Temperature Indicators Station Test Data View.
    /// </summary>
    public partial class TemperatureIndicatorsStationTestDataView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TemperatureIndicatorsStationTestDataView"/> class.
        /// </summary>
        public TemperatureIndicatorsStationTestDataView()
        {

            InitializeComponent();
        }

        /// <summary>
        /// IsShowTAR
        /// </summary>
        public static readonly DependencyProperty IsShowTARProperty =
           DependencyProperty.Register("IsShowTAR", typeof(bool), typeof(TemperatureIndicatorsStationTestDataView), new PropertyMetadata(default(bool)));

        /// <summary>
        /// CLR wrapper over IsShowTARProperty; XAML bindings read and write the dependency property
        /// directly rather than through this accessor.
        /// </summary>
        public bool IsShowTAR
        {
            get { return (bool)GetValue(IsShowTARProperty); }
            set { SetValue(IsShowTARProperty, value); }
        }

        /// <summary>
        /// IsEnableAltitudeCorrection
        /// </summary>
        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty =
              DependencyProperty.Register("IsEnableAltitudeCorrection", typeof (bool), typeof (TemperatureIndicatorsStationTestDataView), new PropertyMetadata(default(bool)));

        public bool IsEnableAltitudeCorrection
        {
            get { return (bool)GetValue(IsEnableAltitudeCorrectionProperty); }
            set { SetValue(IsEnableAltitudeCorrectionProperty, value); }
        }

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Only PressureTestProgramBaseViewModel data contexts are handled; others return
                // silently, as do null or empty panel lists.
                if (!(DataContext is PressureTestProgramBaseViewModel))
                    return;
                var vm = DataContext as PressureTestProgramBaseViewModel;
                if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0)
                    return;
                // The first panel's selection drives scrolling; exceptions from the DataGrid cast
                // or ScrollIntoView are swallowed.
                var selectedItem = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                var dataView = (DataGrid)sender;
                dataView.ScrollIntoView(selectedItem);
            }
            catch (Exception)
            {

            }
        }

        #region IsHorizontalLayout

        /// <summary>
        /// Registered with a false default and no change callback, so setting it triggers no code
        /// in this class.
        /// </summary>
        public static readonly DependencyProperty IsHorizontalLayoutProperty =
           DependencyProperty.Register("IsHorizontalLayout", typeof(bool), typeof(TemperatureIndicatorsStationTestDataView), new PropertyMetadata(default(bool)));

        public bool IsHorizontalLayout
        {
            get { return (bool)GetValue(IsHorizontalLayoutProperty); }
            set { SetValue(IsHorizontalLayoutProperty, value); }
        }

        #endregion

        private void dataView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var tiBase = otherTestItem.FindChildren<TestProgramBase.Controls.UcTestItem>(false).FirstOrDefault();

           
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {
                // Only bool values reach UIHelper, which receives the new enabled state for the
                // sender's children.
                var isEnable = (bool)e.NewValue;
                UIHelper.SetUIElementChildrenEnable(sender, isEnable);
            }
        }

        private void txtIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var txtBox = sender as TextBox;
            // Takes focus whenever the text box is enabled at the moment its enabled state
            // changes.
            if (txtBox != null && txtBox.IsEnabled)
                txtBox.Focus();
        }

        /// <summary>
        /// Pressing the Enter key hits the next point
        /// </summary>
        private void EnterDown(object sender, KeyEventArgs e)
        {
            // Passes only when the event's key states match the current key states of Return.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.Return))
            {
                var uutTestPanel = (sender as DataGrid).DataContext as ProcessUUTTestPanelViewModelBase;
                if (uutTestPanel != null && uutTestPanel.IsCalibrating)
                {
                    uutTestPanel.NextCalPoint();
                    // Enter is marked handled only after a point advance. When no calibrating
                    // panel is bound, the grid's default Enter handling still runs.
                    e.Handled = true;
                }
            }
        }



        #region private void MouseWheel(object sender, MouseWheelEventArgs e)

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A copy with the same device, timestamp and delta is raised on the sender. The
            // original event is not marked handled here, so it also continues its own route.
            MouseWheelEventArgs mouseWheelEventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            mouseWheelEventArgs.RoutedEvent = MouseWheelEvent;
            mouseWheelEventArgs.Source = sender;

            ((UIElement)sender).RaiseEvent(mouseWheelEventArgs);

        }

        #endregion

       
    }
}
