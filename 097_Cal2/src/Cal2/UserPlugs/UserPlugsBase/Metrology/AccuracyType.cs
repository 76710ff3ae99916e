/*
 * An enumeration-like value type for accuracy kinds. The static constructor builds five fixed
 * instances, each a byte ID with a description, and read-only static properties expose them.
 * Equality, == and != compare only TypeID. Parse maps a stored byte back to an instance, and
 * RefereshDescription swaps any value for the predefined one with the same ID. The list methods
 * build fresh lists of the choices offered in different contexts.
 */
using System.Collections.Generic;

namespace Cal2.UserPlugs.UserPlugsBase.Metrology
{
    /// <summary>
    /// 精度类型
    /// </summary>
    [System.Serializable]
    public struct AccuracyType
    {
        #region 构造函数

        /// <summary>
        /// This runs before any static member is read, so Parse and the Description getter always
        /// find the instances set. The IDs step by ten: 0, 10, 20, 30 and 40.
        /// </summary>
        static AccuracyType()
        {
            //减少构造方法，防止手动设置属性，根据业务需求，仅能使用静态成员进行赋值或者比较
            _Unknow = new AccuracyType(0, "Unknow");
            _FullSpan = new AccuracyType(10, "FullSpan");
            _Grade = new AccuracyType(20, "ASME Grade");
            _Custom = new AccuracyType(30, "Custom");
            _VerificationLevel = new AccuracyType(40, "VerificationLevel");
        }

        #endregion

        #region 私有字段

        /// <summary>
        /// 唯一标识
        /// </summary>
        private byte _TypeID;
        /// <summary>
        /// 描述
        /// </summary>
        private string _Desc;

        /// <summary>
        /// Only _Unknow is readonly. The other four have no public setter, so they change only
        /// inside this struct.
        /// </summary>
        private static readonly AccuracyType _Unknow;
        private static AccuracyType _VerificationLevel;
        private static AccuracyType _FullSpan;
        private static AccuracyType _Grade;
        private static AccuracyType _Custom;
        #endregion

        #region 公共属性

        /// <summary>
        /// 自定义类型唯一标识
        /// </summary>
        public byte TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }

        /// <summary>
        /// 描述，小于等于2000个英文字符
        /// </summary>
        public string Description
        {
            get
            {
                // A default(AccuracyType) has TypeID 0 and a null _Desc, so it reads as "Unknow".
                // The filled-in value stays only in the struct instance the getter runs on.
                if (_Desc == null)
                    _Desc = Unknow.Description;
                return _Desc;
            }
            set { _Desc = value; }
        }

        #endregion

        #region 构造函数
        /// <summary>
        /// The constructor is private, so new IDs cannot be built with it. Outside code gets
        /// instances from the static members, from default, or by setting TypeID and Description
        /// through their public setters.
        /// </summary>
        private AccuracyType(byte typeID, string desc)
        {
            _TypeID = typeID;
            _Desc = desc;
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// 返回该精度类型是否是为知类型
        /// </summary>
        /// <returns></returns>
        public bool IsUnknown()
        {
            // This is true for TypeID 0, which covers default(AccuracyType) and any instance whose
            // ID was set to 0.
            return Equals(Unknow);
        }

        #region 静态属性
        /// <summary>
        /// 未知精度类型
        /// </summary>
        public static AccuracyType Unknow
        {
            get { return _Unknow; }
        }

        /// <summary>
        /// 计量器具检定中用到的精度等级。
        /// </summary>
        public static AccuracyType VerificationLevel
        {
            get { return _VerificationLevel; }
        }

        /// <summary>
        /// 引用误差
        /// </summary>
        public static AccuracyType FullSpan
        {
            get { return _FullSpan; }
        }

        /// <summary>
        /// ASME Grade 精度等级
        /// </summary>
        public static AccuracyType Grade
        {
            get { return _Grade; }
        }

        /// <summary>
        /// 自定义精度类型
        /// </summary>
        public static AccuracyType Custom
        {
            get { return _Custom; }
        }
        #endregion

        public override string ToString()
        {
            return Description;
        }

        #region 重载运算符

        /// <summary>
        /// 重载等号"=="(用于相等比较量)
        /// </summary>
        /// <param name="r1">AccuracyType</param>
        /// <param name="r2">AccuracyType</param>
        /// <returns></returns>
        public static bool operator ==(AccuracyType r1, AccuracyType r2)
        {
            // Description is ignored: an instance with TypeID 20 and description "x" is equal to
            // Grade.
            return r1.TypeID == r2.TypeID;
        }

        /// <summary>
        /// 重载判断符"!="(用于比较量不等比较)
        /// </summary>
        /// <param name="r1">AccuracyType</param>
        /// <param name="r2">AccuracyType</param>
        /// <returns></returns>
        public static bool operator !=(AccuracyType r1, AccuracyType r2)
        {
            return r1.TypeID != r2.TypeID;
        }

        /// <summary>
        /// A boxed AccuracyType is compared through ==, so Equals agrees with the operators; any
        /// other object, and null, gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is AccuracyType)
            {
                var tmp = (AccuracyType)obj;
                return tmp == this;
            }
            return false;
        }

        public bool IsEquals(byte value)
        {
            return value == TypeID;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        #region 静态方法
        /// <summary>
        /// 返回与指定字节数值相对应的精度类型
        /// </summary>
        /// <param name="value">表示精度类型的字节值</param>
        /// <returns>返回精度类型值</returns>
        public static AccuracyType Parse(byte value)
        {
            // For example, Parse(40) returns VerificationLevel, while 0, 5 or 255 fall through to
            // Unknow.
            if (FullSpan.IsEquals(value))
                return FullSpan;
            if (Grade.IsEquals(value))
                return Grade;
            if (Custom.IsEquals(value))
                return Custom;
            if (VerificationLevel.IsEquals(value))
              return VerificationLevel;
            return Unknow;
        }

        /// <summary>
        /// Returns the predefined instance for the ID, which restores its standard Description. For
        /// example, an instance with ID 10 and description "x" comes back as FullSpan with
        /// "FullSpan". An unmatched ID gives Unknow.
        /// </summary>
        public static AccuracyType RefereshDescription(AccuracyType accuracy)
        {
            if (accuracy.TypeID == Unknow.TypeID)
                return Unknow;
            if (accuracy.TypeID == VerificationLevel.TypeID)
                return VerificationLevel;
            if (accuracy.TypeID == FullSpan.TypeID)
              return FullSpan;
            if (accuracy.TypeID == Grade.TypeID)
                return Grade;
            if (accuracy.TypeID == Custom.TypeID)
                return Custom;
            return Unknow;
        }

        /// <summary>
        /// 获取待选精度类型
        /// </summary>
        /// <returns></returns>
        public static List<AccuracyType> GetAllAccuracyType()
        {
            // Unknow is left out, so these lists never offer it as a choice. Each call builds a
            // new list, so a caller can change it without affecting others.
            return new List<AccuracyType>() { _VerificationLevel, FullSpan, Grade, Custom };
        }

        /// <summary>
        /// 获取可通过 TelveriaCore 新增的所有精度类型
        /// </summary>
        /// <returns></returns>
        public static List<AccuracyType> GetTelveriaAccuracyType()
        {
            // This is the same set without VerificationLevel: FullSpan, Grade and Custom.
            return new List<AccuracyType>() { FullSpan, Grade, Custom };
        }

        /// <summary>
        /// 获取 JJG 类型报告中的精度类型
        /// </summary>
        /// <returns></returns>
        public static List<AccuracyType> GetJJGAccuracyType()
        {
            // VerificationLevel is the only entry.
            return new List<AccuracyType>() { VerificationLevel };
        }
        #endregion
        #endregion
    }
}
