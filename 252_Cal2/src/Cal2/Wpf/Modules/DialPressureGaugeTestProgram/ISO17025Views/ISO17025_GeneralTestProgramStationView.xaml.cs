/*
 * Window code-behind that hands its own loading and key-up handling to the embedded ucCalDataInput
 * control, re-raises mouse wheel input from the element that received it, and moves focus to the
 * toolbar. Construction registers the window with the application's messenger before the Loaded
 * hook is attached. Because of that hook, ucCalDataInput only receives the window once WPF has
 * finished loading it.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.TestProgramBase;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ISO17025Views
{
    /// <summary>
    /// Interaction logic for ISO17025_GeneralTestProgramStationView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_ISO17025_DialPressureGaugeTestProgramStationView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ISO17025_GeneralTestProgramStationView : Cal2.Metro.Controls.MetroWindow
    {
        public ISO17025_GeneralTestProgramStationView()
        {
            // The cast of Application.Current to IApp throws if the running application does not
            // implement that interface.
            InitializeComponent();
            ((IApp)Application.Current).Messager.Register(this);
            this.Loaded += GeneralTestProgramView_Loaded;
        }

        private void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            ucCalDataInput.GeneralTestProgramView_Loaded(this);
        }

        void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            ucCalDataInput.wndTestProgram_PreviewKeyUp(sender, e);
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The original event is marked handled, and a fresh MouseWheelEvent with the same
            // device, timestamp and delta is raised from sender, so routing restarts at sender
            // rather than continuing from the original source.
            MouseWheelEventArgs eventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArgs.RoutedEvent = UIElement.MouseWheelEvent;
            eventArgs.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArgs);
        }

        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
        {
            // When the DUT info and camera control reports that its mask has started, focus goes
            // to the toolbar's auto-recognition entry.
            toolbar.AutoRecognizeDutInfoGotFocus();
        }

        /// <summary>
        /// Makes the clicked element the focused element of this window's focus scope; if the
        /// source is not a FrameworkElement, the cast yields null.
        /// </summary>
        private void toolbar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //前面有.IsFocused的检查,不应该回到输入框.
            FocusManager.SetFocusedElement(this, e.Source as FrameworkElement);
        }
    }
}
