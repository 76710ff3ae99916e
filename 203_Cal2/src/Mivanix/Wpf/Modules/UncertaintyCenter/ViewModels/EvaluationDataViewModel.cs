/*
 * Backs the uncertainty evaluation data screen: a tree of UUT types next to a paged grid of
 * evaluation records for the selected node. Choosing a tree node, from the constructor or from
 * OnSelectedItemChanged, sets SelectedUUTTypeNode, and its setter calls Refresh to reload the
 * calibration profiles and records. SelectedUncertaintyAccessData drives the single-record actions
 * (edit, preview, print, report export), while SelectedUncertaintyAccessDatas, filled from the
 * grid, drives delete and the database exports. Both exports prepare a standalone database file,
 * upgrade it, then pass the chosen records to ArchiveCalibrationData, which writes them in pages
 * of 100 inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.DataSync;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.Modules.UncertaintyCenter;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.UncertaintyCenter.ViewModels
{
  [ExportViewModel("Cal2ModuleEvaluationData")]
  public class EvaluationDataViewModel : ModuleViewModel
  {
    /// <summary>
    /// Dialog service supplied by MEF composition; Add, Edit and ExportToOtherDatabase show their
    /// dialogs through it, so those methods need composition to have filled it first.
    /// </summary>
    [Import]
    private IUIVisualizer _uiVisualizer = null;

    #region Properties

    private ObservableCollection<TreeViewNode> _UUTTypeNodeList;
    public ObservableCollection<TreeViewNode> UUTTypeNodeList
    {
      get { return _UUTTypeNodeList; }
      set { SetPropertyValue(ref _UUTTypeNodeList, value, () => UUTTypeNodeList); }
    }

    private TreeViewNode _SelectedUUTTypeNode;
    public TreeViewNode SelectedUUTTypeNode
    {
      get { return _SelectedUUTTypeNode; }
      // Refresh runs after every assignment, so a tree selection change always reloads the
      // profiles and the record page for the new node.
      set
      {
        SetPropertyValue(ref _SelectedUUTTypeNode, value, () => SelectedUUTTypeNode);
        Refresh();
      }
    }

    private ObservableCollection<UUTConfiguration> _CurrentUUTTypeCalProfileList;
    public ObservableCollection<UUTConfiguration> CurrentUUTTypeCalProfileList
    {
      get { return _CurrentUUTTypeCalProfileList; }
      set { SetPropertyValue(ref _CurrentUUTTypeCalProfileList, value, "CurrentUUTTypeCalProfileList"); }
    }

    private UUTConfiguration _SelectedCalProfile;
    public UUTConfiguration SelectedCalProfile
    {
      get { return _SelectedCalProfile; }
      set { SetPropertyValue(ref _SelectedCalProfile, value, "SelectedCalProfile"); }
    }

    private ObservableCollection<UncertaintyAccessData> _UncertaintyAccessDatas;
    public ObservableCollection<UncertaintyAccessData> UncertaintyAccessDatas
    {
      get { return _UncertaintyAccessDatas; }
      set { SetPropertyValue(ref _UncertaintyAccessDatas, value, () => UncertaintyAccessDatas); }
    }

    private UncertaintyAccessData _SelectedUncertaintyAccessData;
    public UncertaintyAccessData SelectedUncertaintyAccessData
    {
      get { return _SelectedUncertaintyAccessData; }
      set { SetPropertyValue(ref _SelectedUncertaintyAccessData, value, () => SelectedUncertaintyAccessData); }
    }

    /// <summary>
    /// Multi-selection taken from the grid; Refresh resets it to just the current record, and
    /// Delete and both exports act on every item in it.
    /// </summary>
    private ObservableCollection<UncertaintyAccessData> _SelectedUncertaintyAccessDatas;
    public ObservableCollection<UncertaintyAccessData> SelectedUncertaintyAccessDatas
    {
      get { return _SelectedUncertaintyAccessDatas; }
      set { SetPropertyValue(ref _SelectedUncertaintyAccessDatas, value, () => SelectedUncertaintyAccessDatas); }
    }

    private bool _IsOpenSearchFlyout;
    public bool IsOpenSearchFlyout
    {
      get { return _IsOpenSearchFlyout; }
      set { SetPropertyValue(ref _IsOpenSearchFlyout, value, () => IsOpenSearchFlyout); }
    }

    private bool _OpenCalProfileVisibleFlyout;
    public bool OpenCalProfileVisibleFlyout
    {
      get { return _OpenCalProfileVisibleFlyout; }
      set { SetPropertyValue(ref _OpenCalProfileVisibleFlyout, value, () => OpenCalProfileVisibleFlyout); }
    }

    private bool _IsOpenDatabaseMenu;
    public bool IsOpenDatabaseMenu
    {
      get { return _IsOpenDatabaseMenu; }
      set { SetPropertyValue(ref _IsOpenDatabaseMenu, value, () => IsOpenDatabaseMenu); }
    }

    /// <summary>
    /// Used as the CanExecute predicate for the commands that need a record: true only when the
    /// grid has rows and one of them is selected.
    /// </summary>
    public bool IsAlreadySelectedRecord
    {
      get { return UncertaintyAccessDatas != null && UncertaintyAccessDatas.Count > 0 && SelectedUncertaintyAccessData != null; }
    }

    #endregion Properties

    #region Commands

    public IDelegateCommand RefreshCommand
    {
      get;
      private set;
    }

    public IDelegateCommand OpenSearchFlyoutCommand
    {
      get;
      private set;
    }

    public IDelegateCommand AddCommand
    {
      get;
      private set;
    }

    public IDelegateCommand EditCommand
    {
      get;
      private set;
    }

    public IDelegateCommand CopyCommand
    {
      get;
      private set;
    }

    public IDelegateCommand DeleteCommand
    {
      get;
      private set;
    }

    public IDelegateCommand ExportReportCommand
    {
      get;
      private set;
    }

    public IDelegateCommand PreviewReportCommand
    {
      get;
      private set;
    }

    public IDelegateCommand PrintReportCommand
    {
      get;
      private set;
    }

    public IDelegateCommand DoubleEditDataCommand
    {
      get;
      private set;
    }

    public IDelegateCommand DataSelectionChangedCommand
    {
      get;
      private set;
    }

    public IDelegateCommand OnSelectedItemChangedCommand
    {
      get;
      private set;
    }

    public IDelegateCommand OpenCalProfileCommand
    {
      get;
      private set;
    }

    public IDelegateCommand OpenDatabaseMenuCommand
    {
      get;
      private set;
    }

    public IDelegateCommand ExportDataFilesCommand
    {
      get;
      private set;
    }

    public IDelegateCommand ExportToOtherDatabaseCommand
    {
      get;
      private set;
    }

    public IDelegateCommand ImportDataFilesCommand
    {
      get;
      private set;
    }

    #endregion Commands

    #region Paging

    private IDelegateCommand _PagingRefreshCommand;
    public IDelegateCommand PagingRefreshCommand
    {
      get { return _PagingRefreshCommand; }
      set { SetPropertyValue(ref _PagingRefreshCommand, value, () => PagingRefreshCommand); }
    }

    private object _PagingRefreshCommandParameter;
    public object PagingRefreshCommandParameter
    {
      get { return _PagingRefreshCommandParameter; }
      set { SetPropertyValue(ref _PagingRefreshCommandParameter, value, () => PagingRefreshCommandParameter); }
    }

    private PagingConfig _PagingInfo;
    public PagingConfig PagingInfo
    {
      // Lazily loads the paging settings on first read, keyed by this property, so later reads
      // reuse the same cached PagingConfig object.
      get
      {
        if (_PagingInfo is null)
        {
          string pagingKey = PagingConfigManager.Instance.GeneratePagingConfigKey<PagingConfig>(() => PagingInfo);
          _PagingInfo = PagingConfigManager.Instance.GetPagingConfig(pagingKey);
        }

        return _PagingInfo;
      }
      set { SetPropertyValue(ref _PagingInfo, value, () => PagingInfo); }
    }

    #endregion Paging

    public EvaluationDataViewModel()
    {
      // Assigning SelectedUUTTypeNode here already triggers one Refresh before the commands exist;
      // the explicit Refresh after InitializeCommands runs again so PagingRefreshCommand ends up
      // pointing at the real RefreshCommand.
      IsHideInstrumentTypes = ACalInstallerProfile.Current.IsHideDataCenterInstrumentTypes;
      UUTTypeNodeList = UUTTypeTreeViewHelper.GetUncertaintyUUTTypeNodeList();
      SelectedUUTTypeNode = UUTTypeTreeViewHelper.SelectAndFullyRecursiveExpandUUTTypeRootNode(UUTTypeNodeList);

      InitializeCommands();
      Refresh();
    }

    public void InitializeCommands()
    {
      RefreshCommand = new DelegateCommand(Refresh);
      // The paging control reruns the same reload as the refresh button, using the current
      // PagingInfo.
      PagingRefreshCommand = RefreshCommand;
      OpenSearchFlyoutCommand = new DelegateCommand(OpenSearchFlyout);
      AddCommand = new DelegateCommand(Add);
      // Record-specific commands are enabled only while IsAlreadySelectedRecord holds; Add, Import
      // and the flyout toggles are always enabled.
      EditCommand = new DelegateCommand(Edit, () => IsAlreadySelectedRecord);
      CopyCommand = new DelegateCommand(Copy, () => IsAlreadySelectedRecord);
      DeleteCommand = new DelegateCommand(Delete, () => IsAlreadySelectedRecord);
      PreviewReportCommand = new DelegateCommand(PreviewReport, () => IsAlreadySelectedRecord);
      PrintReportCommand = new DelegateCommand(PrintRpoetReport, () => IsAlreadySelectedRecord);
      ExportReportCommand = new DelegateCommand(ExportReport, () => IsAlreadySelectedRecord);
      DoubleEditDataCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditData);
      DataSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(DataSelectionChanged);
      OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnSelectedItemChanged);
      OpenCalProfileCommand = new DelegateCommand(OpenCalprofile);
      OpenDatabaseMenuCommand = new DelegateCommand(OpenDatabaseMenu);
      ExportDataFilesCommand = new DelegateCommand(ExportDataFiles, () => IsAlreadySelectedRecord);
      ExportToOtherDatabaseCommand = new DelegateCommand(ExportToOtherDatabase, () => IsAlreadySelectedRecord);
      ImportDataFilesCommand = new DelegateCommand(ImportDataFiles);
    }

    public void Refresh()
    {
      // A background thread raises the busy flag, and the loading itself is marshalled to the
      // dispatcher because it assigns properties bound to the view.
      var thread = new Thread(() =>
      {
        try
        {
          IsWaittingStatus = true;
          DispatcherInvoke(() =>
          {
            // The current record ID is captured before the reload so the same row can be selected
            // again afterwards.
            string selectedID = SelectedUncertaintyAccessData == null ? "" : SelectedUncertaintyAccessData.ID;
            CurrentUUTTypeCalProfileList = UUTProfileDAO.GetUserEnableProfiles(SelectedUUTTypeNode);
            // With no enabled profile for the node, the method stops here: the record list and
            // selection keep their previous contents.
            if (CurrentUUTTypeCalProfileList == null || CurrentUUTTypeCalProfileList.Count == 0)
              return;
            UUTType selectedUUTType = UUTTypeTreeViewHelper.GetUUTTypeBySelectedNode(UUTTypeNodeList, SelectedUUTTypeNode);
            SelectedCalProfile = UUTProfileDAO.GetDefaultUUTProfile(selectedUUTType);
            UncertaintyAccessDatas = UncertaintyAccessDataDAO.GetDataByCondition(PagingInfo, SelectedUUTTypeNode, false);
            if (UncertaintyAccessDatas != null && UncertaintyAccessDatas.Count > 0)
            {
              SequencingService.SetCollectionSequence(UncertaintyAccessDatas);
              // Selection rule: if the old ID is still on the reloaded page, that row stays
              // selected; otherwise, or when nothing was selected, the first row is chosen. For
              // example, after deleting the selected row, its ID is gone and the first row becomes
              // current.
              if (String.IsNullOrEmpty(selectedID) || !UncertaintyAccessDatas.Any(t => t.ID == selectedID))
                SelectedUncertaintyAccessData = UncertaintyAccessDatas.FirstOrDefault();
              else
                SelectedUncertaintyAccessData = UncertaintyAccessDatas.FirstOrDefault(t => t.ID == selectedID);
              // The multi-selection is reset to the one selected record so Delete and the exports
              // do not act on rows from the previous load.
              SelectedUncertaintyAccessDatas = new ObservableCollection<UncertaintyAccessData>(){SelectedUncertaintyAccessData};
            }
            else
            {
              SelectedUncertaintyAccessData = null;
            }
          });
        }
        catch (Exception e)
        {
          ExceptionHelper.HandleException(e);
        }
        finally
        {
          // Runs even when loading throws, so the busy indicator is cleared; the exception itself
          // goes to ExceptionHelper.
          IsWaittingStatus = false;
        }
      });
      // Background thread so it cannot keep the process alive; its culture is set to match the UI
      // so localized text resolves the same way.
      thread.IsBackground = true;
      LanguageHelper.Instance.SetNonUIThreadCulture(thread);
      thread.Start();
      PagingRefreshCommand = RefreshCommand;
    }

    public void OpenSearchFlyout()
    {
      // The search and calibration-profile flyouts are kept mutually exclusive: opening one closes
      // the other.
      OpenCalProfileVisibleFlyout = false;
      IsOpenSearchFlyout = !IsOpenSearchFlyout;
    }

    public void Add()
    {
      // The UUT type comes from the tree selection through GetUUTTypeID, which yields 0 when no
      // type can be resolved; without an uncertainty model for that type the user is told and
      // nothing is created.
      int uutType = GetUUTTypeID();
      if (!UncertaintyModelDAO.IsExistUUTTypeModel(uutType))
      {
        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_DATA_NOMODEL"));
        return;
      }
      // The new record starts with the currently selected calibration profile, which Refresh set
      // to the default profile of the node's UUT type.
      UncertaintyEvaluationRecord record = new UncertaintyEvaluationRecord()
      {
        UUTConfiguration = SelectedCalProfile,
      };
      var vm = new UncertaintyEvaluationDataProgramViewModel(uutType, record, true, false);
      bool? result = _uiVisualizer.ShowDialog("CalUI_UncertaintyEvaluationDataProgramView", vm);
      // Only a dialog closed with true reloads the grid; cancel or close leaves it untouched.
      if (result != null && result == true)
      {
        Refresh();
      }
    }

    public void Edit()
    {
      if (SelectedUncertaintyAccessData == null)
        return;
      // The grid row holds only summary data, so the full record is loaded by ID and opened for
      // the record's own UUT type rather than the tree selection.
      UncertaintyEvaluationRecord record = UncertaintyAccessDataDAO.GetUncertaintyRecordByID(SelectedUncertaintyAccessData.ID);
      var vm = new UncertaintyEvaluationDataProgramViewModel(record.CurrentUUTType.UUTTypeID, record, false, false);
      bool? result = _uiVisualizer.ShowDialog("CalUI_UncertaintyEvaluationDataProgramView", vm);
      if (result != null && result == true)
      {
        Refresh();
      }
    }

    public void Copy()
    {
    }

    public void Delete()
    {
      if (SelectedUncertaintyAccessData != null)
      {
        // Asks for confirmation first; any answer other than Yes cancels the delete.
        if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes)
          return;
        // When rows are multi-selected they are removed in one batch by their IDs; otherwise only
        // the current record is deleted.
        if (SelectedUncertaintyAccessDatas != null && SelectedUncertaintyAccessDatas.Count > 0)
        {
          UncertaintyAccessDataDAO.DeleteCollection(SelectedUncertaintyAccessDatas.Select(t => t.ID).ToList());
        }
        else
        {
          UncertaintyAccessDataDAO.Delete(SelectedUncertaintyAccessData.ID);
        }
        Refresh();
      }
    }

    public void PreviewReport()
    {
      if (SelectedUncertaintyAccessData == null)
        return;
      // Preview, print and report export each reload the full record by ID before passing it to
      // the report helpers.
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
      OpenCalProfileVisibleFlyout = !OpenCalProfileVisibleFlyout;
    }

    private void DoubleEditData(MouseButtonEventArgs e)
    {
      if ((e.MouseDevice.DirectlyOver is ScrollViewer) || (e.MouseDevice.DirectlyOver is DataGridColumnHeader))
      {
        //如果双击列头或鼠标中间滚动，不作为编辑处理
        e.Handled = true;
      }
      else
      {
        // Edit runs only when the grid has rows; the event is marked handled so the double-click
        // is not processed further by the grid.
        if (UncertaintyAccessDatas != null && UncertaintyAccessDatas.Count > 0)
        {
          Edit();
          e.Handled = true;
        }
      }
    }

    private void DataSelectionChanged(SelectionChangedEventArgs e)
    {
      // Rebuilt from scratch on each grid selection change, so it always mirrors the grid's
      // SelectedItems in their order.
      SelectedUncertaintyAccessDatas = new ObservableCollection<UncertaintyAccessData>();
      for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
      {
        UncertaintyAccessData rm = (UncertaintyAccessData)(e.Source as DataGrid).SelectedItems[i];
        SelectedUncertaintyAccessDatas.Add(rm);
      }
    }

    private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
    {
      SelectedUUTTypeNode = e.NewValue as TreeViewNode;
    }

    #region Other sync

    public void OpenDatabaseMenu()
    {
      IsOpenDatabaseMenu = !IsOpenDatabaseMenu;
    }

    public void ExportDataFiles()
    {
      // Needs both a current record and at least one multi-selected row; otherwise nothing is
      // exported and no dialog opens.
      if (SelectedUncertaintyAccessData == null || SelectedUncertaintyAccessDatas.Count == 0)
        return;

      System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
      saveFileDialog.Filter = "ACal Database File| *.aedf";
      if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {
        //将基准数据库文件复制到导出目录中
        string exportStoreFileName = saveFileDialog.FileName;
        // The factory database file is used as an empty template and overwrites any existing file
        // at the chosen path.
        System.IO.File.Copy(Cal2FileSystem.Instance.FACTORY_DATABASE_PATH, exportStoreFileName, true);
        //去掉文件的只读属性
        FileSysHelper.RemoveFileReadOnly(exportStoreFileName);

        //更新文件内的版本
        if (!ACalStandaloneDbService.UpdateDatabaseFile(exportStoreFileName))
        {
          ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL"));
        }
        else
        {
          // Only after the copied file's schema upgrade succeeds are the selected records archived
          // into it through a standalone connection string.
          string exportEntityConnectionString = Cal2Context.GetStandaloneConnectionString(exportStoreFileName);
          if (ArchiveCalibrationData(exportEntityConnectionString, SelectedUncertaintyAccessDatas.ToList()))
          {
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
          }
          else
          {
            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILEERROR"));
          }
        }
      }
    }

    public void ExportToOtherDatabase()
    {
      // The user picks a target database instance; a cancelled dialog ends the export.
      var vm = new DBManagerViewModel(true, true);
      bool? result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_DBManagerView", vm, MyViewWindow);
      if (result == null || result == false)
      {
        return;
      }
      DBModelInstance selectedDBModelInstance = vm.SelectedDB;
      // The target file is the standalone database file name inside the chosen instance's folder;
      // if that file does not exist the method returns without a message.
      string destDBPath = Path.Combine(selectedDBModelInstance.Path, Cal2FileSystem.Instance.StandaloneDbFileName);
      if (!File.Exists(destDBPath))
      {
        return;
      }

      //更新文件内的版本
      if (!ACalStandaloneDbService.UpdateDatabaseFile(destDBPath))
      {
        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL"));
        return;
      }

      //导出文件
      string destDBEntityConnectionString = Cal2Context.GetStandaloneConnectionString(destDBPath);
      // Same archive step as ExportDataFiles, but it writes into an existing database instead of a
      // fresh copy, so records already there are updated by ID.
      if (ArchiveCalibrationData(destDBEntityConnectionString, SelectedUncertaintyAccessDatas.ToList()))
      {
        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
      }
      else
      {
        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILEERROR"));
      }
    }

    public void ImportDataFiles()
    {
      // Migration is keyed by this module's ID and restricted to the same file type that
      // ExportDataFiles writes; the grid is reloaded afterwards to show imported records.
      ACalDataSyncTool.MigrateByACalModuleIDAndShowProgressView(ModuleInfo.ModuleID, MyViewWindow, "ACal Data File|*.aedf");
      Refresh();
    }

    #endregion Other sync

    #region 导出导入

    /// <summary>
    /// 导出校准记录数据
    /// </summary>
    /// <param name="targetDbConnectString">目标数据文件库</param>
    /// <param name="dataViewList">数据集合</param>
    /// <param name="value">进度</param>
    /// <returns>成功标识</returns>
    public bool ArchiveCalibrationData(string targetDbConnectString, List<UncertaintyAccessData> dataViewList, ProgressValue value = null)
    {
      // An empty or null list returns false without touching the target database.
      if (dataViewList != null && dataViewList.Count > 0)
      {
        const int PAGE_SIZE = 100;
        // Large exports without a progress object open a progress dialog whose view model receives
        // this same method; a call that supplies a ProgressValue takes the direct branch below, so
        // the dialog does not open again, and the dialog result becomes the return value.
        if (dataViewList.Count > PAGE_SIZE && value == null)
        {
          bool? result = null;
          DispatcherInvoke(() =>
          {
            var vm = new ExportProgressShowViewModel<UncertaintyAccessData>(targetDbConnectString, dataViewList, ArchiveCalibrationData);
            result = ServiceLocator.Instance.Resolve<IUIVisualizer>().ShowDialog("Cal2UI_SoftwareBusiness_ProgressShowView", vm, MyViewWindow);
          });
          return result.HasValue && result.Value;
        }
        else
        {
          try
          {
            int currentPage = 1;
            int totalCount = dataViewList.Count;
            // Records are processed in pages of PAGE_SIZE. For example, 250 records give pages
            // covering items 0–99, 100–199 and 200–249, the last Take returning only 50.
            int pageCount = ACalDataSyncTool.GetPageCount(totalCount, PAGE_SIZE);

            // The context is created under the standalone name and then pointed at the target file
            // by replacing its connection string.
            using (Cal2Context exportEntity = new Cal2Context("ACalStandalone"))
            {
              exportEntity.Database.Connection.ConnectionString = targetDbConnectString;
              using (var transaction = exportEntity.Database.BeginTransaction())
              {
                try
                {
                  do
                  {
                    List<UncertaintyAccessData> currentPageDataViewList =
                      dataViewList.Skip((currentPage - 1) * PAGE_SIZE).Take(PAGE_SIZE).ToList();
                    // Each page is re-read from the source database by ID, so the target receives
                    // the stored records rather than the grid's row objects.
                    List<UncertaintyAccessData> currentPageData =
                      UncertaintyAccessDataDAO.GetDataByIDList(
                        currentPageDataViewList.Select(t => t.ID).ToList()).ToList();

                    for (int i = 0; i < currentPageData.Count; i++)
                    {
                      string id = currentPageData[i].ID;
                      // Upsert by ID: an existing row in the target is updated in place, a missing
                      // one is added, so exporting the same records twice does not duplicate them.
                      if (exportEntity.Set<UncertaintyAccessData>().Count(t => t.ID == id) > 0)
                      {
                        exportEntity.Update(currentPageData[i].ID, currentPageData[i]);
                      }
                      else
                      {
                        exportEntity.Set<UncertaintyAccessData>().Add(currentPageData[i]);
                      }
                      if (value != null)
                      {
                        value.TotalValue = totalCount;
                        // Progress counts records across pages; for example, page 2 with i = 4
                        // gives (2-1)*100 + 4 + 1 = 105 of totalCount.
                        value.GoneValue = (currentPage - 1) * PAGE_SIZE + i + 1;
                      }
                    }
                    // Changes are saved page by page to bound memory use, but all pages share one
                    // transaction, so nothing is kept unless every page succeeds.
                    var saveCount = exportEntity.SaveChanges();
                    currentPage++;
                  } while (currentPage <= pageCount);

                  transaction.Commit();
                  return true;
                }
                catch (Exception ex)
                {
                  Cal2Logger.Instance.Exception(ex);
                  // Any failure during the page loop rolls back every page already saved and
                  // reports false.
                  transaction.Rollback();
                  return false;
                }
              }
            }
          }
          catch (Exception ex)
          {
            // Catches failures while opening the context or starting the transaction; the method
            // then falls through and returns false.
            Cal2Logger.Instance.Exception(ex);
          }
        }
      }
      return false;
    }

    #endregion 导出导入

    /// <summary>
    /// 获取UUT类型
    /// </summary>
    /// <returns></returns>
    public int GetUUTTypeID()
    {
      int uutType = 0;
      // A node with no parent is treated as the root: the ID comes from the first child's
      // classification and its first UUT type.
      if (SelectedUUTTypeNode != null && SelectedUUTTypeNode.ParentNode == null)
      {
        //如果是为根节点进行一些逻辑处理，避免报错
        if (SelectedUUTTypeNode.Nodes != null && SelectedUUTTypeNode.Nodes.Count > 0)
        {
          TreeViewNode selectedNode = SelectedUUTTypeNode.Nodes.FirstOrDefault();
          var data = selectedNode.DataContext as Cal2.Wpf.ModuleBase.UUTClassification;
          uutType = data.UUTTypeList.FirstOrDefault().UUTTypeID;
        }
      }
      else if (SelectedUUTTypeNode is Cal2.Wpf.ModuleBase.Configuration.UUTClassificationsTreeviewNode)
      {
        var data = SelectedUUTTypeNode.DataContext as Cal2.Wpf.ModuleBase.UUTClassification;
        // A classification node yields its first UUT type's ID, or 0 when it has no types.
        uutType = data.UUTTypeList.FirstOrDefault()?.UUTTypeID ?? 0;
      }
      else if (SelectedUUTTypeNode is Cal2.Wpf.ModuleBase.Configuration.UUTTypeTreeviewNode)
      {
        var data = SelectedUUTTypeNode.DataContext as Cal2.Wpf.ModuleBase.UUTType;
        // A UUT type node yields its own ID; any other node, or no selection, leaves the result at
        // 0.
        uutType = data.UUTTypeID;
      }
      return uutType;
    }
  }
}
