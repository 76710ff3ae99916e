/*
 * Holds the process-wide list of units, built once from an embedded XML resource on first access
 * to Units. Lookups by id or display text fall back to Unit.unknown when nothing matches. Each XML
 * element under the document's first node becomes one Unit. An element is skipped without error
 * when its id, Equivalence data or OtherNames child is missing or unreadable. Units loaded from
 * XML bypass Add, so the user-defined id range and duplicate checks apply only to units added
 * later through Add or AddRange.
 */
namespace Selbera.ACal.Dto
{
    using System;
    using System.Linq;

    [Serializable]
    public class UnitCollection
    {
        [NonSerialized]
        private System.Collections.Generic.List<Unit> _units;

        private static UnitCollection _Units;
        private UnitCollection()
        {
            _units = new System.Collections.Generic.List<Unit>();
            var doc = new System.Xml.XmlDocument();
            using (System.IO.Stream stream = this.GetType().Assembly.GetManifestResourceStream("Selbera.ACal.Dto.Data.PhysicalQuantity.Unit.Unit.xml"))
            {
                doc.Load(stream);
            }
            foreach (System.Xml.XmlNode node in doc.FirstChild.ChildNodes)
            {
                // Nodes without children carry no Equivalence element and are skipped.
                if (!node.HasChildNodes)
                {
                    continue;
                }
                else
                {

                    int value = -1;
                    string display = string.Empty;
                    string discription = string.Empty;
                    string symbol = string.Empty;
                    EquivalentAlgorithm equivalence;
                    System.Collections.Generic.List<string> otherNames
                        = new System.Collections.Generic.List<string>();

                    if (!int.TryParse(node.Attributes["Value"].Value, out value))
                    {
                        continue;
                    }
                    display = node.Attributes["Display"].Value;
                    discription = node.Attributes["Description"].Value;

                    var symbolAttr = node.Attributes["Symbol"];
                    // Symbol is optional and defaults to the display text.
                    if (symbolAttr == null)
                        symbol = display;
                    else
                        symbol = symbolAttr.Value;

                    System.Xml.XmlNode equivalenceNode = node.SelectSingleNode("Equivalence");
                    if (equivalenceNode == null)
                    {
                        continue;
                    }
                    double k = double.NaN;
                    double b = double.NaN;
                    int referenceID = -1;
                    // K and B are read as invariant-culture doubles and then cast to decimal for
                    // EquivalentAlgorithm.
                    if (!double.TryParse(equivalenceNode.Attributes["K"].Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out k))
                    {
                        continue;
                    }
                    if (!double.TryParse(equivalenceNode.Attributes["B"].Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out b))
                    {
                        continue;
                    }
                    if (!int.TryParse(equivalenceNode.Attributes["ReferenceID"].Value, out referenceID))
                    {
                        continue;
                    }
                    equivalence = new EquivalentAlgorithm(referenceID, (decimal)k, (decimal)b);
                    System.Xml.XmlNode otherNamesNode = node.SelectSingleNode("OtherNames");
                    // A unit needs an OtherNames element, even an empty one; without it the whole
                    // unit is dropped.
                    if (otherNamesNode == null)
                    {
                        continue;
                    }
                    foreach (System.Xml.XmlNode x in otherNamesNode.SelectNodes("param"))
                        otherNames.Add(x.Attributes["name"].Value);
                    _units.Add(new Unit(value, display, discription, symbol, equivalence, otherNames.ToArray()));
                }
            }
        }

        public static UnitCollection Units
        {
            get
            {
                // Created lazily on first access; every later call returns the same instance.
                if (_Units == null)
                {
                    _Units = new UnitCollection();
                }
                return _Units;
            }
        }

        public Unit[] UnitsArray
        {
            // Returns a copy, so callers can iterate while the collection changes but do not see
            // later additions.
            get { return _units.ToArray(); }
        }

        public int Count
        {
            get { return _units.Count; }
        }

        public bool Contains(Unit unit)
        {
            foreach (Unit u in _units)
            {
                if (u.Equals(unit))
                    return true;
            }
            return false;
        }

        internal void Add(Unit unit)
        {
            foreach (Unit u in _units)
            {
                // Duplicates by id or by display text are rejected first, then ids outside 49152
                // (0xC000) to 65534. For example, 50000 is accepted if unused, while 40000 and
                // 65535 are not.
                if (u.Value == unit.Value)
                    throw new Exceptions.UnitException(string.Format("Can't add {0}, because {1} alread exists in UnitCollection!", unit.Display, unit.Value));
                if (u.Display == unit.Display)
                    throw new Exceptions.UnitException(string.Format("Can't add {0}, because {1} alread exists in UnitCollection!", unit.Display, unit.Display));
            }
            if (unit.Value < 0xC000 || unit.Value == ushort.MaxValue)
                throw new Exceptions.UnitException(string.Format("Can't add {0}, because {1} is illegal User-Defined Unit Value! Unit Value must between 49152 and 65534!", unit.Display, unit.Value));
            _units.Add(unit);
        }

        internal void AddRange(System.Collections.Generic.List<Unit> units)
        {
            // Units are added one at a time, so if one fails, those before it stay in the
            // collection.
            foreach (Unit u in units)
            {
                this.Add(u);
            }
        }

        internal void Remove(Unit unit)
        {
            // An empty unit, such as the Unit.unknown returned for a missing id, is ignored
            // without error.
            if (unit.IsEmpty())
                return;
            if (Contains(unit))
            {
                // List.Remove uses Unit.Equals, so it removes the first unit with the same Value
                // and Display.
                _units.Remove(unit);
            }
            else
            {
                throw new Exceptions.UnitException(string.Format("Can't find {0} in UnitCollection!", unit.ToString()));
            }
        }

        internal void Remove(int value)
        {
            // A missing id yields Unit.unknown, which Remove(Unit) ignores rather than throwing.
            Unit unit = this[value];
            Remove(unit);
        }

        public Unit this[int value]
        {
            get
            {
                System.Collections.Generic.List<Unit> result
                    = _units.Where(unit => unit.Value == value).OrderBy(unit => unit.Value).ToList();
                if (result.Count == 0)
                    return Unit.unknown;
                else
                    return result[0];
            }
        }

        public Unit this[string display]
        {
            get
            {
                System.Collections.Generic.List<Unit> result
                    = _units.Where(unit => unit.Display == display).OrderBy(unit => unit.Value).ToList();
                if (result.Count == 0)
                    return Unit.unknown;
                else
                    return result[0];
            }
        }
    }
}
