/*
 * Models a temperature transmitter as a measure range on its input, an output signal, and a
 * transfer function linking them, plus optional embedded sensor details and a wire type. The sub
 * type ID chooses the measuring gear: three bus sub types get fixed gears, and the rest follow the
 * output signal's unit. ParseUUT loads the transmitter fields before the base parse, and
 * ConvertToUUT writes them after the base conversion. The two conversion methods map readings
 * between the temperature scale and the output scale, and SetChannelInfo pushes wire type, gear
 * and voltage span onto a channel.
 */
using System;
using System.Collections.Generic;
using Cal2.Device.Base.Multimeters;
using Cal2.DomainModel.Calibration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Electricity;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Comm.Data.Common;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Temperatures;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable]
    public class TemperatureTransmitterInfo : TemperatureUUTInfo
    {
        public const string Supply = "24V";

        /// <summary>
        /// Backing fields for the embedded sensor details. The type and level are read from or
        /// written to the UUT record only while the flag is true.
        /// </summary>
        private bool _IsTransmitterWithSensorInfo;
        private UUTType _TransmitterSensorType;
        private TemperatureUUTCalibrationLevel _TransmitterSensorLevel;

        /// <summary>
        /// Bus sub types (HART, PA, FF) are fixed to their own gear; otherwise the gear follows the
        /// output unit for electric outputs, and a temperature or missing output gets null.
        /// SubUUTType must be set before this is read.
        /// </summary>
        public override List<MeasuringGearBase> MeasuringItem
        {
            get
            {
                if (SubUUTType.UUTTypeID == 22001020)
                {
                    return new List<MeasuringGearBase> { HARTMeasuringGear.AutoRange };
                }
                if (SubUUTType.UUTTypeID == 22001030)
                {
                    return new List<MeasuringGearBase> { PAMeasuringGear.AutoRange };
                }
                if (SubUUTType.UUTTypeID == 22001040)
                {
                    return new List<MeasuringGearBase> {FFMeasuringGear.AutoRange};
                }

                if (OutputSignal != null && OutputSignal.Type == SignalType.ElectricSignal)
                {
                    // Each call builds a new list. Unlike PresentMeasuringGear, the electric gear
                    // here is parsed from the unit alone, without the range magnitude.
                    return new List<MeasuringGearBase> { MeasuringGearBase.ParseByUnit(OutputSignal.Unit) };
                }
                
                return null;    
            }
        }
        /// <summary>
        /// Uses the same bus checks as MeasuringItem. For an electric output it passes the unit and
        /// |URV| to ParseByUnit, so a 4 to 20 mA output passes 20. OutputSignal must be non-null
        /// when this is read.
        /// </summary>
        public override MeasuringGearBase PresentMeasuringGear
        {
            get
            {
                if (SubUUTType.UUTTypeID == 22001020)
                {
                    return HARTMeasuringGear.AutoRange;
                }
                if (SubUUTType.UUTTypeID == 22001030)
                {
                    return PAMeasuringGear.AutoRange;
                }
                if (SubUUTType.UUTTypeID == 22001040)
                {
                    return FFMeasuringGear.AutoRange;
                }

                if (OutputSignal.Type == SignalType.ElectricSignal)
                {
                    return MeasuringGearBase.ParseByUnit(OutputSignal.Unit, Math.Abs(OutputSignal.URV));
                }

                return null;
            }
        }

        /// <summary>
        /// The process item starts as LOOP and the transfer function as Linear until a parse or
        /// caller sets them.
        /// </summary>
        private HART _HARTProcessItem = HART.LOOP;
        private Signal _OutputSignal;
        private TransferFunction _TransferFunction = TransferFunction.Linear;
        private RTDWireType _WireType;

        #region constructor

        public TemperatureTransmitterInfo() { }
        public TemperatureTransmitterInfo(UUT uut) : base(uut) { }

        #endregion

        public bool IsTransmitterWithSensorInfo
        {
            get { return _IsTransmitterWithSensorInfo; }
            set
            {
                SetPropertyValue(ref _IsTransmitterWithSensorInfo, value, () => IsTransmitterWithSensorInfo);
            }
        }

        public UUTType TransmitterSensorType
        {
            get { return _TransmitterSensorType; }
            set
            {
                SetPropertyValue(ref _TransmitterSensorType, value, () => TransmitterSensorType);
            }
        }

        public TemperatureUUTCalibrationLevel TransmitterSensorLevel
        {
            get { return _TransmitterSensorLevel; }
            set
            {
                SetPropertyValue(ref _TransmitterSensorLevel, value, () => TransmitterSensorLevel);
            }
        }

        public HART HARTProcessItem
        {
            get { return _HARTProcessItem; }
            set
            {
                // The output signal is rebuilt only when SetPropertyValue returns true, and only
                // for the HART sub type. Assigning the same item again leaves OutputSignal as it
                // is.
                if (SetPropertyValue(ref _HARTProcessItem, value, "HARTProcessItem", true))
                {
                    if (SubUUTType.UUTTypeID == 22001020)
                    {
                        // Percent maps to 0 to 100 %, AO or LOOP map to 4 to 20 mA, and PV maps to
                        // the measure range itself as a temperature signal. Any other item keeps
                        // the current output.
                        if (value == HART.Percent)
                        {
                            OutputSignal = new Signal
                            {
                                LRV = 0,
                                URV = 100,
                                Unit = "%",
                                Type = SignalType.ElectricSignal
                            };
                        }
                        else if (value == HART.AO || value == HART.LOOP)
                        {
                            OutputSignal = new Signal
                            {
                                LRV = 4,
                                URV = 20,
                                Unit = "mA",
                                Type = SignalType.ElectricSignal
                            };
                        }
                        else if (value == HART.PV)
                        {
                            // PV reads both MeasureRange bounds, so MeasureRange and both bounds
                            // must be set before PV is chosen.
                            OutputSignal = new Signal
                            {
                                LRV = MeasureRange.Lower.Value,
                                URV = MeasureRange.Upper.Value,
                                Unit = MeasureRange.Unit.ToString(),
                                Type = SignalType.Temperature
                            };
                        }
                    }
                }
            }
        }
        public Signal OutputSignal
        {
            get { return _OutputSignal; }
            set
            {
                SetPropertyValue(ref _OutputSignal, value, "OutputSignal");
            }
        }

        /// <summary>
        /// A missing output or a missing sub type counts as electric, so the conversion methods
        /// still scale. This returns false only when a set output has a non-electric type.
        /// </summary>
        public bool IsElectricSignalData
        {
            get
            {
                if (OutputSignal != null && SubUUTType != null)
                {
                    if (OutputSignal.Type == SignalType.ElectricSignal)
                    {
                        return true;
                    }
                    else return false;
                }
                else return true;
            }
        }

        /// <summary>
        /// Selects the curve used by both conversion methods. Any value other than Linear,
        /// SquareRoot or Square makes the forward conversion return the temperature unchanged and
        /// the reverse conversion use the linear formula.
        /// </summary>
        public TransferFunction TransferFunction
        {
            get { return _TransferFunction; }
            set
            {
                SetPropertyValue(ref _TransferFunction, value, "TransferFunction");
            }
        }

        public RTDWireType WireType
        {
            get { return _WireType; }
            set
            {
                SetPropertyValue(ref _WireType, value, "WireType");
            }
        }

        /// <summary>
        /// Only the 22001010 sub type with a temperature output skips channel configuration. The
        /// sub type test short-circuits, so OutputSignal is read only for that sub type and must
        /// then be non-null.
        /// </summary>
        public override bool IsNeedConfigChannel
        {
            get
            {
                return SubUUTType.UUTTypeID != 22001010 ||
                       OutputSignal.Type != SignalType.Temperature;
            }
        }
        public override void ParseUUT(UUT uut)
        {
            TransferFunction = uut.TransferFunctionObject;
            IsTransmitterWithSensorInfo = uut.IsTransmitterWithSensorInfo;

            WireType = uut.RTDWireType;

            // The sensor type and level are read only when the record says a sensor is included,
            // and otherwise the current values are kept.
            if (IsTransmitterWithSensorInfo)
            {
                if (uut.TemperatureSensorTypeID.HasValue)
                    TransmitterSensorType = UUTTypeHelper.GetUUTSubType(uut.TemperatureSensorTypeID.Value);
                TransmitterSensorLevel = uut.TemperatureCalibrationLevel;
            }

            if (uut.OutputSignalTypeID.HasValue)
            {
                // A temperature output takes its bounds and unit from the record's input signal
                // fields, and an electric output takes them from its output signal fields. Each
                // .Value read needs those fields filled, and any other type gets an empty Signal.
                // With no type ID, OutputSignal keeps its previous value.
                var signalType = SignalType.Parse(uut.OutputSignalTypeID.Value);
                if (signalType == SignalType.Temperature)
                {
                    OutputSignal = new Signal
                                       {
                                           LRV = uut.InputSignalLRV.Value,
                                           URV = uut.InputSignalURV.Value,
                                           Unit = uut.InputSignalUnit,
                                           Type = signalType
                                       };
                }
                else if (signalType == SignalType.ElectricSignal)
                {
                    OutputSignal = new Signal
                                       {
                                           LRV = uut.OutputSignalLRV.Value,
                                           URV = uut.OutputSignalURV.Value,
                                           Unit = uut.OutputSignalUnit,
                                           Type = signalType
                                       };
                }
                else
                {
                    OutputSignal = new Signal();
                }
            }
            base.ParseUUT(uut);
        }
        public override UUT ConvertToUUT()
        {
            // Writes to the UUT property instead of the base's return value, so the transmitter
            // fields land on whatever object that property holds after the base conversion.
            base.ConvertToUUT();
            UUT.RTDWireType = WireType;
            UUT.IsTransmitterWithSensorInfo = IsTransmitterWithSensorInfo;
            UUT.TransferFunctionObject = TransferFunction;
            // Writes the sensor details only when they are included, mirroring ParseUUT.
            if (IsTransmitterWithSensorInfo)
            {
                if (TransmitterSensorType != null)
                    UUT.TemperatureSensorTypeID = TransmitterSensorType.UUTTypeID;
                UUT.TemperatureCalibrationLevel = TransmitterSensorLevel;
            }
            // OutputSignal must be non-null. Only an electric output stores its bounds, unit and
            // display text, while a temperature output stores only its type, and ParseUUT later
            // rebuilds it from the input signal fields.
            UUT.OutputSignalTypeID = OutputSignal.Type.ID;
            if (OutputSignal.Type == SignalType.ElectricSignal)
            {
                UUT.OutputSignalLRV = OutputSignal.LRV;
                UUT.OutputSignalURV = OutputSignal.URV;
                UUT.OutputSignalUnit = OutputSignal.Unit;
                UUT.OutputSignalString = OutputSignal.ToString();
            }
            return UUT;
        }

        /// <summary>
        /// Maps a temperature in the measure range onto the output scale through the transfer
        /// function. A temperature passes through unchanged when IsElectricSignalData is false or
        /// when the transfer function is none of the three handled cases.
        /// </summary>
        public double TemperatureToOutputSignal(double temperature)
        {
            double eletricSignal = temperature;
            if (IsElectricSignalData)
            {
                // oDelta is the input span and tLocation the offset from its lower bound. A
                // zero-width measure range yields an infinite or NaN result.
                var oDelta = MeasureRange.Upper.Value - MeasureRange.Lower.Value;
                var osDelta = OutputSignal.URV - OutputSignal.LRV;
                var tLocation = temperature - MeasureRange.Lower.Value;
                if (this.TransferFunction == TransferFunction.Linear)
                {
                    // For a range of 0 to 100 °C onto 4 to 20 mA, 25 °C gives 4 + 25 × 16 / 100 =
                    // 8 mA.
                    eletricSignal = OutputSignal.LRV + tLocation * osDelta / oDelta;
                }
                else if (this.TransferFunction == TransferFunction.SquareRoot)
                {
                    // The sign of the offset relative to the span is kept so a temperature below
                    // the lower bound maps below LRV. On the same ranges, 25 °C gives 4 + √(25 /
                    // 100) × 16 = 12 mA.
                    var direction = tLocation * oDelta >= 0 ? 1 : -1;
                    eletricSignal = OutputSignal.LRV + direction * Math.Sqrt(Math.Abs(tLocation) / Math.Abs(oDelta)) * osDelta;
                }
                else if (this.TransferFunction == TransferFunction.Square)
                {
                    // Pow drops the sign, so direction restores it. On the same ranges, 25 °C
                    // gives 4 + (25 / 100)² × 16 = 5 mA.
                    var direction = tLocation * oDelta >= 0 ? 1 : -1;
                    eletricSignal = OutputSignal.LRV + direction * Math.Pow(tLocation / oDelta, 2) * osDelta;
                }
            }
            else
            {
                eletricSignal = temperature;
            }
            return eletricSignal;
        }

        public double OutputSignalToTemperature(double output)
        {
            // Inverts TemperatureToOutputSignal using the same fields. Non-electric data passes
            // through unchanged, and a zero output span yields an infinite or NaN result.
            double temperature = output;
            if (IsElectricSignalData)
            {
                var oDelta = MeasureRange.Upper.Value - MeasureRange.Lower.Value;
                var osDelta = OutputSignal.URV - OutputSignal.LRV;
                // The square root and square are undone only above LRV; at or below it the linear
                // formula is used, so negative offsets are not squared into positive ones.
                if (this.TransferFunction == TransferFunction.SquareRoot && output > OutputSignal.LRV)
                {
                    // A reading of 12 mA on 4 to 20 mA over 0 to 100 °C gives ((12 − 4) / 16)² ×
                    // 100 = 25 °C, undoing the forward square-root example.
                    temperature = Math.Pow((output - OutputSignal.LRV) / osDelta, 2) * oDelta + MeasureRange.Lower.Value;
                }
                else if (this.TransferFunction == TransferFunction.Square && output > OutputSignal.LRV)
                {
                    // Example: 8 mA gives √((8 − 4) / 16) × 100 = 50 °C.
                    temperature = Math.Sqrt((output - OutputSignal.LRV) / osDelta) * oDelta + MeasureRange.Lower.Value;
                }
                else
                {
                    // This handles the linear case and every reading at or below LRV: 8 mA gives
                    // (8 − 4) × 100 / 16 = 25 °C.
                    temperature = (output - OutputSignal.LRV) * oDelta / osDelta + MeasureRange.Lower.Value;
                }
            }
            else
            {
                temperature = output;
            }
            return temperature;
        }

        /// <summary>
        /// Unlike the other UUT types, this does not call the base setup. It clears the sensor name
        /// and configures wire type, gear and voltage span itself, and a null channel is ignored.
        /// </summary>
        public override void SetChannelInfo(DataAcquisitionChannelInfoBase channelInfo)
        {
            if (channelInfo == null) return;
            channelInfo.SensorName = "";
            if (WireType.IsUnknown())
            {
                channelInfo.RTDWireType = RTDWireType.Wire2.Value;
            }
            else
            {
                channelInfo.RTDWireType = WireType.GetWireTypeValue();
            }
            // MeasuringItem is null for a non-bus sub type without an electric output, so no gear
            // is assigned in that case.
            if (MeasuringItem != null && MeasuringItem.Count > 0)
            {
                if (PresentMeasuringGear == HARTMeasuringGear.AutoRange && !channelInfo.HasMeasuringCapability(HARTMeasuringGear.AutoRange))
                {
                    // The HART process item is assigned through its setter, so for the HART sub
                    // type a change to LOOP also rebuilds OutputSignal as 4 to 20 mA before the
                    // voltage check below.
                    channelInfo.MeasuringItem = CurrentMeasuringGear.AutoRange;
                    channelInfo.Gear = CurrentMeasuringGear.I100mA;
                    HARTProcessItem = HART.LOOP; // if the measuring device does not have the HART measuring capability, set LOOP as the process item and CurrentMeasuringGear.I100mA as measuring gear
                }
                else
                {
                    channelInfo.MeasuringItem = MeasuringItem[0];
                    channelInfo.Gear = PresentMeasuringGear;
                }
            }

            if (OutputSignal == null) return;
            if (OutputSignal.Type == SignalType.ElectricSignal)
            {
                // Only a mV or V output sets the DUT voltage upper value, as the span converted to
                // volts, so 0 to 500 mV gives 0.5. Other units such as mA leave that value alone.
                if (OutputSignal.Unit.Equals("mV") || OutputSignal.Unit.Equals("V"))
                {
                    var vRange = new VoltageRange(OutputSignal.LRV, OutputSignal.URV, Selbera.Domain.Unit.Parse(OutputSignal.Unit));
                    channelInfo.DUTVoltageUpperValue =
                        (vRange.Upper - vRange.Lower).ToOtherUnit(Selbera.Domain.Electricity.VoltageUnit.V).Value;
                }
            }
        }

        public override string GetOutputRangeUnit()
        {
            // Returns an empty string when no output signal is set, and otherwise the unit exactly
            // as stored.
            if (OutputSignal == null) return string.Empty;
            return OutputSignal.Unit;
        }
    }
}
