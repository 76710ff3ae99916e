/*
 * Code-behind for the new test solution configuration window. On load it searches the solution's
 * devices for one whose communication instance can be created and is an ICustomDevice. Only if it
 * finds one does it queue the script environment check and the script file update on the
 * dispatcher. On close it tells the view model to stop detecting driver status. Both window
 * handlers log exceptions instead of rethrowing them, and mouse wheel events are raised again as
 * fresh copies.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TestSolutions.Views
{
    /// <summary>
    /// NewTestSolutionConfigurationView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestSolutions_NewTestSolutionConfigurationView")]
    public partial class NewTestSolutionConfigurationView
    {
        #region 构造
        
        /// <summary>
        /// 构造
        /// </summary>
        public NewTestSolutionConfigurationView()
        {
            this.InitializeComponent();
        }
        #endregion

        
        #region 方法

        /// <summary>
        /// Builds a new wheel event with the same device, timestamp and delta and raises it on the
        /// sender, so it is routed again from there with the sender as source.
        /// </summary>
        private void MouseWheel(object sender,MouseWheelEventArgs e)
        {
            MouseWheelEventArgs args = new MouseWheelEventArgs(e.MouseDevice,e.Timestamp,e.Delta);
            args.RoutedEvent = MouseWheelEvent;
            args.Source = sender;
            (sender as UIElement).RaiseEvent(args);
        }


        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var viewModel = this.DataContext as NewTestSolutionConfigurationViewModel;
                bool hasDriver = false;
                // Stops at the first device that qualifies; a device whose CreateCommInstance
                // returns false is skipped.
                foreach (var dev in viewModel.TestSolution.TestSolution.SolutionDeviceList)
                {
                    if (dev.CreateCommInstance())
                    {
                        if (dev.CommInstance is Cal2.Device.Interfaces.Base.ICustomDevice)
                        {
                            hasDriver = true;
                            break;
                        }
                    }
                }
                if (hasDriver)
                {
                    // BeginInvoke queues the script work to run after the Loaded handler returns,
                    // not inside it.
                    this.Dispatcher.BeginInvoke(new Action(() => 
                    {
                        ScriptHelper.CheckAndInstallScriptEnvironment(this);
                        ScriptHelper.UpdateLocalAppDataScirptFiles();
                    }));
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private void MetroWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                var viewModel = this.DataContext as NewTestSolutionConfigurationViewModel;
                // Ends the view model's driver status detection when the window closes.
                viewModel.StopDetectDriverStatus();
            }
            catch (Exception ex)
            { Cal2Logger.Instance.Exception(ex); }
        }
        #endregion

       
    }
}
