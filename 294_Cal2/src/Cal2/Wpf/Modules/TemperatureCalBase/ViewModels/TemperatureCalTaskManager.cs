/*
 * A singleton that owns the temperature-calibration dashboard window and its view model, opens one
 * test program per calibration task, and tears everything down when the window closes. Tasks
 * arrive through mediator messages (a new-UUT dialog, or a start request by task ID) or through a
 * background-thread entry that marshals to the UI dispatcher. Every route ends in
 * StartTemperatureCalibration(task), which either reuses the open test program with the same
 * TaskID or creates one through the view model locator. The dashboard view is created lazily and
 * rebuilt once no programs are online. BlendTaskDictionary maps devices to blend managers, and
 * FindSameTemperatureDevice matches devices by type and connection settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Cal2.Core;
using Cal2.DomainModel.Messages;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Localization;


namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// This is to control when to create TemperaturecalTask object
    /// and init TestProgram and start Calibration
    /// </summary>
    public class TemperatureCalTaskManager : ViewModel
    {
          ///<summary>
        /// single  instance:this used to make sure there is only one instance of this
        /// current object in all modules.
        /// </summary>
        private static TemperatureCalTaskManager _Instance;
       

        /// <summary>
        /// Lazily creates the only instance on first read through the private constructor. The
        /// message targets, the background start and the closing handler all work on this one
        /// object.
        /// </summary>
        public static TemperatureCalTaskManager Instance
        {
            get { if (_Instance == null) _Instance = new TemperatureCalTaskManager(); return _Instance; }
        }

        private System.Threading.Mutex mutex;

        /// <summary>
        /// dashboard of the Temperature TestProgram
        /// </summary>
        private TestProgramDashboardViewModel _DashboardViewModel;

        
        public string MyProperty
        {
            get { return "text"; }
        }

        /// <summary>
        /// Developer mode flag
        /// </summary>
        private bool _IsDeveloperMode = false;
        public bool IsDeveloperMode
        {
            get { return _IsDeveloperMode; }
            // Also pushes the flag to the current dashboard view model. OnClosingWindow copies
            // _IsDeveloperMode into the replacement view model, so the flag survives the dashboard
            // being recreated.
            set
            {
                SetPropertyValue<bool>(ref _IsDeveloperMode, value, "IsDeveloperMode");

                if (DashboardViewModel != null)
                {
                    DashboardViewModel.IsDeveloperMode = value;
                }
            }
        }

        /// <summary>
        /// Device-to-blend-manager map. In this class it is cleared on window close and searched by
        /// FindSameTemperatureDevice.
        /// </summary>
        private DictionaryWithNotifyPropertyChanged<ConfigurableDevice, BlendTemperatureCalTaskManager> _BlendTaskDictionary;

        /// <summary>
        /// testprogram dashboardview
        /// </summary>
        private TestProgramDashboardView testProgramDashboard = null;

        /// <summary>
        /// Null until StartTemperatureCalibration builds a view, and set back to null by
        /// OnClosingWindow.
        /// </summary>
        public TestProgramDashboardView TestProgramDashboard
        {
            get { return testProgramDashboard; }
        }

       
        public TestProgramDashboardViewModel DashboardViewModel
        {
            get { return _DashboardViewModel; }
            set
            {
                SetPropertyValue<TestProgramDashboardViewModel>(ref _DashboardViewModel, value, "DashboardViewModel");
            }
        }


        public DictionaryWithNotifyPropertyChanged<ConfigurableDevice, BlendTemperatureCalTaskManager>
            BlendTaskDictionary
        {
            get { return _BlendTaskDictionary; }
            set { SetPropertyValue<DictionaryWithNotifyPropertyChanged<ConfigurableDevice, BlendTemperatureCalTaskManager>>(ref _BlendTaskDictionary, value, "BlendTaskDictionary"); }
        }

        private ACalAlarmAudioHelper AudioHelper = new ACalAlarmAudioHelper();

       

        /// <summary>
        /// Wires the dashboard's closing command to OnClosingWindow, so closing the window runs the
        /// teardown below. The same wiring is repeated whenever the dashboard view model is
        /// replaced.
        /// </summary>
        private TemperatureCalTaskManager()
        {
            this.BlendTaskDictionary =
                new DictionaryWithNotifyPropertyChanged<ConfigurableDevice, BlendTemperatureCalTaskManager>();
            this._DashboardViewModel = new TestProgramDashboardViewModel(true);
            this._DashboardViewModel.OnClosingWindowCommand =
                new Cal2.Windows.Mvvm.DelegateCommand<CancelEventArgs>(OnClosingWindow);
        }

        /// <summary>
        /// Setting e.Cancel to true keeps the dashboard window open, and false lets it close.
        /// </summary>
        public void OnClosingWindow(CancelEventArgs e)
        {
            if (this.HasTaskRunning())
            {
                // While HasTaskRunning reports a running task or an open modal dialog, a tip is
                // shown that dismisses itself after a 7 countdown, and the close is refused.
                ACalMessageBox.ShowInfoWithCountDown(
                    LanguageHelper.Instance.GetString(
                    "LANG_COMMON_TIP"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CLOSE_WINDOWS_WHEN_TASK_RUNNING"), 7);
                e.Cancel = true;
            }
            else
            {
                // Each temperature test program disposes its own window before the online list is
                // cleared.
                foreach (TestProgramViewModelBase viewModel in this.DashboardViewModel.OnlineTestProgramViewModelList)
                {
                    if (viewModel is TemperatureTestProgramViewModelBase)
                    {
                        (viewModel as TemperatureTestProgramViewModelBase).DisposeWindow();
                    }
                }
                if (this.DashboardViewModel.OnlineTestProgramViewModelList != null &&
                    this.DashboardViewModel.OnlineTestProgramViewModelList.Count > 0)
                {
                    this.DashboardViewModel.OnlineTestProgramViewModelList.Clear();
                }
                if (this.BlendTaskDictionary != null && this.BlendTaskDictionary.Count > 0)
                {
                    this.BlendTaskDictionary.Clear();
                }
                // The old dashboard view model is closed and disposed, then replaced with a fresh
                // one carrying the same closing command and developer flag. Clearing
                // testProgramDashboard forces the next StartTemperatureCalibration to build a new
                // view bound to this replacement.
                this.DashboardViewModel.RaiseCloseRequest();

                this.DashboardViewModel.IsOpenTaskManager = false;
                this.DashboardViewModel.Dispose();
                this.DashboardViewModel = new TestProgramDashboardViewModel(true);
                this.DashboardViewModel.OnClosingWindowCommand =
                    new Cal2.Windows.Mvvm.DelegateCommand<CancelEventArgs>(OnClosingWindow);
                this.DashboardViewModel.IsDeveloperMode = this._IsDeveloperMode;
                testProgramDashboard = null;
                this.AudioHelper.PlayerClose();


                // We're all done, so make sure we don't prevent the
                // window from closing.
                GC.Collect();
                // Collecting, waiting for finalizers, then collecting again also reclaims objects
                // that were only released by finalizers during the first pass.
                GC.WaitForPendingFinalizers();
                GC.Collect();
                e.Cancel = false;
            }

        }


        /// <summary>
        /// 开启一个温度源校准，调用这个方法与方法StartTemperatureCalibration(TemperatureCalTask task)的区别是：这个方法支持后台线程
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <param name="ownerWnd">父类Window</param>
        public void StartTemperatureCalibration(string taskID, object ownerWnd = null)
        {
            // The worker thread only dispatches: both the task lookup and the start run on the UI
            // thread through Dispatcher.Invoke. An exception thrown in the action is rethrown by
            // Invoke and handled in the catch.
            Thread th = new Thread(new ThreadStart(() =>
            {
                try
                {
                    Action action = () =>
                    {
                        TemperatureCalTask task = CalibrationTaskDataDAO.GetTaskByID(taskID, true, true);
                        TemperatureCalTaskManager.Instance.StartTemperatureCalibration(task );
                    };

                    Application.Current.Dispatcher.Invoke(action);
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
            }));
            th.IsBackground = true;
            // Applied before Start, so the culture is in place when the thread body runs.
            LanguageHelper.Instance.SetNonUIThreadCulture(th);
            th.Start();
        }


        /// <summary>
        /// when get a new calibration  task  from Bus ,Create new TestProgram and Show the dashboard view
        /// 开始一个温度源校准
        /// </summary>
        /// <param name="task">校准任务</param>
        public bool StartTemperatureCalibration(TemperatureCalTask task)
        {
            // Returns false without showing anything when the task's UUT type does not support
            // calibration.
            TestProgramHelper testProgramHelper = new TestProgramHelper();
            //If Current UUT Type is not Support Calibration, stop.
            if (!testProgramHelper.IsSupportCalibration(task.UUTType.UUTTypeID))
                return false;
           
            // In the sales demo version, a notice is shown but the calibration still continues.
            if (ACalProductInfo.IsSalesDemoVersion)
            {
                this.DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_SOFTREGISTER_TRIALMESSAGE");
                }); 
            }

            // A new view is built when none exists or when the online list is empty. After
            // CloseTestProgramWindow has closed the window for the last program, this gives a
            // fresh view bound to the current DashboardViewModel.
            if (this.testProgramDashboard == null || DashboardViewModel.OnlineTestProgramViewModelList.Count == 0)
            {
                testProgramDashboard = new TestProgramDashboardView();
                testProgramDashboard.DataContext = this.DashboardViewModel;
                this.DashboardViewModel.MyViewWindow = testProgramDashboard;
            }

            //Is Exist Created a same TemperatureCalTask 
            TestProgramViewModelBase vm = GetCreatedTemperatureTestProgramViewModel(task);
            if (vm != null)
            {
                TestProgramDashboard.SetActiveTestProgram(vm);
                TestProgramDashboard.Show();
                TestProgramDashboard.Activate();
                TestProgramDashboard.Focus();
                TestProgramDashboard.WindowState = WindowState.Maximized;

                return true;

            }
            else
            {

                // The task's test program definition string is the key passed to the view model
                // locator. If no view model is found for it, the method returns false.
                string testProgram = task.CalConfiguration.TestProgramDefinition.TestProgram;
                object obj = null;
                IViewModelLocator viewModelLocator = ServiceLocator.Instance.Resolve<IViewModelLocator>();
                if (!viewModelLocator.TryLocate(testProgram, out obj))
                    return false;

                TemperatureTestProgramViewModelBase tempTestProgramViewModel = obj as TemperatureTestProgramViewModelBase;
                // The task, the owning window and the shared AudioHelper are assigned before
                // InitializeTestProgram is called. OnClosingWindow closes the player on that same
                // AudioHelper.
                tempTestProgramViewModel.CalibrationTask = task;
                tempTestProgramViewModel.MyViewWindow = this.TestProgramDashboard;
                tempTestProgramViewModel.AudioHelper = AudioHelper;
                tempTestProgramViewModel.InitializeTestProgram();

                // The online list drives HasTaskRunning, GetCreatedTemperatureTestProgramViewModel
                // and window teardown. The view gets a matching tab.
                DashboardViewModel.OnlineTestProgramViewModelList.Add(tempTestProgramViewModel);
                TestProgramDashboard.AddTestProgram(tempTestProgramViewModel);
                TestProgramDashboard.SetActiveTestProgram(tempTestProgramViewModel);

                TestProgramDashboard.Show();
                TestProgramDashboard.Activate();
                TestProgramDashboard.Focus();

                // The dashboard's task manager panel is bound to the singleton, not to the
                // dashboard view model.
                TestProgramDashboard.TaskManager.DataContext = TemperatureCalTaskManager.Instance;
                TestProgramDashboard.WindowState = WindowState.Maximized;
                return true;

            }
        }


        /// <summary>
        /// 温度源校准关闭时的额外处理
        /// </summary>
        public void OnClosedTemperatureTestProgram()
        {
        }

        /// <summary>
        /// 获取相同的任务的Viewmodel
        /// </summary>
        /// <param name="task"></param>
        /// <returns>已经创建则返回相应的ViewModelBase，否则返回null</returns>
        public TestProgramViewModelBase GetCreatedTemperatureTestProgramViewModel(TemperatureCalTask task)
        {
            // A linear scan by TaskID that skips view models which are not temperature test
            // programs, and returns the first match or null.
            foreach (TestProgramViewModelBase vm in DashboardViewModel.OnlineTestProgramViewModelList)
            {
                if (vm is TemperatureTestProgramViewModelBase)
                {
                    TemperatureTestProgramViewModelBase tempVM = vm as TemperatureTestProgramViewModelBase;
                    if (tempVM.CalibrationTask.TaskID == task.TaskID)
                        return vm;
                }
            }
            return null;
        }


        /// <summary>
        /// Shows the view through the visualizer, passing the task's TaskID as the last argument.
        /// Any exception is logged and reported as false.
        /// </summary>
        public static bool ShowView(IUIVisualizer _uiVisualizer, string viewKey, TemperatureTestProgramViewModelBase viewModel)
        {
            try
            {
                return _uiVisualizer.Show(viewKey, viewModel, true, null, viewModel.CalibrationTask.TaskID);
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                return false;
            }
        }


        /// <summary>
        /// 激活相同类型的TestProgram窗体
        /// </summary>
        /// <param name="task"></param>
        public void ActivateTestProgramWindow(TemperatureCalTask task)
        {
            // Does nothing when no program with this TaskID is open, and unlike
            // StartTemperatureCalibration it does not call Activate.
            TestProgramViewModelBase vm = this.GetCreatedTemperatureTestProgramViewModel(task);
            if (vm != null)
            {
                TestProgramDashboard.SetActiveTestProgram(vm);
                TestProgramDashboard.Show();
                TestProgramDashboard.Focus();
                TestProgramDashboard.WindowState = WindowState.Maximized;
            }
        }








        /// <summary>
        /// Receive Message from UUTManager,When  user add a new UUT or detect a new UUT to online this process will raise
        /// this Message
        /// </summary>
        /// <param name="msg">(TemperatureNewTaskMessage)msg.</param>
        [MessageMediatorTarget("TEMPERATURE_NEW_TASK_MESSAGE")]
        public void NewTemperatureTask(TemperatureNewTaskMessage msg)
        {
            // The message must carry at least one UUT, because the task's UUT type is taken from
            // the first entry.
            TemperatureCalTask task = new TemperatureCalTask();
            task.UUTType = msg.UUTList[0].UUTType;
            ObservableCollection<Cal2.DomainModel.Calibration.UUTInfo.TemperatureUUTInfo> dutList =
                new ObservableCollection<Cal2.DomainModel.Calibration.UUTInfo.TemperatureUUTInfo>();
            IUIVisualizer ui = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            NewTemperatureCalTaskViewModel newVM =
                new NewTemperatureCalTaskViewModel(task, true);
            // The All predicate always returns true, so this visits every UUT. Entries that are
            // not TemperatureUUTInfo are left out of dutList.
            msg.UUTList.All(uutInfo =>
            {
                Cal2.DomainModel.Calibration.UUTInfo.TemperatureUUTInfo temUUT =
                    uutInfo as Cal2.DomainModel.Calibration.UUTInfo.TemperatureUUTInfo;
                if (temUUT != null)
                {
                    dutList.Add(temUUT);
                }
                return true;
            });
            newVM.HandleNewUUT<Cal2.DomainModel.Calibration.UUTInfo.TemperatureUUTInfo>(dutList);

            // Calibration starts only when the dialog returns true and the user chose to start.
            // The task is then reloaded by ID, so the stored task is started rather than the
            // in-memory one.
            bool? result = ModuleManager.Instance.ShowView(
                 ui, "Cal2UINewTemperatureCalTaskView", newVM, null);
            if (result.HasValue && result.Value)
            {
                if (newVM.SelectedStartCalibration)
                {
                    task = CalibrationTaskDataDAO.GetTaskByID(newVM.Task.TaskID, true, true);

                    TemperatureCalTaskManager.Instance.StartTemperatureCalibration(task);
                }
            }
        }


        /// <summary>
        /// Receive Message from TemperateCalView  when user clciked start temperature calibraiton button  or  mask message box to start a temperature calibraiton.
        /// </summary>
        /// <param name="msg">The (StartTemperatureCalTaskMessage)msg.</param>
        [MessageMediatorTarget("TEMPERATURE_START_CALTASK_MESSAGE")]
        public void StartTemperatureTask(StartTemperatureCalTaskMessage msg)
        {
            // If the lookup finds no task, an error is shown on the dispatcher instead of starting
            // a calibration.
            TemperatureCalTask task = CalibrationTaskDataDAO.GetTaskByID(msg.CalTaskID,true,true);
            if (task != null)
            {
                this.StartTemperatureCalibration(task);
            }
            else
            {
                this.DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowResxError("LANG_MODULE_TESTCENTER_CALTASK_FAILED");
                }); 
            }
        }

        /// <summary>
        /// Removes both the tab and the online-list entry. Removing the last program also closes
        /// the dashboard window, and the next StartTemperatureCalibration then builds a new view
        /// because the list is empty.
        /// </summary>
        public void CloseTestProgramWindow(TestProgramViewModelBase testProgramViewModel)
        {
            this.TestProgramDashboard.DeleteTestProgram(testProgramViewModel);
            this.DashboardViewModel.OnlineTestProgramViewModelList.Remove(testProgramViewModel);
            TemperatureTestProgramViewModelBase naaTestVM = testProgramViewModel as TemperatureTestProgramViewModelBase;
          
            if (this.DashboardViewModel.OnlineTestProgramViewModelList.Count == 0)
            {
                this.DashboardViewModel.IsOpenTaskManager = false;
                this.TestProgramDashboard.Close();
            }
         
           
        }

        public bool HasTaskRunning()
        {
            // Counts temperature programs that are running or whose modal dialog is open. A single
            // one is enough to return true.
            int runningCount = 0;
            foreach (TestProgramViewModelBase vm in this.DashboardViewModel.OnlineTestProgramViewModelList)
            {
                if (vm is TemperatureTestProgramViewModelBase)
                {
                    TemperatureTestProgramViewModelBase tempVM = vm as TemperatureTestProgramViewModelBase;
                    if (tempVM.IsTaskRunning()
                        ||(tempVM.ModalDialog!=null&&tempVM.ModalDialog.IsOpen))
                        runningCount++;
                }
            }
            return runningCount > 0;
        }

        /// <summary>
        /// Returns null when the map is empty, and returns the argument itself when it is already a
        /// key by Equals. Otherwise it returns the first key with the same runtime type and
        /// CommunicationModeID whose connection settings also match for that mode.
        /// </summary>
        public ConfigurableDevice FindSameTemperatureDevice(ConfigurableDevice temperatureDevice)
        {
            if (this.BlendTaskDictionary == null || this.BlendTaskDictionary.Count == 0)
                return null;
            if (this.BlendTaskDictionary.ContainsKey(temperatureDevice))
                return temperatureDevice;
            foreach (ConfigurableDevice device in this.BlendTaskDictionary.Keys)
            {
                if(device.GetType().FullName != temperatureDevice.GetType().FullName)
                    continue;
                if(device.CurrentCommunicationConfig.CommunicationModeID != temperatureDevice.CurrentCommunicationConfig.CommunicationModeID)
                    continue;
                // Network devices must share both IPAddress and Port, and serial devices must
                // share both SerialPort and DeviceAddress.
                if (device.CurrentCommunicationConfig.CommunicationMode == Cal2.Device.Communications.CommunicationMode.Network
                    &&(device.CurrentCommunicationConfig.IPAddress!= temperatureDevice.CurrentCommunicationConfig.IPAddress ||
                    device.CurrentCommunicationConfig.Port != temperatureDevice.CurrentCommunicationConfig.Port))
                    continue;
                if (device.CurrentCommunicationConfig.CommunicationMode == Cal2.Device.Communications.CommunicationMode.SerialPort
                    && (device.CurrentCommunicationConfig.SerialPort != temperatureDevice.CurrentCommunicationConfig.SerialPort ||
                    device.CurrentCommunicationConfig.DeviceAddress != temperatureDevice.CurrentCommunicationConfig.DeviceAddress))
                    continue;
                // USB devices must share Vid and Pid, and Location is compared only when both
                // sides have one. For example, two devices with equal Vid and Pid where one
                // Location is empty count as the same device.
                if (device.CurrentCommunicationConfig.CommunicationMode == Cal2.Device.Communications.CommunicationMode.USB
                    && (device.CurrentCommunicationConfig.Vid != temperatureDevice.CurrentCommunicationConfig.Vid||
                    device.CurrentCommunicationConfig.Pid != temperatureDevice.CurrentCommunicationConfig.Pid ||
                    (!string.IsNullOrEmpty( device.CurrentCommunicationConfig.Location)&&
                     !string.IsNullOrEmpty( temperatureDevice.CurrentCommunicationConfig.Location)&&
                     device.CurrentCommunicationConfig.Location!=temperatureDevice.CurrentCommunicationConfig.Location)))
                    continue;
                return device;
            }
            return null;
        }
       

    }

}
