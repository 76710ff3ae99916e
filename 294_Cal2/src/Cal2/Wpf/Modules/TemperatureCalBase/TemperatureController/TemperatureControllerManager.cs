/*
 * A single, lazily created manager owns one dashboard window and the list of per-test-solution
 * temperature controller view models shown in it. StartControlTemperature builds the window when
 * none exists or the list is empty. It then either brings forward the entry whose subscription ID
 * matches, or creates and initializes a new one and adds it to both the list and the window.
 * CloseTemperatureControllerWindow removes an entry and closes the window once the list is empty.
 * The dashboard's closing command routes to OnClosingWindow, which refuses to close while
 * HasRunning reports activity; otherwise it clears the list and disposes the dashboard view model.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.UI;
using System.ComponentModel;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;

namespace Cal2.Wpf.Modules.TemperatureCalBase.TemperatureController
{
    public class TemperatureControllerManager : ViewModel
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static TemperatureControllerManager _Instance;

        /// <summary>
        /// The constructor is private, so every caller shares this one manager, its dashboard
        /// window and its controller list.
        /// </summary>
        public static TemperatureControllerManager Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new TemperatureControllerManager();

                return _Instance;
            }
        }

        /// <summary>
        /// Null until the first StartControlTemperature call, which also replaces it with a new
        /// window whenever the controller list is empty at that moment.
        /// </summary>
        private TemperatureControllerDashboardView dashboardView = null;
        public TemperatureControllerDashboardView DashboardView
        {
            get
            {
                return this.dashboardView;
            }
        }

        private TemperatureControllerDashboardViewModel _DashboardViewModel;
        public TemperatureControllerDashboardViewModel DashboardViewModel
        {
            get
            {
                return _DashboardViewModel;
            }
            set
            {
                this.SetPropertyValue(ref _DashboardViewModel, value, "DashboardViewModel");
            }
        }


        /// <summary>
        /// Wires the dashboard's closing command to OnClosingWindow, so closing the window goes
        /// through the running check.
        /// </summary>
        private TemperatureControllerManager()
        {
            _DashboardViewModel = new TemperatureControllerDashboardViewModel();

            _DashboardViewModel.OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);
        }

        public void OnClosingWindow(CancelEventArgs e)
        {
            // While any controller is busy, the user gets a counting-down notice and the close is
            // cancelled, leaving the list and window untouched.
            if (HasRunning())
            {
                ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CLOSE_WINDOWS_WHEN_TASK_RUNNING"), 7);
                e.Cancel = true;

                return;
            }
            else
            {
                if (DashboardViewModel.OnlineTemperatureControllerViewModelList != null && DashboardViewModel.OnlineTemperatureControllerViewModelList.Count > 0)
                {
                    // Emptying the list means the next StartControlTemperature sees a count of 0
                    // and builds a fresh window instead of reusing this one.
                    DashboardViewModel.OnlineTemperatureControllerViewModelList.Clear();
                }

                DashboardViewModel.RaiseCloseRequest();
                DashboardViewModel.Dispose();       //所有界面里进度控件尤其曲线这些控件的数据全部清空，防止内存溢出
                e.Cancel = false;
            }
        }

        /// <summary>    /// 根据TestSolution开始温度设定项的控制测量过程。
        /// 同一时间，一个TestSolution有且只能有一个控制温度设备过程在运行。如果已经存在一个运行的实例，不重复建立新的TemperatureControllerViewModel    /// </summary>
        /// <param name="ts"></param>
        /// <returns></returns>
        public bool StartControlTemperature(SubscribedTestSolutionDataView ts)
        {
            // For example, after CloseTemperatureControllerWindow removes the last entry and
            // closes the window, the count is 0, so a new window is created rather than reopening
            // the closed one.
            if (dashboardView == null || DashboardViewModel.OnlineTemperatureControllerViewModelList.Count == 0)
            {
                dashboardView = new TemperatureControllerDashboardView();
                DashboardView.DataContext = DashboardViewModel;

                DashboardViewModel.MyViewWindow = dashboardView;
            }

            // A test solution gets at most one controller, matched by subscription ID; an existing
            // one only brings the window forward.
            TemperatureControllerViewModel tvm = GetCreatedTemperatureControllerViewModel(ts);

            if (tvm != null)
            {
                DashboardView.Show();
                DashboardView.Activate();
                DashboardView.Focus();

                return true;
            }

            TemperatureControllerViewModel temperatureControllerViewModel = new TemperatureControllerViewModel(ts); temperatureControllerViewModel.MyViewWindow = DashboardView;

            // When initialization fails, nothing is added to the list or window, and false is
            // returned after the message.
            if (!temperatureControllerViewModel.InitializeTestSolution())
            {
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTCENTER_NOFOUND_CONTROL_TEMPERATURE_DEVICE");

                return false;
            }

            // Added to the view model list and to the view; CloseTemperatureControllerWindow
            // undoes both.
            DashboardViewModel.OnlineTemperatureControllerViewModelList.Add(temperatureControllerViewModel);
            DashboardView.AddTemperatureController(temperatureControllerViewModel);

            DashboardView.Show();
            DashboardView.Activate();
            DashboardView.Focus();

            return true;
        }



        /// <summary>
        /// 当一个温度TestProgram控制任务完成。
        /// </summary>
        public void OnClosedTemperatureTestProgram()
        {

        }

        public TemperatureControllerViewModel GetCreatedTemperatureControllerViewModel(SubscribedTestSolutionDataView ts)
        {
            // Returns null when no entry has the same SubScriptionID, including when the list is
            // empty.
            return DashboardViewModel.OnlineTemperatureControllerViewModelList.FirstOrDefault(t => t.TestSolutionView.SubScriptionID == ts.SubScriptionID);
        }

        /// <summary>
        /// Shows viewModel through the given visualizer under viewKey, passing the solution ID; any
        /// exception is logged and reported as false.
        /// </summary>
        public static bool ShowView(IUIVisualizer _uiVisualizer, string viewKey, TemperatureControllerViewModel viewModel)
        {
            try
            {
                return _uiVisualizer.Show(viewKey, viewModel, true, null, viewModel.TestSolutionView.SolutionID);
            }
            catch (Exception up)
            {
                Cal2Logger.Instance.Exception(up);
                return false;
            }
        }

        /// <summary>
        /// Does nothing when no controller exists for ts.
        /// </summary>
        public void ActivateTemperatureControllerWindow(SubscribedTestSolutionDataView ts)
        {
            TemperatureControllerViewModel tvm = GetCreatedTemperatureControllerViewModel(ts);
            if (tvm != null)
            {
                DashboardView.Show();
                DashboardView.Focus();
            }
        }

        public void CloseTemperatureControllerWindow(TemperatureControllerViewModel tcViewModel)
        {
            DashboardView.DeleteTemperatureController(tcViewModel);

            DashboardViewModel.OnlineTemperatureControllerViewModelList.Remove(tcViewModel);

            // Once the last controller is removed, the window closes, and the next start builds a
            // new one.
            if (DashboardViewModel.OnlineTemperatureControllerViewModelList.Count == 0)
                DashboardView.Close();
        }

        public bool HasRunning()
        {
            int count = 0;

            foreach (var item in DashboardViewModel.OnlineTemperatureControllerViewModelList)
            {
                // A controller counts as busy if it is running or has an open modal dialog; only
                // whether the count is above zero matters.
                if (item.IsRunning || (item.ModalDialog != null && item.ModalDialog.IsOpen == true)) count++;
            }

            return count > 0;
        }
    }
}
