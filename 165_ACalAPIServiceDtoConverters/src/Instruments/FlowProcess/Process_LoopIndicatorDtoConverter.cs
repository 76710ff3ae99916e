/*
 * Converts loop indicator instruments and their calibration profiles between the domain model and
 * the API DTOs. Instrument conversion carries the input range and the transfer function on top of
 * what the inherited overloads copy. Profile conversion relies on the inherited overload for the
 * range. It falls back to the domain profile's own down value, up value and unit only when that
 * range is incomplete.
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
    /// The attribute arguments pair this converter with the loop indicator UUT type constant and
    /// DTO instrument type.
    /// </summary>
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_LOOP_INDICATOR, InstrumentType.Process_LoopIndicator)]
    public class Process_LoopIndicatorDtoConverter : LoopProcessGaugeDtoConverter
    {
        /// <summary>
        /// The inherited overload runs first. The input range is then rebuilt from the stored
        /// bounds and parsed unit, and the selected transfer function is mapped to its DTO form.
        /// </summary>
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            var instrumentInfo = uutInfo as LOOPIndicatorsGaugeInfo;
            Process_LoopIndicator instrument = new Process_LoopIndicator();

            this.Convert(instrumentInfo, instrument);

            instrument.InputRange = new PhysicalQuantityRange(
                instrumentInfo.InputDownValue,
                instrumentInfo.InputUpValue,
                Unit.Parse(instrumentInfo.InputUnitStr));

            instrument.TransferFunction = DataConvertorHelper.Instance.ConvertTransferFunction(instrumentInfo.TransferFunctionSeletedItem);

            return instrument;
        }
        /// <summary>
        /// Classification and UUT type come from constants. The range is split back into bounds and
        /// unit, and the unit is stored both as Unit.Value text and as an ElectricSignalUnit found
        /// by display name.
        /// </summary>
        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {

            var instrument = dtoIns as Process_LoopIndicator;
            LOOPIndicatorsGaugeInfo instrumentInfo = new LOOPIndicatorsGaugeInfo();

            this.Convert(dtoIns, instrumentInfo);

            instrumentInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(Cal2.Wpf.ModuleBase.UUTClassificationConstant.LOOP_INSTRUMENTS);

            instrumentInfo.UUTType = UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_LOOP_INDICATOR);

            instrumentInfo.InputDownValue = instrument.InputRange.LowerValue;
            instrumentInfo.InputUpValue = instrument.InputRange.UpperValue;
            instrumentInfo.InputUnitStr = instrument.InputRange.Unit.Value.ToString();
            instrumentInfo.InputSeletedItem = ElectricSignalUnit.GetUnit(instrument.InputRange.Unit.Display);

            // Maps the DTO transfer function back to the selection value the domain gauge info
            // holds.
            instrumentInfo.TransferFunctionSeletedItem = DataConvertorHelper.Instance.ConvertTransferFunction(instrument.TransferFunction);

            return instrumentInfo;
        }

        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null) return null;

            var profile = dutProfile as LOOPIndicatorsCalibrationProfile;
            var dtoProfile = new Process_LoopIndicatorTestProfile();
            ConvertProfile(profile, dtoProfile);
            
            // If the inherited copy left either bound as NaN or the unit text empty, the range is
            // rebuilt from DownValue, UpValue and ValueUnit. For example, a range with a NaN lower
            // bound is replaced whole, so its upper value and unit also come from the profile.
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

            var dtoProfile = _dtoProfile as Process_LoopIndicatorTestProfile;
            var acalProfile = new LOOPIndicatorsCalibrationProfile();
            ConvertProfile(dtoProfile, acalProfile);

            // The range goes back as plain bounds plus the unit's display text. ValueUnit is what
            // the fallback above parses on the next conversion to a DTO.
            acalProfile.DownValue = dtoProfile.Range.Lower.Value;
            acalProfile.UpValue = dtoProfile.Range.Upper.Value;
            acalProfile.ValueUnit = dtoProfile.Range.Unit.Display;

            return acalProfile;
        }
    }
}
