/*
 * A closed set of instrument accuracy grades held in a struct: eight fixed grades plus an Unknow
 * entry, each with a numeric ID, a short name and display text. Values come from the private
 * constructor through static fields, and callers reach them through the static properties,
 * GetAllGradeTypes or Parse. Equality looks only at TypeID, so a default-constructed value (ID 0)
 * compares equal to Unknow. Parse maps an ID or a description back to its grade and falls back to
 * Unknow when nothing matches. ToString returns Description, so lists bound to these values show
 * the description text.
 */
using System;
using System.Collections.ObjectModel;

namespace AccuracyToTolerence
{
    /// <summary>
    /// 仪表等级类型
    /// </summary>
    public struct ASMEGradeType
    {
        private int _TypeID;
        /// <summary>
        /// 类型ID
        /// </summary>
        public int TypeID
        {
            set { _TypeID = value; }
            get { return _TypeID; }
        }

        private string _Name;
        /// <summary>
        /// 类型名称
        /// </summary>
        public string Name
        {
            set { _Name = value; }
            get { return _Name; }
        }

        private string _Desc;
        /// <summary>
        /// 类型描述
        /// </summary>
        public string Description
        {
            set { _Desc = value; }
            get
            {
                // A default-constructed struct has a null _Desc; the getter then copies Unknow's
                // description into this copy, so such a value displays as Unknow.
                if (_Desc == null)
                    _Desc = Unknow.Description;
                return _Desc;
            }
        }

        /// <summary>
        /// IDs step by 10, from A4 = 10 to D = 80, and 0 is kept for Unknow. Parse(int) needs an
        /// exact ID: Parse(30) gives A2, Parse(35) gives Unknow.
        /// </summary>
        private static readonly ASMEGradeType _Unknow = new ASMEGradeType(0, "", "未知");
        private static ASMEGradeType _A4 = new ASMEGradeType(10, "A4", "4A-0.1%FS");
        private static ASMEGradeType _A3 = new ASMEGradeType(20, "A3", "3A-0.25%FS");
        private static ASMEGradeType _A2 = new ASMEGradeType(30, "A2", "2A-0.5%FS");
        private static ASMEGradeType _A1 = new ASMEGradeType(40, "A1", "1A-1%FS");
        private static ASMEGradeType _A = new ASMEGradeType(50, "A", "A-2/1/2%FS");
        private static ASMEGradeType _B = new ASMEGradeType(60, "B", "B-3/2/3%FS");
        private static ASMEGradeType _C = new ASMEGradeType(70, "C", "C-4/3/4%FS");
        private static ASMEGradeType _D = new ASMEGradeType(80, "D", "D-5%FS");

        /// <summary>
        /// 构造方法
        /// </summary>
        private ASMEGradeType(int typeID, string name, string desc)
        {
            _TypeID = typeID;
            _Name = name;
            _Desc = desc;
        }
        /// <summary>
        /// 判断是否为未知类型
        /// </summary>
        public bool IsUnknown()
        {
            // Goes through Equals, so only the TypeID is checked; any value with ID 0 counts as
            // unknown whatever its name or description.
            return this.Equals(Unknow);
        }

        /// <summary>
        /// 获取所有等级类型
        /// </summary>
        public static ObservableCollection<ASMEGradeType> GetAllGradeTypes()
        {
            // Unknow is left out, and the order runs from A4 to D. Each call builds a new
            // collection, so a caller that edits its list does not affect other callers.
            return new ObservableCollection<ASMEGradeType>() { _A4, _A3, _A2, _A1, _A, _B, _C, _D };
        }

        /// <summary>
        /// 未知，无
        /// </summary>
        public static ASMEGradeType Unknow { get { return _Unknow; } }
        public static ASMEGradeType A4 { get => _A4; }
        public static ASMEGradeType A3 { get => _A3; }
        public static ASMEGradeType A2 { get => _A2; }
        public static ASMEGradeType A1 { get => _A1; }
        public static ASMEGradeType A { get => _A; }
        public static ASMEGradeType B { get => _B; }
        public static ASMEGradeType C { get => _C; }
        public static ASMEGradeType D { get => _D; }

        public override string ToString()
        {
            return this.Description;
        }

        /// <summary>
        /// Only TypeID is compared; Name and Description are ignored. Two values with ID 50 are
        /// equal even if their text was changed through the setters.
        /// </summary>
        public static bool operator ==(ASMEGradeType r1, ASMEGradeType r2)
        {
            return r1.TypeID == r2.TypeID;
        }

        public static bool operator !=(ASMEGradeType r1, ASMEGradeType r2)
        {
            return r1.TypeID != r2.TypeID;
        }

        public override bool Equals(object obj)
        {
            // A boxed value of any other type, or null, is never equal.
            if (obj is ASMEGradeType)
            {
                ASMEGradeType type = (ASMEGradeType)obj;
                return type == this;
            }
            else
                return false;
        }

        public bool IsEquals(int value)
        {
            return value == this.TypeID;
        }
        public bool IsEquals(string des)
        {
            return des == this.Description;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// 根据枚举值转换
        /// </summary>
        public static ASMEGradeType Parse(int value)
        {
            // Tries the grades from A4 to D and returns the first whose TypeID equals value. The
            // IDs are distinct, so the order of the checks does not change the result.
            if (A4.IsEquals(value))
                return A4;
            else if (A3.IsEquals(value))
                return A3;
            else if (A2.IsEquals(value))
                return A2;
            else if (A1.IsEquals(value))
                return A1;
            else if (A.IsEquals(value))
                return A;
            else if (B.IsEquals(value))
                return B;
            else if (C.IsEquals(value))
                return C;
            else if (D.IsEquals(value))
                return D;
            else
                return Unknow;
        }

        /// <summary>
        /// 根据描述转换
        /// </summary>
        public static ASMEGradeType Parse(string name)
        {
            // Compares against Description, not Name, with an exact and case-sensitive match.
            // Parse("2A-0.5%FS") returns A2, while Parse("A2") and Parse(null) return Unknow.
            if (A4.IsEquals(name))
                return A4;
            else if (A3.IsEquals(name))
                return A3;
            else if (A2.IsEquals(name))
                return A2;
            else if (A1.IsEquals(name))
                return A1;
            else if (A.IsEquals(name))
                return A;
            else if (B.IsEquals(name))
                return B;
            else if (C.IsEquals(name))
                return C;
            else if (D.IsEquals(name))
                return D;
            else
                return Unknow;
        }
    }
}
