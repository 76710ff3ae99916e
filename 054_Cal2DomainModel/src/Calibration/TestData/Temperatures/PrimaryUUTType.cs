namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// Primary UUT types the thermistor test data compares a UUT's sub-type ID with. The code base
    /// knows no sub-type ID for a thermistor thermometer, so THERMOMETER holds a value no sub-type
    /// has (-1): the coefficient fit that waits on it does not run until the real ID is known.
    /// </summary>
    public enum PrimaryUUTType
    {
        THERMOMETER = -1,
    }
}
