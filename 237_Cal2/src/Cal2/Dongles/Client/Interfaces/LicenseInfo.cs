using System;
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
