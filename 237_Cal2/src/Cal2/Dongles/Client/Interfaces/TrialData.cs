using System;
using System.Runtime.InteropServices;

namespace Cal2.Dongles.Client.Interfaces
{
    /// <summary>
    /// The trial period of the system as stored in the trial file (a fixed block of 128 bytes);
    /// the dates are kept as OLE automation dates.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TrialData
    {
        private double _TrialStartDate;

        private double _TrialEndDate;

        private double _TrialUpdateDate;

        public DateTime TrialStartDate
        {
            get { return DateTime.FromOADate(_TrialStartDate); }
            set { _TrialStartDate = value.ToOADate(); }
        }

        public DateTime TrialEndDate
        {
            get { return DateTime.FromOADate(_TrialEndDate); }
            set { _TrialEndDate = value.ToOADate(); }
        }

        /// <summary>
        /// The last time the trial was checked.
        /// </summary>
        public DateTime TrialUpdateDate
        {
            get { return DateTime.FromOADate(_TrialUpdateDate); }
            set { _TrialUpdateDate = value.ToOADate(); }
        }

        /// <summary>
        /// Any date before 1 January 1900 counts as unset, as in ModuleTrialData.
        /// </summary>
        public bool IsEmpty()
        {
            DateTime unset = new DateTime(1900, 1, 1);
            return TrialStartDate < unset || TrialUpdateDate < unset || TrialEndDate < unset;
        }
    }
}
