/*
 * Drives the task detail and the texts of the DPC task import screen. Selecting a scanned task
 * fills a localized summary, rebuilds the allowed input and output lists for the task's category
 * from DeviceConfigForPitTest, and writes the chosen input and output back into the task. The view
 * model keeps one subscription to the selected task's PropertyChanged, held in the scanedTask
 * field, so a change of that task's UUTTypeName reruns the selection logic. LanguageChanged
 * refreshes the localized texts and rebuilds ClassInfos from IDToSubTypeConverter, while
 * InitialTable builds the count text from the CalState of each scanned task. The Convert helpers
 * turn input and output numbers into display names, falling back to "N/A" or a default entry.
 */
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Selbera.Comm.Data.DPC;
using Selbera.Comm.Devices.DPC2;
using System.Reflection;
using Selbera.Comm.Common;
using System.Windows;
using Cal2.Wpf.Business.Base;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 任务管理

        /// <summary>
        /// The task whose PropertyChanged is currently subscribed. It is kept apart from ScanedTask
        /// so the old subscription can be removed when the selection moves.
        /// </summary>
        Task22X scanedTask;

        /// <summary>
        /// 显示选中的任务信息
        /// </summary>
        private void ScanedTaskChanged()
        {
            // With no scanned tasks the summary text is cleared. A null ScanedTask with a
            // non-empty list leaves everything as it was.
            if (ScanedTaskList.Count == 0)
            {
                BGT_SelectedTask = null;
                return;
            }

            if (ScanedTask == null)
                return;

            // Detach from the previous task before attaching to the new one, so only the selected
            // task's UUTTypeName edits rerun this method. Selecting the same task again still
            // leaves exactly one handler.
            if (scanedTask != null)
            {
                scanedTask.PropertyChanged -= scanedTask_PropertyChanged;
            }

            scanedTask = ScanedTask;
            scanedTask.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(scanedTask_PropertyChanged);

            SelectedTaskID = scanedTask.TaskCalInfo.TaskID;

            // Fills the localized template with eight values, placeholders 0 to 7: name, serial
            // number, task ID and calibration start, then the input number and its
            // engineering-unit name, then the output number and its name.
            BGT_SelectedTask = string.Format(
                ResxCalCalibratorUUT.LANG_CALIBRATOR_STRING,
                ScanedTask.TaskCalInfo.UUTName,
                ScanedTask.TaskCalInfo.UUT1SerialNumber,
                ScanedTask.TaskCalInfo.TaskID,
                ScanedTask.TaskCalInfo.CalibrationStart,
                ScanedTask.TaskCalInfo.UUTInputAppNumber.ToString(),
                ConvertTheDPCTaskRangeEngineeringUnit(ScanedTask.TaskCalInfo.UUTInputAppNumber),
                ScanedTask.TaskCalInfo.UUTOutputAppNumber.ToString(),
            ConvertTheDPCTaskRangeEngineeringUnit(ScanedTask.TaskCalInfo.UUTOutputAppNumber));

            // 设置Input和Output的值

            // 先刷新input列表
            ScanedUUTCategaryTransferFunc = DeviceConfigForPitTest.UPCPIFunctionInfos[scanedTask.TaskCalInfo.UUTCategoryID].UUTTransferType_Opt;
            // ShowUUTRange is turned off while the input list is replaced and turned back on
            // afterwards, so anything bound to it sees a false-then-true change around the new
            // list.
            ShowUUTRange = false;
            //Input列表排除掉source
            ScanedUUTCategaryInputList = DeviceConfigForPitTest.DPCReceiverInfoNoSource[scanedTask.TaskCalInfo.UUTCategoryID].Where(sourceInfo => sourceInfo.SourceConfigID != (int)ComR200UUTTypes.DPC_Source).Select(sourceInfo => sourceInfo.SourceType).ToList();
            ShowUUTRange = true;
            //显示和TI一样的可试设备类型
            ScanedUUTTypeList = ImportUUTTypeList;

            // If the task's input number is not among the allowed choices, the first choice is
            // used instead (or the default when the list is empty) and TaskError is set to 2.
            // Otherwise the task's own number is kept.
            if (ScanedUUTCategaryInputList.Where(appNumber => (int)appNumber == (int)scanedTask.TaskCalInfo.UUTInputAppNumber).Count() == 0)
            {
                ScanedUUTCategaryInput = ScanedUUTCategaryInputList.FirstOrDefault();

                TaskError = 2;
            }
            else
            {
                ScanedUUTCategaryInput = scanedTask.TaskCalInfo.UUTInputAppNumber;
            }

            // 再刷新Output列表
            ScanedUUTCategaryOutputList = DeviceConfigForPitTest.DPCReceiverInfo[scanedTask.TaskCalInfo.UUTCategoryID].Where(receiverInfo => receiverInfo.ReceiverConfigID != (int)ComR200UUTTypes.DPC_Display).Select(receiverInfo => receiverInfo.ReceiverType).ToList();
            if (ScanedUUTCategaryOutputList.Where(appNumber => (int)appNumber == (int)scanedTask.TaskCalInfo.UUTOutputAppNumber).Count() == 0)
            {
                ScanedUUTCategaryOutput = ScanedUUTCategaryOutputList.FirstOrDefault();

                TaskError = 2;
            }
            else
            {
                ScanedUUTCategaryOutput = scanedTask.TaskCalInfo.UUTOutputAppNumber;
            }

            // 设定任务中的数值
            if (ScanedUUTCategaryInput.HasValue)
                ScanedTask.TaskCalInfo.UUTInputAppNumber = ScanedUUTCategaryInput.Value;

            if (ScanedUUTCategaryOutput.HasValue)
                ScanedTask.TaskCalInfo.UUTOutputAppNumber = ScanedUUTCategaryOutput.Value;

            TaskError = null;
        }

        /// <summary>
        /// Reacts only to UUTTypeName. It resets the name to the ImportUUTTypeList entry whose
        /// UUTTypeID equals TaskCalInfo.UUTType, then reruns ScanedTaskChanged. Single throws when
        /// no entry or more than one entry matches.
        /// </summary>
        void scanedTask_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "UUTTypeName")
            {
                scanedTask.UUTTypeName = scanedTask.ImportUUTTypeList.Where(o => o.UUTTypeID == scanedTask.TaskCalInfo.UUTType).Single().Name;
                ScanedTaskChanged();
            }
        }

        /// <summary>
        /// Looks up the database UUT type whose ID equals the task's UUTType and returns null when
        /// none exists. Otherwise it returns a new instance carrying eight copied fields, with
        /// every other field left at its default.
        /// </summary>
        private Cal2.DB.DataAccess.Model.UUTType checkUutType(Task22X scanedTask)
        {
            var CalpoolUuttype = calibratorDBLib.UUTTypeRepository.FirstOrDefault(t => t.UUTTypeID == scanedTask.TaskCalInfo.UUTType);
            if (CalpoolUuttype == null)
                return null;

            Cal2.DB.DataAccess.Model.UUTType uuttype = new Cal2.DB.DataAccess.Model.UUTType();
            uuttype.UUTTypeID = CalpoolUuttype.UUTTypeID;
            uuttype.Name = CalpoolUuttype.Name;
            uuttype.PITSubTypeId = CalpoolUuttype.PITSubTypeId;
            uuttype.PressureTransferFunctionCode = CalpoolUuttype.PressureTransferFunctionCode;
            uuttype.PressureUnitCode = CalpoolUuttype.PressureUnitCode;
            uuttype.SensorType = CalpoolUuttype.SensorType;
            uuttype.WireOutputConfigID = CalpoolUuttype.WireOutputConfigID;
            uuttype.WirePowerConfigID = CalpoolUuttype.WirePowerConfigID;
            return uuttype;
        }
        #endregion 任务管理

        #region Methods

        /// <summary>
        /// Replaces GridViewHeaderItemCollection with eight unsortable headers. The order of the
        /// Add calls is the order of the collection.
        /// </summary>
        public void InitializeGridViewColumnHeaderCommonBaseData()
        {
            GridViewHeaderItemCollection = new ObservableCollection<GridViewHeader>();
            GridViewHeaderItemCollection.Add(new GridViewHeader { Header = ResxText.LANG_UUTSETTING_ENABLED, CanSort = false });
            GridViewHeaderItemCollection.Add(new GridViewHeader { Header = ResxText.LANG_CALIBRATOR_UUTTaskInfo_TaskCaseInfo_DPC, CanSort = false });
            GridViewHeaderItemCollection.Add(new GridViewHeader { Header = ResxText.LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_CALIBRATIONSTATUS, CanSort = false });
            GridViewHeaderItemCollection.Add(new GridViewHeader { Header = ResxText.LANG_CALIBRATOR_UUTTaskInfo_TaskCaseInfo_LastModifyTime, CanSort = false });
            GridViewHeaderItemCollection.Add(new GridViewHeader { Header = ResxText.LANG_CALIBRATOR_UUTTaskInfo_TaskCaseInfo_ApplicationRange, CanSort = false });
            GridViewHeaderItemCollection.Add(new GridViewHeader { Header = ResxText.LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_TRANSMISSIONSTATUS, CanSort = false });
            GridViewHeaderItemCollection.Add(new GridViewHeader { Header = ResxText.LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_EXECUTION, CanSort = false });
            GridViewHeaderItemCollection.Add(new GridViewHeader { Header = ResxText.LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_VERIFICATIONRESULT, CanSort = false });
        }
        /// <summary>
        /// Filled by MEF composition with the shared logger instance. It stays null until the part
        /// is composed.
        /// </summary>
        [Import(RequiredCreationPolicy = CreationPolicy.Shared)]
        ILogger myLogger = null;
        #endregion Methods
    }

    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 设定文本
        /// <summary>
        /// Refreshes the localized texts of the screen. ClassInfos is cleared and rebuilt with one
        /// DeviceTaskType per dictionary entry, each with TaskCounts set to -1.
        /// </summary>
        public void LanguageChanged()
        {
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DPCTITLE");
            TaskPosition = LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DPCTASKLOCATION");
            AssemblyInfo();
            // _deviceCounter must be a valid index into _deviceID.
            CurDevice = LanguageHelper.Instance.GetString("LANGUAGE_CLDBASE_CONN_DIALOG_CURRENTDEVICE") + _deviceID[_deviceCounter].ToString();

            ClassInfos.Clear();

            // Names come from IDToSubTypeConverter.UUTTypeDictionary, which is filled once on
            // first access. They therefore stay in the language active at that time, while Title
            // and the other texts follow the current language. An entry whose name equals the
            // localized unknown text is skipped.
            foreach (int enumItem in IDToSubTypeConverter.UUTTypeDictionary.Keys)
            {
                String name = IDToSubTypeConverter.UUTTypeDictionary[enumItem];
                if (name.Equals(LanguageHelper.Instance.GetString("LANG_UUT_STRING_UNKNOWN")))
                {
                    continue;
                }

                DeviceTaskType dt = new DeviceTaskType();
                dt.ScanedUUTClass = enumItem;

                dt.ScanedUUTClassName = IDToSubTypeConverter.UUTTypeDictionary[enumItem];
                dt.TaskCounts = -1;

                ClassInfos.Add(dt);
            }
        }

        /// <summary>
        /// Counts the scanned tasks by CalState. Unknown, Fail and Succeed each have a counter, and
        /// any other state only adds to Counts. For example, five tasks with two Unknown, one Fail
        /// and two Succeed give Counts 5 and UnStartCounts 2.
        /// </summary>
        public void InitialTable()
        {
            int Counts = 0;
            int FailCounts = 0;
            int UnStartCounts = 0;
            int SuccCounts = 0;
            for (int count = 0; count < ScanedTaskList.Count; count++)
            {
                Counts++;
                switch (ScanedTaskList[count].CalState)
                {
                    case ExcuteState.Unknown:
                        UnStartCounts++;
                        break;
                    case ExcuteState.Fail:
                        FailCounts++;
                        break;
                    case ExcuteState.Succeed:
                        SuccCounts++;
                        break;
                }
            }
            GridViewItemCountText = Counts.ToString();
            // The displayed text joins the total, UnFinishCounts and UnStartCounts with three
            // localized pieces.
            GridViewItemCountText = Counts.ToString() + LanguageHelper.Instance.GetString("LANG_PI_TASK_HAVEBEFINISHED") + UnFinishCounts.ToString() + LanguageHelper.Instance.GetString("LANG_PI_TASK_FINISHED")
                                    + UnStartCounts.ToString() + LanguageHelper.Instance.GetString("LANG_PI_TASK_NOTFINISHED");
        }


        /// <summary>
        /// 这个界面对任务重新加载一个初始化的名字，因为每次重新检测之后Guage的改成机型名字需要一种原始的方式加查看
        /// </summary>
        private void LoadOriginalUUTTypeNameInScanedTaskList()
        {
            // Each task gets back the name of the ImportUUTTypeList entry that matches its
            // TaskCalInfo.UUTType. Single throws when no entry or several entries match, which
            // stops the loop at that task.
            for (int count = 0; count < ScanedTaskList.Count; count++)
            {
                ScanedTaskList[count].UUTTypeName = ScanedTaskList[count].ImportUUTTypeList.Where(o => o.UUTTypeID == ScanedTaskList[count].TaskCalInfo.UUTType).Single().Name;
            }
        }

        /// <summary>
        /// 将读取的数值转换成设备的名字，分2步，第一步将数字转为strring，将strring转换为设备需要的数字类型
        /// </summary>
        /// <param name="appNumber"></param>
        /// <returns></returns>
        private string ConvertTheDPCTaskRangeEngineeringUnit(AppMEANumber? appNumber)
        {
            // Flattens the transfer types of all categories and takes the Name of the one whose
            // ReceiverType equals appNumber. No match gives "N/A", more than one match makes
            // SingleOrDefault throw, and a null appNumber throws at .Value.
            return DeviceConfigForPitTest.UPCPIFunctionInfos.SelectMany(p => p.UUTTransferType_Opt).Where(transferType => transferType.ReceiverType == appNumber.Value).Select(transferType => transferType.Name).DefaultIfEmpty("N/A").SingleOrDefault();
        }

        /// <summary>
        /// 将读取的数值转换成设备的名字，分2步，第一步将数字转为strring，将strring转换为设备需要的数字类型
        /// </summary>
        /// <param name="appNumber"></param>
        /// <returns></returns>
        private string ConvertTheUUTCategaryInputGuageType(AppSourceNumber? appNumber)
        {
            // The source number is cast to AppMEANumber so it can be compared with ReceiverType.
            // Only the FunctionID of the first match is used, and it must be a key of
            // ImportTypeDictionary_Input.
            List<int> iLstGuage = DeviceConfigForPitTest.UPCPIFunctionInfos.SelectMany(p => p.UUTTransferType_Opt).Where(transferType => transferType.ReceiverType == (AppMEANumber)appNumber.Value).Select(transferType => transferType.FunctionID).ToList();
            if (iLstGuage.Count < 1)
                return "N/A";
            return IDToConverter.ImportTypeDictionary_Input[iLstGuage[0]];
        }

        /// <summary>
        /// 将读取的数值转换成设备的名字，分2步，第一步将数字转为strring，将strring转换为设备需要的数字类型
        /// </summary>
        /// <param name="appNumber"></param>
        /// <returns></returns>
        private string ConvertTheUUTCategaryOutputGuageType(AppMEANumber? appNumber)
        {
            // Scans the output dictionary for a key equal to appNumber and returns its name. A
            // null appNumber never matches.
            foreach (int iID in IDToConverter.ImportTypeDictionary_Output.Keys)
            {
                if (appNumber == (AppMEANumber)iID)
                {
                    return IDToConverter.ImportTypeDictionary_Output[iID];
                }
            }

            // Without a match, the first value the dictionary enumerates is returned. An empty
            // dictionary makes the [0] index throw.
            return IDToConverter.ImportTypeDictionary_Output.Values.ToList()[0];
        }

        /// <summary>
        /// Reads the executing assembly's name and version. The name keeps only what follows the
        /// first dot.
        /// </summary>
        private void AssemblyInfo()
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            AssemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            // With no dot, IndexOf returns -1 and Substring(0, Length) keeps the whole name. For
            // "X.Y.Z", CntNode is 1 and the result is "Y.Z".
            int CntNode = AssemblyName.IndexOf(".");
            AssemblyName = AssemblyName.Substring(CntNode + 1, AssemblyName.Length - CntNode - 1);
            AssemblyMajorVersion = version.Major;
            AssemblyMinorVersion = version.Minor;
        }
        #endregion
    }
}
