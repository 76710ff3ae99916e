/*
 * Builds a calibration record for a loop sensor or transmitter from a task scanned off the DPC
 * device. The single method fills the UUT info, adds customer and lookup data, and loads the
 * default UUT profile and its calibration items. It then sets record number, dates, interval and
 * environment, and builds a test configuration whose profile and point list drive the as-found and
 * as-left test data. Later steps read values set by earlier ones, so the order of steps matters.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Comm.Data;
using Selbera.Comm.Data.DPC;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    using CalibrationPoint = Cal2.DomainModel.Calibration.CalibrationPoint;
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Mutates and returns the same record, apart from reassignments by phaseUUTCustomer and
        /// GetUUTDetailInfo. Callers should use the returned instance.
        /// </summary>
        private CalibrationRecord SetLoopTransmittersUUTInfo(CalibrationRecord calibrationRecord, Task22X scanedTask)
        {
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            // This placeholder profile is replaced by a loop-transmitter profile near the end of
            // the method.
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            calibrationRecord.JJGCalibrationMode = true;
            calibrationRecord.UUTInfo = new LOOPSensorsTransmittersGaugeInfo();
            LOOPSensorsTransmittersGaugeInfo UUTInfo = calibrationRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo;
            // Takes the first type in P_uutTypeList with this ID, or null if the list holds none.
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 330030).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationType.工业过程测量和控制装置检定规程);
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);//绑定客户信息
            Cal2.DomainModel.UUT u = null;
            // When IsNotMatchUUT is set, the task's UUTID is only stored as the factory number.
            // Otherwise GetUUTDetailInfo looks the UUT up and may rebuild the record.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;//工厂编号
            }
            else
            {
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref u);
            }
            // Cast again because GetUUTDetailInfo can hand back a record whose UUTInfo differs
            // from the one cast earlier.
            UUTInfo = calibrationRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo;
            UUTInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            UUTInfo.FullScaleAccuracy = scanedTask.TaskCalInfo.UUTFSError;
            // One unit in the last input decimal, e.g. UUTInputDecimals 3 gives 1/10^3 = 0.001.
            UUTInfo.Resolution = 1 / Math.Pow(10, scanedTask.TaskCalInfo.UUTInputDecimals);//输入分辨力
            double min = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
            double max = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);
            UUTInfo.InputUpValue = max;
            UUTInfo.InputDownValue = min;
            List<ElectricSignalUnit> list = ElectricSignalUnit.GetLoopSignalTypeWithoutConvertor();
            // List.Find yields null when no loop signal type matches the task's input app number.
            UUTInfo.InputSeletedItem = list.Find(t => t.ADT31XItemAppNumber_Loop == scanedTask.TaskCalInfo.UUTInputAppNumber);
            UUTInfo.TransMitterUpValue = scanedTask.TaskCalInfo.UUTOutputMax;
            UUTInfo.TransMitterDownValue = scanedTask.TaskCalInfo.UUTOutputMin;
            UUTInfo.OutputSignalUnitList = ElectricSignalUnit.GetProUnits();
            UUTInfo.TransMitterUnit = UUTInfo.OutputSignalUnitList.Find(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTOutputAppNumber);
            // EAI, Pulse, Hz and CJC outputs take the sub-type from the UUT type's own list and
            // then map the HART process option. Any other output takes a fixed sub-type from
            // UUTTypeHelper.
            if (scanedTask.UUTOutputAppNumber == AppMEANumber.cal_EAI
                || scanedTask.UUTOutputAppNumber == AppMEANumber.Pulse || scanedTask.UUTOutputAppNumber == AppMEANumber.Hz || scanedTask.UUTOutputAppNumber == AppMEANumber.CJC)
            {
                UUTInfo.SubUUTType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 40002020).FirstOrDefault();
                // A HARTProcess value without a case here leaves HARTProcessItem as it was.
                switch (scanedTask.TaskCalInfo.TaskSpecialOption.HartProcessValue)
                {
                    case Selbera.Comm.Data.DPC.HARTProcess.AO:
                        UUTInfo.HARTProcessItem = DomainModel.HART.AO;
                        break;
                    case Selbera.Comm.Data.DPC.HARTProcess.Percent:
                        UUTInfo.HARTProcessItem = DomainModel.HART.Percent;
                        // Percent overrides the resolution from the input decimals with 0.001,
                        // passed through RoundDouble45 at 7 digits.
                        UUTInfo.Resolution = 1 / Math.Pow(10, 3);//输入分辨力
                        UUTInfo.Resolution = DecimalDigitsRound.RoundDouble45(UUTInfo.Resolution, 7);
                        break;
                    case Selbera.Comm.Data.DPC.HARTProcess.PV:
                        UUTInfo.HARTProcessItem = DomainModel.HART.PV;
                        break;
                    case Selbera.Comm.Data.DPC.HARTProcess.LoopCurrent:
                        UUTInfo.HARTProcessItem = DomainModel.HART.LOOP;
                        break;
                }
            }
            else
            {
                UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(40002010);
            }
            // Whichever branch chose the sub-type, its own sub-type list is replaced by these four
            // entries in this order.
            UUTInfo.SubUUTType.SubUUTTypeList = new ObservableCollection<UUTType>
            {
                UUTTypeHelper.GetUUTSubType(30002010),
                UUTTypeHelper.GetUUTSubType(30002040),
                UUTTypeHelper.GetUUTSubType(30002020),
                UUTTypeHelper.GetUUTSubType(30002030),
            };
            // Any transfer function other than Linear maps to Square.
            if (scanedTask.TaskCalInfo.UUTTransferFunc == Selbera.Comm.Data.DPC.TransferFunction.Linear)
            {
                UUTInfo.TransferFunctionSeletedItem = DomainModel.TransferFunction.Linear;
            }
            else
            {
                UUTInfo.TransferFunctionSeletedItem = DomainModel.TransferFunction.Square;
            }
            //支持的校准项目
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            // The same configuration object is wrapped in new one-item collections, so both
            // helpers act on it before its CalibrationItemList is read.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            // The first norm supplies the code and name, and every norm is copied into the
            // serializable list. A null or empty norm list leaves all three fields untouched.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm si = new SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(si);
                }
            }
            SetRecordNo(calibrationRecord);
            // Fallback record number is RecordNoPrefix followed by the task's UUT name.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo)) //若自动生成编号失败，则按规则生成
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;
            // The calibration date comes from the task's update time, and that date is the base
            // for the due date below.
            DateTime CalibrationInfo_CalibrationDate = GetDatetime(scanedTask.TaskUpdateTime);
            calibrationRecord.CalibrationInfo.CalibrationDate = CalibrationInfo_CalibrationDate;
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            var Calper = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
            if (Calper != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = Calper.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = Calper.DateType.ID;
            }
            // If no calibration period is found, the interval keeps its earlier value. The due
            // date is only computed when that value is set.
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate,
                                                                                calibrationRecord.CalibrationInfo.CalIntervalValue.Value,
                                                                                calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // Humidity and temperature are assigned after GetEnvironmentInfo, so the task's
            // readings win over anything it put in those two fields.
            GlobalDAO.GetEnvironmentInfo(calibrationRecord.CalibrationInfo);
            calibrationRecord.CalibrationInfo.Humidity = scanedTask.TaskCalInfo.TaskHumidity.ToString();
            calibrationRecord.CalibrationInfo.Temperature = scanedTask.TaskCalInfo.TaskTemperature.ToString();
            calibrationRecord.CalibrationInfo.Verifier = scanedTask.TaskCalInfo.TaskOperator;
            // The upload date is the import time, not a value from the task.
            calibrationRecord.CalibrationInfo.UploadDate = (DateTime?)(DateTime.Now);
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            // The record and its test configuration refer to each other. The configuration's UUT
            // type, configuration and UUT object list all point at what was built above.
            calibrationRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            calibrationRecord.TestConfiguration.Configuration = calibrationRecord.UUTConfiguration;
            calibrationRecord.TestConfiguration.UUTType = calibrationRecord.UUTConfiguration.CurrentUUTType;
            calibrationRecord.TestConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            calibrationRecord.TestConfiguration.UUTObjects = new ObservableCollection<Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo>() { calibrationRecord.UUTInfo };
            // The profile covers one cycle over the task's raw input min/max, which are not
            // converted by floatToDouble as the UUT input range was. Its set-point count is what
            // GetSingleBNoNaNCount returns for the as-found up-process output points.
            calibrationRecord.TestConfiguration.Profile = new LOOPSensorsTransmittersCalibrationProfile
            {
                Cycles = 1,
                UpValue = scanedTask.TaskCalInfo.UUTInputMax,
                DownValue = scanedTask.TaskCalInfo.UUTInputMin,
                ValueUnit = scanedTask.TaskCalInfo.UUTInputUnit,
                SetPointNumber = this.GetSingleBNoNaNCount(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList),
                DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric
            };
            // Points must be divided after the profile's range, count and symmetric method are
            // set, and before the test data below reads the profile.
            calibrationRecord.TestConfiguration.Profile.Points = calibrationRecord.TestConfiguration.Profile.AutoDivideSetPoints(calibrationRecord.UUTConfiguration);
            // As-found and as-left each get their own test data object and their own new
            // AccuracyGradesSetting, built on the same UUT info and profile.
            calibrationRecord.AsFoundData = new Process_LOOP_SensorsTransmitters_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new Cal2.DomainModel.Calibration.AccuracyGradesSetting());
            calibrationRecord.AsLeftData = new Process_LOOP_SensorsTransmitters_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new Cal2.DomainModel.Calibration.AccuracyGradesSetting());
            // An empty operator from the task falls back to the logged-in user's name.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.Verifier))
            {
                calibrationRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
            }
            // A UUT with no name, e.g. a blank name in the task, is named by its UUTID.
            if (string.IsNullOrEmpty(calibrationRecord.UUTInfo.UUTName))
            {
                calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTID;
            }
            return calibrationRecord;
        }
    }
}
