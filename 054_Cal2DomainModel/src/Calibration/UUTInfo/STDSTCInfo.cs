/*
 * Describes a thermocouple unit under test with the fixed graduation "S", measured on the 100 mV
 * voltage gear.
 */
namespace Cal2.DomainModel.Calibration.UUTInfo
{
    using Cal2.Device.Base.Multimeters;
    using Cal2.Device.Base.TemperatureMultipexSwitch;
    using System;

    [Serializable]
    public class STDSTCInfo : TCInfo
    {
        public override string Graduation
        {
            get
            {
                return "S";
            }
        }

        public STDSTCInfo()
        {
        }

        public STDSTCInfo(UUT uut)
            : base(uut)
        {
        }

        public override MeasuringGearBase PresentMeasuringGear
        {
            get
            {
                return VoltageMeasuringGear.U100mV;
            }
        }

        /// <summary>
        /// Does not call base.SetChannelInfo, so only sensor name, measuring item and gear are
        /// written; a null channel is ignored.
        /// </summary>
        public override void SetChannelInfo(DataAcquisitionChannelInfoBase channelInfo)
        {
            if (channelInfo == null)
                return;
            channelInfo.SensorName = "S";
            channelInfo.MeasuringItem = TCMeasuringGear.AutoRange;
            channelInfo.Gear = this.PresentMeasuringGear;
        }
    }
}
