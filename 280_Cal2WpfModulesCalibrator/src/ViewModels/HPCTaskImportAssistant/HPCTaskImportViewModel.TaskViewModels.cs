/*
 * Fetches task instruments and test results from an HPC device with up to three attempts each, and
 * defines the view models for scanned task groups, single tasks, single results and a delete
 * dialog. A ScanedTaskType holds ScanedTask entries, and each ScanedTask keeps its results either
 * in one ResultList or split into FoundResultList and LeftResultList. TaskDeleteViewModel is built
 * from one ScanedTask and puts the task's own TaskResultInfo objects into TaskResultList, so
 * selection changes made in the dialog also show in the task's lists. On OK it deletes either the
 * whole task or the selected results through the device, then rebuilds the task's lists from the
 * unselected entries. ID strings start with "0" for a single result and "1" for a task's result
 * pair.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using HPCTask = Selbera.Comm.Devices.HPCTask;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Devices;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCTaskImportViewModel:TaskImportBaseViewModel
    {
        /// <summary>
        /// Asks HPCdeviceInstance for the instrument of a task, making at most three attempts. It
        /// returns the first response whose IsCorrect is true. Exceptions are swallowed and never
        /// rethrown. After three incorrect or failed attempts it returns null rather than the last
        /// response, so callers must check for null.
        /// </summary>
        private iResponse<Selbera.Comm.Devices.HPCTask.DIInstrument> GetTaskInstrument(Guid guid)
        {
            int tryCount = 0;
            do
            {
                try
                {
                    iResponse<Selbera.Comm.Devices.HPCTask.DIInstrument> Resultdata = HPCdeviceInstance.GetTaskInstrument(guid);
                    if (Resultdata.IsCorrect)
                    {
                        return Resultdata;
                    }
                    // An incorrect response uses one try. A thrown exception uses one in the catch.
                    tryCount++;
                }
                catch
                {
                    tryCount++;
                }
            } while (tryCount < 3);
            return null;

        }

        /// <summary>
        /// Same three-attempt pattern as GetTaskInstrument, but a non-null Result counts as
        /// success. It reads Result from the device call straight away. Any exception from the call
        /// or from reading Result is caught and counts as one attempt. After three failures it
        /// returns null.
        /// </summary>
        private HPCTask.DITestResultInfo GetTaskAResult(Guid guid)
        {
            int tryCount = 0;
            do
            {
                try
                {
                    HPCTask.DITestResultInfo Resultdata = HPCdeviceInstance.GetTaskAResult(guid).Result;
                    if (Resultdata != null)
                    {
                        return Resultdata;
                    }
                    // As in GetTaskInstrument, a null result and an exception each count as a
                    // used try.
                    tryCount++;
                }
                catch
                {
                    tryCount++;
                }
            } while (tryCount < 3);
            return null;

        }



        /// <summary>
        /// This is a constant true, so the query is always offered, and QueryCalibratorData simply
        /// runs AutoScan.
        /// </summary>
        public override bool SupportQueryCalibratorData
        {
            get
            {
                return true;
            }
        }

        public override  void QueryCalibratorData()
        {
            this.AutoScan();
        }
    }

    /// <summary>
    /// Groups the scanned tasks of one UUTType. The header checkbox drives selection through
    /// IsAllSelectedChangedCommand and CheckCancel.
    /// </summary>
    public class ScanedTaskType : SimpleViewModel
    {
        UUTType _ScanedUUTType = new UUTType();
        ObservableCollection<ScanedTask> _ScanedTaskList = new ObservableCollection<ScanedTask>();
        /// <summary>
        /// Starts as true, which matches every ScanedTask starting with IsSelected true.
        /// </summary>
        bool _IsAllSelected=true;
        bool _SettingMode = false;
        bool _IsSettingVisible=false;
        int _TaskCounts;

        public ScanedTaskType()
        {
            IsAllSelectedChangedCommand = new DelegateCommand<System.Windows.RoutedEventArgs>(IsAllSelectedChanged);
        }

        public IDelegateCommand IsAllSelectedChangedCommand { get; private set; }

        public UUTType ScanedUUTType
        {
            get { return _ScanedUUTType; }
            set { SetPropertyValue<UUTType>(ref _ScanedUUTType, value, "ScanedUUTType"); }
        }

        public int TaskCounts
        {
            get { return _TaskCounts; }
            set { SetPropertyValue<int>(ref _TaskCounts, value, "TaskCounts"); }
        }

        public ObservableCollection<ScanedTask> ScanedTaskList
        {
            get { return _ScanedTaskList; }
            set { SetPropertyValue<ObservableCollection<ScanedTask>>(ref _ScanedTaskList, value, "ScanedTaskList"); }
        }

        public bool IsAllSelected
        {
            get { return _IsAllSelected; }
            set { SetPropertyValue<bool>(ref _IsAllSelected, value, "IsAllSelected"); }
        }
        public bool SettingMode
        {
            get { return _SettingMode; }
            set { SetPropertyValue<bool>(ref _SettingMode, value, "SettingMode"); }
        }
        public bool IsSettingVisible
        {
            get { return _IsSettingVisible; }
            set { SetPropertyValue<bool>(ref _IsSettingVisible, value, "IsSettingVisible"); }
        }

        #region 处理信号

        /// <summary>
        /// The event source must be a CheckBox whose IsChecked is not null, because the code casts
        /// it and reads Value directly. The checkbox state is pushed to every task. IsAllSelected
        /// itself is not set here.
        /// </summary>
        public void IsAllSelectedChanged(System.Windows.RoutedEventArgs e)
        {
            CheckCancel((e.Source as System.Windows.Controls.CheckBox).IsChecked.Value);
        }

        #endregion

        #region Common

        /// <summary>
        /// 全选或反选
        /// </summary>
        private void CheckCancel(bool isdo)
        {
            // A null or empty list is left alone. Otherwise every task gets the same IsSelected
            // value, and each set raises its own change notification.
            if (ScanedTaskList != null && ScanedTaskList.Count > 0)
            {
                for (int i = 0; i < ScanedTaskList.Count; i++)
                {
                    ScanedTaskList[i].IsSelected = isdo;
                }
            }
        }


        #endregion

    }

    /// <summary>
    /// One scanned task with its instrument and its results. TaskDeleteViewModel uses ResultList
    /// when its mode is false, and FoundResultList plus LeftResultList when its mode is true. DoOK
    /// files a result into FoundResultList when its ResultType is Found, and into LeftResultList
    /// otherwise.
    /// </summary>
    public class ScanedTask : SimpleViewModel
    {
        HPCTask.DIInstrumentPressure _TaskInstrument;
        ObservableCollection<TaskResultInfo> _FoundResultList = new ObservableCollection<TaskResultInfo>();
        ObservableCollection<TaskResultInfo> _LeftResultList = new ObservableCollection<TaskResultInfo>();
        ObservableCollection<TaskResultInfo> _ResultList = new ObservableCollection<TaskResultInfo>();
        int _RankNumber;
        bool _IsFirstCheckFlag = true;

        /// <summary>
        /// New tasks start selected, which matches the group's IsAllSelected default of true.
        /// </summary>
        bool _IsSelected = true;
        bool _IsHaveReadTask = false;
        string _CertificateNo;
        string _RecordNo;

        public HPCTask.DIInstrumentPressure TaskInstrument
        {
            get { return _TaskInstrument; }
            set { SetPropertyValue<HPCTask.DIInstrumentPressure>(ref _TaskInstrument, value, "TaskInstrument"); }
        }
        /// <summary>
        /// 数据组数
        /// </summary>
        public int RankNumber
        {
            get { return _RankNumber; }
            set { SetPropertyValue<int>(ref _RankNumber, value, "RankNumber"); }
        }
        /// <summary>
        /// 是否第一次检索标志位
        /// </summary>
        public bool IsFirstCheckFlag
        {
            get { return _IsFirstCheckFlag; }
            set { SetPropertyValue<bool>(ref _IsFirstCheckFlag, value, "IsFirstCheckFlag"); }
        }
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue<bool>(ref _IsSelected, value, "IsSelected"); }
        }
        /// <summary>
        /// 是否读取过Task
        /// </summary>
        public bool IsHaveReadTask
        {
            get { return _IsHaveReadTask; }
            // This is a plain assignment with no change notification, unlike the other properties
            // of this class.
            set { _IsHaveReadTask = value; }
        }

        #region 原始结果列表

        public ObservableCollection<TaskResultInfo> FoundResultList
        {
            get { return _FoundResultList; }
            set { SetPropertyValue<ObservableCollection<TaskResultInfo>>(ref _FoundResultList, value, "FoundResultList"); }
        }

        public ObservableCollection<TaskResultInfo> LeftResultList
        {
            get { return _LeftResultList; }
            set { SetPropertyValue<ObservableCollection<TaskResultInfo>>(ref _LeftResultList, value, "LeftResultList"); }
        }

        #endregion 原始结果列表

        public ObservableCollection<TaskResultInfo> ResultList
        {
            get { return _ResultList; }
            set { SetPropertyValue<ObservableCollection<TaskResultInfo>>(ref _ResultList, value, "ResultList"); }
        }


        public string CertificateNo
        {
            get { return _CertificateNo; }
            set { SetPropertyValue<string>(ref _CertificateNo, value, () => CertificateNo); }
        }

        public string RecordNo
        {
            get { return _RecordNo; }
            set { SetPropertyValue<string>(ref _RecordNo, value, () => RecordNo); }
        }

        /// <summary>
        /// Builds a key from the first selected result in each split list, using the 32-hex-digit
        /// "N" Guid format in upper case. If both lists have a selection, the last 16 digits of
        /// each are joined. For example, found ...0011223344556677 and left ...8899AABBCCDDEEFF
        /// give "1" followed by 0011223344556677 and then 8899AABBCCDDEEFF, 33 characters in all.
        /// If only one list has a selection, its full 32 digits are used. If neither has one, the
        /// result is the empty string. ResultList is not consulted.
        /// </summary>
        public string ID
        {
            get
            {
                string id = string.Empty;
                if (FoundResultList.Where(t => t.IsSelected).Count() > 0 && FoundResultList.Where(t => t.IsSelected).FirstOrDefault() != null)
                {
                    if (LeftResultList.Where(t => t.IsSelected).Count() > 0 && LeftResultList.Where(t => t.IsSelected).FirstOrDefault() != null)
                    {
                        // Substring(16) keeps characters 16 to 31, the second half of the
                        // 32-character "N" string.
                        id += FoundResultList.Where(t => t.IsSelected).FirstOrDefault().TaskResultInstance.Id.ToString("N").ToUpper().Substring(16);
                        id += LeftResultList.Where(t => t.IsSelected).FirstOrDefault().TaskResultInstance.Id.ToString("N").ToUpper().Substring(16);
                    }
                    else
                    {
                        id += FoundResultList.Where(t => t.IsSelected).FirstOrDefault().TaskResultInstance.Id.ToString("N").ToUpper();
                    }
                }
                else
                {
                    if (LeftResultList.Where(t => t.IsSelected).Count() > 0 && LeftResultList.Where(t => t.IsSelected).FirstOrDefault() != null)
                    {
                        id += LeftResultList.Where(t => t.IsSelected).FirstOrDefault().TaskResultInstance.Id.ToString("N").ToUpper();
                    }
                }
                // The "1" prefix is added only when some digits were collected, so no selection
                // yields the empty string and not "1". TaskResultInfo.ID uses "0" instead.
                return id != string.Empty ? ("1" + id) : string.Empty;
            }
        }
    }

    /// <summary>
    /// One task result entry for list binding, wrapping a device result header. It starts
    /// unselected, while TaskDeleteViewModel and the rebuild steps in DoOK set IsSelected
    /// explicitly.
    /// </summary>
    public class TaskResultInfo : SimpleViewModel
    {
        bool _IsSelected = false;
        HPCTask.DITestResultInfoHeader _TaskResultInstance;

        public IDelegateCommand IsSelectedChangedCommand { get; private set; }

        string _ResultName = string.Empty;
        string _ResultType = string.Empty;
        string _CertificateNo;
        string _RecordNo;
        bool _Imported = false;

        public TaskResultInfo()
        {
            IsSelectedChangedCommand = new DelegateCommand<System.Windows.RoutedEventArgs>(IsSelectedChanged);
        }

        /// <summary>
        /// The event arguments are ignored and the current value is simply flipped, so each
        /// invocation inverts the selection no matter what state the control reports.
        /// </summary>
        public void IsSelectedChanged(System.Windows.RoutedEventArgs e)
        {
            this.IsSelected = !this.IsSelected;
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue<bool>(ref _IsSelected, value, "IsSelected"); }
        }

        public HPCTask.DITestResultInfoHeader TaskResultInstance
        {
            get { return _TaskResultInstance; }
            set { SetPropertyValue<HPCTask.DITestResultInfoHeader>(ref _TaskResultInstance, value, "TaskResultInstance"); }
        }

        public string ResultName
        {
            get { return _ResultName; }
            set { SetPropertyValue<string>(ref _ResultName, value, "ResultName"); }
        }

        public string ResultType
        {
            get { return _ResultType; }
            set { SetPropertyValue<string>(ref _ResultType, value, "ResultType"); }
        }

        public string CertificateNo
        {
            get { return _CertificateNo; }
            set { SetPropertyValue<string>(ref _CertificateNo, value, () => CertificateNo); }
        }

        public string RecordNo
        {
            get { return _RecordNo; }
            set { SetPropertyValue<string>(ref _RecordNo, value, () => RecordNo); }
        }

        public bool Imported
        {
            get { return _Imported; }
            set { SetPropertyValue<bool>(ref _Imported, value, () => Imported); }
        }

        public string ID
        {
            get
            {
                // This is "0" plus the 32 upper-case hex digits of the result Id, 33 characters in
                // all, or the empty string when no header is set.
                return TaskResultInstance != null ? ("0" + TaskResultInstance.Id.ToString("N").ToUpper()) : string.Empty;
            }
        }
    }

    /// <summary>
    /// Dialog for deleting one scanned task or some of its results. Selecting every entry means the
    /// whole task is deleted on OK; a partial selection deletes only those results. The outcome is
    /// recorded in IsDeleteTask or IsDeleteResult and reported through RaiseCloseRequest.
    /// </summary>
    public class TaskDeleteViewModel : ViewModel
    {
        /// <summary>
        /// Mode false means the task's single ResultList is used. Mode true means FoundResultList
        /// followed by LeftResultList.
        /// </summary>
        bool _mode = false;

        string _TaskName=string.Empty;

        HPC _HPCdevice = null;

        bool _IsAllSelected = true;
        ObservableCollection<TaskResultInfo> _TaskResultList = new ObservableCollection<TaskResultInfo>();

        public IDelegateCommand OKCommand { get;private set; }

        public IDelegateCommand ExitCommand { get; private set; }

        public IDelegateCommand ResultSelectedCommand { get; private set; }

        public IDelegateCommand IsAllSelectedChangedCommand { get; private set; }

        /// <summary>
        /// These placeholder instances are replaced in the constructor or by binding. The
        /// constructor assigns MyDeleteTask, while MySelectedResult keeps its placeholder until
        /// something sets it.
        /// </summary>
        ScanedTask _myDeleteTask=new ScanedTask();
        TaskResultInfo _MySelectedResult = new TaskResultInfo();

        /// <summary>
        /// These are set by DoOK after a successful device deletion, and cleared again by DoExit
        /// before it closes.
        /// </summary>
        bool _IsDeleteResult = false;
        bool _IsDeleteTask = false;

        public bool Mode
        {
            get { return _mode; }
            set { SetPropertyValue<bool>(ref _mode, value, "Mode"); }
        }

        public string TaskName
        {
            get { return _TaskName; }
            set { SetPropertyValue<string>(ref _TaskName, value, "TaskName"); }
        }

        public HPC HPCdevice
        {
            get { return _HPCdevice; }
            set { SetPropertyValue<HPC>(ref _HPCdevice, value, "HPCdevice"); }
        }

        public bool IsAllSelected
        {
            get { return _IsAllSelected; }
            set { SetPropertyValue<bool>(ref _IsAllSelected, value, "IsAllSelected"); }
        }

        public ObservableCollection<TaskResultInfo> TaskResultList
        {
            get { return _TaskResultList; }
            set { SetPropertyValue<ObservableCollection<TaskResultInfo>>(ref _TaskResultList, value, "TaskResultList"); }
        }

        public ScanedTask MyDeleteTask
        {
            get { return _myDeleteTask; }
            set { SetPropertyValue<ScanedTask>(ref _myDeleteTask, value, "MyDeleteTask"); }
        }

        public TaskResultInfo MySelectedResult
        {
            get { return _MySelectedResult; }
            set { SetPropertyValue<TaskResultInfo>(ref _MySelectedResult, value, "MySelectedResult"); }
        }

        public bool IsDeleteResult
        {
            get { return _IsDeleteResult; }
            set { SetPropertyValue<bool>(ref _IsDeleteResult, value, "IsDeleteResult"); }
        }

        public bool IsDeleteTask
        {
            get { return _IsDeleteTask; }
            set { SetPropertyValue<bool>(ref _IsDeleteTask, value, "IsDeleteTask"); }
        }

        /// <summary>
        /// task and task.TaskInstrument must not be null, because DeviceName is read at once. Every
        /// result is marked selected as it is added, so the dialog opens in the delete-whole-task
        /// state to match IsAllSelected being true. The same objects are added, not copies, so
        /// IsSelected changes here are shared with the task's lists.
        /// </summary>
        public TaskDeleteViewModel(ScanedTask task, HPC hpc, bool mode)
        {
            this.MyDeleteTask = task;
            this.TaskName = task.TaskInstrument.DeviceName;
            this.HPCdevice = hpc;
            this.Mode = mode;
            if (!mode)
            {
                if (task.ResultList.Count > 0)
                {
                    for (int i = 0; i < task.ResultList.Count; i++)
                    {
                        TaskResultInfo result = task.ResultList[i];
                        result.IsSelected = true;
                        this.TaskResultList.Add(result);
                    }
                }
            }
            else
            {
                // In mode true, the found results come first and the left results after them. DoOK
                // later splits them back by ResultType rather than by position.
                if (task.FoundResultList.Count > 0)
                {
                    for (int i = 0; i < task.FoundResultList.Count; i++)
                    {
                        TaskResultInfo result = task.FoundResultList[i];
                        result.IsSelected = true;
                        this.TaskResultList.Add(result);
                    }
                }
                if (task.LeftResultList.Count > 0)
                {
                    for (int i = 0; i < task.LeftResultList.Count; i++)
                    {
                        TaskResultInfo result = task.LeftResultList[i];
                        result.IsSelected = true;
                        this.TaskResultList.Add(result);
                    }
                }
            }
            // The commands are created after TaskResultList is filled, but nothing here depends on
            // that order.
            ResultSelectedCommand = new DelegateCommand(ResultSelect);
            IsAllSelectedChangedCommand = new DelegateCommand<System.Windows.RoutedEventArgs>(IsAllSelectedChanged);
            OKCommand = new DelegateCommand(DoOK);
            ExitCommand = new DelegateCommand(DoExit);
        }

        /// <summary>
        /// Flips the selection of MySelectedResult and then recomputes IsAllSelected. It becomes
        /// false as soon as one entry is unselected, and true only if every entry is selected. For
        /// example, with three results all selected, toggling one gives false, and toggling it back
        /// gives true again. An empty list gives true.
        /// </summary>
        private void ResultSelect()
        {
            if (MySelectedResult != null)
            {
                if (this.MySelectedResult != null)
                {
                    this.MySelectedResult.IsSelected = !this.MySelectedResult.IsSelected;
                    foreach (TaskResultInfo result in TaskResultList)
                    {
                        if (!result.IsSelected)
                        {
                            this.IsAllSelected = false;
                            return;
                        }
                    }
                    this.IsAllSelected = true;
                }
            }
        }

        #region 处理信号
        public void IsAllSelectedChanged(System.Windows.RoutedEventArgs e)
        {
            // The event source must be a CheckBox whose IsChecked is not null.
            var isCheck = (e.Source as System.Windows.Controls.CheckBox).IsChecked.Value;
            // Only checking the box acts, by selecting every result. Unchecking leaves the
            // individual selections as they were.
            if (isCheck)
            {
                CheckCancel(isCheck);
            }
        }
        #endregion 处理信号

        #region Common
        /// <summary>
        /// 全选或反选
        /// </summary>
        private void CheckCancel(bool isdo)
        {
            // A null or empty list is left alone. Otherwise every entry gets the same IsSelected
            // value.
            if (TaskResultList != null && TaskResultList.Count > 0)
            {
                for (int i = 0; i < TaskResultList.Count; i++)
                {
                    TaskResultList[i].IsSelected = isdo;
                }
            }
        }
        #endregion

        /// <summary>
        /// Closes the dialog in one of three ways. After a task deletion, it clears IsDeleteTask
        /// and closes with true. After a result deletion, it clears IsDeleteResult and closes with
        /// false. On a plain cancel, it deselects every shared entry and then reselects the first
        /// entry of the task's list or lists before closing with false. Any exception is swallowed
        /// without a message.
        /// </summary>
        private void DoExit()
        {
            try
            {
                if (this.IsDeleteTask)
                {
                    this.IsDeleteTask = false;
                    RaiseCloseRequest(true);
                }
                else
                {
                    if (!this.IsDeleteResult)
                    {
                        if (TaskResultList != null && TaskResultList.Count > 0)
                        {
                            for (int i = 0; i < TaskResultList.Count; i++)
                            {
                                // The entries are shared with MyDeleteTask's lists, so this also
                                // deselects them in the task itself.
                                TaskResultList[i].IsSelected = false;
                            }
                            if (!this.Mode)
                            {
                                // TaskResultList was filled from ResultList, so a non-empty
                                // TaskResultList normally means ResultList has an entry 0.
                                MyDeleteTask.ResultList[0].IsSelected = true;
                            }
                            else
                            {
                                if (MyDeleteTask.FoundResultList.Count > 0)
                                {
                                    this.MyDeleteTask.FoundResultList[0].IsSelected = true;
                                }
                                if (this.MyDeleteTask.LeftResultList.Count > 0)
                                {
                                    this.MyDeleteTask.LeftResultList[0].IsSelected = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        this.IsDeleteResult = false;
                    }
                    RaiseCloseRequest(false);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Does nothing when HPCdevice is null. Any exception is passed to
        /// ExceptionHelper.HandleException. If the user declines the confirmation or the device
        /// reports failure, the dialog stays open and nothing is changed.
        /// </summary>
        private void DoOK()
        {
            try
            {
                if (HPCdevice != null)
                {
                    if (IsAllSelected)
                    {
                        var mes1 = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                        var mes2 = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETODELETETASK");
                        // Deleting the whole task needs a Yes to the confirmation box. Any other
                        // answer returns without deleting.
                        bool isSure = (ACalMessageBox.ShowQuestion(mes1, mes2) == System.Windows.MessageBoxResult.Yes);
                        if (!isSure) return;

                        List<Guid> guidlist = new List<Guid>();
                        // The whole task is deleted by its instrument Id, sent as a one-element
                        // list.
                        guidlist.Add(this.MyDeleteTask.TaskInstrument.Id);
                        var receive = this.DeleteTasks(HPCdevice, guidlist);
                        if (receive)
                        { 
                            IsDeleteTask = true;
                            RaiseCloseRequest(true);
                        }
                    }
                    else
                    {
                        List<Guid> guidlist = new List<Guid>();
                        // An empty TaskResultList, or no selected entry, leads to the same "select
                        // one task or result" message.
                        if (TaskResultList != null && TaskResultList.Count > 0)
                        {
                            for (int i = 0; i < TaskResultList.Count; i++)
                            {
                                if (TaskResultList[i].IsSelected)
                                {
                                    // Every selected entry must have a TaskResultInstance, because
                                    // its Id is read without a check.
                                    guidlist.Add(TaskResultList[i].TaskResultInstance.Id);
                                }
                            }
                            if (guidlist.Count > 0)
                            {
                                var mes1 = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                                var mes2 = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETODELETERESULT");
                                bool isSure = (ACalMessageBox.ShowQuestion(mes1,
                                    mes2) == System.Windows.MessageBoxResult.Yes);
                                if (!isSure) return;

                                var receive = this.DeleteResults(HPCdevice, guidlist);
                                if (receive)
                                {
                                    IsDeleteResult = true;
                                    // The unselected entries are collected before TaskResultList
                                    // is cleared, so the survivors can be given back to the task.
                                    var leftResult = new ObservableCollection<TaskResultInfo>();
                                    foreach (var item in TaskResultList)
                                    {
                                        if (!item.IsSelected)
                                        {
                                            leftResult.Add(item);
                                        }
                                    }
                                    // TaskResultList is cleared and not refilled, because the
                                    // dialog closes after the rebuild.
                                    TaskResultList.Clear();
                                    if (!this.Mode)
                                    {
                                        // The old ResultList is emptied and then, if any results
                                        // survive, replaced by the new collection, with its first
                                        // entry selected. If none survive, ResultList stays empty.
                                        MyDeleteTask.ResultList.Clear();
                                        if (leftResult.Count > 0)
                                        {
                                            this.MyDeleteTask.ResultList = leftResult;
                                            this.MyDeleteTask.ResultList[0].IsSelected = true;
                                        }
                                    }
                                    else
                                    {
                                        MyDeleteTask.FoundResultList.Clear();
                                        MyDeleteTask.LeftResultList.Clear();
                                        if (leftResult.Count > 0)
                                        {
                                            foreach (var dum in leftResult)
                                            {
                                                // Survivors are filed by ResultType: Found goes to
                                                // FoundResultList and any other type to
                                                // LeftResultList. For example, survivors A (Found),
                                                // B (Left) and C (Found) give a FoundResultList of A
                                                // and C and a LeftResultList of B, and then A and B
                                                // are selected.
                                                if (dum.TaskResultInstance.ResultType == HPCTask.TaskResultTypes.Found)
                                                {
                                                    MyDeleteTask.FoundResultList.Add(dum);
                                                }
                                                else MyDeleteTask.LeftResultList.Add(dum);
                                            }
                                            if (MyDeleteTask.FoundResultList.Count > 0)
                                            {
                                                this.MyDeleteTask.FoundResultList[0].IsSelected = true;
                                            }
                                            if (this.MyDeleteTask.LeftResultList.Count > 0)
                                            {
                                                this.MyDeleteTask.LeftResultList[0].IsSelected = true;
                                            }
                                        }
                                    }
                                    // This closes with false even though results were deleted.
                                    // IsDeleteResult being true is what marks this outcome.
                                    RaiseCloseRequest(false);

                                }
                            }
                            else
                            {
                                var mes1 = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                                var mes2 = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SELECTONETASKORRESULT");
                                ACalMessageBox.ShowInfo(mes1, mes2);
                            }
                        }
                        else
                        {
                            var mes1 = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                            var mes2 = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SELECTONETASKORRESULT");
                            ACalMessageBox.ShowInfo(mes1, mes2);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Makes a single call with no retries and returns the response's IsCorrect. Exceptions
        /// from the device propagate to DoOK's catch.
        /// </summary>
        public bool DeleteTasks(HPC USBDeviceInstance, List<Guid> instrumentIds)
        {
             var response = USBDeviceInstance.DeleteTaskInstruments(instrumentIds);
             if (response.IsCorrect) return true;
             else return false;
        }

        /// <summary>
        /// Same as DeleteTasks, but it deletes individual results by their result Ids.
        /// </summary>
        public bool DeleteResults(HPC USBDeviceInstance, List<Guid> resultIds)
        {
            var response = USBDeviceInstance.DeleteTaskResults(resultIds);
            if (response.IsCorrect) return true;
            else return false;
        }
    }
}
