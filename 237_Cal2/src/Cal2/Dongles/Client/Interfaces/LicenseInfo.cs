using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Cal2.Dongles.Client.Interfaces
{
    /// <summary>
    /// The licence as stored in a dongle or an activation file (a fixed block, at most 1024
    /// bytes). An empty block is a licence for nothing: no edition, no module, no time limit.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct LicenseInfo
    {
        private int _SoftwareVersion;

        private int _IndustryVersion;

        /// <summary>
        /// One bit a module, indexed by the module type number.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        private byte[] _ModuleAuthorizations;

        [MarshalAs(UnmanagedType.I1)]
        private bool _BoolProperties1;

        private int _NumberOfDaysAvailable;

        [MarshalAs(UnmanagedType.I1)]
        private bool _IsBindingComputer;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        private string _MacAddressInfo;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        private string _MainHarddiskInfo;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        private string _CPUInfo;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        private string _MainboardInfo;

        [MarshalAs(UnmanagedType.I1)]
        private bool _BoolProperties2;

        [MarshalAs(UnmanagedType.I1)]
        private bool _BoolProperties3;

        [MarshalAs(UnmanagedType.I1)]
        private bool _IsTrailVersion;

        private int _IntProperties2;

        private int _IntProperties3;

        private int _IntProperties4;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        private string _LicenseNumber;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        private byte[] _LicensedTo;

        private int _IntProperties1;

        private int _FactoryLicensePoints;

        private LicenseType _LicenseType;

        private int _ProfileVersion;

        /// <summary>
        /// The first option flag of the licence.
        /// </summary>
        public bool BoolProperties1
        {
            get { return _BoolProperties1; }
            set { _BoolProperties1 = value; }
        }

        /// <summary>
        /// How many days the licence runs from its start; 0 means no time limit.
        /// </summary>
        public int NumberOfDaysAvailable
        {
            get { return _NumberOfDaysAvailable; }
            set { _NumberOfDaysAvailable = value; }
        }

        /// <summary>
        /// Whether the licence is bound to the computer described by the four hardware fields.
        /// </summary>
        public bool IsBindingComputer
        {
            get { return _IsBindingComputer; }
            set { _IsBindingComputer = value; }
        }

        public string MacAddressInfo
        {
            get { return _MacAddressInfo ?? string.Empty; }
            set { _MacAddressInfo = value; }
        }

        public string MainHarddiskInfo
        {
            get { return _MainHarddiskInfo ?? string.Empty; }
            set { _MainHarddiskInfo = value; }
        }

        public string CPUInfo
        {
            get { return _CPUInfo ?? string.Empty; }
            set { _CPUInfo = value; }
        }

        public string MainboardInfo
        {
            get { return _MainboardInfo ?? string.Empty; }
            set { _MainboardInfo = value; }
        }

        /// <summary>
        /// The second option flag of the licence.
        /// </summary>
        public bool BoolProperties2
        {
            get { return _BoolProperties2; }
            set { _BoolProperties2 = value; }
        }

        /// <summary>
        /// The third option flag of the licence.
        /// </summary>
        public bool BoolProperties3
        {
            get { return _BoolProperties3; }
            set { _BoolProperties3 = value; }
        }

        /// <summary>
        /// Whether the licence is for a trial version.
        /// </summary>
        public bool IsTrailVersion
        {
            get { return _IsTrailVersion; }
            set { _IsTrailVersion = value; }
        }

        /// <summary>
        /// The first number option of the licence (read by its callers as how many times the
        /// activation may move to another computer).
        /// </summary>
        public int IntProperties1
        {
            get { return _IntProperties1; }
            set { _IntProperties1 = value; }
        }

        /// <summary>
        /// The number of parallel sessions the licence grants (-1 and 0 are read by the callers
        /// as special values).
        /// </summary>
        public int FactoryLicensePoints
        {
            get { return _FactoryLicensePoints; }
            set { _FactoryLicensePoints = value; }
        }

        /// <summary>
        /// What the licence was issued as (a dongle, a licence file).
        /// </summary>
        public LicenseType LicenseType
        {
            get { return _LicenseType; }
            set { _LicenseType = value; }
        }

        /// <summary>
        /// The layout version of the licence block.
        /// </summary>
        public int ProfileVersion
        {
            get { return _ProfileVersion; }
            set { _ProfileVersion = value; }
        }

        /// <summary>
        /// The second number option of the licence.
        /// </summary>
        public int IntProperties2
        {
            get { return _IntProperties2; }
            set { _IntProperties2 = value; }
        }

        /// <summary>
        /// The third number option of the licence (read by its callers as an edition number).
        /// </summary>
        public int IntProperties3
        {
            get { return _IntProperties3; }
            set { _IntProperties3 = value; }
        }

        /// <summary>
        /// The fourth number option of the licence.
        /// </summary>
        public int IntProperties4
        {
            get { return _IntProperties4; }
            set { _IntProperties4 = value; }
        }

        /// <summary>
        /// The licence number.
        /// </summary>
        public string LicenseNumber
        {
            get { return _LicenseNumber ?? string.Empty; }
            set { _LicenseNumber = value; }
        }

        /// <summary>
        /// Whom the licence is for, as UTF-8 bytes padded with zeros; null when never set.
        /// </summary>
        public byte[] LicensedTo
        {
            get { return _LicensedTo; }
            set { _LicensedTo = value; }
        }

        /// <summary>
        /// The licensee bytes (an empty array when none).
        /// </summary>
        public byte[] GetLicenseTo()
        {
            return _LicensedTo ?? new byte[0];
        }

        /// <summary>
        /// True for a licence for nothing: no edition, no module, no number, no time limit.
        /// </summary>
        public bool IsEmpty()
        {
            return _SoftwareVersion == 0
                && (_ModuleAuthorizations == null || Array.TrueForAll(_ModuleAuthorizations, b => b == 0))
                && string.IsNullOrEmpty(_LicenseNumber)
                && _NumberOfDaysAvailable == 0;
        }

        /// <summary>
        /// Marks the module with this type number as granted, on a licence that was read (an empty
        /// licence grants nothing, so it stays empty).
        /// </summary>
        public void EnabledAllModuleAuthurization(byte moduleType)
        {
            if (IsEmpty())
            {
                return;
            }
            if (_ModuleAuthorizations == null)
            {
                _ModuleAuthorizations = new byte[32];
            }
            if (moduleType / 8 < _ModuleAuthorizations.Length)
            {
                _ModuleAuthorizations[moduleType / 8] |= (byte)(1 << (moduleType % 8));
            }
        }

        /// <summary>
        /// Whether the subsystem is granted and the software runs as the given edition.
        /// </summary>
        public bool CheckSubSystemVersion(WelteNixwareVersion softwareVersion, LicenseModuleType subSystem, WelteNixwareVersion version)
        {
            return softwareVersion == version && GetModuleAuthurizationValue((byte)subSystem);
        }

        /// <summary>
        /// Whether the software runs as the given edition.
        /// </summary>
        public bool IsContainSoftwareVersion(WelteNixwareVersion softwareVersion, WelteNixwareVersion version)
        {
            return softwareVersion == version;
        }

        /// <summary>
        /// Makes this a trial licence for the installer's edition and industry line, running
        /// the installer's trial days and granting only the given modules that are marked true.
        /// </summary>
        public void CreateTrialLicense(ACalInstallerParameter parameter, Dictionary<LicenseModuleType, bool> modules)
        {
            _SoftwareVersion = (int)parameter.SoftVersion;
            _IndustryVersion = (int)parameter.IndustryVersion;
            _IsTrailVersion = true;
            _NumberOfDaysAvailable = parameter.TRIAL_MAX_DAYS;
            _ModuleAuthorizations = new byte[32];
            foreach (var module in modules.Where(m => m.Value))
            {
                var moduleType = (byte)module.Key;
                _ModuleAuthorizations[moduleType / 8] |= (byte)(1 << (moduleType % 8));
            }
        }

        /// <summary>
        /// Makes this the local trial licence of the network edition that the dongle service
        /// creates when the dongle holds none: the trial rule's days, no module granted and no
        /// session points.
        /// </summary>
        public void CreateACalNetworkTrailLicense()
        {
            _SoftwareVersion = (int)WelteNixwareVersion.ACalNetwork;
            _IsTrailVersion = true;
            _NumberOfDaysAvailable = new ACalInstallerParameter().TRIAL_MAX_DAYS;
        }

        /// <summary>
        /// Whether this is a sales demo licence (the second number option is 10, as
        /// ACalProductInfo.IsSalesDemoVersion reads it).
        /// </summary>
        public bool IsDemoLicense()
        {
            return _IntProperties2 == 10;
        }

        /// <summary>
        /// The subsystems a licence can grant: the module types that carry a SubSystemLicense
        /// attribute, each with its module type number as SubSystemId.
        /// </summary>
        public List<SubSystemLicenseAttribute> GetSubSystemInfo()
        {
            var result = new List<SubSystemLicenseAttribute>();
            foreach (var field in typeof(LicenseModuleType).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                var attribute = field.GetCustomAttributes(typeof(SubSystemLicenseAttribute), false).OfType<SubSystemLicenseAttribute>().FirstOrDefault();
                if (attribute != null && result.All(r => r.Index != attribute.Index))
                {
                    result.Add(new SubSystemLicenseAttribute(attribute.Index, attribute.Name, (byte)field.GetValue(null)));
                }
            }
            return result;
        }

        /// <summary>
        /// The edition a subsystem runs as: the licence keeps one edition for all, so the
        /// software's own.
        /// </summary>
        public WelteNixwareVersion GetSubSystemSoftVersion(WelteNixwareVersion softwareVersion, int subSystemId)
        {
            return softwareVersion;
        }

        /// <summary>
        /// The subsystem with this id (its index and name), or null when none has it.
        /// </summary>
        public SubSystemLicenseAttribute GetSubSystemVersionFunctionIndex(int subSystemId)
        {
            return GetSubSystemInfo().FirstOrDefault(s => s.SubSystemId == subSystemId);
        }

        public WelteNixwareVersion GetSoftwareVersion()
        {
            return (WelteNixwareVersion)_SoftwareVersion;
        }

        public ACalIndustryVersion GetIndustryVersion()
        {
            return (ACalIndustryVersion)_IndustryVersion;
        }

        /// <summary>
        /// Whether the licence grants the module with this type number.
        /// </summary>
        public bool GetModuleAuthurizationValue(byte moduleType)
        {
            if (_ModuleAuthorizations == null || moduleType / 8 >= _ModuleAuthorizations.Length)
            {
                return false;
            }
            return (_ModuleAuthorizations[moduleType / 8] & (1 << (moduleType % 8))) != 0;
        }

        /// <summary>
        /// Whether the licence runs out (it has a number of days).
        /// </summary>
        public bool IsDeadLine()
        {
            return _NumberOfDaysAvailable > 0;
        }

        /// <summary>
        /// The day the licence runs out when it starts on the given day.
        /// </summary>
        public DateTime GetExpirationDate(DateTime startDate)
        {
            return startDate.Date.AddDays(_NumberOfDaysAvailable);
        }
    }
}
