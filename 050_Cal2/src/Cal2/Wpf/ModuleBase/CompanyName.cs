namespace Cal2.Wpf.ModuleBase
{
    /// <summary>
    /// Explicit values, so they must stay fixed wherever they are stored or compared.
    /// </summary>
    public enum CompanyName { ConST = 100, Telveria = 200,
        /// <summary>Same as <see cref="ConST"/>.</summary>
        SELVENO = ConST,
        /// <summary>Same as <see cref="ConST"/>.</summary>
        Const = ConST,
        /// <summary>A company the callers name; the next free value in the steps of 100.</summary>
        DALREREX = 300,
        /// <summary>A company the callers name; the next free value in the steps of 100.</summary>
        Lorrara = 400,
        /// <summary>A company the callers name; the next free value in the steps of 100.</summary>
        NORTADEX = 500,
        /// <summary>A company the callers name; the next free value in the steps of 100.</summary>
        OIML = 600,
        /// <summary>A company the callers name; the next free value in the steps of 100.</summary>
        RALDAVEX = 700,
        /// <summary>A company the callers name; the next free value in the steps of 100.</summary>
        XMAS = 800,
    }
}
