/*
 * Maps an instantaneous flowmeter in both directions between the domain model (gauge info and
 * calibration profile) and the API DTOs (instrument and test profile). The shared
 * FlowProcessGaugeDtoConverter logic runs first in each direction, and this class then adds input
 * and output ranges, the transfer function and, for domain objects, fixed classification and type
 * values. The attribute links the PRO_FLOW_INSTANTANEOUS constant with the
 * Process_InstantaneousFlowmeter DTO type. For profiles, the test-profile range falls back to the
 * domain profile's DownValue, UpValue and ValueUnit when the base copy leaves it incomplete.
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
    [InstrumentObjectConvert(UUTTypeConstant.PRO_FLOW_INSTANTANEOUS, Selbera.ACal.Dto.Instruments.InstrumentType.Process_InstantaneousFlowmeter)]
    public class Process_InstantaneousFlowmeterDtoConverter : FlowProcessGaugeDtoConverter
    {

        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            // A different info type becomes null through the as cast, and the later property reads
            // then throw.
            FLOWInstantaneousFlowmetersGaugeInfo insinfo = uutInfo as FLOWInstantaneousFlowmetersGaugeInfo;
            var returnDto = new Process_InstantaneousFlowmeter();

            // Shared fields are filled by the base before the meter-specific ones below.
            base.Convert(insinfo, returnDto);

            // The down/up values and the stored unit string become one DTO range. An unparsable
            // unit string fails inside Unit.Parse.
            returnDto.InputRange = new PhysicalQuantityRange(insinfo.InputDownValue, insinfo.InputUpValue, Selbera.ACal.Dto.Unit.Parse(insinfo.InputUnitStr));
            returnDto.OutputRange = new PhysicalQuantityRange(insinfo.OutputDownValue, insinfo.OutputUpValue, Selbera.ACal.Dto.Unit.Parse(insinfo.OutputUnitStr));
            returnDto.TransferFunction = DataConvertorHelper.Instance.ConvertTransferFunction(insinfo.TransferFunctionSeletedItem);

            return returnDto;
        }

        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            var dtoInfo = dtoIns as Process_InstantaneousFlowmeter;
            var returnInfo = new FLOWInstantaneousFlowmetersGaugeInfo();

            base.Convert(dtoInfo, returnInfo);

            // These two values are fixed by constants and ignore anything in the DTO.
            returnInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.FLOW_INSTRUMENTS);
            returnInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_FLOW_INSTANTANEOUS);

            returnInfo.InputDownValue = dtoInfo.InputRange.LowerValue;
            returnInfo.InputUpValue = dtoInfo.InputRange.UpperValue;
            returnInfo.InputUnitStr = dtoInfo.InputRange.Unit.Value.ToString();
            // On this meter the input unit is looked up with ElectricSignalUnit and the output
            // unit with Selbera.Domain.Unit.Parse, the reverse of the delta-pressure converter.
            returnInfo.InputSeletedItem = Cal2.DomainModel.ElectricSignalUnit.GetUnit(dtoInfo.InputRange.Unit.Display);

            returnInfo.OutputDownValue = dtoInfo.OutputRange.LowerValue;
            returnInfo.OutputUpValue = dtoInfo.OutputRange.UpperValue;
            returnInfo.OutputUnitStr = dtoInfo.OutputRange.Unit.Value.ToString();
            returnInfo.OutputSeletedItem = Unit.Parse(dtoInfo.OutputRange.Unit.Display);

            // The same helper used in the forward direction maps the DTO transfer function back to
            // the selected item.
            returnInfo.TransferFunctionSeletedItem = DataConvertorHelper.Instance.ConvertTransferFunction(dtoInfo.TransferFunction);
            return returnInfo;
        }
        public override Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase ConvertProfile(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase dutProfile)
        {

            // Null in, null out.
            if (dutProfile == null) return null;


            var insProfile = dutProfile as FLOWInstantaneousFlowmetersCalibrationProfile;
            var ret = new Process_InstantaneousFlowmeterTestProfile();
            FlowProcessGaugeDtoConverter.ConvertProfile(insProfile, ret);
            // If either bound is NaN or the unit text is empty, the base result is discarded. For
            // example, a NaN upper bound with DownValue 4 and UpValue 20 gives a range from 4 to
            // 20 in the parsed ValueUnit.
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
            var dtoProfile = _dtoProfile as Process_InstantaneousFlowmeterTestProfile;
            var ret = new FLOWInstantaneousFlowmetersCalibrationProfile();
            FlowProcessGaugeDtoConverter.ConvertProfile(dtoProfile, ret);
            // Bounds and unit display text always overwrite the domain profile's values, whatever
            // the base wrote.
            ret.DownValue = dtoProfile.Range.Lower.Value;
            ret.UpValue = dtoProfile.Range.Upper.Value;
            ret.ValueUnit = dtoProfile.Range.Unit.Display;
            return ret;
        }
    }
}
