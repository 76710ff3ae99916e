using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The names one import screen gives the process mode codes of <see cref="Selbera.Comm.Data.APC.TaskProcessMode"/>.
    /// </summary>
    public static class TaskProcessMode
    {
        /// <summary>
        /// Up and down through the same points; each pair read as one point.
        /// </summary>
        public const int Symmetric = Selbera.Comm.Data.APC.TaskProcessMode.Symmetric;

        /// <summary>
        /// One direction only.
        /// </summary>
        public const int OneWay = Selbera.Comm.Data.APC.TaskProcessMode.OneWay;

        /// <summary>
        /// Up and down; the two directions kept apart.
        /// </summary>
        public const int RoundTip = Selbera.Comm.Data.APC.TaskProcessMode.RoundTrip;
    }
}
