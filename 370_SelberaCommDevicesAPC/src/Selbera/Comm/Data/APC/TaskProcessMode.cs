using System;
using System.Collections.Generic;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC.ChildData;
using Selbera.Comm.Data.Common;
using PressureType = Selbera.Comm.Data.Common.PressureType;

namespace Selbera.Comm.Data.APC
{
    /// <summary>
    /// The codes of how the points of a task were run (<see cref="Task.AsFoundProcessMode"/>): one way 0;
    /// round trip 1; symmetric 2 (the codes the import screens switch on). The import screens name the
    /// modes in several ways; each name below is the one a screen uses for the mode it stands for.
    /// </summary>
    public static class TaskProcessMode
    {
        /// <summary>
        /// One direction only.
        /// </summary>
        public const int OneWay = 0;

        /// <summary>
        /// Up and down; the two directions kept apart.
        /// </summary>
        public const int RoundTrip = 1;

        /// <summary>
        /// Up and down through the same points; each pair read as one point.
        /// </summary>
        public const int Symmetric = 2;

        /// <summary>
        /// Same as <see cref="Symmetric"/>.
        /// </summary>
        public const int IntervalTolerance = Symmetric;

        /// <summary>
        /// Same as <see cref="Symmetric"/>.
        /// </summary>
        public const int UpDown = Symmetric;

        /// <summary>
        /// Same as <see cref="Symmetric"/>.
        /// </summary>
        public const int Asc = Symmetric;

        /// <summary>
        /// Same as <see cref="Symmetric"/>.
        /// </summary>
        public const int Detail = Symmetric;

        /// <summary>
        /// Same as <see cref="Symmetric"/>.
        /// </summary>
        public const int FromHighToLowToHigh = Symmetric;

        /// <summary>
        /// Same as <see cref="Symmetric"/>.
        /// </summary>
        public const int LoopProcess = Symmetric;

        /// <summary>
        /// Same as <see cref="Symmetric"/>.
        /// </summary>
        public const int Setpoint = Symmetric;

        /// <summary>
        /// Same as <see cref="Symmetric"/>.
        /// </summary>
        public const int AllWay = Symmetric;

        /// <summary>
        /// Same as <see cref="Symmetric"/>.
        /// </summary>
        public const int Round = Symmetric;

        /// <summary>
        /// Same as <see cref="Symmetric"/>.
        /// </summary>
        public const int TaskMode022302 = Symmetric;

        /// <summary>
        /// Same as <see cref="Symmetric"/>.
        /// </summary>
        public const int normal_PR_UL = Symmetric;

        /// <summary>
        /// Same as <see cref="Symmetric"/>.
        /// </summary>
        public const int IncreasingAndDecreasing = Symmetric;

        /// <summary>
        /// Same as <see cref="Symmetric"/>.
        /// </summary>
        public const int BIDIRECTIONAL = Symmetric;

        /// <summary>
        /// Same as <see cref="Symmetric"/>.
        /// </summary>
        public const int Semi_auto = Symmetric;

        /// <summary>
        /// Same as <see cref="Symmetric"/>.
        /// </summary>
        public const int CUSTOM = Symmetric;

        /// <summary>
        /// Same as <see cref="RoundTrip"/>.
        /// </summary>
        public const int InterpolationCompute = RoundTrip;

        /// <summary>
        /// Same as <see cref="RoundTrip"/>.
        /// </summary>
        public const int Down = RoundTrip;

        /// <summary>
        /// Same as <see cref="RoundTrip"/>.
        /// </summary>
        public const int Single = RoundTrip;

        /// <summary>
        /// Same as <see cref="RoundTrip"/>.
        /// </summary>
        public const int Middle = RoundTrip;

        /// <summary>
        /// Same as <see cref="RoundTrip"/>.
        /// </summary>
        public const int FromLowToHighToLow = RoundTrip;

        /// <summary>
        /// Same as <see cref="RoundTrip"/>.
        /// </summary>
        public const int OneWayProcess = RoundTrip;

        /// <summary>
        /// Same as <see cref="RoundTrip"/>.
        /// </summary>
        public const int Pressures = RoundTrip;

        /// <summary>
        /// Same as <see cref="RoundTrip"/>.
        /// </summary>
        public const int AscWay = RoundTrip;

        /// <summary>
        /// Same as <see cref="RoundTrip"/>.
        /// </summary>
        public const int Up = RoundTrip;

        /// <summary>
        /// Same as <see cref="RoundTrip"/>.
        /// </summary>
        public const int TaskMode022303 = RoundTrip;

        /// <summary>
        /// Same as <see cref="RoundTrip"/>.
        /// </summary>
        public const int normal_UL = RoundTrip;

        /// <summary>
        /// Same as <see cref="RoundTrip"/>.
        /// </summary>
        public const int Decreasing = RoundTrip;

        /// <summary>
        /// Same as <see cref="RoundTrip"/>.
        /// </summary>
        public const int RISE_FALL = RoundTrip;

        /// <summary>
        /// Same as <see cref="RoundTrip"/>.
        /// </summary>
        public const int Auto = RoundTrip;

        /// <summary>
        /// Same as <see cref="RoundTrip"/>.
        /// </summary>
        public const int QUICK = RoundTrip;
    }
}
