/*
 * Turns a scanned task into a calibration record for a circuit detector. The record's test
 * configuration is reset, the UUT details and input range are taken from the task, and the input
 * signal type is looked up in the thermocouple or RTD tables. A profile is then built, its points
 * are divided, and empty as-found and as-left test data are attached. Under the JJG standard, both
 * data sets are also seeded with first-calibration items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.CalibratorBase;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.UUT;
using Selbera.Comm.Data.DPC;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.LabDevices;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;

    /// <summary>
    ///  DPC任务导入ViewModel
    /// </summary>
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Needs a non-null CalibrationInfo on the incoming record. Helpers may hand back a
        /// different record, so the result of each helper call is reassigned and returned at the
        /// end.
        /// </summary>
        private Cal2.DomainModel.Calibration.CalibrationRecord SetPro_CircuitDetectorUUTInfo(Cal2.DomainModel.Calibration.CalibrationRecord calibrationRecord, Task22X scanedTask, bool isTC)
        {
            // Replaces any existing configuration. The base profile set here is swapped for the
            // circuit detector profile further down.
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            calibrationRecord.JJGCalibrationMode = true;

            //被检对象UUT  电流闭路回路检测仪
            calibrationRecord.UUTInfo = new Pro_CircuitDetectorInfo();
            // FirstOrDefault leaves UUTType null if type 400040 is missing from P_uutTypeList.
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 400040).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(400);
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
            UUT uutDetail = null;
            // When IsNotMatchUUT is set, the task's UUTID is only stored as the factory number.
            // Otherwise GetUUTDetailInfo fills in the record from that ID.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref uutDetail);
            }
            // The as cast gives null if a helper left a UUTInfo of another type, and the next line
            // would then throw.
            Pro_CircuitDetectorInfo uutInfo = calibrationRecord.UUTInfo as Pro_CircuitDetectorInfo;

            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            double inputMin = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
            double inputMax = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);
            uutInfo.InputSignalURV = inputMax;
            uutInfo.InputSignalLRV = inputMin;
            uutInfo.FullScaleAccuracy = (double)scanedTask.TaskCalInfo.UUTFSError;

            // Resolution comes from the count of input decimals. For example, 2 decimals gives 1 /
            // 10^2 = 0.01, and 0 decimals gives 1.
            uutInfo.Resolution = 1 / (Math.Pow(10, scanedTask.TaskCalInfo.UUTInputDecimals));


            //信号类型
            if (isTC)
            {
                var temperatureTypeList = TCSignalType.GetTCSignals();
                // FirstOrDefault followed by .UUTTypeID throws NullReferenceException when no
                // thermocouple signal has the task's app number.
                long supTypeId = temperatureTypeList.FirstOrDefault(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber).UUTTypeID;
                List<UUTType> TCList = new List<UUTType>();
                // Subtypes from both group 200000 and group 200100 are searched for the ID.
                // InputSignalType stays null if neither group has it.
                TCList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList);
                TCList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList);
                uutInfo.InputSignalType = TCList.FirstOrDefault(t => t.UUTTypeID == supTypeId);
            }
            else
            {
                List<RTDSignalType> temperatureTypeList = RTDSignalType.GetRTDSignals();
                // The RTD table supplies SubUUTType rather than UUTTypeID, and only group 200200
                // is searched.
                long supTypeId = temperatureTypeList.FirstOrDefault(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber).SubUUTType;
                List<UUTType> RTDLIST = new List<UUTType>();
                RTDLIST.AddRange(UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList);
                uutInfo.InputSignalType = RTDLIST.FirstOrDefault(t => t.UUTTypeID == supTypeId);
            }
            // Runs after the input signal type is set, so the common UUT fields are filled in on
            // the completed UUT info.
            calibrationRecord = SetPro_CommUUTInfo(calibrationRecord, scanedTask);
            // 测量配置信息
            TestProgramConfiguration porgram = calibrationRecord.TestConfiguration;
            Pro_CircuitDetectorCalibrationProfile profile = new Pro_CircuitDetectorCalibrationProfile();
            profile.Cycles = 1;
            profile.InputSignalURV = scanedTask.TaskCalInfo.UUTInputMax;
            profile.InputSignalLRV = scanedTask.TaskCalInfo.UUTInputMin;
            profile.InputSignalUnit = scanedTask.TaskCalInfo.UUTInputUnit;
            // The set point count is taken from the as-found upscale output point list of the
            // task.
            profile.SetPointNumber = GetSingleBNoNaNCount(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList);
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            // Int_Ref maps to the inner CJC mode with a value of 0. Every other mode maps to the
            // fixed mode with the task's TCCJC_Value. This also applies to RTD tasks.
            profile.CJCModeSelected = scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode == CJCModeEnum.Int_Ref ? Cal2.DomainModel.Calibration.Profiles.Process.CJCMode.CJCMode_Inner : Cal2.DomainModel.Calibration.Profiles.Process.CJCMode.CJCMode_Fixed;
            profile.CJCValue = scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode == CJCModeEnum.Int_Ref ? 0 : scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Value;
            porgram.Profile = profile;
            (calibrationRecord.TestConfiguration.Profile as Pro_CircuitDetectorCalibrationProfile).IsRoundTrip = true;

            
            // Placed after the new profile is assigned, so the divided points replace those of the
            // circuit detector profile rather than the discarded base profile.
            calibrationRecord.TestConfiguration.Profile.Points = calibrationRecord.TestConfiguration.Profile.AutoDivideSetPoints(calibrationRecord.UUTConfiguration);
            
            if (calibrationRecord.UUTConfiguration.StandardType==IndustryStandardType.JJG)
            {
                // Under JJG, both data sets are flagged IsJJF1171 and built with fresh accuracy
                // grade settings.
                calibrationRecord.AsFoundData = new Pro_JJF1171_2007_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile,new AccuracyGradesSetting()) { IsJJF1171 = true };
                calibrationRecord.AsLeftData = new Pro_JJF1171_2007_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting()) { IsJJF1171 = true };
                // Only configured items whose ServiceCondition is FirstCalibration are kept. The
                // same collection instance is passed to both data sets.
                var calibrationItems = new ObservableCollection<CalibrationItem>(calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                calibrationRecord.AsFoundData.InitialCalibrationItems(calibrationItems);
                calibrationRecord.AsLeftData.InitialCalibrationItems(calibrationItems);
            }
            else
            {
                // For other standards, the data sets get no flag and no calibration items.
                calibrationRecord.AsFoundData = new Pro_JJF1171_2007_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
                calibrationRecord.AsLeftData = new Pro_JJF1171_2007_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            }
            return calibrationRecord;
        }
    }
}
