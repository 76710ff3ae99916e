/*
 * Defines three parallel collector device types (IDs 0, 1 and 2), each holding a numeric ID, a
 * resource key and a display name. The static constructor builds them once. Each constructor call
 * looks its key up through LanguageHelper and uses the translation as Name when the lookup returns
 * a non-empty string, otherwise the fallback name passed in. The name is resolved only at that
 * point, so a later language change or a change of xKey does not update Name.
 */
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Device.Base.ParallelCollectors
{
    /// <summary>
    /// 并口装置和仪表类型
    /// </summary>
    [System.Serializable]
    public class ParallelCollectorDeviceType
    {
        /// <summary>
        /// 标准表
        /// </summary>
        public static ParallelCollectorDeviceType PressureTypeDevice { get; set; }

        /// <summary>
        /// PT100
        /// </summary>
        public static ParallelCollectorDeviceType TemperaturePT100 { get; set; }

        /// <summary>
        /// 电阻
        /// </summary>
        public static ParallelCollectorDeviceType Resistance { get; set; }

        /// <summary>
        /// The static properties have public setters, so other code can replace these instances
        /// after this constructor runs.
        /// </summary>
        static ParallelCollectorDeviceType()
        {
            PressureTypeDevice = new ParallelCollectorDeviceType(0, "PressureTypeDevice", "LANG_UUT_PRESSURETYPE");
            TemperaturePT100 = new ParallelCollectorDeviceType(1, "TemperaturePT100", "LANG_PARALLELDUTTYPE_TEMPERATURE_PT100");
            Resistance = new ParallelCollectorDeviceType(2, "Resistance", "LANG_PARALLELDUTTYPE_RESISTANCE");
        }


        /// <summary>
        /// 标识
        /// </summary>
        private int _ID = 0;

        /// <summary>
        /// 资源键
        /// </summary>
        private string _ResxKey = "";
        private string _Name = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id">标识</param>
        /// <param name="name">名称</param>
        public ParallelCollectorDeviceType(int id, string name,string key)
        {
            _ID = id;
            _Name = name;
            _ResxKey = key;
            // Calls the LanguageHelper singleton during static initialization, so it must be
            // usable by the first time this type is touched.
            var lang = LanguageHelper.Instance.GetString(_ResxKey);
            if(!string.IsNullOrEmpty(lang))
            {
                _Name = lang;
            }
            
        }

        /// <summary>
        /// 标识
        /// </summary>
        public int ID
        {
            set { this._ID = value; }
            get { return this._ID; }
        }

        /// <summary>
        /// 资源键
        /// </summary>
        public string xKey
        {
            set { this._ResxKey = value; }
            get { return this._ResxKey; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            set { this._Name = value; }
            get { return this._Name; }
        }
    }

  


}
