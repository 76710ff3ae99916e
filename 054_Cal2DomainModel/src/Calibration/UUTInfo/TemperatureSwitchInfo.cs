using System;
using System.Collections.Generic;
using Cal2.Device.Base.Multimeters;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Data.Common;
using Selbera.Device.Temperatures;
using Cal2.Device.Base.TemperatureMultipexSwitch;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// Temperature switch, read through the switch gear.
    /// </summary>
    [Serializable]
    public class TemperatureSwitchInfo : TemperatureUUTInfo
    {
        public override List<MeasuringGearBase> MeasuringItem
        {
            get { return new List<MeasuringGearBase> { SwitchMeasuringGear.AutoRange }; }
        }
        public override MeasuringGearBase PresentMeasuringGear
        {
            get { return SwitchMeasuringGear.AutoRange; }
        }

        #region constructor

        public TemperatureSwitchInfo() { }
        public TemperatureSwitchInfo(UUT uut) : base(uut) { }

        #endregion

        /// <summary>
        /// Maps the switch sub type to the switching action the channel waits for; any other sub
        /// type leaves SwitchType as the base set it.
        /// </summary>
        public override void SetChannelInfo(DataAcquisitionChannelInfoBase channelInfo)
        {
            base.SetChannelInfo(channelInfo);
            if (SubUUTType.UUTTypeID == 22000010) // contaction
            {
                channelInfo.SwitchType = TemperatureSwitchType.Contaction;
            }
            else if (SubUUTType.UUTTypeID == 22000040) // contactionTransient
            {
                channelInfo.SwitchType = TemperatureSwitchType.ContactionTransient;
            }
            else if (SubUUTType.UUTTypeID == 22000030)  // disconnection
            {
                channelInfo.SwitchType = TemperatureSwitchType.Disconnection;
            }
            else if (SubUUTType.UUTTypeID == 22000020) // disconnectionTransient
            {
                channelInfo.SwitchType = TemperatureSwitchType.DisconnectionTransient;
            }
        }

        public override UUT ConvertToUUT()
        {
            UUT uut = base.ConvertToUUT();
            uut.Resolution = Resolution;
            return uut;
        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            if (uut.Resolution.HasValue)
                Resolution = uut.Resolution.Value;
        }
    }
}
