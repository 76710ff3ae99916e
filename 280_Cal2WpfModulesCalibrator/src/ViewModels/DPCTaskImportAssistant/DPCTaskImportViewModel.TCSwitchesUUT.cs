/*
 * Turns a scanned DPC task for a thermocouple switch into a calibration record ready for testing.
 * The record's UUT info is filled from the task, and an existing UUT's details are merged in when
 * matching is on. The default UUT profile, calibration items, industry norms, record number,
 * dates, interval and environment are then loaded. Finally a thermocouple switch profile is built
 * with one point per counted set point, and As-Found and As-Left test data are created from it.
 * The order matters: the UUT type must be set before the profile and period lookups, and the
 * profile must be complete before the test data are built.
 */
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.MetrologyBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Diagnostics;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.Wpf.Modules.DataProgramBase;
using Selbera.Domain;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Selbera.Comm.Data.DPC;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    using SwitchTripType = Selbera.Comm.Data.DPC.SwitchTripType;
    /// <summary>
    /// dpc靶机导入任务viewmodel
    /// </summary>
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 数据实现
        /// <summary>
        /// 设置热电偶开关UUTInfo
        /// </summary>
        private CalibrationRecord SetTCSwitchesUUTInfo(CalibrationRecord calibrationRecord, Task22X scanedTask)
        {
            // The configuration starts with a placeholder profile so its properties can be set;
            // the profile is replaced by a thermocouple switch profile further down.
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            calibrationRecord.JJGCalibrationMode = true;
            // The UUT type is picked from the loaded type list by ID; if that ID is absent,
            // FirstOrDefault leaves UUTType null.
            calibrationRecord.UUTInfo
                = new DomainModel.Calibration.UUTInfo.Process.TCSwitchesGaugeInfo()
                {
                    UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 310030).FirstOrDefault(),
                    UUTClassification = UUTTypeHelper.GetUUTClassification(300)
                };
            // This alias is used only before the record may be reassigned by the calls below.
            UUTBaseInfo uutInfo = calibrationRecord.UUTInfo;

            #region 被校件参数状态
            uutInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            // phaseUUTCustomer returns the record, so the result is assigned back and later steps
            // work on whatever it returns.
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
            DomainModel.UUT uut = null;
            // Without UUT matching, the task's UUT ID is kept as the factory number; otherwise
            // GetUUTDetailInfo fills the record from the matching UUT and sets uut by reference,
            // which this method does not read afterwards.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref uut);
            }
            // The steps below require UUTInfo to still be a TCSwitchesGaugeInfo after the lookup;
            // otherwise this cast gives null and the next line throws.
            TCSwitchesGaugeInfo baseInfo = calibrationRecord.UUTInfo as TCSwitchesGaugeInfo;

            baseInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            //设置准确度，此时级数未知，将准确度保存为百分数
            if (scanedTask.TaskCalInfo.UUTOutputMax != scanedTask.TaskCalInfo.UUTOutputMin)
            {
                // The guard prevents division by zero when max equals min; in that case the
                // accuracy keeps its prior value. Example: an error of 0.5 over an output span of
                // 0 to 100 gives 0.5 / 100 * 100 = 0.5 percent.
                baseInfo.FullScaleAccuracy
                    = scanedTask.TaskCalInfo.UUTFSError / Math.Abs(scanedTask.TaskCalInfo.UUTOutputMax - scanedTask.TaskCalInfo.UUTOutputMin) * 100;
            }
            // The resolution comes from the input decimal count, for example 2 decimals gives 1 /
            // 10^2 = 0.01.
            baseInfo.Resolution = 1.0 / Math.Pow(10, scanedTask.TaskCalInfo.UUTInputDecimals);
            List<Unit> tempUnits = RTDSignalType.GetTemperatureList();
            List<TCSignalType> tcSignalTypes = TCSignalType.GetTCSignals();
            // The unit is matched by any of its names; if no temperature unit carries the task's
            // unit text, the selection is null.
            baseInfo.UnitSelected = tempUnits.FirstOrDefault(t => t.Names.Contains(scanedTask.TaskCalInfo.UUTInputUnit));
            // The thermocouple type is matched by application number and is null when no type
            // matches.
            baseInfo.TCSignalTypeSeleted = tcSignalTypes.FirstOrDefault(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber);
            // Up and down values come from the output range, while the profile range below uses
            // the input range.
            baseInfo.UpValue = scanedTask.TaskCalInfo.UUTOutputMax;
            baseInfo.DownValue = scanedTask.TaskCalInfo.UUTOutputMin;

            #endregion

            #region 校准项设置
            // The profile is looked up by the UUT type set above, so a null type affects what is
            // returned here.
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            // Items are initialised before the saved settings are loaded, and the item list is
            // copied to the record only after both steps.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

            // The first norm becomes the record's norm code and name, and every norm is copied
            // into the serializable list; with no norms these fields are left as they were.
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
            #endregion

            #region 计量信息状态
            SetRecordNo(calibrationRecord);
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                // Fallback when SetRecordNo leaves the number empty, for example a UUT name of
                // TS-01 gives RecordNoPrefix followed by TS-01.
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;
            }
            // The task's last update time is used as the calibration date, and the received date
            // is cleared.
            DateTime dt = GetDatetime(scanedTask.TaskUpdateTime);
            calibrationRecord.CalibrationInfo.CalibrationDate = dt;
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            // When no period is defined for this UUT, the interval value and type keep whatever
            // the record already held.
            CalibratingPeriodDefinition calibratingPeriod = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
            if (calibratingPeriod != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = calibratingPeriod.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = calibratingPeriod.DateType.ID;
            }
            calibrationRecord.CalibrationInfo.CalIntervalTypes =
                CalibrationIntervalDateType.GetData();
            // The due date is computed only when an interval value exists. That value comes either
            // from the period lookup above or from what the record already held.
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate =
                    CalibrationIntervalDateType.GetCalRecordDueDatetime(
                    calibrationRecord.CalibrationInfo.CalibrationDate,
                    calibrationRecord.CalibrationInfo.CalIntervalValue.Value,
                    calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            //get environment data
            GlobalDAO.GetEnvironmentInfo(calibrationRecord.CalibrationInfo);
            // These run after GetEnvironmentInfo, so the task's humidity and temperature override
            // the stored environment values.
            calibrationRecord.CalibrationInfo.Humidity = scanedTask.TaskCalInfo.TaskHumidity.ToString();
            calibrationRecord.CalibrationInfo.Temperature = scanedTask.TaskCalInfo.TaskTemperature.ToString();
            calibrationRecord.CalibrationInfo.Verifier = scanedTask.TaskCalInfo.TaskOperator;
            calibrationRecord.CalibrationInfo.UploadDate = DateTime.Now;//上传状态设置为已上传
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;//业务类型
            #endregion

            #region 配置参数
            // The record and its test configuration refer to each other, and the configuration
            // holds only this record and its UUT.
            calibrationRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            calibrationRecord.TestConfiguration.Configuration = calibrationRecord.UUTConfiguration;
            calibrationRecord.TestConfiguration.UUTType = calibrationRecord.UUTConfiguration.CurrentUUTType;
            calibrationRecord.TestConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            calibrationRecord.TestConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo>() { calibrationRecord.UUTInfo };
            // The count from GetSingleBNoNaNCount decides how many points are built, and the loop
            // reads that many entries from the start of the point list by index.
            int pn = GetSingleBNoNaNCount(scanedTask.TaskCalInfo.TaskCalPointList);
            calibrationRecord.TestConfiguration.Profile.SetPointNumber = pn;
            // CJC mode: internal reference gives the inner mode with a value of 0, and any other
            // mode gives the fixed mode with the task's CJC value.
            calibrationRecord.TestConfiguration.Profile = new TCSwitchesCalibrationProfile()
            {
                Range = new PressureRange(scanedTask.TaskCalInfo.UUTInputMin, scanedTask.TaskCalInfo.UUTInputMax, scanedTask.TaskCalInfo.UUTInputUnit),
                SetPointNumber = pn,
                Cycles = 1,//PARAM测量周期
                //过程TC开关
                CJCModeSelected = scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode == CJCModeEnum.Int_Ref ? CJCMode.CJCMode_Inner : CJCMode.CJCMode_Fixed,
                CJCValue = scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode != CJCModeEnum.Int_Ref ? scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Value : 0F
            };
            calibrationRecord.TestConfiguration.Profile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int j = 0; j < pn; j++)
            {
                Pro_SwitchCalibrationPointInfo p = new Pro_SwitchCalibrationPointInfo();
                // Sequence numbers are 1-based: j = 0 gives point 1.
                p.SequenceNumber = j + 1;
                p.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[j];
                //HTA优先接点设置 
                p.SwitchState = scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchSetState == SwitchState.Open ?
                SwitchSettingState.AlwaysOpen : SwitchSettingState.AlwaysClose;
                // A High trip type maps to High, and any other trip type maps to Low.
                p.Type = scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchTripType == SwitchTripType.High ?
                    PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;
                //死区上限 
                p.DeadBandMax = SetDecimalCount(scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchDeadbandMax);
                // Only the deadband maximum passes through SetDecimalCount; the minimum is taken
                // as it is.
                p.DeadBandMin = scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchDeadbandMin;
                calibrationRecord.TestConfiguration.Profile.Points.Add(p);
            }
            //AsFound
            calibrationRecord.AsFoundData = new Process_TC_Switches_TestData(
                calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile,
                new AccuracyGradesSetting());

            //AsLeft
            calibrationRecord.AsLeftData = new Process_TC_Switches_TestData(
                calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile,
                new AccuracyGradesSetting());
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.Verifier))
            {
                // When the task names no operator, the logged-in user becomes the verifier.
                calibrationRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
            }
            if (string.IsNullOrEmpty(calibrationRecord.UUTInfo.UUTName))
            {
                // When no UUT name came from the task or the lookup, the task's UUT ID is used
                // instead.
                calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTID;
            }
            #endregion
            // The returned object may differ from the one passed in, because the helper calls
            // above reassign it.
            return calibrationRecord;
        }
        #endregion
    }
}
