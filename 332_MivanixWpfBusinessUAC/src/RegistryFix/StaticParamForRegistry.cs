/*
 * Holds the registry path, value name and replacement data that RegistryOperation.FixFIPSProblem
 * uses for the FIPS policy change.
 */
namespace Cal2.Wpf.Business.UAC.RegistryFix
{
    /// <summary>
    /// Default multiple param.
    /// </summary>
    public static class StaticParamForRegistry
    {
        public static string FIPSDir = @"SYSTEM\CurrentControlSet\Control\Lsa\FipsAlgorithmPolicy";
        public static string FIPSItemName = @"FipsAlgorithmPolicy";
        public static string FIPSItemKey = @"Enabled";
        public static string FIPSItemValue = "0";
    }
}
