/*
 * Lazily builds one shared table that maps pressure units to upper-case unit strings. It uses
 * double-checked locking, so concurrent first reads create the table only once.
 */
using System.Collections.Generic;
using Selbera.Comm.Core;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.Fluke7250LP
{
    public static class UnitIDConverter
    {
        private static object _lock = new object();
        private static Dictionary<Unit, string> _UnitStringDictionary;
        public static Dictionary<Unit, string> UnitStringDictionary
        {
            get
            {
                // This unlocked check lets every read after initialization skip the lock.
                if (_UnitStringDictionary == null)
                {
                    lock(_lock)
                    {
                        // This is checked again inside the lock because another thread may have
                        // built the table while this one waited.
                        if (_UnitStringDictionary == null)
                        {
                            // The table is filled in a local variable and published only when
                            // complete. A thread passing the outer check therefore never sees a
                            // partly filled dictionary.
                            Dictionary<Unit, string> dictionary = new Dictionary<Unit, string>();
                            dictionary.Add(PressureUnit.Pa, "PA");
                            dictionary.Add(PressureUnit.hPa, "HPA");
                            dictionary.Add(PressureUnit.kPa, "KPA");
                            dictionary.Add(PressureUnit.MPa, "MPA");
                            dictionary.Add(PressureUnit.bar, "BAR");
                            dictionary.Add(PressureUnit.psi, "PSI");
                            dictionary.Add(PressureUnit.kg_cm2, "KG/CM2");
                            // Several units share the same string: mmHg and mmHg_0C, inHg and
                            // inHg_0C, and inH2O and inH2O_4C. A reverse lookup from string to
                            // unit is therefore not unique.
                            dictionary.Add(PressureUnit.mmHg, "MMHG 0C");
                            dictionary.Add(PressureUnit.mmHg_0C, "MMHG 0C");
                            dictionary.Add(PressureUnit.cmHg_0C, "CMHG 0C");
                            dictionary.Add(PressureUnit.inHg, "INHG 0C");
                            dictionary.Add(PressureUnit.inHg_0C, "INHG 0C");
                            dictionary.Add(PressureUnit.cmH2O_4C, "CMH2O 4C");
                            dictionary.Add(PressureUnit.inH2O, "INH2O 4C");
                            dictionary.Add(PressureUnit.inH2O_4C, "INH2O 4C");
                            dictionary.Add(PressureUnit.inH2O_20C, "INH2O 20C");
                            dictionary.Add(PressureUnit.atm, "ATM");
                            dictionary.Add(PressureUnit.mbar, "MBAR");
                            _UnitStringDictionary = dictionary;
                        }
                    }
                }
                return _UnitStringDictionary;
            }
            
        }

    }
}
