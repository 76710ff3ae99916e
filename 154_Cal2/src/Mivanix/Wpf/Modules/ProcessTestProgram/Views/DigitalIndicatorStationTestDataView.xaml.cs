/*
 * Code-behind for a test data grid view. It keeps the first UUT panel's selected pressure set
 * point in view, passes enable state down to child elements, moves calibration to the next point
 * on Return, and re-raises wheel events so they keep routing. Its only state is the
 * IsHorizontalLayout dependency property, which defaults to false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    /// <summary>
    /// DigitalIndicatorStationTestDataView.xaml 的交互逻辑
    /// </summary>
    public partial class DigitalIndicatorStationTestDataView : UserControl
    {
        public static readonly DependencyProperty IsHorizontalLayoutProperty = DependencyProperty.Register("IsHorizontalLayout", typeof(bool), typeof(DigitalIndicatorStationTestDataView), new PropertyMetadata(false));
        
        public DigitalIndicatorStationTestDataView()
        {
            InitializeComponent();
        }

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The view returns early when the data context is not a
                // PressureTestProgramBaseViewModel or has no panels. Otherwise it scrolls to the
                // first panel's selection, whichever grid raised the event.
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
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A value that is not a bool is ignored; otherwise the new enabled state is pushed to
            // the sender's children through UIHelper.
            if (!(e.NewValue is bool)) return;
            bool enable = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, enable);
        }
        private void txtIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            // Focus moves to the text box only when it is enabled after the change, not when it
            // has just been disabled.
            if (textBox != null && textBox.IsEnabled) textBox.Focus();
        }

        private void EnterDown(object sender, KeyEventArgs e)
        {
            if (e.KeyStates == Keyboard.GetKeyStates(Key.Return))
            {
                var currentCalPointDataViewModel = (sender as DataGrid).DataContext as ProcessUUTTestPanelViewModelBase;
                // Only a panel that is calibrating advances. Marking the event handled in that
                // case keeps the grid from also acting on Return; in every other case the key
                // keeps routing.
                if (currentCalPointDataViewModel != null && currentCalPointDataViewModel.IsCalibrating)
                {
                    currentCalPointDataViewModel.NextCalPoint();
                    e.Handled = true;
                }
            }
        }
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A fresh copy of the wheel event, not yet marked handled, is raised from the sender
            // so it routes upward again with the same delta.
            MouseWheelEventArgs newEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            newEvent.RoutedEvent = MouseWheelEvent;
            newEvent.Source = sender;
            (sender as UIElement).RaiseEvent(newEvent);
        }
    }
}
