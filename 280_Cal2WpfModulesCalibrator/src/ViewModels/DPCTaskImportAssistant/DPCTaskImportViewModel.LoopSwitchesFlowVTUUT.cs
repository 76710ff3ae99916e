/*
 * Turns a scanned Task22X into a filled CalibrationRecord, either for a switch instrument or for a
 * volume flow totalizer, and counts the non-NaN values in the task's point lists. Both builders
 * follow the same order. They reset the test configuration and set the UUT info, taken from the
 * task or from the stored instrument. They then load the default UUT profile with its calibration
 * items and norms, and fill the record number, dates, interval, environment and verifier. Last,
 * they link the test configuration back to the record, build the profile points, and build the
 * as-found and as-left test data from that profile. GetSingleBNoNaNCount counts one list,
 * GetBNoNaNCount and GetSwitchCycleCount take the smallest count over several lists, and
 * SetDecimalCount rounds a float to the decimals shown in its own text. Each builder carries on
 * with the record that phaseUUTCustomer and GetUUTDetailInfo return, and returns that record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.Util;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {

        /// <summary>
        /// 压力开关检定
        /// </summary>
        private CalibrationRecord SetLoopSwitchesUUTInfo(CalibrationRecord calibrationRecord, Task22X scanedTask)
        {

            // The test configuration and its base profile are replaced on every call, so the
            // record no longer points to the configuration of an earlier import. The profile is
            // replaced once more further down by the switch profile.
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            calibrationRecord.JJGCalibrationMode = true;
            // 被检仪表
            calibrationRecord.UUTInfo = new LOOPLimitSwitchesAlarmsGaugeInfo();

            // FirstOrDefault gives null when P_uutTypeList has no entry with this ID. The UUT type
            // is then null, and the later lookups that use UUTInfo.UUTType receive null.
            calibrationRecord.UUTInfo.UUTType = this.P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 330040).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(300); //压力开关
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            // From here on the method works with the record that phaseUUTCustomer returns, not
            // necessarily the one passed in.
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
            UUT uut_temp = null;
            // When the task is not matched to a stored instrument, the device's UUT ID is kept as
            // the factory number. Otherwise the stored instrument details fill the record.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
                // All the switch fields below are set after this call, on whatever UUTInfo the
                // record holds at that point.
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref uut_temp);
            }
            // UUTInfo must still be a LOOPLimitSwitchesAlarmsGaugeInfo here. Otherwise the as cast
            // gives null and the next assignment throws a NullReferenceException.
            var pressureSwtichInfo = (calibrationRecord.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo);

            // The service condition always comes from the global default, never from the task.
            pressureSwtichInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // When the output span is zero the accuracy would divide by zero, so FullScaleAccuracy
            // is left at its default in that case. Example: an FS error of 0.5 over a range of 0
            // to 100 gives 0.5 / 100 × 100 = 0.5 percent.
            if (scanedTask.TaskCalInfo.UUTOutputMax != scanedTask.TaskCalInfo.UUTOutputMin)
            {
                pressureSwtichInfo.FullScaleAccuracy = scanedTask.TaskCalInfo.UUTFSError / (Math.Abs(scanedTask.TaskCalInfo.UUTOutputMax - scanedTask.TaskCalInfo.UUTOutputMin)) * 100;
            }
            // The resolution is one unit in the last shown decimal place. Example: 3 input
            // decimals give 1 / 10³ = 0.001.
            pressureSwtichInfo.Resolution = 1 * 1.0 / Math.Pow(10, scanedTask.TaskCalInfo.UUTInputDecimals);
            // Only the loop signal types are searched. When none has an ADT31XItemAppNumber_Loop
            // equal to the task's input app number, InputSeletedItem is set to null.
            List<ElectricSignalUnit> electricSignalTypes = ElectricSignalUnit.GetLoopSignalTypeWithoutConvertor();
            pressureSwtichInfo.InputSeletedItem = electricSignalTypes.FirstOrDefault(T => T.ADT31XItemAppNumber_Loop == scanedTask.TaskCalInfo.UUTInputAppNumber);
            // The upper and lower input values take the task's output maximum and minimum, the
            // same two values that form the accuracy span above.
            pressureSwtichInfo.InputUpValue = scanedTask.TaskCalInfo.UUTOutputMax;
            pressureSwtichInfo.InputDownValue = scanedTask.TaskCalInfo.UUTOutputMin;
            // uutconfiguration
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            // Init and then LoadCalibrationItemsSetting each get a one-item collection holding
            // this record's UUTConfiguration. Its CalibrationItemList is read only after both
            // calls.
            CalibrationItemHelper.Init(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;//校准选项的初始化
            //使用的产品执行标准
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                // The first norm supplies the code and name on the record, and every norm, the
                // first included, is wrapped as a SerializableIndustryNorm in IndustryNormList.
                // With a null or empty norm list, all three fields keep what the record already
                // had.
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<SerializableIndustryNorm>();
                foreach (IndustryNorm item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm norm = new SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(norm);
                }
            }

            // A record number from SetRecordNo takes priority. The prefix plus the UUT name is
            // used only when that number comes back empty.
            SetRecordNo(calibrationRecord);
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;
            // The task's update time becomes the calibration date, and this same date is the start
            // from which the due date is computed below.
            var datatime = GetDatetime(scanedTask.TaskUpdateTime);
            calibrationRecord.CalibrationInfo.CalibrationDate = datatime;
            // The received date is cleared to null and is not taken from the task.
            calibrationRecord.CalibrationInfo.ReceivedDate = null;

            #region CalibratingPeriodDefinition
            // When no period definition exists for this UUT info, the interval value and date type
            // stay as they were on the record.
            CalibratingPeriodDefinition calIntervalPeriodDefinition = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
            if (calIntervalPeriodDefinition != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = calIntervalPeriodDefinition.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = calIntervalPeriodDefinition.DateType.ID;
            }
            #endregion

            // The list of interval date types is loaded on every call, whether or not a period
            // definition was found.
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date is computed only when an interval was set, either by the period
            // definition above or earlier on the record.
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                    calibrationRecord.CalibrationInfo.CalibrationDate
                    , calibrationRecord.CalibrationInfo.CalIntervalValue.Value
                    , calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

            // This loads the stored environment defaults first, and the task's humidity and
            // temperature then overwrite them. The order must stay this way, or the defaults would
            // replace the device readings.
            GlobalDAO.GetEnvironmentInfo(calibrationRecord.CalibrationInfo);//没有温湿度
            calibrationRecord.CalibrationInfo.Humidity = scanedTask.TaskCalInfo.TaskHumidity.ToString();
            calibrationRecord.CalibrationInfo.Temperature = scanedTask.TaskCalInfo.TaskTemperature.ToString();
            // The operator from the task comes first. When it is empty, the logged-in user is used
            // further down.
            calibrationRecord.CalibrationInfo.Verifier = scanedTask.TaskCalInfo.TaskOperator;

            // UploadDate is the local clock time of the import, not a time carried by the task.
            calibrationRecord.CalibrationInfo.UploadDate = DateTime.Now;
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            #region before TestConfiguration
            // The test configuration refers back to this record and to its UUT info. The profile
            // and the test data built below read these links.
            calibrationRecord.TestConfiguration.CalibrationRecords = new System.Collections.ObjectModel.ObservableCollection<CalibrationRecord>() { calibrationRecord };
            calibrationRecord.TestConfiguration.Configuration = calibrationRecord.UUTConfiguration;
            // The configuration's UUT type comes from the loaded profile's CurrentUUTType, not
            // from the UUTInfo.UUTType looked up above.
            calibrationRecord.TestConfiguration.UUTType = calibrationRecord.UUTConfiguration.CurrentUUTType;
            calibrationRecord.TestConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            calibrationRecord.TestConfiguration.UUTObjects = new System.Collections.ObjectModel.ObservableCollection<UUTBaseInfo> { calibrationRecord.UUTInfo };
            // The number of points is the count of non-NaN set points. When no set point is valid,
            // the count is 0 and the profile gets no points.
            int CalPointCounts = GetSingleBNoNaNCount(scanedTask.TaskCalInfo.TaskCalPointList);
            // This value is written to the base profile, which is replaced just below. The new
            // profile carries the same count in its own initializer.
            calibrationRecord.TestConfiguration.Profile.SetPointNumber = CalPointCounts;
            #endregion
            // Points is set right after this initializer, so the profile starts with an empty
            // point collection before the loop fills it.
            calibrationRecord.TestConfiguration.Profile = new LOOPLimitSwitchesAlarmsCalibrationProfile()
            {
                SetPointNumber = CalPointCounts,
                Cycles = 1
            };
            //Points
            calibrationRecord.TestConfiguration.Profile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < CalPointCounts; i++)
            {
                Pro_SwitchCalibrationPointInfo item;
                item = new Pro_SwitchCalibrationPointInfo();
                // SequenceNumber counts from 1, while the list index counts from 0. Example: index
                // 0 gives sequence number 1.
                item.SequenceNumber = i + 1;
                // Each point takes the entry of TaskCalPointList at index i.
                item.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];//设置点*
                // Only AlwaysOpen is mapped directly. Any other device state is treated as always
                // closed.
                item.SwitchState = scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchSetState == Selbera.Comm.Data.DPC.SwitchState.Open ? SwitchSettingState.AlwaysOpen : SwitchSettingState.AlwaysClose;
                // Only HighLimit_Close maps to High. Every other trip type becomes Low.
                item.Type = scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchTripType == Selbera.Comm.Data.DPC.SwitchTripType.High ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;
                // The device does not carry the number of decimals for the deadband, so the
                // printed float text sets the rounding precision. The minimum deadband below is
                // taken as it comes, without this rounding.
                item.DeadBandMax = SetDecimalCount(scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchDeadbandMax);//无法确定切换点数值的小数位数

                item.DeadBandMin = scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchDeadbandMin;


                calibrationRecord.TestConfiguration.Profile.Points.Add(item);
            }
            #region AsFoundData AsLeftData
            // The test data is built from the final profile. Both data sets must therefore be
            // created after the profile and its points are in place.
            calibrationRecord.AsFoundData = new Process_LOOP_LimitSwitchesAlarms_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            // The as-found and as-left data share the same UUT info and profile, but each gets its
            // own new AccuracyGradesSetting.
            calibrationRecord.AsLeftData = new Process_LOOP_LimitSwitchesAlarms_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            #endregion
            #region MaterialCustomer

            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.Verifier))
            {
                calibrationRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName; //操作记录里，操作员选择当前登录用户
            }
            // When there is no UUT name, the device UUT ID is used as the name.
            if (string.IsNullOrEmpty(calibrationRecord.UUTInfo.UUTName))
            {
                calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTID;//ADT250_2015/04/22 
            }
            #endregion
            return calibrationRecord;
        }

        /// <summary>
        /// 体积流量计检定/流量积算仪表
        /// </summary>
        private CalibrationRecord SetFlowVTUUTInfo(CalibrationRecord calibrationRecord, Task22X scanedTask)
        {

            // Same order of steps as the switch builder, but with flow totalizer UUT info and a
            // flow profile whose points are not read from the task's set point list.
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            calibrationRecord.JJGCalibrationMode = true;
            calibrationRecord.UUTInfo = new FLOWVolumeTotalizersGaugeInfo();
            FLOWVolumeTotalizersGaugeInfo flowInfo = calibrationRecord.UUTInfo as FLOWVolumeTotalizersGaugeInfo;
            // As in the switch builder, an ID that is missing from P_uutTypeList leaves the UUT
            // type null.
            calibrationRecord.UUTInfo.UUTType = this.P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 320030).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(300); //智能过程仪表
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
            UUT uut_temp = null;
            // An unmatched task keeps its UUT ID as the factory number, and a matched task is
            // filled from the stored instrument.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref uut_temp);
            }
            // UUTInfo must still be a FLOWVolumeTotalizersGaugeInfo after GetUUTDetailInfo.
            // Otherwise uut is null and the next line throws.
            var uut = (calibrationRecord.UUTInfo as FLOWVolumeTotalizersGaugeInfo);

            uut.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // The resolution comes from the output decimals here, whereas the switch record uses
            // the input decimals. Example: 2 gives 0.01.
            uut.Resolution = 1 * 1.0 / Math.Pow(10, scanedTask.TaskCalInfo.UUTOutputDecimals);
            // The unit name is compared without regard to case. When no item matches,
            // OutputSeletedItem is set to null.
            uut.OutputSeletedItem = ItemClass.FLOW_VOLUME_TOTALIZERS_OUTPUT_ITEM.Where(t => t.Name.ToUpper().Equals(scanedTask.TaskCalInfo.TaskSpecialParameter.Special_FlowParam.FlowCustomUnit.ToUpper())).FirstOrDefault();
            // K is rounded to 2 decimal places. Example: 1.23456 becomes 1.23.
            uut.KParam = Math.Round(scanedTask.TaskCalInfo.TaskSpecialParameter.Special_FlowParam.FlowK, 2);
            // The pulse frequency is stored as the device gives it, without the rounding applied
            // to K.
            uut.PulseFrequency = scanedTask.TaskCalInfo.TaskSpecialParameter.Special_FlowParam.FlowPulse;
            // The output maximum is widened to double and becomes the total flow. No span is
            // formed here, so the zero-span case of the switch builder does not arise.
            uut.TotalFlow = (double)scanedTask.TaskCalInfo.UUTOutputMax;

            // uutconfiguration
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            // As in the switch builder, both calls get a one-item collection holding this
            // UUTConfiguration before its item list is copied to the record.
            CalibrationItemHelper.Init(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;//校准选项的初始化
            //使用的产品执行标准
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                // The first norm gives the code and name, and all norms go into IndustryNormList.
                // A null or empty norm list leaves these fields untouched.
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<SerializableIndustryNorm>();
                foreach (IndustryNorm item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm norm = new SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(norm);
                }
            }

            // A record number from SetRecordNo takes priority, and the prefix plus the UUT name is
            // only the fallback for an empty one.
            SetRecordNo(calibrationRecord);
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;
            // The task's update time is the calibration date and also the start date for the due
            // date below.
            var datatime = GetDatetime(scanedTask.TaskUpdateTime);
            calibrationRecord.CalibrationInfo.CalibrationDate = datatime;
            calibrationRecord.CalibrationInfo.ReceivedDate = null;

            #region CalibratingPeriodDefinition
            // A missing period definition leaves the interval value and date type as the record
            // already had them.
            CalibratingPeriodDefinition calIntervalPeriodDefinition = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
            if (calIntervalPeriodDefinition != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = calIntervalPeriodDefinition.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = calIntervalPeriodDefinition.DateType.ID;
            }
            #endregion

            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date is set only when an interval value exists, from the period definition
            // or from earlier on the record.
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                    calibrationRecord.CalibrationInfo.CalibrationDate
                    , calibrationRecord.CalibrationInfo.CalIntervalValue.Value
                    , calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

            // The stored environment defaults are loaded first, so the task's humidity and
            // temperature on the next two lines overwrite them. Swapping the order would lose the
            // device readings.
            GlobalDAO.GetEnvironmentInfo(calibrationRecord.CalibrationInfo);//没有温湿度
            calibrationRecord.CalibrationInfo.Humidity = scanedTask.TaskCalInfo.TaskHumidity.ToString();
            calibrationRecord.CalibrationInfo.Temperature = scanedTask.TaskCalInfo.TaskTemperature.ToString();
            // An empty operator is replaced by the logged-in user's name near the end of the
            // method.
            calibrationRecord.CalibrationInfo.Verifier = scanedTask.TaskCalInfo.TaskOperator;

            calibrationRecord.CalibrationInfo.UploadDate = DateTime.Now;
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            #region before TestConfiguration
            // The configuration must refer back to this record and its UUT info before the profile
            // and the test data are built.
            calibrationRecord.TestConfiguration.CalibrationRecords = new System.Collections.ObjectModel.ObservableCollection<CalibrationRecord>() { calibrationRecord };
            calibrationRecord.TestConfiguration.Configuration = calibrationRecord.UUTConfiguration;
            calibrationRecord.TestConfiguration.UUTType = calibrationRecord.UUTConfiguration.CurrentUUTType;
            calibrationRecord.TestConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            calibrationRecord.TestConfiguration.UUTObjects = new System.Collections.ObjectModel.ObservableCollection<UUTBaseInfo> { calibrationRecord.UUTInfo };
            #endregion
            // Unlike the switch profile, this one also takes a UUTConfiguration from a second
            // GetDefaultUUTProfile call. Its point count comes from the as-found up output list,
            // not from the set point list. Example: an up output list [1.0, 2.0, NaN] gives
            // SetPointNumber 2.
            calibrationRecord.TestConfiguration.Profile = new FLOWVolumeTotalizersCalibrationProfile()
            {
                UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType),

                SetPointNumber = GetSingleBNoNaNCount(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList),
                Cycles = 1,
                Points = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>(),
            };
            // The loop bound is read back from the profile, so it equals the count set in the
            // initializer. Every point gets the same set point, the PulseValue of the UUT info,
            // with unit Hz. Only the number of points depends on the task.
            for (int i = 0; i < calibrationRecord.TestConfiguration.Profile.SetPointNumber; i++)
            {
                calibrationRecord.TestConfiguration.Profile.Points.Add(new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo()
                {
                    SetPoint = uut.PulseValue,
                    Unit = "Hz",
                });
            }
            #region AsFoundData AsLeftData
            // Both data sets are built only after the profile has its points, because they are
            // created from that profile.
            calibrationRecord.AsFoundData = new Process_FLOW_VolumeTotalizers_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            calibrationRecord.AsLeftData = new Process_FLOW_VolumeTotalizers_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            #endregion
            #region MaterialCustomer

            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.Verifier))
            {
                calibrationRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName; //操作记录里，操作员选择当前登录用户
            }
            // A null or empty UUT name falls back to the device UUT ID.
            if (string.IsNullOrEmpty(calibrationRecord.UUTInfo.UUTName))
            {
                calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTID;//ADT250_2015/04/22
            }
            #endregion
            return calibrationRecord;
        }

        /// <summary>
        /// Gives the smallest non-NaN count over the set point list and the process point lists.
        /// Null checks both as-found and as-left (nine lists), true checks only as-found and false
        /// only as-left (five lists each). The set point list is always included, so the counts are
        /// never empty and Min has values. Example: with true, counts 5, 5, 4, 5 and 3 give 3.
        /// Every list must be non-null.
        /// </summary>
        private int GetBNoNaNCount(Task22X T, bool? IsAsFound)
        {
            List<int> list = new List<int>();
            if (IsAsFound == null)
            {
                list.Add(GetSingleBNoNaNCount(T.TaskCalInfo.TaskCalPointList));

                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsFound.UpProcessInputPointList));
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsFound.UpProcessOutputPointList));
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsFound.DownProcessInputPointList));
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsFound.DownProcessOutputPointList));

                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsLeft.UpProcessInputPointList));
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsLeft.UpProcessOutputPointList));
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsLeft.DownProcessInputPointList));
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsLeft.DownProcessOutputPointList));
            }
            else if ((bool)IsAsFound)
            {
                list.Add(GetSingleBNoNaNCount(T.TaskCalInfo.TaskCalPointList));

                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsFound.UpProcessInputPointList));
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsFound.UpProcessOutputPointList));
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsFound.DownProcessInputPointList));
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsFound.DownProcessOutputPointList));
            }
            else
            {
                list.Add(GetSingleBNoNaNCount(T.TaskCalInfo.TaskCalPointList));

                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsLeft.UpProcessInputPointList));
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsLeft.UpProcessOutputPointList));
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsLeft.DownProcessInputPointList));
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsLeft.DownProcessOutputPointList));
            }
            // A single chosen list that is empty or all NaN makes the result 0.
            return list.Min();
        }

        /// <summary>
        /// Same choice by IsAsFound as GetBNoNaNCount, but only over the up and down output lists,
        /// without the set point or input lists. Null gives four counts, while true or false gives
        /// two. Example: with true, an as-found up output with 3 values and a down output with 2
        /// values give 2.
        /// </summary>
        private int GetSwitchCycleCount(Task22X T, bool? IsAsFound)
        {
            List<int> list = new List<int>();
            if (IsAsFound == null)
            {
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsFound.UpProcessOutputPointList));
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsFound.DownProcessOutputPointList));

                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsLeft.UpProcessOutputPointList));
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsLeft.DownProcessOutputPointList));
            }
            else if ((bool)IsAsFound)
            {
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsFound.UpProcessOutputPointList));
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsFound.DownProcessOutputPointList));
            }
            else
            {
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsLeft.UpProcessOutputPointList));
                list.Add(GetSingleBNoNaNCount(T.TaskCalData.CalDataAsLeft.DownProcessOutputPointList));
            }
            // The result is 0 when any chosen output list is empty or all NaN.
            return list.Min();
        }

        /// <summary>
        /// Counts the entries that are not NaN, wherever they sit in the list, and infinities count
        /// as values. An empty list gives 0, and a null list throws when Count is read.
        /// </summary>
        private int GetSingleBNoNaNCount(List<float> x)
        {
            int count = 0;
            for (int i = 0; i < x.Count; i++)
            {
                if (!float.IsNaN(x[i]))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Widening a float to double carries binary noise: 0.1f becomes about 0.100000001490116.
        /// Rounding to the number of decimals in the float's own text brings it back to 0.1.
        /// Example: 0.25f prints as "0.25", so it is rounded to 2 decimals.
        /// </summary>
        private double SetDecimalCount(float x)
        {
            // The text depends on the thread culture: where the decimal separator is ',' the text
            // has no '.', and the widened float is returned without rounding. Exponent text such
            // as "1E-05" also has no '.' and is returned the same way.
            string s = x.ToString();
            double d = x;
            if (s.Contains('.'))
            {
                // The part after the dot is the fraction, and its length is the decimal count.
                // Example: "12.375" gives 3, so RoundDouble45 rounds to 3 decimals.
                string[] digits = s.Split('.');
                d = DecimalDigitsRound.RoundDouble45(d, digits[1].Length);
            }
            return d;
        }
    }
}
