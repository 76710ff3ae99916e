/*
 * A ThermometerInfo subtype that adds no members; both constructors pass through, and the UUT one
 * hands loading to the base.
 */
using System;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable]
    public class SurfaceThermometerInfo : ThermometerInfo
    {
        
        #region constructor

        public SurfaceThermometerInfo()
        { }

        public SurfaceThermometerInfo(UUT uut)
            : base(uut)
        {
        }

        #endregion
    }
}
