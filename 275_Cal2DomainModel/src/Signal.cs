/*
 * Holds one signal: its SignalType, a lower and an upper range value, and a unit text. Each setter
 * goes through SimpleViewModel.SetPropertyValue with the property's name. ToString formats the
 * signal according to the type's ParameterCount, and equality compares all four values.
 */
using System;
using System.Xml.Serialization;

using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel
{
    [Serializable]
    public class Signal : SimpleViewModel
    {
        private Cal2.DomainModel.SignalType _Type;
        public Cal2.DomainModel.SignalType Type
        {
            get { return _Type; }
            set { SetPropertyValue(ref _Type, value, "Type"); }
        }

        private double _LRV;
        public double LRV
        {
            get { return _LRV; }
            set { SetPropertyValue(ref _LRV, value, "LRV"); }
        }

        private double _URV;
        public double URV
        {
            get { return _URV; }
            set { SetPropertyValue(ref _URV, value, "URV"); }
        }

        private string _Unit;
        public string Unit
        {
            get { return _Unit; }
            set { SetPropertyValue(ref _Unit, value, "Unit"); }
        }

        /// <summary>
        /// Reads Type.Description, so Type must be set before anything reads this property.
        /// </summary>
        public string BindingType
        {
            get { return String.Format("{0}", Type.Description); }
        }

        /// <summary>
        /// With ParameterCount 0 it prints only the type description, with 1 it prints LRV and
        /// Unit, and with any other count it prints the range. For example, LRV 4, URV 20 and Unit
        /// "mA" give "(4～20)mA". Type must not be null.
        /// </summary>
        public override string ToString()
        {
            if(Type.ParameterCount == 0)
                return Type.Description;
            else if (Type.ParameterCount == 1)
                return String.Format("{0}{1}", LRV, Unit);
            else
                return String.Format("({0}～{1}){2}", LRV, URV, Unit);
        }

        /// <summary>
        /// Type is compared with SignalType's ID-based ==, the two doubles exactly, and Unit with
        /// ordinal string equality.
        /// </summary>
        public static bool operator ==(Signal s1, Signal s2)
        {
            if ((object)s1 != null && (object)s2 != null)
            {
                 return ((s1.Type == s2.Type) && s1.LRV == s2.LRV && s1.URV == s2.URV && s1.Unit == s2.Unit);
            }

            else if ((object)s1 == null && (object)s2 == null) return true;
            else return false;
        }

        public static bool operator !=(Signal s1, Signal s2)
        {
            if ((object)s1 != null && (object)s2 != null)
            {
                return !((s1.Type == s2.Type) && s1.LRV == s2.LRV && s1.URV == s2.URV && s1.Unit == s2.Unit);
            }

            else if ((object)s1 == null && (object)s2 == null) return false;
            else return true;
        }

        /// <summary>
        /// A null or non-Signal obj gives false; otherwise the result is the four-field comparison
        /// done by ==.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Signal)
            {
                Signal s = (Signal)obj;
                return s == this;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

    }
}
