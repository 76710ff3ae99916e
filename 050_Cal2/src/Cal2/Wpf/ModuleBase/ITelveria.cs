namespace Cal2.Wpf.ModuleBase
{
    /// <summary>
    /// Marks a class whose behaviour has a Telveria-specific form (e.g. an export that also writes
    /// the result rows for Telveria products).
    /// </summary>
    public interface ITelveria
    {
    }
}
