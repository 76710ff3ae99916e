/*
 * Defines a fixed set of gauge accuracy grades as struct values. Each grade pairs a numeric TypeID
 * with a short name and a localized description, read from LanguageHelper when the type is first
 * initialized. Callers get grades through the static properties, list the selectable ones with
 * GetAllGradeTypes, or turn a stored number back into a grade with Parse. Equality through ==, !=
 * and Equals looks only at TypeID, so a default-constructed value, whose TypeID is 0, counts as
 * Unknow.
 */
using System;
using System.Collections.Generic;

using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase
{
    /// <summary>
    /// ASME B40.100-2005 GAGE精度等级
    /// </summary>
    [Serializable]
    public struct ASMEGradeType
    {
        /// <summary>
        /// Identity of the grade: every comparison in this struct uses this number alone. The
        /// shipped grades use 10 to 80 in steps of 10, and 0 marks Unknow.
        /// </summary>
        private int _TypeID;
        /// <summary>
        /// 编号
        /// </summary>
        public int TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }
        private string _Name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private string _Desc;
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get
            {
                // A value whose description was never set, such as default(ASMEGradeType), falls
                // back to the unknown text and stores it in the field, so later reads skip the
                // lookup.
                if (_Desc == null) _Desc = Unknow.Description;
                return _Desc;
            }
            set { _Desc = value; }
        }

        /// <summary>
        /// Declared before the graded values; its description is the fallback that Description
        /// copies into any value that lacks one.
        /// </summary>
        private static readonly ASMEGradeType _Unknow = new ASMEGradeType(0, "", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));

        /// <summary>
        /// Ordered 4A, 3A, 2A, 1A, A, B, C, D, with TypeID rising by 10 at each step; Parse and
        /// GetAllGradeTypes depend on these exact numbers.
        /// </summary>
        private static ASMEGradeType _A4 = new ASMEGradeType( 10, "A4", LanguageHelper.Instance.GetString("LANG_DOMAIN_ASMEGRADETYPE_4A") );
        private static ASMEGradeType _A3 = new ASMEGradeType( 20, "A3", LanguageHelper.Instance.GetString("LANG_DOMAIN_ASMEGRADETYPE_3A") );
        private static ASMEGradeType _A2 = new ASMEGradeType( 30, "A2", LanguageHelper.Instance.GetString("LANG_DOMAIN_ASMEGRADETYPE_2A") );
        private static ASMEGradeType _A1 = new ASMEGradeType( 40, "A1", LanguageHelper.Instance.GetString("LANG_DOMAIN_ASMEGRADETYPE_1A") );
        private static ASMEGradeType _A = new ASMEGradeType( 50, "A", LanguageHelper.Instance.GetString("LANG_DOMAIN_ASMEGRADETYPE_A") );
        private static ASMEGradeType _B = new ASMEGradeType( 60, "B", LanguageHelper.Instance.GetString("LANG_DOMAIN_ASMEGRADETYPE_B") );
        private static ASMEGradeType _C = new ASMEGradeType( 70, "C", LanguageHelper.Instance.GetString("LANG_DOMAIN_ASMEGRADETYPE_C") );
        private static ASMEGradeType _D = new ASMEGradeType( 80, "D", LanguageHelper.Instance.GetString("LANG_DOMAIN_ASMEGRADETYPE_D") );

        /// <summary>
        /// Private, so the static instances above are the only values built with a description;
        /// outside code starts from these instances or from default(ASMEGradeType).
        /// </summary>
        private ASMEGradeType(int typeID, string name, string desc)
        {
            this._TypeID = typeID;
            this._Name = name;
            this._Desc = desc;
        }

        /// <summary>
        /// 该等级是否未知
        /// </summary>
        /// <returns></returns>
        public bool IsUnknown()
        {
            // Goes through Equals and then ==, so any value with TypeID 0 reports unknown,
            // whatever its name or description.
            return Equals( Unknow );
        }

        /// <summary>
        /// 获取全部等级列表
        /// </summary>
        /// <returns></returns>
        public static List<ASMEGradeType> GetAllGradeTypes()
        {
            // A new list is built on each call, holding the eight graded values in TypeID order
            // and leaving out Unknow, so callers can change the list without touching the static
            // set.
            List<ASMEGradeType> lstTypes = new List<ASMEGradeType>
            {
                _A4,
                _A3,
                _A2,
                _A1,
                _A,
                _B,
                _C,
                _D
            };
            return lstTypes;
        }

        /// <summary>
        /// 未知
        /// </summary>
        public static ASMEGradeType Unknow { get { return _Unknow; } }
        /// <summary>
        /// 4A
        /// </summary>
        public static ASMEGradeType A4 { get { return _A4; } }
        /// <summary>
        /// 3A
        /// </summary>
        public static ASMEGradeType A3 { get { return _A3; } }
        /// <summary>
        /// 2A
        /// </summary>
        public static ASMEGradeType A2 { get { return _A2; } }
        /// <summary>
        /// 1A
        /// </summary>
        public static ASMEGradeType A1 { get { return _A1; } }
        /// <summary>
        /// A
        /// </summary>
        public static ASMEGradeType A { get { return _A; } }
        /// <summary>
        /// B
        /// </summary>
        public static ASMEGradeType B { get { return _B; } }
        /// <summary>
        /// C
        /// </summary>
        public static ASMEGradeType C { get { return _C; } }
        /// <summary>
        /// D
        /// </summary>
        public static ASMEGradeType D { get { return _D; } }

        /// <summary>
        /// 重写ToString()。
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Shows the localized description, falling back to the unknown text when none was set.
            return Description;
        }

        #region 静态（可）重写方法。

        /// <summary>
        /// 判断左边值是否与右边值相等（==）。
        /// </summary>
        /// <param name="r1">左值。</param>
        /// <param name="r2">右值。</param>
        /// <returns>true:相等，false:不等。</returns>
        public static bool operator ==(ASMEGradeType r1, ASMEGradeType r2)
        {
            // Name and description are ignored, so two values with equal TypeID compare equal.
            return r1.TypeID == r2.TypeID;
        }

        /// <summary>
        /// 判断左边值是否不等于右边值（!=）。
        /// </summary>
        /// <param name="r1">左值。</param>
        /// <param name="r2">右值。</param>
        /// <returns>true:不等，false:相等。</returns>
        public static bool operator !=(ASMEGradeType r1, ASMEGradeType r2)
        {
            // Exact negation of ==: true whenever the TypeIDs differ.
            return r1.TypeID != r2.TypeID;
        }
        /// <summary>
        /// 判断对象是否与当前实例相等。
        /// </summary>
        /// <param name="obj">为之比较的object。</param>
        /// <returns>true:相等，false:不等。</returns>
        public override bool Equals(object obj)
        {
            // A null or an object of any other type fails this test and yields false.
            if (obj is ASMEGradeType)
            {
                ASMEGradeType p = (ASMEGradeType)obj;
                return (this == p);
            }
            return false;
        }
        /// <summary>
        /// 根据给定编号判断是否相等。
        /// </summary>
        /// <param name="value">编号值。</param>
        /// <returns></returns>
        public bool IsEquals(int value)
        {
            // Compares against a raw number, so Parse can match a stored ID without building a
            // value.
            return (value == this.TypeID);
        }

        /// <summary>
        /// 作为特殊类型结构，必须重写该方法否则会出现编译警告。
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        /// <summary>
        /// 解析编号值。
        /// </summary>
        /// <param name="typeIdDouble">编号值。</param>
        /// <returns></returns>
        public static ASMEGradeType Parse(double? typeIdDouble)
        {
            // A missing value maps straight to Unknow.
            if (typeIdDouble.HasValue)
            {
                // The cast drops the fraction toward zero: 10.9 becomes 10 and matches A4, while
                // 9.99 becomes 9 and, matching no grade, falls through to Unknow.
                Int32 typeId = (Int32)( typeIdDouble.Value );

                if (A4.IsEquals(typeId))
                {//4A等级
                    return A4;
                }
                else if (A3.IsEquals(typeId))
                {//3A等级
                    return A3;
                }
                else if (A2.IsEquals(typeId))
                {//2A等级
                    return A2;
                }
                else if (A1.IsEquals(typeId))
                {//1A等级
                    return A1;
                }
                else if (A.IsEquals(typeId))
                {//A等级
                    return A;
                }
                else if (B.IsEquals(typeId))
                {//B等级
                    return B;
                }
                else if (C.IsEquals(typeId))
                {//C等级
                    return C;
                }
                else if (D.IsEquals(typeId))
                {//D等级
                    return D;
                }
                else
                {
                    // Any whole number other than 10, 20, 30, 40, 50, 60, 70 or 80, including 0,
                    // ends here.
                    return Unknow;
                }
            }
            else
            {
                return Unknow;
            }
        }
    }
}
