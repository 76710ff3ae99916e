/*
 * Converts a loop-process signal isolator converter in both directions, between the domain UUT
 * info and the DTO, and between the domain calibration profile and the DTO test profile. In each
 * direction the loop-process base converter copies the shared fields first. This class then adds
 * the output range, which only this instrument carries. When the shared profile step leaves the
 * range incomplete, the DTO profile takes its limits and unit from the domain profile instead.
 */
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Instruments.LoopProcess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.LoopProcess;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.LoopProcess;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.FlowProcess
{
    /// <summary>
    /// The attribute ties this converter to the domain UUT type constant and the DTO instrument
    /// type it translates between.
    /// </summary>
    [InstrumentObjectConvert(UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR, InstrumentType.Process_SignalIsolatorConverter)]
    public class Process_SignalIsolatorConverterDtoConverter : LoopProcessGaugeDtoConverter
    {
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            var uutInfoInConvert = uutInfo as LOOPSignalIsolatorConvertersGaugeInfo;
            var dtoIns = new Process_SignalIsolatorConverter();
            base.Convert(uutInfoInConvert, dtoIns);
            // The domain stores the output limits and unit as separate fields; here they are
            // joined into one range, with the unit parsed from its stored text.
            dtoIns.OutputRange = new PhysicalQuantityRange(uutInfoInConvert.OutputDownValue, uutInfoInConvert.OutputUpValue, Unit.Parse(uutInfoInConvert.OutputUnitStr));

            return dtoIns;
        }

        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            var dtoIns2 = dtoIns as Process_SignalIsolatorConverter;
            var info = new LOOPSignalIsolatorConvertersGaugeInfo();
            base.Convert(dtoIns2, info);
            // These are set after the base copy, so the returned info always carries the
            // loop-instrument classification and the signal isolator type.
            info.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.LOOP_INSTRUMENTS);
            info.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR);
            info.OutputDownValue = dtoIns2.OutputRange.LowerValue;
            info.OutputUpValue = dtoIns2.OutputRange.UpperValue;
            // The unit is stored twice: once as text from the unit value, which the other
            // direction parses again, and once as a selectable item looked up by its display name.
            info.OutputUnitStr = dtoIns2.OutputRange.Unit.Value.ToString();
            info.OutputSeletedItem = ElectricSignalUnit.GetUnit(dtoIns2.OutputRange.Unit.Display);

            return info;
        }

        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null)
            {
                return null;
            }

            var profileIn = dutProfile as LOOPSignalIsolatorConvertersCalibrationProfile;
            var profileInConvert = new Process_SignalIsolatorConverterTestProfile();
            LoopProcessGaugeDtoConverter.ConvertProfile(profileIn, profileInConvert);
            // Example: if the shared step yields a NaN lower limit, the whole range is rebuilt
            // from DownValue, UpValue and ValueUnit, such as 4 to 20. A partly valid range is
            // replaced, not merged.
            if (double.IsNaN(profileInConvert.Range.LowerValue)
                || double.IsNaN(profileInConvert.Range.UpperValue)
                || string.IsNullOrEmpty(profileInConvert.Range.Unit.Value.ToString()))
            {
                var outputUnit = Unit.Parse(profileIn.ValueUnit);
                profileInConvert.Range = new PhysicalQuantityRange(profileIn.DownValue, profileIn.UpValue, outputUnit);
            }

            return profileInConvert;
        }

        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase _dtoProfile)
        {
            if (_dtoProfile == null)
            {
                return null;
            }

            var dtoProfile = _dtoProfile as Process_SignalIsolatorConverterTestProfile;
            var profileInConvert = new LOOPSignalIsolatorConvertersCalibrationProfile();
            LoopProcessGaugeDtoConverter.ConvertProfile(dtoProfile, profileInConvert);
            // These are the fields the other direction reads for its fallback range.
            profileInConvert.DownValue = dtoProfile.Range.Lower.Value;
            profileInConvert.UpValue = dtoProfile.Range.Upper.Value;
            profileInConvert.ValueUnit = dtoProfile.Range.Unit.Display;

            return profileInConvert;
        }
    }
}
