namespace Selbera.ACal.Dto.References.Properties.Temperatures
{
    /// <summary>
    /// Nominal graduation of a standard platinum resistance thermometer.
    /// </summary>
    public enum SPRTGraduationTypeProperty
    {
        Pt25,
        Pt100
    }
}
