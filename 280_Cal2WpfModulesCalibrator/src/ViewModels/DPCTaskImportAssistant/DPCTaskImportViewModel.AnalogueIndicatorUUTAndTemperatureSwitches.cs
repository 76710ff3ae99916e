/*
 * Turns a scanned DPC task (Task22X) into a CalibrationRecord for an analogue indicator with a
 * thermocouple or RTD input, or for a temperature switch. SetPro_AnalogueIndicatorUUTInfo fills
 * the record's UUT info from the task, builds the calibration profile from the task's input range
 * and CJC settings, divides set points and then creates as-found and as-left test data on top of
 * that profile. ImportP_TemperatureSwitches runs its own setup step and copies the measured set
 * and reset values of each cycle into the test data. It then keeps only the stage the task ran in,
 * calculates the results and saves the record, adding its number to the caller's list. Both
 * methods work on the record passed in and return or save it, and they rely on shared view-model
 * state such as IsNotMatchUUT, P_uutTypeList and ImportTaskCount.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Comm.Data.DPC;
using Selbera.Comm.Devices.APC2;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    using SwitchTripType = Selbera.Comm.Data.DPC.SwitchTripType;
    using UUT = Cal2.DomainModel.UUT;
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Builds the analogue indicator setup in a fixed order: UUT info first, then common
        /// fields, then the profile, then set points, then test data. Each later step reads what
        /// the earlier ones wrote, so changing the order would leave the profile or test data built
        /// from incomplete info. The record is returned so callers can reassign it, as the helpers
        /// here do.
        /// </summary>
        CalibrationRecord SetPro_AnalogueIndicatorUUTInfo(CalibrationRecord calibrationRecord, Task22X scanedTask, bool isTC)
        {
            // Starts from a fresh configuration. The base profile only stands until the analogue
            // indicator profile is assigned after SetPro_CommUUTInfo.
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            calibrationRecord.JJGCalibrationMode = true;
            calibrationRecord.UUTInfo = new Pro_AnalogIndicatorGaugeInfo();
            // FirstOrDefault leaves UUTType null when P_uutTypeList holds no entry with ID 400080.
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 400080).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(400);
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
            UUT uut = null;
            // An unmatched UUT keeps only the scanned ID as its factory number. Otherwise
            // GetUUTDetailInfo looks up the UUT by that ID and returns the record with its details
            // filled in.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref uut);
            }
            // An "as" cast, so the lines below expect UUTInfo to still be the gauge info created
            // above.
            Pro_AnalogIndicatorGaugeInfo pro_UUT = calibrationRecord.UUTInfo as Pro_AnalogIndicatorGaugeInfo;
            pro_UUT.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            // The range goes through floatToDouble for the UUT info, while the profile built
            // further down takes the raw task values.
            double InputSignalLRV = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
            double InputSignalURV = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);
            pro_UUT.InputSignalURV = InputSignalURV;
            pro_UUT.InputSignalLRV = InputSignalLRV;
            pro_UUT.FullScaleAccuracy = scanedTask.TaskCalInfo.UUTFSError;
            // Resolution comes from the input decimals: 2 decimals gives 1 / 10^2 = 0.01, and 0
            // decimals gives 1.
            pro_UUT.Resolution = 1 / Math.Pow(10, scanedTask.TaskCalInfo.UUTInputDecimals);
            if (isTC)
            {
                // For thermocouples, the task's input app number picks the TC signal entry. Its
                // UUTTypeID is then looked up among the sub types of temperature types 200000 and
                // 200100, and InputSignalType stays null if none of them has that ID.
                List<TCSignalType> tcSignalTypeList = TCSignalType.GetTCSignals();
                long UUTTypeID = tcSignalTypeList.FirstOrDefault(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber).UUTTypeID;
                List<UUTType> InnerSignalTypeList = new List<UUTType>();
                InnerSignalTypeList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList);
                InnerSignalTypeList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList);
                pro_UUT.InputSignalType = InnerSignalTypeList.FirstOrDefault(t => t.UUTTypeID == UUTTypeID);
            }
            else
            {
                // For RTDs, the same app-number match is used, but the entry's SubUUTType is the
                // ID searched for, and only the sub types of type 200200 are checked.
                List<RTDSignalType> rTDSignalTypeList = RTDSignalType.GetRTDSignals();
                long UUTTypeID = rTDSignalTypeList.FirstOrDefault(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber).SubUUTType;
                List<UUTType> InnerSignalTypeList = new List<UUTType>();
                InnerSignalTypeList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList);
                pro_UUT.InputSignalType = InnerSignalTypeList.FirstOrDefault(t => t.UUTTypeID == UUTTypeID);
            }
            // Replaces any sub type list with exactly these two temperature sub types.
            pro_UUT.SubUUTType.SubUUTTypeList = new ObservableCollection<UUTType>();
            pro_UUT.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetTemperatureSubUUTType(40008010));
            pro_UUT.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetTemperatureSubUUTType(40008020));
            // Only a Linear task function maps to linear processing. Every other task function
            // becomes Square with non-linear processing.
            if (scanedTask.TaskCalInfo.UUTTransferFunc == Selbera.Comm.Data.DPC.TransferFunction.Linear)
            {
                pro_UUT.TransferFunction = DomainModel.TransferFunction.Linear;
                pro_UUT.ElectricSignalProcessingType = DomainModel.ElectricSignalProcessingType.Linear;
            }
            else
            {
                pro_UUT.TransferFunction = DomainModel.TransferFunction.Square;
                pro_UUT.ElectricSignalProcessingType = DomainModel.ElectricSignalProcessingType.NonLinear;
            }
            // Runs after the analogue-specific fields are set, so the common UUT fields are
            // applied last.
            calibrationRecord = SetPro_CommUUTInfo(calibrationRecord, scanedTask);
            // The profile runs a single cycle. Its set point count is the value
            // GetSingleBNoNaNCount returns for the as-found up-process output list. With the
            // Int_Ref CJC mode, CJC is inner with value 0. Any other mode uses a fixed CJC with
            // the task's TCCJC_Value.
            calibrationRecord.TestConfiguration.Profile = new Pro_Analogue_IndicatorCalibrationProfile()
            {
                Cycles = 1,
                InputSignalURV = scanedTask.TaskCalInfo.UUTInputMax,
                InputSignalLRV = scanedTask.TaskCalInfo.UUTInputMin,
                InputSignalUnit = scanedTask.TaskCalInfo.UUTInputUnit,
                SetPointNumber = GetSingleBNoNaNCount(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList),
                DivisionMethod = CalibrationPointDivisionMethod.Symmetric,
                CJCModeSelected = scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode == CJCModeEnum.Int_Ref ? CJCMode.CJCMode_Inner : CJCMode.CJCMode_Fixed,
                CJCValue = scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode == CJCModeEnum.Int_Ref ? 0 : scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Value
            };
            // Points are divided from the profile just assigned and the UUT configuration. The
            // test data below is created afterwards, so it is built on a profile that already has
            // its points.
            calibrationRecord.TestConfiguration.Profile.Points = calibrationRecord.TestConfiguration.Profile.AutoDivideSetPoints(calibrationRecord.UUTConfiguration);

            // Both branches create the same test data type. Only JJG records also get calibration
            // items.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                calibrationRecord.AsFoundData = new Pro_JJG951_2000_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
                calibrationRecord.AsLeftData = new Pro_JJG951_2000_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
                // Only items whose service condition is FirstCalibration are kept. The same
                // collection is passed to both as-found and as-left data.
                ObservableCollection<CalibrationItem> calibrtionItems = new ObservableCollection<CalibrationItem>(calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                calibrationRecord.AsFoundData.InitialCalibrationItems(calibrtionItems);
                calibrationRecord.AsLeftData.InitialCalibrationItems(calibrtionItems);
            }
            else
            {
                // Non-JJG records get test data without any calibration items set up.
                calibrationRecord.AsFoundData = new Pro_JJG951_2000_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
                calibrationRecord.AsLeftData = new Pro_JJG951_2000_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            }
            return calibrationRecord;
        }

        /// <summary>
        /// 导入温度量开关任务
        /// </summary>
        public void ImportP_TemperatureSwitches(Task22X scanedTask, CalibrationRecord calibrationRecord, ref String recordNos, bool isTC)
        {
            try
            {
                // The setup step supplies UUT info, the temperature switch profile and the test
                // data objects. The casts below expect it to have produced a
                // Pro_TemperatureSwitchCalibrationProfile and Pro_TemperatureSwitch_TestData.
                calibrationRecord = SetPro_TemperatureSwitchesUUTInfo(calibrationRecord, scanedTask, isTC);
                bool IsCalibratedAsFound = scanedTask.TaskCalInfo.IsCalibratedAsFound;
                bool IsCalibratedAsLeft = scanedTask.TaskCalInfo.IsCalibratedAsLeft;
                if (IsCalibratedAsFound)
                {
                    // Each enabled stage builds one set point item, which holds one entry per
                    // cycle. The cycle count for each stage comes from GetSwitchCycleCount.
                    int CycleCount = GetSwitchCycleCount(scanedTask, true);
                    ObservableCollection<Pro_TemperatureSwitch_SetPointData> switchProcessData = new ObservableCollection<Pro_TemperatureSwitch_SetPointData>();
                    Pro_TemperatureSwitch_SetPointData item = new Pro_TemperatureSwitch_SetPointData(calibrationRecord.AsFoundData, new CalibrationPointInfo());
                    // Only the first task calibration point and the first profile switch point are
                    // used, so a task is imported as a single switch point.
                    item.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[0];
                    item.CalibrationPoint = ((Pro_TemperatureSwitchCalibrationProfile)calibrationRecord.TestConfiguration.Profile).SwitchPoints[0];
                    item.SequenceNumber = 1;
                    // Cycle i reads entry i of the up list as the set value and entry i of the
                    // down list as the reset value. With 3 cycles, CycleIndex runs 1 to 3 from
                    // list entries 0 to 2.
                    for (int i = 0; i < CycleCount; i++)
                    {
                        Pro_TemperatureSwitch_SingleCyclePointData singleCyclePointData = new Pro_TemperatureSwitch_SingleCyclePointData(item.TestData);
                        singleCyclePointData.SequenceNumber = 1;
                        singleCyclePointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[0];
                        singleCyclePointData.CycleIndex = i + 1;
                        singleCyclePointData.SetValue = scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList[i];
                        singleCyclePointData.ResetValue = scanedTask.TaskCalData.CalDataAsFound.DownProcessOutputPointList[i];
                        item.SetPointDataList.Add(singleCyclePointData);
                    }
                    // A High trip type maps to High and every other trip type maps to Low. The
                    // task's deadband min and max become the item's switching limits.
                    SwitchOptions switchOptions = scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt;
                    item.Type = switchOptions.SwitchTripType == SwitchTripType.High ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;
                    item.MinSwitchingValue = switchOptions.SwitchDeadbandMin;
                    item.MaxSwitchingValue = switchOptions.SwitchDeadbandMax;
                    switchProcessData.Add(item);
                    ((Pro_TemperatureSwitch_TestData)calibrationRecord.AsFoundData).SwitchProcessData = new ObservableCollection<Pro_TemperatureSwitch_SetPointData>();
                    ((Pro_TemperatureSwitch_TestData)calibrationRecord.AsFoundData).SwitchProcessData = switchProcessData;
                }
                if (IsCalibratedAsLeft)
                {
                    // Same as the as-found block, but the values come from the as-left data.
                    int CycleCount = GetSwitchCycleCount(scanedTask, false);
                    ObservableCollection<Pro_TemperatureSwitch_SetPointData> switchProcessData = new ObservableCollection<Pro_TemperatureSwitch_SetPointData>();
                    Pro_TemperatureSwitch_SetPointData item = new Pro_TemperatureSwitch_SetPointData(calibrationRecord.AsLeftData, new CalibrationPointInfo());
                    item.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[0];
                    item.CalibrationPoint = ((Pro_TemperatureSwitchCalibrationProfile)calibrationRecord.TestConfiguration.Profile).SwitchPoints[0];
                    item.SequenceNumber = 1;
                    for (int i = 0; i < CycleCount; i++)
                    {
                        Pro_TemperatureSwitch_SingleCyclePointData singleCyclePointData = new Pro_TemperatureSwitch_SingleCyclePointData(item.TestData);
                        singleCyclePointData.SequenceNumber = 1;
                        singleCyclePointData.SetPoint = scanedTask.TaskCalInfo.TaskCalPointList[0];
                        singleCyclePointData.CycleIndex = i + 1;
                        singleCyclePointData.SetValue = scanedTask.TaskCalData.CalDataAsLeft.UpProcessOutputPointList[i];
                        singleCyclePointData.ResetValue = scanedTask.TaskCalData.CalDataAsLeft.DownProcessOutputPointList[i];
                        item.SetPointDataList.Add(singleCyclePointData);
                    }
                    SwitchOptions switchOptions = scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt;
                    item.Type = switchOptions.SwitchTripType == SwitchTripType.High ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;
                    item.MinSwitchingValue = switchOptions.SwitchDeadbandMin;
                    item.MaxSwitchingValue = switchOptions.SwitchDeadbandMax;
                    switchProcessData.Add(item);
                    ((Pro_TemperatureSwitch_TestData)calibrationRecord.AsLeftData).SwitchProcessData = new ObservableCollection<Pro_TemperatureSwitch_SetPointData>();
                    ((Pro_TemperatureSwitch_TestData)calibrationRecord.AsLeftData).SwitchProcessData = switchProcessData;
                }
                // Only the stage the task was run in is kept. An as-found task drops the as-left
                // data. An as-left task drops the as-found data, since only as-left was measured.
                if (scanedTask.CalState == ExcuteState.AsFound)
                {
                    calibrationRecord.AsLeftData = null;
                }
                else if (scanedTask.CalState == ExcuteState.AsLeft)
                {
                    if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        calibrationRecord.AsFoundData = null;
                    }
                    else
                    {
                        calibrationRecord.AsFoundData = null;
                    }
                }
                // Data that was dropped above is skipped. UUT info is reassigned before Calculate,
                // so the result uses the final UUT details.
                if (calibrationRecord.AsFoundData != null)
                {
                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsFoundData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                }
                // When both stages remain, which only happens if CalState is neither AsFound nor
                // AsLeft, the as-left result overwrites the as-found result.
                if (calibrationRecord.AsLeftData != null)
                {
                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    calibrationRecord.AsLeftData.Calculate();
                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                }
                // Only a successful save adds to the caller's record list and to the import count.
                bool IsSave = CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                if (IsSave)
                {
                    // Each saved record appends its number in brackets plus two spaces, so record
                    // R1 gives "[R1]  ".
                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                    ImportTaskCount = ImportTaskCount + 1;
                }
            }
            catch (Exception ex)
            {
                // Any failure during setup, calculation or save ends up here. It shows a message
                // with the task's UUT ID through DispatcherInvoke and logs the exception. Nothing
                // is rethrown, so the caller goes on with the next task, and recordNos and
                // ImportTaskCount stay unchanged for this one.
                String info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                String message = String.Format("{0} {1}", scanedTask.TaskCalInfo.UUTID, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(info, message);
                });
                Cal2Logger.Instance.Exception(ex);
            }

        }
    }
}
