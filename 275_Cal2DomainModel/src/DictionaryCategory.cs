using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 系统数据字典的类别. TypeName is the text stored in <see cref="SystemDictionary.Category"/>;
    /// only the static instances exist, so categories compare by reference.
    /// </summary>
    [Serializable]
    public class DictionaryCategory
    {
        private static readonly DictionaryCategory _UUTName = new DictionaryCategory("UUTName", "LANG_UUT_UUTNAME");
        private static readonly DictionaryCategory _Specification = new DictionaryCategory("Specification", "LANG_UUT_MODEL");
        private static readonly DictionaryCategory _Manufacturer = new DictionaryCategory("Manufacturer", "LANG_UUT_MANUFACTURER");
        private static readonly DictionaryCategory _InstallLocation = new DictionaryCategory("InstallLocation", "LANG_UUT_INSTALLLOCATION");
        private static readonly DictionaryCategory _InstallMode = new DictionaryCategory("InstallMode", "LANG_MODULE_UUT_INSTALLMODE");
        private static readonly DictionaryCategory _ConnectionType = new DictionaryCategory("ConnectionType", "LANG_DOMAIN_DICTIONARYCATEGORY_CONNECTIONTYPE");
        private static readonly DictionaryCategory _OtherInformation = new DictionaryCategory("OtherInformation", "LANG_MODULE_UUT_OTHERS");
        private static readonly DictionaryCategory _CalPlace = new DictionaryCategory("CalPlace", "LANG_DOMAIN_DICTIONARYCATEGORY_CALPLACE");

        private readonly string _TypeName;
        private readonly string _xKey;

        private DictionaryCategory(string typeName, string key)
        {
            _TypeName = typeName;
            _xKey = key;
        }

        /// <summary>
        /// 被检名称
        /// </summary>
        public static DictionaryCategory UUTName { get { return _UUTName; } }
        /// <summary>
        /// 规格型号
        /// </summary>
        public static DictionaryCategory Specification { get { return _Specification; } }
        /// <summary>
        /// 制造厂商
        /// </summary>
        public static DictionaryCategory Manufacturer { get { return _Manufacturer; } }
        /// <summary>
        /// 安装位置
        /// </summary>
        public static DictionaryCategory InstallLocation { get { return _InstallLocation; } }
        /// <summary>
        /// 安装方式
        /// </summary>
        public static DictionaryCategory InstallMode { get { return _InstallMode; } }
        /// <summary>
        /// 连接方式
        /// </summary>
        public static DictionaryCategory ConnectionType { get { return _ConnectionType; } }
        /// <summary>
        /// 其他信息
        /// </summary>
        public static DictionaryCategory OtherInformation { get { return _OtherInformation; } }
        /// <summary>
        /// 校准地点
        /// </summary>
        public static DictionaryCategory CalPlace { get { return _CalPlace; } }

        /// <summary>
        /// The category's key in the system dictionary.
        /// </summary>
        public string TypeName
        {
            get { return _TypeName; }
        }

        /// <summary>
        /// The localized name; TypeName when the text is missing.
        /// </summary>
        public string Description
        {
            get
            {
                string v = LanguageHelper.Instance.GetString(_xKey);
                return string.IsNullOrEmpty(v) ? _TypeName : v;
            }
        }

        /// <summary>
        /// 获取所有字典类别 (a new list on each call)
        /// </summary>
        public static List<DictionaryCategory> GetDictionaryCategories()
        {
            return new List<DictionaryCategory>
            {
                UUTName, Specification, Manufacturer, InstallLocation, InstallMode, ConnectionType, OtherInformation, CalPlace
            };
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
