/*
 * Converts digital barometer instruments and profiles between the domain model and the ACal DTO
 * types, mostly through the inherited pressure-gauge conversions. When a DTO becomes domain info,
 * a resolution that does not parse as a power of ten is replaced by one derived from the upper
 * pressure of the range. Profiles are plain PressureCalibrationProfile objects seeded from the UUT
 * in the static UUTDtoConverter._ACalUUTBaseInfo, which must be set before the DTO-to-domain
 * profile call.
 */
using System;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto.Instruments.Pressures;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Pressures;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.Pressures
{
    [InstrumentObjectConvert(UUTTypeConstant.P_DIGITAL_BAROMETER, Selbera.ACal.Dto.Instruments.InstrumentType.Pressure_DigitalBarometer)]
    public class DigitalBarometerDtoConverter : PressureGaugeDtoConverter
    {
        protected override Selbera.ACal.Dto.Instruments.Instrument Convert(UUTBaseInfo uutInfo)
        {
            var instrument = new DigitalBarometer();
            this.Convert(uutInfo, instrument);

            return instrument;
        }

        protected override UUTBaseInfo Convert(Selbera.ACal.Dto.Instruments.Instrument dtoIns)
        {
            var instrument = new DigitalBarometerInfo
            {
                UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIGITAL_BAROMETER)
            };
            this.Convert(dtoIns, instrument);

            string powerOfTen;
            // The resolution is checked through its string form; when TryParsePowerOfTen rejects
            // it, a new one comes from the digit count of Range.Up.P, with 5 passed to GetDigits
            // as given.
            if (!TryParsePowerOfTen(instrument.Resolution.ToString(), out powerOfTen))
            {
                instrument.Resolution = DataLengthRound.GetResolution(
                    DataLengthRound.GetDigits(instrument.Range.Up.P, 5));
            }

            return instrument;
        }

        /// <summary>
        /// Starts from the helper's profile for the current UUT, falling back to a new one, then
        /// applies the DTO; null is returned when no UUT is set.
        /// </summary>
        public override Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dtoProfile)
        {
            if (UUTDtoConverter._ACalUUTBaseInfo.UUT == null)
            {
                return null;
            }

            PressureCalibrationProfile profile = null ;

            var helper = new UUTCalibrationProfileHelper(
          UUTDtoConverter._ACalUUTBaseInfo.UUT, null, false, true, false, null, null);
            profile = helper.Profile as PressureCalibrationProfile;

            if (profile == null)
            {
                profile = new PressureCalibrationProfile();
            }

            var dtoBarometerProfile = dtoProfile as DigitalBarometerTestProfile;

            // A DTO of another type leaves the helper's profile unchanged.
            if (dtoBarometerProfile == null)
            {
                return profile;
            }

            ConvertProfile(dtoBarometerProfile, profile);
            
            return profile;
        }
        /// <summary>
        /// Null input or a profile that is not a PressureCalibrationProfile gives null; otherwise
        /// the inherited conversion fills the DTO.
        /// </summary>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null)
                return null;

            var profile = dutProfile as PressureCalibrationProfile;
            if (profile == null)
                return null;

            var dtoBarometerProfile = new DigitalBarometerTestProfile();
            ConvertProfile(profile, dtoBarometerProfile);

            return dtoBarometerProfile;
        }
        
    }
}
