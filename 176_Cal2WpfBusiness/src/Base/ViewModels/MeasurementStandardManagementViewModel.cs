/*
 * Lists the measurement standard records for one UUT type. It lets the user add, edit, delete,
 * pick or synchronize them, and reports the outcome through a close request. Commands are wired in
 * every constructor. Form-load and refresh reload the list through the data-access class and then
 * apply the selection rules in Refresh. New and Edit open the same edit dialog with a
 * NewMeasurementStandardViewModel and reload only when it returns true. Grid multi-selection is
 * cached apart from the single selected record, and Delete prefers that cache. Synchronization
 * runs on a background thread and sends its messages and reload back through the dispatcher.
 */
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.UserPlugin;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using MimeZo.Dto.Account;
using MimeZo.Services;
using UserPluginHelper = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    [ExportViewModel("Cal2_ManagementStandardMangementViewModel")]
    public class MeasurementStandardManagementViewModel : ViewModel
    {
        /// <summary>
        /// Filled in by composition through the Import attribute, so it stays null until the
        /// exported view model has been composed; New, Edit and AddFromPlatform all depend on it to
        /// open their dialogs.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        public IDelegateCommand FormLoadCommand { get; private set; }

        public IDelegateCommand RefreshCommand { get; private set; }

        public IDelegateCommand NewCommand { get; private set; }

        public IDelegateCommand EditCommand { get; private set; }

        public IDelegateCommand DeleteCommand { get; private set; }

        public IDelegateCommand DoubleEditCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        public IDelegateCommand SelectMeasurementStandarCommand { get; private set; }

        public IDelegateCommand MouseDownCommand { get; private set; }

        public IDelegateCommand SynchronizeInfoFromUserPluginCommand { get; private set; }

        public IDelegateCommand AddFromPlatformCommand { get; private set; }

        public IDelegateCommand UUTSelectionChangedCommand { get; private set; }

        public string Title { get; set; }

        private ObservableCollection<MeasurementStandardInfo> _MStandarInfoList;
        public ObservableCollection<MeasurementStandardInfo> MStandarInfoList
        {
            get { return _MStandarInfoList; }
            set
            {
                SetPropertyValue(ref _MStandarInfoList, value, () => MStandarInfoList);
            }
        }
        /// <summary>
        /// Updated only when a non-null record is selected, so clearing the selection keeps the
        /// last ID here.
        /// </summary>
        public string SelectedMStandarInfoId { get; set; }

        private MeasurementStandardInfo _SelectedMStandarInfo;
        public MeasurementStandardInfo SelectedMStandarInfo
        {
            get { return _SelectedMStandarInfo; }
            set
            {
                // The ID is copied only when the value actually changed and is not null.
                if (SetPropertyValue(ref _SelectedMStandarInfo, value, () => SelectedMStandarInfo))
                {
                    if (value != null)
                    {
                        SelectedMStandarInfoId = value.ID;
                    }
                }
            }
        }

        private ObservableCollection<MeasurementStandardInfo> _SelectedMStandarInfoList;
        public ObservableCollection<MeasurementStandardInfo> SelectedMStandarInfoList
        {
            get { return _SelectedMStandarInfoList; }
            set
            {
                SetPropertyValue(ref _SelectedMStandarInfoList, value, () => SelectedMStandarInfoList);
            }
        }

        private bool _IsListMode;
        public bool IsListMode
        {
            get { return _IsListMode; }
            set
            {
                SetPropertyValue(ref _IsListMode, value, () => IsListMode);
            }
        }

        private bool _IsShowUserPluginSynchronize;
        public bool IsShowUserPluginSynchronize
        {
            get { return _IsShowUserPluginSynchronize; }
            set
            {
                SetPropertyValue(ref _IsShowUserPluginSynchronize, value, () => IsShowUserPluginSynchronize);
            }
        }

        private bool _IsWaittingStatus;
        public bool IsWaittingStatus
        {
            get { return _IsWaittingStatus; }
            set
            {
                SetPropertyValue(ref _IsWaittingStatus, value, () => IsWaittingStatus);
            }
        }

        /// <summary>
        /// Decides which synchronization source is used and hides the user-plugin synchronize
        /// button when true.
        /// </summary>
        public bool IsXCal { get { return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == Dongles.Client.Interfaces.WelteNixwareVersion.XCal; } }
        public bool IsPlatformUser { get { return GlobalParam.Instance.IsPlatformUser; } }
        /// <summary>
        /// Used as the can-execute condition of Edit and Delete, so both need a selected record.
        /// </summary>
        public bool CanDoNext { get { return SelectedMStandarInfo != null; } }

        /// <summary>
        /// UUT类型
        /// </summary>
        public string UUTTypeID { get; set; }

        private bool _IsOpenPlatformSubMenu;
        public bool IsOpenPlatformSubMenu
        {
            get => _IsOpenPlatformSubMenu;
            set => SetPropertyValue(ref _IsOpenPlatformSubMenu, value, () => IsOpenPlatformSubMenu);
        }

        /// <summary>
        /// Each read builds a new command, and every one of them just flips the submenu flag.
        /// </summary>
        public DelegateCommand OpenPlatformMenuCommand
        {
            get => new DelegateCommand(() =>
            {
                IsOpenPlatformSubMenu = !IsOpenPlatformSubMenu;
            });
        }

        public MeasurementStandardManagementViewModel()
        {
            InitCommand();
            Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_MEASUREMENT_STANDARD_MANAGEMENT");
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one and the next leave Title unset; they
        /// preload the selection that Refresh will later match by ID.
        /// </summary>
        public MeasurementStandardManagementViewModel(MeasurementStandardInfo measurementStandar)
        {
            InitCommand();
            SelectedMStandarInfo = measurementStandar;
        }

        public MeasurementStandardManagementViewModel(ObservableCollection<MeasurementStandardInfo> measurementStandarList)
        {
            InitCommand();
            SelectedMStandarInfoList = measurementStandarList;
        }

        private void InitCommand()
        {
            FormLoadCommand = new DelegateCommand(FormLoad);
            RefreshCommand = new DelegateCommand(Refresh);
            NewCommand = new DelegateCommand(New);
            EditCommand = new DelegateCommand(Edit, () => CanDoNext);
            DeleteCommand = new DelegateCommand(Delete, () => CanDoNext);
            DoubleEditCommand = new DelegateCommand(DoubleEdit);
            CancelCommand = new DelegateCommand(Cancel);
            SelectMeasurementStandarCommand = new DelegateCommand(SelectMeasurementStandar);
            MouseDownCommand = new DelegateCommand<MouseButtonEventArgs>(MouseDown);
            UUTSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(SelectionChanged);
            SynchronizeInfoFromUserPluginCommand = new DelegateCommand(SynchronizeInfoFromUserPlugin);
            AddFromPlatformCommand = new DelegateCommand(AddFromPlatform);
            // The synchronize button needs both plugin switches on, and the check below then turns
            // it off again in the IsXCal case.
            IsShowUserPluginSynchronize = UserPluginProfile.Enabled && UserPluginProfile.EnabledGetMeasurementStandard;
            if (IsXCal) IsShowUserPluginSynchronize = false;
        }

        /// <summary>
        /// Same reference as SelectedMStandarInfoList after a grid selection change; it stays null
        /// until the first change, which makes Delete fall back to the single selected record.
        /// </summary>
        private ObservableCollection<MeasurementStandardInfo> _gridSelectedItems;

        private void SelectionChanged(SelectionChangedEventArgs e)
        {
            // Only items of type MeasurementStandardInfo are kept from the DataGrid selection.
            var source = (e.Source as DataGrid).SelectedItems;

            SelectedMStandarInfoList = new ObservableCollection<MeasurementStandardInfo>(source.OfType<MeasurementStandardInfo>());
            _gridSelectedItems = SelectedMStandarInfoList;
        }

        /// <summary>
        /// Closes with true so the caller can read the chosen record or list; Cancel closes with
        /// false.
        /// </summary>
        private void SelectMeasurementStandar(object obj)
        {
            RaiseCloseRequest(true);
        }

        private void DoubleEdit(object obj)
        {
            Edit();
        }

        private void Delete()
        {
            try
            {
                if (SelectedMStandarInfo == null)
                {
                    return;
                }

                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_DELECTDATA")
                    != System.Windows.MessageBoxResult.Yes)
                    return;
                // For example, with three rows selected in the grid, all three are deleted one by
                // one; with no grid selection event yet, only SelectedMStandarInfo is deleted. One
                // reload follows the loop.
                foreach (var info in _gridSelectedItems ?? new ObservableCollection<MeasurementStandardInfo> { SelectedMStandarInfo })
                {
                    MeasurementStandarDAO.Delete(info);
                }
                Refresh("");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void Edit()
        {
            try
            {
                NewMeasurementStandardViewModel viewModel = new NewMeasurementStandardViewModel(SelectedMStandarInfo);
                viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_MEASUREMENT_STANDARD_EDIT");
                // The dialog gets the same record object, so changes made in it apply to this
                // instance directly.
                bool? openResult = _uiVisualizer.ShowDialog("MeasurementStandarEditView", viewModel, MyViewWindow);

                // A null result, meaning the dialog was closed without a result, counts as not
                // saved.
                if (openResult.HasValue && openResult.Value)
                {
                    Refresh(SelectedMStandarInfoId);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void New(object obj)
        {
            try
            {
                // The current UUT type is passed so the new record starts with that type checked.
                NewMeasurementStandardViewModel viewModel = new NewMeasurementStandardViewModel(UUTTypeID);
                viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_MEASUREMENT_STANDARD_NEW");
                bool? openResult = _uiVisualizer.ShowDialog("MeasurementStandarEditView", viewModel, MyViewWindow);

                if (openResult.HasValue && openResult.Value)
                {
                    Refresh("");
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void MouseDown(MouseButtonEventArgs e)
        {
        }

        private void Refresh(object obj)
        {
            Refresh("");
        }

        private void FormLoad(object obj)
        {
            Refresh("");
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        private void Refresh(string id)
        {
            // Any exception during reload is caught and ignored here, so a failed load leaves the
            // previous list state.
            try
            {
                // The list is reloaded for the current UUTTypeID, and a new collection replaces
                // the old one.
                MStandarInfoList = MeasurementStandarDAO.GetData(UUTTypeID);

                if (MStandarInfoList != null && MStandarInfoList.Count > 0)
                {
                    SequencingService.SetCollectionSequence(MStandarInfoList);

                    // A selection is chosen only when none exists, so a record selected earlier is
                    // kept across reloads. With an empty id the first row is taken; otherwise the
                    // row with that ID is used, or null if none matches.
                    if (SelectedMStandarInfo == null)
                    {
                        if (string.IsNullOrEmpty(id))
                        {
                            SelectedMStandarInfo = MStandarInfoList[0];
                        }
                        else
                        {
                            SelectedMStandarInfo = MStandarInfoList.Where(t => t.ID == id).FirstOrDefault();
                        }
                    }

                    // The returned collection is not used here.
                    GetSelectedItems();

                    // Rows whose ID matches a record in the preloaded selection list get IsSelect
                    // set. For example, a list holding IDs A and C marks those two rows in the
                    // fresh data.
                    if (SelectedMStandarInfoList != null)
                    {
                        foreach (MeasurementStandardInfo msi in SelectedMStandarInfoList)
                        {
                            MeasurementStandardInfo info = MStandarInfoList.Where(t => t.ID == msi.ID).FirstOrDefault();

                            if (info != null)
                            {
                                info.IsSelect = true;
                            }
                        }
                    }
                }
                else
                {
                    // An empty or null result clears the selection; SelectedMStandarInfoId keeps
                    // its old value because the setter skips null.
                    SelectedMStandarInfo = null;
                }
            }
            catch (Exception)
            {
            }
        }

        public void Cancel()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// 获取已选结果
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<MeasurementStandardInfo> GetSelectedItems()
        {
            // Returns a new collection of every loaded row with IsSelect set, in list order; an
            // empty or missing list gives an empty collection.
            ObservableCollection<MeasurementStandardInfo> selectedItems = new ObservableCollection<MeasurementStandardInfo>();

            if (MStandarInfoList != null && MStandarInfoList.Count > 0)
            {
                foreach (MeasurementStandardInfo item in MStandarInfoList)
                {
                    if (item.IsSelect)
                    {
                        selectedItems.Add(item);
                    }
                }
            }

            return selectedItems;
        }

        private void SynchronizeInfoFromUserPlugin()
        {
            // The lookup and the save run off the UI thread; anything that touches dialogs or the
            // list is sent back through DispatcherInvoke.
            Thread thread = new Thread(() =>
            {
                try
                {
                    // Set on the worker thread and cleared in finally, so the waiting state ends
                    // even when an exception occurs.
                    IsWaittingStatus = true;

                    bool isSuccess = false;
                    bool isSearchSetSuccess = false;

                    // In the IsXCal case the records come from the platform service; otherwise
                    // they come from the user plugin helper. Both feed the same two flags.
                    if (IsXCal)
                    {
                        var service = LimsPlatform.Default.LimsApiService;

                        Param_Lims_GetMeteringStandards param = new Param_Lims_GetMeteringStandards();
                        var result = service.GetMeteringStandards(param);

                        IsOpenPlatformSubMenu = false;

                        if (result != null)
                        {
                            // isSearchSetSuccess records whether the query itself succeeded, and
                            // isSuccess whether the save reported success.
                            isSearchSetSuccess = result.Status == LimsResultStatus.OK;
                            isSuccess = MeasurementStandarDAO.UpdateWithoutEmpty(result.ACalMeasurementStandardInfos);
                        }

                    }
                    else
                    {
                        SearchMeasurementStandardResponseMsg searchMsg = UserPluginHelper.GetMeasurementStandard();

                        if (searchMsg != null)
                        {
                            isSearchSetSuccess = searchMsg.IsSuccess;
                            isSuccess = SearchMeasurementStandardResponseMsg.SaveMeasurementStandard(searchMsg, false);
                        }
                    }

                    // Three outcomes: save succeeded, so reload and show success; query succeeded
                    // but save did not, so show the no-data message; or both failed, so show the
                    // failure error. For example, Status OK with a save returning false gives the
                    // no-data message.
                    if (isSuccess)
                    {
                        DispatcherInvoke(() =>
                        {
                            Refresh("");
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_LABDEVICE_SYNCHRONIZEMEASUREMENTSTANDARDSUCCESS"));
                        });
                    }
                    else
                    {
                        if (isSearchSetSuccess)
                        {
                            DispatcherInvoke(() =>
                            {
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_LABDEVICE_SYNCHRONIZEMEASUREMENTSTANDARDNULL"));
                            });
                        }
                        else
                        {
                            DispatcherInvoke(() =>
                            {
                                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_LABDEVICE_SYNCHRONIZEMEASUREMENTSTANDARDFAILED"));
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the worker thread are passed to the shared handler on the UI
                    // thread.
                    DispatcherInvoke(() =>
                    {
                        ExceptionHelper.HandleException(ex);
                    });
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            });
            // Background, so the thread does not keep the process alive; the culture is set before
            // Start so localized strings on the thread match the UI.
            thread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }

        private void AddFromPlatform()
        {
            var viewModel = new AddMeasurementStandardFromPlatformViewModel();
            // Comparing with true treats a null dialog result the same as false.
            if (_uiVisualizer.ShowDialog("AddMeasurementStandardFromPlatformView", viewModel, MyViewWindow) == true)
            {
                Refresh("");
            }
        }
    }
}
