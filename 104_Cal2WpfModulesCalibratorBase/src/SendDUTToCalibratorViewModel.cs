/*
 * Sends UUT records to a connected calibrator as tasks, in one of two modes chosen by the
 * constructor. The list constructor works on an in-memory list of UUTView rows. The
 * single-argument constructor works on a saved task queue filtered by a UUT type tree node. Both
 * modes build the task list through CreateDownloadTaskListCore on the UI thread, because it may
 * show a warning box. DownloadListedTasks then runs on a background thread, sends the tasks and
 * reports the counts. IsSendFromSavedList decides which collections that worker reads and how it
 * sends. IsDownloading marks the transfer so the saved-queue download commands stay disabled while
 * it runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Device;
using Cal2.Device.Interfaces.Extends;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.CalibratorTask;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Core.Services;
using Cal2.Device.Interfaces.Base;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.CalibratorBase.ViewModels;

namespace Cal2.Wpf.Modules.CalibratorBase
{
    //校準器通用功能 下載UUT
    /// <summary>
    /// 向校準器下載新的UUT
    /// </summary>
    public class SendDUTToCalibratorViewModel : SendToCalibratorViewModelBase
    {

        /// <summary>
        /// Filled by MEF composition through the Import attribute, not by either constructor.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Fixed to SendDUT; the base class uses it to know which capability this view model needs.
        /// </summary>
        public override CalibratorCapabilities CurrentCapabilitie
        {
            get
            {
                return CalibratorCapabilities.SendDUT;
            }
        }

        /// <summary>
        /// Set once by the constructor: false for the in-memory list, true for the saved queue.
        /// DownloadListedTasks branches on it for both the sending step and the failure report.
        /// </summary>
        private bool _IsSendFromSavedList;
        public bool IsSendFromSavedList
        {
            get { return _IsSendFromSavedList; }
            set { SetPropertyValue(ref _IsSendFromSavedList, value, () => IsSendFromSavedList); }
        }

        /// <summary>
        /// 編輯UUT
        /// </summary>
        public Func<DomainModel.UUT, bool> EditUUTAction { get; set; }

        /// <summary>
        /// Bound flag refreshed by CheckCalibratorCapabilities; it is false whenever no calibrator
        /// or an unknown model is present.
        /// </summary>
        private bool _IsSupportSendDUT;
        public bool IsSupportSendDUT
        {
            get { return _IsSupportSendDUT; }
            set { SetPropertyValue(ref _IsSupportSendDUT, value, () => IsSupportSendDUT); }
        }

        /// <summary>
        /// Asks the device model for the SendDUT capability only when a device exists and its model
        /// is known; any other case is treated as unsupported.
        /// </summary>
        public override void CheckCalibratorCapabilities()
        {
            if (CalibratorDevice != null && !CalibratorDevice.CalibratorModel.IsUnknown())
            {
                IsSupportSendDUT = CalibratorDevice.CalibratorModel.HasCapabilities(CalibratorCapabilities.SendDUT);
            }
            else
            {
                IsSupportSendDUT = false;
            }
        }

        /// <summary>
        /// Rows of the in-memory mode. Each row wraps a UUTView together with the per-row send
        /// status that DownloadListedTasks updates.
        /// </summary>
        private ObservableCollection<SendToCalibratorData<UUTView>> _ExternalUUTs;
        public ObservableCollection<SendToCalibratorData<UUTView>> ExternalUUTs
        {
            get { return _ExternalUUTs; }
            set { SetPropertyValue(ref _ExternalUUTs, value, () => ExternalUUTs); }
        }

        private SendToCalibratorData<UUTView> _SelectedExternalUUT;
        public SendToCalibratorData<UUTView> SelectedExternalUUT
        {
            get { return _SelectedExternalUUT; }
            set { SetPropertyValue(ref _SelectedExternalUUT, value, () => SelectedExternalUUT); }
        }

        /// <summary>
        /// Replaced by a new collection on every grid selection change rather than edited in place.
        /// DeleteSelectedUUTCommand's can-execute reads it.
        /// </summary>
        private ObservableCollection<SendToCalibratorData<UUTView>> _ExternalUUTSelectedItems;
        public ObservableCollection<SendToCalibratorData<UUTView>> ExternalUUTSelectedItems
        {
            get { return _ExternalUUTSelectedItems; }
            set { SetPropertyValue(ref _ExternalUUTSelectedItems, value, "ExternalUUTSelectedItems"); }
        }

        public IDelegateCommand SendSelectedUUTCommand { get; private set; }
        public IDelegateCommand EditSelectedUUTCommand { get; private set; }
        public IDelegateCommand DeleteSelectedUUTCommand { get; private set; }
        public IDelegateCommand DoubleEditUUTCommand { get; private set; }
        public IDelegateCommand ExternalUUTSelectionChangedCommand { get; private set; }

        /// <summary>
        /// In-memory mode. A null or empty list leaves both collections empty, so the send and
        /// delete commands start disabled.
        /// </summary>
        public SendDUTToCalibratorViewModel(ScanedCalibrators calibrator, List<UUTView> uuts) : base(calibrator)
        {
            IsSendFromSavedList = false;
            ExternalUUTs = new ObservableCollection<SendToCalibratorData<UUTView>>();
            ExternalUUTSelectedItems = new ObservableCollection<SendToCalibratorData<UUTView>>();

            if (uuts != null && uuts.Count > 0)
            {
                // Numbers the UUTs before they are wrapped; these SequenceNumbers are what
                // warnings and failure reports show the user.
                uuts.SetSequence();
                ExternalUUTs = new ObservableCollection<SendToCalibratorData<UUTView>>(uuts.Select(item => new SendToCalibratorData<UUTView>(item)));
                // Preselects the first row and puts it in the selection, so edit and delete work
                // before the user clicks the grid.
                SelectedExternalUUT = ExternalUUTs.FirstOrDefault();
                if (SelectedExternalUUT != null)
                {
                    ExternalUUTSelectedItems.Add(SelectedExternalUUT);
                }
            }

            // The send predicate only checks that rows exist; SendSelectedUUT sends every row in
            // ExternalUUTs, not just the selected ones.
            SendSelectedUUTCommand = new DelegateCommand(SendSelectedUUT, () => ExternalUUTs != null && ExternalUUTs.Count > 0);
            EditSelectedUUTCommand = new DelegateCommand(EditSelectedUUT, () => SelectedExternalUUT != null);
            DeleteSelectedUUTCommand = new DelegateCommand(DeleteSelectedUUT, () => ExternalUUTSelectedItems != null && ExternalUUTSelectedItems.Count > 0);
            DoubleEditUUTCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditUUT);
            ExternalUUTSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(ExternalUUTSelectionChanged);


        }

        /// <summary>
        /// Rebuilds the selection from the DataGrid that raised the event. A source that is not a
        /// DataGrid leaves the selection empty. The delete command is then asked to re-query, since
        /// its predicate reads this collection.
        /// </summary>
        private void ExternalUUTSelectionChanged(SelectionChangedEventArgs e)
        {
            ExternalUUTSelectedItems = new ObservableCollection<SendToCalibratorData<UUTView>>();

            if (e.Source is DataGrid dg && dg.SelectedItems != null)
            {
                for (int i = 0; i < dg.SelectedItems.Count; i++)
                {
                    ExternalUUTSelectedItems.Add((SendToCalibratorData<UUTView>)dg.SelectedItems[i]);
                }
            }

            DeleteSelectedUUTCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Builds tasks from all rows. A null list means the user cancelled the warning box, and a
        /// failed ConnectCalibrator also stops here, so no thread starts in either case. The
        /// transfer then runs on a named background thread, so closing the app does not wait for
        /// it.
        /// </summary>
        private void SendSelectedUUT()
        {
            var taskInfoList = CreateDownloadTaskList(ExternalUUTs);
            if (taskInfoList == null) return;

            if (!ConnectCalibrator()) return;

            Thread thread = new Thread(DownloadListedTasks);
            thread.Name = "sendUUTsThread";
            thread.IsBackground = true;
            // Culture is applied before Start, so localized strings built on the worker, such as
            // the final report, use the app's language.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start(taskInfoList);
        }





        /// <summary>
        /// Double-clicks on the scrollbar area or a column header are swallowed without editing.
        /// Anywhere else the selected row is edited, if there is one. The event is marked handled
        /// in every case.
        /// </summary>
        public void DoubleEditUUT(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is ScrollViewer ||
                e.MouseDevice.DirectlyOver is DataGridColumnHeader)
                e.Handled = true;
            else
            {
                if (SelectedExternalUUT != null) EditSelectedUUT();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Reloads the UUT from the database by the row's UUTID before editing. A missing record
        /// means it was deleted, and the user may drop the row. After a successful edit the row's
        /// data is replaced by a freshly loaded UUTView.
        /// </summary>
        private void EditSelectedUUT()
        {
            try
            {
                var ua = SelectedExternalUUT;
                var uuat = ua?.Data;

                if (uuat == null) return;

                var nt = UUTDAO.GetDataByUUTID(uuat.UUTID);
                if (nt == null)
                {
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEDMESSAGE")) != MessageBoxResult.Yes)
                        return;

                    // Removing a row leaves a gap in numbering, so the remaining rows are
                    // renumbered. The first row then becomes the selection, or the selection is
                    // empty when no rows remain.
                    ExternalUUTs?.Remove(ua);
                    var u = ExternalUUTs?.Select(x => x.Data).Where(x=>x!=null).ToList();
                    u?.SetSequence();
                    SelectedExternalUUT = ExternalUUTs?.FirstOrDefault();
                    ExternalUUTSelectedItems = SelectedExternalUUT == null ? new ObservableCollection<SendToCalibratorData<UUTView>>() : new ObservableCollection<SendToCalibratorData<UUTView>> { SelectedExternalUUT };
                    return;
                }

                var e = EditUUTAction;
                if (e != null)
                {
                    if (e(nt))
                    {
                        // IndexOf gives -1 when the row has left the list meanwhile; the refresh
                        // is then skipped.
                        var ind = ExternalUUTs?.IndexOf(ua) ?? -1;

                        if (ind >= 0)
                        {
                            var uv = UUTViewDAO.GetDataByUUTID(nt.UUTID);
                            if (uv != null)
                            {
                                // The reloaded view has no list position of its own, so the old
                                // SequenceNumber is carried over to keep the row's number
                                // unchanged.
                                uv.SequenceNumber = uuat.SequenceNumber;
                                ExternalUUTs[ind].Data = uv;
                                SelectedExternalUUT = ExternalUUTs[ind];
                                ExternalUUTSelectedItems = new ObservableCollection<SendToCalibratorData<UUTView>> { SelectedExternalUUT };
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

        /// <summary>
        /// Asks for confirmation first, even when nothing is selected. It then removes the selected
        /// rows from the in-memory list only, renumbers the rest and selects the first remaining
        /// row.
        /// </summary>
        private void DeleteSelectedUUT()
        {
            try
            {
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE")) != MessageBoxResult.Yes)
                    return;
                if (ExternalUUTs == null || !(ExternalUUTs.Count > 0)) return;
                var items = ExternalUUTSelectedItems?.Where(x => x != null).ToList();
                if (items == null || !(items.Count > 0)) return;
                foreach (var item in items) ExternalUUTs.Remove(item);

                var uut = ExternalUUTs.Select(x => x?.Data).Where(x => x != null).ToList();
                uut.SetSequence();
                SelectedExternalUUT = ExternalUUTs.FirstOrDefault();
                ExternalUUTSelectedItems = SelectedExternalUUT == null ? new ObservableCollection<SendToCalibratorData<UUTView>>() : new ObservableCollection<SendToCalibratorData<UUTView>> { SelectedExternalUUT };
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Maps each row to task fields. The task name is the UUTView field named by the global
        /// task-name setting; a setting that matches none of the branches keeps FactoryNo.
        /// </summary>
        private List<CalibratorTaskInfo> CreateDownloadTaskList(ObservableCollection<SendToCalibratorData<UUTView>> uuts)
        {
            return CreateDownloadTaskListCore(uuts, t => t.Data.UUTID, t => t.Data.SequenceNumber.ToString(),
                t => t.Data.Operator,
                t =>
                {
                    var taskName = t.Data.FactoryNo;
                    var currentSelectedTaskNameNo = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
                    if (currentSelectedTaskNameNo.Equals(GlobalParam.Instance.FactoryNoSetting.ID))
                        taskName = t.Data.FactoryNo;
                    else if (currentSelectedTaskNameNo.Equals(GlobalParam.Instance.SampleNoSetting.ID))
                        taskName = t.Data.SampleNo;
                    else if (currentSelectedTaskNameNo.Equals(GlobalParam.Instance.ConsignationNoSetting.ID))
                        taskName = t.Data.ConsignationNo;
                    else if (currentSelectedTaskNameNo.Equals(GlobalParam.Instance.ReserveNoOneSetting.ID))
                        taskName = t.Data.ReserveNoOne;
                    else if (currentSelectedTaskNameNo.Equals(GlobalParam.Instance.ReserveNoTwoSetting.ID))
                        taskName = t.Data.ReserveNoTwo;
                    return taskName;
                }
                );
        }


        #region SendDUTToCalibratorViewModel

        /// <summary>
        /// The full UUT type tree loaded at Enable permission level. Its setter raises no change
        /// notification, unlike the filtered UUTTypeNodeList that starts as the same instance.
        /// </summary>
        private ObservableCollection<TreeViewNode> _AllUUTTypeNodeList;
        public ObservableCollection<TreeViewNode> AllUUTTypeNodeList
        {
            get { return _AllUUTTypeNodeList; }
            set { _AllUUTTypeNodeList = value; }
        }

        private ObservableCollection<TreeViewNode> _UUTTypeNodeList;
        public ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get { return _UUTTypeNodeList; }
            set { SetPropertyValue(ref _UUTTypeNodeList, value, "UUTTypeNodeList"); }
        }

        private TreeViewNode _SelectedUUTTypeNode;

        /// <summary>
        /// Reloads the queue only when SetPropertyValue reports a real change, so assigning the
        /// same node again does not query the database.
        /// </summary>
        public TreeViewNode SelectedUUTTypeNode
        {
            get { return _SelectedUUTTypeNode; }
            set
            {
                if (SetPropertyValue(ref _SelectedUUTTypeNode, value, "SelectedUUTTypeNode"))
                    Refresh();
            }
        }

        /// <summary>
        /// Queue rows for the selected type node. RefreshQueue replaces the whole collection from a
        /// background thread on each reload.
        /// </summary>
        private ObservableCollection<MyCalibratorTaskView> _TodoUUTList;
        public ObservableCollection<MyCalibratorTaskView> TodoUUTList
        {
            get { return _TodoUUTList; }
            set { SetPropertyValue(ref _TodoUUTList, value, "TodoUUTList"); }
        }

        private ObservableCollection<MyCalibratorTaskView> _UUTSelectedItems;
        public ObservableCollection<MyCalibratorTaskView> UUTSelectedItems
        {
            get { return _UUTSelectedItems; }
            set { SetPropertyValue(ref _UUTSelectedItems, value, "UUTSelectedItems"); }
        }

        private MyCalibratorTaskView _SelectedTodoUUT;

        public MyCalibratorTaskView SelectedTodoUUT
        {
            get { return _SelectedTodoUUT; }
            set
            {
                SetPropertyValue(ref _SelectedTodoUUT, value, "SelectedTodoUUT");
            }
        }

        /// <summary>
        /// Shared guard for edit, delete and clear-all; all three only need some current row.
        /// </summary>
        public bool CanEdit => SelectedTodoUUT != null;

        /// <summary>
        /// Selected rows, a live connection, no running transfer and a new-enough device version
        /// are all required. CanDownloadAllUUT differs only in needing queue rows instead of
        /// selected rows.
        /// </summary>
        public bool CanDownloadUUT => !IsDownloading &&
                                      UUTSelectedItems != null && UUTSelectedItems.Count > 0 &&
                                      CalibratorDevice != null && CalibratorDevice.CommInstance != null &&
                                      !IsDeviceVersionTooLow;

        public bool CanDownloadAllUUT => !IsDownloading &&
                                         TodoUUTList != null && TodoUUTList.Count > 0 &&
                                         CalibratorDevice != null && CalibratorDevice.CommInstance != null &&
                                         !IsDeviceVersionTooLow;

        /// <summary>
        /// True only while a calibrator with an open communication instance is set.
        /// </summary>
        public bool ShowSelectedCalibratorInof => CalibratorDevice != null && CalibratorDevice.CommInstance != null;

        public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }

        public IDelegateCommand UUTSelectionChangedCommand { get; private set; }

        public IDelegateCommand DoubleEditCommand { get; private set; }

        public IDelegateCommand RefreshCommand { get; private set; }

        public IDelegateCommand DownloadTaskCommand { get; private set; }

        public IDelegateCommand DownloadAllTaskCommand { get; private set; }

        public IDelegateCommand EditTaskCommand { get; private set; }

        public IDelegateCommand DeleteTaskCommand { get; private set; }

        public IDelegateCommand AddCommand { get; private set; }

        public IDelegateCommand ClearAllTaskCommand { get; private set; }

        /// <summary>
        /// Saved-queue mode. The commands are created before the tree is loaded, because selecting
        /// the root node below fires Refresh, which fills the queue.
        /// </summary>
        public SendDUTToCalibratorViewModel(ScanedCalibrators calibrator) : base(calibrator)
        {
            IsSendFromSavedList = true;
            RefreshCommand = new DelegateCommand(Refresh);
            AddCommand = new DelegateCommand(AddTask);
            DownloadTaskCommand = new DelegateCommand(DownloadTask, () => CanDownloadUUT);
            DownloadAllTaskCommand = new DelegateCommand(DownloadAllTask, () => CanDownloadAllUUT);
            EditTaskCommand = new DelegateCommand(EditTask, () => CanEdit);
            DeleteTaskCommand = new DelegateCommand(DeleteTask, () => CanEdit);
            ClearAllTaskCommand = new DelegateCommand(ClearAllTask, () => CanEdit);
            UUTSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(UUTSelectionChanged);
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnSelectedItemChanged);

            AllUUTTypeNodeList = UUTTypeTreeViewHelper.GetUUTTypeNodeList(UUTTypePermissionLevel.Enable);
            UUTTypeNodeList = AllUUTTypeNodeList;
            if (UUTTypeNodeList != null && UUTTypeNodeList.Count > 0)
            {
                // Selecting and expanding the root goes through the SelectedUUTTypeNode setter,
                // which triggers the first queue load.
                SelectedUUTTypeNode = UUTTypeTreeViewHelper.SelectAndFullyRecursiveExpandUUTTypeRootNode(UUTTypeNodeList);
            }
        }

        /// <summary>
        /// After confirmation it navigates to the UUT module by message instead of adding anything
        /// here. The line break string is passed as the message's format argument.
        /// </summary>
        private void AddTask()
        {
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_ADDTASK"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_ADDTASK_STEP_MSG"), "\r\n\n")) == MessageBoxResult.Yes)
            {
                NavigationMessage msg = new NavigationMessage("Module_UUT", "");
                SendMessage(msg.Key, msg);
            }
        }

        /// <summary>
        /// A new tree value that is not a TreeViewNode becomes null, which the setter then treats
        /// as a changed node.
        /// </summary>
        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedUUTTypeNode = e.NewValue as TreeViewNode;
        }

        private void Refresh()
        {
            RefreshQueue();
        }

        /// <summary>
        /// The database query runs on a background thread, and the renumbering and reselection run
        /// on the dispatcher. The previous selection is restored by UUTID. For example, if UUT "A"
        /// was selected and is still queued it stays selected; if it was removed, the first row is
        /// selected instead. An empty queue clears the selection.
        /// </summary>
        private void RefreshQueue()
        {
            Thread thread = new Thread(() =>
            {
                TodoUUTList = MyCalibratorTasksDAO.GetMyTestQueues(SelectedUUTTypeNode);
                // The selected ID is captured on the worker before the dispatcher step, which
                // replaces the selection.
                string selectedID = SelectedTodoUUT != null ? SelectedTodoUUT.UUTID : "";
                DispatcherInvoke(() =>
                {
                    TodoUUTList.SetCollectionSequence();
                    if (TodoUUTList != null && TodoUUTList.Count > 0)
                    {
                        MyCalibratorTaskView todo = null;
                        if (!selectedID.Equals(""))
                            todo = TodoUUTList.FirstOrDefault(t => t.UUTID.Equals(selectedID));
                        SelectedTodoUUT = todo == null ? TodoUUTList[0] : todo;
                        UUTSelectedItems = new ObservableCollection<MyCalibratorTaskView>() { SelectedTodoUUT };
                    }
                    else
                    {
                        SelectedTodoUUT = null;
                    }
                });
            });
            thread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }

        /// <summary>
        /// Sends only the selected queue rows. The transfer uses the calibrator connection already
        /// held in CalibratorDevice, with no ConnectCalibrator call here.
        /// </summary>
        private void DownloadTask()
        {
            var taskInfoList = CreateDownloadTaskList(UUTSelectedItems);
            if (taskInfoList == null) return;
            Thread thread = new Thread(DownloadListedTasks);
            thread.Name = "downloadTaskThread";
            thread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start(taskInfoList);

        }

        /// <summary>
        /// Same as DownloadTask, but every row currently in the queue is sent.
        /// </summary>
        private void DownloadAllTask()
        {
            var taskInfoList = CreateDownloadTaskList(TodoUUTList);
            if (taskInfoList == null)
                return;

            Thread thread = new Thread(DownloadListedTasks);
            thread.Name = "downloadAllTaskThread";
            thread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start(taskInfoList);

        }

        /// <summary>
        /// The task name is read by reflection from the MyCalibratorTaskView property that
        /// GetTaskNamePropertyName names. A missing property or a non-string value yields null,
        /// which the core then reports as an empty task name.
        /// </summary>
        private List<CalibratorTaskInfo> CreateDownloadTaskList(ObservableCollection<MyCalibratorTaskView> listedTasks)
        {
            return CreateDownloadTaskListCore(
                       listedTasks, t => t.UUTID, t => t.SequenceNumber.ToString(), t => t.Operator,
                       t =>
                       {
                           var taskName = GetTaskNamePropertyName();
                           var taskProperty = typeof(MyCalibratorTaskView).GetProperty(taskName);
                           return (taskProperty?.GetValue(t, null)) as string;
                       }
                   );
        }


        /// <summary>
        /// Checks each item in turn and drops it at the first failed check: UUT missing from the
        /// database, empty task name, characters the device cannot take, or no usable calibration
        /// profile. Each dropped item is recorded by sequence number for one combined warning. For
        /// example, items 1, 2 and 3 with UUT 2 deleted give the warning "2" and tasks for 1 and 3.
        /// The method returns null only when the user cancels that warning, and may otherwise
        /// return an empty list.
        /// </summary>
        private List<CalibratorTaskInfo> CreateDownloadTaskListCore<T>(IEnumerable<T> listedTasks, Func<T, string> getUutId,
            Func<T, string> getSequenceNumber, Func<T, string> getOperator, Func<T, string> getTaskName)
        {
            List<string> emptyUUTWarningList = new List<string>();
            List<string> emptyTaskNameWarningList = new List<string>();
            List<string> errorTaskNameWarningList = new List<string>();
            List<string> emptyProfileWarningList = new List<string>();
            List<CalibratorTaskInfo> taskInfoList = new List<CalibratorTaskInfo>();

            foreach (var task in listedTasks)
            {
                var seq = getSequenceNumber(task);
                var uut = UUTDAO.GetDataByUUTID(getUutId(task));
                if (uut == null)
                {
                    emptyUUTWarningList.Add(seq);
                    continue;
                }

                var taskName = getTaskName(task);
                if (string.IsNullOrEmpty(taskName))
                {
                    emptyTaskNameWarningList.Add(seq);
                    continue;
                }

                // A char above 255 lies outside the Latin-1 range. On any device whose version
                // string lacks "ATC", such a name drops the item.
                if (!CalibratorDevice.DeviceVersion.Contains("ATC") && taskName.Any(ch => ch > 255)) //只有ATC支持UTF-8编码名称
                {
                    errorTaskNameWarningList.Add(seq);
                    continue;
                }

                //检查并指定UUT的校準設定檔
                CalibrationProfileBase profile = CalibrationProfileBase.GetUUTCalibrationProfile(uut.CalProfileData);
                // A null profile or a plain CalibrationProfileBase counts as no profile. The
                // helper tries to build one, and a built profile is serialized back into the UUT
                // and saved, so later sends find it directly.
                if (profile == null || profile.GetType() == typeof(CalibrationProfileBase))
                {
                    var helper = new UUTCalProfileHelper(uut, null, false, false, true, MyViewWindow, "");
                    if (helper != null && helper.Profile != null)
                    {
                        uut.CalProfileData = SerializerFactory.BinarySerialize(helper.Profile).GetBuffer();
                        UUTDAO.Save(uut);
                    }
                    else //ATC型號校準器可不使用校準設定檔
                    {
                        if (!CalibratorDevice.DeviceVersion.Contains("ATC"))
                        {
                            emptyProfileWarningList.Add(seq);
                            continue;
                        }
                    }
                }

                // Only items that passed every check reach this point, each paired with its
                // operator.
                CalibratorTaskInfo taskInfo = new CalibratorTaskInfo(uut, getOperator(task));
                taskInfoList.Add(taskInfo);
            }

            // The message has a group for missing values, a group for illegal names and a closing
            // line. Any entry at all sets warning, so the user must confirm before the valid items
            // are sent.
            bool warning = false;
            StringBuilder sb = new StringBuilder();
            if (emptyUUTWarningList.Count > 0 || emptyTaskNameWarningList.Count > 0 || emptyProfileWarningList.Count > 0)
            {
                warning = true;
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EMPTYVALUEDOWNLOADWARNINGHEAD"));
                if (emptyUUTWarningList.Count > 0)
                {
                    string str_emptyUUTWarningList = string.Join(",", emptyUUTWarningList);
                    string emptyUUTWarning = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EMPTYUUTWARNING"), str_emptyUUTWarningList);
                    sb.AppendLine(emptyUUTWarning);
                }

                if (emptyTaskNameWarningList.Count > 0)
                {
                    // The display name of the current task-name setting is inserted, so the user
                    // knows which field was empty.
                    var currentTaskNameName = GlobalParam.Instance.SelectedTaskNameNoSetting.Name;
                    var str_emptyTaskNameWarningList = string.Join(",", emptyTaskNameWarningList);
                    var emptyTaskNameWarning = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EMPTYTASKNAMEWARNING"), currentTaskNameName, str_emptyTaskNameWarningList);
                    sb.AppendLine(emptyTaskNameWarning);
                }

                if (emptyProfileWarningList.Count > 0)
                {
                    var str_emptyProfileWarningList = string.Join(",", emptyProfileWarningList);
                    var emptyProfileWarning = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EMPTYPROFILEWARNING"), str_emptyProfileWarningList);
                    sb.AppendLine(emptyProfileWarning);
                }
                sb.AppendLine();
            }

            if (errorTaskNameWarningList.Count > 0)
            {
                warning = true;
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_ERRORVALUEDOWNLOADWARNINGHEAD"));
                if (errorTaskNameWarningList.Count > 0)
                {
                    var currentTaskNameName = GlobalParam.Instance.SelectedTaskNameNoSetting.Name;
                    var str_errorTaskNameWarningList = string.Join(",", errorTaskNameWarningList);
                    var errorTaskNameWarning = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_ERRORILLEGALTASKNAMEWARNING"), currentTaskNameName, str_errorTaskNameWarningList);
                    sb.AppendLine(errorTaskNameWarning);
                }
                sb.AppendLine();
            }

            if (warning)
            {
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADWARNINGTAIL"));
                // Cancel returns null, and each caller stops without starting the worker.
                if (ACalMessageBox.WarningOkCancel(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), sb.ToString()) != MessageBoxResult.OK)
                    return null;
            }

            return taskInfoList;
        }

        /// <summary>
        /// Runs on the worker thread with the list built earlier. If folder selection fails, the
        /// method returns, and the finally block skips the report because result is false. An
        /// exception after that point is logged, and the report is still shown from the tasks'
        /// IsDownload flags.
        /// </summary>
        private void DownloadListedTasks(object taskInfoListObject)
        {
            List<CalibratorTaskInfo> taskInfoList = taskInfoListObject as List<CalibratorTaskInfo>;
            bool result = true;
            try
            {
                ICalibratorTask taskInstance = CalibratorDevice.CommInstance as ICalibratorTask;
                // Folder selection is invoked on the UI thread, and its outcome is passed back
                // through the captured result variable.
                DispatcherInvoke(() => { result = taskInstance.SelectFolderBeforeCreateTasks(CalibratorDevice.DeviceFolderName); });
                if (result)
                {
                    IsDownloading = true;

                    if (!IsSendFromSavedList)
                    {
                        // The in-memory mode sends tasks one by one so each grid row's status
                        // updates as it goes. The saved mode hands the whole list to CreateTasks
                        // at once.
                        for (int i = 0; i < taskInfoList.Count; i++)
                        {
                            var task = taskInfoList[i];
                            // SendTask takes the item by ref, so whatever it leaves in the
                            // variable is written back to the list before the report reads
                            // IsDownload.
                            taskInstance.SendTask(ref task);
                            taskInfoList[i] = task;

                            // task is declared inside the loop, so each dispatcher callback sees
                            // its own iteration's task, not the last one.
                            DispatcherInvoke(() =>
                            {
                                var sentItem = ExternalUUTs.FirstOrDefault(u => u.Data.UUTID == task.UUT.UUTID);
                                if (sentItem != null) sentItem.SendToCalibratorStatus = task.IsDownload;
                            });
                        }
                    }
                    else if (IsSendFromSavedList)
                    {
                        taskInstance.CreateTasks(ref taskInfoList);
                    }
                }
                else
                    return;

                CalibratorDevice.CommInstance.Close();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // Cleared in finally so the download commands are enabled again even after an
                // exception.
                IsDownloading = false;

                if (result)
                {
                    List<CalibratorTaskInfo> successList = new List<CalibratorTaskInfo>();
                    List<CalibratorTaskInfo> failList = new List<CalibratorTaskInfo>();
                    var reportTodoList = TodoUUTList;

                    foreach (var taskInfo in taskInfoList)
                    {
                        if (taskInfo.IsDownload)
                            successList.Add(taskInfo);
                        else
                            failList.Add(taskInfo);
                    }

                    // Successfully sent items leave the saved queue, unless a debugger is
                    // attached; then the queue is kept. After a successful removal the queue is
                    // reloaded and renumbered, so the failure report uses the numbers the
                    // refreshed grid will show.
                    if (IsSendFromSavedList && !Debugger.IsAttached)
                    {
                        var removeList = new ObservableCollection<MyCalibratorTaskView>(TodoUUTList.Where(todo =>
                            successList.Any(success => success.UUT.UUTID == todo.UUTID)));
                        bool flag = MyCalibratorTasksDAO.RemoveItem(removeList);
                        if (flag)
                        {
                            reportTodoList = MyCalibratorTasksDAO.GetMyTestQueues(SelectedUUTTypeNode);
                            reportTodoList.SetCollectionSequence();
                            RefreshQueue();
                        }
                    }

                    // Every task counts as either success or failure by its IsDownload flag. Tasks
                    // never reached because of an exception therefore count as failures.
                    var failListCount = failList.Count();
                    var successListCount = successList.Count();
                    StringBuilder downloadedMessage = new StringBuilder();
                    if (failListCount > 0)
                    {
                        string downloadFailCountMsg = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADFAILCOUNT"), failListCount);
                        downloadedMessage.AppendLine(downloadFailCountMsg);

                        List<string> failSeqList = new List<string>();
                        if (IsSendFromSavedList)
                        {
                            // Failed items are reported by their sequence number in the reloaded
                            // queue the grid shows next, not by UUTID. The list is matched on UUTID.
                            failSeqList = reportTodoList.Where(todo => failList.Any(fail => fail.UUT.UUTID == todo.UUTID)).Select(todo => todo.SequenceNumber.ToString()).ToList();
                        }
                        else
                        {
                            // In-memory mode reports failures by the rows' own sequence numbers,
                            // matched on UUTID.
                            failSeqList = ExternalUUTs.Where(todo => failList.Any(fail => fail.UUT.UUTID == todo.Data.UUTID)).Select(todo => todo.Data.SequenceNumber.ToString()).ToList();
                        }
                        var failingUUTSeqString = string.Join(",", failSeqList);
                        var downloadFailUnsupported = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADFAILUNSUPPORTED"), failingUUTSeqString);
                        downloadedMessage.AppendLine(downloadFailUnsupported);

                        // Two fixed hint lines labelled "a." and "b." follow the failure list.
                        string downloadFailCheckUUTMsg = string.Format("a. {0}", LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADFAILCHECKDUT"));
                        downloadedMessage.AppendLine(downloadFailCheckUUTMsg);

                        string operateFailed = string.Format("b. {0}", LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_OPERATEFAILED"));
                        downloadedMessage.AppendLine(operateFailed);
                        downloadedMessage.AppendLine();
                    }

                    string downloadSuccessCountMsg = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADSUCCESSCOUNT"), successListCount);
                    downloadedMessage.AppendLine(downloadSuccessCountMsg);

                    // The report box is shown through the dispatcher, since this code runs on the
                    // worker thread.
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), downloadedMessage.ToString());
                    });
                }
            }
        }

        /// <summary>
        /// Maps the global task-name setting to a MyCalibratorTaskView property name, with
        /// FactoryNo as the default. The returned strings must equal real property names, because
        /// they are resolved by reflection.
        /// </summary>
        private static string GetTaskNamePropertyName()
        {
            string taskName = "FactoryNo";
            var currentSelectedTaskNameNo = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
            if (currentSelectedTaskNameNo.Equals(GlobalParam.Instance.FactoryNoSetting.ID))
                taskName = "FactoryNo";
            else if (currentSelectedTaskNameNo.Equals(GlobalParam.Instance.SampleNoSetting.ID))
                taskName = "SampleNo";
            else if (currentSelectedTaskNameNo.Equals(GlobalParam.Instance.ConsignationNoSetting.ID))
                taskName = "ConsignationNo";
            else if (currentSelectedTaskNameNo.Equals(GlobalParam.Instance.ReserveNoOneSetting.ID))
                taskName = "ReserveNoOne";
            else if (currentSelectedTaskNameNo.Equals(GlobalParam.Instance.ReserveNoTwoSetting.ID))
                taskName = "ReserveNoTwo";
            else if (currentSelectedTaskNameNo.Equals(GlobalParam.Instance.DUTNoSetting.ID))
                taskName = "DUTNo";
            return taskName;
        }


        /// <summary>
        /// Rebuilds the queue selection from the event's DataGrid each time, so the download and
        /// delete commands act on exactly the rows now highlighted.
        /// </summary>
        private void UUTSelectionChanged(SelectionChangedEventArgs e)
        {
            UUTSelectedItems = new ObservableCollection<MyCalibratorTaskView>();
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                UUTSelectedItems.Add(((MyCalibratorTaskView)(e.Source as DataGrid).SelectedItems[i]));
            }
        }

        /// <summary>
        /// Same rule as DoubleEditUUT: scrollbar and header double-clicks are swallowed, and
        /// elsewhere the current queue row is edited.
        /// </summary>
        public void DoubleEdit(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
                e.Handled = true;
            else
            {
                if (SelectedTodoUUT != null)
                    EditTask();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Reloads the UUT by the selected row's UUTID. If it was deleted and the user agrees, the
        /// queue is reloaded. After a successful edit it also reloads, so the grid shows the
        /// changed fields.
        /// </summary>
        private void EditTask()
        {
            try
            {
                DomainModel.UUT uut = UUTDAO.GetDataByUUTID(SelectedTodoUUT.UUTID);

                if (uut == null)
                {
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEDMESSAGE")) != MessageBoxResult.Yes)
                        return;
                    Refresh();

                    return;
                }

                if (EditUUTAction != null)
                {
                    if (EditUUTAction(uut))
                    {
                        Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Removes the selected rows through the DAO after confirmation, and reloads the queue only
        /// when the DAO reports success.
        /// </summary>
        private void DeleteTask()
        {
            try
            {
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE")) != MessageBoxResult.Yes)
                    return;

                bool flag = MyCalibratorTasksDAO.RemoveItem(UUTSelectedItems);//刪除數據庫中的UUT

                if (flag) RefreshQueue();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Clears every queued task under the selected type node after confirmation. The queue is
        /// reloaded only on reported success.
        /// </summary>
        private void ClearAllTask()
        {
            try
            {
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_DELETEALLMESSAGE")) != MessageBoxResult.Yes)
                    return;

                bool flag = MyCalibratorTasksDAO.ClearAll(SelectedUUTTypeNode);

                if (flag) RefreshQueue();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion

    }
}
