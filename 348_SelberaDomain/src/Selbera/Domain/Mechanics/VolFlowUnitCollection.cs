using System;

namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// The units a volume flow accepts.
    /// </summary>
    [Serializable]
    public class VolFlowUnitCollection : DomainUnitCollectionBase
    {
        private static VolFlowUnitCollection _Units;

        private VolFlowUnitCollection()
            : base(new[] { VolFlowUnit.L_min, VolFlowUnit.mL_min, VolFlowUnit.L_h, VolFlowUnit.L_s, VolFlowUnit.m3_h, VolFlowUnit.m3_min, VolFlowUnit.Flow })
        {
        }

        public static VolFlowUnitCollection Units
        {
            get { return _Units ?? (_Units = new VolFlowUnitCollection()); }
        }
    }
}
