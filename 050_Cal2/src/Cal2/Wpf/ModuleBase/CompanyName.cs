namespace Cal2.Wpf.ModuleBase
{
    /// <summary>
    /// Explicit values, so they must stay fixed wherever they are stored or compared.
    /// </summary>
    public enum CompanyName { ConST = 100, Telveria = 200 }
}
