/*
 * Converts heat treatment furnace instruments and temperature field profiles between the domain
 * model and the ACal DTO types, in both directions. After the inherited space-temperature-field
 * conversion fills the shared fields, each direction maps three values by hand: the gauge type
 * (cycle or continuity, held as a sub UUT type ID on the domain side), the calibration level and
 * the accuracy type. It then copies the tolerance, effective size and atmosphere fields unchanged.
 * Profile conversion is passed wholly to the static methods of
 * SpaceTemperatureFieldDUTDtoConverter.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.SpaceTemperatureField;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using ACalAPIService.DtoConverters.Attributes;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.SpaceTemperatureFields;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.SpaceTemperatureFields;
using Cal2.Wpf.ModuleBase;
using TemperatureAccuracyType = Cal2.DomainModel.Temperatures.TemperatureAccuracyType;
using TemperatureAccuracyType1 = Selbera.ACal.Dto.Data.AccuracyType;
using ThermalTreatmentFurnaceInfo = Cal2.DomainModel.Calibration.UUTInfo.ThermalTreatmentFurnaceInfo;
using ThermalTreatmentFurnaceInfoDto = Selbera.ACal.Dto.Instruments.SpaceTemperatureFields.ThermalTreatmentFurnaceInfo;
using ThermalTreatmentFurnaceCalibrationLevel = Cal2.MetrologyBase.SpaceTemperatureField.ThermalTreatmentFurnaceCalibrationLevel;
using ThermalTreatmentFurnaceCalibrationLevelDto = Selbera.ACal.Dto.Instruments.SpaceTemperatureFields.ThermalTreatmentFurnaceCalibrationLevel;

namespace ACalAPIService.DtoConverters.Instruments.SpaceTemperatureFields
{  //热处理炉
    /// <summary>
    /// The attribute ties this converter to TF_HEATING_TREATMENT_FUNACE on the domain side and
    /// TemperatureFiled_HeatingTreatmentFurnace on the DTO side.
    /// </summary>
    [InstrumentObjectConvert(UUTTypeConstant.TF_HEATING_TREATMENT_FUNACE, InstrumentType.TemperatureFiled_HeatingTreatmentFurnace)]
    public class ThermalTreatmentFurnaceDtoConverter : SpaceTemperatureFieldDUTDtoConverter
    {
        /// <summary>
        /// Builds the furnace DTO from domain info: shared fields come from the inherited Convert,
        /// then gauge type, level and accuracy type are mapped and the furnace-only fields copied.
        /// </summary>
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            var thermalTreatmentFurnaceInfo = uutInfo as ThermalTreatmentFurnaceInfo;
            var instrument = new ThermalTreatmentFurnaceInfoDto();
            this.Convert(uutInfo, instrument);
            if (thermalTreatmentFurnaceInfo.SubUUTType != null)
            {
                // Sub type ID 50002001 becomes Cycle and 50002002 becomes Continuity; any other ID
                // leaves GaugeType as the new DTO set it.
                switch (thermalTreatmentFurnaceInfo.SubUUTType.UUTTypeID)
                {
                    case 50002001: instrument.GaugeType = ThermalTreatmentFurnaceType.Cycle;
                        break;
                    case 50002002: instrument.GaugeType = ThermalTreatmentFurnaceType.Continuity;
                        break;
                }
            }
            if (thermalTreatmentFurnaceInfo.ThermalTreatmentFuranceCalibrationLevel != null)
            {
                ThermalTreatmentFurnaceCalibrationLevelDto thermalTreatmentFurnaceCalibrationLevel;
                // The text of LevelID is parsed as a DTO level enum, so the match goes by enum
                // name or numeric value; text that does not parse gives None.
                if (!Enum.TryParse(thermalTreatmentFurnaceInfo.ThermalTreatmentFuranceCalibrationLevel.LevelID.ToString(), out thermalTreatmentFurnaceCalibrationLevel))
                {
                    thermalTreatmentFurnaceCalibrationLevel = ThermalTreatmentFurnaceCalibrationLevelDto.None;
                }
                instrument.CalibrationLevel = thermalTreatmentFurnaceCalibrationLevel;
            }
            // Domain accuracy IDs are matched by number; an ID not listed leaves AccuracyType as
            // the new DTO set it.
            switch (thermalTreatmentFurnaceInfo.AccuracyType.ID)
            {
                case 0:
                    instrument.AccuracyType = TemperatureAccuracyType1.None;
                    break;
                case 10:
                    instrument.AccuracyType = TemperatureAccuracyType1.TemperatureSensorLevel;
                    break;
                case 15:
                    instrument.AccuracyType = TemperatureAccuracyType1.NumericLevel;
                    break;
                case 20:
                    instrument.AccuracyType = TemperatureAccuracyType1.FullSpan;
                    break;
                case 30:
                    instrument.AccuracyType = TemperatureAccuracyType1.FixedValue;
                    break;
                case 38:
                    instrument.AccuracyType = TemperatureAccuracyType1.Range;
                    break;
                case 39:
                    instrument.AccuracyType = TemperatureAccuracyType1.DeadBand;
                    break;
                case 40:
                    instrument.AccuracyType = TemperatureAccuracyType1.CustomToleranceAccuracy;
                    break;
            }
            instrument.FixedToleranceValue = thermalTreatmentFurnaceInfo.FixedToleranceValue;
            instrument.EffectiveSize = thermalTreatmentFurnaceInfo.EffectiveSize;
            instrument.ThermalTreatmentFuranceAtmosphere = thermalTreatmentFurnaceInfo.ThermalTreatmentFuranceAtmosphere;
            return instrument;
        }

        /// <summary>
        /// Reverse of the method above: UUTType is set before the inherited Convert, then each enum
        /// is mapped back.
        /// </summary>
        protected override UUTBaseInfo Convert(Instrument dtoInfo)
        {
            var instrument = dtoInfo as ThermalTreatmentFurnaceInfoDto;
            var thermalTreatmentFurnaceInfo = new ThermalTreatmentFurnaceInfo();
            thermalTreatmentFurnaceInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.TF_HEATING_TREATMENT_FUNACE);
            this.Convert(dtoInfo, thermalTreatmentFurnaceInfo);
            // Cycle and Continuity become the sub UUT types with IDs 50002001 and 50002002, the
            // same IDs the other direction reads.
            switch (instrument.GaugeType)
            {
                case ThermalTreatmentFurnaceType.Cycle:
                    thermalTreatmentFurnaceInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(50002001);
                    break;
                case ThermalTreatmentFurnaceType.Continuity:
                    thermalTreatmentFurnaceInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(50002002);
                    break;
            }
            // None and any level not listed leave the calibration level as the new info object set
            // it.
            switch (instrument.CalibrationLevel)
            {
                case ThermalTreatmentFurnaceCalibrationLevelDto.Level1:
                    thermalTreatmentFurnaceInfo.ThermalTreatmentFuranceCalibrationLevel = ThermalTreatmentFurnaceCalibrationLevel.Level1;
                    break;
                case ThermalTreatmentFurnaceCalibrationLevelDto.Level2:
                    thermalTreatmentFurnaceInfo.ThermalTreatmentFuranceCalibrationLevel = ThermalTreatmentFurnaceCalibrationLevel.Level2;
                    break;
                case ThermalTreatmentFurnaceCalibrationLevelDto.Level3:
                    thermalTreatmentFurnaceInfo.ThermalTreatmentFuranceCalibrationLevel = ThermalTreatmentFurnaceCalibrationLevel.Level3;
                    break;
                case ThermalTreatmentFurnaceCalibrationLevelDto.Level3A:
                    thermalTreatmentFurnaceInfo.ThermalTreatmentFuranceCalibrationLevel = ThermalTreatmentFurnaceCalibrationLevel.Level3A;
                    break;
                case ThermalTreatmentFurnaceCalibrationLevelDto.Level4:
                    thermalTreatmentFurnaceInfo.ThermalTreatmentFuranceCalibrationLevel = ThermalTreatmentFurnaceCalibrationLevel.Level4;
                    break;
                case ThermalTreatmentFurnaceCalibrationLevelDto.Level5:
                    thermalTreatmentFurnaceInfo.ThermalTreatmentFuranceCalibrationLevel = ThermalTreatmentFurnaceCalibrationLevel.Level5;
                    break;
                case ThermalTreatmentFurnaceCalibrationLevelDto.Level6:
                    thermalTreatmentFurnaceInfo.ThermalTreatmentFuranceCalibrationLevel = ThermalTreatmentFurnaceCalibrationLevel.Level6;
                    break;
               
            }
            // Names differ between the two sides: None becomes Unknow, NumericLevel becomes
            // RegularLevel and TemperatureSensorLevel becomes ACalLevel, matching the ID mapping
            // in the other direction.
            switch (instrument.AccuracyType)
            {
                case TemperatureAccuracyType1.None:
                    thermalTreatmentFurnaceInfo.AccuracyType = TemperatureAccuracyType.Unknow;
                    break;
                case TemperatureAccuracyType1.NumericLevel:
                    thermalTreatmentFurnaceInfo.AccuracyType = TemperatureAccuracyType.RegularLevel;
                    break;
                case TemperatureAccuracyType1.FullSpan:
                    thermalTreatmentFurnaceInfo.AccuracyType = TemperatureAccuracyType.FullSpan;
                    break;
                case TemperatureAccuracyType1.FixedValue:
                    thermalTreatmentFurnaceInfo.AccuracyType = TemperatureAccuracyType.FixedValue;
                    break;
                case TemperatureAccuracyType1.TemperatureSensorLevel:
                    thermalTreatmentFurnaceInfo.AccuracyType = TemperatureAccuracyType.ACalLevel;
                    break;
                case TemperatureAccuracyType1.Range:
                    thermalTreatmentFurnaceInfo.AccuracyType = TemperatureAccuracyType.Range;
                    break;
                case TemperatureAccuracyType1.DeadBand:
                    thermalTreatmentFurnaceInfo.AccuracyType = TemperatureAccuracyType.Deadband;
                    break;
                case TemperatureAccuracyType1.CustomToleranceAccuracy:
                    thermalTreatmentFurnaceInfo.AccuracyType = TemperatureAccuracyType.Custom;
                    break;
            }
            thermalTreatmentFurnaceInfo.FixedToleranceValue = instrument.FixedToleranceValue;
            thermalTreatmentFurnaceInfo.EffectiveSize = instrument.EffectiveSize;
            thermalTreatmentFurnaceInfo.ThermalTreatmentFuranceAtmosphere = instrument.ThermalTreatmentFuranceAtmosphere;
            return thermalTreatmentFurnaceInfo;
        }
        /// <summary>
        /// Null input gives null; otherwise the profile is cast and the static temperature field
        /// converter fills a new DTO profile.
        /// </summary>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null)
                return null;
            var profile = dutProfile as TempFieldDUTCalibrationProfile;
            var dtoProfile = new TempFieldDUTTestProfile();
            SpaceTemperatureFieldDUTDtoConverter.ConvertProfile(profile, dtoProfile);
            return dtoProfile;
        }
        /// <summary>
        /// The DTO is cast and the static temperature field converter fills a new domain profile;
        /// unlike the barometer converters, no UUT or helper is consulted.
        /// </summary>
        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dutProfile)
        {
            var profile = dutProfile as TempFieldDUTTestProfile;
            var dtoProfile = new TempFieldDUTCalibrationProfile();
            SpaceTemperatureFieldDUTDtoConverter.ConvertProfile(profile, dtoProfile);
            return dtoProfile;
        }
    }
}
