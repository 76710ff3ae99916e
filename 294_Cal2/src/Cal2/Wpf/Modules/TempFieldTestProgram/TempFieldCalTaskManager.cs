/*
 * Manages the single dashboard window that hosts temperature field calibration test programs, plus
 * the map from shared test devices to their BlendTempFieldCalTakManager. Tasks reach
 * StartTempFieldCalibration either by a direct call or through the two mediator messages. That
 * method builds the dashboard view when needed, brings forward a task already open under the same
 * TaskID, or resolves a new test program view model by name and adds it as a tab.
 * CloseTestProgramWindow removes one tab and closes the dashboard once none remain.
 * OnClosingWindow refuses to close while work is running; otherwise it tears down and replaces the
 * dashboard view model so the next start begins fresh.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Text;
using System.Windows;
using Cal2.Windows.Mvvm;
using Cal2.Core.Services;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess.DataClass;
using Cal2.Core;
using Cal2.DomainModel.Messages;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;

namespace Cal2.Wpf.Modules.TempFieldTestProgram
{
    public class TempFieldCalTaskManager : ViewModel
    {
        /// <summary>
        /// Created on first access to Instance; the constructor is private, so this getter is the
        /// only way to obtain the object.
        /// </summary>
        private static TempFieldCalTaskManager _Instance;
        public static TempFieldCalTaskManager Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new TempFieldCalTaskManager();
                return _Instance;
            }
        }

        #region Properties

        /// <summary>
        /// TestProgramDashboard
        /// </summary>
        TestProgramDashboardView testProgramDashboard = null;
        /// <summary>
        /// Null until StartTempFieldCalibration creates the view, and set back to null when
        /// OnClosingWindow lets the dashboard close.
        /// </summary>
        public TestProgramDashboardView TestProgramDashboard
        {
            get { return testProgramDashboard; }
        }

        private TestProgramDashboardViewModel _DashboardViewModel;
        public TestProgramDashboardViewModel DashboardViewModel
        {
            get { return _DashboardViewModel; }
            set { this.SetPropertyValue(ref _DashboardViewModel, value, "DashboardViewModel"); }
        }

        /// <summary>
        /// 温度主机任务字典
        /// </summary>
        private DictionaryWithNotifyPropertyChanged<ConfigurableDevice, BlendTempFieldCalTakManager> _BlendTaskDictionary;
        /// <summary>
        /// Keyed by device object. FindSameTempFieldTestDevice matches a device to an existing key
        /// by runtime type and connection settings.
        /// </summary>
        public DictionaryWithNotifyPropertyChanged<ConfigurableDevice, BlendTempFieldCalTakManager> BlendTaskDictionary
        {
            get { return _BlendTaskDictionary; }
            set { this.SetPropertyValue(ref _BlendTaskDictionary, value, "BlendTaskDictionary"); }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Singleton constructor
        /// </summary>
        private TempFieldCalTaskManager()
        {
            // The dashboard view model and its closing command are set up here. OnClosingWindow
            // later replaces this view model and wires the same command onto the new one.
            BlendTaskDictionary = new DictionaryWithNotifyPropertyChanged<ConfigurableDevice, BlendTempFieldCalTakManager>();

            _DashboardViewModel = new TestProgramDashboardViewModel(false);
            //监听close message
            DashboardViewModel.OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);

        }
        /// <summary>
        /// 关闭DashBaord
        /// </summary>
        /// <param name="e"></param>
        public void OnClosingWindow(CancelEventArgs e)
        {
            // Closing is cancelled while any temperature field task runs or has an open modal
            // dialog; a countdown message is shown instead.
            if (HasTaskRunning())
            {
                ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CLOSE_WINDOWS_WHEN_TASK_RUNNING"), 7);
                e.Cancel = true;
            }
            else
            {
                // Windows of temperature test programs are disposed before the list is cleared,
                // because this loop over the list is the only place they are reached.
                foreach (var item in DashboardViewModel.OnlineTestProgramViewModelList)
                {
                    if (item is TemperatureTestProgramViewModelBase)
                    {
                        (item as TemperatureTestProgramViewModelBase).DisposeWindow();
                    }
                }
                //销毁TestProgramDashboard
                if (DashboardViewModel.OnlineTestProgramViewModelList != null &&
                    DashboardViewModel.OnlineTestProgramViewModelList.Count > 0)
                {
                    DashboardViewModel.OnlineTestProgramViewModelList.Clear();
                }
                DashboardViewModel.RaiseCloseRequest();
                DashboardViewModel.IsOpenTaskManager = false;
                DashboardViewModel.Dispose();
                // The old view model is disposed and replaced, and the closing handler is
                // reattached. Clearing the view field makes the next StartTempFieldCalibration
                // build a new dashboard view.
                DashboardViewModel = new TestProgramDashboardViewModel(false);
                DashboardViewModel.OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);
                testProgramDashboard = null;
                // Runs a collection, waits for finalizers, then collects again, so objects
                // released by finalizers are reclaimed too after the dashboard is dropped.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                e.Cancel = false;
            }

        }

        /// <summary>
        /// True when at least one temperature field program reports IsTaskRunning or has an open
        /// modal dialog. Other program types in the list are ignored.
        /// </summary>
        public bool HasTaskRunning()
        {
            int count = 0;
            foreach (TestProgramViewModelBase testProgramVM in DashboardViewModel.OnlineTestProgramViewModelList)
            {
                if (testProgramVM is TempFieldTestProgramViewModeBase)
                {
                    TempFieldTestProgramViewModeBase tempVM = testProgramVM as TempFieldTestProgramViewModeBase;
                    if (tempVM.IsTaskRunning() || (tempVM.ModalDialog != null && tempVM.ModalDialog.IsOpen))
                        count++;
                }
            }
            return count > 0;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns false when the UUT type is not supported or no view model is registered under
        /// the task's test program name. Otherwise it returns true once the task's tab is active.
        /// On the sales demo version a notice is shown on the dispatcher, but the start still goes
        /// ahead.
        /// </summary>
        public bool StartTempFieldCalibration(TempFieldCalTask task, bool isFromDataCenter = false)
        {
            TestProgramHelper helper = new TestProgramHelper();
            //如果不支持则直接返回false
            if (!helper.IsSupportCalibration(task.UUTType.UUTTypeID))
                return false;
            if (ACalProductInfo.IsSalesDemoVersion)
            {
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_SOFTREGISTER_TRIALMESSAGE");
                });
            }
            //如果Dashboard不存在则新建一个
            if (testProgramDashboard == null || DashboardViewModel.OnlineTestProgramViewModelList.Count==0)
            {
                testProgramDashboard = new TestProgramDashboardView();
                testProgramDashboard.DataContext = this.DashboardViewModel;  //DashboardViewModel 绑定
                DashboardViewModel.MyViewWindow = testProgramDashboard;
            }

            //判断是否已经创建该任务
            var testProgramVM = GetCreatedTempFieldTestProgramViewModel(task);
            //如果已经创建，直接激活viewModel对应的子窗体
            if (testProgramVM != null)
            {
                TestProgramDashboard.SetActiveTestProgram(testProgramVM);
                TestProgramDashboard.Show();
                TestProgramDashboard.Activate();
                TestProgramDashboard.Focus();
                return true;
            }

            // The view model is looked up by the test program name stored in the task's
            // configuration.
            string testProgramName = task.CalConfiguration.TestProgramDefinition.TestProgram;
            object vmObject;
            //获取ViewModel
            if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(testProgramName, out vmObject))
            {
                return false;
            }

            TempFieldTestProgramViewModeBase viewModel = vmObject as TempFieldTestProgramViewModeBase;
            viewModel.CalibrationTask = task;
            viewModel.MyViewWindow = TestProgramDashboard;

            viewModel.IsFormDataCenter = isFromDataCenter;
            // Task, window and data-center flag are assigned before InitializeTestProgram runs, so
            // initialization can use them.
            viewModel.InitializeTestProgram();
            //4、TestProgramVM add tabitem
            DashboardViewModel.OnlineTestProgramViewModelList.Add(viewModel);
            TestProgramDashboard.AddTestProgram(viewModel);
            //5、使得该testProgramVM是Active Item
            TestProgramDashboard.SetActiveTestProgram(viewModel);
            TestProgramDashboard.Show();
            TestProgramDashboard.Activate();
            TestProgramDashboard.Focus();
            // The dashboard's task manager area is bound to this singleton.
            TestProgramDashboard.TaskManager.DataContext = TempFieldCalTaskManager.Instance;

            return true;
        }

        public void OnClosedTemperatureTestProgram()
        {
        }

        /// <summary>
        /// Returns the first temperature field program whose task has the same TaskID, or null when
        /// none is open.
        /// </summary>
        public TestProgramViewModelBase GetCreatedTempFieldTestProgramViewModel(TempFieldCalTask task)
        {
            foreach (TestProgramViewModelBase testProgramVM in DashboardViewModel.OnlineTestProgramViewModelList)
            {
                if (testProgramVM is TempFieldTestProgramViewModeBase)
                {
                    TempFieldTestProgramViewModeBase viewModel = testProgramVM as TempFieldTestProgramViewModeBase;
                    if (viewModel.CalibrationTask.TaskID == task.TaskID)
                        return testProgramVM;
                }
            }
            return null;
        }
        /// <summary>
        /// 显示ViewModel对应的View，as Window
        /// </summary>
        /// <param name="_uiVisualizer"></param>
        /// <param name="viewKey"></param>
        /// <param name="viewModel"></param>
        /// <returns></returns>
        public static bool ShowView(IUIVisualizer _uiVisualizer, string viewKey, TempFieldTestProgramViewModeBase viewModel)
        {
            // Passes the task ID as the last argument to the visualizer's Show. Any exception is
            // logged and reported as false.
            try
            {
                return _uiVisualizer.Show(viewKey, viewModel, true, null, viewModel.CalibrationTask.TaskID);

            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        /// <summary>
        /// 关闭该任务的所有页
        /// </summary>
        /// <param name="testProgramViewModel"></param>
        public void CloseTestProgramWindow(TestProgramViewModelBase testProgramViewModel)
        {
            // Removes both the tab and the list entry. The task's process records are then cleared
            // on the dispatcher unless temperature calibration debug mode is on.
            TestProgramDashboard.DeleteTestProgram(testProgramViewModel);
            DashboardViewModel.OnlineTestProgramViewModelList.Remove(testProgramViewModel);
           
            TempFieldTestProgramViewModeBase vm = testProgramViewModel as TempFieldTestProgramViewModeBase;
            if (!GlobalParam.Instance.IsEnableTemperatureCalibrationDebug && vm.CalibrationTask.ProcessRecordInfo != null)
            {
                DispatcherInvoke(() =>
                {
                    vm.CalibrationTask.ProcessRecordInfo.Clear();
                });
            }
            // Removing the last program closes the dashboard itself.
            if (DashboardViewModel.OnlineTestProgramViewModelList.Count == 0)
            {
                DashboardViewModel.IsOpenTaskManager = false;
                TestProgramDashboard.Close();
            }
        }

        /// <summary>
        /// 激活Task子窗口
        /// </summary>
        /// <param name="task"></param>
        public void ActivateTestProgramWindow(TempFieldCalTask task)
        {

            // Uses the same lookup as StartTempFieldCalibration's reuse path, but without
            // Activate. Does nothing when the task has no open tab.
            var testProgramVM = GetCreatedTempFieldTestProgramViewModel(task);


            if (testProgramVM != null)
            {
                TestProgramDashboard.SetActiveTestProgram(testProgramVM);
                TestProgramDashboard.Show();
                TestProgramDashboard.Focus();
            }
        }

        /// <summary>
        /// 获取相同型号和相同通信方式并且参数也一样的温度主机
        /// </summary>
        /// <param name="testDevice"></param>
        /// <returns></returns>
        public ConfigurableDevice FindSameTempFieldTestDevice(ConfigurableDevice testDevice)
        {
            // Returns the device itself when it is already a key. Otherwise it returns the first
            // key with the same runtime type and communication mode ID whose address matches for
            // that mode: IP for network, serial port for serial, both VID and PID for USB. Other
            // modes match on type and mode ID alone. Returns null for a null or empty dictionary,
            // or when nothing matches.
            if (BlendTaskDictionary == null || BlendTaskDictionary.Count == 0)
                return null;
            if (BlendTaskDictionary.ContainsKey(testDevice))
                return testDevice;

            foreach (ConfigurableDevice item in BlendTaskDictionary.Keys)
            {
                if (item.GetType() != testDevice.GetType())
                    continue;
                if (item.CurrentCommunicationConfig.CommunicationModeID != testDevice.CurrentCommunicationConfig.CommunicationModeID)
                {
                    continue;
                }
                if (item.CurrentCommunicationConfig.CommunicationMode == Device.Communications.CommunicationMode.Network &&
                    item.CurrentCommunicationConfig.IPAddress != testDevice.CurrentCommunicationConfig.IPAddress)
                {
                    continue;
                }
                if (item.CurrentCommunicationConfig.CommunicationMode == Device.Communications.CommunicationMode.SerialPort &&
                    item.CurrentCommunicationConfig.SerialPort != testDevice.CurrentCommunicationConfig.SerialPort)
                {
                    continue;
                }
                if (item.CurrentCommunicationConfig.CommunicationMode == Device.Communications.CommunicationMode.USB &&
                    (item.CurrentCommunicationConfig.Vid != testDevice.CurrentCommunicationConfig.Vid ||
                    item.CurrentCommunicationConfig.Pid != testDevice.CurrentCommunicationConfig.Pid))
                {
                    continue;
                }
                return item;
            }
            return null;
        }

        /// <summary>
        /// Handles a start request from the data center by task ID. If the task cannot be loaded,
        /// an error message is shown instead.
        /// </summary>
        [MessageMediatorTarget("TEMPFIELD_START_CALTASK_MESSAGE")]
        public void StartTempFieldTask(StartTempFieldTaskMessage msg)
        {
            TempFieldCalTask calTast = CalibrationTaskDataDAO.GetTempFieldCalTaskByID(msg.CalTaskID);
            if (calTast != null)
                StartTempFieldCalibration(calTast, true);
            else
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowResxError("LANG_MODULE_TESTCENTER_CALTASK_FAILED");
                });
        }

        /// <summary>
        /// Opens the new-task dialog for the message's DUT. The task is started only when the
        /// dialog returns true and the user chose to start calibration.
        /// </summary>
        [MessageMediatorTarget("TEMPFIELD_NEW_TASK_MESSAGE")]
        public void NewTempFieldTask(TempFieldTaskMessage msg)
        {
            DomainModel.Calibration.TempFieldCalTask tempTask = new TempFieldCalTask();
            tempTask.UUTType = msg.DUT.UUTType;
            SpaceTemperatureFieldUUTInfo tempInfo = new SpaceTemperatureFieldUUTInfo();
            IUIVisualizer _uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            NewTempFieldCalTaskViewModel vm = new NewTempFieldCalTaskViewModel(tempTask, true);
            tempInfo = msg.DUT as SpaceTemperatureFieldUUTInfo;
            vm.HandleNewUUT(tempInfo);
            bool? result = ModuleBase.ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewTempFieldCalTaskView", vm);
            if (result.HasValue && result.Value)
            {
                if (vm.SelectedStartCalibration)
                {
                    // The task is loaded again from storage by the ID the dialog's view model
                    // holds, instead of starting the in-memory object.
                    tempTask = CalibrationTaskDataDAO.GetTempFieldCalTaskByID(vm.Task.TaskID);
                    Instance.StartTempFieldCalibration(tempTask);
                }
            }
        }

        #endregion

    }
}
