/*
 * Provides three preset CJCModeType values, Fixed, Inner and External. Each pairs an ID of 100,
 * 200 or 300 with a localized name and the matching CJCType, all created once in the static
 * constructor.
 */
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Data.Common;
using System;
using System.Text;

namespace Cal2.MetrologyBase.Temperatures
{
    [Serializable]
    public struct CJCModeType
    {
        private int _ID;
        private string _Name;
        private CJCType _Type;

        private static CJCModeType _Fixed;
        private static CJCModeType _Inner;
        private static CJCModeType _External;

        public int ID
        {
            get { return _ID; }
            set { this._ID = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { this._Name = value; }
        }

        public CJCType Type
        {
            get { return _Type; }
            set { this._Type = value; }
        }

        /// <summary>
        /// Returns the localized name captured at type initialization; a default value has a null
        /// Name and so returns null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Public, so callers can build values beyond the three presets. Nothing checks that the ID
        /// and the CJCType agree.
        /// </summary>
        public CJCModeType(int id, string name, CJCType type)
        {
            this._ID = id;
            this._Name = name;
            this._Type = type;
        }

        static CJCModeType()
        {
            // The names are fetched once here, so a later language change does not update them.
            _Fixed = new CJCModeType(100, LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_TEMP_CJC_MODE_FIXED"), CJCType.Fixed);
            _Inner = new CJCModeType(200, LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_TEMP_CJC_MODE_AUTO_INNER"), CJCType.Auto_Inner);
            _External = new CJCModeType(300, LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_TEMP_CJC_MODE_AUTO_EXTERNAL"), CJCType.Auto_Ext);
        }

        public static CJCModeType Fixed
        {
            get { return _Fixed; }
        }

        public static CJCModeType Inner
        {
            get { return _Inner; }
        }

        public static CJCModeType External
        {
            get { return _External; }
        }
    }
}
