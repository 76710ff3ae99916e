/*
 * Translates an NTC or PTC thermistor thermometer between the domain ThermistorThermometerInfo and
 * its DTO in both directions, and converts its calibration profile with the shared
 * temperature-device profile mapping. Each Convert first calls the inherited sensor conversion for
 * the common fields. It then maps the thermistor sub-type, the RTD wire type and the formula
 * coefficients held in the technical indicator. Going to the DTO, the indicator is optional and
 * each null coefficient is skipped; coming back, a fresh indicator is always built and every
 * coefficient is copied.
 */
using System;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Data.Enum;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Temperatures;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase.Configuration;
using Instrument = Selbera.ACal.Dto.Instruments.Instrument;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.T_THERMISTOR, InstrumentType.Temperarure_Thermistor)]
    public class ThermistorThermometerDtoConverter : TemperatureSensorDtoConverter
    {
        /// <summary>
        /// acalInfo comes from an as cast, so uutInfo must be a ThermistorThermometerInfo, or the
        /// first member access throws.
        /// </summary>
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            var acalInfo = uutInfo as ThermistorThermometerInfo;
            var dtoInfo = new Selbera.ACal.Dto.Instruments.Temperatures.ThermistorThermometerInfo();
            base.Convert(uutInfo, dtoInfo);
            // Only the PTC and NTC sub-types are mapped; a missing or other sub-type leaves
            // GaugeType at the DTO's initial value.
            if (acalInfo.SubUUTType != null)
            {
                switch (acalInfo.SubUUTType.UUTTypeID)
                {
                    case Cal2.Wpf.ModuleBase.SubUUTTypeConstant.T_THERMISTOR_PTC:
                        dtoInfo.GaugeType = ThermistorThermometerType.PTC;
                        break;
                    case Cal2.Wpf.ModuleBase.SubUUTTypeConstant.T_THERMISTOR_NTC:
                        dtoInfo.GaugeType = ThermistorThermometerType.NTC;
                        break;
                    default:
                        break;
                }
            }
            // Wire IDs 0, 10, 15, 20 and 30 map to Unknown, Wire2, Wire2To4, Wire3 and Wire4.
            // Other IDs leave WireType unchanged.
            switch (acalInfo.WireType.ID)
            {
                case 0:
                    dtoInfo.WireType = RTDWireType.Unknown;
                    break;
                case 10:
                    dtoInfo.WireType = RTDWireType.Wire2;
                    break;
                case 15:
                    dtoInfo.WireType = RTDWireType.Wire2To4;
                    break;
                case 20:
                    dtoInfo.WireType = RTDWireType.Wire3;
                    break;
                case 30:
                    dtoInfo.WireType = RTDWireType.Wire4;
                    break;
                default:
                    break;
            }
            if (acalInfo.TechnicalIndicator != null)
            {
                // The formula type is set whenever an indicator exists, for PTC as well as NTC.
                // IsSteinhartHart selects SteinhartHartFormula; otherwise ExponentialFormula is
                // used.
                dtoInfo.NTCFormulaType = acalInfo.TechnicalIndicator.IsSteinhartHart ? NTCFormulaType.SteinhartHartFormula : NTCFormulaType.ExponentialFormula;
                // Each coefficient is copied only when it has a value; for example, a null
                // ParameterA leaves the DTO's ParameterA as it was.
                if (acalInfo.TechnicalIndicator.ParameterA != null) dtoInfo.ParameterA = (double)acalInfo.TechnicalIndicator.ParameterA;
                if (acalInfo.TechnicalIndicator.ParameterB != null) dtoInfo.ParameterB = (double)acalInfo.TechnicalIndicator.ParameterB;
                if (acalInfo.TechnicalIndicator.ParameterC != null) dtoInfo.ParameterC = (double)acalInfo.TechnicalIndicator.ParameterC;
                if (acalInfo.TechnicalIndicator.Tn != null) dtoInfo.Tn = (double)acalInfo.TechnicalIndicator.Tn;
                if (acalInfo.TechnicalIndicator.Rtn != null) dtoInfo.Rtn = (double)acalInfo.TechnicalIndicator.Rtn;
                if (acalInfo.TechnicalIndicator.Bp != null) dtoInfo.Bp = (double)acalInfo.TechnicalIndicator.Bp;
            }

            return dtoInfo;
        }

        /// <summary>
        /// dtoInfo must be the DTO ThermistorThermometerInfo. UUTType is fixed to the thermistor
        /// constant before the shared conversion runs.
        /// </summary>
        protected override UUTBaseInfo Convert(Instrument dtoInfo)
        {
            var acalInfo = dtoInfo as Selbera.ACal.Dto.Instruments.Temperatures.ThermistorThermometerInfo;
            ThermistorThermometerInfo result = new ThermistorThermometerInfo() { UUTType = UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.T_THERMISTOR) };
            base.Convert(dtoInfo, result);
            // Unlisted gauge types leave SubUUTType as the shared conversion left it, and the
            // IsNTC check further down reads it without a null check.
            switch (acalInfo.GaugeType)
            {
                case ThermistorThermometerType.PTC:
                    result.SubUUTType = UUTTypeHelper.GetUUTSubType(Cal2.Wpf.ModuleBase.SubUUTTypeConstant.T_THERMISTOR_PTC);
                    break;
                case ThermistorThermometerType.NTC:
                    result.SubUUTType = UUTTypeHelper.GetUUTSubType(Cal2.Wpf.ModuleBase.SubUUTTypeConstant.T_THERMISTOR_NTC);
                    break;
                default:
                    break;
            }
            // Switches on enum names rather than numbers, and anything unlisted becomes Wire4.
            switch (acalInfo.WireType)
            {
                case RTDWireType.Unknown:
                    result.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Unknow;
                    break;
                case RTDWireType.Wire2:
                    result.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire2;
                    break;
                case RTDWireType.Wire3:
                    result.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire3;
                    break;
                case RTDWireType.Wire4:
                    result.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire4;
                    break;
                case RTDWireType.Wire2To4:
                    result.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire2To4;
                    break;
                default:
                    result.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire4;
                    break;
            }
            // The indicator is always replaced. IsNTC is derived from the sub-type chosen above
            // rather than read from the DTO.
            result.TechnicalIndicator = new ThermistorThermometerIndicator();
            result.TechnicalIndicator.IsNTC = result.SubUUTType.UUTTypeID == Cal2.Wpf.ModuleBase.SubUUTTypeConstant.T_THERMISTOR_NTC;
            result.TechnicalIndicator.IsSteinhartHart = acalInfo.NTCFormulaType == NTCFormulaType.SteinhartHartFormula;
            // Coefficients are assigned unconditionally. A coefficient that was null on the domain
            // side, and so skipped going out, comes back as whatever value the DTO held.
            result.TechnicalIndicator.ParameterA = acalInfo.ParameterA;
            result.TechnicalIndicator.ParameterB = acalInfo.ParameterB;
            result.TechnicalIndicator.ParameterC = acalInfo.ParameterC;
            result.TechnicalIndicator.Tn = acalInfo.Tn;
            result.TechnicalIndicator.Rtn = acalInfo.Rtn;
            result.TechnicalIndicator.Bp = acalInfo.Bp;

            return result;
        }

        #region 转换Profile

        /// <summary>
        /// Null in gives null out, and the static TemperatureDUTDtoConverter helper does the
        /// copying.
        /// </summary>
        public override Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null) return null;
            var item = dutProfile as TemperatureDUTCalibrationProfile;
            TemperatureDUTTestProfile dto = new TemperatureDUTTestProfile();
            TemperatureDUTDtoConverter.ConvertProfile(item, dto);
            return dto;
        }

        /// <summary>
        /// 从Dto转换为Acal内部对象
        /// </summary>
        /// <returns>转换后的目标对象</returns>
        public override CalibrationProfileBase ConvertProfile(Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase dutProfile)
        {
            // There is no null check here; a null or differently typed input reaches the helper as
            // null.
            var profileDto = dutProfile as TemperatureDUTTestProfile;
            var profile = new TemperatureDUTCalibrationProfile();
            TemperatureDUTDtoConverter.ConvertProfile(profileDto, profile);
            return profile;
        }

        #endregion
    }
}
