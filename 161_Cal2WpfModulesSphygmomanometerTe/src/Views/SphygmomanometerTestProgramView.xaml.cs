/*
 * Handles the code-behind for a test program window that hands most of its work to the embedded
 * ucCalDataInput control, forwarding its Loaded and PreviewKeyUp events to it. At construction the
 * window registers itself with the application messenger. It keeps a few UI behaviours here:
 * forced focus, rerouted mouse wheel events, scrolling the data grid to the selected set point,
 * and passing enabled state down to children.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

using System.ComponentModel.Composition;   
using System.Windows.Threading;

using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestProgram;
using Cal2.Wpf.Modules.SphygmomanometerTestProgram.ViewModels;

using Cal2.Wpf.ModuleBase;



namespace Cal2.Wpf.Modules.SphygmomanometerTestProgram.Views
{
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureTestProgram_SphygmomanometerTestProgramView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]   
    public partial class GeneralTestProgramView : Metro.Controls.MetroWindow
    {
        public GeneralTestProgramView()
        {
            InitializeComponent();
            (Application.Current as IApp).Messager.Register(this);

            this.Loaded += GeneralTestProgramView_Loaded;
        }

        public override void SetWindowFocus()
        {
            this.wndTestProgram.Activate();            
            this.txtFocus.Focus();

            // The current process id lets AutomationHelper target this application's txtFocus
            // element for a simulated left click, which follows window activation and keyboard
            // focus.
            int pID = System.Diagnostics.Process.GetCurrentProcess().Id;
            AutomationHelper.ClickLeftMouse(pID, "txtFocus");
        }


        void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            this.ucCalDataInput.GeneralTestProgramView_Loaded(this);
        }


        private void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            this.ucCalDataInput.wndTestProgram_PreviewKeyUp(sender, e);
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marks the original event handled and raises a fresh copy as MouseWheelEvent from the
            // sender, so routing starts over at the sender rather than continuing from where it
            // was caught.
            MouseWheelEventArgs mew = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            mew.RoutedEvent = UIElement.MouseWheelEvent;
            mew.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(mew);
        }


        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.DataContext is GeneralTestProgramViewModel)
                {
                    GeneralTestProgramViewModel vm = this.DataContext as GeneralTestProgramViewModel;
                    if (vm.UUTTestPanels != null && vm.UUTTestPanels.Count > 0)
                    {
                        // Only the first panel's selected set point is used. If it is null,
                        // nothing scrolls, and any exception from the cast or the scroll is
                        // swallowed.
                        DomainModel.Calibration.SetPointData.SetPointDataBase spd = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                        if (spd == null) return;
                        DataGrid tempDataGrid = (DataGrid)sender;
                        tempDataGrid.ScrollIntoView(spd);
                    }
                }
            }
            catch
            {
            }
        }


        private void IsEnabledChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            // Ignores values that are not bool, then pushes the new enabled state down to the
            // sender's children.
            if (!(e.NewValue is bool)) return;
            bool newValue = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, newValue);
        }

    }

}
