  /*
   * Backs the dialog that creates, edits or copies a thermohygrometer calibration task, holding
   * the task, its device list, three test-item tabs of set points and the chosen device type,
   * configuration and test solution. Devices arrive through query dialogs, platform or plugin
   * searches, barcode messages and new-device dialogs, and most of those paths renumber the list,
   * select its first entry and copy that device's default set points into empty tabs. Assigning
   * SelectedUUTType sets off a chain that reloads configurations, business type, default
   * parameters, visible tabs and solutions. Save and StartCalibration copy the selections into the
   * task, rebuild its enabled test items, validate set points and persist the task before closing.
   */
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.ComponentModel.Composition;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Input;
  using DomainModel = Cal2.DomainModel;
  using Cal2.Core;
  using Cal2.Core.Extensions;
  using Cal2.DataAccess;
  using Cal2.DataAccess.Config;
  using Cal2.DataAccess.DataClass;
  using Cal2.DomainModel.Calibration;
  using Cal2.DomainModel.Calibration.CalibrationPoint;
  using Cal2.DomainModel.Calibration.UUTInfo;
  using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
  using Cal2.DomainModel.TestConfiguration;
  using Cal2.DomainModel.TestConfiguration.ViewModels;
  using Cal2.MetrologyBase;
  using Cal2.MetrologyBase.Scanner;
  using Cal2.UserPlugin;
  using Cal2.UserPlugs.UserPlugsBase;
  using Cal2.Wpf.Business.Base.ViewModels.Thermohygrometer;
  using Cal2.Wpf.Business.ViewModels;
  using Cal2.Wpf.ModuleBase;
  using Cal2.Wpf.ModuleBase.Configuration;
  using Cal2.Wpf.ModuleBase.Installer;
  using Cal2.Wpf.ModuleBase.Localization;
  using Cal2.Wpf.ModuleBase.Messaging;
  using Cal2.Wpf.Business.Base.DataClass;
  using Cal2.Wpf.Business.Base.UserPlugin;
  using Cal2.Wpf.Business.Helper;
  using Cal2.Wpf.Modules.BaseData.ViewModels;
  using Cal2.Wpf.Modules.TestProgramBase;
  using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
  using Cal2.Wpf.Modules.TestSolutions.ViewModels;
  using Cal2.Wpf.Modules.UUT.ViewModels;
  using Selbera.ACal.Dto.Instruments;
  using ACalAPIService.DtoConverters.Instruments;
  using MimeZo.Dto.Account;
  using MimeZo.Services;
  using Selbera.Domain;
  using Selbera.Domain.Thermology;
  using Microsoft.Research.DynamicDataDisplay;
  using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items;
using Unit = Selbera.Domain.Unit;
using UserPluginHelper = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper;

  namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels
  {
      /// <summary>
      /// Under MEF's NonShared policy each import gets its own instance, so one dialog's task,
      /// selections and set points are never seen by another dialog.
      /// </summary>
      [PartCreationPolicy(CreationPolicy.NonShared)]
      [Cal2.Windows.Mvvm.ExportViewModel("VIEWMODEL_Thermohygrometer_NewThermohygrometerCalTask")]
      public class NewThermohygrometerCalTaskViewModel : Cal2.Windows.Mvvm.ViewModel
      {
          #region Command
  
          #region DUT commands
  
          public Cal2.Windows.Interfaces.IDelegateCommand QueryUUTCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand AddUUTTestQueueCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand NewUUTCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand BatchNewUUTCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand EditUUTCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand RemoveUUTCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand ClearAllUUTCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand ViewUserUUTCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand DoubleEditUUTCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand UUTSelectionChangedCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand SetCompensatingCableMenuCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand SeletedCompensatingCableChangedCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand ConfigCompensatingCableCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand AppliedCableToSameSubTypeUUTCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand SetDefaultCableCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand QueryLabDeviceDUTCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand NewLabDeviceDUTCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand EditLabDeviceDUTCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand DoubleEditLabDeviceDUTCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand RemoveLabDeviceDUTCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand SetDUTCertificateDataCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand DoubleEditDUTCertificateSetPointDataCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand OpenWebCamScannerCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand OpenTestSolutionPanelCommand { get; private set; }
  
          public Cal2.Windows.Interfaces.IDelegateCommand ManageTestSolutionCommand { get; private set; }

          public Cal2.Windows.Interfaces.IDelegateCommand EditTestSolutionCommand { get; private set; }
  
          /// <summary>
          /// MEF fills this field during composition, not the constructor. Every dialog this class
          /// opens goes through it, so no dialog method may run before composition has happened.
          /// </summary>
          [Import]
          protected Cal2.Windows.Interfaces.IUIVisualizer _uiVisualizer = null;
          
          /// <summary>
          /// Wires the device-list commands. Edit, Remove and ClearAll use CanEditUUT as their
          /// can-execute test, so they are offered only while the task has at least one device and
          /// one is selected; the other commands are always executable.
          /// </summary>
          private void InitializeDUTCommand()
          {
              this.QueryUUTCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(QueryUUT));
              this.AddUUTTestQueueCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(AddUUTTestQueue));
              this.NewUUTCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(NewUUT));
              this.EditUUTCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(EditUUT), () => { return this.CanEditUUT; });
              this.BatchNewUUTCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(BatchNewUUT));
              this.ViewUserUUTCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(ViewUserUUT));
              // A generic command, so the view can hand over the raw mouse event; DoubleEditUUT
              // needs it to see which element was under the pointer.
              this.DoubleEditUUTCommand = new Cal2.Windows.Mvvm.DelegateCommand<MouseButtonEventArgs>(new Action<MouseButtonEventArgs>(DoubleEditUUT) );
              this.RemoveUUTCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(RemoveUUT), () => { return this.CanEditUUT; });
              this.ClearAllUUTCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(ClearAllUUT), () => { return this.CanEditUUT; });
              // Receives the grid's SelectionChangedEventArgs, so UUTSelectionChanged can read the
              // DataGrid's whole multi-selection from e.Source.
              this.UUTSelectionChangedCommand = new Cal2.Windows.Mvvm.DelegateCommand<SelectionChangedEventArgs>(new Action<SelectionChangedEventArgs>(UUTSelectionChanged));
              this.OpenWebCamScannerCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(OpenWebCamScanner));
              this.OpenTestSolutionPanelCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(OpenTestSolutionPanel));
              this.ManageTestSolutionCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(ManageTestSolution));
              this.EditTestSolutionCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(EditTestSolution));
          }

          /// <summary>
          /// The single current device. Most add paths reset it to the first list entry.
          /// GetDefaultSetPoint and SetSeletedUUTDefaultTestItemSetPoint read its DUTProfile, and
          /// EditUUT swaps it for a freshly built object.
          /// </summary>
          private ThermohygrometerDUTInfo _SelectedUUT;
          /// <summary>
          /// 当前选中的UUT
          /// </summary>
          public ThermohygrometerDUTInfo SelectedUUT
          {
              get { return this._SelectedUUT; }
              set
              {
                  base.SetPropertyValue(ref _SelectedUUT, value, "SelectedUUT");
              }
          }

          /// <summary>
          /// Mirror of the grid's multi-selection, rebuilt by UUTSelectionChanged. RemoveUUT
          /// deletes these entries rather than SelectedUUT, and every removal or clear sets it back
          /// to null.
          /// </summary>
          private ObservableCollection<ThermohygrometerDUTInfo> _UUTSelectedItems;
          /// <summary>
          /// 当前选中的UUT集合
          /// </summary>
          public ObservableCollection<ThermohygrometerDUTInfo> UUTSelectedItems
          {
              get { return _UUTSelectedItems; }
              set 
              {
                  base.SetPropertyValue(ref _UUTSelectedItems, value, "UUTSelectedItems");                  
              }
          }

          /// <summary>
          /// 编辑UUT是否可用
          /// </summary>
          public bool CanEditUUT
          {
              get
              {
                  // Guards Edit, Remove and ClearAll. It is false for a null task, a null or empty
                  // device list, or no current device; for example, a list of three devices with
                  // SelectedUUT null still gives false.
                  return this.Task != null && this.Task.UUTList != null && this.Task.UUTList.Count > 0
                      && this.SelectedUUT != null;
              }
          }

          private bool _IsShowCalSettingsProfile;
          /// <summary>
          /// 是否显示计算参数按钮
          /// </summary>
          public bool IsShowCalSettingsProfile
          {
              get { return _IsShowCalSettingsProfile; }
              set
              {
                  base.SetPropertyValue(ref _IsShowCalSettingsProfile, value, "IsShowCalSettingsProfile");
              }
          }

          private bool _IsOpenTestSolutionPanel;
          /// <summary>
          /// 是否打开 方案面板
          /// </summary>
          public bool IsOpenTestSolutionPanel
          {
              get { return _IsOpenTestSolutionPanel; }
              set
              {
                  base.SetPropertyValue(ref _IsOpenTestSolutionPanel, value, "IsOpenTestSolutionPanel");
              }
          }

          /// <summary>
          /// 是否显示像头扫码
          /// </summary>
          public bool IsShowOpenWebCamScanner
          {
              // Read-only and recomputed from the scanner provider on every read;
              // OpenWebCamScanner checks it again before opening anything.
              get { return ScannerProvider.ScannerInstance.ScannerType == DomainModel.ScannerType.WebCamScanner; }
          }

          /// <summary>
          /// 显示搜索用户系统
          /// </summary>
          public bool IsShowSearchUserUUT
          {
              get { return _IsShowSearchUserUUT; }
              set
              {
                  base.SetPropertyValue(ref _IsShowSearchUserUUT, value, "IsShowSearchUserUUT");
              }
          }

          /// <summary>
          /// 判断是不是新标定系统
          /// </summary>
          public bool IsXCal
          {
              // True when the installed software version is the XCal value. It splits behaviour
              // across the class: platform search and platform barcode lookup when true, plugin or
              // local database paths when false. The constructor also copies it into
              // IsShowSearchUserUUT.
              get { return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == Cal2.Dongles.Client.Interfaces.WelteNixwareVersion.XCal; }
          }

          private bool _IsShowSearchUserUUT;
          /// <summary>
          /// Filled once in the constructor from CalibrationPointDivisionMethod.GetDataNew(). The
          /// chosen entry lives in Task.CalProfile.DivisionMethod, and DivisionMethodChanged
          /// rebuilds the indicator points' process lists from it.
          /// </summary>
          private List<CalibrationPointDivisionMethod> _PointDivisionMethodList;
          /// <summary>
          /// 计算点位分段模式数据
          /// </summary>
          public List<CalibrationPointDivisionMethod> PointDivisionMethodList
          {
              get { return _PointDivisionMethodList; }
              set
              {
                  base.SetPropertyValue(ref _PointDivisionMethodList, value, "PointDivisionMethodList");
              }
          }

          /// <summary>
          /// 查询UUT
          /// </summary>
          private void QueryUUT()
          {
              // The query dialog receives the current device type and the test-queue visibility
              // flag. Its picked devices are added only on a true result, and then through
              // ProcessAddingUUTList, so devices already in the task are skipped.
              AddUUTTestQueueViewModel addUUTTestQueueViewModel = new AddUUTTestQueueViewModel(this.SelectedUUTType, true)
              {
                  IsShowAddUUTTestQueue = this.IsShowAddUUTTestQueue
              };
              bool? result = ModuleManager.Instance.ShowView(this._uiVisualizer, "Cal2UI_TestProgram_AddUUTTestQueueView", addUUTTestQueueViewModel, "Cal2UINewTemperatureCalTaskView", this.MyViewWindow);
              if (result.HasValue && result.Value)
              {
                  this.ProcessAddingUUTList(addUUTTestQueueViewModel.SelectedTodoUUTList);
              }
          }

          /// <summary>
          /// 添加当前UUT测试队列
          /// </summary>
          private void AddUUTTestQueue()
          {
              UUTTestQueueWindowViewModel uutTestQueueWindowVM = new UUTTestQueueWindowViewModel(SelectedUUTType);
              // Result handling matches QueryUUT: a false or null dialog result leaves the task's
              // device list untouched.
              bool? result = ModuleManager.Instance.ShowView(this._uiVisualizer, "Cal2UI_TestProgram_UUTTestQueueView", uutTestQueueWindowVM, "Cal2UINewTemperatureCalTaskView", this.MyViewWindow);
              if (result.HasValue && result.Value)
              {
                  this.ProcessAddingUUTList(uutTestQueueWindowVM.SelectedTodoUUTList);
              }
          }

          /// <summary>
          /// Merges devices from the query and queue dialogs and from platform barcode scans. Each
          /// entry is cast to ThermohygrometerDUTInfo, and an entry whose UUTID already appears in
          /// the task is skipped. Example: a list holding IDs 5 and 7 that receives 7 and 9 becomes
          /// 5, 7, 9.
          /// </summary>
          private void ProcessAddingUUTList(ObservableCollection<UUTBaseInfo> selectedTodoUUTList)
          {
              foreach (ThermohygrometerDUTInfo uutInfo in selectedTodoUUTList)
              {
                  // The flag is set on every incoming object, including objects then skipped as
                  // duplicates; the copy already in the list keeps its own flag.
                  uutInfo.IsCalibrating = true;
                  var existItem = this.Task.UUTList.FirstOrDefault(t => t.UUTID == uutInfo.UUTID);
                  if (existItem == null)
                  {
                      this.Task.UUTList.Add(uutInfo);
                  }
              }
              // Renumbers the whole list after the additions, so the sequence numbers follow list
              // order without gaps.
              Cal2.Core.Services.SequencingService.SetCollectionSequence(this.Task.UUTList);
              if (this.Task.UUTList.Count > 0)
              {
                  // Selection returns to the first device, not to a newly added one. That device's
                  // default set points are then copied into any visible test-item tab that is
                  // still empty.
                  this.SelectedUUT = this.Task.UUTList[0];
                  this.GetDefaultSetPoint(SelectedUUT);
              }
          }

          /// <summary>
          /// 新建UUT
          /// </summary>
          private void NewUUT()
          {
              // The new device is pre-set to the thermohygrometer classification and the current
              // type, and the dialog below forbids changing the type, so a device created here
              // matches the task.
              DomainModel.UUT uut = new DomainModel.UUT();
              uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS);
              uut.CurrentUUTType = this.SelectedUUTType;
              // HandleNewUUT is handed to the edit view model as a callback. It is also called
              // below with editUUTVM.UUT when the dialog closes with true.
              EditUUTViewModel editUUTVM = new EditUUTViewModel(uut, HandleNewUUT, this.SelectedUUTConfiguration, false)
              {
                  Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                  IsEnableEditUUTType = false,
                  IsShowOnlyAddBtn = true,
                  IsShowEditBatchButton = true
              };
              bool? result = _uiVisualizer.ShowDialog("EditUUTView", editUUTVM, this.MyViewWindow);
              if (result.HasValue && result.Value)
              {
                  HandleNewUUT(editUUTVM.UUT);
              }
          }

          /// <summary>
          /// 搜素UUT
          /// </summary>
          private void ViewUserUUT()
          {
              // Platform search. The dialog's return value is not read: whatever the dialog leaves
              // in StartTaskUUTs is added, and a null or empty list adds nothing.
              if (IsXCal)
              {
                  PlatformUUTSearch.ViewModels.PlatformSearchUUTViewModel viewModel = new PlatformUUTSearch.ViewModels.PlatformSearchUUTViewModel(this.SelectedUUTType, false);
                  bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_PlatformSearchUUTView", viewModel, this.MyViewWindow);
                  if (viewModel.StartTaskUUTs != null && viewModel.StartTaskUUTs.Count > 0)
                  {
                      this.HandleNewUUT(viewModel.StartTaskUUTs);
                  }
              }
              else
              {
                  // Plugin search by type ID. A null response adds nothing, and only the window
                  // reactivation at the end runs.
                  UUTResponseMsg result = UserPluginHelper.SearchUUT(this.SelectedUUTType.UUTTypeID);
                  if (result != null)
                  {
                      // FuncCode is upper-cased before each comparison, so the plugin may send any
                      // letter case. Both calibration codes add the returned devices straight to
                      // this task.
                      if (result.FuncCode.ToUpper().Equals("CALIBRATION") || result.FuncCode.ToUpper().Equals("SAVEUUT_CALIBRATION"))
                      {
                          // The devices are saved locally first when the plugin profile enables
                          // auto-save, and always for SAVEUUT_CALIBRATION. This save passes false
                          // as its last argument, while the plain save further down passes true.
                          if (UserPluginProfile.EnabledAutoSaveUUT || result.FuncCode.ToUpper().Equals("SAVEUUT_CALIBRATION"))
                              SearchUUTHelper.SaveUUT(result, GlobalParam.Instance.LoginUser.NewUserID, false);
                          this.HandleNewUUT(result.UUTList);
                      }
                      else if (result.FuncCode.ToUpper().Equals("TASK_DOWNLOAD"))
                      {
                          // TASK_DOWNLOAD checks only the class of the first returned device. If
                          // that device is a thermohygrometer, the batch-add dialog opens for the
                          // whole list, and devices are added only on a true result.
                          if (result.UUTList[0].UUTClassID == UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS)
                          {
                              UUT.ViewModels.AddThermohygrometerUUTViewModel addUUTVM = new AddThermohygrometerUUTViewModel(result.UUTList, result.UniqueNoList, false);
                              bool? showResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_UUT_AddThermohygrometerUUTView", addUUTVM, "Cal2UINewThermohygrometerCalTaskView", this.MyViewWindow);
                              if (showResult.HasValue && showResult.Value)
                              {
                                  this.HandleNewUUT(addUUTVM.UUTList);
                              }
                          }
                      }
                      else
                      {
                          // The remaining codes only store the result, by adding it to the
                          // calibration list or saving the device, and put nothing into this task.
                          // An unrecognised code does nothing.
                          if (result.FuncCode.ToUpper().Equals("ADDTOCALLIST"))
                              SearchUUTHelper.AddToCalList(result, GlobalParam.Instance.LoginUser.NewUserID, true);
                          else if (result.FuncCode.ToUpper().Equals("SAVEUUT"))
                              SearchUUTHelper.SaveUUT(result, GlobalParam.Instance.LoginUser.NewUserID, true);
                      }
                  }
              }
              // Runs after every branch, so focus returns to this dialog after the search window
              // or the plugin's interface.
              this.MyViewWindow.Activate();
          }

          /// <summary>
          /// 处理UUT添加
          /// </summary>
          /// <param name="uut"></param>
          private void HandleNewUUT(DomainModel.UUT uut)
          {
              // Converts the domain device into list info. Unlike ProcessAddingUUTList, this path
              // makes no UUTID check, so adding the same device twice here appends it twice.
              ThermohygrometerDUTInfo uutTemper = UUTBaseInfo.CreateInstance(uut) as ThermohygrometerDUTInfo;
              uutTemper.IsCalibrating = true;
              this.Task.UUTList.Add(uutTemper);
              Cal2.Core.Services.SequencingService.SetCollectionSequence(this.Task.UUTList);
              // After the append, the first device becomes current and its default set points fill
              // any empty tabs.
              if (this.Task.UUTList.Count > 0)
                  this.SelectedUUT = this.Task.UUTList[0];
              if (SelectedUUT != null) this.GetDefaultSetPoint(SelectedUUT);
          }

          /// <summary>
          /// 处理UUT添加, 批量导入设备
          /// </summary>
          /// <param name="uutList"></param>
          private void HandleNewUUT(ObservableCollection<DomainModel.UUT> uutList)
          {
              // List form used by the searches. It converts and appends each device without a
              // duplicate check, then renumbers the list and selects the first device once for the
              // whole batch.
              foreach (DomainModel.UUT uut in uutList)
              {
                  ThermohygrometerDUTInfo uutTemper = UUTBaseInfo.CreateInstance(uut) as ThermohygrometerDUTInfo;
                  uutTemper.IsCalibrating = true;
                  this.Task.UUTList.Add(uutTemper);
              }
              Cal2.Core.Services.SequencingService.SetCollectionSequence(this.Task.UUTList);

              if (this.Task.UUTList.Count > 0)
                  this.SelectedUUT = this.Task.UUTList[0];
              if (SelectedUUT != null) this.GetDefaultSetPoint(SelectedUUT);
          }

          /// <summary>
          /// 批量导入
          /// </summary>
          protected void BatchNewUUT()
          {
              // Batch import: every returned device is appended on a true result. It renumbers and
              // selects the first device but, unlike the HandleNewUUT overloads, does not copy
              // default set points.
              UUT.ViewModels.AddThermohygrometerUUTViewModel viewModel = new UUT.ViewModels.AddThermohygrometerUUTViewModel(SelectedUUTType, false);
              bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddThermohygrometerUUTView", viewModel, this.MyViewWindow);
              if (result.HasValue && result.Value)
              {
                  foreach (var uut in viewModel.UUTList)
                  {
                      ThermohygrometerDUTInfo uutTemper = UUTBaseInfo.CreateInstance(uut) as ThermohygrometerDUTInfo;
                      uutTemper.IsCalibrating = true;
                      this.Task.UUTList.Add(uutTemper);
                  }
                  Cal2.Core.Services.SequencingService.SetCollectionSequence(this.Task.UUTList);
                  if (this.Task.UUTList.Count > 0)
                      this.SelectedUUT = this.Task.UUTList[0];
              }
          }

          /// <summary>
          /// 双击编辑UUT
          /// </summary>
          /// <param name="e"></param>
          public void DoubleEditUUT(MouseButtonEventArgs e)
          {
              // Double-clicks on the grid's scroll area or on a column header are swallowed
              // without editing, so those gestures never open the editor. A double-click elsewhere
              // edits the current device, if there is one. The event is marked handled in both
              // cases.
              if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
              {
                  e.Handled = true;
              }
              else
              {
                  if (this.SelectedUUT != null)
                  {
                      EditUUT();
                  }
                  e.Handled = true;
              }
          }

          /// <summary>
          /// 编辑UUT
          /// </summary>
          private void EditUUT()
          {
              try
              {
                  // Reads the current device once. ConvertToUUT produces the domain object the
                  // edit dialog works on, and a null result ends the edit with no message.
                  ThermohygrometerDUTInfo selectedUUT = this.SelectedUUT;

                  var uut = selectedUUT.ConvertToUUT();
                  if (uut == null)
                  {
                      return;
                  }
                  // This constructor form gets no callback and no configuration, unlike the
                  // new-device dialog. The edited object is read back from uutVM.UUT after a true
                  // result.
                  EditUUTViewModel uutVM = new EditUUTViewModel(uut)
                  {
                      Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT")
                  };
                  bool? result = _uiVisualizer.ShowDialog("EditUUTView", uutVM, this.MyViewWindow);
                  if (result.HasValue && result.Value)
                  {
                      // 集合对象replace实现属性通知控件刷新
                      int selectedUUTIndex = this.Task.UUTList.IndexOf(this.SelectedUUT);

                      this.Task.UUTList.RemoveAt(selectedUUTIndex);
                      // A fresh list object is built from the edited domain device. It becomes
                      // SelectedUUT once the list has been renumbered.
                      ThermohygrometerDUTInfo new_uut = UUTBaseInfo.CreateInstance(uutVM.UUT) as ThermohygrometerDUTInfo;
                      this.Task.UUTList.Insert(selectedUUTIndex, new_uut);
                      Cal2.Core.Services.SequencingService.SetCollectionSequence(this.Task.UUTList);
                      this.SelectedUUT = new_uut;
               
                  }
              }
              catch (Exception ex)
              {
                  // Any exception from the conversion, the dialog or the list replacement goes to
                  // the shared handler and does not escape the command.
                  ExceptionHelper.HandleException(ex);
              }
          }

          /// <summary>
          /// 删除UUT
          /// </summary>
          private void RemoveUUT()
          {
              try
              {
                  // Nothing happens until the grid has reported a selection. The user must then
                  // confirm the delete before any device is removed.
                  if (this.UUTSelectedItems == null) return;
                  if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE")) ==
                      MessageBoxResult.Yes)
                  {
                      // The loop walks the selection collection while removing from the task list.
                      // These are different collections, so the loop is not disturbed, and Remove
                      // ignores entries that are not in the list.
                      foreach (ThermohygrometerDUTInfo uutInfo in this.UUTSelectedItems)
                      {
                          this.Task.UUTList.Remove(uutInfo);
                      }
                      Cal2.Core.Services.SequencingService.SetCollectionSequence(this.Task.UUTList);

                      // The removed items are no longer valid selections, so the mirror is cleared
                      // before a new current device is chosen.
                      this.UUTSelectedItems = null;

                      // After deletion the first remaining device becomes current. An emptied list
                      // leaves no current device, which turns CanEditUUT false.
                      if (this.Task.UUTList != null && this.Task.UUTList.Count > 0)
                      {
                          this.SelectedUUT = this.Task.UUTList[0];
                      }
                      else
                      {
                          this.SelectedUUT = null;
                      }
                  }
              }
              catch (System.Data.Entity.Core.EntityException ex)
              {
                  ExceptionHelper.HandleException(ex);
              }
          }

          /// <summary>
          /// 清空UUT
          /// ResetCommand
          /// </summary>
          private void ClearAllUUT()
          {
              // Clears the whole list after confirmation. Removing from the end one index at a
              // time keeps every remaining index valid; with three devices it removes index 2,
              // then 1, then 0.
              if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SURETOCLEARUUTLIST")) ==
                  MessageBoxResult.Yes)
              {
                  for (int i = this.Task.UUTList.Count - 1; i >= 0; i--)
                  {
                      this.Task.UUTList.RemoveAt(i);
                  }

                  // The selection state is reset, so CanEditUUT turns false and no removed device
                  // stays bound.
                  this.UUTSelectedItems = null;
                  this.SelectedUUT = null;
              }
          }

          /// <summary>
          /// Silent variant used when the device type is switched. With showMsg false the question
          /// is skipped, and the list is emptied with a single Clear call.
          /// </summary>
          private void ClearAllUUT(bool showMsg)
          {
              if (showMsg && ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SURETOCLEARUUTLIST")) !=
                  MessageBoxResult.Yes) return;
              this.Task.UUTList.Clear();
              this.UUTSelectedItems = null;
              this.SelectedUUT = null;
          }

          /// <summary>
          /// DUT选择已改变
          /// </summary>
          /// <param name="e"></param>
          private void UUTSelectionChanged(SelectionChangedEventArgs e)
          {
              // A new collection is built on each selection change from the DataGrid in e.Source,
              // so UUTSelectedItems always holds the grid's full current multi-selection in the
              // grid's own order.
              this.UUTSelectedItems = new ObservableCollection<ThermohygrometerDUTInfo>();
              for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
              {
                  ThermohygrometerDUTInfo uutInfo = (ThermohygrometerDUTInfo)(e.Source as DataGrid).SelectedItems[i];
                  this.UUTSelectedItems.Add(uutInfo);
              }
              // Marked handled, so this routed selection event stops bubbling to outer selectors.
              e.Handled = true;
          }

          /// <summary>
          /// 获取 DUT 的默认设定点
          /// </summary>
          public void GetDefaultSetPoint(ThermohygrometerDUTInfo uutInfo)
          {
              // Copies a device's default set points into the matching task tabs. Nothing happens
              // if the device has no thermohygrometer profile. Only enabled device items that have
              // points are used, each matched to a visible task tab of the same item type.
              ThermohygrometerCalibrationProfile dutProfile = uutInfo.DUTProfile as ThermohygrometerCalibrationProfile;
              if (dutProfile == null) return;
              foreach (ThermohygrometerCalItem dutItem in dutProfile.TestItems)
              {
                  if (dutItem.IsEnable && dutItem.Points != null && dutItem.Points.Count > 0)
                  {
                      var taskItemVM = TestItemViewModels.FirstOrDefault(t => t.IsVisible && t.TestItem.Type == dutItem.Type);
                      if (taskItemVM == null) continue;
                      // A tab that already holds points keeps them; only a tab with null or no
                      // points is filled. Calling this after each add therefore never overwrites
                      // points the user entered.
                      if (taskItemVM != null && (taskItemVM.TestItem.Points == null || taskItemVM.TestItem.Points.Count == 0))
                      {
                          taskItemVM.TestItem.Points = new ObservableCollection<ThermohygroGeneralCalibrationPoint>();
                          foreach (ThermohygroGeneralCalibrationPoint dutCalPoint in dutItem.Points)
                          {
                              // Each new point takes its set-point numbers and point type from the
                              // device point and pairs them with this task's temperature and
                              // humidity set-point units.
                              taskItemVM.TestItem.Points.Add(taskItemVM.NewPoint(dutCalPoint.SetPoint, this.SetPointTemperatureUnit, dutCalPoint.HumiditySetPoint, this.SetPointHumidityUnit, dutCalPoint.PointType));
                          }
                      }
                      // The renumbering and the reselection of the first point run for every
                      // matched tab, including a tab that kept its existing points.
                      RefreshSetPointSequenceNumber(taskItemVM);
                      taskItemVM.SelectedCalPoint = taskItemVM.TestItem.Points.FirstOrDefault();
                  }
              }
          }

          #endregion

          /// <summary>
          /// 条形码命令处理
          /// </summary>
          /// <param name="barCodeMsg"></param>
          [MessageMediatorTarget("MODULE_BARCODE")]
          public void BarCode(BarCodeMessage barCodeMsg)
          {
              // Barcode messages arrive through the message mediator and are queued onto the UI
              // dispatcher, because the handlers open dialogs and change bound collections.
              DispatcherBeginInvoke(() =>
              {
                  try
                  {
                      // Scans are ignored unless this thermohygrometer task view is the active
                      // module view, so scans made while another screen is active are not applied
                      // here.
                      if ("Cal2UINewThermohygrometerCalTaskView" != ModuleManager.Instance.CurrentModuleActivatedViewKey) return;
                      BarCodeData barCode = barCodeMsg.Message as BarCodeData;
                      // Only scans classified as device data are handled. The cast assumes that
                      // the message payload is BarCodeData.
                      if (barCode.ScannerDataType != ScannerDataType.UUT) return;
                      
                      // Chooses the handler: the platform lookup when IsXCal is true; otherwise
                      // the user plugin when its profile enables barcode queries; otherwise the
                      // local database lookup.
                      if (this.IsXCal)
                      {
                          PlatformnUUTBarcodeHandler(barCode);
                      }
                      else
                      {
                          if (UserPluginProfile.EnabledBarcodeQuery)
                          {
                              UserPluginBarcodeHandler(barCode);
                          }
                          else
                          {
                              DefaultBarcodeHandler(barCode);
                          }
                      }
                  }
                  catch (Exception ex)
                  {
                      ExceptionHelper.HandleException(ex);
                  }
              });
          }

          /// <summary>
          /// 平台条码处理
          /// </summary>
          /// <param name="value"></param>
          private void PlatformnUUTBarcodeHandler(BarCodeData value)
          {
              // Looks up a scanned code on the platform. The maker's sub data type decides whether
              // the code is a sample number, a factory number or a DUT number. That choice fills
              // the matching query parameter and picks the device field used for the duplicate
              // check; any other sub type ends the method with no message.
              ThermohygrometerDUTInfo existItem = null;
              Param_Lims_GetTaskByScanCode param = new Param_Lims_GetTaskByScanCode();
              if (MakerProvider.MakerInstance.SubDataType == ScannerDataSubType.SampleNo)
              {
                  param.ManagementNum = value.Data;
                  existItem = this.Task.UUTList?.FirstOrDefault(t => t.SampleNo == value.Data);
              }
              else if (MakerProvider.MakerInstance.SubDataType == ScannerDataSubType.FactoryNo)
              {
                  param.SerialNum = value.Data;
                  existItem = this.Task.UUTList?.FirstOrDefault(t => t.FactoryNo == value.Data);
              }
              else if (MakerProvider.MakerInstance.SubDataType == ScannerDataSubType.DUTNo)
              {
                  param.TaskId = value.Data;
                  existItem = this.Task.UUTList?.FirstOrDefault(t => t.DUTNo == value.Data);
              }
              else
              {
                  return;
              }
              // A device already in the task is reported, and the platform is not queried.
              if (existItem != null)
              {
                  ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEEXISTSINLIST"));
              }
              else
              {
                  // A null response, a non-OK status and an empty Duts list all produce the same
                  // not-found message.
                  ILimsApiService server = LimsPlatform.Default.LimsApiService;
                  Result_Lims_GetTaskList results = server.GetTaskByScanCode(param);
                  if (results == null || results.Status != LimsResultStatus.OK || results.Duts == null || results.Duts.Count == 0)
                  {
                      ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE"));
                  }
                  else
                  {
                      DomainModel.UUT acalUUT = null;

                      try
                      {
                          // When the platform returns several records for the code, the record
                          // with the latest ReceivedDate is used, and its Instrument is converted
                          // to a domain device.
                          MimeZo.Dto.DUT latestDUTInfo = results.Duts.OrderByDescending(d => d.ReceivedDate).FirstOrDefault();
                          if (latestDUTInfo != null)
                          {
                              Instrument instrument = latestDUTInfo.Instrument;
                              if (instrument != null)
                              {
                                  acalUUT = UUTDtoConverter.GetUUT(instrument);
                              }
                          }
                      }
                      catch (Exception ex)
                      {
                          // A conversion failure is only logged: the user sees no message, and
                          // nothing is added.
                          Cal2Logger.Instance.Exception(ex);
                          return;
                      }

                      // The converted device must be of the type chosen for this task. Otherwise a
                      // resource-based error is shown, and nothing is added.
                      if (acalUUT.CurrentUUTType != SelectedUUTType)
                      {
                          ACalMessageBox.ShowResxError("LANG_PROFILE_BARCODEUUTTYPENOTSUITTHISCALPROGRAM");
                      }
                      else
                      {
                          // The device is marked temporary before wrapping. It is then merged
                          // through ProcessAddingUUTList, so the UUTID duplicate rule, the
                          // renumbering and the default set points all apply.
                          acalUUT.IsTemporaryUUT = true;
                          UUTBaseInfo uutInfo = UUTBaseInfo.CreateInstance(acalUUT);
                          this.ProcessAddingUUTList(new ObservableCollection<UUTBaseInfo>() { uutInfo });
                      }
                  }
              }
          }

          private void UserPluginBarcodeHandler(BarCodeData value)
          {
              // Asks the user plugin for devices that match the scan under the current type. A
              // null response, a null UUTList or an empty UUTList shows the not-found message.
              UUTResponseMsg responseUUTInfos = UserPluginHelper.GetUUTByBarcode(this.SelectedUUTType, value);
              if (responseUUTInfos == null || responseUUTInfos.UUTList == null || responseUUTInfos.UUTList.Count == 0)
              {
                  ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE"));
              }
              else
              {
                  // Only the first returned device is used. A UUTTypeID of 0 means the plugin
                  // supplied no type, so the current type is assigned and the type check below
                  // passes.
                  var userUUT = responseUUTInfos.UUTList[0];
                  if (userUUT.UUTTypeID == 0)
                      userUUT.CurrentUUTType = SelectedUUTType;
                  if (userUUT.CurrentUUTType != SelectedUUTType)
                  {
                      ACalMessageBox.ShowResxError("LANG_PROFILE_BARCODEUUTTYPENOTSUITTHISCALPROGRAM");
                      return;
                  }
                  // Looks up a matching local record by the response's unique numbers and merges
                  // it into the plugin device. This runs before the duplicate check, because the
                  // merge can replace the device's UUTID with the local one.
                  var acalUUT = UUTDAO.GetUserUUTByUniqueNumberType(responseUUTInfos.UniqueNoList, userUUT);
                  InitialUserUUTByACalUUT(userUUT, acalUUT);
                  // The duplicate check compares UUTID against every listed device. A match shows
                  // the already-in-list message and stops.
                  foreach (UUTBaseInfo uutInfo in this.Task.UUTList)
                  {
                      if (uutInfo.UUTID.Equals(userUUT.UUTID))
                      {
                          ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEEXISTSINLIST"));
                          return;
                      }
                  }
                  // Unlike a scan handled by the default handler, a plugin device still passes
                  // through the edit dialog before it is added.
                  AddUUT(userUUT);
              }
          }

          /// <summary>
          /// 默认条码处理
          /// </summary>
          /// <param name="value"></param>
          private void DefaultBarcodeHandler(BarCodeData value)
          {
              // Looks up the scanned code in the local database; only the first record is used
              // when several come back.
              ObservableCollection<DomainModel.UUT> uutList = UUTDAO.GetUUTByBarcodeData(value);
              if (uutList == null || uutList.Count == 0)
              {
                  ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE"));
              }
              else
              {
                  DomainModel.UUT uut = uutList[0];
                  // The type check compares numeric type IDs here and shows a different error
                  // message from the one on the plugin path.
                  if (uut.UUTTypeID != this.SelectedUUTType.UUTTypeID)
                  {
                      ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CODEISNOTRIGHT"));
                  }
                  else
                  {
                      foreach (UUTBaseInfo uutInfo in this.Task.UUTList)
                      {
                          if (uutInfo.UUTID.Equals(uut.UUTID))
                          {
                              ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEEXISTSINLIST"));
                              return;
                          }
                      }
                      // The device is added directly, without opening a dialog.
                      AddUUT2List(uut);
                  }
              }
          }

          private void InitialUserUUTByACalUUT(DomainModel.UUT userUUT, DomainModel.UUT acalUUT)
          {
              // Merges a local record into a device supplied by the plugin. Nothing happens if no
              // local record was found or if its type ID differs. Otherwise the device takes the
              // local UUTID and is flagged as not coming from the plugin.
              if (acalUUT == null || userUUT.UUTTypeID != acalUUT.UUTTypeID) return;
              userUUT.UUTID = acalUUT.UUTID;
              userUUT.IsUserPluinUUT = false;
              // Text and date fields are filled only where the plugin left them blank or unset, so
              // plugin values win whenever they are present. Example: a plugin Remark of "x" is
              // kept, while an empty plugin Remark takes the local text.
              if (string.IsNullOrEmpty(userUUT.WorkMedium)) userUUT.WorkMedium = acalUUT.WorkMedium;
              if (string.IsNullOrEmpty(userUUT.Uncertainty)) userUUT.Uncertainty = acalUUT.Uncertainty;
              if (string.IsNullOrEmpty(userUUT.InstallLocation)) userUUT.InstallLocation = acalUUT.InstallLocation;
              if (string.IsNullOrEmpty(userUUT.InstallMode)) userUUT.InstallMode = acalUUT.InstallMode;
              if (string.IsNullOrEmpty(userUUT.Remark)) userUUT.Remark = acalUUT.Remark;
              if (!userUUT.CalDateObject.HasValue) userUUT.CalDateObject = acalUUT.CalDateObject;
              if (!userUUT.DueDate.HasValue) userUUT.DueDate = acalUUT.DueDate;
              if (!userUUT.ManufactureDate.HasValue) userUUT.ManufactureDate = acalUUT.ManufactureDate;
              // The calibration interval and its type always come from the local record,
              // overwriting plugin values even when those are present. Resolution and the service
              // condition below are handled the same way.
              userUUT.CalIntervalDateTypeObject = acalUUT.CalIntervalDateTypeObject;
              userUUT.CalIntervalObject = acalUUT.CalIntervalObject;

              // Input range, temperature accuracy and output signal are copied as whole groups. A
              // group is copied only when the plugin's group fails its validity check and the
              // local group passes, so fields of one group never mix values from the two sources.
              if (!userUUT.IsValialRange() && acalUUT.IsValialRange())
              {
                  userUUT.InputSignalLRV = acalUUT.InputSignalLRV;
                  userUUT.InputSignalURV = acalUUT.InputSignalURV;
                  userUUT.InputSignalUnit = acalUUT.InputSignalUnit;
              }
              if (!userUUT.IsValidTemperatureAccuracy() && acalUUT.IsValidTemperatureAccuracy())
              {
                  userUUT.SelectedToleranceType = acalUUT.SelectedToleranceType;
                  userUUT.SegmentAccuracy = acalUUT.SegmentAccuracy;
                  userUUT.ToleranceFullSpan = acalUUT.ToleranceFullSpan;
                  userUUT.ToleranceLevelSelectedItem = acalUUT.ToleranceLevelSelectedItem;
                  userUUT.ToleranceReading = acalUUT.ToleranceReading;
                  userUUT.ToleranceSpan = acalUUT.ToleranceSpan;
                  userUUT.TMPLevelID = acalUUT.TMPLevelID;
              }
              userUUT.Resolution = acalUUT.Resolution;
              if (!userUUT.IsValidOutputSignal() && acalUUT.IsValidOutputSignal())
              {
                  userUUT.OutputSignalTypeID = acalUUT.OutputSignalTypeID;
                  userUUT.OutputSignalLRV = acalUUT.OutputSignalLRV;
                  userUUT.OutputSignalUnit = acalUUT.OutputSignalUnit;
                  userUUT.OutputSignalURV = acalUUT.OutputSignalURV;
                  userUUT.OutputSignalUnitString = acalUUT.OutputSignalUnitString;
              }
              if (string.IsNullOrEmpty(userUUT.Model)) userUUT.Model = acalUUT.Model;
              userUUT.ServiceConditionID = acalUUT.ServiceConditionID;
              userUUT.ServiceCondition = acalUUT.ServiceCondition;
          }

          /// <summary>
          /// 添加设备
          /// </summary>
          /// <param name="uut"></param>
          private void AddUUT(DomainModel.UUT uut)
          {
              // Opens the new-device dialog pre-filled with the scanned device. No callback is
              // passed, so the device is added only here, after a true result, with no duplicate
              // check and no default set points.
              EditUUTViewModel editUUTViewModel = new EditUUTViewModel(uut, null, this.SelectedUUTConfiguration, false)
              {
                  Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                  IsEnableEditUUTType = false,
                  IsShowOnlyAddBtn = true
              };

              bool? result = _uiVisualizer.ShowDialog("EditUUTView", editUUTViewModel, this.MyViewWindow);
              if (result.HasValue && result.Value)
              {
                  ThermohygrometerDUTInfo uutInfo = UUTBaseInfo.CreateInstance(editUUTViewModel.UUT) as ThermohygrometerDUTInfo;
                  uutInfo.IsCalibrating = true;
                  this.Task.UUTList.Add(uutInfo);
                  Cal2.Core.Services.SequencingService.SetCollectionSequence(this.Task.UUTList);

                  if (this.Task.UUTList.Count > 0)
                      this.SelectedUUT = this.Task.UUTList[0];
              }
          }

          /// <summary>
          /// 添加设备
          /// </summary>
          /// <param name="uut"></param>
          private void AddUUT2List(DomainModel.UUT uut)
          {
              // Direct add used after a local barcode lookup. It marks the device for calibration,
              // appends it, renumbers the list and selects the first device, without copying
              // default set points.
              ThermohygrometerDUTInfo uutInfo = UUTBaseInfo.CreateInstance(uut) as ThermohygrometerDUTInfo;
              uutInfo.IsCalibrating = true;
              this.Task.UUTList.Add(uutInfo);
              Cal2.Core.Services.SequencingService.SetCollectionSequence(this.Task.UUTList);

              if (this.Task.UUTList.Count > 0)
                  this.SelectedUUT = this.Task.UUTList[0];
          }

          #region 打开摄像头扫描相关
          /// <summary>
          /// Shows the shared webcam preview. It does nothing unless the configured scanner is the
          /// webcam type, and the work runs synchronously on the UI dispatcher.
          /// </summary>
          private void OpenWebCamScanner()
          {
              if (IsShowOpenWebCamScanner)
              {
                  this.DispatcherInvoke(() =>
                  {
                      // One preview view model is kept on the scanner provider and reused across
                      // dialogs; it is created and stored there the first time.
                      WebCamScannerViewModel webCamScannerVM = ScannerProvider.ScannerInstance.ScannerPreviewViewModel as WebCamScannerViewModel;
                      if (webCamScannerVM == null)
                      {
                          webCamScannerVM = new WebCamScannerViewModel();
                          ScannerProvider.ScannerInstance.ScannerPreviewViewModel = webCamScannerVM;
                      }
                      var window = webCamScannerVM.MyViewWindow;
                      // A missing or unloaded window means the preview was never shown or has been
                      // closed. It is then shown again, passing true to Show, and the window is
                      // read back from the view model.
                      if (window == null || !window.IsLoaded)
                      {
                          this._uiVisualizer.Show("Cal2UI_Scan_WebCamScannerView", webCamScannerVM, true, null);
                          window = webCamScannerVM.MyViewWindow;
                      }
                      // The preview is re-owned by this dialog each time, so it stays above the
                      // window that opened it.
                      if (window.Owner != this.MyViewWindow)
                      {
                          window.Owner = this.MyViewWindow;
                      }

                      // A minimised preview is restored, and an inactive one is activated, so the
                      // camera view is in front for scanning.
                      if (window.WindowState == System.Windows.WindowState.Minimized)
                      {
                          window.WindowState = System.Windows.WindowState.Normal;
                      }
                      if (!window.IsActive)
                      {
                          window.Activate();
                      }
                  });
              }
          }
          #endregion

          /// <summary>
          /// 是否打开 方案面板
          /// </summary>
          private void OpenTestSolutionPanel()
          {
              this.IsOpenTestSolutionPanel = true;
          }

          private void ManageTestSolution()
          {
              try
              {
                  // The current solution ID is remembered because the list is rebuilt after the
                  // subscription dialog; without it the selection could not be restored.
                  string oldSolutionID = string.Empty;
                  if (SelectedTestSolution != null) oldSolutionID = SelectedTestSolution.ID;
                  // The subscription dialog receives the same 600 argument that the constructor's
                  // subscription check uses.
                  TestSolutionSubScriptionViewModel viewModel = new TestSolutionSubScriptionViewModel(600);
                  bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemProfiles_TestSolutionSubScriptionView", viewModel, null);
                  if (result.HasValue && result.Value)
                  {
                      // On a true result the solution list is reloaded for the current type. The
                      // previous solution is reselected by ID, which gives null if it is no longer
                      // in the list; with no previous solution, the first entry is taken.
                      AvailableTestSolutionList = Cal2.DataAccess.Config.NewTestSolutionDAO.GetThermohygrometerTestSolution(SelectedUUTType);
                      if (!string.IsNullOrEmpty(oldSolutionID))
                          SelectedTestSolution = AvailableTestSolutionList.FirstOrDefault(t => t.ID == oldSolutionID);
                      else
                          SelectedTestSolution = AvailableTestSolutionList.FirstOrDefault();
                  }
              }
              catch (Exception ex)
              {
                  ExceptionHelper.HandleException(ex);
              }
          }

          /// <summary>
          /// Edits the subscribed configuration of the selected solution; nothing happens without a
          /// selection.
          /// </summary>
          private void EditTestSolution()
          {
              try
              {
                  if (SelectedTestSolution == null) return;
                  string solutionID = SelectedTestSolution.ID;
                  // The subscribed view is fetched or created for this client, and the task's
                  // device type ID is set on it before the configuration dialog opens.
                  SubscribedTestSolutionDataView subscribedTestSolutionView = SubscribedTestSolutionDataViewDAO.GetOrCreateSubscribedTestSolutionView
                      (TestConfigurationGlobal.ClientID, SelectedTestSolution);
                  // 设置公用造型需要的数据
                  subscribedTestSolutionView.UUTTypeID = Task.UUTType.UUTTypeID;
                  NewTestSolutionConfigurationViewModel viewModel = new NewTestSolutionConfigurationViewModel(subscribedTestSolutionView);
                  bool? result = _uiVisualizer.ShowDialog("Cal2UI_TestSolutions_NewTestSolutionConfigurationView", viewModel, MyViewWindow);
                  if (result.HasValue && result.Value)
                  {
                      // After a true result the list is reloaded and the same solution reselected
                      // by ID, falling back to the first entry when that ID is no longer present.
                      AvailableTestSolutionList = Cal2.DataAccess.Config.NewTestSolutionDAO.GetThermohygrometerTestSolution(SelectedUUTType);
                      SelectedTestSolution = AvailableTestSolutionList.FirstOrDefault(t => t.ID == solutionID);

                      // 这里是有可能手工的进行修改的
                      if (SelectedTestSolution == null)
                          SelectedTestSolution = AvailableTestSolutionList.FirstOrDefault();
                  }
              }
              catch (Exception ex)
              {
                  ExceptionHelper.HandleException(ex);
              }
          }
  
          #endregion
          #region 测试项目的设定点功能

          /// <summary>
          /// The set-point commands take the TestItemViewModel of the tab they act on as their
          /// parameter; InitializeSetPointCommand binds each one to its handler.
          /// </summary>
          public Cal2.Windows.Interfaces.IDelegateCommand AddTemperatureTestItemSetPointCommand { get; private set; }
          public Cal2.Windows.Interfaces.IDelegateCommand AddHumidityTestItemSetPointCommand { get; private set; }
          public Cal2.Windows.Interfaces.IDelegateCommand AddSingleHumidityTestItemSetPointCommand { get; private set; }
          public Cal2.Windows.Interfaces.IDelegateCommand AddDewpointTestItemSetPointCommand { get; private set; }
          public Cal2.Windows.Interfaces.IDelegateCommand InsertTestItemSetPointCommand { get; private set; }
          public Cal2.Windows.Interfaces.IDelegateCommand DeleteTestItemSetPointCommand { get; private set; }
          public Cal2.Windows.Interfaces.IDelegateCommand ClearTestItemSetPointCommand { get; private set; }

          public Cal2.Windows.Interfaces.IDelegateCommand OpenGetDefaultPointMenuCommand { get; private set; }
          public Cal2.Windows.Interfaces.IDelegateCommand SetSeletedUUTDefaultTestItemSetPointCommand { get; private set; }
          public Cal2.Windows.Interfaces.IDelegateCommand SetSystemPresetsSetPointCommand { get; private set; }

          /// <summary>
          /// 循环次数变化时的委托命令
          /// </summary>
          public Cal2.Windows.Interfaces.IDelegateCommand CyclesChangedCommand { get; private set; }
          /// <summary>
          /// 温度单位切换时
          /// </summary>
          public Cal2.Windows.Interfaces.IDelegateCommand TemperatureUnitChangedCommand { get; private set; }
          /// <summary>
          /// 计算点分段方法
          /// </summary>
          public Cal2.Windows.Interfaces.IDelegateCommand DivisionMethodChangedCommand { get; private set; }
          #endregion

          /// <summary>
          /// Calibration TestItem
          /// </summary>
          private TestItemViewModel _TestItemOfIndicator = null;
          /// <summary>
          /// Tab index 0. It is required, visible and enabled for every device type.
          /// </summary>
          public TestItemViewModel TestItemOfIndicator
          {
              get { return _TestItemOfIndicator; }
              set
              {
                  base.SetPropertyValue(ref _TestItemOfIndicator, value, () => this.TestItemOfIndicator);
              }
          }

          /// <summary>
          /// 迟滞性试验
          /// </summary>
          private TestItemViewModel _TestItemOfHysteresis = null;
          /// <summary>
          /// Tab index 1, made visible only for the mechanical device type.
          /// </summary>
          public TestItemViewModel TestItemOfHysteresis
          {
              get { return _TestItemOfHysteresis; }
              set 
              {
                  base.SetPropertyValue(ref _TestItemOfHysteresis, value, () => this.TestItemOfHysteresis);
              }
          }

          /// <summary>
          /// 重复性误差
          /// </summary>
          private TestItemViewModel _TestItemOfRepeatability = null;
          /// <summary>
          /// Tab index 2, made visible only for the mechanical device type. SetByCycles rebuilds
          /// its points' process lists from the cycle count.
          /// </summary>
          public TestItemViewModel TestItemOfRepeatability
          {
              get { return _TestItemOfRepeatability; }
              set
              {
                  base.SetPropertyValue(ref _TestItemOfRepeatability, value, () => this.TestItemOfRepeatability);
              }
          }
         
          /// <summary>
          /// 当前选中的Tab
          /// </summary>
          private int _SelectedTestIndex;
          /// <summary>
          /// Holds the Index of the tab to show. Enable changes on a test item and
          /// UpdateSelectedTestItemPage both write it.
          /// </summary>
          public int SelectedTestIndex
          {
              get { return _SelectedTestIndex; }
              set
              {
                  base.SetPropertyValue(ref _SelectedTestIndex, value, () => this.SelectedTestIndex);
              }
          }

          /// <summary>
          /// 测试项目的设定点
          /// </summary>
          private ObservableCollection<TestItemViewModel> _TestItemViewModels;
          /// <summary>
          /// The three tabs, in index order 0, 1 and 2. GetDefaultSetPoint, TemperatureUnitChanged
          /// and SaveData all walk this collection.
          /// </summary>
          public ObservableCollection<TestItemViewModel> TestItemViewModels
          {
              get { return _TestItemViewModels; }
              set
              {
                  base.SetPropertyValue(ref _TestItemViewModels, value, () => this.TestItemViewModels);
              }
          }

          private bool _IsShowTestItem = false;
          /// <summary>
          /// True only when more than one tab is visible, which InitializeTestItemByUUTType allows
          /// only for the mechanical type.
          /// </summary>
          public bool IsShowTestItem
          {
              get { return _IsShowTestItem; }
              set
              {
                  base.SetPropertyValue(ref _IsShowTestItem, value, () => this.IsShowTestItem);
              }
          }
  
          private bool _IsShowTemperaturePoint = false;
          /// <summary>
          /// Point-type visibility flags. Once InitializeTestItemByUUTType has run on a filled tab
          /// list, one of the three is true: humidity for the sensor type, temperature for the
          /// dewpoint meter, and the combined flag for every other type.
          /// </summary>
          public bool IsShowTemperaturePoint
          {
              get { return _IsShowTemperaturePoint; }
              set
              {
                  base.SetPropertyValue(ref _IsShowTemperaturePoint, value, () => this.IsShowTemperaturePoint);
              }
          }

          private bool _IsShowHumidityPoint = false;
          public bool IsShowHumidityPoint
          {
              get { return _IsShowHumidityPoint; }
              set
              {
                  base.SetPropertyValue(ref _IsShowHumidityPoint, value, () => this.IsShowHumidityPoint);
              }
          }

          private bool _IsTemperatureAndHumidityPoint = true;
          public bool IsTemperatureAndHumidityPoint
          {
              get { return _IsTemperatureAndHumidityPoint; }
              set
              {
                  base.SetPropertyValue(ref _IsTemperatureAndHumidityPoint, value, () => this.IsTemperatureAndHumidityPoint);
              }
          }

          private bool _IsShowEnableTemperatureControl = false;
          /// <summary>
          /// Shown only when the selected solution configures a temperature controller for the
          /// sensor type; see TestSolutionChanged.
          /// </summary>
          public bool IsShowEnableTemperatureControl
          {
              get { return _IsShowEnableTemperatureControl; }
              set
              {
                  base.SetPropertyValue(ref _IsShowEnableTemperatureControl, value, () => this.IsShowEnableTemperatureControl);
              }
          }

          private int _TabItemHeight = 0;
          /// <summary>
          /// Set to 30 when several tabs are visible and to 0 otherwise, so the tab header height
          /// collapses when there is only one tab.
          /// </summary>
          public int TabItemHeight
          {
              get { return _TabItemHeight; }
              set
              {
                  base.SetPropertyValue(ref _TabItemHeight, value, () => this.TabItemHeight);
              }
          }

          /// <summary>
          /// Solutions for the current device type. The list is reloaded whenever the type changes
          /// or a solution dialog returns true.
          /// </summary>
          private ObservableCollection<NewTestSolution> _AvailableTestSolutionList;
          /// <summary>
          /// Model 对应的方案集合
          /// </summary>
          public ObservableCollection<NewTestSolution> AvailableTestSolutionList
          {
              get { return _AvailableTestSolutionList; }
              set
              {
                  base.SetPropertyValue(ref _AvailableTestSolutionList, value, "AvailableTestSolutionList");
              }
          }

          private NewTestSolution _SelectedTestSolution;
          /// <summary>
          /// 选中的方案
          /// </summary>
          public NewTestSolution SelectedTestSolution
          {
              get { return _SelectedTestSolution; }
              set
              {
                  // TestSolutionChanged runs after every assignment, including null and an
                  // unchanged value, because the setter calls it without checking whether the
                  // value changed.
                  base.SetPropertyValue(ref _SelectedTestSolution, value, "SelectedTestSolution");
                  this.TestSolutionChanged();
              }
          }

          /// <summary>
          /// While true, a type change that finds no matching solution leaves the selection empty
          /// instead of falling back to the first solution. It is true for edited tasks and is
          /// always set by the running-program constructor.
          /// </summary>
          bool _IsLockTestSolution;
          /// <summary>
          /// 是否启用方案
          /// </summary>
          public bool IsLockTestSolution
          {
              get { return _IsLockTestSolution; }
              set
              {
                  base.SetPropertyValue(ref _IsLockTestSolution, value, "IsLockTestSolution");
              }
          }

          /// <summary>
          /// 是否打开获取测试项目设定点的菜单
          /// </summary>
          bool _IsOpenGetDefaultPointMenu;
          /// <summary>
          /// Opens the popup offering sources for default points; both choices close it again
          /// before doing anything else.
          /// </summary>
          public bool IsOpenGetDefaultPointMenu
          {
              get { return _IsOpenGetDefaultPointMenu; }
              set
              {
                  base.SetPropertyValue(ref _IsOpenGetDefaultPointMenu, value, "IsOpenGetDefaultPointMenu");
              }
          }

          /// <summary>
          /// 检定项目初始化
          /// </summary>
          private void InitializeTestItemProfile()
          {
              // Builds the three tabs from the task's profile. Each item type is taken from the
              // profile when present and otherwise created blank, so all three tabs exist even
              // when the profile holds only one item.
              this.TestItemViewModels = new ObservableCollection<TestItemViewModel>();
              var indicatorItem = this.Task.CalProfile.TestItems.FirstOrDefault(t => t.Type == ThermohygrometerCalItemType.Indicator);
              if (indicatorItem == null)
              {
                  indicatorItem = new ThermohygrometerCalItem();
                  indicatorItem.Type = ThermohygrometerCalItemType.Indicator;
              }
              // The number passed in is the tab index that SelectedTestIndex uses.
              this.TestItemOfIndicator = new TestItemViewModel(indicatorItem, 0, this.Task.CalProfile);
              this.TestItemOfIndicator.IsNecessary = true;
              this.TestItemOfIndicator.IsVisible = true;
              this.TestItemOfIndicator.TestItem.IsEnable = true;
              this.TestItemViewModels.Add(TestItemOfIndicator);

              var hysteresisItem = this.Task.CalProfile.TestItems.FirstOrDefault(t => t.Type == ThermohygrometerCalItemType.Hysterisis);
              if (hysteresisItem == null)
              {
                  hysteresisItem = new ThermohygrometerCalItem();
                  hysteresisItem.Type = ThermohygrometerCalItemType.Hysterisis;
              }
              this.TestItemOfHysteresis = new TestItemViewModel(hysteresisItem, 1, this.Task.CalProfile);
              this.TestItemViewModels.Add(TestItemOfHysteresis);

              var repeatabilityItem = this.Task.CalProfile.TestItems.FirstOrDefault(t => t.Type == ThermohygrometerCalItemType.Repeatability);
              if (repeatabilityItem == null)
              {
                  repeatabilityItem = new ThermohygrometerCalItem();
                  repeatabilityItem.Type = ThermohygrometerCalItemType.Repeatability;
              }
              this.TestItemOfRepeatability = new TestItemViewModel(repeatabilityItem, 2, this.Task.CalProfile);
              this.TestItemViewModels.Add(TestItemOfRepeatability);

              //订阅检定项目启用改变
              this.TestItemViewModels.All(item =>
              {
                  // Enabling an item jumps to its tab; disabling one moves to the first tab that
                  // is visible and enabled. Each handler captures the item of its own iteration,
                  // and All with a lambda that returns true serves only to visit every element.
                  item.PropertyObserver.RegisterHandler(t => t.IsEnable, (ThermohygrometerCalItem item2) =>
                      {
                          if (item2.IsEnable)
                          {
                              this.SelectedTestIndex = item.Index;
                          }
                          else
                          {
                              this.UpdateSelectedTestItemPage();
                          }
                      });
                  return true;
              });
          }

          /// <summary>
          /// 选检标准参数选择
          /// </summary>
          private void InitializeCalibrationParameters()
          {
              // Picks the default parameter set for the current type and configuration ID, so
              // SelectedUUTConfiguration must already be set. When no set is marked default,
              // UpdateParameters receives null and the profile keeps its values.
              var calParam = (from t in ThermohygrometerUUTCalibrationParameterDAO.GetData()
                              where t.CurrentUUTType == this.SelectedUUTType && t.UUTConfigurationID == this.SelectedUUTConfiguration.ID && t.IsDefault
                              select t).FirstOrDefault();
              UpdateParameters(calParam);
          }

          /// <summary>
          /// 更新标定参数
          /// </summary>
          /// <param name="calibrationParameter"></param>
          public void UpdateParameters(ThermohygrometerUUTCalibrationParameter calibrationParameter)
          {
              if (calibrationParameter != null)
              {
                  // Copies the parameter set into the task profile and into the set-point
                  // temperature unit. The humidity set-point unit is not among the copied fields.
                  this.SetPointTemperatureUnit = calibrationParameter.Parameter.TemperatureUnit;
                  this.Task.CalProfile.HeatPreservationTime = calibrationParameter.Parameter.HeatPreservationTime;
                  this.Task.CalProfile.Cycles = calibrationParameter.Parameter.Cycles;
                  this.Task.CalProfile.CollectInterval = calibrationParameter.Parameter.CollectInterval;
                  this.Task.CalProfile.ReadingTimes = calibrationParameter.Parameter.ReadingTimes;
                  this.Task.CalProfile.TemperatureControlDeviation = calibrationParameter.Parameter.TemperatureControlDeviation;
                  this.Task.CalProfile.TemperatureFluctuation = calibrationParameter.Parameter.TemperatureFluctuation;
                  this.Task.CalProfile.TemperatureFluctuationTime = calibrationParameter.Parameter.TemperatureFluctuationTime;
                  this.Task.CalProfile.HumidityControlDeviation = calibrationParameter.Parameter.HumidityControlDeviation;
                  this.Task.CalProfile.HumidityFluctuation = calibrationParameter.Parameter.HumidityFluctuation;
                  this.Task.CalProfile.HumidityFluctuationTime = calibrationParameter.Parameter.HumidityFluctuationTime;
                  this.Task.CalProfile.EnableTemperatureControl = calibrationParameter.Parameter.EnableTemperatureControl;
                  this.Task.CalProfile.ReferenceTemperatureSetpoint = calibrationParameter.Parameter.ReferenceTemperatureSetpoint;
                  this.Task.CalProfile.DivisionMethod = calibrationParameter.Parameter.DivisionMethod;
              }
          }

          public void InitializeTestItemByUUTType(Cal2.Wpf.ModuleBase.UUTType uutType)
          {
              // Both flags start true. The branches below overwrite them, so they stay true only
              // when the method returns early because the tab list is missing or empty.
              this.IsShowHumidityPoint = this.IsShowTemperaturePoint = true;
              if (this.TestItemViewModels == null || this.TestItemViewModels.Count == 0) return;
              this.TestItemViewModels.All(t =>
              {
                  // On a new task every item is disabled first. An edited task keeps its saved
                  // enable states, but its tabs are still hidden and made optional before the type
                  // decides visibility.
                  if (IsNew) t.TestItem.IsEnable = false;
                  t.IsVisible = t.IsNecessary = false;
                  return true;
              });

              // The indicator tab is then restored as visible, required and enabled, whatever the
              // type.
              this.TestItemOfIndicator.IsVisible = true;
              this.TestItemOfIndicator.IsNecessary = true;
              this.TestItemOfIndicator.TestItem.IsEnable = true;

              // Only the mechanical type shows the hysteresis and repeatability tabs; they are
              // made visible here but not enabled.
              if (uutType.UUTTypeID == UUTTypeConstant.TH_MECHANICAL)
              {
                  this.TestItemOfHysteresis.IsVisible = true;
                  this.TestItemOfRepeatability.IsVisible = true;
              }

              //湿度传感器
              if (uutType.UUTTypeID == UUTTypeConstant.TH_SENSOR)
              {
                  this.IsShowHumidityPoint = true;
                  this.IsShowTemperaturePoint = this.IsTemperatureAndHumidityPoint = false;
              }
              //露点
              else if (uutType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
              {
                  this.IsShowTemperaturePoint = true;
                  this.IsShowHumidityPoint = this.IsTemperatureAndHumidityPoint = false;
              }
              else
              {
                  this.IsTemperatureAndHumidityPoint = true;
                  this.IsShowHumidityPoint = this.IsShowTemperaturePoint = false;
              }

              // Example: the mechanical type gives three visible tabs, so the header height is 30
              // and the tabs are shown. Any other type gives one visible tab, a height of 0 and no
              // tabs.
              int visibleItemCount = this.TestItemViewModels.Count(t => t.IsVisible);
              this.TabItemHeight = visibleItemCount > 1 ? 30 : 0;
              this.IsShowTestItem = visibleItemCount > 1;
              this.UpdateSelectedTestItemPage();
          }

          public void UpdateSelectedTestItemPage()
          {
              if (this.TestItemViewModels == null || this.TestItemViewModels.Count == 0) return;
              // Selects the first tab that is both visible and enabled; if no tab qualifies, the
              // current index stays unchanged.
              var visibleItem = this.TestItemViewModels.FirstOrDefault(t => t.IsVisible && t.TestItem.IsEnable);
              if (visibleItem != null)
              {
                  this.SelectedTestIndex = visibleItem.Index;
              }
          }

          /// <summary>
          /// 添加温度点，btnAddKeyDownCommand
          /// </summary>
          public void AddTemperatureSetPoint(TestItemViewModel testItemVM)
          {
              // The four add commands differ only in the point type they pass to AddSetPoint.
              AddSetPoint(testItemVM, ThermohygroCalibrationPointType.TemperaturePoint);
          }

          public void TemperatureUnitChanged()
          {
              // Relabels every point in every tab with the new unit's display text. Only the Unit
              // property is assigned; no set-point number is changed here.
              if (TestItemViewModels == null || TestItemViewModels.Count<1) return;
              foreach (TestItemViewModel viewModel in TestItemViewModels)
              {
                  foreach (ThermohygroGeneralCalibrationPoint setPoint in viewModel.TestItem.Points)
                  {
                      setPoint.Unit = SetPointTemperatureUnit.Display;
                  }
              }
          }
          /// <summary>
          /// 添加湿度点
          /// </summary>
          public void AddHumiditySetPoint(TestItemViewModel testItemVM)
          {
              AddSetPoint(testItemVM, ThermohygroCalibrationPointType.HumidityPoint);
          }
  
          /// <summary>
          /// 添加单一湿度点
          /// </summary>
          public void AddSingleHumiditySetPoint(TestItemViewModel testItemVM)
          {
              AddSetPoint(testItemVM, ThermohygroCalibrationPointType.SingleHumidityPoint);
          }

          /// <summary>
          /// 添加 露点温度点
          /// </summary>
          public void AddDewpointSetPoint(TestItemViewModel testItemVM)
          {
              AddSetPoint(testItemVM, ThermohygroCalibrationPointType.DewpointPoint);
          }

          /// <summary>
          /// 增加设置点
          /// </summary>
          private void AddSetPoint(TestItemViewModel testItemVM, ThermohygroCalibrationPointType pointType)
          {
              // Does nothing without a tab or an item. A missing point list is created, so the
              // first add works.
              if (testItemVM == null || testItemVM.TestItem == null) return;

              if (testItemVM.TestItem.Points == null)
                  testItemVM.TestItem.Points = new ObservableCollection<ThermohygroGeneralCalibrationPoint>();

              // A new point copies the last point of the same type, so repeated adds continue from
              // the user's last entry. Example: with points T20, H(20,30) and T25, adding a
              // temperature point clones T25.
              ThermohygroGeneralCalibrationPoint lastCalPoint = testItemVM.TestItem.Points.LastOrDefault(t => t.PointType == pointType);
              ThermohygroGeneralCalibrationPoint calPoint = null;
              if (lastCalPoint == null)
              {
                  if (pointType == ThermohygroCalibrationPointType.HumidityPoint ||
                      pointType == ThermohygroCalibrationPointType.SingleHumidityPoint)
                  {
                      // With no point of that type yet, the humidity kinds start at temperature 20
                      // and humidity 30. The temperature and dewpoint kinds start at 20 with no
                      // humidity value. Both use the task's current units.
                      calPoint = testItemVM.NewPoint(20, this.SetPointTemperatureUnit, 30, this.SetPointHumidityUnit, pointType);
                  }
                  else
                  {
                      calPoint = testItemVM.NewPoint(20, this.SetPointTemperatureUnit, null, this.SetPointHumidityUnit, pointType);
                  }
              }
              else
              {
                  calPoint = lastCalPoint.Clone() as ThermohygroGeneralCalibrationPoint;
              }
              // The new point is appended at the end whatever point is selected, and the list is
              // then renumbered.
              testItemVM.TestItem.Points.Add(calPoint);
              this.RefreshSetPointSequenceNumber(testItemVM);
              // An existing selection is kept; only an empty selection moves to the first point.
              if (testItemVM.SelectedCalPoint == null)
              {
                  testItemVM.SelectedCalPoint = testItemVM.TestItem.Points.FirstOrDefault();
              }
          }

          /// <summary>
          /// 插入点 btnInsertKeyDownCommand
          /// </summary>
          public void InsertSetPoint(TestItemViewModel testItemVM)
          {
              // Inserts a copy of the selected point in front of it and selects the copy. Example:
              // A, B, C with B selected becomes A, B', B, C with B' selected. Nothing happens
              // without a selected point.
              if (testItemVM == null || testItemVM.SelectedCalPoint == null) return;

              int index = testItemVM.TestItem.Points.IndexOf(testItemVM.SelectedCalPoint);
              ThermohygroGeneralCalibrationPoint calPoint = testItemVM.SelectedCalPoint.Clone() as ThermohygroGeneralCalibrationPoint;
              testItemVM.TestItem.Points.Insert(index, calPoint);
              this.RefreshSetPointSequenceNumber(testItemVM);
              testItemVM.SelectedCalPoint = testItemVM.TestItem.Points[index];
          }

          /// <summary>
          /// 删除点btnDeleteKeyDownCommand
          /// </summary>
          public void DeleteSetPoint(TestItemViewModel testItemVM)
          {
              if (testItemVM == null || testItemVM.SelectedCalPoint == null) return;

              double value = 0;
              // Before removal the point's text fields are checked. Unparsable humidity text
              // blocks the delete only for a HumidityPoint, while unparsable temperature text
              // blocks it for every type; in both cases an error naming the text is shown.
              if (!double.TryParse(testItemVM.SelectedCalPoint.BindingHumiditySetPoint, out value))
              {
                  if (testItemVM.SelectedCalPoint.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                  {
                      ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), testItemVM.SelectedCalPoint.BindingHumiditySetPoint));
                      return;
                  }
              }

              if (!double.TryParse(testItemVM.SelectedCalPoint.BindingSetPoint, out value))
              {
                  ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), testItemVM.SelectedCalPoint.BindingSetPoint));
                  return;
              }

              // The index is taken before removal, so the next selection can be chosen from it.
              int index = testItemVM.TestItem.Points.IndexOf(testItemVM.SelectedCalPoint);
              testItemVM.TestItem.Points.Remove(testItemVM.SelectedCalPoint);
              this.RefreshSetPointSequenceNumber(testItemVM);
              if (testItemVM.TestItem.Points.Count > 0)
              {
                  // Example: from A, B, C, deleting B at index 1 leaves A, C and selects C.
                  // Deleting C at index 2 leaves A, B and selects the last point, B.
                  if (index < testItemVM.TestItem.Points.Count && index > 0)
                      testItemVM.SelectedCalPoint = testItemVM.TestItem.Points[index];
                  else
                      testItemVM.SelectedCalPoint = testItemVM.TestItem.Points.LastOrDefault();
              }
          }

          /// <summary>
          /// 清空
          /// </summary>
          public void ClearSetPoint(TestItemViewModel testItemVM)
          {
              // Empties the tab's point list in place.
              testItemVM.TestItem.Points.Clear();
          }

          /// <summary>
          /// 打开获取默认设定点的菜单
          /// </summary>
          public void OpenGetDefaultPointMenu(TestItemViewModel testItemVM)
          {
              // Only opens the popup; the parameter is not used.
              this.IsOpenGetDefaultPointMenu = true;
          }

          /// <summary>
          /// 将选中的uut的默认设定点应用到测试项目上
          /// </summary>
          /// <param name="testItemVM"></param>
          public void SetSeletedUUTDefaultTestItemSetPoint(TestItemViewModel testItemVM)
          {
              // Unlike GetDefaultSetPoint, this replaces existing points. Nothing happens without
              // a current device, and a device without a thermohygrometer profile clears all three
              // tabs.
              this.IsOpenGetDefaultPointMenu = false;
              if (this.SelectedUUT == null)
              {
                  return;
              }
              ThermohygrometerCalibrationProfile dutProfile = this.SelectedUUT.DUTProfile as ThermohygrometerCalibrationProfile;
              if (dutProfile == null)
              {
                  this.TestItemOfIndicator.TestItem.Points.Clear();
                  this.TestItemOfHysteresis.TestItem.Points.Clear();
                  this.TestItemOfRepeatability.TestItem.Points.Clear();
              }
              else
              {
                  foreach(var dutItem in dutProfile.TestItems)
                  {
                      // Each device item is matched to a visible tab of the same type; an item
                      // with no such tab is skipped.
                      var taskItemVM = this.TestItemViewModels.FirstOrDefault(t => t.IsVisible && t.TestItem.Type == dutItem.Type);
                      if (taskItemVM == null) continue;
                      if (dutItem.IsEnable && dutItem.Points != null && dutItem.Points.Count > 0)
                      {
                          if (taskItemVM != null)
                          {
                              // A fresh collection replaces the tab's points, filled from the
                              // device points using this task's units.
                              taskItemVM.TestItem.Points = new ObservableCollection<ThermohygroGeneralCalibrationPoint>();

                              foreach (var dutCalPoint in dutItem.Points)
                              {
                                  taskItemVM.TestItem.Points.Add(taskItemVM.NewPoint(dutCalPoint.SetPoint, this.SetPointTemperatureUnit, dutCalPoint.HumiditySetPoint, this.SetPointHumidityUnit, dutCalPoint.PointType));
                              }
                          }
                          this.RefreshSetPointSequenceNumber(taskItemVM);
                          taskItemVM.SelectedCalPoint = taskItemVM.TestItem.Points.FirstOrDefault();
                      }
                      else
                      {
                          // A disabled or empty device item clears the matching tab rather than
                          // leaving its old points.
                          taskItemVM.TestItem.Points.Clear();
                      }
                  }
                  
                  // The cycle count and the reading times also come from the device profile, but
                  // only when the device has one.
                  this.Task.CalProfile.Cycles = dutProfile.Cycles;
                  this.Task.CalProfile.ReadingTimes = dutProfile.ReadingTimes;
              }
          }

          /// <summary>
          /// 使用系统预置的设定点
          /// </summary>
          /// <param name="testItemVM"></param>
          public void SetSystemPresetsSetPoint(TestItemViewModel testItemVM)
          {
              this.IsOpenGetDefaultPointMenu = false;
              // Fills the tabs with built-in points for the current type. The mechanical type
              // fills all three tabs, the other listed types only the indicator tab, and any
              // unlisted type leaves the tabs unchanged.
              if (this.SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_MECHANICAL)
              {
                  // Mechanical indicator: temperature points 15, 20 and 30, plus humidity points
                  // 40, 60 and 80 at temperature 20, six points in all.
                  TestItemOfIndicator.TestItem.Points = new ObservableCollection<ThermohygroGeneralCalibrationPoint>
                  {
                      TestItemOfIndicator.NewPoint(15,this.SetPointTemperatureUnit, null, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.TemperaturePoint),
                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, null, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.TemperaturePoint),
                      TestItemOfIndicator.NewPoint(30,this.SetPointTemperatureUnit, null, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.TemperaturePoint),

                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, 40, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.HumidityPoint),
                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, 60, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.HumidityPoint),
                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, 80, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.HumidityPoint)
                  };

                  // Hysteresis: temperature points 10 to 40 in steps of 10, plus humidity 40, 60
                  // and 80 at temperature 20, seven points; repeatability below gets the same
                  // seven.
                  this.TestItemOfHysteresis.TestItem.Points = new ObservableCollection<ThermohygroGeneralCalibrationPoint>
                  {
                      TestItemOfHysteresis.NewPoint(10,SetPointTemperatureUnit, null, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.TemperaturePoint),
                      TestItemOfHysteresis.NewPoint(20,SetPointTemperatureUnit, null, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.TemperaturePoint),
                      TestItemOfHysteresis.NewPoint(30,SetPointTemperatureUnit, null, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.TemperaturePoint),
                      TestItemOfHysteresis.NewPoint(40,SetPointTemperatureUnit, null, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.TemperaturePoint),

                      TestItemOfHysteresis.NewPoint(20,SetPointTemperatureUnit, 40, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.HumidityPoint),
                      TestItemOfHysteresis.NewPoint(20,SetPointTemperatureUnit, 60, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.HumidityPoint),
                      TestItemOfHysteresis.NewPoint(20,SetPointTemperatureUnit, 80, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.HumidityPoint)
                  };

                  TestItemOfRepeatability.TestItem.Points = new ObservableCollection<ThermohygroGeneralCalibrationPoint>
                  {
                      TestItemOfRepeatability.NewPoint(10,SetPointTemperatureUnit, null, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.TemperaturePoint),
                      TestItemOfRepeatability.NewPoint(20,SetPointTemperatureUnit, null, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.TemperaturePoint),
                      TestItemOfRepeatability.NewPoint(30,SetPointTemperatureUnit, null, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.TemperaturePoint),
                      TestItemOfRepeatability.NewPoint(40,SetPointTemperatureUnit, null, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.TemperaturePoint),

                      TestItemOfRepeatability.NewPoint(20,SetPointTemperatureUnit, 40, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.HumidityPoint),
                      TestItemOfRepeatability.NewPoint(20,SetPointTemperatureUnit, 60, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.HumidityPoint),
                      TestItemOfRepeatability.NewPoint(20,SetPointTemperatureUnit, 80, this.SetPointHumidityUnit, ThermohygroCalibrationPointType.HumidityPoint)
                  };
                  // Renumbering and first-point selection run for each of the three replaced tabs.
                  RefreshSetPointSequenceNumber(TestItemOfIndicator);
                  RefreshSetPointSequenceNumber(TestItemOfHysteresis);
                  RefreshSetPointSequenceNumber(TestItemOfRepeatability);
                  TestItemOfIndicator.SelectedCalPoint = TestItemOfIndicator.TestItem.Points.FirstOrDefault();
                  TestItemOfHysteresis.SelectedCalPoint = TestItemOfHysteresis.TestItem.Points.FirstOrDefault();
                  TestItemOfRepeatability.SelectedCalPoint = TestItemOfRepeatability.TestItem.Points.FirstOrDefault();
              }
              else if(this.SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_DIGITAL || this.SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_TRANSMITTER)
              {
                  // Digital and transmitter types: nine humidity points from 10 to 90 in steps of
                  // 10, all at temperature 20.
                  TestItemOfIndicator.TestItem.Points = new ObservableCollection<ThermohygroGeneralCalibrationPoint>
                  {
                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, 10,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.HumidityPoint),
                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, 20,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.HumidityPoint),
                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, 30,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.HumidityPoint),
                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, 40,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.HumidityPoint),
                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, 50,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.HumidityPoint),
                      
                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, 60,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.HumidityPoint),
                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, 70,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.HumidityPoint),
                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, 80,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.HumidityPoint),
                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, 90,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.HumidityPoint),
                  };
                  RefreshSetPointSequenceNumber(TestItemOfIndicator);
                  TestItemOfIndicator.SelectedCalPoint = TestItemOfIndicator.TestItem.Points.FirstOrDefault();
              }
              else if(this.SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR)
              {
                  // Sensor type: five single-humidity points at 30, 40, 55, 75 and 95, all at
                  // temperature 20.
                  TestItemOfIndicator.TestItem.Points = new ObservableCollection<ThermohygroGeneralCalibrationPoint>
                  {
                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, 30,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.SingleHumidityPoint),
                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, 40,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.SingleHumidityPoint),
                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, 55,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.SingleHumidityPoint),
                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, 75,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.SingleHumidityPoint),
                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, 95,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.SingleHumidityPoint),
                  };
                  RefreshSetPointSequenceNumber(TestItemOfIndicator);
                  TestItemOfIndicator.SelectedCalPoint = TestItemOfIndicator.TestItem.Points.FirstOrDefault();
              }
              else if(this.SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
              {
                  // Dewpoint meter: five dewpoint points from -20 to 20 in steps of 10, with no
                  // humidity value.
                  TestItemOfIndicator.TestItem.Points = new ObservableCollection<ThermohygroGeneralCalibrationPoint>
                  {
                      TestItemOfIndicator.NewPoint(-20,this.SetPointTemperatureUnit, null,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.DewpointPoint),
                      TestItemOfIndicator.NewPoint(-10,this.SetPointTemperatureUnit, null,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.DewpointPoint),
                      TestItemOfIndicator.NewPoint(0,this.SetPointTemperatureUnit, null,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.DewpointPoint),
                      TestItemOfIndicator.NewPoint(10,this.SetPointTemperatureUnit, null,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.DewpointPoint),
                      TestItemOfIndicator.NewPoint(20,this.SetPointTemperatureUnit, null,this.SetPointHumidityUnit,ThermohygroCalibrationPointType.DewpointPoint),
                  };
                  RefreshSetPointSequenceNumber(TestItemOfIndicator);
                  TestItemOfIndicator.SelectedCalPoint = TestItemOfIndicator.TestItem.Points.FirstOrDefault();
              }
          }

          /// <summary>
          /// 重新刷新设定点的序号
          /// </summary>
          /// <param name="testItemVM"></param>
          private void RefreshSetPointSequenceNumber(TestItemViewModel testItemVM)
          {
              // Renumbers the points, then raises the sequence-number change on each point so that
              // bindings to the number refresh.
              Cal2.Core.Services.SequencingService.SetCollectionSequence(testItemVM.TestItem.Points);
              // All with a lambda that returns true serves only to visit every point.
              testItemVM.TestItem.Points.All(point =>
              {
                  point.RaiseSequenceNumberPropertyChanged();
                  return true;
              });
          }

          public void RefreshCalPoint()
          {
              // Renumbers the profile's point list, then assigns a new collection holding the same
              // points, so any binding to Points sees a new reference.
              Cal2.Core.Services.SequencingService.SetCollectionSequence(this.Task.CalProfile.Points);
              this.Task.CalProfile.Points = new ObservableCollection<CalibrationPointInfo>(this.Task.CalProfile.Points);
          }

          /// <summary>
          /// 按循环次数重置重复性试验设定点的测试过程
          /// </summary>
          private void SetByCycles()
          {
              // Rebuilds each repeatability point's process list with one unfinished status per
              // cycle; a disabled repeatability item is left alone. Example: Cycles 3 gives three
              // unfinished entries per point, and Cycles 0 leaves the lists empty.
              if (TestItemOfRepeatability.TestItem.IsEnable)
              {
                  foreach (ThermohygroGeneralCalibrationPoint item in TestItemOfRepeatability.TestItem.Points)
                  {
                      item.TestProcessList.Clear();
                      for (int i = 0; i < this.Task.CalProfile.Cycles; ++i)
                      {
                          item.TestProcessList.Add(new CalibrationPointStatus(false));
                      }
                  }
              }
          }
          /// <summary>
          /// 设置计算方式
          /// </summary>
          private void DivisionMethodChanged()
          {
              // Acts only on a modifiable task with an enabled indicator item. Each indicator
              // point's process list is replaced with one unfinished status for OneWay and two for
              // any other method. A null point list is treated as empty.
              if (CanModifyTask)
              {
                  if (TestItemOfIndicator.TestItem.IsEnable)
                  {
                      foreach (var point in TestItemOfIndicator.TestItem.Points ?? new ObservableCollection<ThermohygroGeneralCalibrationPoint>())
                      {
                          point.TestProcessList.Clear();
                          if (this.Task.CalProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
                              point.TestProcessList.Add(new CalibrationPointStatus(false));
                          else
                              point.TestProcessList.AddRange(new CalibrationPointStatus[2] { new CalibrationPointStatus(false), new CalibrationPointStatus(false) });
                      }
                  }
              }
          }

          public void InitializeSetPointCommand()
          {
              // Binds the set-point commands; each receives the tab's TestItemViewModel as its
              // parameter.
              this.AddTemperatureTestItemSetPointCommand = new Cal2.Windows.Mvvm.DelegateCommand<TestItemViewModel>(AddTemperatureSetPoint);
              this.AddHumidityTestItemSetPointCommand = new Cal2.Windows.Mvvm.DelegateCommand<TestItemViewModel>(AddHumiditySetPoint);
              this.AddSingleHumidityTestItemSetPointCommand = new Cal2.Windows.Mvvm.DelegateCommand<TestItemViewModel>(AddSingleHumiditySetPoint);
              this.AddDewpointTestItemSetPointCommand = new Cal2.Windows.Mvvm.DelegateCommand<TestItemViewModel>(AddDewpointSetPoint);
              this.InsertTestItemSetPointCommand = new Cal2.Windows.Mvvm.DelegateCommand<TestItemViewModel>(InsertSetPoint);
              this.DeleteTestItemSetPointCommand = new Cal2.Windows.Mvvm.DelegateCommand<TestItemViewModel>(DeleteSetPoint);
              this.ClearTestItemSetPointCommand = new Cal2.Windows.Mvvm.DelegateCommand<TestItemViewModel>(ClearSetPoint);

              this.OpenGetDefaultPointMenuCommand = new Cal2.Windows.Mvvm.DelegateCommand<TestItemViewModel>(OpenGetDefaultPointMenu);
              this.SetSeletedUUTDefaultTestItemSetPointCommand = new Cal2.Windows.Mvvm.DelegateCommand<TestItemViewModel>(SetSeletedUUTDefaultTestItemSetPoint);
              this.SetSystemPresetsSetPointCommand = new Cal2.Windows.Mvvm.DelegateCommand<TestItemViewModel>(SetSystemPresetsSetPoint);

              // The cycle, division-method and unit commands take no parameter and read the
              // current task profile and units.
              this.CyclesChangedCommand = new Cal2.Windows.Mvvm.DelegateCommand(SetByCycles);
              this.DivisionMethodChangedCommand = new Cal2.Windows.Mvvm.DelegateCommand(DivisionMethodChanged);
              this.TemperatureUnitChangedCommand = new Cal2.Windows.Mvvm.DelegateCommand(TemperatureUnitChanged);
          }

         #region 页面属性

          /// <summary>
          /// Set in the constructor for new or edited tasks and overwritten by ShortcutInit. It
          /// raises no change notification.
          /// </summary>
          public string Title { get; set; }

          /// <summary>
          /// 确认命令
          /// </summary>
          public Cal2.Windows.Interfaces.IDelegateCommand OKCommand { get; private set; }

          /// <summary>
          /// 开始标定命令
          /// </summary>
          public Cal2.Windows.Interfaces.IDelegateCommand StartCalibrationCommand { get; private set; }

          /// <summary>
          /// UUT类型选择已改变
          /// </summary>
          public Cal2.Windows.Interfaces.IDelegateCommand UUTTypeSelectionChangedCommand { get; private set; }
     
          /// <summary>
          /// WindowClosingCommand
          /// </summary>
          public Cal2.Windows.Interfaces.IDelegateCommand OnClosingWindowCommand { get; private set; }

          /// <summary>
          /// Opens parameter management; a chosen set overwrites the profile fields through
          /// UpdateParameters.
          /// </summary>
          public Cal2.Windows.Interfaces.IDelegateCommand ManageCalParameterCommand { get; private set; }
  
          /// <summary>
          /// 温度校准UUT类型列表
          /// </summary>
          private ObservableCollection<Cal2.Wpf.ModuleBase.UUTType> _TemperatureUUTTypeList;
          /// <summary>
          /// Types offered in the type selector, taken from the thermohygrometer classification;
          /// the second constructor narrows this list.
          /// </summary>
          public ObservableCollection<Cal2.Wpf.ModuleBase.UUTType> TemperatureUUTTypeList
          {
              get
              {
                  return _TemperatureUUTTypeList;
              }
              set
              {
                  base.SetPropertyValue(ref _TemperatureUUTTypeList, value, "TemperatureUUTTypeList");
              }
          }

          /// <summary>
          /// 配置列表
          /// </summary>
          private ObservableCollection<UUTConfiguration> _UUTConfigurationList;
          /// <summary>
          /// Configurations for the current type, replaced whenever SelectedUUTType changes.
          /// </summary>
          public ObservableCollection<UUTConfiguration> UUTConfigurationList
          {
              get
              {
                  return _UUTConfigurationList;
              }
              set
              {
                  base.SetPropertyValue(ref _UUTConfigurationList, value, "UUTConfigurationList");
              }
          }

          /// <summary>
          /// 温度单位列表
          /// </summary>
          private List<Unit> _TemperatureUnitList;
          /// <summary>
          /// Choices for the set-point temperature unit, filled once in the constructor.
          /// </summary>
          public List<Unit> TemperatureUnitList
          {
              get { return _TemperatureUnitList; }
              set
              {
                  base.SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList");
              }
          }

          /// <summary>
          /// 湿度单位列表
          /// </summary>
          private List<Unit> _HumidityUnitList;
          public List<Unit> HumidityUnitList
          {
              get { return _HumidityUnitList; }
              set
              {
                  base.SetPropertyValue(ref _HumidityUnitList, value, "HumidityUnitList");
              }
          }

          /// <summary>
          /// 设定点类型列表
          /// </summary>
          private List<ThermohygroCalibrationPointType> _SetPointTypeList;
          public List<ThermohygroCalibrationPointType> SetPointTypeList
          {
              get { return _SetPointTypeList; }
              set
              {
                  base.SetPropertyValue(ref _SetPointTypeList, value, "SetPointTypeList");
              }
          }

          /// <summary>
          /// 设定点温度单位
          /// </summary>
          // Starts as the empty unit, which the constructor's IsEmpty() check reads before a unit
          // is chosen (Selbera.Domain.Unit is a class here).
          private Unit _SetPointTemperatureUnit = new Unit();
          /// <summary>
          /// Unit used for the set points. SaveData stores its Display text in the profile, and
          /// edited tasks parse that text back with Unit.Parse.
          /// </summary>
          public Unit SetPointTemperatureUnit
          {
              get { return _SetPointTemperatureUnit; }
              set
              {
                  base.SetPropertyValue(ref _SetPointTemperatureUnit, value, "SetPointTemperatureUnit");
              }
          }

          /// <summary>
          /// 设定点湿度单位
          /// </summary>
          // Starts as the empty unit, which the constructor's IsEmpty() check reads before a unit
          // is chosen (Selbera.Domain.Unit is a class here).
          private Unit _SetPointHumidityUnit = new Unit();
          /// <summary>
          /// Humidity counterpart. A new task whose unit is still empty gets HumidityUnit.RH.
          /// </summary>
          public Unit SetPointHumidityUnit
          {
              get { return _SetPointHumidityUnit; }
              set
              {
                  base.SetPropertyValue(ref _SetPointHumidityUnit, value, "SetPointHumidityUnit");
              }
          }

          /// <summary>
          /// 当前UUT类型
          /// </summary>
          private Cal2.Wpf.ModuleBase.UUTType _SelectedUUTType;
          public Cal2.Wpf.ModuleBase.UUTType SelectedUUTType
          {
              get
              {
                  return _SelectedUUTType;
              }
              set
              {
                  // Switching the type on a new task that already has devices asks first.
                  // DispatcherInvoke runs the question synchronously, so result is set before it
                  // is tested.
                  if (this.IsNew && this.Task != null && this.Task.UUTList != null && this.Task.UUTList.Count > 0)
                  {
                      MessageBoxResult result = MessageBoxResult.None;
                      this.DispatcherInvoke(() =>
                      {
                          result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SWITCH_UUT_TYPR_CONFIRMATION"));
                      });
                      if (result == MessageBoxResult.Yes)
                      {
                          // Yes empties the device list without a second question, because the
                          // listed devices were chosen for the old type.
                          this.ClearAllUUT(false);
                      }
                      else
                      {
                          // No keeps the old type: the stored value is untouched, and the change
                          // notification makes the selector read the old type back.
                          RaisePropertyChanged(() => this.SelectedUUTType);
                          return;
                      }
                  }

                  UUTConfiguration firstConfiguration = null;
                  // The rest runs only when SetPropertyValue returns true, so assigning the same
                  // type again skips all reloading.
                  if (SetPropertyValue(ref _SelectedUUTType, value, "SelectedUUTType"))
                  {
                      // The DAO returns the configurations for the type and, through
                      // firstConfiguration, a preferred one. That one is selected, or else the
                      // first in the list. Selecting it triggers the business-type logic and, for
                      // new tasks, the default parameters.
                      this.UUTConfigurationList = new ObservableCollection<UUTConfiguration>(UUTProfileDAO.GetDifferentialUUTProfile(value, this.IsNew,
                          out firstConfiguration));
                      if (this.UUTConfigurationList != null && this.UUTConfigurationList.Count > 0)
                      {
                          this.SelectedUUTConfiguration = firstConfiguration;
                          if (this.SelectedUUTConfiguration == null)
                          {
                              SelectedUUTConfiguration = this.UUTConfigurationList[0];
                          }
                      }

                      // Start calibration is shown only when the caller enabled it, the product is
                      // not limited to task management, and the type supports calibration; a null
                      // type hides it.
                      this.IsShowStartCalibration = false;
                      if (value != null)
                      {
                          this.IsShowStartCalibration = this.IsEnableStartCalibration && !ACalProductInfo.OnlyAccessTaskManagement 
                              && value.SupportCalibration;
                      }
                    
                      // The visibility of the tabs and point columns follows the new type.
                      this.InitializeTestItemByUUTType(value);
                      #region 新建任务和编辑任务

                      // A new task drops all its points when the type changes; an edited task
                      // keeps its points.
                      if (this.IsNew)
                      {
                          if (this.TestItemViewModels != null)
                          {
                              foreach (TestItemViewModel vm in this.TestItemViewModels)
                              {
                                  vm.TestItem.Points.Clear();
                              }
                          }
                      }
                      #endregion
                      // 重新加载方案
                      AvailableTestSolutionList = NewTestSolutionDAO.GetThermohygrometerTestSolution(SelectedUUTType);
                      // The task's saved solution ID is reselected when it is present; if no
                      // solution matches, the selection becomes null.
                      if (Task != null && Task.CalProfile != null && !string.IsNullOrEmpty(Task.CalProfile.TestSolutionID))
                          SelectedTestSolution = AvailableTestSolutionList.FirstOrDefault(t => t.ID == Task.CalProfile.TestSolutionID);

                      // An unlocked selection falls back to the first available solution. A locked
                      // one may stay null, and Save then returns without saving.
                      if (SelectedTestSolution == null && !IsLockTestSolution) SelectedTestSolution = AvailableTestSolutionList.FirstOrDefault();
                  }
              }
          }

          /// <summary>
          /// 当前UUT配置
          /// </summary>
          private UUTConfiguration _SelectedUUTConfiguration;
          public UUTConfiguration SelectedUUTConfiguration
          {
              get { return _SelectedUUTConfiguration; }
              set
              {
                  // Runs only when the configuration actually changes. The business-type selector
                  // stays hidden unless the non-ISO branch below shows it.
                  if (SetPropertyValue(ref _SelectedUUTConfiguration, value, "SelectedUUTConfiguration"))
                  {
                      this.IsShowBusinessType = false;
                      if (value != null)
                      {
                          #region 资质业务类型
                          // An ISO17025 configuration forces the calibration business type on a
                          // new task, or on a task whose type is unknown, and turns calibration
                          // mode on.
                          if (value.StandardType == IndustryStandardType.ISO17025 && (this.IsNew || this.Task.BusinessType == BusinessType.Unknow))
                          {
                              //如果具有ISO17025资质，只能使用校准业务
                              this.Task.BusinessType = BusinessType.Calibration;
                              this.IsCalibrationMode = true;
                          }
                          else
                          {
                              // Otherwise calibration mode follows the global setting, and the
                              // selector is shown. A new or unknown task gets its type from the
                              // configuration's explicit ID, else Verification when the name
                              // starts with JJG in any letter case, else Calibration. Example: a
                              // name of "jjg 123" with no ID gives Verification.
                              this.IsCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
                              this.IsShowBusinessType = true;
                              if (this.IsNew || (this.Task.BusinessType == BusinessType.Unknow))
                              {
                                  if (value.BusinessTypeID.HasValue)
                                  {
                                      this.Task.BusinessType = BusinessType.Parse(value.BusinessTypeID.Value);
                                  }
                                  else if (value.Name.ToUpper().StartsWith("JJG"))
                                  {
                                      //如果名称以JJG开始，那么默认为检定
                                      this.Task.BusinessType = BusinessType.Verification;
                                  }
                                  else
                                  {
                                      this.Task.BusinessType = BusinessType.Calibration;
                                  }
                              }
                          }

                          // For a new task, a type that is not in BusinessTypeList is replaced by
                          // the list's first entry.
                          if (this.IsNew && this.BusinessTypeList != null && !this.BusinessTypeList.Contains(this.Task.BusinessType))
                          {
                              this.Task.BusinessType = this.BusinessTypeList.FirstOrDefault();
                          }
                          #endregion
                          if (this.IsNew)
                          {
                              #region 默认参数
                              // Default parameters are reloaded only for new tasks, so an edited
                              // task's parameters survive configuration changes.
                              this.InitializeCalibrationParameters();
                              #endregion
                          }
                      }
                  }
              }
          }

          /// <summary>
          /// 校准业务列表
          /// </summary>
          ObservableCollection<BusinessType> _BusinessTypeList;
          public ObservableCollection<BusinessType> BusinessTypeList
          {
              get { return _BusinessTypeList; }
              set
              {
                  base.SetPropertyValue(ref _BusinessTypeList, value, "BusinessTypeList");
              }
          }

          /// <summary>
          /// 校准地点列表
          /// </summary>
          private ObservableCollection<string> _CalPlaceList;
          /// <summary>
          /// Filled in the constructor from the global setting, one place per line.
          /// </summary>
          public ObservableCollection<string> CalPlaceList
          {
              get { return _CalPlaceList; }
              set
              {
                  base.SetPropertyValue(ref _CalPlaceList, value, () => this.CalPlaceList);
              }
          }

          /// <summary>
          /// 是否显示UUT配置下拉框
          /// </summary>
          public Visibility UUTConfigurationComboxVisibility
          {
              // Visible only when the product's company equals one specific CompanyName value, and
              // collapsed otherwise.
              get
              {
                  return ACalProductInfo.Company == CompanyName.Brarovel ? Visibility.Visible : Visibility.Collapsed;
              }
          }

          /// <summary>
          /// Lower bound for date selection. The constructor sets it only when the global setting
          /// restricts dates to today or later: now for a new task, the task's date for an edited
          /// one.
          /// </summary>
          private Nullable<DateTime> _CalDateStartSelect;
          /// <summary>
          /// 用于任务日期的起始日期用于判断开始日期大于个等于当天
          /// </summary>
          public Nullable<DateTime> CalDateStartSelect
          {
              get { return this._CalDateStartSelect; }
              set
              {
                  base.SetPropertyValue(ref _CalDateStartSelect, value, () => this.CalDateStartSelect);
              }
          }

          /// <summary>
          /// 温湿度标定任务
          /// </summary>
          private ThermohygrometerCalTask _Task;
          /// <summary>
          /// The task being edited. It is never null after the constructor, which substitutes a new
          /// task when none is given.
          /// </summary>
          public ThermohygrometerCalTask Task
          {
              get { return _Task; }
              set
              {
                  base.SetPropertyValue(ref _Task, value, "Task");
              }
          }

          /// <summary>
          /// 是否具有标定资质
          /// </summary>
          private bool _IsCalibrationMode;
          public bool IsCalibrationMode
          {
              get { return _IsCalibrationMode; }
              set
              {
                  base.SetPropertyValue(ref _IsCalibrationMode, value, "IsCalibrationMode");
              }
          }

          /// <summary>
          /// 判断是否是新建任务
          /// </summary>
          public bool IsNew
          {
              get
              {
                  // A null task, or a task with an empty TaskID, counts as new.
                  return this._Task == null ? true : string.IsNullOrEmpty(this._Task.TaskID);
              }
          }

          /// <summary>
          /// 是否正在运行,测试程序中直接在任务对象上操作，可以自动刷新状态，避免再次使用任务时的状态不正确
          /// </summary>
          private bool _IsRunningTestProgram;
          /// <summary>
          /// Set only by the second constructor; when true, that constructor makes CanModifyTask
          /// false.
          /// </summary>
          public bool IsRunningTestProgram
          {
              get { return _IsRunningTestProgram; }
              private set { base.SetPropertyValue(ref _IsRunningTestProgram, value, "IsRunningTestProgram"); }
          }

          /// <summary>
          /// 检查是否有效，决定启用或者禁用保存按钮
          /// </summary>
          public bool IsEnableSave
          {
              get
              {
                  // Can-execute test for OK and Start calibration. It requires a task, a type, a
                  // configuration, a task name, a profile and, unless this is a shortcut, at least
                  // one device. Example: a shortcut with no devices but everything else set can
                  // still save.
                  if (this.Task == null || this.SelectedUUTType == null || this.SelectedUUTConfiguration == null
                      || string.IsNullOrEmpty(this.Task.TaskName) || (!IsShortcut && (this.Task.UUTList == null || this.Task.UUTList.Count == 0))
                      || this.Task.CalProfile == null)
                      return false;
                  else
                      return true;
              }
          }

          /// <summary>
          /// 是否开始标定
          /// </summary>
          private bool _SelectedStartCalibration;
          /// <summary>
          /// 是否开始标定属性
          /// </summary>
          public bool SelectedStartCalibration
          {
              // Read by the caller after the dialog closes. Save leaves it false, and
              // StartCalibration sets it true after a successful save. It raises no change
              // notification.
              get { return _SelectedStartCalibration; }
              private set { _SelectedStartCalibration = value; }
          }

          /// <summary>
          /// 初始化时传入，是否启用开始标定按钮
          /// </summary>
          private bool _IsEnableStartCalibration;
          public bool IsEnableStartCalibration
          {
              get { return _IsEnableStartCalibration; }
              set { base.SetPropertyValue(ref _IsEnableStartCalibration, value, "IsEnableStartCalibration"); }
          }

          /// <summary>
          /// 用于显示开始标定，此值根据是否具有标定资质 和 IsEnableStartCalibration 状态 及选中的UUT类型中 SupportCalibration 状态共同决定,此属性可做调试用
          /// </summary>
          private bool _IsShowStartCalibration;
          /// <summary>
          /// Recomputed whenever the selected type changes.
          /// </summary>
          public bool IsShowStartCalibration
          {
              get { return _IsShowStartCalibration; }
              set { base.SetPropertyValue(ref _IsShowStartCalibration, value, "IsShowStartCalibration"); }
          }

          /// <summary>
          /// 是否可修改任务(已提交，审核，已完成的任务不能修改)
          /// </summary>
          bool _CanModifyTask;
          /// <summary>
          /// Initialised by the constructor: true for new, pending or copied tasks.
          /// DivisionMethodChanged does nothing while it is false.
          /// </summary>
          public bool CanModifyTask
          {
              get { return _CanModifyTask; }
              set { base.SetPropertyValue(ref _CanModifyTask, value, "CanModifyTask"); }
          }

          /// <summary>
          /// 是否显示业务类型
          /// </summary>
          bool _IsShowBusinessType;
          public bool IsShowBusinessType
          {
              get { return _IsShowBusinessType; }
              set { base.SetPropertyValue(ref _IsShowBusinessType, value, "IsShowBusinessType"); }
          }

          /// <summary>
          /// 是否在补充参数中显示重复性相关参数和校准不确定度相关参数
          /// </summary>
          public bool IsShowRepeatabilityAndUncertaintyInfo
          {
              get
              {
                  // Always false.
                  return false;
              }
          }

          private bool _IsShowCalPlace = true;
          public bool IsShowCalPlace
          {
              get { return _IsShowCalPlace; }
              set
              {
                  base.SetPropertyValue(ref _IsShowCalPlace, value, () => this.IsShowCalPlace);
              }
          }

          private bool _IsShowAtmosphere = true;
          public bool IsShowAtmosphere
          {
              get { return _IsShowAtmosphere; }
              set
              {
                  base.SetPropertyValue(ref _IsShowAtmosphere, value, () => this.IsShowAtmosphere);
              }
          }

          /// <summary>
          /// Set from permission and product flags in the constructor; QueryUUT passes it on to its
          /// dialog.
          /// </summary>
          bool _IsShowAddUUTTestQueue = true;
          /// <summary>
          /// 是否显示出发测试队列功能
          /// </summary>
          public bool IsShowAddUUTTestQueue
          {
              get { return _IsShowAddUUTTestQueue; }
              set { base.SetPropertyValue(ref _IsShowAddUUTTestQueue, value, "IsShowAddUUTTestQueue"); }
          }

          bool _IsShortcut;
          /// <summary>
          /// 是否为快捷方式
          /// </summary>
          public bool IsShortcut
          {
              get { return _IsShortcut; }
              set { base.SetPropertyValue(ref _IsShortcut, value, () => this.IsShortcut); }
          }

          /// <summary>
          /// 初始化为快捷方式
          /// </summary>
          /// <param name="isNew">是否为新建快捷方式</param>
          public void ShortcutInit(bool isNew)
          {
              // Marks the dialog as a shortcut, which lifts the device requirement in
              // IsEnableSave, and picks the add or edit title.
              IsShortcut = true;
              if (isNew) Title = LanguageHelper.Instance.GetString("LANG_MODULE_MYSHORTCUT_ADD");
              else Title = LanguageHelper.Instance.GetString("LANG_MODULE_MYSHORTCUT_EDIT");
          }

          #endregion

          /// <summary>
          /// Builds the commands first, then the task, the lists and the tabs, and only then
          /// selects the type, because the SelectedUUTType setter reads the task, the tabs and the
          /// lists. New tasks continue with defaults and the latest saved task's test items; edited
          /// tasks restore type, configuration, units and solution; copies are reset to pending.
          /// </summary>
          public NewThermohygrometerCalTaskViewModel(ThermohygrometerCalTask task, bool isEnableStartCalibration)
          {
              // When no solution is subscribed for this client under the argument 600, a prompt
              // and the solution library dialog are queued on the dispatcher, so they appear after
              // construction has finished.
              if (IsNew && !SubscribedTestSolutionDataViewDAO.IsSubscribeTestSolution(TestConfigurationGlobal.ClientID, 600))
              {
                  this.DispatcherBeginInvoke(() =>
                  {
                      ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_ENTERSOLUTIONCENTER"),
                          LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIGSOLUTIONPROMPT"));
                      QuickModuleNavigator naviagtor = new QuickModuleNavigator();
                      naviagtor.ShowThermohygrometerTestSolutionLibraryDialog();
                  });
              }

              this.InitializeDUTCommand();
              this.InitializeSetPointCommand();
              this.ManageCalParameterCommand = new Cal2.Windows.Mvvm.DelegateCommand(ManageCalParameter);
              // Both save commands use IsEnableSave as their can-execute test.
              this.StartCalibrationCommand = new Cal2.Windows.Mvvm.DelegateCommand(StartCalibration, () => { return IsEnableSave; });
              this.UUTTypeSelectionChangedCommand = new Cal2.Windows.Mvvm.DelegateCommand<SelectionChangedEventArgs>(UUTTypeSelectionChanged);

              OKCommand = new Cal2.Windows.Mvvm.DelegateCommand(Save, () => { return IsEnableSave; });
              OnClosingWindowCommand = new Cal2.Windows.Mvvm.DelegateCommand<System.ComponentModel.CancelEventArgs>(OnClosingWindow);
              // Permission checks on the running application decide whether the parameter-settings
              // button and the test-queue function are shown.
              IApp app = Application.Current as IApp;
              IsShowCalSettingsProfile = app.HasAuthority("Auth_Module_Settings_Calibration");
              IsShowAddUUTTestQueue = app.HasAuthority("Auth_Module_Class_TestCenter_UUTTestQueue") && ACalProductInfo.IsShowCalibrationFunction && !ACalProductInfo.OnlyAccessTaskManagement;

              this.IsEnableStartCalibration = isEnableStartCalibration;
  
              // A null task is replaced by a new one, so the code below can assume Task is set;
              // IsNew is read from it from here on.
              this.Task = task;
              if (this.Task == null)
                  this.Task = new ThermohygrometerCalTask();
              this.Title = (this.IsNew ? LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NEWTHTASK") : LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EDITTHTASK"));
              // Edited tasks start locked, so their saved solution is not replaced by the first
              // one available.
              this.IsLockTestSolution = !this.IsNew;
  
              //初始化列表数据
              this.TemperatureUUTTypeList = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS).UUTTypeList;
              this.TemperatureUnitList = new List<Unit>(Selbera.Domain.Thermology.TemperatureUnitCollection.Units.UnitsArrayKCF);
              this.HumidityUnitList = new List<Unit>(Selbera.Domain.Thermology.HumidityUnitCollection.Units.UnitsArray);
              this.BusinessTypeList = BusinessType.GetAllTypes();
              // Carriage returns are stripped before splitting on line feeds, so "A", CR, LF, "B"
              // gives the two places "A" and "B".
              this.CalPlaceList = new ObservableCollection<string>(GlobalParam.Instance.CalPlaceListString.Replace("\r", "").Split('\n'));
              this.SetPointTypeList = ThermohygroCalibrationPointType.GetAllType();
              this.PointDivisionMethodList = CalibrationPointDivisionMethod.GetDataNew();
              // The tabs must exist before the type is set, because the type setter adjusts their
              // visibility and clears their points.
              this.InitializeTestItemProfile();
              // An empty verifier defaults to the full name of the logged-in user.
              if (string.IsNullOrEmpty(this.Task.Verifier))
                  this.Task.Verifier = DomainModel.TestConfiguration.GlobalParam.Instance.LoginUser.FullName;
              
              // 初始化是否可修改任务
              if (this.IsNew || this.Task.Status == TemperatureCalTaskStatus.Pending)
              {
                  // New and pending tasks are editable, copies are editable whatever their status,
                  // and every other task is read-only.
                  this.CanModifyTask = true;
              }
              else if (task.IsCopy)
              {
                  this.CanModifyTask = true;
              }
              else
              {
                  this.CanModifyTask = false;
              }

              if (this.IsNew || task.IsCopy)
              {
                  // New and copied tasks draw a name from the serial-number source for the task's
                  // type; SaveData writes the serial record back.
                  this.Task.TaskNameSerialNumber = SerialNumberDAO.GetCalTaskName(task.UUTType.UUTTypeID);
                  if (this.Task.TaskNameSerialNumber != null)
                      this.Task.TaskName = this.Task.TaskNameSerialNumber.CurrentSerialNumberString;
              }

              if (IsNew)
              {
                  // Defaults for a new task: today's date, and the task's type when it has one,
                  // else the first listed type. Setting the type loads the configurations and
                  // parameters.
                  this.Task.CalDate = DateTime.Now;
                  if (this.TemperatureUUTTypeList != null && this.TemperatureUUTTypeList.Count > 0)
                  {
                      if (this.Task.UUTType != null)
                          this.SelectedUUTType = this.TemperatureUUTTypeList.FirstOrDefault(t => t.UUTTypeID == this.Task.UUTType.UUTTypeID);
                      else
                          this.SelectedUUTType = this.TemperatureUUTTypeList[0];
                  }
                  // Called again here, after the type setter, to apply the default parameter set
                  // for the chosen type and configuration.
                  this.InitializeCalibrationParameters();
                  // Units still empty after the parameters fall back to the global temperature
                  // unit and to RH.
                  if (this.SetPointTemperatureUnit.IsEmpty()) SetPointTemperatureUnit = GlobalParam.Instance.DefaultTemperatureUnit;
                  if (this.SetPointHumidityUnit.IsEmpty()) SetPointHumidityUnit = HumidityUnit.RH;
                  //加载最近一次的配置信息
                  var lastTaskID = CalibrationTaskDataDAO.GetData(this.SelectedUUTType).OrderByDescending(t => t.CreateDate).FirstOrDefault()?.TaskID;
                  // The most recently created task of this type, if there is one, supplies the
                  // three tabs' items and the environment-range flag, so a new task starts from
                  // the last configuration.
                  if (lastTaskID != null)
                  {
                      var lastTask = CalibrationTaskDataDAO.GetThermohygrometerCalTaskByID(lastTaskID);
                      if (lastTask != null)
                      {
                          foreach (var item in lastTask.CalProfile.TestItems)
                          {
                              // Indicator and hysteresis items go to their own tabs; any other
                              // item type goes to the repeatability tab.
                              if (item.Type == ThermohygrometerCalItemType.Indicator)
                              {
                                  TestItemOfIndicator.TestItem = item;
                              }
                              else if (item.Type == ThermohygrometerCalItemType.Hysterisis)
                              {
                                  TestItemOfHysteresis.TestItem = item;
                              }
                              else
                              {
                                  TestItemOfRepeatability.TestItem = item;
                              }
                          }
                          Task.CalProfile.IsEnvironmentRange = lastTask.CalProfile.IsEnvironmentRange;
                      }
                  }
                  // Environment info is then loaded into the profile, and DivisionMethodChanged
                  // rebuilds the indicator process lists for the current method.
                  GlobalDAO.GetEnvironmentInfo(Task.CalProfile);                  
                  this.DivisionMethodChanged();
              }
              else
              {
                  // An edited task restores its type, then its configuration by the saved ID; the
                  // type setter has already loaded the configuration list searched here.
                  this.SelectedUUTType = this.TemperatureUUTTypeList.FirstOrDefault(t => t.UUTTypeID == this.Task.UUTType.UUTTypeID);
                  this.SelectedUUTConfiguration = this.UUTConfigurationList.FirstOrDefault(t => t.ID == this.Task.CalConfigurationID);
                  if (this.Task.UUTList != null && this.Task.UUTList.Count > 0)
                  {
                      // The first device becomes current and the only entry of the
                      // multi-selection.
                      this.SelectedUUT = this.Task.UUTList[0];
                      this.UUTSelectedItems = new ObservableCollection<ThermohygrometerDUTInfo>();
                      this.UUTSelectedItems.Add(this.SelectedUUT);
                  }
                  if(this.Task.CalProfile != null)
                  {
                      // The units are parsed back from the display text that SaveData stored.
                      this.SetPointTemperatureUnit = Unit.Parse(this.Task.CalProfile.SetPointTemperatureUnit);
                      this.SetPointHumidityUnit = Unit.Parse(this.Task.CalProfile.SetPointHumidityUnit);
                      // If the type setter found no subscribed solution with the saved ID, it is
                      // looked up among all enabled solutions of the class. When found, it is
                      // added to the list, selected and subscribed for this client.
                      if (this.SelectedTestSolution == null)
                      {
                          // 重新加载配置
                          ObservableCollection<DomainModel.TestConfiguration.NewTestSolution> availableTestSolutionList = Cal2.Wpf.Business.Helper.TestSolutionAuthorityHelper.GetEnableTestSolutions(this.Task.UUTType.ClassID, new DomainModel.Conditions.CalibrationSolutionCondition());
                          NewTestSolution solution = availableTestSolutionList.FirstOrDefault(t => t.ID == this.Task.CalProfile.TestSolutionID);
                          if (solution != null)
                          {
                              this.AvailableTestSolutionList.Add(solution);
                              this.SelectedTestSolution = solution;
                              // 订阅方案
                              TestSolutionSubScription subScriber = new TestSolutionSubScription()
                              {
                                  ClientID = TestConfigurationGlobal.ClientID,
                                  SolutionID = solution.ID,
                                  SolutionDeviceConfigXML = "",
                                  CreateDate = DateTime.Now,
                                  UpdateDate = DateTime.Now,
                                  Operator = (Application.Current as IApp).LoginUser,
                                  IsDefault = false,
                                  UUTClassID = solution.SolutionType
                              };
                              // The subscription is saved as non-default, with an empty device
                              // configuration.
                              TestSolutionSubScriptionDAO.Save(subScriber);
                          }
                      }
                  }
              }

              // A copy is prepared for a new run: its date becomes now, the as-left option is
              // turned off, every device is marked for calibration, and every process status of
              // every point is set to unfinished.
              if (task.IsCopy)
              {
                  task.Status = TemperatureCalTaskStatus.Pending;    // 已经复制出来的任务，需要将状态重置为待执行
                  task.CalDate = DateTime.Now;
                  task.CalProfile.IsAsLeftSaveOption = false;
                  foreach (ThermohygrometerDUTInfo uutInfo in task.UUTList)
                  {
                      uutInfo.IsCalibrating = true;
                  }
                  foreach (var item in task.CalProfile.TestItems)
                  {
                      foreach (var point in item.Points)
                          foreach (var status in point.TestProcessList)
                              status.IsFinished = false;
                  }
              }

              // The display of the place and atmosphere fields follows the global profile
              // settings.
              this.IsShowCalPlace = GlobalParam.Instance.ProfileParameterDisplay.IsShowCalPlace;
              this.IsShowAtmosphere = GlobalParam.Instance.ProfileParameterDisplay.IsShowAtmosphere;

              // The search button is shown only for the XCal version.
              this.IsShowSearchUserUUT = this.IsXCal;
              if(GlobalParam.Instance.CalDateOnlyToadyOrLater)
              {
                  if (this.IsNew) CalDateStartSelect = DateTime.Now;
                  else if (this.Task.CalDate.HasValue) this.CalDateStartSelect = this.Task.CalDate.Value;
              }
          }

          /// <summary>
          /// 参数初始化
          /// </summary>
          /// <param name="task">任务数据对象</param>
          /// <param name="isShowStartCalibration">是否启用开始标定</param>
          /// <param name="isRunningTestProgram">是否正在运行测试程序</param>
          /// <param name="isOnlySupportHumiditySensor">是否只支持湿度传感器</param>
          public NewThermohygrometerCalTaskViewModel(ThermohygrometerCalTask task, bool isShowStartCalibration, bool isRunningTestProgram, bool isOnlySupportHumiditySensor = false)
              : this(task, isShowStartCalibration)
          {
              // Used when the dialog is launched from a running test program. The solution is
              // locked, and a running program makes the task read-only.
              this.IsRunningTestProgram = isRunningTestProgram;
              this.IsLockTestSolution = true;
              this.CanModifyTask = !this.IsRunningTestProgram && this.CanModifyTask;
              if (this.Task.UUTType != null)
              {
                  // The type choices are narrowed: a dewpoint task can only stay dewpoint, and a
                  // sensor task stays sensor when only the sensor is supported. Any other task may
                  // switch among transmitter, digital, mechanical and sensor.
                  if (this.Task.UUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
                  {
                      this.TemperatureUUTTypeList = new ObservableCollection<Cal2.Wpf.ModuleBase.UUTType>(this.TemperatureUUTTypeList.Where(t => t.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER).ToList());
                  }
                  else if(this.Task.UUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR && isOnlySupportHumiditySensor)
                  {
                      this.TemperatureUUTTypeList = new ObservableCollection<Cal2.Wpf.ModuleBase.UUTType>(this.TemperatureUUTTypeList.Where(t => t.UUTTypeID == UUTTypeConstant.TH_SENSOR).ToList());
                  }
                  else
                  {
                      this.TemperatureUUTTypeList = new ObservableCollection<Cal2.Wpf.ModuleBase.UUTType>(this.TemperatureUUTTypeList.Where(t => t.UUTTypeID == UUTTypeConstant.TH_TRANSMITTER
                      || t.UUTTypeID == UUTTypeConstant.TH_DIGITAL || t.UUTTypeID == UUTTypeConstant.TH_MECHANICAL || t.UUTTypeID == UUTTypeConstant.TH_SENSOR).ToList());
                  }
              }
          }

          /// <summary>
          /// 当 测试方案更改时，要检测 是否显示 和 是否配置温度控制器
          /// </summary>
          void TestSolutionChanged()
          {
              // Affects only the sensor type. Solution configurations are loaded on first use. If
              // any interface named IThermoController has at least one device, the
              // temperature-control option is shown; otherwise it is hidden and turned off in the
              // profile.
              if (Task != null && SelectedUUTType != null && SelectedTestSolution != null)
              {
                  if (SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR)
                  {
                      if (SelectedTestSolution.SolutionConfigs == null)
                      {
                          SelectedTestSolution.LoadConfig(TestConfigurationGlobal.GetAllConfigurableDeviceList());
                      }
                      bool isConfig = false;
                      foreach (InterfaceDeviceConfigViewModel configVM in SelectedTestSolution.SolutionConfigs)
                      {
                          if (configVM.InterfaceInfo.InterfaceID.Equals("IThermoController"))
                          {
                              if (configVM.InterfaceSolutionDevices.Count > 0)
                              {
                                  isConfig = true;
                                  break;
                              }
                          }
                      }
                      if (isConfig)
                      {
                          this.IsShowEnableTemperatureControl = true;
                      }
                      else
                      {
                          this.IsShowEnableTemperatureControl = false;
                          Task.CalProfile.EnableTemperatureControl = false;
                      }
                  }
              }
          }

          /// <summary>
          /// 管理标定参数
          /// </summary>
          private void ManageCalParameter()
          {
              // Opens the parameter dialog for the current type and configuration. A chosen set is
              // applied only on a true result, and the dialog's view model is disposed either way.
              Cal2.Wpf.Business.Base.ViewModels.ThermohygrometerUUTCalParameterManagementViewModel calParamVM = new Cal2.Wpf.Business.Base.ViewModels.ThermohygrometerUUTCalParameterManagementViewModel(SelectedUUTType, SelectedUUTConfiguration, true);
              bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_Temperature_UUTCalParameter_Management_View", calParamVM,
                  "Cal2UINewTemperatureCalTaskView", this.MyViewWindow);
              if (result.HasValue && result.Value)
              {
                  if (calParamVM.SelectedParameter != null)
                  {
                      this.UpdateParameters(calParamVM.SelectedParameter);
                  }
              }

              calParamVM.Dispose();
              calParamVM = null;
          }

          public void InitializeDUTList(ObservableCollection<ThermohygrometerDUTInfo> uutList)
          {
              // Preloads devices, but only for a new task and a non-empty list. The given
              // collection becomes the task's list, is renumbered, its first device becomes
              // current, and every device is marked for calibration.
              if (this.IsNew && uutList != null && uutList.Count > 0)
              {
                  this.Task.UUTList = uutList;
                  Cal2.Core.Services.SequencingService.SetCollectionSequence(this.Task.UUTList);
                  SelectedUUT = this.Task.UUTList[0];
                  this.UUTSelectedItems = new ObservableCollection<ThermohygrometerDUTInfo>();
                  this.UUTSelectedItems.Add(this.SelectedUUT);
                  foreach (ThermohygrometerDUTInfo uutInfo in this.Task.UUTList)
                  {
                      uutInfo.IsCalibrating = true;
                  }
              }
          }

          /// <summary>
          /// Validates the set points of the profile's items and writes the parsed values back. A
          /// profile with no items, or an item without points, fails with no message; an unparsable
          /// number shows an error naming the text.
          /// </summary>
          private bool ValidInput() 
          {
              if (this.Task.CalProfile != null)
              {
                  if (this.Task.CalProfile.TestItems == null || this.Task.CalProfile.TestItems.Count == 0) return false;
                  foreach (var profileItem in this.Task.CalProfile.TestItems)
                  {
                      if (profileItem.Points == null || profileItem.Points.Count == 0) return false;
                      foreach (var setPoint in profileItem.Points)
                      {
                          double setPointValue;
                          // Every kind except single-humidity must have numeric temperature text,
                          // which is stored into SetPoint.
                          if (setPoint.PointType != ThermohygroCalibrationPointType.SingleHumidityPoint)
                          {
                              if (!double.TryParse(setPoint.BindingSetPoint, out setPointValue))
                              {
                                  ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), setPoint.BindingSetPoint));
                                  return false;
                              }
                              else
                              {
                                  setPoint.SetPoint = setPointValue;
                              }
                          }
                          // Humidity and single-humidity points also need numeric humidity text;
                          // on failure, HumiditySetPoint becomes NaN before the error is shown.
                          if (setPoint.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint ||
                              setPoint.PointType == ThermohygroCalibrationPointType.HumidityPoint )
                          {
                              if (double.TryParse(setPoint.BindingHumiditySetPoint, out setPointValue))
                              {
                                  setPoint.HumiditySetPoint = setPointValue;
                              }
                              else
                              {
                                  setPoint.HumiditySetPoint = double.NaN;
                                  ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), setPoint.BindingHumiditySetPoint));
                                  return false;
                              }
                          }
                          // Single-humidity points take the profile's temperature-control flag and
                          // reference temperature. Example: humidity text "55" with a reference of
                          // 25 gives HumiditySetPoint 55 and SetPoint 25.
                          if (setPoint.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint)
                          {
                              setPoint.EnableTemperatureControl = this.Task.CalProfile.EnableTemperatureControl;
                              setPoint.SetPoint = this.Task.CalProfile.ReferenceTemperatureSetpoint;
                          }
                      }
                  }
              }
              // A null profile passes. Points checked before a failure keep the values already
              // written to them.
              return true;
          }

          private void Save()
          {
              // With no selected solution, Save ends with nothing saved and no message.
              if (this.SelectedTestSolution == null) return;

              // For dewpoint meters, each indicator point's temperature, taken in °C, is checked
              // against each device's measurement range, and a point outside any device's range is
              // listed once. Example: points -20, 0 and 20 with one device ranging from -10 to 50
              // list -20, and saving is blocked.
              if (SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
              {
                  bool isOutRange = false;
                  List<double> isOutRangeSetPoints = new List<double>();

                  foreach (ThermohygroGeneralCalibrationPoint point in TestItemOfIndicator.TestItem.Points)
                  {
                      foreach (var dut in Task.UUTList)
                      {
                          if (dut.TemperatureMeasureRange != null && !dut.TemperatureMeasureRange.Contains(new MetrologyBase.Temperatures.Temperature(point.BindingCalPointTemperature.Value,TemperatureUnit.C)))
                          {
                              isOutRange = true;
                              isOutRangeSetPoints.Add(point.BindingCalPointTemperature.Value);
                              break;
                          }
                      }
                  }

                  if(isOutRange)
                  {
                      ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTLISTOUTRANGE") + System.Environment.NewLine + string.Join(",", isOutRangeSetPoints));
                      return;
                  }
              }

              // Save is not a start, so the flag is set false before saving.
              this.SelectedStartCalibration = false;
              if (!this.SaveData())
                  return;

              // After saving, the calibration data and records are relinked for the task's ID, and
              // the dialog then closes with true.
              CalibrationDataBAO.RefreshRelationshipCalDataAndRecords(this.Task.TaskID);
              RaiseCloseRequest(true);
          }

          /// <summary>
          /// UUTType was changed.
          /// </summary>
          /// <param name="args">events.</param>
          private void UUTTypeSelectionChanged(SelectionChangedEventArgs args)
          {
              // Acts only on new tasks: when the combobox's SelectedValue differs from its
              // SelectedItem, it is set to match. A source that is not a ComboBox is ignored.
              if (!IsNew)
                  return;
              ComboBox cbx = (args.Source as ComboBox);
              if (cbx == null)
                  return;
              if (cbx.SelectedItem == cbx.SelectedValue)
                  return;
              cbx.SelectedValue = cbx.SelectedItem;
          }

          /// <summary>
          /// 开始标定,检查设定点，若有效则保存
          /// </summary>
          private void StartCalibration()
          {
              // Runs the same dewpoint range check as Save, then saves and sets the start flag
              // before closing. A failed save leaves the flag unchanged.
              if (SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
              {
                  bool isOutRange = false;
                  List<double> isOutRangeSetPoints = new List<double>();

                  foreach (ThermohygroGeneralCalibrationPoint point in TestItemOfIndicator.TestItem.Points)
                  {
                      foreach (var dut in Task.UUTList)
                      {
                          if (dut.TemperatureMeasureRange != null && !dut.TemperatureMeasureRange.Contains(new MetrologyBase.Temperatures.Temperature(point.BindingCalPointTemperature.Value, TemperatureUnit.C)))
                          {
                              isOutRange = true;
                              isOutRangeSetPoints.Add(point.BindingCalPointTemperature.Value);
                              break;
                          }
                      }
                  }

                  if (isOutRange)
                  {
                      ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTLISTOUTRANGE") + System.Environment.NewLine + string.Join(",", isOutRangeSetPoints));
                      return;
                  }
              }

              if (!this.SaveData())
                  return;
              this.SelectedStartCalibration = true;
              RaiseCloseRequest(true);
          }

          /// <summary>
          /// 保存数据，保存成功结束标定，否则提示
          /// </summary>
          /// <returns></returns>
          private bool SaveData()
          {
              // Copies the dialog state into the task: type, configuration and its ID, both units
              // as display text, and the solution ID.
              this.Task.UUTType = this.SelectedUUTType;
  
              this.Task.CalConfiguration = this.SelectedUUTConfiguration;
              this.Task.CalConfigurationID = this.SelectedUUTConfiguration.ID;
              this.Task.CalProfile.SetPointTemperatureUnit = this.SetPointTemperatureUnit.Display;
              this.Task.CalProfile.SetPointHumidityUnit = this.SetPointHumidityUnit.Display;
              this.Task.CalProfile.TestSolutionID = this.SelectedTestSolution.ID;
              
              #region 保存检定项目
              if (this.Task.CalProfile != null)
              {
                  // The test items are rebuilt from the tabs, keeping only enabled items in tab
                  // order, so a disabled tab's points are not saved. The list is new, so the
                  // same-type removal matters only if two tabs share a type.
                  this.Task.CalProfile.TestItems = new List<ThermohygrometerCalItem>();
                  foreach (var testItemVM in this.TestItemViewModels)
                  {
                      if (testItemVM.TestItem.IsEnable)
                      {
                          var findThermohygrometerCalItem = this.Task.CalProfile.TestItems.FirstOrDefault(t => t.Type == testItemVM.TestItem.Type);
                          if (findThermohygrometerCalItem != null)
                          {
                              this.Task.CalProfile.TestItems.Remove(findThermohygrometerCalItem);
                          }
                          this.Task.CalProfile.TestItems.Add(testItemVM.TestItem);
                      }
                  }
              }
              #endregion

              // Validation runs on the rebuilt list, so disabled items are never checked.
              if (!this.ValidInput())
                  return false;
              // New and copied tasks move from None to Pending, and the serial number used for
              // their name is written back before the task is saved.
              if (this.IsNew || this.Task.IsCopy)
              {
                  if (this.Task.Status == TemperatureCalTaskStatus.None)
                      this.Task.Status = TemperatureCalTaskStatus.Pending;
      
                  if (this.Task.TaskNameSerialNumber != null)
                      SerialNumberDAO.Update(this.Task.TaskNameSerialNumber);
              }

              // A failed save returns false and skips the environment file; on success, the
              // profile's environment info is written to the ini file.
              if (!CalibrationTaskDataDAO.SaveThermohygrometerTask(this.Task))
              {
                  return false;
              }
              else
              {
                  //保存环境信息
                  GlobalDAO.SaveEnvironmentInfoToIniFile(Task.CalProfile);
                  return true;
              }
          }

          protected void OnClosingWindow(System.ComponentModel.CancelEventArgs e)
          {
              // Closing the window disposes this view model through the base class.
              base.Dispose();
          }
      }

  }
