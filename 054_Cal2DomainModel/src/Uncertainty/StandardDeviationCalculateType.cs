/*
 * Works as a closed set of standard-deviation calculation methods with two fixed instances:
 * BesselFormula (ID 1) and RangeMethod (ID 2). Each instance carries an invariant name and a
 * localized description. Instances compare by TypeID only, so deserialized copies still match the
 * statics. The Parse overloads map a name or an ID to one of the instances, with BesselFormula as
 * the fallback for null, empty or unknown input.
 */
using System;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Uncertainty
{
    /// <summary>
    /// 标准偏差计算方式的枚举
    /// </summary>
    [Serializable]
    public class StandardDeviationCalculateType
    {
        private int _TypeID;
        private string _TypeName;
        private string _TypeDesc;

        public int TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }

        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        public string TypeDesc
        {
            get { return _TypeDesc; }
            set { _TypeDesc = value; }
        }

        private static readonly StandardDeviationCalculateType _BesselFormula;
        private static readonly StandardDeviationCalculateType _RangeMethod;

        /// <summary>
        /// The descriptions are fetched from LanguageHelper once, when the type is first used. A
        /// later language change does not update TypeDesc.
        /// </summary>
        static StandardDeviationCalculateType()
        {
            _BesselFormula = new StandardDeviationCalculateType(1,
                "BesselFormula",
                LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_STANDARDDEVIATION_BESSELFORMULA")
                );
            _RangeMethod = new StandardDeviationCalculateType(2,
                "RangeMethod"
                , LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_STANDARDDEVIATION_RANGEMETHOD")
                );
        }

        /// <summary>
        /// Because the constructor is private, outside code can only use the two static instances,
        /// apart from copies made by deserialization.
        /// </summary>
        private StandardDeviationCalculateType(int typeID, string type, string desc)
        {
            _TypeID = typeID;
            _TypeName = type;
            _TypeDesc = desc;
        }

        public static ObservableCollection<StandardDeviationCalculateType> GetAllTypes()
        {
            // Each call builds a new collection, so callers may change it freely. The order is
            // RangeMethod first, then BesselFormula, which is not ID order.
            return new ObservableCollection<StandardDeviationCalculateType>() 
            {
                _RangeMethod,  
                _BesselFormula,
            };
        }
        public static StandardDeviationCalculateType BesselFormula
        {
            get { return _BesselFormula; }
        }

        public static StandardDeviationCalculateType RangeMethod
        {
            get { return _RangeMethod; }
        }

        public override string ToString()
        {
            return _TypeDesc;
        }

        /// <summary>
        /// Only TypeID decides equality. Two instances with the same ID but different names or
        /// descriptions are still equal.
        /// </summary>
        public static bool operator ==(StandardDeviationCalculateType r1, StandardDeviationCalculateType r2)
        {
            if ((object)r1 == null && (object)r2 == null) //Both null, return true.
            {
                return true;
            }
            //*** Handle the case where only one is null. ***
            if ((object)r1 == null || (object)r2 == null) // (object) case handles operator recursion.
                return false; // Only 1 can be null at this point, so it is not a match.
            //Handle rows where both points are not null.
            return r1.TypeID == r2.TypeID;
        }
        
        public static bool operator !=(StandardDeviationCalculateType r1, StandardDeviationCalculateType r2)
        {
            return !(r1 == r2);
        }
        
        /// <summary>
        /// Delegates to the == operator, so Equals also compares TypeID alone.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is StandardDeviationCalculateType)
            {
                StandardDeviationCalculateType other = (StandardDeviationCalculateType)obj;
                return other == this;
            }
            return false;
        }

        public bool IsEquals(string value)
        {
            // The match ignores case because both sides are upper-cased. A null value throws here.
            string valueUpper = value.ToUpper();
            return valueUpper == TypeName.ToUpper();
        }

         public bool IsEquals(int value)
        {
            return value == TypeID;
        }
        
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        
        public static StandardDeviationCalculateType Parse(string value)
        {
            // For example, "rangemethod" matches RangeMethod after upper-casing. Both "" and an
            // unknown name such as "Median" return BesselFormula.
            if (string.IsNullOrEmpty(value)) return StandardDeviationCalculateType.BesselFormula; // BesselFormula is default

            if (BesselFormula.IsEquals(value.ToUpper()))
                return BesselFormula;
            if (RangeMethod.IsEquals(value.ToUpper()))
                return RangeMethod;

            return BesselFormula;
        }
        
        /// <summary>
        /// For example, 2 gives RangeMethod. Both null and an unknown ID such as 0 give
        /// BesselFormula.
        /// </summary>
        public static StandardDeviationCalculateType Parse( int? value)
        {
            if (!value.HasValue)
            {
                return StandardDeviationCalculateType.BesselFormula; // BesselFormula is default
            }

            if (BesselFormula.TypeID == value)
                return BesselFormula;
            if (RangeMethod.TypeID == value)
                return RangeMethod;

            return BesselFormula;
        }
    }
}
