using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The codes of the trip direction of a pressure switch in a task
    /// (<see cref="Selbera.Comm.Data.APC.Task.TripType"/>): high 0; low 1 (the codes the import screen notes).
    /// </summary>
    public static class PressureSwitchTripType
    {
        /// <summary>
        /// The switch trips on rising pressure.
        /// </summary>
        public const int High = 0;

        /// <summary>
        /// The switch trips on falling pressure.
        /// </summary>
        public const int Low = 1;

        /// <summary>
        /// Same as <see cref="High"/>.
        /// </summary>
        public const int RaiseDrop = High;

        /// <summary>
        /// Same as <see cref="High"/>.
        /// </summary>
        public const int Decreasing = High;
    }
}
