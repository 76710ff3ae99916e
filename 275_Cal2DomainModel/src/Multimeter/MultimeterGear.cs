/*
 * Describes multimeter gears and loads them from an XML file on first use, caching them in a
 * static list for the rest of the process. Each gear's capability names are resolved through
 * MultimeterGearCapability, whose own file is loaded lazily the first time a name is looked up,
 * and names that do not resolve are dropped. Callers look gears up by ID, with ID 99 answered by a
 * built-in OtherGear, and ask a gear for the distinct test items its capabilities cover.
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
    [Serializable]
    public class MultimeterGear {
        private UInt16 _ID;

        /// <summary>
        /// 存储名称资源键key
        /// </summary>
        private String _ResxName;

        /// <summary>
        /// 图片
        /// </summary>
        private String _Image;

        /// <summary>
        /// 档位能力
        /// </summary>
        private List<MultimeterGearCapability> _Capabilities;

        public UInt16 ID {
            get { return _ID; }
            set { _ID = value; }
        }

        public String ResxName {
            get { return _ResxName; }
            set { _ResxName = value; }
        }

        public String Image {
            get { return _Image; }
            set { _Image = value; }
        }

        public List<MultimeterGearCapability> Capabilities {
            get { return _Capabilities; }
            set { _Capabilities = value; }
        }

        public MultimeterGear(UInt16 id, String resxName, String image, List<MultimeterGearCapability> capabilities) {
            ID = id;
            ResxName = resxName;
            Image = image;
            Capabilities = capabilities;
        }

        private static MultimeterGear _OtherGear;
        public static MultimeterGear OtherGear {
            get {
                // OtherGear is built once, on first access, with a null capability list. Unlike
                // loaded gears, it stores already localized text in ResxName, so it keeps the
                // language that was active at that moment.
                if (_OtherGear == null) _OtherGear = new MultimeterGear(99, LanguageHelper.Instance.GetString("LANG_MODULE_UUT_OTHERS"), "", null);
                return _OtherGear;
            }
        }

        /// <summary>
        /// 根据ID获取档位
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static MultimeterGear GetMultimeterGearByID(UInt16 id) {
            if (id == OtherGear.ID) {
                return OtherGear;
            } else {
                // For an ID not in the loaded list, FirstOrDefault yields null.
                return MultimeterGears.Where(t => t.ID == id).FirstOrDefault();
            }
        }

        /// <summary>
        /// 根据ID集合获取档位
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public static List<MultimeterGear> GetMultimeterGearByIDs(List<UInt16> ids) {
            // Null or empty input returns null, not an empty list. Otherwise unknown IDs are
            // skipped, and order and duplicates follow the input: [99, 3, 42] with no gear 42
            // gives [OtherGear, gear 3].
            if (ids == null || ids.Count == 0) return null;
            List<MultimeterGear> gears = new List<MultimeterGear>();
            foreach (ushort id in ids) {
                MultimeterGear gear = GetMultimeterGearByID(id);
                if (gear != null) gears.Add(gear);
            }
            return gears;
        }

        private static List<MultimeterGear> _MultimeterGears;

        /// <summary>
        /// 获取当前配置的所有档位
        /// </summary>
        public static List<MultimeterGear> MultimeterGears {
            get {
                if (_MultimeterGears == null) {
                    // If the file is missing, or loading fails before the list is created, the
                    // field stays null, so this getter returns null and tries the load again on
                    // the next access.
                    LoadMultimeterGeares();
                }
                return _MultimeterGears;
            }
        }

        private static void LoadMultimeterGeares() {
            try {
                string path = Cal2FileSystem.Instance.MultimeterGearsFilePath;

                if (!File.Exists(path)) return;

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(path);
                XmlNodeList eles = xmlDoc.GetElementsByTagName("MultimeterGear");
                _MultimeterGears = new List<MultimeterGear>();

                foreach (XmlNode ele in eles) {
                    // A missing ID, Name, Image or Capabilities child, or an ID that is not a
                    // valid UInt16, throws into the catch below. The catch logs the error and
                    // stops reading, and gears added before that point stay in the list and are
                    // kept as the cache.
                    string id = ele["ID"].InnerText;
                    // The Name text is passed as the resource key (ResxName), not as display text.
                    string name = ele["Name"].InnerText;
                    string image = ele["Image"].InnerText;

                    List<MultimeterGearCapability> capabilities = new List<MultimeterGearCapability>();
                    XmlNodeList capabilityNodes = ele["Capabilities"].ChildNodes;

                    foreach (XmlNode capabilityNode in capabilityNodes) {
                        string capabilityName = capabilityNode.InnerText;

                        MultimeterGearCapability capability = MultimeterGearCapability.GetMultimeterGearCapabilityByName(capabilityName);
                        if (capability != null) capabilities.Add(capability);
                    }

                    UInt16 uid = UInt16.Parse(id);

                    _MultimeterGears.Add(new MultimeterGear(uid, name, image, capabilities));
                }
            } catch (Exception e) {
                Cal2Logger.Instance.Exception(e);
            }
        }

        /// <summary>
        /// For capabilities with test items ACVOLT (4), DCVOLT (3) and ACVOLT again, the result is
        /// [DCVOLT, ACVOLT]; the IDs used for deduplication and sorting are those set in
        /// MultimeterTestItem's static constructor.
        /// </summary>
        public List<MultimeterTestItem> GetMultimeterTestItems() {
            List<MultimeterTestItem> res = new List<MultimeterTestItem>();

            foreach (MultimeterGearCapability capability in this.Capabilities) {
                //如果已经添加则不重复添加
                if (res.Any(t => t.ID == capability.TestItem.ID)) continue;
                res.Add(capability.TestItem);
            }

            //按照枚举顺序排序
            res = res.OrderBy(t => t.ID).ToList();
            return res;
        }

    }
}
