/*
 * Converts digital pressure gauges between the internal UUT info and profile types and the ACal
 * DTOs, in both directions. Shared gauge fields go through the base converter's Convert and
 * ConvertProfile overloads. On the way in, the instrument path then checks the accuracy against a
 * global list and may rebuild the resolution from the range. The DTO-to-profile path reads the UUT
 * held in UUTDtoConverter._ACalUUTBaseInfo and returns null when there is none.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.Profiles;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Profiles.Pressures;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Pressures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.Pressures
{
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE, Selbera.ACal.Dto.Instruments.InstrumentType.Pressure_DigitalPressureGauge)]
    public class DigitalPressureGaugeDtoConverter : PressureGaugeDtoConverter
    {
        protected override Selbera.ACal.Dto.Instruments.Instrument Convert(UUTBaseInfo uutInfo)
        {
            DigitalPressureGaugeInfo pressurInfo = uutInfo as DigitalPressureGaugeInfo;
            Selbera.ACal.Dto.Instruments.Pressures.DigitalPressureGauge instrument = new Selbera.ACal.Dto.Instruments.Pressures.DigitalPressureGauge();
            Convert(uutInfo, instrument);

            return instrument;
        }

        /// <summary>
        /// Classification and type are set here before the base Convert fills the rest, so every
        /// result is tagged as a digital pressure gauge in the pressure-instruments class.
        /// </summary>
        protected override UUTBaseInfo Convert(Selbera.ACal.Dto.Instruments.Instrument dtoIns)
        {
            Selbera.ACal.Dto.Instruments.Pressures.DigitalPressureGauge instrument = dtoIns as Selbera.ACal.Dto.Instruments.Pressures.DigitalPressureGauge;
            DigitalPressureGaugeInfo uutInfo = new DigitalPressureGaugeInfo();
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE);
            Convert(dtoIns, uutInfo);

            //根据全局配置的精度列表，如果未填写精度或精度不存在于精度列表，则取精度列表第一个精度
            ObservableCollection<double> accuracyList = GlobalParam.Instance.DigitalPressureGauge?.Accuracy?.AccuracyList;
            // Example: with a list of 0.1, 0.25 and 0.4, an incoming FSPercent of 0.25 is kept,
            // while 0.3 becomes 0.1 with type VerificationLevel. A null or empty list leaves the
            // accuracy as converted. Contains compares the doubles exactly.
            if (accuracyList != null && accuracyList.Count > 0 && !accuracyList.Contains(uutInfo.Accuracy.FSPercent))
            {
                double newFpPercent = accuracyList.FirstOrDefault();

                uutInfo.Accuracy = new Cal2.MetrologyBase.PressureAccuracy()
                {
                    Type = Cal2.MetrologyBase.AccuracyType.VerificationLevel,
                    FSPercent = newFpPercent
                };
            }

            string noUse;
            // When TryParsePowerOfTen rejects the resolution's string form, the resolution is
            // rebuilt through DataLengthRound from the range's upper pressure limit. The parsed
            // output is discarded.
            if (!TryParsePowerOfTen(uutInfo.Resolution.ToString(), out noUse))
            {
                uutInfo.Resolution = DataLengthRound.GetResolution(DataLengthRound.GetDigits(uutInfo.Range.Up.P, 5));
            }

            return uutInfo;
        }

        /// <summary>
        /// Starts from the profile that UUTCalibrationProfileHelper builds for the current UUT, or
        /// an empty PressureCalibrationProfile if there is none, so fields absent from the DTO keep
        /// those defaults.
        /// </summary>
        public override Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase ConvertProfile(Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase dtoProfile)
        {
            if (UUTDtoConverter._ACalUUTBaseInfo.UUT == null)
            {
                return null;
            }

            PressureCalibrationProfile profile = null;
            UUTCalibrationProfileHelper helper = new UUTCalibrationProfileHelper(UUTDtoConverter._ACalUUTBaseInfo.UUT, null, false, false, null);
            profile = helper.Profile as PressureCalibrationProfile;
            if (profile == null)
            {
                profile = new PressureCalibrationProfile();
            }

            DigitalPressureGaugeTestProfile pressureDtoProfile = dtoProfile as DigitalPressureGaugeTestProfile;
            // A DTO of another profile type yields the unmodified starting profile rather than
            // null.
            if (pressureDtoProfile == null)
            {
                return profile;
            }

            ConvertProfile(pressureDtoProfile, profile);
            return profile;
        }

        /// <summary>
        /// Returns null for anything that is not a PressureCalibrationProfile; otherwise the base
        /// overload fills a new digital-gauge test profile.
        /// </summary>
        public override Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase ConvertProfile(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase dutProfile)
        {
            PressureCalibrationProfile profile = dutProfile as PressureCalibrationProfile;
            if (profile == null)
            {
                return null;
            }
            DigitalPressureGaugeTestProfile pressureDtoProfile = new DigitalPressureGaugeTestProfile();

            ConvertProfile(profile, pressureDtoProfile);
            return pressureDtoProfile;
        }
    }
}
