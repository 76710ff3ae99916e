/*
 * Builds a calibration record for a moving-coil indicator from a scanned DPC task. The single
 * method resets the record's test configuration, then fills UUT identity and customer, and either
 * stores the raw factory number or looks up UUT detail depending on IsNotMatchUUT. Next it copies
 * range, accuracy and resolution, resolves the input signal type from the thermocouple or RTD
 * tables, and applies the common settings through SetPro_CommUUTInfo. Last it builds the profile,
 * divides its set points from UUTConfiguration and creates as-found and as-left test data from
 * that finished profile, so these steps must keep this order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Comm.Data.DPC;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Selbera.Comm.Data;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// isTC picks the thermocouple or RTD signal lookup; the record passed in is reassigned
        /// from each helper's return value and returned at the end.
        /// </summary>
        private CalibrationRecord SetPro_MovingCoilIndicatorUUTInfo(CalibrationRecord calibrationRecord, Task22X scanedTask, bool isTC)
        {
            // Replaces any earlier configuration so nothing from a previous import carries over;
            // the bare profile is a placeholder that is swapped for the moving-coil profile
            // further down.
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();

            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            calibrationRecord.JJGCalibrationMode = true;

            calibrationRecord.UUTInfo = new DomainModel.Calibration.UUTInfo.Process.Pro_MovingCoilIndicatorGaugeInfo();
            // Yields null when the type list has no entry with this ID.
            calibrationRecord.UUTInfo.UUTType = (from t in P_uutTypeList.AsEnumerable()
                                                 where t.UUTTypeID == 400070
                                                 select t).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(400);
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);

            // Without matching, the scanned ID is kept only as the factory number; otherwise
            // GetUUTDetailInfo fills the record and the UUT it returns through ref is not used
            // here.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
                UUT uut = null;
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref uut);
            }

            DomainModel.Calibration.UUTInfo.Process.Pro_MovingCoilIndicatorGaugeInfo info = calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.Process.Pro_MovingCoilIndicatorGaugeInfo;
            info.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // The info keeps the converted doubles, while the profile below takes the scanned
            // values directly.
            double min = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
            double max = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);
            info.InputSignalURV = max;
            info.InputSignalLRV = min;
            info.FullScaleAccuracy = scanedTask.TaskCalInfo.UUTFSError;//默认极限误差
            // Resolution comes from the decimal count, e.g. 2 decimals gives 1 / 10^2 = 0.01 and 0
            // decimals gives 1.
            info.Resolution = 1 / Math.Pow(10, scanedTask.TaskCalInfo.UUTInputDecimals);

            List<TCSignalType> tcSignalList;
            List<UUTType> uutTypeList;
            List<RTDSignalType> rtdSignalList;
            List<UUTType> rtdSignalType;
            // Both paths match the table entry whose ADT31XItemAppNumber equals the scanned app
            // number, so that number must have an entry. The TC path takes UUTTypeID and searches
            // the sub-types of two temperature groups, while the RTD path takes SubUUTType and
            // searches one group. InputSignalType is null if no sub-type has that ID.
            if (isTC)
            {
                tcSignalList = TCSignalType.GetTCSignals();
                long typeId = tcSignalList.FirstOrDefault(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber).UUTTypeID;
                uutTypeList = new List<UUTType>();
                uutTypeList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList);
                uutTypeList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList);
                info.InputSignalType = uutTypeList.FirstOrDefault(t => t.UUTTypeID == typeId);
            }
            else
            {

                rtdSignalList = RTDSignalType.GetRTDSignals();
                long typeId = rtdSignalList.FirstOrDefault(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber).SubUUTType;
                rtdSignalType = new List<UUTType>();
                rtdSignalType.AddRange(UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList);
                info.InputSignalType = rtdSignalType.FirstOrDefault(t => t.UUTTypeID == typeId);
            }
            // Replaces the sub-type list with exactly these two fixed temperature sub-types.
            info.SubUUTType.SubUUTTypeList = new ObservableCollection<UUTType>();
            info.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetTemperatureSubUUTType(40007010));
            info.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetTemperatureSubUUTType(40007020));

            calibrationRecord = SetPro_CommUUTInfo(calibrationRecord, scanedTask);

            // One cycle with symmetric division; the point count is what GetSingleBNoNaNCount
            // returns for the as-found upward output points. External-reference CJC maps to fixed
            // mode with the scanned value, and any other mode maps to inner mode with 0.
            calibrationRecord.TestConfiguration.Profile = new Pro_MovingCoil_IndicatorCalibrationProfile
            {
                Cycles = 1,
                InputSignalURV = scanedTask.TaskCalInfo.UUTInputMax,
                InputSignalLRV = scanedTask.TaskCalInfo.UUTInputMin,
                InputSignalUnit = scanedTask.TaskCalInfo.UUTInputUnit,
                SetPointNumber = GetSingleBNoNaNCount(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList),
                DivisionMethod = CalibrationPointDivisionMethod.Symmetric,
                CJCModeSelected = scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode == CJCModeEnum.Ext_Ref ? CJCMode.CJCMode_Fixed : CJCMode.CJCMode_Inner,
                CJCValue = scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode != CJCModeEnum.Ext_Ref ? 0 : scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Value
            };

            // Division needs the profile just assigned and the UUTConfiguration set above.
            calibrationRecord.TestConfiguration.Profile.Points = calibrationRecord.TestConfiguration.Profile.AutoDivideSetPoints(calibrationRecord.UUTConfiguration);

            // Both branches build the same test data type, but only under JJG are calibration
            // items initialised, limited to first-calibration items; as-found and as-left receive
            // the same collection instance.
            if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
            {
                calibrationRecord.AsFoundData = new DomainModel.Calibration.TestData.ProcessNew.Pro_JJG186_1997_TestData(
                    calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
                calibrationRecord.AsLeftData = new DomainModel.Calibration.TestData.ProcessNew.Pro_JJG186_1997_TestData(
                    calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());

                var tempCollection = new ObservableCollection<CalibrationItem>(calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                calibrationRecord.AsFoundData.InitialCalibrationItems(tempCollection);
                calibrationRecord.AsLeftData.InitialCalibrationItems(tempCollection);
            }
            else
            {
                calibrationRecord.AsFoundData = new DomainModel.Calibration.TestData.ProcessNew.Pro_JJG186_1997_TestData(
                    calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
                calibrationRecord.AsLeftData = new DomainModel.Calibration.TestData.ProcessNew.Pro_JJG186_1997_TestData(
                    calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            }

            return calibrationRecord;
        }
    }
}
