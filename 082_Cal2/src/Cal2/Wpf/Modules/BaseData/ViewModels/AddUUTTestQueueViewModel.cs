using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core.Services;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Dongles.Client.Interfaces;
using System.ComponentModel.Composition;
using Cal2.Core;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.BaseData.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// AddUUTTestQueueViewModel.
    /// </summary>
    public class AddUUTTestQueueViewModel : ModuleViewModel
    {
        /// <summary>
        /// Gets or sets value indicating whether show service condition.
        /// </summary>
        public bool IsShowServiceCondition
        {
            get { return _IsShowServiceCondition; }
            set { this.SetPropertyValue(ref _IsShowServiceCondition, value, "IsShowServiceCondition"); }
        }

        /// <summary>
        /// Gets or sets title.
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { this.SetPropertyValue(ref _Title, value, "Title"); }
        }

        /// <summary>
        /// Gets or sets value indicating whether confirm selection.
        /// </summary>
        public bool IsConfirmSelection
        {
            get { return _IsConfirmSelection; }
            set { this.SetPropertyValue(ref _IsConfirmSelection, value, "IsConfirmSelection"); }
        }

        /// <summary>
        /// Gets or sets value indication wether show start calibration.
        /// </summary>
        public bool IsShowStartCalibration
        {
            get { return _IsShowStartCalibration; }
            set { this.SetPropertyValue(ref _IsShowStartCalibration, value, "IsShowStartCalibration"); }
        }

        /// <summary>
        /// Gets OK Command.
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// Gets value indicating wether can confirm.
        /// </summary>
        public bool CanConfirm
        {
            get { return this.UUTSelectedItem != null; }            
        }

        /// <summary>
        /// Gets Cancel Command.
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// Gets Search Command.
        /// </summary>
        public IDelegateCommand SearchNoCommand { get; private set; }

        /// <summary>
        /// Gets or sets UUT list.
        /// </summary>
        public ObservableCollection<UUTView> UUTList
        {
            get
            {
                return _UUTList;
            }

            set
            {
                this.SetPropertyValue(ref _UUTList, value, "UUTList");
            }
        }

        /// <summary>
        /// Gets or sets UUT selected item.
        /// </summary>
        public UUTView UUTSelectedItem
        {
            get
            {
                return _UUTSelectedItem;
            }

            set
            {
                this.SetPropertyValue(ref _UUTSelectedItem, value, "UUTSelectedItem");
            }
        }

        /// <summary>
        /// Gets or sets for get selected items.
        /// </summary>
        public ObservableCollection<UUTView> UUTSelectedItems
        {
            get
            {
                return _UUTSelectedItems;
            }

            set
            {
                _UUTSelectedItems = value;
            }
        }

        /// <summary>
        /// Gets UUT Selection Changed Command.
        /// </summary>
        public IDelegateCommand UUTSelectionChangedCommand { get; private set; }
        
        /// <summary>
        /// Gets or sets num list.
        /// </summary>
        public List<ScannerDataSubType> NoList
        {
            get
            {
                return _NoList;
            }

            set
            {
                this.SetPropertyValue(ref _NoList, value, "NoList");                
            }
        }

        /// <summary>
        /// Gets or sets num selected item.
        /// </summary>
        public ScannerDataSubType NoSelectedItem
        {
            get
            {
                return _NoSelectedItem;
            }

            set
            {
                this.SetPropertyValue(ref _NoSelectedItem, value, "NoSelectedItem");
            }
        }

        /// <summary>
        /// Gets or sets num value.
        /// </summary>
        public string NoValue
        {
            get
            {
                return _NoValue;
            }

            set
            {
                this.SetPropertyValue(ref _NoValue, value, "NoValue");
            }
        }
        
        /// <summary>
        /// Gets or sets list of Selected Todo UUT.
        /// </summary>
        public ObservableCollection<UUTBaseInfo> SelectedTodoUUTList
        {
            get
            {
                return _SelectedTodoUUTList;
            }

            set
            {
                this.SetPropertyValue(ref _SelectedTodoUUTList, value, "SelectedTodoUUTList");
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether open search flyout.
        /// </summary>
        public bool OpenSearchFlyout
        {
            get
            {
                return _OpenSearchFlyout;
            }

            set
            {
                this.SetPropertyValue(ref _OpenSearchFlyout, value, "OpenSearchFlyout");
            }
        }

        /// <summary>
        /// Gets OpenSearchFlyoutCommand.
        /// </summary>
        public IDelegateCommand OpenSearchFlyoutCommand { get; private set; }

        /// <summary>
        /// Gets or sets UUT search view model.
        /// </summary>
        public UUTSearchViewModel UUTSearchViewModel
        {
            get
            {
                return _UUTSearchViewModel;
            }

            set
            {
                this.SetPropertyValue(ref _UUTSearchViewModel, value, "UUTSearchViewModel");
            }
        }

        /// <summary>
        /// Gets UUTSearchCommand.
        /// </summary>
        public IDelegateCommand UUTSearchCommand { get; private set; }

        /// <summary>
        /// Gets UUTResetSearchCommand.
        /// </summary>
        public IDelegateCommand UUTResetSearchCommand { get; private set; }

        /// <summary>
        /// Gets or sets calibration status filter list.
        /// </summary>
        public ObservableCollection<UUTCalStatusFilterOption> CalStatusFilterList
        {
            get { return _CalStatusFilterList; }
            set { this.SetPropertyValue(ref _CalStatusFilterList, value, "CalStatusFilterList"); }
        }

        /// <summary>
        /// Gets or sets default calibration status filter.
        /// </summary>
        public UUTCalStatusFilterOption SelectedCalStatusFilter
        {
            get { return _SelectedCalStatusFilter; }
            set
            {
                bool result;
                // The side effects below run only when the value actually changed. Picking the
                // same filter again does not re-query.
                result = this.SetPropertyValue(ref _SelectedCalStatusFilter, value, "SelectedCalStatusFilter");
                if (result)
                {
                    // The tip describes the default Pending filter, so any user change hides it
                    // first. The hide also stops the timer, so a pending tick cannot fire later.
                    HidePendingFilterTip();
                    UpdateSelectedCalStatusFilterOptions();
                    // A status change runs the detailed search, not the number search. As a result
                    // the paging refresh switches to UUTSearchCommand.
                    Search();
                }
            }
        }

        /// <summary>
        /// Gets SelectCalStatusFilterCommand.
        /// </summary>
        public IDelegateCommand SelectCalStatusFilterCommand { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether list is filtered by default pending status.
        /// </summary>
        public bool IsShowPendingFilterTip
        {
            get { return _IsShowPendingFilterTip; }
            set { this.SetPropertyValue(ref _IsShowPendingFilterTip, value, "IsShowPendingFilterTip"); }
        }

        /// <summary>
        /// Gets OnClosingWindowCommand.
        /// </summary>
        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        /// <summary>
        /// Gets LoadedWindowCommand.
        /// </summary>
        public IDelegateCommand LoadedWindowCommand { get; private set; }

        /// <summary>
        /// Gets OpenWebCamScannerCommand.
        /// </summary>
        public IDelegateCommand OpenWebCamScannerCommand { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the web cam scanner is used.
        /// </summary>
        public bool IsShowOpenWebCamScanner
        {
            get
            {
                return ScannerProvider.ScannerInstance.ScannerType == ScannerType.WebCamScanner;
            }
        }

        /// <summary>
        /// Gets or sets a value abount open window only can select single uut.
        /// </summary>
        public bool IsSingleSelect
        {
            get { return _IsSingleSelect; }
            set { this.SetPropertyValue(ref _IsSingleSelect, value, "IsSingleSelect"); }
        }


        /// <summary>
        /// Gets or sets a value indicating whether show add UUT test queue.
        /// </summary>
        public bool IsShowAddUUTTestQueue
        {
            get { return _IsShowAddUUTTestQueue; }
            set { this.SetPropertyValue(ref _IsShowAddUUTTestQueue, value, "IsShowAddUUTTestQueue"); }
        }

        /// <summary>
        /// Gets IsXCal.
        /// </summary>
        public bool IsXCal
        {
            get { return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.XCal; }
        }

        #region Fields

        /// <summary>
        /// UI visualizer.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Field _Title.
        /// </summary>
        private string _Title;

        /// <summary>
        /// Field _IsConfirmSelection.
        /// </summary>
        private bool _IsConfirmSelection;

        /// <summary>
        /// Field _IsShowStartCalibration.
        /// </summary>
        private bool _IsShowStartCalibration;

        /// <summary>
        /// UUT type.
        /// </summary>
        private UUTType uUTType;

        /// <summary>
        /// Field _UUTList.
        /// </summary>
        private ObservableCollection<UUTView> _UUTList;

        /// <summary>
        /// Field _UUTSelectedItem.
        /// </summary>
        private UUTView _UUTSelectedItem;

        /// <summary>
        /// Field _UUTSelectedItems.
        /// </summary>
        private ObservableCollection<UUTView> _UUTSelectedItems;

        /// <summary>
        /// Field _NoList.
        /// </summary>
        private List<ScannerDataSubType> _NoList;

        /// <summary>
        /// Field _NoSelectedItem.
        /// </summary>
        private ScannerDataSubType _NoSelectedItem;

        /// <summary>
        /// Field _NoValue.
        /// </summary>
        private string _NoValue;

        /// <summary>
        /// Field _SelectedTodoUUTList.
        /// </summary>
        private ObservableCollection<UUTBaseInfo> _SelectedTodoUUTList;

        /// <summary>
        /// Field _OpenSearchFlyout.
        /// </summary>
        private bool _OpenSearchFlyout;

        /// <summary>
        /// Field _CalStatusFilterList.
        /// </summary>
        private ObservableCollection<UUTCalStatusFilterOption> _CalStatusFilterList;

        /// <summary>
        /// Field _SelectedCalStatusFilter.
        /// </summary>
        private UUTCalStatusFilterOption _SelectedCalStatusFilter;

        /// <summary>
        /// Timer for the pending filter tip.
        /// </summary>
        private DispatcherTimer _PendingFilterTipTimer;

        /// <summary>
        /// Field _PagingRefreshCommand.
        /// </summary>
        private IDelegateCommand _PagingRefreshCommand;

        /// <summary>
        /// Field _PagingRefreshCommandParameter.
        /// </summary>
        private object _PagingRefreshCommandParameter;

        /// <summary>
        /// Field _PagingInfo.
        /// </summary>
        private PagingConfig _PagingInfo;

        /// <summary>
        /// Field _IsShowServiceCondition.
        /// </summary>
        private bool _IsShowServiceCondition = false;

        /// <summary>
        /// UUT search view model.
        /// </summary>
        private UUTSearchViewModel _UUTSearchViewModel = new UUTSearchViewModel();

        /// <summary>
        /// Field _IsShowPendingFilterTip.
        /// </summary>
        private bool _IsShowPendingFilterTip = false;

        /// <summary>
        /// _IsSingleSelect.
        /// </summary>
        private bool _IsSingleSelect = false;

        /// <summary>
        /// _IsShowAddUUTTestQueue.
        /// </summary>
        private bool _IsShowAddUUTTestQueue = true;
        #endregion

        /// <summary>
        /// Initializes a new instance of the AddUUTTestQueueViewModel class.
        /// </summary>
        /// <param name="uUTType">The UUTType</param>
        /// <param name="isConfirmSelection">The is confirm selection</param>
        public AddUUTTestQueueViewModel(UUTType uUTType, bool isConfirmSelection)
        {
            this.uUTType = uUTType;
            this.IsConfirmSelection = isConfirmSelection;
            // The Start Calibration option is hidden in confirm mode and for task-management-only
            // products.
            this.IsShowStartCalibration = !this.IsConfirmSelection && !ACalProductInfo.OnlyAccessTaskManagement;          

            // A null uUTType means any type may be searched, so the type picker stays visible. A
            // given type fixes the type filter and goes into the title, e.g. "<search title> -
            // <type name>".
            if (uUTType == null)
            {
                UUTSearchViewModel.UUTTypeVisibility = true;
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UUTSEARCH");
            }
            else
            {
                Title = string.Format("{0} - {1}", LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UUTSEARCH"), uUTType.Name);
                this.UUTSearchViewModel.ShowUUTType = false;
            }            
            
            OKCommand = new DelegateCommand(OK, () => this.CanConfirm);
            CancelCommand = new DelegateCommand(Cancel);
            UUTSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(UUTSelectionChanged);
            OpenSearchFlyoutCommand = new DelegateCommand(OpenSearchFlyoutMethod);
            UUTSearchCommand = new DelegateCommand<string>(Search);
            UUTResetSearchCommand = new DelegateCommand(ResetSearch);
            SelectCalStatusFilterCommand = new DelegateCommand<object>(SelectCalStatusFilter);
            SearchNoCommand = new DelegateCommand(SearchNo);
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);
            LoadedWindowCommand = new DelegateCommand(Window_Loaded);
            OpenWebCamScannerCommand = new DelegateCommand(OpenWebCamScanner);

            // Paging starts out bound to the number search. That is the search Window_Loaded runs
            // first.
            this.PagingRefreshCommand = this.SearchNoCommand;

            NoList = this.GetAvailableNoList();

            // When every subtype is filtered out, NoSelectedItem stays unset, and SearchNo passes
            // that along as-is.
            if (NoList != null && NoList.Count > 0)
            {                
                NoSelectedItem = NoList[0];                
            }

            this.IsShowServiceCondition = ACalProductInfo.Company == CompanyName.ServiceSpecific;

            this.InitializeCalStatusFilterList();

            // Resetting sets the detail-search date window to the last six months, ending now.
            ResetSearch();
        }

        /// <summary>
        /// Gets Available NoList.
        /// </summary>
        /// <returns>The list ofScannerDataSubType.</returns>
        private List<ScannerDataSubType> GetAvailableNoList()
        {
            // A number type is offered only if its setting is turned on. DUTNo, ReserveNoOne and
            // ReserveNoTwo are each dropped when their IsUsing flag is false. Other subtypes
            // always pass.
            return ScannerDataSubType.GetDUTScannerTextSubTypeList().Where(t => (t != ScannerDataSubType.DUTNo || GlobalParam.Instance.DUTNoSetting.IsUsing))
                .Where(t => (t != ScannerDataSubType.ReserveNoOne || GlobalParam.Instance.ReserveNoOneSetting.IsUsing))
                .Where(t => (t != ScannerDataSubType.ReserveNoTwo || GlobalParam.Instance.ReserveNoTwoSetting.IsUsing)).ToList();
        }

        /// <summary>
        /// Initialized calibration status filter list.
        /// </summary>
        private void InitializeCalStatusFilterList()
        {
            // The IDs -1 (All) and -2 (Finished) are pseudo statuses defined by
            // UUTCalStatusFilterOption. The other two entries take their real IDs from
            // UUTCalStatus.
            this._CalStatusFilterList = new ObservableCollection<UUTCalStatusFilterOption>
            {
                new UUTCalStatusFilterOption(UUTCalStatusFilterOption.AllStatusID, LanguageHelper.Instance.GetString("LANG_COMMON_ALL")),
                new UUTCalStatusFilterOption(UUTCalStatus.Pending.ID, UUTCalStatus.Pending.Name),
                new UUTCalStatusFilterOption(UUTCalStatus.InCalibration.ID, UUTCalStatus.InCalibration.Name),
                new UUTCalStatusFilterOption(UUTCalStatusFilterOption.FinishedStatusID, LanguageHelper.Instance.GetString("LANG_DOMAIN_UUTCALSTATUS_FINISHED")),
            };
            // The backing fields are written directly to avoid the setter. Going through the
            // property would hide the tip and run Search() inside the constructor before the
            // dialog is shown.
            this._SelectedCalStatusFilter = this.CalStatusFilterList.FirstOrDefault(t => t.ID == UUTCalStatus.Pending.ID);
            // IsSelected is only turned on here. This has to run after _SelectedCalStatusFilter is
            // set, or Pending would not show as checked.
            this.UpdateSelectedCalStatusFilterOptions();
        }

        /// <summary>
        /// Selects calibration status filter.
        /// </summary>
        /// <param name="filter">The filter.</param>
        private void SelectCalStatusFilter(object filter)
        {
            UUTCalStatusFilterOption option = filter as UUTCalStatusFilterOption;
            if (option != null)
            {
                SelectedCalStatusFilter = option;
            }
        }

        /// <summary>
        /// Updates selected option from calibration status filter list.
        /// </summary>
        private void UpdateSelectedCalStatusFilterOptions()
        {
            if (this.CalStatusFilterList == null)
            {
                return;
            }

            // A null selection marks the "All" option (ID -1), matching what the searches send
            // when no filter is set.
            int selectedID = this.SelectedCalStatusFilter == null ? UUTCalStatusFilterOption.AllStatusID : this.SelectedCalStatusFilter.ID;
            foreach (UUTCalStatusFilterOption item in this.CalStatusFilterList)
            {
                item.IsSelected = item.ID == selectedID;
            }
        }

        /// <summary>
        /// Windows the load event handler.
        /// </summary>
        private void Window_Loaded()
        {
            // The first load always uses the number search, then shows the tip. The tip only
            // appears when the default Pending filter is still active.
            this.SearchNo();

            this.ShowPendingFilterTip();
        }

        /// <summary>
        /// Shows tips for default pending status filter.
        /// </summary>
        private void ShowPendingFilterTip()
        {
            if (this.SelectedCalStatusFilter == null || this.SelectedCalStatusFilter.ID != UUTCalStatus.Pending.ID)
            {
                return;
            }

            this.IsShowPendingFilterTip = true;

            // The timer is created once and reused. Stop then Start restarts the full 5-second
            // countdown whenever the tip is shown again.
            if (this._PendingFilterTipTimer == null)
            {
                this._PendingFilterTipTimer = new DispatcherTimer();
                this._PendingFilterTipTimer.Interval = TimeSpan.FromSeconds(5);
                this._PendingFilterTipTimer.Tick += new EventHandler(PendingFilterTipTimer_Tick);
            }

            this._PendingFilterTipTimer.Stop();
            this._PendingFilterTipTimer.Start();
        }

        /// <summary>
        /// Pendings the filter tip timer tick.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void PendingFilterTipTimer_Tick(object sender, EventArgs e)
        {
            this.HidePendingFilterTip();
        }

        /// <summary>
        /// Hides tips for default penging filter.
        /// </summary>
        private void HidePendingFilterTip()
        {
            if (this._PendingFilterTipTimer != null)
            {
                this._PendingFilterTipTimer.Stop();
            }

            this.IsShowPendingFilterTip = false;            
        }

        /// <summary>
        /// OK Command.
        /// </summary>
        private void OK()
        {
            // The result list is replaced on every OK, so callers read SelectedTodoUUTList only
            // after the dialog closes with true.
            SelectedTodoUUTList = new ObservableCollection<UUTBaseInfo>();

            // Get true UUT db by selected View
            ObservableCollection<UUT> uutList = UUTViewDAO.GetUUTByUUTView(UUTSelectedItems);

            foreach (var item in uutList)
            {
                UUTBaseInfo anaInfo = UUTBaseInfo.CreateInstance(item);

                // Units that UUTBaseInfo.CreateInstance returns null for are skipped, so the
                // result can hold fewer items than were selected.
                if (anaInfo != null)
                {
                    this.SelectedTodoUUTList.Add(anaInfo);
                }
            }

            this.RaiseCloseRequest(true);
        }

        /// <summary>
        /// UUTSelection Changed.
        /// </summary>
        /// <param name="e">The e.</param>
        private void UUTSelectionChanged(SelectionChangedEventArgs e)
        {
            this.UUTSelectedItems = new ObservableCollection<UUTView>();

            // This assumes the event source is a DataGrid. Each selection change rebuilds the
            // collection from the grid's current SelectedItems.
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                this.UUTSelectedItems.Add((UUTView)(e.Source as DataGrid).SelectedItems[i]);
            }
        }

        /// <summary>
        /// Cancel Command.
        /// </summary>
        private void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// Searches by the selected number type and value.
        /// </summary>
        private void SearchNo()
        {
            // The search runs on a background thread that only sets the busy flag and waits 400
            // ms. The query and the list update are posted back to the dispatcher, because UUTList
            // is bound to the UI.
            System.Threading.Thread thr = new System.Threading.Thread(() =>
            {
                try
                {
                    this.IsWaittingStatus = true;
                    // The pause lets the busy indicator show before the dispatcher runs the query.
                    // Removing it can make the indicator never appear.
                    System.Threading.Thread.Sleep(400);

                    this.DispatcherBeginInvoke(() =>
                    {
                        try
                        {
                        UUTView uutType = new UUTView() { IsTemplate = false };
                        this.UUTList = new ObservableCollection<UUTView>();
                        // Any rows already on screen are dropped before the new page loads, so
                        // while GetData runs the grid shows an empty list.
                        this.UUTList = UUTViewDAO.GetData(this.PagingInfo, NoSelectedItem, NoValue, this.uUTType, uutType, this.SelectedCalStatusFilter == null ? UUTCalStatusFilterOption.AllStatusID : this.SelectedCalStatusFilter.ID);
                        if (UUTList != null && UUTList.Count > 0)
                        {
                            UUTSelectedItem = UUTList[0];
                        }
                        else
                        {
                            UUTSelectedItem = null;
                        }

                        // UUTSelectedItems is always rebuilt with one element. When nothing was
                        // found, that element is null, and OK passes it to GetUUTByUUTView.
                        UUTSelectedItems = new ObservableCollection<UUTView>() { UUTSelectedItem };                        
                        }
                        catch (Exception ex)
                        {
                            ExceptionHelper.HandleException(ex);
                        }
                        finally
                        {
                            // The busy flag is cleared when the query on the UI thread is done.
                            this.IsWaittingStatus = false;
                        }
                    });
                }
                catch (Exception ex)
                {
                    this.IsWaittingStatus = false;
                    ExceptionHelper.HandleException(ex);
                }
            });

            thr.IsBackground = true;
            // The worker thread gets the UI language culture, so any strings or formatting on this
            // thread match the rest of the dialog.
            LanguageHelper.Instance.SetNonUIThreadCulture(thr);
            thr.Start();

            // From now on, paging controls re-run the number search. Search(string) switches this
            // to UUTSearchCommand, so the paging bar always repeats whichever search ran last.
            this.PagingRefreshCommand = this.SearchNoCommand;                      
        }

        /// <summary>
        /// OnClosingWindow.
        /// </summary>
        /// <param name="e">The CancelEventArgs.</param>
        protected virtual void OnClosingWindow(CancelEventArgs e)
        {
            // The view model is disposed while the window closes, and the close always goes ahead.
            this.Dispose();
            e.Cancel = false;
        }

        /// <summary>
        /// Opens or closes the search flyout.
        /// </summary>
        public void OpenSearchFlyoutMethod()
        {
            // The command toggles the flyout. The search view model is only told to prepare when
            // the flyout opens, not when it closes.
            this.OpenSearchFlyout = !this.OpenSearchFlyout;
            if (this.OpenSearchFlyout)
            {
                this.UUTSearchViewModel.OpenSearchFlyoutMethod();
            }
        }

        /// <summary>
        /// Search.
        /// </summary>
        public void Search()
        {
            try
            {
                this.Search(string.Empty);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Search with selectedID.
        /// </summary>
        /// <param name="selectedID">Selected UUTID.</param>
        public void Search(string selectedID)
        {
            string rangeString = string.Empty;
            string rangeTopLow = string.Empty;
            // A range filter is built only when the unit and both bounds are set. Both orders are
            // built, e.g. low 0, up 10, unit V gives "(0~10)V" and "(10~0)V", so a range stored
            // either way can match.
            if (!string.IsNullOrEmpty(this.UUTSearchViewModel.UnitSelectedItem) && this.UUTSearchViewModel.RangeLow != null && this.UUTSearchViewModel.RangeUp != null)
            {
                rangeString = string.Format("({0}~{1}){2}", this.UUTSearchViewModel.RangeLow, this.UUTSearchViewModel.RangeUp, this.UUTSearchViewModel.UnitSelectedItem);
                rangeTopLow = string.Format("({0}~{1}){2}", this.UUTSearchViewModel.RangeUp, this.UUTSearchViewModel.RangeLow, this.UUTSearchViewModel.UnitSelectedItem);
            }

            if (this.uUTType != null)
            {
                // A fixed type from the constructor overrides whatever type the search panel
                // holds.
                this.UUTSearchViewModel.UUTTypeSelectedItem = this.uUTType;
            }
                       
            // The upper date is moved to the start of the next day, so the whole chosen end day is
            // included. For example, a top date of 5 March gives a limit of 6 March 00:00.
            this.UUTList = UUTViewDAO.GetDataByCondition(this.PagingInfo, this.UUTSearchViewModel.DateSelectedIndex, this.UUTSearchViewModel.UUTTypeSelectedItem, this.UUTSearchViewModel.CustomerText, this.UUTSearchViewModel.Name, this.UUTSearchViewModel.Model, this.UUTSearchViewModel.FactoryNo, this.UUTSearchViewModel.SampleNo, this.UUTSearchViewModel.ConsignationNo, this.UUTSearchViewModel.ReserveNoOne, this.UUTSearchViewModel.ReserveNoTwo, rangeString, rangeTopLow, this.UUTSearchViewModel.Operator, this.UUTSearchViewModel.DatePickerLow.Date, this.UUTSearchViewModel.DatePickerTop.AddDays(1).Date, this.UUTSearchViewModel.IsOverdue, this.UUTSearchViewModel.IsNullDueDate, this.UUTSearchViewModel.CycleCalSelectedIndex, this.UUTSearchViewModel.InstallLocation, this.UUTSearchViewModel.IsTemplate, this.UUTSearchViewModel.Manufacturer, this.UUTSearchViewModel.ConnectionType, this.UUTSearchViewModel.OtherInformation, this.UUTSearchViewModel.DUTNo, this.SelectedCalStatusFilter == null ? UUTCalStatusFilterOption.AllStatusID : this.SelectedCalStatusFilter.ID);
            // The category filter is applied after the query. Its result is checked for null
            // below.
            this.UUTList = UUTViewDAO.FilterByUUTCategory(this.UUTList, this.UUTSearchViewModel.UUTCategoryList);
            if (UUTList != null && UUTList.Count > 0)
            {
                // The unit with the requested ID is reselected if it is still in the results.
                // Otherwise, or when no ID is given, the first row is selected.
                var selectedItem = string.IsNullOrEmpty(selectedID) ? null : this.UUTList.FirstOrDefault(t => t.UUTID == selectedID);
                UUTSelectedItem = selectedItem == null ? UUTList[0] : selectedItem;
            }
            else
            {
                UUTSelectedItem = null;
            }

            UUTSelectedItems = new ObservableCollection<UUTView>() { UUTSelectedItem };

            this.PagingRefreshCommand = UUTSearchCommand;
        }

        /// <summary>
        /// Reset search.
        /// </summary>
        public void ResetSearch()
        {
            this.UUTSearchViewModel.ResetSearchCondition();
            this.UUTSearchViewModel.DateSelectedIndex = 0;
            this.UUTSearchViewModel.DatePickerTop = DateTime.Now;
            this.UUTSearchViewModel.DatePickerLow = DateTime.Now.AddMonths(-6);
        }

        /// <summary>
        /// Handles a scanned bar code.
        /// </summary>
        /// <param name="barCodeMsg">The bar code message.</param>
        [MessageMediatorTarget("MODULE_BARCODE")]
        public void BarCode(BarCodeMessage barCodeMsg)
        {
            // Scanner messages are handled on the UI thread, since they change bound lists and may
            // show a message box.
            this.DispatcherBeginInvoke(() =>
            {
                try
                {
                    // The message is handled only while this dialog is the active module view.
                    // Otherwise scans meant for other screens would be used here too.
                    if (ModuleManager.Instance.CurrentModuleActivatedViewKey != "Cal2UI_TestProgram_AddUUTTestQueueView")
                    {
                        return;
                    }

                    BarCodeData barCodeData = barCodeMsg.Message as BarCodeData;

                    // Both unit codes and calibration record codes are accepted. The type is then
                    // rewritten to UUT, so the lookup treats both as units; this changes the
                    // shared message object.
                    if (barCodeData.ScannerDataType != ScannerDataType.UUT && barCodeData.ScannerDataType != ScannerDataType.CalibrationRecord)
                    {
                        return;
                    }

                    barCodeData.ScannerDataType = ScannerDataType.UUT;

                    var uutList = UUTViewDAO.GetUUTByBarcodeData(this.PagingInfo, barCodeData, this.uUTType);

                    if (uutList == null || uutList.Count == 0)
                    {
                        // When nothing matches, the selection is cleared but UUTList keeps its
                        // previous rows.
                        this.UUTSelectedItem = null;

                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE"));
                        return;
                    }
                    // The list is replaced before the selection is set. SetCollectionSequence is
                    // given the list and its result becomes UUTList.
                    this.UUTList = SequencingService.SetCollectionSequence(uutList);
                    this.UUTSelectedItem = uutList.FirstOrDefault();
                }
                catch (Exception e)
                {
                    ExceptionHelper.HandleException(e);
                }
            });
        }

        /// <summary>
        /// Opens web cam scanner page.
        /// </summary>
        private void OpenWebCamScanner()
        {
            // The command does nothing unless the active scanner is a webcam scanner.
            if (!IsShowOpenWebCamScanner)
            {
                return;
            }

            this.DispatcherInvoke(() =>
            {
                // The preview view model is shared through ScannerProvider. One instance is
                // created on first use and then reused across opens.
                WebCamScannerViewModel webCamScannerViewModel = ScannerProvider.ScannerInstance.ScannerPreviewViewModel as WebCamScannerViewModel;
                bool isJustShown = false;
                if (webCamScannerViewModel == null)
                {
                    isJustShown = true;
                    webCamScannerViewModel = new WebCamScannerViewModel();
                    ScannerProvider.ScannerInstance.ScannerPreviewViewModel = webCamScannerViewModel;
                    _uiVisualizer.Show("Cal2UI_Scan_WebCamScannerView", webCamScannerViewModel, true, null);
                }

                Window webCamScannerViewWindow = webCamScannerViewModel.MyViewWindow;
                // A window that was never shown or was closed is shown again, and MyViewWindow is
                // read again afterwards, so the steps below need Show to have set it.
                if (!isJustShown && (webCamScannerViewWindow == null || !webCamScannerViewWindow.IsLoaded))
                {
                    _uiVisualizer.Show("Cal2UI_Scan_WebCamScannerView", webCamScannerViewModel, true, null);
                    webCamScannerViewWindow = webCamScannerViewModel.MyViewWindow;
                }

                // This dialog owns the preview window, so the preview stays above it. The owner is
                // reassigned when another dialog opened the preview.
                if (webCamScannerViewWindow.Owner != this.MyViewWindow)
                {
                    webCamScannerViewWindow.Owner = this.MyViewWindow;
                }

                if (webCamScannerViewWindow.WindowState == WindowState.Minimized)
                {
                    webCamScannerViewWindow.WindowState = WindowState.Normal;
                }
                if (!webCamScannerViewWindow.IsActive)
                {
                    webCamScannerViewWindow.Activate();
                }
            });
        }

        #region Paging string
        /// <summary>
        /// Gets or sets PagingRefreshCommand.
        /// </summary>
        public IDelegateCommand PagingRefreshCommand
        {
            get
            {
                return _PagingRefreshCommand;
            }

            set
            {
                this.SetPropertyValue(ref _PagingRefreshCommand, value, () => this.PagingRefreshCommand);
            }
        }

        /// <summary>
        /// Gets or sets PagingRefreshCommandParameter.
        /// </summary>
        public object PagingRefreshCommandParameter
        {
            get
            {
                return _PagingRefreshCommandParameter;
            }

            set
            {
                this.SetPropertyValue(ref _PagingRefreshCommandParameter, value, () => this.PagingRefreshCommandParameter);
            }
        }

        /// <summary>
        /// Gets or sets PagingInfo.
        /// </summary>
        public PagingConfig PagingInfo
        {
            get
            {
                // The paging config is loaded once per instance, using a key made from this
                // property. After that the cached value is used.
                if (this._PagingInfo == null)
                {
                    string key = PagingConfigManager.Instance.GeneratePagingConfigKey<PagingConfig>(() => this.PagingInfo);
                    this._PagingInfo = PagingConfigManager.Instance.GetPagingConfig(key);
                }

                return this._PagingInfo;
            }

            set
            {
                this.SetPropertyValue(ref _PagingInfo, value, () => this.PagingInfo);
            }
        }

        #endregion
    }

    /// <summary>
    /// UUT calibration status filter option.
    /// </summary>
    public class UUTCalStatusFilterOption : INotifyPropertyChanged
    {
        /// <summary>
        /// All status flag ID.
        /// </summary>
        public const int AllStatusID = -1;

        /// <summary>
        /// Finished status flag ID.
        /// </summary>
        public const int FinishedStatusID = -2;       

        /// <summary>
        /// Initializes a new instance of the UUTCalStatusFilterOption class.
        /// </summary>
        /// <param name="id">The ID.</param>
        /// <param name="name">The name.</param>
        public UUTCalStatusFilterOption(int id, string name)
        {
            this.ID = id;
            this.Name = name;
        }

        /// <summary>
        /// Gets the ID.
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets a value indicating whether all status.
        /// </summary>
        public bool IsAllStatus
        {
            get
            {
                return this.ID == UUTCalStatusFilterOption.AllStatusID;
            }
        }

        /// <summary>
        /// Gets a value indicating whether pending status.
        /// </summary>
        public bool IsPendingStatus
        {
            get
            {
                return this.ID == UUTCalStatus.Pending.ID;
            }
        }

        /// <summary>
        /// Gets a value indicating whether in calibration status.
        /// </summary>
        public bool IsInCalibrationStatus
        {
            get
            {
                return this.ID == UUTCalStatus.InCalibration.ID;
            }
        }

        /// <summary>
        /// Gets a value indicating whether finished status.
        /// </summary>
        public bool IsFinishedStatus
        {
            get
            {
                return this.ID == UUTCalStatusFilterOption.FinishedStatusID;
            }
        }

        /// <summary>
        /// Field _IsSelected
        /// </summary>
        private bool _IsSelected;

        /// <summary>
        /// Gets or sets a value indicating whether selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this._IsSelected;
            }

            set
            {
                // A change event is raised only on a real change. This keeps
                // UpdateSelectedCalStatusFilterOptions from notifying every option each time.
                if (this._IsSelected == value)
                {
                    return;
                }

                this._IsSelected = value;
                this.OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Occurs when property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Calls on property changed event.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
