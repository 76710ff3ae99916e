namespace Selbera.Comm.Data.Agilent3458A
{
    public enum CurrentAccuracy
    {
        Autorange = 0,

        /// <summary>
        /// Numbering continues implicitly from zero, so inserting a member shifts every later
        /// value.
        /// </summary>
        _dot1uA,
        _1uA,
        _10uA,
        _100uA,
        _1mA,
        _10mA,
        _100mA,
        _1A
    }
}
