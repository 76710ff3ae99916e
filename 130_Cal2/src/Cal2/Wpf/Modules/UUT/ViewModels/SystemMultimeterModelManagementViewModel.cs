/*
 * Lets the user browse template multimeter models kept in a standalone model database file, mark
 * chosen ones for import, and fetch a newer copy of that file. The constructor wires the commands,
 * starts a background version check and runs a first search. Search runs on a worker thread,
 * queries GetMultimeterModelByCondition with the paging info and the fixed type id, and hands the
 * result to UUTList on the dispatcher. InitialModelVersion compares the version in a local INI
 * file with the one an HTTP service reports and sets IsShowUpdateVersion. UpdateModel later uses
 * the stored CloudVersion and DownloadUrl to overwrite the model file and record the new version.
 */
using Cal2.Wpf.ModuleBase;
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Newtonsoft.Json;
using System.IO;
using System.Net.Http;
using Cal2.DomainModel;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.DataAccess;
using Cal2.Core.Services;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// ImportModel closes this view with true after flagging the chosen rows, and with false when
    /// nothing is selected.
    /// </summary>
    public class SystemMultimeterModelManagementViewModel : ModuleViewModel
    {
        #region Constructors
        /// <summary>
        /// uutTypeID decides which UUT type's templates every search returns; it is stored before
        /// ResetSearch and Search so the first query already filters on it.
        /// </summary>
        public SystemMultimeterModelManagementViewModel(int uutTypeID)
        {
            UUTTypeId = uutTypeID;
            SearchCommand = new DelegateCommand(Search);
            ResetSearchCommand = new DelegateCommand(ResetSearch);
            UUTSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(UUTSelectionChanged);
            ImportModelCommand = new DelegateCommand(ImportModel);
            UpdateModelCommand = new DelegateCommand(UpdateModel);
            // The paging control reruns the same search, so changing page reloads the list with
            // the current filters.
            PagingRefreshCommand = this.SearchCommand;
            // Started before the first search on its own thread, so a slow or unreachable version
            // service does not hold up loading the list.
            InitialModelVersion();
            ResetSearch();
            Search();
        }
        #endregion

        #region Services

        /// <summary>
        /// Filled in by MEF composition rather than by the constructor; it is used to show the
        /// progress dialog in DownloadModelFiles.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #endregion

        #region Commands

        public IDelegateCommand SearchCommand { get; private set; }

        public IDelegateCommand ResetSearchCommand { get; private set; }

        public IDelegateCommand UUTSelectionChangedCommand { get; private set; }

        public IDelegateCommand ImportModelCommand { get; private set; }

        public IDelegateCommand UpdateModelCommand { get; private set; }

        #endregion

        #region Properties
        private TreeViewNode _SelectedUUTTypeNode;
        public TreeViewNode SelectedUUTTypeNode
        {
            get { return _SelectedUUTTypeNode; }
            set
            {
                // SetPropertyValue returns false when the value is unchanged, so selecting the
                // same node again does not start another search.
                if (!SetPropertyValue(ref _SelectedUUTTypeNode, value, () => this.SelectedUUTTypeNode)) return;
                Search();
            }
        }

        private ObservableCollection<UUT> _UUTList;
        public ObservableCollection<UUT> UUTList
        {
            get { return _UUTList; }
            set { SetPropertyValue(ref _UUTList, value, "UUTList"); }
        }

        private UUT _UUTSelectedItem;
        public UUT UUTSelectedItem
        {
            get { return _UUTSelectedItem; }
            set { SetPropertyValue(ref _UUTSelectedItem, value, "UUTSelectedItem"); }
        }

        private ObservableCollection<UUT> _UUTSelectedItems;
        public ObservableCollection<UUT> UUTSelectedItems
        {
            get { return _UUTSelectedItems; }
            set { SetPropertyValue(ref _UUTSelectedItems, value, "UUTSelectedItems"); }
        }

        private ObservableCollection<UUT> _UUTs;
        public ObservableCollection<UUT> UUTs
        {
            get { return _UUTs; }
            set { SetPropertyValue(ref _UUTs, value, "UUTs"); }
        }

        private UUTSearchViewModel _UUTSearchViewModel = new UUTSearchViewModel();
        public UUTSearchViewModel UUTSearchViewModel
        {
            get { return _UUTSearchViewModel; }
            set { SetPropertyValue(ref _UUTSearchViewModel, value, "UUTSearchViewModel"); }
        }

        private bool _IsShowUpdateVersion = false;
        public bool IsShowUpdateVersion
        {
            get { return _IsShowUpdateVersion; }
            set { SetPropertyValue(ref _IsShowUpdateVersion, value, "IsShowUpdateVersion"); }
        }

        private string _CloudVersion;
        public string CloudVersion
        {
            get { return _CloudVersion; }
            set { SetPropertyValue(ref _CloudVersion, value, "CloudVersion"); }
        }

        private string _DownloadUrl;
        public string DownloadUrl
        {
            get { return _DownloadUrl; }
            set { SetPropertyValue(ref _DownloadUrl, value, "DownloadUrl"); }
        }

        /// <summary>
        /// True when at least one row is selected; false for a null or empty selection.
        /// </summary>
        public bool HasSelectItem
        {
            get { return this.UUTSelectedItems != null && this.UUTSelectedItems.Count > 0; }
        }

        /// <summary>
        /// Set by the constructor and passed to every query as the UUTTypeID filter.
        /// </summary>
        private int _UUTTypeId;
        public int UUTTypeId
        {
            get { return _UUTTypeId; }
            set { base.SetPropertyValue(ref this._UUTTypeId, value, () => this.UUTTypeId); }
        }
        #endregion

        #region Command Members

        private void UUTSelectionChanged(SelectionChangedEventArgs e)
        {
            // 更新界面选择项
            var Items = (e.Source as DataGrid).SelectedItems;
            // OfType keeps only UUT entries, and a new collection replaces the old one so the
            // binding sees the full multi-selection that ImportModel will use.
            UUTSelectedItems = new ObservableCollection<UUT>(Items.OfType<UUT>());
            var hasNotSupportUUT = UUTSelectedItems.Any(i => i.CurrentUUTType != null && !i.CurrentUUTType.SupportCalibration);
            // Marking the routed event handled stops it from reaching handlers further up the
            // tree.
            e.Handled = true;
        }

        /// <summary>
        /// Clears the text filters and the type selection and sets the display-digits filter back
        /// to Unkown; it does not search by itself, which is why the constructor calls Search next.
        /// </summary>
        private void ResetSearch()
        {
            UUTSearchViewModel.Manufacturer = UUTSearchViewModel.Model = UUTSearchViewModel.Name = String.Empty;
            UUTSearchViewModel.UUTTypeSelectedItem = null;
            UUTSearchViewModel.DisplayBitsType = DomainModel.Multimeter.DisplayBitsType.Unkown;
        }

        /// <summary>
        /// Sets the waiting indicator on the UI thread: true shows it, false hides it.
        /// </summary>
        private void MaskOperation(bool isMaskOrCancel)
        {
            DispatcherInvoke(() =>
                {
                    this.IsWaittingStatus = isMaskOrCancel;
                });
        }

        private void ImportModel()
        {
            // Each selected model is flagged as a DUT model before closing with true; with no
            // selection nothing is flagged.
            if (UUTSelectedItems != null && UUTSelectedItems.Count > 0)
            {
                foreach (var item in UUTSelectedItems)
                {
                    item.IsDutModel = true;
                }
                RaiseCloseRequest(true);
            }
            else
            {
                RaiseCloseRequest(false);
            }
        }

        private void UpdateModel()
        {
            DownloadModelFiles();
        }

        private void InitialModelVersion()
        {
            // Blocking .Result calls are used because this code runs on its own thread; any
            // failure is only logged and leaves IsShowUpdateVersion false.
            Thread canceledThread = new Thread(new ThreadStart(() =>
            {
                using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
                {
                    try
                    {
                        // Reads ModelVersion from the Version section of the local version INI
                        // file; if it is missing or not a valid version string, the check ends
                        // without calling the service.
                        var currentVersionStr = INIFile.ReadINIValue(Cal2FileSystem.Instance.USER_MULTIMETERMODEL_VERSION_PATH, "Version", "ModelVersion");
                        Version currentVersion;
                        if (!Version.TryParse(currentVersionStr, out currentVersion))
                        {
                            return;
                        }
                        string url = $"http://api.vendor.example/OTA/Resource/Version/Latest?code={"ACal-Model-Multimeter"}";
                        HttpResponseMessage response = client.GetAsync(url).Result;
                        response.EnsureSuccessStatusCode();
                        string responseBody = response.Content.ReadAsStringAsync().Result;
                        // The reply is read dynamically: code 0 means success, and content.version
                        // and content.downloadUrl carry the latest version and its file.
                        var result = JsonConvert.DeserializeObject<dynamic>(responseBody);
                        if (result != null && result.code == 0)
                        {
                            // Both values are stored even when no update is needed;
                            // DownloadModelFiles depends on DownloadUrl and CloudVersion having
                            // been set here.
                            CloudVersion = result.content.version;
                            DownloadUrl = result.content.downloadUrl;
                            Version cloudVersion;

                            if (!Version.TryParse(CloudVersion, out cloudVersion))
                            {
                                return;
                            }
                            // Version compares component by component, e.g. 1.2.10 is newer than
                            // 1.2.9, which a plain string comparison would get wrong.
                            if (currentVersion < cloudVersion)
                            {
                                IsShowUpdateVersion = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }));
            canceledThread.Start();
        }

        private void DownloadModelFiles()
        {
            var title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            var text = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_PROGRESS_UPGRADE");
            // Nothing is downloaded unless the user answers Yes.
            bool result = ACalMessageBox.ShowQuestion(title, text) == MessageBoxResult.Yes;
            if (result)
            {
                var title1 = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_ONLINE_UPGRADE");
                var text1 = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_PROGRESS_WORKING");
                // The thread is only created here; it is handed to ProgressViewModel unstarted.
                Thread canceledThread = new Thread(new ThreadStart(() =>
                {
                    try
                    {
                        var modelFilePath = Cal2FileSystem.Instance.USER_MULTIMETERMODEL_PATH;
                        // Polls once a second until the model file can be opened exclusively, so
                        // the write below does not fail while another handle, such as a running
                        // search, holds it.
                        while (IsFileLocked(modelFilePath))
                        {
                            Thread.Sleep(1000);
                        }
                        using (HttpClient client = new HttpClient())
                        {
                            var data = client.GetByteArrayAsync(DownloadUrl).Result;
                            // The file is fully written before the INI version is updated, so a
                            // failed download keeps the old version number.
                            File.WriteAllBytes(modelFilePath, data);
                            INIFile.WriteINIValue(Cal2FileSystem.Instance.USER_MULTIMETERMODEL_VERSION_PATH, "Version", "ModelVersion", CloudVersion);
                            // Reloads the list from the new file; Search starts its own worker
                            // thread.
                            Search();
                        }
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }));
                var progressView = new ProgressViewModel(canceledThread, title1, text1);
                // Shows the progress dialog modally, owned by this module's window.
                var arg = _uiVisualizer.ShowDialog("Cal2UI_ProgerssView", progressView, MyViewWindow);
            }
        }


        /// <summary>
        /// Returns true only when the file exists and opening it for read/write with FileShare.None
        /// throws an IOException; a missing file counts as not locked.
        /// </summary>
        public bool IsFileLocked(string filePath)
        {
            if (!File.Exists(filePath)) return false;
            try
            {
                // Attempt to open the file for writing
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false; // File 沒有尚鎖定，可以進行寫入
                }
            }
            catch (IOException)
            {
                return true; // 發生IO異常，File 已經被其他程序鎖定
            }
        }

        #endregion

        #region Helpers

        public void Search()
        {
            // The query runs off the UI thread; only assigning UUTList and clearing the single
            // selection go through the dispatcher.
            Thread context = new Thread(() =>
            {
                try
                {                    
                    this.IsWaittingStatus = true;
                    TreeViewNode selectNode = null;
                    if (this.SelectedUUTTypeNode != null) selectNode = this.SelectedUUTTypeNode;

                    // Only Name from the search panel is used as a filter, together with the
                    // paging info and the fixed type id.
                    var tempList = GetMultimeterModelByCondition(PagingInfo, UUTTypeId, UUTSearchViewModel?.Name);
                    DispatcherInvoke(() =>
                    {
                        UUTList = tempList;
                        UUTSelectedItem = null;
                    });
                    // Rebuilds the multi-selection from the single selected item, or leaves it as
                    // an empty collection when there is none.
                    if (UUTSelectedItem != null) UUTSelectedItems = new ObservableCollection<UUT>() { UUTSelectedItem };
                    else UUTSelectedItems = new ObservableCollection<UUT>();
                }
                catch (Exception ex)
                {
                    DispatcherInvoke(() =>
                    {
                        // Errors are reported on the UI thread.
                        ExceptionHelper.HandleException(ex);
                    });
                }
                finally
                {
                    // Cleared in finally so the waiting indicator is turned off after a failure
                    // too.
                    this.IsWaittingStatus = false;
                }
            });
            // Applies the application's culture settings to the worker thread before it starts.
            LanguageHelper.Instance.SetNonUIThreadCulture(context);
            // A background thread, so a pending search does not keep the process alive on exit.
            context.IsBackground = true;
            context.Start();
            PagingRefreshCommand = this.SearchCommand;
        }

        /// <summary>
        /// Opens the standalone model file through its own context and selects template UUTs of the
        /// given type that are not marked deleted.
        /// </summary>
        public ObservableCollection<UUT> GetMultimeterModelByCondition(PagingConfig pagingConfig,int uutTypeId, string name)
        {
            var connectionString = Cal2Context.GetStandaloneConnectionString(Cal2FileSystem.Instance.USER_MULTIMETERMODEL_PATH);
            using (var context = Cal2Context.CreateInstance(connectionString, true))
            {
                var tempList = context.UUTs.Where(t => t.IsDelete != true && t.IsTemplate == true && t.UUTTypeID == uutTypeId);
                // A null or empty name means no name filter.
                if (!string.IsNullOrEmpty(name)) tempList = tempList.Where(t => t.Name.Contains(name));

                // TurnToPage limits the query to the current page, and ToList loads those rows
                // into the context.
                var modelList = tempList.OrderBy(t => t.Model).OrderByDescending(t => t.CreateDate).TurnToPage(pagingConfig, t => t.CreateDate).ToList();
                // Rows are numbered from SkipCount + 1, e.g. skipping 20 numbers the page 21, 22
                // and so on.
                modelList.SetSequence(pagingConfig?.SkipCount + 1);

                // Returns the entities this context is tracking, or null when no row matched; the
                // context is disposed on return.
                if (context.UUTs.Local != null && context.UUTs.Local.Count > 0)
                {
                    return SequencingService.SetCollectionSequence(context.UUTs.Local);
                }
                return null;
            }
        }

        #endregion

        private IDelegateCommand _PagingRefreshCommand;
        /// <summary>
        /// 分页刷新命令
        /// </summary>
        public IDelegateCommand PagingRefreshCommand
        {
            get { return _PagingRefreshCommand; }
            set { base.SetPropertyValue(ref this._PagingRefreshCommand, value, () => this.PagingRefreshCommand); }
        }

        private object _PagingRefreshCommandParameter;
        /// <summary>
        /// 分页刷新命令参数
        /// </summary>
        public object PagingRefreshCommandParameter
        {
            get
            {
                return _PagingRefreshCommandParameter;
            }
            set { base.SetPropertyValue(ref this._PagingRefreshCommandParameter, value, () => this.PagingRefreshCommandParameter); }
        }

        #region 分页配置
        private PagingConfig _PagingInfo;
        /// <summary>
        /// 分页信息，改为返回分页配置，就不用在调用的列表页面生成实例再赋值，可提高列表页面赋值的速度
        /// </summary>
        public PagingConfig PagingInfo
        {
            get
            {
                // Loaded lazily from PagingConfigManager on first read, using a key built for this
                // property, so page size and position come from the shared paging configuration.
                if (this._PagingInfo == null)
                {
                    var key = PagingConfigManager.Instance.GeneratePagingConfigKey(() => this.PagingInfo);
                    _PagingInfo = PagingConfigManager.Instance.GetPagingConfig(key);
                }
                return this._PagingInfo;
            }
            set
            {
                var rerult = base.SetPropertyValue(ref this._PagingInfo, value, () => this.PagingInfo);
            }
        }
        #endregion
    }
}
