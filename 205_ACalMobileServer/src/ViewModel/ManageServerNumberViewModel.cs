/*
 * Keeps the list of API service entries held in App.MapServiceInfoConfig.MultiServiceNumbers and
 * exposes commands that add or edit entries through a modal edit window, delete them, install,
 * uninstall, start and stop their services through ServiceHelper, and choose which entry the main
 * page shows. RefreshData is the hub: every command that changes something ends by calling it, and
 * it rebuilds ServerNumberViewModels from the config list, then fills install and running status
 * on a separate thread. The entry whose ServiceName is ACalAPIService is the default: it shows a
 * localized name, cannot be edited or deleted, and becomes the shown entry when the shown one is
 * deleted. Changing the shown entry ends with the application starting a new copy of itself and
 * shutting down.
 */
#region
using ACalMobileServer.Helper;
using ACalMobileServer.Model;
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
#endregion
namespace ACalMobileServer.ViewModel
{
    /// <summary>
    /// 服务数量
    /// </summary>
    public class ManageServerNumberViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        #region 初始化
        /// <summary>
        /// 构造函数
        /// </summary>
        public ManageServerNumberViewModel()
            : base(false)
        {
            // Any failure while creating the commands or loading the first list goes to
            // ExceptionHelper instead of escaping the constructor.
            try
            {
                AddCommand = new Cal2.Windows.Mvvm.DelegateCommand(Add);
                RefreshCommand = new Cal2.Windows.Mvvm.DelegateCommand(RefreshData);
                // Takes a row directly; EditItem falls back to the selected row when the row is
                // null.
                EditCommand = new Cal2.Windows.Mvvm.DelegateCommand<ServerNumberViewModel>(EditItem);
                // Delete, install, uninstall, start and stop take an object that is expected to be
                // an IList of selected rows, so they can act on several rows at once.
                ItemMouseDoubleClickCommand = new Cal2.Windows.Mvvm.DelegateCommand<object>(ItemMouseDoubleClick);
                DeleteCommand = new Cal2.Windows.Mvvm.DelegateCommand<object>(DeleteItem);
                InstallServiceCommand = new Cal2.Windows.Mvvm.DelegateCommand<object>(InstallService);
                UninstallServiceCommand = new Cal2.Windows.Mvvm.DelegateCommand<object>(UninstallService);
                StartServiceCommand = new Cal2.Windows.Mvvm.DelegateCommand<object>(StartService);
                StopServiceCommand = new Cal2.Windows.Mvvm.DelegateCommand<object>(StopService);
                SetMainPageCommand = new Cal2.Windows.Mvvm.DelegateCommand<ServerNumberViewModel>(SetMainPage);

                RefreshData();
            }
            catch (Exception ex)
            {
                // 处理异常
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion
        #region 属性
        /// <summary>
        /// 新增命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand AddCommand { get; private set; }
        /// <summary>
        /// 刷新命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand RefreshCommand { get; private set; }
        /// <summary>
        /// 编辑命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand EditCommand { get; private set; }
        /// <summary>
        /// Ignores its parameter and edits SelectServerNumberViewModel.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand ItemMouseDoubleClickCommand { get; private set; }
        /// <summary>
        /// 删除命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand DeleteCommand { get; private set; }
        /// <summary>
        /// 安装服务命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand InstallServiceCommand { get; private set; }
        /// <summary>
        /// 卸载服务命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand UninstallServiceCommand { get; private set; }
        /// <summary>
        /// 启动服务命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand StartServiceCommand { get; private set; }
        /// <summary>
        /// 停止服务命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand StopServiceCommand { get; private set; }
        /// <summary>
        /// Marks one entry as the one the main page shows, saves the config and relaunches the
        /// application.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand SetMainPageCommand { get; private set; }
        /// <summary>
        /// 服务集合
        /// </summary>
        private ObservableCollection<ServerNumberViewModel> _ServerNumberViewModels;
        /// <summary>
        /// RefreshData replaces the whole collection rather than editing it in place, so the
        /// setter's change notification rebinds the list.
        /// </summary>
        public ObservableCollection<ServerNumberViewModel> ServerNumberViewModels
        {
            get { return _ServerNumberViewModels; }
            set { SetPropertyValue(ref _ServerNumberViewModels, value, "ServerNumberViewModels"); }
        }
        /// <summary>
        /// Fallback target for edit, double-click and delete when no row or list is passed.
        /// </summary>
        private ServerNumberViewModel _SelectServerNumberViewModel;
        public ServerNumberViewModel SelectServerNumberViewModel
        {
            get { return _SelectServerNumberViewModel; }
            set { SetPropertyValue(ref _SelectServerNumberViewModel, value, "SelectServerNumberViewModel"); }
        }
        /// <summary>
        /// ACal客户端文件夹路径
        /// </summary>
        public string ACalClientPath
        {
            get
            {
                // Folder of the entry executable; APIServiceFile is built from it.
                return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            }
        }

        /// <summary>
        /// 服务路径
        /// </summary>
        public string APIServiceFile
        {
            // The one executable passed to ServiceHelper for every install and uninstall.
            get { return Path.Combine(ACalClientPath, "ACalAPIService.exe"); }
        }
        #endregion
        #region 方法
        /// <summary>
        /// 新增
        /// </summary>
        private void Add()
        {
            // The limit on entries is the license item coded MAP_SERVICE_NUMBER_COUNT, parsed as
            // an int; a value of 3 allows adding while the list holds 0 to 2 rows.
            int serverCount = Int32.Parse(App.MapServiceInfoConfig.Licenses.LicenseItemValue.FirstOrDefault(x => x.Code == "MAP_SERVICE_NUMBER_COUNT").Value.ToString());
            if (ServerNumberViewModels.Count < serverCount)
            {
                // A parameterless EditServerNumberViewModel means a new entry rather than an
                // existing one.
                var victory = new EditServerNumberWindow();
                var datacontext = new EditServerNumberViewModel();
                // The edit view model closes the window through this callback, which also reloads
                // the list so a saved entry appears.
                datacontext.CloseAction = () =>
                {
                    victory.Close();
                    RefreshData();
                };
                victory.DataContext = datacontext;
                victory.ShowDialog();
            }
            else
            {
                // At or above the licensed count only a message is shown and no window opens.
                CustomMessageBox.ShowNoCloseButton(Localization.GetString("Msg_ServerCountExceeded"), Localization.GetString("Menu_Help"));
            }


        }
        private void InstallService(object parameter)
        {
            // A null parameter, a non-list parameter or an empty selection does nothing.
            var items = (parameter as IList)?.Cast<ServerNumberViewModel>().ToList();
            if (items == null || items.Count == 0)
                return;

            foreach (var item in items)
            {
                // Each selected row is installed under its ServiceName, with the shared executable
                // and its ServiceNumber.
                ServiceHelper.InstallService(item.ServiceName, APIServiceFile, item.ServiceNumber);
            }

            // Waits one second before RefreshData reads install and running status again.
            Thread.Sleep(1000);  // 根据您的需要调整等待时间
            RefreshData();
        }
        private void UninstallService(object parameter)
        {
            var items = (parameter as IList)?.Cast<ServerNumberViewModel>().ToList();
            if (items == null || items.Count == 0)
                return;

            foreach (var item in items)
            {
                // A running service is stopped first, with a half-second pause, before it is
                // uninstalled.
                if (ServiceHelper.ServiceIsRunning(item.ServiceName))
                {
                    ServiceHelper.StopService(item.ServiceName);
                    Thread.Sleep(500);  // 根据您的需要调整等待时间
                }
                ServiceHelper.UninstallService(item.ServiceName, APIServiceFile);
            }

            Thread.Sleep(1000);  // 根据您的需要调整等待时间
            RefreshData();
        }
        private void StartService(object parameter)
        {
            var items = (parameter as IList)?.Cast<ServerNumberViewModel>().ToList();
            if (items == null || items.Count == 0)
                return;

            foreach (var item in items)
            {
                // Starts each selected service by name, then waits and refreshes as install does.
                ServiceHelper.StartService(item.ServiceName);
            }

            Thread.Sleep(1000);  // 根据您的需要调整等待时间
            RefreshData();
        }
        private void StopService(object parameter)
        {
            var items = (parameter as IList)?.Cast<ServerNumberViewModel>().ToList();
            if (items == null || items.Count == 0)
                return;

            foreach (var item in items)
            {
                // Stops each selected service without checking whether it is running.
                ServiceHelper.StopService(item.ServiceName);
            }

            Thread.Sleep(1000);  // 根据您的需要调整等待时间
            RefreshData();
        }

        /// <summary>
        /// 设置主界面
        /// </summary>
        private void SetMainPage(ServerNumberViewModel item)
        {
            // A null row does nothing, and declining the confirmation changes nothing.
            if (item == null) return;

            if (CustomMessageBox.Show(Localization.GetString("Msg_SetMainPageConfirm"), Localization.GetString("Menu_Help")))
            {
                // Sets IsNowShow true on entries whose ServerNumber equals item.ServiceNumber and
                // false on all others.
                foreach (var multiMap in App.MapServiceInfoConfig.MultiServiceNumbers)
                {
                    multiMap.IsNowShow = multiMap.ServerNumber == item.ServiceNumber;
                }
                // Saved before the relaunch so the new process reads the new choice.
                App.SaveMapServiceInfoConfig();

                RefreshData();

                // Starts a new instance from the WPF resource assembly location, then shuts the
                // current one down.
                Process.Start(System.Windows.Application.ResourceAssembly.Location);
                System.Windows.Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// 编辑
        /// </summary>
        private void ItemMouseDoubleClick(object parameter)
        {
            // The command parameter is ignored; only the current selection is edited.
            EditItem(SelectServerNumberViewModel);
        }

        /// <summary>
        /// 删除
        /// </summary>
        private void DeleteItem(object parameter = null)
        {
            // Uses the passed selection first; with no list or an empty one it falls back to the
            // single selected row, and with neither it returns.
            var items = (parameter as IList)?.Cast<ServerNumberViewModel>().ToList();
            if (items == null || items.Count == 0)
            {
                if(SelectServerNumberViewModel!=null) items = new List<ServerNumberViewModel> { SelectServerNumberViewModel };
            }

            if (items == null || items.Count == 0) return;


            // If any chosen row is the default service, the whole delete is refused, including the
            // other rows.
            var item = items.FirstOrDefault(x => x.ServiceName == "ACalAPIService");
            if (item != null)
            {
                CustomMessageBox.ShowNoCloseButton(Localization.GetString("Msg_DefaultServiceCannotDelete"), Localization.GetString("Menu_Help"));
                return;
            }

            if (items.Count == 0) return;

            // One row names it in the message with items[0].Name; several rows give only the
            // count, such as 3.
            var content=items.Count==1 ? string.Format(Localization.GetString("Msg_DeleteServiceSingle"), items[0].Name) : string.Format(Localization.GetString("Msg_DeleteServiceMulti"), items.Count);

            // Declining the confirmation shows the Msg_DeleteFailed message and changes nothing.
            if (CustomMessageBox.Show(content, Localization.GetString("Win_Tip")))
            {
                // Set when any deleted entry was the one the main page shows.
                var needReStart = false;
                foreach (var multiMap in items)
                {

                    //删除服务(并把服务先关掉)
                    if (ServiceHelper.ServiceIsExisted(multiMap.ServiceName))
                    {
                        // The service is removed only if it exists, and a running one is stopped
                        // first with a 300 ms pause.
                        if (ServiceHelper.ServiceIsRunning(multiMap.ServiceName))
                        {
                            ServiceHelper.StopService(multiMap.ServiceName);
                            Thread.Sleep(300);
                        }
                        ServiceHelper.UninstallService(multiMap.ServiceName, APIServiceFile);
                    }

                    //删除配置中的每服务
                    var deleteMap = App.MapServiceInfoConfig.MultiServiceNumbers.FirstOrDefault(x => x.ServerNumber == multiMap.ServiceNumber);
                    // The config entry is matched by ServerNumber; a row with no matching entry
                    // only loses its service.
                    if (deleteMap != null)
                    {
                        if (deleteMap.IsNowShow)
                        {
                            needReStart = true;
                        }

                        App.MapServiceInfoConfig.MultiServiceNumbers.Remove(deleteMap);
                    }

                }

                // After removal the entry named ACalAPIService becomes the shown one; if none is
                // left, no entry is shown.
                if (needReStart)
                {
                    //删除后，如果删除待显示的，让第一个显示
                    var firstAPIServiceNumber = App.MapServiceInfoConfig.MultiServiceNumbers.FirstOrDefault(x => x.ServiceName == "ACalAPIService");
                    if (firstAPIServiceNumber != null)
                    {
                        firstAPIServiceNumber.IsNowShow = true;
                    }
                }


                // Saved once after all removals.
                App.SaveMapServiceInfoConfig();


                //获取服务名称集合，保存到服务中
                var serverNumberString = string.Join(",", App.MapServiceInfoConfig.MultiServiceNumbers.Select(x => x.ServerNumber));
                // The remaining ServerNumbers are joined with commas, so numbers 1, 2 and 5 give
                // "1,2,5", and passed to LicenseHelper.
                LicenseHelper.UpdateLicenseTerminal(serverNumberString);

                RefreshData();

                // When the shown entry was removed, the user is told and the application
                // relaunches as in SetMainPage.
                if (needReStart)
                {
                    CustomMessageBox.ShowNoCloseButton(Localization.GetString("Msg_DeleteServiceNeedRestart"), Localization.GetString("Menu_Help"));
                    Process.Start(System.Windows.Application.ResourceAssembly.Location);
                    System.Windows.Application.Current.Shutdown();
                }
            }
            else
            {
                CustomMessageBox.ShowNoCloseButton(Localization.GetString("Msg_DeleteFailed"), null);
            }
        }



        /// <summary>
        /// 编辑
        /// </summary>
        private void EditItem(ServerNumberViewModel item = null)
        {
            // Uses the selected row when none is passed; with neither it returns.
            if (item == null)
                item = SelectServerNumberViewModel;

            if (item == null)
                return;

            // The default service cannot be edited.
            if (item.ServiceName == "ACalAPIService")
            {
                CustomMessageBox.ShowNoCloseButton(Localization.GetString("Msg_DefaultServiceCannotEdit"), null);
                return;
            }

            // The row is matched back to its config entry by ServerNumber; a row with no entry is
            // ignored.
            var multi = App.MapServiceInfoConfig.MultiServiceNumbers.FirstOrDefault(x => x.ServerNumber == item.ServiceNumber);
            if (multi == null) return;
            var victory = new EditServerNumberWindow();
            // Passing the config entry makes the window edit that object, unlike the parameterless
            // form in Add.
            var datacontext = new EditServerNumberViewModel(multi);
            datacontext.CloseAction = () =>
            {
                victory.Close();
                RefreshData();
            };
            victory.DataContext = datacontext;
            victory.ShowDialog();
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        private void RefreshData()
        {

            // Rows follow the order of the config list.
            var lists = App.MapServiceInfoConfig.MultiServiceNumbers;
            var serverNumberViewModels = new ObservableCollection<ServerNumberViewModel>();
            var sequenceIndex = 0;
            foreach (var list in lists)
            {
                // SequenceNumber is 1-based, so the third entry gets 3.
                sequenceIndex += 1;
                var name = list.Name;
                var dbDatabase = list.DbDatabase;
                // The default service shows localized text for its name and database; the config
                // values themselves stay unchanged.
                if (list.ServiceName == "ACalAPIService")
                {
                    name = Localization.GetString("Display_ACalDefaultServiceName");
                    dbDatabase = Localization.GetString("Display_DbFollowsACalClientConfig");
                }
                serverNumberViewModels.Add(new ServerNumberViewModel()
                {
                    SequenceNumber = sequenceIndex,
                    DbDatabase = dbDatabase,
                    DbPassword = list.DbPassword,
                    DbPort = list.DbPort,
                    DbServer = list.DbServer,
                    DbUserID = list.DbUserID,
                    ApiPort = list.ApiPort,
                    Name = name,
                    ServiceName = list.ServiceName,
                    ServiceNumber = list.ServerNumber,
                    Remark = list.Remark,
                    IsNowShow = list.IsNowShow,
                });
            }
            // Install and running status are still unset when the new list is published.
            ServerNumberViewModels = serverNumberViewModels;

            // Status is read on a background thread, so this method returns without waiting on
            // ServiceHelper; each row then gets its two flags and their localized texts.
            new Thread(() =>
            {
                foreach (var item in ServerNumberViewModels)
                {
                    item.IsInstall = ServiceHelper.ServiceIsExisted(item.ServiceName);
                    item.IsRuning = ServiceHelper.ServiceIsRunning(item.ServiceName);

                    item.IsRuningStr = item.IsRuning ? Localization.GetString("Status_Running") : Localization.GetString("Status_Stopped");
                    item.IsInstallSrt = item.IsInstall ? Localization.GetString("Status_Installed") : Localization.GetString("Status_NotInstalled");
                }
            }).Start();
        }
        #endregion
    }
}
