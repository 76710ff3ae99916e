/*
 * Maps pressure units to a text token and to a numeric code, using two lookup tables. Each table
 * is built on first read, with double-checked locking on a shared lock object.
 * Temperature-qualified variants share the token and code of their base unit, so neither table can
 * be reversed into a single unit. The indexer of a Dictionary throws KeyNotFoundException for any
 * unit not listed, such as a non-pressure Unit.
 */
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.ValsaRel
{
    public static class UnitIDConverter
    {
        /// <summary>
        /// One lock guards both tables, so a thread building one table waits while another thread
        /// builds the other.
        /// </summary>
        private static object _lock = new object();
        private static Dictionary<Unit, string> _UnitStringDictionary = null;
        private static Dictionary<Unit, int> _UnitCodeDictionary = null;
        public static Dictionary<Unit, string> UnitStringDictionary
        {
            get
            {
                // Once the table exists, this outer check skips the lock. The inner check stops a
                // thread that waited on the lock from building the table a second time.
                if (_UnitStringDictionary == null)
                {
                    lock (_lock)
                    {
                        if (_UnitStringDictionary == null)
                        {
                            // The table is filled in a local and stored in the field only after
                            // every entry is added. Dictionary.Add throws on a repeated key, so
                            // each unit must appear once. A throw here leaves the field null, and
                            // the next read tries again.
                            Dictionary<Unit, string> dictionary = new Dictionary<Unit, string>();
                            dictionary.Add(PressureUnit.Pa, "PA");
                            dictionary.Add(PressureUnit.kPa, "KPA");
                            dictionary.Add(PressureUnit.MPa, "MPA");
                            dictionary.Add(PressureUnit.mbar, "MBAR");
                            dictionary.Add(PressureUnit.bar, "BAR");
                            dictionary.Add(PressureUnit.psi, "PSI");
                            // mmH2O and mmH2O_4C are distinct keys and both map to "H2O". The same
                            // holds for HG, INH2O and INHG, so 16 units yield 12 tokens.
                            dictionary.Add(PressureUnit.mmH2O, "H2O");
                            dictionary.Add(PressureUnit.mmH2O_4C, "H2O");
                            dictionary.Add(PressureUnit.mmHg, "HG");
                            dictionary.Add(PressureUnit.mmHg_0C, "HG");
                            dictionary.Add(PressureUnit.kg_cm2, "KGF");
                            dictionary.Add(PressureUnit.inH2O, "INH2O");
                            dictionary.Add(PressureUnit.inH2O_4C, "INH2O");
                            dictionary.Add(PressureUnit.inHg, "INHG");
                            dictionary.Add(PressureUnit.inHg_0C, "INHG");
                            dictionary.Add(PressureUnit.hPa, "HPA");
                            _UnitStringDictionary = dictionary;
                        }
                    }
                }
                // Callers get the shared table itself, not a copy.
                return _UnitStringDictionary;
            }
        }

        public static Dictionary<Unit, int> UnitCodeDictionary
        {
            get
            {
                if (_UnitCodeDictionary == null)
                {
                    lock (_lock)
                    {
                        if (_UnitCodeDictionary == null)
                        {
                            Dictionary<Unit, int> dictionary = new Dictionary<Unit, int>();
                            // Codes run from 1 to 12 and paired variants share a code. For
                            // example, mmHg and mmHg_0C both give 8, and hPa, listed last, gives
                            // 12.
                            dictionary.Add(PressureUnit.Pa, 1);
                            dictionary.Add(PressureUnit.kPa, 2);
                            dictionary.Add(PressureUnit.MPa, 3);
                            dictionary.Add(PressureUnit.mbar, 4);
                            dictionary.Add(PressureUnit.bar, 5);
                            dictionary.Add(PressureUnit.psi, 6);
                            dictionary.Add(PressureUnit.mmH2O, 7);
                            dictionary.Add(PressureUnit.mmH2O_4C, 7);
                            dictionary.Add(PressureUnit.mmHg, 8);
                            dictionary.Add(PressureUnit.mmHg_0C, 8);
                            dictionary.Add(PressureUnit.kg_cm2, 9);
                            dictionary.Add(PressureUnit.inH2O, 10);
                            dictionary.Add(PressureUnit.inH2O_4C, 10);
                            dictionary.Add(PressureUnit.inHg, 11);
                            dictionary.Add(PressureUnit.inHg_0C, 11);
                            dictionary.Add(PressureUnit.hPa, 12);
                            _UnitCodeDictionary = dictionary;
                        }
                    }
                }
                // This is the same shared instance on every read after the first build.
                return _UnitCodeDictionary;
            }
        }
    }
}
