/*
 * Holds thermocouple settings on top of the shared temperature UUT info and adds a thermocouple
 * diameter that travels to and from the UUT record. The measuring item is fixed to auto-range
 * thermocouple gear, while the present gear is a 100 mV voltage gear for a listed set of sub types
 * and auto-range voltage for all others. Channel configuration is always required, the channel's
 * sensor name is set from the sub type, and output ranges are reported in millivolts.
 */
using System;
using System.Collections.Generic;
using Cal2.Device.Base.Multimeters;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Data.Common;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable]
    public class TCInfo : TemperatureUUTInfo
    {
        private double _TCDiameter;
        public double TCDiameter
        {
            get { return _TCDiameter; }
            set
            {
                SetPropertyValue(ref _TCDiameter, value, "TCDiameter");
            }
        }
        public override List<MeasuringGearBase> MeasuringItem
        {
            get { return new List<MeasuringGearBase> { TCMeasuringGear.AutoRange }; }
        }
        public override MeasuringGearBase PresentMeasuringGear
        {
            get
            {
                MeasuringGearBase oMeasuringGearBase = null;
                // SubUUTType must be non-null here. Each ID listed below shares the fixed 100 mV
                // gear, and any other ID falls to auto-range voltage.
                switch (SubUUTType.UUTTypeID)
                {
                    case UUTTypeConstant.T_NOBLE_METAL_TC:
                    case UUTTypeConstant.T_CHEAP_METAL_TC:
                    case 20000001:
                    case 20000002:
                    case 20000003:
                    case 20010001:
                    case 20010002:
                    case 20010003:
                    case 20010004:
                    case 20010005:
                    case 20011001:
                    case 20011002:
                    case 20011003:
                    case 20011004:
                    case 20011005:
                    case 20011006:
                    case 20011007:
                        oMeasuringGearBase = VoltageMeasuringGear.U100mV; break;
                    default:
                        oMeasuringGearBase = VoltageMeasuringGear.AutoRange; break;
                }
                return oMeasuringGearBase;
            }
        }
        public override bool IsNeedConfigChannel
        {
            get
            {
                return true;
            }
        }

        #region constructor

        public TCInfo() { }
        public TCInfo(UUT uut) : base(uut) { }

        #endregion
        
        public override UUT ConvertToUUT()
        {
            UUT uut = base.ConvertToUUT();
            // Writes the diameter onto the record the base built, so the diameter survives a round
            // trip with ParseUUT.
            uut.TCDiameter = TCDiameter;
            return uut;
        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            // The base parse runs first. A UUT with no stored diameter gets 0.3 instead of keeping
            // whatever this object held before.
            if (uut.TCDiameter.HasValue)
                TCDiameter = uut.TCDiameter.Value;
            else
                TCDiameter = 0.3;
        }

        public override void SetChannelInfo(DataAcquisitionChannelInfoBase channelInfo)
        {
            base.SetChannelInfo(channelInfo);
            // This runs after the base setup, so the sub type's name replaces any sensor name the
            // base wrote.
            channelInfo.SensorName = SubUUTType.Name;
        }
        public override string GetOutputRangeUnit()
        {
            return "mV";
        }
    }
}
