/*
 * Models a switch state as a value type with three shared instances: Unknown (-1), Off (0) and On
 * (1), each with localized text fetched once in the static constructor. Equality, inversion and
 * Parse all work on StatusID alone, and Description is used only for display.
 */
using System;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase.Electricity
{
    [Serializable]
    public struct SwitchStatus
    {
        private int _StatusID;
        public int StatusID { get { return _StatusID; } set { _StatusID = value; } }
        private string _Description;
        public string Description { get { return _Description; } set { _Description = value; } }

        /// <summary>
        /// Set once by the static constructor and never reassigned, so Unknown, Off and On always
        /// return these same values.
        /// </summary>
        private static readonly SwitchStatus _Unknown;
        private static readonly SwitchStatus _Off;
        private static readonly SwitchStatus _On;
        private SwitchStatus(int statusID, string desc)
        {
            _StatusID = statusID;
            _Description = desc;
        }
        /// <summary>
        /// The localized descriptions are read when the type is first used, so the text stays in
        /// the language active at that moment.
        /// </summary>
        static SwitchStatus()
        {
            _Unknown = new SwitchStatus(-1, LanguageHelper.Instance.GetString("LANG_DOMAIN_SWITCHSTATUS_UNKNOWN"));
            _Off = new SwitchStatus(0, LanguageHelper.Instance.GetString("LANG_DOMAIN_SWITCHSTATUS_OFF"));
            _On = new SwitchStatus(1, LanguageHelper.Instance.GetString("LANG_DOMAIN_SWITCHSTATUS_ON"));
        }

        public static SwitchStatus Unknown { get { return _Unknown; } }
        public static SwitchStatus Off { get { return _Off; } }
        public static SwitchStatus On { get { return _On; } }

        public override string ToString()
        {
            return Description;
        }


        /// <summary>
        /// Compares StatusID alone, so default(SwitchStatus), with ID 0 and no description, is
        /// equal to Off.
        /// </summary>
        public static bool operator ==(SwitchStatus s1, SwitchStatus s2)
        {
            return s1.StatusID == s2.StatusID;
        }
        public static bool operator !=(SwitchStatus s1, SwitchStatus s2)
        {
            return s1.StatusID != s2.StatusID;
        }
        /// <summary>
        /// 取反，如果为unknown,则不变
        /// </summary>
        /// <param name="s1"></param>
        /// <returns></returns>
        public static SwitchStatus operator ~(SwitchStatus s1)
        {
            // Starts from Unknown, so any status that is neither On nor Off, for example ID 7,
            // inverts to Unknown.
            SwitchStatus result = SwitchStatus.Unknown;
            if (s1 == SwitchStatus.On)
                result = SwitchStatus.Off;
            else if (s1 == SwitchStatus.Off)
                result = SwitchStatus.On;
            return result;
        }
        /// <summary>
        /// Goes through the == operator, so Equals also compares only StatusID.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SwitchStatus)
            {
                SwitchStatus s = (SwitchStatus)obj;
                return s == this;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// 比较开关量是否等于值所代表的含意
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool IsEquals(int value)
        {
            return value == this.StatusID;
        }

        /// <summary>
        /// Only 1 and 0 map to On and Off; any other number, such as 2 or -5, gives Unknown.
        /// </summary>
        public static SwitchStatus Parse(int value)
        {
            if (_On.IsEquals(value))
                return _On;
            if (_Off.IsEquals(value))
                return _Off;
            return _Unknown;

        }
        /// <summary>
        /// 判断是否为空值
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // True whenever StatusID is neither 0 nor 1, because Parse turns every other ID into
            // Unknown.
            return SwitchStatus.Parse(this.StatusID) == SwitchStatus.Unknown;
        }
    }
}
