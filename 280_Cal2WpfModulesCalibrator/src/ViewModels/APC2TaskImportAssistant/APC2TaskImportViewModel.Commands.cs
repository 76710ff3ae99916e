/*
 * Implements the command handlers of the calibrator task import assistant: importing results read
 * from the connected APC2 device into the database, deleting results or tasks on the device, bulk
 * selection, switching between type-grouped and folder views, and renaming device folders. Most
 * handlers branch on IsFolderStyle, which picks the working set: ScanedTaskTypeList (tasks grouped
 * by type) or SeletedTaskListOfFloder (tasks of the folder tree). Import first checks the selected
 * tasks against the database on the calling thread and asks whether to import duplicates again. It
 * then imports on a background thread and judges each task by whether ImportTaskCount grew.
 * Progress is shared with the view through BarMaxValue, BarCurrentValue, ImportShowInfo,
 * ImportShowDetail and IsBarVisibleFlag, and the import and delete loops set the bar values back
 * to zero after they finish.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Media;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.Modules.LabDevices;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Xmas = Selbera.Comm.Devices;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Devices.DPC2;
using String = System.String;
using System.Text;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    public partial class APC2TaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Collects duplicates, asks for confirmation, counts the selected tasks and then imports
        /// them on a worker thread; it does nothing when APC2deviceInstance is null. StatusFlag is
        /// set to 2 on start, then to 1 (nothing selected), 3 (at least one record number produced)
        /// or 4 (no record number, or an exception). IsEnableOperatorResult stays false from the
        /// start until one of those endings sets it back to true.
        /// </summary>
        private void ImportTaskResultComd()
        {
            try
            {
                if (APC2deviceInstance != null)
                {
                    StatusFlag = 2;
                    IsEnableOperatorResult = false;
                    CalibrationLabInfo labInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                    // Copied from GlobalParam once per command run, before the worker thread
                    // starts.
                    TaskNameChoose = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
                    IsNotSearchUUT = GlobalParam.Instance.IsUpdateTaskNotMap;
                    // Passed by ref into every ImportTaskResultData call, so it accumulates across
                    // the whole run; afterwards only its emptiness is checked, which decides
                    // between the success and the failure message.
                    string importRecordNos = string.Empty;
                    List<ScanedTask> existTasks = new List<ScanedTask>();
                    // Header text plus tab-separated column titles; one row with name, serial
                    // number and execution time is appended for every selected task already found
                    // in the database.
                    string message = String.Format("{0}\r\n\r\n{1}\t{2}\t{3}", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_COVERRECORING"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME"),
                                       LanguageHelper.Instance.GetString("LANG_UUT_SN"),
                                       LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DATAMERGE_CALDATE"));


                    // The context serves only the duplicate lookup and is disposed before the
                    // question dialog is shown.
                    using (Cal2Context context = Cal2Context.CreateInstance(false))
                    {
                        if (!IsFolderStyle)
                        {
                            #region 类型数据导入

                            foreach (ScanedTaskType tempTaskType in ScanedTaskTypeList)
                            {
                                foreach (ScanedTask scanedTask in tempTaskType.ScanedTaskList)
                                {
                                    if (!scanedTask.IsSelected)
                                        continue;
                                    string dataID = scanedTask.ID;
                                    // A match is a record with the same DataID whose IsDelete is
                                    // not true, so both false and null count as live records;
                                    // soft-deleted records never count as duplicates.
                                    CalibrationData existData = context.CalibrationDatas.Where(t => t.IsDelete != true && t.DataID == dataID).FirstOrDefault();
                                    if (existData != null)
                                    {
                                        // The existing record and certificate numbers are copied
                                        // onto the scanned task whether or not the user later
                                        // chooses to import it again.
                                        scanedTask.RecordNo = existData.DataNumber;
                                        scanedTask.CertificateNo = existData.CertNo;
                                        message += string.Format("\r\n{0}\t{1}\t{2}", scanedTask.Instrument.Name, scanedTask.Instrument.SN, scanedTask.ExecuteDateTime);
                                        existTasks.Add(scanedTask);
                                    }
                                }
                            }
                            #endregion 类型数据导入
                        }
                        else
                        {
                            #region 文件夹式数据导入
                            foreach (ScanedTask task in SeletedTaskListOfFloder)
                            {
                                if (!task.IsSelected)
                                    continue;
                                string dataID = task.ID;
                                // Same lookup as in type mode, applied to the flat list behind the
                                // folder tree.
                                CalibrationData existData = context.CalibrationDatas.Where(t => t.IsDelete != true && t.DataID == dataID).FirstOrDefault();
                                if (existData != null)
                                {
                                    task.RecordNo = existData.DataNumber;
                                    task.CertificateNo = existData.CertNo;
                                    message += string.Format("\r\n{0}\t{1}\t{2}", task.Instrument.Name, task.Instrument.SN, task.ExecuteDateTime);
                                    existTasks.Add(task);
                                }
                            }
                            #endregion

                        }

                    }
                    // The question is shown only when at least one duplicate was found; otherwise
                    // every selected task goes straight on to counting.
                    if (existTasks.Count != 0)
                    {
                        MessageBoxResult result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), message, MessageBoxResult.Yes);
                        // The default button is Yes, which keeps the duplicates selected so they
                        // are imported again; No or closing the dialog (None) deselects them so
                        // the later loops skip them.
                        if (result == MessageBoxResult.No || result == MessageBoxResult.None)
                        {
                            if (!IsFolderStyle)
                            {
                                #region 数据导入
                                foreach (ScanedTask existScanedTask in existTasks)
                                {
                                    foreach (ScanedTaskType tempTaskType in ScanedTaskTypeList)
                                    {
                                        if (tempTaskType.ScanedTaskList.Contains(existScanedTask))
                                        {
                                            // Contains guarantees the lookup finds the same
                                            // instance, so this only clears IsSelected on
                                            // existScanedTask; a task found in no type list is
                                            // left untouched.
                                            tempTaskType.ScanedTaskList.Where(t => t == existScanedTask).FirstOrDefault().IsSelected = false;
                                        }
                                    }
                                }

                                #endregion 数据导入
                            }
                            else
                            {
                                #region 文件夹

                                foreach (ScanedTask existScanedTask in existTasks)
                                {
                                    if (SeletedTaskListOfFloder.Contains(existScanedTask))
                                    {
                                        SeletedTaskListOfFloder.Where(t => t == existScanedTask).FirstOrDefault().IsSelected = false;
                                    }
                                    // Runs for every duplicate, even one missing from the folder
                                    // list, and passes an empty image path starting from the first
                                    // root node so the tree no longer shows the task as checked.
                                    SetFolderCheckImage(AllFolderNodeList.FirstOrDefault(), existScanedTask.ID, string.Empty);
                                }

                                #endregion
                            }
                        }
                    }
                    // BarMaxValue is incremented from its current value, so this relies on it
                    // being zero at entry; the end of the worker, its catch and the outer catch
                    // all set it back to zero.
                    if (!IsFolderStyle)
                    {
                        #region 数据导入
                        foreach (ScanedTaskType tempTaskType in ScanedTaskTypeList)
                        {
                            foreach (ScanedTask scanedTask in tempTaskType.ScanedTaskList)
                            {
                                if (scanedTask.IsSelected)
                                {
                                    BarMaxValue++;
                                }
                            }
                        }
                        #endregion 数据导入
                    }
                    else
                    {
                        #region 文件夹
                        foreach (ScanedTask task in SeletedTaskListOfFloder)
                        {
                            if (task.IsSelected)
                            {
                                BarMaxValue++;
                            } 
                        }
                        #endregion
                    }
                    // Nothing is left to import, for example when every selected task was a
                    // duplicate the user declined. Buttons are re-enabled, StatusFlag becomes 1
                    // and no thread is started, so the device is not closed on this path.
                    if (BarMaxValue == 0)
                    {
                        IsEnableOperatorResult = true;
                        StatusFlag = 1;
                        return;
                    }
                    this.IsBarVisibleFlag = true;
                    // The import runs off the calling thread. Text shown in the view is pushed
                    // through DispatcherInvoke, while the bar counters and StatusFlag are set
                    // directly from this thread.
                    Thread importTaskThread = new Thread(() =>
                    {
                        try
                        {
                        if (!IsFolderStyle)
                        {
                            #region 类型数据导入
                            foreach (ScanedTaskType tempTaskType in ScanedTaskTypeList)
                            {
                                // SelectedTaskType follows the type currently being imported.
                                SelectedTaskType = tempTaskType;
                                foreach (ScanedTask scanedTask in tempTaskType.ScanedTaskList)
                                {
                                    if (scanedTask.IsSelected)
                                    {

                                        // BarCurrentValue counts attempted tasks, not successful
                                        // ones: with three selected tasks of which the second
                                        // fails, the text still reads 1/3, 2/3 and 3/3.
                                        BarCurrentValue++;
                                        string importingDataTxt = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA") + string.Format("({0}/{1})", BarCurrentValue.ToString(), BarMaxValue.ToString());
                                        string importingDetailTxt = string.Format("({0}: {1} ! {2}:  {3} )\r\n", LanguageHelper.Instance.GetString("LANG_UUT_UUTTYPE"), tempTaskType.ScanedUUTType.Name, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME"), scanedTask.Instrument.Name);
                                        DispatcherInvoke(new Action(() =>
                                             {
                                                 ImportShowInfo = importingDataTxt;
                                                 ImportShowDetail = importingDetailTxt;
                                             }));
                                        // A successful task is flagged Imported and deselected, so
                                        // running the command again skips it and only failed tasks
                                        // stay selected.
                                        if (ImportTaskResultData(scanedTask, ref importRecordNos))
                                        {
                                            scanedTask.Imported = true;
                                            scanedTask.IsSelected = false;
                                        }
                                    }
                                }
                            }
                            #endregion 类型数据导入
                        }
                        else
                        {
                            #region 文件夹式数据导入
                            // Folder mode uses the same steps, with a shorter detail line that
                            // omits the instrument type.
                            foreach (ScanedTask task in SeletedTaskListOfFloder)
                            {
                                if (task.IsSelected)
                                {
                                    BarCurrentValue++;
                                    string importingDataTxt = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA") + string.Format("({0}/{1})", BarCurrentValue.ToString(), BarMaxValue.ToString());
                                    string importingDetailTxt = string.Format("({0}: {1} )\r\n", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME"), task.Instrument.Name);
                                    DispatcherInvoke(new Action(() =>
                                    {
                                        ImportShowInfo = importingDataTxt;
                                        ImportShowDetail = importingDetailTxt;
                                    }));
                                    if (ImportTaskResultData(task, ref importRecordNos))
                                    {
                                        task.Imported = true;
                                        task.IsSelected = false;
                                    }
                                }
                            }
                            #endregion
                        }
                        DispatcherInvoke(new Action(() =>
                        {
                            IsBarVisibleFlag = false;
                        }));
                        // Any non-empty record list counts as success, even if some tasks failed.
                        // The message shows ImportTaskCount, which is reset to zero on the UI
                        // thread right after the dialog call. Example: if 2 of 3 tasks raise
                        // ImportTaskCount from 0 to 2, the message reports 2.
                        if (!String.IsNullOrEmpty(importRecordNos))
                        {
                            StatusFlag = 3;
                            string importSuccessInfo = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                            string info = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFINISH");
                            string  count= LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_TASKCOUNTS");
                            string msg = string.Format("{0} {1} {2}\r\n", info, ImportTaskCount.ToString(), count);
                            DispatcherInvoke(new Action(() =>
                            {
                                ACalMessageBox.ShowInfo(importSuccessInfo, msg);
                                ImportTaskCount = 0;
                            }));
                        }
                         else
                        {
                            // With no record number collected, the run is reported as failed with
                            // StatusFlag 4, even though tasks may have been attempted.
                            StatusFlag=4;
                            string importFailedInfo = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                            string msg = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                            DispatcherInvoke(new Action(() =>
                            {
                                ACalMessageBox.ShowInfo(importFailedInfo, msg);
                            }));
                            
                        }
                        // Reset so the next run counts from zero and its check for BarMaxValue ==
                        // 0 stays meaningful.
                        BarMaxValue = 0;
                        BarCurrentValue = 0;
                        IsEnableOperatorResult = true;
                        // The device connection is closed only at the end of the background
                        // import; an exception inside this thread is caught below, which resets
                        // the bar values, re-enables the buttons and closes the device.
                        APC2deviceInstance.Close();
                        }
                        catch (Exception ex)
                        {
                            // Sets StatusFlag 4, hides the bar and shows both the failure message
                            // and the exception on the UI thread.
                            StatusFlag = 4;
                            BarMaxValue = 0;
                            BarCurrentValue = 0;
                            string importFailedInfo = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                            string msg = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                            DispatcherInvoke(new Action(() =>
                            {
                                IsBarVisibleFlag = false;
                                ACalMessageBox.ShowInfo(importFailedInfo, msg);
                                ExceptionHelper.HandleException(ex);
                            }));
                            IsEnableOperatorResult = true;
                            // Close gets its own try so a second failure does not escape the
                            // worker thread; it is reported through DispatcherInvoke like the
                            // first.
                            try
                            {
                                APC2deviceInstance.Close();
                            }
                            catch (Exception closeEx)
                            {
                                DispatcherInvoke(new Action(() => ExceptionHelper.HandleException(closeEx)));
                            }
                        }
                    });
                    // As a background thread it does not keep the process alive if the application
                    // exits mid-import.
                    importTaskThread.IsBackground = true;
                    importTaskThread.Start();
                    
                }
            }
            catch (Exception ex)
            {
                // Handles failures before the worker starts, such as in the duplicate lookup or
                // the question dialog. It resets the same state as the worker's catch but does not
                // close the device.
                this.IsBarVisibleFlag = false;
                StatusFlag = 4;
                string importFailedInfo = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string msg = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                BarMaxValue = 0;
                BarCurrentValue = 0;
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(importFailedInfo, msg);
                }));
                IsEnableOperatorResult = true;
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Dispatches the task to the import method for its instrument category and judges success
        /// by whether ImportTaskCount grew during the call; importRecordNos is handed through by
        /// ref to the chosen method. Example: a count of 5 before and 6 after returns true. Any
        /// category without a case leaves the count unchanged and returns false.
        /// </summary>
        private bool ImportTaskResultData(ScanedTask task, ref string importRecordNos)
        {
            int importCount = ImportTaskCount;
            switch (task.Instrument.Category)
            {
                case InstrumentCategory.PRESSURE_DIAL_GAUGE:
                    ImportPressureDialGaugeCalData(task, ref importRecordNos);
                    break;
                case InstrumentCategory.PRESSURE_DIGITAL_GAUGE:
                    ImportPressureDigitalGaugeCalData(task, ref importRecordNos);
                    break;
                case InstrumentCategory.PRESSURE_TRANSMITTER:
                    ImportPressureTransmitterCalData(task, ref importRecordNos);
                    break;
                case InstrumentCategory.PRESSURE_SWITCH:
                    ImportPressureSwitchCalData(task, ref importRecordNos);
                    break;
                case InstrumentCategory.I_P_CONVERTER:
                    ImportIPConverterCalData(task, ref importRecordNos);
                    break;
                case InstrumentCategory.ELECTRIC_CONTACT_PRESSURE_GAUGE:
                    ImportElectricContactPressureGaugeCalData(task, ref importRecordNos);
                    break;
                case InstrumentCategory.TRANSDUCER:
                    ImportPressureTransducerCalData(task, ref importRecordNos);
                    break;
                default:
                    break;
            }
            if (this.ImportTaskCount > importCount)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Dereferences APC2deviceInstance without a check, so it must be non-null. Reads serial
        /// number, name and version, blocking on the two asynchronous results with Result, then
        /// reloads either the task data or the DUT info; QueryTask wins when both flags are set.
        /// When the device is absent, only an information message is shown and the lists keep their
        /// contents. Both delete threads call it at their end, so it also runs off the UI thread.
        /// </summary>
        private void RefreshScan() 
        {
            bool flag =this.APC2deviceInstance.IsExist();
            if (flag)
             {
                 SN= this.APC2deviceInstance.GetSerialNumber().Result;
                 Name=this.APC2deviceInstance.GetName();
                 Version=this.APC2deviceInstance.GetVersion().Result;
                 // The view model is built with the QueryDUT flag and handed to whichever loader
                 // runs.
                 TaskKindSelectViewModel viewModel = new TaskKindSelectViewModel(QueryDUT);
                 #region 按任务查询
                 if (QueryTask)
                 {
                     this.GetCalibratorTaskData(viewModel);
                 }
                 #endregion
                 #region 按被校表查询
                 else if (QueryDUT)
                 {
                     this.GetDUTInfo(viewModel);
                 }
                 #endregion 
             } 
            
            else
             {
                 ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
             } 
        }

        private void FoundResultSelect() { }
        private void LeftResultSelect() { }
        private void ResultSelect() { }

        /// <summary>
        /// In list mode every DUT in DeviceTaskList is selected. In folder mode only the DUTs bound
        /// to the selected folder node are selected, its DataContext being read as an
        /// ObservableCollection&lt;APC2DutData&gt;; with no node or no DataContext nothing changes.
        /// </summary>
        private void SelectAllTask() 
        {
            if (!IsFolderStyle)
            {
                foreach (APC2DutData dut in DeviceTaskList)
                {
                    dut.IsSelected = true;
                }
            }
            else
            {
                if (SeletedFolderNode != null && SeletedFolderNode.DataContext!=null)
                {
                    ObservableCollection<APC2DutData> devs = SeletedFolderNode.DataContext as ObservableCollection<APC2DutData>;
                    foreach (APC2DutData dut in devs)
                    {
                        dut.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Flips each item on its own, so with 2 of 5 selected the result is the other 3; the
        /// folder-mode scope is the same as in SelectAllTask.
        /// </summary>
        private void InverseAllTask() 
        {
            if (!IsFolderStyle)
            {
                foreach (APC2DutData dut in DeviceTaskList)
                {
                    dut.IsSelected = !dut.IsSelected;
                }
            }
            else
            {
                if (SeletedFolderNode != null && SeletedFolderNode.DataContext != null)
                {
                    ObservableCollection<APC2DutData> devs = SeletedFolderNode.DataContext as ObservableCollection<APC2DutData>;
                    foreach (APC2DutData dut in devs)
                    {
                        dut.IsSelected = !dut.IsSelected;
                    }
                }
            }
        }
        /// <summary>
        /// Toggles the selected type and pushes the new state to all of its tasks, so a partly
        /// selected type becomes fully selected or fully cleared depending on its own flag.
        /// </summary>
        private void SelectTypeDoubleClicked()
        {
            if (SelectedTaskType != null)
            {
                bool flag = !SelectedTaskType.IsSelected;
                SelectedTaskType.IsSelected = flag;
                SelectedTaskType.SetScanedTaskListCheckedState(flag);
            }
        }
        private void Exit(CancelEventArgs e) { }
        /// <summary>
        /// After confirmation (the default button is No), every selected task across
        /// ScanedTaskTypeList is cleared on the device from a background thread. This command
        /// always walks the type lists, also in folder mode.
        /// </summary>
        private void DeleteResult()
        {
            try
            {
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETODELETERESULT"), MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    int counts = ScanedTaskTypeList.Sum(t => t.ScanedTaskList.Count(o => o.IsSelected));
                    this.BarMaxValue = counts;
                    this.IsBarVisibleFlag = true;
                    Thread deleteThread = new Thread(new ThreadStart(
                         () =>
                         {
                             foreach (ScanedTaskType tempTaskType in ScanedTaskTypeList)
                             {
                                 string deleteResultID = string.Empty;
                                 foreach (ScanedTask scanedTask in tempTaskType.ScanedTaskList)
                                 {
                                     if (!scanedTask.IsSelected)
                                         continue;
                                     // The ID sent to ClearResult depends on which results exist.
                                     // Both give a quoted pair with the as-left ID first, for
                                     // example as-left 7 and as-found 3 give "7,3" in quotes; only
                                     // as-left gives its ID alone; otherwise the as-found ID is
                                     // used.
                                     if (scanedTask.AsFoundResultInfo != null && scanedTask.AsLeftResultInfo != null)
                                         deleteResultID = String.Format("\"{0},{1}\"", scanedTask.AsLeftResultInfo.ID.ToString(), scanedTask.AsFoundResultInfo.ID.ToString());
                                     else if (scanedTask.AsLeftResultInfo != null)
                                         deleteResultID = scanedTask.AsLeftResultInfo.ID.ToString();
                                     else
                                         deleteResultID = scanedTask.AsFoundResultInfo.ID.ToString();
                                     Xmas.iResponse<int> response = APC2deviceInstance.ClearResult(deleteResultID);
                                     // The counter advances only when the device reports success,
                                     // so with four selected and one failed deletion the bar ends
                                     // at 3/4 before being reset.
                                     if (response.IsCorrect)
                                            this.BarCurrentValue++;
                                     string importingDataTxt = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DELETEDATA") + string.Format("({0}/{1})", BarCurrentValue.ToString(), BarMaxValue.ToString());
                                     this.ImportShowInfo = importingDataTxt;
                                     string importingDetailTxt = String.Format("({0}: {1} ! {2}:  {3} )\r\n", LanguageHelper.Instance.GetString("LANG_UUT_UUTTYPE"), tempTaskType.ScanedUUTType.Name, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME"), scanedTask.Instrument.Name);
                                     this.ImportShowDetail = importingDetailTxt;
                                 }
                             }
                             // After the loop the bar is reset and hidden, and RefreshScan rereads
                             // the device so deleted results drop out of the lists.
                             this.BarMaxValue = 0;
                             this.BarCurrentValue = 0;
                             this.IsBarVisibleFlag = false;
                             this.RefreshScan();
                         }
                         ));
                     deleteThread.IsBackground = true;
                    deleteThread.Start();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// Same flow as DeleteResult for the device task list: each selected APC2DutData is removed
        /// with ClearTask using its Guid as a string, and the bar counts only deletions the device
        /// confirmed.
        /// </summary>
        private void DeleteTask()
        {
            try
            {
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETODELETETASK"), MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    int counts = DeviceTaskList.Count(t => t.IsSelected);
                    this.BarMaxValue = counts;
                    this.IsBarVisibleFlag = true;
                    Thread deleteThread = new Thread(new ThreadStart(
                         () =>
                         {
                             foreach (APC2DutData task in DeviceTaskList)
                             {
                                 if (!task.IsSelected)
                                     continue;
                                 Xmas.iResponse<int> response = APC2deviceInstance.ClearTask(task.Guid.ToString());
                                 if (response.IsCorrect)
                                     this.BarCurrentValue++;
                                 string importingDataTxt = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DELETEDATA") + string.Format("({0}/{1})", BarCurrentValue.ToString(), BarMaxValue.ToString());
                                 this.ImportShowInfo = importingDataTxt;
                                 string importingDetailTxt = String.Format("({0}: {1} ! {2}:  {3} )\r\n", LanguageHelper.Instance.GetString("LANG_UUT_UUTTYPE"), task.DeviceType.Name, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME"), task.DeviceName);
                                 this.ImportShowDetail = importingDetailTxt;
                             }
                             this.BarMaxValue = 0;
                             this.BarCurrentValue = 0;
                             this.IsBarVisibleFlag = false;        
                             this.RefreshScan();
                         }
                         ));
                    deleteThread.IsBackground = true;
                    deleteThread.Start();                    
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// Keeps the type checkbox in step with its tasks: checked when at least one task is
        /// selected, unchecked when none is. Example: 1 of 4 selected checks the type.
        /// </summary>
        private void SelectedTaskResultCheckedstatedChandged()
        {
            if (SelectedTaskType.ScanedTaskList.Count(t => t.IsSelected) == 0)
            {
                SelectedTaskType.IsSelected = false;
            }
            else
            {
                SelectedTaskType.IsSelected = true;
            }
        }
    
        /// <summary>
        /// 选择当前任务类型下所有的任务
        /// </summary>
        private void SelectAllTaskResult()
        {
            // Type mode sets every type and all of its tasks; folder mode selects every task of
            // the folder list and draws its tree node as checked.
            if (!IsFolderStyle)
            {
                foreach (ScanedTaskType tempType in ScanedTaskTypeList)
                {
                    tempType.IsSelected = true;
                    tempType.SetScanedTaskListCheckedState(true);
                }
            }
            else
            {
                foreach (ScanedTask task in SeletedTaskListOfFloder)
                {
                    task.IsSelected = true;
                    SetFolderCheckImage(AllFolderNodeList.FirstOrDefault(), task.ID, checkedUrl);
                }
            }
        }

        /// <summary>
        /// 反选当前任务类型下所有的任务
        /// </summary>
        private void InverseAllTaskResult()
        {
            // Each type flag is flipped on its own rather than recomputed from its tasks: a
            // checked type with 1 of 3 tasks selected becomes unchecked with 2 of 3 selected.
            // Folder mode flips each task and redraws its tree image to match.
            if (!IsFolderStyle)
            {
                foreach (ScanedTaskType tempType in ScanedTaskTypeList)
                {
                    tempType.IsSelected = !tempType.IsSelected;
                    if (tempType.ScanedTaskList != null && tempType.ScanedTaskList.Count > 0)
                    {
                        foreach (ScanedTask task in tempType.ScanedTaskList)
                        {
                            task.IsSelected = !task.IsSelected;
                        }
                    }
                }
            }
            else
            {
                foreach (ScanedTask task in SeletedTaskListOfFloder)
                {
                    task.IsSelected = !task.IsSelected;
                    if (task.IsSelected)
                        SetFolderCheckImage(AllFolderNodeList.FirstOrDefault(), task.ID, checkedUrl);
                    else
                        SetFolderCheckImage(AllFolderNodeList.FirstOrDefault(), task.ID, unCheckUrl);
                }
            }
        }

        /// <summary>
        /// 切换风格
        /// </summary>
        private void SwitchStyle()
        {
            // The flag is flipped first, so the branches below test the new mode.
            IsFolderStyle = !IsFolderStyle;
            if (QueryTask)//按任务查询
            {
                #region 按任务查询
                if (IsFolderStyle)
                {
                    #region 树状显示任务模式
                    // Redraws each tree check image from the task's current selection when the
                    // tree view is entered.
                    foreach (ScanedTask task in SeletedTaskListOfFloder)
                    {
                        if (task.IsSelected)
                            SetFolderCheckImage(AllFolderNodeList.FirstOrDefault(), task.ID, checkedUrl);
                        else
                            SetFolderCheckImage(AllFolderNodeList.FirstOrDefault(), task.ID, unCheckUrl);
                    } 
                    #endregion
                }
                #endregion
            }
            else if (QueryDUT)//按被校表查询
            {
                #region 按被校表查询
                // In DUT mode the grouped view is rebuilt, from the selected folder's DUTs in tree
                // mode or from the whole DeviceTaskList otherwise, and handed to RefreshData with
                // the type name and type ID paths. With no folder node selected in tree mode, the
                // previous view is kept.
                if (IsFolderStyle)
                {
                    if (SeletedFolderNode != null && SeletedFolderNode.DataContext != null)
                    {
                        ObservableCollection<APC2DutData> devs = SeletedFolderNode.DataContext as ObservableCollection<APC2DutData>;
                        GroupedDeviceTaskList = new ListCollectionView(devs);
                        RefreshData(GroupedDeviceTaskList, "DeviceType.Name", "DeviceType.UUTTypeID");
                    }
                }
                else
                {
                    GroupedDeviceTaskList = new ListCollectionView(DeviceTaskList);
                    RefreshData(GroupedDeviceTaskList, "DeviceType.Name", "DeviceType.UUTTypeID");
                }
                #endregion
            }
        }

        private void ReName()
        {
            // An empty name returns early and leaves the popup open.
            if (String.IsNullOrEmpty(FolderName))
                return;
            #region 树状视图重命名
            if (QueryTask)
                ShowReNamePopupTask = false;
            if (QueryDUT)
                ShowReNamePopupDut = false;
            // The device folder is renamed only if IsExistFolder accepts the node's ID, and the
            // node's label changes only after the device reports success, so a failed rename keeps
            // the old name.
            string guid = SeletedFolderNode.ID;
            if (IsExistFolder(guid))
            {
                Xmas.iResponse<int> response = APC2deviceInstance.UpDateFolder(guid,FolderName);

                if (response.IsCorrect)
                {
                    SeletedFolderNode.Name = FolderName;
                }
            }
            #endregion
        }

        /// <summary>
        /// Opens the rename popup of the active query mode; both popups open if both flags are set.
        /// </summary>
        private void ReNamePopup()
        {
            if (QueryTask)
                ShowReNamePopupTask = true;
            if (QueryDUT)
                ShowReNamePopupDut = true;
        }
    }
}
