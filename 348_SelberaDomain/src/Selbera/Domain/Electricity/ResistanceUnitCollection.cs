/*
 * Holds the resistance units, ohm then giga, mega, kilo, milli and micro, in one shared instance
 * built on the first read of Units; the private constructor allows no other instance.
 */
using System;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// The units a resistance accepts.
    /// </summary>
    [Serializable]
    public class ResistanceUnitCollection : DomainUnitCollectionBase
    {
        private static ResistanceUnitCollection _Units;

        private ResistanceUnitCollection()
            : base(new[] { ResistanceUnit.Ohm, ResistanceUnit.GOhm, ResistanceUnit.MOhm, ResistanceUnit.kOhm, ResistanceUnit.mOhm, ResistanceUnit.uOhm })
        {
        }

        public static ResistanceUnitCollection Units
        {
            get { return _Units ?? (_Units = new ResistanceUnitCollection()); }
        }
    }
}
