/*
 * Converts aneroid barometer instruments and their calibration profiles between the domain model
 * (UUTBaseInfo, AneroidBarometerCalibrationProfile) and the ACal DTO types, in both directions.
 * Each direction first lets the inherited pressure-gauge conversion fill the shared fields, then
 * adds the barometer sub type and barometer-only settings. The sub type is matched by numeric ID
 * when reading domain objects and by enum value when reading DTOs. Building a domain profile from
 * a DTO reads the UUT held in the static UUTDtoConverter._ACalUUTBaseInfo, so that has to be set
 * before the call, and it returns null when it is not.
 */
using System;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto.Instruments.Pressures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Pressures;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.Pressures
{
    /// <summary>
    /// The attribute ties this converter to the P_ANEROID_BAROMETER UUT type on the domain side and
    /// to Pressure_AneroidBarometer on the DTO side.
    /// </summary>
    [InstrumentObjectConvert(UUTTypeConstant.P_ANEROID_BAROMETER, Selbera.ACal.Dto.Instruments.InstrumentType.Pressure_AneroidBarometer)]
    public class AneroidBarometerDtoConverter : PressureGaugeDtoConverter
    {
        /// <summary>
        /// Builds the DTO instrument from domain info: the shared fields come from the inherited
        /// Convert, and BarometerType is set from the domain sub type's ID.
        /// </summary>
        protected override Selbera.ACal.Dto.Instruments.Instrument Convert(UUTBaseInfo uutInfo)
        {
            var barometerInfo = uutInfo as AneroidBarometerInfo;
            var instrument = new AneroidBarometer();
            // The inherited overload copies the fields common to pressure gauges, so only the
            // barometer type is handled here.
            this.Convert(uutInfo, instrument);
            // The null-conditional chain gives null when uutInfo is not an AneroidBarometerInfo or
            // has no sub type; null and any ID not listed match no case, so BarometerType keeps
            // the value the new AneroidBarometer started with.
            switch (barometerInfo?.AneroidBarometerType?.ID)
            {
                case 100120015:
                    instrument.BarometerType = Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType
                        .DiaryAneroidBarograph;
                    break;
                case 100120020:
                    instrument.BarometerType = Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType
                        .WeeklyAneroidBarograph;
                    break;
                case 100120000:
                    instrument.BarometerType = Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType
                        .GeneralAneroidBarometer;
                    break;
                case 100120010:
                    instrument.BarometerType = Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType
                        .HighlandAneroidBarometer;
                    break;
                case 100120005:
                    instrument.BarometerType = Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType
                        .PreciseAneroidBarometer;
                    break;

            }

            return instrument;
        }

        /// <summary>
        /// Builds domain info from a DTO: UUTType is set first, then the inherited Convert fills
        /// the shared fields, then the sub type is mapped from the DTO enum.
        /// </summary>
        protected override UUTBaseInfo Convert(Selbera.ACal.Dto.Instruments.Instrument dtoIns)
        {
            var instrument = dtoIns as AneroidBarometer;
            var uut = new AneroidBarometerInfo
            {
                UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_ANEROID_BAROMETER)
            };
            this.Convert(dtoIns, uut);
            // None, GeneralAneroidBarometer and any value not listed all end up as
            // GeneralAneroidBarometer, so the domain info always gets a sub type.
            switch (instrument.BarometerType)
            {
                case Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType.None:
                case Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType.GeneralAneroidBarometer:
                    uut.AneroidBarometerType = Cal2.DomainModel.SubDUTType.AneroidBarometerType
                        .GeneralAneroidBarometer; 
                    break;
                case Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType.PreciseAneroidBarometer:
                    uut.AneroidBarometerType = Cal2.DomainModel.SubDUTType.AneroidBarometerType
                        .PreciseAneroidBarometer; 
                    break;
                case Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType.HighlandAneroidBarometer:
                    uut.AneroidBarometerType = Cal2.DomainModel.SubDUTType.AneroidBarometerType
                        .HighlandAneroidBarometer;
                    break;
                case Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType.DiaryAneroidBarograph:
                    uut.AneroidBarometerType = Cal2.DomainModel.SubDUTType.AneroidBarometerType
                        .DiaryAneroidBarograph;
                    break;
                case Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType.WeeklyAneroidBarograph:
                    uut.AneroidBarometerType = Cal2.DomainModel.SubDUTType.AneroidBarometerType
                        .WeeklyAneroidBarograph;
                    break;
                default:
                    uut.AneroidBarometerType = Cal2.DomainModel.SubDUTType.AneroidBarometerType
                        .GeneralAneroidBarometer;
                    break;
            }

            return uut;
        }

        /// <summary>
        /// Builds a domain profile by starting from the profile UUTCalibrationProfileHelper
        /// generates for the current UUT, or a new one, and then laying the DTO settings over it.
        /// </summary>
        public override Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dtoProfile)
        {
            // The UUT comes from shared static state rather than a parameter; without it no
            // profile is built and null is returned.
            if (UUTDtoConverter._ACalUUTBaseInfo.UUT == null)
            {
                return null;
            }
             
            AneroidBarometerCalibrationProfile profile = null;

            var helper = new UUTCalibrationProfileHelper(
          UUTDtoConverter._ACalUUTBaseInfo.UUT, null, false, true, false, null, null);
            // If the helper yields another profile type or none, the cast gives null and an empty
            // AneroidBarometerCalibrationProfile is used instead.
            profile = helper.Profile as AneroidBarometerCalibrationProfile;

            if (profile == null)
            {
                profile = new AneroidBarometerCalibrationProfile();
            }

            var barometerProfile = dtoProfile as AneroidBarometerTestProfile;

            // A DTO of another type is not an error; the helper's profile is returned without any
            // DTO values applied.
            if (barometerProfile == null)
            {
                return profile;
            }

            // The inherited ConvertProfile runs first; the ReadingError item below reads
            // profile.Points, so it reflects whatever points the profile holds after this call.
            ConvertProfile(barometerProfile, profile);
            switch (barometerProfile.BarometerType)
            {
                case Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType.None:
                case Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType.GeneralAneroidBarometer:
                    profile.AneroidBarometerType = Cal2.DomainModel.SubDUTType.AneroidBarometerType
                        .GeneralAneroidBarometer;
                    break;
                case Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType.PreciseAneroidBarometer:
                    profile.AneroidBarometerType = Cal2.DomainModel.SubDUTType.AneroidBarometerType
                        .PreciseAneroidBarometer;
                    break;
                case Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType.HighlandAneroidBarometer:
                    profile.AneroidBarometerType = Cal2.DomainModel.SubDUTType.AneroidBarometerType
                        .HighlandAneroidBarometer;
                    break;
                case Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType.DiaryAneroidBarograph:
                    profile.AneroidBarometerType = Cal2.DomainModel.SubDUTType.AneroidBarometerType
                        .DiaryAneroidBarograph;
                    break;
                case Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType.WeeklyAneroidBarograph:
                    profile.AneroidBarometerType = Cal2.DomainModel.SubDUTType.AneroidBarometerType
                        .WeeklyAneroidBarograph;
                    break;
                // Unlike the None case above, which maps to GeneralAneroidBarometer, any value not
                // listed here maps to HighlandAneroidBarometer.
                default:
                    profile.AneroidBarometerType = Cal2.DomainModel.SubDUTType.AneroidBarometerType
                        .HighlandAneroidBarometer;
                    break;
            }
            // The temperature coefficient item gets fixed settings: one cycle, two set points and
            // no point list.
            profile.TestItemOfTemperatureCoefficient = new TestItemCalibrationPointSettings
            {
                TestItemID = "TemperatureCoefficient",
                IsPointsItem = false,
                DivisionMethod = CalibrationPointDivisionMethod.Symmetric,
                Cycles = 1,
                SetPointNumber = 2,
                NegativeSetPointNumber = 0            
            };
            // The reading error item takes its cycle count from the DTO and its set point count
            // from the profile's points, e.g. 7 points give SetPointNumber 7 with Points set from
            // the same property.
            profile.TestItemOfBarometricError = new TestItemCalibrationPointSettings()
            {
                TestItemID = "ReadingError",
                IsPointsItem = true,
                DivisionMethod = CalibrationPointDivisionMethod.Symmetric,
                Cycles = barometerProfile.Cycles,
                SetPointNumber = profile.Points.Count,
                NegativeSetPointNumber = 0,
                Points = profile.Points, //映射
            };

            // Only the non-barograph types get the supplementary correction item and the DTO's
            // ReadingInterval; for the diary and weekly barographs both keep what the helper or
            // the new profile set.
            if (profile.AneroidBarometerType != Cal2.DomainModel.SubDUTType.AneroidBarometerType
                        .WeeklyAneroidBarograph && profile.AneroidBarometerType != Cal2.DomainModel.SubDUTType.AneroidBarometerType.DiaryAneroidBarograph)
            {
                profile.TestItemOfSupplementaryCorrectionValue = new TestItemCalibrationPointSettings
                {
                    TestItemID = "BarometerSupplementaryCorrectedValue",
                    IsPointsItem = false,
                    DivisionMethod = CalibrationPointDivisionMethod.Symmetric,
                    Cycles =1,
                    SetPointNumber = 5,
                    NegativeSetPointNumber = 0
                };
                profile.ReadingInterval =barometerProfile.ReadingInterval;
            }
            // The temperature coefficient and temperature test settings are copied for every
            // barometer type.
            profile.IsManualInputTemperatureCoefficient = barometerProfile.IsManualInputTemperatureCoefficient;
            profile.TemperatureCoefficient = barometerProfile.TemperatureCoefficient;
            profile.TemperatureStableTimeSpanRequired = barometerProfile.TemperatureStableTimeSpanRequired;
            profile.LowTemperatureSetPoint = barometerProfile.LowTemperatureSetPoint;
            profile.HighTemperatureSetPoint = barometerProfile.HighTemperatureSetPoint;
            profile.IsLowTemperatureFirst = barometerProfile.IsLowTemperatureFirst;

            return profile;
        }

        /// <summary>
        /// Builds the DTO profile from a domain profile; null input or a profile of another type
        /// gives null rather than a partly filled DTO.
        /// </summary>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null)
                return null;

            var profile = dutProfile as AneroidBarometerCalibrationProfile;
            if (profile == null)
                return null;

            var dtoBarometerProfile = new AneroidBarometerTestProfile();
            ConvertProfile(profile, dtoBarometerProfile);
            // The sub type is matched by ID here, the same IDs the instrument Convert uses, and
            // any unknown ID becomes GeneralAneroidBarometer.
            switch (profile.AneroidBarometerType.ID)
            {
                case 100120000:
                    dtoBarometerProfile.BarometerType =
                        Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType.GeneralAneroidBarometer;
                    break;
                case 100120005:
                    dtoBarometerProfile.BarometerType =
                        Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType.PreciseAneroidBarometer;
                    break;
                case 100120010:
                    dtoBarometerProfile.BarometerType =
                        Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType.HighlandAneroidBarometer;
                    break;
                case 100120015:
                    dtoBarometerProfile.BarometerType =
                        Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType.DiaryAneroidBarograph;
                    break;
                case 100120020:
                    dtoBarometerProfile.BarometerType =
                        Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType.WeeklyAneroidBarograph;
                    break;
                default:
                    dtoBarometerProfile.BarometerType =
                        Selbera.ACal.Dto.Instruments.Pressures.Data.AneroidBarometerType.GeneralAneroidBarometer;
                    break;
            }
     
            dtoBarometerProfile.IsManualInputTemperatureCoefficient = profile.IsManualInputTemperatureCoefficient;
         
            dtoBarometerProfile.TemperatureCoefficient = profile.TemperatureCoefficient;
         
            dtoBarometerProfile.TemperatureStableTimeSpanRequired = profile.TemperatureStableTimeSpanRequired;
          
            dtoBarometerProfile.LowTemperatureSetPoint = profile.LowTemperatureSetPoint;
            dtoBarometerProfile.HighTemperatureSetPoint = profile.HighTemperatureSetPoint;
            dtoBarometerProfile.IsLowTemperatureFirst = profile.IsLowTemperatureFirst;
            // ReadingInterval is copied for every type, although the opposite direction only
            // applies it to non-barograph types.
            dtoBarometerProfile.ReadingInterval = profile.ReadingInterval;
            return dtoBarometerProfile;
        }
    }
}
