/*
 * Converts one scanned Task22X calibration task into a CalibrationRecord for a temperature
 * transmitter whose input is a thermocouple or an RTD signal. The record is filled in a fixed
 * order: a fresh test configuration, the business type, the UUT identity and customer, the
 * electrical input and output parameters, the spec step in SetPro_CommUUTInfo, and then a
 * transmitter profile whose points are divided automatically. As-found and as-left test data are
 * built last because they take the finished UUT info and profile. The isTC flag picks which signal
 * table resolves the input type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.UUT.Views;
using Microsoft.Win32;
using Selbera.Comm.Data.DPC;
using Selbera.Comm.Devices.TAU;
using Selbera.Domain;
using System.Linq;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Views;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 校准参数

        /// <summary>
        /// 将Task22X条目转换为CalibrationRecord
        /// </summary>
        /// <param name="calibrationRecord"></param>
        /// <param name="scanedTask"></param>
        /// <param name="isTC"></param>
        /// <returns></returns>
        CalibrationRecord SetPro_TransmittersUUTInfo(CalibrationRecord calibrationRecord, Task22X scanedTask, bool isTC)
        {
            #region TestProgramConfiguration

            //创建TestProgramConfiguration
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            //创建CalibrationProfile
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            #endregion

            #region CalibrationInfo
            // The business type is fixed to Calibration for every task imported through this path.
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;

            #endregion

            #region UUTintro

            // A fresh UUTInfo of the transmitter type replaces any existing one, so the later cast
            // to Pro_TemperatureTransmitterGaugeInfo depends on this assignment.
            calibrationRecord.JJGCalibrationMode = true;

            // 创建UUTInfo
            calibrationRecord.UUTInfo = new Pro_TemperatureTransmitterGaugeInfo();
            // Looks the UUT type up by the fixed ID 400020; FirstOrDefault leaves UUTType null if
            // the list has no such entry.
            calibrationRecord.UUTInfo.UUTType =
                P_uutTypeList
                .AsEnumerable()
                .Where(t => t.UUTTypeID == 400020)
                .FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(400);
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            // The helper returns the record, and that return value replaces the local one.
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);

            Cal2.DomainModel.UUT localUUT = null;
            // When the UUT is not matched, the task's UUTID is stored directly as the factory
            // number and no detail lookup runs; otherwise GetUUTDetailInfo fills the UUT details.
            if (IsNotMatchUUT)    // 将工装号当成出厂编号使用
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            else
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref localUUT);

            #endregion

            #region ElectronParam

            var tmpCalType = calibrationRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;

            tmpCalType.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            tmpCalType.FullScaleAccuracy = scanedTask.TaskCalInfo.UUTFSError;
            // Resolution comes from the input decimal count, for example 2 decimals gives 1 / 10^2
            // = 0.01.
            tmpCalType.Resolution = 1 / Math.Pow(10, scanedTask.TaskCalInfo.UUTInputDecimals);
            // The range limits stored on the UUT info go through floatToDouble; the profile
            // further down casts the same task values to float directly.
            double lrv = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
            double urv = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);

            tmpCalType.InputSignalURV = urv;
            tmpCalType.InputSignalLRV = lrv;

            // 输入信号类型
            if (isTC)
            {
                // A thermocouple type is found by matching the task's input app number against the
                // TC signal table, then resolved among the sub types of 200000 and 200100.
                List<TCSignalType> tempTypeList = TCSignalType.GetTCSignals();
                long uutTypeID = tempTypeList.FirstOrDefault(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber).UUTTypeID;
                List<UUTType> subUUTTypeList = new List<UUTType>();
                subUUTTypeList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList);
                subUUTTypeList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList);
                tmpCalType.InputSignalType = subUUTTypeList.FirstOrDefault(t => t.UUTTypeID == uutTypeID);

            }
            else
            {
                // An RTD type is matched the same way, but it uses the SubUUTType field and
                // searches only the sub types of 200200.
                List<RTDSignalType> tempTypeList = RTDSignalType.GetRTDSignals();
                long uutTypeID = tempTypeList.FirstOrDefault(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber).SubUUTType;

                List<UUTType> subUUTTypeList = new List<UUTType>();
                subUUTTypeList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList);
                tmpCalType.InputSignalType = subUUTTypeList.FirstOrDefault(t => t.UUTTypeID == uutTypeID); ;
            }

            // The input unit matches when the task's unit string is one of a temperature entry's
            // Names; if nothing matches, the unit stays null.
            tmpCalType.InputSignalUnit = RTDSignalType.GetTemperatureList().FirstOrDefault(t => t.Names.Contains(scanedTask.TaskCalInfo.UUTInputUnit));

            // Default, Pulse, Hz and CJC output app numbers select sub type 40002020 from the UUT
            // type and map the HART process value. Every other output selects 40002010, and in
            // that case no HART item is set.
            if (scanedTask.UUTOutputAppNumber == default(AppMEANumber) || scanedTask.UUTOutputAppNumber == AppMEANumber.Pulse || scanedTask.UUTOutputAppNumber == AppMEANumber.Hz || scanedTask.UUTOutputAppNumber == AppMEANumber.CJC)
            {
                tmpCalType.SubUUTType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 40002020).FirstOrDefault();

                switch (scanedTask.TaskCalInfo.TaskSpecialOption.HartProcessValue)
                {
                    case HARTProcess.AO:
                        tmpCalType.HARTProcessItem = Cal2.DomainModel.HART.AO;
                        break;
                    case HARTProcess.Percent:
                        tmpCalType.HARTProcessItem = Cal2.DomainModel.HART.Percent;
                        // Percent overrides the input-derived resolution with 0.001, rounded to 7
                        // digits.
                        tmpCalType.Resolution = (Cal2.Util.DecimalDigitsRound.RoundDouble45((1 / Math.Pow(10, 3)), 7));
                        break;
                    case HARTProcess.PV:
                        tmpCalType.HARTProcessItem = Cal2.DomainModel.HART.PV;
                        break;
                    case HARTProcess.LoopCurrent:
                        tmpCalType.HARTProcessItem = Cal2.DomainModel.HART.LOOP;
                        break;
                    // An unmapped HART value leaves HARTProcessItem unchanged.
                    default:
                        break;
                }
            }
            else
            {
                tmpCalType.SubUUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(40002010);

            }
            tmpCalType.OutputSignalURV = scanedTask.TaskCalInfo.UUTOutputMax;
            tmpCalType.OutputSignalLRV = scanedTask.TaskCalInfo.UUTOutputMin;
            // The output unit matches on either Name or DisplayName.
            tmpCalType.OutputSignalUnit = ElectricSignalUnit.GetProUnits().Find(t => t.Name == scanedTask.TaskCalInfo.UUTOutputUnit || t.DisplayName == scanedTask.TaskCalInfo.UUTOutputUnit);
            // The chosen sub type's child list is replaced with the same four sub types, in a
            // fixed order, whichever branch picked it.
            tmpCalType.SubUUTType.SubUUTTypeList = new ObservableCollection<UUTType>();

            tmpCalType.SubUUTType.SubUUTTypeList.Add(Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(40002010));
            tmpCalType.SubUUTType.SubUUTTypeList.Add(Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(40002040));
            tmpCalType.SubUUTType.SubUUTTypeList.Add(Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(40002020));
            tmpCalType.SubUUTType.SubUUTTypeList.Add(Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(40002030));

            //转换函数
            if (scanedTask.TaskCalInfo.UUTTransferFunc == Selbera.Comm.Data.DPC.TransferFunction.Linear)
            {
                tmpCalType.TransferFunction = Cal2.DomainModel.TransferFunction.Linear;
            }
            else
            {
                tmpCalType.TransferFunction = Cal2.DomainModel.TransferFunction.Square;
            }

            #endregion

            #region UUTSPEC

            // This runs only after the input and output ranges, units and transfer function are
            // set on the UUT info. Its returned record replaces the local one.
            calibrationRecord = SetPro_CommUUTInfo(calibrationRecord, scanedTask);

            #endregion

            #region TestProfile
            // The placeholder CalibrationProfileBase created at the top is replaced here with a
            // one-cycle symmetric profile. The set point count comes from the as-found upward
            // output point list. The internal reference CJC mode gives the inner mode with value
            // 0; any other mode gives the fixed mode with the task's CJC value.
            calibrationRecord.TestConfiguration.Profile = new Pro_TransmittersCalibrationProfile
            {
                Cycles = 1,
                InputSignalURV = (float)scanedTask.TaskCalInfo.UUTInputMax,
                InputSignalLRV = (float)scanedTask.TaskCalInfo.UUTInputMin,
                InputSignalUnit = scanedTask.TaskCalInfo.UUTInputUnit,
                SetPointNumber = GetSingleBNoNaNCount(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList),
                DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,               
                CJCModeSelected = (scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode == CJCModeEnum.Int_Ref ? Cal2.DomainModel.Calibration.Profiles.Process.CJCMode.CJCMode_Inner : Cal2.DomainModel.Calibration.Profiles.Process.CJCMode.CJCMode_Fixed),
                CJCValue = scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode == CJCModeEnum.Int_Ref ? 0 : scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Value,
            };


            // UUTConfiguration must be attached before AutoDivideSetPoints, which divides the
            // points from that same configuration.
            calibrationRecord.TestConfiguration.Profile.UUTConfiguration = calibrationRecord.UUTConfiguration;
            //自动产生测试点
            calibrationRecord.TestConfiguration.Profile.Points = calibrationRecord.TestConfiguration.Profile.AutoDivideSetPoints(
                calibrationRecord.UUTConfiguration);
            // Test data is built from the finished UUT info and the divided profile, so it has to
            // come after point generation. As-found and as-left each get their own
            // AccuracyGradesSetting instance.
            calibrationRecord.AsFoundData = new Pro_Transmitter_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());

            calibrationRecord.AsLeftData = new Pro_Transmitter_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());

            // The logged-in user becomes verifier only when no verifier is already set.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.Verifier))
            {
                calibrationRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
            }
            // If the task and the detail lookup left the name empty, the UUTID is used as the UUT
            // name.
            if (string.IsNullOrEmpty(calibrationRecord.UUTInfo.UUTName))
            {
                calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTID;
            }

            #endregion


            // The returned record may be a different instance from the one passed in, because
            // several helpers above return replacements.
            return calibrationRecord;
        }
        #endregion



    }
}
