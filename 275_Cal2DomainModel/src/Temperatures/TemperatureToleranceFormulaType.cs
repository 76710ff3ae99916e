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
        Standard,
        /// <summary>Named by the calibrator module's task import (280).</summary>
        UpAndDown,
        /// <summary>Named by the calibrator module's task import (280).</summary>
        AbsoluteSymmetric,
        /// <summary>Named by the calibrator module's task import (280).</summary>
        Formula,
        /// <summary>Named by the T01 adapter's task import (239).</summary>
        Custom,
        /// <summary>Named by the T01U adapter's task import (167).</summary>
        DownFormula_UpFormula,
        /// <summary>Named by the T01U adapter's task export (167).</summary>
        NotSet
    }
}
