/*
 * Builds a calibration record for an RTD switch gauge from a scanned Task22X and returns it. The
 * method first resets the record's test configuration, then fills the UUT data, either from the
 * scanned ID alone or through a lookup. Next it derives the gauge fields from the task's ranges,
 * loads the default UUT profile and its calibration items, and sets the norms, record number,
 * dates, interval and environment. Last, it builds an RTD switch profile with one point per set
 * point and creates as-found and as-left test data from that profile.
 */
using System;
using System.Linq;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Selbera.Domain;
using C = Cal2.DomainModel.Calibration;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Several helpers (phaseUUTCustomer, GetUUTDetailInfo) return a record that is assigned
        /// back to calibrationRecord, so later steps work on whatever those helpers return.
        /// </summary>
        private C.CalibrationRecord SetRTDSwitchesUUTInfo(C.CalibrationRecord calibrationRecord, Task22X scanedTask)
        {
            // Replaces any existing test configuration and profile with fresh ones, so nothing
            // from an earlier configuration carries over.
            calibrationRecord.TestConfiguration = new DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new DomainModel.Calibration.Profiles.CalibrationProfileBase();
            calibrationRecord.CalibrationInfo.BusinessType = DomainModel.TestConfiguration.BusinessType.Calibration;
            calibrationRecord.JJGCalibrationMode = true;
            //构造UUT对象
            calibrationRecord.UUTInfo = new RTDSwitchesGaugeInfo();
            // The type comes from P_uutTypeList by its ID; it is null when no entry matches, and
            // the default profile lookup later receives that null.
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable<Cal2.Wpf.ModuleBase.UUTType>().Where<Cal2.Wpf.ModuleBase.UUTType>(t => t.UUTTypeID == 300030).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(300);
            //UUTName
            calibrationRecord.UUTInfo.UUTName =  scanedTask.TaskCalInfo.UUTName;
            //UUT客户名称
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
            //UUTID工厂编码
            DomainModel.UUT UUTsys = null;
            // With IsNotMatchUUT set, only the factory number is copied from the scanned ID;
            // otherwise GetUUTDetailInfo looks up details for that ID and may fill UUTsys.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref UUTsys);
            }

            // The gauge-specific fields below are set through this typed view of the same UUT
            // object.
            var gaugeInfo = calibrationRecord.UUTInfo as RTDSwitchesGaugeInfo;

            gaugeInfo.ServiceCondition = DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;
            // Equal output limits would make the span zero, so the accuracy is then left as it was
            // rather than divided by zero.
            if (scanedTask.TaskCalInfo.UUTOutputMax != scanedTask.TaskCalInfo.UUTOutputMin)
            {
                // Accuracy is the full-scale error as a percent of the output span, rounded to 3
                // places; for example, an error of 0.5 over outputs 0 to 200 gives 0.5 / 200 * 100
                // = 0.25.
                gaugeInfo.FullScaleAccuracy = Math.Round(scanedTask.TaskCalInfo.UUTFSError / Math.Abs(scanedTask.TaskCalInfo.UUTOutputMax - scanedTask.TaskCalInfo.UUTOutputMin) * 100f, 3);
            }
            // Resolution is one unit in the last input decimal; for example, 2 decimals gives 1 /
            // 10^2 = 0.01.
            gaugeInfo.Resolution = 1 / Math.Pow(10, scanedTask.TaskCalInfo.UUTInputDecimals);

            //信号量程
            var temperatureList = RTDSignalType.GetTemperatureList();
            //indicator type
            var indicatorTypeList = RTDSignalType.GetRTDIndicatorSignals();
            // The signal type matched by the task's app number becomes the selection, or null if
            // none matches.
            gaugeInfo.RTDSignalTypeSeleted = indicatorTypeList.FirstOrDefault(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber);
            //temperarture type
            gaugeInfo.UnitSelected = temperatureList.FirstOrDefault(t => t.Names.Contains(scanedTask.TaskCalInfo.UUTInputUnit));

            gaugeInfo.UpValue = scanedTask.TaskCalInfo.UUTOutputMax;
            gaugeInfo.DownValue = scanedTask.TaskCalInfo.UUTOutputMin;

            // The default profile must be loaded before its calibration items are initialized and
            // their settings loaded; each call receives it wrapped in a one-item collection.
            calibrationRecord.UUTConfiguration = DataAccess.Config.UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            DataAccess.Config.CalibrationItemHelper.Init(new System.Collections.ObjectModel.ObservableCollection<DomainModel.TestConfiguration.UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            //校准项目
            DataAccess.GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<DomainModel.TestConfiguration.UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);
            // The record's item config takes the same list that the two calls above just filled.
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            //默认规程
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null)
            {
                // The first norm supplies the default code and name, and every norm is copied into
                // the serializable list; with null or no norms these fields stay untouched.
                if (calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt<DomainModel.TestConfiguration.IndustryNorm>(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt<DomainModel.TestConfiguration.IndustryNorm>(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<C.SerializableIndustryNorm>();
                    foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        C.SerializableIndustryNorm sz = new C.SerializableIndustryNorm(item);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(sz);
                    }
                }
            }
            SetRecordNo(calibrationRecord);
            // When SetRecordNo leaves the number empty, it falls back to the prefix followed by
            // the UUT name.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;
            }

            calibrationRecord.CalibrationInfo.CalibrationDate = GetDatetime(scanedTask.TaskUpdateTime);

            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            // The interval comes from the period definition found for this UUT; with none found,
            // the interval fields keep their earlier values.
            DomainModel.CalibratingPeriodDefinition calItem = DataAccess.DataClass.CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
            if (calItem != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = calItem.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = calItem.DateType.ID;
            }
            calibrationRecord.CalibrationInfo.CalIntervalTypes = DomainModel.Common.CalibrationIntervalDateType.GetData();
            // The due date is computed only when CalIntervalValue is set at this point.
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

            // The environment info loaded here comes first so that the scanned humidity,
            // temperature and operator assigned next replace it.
            DataAccess.GlobalDAO.GetEnvironmentInfo(calibrationRecord.CalibrationInfo);
            calibrationRecord.CalibrationInfo.Humidity = scanedTask.TaskCalInfo.TaskHumidity.ToString();
            calibrationRecord.CalibrationInfo.Temperature = scanedTask.TaskCalInfo.TaskTemperature.ToString();
            calibrationRecord.CalibrationInfo.Verifier = scanedTask.TaskCalInfo.TaskOperator;
            calibrationRecord.CalibrationInfo.UploadDate = System.DateTime.Now;
            calibrationRecord.CalibrationInfo.BusinessType = DomainModel.TestConfiguration.BusinessType.Calibration;

            //<!-- TestConfiguration -->
            calibrationRecord.TestConfiguration.CalibrationRecords = new System.Collections.ObjectModel.ObservableCollection<C.CalibrationRecord>() { calibrationRecord };
            // The test configuration points back to this record's own configuration, UUT type and
            // UUT object, and its record list holds only this record.
            calibrationRecord.TestConfiguration.Configuration = calibrationRecord.UUTConfiguration;
            calibrationRecord.TestConfiguration.UUTType = calibrationRecord.UUTConfiguration.CurrentUUTType;
            calibrationRecord.TestConfiguration.CallEntry = DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            calibrationRecord.TestConfiguration.UUTObjects = new System.Collections.ObjectModel.ObservableCollection<UUTBaseInfo>() { calibrationRecord.UUTInfo };
            // This count bounds the loop below, which reads TaskCalPointList by index, so the
            // count must not exceed that list's length.
            int countOfTheSetPoint = GetSingleBNoNaNCount(scanedTask.TaskCalInfo.TaskCalPointList);
            calibrationRecord.TestConfiguration.Profile.SetPointNumber = countOfTheSetPoint;
            // The base profile is replaced by an RTD switch profile with one cycle, the same set
            // point count, and a range built from the input min, max and unit.
            calibrationRecord.TestConfiguration.Profile = new RTDSwitchesCalibrationProfile { Range = new MetrologyBase.PressureRange(scanedTask.TaskCalInfo.UUTInputMin, scanedTask.TaskCalInfo.UUTInputMax, scanedTask.TaskCalInfo.UUTInputUnit), SetPointNumber = countOfTheSetPoint, Cycles = 1 };
            calibrationRecord.TestConfiguration.Profile.Points = new System.Collections.ObjectModel.ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
            // Sequence numbers start at 1; for example, a count of 3 yields points 1, 2 and 3 from
            // entries 0 to 2.
            for (int i = 0; i < countOfTheSetPoint; i++)
            {
                DomainModel.Calibration.CalibrationPoint.Pro_SwitchCalibrationPointInfo pro_switchCalibrationPointInfo = new DomainModel.Calibration.CalibrationPoint.Pro_SwitchCalibrationPointInfo();
                pro_switchCalibrationPointInfo.SequenceNumber = (i + 1);
                // Each set point takes the entry of TaskCalPointList at index i.
                pro_switchCalibrationPointInfo.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[i];
                // Every point shares the task's single switch option: Open maps to AlwaysOpen and
                // any other state to AlwaysClose.
                pro_switchCalibrationPointInfo.SwitchState = scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchSetState == Selbera.Comm.Data.DPC.SwitchState.Open ? DomainModel.Calibration.CalibrationPoint.SwitchSettingState.AlwaysOpen : DomainModel.Calibration.CalibrationPoint.SwitchSettingState.AlwaysClose;
                // A High trip type maps to High and any other type maps to Low.
                pro_switchCalibrationPointInfo.Type = scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchTripType == Selbera.Comm.Data.DPC.SwitchTripType.High ? DomainModel.PressureSwitchSetPointControlType.High : DomainModel.PressureSwitchSetPointControlType.Low;
                pro_switchCalibrationPointInfo.DeadBandMax = SetDecimalCount(scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchDeadbandMax);
                pro_switchCalibrationPointInfo.DeadBandMin = scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchDeadbandMin;
                calibrationRecord.TestConfiguration.Profile.Points.Add(pro_switchCalibrationPointInfo);
            }
            //校准数据
            calibrationRecord.AsFoundData = new Process_RTD_Switches_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new C.AccuracyGradesSetting());
            calibrationRecord.AsLeftData = new Process_RTD_Switches_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new C.AccuracyGradesSetting());

            // When the task carries no operator, the logged-in user's name becomes the verifier.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.Verifier))
            {
                calibrationRecord.CalibrationInfo.Verifier = DomainModel.TestConfiguration.GlobalParam.Instance.LoginUser.UserName;
            }

            // When no UUT name was set, the scanned UUT ID is used as the name.
            if (string.IsNullOrEmpty(calibrationRecord.UUTInfo.UUTName))
            {
                calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTID;
            }
            return calibrationRecord;
        }
    }
}
