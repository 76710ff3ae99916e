/*
 * Provides four signal kinds as a struct with enum-like static members, each pairing a byte ID
 * with a localized display name. The static constructor builds the four instances once, reading
 * their names from LanguageHelper at that moment. Equality, hashing and Parse all go by ID alone,
 * so two values with the same ID are equal whatever their names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase.Temperatures
{
    /// <summary>
    /// 远传信号装置输出类型
    /// </summary>
    [Serializable]
    public struct TeletransmissionSignalType
    {
        #region 私有变量
        /// <summary>
        /// The only field that ==, != and Equals compare.
        /// </summary>
        private byte _ID;
        private string _TypeName;
        #endregion
        #region 构造函数
        // 用私有的构造函数使该类在外部不可被实例化  
        private TeletransmissionSignalType(byte id, string typeName)
        {
            this._ID = id;
            this._TypeName = typeName;
        }
        #endregion
        #region 属性
        public byte ID
        {
            get { return _ID; }
            // Changing a value obtained from one of the static properties changes only that copy,
            // because the struct is returned by value.
            set { _ID = value; }
        }
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }
        //单一型
        public static TeletransmissionSignalType Thermometer { get { return _Thermometer; } } //read only
        public static TeletransmissionSignalType RTD { get { return _RTD; } } //read only
        public static TeletransmissionSignalType Transmitter { get { return _Transmitter; } } //read only
        //复合型
        public static TeletransmissionSignalType Multiplexed { get { return _Multiplexed; } } //read only
        
        #endregion
        #region 静态字段
        //单一型
        private static TeletransmissionSignalType _Thermometer;
        private static TeletransmissionSignalType _RTD;
        private static TeletransmissionSignalType _Transmitter;
        //复合型
        private static TeletransmissionSignalType _Multiplexed;
        #endregion
        #region 静态构造函数
        static TeletransmissionSignalType()
        {
            // Assigns IDs 10, 20, 30 and 40; the names are fixed on first use of the type, so a
            // later language switch does not rename them.
            _Thermometer = new TeletransmissionSignalType(10, LanguageHelper.Instance.GetString("LANG_DEVICEGROUPTYPE_TEMPERATUREGAUGES"));
            _RTD = new TeletransmissionSignalType(20, LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INDUSTRYPLATINUMANDCOPPERRESISTANCETHERMOMETERS"));
            _Transmitter = new TeletransmissionSignalType(30, LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TRANSMITTER"));
            _Multiplexed = new TeletransmissionSignalType(40, LanguageHelper.Instance.GetString("LANG_UUT_MULTIPLEXED_TELETRANSMISSIONSIGNAL"));
        }
        #endregion
        #region 公共方法
        /// <summary>
        /// 获取所有类型
        /// </summary>
        /// <returns></returns>
        public static List<TeletransmissionSignalType> GetAllTypes()
        {
            return new List<TeletransmissionSignalType> { Thermometer,RTD,Transmitter,Multiplexed };
        }

        /// <summary>
        /// 获取单一类型
        /// </summary>
        /// <returns></returns>
        public static List<TeletransmissionSignalType> GetSinglelTypes()
        {
            // Leaves out Multiplexed, the only composite kind.
            return new List<TeletransmissionSignalType> { Thermometer, RTD, Transmitter};
        }

        /// <summary>
        /// 重载ToString()方法
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.TypeName;
        }
        /// <summary>
        /// 重载==运算符
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static bool operator ==(TeletransmissionSignalType p1, TeletransmissionSignalType p2)
        {
            return p1.ID == p2.ID;
        }
        /// <summary>
        /// 重载≠运算符
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static bool operator !=(TeletransmissionSignalType p1, TeletransmissionSignalType p2)
        {
            return !(p1.ID == p2.ID);
        }
        /// <summary>
        /// 转换为类型
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static TeletransmissionSignalType Parse(byte id)
        {
            List<TeletransmissionSignalType> types = GetAllTypes();
            // An unknown ID yields the default struct, with ID 0 and a null name, which equals
            // none of the four kinds.
            return types.FirstOrDefault(t => t.ID == id);
        }

        public override bool Equals(object obj)
        {
            try
            {
                // A boxed value of another type, or null, makes the cast throw, and the catch
                // turns that into false.
                TeletransmissionSignalType type = (TeletransmissionSignalType)obj;
                return this.ID == type.ID;
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Matches Equals, since both use the ID only.
            return this.ID;
        }

        #endregion
    }
}
