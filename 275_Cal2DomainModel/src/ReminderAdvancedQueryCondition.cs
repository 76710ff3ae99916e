/*
 * Holds the filter settings of an advanced reminder query, each a flag paired with the values
 * selected for it. It converts the whole object to and from a Base64 string by binary
 * serialization through SerializerFactory. Subclasses add further flag-and-selection pairs and
 * share these two static methods.
 */
using System;
using System.Collections.Generic;
using Cal2.Util;
using System.IO;

namespace Cal2.DomainModel
{
    [Serializable]
    public class ReminderAdvancedQueryCondition
    {
        private bool _IsCategoriesOpen = false;
        public bool IsCategoriesOpen
        {
            get { return _IsCategoriesOpen; }
            set { _IsCategoriesOpen = value; }
        }
        /// <summary>
        /// Starts null rather than empty until a caller assigns a list.
        /// </summary>
        private List<string> _SelectedCategories;

        public List<string> SelectedCategories
        {
            get { return _SelectedCategories; }
            set { _SelectedCategories = value; }
        }

        private bool _IsManufactureOpen = false;
        public bool IsManufactureOpen
        {
            get { return _IsManufactureOpen; }
            set { _IsManufactureOpen = value; }
        }

        private string _SelectedManufacture;

        public string SelectedManufacture
        {
            get { return _SelectedManufacture; }
            set { _SelectedManufacture = value; }
        }

        /// <summary>
        /// Null input gives null, while an empty serialized stream gives an empty string, so
        /// callers can tell the two cases apart.
        /// </summary>
        public static string Serialize(ReminderAdvancedQueryCondition qc)
        {
            if (qc == null)
                return null;
            using (MemoryStream ms = SerializerFactory.BinarySerialize(qc))
            {
                if (ms == null || ms.Length == 0)
                    return "";
                else
                    return Convert.ToBase64String(ms.GetBuffer());
            }
        }

        public static ReminderAdvancedQueryCondition Deserialize(string data)
        {
            if (string.IsNullOrEmpty(data))
                return null;
            // Any failure, such as a malformed Base64 string, yields null, as does a payload that
            // is not a ReminderAdvancedQueryCondition.
            try
            {
                return SerializerFactory.BinaryDeserialize(typeof(ReminderAdvancedQueryCondition), Convert.FromBase64String(data)) as ReminderAdvancedQueryCondition;
            }
            catch
            {
                return null;
            }
        }
    }
}
