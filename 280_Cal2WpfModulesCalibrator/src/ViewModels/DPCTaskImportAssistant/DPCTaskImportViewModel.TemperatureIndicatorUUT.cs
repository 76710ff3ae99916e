/*
 * Two private methods fill a CalibrationRecord from a scanned Task22X: one for
 * resistance-thermometer indicators and one for thermocouple indicators. Both follow the same
 * sequence: reset the test configuration, build the matching UUT info object and copy range,
 * accuracy, resolution, unit and signal type from TaskCalInfo, then load the default UUT profile
 * and its calibration items. They then fill record number, dates, interval, environment and
 * operator, and finally build the indicator profile, divide its set points and create As-Found and
 * As-Left test data. The order matters: UUTType must be set before the profile lookup,
 * UUTConfiguration must exist before AutoDivideSetPoints and the test data constructors, and
 * CalibrationDate must exist before DueDate.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Selbera.Comm.Data.DPC;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    using CalibrationPoint = Cal2.DomainModel.Calibration.CalibrationPoint;
    using UUT = Cal2.DomainModel.UUT;
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 热电阻指示器
        /// </summary>
        /// <param name="calibrationRecord"></param>
        /// <param name="scanedTask"></param>
        /// <returns></returns>
        private CalibrationRecord SetRTDInditorUUTInfo(CalibrationRecord calibrationRecord, Task22X scanedTask)
        {
            #region 系统参数
            // Any earlier test configuration is discarded, and a base CalibrationProfileBase is
            // attached for now. It is replaced by the RTD-specific profile near the end, once
            // UUTConfiguration is loaded.
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            // BusinessType is assigned again near the end of the method with the same value.
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            calibrationRecord.JJGCalibrationMode = true;
            #endregion


            #region 基本信息
            // A new RTDIndicatorGaugeInfo replaces UUTInfo so that every later assignment lands on
            // the indicator type. UUTType is looked up by the RTD indicator constant, and
            // FirstOrDefault yields null when P_uutTypeList has no such entry.
            calibrationRecord.UUTInfo = new RTDIndicatorGaugeInfo();
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.PRO_RTD_INDICATOR).FirstOrDefault(); //热电阻指示器
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PROCESS_INSTRUMENTS);
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            // 客户
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
            UUT foundUut = null;
            // With IsNotMatchUUT set, no lookup is made and the task's UUTID is stored only as the
            // factory number. Otherwise GetUUTDetailInfo receives the UUTID and may set foundUut
            // by ref, although foundUut is not read again in this method.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref foundUut);

            }
            // The parameter section below requires UUTInfo to still be an RTDIndicatorGaugeInfo
            // here, because `as` gives null for any other type and meter is dereferenced
            // immediately.
            var meter = calibrationRecord.UUTInfo as RTDIndicatorGaugeInfo;

            #endregion

            #region 参数信息
            meter.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            // The task's input range goes to the meter: the input maximum becomes UpValue and the
            // input minimum becomes DownValue. The calibration profile further down uses the
            // output range instead.
            var min = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
            var max = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);
            meter.UpValue = max;
            meter.DownValue = min;
            meter.FullScaleAccuracy = scanedTask.TaskCalInfo.UUTFSError;
            // The unit array is copied into a List so that Find can be used. A unit matches when
            // its Names collection contains the task's input unit string, and Find returns null
            // when none does.
            List<Unit> units = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            meter.UnitSelected = units.Find(t => t.Names.Contains(scanedTask.TaskCalInfo.UUTInputUnit));
            var list = RTDSignalType.GetRTDIndicatorSignals();
            // The RTD signal type is matched on ADT31XItemAppNumber equal to the task's
            // UUTInputAppNumber. It is null when no indicator signal carries that number.
            meter.RTDSignalTypeSeleted = list.Find(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber);
            // Resolution is one step in the last shown decimal place. For example,
            // UUTInputDecimals of 2 gives 1 / 10^2 = 0.01, and 0 gives 1.
            meter.Resolution = 1 / Math.Pow(10, scanedTask.TaskCalInfo.UUTInputDecimals);

            #endregion

            #region 校准信息
            //获取 UUTConfiguration
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);

            //初始化校准项目
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            //加载具体配置到UUTConfiguration
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            // Init and LoadCalibrationItemsSetting each get the single configuration wrapped in a
            // new collection. Only after both have run is the configuration's item list assigned
            // to CalibrationInfo.
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            // Norm fields change only when the profile has at least one norm. The first norm
            // supplies code and name, and every norm is wrapped in a SerializableIndustryNorm in a
            // new list; with no norms, the existing values stay.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (var val in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm temp = new SerializableIndustryNorm(val);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(temp);
                }
            }
            // SetRecordNo is tried first, and the fallback prefix plus UUTName applies only if
            // RecordNo is still null or empty. For example, prefix "P-" and name "TI100" give
            // "P-TI100". UUTName is not yet replaced by UUTID at this point.
            SetRecordNo(calibrationRecord);
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;

            // The calibration date comes from the task's update time via GetDatetime, and any
            // received date is cleared.
            DateTime time = GetDatetime(scanedTask.TaskUpdateTime);
            calibrationRecord.CalibrationInfo.CalibrationDate = time; //看62x上写的是校准时间
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            //设定默认检定周期
            var caliPeriod = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
            // Interval value and type are taken only when CalibratingPeriodDAO returns a period.
            // DueDate is computed only if CalIntervalValue holds a value, counted from the
            // CalibrationDate set above.
            if (caliPeriod != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = caliPeriod.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = caliPeriod.DateType.ID;
            }
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            if (calibrationRecord.CalibrationInfo.CalIntervalValue != null)
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, (int)calibrationRecord.CalibrationInfo.CalIntervalValue, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // GetEnvironmentInfo runs before the task values are written, so humidity, temperature
            // and verifier from the task overwrite anything it stores in those fields.
            GlobalDAO.GetEnvironmentInfo(calibrationRecord.CalibrationInfo);

            // 环境湿度
            calibrationRecord.CalibrationInfo.Humidity = scanedTask.TaskCalInfo.TaskHumidity.ToString();
            // 环境温度
            calibrationRecord.CalibrationInfo.Temperature = scanedTask.TaskCalInfo.TaskTemperature.ToString();
            // 校准员
            calibrationRecord.CalibrationInfo.Verifier = scanedTask.TaskCalInfo.TaskOperator;
            // 提交时间
            calibrationRecord.CalibrationInfo.UploadDate = DateTime.Now; //兼容api

            //设置管理器
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;//兼容api
            // The test configuration lists this same record as its only calibration record and
            // this record's UUTInfo as its only UUT object, so record and configuration refer to
            // each other.
            calibrationRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            calibrationRecord.TestConfiguration.Configuration = calibrationRecord.UUTConfiguration;
            calibrationRecord.TestConfiguration.UUTType = calibrationRecord.UUTConfiguration.CurrentUUTType;
            calibrationRecord.TestConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            calibrationRecord.TestConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo>() { calibrationRecord.UUTInfo };
            // This profile replaces the base profile set at the start. It runs one cycle over the
            // task's output range and unit with symmetric division, and its set-point count comes
            // from GetSingleBNoNaNCount over the as-found up output point list.
            calibrationRecord.TestConfiguration.Profile = new RTDIndicatorCalibrationProfile()
            {
                Cycles = 1,
                UpValue = scanedTask.TaskCalInfo.UUTOutputMax,
                DownValue = scanedTask.TaskCalInfo.UUTOutputMin,
                ValueUnit = scanedTask.TaskCalInfo.UUTOutputUnit,
                SetPointNumber = GetSingleBNoNaNCount(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList),
                DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric
            };
            // Points are divided only after all profile properties are assigned, since
            // AutoDivideSetPoints works from the profile and the loaded UUTConfiguration.
            calibrationRecord.TestConfiguration.Profile.Points = calibrationRecord.TestConfiguration.Profile.AutoDivideSetPoints(calibrationRecord.UUTConfiguration);
            // Under a JJG standard, both data sets get IsJJG617 set to true; otherwise they keep
            // the constructor default. Each data set gets its own AccuracyGradesSetting but shares
            // the same UUTInfo and Profile.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                calibrationRecord.AsFoundData = new Process_RTD_Indicator_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting()) { IsJJG617 = true };
                calibrationRecord.AsLeftData = new Process_RTD_Indicator_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting()) { IsJJG617 = true };
            }
            else
            {
                calibrationRecord.AsFoundData = new Process_RTD_Indicator_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
                calibrationRecord.AsLeftData = new Process_RTD_Indicator_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            }


            // The logged-in user becomes the verifier only when the task's operator is null or
            // empty.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.Verifier))
            {
                calibrationRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
            }

            // 如果UUTName为null，将UUTID赋给UUTName
            if (string.IsNullOrEmpty(calibrationRecord.UUTInfo.UUTName))
            {
                // This fallback runs after the record number was built, so the fallback record
                // number used the task's original UUTName, not the UUTID.
                calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTID;
            }

            #endregion

            // The returned record may be a different instance from the argument if
            // phaseUUTCustomer or GetUUTDetailInfo returned another one.
            return calibrationRecord;
        }

        /// <summary>
        /// 热电偶指示器
        /// </summary>
        /// <param name="calibrationRecord"></param>
        /// <param name="scanedTask"></param>
        /// <returns></returns>
        private CalibrationRecord SetTCInditorUUTInfo(CalibrationRecord calibrationRecord, Task22X scanedTask)
        {
            #region 系统参数
            // Same reset as in the RTD method; the base profile is replaced by a thermocouple
            // profile further down.
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            calibrationRecord.JJGCalibrationMode = true;
            #endregion


            #region 基本信息
            // The thermocouple indicator type is selected with its own constant; FirstOrDefault
            // gives null when the list lacks it.
            calibrationRecord.UUTInfo = new TCIndicatorGaugeInfo();
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.PRO_TC_INDICATOR).FirstOrDefault(); //pi热电偶指示器
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PROCESS_INSTRUMENTS);
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;

            // 客户
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
            UUT foundUut = null;
            // As in the RTD method, a set IsNotMatchUUT skips the lookup and keeps the UUTID only
            // as the factory number.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref foundUut);

            }
            // UUTInfo must still be a TCIndicatorGaugeInfo here, because meter is used right away.
            var meter = calibrationRecord.UUTInfo as TCIndicatorGaugeInfo;
            #endregion

            #region 参数信息
            meter.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            var min = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
            var max = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);
            meter.UpValue = max;
            meter.DownValue = min;
            // UUTFSError is cast to double explicitly before assignment.
            meter.FullScaleAccuracy = (double)scanedTask.TaskCalInfo.UUTFSError;

            // Same decimal-to-resolution rule as above; for example, 1 decimal gives 0.1.
            meter.Resolution = 1 / Math.Pow(10, scanedTask.TaskCalInfo.UUTInputDecimals);
            // Units here come from RTDSignalType.GetTemperatureList, not from the unit array used
            // in the RTD method. Unit and TC signal type match on a unit name and on
            // ADT31XItemAppNumber, and each is null when nothing matches.
            var listTempUnit = RTDSignalType.GetTemperatureList();
            var listTCSigalType = TCSignalType.GetTCSignals();
            meter.UnitSelected = listTempUnit.FirstOrDefault(t => t.Names.Contains(scanedTask.TaskCalInfo.UUTInputUnit));
            meter.TCSignalTypeSeleted = listTCSigalType.FirstOrDefault(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber);
            #endregion

            #region 校准信息
            //获取 UUTConfiguration
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);

            //初始化校准项目
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            //加载具体配置
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            // Calibration items are loaded the same way as in the RTD method before being
            // assigned.
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (var val in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm temp = new SerializableIndustryNorm(val);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(temp);
                }
            }
            SetRecordNo(calibrationRecord);
            // Same record-number fallback as in the RTD method, again using UUTName before its
            // UUTID fallback.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo)) calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;

            DateTime time = GetDatetime(scanedTask.TaskUpdateTime);
            calibrationRecord.CalibrationInfo.CalibrationDate = time; //看62x上写的是校准时间
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            //设定默认检定周期
            var caliPeriod = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
            if (caliPeriod != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = caliPeriod.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = caliPeriod.DateType.ID;
            }
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // DueDate again depends on the CalibrationDate set a few lines above.
            if (calibrationRecord.CalibrationInfo.CalIntervalValue != null)
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, (int)calibrationRecord.CalibrationInfo.CalIntervalValue, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            GlobalDAO.GetEnvironmentInfo(calibrationRecord.CalibrationInfo);

            // 环境湿度
            calibrationRecord.CalibrationInfo.Humidity = scanedTask.TaskCalInfo.TaskHumidity.ToString();
            // 环境温度
            calibrationRecord.CalibrationInfo.Temperature = scanedTask.TaskCalInfo.TaskTemperature.ToString();
            // 校准员
            calibrationRecord.CalibrationInfo.Verifier = scanedTask.TaskCalInfo.TaskOperator;
            // 提交时间
            calibrationRecord.CalibrationInfo.UploadDate = DateTime.Now; //兼容api

            //设置管理器
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration; //兼容api
            // The configuration and the record reference each other, exactly as in the RTD method.
            calibrationRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            calibrationRecord.TestConfiguration.Configuration = calibrationRecord.UUTConfiguration;
            calibrationRecord.TestConfiguration.UUTType = calibrationRecord.UUTConfiguration.CurrentUUTType;
            calibrationRecord.TestConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            calibrationRecord.TestConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo>() { calibrationRecord.UUTInfo };
            // Cold-junction compensation follows the task's TCCJC_Mode. Int_Ref selects the inner
            // mode with CJCValue 0, and any other mode selects the fixed mode with the task's
            // TCCJC_Value; for example, a non-Int_Ref mode with value 25 gives fixed mode at 25.
            calibrationRecord.TestConfiguration.Profile = new TCIndicatorCalibrationProfile()
            {
                Cycles = 1,
                UpValue = scanedTask.TaskCalInfo.UUTOutputMax,
                DownValue = scanedTask.TaskCalInfo.UUTOutputMin,
                ValueUnit = scanedTask.TaskCalInfo.UUTOutputUnit,
                SetPointNumber = GetSingleBNoNaNCount(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList),
                DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,
                CJCModeSelected = scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode == CJCModeEnum.Int_Ref ? CJCMode.CJCMode_Inner : CJCMode.CJCMode_Fixed,
                CJCValue = scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode == CJCModeEnum.Int_Ref ? 0 : scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Value,
            };
            // Set points are divided after the profile, including its cold-junction settings, is
            // fully assigned.
            calibrationRecord.TestConfiguration.Profile.Points = calibrationRecord.TestConfiguration.Profile.AutoDivideSetPoints(calibrationRecord.UUTConfiguration);
            // Thermocouple test data get the JJG617 flag under a JJG standard, mirroring the RTD
            // method.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                calibrationRecord.AsFoundData = new Process_TC_Indicator_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting()) { IsJJG617 = true };
                calibrationRecord.AsLeftData = new Process_TC_Indicator_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting()) { IsJJG617 = true };
            }
            else
            {
                calibrationRecord.AsFoundData = new Process_TC_Indicator_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
                calibrationRecord.AsLeftData = new Process_TC_Indicator_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            }


            // Verifier falls back to the logged-in user only when the task gave no operator.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.Verifier))
            {
                calibrationRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
            }

            // 如果UUTName为null，将UUTID赋给UUTName
            if (string.IsNullOrEmpty(calibrationRecord.UUTInfo.UUTName))
            {
                // Applied last, after the record number was already built from the original
                // UUTName.
                calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTID;
            }
            #endregion

            // Returns the record instance produced by the helper calls above.
            return calibrationRecord;
        }


    }

}
