/*
 * Lists calibration tasks of thermohygrometer UUT types that belong to one test solution, for a
 * selection dialog. The constructor narrows the supported UUT types according to the current UUT
 * type. The status query command parses the requested status, loads tasks for each remaining type,
 * keeps only tasks whose calibration profile uses this solution, numbers them and preselects the
 * first one. Selection changes in the grid rebuild SelectedThermohygrometerTaskList, and OK closes
 * the dialog with true.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels
{
    public class TaskListViewModel : ViewModel
    {
        #region Properties

        /// <summary>
        /// 获取OK命令
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }
        /// <summary>
        /// 任务列表改变命令
        /// </summary>
        public IDelegateCommand TaskSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 温湿度校准任务列表
        /// </summary>
        public ObservableCollection<CalibrationTaskDataView> ThermohygrometerTaskList
        {
            get
            {
                return this._ThermohygrometerTaskList;
            }
            set
            {
                this.SetPropertyValue(ref this._ThermohygrometerTaskList, value, "ThermohygrometerTaskList");
            }
        }

        /// <summary>
        /// 已选择的温湿度校准任务
        /// </summary>
        public CalibrationTaskDataView SelectedThermohygrometerTask
        {
            get
            {
                return this._SelectedThermohygrometerTask;
            }
            set
            {
                this.SetPropertyValue(ref this._SelectedThermohygrometerTask, value, "SelectedThermohygrometerTask");
            }
        }

        public IDelegateCommand QueryTemperatureCalTaskByStatusCommand { get; private set; }

        /// <summary>
        /// 已选择的温湿度校准任务集合
        /// </summary>
        public ObservableCollection<CalibrationTaskDataView> SelectedThermohygrometerTaskList
        {
            get
            {
                return this._SelectedThermohygrometerTaskList;
            }
            set
            {
                this.SetPropertyValue(ref this._SelectedThermohygrometerTaskList, value, "SelectedThermohygrometerTaskList");
            }
        }

        /// <summary>
        /// 获取或设置温湿度校准设备类型集合
        /// </summary>
        public ObservableCollection<UUTType> UUTTypeList
        {
            get
            {
                return this._UUTTypeList;
            }
            set
            {
                this.SetPropertyValue(ref this._UUTTypeList, value, "UUTTypeList");
            }
        }

        /// <summary>
        /// 获取或设置温湿度校准指定溯源方案
        /// </summary>
        public NewTestSolution Solution
        {
            get
            {
                return this._Solution;
            }
            set
            {
                this.SetPropertyValue(ref this._Solution, value, "Solution");
            }
        }

        /// <summary>
        /// 任务状态
        /// </summary>
        public TemperatureCalTaskStatus TaskStatusOfQuery
        {
            get
            {
                return _TaskStatusOfQuery;
            }
            set
            {
                this.SetPropertyValue(ref _TaskStatusOfQuery, value, "TaskStatusOfQuery");
            }
        }
        #endregion

        #region Fields
        private ObservableCollection<CalibrationTaskDataView> _ThermohygrometerTaskList;
        private CalibrationTaskDataView _SelectedThermohygrometerTask;
        private ObservableCollection<CalibrationTaskDataView> _SelectedThermohygrometerTaskList;
        private ObservableCollection<UUTType> _UUTTypeList;
        private NewTestSolution _Solution;
        private TemperatureCalTaskStatus _TaskStatusOfQuery;
        #endregion

        #region Constructors
        /// <summary>
        /// UUT type filter: a dew point meter keeps only dew point meters; a sensor with
        /// isOnlySupportHumiditySensor keeps only sensors; any other case keeps every supported
        /// type except dew point meters. For example, TH_SENSOR with the flag false falls into the
        /// last case.
        /// </summary>
        public TaskListViewModel(NewTestSolution solution, UUTType currentUUTType,bool isOnlySupportHumiditySensor)
        {
            this.Solution = solution;
            // Default status used until the query command supplies another.
            // ThermohygrometerTaskList stays null until the first query runs.
            this.TaskStatusOfQuery = TemperatureCalTaskStatus.UnFinished;
            this.SelectedThermohygrometerTaskList = new ObservableCollection<CalibrationTaskDataView>();
            this.UUTTypeList = UUTTypeHelper.GetSupportUUTManagementThermohygrometerUUTTypes();
            if (currentUUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
            {
                this.UUTTypeList = new ObservableCollection<UUTType>(this.UUTTypeList.Where(t => t.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER).ToList());
            }
            else if (currentUUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR && isOnlySupportHumiditySensor)
            {
                this.UUTTypeList = new ObservableCollection<UUTType>(this.UUTTypeList.Where(t => t.UUTTypeID == UUTTypeConstant.TH_SENSOR).ToList());
            }
            else
            {
                this.UUTTypeList = new ObservableCollection<UUTType>(this.UUTTypeList.Where(t => t.UUTTypeID != UUTTypeConstant.TH_DEWPOINTMETER).ToList());
            }

            this.OKCommand = new DelegateCommand(this.OK);
            this.TaskSelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(this.TaskSelectionChanged);
            this.QueryTemperatureCalTaskByStatusCommand = new DelegateCommand<object>(this.QueryTemperatureCalTaskByStatus);
        }
        #endregion

        #region Methods

        #region Command Handle
        /// <summary>
        /// 任务列表选择改变时处理事件
        /// </summary>
        /// <param name="e"></param>
        private void TaskSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Cleared first, so the list mirrors the grid's current selection instead of
            // accumulating. Items are copied in the grid's SelectedItems order and cast to
            // CalibrationTaskDataView.
            SelectedThermohygrometerTaskList.Clear();
            for (int i = 0; i < ((e.Source as System.Windows.Controls.DataGrid).SelectedItems.Count); i++)
            {
                var item = (CalibrationTaskDataView)(e.Source as System.Windows.Controls.DataGrid).SelectedItems[i];
                SelectedThermohygrometerTaskList.Add(item);
            }
        }

        private void QueryTemperatureCalTaskByStatus(object status)
        {
            // If the status text does not parse as a byte, value stays 0 and
            // TemperatureCalTaskStatus.Parse(0) is used.
            byte value = 0;
            byte.TryParse(status.ToString(), out value);
            TaskStatusOfQuery = TemperatureCalTaskStatus.Parse(value);
            this.RefreshThermohygrometerTasks();
        }

        private void RefreshThermohygrometerTasks()
        {
            // A new collection is assigned on each refresh, so the binding receives a property
            // change instead of item-by-item updates.
            this.ThermohygrometerTaskList = new ObservableCollection<CalibrationTaskDataView>();
            foreach (var termohygrometerUUTType in UUTTypeList)
            {
                // Tasks are queried separately for each UUT type, with the current status and the
                // logged-in user's name.
                var taskList = CalibrationTaskDataViewDAO.GetAllViewData(null, 600, termohygrometerUUTType, TaskStatusOfQuery, GlobalParam.Instance.LoginUserName);
                if (taskList != null)
                {
                    var taskIDList = taskList.Select(p => p.TaskID).ToList();
                    var calTaskList = CalibrationTaskDataDAO.GetThermohygrometerCalTasks(taskIDList);
                    if (calTaskList != null)
                    {
                        // ToDictionary needs unique task IDs, and the lookup below needs every
                        // listed task view to have a calibration task; otherwise an exception
                        // leaves this method.
                        var taskSolutionIDList = calTaskList.ToDictionary(p => p.TaskID, p => p.CalProfile.TestSolutionID);
                        foreach (var taskView in taskList)
                        {
                            // Only tasks whose calibration profile names the same test solution ID
                            // as this dialog's Solution are shown.
                            if (taskSolutionIDList[taskView.TaskID] == this.Solution.ID)
                            {
                                this.ThermohygrometerTaskList.Add(taskView);
                            }
                        }
                    }
                }
            }

            //对校准任务列表中的序列号赋值。
            SequencingService.SetCollectionSequence(this.ThermohygrometerTaskList);

            // With results, the first task becomes both the single selection and the only member
            // of the selection list. With no results, both selection properties keep their earlier
            // values.
            if (this.ThermohygrometerTaskList.Count > 0)
            {
                this.SelectedThermohygrometerTask = this.ThermohygrometerTaskList[0];
                this.SelectedThermohygrometerTaskList.Clear();
                this.SelectedThermohygrometerTaskList.Add(SelectedThermohygrometerTask);
            }
        }

        private void OK()
        {
            RaiseCloseRequest(true);
        }
        #endregion

        #endregion
    }
}
