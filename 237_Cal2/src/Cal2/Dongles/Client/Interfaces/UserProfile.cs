using System;
using System.Runtime.InteropServices;

namespace Cal2.Dongles.Client.Interfaces
{
    /// <summary>
    /// The user profile kept beside the licence (a fixed block of at most 1024 bytes): the
    /// hardware of the computer it was activated on.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct UserProfile
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        private string _MacAddressInfo;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        private string _MainHarddiskInfo;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        private string _CPUInfo;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        private string _MainboardInfo;

        [MarshalAs(UnmanagedType.I1)]
        private bool _IsBindingComputer;

        private int _ChangePCCount;

        /// <summary>
        /// Whether the activation is bound to the computer described by the four hardware fields.
        /// </summary>
        public bool IsBindingComputer
        {
            get { return _IsBindingComputer; }
            set { _IsBindingComputer = value; }
        }

        /// <summary>
        /// How many times the activation moved to another computer.
        /// </summary>
        public int ChangePCCount
        {
            get { return _ChangePCCount; }
            set { _ChangePCCount = value; }
        }

        /// <summary>
        /// True for a profile that names no computer.
        /// </summary>
        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(_MacAddressInfo) && string.IsNullOrEmpty(_MainHarddiskInfo)
                && string.IsNullOrEmpty(_CPUInfo) && string.IsNullOrEmpty(_MainboardInfo);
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
    }
}
