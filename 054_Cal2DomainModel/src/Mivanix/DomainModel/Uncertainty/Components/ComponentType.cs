/*
 * Defines two small value types, one for data rounding and one for combining components, each with
 * two shared instances built in a static constructor. Instances are identified by ID: ==, !=,
 * Equals and GetHashCode all go by ID, so a newly built instance with ID 10 equals the shared one.
 * Name returns a localized string looked up by ResxName when one is set, and falls back to the
 * stored name otherwise. Parse maps a stored int? back to a shared instance, defaulting to the
 * first one.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Text;

namespace Cal2.DomainModel.Uncertainty.Components
{
    /// <summary>
    /// 数据处理类型：默认；最大值
    /// </summary>
    [Serializable]
    public class DataRoundType
    {
        /// <summary>
        /// Identity key of a DataRoundType; equality and hashing rest on it alone.
        /// </summary>
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _Name;
        public string Name
        {
            get 
            {
                // With a resource key, the localized text is fetched on every read and overwrites
                // _Name, so the name follows the current language. The stored name is only a
                // fallback for an empty key.
                if (!string.IsNullOrEmpty(ResxName))
                {
                    _Name = LanguageHelper.Instance.GetString(ResxName);
                }
                return _Name;
            }
            set { _Name = value; }
        }

        private string _ResxName;
        public string ResxName
        {
            get
            {
                return _ResxName;
            }
            set { _ResxName = value; }
        }

        /// <summary>
        /// The name argument is stored first as the fallback text; ResxName, set after it, decides
        /// whether later reads localize.
        /// </summary>
        public DataRoundType(int id, string name, string resxName)
        {
            ID = id;
            Name = name;
            ResxName = resxName;
        }

        private static DataRoundType _Default;
        private static DataRoundType _CARRY;
        /// <summary>
        /// Both shared instances are built once, before the first use of the type, and Default and
        /// CARRY return these same objects.
        /// </summary>
        static DataRoundType()
        {
            _Default = new DataRoundType(10, "默认", "LANG_MODULE_UNCERTAINTYCENTER_CONFIG_DATAROUONDTYPE_DEFAULT");
            _CARRY = new DataRoundType(20, "最大值", "LANG_MODULE_UNCERTAINTYCENTER_CONFIG_DATAROUONDTYPE_CARRY");
        }

        public static DataRoundType Default
        {
            get { return _Default; }
        }

        public static DataRoundType CARRY
        {
            get { return _CARRY; }
        }

        /// <summary>
        /// Two nulls compare equal here, and a null compares unequal to any non-null value.
        /// </summary>
        public static bool operator ==(DataRoundType left, DataRoundType right)
        {
            if (!object.ReferenceEquals(left, null) && !object.ReferenceEquals(right, null))
            {
                return left.ID == right.ID;
            }
            return object.ReferenceEquals(left, right);
        }

        public static bool operator !=(DataRoundType left, DataRoundType right)
        {
            if (!object.ReferenceEquals(left, null) && !object.ReferenceEquals(right, null))
            {
                return left.ID != right.ID;
            }
            return !object.ReferenceEquals(left, right);
        }

        public override string ToString()
        {
            return this.Name;
        }

        public override bool Equals(object obj)
        {
            if (obj is DataRoundType)
            {
                DataRoundType temp = obj as DataRoundType;
                // Goes through the ID-based == operator, so Equals agrees with it and with
                // GetHashCode.
                if (temp == this)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Hashing uses ID, as equality does, so instances with the same ID hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        /// <summary>
        /// A null or unknown ID falls back to Default: Parse(20) returns CARRY, while Parse(null)
        /// and Parse(15) both return Default.
        /// </summary>
        public static DataRoundType Parse(int? value)
        {
            if (!value.HasValue)
            {
                return DataRoundType.Default;
            }
            else
            {
                if (DataRoundType.Default.ID == value)
                    return DataRoundType.Default;
                if (DataRoundType.CARRY.ID == value)
                    return DataRoundType.CARRY;
                return DataRoundType.Default;
            }
        }
    }

    /// <summary>
    /// 分量类型：相加（默认）；最大值
    /// </summary>
    [Serializable]
    public class ComponentType
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _Name;
        public string Name
        {
            get
            {
                // Same lookup as DataRoundType.Name: each read with a non-empty ResxName refreshes
                // _Name from the current language.
                if (!string.IsNullOrEmpty(ResxName))
                {
                    _Name = LanguageHelper.Instance.GetString(ResxName);
                }
                return _Name;
            }
            set { _Name = value; }
        }

        private string _ResxName;
        public string ResxName
        {
            get
            {
                return _ResxName;
            }
            set { _ResxName = value; }
        }

        /// <summary>
        /// As in DataRoundType, Name is set before ResxName, so the name argument is kept as the
        /// fallback text.
        /// </summary>
        public ComponentType(int id, string name, string resxName)
        {
            ID = id;
            Name = name;
            ResxName = resxName;
        }

        private static ComponentType _Sum;
        private static ComponentType _Max;

        /// <summary>
        /// Sum (ID 10) and Max (ID 20) are built once here; Parse and callers compare against these
        /// shared objects.
        /// </summary>
        static ComponentType()
        {
            _Sum = new ComponentType(10, "累加", "LANG_MODULE_UNCERTAINTYCENTER_CONFIG_COMPONENTTYPE_SUM");
            _Max = new ComponentType(20, "最大值", "LANG_MODULE_UNCERTAINTYCENTER_CONFIG_COMPONENTTYPE_MAX");
        }

        public static ComponentType Sum
        {
            get { return _Sum; }
        }

        public static ComponentType Max
        {
            get { return _Max; }
        }

        /// <summary>
        /// Two non-null operands compare by ID; otherwise the result is true only when both are
        /// null.
        /// </summary>
        public static bool operator ==(ComponentType left, ComponentType right)
        {
            if (!object.ReferenceEquals(left, null) && !object.ReferenceEquals(right, null))
            {
                return left.ID == right.ID;
            }
            return object.ReferenceEquals(left, right);
        }

        public static bool operator !=(ComponentType left, ComponentType right)
        {
            if (!object.ReferenceEquals(left, null) && !object.ReferenceEquals(right, null))
            {
                return left.ID != right.ID;
            }
            return !object.ReferenceEquals(left, right);
        }

        public override string ToString()
        {
            return this.Name;
        }

        public override bool Equals(object obj)
        {
            if (obj is ComponentType)
            {
                // The cast sends the comparison through the ID-based == operator above rather than
                // through reference identity.
                if (((ComponentType)obj) == this)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// As in DataRoundType, the hash and equality are both by ID.
        /// </summary>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        /// <summary>
        /// A missing or unrecognized ID yields Sum, so Parse(20) gives Max and Parse(null) or
        /// Parse(30) gives Sum.
        /// </summary>
        public static ComponentType Parse(int? value)
        {
            if (!value.HasValue)
            {
                return Sum;
            }
            else
            {
                if (Sum.ID == value)
                    return Sum;
                if (ComponentType.Max.ID == value)
                    return ComponentType.Max;
                return Sum;
            }
        }
    }
}
