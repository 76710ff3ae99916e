/*
 * Models simulation kinds as a value type with predefined instances Unknow (0), FullRange (100)
 * and Deviation (200). The static constructor creates them once with localized descriptions.
 * GetSimulationTypeItems lists FullRange and Deviation, and the two Parse overloads look up an ID
 * or description in that list, returning Unknow otherwise. == compares IDs, Equals also compares
 * names and descriptions, and ToString yields the description.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Cal2.DomainModel
{
    [Serializable]
    public struct SimulationType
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
        /// Every field of a struct must be assigned before its setters may run, so the fields get
        /// defaults first and then the real values.
        /// </summary>
        private SimulationType(int id, string typeName, string desc)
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
                // Falls back to Unknow's description when none is set; a default(SimulationType)
                // has ID 0 and null strings, so it reads like Unknow.
                if (this._Desc == null)
                {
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
        /// Executed once before the type's first use. The LanguageHelper texts are captured here,
        /// and _Unknow is built first because Description depends on it.
        /// </summary>
        static SimulationType()
        {
            _Unknow = new SimulationType(0, "Unknown",
              LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _FullRange = new SimulationType(100, "FullRange",
              LanguageHelper.Instance.GetString("LANG_TEMPERATURESIMULATION_FULLRANGE"));
            _Deviation = new SimulationType(200, "Deviation",
              LanguageHelper.Instance.GetString("LANG_TEMPERATURESIMULATION_DEVIATION"));
        }

        #region Unknown

        private static SimulationType _Unknow;

        public static SimulationType Unknow { get { return _Unknow; } }

        #endregion Unknown

        #region FullRange

        private static SimulationType _FullRange;

        public static SimulationType FullRange { get { return _FullRange; } }

        #endregion FullRange

        #region Deviation

        private static SimulationType _Deviation;

        public static SimulationType Deviation { get { return _Deviation; } }

        #endregion Deviation

        /// <summary>
        /// Builds a new list on each call, with FullRange before Deviation; Unknow is omitted.
        /// </summary>
        public static List<SimulationType> GetSimulationTypeItems()
        {
            return new List<SimulationType>()
            {
               FullRange,Deviation
            };
        }

        #endregion Methods

        #region Operators

        /// <summary>
        /// Shows the localized description, so the value displays as readable text wherever
        /// ToString is used.
        /// </summary>
        public override string ToString()
        {
            return this.Description;
        }

        public static bool operator ==(SimulationType r1, SimulationType r2)
        {
            if ((object)r1 != null && (object)r2 != null)
            {
                // Only the IDs decide equality.
                return r1.ID == r2.ID;
            }
            else if ((object)r1 == null && (object)r2 == null)
                return true;
            else
                return false;
        }

        public static bool operator !=(SimulationType r1, SimulationType r2)
        {
            if ((object)r1 != null && (object)r2 != null)
                return !(r1.ID == r2.ID);
            else if ((object)r1 == null && (object)r2 == null)
                return false;
            else return true;
        }

        /// <summary>
        /// Example: Parse(100) returns FullRange, while Parse(300) finds nothing and returns
        /// Unknow.
        /// </summary>
        public static SimulationType Parse(int id)
        {
            List<SimulationType> typeList = GetSimulationTypeItems();
            foreach (SimulationType temperatureGrid in typeList)
            {
                if (temperatureGrid.ID == id)
                    return temperatureGrid;
            }

            return Unknow;
        }

        /// <summary>
        /// Matches description text exactly, so only the localized strings captured at
        /// initialization are recognized.
        /// </summary>
        public static SimulationType Parse(string desc)
        {
            List<SimulationType> typeList = GetSimulationTypeItems();
            foreach (SimulationType temperatureGrid in typeList)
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
            if (obj is SimulationType)
            {
                SimulationType t = (SimulationType)obj;
                // Stricter than ==: the type name and description must also match.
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
