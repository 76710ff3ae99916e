/*
 * Converts a delta-pressure flowmeter's domain gauge info and calibration profile to and from the
 * API instrument and test-profile DTOs. Each direction lets the FlowProcessGaugeDtoConverter base
 * copy the shared flow-gauge data first, then fills in the input range, output range and transfer
 * function for this meter. The class attribute pairs the PRO_FLOW_DELTAPRESS UUT type constant
 * with the Process_DeltaPressureFlowmeter DTO type. When a domain profile is converted, the range
 * is rebuilt from the profile's own bounds if the base copy leaves a NaN bound or an empty unit.
 */
using System;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Instruments;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2;
using Cal2.DomainModel.Calibration.UUTInfo;
using Instrument = Selbera.ACal.Dto.Instruments.Instrument;
using Unit = Selbera.Domain.Unit;
using Selbera.ACal.Dto.Instruments.FlowProcess;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.FlowProcess;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using ACalAPIService.DtoConverters.Instruments.FlowProcess;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.Wpf.ModuleBase;
using PhysicalQuantityRange = Selbera.ACal.Dto.PhysicalQuantityRange;

namespace ACalAPIService.DtoConverters.Instruments.FlowProcess
{
    [InstrumentObjectConvert(UUTTypeConstant.PRO_FLOW_DELTAPRESS, Selbera.ACal.Dto.Instruments.InstrumentType.Process_DeltaPressureFlowmeter)]
    public class Process_DeltaPressureFlowmeterDtoConverter : FlowProcessGaugeDtoConverter
    {

        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            // The as cast gives null for any other info type, so callers must pass this meter's
            // info, or the range reads below throw.
            FLOWDeltaPressureFlowmetersGaugeInfo insinfo = uutInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
            var returnDto = new Process_DeltaPressureFlowmeter();

            // The base copies the shared gauge fields first, and the lines below add only what
            // this meter needs.
            base.Convert(insinfo, returnDto);

            // Each bound pair is stored as separate down/up doubles plus a unit string, so the
            // unit string is parsed into a DTO unit here.
            returnDto.InputRange = new PhysicalQuantityRange(insinfo.InputDownValue, insinfo.InputUpValue, Selbera.ACal.Dto.Unit.Parse(insinfo.InputUnitStr));
            returnDto.OutputRange = new PhysicalQuantityRange(insinfo.OutputDownValue, insinfo.OutputUpValue, Selbera.ACal.Dto.Unit.Parse(insinfo.OutputUnitStr));
            // The shared helper singleton maps the selected transfer function, and the reverse
            // conversion uses it in the other direction.
            returnDto.TransferFunction = DataConvertorHelper.Instance.ConvertTransferFunction(insinfo.TransferFunctionSeletedItem);

            return returnDto;
        }

        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            var dtoInfo = dtoIns as Process_DeltaPressureFlowmeter;
            var returnInfo = new FLOWDeltaPressureFlowmetersGaugeInfo();

            base.Convert(dtoInfo, returnInfo);

            // Classification and UUT type come from constants, not from the DTO, so the result is
            // always tagged as a delta-pressure flow instrument.
            returnInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.FLOW_INSTRUMENTS);
            returnInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_FLOW_DELTAPRESS);

            returnInfo.InputDownValue = dtoInfo.InputRange.LowerValue;
            returnInfo.InputUpValue = dtoInfo.InputRange.UpperValue;
            // Each unit is kept twice, as its value's string and as a selected item found by
            // display name; the input uses Cal2.MetrologyBase.Unit and the output uses
            // ElectricSignalUnit.
            returnInfo.InputUnitStr = dtoInfo.InputRange.Unit.Value.ToString();
            returnInfo.InputSeletedItem = Cal2.MetrologyBase.Unit.GetUnit(dtoInfo.InputRange.Unit.Display);

            returnInfo.OutputDownValue = dtoInfo.OutputRange.LowerValue;
            returnInfo.OutputUpValue = dtoInfo.OutputRange.UpperValue;
            returnInfo.OutputUnitStr = dtoInfo.OutputRange.Unit.Value.ToString();
            returnInfo.OutputSeletedItem = Cal2.DomainModel.ElectricSignalUnit.GetUnit(dtoInfo.OutputRange.Unit.Display);

            returnInfo.TransferFunctionSeletedItem = DataConvertorHelper.Instance.ConvertTransferFunction(dtoInfo.TransferFunction);

            return returnInfo;
        }
        public override Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase ConvertProfile(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase dutProfile)
        {

            // A null profile gives null rather than an empty DTO.
            if (dutProfile == null) return null;


            var insProfile = dutProfile as FLOWDeltaPressureFlowmetersCalibrationProfile;
            var ret = new Process_DeltaPressureFlowmeterTestProfile();
            FlowProcessGaugeDtoConverter.ConvertProfile(insProfile, ret);
            // Fallback example: if the base leaves LowerValue as NaN, the range becomes DownValue
            // to UpValue with ValueUnit parsed, for example 0 to 100, replacing whatever the base
            // set.
            if (double.IsNaN(ret.Range.LowerValue) || double.IsNaN(ret.Range.UpperValue) || string.IsNullOrEmpty(ret.Range.Unit.Value.ToString()))
            {
                var unit = Selbera.ACal.Dto.Unit.Parse(insProfile.ValueUnit);
                ret.Range = new PhysicalQuantityRange(insProfile.DownValue, insProfile.UpValue, unit);
            }
            return ret;
        }
        public override CalibrationProfileBase ConvertProfile(Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase _dtoProfile)
        {
            if (_dtoProfile == null) return null;
            var dtoProfile = _dtoProfile as Process_DeltaPressureFlowmeterTestProfile;
            var ret = new FLOWDeltaPressureFlowmetersCalibrationProfile();
            FlowProcessGaugeDtoConverter.ConvertProfile(dtoProfile, ret);
            // The range is always written back, with its unit's display text as ValueUnit, so a
            // later DTO conversion that falls back parses that display text.
            ret.DownValue = dtoProfile.Range.Lower.Value;
            ret.UpValue = dtoProfile.Range.Upper.Value;
            ret.ValueUnit = dtoProfile.Range.Unit.Display;
            return ret;
        }
    }
}
