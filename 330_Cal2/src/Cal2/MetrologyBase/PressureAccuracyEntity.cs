/*
 * Describes how the accuracy of a pressure instrument is stated and compared. PressureAccuracy
 * holds a kind, chosen from the closed set AccuracyType, plus the fields only some kinds use.
 * These are one number for the percent, level and fixed-value kinds, an ASME grade, a
 * SegmentAccuracy table for the custom kind, and a unit for fixed values. ToString,
 * IsValidAccuracy and the equality operators all branch on the kind first and then read only the
 * fields that kind uses. Property changes go through SetPropertyValue of the SimpleViewModel base.
 */
using System.Linq.Expressions;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.Generic;

namespace Cal2.MetrologyBase
{
    [System.Serializable]
    public class PressureAccuracy : SimpleViewModel
    {
        AccuracyType _Type;
        /// <summary>
        /// 准确度类型
        /// </summary>
        public AccuracyType Type
        {
            get { return _Type; }
            set { SetPropertyValue(ref _Type, value, "Type"); }
        }

        /// <summary>
        /// One number serves three kinds: the percent of full scale for FullSpan, the value
        /// formatted through the level text for VerificationLevel, and the tolerance amount for
        /// FixedValue. IsValidAccuracy rejects NaN for all three.
        /// </summary>
        double _FSPercent;
        /// <summary>
        /// 满量程百分比
        /// </summary>
        public double FSPercent
        {
            get { return _FSPercent; }
            set { SetPropertyValue(ref _FSPercent, value, "FSPercent"); }
        }

        ASMEGradeType _Grade;
        /// <summary>
        /// ASME精度类型
        /// </summary>
        public ASMEGradeType Grade
        {
            get { return _Grade; }
            set { SetPropertyValue(ref _Grade, value, "Grade"); }
        }

        /// <summary>
        /// Read only when Type is Custom. It may be null, which IsValidAccuracy treats as not
        /// valid.
        /// </summary>
        SegmentAccuracy _SegmentAccuracy;
        /// <summary>
        /// 自定义准确度参数
        /// </summary>
        public SegmentAccuracy SegmentAccuracy
        {
            get { return _SegmentAccuracy; }
            set { SetPropertyValue(ref _SegmentAccuracy, value, "SegmentAccuracy"); }
        }

        /// <summary>
        /// Only FixedValue reads this unit, in ToString and in the equality operators.
        /// </summary>
        string _RangeUnit;
        /// <summary>
        /// 精度单位
        /// </summary>
        public string RangeUnit
        {
            get { return _RangeUnit;}
            set
            {
                SetPropertyValue(ref _RangeUnit, value, () => RangeUnit);
            }
        }

        /// <summary>
        /// A new accuracy starts as Unknow with FSPercent 0, so IsValidAccuracy returns false until
        /// a kind is chosen.
        /// </summary>
        public PressureAccuracy()
        {
            Type = AccuracyType.Unknow;
        }

        public override string ToString()
        {
            // For VerificationLevel, a whole number is shown with one decimal, so 1 becomes "1.0",
            // while 0.25 is passed as is. NaN skips the f1 branch because NaN % 1 is NaN.
            if (Type == AccuracyType.VerificationLevel)
            {
                if (double.IsNaN(FSPercent) == false)
                {
                    if ((FSPercent % 1)==0)
                    {
                        return string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), FSPercent.ToString("f1"));
                    }
                }

                return string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"),  FSPercent);
            }
            else if (Type == AccuracyType.FullSpan)
            {
                // Example: FSPercent 0.5 gives "±(0.5%FS)".
                return string.Format("±({0}%FS)",  FSPercent);
            }
            else if (Type == AccuracyType.Grade)
            {
                return Grade.Description;
            }
            else if (Type == AccuracyType.Custom)
            {
               return  LanguageHelper.Instance.GetString("LANG_MODULE_UUT_USERDEFINED");
            }
            else if (Type == AccuracyType.FixedValue)
            {
               // Example: 0.02 with RangeUnit "kPa" gives "±0.02kPa"; a null unit leaves just the
               // number after the sign.
               return string.Format("±{0}{1}", FSPercent, RangeUnit);
            }
            else
            {
                // Unknow, Suit and any other ID show as empty text.
                return "";
            }
        }

        /// <summary>
        /// 允严条件
        /// </summary>
        /// <returns></returns>
        public bool IsValidAccuracy()
        {
            if (Type == null) return false;

            // The rules per kind are these. Unknow is never valid, and the three number kinds need
            // a non-NaN FSPercent. Grade needs a grade other than ASME Unknow, and Custom needs a
            // table with at least one item. Suit meets none of these checks and reaches the final
            // true.
            if (Type == AccuracyType.Unknow) return false;

            if ((Type == AccuracyType.VerificationLevel || Type == AccuracyType.FullSpan) || Type == AccuracyType.FixedValue)
            {
                if (double.IsNaN(FSPercent)) return false;
            }
            
            if (Type == AccuracyType.Grade)
            {
                if (Grade == null || Grade == ASMEGradeType.Unknow)
                    return false;
            }

            if (Type == AccuracyType.Custom)
            {
                // The tests run left to right, so a null table or null list stops the check before
                // Count is read.
                if (SegmentAccuracy == null || SegmentAccuracy.AccuracyItems == null || SegmentAccuracy.AccuracyItems.Count == 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The casts to object compare references, so the null tests do not call this operator
        /// again. The kinds must have the same ID; after that only that kind's fields are compared.
        /// That means FSPercent for the number kinds, plus RangeUnit for FixedValue, the grade ID
        /// for Grade, and the table row by row for Custom.
        /// </summary>
        public static bool operator ==(PressureAccuracy p1, PressureAccuracy p2)
        {
            if ((object)p1 != null && (object)p2 != null)
            {
                if (p1.Type == null || p2.Type == null)//精度选择未知条件
                    return false;

                if (p1.Type.TypeID == p2.Type.TypeID)
                {
                    if (p1.Type == AccuracyType.VerificationLevel || p1.Type == AccuracyType.FullSpan || p1.Type==AccuracyType.FixedValue)
                        return p1.FSPercent == p2.FSPercent && (p1.Type != AccuracyType.FixedValue || p1.RangeUnit == p2.RangeUnit);
                    else if (p1.Type == AccuracyType.Grade)
                        return p1.Grade.TypeID == p2.Grade.TypeID;
                    else if (p1.Type == AccuracyType.Custom)
                        return p1.SegmentAccuracy == p2.SegmentAccuracy;
                    else
                        return false;
                }
                else
                    return false;
            }
            else if ((object)p1 == null && (object)p2 == null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Mirrors == branch by branch with the opposite result, so for the same inputs a != b
        /// gives !(a == b) in every branch, NaN included.
        /// </summary>
        public static bool operator !=(PressureAccuracy p1, PressureAccuracy p2)
        {
            if ((object)p1 != null && (object)p2 != null)
            {
                if (p1.Type == null || p2.Type == null)//精度选择未知条件
                    return true;

                if (p1.Type.TypeID == p2.Type.TypeID)
                {
                    if (p1.Type == AccuracyType.VerificationLevel || p1.Type == AccuracyType.FullSpan || p1.Type == AccuracyType.FixedValue)
                        return p1.FSPercent != p2.FSPercent || (p1.Type == AccuracyType.FixedValue && p1.RangeUnit != p2.RangeUnit);
                    else if (p1.Type == AccuracyType.Grade)
                        return p1.Grade.TypeID != p2.Grade.TypeID;
                    else if (p1.Type == AccuracyType.Custom)
                        return p1.SegmentAccuracy != p2.SegmentAccuracy;
                    else
                        return true;
                }
                else
                    return true;
            }
            else if ((object)p1 == null && (object)p2 == null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Delegates to ==, so it shares all of its rules, including false for the Unknow and Suit
        /// kinds.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is PressureAccuracy)
            {
                PressureAccuracy p = (PressureAccuracy)obj;
                return p == this;
            }
            else
                return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// A closed set of accuracy kinds identified by a byte ID. A default value has ID 0, equals
    /// Unknow and reads Unknow's description.
    /// </summary>
    [System.Serializable]
    public struct AccuracyType
    {
        byte _TypeID;
        /// <summary>
        /// 类型编号
        /// </summary>
        public byte TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }

        string _Desc;
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { if (_Desc == null) _Desc = Unknow.Description; return _Desc; }
            set { _Desc = value; }
        }
        private static readonly AccuracyType _Unknow;
        private static AccuracyType _VerificationLevel;
        private static AccuracyType _FullSpan;
        private static AccuracyType _Grade;
        private static AccuracyType _Custom;
        private static AccuracyType _FixedValue;
        private static AccuracyType _Suit;

        /// <summary>
        /// IDs step by 10 in the order the kinds are created here, which differs from the field
        /// order: FullSpan 10, Grade 20, Custom 30, VerificationLevel 40, FixedValue 50. Parse and
        /// RefereshDescription map back from these numbers, so an existing ID must keep its value
        /// for them to return the same kind.
        /// </summary>
        static AccuracyType()
        {
            _Unknow = new AccuracyType(0, LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _FullSpan = new AccuracyType(10, LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSUREACCURACYTYPE_FULLSPAN"));
            _Grade = new AccuracyType(20, LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSUREACCURACYTYPE_GRADE"));
            _Custom = new AccuracyType(30, LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSUREACCURACYTYPE_CUSTOM"));
            _VerificationLevel = new AccuracyType(40, LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSUREACCURACYTYPE_VERIFICATIONLEVEL"));
            _FixedValue = new AccuracyType(50, LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSUREACCURACYTYPE_FIXEDVALUE"));
            // Suit is the type the UUT import of the user plug-in (113) names for a tolerance given as a
            // value; the next free ID in the steps of 10. No list, Parse nor text of this type knows it.
            _Suit = new AccuracyType(60, "Suit");
        }

        private AccuracyType(byte typeID, string desc)
        {
            _TypeID = typeID;
            _Desc = desc;
        }

        #region 是否未知

        /// <summary>
        /// 检查是否为未知类型
        /// </summary>
        public bool IsUnknown()
        {
            return Equals(Unknow);
        }
        #endregion

        #region 不变量
        /// <summary>
        /// 未知
        /// </summary>
        public static AccuracyType Unknow
        {
            get { return _Unknow; }
        }

        /// <summary>
        /// 校准点准确度
        /// </summary>
        public static AccuracyType VerificationLevel
        {
            get { return _VerificationLevel; }
        }

        /// <summary>
        /// 恒定满量程准确度
        /// </summary>
        public static AccuracyType FullSpan
        {
            get { return _FullSpan; }
        }

        /// <summary>
        /// ASME精度
        /// </summary>
        public static AccuracyType Grade
        {
            get { return _Grade; }
        }

        /// <summary>
        /// 自定义准确度
        /// </summary>
        public static AccuracyType Custom
        {
            get { return _Custom; }
        }

        /// <summary>
        /// 固定值
        /// </summary>
        public static AccuracyType FixedValue
        {
            get { return _FixedValue; }
        }

        /// <summary>
        /// A tolerance given as a value (the UUT import of the user plug-in)
        /// </summary>
        public static AccuracyType Suit
        {
            get { return _Suit; }
        }
        #endregion

        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Only the ID is compared, and there is no null case because the struct cannot be null.
        /// </summary>
        public static bool operator ==(AccuracyType r1, AccuracyType r2)
        {
            return r1.TypeID == r2.TypeID;
        }

        public static bool operator !=(AccuracyType r1, AccuracyType r2)
        {
            return r1.TypeID != r2.TypeID;
        }

        public override bool Equals(object obj)
        {
            if (obj is AccuracyType)
            {
                AccuracyType o = (AccuracyType)obj;
                return o == this;
            }
            else
                return false;
        }

        /// <summary>
        /// Example: Grade.IsEquals(20) is true.
        /// </summary>
        public bool IsEquals(byte value)
        {
            return value == TypeID;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Maps a stored byte back to a kind: 10 FullSpan, 20 Grade, 30 Custom, 40
        /// VerificationLevel, 50 FixedValue. 0 and anything else give Unknow.
        /// </summary>
        public static AccuracyType Parse(byte value)
        {
            if (FullSpan.IsEquals(value))
                return FullSpan;
            else if (Grade.IsEquals(value))
                return Grade;
            else if (Custom.IsEquals(value))
                return Custom;
            else if (VerificationLevel.IsEquals(value))
                return VerificationLevel;
            else if (FixedValue.IsEquals(value))
                return FixedValue;
            else
                return Unknow;
        }

        /// <summary>
        /// 通过输入的精度类型，配置精度现在类型本地化名称
        /// </summary>
        /// <param name="accuracy"></param>
        /// <returns></returns>
        public static AccuracyType RefereshDescription(AccuracyType  accuracy)
        {
            // Swaps the given value for the static instance with the same ID and drops any
            // description the value carried. The result therefore shows the text read when the
            // type was first used. IDs without a branch come back as Unknow.
            if (accuracy.TypeID == AccuracyType.Unknow.TypeID)
                return AccuracyType.Unknow;
            else if (accuracy.TypeID == AccuracyType.VerificationLevel.TypeID)
                return AccuracyType.VerificationLevel;
            else if (accuracy.TypeID == AccuracyType.FullSpan.TypeID)
                return AccuracyType.FullSpan;
            else if (accuracy.TypeID == AccuracyType.Grade.TypeID)
                return AccuracyType.Grade;
            else if (accuracy.TypeID == AccuracyType.Custom.TypeID)
                return AccuracyType.Custom;
            else if (accuracy.TypeID == AccuracyType.FixedValue.TypeID)
                return AccuracyType.FixedValue;
            else
                return AccuracyType.Unknow;
        }

        /// <summary>
        /// 获取所有的准确度类型
        /// </summary>
        /// <returns></returns>
        public static List<AccuracyType> GetAllAccuracyType()
        {
            // Builds a new list on each call, so callers may change it freely. FixedValue is in
            // none of these three lists.
            return new List<AccuracyType>
            {
                _VerificationLevel,
                _FullSpan,
                Grade,
                Custom
            };
        }


        /// <summary>
        /// 非计量标准
        /// </summary>
        /// <returns></returns>
        public static List<AccuracyType> GetTelveriaAccuracyType()
        {
            // The full list without VerificationLevel.
            return new List<AccuracyType>
            {
                _FullSpan,
                Grade,
                Custom
            }; 
        }

        /// <summary>
        /// 计量检定规程
        /// </summary>
        /// <returns></returns>
        public static List<AccuracyType> GetJJGAccuracyType()
        {
            // Only VerificationLevel.
            return new List<AccuracyType>
            {
                _VerificationLevel
            };

        }
    }
}
