namespace Cal2.DomainModel
{
    /// <summary>
    /// Instrument types, by name, as the platform adapters preset them.
    /// </summary>
    public enum DUTTypeID
    {
        DialPressureGauge = 100100,
    }
}
