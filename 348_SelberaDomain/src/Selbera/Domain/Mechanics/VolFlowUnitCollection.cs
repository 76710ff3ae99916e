/*
 * Holds the flow units, volume flows first, then the mass flows kg/h, t/h and lb/h, then Flow.
 * They sit in one shared instance built on the first read of Units; the private constructor allows
 * no other instance.
 */
using System;

namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// The units a flow accepts (volume and mass flows).
    /// </summary>
    [Serializable]
    public class VolFlowUnitCollection : DomainUnitCollectionBase
    {
        private static VolFlowUnitCollection _Units;

        private VolFlowUnitCollection()
            : base(new[] { VolFlowUnit.L_min, VolFlowUnit.m3_h, VolFlowUnit.ft3_min, VolFlowUnit.USgal_s, VolFlowUnit.UKgal_s, VolFlowUnit.USbbl_s,
                VolFlowUnit.kg_h, VolFlowUnit.t_h, VolFlowUnit.lb_h, VolFlowUnit.Flow })
        {
        }

        public static VolFlowUnitCollection Units
        {
            get { return _Units ?? (_Units = new VolFlowUnitCollection()); }
        }
    }
}
