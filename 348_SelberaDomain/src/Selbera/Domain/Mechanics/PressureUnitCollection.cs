/*
 * Holds all 48 pressure units of PressureUnit in one shared instance built on the first read of
 * Units. PressureUnit's Parse, TryParse and IsUnit all go through it.
 */
using System;

namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// The units a pressure accepts.
    /// </summary>
    [Serializable]
    public class PressureUnitCollection : DomainUnitCollectionBase
    {
        private static PressureUnitCollection _Units;

        /// <summary>
        /// Every field of PressureUnit is listed once; psf is not, since it returns the lb_ft2
        /// object. A unit added to PressureUnit is found by the lookups only once it is added here
        /// too.
        /// </summary>
        private PressureUnitCollection()
            : base(new[]
            {
                PressureUnit.Pa, PressureUnit.kPa, PressureUnit.MPa, PressureUnit.hPa, PressureUnit.GPa, PressureUnit.mPa, PressureUnit.uPa,
                PressureUnit.bar, PressureUnit.mbar, PressureUnit.psi, PressureUnit.psia, PressureUnit.psig, PressureUnit.atm,
                PressureUnit.torr, PressureUnit.mTorr, PressureUnit.mmHg, PressureUnit.mmHg_0C, PressureUnit.cmHg_0C, PressureUnit.mHg_0C,
                PressureUnit.inHg, PressureUnit.inHg_0C, PressureUnit.mmH2O, PressureUnit.mmH2O_4C, PressureUnit.mmH2O_15C,
                PressureUnit.mmH2O_20C, PressureUnit.mmH2O_68F, PressureUnit.cmH2O_4C, PressureUnit.cmH2O_20C, PressureUnit.cmH2O_68F,
                PressureUnit.mH2O_4C, PressureUnit.mH2O_20C, PressureUnit.inH2O, PressureUnit.inH2O_4C, PressureUnit.inH2O_20C,
                PressureUnit.inH2O_60F, PressureUnit.inH2O_68F, PressureUnit.ftH2O, PressureUnit.ftH2O_4C, PressureUnit.ftH2O_20C,
                PressureUnit.ftH2O_60F, PressureUnit.ftH2O_68F, PressureUnit.kg_cm2, PressureUnit.kg_m2, PressureUnit.g_cm2,
                PressureUnit.lb_ft2, PressureUnit.oz_in2, PressureUnit.tsi, PressureUnit.msw
            })
        {
        }

        public static PressureUnitCollection Units
        {
            // Built on the first read and then reused; the private constructor allows no other
            // instance.
            get { return _Units ?? (_Units = new PressureUnitCollection()); }
        }
    }
}
