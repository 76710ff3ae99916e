/*
 * Runs one dashboard window for thermohygrometer calibration, with one tab per subscribed test
 * solution, and routes new-task and start-task messages into it. A lazily created shared instance
 * holds the dashboard view and its view model. The view model's tab list is the shared state that
 * every method reads or changes. Tabs are found by solution ID, and calibration tasks are added to
 * them. When a tab is closed, the IDs of its unfinished tasks are saved to an INI file under
 * "RunningTask", keyed by solution ID. The solution overload of StartThermohygrometerCalibration
 * reads them back when that solution opens again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base;
using System.ComponentModel;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;
using System.Windows;
using Cal2.Core;
using Cal2.Core.Services;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Messages;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Views;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase
{
    //OnlineSolutions实体类，一个OnlineSolutionsManager类是一个Dashborad，一个OnlineSolutionViewModel类是一个Tab
    public class OnlineSolutionsManager : ViewModel
    {
        /// <summary>
        /// Created on the first read of Instance. Later reads return this same object.
        /// </summary>
        private static OnlineSolutionsManager _Instance;
        #region UIView
        #region Test Program DashboardView
        /// <summary>
        /// Only assigned inside the two StartThermohygrometerCalibration overloads. A new window
        /// replaces it whenever it is null or no tabs are open.
        /// </summary>
        private ThermohygrometerDashboardView _TestProgramDashboard = null;
        public ThermohygrometerDashboardView TestProgramDashboard
        {
            get { return _TestProgramDashboard; }
        }
        #endregion

        #endregion

        #region ViewModel
        #region Test Program DashboardViewModel
        /// <summary>
        /// Created once in the constructor and kept across dashboard windows. A new window gets
        /// this same object as its DataContext.
        /// </summary>
        private ThermohygrometerDashboardViewModel _DashboardViewModel;
        public ThermohygrometerDashboardViewModel DashboardViewModel
        {
            get { return _DashboardViewModel; }
            set
            {
                SetPropertyValue<ThermohygrometerDashboardViewModel>(ref _DashboardViewModel, value, "DashboardViewModel");
            }
        }
        #endregion
        #endregion

        private List<SharingDevice> _SharingDeviceList = new List<SharingDevice>();
        public List<SharingDevice> SharingDeviceList
        {
            get
            {
                return _SharingDeviceList;
            }
            set
            {
                SetPropertyValue<List<SharingDevice>>(ref _SharingDeviceList, value, "SharingDeviceList");
            }
        }

        /// <summary>
        /// The message handlers start calibrations through this shared object, so tabs opened from
        /// messages land in the same dashboard.
        /// </summary>
        public static OnlineSolutionsManager Instance
        {
            get
            {
                if (_Instance == null) _Instance = new OnlineSolutionsManager();
                return _Instance;
            }
        }

        /// <summary>
        /// Wires the dashboard's closing command to OnClosingWindow, so a window close passes
        /// through the running-task check.
        /// </summary>
        public OnlineSolutionsManager()
        {
            //DelegateCommand property should be initialized inside constructor.

            _DashboardViewModel = new ThermohygrometerDashboardViewModel();
            _DashboardViewModel.OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);
        }

        /// <summary>
        /// Opens the tab for a solution, or brings forward the tab that already exists, and returns
        /// true on every path. The demo-version notice is only informational and does not stop the
        /// start.
        /// </summary>
        public bool StartThermohygrometerCalibration(SubscribedTestSolutionDataView solution, UUTType uutType)
        {
            if (ACalProductInfo.IsSalesDemoVersion)
            {
                this.DispatcherInvoke( new Action(() =>
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_SOFTREGISTER_TRIALMESSAGE");
                }));
            }
            // After the last tab is closed, CloseOnlineSolution closes the window. A fresh window
            // is therefore built here and bound to the shared view model before any tab is added.
            if (TestProgramDashboard == null || DashboardViewModel.OnlineSolutionViewModelList.Count == 0)
            {
                _TestProgramDashboard = new ThermohygrometerDashboardView();
                TestProgramDashboard.DataContext = DashboardViewModel;
                DashboardViewModel.MyViewWindow = _TestProgramDashboard;
            }
            // If the solution's tab is already open, the window is only shown. Saved task IDs are
            // not reloaded into it.
            OnlineSolutionViewModel existTestProgramViewModel = GetExistedOnlineSolutionViewModel(solution.SolutionID);
            if (existTestProgramViewModel != null)
            {
                TestProgramDashboard.WindowState = WindowState.Maximized;
                TestProgramDashboard.Activate();
                return true;
            }

            OnlineSolutionViewModel newTestProgramViewModel = new OnlineSolutionViewModel(solution, uutType);
            newTestProgramViewModel.MyViewWindow = TestProgramDashboard;
            newTestProgramViewModel.Initialize();
            // Reads the comma-separated task IDs that CloseOnlineSolution saved for this solution.
            // For example, "A,B" gives two database lookups, and any ID with no stored task is
            // skipped.
            string taskConfig = INIFile.ReadINIValue(Cal2FileSystem.Instance.ThermohygroRunningTaskTemp, "RunningTask", solution.SolutionID);
            if (!string.IsNullOrEmpty(taskConfig))
            {
                List<string> rList = taskConfig.Split(',').ToList();
                if (rList != null && rList.Count > 0)
                {
                    foreach (string temp in rList)
                    {
                        ThermohygrometerCalTask threadTask = CalibrationTaskDataDAO.GetThermohygrometerCalTaskByID(temp);
                        if (threadTask == null)
                        {
                            continue;
                        }
                        newTestProgramViewModel.AddCalibrationTask(threadTask);
                    }
                    // Split always returns at least one element, so the card expands for any
                    // non-empty saved value, even when every lookup failed.
                    newTestProgramViewModel.IsExpandTaskCard = true;
                }
            }
            // The tab is added to the list before the view so that
            // GetExistedOnlineSolutionViewModel finds it on the next call.
            DashboardViewModel.OnlineSolutionViewModelList.Add(newTestProgramViewModel);
            TestProgramDashboard.AddOnlineSolution(newTestProgramViewModel);
            TestProgramDashboard.WindowState = WindowState.Maximized;
            TestProgramDashboard.Show();
            TestProgramDashboard.Activate();
            TestProgramDashboard.Focus();
            return true;
        }
        /// <summary>
        /// Starts one stored task in its solution's tab and creates the tab if needed. It returns
        /// false when the task's profile has no solution, when the existing tab is running, or when
        /// an exception occurs.
        /// </summary>
        public bool StartThermohygrometerCalibration(ThermohygrometerCalTask task)
        {
            if (task.CalProfile.SubscribedTestSolution == null)
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UNVALID_SOLUTION"));
                return false;
            }
            if (ACalProductInfo.IsSalesDemoVersion)
            {
                this.DispatcherInvoke( new Action( () =>
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_SOFTREGISTER_TRIALMESSAGE");
                }));
            }
            if (this.TestProgramDashboard == null || this.DashboardViewModel.OnlineSolutionViewModelList.Count == 0)
            {
                this._TestProgramDashboard = new ThermohygrometerDashboardView();
                this.TestProgramDashboard.DataContext = this.DashboardViewModel;
                this.DashboardViewModel.MyViewWindow = this._TestProgramDashboard;
            }
            OnlineSolutionViewModel existedOnlineSolutionViewModel = this.GetExistedOnlineSolutionViewModel(task.CalProfile.SubscribedTestSolution.SolutionID);
            try
            {
                if (existedOnlineSolutionViewModel == null)
                {
                    existedOnlineSolutionViewModel = new OnlineSolutionViewModel(task.CalProfile.SubscribedTestSolution, task.UUTType);
                    existedOnlineSolutionViewModel.MyViewWindow = this.TestProgramDashboard;
                    existedOnlineSolutionViewModel.Initialize();
                    DashboardViewModel.OnlineSolutionViewModelList.Add(existedOnlineSolutionViewModel);
                    TestProgramDashboard.AddOnlineSolution(existedOnlineSolutionViewModel);
                }
                else

                {
                    // A task is not added to a tab whose solution is running. The user is told to
                    // stop it first.
                    if (existedOnlineSolutionViewModel.IsRunning)
                    {
                        this.DispatcherInvoke(new Action(() =>
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SOLUTION_RUNNING_STOP_FIRST"));
                        }));
                        return false;
                    }
                }
                // Tasks are matched by TaskID, so starting a task that is already on the tab only
                // brings the window forward.
                if(!existedOnlineSolutionViewModel.TestProgramViewModels.Any(t=>t.CalibrationTask.TaskID == task.TaskID))
                {
                    existedOnlineSolutionViewModel.AddCalibrationTask(task);
                    existedOnlineSolutionViewModel.IsExpandTaskCard = true;
                }
                TestProgramDashboard.WindowState = WindowState.Maximized;
                TestProgramDashboard.Show();
                TestProgramDashboard.Activate();
                TestProgramDashboard.Focus();
            }
            catch (Exception ex)
            {
                //When there is any error occured on creating test program, delete the incompelted dashboard.
                ACalMessageBox.ShowError(ex.Message);
                // Removes the tab from both the view and the list, whether it was created in this
                // call or existed before.
                TestProgramDashboard.DeleteOnlineSolution(existedOnlineSolutionViewModel);
                DashboardViewModel.OnlineSolutionViewModelList.Remove(existedOnlineSolutionViewModel);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a new task from the first UUT's type, so the message must carry at least one UUT.
        /// It then opens the new-task dialog for the thermohygrometer UUTs in the message.
        /// </summary>
        [MessageMediatorTarget("THERMOHYGROMETER_NEW_TASK_MESSAGE")]
        public void NewThermohygrometerTask(ThermohygrometerTaskMessage msg)
        {
            ThermohygrometerCalTask newTask = new ThermohygrometerCalTask();
            newTask.UUTType = msg.UUTList[0].UUTType;

            var thermohygrodutList = new ObservableCollection<ThermohygrometerDUTInfo>();
            IUIVisualizer v = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            //如果编辑多个task， task其他属性取第一个task作为默认
            NewThermohygrometerCalTaskViewModel vm = new NewThermohygrometerCalTaskViewModel(newTask, true);
            // All is used here as a loop. The lambda always returns true, so every entry is
            // visited, and entries that are not ThermohygrometerDUTInfo are dropped.
            msg.UUTList.All(uutInfo =>
            {
                var uut = uutInfo as ThermohygrometerDUTInfo;
                if (uut != null) thermohygrodutList.Add(uut);
                return true;
            });

            vm.InitializeDUTList(thermohygrodutList);
            // A null or false result means the dialog was cancelled, and nothing is started.
            bool? dialogResult = ModuleManager.Instance.ShowView(v, "Cal2UINewThermohygrometerCalTaskView", vm);
            if (dialogResult.HasValue && dialogResult.Value)
            {
                if (vm.SelectedStartCalibration)
                {
                    // The task is reloaded from storage by the dialog's TaskID, so the calibration
                    // starts from the saved record rather than the in-memory object.
                    newTask = CalibrationTaskDataDAO.GetThermohygrometerCalTaskByID(vm.Task.TaskID);
                    Instance.StartThermohygrometerCalibration(newTask);
                }
            }
        }

        //Start task by consumer
        [MessageMediatorTarget("THERMOHYGROMETER_START_CALTASK_MESSAGE")]
        public void StartThermohygrometerTask(StartThermohygrometerCalTaskMessage msg)
        {
            // Starts a stored task by ID. An unknown ID only shows an error on the dispatcher.
            ThermohygrometerCalTask task = CalibrationTaskDataDAO.GetThermohygrometerCalTaskByID(msg.CalTaskID);
            if (task != null)
            {
                StartThermohygrometerCalibration(task);
            }
            else
            {
                this.DispatcherInvoke(new Action(() =>
                      {
                          ACalMessageBox.ShowResxError("LANG_MODULE_TESTCENTER_CALTASK_FAILED");
                      }));
            }
        }

        /// <summary>
        /// Close the Solution tab and clear save the opening task 
        /// </summary>
        /// <param name="viewModel"></param>
        /// <returns></returns>
        public bool CloseOnlineSolution(OnlineSolutionViewModel viewModel)
        {
            // Any running program blocks the close. The notice counts down from 7, and the tab
            // stays open.
            if (viewModel.TestProgramViewModels.Any(t => t.IsRunning))
            {
                ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CLOSE_WINDOWS_WHEN_TASK_RUNNING"), 7);
                return false;
            }
            else
            {
                List<string> taskList = new List<string>();
                // Keeps only unfinished tasks. For example, programs A, B and C with B finished
                // save "A,C". If every program is finished, an empty string is written, so the
                // next open loads nothing.
                foreach (ThermohygrometerTestProgramViewModelBase temp in viewModel.TestProgramViewModels)
                {
                    if (temp.ProgramStatus == TestProgramStatusType.Finished)
                    {
                        continue;
                    }
                    taskList.Add(temp.CalibrationTask.TaskID);
                }
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ThermohygroRunningTaskTemp, "RunningTask", viewModel.WorkingSolution.SolutionID, string.Join<string>(",", taskList));
                TestProgramDashboard.DeleteOnlineSolution(viewModel);
                DashboardViewModel.OnlineSolutionViewModelList.Remove(viewModel);
                // Closing the last tab also closes the window, which is why the start methods
                // rebuild it when the list is empty.
                if (DashboardViewModel.OnlineSolutionViewModelList.Count == 0)
                {
                    TestProgramDashboard.Close();
                }
                return true;
            }
        }

        /// <summary>
        /// Removes one task card from its solution's tab. Nothing happens if that solution has no
        /// open tab.
        /// </summary>
        public void CloseThermohygrometerTask(ThermohygrometerTestProgramViewModelBase vm)
        {
            OnlineSolutionViewModel onlineSolutionVM = this.GetExistedOnlineSolutionViewModel(vm.CalibrationTask.CalProfile.SubscribedTestSolution.SolutionID);
            if (onlineSolutionVM != null)
            {
                onlineSolutionVM.RemoveCalibrationTask(vm);
            }
        }

        #region Window Event
        /// <summary>
        /// Handles the dashboard's closing command. It blocks the close while any tab is running,
        /// and otherwise empties the list and disposes the view model.
        /// </summary>
        public void OnClosingWindow(System.ComponentModel.CancelEventArgs e)
        {
            if (DashboardViewModel.OnlineSolutionViewModelList != null && DashboardViewModel.OnlineSolutionViewModelList.Count > 0)
            {
                if (DashboardViewModel.OnlineSolutionViewModelList.Any(t => t.IsRunning))
                {
                    ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CLOSE_WINDOWS_WHEN_TASK_RUNNING"), 7);
                    e.Cancel = true;
                    return;
                }
                else  //When closing the whole window, clear current task and will not open it while opening the same solution next time.
                {
                    // The INI file is not written here, so the saved task IDs stay as
                    // CloseOnlineSolution last left them.
                    DashboardViewModel.OnlineSolutionViewModelList.Clear();
                }
            }
            // Close is requested before Dispose, and the event is then marked as not cancelled so
            // the window does close.
            DashboardViewModel.RaiseCloseRequest();
            DashboardViewModel.Dispose();
            e.Cancel = false;
        }
        #endregion

        #region Public method

        /// <summary>
        /// Linear search by solution ID that returns the first matching tab, or null when no tab
        /// has that ID.
        /// </summary>
        public OnlineSolutionViewModel GetExistedOnlineSolutionViewModel(string solutionID)
        {
            foreach (OnlineSolutionViewModel tpVM in DashboardViewModel.OnlineSolutionViewModelList)
            {
                if (tpVM.WorkingSolution.SolutionID == solutionID)
                    return tpVM;
            }
            return null;
        }
        #endregion
    }
}
