/*
 * Maps pressure units to short uppercase unit strings, building the table once on the first access
 * of UnitStringDictionary under double-checked locking. Several units share one string, so the
 * mapping only works one way: a string cannot be turned back into a single unit.
 */
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using System.Collections.Generic;

namespace Selbera.Comm.Data.SELVENO2005
{
    public static class UnitIDConverter
    {
        #region UnitStringDictionary
        private static Dictionary<Unit, string> _UnitStringDictionary;
        public static Dictionary<Unit, string> UnitStringDictionary
        {
            get
            {
                // This outer null check avoids taking the lock once the table exists; the second
                // check inside the lock stops a thread that was waiting from building it again.
                if (_UnitStringDictionary == null)
                {
                    lock (_lock)
                    {
                        if (_UnitStringDictionary == null)
                        {
                            // The table is filled in a local and assigned to the field only at the
                            // end, so other threads see either null or the whole table, never a
                            // partial one.
                            Dictionary<Unit, string> dictionary = new Dictionary<Unit, string>();

                            dictionary.Add(PressureUnit.Pa, "PA");
                            dictionary.Add(PressureUnit.hPa, "HPA");
                            dictionary.Add(PressureUnit.kPa, "KPA");
                            dictionary.Add(PressureUnit.MPa, "MPA");
                            dictionary.Add(PressureUnit.mbar, "MBAR");
                            dictionary.Add(PressureUnit.bar, "BAR");
                            dictionary.Add(PressureUnit.psi, "PSI");
                            // mmH2O and mmH2O_4C both give "H2O", and the same pairing holds for
                            // mmHg, inH2O and inHg, so the reference-temperature variant is lost
                            // in the string.
                            dictionary.Add(PressureUnit.mmH2O, "H2O");
                            dictionary.Add(PressureUnit.mmH2O_4C, "H2O");
                            dictionary.Add(PressureUnit.mmHg, "HG");
                            dictionary.Add(PressureUnit.mmHg_0C, "HG");
                            dictionary.Add(PressureUnit.kg_cm2, "KGF");
                            dictionary.Add(PressureUnit.inH2O, "INH2O");
                            dictionary.Add(PressureUnit.inH2O_4C, "INH2O");
                            dictionary.Add(PressureUnit.inHg, "INHG");
                            dictionary.Add(PressureUnit.inHg_0C, "INHG");

                            _UnitStringDictionary = dictionary;
                        }
                    }
                }
                // Units not listed here are missing keys, so a lookup with the indexer throws
                // KeyNotFoundException.
                return _UnitStringDictionary;
            }
        }
        #endregion
        private static object _lock = new object();
    }
}
