/*
 * Keeps a tree of device folders in step with the APC2 device and loads tasks or DUT records from
 * it into grouped lists. GetFolderTree must run first, because it creates downloadTaskViewModel,
 * which the folder add and delete handlers use to find and edit tree nodes. Adding or deleting a
 * folder first changes it on the device, and the local tree is patched only after the device
 * reports success. GetCalibratorTaskData first collects result headers from the device and filters
 * them on the calling thread. A background thread then builds one task group per chosen instrument
 * kind, marks tasks already saved in the database, and closes the device. Collections bound to the
 * UI are changed through DispatcherInvoke.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Cal2.DataAccess;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.Common;
using Selbera.Comm.Core;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    /// <summary>
    /// APC2导入任务ViewModel
    /// </summary>
    public partial class APC2TaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Creates FolderName under the selected node on the device, then shows the new folder in
        /// the tree. The device does not return the new folder's ID, so it is read back afterwards
        /// from a folder list.
        /// </summary>
        private void AddChildFolder()
        {
            // With an empty name nothing happens, and the add popup stays open.
            if (string.IsNullOrEmpty(FolderName)) return;
            // The popup for the current mode is closed before the device is called, so it also
            // closes when the add then fails.
            if (QueryTask) ShowAddPopupTask = false;
            if (QueryDUT) ShowAddPopupDut = false;
            // Tree node IDs hold GUIDs in "N" form in upper case: 32 hex digits with no hyphens.
            // Every ID comparison in this method uses that form.
            var parentId = SeletedFolderNode.ID;
            if (IsExistFolder(parentId))
            {
                var result = APC2deviceInstance.AddFolder(FolderName, parentId);
                if (result.IsCorrect)
                {
                    // Matches the parent among the cached folders by turning each GUID into the
                    // same upper-case "N" string as the node ID.
                    var parentFolder = downloadTaskViewModel.FolderOfRoot.Where(t => t.ID.ToString("N").ToUpper() == parentId).FirstOrDefault();
                    if (parentFolder != null)
                    {
                        // The parent's cached child count is raised by one and requested, so that
                        // the folder just added is included, also on a later add.
                        var childListResult = APC2deviceInstance.GetFolderList(0, ++parentFolder.ChildGroupCount, parentId);
                        if (childListResult.IsCorrect)
                        {
                            // The child with the latest UpdateTime is taken as the folder just
                            // made. The tree would get the wrong folder if another child had a
                            // later time.
                            var folder = childListResult.Result.OrderByDescending(t => t.UpdateTime).FirstOrDefault();
                            foreach (var treeViewNode in AllFolderNodeList)
                            {
                                // AddNode is given every root node; it places the folder under the
                                // node whose ID matches parentId.
                                downloadTaskViewModel.AddNode(treeViewNode, parentId, folder, FolderName);
                            }
                            RaisePropertyChanged(() => AllFolderNodeList);
                        }
                    }
                    // Adding at the top level has its own path, which reads the whole root list
                    // and hangs a Level 1 node straight under the first root node.
                    if (parentId == System.Guid.Empty.ToString("N").ToUpper())
                    {
                        // The new folder is taken to be the top-level folder with the latest
                        // UpdateTime.
                        var rootListResult = APC2deviceInstance.GetFolderList(0, APC2deviceInstance.GetFoldersCount().Result, System.Guid.Empty.ToString());
                        var newFolder = rootListResult.IsCorrect && rootListResult.Result != null ? rootListResult.Result.OrderByDescending(t => t.UpdateTime).FirstOrDefault() : null;
                        var node = new TreeViewNode(FolderName, null, AllFolderNodeList.FirstOrDefault());
                        // If the list read fails, or gives no folder, the node is still added, but
                        // with a null ID.
                        node.ID = newFolder != null ? newFolder.ID.ToString("N").ToUpper() : null;
                        node.ExpandedIcon = DownloadTaskViewModel.iconOpenUrl;
                        node.NotExpandedIcon = DownloadTaskViewModel.iconClosedUrl;
                        node.IsExpanded = false;
                        node.Level = 1;
                        AllFolderNodeList.FirstOrDefault().Nodes.Add(node);
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns true only when the device call succeeds and gives 1. A null or empty ID returns
        /// false without asking the device.
        /// </summary>
        private bool IsExistFolder(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }
            var result = APC2deviceInstance.ExistFolder(id);
            if (result.IsCorrect && result.Result == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the add popup, or shows a tip and returns when the selected node is at Level 2 or
        /// deeper.
        /// </summary>
        private void AddChildFolderPopup()
        {
            //只能建根结点和一级目录为父节点的二级目录
            if (SeletedFolderNode.Level >= 2)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DEVICECANNOTCREATEFOLDERONCURRENTLEVEL"));
                return;
            }
            // AddChildFolder closes this same flag again once a name has been entered.
            if (QueryTask) ShowAddPopupTask = true;
            if (QueryDUT) ShowAddPopupDut = true;
        }

        /// <summary>
        /// Deletes the selected folder after a confirmation whose default button is No. The tree
        /// changes only when the device reports the delete as correct.
        /// </summary>
        private void DeleteFolder()
        {
            var id = SeletedFolderNode.ID;
            if (IsExistFolder(id))
            {
                var result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MOUDLE_UUT_DELETEMESSAGE"), MessageBoxResult.No);
                if (result == MessageBoxResult.Yes)
                {
                    var deleteResult = APC2deviceInstance.DeleteFolder(id);
                    if (deleteResult.IsCorrect)
                    {
                        foreach (var node in AllFolderNodeList)
                        {
                            // DeleteNode is given each root node in turn, so the node is found at
                            // any depth below any root.
                            DownloadTaskViewModel.DeleteNode(node, id);
                        }
                        RaisePropertyChanged(() => AllFolderNodeList);
                    }
                }
            }
        }

        /// <summary>
        /// 获取文件夹排序列表
        /// </summary>
        public void GetFolderTree()
        {
            // Each call builds a new DownloadTaskViewModel and replaces AllFolderNodeList with its
            // tree, so nodes added by hand earlier are lost.
            IsFolderStyle = true;
            downloadTaskViewModel = new DownloadTaskViewModel(APC2deviceInstance, DeviceFolderName);
            AllFolderNodeList = downloadTaskViewModel.AllFolderNodeList;
            // Clears the selected tasks and the grouped view, so data from the previous tree is
            // not shown against the new one.
            SeletedTaskListOfFloder.Clear();
            GroupedDeviceTaskList = null;
        }
        /// <summary>
        /// 重新排列
        /// </summary>
        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            // A selection that is not a TreeViewNode leaves SeletedFolderNode null, and the
            // handler returns without touching the list.
            SeletedFolderNode = e.NewValue as TreeViewNode;
            if (SeletedFolderNode == null) { return; }
            if (QueryTask)
            {
                // A node's DataContext holds its item collection. In task mode it is read as
                // ScanedTask items, and a node without data gets an empty view instead of a null
                // one.
                if (SeletedFolderNode.DataContext != null)
                    GroupedDeviceTaskList = new ListCollectionView(SeletedFolderNode.DataContext as ObservableCollection<ScanedTask>);
                else
                    GroupedDeviceTaskList = new ListCollectionView(new ObservableCollection<ScanedTask>());
                RefreshData(GroupedDeviceTaskList, "UUTTypeName", "UUTTypeID");
            }
            else if (QueryDUT)
            {
                // In DUT mode the same DataContext is read as APC2DutData items, grouped by the
                // nested DeviceType properties.
                ObservableCollection<APC2DutData> currentList = new ObservableCollection<APC2DutData>();
                if (SeletedFolderNode.DataContext != null)
                    currentList = SeletedFolderNode.DataContext as ObservableCollection<APC2DutData>;
                GroupedDeviceTaskList = new ListCollectionView(currentList);
                RefreshData(GroupedDeviceTaskList, "DeviceType.Name", "DeviceType.UUTTypeID");
            }
        }
        /// <summary>
        /// 设置文件夹图片
        /// </summary>
        private void SetFolderCheckImage(TreeViewNode node, string id, string imgUrl)
        {
            if (node.Nodes == null || node.Nodes.Count == 0) { return; }
            var count = node.Nodes.Count;
            for (var i = 0; i < count; i++)
            {
                // Only the first match among a node's direct children is swapped; after that the
                // method returns to its caller, which keeps looking at its own later children.
                if (node.Nodes[i].ID == id)
                {
                    // The parent is expanded so that the changed child can be seen.
                    node.IsExpanded = true;
                    var name = node.Nodes[i].Name;
                    var icon = node.Nodes[i].Icon;
                    // The node is removed and inserted at the same index i, so it keeps its place
                    // among its siblings.
                    node.Nodes.RemoveAt(i);
                    var tr = new TreeViewNode(name, null, node);
                    tr.ID = id;
                    tr.Level = 99;
                    tr.Icon = icon;
                    tr.IsChecked = !string.IsNullOrEmpty(imgUrl);
                    node.Nodes.Insert(i, tr);
                    RaisePropertyChanged(() => AllFolderNodeList);
                    return;
                }
                else
                {
                    SetFolderCheckImage(node.Nodes[i], id, imgUrl);
                }
            }
        }
        /// <summary>
        /// 获取自动校准任务数据
        /// </summary>
        /// <param name="searchVM"></param>
        public void GetCalibratorTaskData(TaskKindSelectViewModel searchVM)
        {
            // Builds ResultInfoHeaderList from the device, applies the pass and time filters, and
            // then reads the tasks on a background thread. Everything before the thread starts
            // runs on the calling thread.
            if (searchVM == null) return;

            try
            {
                // Empties the instrument cache, so nothing from an earlier search is used again.
                _taskInstrumentCache.Clear();

                GetFolderTree();
                StatusFlag = 0;
                IsNotSelectedDevice = false;
                IsEnableOperatorResult = false;
                // A new collection replaces the old one, so the worker thread below only adds to a
                // list made for this search.
                ScanedTaskTypeList = new ObservableCollection<ScanedTaskType>();//清空，重新赋值
                ResultInfoHeaderList.Clear();
                //遍历条件结果列表
                var conditionList = new Dictionary<int, string>();
                _IsSelectedAsFound = false;
                if (searchVM.IsCheckedAsFound)
                {
                    _IsSelectedAsFound = true;
                    // One dictionary is reused for each query: it is cleared and holds one
                    // condition under key 0, paired with the ResultType that headers must have to
                    // be kept.
                    conditionList.Clear();
                    conditionList.Add(0, "0");
                    // When both boxes are ticked, the As Left headers are added after the As Found
                    // ones, and a header whose ID is already in the list is not added again.
                    GetConditionResultInfoList(conditionList, ResultType.AsFoundData);
                }
                _IsSelectedAsLeft = false;
                if (searchVM.IsCheckedAsLeft)
                {
                    _IsSelectedAsLeft = true;
                    conditionList.Clear();
                    conditionList.Add(0, "1");
                    GetConditionResultInfoList(conditionList, ResultType.AsLeftData);
                }
                if (!searchVM.Pass)//不是通过
                {
                    // When Pass is not ticked, headers that passed are removed. When UnPass is not
                    // ticked, headers that failed are removed. If neither is ticked, the list ends
                    // empty.
                    GetConditionResultInfoList(true);
                }
                if (!searchVM.UnPass)//不是不通过
                {
                    GetConditionResultInfoList(false);
                }
                //过滤更新时间
                if (searchVM.IsEnableUpdateTime)
                {
                    // The list is copied in newest-first order, cleared, and filled again only
                    // with headers inside the time window, so the kept headers stay newest first.
                    var resultHeaderList = ResultInfoHeaderList.OrderByDescending(t => t.ExecuteDateTime).ToList();
                    ResultInfoHeaderList.Clear();
                    foreach (var result in resultHeaderList)
                    {
                        // The date text and the time of day are joined into one string, which
                        // Convert.ToDateTime parses with the current culture.
                        int result1 = result.ExecuteDateTime.CompareTo(Convert.ToDateTime(string.Format("{0} {1}", searchVM.UpdateStartTimes, StartTime)));
                        int result2 = result.ExecuteDateTime.CompareTo(Convert.ToDateTime(string.Format("{0} {1}", searchVM.UpdateEndTimes, EndTime)));
                        //时间结果
                        if (result1 * result2 > 0)
                        {
                            continue;
                        }
                        ResultInfoHeaderList.Add(result);
                    }
                }
                // Task headers are read from the device off the UI thread. IsBackground below
                // means this thread does not keep the process running when the app closes.
                ReadDataThr = new Thread(new ThreadStart(() =>
                {
                  try
                  {
                    // The same variable is used for each kind, but each block gives it a new
                    // object before its lambda is queued.
                    ScanedTaskType scanType;
                    //指针式压力表
                    if (searchVM.IsSelectedDial)
                    {
                        scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE;
                        scanType.ScanedUUTType.ResxName = "TASKIMPORTASSISTANT_DIALPRESSUREGAUGE";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DIALPRESSUREGAUGE");
                        // GetResultHeaderList runs on the worker thread. Only adding to
                        // ScanedTaskTypeList and setting the selection go through the dispatcher.
                        scanType.ScanedTaskList = GetResultHeaderList(InstrumentCategory.Dial, scanType.ScanedUUTType.UUTTypeID);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        DispatcherInvoke(() =>
                        {
                            ScanedTaskTypeList.Add(scanType);
                            // SelectedTaskType is set only while it is still null, so the first
                            // kind added becomes the selection and later kinds leave it alone.
                            SelectedTaskType = SelectedTaskType ?? ScanedTaskTypeList.FirstOrDefault();
                        });
                    }
                    //数字式压力表
                    if (searchVM.IsSelectedDigital)
                    {
                        scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
                        scanType.ScanedTaskList = GetResultHeaderList(InstrumentCategory.Digital, scanType.ScanedUUTType.UUTTypeID);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        DispatcherInvoke(() =>
                        {
                            ScanedTaskTypeList.Add(scanType);
                            SelectedTaskType = SelectedTaskType ?? ScanedTaskTypeList.FirstOrDefault();
                        });
                    }
                    //压力变送器
                    if (searchVM.IsSelectedTransmitter)
                    {
                        scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_TRANSMITTER;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURETRANSMITTER";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
                        scanType.ScanedTaskList = GetResultHeaderList(InstrumentCategory.Transmitter, scanType.ScanedUUTType.UUTTypeID);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        DispatcherInvoke(() =>
                        {
                            ScanedTaskTypeList.Add(scanType);
                            SelectedTaskType = SelectedTaskType ?? ScanedTaskTypeList.FirstOrDefault();
                        });
                    }
                    //压力开关
                    if (searchVM.IsSelectedSwitch)
                    {
                        scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_SWITCHES;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURESWITCHES";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");
                        scanType.ScanedTaskList = GetResultHeaderList(InstrumentCategory.Switch, scanType.ScanedUUTType.UUTTypeID);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        DispatcherInvoke(() =>
                        {
                            ScanedTaskTypeList.Add(scanType);
                            SelectedTaskType = SelectedTaskType ?? ScanedTaskTypeList.FirstOrDefault();
                        });
                    }
                    //I/P转换器
                    if (searchVM.IsSelectedIPConverter)
                    {
                        scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_IPCONVERTERS;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_IPCONVERTERS";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");
                        scanType.ScanedTaskList = GetResultHeaderList(InstrumentCategory.IPConverter, scanType.ScanedUUTType.UUTTypeID);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        DispatcherInvoke(() =>
                        {
                            ScanedTaskTypeList.Add(scanType);
                            SelectedTaskType = SelectedTaskType ?? ScanedTaskTypeList.FirstOrDefault();
                        });
                    }
                    //压力传感器
                    if (searchVM.IsSelectedTransducer)
                    {
                        scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_SENSOR;
                        scanType.ScanedUUTType.ResxName = "LANG_UUTTYPE_NAME_PRESSURESENSORS";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESENSORS");
                        scanType.ScanedTaskList = GetResultHeaderList(InstrumentCategory.Transducer, scanType.ScanedUUTType.UUTTypeID);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        DispatcherInvoke(() =>
                        {
                            ScanedTaskTypeList.Add(scanType);
                            SelectedTaskType = SelectedTaskType ?? ScanedTaskTypeList.FirstOrDefault();
                        });
                    }
                    //I/I转换器
                    if (searchVM.IsSelectedIIConverter)
                    {
                    }
                    //阀门定位器
                    if (searchVM.IsSelectedValveOpeningMeter)
                    {
                    }
                    //压力表电接点
                    if (searchVM.IsSelectedContact)
                    {
                        scanType = new ScanedTaskType();
                        scanType.ScanedUUTType.UUTTypeID = UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE;
                        scanType.ScanedUUTType.ResxName = "LANG_SUBUUTTYPE_DIALPRESSUREGAUGE_ELECTRICCONTACT";
                        scanType.ScanedUUTType.Name = LanguageHelper.Instance.GetString("LANG_SUBUUTTYPE_DIALPRESSUREGAUGE_ELECTRICCONTACT");
                        scanType.ScanedTaskList = GetResultHeaderList(InstrumentCategory.Contact, scanType.ScanedUUTType.UUTTypeID);
                        scanType.TaskCounts = scanType.ScanedTaskList.Count;
                        DispatcherInvoke(() =>
                        {
                            ScanedTaskTypeList.Add(scanType);
                            SelectedTaskType = SelectedTaskType ?? ScanedTaskTypeList.FirstOrDefault();
                        });
                    }
                    //导入最近

                    if (searchVM.IsEnableLatestCount)
                    {
                        LimitToLatestLoadedTasks(searchVM.LatestCounts);
                    }
                    //获取已导入的数据
                    using (var c2Context = Cal2Context.CreateInstance())
                    {
                        // A task counts as imported when a CalibrationData row that is not marked
                        // deleted has a DataID equal to the task ID. This is one query per task,
                        // all in one context.
                        foreach (var type in ScanedTaskTypeList)
                        {
                            foreach (var scanedTask in type.ScanedTaskList)
                            {
                                var calibrationData =
                                    c2Context.CalibrationDatas.Where(
                                        t => t.IsDelete != true && t.DataID == scanedTask.ID).FirstOrDefault();
                                if (calibrationData != null)
                                {
                                    scanedTask.Imported = true;
                                    // Tasks already imported are unselected, so they are not
                                    // picked again by default.
                                    scanedTask.IsSelected = false;
                                }
                            }
                        }
                    }
                    RefreshFolderTaskList();
                    // The device is closed only after every read and the database check are done,
                    // because GetResultHeaderList uses the device on this thread.
                    APC2deviceInstance.Close();
                    IsEnableOperatorResult = true;
                    StatusFlag = 1;
                  }
                  catch (Exception ex)
                  {
                    // Errors from Close are swallowed, so the flags are still reset and the first
                    // error is shown on the UI thread.
                    try { APC2deviceInstance.Close(); } catch (Exception) { }
                    IsEnableOperatorResult = true;
                    StatusFlag = 1;
                    DispatcherInvoke(() => ExceptionHelper.HandleException(ex));
                  }
                }));
                ReadDataThr.IsBackground = true;
                ReadDataThr.Start();
            }
            catch (Exception ex)
            {
                // Handles failures before the thread starts, such as device queries in the filters
                // above.
                StatusFlag = 1;
                IsEnableOperatorResult = true;
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Loads DUT records for the search on a background thread, after the folder tree has been
        /// rebuilt.
        /// </summary>
        private void GetDUTInfo(TaskKindSelectViewModel searchVM)
        {
            if (searchVM == null) return;

            try
            {
                GetFolderTree();//加载文件夹列表
                IsEnableOperatorTask = false;
                StatusFlag = 0;
                IsNotSelectedDevice = false;
                ReadDataThr = new Thread(new ThreadStart(() =>
                {
                    // The new DeviceTaskList and its view are made on the UI thread before
                    // GetConditionInstruments fills them.
                    DispatcherInvoke(() =>
                    {
                        DeviceTaskList = new ObservableCollection<APC2DutData>();
                        GroupedDeviceTaskList = new ListCollectionView(DeviceTaskList);
                    });
                    GetConditionInstruments(searchVM);
                    // The task controls and StatusFlag are reset only when GetConditionInstruments
                    // returns; the worker's steps have no try of their own.
                    IsEnableOperatorTask = true;
                    StatusFlag = 1;
                }));
                ReadDataThr.IsBackground = true;
                ReadDataThr.Start();
            }
            catch (Exception ex)
            {
                // Runs for failures during setup on the calling thread, not for failures inside
                // the worker.
                StatusFlag = 1;
                IsEnableOperatorTask = true;
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 获取查询条件下的结果结构列表
        /// </summary>
        /// <param name="conditionList"></param>
        /// <param name="resultType"></param>
        private void GetConditionResultInfoList(Dictionary<int, string> conditionList, ResultType resultType)
        {
            //得到查询条件下的结果结构总数
            var apcResult = APC2deviceInstance.GetQueryResultCount(conditionList);
            if (!apcResult.IsCorrect)
                return;
            var DeviceDataCount = apcResult.Result;//查询到的数据量
            // Gives one loop more than the number of full pages. For 23 headers this is 3 loops,
            // reading 10, 10 and 3.
            var loopIndex = DeviceDataCount / 10 + 1;
            if (DeviceDataCount > 0)
            {
                for (var i = 0; i < loopIndex; i++)
                {
                    // Full pages read 10, and the last page reads the remainder. For 20 headers
                    // the third loop gets 0, which the next line skips.
                    int readCount = (DeviceDataCount - i * 10) / 10 > 0 ? 10 : (DeviceDataCount - i * 10) % 10;
                    if (readCount < 1 || readCount > 10) continue;
                    // The offset is i × 10, so page i starts at header i × 10.
                    var result = APC2deviceInstance.GetQueryResultHeader(conditionList, i * 10, readCount); //从设备中查询符合条件的结果结构

                    if (result.IsCorrect && result.Result != null && result.Result.Count > 0)
                    {
                        foreach (var resultInfoHeader in result.Result)
                        {
                            //加载已查询的结果结构
                            if (ResultInfoHeaderList.Count(t => t.ID == resultInfoHeader.ID) == 0)
                            {
                                if (resultInfoHeader.ResultType != resultType) continue;
                                ResultInfoHeaderList.Add(resultInfoHeader);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 获取查询条件下的结果结构列表
        /// </summary>
        /// <param name="isPassed"></param>
        private void GetConditionResultInfoList(bool isPassed)
        {
            var backupResultHeaderList = new List<DITRsultInfoHeader>();
            foreach (DITRsultInfoHeader resultHeader in ResultInfoHeaderList)
            {
                //去掉通过状态与isPassed相同的结果
                if (resultHeader.IsPassed != isPassed)
                {
                    backupResultHeaderList.Add(resultHeader);
                }
            }
            // ResultInfoHeaderList is replaced by a new list instead of being edited in place, so
            // any holder of the old list reference still sees the unfiltered headers.
            ResultInfoHeaderList = backupResultHeaderList;
        }
    }
}
