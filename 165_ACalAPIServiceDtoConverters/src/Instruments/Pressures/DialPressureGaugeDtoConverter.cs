/*
 * Converts dial pressure gauges both ways between domain UUT info and the DTO instrument, and
 * between domain calibration profiles and DTO test profiles. Gauge-specific fields (stop pin,
 * estimated accuracy, tapping) are layered over the shared pressure conversion in the base class.
 * In the DTO-to-domain instrument direction, the accuracy is matched against the configured
 * accuracy list. The DTO-to-domain profile is seeded from the profile built for the UUT held in
 * _ACalUUTBaseInfo.
 */
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Pressures;
using Selbera.ACal.Dto.Reports;
using System.Linq;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.Pressures
{
    [InstrumentObjectConvert(UUTTypeConstant.P_DIAL_PRESSURE_GAUGE, Selbera.ACal.Dto.Instruments.InstrumentType.Pressure_DialPressureGauge)]
    public class DialPressureGaugeDtoConverter : PressureGaugeDtoConverter
    {
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            var pInfo = uutInfo as DialPressureGaugeInfo;
            var p = new DialPressureGauge();
            base.Convert(uutInfo, p);

            // The DTO property Shotpin holds the domain StopPin; the reverse conversion below
            // copies it back.
            p.Shotpin = pInfo.StopPin;
            // The estimated accuracy comes from the record.
            p.EstimatedAccuracy = pInfo.EstimatedAccuracy;

            return p;
        }

        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            var p = dtoIns as DialPressureGauge;
            var t = new DialPressureGaugeInfo();
            t.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            t.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIAL_PRESSURE_GAUGE);
            t.StopPin = p.Shotpin;
            t.EstimatedAccuracy = p.EstimatedAccuracy;

            // The base conversion runs before the accuracy check, and that check reads t.Accuracy
            // only after it.
            base.Convert(dtoIns, t);
            var percentList = GlobalParam.Instance.DialPressureGauge?.Accuracy?.AccuracyList;
            // The accuracy is replaced only when a configured list exists, is non-empty and lacks
            // the incoming FS percent. The replacement is a verification-level accuracy using the
            // list's first entry. For example, list {0.25, 0.4} and incoming 0.5 gives 0.25.
            if (percentList != null && percentList.Count > 0 && !percentList.Contains(t.Accuracy.FSPercent))
            {
                var fstPercent = percentList.FirstOrDefault();
                t.Accuracy = new Cal2.MetrologyBase.PressureAccuracy() { Type = Cal2.MetrologyBase.AccuracyType.VerificationLevel, FSPercent = fstPercent };
            }
            return t;
        }

        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dtoProfile)
        {
            // With no stored domain UUT there is nothing to seed the profile from, so null is
            // returned.
            if (_ACalUUTBaseInfo.UUT == null)
            {
                return null;
            }
            DialPressureGaugeCalibrationProfile p1 = null;
            // Builds the profile for the stored UUT. If that profile is not a dial-gauge profile,
            // a new empty one is used instead.
            UUTCalibrationProfileHelper hp = new UUTCalibrationProfileHelper(_ACalUUTBaseInfo.UUT, null, false, false, null);
            p1 = hp.Profile as DialPressureGaugeCalibrationProfile;
            if (p1 == null)
            {
                p1 = new DialPressureGaugeCalibrationProfile();
            }
            var p = dtoProfile as DialPressureGaugeTestProfile;
            // A DTO profile of any other type returns the seeded profile unchanged.
            if (p == null)
            {
                return p1;
            }

            // The base overload copies the shared pressure fields first; only tapping is specific
            // to the dial gauge.
            ConvertProfile(p, p1);
            p1.IsTapping = p.IsTapping;
            return p1;
        }

        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            // Accepts any PressureCalibrationProfile, not only the dial-gauge subtype, because
            // IsTapping is read from the pressure profile itself.
            var _proflie = dutProfile as PressureCalibrationProfile;
            if (_proflie == null)
                return null;

            var p = new DialPressureGaugeTestProfile();
            ConvertProfile(_proflie, p);
            p.IsTapping = _proflie.IsTapping;
            return p;
        }
    }
}
