/*
 * View model for a dialog that searches unit records and either returns the chosen ones directly
 * or assigns them to a list of stations. The one-argument constructor gives the direct mode; the
 * three-argument constructor takes a station list and preselects its first enabled station. Both
 * call Initialize, which loads the station settings from an INI file, builds the commands,
 * restores the last number field and sets a Pending status filter. Two query paths fill UUTList:
 * SearchNo, by number field and value, and Search, by the full condition set in
 * UUTSearchViewModel. Each path points PagingRefreshCommand at its own command, so paging reruns
 * whichever query ran last.
 */
using Cal2.Core;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Scanner;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Cal2.Wpf.Modules.BaseData.ViewModels
{
	using Environment = System.Environment;
	using UUT = Cal2.DomainModel.UUT;
	/// <summary>
	/// Results leave this class in two ways: SelectedTodoUUTList in the direct mode, or UUTInfo
	/// written into the StationSelectionInfo objects in station mode. Both are followed by
	/// RaiseCloseRequest(true), while Cancel closes with false.
	/// </summary>
	public class StationSelectionDUTViewModel : ModuleViewModel
	{
		/// <summary>
		/// MEF fills this field through the Import attribute during composition; until then it
		/// holds null.
		/// </summary>
		[Import]
		protected IUIVisualizer _uiVisualizer = null;

		/// <summary>
		/// Unit type given by the caller. When it is null, the search panel shows the type selector
		/// and the type is left to the user. Otherwise every Search forces it into
		/// UUTTypeSelectedItem, and it is passed to the number and barcode lookups.
		/// </summary>
		private UUTType uUTType;

		/// <summary>
		/// OKCommand finishes station mode and is gated by CanSave; SingleSelectOKCommand finishes
		/// the direct mode and is gated by SingleSelectCanSave.
		/// </summary>
		public IDelegateCommand OKCommand { get; private set; }
		public IDelegateCommand SingleSelectOKCommand { get; private set; }

		public IDelegateCommand CancelCommand
		{
			get;
			private set;
		}

		public IDelegateCommand SearchNoCommand { get; private set; }
		public IDelegateCommand HelpCommand { get; private set; }
		public IDelegateCommand UUTSelectionChangedCommand { get; private set; }
		public IDelegateCommand OpenSearchFlyoutCommand { get; private set; }
		public IDelegateCommand UUTSearchCommand { get; private set; }
		public IDelegateCommand UUTResetSearchCommand { get; private set; }
		public IDelegateCommand SelectCalStatusFilterCommand { get; private set; }
		public IDelegateCommand OnClosingWindowCommand { get; private set; }
		public IDelegateCommand LoadedWindowCommand { get; private set; }

		public IDelegateCommand ConfirmSelectCommand { get; private set; }
		public IDelegateCommand OpenSettingPanelCommand { get; private set; }
		public IDelegateCommand DeleteDUTCommand { get; private set; }
		public IDelegateCommand StationStateChangedCommand { get; private set; }

		#region bool IsSpecifiedStation
		/// <summary>
		/// IsSpecifiedStation Gets or sets the IsSpecifiedStation.
		/// If specified station view.
		/// </summary>
		/// <value>The IsSpecifiedStation.</value>
		private bool _IsSpecifiedStation;
		/// <summary>
		/// The one-argument constructor sets this to true and the station-list constructor sets it
		/// to false.
		/// </summary>
		public bool IsSpecifiedStation
		{
			get
			{
				return _IsSpecifiedStation;
			}
			set
			{ SetPropertyValue<bool>(ref this._IsSpecifiedStation, value, () => this.IsSpecifiedStation); }
		}
		#endregion
		/// <summary>
		/// The path is rebuilt on every read. The file's DUTSelection section holds the keys
		/// QueryField, AllowSelectDisabled, AutoEnableOnSelect and AutoDisableOnDeselect, which
		/// this class reads and writes.
		/// </summary>
		public string StationConfigFilePath
		{
			get
			{
				return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "PressureStationCommonConfig.ini";
			}
		}
		#region bool IsShowServiceCondition
		/// <summary>
		/// IsShowServiceCondition Gets or sets the _IsShowServiceCondition record;
		/// service provide more complicated condition;
		/// </summary>
		/// <value>The IsShowServiceCondition.</value>
		private bool _IsShowServiceCondition = false;
		/// <summary>
		/// Set once in Initialize from the product's company setting.
		/// </summary>
		public bool IsShowServiceCondition
		{
			get
			{
				return _IsShowServiceCondition;
			}
			set
			{ SetPropertyValue(ref this._IsShowServiceCondition, value, "IsShowServiceCondition"); }
		}
		#endregion

		#region string Title  Gets or sets the Title.
		/// <summary>
		/// Title Gets or sets the Title.
		/// </summary>
		/// <value>The Title.</value>
		private string _Title;
		public string Title
		{
			get
			{
				return _Title;
			}
			set
			{ SetPropertyValue(ref this._Title, value, "Title"); }
		}
		#endregion

		#region CanConfirm
		/// <summary>
		/// CanConfirm Gets or sets the CanConfirm value.
		/// </summary>
		/// <value>The CanConfirm.</value>
		public bool CanConfirm
		{
			get
			{
				// Assignment needs a station to start from and a current grid row. ConfirmSelect
				// itself reads the multi-selection in UUTSelectedItems, not this single row.
				return SelectedStationInfo != null && UUTSelectedItem != null;
			}
		}
		#endregion

		#region CanSave
		/// <summary>
		/// CanSave Gets or sets the CanSave.
		/// </summary>
		/// <value>The CanSave.</value>
		public bool CanSave
		{
			// This is false when StationInfos is null, which is the case with the one-argument
			// constructor, so OKCommand stays disabled in that mode.
			get
			{
				//只要有一个对应的UUT，就能保存
				return StationInfos != null && StationInfos.Count > 0 && StationInfos.Any(station => station.UUTInfo != null);
			}
		}
		#endregion

		#region SingleSelectCanSave

		public bool SingleSelectCanSave
		{
			get
			{
				// Checks only the current row. SingleSelectOK still closes only if the
				// multi-selection yields at least one convertible record.
				return UUTSelectedItem != null;
			}
		}

		#endregion

		#region bool IsShowHelp
		/// <summary>
		/// IsShowHelp Gets or sets the IsShowHelp.
		/// </summary>
		/// <value>The IsShowHelp.</value>
		private bool _IsShowHelp;
		public bool IsShowHelp
		{
			get
			{
				return _IsShowHelp;
			}
			set
			{ SetPropertyValue<bool>(ref this._IsShowHelp, value, () => this.IsShowHelp); }
		}
		#endregion

		#region ObservableCollection<UUTBaseInfo> SelectedTodoUUTList
		/// <summary>
		/// SelectedTodoUUTList Gets or sets the SelectedTodoUUTList.
		/// </summary>
		/// <value>The SelectedTodoUUTList.</value>
		private ObservableCollection<UUTBaseInfo> _SelectedTodoUUTList;
		/// <summary>
		/// Output of the direct mode. SingleSelectOK fills it just before the close request;
		/// otherwise it stays null.
		/// </summary>
		public ObservableCollection<UUTBaseInfo> SelectedTodoUUTList
		{
			get
			{
				return _SelectedTodoUUTList;
			}
			set
			{
				SetPropertyValue(ref this._SelectedTodoUUTList, value, "SelectedTodoUUTList");
			}
		}
		#endregion

		#region ObservableCollection<UUTView> UUTList
		/// <summary>
		/// UUTList Gets or sets the UUTList.
		/// </summary>
		/// <value>The UUTList.</value>
		private ObservableCollection<UUTView> _UUTList;
		/// <summary>
		/// SearchNo, Search and BarCode each replace this list with a new collection rather than
		/// editing it in place.
		/// </summary>
		public ObservableCollection<UUTView> UUTList
		{
			get
			{
				return _UUTList;
			}
			set
			{
				SetPropertyValue(ref this._UUTList, value, "UUTList");
			}
		}
		#endregion

		#region UUTView UUTSelectedItem
		/// <summary>
		/// Gets the UUTSelectedItem.
		/// </summary>
		/// <value>The UUTSelectedItem.</value>
		private UUTView _UUTSelectedItem;
		/// <summary>
		/// After each query this is set to the first row, or to null when the result is empty.
		/// </summary>
		public UUTView UUTSelectedItem
		{
			get
			{
				return _UUTSelectedItem;
			}
			set
			{
				SetPropertyValue(ref this._UUTSelectedItem, value, "UUTSelectedItem");
			}
		}
		#endregion

		#region ObservableCollection<UUTView> UUTSelectedItems  Gets or sets the UUTSelectedItems.
		/// <summary>
		/// UUTSelectedItems Gets or sets the UUTSelectedItems.
		/// </summary>
		/// <value>The UUTSelectedItems.</value>
		// OneWayToSource
		private ObservableCollection<UUTView> _UUTSelectedItems;
		/// <summary>
		/// The setter raises no change notification. UUTSelectionChanged fills it from the grid,
		/// and each search resets it to a one-item collection. After an empty result, that single
		/// item is null.
		/// </summary>
		public ObservableCollection<UUTView> UUTSelectedItems
		{
			get
			{
				return _UUTSelectedItems;
			}
			set { _UUTSelectedItems = value; }
		}
		#endregion
		#region object PagingRefreshCommandParameter
		/// <summary>
		/// PagingRefreshCommandParameter Gets or sets the PagingRefreshCommandParameter.
		/// </summary>
		/// <value>The PagingRefreshCommandParameter.</value>
		private object _PagingRefreshCommandParameter;
		public object PagingRefreshCommandParameter
		{
			get
			{
				return _PagingRefreshCommandParameter;
			}
			set
			{ SetPropertyValue<object>(ref this._PagingRefreshCommandParameter, value, () => this.PagingRefreshCommandParameter); }
		}
		#endregion

		#region Paging Config
		/// <summary>
		/// PagingInfo Gets or sets the PagingInfo.
		/// </summary>
		/// <value>The PagingInfo.</value>
		private PagingConfig _PagingInfo;
		/// <summary>
		/// Created lazily on first read. A key derived from this property expression is looked up
		/// through PagingConfigManager, and the result is cached in the field. Every later query
		/// therefore shares one paging state.
		/// </summary>
		public PagingConfig PagingInfo
		{
			get
			{
				if (_PagingInfo == null)
				{
					//Create PagingConfig
					string key = PagingConfigManager.Instance.GeneratePagingConfigKey < PagingConfig >( () => this.PagingInfo);

					//Initialize PagingConfig
					_PagingInfo = PagingConfigManager.Instance.GetPagingConfig(key);
				}
				return _PagingInfo;
			}
			set
			{ SetPropertyValue<PagingConfig>(ref this._PagingInfo, value, () => this.PagingInfo); }
		}
		#endregion

		#region QueryCondition

		#region List<ScannerDataSubType> NoList  Gets or sets the NoList.
		/// <summary>
		/// NoList Gets or sets the NoList.
		/// </summary>
		/// <value>The NoList.</value>
		private List<ScannerDataSubType> _NoList;
		/// <summary>
		/// Number fields the user can search by, built by GetAvailableNoList in Initialize.
		/// </summary>
		public List<ScannerDataSubType> NoList
		{
			get
			{
				return _NoList;
			}
			set
			{
				SetPropertyValue(ref this._NoList, value, "NoList");
			}
		}
		#endregion
		#region ScannerDataSubType NoSelectedItem
		/// <summary>
		/// Gets the NoSelectedItem.
		/// </summary>
		/// <value>The NoSelectedItem.</value>
		private ScannerDataSubType _NoSelectedItem;
		public ScannerDataSubType NoSelectedItem
		{
			get
			{
				return _NoSelectedItem;
			}
			set
			{
				SetPropertyValue(ref this._NoSelectedItem, value, "NoSelectedItem");
			}
		}
		#endregion
		#region string SelectedNo  Gets or sets the SelectedNo.
		/// <summary>
		/// SelectedNo Gets or sets the SelectedNo.
		/// </summary>
		/// <value>The SelectedNo.</value>
		private string _NoValue;
		/// <summary>
		/// Value that SearchNo matches against the field chosen in NoSelectedItem.
		/// </summary>
		public string NoValue
		{
			get
			{
				return _NoValue;
			}
			set
			{
				SetPropertyValue(ref this._NoValue, value, "NoValue");
			}
		}
		#endregion



		#region bool OpenSearchFlyout
		/// <summary>
		/// OpenSearchFlyout Gets or sets the OpenSearchFlyout.
		/// </summary>
		/// <value>The OpenSearchFlyout.</value>
		private bool _OpenSearchFlyout;
		/// <summary>
		/// Toggled by OpenSearchFlyoutMethod.
		/// </summary>
		public bool OpenSearchFlyout
		{
			get
			{
				return _OpenSearchFlyout;
			}
			set
			{
				SetPropertyValue(ref this._OpenSearchFlyout, value, "OpenSearchFlyout");
			}
		}
		#endregion

		#region UUTSearchViewModel
		/// <summary>
		/// UUTSearchViewModel Gets or sets the UUTSearchViewModel.
		/// </summary>
		/// <value>The UUTSearchViewModel.</value>
		private UUTSearchViewModel _UUTSearchViewModel = new UUTSearchViewModel();
		/// <summary>
		/// Created eagerly, because Initialize and ResetSearch write to it before any binding
		/// happens. Search reads all of its criteria from here.
		/// </summary>
		public UUTSearchViewModel UUTSearchViewModel
		{
			get
			{
				return _UUTSearchViewModel;
			}
			set
			{
				SetPropertyValue(ref this._UUTSearchViewModel, value, "UUTSearchViewModel");
			}
		}
		#endregion

		#region Cal Status Filter

		#region CalStatusFilterList

		/// <summary>
		/// Built by InitializeCalStatusFilterList. The IsSelected flag on each option mirrors
		/// SelectedCalStatusFilter.
		/// </summary>
		private ObservableCollection<UUTCalStatusFilterOption> _CalStatusFilterList;
		public ObservableCollection<UUTCalStatusFilterOption> CalStatusFilterList
		{
			get
			{
				return _CalStatusFilterList;
			}
			set
			{
				SetPropertyValue(ref this._CalStatusFilterList, value, "CalStatusFilterList");
			}
		}
		#endregion

		#region SelectedCalStatusFilter

		private UUTCalStatusFilterOption _SelectedCalStatusFilter;

		public UUTCalStatusFilterOption SelectedCalStatusFilter
		{
			get
			{
				return this._SelectedCalStatusFilter;
			}
			set
			{
				// Runs only on an actual change: the tip is hidden, the option flags are synced
				// and a condition search runs at once, even if the last query was SearchNo.
				// InitializeCalStatusFilterList writes the backing field directly, so this chain
				// does not run during setup.
				if (SetPropertyValue(ref this._SelectedCalStatusFilter, value, "SelectedCalStatusFilter"))
				{
					HidePendingFilterTip();
					UpdateSelectedCalStatusFilterOptions();
					Search();
				}
			}
		}

		#endregion

		#region IsShowPendingFilterTip

		/// <summary>
		/// Created on the first tip display and reused afterwards.
		/// </summary>
		private DispatcherTimer _PendingFilterTipTimer;

		private bool _IsShowPendingFilterTip = false;

		public bool IsShowPendingFilterTip
		{
			get
			{
				return this._IsShowPendingFilterTip;
			}
			set
			{
				SetPropertyValue(ref this._IsShowPendingFilterTip, value, () => this.IsShowPendingFilterTip);
			}
		}

		#endregion

		#endregion

		#endregion

		#region Station
		#region StationInfos
		/// <summary>
		/// Stations Gets or sets the _Stations
		/// </summary>
		/// <value>The Stations</value>
		private ObservableCollection<StationSelectionInfo> _StationInfos;
		/// <summary>
		/// The constructor stores the caller's collection. ConfirmSelect, DeleteDUT, OK and the
		/// setting handlers change its StationSelectionInfo objects in place, so their edits land
		/// on the objects the constructor received.
		/// </summary>
		public ObservableCollection<StationSelectionInfo> StationInfos
		{
			get
			{
				return this._StationInfos;
			}
			set
			{ this.SetPropertyValue(ref this._StationInfos, value, () => this.StationInfos); }
		}
		#endregion
		#region SelectedStationInfo
		/// <summary>
		/// SelectedStationInfo Gets or sets the SelectedStationInfo.
		/// </summary>
		/// <value>The SelectedStationInfo.</value>
		private StationSelectionInfo _SelectedStationInfo;
		/// <summary>
		/// Start position for ConfirmSelect. StationStateChanged and OnAllowSelectDisabledChanged
		/// move it to the first enabled station when needed.
		/// </summary>
		public StationSelectionInfo SelectedStationInfo
		{
			get
			{
				return this._SelectedStationInfo;
			}
			set
			{ SetPropertyValue(ref this._SelectedStationInfo, value, () => this.SelectedStationInfo); }
		}
		#endregion
		#region IsOpenSettingPanel
		/// <summary>
		/// IsOpenSettingPanel Gets or sets the IsOpenSettingPanel.
		/// </summary>
		/// <value>The IsOpenSettingPanel.</value>
		private bool _IsOpenSettingPanel = false;
		public bool IsOpenSettingPanel
		{
			get
			{
				return this._IsOpenSettingPanel;
			}
			set
			{ SetPropertyValue<bool>(ref this._IsOpenSettingPanel, value, () => this.IsOpenSettingPanel); }
		}
		#endregion

		#region AllowSelectDisabled
		/// <summary>
		/// AllowSelectDisabled Gets or sets the AllowSelectDisabled.
		/// </summary>
		/// <value>The AllowSelectDisabled.</value>
		private bool _AllowSelectDisabled = true;
		/// <summary>
		/// Defaults to true. When true, disabled stations can receive a unit in ConfirmSelect; when
		/// false, they are skipped and cleared.
		/// </summary>
		public bool AllowSelectDisabled
		{
			get
			{
				return this._AllowSelectDisabled;
			}
			set
			{
				// Each of the three setting setters calls its handler only on a real change. The
				// handlers persist the value to the INI file unless isLoadingStationConfig is set.
				if (SetPropertyValue<bool>(ref this._AllowSelectDisabled, value, () => this.AllowSelectDisabled))
				{
					OnAllowSelectDisabledChanged();
				}
			}
		}
		#endregion
		#region AutoEnableOnSelect
		/// <summary>
		/// AutoEnableOnSelect Gets or sets the AutoEnableOnSelect.
		/// </summary>
		/// <value>The AutoEnableOnSelect.</value>
		private bool _AutoEnableOnSelect = false;
		public bool AutoEnableOnSelect
		{
			get
			{
				return this._AutoEnableOnSelect;
			}
			set
			{
				if (SetPropertyValue<bool>(ref this._AutoEnableOnSelect, value, () => this.AutoEnableOnSelect))
				{
					OnAutoEnableOnSelectChanged();
				}
			}
		}
		#endregion
		#region AutoDisableOnDeselect
		/// <summary>
		/// AutoDisableOnDeselect Gets or sets the AutoDisableOnDeselect.
		/// </summary>
		/// <value>The AutoDisableOnDeselect.</value>
		private bool _AutoDisableOnDeselect = false;
		public bool AutoDisableOnDeselect
		{
			get
			{
				return this._AutoDisableOnDeselect;
			}
			set
			{
				if (SetPropertyValue<bool>(ref this._AutoDisableOnDeselect, value, () => this.AutoDisableOnDeselect))
				{
					OnAutoDisableOnDeselectChanged();
				}
			}
		}

		#endregion

		#region DUTFieldVisibilityState

		/// <summary>
		/// Set only by the station-list constructor.
		/// </summary>
		private StationSelectionDUTFieldVisibilityState _DUTFieldVisibilityState;

		public StationSelectionDUTFieldVisibilityState DUTFieldVisibilityState
		{
			get
			{
				return this._DUTFieldVisibilityState;
			}
			set
			{
				SetPropertyValue(ref this._DUTFieldVisibilityState, value, () => this.DUTFieldVisibilityState);
			}
		}

		#endregion

		#endregion



		/// <summary>
		/// TestProgramAddTestQueueDUTViewModel
		/// </summary>
		/// <param name="uUTType">Type of the u UT.</param>
		public StationSelectionDUTViewModel(UUTType uUTType)
		{
			// StationInfos stays null in this mode. LoadStationConfig inside Initialize sets the
			// settings while isLoadingStationConfig is true, so the handlers that loop over
			// StationInfos do not run here.
			IsSpecifiedStation = true;
			this.uUTType = uUTType;
			Initialize();
		}

		/// <summary>
		/// TestProgramAddTestQueueStationViewModel
		/// </summary>
		/// <param name="uUTType">Type of the u UT.</param>
		public StationSelectionDUTViewModel(UUTType uUTType, ObservableCollection<StationSelectionInfo> stationInfos, StationSelectionDUTFieldVisibilityState fieldState)
		{
			IsSpecifiedStation = false;
			DUTFieldVisibilityState = fieldState;
			this.uUTType = uUTType;
			StationInfos = stationInfos;
			// FirstOrDefault returns null when no station is enabled. Neither CanConfirm nor
			// ConfirmSelect proceeds until a station is selected.
			if (StationInfos != null && StationInfos.Count > 0)
			{
				SelectedStationInfo = StationInfos.FirstOrDefault<StationSelectionInfo>(m => m.Enabled);
			}
			Initialize();
		}

		/// <summary>
		/// Initialize
		/// </summary>
		public void Initialize()
		{
			// Runs first so the three station settings hold their stored values before any command
			// exists.
			LoadStationConfig();

			// With no fixed type, the title has no suffix and the user picks the type in the
			// search panel. With a fixed type, the title becomes "<search title> - <type name>"
			// and the type selector is hidden.
			if (this.uUTType == null)
			{
				this.UUTSearchViewModel.UUTTypeVisibility = true;
				Title = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UUTSEARCH"); //"UUT搜索";
			}
			else
			{
				Title = string.Format("{0} - {1}", LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UUTSEARCH"), this.uUTType.Name);

				this.UUTSearchViewModel.ShowUUTType = false;
			}

			// Each command gated by a predicate is enabled only while its Can... property is true.
			OKCommand = new DelegateCommand(OK, () => CanSave);
			SingleSelectOKCommand = new DelegateCommand(SingleSelectOK, () => SingleSelectCanSave);
			CancelCommand = new DelegateCommand(Cancel);
			UUTSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(UUTSelectionChanged);
			OpenSearchFlyoutCommand = new DelegateCommand(OpenSearchFlyoutMethod);
			UUTSearchCommand = new DelegateCommand<string>((id) => Search(id));
			UUTResetSearchCommand = new DelegateCommand(ResetSearch);
			SelectCalStatusFilterCommand = new DelegateCommand<object>(SelectCalStatusFilter);
			SearchNoCommand = new DelegateCommand(SearchNo);
			OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);
			ConfirmSelectCommand = new DelegateCommand(ConfirmSelect, () => CanConfirm);
			OpenSettingPanelCommand = new DelegateCommand(OpenSettingPanel);
			LoadedWindowCommand = new DelegateCommand(Window_Loaded);
			DeleteDUTCommand = new DelegateCommand<object>(DeleteDUT);
			StationStateChangedCommand = new DelegateCommand<object>(StationStateChanged);

			HelpCommand = new DelegateCommand(Help);

			// The default paging target is the number search, because Window_Loaded starts with
			// SearchNo.
			PagingRefreshCommand = SearchNoCommand;

			// Restores the last used number field. Example: an INI QueryField of "3" picks the
			// entry whose SubTypeID is 3 if it is still in NoList. A missing or non-numeric value,
			// or one no longer listed, falls back to NoList[0]. If NoList is empty, NoSelectedItem
			// stays null.
			NoList = GetAvailableNoList();
			string queryField = INIFile.ReadINIValue(StationConfigFilePath, "DUTSelection", "QueryField");
			if (NoList != null && NoList.Count > 0)
			{
				int queryFieldID;
				if (!string.IsNullOrEmpty(queryField) && int.TryParse(queryField, out queryFieldID))
				{
					this.NoSelectedItem = this.NoList.FirstOrDefault(n => n.SubTypeID == queryFieldID);
				}

				if (this.NoSelectedItem == null)
					this.NoSelectedItem = this.NoList[0];
			}

			// Compares the product's company setting with one specific enum value.
			IsShowServiceCondition = (ACalProductInfo.Company == CompanyName.ServiceSpecific);
			InitializeCalStatusFilterList();
			// Only sets default criteria and does not query. The first data load comes from
			// Window_Loaded.
			ResetSearch();
		}

		private List<ScannerDataSubType> GetAvailableNoList()
		{
			// Starts from the full DUT scanner text subtype list. DUTNo, ReserveNoOne and
			// ReserveNoTwo are each dropped only when their global setting is not in use; every
			// other subtype passes all three filters.
			return ScannerDataSubType.GetDUTScannerTextSubTypeList().Where(t => { return t != ScannerDataSubType.DUTNo || GlobalParam.Instance.DUTNoSetting.IsUsing; }).Where(t => { return t != ScannerDataSubType.ReserveNoOne || GlobalParam.Instance.ReserveNoOneSetting.IsUsing; }).Where(t => { return t != ScannerDataSubType.ReserveNoTwo || GlobalParam.Instance.ReserveNoTwoSetting.IsUsing; }).ToList();
		}

		private void InitializeCalStatusFilterList()
		{
			// Two options use the real status IDs, and the other two use -1 and -2. The value -1
			// also matches what the queries send when no filter is selected.
			this.CalStatusFilterList = new ObservableCollection<UUTCalStatusFilterOption>
			{
				new UUTCalStatusFilterOption(-1, LanguageHelper.Instance.GetString("LANG_COMMON_ALL")),
				new UUTCalStatusFilterOption(UUTCalStatus.Pending.ID, UUTCalStatus.Pending.Name),
				new UUTCalStatusFilterOption(UUTCalStatus.InCalibration.ID, UUTCalStatus.InCalibration.Name),
				new UUTCalStatusFilterOption(-2, LanguageHelper.Instance.GetString("LANG_DOMAIN_UUTCALSTATUS_FINISHED"))
			};
			// Writes the field and not the property, so no search is triggered before the commands
			// and the rest of Initialize are ready. Pending is the starting filter.
			this._SelectedCalStatusFilter = this.CalStatusFilterList.FirstOrDefault(t => t.ID == UUTCalStatus.Pending.ID);

			UpdateSelectedCalStatusFilterOptions();
		}

		private void SelectCalStatusFilter(object filter)
		{
			// Command parameters that are not filter options are ignored.
			UUTCalStatusFilterOption selectedFilter = filter as UUTCalStatusFilterOption;
			if (selectedFilter != null)
			{
				this.SelectedCalStatusFilter = selectedFilter;
			}
		}

		private void UpdateSelectedCalStatusFilterOptions()
		{
			if (this.CalStatusFilterList == null)
			{
				return;
			}
			// A null selection maps to -1, so the option with ID -1 is flagged selected and all
			// the others are cleared.
			int selectedID = this.SelectedCalStatusFilter == null ? -1 : this.SelectedCalStatusFilter.ID;
			foreach (UUTCalStatusFilterOption option in this.CalStatusFilterList)
			{
				option.IsSelected = option.ID == selectedID;
			}
		}

		/// <summary>
		/// The first load is a number search with the current field and value, and then the Pending
		/// tip is shown.
		/// </summary>
		private void Window_Loaded()
		{
			SearchNo();
			ShowPendingFilterTip();
		}

		private void ShowPendingFilterTip()
		{
			// The tip is shown only while the Pending filter is active.
			if (this.SelectedCalStatusFilter == null || this.SelectedCalStatusFilter.ID != UUTCalStatus.Pending.ID)
			{
				return;
			}
			this.IsShowPendingFilterTip = true;
			if (this._PendingFilterTipTimer == null)
			{
				this._PendingFilterTipTimer = new DispatcherTimer();
				this._PendingFilterTipTimer.Interval = TimeSpan.FromSeconds(5);
				this._PendingFilterTipTimer.Tick += PendingFilterTipTimer_Tick;
			}
			// Stop before Start restarts the five-second countdown, so repeated calls extend the
			// time the tip stays visible.
			this._PendingFilterTipTimer.Stop();
			this._PendingFilterTipTimer.Start();
		}

		private void PendingFilterTipTimer_Tick(object sender, EventArgs e)
		{
			HidePendingFilterTip();
		}

		/// <summary>
		/// Called by the timer tick and by every filter change. It stops the timer, so a hidden tip
		/// does not fire again.
		/// </summary>
		private void HidePendingFilterTip()
		{
			if (this._PendingFilterTipTimer != null)
			{
				this._PendingFilterTipTimer.Stop();
			}
			this.IsShowPendingFilterTip = false;
		}

		#region MethodCollection
		#region InstanceMethod
		/// <summary>
		/// When AutoDisableOnDeselect is on, enabled stations without a unit are disabled first, so
		/// they drop out of the duplicate check that follows. The check then groups enabled
		/// stations by unit ID and keeps the groups that hold more than one station.
		/// </summary>
		void OK()
		{
			//檢查唯一性
			if (this.AutoDisableOnDeselect)
			{
				foreach (StationSelectionInfo station in this.StationInfos)
				{
					if (station.Enabled && station.UUTInfo == null)
					{
						station.Enabled = false;
					}
				}
			}
			// Example: stations A and B are both enabled and hold unit ID X, and C holds Y. This
			// gives one group, {A, B}, and C is not reported.
			List<IGrouping<string, StationSelectionInfo>> groups = (from s in this.StationInfos
										 where s.Enabled && s.UUTInfo != null
										 group s by s.UUTInfo.UUTID into g
										 where g.Count() > 1
										 select g).ToList<IGrouping<string, StationSelectionInfo>>();
			if (groups.Count > 0)
			{
				// Each duplicate group becomes one line of comma-separated station names inside
				// the question text.
				string msg = string.Join(Environment.NewLine, (from g in groups
															   select string.Join(", ", from s in g
																						select s.Name)));
				MessageBoxResult result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}{1}{2}{3}{4}", LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_STATION_UUT_UNIQUENESS_CHECK_FAIL"), Environment.NewLine, msg, Environment.NewLine, LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DO_YOU_WANT_TO_CONTINUE")), MessageBoxResult.No);
				// The default answer is No, which leaves the dialog open. Any other answer
				// continues to the close request despite the duplicates.
				if (result == MessageBoxResult.No)
				{
					return;
				}
			}

			// True signals acceptance. The stations already carry their assigned units.
			this.RaiseCloseRequest(true);
		}

		void SingleSelectOK()
		{
			ObservableCollection<UUTBaseInfo> infos = new ObservableCollection<UUTBaseInfo>();
			
			// Converts the grid multi-selection into unit records through the DAO, then into
			// UUTBaseInfo. Conversions that return null are dropped, and if none remain the dialog
			// stays open.
			List<UUT> uutList = UUTViewDAO.GetUUTByUUTView(this.UUTSelectedItems).ToList();
			foreach (UUT uut in uutList)
			{
				UUTBaseInfo uutInfo = UUTBaseInfo.CreateInstance(uut);
				if (uutInfo != null)
				{
					infos.Add(uutInfo);
				}
			}
			if (infos.Count > 0)
			{
				this.SelectedTodoUUTList = infos;
				this.RaiseCloseRequest(true);
			}
		}

		/// <summary>
		/// Assigns the selected units to stations starting at SelectedStationInfo. The dialog stays
		/// open afterwards.
		/// </summary>
		private void ConfirmSelect()
		{
			if (this.SelectedStationInfo == null)
				return;
			ObservableCollection<UUTBaseInfo> infos = new ObservableCollection<UUTBaseInfo>();
			
			List<UUT> uutList = UUTViewDAO.GetUUTByUUTView(this.UUTSelectedItems).ToList();
			foreach (UUT uut in uutList)
			{
				UUTBaseInfo uutInfo = UUTBaseInfo.CreateInstance(uut);
				if (uutInfo != null)
				{
					infos.Add(uutInfo);
				}
			}
			if (infos.Count > 0)
			{
				// Stops if the selected station is not part of StationInfos.
				int startIndex = this.StationInfos.IndexOf(this.SelectedStationInfo);
				if (startIndex == -1)
					return;
				if (this.AllowSelectDisabled)
				{
					// Disabled stations are filled too, so units go to consecutive stations.
					// Example: 5 stations, start index 3 and 4 units give min(4, 5 - 3) = 2, so
					// stations 3 and 4 get units 0 and 1, and the other two units are not placed.
					int maxLoopCount = Math.Min(infos.Count, this.StationInfos.Count - startIndex);
					for (int i = 0; i < maxLoopCount; i++)
					{
						StationSelectionInfo station = this.StationInfos[startIndex + i];
						station.UUTInfo = infos[i];
						// With AutoEnableOnSelect, a disabled station that receives a unit is
						// switched on.
						if (AutoEnableOnSelect && !station.Enabled)
						{
							station.Enabled = true;
						}
					}
				}
				else
				{
					// Disabled stations are skipped and keep whatever they held. Example: from the
					// start the stations are enabled, disabled, enabled, and there are 2 units;
					// units 0 and 1 go to the first and third. The loop ends when the units or the
					// stations run out.
					for (int i = 0, uutIndex = 0; i < this.StationInfos.Count - startIndex && uutIndex < infos.Count; i++)
					{
						StationSelectionInfo station = this.StationInfos[startIndex + i];
						if (station.Enabled)
						{
							station.UUTInfo = infos[uutIndex++];
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the multi-selection from the DataGrid that raised the event. Items that are not
		/// UUTView become null entries.
		/// </summary>
		void UUTSelectionChanged(SelectionChangedEventArgs e)
		{
			UUTSelectedItems = new ObservableCollection<UUTView>();
			for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
			{
				UUTSelectedItems.Add((e.Source as DataGrid).SelectedItems[i] as UUTView);
			}
		}

		/// <summary>
		/// False signals the dialog was dismissed. Stations keep any units already assigned through
		/// ConfirmSelect.
		/// </summary>
		void Cancel()
		{
			this.RaiseCloseRequest(false);
		}

		/// <summary>
		/// A background thread waits 400 ms, then posts the query to the dispatcher, so the query
		/// and the collection updates run on the UI thread. IsWaittingStatus covers the wait and is
		/// cleared by the inner finally or by the outer catch.
		/// </summary>
		void SearchNo()
		{
			Thread thread = new Thread(() =>
			{
				try
				{
					IsWaittingStatus = true;
					Thread.Sleep(400); //wait for queryText value update
					DispatcherBeginInvoke(() =>
					{
						try
						{
						UUTView uutView = new UUTView() { IsTemplate = false };
						UUTList = new ObservableCollection<UUTView>();
						// Queries with the paging state, the chosen number field and value, the
						// fixed type, a non-template UUTView and the status filter ID, where -1
						// stands for no filter.
						UUTList = UUTViewDAO.GetData(PagingInfo, NoSelectedItem, NoValue, uUTType, uutView, this.SelectedCalStatusFilter == null ? -1 : this.SelectedCalStatusFilter.ID);
						if (UUTList != null && UUTList.Count > 0)
						{
							UUTSelectedItem = UUTList[0];
						}
						else
							UUTSelectedItem = null;

						UUTSelectedItems = new ObservableCollection<UUTView> { UUTSelectedItem };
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
				}
				catch (Exception ex)
				{
					IsWaittingStatus = false;
					ExceptionHelper.HandleException(ex);
				}
			});
			thread.IsBackground = true;
			// Applied before Start, so it takes effect for the whole thread body.
			LanguageHelper.Instance.SetNonUIThreadCulture(thread);
			thread.Start();
			// Set as soon as the thread starts, before the query has finished.
			PagingRefreshCommand = SearchNoCommand;
		}

		/// <summary>
		/// Saves the number field for the next session, disposes the view model and never blocks
		/// the close.
		/// </summary>
		protected virtual void OnClosingWindow(System.ComponentModel.CancelEventArgs e)
		{
			if (this.NoSelectedItem != null)
				INIFile.WriteINIValue(StationConfigFilePath, "DUTSelection", "QueryField", this.NoSelectedItem.SubTypeID.ToString());

			Dispose();

			e.Cancel = false;
		}

		/// <summary>
		/// Toggles the panel, and prepares the search view model only when the panel opens.
		/// </summary>
		public void OpenSearchFlyoutMethod()
		{
			OpenSearchFlyout = !OpenSearchFlyout;
			if (OpenSearchFlyout)
			{
				this.UUTSearchViewModel.OpenSearchFlyoutMethod();
			}
		}

		/// <summary>
		/// Wrapper used by the filter setter; it handles exceptions here. The overload called from
		/// UUTSearchCommand has no catch of its own.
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

		public void Search(string selectedID)
		{
			string unitLow = string.Empty;
			string unitUp = string.Empty;
			// A unit range string is built only when a unit is chosen and both bounds are set;
			// otherwise both strings are empty. Example: low 0, up 10 and unit kPa give
			// "(0~10)kPa" and "(10~0)kPa", so both orderings are passed.
			if (!string.IsNullOrEmpty(UUTSearchViewModel.UnitSelectedItem) && UUTSearchViewModel.RangeLow != null && UUTSearchViewModel.RangeUp != null)
			{
				unitLow = string.Format("({0}~{1}){2}", UUTSearchViewModel.RangeLow, UUTSearchViewModel.RangeUp, UUTSearchViewModel.UnitSelectedItem);
				unitUp = string.Format("({0}~{1}){2}", UUTSearchViewModel.RangeUp, UUTSearchViewModel.RangeLow, UUTSearchViewModel.UnitSelectedItem);
			}

			// A fixed type overrides whatever the search panel holds.
			if (this.uUTType != null)
				this.UUTSearchViewModel.UUTTypeSelectedItem = this.uUTType;

			// The lower date is cut to midnight. The upper date is moved to midnight of the
			// following day, so records from the whole chosen end day fall inside the range.
			// Example: an end date at 15:30 becomes 00:00 of the next day.
			UUTList = UUTViewDAO.GetDataByCondition(PagingInfo, UUTSearchViewModel.DateSelectedIndex, UUTSearchViewModel.UUTTypeSelectedItem,
				UUTSearchViewModel.CustomerText, UUTSearchViewModel.Name, UUTSearchViewModel.Model, UUTSearchViewModel.FactoryNo,
				UUTSearchViewModel.SampleNo, UUTSearchViewModel.ConsignationNo, UUTSearchViewModel.ReserveNoOne, UUTSearchViewModel.ReserveNoTwo, unitLow,
				unitUp, UUTSearchViewModel.Operator, UUTSearchViewModel.DatePickerLow.Date, UUTSearchViewModel.DatePickerTop.AddDays(1).Date, UUTSearchViewModel.IsOverdue,
				UUTSearchViewModel.IsNullDueDate, UUTSearchViewModel.CycleCalSelectedIndex, UUTSearchViewModel.InstallLocation, UUTSearchViewModel.IsTemplate,
				UUTSearchViewModel.Manufacturer, UUTSearchViewModel.ConnectionType, UUTSearchViewModel.OtherInformation, UUTSearchViewModel.DUTNo, this.SelectedCalStatusFilter == null ? -1 : this.SelectedCalStatusFilter.ID);
			// The category filter runs as a second step on the query result.
			UUTList = UUTViewDAO.FilterByUUTCategory(UUTList, this.UUTSearchViewModel.UUTCategoryList);

			if (UUTList != null && UUTList.Count > 0)
			{
				UUTView selectedUUT = null;
				// The parameter from UUTSearchCommand keeps that unit selected if it is still in
				// the result; otherwise the first row is selected.
				if (!string.IsNullOrEmpty(selectedID))
					selectedUUT = UUTList.FirstOrDefault<UUTView>(t => t.UUTID == selectedID);
				UUTSelectedItem = (selectedUUT == null) ? UUTList[0] : selectedUUT;
			}
			else
				UUTSelectedItem = null;

			UUTSelectedItems = new ObservableCollection<UUTView> { UUTSelectedItem };
			// Later paging reruns this condition search.
			PagingRefreshCommand = UUTSearchCommand;
		}

		public void ResetSearch()
		{
			// Resets the criteria, then sets the default range: the last six months up to now,
			// with the first date option selected.
			UUTSearchViewModel.ResetSearchCondition();
			UUTSearchViewModel.DateSelectedIndex = 0;
			UUTSearchViewModel.DatePickerTop = DateTime.Now;
			UUTSearchViewModel.DatePickerLow = DateTime.Now.AddMonths(-6);
		}

		#region BarCode
		/// <summary>
		/// BarCode
		/// </summary>
		/// <param name="barCodeMsg"></param>
		[MessageMediatorTarget("MODULE_BARCODE")]
		public void BarCode(BarCodeMessage barCodeMsg)
		{
			// Handled on the dispatcher. A scan is ignored unless the active view key matches and
			// the scan type is UUT or CalibrationRecord. The type is then rewritten to UUT, which
			// changes the message data object itself, before the lookup.
			DispatcherBeginInvoke(() =>
			{
				try
				{
					//首页用途，则暂时不处理
					if (ModuleManager.Instance.CurrentModuleActivatedViewKey != "Cal2UI_TestProgram_AddUUTTestQueueView")
						return;

					BarCodeData data = barCodeMsg.Message as BarCodeData;
					if (data.ScannerDataType != ScannerDataType.UUT && data.ScannerDataType != ScannerDataType.CalibrationRecord)
					{
						return;
					}
					data.ScannerDataType = ScannerDataType.UUT;
					ObservableCollection<UUTView> uutCollect = UUTViewDAO.GetUUTByBarcodeData(PagingInfo, data, this.uUTType);
					// When nothing matches, the selection is cleared and a warning is shown, but
					// the current list is kept.
					if (uutCollect == null || uutCollect.Count == 0)
					{
						this.UUTSelectedItem = null;
						ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE"));
						return;
					}
					// The first match is selected before the list is replaced with the sequenced
					// collection.
					UUTSelectedItem = uutCollect.FirstOrDefault();
					UUTList = Core.Services.SequencingService.SetCollectionSequence(uutCollect);
				}
				catch (Exception ex)
				{
					ExceptionHelper.HandleException(ex);
				}
			});
		}
		#endregion

		/// <summary>
		/// Points at SearchNoCommand or UUTSearchCommand, whichever ran last, so the pager repeats
		/// the same kind of query.
		/// </summary>
		private IDelegateCommand _PagingRefreshCommand;
		public IDelegateCommand PagingRefreshCommand
		{
			get
			{
				return _PagingRefreshCommand;
			}
			set
			{
				SetPropertyValue(ref this._PagingRefreshCommand, value, () => this.PagingRefreshCommand);
			}
		}

		private void OpenSettingPanel()
		{
			IsOpenSettingPanel = !IsOpenSettingPanel;
		}

		/// <summary>
		/// Clears only the unit; the station's Enabled state is unchanged.
		/// </summary>
		private void DeleteDUT(object station)
		{
			if (station is StationSelectionInfo)
			{
				(station as StationSelectionInfo).UUTInfo = null;
			}
		}

		/// <summary>
		/// Set by LoadStationConfig, so the setting handlers skip station edits and INI writes
		/// while stored values are applied.
		/// </summary>
		private bool isLoadingStationConfig = false;

		private void OnAllowSelectDisabledChanged()
		{
			if (!isLoadingStationConfig)
			{
				// Turning this off clears the units from every disabled station and moves the
				// selection to the first enabled station, or to null if none is enabled.
				if (!this.AllowSelectDisabled)
				{
					foreach (StationSelectionInfo station in this.StationInfos)
					{
						if (!station.Enabled)
						{
							station.UUTInfo = null;
						}
					}
					this.SelectedStationInfo = this.StationInfos.FirstOrDefault<StationSelectionInfo>(m => m.Enabled);
				}

				// Stored as "1" or "0", matching the parsing in LoadStationConfig.
				INIFile.WriteINIValue(this.StationConfigFilePath, "DUTSelection", "AllowSelectDisabled", this.AllowSelectDisabled ? "1" : "0");
			}

			
		}
		private void OnAutoEnableOnSelectChanged()
		{
			if (!isLoadingStationConfig)
			{
				// Turning the option on while disabled stations are allowed enables each disabled
				// station that already holds a unit. Turning it off changes no station.
				if (this.AllowSelectDisabled && this.AutoEnableOnSelect)
				{
					foreach (StationSelectionInfo station in this.StationInfos)
					{
						if (!station.Enabled && station.UUTInfo != null)
						{
							station.Enabled = true;
						}
					}
				}

				INIFile.WriteINIValue(this.StationConfigFilePath, "DUTSelection", "AutoEnableOnSelect", this.AutoEnableOnSelect ? "1" : "0");
			}
		}

		private void OnAutoDisableOnDeselectChanged()
		{
			if (!isLoadingStationConfig)
			{
				// Only persisted here. The setting takes effect in OK.
				INIFile.WriteINIValue(this.StationConfigFilePath, "DUTSelection", "AutoDisableOnDeselect", this.AutoDisableOnDeselect ? "1" : "0");
			}
		}

		private void LoadStationConfig()
		{
			isLoadingStationConfig = true;

			// AllowSelectDisabled is true unless the stored value is exactly "0", so a missing key
			// gives true. The other two are true only for "1", so a missing key gives false.
			this.AllowSelectDisabled = INIFile.ReadINIValue(StationConfigFilePath, "DUTSelection", "AllowSelectDisabled") != "0";
			this.AutoEnableOnSelect = INIFile.ReadINIValue(StationConfigFilePath, "DUTSelection", "AutoEnableOnSelect") == "1";
			this.AutoDisableOnDeselect = INIFile.ReadINIValue(StationConfigFilePath, "DUTSelection", "AutoDisableOnDeselect") == "1";

			isLoadingStationConfig = false;
		}

		private void StationStateChanged(object obj)
		{
			StationSelectionInfo station = obj as StationSelectionInfo;
			if (station != null)
			{
				// A station switched off while disabled stations are not allowed loses its unit
				// immediately.
				if (!this.AllowSelectDisabled && !station.Enabled)
				{
					station.UUTInfo = null;
				}
			}

			// && binds tighter than ||. The selection moves to the first enabled station when
			// there is none, or when disabled stations are not allowed and the selected one is
			// disabled.
			if (this.SelectedStationInfo == null || !this.AllowSelectDisabled && !this.SelectedStationInfo.Enabled)
			{
				this.SelectedStationInfo = this.StationInfos.FirstOrDefault<StationSelectionInfo>(m => m.Enabled);
			}
		}

		private void Help()
		{
			// Toggles the help panel.
			IsShowHelp = !IsShowHelp;
		}
		#endregion
		#endregion
	}
}
