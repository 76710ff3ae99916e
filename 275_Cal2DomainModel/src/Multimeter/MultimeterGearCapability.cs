/*
 * Loads the capabilities a multimeter gear can offer from an XML file, and defines the fixed set
 * of test items they refer to. Each capability links a name, one MultimeterTestItem, an icon and a
 * list of units. The list is read lazily on first request and cached in a static field, and gears
 * look capabilities up by name. MultimeterTestItem is a struct with six static instances built in
 * its static constructor, compared by ID alone, with helpers that group items into AC, DC,
 * voltage, current and resistance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;

namespace Cal2.DomainModel.Multimeter {
    /// <summary>
    /// 表示一套表等测试仪器的测试能力
    /// 包括档位
    /// </summary>
    [Serializable]
    public class MultimeterGearCapability {
        private String _Name;

        /// <summary>
        /// 关联测试项目
        /// </summary>
        private MultimeterTestItem _TestItem;

        /// <summary>
        /// 图标
        /// </summary>
        private String _Image;

        /// <summary>
        /// 量程列表
        /// </summary>
        private List<Unit> _Units;

        public String Name {
            get { return _Name; }
            set { _Name = value; }
        }

        public MultimeterTestItem TestItem {
            get { return _TestItem; }
            set { _TestItem = value; }
        }

        public String Image {
            get { return _Image; }
            set { _Image = value; }
        }

        public List<Unit> Units {
            get { return _Units; }
            set { _Units = value; }
        }

        public MultimeterGearCapability(String name, MultimeterTestItem testItem, String image, List<Unit> units) {
            Name = name;
            TestItem = testItem;
            Image = image;
            Units = units;
        }

        /// <summary>
        /// 获取档位能力
        /// </summary>
        /// <param name="gearCapabilityName"></param>
        /// <returns></returns>
        public static MultimeterGearCapability GetMultimeterGearCapabilityByName(string gearCapabilityName) {
            // Matching uses ordinal, case-sensitive string equality and returns the first
            // capability with that name, or null when none matches.
            return GetAllMultimeterGearCapabilities().Where(t => t.Name == gearCapabilityName).FirstOrDefault();
        }

        private static List<MultimeterGearCapability> _MultimeterGearCapabilities;

        /// <summary>
        /// 获取所有测试档位
        /// </summary>
        /// <returns></returns>
        public static List<MultimeterGearCapability> GetAllMultimeterGearCapabilities() {
            // A missing file, or a failure before the list is created, leaves the field null, so
            // null is returned and the load is tried again on the next call.
            if (_MultimeterGearCapabilities == null) {
                LoadMultimeterGearCapabilities();
            }
            return _MultimeterGearCapabilities;
        }

        private static void LoadMultimeterGearCapabilities() {
            try {
                string path = Cal2FileSystem.Instance.MultimeterGearCapabilitiesFilePath;

                if (!File.Exists(path)) return;

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(path);
                XmlNodeList eles = xmlDoc.GetElementsByTagName("MultimeterGearCapability");
                _MultimeterGearCapabilities = new List<MultimeterGearCapability>();

                foreach (XmlNode ele in eles) {
                    string name = ele["Name"].InnerText;
                    string testItemIDStr = ele["TestItem"].InnerText;
                    string image = ele["Image"].InnerText;

                    List<Unit> units = new List<Unit>();
                    XmlNodeList unitNodes = ele["Units"].ChildNodes;

                    foreach (XmlNode unitNode in unitNodes) {
                        string unitStr = unitNode.InnerText;
                        Unit unit;
                        // Unit strings that fail to parse are skipped, so a capability whose units
                        // all fail ends up with an empty list and is rejected below.
                        if (Unit.TryParse(unitStr, out unit)) {
                            units.Add(unit);
                        }
                    }

                    MultimeterTestItem testItem = MultimeterTestItem.Unkown;
                    UInt16 testItemID;

                    // A non-numeric TestItem leaves Unkown in place; a numeric ID not among the
                    // five known items makes the lookup return default(MultimeterTestItem), whose
                    // ID is 0.
                    if (UInt16.TryParse(testItemIDStr, out testItemID))
                        testItem = MultimeterTestItem.GetMultimeterTestItemByID(testItemID);

                    // Because equality compares only IDs, the default struct with ID 0 equals
                    // Unkown, so a capability with TestItem 7 or 0 is dropped, as is one with no
                    // parsed units.
                    if (testItem != MultimeterTestItem.Unkown &&
                        image != null &&
                        units.Count != 0)
                        _MultimeterGearCapabilities.Add(new MultimeterGearCapability(name, testItem, image, units));
                }
            } catch (Exception e) {
                // Any exception, such as a null reference from a missing Name, TestItem, Image or
                // Units child, is logged and ends the load; capabilities added before it stay
                // cached.
                Cal2Logger.Instance.Exception(e);
            }
        }
    }

    /// <summary>
    /// 测试项目枚举
    /// </summary>
    [Serializable]
    public struct MultimeterTestItem {
        /// <summary>
        /// 未知
        /// </summary>
        private static MultimeterTestItem _Unkown;

        /// <summary>
        /// 交流电压
        /// </summary>
        private static MultimeterTestItem _ACVOLT;

        /// <summary>
        /// 直流电压
        /// </summary>
        private static MultimeterTestItem _DCVOLT;

        /// <summary>
        /// 交流电流
        /// </summary>
        private static MultimeterTestItem _ACAMP;

        /// <summary>
        /// 直流电流
        /// </summary>
        private static MultimeterTestItem _DCAMP;

        /// <summary>
        /// 直流电阻
        /// </summary>
        private static MultimeterTestItem _DCOHM;

        /// <summary>
        /// Resource keys are stored here, so display names follow the language in use when read.
        /// </summary>
        static MultimeterTestItem() {
            // IDs are Unkown 0, DCAMP 1, ACAMP 2, DCVOLT 3, ACVOLT 4 and DCOHM 5. These numbers
            // are what the XML TestItem element must hold and what gear test item sorting follows.
            // The name argument is fixed text, while display text comes from the resource key.
            _Unkown = new MultimeterTestItem(0, "未知", "LANG_COMMONTYPE_UNKNOWN", "");
            _DCAMP = new MultimeterTestItem(1, "直流电流", "LANG_MULTIMETER_TESTITEM_DCAMP", "appbar_gear_dcamp");
            _ACAMP = new MultimeterTestItem(2, "交流电流", "LANG_MULTIMETER_TESTITEM_ACAMP", "appbar_gear_acamp");
            _DCVOLT = new MultimeterTestItem(3, "直流电压", "LANG_MULTIMETER_TESTITEM_DCVOLT", "appbar_gear_dcvolt");
            _ACVOLT = new MultimeterTestItem(4, "交流电压", "LANG_MULTIMETER_TESTITEM_ACVOLT", "appbar_gear_acvolt");
            _DCOHM = new MultimeterTestItem(5, "直流电阻", "LANG_MULTIMETER_TESTITEM_DCOHM", "appbar_gear_ohm");
        }

        public static List<MultimeterTestItem> GetAllMultimeterTestItem() {
            // Returns a new list on each call, excluding Unkown, in the order ACVOLT, DCVOLT,
            // ACAMP, DCAMP, DCOHM; callers may change it without affecting other callers.
            return new List<MultimeterTestItem>() { ACVOLT, DCVOLT, ACAMP, DCAMP, DCOHM };
        }

        private UInt16 _ID;

        /// <summary>
        /// UI显示名称
        /// </summary>
        private String _Name;

        /// <summary>
        /// 存储名称资源键key
        /// </summary>
        private String _ResxName;

        /// <summary>
        /// 图片
        /// </summary>
        private String _Image;

        /// <summary>
        /// These setters change only the copy they are called on: static properties and list
        /// lookups hand out struct copies, so the six shared instances keep their values.
        /// </summary>
        public UInt16 ID {
            get { return _ID; }
            set { _ID = value; }
        }

        public String Name {
            get { return _Name; }
            set { _Name = value; }
        }

        public String ResxName {
            get { return _ResxName; }
            set { _ResxName = value; }
        }

        public String Image {
            get { return _Image; }
            set { _Image = value; }
        }

        public String Description {
            get {
                // Looked up on every read, so the text follows the current language, while Name
                // keeps the fixed text given at construction.
                return LanguageHelper.Instance.GetString(ResxName);
            }
        }

        /// <summary>
        /// 获取单位测试项目为未知的对象
        /// </summary>
        public static MultimeterTestItem Unkown {
            get { return MultimeterTestItem._Unkown; }
        }

        /// <summary>
        /// 获取单位测试项目为交流电压的对象
        /// </summary>
        public static MultimeterTestItem ACVOLT {
            get { return MultimeterTestItem._ACVOLT; }
        }

        /// <summary>
        /// 获取单位测试项目为直流电压的对象
        /// </summary>
        public static MultimeterTestItem DCVOLT {
            get { return MultimeterTestItem._DCVOLT; }
        }

        /// <summary>
        /// 获取单位测试项目为交流电流的对象
        /// </summary>
        public static MultimeterTestItem ACAMP {
            get { return MultimeterTestItem._ACAMP; }
        }

        /// <summary>
        /// 获取单位测试项目为直流电流的对象
        /// </summary>
        public static MultimeterTestItem DCAMP {
            get { return MultimeterTestItem._DCAMP; }
        }

        /// <summary>
        /// 获取单位测试项目为直流电阻的对象
        /// </summary>
        public static MultimeterTestItem DCOHM {
            get { return MultimeterTestItem._DCOHM; }
        }

        /// <summary>
        /// 测试类型：构造函数
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="name">名称</param>
        /// <param name="resxName">名称资源键</param>
        /// <param name="image">图片</param>
        public MultimeterTestItem(UInt16 id, string name, string resxName, string image) {
            this._ID = id;
            this._Name = name;
            this._ResxName = resxName;
            this._Image = image;
        }


        /// <summary>
        /// 返回特定的单位测试项目
        /// </summary>
        /// <param name="id">单位类型的编号</param>
        /// <returns>符合的测试项目</returns>
        public static MultimeterTestItem GetMultimeterTestItemByID(UInt16 id) {
            // FirstOrDefault on a struct list yields default(MultimeterTestItem) for an unknown
            // ID, not null: ID 0 with null Name, ResxName and Image.
            MultimeterTestItem mti = MultimeterTestItem.GetAllMultimeterTestItem().Where(t => t.ID == id).FirstOrDefault();
            return mti;
        }

        /// <summary>
        /// 获取交流测试项目
        /// </summary>
        public static List<MultimeterTestItem> ACTestItems {
            get {
                return new List<MultimeterTestItem>() { ACVOLT, ACAMP };
            }
        }

        /// <summary>
        /// 获取直流测试项目
        /// </summary>
        public static List<MultimeterTestItem> DCTestItems {
            get {
                return new List<MultimeterTestItem>() { DCVOLT, DCAMP };
            }
        }

        public static bool IsAC(MultimeterTestItem item) {
            // Membership is tested by ID. DCOHM is in neither ACTestItems nor DCTestItems, so IsAC
            // and IsDC both return false for it, as they do for Unkown.
            return ACTestItems.Any(t => t.ID == item.ID);
        }

        public static bool IsDC(MultimeterTestItem item) {
            return DCTestItems.Any(t => t.ID == item.ID);
        }

        /// <summary>
        /// These build a fresh list on each call and test by ID: IsVolt covers IDs 3 and 4, IsAmp
        /// covers 1 and 2, and IsOhm covers only 5.
        /// </summary>
        public static bool IsVolt(MultimeterTestItem item) {
            return new List<MultimeterTestItem>() { DCVOLT, ACVOLT }.Any(t => t.ID == item.ID);
        }

        public static bool IsAmp(MultimeterTestItem item) {
            return new List<MultimeterTestItem>() { ACAMP, DCAMP }.Any(t => t.ID == item.ID);
        }

        public static bool IsOhm(MultimeterTestItem item) {
            return new List<MultimeterTestItem>() { DCOHM }.Any(t => t.ID == item.ID);
        }

        public override string ToString() {
            // Returns the localized Description, so list displays and string formatting show text
            // in the current language.
            return this.Description;
        }

        public static bool operator ==(MultimeterTestItem item1, MultimeterTestItem item2) {
            if (item1 != null && item2 != null) {
                // Only IDs are compared, so two items with the same ID but different names or
                // images count as equal.
                return item1.ID == item2.ID;
            } else if (item1 == null && item2 == null) return true;
            return false;
        }

        public static bool operator !=(MultimeterTestItem item1, MultimeterTestItem item2) {
            if (item1 != null && item2 != null) return item1.ID != item2.ID;
            else if (item1 == null && item2 == null) return false;
            return true;
        }

        public override bool Equals(object obj) {
            if (obj is MultimeterTestItem) {
                // Objects that are not a MultimeterTestItem, including null, return false;
                // matching boxed items fall back to the ID comparison of the == operator.
                return this == (MultimeterTestItem)obj;
            }
            return false;
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }
}
