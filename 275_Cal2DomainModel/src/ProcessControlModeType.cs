/*
 * Represents the process control modes as a value type with predefined instances Unknow (0),
 * SimulatedType (100) and NumericType (200). The static constructor creates each once with a
 * localized description. Types and GetTypeItems expose the two selectable modes, numeric first,
 * and both Parse overloads search that list, returning Unknow when nothing matches. == compares
 * IDs only, and ToString returns the description for display.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Cal2.DomainModel
{
    [Serializable]
    public struct ProcessControlModeType
    {
        #region Members

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string typeName;

        private string _Desc;

        #endregion Members

        #region Constructors

        /// <summary>
        /// All fields must be definitely assigned in a struct constructor before the property
        /// setters can be used, so they are zeroed first.
        /// </summary>
        private ProcessControlModeType(int id, string typeName, string desc)
        {
            this.id = 0;
            this.typeName = null;
            this._Desc = null;
            this.ID = id;
            this.TypeName = typeName;
            this._Desc = desc;
        }

        #endregion Constructors

        #region Properties

        public int ID
        {
            get => this.id;
            set => this.id = value;
        }

        public string TypeName
        {
            get => this.typeName;
            set => this.typeName = value;
        }

        public string Description
        {
            get
            {
                if (this._Desc == null)
                {
                    // Falls back to the Unknow text when no description was set, for example for a
                    // default(ProcessControlModeType) value whose ID is 0.
                    this._Desc = Unknow.Description;
                }

                return this._Desc;
            }

            set
            {
                this._Desc = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// _Unknow is created before the others because Description relies on it. The
        /// LanguageHelper strings are read only here, once per application domain.
        /// </summary>
        static ProcessControlModeType()
        {
            _Unknow = new ProcessControlModeType(0, "Unknown",
              LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _SimulatedType = new ProcessControlModeType(100, "SimulatedType",
              LanguageHelper.Instance.GetString("LANG_MEASUREMENTRECORDER_SIMULATEDCONTROL"));
            _NumericType = new ProcessControlModeType(200, "NumericType",
              LanguageHelper.Instance.GetString("LANG_MEASUREMENTRECORDER_NUMERICCONTROL"));
        }

        #region Unknown

        private static ProcessControlModeType _Unknow;

        public static ProcessControlModeType Unknow { get { return _Unknow; } }

        #endregion Unknown

        #region SimulatedTest

        private static ProcessControlModeType _SimulatedType;

        public static ProcessControlModeType SimulatedType { get { return _SimulatedType; } }

        private static ProcessControlModeType _NumericType;

        public static ProcessControlModeType NumericType { get { return _NumericType; } }

        #endregion SimulatedTest

        /// <summary>
        /// Each read calls GetTypeItems and yields a new list, so changes to it do not affect later
        /// reads.
        /// </summary>
        public static List<ProcessControlModeType> Types { get { return GetTypeItems(); } }

        /// <summary>
        /// Unknow is not in this list; NumericType comes before SimulatedType.
        /// </summary>
        public static List<ProcessControlModeType> GetTypeItems()
        {
            return new List<ProcessControlModeType>()
            {
               NumericType,SimulatedType
            };
        }

        #endregion Methods

        #region Operators

        public override string ToString()
        {
            return this.Description;
        }

        public static bool operator ==(ProcessControlModeType r1, ProcessControlModeType r2)
        {
            if ((object)r1 != null && (object)r2 != null)
            {
                // Equality rests on the ID alone.
                return r1.ID == r2.ID;
            }
            else if ((object)r1 == null && (object)r2 == null)
                return true;
            else
                return false;
        }

        public static bool operator !=(ProcessControlModeType r1, ProcessControlModeType r2)
        {
            if ((object)r1 != null && (object)r2 != null)
                return !(r1.ID == r2.ID);
            else if ((object)r1 == null && (object)r2 == null)
                return false;
            else return true;
        }

        /// <summary>
        /// Example: Parse(100) returns SimulatedType, while Parse(0) or Parse(150) falls through to
        /// Unknow.
        /// </summary>
        public static ProcessControlModeType Parse(int id)
        {
            List<ProcessControlModeType> typeList = GetTypeItems();
            foreach (ProcessControlModeType temperatureGrid in typeList)
            {
                if (temperatureGrid.ID == id)
                    return temperatureGrid;
            }

            return Unknow;
        }

        /// <summary>
        /// Compares against the localized description with ordinal string equality, so text from
        /// another language or with different case returns Unknow.
        /// </summary>
        public static ProcessControlModeType Parse(string desc)
        {
            List<ProcessControlModeType> typeList = GetTypeItems();
            foreach (ProcessControlModeType temperatureGrid in typeList)
            {
                if (temperatureGrid.Description == desc)
                    return temperatureGrid;
            }

            return Unknow;
        }

        #endregion Operators

        #region object 成员

        public override bool Equals(object obj)
        {
            if (obj is ProcessControlModeType)
            {
                ProcessControlModeType t = (ProcessControlModeType)obj;
                // Unlike ==, this also requires the type name and description text to match.
                return this.ID == t.ID
                    && this.TypeName == t.TypeName
                    && this._Desc == t._Desc
                    && this.Description == t.Description;
            }
            else
                return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion object 成员
    }
}
