/*
 * A TCInfo subtype that adds no members; both constructors only pass through, one loading from a
 * UUT.
 */
using System;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable]
    public class NobleMetalTCInfo : TCInfo
    {
        public NobleMetalTCInfo()
        {
            
        }

        public NobleMetalTCInfo(UUT uut) : base(uut)
        {
        }

        
    }
}
