/*
 * Models a closed set of signal-processing kinds as a value type with three predefined instances:
 * Unknow (0), Linear (10) and NonLinear (20). The static constructor builds them once with
 * localized descriptions. Parse maps an ID or a description back to an instance by scanning
 * GetElectricSignalProcessingTypeItems, falling back to Unknow. == compares only IDs, while Equals
 * also compares type name and description text, and ToString shows the description.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Cal2.DomainModel
{
    [Serializable]
    public struct ElectricSignalProcessingType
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
        /// A struct constructor must assign every field before it may call the property setters,
        /// hence the defaults first.
        /// </summary>
        private ElectricSignalProcessingType(int id, string typeName, string desc)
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
                // A value with no description, such as default(ElectricSignalProcessingType) with
                // ID 0, borrows the Unknow description and stores it in this value's _Desc.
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
        /// Descriptions are fetched from LanguageHelper once, when the type is first used, so they
        /// keep that language afterwards. _Unknow is built first because Description falls back to
        /// it.
        /// </summary>
        static ElectricSignalProcessingType()
        {
            _Unknow = new ElectricSignalProcessingType(0, "Unknown",
              LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _Linear = new ElectricSignalProcessingType(10, "Linear",
              LanguageHelper.Instance.GetString("LANG_PROFILE_TRANSFERFUNCTION_LINEAR"));
            _NonLinear = new ElectricSignalProcessingType(20, "NonLinear",
              LanguageHelper.Instance.GetString("LANG_PROFILE_TRANSFERFUNCTION_NONLINEAR"));
        }

        #region Unknown

        private static ElectricSignalProcessingType _Unknow;

        public static ElectricSignalProcessingType Unknow { get { return _Unknow; } }

        #endregion Unknown

        #region Linear

        private static ElectricSignalProcessingType _Linear;

        public static ElectricSignalProcessingType Linear { get { return _Linear; } }

        #endregion Linear

        #region NonLinear

        private static ElectricSignalProcessingType _NonLinear;

        public static ElectricSignalProcessingType NonLinear { get { return _NonLinear; } }

        #endregion NonLinear

        /// <summary>
        /// Returns a new list holding only Linear; NonLinear and Unknow are not offered, and both
        /// Parse overloads search only this list.
        /// </summary>
        public static List<ElectricSignalProcessingType> GetElectricSignalProcessingTypeItems()
        {
            return new List<ElectricSignalProcessingType>()
            {
               Linear
            };
        }

        #endregion Methods

        #region Operators

        public override string ToString()
        {
            return this.Description;
        }

        public static bool operator ==(ElectricSignalProcessingType r1, ElectricSignalProcessingType r2)
        {
            if ((object)r1 != null && (object)r2 != null)
            {
                // Only IDs are compared; names and descriptions are ignored.
                return r1.ID == r2.ID;
            }
            else if ((object)r1 == null && (object)r2 == null)
                return true;
            else
                return false;
        }

        public static bool operator !=(ElectricSignalProcessingType r1, ElectricSignalProcessingType r2)
        {
            if ((object)r1 != null && (object)r2 != null)
                return !(r1.ID == r2.ID);
            else if ((object)r1 == null && (object)r2 == null)
                return false;
            else return true;
        }

        /// <summary>
        /// Example: Parse(10) returns Linear, while Parse(20) returns Unknow because NonLinear is
        /// absent from the searched list.
        /// </summary>
        public static ElectricSignalProcessingType Parse(int id)
        {
            List<ElectricSignalProcessingType> typeList = GetElectricSignalProcessingTypeItems();
            foreach (ElectricSignalProcessingType temperatureGrid in typeList)
            {
                if (temperatureGrid.ID == id)
                    return temperatureGrid;
            }

            return Unknow;
        }

        /// <summary>
        /// Matches the localized description with exact, case-sensitive string equality, so the
        /// text must be in the language active when the type was initialized. No match yields
        /// Unknow.
        /// </summary>
        public static ElectricSignalProcessingType Parse(string desc)
        {
            List<ElectricSignalProcessingType> typeList = GetElectricSignalProcessingTypeItems();
            foreach (ElectricSignalProcessingType temperatureGrid in typeList)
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
            if (obj is ElectricSignalProcessingType)
            {
                ElectricSignalProcessingType t = (ElectricSignalProcessingType)obj;
                // Stricter than ==: two values with the same ID but a different type name or
                // description are == yet not Equal.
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
