/*
 * Runs the home page of a WPF calibration application: it exposes tile visibilities, to-do badge
 * counts, environment readings and the user's shortcuts as bindable properties, and turns each
 * tile click into navigation, a dialog or the start of a calibration. The constructor creates the
 * commands, reads the refresh interval, starts a background thread that polls to-do counts while
 * the shared GlobalParam.Instance.isHomePage flag is true, and loads shortcuts from the database.
 * SetAuthoritys sets the show flags, and the polling thread passes those same flags to the count
 * query. TileMouseDown and StartShorcut share the IsStartCalibration guard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Threading;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using System.Collections.ObjectModel;

using Cal2.Core;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.ThermohygrometerCalBase;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Modules.HomePage.ShortCut;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Util;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.UserPlugin;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.TempFieldTestProgram;
using Cal2.Wpf.Modules.TemperatureCalBase;

namespace Cal2.Wpf.Modules.HomePage.ViewModels
{
    using UserPluginHelper = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper;
    /// <summary>
    /// Exported under the "Cal2ModuleHomePage" key. One instance owns the UI state, the polling
    /// thread and the shortcut list. Because LoadMyShortcut assigns the static Instance, the most
    /// recently constructed instance is the one that Instance returns.
    /// </summary>
    [ExportViewModel("Cal2ModuleHomePage")]
    public class HomePageViewModel : ModuleViewModel
    {
        #region Fileds

        /// <summary>
        /// MEF fills this import after the constructor has finished, so the constructor must not
        /// use it. Only the command handlers use it, to open views and dialogs.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Kept for the life of the view model and reused on every tile click. Most tile branches
        /// call one of its navigate or show methods instead of building a NavigationMessage.
        /// </summary>
        QuickModuleNavigator moduleNavigator = new QuickModuleNavigator();
        Thread toDoThread = null;
        /// <summary>
        /// Number of seconds the polling loop waits between two count queries. The default is 30,
        /// and the constructor replaces it with the INI value, raised to at least 20.
        /// </summary>
        int toDoRefreshInterval = 30;

        private User _User;
        private string _UserLatestLoginTime;
        private int _CalCenterTileColumns;

        private string _CalTaskCount;
        private int _CalTaskFontSize = 10;
        private Visibility _CalTaskVisibility;
        private string _TempFieldTestTaskCount;
        private int _TempFieldTestTaskFontSize = 10;
        private Visibility _TempFieldTestTaskVisibility;
        private string _MyUUTTestQueueCount;
        private int _MyUUTTestQueueFontSize = 10;
        private Visibility _MyUUTTestQueueVisibility = Visibility.Collapsed;
        private string _UUTReminderCount;
        private int _UUTReminderFontSize = 10;
        private Visibility _UUTReminderVisibility = Visibility.Collapsed;
        private string _UUTScheduleCount;
        private int _UUTScheduleFontSize = 10;
        private Visibility _UUTScheduleVisibility = Visibility.Collapsed;
        private string _LabDeviceReminderCount;
        private int _LabDeviceReminderFontSize = 10;
        private Visibility _LabDeviceReminderVisibility = Visibility.Collapsed;
        private string _LabDeviceScheduleCount;
        private int _LabDeviceScheduleFontSize = 10;
        private Visibility _LabDeviceScheduleVisibility = Visibility.Collapsed;
        private string _DataCenterCount;
        private int _DataCenterFontSize = 10;
        private Visibility _DataCenterVisibility = Visibility.Collapsed;
        private string _CertificateCanterCount;
        private int _CertificateCanterFontSize = 10;
        private Visibility _CertificateCanterVisibility = Visibility.Collapsed;
        private string _ToAuditRecordCount;
        private int _ToAuditRecordFontSize = 10;
        private Visibility _ToAuditRecordVisibility = Visibility.Collapsed;
        private string _ToApproveCertificateCount;
        private int _ToApproveCertificateFontSize = 10;
        private Visibility _ToApproveCertificateVisibility = Visibility.Collapsed;

        /// <summary>
        /// Caption for the user-plugin UUT search tile. The constructor fills it from the plugin
        /// profile and falls back to a localized string when the profile caption is empty.
        /// </summary>
        private string _UserUUTSearchCaption;
        private string _UserPluginVersion;
        private ImageSource _UserPluginIcon;

        /// <summary>
        /// Environment panel visibilities, all collapsed at first. The constructor,
        /// GetEnvironmentInfo and UpdateEnvironmentInfo switch them on according to the device
        /// settings and the monitor service's enabled flags.
        /// </summary>
        private Visibility _EnableEnvironmentDeviceVisibility = Visibility.Collapsed;
        private Visibility _ShowTemperatureVisibility = Visibility.Collapsed;
        private Visibility _ShowHumidityVisibility = Visibility.Collapsed;
        private Visibility _ShowBarometricVisibility = Visibility.Collapsed;
        private Visibility _ShowTemperatureAlarmVisibility = Visibility.Collapsed;
        private Visibility _ShowHumidityAlarmVisibility = Visibility.Collapsed;

        /// <summary>
        /// Display strings and validity flags taken from the environment monitor service, already
        /// formatted for the view.
        /// </summary>
        private string _Temperature;
        private string _Humidity;
        private string _BarometricPressure;
        private bool _IsBarometricPressureValid;
        private bool _IsTemperatureHumidityValid;

        /// <summary>
        /// The readings start as Empty, so the first real value given to a Real* setter goes
        /// through the empty branch and sets the matching orientation to Unknown instead of Ascend
        /// or Descend.
        /// </summary>
        private Temperature _RealTemperature = Selbera.Domain.Thermology.Temperature.Empty;
        private Humidity _RealHumidity = Selbera.Domain.Thermology.Humidity.Empty;
        private Pressure _RealBarometricPressure = Pressure.Empty;
        private EnvironmentDataVariationOrientation _TemperatureVariationOrientation;
        private EnvironmentDataVariationOrientation _HumidityVariationOrientation;
        private EnvironmentDataVariationOrientation _BarometricPressureOrientation;
        private string _TemperatureAlarmMessage;
        private string _HumidityAlarmMessage;
        private string _EnvironmentDataUtcDateTimeStr = string.Empty;

        /// <summary>
        /// Set by DisposeResources before it aborts the polling thread, so an exception raised
        /// during shutdown is not written to the log.
        /// </summary>
        bool receivedDisposeMsg = false;
        #endregion

        #region Constructor

        /// <summary>
        /// Order matters here: the command objects are created first, then the environment state is
        /// read, then the polling thread starts, and the shortcuts are loaded last, which also
        /// publishes the static Instance.
        /// </summary>
        public HomePageViewModel()
        {
            // The number of tile columns comes from the installer profile at construction and is
            // not refreshed later.
            CalCenterTileColumns = ACalInstallerProfile.Current.HomePageCalCenterTileColumns;
            ActivateCommand = new DelegateCommand(Activate);
            TileMouseDownCommand = new DelegateCommand<MouseButtonEventArgs>(TileMouseDown);
            this.GobackCalibrationCenterCommand = new DelegateCommand(GobackCalibrationCenter);

            // Opens the environment devices dialog through OnEnvironmentInfo rather than
            // navigating to another module.
            OnEnvironmentInfoCommond = new DelegateCommand(OnEnvironmentInfo);

            // The three environment commands below all work the same way: build a
            // NavigationMessage with a module key and an empty parameter, then send it through the
            // dispatcher using msg.Key as the message key, so navigation happens on the UI thread
            // even if a command runs elsewhere.
            SetEnvironmentDeviceCommand = new DelegateCommand(() =>
            {
                NavigationMessage msg = new NavigationMessage("Module_MyLabMonitoringDevice", "");
                DispatcherInvoke(() =>
                {
                    SendMessage<NavigationMessage>(msg.Key, msg);
                });
            });
            RealEnvironmentDataCommand = new DelegateCommand(() =>
            {
                NavigationMessage msg = new NavigationMessage("Module_RealMonitoringEnvironmentInfo", "");
                DispatcherInvoke(() =>
                {
                    SendMessage<NavigationMessage>(msg.Key, msg);
                });
            });
            ShowEnvironmentChartCommand = new DelegateCommand(() =>
            {
                NavigationMessage msg = new NavigationMessage("Module_EnvironmentMonitoringDataView", "");
                DispatcherInvoke(() =>
                {
                    SendMessage<NavigationMessage>(msg.Key, msg);
                });
            });

            // Whether the environment strip is shown at all follows the global
            // EnableEnvironmentDevice setting. GetEnvironmentInfo then sets the individual sensor
            // visibilities and the reading strings.
            EnableEnvironmentDeviceVisibility = GlobalParam.Instance.EnableEnvironmentDevice ? Visibility.Visible : Visibility.Collapsed;
            GetEnvironmentInfo();

            // Reads the polling interval, in seconds, from the user's settings INI file under
            // section "Setting". A missing key gives a string that fails to parse, which leads to
            // the fallback below.
            string contents = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Setting", "HomePageToDORefreshInterval");

            // int.TryParse writes 0 to the field when parsing fails, so the else branch has to
            // restore 30. For example, "5" becomes 20 through the lower bound, "45" stays 45, and
            // "abc" becomes 0 and then 30.
            if (int.TryParse(contents, out toDoRefreshInterval))
            {
                if (toDoRefreshInterval < 20)
                    toDoRefreshInterval = 20;
            }
            else
                toDoRefreshInterval = 30;

            // No to-do polling happens when IsXCal is true; the badges then keep their field
            // defaults. IsBackground keeps the thread from holding the process open after the UI
            // closes.
            if (!IsXCal)
            {
                toDoThread = new Thread(ToDo);
                toDoThread.Name = "HomePageTodoListThread";
                toDoThread.IsBackground = true;
                toDoThread.Start();
            }

            UserUUTSearchCaption = UserPluginProfile.SearchUUT_Interface_Caption;

            // An empty plugin caption falls back to the localized default text, so the tile always
            // shows some caption.
            if (UserUUTSearchCaption.Equals(""))
            {
                UserUUTSearchCaption = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_USERUUTSEARCH");
            }

            // The plugin version and icon are read once from the profile; a later change in the
            // profile does not reach these properties.
            UserPluginVersion = UserPluginProfile.UserPluginVersion;
            UserPluginIcon = UserPluginProfile.UserPluginIcon;

            // Starts on the main calibration panel with every sub panel hidden.
            // GobackCalibrationCenter applies the same reset, and it also clears
            // IsShowCalSettingsPanel.
            bool bFirstPage = true;
            this.IsShowMainCalibrationPanel = bFirstPage;
            this.IsShowPressureCalibrationPanel = IsShowTemperatureCalibrationPanel = IsShowThermohygrometerCalibrationPanel = IsShowTemperatureProcessCalibrationPanel = IsShowFlowProcessCalibrationPanel = IsShowLoopProcessCalibrationPanel = IsShowTempFieldTestPanel = IsShowElectricalTestPanel = IsShowCalibratorTaskCalibrationPanel = false;

            #region Construct Shortcut
            // Shortcut commands are created before LoadMyShortcut fills ShortcutList and sets
            // ShowMyShortcut for the view.
            StartShorcutCommand = new DelegateCommand<Shortcut>(StartShorcut);
            EditShorcutCommand = new DelegateCommand(EditShortcut);
            LoadMyShortcut();
            #endregion

        }

        #region 待办数量
        
        private void ToDo()
        {
            // Local to the thread, so at most one exception is logged for each thread lifetime,
            // however many times the query fails afterwards.
            bool IsLogException = false;

            while (true)
            {
                try
                {
                    // Both TileMouseDown and this loop read GlobalParam.Instance.isHomePage.
                    // Clearing it stops the queries after at most one second of the current wait.
                    while (GlobalParam.Instance.isHomePage)
                    {
                        int myTestQueueCount = 0, uutReminderCount = 0, uutScheduleCount = 0, referenceReminderCount = 0, referenceScheduleCount = 0, dataCenterCount = 0, certificateCenterCount = 0, calTaskCount = 0, tempFieldTaskCount = 0, toAuditRecordCount = 0, toApproveCertificateCount = 0;
                        // The IsShow* flags, set in SetAuthoritys, are passed in so the DAO can
                        // tell which counts are wanted. The counts come back through out
                        // parameters that start at 0.
                        GlobalDAO.GetToDoCount(IsShowMyUUTTestQueue, IsShowUUTReminder, IsShowUUTSchedule, IsShowLabDeviceReminder, IsShowLabDeviceSchedule, IsShowDataCenter, IsShowCertificateCanter, IsShowTemperatureCalibrationCenter, IsShowTempFieldTestCenter, IsShowThermohygrometerTestCenter, IsShowToAuditRecord, IsShowToApproveCertificate, out myTestQueueCount, out uutReminderCount, out uutScheduleCount, out referenceReminderCount, out referenceScheduleCount, out dataCenterCount, out certificateCenterCount, out calTaskCount, out tempFieldTaskCount, out toAuditRecordCount, out toApproveCertificateCount);

                        // Badge rule used for every item below: more than 99 shows "99+" at font
                        // size 8, otherwise the exact number at size 10, and the badge is visible
                        // only when the count is positive. For example, 150 gives "99+", size 8,
                        // Visible; 7 gives "7", size 10, Visible; 0 gives "0", Collapsed.
                        CalTaskCount = calTaskCount > 99 ? "99+" : calTaskCount.ToString();
                        CalTaskVisibility = calTaskCount > 0 ? Visibility.Visible : Visibility.Collapsed;
                        CalTaskFontSize = calTaskCount > 99 ? 8 : 10;
                        TempFieldTestTaskCount = tempFieldTaskCount > 99 ? "99+" : tempFieldTaskCount.ToString();
                        TempFieldTestTaskVisibility = tempFieldTaskCount > 0 ? Visibility.Visible : Visibility.Collapsed;
                        TempFieldTestTaskFontSize = tempFieldTaskCount > 99 ? 8 : 10;


                        MyUUTTestQueueCount = myTestQueueCount > 99 ? "99+" : myTestQueueCount.ToString();
                        MyUUTTestQueueVisibility = myTestQueueCount > 0 ? Visibility.Visible : Visibility.Collapsed;
                        MyUUTTestQueueFontSize = myTestQueueCount > 99 ? 8 : 10;
                        
                        UUTReminderCount = uutReminderCount > 99 ? "99+" : uutReminderCount.ToString();
                        UUTReminderVisibility = uutReminderCount > 0 ? Visibility.Visible : Visibility.Collapsed;
                        UUTReminderFontSize = uutReminderCount > 99 ? 8 : 10;

                        UUTScheduleCount = uutScheduleCount > 99 ? "99+" : uutScheduleCount.ToString();
                        UUTScheduleVisibility = uutScheduleCount > 0 ? Visibility.Visible : Visibility.Collapsed;
                        UUTScheduleFontSize = uutScheduleCount > 99 ? 8 : 10;

                        LabDeviceReminderCount = referenceReminderCount > 99 ? "99+" : referenceReminderCount.ToString();
                        LabDeviceReminderVisibility = referenceReminderCount > 0 ? Visibility.Visible : Visibility.Collapsed;
                        LabDeviceReminderFontSize = referenceReminderCount > 99 ? 8 : 10;

                        LabDeviceScheduleCount = referenceScheduleCount > 99 ? "99+" : referenceScheduleCount.ToString();
                        LabDeviceScheduleVisibility = referenceScheduleCount > 0 ? Visibility.Visible : Visibility.Collapsed;
                        LabDeviceScheduleFontSize = referenceScheduleCount > 99 ? 8 : 10;

                        DataCenterCount = dataCenterCount > 99 ? "99+" : dataCenterCount.ToString();
                        DataCenterVisibility = dataCenterCount > 0 ? Visibility.Visible : Visibility.Collapsed;
                        DataCenterFontSize = dataCenterCount > 99 ? 8 : 10;

                        CertificateCanterCount = certificateCenterCount > 99 ? "99+" : certificateCenterCount.ToString();
                        CertificateCanterVisibility = certificateCenterCount > 0 ? Visibility.Visible : Visibility.Collapsed;
                        CertificateCanterFontSize = certificateCenterCount > 99 ? 8 : 10;

                        ToAuditRecordCount = toAuditRecordCount > 99 ? "99+" : toAuditRecordCount.ToString();
                        ToAuditRecordVisibility = toAuditRecordCount > 0 ? Visibility.Visible : Visibility.Collapsed;
                        ToAuditRecordFontSize = toAuditRecordCount > 99 ? 8 : 10;

                        ToApproveCertificateCount = toApproveCertificateCount > 99 ? "99+" : toApproveCertificateCount.ToString();
                        ToApproveCertificateVisibility = toApproveCertificateCount > 0 ? Visibility.Visible : Visibility.Collapsed;
                        ToApproveCertificateFontSize = toApproveCertificateCount > 99 ? 8 : 10;
                        
                        // Sleeping one second at a time instead of the whole interval at once lets
                        // the loop notice within about a second that the user has left the home
                        // page.
                        for (int i = 0; i < toDoRefreshInterval; i++)
                        {
                            if (!GlobalParam.Instance.isHomePage)
                            {
                                break;
                            }

                            Thread.Sleep(1000);
                        }
                    }

                    // Reached when isHomePage is false, so the outer loop checks the flag again
                    // once a second without querying.
                    Thread.Sleep(1000);
                }
                catch (ThreadAbortException)
                {
                    //  出现此情况是有意引发。因此，不再处理它
                    //没必要处理，也不想让本程序留下异常日志
                }
                catch (Exception ex)
                {
                    // Logs only the first failure, and only if shutdown has not started. The loop
                    // then carries on, so a temporary database error does not stop later
                    // refreshes.
                    if (!IsLogException && !receivedDisposeMsg)
                    {
                        IsLogException = true;
                        Cal2Logger.Instance.Exception(ex);  //  只记录一次后台线程中的异常
                    }
                }
            }
        }

        #endregion
       
        #endregion

        #region Command property

        /// <summary>
        /// Refreshes the current user's record and latest login time each time the page is
        /// activated, so the header shows current data.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        void Activate()
        {
            try
            {
                UserDAO userDAO = new UserDAO();
                // Looks up the full User through UserDAO by the application's login user.
                // User.NewUserID is used later by the plugin search branches in TileMouseDown, so
                // those branches depend on this having run.
                this.User = userDAO.GetUser(this.App.LoginUser);
                this.UserLatestLoginTime = this.App.UserLatestLoginTime;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public IDelegateCommand TileMouseDownCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Handles every tile click on the page. The clicked tile's Name picks one branch of a long
        /// chain. Each branch navigates, opens a dialog, switches panels, or starts a calibration
        /// after a license check. Branches that set msg have their NavigationMessage sent on the
        /// dispatcher at the end.
        /// </summary>
        void TileMouseDown(MouseButtonEventArgs e)
        {
            // Blocks a second click while a previous one is still being handled. The finally block
            // below always clears the flag again, including after the early returns.
            if (IsStartCalibration)
                return;

            try
            {
                IsStartCalibration = true;
                // Only a click whose routed Source is a UcTile is handled. Any other source
                // returns here, before the home page flag is touched.
                UcTile tile = e.Source as UcTile;
                if (tile == null)
                {
                    return;
                }

                // Pauses the background count polling while the click is handled, because dialogs
                // and calibration start-up run from here.
                GlobalParam.Instance.isHomePage = false;
                NavigationMessage msg = null;
                // The tile's Name selects the branch. Prefix checks such as "tp" and "calpro" come
                // after the exact names. A name that matches nothing, or a "tp" name with no
                // mapping, changes no state except the home page flag.
                string name = tile.Name;

                if (name.Equals("myTestQueues"))
                {
                    moduleNavigator.NavigateToMyUUTTestQueue();
                }
                else if (name.Equals("uutReminder"))
                {
                    moduleNavigator.NavigateToUUTReminder();
                }
                else if (name.Equals("uutSchedule"))
                {
                    moduleNavigator.NavigateToUUTSchedules();
                }
                else if (name.Equals("labReminder"))
                {
                    moduleNavigator.NavigateToReferenceReminder();
                }
                else if (name.Equals("labSchedule"))
                {
                    moduleNavigator.NavigateToReferenceSchedules();
                }
                else if (name.Equals("NoBuildCertTestData"))
                {
                    // Opens the data center with a search message for data that has no
                    // certificate. The message is only built here and is dispatched after the
                    // chain.
                    msg = new NavigationMessage("Module_Class_DataCenter", new SearchUncertificatedDataMessage());
                }
                else if (name.Equals("NoPrintCert"))
                {
                    // Opens the certificate module pre-filtered to certificates that have not been
                    // printed, using the same deferred dispatch as above.
                    msg = new NavigationMessage("Module_Class_CalCertificates", new SearchUnprintedCertificateMessage());
                }
                else if (name.Equals("uutMgr"))
                {
                    moduleNavigator.NavigateToUUTManagement();
                }
                else if (name.Equals("otherAddUUT"))
                {
                    moduleNavigator.ShowAddUUTDialog();
                }
                else if (name.Equals("otherAddReference"))
                {
                    moduleNavigator.ShowNewReferenceDialog();
                }
                else if (name.Equals("otherUUTSearch"))
                {
                    // Shows the add-to-queue view without a preset UUT. Only a confirmed dialog
                    // (result true) starts a calibration, with the UUTs of the selected to-do
                    // entries.
                    AddUUTTestQueueViewModel queueModel = new AddUUTTestQueueViewModel(null, false);
                    bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_AddUUTTestQueueView", queueModel);
                    if (result.HasValue && result.Value)
                    {
                        // Takes the UUT out of each selected queue entry and puts them in a new
                        // collection, which TestProgramHelper receives as the batch to calibrate.
                        ObservableCollection<Cal2.DomainModel.UUT> uutList = new ObservableCollection<Cal2.DomainModel.UUT>(queueModel.SelectedTodoUUTList.Select(u => u.UUT));
                        TestProgramHelper helper = new TestProgramHelper();
                        helper.ParentViewKey = "Module_Class_Home";
                        helper.StartCalibration(uutList);
                    }
                    // Returns before the home page flag is set back and before the message
                    // dispatch at the end of the chain.
                    return;
                }
                else if (name.Equals("otherUserUUTSearch"))
                {
                    // Asks the user plugin for a search result. A null response means nothing was
                    // chosen, and nothing happens.
                    UUTResponseMsg response = UserPluginHelper.SearchUUT();
                    if (response != null)
                    {
                        // The function code is upper-cased first, so "calibration" and
                        // "Calibration" both match the CALIBRATION branch.
                        string funcCode = response.FuncCode.ToUpper();
                        if (funcCode.Equals("CALIBRATION"))
                        {
                            // With auto-save enabled, the found UUTs are stored before calibration
                            // starts. Its result is not checked, so calibration starts whether or
                            // not the save succeeds.
                            if (UserPluginProfile.EnabledAutoSaveUUT)
                            {
                                SearchUUTHelper.SaveUUT(response, User.NewUserID, false);
                            }
                            TestProgramHelper helper = new TestProgramHelper();
                            helper.ParentViewKey = "Module_Class_Home";
                            helper.StartCalibration(response.UUTList);
                        }
                        else if (funcCode.Equals("SAVEUUT"))
                        {
                            SearchUUTHelper.SaveUUT(response, User.NewUserID, true);
                        }
                        else if (funcCode.Equals("ADDTOCALLIST"))
                        {
                            SearchUUTHelper.AddToCalList(response, User.NewUserID, true);
                        }
                        else if (funcCode.Equals("SAVEUUT_CALIBRATION"))
                        {
                            // In this combined mode, calibration starts only when SaveUUT reports
                            // success.
                            if (SearchUUTHelper.SaveUUT(response, User.NewUserID, false))
                            {
                                TestProgramHelper helper = new TestProgramHelper();
                                helper.ParentViewKey = "Module_Class_Home";
                                helper.StartCalibration(response.UUTList);
                            }
                        }
                        else if (funcCode.Equals("TASK_DOWNLOAD"))
                        {
                            // The first UUT's class ID decides which add dialog opens: 100 opens
                            // AddUUTView and 200 opens AddTemperatureUUTView. A null class ID
                            // becomes 0 through GetValueOrDefault and opens neither.
                            if (response.UUTList[0].UUTClassID.GetValueOrDefault() == 100)
                            {
                                AddUUTViewModel vm = new AddUUTViewModel(response.UUTList, response.UniqueNoList, false);
                                _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                            }
                            else if (response.UUTList[0].UUTClassID.GetValueOrDefault() == 200)
                            {
                                AddTemperatureUUTViewModel vm = new AddTemperatureUUTViewModel(response.UUTList, response.UniqueNoList, true);
                                _uiVisualizer.ShowDialog("Cal2UI_UUT_AddTemperatureUUTView", vm);
                            }
                        }
                    }
                    return;
                }
                else if (name.Equals("browserOpen"))
                {
                    UserPluginHelper.OpenBrowser();
                }
                else if (name.Equals("calPressureInstrument"))
                {
                    // Panel tiles hide the main panel and show one sub panel.
                    // GobackCalibrationCenter hides them all again and shows the main panel.
                    IsShowMainCalibrationPanel = false;
                    IsShowPressureCalibrationPanel = true;
                }
                else if (name.Equals("calTemperatureInstrument"))
                {
                    IsShowMainCalibrationPanel = false;
                    IsShowTemperatureCalibrationPanel = true;
                }
                else if (name.Equals("calThermohygrometerInstrument"))
                {
                    IsShowMainCalibrationPanel = false;
                    IsShowThermohygrometerCalibrationPanel = true;
                }
                else if (name.Equals("calTemperatureProcessInstrument"))
                {
                    IsShowMainCalibrationPanel = false;
                    IsShowTemperatureProcessCalibrationPanel = true;
                }
                else if (name.Equals("calFlowProcessInstrument"))
                {
                    IsShowMainCalibrationPanel = false;
                    IsShowFlowProcessCalibrationPanel = true;
                }
                else if (name.Equals("calLoopProcessInstrument"))
                {
                    IsShowMainCalibrationPanel = false;
                    IsShowLoopProcessCalibrationPanel = true;
                }
                else if (name.Equals("calTempFieldInstrument"))
                {
                    IsShowMainCalibrationPanel = false;
                    IsShowTempFieldTestPanel = true;
                }
                else if (name.Equals("calElectricalFieldInstrument"))
                {
                    IsShowMainCalibrationPanel = false;
                    IsShowElectricalTestPanel = true;
                }
                else if (name.Equals("calCalibratorInstrument"))
                {
                    IsShowMainCalibrationPanel = false;
                    IsShowCalibratorTaskCalibrationPanel = true;
                }
                else if (name.Equals("calSettings"))
                {
                    IsShowMainCalibrationPanel = false;
                    IsShowCalSettingsPanel = true;
                }
                else if (name.Equals("calHelp"))
                {
                    // Help opens the beginner guide by message instead of navigation, so the
                    // guide's handler decides how it is shown.
                    SendMessage<OpenBeginnerGuideMessage>("OPEN_BEGINNER_GUIDE_MESSAGE", new OpenBeginnerGuideMessage());
                }
                else if (name.StartsWith("tp"))
                {
                    // Maps each "tp" tile name to a UUT type constant. The two solution tiles in
                    // this group open a dialog or list and leave uutType null, so no calibration
                    // starts for them.
                    UUTType uutType = null;
                    if (name.Equals("tpDialPG"))
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIAL_PRESSURE_GAUGE);
                    else if (name.Equals("tpEDialPG"))
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE);
                    else if (name.Equals("tpPreciseDialPG"))
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE);
                    else if (name.Equals("tpDigitalPG"))
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE);
                    else if (name.Equals("tpPTransmitter"))
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_TRANSMITTER);
                    else if (name.Equals("tpPController"))
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_SWITCHES);
                    else if (name.Equals("tpPSensor"))
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_SENSOR);
                    else if (name.Equals("tpAutoPressureController"))
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_CONTROLLER);
                    else if (name.Equals("tpAutoSphygmomanometer"))
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_SPHYGMOMANOMETER);
                    else if (name.Equals("tpAutoPressureRegulator"))
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_PRESSURE_REGULATOR);
                    else if (name.Equals("tpAutoLocomotivePressureGauge"))
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE);
                    else if (name.Equals("tpAneroidBarometer"))
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_ANEROID_BAROMETER);
                    else if (name.Equals("tpDigitalBarometer"))
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIGITAL_BAROMETER);
                    else if (name.Equals("tpAtmosphericPressureSensor"))
                        uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR);
                    else if (name.Equals("tpSolutionLib"))
                        moduleNavigator.ShowPresureTestSolutionLibraryDialog();
                    else if (name.Equals("tpMySolutionList"))
                        moduleNavigator.NavigateToMyPressureSolutionList();

                    // A type is only started after LicenseVerifyHelper accepts its type ID for the
                    // current software version. A rejected check returns quietly.
                    if (uutType != null)
                    {
                        if (!LicenseVerifyHelper.VerifyModule(uutType.UUTTypeID, ACalProductInfo.SoftwareVersion)) return;
                        TestProgramHelper helper = new TestProgramHelper();
                        helper.ParentViewKey = "Module_Class_Home";
                        helper.StartCalibration(uutType);
                    }
                }
                else if (name.Equals("tempAddTask"))
                {
                    // Pattern shared with the thermohygrometer and temperature-field branches:
                    // prepare a new task with a default type, let the user confirm it in a dialog,
                    // check the license for the chosen type, and start calibration only if the
                    // user asked for it.
                    try
                    {
                        TemperatureCalTask task = new TemperatureCalTask();
                        UUTClassification classification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
                        if (classification != null && classification.UUTTypeList != null && classification.UUTTypeList.Count > 0)
                        {
                            // Presets the first type in the classification list. If the
                            // classification is missing or empty, the task keeps no type.
                            task.UUTType = classification.UUTTypeList[0];
                        }
                        NewTemperatureCalTaskViewModel model = new NewTemperatureCalTaskViewModel(task, true);
                        bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewTemperatureCalTaskView", model);
                        if (result.HasValue && result.Value)
                        {
                            // The check uses the type selected in the dialog, not the preset,
                            // because the user may have changed it.
                            if (!LicenseVerifyHelper.VerifyModule(model.Task.UUTType.UUTTypeID, ACalProductInfo.SoftwareVersion))
                            {
                                try
                                {
                                    // Deletes the task by its ID when the license check fails. A
                                    // failure to delete is reported on its own, so it does not
                                    // skip the return below.
                                    CalibrationTaskDataDAO.Delete(task.TaskID);
                                }
                                catch (Exception deleteEx)
                                {
                                    ExceptionHelper.HandleException(deleteEx);
                                }
                                return;
                            }
                            if (model.SelectedStartCalibration)
                            {
                                // Loads the task again from the database by the ID the dialog
                                // produced before starting, so calibration works with the stored
                                // task rather than the in-memory one.
                                task = CalibrationTaskDataDAO.GetTaskByID(model.Task.TaskID, true, true);
                                TemperatureCalTaskManager.Instance.StartTemperatureCalibration(task);
                            }
                        }
                    }
                    catch (Exception taskEx)
                    {
                        ExceptionHelper.HandleException(taskEx);
                    }
                    return;
                }
                else if (name.Equals("tempMyTaskList"))
                {
                    moduleNavigator.NavigateToMyTemperatureCalTaskList();
                }
                else if (name.Equals("tempMySolutionList"))
                {
                    moduleNavigator.NavigateToMyTemperatureSolutionList();
                }
                else if (name.Equals("tempProfiles"))
                {
                    moduleNavigator.ShowTemperatureCalSettingsDialog();
                }
                else if (name.Equals("tempSensors"))
                {
                    moduleNavigator.NavigateToTemperatureSensor();
                }
                else if (name.Equals("tempSolutionLib"))
                {
                    // Shows the solution library dialog first, then navigates to the user's
                    // temperature solution list, and finally back to the home page, in that order.
                    moduleNavigator.ShowTemperatureTestSolutionLibraryDialog();
                    moduleNavigator.NavigateToMyTemperatureSolutionList();
                    moduleNavigator.NavigateToHomePage();
                }
                else if (name.Equals("tempCWM"))
                {
                    moduleNavigator.ShowCompensatingWiresSettings();
                }
                else if (name.Equals("therAddTask"))
                {
                    // Same flow as the temperature task, but with the thermohygrometer
                    // classification, its own DAO reload and OnlineSolutionsManager to start.
                    try
                    {
                        ThermohygrometerCalTask task = new ThermohygrometerCalTask();
                        UUTClassification classification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS);
                        if (classification != null && classification.UUTTypeList != null && classification.UUTTypeList.Count > 0)
                        {
                            task.UUTType = classification.UUTTypeList[0];
                        }
                        NewThermohygrometerCalTaskViewModel model = new NewThermohygrometerCalTaskViewModel(task, true);
                        bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewThermohygrometerCalTaskView", model);
                        if (result.HasValue && result.Value)
                        {
                            if (!LicenseVerifyHelper.VerifyModule(model.Task.UUTType.UUTTypeID, ACalProductInfo.SoftwareVersion))
                            {
                                try
                                {
                                    CalibrationTaskDataDAO.Delete(task.TaskID);
                                }
                                catch (Exception deleteEx)
                                {
                                    ExceptionHelper.HandleException(deleteEx);
                                }
                                return;
                            }
                            if (model.SelectedStartCalibration)
                            {
                                task = CalibrationTaskDataDAO.GetThermohygrometerCalTaskByID(model.Task.TaskID);
                                OnlineSolutionsManager.Instance.StartThermohygrometerCalibration(task);
                            }
                        }
                    }
                    catch (Exception taskEx)
                    {
                        ExceptionHelper.HandleException(taskEx);
                    }
                    return;
                }
                else if (name.Equals("therMyTaskList"))
                {
                    moduleNavigator.NavigateToMyThermohygrometerCalTaskList();
                }
                else if (name.Equals("therMySolutionList"))
                {
                    moduleNavigator.NavigateToMyThermohygrometerSolutionList();
                }
                else if (name.Equals("therProfiles"))
                {
                    moduleNavigator.ShowThermohygrometerCalSettingsDialog();
                }
                else if (name.Equals("therSolutionLib"))
                {
                    moduleNavigator.ShowThermohygrometerTestSolutionLibraryDialog();
                    moduleNavigator.NavigateToMyThermohygrometerSolutionList();
                    moduleNavigator.NavigateToHomePage();
                }
                else if (name.StartsWith("calpro"))
                {
                    // Process instrument tiles work in three ways: names containing "SolutionLib"
                    // open the library, names containing "SolutionList" open the list, and any
                    // other name carries the UUT type ID after the "calpro" prefix.
                    UUTType uutType = null;
                    if (name.Contains("SolutionLib"))
                    {
                        moduleNavigator.ShowProcessTestSolutionLibraryDialog();
                    }
                    else if (name.Contains("SolutionList"))
                    {
                        moduleNavigator.NavigateToMyTemperatureProcessSolutionList();
                    }
                    else
                    {
                        int uutTypeID;
                        // The name is lower-cased and the prefix removed before parsing. For
                        // example, "calpro12345" gives "12345", which parses to 12345 and is
                        // looked up. A rest that does not parse leaves uutType null, so nothing
                        // starts.
                        if (int.TryParse(name.ToLower().Replace("calpro", ""), out uutTypeID))
                        {
                            uutType = UUTTypeHelper.GetUUTType(uutTypeID);
                        }
                    }

                    if (uutType != null)
                    {
                        if (!LicenseVerifyHelper.VerifyModule(uutType.UUTTypeID, ACalProductInfo.SoftwareVersion)) return;
                        TestProgramHelper helper = new TestProgramHelper();
                        helper.ParentViewKey = "Module_Class_Home";
                        helper.StartCalibration(uutType);
                    }
                }
                else if (name.Equals("tfAddTask"))
                {
                    // Same task flow as above, using the temperature-field classification and
                    // TempFieldCalTaskManager, with false passed as the second start argument.
                    try
                    {
                        TempFieldCalTask task = new TempFieldCalTask();
                        UUTClassification classification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMP_FEILD_TEST);
                        if (classification != null && classification.UUTTypeList != null && classification.UUTTypeList.Count > 0)
                        {
                            task.UUTType = classification.UUTTypeList[0];
                        }
                        NewTempFieldCalTaskViewModel model = new NewTempFieldCalTaskViewModel(task, true);
                        bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewTempFieldCalTaskView", model);
                        if (result.HasValue && result.Value)
                        {
                            if (!LicenseVerifyHelper.VerifyModule(model.Task.UUTType.UUTTypeID, ACalProductInfo.SoftwareVersion))
                            {
                                try
                                {
                                    CalibrationTaskDataDAO.Delete(task.TaskID);
                                }
                                catch (Exception deleteEx)
                                {
                                    ExceptionHelper.HandleException(deleteEx);
                                }
                                return;
                            }
                            if (model.SelectedStartCalibration)
                            {
                                task = CalibrationTaskDataDAO.GetTempFieldCalTaskByID(model.Task.TaskID);
                                TempFieldCalTaskManager.Instance.StartTempFieldCalibration(task, false);
                            }
                        }
                    }
                    catch (Exception taskEx)
                    {
                        ExceptionHelper.HandleException(taskEx);
                    }
                    return;
                }
                else if (name.Equals("tfMyTaskList"))
                {
                    moduleNavigator.NavigateToMyTempfieldCalTaskList();
                }
                else if (name.Equals("tfMySolutionList"))
                {
                    moduleNavigator.NavigateToMyTemperatureFieldTestSolutionList();
                }
                else if (name.Equals("tfSolutionLib"))
                {
                    moduleNavigator.ShowTemperatureFieldTestSolutionLibraryDialog();
                    moduleNavigator.NavigateToMyTemperatureFieldTestSolutionList();
                    moduleNavigator.NavigateToHomePage();
                }
                else if (name.Equals("elcHandheldMultimeter"))
                {
                    // The two multimeter tiles each start calibration directly for one fixed type
                    // constant, after the usual license check.
                    UUTType uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD);
                    if (uutType != null)
                    {
                        if (!LicenseVerifyHelper.VerifyModule(uutType.UUTTypeID, ACalProductInfo.SoftwareVersion)) return;
                        TestProgramHelper helper = new TestProgramHelper();
                        helper.ParentViewKey = "Module_Class_Home";
                        helper.StartCalibration(uutType);
                    }
                }
                else if (name.Equals("elcBenchtopMultimeter"))
                {
                    UUTType uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.E_DIGITAL_MULTIMETER_BENCHTOP);
                    if (uutType != null)
                    {
                        if (!LicenseVerifyHelper.VerifyModule(uutType.UUTTypeID, ACalProductInfo.SoftwareVersion)) return;
                        TestProgramHelper helper = new TestProgramHelper();
                        helper.ParentViewKey = "Module_Class_Home";
                        helper.StartCalibration(uutType);
                    }
                }
                else if (name.Equals("calibratorManagement"))
                {
                    moduleNavigator.NavigateToCalibrator();
                }
                else if (name.Equals("calibratorSettings"))
                {
                    moduleNavigator.ShowCalibratorConfigDialog();
                }
                else if (name.Equals("configCalibrationLaboratory"))
                {
                    moduleNavigator.NavigateToCalibrationLaboratory();
                }
                else if (name.Equals("configTemplates"))
                {
                    moduleNavigator.NavigateToUserTemplateCenter();
                }
                else if (name.Equals("configUserSolutions"))
                {
                    moduleNavigator.NavigateToUserTestSolutions();
                }
                else if (name.Equals("configSerialNumbers"))
                {
                    moduleNavigator.NavigateToSerialNumber();
                }
                else if (name.Equals("configMyProfiles"))
                {
                    moduleNavigator.NavigateToUUTConfigurationProfiles();
                }
                else if (name.Equals("configCalSettings"))
                {
                    moduleNavigator.NavigateToCalibrationSettings();
                }
                else if (name.Equals("configCalPlace"))
                {
                    moduleNavigator.ShowCalPlaceDialog();
                }
                else if (name.Equals("configMyFocus"))
                {
                    // Restart is only offered when the focus dialog reports a change (returns
                    // true), and it happens only if the user answers Yes.
                    if (FollowFunctionViewModel.Show(MyViewWindow))
                    {
                        if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MESSAGE_RECOVERDB_REBOOT") == MessageBoxResult.Yes)
                        {
                            ACalApplicationHelper.Restart(true);
                        }
                    }
                }
                else if (name.Equals("configMeasurementStandard"))
                {
                    moduleNavigator.ShowMeasurementStandardDialog();
                }
                else if (name.Equals("toAuditRecord"))
                {
                    // The audit tile opens the data center filtered to records that have not been
                    // audited; dispatch is deferred like the other message branches.
                    msg = new NavigationMessage("Module_Class_DataCenter", new SearchUnauditedDataMessage());
                }
                else if (name.Equals("exportData"))
                {
                    moduleNavigator.ShowExportDataDialog();
                }
                else if (name.Equals("toApproveCertificate"))
                {
                    msg = new NavigationMessage("Module_Class_CalCertificates", new SearchUnapprovedDataMessage());
                }

                // Turns polling back on once the branch has finished. The branches that returned
                // early above never reach this line.
                GlobalParam.Instance.isHomePage = true;
                // Only branches that built a message navigate here. The send goes through the
                // dispatcher so it runs on the UI thread.
                if (msg != null)
                {
                    DispatcherInvoke(() =>
                    {
                        SendMessage<NavigationMessage>(msg.Key, msg);
                    });
                }
            }
            catch (Exception ex)
            {
                // On failure the polling flag is restored before the error is reported, so the
                // badges keep refreshing.
                GlobalParam.Instance.isHomePage = true;
                ExceptionHelper.HandleException(ex, false, true);
            }
            finally
            {
                IsStartCalibration = false;
                // Marks the routed mouse event as handled, so it does not continue to bubble to
                // parent elements after the tile has acted.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Command properties are assigned once in the constructor and exposed read-only to the
        /// view.
        /// </summary>
        public IDelegateCommand SetEnvironmentDeviceCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ShowEnvironmentChartCommand
        {
            get;
            private set;
        }

        public IDelegateCommand RealEnvironmentDataCommand
        {
            get;
            private set;
        }

        public IDelegateCommand GobackCalibrationCenterCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns from any sub panel to the main calibration panel by clearing every panel flag,
        /// including the settings panel.
        /// </summary>
        void GobackCalibrationCenter()
        {
            this.IsShowMainCalibrationPanel = true;
            this.IsShowPressureCalibrationPanel = IsShowTemperatureCalibrationPanel = IsShowThermohygrometerCalibrationPanel= IsShowTemperatureProcessCalibrationPanel = IsShowFlowProcessCalibrationPanel = IsShowLoopProcessCalibrationPanel = IsShowTempFieldTestPanel = IsShowCalSettingsPanel = IsShowElectricalTestPanel = IsShowCalibratorTaskCalibrationPanel = false;
        }

        public IDelegateCommand OnEnvironmentInfoCommond
        {
            get;
            private set;
        }
        /// <summary>
        /// Opens the environment devices dialog, passing this view's window.
        /// </summary>
        void OnEnvironmentInfo()
        {
            MyEnvironmentDevicesViewModel.Show(this.MyViewWindow);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Assigned by Activate from UserDAO. Its NewUserID is used when plugin search results are
        /// saved or added to the calibration list.
        /// </summary>
        public User User
        {
            get
            {
                return this._User;
            }
            set
            {
                SetPropertyValue(ref _User, value, "User");
            }
        }

        public string UserLatestLoginTime
        {
            get
            {
                return this._UserLatestLoginTime;
            }
            set
            {
                SetPropertyValue(ref _UserLatestLoginTime, value, "UserLatestLoginTime");
            }
        }

        /// <summary>
        /// Number of columns for the calibration center tiles, taken from the installer profile in
        /// the constructor.
        /// </summary>
        public int CalCenterTileColumns
        {
            get
            {
                return this._CalCenterTileColumns;
            }
            set
            {
                SetPropertyValue(ref _CalCenterTileColumns, value, "CalCenterTileColumns");
            }
        }

        public string CalTaskCount
        {
            get
            {
                return _CalTaskCount;
            }
            set
            {
                SetPropertyValue(ref _CalTaskCount, value, () => this.CalTaskCount);
            }
        }

        public int CalTaskFontSize
        {
            get
            {
                return _CalTaskFontSize;
            }
            set
            {
                SetPropertyValue(ref _CalTaskFontSize, value, () => this.CalTaskFontSize);
            }
        }

        public Visibility CalTaskVisibility
        {
            get
            {
                return this._CalTaskVisibility;
            }
            set
            {
                SetPropertyValue(ref _CalTaskVisibility, value, () => this.CalTaskVisibility);
            }
        }

        public string TempFieldTestTaskCount
        {
            get
            {
                return _TempFieldTestTaskCount;
            }
            set
            {
                SetPropertyValue(ref _TempFieldTestTaskCount, value, () => this.TempFieldTestTaskCount);
            }
        }

        public int TempFieldTestTaskFontSize
        {
            get
            {
                return _TempFieldTestTaskFontSize;
            }
            set
            {
                SetPropertyValue(ref _TempFieldTestTaskFontSize, value, () => this.TempFieldTestTaskFontSize);
            }
        }


        public Visibility TempFieldTestTaskVisibility
        {
            get
            {
                return this._TempFieldTestTaskVisibility;
            }
            set
            {
                SetPropertyValue(ref _TempFieldTestTaskVisibility, value, () => this.TempFieldTestTaskVisibility);
            }
        }


        /// <summary>
        /// The queue badge properties follow the same rule as the task badges: "99+" above 99, and
        /// visible only for a positive count.
        /// </summary>
        public string MyUUTTestQueueCount
        {
            get
            {
                return this._MyUUTTestQueueCount;
            }
            set
            {
                SetPropertyValue(ref _MyUUTTestQueueCount, value, "MyUUTTestQueueCount");
            }
        }

        public int MyUUTTestQueueFontSize
        {
            get
            {
                return _MyUUTTestQueueFontSize;
            }
            set
            {
                SetPropertyValue(ref _MyUUTTestQueueFontSize, value, "MyUUTTestQueueFontSize");
            }
        }

        public Visibility MyUUTTestQueueVisibility
        {
            get
            {
                return this._MyUUTTestQueueVisibility;
            }
            set
            {
                SetPropertyValue(ref _MyUUTTestQueueVisibility, value, "MyUUTTestQueueVisibility");
            }
        }

        public string UUTReminderCount
        {
            get
            {
                return this._UUTReminderCount;
            }
            set
            {
                SetPropertyValue(ref _UUTReminderCount, value, "UUTReminderCount");
            }
        }

        public int UUTReminderFontSize
        {
            get
            {
                return _UUTReminderFontSize;
            }
            set
            {
                SetPropertyValue(ref _UUTReminderFontSize, value, "UUTReminderFontSize");
            }
        }

        public Visibility UUTReminderVisibility
        {
            get
            {
                return this._UUTReminderVisibility;
            }
            set
            {
                SetPropertyValue(ref _UUTReminderVisibility, value, "UUTReminderVisibility");
            }
        }

        public string UUTScheduleCount
        {
            get
            {
                return this._UUTScheduleCount;
            }
            set
            {
                SetPropertyValue(ref _UUTScheduleCount, value, "UUTScheduleCount");
            }
        }

        public int UUTScheduleFontSize
        {
            get
            {
                return _UUTScheduleFontSize;
            }
            set
            {
                SetPropertyValue(ref _UUTScheduleFontSize, value, "UUTScheduleFontSize");
            }
        }

        public Visibility UUTScheduleVisibility
        {
            get
            {
                return this._UUTScheduleVisibility;
            }
            set
            {
                SetPropertyValue(ref _UUTScheduleVisibility, value, "UUTScheduleVisibility");
            }
        }
        /// <summary>
        /// The lab device reminder and schedule badges are fed by the reference counts from the
        /// same GetToDoCount call.
        /// </summary>
        public string LabDeviceReminderCount
        {
            get
            {
                return this._LabDeviceReminderCount;
            }
            set
            {
                SetPropertyValue(ref _LabDeviceReminderCount, value, "LabDeviceReminderCount");
            }
        }

        public int LabDeviceReminderFontSize
        {
            get
            {
                return _LabDeviceReminderFontSize;
            }
            set
            {
                SetPropertyValue(ref _LabDeviceReminderFontSize, value, "LabDeviceReminderFontSize");
            }
        }

        public Visibility LabDeviceReminderVisibility
        {
            get
            {
                return this._LabDeviceReminderVisibility;
            }
            set
            {
                SetPropertyValue(ref _LabDeviceReminderVisibility, value, "LabDeviceReminderVisibility");
            }
        }

        public string LabDeviceScheduleCount
        {
            get
            {
                return this._LabDeviceScheduleCount;
            }
            set
            {
                SetPropertyValue(ref _LabDeviceScheduleCount, value, "LabDeviceScheduleCount");
            }
        }

        public int LabDeviceScheduleFontSize
        {
            get
            {
                return _LabDeviceScheduleFontSize;
            }
            set
            {
                SetPropertyValue(ref _LabDeviceScheduleFontSize, value, "LabDeviceScheduleFontSize");
            }
        }

        public Visibility LabDeviceScheduleVisibility
        {
            get
            {
                return this._LabDeviceScheduleVisibility;
            }
            set
            {
                SetPropertyValue(ref _LabDeviceScheduleVisibility, value, "LabDeviceScheduleVisibility");
            }
        }

        /// <summary>
        /// The data center and certificate badges are fed by the data and certificate counts of the
        /// same query.
        /// </summary>
        public string DataCenterCount
        {
            get
            {
                return this._DataCenterCount;
            }
            set
            {
                SetPropertyValue(ref _DataCenterCount, value, "DataCenterCount");
            }
        }

        public int DataCenterFontSize
        {
            get
            {
                return _DataCenterFontSize;
            }
            set
            {
                SetPropertyValue(ref _DataCenterFontSize, value, "DataCenterFontSize");
            }
        }

        public Visibility DataCenterVisibility
        {
            get
            {
                return this._DataCenterVisibility;
            }
            set
            {
                SetPropertyValue(ref _DataCenterVisibility, value, "DataCenterVisibility");
            }
        }

        public string CertificateCanterCount
        {
            get
            {
                return this._CertificateCanterCount;
            }
            set
            {
                SetPropertyValue(ref _CertificateCanterCount, value, "CertificateCanterCount");
            }
        }

        public int CertificateCanterFontSize
        {
            get
            {
                return _CertificateCanterFontSize;
            }
            set
            {
                SetPropertyValue(ref _CertificateCanterFontSize, value, "CertificateCanterFontSize");
            }
        }

        public Visibility CertificateCanterVisibility
        {
            get
            {
                return this._CertificateCanterVisibility;
            }
            set
            {
                SetPropertyValue(ref _CertificateCanterVisibility, value, "CertificateCanterVisibility");
            }
        }

        /// <summary>
        /// The audit and approval badges only change when their IsShow flags allow the query to
        /// count them.
        /// </summary>
        public string ToAuditRecordCount
        {
            get
            {
                return this._ToAuditRecordCount;
            }
            set
            {
                SetPropertyValue(ref _ToAuditRecordCount, value, "ToAuditRecordCount");
            }
        }

        public int ToAuditRecordFontSize
        {
            get
            {
                return _ToAuditRecordFontSize;
            }
            set
            {
                SetPropertyValue(ref _ToAuditRecordFontSize, value, "ToAuditRecordFontSize");
            }
        }

        public Visibility ToAuditRecordVisibility
        {
            get
            {
                return this._ToAuditRecordVisibility;
            }
            set
            {
                SetPropertyValue(ref _ToAuditRecordVisibility, value, "ToAuditRecordVisibility");
            }
        }

        public string ToApproveCertificateCount
        {
            get
            {
                return this._ToApproveCertificateCount;
            }
            set
            {
                SetPropertyValue(ref _ToApproveCertificateCount, value, "ToApproveCertificateCount");
            }
        }

        public int ToApproveCertificateFontSize
        {
            get
            {
                return _ToApproveCertificateFontSize;
            }
            set
            {
                SetPropertyValue(ref _ToApproveCertificateFontSize, value, "ToApproveCertificateFontSize");
            }
        }

        public Visibility ToApproveCertificateVisibility
        {
            get
            {
                return this._ToApproveCertificateVisibility;
            }
            set
            {
                SetPropertyValue(ref _ToApproveCertificateVisibility, value, "ToApproveCertificateVisibility");
            }
        }

        /// <summary>
        /// Both logo flags compare ACalProductInfo.Company with one CompanyName value each time
        /// they are read; they never raise change notifications.
        /// </summary>
        public bool IsTelveriaLogo
        {
            get
            {
                return ACalProductInfo.Company == CompanyName.Telveria;
            }
        }

        public bool IsConSTLogo
        {
            get
            {
                return ACalProductInfo.Company == CompanyName.ConST;
            }
        }

        /// <summary>
        /// A plain flag with no change notification, shared by TileMouseDown and StartShorcut to
        /// reject overlapping starts.
        /// </summary>
        public bool IsStartCalibration { get; set; }

        /// <summary>
        /// Each tile visibility from here on asks UUTTypeHelper.IsContain about one hard-coded type
        /// ID every time it is read. These getters raise no change notification, so they reflect
        /// the helper's state at the time the binding reads them.
        /// </summary>
        public Visibility DialPressureGaugeUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100100) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility ElectricContactDialPressureGaugeUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100105) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility PreciseDialPressureGaugeUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100110) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility DigitalPressureGaugeUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100200) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility PressureTransmitterUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100300) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility PressureSwitchUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100400) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility PressureSensorUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100600) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility PressureControllerUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100700) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility SphygmomanometerUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100800) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility LocomotivePressureGaugeUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(1001000) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility PressureRegulatorUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100900) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility AneroidBarometerUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(1001200) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility DigitalBarometerUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(1001210) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility AtmosphericPressureSensorUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(1001400) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #region 温湿度

        /// <summary>
        /// The process instrument tiles in the following regions use the same pattern: Visible only
        /// when the helper contains the given type ID.
        /// </summary>
        public Visibility Pro_TemperatureTransmitterVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(400020) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility Pro_DigitalIndicatorVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(400010) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility Pro_TemperatureSwitchVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(400030) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility Pro_TemperatureCircuitdetectorVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(400040) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility Pro_MeasureMentrecorderVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(400050) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility Pro_TemperatureDisplayVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(400060) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility Pro_MovingCoilVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(400070) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility Pro_AnalogueVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(400080) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
       
        #endregion

        #region 温度


        public Visibility Pro_RTDIndicatorVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(300010) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Always collapsed, whatever types are available.
        /// </summary>
        public Visibility Pro_RTDSwitchVisibility
        {
            get
            {
                return Visibility.Collapsed;
            }
        }
        public Visibility Pro_RTDTransmitterVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(300020) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion

        #region 热电偶


        public Visibility Pro_TCIndicatorVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(310010) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Always collapsed, like the matching resistance-thermometer switch tile.
        /// </summary>
        public Visibility Pro_TCSwitchVisibility
        {
            get
            {
                return Visibility.Collapsed;
            }
        }
        public Visibility Pro_TCTransmitterVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(310020) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion

        #region 流量

        public Visibility Pro_FlowDeltapressVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(320010) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility Pro_FlowVolumetotalizerVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(320030) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility Pro_FlowInstantaneousVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(320020) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility Pro_FlowTachoVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(320040) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        #region 回路
        public Visibility Pro_LoopLimitswitchVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(330040) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility Pro_LoopIndicatorVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(330010) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility Pro_LoopTransmitterVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(330030) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility Pro_LoopSignailsolatorVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(330020) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        /// <summary>
        /// The multimeter tiles follow the same IsContain rule as the pressure tiles above.
        /// </summary>
        public Visibility HandheldDigitalMultimeterUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(700010) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility BenchtopDigitalMultimeterUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(700020) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        

        /// <summary>
        /// Set once by the constructor from the plugin profile or the localized fallback.
        /// </summary>
        public string UserUUTSearchCaption
        {
            get
            {
                return this._UserUUTSearchCaption;
            }
            set
            {
                SetPropertyValue(ref _UserUUTSearchCaption, value, "UserUUTSearchCaption");
            }
        }

        /// <summary>
        /// The plugin version and icon are copied from UserPluginProfile in the constructor and
        /// only shown.
        /// </summary>
        public string UserPluginVersion
        {
            get
            {
                return this._UserPluginVersion;
            }
            set
            {
                SetPropertyValue(ref _UserPluginVersion, value, () => UserPluginVersion);
            }
        }

        public ImageSource UserPluginIcon
        {
            get
            {
                return this._UserPluginIcon;
            }
            set
            {
                SetPropertyValue(ref _UserPluginIcon, value, () => UserPluginIcon);
            }
        }



        /// <summary>
        /// The three reading strings are written by GetEnvironmentInfo from the monitor service and
        /// are shown as they are given.
        /// </summary>
        public string Temperature
        {
            get
            {
                return this._Temperature;
            }
            set
            {
                SetPropertyValue(ref _Temperature, value, "Temperature");
            }
        }

        public string Humidity
        {
            get
            {
                return this._Humidity;
            }
            set
            {
                SetPropertyValue(ref _Humidity, value, "Humidity");
            }
        }

        public string BarometricPressure
        {
            get
            {
                return this._BarometricPressure;
            }
            set
            {
                SetPropertyValue(ref _BarometricPressure, value, "BarometricPressure");
            }
        }

        /// <summary>
        /// Validity flags copied from the monitor service next to the strings, so the view can
        /// style readings that are not valid.
        /// </summary>
        public bool IsBarometricPressureValid
        {
            get
            {
                return this._IsBarometricPressureValid;
            }
            set
            {
                SetPropertyValue(ref _IsBarometricPressureValid, value, "IsBarometricPressureValid");
            }
        }

        public bool IsTemperatureHumidityValid
        {
            get
            {
                return this._IsTemperatureHumidityValid;
            }
            set
            {
                SetPropertyValue(ref _IsTemperatureHumidityValid, value, "IsTemperatureHumidityValid");
            }
        }

        /// <summary>
        /// The master switch for the environment strip. UpdateEnvironmentInfo collapses it when a
        /// message reports the device disabled and makes it visible again otherwise.
        /// </summary>
        public Visibility EnableEnvironmentDeviceVisibility
        {
            get
            {
                return this._EnableEnvironmentDeviceVisibility;
            }
            set
            {
                SetPropertyValue(ref _EnableEnvironmentDeviceVisibility, value, "EnableEnvironmentDeviceVisibility");
            }
        }


        /// <summary>
        /// Temperature and humidity visibility always share one source flag, the hygrothermograph
        /// setting; barometric visibility has its own.
        /// </summary>
        public Visibility ShowTemperatureVisibility
        {
            get
            {
                return this._ShowTemperatureVisibility;
            }
            set
            {
                SetPropertyValue(ref _ShowTemperatureVisibility, value, "ShowTemperatureVisibility");
            }
        }

        public Visibility ShowHumidityVisibility
        {
            get
            {
                return this._ShowHumidityVisibility;
            }
            set
            {
                SetPropertyValue(ref _ShowHumidityVisibility, value, "ShowHumidityVisibility");
            }
        }

        public Visibility ShowBarometricVisibility
        {
            get
            {
                return this._ShowBarometricVisibility;
            }
            set
            {
                SetPropertyValue(ref _ShowBarometricVisibility, value, "ShowBarometricVisibility");
            }
        }

        /// <summary>
        /// Alarm visibilities start collapsed and are exposed for binding next to the alarm message
        /// strings.
        /// </summary>
        public Visibility ShowTemperatureAlarmVisibility
        {
            get
            {
                return this._ShowTemperatureAlarmVisibility;
            }
            set
            {
                SetPropertyValue(ref _ShowTemperatureAlarmVisibility, value, "ShowTemperatureAlarmVisibility");
            }
        }


        public Visibility ShowHumidityAlarmVisibility
        {
            get
            {
                return this._ShowHumidityAlarmVisibility;
            }
            set
            {
                SetPropertyValue(ref _ShowHumidityAlarmVisibility, value, "ShowHumidityAlarmVisibility");
            }
        }
        /// <summary>
        /// Keeps a trend alongside the value. When both old and new values are present, a rise sets
        /// Ascend and a fall sets Descend. An equal value leaves the previous orientation as it
        /// was.
        /// </summary>
        public Temperature RealTemperature
        {
            get
            {
                return this._RealTemperature;
            }
            set
            {
                // When either side is Empty no trend can be worked out, so the orientation becomes
                // Unknown and a change is raised even if the value is the same.
                if (this._RealTemperature.IsEmpty() || value.IsEmpty())
                {
                    this.TemperatureVariationOrientation = EnvironmentDataVariationOrientation.Unknown;
                    this._RealTemperature = value;
                    this.RaisePropertyChanged("RealTemperature");
                }
                else
                {
                    // For example, 20.1 followed by 20.5 gives Ascend, and then 20.5 again keeps
                    // Ascend, because neither comparison holds.
                    if (this._RealTemperature < value)
                        this.TemperatureVariationOrientation = EnvironmentDataVariationOrientation.Ascend;
                    else if (this._RealTemperature > value)
                        this.TemperatureVariationOrientation = EnvironmentDataVariationOrientation.Descend;

                    SetPropertyValue(ref _RealTemperature, value, "RealTemperature");
                }
            }
        }

        /// <summary>
        /// Same trend rule as RealTemperature, applied to humidity and
        /// HumidityVariationOrientation.
        /// </summary>
        public Humidity RealHumidity
        {
            get
            {
                return this._RealHumidity;
            }
            set
            {
                if (this._RealHumidity.IsEmpty() || value.IsEmpty())
                {
                    this._RealHumidity = value;
                    this.HumidityVariationOrientation = EnvironmentDataVariationOrientation.Unknown;
                    this.RaisePropertyChanged("RealHumidity");
                }
                else
                {
                    if (this._RealHumidity < value)
                        this.HumidityVariationOrientation = EnvironmentDataVariationOrientation.Ascend;
                    else if (this._RealHumidity > value)
                        this.HumidityVariationOrientation = EnvironmentDataVariationOrientation.Descend;

                    SetPropertyValue(ref _RealHumidity, value, "RealHumidity");
                }
                
            }
        }

        /// <summary>
        /// Same trend rule again, for barometric pressure and BarometricPressureOrientation.
        /// </summary>
        public Pressure RealBarometricPressure
        {
            get
            {
                return this._RealBarometricPressure;
            }
            set
            {
                if (this._RealBarometricPressure.IsEmpty() || value.IsEmpty())
                {
                    this._RealBarometricPressure = value;
                    this.BarometricPressureOrientation = EnvironmentDataVariationOrientation.Unknown;
                    this.RaisePropertyChanged("RealBarometricPressure");
                }
                else
                {
                    if (this._RealBarometricPressure < value)
                        this.BarometricPressureOrientation = EnvironmentDataVariationOrientation.Ascend;
                    else if (this._RealBarometricPressure > value)
                        this.BarometricPressureOrientation = EnvironmentDataVariationOrientation.Descend;

                    SetPropertyValue(ref _RealBarometricPressure, value, "RealBarometricPressure");
                }
            }
        }

        /// <summary>
        /// The orientations are only written by the Real* setters above; the view binds to them to
        /// show trend arrows.
        /// </summary>
        public EnvironmentDataVariationOrientation TemperatureVariationOrientation
        {
            get
            {
                return this._TemperatureVariationOrientation;
            }
            set
            {
                SetPropertyValue(ref _TemperatureVariationOrientation, value, "TemperatureVariationOrientation");
            }
        }


        public EnvironmentDataVariationOrientation HumidityVariationOrientation
        {
            get
            {
                return this._HumidityVariationOrientation;
            }
            set
            {
                SetPropertyValue(ref _HumidityVariationOrientation, value, "HumidityVariationOrientation");
            }
        }

        public EnvironmentDataVariationOrientation BarometricPressureOrientation
        {
            get
            {
                return this._BarometricPressureOrientation;
            }
            set
            {
                SetPropertyValue(ref _BarometricPressureOrientation, value, "BarometricPressureOrientation");
            }
        }


        /// <summary>
        /// Alarm texts that sit beside the alarm visibility flags.
        /// </summary>
        public string TemperatureAlarmMessage
        {
            get
            {
                return this._TemperatureAlarmMessage;
            }
            set
            {
                SetPropertyValue(ref _TemperatureAlarmMessage, value, "TemperatureAlarmMessage");
            }
        }

        public string HumidityAlarmMessage
        {
            get
            {
                return this._HumidityAlarmMessage;
            }
            set
            {
                SetPropertyValue(ref _HumidityAlarmMessage, value, "HumidityAlarmMessage");
            }
        }

        /// <summary>
        /// Time of the last environment reading, as formatted by the monitor service. It starts as
        /// an empty string until GetEnvironmentInfo runs.
        /// </summary>
        public string EnvironmentDataUtcDateTimeStr
        {
            get
            {
                return this._EnvironmentDataUtcDateTimeStr;
            }
            set
            {
                SetPropertyValue(ref _EnvironmentDataUtcDateTimeStr, value, "EnvironmentDataUtcDateTimeStr");
            }
        }

        /// <summary>
        /// The calibration center flags are computed in SetAuthoritys from the UUT classifications.
        /// Some of them are also passed to the to-do count query, so they decide which task counts
        /// are requested.
        /// </summary>
        private bool _IsShowPressureCalibrationCenter = false;

        public bool IsShowPressureCalibrationCenter
        {
            get
            {
                return this._IsShowPressureCalibrationCenter;
            }
            set
            {
                SetPropertyValue(ref _IsShowPressureCalibrationCenter, value, () => this.IsShowPressureCalibrationCenter);
            }
        }

        private bool _IsShowTemperatureCalibrationCenter = false;

        public bool IsShowTemperatureCalibrationCenter
        {
            get
            {
                return this._IsShowTemperatureCalibrationCenter;
            }
            set
            {
                SetPropertyValue(ref _IsShowTemperatureCalibrationCenter, value, () => this.IsShowTemperatureCalibrationCenter);
            }
        }

        private bool _IsShowThermohygrometerTestCenter = false;

        public bool IsShowThermohygrometerTestCenter
        {
            get
            {
                return this._IsShowThermohygrometerTestCenter;
            }
            set
            {
                SetPropertyValue(ref _IsShowThermohygrometerTestCenter, value, () => this.IsShowThermohygrometerTestCenter);
            }
        }

        private bool _IsShowTemperatureProcessCalibrationCenter = false;

        public bool IsShowTemperatureProcessCalibrationCenter
        {
            get
            {
                return this._IsShowTemperatureProcessCalibrationCenter;
            }
            set
            {
                SetPropertyValue(ref _IsShowTemperatureProcessCalibrationCenter, value, () => this.IsShowTemperatureProcessCalibrationCenter);
            }
        }

        private bool _IsShowFlowProcessCalibrationCenter = false;

        public bool IsShowFlowProcessCalibrationCenter
        {
            get
            {
                return this._IsShowFlowProcessCalibrationCenter;
            }
            set
            {
                SetPropertyValue(ref _IsShowFlowProcessCalibrationCenter, value, () => this.IsShowFlowProcessCalibrationCenter);
            }
        }

        private bool _IsShowLoopProcessCalibrationCenter = false;

        public bool IsShowLoopProcessCalibrationCenter
        {
            get
            {
                return this._IsShowLoopProcessCalibrationCenter;
            }
            set
            {
                SetPropertyValue(ref _IsShowLoopProcessCalibrationCenter, value, () => this.IsShowLoopProcessCalibrationCenter);
            }
        }

        private bool _IsShowTempFieldTestCenter = false;

        public bool IsShowTempFieldTestCenter
        {
            get
            {
                return this._IsShowTempFieldTestCenter;
            }
            set
            {
                SetPropertyValue(ref _IsShowTempFieldTestCenter, value, () => this.IsShowTempFieldTestCenter);
            }
        }

        private bool _IsShowElectricalFieldTestCenter = false;

        public bool IsShowElectricalFieldTestCenter
        {
            get
            {
                return this._IsShowElectricalFieldTestCenter;
            }
            set
            {
                SetPropertyValue(ref _IsShowElectricalFieldTestCenter, value, () => this.IsShowElectricalFieldTestCenter);
            }
        }

        /// <summary>
        /// The main panel and the sub panels are switched together: a tile click hides the main
        /// panel and shows one sub panel, and GobackCalibrationCenter reverses that.
        /// </summary>
        private bool _IsShowMainCalibrationPanel = false;

        public bool IsShowMainCalibrationPanel
        {
            get
            {
                return this._IsShowMainCalibrationPanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowMainCalibrationPanel, value, () => this.IsShowMainCalibrationPanel);
            }
        }

        private bool _IsShowPressureCalibrationPanel = false;

        public bool IsShowPressureCalibrationPanel
        {
            get
            {
                return this._IsShowPressureCalibrationPanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowPressureCalibrationPanel, value, () => this.IsShowPressureCalibrationPanel);
            }
        }

        private bool _IsShowTemperatureCalibrationPanel = false;

        public bool IsShowTemperatureCalibrationPanel
        {
            get
            {
                return this._IsShowTemperatureCalibrationPanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowTemperatureCalibrationPanel, value, () => this.IsShowTemperatureCalibrationPanel);
            }
        }

        private bool _IsShowThermohygrometerCalibrationPanel = false;

        public bool IsShowThermohygrometerCalibrationPanel
        {
            get
            {
                return this._IsShowThermohygrometerCalibrationPanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowThermohygrometerCalibrationPanel, value, () => this.IsShowThermohygrometerCalibrationPanel);
            }
        }

        private bool _IsShowTemperatureProcessCalibrationPanel = false;

        public bool IsShowTemperatureProcessCalibrationPanel
        {
            get
            {
                return this._IsShowTemperatureProcessCalibrationPanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowTemperatureProcessCalibrationPanel, value, () => this.IsShowTemperatureProcessCalibrationPanel);
            }
        }

        private bool _IsShowFlowProcessCalibrationPanel = false;

        public bool IsShowFlowProcessCalibrationPanel
        {
            get
            {
                return this._IsShowFlowProcessCalibrationPanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowFlowProcessCalibrationPanel, value, () => this.IsShowFlowProcessCalibrationPanel);
            }
        }

        private bool _IsShowLoopProcessCalibrationPanel = false;

        public bool IsShowLoopProcessCalibrationPanel
        {
            get
            {
                return this._IsShowLoopProcessCalibrationPanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowLoopProcessCalibrationPanel, value, () => this.IsShowLoopProcessCalibrationPanel);
            }
        }

        private bool _IsShowTempFieldTestPanel = false;

        public bool IsShowTempFieldTestPanel
        {
            get
            {
                return this._IsShowTempFieldTestPanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowTempFieldTestPanel, value, () => this.IsShowTempFieldTestPanel);
            }
        }


        private bool _IsShowElectricalTestPanel = false;

        public bool IsShowElectricalTestPanel
        {
            get
            {
                return this._IsShowElectricalTestPanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowElectricalTestPanel, value, () => this.IsShowElectricalTestPanel);
            }
        }


        private bool _IsShowCalibratorTaskCalibrationPanel = false;

        public bool IsShowCalibratorTaskCalibrationPanel
        {
            get
            {
                return this._IsShowCalibratorTaskCalibrationPanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowCalibratorTaskCalibrationPanel, value, () => this.IsShowCalibratorTaskCalibrationPanel);
            }
        }

        private bool _IsShowCalSettingsPanel = false;

        public bool IsShowCalSettingsPanel
        {
            get
            {
                return this._IsShowCalSettingsPanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowCalSettingsPanel, value, () => this.IsShowCalSettingsPanel);
            }
        }

        /// <summary>
        /// Read from the installer profile on every access. It suppresses the polling thread, the
        /// to-do list and the other-function group.
        /// </summary>
        public bool IsXCal
        {
            get
            {
                return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.XCal;
            }
        }
        #endregion

        #region ItemVisibility

        /// <summary>
        /// The test center flag requires both the module authority and the product setting that
        /// shows calibration functions.
        /// </summary>
        private bool _IsShowTestCenter = false;
        public bool IsShowTestCenter
        {
            get
            {
                return _IsShowTestCenter;
            }
            set
            {
                SetPropertyValue(ref _IsShowTestCenter, value, "IsShowTestCenter");
            }
        }

        /// <summary>
        /// The to-do list shows when the audit or approval entry applies, and never when IsXCal is
        /// true.
        /// </summary>
        private bool _IsShowToDoList = false;
        public bool IsShowToDoList
        {
            get
            {
                return _IsShowToDoList;
            }
            set
            {
                SetPropertyValue(ref _IsShowToDoList, value, "IsShowToDoList");
            }
        }

        /// <summary>
        /// SetAuthoritys always sets this to false, so the queue count is requested with that flag.
        /// </summary>
        private bool _IsShowMyUUTTestQueue = false;
        public bool IsShowMyUUTTestQueue
        {
            get
            {
                return _IsShowMyUUTTestQueue;
            }
            set
            {
                SetPropertyValue(ref _IsShowMyUUTTestQueue, value, "IsShowMyUUTTestQueue");
            }
        }
        private bool _IsShowUUTReminder = false;
        public bool IsShowUUTReminder
        {
            get
            {
                return _IsShowUUTReminder;
            }
            set
            {
                SetPropertyValue(ref _IsShowUUTReminder, value, "IsShowUUTReminder");
            }
        }
        private bool _IsShowUUTSchedule = false;
        public bool IsShowUUTSchedule
        {
            get
            {
                return _IsShowUUTSchedule;
            }
            set
            {
                SetPropertyValue(ref _IsShowUUTSchedule, value, "IsShowUUTSchedule");
            }
        }
        /// <summary>
        /// Requires data center access plus audit rights or auditor status; see SetAuthoritys.
        /// </summary>
        private bool _IsShowToAuditRecord = false;
        public bool IsShowToAuditRecord
        {
            get
            {

                return _IsShowToAuditRecord;
            }
            set
            {
                SetPropertyValue(ref _IsShowToAuditRecord, value, "IsShowToAuditRecord");
            }
        }

        /// <summary>
        /// Export is offered only with data center access, one company value and the export
        /// authority.
        /// </summary>
        private bool _IsShowExportRecord = false;
        public bool IsShowExportRecord
        {
            get
            {
                return _IsShowExportRecord;
            }
            set
            {
                SetPropertyValue(ref _IsShowExportRecord, value, "IsShowExportRecord");
            }
        }

        /// <summary>
        /// Requires certificate access, approver rights or status, and one company value.
        /// </summary>
        private bool _IsShowToApproveCertificate = false;
        public bool IsShowToApproveCertificate
        {
            get
            {
                return _IsShowToApproveCertificate;
            }
            set
            {
                SetPropertyValue(ref _IsShowToApproveCertificate, value, "IsShowToApproveCertificate");
            }
        }

        #region 设备，计划
        /// <summary>
        /// The lab device reminder and schedule flags each depend on one authority and control
        /// whether those counts are queried.
        /// </summary>
        private bool _IsShowLabDeviceReminder = false;
        public bool IsShowLabDeviceReminder
        {
            get
            {
                return _IsShowLabDeviceReminder;
            }
            set
            {
                SetPropertyValue(ref _IsShowLabDeviceReminder, value, "IsShowLabDeviceReminder");
            }
        }

        private bool _IsShowLabDeviceSchedule = false;
        public bool IsShowLabDeviceSchedule
        {
            get
            {
                return _IsShowLabDeviceSchedule;
            }
            set
            {
                SetPropertyValue(ref _IsShowLabDeviceSchedule, value, "IsShowLabDeviceSchedule");
            }
        }
        #endregion

        #region 数据中心
        /// <summary>
        /// The data center and certificate flags gate both their tiles and the audit and approval
        /// flags derived from them.
        /// </summary>
        private bool _IsShowDataCenter = false;
        public bool IsShowDataCenter
        {
            get
            {
                return _IsShowDataCenter;
            }
            set
            {
                SetPropertyValue(ref _IsShowDataCenter, value, "IsShowDataCenter");
            }
        }

        private bool _IsShowCertificateCanter = false;
        public bool IsShowCertificateCanter
        {
            get
            {
                return _IsShowCertificateCanter;
            }
            set
            {
                SetPropertyValue(ref _IsShowCertificateCanter, value, "IsShowCertificateCanter");
            }
        }
        #endregion

        /// <summary>
        /// Derived in SetAuthoritys from the four UUT-related flags and IsXCal.
        /// </summary>
        private bool _IsShowOtherFunction = false;
        public bool IsShowOtherFunction
        {
            get
            {
                return this._IsShowOtherFunction;
            }
            set
            {
                SetPropertyValue(ref _IsShowOtherFunction, value, "IsShowOtherFunction");
            }
        }

        /// <summary>
        /// Shown only when the plugin browser is enabled and its entry file exists on disk.
        /// </summary>
        private bool _IsShowBrowserEntry = false;
        public bool IsShowBrowserEntry
        {

            get
            {
                return this._IsShowBrowserEntry;
            }
            set
            {
                SetPropertyValue(ref _IsShowBrowserEntry, value, () => this.IsShowBrowserEntry);
            }
        }

        private bool _IsShowUUTManage = false;
        public bool IsShowUUTManage
        {
            get
            {

                return this._IsShowUUTManage;
            }
            set
            {
                SetPropertyValue(ref _IsShowUUTManage, value, "IsShowUUTManage");
            }
        }

        private bool _IsShowAddUUT = false;
        public bool IsShowAddUUT
        {
            get
            {
                return this._IsShowAddUUT;
            }
            set
            {
                SetPropertyValue(ref _IsShowAddUUT, value, "IsShowAddUUT");
            }
        }

        private bool _IsShowAddReference = false;
        public bool IsShowAddReference
        {
            get
            {
                return _IsShowAddReference;
            }
            set
            {
                SetPropertyValue(ref _IsShowAddReference, value, "IsShowAddReference");
            }
        }

        private bool _IsShowSearchUUT = false;
        public bool IsShowSearchUUT
        {
            get
            {
                return _IsShowSearchUUT;
            }
            set
            {
                SetPropertyValue(ref _IsShowSearchUUT, value, "IsShowSearchUUT");
            }
        }

        /// <summary>
        /// Only ever set to true, inside SetAuthoritys; nothing in this class sets it back to
        /// false.
        /// </summary>
        private bool _IsShowSearchUserUUT = false;
        public bool IsShowSearchUserUUT
        {
            get
            {
                return _IsShowSearchUserUUT;
            }
            set
            {
                SetPropertyValue(ref _IsShowSearchUserUUT, value, "IsShowSearchUserUUT");
            }
        }

        private bool _IsShowCalSettingsProfile = false;
        public bool IsShowCalSettingsProfile
        {
            get
            {
                return _IsShowCalSettingsProfile;
            }
            set
            {
                SetPropertyValue(ref _IsShowCalSettingsProfile, value, () => this.IsShowCalSettingsProfile);
            }
        }

        /// <summary>
        /// Depends on IsShowTemperatureCalibrationCenter, so it is set after the classification
        /// checks.
        /// </summary>
        private bool _IsShowTemperatureReferenceManagment = false;
        public bool IsShowTemperatureReferenceManagment
        {
            get
            {
                return _IsShowTemperatureReferenceManagment;
            }
            set
            {
                SetPropertyValue(ref _IsShowTemperatureReferenceManagment, value, () => this.IsShowTemperatureReferenceManagment);
            }
        }

        /// <summary>
        /// The remaining configuration tile flags each map one authority name directly.
        /// </summary>
        private bool _IsShowCalibratorManagement = false;
        public bool IsShowCalibratorManagement
        {
            get
            {
                return _IsShowCalibratorManagement;
            }
            set
            {
                SetPropertyValue(ref _IsShowCalibratorManagement, value, () => this.IsShowCalibratorManagement);
            }
        }

        private bool _IsShowUserTemplateCenter = false;

        public bool IsShowUserTemplateCenter
        {
            get
            {
                return _IsShowUserTemplateCenter;
            }
            set
            {
                SetPropertyValue(ref _IsShowUserTemplateCenter, value, () => this.IsShowUserTemplateCenter);
            }
        }

        private bool _IsShowCalibrationLaboratory = false;

        public bool IsShowCalibrationLaboratory
        {

            get
            {
                return _IsShowCalibrationLaboratory;
            }
            set
            {
                SetPropertyValue(ref _IsShowCalibrationLaboratory, value, () => this.IsShowCalibrationLaboratory);
            }
        }

        private bool _IsShowUserSolutionCenter = false;
        public bool IsShowUserSolutionCenter
        {
            get
            {
                return _IsShowUserSolutionCenter;
            }
            set
            {
                SetPropertyValue(ref _IsShowUserSolutionCenter, value, () => this.IsShowUserSolutionCenter);
            }
        }

        private bool _IsShowSerialNumber = false;
        public bool IsShowSerialNumber
        {
            get
            {
                return _IsShowSerialNumber;
            }
            set
            {
                SetPropertyValue(ref _IsShowSerialNumber, value, () => this.IsShowSerialNumber);
            }
        }

        private bool _IsShowUUTConfiguration = false;
        public bool IsShowUUTConfiguration
        {
            get
            {
                return _IsShowUUTConfiguration;
            }
            set
            {
                SetPropertyValue(ref _IsShowUUTConfiguration, value, () => this.IsShowUUTConfiguration);
            }
        }

        #endregion

        #region 根据Launcher设置Tile可视性
        /// <summary>
        /// 根据激活的Launcher设置Tile可视性
        /// </summary>
        public override void SetAuthoritys()
        {
            /****************************************测试中心********************************************/

            IsShowTestCenter = App.HasAuthority("Auth_Module_Class_TestCenter") && ACalProductInfo.IsShowCalibrationFunction;
            // SetAuthoritys decides tile visibility from the logged-in user's authorities, product
            // settings, plugin files and available UUT classifications. Several flags depend on
            // others set earlier, so the order of these assignments matters.
            IsShowMyUUTTestQueue = false;
            IsShowUUTReminder = App.HasAuthority("Auth_Module_UUTReminder");
            IsShowUUTSchedule = App.HasAuthority("Auth_Module_UUTSchedule");
            IsShowLabDeviceReminder = App.HasAuthority("Auth_Module_LabDeviceReminder");
            IsShowLabDeviceSchedule = App.HasAuthority("Auth_Module_ReferenceSchedule");

            /****************************************数据中心********************************************/

            IsShowCertificateCanter = App.HasAuthority("Auth_Module_Class_CalCertificates");

            // Must be set before the two lines below, which use it together with the certificate
            // flag assigned just before.
            IsShowDataCenter = App.HasAuthority("Auth_Module_Class_DataCenter");
            // Audit access comes either from the explicit authority or from the login user being
            // an auditor.
            IsShowToAuditRecord = IsShowDataCenter && (App.HasAuthority("Auth_Module_Class_DataCenter_Audit") || GlobalParam.Instance.LoginUser.IsLoginUserAuditor);
            IsShowExportRecord = IsShowDataCenter && ACalProductInfo.Company == CompanyName.ConST && App.HasAuthority("Auth_Module_Class_DataCenter_ExportRecord");
            // Approval needs certificate access, approver rights or status, and the company check;
            // the company check is applied last.
            IsShowToApproveCertificate = IsShowCertificateCanter && (App.HasAuthority("Auth_Module_Class_CalCertificates_Audit") || GlobalParam.Instance.LoginUser.IsLoginUserApprover) && ACalProductInfo.Company == CompanyName.ConST;
            // Depends on both flags above being set already.
            IsShowToDoList = (IsShowToAuditRecord || IsShowToApproveCertificate) && !IsXCal;

            /****************************************其他********************************************/

            IsShowUUTManage = App.HasAuthority("Auth_Module_UUT");
            IsShowAddUUT = App.HasAuthority("Auth_Module_UUT_New");
            IsShowSearchUUT = App.HasAuthority("Auth_Module_UUT_Search");

            IsShowAddReference = App.HasAuthority("Auth_MODULE_LABPROFILES_LABDEVICE_New");

            // All four conditions must hold, including that the plugin's entry program exists on
            // disk. If any fails, the flag keeps its previous value.
            if (UserPluginProfile.Enabled && UserPluginProfile.EnabledSerachUserUUT && File.Exists(UserPluginProfile.EntryProgram) && App.HasAuthority("Auth_Module_UUT_Search"))
            {
                IsShowSearchUserUUT = true;
            }
            // Shown when the plugin browser option is on and its entry file exists on disk.
            IsShowBrowserEntry = UserPluginProfile.EnabledBrowser && File.Exists(UserPluginProfile.BrowserAppEntry);


            // && binds tighter than ||, so this reads as "all four UUT flags are false, or IsXCal
            // is true". For example, when only IsShowAddUUT is true and IsXCal is false, the group
            // is shown.
            if (!this.IsShowUUTManage && !this.IsShowAddUUT && !this.IsShowSearchUUT && !this.IsShowSearchUserUUT || this.IsXCal)
                this.IsShowOtherFunction = false;
            else
                this.IsShowOtherFunction = true;

            /************************Test producer icon**********************************/

            if (!ACalProductInfo.OnlyAccessTaskManagement)
            {
                // Each calibration center is shown only when its classification exists and has at
                // least one UUT type. When only task management is available this whole block is
                // skipped, and every center keeps its earlier value, false by default.
                UUTClassification UUTClassificationPressure = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);

                this.IsShowPressureCalibrationCenter = UUTClassificationPressure != null && UUTClassificationPressure.UUTTypeList != null && UUTClassificationPressure.UUTTypeList.Count > 0;

                UUTClassification UUTClassificationTemperature = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);

                this.IsShowTemperatureCalibrationCenter = UUTClassificationTemperature != null && UUTClassificationTemperature.UUTTypeList != null && UUTClassificationTemperature.UUTTypeList.Count > 0;

                UUTClassification UUTClassificationProcess = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS);

                this.IsShowTemperatureProcessCalibrationCenter = UUTClassificationProcess != null && UUTClassificationProcess.UUTTypeList != null && UUTClassificationProcess.UUTTypeList.Count > 0;

                UUTClassification UUTClassificationProcessFlow = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.FLOW_INSTRUMENTS);

                this.IsShowFlowProcessCalibrationCenter = UUTClassificationProcessFlow != null && UUTClassificationProcessFlow.UUTTypeList != null && UUTClassificationProcessFlow.UUTTypeList.Count > 0;

                UUTClassification UUTClassificationProcessLoop = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.LOOP_INSTRUMENTS);

                this.IsShowLoopProcessCalibrationCenter = UUTClassificationProcessLoop != null && UUTClassificationProcessLoop.UUTTypeList != null && UUTClassificationProcessLoop.UUTTypeList.Count > 0;

                UUTClassification UUTClassificationTempField = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMP_FEILD_TEST);

                this.IsShowTempFieldTestCenter = UUTClassificationTempField != null && UUTClassificationTempField.UUTTypeList != null && UUTClassificationTempField.UUTTypeList.Count > 0;

                UUTClassification UUTClassificationThermohygrometer = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS);

                this.IsShowThermohygrometerTestCenter = UUTClassificationThermohygrometer != null && UUTClassificationThermohygrometer.UUTTypeList != null && UUTClassificationThermohygrometer.UUTTypeList.Count > 0;

                UUTClassification UUTClassificationElectricField = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.ELECTRICAL_INSTRUMENTS);

                this.IsShowElectricalFieldTestCenter = UUTClassificationElectricField != null && UUTClassificationElectricField.UUTTypeList != null && UUTClassificationElectricField.UUTTypeList.Count > 0;
            }

            /************************Test producer icon**********************************/


            IsShowCalSettingsProfile = App.HasAuthority("Auth_Module_Settings_Calibration");
            // Uses the temperature center flag computed in the block above, so it stays false
            // whenever that block was skipped.
            IsShowTemperatureReferenceManagment = App.HasAuthority("Auth_MODULE_LABPROFILES_LABDEVICE") && IsShowTemperatureCalibrationCenter;

            IsShowCalibratorManagement = App.HasAuthority("Auth_MODULE_MYTASKS_CALIBRATORTASK");


            // Each configuration tile depends on a single authority check.
            IsShowCalibrationLaboratory = App.HasAuthority("Auth_Module_CalibrationLaboratory");

            IsShowUUTConfiguration = App.HasAuthority("Auth_Module_MyProfileSettingsView");
            IsShowSerialNumber = App.HasAuthority("Auth_Module_Settings_SerialNumber");

            IsShowUserSolutionCenter = App.HasAuthority("Auth_MODULE_LABPROFILES_LABSOLUTIONS");
            IsShowUserTemplateCenter = App.HasAuthority("Auth_Module_CustomCertTemplate");
        }

        #endregion

        #region My shortcut

        /// <summary>
        /// Static reference to the shortcut owner, assigned in LoadMyShortcut. It stays null until
        /// the first view model has loaded its shortcuts.
        /// </summary>
        private static HomePageViewModel _Instance;
        private ObservableCollection<Shortcut> _ShortcutList;
        /// <summary>
        /// ShowMyShortcut follows whether ShortcutList has any items; MyShortcutListChanged keeps
        /// it in step.
        /// </summary>
        private bool _ShowMyShortcut;
        private bool _EnableShortcut;
        private bool _HasSelectItem;

        public static HomePageViewModel Instance
        {
            get { return _Instance; }
        }

        public IDelegateCommand StartShorcutCommand
        {
            get;
            private set;
        }

        public IDelegateCommand EditShorcutCommand
        {
            get;
            private set;
        }

        public ObservableCollection<Shortcut> ShortcutList
        {
            get { return _ShortcutList; }
            set { SetPropertyValue(ref _ShortcutList, value, () => ShortcutList); }
        }

        public bool ShowMyShortcut
        {
            get { return _ShowMyShortcut; }
            set { SetPropertyValue(ref _ShowMyShortcut, value, () => ShowMyShortcut); }
        }

        public bool EnableShortcut
        {
            get { return _EnableShortcut; }
            set { SetPropertyValue(ref _EnableShortcut, value, () => EnableShortcut); }
        }

        public bool HasSelectItem
        {
            get { return _HasSelectItem; }
            set { SetPropertyValue(ref _HasSelectItem, value, () => HasSelectItem); }
        }

        /// <summary>
        /// 从数据库中加载
        /// </summary>
        public void LoadMyShortcut()
        {
            // Publishes this instance as the static Instance before reading, so other code can
            // call AddShortcut on it.
            _Instance = this;
            SystemSetDAO dao = new SystemSetDAO();
            // Reads the stored shortcut rows for this client, the shortcut tag and the logged-in
            // user's ID, so each user sees only their own shortcuts.
            List<SystemSet> results = dao.GetValueByTag(TestConfigurationGlobal.ClientID, Shortcut.Type, GlobalParam.Instance.LoginUser.NewUserID).ToList();
            // A new collection replaces the old one each time, so items added in memory but not
            // saved disappear after a reload.
            ShortcutList = new ObservableCollection<Shortcut>();
            if (results != null && results.Count > 0)
            {
                Type type = null;
                foreach (SystemSet set in results)
                {
                    // The type name stored in each row decides which subclass to build. A base
                    // Shortcut is loaded as a pressure shortcut, and rows whose type cannot be
                    // resolved or matches no branch are skipped.
                    type = Shortcut.GetType(set.Value);
                    if (type == null)
                    {
                        continue;
                    }
                    else if (type == typeof(PressureCalShortcut) || type == typeof(Shortcut))
                        ShortcutList.Add(new PressureCalShortcut(set));
                    else if (type == typeof(TemperatureCalShortcut))
                        ShortcutList.Add(new TemperatureCalShortcut(set));
                    else if (type == typeof(ThermohygrometerCalShortcut))
                        ShortcutList.Add(new ThermohygrometerCalShortcut(set));
                }
            }
            // Raises the ShortcutList change again after the list has been filled, so bindings
            // pick up the finished list.
            RaisePropertyChanged(() => ShortcutList);

            // Updates ShowMyShortcut so the shortcut area hides when no rows were loaded.
            MyShortcutListChanged();
        }

        /// <summary>
        /// 向MyShortcutList添加快捷方式
        /// </summary>
        public bool AddShortcut(Shortcut shortcut)
        {
            // Returns false for a null shortcut. Otherwise it either updates a matching shortcut
            // or saves and appends a new one, returning true in both cases.
            if (shortcut != null)
            {
                // IsSame decides what counts as a duplicate; the first match is the one updated.
                Shortcut sameShortcut = ShortcutList.Where(t => (t.IsSame(shortcut))).FirstOrDefault();
                if (sameShortcut != null)
                {
                    ACalMessageBoxButton yes = new ACalMessageBoxButton()
                    {
                        Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"),
                        ClickResult = MessageBoxResult.Yes
                    };
                    ACalMessageBoxButton no = new ACalMessageBoxButton()
                    {
                        Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"),
                        ClickResult = MessageBoxResult.No
                    };

                    List<ACalMessageBoxButton> buttonList = new List<ACalMessageBoxButton>()
                    {
                        yes,no
                    };
                    // The question defaults to No. Answering No leaves the list unchanged and
                    // returns false.
                    MessageBoxResult result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULE_MYSHORTCUT_ADD_REPEATEDLY_TIPS"), buttonList, MessageBoxResult.No);

                    if (result == MessageBoxResult.No)
                    {
                        return false;
                    }
                    // On Yes only the title of the existing shortcut changes and is saved; no
                    // second entry is added.
                    sameShortcut.Title = shortcut.Title;
                    sameShortcut.Save();
                }
                else
                {
                    // The shortcut is saved before it is added to the list, so a failed save
                    // throws before the list changes.
                    shortcut.Save();
                    this.ShortcutList.Add(shortcut);
                    MyShortcutListChanged();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hides the shortcut area for a null or empty list and shows it otherwise.
        /// </summary>
        private void MyShortcutListChanged()
        {
            if (ShortcutList == null || ShortcutList.Count == 0)
            {
                ShowMyShortcut = false;
            }
            else
            {
                ShowMyShortcut = true;
            }
        }

        /// <summary>
        /// 启动快捷方式
        /// </summary>
        private void StartShorcut(Shortcut shortcut)
        {
            // Starting a shortcut: the license check comes first. A disabled shortcut is turned
            // into an edit dialog and does not start. An enabled one starts under the
            // IsStartCalibration guard, according to its ShortcutType.
            bool bsave = false;
            try
            {
                // The license check uses the shortcut's stored UUT type ID; a rejected check
                // returns before anything is enabled or started.
                if (!LicenseVerifyHelper.VerifyModule(shortcut.DUTType.UUTTypeID, ACalProductInfo.SoftwareVersion)) return;
                // A disabled shortcut is marked enabled in memory and opened for editing. It is
                // written to the database only when the dialog is confirmed.
                if (!shortcut.Enable)
                {
                    shortcut.Enable = true;
                    bsave = true;
                    // The shortcut's class ID chooses the editor: 100, the process instrument
                    // classes and 700 use the pressure shortcut editor; 200 uses the temperature
                    // task dialog; and 600 uses the generic shortcut editor.
                    if (shortcut.DUTType.ClassID == 100 || UUTClassificationConstant.IsProcessInstrument(shortcut.DUTType.ClassID) || shortcut.DUTType.ClassID == 700)
                    {
                        PressureCalShortcut shortcuts = shortcut as PressureCalShortcut;
                        EditShortcutViewModel vm = new EditShortcutViewModel(shortcuts);
                        vm.InitEditShortcut();
                        bool? result = _uiVisualizer.ShowDialog(vm.View, vm, MyViewWindow);
                        if (result.HasValue && result.Value)
                        {
                            shortcuts.Save();
                        }

                    }
                    else if (shortcut.DUTType.ClassID == 200)
                    {
                        TemperatureCalShortcut shortcuts = shortcut as TemperatureCalShortcut;
                        TemperatureCalTask task = CalibrationTaskDataDAO.GetTaskByID(shortcuts.TaskDataID, false, true);
                        NewTemperatureCalTaskViewModel model = new NewTemperatureCalTaskViewModel(task, false);
                        model.ShortcutInit(false, shortcuts.Remark);
                        bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewTemperatureCalTaskView", model);
                        if (result.HasValue && result.Value)
                        {
                            // A confirmed temperature dialog copies the task's name and remark
                            // back into the shortcut before it is saved.
                            shortcuts.Title = model.Task.TaskName;
                            shortcuts.Remark = model.Task.Remark;
                            shortcuts.Save();
                        }
                    }
                    else if (shortcut.DUTType.ClassID == 600)
                    {
                        ThermohygrometerCalShortcut shortcuts = shortcut as ThermohygrometerCalShortcut;
                        EditShortcutViewModel vm = new EditShortcutViewModel(shortcut);
                        vm.InitEditShortcut();
                        bool? result = _uiVisualizer.ShowDialog(vm.View, vm, MyViewWindow);
                        if (result.HasValue && result.Value)
                        {
                            shortcut.Save();
                        }
                    }
                    // Returns after editing even when the dialog was confirmed, so the user has to
                    // start the shortcut again.
                    return;
                }

                // Same re-entrancy guard as TileMouseDown; the finally block clears it afterwards.
                if (IsStartCalibration)
                {
                    return;
                }

                IsStartCalibration = true;

                if (shortcut != null)
                {
                    // Only the CalDUT and CreatRecord types do anything; any other ShortcutType
                    // leaves nothing started.
                    switch (shortcut.ShortcutType)
                    {
                        case ShortcutType.CalDUT:
                            bsave = StartCalDUTShortcut(shortcut);
                            break;
                        case ShortcutType.CreatRecord:
                            bsave = StartCreateRecordShortcut(shortcut);
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false, true);
            }
            finally
            {
                IsStartCalibration = false;
            }

        }

        /// <summary>
        /// 通过DUT校准类型快捷方式启动校准
        /// </summary>
        private bool StartCalDUTShortcut(Shortcut shortcut)
        {
            // Starts calibration from a shortcut. A pressure shortcut starts directly with its
            // stored configuration and solution. A temperature shortcut goes through a copied task
            // dialog. A thermohygrometer shortcut is passed to OnlineSolutionsManager. The result
            // tells whether a start was handled.
            TestProgramHelper helper = new TestProgramHelper();
            helper.ParentViewKey = "Module_Class_Home";
            TestProgramConfiguration config = new TestProgramConfiguration();
            if (shortcut is PressureCalShortcut)
            {
                config.UUTType = shortcut.DUTType;
                // The stored DUT configuration and subscribed solution ID go straight into the
                // configuration, and the call entry marks this as a shortcut start.
                config.Configuration = (shortcut as PressureCalShortcut).DUTConfiguration;
                config.SubscribedTestSolutionID = (shortcut as PressureCalShortcut).TestSolution.SolutionID;
                config.CallEntry = TestProgramConfiguration.TestProgramCallEntry.MyShortcut;
                helper.StartCalibration(config);
                return true;
            }
            else if (shortcut is TemperatureCalShortcut)
            {
                string taskDataID = (shortcut as TemperatureCalShortcut).TaskDataID;
                TemperatureCalTask task = CalibrationTaskDataDAO.GetTaskByID(taskDataID, true, true);
                // The stored task is loaded and flagged as a copy. Its environment information is
                // refreshed from GlobalDAO, and it is shown as a new task with the current user as
                // verifier and the current time as calibration date.
                task.IsCopy = true;
                GlobalDAO.GetEnvironmentInfo(task.CalProfile);
                NewTemperatureCalTaskViewModel model = new NewTemperatureCalTaskViewModel(task, true);
                model.SelectedUUTType = shortcut.DUTType;
                model.Task.Verifier = GlobalParam.Instance.LoginUser.FullName;
                model.Task.CalDate = DateTime.Now;
                model.Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NEWTEMPERATURECALTASK");
                bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewTemperatureCalTaskView", model);
                if (result.HasValue && result.Value)
                {
                    // On confirmation the task is reloaded by the ID the dialog produced.
                    // Calibration starts only if the user chose to start it, but the method
                    // returns true in either case.
                    task = CalibrationTaskDataDAO.GetTaskByID(model.Task.TaskID, true, true);
                    if (model.SelectedStartCalibration)
                        TemperatureCalTaskManager.Instance.StartTemperatureCalibration(task);
                }
                return true;
            }
            else if (shortcut is ThermohygrometerCalShortcut)
            {
                ThermohygrometerCalShortcut shortcuts = shortcut as ThermohygrometerCalShortcut;
                // The result of the manager's start is passed back as the method's result.
                return OnlineSolutionsManager.Instance.StartThermohygrometerCalibration(shortcuts.TestSolution, shortcuts.DUTType);
            }
            return false;
        }

        /// <summary>
        /// 通过创建校准记录快捷方式启动校准
        /// </summary>
        private bool StartCreateRecordShortcut(Shortcut shortcut)
        {
            // Only pressure shortcuts can create a record, by handing their DUT configuration to
            // DataProgramHelper; other types return false.
            DataProgramHelper helper = new DataProgramHelper();
            if (shortcut is PressureCalShortcut)
            {
                helper.AddCalibrationTestData((shortcut as PressureCalShortcut).DUTConfiguration);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 打开 编辑快捷方式弹出框
        /// </summary>
        private void EditShortcut()
        {
            try
            {
                // The management dialog receives the current list. The list is reloaded from the
                // database afterwards, whatever the dialog returned, so the page shows what is
                // stored.
                ShortcutManagementViewModel vm = new ShortcutManagementViewModel(this.ShortcutList);
                _uiVisualizer.ShowDialog(vm.View, vm, MyViewWindow);

                LoadMyShortcut();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }

        }

        #endregion


        [MessageMediatorTarget("MODULE_DISPOSE_RESOURCES")]
        public override void DisposeResources(DisposeResourcesMessage msg)
        {
            receivedDisposeMsg = true;
            try
            {
                toDoThread.Abort();   // 停止其它线程
            }
            catch
            { }

            base.DisposeResources(msg);
        }

        /// <summary>
        /// Handles environment update messages. A disabled device only collapses the strip and
        /// keeps the old readings. An enabled device shows the strip and reads fresh values. Every
        /// exception is swallowed, so a failing update leaves the last values on screen.
        /// </summary>
        [MessageMediatorTarget("ENVIRONMENTINFO_UPDATE_MESSAGE")]
        public void UpdateEnvironmentInfo(EnvironmentInfoUpdateMessage msg)
        {
            try
            {
                if (!msg.IsEnvironmentDeviceEnabled)
                {
                    EnableEnvironmentDeviceVisibility = Visibility.Collapsed;
                    return;
                }

                // The visibility is only written when it changes, so no change notification is
                // raised for a state that is already Visible.
                if (EnableEnvironmentDeviceVisibility != System.Windows.Visibility.Visible)
                {
                    EnableEnvironmentDeviceVisibility = Visibility.Visible;
                }
                GetEnvironmentInfo();
            }
            catch
            { }
        }

        /// <summary>
        /// Copies the current state of MyEnvironmentMonitorService into the bindable properties:
        /// the sensor visibilities, the formatted temperature, humidity and pressure strings with
        /// their validity flags, and the timestamp of the last reading.
        /// </summary>
        private void GetEnvironmentInfo()
        {
            this.ShowHumidityVisibility = ShowTemperatureVisibility = MyEnvironmentMonitorService.Instance.MyHygrothermographEnabled ? Visibility.Visible : Visibility.Collapsed;
            this.ShowBarometricVisibility = MyEnvironmentMonitorService.Instance.MyBarometricPressureGaugeEnabled ? Visibility.Visible : Visibility.Collapsed;

            string temp;
            string humidity;
            // Temperature and humidity come back together through out parameters; the true
            // argument is passed through to the service's string formatting.
            MyEnvironmentMonitorService.Instance.GetTemperatureHumidityLiveDataString(out temp, out humidity, true);
            this.Temperature = temp;
            this.Humidity = humidity;
            this.IsTemperatureHumidityValid = MyEnvironmentMonitorService.Instance.IsTemperatureHumidityValid;

            this.BarometricPressure = MyEnvironmentMonitorService.Instance.GetBarometricPressureLiveDataString(true);
            this.IsBarometricPressureValid = MyEnvironmentMonitorService.Instance.IsBarometricPressureValid;


            // The timestamp is read last, after the readings, from the service's own formatted
            // string.
            this.EnvironmentDataUtcDateTimeStr = MyEnvironmentMonitorService.Instance.GetLastDataUtcDateTimeString();
        }
    }

}
