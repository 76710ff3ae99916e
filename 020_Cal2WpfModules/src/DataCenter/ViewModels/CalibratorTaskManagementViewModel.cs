using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Interfaces.Extends;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.CalibratorTask;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant;
using Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant;
using Cal2.Wpf.Modules.DataCenter.ViewModels.TaskManagement;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.Calibrator.ViewModels;
using ScanedCalibrators = Cal2.Wpf.Modules.DataCenter.ViewModels.TaskManagement.ScanedCalibrators;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels
{
  /// <summary>
  /// 校验器作业管理模块的入口ViewModel
  /// </summary>
  [ExportViewModel("Cal2ModuleCalibratorTaskManagementViewModel")]
  public class CalibratorTaskManagementViewModel : ModuleViewModel
  {
    #region 分类导入控件视图变量

    /// <summary>
    /// Import panel model that SearchCalibrator swaps according to the scanned device's comm name;
    /// it starts as the base import model.
    /// </summary>
    private TaskImportBaseViewModel _myselectView;

    /// <summary>
    /// 分类导入控件视图: 0 为普通; 1为APC;
    /// </summary>
    public TaskImportBaseViewModel MyselectView
    {
      get { return _myselectView; }
      set { SetPropertyValue(ref _myselectView, value, "MyselectView"); }
    }

    #endregion

    #region  uut管理分类列表

    /// <summary>
    /// Full tree loaded with write permission; the constructor assigns this same instance to
    /// UUTTypeNodeList.
    /// </summary>
    private ObservableCollection<TreeViewNode> _AllUUTTypeNodeList;
    private ObservableCollection<TreeViewNode> _UUTTypeNodeList;
    private TreeViewNode _SelectedUUTTypeNode;

    /// <summary>
    /// 全部分类节点列表
    /// </summary>
    public ObservableCollection<TreeViewNode> AllUUTTypeNodeList
    {
      get { return _AllUUTTypeNodeList; }
      set { _AllUUTTypeNodeList = value; }
    }

    /// <summary>
    /// 树形的产品分类
    /// </summary>
    public ObservableCollection<TreeViewNode> UUTTypeNodeList
    {
      get { return _UUTTypeNodeList; }
      set { SetPropertyValue(ref _UUTTypeNodeList, value, () => UUTTypeNodeList); }
    }


    /// <summary>
    /// 选择的产品分类
    /// </summary>
    public TreeViewNode SelectedUUTTypeNode
    {
      get { return _SelectedUUTTypeNode; }
      // Refresh runs only when SetPropertyValue reports a real change, so reassigning the same
      // node does not reload the queue. A null node from the tree also counts as a change and
      // reloads.
      set { if (SetPropertyValue(ref _SelectedUUTTypeNode, value, () => SelectedUUTTypeNode)) Refresh(); }
    }

    #endregion

    #region 待校准UUT队列列表
    private ObservableCollection<MyCalibratorTaskView> _TodoUUTList;
    /// <summary>
    /// Rebuilt from the grid on every selection change and reset to the single restored row after
    /// each refresh; DownloadTask and DeleteTask act on this collection.
    /// </summary>
    private ObservableCollection<MyCalibratorTaskView> _UUTSelectedItems;
    /// <summary>
    /// Current row; after each refresh it is looked up again by UUTID in the reloaded list.
    /// </summary>
    private MyCalibratorTaskView _SelectedTodoUUT;

    /// <summary>
    /// 待校准UUT队列列表
    /// </summary>
    public ObservableCollection<MyCalibratorTaskView> TodoUUTList
    {
      get { return _TodoUUTList; }
      set { SetPropertyValue(ref _TodoUUTList, value, () => TodoUUTList); }
    }

    /// <summary>
    /// 选中待校准UUT队列列表
    /// </summary>
    public ObservableCollection<MyCalibratorTaskView> UUTSelectedItems
    {
      get { return _UUTSelectedItems; }
      set { SetPropertyValue(ref _UUTSelectedItems, value, () => UUTSelectedItems); }
    }

    /// <summary>
    /// 待选择的待校准UUT队列
    /// </summary>
    public MyCalibratorTaskView SelectedTodoUUT
    {
      get { return _SelectedTodoUUT; }
      set { SetPropertyValue(ref _SelectedTodoUUT, value, () => SelectedTodoUUT); }
    }
    #endregion

    #region 命令调用函数

    #region 按钮执行条件

    public bool CanEdit
    {
      // Gates edit, delete and clear-all alike, so clear-all also needs a current row even though
      // ClearAll works on the whole tree node.
      get { return SelectedTodoUUT != null; }
    }


    /// <summary>
    /// 是否可以下载队列到校准器中
    /// </summary>
    public bool CanDownload
    {
      get
      {
        // Needs a non-empty multi-selection and a device with a comm instance; IsDownloading keeps
        // a second download from starting while the worker thread runs.
        return !IsDownloading && UUTSelectedItems != null && UUTSelectedItems.Count > 0
          && CalibratorDevice != null && CalibratorDevice.CommInstance != null;
      }
    }

    /// <summary>
    /// 是否可以下载队列到校准器中
    /// </summary>
    public bool CanDownloadAll
    {
      get
      {
        return !IsDownloading && TodoUUTList != null && TodoUUTList.Count > 0
          && CalibratorDevice != null && CalibratorDevice.CommInstance != null;
      }
    }

    /// <summary>
    /// 是否显示选择的校准器的信息
    /// </summary>
    public bool ShowSelectedCalibratorInof
    {
      get { return CalibratorDevice != null && CalibratorDevice.CommInstance != null; }
    }

    #endregion
    /// <summary>
    /// 选择的校准器设备列表
    /// </summary>
    private ScanedCalibrators _CalibratorDevice;


    /// <summary>
    /// 选择的校准器设备
    /// </summary>
    public ScanedCalibrators CalibratorDevice
    {
      get { return _CalibratorDevice; }
      set
      {
        // The result of SetPropertyValue is not checked, so both dependent properties are
        // re-raised even when the same device is assigned again.
        SetPropertyValue(ref _CalibratorDevice, value, () => CalibratorDevice);
        RaisePropertyChanged(() => CanDownload);
        RaisePropertyChanged(() => ShowSelectedCalibratorInof);
      }
    }


    #region 页面忙处理

    /// <summary>
    /// 操作忙
    /// </summary>
    private Cursor _CursorStatus = Cursors.Arrow;

    private bool _IsDownloading = false;

    /// <summary>
    /// 操作忙状态
    /// </summary>
    public Cursor CursorStatus
    {
      get { return _CursorStatus; }
      set { this.SetPropertyValue(ref _CursorStatus, value, "CursorStatus"); }
    }

    /// <summary>
    /// 是否正在处理
    /// </summary>
    public bool IsDownloading
    {
      get
      {
        return _IsDownloading;
      }
      set
      {
        this.SetPropertyValue(ref _IsDownloading, value, "IsDownloading");
        // The cursor follows the flag: Wait during a download, Arrow otherwise. The download
        // worker thread is what sets this property.
        CursorStatus = IsDownloading ? Cursors.Wait : Cursors.Arrow;
      }
    }

    #endregion

    /// <summary>
    /// 查找校准器命令
    /// </summary>
    public IDelegateCommand SearchCalibratorCommand { get; private set; }

    /// <summary>
    /// 分类树选中节点改变命令
    /// </summary>
    public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }

    /// <summary>
    /// 列表选中改变命令
    /// </summary>
    public IDelegateCommand UUTSelectionChangedCommand { get; private set; }

    /// <summary>
    /// 双击编辑UUT命令
    /// </summary>
    public IDelegateCommand DoubleEditCommand { get; private set; }

    /// <summary>
    /// 刷新命令
    /// </summary>
    public IDelegateCommand RefreshCommand { get; private set; }

    /// <summary>
    /// 下载选中队列命令
    /// </summary>
    public IDelegateCommand DownloadTaskCommand { get; private set; }

    /// <summary>
    /// 下载全部队列命令
    /// </summary>
    public IDelegateCommand DownloadAllTaskCommand { get; private set; }

    /// <summary>
    /// 编辑队列命令
    /// </summary>
    public IDelegateCommand EditTaskCommand { get; private set; }

    /// <summary>
    /// 删除队列命令
    /// </summary>
    public IDelegateCommand DeleteTaskCommand { get; private set; }

    /// <summary>
    /// 清除全部队列命令
    /// </summary>
    public IDelegateCommand ClearAllTaskCommand { get; private set; }


    /// <summary>
    /// MEF fills this import after construction, so the command handlers can use it but the
    /// constructor cannot.
    /// </summary>
    [Import]
    IUIVisualizer _uiVisualizer = null;

    #endregion

    public CalibratorTaskManagementViewModel()
    {
      this.SearchCalibratorCommand = new DelegateCommand(SearchCalibrator);

      this.RefreshCommand = new DelegateCommand(Refresh);
      this.DownloadTaskCommand = new DelegateCommand(DownloadTask, () => CanDownload);
      this.DownloadAllTaskCommand = new DelegateCommand(DownloadAllTask, () => CanDownloadAll);
      this.EditTaskCommand = new DelegateCommand(EditTask, () => CanEdit);
      this.DeleteTaskCommand = new DelegateCommand(DeleteTask, () => CanEdit);
      this.ClearAllTaskCommand = new DelegateCommand(ClearAllTask, () => CanEdit);

      this.UUTSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(UUTSelectionChanged);
      this.DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
      this.OnSelectedItemChangedCommand = new DelegateCommand<System.Windows.RoutedPropertyChangedEventArgs<object>>(OnSelectedItemChanged);



      #region 树形菜单管理

      // Offers only the nodes with write permission. Selecting the first node through the property
      // setter already starts a queue refresh from inside the constructor.
      AllUUTTypeNodeList = UUTTypeTreeViewHelper.GetUUTTypeNodeList(UUTTypePermissionLevel.Write);
      UUTTypeNodeList = AllUUTTypeNodeList;

      if (UUTTypeNodeList != null && UUTTypeNodeList.Count > 0)
      {
        SelectedUUTTypeNode = UUTTypeTreeViewHelper.GetFirstUUTTypeNode(UUTTypeNodeList);

        if (SelectedUUTTypeNode != null)
        {
          SelectedUUTTypeNode.SelectAndExpand();
        }
      }

      #endregion


      // The view starts with an empty device object and the base import view until
      // SearchCalibrator replaces them.
      CalibratorDevice = new ScanedCalibrators();
      MyselectView = new TaskImportBaseViewModel();
    }

    /// <summary>
    /// 对应界面的init
    /// </summary>
    /// <param name="app"></param>
    /// <param name="moduleInfo"></param>
    public override void Initialize(IApp app, ModuleInfo moduleInfo)
    {
      base.Initialize(app, moduleInfo);

      this.IsHideInstrumentTypes = ACalInstallerProfile.Current.IsHideCalibratorTaskInstrumentTypes;
    }

    /// <summary>
    /// 树形控件的节点改变
    /// </summary>
    /// <param name="e"></param>
    private void OnSelectedItemChanged(System.Windows.RoutedPropertyChangedEventArgs<object> e)
    {
      // A selection that is not a TreeViewNode becomes null, and through the setter that also
      // triggers a refresh.
      SelectedUUTTypeNode = e.NewValue as TreeViewNode;
    }

    /// <summary>
    /// 从新打开队列
    /// </summary>
    private void Refresh()
    {
      RefreshQueue();
    }

    private void RefreshQueue()
    {
      // The database load runs off the UI thread. The previous selection's ID is read before the
      // dispatcher block so that it can be found again in the freshly loaded list.
      Thread refreshThread = new Thread(() =>
      {
        TodoUUTList = MyCalibratorTasksDAO.GetMyTestQueues(SelectedUUTTypeNode);

        // An empty string means there was no previous selection, so the lookup below is skipped.
        string selectedID = SelectedTodoUUT != null ? SelectedTodoUUT.UUTID : "";

        this.DispatcherInvoke(new Action(() =>
        {
          SequencingService.SetCollectionSequence(TodoUUTList);

          if (TodoUUTList != null && TodoUUTList.Count > 0)
          {
            MyCalibratorTaskView selectedItem = null;

            if (!selectedID.Equals(""))
              selectedItem = TodoUUTList.FirstOrDefault(t => t.UUTID.Equals(selectedID));

            // For example, if the row with UUTID "A" was selected and is still in the new list, it
            // stays selected. If it is gone, the first row is selected instead.
            SelectedTodoUUT = selectedItem == null ? TodoUUTList[0] : selectedItem;

            // Resets the multi-selection to the single restored row, so that downloads and deletes
            // act on what is shown as selected.
            UUTSelectedItems = new ObservableCollection<MyCalibratorTaskView> { SelectedTodoUUT };
          }
          else
          {
            // A null or empty list clears the current row, and through CanEdit that disables edit,
            // delete and clear-all.
            SelectedTodoUUT = null;
          }
        }));
      });
      refreshThread.IsBackground = true;
      // Applies the helper's culture setup to the thread before it starts, as each worker thread
      // here does.
      LanguageHelper.Instance.SetNonUIThreadCulture(refreshThread);
      refreshThread.Start();
    }

    /// <summary>
    /// 下载队列到校准器
    /// </summary>
    private void DownloadTask()
    {
      // Validation and any warning dialog run on the UI thread. A null result means the user
      // cancelled, so no thread is started; an empty list after confirmation still starts one.
      List<CalibratorTaskInfo> taskInfoList = CreateDownloadTaskList(UUTSelectedItems);
      if (taskInfoList == null) return;

      // The list is passed through Start(object) to match the parameterized thread entry point.
      Thread downloadTaskThread = new Thread(DownloadListedTasks);
      downloadTaskThread.Name = "downloadTaskThread";
      downloadTaskThread.IsBackground = true;
      LanguageHelper.Instance.SetNonUIThreadCulture(downloadTaskThread);
      downloadTaskThread.Start(taskInfoList);
    }

    /// <summary>
    /// 下载全部的队列到校准器中
    /// </summary>
    private void DownloadAllTask()
    {
      // Same flow as DownloadTask, but every queued row is validated instead of only the
      // selection.
      List<CalibratorTaskInfo> taskInfoList = CreateDownloadTaskList(TodoUUTList);
      if (taskInfoList == null) return;

      Thread downloadAllTaskThread = new Thread(DownloadListedTasks);
      downloadAllTaskThread.Name = "downloadAllTaskThread";
      downloadAllTaskThread.IsBackground = true;
      LanguageHelper.Instance.SetNonUIThreadCulture(downloadAllTaskThread);
      downloadAllTaskThread.Start(taskInfoList);
    }

    /// <summary>
    /// 生成下载作业的列表
    /// </summary>
    /// <param name="listedTasks"></param>
    /// <returns></returns>
    private List<CalibratorTaskInfo> CreateDownloadTaskList(ObservableCollection<MyCalibratorTaskView> listedTasks)
    {
      // Each queued row lands in at most one bucket: missing UUT, empty task name, task name with
      // a character above 255, missing calibration profile, or ready to download.
      List<MyCalibratorTaskView> nullUUTsList = new List<MyCalibratorTaskView>();
      List<MyCalibratorTaskView> nullTasknameList = new List<MyCalibratorTaskView>();
      List<MyCalibratorTaskView> warnIllegalTasknameList = new List<MyCalibratorTaskView>();
      List<MyCalibratorTaskView> nullProfileList = new List<MyCalibratorTaskView>();
      List<CalibratorTaskInfo> downloadList = new List<CalibratorTaskInfo>();
      string taskNamePropertyName;

      // Looked up once per call, so every row is checked against the same configured task-name
      // field.
      taskNamePropertyName = GetTaskNamePropertyName();

      #region 检索UUT信息,校准预览检索

      foreach (MyCalibratorTaskView todo in listedTasks)
      {
        Cal2.DomainModel.UUT uut = UUTDAO.GetDataByUUTID(todo.UUTID);
        if (uut == null)
        {
          nullUUTsList.Add(todo);
          continue;
        }

        // Reads the configured task-name field by reflection; the name must match a property of
        // MyCalibratorTaskView.
        System.Reflection.PropertyInfo propTaskName = typeof(MyCalibratorTaskView).GetProperty(taskNamePropertyName);
        string taskNameValue = propTaskName.GetValue(todo, null) as string;

        // For example, a FactoryNo of "AB12" passes. A value holding any character with code above
        // 255, such as a CJK character, goes to the illegal-name bucket.
        if (string.IsNullOrEmpty(taskNameValue))
        {
          nullTasknameList.Add(todo);
        }
          
        else if (taskNameValue.Any(ch => ch > 255))
        {
          warnIllegalTasknameList.Add(todo);
        }
        else
        {
          // The profile is parsed only after the name checks pass, so a row with both an empty
          // name and a bad profile is reported only for its name.
          CalibrationProfileBase profile = CalibrationProfileBase.GetUUTCalibrationProfile(uut.CalProfileData);
          if (profile == null)
          {
            nullProfileList.Add(todo);
            continue;
          }

          // The queue row's Operator is carried into the download entry together with the loaded
          // UUT.
          CalibratorTaskInfo taskInfo = new CalibratorTaskInfo(uut, todo.Operator);
          downloadList.Add(taskInfo);
        }
      }
      #endregion

      #region 提示检查信息

      // Warnings do not block the rest of the list. Rows in the warning buckets are left out, and
      // the user either continues with the remaining rows or cancels everything.
      bool hasWarning = false;
      StringBuilder warningBuilder = new StringBuilder();

      // 提示产品、任务名信息不全
      if ((nullUUTsList.Count > 0 || nullTasknameList.Count > 0 || nullProfileList.Count > 0))
      {
        hasWarning = true;
        warningBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EMPTYVALUEDOWNLOADWARNINGHEAD"));
        if (nullUUTsList.Count > 0)
        {
          // Rows are named to the user by SequenceNumber; for example, rows 2 and 5 give "2,5".
          string nullUUTSequences = string.Join(",", nullUUTsList.Select(nullItem => nullItem.SequenceNumber.ToString()));
          string nullUUTsWarning = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EMPTYUUTWARNING"), nullUUTSequences);
          warningBuilder.AppendLine(nullUUTsWarning);
        }
        
        if (nullTasknameList.Count > 0)
        {
          // The display name of the configured task-name field is inserted so the message says
          // which field was empty.
          string emptyTaskNameLabel = GlobalParam.Instance.SelectedTaskNameNoSetting.Name;
          string nullTasknameSequences = string.Join(",", nullTasknameList.Select(nullItem => nullItem.SequenceNumber.ToString()));
          string nullTassknameWarning = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EMPTYTASKNAMEWARNING"), emptyTaskNameLabel, nullTasknameSequences);
          warningBuilder.AppendLine(nullTassknameWarning);
        }
        if (nullProfileList.Count > 0)
        {
          string nullProfileSequences = string.Join(",", nullProfileList.Select(nullItem => nullItem.SequenceNumber.ToString()));
          string nullProfileWarning = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EMPTYPROFILEWARNING"), nullProfileSequences);
          warningBuilder.AppendLine(nullProfileWarning);
        }
        warningBuilder.AppendLine();
      }
      
      //提示名字不符合要求
      if (warnIllegalTasknameList.Count > 0)
      {
        hasWarning = true;
        warningBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_ERRORVALUEDOWNLOADWARNINGHEAD"));
        if (warnIllegalTasknameList.Count > 0)
        {
          string illegalLabel = GlobalParam.Instance.SelectedTaskNameNoSetting.Name;
          string illegalSequences = string.Join(",", warnIllegalTasknameList.Select(nullItem => nullItem.SequenceNumber.ToString()));
          string illegalWarning = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_ERRORILLEGALTASKNAMEWARNING"), illegalLabel, illegalSequences);
          warningBuilder.AppendLine(illegalWarning);
        }
        warningBuilder.AppendLine();
      }

      if (hasWarning)
      {
        warningBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADWARNINGTAIL"));
        // Any answer other than OK returns null, which both download commands treat as abort.
        if (ACalMessageBox.WarningOkCancel(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), warningBuilder.ToString()) != MessageBoxResult.OK)
        {
          return null;
        }
      }
      #endregion

      // When there are no warnings, the list is returned without any prompt.
      return downloadList;
    }// EndFunction: CreateDownloadTaskList

    /// <summary>
    /// 下载任务到校准器中
    /// </summary>
    /// <param name="taskInfoListObject">校准设备信息</param>
    private void DownloadListedTasks(object taskInfoListObject)
    {
      // Recovers the list passed to Thread.Start.
      List<CalibratorTaskInfo> taskInfoList = taskInfoListObject as List<CalibratorTaskInfo>;
      try
      {
        // Set on the worker thread; the setter also switches the cursor.
        this.IsDownloading = true;
        ICalibratorTask calibratorTask = CalibratorDevice.CommInstance as ICalibratorTask;
        // After this call, the loop in finally reads each entry's IsDownload flag to split
        // successes from failures. The connection is closed only if the call returns without
        // throwing.
        calibratorTask.CreateTasks(ref taskInfoList);
        CalibratorDevice.CommInstance.Close();
      }
      catch (Exception ex)
      {
        // The exception is handled here, so the finally block still sorts and reports whatever
        // entries were marked.
        ExceptionHelper.HandleException(ex);
      }
      finally
      {
        this.IsDownloading = false;
        //Success:Download or Dec Task List
        List<CalibratorTaskInfo> successList = new List<CalibratorTaskInfo>();
        //Fail:Download and Dec Task List
        List<CalibratorTaskInfo> failList = new List<CalibratorTaskInfo>();
        // Each entry goes into exactly one of the two lists, according to its IsDownload flag.
        foreach (CalibratorTaskInfo taskInfo in taskInfoList)
        {
          if (taskInfo.IsDownload) successList.Add(taskInfo);
          else failList.Add(taskInfo);
        }
        // Queue removal is skipped while a debugger is attached, so the same tasks stay queued for
        // repeated runs; the summary is still shown.
        if (!Debugger.IsAttached)
        {
          // Queue rows are matched to successful entries by UUTID.
          ObservableCollection<MyCalibratorTaskView> removeTaskList = new ObservableCollection<MyCalibratorTaskView>
            (TodoUUTList.Where(todo => successList.Any(success => success.UUT.UUTID == todo.UUTID)));
          //For Normal Mode
          if (MyCalibratorTasksDAO.RemoveItem(removeTaskList))
          {
            // The list is reloaded here and then again by RefreshQueue, which also restores the
            // selection on the UI thread.
            TodoUUTList = MyCalibratorTasksDAO.GetMyTestQueues(SelectedUUTTypeNode);
            SequencingService.SetCollectionSequence(TodoUUTList);
            RefreshQueue();
          }
        }
        int failCount = failList.Count();
        int successCount = successList.Count();
        StringBuilder downloadedMessage = new StringBuilder();
        if (failCount > 0)
        {
          //Failure Summary
          string failSummaryHead = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADFAILCOUNT"), failCount);
          downloadedMessage.AppendLine(failSummaryHead);
          //Failure Unsupported
          string unSupportedUUTs = string.Join(",", TodoUUTList.Where(todo => failList.Any(fail => fail.UUT.UUTID == todo.UUTID)).Select(todo => todo.SequenceNumber.ToString()));
          string failSummaryUnsupported = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADFAILUNSUPPORTED"), unSupportedUUTs);
          downloadedMessage.AppendLine(failSummaryUnsupported);
          //Failure check DUT
          downloadedMessage.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADFAILCHECKDUT"));
          downloadedMessage.AppendLine();
        }
        //Success Summary
        string successSummaryHead = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DOWNLOADSUCCESSCOUNT"), successCount);
        downloadedMessage.AppendLine(successSummaryHead);

        // The summary box is shown through the dispatcher because this code runs on the worker
        // thread.
        this.DispatcherInvoke(new Action(() =>
        {
          ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), downloadedMessage.ToString());
        }));
      }
    }

    /// <summary>
    /// 获取任务列表中的Task Name 属性名称
    /// </summary>
    /// <returns></returns>
    private string GetTaskNamePropertyName()
    {
      // FactoryNo is the default, and it is kept when the configured ID matches none of the five
      // settings. Each returned string is used as a property name of MyCalibratorTaskView.
      string name = "FactoryNo";
      int taskNameId = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;

      if (taskNameId.Equals(GlobalParam.Instance.FactoryNoSetting.ID)) name = "FactoryNo";
      else if (taskNameId.Equals(GlobalParam.Instance.SampleNoSetting.ID)) name = "SampleNo";
      else if (taskNameId.Equals(GlobalParam.Instance.ConsignationNoSetting.ID)) name = "ConsignationNo";
      else if (taskNameId.Equals(GlobalParam.Instance.ReserveNoOneSetting.ID)) name = "ReserveNoOne";
      else if (taskNameId.Equals(GlobalParam.Instance.ReserveNoTwoSetting.ID)) name = "ReserveNoTwo";

      return name;
    }



    /// <summary>
    /// 列表选中的项发生改变时
    /// </summary>
    /// <param name="e"></param>
    private void UUTSelectionChanged(SelectionChangedEventArgs e)
    {
      // A new collection is built on each event from the grid's current SelectedItems, so
      // deselected rows drop out.
      UUTSelectedItems = new ObservableCollection<MyCalibratorTaskView>();
      for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
      {
        UUTSelectedItems.Add((MyCalibratorTaskView)(e.Source as DataGrid).SelectedItems[i]);
      }
    }

    /// <summary>
    /// 双击编辑UUT
    /// </summary>
    /// <param name="e">鼠标消息</param>
    public void DoubleEdit(MouseButtonEventArgs e)
    {
      // Double-clicks on the scroll area or on a column header are marked handled and do not open
      // the editor.
      if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
      {
        e.Handled = true;
        return;
      }

      //有选中行时才能执行操作
      if (SelectedTodoUUT != null) EditTask();

      e.Handled = true;
    }

    /// <summary>
    /// 编辑任务
    /// </summary>
    private void EditTask()
    {
      try
      {
        //校准预览检索
        Cal2.DomainModel.UUT uut = UUTDAO.GetDataByUUTID(SelectedTodoUUT.UUTID);
        // The queued row points to a UUT that no longer exists. The user is asked, and only on Yes
        // is the queue refreshed.
        if (uut == null)
        {
          if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEDMESSAGE")) != MessageBoxResult.Yes)
            return;
          Refresh();
          return;
        }
        EditUUTViewModel specifyRowVM = new EditUUTViewModel(uut);
        //检索修改
        specifyRowVM.Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT");
        // Only a true dialog result refreshes the list; null or false leaves it unchanged.
        bool? dialogResult = _uiVisualizer.ShowDialog("EditUUTView", specifyRowVM);
        if (dialogResult.HasValue && dialogResult.Value)
        {
          Refresh();
        }
      }
      catch (Exception ex)
      {
        ExceptionHelper.HandleException(ex);
      }
    }


    /// <summary>
    /// 删除任务
    /// </summary>
    private void DeleteTask()
    {
      try
      {
        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE")) != MessageBoxResult.Yes)
          return;
        // Removes every row in the multi-selection, not only the current row, and refreshes only
        // when the data access call reports success.
        bool isDeleted = MyCalibratorTasksDAO.RemoveItem(UUTSelectedItems);
        if (isDeleted) RefreshQueue();
      }
      catch (Exception ex)
      {
        ExceptionHelper.HandleException(ex);
      }
    }



    /// <summary>
    /// 清除所有的任务数据
    /// </summary>
    private void ClearAllTask()
    {
      try
      {
        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_DELETEALLMESSAGE")) != MessageBoxResult.Yes)
          return;
        // Clears the queue for the selected tree node, then reloads it if the call reports
        // success.
        bool isCleared = MyCalibratorTasksDAO.ClearAll(SelectedUUTTypeNode);
        if (isCleared) RefreshQueue();
      }
      catch (Exception ex)
      {
        ExceptionHelper.HandleException(ex);
      }
    }

    /// <summary>
    /// 查看校准器设备
    /// </summary>
    private void SearchCalibrator()
    {
      ScanCalibratorViewModel scanViewModel = new ScanCalibratorViewModel();
      // ShowDialog returns a nullable bool; a null or false result leaves the current device and
      // import view unchanged.
      if (_uiVisualizer.ShowDialog("Cal2UI_PressureDataProgram_TaskManagement_ScanCalibratorView", scanViewModel) == true)
      {
        CalibratorDevice = scanViewModel.SelectedScanedDevice;
        // The device's comm name picks the import panel. "APC" and "HPC" get device-specific
        // import models built from the comm settings, and any other name gets the base model.
        switch (CalibratorDevice.CommInstance.DeviceCommInstance.Name)
        {
          case "APC":
            MyselectView = new APCTaskImportViewModel(CalibratorDevice.CommInstance.CommSettings);
            break;
          case "HPC":
            MyselectView = new HPCTaskImportViewModel(CalibratorDevice.CommInstance.CommSettings, CalibratorDevice.CommInstance.DeviceID, false);
            break;
          default:
            MyselectView = new TaskImportBaseViewModel();
            break;
        }
      }
    }
  }
}
