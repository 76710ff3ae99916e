/*
 * Describes the device-under-test end of a channel. Each constructor fills in the wire type and
 * measuring gears from the UUT info. A transformer winding thermometer gets special handling based
 * on its signal type. Every other UUT uses the base GetWireType and the UUT's own MeasuringItem
 * list. The set-point and channel-parameter fields set here decide which overload CreatInstance
 * uses later.
 */
using System.Collections.Generic;
using Cal2.Device.Base.Multimeters;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Selbera.Domain.Electricity;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel
{
    public class DUTEndInfo : EndInfoBase
    {
        private UUTBaseInfo _DUTInfo;
        public UUTBaseInfo DUTInfo
        {
            get
            {
                return _DUTInfo;
            }
            set
            {
                SetPropertyValue<UUTBaseInfo>(ref _DUTInfo, value);
            }
        }

        /// <summary>
        /// When this stays null, CreatInstance builds the DUT channel instance without a set-point
        /// ID. When it is set, its InnerID is passed along.
        /// </summary>
        private GeneralTemperatureTaskCalPointInfo _SetPointInfo;
        public GeneralTemperatureTaskCalPointInfo SetPointInfo
        {
            get
            {
                return _SetPointInfo;
            }
            set
            {
                SetPropertyValue(ref _SetPointInfo, value, () => SetPointInfo);
            }
        }

        /// <summary>
        /// Only the signal-info constructor assigns this. The other two leave it null, and
        /// CreatInstance passes it on as it is.
        /// </summary>
        private ChannelAssociatedParameters _ChannelParameters;
        public ChannelAssociatedParameters ChannelParameters
        {
            get
            {
                return _ChannelParameters;
            }
            set
            {
                _ChannelParameters = value;
            }
        }

        /// <summary>
        /// For a transformer winding thermometer, the choice follows SignalInfo.SignalType: RTD
        /// uses its own wire type, Transmitter uses Wire2 with a current or voltage gear, and
        /// Thermometer uses Unknow with a temperature gear. Any other signal type leaves the base
        /// defaults of Wire2 and an empty gear list.
        /// </summary>
        public DUTEndInfo(UUTBaseInfo uutInfo)
        {
            DUTInfo = uutInfo;
            if (uutInfo is TransformerWindingThermometerInfo)
            {
                TransformerWindingThermometerInfo thInfo = uutInfo as TransformerWindingThermometerInfo;
                if (thInfo.SignalInfo.SignalType == TeletransmissionSignalType.RTD)
                {
                    WireType = thInfo.SignalInfo.RTDWire;
                    MeasuringItem = new List<MeasuringGearBase> { RTDMeasuringGear.AutoRange, };
                }
                else if (thInfo.SignalInfo.SignalType == TeletransmissionSignalType.Transmitter)
                {
                    WireType = RTDWireType.Wire2;
                    // The current gear is chosen only when the output unit is a current unit.
                    // Every other unit, voltage included, falls through to the voltage gear.
                    if (CurrentUnit.IsUnit(thInfo.SignalInfo.OutputUnit))
                    {
                        MeasuringItem = new List<MeasuringGearBase> { CurrentMeasuringGear.AutoRange, };
                    }
                    else
                    {
                        MeasuringItem = new List<MeasuringGearBase> { VoltageMeasuringGear.AutoRange, };
                    }
                }
                else if (thInfo.SignalInfo.SignalType == TeletransmissionSignalType.Thermometer)
                {
                    WireType = RTDWireType.Unknow;
                    MeasuringItem = new List<MeasuringGearBase> { TemperatureMeasuringGear.AutoRange, };
                }
            }
            else
            {
                WireType = GetWireType(DUTInfo);
                // This shares the UUT's own list instance, so adding to MeasuringItem here also
                // changes DUTInfo.MeasuringItem.
                MeasuringItem = DUTInfo.MeasuringItem;
            }
        }

        /// <summary>
        /// For a transformer winding thermometer this always uses a single switch gear with Wire2,
        /// whatever its signal type.
        /// </summary>
        public DUTEndInfo(TemperatureUUTInfo uutInfo, GeneralTemperatureTaskCalPointInfo setPoint)
        {
            DUTInfo = uutInfo;
            SetPointInfo = setPoint;
            if (uutInfo is TransformerWindingThermometerInfo)
            {
                WireType = RTDWireType.Wire2;
                MeasuringItem = new List<MeasuringGearBase>() { SwitchMeasuringGear.AutoRange, };
            }
            else
            {
                WireType = GetWireType(DUTInfo);
                MeasuringItem = DUTInfo.MeasuringItem;
            }
        }

        /// <summary>
        /// Only a transformer winding thermometer gets channel parameters, carrying the signal's
        /// ID, and gear settings. RTD and Transmitter are the only signal types handled here. Other
        /// UUTs and other signal types keep Wire2 and an empty gear list.
        /// </summary>
        public DUTEndInfo(TemperatureUUTInfo uutInfo, TeletransmissionSignalInfo signalInfo)
        {
            DUTInfo = uutInfo;
            if (uutInfo is TransformerWindingThermometerInfo)
            {
                ChannelParameters = new ChannelAssociatedParameters() { ID = signalInfo.ID };
                if (signalInfo.SignalType == TeletransmissionSignalType.RTD)
                {
                    WireType = signalInfo.RTDWire;
                    MeasuringItem = new List<MeasuringGearBase> { RTDMeasuringGear.AutoRange, };
                }
                else if (signalInfo.SignalType == TeletransmissionSignalType.Transmitter)
                {
                    WireType = RTDWireType.Wire2;
                    if (CurrentUnit.IsUnit(signalInfo.OutputUnit))
                        MeasuringItem = new List<MeasuringGearBase> { CurrentMeasuringGear.AutoRange, };
                    else
                        MeasuringItem = new List<MeasuringGearBase> { VoltageMeasuringGear.AutoRange, };
                }
            }
        }
    }
}
