/*
 * Backs a screen that lists uncertainty evaluation records for the UUT type node chosen in a tree,
 * in two tabs. One tab holds model records (UncertaintyAccessData) and the other holds manual
 * records (MeasuringUncertaintyView). SelectedTabItemIndex, read through IsManual, decides which
 * list and selection each command works on. Changing the tab or the tree node calls Refresh, which
 * loads the list on a background thread, merges preview settings keyed by record ID into the rows,
 * and picks a selected row. Add, edit, delete and preview-setting commands open dialogs and
 * refresh when a dialog returns true. Model records can also be copied into a standalone database
 * through ArchiveCalibrationData, which writes in pages of 100 inside one transaction and passes
 * long lists to a progress dialog that calls back into it.
 */
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.Util;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.DataSync;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.UncertaintyCenter.ViewModels
{
    /// <summary>
    /// Exported under this name through the framework's export attribute. Building an instance
    /// starts loading data at once, because the constructor selects a tree node and calls Refresh.
    /// </summary>
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2ModuleEvaluationPreviewData")]
	public class EvaluationPreviewDataViewModel  : ModuleViewModel
    {
        #region Fileds
        /// <summary>
        /// UUT类型节点列表
        /// </summary>
        private ObservableCollection<TreeViewNode> _UUTTypeNodeList;

        /// <summary>
        /// 当前选中UUT类型树节点
        /// </summary>
        private TreeViewNode _SelectedUUTTypeNode;

        /// <summary>
        /// 当前选中的UUT类型相关联的校准配置方案列表
        /// </summary>
        private ObservableCollection<UUTConfiguration> _CurrentUUTTypeCalProfileList;

        /// <summary>
        /// 当前选中的校准配置方案
        /// </summary>
        private UUTConfiguration _SelectedCalProfile;

        /// <summary>
        /// 当前UUT类型下查询的不确定度评估数据列表
        /// </summary>
        private ObservableCollection<UncertaintyAccessData> _UncertaintyAccessDatas;

        /// <summary>
        /// 当前选中的数据记录
        /// </summary>
        private UncertaintyAccessData _SelectedUncertaintyAccessData;

        /// <summary>
        /// 当前选中的所有的评估记录数据
        /// </summary>
        private ObservableCollection<UncertaintyAccessData> _SelectedUncertaintyAccessDatas;

        /// <summary>
        /// Through OpenSearchFlyout and OpenCalprofile, at most one of this flag and
        /// _OpenCalProfileVisibleFlyout is true, since each toggle first clears the other.
        /// </summary>
        private bool _IsOpenSearchFlyout = false;

        private bool _OpenCalProfileVisibleFlyout = false;

        /// <summary>
        /// Flipped only by OpenDatabaseMenu; nothing else in this class reads it.
        /// </summary>
        private bool _IsOpenDatabaseMenu = false;

        /// <summary>
        /// Holds the same command instance as RefreshCommand, both after InitializeCommands and
        /// again at the end of every Refresh call, so invoking it reloads the current tab.
        /// </summary>
        private Cal2.Windows.Interfaces.IDelegateCommand _PagingRefreshCommand;

        private object _PagingRefreshCommandParameter;

        /// <summary>
        /// Paging settings for model-tab queries, filled lazily by the PagingInfo getter and passed
        /// to UncertaintyAccessDataDAO in Refresh.
        /// </summary>
        private PagingConfig _PagingInfo;

        /// <summary>
        /// Paging settings for manual-tab queries, filled lazily by the ManualPagingInfo getter and
        /// passed to MeasuringUncertaintyViewDAO in Refresh.
        /// </summary>
        private PagingConfig _ManualPagingInfo;
        #endregion
        #region Manual
        /// <summary>
        /// 可视化对象管理
        /// </summary>
        [Import]
        Cal2.Windows.Interfaces.IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Manual-tab rows, replaced by Refresh only while IsManual is true.
        /// </summary>
        private ObservableCollection<MeasuringUncertaintyView> _UncertaintyList;
        /// <summary>
        /// Single manual row that Edit and Apply act on; Delete uses the multi-row
        /// _SelectedUncertaintys instead.
        /// </summary>
        private MeasuringUncertaintyView _SelectedUncertainty;
        //全部选中列表
        private ObservableCollection<Cal2.DomainModel.TestConfiguration.MeasuringUncertaintyView> _SelectedUncertaintys;

        #endregion
        #region Properties
        /// <summary>
        /// UUT类型节点列表
        /// </summary>
        public ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get
            {
                return _UUTTypeNodeList;
            }
            set
            {
                SetPropertyValue(ref _UUTTypeNodeList, value, () => UUTTypeNodeList);
            }
        }

        /// <summary>
        /// 当前选中UUT类型树节点
        /// </summary>
        public TreeViewNode SelectedUUTTypeNode
        {
            get
            {
                return _SelectedUUTTypeNode;
            }
            set
            {
                // Storing the node comes first so the Refresh that follows queries with the new
                // node. Refresh runs on every assignment, including a repeat of the same node and
                // a null node.
                SetPropertyValue(ref _SelectedUUTTypeNode, value, () => SelectedUUTTypeNode);
                // Each call starts its own background load, so the constructor starts one load
                // here and a second after InitializeCommands.
                Refresh();
            }
        }

        /// <summary>
        /// 当前选中的UUT类型相关联的校准配置方案列表
        /// </summary>
        public ObservableCollection<UUTConfiguration> CurrentUUTTypeCalProfileList
        {
            get
            {
                return _CurrentUUTTypeCalProfileList;
            }
            set
            {
                SetPropertyValue(ref _CurrentUUTTypeCalProfileList, value, () => CurrentUUTTypeCalProfileList);
            }
        }


        /// <summary>
        /// 当前选中的校准配置方案
        /// </summary>
        public UUTConfiguration SelectedCalProfile
        {
            get
            {
                return _SelectedCalProfile;
            }
            set
            {
                // Refresh sets this to the default profile of the selected node's UUT type, and
                // Add puts it into each new model record's UUTConfiguration.
                SetPropertyValue(ref _SelectedCalProfile, value, () => SelectedCalProfile);
            }
        }

        /// <summary>
        /// 当前UUT类型下查询的不确定度评估数据列表
        /// </summary>
        public ObservableCollection<UncertaintyAccessData> UncertaintyAccessDatas
        {
            get
            {
                return _UncertaintyAccessDatas;
            }
            set
            {
                SetPropertyValue(ref _UncertaintyAccessDatas, value, () => UncertaintyAccessDatas);
            }
        }

        /// <summary>
        /// 当前选中的数据记录
        /// </summary>
        public UncertaintyAccessData SelectedUncertaintyAccessData
        {
            get
            {
                return _SelectedUncertaintyAccessData;
            }
            set
            {
                // Edit, Apply and the report commands read this row. Refresh remembers its ID and
                // selects the row with that ID again after reloading.
                SetPropertyValue(ref _SelectedUncertaintyAccessData, value, () => SelectedUncertaintyAccessData);
            }
        }

        /// <summary>
        /// 当前选中的所有的评估记录数据
        /// </summary>
        public ObservableCollection<UncertaintyAccessData> SelectedUncertaintyAccessDatas
        {
            get
            {
                return _SelectedUncertaintyAccessDatas;
            }
            set
            {
                // DataSelectionChanged rebuilds this from the grid's selected items. Refresh
                // resets it to a one-item list, and Delete and both exports act on it.
                SetPropertyValue(ref _SelectedUncertaintyAccessDatas, value, () => SelectedUncertaintyAccessDatas);
            }
        }


        public bool IsOpenSearchFlyout
        {
            get
            {
                return _IsOpenSearchFlyout;
            }
            set
            {
                SetPropertyValue(ref _IsOpenSearchFlyout, value, () => IsOpenSearchFlyout);
            }
        }

        public bool OpenCalProfileVisibleFlyout
        {
            get
            {
                return _OpenCalProfileVisibleFlyout;
            }
            set
            {
                SetPropertyValue(ref _OpenCalProfileVisibleFlyout, value, () => OpenCalProfileVisibleFlyout);
            }
        }

        public bool IsOpenDatabaseMenu
        {
            get
            {
                return _IsOpenDatabaseMenu;
            }
            set
            {
                SetPropertyValue(ref _IsOpenDatabaseMenu, value, () => IsOpenDatabaseMenu);
            }
        }

        public bool IsAlreadySelectedRecord
        {
            get
            {
                // Acts as the CanExecute test for the record-level commands. On the manual tab it
                // checks the single SelectedUncertainty, even though Delete acts on
                // SelectedUncertaintys.
                if (IsManual)
                {
                    return this.UncertaintyList != null && this.UncertaintyList.Count > 0 && this.SelectedUncertainty != null && this.SelectedUncertainty is MeasuringUncertaintyView;
                }
                else
                {
                    // True only when the model list has at least one row and a row is selected. An
                    // empty list disables the commands even if a stale selection remains.
                    return this.UncertaintyAccessDatas != null && this.UncertaintyAccessDatas.Count > 0 && this.SelectedUncertaintyAccessData != null && this.SelectedUncertaintyAccessData is UncertaintyAccessData;
                }
            }
        }



        private int _SelectedTabItemIndex = 0;
        /// <summary>
        /// 0-模型  1-人工
        /// </summary>
        public int SelectedTabItemIndex
        {
            get
            {
                return _SelectedTabItemIndex;
            }
            set
            {
                // Refresh runs only when SetPropertyValue returns true, so assigning the current
                // index again does not reload.
                if (SetPropertyValue(ref _SelectedTabItemIndex, value, () => this.SelectedTabItemIndex))
                {
                    Refresh();
                }
            }
        }

        private bool IsManual
        {
            get
            {
                // Any index other than 1, not only 0, is treated as the model tab.
                return SelectedTabItemIndex == 1;
            }
        }

        public ObservableCollection<MeasuringUncertaintyView> UncertaintyList
        {
            get { return _UncertaintyList; }
            set { SetPropertyValue(ref _UncertaintyList, value, () => UncertaintyList); }
        }

        public MeasuringUncertaintyView SelectedUncertainty
        {
            get { return _SelectedUncertainty; }
            set { SetPropertyValue(ref _SelectedUncertainty, value, () => SelectedUncertainty); }
        }

        //返回全部选中记录列表
        public ObservableCollection<MeasuringUncertaintyView> SelectedUncertaintys
        {
            get { return _SelectedUncertaintys; }
            set { SetPropertyValue(ref _SelectedUncertaintys, value, () => SelectedUncertaintys); }
        }

        public Cal2.Windows.Interfaces.IDelegateCommand PagingRefreshCommand
        {
            get { return _PagingRefreshCommand; }
            set { SetPropertyValue(ref _PagingRefreshCommand, value, () => PagingRefreshCommand); }
        }

        public object PagingRefreshCommandParameter
        {
            get { return _PagingRefreshCommandParameter; }
            set { SetPropertyValue(ref _PagingRefreshCommandParameter, value, () => PagingRefreshCommandParameter); }
        }

        public PagingConfig PagingInfo
        {
            get
            {
                //懒加载
                if (_PagingInfo == null)
                {
                    // Each paging property asks for its key with an expression naming itself, so
                    // the model and manual tabs request their settings under keys built from
                    // different expressions.
                    string key = PagingConfigManager.Instance.GeneratePagingConfigKey<PagingConfig>(() => this.PagingInfo);
                    //如果首次加载为空，则创建一个新的对象
                    _PagingInfo = PagingConfigManager.Instance.GetPagingConfig(key);
                }
                return _PagingInfo;
            }
            set { SetPropertyValue(ref _PagingInfo, value, () => this.PagingInfo); }
        }




        public PagingConfig ManualPagingInfo
        {
            get
            {
                //懒加载
                if (_ManualPagingInfo == null)
                {
                    // Same lazy pattern as PagingInfo, keyed by this property's own expression.
                    string key = PagingConfigManager.Instance.GeneratePagingConfigKey<PagingConfig>(() => this.ManualPagingInfo);
                    //如果首次加载为空，则创建一个新的对象
                    _ManualPagingInfo = PagingConfigManager.Instance.GetPagingConfig(key);
                }
                return _ManualPagingInfo;
            }
            set { SetPropertyValue(ref _ManualPagingInfo, value, () => this.ManualPagingInfo); }
        }

        #endregion
        #region Commands

        /// <summary>
        /// 刷新
        /// </summary>
        public Windows.Interfaces.IDelegateCommand RefreshCommand
        { get; private set; }

        public Windows.Interfaces.IDelegateCommand OpenSearchFlyoutCommand
        { get; private set; }

        public Windows.Interfaces.IDelegateCommand AddCommand
        { get; private set; }

        public Windows.Interfaces.IDelegateCommand EditCommand
        { get; private set; }

        public Windows.Interfaces.IDelegateCommand CopyCommand
        { get; private set; }

        public Windows.Interfaces.IDelegateCommand DeleteCommand
        { get; private set; }

        public Windows.Interfaces.IDelegateCommand ApplyCommand
        { get; private set; }

        public Windows.Interfaces.IDelegateCommand ExportReportCommand
        { get; private set; }

        public Windows.Interfaces.IDelegateCommand PreviewReportCommand
        {
            get;
            private set;
        }

        public Windows.Interfaces.IDelegateCommand PrintReportCommand
        {
            get;
            private set;
        }

        public Windows.Interfaces.IDelegateCommand DoubleEditDataCommand
        { get; private set; }


        public Windows.Interfaces.IDelegateCommand DataSelectionChangedCommand
        { get; private set; }

        public Windows.Interfaces.IDelegateCommand OnSelectedItemChangedCommand
        { get; private set; }

        public Windows.Interfaces.IDelegateCommand OpenCalProfileCommand
        { get; private set; }

        public Windows.Interfaces.IDelegateCommand OpenDatabaseMenuCommand
        { get; private set; }

        public Windows.Interfaces.IDelegateCommand ExportDataFilesCommand
        { get; private set; }

        public Windows.Interfaces.IDelegateCommand ExportToOtherDatabaseCommand
        { get; private set; }

        public Windows.Interfaces.IDelegateCommand ImportDataFilesCommand
        { get; private set; }

        #endregion

        #region Constructor

        public EvaluationPreviewDataViewModel()
        {
            // Copied from the installer profile before the tree is built, so the helper that
            // builds the nodes sees the final value.
            this.IsHideInstrumentTypes = ACalInstallerProfile.Current.IsHideDataCenterInstrumentTypes;
            // The node list must exist before the next line, which searches it for the root node
            // to select.
            UUTTypeNodeList = UUTTypeTreeViewHelper.GetUncertaintyUUTTypeNodeList();
            // Assigning through the setter starts a Refresh before InitializeCommands has run.
            // That first call's closing assignment therefore copies a RefreshCommand that is still
            // null.
            SelectedUUTTypeNode = UUTTypeTreeViewHelper.SelectAndFullyRecursiveExpandUUTTypeRootNode(UUTTypeNodeList);
            InitializeCommands();
            // This second Refresh runs with all commands created.
            Refresh();
        }

        #endregion

        #region Methods

        public void InitializeCommands()
        {
            RefreshCommand = new Cal2.Windows.Mvvm.DelegateCommand(Refresh);
            // The paging refresh and the main refresh share one command instance.
            PagingRefreshCommand = RefreshCommand;
            OpenSearchFlyoutCommand = new Cal2.Windows.Mvvm.DelegateCommand(OpenSearchFlyout);
            AddCommand = new Cal2.Windows.Mvvm.DelegateCommand(Add);
            // Record-level commands are enabled only through IsAlreadySelectedRecord. Add,
            // Refresh, the flyout toggles and import have no CanExecute test.
            EditCommand = new Cal2.Windows.Mvvm.DelegateCommand(Edit, () => IsAlreadySelectedRecord);
            CopyCommand = new Cal2.Windows.Mvvm.DelegateCommand(Copy, () => IsAlreadySelectedRecord);
            DeleteCommand = new Cal2.Windows.Mvvm.DelegateCommand(Delete, () => IsAlreadySelectedRecord);
            ApplyCommand = new Cal2.Windows.Mvvm.DelegateCommand(Apply, () => IsAlreadySelectedRecord);
            PreviewReportCommand = new Cal2.Windows.Mvvm.DelegateCommand(PreviewReport, () => IsAlreadySelectedRecord);
            PrintReportCommand = new Cal2.Windows.Mvvm.DelegateCommand(PrintRpoetReport, () => IsAlreadySelectedRecord);
            ExportReportCommand = new Cal2.Windows.Mvvm.DelegateCommand(ExportReport, () => IsAlreadySelectedRecord);
            // These three commands take raw WPF event arguments, so the view must route the
            // matching event types to them.
            DoubleEditDataCommand = new Cal2.Windows.Mvvm.DelegateCommand<MouseButtonEventArgs>(DoubleEditData);
            DataSelectionChangedCommand = new Cal2.Windows.Mvvm.DelegateCommand<SelectionChangedEventArgs>(DataSelectionChanged);
            OnSelectedItemChangedCommand = new Cal2.Windows.Mvvm.DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnSelectedItemChanged);
            OpenCalProfileCommand = new Cal2.Windows.Mvvm.DelegateCommand(OpenCalprofile);
            OpenDatabaseMenuCommand = new Cal2.Windows.Mvvm.DelegateCommand(OpenDatabaseMenu);
            ExportDataFilesCommand = new Cal2.Windows.Mvvm.DelegateCommand(ExportDataFiles, () => IsAlreadySelectedRecord);
            ExportToOtherDatabaseCommand = new Cal2.Windows.Mvvm.DelegateCommand(ExportToOtherDatabase, () => IsAlreadySelectedRecord);
            ImportDataFilesCommand = new Cal2.Windows.Mvvm.DelegateCommand(ImportDataFiles);
        }

        public void Refresh()
        {
            // Nothing here waits for or cancels a load that is already running, so quick tab or
            // node changes can run several loads at once.
            Thread thread = new Thread(() =>
            {
                try
                {
                    if (IsManual)
                    {
                        #region  //手动评估数据（本地）
                        // The manual branch queries and assigns bound properties on this
                        // background thread itself. Only the model branch moves its work through
                        // DispatcherInvoke.
                        UncertaintyList = MeasuringUncertaintyViewDAO.GetDataByCondition(ManualPagingInfo, SelectedUUTTypeNode);
                        if (UncertaintyList != null && UncertaintyList.Count > 0)
                        {
                            //获取全部不确定度设置
                            var uncertaintyConfigurations = UncertaintyConfigurationDAO.GetDataByCondition(PagingConfig.NoPaging, SelectedUUTTypeNode);
                            // Only ManualPreview settings with a RecordID are kept, keyed by
                            // RecordID. ToDictionary throws on two settings with the same
                            // RecordID, and a null configuration list leaves dictionary null so
                            // the first lookup throws. Both cases end in the outer catch.
                            var dictionary = uncertaintyConfigurations?.Where(p => p.SettingType == UncertaintySettingType.ManualPreview.TypeID && !string.IsNullOrEmpty(p.RecordID))?.ToDictionary(p => p.RecordID, p => p);
                            foreach (var item in UncertaintyList)
                            {
                                // Example: a row with ID "A" and a ManualPreview setting whose
                                // RecordID is "A" takes that setting's enabled flag, name, range
                                // and subtype text. Rows with no matching setting keep their
                                // values.
                                if (dictionary.Keys.Contains(item.ID))
                                {
                                    item.IsSettingEnabled = dictionary[item.ID].IsEnabled;
                                    item.SettingName = dictionary[item.ID].Name;
                                    item.RangeString = dictionary[item.ID].RangeString;
                                    item.SubTypeText = dictionary[item.ID].SubTypeText;
                                }
                            }
                            SequencingService.SetCollectionSequence<MeasuringUncertaintyView>(UncertaintyList);
                            // The manual tab always selects the first row after a reload, unlike
                            // the model tab, which tries to keep the previous ID.
                            SelectedUncertainty = UncertaintyList.FirstOrDefault();
                            // Any earlier multi-selection is replaced by the single first row.
                            SelectedUncertaintys = new ObservableCollection<MeasuringUncertaintyView>() { SelectedUncertainty };
                        }
                        else
                        {
                            // Only the single selection is cleared; SelectedUncertaintys keeps its
                            // previous contents.
                            SelectedUncertainty = null;
                        }
                        #endregion
                    }
                    else
                    {
                        try
                        {
                            // The waiting flag is set before the dispatched work and cleared in
                            // finally, even when that work throws.
                            IsWaittingStatus = true;
                            //Db 类型树可能有变化
                            DispatcherInvoke(() =>
                            {
                                // Captured before the list is replaced so the same record can be
                                // selected again afterwards.
                                string selectedID = SelectedUncertaintyAccessData != null ? SelectedUncertaintyAccessData.ID : "";

                                CurrentUUTTypeCalProfileList = UUTProfileDAO.GetUserEnableProfiles(SelectedUUTTypeNode);
                                // When the profile query gives null or nothing, the lambda returns
                                // here. The previous record list and selection stay as they were.
                                if (CurrentUUTTypeCalProfileList == null || CurrentUUTTypeCalProfileList.Count == 0)
                                    return;
                                // The default profile is looked up by the UUT type resolved from
                                // the selected node.
                                Cal2.Wpf.ModuleBase.UUTType selectedUUTType = UUTTypeTreeViewHelper.GetUUTTypeBySelectedNode(UUTTypeNodeList, SelectedUUTTypeNode);
                                SelectedCalProfile = UUTProfileDAO.GetDefaultUUTProfile(selectedUUTType);
                                UncertaintyAccessDatas = UncertaintyAccessDataDAO.GetDataByCondition(PagingInfo, SelectedUUTTypeNode, true);
                                if (UncertaintyAccessDatas != null && UncertaintyAccessDatas.Count > 0)
                                {
                                    //获取全部不确定度设置
                                    var uncertaintyConfigurations = UncertaintyConfigurationDAO.GetDataByCondition(PagingConfig.NoPaging, SelectedUUTTypeNode);
                                    //过滤出评估数据预览设置
                                    var dictionary = uncertaintyConfigurations?.Where(p => p.SettingType == UncertaintySettingType.ModelPreview.TypeID && !string.IsNullOrEmpty(p.RecordID))?.ToDictionary(p => p.RecordID, p => p);
                                    foreach (var item in UncertaintyAccessDatas)
                                    {
                                        if (dictionary.Keys.Contains(item.ID))
                                        {
                                            item.IsSettingEnabled = dictionary[item.ID].IsEnabled;
                                            item.SettingName = dictionary[item.ID].Name;
                                            item.RangeString = dictionary[item.ID].RangeString;
                                            item.SubTypeText = dictionary[item.ID].SubTypeText;
                                        }
                                    }
                                    SequencingService.SetCollectionSequence<UncertaintyAccessData>(UncertaintyAccessDatas);
                                    // Example: if "R7" was selected and the reloaded page still
                                    // holds "R7", that row is selected again. If it is gone or
                                    // nothing was selected, the first row is chosen.
                                    if (string.IsNullOrEmpty(selectedID) || !UncertaintyAccessDatas.Any(t => t.ID == selectedID))
                                        SelectedUncertaintyAccessData = UncertaintyAccessDatas.FirstOrDefault();
                                    else
                                        SelectedUncertaintyAccessData = UncertaintyAccessDatas.FirstOrDefault(t => t.ID == selectedID);
                                    // The multi-selection shrinks to the restored single row, so
                                    // Delete and exports after a refresh act on one record until
                                    // the grid selection changes.
                                    SelectedUncertaintyAccessDatas = new ObservableCollection<UncertaintyAccessData>() { SelectedUncertaintyAccessData };
                                }
                                else
                                {
                                    SelectedUncertaintyAccessData = null;
                                }
                            });
                        }
                        catch (Exception ex)
                        {
                            // Errors in the model branch are handled here so the finally can clear
                            // the waiting flag.
                            ExceptionHelper.HandleException(ex);
                        }
                        finally
                        {
                            IsWaittingStatus = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Required because an exception left unhandled on a thread ends the process.
                    // This catch covers the manual branch and anything outside the inner try.
                    ExceptionHelper.HandleException(ex);
                }

            });
            // A background thread does not keep the application running when the UI closes.
            thread.IsBackground = true;
            // Applied before Start so the loader thread has the culture set from its first line.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();

            // Runs as soon as the thread starts, without waiting for the load to finish.
            PagingRefreshCommand = RefreshCommand;
        }

        public void OpenSearchFlyout()
        {
            OpenCalProfileVisibleFlyout = false;
            // Closing the profile flyout first means the two flyouts are never open together
            // through these commands.
            IsOpenSearchFlyout = !IsOpenSearchFlyout;
        }

        public void Add()
        {
            if (IsManual)
            {
                #region  //添加手动评估数据

                try
                {
                    // A null argument opens the dialog for a new manual record; Edit passes a
                    // loaded record instead.
                    NewMeasuringUncertaintyViewModel viewModel = new NewMeasuringUncertaintyViewModel(null);
                    bool? open = _uiVisualizer.ShowDialog("CalUI_NewMeasuringUncertaintyView", viewModel, MyViewWindow);
                    // The list reloads only when the dialog returns true; false or a dialog closed
                    // without a result leaves it as is.
                    if (open.HasValue && open.Value)
                    {
                        Refresh();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
                #endregion
            }
            else
            {
                #region  //添加模型评估数据
                // Gives 0 when the selected node yields no UUT type, as described on GetUUTTypeID.
                int uut = GetUUTTypeID();

                  // With no model for the type, an info message is shown and no dialog opens.
                  bool isExist = UncertaintyModelDAO.IsExistUUTTypeModel(uut);
                if (isExist == false)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_DATA_NOMODEL"));
                    return;
                }
                // The record takes the profile chosen by the last Refresh and is marked as a
                // preview record.
                UncertaintyEvaluationRecord record = new UncertaintyEvaluationRecord()
                {
                    UUTConfiguration = SelectedCalProfile,
                    IsPreview = true
                };
                // Add passes true as the third argument where Edit passes false. This branch has
                // no try/catch, unlike the manual branch.
                UncertaintyEvaluationDataProgramViewModel viewModel = new UncertaintyEvaluationDataProgramViewModel(uut, record, true, false);
                bool? open = _uiVisualizer.ShowDialog("CalUI_UncertaintyEvaluationDataProgramView", viewModel);
                if (open.HasValue && open.Value)
                {
                    Refresh();
                }
                #endregion
            }
        }

        public void Edit()
        {
            if (IsManual)
            {
                #region  //编辑手动评估数据
                try
                {
                    if (SelectedUncertainty == null)
                        return;
                    // The grid row is a view object, so the full record is loaded by ID before it
                    // is edited.
                    MeasuringUncertainty measuringUncertainty = MeasuringUncertaintyDAO.GetMeasuringUncertainty(SelectedUncertainty.ID);
                    NewMeasuringUncertaintyViewModel viewModel = new NewMeasuringUncertaintyViewModel(measuringUncertainty);
                    bool? open = _uiVisualizer.ShowDialog("CalUI_NewMeasuringUncertaintyView", viewModel, MyViewWindow);
                    if (open.HasValue && open.Value)
                    {
                        Refresh();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
                #endregion
            }
            else
            {
                #region  //编辑模型评估数据

                if (SelectedUncertaintyAccessData == null)
                    return;

                // The UUT type for the dialog comes from the stored record, not from the tree
                // selection.
                UncertaintyEvaluationRecord record = UncertaintyAccessDataDAO.GetUncertaintyRecordByID(SelectedUncertaintyAccessData.ID);
                UncertaintyEvaluationDataProgramViewModel viewModel = new UncertaintyEvaluationDataProgramViewModel(record.CurrentUUTType.UUTTypeID, record, false, false);
                bool? open = _uiVisualizer.ShowDialog("CalUI_UncertaintyEvaluationDataProgramView", viewModel);
                if (open.HasValue && open.Value)
                {
                    Refresh();
                }
                #endregion
            }
        }

        public void Copy()
        {

        }

        public void Delete()
        {
            
            if (IsManual)
            {
                #region  //删除手动评估数据

                try
                {
                    // Nothing is deleted unless the user answers Yes.
                    if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes) return;

                    // Deletes every row in SelectedUncertaintys, not just SelectedUncertainty. A
                    // null list throws here into the catch below.
                    foreach (var selectItem in SelectedUncertaintys)
                    {
                        //清空映射关系表数据
                        var configs = UncertaintyConfigurationDAO.GetDatasByRecordID(selectItem.ID);
                        if (configs != null && configs.Count() > 0)
                        {
                            // Settings linked to the record through RecordID, the same link
                            // Refresh merges on, are removed before the record itself.
                            UncertaintyConfigurationDAO.DeleteCollection(configs.Select(p=>p.ID)?.ToList());
                        }
                        MeasuringUncertaintyDAO.Delete(selectItem.ID);
                    }
                    Refresh();
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
                #endregion
            }
            else
            {
                #region  //删除模型评估数据
                // The single model selection must exist to get past this check, even though the
                // deletion itself may use the multi-selection list.
                if (SelectedUncertaintyAccessData != null)
                {
                    if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes) return;

                    // A non-empty multi-selection is deleted as one batch. Otherwise only the
                    // single selected record and its settings are removed.
                    if (SelectedUncertaintyAccessDatas != null && SelectedUncertaintyAccessDatas.Count > 0)
                    {
                        foreach (UncertaintyAccessData data in SelectedUncertaintyAccessDatas)
                        {
                            var configs = UncertaintyConfigurationDAO.GetDatasByRecordID(data.ID);
                            if (configs != null && configs.Count() > 0)
                            {
                                UncertaintyConfigurationDAO.DeleteCollection(configs.Select(p => p.ID)?.ToList());
                            }
                        }
                        UncertaintyAccessDataDAO.DeleteCollection(SelectedUncertaintyAccessDatas.Select(t => t.ID).ToList());
                    }
                    else
                    {
                        var configs = UncertaintyConfigurationDAO.GetDatasByRecordID(SelectedUncertaintyAccessData.ID);
                        if (configs != null && configs.Count() > 0)
                        {
                            UncertaintyConfigurationDAO.DeleteCollection(configs.Select(p => p.ID)?.ToList());
                        }
                        UncertaintyAccessDataDAO.Delete(SelectedUncertaintyAccessData.ID);
                    }
                    Refresh();
                }
                #endregion
            }
        }

        public void Apply()
        {
            if (IsManual)
            {
                #region  //预览手动评估数据
                if (SelectedUncertainty == null)
                    return;
                // An existing preview setting for the record opens for editing; without one, a new
                // setting is pre-filled from the row.
                var config = UncertaintyConfigurationDAO.GetDataByRecordID(SelectedUncertainty.ID);
                if(config == null)
                {
                    NewConfigurationViewModel viewModel = new NewConfigurationViewModel();
                    // A new setting starts disabled, so the row's IsSettingEnabled stays false
                    // until the user enables it in the dialog.
                    viewModel.IsEnable = false;
                    viewModel.UncertaintySettingType = UncertaintySettingType.ManualPreview;
                    viewModel.SelectedUUTClassType = SelectedUncertainty.CurrentUUTClassification;
                    viewModel.SelectedUUTType = SelectedUncertainty.CurrentUUTType;
                    // If the configuration is not in the cache, config1 keeps its default value
                    // and the dialog gets no selected configuration.
                    UUTProfileDAO.TryGetUUTConfigurationFromCache(SelectedUncertainty.UUTConfigurationID, out var config1);
                    viewModel.SelectedUUTConfiguration = config1;
                    // Looked up by ID in the dialog's own list, so a record missing from that list
                    // leaves the selection empty.
                    viewModel.SelectedManualRecord = viewModel.ManualRecordList.FirstOrDefault(p => p.ID == SelectedUncertainty.ID);

                    bool? open = _uiVisualizer.ShowDialog("CalUI_NewConfigurationView", viewModel);
                    if (open.HasValue && open.Value)
                    {
                        Refresh();
                    }
                }
                else
                {
                    NewConfigurationViewModel viewModel = new NewConfigurationViewModel(config);
                    viewModel.UncertaintySettingType = UncertaintySettingType.ManualPreview;
                    bool? open = _uiVisualizer.ShowDialog("CalUI_NewConfigurationView", viewModel);
                    if (open.HasValue && open.Value)
                    {
                        Refresh();
                    }
                }
                #endregion
            }
            else
            {
                #region  //预览模型评估数据

                if (SelectedUncertaintyAccessData == null)
                    return;
                var config = UncertaintyConfigurationDAO.GetDataByRecordID(SelectedUncertaintyAccessData.ID);
                if (config == null)
                {
                    NewConfigurationViewModel viewModel = new NewConfigurationViewModel();
                    viewModel.IsEnable = false;
                    viewModel.UncertaintySettingType = UncertaintySettingType.ModelPreview;
                    viewModel.SelectedUUTClassType = UUTTypeHelper.GetUUTClassification((int)SelectedUncertaintyAccessData.UUTClassID);
                    viewModel.SelectedUUTType= UUTTypeHelper.GetUUTType((int)SelectedUncertaintyAccessData.UUTTypeID);
                    UUTProfileDAO.TryGetUUTConfigurationFromCache(SelectedUncertaintyAccessData.UUTConfigurationID,out var config1);
                    viewModel.SelectedUUTConfiguration = config1;
                    // Model and record are picked by matching IDs in the dialog's lists; no match
                    // leaves each one null.
                    viewModel.SelectedUncertaintyModel = viewModel.UncertaintyModelList.FirstOrDefault(p=>p.ID== SelectedUncertaintyAccessData.ModelID);
                    viewModel.SelectedUncertaintyRecord = viewModel.UncertaintyRecordList.FirstOrDefault(p => p.ID == SelectedUncertaintyAccessData.ID);
                   
                    bool? open = _uiVisualizer.ShowDialog("CalUI_NewConfigurationView", viewModel);
                    if (open.HasValue && open.Value)
                    {
                        Refresh();
                    }
                }
                else
                {
                    NewConfigurationViewModel viewModel = new NewConfigurationViewModel(config);
                    viewModel.UncertaintySettingType = UncertaintySettingType.ModelPreview;
                    bool? open = _uiVisualizer.ShowDialog("CalUI_NewConfigurationView", viewModel);
                    if (open.HasValue && open.Value)
                    {
                        Refresh();
                    }
                }
                #endregion
            }
        }

        public void PreviewReport()
        {
            // All three report actions read only the model-tab selection, whichever tab is
            // showing.
            if (SelectedUncertaintyAccessData == null)
                return;
            UncertaintyEvaluationRecord record = UncertaintyAccessDataDAO.GetUncertaintyRecordByID(SelectedUncertaintyAccessData.ID);
            RecordPreviewHelper.PreviewUncertaintyRecord(record);
        }

        public void PrintRpoetReport()
        {
            if (SelectedUncertaintyAccessData == null)
                return;
            UncertaintyEvaluationRecord record = UncertaintyAccessDataDAO.GetUncertaintyRecordByID(SelectedUncertaintyAccessData.ID);
            UncertaintyRecordHelper.PrintUncertaintyRecord(record);
        }

        public void ExportReport()
        {
            if (SelectedUncertaintyAccessData == null)
                return;
            UncertaintyEvaluationRecord record = UncertaintyAccessDataDAO.GetUncertaintyRecordByID(SelectedUncertaintyAccessData.ID);
            UncertaintyRecordHelper.ExportUncertaintyRecord(record);
        }

        public void OpenCalprofile()
        {
            IsOpenSearchFlyout = false;
            // Mirrors OpenSearchFlyout: the search flyout closes before this one toggles.
            OpenCalProfileVisibleFlyout = !OpenCalProfileVisibleFlyout;
        }

        /// <summary> 
        /// 双击编辑评估记录
        /// </summary>
        /// <param name="e"></param>
        private void DoubleEditData(MouseButtonEventArgs e)
        {
            //处理之后，将argument handle，不继续执行父节点的EventHandler

            
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                // A double-click on the scroll area or a column header is marked handled and opens
                // no editor.
                e.Handled = true;
                return;
            }

            if (IsManual)
            {
                if (this.UncertaintyList != null && this.UncertaintyList.Count > 0)
                {
                    // Edit acts on the current selection property, not on the element under the
                    // mouse. Handled is set only when an edit was attempted.
                    this.Edit();
                    e.Handled = true;
                }
            }
            else
            {
                if (this.UncertaintyAccessDatas != null && this.UncertaintyAccessDatas.Count > 0)
                {
                    this.Edit();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// DataSelectionChanged
        /// </summary>
        /// <param name="e">SelectionChangedEventArgs</param>
        private void DataSelectionChanged(SelectionChangedEventArgs e)
        {
			if(IsManual)
			{
				SelectedUncertaintys = new ObservableCollection<MeasuringUncertaintyView>();
				// Rebuilt from scratch on each change, so selecting three rows with the control
				// key yields a three-item list. The source must be a DataGrid holding items of the
				// current tab's type, or the cast throws.
				for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
				{
					MeasuringUncertaintyView item = (MeasuringUncertaintyView)(e.Source as DataGrid).SelectedItems[i];
					SelectedUncertaintys.Add(item);
				}
			}
			else
			{

				SelectedUncertaintyAccessDatas = new ObservableCollection<UncertaintyAccessData>();
				for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
				{
					UncertaintyAccessData item = (UncertaintyAccessData)(e.Source as DataGrid).SelectedItems[i];
					SelectedUncertaintyAccessDatas.Add(item);
				}
			}
        }

        /// <summary>
        /// OnSelectedItemChanged
        /// </summary>
        /// <param name="args"></param>
        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> args)
        {
            //保存选中的树节点
            SelectedUUTTypeNode = args.NewValue as TreeViewNode;
        }

        public void OpenDatabaseMenu()
        {
            IsOpenDatabaseMenu = !IsOpenDatabaseMenu;
        }

        public void ExportDataFiles()
        {
            // Needs both a single selection and a non-empty multi-selection; only the
            // multi-selection is exported.
            if (SelectedUncertaintyAccessData == null || SelectedUncertaintyAccessDatas.Count == 0)
                return;
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog()
            {
                Filter = "ACal Database File| *.aedf"
            };
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string path = saveFileDialog.FileName;
                //从原始数据库cp一份
                File.Copy(Cal2FileSystem.Instance.FACTORY_DATABASE_PATH, path, true);
                //去掉只读属性
                FileSysHelper.RemoveFileReadOnly(path);
                //更新其他方式创建的数据库,自动升级
                bool updateResult = ACalStandaloneDbService.UpdateDatabaseFile(path);
                // If the upgrade fails, the copied file stays on disk and no records are written.
                if (updateResult == false)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL"));
                    return;
                }
                //拷贝源库的校准数据到目标库
                string connString = Cal2Context.GetStandaloneConnectionString(path);
                // More than 100 records sends the work through the progress dialog, as in
                // ArchiveCalibrationData.
                bool dataResult = ArchiveCalibrationData(connString, SelectedUncertaintyAccessDatas.ToList());
                if (dataResult == true)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                }
                else
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILEERROR"));
                }
            }
        }

        public void ExportToOtherDatabase()
        {
            Cal2.Wpf.Business.ViewModels.DBManagerViewModel viewmodel = new Wpf.Business.ViewModels.DBManagerViewModel(true, true);
            bool? open = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_DBManagerView", viewmodel, MyViewWindow);
            if (open.HasValue && open.Value)
            {
                DBModelInstance dBModelInstance = viewmodel.SelectedDB;
                // The target is the standalone database file inside the chosen instance's folder;
                // if it is missing, the method returns without a message.
                string targetDbPath = Path.Combine(dBModelInstance.Path, Cal2FileSystem.Instance.StandaloneDbFileName);
                if (!File.Exists(targetDbPath))
                {
                    return;
                }
                //更新其他方式创建的数据库,自动升级
                bool updateResult = ACalStandaloneDbService.UpdateDatabaseFile(targetDbPath);
                if (updateResult == false)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL"));
                    return;
                }
                //拷贝源库的校准数据到目标库
                string connString = Cal2Context.GetStandaloneConnectionString(targetDbPath);
                // A null selection list reaches ArchiveCalibrationData as null, which returns
                // false and shows the error message.
                bool dataResult = ArchiveCalibrationData(connString, SelectedUncertaintyAccessDatas?.ToList());

                if (dataResult == true)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                }
                else
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILEERROR"));
                }
            }
        }

        public void ImportDataFiles()
        {
            ACalDataSyncTool.MigrateByACalModuleIDAndShowProgressView(this.ModuleInfo.ModuleID, MyViewWindow, "ACal Data File|*.aedf");
            // Reloads whatever the import outcome, because the import call's result is not
            // checked.
            Refresh();
        }

        public bool ArchiveCalibrationData(string targetDbConnectString, List<UncertaintyAccessData> dataViewList, ProgressValue value = null)
        {
            // Null or empty input writes nothing and reports false.
            if (dataViewList == null || dataViewList.Count == 0)
                return false;
            const int pageSize = 100;
            // A long list with no progress object is handed to the progress dialog along with this
            // method. The dialog's own call, if it passes a progress object, takes the else branch
            // and does the copying.
            if (dataViewList.Count > pageSize && value == null)
            {
                bool? result = null;
                DispatcherInvoke(() =>
                {
                    ExportProgressShowViewModel<UncertaintyAccessData> viewmodel = new ExportProgressShowViewModel<UncertaintyAccessData>(targetDbConnectString, dataViewList, ArchiveCalibrationData);
                    result = ServiceLocator.Instance.Resolve<Cal2.Windows.Interfaces.IUIVisualizer>().ShowDialog("Cal2UI_SoftwareBusiness_ProgressShowView", state: viewmodel, owner: MyViewWindow);
                });
                // Success is reported only when the dialog returns true.
                return result.HasValue && result.Value;
            }
            else
            {
                try
                {
                    int index = 1;
                    int total = dataViewList.Count;
                    // Example with 250 rows: page 1 copies rows 0 to 99, page 2 rows 100 to 199,
                    // page 3 rows 200 to 249. The do-while always runs its first page.
                    int pageCount = ACalDataSyncTool.GetPageCount(total, pageSize);
                    using (Cal2Context targetDbContext = new Cal2Context("ACalStandalone"))
                    {
                        // The context is built by name and then pointed at the target file before
                        // any query, so every read and write below uses the target database.
                        targetDbContext.Database.Connection.ConnectionString = targetDbConnectString;
                        // One transaction covers all pages. A failure on any page rolls back the
                        // pages already saved, so the target gets all of the rows or none.
                        using (var tran = targetDbContext.Database.BeginTransaction())
                        {
                            try
                            {
                                do
                                {
                                    var sourceData = dataViewList.Skip((index - 1) * pageSize).Take(pageSize).ToList();
                                    // Rows are read again from the source database by ID rather
                                    // than taken from the grid objects, so the full stored data is
                                    // copied.
                                    var targetDatas = UncertaintyAccessDataDAO.GetDataByIDList(sourceData.Select(t => t.ID).ToList()).ToList();
                                    for (int i = 0; i < targetDatas.Count; i++)
                                    {
                                        string id = targetDatas[i].ID;
                                        // Checked against the target per row: new IDs are inserted
                                        // and existing ones are overwritten, so a repeated export
                                        // updates rows instead of duplicating them.
                                        if (targetDbContext.Set<UncertaintyAccessData>().Count(t => t.ID == id) <= 0)
                                            targetDbContext.Set<UncertaintyAccessData>().Add(targetDatas[i]);
                                        else
                                            targetDbContext.Update(targetDatas[i].ID, targetDatas[i]);
                                        if (value != null)
                                        {
                                            value.TotalValue = total;
                                            // Example: row index 4 on page 2 reports 100 + 4 + 1 =
                                            // 105 of the total.
                                            value.GoneValue = (index - 1) * pageSize + i + 1;
                                        }
                                    }
                                    var sCount = targetDbContext.SaveChanges();
                                } while (++index <= pageCount);
                                tran.Commit();
                                return true;
                            }
                            catch (Exception ex)
                            {
                                // Only logged here; the callers show the success or error message.
                                Cal2Logger.Instance.Exception(ex);
                                tran.Rollback();
                                return false;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures raised while the context or transaction is being created,
                    // before the inner try starts.
                    Cal2Logger.Instance.Exception(ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the UUT type used when adding a model record. A root node gives the first type
        /// of its first classification, a classification node gives its first type, and a type node
        /// gives its own type. Anything else gives 0. A classification node with no types gives 0.
        /// For a root node, an empty first classification makes FirstOrDefault return null, and the
        /// line then throws.
        /// </summary>
        public int GetUUTTypeID()
        {
            int uutTypeID = 0;
            if (SelectedUUTTypeNode != null && SelectedUUTTypeNode.ParentNode == null)
            {
                if (SelectedUUTTypeNode.Nodes != null && SelectedUUTTypeNode.Nodes.Count > 0)
                {
                    uutTypeID = ((SelectedUUTTypeNode.Nodes.FirstOrDefault().DataContext as Cal2.Wpf.ModuleBase.UUTClassification).UUTTypeList.FirstOrDefault().UUTTypeID);
                }
            }
            else if (SelectedUUTTypeNode is UUTClassificationsTreeviewNode)
            {
                uutTypeID = (SelectedUUTTypeNode.DataContext as Cal2.Wpf.ModuleBase.UUTClassification).UUTTypeList.FirstOrDefault()?.UUTTypeID ?? 0;
            }
            else if (SelectedUUTTypeNode is UUTTypeTreeviewNode)
            {
                // If the node's DataContext is not a UUTType, the as cast gives null and this line
                // throws.
                uutTypeID = (SelectedUUTTypeNode.DataContext as Cal2.Wpf.ModuleBase.UUTType).UUTTypeID;
            }

            return uutTypeID;
        }

       
        #endregion
    }
}
