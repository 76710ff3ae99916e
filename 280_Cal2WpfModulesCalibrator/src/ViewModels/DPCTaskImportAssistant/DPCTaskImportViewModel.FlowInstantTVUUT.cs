/*
 * Builds a calibration record from a scanned DPC task (Task22X) for two kinds of flowmeter:
 * instantaneous flowmeters, and tachometer or vortex meters. Both methods run the same sequence.
 * They reset the test configuration and create a UUT info object of the right type, then fill in
 * customer and instrument details and copy the range and signal settings from the task. Next they
 * load the default UUT profile and calibration items and set the record number, dates, interval
 * and environment. Last, they build a profile with symmetric set points and two empty test-data
 * sets. The two methods differ in the UUT type ID, the info, profile and test-data classes, and
 * which signal side is matched by app number and which by flow unit.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Comm.Data.DPC;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    using CalibrationPoint = Cal2.DomainModel.Calibration.CalibrationPoint;
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// DPC标签向导数据类
    /// </summary>
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Fills an instantaneous-flowmeter record from the scanned task and returns the record
        /// handed back by the customer and detail helpers. UUTInfo is created first because those
        /// helpers work on it. The base profile set here is only a placeholder until the typed
        /// profile is built near the end.
        /// </summary>
        private CalibrationRecord SetFlowInstantUUTInfo(CalibrationRecord calibrationRecord, Task22X scanedTask)
        {
            // A new TestProgramConfiguration replaces any configuration the incoming record
            // already carried, so no earlier points or profile survive.
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase();
            calibrationRecord.CalibrationInfo.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Calibration;
            calibrationRecord.JJGCalibrationMode = true;
            calibrationRecord.UUTInfo = new FLOWInstantaneousFlowmetersGaugeInfo();
            FLOWInstantaneousFlowmetersGaugeInfo flowInfo = calibrationRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo;
            //设置默认被检仪器对象
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 320020).FirstOrDefault();
            // If no entry in P_uutTypeList has ID 320020, FirstOrDefault leaves UUTType null, and
            // that null is later passed to GetDefaultUUTProfile and CalibratingPeriodDAO.GetData.
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(300);
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            calibrationRecord = this.phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);//客户信息
            UUT currentUUT = null;
            // With IsNotMatchUUT set, no instrument lookup happens and the task's UUTID is kept
            // only as the factory number. Otherwise GetUUTDetailInfo looks up the details by
            // UUTID. The currentUUT it fills by ref is not read afterwards in this method.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
                calibrationRecord = this.GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref currentUUT);//被检仪器详细信息
            }
            // flowInfo is cast again because the record now comes from the helpers' return value.
            // The reference taken before them may no longer be the record's UUTInfo. If UUTInfo is
            // not this type here, the cast yields null and the next assignment throws.
            flowInfo = calibrationRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo;

            flowInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            //设置被检设备量程
            flowInfo.FullScaleAccuracy = (double)scanedTask.TaskCalInfo.UUTFSError;
            // Resolution is one step in the last shown decimal, 10 to the power of minus the
            // decimals. For example, UUTInputDecimals 3 gives 1 / 1000 = 0.001, and 0 gives 1.
            flowInfo.Resolution = 1 / System.Math.Pow(10, (double)scanedTask.TaskCalInfo.UUTInputDecimals);
            // The input and output range bounds are copied from the task, converted to double.
            flowInfo.InputDownValue = (double)scanedTask.TaskCalInfo.UUTInputMin;
            flowInfo.InputUpValue = (double)scanedTask.TaskCalInfo.UUTInputMax;
            flowInfo.OutputDownValue = (double)scanedTask.TaskCalInfo.UUTOutputMin;
            flowInfo.OutputUpValue = (double)scanedTask.TaskCalInfo.UUTOutputMax;
            //设定输入单位
            var signalSignalList = ElectricSignalUnit.GetInstantaneousPressureFlowmetersSignalType();
            var outputSignalList = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList();
            // The input signal is matched by app number and the output by whether its Names
            // contain the task's custom flow unit. FirstOrDefault leaves either one null when
            // nothing matches.
            flowInfo.InputSeletedItem = signalSignalList.FirstOrDefault(t => t.ADT31XItemAppNumber_Flow == scanedTask.TaskCalInfo.UUTInputAppNumber);
            flowInfo.OutputSeletedItem = outputSignalList.FirstOrDefault(t => t.Names.Contains(scanedTask.TaskCalInfo.TaskSpecialParameter.Special_FlowParam.FlowCustomUnit));
            //设置传递函数
            if (scanedTask.TaskCalInfo.UUTTransferFunc == Selbera.Comm.Data.DPC.TransferFunction.Linear)
            {
                flowInfo.TransferFunctionSeletedItem = Cal2.DomainModel.TransferFunction.Linear;
            }
            else
            {
                // Every task transfer function other than Linear maps to Square, so only these two
                // values can reach the UUT info.
                flowInfo.TransferFunctionSeletedItem = Cal2.DomainModel.TransferFunction.Square;
            }

            // The default profile follows from the UUT type chosen above. Init and
            // LoadCalibrationItemsSetting each get the single configuration wrapped in its own
            // one-item collection. CalibrationItemList is copied to CalibrationInfo only after
            // both calls.
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            // When the profile lists industry norms, the first one supplies the code and name, and
            // every norm is wrapped in a SerializableIndustryNorm. A null or empty list leaves
            // these fields as they were.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null
                && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (IndustryNorm item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm serItem = new SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(serItem);
                }
            }

            //设置标签信息
            this.SetRecordNo(calibrationRecord);
            // The fallback record number is the prefix joined to the UUT name. For example, prefix
            // "R" and name "FM1" give "RFM1".
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = this.RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;

            // The calibration date comes from the task's update time, and the received date is
            // cleared.
            DateTime calibDate = this.GetDatetime(scanedTask.TaskUpdateTime);
            calibrationRecord.CalibrationInfo.CalibrationDate = calibDate;
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            // The interval is taken from the period definition for this UUT only when one exists.
            // Without one, CalIntervalValue keeps any earlier value. The due date is computed only
            // when a value is present, from the calibration date, that value and the interval type
            // object.
            CalibratingPeriodDefinition cycle = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
            if (cycle != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = cycle.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = cycle.DateType.ID;
            }
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            //设置环境信息            
            GlobalDAO.GetEnvironmentInfo(calibrationRecord.CalibrationInfo);
            // GetEnvironmentInfo runs first, so the task's humidity, temperature and operator
            // overwrite what it filled. An empty operator is replaced by the logged-in user near
            // the end.
            calibrationRecord.CalibrationInfo.Humidity = scanedTask.TaskCalInfo.TaskHumidity.ToString();
            calibrationRecord.CalibrationInfo.Temperature = scanedTask.TaskCalInfo.TaskTemperature.ToString();
            calibrationRecord.CalibrationInfo.Verifier = scanedTask.TaskCalInfo.TaskOperator;
            // UploadDate is the local time at which the record is built, not a time taken from the
            // task.
            calibrationRecord.CalibrationInfo.UploadDate = System.DateTime.Now;
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            // 加入校准记录
            calibrationRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            // 赋值
            calibrationRecord.TestConfiguration.Configuration = calibrationRecord.UUTConfiguration;
            // The record is listed in its own TestConfiguration.CalibrationRecords, so the record
            // and its configuration refer to each other.
            calibrationRecord.TestConfiguration.UUTType = calibrationRecord.UUTConfiguration.CurrentUUTType;
            calibrationRecord.TestConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            calibrationRecord.TestConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo>() { calibrationRecord.UUTInfo };
            // The typed profile replaces the placeholder. It has one cycle and the task's input
            // range and unit. Its set-point count is what GetSingleBNoNaNCount returns for the
            // as-found up process output points, and points are spread symmetrically.
            calibrationRecord.TestConfiguration.Profile = new FLOWInstantaneousFlowmetersCalibrationProfile()
            {
                Cycles = 1,
                UpValue = (double)scanedTask.TaskCalInfo.UUTInputMax,
                DownValue = (double)scanedTask.TaskCalInfo.UUTInputMin,
                ValueUnit = scanedTask.TaskCalInfo.UUTInputUnit,
                SetPointNumber = this.GetSingleBNoNaNCount(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList),
                DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric//设定点分配方式：对称                
            };
            // Points are divided only after every profile field above has been set on the new
            // profile.
            calibrationRecord.TestConfiguration.Profile.Points = calibrationRecord.TestConfiguration.Profile.AutoDivideSetPoints(calibrationRecord.UUTConfiguration);
            // The as-found and as-left data are built after the points exist. They share the same
            // UUT info and profile, but each gets its own new AccuracyGradesSetting.
            calibrationRecord.AsFoundData = new Process_FLOW_InstantaneousFlowmeters_TestData(
                calibrationRecord.UUTInfo,
                calibrationRecord.TestConfiguration.Profile,
                new AccuracyGradesSetting());

            calibrationRecord.AsLeftData = new Process_FLOW_InstantaneousFlowmeters_TestData(
                    calibrationRecord.UUTInfo,
                    calibrationRecord.TestConfiguration.Profile,
                    new AccuracyGradesSetting());

            // The logged-in user becomes the verifier only when the task gave no operator.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.Verifier))
            {
                calibrationRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
            }
            // When neither the task nor the instrument lookup gave a name, the UUTID serves as the
            // UUT name.
            if (string.IsNullOrEmpty(calibrationRecord.UUTInfo.UUTName))
            {
                calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTID;
            }
            return calibrationRecord;
        }

        /// <summary>
        /// Fills a tachometer or vortex meter record in the same order as the
        /// instantaneous-flowmeter method, using UUT type 320040 and the matching info, profile and
        /// test-data classes.
        /// </summary>
        private CalibrationRecord SetFlowTVUUTInfo(CalibrationRecord calibrationRecord, Task22X scanedTask)
        {
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase();
            calibrationRecord.CalibrationInfo.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Calibration;
            calibrationRecord.JJGCalibrationMode = true;
            calibrationRecord.UUTInfo = new FLOWTachometersVortexMetersGaugeInfo();
            FLOWTachometersVortexMetersGaugeInfo flowInfo = calibrationRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo;
            //设置默认被检仪器对象
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 320040).FirstOrDefault();
            // A null UUTType from the lookup above flows on into the profile and period lookups
            // unchanged.
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(300);
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            calibrationRecord = this.phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);//客户信息
            UUT currentUUT = null;
            // This branch works the same way: either only the factory number is set, or the
            // details are looked up by UUTID.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
                calibrationRecord = this.GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref currentUUT);//被检仪器详细信息
            }
            // flowInfo is cast again from the returned record, because its UUTInfo may not be the
            // object created at the start.
            flowInfo = calibrationRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo;

            flowInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            //设置被检设备量程
            flowInfo.FullScaleAccuracy = (double)scanedTask.TaskCalInfo.UUTFSError;
            // Worked example: UUTInputDecimals 2 gives a resolution of 0.01.
            flowInfo.Resolution = 1 / System.Math.Pow(10, (double)scanedTask.TaskCalInfo.UUTInputDecimals);
            flowInfo.InputDownValue = (double)scanedTask.TaskCalInfo.UUTInputMin;
            flowInfo.InputUpValue = (double)scanedTask.TaskCalInfo.UUTInputMax;
            flowInfo.OutputDownValue = (double)scanedTask.TaskCalInfo.UUTOutputMin;
            flowInfo.OutputUpValue = (double)scanedTask.TaskCalInfo.UUTOutputMax;
            //设定输入单位
            var signalSignalList = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList();
            // The two sides are the reverse of the instantaneous method. The input is picked from
            // the flow signal list by custom flow unit name, and the output from the electric
            // signal list by ADT31XItemAppNumber against UUTOutputAppNumber.
            var outputSignalList = ElectricSignalUnit.GetTachometersFlowmetersSignalType();
            flowInfo.InputSeletedItem = signalSignalList.FirstOrDefault(t => t.Names.Contains(scanedTask.TaskCalInfo.TaskSpecialParameter.Special_FlowParam.FlowCustomUnit));
            flowInfo.OutputSeletedItem = outputSignalList.FirstOrDefault(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTOutputAppNumber);
            //设置传递函数
            if (scanedTask.TaskCalInfo.UUTTransferFunc == Selbera.Comm.Data.DPC.TransferFunction.Linear)
            {
                flowInfo.TransferFunctionSeletedItem = Cal2.DomainModel.TransferFunction.Linear;
            }
            else
            {
                flowInfo.TransferFunctionSeletedItem = Cal2.DomainModel.TransferFunction.Square;
            }

            // As above, the profile's calibration items are initialized and then loaded from saved
            // settings before the item list is copied.
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            // When no norms are present, the norm code, name and list are left untouched.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null
                && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (IndustryNorm item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm serItem = new SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(serItem);
                }
            }

            //设置标签信息
            this.SetRecordNo(calibrationRecord);
            // If SetRecordNo leaves the number empty, the prefix plus the task's UUT name is used.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = this.RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;

            DateTime calibDate = this.GetDatetime(scanedTask.TaskUpdateTime);
            calibrationRecord.CalibrationInfo.CalibrationDate = calibDate;
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            // The interval and due date are set only when a period definition or an earlier
            // interval value exists.
            CalibratingPeriodDefinition cycle = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
            if (cycle != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = cycle.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = cycle.DateType.ID;
            }
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            //设置环境信息            
            GlobalDAO.GetEnvironmentInfo(calibrationRecord.CalibrationInfo);
            // The task's environment values and operator overwrite what GetEnvironmentInfo filled.
            calibrationRecord.CalibrationInfo.Humidity = scanedTask.TaskCalInfo.TaskHumidity.ToString();
            calibrationRecord.CalibrationInfo.Temperature = scanedTask.TaskCalInfo.TaskTemperature.ToString();
            calibrationRecord.CalibrationInfo.Verifier = scanedTask.TaskCalInfo.TaskOperator;
            calibrationRecord.CalibrationInfo.UploadDate = System.DateTime.Now;
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            // 加入校准记录
            calibrationRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            // 赋值
            calibrationRecord.TestConfiguration.Configuration = calibrationRecord.UUTConfiguration;
            calibrationRecord.TestConfiguration.UUTType = calibrationRecord.UUTConfiguration.CurrentUUTType;
            calibrationRecord.TestConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            calibrationRecord.TestConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo>() { calibrationRecord.UUTInfo };
            // The profile range still comes from the task's input min, max and unit, even though
            // the input signal here was chosen by flow unit.
            calibrationRecord.TestConfiguration.Profile = new FLOWTachometersVortexMetersCalibrationProfile()
            {
                Cycles = 1,
                UpValue = (double)scanedTask.TaskCalInfo.UUTInputMax,
                DownValue = (double)scanedTask.TaskCalInfo.UUTInputMin,
                ValueUnit = scanedTask.TaskCalInfo.UUTInputUnit,
                SetPointNumber = this.GetSingleBNoNaNCount(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList),
                DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric//设定点分配方式：对称                
            };
            // Set points are divided after the profile fields are set, with the count taken from
            // the non-NaN as-found up points.
            calibrationRecord.TestConfiguration.Profile.Points = calibrationRecord.TestConfiguration.Profile.AutoDivideSetPoints(calibrationRecord.UUTConfiguration);
            // Both test-data objects share one UUT info and profile, and each gets a separate
            // accuracy-grade setting.
            calibrationRecord.AsFoundData = new Process_FLOW_TachometersVortexMeters_TestData(
                calibrationRecord.UUTInfo,
                calibrationRecord.TestConfiguration.Profile,
                new AccuracyGradesSetting());
            calibrationRecord.AsLeftData = new Process_FLOW_TachometersVortexMeters_TestData(
                    calibrationRecord.UUTInfo,
                    calibrationRecord.TestConfiguration.Profile,
                    new AccuracyGradesSetting());
            // The verifier falls back to the logged-in user only when the task operator is empty.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.Verifier))
            {
                calibrationRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
            }
            // An empty UUT name falls back to the task's UUTID.
            if (string.IsNullOrEmpty(calibrationRecord.UUTInfo.UUTName))
            {
                calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTID;
            }
            return calibrationRecord;
        }

    }
}
