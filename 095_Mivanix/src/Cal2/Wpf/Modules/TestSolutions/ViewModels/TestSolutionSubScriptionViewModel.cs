/*
 * Lets the user choose which test solutions for one device class the current client subscribes to,
 * and manage the lab solutions shown beside them. The class ID given to the constructor fixes the
 * solution type. RefreshCalibrationSolutions loads the solutions allowed under the search
 * condition, orders them with the sort file, marks the ones already subscribed and selects the
 * first. The IsChecked flags form the working state that Subscribe turns into rows to save or
 * delete. The add, edit, copy and delete commands each open a dialog or ask for confirmation,
 * reload the list and write a system log entry, and the small derived classes differ only in the
 * class ID they pass.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core;
using Cal2.Wpf.Business.Helper;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Conditions;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration.ViewModels;


namespace Cal2.Wpf.Modules.TestSolutions.ViewModels
{
    /// <summary>
    /// Holds the solution list, the subscriptions already saved for this client and the current
    /// selection. The command can-execute checks and the Subscribe pass both read that shared
    /// state.
    /// </summary>
    public class TestSolutionSubScriptionViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        private string _title;
        private ObservableCollection<UUTType> _UUTTypeList;
        private UUTType _SelectedUUTType;
        private ObservableCollection<Cal2.DomainModel.TestConfiguration.NewTestSolution> _CalibrationSolutionList;
        private ObservableCollection<Cal2.DomainModel.TestConfiguration.NewTestSolution> _AllCalibrationSolutionList;
        private ObservableCollection<TestSolutionSubScription> _UserTestSolutionSubScriptionList;
        /// <summary>
        /// Reloaded on every refresh and handed to LoadConfig, so a solution's device configs
        /// always use the device list read in the same refresh.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> AllDeviceList;

        private Cal2.DomainModel.TestConfiguration.NewTestSolution _SelectedCalibrationSolution;
        private ObservableCollection<InterfaceDeviceConfigViewModel> _SolutionConfigs;
        private ObservableCollection<PropertyObserver<Cal2.DomainModel.TestConfiguration.NewTestSolution>> _PropertyObservers;

        private bool _IsShowNewUserSolution;
        /// <summary>
        /// Set once in the constructor; every refresh derives the solution type from it and every
        /// new solution gets it as its SolutionType.
        /// </summary>
        private int _UUTClassID;

        private List<string> _AutomationTypeList;

        /// <summary>
        /// MEF fills this import after the constructor has run, so only the command handlers use it
        /// and the constructor never does.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        private CalibrationSolutionCondition _SearchCalibrationSolutionCondition = new CalibrationSolutionCondition();

        #region Command

        public IDelegateCommand SubscribeCommand { get; private set; }
        public IDelegateCommand AddUserSolutionCommand { get; private set; }
        public IDelegateCommand EditUserSolutionCommand { get; private set; }
        public IDelegateCommand CopyLabSolutionCommand { get; private set; }
        public IDelegateCommand DeleteUserSolutionCommand { get; private set; }
        public IDelegateCommand SearchCalibrationSolutionCommand { get; private set; }
        public IDelegateCommand ResetCalibrationSolutionSearchCommand { get; private set; }
        #endregion
        #region Properties
        public string Title
        {
            get { return _title; }
            set
            {
                SetPropertyValue(ref _title, value, "Title");
            }
        }

        public ObservableCollection<UUTType> UUTTypeList
        {
            get { return _UUTTypeList; }
            set { SetPropertyValue(ref _UUTTypeList, value, "UUTTypeList"); }
        }

        public UUTType SelectedUUTType
        {
            get { return _SelectedUUTType; }
            set
            {
                // The reload only runs when the value really changes. It reads _UUTClassID and the
                // search condition, not this property, and any exception it throws is dropped
                // here.
                if (SetPropertyValue(ref _SelectedUUTType, value, "SelectedUUTType"))
                {
                    try
                    {
                        RefreshCalibrationSolutions();
                    }
                    catch { }
                }
            }
        }

        public ObservableCollection<Cal2.DomainModel.TestConfiguration.NewTestSolution> CalibrationSolutionList
        {
            get { return _CalibrationSolutionList; }
            set { SetPropertyValue(ref _CalibrationSolutionList, value, "CalibrationSolutionList"); }
        }

        public ObservableCollection<Cal2.DomainModel.TestConfiguration.NewTestSolution> AllCalibrationSolutionList
        {
            get { return _AllCalibrationSolutionList; }
            set { SetPropertyValue(ref _AllCalibrationSolutionList, value, "AllCalibrationSolutionList"); }
        }

        public ObservableCollection<TestSolutionSubScription> UserTestSolutionSubScriptionList
        {
            get { return _UserTestSolutionSubScriptionList; }
            set { SetPropertyValue(ref _UserTestSolutionSubScriptionList, value, "UserTestSolutionSubScriptionList"); }
        }

        public Cal2.DomainModel.TestConfiguration.NewTestSolution SelectedCalibrationSolution
        {
            get { return _SelectedCalibrationSolution; }
            set
            {
                // A new selection loads that solution's configuration against AllDeviceList and
                // exposes its non-null configs. Clearing the selection clears the configs, so the
                // detail panel never shows data from an earlier solution.
                if (SetPropertyValue(ref _SelectedCalibrationSolution, value, "SelectedCalibrationSolution"))
                {
                    if (SelectedCalibrationSolution != null)
                    {
                        _SelectedCalibrationSolution.LoadConfig(AllDeviceList);
                        SolutionConfigs = _SelectedCalibrationSolution.GetNotNullSolutionConfigs();
                    }
                    else
                    {
                        SolutionConfigs = null;
                    }
                }
            }
        }

        public ObservableCollection<InterfaceDeviceConfigViewModel> SolutionConfigs
        {
            get { return _SolutionConfigs; }
            set { SetPropertyValue(ref _SolutionConfigs, value, "SolutionConfigs"); }
        }

        public ObservableCollection<PropertyObserver<Cal2.DomainModel.TestConfiguration.NewTestSolution>> PropertyObservers
        {
            get { return _PropertyObservers; }
            set { SetPropertyValue(ref _PropertyObservers, value, "PropertyObservers"); }
        }

        /// <summary>
        /// Backs the Subscribe command's can-execute check and turns true as soon as any solution
        /// is checked. With a null or empty list it is false, so the button stays disabled.
        /// </summary>
        public bool CanSubscribe
        {
            get
            {
                if (AllCalibrationSolutionList != null)
                {
                    foreach (var item in AllCalibrationSolutionList)
                    {
                        if (item.IsChecked)
                            return true;
                    }
                }
                return false;
            }
        }

        public bool IsShowNewUserSolution
        {
            get { return _IsShowNewUserSolution; }
            set { SetPropertyValue(ref _IsShowNewUserSolution, value, "IsShowNewUserSolution"); }
        }

        /// <summary>
        /// Edit and delete need a selected solution that is a lab solution. Copy only needs a
        /// selection, so any solution can serve as the source of a copy.
        /// </summary>
        public bool IsEditEnabled
        {
            get
            {
                return SelectedCalibrationSolution != null && SelectedCalibrationSolution.IsLabSolution;
            }
        }

        public bool IsCopyEnabled
        {
            get
            {
                return SelectedCalibrationSolution != null;
            }
        }
        public bool IsDeleteEnabled
        {
            get
            {
                return SelectedCalibrationSolution != null && SelectedCalibrationSolution.IsLabSolution;
            }
        }

        public CalibrationSolutionCondition SearchCalibrationSolutionCondition
        {
            get { return _SearchCalibrationSolutionCondition; }
            set { SetPropertyValue(ref _SearchCalibrationSolutionCondition, value, () => SearchCalibrationSolutionCondition); }
        }
        public List<string> AutomationTypeList
        {
            get { return _AutomationTypeList; }
            set { SetPropertyValue(ref _AutomationTypeList, value, "AutomationTypeList"); }
        }
        #endregion

        /// <summary>
        /// Builds the commands with their can-execute checks and reads the lab-solutions authority
        /// that decides whether adding new solutions is offered. It then loads the list once, so
        /// the view opens already filled.
        /// </summary>
        public TestSolutionSubScriptionViewModel(int uutClassID)
        {
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TESTSCHEMESUBSCRIBECENTER");
            // The lambdas read the properties when the check runs, not at construction, so they
            // always follow the current selection and checkmarks.
            SubscribeCommand = new DelegateCommand(Subscribe, () => this.CanSubscribe);
            AddUserSolutionCommand = new DelegateCommand(AddUserSolution);
            EditUserSolutionCommand = new DelegateCommand(EditUserSolution, () => this.IsEditEnabled);
            CopyLabSolutionCommand = new DelegateCommand(CopyLabSolution, () => this.IsCopyEnabled);
            DeleteUserSolutionCommand = new DelegateCommand(DeleteUserSolution, () => this.IsDeleteEnabled);
            SearchCalibrationSolutionCommand = new DelegateCommand(SearchCalibrationSolution);
            ResetCalibrationSolutionSearchCommand = new DelegateCommand(ResetCalibrationSolutionSearch);

            IApp app = Application.Current as IApp;
            IsShowNewUserSolution = app.HasAuthority("Auth_MODULE_LABPROFILES_LABSOLUTIONS");
            _UUTClassID = uutClassID;
            RefreshCalibrationSolutions();

            AutomationTypeList = new List<string>
            {
                "", // Add an empty string to indicate "not selected"
                LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TESTMODE_FULL_AUTO"),
                LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TESTMODE_SEMI_AUTO"),
                LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TESTMODE_MANUALLY")
            };
        }

        /// <summary>
        /// Each call rebuilds the list objects from scratch, so any checkmark the user has not
        /// saved is lost. On exit the checkmarks show exactly the stored subscriptions.
        /// </summary>
        public void RefreshCalibrationSolutions()
        {
            try
            {
                AllDeviceList = TestConfigurationGlobal.GetAllConfigurableDeviceList();

                TestSolutionType currentType = TestSolutionType.ParseByClassID(_UUTClassID);
                // The list is assigned here, before it is sorted. If the sort file fails to load
                // further down, the outer catch reports the error and the unsorted list stays in
                // place.
                AllCalibrationSolutionList = TestSolutionAuthorityHelper.GetEnableTestSolutions(currentType.ID, this.SearchCalibrationSolutionCondition);

                List<Cal2.DomainModel.TestConfiguration.NewTestSolution> TestSolutionList = new List<Cal2.DomainModel.TestConfiguration.NewTestSolution>();

                /*读取排序文件*/
                System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
                xd.XmlResolver = null;
                // A load failure here is not caught by the inner try. It ends the whole refresh
                // through the outer handler, which is called with false.
                xd.Load(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.TestSolutionSortFile);
                System.Xml.XmlNode node = null;
                // Any failure while reading the sort entries is caught here, and the refresh goes
                // on with whatever SortIndex values were set so far. That covers a missing
                // TestSolutionSortConfig node or a repeated element name, since Add throws on a
                // duplicate key.
                try
                {
                    Dictionary<string, int> sortValues = new Dictionary<string, int>();
                    node = xd.SelectSingleNode("//TestSolutionSortConfig");
                    // Every child element other than a comment becomes one entry, with the element
                    // name as key and its SortIndex attribute as value.
                    foreach (System.Xml.XmlNode subNode in node.ChildNodes)
                    {
                        if (subNode.NodeType != System.Xml.XmlNodeType.Comment)
                            sortValues.Add(subNode.Name, Util.XmlHelper.GetAttributeIntValue(subNode, "SortIndex"));
                    }
                    foreach (Cal2.DomainModel.TestConfiguration.NewTestSolution item in AllCalibrationSolutionList)
                    {
                        // Lab solutions never take an index from the file; they keep the SortIndex
                        // they arrived with.
                        if (item.IsLabSolution)
                            continue;
                        // Slashes in the code are matched against hyphens in the element names, so
                        // a solution coded "A/1" picks up the value stored under "A-1".
                        string strTemp = item.Code.Replace('/', '-');
                        if (sortValues.Keys.Contains(strTemp))
                            item.SortIndex = sortValues[strTemp];
                    }
                }
                catch (Exception ex)
                {

                }

                // The list is split into three groups: solutions with a non-zero index, lab
                // solutions without one, and other solutions without one. Every solution falls
                // into exactly one group.
                List<Cal2.DomainModel.TestConfiguration.NewTestSolution> indexSolutions = AllCalibrationSolutionList.Where(t => t.SortIndex != 0).ToList();
                List<Cal2.DomainModel.TestConfiguration.NewTestSolution> notIndexLabSolutions = AllCalibrationSolutionList.Where(t => t.SortIndex == 0 && t.IsLabSolution).ToList();
                List<Cal2.DomainModel.TestConfiguration.NewTestSolution> notIndexNotLabSolutions = AllCalibrationSolutionList.Where(t => t.SortIndex == 0 && !t.IsLabSolution).ToList();

                //把系统方案放到最前面*/
                TestSolutionList.AddRange(notIndexLabSolutions);
                /*根据方案编号排序*/
                TestSolutionList.AddRange(indexSolutions.OrderBy(t => t.SortIndex).ToList());
                /*把用户方案放到最后面*/
                TestSolutionList.AddRange(notIndexNotLabSolutions.OrderBy(t => t.SortIndex).ToList());

                // The ordered list replaces the one assigned earlier. Observers are built only
                // after this, so they watch the objects the view actually shows.
                AllCalibrationSolutionList = Cal2.Core.Services.SequencingService.SetCollectionSequence<Cal2.DomainModel.TestConfiguration.NewTestSolution>(new ObservableCollection<Cal2.DomainModel.TestConfiguration.NewTestSolution>(TestSolutionList));
                PropertyObservers = new ObservableCollection<PropertyObserver<Cal2.DomainModel.TestConfiguration.NewTestSolution>>();
                foreach (var ts in AllCalibrationSolutionList)
                {
                    PropertyObserver<Cal2.DomainModel.TestConfiguration.NewTestSolution> tsPo = new PropertyObserver<Cal2.DomainModel.TestConfiguration.NewTestSolution>(ts);
                    // When a solution's IsChecked changes, the handler makes it the selection, so
                    // checking a row also shows its configs. The inequality test avoids re-running
                    // LoadConfig for a row that is already selected.
                    tsPo.RegisterHandler(t => t.IsChecked, t =>
                    {
                        if (SelectedCalibrationSolution != t)
                        {
                            SelectedCalibrationSolution = t;
                        }
                    }
                    );
                    PropertyObservers.Add(tsPo);
                }

                // Loads this client's stored subscriptions. Subscribe compares against this list
                // later to tell new subscriptions from removed ones.
                UserTestSolutionSubScriptionList = TestSolutionSubScriptionDAO.GetTestSolutionSubScriptions(Cal2.DomainModel.TestConfiguration.TestConfigurationGlobal.ClientID);

                // Marks every solution whose ID appears in a stored subscription. These marks are
                // set after the observers exist, so they can fire the selection handler.
                foreach (var ts in AllCalibrationSolutionList)
                {
                    var tss = UserTestSolutionSubScriptionList.FirstOrDefault(s => { return s.SolutionID == ts.ID; });
                    if (tss != null)
                        ts.IsChecked = true;
                }
                // Clearing first makes the next assignment count as a change even if item 0 was
                // already selected. That forces LoadConfig and SolutionConfigs to refresh, and it
                // cancels any selection made by the marking loop above.
                SelectedCalibrationSolution = null;
                if (AllCalibrationSolutionList != null && AllCalibrationSolutionList.Count >0)
                    SelectedCalibrationSolution = AllCalibrationSolutionList[0];
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
        }

        /// <summary>
        /// Running a search is just a full reload, since the refresh already passes
        /// SearchCalibrationSolutionCondition to the query.
        /// </summary>
        private void SearchCalibrationSolution()
        {
            RefreshCalibrationSolutions();
        }

        /// <summary>
        /// Only swaps in an empty condition and does not reload. The list changes when the next
        /// search or refresh runs with the cleared condition.
        /// </summary>
        private void ResetCalibrationSolutionSearch()
        {
            this.SearchCalibrationSolutionCondition = new CalibrationSolutionCondition();
        }

        /// <summary>
        /// Compares each solution's checkmark with the stored subscriptions. Example: stored {A, B}
        /// with A and C checked gives add = {A (existing row), C (new row)} and delete = {B}. A
        /// solution that is unchecked and not stored adds nothing.
        /// </summary>
        private void Subscribe()
        {
            try
            {
                IApp app = Application.Current as IApp;
                ObservableCollection<TestSolutionSubScription> addColl = new ObservableCollection<TestSolutionSubScription>();
                ObservableCollection<TestSolutionSubScription> deleteColl = new ObservableCollection<TestSolutionSubScription>();
                foreach (Cal2.DomainModel.TestConfiguration.NewTestSolution solution in AllCalibrationSolutionList)
                {
                    TestSolutionSubScription tss = UserTestSolutionSubScriptionList.FirstOrDefault(s => { return s.SolutionID == solution.ID; });
                    if (tss == null)
                    {
                        if (solution.IsChecked)
                        {
                            // New rows start with an empty device-config XML, IsDefault false, the
                            // current login as Operator, and the solution's own type as
                            // UUTClassID.
                            tss = new TestSolutionSubScription
                            {
                                ClientID = TestConfigurationGlobal.ClientID,
                                SolutionID = solution.ID,
                                SolutionDeviceConfigXML = "",
                                CreateDate = DateTime.Now,
                                UpdateDate = DateTime.Now,
                                Operator = app.LoginUser,
                                IsDefault = false,
                                UUTClassID = solution.SolutionType,
                            };
                            addColl.Add(tss);
                        }
                    }
                    else
                    {
                        if (solution.IsChecked)
                        {
                            // A still-checked existing row is passed to the save unchanged, next
                            // to the new rows, rather than being left out.
                            addColl.Add(tss);
                        }
                        else
                        {
                            deleteColl.Add(tss);
                        }
                    }
                }

                // The dialog is asked to close only after Save returns. If Save throws, the error
                // is shown and the dialog stays open with the user's checkmarks in place.
                TestSolutionSubScriptionDAO.Save(addColl, deleteColl);

                RaiseCloseRequest(true);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return;
            }
        }

        //  add current UUT type  
        private void AddUserSolution()
        {
            try
            {
                NewTestSolution newSolution = new NewTestSolution();
                newSolution.SolutionType = this._UUTClassID;
                NewTestSolutionDefinitionView view = new NewTestSolutionDefinitionView(newSolution, true);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemProfiles_NewTestSolutionDefinitionView", view);
                if (result.HasValue && result.Value)
                {
                    RefreshCalibrationSolutions();
                    // The logged code comes from the dialog view, not from the solution object, so
                    // it shows the code as entered in the dialog.
                    AddUserSolutionSystemLog("MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", view.SolutionCode);//日志
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return;
            }
        }

        /// <summary>
        /// Loads a fresh copy of the selected solution by ID for the dialog instead of editing the
        /// list item, so a cancelled edit leaves the shown list untouched.
        /// </summary>
        private void EditUserSolution()
        {
            try
            {
                NewTestSolution solution = NewTestSolutionDAO.GetTestSolutionByID(this.SelectedCalibrationSolution.ID);
                NewTestSolutionDefinitionView view = new NewTestSolutionDefinitionView(solution, true);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemProfiles_NewTestSolutionDefinitionView", view);
                if (result.HasValue && result.Value)
                {
                    RefreshCalibrationSolutions();
                    AddUserSolutionSystemLog("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", view.SolutionCode);//日志
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return;
            }
        }

        /// <summary>
        /// The DAO returns a copy of the selected solution, and the dialog edits that copy. After a
        /// confirmed dialog it is logged as a new record, like an added solution.
        /// </summary>
        private void CopyLabSolution()
        {
            try
            {
                NewTestSolution solution = NewTestSolutionDAO.CopyTestSolutionByID(this.SelectedCalibrationSolution.ID);
                NewTestSolutionDefinitionView view = new NewTestSolutionDefinitionView(solution, true);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemProfiles_NewTestSolutionDefinitionView", view);
                if (result.HasValue && result.Value)
                {
                    RefreshCalibrationSolutions();
                    AddUserSolutionSystemLog("MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", view.SolutionCode);//日志
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return;
            }
        }

        /// <summary>
        /// Nothing happens unless the user answers Yes. The log entry is written only if the DAO
        /// reports success, and the list is reloaded in either case.
        /// </summary>
        private void DeleteUserSolution()
        {
            try
            {
                MessageBoxResult result = ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE");
                if (result != MessageBoxResult.Yes)
                    return;

                if (NewTestSolutionDAO.DeleteLabDevice(this.SelectedCalibrationSolution.ID))
                {
                    // The code is read from the current selection before the reload below replaces
                    // the list and the selection.
                    AddUserSolutionSystemLog("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD", this.SelectedCalibrationSolution.Code);//日志
                }
                RefreshCalibrationSolutions();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Writes nothing unless system logging is switched on globally. The content has the form
        /// "&lt;label&gt;:   [code]", so code "P-01" gives the label, a colon, three spaces, then
        /// "[P-01]".
        /// </summary>
        public void AddUserSolutionSystemLog(string operationTypeResxName, string solutionCodeTemp)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)
            {//添加系统日志
                SystemLog log = new SystemLog();
                string operationObject = LanguageHelper.Instance.GetString("MODULE_CLASS_SETTINGS");
                string operationSubObject = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_LABDEVICESOLUTION");
                string operationType = LanguageHelper.Instance.GetString(operationTypeResxName);
                string operationContent = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_SOLUTIONSNO") + ":" + "   " +
                    "[" + solutionCodeTemp + "]";
                // The operation object and sub-object are fixed resource strings, so all entries
                // from this view group under the same lab-solution category; only the operation
                // type and code vary.
                log = SystemLog.CreateLog(operationObject, operationSubObject, operationType, operationContent, "");
                SystemLogDAO systemLogDAO = new SystemLogDAO();
                systemLogDAO.AddLog(log);
            }
        }


        /// <summary>
        /// The observers hold handlers that point back to this view model, so each one is disposed
        /// along with it. All is used only to visit every element, which is why its predicate
        /// always returns true.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);
            if (PropertyObservers != null)
                PropertyObservers.All(tsPo => { tsPo.Dispose(); tsPo = null; return true; });
        }
    }

    /// <summary>
    /// 100	压力
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_PressureTestSolutionSubScriptionViewModel")]
    public class PressureTestSolutionSubScriptionViewModel : TestSolutionSubScriptionViewModel
    {
        /// <summary>
        /// Fixes the class ID at 100, so every refresh and every new solution from this view uses
        /// that type.
        /// </summary>
        public PressureTestSolutionSubScriptionViewModel()
            : base(100)
        {
        }
    }

    /// <summary>
    /// 200	温度
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_TemperatureTestSolutionSubScriptionViewModel")]
    public class TemperatureTestSolutionSubScriptionViewModel : TestSolutionSubScriptionViewModel
    {
        /// <summary>
        /// Fixes the class ID at 200 for the type lookup, the query and new solutions.
        /// </summary>
        public TemperatureTestSolutionSubScriptionViewModel()
            : base(200)
        {
        }
    }

    /// <summary>
    /// 600	温湿度
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_ThermohygrometerTestSolutionSubScriptionViewModel")]
    public class ThermohygrometerTestSolutionSubScriptionViewModel : TestSolutionSubScriptionViewModel
    {
        /// <summary>
        /// Fixes the class ID at 600 for the type lookup, the query and new solutions.
        /// </summary>
        public ThermohygrometerTestSolutionSubScriptionViewModel()
            : base(600)
        {
        }
    }

    /// <summary>
    /// Exported as its own non-shared view model. Each request gets a new instance with its own
    /// list and selection.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_ProcessTestSolutionSubScriptionViewModel")]
    public class ProcessTestSolutionSubScriptionViewModel : TestSolutionSubScriptionViewModel
    {
        /// <summary>
        /// Takes its class ID from TestSolutionType.Process rather than a literal number.
        /// </summary>
        public ProcessTestSolutionSubScriptionViewModel()
            : base(TestSolutionType.Process.ID)
        {

        }
    }

    /// <summary>
    /// Exported under the temperature-field name and fixes the class ID at 500 through the base
    /// constructor.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_TemperatureFieldTestSolutionSubScriptionViewModel")]
    public class TempFieldTestSolutionSubScriptionViewModel : TestSolutionSubScriptionViewModel
    {
        public TempFieldTestSolutionSubScriptionViewModel() : base(500) { }
    }
}
