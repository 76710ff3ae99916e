/*
 * Lets the user search lab devices held on an external platform by name, factory number and model,
 * page through the results and pick one or more of them. QueryCommand starts QueryDataAsync on a
 * background task. IsXCal decides whether that query goes to the LIMS API service or to the user
 * plugin helper. Both paths fill LabDeviceList, update the shared PagingInfo and number the rows.
 * The constructor wires the paging control's refresh to the same query, LoadedCommand runs the
 * first load, and ConfirmCommand closes the dialog with a true result once SelectedLabDevice is
 * set.
 */
using Cal2.DataAccess;
using Cal2.DomainModel.TestConfiguration;
using Cal2.UserPlugin;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using CalroLix;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using ACalAPIService.DtoConverters.References;
using System.Threading.Tasks;
using BrasaVo.Common.Models;
using MimeZo.Services;
using MimeZo.Dto.Account;
namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    using QueryPagingInfo = BrasaVo.Common.Models.QueryPagingInfo;
    using UserPluginHelper = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper;
    public class QueryLabDeviceFromPlatformViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        /// <summary>
        /// Filled by MEF composition; it stays null until the container satisfies the import.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        #region properties
        private string _title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_QUERYREFERENCESFROMPLATFORM");
        public string Title
        {
            get { return _title; }
            set
            {
                SetPropertyValue(ref _title, value, () => Title);
            }
        }

        private string _queryDeviceName;
        public string QueryDeviceName
        {
            get { return _queryDeviceName; }
            set
            {
                SetPropertyValue(ref _queryDeviceName, value, () => QueryDeviceName);
            }
        }

        private string _queryFactoryNo;
        public string QueryFactoryNo
        {
            get { return _queryFactoryNo; }
            set
            {
                SetPropertyValue(ref _queryFactoryNo, value, () => QueryFactoryNo);
            }
        }

        private string _queryModel;

        public string QueryModel
        {
            get { return _queryModel; }
            set { SetPropertyValue(ref _queryModel, value, () => QueryModel); }
        }

        /// <summary>
        /// Starts as an empty collection so the grid has something to bind to before the first
        /// query. Each successful query replaces the whole collection rather than editing it.
        /// </summary>
        private ObservableCollection<LabDevice> _LabDeviceList = new ObservableCollection<LabDevice>();
        public ObservableCollection<LabDevice> LabDeviceList
        {
            get { return _LabDeviceList; }
            set
            {
                SetPropertyValue(ref _LabDeviceList, value, () => LabDeviceList);
            }
        }

        LabDevice _SelectedLabDevice;
        public LabDevice SelectedLabDevice
        {
            get { return _SelectedLabDevice; }
            set { SetPropertyValue(ref _SelectedLabDevice, value, () => SelectedLabDevice); }
        }
        /// <summary>
        /// Holds the grid's multi-selection, which SelectionChangedCommand rebuilds on every
        /// change. SelectedLabDevice tracks only the single current item.
        /// </summary>
        ObservableCollection<LabDevice> _SelectedLabDeviceList = new ObservableCollection<LabDevice>();
        public ObservableCollection<LabDevice> SelectedLabDeviceList
        {
            get { return _SelectedLabDeviceList; }
            set { SetPropertyValue(ref _SelectedLabDeviceList, value, () => SelectedLabDeviceList); }
        }

        private bool _IsLoading = false;
        /// <summary>
        /// Raises the change notification on every assignment, even when the value is unchanged, so
        /// the busy state is announced both at the start and at the end of each query.
        /// </summary>
        public bool IsLoading
        {
            get { return _IsLoading; }
            set
            {
                _IsLoading = value;
                RaisePropertyChanged("IsLoading");
            }
        }
        /// <summary>
        /// True when the installed software version is V4. QueryDataAsync then queries the LIMS API
        /// service instead of the user plugin.
        /// </summary>
        public bool IsXCal
        {
            get { return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == Dongles.Client.Interfaces.WelteNixwareVersion.V4; }
        }
        #endregion

        public QueryLabDeviceFromPlatformViewModel()
        {
            // Pointing the paging refresh at QueryCommand makes each page change rerun the same
            // search with the new page number.
            PagingRefreshCommand = QueryCommand;
        }

        #region commands
        public Windows.Interfaces.IDelegateCommand LoadedCommand
        {
            get
            {
                // Runs the first query when the view loads. It uses the stored paging settings and
                // search fields that have not been set yet.
                return new Windows.Mvvm.DelegateCommand(() =>
                {
                    QueryCommand.Execute(null);
                });
            }
        }
        public Windows.Interfaces.IDelegateCommand SelectionChangedCommand
        {
            get
            {
                return new Windows.Mvvm.DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(e =>
                {
                    // Copies every selected LabDevice from the DataGrid's selection, and OfType
                    // drops items of any other type. Setting Handled stops the event from bubbling
                    // up to parent controls.
                    var selectedList = ((DataGrid)e.Source).SelectedItems;
                    SelectedLabDeviceList = new ObservableCollection<LabDevice>(selectedList.OfType<LabDevice>());
                    e.Handled = true;
                });
            }
        }
        public Windows.Interfaces.IDelegateCommand QueryCommand
        {
            get
            {
                // Each access builds a new command. Executing it starts QueryDataAsync on a
                // thread-pool task and returns before the query finishes.
                return new Windows.Mvvm.DelegateCommand(() =>
                {
                    Task.Factory.StartNew(QueryDataAsync);
                });
            }
        }

        /// <summary>
        /// Builds the query from the three search fields and the current page, then calls one of
        /// two back ends. On success it replaces LabDeviceList and updates the total item count.
        /// Exceptions go to ExceptionHelper, and the finally block clears IsLoading on every path,
        /// including the early return.
        /// </summary>
        private void QueryDataAsync()
        {
            try
            {
                IsLoading = true;
                if (IsXCal)
                {
                    // LIMS path: the page number and page size are taken straight from PagingInfo.
                    Param_Lims_GetMeteringStandardInstruments param = new Param_Lims_GetMeteringStandardInstruments();
                    param.InstrumentationName = this.QueryDeviceName;
                    param.ManufacturingCode = this.QueryFactoryNo;
                    param.Model = this.QueryModel;
                    param.PageNum = this.PagingInfo.QueryPageNumber;
                    param.PageSize = this.PagingInfo.ItemsCountPerPage;
                    var apiService = LimsPlatform.Default.LimsApiService;
                    var result = apiService.GetMeteringStandardInstruments(param);
                    if (result.Status == LimsResultStatus.OK)
                    {
                        // Each returned info wraps a StandardInstrument DTO, and only those DTOs
                        // are converted into LabDevice objects.
                        var dtos = result.ACalLabDeviceInfos.Select(i => i.StandardInstrument).ToList();
                    
                        List<LabDevice> list = ReferenceDtoConverter.GetLabDeviceList(dtos);
                        LabDeviceList = new ObservableCollection<LabDevice>(list);
                        // The server's total sets the item count, and SetPageNumber then reapplies
                        // the requested page to the paging state.
                        PagingInfo.ItemsCount = (int)result.PagingInfo?.ItemsCount;
                        PagingInfo.SetPageNumber(PagingInfo.QueryPageNumber);
                        // Row numbers continue across pages because the first row gets SkipCount +
                        // 1. For example, with a SkipCount of 40 the rows are numbered from 41.
                        LabDeviceList.SetSequence(PagingInfo?.SkipCount + 1, 1, 0, int.MaxValue);
                    }
                    else
                    {
                        // On a non-OK status the list keeps its previous content and the server's
                        // message is shown.
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NOQUERYRESULTS"), result.Message);
                    }
                }
                else
                {
                    // Plugin path: the same search fields and paging values are wrapped in a query
                    // condition for UserPluginHelper.GetLabDevice.
                    BrasaVo.Common.Models.ACalLabDeviceInfo queryInfo = new BrasaVo.Common.Models.ACalLabDeviceInfo()
                    {
                        DeviceName = this.QueryDeviceName,
                        DeviceNo = this.QueryFactoryNo,
                        Model = this.QueryModel
                    };
                    QueryPagingInfo pagingInfo = new QueryPagingInfo()
                    {
                        QueryPageNumber = this.PagingInfo.QueryPageNumber,
                        ItemsCountPerPage = this.PagingInfo.ItemsCountPerPage
                    };
                    ACalLabDeviceQueryCondition condition = new ACalLabDeviceQueryCondition()
                    {
                        ACalLabDeviceInfo = queryInfo,
                        PagingInfo = pagingInfo
                    };
                    var response = UserPluginHelper.GetLabDevice(condition);
                    // Success needs a response, its IsSuccess flag and a non-null list. Anything
                    // else falls through to the error branch.
                    if (response != null && response.IsSuccess && response.LabDeviceList != null)
                    {
                        ObservableCollection<LabDevice> labDevices = new ObservableCollection<LabDevice>(response.LabDeviceList);
                        // An empty page shows a three-second info notice and returns before
                        // LabDeviceList or the paging totals change; the finally block still
                        // clears IsLoading.
                        if (labDevices == null || labDevices.Count == 0)
                        {
                            ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NOQUERYRESULTS"), 3);
                            return;
                        }
                        LabDeviceList = labDevices;
                        PagingInfo.ItemsCount = (int)response.PagingInfo?.ItemsCount;
                        PagingInfo.SetPageNumber(PagingInfo.QueryPageNumber);
                        LabDeviceList.SetSequence(PagingInfo?.SkipCount + 1, 1, 0, int.MaxValue);
                    }
                    else
                    {
                        // Shows the plugin's own error message if it has one. When there is no
                        // response or the message is empty, a generic unknown-error text is shown
                        // instead.
                        if (response != null && !string.IsNullOrEmpty(response.ErrorMsg))
                        {
                            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NOQUERYRESULTS"), response.ErrorMsg);
                        }
                        else
                        {
                            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NOQUERYRESULTS"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_UNKNOWNERROR"));
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }
        public Windows.Interfaces.IDelegateCommand ConfirmCommand
        {
            get
            {
                // Closes the dialog with a true result only when a device is selected. The
                // can-execute check mirrors that condition, so the command is disabled otherwise.
                return new Windows.Mvvm.DelegateCommand(() =>
                {
                    if (SelectedLabDevice != null)
                    {
                        RaiseCloseRequest(true);
                    }
                }, () => SelectedLabDevice != null);
            }
        }
        #endregion
        #region data paging

        Windows.Interfaces.IDelegateCommand _PagingRefreshCommand;
        public Windows.Interfaces.IDelegateCommand PagingRefreshCommand
        {
            get { return _PagingRefreshCommand; }
            set
            {
                SetPropertyValue(ref _PagingRefreshCommand, value, () => PagingRefreshCommand);
            }
        }
        object _PagingRefreshCommandParameter;
        public object PagingRefreshCommandParameter
        {
            get { return _PagingRefreshCommandParameter; }
            set
            {
                SetPropertyValue(ref _PagingRefreshCommandParameter, value, () => PagingRefreshCommandParameter);
            }
        }

        PagingConfig _PagingInfo;
        public PagingConfig PagingInfo
        {
            get
            {
                // Loaded lazily: a key is generated from this property's expression, and the
                // stored config for that key is fetched once and cached in the field.
                if (_PagingInfo == null)
                {
                    string key = PagingConfigManager.Instance.GeneratePagingConfigKey(() => PagingInfo);
                    _PagingInfo = PagingConfigManager.Instance.GetPagingConfig(key);
                }
                return _PagingInfo;
            }
            set
            {
                SetPropertyValue(ref _PagingInfo, value, () => PagingInfo);
            }
        }

        #endregion
    }
}
