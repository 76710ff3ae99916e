/*
 * Converts transformer winding thermometer instruments and their calibration profiles between the
 * Cal2 domain model and the ACal DTOs, in both directions. Each direction builds a new target
 * object and lets the inherited two-argument Convert fill the shared fields. It then maps the
 * teletransmission signal: signal type, RTD wire count, sensor graduation, output range and unit.
 * When a DTO carries a multiplexed signal, the domain side also gets a two-item list, an RTD item
 * and a transmitter item, whose unit bindings and function codes are set here. Profile conversion
 * only chooses the temperature DUT profile types and leaves the field copying to the inherited
 * overloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ACalAPIService.DtoConverters.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Temperatures;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase;
using Instrument = Selbera.ACal.Dto.Instruments.Instrument;
using Unit = Selbera.Domain.Unit;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    /// <summary>
    /// Thermometer DTO转换器
    /// </summary>
    [InstrumentObjectConvert(UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER, Selbera.ACal.Dto.Instruments.InstrumentType.Temperarure_TransformerWindingThermometer)]
    public class TransformerWindingThermometerDtoConverter : TemperatureDUTDtoConverter
    {
        #region 测温设备转换 --DomainDTO

        /// <summary>
        /// Domain to DTO. The input must be a TransformerWindingThermometerInfo, because the
        /// as-cast result is dereferenced below without a null check. The signal block runs only
        /// when SignalInfo is set, so a null SignalInfo leaves the DTO's SignalInfo unassigned.
        /// </summary>
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            var temperatureUut = uutInfo as TransformerWindingThermometerInfo;
            var targetUut = new Selbera.ACal.Dto.Instruments.Temperatures.TransformerWindingThermometerInfo();
            // The inherited overload receives both objects before any thermometer-specific field
            // is written here.
            Convert(uutInfo, targetUut);
            targetUut.IsEnabledTeletransmissionSignal = temperatureUut.IsEnabledTeletransmissionSignal;
            if (temperatureUut.SignalInfo != null)
            {
                targetUut.SignalInfo = new Selbera.ACal.Dto.Instruments.Temperatures.Data.TeletransmissionSignalInfo();
                // The domain signal type is matched on its numeric ID: 10 is Thermometer, 20 is
                // RTD and 30 is Transmitter. Multiplexed is sent as Multiplexed, and any other ID
                // as Thermometer.
                switch (temperatureUut.SignalInfo.SignalType.ID)
                {
                    case 10:
                        targetUut.SignalInfo.SignalType = Selbera.ACal.Dto.Instruments.Temperatures.Data.TeletransmissionSignalType.Thermometer;
                        break;
                    case 20:
                        targetUut.SignalInfo.SignalType = Selbera.ACal.Dto.Instruments.Temperatures.Data.TeletransmissionSignalType.RTD;
                        break;
                    case 30:
                        targetUut.SignalInfo.SignalType = Selbera.ACal.Dto.Instruments.Temperatures.Data.TeletransmissionSignalType.Transmitter;
                        break;
                    default:
                        targetUut.SignalInfo.SignalType = temperatureUut.SignalInfo.SignalType == Cal2.MetrologyBase.Temperatures.TeletransmissionSignalType.Multiplexed
                            ? Selbera.ACal.Dto.Instruments.Temperatures.Data.TeletransmissionSignalType.Multiplexed
                            : Selbera.ACal.Dto.Instruments.Temperatures.Data.TeletransmissionSignalType.Thermometer;
                        break;
                }
                TemperatureSensorGraduation temperatureSensorGraduationUUTType;
                // The domain sub-type ID is turned into text and parsed against
                // TemperatureSensorGraduation. When parsing fails, PT100_385 is used.
                // RTDSubUUTType must be non-null here, since it is dereferenced directly.
                if (!Enum.TryParse(
                    temperatureUut.SignalInfo.RTDSubUUTType.UUTTypeID.ToString(),
                    out temperatureSensorGraduationUUTType))
                {
                    temperatureSensorGraduationUUTType = TemperatureSensorGraduation.PT100_385;
                }
                targetUut.SignalInfo.RTDSubUUTType = temperatureSensorGraduationUUTType;
                targetUut.SignalInfo.OutputLRV = temperatureUut.SignalInfo.OutputLRV;
                targetUut.SignalInfo.OutputURV = temperatureUut.SignalInfo.OutputURV;
                // The unit is carried across as its Value text and parsed again on the DTO side,
                // so both unit types must agree on that text.
                targetUut.SignalInfo.OutputUnit = Selbera.ACal.Dto.Unit.Parse(temperatureUut.SignalInfo.OutputUnit.Value);
                // Domain wire IDs map as follows: 0 to Unknown, 10 to Wire2, 15 to Wire2To4, 20 to
                // Wire3 and 30 to Wire4. Any other ID also becomes Wire4. The reverse switch uses
                // a different numbering, so the two switches must be changed together.
                switch (temperatureUut.SignalInfo.RTDWire.ID)
                {
                    case 0: //RTD类型没选的时候，设一个未知类型
                        targetUut.SignalInfo.RTDWire = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Unknown;
                        break; 
                    case 10:
                        targetUut.SignalInfo.RTDWire = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire2;
                        break;
                    case 15:
                        targetUut.SignalInfo.RTDWire = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire2To4;
                        break;
                    case 20:
                        targetUut.SignalInfo.RTDWire = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire3;
                        break;
                    case 30:
                        targetUut.SignalInfo.RTDWire = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire4;
                        break;
                    default:
                        targetUut.SignalInfo.RTDWire = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire4;
                        break;
                }
            }

            return targetUut;
        }

        /// <summary>
        /// DTO to domain. The input must be the DTO TransformerWindingThermometerInfo, since the
        /// cast result is used without a null check. UUTType is set from the helper before the
        /// inherited Convert runs.
        /// </summary>
        protected override UUTBaseInfo Convert(Instrument dtoInfo)
        {
            var temperatureUut = dtoInfo as Selbera.ACal.Dto.Instruments.Temperatures.TransformerWindingThermometerInfo;
            var targetUut = new TransformerWindingThermometerInfo
            {
                UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER)
            };
            Convert(dtoInfo, targetUut);
            targetUut.IsEnabledTeletransmissionSignal = temperatureUut.IsEnabledTeletransmissionSignal;
            if (temperatureUut.SignalInfo != null)
            {
                targetUut.SignalInfo = new Cal2.MetrologyBase.Temperatures.TeletransmissionSignalInfo();
                // DTO signal types map member by member. Any value outside the four listed members
                // falls back to Thermometer.
                switch (temperatureUut.SignalInfo.SignalType)
                {
                    case Selbera.ACal.Dto.Instruments.Temperatures.Data.TeletransmissionSignalType.Thermometer:
                        targetUut.SignalInfo.SignalType = Cal2.MetrologyBase.Temperatures.TeletransmissionSignalType.Thermometer;
                        break;
                    case Selbera.ACal.Dto.Instruments.Temperatures.Data.TeletransmissionSignalType.RTD:
                        targetUut.SignalInfo.SignalType = Cal2.MetrologyBase.Temperatures.TeletransmissionSignalType.RTD;
                        break;
                    case Selbera.ACal.Dto.Instruments.Temperatures.Data.TeletransmissionSignalType.Transmitter:
                        targetUut.SignalInfo.SignalType = Cal2.MetrologyBase.Temperatures.TeletransmissionSignalType.Transmitter;
                        break;
                    case Selbera.ACal.Dto.Instruments.Temperatures.Data.TeletransmissionSignalType.Multiplexed:
                        targetUut.SignalInfo.SignalType = Cal2.MetrologyBase.Temperatures.TeletransmissionSignalType.Multiplexed;
                        break;
                    default:
                        targetUut.SignalInfo.SignalType = Cal2.MetrologyBase.Temperatures.TeletransmissionSignalType.Thermometer;
                        break;
                }
                // The DTO enum is switched on its integer value: -1 to Unknow, 2 to Wire2, 3 to
                // Wire3, 4 to Wire4 and 5 to Wire2To4. Any other value becomes Wire4. For example,
                // a DTO value of 5 gives domain Wire2To4, which the forward switch sends back from
                // domain ID 15.
                switch ((int)temperatureUut.SignalInfo.RTDWire)
                {
                    case -1:
                        targetUut.SignalInfo.RTDWire = RTDWireType.Unknow;
                        break;
                    case 2:
                        targetUut.SignalInfo.RTDWire = RTDWireType.Wire2;
                        break;
                    case 3:
                        targetUut.SignalInfo.RTDWire = RTDWireType.Wire3;
                        break;
                    case 4:
                        targetUut.SignalInfo.RTDWire = RTDWireType.Wire4;
                        break;
                    case 5:
                        targetUut.SignalInfo.RTDWire = RTDWireType.Wire2To4;
                        break;
                    default:
                        targetUut.SignalInfo.RTDWire = RTDWireType.Wire4;
                        break;
                }
                // GetHashCode on the graduation enum yields its underlying integer value. That
                // value is passed on as the temperature sub-type ID, mirroring the parse of the ID
                // in the opposite direction.
                targetUut.SignalInfo.RTDSubUUTType = UUTTypeHelper.GetTemperatureSubUUTType(temperatureUut.SignalInfo.RTDSubUUTType.GetHashCode());
                targetUut.SignalInfo.OutputLRV = temperatureUut.SignalInfo.OutputLRV;
                targetUut.SignalInfo.OutputURV = temperatureUut.SignalInfo.OutputURV;
                targetUut.SignalInfo.OutputUnit = Unit.Parse(temperatureUut.SignalInfo.OutputUnit.Value);
                //传输信号是多路复用时，输出多片信号项：RTD和变送器
                if (targetUut.SignalInfo.SignalType == Cal2.MetrologyBase.Temperatures.TeletransmissionSignalType.Multiplexed)
                {
                    //RTD
                    var temperatures = new TeletransmissionSignalInfo();
                    // The RTD item copies the wire type and sensor sub-type from the parent only
                    // when they differ from their default or null values. Otherwise the new object
                    // keeps its own initial values.
                    temperatures.SignalType = Cal2.MetrologyBase.Temperatures.TeletransmissionSignalType.RTD;
                    if (targetUut.SignalInfo.RTDWire != default(RTDWireType))
                    {
                        temperatures.RTDWire = targetUut.SignalInfo.RTDWire;
                    }
                    if (targetUut.SignalInfo.RTDSubUUTType != null)
                    {
                        temperatures.RTDSubUUTType = targetUut.SignalInfo.RTDSubUUTType;
                    }
                    //transmitter
                    var teletransmissionSignalInfo2 = new TeletransmissionSignalInfo();
                    teletransmissionSignalInfo2.SignalType =
                        Cal2.MetrologyBase.Temperatures.TeletransmissionSignalType.Transmitter;
                    // Output range values equal to zero are not copied to the transmitter item.
                    // For example, with LRV 0, URV 20 and mA, only the URV of 20 and the mA unit
                    // are written. The item keeps its own initial LRV.
                    if (targetUut.SignalInfo.OutputLRV != default(double))
                    {
                        teletransmissionSignalInfo2.OutputLRV = targetUut.SignalInfo.OutputLRV;
                    }
                    if (targetUut.SignalInfo.OutputURV != default(double))
                    {
                        teletransmissionSignalInfo2.OutputURV = targetUut.SignalInfo.OutputURV;
                    }
                    if (targetUut.SignalInfo.OutputUnit != default(Unit))
                    {
                        teletransmissionSignalInfo2.OutputUnit = targetUut.SignalInfo.OutputUnit;
                    }
                    // The list order puts the RTD item first and the transmitter second. Each item
                    // is refreshed before it is attached, and the parent is refreshed after it.
                    var teletransmissionSignalInfos = new List<TeletransmissionSignalInfo> {temperatures, teletransmissionSignalInfo2};
                    teletransmissionSignalInfos.ForEach(t => t.Refresh());
                    targetUut.SignalInfo.MultiplexedSignalInfoList = teletransmissionSignalInfos;
                    targetUut.SignalInfo.Refresh();

                    #region 重新生成虚拟短接片的单元名称

                    //RTD
                    var rtdGroup = teletransmissionSignalInfos.Where(t => t.SignalType != TeletransmissionSignalType.Transmitter).GroupBy(t => t.SignalType);
                    // Items other than transmitters are grouped by signal type. RTD items bind to
                    // the "Ω" unit, and any other type binds to the measure range unit. A numeric
                    // suffix is added to FunctionCode only when a group holds more than one item.
                    // For example, two RTD items with code "R" would become "R1" and "R2". With
                    // the single RTD item built above, the code stays unchanged.
                    foreach (var rtd in rtdGroup)
                    {
                        var index = 0;
                        foreach (var r in rtd)
                        {
                            if (r.SignalType == TeletransmissionSignalType.RTD)
                                r.UnitBinding = "Ω";
                            else
                                r.UnitBinding = targetUut.MeasureRange.Unit.ToString();
                            index++;
                            if (rtd.Count() > 1)
                                r.FunctionCode = string.Format("{0}{1}", r.FunctionCode, index);
                        }
                    }

                    //Transmitter
                    var transmitterGroup = teletransmissionSignalInfos.Where(t => t.SignalType == TeletransmissionSignalType.Transmitter).GroupBy(t => t.OutputUnit);
                    // Transmitter items are grouped by output unit. mA binds to "mA" and V binds
                    // to "V", while any other unit leaves UnitBinding as it was. The suffix
                    // numbering follows the RTD rule, so the single transmitter built here keeps
                    // its FunctionCode.
                    foreach (var transmitter in transmitterGroup)
                    {
                        var index = 0;
                        foreach (var t in transmitter)
                        {
                            if (t.OutputUnit == CurrentUnit.mA)
                                t.UnitBinding = "mA";
                            else if (t.OutputUnit == VoltageUnit.V)
                                t.UnitBinding = "V";
                            index++;
                            if (transmitter.Count() > 1)
                                t.FunctionCode = string.Format("{0}{1}", t.FunctionCode, index);
                        }
                    }
                    
                    #endregion
                    
                    teletransmissionSignalInfos = SequencingService.SetCollectionSequence(teletransmissionSignalInfos) as List<TeletransmissionSignalInfo>;
                }
            }
            return targetUut;
        }

        #endregion

        #region 测试规程转换 -- DtoDomain

        /// <summary>
        /// Domain profile to DTO profile. A null input returns null. Otherwise a new
        /// TemperatureDUTTestProfile is filled by the inherited overload from the as-cast
        /// temperature profile.
        /// </summary>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null)
                return null;
            var dutTemp = dutProfile as TemperatureDUTCalibrationProfile;
            var conDuta = new TemperatureDUTTestProfile();
            ConvertProfile(dutTemp, conDuta);
            return conDuta;
        }

        /// <summary>
        /// DTO profile to domain profile. This direction has no null guard, and it always returns a
        /// new TemperatureDUTCalibrationProfile that the inherited overload fills from the as-cast
        /// input.
        /// </summary>
        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dutProfile)
        {
            var dutTemp = dutProfile as TemperatureDUTTestProfile;
            var conDuta = new TemperatureDUTCalibrationProfile();
            ConvertProfile(dutTemp, conDuta);
            return conDuta;
        }

        #endregion
    }
}
