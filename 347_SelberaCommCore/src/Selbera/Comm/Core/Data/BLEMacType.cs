namespace Selbera.Comm.Core.Data
{
    /// <summary>
    /// The kind of a Bluetooth LE device address, as the advertising device reports it.
    /// </summary>
    public enum BLEMacType
    {
        Public,
        Random,
    }
}
