/*
 * Drives the screen that lists UUT reminder plans and, for the selected plan, the instruments it
 * matches. The constructor wires commands and starts a background load that resets the search
 * conditions, loads the reminders with Refresh and loads the instruments with Filter. Refresh
 * picks the selected reminder. Filter reads that selection and the shared PagingInfo to fetch one
 * page of instruments, and the pager re-runs Filter through PagingRefreshCommand. Add, Edit and
 * Delete open dialogs or call the DAOs, then call Refresh again, and they write an optional system
 * log entry. Export builds an .xls file from the selected reminder and the instrument rows that
 * are currently loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel;
using Cal2.DataAccess.DataClass;
using System.Windows.Input;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using CalroLix;
using Cal2.SpreadSheet.CertificateTemplate;
using System.IO;
using System.Diagnostics;
using Cal2.Wpf.Modules.TestProgramBase;
using System.Data;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using System.Windows;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Dongles.Client.Interfaces;
using System.Windows.Threading;
using System.Threading;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Core.Services;

namespace Cal2.Wpf.Modules.Schedules.ViewModels
{
    using NPOIValue = Cal2.SpreadSheet.CertificateTemplate.NPOIValue;
    using UUT = Cal2.DomainModel.UUT;
    using UUTSearchViewModel = Cal2.Wpf.Modules.BaseData.ViewModels.UUTSearchViewModel;
    /// <summary>
    /// 系统重构的UUT提醒计划ViewModel
    /// </summary>
    [ExportViewModel("Cal2UUTModuleReminderViewModel")]
    public class UUTReminderViewModel : ModuleViewModel
    {
        #region 初始化和本地字段

        /// <summary>
        /// Dialog service filled in by MEF composition; Add, Edit and BulidSchedule call ShowDialog
        /// on it, so it must be composed before those commands run.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// 刷新命令
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }

        /// <summary>
        /// 打开查询面板
        /// </summary>
        public IDelegateCommand OpenFilterFlyoutCommand { get; private set; }

        /// <summary>
        /// 查询命令
        /// </summary>
        public IDelegateCommand FilterCommand { get; private set; }

        /// <summary>
        /// 重置命令
        /// </summary>
        public IDelegateCommand ResetFilterCommand { get; private set; }

        /// <summary>
        /// 新建命令
        /// </summary>
        public IDelegateCommand AddCommand { get; private set; }

        /// <summary>
        /// 编辑命令
        /// </summary>
        public IDelegateCommand EditCommand { get; private set; }

        /// <summary>
        /// 双击编辑命令
        /// </summary>
        public IDelegateCommand DoubleEditCommand { get; private set; }

        /// <summary>
        /// 删除命令
        /// </summary>
        public IDelegateCommand DeleteCommand { get; private set; }

        /// <summary>
        /// 导出命令
        /// </summary>
        public IDelegateCommand ExportCommand { get; private set; }

        /// <summary>
        /// 开始校准命令
        /// </summary>
        public IDelegateCommand StartCalibrationCommand { get; private set; }

        /// <summary>
        /// 生成计划命令
        /// </summary>
        public IDelegateCommand BulidScheduleCommand { get; private set; }

        /// <summary>
        /// 仪器队列选择变化命令
        /// </summary>
        public IDelegateCommand InstrumentSelectionChangedCommand { get; private set; }

        /// <summary>
        /// UUT提醒计划选择变化命令
        /// </summary>
        public IDelegateCommand ReminderSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 添加量具测试队列
        /// </summary>
        public IDelegateCommand AddUUTTestQueueCommand { get; private set; }


        /// <summary>
        /// UUT提醒计划列表
        /// </summary>
        ObservableCollection<Reminder> _UUTReminderList = new ObservableCollection<Reminder>();
        /// <summary>
        /// Replaced as a whole by each Refresh, which assigns a new collection three times in a
        /// row, so bindings see the final collection after each assignment.
        /// </summary>
        public ObservableCollection<Reminder> UUTReminderList
        {
            get { return _UUTReminderList; }
            set { SetPropertyValue(ref _UUTReminderList, value, () => UUTReminderList); }
        }

        /// <summary>
        /// 选中的UUT提醒计划
        /// </summary>
        Reminder _UUTReminderSelectedItem;
        /// <summary>
        /// Filter reads this selection to decide which reminder's instruments to load, so it must
        /// be set before Filter runs; Edit, Delete and Export also read it.
        /// </summary>
        public Reminder UUTReminderSelectedItem
        {
            get { return _UUTReminderSelectedItem; }
            set { SetPropertyValue(ref _UUTReminderSelectedItem, value, () => UUTReminderSelectedItem); }
        }

        /// <summary>
        /// UUT列表
        /// </summary>
        ObservableCollection<UUTView> _UUTInstrumentList;
        /// <summary>
        /// Holds only the page that Filter loaded with PagingInfo, not every matching instrument,
        /// and GetData exports exactly these rows.
        /// </summary>
        public ObservableCollection<UUTView> UUTInstrumentList
        {
            get { return _UUTInstrumentList; }
            set { SetPropertyValue(ref _UUTInstrumentList, value, () => UUTInstrumentList); }
        }

        /// <summary>
        /// 选中的UUT
        /// </summary>
        UUTView _UUTInstrumnetSelectedItem;
        public UUTView UUTInstrumentSelectedItem
        {
            get { return _UUTInstrumnetSelectedItem; }
            set { SetPropertyValue(ref _UUTInstrumnetSelectedItem, value, () => UUTInstrumentSelectedItem); }
        }

        /// <summary>
        /// The setter skips SetPropertyValue, so assigning it raises no change notification;
        /// InstrumentSelectionChanged and Filter rebuild it, and StartCalibration, AddUUTTestQueue
        /// and BulidSchedule read it.
        /// </summary>
        ObservableCollection<UUTView> _UUTInstrumnetSelectedItems;
        public ObservableCollection<UUTView> UUTInstrumentSelectedItems
        {
            get { return _UUTInstrumnetSelectedItems; }
            set
            {
                _UUTInstrumnetSelectedItems = value;
            }
        }

        /// <summary>
        /// 控制筛选面板的打开或关闭
        /// </summary>
        bool _OpenFilterFlyout;
        /// <summary>
        /// Toggled by OpenFilterFlyoutMethod, and HandleMessage forces it to false when the module
        /// is navigated to.
        /// </summary>
        public bool OpenFilterFlyout
        {
            get { return _OpenFilterFlyout; }
            set { SetPropertyValue(ref _OpenFilterFlyout, value, () => OpenFilterFlyout); }
        }

        /// <summary>
        /// 筛选视图的数据上下文ViewModel
        /// </summary>
        UUTSearchViewModel _ReminderSearchViewModel = new UUTSearchViewModel();
        public UUTSearchViewModel ReminderSearchViewModel
        {
            get { return _ReminderSearchViewModel; }
            set { SetPropertyValue(ref _ReminderSearchViewModel, value, () => ReminderSearchViewModel); }
        }

        #region Excel表头信息
        /// <summary>
        /// Column and label captions are read once when the instance is constructed, so they follow
        /// the culture active at that moment; the DUTNo caption comes from the configurable DUT
        /// number setting, not from a resource key.
        /// </summary>
        string ReminderName_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_REMINDER_NAME");
        string ReminderType_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_REMINDER_TYPE");
        string ReminderParameterOne_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_DUEDATE_REMINDER");
        string ReminderParameterTwo_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_CYCLECAL_REMINDER");
        string ReminderStatus_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_REMINDER_STATUS");

        string ID_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID");
        string DUTNo_Excel = GlobalParam.Instance.DUTNoSetting.Name;
        string Name_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_NAME");
        string Model_Excel = LanguageHelper.Instance.GetString("LANG_UUT_MODEL");
        string UUTClassification_Excel = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_SERIALNUMBER_CLASSIFICATION");
        string UUTType_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UUTTYPE");
        string UUTCategory_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UUTCATEGORY");
        string CalStatus_Excel = LanguageHelper.Instance.GetString("LANG_DOMAIN_UUTCALSTATUS");
        string FactoryNo_Excel = LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO");
        string SampleNo_Excel = LanguageHelper.Instance.GetString("LANG_UUT_SAMPLENO");
        string ConsignationNo_Excel = LanguageHelper.Instance.GetString("LANG_UUT_CUSTOMNO");
        string Manufacturer_Excel = LanguageHelper.Instance.GetString("LANG_UUT_MANUFACTURER");
        string InstallLocation_Excel = LanguageHelper.Instance.GetString("LANG_UUT_INSTALLLOCATION");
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
        string CalDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CALDATE");
        string DueDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DUEDATE");
        string CreateDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CREATEDATE");
        string UpdateDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UPDATEDATE");
        string Operator_Excel = LanguageHelper.Instance.GetString("LANG_PERSON_OPERATOR");
        #endregion
        /// <summary>
        /// ViewModel的构造函数
        /// </summary>
        public UUTReminderViewModel()
            : base()
        {
            ///绑定刷新命令以及绑定事件
            RefreshCommand = new DelegateCommand(Refresh);

            ///打开筛选面板
            OpenFilterFlyoutCommand = new DelegateCommand(this.OpenFilterFlyoutMethod);

            /// 查询命令
            FilterCommand = new DelegateCommand(Filter);

            ///重置查询条件
            ResetFilterCommand = new DelegateCommand(ResetFilter);

            ///创建一个新的UUT提醒计划
            AddCommand = new DelegateCommand(Add);

            //双击编辑一台仪器
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);

            ///编辑选择的UUT提醒计划
            EditCommand = new DelegateCommand(Edit);

            ///删除选择的UUT提醒计划
            DeleteCommand = new DelegateCommand(Delete);

            ///导出UUT提醒计划的详细信息
            ExportCommand = new DelegateCommand(Export);

            ///开始校准
            StartCalibrationCommand = new DelegateCommand(StartCalibration);

            ///生成计划
            BulidScheduleCommand = new DelegateCommand(BulidSchedule);

            ///量具队列选中变化命令
            InstrumentSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(InstrumentSelectionChanged);

            ///UUT提醒计划选中变化命令
            ReminderSelectionChangedCommand = new DelegateCommand(ReminderSelectionChanged);

            ///添加量具测试队列
            AddUUTTestQueueCommand = new DelegateCommand(AddUUTTestQueue);

            // The pager is wired to FilterCommand from the start, so changing the page size
            // re-runs Filter with no argument.
            PagingRefreshCommand = FilterCommand;
            ReminderSearchViewModel.UUTTypeVisibility = true;

            // 为了载入界面的速度，把所有载入数据的操作放到线程中
            Thread newThread = new Thread(new ThreadStart(() =>
            {
                // Initial runs off the UI thread, and every property it sets, such as the lists
                // and the selections, is assigned from that thread.
                Initial();
            }));
            // A background thread does not keep the process alive if the window closes while
            // loading is still running.
            newThread.IsBackground = true;
            //转换语言
            LanguageHelper.Instance.SetNonUIThreadCulture(newThread);
            // The culture is copied to the thread before Start, so localized strings looked up
            // during Initial use the UI language.
            newThread.Start();
        }
        #endregion

        #region 初始化数据
        /// <summary>
        /// 初始化提醒计划列表
        /// </summary>
        void Initial()
        {
            try
            {
                // The waiting flag is cleared in finally, so the busy indicator also goes away
                // when loading throws and the exception is handled.
                IsWaittingStatus = true;
                ///配置查询条件
                ResetFilter();

                ///查询
                Refresh("");
                // Runs after Refresh because Filter needs the selected reminder that Refresh just
                // chose; with none selected, the instrument list stays empty.
                Filter("");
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

        #region 刷新Refresh
        /// <summary>
        /// 刷新UUT提醒计划列表
        /// </summary>
        public void Refresh()
        {
            try
            {
                // Keeps the current reminder selected across the reload when there is one, using
                // its ID, because the old object is replaced.
                if (UUTReminderSelectedItem == null)
                    Refresh("");
                else
                    Refresh(UUTReminderSelectedItem.NewReminderID);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// 刷新UUT提醒计划列表，并且选择特定的UUT提醒计划
        /// </summary>
        /// <param name="selectedID">被选择的UUT提醒计划ID</param>
        public void Refresh(string selectedID)
        {
            Reminder searchedReminder = null;
            // Three steps in order: load the reminders, give them sequence numbers, then fill in
            // each reminder's UUT count; each step returns the collection that the next step uses.
            UUTReminderList = ReminderDAO.GetUUTReminderData();
            UUTReminderList = SequencingService.SetCollectionSequence<Reminder>(UUTReminderList);
            UUTReminderList = ReminderDAO.GetReminderUUTCount(UUTReminderList);

            //如果selectedID不为空，搜索符合该id的提醒计划，否则选择第一个
            if (!string.IsNullOrEmpty(selectedID))
                searchedReminder = UUTReminderList.FirstOrDefault(t => t.NewReminderID == selectedID);

            // Selection rule: the reminder whose ID matches, otherwise the first one, otherwise
            // null. For example, with IDs A, B and C and selectedID "B", B is chosen; with "X" or
            // "", A is chosen; with an empty list, nothing is selected.
            if (UUTReminderList == null || UUTReminderList.Count == 0)
                UUTReminderSelectedItem = null;
            else
                UUTReminderSelectedItem = searchedReminder == null ? UUTReminderList[0] : searchedReminder;
        }

        /// <summary>
        /// 打开或关闭筛选面板
        /// </summary>
        public void OpenFilterFlyoutMethod()
        {
            // A single command both opens and closes the flyout; the search view model is only
            // prepared when the flyout opens.
            OpenFilterFlyout = !OpenFilterFlyout;
            if (OpenFilterFlyout)
                ReminderSearchViewModel.OpenSearchFlyoutMethod();
        }

        /// <summary>
        /// 按查询条件查询UUT提醒计划
        /// </summary>
        public void Filter()
        {
            try
            {
                Filter("");
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// 按查询条件查询UUT提醒计划，并选择指定UUT
        /// </summary>
        /// <param name="uutID">被选择的UUT的ID</param>
        public void Filter(string uutID)
        {
            // Starts with an empty list, so a reminder that is closed, or no selection at all,
            // shows no instruments rather than those of the previous reminder.
            UUTInstrumentList = new ObservableCollection<UUTView>();

            // IsOpen is compared with true, so both null and false count as closed.
            if (UUTReminderSelectedItem != null && UUTReminderSelectedItem.IsOpen == true)
            {
                UUTView tView = new UUTView();
                tView.IsTemplate = false;
                // Loads only the page described by PagingInfo, and a template UUTView with
                // IsTemplate false is passed along as the query template.
                UUTInstrumentList = UUTViewDAO.GetReminderData(PagingInfo, UUTReminderSelectedItem, tView);
                // ItemsCount is the total match count recorded in PagingInfo, not the size of this
                // page, so the reminder shows how many devices match in all.
                UUTReminderSelectedItem.QueryDeviceCount = PagingInfo.ItemsCount.ToString();
            }

            if (UUTInstrumentList != null && UUTInstrumentList.Count > 0)
            {
                //如果uutID不为空，搜索符合该id的UUT，否则选择第一个
                UUTView searchedUUT = null;
                if (!string.IsNullOrEmpty(uutID))
                    searchedUUT = UUTInstrumentList.FirstOrDefault(t => t.UUTID == uutID);
                // Same rule as in Refresh: the UUT with the matching ID, otherwise the first row;
                // AddUUTTestQueue uses this to keep the current row selected after it reloads.
                UUTInstrumentSelectedItem = searchedUUT == null ? UUTInstrumentList[0] : searchedUUT;
            }
            else
                UUTInstrumentSelectedItem = null;

            // The multi-selection is reset to just the single selected item; when nothing is
            // selected this is a one-element collection holding null, which AddUUTTestQueue
            // filters out.
            UUTInstrumentSelectedItems = new ObservableCollection<UUTView>() { UUTInstrumentSelectedItem };

            //刷新设置PagingRefreshCommand，供用户更改页尺寸控制
            PagingRefreshCommand = FilterCommand;
        }

        /// <summary>
        /// 重置查询条件
        /// </summary>
        public void ResetFilter()
        {
            // Only the search view model's conditions are reset; no query runs here, so callers
            // such as Initial and HandleMessage run Refresh themselves afterwards.
            ReminderSearchViewModel.ResetSearchCondition();
        }
        #endregion

        #region 系统日志
        /// <summary>
        /// 添加日志信息
        /// </summary>
        /// <param name="operationTypeResxName">操作类型</param>
        private void AddSystemLog(string operationTypeResxName, string temp, string instrumentTypesTemp)
        {
            // Nothing is written when system logging is turned off in the global settings.
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog tlog = new SystemLog();
                string InstrumentType = LanguageHelper.Instance.GetString("MODULE_CLASS_INSTRUMENTS");
                string ModuleName = LanguageHelper.Instance.GetString("MODULE_UUTREMINDER");
                string OperateType = LanguageHelper.Instance.GetString(operationTypeResxName);
                string OperateContent = "";
                string InstrumentTypes = "";
                // Two layouts: with no instrument types, the content is the reminder-name label
                // plus temp; otherwise the content is the factory-number label plus temp, and the
                // types go into a separate field. For example, ("...", "[A1]", "T1") logs the
                // factory-number label, ":[A1],", and the instrument-type label plus ":T1".
                if (String.IsNullOrEmpty(instrumentTypesTemp))
                {

                    OperateContent = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_REMINDER_NAME") + ":  " + temp;
                }
                else
                {

                    OperateContent = LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO") + ":" + temp + ",    ";
                    InstrumentTypes = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_INSTRUMENTTYPE") + ":" + instrumentTypesTemp;
                }
                tlog = SystemLog.CreateLog(InstrumentType,
                ModuleName,
                OperateType,
                OperateContent, InstrumentTypes);
                SystemLogDAO sysDAO = new SystemLogDAO();
                sysDAO.AddLog(tlog);
            }
        }
        #endregion

        #region 一系列操作
        /// <summary>
        /// 新建
        /// </summary>
        public void Add()
        {
            try
            {
                // A null reminder makes the shared dialog view model create a new reminder; Edit
                // passes an existing one to the same dialog view.
                NewUUTReminderViewModel nmvm = new NewUUTReminderViewModel(null)
                {
                    Title = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_NEW_REMINDER")
                };
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Schedules_NewUUTReminderView", nmvm);
                // ShowDialog returns a nullable bool, and only an explicit true counts as saved;
                // null or false leaves the list untouched and writes no log entry.
                if (result.HasValue && result.Value)
                {
                    // Reloads and selects the newly saved reminder by its ID.
                    Refresh(nmvm.Reminder.NewReminderID);
                    ///新建日志记录
                    AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", nmvm.Reminder.Name, "");

                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }

        }

        /// <summary>
        /// 编辑
        /// </summary>
        public void Edit()
        {
            // Returns silently without the edit permission; this covers the double-click path,
            // which calls Edit directly without a permission check.
            if (!IsShowEdit)
                return;
            try
            {
                // 编辑前，先查询DataBase中是否被别人删除
                Reminder reminder = ReminderDAO.GetReminderByReminderID(UUTReminderSelectedItem.NewReminderID);
                if (reminder == null)
                {
                    ///信息已被删除
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEDMESSAGE"));
                    // After the deleted message, the list is reloaded and the first reminder
                    // selected, since the old selection no longer exists.
                    Refresh("");
                    return;
                }
                NewUUTReminderViewModel nmvm = new NewUUTReminderViewModel(reminder)
                {
                    Title = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_EDIT_REMINDER")
                };

                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Schedules_NewUUTReminderView", nmvm);
                if (result.HasValue && result.Value)
                {
                    Refresh(nmvm.Reminder.NewReminderID);
                    ///编辑日志记录
                    AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", nmvm.Reminder.Name, "");

                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }


        /// <summary>
        /// 双击一行的编辑
        /// </summary>
        public void DoubleEdit(MouseButtonEventArgs e)
        {
            //找到单击到的单元格
            //如果单击的是滚动条，将不进行编辑
            //如果单击的表头，则不进行编辑
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                // Double-clicks on the scrollbar or a column header are swallowed without opening
                // the editor.
                e.Handled = true;
                return;
            }
            // Edit reads the selected reminder's ID, so a double-click with no selection is
            // ignored here.
            if (UUTReminderSelectedItem != null)
                Edit();
            e.Handled = true;
        }
        /// <summary>
        /// 开始校准
        /// </summary>
        public void StartCalibration()
        {
            try
            {
                // Nothing happens with no selected instruments.
                if (UUTInstrumentSelectedItems == null || UUTInstrumentSelectedItems.Count == 0)
                    return;
                foreach (UUTView uut in UUTInstrumentSelectedItems)
                {
                    // Every selected UUT with a type must pass the license check for that type
                    // module; the first failure ends the whole call, so none of the instruments
                    // start calibration. UUTs with no type are not checked.
                    if (uut.UUTTypeID.HasValue && !LicenseVerifyHelper.VerifyModule(uut.UUTTypeID.Value, ACalProductInfo.SoftwareVersion))
                        return;
                }
                // The view rows are turned into full UUT objects before they go to the test
                // program helper; ParentViewKey records this module as the caller.
                ObservableCollection<UUT> uuts = UUTViewDAO.GetUUTByUUTView(UUTInstrumentSelectedItems);
                TestProgramHelper helper = new TestProgramHelper() { ParentViewKey = "Module_UUTReminder" };
                helper.StartCalibration(uuts);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }


        /// <summary>
        /// 添加量具测试队列
        /// </summary>
        public void AddUUTTestQueue()
        {
            try
            {
                // Null entries are removed because Filter can leave a null item in the
                // multi-selection when the list is empty.
                List<UUTView> selectList = UUTInstrumentSelectedItems == null ? new List<UUTView>() : UUTInstrumentSelectedItems.Where(t => t != null).ToList();
                if (selectList.Count == 0)
                    return;
                List<string> uuts = selectList.Select(t => t.UUTID).ToList();
                // All selected UUT IDs are set to Pending in one call, and a single boolean
                // reports the result.
                bool result = UUTDAO.UpdateCalStatus(uuts, UUTCalStatus.Pending);
                if (result)
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_SETASPENDING_SUCCESS");
                    // Reloads the page so the changed status shows, and keeps the currently
                    // selected UUT selected.
                    Filter(UUTInstrumentSelectedItem == null ? "" : UUTInstrumentSelectedItem.UUTID);
                }
                else
                {
                    ACalMessageBox.ShowResxError("LANG_MODULE_UUT_SETASPENDING_FAILED");
                }
                // The log entry is written whether or not the update succeeded. For example,
                // factory numbers A1 and B2 give " [A1]  [B2] "; UUTs with no type add nothing to
                // the types text.
                string instrumentNos = "";
                string typeNames = "";
                foreach (var item in selectList)
                {
                    instrumentNos = instrumentNos + " [" + item.FactoryNo + "] ";
                    if (item.UUTTypeID.HasValue)
                        typeNames = typeNames + "  " + UUTTypeHelper.GetUUTType(item.UUTTypeID.Value).Name + "  ";
                }
                //日志
                AddSystemLog("LANG_MODULE_UUT_SETASPENDING", instrumentNos, typeNames);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }


        /// <summary>
        /// 生成计划
        /// </summary>
        public void BulidSchedule()
        {
            try
            {
                // The dialog receives the whole loaded page and the current selection; its result
                // is not used, and the list is not reloaded afterwards.
                UUTBuildScheduleViewModel nmvm = new UUTBuildScheduleViewModel(UUTInstrumentList, UUTInstrumentSelectedItems)
                {
                    Title = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_BUILDSCHEDULE")
                };

                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Schedules_UUTBuildScheduleView", nmvm);
            }
            catch (System.Exception ex) { ExceptionHelper.HandleException(ex); }

        }

        /// <summary>
        /// 量具队列选择被改变
        /// </summary>
        /// <param name="e"></param>
        private void InstrumentSelectionChanged(SelectionChangedEventArgs e)
        {
            // Rebuilt from the DataGrid's own SelectedItems on every change, so it always mirrors
            // the grid's current multi-selection; the event source is assumed to be a DataGrid.
            UUTInstrumentSelectedItems = new ObservableCollection<UUTView>();
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                UUTInstrumentSelectedItems.Add((UUTView)(e.Source as DataGrid).SelectedItems[i]);
            }
        }


        /// <summary>
        /// 删除
        /// </summary>
        public void Delete()
        {
            try
            {
                // Anything other than Yes cancels the delete.
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DELECTDATA")) != MessageBoxResult.Yes)
                    return;

                // The name is saved first because Refresh replaces the selection before the log
                // entry is written.
                string name = UUTReminderSelectedItem.Name;
                // Only a successful delete reloads the list, which selects the first remaining
                // reminder, and writes the log entry.
                if (ReminderDAO.Delete(UUTReminderSelectedItem.NewReminderID))
                {
                    Refresh("");


                    ///删除日志记录
                    AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD", name, "");
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// 选择提醒计划后
        /// </summary>
        private void ReminderSelectionChanged()
        {
            try
            {
                // Reloads the instruments for the newly selected reminder, starting again from the
                // first row; exceptions are caught and nothing is reported.
                Filter("");
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 导出
        /// </summary>
        public void Export()
        {
            try
            {
                // A WinForms save dialog; an empty FileName, as after a cancel, ends the export
                // before any file work.
                System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
                sfd.Filter = "Execl files (*.xls)|*.xls";
                sfd.ShowDialog();
                if (sfd.FileName == "")
                    return;

                // Starts from the UUTReminder.xls template in the UUT template folder, and the
                // values are filled into its "UUTReminderData" sheet.
                string fileName = Cal2FileSystem.Instance.CombineTemplateFilePath(false, "UUT", "UUTReminder.xls");
                ExcelBuilderAdapter adapter = new ExcelBuilderAdapter();
                adapter.InitializeWorkbook(fileName);

                ///写表格参数
                List<NPOIValue> mvalueList = new List<NPOIValue>();
                // Header cells, given as (row, column) pairs: (0,1) holds the reminder name and
                // (1,1) holds the status label with the open or close text.
                mvalueList.Add(new NPOIValue(0, 1, UUTReminderSelectedItem.Name));
                mvalueList.Add(new NPOIValue(1, 1, ReminderStatus_Excel + "：" + (UUTReminderSelectedItem.IsOpen == true ? LanguageHelper.Instance.GetString("LANG_SCHEDULE_OPEN") : LanguageHelper.Instance.GetString("LANG_SCHEDULE_CLOSE"))));
                List<string> strList = new List<string>();
                string strReminder = "";
                string strCycle = "";
                if (UUTReminderSelectedItem.IsDueDateOpen == true)
                {
                    // In en-US the parts get spaces between them, while other cultures join them
                    // directly; the text is the remain label, DueDateSpan, then DueDateTypeObject.
                    if (LanguageHelper.Instance.CurrentCulture == "en-US")
                        strList.Add(LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_REMAIN") + " " + UUTReminderSelectedItem.DueDateSpan.ToString() + " " + UUTReminderSelectedItem.DueDateTypeObject);
                    else
                        strList.Add(LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_REMAIN") + UUTReminderSelectedItem.DueDateSpan.ToString() + UUTReminderSelectedItem.DueDateTypeObject);
                }

                if (UUTReminderSelectedItem.IsOverdueOpen == true)
                    strList.Add(LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_OVERDUESEARCH"));
                if (UUTReminderSelectedItem.IsNullDueDateOpen == true)
                    strList.Add(LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NULLDUEDATE"));
                // With no condition flags on, the text is the all-checked caption instead of an
                // empty string.
                if (strList.Count == 0)
                {
                    strReminder = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_ALLCHECKED");
                }
                else
                {
                    // Parts are joined with a full-width semicolon, and the last part gets none.
                    // For example, due-date and overdue both on gives the due-date text, then "；",
                    // then the overdue text.
                    for (int i = 0; i < strList.Count; i++)
                    {
                        if (i == strList.Count - 1)
                        {
                            //最后一个项不加分号
                            strReminder += strList[i];
                        }
                        else
                        {
                            strReminder = strReminder + strList[i] + "；";
                        }
                    }
                }
                //======循环校准or非循环校准=====
                if (UUTReminderSelectedItem.IsCycleCalOpen == true)
                {
                    // Only when cycle filtering is on does IsCycleCal choose between the cyclic
                    // and acyclic captions; otherwise the cell shows the all-checked caption.
                    if (UUTReminderSelectedItem.IsCycleCal == true)
                        strCycle = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_CYCLECAL");
                    else
                        strCycle = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_ACYCLICCAL");
                }
                else
                {
                    strCycle = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_ALLCHECKED");
                }
                // The condition texts go to (1,4) and (1,10), each after its localized label and a
                // full-width colon.
                mvalueList.Add(new NPOIValue(1, 4, ReminderParameterOne_Excel + "：" + strReminder));
                mvalueList.Add(new NPOIValue(1, 10, ReminderParameterTwo_Excel + "：" + strCycle));
                adapter.SetData(mvalueList, "UUTReminderData");


                ///将仪器的数据以datatable的形式添加到节点
                DataTable dtInstrument = new DataTable("UUTReminder");
                // The order of these headers sets the column order, and GetData adds values in the
                // same order, 27 in each; the ID column receives the row's SequenceNumber.
                string[] arrName = new string[] 
                {ID_Excel,UUTType_Excel,UUTCategory_Excel,
                Customer_Excel,Name_Excel,ConsignationNo_Excel,
                FactoryNo_Excel,SampleNo_Excel,DUTNo_Excel,CalStatus_Excel,
                Manufacturer_Excel,InstallLocation_Excel,ReserveOneNo_Excel,ReserveTwoNo_Excel,ReceiveDate_Excel,
                Model_Excel,CalibrationCycle_Excel,InputSignal_Excel,Tolerance_Excel,
                OutputSignal_Excel,CalDate_Excel,DueDate_Excel,Uncertainty_Excel,ManufactureDate_Excel,
                CreateDate_Excel,UpdateDate_Excel,Operator_Excel};
                for (int i = 0; i < arrName.Length; i++)
                {
                    // Header text comes from localized strings and a configurable setting, so two
                    // labels can be the same. A duplicate column name would throw in DataTable, so
                    // a duplicate gets a generated default name instead, keeping one column for
                    // each value that GetData supplies.
                    if (dtInstrument.Columns.Contains(arrName[i]))
                    {
                        dtInstrument.Columns.Add(new DataColumn(string.Empty, typeof(string)));
                        continue;
                    }
                    dtInstrument.Columns.Add(new DataColumn(arrName[i], typeof(string)));
                }

                ///获取数据
                this.GetData(dtInstrument);

                //表格描述开始行号
                adapter.SetNoStyleTitleValue(2, arrName,
                    "UUTReminderData");

                ///从第4行开始设置datatable数据
                adapter.SetCellValue(dtInstrument, 3, arrName,
                    "UUTReminderData");
                // The file is only opened with its associated program if it exists after writing.
                adapter.WriteToFile(sfd.FileName);
                if (File.Exists(sfd.FileName))
                {
                    Process.Start(sfd.FileName);
                }
                //导出日志记录
                AddSystemLog("LANG_MODULE_CERTIFICATE_EXPORTRECORD", UUTReminderSelectedItem.Name, "");
            }
            catch (Exception e)
            {
                // Export reports errors through the logger and an error box with the exception
                // message, not through ExceptionHelper as the other commands do.
                Cal2Logger.Instance.Exception(e);
                ACalMessageBox.ShowError(e.Message);
            }
        }

        /// <summary>
        /// 组装导出的datatable的数据
        /// </summary>
        private void GetData(System.Data.DataTable data)
        {
            // These three locals are overwritten for each row, so no value carries over from one
            // instrument to the next.
            string UUTTypeString = string.Empty;
            string UUTCategory = string.Empty;
            string CustomerString = string.Empty;

            // Runs over UUTInstrumentList as Filter left it, so only the current page is exported.
            foreach (UUTView item in UUTInstrumentList)
            {
                if (item.CurrentUUTType == null)
                    UUTTypeString = "";
                else
                    UUTTypeString = item.CurrentUUTType.Name;
                UUTCategory = item.UUTCategoryName;
                CustomerString = item.CustomerName;

                // Nullable dates become short date strings in the current culture, or null for an
                // empty cell; CreateDate and UpdateDate are passed without formatting.
                data.Rows.Add(
                    item.SequenceNumber,
                    UUTTypeString,
                    UUTCategory,
                    CustomerString,
                    item.Name,
                    item.ConsignationNo,
                    item.FactoryNo,
                    item.SampleNo,
                    item.DUTNo,
                    item.CalStatus.Name,
                    item.ManufacturerName,
                    item.InstallLocation,
                    item.ReserveNoOne,
                    item.ReserveNoTwo,
                    item.ReceiveDate == null ? null : item.ReceiveDate.Value.ToShortDateString(),
                    item.Model,
                    item.CalibrationIntervalString,
                    item.InputSignalString,
                    item.ToleranceString,
                    item.OutputSignalString,
                    item.CalDate == null ? null : item.CalDate.Value.ToShortDateString(),
                    item.DueDate == null ? null : item.DueDate.Value.ToShortDateString(),
                    item.Uncertainty,
                    item.ManufactureDate == null ? null : item.ManufactureDate.Value.ToShortDateString(),
                    item.CreateDate,
                    item.UpdateDate,
                    item.Operator);
            }
        }
        #endregion

        #region 功能权限设置
        /// <summary>
        /// 是否允许新建请求
        /// </summary>
        bool _IsShowNew;
        public bool IsShowNew
        {
            get { return _IsShowNew; }
            set { SetPropertyValue(ref _IsShowNew, value, () => IsShowNew); }
        }

        /// <summary>
        /// 是否允许编辑操作
        /// </summary>
        bool _IsShowEdit;
        /// <summary>
        /// Edit checks this as well as the UI, so turning the flag off blocks both the button and
        /// the double-click path.
        /// </summary>
        public bool IsShowEdit
        {
            get { return _IsShowEdit; }
            set { SetPropertyValue(ref _IsShowEdit, value, () => IsShowEdit); }
        }

        /// <summary>
        /// 是否允许删除操作
        /// </summary>
        bool _IsShowDelete;
        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set { SetPropertyValue(ref _IsShowDelete, value, () => IsShowDelete); }
        }

        /// <summary>
        /// 是否允许查询操作
        /// </summary>
        bool _IsShowFilter;
        public bool IsShowFilter
        {
            get { return _IsShowFilter; }
            set { SetPropertyValue(ref _IsShowFilter, value, () => IsShowFilter); }
        }

        /// <summary>
        /// 是否生成计划
        /// </summary>
        bool _IsShowBuildSchedule;
        public bool IsShowBuildSchedule
        {
            get { return _IsShowBuildSchedule; }
            set { SetPropertyValue(ref _IsShowBuildSchedule, value, () => IsShowBuildSchedule); }
        }

        /// <summary>
        /// 是否开始校准
        /// </summary>
        bool _IsShowStartCalibration;
        public bool IsShowStartCalibration
        {
            get { return _IsShowStartCalibration; }
            set { SetPropertyValue(ref _IsShowStartCalibration, value, () => IsShowStartCalibration); }
        }


        /// <summary>
        /// 是否显示导出
        /// </summary>
        bool _IsShowExport;
        public bool IsShowExport
        {
            get { return _IsShowExport; }
            set { SetPropertyValue(ref _IsShowExport, value, () => IsShowExport); }
        }

        /// <summary>
        /// 添加量具测试队列
        /// </summary>
        bool _IsShowAddUUTTestQueue;
        public bool IsShowAddUUTTestQueue
        {
            get { return _IsShowAddUUTTestQueue; }
            set { SetPropertyValue(ref _IsShowAddUUTTestQueue, value, () => IsShowAddUUTTestQueue); }
        }

        /// <summary>
        /// 是否允许显示计划工具栏
        /// </summary>
        bool _IsShowToolbarOfSchedulee;
        public bool IsShowToolbarOfSchedule
        {
            get { return _IsShowToolbarOfSchedulee; }
            set { SetPropertyValue(ref _IsShowToolbarOfSchedulee, value, () => IsShowToolbarOfSchedule); }
        }

        /// <summary>
        /// 是否允许显示操作工具栏
        /// </summary>
        bool _IsShowToolbarOfCalibration;
        public bool IsShowToolbarOfCalibration
        {
            get { return _IsShowToolbarOfCalibration; }
            set { SetPropertyValue(ref _IsShowToolbarOfCalibration, value, () => IsShowToolbarOfCalibration); }
        }


        /// <summary>
        /// 设置权限
        /// </summary>
        public override void SetAuthoritys()
        {
            // Each flag maps to its own authority key, except the last two.
            IsShowNew = App.HasAuthority("Auth_Module_UUTReminder_New");
            IsShowEdit = App.HasAuthority("Auth_Module_UUTReminder_Edit");
            IsShowDelete = App.HasAuthority("Auth_Module_UUTReminder_Delete");
            IsShowFilter = App.HasAuthority("Auth_Module_UUTReminder_Filter");
            IsShowBuildSchedule = App.HasAuthority("Auth_Module_UUTReminder_BulidSchedule");
            // Start calibration and add to test queue also need the product's calibration function
            // to be shown and a license that is not limited to task management.
            IsShowStartCalibration = App.HasAuthority("Auth_Module_UUTReminder_StartCalibration") && ACalProductInfo.IsShowCalibrationFunction && !ACalProductInfo.OnlyAccessTaskManagement;
            IsShowExport = App.HasAuthority("Auth_Module_UUTReminder_Export");
            IsShowAddUUTTestQueue = App.HasAuthority("Auth_Module_UUTReminder_AddUUTTestQueue") && ACalProductInfo.IsShowCalibrationFunction && !ACalProductInfo.OnlyAccessTaskManagement;

            // The schedule toolbar shows if either of its two actions is allowed; the calibration
            // toolbar depends only on start calibration.
            IsShowToolbarOfSchedule = IsShowAddUUTTestQueue || IsShowBuildSchedule;
            IsShowToolbarOfCalibration = IsShowStartCalibration;
        }
        #endregion



        #region 浏览此模块时的处理
        /// <summary>
        /// 处理自定义消息（接受传来的消息）
        /// </summary>
        public override void HandleMessage(ModuleBase.Messaging.MessageBase message)
        {
            try
            {
                // Each time the module is navigated to, the search conditions are reset, the
                // flyout is closed and the reminders are reloaded with the current one kept
                // selected; other message types are ignored.
                if (message is NavigationMessage)
                {
                    ///配置查询条件
                    ResetFilter();
                    OpenFilterFlyout = false;

                    ///查询
                    if (UUTReminderSelectedItem == null)
                        Refresh("");
                    else
                        Refresh(UUTReminderSelectedItem.NewReminderID);
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }
        #endregion

        #region 分页Paging

        /// <summary>
        /// Assigned in the constructor and again at the end of every Filter, always to
        /// FilterCommand.
        /// </summary>
        IDelegateCommand _PagingRefreshCommand;
        /// <summary>
        /// 每页仪器列表的记录数修改之后的刷新命令
        /// </summary>
        public IDelegateCommand PagingRefreshCommand
        {
            get { return _PagingRefreshCommand; }
            set { SetPropertyValue(ref _PagingRefreshCommand, value, () => PagingRefreshCommand); }
        }

        /// <summary>
        /// 仪器列表中的Pager的刷新命令的参数
        /// </summary>
        object _PagingRefreshCommandParameter;
        /// <summary>
        /// Kept only as a bindable value; nothing in this view model reads it.
        /// </summary>
        public object PagingRefreshCommandParameter
        {
            get { return _PagingRefreshCommandParameter; }
            set { SetPropertyValue(ref _PagingRefreshCommandParameter, value, () => PagingRefreshCommandParameter); }
        }

        /// <summary>
        /// Paging控件需要的分页信息
        /// </summary>
        PagingConfig _PagingInfo;
        public PagingConfig PagingInfo
        {
            get
            {
                // Loaded once on first use from the paging config manager, using a key built from
                // this property's expression, and then cached; Filter passes it to the DAO and
                // reads ItemsCount back from it.
                if (_PagingInfo == null)
                {
                    String _HelpPagingKey = PagingConfigManager.Instance.GeneratePagingConfigKey(() => PagingInfo);
                    _PagingInfo = PagingConfigManager.Instance.GetPagingConfig(_HelpPagingKey);
                }
                return _PagingInfo;
            }
            set { SetPropertyValue(ref _PagingInfo, value, () => PagingInfo); }
        }
        #endregion
    }

}
