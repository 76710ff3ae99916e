/*
 * Manages the units under test (UUTs) of a temperature calibration task: adding them from a
 * dialog, editing, removing or clearing them, tracking the grid selection, and routing scanned
 * barcodes. Adding, editing and removing a UUT each update Task.UUTList, renumber it with
 * SequencingService and then rerun SmartSetCalSettingParameter, so calibration settings follow the
 * current list. Adds and removals also call AddUUTForEachCalPoint or RemoveUUTForEachCalPoint for
 * each unit. For cheap-metal thermocouples it fills each unit's compensating-cable choices from
 * the database and remembers the chosen cable per UUTID in Task.TemperatureCompensatingCablesDic,
 * falling back to a per-subtype default stored through SystemSetDAO.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data.Entity.Validation;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Cal2.Core;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.MetrologyBase.Scanner;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public partial class NewTemperatureCalTaskViewModel : ViewModel
    {
        /// <summary>
        /// Converts each domain UUT returned by the add dialog into a TemperatureUUTInfo through
        /// UUTBaseInfo.CreateInstance, then hands the batch to the generic HandleNewUUT. That
        /// overload takes its own count of the UUTs already in the task.
        /// </summary>
        private void HandleNewUUT(ObservableCollection<Cal2.DomainModel.UUT> uutList, int uutCount)
        {
            var newUUT = new List<TemperatureUUTInfo>();

            foreach (var uut in uutList)
            {
                var tempUUT = UUTBaseInfo.CreateInstance(uut) as TemperatureUUTInfo;

                newUUT.Add(tempUUT);
            }

            HandleNewUUT(newUUT);
        }

        /// <summary>
        /// 处理新UUT
        /// </summary>
        /// <param name="dutInfos"></param>
        public void HandleNewUUT<T>(IEnumerable<T> dutInfos) where T : TemperatureUUTInfo
        {
            // Counted before the loop, so this is the number of UUTs already in the task. Zero
            // means this batch is the first one, which makes AutoChooseCalParameter run further
            // down. Example: empty task plus 3 units gives 0, so auto-choose runs; adding 2 more
            // later gives 3, so it is skipped.
            var uutCount = Task.UUTList.Count();

            foreach (var tempUUT in dutInfos)
            {
                var uutInfo = tempUUT;
                uutInfo.IsCalibrating = true;


                // Units without an ID get a fresh one, because UUTID is the key under which the
                // chosen compensating cable is stored in Task.TemperatureCompensatingCablesDic.
                if (string.IsNullOrEmpty(uutInfo.UUTID))
                    uutInfo.UUTID = Cal2Guid.NewGuid();

                Task.UUTList.Add(uutInfo);

                AddUUTForEachCalPoint(uutInfo);
            }

            // The list is renumbered once, after the whole batch has been added.
            SequencingService.SetCollectionSequence(Task.UUTList);

            //显示第一行UUT
            if (Task.UUTList.Count > 0)
            {
                // Selection moves to the first row, and UUTSelectedItems is rebuilt to hold only
                // that row, so RemoveUUT acts on what is shown as selected.
                SelectedUUT = Task.UUTList[0];
                UUTSelectedItems = new ObservableCollection<TemperatureUUTInfo>();
                UUTSelectedItems.Add(SelectedUUT);
            }

            //自动设置校准参数
            if (uutCount == 0)
                AutoChooseCalParameter();

            // Runs only in cheap-thermocouple mode, and only after the new units are in
            // Task.UUTList, because RefreshCompensatingCableInfo walks that list.
            if (IsCalCheapTC)
                RefreshCompensatingCableInfo();

            // Called after AutoChooseCalParameter, so its configuration-specific overrides are
            // applied on top of the automatic choice.
            SmartSetCalSettingParameter();

            //智能选择廉金属测试点
            SetCheapMetalTCCalibrationPoints();
        }

        protected void BatchNewUUT()
        {
            int uutCount = Task.UUTList.Count;

            // Opens the add-UUT dialog for the selected UUT type and configuration. Units are
            // added only on a true result; a false or null result leaves the task unchanged.
            var viewModel = new AddTemperatureUUTViewModel(SelectedUUTType, false, SelectedUUTConfiguration);
            var newUUTBool = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_UUT_AddTemperatureUUTView", viewModel,
                "Cal2UINewTemperatureCalTaskView");
            if (newUUTBool != null && newUUTBool.Value)
            {
                HandleNewUUT(viewModel.UUTList, uutCount);
            }
        }

        /// <summary>
        /// Double-click handler for the UUT grid. Clicks that land on the scroll viewer or a column
        /// header are swallowed without opening the editor, so only row clicks edit. The event is
        /// marked handled on every path.
        /// </summary>
        public void DoubleEditUUT(MouseButtonEventArgs e)
        {
            var hoverObj = e.MouseDevice.DirectlyOver;
            if (hoverObj is ScrollViewer || hoverObj is DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }

            if (SelectedUUT != null)
            {
                EditUUT();
            }

            e.Handled = true;
        }

        private void EditUUT()
        {
            try
            {
                // The selected info is turned back into a domain UUT for the edit dialog; if that
                // conversion yields null, nothing is edited.
                var uut = SelectedUUT.ConvertToUUT();
                if(uut==null)
                {
                    return;
                }
                
                var model = new EditUUTViewModel(uut, null, SelectedUUTConfiguration, false)
                {
                    Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                    IsShowEditBatchButton = false
                };

                var editUutBool = _uiVisualizer.ShowDialog("EditUUTView", model, MyViewWindow);
                if (editUutBool != null && editUutBool.Value)
                {
                    // A new info object is built from the edited UUT, so the UUT type may change.
                    // The TDAP connection and device address are copied over from the old entry so
                    // the replacement keeps them.
                    var newUUT = UUTBaseInfo.CreateInstance(model.UUT) as TemperatureUUTInfo;
                    newUUT.TdapDCInfo = SelectedUUT.TdapDCInfo;
                    newUUT.DeviceAddress = SelectedUUT.DeviceAddress;

                    // The compensating-cable setting carries over only when both the old and the
                    // new entry are CheapMetalTCInfo. If the edit changes the type away from cheap
                    // metal, the setting is dropped.
                    var cable = SelectedUUT is CheapMetalTCInfo ? (SelectedUUT as CheapMetalTCInfo).CompensatingCableSetting : null;
                    if (newUUT is CheapMetalTCInfo)
                        (newUUT as CheapMetalTCInfo).CompensatingCableSetting = cable;

                    //替换被选UUT数据
                    var index = Task.UUTList.IndexOf(SelectedUUT);

                    Task.UUTList.RemoveAt(index);
                    Task.UUTList.Insert(index, newUUT);
                    SequencingService.SetCollectionSequence(Task.UUTList);

                    SelectedUUT = newUUT;


                    //修改类型，可能会导致 校准参数不兼容，所以需要重新选择
                    SmartSetCalSettingParameter();

                    //智能选择廉金属测试点
                    SetCheapMetalTCCalibrationPoints();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void RemoveUUT()
        {
            try
            {
                // Null when nothing has been selected since the last remove or clear, in which
                // case no question is asked.
                if (UUTSelectedItems == null)
                    return;

                var messageBoxResult = ACalMessageBox.ShowQuestion(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE"));
                if (messageBoxResult != MessageBoxResult.Yes)
                    return;


                // The loop walks UUTSelectedItems rather than Task.UUTList, so removing from the
                // task list inside the loop does not disturb the enumeration.
                foreach (var item in UUTSelectedItems)
                {
                    Task.UUTList.Remove(item);
                    RemoveUUTForEachCalPoint(item);
                }
                SequencingService.SetCollectionSequence(Task.UUTList);

                // The selection is cleared, so a second Remove does nothing until the user selects
                // rows again.
                UUTSelectedItems = null;

                //显示第一行UUT
                if (Task.UUTList != null && Task.UUTList.Count > 0)
                {
                    SelectedUUT = Task.UUTList[0];
                }
                else
                {
                    SelectedUUT = null;
                }

                // Rerun because the remaining units may no longer satisfy the all-noble-metal or
                // all-winding-thermometer rules in SmartSetCalSettingParameter.
                SmartSetCalSettingParameter();            }
            catch (System.Data.Entity.Core.EntityException ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        private void ClearAllUUT()
        {
            if (ACalMessageBox.ShowQuestion(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SURETOCLEARUUTLIST")) !=
                MessageBoxResult.Yes)
                return;

            // Walks backwards so that RemoveAt(i) only shifts entries that have already been
            // visited. Each removed unit is also taken out of the calibration points.
            for (var i = Task.UUTList.Count - 1; i >= 0; i--)
            {
                var item = Task.UUTList[i];

                Task.UUTList.RemoveAt(i);
                RemoveUUTForEachCalPoint(item);
            }

            UUTSelectedItems = null;
            SelectedUUT = null;
        }

        /// <summary>
        /// 清除全部被测仪表
        /// </summary>
        /// <param name="showMsg">是否显示消息框</param>
        private void ClearAllUUT(bool showMsg)
        {
            // The confirmation is asked only when showMsg is true; with false, the list is cleared
            // silently.
            if (showMsg && ACalMessageBox.ShowQuestion(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SURETOCLEARUUTLIST")) !=
                MessageBoxResult.Yes)
                return;

            // Clears the list in one call, without per-point removal. It also drops
            // LabDeviceDUTInfo and resets test-item profiles through ClearAllTestItemProfile.
            Task.UUTList.Clear();
            Task.LabDeviceDUTInfo = null;
            ClearAllTestItemProfile();

            UUTSelectedItems = null;
            SelectedUUT = null;
        }

        private void UUTSelectionChanged(SelectionChangedEventArgs e)
        {
            // UUTSelectedItems is rebuilt from the grid's current selection on every change, so it
            // always mirrors the DataGrid. The event source must be a DataGrid for the casts to
            // succeed.
            UUTSelectedItems = new ObservableCollection<TemperatureUUTInfo>();
            for (var i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                var item = (TemperatureUUTInfo)(e.Source as DataGrid).SelectedItems[i];
                UUTSelectedItems.Add(item);
            }

            e.Handled = true;
        }

        #region 补偿导线相关功能
        /// <summary>
        /// For each cheap-metal UUT with a subtype, builds its cable list and picks its selected
        /// cable. A stored choice in Task.TemperatureCompensatingCablesDic wins; if that cable no
        /// longer exists, the default cable is used. With no stored choice, the default is used and
        /// recorded.
        /// </summary>
        private void RefreshCompensatingCableInfo()
        {
            if (Task == null || Task.UUTList == null) return;

            var dataList = new ObservableCollection<TemperatureCompensatingCable>(TemperatureCompensatingCableDAO.GetData());
            // The Empty entry is placed first, so when it passes the IsEmpty test in the filter
            // below it becomes each list's first item and the final fallback.
            dataList.Insert(0, TemperatureCompensatingCable.Empty);

            if (Task.TemperatureCompensatingCablesDic == null)
                Task.TemperatureCompensatingCablesDic = new Dictionary<string, string>();

            //遍历所有UUT
            foreach (var uut in Task.UUTList)
            {
                var cheapMetalTCInfo = uut as CheapMetalTCInfo;
                if (cheapMetalTCInfo == null || cheapMetalTCInfo.SubUUTType == null) continue;

                if (cheapMetalTCInfo.CompensatingCableSetting == null)
                    cheapMetalTCInfo.CompensatingCableSetting = new TemperatureCompensatingCableToDUT();

                // Each UUT gets its own collection, holding only the cables whose SubTypeID
                // matches the UUT's subtype, plus the empty entry.
                cheapMetalTCInfo.CompensatingCableSetting.CableList
                    = new ObservableCollection<TemperatureCompensatingCable>(dataList.Where(t => t.SubTypeID == uut.SubUUTType.UUTTypeID || t.IsEmpty()));

                //尝试恢复被测仪表，选率的导线
                var seletedCableTemp =
                    cheapMetalTCInfo.CompensatingCableSetting.CableList.FirstOrDefault();
                // Example: the dictionary holds {A: C7}. If UUT A's list contains C7, C7 is
                // selected. If C7 is no longer in the list, the default is looked up and the
                // dictionary entry is overwritten.
                if (!string.IsNullOrEmpty(uut.UUTID) && Task.TemperatureCompensatingCablesDic.ContainsKey(uut.UUTID))
                {
                    seletedCableTemp =
                        cheapMetalTCInfo.CompensatingCableSetting.CableList.FirstOrDefault(
                            t => t.ID == Task.TemperatureCompensatingCablesDic[uut.UUTID]);

                    //如果没有，则设置为默认线
                    if (seletedCableTemp == null)
                    {
                        var defaultCacheId = GetDefaultCableID(cheapMetalTCInfo);
                        seletedCableTemp =
                            cheapMetalTCInfo.CompensatingCableSetting.CableList.FirstOrDefault(
                                t => t.ID == defaultCacheId) ?? cheapMetalTCInfo.CompensatingCableSetting.CableList.FirstOrDefault();
                        // Runs only when the stored cable ID is not in this UUT's list. If the
                        // default ID is not in the list either, the empty first entry is used.
                        Task.TemperatureCompensatingCablesDic[uut.UUTID] = seletedCableTemp.ID;
                    }
                }
                else
                {
                    // With no stored choice, the default ID comes from system settings or from the
                    // first non-empty cable. The choice is recorded only when that ID is
                    // non-empty; otherwise the first entry stays selected and nothing is stored.
                    var defaultCacheId = GetDefaultCableID(cheapMetalTCInfo);
                    if (!string.IsNullOrEmpty(defaultCacheId))
                    {
                        seletedCableTemp =
                            cheapMetalTCInfo.CompensatingCableSetting.CableList.FirstOrDefault(
                                t => t.ID == defaultCacheId) ?? seletedCableTemp;

                        Task.TemperatureCompensatingCablesDic.Add(uut.UUTID, seletedCableTemp.ID);
                    }
                }

                // The selection is set on every path, so each processed UUT ends with its cable
                // chosen.
                cheapMetalTCInfo.CompensatingCableSetting.SeletedCable = seletedCableTemp;
            }
        }

        /// <summary>
        /// 打开配置补偿导线型号菜单
        /// </summary>
        private void SetCompensatingCable(UUTBaseInfo uutInfo)
        {
            // Closes the cable menu on every other cheap-metal UUT before opening this one's, so
            // at most one menu is open at a time.
            var cheapMetalTC = uutInfo as CheapMetalTCInfo;
            if (Task == null || Task.UUTList == null || cheapMetalTC == null) return;

            foreach (var tempUUT in Task.UUTList)
            {
                var tempCheapMetalTC = tempUUT as CheapMetalTCInfo;
                if (tempCheapMetalTC == null || tempCheapMetalTC.CompensatingCableSetting == null) continue;
                tempCheapMetalTC.CompensatingCableSetting.IsOpenSetCableMenu = false;
            }

            cheapMetalTC.CompensatingCableSetting.IsOpenSetCableMenu = true;
        }

        /// <summary>
        /// 被测仪表导线型号修改
        /// </summary>
        private void SeletedCompensatingCableChanged(UUTBaseInfo uutInfo)
        {
            // Records the newly selected cable ID under the UUT's ID, replacing any earlier entry.
            // Units without an ID are not recorded, so RefreshCompensatingCableInfo cannot restore
            // their choice.
            var cheapMetalTC = uutInfo as CheapMetalTCInfo;
            if (cheapMetalTC == null || cheapMetalTC.CompensatingCableSetting == null ||
                cheapMetalTC.CompensatingCableSetting.SeletedCable == null)
                return;

            if (Task.TemperatureCompensatingCablesDic == null)
                Task.TemperatureCompensatingCablesDic = new Dictionary<string, string>();

            //关联到指定的UUT
            if (!string.IsNullOrEmpty(uutInfo.UUTID))
            {
                if (Task.TemperatureCompensatingCablesDic.ContainsKey(uutInfo.UUTID))
                {
                    //map value (selectedcabledID)
                    Task.TemperatureCompensatingCablesDic[uutInfo.UUTID] =
                        cheapMetalTC.CompensatingCableSetting.SeletedCable.ID;
                }
                else
                {
                    Task.TemperatureCompensatingCablesDic.Add(uutInfo.UUTID,
                        cheapMetalTC.CompensatingCableSetting.SeletedCable.ID);
                }
            }
        }

        /// <summary>
        /// 配置补偿导线
        /// </summary>
        /// <param name="uutInfo"></param>
        private void ConfigCompensatingCable(UUTBaseInfo uutInfo)
        {
            try
            {
                // Opens the cable management dialog for this unit's subtype. Any non-null result,
                // false included, reloads every unit's cable list from the database.
                var viewModel = new TemperatureCompensatingCableManagementViewModel(uutInfo.SubUUTType);

                var editUutBool =
                    _uiVisualizer.ShowDialog("Cal2UI_Temperature_CompensatingCable_Management_View",
                        viewModel);

                if (editUutBool != null)
                    RefreshCompensatingCableInfo();

            }
            catch (Exception exception)
            {
                ExceptionHelper.HandleException(exception);
            }
        }

        /// <summary>
        /// 同机型都使用这根补偿线
        /// </summary>
        /// <param name="uutInfo"></param>
        private void AppliedCableToSameSubTypeUUT(UUTBaseInfo uutInfo)
        {
            // Copies the current unit's selected cable to every cheap-metal UUT of the same
            // subtype that is not IsLevel1TC. The cable is matched by ID in each target's own
            // list, and a target without a match falls back to its first entry.
            var currentUUT = uutInfo as CheapMetalTCInfo;
            if (Task == null || Task.UUTList == null || currentUUT == null || currentUUT.CompensatingCableSetting == null ||
                currentUUT.CompensatingCableSetting.SeletedCable == null)
                return;

            foreach (var uut in Task.UUTList)
            {
                var tempUUT = uut as CheapMetalTCInfo;
                if (tempUUT == null || tempUUT.SubUUTType == null || tempUUT.SubUUTType.UUTTypeID != uutInfo.SubUUTType.UUTTypeID || tempUUT.IsLevel1TC()) continue;

                var seletedCable = tempUUT.CompensatingCableSetting.CableList.FirstOrDefault(t => t.ID == currentUUT.CompensatingCableSetting.SeletedCable.ID);
                tempUUT.CompensatingCableSetting.SeletedCable = seletedCable ?? tempUUT.CompensatingCableSetting.CableList.FirstOrDefault();
            }

            // Closes the current unit's cable menu once the cable has been applied.
            currentUUT.CompensatingCableSetting.IsOpenSetCableMenu = false;
        }

        /// <summary>
        /// 设置选择项为当前被选导线的默认线(当前机型)
        /// </summary>
        /// <param name="uutInfo"></param>
        private void SetDefaultCable(UUTBaseInfo uutInfo)
        {
            // Saves the selected cable ID as the default for this subtype under the client ID and
            // the "DefaultTempCompensatingCable" key. GetDefaultCableID reads that same value
            // back.
            var cheapMetalTC = uutInfo as CheapMetalTCInfo;
            if (cheapMetalTC == null || cheapMetalTC.CompensatingCableSetting == null ||
                cheapMetalTC.CompensatingCableSetting.SeletedCable == null)
                return;

            var systemSetDAO = new SystemSetDAO(TestConfigurationGlobal.ClientID, "DefaultTempCompensatingCable");
            systemSetDAO.SetValue(TestConfigurationGlobal.ClientID, "DefaultTempCompensatingCable", "",
                cheapMetalTC.SubUUTType.UUTTypeID.ToString(),
                cheapMetalTC.CompensatingCableSetting.SeletedCable.ID);

            // Persists the setting, so the default also applies in later sessions.
            systemSetDAO.Save();
            cheapMetalTC.CompensatingCableSetting.IsOpenSetCableMenu = false;
        }
        #endregion

        #region TDAP

        /// <summary>
        /// 移除被测仪表的TDAP设备连接
        /// </summary>
        private void ShowComponent(UUTBaseInfo uutInfo)
        {
            // Asks whether to remove the unit's TDAP connection. On Yes it clears the TDAP flag
            // and info, and also the flag on the underlying domain UUT when there is one.
            if (uutInfo != null && uutInfo.TdapDCInfo != null)
            {
                var removeResult = ACalMessageBox.ShowQuestion(
                    LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TDAP_REMOVE"));

                if (removeResult == MessageBoxResult.Yes)
                {
                    uutInfo.IsTDAPDevice = false;
                    uutInfo.TdapDCInfo = null;

                    if (uutInfo.UUT != null)
                    {
                        uutInfo.UUT.IsTDAPUUT = false;
                    }
                }
            }
        }
        #endregion

        #region common funcion
        /// <summary>
        /// 获取设备类型的默认补偿导线ID
        /// </summary>
        /// <param name="uutInfo"></param>
        private string GetDefaultCableID(UUTBaseInfo uutInfo)
        {
            // Returns an empty string for anything that is not a cheap-metal TC or that is
            // IsLevel1TC. Otherwise a stored default for the subtype wins; failing that, the first
            // non-empty cable in the unit's list is used. Example: no stored default and list
            // [Empty, C3, C5] gives C3.
            var id = string.Empty;
            var cheapMetalTC = uutInfo as CheapMetalTCInfo;
            if (cheapMetalTC != null && !cheapMetalTC.IsLevel1TC())
            {
                var systemSetDao = new SystemSetDAO(TestConfigurationGlobal.ClientID, "DefaultTempCompensatingCable");
                var defaultSetCable = systemSetDao.GetValue(TestConfigurationGlobal.ClientID,
                    "DefaultTempCompensatingCable",
                    cheapMetalTC.SubUUTType.UUTTypeID.ToString(), "");

                if (defaultSetCable != null)
                {
                    id = defaultSetCable.Value;
                }
                else
                {
                    if (cheapMetalTC.CompensatingCableSetting.CableList != null)
                    {
                        var subItem =
                            cheapMetalTC.CompensatingCableSetting.CableList.FirstOrDefault(t => !t.IsEmpty());

                        if (subItem != null)
                            id = subItem.ID;
                    }
                }
            }

            return id;
        }
        #endregion

        /// <summary>
        /// 智能设置校准参数属性
        /// </summary>
        private void SmartSetCalSettingParameter()
        {
            //当是NEW tasking 或 复制任务作为新任务时，需要进行智能任务类型设定
            if (IsNew || Task.IsCopy)
            {
                // Only for new or copied tasks with the first hard-coded configuration ID whose
                // first UUT is noble metal. Example: [Noble, Noble] sets 2, [Noble, Cheap] sets 1,
                // and [Cheap, Noble] skips the block because the first UUT is not noble.
                if (SelectedUUTConfiguration != null && SelectedUUTConfiguration.ID == "5554B50797FE4463A0720D2B8DD7E648" &&
                    Task.UUTList?.FirstOrDefault() is NobleMetalTCInfo == true)
                {
                    //补偿表检-如果表型是贵金属就自动进行全测点校准
                    var isPlantinumMetal = Task.UUTList.All(uut => uut is NobleMetalTCInfo);
                    if (isPlantinumMetal)
                        Task.CalSetting.TestGroupsOfIndicatorItem = 2; //全量程测试
                    else
                        Task.CalSetting.TestGroupsOfIndicatorItem = 1; //标准量程测试

                    UpdateCalParameter();
                }
            }

            //被测仪表均为未启用远传信号的绕组温度计时，禁用指示灯查询项
            if (TestItemViewModels != null && SelectedUUTConfiguration != null &&
                (SelectedUUTConfiguration.ID == "3A0EB93174C045AD86D7A2CE34A87A99" ||
                SelectedUUTConfiguration.ID == "A613E339B43643D38331920390454680"))
            {
                // For the two other hard-coded configuration IDs, the indicator-lamp query item is
                // switched off when every UUT is a winding thermometer without teletransmission
                // signal. It is only switched off here, never back on. All returns true on an
                // empty list, so an empty list also disables it.
                var TemperatureCalItem = TestItemViewModels.Where(t => t.TestItem.Type == TemperatureCalibrationItemType.TransformerWindingThermometerIndicatorLampQuery);
                var TemperatureCalItemFirst = TemperatureCalItem.FirstOrDefault();
                if (TemperatureCalItemFirst != null && TemperatureCalItemFirst.TestItem.IsEnable == true)
                {
                    var isPlantinumMetal = Task.UUTList.All(t => (t is TransformerWindingThermometerInfo && !(t as TransformerWindingThermometerInfo).IsEnabledTeletransmissionSignal));
                    if (isPlantinumMetal)
                        TemperatureCalItemFirst.TestItem.IsEnable = false;
                }
            }

            // When the task can be modified and the configuration matches the third ID,
            // AutoChooseCalParameter runs on every call, not only for the first batch.
            if (CanModifyTask)
            {
                if (SelectedUUTConfiguration != null && SelectedUUTConfiguration.ID == "9528DE827C8841B1BFB2871FF6353382")
                {
                    AutoChooseCalParameter();
                }
            }



        }

        /// <summary>
        /// Handles MODULE_BARCODE messages on the UI dispatcher. Scans are ignored unless this
        /// module's view is active and the scan is of UUT type.
        /// </summary>
        [MessageMediatorTarget("MODULE_BARCODE")]
        public void BarCode(BarCodeMessage barCodeMsg)
        {
            DispatcherBeginInvoke(() =>
            {
                try
                {
                    //不在本模块，屏蔽工艺模块消息
                    if (ModuleManager.Instance.CurrentModuleActivatedViewKey != "Cal2UINewTemperatureCalTaskView")
                        return;

                    // Exceptions thrown in the dispatched action are caught inside it and passed
                    // to ExceptionHelper, because the delegate runs later, outside the caller.
                    var currentBarCodeMsg = barCodeMsg.Message as BarCodeData;
                    if (currentBarCodeMsg.ScannerDataType != ScannerDataType.UUT)
                        return;
                    // In XCal mode the platform handler is used. Otherwise the user-plugin query
                    // is used when it is enabled, and the default device rules when it is not.
                    if (IsXCal)
                    {
                        PlatformnUUTBarcodeHandler(currentBarCodeMsg);
                    }
                    else
                    {
                        if (UserPluginProfile.EnabledBarcodeQuery)
                        {//调用SQLSERVER查询条码
                            UserPluginBarcodeHandler(currentBarCodeMsg);
                        }
                        else
                        {//设备规则自行处理
                            DefaultBarcodeHandler(currentBarCodeMsg);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
            });
        }

    }
}
