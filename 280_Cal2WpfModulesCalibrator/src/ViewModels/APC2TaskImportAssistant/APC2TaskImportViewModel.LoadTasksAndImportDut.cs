/*
 * Reads calibration tasks from an APC2 device and turns them into grouped, numbered lists for the
 * import assistant, then imports the chosen items on a worker thread. Task headers are paged from
 * the device and filtered by the chosen categories and date ranges. Each one is added to
 * DeviceTaskList and to the matching folder node's DataContext collection, and the result is
 * wrapped in a ListCollectionView that RefreshData sorts, groups and numbers. Scanned results are
 * built by pairing as-found and as-left result headers per instrument, and are filed into folder
 * nodes the same way. Folder filing needs AllFolderNodeList to already hold the tree, because node
 * IDs are matched against each item's group ID.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Windows.Data;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.MetrologyBase;
    using Cal2.Wpf.CommonResx.Treeview;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Selbera.Comm.Devices;
    using Selbera.Comm.Devices.APC2;
    using Selbera.Comm.Devices.DPC2;

    public partial class APC2TaskImportViewModel : TaskImportBaseViewModel
    {






        //统计导入成功的情况
        private int importSuccessedCount;


















        #region Load ScanedTask

        private void GetConditionInstruments(TaskKindSelectViewModel searchVM)
        {
            // categoryArray holds a single entry under key 0: the comma-separated list of selected
            // category numbers. The count query and every page query both use it.
            Dictionary<int, string> categoryArray = new Dictionary<int, string>();
            // Each ticked option appends a comma and the category's integer value, so the string
            // begins with a comma whenever anything is chosen.
            string str = string.Empty;
            if (searchVM.IsSelectedDial)
            {
                str = string.Format("{0},{1}", str, (int)InstrumentCategory.DialPressureGauge);
            }
            if (searchVM.IsSelectedDigital)
            {
                str = string.Format("{0},{1}", str, (int)InstrumentCategory.PressureGauge);
            }
            if (searchVM.IsSelectedIPConverter)
            {
                str = string.Format("{0},{1}", str, (int)InstrumentCategory.IPConverter);
            }
            if (searchVM.IsSelectedSwitch)
            {
                str = string.Format("{0},{1}", str, (int)InstrumentCategory.PressureSwitch);
            }
            if (searchVM.IsSelectedTransmitter)
            {
                str = string.Format("{0},{1}", str, (int)InstrumentCategory.PressureTransmitter);
            }

            if (searchVM.IsSelectedContact)
            {
                str = string.Format("{0},{1}", str, (int)InstrumentCategory.ElectricContactGauge);
            }
            if (searchVM.IsSelectedTransducer)
            {
                str = string.Format("{0},{1}", str, (int)InstrumentCategory.PressureSensor);
            }
            if (searchVM.IsSelectedIIConverter)
            {
                str = string.Format("{0},{1}", str, (int)InstrumentCategory.IIConverter);
            }
            if (searchVM.IsSelectedValveOpeningMeter)
            {
                str = string.Format("{0},{1}", str, (int)InstrumentCategory.ValveGauge);
            }

            // Drops the leading comma left by the first append; for example ",A,B" becomes "A,B".
            // If no category is ticked, the string stays empty and is still sent.
            if (str.IndexOf(",") == 0)
            {
                str = str.Substring(1, str.Length - 1);
            }

            categoryArray.Add(0, str);
            var countResponse = this.APC2deviceInstance.GetQueryTaskCount(categoryArray);
            // A failed count query or a zero count leaves the lists and the grouped view
            // untouched, because the final dispatcher block is never reached.
            if (!countResponse.IsCorrect)
            {
                return;
            }

            int totalCounts = countResponse.Result;
            if (totalCounts <= 0)
            {
                return;
            }

            // Pages through the tasks ten at a time. For 25 tasks the loop runs 3 times, with
            // counts 10, 10 and 5. For 20 tasks the third pass computes 0 and breaks.
            for (int i = 0; i < totalCounts / 10 + 1; i++)
            {
                int count = (totalCounts - 10 * i) / 10 > 0 ? 10 : (totalCounts - 10 * i) % 10;
                // This check ends paging once nothing remains, which happens on the extra pass
                // when the total is an exact multiple of ten.
                if (count < 1 || count > 10)
                {
                    break;
                }

                // The offset is 10 * i whatever the previous page returned. A page that fails or
                // comes back empty is skipped, and the next page is still requested.
                var queryResponse = this.APC2deviceInstance.GetQueryTaskHeader(categoryArray, 10 * i, count);
                if (queryResponse.IsCorrect && queryResponse.Result != null && queryResponse.Result.Count > 0)
                {
                    foreach (var item in queryResponse.Result)
                    {
                        // Skips tasks whose ID is already in DeviceTaskList, so running the search
                        // again does not duplicate rows that are already loaded.
                        if (this.DeviceTaskList.Count(t => t.Guid == item.ID) != 0)
                        {
                            continue;
                        }

                        if (searchVM.IsEnableCreateTime)
                        {
                            int ret = item.CreateTime.CompareTo(Convert.ToDateTime(string.Format("{0} {1}", searchVM.CreateStartTimes, APC2TaskImportViewModel.StartTime)));
                            int ret1 = item.CreateTime.CompareTo(Convert.ToDateTime(string.Format("{0} {1}", searchVM.CreateEndTimes, APC2TaskImportViewModel.EndTime)));
                            // ret and ret1 compare the time with the start bound (start date plus
                            // StartTime) and the end bound (end date plus EndTime). Their product
                            // is positive when both have the same sign, meaning the time lies
                            // before both bounds or after both, and the task is skipped. A time
                            // equal to either bound gives 0 and is kept. For example, after the
                            // start (1) and before the end (-1) gives -1, so the task is kept.
                            if (ret * ret1 > 0)
                            {
                                continue;
                            }
                        }

                        // Applies the same inclusive range test to the update time. When both
                        // filters are on, a task must pass both.
                        if (searchVM.IsEnableUpdateTime)
                        {
                            int ret = item.UpdateTime.CompareTo(Convert.ToDateTime(string.Format("{0} {1}", searchVM.UpdateStartTimes, APC2TaskImportViewModel.StartTime)));
                            int ret1 = item.UpdateTime.CompareTo(Convert.ToDateTime(string.Format("{0} {1}", searchVM.UpdateEndTimes, APC2TaskImportViewModel.EndTime)));
                            if (ret * ret1 > 0)
                            {
                                continue;
                            }
                        }

                        // Every loaded task starts selected, so it is imported unless the user
                        // clears it. DeviceType comes from GetACalUUTType.
                        APC2DutData acalDut = new APC2DutData()
                        {
                            Guid = item.ID,
                            IsSelected = true,
                            Category = item.Category,
                            DeviceType = this.GetACalUUTType(item.Category),
                            DeviceName = item.Name,
                            DeviceID = item.ItemID.ToString(),
                            DeviceNo = item.SN,
                            CreateDate = item.CreateTime,
                            UpdateDate = item.UpdateTime
                        };
                        // The list and tree updates run through DispatcherInvoke, with one call
                        // per accepted task.
                        this.DispatcherInvoke(() =>
                        {
                            this.DeviceTaskList.Add(acalDut);
                            TreeViewNode findNode = null;
                            // Searches the tree from the first root for the node whose ID equals
                            // the task's group ID, formatted with "N" and upper-cased. A task with
                            // no matching node appears only in DeviceTaskList.
                            if (AllFolderNodeList.FirstOrDefault() != null)
                                GetNodeWithID(AllFolderNodeList.FirstOrDefault(), ref findNode, item.GroupID.ToString("N").ToUpper());
                            if (findNode != null)
                            {
                                // A node's DataContext serves as its list of DUTs and is created
                                // on the first task filed into that folder.
                                if (findNode.DataContext == null)
                                    findNode.DataContext = new ObservableCollection<APC2DutData>();
                                (findNode.DataContext as ObservableCollection<APC2DutData>).Add(acalDut);
                            }
                        });
                    }
                }
            }
            // After paging, the grouped view shows the selected folder's items, or all loaded
            // tasks when no folder is selected. If the selected folder has no item collection yet,
            // the view is left as it was.
            this.DispatcherInvoke(() =>
            {
                if (this.SeletedFolderNode != null)
                {
                    var list = this.SeletedFolderNode.DataContext as ObservableCollection<APC2DutData>;
                    if (list == null)
                        return;
                    this.GroupedDeviceTaskList = new ListCollectionView(list);
                }
                else
                {
                    this.GroupedDeviceTaskList = new ListCollectionView(this.DeviceTaskList);
                }

                // Groups by device type name, sorts by UUT type ID, then numbers the rows.
                this.RefreshData(this.GroupedDeviceTaskList, "DeviceType.Name", "DeviceType.UUTTypeID", null);
            });
        }

        /// <summary>
        /// Depth-first search that writes any match into findNode. A matching node's children are
        /// not searched, but the search still goes on through its siblings, so with duplicate IDs
        /// the last match in traversal order wins. With no match, findNode keeps its incoming
        /// value.
        /// </summary>
        private void GetNodeWithID(TreeViewNode root, ref TreeViewNode findNode, string id)
        {
            if (root.ID == id)
            {
                findNode = root;
            }
            else if (root.Nodes != null && root.Nodes.Count > 0)
            {
                foreach (TreeViewNode item in root.Nodes)
                {
                    this.GetNodeWithID(item, ref findNode, id);
                }
            }
        }

        /// <summary>
        /// Builds scanned-task rows for one instrument category from ResultInfoHeaderList and tags
        /// each row with uutid. Headers are grouped by instrument ID. Each instrument is fetched
        /// from the device at most once and cached in _taskInstrumentCache under its ID string.
        /// Instruments that fail to load or belong to another category are skipped.
        /// </summary>
        private ObservableCollection<ScanedTask> GetResultHeaderList(InstrumentCategory instrument, int uutid)
        {
            List<ScanedTask> list = new List<ScanedTask>();
            int instrumentIndex = 0;

            if (ResultInfoHeaderList != null && ResultInfoHeaderList.Count > 0)
            {
                var instrumentIDGroups = this.ResultInfoHeaderList.GroupBy(t => t.InstrumentID).ToList();
                foreach (var headerGroup in instrumentIDGroups)
                {
                    string strId = headerGroup.Key.ToString();
                    DIInstrument instrument1 = null;

                    // The cache spares a device round trip for groups already seen. A failed fetch
                    // is not stored, so it is tried again on the next call.
                    if (!this._taskInstrumentCache.TryGetValue(strId, out instrument1))
                    {
                        var instrumentResponse = this.APC2deviceInstance.GetTaskInstrument(strId);
                        if (!instrumentResponse.IsCorrect || instrumentResponse.Result == null)
                        {
                            continue;
                        }

                        instrument1 = instrumentResponse.Result;
                        this._taskInstrumentCache[strId] = instrument1;
                    }

                    if (instrument1.Category != instrument)
                    {
                        continue;
                    }

                    // instrumentIndex is only a provisional rank; it is overwritten after the
                    // final sort.
                    instrumentIndex++;
                    List<DITRsultInfoHeader> foundList = headerGroup.Where(t => t.ResultType == ResultType.Found).ToList();
                    List<DITRsultInfoHeader> leftList = headerGroup.Where(t => t.ResultType == ResultType.Left).ToList();
                    int foundListCount = foundList.Count;
                    int leftListCount = leftList.Count;

                    // As-found and as-left headers are paired by position, giving as many rows as
                    // the longer list. For example, 3 found and 1 left give 3 rows: row 0 holds
                    // both, and rows 1 and 2 hold only as-found.
                    int dataRowCount = foundListCount > leftListCount ? foundListCount : leftListCount;
                    for (int i = 0; i < dataRowCount; i++)
                    {
                        ScanedTask scanedTask = new ScanedTask()
                        {
                            Instrument = instrument1,
                            RankNumber = instrumentIndex,
                            UUTTypeID = uutid
                        };

                        // When a result kind is not selected, its header counts as absent. With
                        // both kinds off, every row is dropped.
                        DITRsultInfoHeader foundDI = i < foundList.Count && this._IsSelectedAsFound ? foundList[i] : null;
                        DITRsultInfoHeader leftDI = i < leftList.Count && this._IsSelectedAsLeft ? leftList[i] : null;
                      
                        if (foundDI != null)
                        {
                            var resultInfoResponse = this.APC2deviceInstance.GetTaskResult(foundDI.ID.ToString());
                            if (resultInfoResponse.IsCorrect && resultInfoResponse.Result != null)
                                scanedTask.AsFoundResultInfo = resultInfoResponse.Result;
                        }

                        if (leftDI != null)
                        {
                            var resultInfoResponse = this.APC2deviceInstance.GetTaskResult(leftDI.ID.ToString());
                            if (resultInfoResponse.IsCorrect && resultInfoResponse.Result != null)
                            {
                                scanedTask.AsLeftResultInfo = resultInfoResponse.Result;
                            }
                        }

                        // Drops rows where neither selected result could be fetched.
                        if (scanedTask.AsFoundResultInfo == null && scanedTask.AsLeftResultInfo == null)
                        {
                            continue;
                        }

                        list.Add(scanedTask);
                    }
                }
            }

            // Sorts newest execution first, then renumbers RankNumber as 1..n over the whole
            // category list, replacing the per-instrument index.
            list = list.OrderByDescending(t => t.ExecuteDateTime)
                .ToList();

            int i1 = 0;
            foreach (var item in list)
            {
                item.RankNumber = ++i1;
            }

            ObservableCollection<ScanedTask> resultList = new ObservableCollection<ScanedTask>(list);

            return resultList;
        }

        /// <summary>
        /// Keeps only the latestCount newest tasks across all UUT types together, not per type. For
        /// example, with latestCount 5 and two types holding 4 and 3 tasks, the 5 newest overall
        /// survive, split between the types as they fall, and each TaskCounts is updated. Survivors
        /// are matched with Contains, so ScanedTask equality decides which items stay.
        /// </summary>
        private void LimitToLatestLoadedTasks(int latestCount)
        {
            var loadedTasks = this.ScanedTaskTypeList.SelectMany(t => t.ScanedTaskList).OrderByDescending(t => t.ExecuteDateTime).Take(latestCount).ToList();
            foreach (var item in this.ScanedTaskTypeList)
            {
                item.ScanedTaskList = new ObservableCollection<ScanedTask>(item.ScanedTaskList.Where(loadedTasks.Contains));
                item.TaskCounts = item.ScanedTaskList.Count;
            }
        }

        /// <summary>
        /// On the UI dispatcher, rebuilds the flat selected list from ScanedTaskTypeList and files
        /// every task under its folder node.
        /// </summary>
        private void RefreshFolderTaskList()
        {
            this.DispatcherInvoke(() =>
            {
                this.SeletedTaskListOfFloder.Clear();
                var rootNode = AllFolderNodeList.FirstOrDefault();
                foreach (var uutTypeTask in this.ScanedTaskTypeList)
                {
                    foreach (var task in uutTypeTask.ScanedTaskList)
                    {
                        SeletedTaskListOfFloder.Add(task);
                        // Tasks are placed by their instrument's group ID. When the tree is empty
                        // the root is null and no filing happens.
                        AddTaskToFolder(rootNode, task, uutTypeTask.ScanedUUTType.UUTTypeID);
                    }
                }

                // The grouped view is built only from the root node's own collection, that is,
                // from tasks whose group ID equals the root's ID. Without such tasks, the selected
                // task's default result list is cleared instead.
                if (rootNode != null && rootNode.DataContext != null)
                {
                    GroupedDeviceTaskList = new ListCollectionView(rootNode.DataContext as ObservableCollection<ScanedTask>);
                    RefreshData(this.GroupedDeviceTaskList, "UUTTypeName", "UUTTypeID", null);
                }
                else
                {
                    this.MySelectedTask?.DefaultTaskResultInfo?.Clear();
                }
                
            });
        }

        /// <summary>
        /// Files a task recursively. The root is checked first; then each child is tested directly
        /// and, if it does not match, searched recursively. The return after a direct child match
        /// ends only the current level, so the caller's loop still goes on to the remaining
        /// siblings. uutid is only passed along.
        /// </summary>
        private void AddTaskToFolder(TreeViewNode rootNode, ScanedTask task, int uutid)
        {
            if (rootNode == null)
            {
                return;
            }

            // The group ID is formatted with "N" and upper-cased so it compares equal to node IDs
            // written the same way.
            string groupId = task.Instrument.GroupID.ToString("N").ToUpper();
            if (rootNode.ID == groupId)
            {
                if (rootNode.DataContext == null)
                {
                    rootNode.DataContext = new ObservableCollection<ScanedTask>();
                }
                (rootNode.DataContext as ObservableCollection<ScanedTask>).Add(task);
            }
            else
            {
                if (rootNode.Nodes == null || rootNode.Nodes.Count == 0)
                {
                    return;
                }
                foreach (TreeViewNode item in rootNode.Nodes)
                {
                    if (item.ID==groupId)
                    {
                        if (item.DataContext == null)
                        {
                            item.DataContext = new ObservableCollection<ScanedTask>();
                        }
                        (item.DataContext as ObservableCollection<ScanedTask>).Add(task);
                        return;
                    }

                    this.AddTaskToFolder(item, task, uutid);
                }
            }
        }

        #endregion

        /// <summary>
        /// Maps a device category to a UUT type with ClassID 100, a localized name and a UUT type
        /// constant. Valve gauges, I/I converters and any unlisted category get the unknown name
        /// and ID 0, so they fall into one group in the grouped view.
        /// </summary>
        private UUTType GetACalUUTType(InstrumentCategory category)
        {
            UUTType type = new UUTType(){ClassID=100};

            switch (category)
            {
                case InstrumentCategory.DialPressureGauge:
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIALPRESSUREGAUGE");
                    type.UUTTypeID = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE;
                    break;
                case InstrumentCategory.PressureGauge:
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
                    type.UUTTypeID = UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE;
                    break;
                case InstrumentCategory.PressureTransmitter:
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
                    type.UUTTypeID = UUTTypeConstant.P_TRANSMITTER;
                    break;
                case InstrumentCategory.PressureSwitch:
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");
                    type.UUTTypeID = UUTTypeConstant.P_SWITCHES;
                    break;
                case InstrumentCategory.IPConverter:
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");
                    type.UUTTypeID = UUTTypeConstant.P_IPCONVERTERS;
                    break;
                case InstrumentCategory.ElectricContactGauge:
                    type.Name = LanguageHelper.Instance.GetString("LANG_SUBUUTTYPE_DIALPRESSUREGAUGE_ELECTRICCONTACT");
                    type.UUTTypeID = UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE;
                    break;
                case InstrumentCategory.PressureSensor:
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESENSORS");
                    type.UUTTypeID = UUTTypeConstant.P_SENSOR;
                    break;
                case InstrumentCategory.ValveGauge:
                    type.Name = LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN");
                    type.UUTTypeID = 0;
                    break;
                case InstrumentCategory.IIConverter:
                    type.Name = LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN");
                    type.UUTTypeID = 0;
                    break;
                default:
                    type.UUTTypeID = 0;
                    type.Name = LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN");
                    break;
            }

            return type;
        }

        /// <summary>
        /// Prepares a view for display. It clears the current item, adds a sort and a group
        /// description, then walks from the first item and assigns SequenceNumber 1, 2, 3 in the
        /// view's order. Numbering stops at the end of the view or at the first item that is not an
        /// ISequencedObject. The descriptions are added rather than replaced, and each caller here
        /// passes a newly built view.
        /// </summary>
        private void RefreshData(ListCollectionView lcv, string groupingPropertyName, string orderPropertyName, IValueConverter converter = null)
        {
            lcv.MoveCurrentToPosition(-1);
            lcv.SortDescriptions.Add(new SortDescription(orderPropertyName, ListSortDirection.Ascending));
            lcv.GroupDescriptions.Add(new PropertyGroupDescription(groupingPropertyName, converter));
            lcv.MoveCurrentToFirst();
            int t = 0;
            while (lcv.CurrentItem != null)
            {
                var uut = lcv.CurrentItem as Cal2.Core.Interfaces.ISequencedObject;
                if (uut != null)
                {
                    uut.SequenceNumber = ++t;
                    // MoveCurrentToNext returns false once the position moves past the last item,
                    // which ends the walk.
                    if (lcv.MoveCurrentToNext() == false)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Converts the device's pressure kind to the calibrator's sensor type. Anything other than
        /// G, A or D becomes Unknow.
        /// </summary>
        private PressureSensorType SetUUTPressureSensorType(DIPressureType pressType)
        {
            switch (pressType)
            {
                case DIPressureType.G:
                    return PressureSensorType.G;
                case DIPressureType.A:
                    return PressureSensorType.A;
                case DIPressureType.D:
                    return PressureSensorType.D;
                default:
                    return PressureSensorType.Unknow;
            }
        }

        /// <summary>
        /// Picks the sub-UUT-type code for a transmitter from its output type. Unlisted types fall
        /// back to the same code as IIConverter.
        /// </summary>
        private int GetTransmitSubUUTTypeConstant(DIPressureTransmitter instrument)
        {
            switch (instrument.TransmitterType)
            {
                case TransmitterType.IIConverter:
                    return 10030010;
                case TransmitterType.IIIConverter:
                    return 10030020;
                case TransmitterType.IVConverter:
                    return 10030030;
                default :
                    return 10030010;
            }
        }

        #region 导入

        /// <summary>
        /// 导入工作现场信息
        /// </summary>
        /// <param name="dataList">导入数据集合</param>
        /// <param name="importDataFunction">导入委托</param>
        private void ImportDutInfo(IEnumerable<APC2DutData> dataList, Func<APC2DataBase, bool> importDataFunction)
        {
            // The try block only covers the setup on the calling thread. Exceptions raised inside
            // the worker thread are not caught by this handler. When no device instance is set,
            // nothing happens.
            try
            {
                if (this.APC2deviceInstance != null)
                {
                    //导入状态--导入清空
                    this.IsEnableOperatorTask = false;
                    this.StatusFlag = 2;
                    this.CoursorFlag = true;
                    this.BarCurrentValue = 0;
                    // The progress maximum is the number of selected items. Unselected items are
                    // skipped in the loop without advancing the bar.
                    this.BarMaxValue = dataList.Where(t => t.IsSelected).Count();
                    this.IsBarVisibleFlag = true;
                    //导入数据显示框信息
                    this.ImportShowInfo = string.Format("{0}({1}/{2})\r\n", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"),
                        this.BarCurrentValue.ToString(),
                        this.BarMaxValue.ToString());

                    //统计导入的失败情况
                    this.importFailInfos = new List<string>();
                    //统计导入成功的情况
                    this.importSuccessedCount = 0;
                    //导入数据
                    Thread workThread = new Thread(() =>
                    {
                        // The loop runs on a background thread. Progress text and details go
                        // through the dispatcher, while the import delegate runs on this worker.
                        foreach (APC2DutData data in dataList)
                        {
                            if (!data.IsSelected)
                            {
                                continue;
                            }

                            // The counter is incremented before the text update, so the display
                            // reads 1/total for the first item and total/total for the last.
                            this.BarCurrentValue++;
                            this.DispatcherInvoke(() =>
                            {
                                this.ImportShowInfo = string.Format("{0}({1}/{2})", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"), this.BarCurrentValue.ToString(), this.BarMaxValue.ToString());
                                this.ImportShowDetail = data.GetDeviceInfo();
                            });

                            // importDataFunction decides success for each item, receiving the DUT
                            // as an APC2DataBase.
                            bool isSuccessfulImport = importDataFunction(data);

                            if (isSuccessfulImport)
                            {
                                this.importSuccessedCount++;
                            }
                            else
                            {
                                // A failure is recorded using the text held in ImportShowDetail,
                                // and later listed in the summary.
                                importFailInfos.Add(this.ImportShowDetail);
                            }
                        }

                        this.DispatcherInvoke(() =>
                        {
                            this.IsBarVisibleFlag = false;
                        });

                        // At least one success counts as a completed import (status 3). Its
                        // message gives the success count and, if any item failed, the failure
                        // count and each failure's detail on its own line. Zero successes,
                        // including an empty selection, gives status 4 and a plain failure
                        // message.
                        if (this.importSuccessedCount > 0)
                        {
                            this.StatusFlag = 3;
                            // 导入成功框信息
                            string msg = string.Format("{0} {1} {2}\r\n", LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFINISH"), this.importSuccessedCount, LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_TASKCOUNTS"));
                            if (importFailInfos.Count > 0)
                            {
                                msg += Environment.NewLine + string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_IMPORT_FAIL_INFO"), importFailInfos.Count);
                                msg += Environment.NewLine + string.Join(Environment.NewLine, importFailInfos);
                            }

                            this.DispatcherInvoke(() =>
                            {
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                            });
                        }
                        else
                        {
                            this.StatusFlag = 4;
                            string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                            string msg = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                            this.DispatcherInvoke(() =>
                            {
                                ACalMessageBox.ShowInfo(info, msg);
                            });
                        }

                        // After the run, whatever the outcome, the busy state and progress values
                        // are reset and the device is closed.
                        this.IsEnableOperatorTask = true;
                        this.CoursorFlag = false;
                        this.BarMaxValue = 0;
                        this.BarCurrentValue = 0;
                        this.APC2deviceInstance.Close();
                    });

                    // Applies the language helper's culture to the worker before it starts.
                    // IsBackground keeps the thread from holding the process open on exit.
                    LanguageHelper.Instance.SetNonUIThreadCulture(workThread);
                    workThread.IsBackground = true;
                    workThread.Start();
                }
            }
            catch (Exception ex)
            {
                // A setup failure resets the progress and busy flags, shows the generic failure
                // message, and passes the exception to ExceptionHelper.
                this.IsBarVisibleFlag = false;
                this.BarMaxValue = 0;
                this.BarCurrentValue = 0;
                this.CoursorFlag = false;
                this.StatusFlag = 4;
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string msg = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                this.DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(info, msg);
                });
                this.IsEnableOperatorTask = true;
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion
    }
}
