/*
 * Lets the user list and filter lab-device calibration schedules, see the instruments of the
 * selected schedule, create, edit and delete schedules, remove instruments, and export a schedule
 * to a spreadsheet. Search runs on a background thread: it copies the filter properties, loads
 * schedules from LabDeviceScheduleDAO, passes them through SequencingService, then picks a
 * selected row on the dispatcher. A grid selection change rebuilds the multi-selection collection
 * and reloads that schedule's instruments through RefreshLabDevice. The editor dialogs go through
 * the imported IUIVisualizer. After a confirmed change, Refresh is called with the affected
 * ScheduleID so that row is selected again, and a system log entry is written when logging is
 * switched on. Authority flags set in SetAuthoritys gate the UI and also the edit path, and a
 * navigation message resets the filters and reloads.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Cal2.DataAccess.Config;
using System.ComponentModel.Composition;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Windows.Input;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Windows.Services;
using Cal2.SpreadSheet.CertificateTemplate;
using CalroLix;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Common;
using Cal2.Core.Services;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    using NPOIValue = Cal2.SpreadSheet.CertificateTemplate.NPOIValue;
    /// <summary>
    /// Holds two linked lists, schedules and the instruments of the selected schedule: every
    /// schedule selection change reloads the instrument list, and the export reads that instrument
    /// list.
    /// </summary>
    [ExportViewModel("Cal2LabDeviceModuleScheduleVM")]
    public class LabDeviceCalScheduleViewModel : ModuleViewModel
    {
        /// <summary>
        /// Localized captions are looked up once, when the view model is constructed. A later
        /// language change is not reflected until a new instance is created. The schedule-level
        /// captions prefix the header cells written by ExportUUTSchedule.
        /// </summary>
        private string ScheduleID_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID");
        private string ScheduleNo_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_NO");
        private string ScheduleName_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_NAME");
        private string ScheduleBeginDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_BEGINDATE");
        private string ScheduleEndDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_ENDDATE");
        private string ScheduleStatus_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_STATUS");
        private string Summary_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_SUMMARY");
        private string Remark_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_REMARK");

        /// <summary>
        /// Captions for the exported instrument table. They serve as DataTable column names and as
        /// sheet titles, so their order in the columns array must match the order of values in
        /// GetData.
        /// </summary>
        private string ID_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID");
        private string Name_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEVICENAME");
        private string Model_Excel = LanguageHelper.Instance.GetString("LANG_UUT_MODEL");
        private string DeviceType_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEVICETYPE");
        private string DeviceCategory_Excel = LanguageHelper.Instance.GetString("LANG_UUT_MANAGEMENTCATEGORY");
        private string DeviceNo_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEVICENO");
        private string FactoryNo_Excel = LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_SERIALNUMBER_LABDEVICENO");
        private string IsCalibrationCycle_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ISCALIBRATIONCYCLE");
        private string CertNo_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CERTNO");
        private string CalibrationCycle_Excel = LanguageHelper.Instance.GetString("LANG_DATETIME_CALIBRATIONVERIFICATIONCYCLE");
        private string Manufacture_Excel = LanguageHelper.Instance.GetString("LANG_UUT_MANUFACTURER");
        private string CalDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_VER_CALDATE");
        private string DueDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DUEDATE");
        private string CalFinishStatus_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_VERIFICATION_CALFINISHSTATUS");
        private string CalFinishDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_VER_CALFINISHDATE");
        private string CreateDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CREATEDATE");
        private string UpdateDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UPDATEDATE");
        private string Operator_Excel = LanguageHelper.Instance.GetString("LANG_PERSON_OPERATOR");

        /// <summary>
        /// Field import filled by the composition container after the constructor has run. It is
        /// only used by the dialog methods, not by the Refresh call the constructor makes.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        #region Public Properties
        /// <summary>
        /// Commands bound by the view. Several take a CanExecute lambda built from CanEdit or
        /// CanEditInstrument.
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand OpenSearchFlyoutCommand { get; private set; }        
        public IDelegateCommand SearchCommand { get; private set; }
        public IDelegateCommand ResetSearchCommand { get; private set; }
        public IDelegateCommand NewLabDeviceScheduleCommand { get; private set; }
        public IDelegateCommand EditLabDeviceScheduleCommand { get; private set; }
        public IDelegateCommand DoubleEditLabDeviceScheduleCommand { get; private set; }
        public IDelegateCommand DeleteLabDeviceScheduleCommand { get; private set; }
        public IDelegateCommand ExportLabDeviceScheduleCommand { get; private set; }
        public IDelegateCommand LabDeviceScheduleSelectionChangedCommand { get; private set; }
        public IDelegateCommand RefreshLabDeviceCommand { get; private set; }
        public IDelegateCommand AddLabDeviceScheduleInstrumentCommand { get; private set; }
        public IDelegateCommand DeleteLabDeviceScheduleInstrumentCommand { get; private set; }
        public IDelegateCommand DeleteAllLabDeviceScheduleInstrumentCommand { get; private set; }
        public IDelegateCommand InstrumentSelectionChangedCommand { get; private set; }

        /// <summary>
        /// True when at least one schedule is listed, whether or not any row is selected. Edit,
        /// delete, export and instrument refresh depend on it.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                return LabDeviceScheduleList != null && LabDeviceScheduleList.Count > 0;
            }
        }

        /// <summary>
        /// True when the selected schedule has at least one instrument loaded. It gates the two
        /// instrument-delete commands.
        /// </summary>
        public bool CanEditInstrument
        {
            get
            {
                return LabDeviceInstrumentList != null && LabDeviceInstrumentList.Count > 0;
            }
        }

        /// <summary>
        /// Replaced as a whole by Search on its worker thread, never edited in place here.
        /// </summary>
        private ObservableCollection<LabDeviceSchedule> _LabDeviceScheduleList;
        public ObservableCollection<LabDeviceSchedule> LabDeviceScheduleList
        {
            get
            {
                return _LabDeviceScheduleList;
            }
            set
            {
                SetPropertyValue(ref _LabDeviceScheduleList, value, () => LabDeviceScheduleList);               
            }
        }

        /// <summary>
        /// Single selection bound to the grid. Search and the dialog methods use its ScheduleID to
        /// keep or restore the selection.
        /// </summary>
        private LabDeviceSchedule _LabDeviceScheduleSelectedItem;
        public LabDeviceSchedule LabDeviceScheduleSelectedItem
        {
            get
            {
                return _LabDeviceScheduleSelectedItem;
            }
            set
            {
                SetPropertyValue(ref _LabDeviceScheduleSelectedItem, value, () => LabDeviceScheduleSelectedItem);
            }
        }

        private ObservableCollection<LabDeviceSchedule> _LabDeviceScheduleSelectedItems;
        /// <summary>
        /// Assigned without SetPropertyValue. It is rebuilt by LabDeviceScheduleSelectionChanged
        /// and reset by Search, and DeleteLabDeviceSchedule deletes exactly what it holds.
        /// </summary>
        public ObservableCollection<LabDeviceSchedule> LabDeviceScheduleSelectedItems
        {
            get { return _LabDeviceScheduleSelectedItems; }
            set
            {
                _LabDeviceScheduleSelectedItems = value;                
            }
        }

        /// <summary>
        /// Instruments of LabDeviceScheduleSelectedItem, reloaded synchronously by RefreshLabDevice
        /// and read by GetData during export.
        /// </summary>
        private ObservableCollection<LabDeviceScheduleDetailDataView> _LabDeviceInstrumentList;
        public ObservableCollection<LabDeviceScheduleDetailDataView> LabDeviceInstrumentList
        {
            get
            {
                return _LabDeviceInstrumentList;
            }
            set
            {
                SetPropertyValue(ref _LabDeviceInstrumentList, value, () => LabDeviceInstrumentList);
            }
        }

        private LabDeviceScheduleDetailDataView _LabDeviceInstrumentSelectedItem;
        public LabDeviceScheduleDetailDataView LabDeviceInstrumentSelectedItem
        {
            get
            {
                return _LabDeviceInstrumentSelectedItem;
            }
            set
            {
                SetPropertyValue(ref _LabDeviceInstrumentSelectedItem, value, () => LabDeviceInstrumentSelectedItem);
            }
        }

        private ObservableCollection<LabDeviceScheduleDetailDataView> _LabDeviceInstrumentSelectedItems;
        /// <summary>
        /// The multi-selection the instrument delete acts on. Like the schedule counterpart, it is
        /// replaced rather than changed item by item.
        /// </summary>
        public ObservableCollection<LabDeviceScheduleDetailDataView> LabDeviceInstrumentSelectedItems
        {
            get { return _LabDeviceInstrumentSelectedItems; }
            set
            {
                _LabDeviceInstrumentSelectedItems = value;
            }
        }


        /// <summary>
        /// Toggled by OpenSearchFlyoutCommand and forced closed by HandleMessage on navigation.
        /// </summary>
        private bool _OpenSearchFlyout;
        public bool OpenSearchFlyout
        {
            get
            {
                return _OpenSearchFlyout;
            }
            set
            {
                SetPropertyValue(ref _OpenSearchFlyout, value, () => OpenSearchFlyout);                
            }
        }

        /// <summary>
        /// Text filters handed to the DAO unchanged; ResetSearch clears them to empty strings.
        /// </summary>
        private string _ScheduleNoValue;
        public string ScheduleNoValue
        {
            get
            {
                return _ScheduleNoValue;
            }
            set
            {
                SetPropertyValue(ref _ScheduleNoValue, value, () => ScheduleNoValue);                
            }
        }

        private string _NameValue;
        public string NameValue
        {
            get
            {
                return _NameValue;
            }
            set
            {
                SetPropertyValue(ref _NameValue, value, () => NameValue);                
            }
        }

        /// <summary>
        /// The three status filters are passed to GetDataByCondition. Draft and open start checked
        /// and closed starts unchecked, both here in the constructor and in ResetSearch.
        /// </summary>
        private bool _IsDraftChecked;
        public bool IsDraftChecked
        {
            get { return _IsDraftChecked; }
            set
            {
                SetPropertyValue(ref _IsDraftChecked, value, () => IsDraftChecked);
            }
        }

        private bool _IsOpenChecked;
        public bool IsOpenChecked
        {
            get { return _IsOpenChecked; }
            set
            {
                SetPropertyValue(ref _IsOpenChecked, value, () => IsOpenChecked);
            }
        }

        private bool _IsCloseChecked;
        public bool IsCloseChecked
        {
            get { return _IsCloseChecked; }
            set
            {
                SetPropertyValue(ref _IsCloseChecked, value, () => IsCloseChecked);
            }
        }

        /// <summary>
        /// Options come from DateTypeHelper.GetDateTypeForSchedule, and the chosen index is passed
        /// to the DAO as DateTypeIndex.
        /// </summary>
        List<string> _DateSelectedList;
        public List<string> DateSelectedList
        {
            get
            {
                return _DateSelectedList;
            }
            set
            {
                SetPropertyValue(ref _DateSelectedList, value, () => DateSelectedList);
            }
        }

        int _DateSelectedIndex;
        public int DateSelectedIndex
        {
            get
            {
                return _DateSelectedIndex;
            }
            set
            {
                // Index 0 disables the date pickers and any other index enables them. For example,
                // choosing index 2 sets DatePickerEnable to true before the index itself is
                // stored.
                if (value == 0) DatePickerEnable = false;
                else DatePickerEnable = true;
                SetPropertyValue(ref _DateSelectedIndex, value, () => DateSelectedIndex);
            }
        }

        bool _DatePickerEnable;
        public bool DatePickerEnable
        {
            get
            {
                return _DatePickerEnable;
            }
            set
            {
                SetPropertyValue(ref _DatePickerEnable, value, () => DatePickerEnable);
            }
        }

        /// <summary>
        /// Both bounds default to the moment of construction; Search uses only their date parts.
        /// </summary>
        DateTime _DatePickerLow = DateTime.Now;
        public DateTime DatePickerLow
        {
            get
            {
                return _DatePickerLow;
            }
            set
            {
                SetPropertyValue(ref _DatePickerLow, value, () => DatePickerLow);
            }
        }

        DateTime _DatePickerTop = DateTime.Now;
        public DateTime DatePickerTop
        {
            get
            {
                return _DatePickerTop;
            }
            set
            {
                SetPropertyValue(ref _DatePickerTop, value, () => DatePickerTop);
            }
        }
        #endregion


        /// <summary>
        /// Commands and filter defaults are set before the closing Refresh, because the background
        /// search copies the filter values as soon as its thread starts.
        /// </summary>
        public LabDeviceCalScheduleViewModel()
        {
            RefreshCommand = new DelegateCommand(Refresh);
            OpenSearchFlyoutCommand = new DelegateCommand(() => { OpenSearchFlyout = !OpenSearchFlyout; });
            SearchCommand = new DelegateCommand(Search);
            ResetSearchCommand = new DelegateCommand(ResetSearch);
            NewLabDeviceScheduleCommand = new DelegateCommand(NewLabDeviceSchedule);
            EditLabDeviceScheduleCommand = new DelegateCommand(EditLabDeviceSchedule, () => CanEdit);
            DeleteLabDeviceScheduleCommand = new DelegateCommand(DeleteLabDeviceSchedule, () => CanEdit);
            ExportLabDeviceScheduleCommand = new DelegateCommand(ExportUUTSchedule, () => CanEdit);
            // Double-click receives the raw mouse arguments so it can ignore clicks on the
            // scrollbar or column header.
            DoubleEditLabDeviceScheduleCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditLabDeviceSchedule);
            // The grid's multi-selection is only available from the event source, so this command
            // takes the SelectionChangedEventArgs.
            LabDeviceScheduleSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(LabDeviceScheduleSelectionChanged);
            RefreshLabDeviceCommand = new DelegateCommand(RefreshLabDevice, () => CanEdit);
            AddLabDeviceScheduleInstrumentCommand = new DelegateCommand(AddLabDeviceInstrument);
            DeleteLabDeviceScheduleInstrumentCommand = new DelegateCommand(DeleteLabDeviceInstrument, () => CanEditInstrument);
            DeleteAllLabDeviceScheduleInstrumentCommand = new DelegateCommand(DeleteAllLabDeviceInstrument, () => CanEditInstrument);
            InstrumentSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(InstrumentSelectionChanged);
            // These must be set before Refresh below, since its search reads them as the initial
            // filter.
            IsDraftChecked = IsOpenChecked = true;
            IsCloseChecked = false;
            DateSelectedList = DateTypeHelper.GetDateTypeForSchedule();
            Refresh();
        }

        /// <summary>
        /// Keeps the current row selected across a reload by passing its ScheduleID. With no
        /// selection, it passes an empty ID, and the first row is selected.
        /// </summary>
        public void Refresh()
        {
            if (LabDeviceScheduleSelectedItem == null)
                Refresh("");
            else
                Refresh(LabDeviceScheduleSelectedItem.ScheduleID);
        }

        public void Refresh(string selectedID)
        {
            Search(selectedID);
        }

        public void Search()
        {
            Search("");
        }

        /// <summary>
        /// Returns right away, and the load finishes later on a background thread. selectedID names
        /// the schedule to select afterwards; an empty ID or one not found falls back to the first
        /// row.
        /// </summary>
        public void Search(string selectedID)
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    // Set on the worker thread and cleared in finally, so the busy state ends even
                    // when the DAO throws.
                    IsWaittingStatus = true;
                    // The filters are copied into locals at the start, so edits made while the
                    // query runs do not mix into this search.
                    string ScheduleNo = ScheduleNoValue;
                    string Name = NameValue;
                    bool IsDraft = IsDraftChecked;
                    bool IsOpen = IsOpenChecked;
                    bool IsClose = IsCloseChecked;
                    int DateTypeIndex = DateSelectedIndex;
                    DateTime Low = DatePickerLow.Date;
                    // Low is truncated to midnight of its own day, and Top is moved to midnight of
                    // the following day. Picking the same day in both pickers therefore gives a
                    // 24-hour span covering that whole day.
                    DateTime Top = DatePickerTop.AddDays(1).Date;
                    LabDeviceScheduleList = LabDeviceScheduleDAO.GetDataByCondition(ScheduleNo, Name,
                        IsDraft, IsOpen, IsClose, DateTypeIndex, Low, Top);
                    // The DAO result is replaced by the collection SequencingService returns, and
                    // that returned collection is what the selection and the grid use.
                    LabDeviceScheduleList = SequencingService.SetCollectionSequence(LabDeviceScheduleList);
                    LabDeviceSchedule selected = null;
                    if (!string.IsNullOrEmpty(selectedID))
                    {
                        // An ID that is no longer in the result leaves selected null, so the first
                        // row is chosen below.
                        selected = LabDeviceScheduleList.FirstOrDefault(t => t.ScheduleID == selectedID);
                    }
                    // The selection is assigned through DispatcherInvoke. An empty or null result
                    // clears the selection; otherwise the preferred row or row 0 is selected.
                    DispatcherInvoke(() =>
                    {
                        if (LabDeviceScheduleList == null || LabDeviceScheduleList.Count == 0)
                            LabDeviceScheduleSelectedItem = null;
                        else
                            LabDeviceScheduleSelectedItem = (selected == null ? LabDeviceScheduleList[0] : selected);
                    });
                    // Reset to a one-element collection with the selected schedule, so a delete
                    // acts on that row until the grid reports a new multi-selection. When nothing
                    // was found, the single element is null.
                    LabDeviceScheduleSelectedItems = new ObservableCollection<LabDeviceSchedule>() { LabDeviceScheduleSelectedItem };
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            });
            // To make sure the Threads will stop when the main process is forced to shut down
            thread.IsBackground = true;
            // The worker thread's culture is set before Start, so strings and formats produced on
            // it follow the application language.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }

        /// <summary>
        /// Only restores the filter defaults and does not search. HandleMessage calls Refresh
        /// itself afterwards. Setting DateSelectedIndex to 0 also disables the date pickers through
        /// its setter.
        /// </summary>
        public void ResetSearch()
        {
            ScheduleNoValue = NameValue = string.Empty;
            DateSelectedIndex = 0;
            DatePickerLow = DatePickerTop = DateTime.Now;
            IsDraftChecked = IsOpenChecked = true;
            IsCloseChecked = false;
        }



        #region Operations

        /// <summary>
        /// Writes nothing unless GlobalParam.Instance.IsRecordSystemLog is on.
        /// operationTypeResxName is a resource key, resolved to text here. The names are appended
        /// after the localized schedule-name caption, and the parameter part is left empty.
        /// </summary>
        private void AddSystemLog(string operationTypeResxName, string schduleNamesTemp)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog log = new SystemLog();
                string ModuleClassString = LanguageHelper.Instance.GetString("MODULE_CLASS_LABMANAGEMENT");
                string ModuleString = LanguageHelper.Instance.GetString("MODULE_REFERENCESCHEDULE");
                string OperationTypeString = LanguageHelper.Instance.GetString(operationTypeResxName);
                string AboutOtherString = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_NAME") + ":  " + schduleNamesTemp;
                log = SystemLog.CreateLog(ModuleClassString, ModuleString, OperationTypeString, AboutOtherString, "");

                SystemLogDAO logDAO = new SystemLogDAO();
                logDAO.AddLog(log);
            }
        }

        /// <summary>
        /// A null schedule tells the editor to create a new one. Only a dialog result of true
        /// counts as saved: null or false leaves the list untouched and writes no log.
        /// </summary>
        public void NewLabDeviceSchedule()
        {
            try
            {
                LabDeviceScheduleEditorViewModel da = new LabDeviceScheduleEditorViewModel(null)
                {
                    Title = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_NEWSCHEDULE")
                };

                var ret = _uiVisualizer.ShowDialog("Cal2UI_Schedules_LabDeviceScheduleEditorView", da);
                if (ret != null && ret.Value)
                {
                    // Refreshing with the new ScheduleID makes the freshly created schedule the
                    // selected row once the background load completes.
                    this.Refresh(da.LabDeviceSchedule.ScheduleID);
                    AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", da.LabDeviceSchedule.Name);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// The IsShowEdit check is needed because the double-click path reaches this method without
        /// going through any command's CanExecute. A selected schedule is required.
        /// </summary>
        public void EditLabDeviceSchedule()
        {
            if (!IsShowEdit)
                return;

            try
            {
                // The schedule is reloaded from storage by ID, so the editor works on current data
                // rather than the grid row. A null result means the schedule no longer exists, so
                // the user is told and the list is reloaded.
                LabDeviceSchedule schedule = LabDeviceScheduleDAO.GetScheduleByScheduleID(LabDeviceScheduleSelectedItem.ScheduleID);
                if (schedule == null)
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEDMESSAGE");
                    Refresh();
                    return;
                }
                LabDeviceScheduleEditorViewModel da = new LabDeviceScheduleEditorViewModel(schedule)
                {
                    Title = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_EDITUUTSCHEDULE")
                };

                var ret = _uiVisualizer.ShowDialog("Cal2UI_Schedules_LabDeviceScheduleEditorView", da);
                if (ret != null && ret.Value)
                {
                    this.Refresh(da.LabDeviceSchedule.ScheduleID);
                    AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", da.LabDeviceSchedule.Name);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void DoubleEditLabDeviceSchedule(MouseButtonEventArgs e)
        {
            // Double-clicks on the grid's scroll area or a column header are swallowed without
            // opening the editor. In both branches the event is marked handled.
            if (e.MouseDevice.DirectlyOver is System.Windows.Controls.ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else
            {
                if (LabDeviceScheduleSelectedItem != null)
                    EditLabDeviceSchedule();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Asks for confirmation first; any answer but Yes aborts. The log entry is written after
        /// the delete call even when Delete reports false.
        /// </summary>
        public void DeleteLabDeviceSchedule()
        {
            try
            {
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes)
                    return;
                // The collection reference is kept because Refresh replaces
                // LabDeviceScheduleSelectedItems on its worker thread. The log must still list the
                // rows that were actually deleted.
                var selectedList = LabDeviceScheduleSelectedItems;

                if (LabDeviceScheduleDAO.Delete(LabDeviceScheduleSelectedItems))
                    Refresh("");
                string schedulesName = "";
                foreach (var item in selectedList)
                {
                    // Names are joined with two trailing spaces each, so schedules named A and B
                    // give "A  B  ".
                    schedulesName += item.Name + "  ";
                }
                AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD", schedulesName);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void ExportUUTSchedule()
        {
            try
            {
                System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog.Filter = "Execl files (*.xls)|*.xls";
                saveFileDialog.ShowDialog();
                // Cancelling the dialog leaves FileName empty, which ends the export before the
                // template is opened.
                if (saveFileDialog.FileName == "") return;

                // The output starts from the ReferenceSchedule.xls template in the Reference
                // template folder. Header and table values are written into its
                // ReferenceScheduleData sheet.
                string fileName = Cal2FileSystem.Instance.CombineTemplateFilePath(false, @"Reference", "ReferenceSchedule.xls");
                ExcelBuilderAdapter ExcelBuilder = new ExcelBuilderAdapter();
                ExcelBuilder.InitializeWorkbook(fileName);
                //设置表头数据
                List<NPOIValue> nplist = new List<NPOIValue>();
                // Header cells are addressed by the two numbers, and each holds a caption, a
                // full-width colon and the value. A missing date or text contributes nothing after
                // the colon.
                nplist.Add(new NPOIValue(0, 1, LabDeviceScheduleSelectedItem.Name));
                nplist.Add(new NPOIValue(1, 1, ScheduleStatus_Excel + "：" + LabDeviceScheduleSelectedItem.ScheduleStatus.Name));
                nplist.Add(new NPOIValue(1, 3, ScheduleNo_Excel + "：" + LabDeviceScheduleSelectedItem.ScheduleNo));
                nplist.Add(new NPOIValue(1, 5, ScheduleBeginDate_Excel + "：" + (LabDeviceScheduleSelectedItem.ScheduleBeginDate.HasValue ? LabDeviceScheduleSelectedItem.ScheduleBeginDate.Value.ToShortDateString() : null)));
                nplist.Add(new NPOIValue(1, 7, ScheduleEndDate_Excel + "：" + (LabDeviceScheduleSelectedItem.ScheduleEndDate.HasValue ? LabDeviceScheduleSelectedItem.ScheduleEndDate.Value.ToShortDateString() : null)));
                nplist.Add(new NPOIValue(1, 9, Summary_Excel + "：" + (string.IsNullOrEmpty(LabDeviceScheduleSelectedItem.Summary) ? "" : LabDeviceScheduleSelectedItem.Summary)));
                nplist.Add(new NPOIValue(1, 11, Remark_Excel + "：" + (string.IsNullOrEmpty(LabDeviceScheduleSelectedItem.Remark) ? "" : LabDeviceScheduleSelectedItem.Remark)));
                ExcelBuilder.SetData(nplist, "ReferenceScheduleData");

                //表格值

                DataTable tabledata = new DataTable("ReferenceSchedule");
                // Order matters: GetData adds each row as a positional object array, so the nth
                // value lands under the nth caption here.
                string[] columns = new string[] {ID_Excel, 
                    CalDate_Excel, 
                    DueDate_Excel, 
                    CalFinishStatus_Excel,                    
                    CalFinishDate_Excel, 
                    DeviceType_Excel, 
                    DeviceCategory_Excel, 
                    DeviceNo_Excel,
                    Name_Excel, 
                    FactoryNo_Excel, 
                    Manufacture_Excel,                     
                    Model_Excel};
                // A caption already present is not added a second time.
                for (int i = 0; i < columns.Length; i++)
                {
                    if (!tabledata.Columns.Contains(columns[i]))
                        tabledata.Columns.Add(new DataColumn(columns[i], typeof(string)));
                }
                GetData(tabledata);
                // The same columns array is used for the titles and the cell values, which keeps
                // each value under its caption. The numbers 2 and 3 are passed to the title and
                // data writers respectively.
                ExcelBuilder.SetNoStyleTitleValue(2, columns, "ReferenceScheduleData");
                ExcelBuilder.SetCellValue(tabledata, 3, columns, "ReferenceScheduleData");

                ExcelBuilder.WriteToFile(saveFileDialog.FileName);

                // The file is opened with its associated program only if it was actually written.
                if (File.Exists(saveFileDialog.FileName))
                {
                    Process.Start(saveFileDialog.FileName);
                }
                AddSystemLog("LANG_MODULE_CERTIFICATE_EXPORTRECORD", LabDeviceScheduleSelectedItem.Name);
            }
            catch (Exception ex)
            {
                // Export failures are shown as a message box with the exception text, unlike the
                // other operations, which go through ExceptionHelper.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), ex.Message);
            }
        }

        /// <summary>
        /// Fills one row per instrument in LabDeviceInstrumentList, so the export reflects the
        /// instruments last loaded by RefreshLabDevice. A null finish status is written as an empty
        /// string, and missing dates as null.
        /// </summary>
        private void GetData(DataTable data)
        {
            string calfinishstatus = string.Empty;
            foreach (var item in LabDeviceInstrumentList)
            {

                if (item.CalibrationFinishStatus == null)
                    calfinishstatus = "";
                else
                    calfinishstatus = item.CalibrationFinishStatus.Name;

                // SequenceNumber fills the first column, which is titled with ID_Excel. Each value
                // sits in the same position as its caption in the export's columns array.
                data.Rows.Add(new object[] { 
                 item.SequenceNumber,                 
                 item.CalDateSnap.HasValue ? item.CalDateSnap.Value.ToShortDateString() : null,
                 item.DueDateSnap.HasValue ? item.DueDateSnap.Value.ToShortDateString() : null,
                 calfinishstatus,                 
                 item.CalFinishDate,
                 item.DeviceTypeName,
                 item.CategoryName,                 
                 item.DeviceNo,
                 item.DeviceName,
                 item.FactoryNo,
                 item.Manufacturer,                 
                 item.Model });
            }

        }

        //以下为设备校准
        public void LabDeviceScheduleSelectionChanged(SelectionChangedEventArgs e)
        {

            // Rebuilt from the DataGrid's own SelectedItems, because the bound single selection
            // cannot express a multi-row choice.
            LabDeviceScheduleSelectedItems = new ObservableCollection<LabDeviceSchedule>();
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                LabDeviceScheduleSelectedItems.Add((LabDeviceSchedule)(e.Source as DataGrid).SelectedItems[i]);
            }
            // The instruments are reloaded for LabDeviceScheduleSelectedItem, the bound single
            // selection. The empty ID makes the first instrument the selected one.
            RefreshLabDevice("");


        }

        private void InstrumentSelectionChanged(SelectionChangedEventArgs e)
        {

            // Same pattern for the instrument grid: a fresh collection is filled from the grid's
            // SelectedItems, and that collection is what DeleteLabDeviceInstrument removes.
            LabDeviceInstrumentSelectedItems = new ObservableCollection<LabDeviceScheduleDetailDataView>();
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                LabDeviceInstrumentSelectedItems.Add((LabDeviceScheduleDetailDataView)(e.Source as DataGrid).SelectedItems[i]);
            }
        }

        /// <summary>
        /// Builds one of two message layouts. For the add-to-list key, the factory numbers go in
        /// the first text and scheduleNameTemp goes under the instrument-type caption. For any
        /// other key, each part is included only when its argument is non-empty, and the second
        /// part starts with a comma.
        /// </summary>
        private void AddSystemLogScheduleUUT(string operationTypeResxName, string scheduleNameTemp, string factoryNumsTemp)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog log = new SystemLog();
                string ModuleClassString = LanguageHelper.Instance.GetString("MODULE_CLASS_LABMANAGEMENT");
                string ModuleString = LanguageHelper.Instance.GetString("MODULE_REFERENCESCHEDULE") + "--" + LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_INSTRUMENT");
                string OperationTypeString = LanguageHelper.Instance.GetString(operationTypeResxName);
                string AboutOtherString = "";
                string AboutParamString = "";
                if (operationTypeResxName == "LANG_MODULE_TESTPROGRAME_ADDUUTTOLIST")
                {
                    AboutOtherString = LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO") + ":  " + factoryNumsTemp + ",      ";
                    AboutParamString = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_INSTRUMENTTYPE") + ":  " + scheduleNameTemp;
                }
                else
                {
                    if (!string.IsNullOrEmpty(scheduleNameTemp))
                    {
                        AboutOtherString = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_NAME") + ":  " + scheduleNameTemp;
                    }
                    if (!string.IsNullOrEmpty(factoryNumsTemp))
                    {
                        AboutParamString = ",     " + LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_LABDEVICENUM") + ":  " + factoryNumsTemp;
                    }
                }
                log = SystemLog.CreateLog(ModuleClassString, ModuleString, OperationTypeString, AboutOtherString, AboutParamString);

                SystemLogDAO logDAO = new SystemLogDAO();
                logDAO.AddLog(log);
            }
        }

        public void RefreshLabDevice()
        {
            RefreshLabDevice("");
        }

        /// <summary>
        /// Runs synchronously on the caller's thread. The list is first set to an empty collection,
        /// so with no selected schedule the grid shows nothing instead of the previous schedule's
        /// instruments.
        /// </summary>
        public void RefreshLabDevice(string deviceID)
        {
            try
            {
                LabDeviceInstrumentList = new ObservableCollection<LabDeviceScheduleDetailDataView>();
                if (LabDeviceScheduleSelectedItem != null)
                {
                    LabDeviceInstrumentList = LabDeviceScheduleDetailDataViewDAO.GetScheduleInstrumentByScheduleID(LabDeviceScheduleSelectedItem.ScheduleID);
                    LabDeviceInstrumentList = SequencingService.SetCollectionSequence(LabDeviceInstrumentList);
                }
                LabDeviceScheduleDetailDataView selected = null;
                if (!string.IsNullOrEmpty(deviceID))
                {
                    // If the device is found it stays selected after reload; otherwise the first
                    // instrument is chosen, or none when the list is empty.
                    selected = LabDeviceInstrumentList.FirstOrDefault(t => t.DeviceID == deviceID);
                }
                if (LabDeviceInstrumentList == null || LabDeviceInstrumentList.Count == 0)
                    LabDeviceInstrumentSelectedItem = null;
                else
                    LabDeviceInstrumentSelectedItem = (selected == null ? LabDeviceInstrumentList[0] : selected);
                // Resets the multi-selection to just the chosen instrument. When the list is
                // empty, it holds one null element.
                LabDeviceInstrumentSelectedItems = new ObservableCollection<LabDeviceScheduleDetailDataView>() { LabDeviceInstrumentSelectedItem };
            }
            catch (Exception ex)
            {
                // Failures here are only written to the log, without showing anything to the user.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        public void AddLabDeviceInstrument()
        {
        }

        /// <summary>
        /// Removes the instruments in LabDeviceInstrumentSelectedItems from the selected schedule
        /// after a Yes confirmation. The reload and the log entry happen only when the DAO reports
        /// success.
        /// </summary>
        public void DeleteLabDeviceInstrument()
        {
            try
            {
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes)
                    return;
                // The reference is captured because RefreshLabDevice replaces
                // LabDeviceInstrumentSelectedItems before the log text is built.
                var selectedList = LabDeviceInstrumentSelectedItems;

                if (LabDeviceScheduleDetailDAO.DeleteLabDevice(LabDeviceScheduleSelectedItem.ScheduleID, LabDeviceInstrumentSelectedItems))
                {
                    RefreshLabDevice("");
                    string deviceNosTemp = "";
                    foreach (var item in selectedList)
                    {
                        // Each device number is wrapped in brackets with spaces, so devices D1 and
                        // D2 give " [D1]  [D2] ".
                        deviceNosTemp += " [" + item.DeviceNo + "] ";
                    }
                    AddSystemLogScheduleUUT("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD", LabDeviceScheduleSelectedItem.Name, deviceNosTemp);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Clears every instrument of the selected schedule after a Yes confirmation. The log entry
        /// is written even when the DAO returns false, and it carries no device numbers.
        /// </summary>
        public void DeleteAllLabDeviceInstrument()
        {
            try
            {
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_SCHEDULE_DELETEALLMESSAGE") != MessageBoxResult.Yes)
                    return;

                if (LabDeviceScheduleDetailDAO.DeleteAllLabDevice(LabDeviceScheduleSelectedItem.ScheduleID))
                    RefreshLabDevice("");
                AddSystemLogScheduleUUT("LANG_MODULE_TESTPROGRAME_CLEARLIST", LabDeviceScheduleSelectedItem.Name, "");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Saves the finish status of the selected instrument. When the DAO returns false, or
        /// throws, the list is reloaded with that instrument kept selected so the grid shows the
        /// stored state. A thrown exception skips the log entry.
        /// </summary>
        public void CalFinishStatusChange()
        {
            try
            {
                if (!LabDeviceScheduleDetailDAO.SetCalibrationFinishStatus(LabDeviceInstrumentSelectedItem))
                    RefreshLabDevice(LabDeviceInstrumentSelectedItem.DeviceID);
                AddSystemLogScheduleUUT("MODULE_SYSTEM_SYSTEMLOG_SETCALFINISHSTATUS", LabDeviceScheduleSelectedItem.Name, "[" + LabDeviceInstrumentSelectedItem.DeviceNo + "]");

            }
            catch
            {
                RefreshLabDevice(LabDeviceInstrumentSelectedItem.DeviceID);
            }

        }

        #endregion

        #region Authorize
        private bool _IsShowSearch;
        public bool IsShowSearch
        {
            get
            {
                return _IsShowSearch;
            }
            set
            {
                SetPropertyValue(ref _IsShowSearch, value, () => IsShowSearch);
            }
        }

        private bool _IsShowNew;
        public bool IsShowNew
        {
            get
            {
                return _IsShowNew;
            }
            set
            {
                SetPropertyValue(ref _IsShowNew, value, () => IsShowNew);
            }
        }

        /// <summary>
        /// Besides controlling visibility, this flag is checked inside EditLabDeviceSchedule
        /// itself.
        /// </summary>
        private bool _IsShowEdit;
        public bool IsShowEdit
        {
            get
            {
                return _IsShowEdit;
            }
            set
            {
                SetPropertyValue(ref _IsShowEdit, value, () => IsShowEdit);
            }
        }

        private bool _IsShowDelete;
        public bool IsShowDelete
        {
            get
            {
                return _IsShowDelete;
            }
            set
            {
                SetPropertyValue(ref _IsShowDelete, value, () => IsShowDelete);
            }
        }

        private bool _IsShowExport;
        public bool IsShowExport
        {
            get
            {
                return _IsShowExport;
            }
            set
            {
                SetPropertyValue(ref _IsShowExport, value, () => IsShowExport);
            }
        }

        private bool _IsShowDeleteUUT;
        public bool IsShowDeleteUUT
        {
            get
            {
                return _IsShowDeleteUUT;
            }
            set
            {
                SetPropertyValue(ref _IsShowDeleteUUT, value, () => IsShowDeleteUUT);
            }
        }

        private bool _IsShowDeleteAllUUT;
        public bool IsShowDeleteAllUUT
        {
            get
            {
                return _IsShowDeleteAllUUT;
            }
            set
            {
                SetPropertyValue(ref _IsShowDeleteAllUUT, value, () => IsShowDeleteAllUUT);
            }
        }

        /// <summary>
        /// Each flag is read from App.HasAuthority. The two instrument-delete flags reuse the
        /// schedule Edit authority rather than having their own.
        /// </summary>
        public override void SetAuthoritys()
        {
            this.IsShowSearch = App.HasAuthority("Auth_Module_ReferenceSchedule_Search");
            this.IsShowNew = App.HasAuthority("Auth_Module_ReferenceSchedule_New");
            this.IsShowEdit = App.HasAuthority("Auth_Module_ReferenceSchedule_Edit");
            this.IsShowDelete = App.HasAuthority("Auth_Module_ReferenceSchedule_Delete");
            this.IsShowExport = App.HasAuthority("Auth_Module_ReferenceSchedule_Export");
            this.IsShowDeleteUUT = App.HasAuthority("Auth_Module_ReferenceSchedule_Edit");
            this.IsShowDeleteAllUUT = App.HasAuthority("Auth_Module_ReferenceSchedule_Edit");
        }
        #endregion


        /// <summary>
        /// Only NavigationMessage is handled: filters return to their defaults, the search flyout
        /// closes, and the list reloads, keeping the current selection if its schedule is still
        /// listed. Other messages are ignored.
        /// </summary>
        public override void HandleMessage(MessageBase message)
        {
            try
            {
                if (message is NavigationMessage)
                {
                    ResetSearch();
                    OpenSearchFlyout = false;
                    this.Refresh();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }


    }
}
