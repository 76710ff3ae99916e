using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// What pressure calibration a gauge holds: the flags of its calibration state read and the
    /// number of user calibration points.
    /// </summary>
    [Serializable]
    public class PressureCalState
    {
        public PressureCalState(bool isLinear, bool isUCal, bool isConnected, bool isConCal, bool isTC, bool isLC, int calItemCount)
        {
            IsLinear = isLinear;
            IsUCal = isUCal;
            IsConnected = isConnected;
            IsConCal = isConCal;
            IsTC = isTC;
            IsLC = isLC;
            CalItemCount = calItemCount;
        }

        public bool IsLinear { get; private set; }

        /// <summary>Whether a user calibration is stored.</summary>
        public bool IsUCal { get; private set; }

        public bool IsConnected { get; private set; }

        public bool IsConCal { get; private set; }

        public bool IsTC { get; private set; }

        public bool IsLC { get; private set; }

        /// <summary>The number of user calibration points.</summary>
        public int CalItemCount { get; private set; }
    }
}
