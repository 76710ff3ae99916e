/*
 * View model for a two-pane screen: the upper grid lists UUT schedules found with the search
 * fields, and the lower grid lists the instruments of the selected schedule. Search replaces the
 * schedule list and picks one schedule to select (the requested ID or else the first row).
 * RefreshUUT then reloads the instrument pane for that schedule, either from the schedule grid's
 * selection-changed command or, at start-up, from Initial. New, edit and delete actions go through
 * a dialog or confirmation and a DAO call, then refresh the lists and, when system logging is on,
 * write a log entry. SetAuthoritys turns permissions into the IsShow flags that the view binds to
 * and that EditUUTSchedule checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;
using System.Collections.ObjectModel;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase.Localization;
using CalroLix;
using Cal2.SpreadSheet.CertificateTemplate;
using System.IO;
using System.Data;
using Cal2.Core.Services;
using System.Windows.Controls.Primitives;
using System.Diagnostics;

namespace Cal2.Wpf.Modules.Schedules.ViewModels
{
    using NPOIValue = Cal2.SpreadSheet.CertificateTemplate.NPOIValue;
    /// <summary>
    /// Exported under the key "Cal2UUTModuleScheduleVM". The [Import] field further down is filled
    /// by MEF composition, so it stays null unless the instance has been composed.
    /// </summary>
    [ExportViewModel("Cal2UUTModuleScheduleVM")]
    public class UUTCalScheduleViewModel : ModuleViewModel
    {
        #region Command

        /// <summary>
        /// Commands for the schedule grid. All of them are created in the constructor and are never
        /// replaced, so bindings made after construction always see the same instances.
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand OpenSearchFlyoutCommand { get; private set; }
        public IDelegateCommand SearchCommand { get; private set; }
        public IDelegateCommand ResetSearchCommand { get; private set; }
        public IDelegateCommand NewUUTScheduleCommand { get; private set; }
        public IDelegateCommand EditUUTScheduleCommand { get; private set; }
        public IDelegateCommand DoubleEditUUTScheduleCommand { get; private set; }
        public IDelegateCommand DeleteUUTScheduleCommand { get; private set; }
        public IDelegateCommand ExportUUTScheduleCommand { get; private set; }
        public IDelegateCommand UUTScheduleSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Commands for the instrument grid. Each of them works on the instruments of the schedule
        /// held in UUTScheduleSelectedItem.
        /// </summary>
        public IDelegateCommand RefreshUUTCommand { get; private set; }
        public IDelegateCommand DeleteUUTInstrumentCommand { get; private set; }
        public IDelegateCommand DeleteAllUUTInstrumentCommand { get; private set; }
        public IDelegateCommand StartCalibrationCommand { get; private set; }
        public IDelegateCommand InstrumentSelectionChangedCommand { get; private set; }
        public IDelegateCommand AddUUTTestQueueCommand { get; private set; }



        #endregion

        #region Binding Property

        /// <summary>
        /// Replaced as a whole by Search rather than changed in place. Each new collection raises a
        /// change notification through SetPropertyValue.
        /// </summary>
        private ObservableCollection<UUTSchedule> _UUTScheduleList;

        public ObservableCollection<UUTSchedule> UUTScheduleList
        {
            get { return _UUTScheduleList; }
            set { SetPropertyValue(ref _UUTScheduleList, value, "UUTScheduleList"); }
        }

        /// <summary>
        /// The single "current" schedule. RefreshUUT, edit, export and the instrument-level actions
        /// all read their schedule ID or name from it.
        /// </summary>
        private UUTSchedule _UUTScheduleSelectedItem;

        public UUTSchedule UUTScheduleSelectedItem
        {
            get { return _UUTScheduleSelectedItem; }
            set { SetPropertyValue(ref _UUTScheduleSelectedItem, value, "UUTScheduleSelectedItem"); }
        }

        /// <summary>
        /// Multi-selection of the schedule grid, used by DeleteUUTSchedule. The setter raises no
        /// change notification. UUTScheduleSelectionChanged rebuilds it from the grid, and Search
        /// resets it to a one-element collection holding UUTScheduleSelectedItem, which is a null
        /// entry when the search returned no rows.
        /// </summary>
        private ObservableCollection<UUTSchedule> _UUTScheduleSelectedItems;

        public ObservableCollection<UUTSchedule> UUTScheduleSelectedItems
        {
            get { return _UUTScheduleSelectedItems; }
            set { _UUTScheduleSelectedItems = value; }
        }

        /// <summary>
        /// Instruments of the selected schedule as last loaded by RefreshUUT. GetData exports this
        /// list as it stands and does not query the database again.
        /// </summary>
        private ObservableCollection<UUTScheduleDetailDataView> _UUTInstrumentList;

        public ObservableCollection<UUTScheduleDetailDataView> UUTInstrumentList
        {
            get { return _UUTInstrumentList; }
            set { SetPropertyValue(ref _UUTInstrumentList, value, "UUTInstrumentList"); }
        }

        /// <summary>
        /// The current instrument row. StartCalibration and AddUUTTestQueue pass its UUTID back to
        /// RefreshUUT so the same row stays selected after a reload.
        /// </summary>
        private UUTScheduleDetailDataView _UUTInstrumentSelectedItem;

        public UUTScheduleDetailDataView UUTInstrumentSelectedItem
        {
            get { return _UUTInstrumentSelectedItem; }
            set { SetPropertyValue(ref _UUTInstrumentSelectedItem, value, "UUTInstrumentSelectedItem"); }
        }

        /// <summary>
        /// Multi-selection of the instrument grid. Like the schedule version, it has no change
        /// notification and is reset by RefreshUUT to one element that may be null. AddUUTTestQueue
        /// drops null entries before using it.
        /// </summary>
        private ObservableCollection<UUTScheduleDetailDataView> _UUTInstrumentSelectedItems;

        public ObservableCollection<UUTScheduleDetailDataView> UUTInstrumentSelectedItems
        {
            get { return _UUTInstrumentSelectedItems; }
            set { _UUTInstrumentSelectedItems = value; }
        }

        /// <summary>
        /// Toggled by OpenSearchFlyoutCommand and set to false by HandleMessage on navigation.
        /// </summary>
        private bool _OpenSearchFlyout;
        public bool OpenSearchFlyout
        {
            get { return _OpenSearchFlyout; }
            set { SetPropertyValue(ref _OpenSearchFlyout, value, "OpenSearchFlyout"); }
        }

        /// <summary>
        /// Search text for the schedule number. It is passed to the DAO as is, and ResetSearch sets
        /// it to an empty string.
        /// </summary>
        private string _ScheduleNoValue;

        public string ScheduleNoValue
        {
            get { return _ScheduleNoValue; }
            set { SetPropertyValue(ref _ScheduleNoValue, value, "ScheduleNoValue"); }
        }

        private string _NameValue;

        public string NameValue
        {
            get { return _NameValue; }
            set { SetPropertyValue(ref _NameValue, value, "NameValue"); }
        }

        private List<ScheduleStatus> _ScheduleStatusList;

        public List<ScheduleStatus> ScheduleStatusList
        {
            get { return _ScheduleStatusList; }
            set { SetPropertyValue(ref _ScheduleStatusList, value, "ScheduleStatusList"); }
        }

        /// <summary>
        /// The three status check boxes decide which schedule states the DAO returns. The
        /// constructor and ResetSearch both set Draft and Open on and Closed off.
        /// </summary>
        private bool _IsDraftChecked;

        public bool IsDraftChecked
        {
            get { return _IsDraftChecked; }
            set { SetPropertyValue(ref _IsDraftChecked, value, "IsDraftChecked"); }
        }

        private bool _IsOpenChecked;

        public bool IsOpenChecked
        {
            get { return _IsOpenChecked; }
            set { SetPropertyValue(ref _IsOpenChecked, value, "IsOpenChecked"); }
        }

        private bool _IsCloseChecked;

        public bool IsCloseChecked
        {
            get { return _IsCloseChecked; }
            set { SetPropertyValue(ref _IsCloseChecked, value, "IsCloseChecked"); }
        }

        /// <summary>
        /// Date-filter choices supplied by DateTypeHelper. Only the selected index reaches the DAO,
        /// not the text of the choice.
        /// </summary>
        private List<string> _DateSelectedList;

        public List<string> DateSelectedList
        {
            get { return _DateSelectedList; }
            set { SetPropertyValue(ref _DateSelectedList, value, "DateSelectedList"); }
        }

        private int _DateSelectedIndex;

        public int DateSelectedIndex
        {
            get { return _DateSelectedIndex; }
            set
            {
                // Index 0 disables both date pickers, and any other index enables them. The flag
                // is set before the index is stored. Search passes the picker values to the DAO
                // whatever the index is.
                if (value == 0)
                    DatePickerEnable = false;
                else
                    DatePickerEnable = true;
                SetPropertyValue(ref _DateSelectedIndex, value, "DateSelectedIndex");
            }
        }

        private bool _DatePickerEnable;

        public bool DatePickerEnable
        {
            get { return _DatePickerEnable; }
            set { SetPropertyValue(ref _DatePickerEnable, value, "DatePickerEnable"); }
        }

        /// <summary>
        /// Starts at the current time. Search passes only its Date part, so the lower bound is
        /// midnight at the start of the chosen day.
        /// </summary>
        private DateTime _DatePickerLow = DateTime.Now;
        public DateTime DatePickerLow
        {
            get
            {
                return _DatePickerLow;
            }
            set
            {
                SetPropertyValue(ref _DatePickerLow, value, "DatePickerLow");
            }
        }

        /// <summary>
        /// Search passes DatePickerTop.AddDays(1).Date as the upper bound, so the whole chosen day
        /// is included. For example, 15:30 on a given day becomes midnight at the start of the
        /// following day.
        /// </summary>
        private DateTime _DatePickerTop = DateTime.Now;
        public DateTime DatePickerTop
        {
            get
            {
                return _DatePickerTop;
            }
            set
            {
                SetPropertyValue(ref _DatePickerTop, value, "DatePickerTop");
            }
        }


        #endregion
        #region Import
        /// <summary>
        /// Shows the schedule editor as a modal dialog in NewUUTSchedule and EditUUTSchedule.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #endregion

        #region Variable

        /// <summary>
        /// Captions for the Excel export, read from LanguageHelper once when the instance is built.
        /// A language change made after construction does not change them.
        /// </summary>
        string ScheduleID_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID");
        string ScheduleNo_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_NO");
        string ScheduleName_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_NAME");
        string ScheduleBeginDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_BEGINDATE");
        string ScheduleEndDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_ENDDATE");
        string ScheduleStatus_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_STATUS");
        string Summary_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_SUMMARY");
        string Remark_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_REMARK");

        string ID_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID");
        /// <summary>
        /// This header is the configured DUT number setting name, not a language resource, so it
        /// follows that setting's value at construction time.
        /// </summary>
        string DUTNo_Excel = GlobalParam.Instance.DUTNoSetting.Name;
        string CalDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CALDATE");
        string DueDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DUEDATE");
        string CalFinishStatus_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_VERIFICATION_CALFINISHSTATUS");
        string CalFinishDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_VER_CALFINISHDATE");
        string Name_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_NAME");
        string Model_Excel = LanguageHelper.Instance.GetString("LANG_UUT_MODEL");
        string UUTClassification_Excel = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_SERIALNUMBER_CLASSIFICATION");
        string UUTType_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UUTTYPE");
        string UUTCategory_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UUTCATEGORY");
        string CalStatus_Excel = LanguageHelper.Instance.GetString("LANG_DOMAIN_UUTCALSTATUS");
        string FactoryNo_Excel = LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO");
        string SampleNo_Excel = LanguageHelper.Instance.GetString("LANG_UUT_SAMPLENO");
        string ConsignationNo_Excel = LanguageHelper.Instance.GetString("LANG_UUT_CUSTOMNO");
        string ReserveOneNo_Excel = LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_SERIALNUMBER_RESERVENOONE");
        string ReserveTwoNo_Excel = LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_SERIALNUMBER_RESERVENOTWO");
        string InputSignal_Excel = LanguageHelper.Instance.GetString("LANG_UUT_RANGE");
        string OutputSignal_Excel = LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL");
        string Tolerance_Excel = LanguageHelper.Instance.GetString("LANG_UUT_ACCURACY");
        string Uncertainty_Excel = LanguageHelper.Instance.GetString("LANG_UUT_UNCERTAINTY");
        string CalibrationCycle_Excel = LanguageHelper.Instance.GetString("LANG_DATETIME_CALIBRATIONVERIFICATIONCYCLE");
        string Customer_Excel = LanguageHelper.Instance.GetString("LANG_UUT_CUSTOMER");
        string ReceiveDate_Excel = LanguageHelper.Instance.GetString("LANG_DATETIME_RECEIVEDATE");
        string ManufactureDate_Excel = LanguageHelper.Instance.GetString("LANG_DATETIME_MANUFACTUREDATE");
        string CreateDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CREATEDATE");
        string UpdateDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UPDATEDATE");
        string Operator_Excel = LanguageHelper.Instance.GetString("LANG_PERSON_OPERATOR");

        #endregion
        #region Constructor

        /// <summary>
        /// Wires up all commands and sets the default filters. It then loads the data on a
        /// background thread, so the constructor returns before any list is filled.
        /// </summary>
        public UUTCalScheduleViewModel()
        {
            RefreshCommand = new DelegateCommand(Refresh);
            OpenSearchFlyoutCommand = new DelegateCommand(() => { OpenSearchFlyout = !OpenSearchFlyout; });
            SearchCommand = new DelegateCommand(Search);
            ResetSearchCommand = new DelegateCommand(ResetSearch);
            NewUUTScheduleCommand = new DelegateCommand(NewUUTSchedule);
            EditUUTScheduleCommand = new DelegateCommand(EditUUTSchedule);
            DoubleEditUUTScheduleCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditUUTSchedule);
            DeleteUUTScheduleCommand = new DelegateCommand(DeleteUUTSchedule);
            ExportUUTScheduleCommand = new DelegateCommand(ExportUUTSchedule);
            UUTScheduleSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(UUTScheduleSelectionChanged);

            RefreshUUTCommand = new DelegateCommand(RefreshUUT);
            DeleteUUTInstrumentCommand = new DelegateCommand(DeleteUUTInstrument);
            DeleteAllUUTInstrumentCommand = new DelegateCommand(DeleteAllUUTInstrument);
            StartCalibrationCommand = new DelegateCommand(StartCalibration);
            InstrumentSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(InstrumentSelectionChanged);
            AddUUTTestQueueCommand = new DelegateCommand(AddUUTTestQueue);

            // These defaults match ResetSearch, so the first load and a reset search give the same
            // filter.
            IsDraftChecked = IsOpenChecked = true;
            IsCloseChecked = false;
            // The list must exist before the view binds DateSelectedIndex. Index 0 (the int
            // default) then leaves the date pickers disabled.
            DateSelectedList = DateTypeHelper.GetDateTypeForSchedule();
            
            // The culture is applied to the thread object before Start, so localized strings read
            // during Initial use it. IsBackground means this thread does not keep the process
            // alive at shutdown.
            var initThread = new System.Threading.Thread(() => { Initial(); });
            initThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(initThread);
            initThread.Start();
        }

        /// <summary>
        /// Runs on the background thread started by the constructor. IsWaittingStatus stays true
        /// for the whole load and is reset in finally, even when loading throws. Refresh must run
        /// before RefreshUUT, because RefreshUUT reads the UUTScheduleSelectedItem that Refresh
        /// sets.
        /// </summary>
        private void Initial()
        {
            try
            {
                IsWaittingStatus = true;
                Refresh("");
                RefreshUUT("");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            finally
            {
                IsWaittingStatus = false;
            }
        }
        #endregion

        #region Action

        /// <summary>
        /// Reloads the schedule list and keeps the current schedule selected if it is still in the
        /// new result. Otherwise Search falls back to the first row.
        /// </summary>
        public void Refresh()
        {
            try
            {
                if (UUTScheduleSelectedItem == null)
                    Refresh("");
                else
                    Refresh(UUTScheduleSelectedItem.ScheduleID);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Has no try/catch of its own, unlike the parameterless overloads. Exceptions reach the
        /// caller, and every caller shown catches them.
        /// </summary>
        public void Refresh(string selectedID)
        {
            Search(selectedID);
        }

        /// <summary>
        /// The Search button always passes an empty ID, so the first row of the new result becomes
        /// the selection.
        /// </summary>
        public void Search()
        {
            try
            {
                Search("");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Builds the result from the current filter fields and then chooses one schedule to
        /// select. For example, if selectedID is "S2" and a row with that ScheduleID exists, that
        /// row is selected. If the ID is empty or not found, row 0 is selected. If there are no
        /// rows, nothing is selected.
        /// </summary>
        public void Search(string selectedID)
        {
            UUTScheduleList = UUTScheduleDAO.GetDataByCondition(
                ScheduleNoValue,
                NameValue,
                IsDraftChecked,
                IsOpenChecked,
                IsCloseChecked,
                DateSelectedIndex,
                DatePickerLow.Date,
                DatePickerTop.AddDays(1).Date);
            // The selection below is looked up in the collection returned here, not in the raw DAO
            // result.
            UUTScheduleList = SequencingService.SetCollectionSequence<UUTSchedule>(UUTScheduleList);

            UUTSchedule selectedItem = null;
            if (!string.IsNullOrEmpty(selectedID))
            {
                selectedItem = UUTScheduleList.FirstOrDefault(t => t.ScheduleID == selectedID);
            }

            if (UUTScheduleList == null || UUTScheduleList.Count == 0)
                UUTScheduleSelectedItem = null;
            else
                UUTScheduleSelectedItem = selectedItem == null ? UUTScheduleList[0] : selectedItem;

            // The multi-selection is reset to just the current item, which keeps Delete consistent
            // with what the grid shows after a reload.
            UUTScheduleSelectedItems = new ObservableCollection<UUTSchedule>() { UUTScheduleSelectedItem };
        }

        /// <summary>
        /// Restores the filters to their constructor defaults and clears the text and dates. It
        /// does not search by itself; HandleMessage calls Refresh afterwards.
        /// </summary>
        public void ResetSearch()
        {
            ScheduleNoValue = NameValue = string.Empty;
            DateSelectedIndex = 0;
            DatePickerLow = DatePickerTop = DateTime.Now;
            IsDraftChecked = IsOpenChecked = true;
            IsCloseChecked = false;
        }

        /// <summary>
        /// An editor built with null creates a new schedule. Only a dialog result of true counts as
        /// saved: false or null is treated as cancel, and nothing is refreshed or logged. After a
        /// save, the new schedule's ID is passed to Refresh so it becomes the selected row.
        /// </summary>
        public void NewUUTSchedule()
        {
            try
            {
                UUTScheduleEditorViewModel editorVM = new UUTScheduleEditorViewModel(null);
                editorVM.Title = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_NEWUUTSCHEDULE");
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Schedules_UUTScheduleEditorView", editorVM);
                if (result.HasValue && result.Value)
                {
                    Refresh(editorVM.UUTSchedule.ScheduleID);
                    AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", editorVM.UUTSchedule.Name);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        ///  添加系统日志
        /// </summary>
        /// <param name="operationTypeResxName">操作类型</param>
        /// <param name="schduleNamesTemp">项目名称</param>
        private void AddSystemLog(string operationTypeResxName, string schduleNamesTemp)
        {
            // Does nothing unless system logging is on. The entry has a fixed category and module
            // name, an operation text looked up from the given resource key, and a message made of
            // the schedule-name caption followed by the names passed in.
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog systemLog = new SystemLog();
                string category = LanguageHelper.Instance.GetString("MODULE_CLASS_INSTRUMENTS");
                string moduleName = LanguageHelper.Instance.GetString("MODULE_UUTSCHEDULE");
                string loginInOut = LanguageHelper.Instance.GetString(operationTypeResxName);
                string message = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_NAME") + ":  " + schduleNamesTemp;
                systemLog = SystemLog.CreateLog(category, moduleName, loginInOut, message, "");
                SystemLogDAO systemlogHistory = new SystemLogDAO();
                systemlogHistory.AddLog(systemLog);
            }
        }

        /// <summary>
        /// Returns silently without edit permission. The double-click route also reaches this
        /// method, so the check must stay here. The schedule is reloaded by ID so the editor works
        /// on current data. A null result means the schedule no longer exists, so the user is told
        /// and the list is reloaded.
        /// </summary>
        public void EditUUTSchedule()
        {
            if (!IsShowEdit)
                return;
            try
            {
                DomainModel.UUTSchedule uut = UUTScheduleDAO.GetScheduleByScheduleID(UUTScheduleSelectedItem.ScheduleID);
                if (uut == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEDMESSAGE"));
                    Refresh("");
                    return;
                }

                UUTScheduleEditorViewModel editorVM = new UUTScheduleEditorViewModel(uut);

                editorVM.Title = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_EDITUUTSCHEDULE");
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Schedules_UUTScheduleEditorView", editorVM);
                if (result.HasValue && result.Value)
                {
                    Refresh(editorVM.UUTSchedule.ScheduleID);
                    AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", editorVM.UUTSchedule.Name);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Double-clicks that land on the grid's scroll area or on a column header do not open the
        /// editor. In both branches the event is marked handled so it goes no further.
        /// </summary>
        public void DoubleEditUUTSchedule(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is ScrollViewer
                || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }
            else
            {
                if (UUTScheduleSelectedItem != null)
                    EditUUTSchedule();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Asks for confirmation, then deletes every schedule in UUTScheduleSelectedItems. A
        /// reference to that collection is kept first because Refresh replaces the property with a
        /// new one-element collection. The log can then still list every deleted name. For example,
        /// "A" and "B" give the text " A   B  ".
        /// </summary>
        public void DeleteUUTSchedule()
        {
            try
            {
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE")) != MessageBoxResult.Yes)
                    return;

                ObservableCollection<Cal2.DomainModel.UUTSchedule> UUTScheduleSelectedItemsTemp = UUTScheduleSelectedItems;
                if (UUTScheduleDAO.Delete(UUTScheduleSelectedItems))
                {
                    Refresh("");

                    string operationTemp = "";
                    foreach (Cal2.DomainModel.UUTSchedule uutSchdeule in UUTScheduleSelectedItemsTemp)
                    {
                        operationTemp += " " + uutSchdeule.Name + "  ";
                    }
                    AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD", operationTemp);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Exports the selected schedule and its loaded instruments to an .xls built from the
        /// "UUTSchedule.xls" template. An empty FileName after the dialog means the user cancelled.
        /// </summary>
        public void ExportUUTSchedule()
        {
            try
            {
                System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog.Filter = "Execl files (*.xls)|*.xls";
                saveFileDialog.ShowDialog();
                if (saveFileDialog.FileName == "")
                    return;

                string templatePath = Cal2FileSystem.Instance.CombineTemplateFilePath(false, "UUT", "UUTSchedule.xls");
                ExcelBuilderAdapter excelBuilderAdapter = new ExcelBuilderAdapter();
                excelBuilderAdapter.InitializeWorkbook(templatePath);

                // Header cells for sheet "UUTScheduleData" as (row, column) pairs. The schedule
                // name goes in row 0. Status, number, dates, summary and remark go in row 1 at
                // columns 1, 4, 7, 10, 13 and 16, each written as a caption, a full-width colon
                // and a value.
                List<NPOIValue> valueList = new List<NPOIValue>();
                valueList.Add(new NPOIValue(0, 1, UUTScheduleSelectedItem.Name));
                valueList.Add(new NPOIValue(1, 1, ScheduleStatus_Excel + "：" + UUTScheduleSelectedItem.ScheduleStatus.Name));
                valueList.Add(new NPOIValue(1, 4, ScheduleNo_Excel + "：" + UUTScheduleSelectedItem.ScheduleNo));
                // A missing date adds null to the string, so the cell shows only the caption and
                // the colon.
                valueList.Add(new NPOIValue(1, 7, ScheduleBeginDate_Excel + "：" + (UUTScheduleSelectedItem.ScheduleBeginDate.HasValue ? UUTScheduleSelectedItem.ScheduleBeginDate.Value.ToShortDateString()  : null)));
                valueList.Add(new NPOIValue(1, 10, ScheduleEndDate_Excel + "：" + (UUTScheduleSelectedItem.ScheduleEndDate.HasValue ? UUTScheduleSelectedItem.ScheduleEndDate.Value.ToShortDateString() : null)));
                valueList.Add(new NPOIValue(1, 13, Summary_Excel + "：" + (string.IsNullOrEmpty(UUTScheduleSelectedItem.Summary) ? "" : UUTScheduleSelectedItem.Summary)));
                valueList.Add(new NPOIValue(1, 16, Remark_Excel + "：" + (string.IsNullOrEmpty(UUTScheduleSelectedItem.Remark) ? "" : UUTScheduleSelectedItem.Remark)));
                excelBuilderAdapter.SetData(valueList, "UUTScheduleData");

                // Builds one string column per caption, in the order GetData writes its values. A
                // caption already present is not added again, because DataTable rejects duplicate
                // column names.
                DataTable data = new DataTable("UUTSchedule");
                string[] columnNames = { ID_Excel, CalDate_Excel, DueDate_Excel, CalFinishStatus_Excel, CalFinishDate_Excel, UUTType_Excel, UUTCategory_Excel,Customer_Excel ,Name_Excel
            ,ConsignationNo_Excel,FactoryNo_Excel,SampleNo_Excel,DUTNo_Excel,CalStatus_Excel,ReserveOneNo_Excel,ReserveTwoNo_Excel,ReceiveDate_Excel
            ,Model_Excel, CalibrationCycle_Excel,InputSignal_Excel,Tolerance_Excel,OutputSignal_Excel,Uncertainty_Excel,ManufactureDate_Excel,CreateDate_Excel,UpdateDate_Excel,Operator_Excel};
                for (int i = 0; i < columnNames.Length; i++)
                {
                    if (!data.Columns.Contains(columnNames[i]))
                        data.Columns.Add(new DataColumn(columnNames[i],typeof(string)));
                }

                // Fills rows from UUTInstrumentList as it is in memory, which is the instrument
                // list of the selected schedule as last refreshed.
                GetData(data);

                // Column captions go in row 2 and data rows start in row 3, both on the same sheet
                // as the header cells.
                excelBuilderAdapter.SetNoStyleTitleValue(2, columnNames, "UUTScheduleData");
                excelBuilderAdapter.SetCellValue(data, 3, columnNames, "UUTScheduleData");

                // After writing, the file is opened with its associated program, but only if it
                // now exists on disk.
                excelBuilderAdapter.WriteToFile(saveFileDialog.FileName);
                if (File.Exists(saveFileDialog.FileName))
                {
                    Process.Start(saveFileDialog.FileName);
                }

                AddSystemLog("LANG_MODULE_CERTIFICATE_EXPORTRECORD", UUTScheduleSelectedItem.Name);
            }
            catch (Exception ex)
            {
                // This action logs the exception and shows its message directly, instead of using
                // ExceptionHelper like the other actions.
                Cal2Logger.Instance.Exception(ex);
                ACalMessageBox.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Adds one row per loaded instrument. Values are passed by position and must match the 27
        /// captions in ExportUUTSchedule one for one. The ID column gets SequenceNumber, and
        /// nullable dates become short date strings or null.
        /// </summary>
        private void GetData(DataTable data)
        {

            string calStatusName = string.Empty;
            string UUTTypenName = string.Empty;

            foreach (UUTScheduleDetailDataView uut in UUTInstrumentList)
            {
                // Status and type are optional references, so their names fall back to an empty
                // string when unset.
                if (uut.CalibrationFinishStatus == null)
                    calStatusName = "";
                else
                    calStatusName = uut.CalibrationFinishStatus.Name;


                if (uut.CurrentUUTType == null)
                    UUTTypenName = "";
                else
                    UUTTypenName = uut.CurrentUUTType.Name;


                data.Rows.Add(uut.SequenceNumber, uut.CalDateSnap.HasValue ? uut.CalDateSnap.Value.ToShortDateString() : null,                            uut.DueDateSnap.HasValue ? uut.DueDateSnap.Value.ToShortDateString() : null,                            calStatusName, uut.CalFinishDate,
                    UUTTypenName, uut.UUTCategoryName,uut.CustomerName,uut.Name,uut.ConsignationNo,uut.FactoryNo,uut.SampleNo,uut.DUTNo
                    , uut.CalStatus.Name, uut.ReserveNoOne, uut.ReserveNoTwo, uut.ReceiveDate.HasValue ? uut.ReceiveDate.Value.ToShortDateString() : null
                    ,uut.Model, uut.CalibrationIntervalString, uut.InputSignalString, uut.ToleranceString, uut.OutputSignalString, uut.Uncertainty
                    , uut.ManufactureDate.HasValue ? uut.ManufactureDate.Value.ToShortDateString() : null, uut.CreateDate, uut.UpdateDate, uut.Operator);
            }
        }

        /// <summary>
        /// Copies every selected row of the grid that raised the event into
        /// UUTScheduleSelectedItems, for multi-delete. It then reloads the instrument pane for
        /// UUTScheduleSelectedItem with the first instrument selected.
        /// </summary>
        public void UUTScheduleSelectionChanged(SelectionChangedEventArgs e)
        {
            try
            {
                UUTScheduleSelectedItems = new ObservableCollection<UUTSchedule>();
                for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
                {
                    UUTScheduleSelectedItems.Add((UUTSchedule)((e.Source as DataGrid).SelectedItems[i]));
                }

                RefreshUUT("");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Only records the instrument multi-selection. Unlike the schedule handler, it reloads
        /// nothing and has no try/catch.
        /// </summary>
        private void InstrumentSelectionChanged(SelectionChangedEventArgs e)
        {
            UUTInstrumentSelectedItems = new ObservableCollection<UUTScheduleDetailDataView>();
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                UUTInstrumentSelectedItems.Add((UUTScheduleDetailDataView)((e.Source as DataGrid).SelectedItems[i]));
            }
        }
        /// <summary>
        /// 记录uut添加到计划系统日志
        /// </summary>
        private void AddSystemLogScheduleUUT(string operationTypeResxName, string scheduleNameTemp, string factoryNumsTemp)         {             if (GlobalParam.Instance.IsRecordSystemLog)             {                 SystemLog systemLog = new SystemLog();                 string category = LanguageHelper.Instance.GetString("MODULE_CLASS_INSTRUMENTS");                 string moduleName = LanguageHelper.Instance.GetString("MODULE_UUTSCHEDULE") + "--" + LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_INSTRUMENT");                 string loginInOut = LanguageHelper.Instance.GetString(operationTypeResxName);                string message = "";                 string message2 = "";
                // Two message layouts. For add-to-list and set-as-pending, the factory numbers
                // come first and scheduleNameTemp is shown under the instrument-type caption,
                // because AddUUTTestQueue passes type names in that argument. Every other
                // operation logs the schedule name.
                if (operationTypeResxName == "LANG_MODULE_TESTPROGRAME_ADDUUTTOLIST" || operationTypeResxName == "LANG_MODULE_UUT_SETASPENDING")
                {
                    message = LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO") + ":  " + factoryNumsTemp + ",      ";
                    message2 = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_INSTRUMENTTYPE") + ":  " + scheduleNameTemp;

                }
                else
                {
                    message = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_NAME") + ":  " + scheduleNameTemp;
                    // The factory-number part is added only when one is given.
                    // DeleteAllUUTInstrument passes an empty string, so its entry has just the
                    // schedule name.
                    if (!string.IsNullOrEmpty(factoryNumsTemp))                     {                          message2 = ",     " + LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO") + ":  " + factoryNumsTemp;                     }                 }
                                systemLog = SystemLog.CreateLog(category, moduleName, loginInOut, message, message2);                 SystemLogDAO systemlogHistory = new SystemLogDAO();                 systemlogHistory.AddLog(systemLog);             }         }

        /// <summary>
        /// Selects the first instrument, because no UUT ID is passed.
        /// </summary>
        public void RefreshUUT()
        {
            try
            {
                RefreshUUT("");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Clears the list first, so that with no schedule selected the pane is left empty.
        /// Otherwise it loads the selected schedule's instruments and selects the row whose UUTID
        /// matches, or row 0, or nothing when the list is empty. The multi-selection is then reset
        /// to that one item, which may be null.
        /// </summary>
        public void RefreshUUT(string uutID)
        {
            UUTInstrumentList = new ObservableCollection<UUTScheduleDetailDataView>();

            if (UUTScheduleSelectedItem != null)
            {
                UUTInstrumentList = UUTScheduleDetailDataViewDAO.GetScheduleInstrumentByScheduleID(UUTScheduleSelectedItem.ScheduleID);
                UUTInstrumentList = SequencingService.SetCollectionSequence<UUTScheduleDetailDataView>(UUTInstrumentList);
            }

            UUTScheduleDetailDataView selectedItem = null;
            if (!string.IsNullOrEmpty(uutID))
            {
                selectedItem = UUTInstrumentList.FirstOrDefault(t => t.UUTID == uutID);
            }

            if (UUTInstrumentList == null || UUTInstrumentList.Count == 0)
                UUTInstrumentSelectedItem = null;
            else
                UUTInstrumentSelectedItem = selectedItem == null ? UUTInstrumentList[0] : selectedItem;

            UUTInstrumentSelectedItems = new ObservableCollection<UUTScheduleDetailDataView>() { UUTInstrumentSelectedItem };

        }

        /// <summary>
        /// Asks for confirmation, then removes the selected instruments from the selected schedule.
        /// A reference to the selection is kept first, because RefreshUUT replaces it. The log
        /// lists factory numbers: for example, "F1" and "F2" give " [F1]  [F2] ".
        /// </summary>
        public void DeleteUUTInstrument()
        {
            try
            {
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE")) != MessageBoxResult.Yes)
                    return;

                ObservableCollection<UUTScheduleDetailDataView> UUTInstrumentSelectedItemsTemp = UUTInstrumentSelectedItems;
                if (UUTScheduleDetailDAO.DeleteUUT(UUTScheduleSelectedItem.ScheduleID, UUTInstrumentSelectedItems))
                    RefreshUUT("");

                //添加系统日志  不需要进计划
                string operationTemp = "";
                foreach (UUTScheduleDetailDataView Instrument in UUTInstrumentSelectedItemsTemp)
                {
                    operationTemp += " [" + Instrument.FactoryNo + "] ";
                }
                AddSystemLogScheduleUUT("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD", UUTScheduleSelectedItem.Name, operationTemp);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Removes every instrument from the selected schedule by its ID after confirmation. The
        /// log entry carries the schedule name and no factory numbers.
        /// </summary>
        public void DeleteAllUUTInstrument()
        {
            try
            {
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_DELETEALLMESSAGE")) != MessageBoxResult.Yes)
                    return;

                if (UUTScheduleDetailDAO.DeleteAllUUT(UUTScheduleSelectedItem.ScheduleID))
                    RefreshUUT("");

                //添加系统日志
                AddSystemLogScheduleUUT("LANG_MODULE_TESTPROGRAME_CLEARLIST", UUTScheduleSelectedItem.Name, "");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Does nothing without a selection. Each selected instrument that has a type ID must pass
        /// the license check for the current software version, and the first failure stops the
        /// whole start, so no instrument is calibrated. Instruments without a type ID skip the
        /// check. Afterwards the pane is reloaded and keeps the current instrument selected.
        /// </summary>
        private void StartCalibration()
        {
            try
            {
                if (UUTInstrumentSelectedItems == null || UUTInstrumentSelectedItems.Count == 0)
                    return;

                foreach (UUTScheduleDetailDataView uutModel in UUTInstrumentSelectedItems)
                {
                    if (uutModel.UUTTypeID.HasValue && !LicenseVerifyHelper.VerifyModule(uutModel.UUTTypeID.Value, ACalProductInfo.SoftwareVersion))
                        return;
                }

                TestProgramHelper testHelper = new TestProgramHelper() { ParentViewKey = "Module_UUTSchedule" };
                testHelper.StartCalibration(UUTInstrumentSelectedItems);

                RefreshUUT(UUTInstrumentSelectedItem.UUTID);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void AddUUTTestQueue()
        {
            try
            {
                // Null entries are dropped here, because RefreshUUT can leave a single null entry
                // in the selection.
                List<UUTScheduleDetailDataView> uutList = UUTInstrumentSelectedItems == null ? new List<UUTScheduleDetailDataView>() : UUTInstrumentSelectedItems.Where(t => t != null).ToList();
                if (uutList.Count == 0)
                    return;

                // One DAO call sets all listed instruments to pending and clears their finish
                // status. The result only decides which message is shown and whether the pane is
                // reloaded.
                bool result = UUTScheduleDetailDAO.SetPendingAndClearFinishStatus(uutList);
                if (result)
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_SETASPENDING_SUCCESS");
                    RefreshUUT(UUTInstrumentSelectedItem == null ? "" : UUTInstrumentSelectedItem.UUTID);
                }
                else
                {
                    ACalMessageBox.ShowResxError("LANG_MODULE_UUT_SETASPENDING_FAILED");
                }

                //添加系统日志
                string operationTemp = "";
                string operationTemp2 = "";
                foreach (UUTScheduleDetailDataView uut in uutList)
                {
                    operationTemp += " [" + uut.FactoryNo + "] ";
                    if (uut.UUTTypeID.HasValue)
                        operationTemp2 += " " + UUTTypeHelper.GetUUTType(uut.UUTTypeID.Value).Name + "   ";
                }
                AddSystemLogScheduleUUT("LANG_MODULE_UUT_SETASPENDING", operationTemp2, operationTemp);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion

        #region Additional Property

        /// <summary>
        /// Visibility and permission flags for buttons and toolbars. They are all set together in
        /// SetAuthoritys.
        /// </summary>
        private bool _IsShowSearch;

        public bool IsShowSearch
        {
            get { return _IsShowSearch; }
            set { SetPropertyValue(ref _IsShowSearch, value, "IsShowSearch"); }
        }

        private bool _IsShowNew;

        public bool IsShowNew
        {
            get { return _IsShowNew; }
            set { SetPropertyValue(ref _IsShowNew, value, "IsShowNew"); }
        }

        private bool _IsShowEdit;

        public bool IsShowEdit
        {
            get { return _IsShowEdit; }
            set { SetPropertyValue(ref _IsShowEdit, value, "IsShowEdit"); }
        }

        private bool _IsShowDelete;

        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set { SetPropertyValue(ref _IsShowDelete, value, "IsShowDelete"); }
        }

        private bool _IsShowExport;

        public bool IsShowExport
        {
            get { return _IsShowExport; }
            set { SetPropertyValue(ref _IsShowExport, value, "IsShowExport"); }
        }

        private bool _IsShowStartCalibration;

        public bool IsShowStartCalibration
        {
            get { return _IsShowStartCalibration; }
            set { SetPropertyValue(ref _IsShowStartCalibration, value, "IsShowStartCalibration"); }
        }

        private bool _IsShowDeleteUUT;

        public bool IsShowDeleteUUT
        {
            get { return _IsShowDeleteUUT; }
            set { SetPropertyValue(ref _IsShowDeleteUUT, value, "IsShowDeleteUUT"); }
        }

        private bool _IsShowDeleteAllUUT;

        public bool IsShowDeleteAllUUT
        {
            get { return _IsShowDeleteAllUUT; }
            set { SetPropertyValue(ref _IsShowDeleteAllUUT, value, "IsShowDeleteAllUUT"); }
        }

        private bool _IsShowAddUUTTestQueue;

        public bool IsShowAddUUTTestQueue
        {
            get { return _IsShowAddUUTTestQueue; }
            set { SetPropertyValue(ref _IsShowAddUUTTestQueue, value, "IsShowAddUUTTestQueue"); }
        }

        private bool _IsShowToolbarOfSchedulee;

        public bool IsShowToolbarOfSchedule
        {
            get { return _IsShowToolbarOfSchedulee; }
            set { SetPropertyValue(ref _IsShowToolbarOfSchedulee, value, "IsShowToolbarOfSchedule"); }
        }

        private bool _IsShowToolbarOfCalibration;

        public bool IsShowToolbarOfCalibration
        {
            get { return _IsShowToolbarOfCalibration; }
            set { SetPropertyValue(ref _IsShowToolbarOfCalibration, value, "IsShowToolbarOfCalibration"); }
        }
        #endregion
        #region Inherit
        /// <summary>
        /// Maps each permission to its flag. The Edit permission also controls deleting one
        /// instrument and deleting all instruments. Start-calibration and add-to-queue additionally
        /// need the calibration function shown and the product not limited to task management. The
        /// two toolbar flags copy those two results, so they must be assigned after them.
        /// </summary>
        public override void SetAuthoritys()
        {
            IsShowSearch = App.HasAuthority("Auth_Module_UUTSchedule_Search");
            IsShowNew = App.HasAuthority("Auth_Module_UUTSchedule_New");
            IsShowEdit = App.HasAuthority("Auth_Module_UUTSchedule_Edit");
            IsShowDelete = App.HasAuthority("Auth_Module_UUTSchedule_Delete");
            IsShowExport = App.HasAuthority("Auth_Module_UUTSchedule_Excel");
            IsShowStartCalibration = App.HasAuthority("Auth_Module_UUTSchedule_StartCalibration") && ACalProductInfo.IsShowCalibrationFunction && !ACalProductInfo.OnlyAccessTaskManagement;
            IsShowDeleteUUT = App.HasAuthority("Auth_Module_UUTSchedule_Edit");
            IsShowDeleteAllUUT = App.HasAuthority("Auth_Module_UUTSchedule_Edit");
            IsShowAddUUTTestQueue = App.HasAuthority("Auth_Module_UUTSchedule_AddUUTTestQueue") && ACalProductInfo.IsShowCalibrationFunction && !ACalProductInfo.OnlyAccessTaskManagement;
            IsShowToolbarOfSchedule = this.IsShowAddUUTTestQueue;
            IsShowToolbarOfCalibration = this.IsShowStartCalibration;

        }

        /// <summary>
        /// Only NavigationMessage is handled; other messages are ignored. On navigation, the
        /// filters are reset and the flyout is closed before the reload, so the list is shown with
        /// default filters and the first schedule selected.
        /// </summary>
        public override void HandleMessage(MessageBase message)
        {
            try
            {
                if (message is NavigationMessage)
                {
                    ResetSearch();
                    OpenSearchFlyout = false;
                    Refresh("");
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion
    }
}
