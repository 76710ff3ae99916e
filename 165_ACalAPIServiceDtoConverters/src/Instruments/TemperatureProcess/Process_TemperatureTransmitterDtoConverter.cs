/*
 * Converts temperature transmitter instruments and their calibration profiles between the domain
 * model and the DTO layer. Instrument conversion runs the inherited Convert for the common gauge
 * fields. It then maps the sub-type, the input range with its sensor graduation, the output range,
 * the transfer function and the wire type, translating values through the shared
 * DataConvertorHelper instance. Profile conversion calls the inherited static ConvertProfile for
 * the shared fields and then copies the temperature-specific display check, digit count and CJC
 * settings. The attribute on the class pairs the converter with its UUT and DTO types.
 */
using System;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Configuration;
using InstrumentObjectConvert = ACalAPIService.DtoConverters.Attributes.InstrumentObjectConvertAttribute;
using TemperatureTransmitterInfo = Cal2.DomainModel.Calibration.UUTInfo.Process.Pro_TemperatureTransmitterGaugeInfo;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.TemperatureProcess;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.TemperatureProcess;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.TemperatureProcess
{
    /// <summary>
    /// Pairs the domain transmitter UUT type constant with the DTO temperature transmitter type.
    /// </summary>
    [InstrumentObjectConvert(UUTTypeConstant.PRO_TRANSMITTER, InstrumentType.Process_TemperatureTransmitter)]
    public class Process_TemperatureTransmitterDtoConverter : TemperatureProcessGaugeDtoConverter
    {
        #region Overrides of UUTDtoConverterBase

        protected override Selbera.ACal.Dto.Instruments.Instrument Convert(UUTBaseInfo uutInfo)
        {
            // Requires a Pro_TemperatureTransmitterGaugeInfo. Otherwise acalIns is null, and
            // reading SubUUTType throws after the shared conversion.
            TemperatureTransmitterInfo acalIns = uutInfo as TemperatureTransmitterInfo;
            Process_TemperatureTransmitter dtoIns = new Process_TemperatureTransmitter();
            Convert(acalIns, dtoIns);
            dtoIns.SubUUTType = DataConvertorHelper.Instance.ConvertSubUUTType(acalIns.SubUUTType);
            // The input unit comes from the domain unit's Display text, while the output unit
            // below uses DisplayName. Each string is parsed into a DTO unit.
            dtoIns.InputRange = new Selbera.ACal.Dto.PhysicalQuantityRange(acalIns.InputSignalLRV, acalIns.InputSignalURV, Selbera.ACal.Dto.Unit.Parse(acalIns.InputSignalUnit.Display));
            dtoIns.Graduation = DataConvertorHelper.Instance.ConvertSensorGraduation(acalIns.InputSignalType);
            dtoIns.OutputRange = new Selbera.ACal.Dto.PhysicalQuantityRange(acalIns.OutputSignalLRV, acalIns.OutputSignalURV, Selbera.ACal.Dto.Unit.Parse(acalIns.OutputSignalUnit.DisplayName));
            dtoIns.TransferFunction = DataConvertorHelper.Instance.ConvertTransferFunction(acalIns.TransferFunction);
            dtoIns.WireType = DataConvertorHelper.Instance.ConvertWireType(acalIns.WireType);
            return dtoIns;
        }

        protected override UUTBaseInfo Convert(Selbera.ACal.Dto.Instruments.Instrument dtoIns)
        {
            // dtoTmp is the typed view used for the transmitter fields, while the shared Convert
            // receives the untyped dtoIns.
            Process_TemperatureTransmitter dtoTmp = dtoIns as Process_TemperatureTransmitter;
            TemperatureTransmitterInfo acalIns = new TemperatureTransmitterInfo();
            Convert(dtoIns, acalIns);
            // Classification and type are fixed to temperature process transmitter after the
            // shared conversion.
            acalIns.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS);
            acalIns.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TRANSMITTER);
            // One converted value feeds both SubUUTType and TransMittersType, keeping the two
            // equal.
            acalIns.SubUUTType = acalIns.TransMittersType = DataConvertorHelper.Instance.ConvertSubUUTType(dtoTmp.SubUUTType);
            acalIns.InputSignalLRV = dtoTmp.InputRange.LowerValue;
            acalIns.InputSignalURV = dtoTmp.InputRange.UpperValue;
            // DTO units are rebuilt as domain units from their display strings. Unit.Parse handles
            // the input here, and ElectricSignalUnit.GetUnit handles the output below.
            acalIns.InputSignalUnit = Selbera.Domain.Unit.Parse(dtoTmp.InputRange.Unit.Display);
            acalIns.InputSignalType = DataConvertorHelper.Instance.ConvertSensorGraduation(dtoTmp.Graduation);
            acalIns.OutputSignalLRV = dtoTmp.OutputRange.LowerValue;
            acalIns.OutputSignalURV = dtoTmp.OutputRange.UpperValue;
            acalIns.OutputSignalUnit = ElectricSignalUnit.GetUnit(dtoTmp.OutputRange.Unit.Display);
            // The raw output unit text is kept alongside the parsed unit.
            acalIns.OutputSignalString = dtoTmp.OutputRange.Unit.Display;
            acalIns.TransferFunction = DataConvertorHelper.Instance.ConvertTransferFunction(dtoTmp.TransferFunction);
            acalIns.WireType = DataConvertorHelper.Instance.ConvertWireType(dtoTmp.WireType);
            return acalIns;
        }

        #endregion

        #region Overrides of AbstractDtoConverter<AbstractCalibrationProfile,InstrumentTestProfileBase>

        /// <summary>
        /// 将仪表检定的数据传输至dto中
        /// </summary>
        /// <param name="dutProfile">要传输的数据</param>
        /// <returns>结果</returns>
        public override InstrumentTestProfileBase ConvertProfile(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase dutProfile)
        {
            // Null in gives null out.
            if (dutProfile == null)
            {
                return null;
            }
            // The profile must be a Pro_TransmittersCalibrationProfile, because the as cast yields
            // null for any other type.
            Pro_TransmittersCalibrationProfile acalProfile = dutProfile as Pro_TransmittersCalibrationProfile;
            Process_TemperatureTransmitterTestProfile dtoProfile = new Process_TemperatureTransmitterTestProfile();
            // Shared fields come from the inherited helper, and only the temperature-specific ones
            // follow.
            ConvertProfile(acalProfile, dtoProfile);
            #region 温度所需的字段
            dtoProfile.IsCheckDisplayValue = acalProfile.IsCheckDisplayValue;
            dtoProfile.IsShowCheckDisplayValue = acalProfile.IsShowCheckDisplayValue;
            dtoProfile.TemperatureDigit = acalProfile.TemperatureDigit;
            //作为温度的转速器，cjc的设置于tc一样，为了兼容以前的数据，也进行cjc计算
            dtoProfile.CJCValue = acalProfile.CJCValue;
            // The domain CJC mode selection is translated to the DTO mode type, and the reverse
            // mapping is used when saving.
            dtoProfile.CJCModeType = DataConvertorHelper.Instance.ConvertCJCModeType(acalProfile.CJCModeSelected);
            #endregion
            return dtoProfile;
        }

        /// <summary>
        /// 将dto中的数据传输至校验仪中
        /// </summary>
        /// <param name="_dtoProfile">需要传输的数据</param>
        /// <returns>结果</returns>
        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase _dtoProfile)
        {
            // Null in gives null out.
            if (_dtoProfile == null)
            {
                return null;
            }
            // Expects a Process_TemperatureTransmitterTestProfile, because the as cast yields null
            // for any other profile.
            Process_TemperatureTransmitterTestProfile dtoProfile = _dtoProfile as Process_TemperatureTransmitterTestProfile;
            var acalProfile = new Pro_TransmittersCalibrationProfile();
            ConvertProfile(dtoProfile, acalProfile);
            #region 温度所需的字段
            acalProfile.IsCheckDisplayValue = dtoProfile.IsCheckDisplayValue;
            dtoProfile.IsShowCheckDisplayValue = acalProfile.IsShowCheckDisplayValue;
            // The digit count and the CJC value pass through unchanged, and only the mode needs
            // translating.
            acalProfile.TemperatureDigit = dtoProfile.TemperatureDigit;
            //作为温度的转速器，cjc的设置于tc一样，为了兼容以前的数据，也进行cjc计算
            acalProfile.CJCValue = dtoProfile.CJCValue;
            acalProfile.CJCModeSelected = DataConvertorHelper.Instance.ConvertCJCModeType(dtoProfile.CJCModeType);
            #endregion
            return acalProfile;
        }

        #endregion
    }
}
