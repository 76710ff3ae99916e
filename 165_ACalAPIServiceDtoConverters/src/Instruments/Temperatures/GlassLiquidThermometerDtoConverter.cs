/*
 * Converts glass liquid thermometer records between the Cal2 domain model and the Selbera ACal
 * DTOs in both directions, and converts their calibration profiles the same way. Each Convert
 * override builds a new target object and first lets the ThermometerDtoConverter base fill it from
 * the source. It then maps three type-specific fields. The sub-type ID maps to and from GaugeType,
 * the grade maps to and from a calibration level, and the work medium maps between a localized
 * fluid name and a ThermalFluidType position. Profile conversion is handed to
 * TemperatureDUTDtoConverter.
 */
using System.Collections.Generic;
using System.Linq;
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Helper;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Temperatures;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    /// <summary>
    /// The attribute pairs the glass liquid thermometer UUT type constant with its DTO
    /// InstrumentType.
    /// </summary>
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER, InstrumentType.Temperarure_GlassLiquidThermometer)]
    public class GlassLiquidThermometerDtoConverter : ThermometerDtoConverter
    {
        /// <summary>
        /// Domain to DTO: the input is cast with as, so a UUTBaseInfo of another subclass leaves
        /// acalUUTInfo null while base.Convert still receives the original object.
        /// </summary>
        protected override Instrument Convert(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uutInfo)
        {
            var acalUUTInfo = uutInfo as Cal2.DomainModel.Calibration.UUTInfo.GlassLiquidThermometerInfo;

            var dtoUUTInfo = new Selbera.ACal.Dto.Instruments.Temperatures.GlassLiquidThermometerInfo();
            base.Convert(uutInfo, dtoUUTInfo);
            // When SubUUTType is null the switch is skipped and GaugeType keeps the value the new
            // DTO was created with.
            if (acalUUTInfo.SubUUTType != null)
            {
                // The ID picks the gauge type; for example, 21000020 gives Oil, and any ID outside
                // the three listed cases falls back to General.
                switch (acalUUTInfo.SubUUTType.UUTTypeID)
                {
                    case 21000010:
                        dtoUUTInfo.GaugeType = GlassLiquidThermometerType.General;
                        break;
                    case 21000020:
                        dtoUUTInfo.GaugeType = GlassLiquidThermometerType.Oil;
                        break;
                    case 21000030:
                        dtoUUTInfo.GaugeType = GlassLiquidThermometerType.Coking;
                        break;
                    default:
                        dtoUUTInfo.GaugeType = GlassLiquidThermometerType.General;
                        break;
                }
            }
            // A missing grade is reported as Unknown rather than being parsed.
            if (acalUUTInfo.Grade == null)
            {
                dtoUUTInfo.Grade = GlassLiquidThermometerCalibrationLevel.Unknown;
            }
            else
            {

                GlassLiquidThermometerCalibrationLevel calibLevel;
                // Enum.TryParse ignores case when matching a name, and it also accepts a numeric
                // string as the enum's underlying value, so an ID's text becomes the level
                // directly; only text that is neither a name nor a number falls back to General.
                if (!System.Enum.TryParse<GlassLiquidThermometerCalibrationLevel>(acalUUTInfo.Grade.ID.ToString(), true, out calibLevel))
                    calibLevel = GlassLiquidThermometerCalibrationLevel.General;

                dtoUUTInfo.Grade = calibLevel;
            }

            // The medium is matched by exact string equality against localized names, so the
            // result depends on the language that LanguageHelper currently serves.
            var list = GetThermalFluidList();
            var index = list.FindIndex(t => t == acalUUTInfo.WorkMeidum);
            // The list position plus one becomes the enum value; for example, a medium equal to
            // the third list entry gives index 2 and so (ThermalFluidType)3, while no match gives
            // None.
            dtoUUTInfo.WorkMeidum = index != -1 ? (ThermalFluidType)(index + 1) : ThermalFluidType.None;

            return dtoUUTInfo;
        }

        /// <summary>
        /// DTO to domain: the domain object gets its UUTType from the glass liquid thermometer
        /// constant before base.Convert copies the shared part into it.
        /// </summary>
        protected override Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo Convert(Instrument dtoInfo)
        {
            var dtoUUTInfo = dtoInfo as Selbera.ACal.Dto.Instruments.Temperatures.GlassLiquidThermometerInfo;

            var acalUUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.GlassLiquidThermometerInfo
            {
                UUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER)
            };
            base.Convert(dtoInfo, acalUUTInfo);

            // None, General and any unlisted value all select sub-type 21000010, so the domain
            // side always receives a sub-type.
            switch (dtoUUTInfo.GaugeType)
            {
                case GlassLiquidThermometerType.None:
                case GlassLiquidThermometerType.General:
                    acalUUTInfo.SubUUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(21000010);
                    break;
                case GlassLiquidThermometerType.Oil:
                    acalUUTInfo.SubUUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(21000020);
                    break;
                case GlassLiquidThermometerType.Coking:
                    acalUUTInfo.SubUUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(21000030);
                    break;
                default:
                    acalUUTInfo.SubUUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(21000010);
                    break;
            }

            // DTO Unknown maps to the domain's Unknow level, and any value other than the three
            // listed becomes General.
            switch (dtoUUTInfo.Grade)
            {
                case GlassLiquidThermometerCalibrationLevel.Unknown:
                    acalUUTInfo.Grade = Cal2.MetrologyBase.Temperatures.GlassLiquidThermometerCalibrationLevel.Unknow;
                    break;
                case GlassLiquidThermometerCalibrationLevel.General:
                    acalUUTInfo.Grade = Cal2.MetrologyBase.Temperatures.GlassLiquidThermometerCalibrationLevel.General;
                    break;
                case GlassLiquidThermometerCalibrationLevel.Precision:
                    acalUUTInfo.Grade = Cal2.MetrologyBase.Temperatures.GlassLiquidThermometerCalibrationLevel.Precision;
                    break;
                default:
                    acalUUTInfo.Grade = Cal2.MetrologyBase.Temperatures.GlassLiquidThermometerCalibrationLevel.General;
                    break;
            }
            var list = GetThermalFluidList();
            var index = (int)dtoUUTInfo.WorkMeidum;
            // Enum value n selects list entry n-1, the inverse of the mapping above; value 0
            // (None) takes the first list entry.
            acalUUTInfo.WorkMeidum = index != 0 ? list[index - 1] : list.FirstOrDefault();

            return acalUUTInfo;
        }
        /// <summary>
        /// A null profile returns null; otherwise the fields of a new TemperatureDUTTestProfile are
        /// filled by TemperatureDUTDtoConverter from the domain profile cast with as.
        /// </summary>
        public override InstrumentTestProfileBase ConvertProfile(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null)
                return null;

            var acalDutProfile = dutProfile as Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureDUTCalibrationProfile;

            var dtoDutProfile = new TemperatureDUTTestProfile();

            TemperatureDUTDtoConverter.ConvertProfile(acalDutProfile, dtoDutProfile);

            return dtoDutProfile;
        }

        /// <summary>
        /// There is no null check in this direction, and a profile that is not a
        /// TemperatureDUTTestProfile reaches TemperatureDUTDtoConverter as null.
        /// </summary>
        public override Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dutProfile)
        {
            var dtoDutProfile = dutProfile as TemperatureDUTTestProfile;

            var acalDutProfile = new Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureDUTCalibrationProfile();

            TemperatureDUTDtoConverter.ConvertProfile(dtoDutProfile, acalDutProfile);

            return acalDutProfile;
        }
        #region helper methods

        /// <summary>
        /// The order of this list is the contract for ThermalFluidType numbering in both Convert
        /// methods, so inserting or reordering entries shifts every mapped value.
        /// </summary>
        private List<string> GetThermalFluidList()
        {
            return new List<string>()
            {
                Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_MERCURY"),
                Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_BOROSILICATEGLASSMERCURY"),
                Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_MERCURYALLOY"),
                Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_PENTANE"),
                Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_TOLUENE"),
                Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_ALCOHOL"),
                Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_KEROSENE"),
                Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_KEROSENEMIXTURE"),
            };
        }
        #endregion
    }
}
