/*
 * Defines the HART process-variable choices PV, AO, % and LOOP, plus an unknown entry, as struct
 * values held in static fields. Each value carries a name, a numeric ID and display text. The
 * static constructor builds all five before any member is used. GetHARTProcessTypeItems and Parse
 * both work from the four known entries, and Parse falls back to UnKnown when no ID matches.
 * Equality through ==, != and Equals compares only ID. GetXmasValue converts a value into the
 * communication library's HartProcessItem by ID.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;

namespace Cal2.DomainModel
{
    /// <summary>
    /// HART
    /// </summary>
    [Serializable]
    public struct HART
    {
        #region 属性
        
        /// <summary>
        /// These three fields are the only instance state, so default(HART) has ID 0 and a null
        /// name and description.
        /// </summary>
        private string _Name;       //名称
        private int _ID;            //ID
        private string _Description;//描述

        #endregion

        #region 单例字段区

        private static  HART _UnKnown;

        private static HART _PV;

        private static HART _AO;

        private static HART _Percent;

        private static HART _LOOP;

        #endregion


        /// <summary>
        /// Builds the five shared values with IDs 0, 10, 20, 30 and 40 before any static member is
        /// first read.
        /// </summary>
        static HART()
        {
            _UnKnown = new HART("UnKnown", 0, "Unknown");
            _PV = new HART("PV", 10, "HART-PV");
            _AO = new HART("AO", 20, "HART-AO");
            _Percent = new HART("%", 30, "HART-%");
            _LOOP = new HART("LOOP", 40, "Loop mA");
        }

        public static ObservableCollection<HART> GetHARTProcessTypeItems()
        {
            // UnKnown is left out, and a new collection is built on each call, so callers may
            // change it without touching the static values.
            return new ObservableCollection<HART> { PV, AO, Percent, LOOP };
        }

        /// <summary>
        /// Private, so named values come only from here, or from default(HART) or the static
        /// setters.
        /// </summary>
        private HART(string name, int id, string desc)
        {
            _Name = name;
            _ID = id;
            _Description = desc;
        }

        #region 属性访问器

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// ID
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        /// 未知
        /// </summary>
        public static HART UnKnown
        {
            // The static properties have public setters, so assigning one changes what Parse,
            // GetHARTProcessTypeItems and GetXmasValue compare against.
            get { return HART._UnKnown; }
            set { HART._UnKnown = value; }
        }

        /// <summary>
        /// PV
        /// </summary>
        public static HART PV
        {
            get { return HART._PV; }
            set { HART._PV = value; }
        }

        /// <summary>
        /// AO
        /// </summary>
        public static HART AO
        {
            get { return HART._AO; }
            set { HART._AO = value; }
        }

        /// <summary>
        /// Percent
        /// </summary>
        public static HART Percent
        {
            get { return HART._Percent; }
            set { HART._Percent = value; }
        }

        /// <summary>
        /// 电流LOOP
        /// </summary>
        public static HART LOOP
        {
            get { return HART._LOOP; }
            set { HART._LOOP = value; }
        }
        #endregion

        /// <summary>
        /// Shows the description, such as "HART-PV" for PV; a default(HART) gives null.
        /// </summary>
        public override string ToString()
        {
            return _Description;
        }

        #region 方法
        #region 操作符重载
        /// <summary>
        /// Name and Description play no part, so two values with the same ID are equal even if
        /// their text differs.
        /// </summary>
        public static bool operator ==(HART r1, HART r2)
        {
            return (r1.ID == r2.ID);
        }

        public static bool operator !=(HART r1, HART r2)
        {
            return !(r1.ID == r2.ID);
        }
        #endregion

        /// <summary>
        /// A boxed HART goes through ==, so the ID decides; null or any other type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is HART)
            {
                var obj2 = (HART)obj;
                return obj2 == this;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Parse(20) returns AO. For Parse(5), FirstOrDefault yields default(HART), whose ID 0
        /// makes it equal to default, so UnKnown is returned; Parse(0) ends the same way.
        /// </summary>
        public static HART Parse(int id)
        {
            List<HART> list = new List<HART> { PV, AO, Percent, LOOP };
            HART result = list.FirstOrDefault(t => t.ID == id);
            if (result == default(HART))
            {
                result = UnKnown;
            }
            return result;
        }

        /// <summary>
        /// The byte is widened to int before the comparison, so value 30 matches Percent.
        /// </summary>
        public bool IsEquals(byte value)
        {
            return value == ID;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// 获取Xmas的线路变量定制
        /// </summary>
        /// <returns></returns>
        public HartProcessItem GetXmasValue()
        {
            // Each branch compares against the current static values; any other ID, UnKnown's 0
            // included, falls through to LOOP_Current.
            if (this.ID == PV.ID)
                return HartProcessItem.PV;
            if (this.ID == AO.ID)
                return HartProcessItem.AO;
            if (this.ID == Percent.ID)
                return HartProcessItem.Percent;
            return HartProcessItem.LOOP_Current;
        }
        #endregion
    }
}
