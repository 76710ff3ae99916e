/*
 * Builds device-under-test records for a pressure switch, an I/P converter, a pressure transmitter
 * and a temperature indicator from an imported ScanedTask. Each method first sets the type and
 * classification codes, then passes the object to Initialize_UUTBaseInfo for the shared fields. It
 * then fills range, units, resolution and accuracy from the task's instrument data. Tolerance
 * always comes from the first entry of the error list. The switch and I/P converter paths look up
 * the accuracy in a global grade list; on a miss they add it to a custom list and save that list
 * to CalSettings. When IsImportingDUT is set, the switch and indicator paths also attach a
 * calibration profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Device;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Selbera.Domain;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Unit = Selbera.Domain.Unit;
using UnitConverter = Selbera.Domain.UnitConverter;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TaskImportHelpers : DPCEXTaskImportViewModel
    {
        #region private
        /// <summary>
        /// 初始化压力开关UUT信息
        /// </summary>
        /// <param name="scanedTask">任务对象数据</param>
        /// <param name="uutInfo">uut信息</param>
        /// <param name="tempUUT">临时uut对象</param>
        /// <returns>压力开关UUT对象</returns>
        private PressureSwitchInfo Initialize_PressureSwitchUUT(ScanedTask scanedTask, ref PressureSwitchInfo uutInfo, ref UUT tempUUT)
        {
            // The type and classification codes are set before Initialize_UUTBaseInfo runs, so
            // that call receives an object that already carries them. Its result replaces uutInfo,
            // which through ref is also the caller's variable.
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(100400);
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as PressureSwitchInfo;

            double lrv = scanedTask.Instrument.inputRange.lRV;
            double urv = scanedTask.Instrument.inputRange.uRV;
            // The unit text is parsed and passed through UnitConversion before its symbol is
            // taken. The range, and later the calibration point, therefore carry the converted
            // symbol.
            string symbol = UnitConversion(Unit.Parse(scanedTask.Instrument.inputRange.Unit)).Symbol;
            uutInfo.Range = new PressureRange(lrv, urv, symbol);
            uutInfo.SensorType = SetUUTPressureSensorType(scanedTask.PressureInstrument.pressureType);
            uutInfo.Accuracy = new PressureAccuracy();

            // The default profile stored for this UUT type decides the accuracy style: the JJG
            // standard gives verification-level accuracy, and any other standard gives full-span
            // accuracy.
            UUTConfiguration currentUUTConfig = UUTProfileDAO.GetDefaultUUTProfile(uutInfo.UUTType);

            if ((currentUUTConfig.StandardType == IndustryStandardType.JJG))
            {
                uutInfo.Accuracy.Type = AccuracyType.VerificationLevel;
            }
            else
            {
                uutInfo.Accuracy.Type = AccuracyType.FullSpan;
            }

            // Tolerance is the first error entry's value rounded to that entry's own decimal
            // count, so 0.2499 with 2 decimals becomes 0.25. Index 0 is read directly, so that
            // entry must exist.
            double tolerance = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
            // The resolution lookup takes the span as an absolute difference, so a 0 to 1.6 range
            // and a reversed one both give a span of 1.6.
            double resolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(urv - lrv), tolerance);
            uutInfo.Resolution = resolution;
            // AccuracyStr is built only after both Type and FSPercent are set, so the string
            // reflects both.
            uutInfo.Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(tolerance, 7);
            uutInfo.AccuracyStr = uutInfo.Accuracy.ToString();

            double accuracy;
            try
            {
                double fSPercent = uutInfo.Accuracy.FSPercent;
                // First throws when no stored grade lies within 1e-5 of FSPercent. A FSPercent of
                // 0.25 matches a stored 0.25, while 0.3 with no such entry goes to the catch.
                accuracy = (from t in GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.AsEnumerable()
                            where Math.Abs(t - fSPercent) < 1e-5
                            select t).First();
            }
            catch
            {
                // Any exception from the lookup ends here. The grade is appended to the custom
                // list in memory, and the whole list is joined with colons and written under the
                // SwitchPressureGauge key of CalSettings.
                GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.Add(uutInfo.Accuracy.FSPercent);

                SystemSetDAO systemSetDAO = new SystemSetDAO("", "CalSettings");
                systemSetDAO.SetValue("", "CalSettings",
                    "CustomAccuracyList", "SwitchPressureGauge"
                    , GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));

                systemSetDAO.Save();
            }

            // The service condition comes from the global default. Both regulation settings start
            // as unregulated with a high trip, whatever the task holds.
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            uutInfo.RegulateSetPoint = RegulateType.UnRegulate;
            uutInfo.RegulateDifferentGap = RegulateType.UnRegulate;
            uutInfo.TripType = PressureSwitchTripType.High;

            // Only during a DUT import does the switch get a one-point calibration profile built
            // from the task's set point.
            if (IsImportingDUT)
            {
                SwitchCalibrationPointInfo calibrationPoint = new SwitchCalibrationPointInfo();
                calibrationPoint.SequenceNumber = 1;
                calibrationPoint.Unit = symbol;
                // The set point is rounded to 7 decimals by Math.Round and then by RoundDouble45
                // at the same precision. Its tolerance reuses the instrument tolerance.
                calibrationPoint.SetPoint = Math.Round((double)scanedTask.PressureInstrument.setPoint, 7);
                calibrationPoint.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);
                calibrationPoint.SetPointTolerance = DecimalDigitsRound.RoundDouble45(tolerance, 7);
                // The dead band limits are copied without unit conversion, while the point's unit
                // is the converted symbol from the range.
                calibrationPoint.DeadBandMin = scanedTask.PressureInstrument.deadZone.lRV;
                calibrationPoint.DeadBandMax = scanedTask.PressureInstrument.deadZone.uRV;
                // actionType 0 maps to a high set point; every other value maps to low.
                calibrationPoint.Type = scanedTask.PressureInstrument.actionType == 0 ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;

                // The profile holds one positive set point, no negative ones and a single cycle.
                // It shares the same Range object as uutInfo.
                PressureSwitchCalibrationProfile profile = new PressureSwitchCalibrationProfile();
                profile.Range = uutInfo.Range;
                profile.SetPointNumber = 1;
                profile.NegativeSetPointNumber = 0;
                profile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>() { calibrationPoint };
                profile.Cycles = 1;

                uutInfo.DUTProfile = profile;
            }

            return uutInfo;
        }

        /// <summary>
        /// 初始化IP转换器信息
        /// </summary>
        /// <param name="scanedTask">任务对象数据</param>
        /// <param name="uutInfo">uut信息</param>
        /// <param name="tempUUT">临时uut对象</param>
        /// <returns>IP转换器UUT信息</returns>
        private IPConvertersInfo Initialize_IPConverterUUT(ScanedTask scanedTask, ref IPConvertersInfo uutInfo, ref UUT tempUUT)
        {
            // 获取UUT类型
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(1001100);
            // The order matches the switch path: codes first, then base info, whose result
            // replaces the ref argument.
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as IPConvertersInfo;

            // The input side is an electric signal whose unit symbol comes straight from the
            // parsed text, without UnitConversion, unlike the pressure output below.
            uutInfo.InputSignal = new Signal();
            uutInfo.InputSignal.Type = SignalType.ElectricSignal;
            uutInfo.InputSignal.LRV = scanedTask.Instrument.inputRange.lRV;
            uutInfo.InputSignal.URV = scanedTask.Instrument.inputRange.uRV;
            uutInfo.InputSignal.Unit = Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;

            double lrv = scanedTask.Instrument.outputRange.lRV;
            double urv = scanedTask.Instrument.outputRange.uRV;
            string symbol = UnitConversion(Unit.Parse(scanedTask.Instrument.outputRange.Unit)).Symbol;

            // OutputSignal and Range are two separate PressureRange objects built from the same
            // output limits, so changing one later leaves the other as it was.
            uutInfo.OutputSignal = new PressureRange(lrv, urv, symbol);
            uutInfo.Range = new PressureRange(lrv, urv, symbol);
            double tolerance = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
            // Resolution is one step in the output range's last decimal place; 2 decimals gives 1
            // / 10^2 = 0.01.
            uutInfo.Resolution = 1.0 / Math.Pow(10, scanedTask.Instrument.outputRange.Decimals);

            uutInfo.TransferFunction = ConvertTransferFunction(scanedTask.Instrument.Transformation);
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            uutInfo.SensorType = SetUUTPressureSensorType(scanedTask.PressureInstrument.pressureType);
            uutInfo.Accuracy = new PressureAccuracy();

            UUTConfiguration currentUUTConfig = UUTProfileDAO.GetDefaultUUTProfile(uutInfo.UUTType);

            if ((currentUUTConfig.StandardType == IndustryStandardType.JJG))
            {
                uutInfo.Accuracy.Type = AccuracyType.VerificationLevel;
            }
            else
            {
                uutInfo.Accuracy.Type = AccuracyType.FullSpan;
            }

            uutInfo.Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(tolerance, 7);
            uutInfo.AccuracyStr = uutInfo.Accuracy.ToString();

            double accuracy;
            try
            {
                double fSPercent = uutInfo.Accuracy.FSPercent;
                // The match searches the I/P converter grade list, not the switch list, using the
                // same 1e-5 window.
                accuracy = (from t in GlobalParam.Instance.IPConverters.Accuracy.AccuracyList.AsEnumerable()
                            where Math.Abs(t - fSPercent) < 1e-5
                            select t).First();
            }
            catch
            {
                // Nothing matched in the IP converter grade list, so the value goes into that
                // list's custom grades, and the whole custom list is written to settings below.
                GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList.Add(uutInfo.Accuracy.FSPercent);

                SystemSetDAO systemSetDAO = new SystemSetDAO("", "CalSettings");
                // The IPConverters key keeps these custom grades apart from the switch grades
                // saved under SwitchPressureGauge.
                systemSetDAO.SetValue("", "CalSettings",
                    "CustomAccuracyList", "IPConverters"
                    , GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));

                systemSetDAO.Save();
            }

            return uutInfo;
        }

        /// <summary>
        /// 初始化压力变送器的UUT信息
        /// </summary>
        /// <param name="scanedTask">任务对象数据</param>
        /// <param name="uutInfo">uut信息</param>
        /// <param name="tempUUT">临时uut对象</param>
        /// <returns>压力变送器UUT对象</returns>
        private PressureSensorInfo Initialize_PressureSensorUUT(ScanedTask scanedTask, ref PressureSensorInfo uutInfo, ref UUT tempUUT)
        {
            // This path has no grade-list check and no DUT profile; it only fills the record.
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(100600);
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);

            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as PressureSensorInfo;

            double lrv = scanedTask.Instrument.inputRange.lRV;
            double urv = scanedTask.Instrument.inputRange.uRV;
            string symbol = UnitConversion(Unit.Parse(scanedTask.Instrument.inputRange.Unit)).Symbol;
            uutInfo.Range = new PressureRange(lrv, urv, symbol);


            // Resolution here follows the tolerance's decimal count, not the range's, so a
            // tolerance with 3 decimals gives 0.001.
            uutInfo.Resolution = 1.0 / Math.Pow(10, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
            // The output signal limits and unit are taken as given; only the pressure input unit
            // goes through UnitConversion.
            uutInfo.OutputSignalUnit = Unit.Parse(scanedTask.Instrument.outputRange.Unit).Symbol;
            uutInfo.OutputSignalLRV = scanedTask.Instrument.outputRange.lRV;
            uutInfo.OutputSignalURV = scanedTask.Instrument.outputRange.uRV;
            // Linearity, working line and a disabled power supply are fixed defaults, not read
            // from the task.
            uutInfo.SensorLinearType = SensorLinearType.Linear;
            uutInfo.SensorWorkLine = SensorWorkLine.EndpointTranslationLine;
            uutInfo.SensorType = SetUUTPressureSensorType(scanedTask.PressureInstrument.pressureType);
            uutInfo.TransferFunction = ConvertTransferFunction(scanedTask.Instrument.Transformation);
            uutInfo.PowerSupplyUnit = ElectricSignalUnit.Disable.Name;
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            uutInfo.Accuracy = new PressureAccuracy();
            UUTConfiguration currentUUTConfig = UUTProfileDAO.GetDefaultUUTProfile(uutInfo.UUTType);

            if ((currentUUTConfig.StandardType == IndustryStandardType.JJG))
            {
                uutInfo.Accuracy.Type = AccuracyType.VerificationLevel;
            }
            else
            {
                uutInfo.Accuracy.Type = AccuracyType.FullSpan;
            }

            double tolerance = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
            uutInfo.Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(tolerance, 7);
            uutInfo.AccuracyStr = uutInfo.Accuracy.ToString();

            return uutInfo;
        }


        /// <summary>
        /// 初始化温度显示仪表的UUT信息
        /// </summary>
        /// <param name="scanedTask">任务对象数据</param>
        /// <param name="uutInfo">uut信息</param>
        /// <param name="tempUUT">临时uut对象</param>
        /// <returns>温度显示仪表UUT对象</returns>
        private Pro_TemperatureIndicatorGaugeInfo Initialize_TemperatureIndicatorUUT(ScanedTask scanedTask, ref Pro_TemperatureIndicatorGaugeInfo uutInfo, ref UUT tempUUT)
        {
            // The indicator keeps its input unit as a parsed Unit object rather than a symbol
            // string, unlike the pressure paths.
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(400010);
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(400);

            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as Pro_TemperatureIndicatorGaugeInfo;

            // 工况
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            uutInfo.InputSignalURV = scanedTask.Instrument.inputRange.uRV;
            uutInfo.InputSignalLRV = scanedTask.Instrument.inputRange.lRV;
            uutInfo.InputSignalUnit = Unit.Parse(scanedTask.Instrument.inputRange.Unit);
            double tolerance = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
            // The rounded tolerance goes directly into FullScaleAccuracy, with no PressureAccuracy
            // object and no grade-list check.
            uutInfo.FullScaleAccuracy = tolerance;
            // Resolution is one step in the input range's last decimal place; 1 decimal gives 0.1.
            uutInfo.Resolution = 1.0 / Math.Pow(10, scanedTask.Instrument.inputRange.Decimals);

            // Sensor types are gathered from the sub-type lists of three temperature UUT families.
            // The task's sensor name must equal a Name exactly, or InputSignalType becomes null.
            List<UUTType> uutList = new List<UUTType>();
            uutList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList);
            uutList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList);
            uutList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList);
            uutInfo.InputSignalType = uutList.FirstOrDefault(t => t.Name == scanedTask.TempInstrument.Sensor);

            // Only during a DUT import does the indicator get a symmetric profile with two points.
            if (IsImportingDUT)
            {
                Pro_Digital_IndicatorCalibrationProfile griderProfile = new Pro_Digital_IndicatorCalibrationProfile();
                griderProfile.InputSignalURV = uutInfo.InputSignalURV;
                griderProfile.InputSignalLRV = uutInfo.InputSignalLRV;
                griderProfile.InputSignalUnit = Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;

                griderProfile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                // coldCompensateType 0 selects internal cold-junction compensation; any other
                // value selects a fixed compensation value.
                griderProfile.CJCModeSelected = scanedTask.TempInstrument.coldCompensateType == 0 ? CJCMode.CJCMode_Inner : CJCMode.CJCMode_Fixed;
                // The compensation value is given in Celsius and converted into the input range's
                // unit. A NaN result is stored as 0, so the float field never holds NaN.
                double coldCompensateValue = UnitConverter.Transfer(scanedTask.TempInstrument.coldCompensateVal, TemperatureUnit.C, Unit.Parse(scanedTask.Instrument.inputRange.Unit));

                griderProfile.CJCValue = double.IsNaN(coldCompensateValue) ? 0f : (float)coldCompensateValue;
                griderProfile.SetPointNumber = 2;

                griderProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();

                // The points sit at the lower and upper input limits, each rounded to 7 decimals
                // and numbered 1 and 2 in that order. A 0 to 400 range gives points at 0 and 400.
                CalibrationPointInfo cinfo = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(scanedTask.Instrument.inputRange.lRV, 7), griderProfile.InputSignalUnit);
                cinfo.SequenceNumber = 1;
                griderProfile.Points.Add(cinfo);

                CalibrationPointInfo cinfo1 = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(scanedTask.Instrument.inputRange.uRV, 7), griderProfile.InputSignalUnit);
                cinfo1.SequenceNumber = 2;
                griderProfile.Points.Add(cinfo1);
                // A single cycle runs through both points.
                griderProfile.Cycles = 1;

                uutInfo.DUTProfile = griderProfile;
            }

            return uutInfo;
        }
        #endregion
    }
}
