/*
 * Translates tachometer and vortex meter data between domain gauge info and calibration profiles
 * and their API DTO forms. Each conversion hands the common flow-gauge fields to the
 * FlowProcessGaugeDtoConverter base, then sets the input range, output range and transfer function
 * that this meter type adds. The attribute pairs the PRO_FLOW_TACHO UUT type constant with
 * Process_TachometersVortexMeter. When a domain profile is converted, the base range is kept only
 * if both bounds are numbers and the unit text is not empty; otherwise the profile's DownValue,
 * UpValue and ValueUnit are used.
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
using ACalAPIService.DtoConverters.Attributes;
using Cal2.Wpf.ModuleBase;
using PhysicalQuantityRange = Selbera.ACal.Dto.PhysicalQuantityRange;

namespace ACalAPIService.DtoConverters.Instruments.FlowProcess
{
    [InstrumentObjectConvert(UUTTypeConstant.PRO_FLOW_TACHO, Selbera.ACal.Dto.Instruments.InstrumentType.Process_TachometersVortexMeter)]
    public class Process_TachometersVortexMeterDtoConverter : FlowProcessGaugeDtoConverter
    {

        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            // The as cast yields null for any other info type, so the reads that follow throw.
            FLOWTachometersVortexMetersGaugeInfo insinfo = uutInfo as FLOWTachometersVortexMetersGaugeInfo;
            var returnDto = new Process_TachometersVortexMeter();

            // The base call comes first and handles the shared gauge data, and this method only
            // adds the meter-specific fields.
            base.Convert(insinfo, returnDto);

            // The separately stored lower value, upper value and unit string combine into one DTO
            // range.
            returnDto.InputRange = new PhysicalQuantityRange(insinfo.InputDownValue, insinfo.InputUpValue, Selbera.ACal.Dto.Unit.Parse(insinfo.InputUnitStr));
            returnDto.OutputRange = new PhysicalQuantityRange(insinfo.OutputDownValue, insinfo.OutputUpValue, Selbera.ACal.Dto.Unit.Parse(insinfo.OutputUnitStr));
            returnDto.TransferFunction = DataConvertorHelper.Instance.ConvertTransferFunction(insinfo.TransferFunctionSeletedItem);
            return returnDto;
        }

        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            var dtoInfo = dtoIns as Process_TachometersVortexMeter;
            var returnInfo = new FLOWTachometersVortexMetersGaugeInfo();

            base.Convert(dtoInfo, returnInfo);

            // The domain object is always tagged as a flow instrument of the tachometer type,
            // whatever the DTO carries.
            returnInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.FLOW_INSTRUMENTS);
            returnInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_FLOW_TACHO);

            returnInfo.InputDownValue = dtoInfo.InputRange.LowerValue;
            returnInfo.InputUpValue = dtoInfo.InputRange.UpperValue;
            returnInfo.InputUnitStr = dtoInfo.InputRange.Unit.Value.ToString();
            // Here the input unit goes through Selbera.Domain.Unit.Parse and the output unit
            // through ElectricSignalUnit, the reverse of the instantaneous meter. Both use the
            // display name, while the string fields keep the unit value's text.
            returnInfo.InputSeletedItem = Unit.Parse(dtoInfo.InputRange.Unit.Display);

            returnInfo.OutputDownValue = dtoInfo.OutputRange.LowerValue;
            returnInfo.OutputUpValue = dtoInfo.OutputRange.UpperValue;
            returnInfo.OutputUnitStr = dtoInfo.OutputRange.Unit.Value.ToString();
            returnInfo.OutputSeletedItem = Cal2.DomainModel.ElectricSignalUnit.GetUnit(dtoInfo.OutputRange.Unit.Display);

            returnInfo.TransferFunctionSeletedItem = DataConvertorHelper.Instance.ConvertTransferFunction(dtoInfo.TransferFunction);
            return returnInfo;
        }

        public override Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase ConvertProfile(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase dutProfile)
        {

            // A null profile returns null.
            if (dutProfile == null) return null;


            var insProfile = dutProfile as FLOWTachometersVortexMetersCalibrationProfile;
            var ret = new Process_TachometersVortexMeterTestProfile();
            FlowProcessGaugeDtoConverter.ConvertProfile(insProfile, ret);
            // Example: if the base leaves the unit with empty text, the range is rebuilt from
            // DownValue and UpValue, say 0 and 50, with ValueUnit parsed, and the base range is
            // dropped.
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
            var dtoProfile = _dtoProfile as Process_TachometersVortexMeterTestProfile;
            var ret = new FLOWTachometersVortexMetersCalibrationProfile();
            FlowProcessGaugeDtoConverter.ConvertProfile(dtoProfile, ret);
            // Range bounds and the unit's display text are always copied back over whatever the
            // base wrote.
            ret.DownValue = dtoProfile.Range.Lower.Value;
            ret.UpValue = dtoProfile.Range.Upper.Value;
            ret.ValueUnit = dtoProfile.Range.Unit.Display;
            return ret;
        }
    }
}
