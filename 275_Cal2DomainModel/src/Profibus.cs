/*
 * Enumerates Profibus PA process values as struct instances carrying a name, a numeric ID and a
 * display description. The static constructor creates all eight values once, with IDs stepping by
 * 0x0A from UnKnown at 0x00 to OUT at 0x46. GetHARTProcessTypeItems hands out the selectable
 * values. The ==, != and Equals members all compare by ID alone, so a value keeps its identity
 * however its name or text is edited.
 */
using System;
using System.Collections.ObjectModel;

namespace Cal2.DomainModel
{
    [Serializable]
    public struct Profibus
    {
        private string _Name;
        private int _ID;
        private string _Description;
        private static Profibus _UnKnown;
        /// <summary>
        /// Every static value has a public setter, so assigning one replaces it for all later
        /// readers of that property.
        /// </summary>
        public static  Profibus UnKnown
        {
            get { return Profibus._UnKnown; }
            set { Profibus._UnKnown = value; }
        }
        private static Profibus _TRANS1_PRIMARY_VALUE;

        public static Profibus TRANS1_PRIMARY_VALUE
        {
            get { return Profibus._TRANS1_PRIMARY_VALUE; }
            set { Profibus._TRANS1_PRIMARY_VALUE = value; }
        }
        private static Profibus _TRANS1_SENSOR_VALUE;

        public static Profibus TRANS1_SENSOR_VALUE
        {
            get { return Profibus._TRANS1_SENSOR_VALUE; }
            set { Profibus._TRANS1_SENSOR_VALUE = value; }
        }
        private static Profibus _TRANS1_SECONDARY_VALUE_1;

        public static Profibus TRANS1_SECONDARY_VALUE_1
        {
            get { return Profibus._TRANS1_SECONDARY_VALUE_1; }
            set { Profibus._TRANS1_SECONDARY_VALUE_1 = value; }
        }

        private static Profibus _TRANS1_TRIMMED_VALUE;

        public static Profibus TRANS1_TRIMMED_VALUE
        {
            get { return Profibus._TRANS1_TRIMMED_VALUE; }
            set { Profibus._TRANS1_TRIMMED_VALUE = value; }
        }
        private static Profibus _TRANS1_SECONDARY_VALUE_2;
        public static Profibus TRANS1_SECONDARY_VALUE_2
        {
            get { return Profibus._TRANS1_SECONDARY_VALUE_2; }
            set { Profibus._TRANS1_SECONDARY_VALUE_2 = value; }
        }
        private static Profibus _TRANS1_STATIC_PRESS_VALUE;

        public static Profibus TRANS1_STATIC_PRESS_VALUE
        {
            get { return Profibus._TRANS1_STATIC_PRESS_VALUE; }
            set { Profibus._TRANS1_STATIC_PRESS_VALUE = value; }
        }
       

        private static Profibus _OUT;

        public static Profibus OUT
        {
            get { return Profibus._OUT; }
            set { Profibus._OUT = value; }
        }

        static Profibus()
        {
            // UnKnown uses ID 0x00, the same as default(Profibus), so an uninitialized value
            // compares equal to it.
            _UnKnown = new Profibus("UnKnown", 0x00, "Unknown");
            _TRANS1_PRIMARY_VALUE = new Profibus("PrimaryValue", 0x0A, "PA-PrimaryValue");
            _TRANS1_SENSOR_VALUE = new Profibus("SensorValue", 0x14, "PA-SensorValue");
            _TRANS1_SECONDARY_VALUE_1 = new Profibus("SecondaryValue1", 0x1E, "PA-SecondaryValue1");
            _TRANS1_TRIMMED_VALUE = new Profibus("TrimmedValue", 0x28, "PA-TrimmedValue");
            _TRANS1_SECONDARY_VALUE_2 = new Profibus("SecondaryValue2", 0x32, "PA-SecondaryValue2");
            _TRANS1_STATIC_PRESS_VALUE = new Profibus("StaticPressValue", 0x3C, "PA-StaticPressValue");
            _OUT = new Profibus("Out", 0x46, "PA-Out");
        }

        /// <summary>
        /// Builds a new collection on every call, reading through the properties so that replaced
        /// values appear. UnKnown is left out, giving seven items from TRANS1_PRIMARY_VALUE to OUT.
        /// </summary>
        public static ObservableCollection<Profibus> GetHARTProcessTypeItems()
        {
            return new ObservableCollection<Profibus>()
            {
                TRANS1_PRIMARY_VALUE,TRANS1_SENSOR_VALUE,TRANS1_SECONDARY_VALUE_1,TRANS1_TRIMMED_VALUE,TRANS1_SECONDARY_VALUE_2,
                TRANS1_STATIC_PRESS_VALUE,
                OUT
            };
        }
        /// <summary>
        /// The constructor is private, so outside code gets values only from the static properties,
        /// from default or from copies.
        /// </summary>
        private Profibus(string name, int id, string desc)
        {
            _Name = name;
            _ID = id;
            _Description = desc;
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public override string ToString()
        {
            // Returns the raw field with no fallback, so default(Profibus) renders as null.
            return _Description;
        }

        /// <summary>
        /// Name and Description are ignored and only ID decides; e.g. TRANS1_SENSOR_VALUE (0x14)
        /// equals any Profibus whose ID is 0x14.
        /// </summary>
        public static bool operator == (Profibus r1, Profibus r2)
        {
            return r1.ID == r2.ID;
        }
        public static bool operator != (Profibus r1, Profibus r2)
        {

            return r1.ID != r2.ID;
        }
        /// <summary>
        /// Any object that is not a Profibus, including null, is unequal; otherwise the result
        /// comes from the ID comparison in ==.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Profibus)
            {
                var b = (Profibus)obj;
                return b == this;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Matches a raw byte against ID, e.g. OUT.IsEquals(0x46) is true; an ID above 255 could
        /// never match.
        /// </summary>
        public bool IsEquals(byte value)
        {
            return value == this.ID;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
