/*
 * Drives a WPF test-center screen in which a tree of instrument classifications and types decides
 * which calibration panels show, which subscribed test solutions and calibration profiles are
 * listed, and which temperature-style calibration tasks load. Setting SelectedUUTTypeNode resets
 * the panel flags from the node's class ID and starts background refreshes. Each refresh runs its
 * data-bound work through DispatcherInvoke and then picks a default solution, profile and task
 * row. Commands wired in the constructor read the shared SelectedCalibrationSolution,
 * SelectedCalProfile and task selection to start calibrations, edit or subscribe solutions, manage
 * tasks, reach calibrators and add home-page shortcuts. The class is partial, and every member
 * shown lives in this part.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml.Serialization;
using System.Threading;
using System.Collections.Generic;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Conditions;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Interfaces.Base;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.TemperatureCalBase.TemperatureController;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels.Electrical;
using Cal2.Wpf.Modules.TestProgramBase.PressureController;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Wpf.Modules.ThermohygrometerCalBase;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.CalibratorBase;
using Cal2.Wpf.Modules.HomePage.ShortCut;
using Cal2.Wpf.Modules.HomePage.ViewModels;
using Cal2.DomainModel;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.TestCenter.ViewModels
{
    [ExportViewModel("Cal2ModuleTestCenter")]
    public partial class TestCenterViewModel : ModuleViewModel
    {
        /// <summary>
        /// Filled by the composition container through [Import]. PressureControllerManagement falls
        /// back to ServiceLocator when it is still null. Every other dialog call here uses the
        /// field as it stands.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Root nodes of the classification/type tree. Initialize builds them at the Test
        /// permission level and expands them all.
        /// </summary>
        private ObservableCollection<TreeViewNode> _UUTTypeNodeList;
        /// <summary>
        /// Prompt text copied once in the constructor from the current installer profile.
        /// </summary>
        private string _SelectTestSolutionPrompt;
        /// <summary>
        /// Backing field for the tree selection. Its property setter also drives the panel flags
        /// and the refreshes.
        /// </summary>
        private TreeViewNode _SelectedUUTTypeNode;

        /// <summary>
        /// Subscribed solutions for the selected node. RefreshCalibrationSolutions replaces this
        /// list each time it runs and reorders it so default solutions come first.
        /// </summary>
        private ObservableCollection<SubscribedTestSolutionDataView> _CalibrationSolutionList;
        /// <summary>
        /// Calibrator devices of the selected solution, copied from it when the solution's config
        /// XML is loaded.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _CalibratorList;
        /// <summary>
        /// Shared current solution. The start, configure, remove, set-default, pressure-controller
        /// and shortcut paths all read it.
        /// </summary>
        private SubscribedTestSolutionDataView _SelectedCalibrationSolution;
        /// <summary>
        /// Starts as an empty condition. It is passed into every solution refresh, and
        /// ResetCalibrationSolutionSearch swaps in a new empty one.
        /// </summary>
        private CalibrationSolutionCondition _SearchCalibrationSolutionCondition = new CalibrationSolutionCondition();
        /// <summary>
        /// Kept as the opposite of _IsShowConfigPrompt. Both are written together in the finally
        /// block of RefreshCalibrationSolutions.
        /// </summary>
        private bool _IsHasCalibrationSolution;
        private bool _IsShowConfigPrompt;

        /// <summary>
        /// Device list of the selected solution, assigned only when that solution has non-empty
        /// ConfigXml.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _SolutionDeviceList;
        private ConfigurableDevice _SelectedSolutionDevice;
        /// <summary>
        /// Non-null interface-device configs of the selected solution. The refresh sets this to
        /// null when no solution is found.
        /// </summary>
        private ObservableCollection<Cal2.DomainModel.TestConfiguration.ViewModels.InterfaceDeviceConfigViewModel> _SolutionConfigs;

        /// <summary>
        /// Starts false, so CanStartCal also starts false until a refresh finds at least one
        /// solution.
        /// </summary>
        private bool _CanEditSolution;
        /// <summary>
        /// Starts true. OnSelectedItemChanged sets it to true only for type nodes.
        /// </summary>
        private bool _IsSelectedUUTType = true;
        /// <summary>
        /// Derived flag. The CanEditSolution and IsSelectedUUTType setters each recompute it.
        /// </summary>
        private bool _CanStartCal;

        /// <summary>
        /// Toggled by OpenCalProfileCommand to show or hide the calibration-profile flyout.
        /// </summary>
        private bool _OpenCalProfileVisibleFlyout;
        /// <summary>
        /// Every configurable device. It is reloaded at the start of each solution refresh and
        /// passed to LoadConfig, so it is null before the first refresh.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> AllDeviceList;
        /// <summary>
        /// Profiles the current user may use for the selected node. Each solution refresh reloads
        /// them.
        /// </summary>
        private ObservableCollection<UUTConfiguration> _CurrentUUTTypeCalProfileList;
        /// <summary>
        /// Profile used by StartCalibration, the task commands and the shortcuts. Those methods
        /// return early when it is null.
        /// </summary>
        private UUTConfiguration _SelectedCalProfile;
        /// <summary>
        /// Set once in the constructor from the product's company setting.
        /// </summary>
        private bool _IsShowUUTConfigurationColumn;
        /// <summary>
        /// The five panel flags below start true. The first node selection clears them and sets
        /// only the ones that match its class.
        /// </summary>
        private bool _IsShowPressureCalPanel = true;
        private bool _IsShowPressureController = true;
        private bool _IsShowCalibratorButton = true;

        /// <summary>
        /// Current page of task rows. RefreshTemperatureTasks and SearchTemperatureTask fill it.
        /// </summary>
        private ObservableCollection<CalibrationTaskDataView> _TemperatureCalTaskDataViewList;
        /// <summary>
        /// Focused task row. The copy, edit, delete and open-data commands are enabled only while
        /// it is non-null.
        /// </summary>
        private CalibrationTaskDataView _SelectedTemperatureCalTaskDataView;
        /// <summary>
        /// Rows chosen in the grid. Delete, batch execute (class 600) and the calibrator actions
        /// work on the whole set.
        /// </summary>
        private ObservableCollection<CalibrationTaskDataView> _TemperatureTaskSelectedItems;
        private bool _IsShowTemperatureCalPanel = true;
        private bool _IsShowThermohygrometerCalPanel = true;

        /// <summary>
        /// Status filter for RefreshTemperatureTasks. It starts at UnFinished and is changed by
        /// QueryTemperatureCalTaskByStatus.
        /// </summary>
        private TemperatureCalTaskStatus _TaskStatusOfQuery = TemperatureCalTaskStatus.UnFinished;
        private bool _IsOpenTaskQueryFlyout = false;
        private bool _IsOpenSolutionQueryFlyout = false;
        /// <summary>
        /// Set from the calibrator-task authority in SetAuthoritys.
        /// </summary>
        private bool _IsShowCreateCalibratorTask = false;
        private bool _IsShowTempControllerMgrButton = false;

        /// <summary>
        /// Re-entry guard for StartPressureCalibration. It is set at entry and cleared in that
        /// method's finally block.
        /// </summary>
        private bool handlingStart = false;

        public IDelegateCommand TemperatureControllerManagementCommand { get; private set; }
        public IDelegateCommand PressureControllerManagementCommand { get; private set; }
        public IDelegateCommand ChangeDevolperModeCommand { get; private set; }
        public IDelegateCommand GetPendingUUTCommand { get; private set; }
        public IDelegateCommand CalibrationSolutionConfigurationCommand { get; private set; }
        public IDelegateCommand RefreshCalibrationSolutionCommand { get; private set; }
        public IDelegateCommand SubScriptionCalibrationSolutionCommand { get; private set; }
        public IDelegateCommand DoubleEditCalibrationSolutionCommand { get; private set; }
        public IDelegateCommand StartCalibrationCommand { get; private set; }
        public IDelegateCommand RemoveCalibrationSolutionCommand { get; private set; }
        public IDelegateCommand OpenCalProfileCommand { get; private set; }
        public IDelegateCommand SetDefaultSolutionCommand { get; private set; }
        /// <summary>
        /// Bound to the tree's selected-item-changed event. It receives the routed event args.
        /// </summary>
        public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }
        
        public IDelegateCommand NewTemperatureCalTaskCommand { get; private set; }
        public IDelegateCommand CopyTemperatureCalTaskCommand { get; private set; }
        public IDelegateCommand EditTemperatureCalTaskCommand { get; private set; }
        public IDelegateCommand DeleteTemperatureCalTaskCommand { get; private set; }
        public IDelegateCommand QueryTemperatureCalTaskByStatusCommand { get; private set; }
        public IDelegateCommand CustomQueryTemperatureCalTaskCommand { get; private set; }
        public IDelegateCommand RefreshTemperatureCalTaskCommand { get; private set; }
        public IDelegateCommand TemperatureTaskSelectionChangedCommand { get; private set; }
        public IDelegateCommand DoubleEditTemperatureTaskCommand { get; private set; }
        public IDelegateCommand ExecuteTemperatureTaskCommand { get; private set; }

        public IDelegateCommand SearchTemperatureTaskCommand { get; private set; }
        public IDelegateCommand ResetTemperatureTaskSearchCommand { get; private set; }
        /// <summary>
        /// Opens recorded data for the focused task. It is enabled only while a task row is
        /// focused.
        /// </summary>
        public IDelegateCommand OpenTemperatureTaskDataCommand { get; private set; }

        /// <summary>
        /// Reloads the solution list, as the main refresh command does.
        /// </summary>
        public IDelegateCommand RefreshTemperatureCalibrationSolutionListCommand { get; private set; }

        public IDelegateCommand SearchCalibrationSolutionCommand { get; private set; }
        public IDelegateCommand ResetCalibrationSolutionSearchCommand { get; private set; }

        public ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get { return _UUTTypeNodeList; }
            set { SetPropertyValue(ref _UUTTypeNodeList, value, () => UUTTypeNodeList); }
        }

        /// <summary>
        /// Exposes the installer-profile prompt to the view.
        /// </summary>
        public string SelectTestSolutionPrompt
        {
            get { return _SelectTestSolutionPrompt; }
            set { SetPropertyValue(ref _SelectTestSolutionPrompt, value, () => SelectTestSolutionPrompt); }
        }

        /// <summary>
        /// The instrument class of the selected tree node: a classification node's own class, a
        /// type node's class; 0 when no such node is selected.
        /// </summary>
        private int GetUUTClassID()
        {
            // The `is` checks guard the `as` casts and also fail on a null selection. A type node
            // whose UUTType has ClassID 200 yields 200, and any other node yields 0.
            if (SelectedUUTTypeNode is UUTClassificationsTreeviewNode && SelectedUUTTypeNode.DataContext is UUTClassification)
                return (SelectedUUTTypeNode.DataContext as UUTClassification).ClassID;
            if (SelectedUUTTypeNode is UUTTypeTreeviewNode && SelectedUUTTypeNode.DataContext is UUTType)
                return (SelectedUUTTypeNode.DataContext as UUTType).ClassID;
            return 0;
        }

        /// <summary>
        /// Changing the tree selection recomputes every panel flag and reloads solutions, and for
        /// some classes also tasks.
        /// </summary>
        public TreeViewNode SelectedUUTTypeNode
        {
            get { return _SelectedUUTTypeNode; }
            set
            {
                // The body runs only when SetPropertyValue reports a real change. Reselecting the
                // same node does nothing.
                if (SetPropertyValue(ref _SelectedUUTTypeNode, value, () => SelectedUUTTypeNode))
                {
                    // All five flags are cleared first, so only the branch taken below turns any
                    // back on. The calibrator button is shown by default and hidden only for class
                    // 600.
                    IsShowPressureCalPanel = IsShowTemperatureCalPanel = IsShowTempControllerMgrButton = IsShowPressureController = IsShowThermohygrometerCalPanel = false;
                    IsShowCalibratorButton = true; 
                    // Any exception from the flag updates or from starting the refreshes is
                    // discarded. The new node stays selected.
                    try
                    {
                        var classID = GetUUTClassID ();
                        // ClassID 100 shows the pressure panel with the pressure controller. A
                        // process-instrument class or 700 shows the pressure panel without it.
                        if (classID == 100 || UUTClassificationConstant.IsProcessInstrument(classID) || classID == 700)
                        {
                            IsShowPressureController = classID == 100;
                            IsShowPressureCalPanel = true;
                        }
                        else if (classID == 200 || classID == 500)
                        {
                            // Classes 200 and 500 share the temperature panel. Only 200 also gets
                            // the temperature-controller button.
                            IsShowTemperatureCalPanel = true;
                            IsShowTempControllerMgrButton = classID == 200;
                            // Starts a background thread; the task list fills in later on the
                            // dispatcher.
                            RefreshTemperatureTasks();
                        }
                        else if (classID == 600)
                        {
                            // Class 600 uses the thermohygrometer panel, hides the calibrator
                            // button and reuses the same task refresh.
                            IsShowCalibratorButton = false;
                            IsShowThermohygrometerCalPanel = true;
                            RefreshTemperatureTasks();
                        }

                        // Runs for every class, including 0 when nothing is selected, so the
                        // solution list always follows the tree.
                        RefreshCalibrationSolutions();
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Replaced wholesale on each refresh, so bindings see a new collection rather than item
        /// changes.
        /// </summary>
        public ObservableCollection<SubscribedTestSolutionDataView> CalibrationSolutionList
        {
            get { return _CalibrationSolutionList; }
            set { SetPropertyValue(ref _CalibrationSolutionList, value, () => CalibrationSolutionList); }
        }

        /// <summary>
        /// [NotMapped] excludes the property from data-model mapping. The setter assigns the field
        /// without SetPropertyValue, so assignments raise no change notification. ConnectCalibrator
        /// and the two solution-calibrator menu handlers read it.
        /// </summary>
        [NotMapped]
        public ObservableCollection<ConfigurableDevice> CalibratorList
        {
            get { return _CalibratorList; }
            set{ _CalibratorList = value; }
        }

        public SubscribedTestSolutionDataView SelectedCalibrationSolution
        {
            get { return _SelectedCalibrationSolution; }
            set
            {
                // The follow-up work runs only on a real change. The refresh sets the property to
                // null first, so a reload always counts as a change.
                if (SetPropertyValue(ref _SelectedCalibrationSolution, value, () => SelectedCalibrationSolution))
                {
                    // Device list, configs and calibrator list are copied only when the solution
                    // carries config XML. For a null solution or empty XML, those three keep their
                    // previous values.
                    if (_SelectedCalibrationSolution != null && !string.IsNullOrEmpty(_SelectedCalibrationSolution.ConfigXml))
                    {
                        // LoadConfig needs AllDeviceList. RefreshCalibrationSolutions therefore
                        // loads that list before it assigns any selection.
                        _SelectedCalibrationSolution.LoadConfig(AllDeviceList);
                        SolutionDeviceList = _SelectedCalibrationSolution.SolutionDeviceList;
                        SolutionConfigs = _SelectedCalibrationSolution.GetNotNullSolutionConfigs();
                        CalibratorList = _SelectedCalibrationSolution.CalibratorList;
                    }
                }
            }
        }

        public CalibrationSolutionCondition SearchCalibrationSolutionCondition
        {
            get { return _SearchCalibrationSolutionCondition; }
            // Replaced by ResetCalibrationSolutionSearch. The new condition takes effect on the
            // next search or refresh.
            set { SetPropertyValue(ref _SearchCalibrationSolutionCondition, value, () => this.SearchCalibrationSolutionCondition); }
        }

        /// <summary>
        /// True when the last refresh ended with a non-empty solution list.
        /// </summary>
        public bool IsHasCalibrationSolution
        {
            get { return _IsHasCalibrationSolution; }
            set { SetPropertyValue(ref _IsHasCalibrationSolution, value, () => IsHasCalibrationSolution); }
        }

        /// <summary>
        /// Shown when the last refresh found no solutions. It is cleared when a refresh begins.
        /// </summary>
        public bool IsShowConfigPrompt
        {
            get { return _IsShowConfigPrompt; }
            set { SetPropertyValue(ref _IsShowConfigPrompt, value, () => IsShowConfigPrompt); }
        }

        public ObservableCollection<ConfigurableDevice> SolutionDeviceList
        {
            get { return _SolutionDeviceList; }
            set { SetPropertyValue(ref _SolutionDeviceList, value, () => SolutionDeviceList); }
        }

        /// <summary>
        /// Device picked in the solution's device list. It is only stored here.
        /// </summary>
        public ConfigurableDevice SelectedSolutionDevice
        {
            get { return _SelectedSolutionDevice; }
            set { SetPropertyValue(ref _SelectedSolutionDevice, value, () => SelectedSolutionDevice); }
        }

        public ObservableCollection<Cal2.DomainModel.TestConfiguration.ViewModels.InterfaceDeviceConfigViewModel> SolutionConfigs
        {
            get { return _SolutionConfigs; }
            set { SetPropertyValue(ref _SolutionConfigs, value, () => SolutionConfigs); }
        }

        /// <summary>
        /// CanStartCal becomes true only when both this flag and IsSelectedUUTType are true. The
        /// refresh turns this flag off while it reloads and on when a solution is selected.
        /// </summary>
        public bool CanEditSolution
        {
            get { return _CanEditSolution; }
            set
            {
                SetPropertyValue(ref _CanEditSolution, value, () => CanEditSolution);
                // Example: a refresh finds solutions while a classification node is selected, so
                // IsSelectedUUTType is false and CanStartCal stays false.
                if (!CanEditSolution || !IsSelectedUUTType) CanStartCal = false;
                else CanStartCal = true;
            }
        }

        /// <summary>
        /// Mirrors the CanEditSolution rule for CanStartCal and also drives CanAddShortcut.
        /// </summary>
        public bool IsSelectedUUTType
        {
            get { return _IsSelectedUUTType; }
            set
            {
                SetPropertyValue(ref _IsSelectedUUTType, value, () => IsSelectedUUTType);
                // When either flag is false, both CanStartCal and CanAddShortcut are turned off.
                if(!CanEditSolution || !IsSelectedUUTType)
                {
                    CanAddShortcut = CanStartCal = false;
                }
                else
                {
                    CanStartCal = true;
                    // Shortcuts are switched back on only for class 100. For other classes
                    // CanAddShortcut keeps whatever value it had.
                    var classId = GetUUTClassID();
                    if (classId == 100)
                    {
                        CanAddShortcut = true;
                    }
                }
            }
        }

        public bool CanStartCal
        {
            get { return _CanStartCal; }
            set { SetPropertyValue(ref _CanStartCal, value, () => CanStartCal); }
        }

        /// <summary>
        /// Toggled by OpenCalProfile. Bound to the profile flyout's open state.
        /// </summary>
        public bool OpenCalProfileVisibleFlyout
        {
            get { return _OpenCalProfileVisibleFlyout; }
            set { SetPropertyValue(ref _OpenCalProfileVisibleFlyout, value, () => OpenCalProfileVisibleFlyout); }
        }

        /// <summary>
        /// Filled by each solution refresh from UUTProfileDAO for the selected node.
        /// </summary>
        public ObservableCollection<UUTConfiguration> CurrentUUTTypeCalProfileList
        {
            get { return _CurrentUUTTypeCalProfileList; }
            set { SetPropertyValue(ref _CurrentUUTTypeCalProfileList, value, () => CurrentUUTTypeCalProfileList); }
        }

        /// <summary>
        /// Chosen automatically by the refresh, either the first profile or the type's default
        /// industry standard. StartPressureCalibration replaces it with a freshly loaded copy.
        /// </summary>
        public UUTConfiguration SelectedCalProfile
        {
            get { return _SelectedCalProfile; }
            set
            {
                SetPropertyValue(ref _SelectedCalProfile, value, () => SelectedCalProfile);
            }
        }

        /// <summary>
        /// Can-execute predicate shared by the start, configure, remove and set-default commands.
        /// </summary>
        private bool HaveSelectedCalibrationSolution()
        {
            return SelectedCalibrationSolution != null;
        }

        /// <summary>
        /// Toggles the configuration column in the view. The constructor sets it once.
        /// </summary>
        public bool IsShowUUTConfigurationColumn
        {
            get { return _IsShowUUTConfigurationColumn; }
            set { SetPropertyValue(ref _IsShowUUTConfigurationColumn , value , () => IsShowUUTConfigurationColumn); }
        }

        /// <summary>
        /// The panel flags here are written by the SelectedUUTTypeNode setter and read by the view.
        /// </summary>
        public bool IsShowPressureCalPanel
        {
            get { return _IsShowPressureCalPanel; }
            set { SetPropertyValue(ref _IsShowPressureCalPanel, value, () => IsShowPressureCalPanel); }
        }

        public bool IsShowPressureController
        {
            get { return _IsShowPressureController; }
            set { SetPropertyValue(ref _IsShowPressureController, value, () => IsShowPressureController); }
        }

        public bool IsShowCalibratorButton
        {
            get { return _IsShowCalibratorButton; }
            set { SetPropertyValue(ref _IsShowCalibratorButton, value, () => IsShowCalibratorButton); }
        }

        public bool IsShowTemperatureCalPanel
        {
            get { return _IsShowTemperatureCalPanel; }
            set { SetPropertyValue(ref _IsShowTemperatureCalPanel, value, () => IsShowTemperatureCalPanel); }
        }

        public bool IsShowThermohygrometerCalPanel
        {
            get { return _IsShowThermohygrometerCalPanel; }
            set { SetPropertyValue(ref _IsShowThermohygrometerCalPanel, value, () => IsShowThermohygrometerCalPanel); }
        }

        public ObservableCollection<CalibrationTaskDataView> TemperatureCalTaskDataViewList
        {
            get { return _TemperatureCalTaskDataViewList; }
            set { SetPropertyValue(ref _TemperatureCalTaskDataViewList, value, () => TemperatureCalTaskDataViewList); }
        }

        /// <summary>
        /// Refreshes point this at the first row. Grid bindings may also set it.
        /// </summary>
        public CalibrationTaskDataView SelectedTemperatureCalTaskDataView
        {
            get { return _SelectedTemperatureCalTaskDataView; }
            set
            {
                SetPropertyValue(ref _SelectedTemperatureCalTaskDataView, value, () => SelectedTemperatureCalTaskDataView);
            }
        }

        /// <summary>
        /// Rebuilt from the grid on each selection change, and reset to just the first row on each
        /// task refresh.
        /// </summary>
        public ObservableCollection<CalibrationTaskDataView> TemperatureTaskSelectedItems
        {
            get { return _TemperatureTaskSelectedItems; }
            set { SetPropertyValue(ref _TemperatureTaskSelectedItems, value, () => TemperatureTaskSelectedItems); }
        }

        /// <summary>
        /// Computed on demand with no notification of its own. It serves as can-execute for copy,
        /// edit, delete and open-data.
        /// </summary>
        public bool CanEditTemperatureTask
        {
            get { return SelectedTemperatureCalTaskDataView != null; }
        }

        /// <summary>
        /// Exposes the shared task-manager singleton. ChangeDevolperMode flips its IsDeveloperMode.
        /// </summary>
        public TemperatureCalTaskManager TCalTaskManager
        {
            get { return TemperatureCalTaskManager.Instance; }
        }

        /// <summary>
        /// Changed only through QueryTemperatureCalTaskByStatus, which then refreshes.
        /// </summary>
        public TemperatureCalTaskStatus TaskStatusOfQuery
        {
            get { return _TaskStatusOfQuery; }
            set { SetPropertyValue(ref _TaskStatusOfQuery, value, () => TaskStatusOfQuery); }
        }

        public bool IsOpenTaskQueryFlyout
        {
            get { return _IsOpenTaskQueryFlyout; }
            set { SetPropertyValue(ref _IsOpenTaskQueryFlyout, value, () => IsOpenTaskQueryFlyout); }
        }

        public bool IsOpenSolutionQueryFlyout
        {
            get { return _IsOpenSolutionQueryFlyout; }
            set { SetPropertyValue(ref _IsOpenSolutionQueryFlyout, value, () => IsOpenSolutionQueryFlyout); }
        }

        public bool IsShowCreateCalibratorTask
        {
            get { return _IsShowCreateCalibratorTask; }
            set { SetPropertyValue(ref _IsShowCreateCalibratorTask, value, () => IsShowCreateCalibratorTask); }
        } 

        public bool IsShowTempControllerMgrButton
        {
            get {return _IsShowTempControllerMgrButton;}
            set { SetPropertyValue(ref _IsShowTempControllerMgrButton, value, () => IsShowTempControllerMgrButton); }
        }

        #region Task Query
        /// <summary>
        /// Status choices for the custom query, filled from GetAllStatus in the constructor.
        /// </summary>
        private List<TemperatureCalTaskStatus> _TaskQuery_TaskStatusList;
        public List<TemperatureCalTaskStatus> TaskQuery_TaskStatusList
        {
            get { return _TaskQuery_TaskStatusList; }
            set { SetPropertyValue(ref _TaskQuery_TaskStatusList, value, () => TaskQuery_TaskStatusList); }
        }

        /// <summary>
        /// Starts at All. ResetTemperatureTaskSearch restores it.
        /// </summary>
        private TemperatureCalTaskStatus _TaskQuery_SelectedTaskStatus = TemperatureCalTaskStatus.All;
        public TemperatureCalTaskStatus TaskQuery_SelectedTaskStatus
        {
            get { return _TaskQuery_SelectedTaskStatus; }
            set { SetPropertyValue(ref _TaskQuery_SelectedTaskStatus, value, () => TaskQuery_SelectedTaskStatus); }
        }

        /// <summary>
        /// Types offered in the custom query. The task refresh fills it only when the
        /// classification has at least one type.
        /// </summary>
        private ObservableCollection<UUTType> _TaskQuery_TemperatureUUTTypeList;
        public ObservableCollection<UUTType> TaskQuery_TemperatureUUTTypeList
        {
            get { return _TaskQuery_TemperatureUUTTypeList; }
            set { SetPropertyValue(ref _TaskQuery_TemperatureUUTTypeList, value, () => TaskQuery_TemperatureUUTTypeList); }
        }

        /// <summary>
        /// Type filter for SearchTemperatureTask. Null means no type filter is passed.
        /// </summary>
        private UUTType _TaskQuery_SelectedUUTType;
        public UUTType TaskQuery_SelectedUUTType
        {
            get { return _TaskQuery_SelectedUUTType; }
            set { SetPropertyValue(ref _TaskQuery_SelectedUUTType, value, () => TaskQuery_SelectedUUTType); }
        }

        /// <summary>
        /// Name filter for SearchTemperatureTask. It is reset to an empty string.
        /// </summary>
        private string _TaskQuery_TaskName;
        public string TaskQuery_TaskName
        {
            get { return _TaskQuery_TaskName; }
            set { SetPropertyValue(ref _TaskQuery_TaskName, value, () => TaskQuery_TaskName); }
        }

        /// <summary>
        /// Lower date bound. It starts six months before the view model is created, and
        /// ResetTemperatureTaskSearch sets it the same way.
        /// </summary>
        private DateTime _TaskQuery_CalDateLow = DateTime.Now.AddMonths(-6);
        public DateTime TaskQuery_CalDateLow
        {
            get { return _TaskQuery_CalDateLow; }
            set { SetPropertyValue(ref _TaskQuery_CalDateLow, value, () => TaskQuery_CalDateLow); }
        }

        /// <summary>
        /// Upper date bound. It starts at creation time.
        /// </summary>
        private DateTime _TaskQuery_CalDateUp = DateTime.Now;
        public DateTime TaskQuery_CalDateUp
        {
            get { return _TaskQuery_CalDateUp; }
            set
            {
                // Only the date parts are compared. A value one day before the lower bound is
                // replaced by the lower bound, time of day included. A value on the same day at an
                // earlier hour is kept.
                if (value.Date < TaskQuery_CalDateLow.Date)
                {
                    value = TaskQuery_CalDateLow;
                }
                SetPropertyValue(ref _TaskQuery_CalDateUp, value, () => TaskQuery_CalDateUp);
            }
        }

        /// <summary>
        /// When true, SearchTemperatureTask passes an empty operator name instead of the logged-in
        /// user.
        /// </summary>
        private bool _TaskQuery_IsShowTaskOfOtherVerifier;
        public bool TaskQuery_IsShowTaskOfOtherVerifier
        {
            get { return _TaskQuery_IsShowTaskOfOtherVerifier; }
            set { SetPropertyValue(ref _TaskQuery_IsShowTaskOfOtherVerifier, value, () => TaskQuery_IsShowTaskOfOtherVerifier); }
        }

        /// <summary>
        /// Verifier names, reloaded from CalibrationTaskDataViewDAO on every task refresh.
        /// </summary>
        private List<String> _TaskQuery_VerifierList;
        public List<String> TaskQuery_VerifierList
        {
            get { return _TaskQuery_VerifierList; }
            set { SetPropertyValue(ref _TaskQuery_VerifierList, value, () => TaskQuery_VerifierList); }
        }

        /// <summary>
        /// Verifier filter for SearchTemperatureTask. It is reset to an empty string.
        /// </summary>
        private string _TaskQuery_SelectedVerifier;
        public string TaskQuery_SelectedVerifier
        {
            get { return _TaskQuery_SelectedVerifier; }
            set { SetPropertyValue(ref _TaskQuery_SelectedVerifier, value, () => TaskQuery_SelectedVerifier); }
        }

        /// <summary>
        /// Tells the search query whether the two date bounds apply.
        /// </summary>
        private bool _TaskQuery_EnableCalDate;
        public bool TaskQuery_EnableCalDate
        {
            get { return _TaskQuery_EnableCalDate; }
            set { SetPropertyValue(ref _TaskQuery_EnableCalDate, value, () => TaskQuery_EnableCalDate); }
        }

        private int _SelectedTabItemIndex = 0;
        /// <summary>
        /// HandleMessage sets 0 to show the task tab and 1 for the solution tab.
        /// </summary>
        public int SelectedTabItemIndex
        {
            get { return _SelectedTabItemIndex; }
            set
            {
                // Any tab switch also closes both query flyouts, even when the index is unchanged.
                SetPropertyValue(ref _SelectedTabItemIndex, value , () => SelectedTabItemIndex);
                IsOpenTaskQueryFlyout = false;
                IsOpenSolutionQueryFlyout = false;
            }
        }

        /// <summary>
        /// Built in the constructor. Entry 0 is an empty string, followed by the localized
        /// full-auto, semi-auto and manual labels.
        /// </summary>
        private List<string> _AutomationTypeList;
        public List<string> AutomationTypeList
        {
            get { return _AutomationTypeList; }
            set { SetPropertyValue(ref _AutomationTypeList, value, () => AutomationTypeList); }
        }

        #endregion

        /// <summary>
        /// Wires commands and search defaults only. Data loads when Initialize selects the first
        /// tree node.
        /// </summary>
        public TestCenterViewModel()
        {
            // Copies the installer profile's prompt text into the bound property.
            SelectTestSolutionPrompt = ACalInstallerProfile.Current.SelectTestSolutionPrompt;
            // Always enabled. ShowPendingUUTWindow itself returns unless a type node is selected.
            GetPendingUUTCommand = new DelegateCommand(ShowPendingUUTWindow);
            // These four commands are enabled only while a solution is selected, through
            // HaveSelectedCalibrationSolution.
            StartCalibrationCommand = new DelegateCommand(StartCalibration, HaveSelectedCalibrationSolution);
            CalibrationSolutionConfigurationCommand = new DelegateCommand(CalibrationSolutionConfiguration, HaveSelectedCalibrationSolution);
            RefreshCalibrationSolutionCommand = new DelegateCommand(Refresh);
            SubScriptionCalibrationSolutionCommand = new DelegateCommand(SubScriptionCalibrationSolution);
            // The double-click handlers receive the mouse args so they can ignore clicks on
            // scrollbars and headers.
            DoubleEditCalibrationSolutionCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditCalibrationSolution);
            RemoveCalibrationSolutionCommand = new DelegateCommand(RemoveCalibrationSolution, HaveSelectedCalibrationSolution);
            OpenCalProfileCommand = new DelegateCommand(OpenCalProfile);
            SetDefaultSolutionCommand = new DelegateCommand(SetDefaultSolution, HaveSelectedCalibrationSolution);
            OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnSelectedItemChanged);
            
            RefreshTemperatureCalTaskCommand = new DelegateCommand(RefreshTemperatureTasks);
            NewTemperatureCalTaskCommand = new DelegateCommand(NewTemperatureCalTask);
            // Copy, edit and delete need a focused task row.
            CopyTemperatureCalTaskCommand = new DelegateCommand(CopyTemperatureCalTask, ()=>CanEditTemperatureTask);
            EditTemperatureCalTaskCommand = new DelegateCommand(EditTemperatureCalTask, () => CanEditTemperatureTask);
            DeleteTemperatureCalTaskCommand = new DelegateCommand(DeleteTemperatureCalTask, () => CanEditTemperatureTask);
            TemperatureTaskSelectionChangedCommand=new DelegateCommand<SelectionChangedEventArgs>(TemperatureTaskSelectionChanged);
            DoubleEditTemperatureTaskCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditTemperatureTask);
            ExecuteTemperatureTaskCommand = new DelegateCommand(ExecuteTemperatureTask);
            TemperatureControllerManagementCommand = new DelegateCommand(TemperatureControllerManagement);
            // The command parameter carries the status ID, which QueryTemperatureCalTaskByStatus
            // parses as a byte.
            QueryTemperatureCalTaskByStatusCommand = new DelegateCommand<object>(QueryTemperatureCalTaskByStatus);
            CustomQueryTemperatureCalTaskCommand = new DelegateCommand(CustomQueryTemperatureCalTask);
            SearchTemperatureTaskCommand = new DelegateCommand(SearchTemperatureTask);
            ResetTemperatureTaskSearchCommand = new DelegateCommand(ResetTemperatureTaskSearch);

            // Calibrator menu commands. The "Solution" variants act on the selected solution's
            // calibrators.
            OpenCalibratorMenuCommand = new DelegateCommand(OpenCalibratorMenu);
            OpenSolutionCalibratorMenuCommand = new DelegateCommand(OpenSolutionCalibratorMenu);
            ManageDownloadListCommand = new DelegateCommand(ManageDownloadList);
            AddToCalibratorListCommand = new DelegateCommand(AddToCalibratorList);
            QueryCalibratorDataCommand = new DelegateCommand(QueryCalibratorData);
            OpenSendToCalibratorCommand = new DelegateCommand(OpenSendToCalibrator);
            ManageSolutionDownloadListCommand = new DelegateCommand(ManageSolutionDownloadList);
            QuerySolutionCalibratorDataCommand = new DelegateCommand(QuerySolutionCalibratorData);
            ChangeDevolperModeCommand = new DelegateCommand(ChangeDevolperMode);
            // Open-data uses the same focused-row rule as copy, edit and delete.
            OpenTemperatureTaskDataCommand = new DelegateCommand(OpenTaskData,() => CanEditTemperatureTask); 

            RefreshTemperatureCalibrationSolutionListCommand = new DelegateCommand(RefreshCalibrationSolutions);
            SearchCalibrationSolutionCommand = new DelegateCommand(SearchCalibrationSolution);
            ResetCalibrationSolutionSearchCommand = new DelegateCommand(ResetCalibrationSolutionSearch);
            // PressureControllerManagement takes an object parameter, so it is wrapped in
            // Action<object>.
            PressureControllerManagementCommand = new DelegateCommand(new Action<object>(PressureControllerManagement));

            // The paging control re-runs whichever query ran last. RefreshTemperatureTasks puts
            // this command back, and SearchTemperatureTask swaps in its own.
            PagingRefreshCommand = RefreshTemperatureCalTaskCommand;
            // Supplies every status to the custom-query status picker.
            TaskQuery_TaskStatusList = TemperatureCalTaskStatus.GetAllStatus();

            // Shows the configuration column only when the product's company setting equals the
            // single value checked here.
            this.IsShowUUTConfigurationColumn = ACalProductInfo.Company == CompanyName.HY;

            // Resets the query fields, re-stamping both date bounds at construction time.
            ResetTemperatureTaskSearch();
            // The empty first entry lets a selection mean no automation type.
            AutomationTypeList = new List<string>() { "", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TESTMODE_FULL_AUTO"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TESTMODE_SEMI_AUTO"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TESTMODE_MANUALLY") };

            // Added after the calibrator commands. CanAddShortcut starts true.
            AddMyShortcutCommand = new DelegateCommand(AddMyShortcut);
        }

        /// <summary>
        /// Opens the pressure-controller view for the current solution. The parameter is unused.
        /// </summary>
        private void PressureControllerManagement(object obj)
        {
            if(_uiVisualizer == null)
            {
                // Covers the case where composition left the field unset.
                _uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            }
            // Passes the selected solution even when it is null.
            var vm = new PressureControllerViewModel(SelectedCalibrationSolution);
            // The returned value is not read.
            var details = _uiVisualizer.Show("Cal2.Wpf.Modules.TestProgramBase.PressureController.PCView", vm, true, null);
        }

        /// <summary>
        /// The base initialization runs first. Then the hide flag is read, the tree is built and
        /// expanded, and its first type node is selected.
        /// </summary>
        public override void Initialize(IApp app, ModuleInfo moduleInfo)
        {
            base.Initialize(app, moduleInfo);
            this.IsHideInstrumentTypes = ACalInstallerProfile.Current.IsHideCalibrationInstrumentTypes;
            // Builds nodes at the Test permission level. The second argument is false.
            UUTTypeNodeList = UUTTypeTreeViewHelper.GetUUTTypeNodeList(UUTTypePermissionLevel.Test, false);

            UUTTypeTreeViewHelper.ExpandAllNodes(UUTTypeNodeList);
            // Assigning the node runs the SelectedUUTTypeNode setter, which sets the panel flags
            // and starts the first solution and task refreshes.
            SelectedUUTTypeNode = UUTTypeTreeViewHelper.GetFirstUUTTypeNode(UUTTypeNodeList);
            if (SelectedUUTTypeNode != null)
            {
                // Syncs the visual tree: the node is selected and expanded so the view shows the
                // code-side selection.
                SelectedUUTTypeNode.SelectAndExpand();
            }
        }

        /// <summary>
        /// NewValue that is not a TreeViewNode becomes null. GetUUTClassID then yields 0 and the
        /// refresh runs with no node.
        /// </summary>
        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedUUTTypeNode = e.NewValue as TreeViewNode;
            // Runs after the node is stored, so the IsSelectedUUTType setter's class-100 shortcut
            // check sees the new node.
            if (SelectedUUTTypeNode is UUTTypeTreeviewNode) IsSelectedUUTType = true; 
            else IsSelectedUUTType = false;
        }

        /// <summary>
        /// Target of RefreshCalibrationSolutionCommand. It does nothing beyond the solution
        /// refresh.
        /// </summary>
        public void Refresh()
        {
            RefreshCalibrationSolutions();
        }

        /// <summary>
        /// Runs off the UI thread so the waiting flag can show. Everything that reads or writes
        /// bound collections runs inside DispatcherInvoke, and the flags around it are set from the
        /// worker thread.
        /// </summary>
        public void RefreshCalibrationSolutions()
        {
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // Closes both query flyouts and hides the no-solution prompt before loading.
                    IsOpenTaskQueryFlyout = false;
                    IsOpenSolutionQueryFlyout = false;
                    IsShowConfigPrompt = false;
                    IsWaittingStatus = true;
                    string selectedSolutionID = string.Empty;
                    // The previous solution's ID is captured before the list is replaced, so the
                    // same solution can be reselected afterwards.
                    if (this.SelectedCalibrationSolution != null) selectedSolutionID = this.SelectedCalibrationSolution.SolutionID;
                   
                    // Called with false on the worker thread before any dispatcher work.
                    GlobalDAO.Initialize(false);
                    var app = Application.Current as IApp;
                    DispatcherInvoke(() =>
                    {
                        // Turning this off also forces CanStartCal off while the lists reload.
                        CanEditSolution = false;
                        //一定要最先加载，因为XML反序列化需要用到
                        AllDeviceList = TestConfigurationGlobal.GetAllConfigurableDeviceList();

                        #region 获取工序
                        // May return null or an empty list. In that case SelectedCalProfile keeps
                        // its previous value.
                        CurrentUUTTypeCalProfileList = UUTProfileDAO.GetUserEnableProfiles(SelectedUUTTypeNode);
                        var uutTypeID = 0;
                        // Example: a type node with three profiles and a matching
                        // IndustryStandardSettings entry whose default ID equals the second
                        // profile selects the second. Without a match it selects the first. For a
                        // classification node the first profile is always taken.
                        if (CurrentUUTTypeCalProfileList != null && CurrentUUTTypeCalProfileList.Count > 0)
                        {
                            if (SelectedUUTTypeNode is UUTTypeTreeviewNode)
                            {
                                if (SelectedUUTTypeNode.DataContext is UUTType)
                                {
                                    uutTypeID = (SelectedUUTTypeNode.DataContext as UUTType).UUTTypeID;
                                    // Looks up the type's industry-standard setting. Only the
                                    // first entry with a matching UUTTypeID counts.
                                    var isSettings = GlobalParam.Instance.IndustryStandardSettings.FirstOrDefault(t => t.UUTTypeID == uutTypeID);
                                    // The first profile is the fallback, replaced below only when
                                    // the default ID is found.
                                    SelectedCalProfile = CurrentUUTTypeCalProfileList[0];
                                    if (isSettings != null)
                                    {
                                        var cal = CurrentUUTTypeCalProfileList.FirstOrDefault(t => t.ID.Equals(isSettings.DefaultIndustryStandardID));
                                        if (cal != null) SelectedCalProfile = cal;
                                    }
                                }
                            }
                            else
                            {
                                SelectedCalProfile = CurrentUUTTypeCalProfileList[0];
                            }

                        }
                        #endregion

                        // Loads this client's subscribed solutions for the node, filtered by the
                        // search condition. AllDeviceList is passed in for their device data.
                        CalibrationSolutionList = TestSolutionAuthorityHelper.GetSubscribedTestSolutionList(TestConfigurationGlobal.ClientID, SelectedUUTTypeNode, SearchCalibrationSolutionCondition, AllDeviceList);

                        // The SequencingService pass runs before the sort below, on the list order
                        // returned by the DAO.
                        CalibrationSolutionList = SequencingService.SetCollectionSequence(CalibrationSolutionList);
                        // IsDefault is a nullable bool. Descending order puts true first, then
                        // false, then null. Ties are broken by IsLabSolution descending. LINQ
                        // ordering is stable, so rows that tie on both keep their earlier order.
                        var temp = CalibrationSolutionList.OrderByDescending(s=>s.IsDefault).ThenByDescending(t => t.IsLabSolution);
                        CalibrationSolutionList = new ObservableCollection<SubscribedTestSolutionDataView>(temp);
                        // Cleared first so the assignment below always counts as a change and the
                        // selected solution's config is loaded.
                        SelectedCalibrationSolution = null;
                        if (CalibrationSolutionList != null && CalibrationSolutionList.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(selectedSolutionID))
                            {
                                // Reselects by SolutionID. If the previous solution is no longer
                                // listed, the first row is used.
                                var currentTestSelection = CalibrationSolutionList.FirstOrDefault(t => t.SolutionID.Equals(selectedSolutionID));
                                if (currentTestSelection != null) SelectedCalibrationSolution = currentTestSelection;
                            }
                            if(SelectedCalibrationSolution==null) SelectedCalibrationSolution = CalibrationSolutionList[0];
                            // Enables editing. CanStartCal then follows IsSelectedUUTType.
                            CanEditSolution = true;
                            // Loads the reference configuration of the newly selected solution.
                            // The returned device list is not used here.
                            if(SelectedCalibrationSolution != null)SelectedCalibrationSolution.LoadReferenceConfig();
                        }
                        else
                        {
                            // With no solutions the configs are cleared. SolutionDeviceList and
                            // CalibratorList keep their last values.
                            SolutionConfigs = null;
                            CanEditSolution = false;
                        }
                    });
                }
                catch (Exception ex)
                {
                    // Reports the error through the shared handler. The finally block still
                    // updates the flags.
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    // Runs on the worker thread after the dispatcher block, whether it succeeded
                    // or threw.
                    IsWaittingStatus = false;
                    // A null or empty list counts as no solutions and turns the configuration
                    // prompt on.
                    IsHasCalibrationSolution = CalibrationSolutionList != null && CalibrationSolutionList.Count > 0;
                    IsShowConfigPrompt = !IsHasCalibrationSolution;
                }
            }));
            // A background thread does not keep the process alive on exit.
            thread.IsBackground = true;
            // Gives the worker thread the UI language, so localized strings built off the UI
            // thread match.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start(); 
        }

        /// <summary>
        /// 搜索测试方案。
        /// </summary>
        private void SearchCalibrationSolution()
        {
            // The search uses SearchCalibrationSolutionCondition, which the refresh already
            // passes, so searching is just a refresh.
            RefreshCalibrationSolutions();
        }

        /// <summary>
        /// 重置测试方案搜索条件
        /// </summary>
        private void ResetCalibrationSolutionSearch()
        {
            // Replaces the condition only. The list changes on the next search or refresh.
            SearchCalibrationSolutionCondition = new CalibrationSolutionCondition();
        }

        /// <summary>
        /// Shared entry for the start command and the class-100 double-click. It needs a profile
        /// and a licence check for the profile's type.
        /// </summary>
        private void StartCalibration()
        {
            if (SelectedCalProfile == null) return;
            if (!LicenseVerifyHelper.VerifyModule(SelectedCalProfile.UUTTypeID, ACalProductInfo.SoftwareVersion)) return;
            // Only the thermohygrometer class constant takes the online-solution route. Every
            // other class goes through StartPressureCalibration.
            if (SelectedCalProfile.UUTClassID == UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS)
            {
                StartThermohygrometerCalibration();
            }
            else
            {
                StartPressureCalibration();
            }
        }

        /// <summary>
        /// Full start sequence: reload the profile, check the licence, verify the solution in a
        /// dialog, resolve the test-program view model and fill its configuration, show it, then
        /// reload the solution and save back the settings the run changed.
        /// </summary>
        private void StartPressureCalibration()
        {
            try
            {
                // A second start while one is running returns at once. The finally block still
                // runs but only clears a flag that is already set.
                if (handlingStart) return;
                handlingStart = true;
                if (SelectedCalProfile == null) return;
                // Swaps the selected profile for a fresh copy loaded by ID. The item settings
                // loaded next are attached to that copy.
                SelectedCalProfile = UUTProfileDAO.GetUUTProfile(SelectedCalProfile.ID);
                //先加载工序的检定项配置。。
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { this.SelectedCalProfile }, null);

                // The profile's test-program key selects which view model the locator creates
                // below.
                string testProgram = SelectedCalProfile.TestProgramDefinition.TestProgram;
                // Only a type node supplies the UUTType the program needs. On a classification
                // node the method returns quietly.
                if (!(SelectedUUTTypeNode is UUTTypeTreeviewNode)) return;
                UUTType checkUUTType = SelectedUUTTypeNode.DataContext as UUTType;
                // Reloads the device config from AllDeviceList so the licence check and verify
                // dialog see current devices.
                SelectedCalibrationSolution.LoadConfig(AllDeviceList);

                // Stops when the intelligent-recognizer licence check fails for this solution and
                // class.
                if (!new TestProgramHelper().CheckInteligentRecogizierLicense(SelectedCalibrationSolution.TestSolution, checkUUTType.ClassID))
                {
                    return;
                }

                // The verify dialog hides its reselect button, because the solution is fixed here.
                var verifyTestSolutionViewModel = new VerifyTestSolutionViewModel(SelectedCalibrationSolution, checkUUTType) { ReselectButtonVisibility = Visibility.Collapsed };

                var verifyViewRet = _uiVisualizer.ShowDialog("Cal2UI_TestSolutions_VerifyTestSolutionView", verifyTestSolutionViewModel);

                // A null or false dialog result cancels the start.
                if (verifyViewRet == null || !verifyViewRet.Value)
                {
                    return;
                }

                object vm;
                // Resolves the test-program view model by key. When the key is unknown, nothing is
                // shown.
                if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(testProgram, out vm)) return;
                TestProgramViewModelBase testProgramVm = vm as TestProgramViewModelBase;
                // A new configuration on each start, so no settings carry over from an earlier
                // run.
                testProgramVm.TestConfiguration = new TestProgramConfiguration();
                testProgramVm.TestConfiguration.SubscribedTestSolutionID = this.SelectedCalibrationSolution.SubScriptionID;
                testProgramVm.TestConfiguration.Configuration = SelectedCalProfile;
                testProgramVm.TestConfiguration.TestSolution = this.SelectedCalibrationSolution.TestSolution;
                testProgramVm.TestConfiguration.UUTType = checkUUTType;
                // Records that the program was opened from the UUT-type entry point.
                testProgramVm.TestConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.UUTType;

                //设置参考标准器
                if (!string.IsNullOrEmpty(SelectedCalibrationSolution.ReferenceConfigXML))
                {
                    // Reference settings are copied only when the solution has reference XML.
                    // Specified references resolve through LabDeviceDAO before they are handed
                    // over.
                    var devList = SelectedCalibrationSolution.LoadReferenceConfig();
                    if (SelectedCalibrationSolution.IsUsingSpecifiedReferences)
                    {
                        SelectedCalibrationSolution.UsingReferences = LabDeviceDAO.GetConfigurableDevices(devList);
                        testProgramVm.TestConfiguration.UsingReferences = SelectedCalibrationSolution.UsingReferences;
                        testProgramVm.TestConfiguration.UsingReferenceGroups = SelectedCalibrationSolution.UsingReferenceGroups;
                        testProgramVm.TestConfiguration.IsUsingSpecifiedReference = SelectedCalibrationSolution.IsUsingSpecifiedReferences;
                        testProgramVm.TestConfiguration.MeasurementReferenceDeviceID = SelectedCalibrationSolution.MeasurementReferenceDeviceID;
                    }
                    // Passes the inner-module flag whenever reference XML exists, whether or not
                    // specified references are used.
                    testProgramVm.TestConfiguration.IsAddInnerModuleInfo = SelectedCalibrationSolution.IsAddInnerModuleInfo;
                    
                    // Builds a new string instance from each measurement-standard entry.
                    testProgramVm.TestConfiguration.UsingMeasurementStandards = SelectedCalibrationSolution.UsingMeasurementStandardInfos.Select(item =>
                    {
                        return new string(item.ToCharArray());
                    }).ToList();
                }
                // An empty work medium falls back to the pressure source's medium in the test
                // solution.
                if (string.IsNullOrEmpty(SelectedCalibrationSolution.WorkMedium))
                    testProgramVm.TestConfiguration.WorkMedium = TestSolutionAuthorityHelper.GetPressureSourceWorkMedium(SelectedCalibrationSolution.TestSolution);
                else
                    testProgramVm.TestConfiguration.WorkMedium = SelectedCalibrationSolution.WorkMedium;  

                testProgramVm.TestConfiguration.SettingWorkMediumBeforeCal = SelectedCalibrationSolution.SettingWorkMediumBeforeCal;
                testProgramVm.TestConfiguration.UsingTraditionalModel= SelectedCalibrationSolution.UsingTraditionalModel;
                //使用手工配置的压力站信息
                testProgramVm.TestConfiguration.StationNumber = SelectedCalibrationSolution.StationNumber;
                // Process instruments replace the pressure station list with the process station
                // list and count it. Example: three process station entries give StationNumber 3.
                testProgramVm.TestConfiguration.PressureStationInfomation = SelectedCalibrationSolution.PressureStationInfomation;
                //过程仪表支持多压力站
                if (UUTClassificationConstant.IsProcessInstrument(SelectedCalProfile.CurrentUUTClassification.ClassID))
                {
                    testProgramVm.TestConfiguration.PressureStationInfomation = SelectedCalibrationSolution.ProcessStationInfomation;
                    testProgramVm.TestConfiguration.StationNumber = SelectedCalibrationSolution.ProcessStationInfomation.Count();
                }
                // Layout method and the multi-channel station configs are passed whatever the
                // class.
                testProgramVm.TestConfiguration.StationLayoutMethod = SelectedCalibrationSolution.StationLayoutMethod;
                //如果是多通道模式则获取配置站点参数
                testProgramVm.TestConfiguration.StationChannelConfigsForMultiChannelSwitch = SelectedCalibrationSolution.StationChannelConfigsForMultiChannelSwitch;

                // Valve port, blowdown, multimeter, rate, tapper, silent-mode and vent-device
                // settings are copied straight from the solution.
                testProgramVm.TestConfiguration.SolenoidValvePortId = SelectedCalibrationSolution.SolenoidValvePortId;
                testProgramVm.TestConfiguration.BlowdownProfile = SelectedCalibrationSolution.BlowndownProfile;
                testProgramVm.TestConfiguration.MultimeterDataCollectProfile = SelectedCalibrationSolution.MultimeterDataCollectProfile;
                testProgramVm.TestConfiguration.PressureControlRateProfile = SelectedCalibrationSolution.PressureControlRateProfile;
                testProgramVm.TestConfiguration.IntegratedTapperProfile = SelectedCalibrationSolution.IntegratedTapperProfile;
                testProgramVm.TestConfiguration.SilentModeEnabled = SelectedCalibrationSolution.SilentModeEnabled;
                testProgramVm.TestConfiguration.VentControlDevice = SelectedCalibrationSolution.VentControlDevice;
                
                // Only pressure, process and electrical program bases are initialized before
                // display.
                if (testProgramVm is PressureTestProgramBaseViewModel
                    || testProgramVm is ProcessTestProgramBaseViewModel ||
                    testProgramVm is ElectricalTestProgramBaseViewModel)
                {
                    testProgramVm.InitializeTestProgram();
                }

                // Demo builds show the trial notice on the dispatcher before the program opens.
                if (ACalProductInfo.IsSalesDemoVersion)
                {
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_SOFTREGISTER_TRIALMESSAGE");
                    });
                }

                // The rest of the method runs after ShowView returns, and its result is not read.
                var ret = ModuleManager.Instance.ShowView(_uiVisualizer, testProgramVm.View, testProgramVm, null, MyViewWindow);
                //重新获取校准方案
                this.SelectedCalibrationSolution = SubscribedTestSolutionDataViewDAO.GetSubscribedTestSolutionView(TestConfigurationGlobal.ClientID, this.SelectedCalibrationSolution.TestSolution.ID);
                // The solution was re-fetched by client and test-solution ID, so its device config
                // is loaded again from AllDeviceList.
                this.SelectedCalibrationSolution.LoadConfig(AllDeviceList);
                //设置参考配置
                if (!string.IsNullOrEmpty(this.SelectedCalibrationSolution.ReferenceConfigXML))
                {
                    // Re-resolves specified reference devices so the reference XML can be rebuilt
                    // from them below.
                    var devList = this.SelectedCalibrationSolution.LoadReferenceConfig();
                    if (this.SelectedCalibrationSolution.IsUsingSpecifiedReferences)
                    {
                        this.SelectedCalibrationSolution.UsingReferences = LabDeviceDAO.GetConfigurableDevices(devList);
                    }                
                }

                //保存修改后的混合项配置
                this.SelectedCalibrationSolution.WorkMedium = testProgramVm.TestConfiguration.WorkMedium;
                // Copies back the settings the test program may have changed during the run, so
                // they can be saved with the subscription.
                this.SelectedCalibrationSolution.BlowndownProfile = testProgramVm.TestConfiguration.BlowdownProfile;
                this.SelectedCalibrationSolution.MultimeterDataCollectProfile = testProgramVm.TestConfiguration.MultimeterDataCollectProfile;
                this.SelectedCalibrationSolution.PressureControlRateProfile = testProgramVm.TestConfiguration.PressureControlRateProfile;
                this.SelectedCalibrationSolution.StationNumber = testProgramVm.TestConfiguration.StationNumber;
                this.SelectedCalibrationSolution.PressureStationInfomation = testProgramVm.TestConfiguration.PressureStationInfomation;
                this.SelectedCalibrationSolution.StationChannelConfigsForMultiChannelSwitch = testProgramVm.TestConfiguration.StationChannelConfigsForMultiChannelSwitch;
                this.SelectedCalibrationSolution.StationLayoutMethod = testProgramVm.TestConfiguration.StationLayoutMethod;

          
                // Saving needs the stored subscription. When none is found, the changed settings
                // are not persisted.
                var subscription = TestSolutionSubScriptionDAO.GetTestSolutionSubScription(this.SelectedCalibrationSolution.SubScriptionID);
                if (subscription != null)
                {
                    // Both XML blobs are rebuilt from the updated view and written to the
                    // subscription and the view, so the two match.
                    subscription.SolutionDeviceConfigXML = this.SelectedCalibrationSolution.BuildConfigXML();
                    this.SelectedCalibrationSolution.SolutionDeviceConfigXML = subscription.SolutionDeviceConfigXML;

                    subscription.ReferenceConfigXML = this.SelectedCalibrationSolution.BuildReferenceConfigXML();
                    this.SelectedCalibrationSolution.ReferenceConfigXML = subscription.ReferenceConfigXML;

                    // Stamps the update time and the logged-in user as operator before saving.
                    subscription.UpdateDate = DateTime.Now;
                    subscription.Operator = "";
                    var acalApp = Application.Current as IApp;
                    subscription.Operator = acalApp.LoginUser;
                    // The solution list is reloaded only after a successful save.
                    bool saveRes = TestSolutionSubScriptionDAO.Save(subscription);
                    if (saveRes)
                    {
                        RefreshCalibrationSolutions();
                    }
                }
                // Drops the local reference before the forced collection in the finally block.
                testProgramVm = null;
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
            finally
            {
                // The guard is cleared on every exit path, including early returns and exceptions.
                handlingStart = false;
                // Forces a full collection, waits for finalizers, then collects again so objects
                // freed by finalizers are reclaimed too.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

        /// <summary>
        /// Hands the selected solution and the profile's current UUT type to the online-solutions
        /// manager. Errors go to the shared handler.
        /// </summary>
        private void StartThermohygrometerCalibration()
        {
            try
            {
                OnlineSolutionsManager.Instance.StartThermohygrometerCalibration(this.SelectedCalibrationSolution, this.SelectedCalProfile.CurrentUUTType);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Opens the solution configuration dialog. On OK it refreshes and writes an edit entry to
        /// the system log.
        /// </summary>
        private void CalibrationSolutionConfiguration()
        {
            try
            {
                // Pulls the stored device-config XML into the view first, so the dialog starts
                // from the saved configuration.
                UpdateCalibrationSolutionDeviceConfig(this.SelectedCalibrationSolution);
                var vm = new NewTestSolutionConfigurationViewModel(this.SelectedCalibrationSolution);
                var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestSolutions_NewTestSolutionConfigurationView", vm);
                // Only a true result counts as saved. False or null leaves the list alone.
                if (ret.HasValue && ret.Value)
                {
                    RefreshCalibrationSolutions();
                    // Logs using the code from the dialog's view model, read after it closed.
                    this.AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", "LANG_MODULE_TESTCENTER_CONFIGURATION", vm.SolutionCode);
                }

            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }

        }

        /// <summary>
        /// Copies the stored device-config XML onto the given view. Any failure, including a null
        /// solution or missing subscription, is only logged.
        /// </summary>
        private void UpdateCalibrationSolutionDeviceConfig(SubscribedTestSolutionDataView selectedCalibrationSolution)
        {
            try
            {
                var subscription = TestSolutionSubScriptionDAO.GetTestSolutionSubScription(selectedCalibrationSolution.SubScriptionID);
                selectedCalibrationSolution.SolutionDeviceConfigXML = subscription.SolutionDeviceConfigXML;
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
        }

        /// <summary>
        /// Double-clicks on a scroll viewer or toggle button are marked handled and ignored.
        /// </summary>
        public void DoubleEditCalibrationSolution(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.ToggleButton)
            {
                e.Handled = true;
            }
            else
            {
                // With no solution selected, the event is left unhandled.
                if (SelectedCalibrationSolution == null) return;
                e.Handled = true;
                // The class ID comes from whichever node kind is selected. Other nodes leave it
                // null.
                int? uutClassID = null;
                if (SelectedUUTTypeNode is UUTClassificationsTreeviewNode)
                {
                    uutClassID = (SelectedUUTTypeNode.DataContext as UUTClassification).ClassID;
                }
                else if (SelectedUUTTypeNode is UUTTypeTreeviewNode)
                {
                    var selectedType = SelectedUUTTypeNode.DataContext as UUTType;
                    uutClassID = selectedType.ClassID;
                }
                
                // Example: a type node with class 100 starts calibration. A class-100
                // classification node, or any other class, opens solution configuration.
                if (uutClassID.HasValue && uutClassID.Value == 100 && SelectedUUTTypeNode is UUTTypeTreeviewNode)//压力
                {
                    StartCalibration();
                }
                else
                {
                    CalibrationSolutionConfiguration();
                }
            }
        }

        /// <summary>
        /// Opens the subscription dialog for the selected class (0 when none). On OK it refreshes
        /// and logs.
        /// </summary>
        private void SubScriptionCalibrationSolution()
        {
            try
            {
                // GetUUTClassID gives 0 for no node or an unrecognized node.
                var vm = new TestSolutionSubScriptionViewModel(GetUUTClassID());
                var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemProfiles_TestSolutionSubScriptionView", vm);
                if (ret.HasValue && ret.Value)
                {
                    RefreshCalibrationSolutions();
                    this.AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", "LANG_MODULE_TESTCENTER_SUBSCRIPTION" ,"");
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Requires a yes in the confirmation box. Any other answer returns.
        /// </summary>
        private void RemoveCalibrationSolution()
        {
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE")) != MessageBoxResult.Yes) return;
            // The code is captured before the delete, because the refresh that follows replaces
            // the selected solution.
            string code = SelectedCalibrationSolution.Code;
            // Refresh and log happen only when the DAO reports success.
            if (TestSolutionSubScriptionDAO.Delete(this.SelectedCalibrationSolution.SubScriptionID))
            {
                RefreshCalibrationSolutions();
                this.AddSystemLog("LANG_MODULE_TESTCENTER_REMOVESOLUTION", "LANG_MODULE_TESTCENTER_SUBSCRIPTION", code);
            }
        }

        /// <summary>
        /// Flips the flyout; the same command opens and closes it.
        /// </summary>
        private void OpenCalProfile()
        {
            OpenCalProfileVisibleFlyout = !OpenCalProfileVisibleFlyout;
        }

        /// <summary>
        /// Sends the selected subscription's current IsDefault value, with null treated as false,
        /// to the DAO along with the class and type of the selected node.
        /// </summary>
        private void SetDefaultSolution()
        {
            try
            {
                if (SelectedCalibrationSolution != null)
                {
                    bool res = false;
                    if (SelectedCalibrationSolution.IsDefault.HasValue)
                    {
                        res = SelectedCalibrationSolution.IsDefault.Value;
                    }
                    // A classification node supplies only a class ID. A type node supplies both
                    // type and class IDs.
                    int? uutClassID = null;
                    int? uutTypeID = null;
                    if (SelectedUUTTypeNode is UUTClassificationsTreeviewNode)
                    {
                        uutClassID = (SelectedUUTTypeNode.DataContext as UUTClassification).ClassID;
                    }
                    else if (SelectedUUTTypeNode is UUTTypeTreeviewNode)
                    {
                        var selectedtype = SelectedUUTTypeNode.DataContext as UUTType;
                        uutTypeID = selectedtype.UUTTypeID;
                        uutClassID = selectedtype.ClassID;
                    }
                    // The class ID is passed through SetProcessCommonTestSolution before use.
                    uutClassID = UUTClassificationConstant.SetProcessCommonTestSolution(uutClassID);
                    if (TestSolutionSubScriptionDAO.SetDefaultSolution(TestConfigurationGlobal.ClientID, SelectedCalibrationSolution.SubScriptionID, uutClassID, uutTypeID, res))
                    {
                        // The list reloads only when the DAO call succeeds.
                        RefreshCalibrationSolutions();
                    }
                    // The log entry is written whether or not the DAO call succeeded.
                    this.AddSystemLog("LANG_MODULE_TESTCENTER_SETDEFAULT", "LANG_MODULE_TESTCENTER_CONFIGURATION", SelectedCalibrationSolution.Code);
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Flips developer mode on the shared task manager. No state here changes.
        /// </summary>
        public void ChangeDevolperMode()
        {
            TCalTaskManager.IsDeveloperMode = !TCalTaskManager.IsDeveloperMode;
        }


        /// <summary>
        /// Writes a localized log entry only when system logging is on. Each argument is a resource
        /// key, except the solution code.
        /// </summary>
        public void AddSystemLog(string operationTypeResxName, string logSubTypeResxName, string solutionCodeTemp)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog log = new SystemLog();

                //操作人员
                string logOperator = LanguageHelper.Instance.GetString("MODULE_CLASS_TESTCENTER");
                //操作类型
                string operSubType = LanguageHelper.Instance.GetString(logSubTypeResxName);
                string operType = LanguageHelper.Instance.GetString(operationTypeResxName);
                //操作结果
                string operResult = "";
                // Example: code "S01" gives the localized solution-number label, then ":  ", then
                // S01. An empty code leaves the result text empty.
                if (!string.IsNullOrEmpty(solutionCodeTemp))
                {
                    operResult = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_SOLUTIONSNO") + ":  " + solutionCodeTemp;
                }
                // CreateLog's result replaces the empty log built above.
                log = SystemLog.CreateLog(logOperator, operSubType, operType, operResult, "");
                SystemLogDAO sysDao = new SystemLogDAO();
                sysDao.AddLog(log);
            }
        }
        #region 权限相关属性
        /// <summary>
        /// 是否显示开始校准按钮
        /// </summary>
        private bool _IsShowStartCalibration;
        /// <summary>
        /// 是否显示开始校准按钮
        /// </summary>
        public bool IsShowStartCalibration
        {
            // The visibility flags in this region are written only by SetAuthoritys.
            get { return _IsShowStartCalibration; }
            set { SetPropertyValue(ref _IsShowStartCalibration, value, () => IsShowStartCalibration); }
        }

        /// <summary>
        /// 是否显示获取待检设备按钮
        /// </summary>
        private bool _IsShowGetPendingUUT = true;
        /// <summary>
        /// 是否显示获取待检设备按钮
        /// </summary>
        public bool IsShowGetPendingUUT
        {
            get { return _IsShowGetPendingUUT; }
            set { SetPropertyValue(ref _IsShowGetPendingUUT, value, () => IsShowGetPendingUUT); }
        }

        /// <summary>
        /// 是否显示测试方案配置按钮
        /// </summary>
        private bool _IsShowSolutionConfiguration;
        /// <summary>
        /// 是否显示测试方案配置按钮
        /// </summary>
        public bool IsShowSolutionConfiguration
        {
            get { return _IsShowSolutionConfiguration; }
            set { SetPropertyValue(ref _IsShowSolutionConfiguration, value, () => IsShowSolutionConfiguration); }
        }

        /// <summary>
        /// 是否显示订阅按钮
        /// </summary>
        private bool _IsShowSubScription;
        /// <summary>
        /// 是否显示方订阅按钮
        /// </summary>
        public bool IsShowSubScription
        {
            get { return _IsShowSubScription; }
            set { SetPropertyValue(ref _IsShowSubScription, value, () => IsShowSubScription); }
        }

        /// <summary>
        /// 是否显示设为默认按钮
        /// </summary>
        private bool _IsShowSetDefault;
        /// <summary>
        /// 是否显示方设为默认按钮
        /// </summary>
        public bool IsShowSetDefault
        {
            get { return _IsShowSetDefault; }
            set { SetPropertyValue(ref _IsShowSetDefault, value, () => IsShowSetDefault); }
        }

        /// <summary>
        /// 是否显示删除按钮
        /// </summary>
        private bool _IsShowRemove;

        /// <summary>
        /// 是否显示删除按钮
        /// </summary>
        public bool IsShowRemove
        {
            get { return _IsShowRemove; }
            set { SetPropertyValue(ref _IsShowRemove, value, () => IsShowRemove); }
        }

        /// <summary>
        /// Controls the calibration-profile button. SetAuthoritys also needs
        /// multi-industry-standard support.
        /// </summary>
        private bool _IsShowCalProfile;

        public bool IsShowCalProfile
        {
            get { return _IsShowCalProfile; }
            set { SetPropertyValue(ref _IsShowCalProfile, value, () => IsShowCalProfile); }
        }

        #endregion

        #region 权限设置
        /// <summary>
        /// Maps each button's visibility to a named authority of the current app.
        /// </summary>
        public override void SetAuthoritys()
        {
            // Start calibration also stays hidden when the product only allows task management.
            IsShowStartCalibration = App.HasAuthority("Auth_Module_Class_TestCenter_StartCalibration")&&!ACalProductInfo.OnlyAccessTaskManagement;
            // Hidden regardless of authority.
            IsShowGetPendingUUT = false;
            IsShowSolutionConfiguration = App.HasAuthority("Auth_Module_Class_TestCenter_SolutionConfiguration");
            IsShowSubScription = App.HasAuthority("Auth_Module_Class_TestCenter_SubScription");
            IsShowSetDefault = App.HasAuthority("Auth_Module_Class_TestCenter_SetDefault");
            IsShowRemove = App.HasAuthority("Auth_Module_Class_TestCenter_Remove");
            // The profile button also needs multi-industry-standard support to be on.
            IsShowCalProfile = App.HasAuthority("Auth_Module_Class_TestCenter_CalProfile") && !GlobalParam.Instance.IsNoSupportMultiIndustryStandard;
            IsShowCreateCalibratorTask = App.HasAuthority("Auth_MODULE_MYTASKS_CALIBRATORTASK");
        }
        #endregion

        /// <summary>
        /// Handles bus messages. Barcode messages queue an empty dispatcher action, and navigation
        /// messages select a classification and a tab.
        /// </summary>
        public override void HandleMessage(MessageBase message)
        {
            if (message is BarCodeMessage)
            {
                DispatcherBeginInvoke(() =>
                {
                    
                });
            }
            else if (message is NavigationMessage)
            {
                DispatcherInvoke(() =>
                {
                    // The payload is expected to be a NavigationToCalCenterMessageArgs carrying a
                    // class ID and an optional tab choice.
                    NavigationMessage msg = message as NavigationMessage;
                    if (msg.Message != null)
                    {
                        NavigationToCalCenterMessageArgs msgObj = msg.Message as NavigationToCalCenterMessageArgs;
                        var classification = UUTTypeHelper.GetUUTClassification(msgObj.ClassID);
                        // Navigation applies only when the classification exists and has at least
                        // one type.
                        if (classification != null && classification.UUTTypeList != null && classification.UUTTypeList.Count > 0)
                        {
                            // Finds the node of the classification's first type and selects its
                            // parent, which runs the full selection logic for that parent.
                            SelectedUUTTypeNode = UUTTypeTreeViewHelper.GetFirstUUTTypeNode(UUTTypeNodeList, classification.UUTTypeList[0].UUTTypeID).ParentNode;
                            SelectedUUTTypeNode.SelectAndExpand();
                        }

                        // True opens tab 0. False opens tab 1 and reloads solutions. Null leaves
                        // the tab as it is.
                        if (msgObj.IsShowTaskPanel.HasValue)
                        {
                            if (msgObj.IsShowTaskPanel.Value)
                            {
                                SelectedTabItemIndex = 0;
                            }
                            else
                            {
                                SelectedTabItemIndex = 1;
                                RefreshCalibrationSolutions();
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Only a type node has a UUTType, so nothing happens on a classification node.
        /// </summary>
        private void ShowPendingUUTWindow()
        {
            try
            {
                UUTType currentUUTType = null;
                if (SelectedUUTTypeNode is UUTTypeTreeviewNode)
                {
                    currentUUTType = SelectedUUTTypeNode.DataContext as UUTType;
                }
                if (currentUUTType == null) return;
                var queueViewModel = new UUTTestQueueWindowViewModel(currentUUTType);
                queueViewModel.ConfirmButtonInfo = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STARTCALIBRATION");
                // On OK the queued UUTs chosen in the dialog are calibrated with a freshly loaded
                // copy of the selected profile.
                var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_UUTTestQueueView", queueViewModel);
                if (ret.HasValue && ret.Value)
                {
                    var calProfile = UUTProfileDAO.GetUUTProfile(SelectedCalProfile.ID);

                    var testConfiguration = new TestProgramConfiguration();
                    testConfiguration.UUTType = currentUUTType;
                    testConfiguration.Configuration = calProfile;
                    testConfiguration.UUTObjects = queueViewModel.SelectedTodoUUTList;
                    // The parent view key identifies this module to the shared test-program
                    // helper.
                    var tpHelper = new TestProgramHelper() { ParentViewKey = "Module_Class_TestCenter" };
                    tpHelper.StartCalibration(testConfiguration);
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Both enable flags are recomputed on task refresh and grid selection change, from every
        /// selected row.
        /// </summary>
        private bool _IsEnableStartCalibration;
        public bool IsEnableStartCalibration
        {
            get { return _IsEnableStartCalibration; }
            set { SetPropertyValue(ref _IsEnableStartCalibration, value, () => IsEnableStartCalibration); }
        }

        private bool _IsEnableAddCalibratorList;
        public bool IsEnableAddCalibratorList
        {
            get { return _IsEnableAddCalibratorList; }
            set { SetPropertyValue(ref _IsEnableAddCalibratorList, value, () => IsEnableAddCalibratorList); }
        }


        /// <summary>
        /// Creates a new task of the form matching the selected class: 200, 500 or 600. On OK it
        /// refreshes tasks and can start calibration at once.
        /// </summary>
        void NewTemperatureCalTask()
        {
            try
            {
                if (SelectedCalProfile == null) return;
                if (!LicenseVerifyHelper.VerifyModule(SelectedCalProfile.UUTTypeID, ACalProductInfo.SoftwareVersion)) return;
                // Classes other than 200, 500 and 600 fall through with no dialog.
                var classID = GetUUTClassID();
                
                #region 温度计
                if (classID == 200)
                {
                    TemperatureCalTask task = new TemperatureCalTask();
                    if (SelectedUUTTypeNode != null)
                    {
                        // A type node gives its own type. A classification node gives its first
                        // type, which may be null.
                        if (SelectedUUTTypeNode is UUTTypeTreeviewNode) task.UUTType = (SelectedUUTTypeNode.DataContext as UUTType);
                        else if (SelectedUUTTypeNode is UUTClassificationsTreeviewNode) task.UUTType = (SelectedUUTTypeNode.DataContext as UUTClassification).UUTTypeList.FirstOrDefault();
                    }

                    // The first row of the current list, not the focused one, serves as the
                    // template for environment settings.
                    var selectedTask = TemperatureCalTaskDataViewList.FirstOrDefault();
                    EnvironmentRange selectedEnvTemp = null;
                    EnvironmentRange selectedEnvHumi = null;
                    string currentTemp = string.Empty;
                    string currentHumi = string.Empty;
                    // Stays null when there is no first row or its task cannot be loaded.
                    bool? isEnvironmentRange = null;
                    if (selectedTask != null)
                    {
                        var selectedCalTask = CalibrationTaskDataDAO.GetTaskByID(selectedTask.TaskID, false, false);
                        if (selectedCalTask != null)
                        {
                            // True copies the environment temperature and humidity ranges. False
                            // copies the on-site temperature and humidity strings. Null copies
                            // nothing.
                            isEnvironmentRange = selectedCalTask.CalProfile?.IsEnvironmentRange;
                            if (isEnvironmentRange.HasValue && isEnvironmentRange.Value)
                            {
                                //校准方式是环境范围值
                                selectedEnvTemp = selectedCalTask.CalProfile?.EnvitonmentTemperatureRange;
                                selectedEnvHumi = selectedCalTask.CalProfile?.EnvitonmentHumidityRange;
                            }
                            else if (isEnvironmentRange.HasValue && !isEnvironmentRange.Value)
                            {
                                //校准方式是现场值
                                currentTemp = selectedCalTask.CalProfile?.Temperature;
                                currentHumi = selectedCalTask.CalProfile?.Humidity;
                            }
                        }
                    }

                    NewTemperatureCalTaskViewModel vm = new NewTemperatureCalTaskViewModel(task, true);
                    // A null template flag counts as false.
                    vm.Task.CalProfile.IsEnvironmentRange = isEnvironmentRange.HasValue && isEnvironmentRange.Value;
                    if(vm.Task.CalProfile.IsEnvironmentRange)
                    {
                        // Ranges are copied only when the template had them.
                        if (selectedEnvTemp != null) vm.Task.CalProfile.EnvitonmentTemperatureRange = selectedEnvTemp;
                        if (selectedEnvHumi != null) vm.Task.CalProfile.EnvitonmentHumidityRange = selectedEnvHumi;
                    }
                    else
                    {
                        // On-site values are copied only while the environment monitor has no
                        // valid data.
                        if (!MyEnvironmentMonitorService.Instance.IsValidEnvironmentData)
                        {
                            if (!string.IsNullOrEmpty(currentTemp)) vm.Task.CalProfile.Temperature = currentTemp;
                            if (!string.IsNullOrEmpty(currentHumi)) vm.Task.CalProfile.Humidity = currentHumi;
                        }
                    }
                 
                    var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewTemperatureCalTaskView", vm);
                    if (ret.HasValue && ret.Value)
                    {
                        RefreshTemperatureTasks();
                        
                        // After a successful save the task is reloaded with full details and
                        // handed to the task manager when the user chose to start.
                        if (vm.SelectedStartCalibration)
                        {
                            task = CalibrationTaskDataDAO.GetTaskByID(vm.Task.TaskID, true, true);
                            TemperatureCalTaskManager.Instance.StartTemperatureCalibration(task);
                        }
                    }
                }
                #endregion
                #region 温度显示仪
                else if (classID == 500)
                {
                    // The class-500 form follows the same steps but copies only the
                    // environment-range flag from the first row.
                    TempFieldCalTask task = new TempFieldCalTask();
                    if (SelectedUUTTypeNode != null)
                    {
                        if (SelectedUUTTypeNode is UUTTypeTreeviewNode) task.UUTType = (SelectedUUTTypeNode.DataContext as UUTType);
                        else if (SelectedUUTTypeNode is UUTClassificationsTreeviewNode) task.UUTType = (SelectedUUTTypeNode.DataContext as UUTClassification).UUTTypeList.FirstOrDefault();
                    }

                    var selectedTask = TemperatureCalTaskDataViewList.FirstOrDefault();
                    bool isEnvironmentRange = false;
                    if (selectedTask != null)
                    {
                        var selectedCalTask = CalibrationTaskDataDAO.GetTempFieldCalTaskByID(selectedTask.TaskID);
                        // Reads the template task's profile flag directly.
                        isEnvironmentRange = selectedCalTask.CalProfile.IsEnvironmentRange;
                    }

                    NewTempFieldCalTaskViewModel vm = new NewTempFieldCalTaskViewModel(task, true);
                    vm.Task.CalProfile.IsEnvironmentRange = isEnvironmentRange;

                    var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewTempFieldCalTaskView", vm);
                    if (ret.HasValue && ret.Value)
                    {
                        RefreshTemperatureTasks();

                        if (vm.SelectedStartCalibration)
                        {
                            // Reloads the saved task by ID before starting its field calibration,
                            // with false as the second argument.
                            task = CalibrationTaskDataDAO.GetTempFieldCalTaskByID(vm.Task.TaskID);
                            Cal2.Wpf.Modules.TempFieldTestProgram.TempFieldCalTaskManager.Instance.StartTempFieldCalibration(task, false);
                        }
                    }
                }
                #endregion
                #region 温湿度计
                else if (classID == 600)
                {
                    // The class-600 form uses no template row.
                    ThermohygrometerCalTask task = new ThermohygrometerCalTask();
                    if (SelectedUUTTypeNode != null)
                    {
                        if (SelectedUUTTypeNode is UUTTypeTreeviewNode) task.UUTType = (SelectedUUTTypeNode.DataContext as UUTType);
                        else if (SelectedUUTTypeNode is UUTClassificationsTreeviewNode) task.UUTType = (SelectedUUTTypeNode.DataContext as UUTClassification).UUTTypeList.FirstOrDefault();
                    }
                    NewThermohygrometerCalTaskViewModel vm = new NewThermohygrometerCalTaskViewModel(task, true);
                    var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewThermohygrometerCalTaskView", vm);
                    if (ret.HasValue && ret.Value)
                    {
                        RefreshTemperatureTasks();

                        if (vm.SelectedStartCalibration)
                        {
                            task = CalibrationTaskDataDAO.GetThermohygrometerCalTaskByID(vm.Task.TaskID);
                            // Reloads the saved task and starts it through the online-solutions
                            // manager.
                            OnlineSolutionsManager.Instance.StartThermohygrometerCalibration(task);
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Loads the focused task, marks it as a copy and opens it in the matching form. The task's
        /// own class must equal the tree class.
        /// </summary>
        void CopyTemperatureCalTask()
        {
            try
            {
                if (SelectedCalProfile == null) return;
                // The copy path applies the same profile and licence checks as creating a task.
                if (!LicenseVerifyHelper.VerifyModule(SelectedCalProfile.UUTTypeID, ACalProductInfo.SoftwareVersion)) return;
                var classID = GetUUTClassID();

                #region 温度计
                if (classID == 200)
                {
                    TemperatureCalTask task = CalibrationTaskDataDAO.GetTaskByID(SelectedTemperatureCalTaskDataView.TaskID, false, false);
                    // A task whose type belongs to another class is skipped with no message.
                    if (task != null && task.UUTType.ClassID==200)
                    {
                        // IsCopy is set on the loaded instance before the form is built from it.
                        task.IsCopy = true;
                        NewTemperatureCalTaskViewModel vm = new NewTemperatureCalTaskViewModel(task,true);
                        var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewTemperatureCalTaskView", vm);
                        if (ret.HasValue && ret.Value)
                        {
                            RefreshTemperatureTasks();
                            
                            if (vm.SelectedStartCalibration)
                            {
                                task = CalibrationTaskDataDAO.GetTaskByID(vm.Task.TaskID, true, true);
                                TemperatureCalTaskManager.Instance.StartTemperatureCalibration(task);
                            }
                        }
                    }
                }
                #endregion
                #region 温度显示仪
                else if (classID == 500)
                {
                    // Same copy flow for class 500 through the field-task DAO.
                    TempFieldCalTask task = CalibrationTaskDataDAO.GetTempFieldCalTaskByID(SelectedTemperatureCalTaskDataView.TaskID);
                    if (task != null && task.UUTType.ClassID == 500)
                    {
                        task.IsCopy = true;
                        NewTempFieldCalTaskViewModel vm = new NewTempFieldCalTaskViewModel(task, true);
                        var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewTempFieldCalTaskView", vm);
                        if (ret.HasValue && ret.Value)
                        {
                            RefreshTemperatureTasks();

                            if (vm.SelectedStartCalibration)
                            {
                                task = CalibrationTaskDataDAO.GetTempFieldCalTaskByID(vm.Task.TaskID);
                                Cal2.Wpf.Modules.TempFieldTestProgram.TempFieldCalTaskManager.Instance.StartTempFieldCalibration(task, false);
                            }
                        }
                    }
                }
                #endregion
                #region 温湿度计
                else if (classID == 600)
                {
                    // Same copy flow for class 600 through the thermohygrometer DAO.
                    ThermohygrometerCalTask task = CalibrationTaskDataDAO.GetThermohygrometerCalTaskByID(SelectedTemperatureCalTaskDataView.TaskID);
                    if (task != null && task.UUTType.ClassID == 600)
                    {
                        task.IsCopy = true;
                        NewThermohygrometerCalTaskViewModel vm = new NewThermohygrometerCalTaskViewModel(task,true);
                        var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewThermohygrometerCalTaskView", vm);
                        if (ret.HasValue && ret.Value)
                        {
                            RefreshTemperatureTasks(); 
                            if (vm.SelectedStartCalibration)
                            {
                                task = CalibrationTaskDataDAO.GetThermohygrometerCalTaskByID(vm.Task.TaskID);
                                OnlineSolutionsManager.Instance.StartThermohygrometerCalibration(task);
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Opens the focused task in its class's form with no licence check. After OK it refreshes
        /// and may start.
        /// </summary>
        void EditTemperatureCalTask()
        {
            try
            {
                var classID = GetUUTClassID();
                if (classID == 200)
                {
                    // The task's own class must match the tree class before the form opens.
                    TemperatureCalTask task = CalibrationTaskDataDAO.GetTaskByID(SelectedTemperatureCalTaskDataView.TaskID, false, false);
                    if (task != null && task.UUTType.ClassID == 200)
                    {
                        NewTemperatureCalTaskViewModel vm = new NewTemperatureCalTaskViewModel(task, true);
                        var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewTemperatureCalTaskView", vm);
                        if (ret.HasValue && ret.Value)
                        {
                            RefreshTemperatureTasks();

                            if (vm.SelectedStartCalibration)
                            {
                                task = CalibrationTaskDataDAO.GetTaskByID(vm.Task.TaskID, true, true);
                                TemperatureCalTaskManager.Instance.StartTemperatureCalibration(task);
                            }
                        }
                    }
                }
                else if (classID == 500)
                {
                    // Class-500 edit uses the field-task DAO and manager.
                    TempFieldCalTask task = CalibrationTaskDataDAO.GetTempFieldCalTaskByID(SelectedTemperatureCalTaskDataView.TaskID);
                    if (task != null && task.UUTType.ClassID == 500)
                    {
                        NewTempFieldCalTaskViewModel vm = new NewTempFieldCalTaskViewModel(task, true);
                        var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewTempFieldCalTaskView", vm);
                        if (ret.HasValue && ret.Value)
                        {
                            RefreshTemperatureTasks();

                            if (vm.SelectedStartCalibration)
                            {
                                task = CalibrationTaskDataDAO.GetTempFieldCalTaskByID(vm.Task.TaskID);
                                Cal2.Wpf.Modules.TempFieldTestProgram.TempFieldCalTaskManager.Instance.StartTempFieldCalibration(task, false);
                            }
                        }
                    }
                }
                else if (classID == 600)
                {
                    ThermohygrometerCalTask task = CalibrationTaskDataDAO.GetThermohygrometerCalTaskByID(SelectedTemperatureCalTaskDataView.TaskID);
                    if (task != null && task.UUTType.ClassID == 600)
                    {
                        NewThermohygrometerCalTaskViewModel vm = new NewThermohygrometerCalTaskViewModel(task, true);
                        var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewThermohygrometerCalTaskView", vm);
                        // In the class-600 branch the solution list reloads after the dialog
                        // closes, whatever its result.
                        RefreshCalibrationSolutions();
                        if (ret.HasValue && ret.Value)
                        {
                            RefreshTemperatureTasks();

                            if (vm.SelectedStartCalibration)
                            {
                                task = CalibrationTaskDataDAO.GetThermohygrometerCalTaskByID(vm.Task.TaskID);
                                OnlineSolutionsManager.Instance.StartThermohygrometerCalibration(task);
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
        /// Deletes every selected row after confirmation, then refreshes.
        /// </summary>
        void DeleteTemperatureCalTask()
        {
            try
            {
                // Any answer other than yes cancels.
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE")) != MessageBoxResult.Yes) return;

                // The whole selection goes to the DAO in one call.
                if (CalibrationTaskDataDAO.Delete(TemperatureTaskSelectedItems))
                {
                    // Clears the selection before the refresh, which then selects the first row
                    // again.
                    TemperatureTaskSelectedItems = null;
                    RefreshTemperatureTasks();
                    //设置序号
                    SequencingService.SetCollectionSequence(TemperatureCalTaskDataViewList);
                }
            }
            catch (System.Data.Entity.Core.EntityException entityex)
            {
                // Only entity-layer errors are caught here.
                ExceptionHelper.HandleException(entityex);
            }
        }

        /// <summary>
        /// Reloads the status-filtered task page on a worker thread. The queries and bindings run
        /// in DispatcherInvoke.
        /// </summary>
        public void RefreshTemperatureTasks()
        {
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    IsWaittingStatus = true;
                    #region 设置按钮状态
                    // Query flyouts close as the reload begins.
                    IsOpenTaskQueryFlyout = false;
                    IsOpenSolutionQueryFlyout = false;
                    #endregion
                    DispatcherInvoke(() =>
                    {
                        // Verifier names are reloaded each time for the custom-query picker.
                        TaskQuery_VerifierList = CalibrationTaskDataViewDAO.GetAllVerifiers();
                        UUTType uutType = null;
                        // The class comes from the node. A type node also supplies the type
                        // filter; a classification node leaves the type null.
                        int uutClassID = GetUUTClassID ();
                        if (SelectedUUTTypeNode is UUTTypeTreeviewNode)
                        {
                            if (SelectedUUTTypeNode.DataContext is UUTType)
                            {
                                uutType = SelectedUUTTypeNode.DataContext as UUTType;
                                uutClassID = uutType.ClassID;
                            }
                        }
                        var classification = UUTTypeHelper.GetUUTClassification(uutClassID);
                        // The query's type list is replaced only when the classification has
                        // types. Otherwise it keeps its old value.
                        if (classification != null && classification.UUTTypeList != null && classification.UUTTypeList.Count > 0) TaskQuery_TemperatureUUTTypeList = UUTTypeHelper.GetUUTClassification(uutClassID).UUTTypeList;
                        // Reads one page using PagingInfo, the class, the optional type,
                        // TaskStatusOfQuery and the logged-in user.
                        TemperatureCalTaskDataViewList = CalibrationTaskDataViewDAO.GetAllViewData(PagingInfo, uutClassID, uutType, TaskStatusOfQuery, GlobalParam.Instance.LoginUserName);
                        if (TemperatureCalTaskDataViewList != null && TemperatureCalTaskDataViewList.Count > 0)
                        {
                            // Focuses the first row and makes it the only selected item, so
                            // commands act on it until the grid reports a change.
                            SelectedTemperatureCalTaskDataView = TemperatureCalTaskDataViewList[0];
                            TemperatureTaskSelectedItems = new ObservableCollection<CalibrationTaskDataView>();
                            TemperatureTaskSelectedItems.Add(SelectedTemperatureCalTaskDataView);

                            if (TemperatureTaskSelectedItems.Count > 0)
                            {
                                // Start is enabled only when every selected row's type supports
                                // calibration.
                                IsEnableStartCalibration = TemperatureTaskSelectedItems.All(t =>
                                {
                                    return t.UUTType.SupportCalibration;
                                });

                                // The add-to-calibrator action is disabled when any selected row
                                // has one of the two excluded type IDs.
                                IsEnableAddCalibratorList = TemperatureTaskSelectedItems.All(t =>
                                {
                                    //过滤掉温度计电位器以及直流标准交流电压表（温度）的校准任务
                                    return t.UUTType.UUTTypeID != UUTTypeConstant.T_NOBLE_METAL_STDS && t.UUTType.UUTTypeID != UUTTypeConstant.T_GLASS_BODY_THERMOMETER;
                                });
                            }
                            else
                            {
                                IsEnableStartCalibration = false;
                                IsEnableAddCalibratorList = false;
                            }
                        }                      
                    });
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            }));
            // Same background and culture setup as the solution refresh.
            thread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
            // Set on the calling thread once the worker is started. Paging then repeats the status
            // refresh rather than the last custom search.
            PagingRefreshCommand = RefreshTemperatureCalTaskCommand;
        }

        /// <summary>
        /// Rebuilds the selected set from the grid that raised the event, then recomputes both
        /// enable flags.
        /// </summary>
        void TemperatureTaskSelectionChanged(SelectionChangedEventArgs e)
        {
            TemperatureTaskSelectedItems = new ObservableCollection<CalibrationTaskDataView>();
            // Example: two rows selected, one of a type without calibration support. Start becomes
            // disabled, while add-to-calibrator depends only on the type IDs.
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                var task = (CalibrationTaskDataView)(e.Source as DataGrid).SelectedItems[i];
                TemperatureTaskSelectedItems.Add(task);
            }

            if (TemperatureTaskSelectedItems.Count > 0)
            {
                IsEnableStartCalibration = TemperatureTaskSelectedItems.All(t =>
                {
                    return t.UUTType.SupportCalibration;
                });

                IsEnableAddCalibratorList = TemperatureTaskSelectedItems.All(t =>
                {
                    //过滤掉温度计电位器以及直流标准交流电压表（温度）的校准任务
                    return t.UUTType.UUTTypeID != UUTTypeConstant.T_NOBLE_METAL_STDS && t.UUTType.UUTTypeID != UUTTypeConstant.T_GLASS_BODY_THERMOMETER;
                });
            }
            else
            {
                // An empty selection disables both actions.
                IsEnableStartCalibration = false;
                IsEnableAddCalibratorList = false;
            }
        }

        /// <summary>
        /// Pulls the stored device config into the selected solution, then hands it to the
        /// temperature-controller manager.
        /// </summary>
        public void TemperatureControllerManagement()
        {
            UpdateCalibrationSolutionDeviceConfig(this.SelectedCalibrationSolution);
            TemperatureControllerManager.Instance.StartControlTemperature(SelectedCalibrationSolution);
        }

        /// <summary>
        /// Clicks on a scroll viewer or column header are marked handled and ignored. Other
        /// double-clicks edit the focused task.
        /// </summary>
        public void DoubleEditTemperatureTask(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else
            {
                if (SelectedTemperatureCalTaskDataView != null)
                {
                    EditTemperatureCalTask();
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Needs a profile, a focused row and a licence check for the profile's type.
        /// </summary>
        private void ExecuteTemperatureTask()
        {
            if (SelectedCalProfile == null || SelectedTemperatureCalTaskDataView == null) return;
            if (!LicenseVerifyHelper.VerifyModule(SelectedCalProfile.UUTTypeID, ACalProductInfo.SoftwareVersion)) return;

            // Classes 200 and 500 start only the focused task.
            if (SelectedTemperatureCalTaskDataView.UUTType.ClassID == 200)
            {
                var task = CalibrationTaskDataDAO.GetTaskByID(SelectedTemperatureCalTaskDataView.TaskID, true, true);
                TemperatureCalTaskManager.Instance.StartTemperatureCalibration(task);
            }
            else if (SelectedTemperatureCalTaskDataView.UUTType.ClassID == 500)
            {
                var task = CalibrationTaskDataDAO.GetTempFieldCalTaskByID(SelectedTemperatureCalTaskDataView.TaskID);
                Cal2.Wpf.Modules.TempFieldTestProgram.TempFieldCalTaskManager.Instance.StartTempFieldCalibration(task, false);
            }
            //支持批量启动的类型
            if (SelectedTemperatureCalTaskDataView.UUTType.ClassID == 600)
            {
                foreach (var item in TemperatureTaskSelectedItems)
                {
                    var task = CalibrationTaskDataDAO.GetThermohygrometerCalTaskByID(item.TaskID);
                    OnlineSolutionsManager.Instance.StartThermohygrometerCalibration(task);
                }
            }
        }

        /// <summary>
        /// The parameter's text is parsed as a byte. Text that does not parse leaves 0, which is
        /// passed to TemperatureCalTaskStatus.Parse.
        /// </summary>
        void QueryTemperatureCalTaskByStatus(object status)
        {
            byte statusID = 0;
            byte.TryParse(status.ToString(), out statusID);
            TaskStatusOfQuery = TemperatureCalTaskStatus.Parse(statusID);
            RefreshTemperatureTasks();
        }
        /// <summary>
        /// Flips the custom-query flyout.
        /// </summary>
        void CustomQueryTemperatureCalTask()
        {
            IsOpenTaskQueryFlyout = !IsOpenTaskQueryFlyout;
        }

        /// <summary>
        /// Runs the custom query on a worker thread and makes itself the paging command.
        /// </summary>
        void SearchTemperatureTask()
        {
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    IsWaittingStatus = true;
                    DispatcherInvoke(() =>
                    {                     
                        // Defaults to the logged-in user, and clears it when other verifiers'
                        // tasks are to be shown.
                        var operatorName = GlobalParam.Instance.LoginUserName;
                        if (TaskQuery_IsShowTaskOfOtherVerifier)
                        {
                            operatorName = "";
                        }
                        // Passes every query field. The date bounds apply only when
                        // TaskQuery_EnableCalDate is true.
                        TemperatureCalTaskDataViewList = CalibrationTaskDataViewDAO.GetAllViewData(PagingInfo,
                        GetUUTClassID(), TaskQuery_SelectedUUTType, TaskQuery_SelectedTaskStatus, operatorName,
                        TaskQuery_SelectedVerifier,
                        TaskQuery_TaskName, TaskQuery_EnableCalDate, TaskQuery_CalDateLow, TaskQuery_CalDateUp);
                        // Focuses the first row. Unlike the status refresh, the selected-items set
                        // and enable flags are left as they were.
                        if (TemperatureCalTaskDataViewList != null && TemperatureCalTaskDataViewList.Count > 0)
                        {
                            SelectedTemperatureCalTaskDataView = TemperatureCalTaskDataViewList[0];
                        }
                    });
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            }));
            thread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
            // Later page changes repeat this custom search.
            PagingRefreshCommand = SearchTemperatureTaskCommand;
        }

        /// <summary>
        /// Restores the query defaults and re-stamps the date range to the last six months. Nothing
        /// is queried.
        /// </summary>
        void ResetTemperatureTaskSearch()
        {
            TaskQuery_IsShowTaskOfOtherVerifier = false;
            TaskQuery_TaskName = "";
            TaskQuery_SelectedVerifier = "";
            TaskQuery_CalDateLow = DateTime.Now.AddMonths(-6);
            TaskQuery_CalDateUp = DateTime.Now;
            TaskQuery_SelectedUUTType = null;
            TaskQuery_SelectedTaskStatus = TemperatureCalTaskStatus.All;
        }
        /// <summary>
        /// Only classes 200 and 600 have a data view. Other classes do nothing.
        /// </summary>
        void OpenTaskData()
        {
            if (SelectedTemperatureCalTaskDataView.UUTType.ClassID == 200)
            {
                OpenTemperatureTaskData();
            }
            else if (SelectedTemperatureCalTaskDataView.UUTType.ClassID == 600)
            {
                OpenThermohygrometerTaskData();
            }
        }

        /// <summary>
        /// Shows recorded data for a class-200 task. When there is none, it offers to create a
        /// record from the task and then disposes the view model.
        /// </summary>
        void OpenTemperatureTaskData()
        {
            try
            {
                var task = CalibrationTaskDataDAO.GetTaskByID(SelectedTemperatureCalTaskDataView.TaskID, true, false);
                var recordList = CalibrationDataDAO.GetCalibrationRecordByTemperatureTaskID(SelectedTemperatureCalTaskDataView.TaskID);
                DataProgramViewModelBase dataProgramVm = null;
                // Existing records open in the data program named by the task's configuration. A
                // task without a configuration returns quietly.
                if (recordList != null && recordList.Count > 0)
                {
                    if (task.CalConfiguration == null)
                    {
                        return;
                    }
                    #region 显示已有的数据
                    var dataProgram = task.CalConfiguration.DataProcessorDefinition.DataProgram;
                    object vm;
                    // Returns when the locator does not know the data-program key.
                    if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataProgram, out vm)) return;
                    dataProgramVm = vm as DataProgramViewModelBase;

                    //根据校准记录申请的证书号
                    if (recordList.All(t=>t.CalibrationInfo.CalibrationResult == MetrologyBase.CalibrationRecordTestItemStatus.Pass || t.CalibrationInfo.CalibrationResult== MetrologyBase.CalibrationRecordTestItemStatus.UnPass))
                    {
                        // When every record has a Pass or UnPass result, item selection in the
                        // data view is locked.
                        dataProgramVm.IsEnableEditSelectItem = false;
                    }

                    // All records are loaded into the one data view.
                    dataProgramVm.CreateByCalibrationRecord(recordList);


                    var ret = ModuleManager.Instance.ShowView(_uiVisualizer, dataProgramVm.View, dataProgramVm);
                    #endregion
                }
                else
                {
                    #region 之前的任务没有校准记录数据
                    // The no-data text and the create-from-task question are joined into one
                    // prompt.
                    StringBuilder stbPrompt = new StringBuilder();
                    stbPrompt.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NO_CAL_DATA"));
                    stbPrompt.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CREATEDATABYTHISTASK"));
                    MessageBoxResult result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), stbPrompt.ToString());
                    // Yes or OK proceeds; any other answer skips creation.
                    if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
                    {
                        var dataProgram = task.CalConfiguration.DataProcessorDefinition.DataProgram;
                        object vm;
                        if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataProgram, out vm)) return;
                        dataProgramVm = vm as DataProgramViewModelBase;

                        CalibrationRecord calRecord = new CalibrationRecord();
                        calRecord.UUTConfiguration = task.CalConfiguration;
                        //防止改成非JJG之后依然取不到部门校准模式
                        calRecord.JJGCalibrationMode = (task.CalConfiguration.StandardType == IndustryStandardType.JJG) ? GlobalParam.Instance.IsCalibrationMode : true;
                        // Stops when the data program cannot initialize the new record from the
                        // task.
                        if (!dataProgramVm.InitializeCalibrationRecordByCalTask(calRecord, task)) return;

                        var ret = ModuleManager.Instance.ShowView(_uiVisualizer, dataProgramVm.View, dataProgramVm);
                    }
                    // Disposal happens only on the no-record path, after the view closes.
                    if (dataProgramVm != null)
                    {
                        dataProgramVm.Dispose();
                        dataProgramVm = null;
                    }
                    // Reached only when there were no records, so the task list always reloads on
                    // this path.
                    if (recordList == null || recordList.Count == 0) RefreshTemperatureTasks();
                    #endregion
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            finally
            {
                // Forced collection, as after a pressure calibration.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

        /// <summary>
        /// Shows recorded data for a class-600 task: one record opens directly, and several open a
        /// list ordered by creation date.
        /// </summary>
        void OpenThermohygrometerTaskData()
        {
            try
            {
                var task = CalibrationTaskDataDAO.GetThermohygrometerCalTaskByID(SelectedTemperatureCalTaskDataView.TaskID);
                var recordList = CalibrationDataDAO.GetCalibrationRecordByTemperatureTaskID(SelectedTemperatureCalTaskDataView.TaskID);
                if (recordList != null && recordList.Count > 0)
                {
                    // With exactly one record, its data program opens and is disposed afterwards.
                    if (recordList.Count == 1)
                    {
                        var dataProgram = task.CalConfiguration.DataProcessorDefinition.DataProgram;
                        object vm;
                        if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataProgram, out vm)) return;
                        DataProgramViewModelBase dataProgramVm = vm as DataProgramViewModelBase;
                        //根据校准记录申请的证书号
                        if (recordList[0].CalibrationInfo.CalibrationResult == MetrologyBase.CalibrationRecordTestItemStatus.Pass || recordList[0].CalibrationInfo.CalibrationResult == MetrologyBase.CalibrationRecordTestItemStatus.UnPass)
                        {
                            // Item selection is locked when the single record has a Pass or UnPass
                            // result.
                            dataProgramVm.IsEnableEditSelectItem = false;
                        }
                        dataProgramVm.CreateByCalibrationRecord(recordList[0]);

                        var ret = ModuleManager.Instance.ShowView(_uiVisualizer, dataProgramVm.View, dataProgramVm);
                        if (dataProgramVm != null)
                        {
                            dataProgramVm.Dispose();
                            dataProgramVm = null;
                        }
                    }
                    else
                    {
                        // Example: records created at three times are listed oldest first.
                        var uutList = new ObservableCollection<CalibrationRecord>(recordList.OrderBy(r => r.CreateDate));
                        UUTListViewModel vm = new UUTListViewModel(task, uutList);
                        var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.ThermohygrometerCalBase.Views.UUTListView", vm);
                    }
                }
                else
                {
                    // No records shows an information box only.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NO_CAL_DATA"));
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

        #region 校准仪

        /// <summary>
        /// Opened by its command and closed by each calibrator action.
        /// </summary>
        private bool _IsOpenCalibratorMenu;
        public bool IsOpenCalibratorMenu
        {
            get { return _IsOpenCalibratorMenu; }
            set { SetPropertyValue(ref _IsOpenCalibratorMenu, value, () => IsOpenCalibratorMenu); }
        }

        private bool _IsOpenSolutionCalibratorMenu;
        public bool IsOpenSolutionCalibratorMenu
        {
            get { return _IsOpenSolutionCalibratorMenu; }
            set { SetPropertyValue(ref _IsOpenSolutionCalibratorMenu, value, () => IsOpenSolutionCalibratorMenu); }
        }

        public IDelegateCommand OpenCalibratorMenuCommand { get; private set; }

        public IDelegateCommand OpenSolutionCalibratorMenuCommand { get; private set; }

        public IDelegateCommand AddToCalibratorListCommand { get; private set; }
        public IDelegateCommand ManageDownloadListCommand { get; private set; }
        public IDelegateCommand OpenSendToCalibratorCommand { get; private set; }
        public IDelegateCommand QueryCalibratorDataCommand { get; private set; }

        public IDelegateCommand ManageSolutionDownloadListCommand { get; private set; }
        public IDelegateCommand QuerySolutionCalibratorDataCommand { get; private set; }

        /// <summary>
        /// The menu commands only open the popups. Each action closes its own menu.
        /// </summary>
        private void OpenCalibratorMenu()
        {
            IsOpenCalibratorMenu = true;
        }

        private void OpenSolutionCalibratorMenu()
        {
            IsOpenSolutionCalibratorMenu = true;
        }

        /// <summary>
        /// Navigates to the calibrator module with a scan request and no preset calibrator.
        /// </summary>
        void ManageDownloadList()
        {
            IsOpenCalibratorMenu = false;
            QuickModuleNavigator navigator = new QuickModuleNavigator();
            CalibratorModuleMessage msg = new CalibratorModuleMessage() { ScanCalibrator = true, Calibrator = null, SourceModuleID = "Module_Class_TestCenter" };
            navigator.NavigateToCalibrator(msg);
        }

        /// <summary>
        /// Tries the solution's first calibrator. Navigation is skipped only when calibrators exist
        /// but the connection failed.
        /// </summary>
        void ManageSolutionDownloadList()
        {
            IsOpenSolutionCalibratorMenu = false;
            var calibrator = ConnectCalibrator();
            // Example: CalibratorList is empty, so calibrator is null and navigation still
            // proceeds with no preset device.
            if (calibrator == null && CalibratorList != null && CalibratorList.Count > 0)
                return;
            QuickModuleNavigator navigator = new QuickModuleNavigator();
            CalibratorModuleMessage msg = new CalibratorModuleMessage() { ScanCalibrator = true, Calibrator = calibrator, SourceModuleID = "Module_Class_TestCenter" };
            navigator.NavigateToCalibrator(msg);
        }

        /// <summary>
        /// As ManageDownloadList, but the message also sets IsUpload.
        /// </summary>
        void QueryCalibratorData()
        {
            IsOpenCalibratorMenu = false;
            QuickModuleNavigator navigator = new QuickModuleNavigator();
            CalibratorModuleMessage msg = new CalibratorModuleMessage() { ScanCalibrator = true, Calibrator = null, IsUpload = true, SourceModuleID = "Module_Class_TestCenter" };
            navigator.NavigateToCalibrator(msg);
        }

        /// <summary>
        /// Same connect-or-skip rule as ManageSolutionDownloadList, with IsUpload set.
        /// </summary>
        void QuerySolutionCalibratorData()
        {
            IsOpenSolutionCalibratorMenu = false;
            var calibrator = ConnectCalibrator();
            if (calibrator == null && CalibratorList != null && CalibratorList.Count > 0)
                return;
            QuickModuleNavigator navigator = new QuickModuleNavigator();
            CalibratorModuleMessage msg = new CalibratorModuleMessage() { ScanCalibrator = true, Calibrator = calibrator, IsUpload = true, SourceModuleID = "Module_Class_TestCenter" };
            navigator.NavigateToCalibrator(msg);
        }

        /// <summary>
        /// Queues every selected task for calibrators. Empty or null selection does nothing.
        /// </summary>
        void AddToCalibratorList()
        {
            IsOpenCalibratorMenu = false;
            try
            {
                if (null == TemperatureTaskSelectedItems || TemperatureTaskSelectedItems.Count == 0) return;
                MyCalibratorCalTasksDAO.UpdateQueues(TemperatureTaskSelectedItems);
            }
            catch (System.Data.Entity.Core.EntityException entityex)
            {
                ExceptionHelper.HandleException(entityex);
            }
        }

        /// <summary>
        /// Needs a non-null selection. An empty selection still opens the dialog with an empty
        /// list.
        /// </summary>
        void OpenSendToCalibrator()
        {
            if (this.TemperatureTaskSelectedItems == null) return;
            var vm = new SendTestTaskToCalibratorViewModel(null, this.TemperatureTaskSelectedItems.ToList());
            // Lets the send dialog edit a task in the temperature form. A true dialog result
            // reports success.
            vm.EditTestTaskAction = task =>
            {
                NewTemperatureCalTaskViewModel test = new NewTemperatureCalTaskViewModel(task, true);
                var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewTemperatureCalTaskView", test);
                return ret == true;
            };
            _uiVisualizer.ShowDialog("Cal2UI_Settings_TaskManagement_SendTestTaskToCalibratorView", vm);
        }

        /// <summary>
        /// 连接校准仪
        /// </summary>
        Cal2.DomainModel.TestConfiguration.ConfigurableDevice ConnectCalibrator()
        {
            // Only the first calibrator in CalibratorList is tried. A null or empty list returns
            // null with no prompt.
            if (this.CalibratorList != null)
            {
                var firstCal = CalibratorList.FirstOrDefault();
                if (firstCal == null) return null;
                bool connectCalibratorSuccess = false;
                try
                {
                    // The device must open and return a non-empty device code to count as
                    // connected.
                    firstCal.CommInstance.InitializeCommunication(firstCal.CurrentCommunicationConfig);
                    if (firstCal.CommInstance.Open())
                    {
                        if (!string.IsNullOrEmpty(firstCal.CommInstance.GetDeviceCode()))
                        {
                            connectCalibratorSuccess = true;
                            // Returning here still runs the finally block, so the port is closed
                            // before the caller receives the device.
                            return firstCal;
                        }
                    }
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                }
                finally
                {
                    // Close failures are ignored so they cannot replace the result or the logged
                    // error.
                    try { firstCal.CommInstance.Close(); }
                    catch { }
                }
                // On failure the user may open solution configuration to set up the calibrator.
                // Null is returned either way.
                if (!connectCalibratorSuccess)
                {
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIG_CALIBRATOR_BEFORE_CAL"), MessageBoxResult.Yes) == MessageBoxResult.Yes)
                    {
                        //打开校准仪配置
                        CalibrationSolutionConfiguration();
                    }
                }
            }
            // Also reached when CalibratorList is null.
            return null;
        }

        #endregion

        #region 分页部分
        /// <summary>
        /// The paging control executes whichever command is stored here.
        /// </summary>
        private IDelegateCommand _PagingRefreshCommand;
        /// <summary>
        /// 刷新按钮绑定命令
        /// </summary>
        public IDelegateCommand PagingRefreshCommand
        {
            get { return _PagingRefreshCommand; }
            set { SetPropertyValue(ref _PagingRefreshCommand, value, () => PagingRefreshCommand); }
        }

        private object _PagingRefreshCommandParameter;
        /// <summary>
        /// 刷新按钮命令参数
        /// </summary>
        public object PagingRefreshCommandParameter
        {
            get { return _PagingRefreshCommandParameter; }
            set { SetPropertyValue(ref _PagingRefreshCommandParameter, value, () => PagingRefreshCommandParameter); }
        }

        /// <summary>
        /// Loaded lazily from the paging manager under a key generated from this property.
        /// </summary>
        private PagingConfig _PagingInfo;
        /// <summary>
        /// 分页信息
        /// </summary>
        public PagingConfig PagingInfo
        {
            get
            {
                // Only the first read loads the stored config. Later reads return the cached
                // instance unless the setter replaces it.
                if (_PagingInfo == null)
                {
                    var settingKey = PagingConfigManager.Instance.GeneratePagingConfigKey<PagingConfig>(() => PagingInfo);
                    _PagingInfo = PagingConfigManager.Instance.GetPagingConfig(settingKey);
                }
                return _PagingInfo;
            }

            set
            {
                SetPropertyValue(ref _PagingInfo, value, () => PagingInfo);
            }
        }

        #endregion

        #region 快捷方式

        /// <summary>
        /// Starts true. The IsSelectedUUTType setter can turn it off.
        /// </summary>
        private bool _CanAddShortcut = true;
        public bool CanAddShortcut
        {
            get { return _CanAddShortcut; }
            set { SetPropertyValue(ref _CanAddShortcut, value, () => CanAddShortcut); }
        }

        public IDelegateCommand AddMyShortcutCommand { get; private set; }
        /// <summary>
        /// Chooses the shortcut kind from the node's type, or the first type of a classification.
        /// Classes without a branch add nothing.
        /// </summary>
        private void AddMyShortcut()
        {
            try
            {
                UUTType shortcutDutType = null;
                if (SelectedUUTTypeNode.DataContext is UUTType)
                    shortcutDutType = SelectedUUTTypeNode.DataContext as UUTType;
                else if (SelectedUUTTypeNode.DataContext is UUTClassification)
                    shortcutDutType = (SelectedUUTTypeNode.DataContext as UUTClassification).UUTTypeList.FirstOrDefault();

                // Pressure, process-instrument and class-700 types share the pressure shortcut.
                // Any failure is logged and shown as an error box.
                if (shortcutDutType.ClassID == 100 || UUTClassificationConstant.IsProcessInstrument(shortcutDutType.ClassID) || shortcutDutType.ClassID == 700)
                {
                    AddPressureCalShortcut (shortcutDutType);
                }
                else if (shortcutDutType.ClassID == 200)
                {
                    AddTemperatureCalShortcut(shortcutDutType);
                }
                else if (shortcutDutType.ClassID == 600)
                {
                    AddThermohygrometerCalShortcut(shortcutDutType);
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MOUDLE_DATACENTER_INFORMATION"), ex.Message);
            }
        }

        /// <summary>
        /// Stores the selected solution, a freshly loaded selected profile and the type. It is
        /// saved to the home page only when the edit dialog returns true.
        /// </summary>
        void AddPressureCalShortcut(UUTType shortcutDutType)
        {
            PressureCalShortcut shortcut = new PressureCalShortcut();

            //设置Shortcut信息
            shortcut.ShortcutType = ShortcutType.CalDUT;
            shortcut.TestSolution = SelectedCalibrationSolution;
            shortcut.DUTConfiguration = UUTProfileDAO.GetUUTProfile(SelectedCalProfile.ID);
            shortcut.DUTType = shortcutDutType;
            
            EditShortcutViewModel vm = new EditShortcutViewModel(shortcut);
            vm.InitAddShortcut(shortcut.ShortcutType);
            // The dialog is owned by this module's window.
            var ret = _uiVisualizer.ShowDialog(vm.View, vm, MyViewWindow);
            if (ret.HasValue && ret.Value)
            {
                if (HomePageViewModel.Instance.AddShortcut(shortcut))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MOUDLE_DATACENTER_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ADDTOUUTQUEUE_SUCCESS"));
                }
            }
        }

        /// <summary>
        /// Builds the temperature shortcut from the focused task or from a new one, edited first in
        /// the task form.
        /// </summary>
        void AddTemperatureCalShortcut(UUTType shortcutDutType)
        {
            TemperatureCalShortcut shortcut = new TemperatureCalShortcut();

            //设置Shortcut信息
            shortcut.ShortcutType = ShortcutType.CalDUT;
            shortcut.DUTType = shortcutDutType;

            //设置校准任务
            {
                // A focused task is reloaded as a template. Its UUT list and ID are cleared so the
                // shortcut holds a task definition without UUTs or ID.
                if (SelectedTemperatureCalTaskDataView != null)
                {
                    //copy
                    shortcut.CalTask = CalibrationTaskDataDAO.GetTaskByID(SelectedTemperatureCalTaskDataView.TaskID, false, false);
                    shortcut.CalTask.UUTList.Clear();
                    shortcut.CalTask.TaskID = "";
                }
                else
                {
                    shortcut.CalTask = new TemperatureCalTask();
                }
                shortcut.CalTask.UUTType = shortcutDutType;
            }

            //先弹出校准任务界面
            NewTemperatureCalTaskViewModel vm = new NewTemperatureCalTaskViewModel(shortcut.CalTask, false);
            // Puts the form in new-shortcut mode with an empty remark, and fills the default title
            // as the task name.
            vm.ShortcutInit(isNew: true, remark: "");
            vm.Task.TaskName = shortcut.GetDefaultTitle;
            var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewTemperatureCalTaskView", vm);
            if (ret.HasValue && ret.Value)
            {
                // Title, type, remark and task all come from what the user confirmed in the form.
                shortcut.Title = vm.Task.TaskName;
                shortcut.DUTType = vm.Task.UUTType;
                shortcut.Remark = vm.Task.Remark;
                shortcut.CalTask = vm.Task;

                if (HomePageViewModel.Instance.AddShortcut(shortcut))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MOUDLE_DATACENTER_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ADDTOUUTQUEUE_SUCCESS"));
                }
            }
        }

        /// <summary>
        /// Like the pressure shortcut but without a profile. It carries only the solution and the
        /// type.
        /// </summary>
        void AddThermohygrometerCalShortcut(UUTType shortcutDutType)
        {
            ThermohygrometerCalShortcut shortcut = new ThermohygrometerCalShortcut();

            //设置Shortcut信息
            shortcut.ShortcutType = ShortcutType.CalDUT;
            shortcut.TestSolution = SelectedCalibrationSolution;
            shortcut.DUTType = shortcutDutType;

            EditShortcutViewModel vm = new EditShortcutViewModel(shortcut);
            vm.InitAddShortcut(shortcut.ShortcutType);
            var ret = _uiVisualizer.ShowDialog(vm.View, vm, MyViewWindow);
            if (ret.HasValue && ret.Value)
            {
                if (HomePageViewModel.Instance.AddShortcut(shortcut))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MOUDLE_DATACENTER_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ADDTOUUTQUEUE_SUCCESS"));
                }
            }
        }

        #endregion  

    }
}
