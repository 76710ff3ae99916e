/*
 * Defines a small fixed set of sheet kinds as a value type, each with a numeric ID (0, 100, 200,
 * 300, 400), an internal name and a localized description. The static constructor builds the five
 * shared instances once. The Convert overloads map an ID or a name back to those instances, with
 * Unknown for any other input. ToString yields the description for display.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Text;

namespace Cal2.Wpf.Business
{
    /// <summary>
    /// 单据类型
    /// </summary>
    public struct SheetType
    {
        private int _ID;
        private string _Name;
        private string _Description;

        private static SheetType _Unknown;
        private static SheetType _Certificate;
        private static SheetType _Record;
        private static SheetType _Notification;
        private static SheetType _CalculationProcess;

        /// <summary>
        /// The descriptions are read from LanguageHelper once, before the type is first used. They
        /// are stored as strings, so a later change of language does not update them.
        /// </summary>
        static SheetType()
        {
            _Unknown = new SheetType(0, "Unknown", LanguageHelper.Instance.GetString("LANG_DOMAIN_BUSINESSTYPE_UNKNOWN"));
            _Certificate = new SheetType(100, "Certificate", LanguageHelper.Instance.GetString("LANG_SCANNERDATATYPE_CERTIFICATE"));
            _Record = new SheetType(200, "Record", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RECORD"));
            _Notification = new SheetType(300, "Notification", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RESULTNOTICE"));
            _CalculationProcess = new SheetType(400, "CalculationProcess", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CALCULATIONPROCESS"));
        }

        /// <summary>
        /// The private constructor is the only way to set the fields. default(SheetType) has ID 0
        /// with a null Name and Description, so it is not equal to Unknown.
        /// </summary>
        private SheetType(int id, string name, string desc)
        {
            _ID = id;
            _Name = name;
            _Description = desc;
        }

        /// <summary>
        /// 业务信息类型值
        /// </summary>
        public int ID
        {
            get { return _ID; }
            private set { _ID = value; }
        }

        /// <summary>
        /// 类型名
        /// </summary>
        public string Name
        {
            get { return _Name; }
            private set { _Name = value; }
        }

        /// <summary>
        /// 类型描述
        /// </summary>
        public string Description
        {
            get { return _Description; }
            private set { _Description = value; }
        }

        /// <summary>
        /// 未知类型
        /// </summary>
        public static SheetType Unknown
        {
            get { return SheetType._Unknown; }
            // These setters are public, so any caller can replace a shared instance. Convert then
            // returns the replacement, because it reads the properties.
            set { SheetType._Unknown = value; }
        }

        /// <summary>
        /// 证书类型
        /// </summary>
        public static SheetType Certificate
        {
            get { return SheetType._Certificate; }
            set { SheetType._Certificate = value; }
        }

        /// <summary>
        /// 记录单
        /// </summary>
        public static SheetType Record
        {
            get { return SheetType._Record; }
            set { SheetType._Record = value; }
        }

        /// <summary>
        /// 通知单
        /// </summary>
        public static SheetType Notification
        {
            get { return SheetType._Notification; }
            set { SheetType._Notification = value; }
        }

        /// <summary>
        /// 计算过程
        /// </summary>
        public static SheetType CalculationProcess
        {
            get { return SheetType._CalculationProcess; }
            set { SheetType._CalculationProcess = value; }
        }

        public override string ToString()
        {
            // The description is returned, so a default instance prints as null.
            return this._Description;
        }

        /// <summary>
        /// For example, 200 gives Record, while 0, 150 or a negative ID all give Unknown.
        /// </summary>
        public static SheetType Convert(int id)
        {
            switch (id)
            {
                case 100:
                    return SheetType.Certificate;
                case 200:
                    return SheetType.Record;
                case 300:
                    return SheetType.Notification;
                case 400:
                    return SheetType.CalculationProcess;
                
            }

            return SheetType.Unknown;
        }

        public static SheetType Convert(string desc)
        {
            // Matching ignores case by lowering the input, so "CalculationProcess" and
            // "CALCULATIONPROCESS" both give CalculationProcess. A null argument throws
            // NullReferenceException.
            switch (desc.ToLower())
            {
                case "certificate":
                    return SheetType.Certificate;
	            case "record":
                    return SheetType.Record;
                case "notification":
                    return SheetType.Notification;
                case "calculationprocess":
                    return SheetType.CalculationProcess;
                // Any unlisted text, including "unknown" or an empty string, gives Unknown.
                default:
                    return SheetType.Unknown;
            }
        }

    }
}
