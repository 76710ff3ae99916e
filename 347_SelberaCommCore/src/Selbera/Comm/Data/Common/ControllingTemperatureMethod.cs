using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Which sensor a temperature controller controls on.
    /// </summary>
    [Serializable]
    public enum ControllingTemperatureMethod
    {
        /// <summary>The internal control sensor.</summary>
        Internal,
        /// <summary>An external reference sensor.</summary>
        External,
        /// <summary>Fuzzy control.</summary>
        FuzzyControl,
        /// <summary>Adaptive control over two blocks.</summary>
        DualBlockAdaptive,
    }
}
