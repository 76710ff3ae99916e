/*
 * Converts temperature-process digital display instruments and their calibration profiles between
 * the calibration domain model and the ACal DTOs, in both directions. The attribute registers the
 * converter for PRO_TEMPERATURE_DISPLAY and InstrumentType.Process_TemperatureDisplay. Each method
 * casts its argument to the display-specific type, creates a new target, lets the
 * TemperatureProcessGaugeDtoConverter base overload copy the common fields, and then copies the
 * display-specific fields. Unlike the analog indicator, the display profile carries a channel
 * count and a CJC value and has no switch points.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.TemperatureProcess;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.TemperatureProcess;
using ACalAPIService.DtoConverters.Attributes;
using Selbera.Domain;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.Wpf.ModuleBase;
using PhysicalQuantityRange = Selbera.ACal.Dto.PhysicalQuantityRange;

namespace ACalAPIService.DtoConverters.Instruments.TemperatureProcess
{
    /// <summary>
    /// 工艺数字显示表DtoConverter
    /// </summary>
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_TEMPERATURE_DISPLAY, InstrumentType.Process_TemperatureDisplay)]
    public class Process_TemperatureDisplayDtoConverter : TemperatureProcessGaugeDtoConverter
    {
        /// <summary>
        /// 被检表转换：UUTInfo-->DUT
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <returns></returns>
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            // The argument must be a Pro_TemperatureDisplayGaugeInfo; otherwise the as-cast yields
            // null and reading its fields below throws.
            var uutInfo_2 = uutInfo as Pro_TemperatureDisplayGaugeInfo;
            var dtoIns = new Process_TemperatureDisplay();
            base.Convert(uutInfo_2, dtoIns);

            dtoIns.SubUUTType = DataConvertorHelper.Instance.ConvertSubUUTType(uutInfo_2.SubUUTType);

            // The unit is carried across as text: the domain unit's Display string is parsed into
            // the DTO unit, and the reverse Convert parses Unit.Value back into the domain unit.
            dtoIns.InputRange = new PhysicalQuantityRange(uutInfo_2.InputSignalLRV
                , uutInfo_2.InputSignalURV
                , Selbera.ACal.Dto.Unit.Parse(uutInfo_2.InputSignalUnit.Display));
            dtoIns.Graduation = DataConvertorHelper.Instance.ConvertSensorGraduation(uutInfo_2.InputSignalType);

            // Both conditions must hold: the gauge must be a deviation-simulation gauge and its
            // selected simulation type must be Deviation. Otherwise the deviation values keep the
            // new DTO's defaults.
            if (uutInfo_2.IsDeviationSimulationGauge && uutInfo_2.SelectedSimulationType == SimulationType.Deviation)
            {
                dtoIns.NegativeDeviationValue = uutInfo_2.NegativeDeviationValue;
                dtoIns.PositiveDeviationValue = uutInfo_2.PositiveDeviationValue;
            }
            return dtoIns;
        }

        /// <summary>
        /// 被检表转换：DUT-->UUTInfo
        /// </summary>
        /// <param name="dtoIns"></param>
        /// <returns></returns>
        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            // The argument must be a Process_TemperatureDisplay; a different type gives a null
            // cast and the reads below throw.
            var dtoIns_2 = dtoIns as Process_TemperatureDisplay;
            var uutInfo = new Pro_TemperatureDisplayGaugeInfo();
            base.Convert(dtoIns_2, uutInfo);

            // The classification and type are fixed to the temperature-process digital display
            // constants, replacing anything the base call may have set.
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS);
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_TEMPERATURE_DISPLAY);

            uutInfo.SubUUTType = DataConvertorHelper.Instance.ConvertSubUUTType(dtoIns_2.SubUUTType);
            uutInfo.InputSignalLRV = dtoIns_2.InputRange.LowerValue;
            uutInfo.InputSignalURV = dtoIns_2.InputRange.UpperValue;
            uutInfo.InputSignalUnit = Selbera.Domain.Unit.Parse(dtoIns_2.InputRange.Unit.Value);
            uutInfo.InputSignalType = DataConvertorHelper.Instance.ConvertSensorGraduation(dtoIns_2.Graduation);

            // Deviation values come back only for the simulation sub-type with simulation type
            // Deviation; for a simulation display of any other type, or for other sub-types, they
            // keep the defaults.
            if (dtoIns_2.SubUUTType == Selbera.ACal.Dto.Instruments.TemperatureProcess.Process_SubDUTType.PROCESS_TMPERATURE_DISPLAY_SIMULATION
                && dtoIns_2.SimulationType == Process_SimulationType.Deviation)
            {
                uutInfo.NegativeDeviationValue = dtoIns_2.NegativeDeviationValue;
                uutInfo.PositiveDeviationValue = dtoIns_2.PositiveDeviationValue;
            }
            return uutInfo;
        }

        /// <summary>
        /// 校准方案转换：DutProfile-->AcalProfile
        /// </summary>
        /// <param name="dutProfile"></param>
        /// <returns></returns>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            // A null profile returns null. Any other type than Pro_Display_CalibrationProfile
            // makes acalProfile null, and reading its fields then fails.
            if (dutProfile == null)
                return null;

            var acalProfile = dutProfile as Pro_Display_CalibrationProfile;
            var dtoProfile = new Process_TemperatureDisplayTestProfile();
            ConvertProfile(acalProfile, dtoProfile);

            // Channel count, temperature digits, CJC mode and CJC value are copied
            // unconditionally. The CJC mode alone goes through the helper, because the two models
            // use different mode types.
            dtoProfile.ChannelsCount = acalProfile.ChannelsCount;
            dtoProfile.TemperatureDigit = acalProfile.TemperatureDigit;
            dtoProfile.CJCModeType = DataConvertorHelper.Instance.ConvertCJCModeType(acalProfile.CJCModeSelected);
            dtoProfile.CJCValue = acalProfile.CJCValue;

            return dtoProfile;
        }

        /// <summary>
        /// 校准方案转换：AcalProfile-->DutProfile
        /// </summary>
        /// <param name="dtoProfile"></param>
        /// <returns></returns>
        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase _dtoProfile)
        {
            // A null DTO profile returns null; a DTO profile of another type makes the cast yield
            // null and fails on the first member read.
            if (_dtoProfile == null)
                return null;

            var dtoProfile = _dtoProfile as Process_TemperatureDisplayTestProfile;
            var acalProfile = new Pro_Display_CalibrationProfile();
            ConvertProfile(dtoProfile, acalProfile);

            acalProfile.ChannelsCount = dtoProfile.ChannelsCount;
            acalProfile.TemperatureDigit = dtoProfile.TemperatureDigit;

            // The CJC mode is translated back through the same helper used in the other direction,
            // so a profile converted there and back keeps its mode as long as that helper maps
            // both ways consistently.
            acalProfile.CJCModeSelected = DataConvertorHelper.Instance.ConvertCJCModeType(dtoProfile.CJCModeType);
            acalProfile.CJCValue = dtoProfile.CJCValue;

            return acalProfile;
        }
    }
}
