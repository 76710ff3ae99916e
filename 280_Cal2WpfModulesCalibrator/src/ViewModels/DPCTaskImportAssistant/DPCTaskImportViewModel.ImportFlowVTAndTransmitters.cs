/*
 * Imports scanned Task22X calibration tasks into CalibrationRecord objects and saves them for the
 * data center. Each import method fills the record through a setup helper and turns the task's
 * as-found and as-left readings into set-point data. It then drops phases according to the task
 * state and runs Calculate on each phase that remains. Finally it saves the record and, on
 * success, appends the record number to the caller's recordNos and increments ImportTaskCount. Any
 * failure is caught, shown in a message box and logged, so the caller can go on with the next
 * task.
 */
using System;
using System.Windows;
using System.Linq;
using System.Text;

using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.Util;
using Cal2.Device.Interfaces;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

using System.Collections.ObjectModel;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Device.Base;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.DataAccess.DataClass;
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        public DPCTaskImportViewModel()
        {
        }

        #region 导入相关方法
        /// <summary>
        ///  导入流量累积器数据到档案
        /// </summary>
        public void ImportP_FlowVT(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            // The whole import sits inside one try, so any failure skips the save and leaves
            // recordNos and ImportTaskCount unchanged. Failures include a missing reading, a
            // test-data object of another type, or a failing calculation. recordNos is passed by
            // ref so that the caller collects record numbers across several tasks.
            try
            {
                // Reassigning the parameter only changes the local reference. The rest of the
                // method works on the record that SetFlowVTUUTInfo returns, and the caller's own
                // variable is not reassigned.
                calibrationRecord = this.SetFlowVTUUTInfo(calibrationRecord, scanedTask);
                //校验检定点
                bool isCalibratedAsFound = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                // The two flags are independent, so a task can carry readings for as-found,
                // as-left, both or neither; a phase without readings keeps whatever
                // SourceProcessData it already had.
                bool isCalibratedAsLeft = scanedTask.TaskCalInfo.IsCalibratedAsLeft;
                if (isCalibratedAsFound)

                {
                    // Exactly three cycles are built, and every cycle uses the first calibration
                    // point TaskCalPointList[0]. UpProcessOutputPointList must therefore hold at
                    // least three as-found readings, or indexing throws into the catch and nothing
                    // is saved.
                    int cycle = 3;
                    // Each cycle becomes its own set-point entry holding one single-cycle data
                    // point, so the list ends with three entries numbered 1, 2 and 3.
                    ObservableCollection<FLOWVolumeTotalizers_SetPointData> processList = new ObservableCollection<FLOWVolumeTotalizers_SetPointData>();
                    for (int i = 0; i < cycle; i++)
                    {
                        FLOWVolumeTotalizers_SetPointData setPointData = new FLOWVolumeTotalizers_SetPointData(calibrationRecord.AsFoundData);
                        setPointData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[0];
                        setPointData.SequenceNumber = i + 1;
                        // The data point is bound to the set point's TestData, while the set point
                        // itself is bound to AsFoundData of this record.
                        FLOWVolumeTotalizers_SingleCyclePointData dataPoint = new FLOWVolumeTotalizers_SingleCyclePointData(setPointData.TestData);
                        dataPoint.SequenceNumber = i + 1;
                        dataPoint.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[0];
                        // The reference value is the same for all three cycles and only the UUT
                        // reading changes per cycle. For example, with UUTOutputMax 100 and
                        // readings 99.8, 100.1 and 100.0, each cycle compares its reading against
                        // 100.
                        dataPoint.AscRefValue = (double)scanedTask.TaskCalInfo.UUTOutputMax;
                        // The string forms are rounded separately: the reference value uses
                        // ReferenceDecimalDigits and the UUT value uses UUTDecimalDigits of the
                        // as-found test data.
                        dataPoint.AscRefValueStr = DecimalDigitsRound.Round(dataPoint.AscRefValue, calibrationRecord.AsFoundData.ReferenceDecimalDigits);
                        dataPoint.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                        dataPoint.AscUUTValueStr = DecimalDigitsRound.Round(dataPoint.AscUUTValue, calibrationRecord.AsFoundData.UUTDecimalDigits);
                        setPointData.SetPointDataList.Add(dataPoint);
                        processList.Add(setPointData);
                    }
                    ((calibrationRecord.AsFoundData) as Process_FLOW_VolumeTotalizers_TestData).SourceProcessData = new ObservableCollection<FLOWVolumeTotalizers_SetPointData>();
                    ((calibrationRecord.AsFoundData) as Process_FLOW_VolumeTotalizers_TestData).SourceProcessData = processList;
                }
                // The SourceProcessData assignments go through an as cast. A test data object of
                // another type yields null, and setting the property then throws into the catch.
                if (isCalibratedAsLeft)
                {
                    // Mirrors the as-found block, but reads CalDataAsLeft and takes rounding
                    // digits and ownership from AsLeftData.
                    int cycle = 3;
                    ObservableCollection<FLOWVolumeTotalizers_SetPointData> processList = new ObservableCollection<FLOWVolumeTotalizers_SetPointData>();
                    for (int i = 0; i < cycle; i++)
                    {
                        FLOWVolumeTotalizers_SetPointData setPointData = new FLOWVolumeTotalizers_SetPointData(calibrationRecord.AsLeftData);
                        setPointData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[0];
                        setPointData.SequenceNumber = i + 1;
                        FLOWVolumeTotalizers_SingleCyclePointData dataPoint = new FLOWVolumeTotalizers_SingleCyclePointData(setPointData.TestData);
                        dataPoint.SequenceNumber = i + 1;
                        dataPoint.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[0];
                        dataPoint.AscRefValue = (double)scanedTask.TaskCalInfo.UUTOutputMax;
                        dataPoint.AscRefValueStr = DecimalDigitsRound.Round(dataPoint.AscRefValue, calibrationRecord.AsLeftData.ReferenceDecimalDigits);
                        dataPoint.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                        dataPoint.AscUUTValueStr = DecimalDigitsRound.Round(dataPoint.AscUUTValue, calibrationRecord.AsLeftData.UUTDecimalDigits);
                        setPointData.SetPointDataList.Add(dataPoint);
                        processList.Add(setPointData);
                    }
                    ((calibrationRecord.AsLeftData) as Process_FLOW_VolumeTotalizers_TestData).SourceProcessData = new ObservableCollection<FLOWVolumeTotalizers_SetPointData>();
                    ((calibrationRecord.AsLeftData) as Process_FLOW_VolumeTotalizers_TestData).SourceProcessData = processList;
                }
                // Decides which phases survive to calculation and save. An AsFound task drops
                // AsLeftData even if as-left readings were imported above. An AsLeft task keeps
                // AsLeftData in calibration mode or for non-JJG standards. Otherwise (verification
                // mode under JJG) it drops AsLeftData and keeps AsFoundData when as-found readings
                // were imported; if they were not, it keeps AsLeftData instead.
                switch (scanedTask.CalState)
                {
                    case ExcuteState.AsFound: calibrationRecord.AsLeftData = null;
                        break;
                    case ExcuteState.AsLeft:
                        if (GlobalParam.Instance.IsCalibrationMode || (calibrationRecord.UUTConfiguration.StandardType != MetrologyBase.IndustryStandardType.JJG))
                        { calibrationRecord.AsFoundData = null; }
                        else if (isCalibratedAsFound)
                        { calibrationRecord.AsLeftData = null; }
                        else
                        { calibrationRecord.AsFoundData = null; }
                        break;
                    // With both phases recorded, both are kept except in verification mode under a
                    // JJG standard, where only the as-found phase is calculated and saved. A state
                    // matching no case leaves both phases as imported.
                    case ExcuteState.AsFoundAndAsLeft:
                        if (!GlobalParam.Instance.IsCalibrationMode && (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG))
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                }
                // Calculate runs after UUTInfo is copied onto the test data, and the phase's
                // TestResult becomes the record's result.
                if (calibrationRecord.AsFoundData != null)
                {
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }
                // This block runs after the as-found one, so when both phases survive the record's
                // CalibrationResult ends up as the as-left result.
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }
                // Only a true return counts as an import; on false the record number is not
                // reported and the counter stays the same.
                bool isSave = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                if (isSave)
                {
                    // Entries are appended with two trailing spaces. For example, "" becomes
                    // "[R001]  " and then "[R001]  [R002]  " after a second saved task.
                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                    this.ImportTaskCount++;
                }
            }
            catch (Exception ex)
            {
                // The caption is the task's UUTID followed by the localized failure text. The box
                // is raised through DispatcherInvoke, and the exception is logged afterwards. The
                // method then returns normally.
                string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string caption = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(title, caption);
                }));
                Cal2Logger.Instance.Exception(ex);
            }
        }
        /// <summary>
        /// 配置任务档案信息
        /// </summary>
        /// <param name="scanedTask"></param>
        /// <param name="calibrationRecord"></param>
        private CalibrationRecord SetPro_CommUUTInfo(CalibrationRecord calibrationRecord, Task22X scanedTask)
        {
            #region
            // Any existing UUTConfiguration is replaced by the default profile for the UUT type.
            // The profile is wrapped in one-item collections because both loaders take a
            // collection, and null is passed as the second setting argument.
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration }, null);
            // At this point the config refers to the profile's own list; if that list is not null
            // it is replaced further down by a separate copy.
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            // Only the first norm supplies the record's norm code and name, but every norm is
            // wrapped into the serializable list. With no norms these fields are left as they
            // were.
            if ((calibrationRecord.UUTConfiguration.IndustryNorms != null) && (calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0))
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (IndustryNorm norm in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm data = new SerializableIndustryNorm(norm);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(data);
                }
            }
            // SetRecordNo runs first. Only an empty result falls back to RecordNoPrefix plus the
            // task's UUT name, so a prefix "DC-" and name "TT-3" would give "DC-TT-3".
            this.SetRecordNo(calibrationRecord);
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = this.RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;

            // The calibration date comes from the task's update time rather than the import time;
            // only UploadDate below is set to the current time.
            DateTime data1 = this.GetDatetime(scanedTask.TaskUpdateTime);
            calibrationRecord.CalibrationInfo.CalibrationDate = data1;
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            // The interval is looked up for this UUT; when no definition is found,
            // CalIntervalValue and CalIntervalDateType keep their previous values.
            var CalibratingPeriodDefinitionModel = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
            if (CalibratingPeriodDefinitionModel != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = CalibratingPeriodDefinitionModel.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = CalibratingPeriodDefinitionModel.DateType.ID;
            }
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date is left unset if CalIntervalValue is still null because no period
            // definition was found and none was preset.
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate,
                calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // Environment info is loaded before humidity and temperature are set, so the task's
            // values overwrite whatever was loaded for those two fields. Swapping the order would
            // lose them.
            GlobalDAO.GetEnvironmentInfo(calibrationRecord.CalibrationInfo);
            calibrationRecord.CalibrationInfo.Humidity = scanedTask.TaskCalInfo.TaskHumidity.ToString();
            calibrationRecord.CalibrationInfo.Temperature = scanedTask.TaskCalInfo.TaskTemperature.ToString();
            // The operator from the task becomes the verifier; an empty operator is replaced by
            // the logged-in user further down.
            calibrationRecord.CalibrationInfo.Verifier = scanedTask.TaskCalInfo.TaskOperator;

            calibrationRecord.CalibrationInfo.UploadDate = DateTime.Now;
            if (calibrationRecord.UUTConfiguration.CalibrationItemList != null)
            {
                // The ObservableCollection constructor copies the items into a new collection, so
                // adding or removing items on the record does not change the profile's list.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(calibrationRecord.UUTConfiguration.CalibrationItemList);
            }
            #endregion
            // The test configuration is linked back to this single record and single UUT object,
            // with the data center as its call entry.
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            calibrationRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { calibrationRecord };
            calibrationRecord.TestConfiguration.Configuration = calibrationRecord.UUTConfiguration;
            calibrationRecord.TestConfiguration.UUTType = calibrationRecord.UUTConfiguration.CurrentUUTType;
            calibrationRecord.TestConfiguration.CallEntry = DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            calibrationRecord.TestConfiguration.UUTObjects = new ObservableCollection<DomainModel.Calibration.UUTInfo.UUTBaseInfo> { calibrationRecord.UUTInfo };
            // This fallback runs after the task operator was copied, so it only applies when the
            // task gave no operator.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.Verifier))
            {
                calibrationRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
            }
            // A UUT without a name is named after the task's UUTID.
            if (string.IsNullOrEmpty(calibrationRecord.UUTInfo.UUTName))
            {
                calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTID;
            }
            // The same record instance passed in is returned, now filled.
            return calibrationRecord;
        }
        /// <summary>
        /// 导出APC2数据到档案
        /// </summary>
        public void ImportP_Transmitters(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos, bool isTC)
        {
            // Follows the same flow as the flow totalizer import, but the number of points depends
            // on the task. Each point carries ascending and descending readings, and there is no
            // three-cycle layout.
            try
            {
                // isTC is used only by the setup helper; the point conversion below does not
                // depend on it.
                calibrationRecord = this.SetPro_TransmittersUUTInfo(calibrationRecord, scanedTask, isTC);
                //校验检定点
                bool isCalibratedAsFound = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                bool isCalibratedAsLeft = scanedTask.TaskCalInfo.IsCalibratedAsLeft;
                // calPointInfo is overwritten on every iteration; each set point gets its own new
                // instance.
                CalibrationPointInfo calPointInfo = null;

                if (isCalibratedAsFound)
                {
                    // The loop count comes from GetBNoNaNCount for the as-found side.
                    // TaskCalPointList and all four as-found reading lists must hold at least that
                    // many entries, or indexing throws into the catch.
                    int count = GetBNoNaNCount(scanedTask, true);
                    ObservableCollection<Pro_SetPointData_Base> processList = new ObservableCollection<Pro_SetPointData_Base>();
                    for (int i = 0; i < count; i++)
                    {
                        // Pairs the i-th calibration point with the task's input unit for this set
                        // point.
                        calPointInfo = new CalibrationPointInfo(scanedTask.TaskCalInfo.TaskCalPointList[i], scanedTask.TaskCalInfo.UUTInputUnit);
                        Pro_Transmitters_SetPointData setPointData = new Pro_Transmitters_SetPointData(calibrationRecord.AsFoundData, calPointInfo);
                        setPointData.SequenceNumber = i + 1;
                        setPointData.UUTRefValue = (double)scanedTask.TaskCalInfo.TaskCalPointList[i];
                        Pro_Transmitters_SingleCyclePointData dataPoint = new Pro_Transmitters_SingleCyclePointData(calibrationRecord.AsFoundData);
                        dataPoint.SequenceNumber = i + 1;
                        dataPoint.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[i];
                        // Input lists feed the reference values and output lists feed the UUT
                        // values. For example, up input 4.00, up output 4.02, down input 4.00 and
                        // down output 3.99 become Asc 4.00/4.02 and Desc 4.00/3.99.
                        dataPoint.AscRefValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessInputPointList[i];
                        dataPoint.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                        dataPoint.DescRefValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessInputPointList[i];
                        dataPoint.DescUUTValue = (double)scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                        setPointData.SetPointDataList.Add(dataPoint);
                        processList.Add(setPointData);
                    }
                    ((calibrationRecord.AsFoundData) as Pro_Transmitter_TestData).SourceProcessData = new ObservableCollection<Pro_SetPointData_Base>();
                    ((calibrationRecord.AsFoundData) as Pro_Transmitter_TestData).SourceProcessData = processList;
                }
                // Mirrors the as-found block with the as-left flag passed as false and the as-left
                // reading lists; here SetPoint is also written on the set-point data.
                if (isCalibratedAsLeft)
                {
                    ObservableCollection<Pro_SetPointData_Base> processList = new ObservableCollection<Pro_SetPointData_Base>();
                    int count1 = GetBNoNaNCount(scanedTask, false);
                    for (int i = 0; i < count1; i++)
                    {
                        calPointInfo = new CalibrationPointInfo(scanedTask.TaskCalInfo.TaskCalPointList[i], scanedTask.TaskCalInfo.UUTInputUnit);
                        Pro_Transmitters_SetPointData setPointData = new Pro_Transmitters_SetPointData(calibrationRecord.AsLeftData, calPointInfo);
                        setPointData.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[i];
                        setPointData.SequenceNumber = i + 1;
                        setPointData.UUTRefValue = (double)scanedTask.TaskCalInfo.TaskCalPointList[i];
                        Pro_Transmitters_SingleCyclePointData dataPoint = new Pro_Transmitters_SingleCyclePointData(calibrationRecord.AsLeftData);
                        dataPoint.SequenceNumber = i + 1;
                        dataPoint.SetPoint = (double)scanedTask.TaskCalInfo.TaskCalPointList[i];
                        dataPoint.AscRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessInputPointList[i];
                        dataPoint.AscUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                        dataPoint.DescRefValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessInputPointList[i];
                        dataPoint.DescUUTValue = (double)scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                        setPointData.SetPointDataList.Add(dataPoint);
                        processList.Add(setPointData);
                    }
                    ((calibrationRecord.AsLeftData) as Pro_Transmitter_TestData).SourceProcessData = new ObservableCollection<Pro_SetPointData_Base>();
                    ((calibrationRecord.AsLeftData) as Pro_Transmitter_TestData).SourceProcessData = processList;
                }
                // Unlike the flow import, this choice does not depend on mode or standard. An
                // as-found task drops AsLeftData and an as-left task drops AsFoundData. Any other
                // state keeps both phases, and the as-left result then becomes the record's
                // result.
                switch (scanedTask.CalState)
                {
                    case ExcuteState.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case ExcuteState.AsLeft:
                        calibrationRecord.AsFoundData = null;
                        break;
                }
                // Each remaining phase gets UUTInfo before Calculate, and its TestResult is
                // written to the record in as-found then as-left order.
                if (calibrationRecord.AsFoundData != null)
                {
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }
                // As in the flow import, only a successful save reports the record number and
                // increments ImportTaskCount.
                bool isSave = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                if (isSave)
                {
                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                    this.ImportTaskCount++;
                }
            }
            catch (Exception ex)
            {
                // Reports the failing task by UUTID with the localized text, then logs the
                // exception; the caller continues with the next task.
                string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string caption = string.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(title, caption);
                }));
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion
    }
}
