/*
 * Lists the calibration records queued for a calibrator, filtered by the selected UUT type tree
 * node, and sends chosen records to the connected device. The constructor builds the commands and
 * the tree and selects its root, and the node setter then reloads the queue on a background
 * thread. Download commands turn the selected rows or the whole queue into CalibratorCalDataInfo
 * items, warning about records that are missing or still in calibration. A second background
 * thread imports the items into the device, removes the ones that succeeded from the queue and
 * reports the counts on the UI thread. Edit, remove and clear act on the current selection and
 * refresh the queue after they succeed.
 */
using Cal2.Core.Services;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Interfaces.Extends;
using Cal2.DomainModel;
using Cal2.DomainModel.CalibratorTask;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.CalibratorBase
{
    public class SendRecordToCalibratorViewModel : SendToCalibratorViewModelBase
    {
        #region Properties


        /// <summary>
        /// Backing field for IsSupportSendRecord, set only through that property so change
        /// notification fires.
        /// </summary>
        private bool _IsSupportSendRecord;
        /// <summary>
        /// Reports SendRecord as the capability this view model handles, whatever device is
        /// connected.
        /// </summary>
        public override CalibratorCapabilities CurrentCapabilitie
        {
            get { return CalibratorCapabilities.SendRecord; }
        }

        /// <summary>
        /// Supplied by the host; EditCalData passes it the built record and the located
        /// data-processor view model, and a true result triggers a queue refresh. While it is null,
        /// editing stops after the record is built.
        /// </summary>
        public Func<CalibrationRecord, object, bool> EditRecordAction { get; set; }

        public bool IsSupportSendRecord
        {
            get { return _IsSupportSendRecord; }
            set { SetPropertyValue(ref _IsSupportSendRecord, value, () => IsSupportSendRecord); }
        }

        /// <summary>
        /// Support is true only when a device is present, its model is known and that model lists
        /// SendRecord; any other case gives false.
        /// </summary>
        public override void CheckCalibratorCapabilities()
        {
            if (CalibratorDevice != null && !CalibratorDevice.CalibratorModel.IsUnknown())
            {
                IsSupportSendRecord = CalibratorDevice.CalibratorModel.HasCapabilities(CalibratorCapabilities.SendRecord);
            }
            else
            {
                IsSupportSendRecord = false;
            }
        }

        public IDelegateCommand DownloadCalDataCommand { get; private set; }

        public IDelegateCommand DownloadAllCalDataCommand { get; private set; }

        public IDelegateCommand EditCalDataCommand { get; private set; }

        public IDelegateCommand RemoveCalDataCommand { get; private set; }
        
        public IDelegateCommand ClearCalDataCommand { get; private set; }
        
        public IDelegateCommand DoubleEditCalDataCommand { get; private set; }

        public IDelegateCommand RefreshCalDataCommand { get; private set; }

        public IDelegateCommand CalDataSelectionChangedCommand { get; private set; }

        public IDelegateCommand OnSelectedCalDataUUTTypeNodeChangedCommand { get; private set; }

        /// <summary>
        /// Guards edit, remove and clear; it checks only the single selected row, while remove
        /// works on the whole multi-selection.
        /// </summary>
        public bool CanEditCalData
        {
            get
            {
                return SelectedTodoCalData != null;
            }
        }

        private ObservableCollection<TreeViewNode> _CalDataUUTTypeNodeList;
        public ObservableCollection<TreeViewNode> CalDataUUTTypeNodeList
        {
            get { return _CalDataUUTTypeNodeList; }
            set { SetPropertyValue(ref _CalDataUUTTypeNodeList, value, "CalDataUUTTypeNodeList"); }
        }

        private TreeViewNode _SelectedCalDataUUTTypeNode;
        public TreeViewNode SelectedCalDataUUTTypeNode
        {
            get { return _SelectedCalDataUUTTypeNode; }
            set
            {
                // The queue reloads only when the setter reports a changed value and the global
                // setting shows the calibrator data buttons.
                if (SetPropertyValue(ref _SelectedCalDataUUTTypeNode, value, "SelectedCalDataUUTTypeNode"))
                {
                    if (GlobalParam.Instance.IsShowCalDataCalibratorButton)
                        RefreshCalDataQueue();
                }
            }
        }

        private ObservableCollection<MyCalibratorCalDataView> _TodoCalDataList;

        public ObservableCollection<MyCalibratorCalDataView> TodoCalDataList
        {
            get { return _TodoCalDataList; }
            set { SetPropertyValue(ref _TodoCalDataList, value, "TodoCalDataList"); }
        }

        /// <summary>
        /// The grid's multi-selection, rebuilt by CalDataSelectionChanged and reset to one row by
        /// each refresh; DownloadCalData and RemoveCalData read it.
        /// </summary>
        private ObservableCollection<MyCalibratorCalDataView> _CalDataSelectedItems;
        public ObservableCollection<MyCalibratorCalDataView> CalDataSelectedItems
        {
            get { return _CalDataSelectedItems; }
            set { SetPropertyValue(ref _CalDataSelectedItems, value, "CalDataSelectedItems"); }
        }


        private MyCalibratorCalDataView _SelectedTodoCalData;
        public MyCalibratorCalDataView SelectedTodoCalData
        {
            get { return _SelectedTodoCalData; }
            set { SetPropertyValue(ref _SelectedTodoCalData, value, "SelectedTodoCalData"); }
        }
        #endregion
       
        /// <summary>
        /// Selected-row download needs no download in progress, at least one selected row, an open
        /// communication instance and a device version that is not too low.
        /// </summary>
        public bool CanDownloadCalData
        {
            get
            {
                return !IsDownloading && CalDataSelectedItems != null
                    && CalDataSelectedItems.Count > 0
                    && CalibratorDevice != null
                    && CalibratorDevice.CommInstance != null
                    && !IsDeviceVersionTooLow;
            }
        }
        /// <summary>
        /// Same as CanDownloadCalData but checks the whole queue instead of the selection.
        /// </summary>
        public bool CanDownloadAllCalData
        {
            get
            {
                return !IsDownloading && TodoCalDataList != null
                    && TodoCalDataList.Count > 0
                    && CalibratorDevice != null
                    && CalibratorDevice.CommInstance != null
                    && !IsDeviceVersionTooLow;
            }
        }



        /// <summary>initialization
        /// </summary>
        public SendRecordToCalibratorViewModel(ScanedCalibrators calibrator)
            : base(calibrator)
        {         
            // The can-execute lambdas read the properties at query time, so the buttons follow
            // IsDownloading and the lists without extra wiring.
            DownloadCalDataCommand = new DelegateCommand(DownloadCalData, () => CanDownloadCalData);
            DownloadAllCalDataCommand = new DelegateCommand(DownloadAllCalData, () => CanDownloadAllCalData);

            OnSelectedCalDataUUTTypeNodeChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnSelectedCalDataUUTTypeNodeChanged);
            CalDataSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(CalDataSelectionChanged);
            DoubleEditCalDataCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditCalData);
            RefreshCalDataCommand = new DelegateCommand(RefreshCalDataQueue);
            EditCalDataCommand = new DelegateCommand(EditCalData, () => CanEditCalData);
            RemoveCalDataCommand = new DelegateCommand(RemoveCalData, () => CanEditCalData);
            ClearCalDataCommand = new DelegateCommand(ClearCalData, () => CanEditCalData);

            // Selecting the root below goes through the SelectedCalDataUUTTypeNode setter, which
            // can start the first queue load.
            CalDataUUTTypeNodeList = UUTTypeTreeViewHelper.GetCalibratorCalDataUUTTypeNodeList();

            if (CalDataUUTTypeNodeList != null && CalDataUUTTypeNodeList.Count > 0)
            {
                SelectedCalDataUUTTypeNode = UUTTypeTreeViewHelper.SelectAndFullyRecursiveExpandUUTTypeRootNode(CalDataUUTTypeNodeList);
            }          
        }

        /// <summary>
        /// Loads the queue for the selected node off the UI thread, then on the dispatcher
        /// renumbers the rows and restores the previous selection by DataID. If the old DataID is
        /// gone, or nothing was selected, the first row is chosen; for example a prior selection
        /// "A" missing from the new list selects row 0. The multi-selection is reset to that one
        /// row.
        /// </summary>
        private void RefreshCalDataQueue()
        {
            Thread th = new Thread(() =>
            {
                TodoCalDataList = MyCalibratorCalDataDAO.GetMyTestQueues(SelectedCalDataUUTTypeNode);
                // The ID is captured before the dispatcher call; an empty string marks that
                // nothing was selected.
                String selectedID = SelectedTodoCalData != null ? SelectedTodoCalData.DataID : "";

                base.DispatcherInvoke(() =>
                {
                    SequencingService.SetCollectionSequence<MyCalibratorCalDataView>(TodoCalDataList);

                    if (TodoCalDataList != null && TodoCalDataList.Count > 0)
                    {
                        MyCalibratorCalDataView selTodoSource = null;
                        if (!selectedID.Equals(""))
                            selTodoSource = TodoCalDataList.FirstOrDefault(t => t.DataID.Equals(selectedID));

                        SelectedTodoCalData = selTodoSource == null ? TodoCalDataList[0] : selTodoSource;
                        CalDataSelectedItems = new ObservableCollection<MyCalibratorCalDataView>() { SelectedTodoCalData };
                    }
                    else
                    {
                        // With an empty queue the single selection is cleared, which disables
                        // edit, remove and clear.
                        SelectedTodoCalData = null;
                    }
                });
            });
            th.IsBackground = true;
            // Gives the worker thread the UI culture so any localized text it produces matches the
            // interface.
            LanguageHelper.Instance.SetNonUIThreadCulture(th);
            th.Start();
        }

        /// <summary>
        /// Copies every selected grid row into a new collection on each change; the event source is
        /// expected to be the DataGrid.
        /// </summary>
        private void CalDataSelectionChanged(SelectionChangedEventArgs e)
        {
            CalDataSelectedItems = new ObservableCollection<MyCalibratorCalDataView>();
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                CalDataSelectedItems.Add((MyCalibratorCalDataView)(e.Source as DataGrid).SelectedItems[i]);
            }
        }

        /// <summary>
        /// Uses only the first selected row. It finds the UUT profile's data program name and
        /// resolves a view model by that name, returning silently when the name is empty or cannot
        /// be resolved. Only pressure-instrument records go on to load their calibration data,
        /// build a record and call EditRecordAction. Any exception is passed to ExceptionHelper.
        /// </summary>
        private void EditCalData()
        {
            try
            {
                UUTConfiguration currUutcfg = UUTProfileDAO.GetUUTProfile(CalDataSelectedItems[0].UUTConfigurationID);
                String dataProcessor = currUutcfg.DataProcessorDefinition.DataProgram;
                if (string.IsNullOrEmpty(dataProcessor)) return;

                object vm = null;
                if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataProcessor, out vm)) return;

                if (CalDataSelectedItems[0].UUTClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS)
                {
                    CalibrationData calData = CalibrationDataDAO.GetCalibrationDataByDataID(CalDataSelectedItems[0].DataID);
                    CalibrationRecord curRecord = CalibrationDataDAO.CreateCalibrationRecord(calData);

                    if(EditRecordAction != null)
                    {
                        if (EditRecordAction(curRecord, vm))
                        {
                            RefreshCalDataQueue();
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
        /// A double click on the scroll viewer or a column header is swallowed without editing; a
        /// double click elsewhere edits only when a row is selected. The event is marked handled in
        /// both branches.
        /// </summary>
        public void DoubleEditCalData(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is ScrollViewer
                || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else
            {
                if (SelectedTodoCalData != null)
                {
                    EditCalData();
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// After a Yes confirmation, removes every row in CalDataSelectedItems, not just the single
        /// selected one, and refreshes only if the removal reports success.
        /// </summary>
        private void RemoveCalData()
        {
            try
            {
                // Confirm
                MessageBoxResult quesResult = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE"));
                if (quesResult != MessageBoxResult.Yes) return;

                bool removeState = MyCalibratorCalDataDAO.RemoveItem(CalDataSelectedItems);
                if (removeState)
                    RefreshCalDataQueue();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Clears the whole queue for the selected tree node after a Yes confirmation, then
        /// refreshes on success.
        /// </summary>
        private void ClearCalData()
        {
            try
            {
                MessageBoxResult quesResult = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_DELETEALLMESSAGE"));
                if (quesResult != MessageBoxResult.Yes) return;

                bool clearState = MyCalibratorCalDataDAO.ClearAll(SelectedCalDataUUTTypeNode);
                if (clearState)
                    RefreshCalDataQueue();

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        
        /// <summary>
        /// Downloads only the rows selected in the grid.
        /// </summary>
        private void DownloadCalData()
        {
            List<CalibratorCalDataInfo> downloadList = CreateDownloadCalDataList(CalDataSelectedItems);
            DownloadAllCalDataList(downloadList);
        }

        /// <summary>
        /// Downloads every row in the current queue.
        /// </summary>
        private void DownloadAllCalData()
        {
            List<CalibratorCalDataInfo> downloadList = CreateDownloadCalDataList(TodoCalDataList);
            DownloadAllCalDataList(downloadList);
        }

        /// <summary>
        /// A null list means the user cancelled the warning, so no thread starts; otherwise the
        /// list is passed as the thread's start argument.
        /// </summary>
        private void DownloadAllCalDataList(List<CalibratorCalDataInfo> downloadList)
        {
            if (downloadList == null) return;

            Thread th = new Thread(DownloadListedCalDatas);
            th.Name = "downloadCalDataThread";
            th.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(th);
            th.Start(downloadList);
        }

        /// <summary>
        /// Sorts rows into three groups: rows with no calibration data, rows still in calibration,
        /// and rows to download. For example three rows, where sequence 2 has no data and
        /// certificate C1 is in calibration, give a one-item list and a warning naming 2 and [C1].
        /// Cancelling the warning returns null. An empty input gives an empty list and no warning.
        /// </summary>
        private List<CalibratorCalDataInfo> CreateDownloadCalDataList(ObservableCollection<MyCalibratorCalDataView> listedRecords)
        {
            List<MyCalibratorCalDataView> nullRecordItems = new List<MyCalibratorCalDataView>();
            List<MyCalibratorCalDataView> incalibrationItems = new List<MyCalibratorCalDataView>();
            List<CalibratorCalDataInfo> downloadList = new List<CalibratorCalDataInfo>();

            String taskNamePropertyName = GetTaskNamePropertyName();

            foreach (MyCalibratorCalDataView todo in listedRecords)
            {
                CalibrationData calData = CalibrationDataDAO.GetCalibrationDataByDataID(todo.DataID);
                if (calData == null)
                {
                    nullRecordItems.Add(todo);
                    continue;
                }

                // Records still being calibrated are held back from the device, though they appear
                // in the warning.
                if (calData.TestResultStatus == CalibrationRecordTestItemStatus.InCalibration)
                {
                    incalibrationItems.Add(todo);
                    continue;
                }

                CalibratorCalDataInfo taskInfo = new CalibratorCalDataInfo(calData);

                downloadList.Add(taskInfo);
            }

            //存在空UUT记录或进行中记录，提示确认下载              
            Boolean warningFlag = false;
            StringBuilder warningMsg = new StringBuilder();
            if (nullRecordItems.Count > 0
                || incalibrationItems.Count > 0
                )
            {
                warningFlag = true;
                warningMsg.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EMPTYVALUEDOWNLOADWARNINGHEAD_RECORD"));

                if (nullRecordItems.Count > 0)
                {
                    // Missing records are identified by their sequence numbers in the grid because
                    // they have no calibration data to name them.
                    IEnumerable<String> nullItemIDs = nullRecordItems.Select(nullItem => nullItem.SequenceNumber.ToString());
                    String nullItemIDStrs = String.Join(",", nullItemIDs);
                    String nullItemWarningMsg = String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EMPTYUUTWARNING_RECORD"), nullItemIDStrs);
                    warningMsg.AppendLine(nullItemWarningMsg);
                }
                warningMsg.AppendLine();
                if (incalibrationItems.Count > 0)
                {
                    IEnumerable<String> incalibrationItemIDs = incalibrationItems.Select(incalivrationItem => incalivrationItem.CertNo);
                    // In-calibration records are listed by certificate number, each bracketed, for
                    // example "[C1],[C2]".
                    String incalibrationItemIDStrs = "[" + String.Join("],[", incalibrationItemIDs) + "]";
                    String incalibrationItemWarningMsg = incalibrationItemIDStrs;
                    warningMsg.AppendLine(incalibrationItemWarningMsg);
                }
                warningMsg.AppendLine();
                warningMsg.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADWARNINGTAIL_RECORD"));
            }

            if (warningFlag)
            {
                MessageBoxResult result = ACalMessageBox.WarningOkCancel(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), warningMsg.ToString());
                // Any answer other than OK cancels the whole download, including the valid items.
                if (result != MessageBoxResult.OK) return null;
            }

            return downloadList;
        }

        /// <summary>
        /// Runs on the download thread. IsDownloading disables both download commands while the
        /// device imports the list. ImportRecords takes the list by ref and sets each item's
        /// IsDownload flag, which alone decides success or failure here.
        /// </summary>
        private void DownloadListedCalDatas(object taskInfoListObject)
        {
            List<CalibratorCalDataInfo> downloadingList = taskInfoListObject as List<CalibratorCalDataInfo>;
            try
            {
                IsDownloading = true;

                ICalibratorTask dev = CalibratorDevice.CommInstance as ICalibratorTask;
                dev.ImportRecords(ref downloadingList);

                CalibratorDevice.CommInstance.Close();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            finally
            {
                // The finally block resets the flag and always builds and shows the report, even
                // when the import throws.
                IsDownloading = false;

                List<CalibratorCalDataInfo> successList = new List<CalibratorCalDataInfo>();
                List<CalibratorCalDataInfo> failList = new List<CalibratorCalDataInfo>();
                // The failure report maps DataIDs to sequence numbers in this list; after a
                // successful removal it is replaced by a reloaded, renumbered queue so the numbers
                // match what the grid will show.
                var reportTodoList = TodoCalDataList;
                foreach (CalibratorCalDataInfo nextItem in downloadingList)
                {
                    if (nextItem.IsDownload) successList.Add(nextItem);
                    else failList.Add(nextItem);
                }

                // Downloaded rows are removed from the queue only when no debugger is attached, so
                // while debugging they stay queued and can be sent again.
                if (!Debugger.IsAttached)
                {  
                    // Rows are matched to successful downloads by DataID.
                    ObservableCollection<MyCalibratorCalDataView> delItems = new ObservableCollection<MyCalibratorCalDataView>(TodoCalDataList.Where(todo => successList.Any(success => success.CalData.DataID == todo.DataID)));
                    bool delRet = MyCalibratorCalDataDAO.RemoveItem(delItems);
                    if (delRet)
                    {
                        reportTodoList = MyCalibratorCalDataDAO.GetMyTestQueues(SelectedCalDataUUTTypeNode);
                        SequencingService.SetCollectionSequence<MyCalibratorCalDataView>(reportTodoList);
                        RefreshCalDataQueue();
                    }
                }

                //统计下载成功和失败数
                int failCount = failList.Count();
                int successCount = successList.Count();
                StringBuilder downloadedMessage = new StringBuilder();
                if (failCount > 0)
                {
                    String failCountStr = String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADFAILCOUNT"), failCount);
                    downloadedMessage.AppendLine(failCountStr);
                    // Failed items are reported by sequence number, matched through DataID against
                    // reportTodoList.
                    IEnumerable<String> failItemsSequences = reportTodoList
                           .Where(todo => failList.Any((fail => fail.CalData.DataID == todo.DataID)))
                           .Select(todo => todo.SequenceNumber.ToString());
                    String failIDStrs = String.Join(",", failItemsSequences);
                    String failItemsMessage = String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADFAILUNSUPPORTED"), failIDStrs);
                    downloadedMessage.AppendLine(failItemsMessage);
                    downloadedMessage.AppendLine();
                }
                String successCountMessage = String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADSUCCESSCOUNT"), successCount);
                downloadedMessage.AppendLine(successCountMessage);

                // The summary box is shown through the dispatcher because this code runs on the
                // download thread.
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), downloadedMessage.ToString());
                }));
            }
        }

        /// <summary>
        /// Forwards the tree's new selection to the property; a value that is not a TreeViewNode
        /// becomes null, and the setter then decides whether to reload.
        /// </summary>
        private void OnSelectedCalDataUUTTypeNodeChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedCalDataUUTTypeNode = e.NewValue as Cal2.Wpf.CommonResx.Treeview.TreeViewNode;
        }

        /// <summary>
        /// Maps the global task-name setting to a record property name by comparing setting IDs in
        /// turn, returning "FactoryNo" when no ID matches.
        /// </summary>
        private static string GetTaskNamePropertyName()
        {
            string taskNamePropertyName = "FactoryNo";
            int currentTaskSettingValue = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
            if (currentTaskSettingValue.Equals(GlobalParam.Instance.FactoryNoSetting.ID))
                taskNamePropertyName = "FactoryNo";
            else if (currentTaskSettingValue.Equals(GlobalParam.Instance.SampleNoSetting.ID))
                taskNamePropertyName = "SampleNo";
            else if (currentTaskSettingValue.Equals(GlobalParam.Instance.ConsignationNoSetting.ID))
                taskNamePropertyName = "ConsignationNo";
            else if (currentTaskSettingValue.Equals(GlobalParam.Instance.ReserveNoOneSetting.ID))
                taskNamePropertyName = "ReserveNoOne";
            else if (currentTaskSettingValue.Equals(GlobalParam.Instance.ReserveNoTwoSetting.ID))
                taskNamePropertyName = "ReserveNoTwo";
            else if (currentTaskSettingValue.Equals(GlobalParam.Instance.DUTNoSetting.ID))
                taskNamePropertyName = "DUTNo";
            return taskNamePropertyName;
        }
    }
}
