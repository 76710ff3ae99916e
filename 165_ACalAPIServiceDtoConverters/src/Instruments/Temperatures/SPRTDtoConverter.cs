/*
 * Converts standard platinum resistance thermometer (SPRT) records between the Cal2 domain model
 * and the ACal DTOs, plus their temperature test profiles. Both Convert overloads first have
 * TemperatureSensorDtoConverter copy the common sensor fields. They then map the wire type by
 * numeric ID or by enum member, and carry the LR and HR types across by matching enum member
 * names. Profile conversion goes to TemperatureDUTDtoConverter.
 */
using System;
using System.Text;
using Selbera.Domain;
using Selbera.ACal.Dto.Instruments;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    /// <summary>
    /// Pairs T_SPRT with the DTO instrument type Temperarure_SPRT, spelled as the DTO enum declares
    /// it.
    /// </summary>
    [InstrumentObjectConvert(UUTTypeConstant.T_SPRT, Selbera.ACal.Dto.Instruments.InstrumentType.Temperarure_SPRT)]
    public class SPRTDtoConverter : TemperatureSensorDtoConverter
    {
        /// <summary>
        /// Expects a domain SPRTInfo; any other record makes testUUT null, and the wire-type switch
        /// then throws.
        /// </summary>
        protected override Selbera.ACal.Dto.Instruments.Instrument Convert(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uutInfo)
        {
            var testUUT = uutInfo as Cal2.DomainModel.Calibration.UUTInfo.SPRTInfo;
            Selbera.ACal.Dto.Instruments.Temperatures.SPRTInfo result = new Selbera.ACal.Dto.Instruments.Temperatures.SPRTInfo();
            base.Convert(uutInfo, result);
            // Same ID table as the RTD converter: 0, 10, 15, 20 and 30 map to Unknown, Wire2,
            // Wire2To4, Wire3 and Wire4, and other IDs leave the DTO's initial value.
            switch (testUUT.WireType.ID)
            {
                case 0:
                    result.WireType = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Unknown;
                    break;
                case 10:
                    result.WireType = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire2;
                    break;
                case 15:
                    result.WireType = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire2To4;
                    break;
                case 20:
                    result.WireType = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire3;
                    break;
                case 30:
                    result.WireType = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire4;
                    break;
            }
            Selbera.ACal.Dto.Instruments.Temperatures.Data.SPRT_LR_Type lRType;
            // The two SPRT_LR_Type enums are distinct types, so values are matched by member name,
            // ignoring case. A domain member becomes the DTO member of the same name, and a name
            // the DTO enum lacks gives None. An undefined numeric value prints as digits, which
            // TryParse accepts as that same number.
            if (!Enum.TryParse(testUUT.LRType.ToString(), true, out lRType))
            {
                lRType = Selbera.ACal.Dto.Instruments.Temperatures.Data.SPRT_LR_Type.None;
            }
            result.LRType = lRType;

            Selbera.ACal.Dto.Instruments.Temperatures.Data.SPRT_HR_Type hRType;
            // HRType follows the same name-matching rule and also falls back to None.
            if (!Enum.TryParse(testUUT.HRType.ToString(), true, out hRType))
            {
                hRType = Selbera.ACal.Dto.Instruments.Temperatures.Data.SPRT_HR_Type.None;
            }
            result.HRType = hRType;

            return result;
        }
        /// <summary>
        /// Builds a domain SPRTInfo with UUTType from T_SPRT; the DTO must be the SPRT variant, or
        /// dtoInfo1 is null and the switch throws.
        /// </summary>
        protected override Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo Convert(Selbera.ACal.Dto.Instruments.Instrument dtoInfo)
        {
            var dtoInfo1 = dtoInfo as Selbera.ACal.Dto.Instruments.Temperatures.SPRTInfo;
            Cal2.DomainModel.Calibration.UUTInfo.SPRTInfo acalInfo = new Cal2.DomainModel.Calibration.UUTInfo.SPRTInfo { UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_SPRT) };
            base.Convert(dtoInfo, acalInfo);
            // Unlisted DTO wire values default to Wire4, as in the RTD converter.
            switch (dtoInfo1.WireType)
            {
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Unknown:
                    acalInfo.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Unknow;
                    break;
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire2:
                    acalInfo.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire2;
                    break;
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire3:
                    acalInfo.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire3;
                    break;
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire4:
                    acalInfo.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire4;
                    break;
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire2To4:
                    acalInfo.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire2To4;
                    break;
                default:
                    acalInfo.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire4;
                    break;
            }
            Cal2.MetrologyBase.Temperatures.Conversions.SPRT_LR_Type lRType;
            // Names are matched in the opposite direction here, so LR and HR types survive a round
            // trip only for member names both enums share.
            if (!Enum.TryParse(dtoInfo1.LRType.ToString(), true, out lRType))
            {
                lRType = Cal2.MetrologyBase.Temperatures.Conversions.SPRT_LR_Type.None;
            }
            acalInfo.LRType = lRType;

            Cal2.MetrologyBase.Temperatures.Conversions.SPRT_HR_Type hRType;
            if (!Enum.TryParse(dtoInfo1.HRType.ToString(), true, out hRType))
            {
                hRType = Cal2.MetrologyBase.Temperatures.Conversions.SPRT_HR_Type.None;
            }
            acalInfo.HRType = hRType;

            return acalInfo;
        }

        /// <summary>
        /// Returns null for a null profile; otherwise TemperatureDUTDtoConverter fills a new
        /// TemperatureDUTTestProfile.
        /// </summary>
        public override Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase ConvertProfile(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null)
            { return null; }
            var profile = dutProfile as Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureDUTCalibrationProfile;
            var result = new Selbera.ACal.Dto.Profiles.Temperatures.TemperatureDUTTestProfile();
            TemperatureDUTDtoConverter.ConvertProfile(profile, result);
            return result;
        }

        /// <summary>
        /// Casts to TemperatureDUTTestProfile and lets TemperatureDUTDtoConverter fill a new domain
        /// calibration profile.
        /// </summary>
        public override Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase ConvertProfile(Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase dutProfile)
        {
            var profile = dutProfile as Selbera.ACal.Dto.Profiles.Temperatures.TemperatureDUTTestProfile;
            var result = new Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureDUTCalibrationProfile();
            TemperatureDUTDtoConverter.ConvertProfile(profile, result);
            return result;
        }
    }
}
