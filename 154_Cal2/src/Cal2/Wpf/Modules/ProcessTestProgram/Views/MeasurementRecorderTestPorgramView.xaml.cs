/*
 * Code-behind for a measurement recorder test program window. When the window loads it binds to
 * its view model: it subscribes to the close request, gives the view model a reference to the
 * window, and queues the view model's activation call. Its handlers redirect mouse-wheel
 * scrolling, cascade enabled state to child elements, focus text boxes when they become enabled,
 * and make Enter in a grid advance calibration.
 */
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Windows.UI;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Util;
using System.Windows.Interop;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    [ExportUIVisualizer("Cal2UI_ProcessTestProgram_MeasurementRecorderView")]
    public partial class MeasurementRecorderTestPorgramView : MetroWindow
    {
        public MeasurementRecorderTestPorgramView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(MeasurementRecorderTestPorgramView_Loaded);
        }

        /// <summary>
        /// Marks the incoming wheel event handled and raises a new MouseWheel event from the
        /// sender, so the scroll travels from the sender up through its ancestors.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        void MeasurementRecorderTestPorgramView_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model is only wired when the DataContext is already set by the time Loaded
            // fires.
            ViewModel vm = this.DataContext as ViewModel;
            if (vm != null)
            {      
                vm.CloseRequest += new EventHandler<CloseRequestEventArgs>(vm_CloseRequest);
                var tpvm = vm as MeasurementRecorderTestPorgramViewModel;
                tpvm.MyWindow = this;
                // Posting through the dispatcher runs OnActivatedWindow after Loaded returns, when
                // MyWindow is already set.
                this.Dispatcher.BeginInvoke(new Action(() => tpvm.OnActivatedWindow()));
            }
        }

        /// <summary>
        /// Removes this window from the application messenger; any exception is swallowed, so it
        /// never stops the close.
        /// </summary>
        void vm_CloseRequest(object sender, CloseRequestEventArgs e)
        {
            try
            {
                (Application.Current as IApp).Messager.Unregister(this);
            }
            catch {}
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Values that are not bool are ignored.
            if (!(e.NewValue is bool))
                return;
            bool isEnabled = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }

        private void txtIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox != null && txtBox.IsEnabled)
                txtBox.Focus();
        }

        private void EnterDown(object sender, KeyEventArgs e)
        {
            // Matches only when the event's key states equal Enter's current state. Marking it
            // handled keeps the DataGrid from applying its own Enter behaviour.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.Enter))
            {
                e.Handled = true;
                var this_vm = (sender as DataGrid).DataContext as ProcessUUTTestPanelViewModelBase;
                // The point only advances while the row's panel is calibrating.
                if (this_vm != null && this_vm.IsCalibrating)
                {
                    this_vm.NextCalPoint();
                }
            }
        }
    }
}
