/*
 * Maps pressure units to the unit names used in the device's UNIT command, and builds the table on
 * the first read of the property. Fluke7050.SetPressureUnit looks a unit up here, sends that name,
 * and compares the read-back reply with the same name. A unit with no entry here is therefore
 * refused there before anything is sent.
 */
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.Fluke7050
{
    public static class UnitIDConverter
    {
        private static object _lock = new object();
        private static Dictionary<Unit, string> _UnitStringDictionary;
        public static Dictionary<Unit, string> UnitStringDictionary
        {
            get
            {
                // The field is checked once without the lock and again inside it, so only the
                // first caller builds the table. The table is filled in a local and stored in the
                // field only when it is complete.
                if(_UnitStringDictionary==null)
                {
                    lock(_lock)
                    {
                        if (_UnitStringDictionary == null)
                        {
                        Dictionary<Unit, string> dictionary = new Dictionary<Unit, string>();
                        dictionary.Add(PressureUnit.Pa, "PA");
                        dictionary.Add(PressureUnit.hPa, "HPA");
                        dictionary.Add(PressureUnit.kPa, "KPA");
                        dictionary.Add(PressureUnit.MPa, "MPA");
                        dictionary.Add(PressureUnit.bar, "BAR");
                        dictionary.Add(PressureUnit.psi, "PSI");
                        dictionary.Add(PressureUnit.kg_cm2, "KG/CM2");
                        // Several different units share one name; for example, mmHg and mmHg_0C
                        // both give "MMHG 0C". The keys are still distinct, so Add does not throw.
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
