/*
 * Backs a dialog that deletes either a whole task or some of its results from an HPC device. The
 * constructor fills TaskResultList with the ScanedTask's own TaskResultInfo objects, all marked
 * selected, so selection changes in the dialog also show up in the ScanedTask's lists. OK deletes
 * the whole task while IsAllSelected is true and otherwise only the selected results, then
 * rebuilds the ScanedTask's lists from what was kept. Exit restores a default selection when
 * nothing was deleted. IsDeleteTask and IsDeleteResult pass what OK did on to Exit, which uses
 * them to decide how to reset and what close result to report.
 */
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;

    using Cal2.Windows.Mvvm;
    using Cal2.Windows.Interfaces;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Selbera.Comm.Devices;
    using Selbera.Comm.Devices.HPCTask;

    /// <summary>
    /// 任务、任务删除主窗口
    /// </summary>
    public class TaskDeleteViewModel : ViewModel
    {
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand ExitCommand { get; private set; }
        public IDelegateCommand ResultSelectedCommand { get; private set; }
        public IDelegateCommand IsAllSelectedChangedCommand { get; private set; }

        #region variable
        /// <summary>
        /// Set once by the constructor: false reads ResultList, true reads FoundResultList and
        /// LeftResultList, both when filling TaskResultList and when rebuilding after a deletion.
        /// </summary>
        private bool _mode = false;
        private string _TaskName = string.Empty;
        private HPC _HPCdevice = null;
        /// <summary>
        /// Starts true to match the constructor selecting every result; DoOK treats true as a
        /// request to delete the whole task.
        /// </summary>
        private bool _IsAllSelected = true;
        private ObservableCollection<TaskResultInfo> _TaskResultList = new ObservableCollection<TaskResultInfo>();
        private ScanedTask _myDeleteTask = new ScanedTask();
        /// <summary>
        /// Starts as a detached instance that is not in TaskResultList, so ResultSelect toggles
        /// only this instance until MySelectedResult is set to a listed entry.
        /// </summary>
        private TaskResultInfo _MySelectedResult = new TaskResultInfo();
        private bool _IsDeleteResult = false;
        private bool _IsDeleteTask = false;
        #endregion

        #region property
        /// <summary>
        ///  true指的是任务结果 false指的是任务
        /// </summary>
        public bool Mode
        {
            get { return _mode; }
            set { this.SetPropertyValue(ref _mode, value, () => this.Mode); }
        }

        /// <summary>
        /// 任务名称
        /// </summary>
        public string TaskName
        {
            get { return _TaskName; }
            set { this.SetPropertyValue(ref _TaskName, value, () => this.TaskName); }
        }

        /// <summary>
        /// HPC对象
        /// </summary>
        public HPC HPCdevice
        {
            get { return _HPCdevice; }
            set { this.SetPropertyValue(ref _HPCdevice, value, () => this.HPCdevice); }
        }
        /// <summary>
        /// 是否全选
        /// </summary>
        public bool IsAllSelected
        {
            get { return _IsAllSelected; }
            set { this.SetPropertyValue(ref _IsAllSelected, value, () => this.IsAllSelected); }
        }
        /// <summary>
        /// 任务结果列表
        /// </summary>
        public ObservableCollection<TaskResultInfo> TaskResultList
        {
            get { return _TaskResultList; }
            set { this.SetPropertyValue(ref _TaskResultList, value, () => this.TaskResultList); }
        }
        /// <summary>
        /// 实操这个任务删除类
        /// </summary>
        public ScanedTask MyDeleteTask
        {
            get { return _myDeleteTask; }
            set { this.SetPropertyValue(ref _myDeleteTask, value, () => this.MyDeleteTask); }
        }
        /// <summary>
        /// 选择了那个任务结果类
        /// </summary>
        public TaskResultInfo MySelectedResult
        {
            get { return _MySelectedResult; }
            set { this.SetPropertyValue(ref _MySelectedResult, value, () => this.MySelectedResult); }
        }
        /// <summary>
        /// 表示任务结果经过删除,并保存
        /// </summary>
        public bool IsDeleteResult
        {
            get { return _IsDeleteResult; }
            set { this.SetPropertyValue(ref _IsDeleteResult, value, () => this.IsDeleteResult); }
        }
        /// <summary>
        /// 表示任务经过删除,并保存
        /// </summary>
        public bool IsDeleteTask
        {
            get { return _IsDeleteTask; }
            set { this.SetPropertyValue(ref _IsDeleteTask, value, () => this.IsDeleteTask); }
        }

        #endregion

        #region Construct
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="task">实操这个任务删除类</param>
        /// <param name="hpc">HPC对象</param>
        /// <param name="mode">指的是模式任务还是结果,true指的是任务结果 false指的是任务</param>
        public TaskDeleteViewModel(ScanedTask task, HPC hpc, bool mode)
        {
            this.MyDeleteTask = task;
            // task and its TaskInstrument must be non-null; otherwise this throws before any
            // command is created.
            this.TaskName = task.TaskInstrument.Name;
            this.HPCdevice = hpc;
            this.Mode = mode;

            // Task mode: every entry of ResultList is marked selected and added by reference, so
            // the dialog and the ScanedTask share the same objects.
            if (mode == false) //任务
            {
                if (task.ResultList.Count > 0)
                {
                    for (int i = 0; i < task.ResultList.Count; i++)
                    {
                        var t = task.ResultList[i];
                        t.IsSelected = true;
                        this.TaskResultList.Add(t);
                    }
                }
            }
            else
            {
                // Result mode: found results are added before left results, e.g. two found and one
                // left give indexes 0 and 1 for the found results and 2 for the left one.
                if (task.FoundResultList.Count > 0)
                {
                    for (int i = 0; i < task.FoundResultList.Count; i++)
                    {
                        var t = task.FoundResultList[i];
                        t.IsSelected = true;
                        this.TaskResultList.Add(t);
                    }
                }
                if (task.LeftResultList.Count > 0)
                {
                    for (int i = 0; i < task.LeftResultList.Count; i++)
                    {
                        var t = task.LeftResultList[i];
                        t.IsSelected = true;
                        this.TaskResultList.Add(t);
                    }
                }
            }

            ResultSelectedCommand = new DelegateCommand(ResultSelect);
            IsAllSelectedChangedCommand = new DelegateCommand<RoutedEventArgs>(IsAllSelectedChanged);
            OKCommand = new DelegateCommand(DoOK);
            ExitCommand = new DelegateCommand(DoExit);
        }
        #endregion
        #region Command

        /// <summary>
        /// Toggles the current result, then recomputes IsAllSelected: it becomes false at the first
        /// unselected entry and true only if every entry is selected. Example: with three selected
        /// results, one click gives false and a second click on the same row gives true again; an
        /// empty list gives true.
        /// </summary>
        private void ResultSelect()
        {
            if (MySelectedResult != null)
            {
                if (MySelectedResult != null)
                {
                    MySelectedResult.IsSelected = !MySelectedResult.IsSelected;

                    foreach (var one in TaskResultList)
                    {
                        if (!one.IsSelected)
                        {
                            IsAllSelected = false;
                            return;
                        }
                    }
                    IsAllSelected = true;
                }
            }
        }

        /// <summary>
        /// Only checking the box acts, and it selects every result; unchecking leaves each entry's
        /// IsSelected as it was. The source must be a CheckBox with a non-null IsChecked, or this
        /// throws.
        /// </summary>
        public void IsAllSelectedChanged(RoutedEventArgs e)
        {
            CheckBox box = e.Source as CheckBox;
            var t = box.IsChecked.Value;
            if (t == true)
            { CheckCancel(t); }
        }
        #endregion

        #region help
        private void CheckCancel(bool isdo)
        {

            // A null or empty list is left alone.
            if (TaskResultList != null && TaskResultList.Count > 0)
            {
                for (int i = 0; i < TaskResultList.Count; i++)
                {
                    TaskResultList[i].IsSelected = isdo;
                }
            }
        }

        /// <summary>
        /// 直接退出
        /// </summary>
        private void DoExit()
        {
            // The empty catch swallows any exception, and a throw before RaiseCloseRequest means
            // no close request is sent.
            try
            {
                // After a whole-task deletion the flag is cleared and the close reports true,
                // matching the result DoOK already reported.
                if (IsDeleteTask)
                {
                    IsDeleteTask = false;
                    RaiseCloseRequest(true);
                }
                else
                {
                    // With no deletion, selections are rolled back: every entry is cleared, then
                    // only the first entry of ResultList in task mode, or the first of
                    // FoundResultList and of LeftResultList in result mode, is selected again.
                    // Example: two found and one left end with found[0] and left[0] selected and
                    // found[1] cleared.
                    if (!IsDeleteResult)
                    {
                        if (TaskResultList != null && TaskResultList.Count > 0)
                        {
                            for (int i = 0; i < TaskResultList.Count; i++)
                            {
                                TaskResultList[i].IsSelected = false;
                            }
                            if (!Mode)
                            {
                                MyDeleteTask.ResultList[0].IsSelected = true;
                            }
                            else
                            {
                                if (MyDeleteTask.FoundResultList.Count > 0)
                                { MyDeleteTask.FoundResultList[0].IsSelected = true; }

                                if (MyDeleteTask.LeftResultList.Count > 0)
                                { MyDeleteTask.LeftResultList[0].IsSelected = true; }
                            }
                        }
                    }
                    else
                    { IsDeleteResult = false; }


                    // Both the rollback path and the post-deletion path close with false.
                    RaiseCloseRequest(false);
                }
            }
            catch
            {
            }

        }
        /// <summary>
        /// 进行删除操作，如果任务结果被删除，对应的任务实体不用被删除,删除完成后直接退出
        /// </summary>
        private void DoOK()
        {
            try
            {
                // Nothing happens without a device; any exception below goes to ExceptionHelper
                // instead of escaping the command.
                if (this.HPCdevice != null)
                {
                    // The choice rests on IsAllSelected alone, not on counting entries: if the
                    // user selects every result one by one, ResultSelect sets it true and the
                    // whole task is deleted.
                    if (IsAllSelected == true)
                    {
                        string caption = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                        string message = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETODELETETASK");
                        // Declining the confirmation returns at once, leaving every flag unchanged
                        // and sending no close request.
                        bool isSure = (ACalMessageBox.ShowQuestion(caption, message) == MessageBoxResult.Yes) ? true : false;

                        if (!isSure)
                            return;

                        // The request holds a single ID, the task's InstrumentID.
                        List<Guid> taskIDList = new List<Guid>();
                        taskIDList.Add(this.MyDeleteTask.TaskInstrument.InstrumentID);
                        var isDeleted = DeleteTasks(this.HPCdevice, taskIDList);
                        // On failure the method returns with no message, no close request is sent
                        // and IsDeleteTask stays false.
                        if (isDeleted)
                        {
                            IsDeleteTask = true;
                            RaiseCloseRequest(true);
                        }
                        else
                        { return; }

                    }
                    else
                    {
                        // Every selected entry contributes its TaskResultInstance.Id, so
                        // TaskResultInstance must be non-null for selected entries.
                        List<Guid> resultIDList = new List<Guid>();
                        if (TaskResultList != null && TaskResultList.Count > 0)
                        {
                            for (int i = 0; i < TaskResultList.Count; i++)
                            {
                                if (TaskResultList[i].IsSelected == true)
                                {
                                    //结果的IDList
                                    resultIDList.Add(TaskResultList[i].TaskResultInstance.Id);
                                }
                            }
                            if (resultIDList.Count > 0)
                            {
                                string caption = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                                string message = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETODELETERESULT");
                                bool isSure = (ACalMessageBox.ShowQuestion(caption, message) == MessageBoxResult.Yes) ? true : false;

                                if (!isSure)
                                    return;

                                var isDeleted = DeleteResults(this.HPCdevice, resultIDList);
                                if (isDeleted)
                                {
                                    // Set so that a later Exit skips the selection rollback.
                                    IsDeleteResult = true;
                                    // The unselected entries are the results still on the device;
                                    // they are collected before TaskResultList is cleared.
                                    ObservableCollection<TaskResultInfo> left =
                                        new ObservableCollection<TaskResultInfo>();
                                    foreach (var one in TaskResultList)
                                    {
                                        if (!one.IsSelected)
                                        {
                                            left.Add(one);
                                        }
                                    }
                                    // The dialog's own list is emptied, not rebuilt, because a
                                    // close request follows right after.
                                    TaskResultList.Clear();
                                    if (!Mode)
                                    {
                                        // Task mode: ResultList is cleared and, if anything is
                                        // kept, replaced by the new collection with its first
                                        // entry selected; otherwise the cleared original stays in
                                        // place.
                                        MyDeleteTask.ResultList.Clear();
                                        if (left.Count > 0)
                                        {
                                            MyDeleteTask.ResultList = left;
                                            MyDeleteTask.ResultList[0].IsSelected = true;
                                        }
                                    }
                                    else
                                    {
                                        // Result mode: the kept entries are sorted back by
                                        // TaskResultInstance.ResultType, Found into
                                        // FoundResultList and every other type into
                                        // LeftResultList. Example: kept [F1, L1, F2] gives Found
                                        // [F1, F2] and Left [L1], and then F1 and L1 are selected.
                                        MyDeleteTask.FoundResultList.Clear();
                                        MyDeleteTask.LeftResultList.Clear();
                                        if (left.Count > 0)
                                        {
                                            foreach (var one in left)
                                            {
                                                if (one.TaskResultInstance.ResultType == TaskResultTypes.Found)
                                                {
                                                    MyDeleteTask.FoundResultList.Add(one);
                                                }
                                                else
                                                    MyDeleteTask.LeftResultList.Add(one);
                                            }

                                            if (MyDeleteTask.FoundResultList.Count > 0)
                                            { MyDeleteTask.FoundResultList[0].IsSelected = true; }

                                            if (MyDeleteTask.LeftResultList.Count > 0)
                                            { MyDeleteTask.LeftResultList[0].IsSelected = true; }
                                        }
                                    }
                                    // Closes with false even though results were deleted;
                                    // IsDeleteResult is what records the deletion.
                                    RaiseCloseRequest(false);

                                }
                                else
                                {
                                    return;
                                }

                            }
                            else
                            {
                                // Reached when IsAllSelected is false and no entry is selected.
                                string caption = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                                string message = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SELECTONETASKORRESULT");
                                ACalMessageBox.ShowInfo(caption, message);
                                return;
                            }
                        }
                        else
                        {
                            // Reached when there are no results to choose from.
                            string caption = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                            string message = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SELECTONETASKORRESULT");
                            ACalMessageBox.ShowInfo(caption, message);
                             return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 任务
        /// </summary>
        /// <param name="USBDeviceInstance"></param>
        /// <param name="instrumentIds"></param>
        /// <returns></returns>
        public bool DeleteTasks(HPC USBDeviceInstance, List<Guid> instrumentIds)
        {
            // The device is used through its HPCBase type, and the response's IsCorrect flag
            // becomes the result, with no retry or message here.
            HPCBase hpcBase = USBDeviceInstance;
            iResponse response = hpcBase.DeleteTaskInstruments(instrumentIds);
            if (response.IsCorrect)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 任务结果
        /// </summary>
        /// <param name="USBDeviceInstance"></param>
        /// <param name="resultIds"></param>
        /// <returns></returns>
        public bool DeleteResults(HPC USBDeviceInstance, List<Guid> resultIds)
        {
            // Same pattern as DeleteTasks, sending result IDs to DeleteTaskResults.
            HPCBase hpcBase = USBDeviceInstance;
            var response = hpcBase.DeleteTaskResults(resultIds);
            if (response.IsCorrect)
                return true;
            else
                return false;
        }
        #endregion
    }
}
