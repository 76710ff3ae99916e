namespace Cal2.DomainModel
{
    /// <summary>
    /// Instrument classes, by name, as the platform adapters preset them.
    /// </summary>
    public enum DUTClassID
    {
        压力 = 100,
    }
}
