namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The commands that switch the temperature unit of the Fluke (Hart Scientific) baths and
    /// dry wells.
    /// </summary>
    public static class ModeUnitClass
    {
        /// <summary>Degrees Celsius.</summary>
        public const string C = "u=C";

        /// <summary>Degrees Fahrenheit.</summary>
        public const string F = "u=F";
    }
}
