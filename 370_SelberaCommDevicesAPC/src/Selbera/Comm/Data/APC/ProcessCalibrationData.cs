using System;
using System.Collections.Generic;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC.ChildData;
using Selbera.Comm.Data.Common;
using PressureType = Selbera.Comm.Data.Common.PressureType;

namespace Selbera.Comm.Data.APC
{
    /// <summary>
    /// The readings of one test point in one cycle of a pressure gauge task. A reading of -255 means
    /// none was taken.
    /// </summary>
    public class ProcessCalibrationData
    {
        /// <summary>
        /// Gets or sets the reading of the instrument going up.
        /// </summary>
        public float ReadingValueUp { get; set; }

        /// <summary>
        /// Gets or sets the reading of the instrument going down.
        /// </summary>
        public float ReadingValueDown { get; set; }

        /// <summary>
        /// Gets or sets the reading going up before the gauge was tapped.
        /// </summary>
        public float ReadingValueNoTappedUp { get; set; }

        /// <summary>
        /// Gets or sets the reading going down before the gauge was tapped.
        /// </summary>
        public float ReadingValueNoTappedDown { get; set; }

        /// <summary>
        /// Gets or sets the standard value going up.
        /// </summary>
        public float StandardValueUp { get; set; }

        /// <summary>
        /// Gets or sets the standard value going down.
        /// </summary>
        public float StandardValueDown { get; set; }

        /// <summary>
        /// How the points of a task were run, by the codes of <see cref="TaskProcessMode"/>.
        /// </summary>
        public enum ProcessCalibrationDataMethod
        {
            /// <summary>
            /// One direction only.
            /// </summary>
            OneWay = TaskProcessMode.OneWay,

            /// <summary>
            /// Up and down; the two directions kept apart.
            /// </summary>
            RoundTrip = TaskProcessMode.RoundTrip,

            /// <summary>
            /// Up and down through the same points.
            /// </summary>
            Symmetric = TaskProcessMode.Symmetric,
        }

        /// <summary>
        /// The names another import screen gives the process mode codes.
        /// </summary>
        public static class ProcessMode
        {
            /// <summary>
            /// Up and down; the two directions kept apart.
            /// </summary>
            public const int RoundTrip = TaskProcessMode.RoundTrip;

            /// <summary>
            /// Up and down through the same points.
            /// </summary>
            public const int Symmetrical = TaskProcessMode.Symmetric;
        }
    }
}
