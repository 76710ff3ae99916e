/*
 * Reads and writes the calibration-period list, which is kept as one system setting holding base64
 * text of a binary-serialized list. GetData loads the stored list and drops entries whose
 * class/type pair no longer appears in UUTTypeHelper's loaded classifications. It then fills each
 * existing pair that still lacks an entry from a static table of defaults. Save serializes a list
 * back under the same setting key. The default table is built once in the static constructor and
 * shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Util;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.Business.Helper
{
    public class CalibratingPeriodHelper
    {
        private List<CalibratingPeriodDefinition> _UserProfiles = new List<CalibratingPeriodDefinition>();

        #region·ÀÖ¹È±ÉÙ
        /// <summary>
        /// Fallback entries that GetData uses only for class/type pairs the stored setting lacks.
        /// The static constructor fills this list before any member of the class runs.
        /// </summary>
        private static List<CalibratingPeriodDefinition> _DefaultProfiles;
        /// <summary>
        /// Each entry gives a 6- or 12-month interval. GetData matches entries by UUTClassID and
        /// UUTTypeID, and FirstOrDefault takes the first match in the order added here.
        /// </summary>
        static CalibratingPeriodHelper()
        {
            #region Ä¬ÈÏ¼ÆÁ¿ÖÜÆÚ
            _DefaultProfiles = new List<CalibratingPeriodDefinition>();
            _DefaultProfiles = new List<CalibratingPeriodDefinition>();
            _DefaultProfiles.Add(new CalibratingPeriodDefinition(100, 100100, null, 6, CalibrationIntervalDateType.Months));
            _DefaultProfiles.Add(new CalibratingPeriodDefinition(100, 100105, null, 6, CalibrationIntervalDateType.Months));
            _DefaultProfiles.Add(new CalibratingPeriodDefinition(100, 100110, null, 12, CalibrationIntervalDateType.Months));
            _DefaultProfiles.Add(new CalibratingPeriodDefinition(100, 1001210, null, 12, CalibrationIntervalDateType.Months));
            _DefaultProfiles.Add(new CalibratingPeriodDefinition(100, 100300, null, 12, CalibrationIntervalDateType.Months));
            _DefaultProfiles.Add(new CalibratingPeriodDefinition(100, 100400, null, 12, CalibrationIntervalDateType.Months));
            _DefaultProfiles.Add(new CalibratingPeriodDefinition(100, 100600, null, 12, CalibrationIntervalDateType.Months));
            _DefaultProfiles.Add(new CalibratingPeriodDefinition(100, 100700, null, 12, CalibrationIntervalDateType.Months));
            _DefaultProfiles.Add(new CalibratingPeriodDefinition(100, 1001000, null, 12, CalibrationIntervalDateType.Months));
            _DefaultProfiles.Add(new CalibratingPeriodDefinition(100, 100800, null, 6, CalibrationIntervalDateType.Months));
            _DefaultProfiles.Add(new CalibratingPeriodDefinition(100, 100900, null, 6, CalibrationIntervalDateType.Months));
            _DefaultProfiles.Add(new CalibratingPeriodDefinition(100, 1001100, null, 6, CalibrationIntervalDateType.Months));
            _DefaultProfiles.Add(new CalibratingPeriodDefinition(100, 1001200, null, 12, CalibrationIntervalDateType.Months));
            _DefaultProfiles.Add(new CalibratingPeriodDefinition(100, 1001210, null, 12, CalibrationIntervalDateType.Months));

			_DefaultProfiles.Add(new CalibratingPeriodDefinition(200, 200000, null, 12, CalibrationIntervalDateType.Months));
			_DefaultProfiles.Add(new CalibratingPeriodDefinition(200, 200100, null, 12, CalibrationIntervalDateType.Months));
			_DefaultProfiles.Add(new CalibratingPeriodDefinition(200, 200200, null, 12, CalibrationIntervalDateType.Months));
			_DefaultProfiles.Add(new CalibratingPeriodDefinition(200, 200400, null, 12, CalibrationIntervalDateType.Months));
			_DefaultProfiles.Add(new CalibratingPeriodDefinition(200, 210000, null, 12, CalibrationIntervalDateType.Months));
			_DefaultProfiles.Add(new CalibratingPeriodDefinition(200, 210010, null, 12, CalibrationIntervalDateType.Months));
			_DefaultProfiles.Add(new CalibratingPeriodDefinition(200, 210020, null, 12, CalibrationIntervalDateType.Months));
			_DefaultProfiles.Add(new CalibratingPeriodDefinition(200, 210030, null, 12, CalibrationIntervalDateType.Months));
			_DefaultProfiles.Add(new CalibratingPeriodDefinition(200, 210040, null, 12, CalibrationIntervalDateType.Months));	
			_DefaultProfiles.Add(new CalibratingPeriodDefinition(200, 210050, null, 12, CalibrationIntervalDateType.Months));
			_DefaultProfiles.Add(new CalibratingPeriodDefinition(200, 210060, null, 12, CalibrationIntervalDateType.Months));
			_DefaultProfiles.Add(new CalibratingPeriodDefinition(200, 220000, null, 12, CalibrationIntervalDateType.Months));
			_DefaultProfiles.Add(new CalibratingPeriodDefinition(200, 220010, null, 12, CalibrationIntervalDateType.Months));
			_DefaultProfiles.Add(new CalibratingPeriodDefinition(200, 220020, null, 12, CalibrationIntervalDateType.Months));
            #endregion
        }
        #endregion

        /// <summary>
        /// Always returns a non-null list. Stored entries are read first, then filtered against the
        /// current classifications, then topped up from the defaults, so the result reflects both
        /// storage and the loaded class/type tree.
        /// </summary>
        public List<CalibratingPeriodDefinition> GetData()
        {
            using (SystemSetDAO systemSetDAO = new SystemSetDAO(string.Empty, "CALIBRATING_PERIOD_DEFINITION", string.Empty))
            {
                List<CalibratingPeriodDefinition> cpd = null;
                // A null result means nothing is stored yet; the list then starts empty and is
                // built entirely from defaults.
                SystemSet systemSet = systemSetDAO.GetValue(string.Empty, "CALIBRATING_PERIOD_DEFINITION", string.Empty, string.Empty);
                if (systemSet != null)
                {
                    // A failed base64 decode or deserialization, or a stored object that is not a
                    // List<CalibratingPeriodDefinition>, leaves cpd null. The method then
                    // continues exactly as if nothing were stored.
                    try
                    {
                        byte[] buffer = Convert.FromBase64String(systemSet.Value);
                        cpd = SerializerFactory.BinaryDeserialize(buffer) as List<CalibratingPeriodDefinition>;
                    }
                    catch
                    {
                    }
                }

                if (cpd == null)
                    cpd = new List<CalibratingPeriodDefinition>();
                #region UUTÈ±·¾
                // The classifications must be loaded before the removal and fill steps below read
                // UUTClassificationList.
                UUTTypeHelper.LoadUUTClassifications();
                // An entry is removed when its class ID is not found, its class has no type list,
                // or that list has no type with the entry's UUTTypeID. For example, an entry whose
                // type is no longer listed under its class is dropped, and no default can replace
                // it because the pair is gone.
                cpd.RemoveAll(definition => 
                {
                    UUTClassification uutClass = UUTTypeHelper.UUTClassificationList.FirstOrDefault(t => t.ClassID == definition.UUTClassID);
                    if (uutClass == null || uutClass.UUTTypeList == null) return true;

                    if (uutClass.UUTTypeList.FirstOrDefault(t => t.UUTTypeID == definition.UUTTypeID) == null)
                        return true;
                    return false;
                });
                foreach (UUTClassification uutClass in UUTTypeHelper.UUTClassificationList)
                {
                    if (uutClass.UUTTypeList != null)
                    {
                        foreach (UUTType uutType in uutClass.UUTTypeList)
                        {
                            // Stored entries take precedence: a default is added only when no
                            // surviving entry covers the pair. Pairs with no default stay absent
                            // from the result.
                            if (!cpd.Exists(t=> t.UUTClassID == uutClass.ClassID && t.UUTTypeID == uutType.UUTTypeID))
                            {
                                // The entries added here are the shared static objects themselves,
                                // not new instances.
                                CalibratingPeriodDefinition cpdDefault = _DefaultProfiles.FirstOrDefault(t => t.UUTClassID == uutClass.ClassID && t.UUTTypeID == uutType.UUTTypeID);
                                if (cpdDefault != null)
                                    cpd.Add(cpdDefault);
                            }
                        }
                    }
                }
                #endregion
                // The filtering and filling are not written back; storage changes only when Save
                // is called.
                return cpd;
            }
        }
        /// <summary>
        /// Returns false when serialization yields a null or empty stream, and in that case nothing
        /// is written. Otherwise it writes under the key GetData reads and returns true.
        /// </summary>
        public bool Save(List<CalibratingPeriodDefinition> cpdList)
        {
            using (SystemSetDAO systemSetDAO = new SystemSetDAO(string.Empty, "CALIBRATING_PERIOD_DEFINITION", string.Empty))
            {
                using (System.IO.MemoryStream stream = SerializerFactory.BinarySerialize(cpdList))
                {
                    if (stream == null || stream.Length == 0)
                    {
                        return false;
                    }

                    // Base64 encoding here is the counterpart of the Convert.FromBase64String step
                    // in GetData, so the stored text round-trips through the same serializer.
                    systemSetDAO.SetValue(string.Empty, "CALIBRATING_PERIOD_DEFINITION", string.Empty, string.Empty, Convert.ToBase64String(stream.GetBuffer()));
                }
            }

            return true;
        }
    }
}
