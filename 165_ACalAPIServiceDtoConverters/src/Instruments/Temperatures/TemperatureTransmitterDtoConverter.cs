/*
 * Translates a temperature transmitter between the domain TemperatureTransmitterInfo and the DTO
 * TemperatureTransmitterInfo in both directions, and converts its calibration profile. Each
 * direction first lets the inherited Convert overload copy the fields common to temperature
 * devices. It then maps the transmitter fields: gauge sub-type, HART process item, sensor
 * graduation and level, transfer function, output signal and RTD wire type. The domain side names
 * its choices by numeric IDs or sub-type constants, while the DTO side uses enums, so most steps
 * are switches between the two. Unmatched values are handled differently by direction: going to
 * the DTO, an unmatched signal or wire ID leaves the field unset, while going back, unmatched
 * values fall to fixed defaults.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using ACalAPIService.DtoConverters.Attributes;
using Selbera.ACal.Dto.Data.Enum;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Temperatures;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Data;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Instrument = Selbera.ACal.Dto.Instruments.Instrument;
using TransferFunction = Selbera.ACal.Dto.Data.TransferFunction;
using SignalType = Selbera.ACal.Dto.Data.SignalType;
using RTDWireType = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    /// <summary>
    /// Associates this converter with the domain transmitter type constant and the DTO transmitter
    /// instrument type.
    /// </summary>
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.T_TRANSMITTER, InstrumentType.Temperarure_Transmitter)]
    public class TemperatureTransmitterDtoConverter : TemperatureDUTDtoConverter
    {
        /// <summary>
        /// Builds the DTO from a domain transmitter. uutInfo must be a TemperatureTransmitterInfo,
        /// because the as cast otherwise yields null and the first member access throws
        /// NullReferenceException.
        /// </summary>
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            var acalTranInfo = uutInfo as TemperatureTransmitterInfo;
            var dtoTransmitterInfo = new Selbera.ACal.Dto.Instruments.Temperatures.TemperatureTransmitterInfo();
            // Fills the common fields before the transmitter fields below, so any property written
            // by both steps ends up with the value assigned here.
            Convert(uutInfo, dtoTransmitterInfo);
            // With no sub-type, GaugeType and HARTType keep the DTO's initial values.
            if (acalTranInfo.SubUUTType != null)
            {
                switch (uutInfo.SubUUTType.UUTTypeID)
                {
                    case Cal2.Wpf.ModuleBase.SubUUTTypeConstant.T_TRANSMITTER_GENERAL:
                        dtoTransmitterInfo.GaugeType = TemperatureTransmitterType.General;
                        break;
                    case Cal2.Wpf.ModuleBase.SubUUTTypeConstant.T_TRANSMITTER_HART:
                        dtoTransmitterInfo.GaugeType = TemperatureTransmitterType.HART;
                        // The HART process item is read only for the HART sub-type. IDs 0, 10, 20,
                        // 30 and 40 map to None, PV, AO, Percent and Loop. Any other ID, for
                        // example 50, also becomes Loop, which matches the Loop default of the
                        // reverse mapping.
                        switch (acalTranInfo.HARTProcessItem.ID)
                        {
                            case 0:
                                dtoTransmitterInfo.HARTType = HARTProcessType.None;
                                break;
                            case 10:
                                dtoTransmitterInfo.HARTType = HARTProcessType.PV;
                                break;
                            case 20:
                                dtoTransmitterInfo.HARTType = HARTProcessType.AO;
                                break;
                            case 30:
                                dtoTransmitterInfo.HARTType = HARTProcessType.Percent;
                                break;
                            case 40:
                                dtoTransmitterInfo.HARTType = HARTProcessType.Loop;
                                break;
                            default:
                                dtoTransmitterInfo.HARTType = HARTProcessType.Loop;
                                break;
                        }
                        break;
                    case Cal2.Wpf.ModuleBase.SubUUTTypeConstant.T_TRANSMITTER_PROFIBUS:
                        dtoTransmitterInfo.GaugeType = TemperatureTransmitterType.PROFIBUS;
                        break;
                    case Cal2.Wpf.ModuleBase.SubUUTTypeConstant.T_TRANSMITTER_FF:
                        dtoTransmitterInfo.GaugeType = TemperatureTransmitterType.FF;
                        break;
                    // An unrecognised sub-type ID is reported as General, the same fallback the
                    // reverse direction uses.
                    default:
                        dtoTransmitterInfo.GaugeType = TemperatureTransmitterType.General;
                        break;
                }
            }
            dtoTransmitterInfo.IsTransmitterWithSensorInfo = acalTranInfo.IsTransmitterWithSensorInfo;
            // PT100_385 survives only when the domain object has no sensor type. Enum.TryParse
            // accepts the ID text as a member name or a number, and a numeric text parses even
            // when no member has that value. On failure, TryParse writes the enum's zero value
            // into sensorType, which replaces PT100_385.
            var sensorType = TemperatureSensorGraduation.PT100_385;
            if (acalTranInfo.TransmitterSensorType != null)
            {
                System.Enum.TryParse(acalTranInfo.TransmitterSensorType.UUTTypeID.ToString(), out sensorType);
            }
            dtoTransmitterInfo.TransmitterSensorType = sensorType;
            // The sensor level is built from the UUT's TMPLevelID string. It is left unset when
            // the UUT is missing or the ID is null or empty.
            if (uutInfo.UUT != null && !string.IsNullOrEmpty(uutInfo.UUT.TMPLevelID))
                dtoTransmitterInfo.TransmitterSensorLevel = new TemperatureSensorLevelAccuracy(uutInfo.UUT.TMPLevelID);
            // TransferFunction is read without a null check. IDs 0 to 3 map to None, Linear,
            // SquareRoot and Square, so SquareRoot is 2 and Square is 3. Any other ID falls back
            // to Linear.
            switch (acalTranInfo.TransferFunction.ID)
            {
                case 0:
                    dtoTransmitterInfo.TransferFunction = TransferFunction.None;
                    break;
                case 1:
                    dtoTransmitterInfo.TransferFunction = TransferFunction.Linear;
                    break;
                case 2:
                    dtoTransmitterInfo.TransferFunction = TransferFunction.SquareRoot;
                    break;
                case 3:
                    dtoTransmitterInfo.TransferFunction = TransferFunction.Square;
                    break;
                default:
                    dtoTransmitterInfo.TransferFunction = TransferFunction.Linear;
                    break;
            }
            // Without an OutputSignal, both OutputSignalType and OutputSignalRange stay unset.
            if (acalTranInfo.OutputSignal != null)
            {
                // Signal IDs 0, 10, 20 and 30 map to None, Electricity, Pressure and Temperature.
                // Any other ID leaves OutputSignalType at its initial value, while the range below
                // is still set.
                switch (acalTranInfo.OutputSignal.Type.ID)
                {
                    case 0:
                        dtoTransmitterInfo.OutputSignalType = SignalType.None;
                        break;
                    case 10:
                        dtoTransmitterInfo.OutputSignalType = SignalType.Electricity;
                        break;
                    case 20:
                        dtoTransmitterInfo.OutputSignalType = SignalType.Pressure;
                        break;
                    case 30:
                        dtoTransmitterInfo.OutputSignalType = SignalType.Temperature;
                        break;
                    default:
                        break;
                }
                // The range pairs LRV and URV with the unit text parsed by Unit.Parse; for
                // example, LRV 4 and URV 20 become a 4 to 20 range in the parsed unit.
                dtoTransmitterInfo.OutputSignalRange = new PhysicalQuantityRange(acalTranInfo.OutputSignal.LRV, acalTranInfo.OutputSignal.URV, Unit.Parse(acalTranInfo.OutputSignal.Unit));
            }
            // Wire IDs 0, 10, 15, 20 and 30 map to Unknown, Wire2, Wire2To4, Wire3 and Wire4, with
            // 15 placed between the 2- and 3-wire IDs. Any other ID leaves WireType unchanged,
            // whereas the reverse direction turns unmatched values into Wire4.
            switch (acalTranInfo.WireType.ID)
            {
                case 0:
                    dtoTransmitterInfo.WireType = RTDWireType.Unknown;
                    break;
                case 10:
                    dtoTransmitterInfo.WireType = RTDWireType.Wire2;
                    break;
                case 15:
                    dtoTransmitterInfo.WireType = RTDWireType.Wire2To4;
                    break;
                case 20:
                    dtoTransmitterInfo.WireType = RTDWireType.Wire3;
                    break;
                case 30:
                    dtoTransmitterInfo.WireType = RTDWireType.Wire4;
                    break;
                default:
                    break;
            }

            return dtoTransmitterInfo;
        }


        /// <summary>
        /// Builds a domain transmitter from the DTO. dtoInfo must be the DTO
        /// TemperatureTransmitterInfo, otherwise transmitterInfo is null and the first switch
        /// throws. UUTType is set in the initializer, before the shared Convert runs.
        /// </summary>
        protected override UUTBaseInfo Convert(Instrument dtoInfo)
        {
            var transmitterInfo = dtoInfo as Selbera.ACal.Dto.Instruments.Temperatures.TemperatureTransmitterInfo;
            var uut = new TemperatureTransmitterInfo() { UUTType = UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.T_TRANSMITTER) };
            Convert(dtoInfo, uut);
            // Each gauge type becomes a sub-type object through UUTTypeHelper, and an unknown
            // gauge type becomes the General sub-type.
            switch (transmitterInfo.GaugeType)
            {
                case TemperatureTransmitterType.General:
                    uut.SubUUTType = UUTTypeHelper.GetUUTSubType(Cal2.Wpf.ModuleBase.SubUUTTypeConstant.T_TRANSMITTER_GENERAL);
                    break;
                case TemperatureTransmitterType.HART:
                    uut.SubUUTType = UUTTypeHelper.GetUUTSubType(Cal2.Wpf.ModuleBase.SubUUTTypeConstant.T_TRANSMITTER_HART);
                    // The HART process item is set only for the HART gauge type. None maps to
                    // HART.UnKnown, and any unlisted value maps to HART.LOOP.
                    switch (transmitterInfo.HARTType)
                    {
                        case HARTProcessType.None:
                            uut.HARTProcessItem = HART.UnKnown;
                            break;
                        case HARTProcessType.PV:
                            uut.HARTProcessItem = HART.PV;
                            break;
                        case HARTProcessType.AO:
                            uut.HARTProcessItem = HART.AO;
                            break;
                        case HARTProcessType.Percent:
                            uut.HARTProcessItem = HART.Percent;
                            break;
                        case HARTProcessType.Loop:
                            uut.HARTProcessItem = HART.LOOP;
                            break;
                        default:
                            uut.HARTProcessItem = HART.LOOP;
                            break;
                    }
                    break;
                case TemperatureTransmitterType.PROFIBUS:
                    uut.SubUUTType = UUTTypeHelper.GetUUTSubType(Cal2.Wpf.ModuleBase.SubUUTTypeConstant.T_TRANSMITTER_PROFIBUS);
                    break;
                case TemperatureTransmitterType.FF:
                    uut.SubUUTType = UUTTypeHelper.GetUUTSubType(Cal2.Wpf.ModuleBase.SubUUTTypeConstant.T_TRANSMITTER_FF);
                    break;
                default:
                    uut.SubUUTType = UUTTypeHelper.GetUUTSubType(Cal2.Wpf.ModuleBase.SubUUTTypeConstant.T_TRANSMITTER_GENERAL);
                    break;
            }
            uut.IsTransmitterWithSensorInfo = transmitterInfo.IsTransmitterWithSensorInfo;
            // The enum's hash code is used as the sub-type ID. For an int-backed enum that hash
            // code is its numeric value, which reverses the parsing of UUTTypeID text in the other
            // direction. There is no null fallback here.
            uut.TransmitterSensorType = UUTTypeHelper.GetTemperatureSubUUTType(transmitterInfo.TransmitterSensorType.GetHashCode());
            // A null sensor level leaves TransmitterSensorLevel untouched. Otherwise
            // TemperatureAccuracyConverter turns the level into an object whose Level is kept.
            if (transmitterInfo.TransmitterSensorLevel != null)
                uut.TransmitterSensorLevel = TemperatureAccuracyConverter(transmitterInfo.TransmitterSensorLevel).Level;
            // None maps to the domain value Unknow, and unlisted values become Linear, as in the
            // forward direction.
            switch (transmitterInfo.TransferFunction)
            {
                case TransferFunction.None:
                    uut.TransferFunction = Cal2.DomainModel.TransferFunction.Unknow;
                    break;
                case TransferFunction.Linear:
                    uut.TransferFunction = Cal2.DomainModel.TransferFunction.Linear;
                    break;
                case TransferFunction.Square:
                    uut.TransferFunction = Cal2.DomainModel.TransferFunction.Square;
                    break;
                case TransferFunction.SquareRoot:
                    uut.TransferFunction = Cal2.DomainModel.TransferFunction.SquareRoot;
                    break;
                default:
                    uut.TransferFunction = Cal2.DomainModel.TransferFunction.Linear;
                    break;
            }
            // The default-constructed value stays in type when OutputSignalType matches none of
            // the cases.
            Cal2.DomainModel.SignalType type = new Cal2.DomainModel.SignalType();
            switch (transmitterInfo.OutputSignalType)
            {
                case SignalType.None:
                    type = Cal2.DomainModel.SignalType.Unknow;
                    break;
                case SignalType.Pressure:
                    type = Cal2.DomainModel.SignalType.Pressure;
                    break;
                case SignalType.Temperature:
                    type = Cal2.DomainModel.SignalType.Temperature;
                    break;
                case SignalType.Electricity:
                    type = Cal2.DomainModel.SignalType.ElectricSignal;
                    break;
                default:
                    break;
            }
            // An OutputSignal is always created, so OutputSignalRange and its Unit must be
            // non-null. The forward direction sets that range only when the domain object had an
            // OutputSignal. Unit is stored as its Display text.
            uut.OutputSignal = new Signal()
                                   {
                                       Type = type,
                                       LRV = transmitterInfo.OutputSignalRange.LowerValue,
                                       URV = transmitterInfo.OutputSignalRange.UpperValue,
                                       Unit = transmitterInfo.OutputSignalRange.Unit.Display
                                   };
            // Switches on the DTO enum's numeric value: -1, 2, 3, 4 and 5 map to Unknow, Wire2,
            // Wire3, Wire4 and Wire2To4. Any other number, for example 0, becomes Wire4.
            switch ((int)transmitterInfo.WireType)
            {
                case -1:
                    uut.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Unknow;
                    break;
                case 2:
                    uut.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire2;
                    break;
                case 3:
                    uut.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire3;
                    break;
                case 4:
                    uut.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire4;
                    break;
                case 5:
                    uut.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire2To4;
                    break;
                default:
                    uut.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire4;
                    break;
            }
            return uut;
        }

        #region 转换Profile

        /// <summary>
        /// Returns null for a null profile. A profile that is not a
        /// TemperatureDUTCalibrationProfile reaches the static helper as null, because the as cast
        /// does not throw.
        /// </summary>
        public override Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null) return null;
            var item = dutProfile as TemperatureDUTCalibrationProfile;
            TemperatureDUTTestProfile dto = new TemperatureDUTTestProfile();
            // Calls the static base-class helper explicitly, so the general temperature-device
            // profile mapping is reused and nothing transmitter-specific is added here.
            TemperatureDUTDtoConverter.ConvertProfile(item, dto);
            return dto;
        }

        /// <summary>
        /// 从Dto转换为Acal内部对象
        /// </summary>
        /// <returns>转换后的目标对象</returns>
        public override CalibrationProfileBase ConvertProfile(Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase dutProfile)
        {
            // Unlike the opposite direction, there is no early null return; a null or differently
            // typed input reaches the helper as a null profileDto.
            var profileDto = dutProfile as TemperatureDUTTestProfile;
            var profile = new TemperatureDUTCalibrationProfile();
            TemperatureDUTDtoConverter.ConvertProfile(profileDto, profile);
            return profile;
        }

        #endregion
    }
}
