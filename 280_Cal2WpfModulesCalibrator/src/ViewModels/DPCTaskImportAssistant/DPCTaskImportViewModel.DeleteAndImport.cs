/*
 * Runs the delete, clear and import actions of the task import assistant against the calibrator
 * held in DPCdeviceInstance. Delete goes through the scanned tasks in DeviceTypeList, deletes each
 * selected one on the device by its machine index, and renumbers the indexes of the tasks that
 * remain. Clear wipes every task on the device and resets the view state. Import makes sure a lab
 * device row exists for the calibrator's serial number, then on a background thread builds one
 * CalibrationRecord per selected task and passes it to an import method chosen by instrument type.
 * When the device instance is present, each action closes it at its end.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;

using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.Modules.LabDevices;
using Selbera.Comm.Common;
using Selbera.Comm.Data;
using Selbera.Comm.Data.DPC;
using Selbera.Comm.Devices;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region Methods

        /// <summary>
        /// 清除选中的任务
        /// </summary>
        private void DeleteTasks()
        {
            string strInfo = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            string strSureDelete = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE");
            // Only a Yes answer goes on. Any other answer returns before the device is touched.
            bool isSure = ACalMessageBox.ShowQuestion(strInfo, strSureDelete) == MessageBoxResult.Yes;
            if (!isSure) return;
            // With no device instance, the confirmation dialog is the only effect and no further
            // message is shown.
            if (DPCdeviceInstance != null)
            {
                bool hasDeleteError = false;
                // This first list is replaced for every task type, so each type only removes the
                // tasks that were deleted from its own ScanedTaskList.
                ObservableCollection<Task22X> taskListToDel = new ObservableCollection<Task22X>();
                int seleCount = 0;
                foreach (DeviceTaskType taskType in DeviceTypeList)
                {
                    taskListToDel = new ObservableCollection<Task22X>();
                    // The index loop only reads the list. Removing items here would move later
                    // items down by one and skip the next one, so removal waits until the loop is
                    // done.
                    for (int i = 0; i < taskType.ScanedTaskList.Count; i++)
                    {
                        if (taskType.ScanedTaskList[i].IsSelected)
                        {
                            // Counts every selected task, including those whose device delete
                            // fails. The "select one" hint therefore appears only when nothing was
                            // selected in any type.
                            seleCount++;
                            // Each successful call renumbers the remaining tasks, so the next
                            // selected task is always read with its updated index. Example: tasks
                            // with indexes 2 and 5 are selected. Deleting 2 turns 5 into 4, and
                            // the second call then deletes device slot 3.
                            bool result = RefreshTaskInDev(taskType.ScanedTaskList[i].IndexInMachineTaskList);
                            if (result == true)
                            {
                                taskListToDel.Add(taskType.ScanedTaskList[i]);
                                // TaskCounts goes down only for a confirmed delete, so it stays
                                // equal to the number of tasks still on the device.
                                taskType.TaskCounts--;
                            }
                            else
                            {
                                // A failed task stays in the list and stays selected. The loop
                                // still tries the remaining selected tasks.
                                hasDeleteError = true;
                            }
                        }
                    }
                    foreach (Task22X t in taskListToDel)
                    {
                        taskType.ScanedTaskList.Remove(t);
                    }
                }
                // One combined failure message is shown, however many deletes failed.
                if (hasDeleteError)
                {
                    string deleteHint = LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_OPERATEFAILED");
                    string miandHint = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON");
                    string strFaild = string.Format("1. {0}\r\n2. {1}", deleteHint, miandHint);
                    ACalMessageBox.ShowInfo(strInfo, strFaild);
                }
                if (seleCount == 0)
                {
                    string noSele = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SELECTONETASKORRESULT");
                    ACalMessageBox.ShowInfo(strInfo, noSele);
                }
                // The connection is closed only after the messages are shown, and this also
                // happens when nothing was selected.
                DPCdeviceInstance.Close();
            }
        }

        /// <summary>
        /// Deletes one task on the device. On success it keeps the local indexes in step with the
        /// device list. The device receives taskID - 1, so IndexInMachineTaskList is one higher
        /// than the index the device uses. Returns the device's IsCorrect flag, and on failure it
        /// changes nothing locally.
        /// </summary>
        private bool RefreshTaskInDev(int taskID)
        {
            bool bIsSuccess = DPCdeviceInstance.DeleteTask(taskID - 1).IsCorrect;
            if (bIsSuccess)
            {
                // Every task type is searched, not only the one being processed, because all types
                // share one numbering of the device's task list.
                foreach (DeviceTaskType taskType in DeviceTypeList)
                {
                    foreach (Task22X ts in taskType.ScanedTaskList)
                    {
                        // The comparison is strictly greater than, so the deleted task keeps its
                        // own index. Only the tasks after it move down by one.
                        if (ts.IndexInMachineTaskList > taskID)
                        {
                            ts.IndexInMachineTaskList = ts.IndexInMachineTaskList - 1;
                        }
                    }
                }
            }

            return bIsSuccess;
        }

        /// <summary>
        /// 清除所有的任务
        /// </summary>
        private void ClearTasks()
        {
            string strInfo = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            string strClearHint = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_SURETOCLEARTASK");
            string strSucess = LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_CLEARSUCCESS");
            // Clearing needs a Yes answer. Any other answer returns with no device call.
            bool isSure = ACalMessageBox.ShowQuestion(strInfo, strClearHint) == MessageBoxResult.Yes;
            if (!isSure) return;
            if (DPCdeviceInstance != null)
            {
                // One device command removes every task, whatever is selected in the view.
                bool success = DPCdeviceInstance.ClearTasks().IsCorrect;
                if (success)
                {
                    // The scanned list and the import button are reset only when a device had been
                    // selected. On the success path the message is shown either way.
                    if (IsSelectedDevice)
                    {
                        IsEnableImport = false;
                        IsSelectedDevice = false;
                        DeviceTypeList = new ObservableCollection<DeviceTaskType>();
                    }

                    Cal2.Wpf.ModuleBase.ACalMessageBox.ShowInfo(strInfo, strSucess);
                }
                else
                {
                    // A failure shows the same two-line hint that DeleteTasks uses when a delete
                    // fails.
                    string deleteHint = LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_OPERATEFAILED");
                    string miandHint = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON");
                    string strFaild = string.Format("1. {0}\r\n2. {1}", deleteHint, miandHint);
                    ACalMessageBox.ShowInfo(strInfo, strFaild);
                }
                // The connection is closed on both the success and the failure path.
                DPCdeviceInstance.Close();
            }
        }

        /// <summary>
        /// 导入任务
        /// </summary>
        private void Import()
        {
            if (DPCdeviceInstance != null)
            {
                // Import and Clear stay disabled while the worker runs. The worker sets them back
                // when it finishes.
                IsImportTask = true;
                IsEnableImport = false;
                IsEnableClear = false;
                BarMaxValue = 0;
                BarCurrentValue = 0;
                ImportShowDetail = string.Empty;
                // Looks up the lab device row for this calibrator by its serial number. The result
                // is attached to every record built below.
                LabDevice labDevice = Cal2.DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceNo(this.SN);
                //插入一条默认Metrologyhub数据
                try
                {
                    // Creates and saves a row only when none exists for this SN.
                    if (labDevice == null)
                    {
                        string manufacturer = "";
                        string model = this.Name;
                        //分机的ID可变，用通用editcode代替
                        var deviceDto = DeviceDAO.GetSpecifyDevice("4ECD76FC550A42358DF7D7CBD94D39EB");
                        if (deviceDto != null)
                        {
                            if (!string.IsNullOrEmpty(deviceDto.DeviceName))
                                this.Name = deviceDto.DeviceName;
                            if (!string.IsNullOrEmpty(deviceDto.DeviceModel))
                                model = deviceDto.DeviceModel;
                            if (!string.IsNullOrEmpty(deviceDto.Manufacturer))
                                manufacturer = deviceDto.Manufacturer;
                        }
                        IApp app = Application.Current as IApp;
                        // The new row has a 12-month cycle interval, is marked for cyclic
                        // calibration, and gets the logged-in user of the current IApp as its
                        // operator.
                        labDevice = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "4ECD76FC550A42358DF7D7CBD94D39EB",
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = manufacturer,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = this.Name,
                            IsCycleCal = true,
                            DeviceNo = this.SN,
                            Model = model,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser
                        };
                        LabDeviceDAO.Save(labDevice);
                    }
                }
                catch (Exception exp)
                {
                    // A failure here is only logged and the import goes on. labDevice stays null
                    // if the failure happened before it was assigned, and it stays the unsaved
                    // object if Save failed.
                    Cal2Logger.Instance.Exception(exp);
                }

                // The progress maximum is the number of selected tasks across all types. For
                // example, 3 selected in one type and 2 in another gives 5.
                foreach (DeviceTaskType taskType in DeviceTypeList)
                {
                    foreach (Task22X t in taskType.ScanedTaskList)
                    {
                        if (t.IsSelected)
                        {
                            BarMaxValue++;
                        }
                    }
                }
                IsBarVisibleFlag = true;
                // BarCurrentValue was reset to zero above, so the title first reads as 0 of the
                // total.
                ImportShowTitle = string.Format("{0}({1}/{2})\r\n", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"), BarCurrentValue.ToString(), BarMaxValue.ToString());

                // importRecordNos is passed by ref to every import method. After the loop, a
                // non-empty value decides between the success message and the failure message.
                string importRecordNos = string.Empty;
                // Collects the UUTIDs of skipped tasks as "[id]  " entries for the final message.
                string UnexecuteTask = string.Empty;

                //准备一个守候的校准仪基础信息对象传给底层方法使用
                CalibrationLabInfo labInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

                // Both settings are copied from GlobalParam once, before the worker starts.
                TaskNameChoose = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
                IsNotMatchUUT = GlobalParam.Instance.IsUpdateTaskNotMap;

                // The loop, the device close and the result messages all run on this thread. Every
                // view change inside it goes through DispatcherInvoke.
                Thread thread = new Thread(() =>
                {
                    try
                    {
                    foreach (DeviceTaskType taskType in DeviceTypeList)
                    {
                        // SelectedTaskType is moved to each type as its tasks are imported.
                        SelectedTaskType = taskType;
                        foreach (Task22X t in taskType.ScanedTaskList)
                        {
                            if (t.IsSelected)
                            {
                                // Skipped tasks still advance the progress, so the counter always
                                // reaches BarMaxValue when the loop completes without an
                                // exception.
                                BarCurrentValue++;
                                string barText = string.Format("{0}({1}/{2})", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"), BarCurrentValue.ToString(), BarMaxValue.ToString());

                                string GetString = LanguageHelper.Instance.GetString("LANG_UUT_UUTTYPE");
                                string deviceName = taskType.ScanedUUTClassName;
                                string GetString1 = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME");
                                string TaskID = t.TaskCalInfo.UUTID;
                                string detailInfo = string.Format("({0}: {1} !  {2}:  {3} )\r\n",
                                    GetString, deviceName, GetString1, t.TaskCalInfo.UUTID);

                                // The title and detail text are changed on the UI thread. The
                                // values are built first as locals and captured by the lambda.
                                DispatcherInvoke(new Action(() =>
                                {
                                    ImportShowTitle = barText;
                                    this.ImportShowDetail = detailInfo;
                                }));


                                // A task with an Unknown CalState is not imported. Its UUTID is
                                // added to the skipped list, and no record is built for it.
                                if (t.CalState == ExcuteState.Unknown)
                                {
                                    UnexecuteTask += string.Format("[{0}]  ", TaskID);
                                    continue;
                                }
                                CalibrationRecord record = new CalibrationRecord();
                                // These two flags mark the record as coming from the calibrator's
                                // data rather than from manual entry.
                                record.IsCalibratorImportingData = true;
                                record.DataSource = CalRecordDataSource.Calibrator;

                                // If reading the update time throws, the exception is swallowed
                                // and CreateDate keeps whatever default CalibrationRecord gives
                                // it.
                                try
                                {
                                    record.CreateDate = t.TaskCalInfo.UpdateDateTime;
                                }
                                catch { }

                                record.CalibrationInfo = new CalibrationInfo();
                                // Atmosphere comes from the global settings, while temperature and
                                // humidity come from the task itself. The temperature unit is
                                // always the class's default unit.
                                record.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                                record.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                                record.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                                record.CalibrationInfo.Temperature = t.TaskCalInfo.TaskTemperature.ToString();
                                record.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                                record.CalibrationInfo.Humidity = t.TaskCalInfo.TaskHumidity.ToString();

                                record.CalibrationInfo.LabInfo = labInfo;

                                record.CalibrationInfo.ReceivedDate = null;

                                // When no lab device could be found or created, the record gets no
                                // calibration device list at all.
                                if (labDevice != null)
                                {
                                    record.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                                    record.CalibrationInfo.CalibrationDeviceList.Add(labDevice);
                                }

                                // Calibration data is read from the device only for tasks whose
                                // data has not been read yet.
                                if (!t.IsHaveReadTask)
                                    GetTaskCalData(t);

                                // Chooses the import method by the task's instrument type. For the
                                // temperature types, the ID chosen in SelectImportUUTType picks
                                // the import method as well.
                                switch (t.TaskCalInfo.UUTType)
                                {
                                    case InstrumentType.PGauge:
                                        ImportPgauge(t, record, ref importRecordNos);
                                        break;

                                    case InstrumentType.PTransmitter:
                                        ImportP_TransmitterData(t, record, ref importRecordNos);
                                        break;

                                    case InstrumentType.PSwitch:
                                        ImportP_SwitchData(t, record, ref importRecordNos);
                                        break;

                                    case InstrumentType.PConverter:
                                        ImportP_IPConverterData(t, record, ref importRecordNos);
                                        break;

                                    case InstrumentType.RTDIndictaor:
                                        // An ID that matches none of these branches imports
                                        // nothing for this task and adds nothing to the skipped
                                        // list.
                                        if (t.SelectImportUUTType.UUTTypeID == 300010)
                                        {
                                            ImportP_RTDIndicator(t, record, ref importRecordNos);
                                        }
                                        //数字指示器
                                        else if (t.SelectImportUUTType.UUTTypeID == 400010)
                                        {
                                            // The shared temperature import methods get false on
                                            // the RTD branches and true on the TC branches below.
                                            ImportP_DigitalIndicator(t, record, ref importRecordNos, false);
                                        }
                                        //环境 电路检测器
                                        else if (t.SelectImportUUTType.UUTTypeID == 400040)
                                        {
                                            ImportP_CircuitDetector(t, record, ref importRecordNos, false);
                                        }
                                        //环境 测量记录器
                                        else if (t.SelectImportUUTType.UUTTypeID == 400050)
                                        {
                                            ImportP_MeasurementRecorder(t, record, ref importRecordNos, false);
                                        }
                                        //温度显示仪
                                        else if (t.SelectImportUUTType.UUTTypeID == 400060)
                                        {
                                            ImportP_TeamperatureDisplay(t, record, ref importRecordNos, false);
                                        }
                                        //动圈表头指示器
                                        else if (t.SelectImportUUTType.UUTTypeID == 400070)
                                        {
                                            ImportP_MovingCoilIndicator(t, record, ref importRecordNos, false);
                                        }
                                        //模拟式指示器
                                        else if (t.SelectImportUUTType.UUTTypeID == 400080)
                                        {
                                            ImportP_AnalogueIndicator(t, record, ref importRecordNos, false);
                                        }
                                        break;

                                    case InstrumentType.RTDTransmitter:
                                        if (t.SelectImportUUTType.UUTTypeID == 300020)
                                        {
                                            ImportP_RTDTransmitters(t, record, ref importRecordNos);
                                        }
                                        //温度变送器
                                        else if (t.SelectImportUUTType.UUTTypeID == 400020)
                                        {
                                            ImportP_Transmitters(t, record, ref importRecordNos, false);
                                        }
                                        break;

                                    case InstrumentType.RTDSwitch:
                                        if (t.SelectImportUUTType.UUTTypeID == 300030)
                                        {
                                            ImportP_RTDSwitches(t, record, ref importRecordNos);
                                        }
                                        //温度开关
                                        else if (t.SelectImportUUTType.UUTTypeID == 400030)
                                        {
                                            ImportP_TemperatureSwitches(t, record, ref importRecordNos, false);
                                        }
                                        break;

                                    case InstrumentType.TCIndictaor:
                                        // These are the same shared methods used in the RTD
                                        // indicator case, this time called with true.
                                        if (t.SelectImportUUTType.UUTTypeID == 310010)
                                        {
                                            ImportP_TCIndicator(t, record, ref importRecordNos);
                                        }
                                        //数字指示器
                                        else if (t.SelectImportUUTType.UUTTypeID == 400010)
                                        {
                                            ImportP_DigitalIndicator(t, record, ref importRecordNos, true);
                                        }
                                        //环境 电路检测器
                                        else if (t.SelectImportUUTType.UUTTypeID == 400040)
                                        {
                                            ImportP_CircuitDetector(t, record, ref importRecordNos, true);
                                        }
                                        //环境 测量记录器
                                        else if (t.SelectImportUUTType.UUTTypeID == 400050)
                                        {
                                            ImportP_MeasurementRecorder(t, record, ref importRecordNos, true);
                                        }
                                        //温度显示仪
                                        else if (t.SelectImportUUTType.UUTTypeID == 400060)
                                        {
                                            ImportP_TeamperatureDisplay(t, record, ref importRecordNos, true);
                                        }
                                        //动圈表头指示器
                                        else if (t.SelectImportUUTType.UUTTypeID == 400070)
                                        {
                                            ImportP_MovingCoilIndicator(t, record, ref importRecordNos, true);
                                        }
                                        //模拟式指示器
                                        else if (t.SelectImportUUTType.UUTTypeID == 400080)
                                        {
                                            ImportP_AnalogueIndicator(t, record, ref importRecordNos, true);
                                        }
                                        break;

                                    case InstrumentType.TCTransmitter:
                                        if (t.SelectImportUUTType.UUTTypeID == 310020)
                                        {
                                            ImportP_TCTransmitters(t, record, ref importRecordNos);
                                        }
                                        //温度变送器
                                        else if (t.SelectImportUUTType.UUTTypeID == 400020)
                                        {
                                            ImportP_Transmitters(t, record, ref importRecordNos, true);
                                        }
                                        break;

                                    case InstrumentType.TCSwitch:
                                        if (t.SelectImportUUTType.UUTTypeID == 310030)
                                        {
                                            ImportP_TCSwitches(t, record, ref importRecordNos);
                                        }
                                        //温度开关
                                        else if (t.SelectImportUUTType.UUTTypeID == 400030)
                                        {
                                            ImportP_TemperatureSwitches(t, record, ref importRecordNos, true);
                                        }
                                        break;

                                    case InstrumentType.FlowDP:
                                        ImportP_FlowDelta(t, record, ref importRecordNos);
                                        break;

                                    case InstrumentType.FlowInstant:
                                        ImportP_FlowInstant(t, record, ref importRecordNos);
                                        break;

                                    case InstrumentType.FlowVortexmeter:
                                        ImportP_FlowTV(t, record, ref importRecordNos);
                                        break;

                                    case InstrumentType.FlowTotalizer:
                                        ImportP_FlowVT(t, record, ref importRecordNos);
                                        break;

                                    case InstrumentType.LoopIndicator:
                                        ImportP_LoopIndicator(t, record, ref importRecordNos);
                                        break;

                                    case InstrumentType.LoopSignal:
                                        ImportP_LoopConvertors(t, record, ref importRecordNos);
                                        break;

                                    case InstrumentType.LoopSwitch:
                                        ImportP_LoopSwitches(t, record, ref importRecordNos);
                                        break;

                                    case InstrumentType.LoopTransmitter:
                                        ImportP_LoopTransmitters(t, record, ref importRecordNos);
                                        break;

                                    // An instrument type not listed here is passed over silently.
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    }
                    catch (Exception exp)
                    {
                        // An exception ends the whole loop, and the remaining tasks are not
                        // imported. The lines after the catch still run, so the controls are
                        // re-enabled and the connection is closed.
                        Cal2Logger.Instance.Exception(exp);
                    }
                    // Controls are re-enabled once the task loop has ended, before the
                    // device is closed and results are shown.
                    DispatcherInvoke(new Action(() =>
                    {
                        IsImportTask = false;
                        IsEnableImport = true;
                        IsEnableClear = true;
                        IsBarVisibleFlag = false;
                    }));

                    // Closed from the worker thread.
                    DPCdeviceInstance.Close();

                    // StatusFlag is set from the worker thread, and the message boxes are shown
                    // through the dispatcher.
                    if (!string.IsNullOrEmpty(importRecordNos))
                    {
                        StatusFlag = StatusType.ImportSuccess;

                        string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                        string text = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFINISH");
                        string tasks = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_TASKCOUNTS");
                        // The count shown is ImportTaskCount, not BarCurrentValue. It is reset to
                        // zero on the UI thread once the message is shown.
                        string msg = string.Format("{0} {1} {2}\r\n", text, ImportTaskCount.ToString(), tasks);
                        // When tasks were skipped, their IDs are listed under the success line,
                        // followed by the "not executed" hint.
                        string msgOKandNot = string.Format("{0}\r\n{1}{2}", msg, UnexecuteTask, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILNOTEXECUTED"));
                        if (!string.IsNullOrEmpty(UnexecuteTask))
                        {
                            DispatcherInvoke(new Action(() =>
                            {
                                ACalMessageBox.ShowInfo(info, msgOKandNot);
                                ImportTaskCount = 0;
                            }));
                        }
                        else
                        {
                            DispatcherInvoke(new Action(() =>
                            {
                                ACalMessageBox.ShowInfo(info, msg);
                                ImportTaskCount = 0;
                            }));
                        }
                    }
                    else
                    {
                        // No record number came back, so the run counts as failed. If tasks were
                        // skipped, the message lists them; otherwise it gives a general failure
                        // text.
                        StatusFlag = StatusType.ImportFailed;
                        string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");

                        if (!string.IsNullOrEmpty(UnexecuteTask))
                        {
                            string msg = string.Format("{0}{1}", UnexecuteTask, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILNOTEXECUTED"));
                            DispatcherInvoke(new Action(() =>
                            {
                                ACalMessageBox.ShowInfo(info, msg);
                            }));
                        }
                        else
                        {
                            string msg = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                            DispatcherInvoke(new Action(() =>
                            {
                                ACalMessageBox.ShowInfo(info, msg);
                            }));
                        }
                    }
                });
                // As a background thread, it does not keep the process alive if the application
                // exits during an import.
                thread.IsBackground = true;
                thread.Start();
            }
        }

        #endregion Methods

        /// <summary>
        /// Converts through the float's string form, so the double gets the short decimal text
        /// instead of the float's binary value. Example: 0.1f becomes "0.1" and then 0.1, while a
        /// direct cast gives about 0.10000000149. Both steps use the current culture. If parsing
        /// fails, the method returns NaN.
        /// </summary>
        private double floatToDouble(float f)
        {
            double a = double.NaN, value = double.NaN;
            if (double.TryParse(f.ToString(), out a))
            {
                value = a;
            }
            return value;
        }
    }
}
