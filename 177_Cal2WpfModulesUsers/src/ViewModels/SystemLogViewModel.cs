/*
 * View model behind the system log screen. It loads log entries for a date range and narrows them
 * with six check lists of distinct values: client IP, computer name, user, log type, sub type and
 * operation. It also offers delete, export to an .xlsx workbook, import and a settings dialog. On
 * construction it wires the commands and copies the stored CalSettings values into GlobalParam,
 * then calls RefreshData. RefreshData, on a background thread, refills every filter list from the
 * log database, purges old entries when auto clean is on, and runs the search. Each list item
 * reports check changes to selectedCheckChanged, which keeps the matching IsAll flag in step,
 * while CheckBoxClick pushes an IsAll flag down to every item and turns that callback off
 * meanwhile through isListBoxClick.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.Users.ViewModels.SystemLogSettingAndSearch;
using Cal2.Wpf.Modules.Users.Views;
using Cal2.Wpf.Modules.Users.Views.SystemLogSettingAndSearch;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using Controls = System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Data.Entity;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Vk = System.Windows.Forms;
using CalroLix;

namespace Cal2.Wpf.Modules.Users.ViewModels
{
    [ExportViewModel("Cal2ModuleUserSystemLogVM")]
    class SystemLogViewModel : ModuleViewModel
    {
        public IDelegateCommand RefreshCommand { get; private set; }

        public IDelegateCommand DeleteCommand { get; private set; }

        public IDelegateCommand SettingsCommand { get; private set; }

        public IDelegateCommand SearchCommand { get; private set; }

        public IDelegateCommand CheckBoxClickCommand { get; private set; }

        public IDelegateCommand ListBoxClickCommand { get; private set; }
        
        public IDelegateCommand SystemLogSelectionChangedCommand { get; private set; }

        public IDelegateCommand SettingSaveCommand { get; private set; }

        public IDelegateCommand OpenSearchFlyoutCommand { get; private set; }

        public IDelegateCommand ExportCommand { get; private set; }

        public IDelegateCommand ImportCommand { get; private set; }

        /// <summary>
        /// Flipped by OpenSearchFlyoutMethod each time OpenSearchFlyoutCommand runs.
        /// </summary>
        private bool _OpenSearchFlyout;
        public bool OpenSearchFlyout
        {
            get { return _OpenSearchFlyout; }
            set { SetPropertyValue(ref _OpenSearchFlyout, value, "OpenSearchFlyout"); }
        }

        /// <summary>
        /// The search window starts seven days before the moment this view model is created;
        /// together with SearchEndTime it bounds the query in GetSystemLogList.
        /// </summary>
        private DateTime _SearchBeginTime=DateTime.Now.AddDays(-7);
        public DateTime SearchBeginTime
        {
            get { return _SearchBeginTime; }
            set { SetPropertyValue(ref _SearchBeginTime, value, "SearchBeginTime"); }
        }

        /// <summary>
        /// Stays at default(DateTime) until RefreshAllData sets it to the current time, so a
        /// SearchData call before that first refresh finds the begin time later than the end time.
        /// </summary>
        private DateTime _SearchEndTime;
        public DateTime SearchEndTime
        {
            get { return _SearchEndTime; }
            set { SetPropertyValue(ref _SearchEndTime, value, "SearchEndTime"); }
        }

        /// <summary>
        /// Distinct client IP values of the log table, one SystemLogBase per value; filled by
        /// RefreshAllData and handed to the DAO as the IP filter.
        /// </summary>
        private ObservableCollection<SystemLogBase> _IPList = new ObservableCollection<SystemLogBase>();
        public ObservableCollection<SystemLogBase> IPList
        {
            get { return _IPList; }
            set { SetPropertyValue(ref _IPList, value, "IPList"); }
        }

        /// <summary>
        /// True while every item of IPList is meant to be checked; CheckBoxClick copies it down to
        /// the items and ListBoxClick recomputes it from them.
        /// </summary>
        private bool _IsAllIP = true;
        public bool IsAllIP
        {
            get { return _IsAllIP; }
            set { SetPropertyValue(ref _IsAllIP, value, "IsAllIP"); }
        }
        
        /// <summary>
        /// Same pattern as IPList and IsAllIP, for computer names; the remaining list and flag
        /// pairs differ only in the log column they are read from and the WhichList tag their items
        /// carry.
        /// </summary>
        private ObservableCollection<SystemLogBase> _PCList = new ObservableCollection<SystemLogBase>();
        public ObservableCollection<SystemLogBase> PCList
        {
            get { return _PCList; }
            set { SetPropertyValue(ref _PCList, value, "PCList"); }
        }

        private bool _IsAllPC = true;
        public bool IsAllPC
        {
            get { return _IsAllPC; }
            set { SetPropertyValue(ref _IsAllPC, value, "IsAllPC"); }
        }

        private ObservableCollection<SystemLogBase> _UserList = new ObservableCollection<SystemLogBase>();
        public ObservableCollection<SystemLogBase> UserList
        {
            get { return _UserList; }
            set { SetPropertyValue(ref _UserList, value, "UserList"); }
        }

        private bool _IsAllUser = true;
        public bool IsAllUser
        {
            get { return _IsAllUser; }
            set { SetPropertyValue(ref _IsAllUser, value, "IsAllUser"); }
        }

        private ObservableCollection<SystemLogBase> _LogTypeList = new ObservableCollection<SystemLogBase>();
        public ObservableCollection<SystemLogBase> LogTypeList
        {
            get { return _LogTypeList; }
            set { SetPropertyValue(ref _LogTypeList, value, "LogTypeList"); }
        }

        private bool _IsAllLogType = true;
        public bool IsAllLogType
        {
            get { return _IsAllLogType; }
            set { SetPropertyValue(ref _IsAllLogType, value, "IsAllLogType"); }
        }

        private ObservableCollection<SystemLogBase> _SubLogTypeList = new ObservableCollection<SystemLogBase>();
        public ObservableCollection<SystemLogBase> SubLogTypeList
        {
            get { return _SubLogTypeList; }
            set { SetPropertyValue(ref _SubLogTypeList, value, "SubLogTypeList"); }
        }

        private bool _IsAllSubLogType = true;
        public bool IsAllSubLogType
        {
            get { return _IsAllSubLogType; }
            set { SetPropertyValue(ref _IsAllSubLogType, value, "IsAllSubLogType"); }
        }

        private ObservableCollection<SystemLogBase> _OperationList = new ObservableCollection<SystemLogBase>();
        public ObservableCollection<SystemLogBase> OperationList
        {
            get { return _OperationList; }
            set { SetPropertyValue(ref _OperationList, value, "OperationList"); }
        }

        private bool _IsAllOperation = true;
        public bool IsAllOperation
        {
            get { return _IsAllOperation; }
            set { SetPropertyValue(ref _IsAllOperation, value, "IsAllOperation"); }
        }

        /// <summary>
        /// Date unit choices for auto clean; GetSettingData replaces it with
        /// CalibrationIntervalDateType.GetData() minus the element at index 3.
        /// </summary>
        public List<CalibrationIntervalDateType> CleanDateTypeList = new List<CalibrationIntervalDateType>();

        /// <summary>
        /// Result of the last GetSystemLogList call; Export writes these rows and GetAllName reads
        /// values from them.
        /// </summary>
        private ObservableCollection<SystemLog> _SystemLogList;

        public ObservableCollection<SystemLog> SystemLogList
        {
            get
            {
                return _SystemLogList;
            }
            set
            {
                SetPropertyValue(ref _SystemLogList, value, "SystemLogList");
            }
        }

        private SystemLog _SystemLogSelectedItem;

        public SystemLog SystemLogSelectedItem
        {
            get
            {
                return _SystemLogSelectedItem;
            }
            set
            {
                SetPropertyValue(ref _SystemLogSelectedItem, value, "SystemLogSelectedItem");
            }
        }

        /// <summary>
        /// Rebuilt by SystemLogSelectionChanged on every grid selection change and consumed by
        /// DeleteData; its setter raises no change notification.
        /// </summary>
        private ObservableCollection<SystemLog> _SystemLogSelectedItemList;

        public ObservableCollection<SystemLog> SystemLogSelectedItemList
        {
            get { return _SystemLogSelectedItemList; }
            set { _SystemLogSelectedItemList = value; }
        }

        /// <summary>
        /// Backing field for IsShowOperationMask; MaskOperation sets it together with
        /// IsWaittingStatus around an export.
        /// </summary>
        private bool _IsShowOperateMask;
        public bool IsShowOperationMask
        {
            get
            {
                return _IsShowOperateMask;
            }
            set
            {
                SetPropertyValue(ref _IsShowOperateMask, value, () => IsShowOperationMask);
            }
        }

        /// <summary>
        /// Read through to GlobalParam on every get; having no backing field, the view rereads it
        /// only when RefreshData raises its change notification.
        /// </summary>
        public bool IsEnableSelfLogs
        {
            get { return GlobalParam.Instance.IsEnableSelfLogs; }
        }

        /// <summary>
        /// Filled by MEF composition after construction, so it is still null inside the
        /// constructor; only SettingData and Import use it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Commands are created first, then the settings are loaded into GlobalParam before
        /// RefreshData, because RefreshAllData reads AutoCleanDateType, AutoCleanInternal and
        /// IsAutoCleanSystemLog to decide what to purge.
        /// </summary>
        public SystemLogViewModel()
        {

            try
            {
                OpenSearchFlyoutCommand = new DelegateCommand(OpenSearchFlyoutMethod);
                RefreshCommand = new DelegateCommand(RefreshData);
                DeleteCommand = new DelegateCommand(DeleteData);
                SettingsCommand = new DelegateCommand(SettingData);
                SearchCommand = new DelegateCommand(SearchData);
                CheckBoxClickCommand = new DelegateCommand<String>(CheckBoxClick);
                SystemLogSelectionChangedCommand = new DelegateCommand<Controls.SelectionChangedEventArgs>(SystemLogSelectionChanged);
                ExportCommand = new DelegateCommand(Export);
                ImportCommand = new DelegateCommand(Import);

                // Whatever invokes PagingRefreshCommand reruns SearchData, so a page change
                // re-queries with the current date range and filters.
                PagingRefreshCommand = SearchCommand;
                GetSettingData();

                // Returns as soon as the worker thread starts; the filter lists and SystemLogList
                // fill in afterwards.
                RefreshData();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Opens the settings dialog with a fresh SystemLogSettingViewModel; this view model does
        /// not reread CalSettings afterwards, since GetSettingData runs only from the constructor.
        /// </summary>
        public void SettingData()
        {
            try
            {
                SystemLogSettingViewModel logVM = new SystemLogSettingViewModel();
                _uiVisualizer.ShowDialog("Cal2UI_Users_SystemLogSettingView", logVM);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Copies stored CalSettings tags into GlobalParam; each tag missing from the store falls
        /// back to a default.
        /// </summary>
        private void GetSettingData()
        {
            try
            {
                CleanDateTypeList = CalibrationIntervalDateType.GetData();
                // Index 3 of the GetData list is dropped from the choices, so every later index
                // into CleanDateTypeList refers to the shortened list.
                CleanDateTypeList.RemoveAt(3);

                // Recording is forced on when closing the event log is not allowed; otherwise it
                // follows the stored IsRecord tag, where only the exact string "1" counts as on.
                if (GlobalParam.Instance.AllowCloseEventLog == false || ReadSettingValue("IsRecord") == "1")
                {
                    GlobalParam.Instance.IsRecordSystemLog = true;
                }
                else
                {
                    GlobalParam.Instance.IsRecordSystemLog = false;
                }

                // Only the exact string "1" turns auto clean on; an empty or any other value turns
                // it off.
                if (ReadSettingValue("IsAutoClean") == "1")
                {
                    GlobalParam.Instance.IsAutoCleanSystemLog = true;
                }
                else
                {
                    GlobalParam.Instance.IsAutoCleanSystemLog = false;
                }

                // A non-numeric value makes int.Parse throw; the catch below hands it to
                // ExceptionHelper, and AutoCleanDateType then keeps whatever GlobalParam held
                // before this call.
                string interval = ReadSettingValue("AutoCleanInternal");
                if (!string.IsNullOrEmpty(interval))
                {
                    GlobalParam.Instance.AutoCleanInternal = int.Parse(interval);
                }
                else
                {
                    // Default interval of one unit when the tag is absent.
                    GlobalParam.Instance.AutoCleanInternal = 1;
                }

                string type = ReadSettingValue("AutoCleanDateType");
                if (!string.IsNullOrEmpty(type))
                {
                    // The stored tag holds the number that CalibrationIntervalDateType.Parse turns
                    // into a date unit.
                    GlobalParam.Instance.AutoCleanDateType = CalibrationIntervalDateType.Parse(int.Parse(type));
                }
                else
                {
                    // Falls back to the element at index 3 of the shortened list, which is the
                    // fifth entry in the order GetData returned.
                    GlobalParam.Instance.AutoCleanDateType = CleanDateTypeList[3];
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Looks the tag up in the CalSettings section with an empty first argument and returns the
        /// Value of the first match, or an empty string when there is none, which the callers treat
        /// as not set. The lookup is issued twice, once for the count and once for the data.
        /// </summary>
        private string ReadSettingValue(string tag)
        {
            SystemSetDAO dao = new SystemSetDAO();
            if (dao.GetValueByTag("", "CalSettings", tag).Count > 0)
            {
                var v = dao.GetValueByTag("", "CalSettings", tag);

                SystemSet value = v[0];
                return value.Value;
            }
            else
                return "";
        }

        public void OpenSearchFlyoutMethod()
        {
            OpenSearchFlyout = !OpenSearchFlyout;
        }

        /// <summary>
        /// Copies the DataGrid's current multi-selection into a new collection that replaces the
        /// previous one; the casts need e.Source to be the DataGrid.
        /// </summary>
        private void SystemLogSelectionChanged(Controls.SelectionChangedEventArgs e)
        {
            SystemLogSelectedItemList = new ObservableCollection<SystemLog>();
            for (int i = 0; i < (e.Source as Controls.DataGrid).SelectedItems.Count; i++)
            {
                SystemLogSelectedItemList.Add((SystemLog)(e.Source as Controls.DataGrid).SelectedItems[i]);
            }
        }

        /// <summary>
        /// Parses every Name as a date and returns the earliest; a null or empty list yields the
        /// current time, and a Name that is not a date makes Convert.ToDateTime throw. Fits lists
        /// built with the CreateDateList key, whose names are short date strings.
        /// </summary>
        public DateTime FindMinDate(ObservableCollection<SystemLogBase> dateList)
        {
            if (dateList != null && dateList.Count > 0)
            {
                DateTime lastDate = Convert.ToDateTime(dateList[0].Name);
                foreach (SystemLogBase temp in dateList)
                {
                    if (Convert.ToDateTime(temp.Name) < lastDate)
                    {
                        lastDate = Convert.ToDateTime(temp.Name);
                    }
                }
                return lastDate;
            }
            else
                return DateTime.Now;
        }

        public void RefreshData()
        {
            try
            {
                // Raised on the calling thread before the worker starts, so the view rereads
                // IsEnableSelfLogs from GlobalParam.
                RaisePropertyChanged(() => IsEnableSelfLogs);
                // Database queries and the auto-clean delete run on a background thread to keep
                // the UI responsive; IsBackground lets the process exit without waiting for it.
                Thread t = new Thread(() =>
                    {
                        try
                        {
                            RefreshAllData();
                            // Every filter list was just refilled with all items checked, so the
                            // six IsAll flags are set to match.
                            IsAllIP = true;
                            IsAllPC = true;
                            IsAllUser = true;
                            IsAllLogType = true;
                            IsAllSubLogType = true;
                            IsAllOperation = true;
                        }
                        catch (Exception ex)
                        {
                            // Exceptions on the worker are marshalled to the dispatcher so the
                            // handler runs on the UI thread.
                            DispatcherInvoke(() => ExceptionHelper.HandleException(ex));
                        }
                    });
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Runs the whole reload on the calling thread, which may be a worker. It clears the filter
        /// lists, refills them from the log database, purges old entries if enabled, then searches
        /// from the current begin time up to now.
        /// </summary>
        public void RefreshAllData()
        {
            // Clearing goes through the dispatcher because the view is bound to these collections.
            DispatcherInvoke(() =>
            {
                IPList.Clear();
                PCList.Clear();
                UserList.Clear();
                LogTypeList.Clear();
                SubLogTypeList.Clear();
                OperationList.Clear();
            });
            
            // One context on the system log database serves all six distinct-value queries and is
            // disposed before the purge.
            using (var ctx = Cal2Context.CreateSystemLogDbInstance(false))
            {
                GetAllNameList(ctx, IPList, "IPList", "select distinct ClientIPAddress from SystemLogs");
                GetAllNameList(ctx, PCList, "PCList", "select distinct ComputerName from SystemLogs");
                GetAllNameList(ctx, UserList, "UserList", "select distinct LoginUserName from SystemLogs");
                GetAllNameList(ctx, LogTypeList, "LogTypeList", "select distinct LogType from SystemLogs");
                GetAllNameList(ctx, SubLogTypeList, "SubLogTypeList", "select distinct LogSubType from SystemLogs");
                GetAllNameList(ctx, OperationList, "OperationList", "select distinct OperationType from SystemLogs");
            }
            
            // The cut-off counts back from now: Days uses the interval as is, Weeks multiplies it
            // by 7, Months by 30 and Year by 365. For example, an interval of 2 with Weeks
            // subtracts 14 days. If the type matches none of these, cleanDate stays at
            // DateTime.MinValue.
            DateTime cleanDate = new DateTime();
            
            // The negative day count is formed by putting "-" in front of the number's text and
            // parsing it, so 3 Months becomes int.Parse("-90").
            if (GlobalParam.Instance.AutoCleanDateType == CalibrationIntervalDateType.Days)
                cleanDate = DateTime.Now.AddDays(int.Parse("-" + GlobalParam.Instance.AutoCleanInternal.ToString()));
            else if (GlobalParam.Instance.AutoCleanDateType == CalibrationIntervalDateType.Weeks)
                cleanDate = DateTime.Now.AddDays(int.Parse("-" + (GlobalParam.Instance.AutoCleanInternal * 7).ToString()));
            else if (GlobalParam.Instance.AutoCleanDateType == CalibrationIntervalDateType.Months)
                cleanDate = DateTime.Now.AddDays(int.Parse("-" + (GlobalParam.Instance.AutoCleanInternal * 30).ToString()));
            else if (GlobalParam.Instance.AutoCleanDateType == CalibrationIntervalDateType.Year)
                cleanDate = DateTime.Now.AddDays(int.Parse("-" + (GlobalParam.Instance.AutoCleanInternal * 365).ToString()));

            // The purge runs on every call of RefreshAllData, including the one after each export,
            // not only at start-up.
            if (GlobalParam.Instance.IsAutoCleanSystemLog)
            {
                SystemLogDAO.AutoDelete(cleanDate);
            }
            
            // The end of the window moves to now on each refresh, so entries logged since the last
            // refresh fall inside it.
            SearchEndTime = DateTime.Now;

            // Goes through SearchData so the begin and end check still applies.
            SearchData();
        }

        /// <summary>
        /// Deletes the rows last selected in the grid and reloads the list with the same filters. A
        /// null selection, meaning no selection change since construction, does nothing, while an
        /// empty collection is still passed to Deletelist.
        /// </summary>
        public void DeleteData()
        {
            try
            {
                if (SystemLogSelectedItemList!= null)
                {
                    SystemLogDAO.Deletelist(SystemLogSelectedItemList);
                    // Calls GetSystemLogList directly, skipping SearchData's date check and any
                    // refresh of the filter lists.
                    GetSystemLogList();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        
        /// <summary>
        /// Writes the rows currently in SystemLogList to an .xlsx file the user picks, then opens
        /// it. The save dialog runs on the calling thread. The workbook is built in a task, and the
        /// busy mask stays up until that task ends, whether or not it succeeds.
        /// </summary>
        private void Export()
        {
            Vk.SaveFileDialog dlg = new Vk.SaveFileDialog();
            dlg.Filter = "Execl files (*.xlsx)|*.xlsx";
            // The suggested name ends in the current date as eight digits, year first.
            dlg.FileName = string.Format("ACal_Log_{0:yyyyMMdd}.xlsx", DateTime.Now);
            if (dlg.ShowDialog() == Vk.DialogResult.OK)
            {
                if (dlg.FileName == "")
                {
                    return;
                }

                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        MaskOperation(true);
                        // The localized sheet name serves as both the worksheet name and the
                        // DataTable name.
                        string sheetName = GetSheetName();
                        ExcelBuilderAdapter builder = new ExcelBuilderAdapter();
                        builder.InitializeWorkbook(Cal2.SpreadSheet.CertificateTemplate.ExcelFormat.Excel2007);
                        builder.InsertSheet(sheetName, 0);

                        DataTable dt = new DataTable(sheetName);
                        // Headers are localized; a header equal to an earlier one is not added
                        // again, since DataTable column names must be unique.
                        List<string> columnNames = GetAllColumName();
                        for (int i = 0; i < columnNames.ToArray().Length; i++)
                        {
                            if (!dt.Columns.Contains(columnNames[i]))
                                dt.Columns.Add(new DataColumn(columnNames[i], typeof(string)));
                        }
                        // GetData adds values in the same order as the headers, so the two methods
                        // must stay aligned.
                        GetData(dt);

                        // The header row goes to row 0 without style; data rows start at row 1
                        // with the cell style.
                        builder.SetNoStyleTitleValue(0, columnNames.ToArray(), sheetName);
                        builder.SetStyleCellValue(dt, 1, columnNames.ToArray(), sheetName);
                        // When log protection is enabled in GlobalParam, the sheets are locked
                        // with the configured password before the file is written.
                        if (GlobalParam.Instance.IsSystemLogProtectEnabled)
                        {
                            builder.ProtectAllNotHiddenSheet(GlobalParam.Instance.SystemLogProtectPassWord);
                        }
                        
                        builder.WriteToFile(dlg.FileName);

                        // Opens the written file with the shell's default handler for its
                        // extension.
                        if (File.Exists(dlg.FileName))
                        {
                            Process.Start(dlg.FileName);
                        }
                        // The export is itself logged when recording is on, and RefreshAllData
                        // then reloads the lists and reruns the search so the new entry shows up.
                        AddSystemLog("LANG_BUTTON_EXPORT");
                        
                        RefreshAllData();
                    }
                    catch (Exception ex)
                    {
                        // Any failure is logged and shown as an error message; the finally block
                        // still removes the mask.
                        Cal2Logger.Instance.Exception(ex);
                        ACalMessageBox.ShowError(ex.Message);
                    }
                    finally
                    {
                        MaskOperation(false);
                    }
                });
            }
        }
        
        /// <summary>
        /// Shows the import dialog only after the user answers Yes to a localized confirmation.
        /// </summary>
        private void Import()
        {
            string confirmTitle = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            string confirmMessage = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_IMPORTLOGS_CONFIRM");

            bool toImport = ACalMessageBox.ShowQuestion(confirmTitle, confirmMessage) == MessageBoxResult.Yes;
            if (toImport)
            {
                ImportProgressViewModel importModel = new ImportProgressViewModel();
                _uiVisualizer.ShowDialog("Cal2UI_Users_SystemLogImportView", importModel);
            }
        }

        /// <summary>
        /// Returns the nine export headers in the order GetData writes values. The UUT ID header
        /// heads the SequenceNumber values, and the remark header heads the LogContent values.
        /// </summary>
        private List<string> GetAllColumName()
        {
            string UutID = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID");
            string Time = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_TIME");
            string IPAddress = LanguageHelper.Instance.GetString("LANG_MODULES_COMMUNICATION_IPADDRESS");
            string PCName = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_COMPUTERNAME");
            string Users = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_USER");
            string LogType = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_LOGTYPE");
            string SubType = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_SUBLOGTYPE");
            string OperationType = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_OPERATIONTYPE");
            string Remarks = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_REMARK");

            List<string> list = new List<string>() { UutID, Time, IPAddress, PCName, Users, LogType, SubType, OperationType, Remarks };

            return list;
        }

        private string GetSheetName()
        {
            string sheetName = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG");
            return sheetName;
        }

        /// <summary>
        /// True shows the mask and the busy state, false hides both. The change goes through the
        /// dispatcher because Export calls this from a task.
        /// </summary>
        private void MaskOperation(bool isMaskOrCancel)
        {
            DispatcherInvoke(() =>
            {
                IsShowOperationMask = isMaskOrCancel;
                IsWaittingStatus = isMaskOrCancel;
            });
        }

        /// <summary>
        /// Adds one row per loaded log entry, holding nine values in the order of GetAllColumName.
        /// </summary>
        private void GetData(DataTable data)
        {
            foreach (var values in SystemLogList)
            {
                List<object> list = new List<object>() { values.SequenceNumber, values.CreateDate, values.ClientIPAddress, 
                    values.ComputerName, values.LoginUserName, values.LogType, values.LogSubType, values.OperationType, values.LogContent };
                data.Rows.Add(list.ToArray());
            }
        }

        /// <summary>
        /// Writes one entry with the localized system class, the system-log sub type and the
        /// localized operation text; nothing is written when recording is off.
        /// </summary>
        private void AddSystemLog(string operationResx)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                string logType = LanguageHelper.Instance.GetString("MODULE_CLASS_SYSTEM");
                string subType = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG");
                string operationType = LanguageHelper.Instance.GetString(operationResx);
                SystemLog systemLog = SystemLog.CreateLog(logType, subType, operationType, string.Empty, string.Empty);
                SystemLogDAO systemLogDao = new SystemLogDAO();
                systemLogDao.AddLog(systemLog);
            }
        }

        /// <summary>
        /// When the begin time is after the end time, shows a localized notice and leaves the list
        /// as it is; equal times pass.
        /// </summary>
        public void SearchData()
        {
            if (SearchBeginTime > SearchEndTime)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_STARTDATEISLATERTHANENDATE"));
            }
            else
                GetSystemLogList();
        }

        /// <summary>
        /// Queries with the current PagingInfo and date range and hands all six filter collections,
        /// items and their IsSelected state included, to the DAO.
        /// </summary>
        private void GetSystemLogList()
        {
            SystemLogList = SystemLogDAO.GetSelectedData(PagingInfo, SearchBeginTime, SearchEndTime,
                IPList, PCList, UserList, LogTypeList, SubLogTypeList, OperationList);
        }

        /// <summary>
        /// Handles a click on one of the six "all" check boxes, named by the parameter, by copying
        /// the matching IsAll flag to every item of that list. isListBoxClick is cleared meanwhile,
        /// so selectedCheckChanged does not recompute the flag from partly updated items.
        /// </summary>
        public void CheckBoxClick(string parameter)
        {
            try
            {
                isListBoxClick = false;
                switch (parameter)
                {
                    case "chkIPAddress": temp(IPList); break;
                    case "chkPC": temp(PCList); break;
                    case "chkUser": temp(UserList); break;
                    case "chkLogType": temp(LogTypeList); break;
                    case "chkSubLogType": temp(SubLogTypeList); break;
                    case "chkOperation": temp(OperationList); break;
                    default: return;
                }
                isListBoxClick = true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Finds the list's kind from the WhichList tag of its first item, reads the matching IsAll
        /// flag and assigns it to every item. A null or empty list, or an unknown tag, changes
        /// nothing.
        /// </summary>
        public void temp(ObservableCollection<SystemLogBase> List)
        {
            if (List != null && List.Count > 0)
            {
                bool isSelectedAll;
                switch (List[0].WhichList)
                {
                    case "IPList": { isSelectedAll = IsAllIP; break; }
                    case "PCList": { isSelectedAll = IsAllPC; break; }
                    case "UserList": { isSelectedAll = IsAllUser; break; }
                    case "LogTypeList": { isSelectedAll = IsAllLogType; break; }
                    case "SubLogTypeList": { isSelectedAll = IsAllSubLogType; break; }
                    case "OperationList": { isSelectedAll = IsAllOperation; break; }
                    default: { return; }
                }

                foreach (SystemLogBase temp in List)
                {
                    temp.IsSelected = isSelectedAll;
                }
            }
        }

        /// <summary>
        /// Recomputes the IsAll flag of a list after an item changed. The first pass clears the
        /// flag at the first unchecked item, and the second sets it when every item is checked.
        /// Example: with three IP items, unchecking one sets IsAllIP to false, and checking it
        /// again sets IsAllIP back to true.
        /// </summary>
        public void ListBoxClick(ObservableCollection<SystemLogBase> listTemp)
        {
            try
            {
                if (listTemp != null && listTemp.Count > 0)
                {
                    foreach (SystemLogBase temp in listTemp)
                    {
                        if (!temp.IsSelected)
                        {
                            switch (temp.WhichList)
                            {
                                case "IPList": { IsAllIP = false; break; }
                                case "PCList": { IsAllPC = false; break; }
                                case "UserList": { IsAllUser = false; break; }
                                case "LogTypeList": { IsAllLogType = false; break; }
                                case "SubLogTypeList": { IsAllSubLogType = false; break; }
                                case "OperationList": { IsAllOperation = false; break; }
                                default: { return; }
                            }
                            // One unchecked item is enough, so the scan stops there.
                            break;
                        }
                    }
                }

                if (listTemp != null && listTemp.Count > 0)
                {
                    bool isSelectedAll = true;

                    foreach (SystemLogBase temp in listTemp)
                    {
                        if (!temp.IsSelected)
                        {
                            isSelectedAll = false;
                            break;
                        }
                    }

                    if (isSelectedAll)
                    {
                        switch (listTemp[0].WhichList)
                        {
                            case "IPList": { IsAllIP = true; break; }
                            case "PCList": { IsAllPC = true; break; }
                            case "UserList": { IsAllUser = true; break; }
                            case "LogTypeList": { IsAllLogType = true; break; }
                            case "SubLogTypeList": { IsAllSubLogType = true; break; }
                            case "OperationList": { IsAllOperation = true; break; }
                            default: { return; }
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
        /// Runs the given raw SQL for distinct strings and adds one checked item per value, tagged
        /// with nameList and hooked to selectedCheckChanged. The query is enumerated on the calling
        /// thread, while each Add goes through the dispatcher. Returns the same collection it was
        /// given.
        /// </summary>
        private ObservableCollection<SystemLogBase> GetAllNameList(Cal2Context ctx, ObservableCollection<SystemLogBase> baseList, string nameList, string sqlQuery)
        {
            var Query = ctx.Database.SqlQuery<string>(sqlQuery);
            foreach (var user in Query)
            {
                SystemLogBase userNameTemp = new SystemLogBase();

                userNameTemp.Name = user;
                userNameTemp.IsSelected = true;
                userNameTemp.WhichList = nameList;
                userNameTemp.CheckChanged += new CheckChangedDelegate(selectedCheckChanged);

                DispatcherInvoke(() =>
                {
                    baseList.Add(userNameTemp);
                });
            }
            return baseList;
        }

        /// <summary>
        /// Gate for selectedCheckChanged; CheckBoxClick holds it false while pushing an IsAll flag
        /// down to the items.
        /// </summary>
        public bool isListBoxClick = true;

        /// <summary>
        /// Adds to baseList one checked item for each distinct value, among the loaded logs, of the
        /// column chosen by listName; values already present are skipped. CreateDateList uses each
        /// entry's short date string, and an unknown listName stops at the first entry.
        /// </summary>
        public void GetAllName(ObservableCollection<SystemLogBase> baseList, string listName)
        {
            using (var ctx = Cal2Context.CreateInstance(false))
            {
                var Query = ctx.Database.SqlQuery<string>("select distinct [LogType] from SystemLogs");
                foreach (var user in Query)
                {
                    string s = user;
                }
            }

            if (SystemLogList != null && SystemLogList.Count > 0)
            {
                foreach (SystemLog systemLogTemp in SystemLogList)
                {
                    String nameType = "";

                    switch (listName)
                    {
                        case "CreateDateList": { nameType = systemLogTemp.CreateDate.ToShortDateString(); break; }
                        case "IPList": { nameType = systemLogTemp.ClientIPAddress; break; }
                        case "PCList": { nameType = systemLogTemp.ComputerName; break; }
                        case "UserList": { nameType = systemLogTemp.LoginUserName; break; }
                        case "LogTypeList": { nameType = systemLogTemp.LogType; break; }
                        case "SubLogTypeList": { nameType = systemLogTemp.LogSubType; break; }
                        case "OperationList": { nameType = systemLogTemp.OperationType; break; }
                        default: { return; }
                    }

                    if (baseList.Count > 0)
                    {
                        // A value is added only when the scan reaches the last item without a
                        // match. For example, with items A and B and the value C, both comparisons
                        // differ and index 1 is the last, so C is added; the value A breaks at
                        // index 0.
                        for (int i = 0; i < baseList.Count; i++)
                        {
                            if (baseList[i].Name != nameType)
                            {
                                if (i == baseList.Count - 1)
                                {
                                    SystemLogBase systemLogBaseTemp = new SystemLogBase();
                                    systemLogBaseTemp.Name = nameType;
                                    systemLogBaseTemp.IsSelected = true;
                                    systemLogBaseTemp.WhichList = listName;
                                    systemLogBaseTemp.CheckChanged += new CheckChangedDelegate(selectedCheckChanged);
                                    baseList.Add(systemLogBaseTemp);
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        SystemLogBase systemLogBaseTemp = new SystemLogBase();
                        systemLogBaseTemp.Name = nameType;
                        systemLogBaseTemp.IsSelected = true;
                        systemLogBaseTemp.WhichList = listName;
                        systemLogBaseTemp.CheckChanged += new CheckChangedDelegate(selectedCheckChanged);
                        baseList.Add(systemLogBaseTemp);
                    }
                }
            }
        }

        /// <summary>
        /// Callback for each item's CheckChanged. It finds the item's list by its WhichList tag and
        /// lets ListBoxClick update the matching IsAll flag, unless CheckBoxClick has turned the
        /// callback off.
        /// </summary>
        private void selectedCheckChanged(SystemLogBase sender, bool selected)
        {
            try
            {
                if (isListBoxClick)
                {
                    ObservableCollection<SystemLogBase> list;

                    switch (sender.WhichList)
                    {
                        case "IPList": { list = IPList; break; }
                        case "PCList": { list = PCList; break; }
                        case "UserList": { list = UserList; break; }
                        case "LogTypeList": { list = LogTypeList; break; }
                        case "SubLogTypeList": { list = SubLogTypeList; break; }
                        case "OperationList": { list = OperationList; break; }
                        default: { return; }
                    }

                    if (list != null)
                    {
                        ListBoxClick(list);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private IDelegateCommand _PagingRefreshCommand;
        public IDelegateCommand PagingRefreshCommand
        {
            get { return _PagingRefreshCommand; }
            set
            {
                SetPropertyValue(ref _PagingRefreshCommand, value, () => PagingRefreshCommand);
            }
        }

        private object _PagingRefreshCommandParameter;
        public object PagingRefreshCommandParameter
        {
            get { return _PagingRefreshCommandParameter; }
            set
            {
                SetPropertyValue(ref _PagingRefreshCommandParameter, value, () => PagingRefreshCommandParameter);
            }
        }

        /// <summary>
        /// Loaded from PagingConfigManager on first read, under a key generated from this property,
        /// and then cached; assigning a value replaces the cached config.
        /// </summary>
        private PagingConfig _PagingInfo = null;
        public PagingConfig PagingInfo
        {
            get
            {
                if (null == _PagingInfo)
                {
                    string key = PagingConfigManager.Instance.GeneratePagingConfigKey<PagingConfig>(() => PagingInfo);
                    _PagingInfo = PagingConfigManager.Instance.GetPagingConfig(key);
                }
                return _PagingInfo;
            }
            set
            {
                SetPropertyValue(ref _PagingInfo, value, () => PagingInfo);
            }
        }

    }
}
