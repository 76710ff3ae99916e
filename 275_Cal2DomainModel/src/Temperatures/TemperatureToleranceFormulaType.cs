using System.ComponentModel;

namespace Cal2.DomainModel.Temperatures
{
    public enum TemperatureToleranceFormulaType
    {
        /// <summary>
        /// Value zero, so an unset field means Default.
        /// </summary>
        [Description("LANG_UUT_TOLERANCEFORMULATYPE_DEFAULT")]
        Default,
        [Description("LANG_UUT_TOLERANCEFORMULATYPE_STANDARD")]
        Standard
    }
}
