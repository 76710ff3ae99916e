/*
 * Code-behind for the station view, exported to the UI visualizer under its key and created fresh
 * for each request. On Loaded it gives the view model a reference to the window and queues the
 * view model's activation on the dispatcher. It also re-raises mouse wheel events and refocuses
 * the toolbar's recognition input when the DUT panel starts its mask.
 */
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.AtmosphericPressureSensorTestProgram.Views
{
    /// <summary>
    /// AtmosphericPressureSensorTestProgramStationView.xaml 的交互逻辑
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_AtmosphericPressureSensorStationView")]
    public partial class AtmosphericPressureSensorTestProgramStationView
    {
        public AtmosphericPressureSensorTestProgramStationView()
        {
            InitializeComponent();
            this.Loaded += GeneralTestProgramView_Loaded;
        }

        void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            // The DataContext must already be a PressureTestProgramBaseViewModel when Loaded
            // fires, because vm is used without a null check.
            var vm = this.DataContext as PressureTestProgramBaseViewModel;
            vm.MyWindow = this;

            // BeginInvoke queues the activation, so it runs only after the current Loaded handling
            // has finished.
            Dispatcher.BeginInvoke(new Action(() =>
                {
                    vm.OnActivatedWindow();
                }));
        }

        /// <summary>
        ///  鼠标滚动消息传递
        /// </summary>
        private void MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            //决解滚动列表和填充列表的 鼠标滚动条事件冲突
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            // The original event is marked handled and a copy is raised from the sender, so the
            // wheel input bubbles up to outer scrolling containers instead of being kept by the
            // inner list.
            e2.RoutedEvent = MouseWheelEvent;
            e2.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(e2);
        }

        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
        {
            toolbar.AutoRecognizeDutInfoGotFocus();
        }
    }
}
