using System;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Common.Data.DataEnumeration
{
    /// <summary>
    /// The codes of which tests of a task have been run (<see cref="Selbera.Comm.Data.APC.Task.Status"/>): as
    /// found 0; as left 1; both 2 (the codes the import screen notes). The import screens name them in
    /// several ways; each name below is the one a screen uses for the value it stands for.
    /// </summary>
    public static class TestDataType
    {
        /// <summary>
        /// Only the as-found test.
        /// </summary>
        public const int AsFound = 0;

        /// <summary>
        /// Only the as-left test.
        /// </summary>
        public const int AsLeft = 1;

        /// <summary>
        /// The as-found and the as-left test.
        /// </summary>
        public const int AsFoundAsLeft = 2;

        /// <summary>
        /// Same as <see cref="AsFound"/>.
        /// </summary>
        public const int ASFOUND = AsFound;

        /// <summary>
        /// Same as <see cref="AsFound"/>.
        /// </summary>
        public const int ASFound = AsFound;

        /// <summary>
        /// Same as <see cref="AsFound"/>.
        /// </summary>
        public const int AsFoundOnly = AsFound;

        /// <summary>
        /// Same as <see cref="AsFound"/>.
        /// </summary>
        public const int Calibration = AsFound;

        /// <summary>
        /// Same as <see cref="AsFound"/>.
        /// </summary>
        public const int AsFoundNormalAsLeftNormal = AsFound;

        /// <summary>
        /// Same as <see cref="AsLeft"/>.
        /// </summary>
        public const int ASLEFT = AsLeft;

        /// <summary>
        /// Same as <see cref="AsLeft"/>.
        /// </summary>
        public const int ASLeft = AsLeft;

        /// <summary>
        /// Same as <see cref="AsLeft"/>.
        /// </summary>
        public const int AsLeftBase = AsLeft;

        /// <summary>
        /// Same as <see cref="AsLeft"/>.
        /// </summary>
        public const int LeftAdjust = AsLeft;

        /// <summary>
        /// Same as <see cref="AsLeft"/>.
        /// </summary>
        public const int Asleft = AsLeft;

        /// <summary>
        /// Same as <see cref="AsFoundAsLeft"/>.
        /// </summary>
        public const int BOTH = AsFoundAsLeft;

        /// <summary>
        /// Same as <see cref="AsFoundAsLeft"/>.
        /// </summary>
        public const int ALL = AsFoundAsLeft;

        /// <summary>
        /// Same as <see cref="AsFoundAsLeft"/>.
        /// </summary>
        public const int Cal = AsFoundAsLeft;

        /// <summary>
        /// Same as <see cref="AsFoundAsLeft"/>.
        /// </summary>
        public const int AsLeftAndAsFound = AsFoundAsLeft;

        /// <summary>
        /// Same as <see cref="AsFoundAsLeft"/>.
        /// </summary>
        public const int ASFoundAndASLeft = AsFoundAsLeft;

        /// <summary>
        /// Same as <see cref="AsFoundAsLeft"/>.
        /// </summary>
        public const int AsFoundThenAsLeftNotCheckTolerance = AsFoundAsLeft;

        /// <summary>
        /// Same as <see cref="AsFoundAsLeft"/>.
        /// </summary>
        public const int LeftVerify = AsFoundAsLeft;

        /// <summary>
        /// Same as <see cref="AsFoundAsLeft"/>.
        /// </summary>
        public const int Adjusted = AsFoundAsLeft;

        /// <summary>
        /// Same as <see cref="AsFoundAsLeft"/> (the screen that uses this name keeps both data sets for it).
        /// </summary>
        public const int Asfound = AsFoundAsLeft;
    }
}
