/*
 * Maps pressure units to the short strings sent for them. The ten-entry table is built once, under
 * a lock, on the first read, and later reads return that same instance.
 */
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.SELVENO2003
{
    /// <summary>
    ///定义静态只读的字典为单位代码的转义字符串
    /// </summary>
    public static class UnitIDConverter
    {
        /// <summary>
        /// 提供单位与其字符串对应的字典
        /// </summary>
        private static Dictionary<Unit, string> _UnitStringDictionary;
        public static Dictionary<Unit, string> UnitStringDictionary
        {
            get
            {
                // The outer check skips the lock once the table exists. The inner check stops a
                // thread that waited on the lock from building another table.
                if(_UnitStringDictionary == null)
                {
                        lock (_lock)
                        {  
                            if(_UnitStringDictionary == null)
                            {
                                // The table is filled in a local and assigned to the field only
                                // when complete, so a reader passing the unlocked null check never
                                // sees it partly filled.
                                Dictionary<Unit, string> dictionary = new Dictionary<Unit, string>();
                                dictionary.Add(PressureUnit.Pa,"PA");
                                dictionary.Add(PressureUnit.kPa, "KPA");
                                dictionary.Add(PressureUnit.MPa, "MPA");
                                dictionary.Add(PressureUnit.mbar, "MBAR");
                                dictionary.Add(PressureUnit.bar, "BAR");
                                dictionary.Add(PressureUnit.psi, "PSI");
                                // Both water-column units share "H2O" and both mercury units share
                                // "HG", so a string does not lead back to a single unit.
                                dictionary.Add(PressureUnit.mmH2O, "H2O");
                                dictionary.Add(PressureUnit.mmH2O_4C, "H2O");
                                dictionary.Add(PressureUnit.mmHg, "HG");
                                dictionary.Add(PressureUnit.mmHg_0C, "HG");
                                _UnitStringDictionary = dictionary;
                            }
                         }
                 }
                return _UnitStringDictionary;
            }
        }

        private static object _lock = new object();
    }
}
