/*
 * Represents the kinds of recorded process data as a value type with three instances: Unknow (0),
 * SimulatedRecord (100) and NumericRecord (200). The static constructor builds them once with
 * localized descriptions. GetRecordTypeItems and Types list the two selectable kinds, simulated
 * first, and Parse resolves an ID or description against that list, falling back to Unknow. == and
 * != look only at IDs, Equals also at name and description, and ToString returns the description.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Cal2.DomainModel
{
    [Serializable]
    public struct ProcessRecordDataType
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
        /// Fields are set to defaults before the setters are called because a struct constructor
        /// may not use instance members until every field is assigned.
        /// </summary>
        private ProcessRecordDataType(int id, string typeName, string desc)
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
                // Null means no description was supplied; the Unknow text is used and stored in
                // this value's _Desc.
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
        /// Runs once before first use, so the descriptions stay in the language active at that
        /// point. _Unknow comes first because Description falls back to it.
        /// </summary>
        static ProcessRecordDataType()
        {
            _Unknow = new ProcessRecordDataType(0, "Unknown",
              LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _SimulatedRecord = new ProcessRecordDataType(100, "SimulatedRecord",
              LanguageHelper.Instance.GetString("LANG_MEASUREMENTRECORDER_SIMULATEDRECORD"));
            _NumericRecord = new ProcessRecordDataType(200, "NumericRecord",
              LanguageHelper.Instance.GetString("LANG_MEASUREMENTRECORDER_NUMERICRECORD"));
        }

        #region Unknown

        private static ProcessRecordDataType _Unknow;

        public static ProcessRecordDataType Unknow { get { return _Unknow; } }

        #endregion Unknown

        #region SimulatedTest

        private static ProcessRecordDataType _SimulatedRecord;

        public static ProcessRecordDataType SimulatedRecord { get { return _SimulatedRecord; } }

        private static ProcessRecordDataType _NumericRecord;

        public static ProcessRecordDataType NumericRecord { get { return _NumericRecord; } }

        #endregion SimulatedTest

        /// <summary>
        /// Returns a new list from GetRecordTypeItems on every read.
        /// </summary>
        public static List<ProcessRecordDataType> Types { get { return GetRecordTypeItems(); } }

        /// <summary>
        /// Holds only the two selectable kinds; Unknow is excluded, so Parse returns it only as the
        /// fallback, never by a list match.
        /// </summary>
        public static List<ProcessRecordDataType> GetRecordTypeItems()
        {
            return new List<ProcessRecordDataType>()
            {
               SimulatedRecord,NumericRecord
            };
        }

        #endregion Methods

        #region Operators

        public override string ToString()
        {
            return this.Description;
        }

        public static bool operator ==(ProcessRecordDataType r1, ProcessRecordDataType r2)
        {
            // Two values are == whenever their IDs agree, even if their descriptions differ.
            if ((object)r1 != null && (object)r2 != null)
            {
                return r1.ID == r2.ID;
            }
            else if ((object)r1 == null && (object)r2 == null)
                return true;
            else
                return false;
        }

        public static bool operator !=(ProcessRecordDataType r1, ProcessRecordDataType r2)
        {
            if ((object)r1 != null && (object)r2 != null)
                return !(r1.ID == r2.ID);
            else if ((object)r1 == null && (object)r2 == null)
                return false;
            else return true;
        }

        /// <summary>
        /// Example: Parse(200) returns NumericRecord; any ID other than 100 or 200 returns Unknow.
        /// </summary>
        public static ProcessRecordDataType Parse(int id)
        {
            List<ProcessRecordDataType> typeList = GetRecordTypeItems();
            foreach (ProcessRecordDataType temperatureGrid in typeList)
            {
                if (temperatureGrid.ID == id)
                    return temperatureGrid;
            }

            return Unknow;
        }

        /// <summary>
        /// Requires an exact, case-sensitive match on the localized description; unmatched text
        /// returns Unknow.
        /// </summary>
        public static ProcessRecordDataType Parse(string desc)
        {
            List<ProcessRecordDataType> typeList = GetRecordTypeItems();
            foreach (ProcessRecordDataType temperatureGrid in typeList)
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
            if (obj is ProcessRecordDataType)
            {
                ProcessRecordDataType t = (ProcessRecordDataType)obj;
                // Requires ID, type name and description to agree, so this can be false where ==
                // is true.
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
