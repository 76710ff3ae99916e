/*
 * Converts pressure transmitters both ways between domain UUT info and the DTO instrument, and
 * between domain calibration profiles and DTO test profiles, on top of the shared pressure-gauge
 * conversion in the base class. Numeric sub-type and item IDs on the domain side are switched onto
 * DTO enums and back. Each switch falls back to a fixed default, such as General, None or Linear.
 * In the DTO-to-domain instrument direction, accuracy is matched to the configured list, the
 * resolution is checked, and the power supply gets a default. Converting a profile back to the
 * domain starts from the profile built for the stored UUT, so _ACalUUTBaseInfo.UUT must be set
 * before that call.
 */
using System.Linq;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Instruments.Pressures.Data.Enum;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Pressures;
using Cal2.Wpf.ModuleBase;
using HARTProcessType = Selbera.ACal.Dto.Data.Enum.HARTProcessType;
using PressureTransmitterSupplyType = Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.PressureTransmitterSupplyType;

namespace ACalAPIService.DtoConverters.Instruments.Pressures
{
    [InstrumentObjectConvert(UUTTypeConstant.P_TRANSMITTER, Selbera.ACal.Dto.Instruments.InstrumentType.Pressure_PressureTransmitter)]
    public class PressureTransmitterDtoConverter : PressureGaugeDtoConverter
    {
        /// <summary>
        /// Domain-to-DTO instrument conversion; any info that is not a transmitter returns null
        /// before anything is built.
        /// </summary>
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            var pInfo = uutInfo as PressureTransmitterInfo;
            if (pInfo == null)
                return null;

            var p = new PressureTransmitter();
            // The base fills the shared pressure-gauge fields first; the code below sets only
            // transmitter fields.
            base.Convert(uutInfo, p);

            // Domain sub-type IDs map as follows: 10030010 to General, 10030020 to HART, 10030030
            // to Profibus and 10030040 to FF. Any other ID becomes General. The reverse
            // conversions pass the same four IDs to GetUUTSubType, so the two sides must stay in
            // step.
            switch (pInfo.TransmitterType.UUTTypeID)
            {
                case 10030010:
                    p.TransmitterType = Selbera.ACal.Dto.Data.Enum.TransmitterType.General; break;
                case 10030020:
                    p.TransmitterType = Selbera.ACal.Dto.Data.Enum.TransmitterType.HART; break;
                case 10030030:
                    p.TransmitterType = Selbera.ACal.Dto.Data.Enum.TransmitterType.Profibus; break;
                case 10030040:
                    p.TransmitterType = Selbera.ACal.Dto.Data.Enum.TransmitterType.FF; break;
                default:
                    p.TransmitterType = Selbera.ACal.Dto.Data.Enum.TransmitterType.General; break;
            }

            // HART item IDs 0, 10, 20, 30 and 40 map to None, PV, AO, Percent and Loop; unlisted
            // IDs give None. This is set whatever the transmitter type is.
            switch (pInfo.HARTProcessItem.ID)
            {
                case 0:
                    p.HARTType = HARTProcessType.None; break;
                case 10:
                    p.HARTType = HARTProcessType.PV; break;
                case 20:
                    p.HARTType = HARTProcessType.AO; break;
                case 30:
                    p.HARTType = HARTProcessType.Percent; break;
                case 40:
                    p.HARTType = HARTProcessType.Loop; break;
                default:
                    p.HARTType = HARTProcessType.None; break;
            }

            // Transfer function IDs 1, 2 and 3 give Linear, SquareRoot and Square; any other ID
            // gives Linear.
            switch (pInfo.TransferFunction.ID)
            {
                case 1:
                    p.Function = Selbera.ACal.Dto.Data.TransferFunction.Linear; break;
                case 2:
                    p.Function = Selbera.ACal.Dto.Data.TransferFunction.SquareRoot; break;
                case 3:
                    p.Function = Selbera.ACal.Dto.Data.TransferFunction.Square; break;
                default:
                    p.Function = Selbera.ACal.Dto.Data.TransferFunction.Linear; break;
            }

            // The output signal type follows IsElectricSignalData. The range takes LRV and URV and
            // parses the domain unit string into a DTO unit.
            p.OutputSignalType = pInfo.IsElectricSignalData? Selbera.ACal.Dto.Data.SignalType.Electricity : Selbera.ACal.Dto.Data.SignalType.Pressure;
            p.OutputSignalRange = new Selbera.ACal.Dto.PhysicalQuantityRange(pInfo.OutputSignal.LRV, pInfo.OutputSignal.URV, Selbera.ACal.Dto.Unit.Parse(pInfo.OutputSignal.Unit));
            p.OutputSignalResolution = pInfo.Resolution;


            // IDs 10 to 40 map to the four DTO supply types. An unlisted ID leaves the DTO supply
            // type at its default value, but the supply value and unit are still copied.
            if (pInfo.PressureTransimitterPowerSupplyType != null)
            {
                switch (pInfo.PressureTransimitterPowerSupplyType.ID)
                {
                    case 10: p.PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.TwoWithoutPowerSupply; break;
                    case 20: p.PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.TwoWithPowerSuppluy; break;
                    case 30: p.PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.Three; break;
                    case 40: p.PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.Four; break;
                }
                p.PowerSupplyValue = pInfo.PowerSupplyValue;
                p.PowerSupplyUnit = pInfo.PowerSupplyUnit;
            }
            else
            {
                // When the domain has no supply type, the default is two-wire with power supply at
                // 24 V.
                p.PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.TwoWithPowerSuppluy;
                p.PowerSupplyValue = 24;
                p.PowerSupplyUnit = "V";
            }

            return p;
        }

        /// <summary>
        /// DTO-to-domain instrument conversion; any other DTO instrument type returns null.
        /// </summary>
        protected override UUTBaseInfo Convert(Instrument ins)
        {
            var dtoTransmitter = ins as PressureTransmitter;
            if (dtoTransmitter == null)
                return null;

            var t = new PressureTransmitterInfo();
            // The base conversion runs first, so t.Accuracy holds the incoming value when the list
            // check below reads it.
            base.Convert(ins, t);
            var percentList = GlobalParam.Instance.PressureTransmitter?.Accuracy?.AccuracyList;
            // Uses the same rule as the dial gauge, but with the transmitter's accuracy list. The
            // FS percent is kept if the list contains it; otherwise the list's first entry is used
            // at verification level.
            if (percentList != null && percentList.Count > 0 && !percentList.Contains(t.Accuracy.FSPercent))
            {
                var fstPercent = percentList.FirstOrDefault();
                t.Accuracy = new Cal2.MetrologyBase.PressureAccuracy() { Type = Cal2.MetrologyBase.AccuracyType.VerificationLevel, FSPercent = fstPercent };
            }
            t.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            t.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_TRANSMITTER);

            // Each DTO type is mapped back to the sub-type ID used above. HARTProcessItem is set
            // only for HART transmitters; for other types it keeps whatever a new
            // PressureTransmitterInfo holds.
            switch (dtoTransmitter.TransmitterType)
            {
                case Selbera.ACal.Dto.Data.Enum.TransmitterType.General:
                    t.TransmitterType = UUTTypeHelper.GetUUTSubType(10030010);
                    break;
                case Selbera.ACal.Dto.Data.Enum.TransmitterType.HART:
                    t.TransmitterType = UUTTypeHelper.GetUUTSubType(10030020);
                    switch (dtoTransmitter.HARTType)
                    {
                        // DTO None maps to the domain HART.UnKnown item, as does any unlisted
                        // value.
                        case HARTProcessType.None: t.HARTProcessItem = HART.UnKnown; break;
                        case HARTProcessType.PV:t.HARTProcessItem = HART.PV; break;
                        case HARTProcessType.AO: t.HARTProcessItem = HART.AO; break;
                        case HARTProcessType.Percent: t.HARTProcessItem = HART.Percent; break;
                        case HARTProcessType.Loop: t.HARTProcessItem = HART.LOOP; break;
                        default: t.HARTProcessItem = HART.UnKnown; break;
                    }
                    break;
                case Selbera.ACal.Dto.Data.Enum.TransmitterType.Profibus:
                          t.TransmitterType = UUTTypeHelper.GetUUTSubType(10030030);
                          break;
                case Selbera.ACal.Dto.Data.Enum.TransmitterType.FF:
                      t.TransmitterType = UUTTypeHelper.GetUUTSubType(10030040);
                    break;
                default:
                    t.TransmitterType = UUTTypeHelper.GetUUTSubType(10030010);
                    break;
            }

            switch (dtoTransmitter.Function)
            {
                case Selbera.ACal.Dto.Data.TransferFunction.Linear:
                    t.TransferFunction = TransferFunction.Linear;
                    break;
                case Selbera.ACal.Dto.Data.TransferFunction.SquareRoot:
                    t.TransferFunction = TransferFunction.SquareRoot;
                    break;
                case Selbera.ACal.Dto.Data.TransferFunction.Square:
                    t.TransferFunction = TransferFunction.Square;
                    break;
                default:
                    t.TransferFunction = TransferFunction.Linear;
                    break;
            }


            // The signal type is chosen by a delegate that is invoked at once. Pressure gives
            // Pressure; Electricity and any other value give ElectricSignal.
            t.OutputSignal = new Signal
            {
                LRV = dtoTransmitter.OutputSignalRange.LowerValue,
                URV = dtoTransmitter.OutputSignalRange.UpperValue,
                Unit = dtoTransmitter.OutputSignalRange.Unit.ToString(),
                Type = new System.Func<SignalType>(() =>
                {
                    switch (dtoTransmitter.OutputSignalType)
                    {
                        case Selbera.ACal.Dto.Data.SignalType.Pressure:
                            return SignalType.Pressure;
                        case Selbera.ACal.Dto.Data.SignalType.Electricity:
                            return SignalType.ElectricSignal;
                        default:
                            return SignalType.ElectricSignal;
                    }
                }).Invoke()
            };
            t.Resolution = dtoTransmitter.OutputSignalResolution;

            // When TryParsePowerOfTen rejects the resolution's string form, the resolution is
            // recomputed. DataLengthRound derives it from the output URV, with 5 passed as the
            // digit argument.
            var str = "";
            if (!TryParsePowerOfTen(t.Resolution.ToString(), out str))
            {
                t.Resolution = Cal2.Util.DataLengthRound.GetResolution(Cal2.Util.DataLengthRound.GetDigits(t.OutputSignal.URV, 5));
            }

            // A DTO supply type of None defaults to two-wire without power supply at 24 V.
            // Converting the other way defaults to two-wire with power supply instead.
            if (dtoTransmitter.PressureTransimitterPowerSupplyType != PressureTransmitterSupplyType.None)
            {
                // Any value outside the four named types becomes two-wire with power supply. The
                // DTO supply value and unit are still copied.
                switch (dtoTransmitter.PressureTransimitterPowerSupplyType)
                {
                    case PressureTransmitterSupplyType.TwoWithoutPowerSupply:
                        t.PressureTransimitterPowerSupplyType = Cal2.DomainModel.PressureTransmitterSupplyType.TwoWithoutPowerSupply; break;
                    case PressureTransmitterSupplyType.TwoWithPowerSuppluy:
                        t.PressureTransimitterPowerSupplyType = Cal2.DomainModel.PressureTransmitterSupplyType.TwoWithPowerSuppluy; break;
                    case PressureTransmitterSupplyType.Three:
                        t.PressureTransimitterPowerSupplyType = Cal2.DomainModel.PressureTransmitterSupplyType.Three; break;
                    case PressureTransmitterSupplyType.Four:
                        t.PressureTransimitterPowerSupplyType = Cal2.DomainModel.PressureTransmitterSupplyType.Four; break;
                    default:
                        t.PressureTransimitterPowerSupplyType = Cal2.DomainModel.PressureTransmitterSupplyType.TwoWithPowerSuppluy; break;
                }
                t.PowerSupplyValue = dtoTransmitter.PowerSupplyValue;
                t.PowerSupplyUnit = dtoTransmitter.PowerSupplyUnit;
            }
            else
            {
                t.PressureTransimitterPowerSupplyType = Cal2.DomainModel.PressureTransmitterSupplyType.TwoWithoutPowerSupply;
                t.PowerSupplyValue = 24;
                t.PowerSupplyUnit = "V";
            }


            return t;
        }

        /// <summary>
        /// Domain-to-DTO profile conversion. A null profile returns null. A profile that is not a
        /// pressure profile yields a test profile that has only its defaults.
        /// </summary>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null)
                return null;

            var p = new PressureTransmitterTestProfile();
            // The shared pressure fields are copied only for pressure profiles. The transmitter
            // fields below need the transmitter subtype.
            if (dutProfile is PressureCalibrationProfile)
                ConvertProfile(dutProfile as PressureCalibrationProfile, p);

            var _proflie = dutProfile as PressureTransmitterCalibrationProfile;
            if (_proflie != null)
            {
                // Uses the same sub-type ID mapping as the instrument conversion, with General for
                // unlisted IDs.
                switch (_proflie.PressureTransmitterType.UUTTypeID)
                {
                    case 10030010:
                        p.TransmitterType = Selbera.ACal.Dto.Data.Enum.TransmitterType.General; break;
                    case 10030020:
                        p.TransmitterType = Selbera.ACal.Dto.Data.Enum.TransmitterType.HART;
                        // Selected HART IDs 10 to 40 give PV, AO, Percent and Loop. Any other ID,
                        // including 0, gives Loop here, whereas the instrument conversion uses
                        // None.
                        switch (_proflie.SelectedHART.ID)
                        {
                            case 10: p.HARTType = HARTProcessType.PV; break;
                            case 20: p.HARTType = HARTProcessType.AO; break;
                            case 30: p.HARTType = HARTProcessType.Percent; break;
                            case 40: p.HARTType = HARTProcessType.Loop; break;
                            default: p.HARTType = HARTProcessType.Loop; break;
                        }
                        break;
                    case 10030030:
                        p.TransmitterType = Selbera.ACal.Dto.Data.Enum.TransmitterType.Profibus; break;
                    case 10030040:
                        p.TransmitterType = Selbera.ACal.Dto.Data.Enum.TransmitterType.FF; break;
                    default:
                        p.TransmitterType = Selbera.ACal.Dto.Data.Enum.TransmitterType.General; break;
                }

            }



            return p;
        }

        /// <summary>
        /// DTO-to-domain profile conversion. The result is seeded from the stored UUT, so fields
        /// not set below keep the seed's values.
        /// </summary>
        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dtoProfile)
        {
            if (_ACalUUTBaseInfo.UUT == null)
            {
                return null;
            }
            PressureTransmitterCalibrationProfile p1 = null;
            // Builds the profile for the stored UUT. If that profile is not a transmitter profile,
            // a new empty one is used instead.
            UUTCalibrationProfileHelper hp = new UUTCalibrationProfileHelper(_ACalUUTBaseInfo.UUT, null, false, false, null);
            p1 = hp.Profile as PressureTransmitterCalibrationProfile;
            if (p1 == null)
            {
                p1 = new PressureTransmitterCalibrationProfile();
            }
            var p = dtoProfile as PressureTransmitterTestProfile;
            // A DTO profile of any other type returns the seeded profile unchanged.
            if (p == null)
            {
                return p1;
            }

            ConvertProfile(p, p1);
            // A TransmitterType outside the four cases leaves PressureTransmitterType as the seed
            // had it.
            switch (p.TransmitterType)
            {
                case Selbera.ACal.Dto.Data.Enum.TransmitterType.General:
                    p1.PressureTransmitterType = UUTTypeHelper.GetUUTSubType(10030010);
                    break;
                case Selbera.ACal.Dto.Data.Enum.TransmitterType.HART:
                    p1.PressureTransmitterType = UUTTypeHelper.GetUUTSubType(10030020);
                    // A HARTType of None or any unlisted value leaves SelectedHART as the seeded
                    // profile had it, unlike the instrument conversion, which sets UnKnown.
                    switch (p.HARTType)
                    {
                        case HARTProcessType.PV: p1.SelectedHART = Cal2.DomainModel.HART.PV; break;
                        case HARTProcessType.AO: p1.SelectedHART = Cal2.DomainModel.HART.AO; break;
                        case HARTProcessType.Percent: p1.SelectedHART = Cal2.DomainModel.HART.Percent; break;
                        case HARTProcessType.Loop: p1.SelectedHART = Cal2.DomainModel.HART.LOOP; break;
                    }
                    break;
                case Selbera.ACal.Dto.Data.Enum.TransmitterType.Profibus:
                    p1.PressureTransmitterType = UUTTypeHelper.GetUUTSubType(10030030);
                    break;
                case Selbera.ACal.Dto.Data.Enum.TransmitterType.FF:
                    p1.PressureTransmitterType = UUTTypeHelper.GetUUTSubType(10030040);
                    break;
            }
            return p1;
        }
    }
}
