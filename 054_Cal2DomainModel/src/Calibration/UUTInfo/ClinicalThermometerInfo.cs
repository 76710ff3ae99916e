using System;
using Selbera.Data.Entity.Model;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Interface;
using Cal2.DomainModel.TestConfiguration.ET;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// Clinical thermometer: it adds nothing to the base class except that readings are estimated.
    /// </summary>
    [Serializable]
    public class ClinicalThermometerInfo : ThermometerInfo
    {
        public override bool IsNeedEstimateReading
        {
            get
            {
                return true;
            }
        }

        public ClinicalThermometerInfo()
        {
        }

        public ClinicalThermometerInfo(UUT uut)
            : base(uut)
        {
        }
    }
}
