using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.CalibratorTask;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Device.Interfaces.Extends;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Device.Base;
using Cal2.Wpf.Modules.CalibratorBase.ViewModels;

namespace Cal2.Wpf.Modules.CalibratorBase
{
    /// <summary>
    /// 傳送 LabDevice 的ViewModelBase
    /// </summary>
    public class SendLabDeviceToCalibratorViewModel : SendToCalibratorViewModelBase
    {
        /// <summary>
        /// Reports the capability this view model works with; CheckCalibratorCapabilities tests the
        /// connected model for the same flag.
        /// </summary>
        public override CalibratorCapabilities CurrentCapabilitie
        {
            get { return CalibratorCapabilities.SendReference; }
        }

        /// <summary>
        /// Chooses the sending path and the failure-numbering source in DownloadListedReference.
        /// The list constructor sets it false and the saved-queue constructor sets it true.
        /// </summary>
        private bool _IsSendFromSavedList;
        public bool IsSendFromSavedList
        {
            get { return _IsSendFromSavedList; }
            set
            {
                SetPropertyValue(ref _IsSendFromSavedList, value, (() => this.IsSendFromSavedList));
            }
        }
        /// <summary>
        /// Opens an editor for a freshly loaded LabDevice record; a true result means it was
        /// changed, which makes the edit methods reload the row or the queue. When null, editing
        /// stops after the existence check.
        /// </summary>
        public Func<LabDevice, bool> EditLabDeviceAction { get; set; }

        private bool _IsSupportSendLabDevice;
        /// <summary>
        /// Set by CheckCalibratorCapabilities; it is false whenever there is no device or the model
        /// is unknown.
        /// </summary>
        public bool IsSupportSendLabDevice
        {
            get { return _IsSupportSendLabDevice; }
            set
            {
                SetPropertyValue(ref _IsSupportSendLabDevice, value, (() => this.IsSupportSendLabDevice));
            }
        }
        /// <summary>
        /// 依據校驗機的型號判斷支援的功能
        /// </summary>
        public override void CheckCalibratorCapabilities()
        {
            // The null check comes first so an absent device is never dereferenced; an unknown
            // model is treated as unsupported.
            if (CalibratorDevice != null && !CalibratorDevice.CalibratorModel.IsUnknown())
            {
                this.IsSupportSendLabDevice = CalibratorDevice.CalibratorModel.HasCapabilities(CalibratorCapabilities.SendReference);
            }
            else
            {
                this.IsSupportSendLabDevice = false;
            }
        }
        #region About Lab Device List
        /// <summary>
        /// Wrappers pairing each LabDeviceView with its send status. Only the list constructor
        /// fills it; the saved-queue constructor never assigns it.
        /// </summary>
        private ObservableCollection<SendToCalibratorData<LabDeviceView>> _LabDevices;
        /// <summary>
        /// Collection containing all lab devices.
        /// </summary>
        public ObservableCollection<SendToCalibratorData<LabDeviceView>> LabDevices
        {
            get
            {
                return _LabDevices;
            }
            set
            {
                SetPropertyValue(ref _LabDevices, value, (() => this.LabDevices));
            }
        }

        /// <summary>
        /// The single current row, used by edit. LabDeviceSelectedItems holds the multi-selection
        /// used by delete.
        /// </summary>
        private SendToCalibratorData<LabDeviceView> _SelectedLabDevice;
        /// <summary>
        /// 選中的 Lab Device
        /// </summary>
        public SendToCalibratorData<LabDeviceView> SelectedLabDevice
        {
            get { return _SelectedLabDevice; }
            set
            {
                SetPropertyValue(ref _SelectedLabDevice, value, (() => this.SelectedLabDevice));
            }
        }

        private ObservableCollection<SendToCalibratorData<LabDeviceView>> _LabDeviceSelectedItems;
        /// <summary>
        /// 選中的Lab Device群組
        /// </summary>
        public ObservableCollection<SendToCalibratorData<LabDeviceView>> LabDeviceSelectedItems
        {
            get { return _LabDeviceSelectedItems; }
            set { SetPropertyValue(ref _LabDeviceSelectedItems, value, (() => this.LabDeviceSelectedItems)); }
        }

        public IDelegateCommand SendSelectedLabDeviceCommand { get; private set; }
        public IDelegateCommand EditSelectedLabDeviceCommand { get; private set; }
        public IDelegateCommand DeleteSelectedLabDeviceCommand { get; private set; }
        public IDelegateCommand DoubleEditLabDeviceCommand { get; private set; }
        public IDelegateCommand LabDeviceSelectionChangedCommand { get; private set; }
        /// <summary>
        /// Sets up list mode. Empty collections are created first, so bindings and the delete
        /// command's check see no null even when labDevices is null or empty. SetSequence runs on
        /// the input before wrapping, so the shown numbers follow the input order. The first row
        /// becomes both the current row and the only selected item.
        /// </summary>
        public SendLabDeviceToCalibratorViewModel(ScanedCalibrators calibrator, List<LabDeviceView> labDevices)
            : base(calibrator)
        {
            this.IsSendFromSavedList = false;
            LabDevices = new ObservableCollection<SendToCalibratorData<LabDeviceView>>();
            LabDeviceSelectedItems = new ObservableCollection<SendToCalibratorData<LabDeviceView>>();
            if (labDevices != null && labDevices.Count > 0)
            {
                labDevices.SetSequence();
                LabDevices = new ObservableCollection<SendToCalibratorData<LabDeviceView>>(labDevices.Select((item) => new SendToCalibratorData<LabDeviceView>(item)));
                SelectedLabDevice = this.LabDevices.FirstOrDefault();
                if (SelectedLabDevice != null)
                {
                    LabDeviceSelectedItems.Add(SelectedLabDevice);
                }
            }
            // Send is enabled only when rows exist, edit needs a current row, and delete needs at
            // least one selected row. The reference-list commands are not assigned by this
            // constructor.
            SendSelectedLabDeviceCommand = new DelegateCommand(this.SendSelectedLabDevice, () => this.LabDevices?.Count() > 0);
            EditSelectedLabDeviceCommand = new DelegateCommand(this.EditSelectedLabDevice, () => this.SelectedLabDevice != null);
            DeleteSelectedLabDeviceCommand= new DelegateCommand(this.DeleteSelectedLabDevice, () => this.LabDeviceSelectedItems != null && this.LabDeviceSelectedItems.Count > 0);
            DoubleEditLabDeviceCommand = new DelegateCommand<MouseButtonEventArgs>(this.DoubleEditLabDevice);
            this.LabDeviceSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(this.LabDeviceSelectionChanged);
        }
        /// <summary>
        /// Checks the whole LabDevices list, not just the selection. A null result means the user
        /// cancelled the warning. A failed ConnectCalibrator also stops here, before any thread
        /// starts.
        /// </summary>
        private void SendSelectedLabDevice()
        {
            #region 檢查是否能執行操作
            List<CalibratorReferenceInfo> downloadList = CreateDownloadReferenceList(LabDevices, (r) => r.Data.DeviceID, (r) => r.Data.SequenceNumber.ToString());
            if (downloadList == null) return;
            if (!ConnectCalibrator()) return;
            #endregion

            //建立執行下傳的Thread
            Thread thread = new Thread(DownloadListedReference);
            // The thread is marked background so it does not keep the process alive. It gets the
            // UI culture so localized strings in its messages match, and it receives the list as
            // its object argument.
            thread.Name = "sendLabDevicesThread";
            thread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start(downloadList);
        }
        /// <summary>
        /// Rebuilds the selection from the DataGrid's SelectedItems into a fresh collection each
        /// time, so the binding sees a new value. A source that is not a DataGrid leaves the
        /// selection empty. The delete command is told to re-query because its enabled state
        /// depends on this collection.
        /// </summary>
        private void LabDeviceSelectionChanged(SelectionChangedEventArgs e)
        {
            LabDeviceSelectedItems = new ObservableCollection<SendToCalibratorData<LabDeviceView>>();
            DataGrid dataGrid = e.Source as DataGrid;
            if (dataGrid != null && dataGrid.SelectedItems != null)
            {
                for (int i = 0; i < dataGrid.SelectedItems.Count; i++)
                {
                    LabDeviceSelectedItems.Add(dataGrid.SelectedItems[i] as SendToCalibratorData<LabDeviceView>);
                }
            }
            DeleteSelectedLabDeviceCommand?.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// Re-reads the device from the database by ID before editing. If the record is gone, the
        /// user may drop the row; the remaining rows are then renumbered and the first becomes
        /// selected. If the edit callback reports a change, the row's data is replaced by a fresh
        /// view from the database that keeps the old sequence number. Exceptions go to
        /// ExceptionHelper.
        /// </summary>
        private void EditSelectedLabDevice()
        {
            try
            {
                SendToCalibratorData<LabDeviceView> selectedData = this.SelectedLabDevice;
                LabDeviceView selectedLabDevice = selectedData?.Data;
                if (selectedLabDevice == null) return;
                LabDevice labdevice = LabDeviceDAO.GetLabDeviceByDeviceID(selectedLabDevice.DeviceID);
                if (labdevice == null)//檢查是否沒有被從系統中刪除
                {
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEDMESSAGE")) == MessageBoxResult.Yes)
                    {
                        LabDevices?.Remove(selectedData);
                        // Only the non-null Data views are renumbered; the result list is not
                        // stored, so the numbers shown come from the views the wrappers hold.
                        var labDeviceViews = this.LabDevices?.Select(x => x.Data).Where(x => x != null).ToList();
                        labDeviceViews?.SetSequence();
                        this.SelectedLabDevice = this.LabDevices?.FirstOrDefault();
                        this.LabDeviceSelectedItems = this.SelectedLabDevice == null ? new ObservableCollection<SendToCalibratorData<LabDeviceView>>() : new ObservableCollection<SendToCalibratorData<LabDeviceView>>() { SelectedLabDevice }; ;
                    }
                    return;
                }
                if (EditLabDeviceAction != null)
                {
                    if (EditLabDeviceAction.Invoke(labdevice))
                    {
                        // A row that is no longer in LabDevices gives -1 and nothing is replaced.
                        int index = LabDevices?.IndexOf(selectedData) ?? -1;
                        if (index >= 0)
                        {
                            LabDeviceView modifiedLabDevice = LabDeviceViewDAO.GetLabDevices(labdevice.DeviceID);
                            if (modifiedLabDevice != null)
                            {
                                // Copying the old sequence number keeps the row's displayed number
                                // the same after its data is swapped.
                                modifiedLabDevice.SequenceNumber = selectedLabDevice.SequenceNumber;
                                LabDevices[index].Data = modifiedLabDevice;
                                this.SelectedLabDevice = LabDevices[index];
                                this.LabDeviceSelectedItems = new ObservableCollection<SendToCalibratorData<LabDeviceView>>() { SelectedLabDevice };
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ExceptionHelper.HandleException(exp);
            }
        }
        /// <summary>
        /// Double-clicks on the scroll viewer or a column header are swallowed without editing; any
        /// other double-click edits the current row. Handled is set in both branches.
        /// </summary>
        public void DoubleEditLabDevice(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }
            else
            {
                EditSelectedLabDevice();
            }
            e.Handled = true;
        }
        /// <summary>
        /// Asks first, then removes every non-null selected wrapper from LabDevices and renumbers
        /// what remains. The selection resets to the first row, or to empty when nothing is left. A
        /// null or empty list or selection ends the method after the prompt with no change.
        /// </summary>
        private void DeleteSelectedLabDevice()
        {
            try
            {
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE")) == MessageBoxResult.Yes)
                {
                    if (LabDevices == null || !(LabDevices.Count > 0)) return;
                    var selectedItems = this.LabDeviceSelectedItems?.Where((x) => x != null).ToList();
                    if (selectedItems == null || !(selectedItems.Count > 0)) return;
                    foreach (var item in selectedItems)
                        LabDevices.Remove(item);
                    var labDeviceViews = LabDevices?.Select(x => x?.Data).Where(x => x != null).ToList();
                    // Renumbers the remaining rows; for example, removing row 2 of rows 1, 2, 3
                    // leaves rows numbered 1, 2.
                    labDeviceViews.SetSequence();
                    SelectedLabDevice = LabDevices?.FirstOrDefault();
                    this.LabDeviceSelectedItems = SelectedLabDevice == null ? new ObservableCollection<SendToCalibratorData<LabDeviceView>>() : new ObservableCollection<SendToCalibratorData<LabDeviceView>>() { SelectedLabDevice };
                }
            }
            catch (Exception exp)
            {
                ExceptionHelper.HandleException(exp);
            }
        }
        #endregion

        #region About Reference List

        /// <summary>
        /// These commands are assigned only by the saved-queue constructor.
        /// </summary>
        public IDelegateCommand DownloadReferenceCommand { get; private set; }
        public IDelegateCommand DownloadAllReferenceCommand { get; private set; }
        public IDelegateCommand AddReferenceCommand { get; private set; }
        public IDelegateCommand EditReferenceCommand { get; private set; }
        public IDelegateCommand RemoveReferenceCommand { get; private set; }
        public IDelegateCommand ClearReferenceCommand { get; private set; }
        public IDelegateCommand DoubleEditReferenceCommand { get; private set; }
        public IDelegateCommand RefreshReferenceCommand { get; private set; }
        public IDelegateCommand ReferenceSelectionChangedCommand { get; private set; }
        /// <summary>
        /// 判斷是否能執行Edit Reference
        /// </summary>
        public bool CanEditReference
        {
            // Edit, remove and clear all use this as their enabled check, so each needs a current
            // reference.
            get { return SelectedTodoReference != null; }
        }
        /// <summary>
        /// The saved queue from MyCalibratorReferencesDAO, replaced as a whole on every refresh.
        /// </summary>
        private ObservableCollection<MyCalibratorReferenceView> _TodoReferenceList;
        public ObservableCollection<MyCalibratorReferenceView> TodoReferenceList
        {
            get { return _TodoReferenceList; }
            set
            {
                SetPropertyValue(ref _TodoReferenceList, value, "TodoReferenceList");
            }
        }
        private ObservableCollection<MyCalibratorReferenceView> _ReferenceSelectedItems;
        public ObservableCollection<MyCalibratorReferenceView> ReferenceSelectedItems
        {
            get { return _ReferenceSelectedItems; }
            set
            {
                SetPropertyValue(ref _ReferenceSelectedItems, value, "ReferenceSelectedItems");
            }
        }
        private MyCalibratorReferenceView _SelectedTodoReference;
        public MyCalibratorReferenceView SelectedTodoReference
        {
            get { return _SelectedTodoReference; }
            set
            {
                SetPropertyValue(ref _SelectedTodoReference, value, "SelectedTodoReference");
            }
        }
        /// <summary>
        /// 檢查是否能執行傳送標準件
        /// </summary>
        public bool CanDownloadReference
        {
            get
            {
                // Sending the selection needs no download in progress, a non-empty selection, a
                // comm instance and firmware not below the minimum.
                return !IsDownloading && ReferenceSelectedItems != null
                    && ReferenceSelectedItems.Count > 0 && CalibratorDevice != null && CalibratorDevice.CommInstance != null && !IsDeviceVersionTooLow;  // 達到校驗機最低韌體要求
            }
        }
        /// <summary>
        /// 檢查是否能執行傳送所有標準件
        /// </summary>
        public bool CanDownloadAllReference
        {
            get
            {
                // The same conditions as CanDownloadReference, but applied to the whole queue
                // instead of the selection.
                return !IsDownloading && TodoReferenceList != null
                    && TodoReferenceList.Count > 0 && CalibratorDevice != null && CalibratorDevice.CommInstance != null && !IsDeviceVersionTooLow;  // 達到校驗機最低韌體要求
            }
        }

        public SendLabDeviceToCalibratorViewModel(ScanedCalibrators calibrator)
            : base(calibrator)
        {
            this.IsSendFromSavedList = true;
            DownloadReferenceCommand = new DelegateCommand(this.DownloadReference, () => CanDownloadReference);
            DownloadAllReferenceCommand = new DelegateCommand(this.DownloadAllReference, () => CanDownloadAllReference);
            ReferenceSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(this.ReferenceSelectionChanged);
            DoubleEditReferenceCommand = new DelegateCommand<MouseButtonEventArgs>(this.DoubleEditReference);
            RefreshReferenceCommand = new DelegateCommand(RefreshReferenceQueue);
            AddReferenceCommand = new DelegateCommand(AddReference);
            EditReferenceCommand = new DelegateCommand(EditReference, () => CanEditReference);
            RemoveReferenceCommand = new DelegateCommand(RemoveReference, () => CanEditReference);
            ClearReferenceCommand = new DelegateCommand(ClearReference, () => CanEditReference);
            RefreshReferenceQueue();
        }
        /// <summary>
        /// 重新讀取資料庫,並更新TestQueueList的資料
        /// </summary>
        private void RefreshReferenceQueue()
        {
            // Loads the queue on a background thread, then applies sequencing and selection on the
            // UI thread. The current selection's DeviceID is captured so the same device can be
            // re-selected after the reload. If that device is not found, or nothing was selected,
            // the first item is chosen so a download still has a target. An empty result clears
            // the selection.
            Thread refreshThread = new Thread(() =>
            {
                TodoReferenceList = MyCalibratorReferencesDAO.GetMyTestQueues();
                string selectedID = SelectedTodoReference != null ? SelectedTodoReference.DeviceID : "";
                DispatcherInvoke(() =>
                {
                    SequencingService.SetCollectionSequence(TodoReferenceList);
                    if (TodoReferenceList != null && TodoReferenceList.Count > 0)
                    {
                        MyCalibratorReferenceView todoReference = null;
                        // selectedID is empty when nothing was selected, and the lookup is then
                        // skipped.
                        if (!string.Empty.Equals(selectedID))
                            todoReference = TodoReferenceList.FirstOrDefault(t => t.DeviceID.Equals(selectedID));
                        // 如果一開始沒有選過，則直接select第一筆，否則會找不到東西可以download
                        if (todoReference == null)
                        {
                            SelectedTodoReference = TodoReferenceList[0];
                        }
                        else
                        {
                            SelectedTodoReference = todoReference;
                        }
                        // Resets the multi-selection to just the chosen item, so DownloadReference
                        // sends that item unless the user selects more.
                        this.ReferenceSelectedItems = new ObservableCollection<MyCalibratorReferenceView>() { SelectedTodoReference };
                    }
                    else
                    {
                        SelectedTodoReference = null;
                    }
                });
            });
            refreshThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(refreshThread);
            refreshThread.Start();
        }
        /// <summary>
        /// Rebuilds ReferenceSelectedItems from the grid's current selection, casting each row to
        /// MyCalibratorReferenceView.
        /// </summary>
        private void ReferenceSelectionChanged(SelectionChangedEventArgs e)
        {
            ReferenceSelectedItems = new ObservableCollection<MyCalibratorReferenceView>();
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                ReferenceSelectedItems.Add((MyCalibratorReferenceView)(e.Source as DataGrid).SelectedItems[i]);
            }
        }
        /// <summary>
        /// Nothing is added to the queue here. On Yes, a navigation message requests the lab device
        /// module with DeviceType.TemperatureSensor as its parameter.
        /// </summary>
        private void AddReference()
        {
            MessageBoxResult result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_ADD_TEMPSENSOR"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_ADD_TEMPSENSOR_STEP_MSG"), "\r\n\n"));
            //點選YES會跳轉至Lab Device的畫面
            if (result == MessageBoxResult.Yes)
            {
                NavigationMessage moduleMessage = new NavigationMessage("MODULE_LABPROFILES_LABDEVICE", DeviceType.TemperatureSensor);
                SendMessage(moduleMessage.Key, moduleMessage);
            }
        }
        /// <summary>
        /// Uses the same existence check as the lab-device edit, but a missing record only shows a
        /// notice and reloads the queue. A successful edit also reloads, so the row shows the saved
        /// values.
        /// </summary>
        private void EditReference()
        {
            try
            {
                LabDevice labdevice = LabDeviceDAO.GetLabDeviceByDeviceID(SelectedTodoReference.DeviceID);
                if (labdevice == null)//檢查是否沒有被從系統中刪除
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEDMESSAGE");
                    RefreshReferenceQueue();
                    return;
                }
                if (EditLabDeviceAction != null)
                {
                    if (EditLabDeviceAction.Invoke(labdevice))
                    {
                        RefreshReferenceQueue();
                    }
                }

            }
            catch (Exception exp)
            {
                ExceptionHelper.HandleException(exp);
            }
        }
        /// <summary>
        /// 執行雙點擊編輯動作
        /// </summary>
        public void DoubleEditReference(MouseButtonEventArgs e)
        {
            // Uses the same filtering as DoubleEditLabDevice: double-clicks on the scroll viewer
            // or a header do not open the editor.
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }
            else
            {
                EditReference();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Deletes the whole multi-selection in the database; the grid reloads only when the DAO
        /// reports success.
        /// </summary>
        private void RemoveReference()
        {
            try
            {
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE")) == MessageBoxResult.Yes)
                {
                    bool isRemove = MyCalibratorReferencesDAO.RemoveItem(ReferenceSelectedItems);
                    if (isRemove) RefreshReferenceQueue();
                }
            }
            catch (Exception exp)
            {
                ExceptionHelper.HandleException(exp);
            }
        }
        /// <summary>
        /// Clears the entire saved queue after confirmation, then reloads when the DAO reports
        /// success.
        /// </summary>
        private void ClearReference()
        {
            try
            {
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_DELETEALLMESSAGE")) == MessageBoxResult.Yes)
                {
                    bool isRemove = MyCalibratorReferencesDAO.ClearAll();
                    if (isRemove) RefreshReferenceQueue();
                }
            }
            catch (Exception exp)
            {
                ExceptionHelper.HandleException(exp);
            }
        }
        /// <summary>
        /// 下傳選中的標準件至校驗機
        /// </summary>
        private void DownloadReference()
        {
            #region 檢查是否能執行操作
            // A null result, meaning the user cancelled the warning, is passed on and stops in
            // DownloadAllReferenceList. No connect call is made on this path before the thread
            // starts.
            List<CalibratorReferenceInfo> downloadList = CreateDownloadReferenceList(ReferenceSelectedItems, (r) => r.DeviceID, (r) => r.SequenceNumber.ToString());
            #endregion

            DownloadAllReferenceList(downloadList);
        }
        /// <summary>
        /// 下傳所有標準件至校驗機
        /// </summary>
        private void DownloadAllReference()
        {
            #region 檢查是否能執行操作
            // Sends the whole queue, whatever is selected.
            List<CalibratorReferenceInfo> downloadList = CreateDownloadReferenceList(TodoReferenceList, (r) => r.DeviceID, (r) => r.SequenceNumber.ToString());
            #endregion

            DownloadAllReferenceList(downloadList);
        }
        /// <summary>
        /// 下傳清單上的任務至校驗機。
        /// </summary>
        private void DownloadAllReferenceList(List<CalibratorReferenceInfo> downloadList)
        {
            // Null means the user cancelled in CreateDownloadReferenceList. An empty list still
            // starts the thread.
            if (downloadList == null) return;
            //建立執行下傳的Thread
            Thread thread = new Thread(DownloadListedReference);
            thread.Name = "downloadReferenceThread";
            thread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start(downloadList);
        }
        /// <summary>
        /// 檢查欲傳送的任務列表是否有ERROR。
        /// </summary>
        /// <returns>是否已確定執行下載工作。</returns>
        private List<CalibratorReferenceInfo> CreateDownloadReferenceList<T>(IEnumerable<T> listedReference, Func<T, string> getReferenceId, Func<T, string> getSequenceNumber)
        {
            List<CalibratorReferenceInfo> downloadList = new List<CalibratorReferenceInfo>();
            List<string> labDeviceNotExist = new List<string>();
            List<string> taskNameEmpty = new List<string>();
            List<string> taskNameError = new List<string>();
            List<string> profileListEmpty = new List<string>();

            // Every lookup runs on the calling thread, so the database is queried before any
            // download thread starts.
            foreach (T item in listedReference)
            {
                string secNumber = getSequenceNumber(item);
                LabDevice labDevice = LabDeviceDAO.GetLabDeviceByDeviceID(getReferenceId(item));
                if (labDevice == null)
                {
                    labDeviceNotExist.Add(secNumber);
                }
                else
                {
                    CalibratorReferenceInfo task = new CalibratorReferenceInfo(labDevice);
                    downloadList.Add(task);
                }
            }

            bool reportWarning = false;
            StringBuilder showMsg = new StringBuilder();
            // Empty-value problems share one heading. Each category adds a line with its
            // comma-joined sequence numbers, and a blank line closes the block.
            if (labDeviceNotExist.Count > 0 || taskNameEmpty.Count > 0 || profileListEmpty.Count > 0)
            {
                reportWarning = true;
                showMsg.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EMPTYVALUEDOWNLOADWARNINGHEAD"));
                if (labDeviceNotExist.Count > 0)
                {
                    string uutNames = string.Join(",", labDeviceNotExist.ToArray());
                    string uutMsg = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EMPTYUUTWARNING"), uutNames);
                    showMsg.AppendLine(uutMsg);
                }
                if (taskNameEmpty.Count > 0)
                {
                    string testStep = GlobalParam.Instance.SelectedTaskNameNoSetting.Name;
                    string uutNames = string.Join(",", taskNameEmpty.ToArray());
                    string uutMsg = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EMPTYTASKNAMEWARNING"), testStep, uutNames);
                    showMsg.AppendLine(uutMsg);
                }
                if (profileListEmpty.Count > 0)
                {
                    string uutNames = string.Join(",", profileListEmpty.ToArray());
                    string uutMsg = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EMPTYPROFILEWARNING"), uutNames);
                    showMsg.AppendLine(uutMsg);
                }
                showMsg.AppendLine();
            }
            // Error-value problems get their own heading block, placed after the empty-value
            // block.
            if (taskNameError.Count > 0)
            {
                reportWarning = true;
                showMsg.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_ERRORVALUEDOWNLOADWARNINGHEAD"));
                if (taskNameError.Count > 0)
                {
                    string testStep = GlobalParam.Instance.SelectedTaskNameNoSetting.Name;
                    string uutNames = string.Join(",", taskNameError.ToArray());
                    string uutMsg = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_ERRORILLEGALTASKNAMEWARNING"), testStep, uutNames);
                    showMsg.AppendLine(uutMsg);
                }
                showMsg.AppendLine();
            }

            // The closing line is added only when something was reported. OK proceeds with the
            // found items only; any other answer sends nothing.
            if (reportWarning)
            {
                showMsg.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADWARNINGTAIL"));
                if (ACalMessageBox.WarningOkCancel(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), showMsg.ToString()) != MessageBoxResult.OK) return null;
            }
            return downloadList;
        }
        /// <summary>
        /// 下傳任務至校驗機。
        /// </summary>
        private void DownloadListedReference(object taskInfoListObject)
        {
            // Thread.Start delivers the argument as object, and this cast recovers the list the
            // caller built.
            List<CalibratorReferenceInfo> taskInfoList = taskInfoListObject as List<CalibratorReferenceInfo>;
            try
            {
                // IsDownloading feeds the CanDownload checks while the thread runs and is reset in
                // finally.
                IsDownloading = true;
                ITemperatureCalibrator dev = CalibratorDevice.CommInstance as ITemperatureCalibrator;
                // In list mode each reference is sent separately, so each row's status can be
                // updated after its own send. In saved mode the whole list goes through one
                // CreateReference call.
                if (!IsSendFromSavedList)
                {
                    // 逐筆下傳資料
                    for (int index = 0; index < taskInfoList.Count; index++)
                    {
                        var task = taskInfoList[index];
                        // SendReference takes the entry by ref, so the updated entry is written
                        // back into the list; the finally block reads its IsDownload.
                        dev.SendReference(ref task);
                        taskInfoList[index] = task;// 更新回去。
                        // The row is found by DeviceID on the UI thread. task is declared inside
                        // the loop body, so each queued update sees its own entry.
                        DispatcherInvoke(() =>
                        {
                            var labDevice = LabDevices.FirstOrDefault(u => u.Data.DeviceID == task.Reference.DeviceID);
                            if (labDevice != null)
                                labDevice.SendToCalibratorStatus = task.IsDownload;
                        });
                    }
                }
                else
                {
                    dev.CreateReference(ref taskInfoList);
                }
            }
            catch (Exception exp)
            {
                ExceptionHelper.HandleException(exp);
            }
            finally
            {
                // Runs whether or not sending threw, so the connection is closed and the outcome
                // reported either way. Entries not marked IsDownload count as failures.
                CalibratorDevice.CommInstance.Close();
                IsDownloading = false;
                List<CalibratorReferenceInfo> successList = new List<CalibratorReferenceInfo>();
                List<CalibratorReferenceInfo> failList = new List<CalibratorReferenceInfo>();
                // Starts as the current queue. After a successful removal it is replaced by a
                // freshly loaded, resequenced queue, so failed items are reported under the
                // numbers the reloaded grid will show.
                var reportTodoList = TodoReferenceList;
                foreach (var task in taskInfoList)
                {
					if (task.IsDownload) successList.Add(task); else failList.Add(task);
                }
                // In saved mode, sent entries are matched to queue items by DeviceID and deleted.
                // This step is skipped while a debugger is attached, leaving the queue intact.
                if (IsSendFromSavedList && !Debugger.IsAttached)//當Debugger有中斷時必需 暫時還原
                {
                    var successTodo = new ObservableCollection<MyCalibratorReferenceView>(TodoReferenceList.Where(todo => successList.Any(success => success.Reference.DeviceID == todo.DeviceID)));
                    bool isRemove = MyCalibratorReferencesDAO.RemoveItem(successTodo);
                    if (isRemove)
                    {
                        reportTodoList = MyCalibratorReferencesDAO.GetMyTestQueues();
                        SequencingService.SetCollectionSequence(reportTodoList);
                        // Reloads again on its own thread to update the bound list and the
                        // selection.
                        RefreshReferenceQueue();
                    }
                }
                //Show Error message
                int failCount = failList.Count();
                int successCount = successList.Count();
                StringBuilder downloadedMessage = new StringBuilder();
                // The failure count and the failed sequence numbers appear only when something
                // failed; the success count follows. For example, 3 sent with 1 failure gives a
                // fail count of 1, that item's number, a blank line, then a success count of 2.
                if (failCount > 0)
                {
                    string failCountString = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADFAILCOUNT"), failCount);
                    downloadedMessage.AppendLine(failCountString);
                    List<string> failIDs = new List<string>();
                    if (IsSendFromSavedList)
                    {
                        failIDs = reportTodoList.Where(todo => failList.Any(fail => fail.Reference.DeviceID == todo.DeviceID)).Select(todo => todo.SequenceNumber.ToString()).ToList();
                    }
                    else
                    {
                        // In list mode the failed numbers come from the LabDevices wrappers.
                        failIDs = LabDevices.Where(todo => failList.Any(fail => fail.Reference.DeviceID == todo.Data.DeviceID)).Select(todo => todo.Data.SequenceNumber.ToString()).ToList();
                    }
                    string failIDsMsg = string.Join(",", failIDs.ToArray());
                    string failSecString = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADFAILUNSUPPORTED"), failIDsMsg);
                    downloadedMessage.AppendLine(failSecString);
                    downloadedMessage.AppendLine();
                }
                string successCountString = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADSUCCESSCOUNT"), successCount);
                downloadedMessage.AppendLine(successCountString);
                // The message box goes through the dispatcher because this code runs on the
                // download thread.
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), downloadedMessage.ToString());
                });
            }
        }
        #endregion
    }
}
