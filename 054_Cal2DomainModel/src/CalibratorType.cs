/*
 * Describes each supported calibrator model as an immutable-by-convention struct: ID, class group,
 * localized name, logo resource, the type and assembly entry of its device implementation,
 * capability flags and a product detail link. A fixed catalogue of named instances is built in
 * static property initializers. The static constructor then collects the catalogue into one master
 * list and splits it by ClassID into pressure (100), temperature (200) and process (300) lists.
 * Public getters hand out copies of these lists. Identity throughout rests on ID alone: ==, !=,
 * both Equals overloads and GetHashCode all use it. Parse maps an ID back to a catalogue entry,
 * falling back to Unknow or a default value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 校准器类型
    /// </summary>
    [Serializable]
    public struct CalibratorType : IEquatable<CalibratorType>
    {
        /// <summary>
        /// The key for every comparison and for the hash code; 0 belongs to Unknow and is also what
        /// a default-constructed value carries.
        /// </summary>
        public int ID {set;get;}
        /// <summary>
        /// The group code that the static constructor uses to sort types into the pressure (100),
        /// temperature (200) and process (300) lists; any other value lands only in the full list.
        /// </summary>
        public int ClassID {set;get;}
        /// <summary>
        /// Localized display name, chosen once per type by the company check on
        /// ACalProductInfo.Company, and returned by ToString.
        /// </summary>
        public string TypeName {set;get;}
        /// <summary>
        /// A relative WPF pack path into the Cal2 assembly's images; several models reuse the same
        /// image.
        /// </summary>
        public string LogoPath { set; get; }
        /// <summary>
        /// A type name and an assembly name separated by a comma, the form of an assembly-qualified
        /// type name.
        /// </summary>
        public string AssemblyEntry { set; get; }
        /// <summary>
        /// A flag set built with |; HasCapabilities tests it against a required combination.
        /// </summary>
        public CalibratorCapabilities Capabilities { set; get; }
        /// <summary>
        /// Picked by the same company check as TypeName, so name and link always follow the same
        /// branch.
        /// </summary>
        public string DetailUrl {  set; get; }

        #region 静态变量
        /// <summary>
        /// ID 0 with ClassID 0 and empty strings except the question-mark logo. It is left out of
        /// _allTypes, so none of the list getters return it, but Parse(0) and IsUnknown recognize
        /// it.
        /// </summary>
        public static CalibratorType Unknow { get; } = new CalibratorType(0, 0,
                                                                          String.Empty,
                                                                          "/Cal2;component/Images/question.png",
                                                                          String.Empty,
                                                                          CalibratorCapabilities.None,
                                                                          String.Empty);

        /// <summary>
        /// ACalProductInfo.Company is read while the type initializes, so the name and link branch
        /// is fixed for the life of the process.
        /// </summary>
        public static CalibratorType APC { get; } = new CalibratorType(101, 100,
                                                                        ACalProductInfo.Company == CompanyName.ConST ? LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_SELVENO811") : LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_ADT761"),
                                                                       "/Cal2;component/Images/iAPC.png",
                                                                       "Cal2.Device.Lorlavex.Lorlavex, Cal2.Device.Lorlavex",
                                                                       CalibratorCapabilities.ReceiveRecord | CalibratorCapabilities.SendDUT,
                                                                       ACalProductInfo.Company == CompanyName.ConST ? "https://www.brand-b.example/chanpin/811A.cshtml"
                                                                                                                            : "https://www.brand-a.example/product-detail.html/761-portable-automatic-pressure-calibrator/");

        public static CalibratorType APC2Gas { get; } = new CalibratorType(102, 100,
                                                                           ACalProductInfo.Company == CompanyName.ConST ? LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_SELVENO811A") : LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_ADT761A"),
                                                                           "/Cal2;component/Images/iAPC2.png",
                                                                           "Cal2.Device.P21.P21, Cal2.Device.P21",
                                                                           CalibratorCapabilities.ReceiveRecord | CalibratorCapabilities.SendDUT,
                                                                           ACalProductInfo.Company == CompanyName.ConST ? "https://www.brand-b.example/chanpin/811A.cshtml"
                                                                                                                            : "https://www.brand-a.example/product-detail.html/761A-portable-automatic-pressure-calibrator/");

        public static CalibratorType APC2Liquid { get; } = new CalibratorType(103, 100,
                                                                               ACalProductInfo.Company == CompanyName.ConST ? LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_SELVENO811A_LIQUID") : LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_ADT762"),
                                                                              "/Cal2;component/Images/iAPC2_L.png",
                                                                              "Cal2.Device.P23.P23, Cal2.Device.P23",
                                                                              CalibratorCapabilities.ReceiveRecord | CalibratorCapabilities.SendDUT,
                                                                              ACalProductInfo.Company == CompanyName.ConST ? "https://www.brand-b.example/chanpin/811A_2.cshtml"
                                                                                                                            : "https://www.brand-a.example/product-detail.html/762-hydraulic-pressure-portable-automatic-calibrator/");

        public static CalibratorType HPC { get; } = new CalibratorType(104, 100,
                                                                         ACalProductInfo.Company == CompanyName.ConST ? LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_SELVENO810") : LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_ADT760"),
                                                                        "/Cal2;component/Images/iHPC.png",
                                                                        "Cal2.Device.P06810.P06810, Cal2.Device.P06810",
                                                                        CalibratorCapabilities.ReceiveRecord | CalibratorCapabilities.SendDUT,
                                                                         ACalProductInfo.Company == CompanyName.ConST ? "https://www.brand-b.example/chanpin/810.cshtml"
                                                                                                                            : "https://www.brand-a.example/product-detail.html/760-automatic-handheld-pressure-calibrator/");

        /// <summary>
        /// HPC_A and HPC_A_E share AssemblyEntry, logo and detail link; only ID (105 vs 106) and
        /// TypeName tell them apart.
        /// </summary>
        public static CalibratorType HPC_A { get; } = new CalibratorType(105, 100,
                                                                          ACalProductInfo.Company == CompanyName.ConST ? LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_CONST810A") : LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_ADT760A"),
                                                                         "/Cal2;component/Images/iHPC.png",
                                                                         "Cal2.Device.P27.P27A_Device, Cal2.Device.P27",
                                                                         CalibratorCapabilities.ReceiveRecord | CalibratorCapabilities.SendDUT,
                                                                         ACalProductInfo.Company == CompanyName.ConST ? "https://www.brand-b.example/chanpin/810A.cshtml"
                                                                                                                            : "https://www.brand-a.example/product-detail.html/760A-760S-automatic-handheld-pressure-calibrator/");
        public static CalibratorType HPC_A_E { get; } = new CalibratorType(106, 100,
                                                                            ACalProductInfo.Company == CompanyName.ConST ? LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_CONST810A_E") : LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_ADT760S"),
                                                                           "/Cal2;component/Images/iHPC.png",
                                                                           "Cal2.Device.P27.P27A_Device, Cal2.Device.P27",
                                                                           CalibratorCapabilities.ReceiveRecord | CalibratorCapabilities.SendDUT,
                                                                           ACalProductInfo.Company == CompanyName.ConST ? "https://www.brand-b.example/chanpin/810A.cshtml"
                                                                                                                            : "https://www.brand-a.example/product-detail.html/760A-760S-automatic-handheld-pressure-calibrator/");

        /// <summary>
        /// Carries all five flags shown in this file, as do UTC, RTC and PCB; only TAU in the
        /// temperature group has a reduced set.
        /// </summary>
        public static CalibratorType ATC { get; } = new CalibratorType(201, 200,
                                                                          ACalProductInfo.Company == CompanyName.ConST ? LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_CONST660") : LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_ADT875"),
                                                                        "/Cal2;component/Images/iATC.png",
                                                                        "Cal2.Device.T01.ConST660, Cal2.Device.T01",
                                                                        CalibratorCapabilities.ReceiveRecord | CalibratorCapabilities.ReceiveReference | CalibratorCapabilities.SendDUT | CalibratorCapabilities.SendReference | CalibratorCapabilities.SendTestTask,
                                                                        ACalProductInfo.Company == CompanyName.ConST ? "https://www.brand-b.example/chanpin/660.cshtml"
                                                                                                                            : "https://www.brand-a.example/product-detail.html/875-dry-well-temperature-calibrator/");

        /// <summary>
        /// UTC and RTC share a logo and the same assembly but name different types in their
        /// AssemblyEntry, and their IDs are 202 and 203.
        /// </summary>
        public static CalibratorType UTC { get; } = new CalibratorType(202, 200,
                                                                            ACalProductInfo.Company == CompanyName.ConST ? LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_CONST6701210") : LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_TELVERIA8751210PC"),
                                                                        "/Cal2;component/Images/iATCU.png",
                                                                        "Cal2.Device.T01_U.ATCU, Cal2.Device.T01_U",
                                                                        CalibratorCapabilities.ReceiveRecord | CalibratorCapabilities.ReceiveReference | CalibratorCapabilities.SendDUT | CalibratorCapabilities.SendReference | CalibratorCapabilities.SendTestTask,
                                                                        ACalProductInfo.Company == CompanyName.ConST ? "https://www.brand-b.example/chanpin/660_1210.cshtml"
                                                                                                                    : "https://www.brand-a.example/product-detail.html/875-dry-well-ultra-high-temperature-calibrator/");
        public static CalibratorType RTC { get; } = new CalibratorType(203, 200,
                                                                         ACalProductInfo.Company == CompanyName.ConST ? LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_CONST670") : LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_TELVERIA875PC"),
                                                                        "/Cal2;component/Images/iATCU.png",
                                                                        "Cal2.Device.T01_U.ATCR, Cal2.Device.T01_U",
                                                                        CalibratorCapabilities.ReceiveRecord | CalibratorCapabilities.ReceiveReference | CalibratorCapabilities.SendDUT | CalibratorCapabilities.SendReference | CalibratorCapabilities.SendTestTask,
                                                                        ACalProductInfo.Company == CompanyName.ConST ? "https://www.brand-b.example/chanpin/670.cshtml"
                                                                                                                    : "https://www.brand-a.example/product-detail.html/878-dry-well-temperature-calibrator/");

        public static CalibratorType PCB { get; } = new CalibratorType(204, 200,
                                                                        ACalProductInfo.Company == CompanyName.ConST ? LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_CONST650") : LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_ADT835PC"),
                                                                       "/Cal2;component/Images/iPCB.png",
                                                                       "Cal2.Device.T05.ConST650, Cal2.Device.T05",
                                                                       CalibratorCapabilities.ReceiveRecord | CalibratorCapabilities.ReceiveReference | CalibratorCapabilities.SendDUT | CalibratorCapabilities.SendReference | CalibratorCapabilities.SendTestTask,
                                                                       ACalProductInfo.Company == CompanyName.ConST ? "https://www.brand-b.example/chanpin/650.cshtml"
                                                                                                                   : "https://www.brand-a.example/product-detail.html/835-portable-calibration-bath/");

        /// <summary>
        /// Has only ReceiveRecord and SendReference, so
        /// HasCapabilities(CalibratorCapabilities.SendDUT) is false for it, unlike every other
        /// catalogue entry except Unknow.
        /// </summary>
        public static CalibratorType TAU { get; } = new CalibratorType(205, 200,
                                                                         ACalProductInfo.Company == CompanyName.ConST ? LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_CONST685") : LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_TELVERIAT02"),
                                                                        "/Cal2;component/Images/iTAU.png",
                                                                        "Cal2.Device.SOLTAFEN.SOLTAFEN685, Cal2.Device.SOLTAFEN",
                                                                        CalibratorCapabilities.ReceiveRecord | CalibratorCapabilities.SendReference,
                                                                        ACalProductInfo.Company == CompanyName.ConST ? "https://www.brand-b.example/chanpin/685.cshtml"
                                                                                                                   : "https://www.brand-a.example/product-detail.html/286-multifunction-reference-thermometer-readout/");

        /// <summary>
        /// DPC2 and DPC point to the same detail link on both company branches, while their IDs,
        /// names, logos and assembly entries differ.
        /// </summary>
        public static CalibratorType DPC2 { get; } = new CalibratorType(301, 300,
                                                                          ACalProductInfo.Company == CompanyName.ConST ? LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_SELVENO32X") : LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_ADT32X"),
                                                                        "/Cal2;component/Images/iDPC2.png",
                                                                        "Cal2.Device.P15.DPC2Device, Cal2.Device.P15",
                                                                        CalibratorCapabilities.ReceiveRecord | CalibratorCapabilities.SendDUT,
                                                                        ACalProductInfo.Company == CompanyName.ConST ? "https://www.brand-b.example/chanpin/326.cshtml"
                                                                                                                   : "https://www.brand-a.example/product-detail.html/227-documenting-multifunction-documenting-process-calibrator/");

        public static CalibratorType DPC2_EX { get; } = new CalibratorType(302, 300,
                                                                          ACalProductInfo.Company == CompanyName.ConST ? LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_SELVENO32XEX") : LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_ADT32XEX"),
                                                                        "/Cal2;component/Images/iDPCEX.png",
                                                                        "Cal2.Device.P15EX.P15EX_Documentor, Cal2.Device.P15EX",
                                                                        CalibratorCapabilities.ReceiveRecord | CalibratorCapabilities.SendDUT,
                                                                        ACalProductInfo.Company == CompanyName.ConST ? "https://www.brand-b.example/chanpin/326Ex.cshtml"
                                                                                                                   : "https://www.brand-a.example/product-detail.html/227-documenting-multifunction-documenting-process-calibrator/");

        public static CalibratorType DPC { get; } = new CalibratorType(303, 300, 
                                                                        ACalProductInfo.Company == CompanyName.ConST ? LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_SELVENO31XA") : LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_ADT22X"),
                                                                       "/Cal2;component/Images/iDPC.png",
                                                                       "Cal2.Device.FenvaRex.FenvaRex, Cal2.Device.FenvaRex",
                                                                       CalibratorCapabilities.ReceiveRecord | CalibratorCapabilities.SendDUT,
                                                                       ACalProductInfo.Company == CompanyName.ConST ? "https://www.brand-b.example/chanpin/326.cshtml"
                                                                                                                   : "https://www.brand-a.example/product-detail.html/227-documenting-multifunction-documenting-process-calibrator/");

        /// <summary>
        /// Filled once in the static constructor and never exposed directly; every public getter
        /// copies them, so callers cannot add to or remove from the shared catalogue.
        /// </summary>
        private static readonly List<CalibratorType> _allTypes;
        private static readonly List<CalibratorType> _pressureTypes;
        private static readonly List<CalibratorType> _temperatureTypes;
        private static readonly List<CalibratorType> _processTypes;

        /// <summary>
        /// C# runs static property initializers, in textual order, before the static constructor
        /// body, so APC through DPC already hold their values when they are copied into the list
        /// here.
        /// </summary>
        static CalibratorType()
        {
            // The order of this list sets the order of every getter's result and the search order
            // of Parse; it has 14 entries and excludes Unknow.
            _allTypes = new List<CalibratorType>()
            {
                APC, APC2Gas, APC2Liquid, HPC, HPC_A,HPC_A_E,
                ATC,UTC,RTC,PCB,TAU,
                DPC2,DPC2_EX,DPC
            };

            _pressureTypes = new List<CalibratorType>(); ;
            _temperatureTypes = new List<CalibratorType>();
            _processTypes = new List<CalibratorType>();

            // Each type goes to at most one group list: APC, APC2Gas, APC2Liquid, HPC, HPC_A and
            // HPC_A_E give 6 pressure types, ATC, UTC, RTC, PCB and TAU give 5 temperature types,
            // and DPC2, DPC2_EX and DPC give 3 process types.
            foreach (CalibratorType type in _allTypes)
            {
                if (type.ClassID == 100)
                    _pressureTypes.Add(type);
                else if (type.ClassID == 200)
                    _temperatureTypes.Add(type);
                else if (type.ClassID == 300)
                    _processTypes.Add(type);
            }
        }
        #endregion

        /// <summary>
        /// Chaining to this() first zeroes every field; before C# 11 a struct constructor must have
        /// all fields assigned before it may call the auto-property setters below.
        /// </summary>
        private CalibratorType(int id, int classID, String typeName, String logoPath, String assemblyEntry, CalibratorCapabilities calibratorCapabilities, String detailUrl)
            : this()
        {
            this.ID = id;
            this.ClassID = classID;
            this.TypeName = typeName;
            this.LogoPath = logoPath;
            this.AssemblyEntry = assemblyEntry;
            this.Capabilities = calibratorCapabilities;
            this.DetailUrl = detailUrl;
        }

        /// <summary>
        /// Returns true only when every requested flag is present. Asking ATC for ReceiveRecord |
        /// SendTestTask gives true, while asking APC for the same pair gives false because APC
        /// lacks SendTestTask. A request of no flags (0) is always true.
        /// </summary>
        public bool HasCapabilities(CalibratorCapabilities requiredCaps)
        {
            return (Capabilities & requiredCaps) == requiredCaps;
        }

        /// <summary>
        /// 获取全部 类型
        /// </summary>
        public static List<CalibratorType> GetAllTypes()
        {
            // A new list on each call holding copies of the 14 struct values, so changing the list
            // or a struct taken from it leaves the catalogue untouched.
            return new List<CalibratorType>(_allTypes);
        }

        /// <summary>
        /// 获取压力 类型
        /// </summary>
        public static List<CalibratorType> GetPressureCalibratorTypes()
        {
            // Copy of the 6 entries with ClassID 100.
            return new List<CalibratorType>(_pressureTypes);
        }

        /// <summary>
        /// 获取温度 类型
        /// </summary>
        public static List<CalibratorType> GetTemperatureCalibratorTypes()
        {
            // Copy of the 5 entries with ClassID 200.
            return new List<CalibratorType>(_temperatureTypes);
        }

        /// <summary>
        /// 获取过程类型
        /// </summary>
        public static List<CalibratorType> GetProcessCalibratorTypes()
        {
            // Copy of the 3 entries with ClassID 300.
            return new List<CalibratorType>(_processTypes);
        }

        /// <summary>
        /// 判断是否是未知类型
        /// </summary>
        public bool IsUnknown()
        {
            // Compares IDs only, so it is also true for default(CalibratorType) and for whatever
            // Parse returns for an unmatched ID, since both have ID 0.
            return this.ID == Unknow.ID;
        }

        public override String ToString()
        {
            // A default value has a null TypeName, so this returns null for it, while Unknow
            // returns an empty string.
            return TypeName;
        }

        /// <summary>
        /// Only ID is compared, so Unknow == new CalibratorType() is true even though their
        /// LogoPath values differ.
        /// </summary>
        public static bool operator ==(CalibratorType p1, CalibratorType p2)
        {
            return p1.ID == p2.ID;
        }

        public static bool operator !=(CalibratorType p1, CalibratorType p2)
        {
            return !(p1.ID == p2.ID);
        }

        /// <summary>
        /// Returns false for null or any object that is not a boxed CalibratorType; otherwise it
        /// compares IDs as the operators do.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj is CalibratorType)
            {
                CalibratorType temp = (CalibratorType)obj;
                return ID == temp.ID;
            }

            return false;
        }

        /// <summary>
        /// The typed overload from IEquatable avoids boxing and follows the same ID-only rule.
        /// </summary>
        public bool Equals(CalibratorType other)
        {
            return ID == other.ID;
        }

        public override int GetHashCode()
        {
            // Using ID as the hash keeps hashing consistent with Equals, so dictionaries and hash
            // sets key these values by ID.
            return ID;
        }
        /// <summary>
        /// 转换整数
        /// </summary>
        public static CalibratorType Parse(int id)
        {
            // Returns the Unknow instance itself for 0, keeping its empty strings and
            // question-mark logo rather than the nulls of a default value.
            if (id == Unknow.ID)
                return Unknow;

            // A linear scan of the 14 catalogue entries in list order; Parse(203) stops at RTC.
            for (int i = 0; i < _allTypes.Count; i++)
            {
                if (_allTypes[i].ID == id)
                    return _allTypes[i];
            }
            // For an ID not in the catalogue, such as 999, this yields a default value with ID 0,
            // null strings and no capability flags. It therefore equals Unknow and IsUnknown
            // returns true, but it does not carry Unknow's logo.
            return new CalibratorType();
        }
    }
}
