/*
 * Describes a physical unit by a numeric id, display text, description, symbol, a list of accepted
 * names and the EquivalentAlgorithm that links it to a reference unit. Identity is the pair of
 * Value and Display, so ==, Equals and UnitCollection lookups ignore names, symbol and conversion
 * data. Parse scans UnitCollection.Units in stored order and returns the first unit whose names or
 * ids match. Otherwise it falls back to the shared unknown unit, which IsEmpty reports because its
 * value exceeds 0xFFFE. Name matching folds case with UnitStringToUpper, which keeps a leading
 * lowercase m or p.
 */
namespace Selbera.ACal.Dto
{
    using System;
    using System.Collections.Generic;
    /// <summary>
    /// 物理单位结构。
    /// </summary>
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        /// <summary>
        /// Sentinel with value ushort.MaxValue whose link points at its own id, so reference walks
        /// that reach it stop there.
        /// </summary>
        private static readonly Unit _unknown = new Unit(
                                        ushort.MaxValue,
                                        "unknown",
                                        "unknown Unit",
                                        new EquivalentAlgorithm(ushort.MaxValue));
        /// <summary>
        /// 单位值。
        /// </summary>
        private int _value;
        /// <summary>
        /// 显示文本。
        /// </summary>
        private string _display;
        /// <summary>
        /// 描述。
        /// </summary>
        private string _discription;
        /// <summary>
        /// 符号。
        /// </summary>
        private string _symbol;
        /// <summary>
        /// 换算公式的参数。
        /// </summary>
        private EquivalentAlgorithm _equivalence;
        /// <summary>
        /// 名字列表。
        /// </summary>
        private List<string> _names;
        /// <summary>
        /// 值列表。
        /// </summary>
        private List<int> _values;

        public static Unit unknown
        {
            get { return _unknown; }
        }

        /// <summary>
        /// 构造Unit结构。
        /// </summary>
        /// <param name="value">单位值。</param>
        /// <param name="display">显示文本。</param>
        /// <param name="discription">描述。</param>
        /// <param name="equivalence">换算公式的参数。</param>
        /// <param name="names">名字列表。</param>
        public Unit(int value, string display, string discription, EquivalentAlgorithm equivalence, params string[] names)
            : this(value, display, discription, display, equivalence, names)
        {

        }
        /// <summary>
        /// 构造Unit结构。
        /// </summary>
        /// <param name="value">单位值。</param>
        /// <param name="display">显示文本。</param>
        /// <param name="discription">描述。</param>
        /// <param name="symbol">符号。</param>
        /// <param name="equivalence">换算公式的参数。</param>
        /// <param name="names">名字列表。</param>
        public Unit(int value, string display, string discription, string symbol, EquivalentAlgorithm equivalence, params string[] names)
        {
            this._value = value;
            this._display = display;
            this._discription = discription;
            this._symbol = symbol;
            this._equivalence = equivalence;
            // Display is always the first accepted name. Null or empty aliases are skipped, and
            // duplicates are kept.
            this._names = new List<string>();
            this._names.Add(display);
            if (names != null)
            {
                foreach (string name in names)
                    if (!string.IsNullOrEmpty(name))
                        this._names.Add(name);
            }
            this._values = new List<int>();
            this._values.Add(value);
        }
        /// <summary>
        /// 单位值。
        /// </summary>
        /// <remarks>
        /// 使用ushort的range，value的范围不得大于ushort.MaxValue。
        /// </remarks>
        public int Value
        {
            get { return _value; }
            set { _value = value; }
        }
        /// <summary>
        /// 显示文本。
        /// </summary>
        public string Display
        {
            get { return _display; }
            set { _display = value; }
        }
        /// <summary>
        /// 描述。
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string Discription
        {
            get { return _discription; }
            set { _discription = value; }
        }
        /// <summary>
        /// 符号。
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value; }
        }
        /// <summary>
        /// 换算公式的参数。
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public EquivalentAlgorithm Equivalence
        {
            get { return _equivalence; }
            set { _equivalence = value; }
        }

        [Newtonsoft.Json.JsonIgnore]
        public List<string> Names
        {
            get { return _names; }
            set { _names = value; }
        }

        [Newtonsoft.Json.JsonIgnore]
        public int NamesCount
        {
            // Counts the display name plus each non-empty alias added by the constructor, or 0
            // when the list has been set to null.
            get { return _names != null ? _names.Count : 0; }
        }

        [Newtonsoft.Json.JsonIgnore]
        public List<int> Values
        {
            get { return _values; }
            set { _values = value; }
        }


        public static bool operator ==(Unit u1, Unit u2)
        {
            // Only Value and Display are compared; two units that differ only in aliases or
            // conversion coefficients are equal.
            return (u1.Value == u2.Value && u1.Display == u2.Display);
        }

        public static bool operator !=(Unit u1, Unit u2)
        {
            return (u1.Value != u2.Value || u1.Display != u2.Display);
        }

        public bool Contains(string name)
        {
            // Both sides are folded with UnitStringToUpper, so "mw" matches a stored "mW" but not
            // "MW".
            string temp = UnitStringToUpper(name);
            if (_names != null)
            {
                foreach (string str in _names)
                    if (UnitStringToUpper(str) == temp)
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Parse(int) uses this. After construction the list holds only the unit's own value, but
        /// Values can be replaced to accept more ids.
        /// </summary>
        public bool Contains(int value)
        {
            if (_values != null)
            {
                foreach (int i in _values)
                    if (i == value)
                        return true;
            }
            return false;
        }
        #region IEquatable<Unit> 成员

        public bool Equals(Unit obj)
        {
            Unit temp = obj;
            return (temp == this);
        }

        #endregion

        #region IEquatable<Unit> 成员

        public override bool Equals(object obj)
        {
            if (obj is Unit)
            {
                Unit u = (Unit)obj;
                return (u == this);
            }
            else
                return false;
        }

        #endregion

        #region override  成员

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
        /// <summary>
        /// 单位是否为空或不合法。
        /// </summary>
        /// <returns>值为空时返回true，否则返回false。</returns>
        public bool IsEmpty()
        {
            // Empty when both texts are missing, or when the value lies outside 0 to 65534. The
            // second test is what makes Unit.unknown (65535) empty.
            return (string.IsNullOrEmpty(_display)
                    && string.IsNullOrEmpty(_discription))
                    || (_value < 0 || _value > 0xFFFE);
        }

        public static bool IsEmpty(Unit u)
        {
            return u.IsEmpty();
        }

        public bool IsUnit()
        {
            return !IsEmpty();
        }

        public static bool IsUnit(string unit)
        {
            // A name that matches no unit parses to Unit.unknown, so this returns false.
            return IsUnit(Parse(unit));
        }

        public static bool IsUnit(int value)
        {
            return IsUnit(Parse(value));
        }

        public static bool IsUnit(Unit unit)
        {
            return unit.IsUnit();
        }

        public static Unit Parse(string name)
        {
            // UnitsArray returns a fresh copy on each call. When names overlap, the first matching
            // unit in collection order wins.
            foreach (Unit u in UnitCollection.Units.UnitsArray)
            {
                if (u.Contains(name))
                    return u;
            }
            return Dto.Unit.unknown;
        }

        /// <summary>
        /// Matches the id against each unit's Values list rather than its Value, and returns
        /// Unit.unknown when no list contains it.
        /// </summary>
        public static Unit Parse(int value)
        {
            foreach (Unit u in UnitCollection.Units.UnitsArray)
            {
                if (u.Contains(value))
                    return u;
            }
            return Dto.Unit.unknown;
        }

        public static bool TryParse(string name, out Unit result)
        {
            result = Parse(name);
            // Success means the match differs from Unit.unknown by Value or Display.
            return (result != Dto.Unit.unknown);
        }

        public override string ToString()
        {
            // Display is the text PhysicalQuantity and PhysicalQuantityRange append after their
            // numbers.
            return Display;
        }

        public static string UnitStringToUpper(string unitString)
        {
            // Examples: "mw" becomes "mW", "pa" becomes "pA", and "kw" becomes "KW". A single "a"
            // stays "a", while a single "m" becomes "M", because the one-character rule runs
            // before the leading-m rule.
            if (string.IsNullOrEmpty(unitString))
                return string.Empty;
            else if (unitString.Length == 1)
            {
                if (unitString == "a")
                    return unitString;
                else
                    return unitString.ToUpper();
            }
            else if (unitString[0] == 'm')
                return "m" + unitString.ToUpper().Substring(1);
            else if (unitString[0] == 'p')
                return "p" + unitString.ToUpper().Substring(1);
            else
                return unitString.ToUpper();
        }

        public static string UnitStringToLower(string unitString)
        {
            // Mirror of UnitStringToUpper: "MW" becomes "Mw", "PA" becomes "Pa", a single "A"
            // stays "A", and a single "M" becomes "m".
            if (string.IsNullOrEmpty(unitString))
                return string.Empty;
            else if (unitString.Length == 1)
            {
                if (unitString == "A")
                    return unitString;
                else
                    return unitString.ToLower();
            }
            else if (unitString[0] == 'M')
                return "M" + unitString.ToLower().Substring(1);
            else if (unitString[0] == 'P')
                return "P" + unitString.ToLower().Substring(1);
            else
                return unitString.ToLower();
        }
    }
}
