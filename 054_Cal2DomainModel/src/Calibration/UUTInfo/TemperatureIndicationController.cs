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
    /// Temperature indicator or controller, read through the switch gear.
    /// </summary>
    [Serializable]
    public class TemperatureIndicationController : TemperatureUUTInfo
    {
        public override List<MeasuringGearBase> MeasuringItem
        {
            get { return new List<MeasuringGearBase> { SwitchMeasuringGear.AutoRange }; }
        }
        public override MeasuringGearBase PresentMeasuringGear
        {
            get { return SwitchMeasuringGear.AutoRange; }
        }

        /// <summary>
        /// Only these three sub types count as digital; with no sub type set it is false.
        /// </summary>
        public bool IsDigitalGuage
        {
            get
            {
                if (SubUUTType == null) return false;
                switch (SubUUTType.UUTTypeID)
                {
                    case 22000007:
                    case 22000009:
                    case 22000011:
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Readings are estimated only for analogue sub types; a digital one or a missing sub type
        /// needs no estimate.
        /// </summary>
        public override bool IsNeedEstimateReading
        {
            get
            {
                if (IsDigitalGuage || SubUUTType == null)
                    return false;
                else
                    return true;
            }
        }

        #region constructor

        public TemperatureIndicationController() { }
        public TemperatureIndicationController(UUT uut) : base(uut) { }

        #endregion

        /// <summary>
        /// Resolution is stored on the record for this type.
        /// </summary>
        public override UUT ConvertToUUT()
        {
            UUT uut = base.ConvertToUUT();
            uut.Resolution = Resolution;
            return uut;
        }

        public override void ParseUUT(UUT uut)
        {
            // A record without resolution keeps the current value instead of resetting it.
            base.ParseUUT(uut);
            if (uut.Resolution.HasValue)
                Resolution = uut.Resolution.Value;
        }
    }
}
