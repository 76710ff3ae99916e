/*
 * Converts precise dial pressure gauges between the internal UUT info and profile types and the
 * ACal DTOs. The base converter's Convert and ConvertProfile overloads carry the shared fields.
 * The instrument overrides here add the stop pin, the estimated accuracy and the gauge subtype,
 * and the profile overrides add the tapping flag. Incoming instruments have their accuracy checked
 * against a global list, chosen by subtype.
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
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Instruments.Pressures.Data.Enum;

namespace ACalAPIService.DtoConverters.Instruments.Pressures
{
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE, Selbera.ACal.Dto.Instruments.InstrumentType.Pressure_PreciseDialPressureGauge)]
    public class PreciseDialPressureGaugeDtoConverter : PressureGaugeDtoConverter
    {
        protected override Selbera.ACal.Dto.Instruments.Instrument Convert(UUTBaseInfo uutInfo)
        {
            PrecisionPressureGaugeInfo pressurInfo = uutInfo as PrecisionPressureGaugeInfo;

            Selbera.ACal.Dto.Instruments.Pressures.PreciseDialPressureGauge instrument = new Selbera.ACal.Dto.Instruments.Pressures.PreciseDialPressureGauge();
            Convert(uutInfo, instrument);
            // The internal StopPin and the DTO's Shotpin hold the same value under different
            // names; the incoming direction copies it back.
            instrument.Shotpin = pressurInfo.StopPin;
            // The outgoing estimated accuracy is the instrument's own value, and the reverse
            // direction copies the DTO value onto the instrument.
            instrument.EstimatedAccuracy = pressurInfo.EstimatedAccuracy;

            // Subtype ID 10011002 maps to Grid300; 10011001 and any other ID map to General.
            switch (pressurInfo.SubUUTType.UUTTypeID)  
            {
                case 10011001:
                    instrument.GuageType = PreciseDialPressureGaugesType.General;
                    break;
                case 10011002:
                    instrument.GuageType = PreciseDialPressureGaugesType.Grid300;
                    break;
                default:
                    instrument.GuageType = PreciseDialPressureGaugesType.General;
                    break;
            }

            return instrument;
        }

        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            Selbera.ACal.Dto.Instruments.Pressures.PreciseDialPressureGauge instrument = dtoIns as Selbera.ACal.Dto.Instruments.Pressures.PreciseDialPressureGauge;
            PrecisionPressureGaugeInfo uutInfo = new PrecisionPressureGaugeInfo()
            {
                UUTType = UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE)
            };
            Convert(dtoIns, uutInfo);
            uutInfo.StopPin = instrument.Shotpin;
            uutInfo.EstimatedAccuracy = instrument.EstimatedAccuracy;

            // Each DTO gauge type sets both the subtype and the matching PrecisionGaugeType.
            // Anything other than Grid300 gets the General pair, so a General or unknown value
            // comes back with subtype 10011001.
            switch (instrument.GuageType)
            {
                case PreciseDialPressureGaugesType.General:
                    uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10011001);
                    uutInfo.PrecisionGaugeType = PrecisionPressureGaugeType.CommonPrecisionGauge;
                    break;
                case PreciseDialPressureGaugesType.Grid300:
                    uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10011002);
                    uutInfo.PrecisionGaugeType = PrecisionPressureGaugeType.PrecisionGauge300Box;
                    break;
                default:
                    uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10011001);
                    uutInfo.PrecisionGaugeType = PrecisionPressureGaugeType.CommonPrecisionGauge;
                    break;
            }

            ObservableCollection<double> accuracyList = GlobalParam.Instance.PrecisionPressureGauge?.Accuracy?.AccuracyList;
            // Grid300 gauges are checked against the Accuracy_300 list instead of the general one.
            // If that list is missing, no accuracy replacement happens, even when the general list
            // exists.
            if (uutInfo.SubUUTType.UUTTypeID == 10011002)
            { 
                accuracyList = GlobalParam.Instance.PrecisionPressureGauge?.Accuracy_300?.AccuracyList;
            }

            // An FSPercent not found in the chosen list (exact double match) is replaced by the
            // list's first entry, with type VerificationLevel. For example, with a list of 0.25
            // and 0.4, an incoming 0.3 becomes 0.25. A null or empty list leaves the accuracy
            // unchanged.
            if (accuracyList != null && accuracyList.Count > 0 && !accuracyList.Contains(uutInfo.Accuracy.FSPercent))
            {
                double newFpPercent = accuracyList.FirstOrDefault();

                uutInfo.Accuracy = new Cal2.MetrologyBase.PressureAccuracy()
                {
                    Type = Cal2.MetrologyBase.AccuracyType.VerificationLevel,
                    FSPercent = newFpPercent
                };
            } 

            return uutInfo;
        }

        /// <summary>
        /// Requires a UUT in UUTDtoConverter._ACalUUTBaseInfo and returns null without one.
        /// Otherwise it starts from the helper's profile for that UUT, or from a new
        /// PressureCalibrationProfile.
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

            PreciseDialPressureGaugeTestProfile pressureDtoProfile = dtoProfile as PreciseDialPressureGaugeTestProfile;
            // A mismatched DTO profile type returns the starting profile untouched.
            if (pressureDtoProfile == null)
            {
                return profile;
            }

            ConvertProfile(pressureDtoProfile, profile);
            // IsTapping belongs only to this gauge, so it is copied here after the base overload
            // has filled the shared profile fields.
            profile.IsTapping = pressureDtoProfile.IsTapping;
            return profile;
        }

        public override Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase ConvertProfile(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase dutProfile)
        {
            PressureCalibrationProfile profile = dutProfile as PressureCalibrationProfile;
            if (profile == null)
            {
                return null;
            }

            PreciseDialPressureGaugeTestProfile pressureDtoProfile = new PreciseDialPressureGaugeTestProfile();

            ConvertProfile(profile, pressureDtoProfile);
            // Mirrors the incoming direction: tapping is the only field added beyond what the base
            // overload fills.
            pressureDtoProfile.IsTapping = profile.IsTapping;
            return pressureDtoProfile;
        }
    }
}
