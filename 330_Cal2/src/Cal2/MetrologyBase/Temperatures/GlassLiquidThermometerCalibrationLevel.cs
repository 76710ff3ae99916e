/*
 * Describes calibration levels for glass liquid thermometers as a value type. Each level holds a
 * byte ID, a localized name and a list of supported resolutions. The static constructor builds
 * three shared instances once. GetAllTypes offers only General and Precision, and Parse matches an
 * ID against those two, falling back to Unknow. Equality, inequality and hash code use only the
 * ID, so two instances with equal IDs compare equal even if their names or lists differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase.Temperatures
{
    [Serializable]
    public struct GlassLiquidThermometerCalibrationLevel
    {
        /// <summary>
        /// These are assigned only in the static constructor and are exposed through read-only
        /// static properties.
        /// </summary>
        private static GlassLiquidThermometerCalibrationLevel _Unknow;
        private static GlassLiquidThermometerCalibrationLevel _General;
        private static GlassLiquidThermometerCalibrationLevel _Precision;

        public static GlassLiquidThermometerCalibrationLevel Unknow
        {
            get { return _Unknow; }
        }

        public static GlassLiquidThermometerCalibrationLevel General
        {
            get { return _General; }
        }

        public static GlassLiquidThermometerCalibrationLevel Precision
        {
            get { return _Precision; }
        }

        static GlassLiquidThermometerCalibrationLevel()
        {
            // Unknow's resolution list is General's list followed by Precision's. Each name is
            // fetched once, when the type is first used, and stored, so TypeName keeps the text of
            // the language current at that moment.
            _Unknow = new GlassLiquidThermometerCalibrationLevel(0x00, LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"), new List<double>() { 0.1, 0.2, 0.5, 1, 2, 5, 0.01, 0.02, 0.05 });
            _General = new GlassLiquidThermometerCalibrationLevel(0x0a, LanguageHelper.Instance.GetString("LANG_DOMAIN_GLASSLIQUIDTHERMOMETER_LEVEL_GENERAL"), new List<double>() { 0.1, 0.2, 0.5, 1, 2, 5});
            _Precision = new GlassLiquidThermometerCalibrationLevel(0x14, LanguageHelper.Instance.GetString("LANG_DOMAIN_GLASSLIQUIDTHERMOMETER_LEVEL_PRECISION"), new List<double>() { 0.01, 0.02, 0.05 });
        }

        /// <summary>
        /// Outside this type, default(GlassLiquidThermometerCalibrationLevel) is still possible. It
        /// has ID 0, so == treats it as equal to Unknow, but its name and list are null.
        /// </summary>
        private GlassLiquidThermometerCalibrationLevel(byte id, string typeName, List<double> resolutionList)
        {
            this._ID = id;
            this._TypeName = typeName;
            this._SupportResolutionList = resolutionList;
        }

        private byte _ID;
        /// <summary>
        /// ID
        /// </summary>
        public byte ID
        {
            // The static properties hand out copies of the struct, so setting ID on a returned
            // value leaves the shared instance unchanged.
            get { return _ID; }
            set { _ID = value; }
        }

        private string _TypeName;
        /// <summary>
        /// 仪表类型名称
        /// </summary>
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        private List<double> _SupportResolutionList;
        /// <summary>
        /// 当前校准仪表支持的分辨力列表
        /// </summary>
        public List<double> SupportResolutionList
        {
            // The list is a reference, so every copy of a level shares it, and changes to its
            // items are seen through all of them.
            get { return _SupportResolutionList; }
            set { _SupportResolutionList = value; }
        }

        /// <summary>
        /// 获取全部等级类型
        /// </summary>
        /// <returns>等级类型集合</returns>
        public static List<GlassLiquidThermometerCalibrationLevel> GetAllTypes()
        {
            // Unknow is left out, so a list built from this method offers only the two real
            // levels.
            return new List<GlassLiquidThermometerCalibrationLevel>()
            {
                General,
                Precision
            };
        }

        #region 重载基类的部分方法
        public override string ToString()
        {
            return this.TypeName;
        }

        public static bool operator ==(GlassLiquidThermometerCalibrationLevel p1, GlassLiquidThermometerCalibrationLevel p2)
        {
            // Only IDs are compared: General (0x0a) and Precision (0x14) differ, and any two
            // levels with ID 0x00 are equal.
            return p1.ID == p2.ID;
        }

        public static bool operator !=(GlassLiquidThermometerCalibrationLevel p1, GlassLiquidThermometerCalibrationLevel p2)
        {
            return p1.ID != p2.ID;
        }

        public override bool Equals(object obj)
        {
            try
            {
                // Unboxing null or a boxed value of another type throws, and the catch turns that
                // into false.
                GlassLiquidThermometerCalibrationLevel p = (GlassLiquidThermometerCalibrationLevel)obj;
                return this.ID == p.ID;
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // The byte ID widens to int, so the three levels hash to 0, 10 and 20.
            return this.ID;
        }
        #endregion

        /// <summary>
        /// 将整型值转为等级类型实例
        /// </summary>
        /// <param name="id">类型标识值</param>
        /// <returns>等级类型实例</returns>
        public static GlassLiquidThermometerCalibrationLevel Parse(byte id)
        {
            // A new list is built on every call. Because Unknow is not in that list, Parse(0x00)
            // also reaches Unknow only through the fallback.
            List<GlassLiquidThermometerCalibrationLevel> allTypes = GetAllTypes();
            // An ID with no match gives Unknow, with its name and resolution list. For example,
            // Parse(0x0a) returns General.
            return allTypes.Where(t => t.ID == id).DefaultIfEmpty(Unknow).First();
        }
    }
}
