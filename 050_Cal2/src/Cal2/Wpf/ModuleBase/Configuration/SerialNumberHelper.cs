/*
 * Reads four lists from the serial-number configuration file: serial fields, serial types,
 * prefix/suffix entries, and identifiers with their nested styles. Each list is cached in a static
 * field. Its property loads it on first use, and the Load overload with reload true reads the file
 * again and replaces the cache. An entry's name comes from the language resources by its xKey
 * attribute, falling back to the Name attribute when that lookup gives an empty string. The Get
 * methods search the cached lists by ID, and TransferDataFormat puts a separator into a date
 * format string.
 */
using System.Collections.Generic;
using System.Xml;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;

using System;
using System.Text;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.Wpf.ModuleBase.Configuration
{
    public class SerialNumberHelper
    {
        /// <summary>
        /// Null until the first load; each reload then points it at a new list.
        /// </summary>
        static List<SerialField> _SerialFieldList;

        public static List<SerialField> SerialFieldList
        {
            get
            {
                if (_SerialFieldList == null)
                {
                    LoadSerialFields();
                }
                return _SerialFieldList;
            }
        }

        public static List<SerialField> LoadSerialFields()
        {
            return LoadSerialFields(false);
        }

        public static List<SerialField> LoadSerialFields(bool reload)
        {
            // Without reload, an already cached list is returned and the file is not read. The
            // field gets a new list before the file is read, so a caller still holding the
            // previous list keeps it unchanged.
            if (!reload && _SerialFieldList != null)
                return _SerialFieldList;
            _SerialFieldList = new List<SerialField>();

            XmlDocument doc = new XmlDocument();
            // With no resolver set, XmlDocument does not fetch external resources that the file
            // refers to.
            doc.XmlResolver = null;
            doc.Load(Cal2FileSystem.Instance.SysSerialNumberConfigFile);

            // Each Class element under SerialNumber/SerialField becomes one entry, in file order.
            // The other three lists come from sibling sections of the same file.
            System.Xml.XmlNodeList nodes = doc.SelectNodes("//SerialNumber/SerialField/Class");
            foreach (XmlNode node in nodes)
            {
                SerialField field = new SerialField();
                field.SerialFieldID = XmlHelper.GetAttributeIntValue(node, "ID");
                field.SerialTypeID = XmlHelper.GetAttributeIntValue(node, "SerialTypeID");
                // When the localization lookup yields an empty string, the Name attribute read
                // just below is used instead.
                field.Name = LanguageHelper.Instance.GetString(XmlHelper.GetAttributeStringValue(node, "xKey"));
                if (string.IsNullOrEmpty(field.Name))
                {
                    field.Name = XmlHelper.GetAttributeStringValue(node, "Name");
                }
                _SerialFieldList.Add(field);
            }
            return _SerialFieldList;
        }

        public static SerialField GetSerialField(int classID)
        {
            // Returns the first field in file order with this SerialFieldID, or null when none
            // matches. The list is loaded first if it is not cached yet.
            IEnumerable<SerialField> fields = SerialFieldList.Where(s => s.SerialFieldID == classID);
            if (fields == null) return null;
            SerialField[] items = fields.ToArray();
            return items.Length == 0 ? null : items[0];
        }

        #region SerialType
        static List<SerialType> _SerialTypeList;

        public static List<SerialType> SerialTypeList
        {
            get
            {
                if (_SerialTypeList == null)
                {
                    LoadSerialTypes();
                }
                return _SerialTypeList;
            }
        }

        public static List<SerialType> LoadSerialTypes()
        {
            return LoadSerialTypes(false);
        }

        public static List<SerialType> LoadSerialTypes(bool reload)
        {
            // Same caching and reload rules as LoadSerialFields, but reading the SerialType
            // section.
            if (!reload && _SerialTypeList != null)
                return _SerialTypeList;
            _SerialTypeList = new List<SerialType>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(Cal2FileSystem.Instance.SysSerialNumberConfigFile);

            System.Xml.XmlNodeList nodes = doc.SelectNodes("//SerialNumber/SerialType/Class");
            foreach (XmlNode node in nodes)
            {
                SerialType type = new SerialType();
                type.SerialTypeID = XmlHelper.GetAttributeIntValue(node, "ID");
                type.Name = LanguageHelper.Instance.GetString(XmlHelper.GetAttributeStringValue(node, "xKey"));
                if (string.IsNullOrEmpty(type.Name))
                {
                    type.Name = XmlHelper.GetAttributeStringValue(node, "Name");
                }
                _SerialTypeList.Add(type);
            }
            return _SerialTypeList;
        }

        public static SerialType GetSerialType(int classID)
        {
            // First type in file order with this ID, or null when none matches; duplicate IDs
            // resolve to the earlier entry.
            IEnumerable<SerialType> types = SerialTypeList.Where(s => s.SerialTypeID == classID);
            if (types == null) return null;

            SerialType[] items = types.ToArray();

            return items.Length == 0 ? null : items[0];
        }
        #endregion

        #region Prefix&Suffix
        static List<PrefixSuffix> _PrefixSuffixList;

        public static List<PrefixSuffix> PrefixSuffisList
        {
            get
            {
                if (_PrefixSuffixList == null)
                    LoadPrefixSuffixs();
                return _PrefixSuffixList;
            }
        }

        public static List<PrefixSuffix> LoadPrefixSuffixs()
        {
            return LoadPrefixSuffixs(false);
        }

        public static List<PrefixSuffix> LoadPrefixSuffixs(bool reload)
        {
            // Same caching and reload rules as LoadSerialFields, but reading the PrefixSuffix
            // section.
            if (!reload && _PrefixSuffixList != null)
                return _PrefixSuffixList;
            _PrefixSuffixList = new List<PrefixSuffix>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(Cal2FileSystem.Instance.SysSerialNumberConfigFile);

            System.Xml.XmlNodeList nodes = doc.SelectNodes("//SerialNumber/PrefixSuffix/Class");
            foreach (XmlNode node in nodes)
            {
                PrefixSuffix item = new PrefixSuffix();
                item.PrefixSuffixID = XmlHelper.GetAttributeIntValue(node, "ID");
                item.Name = LanguageHelper.Instance.GetString(XmlHelper.GetAttributeStringValue(node, "xKey"));
                if (string.IsNullOrEmpty(item.Name))
                {
                    item.Name = XmlHelper.GetAttributeStringValue(node, "Name");
                }
                _PrefixSuffixList.Add(item);
            }
            return _PrefixSuffixList;
        }

        public static PrefixSuffix GetPrefixSuffix(int classID)
        {
            IEnumerable<PrefixSuffix> ps = PrefixSuffisList.Where(p => p.PrefixSuffixID == classID);
            if (ps == null) return null;

            PrefixSuffix[] items = ps.ToArray();

            return items.Length == 0 ? null : items[0];
        }
        #endregion

        #region Identifier
        static List<Identifier> _IdentifierList;

        public static List<Identifier> IdentifierList
        {
            get
            {
                if (_IdentifierList == null) LoadIdentifiers();
                return _IdentifierList;
            }
        }

        public static List<Identifier> LoadIdentifiers()
        {
            return LoadIdentifiers(false);
        }

        public static List<Identifier> LoadIdentifiers(bool reload)
        {
            // Same caching and reload rules as the other lists. In addition, each identifier's
            // Style child elements become its styles, named by the same xKey-then-Name rule.
            if (!reload && _IdentifierList != null)
                return _IdentifierList;
            _IdentifierList = new List<Identifier>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(Cal2FileSystem.Instance.SysSerialNumberConfigFile);

            System.Xml.XmlNodeList nodes = doc.SelectNodes("//SerialNumber/Identifier/Class");
            foreach (XmlNode node in nodes)
            {
                Identifier item = new Identifier();
                item.IdentifierID = XmlHelper.GetAttributeIntValue(node, "ID");
                item.Name = LanguageHelper.Instance.GetString(XmlHelper.GetAttributeStringValue(node, "xKey"));
                if (string.IsNullOrEmpty(item.Name))
                    item.Name = XmlHelper.GetAttributeStringValue(node, "Name");

                // Created even when an identifier has no Style children, so every loaded
                // identifier has a non-null, possibly empty, style list.
                item.IdentifierStyleList = new ObservableCollection<IdentifierStyle>();
                XmlNodeList styleNodes = node.SelectNodes("Style");
                foreach (XmlNode styleNode in styleNodes)
                {
                    IdentifierStyle style = new IdentifierStyle();
                    style.IdentifierStyleID = XmlHelper.GetAttributeIntValue(styleNode, "ID");
                    style.Name = LanguageHelper.Instance.GetString(XmlHelper.GetAttributeStringValue(styleNode, "xKey"));
                    if (string.IsNullOrEmpty(style.Name))
                        style.Name = XmlHelper.GetAttributeStringValue(styleNode, "Name");
                    item.IdentifierStyleList.Add(style);
                }
                _IdentifierList.Add(item);
            }
            return _IdentifierList;
        }

        public static Identifier GetIdentifier(int classID)
        {
            IEnumerable<Identifier> its = IdentifierList.Where(t => t.IdentifierID == classID);
            if (its == null) return null;

            Identifier[] items = its.ToArray();

            return items.Length == 0 ? null : items[0];
        }

        public static IdentifierStyle GetIdentifierStyle(int styleID)
        {
            // Walks every identifier's styles in identifier order, then style order, and returns
            // the first style with this ID, or null. Style IDs are matched across all identifiers,
            // so the same ID under two identifiers resolves to the one found first.
            IEnumerable<IdentifierStyle> styles = IdentifierList.SelectMany(t => t.IdentifierStyleList, (t, s) => new { t, s }).Where(c => c.s.IdentifierStyleID == styleID).Select(c => c.s);
            if (styles == null) return null;

            IdentifierStyle[] items = styles.ToArray();

            return items.Length == 0 ? null : items[0];
        }
        #endregion

        public static string TransferDataFormat(string format, string sepertor)
        {
            // Adds the separator after each year, month and day token that does not end the
            // format. Example with "-": "yyyyMMdd" becomes "yyyy-MMdd", then "yyyy-MM-dd", and dd
            // is left alone because it ends the string. A null format throws on the first Contains
            // call.
            if (format.Contains("yyyy") && !format.EndsWith("yyyy"))
            {
                // Replace acts on every occurrence, so a token that appears twice gets the
                // separator after each one.
                format = format.Replace("yyyy", "yyyy" + sepertor);
            }
            else if (format.Contains("yy") && !format.EndsWith("yy"))
            {
                // Reached only when the yyyy test fails, because yy also matches inside yyyy. For
                // "ddMMyyyy" both year tests fail, since the string ends in yy as well, and the
                // result is "dd-MM-yyyy".
                format = format.Replace("yy", "yy" + sepertor);
            }

            if (format.Contains("MM") && !format.EndsWith("MM"))
            {
                format = format.Replace("MM", "MM" + sepertor);
            }

            if (format.Contains("dd") && !format.EndsWith("dd"))
            {
                format = format.Replace("dd", "dd" + sepertor);
            }
            return format;
        }
    }
}
