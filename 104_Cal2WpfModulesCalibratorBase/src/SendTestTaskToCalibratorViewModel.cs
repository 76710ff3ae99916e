/*
 * Drives a dialog that sends temperature calibration tasks to a connected calibrator, in one of
 * two modes chosen by the constructor. Built with a list of test tasks, it shows them in
 * TestTasks, where the user can edit, drop and send them. Built without one, it loads a saved task
 * queue for the UUT type picked in a tree, where the user can add, edit, remove, clear and
 * download entries. Both modes pass their rows to CreateDownloadCalTaskList, which loads each task
 * from the database and asks for confirmation when some are missing. The result goes to
 * DownloadListedCalTasks on a background thread, which closes the connection, prunes sent tasks
 * from the saved queue unless a debugger is attached, and reports the counts on the UI thread.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;


using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Extends;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.CalibratorTask;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.Modules.CalibratorBase.ViewModels;
using System.Diagnostics;


namespace Cal2.Wpf.Modules.CalibratorBase
{

    /// <summary>
    /// SendTestTaskToCalibratorViewModel
    /// </summary>
    public class SendTestTaskToCalibratorViewModel : SendToCalibratorViewModelBase
    {
        /// <summary>
        /// Names the capability this view model works with; CheckCalibratorCapabilities tests the
        /// same flag against the connected model.
        /// </summary>
        public override CalibratorCapabilities CurrentCapabilitie { get { return CalibratorCapabilities.SendTestTask; } }

        #region TestPattern

        /// <summary>
        /// Set once by the constructor: false for the test-task list passed in, true for the saved
        /// queue loaded through MyCalibratorCalTasksDAO. DownloadListedCalTasks and its result
        /// report both branch on it.
        /// </summary>
        private bool _IsSendFromSavedList;

        /// <summary>
        /// IsSendFromSavedList
        /// </summary>
        public bool IsSendFromSavedList
        {
            get
            {
                return this._IsSendFromSavedList;
            }
            set
            {
                SetPropertyValue(ref _IsSendFromSavedList, value, () => IsSendFromSavedList);
            }
        }

        /// <summary>
        /// Set by the host to open an editor for a loaded task; a true result means the edit should
        /// be picked up. EditSelectedTestTask treats an unset callback as a declined edit, and
        /// EditCalTask skips the call when it is unset.
        /// </summary>
        public Func<TemperatureCalTask, bool> EditTestTaskAction { get; set; }

        /// <summary>
        /// Bound flag refreshed by CheckCalibratorCapabilities; it is false whenever no calibrator
        /// is attached or its model is unknown.
        /// </summary>
        private bool _IsSupportSendTestTask;

        /// <summary>
        /// IsSupportSendTestTask
        /// </summary>
        public bool IsSupportSendTestTask
        {
            get
            {
                return this._IsSupportSendTestTask;
            }
            set
            {
                SetPropertyValue(ref _IsSupportSendTestTask, value, () => IsSupportSendTestTask);
            }
        }

        public override void CheckCalibratorCapabilities()
        {
            // An unknown model is never asked for capabilities; it counts the same as having no
            // device.
            if (CalibratorDevice != null && !CalibratorDevice.CalibratorModel.IsUnknown())
            {
                IsSupportSendTestTask = CalibratorDevice.CalibratorModel.HasCapabilities(CalibratorCapabilities.SendTestTask);
            }
            else
            {
                IsSupportSendTestTask = false;
            }
        }

        /// <summary>
        /// Rows of the test-task mode. Each wraps a CalibrationTaskDataView and carries the per-row
        /// send status that DownloadListedCalTasks writes. Sending always takes the whole list, not
        /// only the selection.
        /// </summary>
        private ObservableCollection<SendToCalibratorData<CalibrationTaskDataView>> _TestTasks;

        /// <summary>
        /// TestTasks
        /// </summary>
        public ObservableCollection<SendToCalibratorData<CalibrationTaskDataView>> TestTasks
        {
            get
            {
                return this._TestTasks;
            }
            set
            {
                SetPropertyValue(ref _TestTasks, value, () => TestTasks);
            }
        }

        /// <summary>
        /// Current row, used by edit; deletion uses TestTaskSelectedItems instead.
        /// </summary>
        private SendToCalibratorData<CalibrationTaskDataView> _SelectedTestTask;

        public SendToCalibratorData<CalibrationTaskDataView> SelectedTestTask
        {
            get
            {
                return this._SelectedTestTask;
            }
            set
            {
                SetPropertyValue(ref _SelectedTestTask, value, () => SelectedTestTask);
            }
        }

        /// <summary>
        /// Replaced by a new collection on every selection change, edit or delete rather than
        /// changed in place, so bindings see a property change.
        /// </summary>
        private ObservableCollection<SendToCalibratorData<CalibrationTaskDataView>> _TestTaskSelectedItems;

        public ObservableCollection<SendToCalibratorData<CalibrationTaskDataView>> TestTaskSelectedItems
        {
            get
            {
                return this._TestTaskSelectedItems;
            }
            set
            {
                SetPropertyValue(ref _TestTaskSelectedItems, value, () => TestTaskSelectedItems);
            }
        }

        /// <summary>
        /// SendSelectedTestTaskCommand
        /// </summary>
        public IDelegateCommand SendSelectedTestTaskCommand { get; private set; }

        /// <summary>
        /// EditSelectedTestTaskCommand
        /// </summary>
        public IDelegateCommand EditSelectedTestTaskCommand { get; private set; }

        /// <summary>
        /// DeleteSelectedTestTaskCommand
        /// </summary>
        public IDelegateCommand DeleteSelectedTestTaskCommand { get; private set; }

        /// <summary>
        /// DoubleEditTestTaskCommand
        /// </summary>
        public IDelegateCommand DoubleEditTestTaskCommand { get; private set; }

        /// <summary>
        /// Receives the grid's SelectionChanged arguments, so TestTaskSelectionChanged can read the
        /// grid's SelectedItems directly.
        /// </summary>
        public IDelegateCommand TestTaskSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Test-task mode: the given tasks are sequenced and wrapped for the grid, and the first
        /// row is preselected. None of the saved-queue commands are created here, so they stay null
        /// in this mode.
        /// </summary>
        public SendTestTaskToCalibratorViewModel(ScanedCalibrators calibrator, List<CalibrationTaskDataView> testTasks)
            : base(calibrator)
        {
            IsSendFromSavedList = false;

            // Empty collections come first, so the grid and the command predicates have something
            // to read when testTasks is null or empty.
            TestTasks = new ObservableCollection<SendToCalibratorData<CalibrationTaskDataView>>();
            TestTaskSelectedItems = new ObservableCollection<SendToCalibratorData<CalibrationTaskDataView>>();

            if (testTasks != null && testTasks.Count > 0)
            {
                // SetSequence runs on the caller's list before the items are wrapped, so the
                // wrappers show the numbers it assigned.
                testTasks.SetSequence();
                TestTasks = new ObservableCollection<SendToCalibratorData<CalibrationTaskDataView>>(testTasks.Select(item => new SendToCalibratorData<CalibrationTaskDataView>(item)));
                SelectedTestTask = TestTasks.FirstOrDefault();
                if (SelectedTestTask != null)
                {
                    TestTaskSelectedItems.Add(SelectedTestTask);
                }
            }

            // With TestTasks null, the lifted comparison null > 0 is false, so the command is
            // disabled instead of throwing.
            this.SendSelectedTestTaskCommand = new DelegateCommand(this.SendSelectedTestTask, () => { return TestTasks?.Count() > 0; });
            this.EditSelectedTestTaskCommand = new DelegateCommand(this.EditSelectedTestTask, () => { return SelectedTestTask != null; });
            this.DeleteSelectedTestTaskCommand = new DelegateCommand(this.DeleteSelectedTestTask, () =>
              {
                  return TestTaskSelectedItems != null && TestTaskSelectedItems.Count > 0;
              });

            // Double-click and selection events arrive as typed event arguments through these
            // commands, so the handlers can inspect the grid and mouse state.
            this.DoubleEditTestTaskCommand = new DelegateCommand<MouseButtonEventArgs>(this.DoubleEditTestTask);
            this.TestTaskSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(this.TestTaskSelectionChanged);
        }

        private void SendSelectedTestTask()
        {
            // Every row in TestTasks is sent, identified by task ID and reported by sequence
            // number; a null list means the user cancelled the warning dialog.
            List<CalibratorCalTaskInfo> downloadList = this.CreateDownloadCalTaskList<SendToCalibratorData<CalibrationTaskDataView>>(TestTasks, t => t.Data.TaskID, t => t.Data.SequenceNumber.ToString());
            if (downloadList == null)
            {
                return;
            }

            // The connection is opened on the UI thread before the worker starts;
            // DownloadListedCalTasks closes it in its finally block.
            if (!ConnectCalibrator()) return;

            // The send runs on a background thread so the dialog stays responsive; because it is a
            // background thread, it does not keep the process alive if the application exits
            // during a send.
            Thread scanThread = new Thread(this.DownloadListedCalTasks)
            {
                Name = "sendTestTaskThread",
                IsBackground = true
            };

            // Sets the worker's culture through LanguageHelper before Start, so the localized
            // result strings built in DownloadListedCalTasks follow it.
            LanguageHelper.Instance.SetNonUIThreadCulture(scanThread);
            // The list travels as the object parameter of the parameterized thread start.
            scanThread.Start(downloadList);
        }

        private void TestTaskSelectionChanged(SelectionChangedEventArgs e)
        {
            // A new collection is built from the grid's current selection; a source that is not a
            // DataGrid leaves it empty.
            TestTaskSelectedItems = new ObservableCollection<SendToCalibratorData<CalibrationTaskDataView>>();
            DataGrid dg = e.Source as DataGrid;
            if (dg != null && dg.SelectedItems != null)
            {
                for (int i = 0; i < dg.SelectedItems.Count; i++)
                {
                    TestTaskSelectedItems.Add((SendToCalibratorData<CalibrationTaskDataView>)dg.SelectedItems[i]);
                }
            }
            // Whether delete is enabled depends on this selection, so its CanExecute is queried
            // again here.
            DeleteSelectedTestTaskCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Reloads the selected task from the database before editing. If the task no longer
        /// exists, the user is asked whether to drop the row. Otherwise the editor callback runs
        /// and, on success, the row's data is replaced by a freshly loaded view that keeps the old
        /// sequence number. Exceptions go to ExceptionHelper and do not leave the command.
        /// </summary>
        private void EditSelectedTestTask()
        {
            try
            {
                // Kept in a local because later steps replace SelectedTestTask while this row is
                // still needed for Remove and IndexOf.
                var selectTask = SelectedTestTask;
                var singleViewTask = selectTask?.Data;
                if (singleViewTask == null) return;
                // A null result is handled as a task that was deleted from storage.
                var task = CalibrationTaskDataDAO.GetTaskByID(singleViewTask.TaskID, false, true);
                if (task == null)
                {
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                            LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEDMESSAGE")) == MessageBoxResult.Yes)
                    {
                        TestTasks?.Remove(selectTask);
                        // SetSequence is applied again to the data of the remaining rows after the
                        // removal; rows whose data is null are skipped.
                        var nums = TestTasks?.Select(x => x.Data).Where(x => x != null).ToList();
                        nums?.SetSequence();
                        // Selection falls back to the first remaining row, or to null when the
                        // list is empty, and the multi-selection is reset to match.
                        SelectedTestTask = TestTasks?.FirstOrDefault();
                        TestTaskSelectedItems = SelectedTestTask != null ? new ObservableCollection<SendToCalibratorData<CalibrationTaskDataView>>() { SelectedTestTask } : new ObservableCollection<SendToCalibratorData<CalibrationTaskDataView>>();
                    }
                }
                else
                {
                    // An unset callback counts as a cancelled edit.
                    var editOK = EditTestTaskAction?.Invoke(task) ?? false;
                    if (editOK)
                    {
                        // Lookup is by reference; it gives -1 when the row left the list during
                        // editing, and then nothing is refreshed.
                        var index = TestTasks?.IndexOf(selectTask) ?? -1;
                        if (index >= 0)
                        {
                            var newTask = CalibrationTaskDataViewDAO.GetViewDataByDataID(task.TaskID);
                            if (newTask != null)
                            {
                                // The old sequence number is copied onto the reloaded view, so the
                                // edited row keeps its number; for example, row 3 still shows 3
                                // after editing.
                                newTask.SequenceNumber = singleViewTask.SequenceNumber;
                                // Replacing Data on the existing wrapper keeps the wrapper object,
                                // and so its place, in the grid.
                                TestTasks[index].Data = newTask;
                                SelectedTestTask = TestTasks[index];
                                TestTaskSelectedItems = new ObservableCollection<SendToCalibratorData<CalibrationTaskDataView>>() { SelectedTestTask };
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void DoubleEditTestTask(MouseButtonEventArgs e)
        {
            // Double-clicks on a scroll viewer or a column header are swallowed without editing;
            // anywhere else they open the selected row. Either way the event is marked handled so
            // it goes no further.
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else
            {
                EditSelectedTestTask();
                e.Handled = true;
            }
        }

        /// <summary>
        /// After confirmation, removes every selected row from TestTasks. No DAO call is made here,
        /// so the tasks are only dropped from this send list.
        /// </summary>
        private void DeleteSelectedTestTask()
        {
            try
            {
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                            LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE"))== MessageBoxResult.Yes)
                {
                    if (TestTasks != null && TestTasks.Count > 0)
                    {
                        // Snapshot of the selection without null entries, taken before
                        // TestTaskSelectedItems is replaced below.
                        var willRemoveTasks = TestTaskSelectedItems?.Where(x => x != null).ToList();

                        if (willRemoveTasks != null && willRemoveTasks.Count > 0)
                        {
                            foreach (var td in willRemoveTasks) TestTasks.Remove(td);
                            // Same resequencing and reselection as the deleted-task branch of
                            // EditSelectedTestTask.
                            var nums = TestTasks?.Select(x => x?.Data).Where(x => x != null).ToList();
                            nums?.SetSequence();
                            SelectedTestTask = TestTasks?.FirstOrDefault();
                            TestTaskSelectedItems = SelectedTestTask != null ? new ObservableCollection<SendToCalibratorData<CalibrationTaskDataView>>() { SelectedTestTask } : new ObservableCollection<SendToCalibratorData<CalibrationTaskDataView>>();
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
        /// DownloadCalTaskCommand
        /// </summary>
        public IDelegateCommand DownloadCalTaskCommand { get; private set; }
        /// <summary>
        /// DownloadAllCalTaskCommand
        /// </summary>
        public IDelegateCommand DownloadAllCalTaskCommand { get; private set; }

        /// <summary>
        /// AddCalTaskCommand
        /// </summary>
        public IDelegateCommand AddCalTaskCommand { get; private set; }

        /// <summary>
        /// EditCalTaskCommand
        /// </summary>
        public IDelegateCommand EditCalTaskCommand { get; private set; }

        /// <summary>
        /// RemoveCalTaskCommand
        /// </summary>
        public IDelegateCommand RemoveCalTaskCommand { get; private set; }

        /// <summary>
        /// ClearCalTaskCommand
        /// </summary>
        public IDelegateCommand ClearCalTaskCommand { get; private set; }

        /// <summary>
        /// DoubleEditCalTaskCommand
        /// </summary>
        public IDelegateCommand DoubleEditCalTaskCommand { get; private set; }

        /// <summary>
        /// RefreshCalTaskCommand
        /// </summary>
        public IDelegateCommand RefreshCalTaskCommand { get; private set; }

        /// <summary>
        /// CalTaskSelectionChanged
        /// </summary>
        public IDelegateCommand CalTaskSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Receives the tree view's selected-item change; the handler forwards the new node to
        /// SelectedCalTaskUUTTypeNode.
        /// </summary>
        public IDelegateCommand OnSelectedCalTaskUUTTypeNodeChangedCommand { get; private set; }

        /// <summary>
        /// Also gates remove and clear, so all three commands follow whether a queue row is
        /// current.
        /// </summary>
        public bool CanEditCalTask
        {
            get
            {
                return SelectedTodoCalTask != null;
            }
        }

        /// <summary>
        /// UUT type tree for the saved queue; the selected node is passed to the DAO calls that
        /// load and clear the queue.
        /// </summary>
        private ObservableCollection<TreeViewNode> calTaskUUTTypeNodeList;

        /// <summary>
        /// CalTaskUUTTypeNodeList
        /// </summary>
        public ObservableCollection<TreeViewNode> CalTaskUUTTypeNodeList
        {
            get { return calTaskUUTTypeNodeList; }
            set { SetPropertyValue(ref calTaskUUTTypeNodeList, value, "CalTaskUUTTypeNodeList"); }
        }

        /// <summary>
        /// SelectedCalTaskUUTTypeNode property
        /// </summary>
        private TreeViewNode selectedCalTaskUUTTypeNode;
        /// <summary>
        /// The queue is reloaded only when SetPropertyValue returns true, so assigning the node
        /// that is already selected does not trigger a reload.
        /// </summary>
        public TreeViewNode SelectedCalTaskUUTTypeNode
        {
            get { return selectedCalTaskUUTTypeNode; }
            set
            {
                if (SetPropertyValue(ref selectedCalTaskUUTTypeNode, value, "SelectedCalTaskUUTTypeNode")) RefreshCalTaskQueue();
            }
        }

        /// <summary>
        /// Saved queue for the selected node. RefreshCalTaskQueue replaces it as a whole, and the
        /// download and report code reads it.
        /// </summary>
        private ObservableCollection<MyCalibratorCalTaskView> todoCalTaskList;

        public ObservableCollection<MyCalibratorCalTaskView> TodoCalTaskList
        {
            get { return todoCalTaskList; }
            set { SetPropertyValue(ref todoCalTaskList, value, "TodoCalTaskList"); }
        }
        /// <summary>
        /// Rows picked in the queue grid, used by selected-only download and by remove.
        /// </summary>
        private ObservableCollection<MyCalibratorCalTaskView> calTaskSelectedItems;

        public ObservableCollection<MyCalibratorCalTaskView> CalTaskSelectedItems
        {
            get { return calTaskSelectedItems; }
            set { SetPropertyValue(ref calTaskSelectedItems, value, "CalTaskSelectedItems"); }
        }

        private MyCalibratorCalTaskView _SelectedTodoCalTask;

        public MyCalibratorCalTaskView SelectedTodoCalTask
        {
            get { return _SelectedTodoCalTask; }
            set { SetPropertyValue(ref _SelectedTodoCalTask, value, "SelectedTodoCalTask"); }
        }

        /// <summary>
        /// Downloading needs a selection, a communication instance, no send in progress, and a
        /// device version that is not flagged too low.
        /// </summary>
        public bool CanDownloadTask
        {
            get
            {
                return !IsDownloading && CalTaskSelectedItems != null && CalTaskSelectedItems.Count > 0 && CalibratorDevice != null && CalibratorDevice.CommInstance != null && !IsDeviceVersionTooLow;
            }
        }

        /// <summary>
        /// Same checks as CanDownloadTask, but over the whole queue instead of the selection.
        /// </summary>
        public bool CanDownloadAllTask
        {
            get
            {
                return !IsDownloading && TodoCalTaskList != null && TodoCalTaskList.Count > 0 && CalibratorDevice != null && CalibratorDevice.CommInstance != null && !IsDeviceVersionTooLow;
            }
        }
        /// <summary>
        /// Saved-queue mode: only the queue commands are created, so the test-task commands stay
        /// null. Assigning the node returned by the tree helper triggers the first queue load
        /// through the setter; with an empty tree, nothing is loaded.
        /// </summary>
        public SendTestTaskToCalibratorViewModel(ScanedCalibrators calibrator)
            : base(calibrator)
        {
            IsSendFromSavedList = true;

            DownloadCalTaskCommand = new DelegateCommand(DownloadCalTask, () =>
                {
                    return CanDownloadTask;
                });
            DownloadAllCalTaskCommand = new DelegateCommand(DownloadAllCalTask, () =>
                {
                    return CanDownloadAllTask;
                });

            OnSelectedCalTaskUUTTypeNodeChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnSelectedCalTaskUUTTypeNodeChanged);

            CalTaskSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(this.CalTaskSelectionChanged);
            DoubleEditCalTaskCommand = new DelegateCommand<MouseButtonEventArgs>(this.DoubleEditCalTask);
            RefreshCalTaskCommand = new DelegateCommand(RefreshCalTaskQueue);
            AddCalTaskCommand = new DelegateCommand(AddCalTask);
            EditCalTaskCommand = new DelegateCommand(EditCalTask, () =>
                 {
                     return this.CanEditCalTask;
                 });
            RemoveCalTaskCommand = new DelegateCommand(RemoveCalTask, () =>
                     {
                         return this.CanEditCalTask;
                     });
            ClearCalTaskCommand = new DelegateCommand(ClearCalTask, () =>
                   {
                       return this.CanEditCalTask;
                   });

            CalTaskUUTTypeNodeList = UUTTypeTreeViewHelper.GetCalibratorCalTaskUUTTypeNodeList();
            if (CalTaskUUTTypeNodeList != null && CalTaskUUTTypeNodeList.Count > 0)
            {
                SelectedCalTaskUUTTypeNode = UUTTypeTreeViewHelper.SelectAndFullyRecursiveExpandUUTTypeRootNode(CalTaskUUTTypeNodeList);
            }
        }

        private void OnSelectedCalTaskUUTTypeNodeChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            // Anything that is not a TreeViewNode is assigned as null, which still counts as a
            // change and reloads the queue when a node was selected before.
            SelectedCalTaskUUTTypeNode = e.NewValue as TreeViewNode;
        }

        private void RefreshCalTaskQueue()
        {
            Thread refreshServiceStatusThread = new Thread(() =>
            {
                TodoCalTaskList = MyCalibratorCalTasksDAO.GetMyTestQueues(SelectedCalTaskUUTTypeNode);
                // Read after the new list is assigned but before the selection changes, so it
                // still names the old selection; an empty string means nothing was selected.
                string selectedID = SelectedTodoCalTask != null ? SelectedTodoCalTask.TaskID : "";
                DispatcherInvoke(() =>
                {
                    SequencingService.SetCollectionSequence(TodoCalTaskList);
                    if (TodoCalTaskList != null && TodoCalTaskList.Count > 0)
                    {
                        MyCalibratorCalTaskView selected = null;
                        // An empty ID skips the search, so the first row is chosen.
                        if (!selectedID.Equals("")) selected = TodoCalTaskList.FirstOrDefault(t => t.TaskID.Equals(selectedID));
                        SelectedTodoCalTask = selected == null ? TodoCalTaskList[0] : selected;
                        CalTaskSelectedItems = new ObservableCollection<MyCalibratorCalTaskView>() { SelectedTodoCalTask };
                    }
                    else
                    {
                        // On an empty or null queue, the single selection is cleared.
                        SelectedTodoCalTask = null;
                    }

                });
            });
            // Background thread, so it does not keep the process alive if the application closes
            // during the load.
            refreshServiceStatusThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(refreshServiceStatusThread);
            refreshServiceStatusThread.Start();
        }

        /// <summary>
        /// Rebuilds CalTaskSelectedItems from the event's source, which is cast to DataGrid.
        /// </summary>
        private void CalTaskSelectionChanged(SelectionChangedEventArgs e)
        {
            CalTaskSelectedItems = new ObservableCollection<MyCalibratorCalTaskView>();
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                CalTaskSelectedItems.Add((MyCalibratorCalTaskView)(e.Source as DataGrid).SelectedItems[i]);
            }
        }

        private void AddCalTask()
        {
            // The step message gets a line-break sequence as its format argument. Confirming sends
            // a navigation message to another module; nothing is added to the queue here.
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_ADDCALTASK"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_ADDCALTASK_STEP_MSG"), "\r\n\n")) == MessageBoxResult.Yes)
            {
                NavigationMessage navigationmessage = new NavigationMessage("Module_Class_TestCenter", "MY_TEMP_TASK");
                SendMessage(navigationmessage.Key, navigationmessage);
            }
        }

        private void EditCalTask()
        {
            // Only temperature-instrument tasks are edited; for other classes nothing happens. A
            // successful edit reloads the queue so the changed fields show.
            if (SelectedTodoCalTask.UUTClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS)
            {
                try
                {
                    // Loaded with the same arguments as EditSelectedTestTask uses.
                    var tempTask = CalibrationTaskDataDAO.GetTaskByID(SelectedTodoCalTask.TaskID, false, true);
                    if (EditTestTaskAction!=null)
                    {
                        var result = EditTestTaskAction.Invoke(tempTask);
                        if (result)
                        {
                            RefreshCalTaskQueue();
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
            }
        }

        public void DoubleEditCalTask(MouseButtonEventArgs e)
        {
            // Same hit filtering as DoubleEditTestTask; the edit runs only when a queue row is
            // current.
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else
            {
                if (SelectedTodoCalTask != null) EditCalTask();
                e.Handled = true;
            }
        }

        private void RemoveCalTask()
        {
            try
            {
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                        LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE")) == MessageBoxResult.Yes)
                {
                    // Removes the selected rows from the stored queue; the grid is reloaded only
                    // when the DAO reports success.
                    bool removed = MyCalibratorCalTasksDAO.RemoveItem(CalTaskSelectedItems);
                    if (removed) RefreshCalTaskQueue();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void ClearCalTask()
        {
            try
            {
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                        LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_DELETEALLMESSAGE")) == MessageBoxResult.Yes)
                {
                    // Clears the stored queue for the selected tree node, which is what ClearAll
                    // receives.
                    bool cleared = MyCalibratorCalTasksDAO.ClearAll(SelectedCalTaskUUTTypeNode);
                    if (cleared) RefreshCalTaskQueue();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Sends only the selected queue rows.
        /// </summary>
        private void DownloadCalTask()
        {
            List<CalibratorCalTaskInfo> downloadList = this.CreateDownloadCalTaskList<MyCalibratorCalTaskView>(CalTaskSelectedItems, t => t.TaskID, t => t.SequenceNumber.ToString());
            DownloadAllCalTaskList(downloadList);
        }

        /// <summary>
        /// Sends the whole queue loaded for the current node.
        /// </summary>
        private void DownloadAllCalTask()
        {
            List<CalibratorCalTaskInfo> downloadList = this.CreateDownloadCalTaskList<MyCalibratorCalTaskView>(TodoCalTaskList, t => t.TaskID, t => t.SequenceNumber.ToString());
            DownloadAllCalTaskList(downloadList);
        }

        /// <summary>
        /// Starts the worker without a ConnectCalibrator step; the commands that lead here are
        /// enabled only while CalibratorDevice.CommInstance exists. A null list, meaning the user
        /// cancelled, stops here.
        /// </summary>
        private void DownloadAllCalTaskList(List<CalibratorCalTaskInfo> downloadList)
        {
            if (downloadList == null)
            {
                return;
            }

            // Same worker method as the test-task path, under its own thread name.
            Thread scanThread = new Thread(DownloadListedCalTasks)
            {
                Name = "downloadCalTaskThread",
                IsBackground = true
            };

            LanguageHelper.Instance.SetNonUIThreadCulture(scanThread);

            scanThread.Start(downloadList);
        }

        /// <summary>
        /// Generic over the two row types: the delegates extract a task ID and a display sequence
        /// number from each row. Each task is loaded from the database; tasks that cannot be loaded
        /// are left out, and their sequence numbers are listed in a warning. OK continues with the
        /// tasks that loaded, and cancel returns null. Without warnings, the list is returned
        /// directly, and may be empty.
        /// </summary>
        private List<CalibratorCalTaskInfo> CreateDownloadCalTaskList<T>(ObservableCollection<T> listedTasks, Func<T, string> getCalTaskId, Func<T, string> getSequenceNumber)
        {
            List<string> calTaskEmptyUUTList = new List<string>();
            List<string> calTaskInvalidNameIDList = new List<string>();
            List<string> calTaskInvalidCharacterList = new List<string>();
            List<string> calTaskProfileEmptyList = new List<string>();
            List<CalibratorCalTaskInfo> taskInfoList = new List<CalibratorCalTaskInfo>();
            foreach (T item in listedTasks)
            {
                string tempSequence = getSequenceNumber(item);
                // Loaded with the arguments true, true, unlike the false, true used for editing.
                TemperatureCalTask task = CalibrationTaskDataDAO.GetTaskByID(getCalTaskId(item), true, true);
                if (task == null)
                {
                    calTaskEmptyUUTList.Add(tempSequence);
                }
                else
                {
                    CalibratorCalTaskInfo taskInfo = new CalibratorCalTaskInfo(task);
                    taskInfoList.Add(taskInfo);
                }
            }
            // Set when any warning section was written; it decides whether the confirmation dialog
            // appears.
            bool who = false;
            var warningText = new StringBuilder();
            if (calTaskEmptyUUTList.Count > 0 || calTaskInvalidNameIDList.Count > 0 || calTaskProfileEmptyList.Count > 0)
            {
                who = true;
                warningText.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EMPTYVALUEDOWNLOADWARNINGHEAD"));
                if (calTaskEmptyUUTList.Count > 0)
                {
                    // Sequence numbers are joined with commas; for example, rows 2 and 5 missing
                    // put "2,5" into the message.
                    string calTaskSequenceList = string.Join(",", calTaskEmptyUUTList);
                    string warning = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EMPTYUUTWARNING"), calTaskSequenceList);
                    warningText.AppendLine(warning);
                }
                if (calTaskInvalidNameIDList.Count > 0)
                {
                    string taskName = GlobalParam.Instance.SelectedTaskNameNoSetting.Name;
                    string calTaskSequenceList = string.Join(",", calTaskInvalidNameIDList);
                    string warning = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EMPTYTASKNAMEWARNING"), taskName, calTaskSequenceList);
                    warningText.AppendLine(warning);
                }
                if (calTaskProfileEmptyList.Count > 0)
                {
                    string calTaskSequenceList = string.Join(",", calTaskProfileEmptyList);
                    string warning = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EMPTYPROFILEWARNING"), calTaskSequenceList);
                    warningText.AppendLine(warning);
                }
                warningText.AppendLine();
            }
            if (calTaskInvalidCharacterList.Count > 0)
            {
                who = true;
                warningText.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_ERRORVALUEDOWNLOADWARNINGHEAD"));
                if (calTaskInvalidCharacterList.Count > 0)
                {
                    string taskName = GlobalParam.Instance.SelectedTaskNameNoSetting.Name;
                    string calTaskSequenceList = string.Join(",", calTaskInvalidCharacterList);
                    string warning = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_ERRORILLEGALTASKNAMEWARNING"), taskName, calTaskSequenceList);
                    warningText.AppendLine(warning);
                }
                warningText.AppendLine();
            }

            if (who)
            {
                warningText.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADWARNINGTAIL"));
                // Any answer other than OK cancels the whole send by returning null, which both
                // callers treat as a stop.
                if (ACalMessageBox.WarningOkCancel(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), warningText.ToString()) != MessageBoxResult.OK) return null;
            }

            return taskInfoList;
        }

        /// <summary>
        /// Worker-thread body for both modes. Test tasks are sent one at a time so each row's
        /// status updates as it goes; saved-queue tasks go to the calibrator in one CreateCalTask
        /// call. The finally block closes the connection, clears IsDownloading and reports results,
        /// even after an exception.
        /// </summary>
        private void DownloadListedCalTasks(object taskInfoListObject)
        {
            List<CalibratorCalTaskInfo> calTaskInfoList = taskInfoListObject as List<CalibratorCalTaskInfo>;
            try
            {
                // Read by CanDownloadTask and CanDownloadAllTask, which disable downloading while
                // this runs.
                IsDownloading = true;

                ITemperatureCalibrator calibrator = CalibratorDevice.CommInstance as ITemperatureCalibrator;

                if (!IsSendFromSavedList)
                {
                    for (int i = 0; i < calTaskInfoList.Count; i++)
                    {
                        CalibratorCalTaskInfo task = calTaskInfoList[i];
                        // Passed by ref, and the returned value is written back into the list,
                        // because the finally block reads IsDownload from those entries.
                        calibrator.SendCalTask(ref task);
                        calTaskInfoList[i] = task;
                        // task is declared inside the loop, so each queued UI update sees its own
                        // iteration's task rather than the last one.
                        DispatcherInvoke(() =>
                        {
                            var tempTask = TestTasks.FirstOrDefault(u => u.Data.TaskID == task.CalTask.TaskID);
                            if (tempTask != null) tempTask.SendToCalibratorStatus = task.IsDownload;
                        });
                    }
                }
                else
                {
                    // The whole list is passed by ref, so the call may replace it; the report uses
                    // whatever list comes back.
                    calibrator.CreateCalTask(ref calTaskInfoList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            finally
            {
                // Closed for both modes, also after an exception; IsDownloading is cleared only
                // after the close.
                CalibratorDevice.CommInstance.Close();
                IsDownloading = false;

                // Tasks are split by IsDownload; for example, 5 sent with 2 not downloaded gives
                // counts of 3 and 2.
                List<CalibratorCalTaskInfo> successList = new List<CalibratorCalTaskInfo>();
                List<CalibratorCalTaskInfo> failList = new List<CalibratorCalTaskInfo>();
                var reportTodoList = TodoCalTaskList;
                foreach (CalibratorCalTaskInfo task in calTaskInfoList)
                {
                    if (task.IsDownload) successList.Add(task);
                    else failList.Add(task);
                }
                // Successfully sent tasks are removed from the stored queue only when no debugger
                // is attached; with a debugger attached, the queue is left unchanged.
                if (IsSendFromSavedList && !Debugger.IsAttached)
                {
                    // Queue rows are matched to successes by task ID.
                    var willRemoved = new ObservableCollection<MyCalibratorCalTaskView>(TodoCalTaskList.Where(todo => successList.Any(success => success.CalTask.TaskID == todo.TaskID)));
                    bool removed = MyCalibratorCalTasksDAO.RemoveItem(willRemoved);
                    if (removed)
                    {
                        // The report then uses freshly loaded and resequenced rows, so failed
                        // tasks are listed under their numbers in the reduced queue, not the
                        // numbers shown before the send. RefreshCalTaskQueue reloads the grid
                        // separately.
                        reportTodoList = MyCalibratorCalTasksDAO.GetMyTestQueues(SelectedCalTaskUUTTypeNode);
                        SequencingService.SetCollectionSequence(reportTodoList);
                        RefreshCalTaskQueue();
                    }
                }
                int failCount = failList.Count();
                int successCount = successList.Count();
                var downloadedMessage = new StringBuilder();
                if (failCount > 0)
                {
                    string failed = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADFAILCOUNT"), failCount);
                    downloadedMessage.AppendLine(failed);
                    // Failures are reported by sequence number from the list this mode uses; a
                    // failed task missing from that list is left out of the numbers.
                    var failSequenceList = IsSendFromSavedList ?
                        reportTodoList.Where(todo => failList.Any(fail => fail.CalTask.TaskID == todo.TaskID)).Select(todo => todo.SequenceNumber.ToString()).ToList() :
                        TestTasks.Where(todo => failList.Any(fail => fail.CalTask.TaskID == todo.Data.TaskID)).Select(todo => todo.Data.SequenceNumber.ToString()).ToList();
                    string sequenceList = string.Join(",", failSequenceList);
                    string unsupport = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADFAILUNSUPPORTED"), sequenceList);
                    downloadedMessage.AppendLine(unsupport);
                    downloadedMessage.AppendLine();
                }
                // The success line is always added, even when the count is zero.
                string success = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADSUCCESSCOUNT"), successCount);
                downloadedMessage.AppendLine(success);
                // Shown through the dispatcher because this code runs on the worker thread.
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), downloadedMessage.ToString());
                });
            }
        }

        #endregion TestPattern
    }
}
