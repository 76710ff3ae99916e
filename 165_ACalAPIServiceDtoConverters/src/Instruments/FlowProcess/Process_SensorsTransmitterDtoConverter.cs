/*
 * Converts loop sensor-transmitter instruments and their calibration profiles between the domain
 * model and the API DTOs. An instrument carries an input range and an output range. Going to the
 * DTO, each is assembled from stored bounds and a parsed unit; coming back, each is split into
 * bounds and units. Profile conversion leans on the inherited overload and falls back to the
 * domain profile's down value, up value and unit when the copied range is incomplete.
 */
using System;

using Cal2;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.LoopProcess;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.LoopProcess;

using Cal2.DomainModel.Calibration.UUTInfo.Process;

using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel.Calibration.Profiles.Process;
using ACalAPIService.DtoConverters.Instruments.LoopProcess;

namespace ACalAPIService.DtoConverters.Instruments.FlowProcess
{
    /// <summary>
    /// The attribute arguments pair this converter with the loop transmitter UUT type constant and
    /// DTO instrument type.
    /// </summary>
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_LOOP_TRANSMITTER, InstrumentType.Process_SensorsTransmitter)]
    public class Process_SensorsTransmitterDtoConverter : LoopProcessGaugeDtoConverter
    {
        /// <summary>
        /// The inherited overload runs first, then the input range is built from stored bounds and
        /// the unit parsed from InputUnitStr.
        /// </summary>
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            var instrumentInfo = uutInfo as LOOPSensorsTransmittersGaugeInfo;
            Process_SensorsTransmitter instrument = new Process_SensorsTransmitter();

            this.Convert(instrumentInfo, instrument);

            instrument.InputRange = new PhysicalQuantityRange(
                instrumentInfo.InputDownValue,
                instrumentInfo.InputUpValue,
                Unit.Parse(instrumentInfo.InputUnitStr));

            // The output range takes its bounds from OutputRangeDown and OutputRangeUp and its
            // unit from parsing InputUnitString.
            instrument.OutputRange = new PhysicalQuantityRange(
                instrumentInfo.OutputRangeDown,
                instrumentInfo.OutputRangeUp,
                Unit.Parse(instrumentInfo.InputUnitString));

            return instrument;
        }
        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {

            var instrument = dtoIns as Process_SensorsTransmitter;
            LOOPSensorsTransmittersGaugeInfo instrumentInfo = new LOOPSensorsTransmittersGaugeInfo();

            this.Convert(instrument, instrumentInfo);

            instrumentInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(Cal2.Wpf.ModuleBase.UUTClassificationConstant.LOOP_INSTRUMENTS);

            // The chained assignment gives UUTType and TransMittersType the same UUT type value.
            instrumentInfo.TransMittersType = instrumentInfo.UUTType = UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_LOOP_TRANSMITTER);

            instrumentInfo.InputDownValue = instrument.InputRange.LowerValue;
            instrumentInfo.InputUpValue = instrument.InputRange.UpperValue;
            instrumentInfo.InputUnitStr = instrument.InputRange.Unit.Value.ToString();
            instrumentInfo.InputSeletedItem = ElectricSignalUnit.GetUnit(instrument.InputRange.Unit.Display);

            // The output range is written to the TransMitter fields, with its unit looked up as an
            // ElectricSignalUnit by display name. No unit string is stored for it here.
            instrumentInfo.TransMitterDownValue = instrument.OutputRange.LowerValue;
            instrumentInfo.TransMitterUpValue = instrument.OutputRange.UpperValue;
            instrumentInfo.TransMitterUnit = ElectricSignalUnit.GetUnit(instrument.OutputRange.Unit.Display);

            return instrumentInfo;
        }

        /// <summary>
        /// Returns null for a null profile; otherwise the inherited overload copies its part first.
        /// </summary>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null) return null;

            var profile = dutProfile as LOOPSensorsTransmittersCalibrationProfile;
            var dtoProfile = new Process_SensorsTransmitterTestProfile();
            ConvertProfile(profile, dtoProfile);

            // If either bound is NaN or the unit text is empty after the inherited copy, the whole
            // range is rebuilt from DownValue, UpValue and ValueUnit. A complete range is kept as
            // copied.
            if (double.IsNaN(dtoProfile.Range.LowerValue)
              || double.IsNaN(dtoProfile.Range.UpperValue)
              || string.IsNullOrEmpty(dtoProfile.Range.Unit.Value.ToString()))
            {
                Unit proUnit = Unit.Parse(profile.ValueUnit);
                dtoProfile.Range = new PhysicalQuantityRange(profile.DownValue, profile.UpValue, proUnit);
            }

            return dtoProfile;
        }

        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase _dtoProfile)
        {
            if (_dtoProfile == null) return null;

            var dtoProfile = _dtoProfile as Process_SensorsTransmitterTestProfile;
            var acalProfile = new LOOPSensorsTransmittersCalibrationProfile();
            ConvertProfile(dtoProfile, acalProfile);

            // The range goes back as bounds plus unit display text. ValueUnit is what the fallback
            // above parses when converting back to a DTO.
            acalProfile.DownValue = dtoProfile.Range.Lower.Value;
            acalProfile.UpValue = dtoProfile.Range.Upper.Value;
            acalProfile.ValueUnit = dtoProfile.Range.Unit.Display;

            return acalProfile;
        }
    }
}
