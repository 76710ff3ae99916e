/*
 * Code-behind for the pressure scanner test program window; NonShared gives each import a new
 * instance. It links the window to its PressureTestProgramBaseViewModel once loaded, moves focus
 * on request, steadies toolbar focus and keeps the selected list item in view.
 */
using System;
using System.Diagnostics;
using System.ComponentModel.Composition;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.PressureScannerTestProgram.ViewModels;
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.Views
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_PressureScanner")]
    public partial class PressureScannerTestProgramView : MetroWindow
    {
        public PressureScannerTestProgramView()
        {
            this.InitializeComponent();

            this.Loaded += new System.Windows.RoutedEventHandler(GeneralTestProgramView_Loaded);
        }

        private void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            PressureTestProgramBaseViewModel vm = this.DataContext as PressureTestProgramBaseViewModel;
            vm.MyWindow = this;
            // Queued through the dispatcher so OnActivatedWindow runs after this Loaded handler
            // returns, with MyWindow already set on the view model.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                vm.OnActivatedWindow();
            }));
        }

        public override void SetWindowFocus()
        {
            // Activates the station window, focuses txtFocus, then sends a simulated left click to
            // the element named txtFocus in this process.
            wndTestProgramStation.Activate();
            txtFocus.Focus();
            Process current = Process.GetCurrentProcess();
            int ProcessId = current.Id;
            Util.AutomationHelper.ClickLeftMouse(ProcessId, "txtFocus");
        }

        //Toolbar垂直滚动条会变化问题
        private void toolbar_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Makes the clicked toolbar element the focused element in this window's focus scope
            // before the click is processed.
            System.Windows.Input.FocusManager.SetFocusedElement(this, e.Source as FrameworkElement);
        }

        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is PressureTestProgramBaseViewModel)) return;
                PressureTestProgramBaseViewModel vm = this.DataContext as PressureTestProgramBaseViewModel;
                // Scrolling happens only while the data input panel is open; any exception in this
                // handler is ignored.
                if (!vm.IsOpenDataInputPanel) return;

                ListBox box = (ListBox)(sender);
                if (box.SelectedItem != null)
                    box.ScrollIntoView(box.SelectedItem);
            }
            catch { }
        }
    }
}
