/*
 * Loads the calibration-period definitions kept as a Base64 binary blob in the
 * "CALIBRATING_PERIOD_DEFINITION" system setting, brings them into line with the current UUT
 * classifications, and saves them back. GetData(bool) drops definitions whose class or type no
 * longer exists, adds a default for each period type without a matching definition, then sequences
 * the list and rebuilds each date type from its ID. Save serializes the list and, only when the
 * write succeeds, makes it the cached list. The lookup overloads by type ID read that static cache
 * and fill it from GetData() on first use.
 */
namespace Cal2.DataAccess.DataClass
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.Common;
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;

    public class CalibratingPeriodDAO
    {
        /// <summary>
        /// Cached definitions used by the lookup overloads. It stays null until the first lookup or
        /// a successful Save; GetData(bool) never writes it, so its result is not cached.
        /// </summary>
        private static List<CalibratingPeriodDefinition> _Profiles;
    

        public static List<CalibratingPeriodDefinition> GetData()
        {
            return GetData(false);
        }

        public static List<CalibratingPeriodDefinition> GetData(bool isDefault)
        {
            using (SystemSetDAO ssDao = new SystemSetDAO(string.Empty, "CALIBRATING_PERIOD_DEFINITION",
                string.Empty))
            {
                List<CalibratingPeriodDefinition> cpdList = null;
                // With isDefault true the stored value is ignored and the list is built only from
                // the classification defaults.
                if (!isDefault)
                {
                    SystemSet ss = ssDao.GetValue(string.Empty, "CALIBRATING_PERIOD_DEFINITION", string.Empty, 
                        string.Empty);
                    if (ss != null)
                    {
                        // A bad Base64 string, a deserialize failure or a payload of another type
                        // leaves cpdList null, which is then handled the same as no stored value.
                        try
                        {
                            byte[] buf = Convert.FromBase64String(ss.Value);
                            cpdList = SerializerFactory.BinaryDeserialize(buf) as List<CalibratingPeriodDefinition>;
                        }
                        catch
                        {
                        }

                    }
                }

                if (cpdList == null)
                    cpdList = new List<CalibratingPeriodDefinition>();
                //Remove values, which not exist in the UUT classifications.
                UUTTypeHelper.LoadUUTClassifications();
                // A definition is dropped when its class ID is not found, the class has no type
                // list, or its type ID is not in that class.
                cpdList.RemoveAll(cpd =>
                {
                    var uutClass = UUTTypeHelper.UUTClassificationList.FirstOrDefault(t => t.ClassID == cpd.UUTClassID);
                    if (uutClass == null || uutClass.UUTTypeList == null)
                        return true;
                    if (uutClass.UUTTypeList.FirstOrDefault(t => t.UUTTypeID == cpd.UUTTypeID) == null)
                        return true;
                    return false;
                });
                //Add values, which not exist in cpdList.
                foreach (UUTClassification uutClass in UUTTypeHelper.UUTClassificationList)
                {
                    if (uutClass.UUTTypeList != null)
                    {
                        foreach (UUTType uutType in uutClass.UUTTypeList)
                        {
                            if (uutType.CalibratingPeriodTypeList != null && uutType.CalibratingPeriodTypeList.Count > 0)
                            {
                                foreach (CalibratingPeriodType type in uutType.CalibratingPeriodTypeList)
                                {
                                    // A definition matches a period type when class and type IDs
                                    // are equal, its subtype list is non-null, and it has the same
                                    // count with every entry found in the type's list, so order is
                                    // ignored: [3,5] matches [5,3]. A stored definition with a
                                    // null subtype list never matches, so a default is added
                                    // alongside it.
                                    if (!cpdList.Exists(t =>
                                    {
                                        if (t.UUTClassID == uutClass.ClassID &&
                                            t.UUTTypeID == uutType.UUTTypeID &&
                                            t.UUTSubTypeIDLsit != null &&
                                            t.UUTSubTypeIDLsit.All(type.SubUUTTypeIDList.Contains) &&
                                            t.UUTSubTypeIDLsit.Count == type.SubUUTTypeIDList.Count
                                            )
                                            return true;
                                        return false;
                                    }
                                    )
                                    )
                                    {
                                        // The new definition takes the period type's default value
                                        // and its default date type, parsed from
                                        // DefaultDateTypeID.
                                        CalibratingPeriodDefinition cpd = new CalibratingPeriodDefinition(uutClass.ClassID, uutType.UUTTypeID,
                                                                                                          type.SubUUTTypeIDList, type.DefaultValue,
                                                                                                          CalibrationIntervalDateType.Parse(
                                                                                                              type.DefaultDateTypeID));
                                        cpdList.Add(cpd);
                                    }
                                }
                            }
                        }
                    }
                }

                Cal2.Core.Services.SequencingService.SetCollectionSequence<CalibratingPeriodDefinition>(cpdList);
                // All is used only to visit every element: the lambda always returns true, so no
                // element is skipped, and each DateType is replaced by the instance parsed from
                // its ID.
                cpdList.All(cpd =>
                {
                    cpd.DateType = CalibrationIntervalDateType.Parse(cpd.DateType.ID);
                    return true;
                });
                return cpdList;
            }
        }

        public static bool Save(List<CalibratingPeriodDefinition> cpdList)
        {
            using (SystemSetDAO ssDao = new SystemSetDAO(string.Empty, "CALIBRATING_PERIOD_DEFINITION",
                string.Empty))
            {
                using (var stream = SerializerFactory.BinarySerialize(cpdList))
                {
                    // A null or empty serialized stream returns false without writing the setting.
                    if (stream == null || stream.Length == 0)
                    {
                        return false;
                    }
                    ssDao.SetValue(string.Empty, "CALIBRATING_PERIOD_DEFINITION", string.Empty, 
                        string.Empty, Convert.ToBase64String(stream.GetBuffer()));
                    if (ssDao.Save())
                    {
                        // The cache now holds the same list reference the caller passed.
                        _Profiles = cpdList;
                        return true;
                    }
                    else
                        return false;
                }
            }
        }

        public static CalibratingPeriodDefinition GetData(int uutTypeID)
        {
            if (_Profiles == null)
                _Profiles = GetData();
            // Returns the first definition with this type ID, whatever its subtypes, or null when
            // none exists.
            return _Profiles.FirstOrDefault(t => t.UUTTypeID == uutTypeID);
        }

        public static CalibratingPeriodDefinition GetData(int uutTypeID, int subUUTTypeID)
        {
            if (_Profiles == null)
                _Profiles = GetData();
            List<CalibratingPeriodDefinition> cpdList =
                _Profiles.Where(t => t.UUTTypeID == uutTypeID).ToList();
            // The subtype is consulted only when more than one definition shares the type.
            // Example: type 7 with definitions for subtypes [1,2] and [3]; subtype 3 returns the
            // second, subtype 9 falls back to the first. With exactly one definition the subtype
            // is ignored.
            if (cpdList != null && cpdList.Count > 1)
            {
                CalibratingPeriodDefinition cpd = cpdList.FirstOrDefault(t => t.UUTSubTypeIDLsit.Contains(subUUTTypeID));
                if (cpd != null)
                    return cpd;
            }
            return cpdList.FirstOrDefault();
        }

        public static CalibratingPeriodDefinition GetData(UUT uut)
        {
            // A UUT with no type ID returns null; the subtype overload is used only when both IDs
            // have values.
            if (!uut.UUTTypeID.HasValue)
                return null;
            return uut.UUTSubTypeID.HasValue ? GetData(uut.UUTTypeID.Value, uut.UUTSubTypeID.Value) : GetData(uut.UUTTypeID.Value);
        }
        public static CalibratingPeriodDefinition GetData(UUTBaseInfo uutInfo)
        {
            // Null info or a missing UUT type returns null; a SubUUTType picks the subtype lookup
            // using its UUTTypeID.
            if (uutInfo == null || uutInfo.UUTType == null)
                return null;
            return uutInfo.SubUUTType != null ? GetData(uutInfo.UUTType.UUTTypeID, uutInfo.SubUUTType.UUTTypeID) : GetData(uutInfo.UUTType.UUTTypeID);
        }
    }
}
