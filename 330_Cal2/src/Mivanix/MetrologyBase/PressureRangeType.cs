using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase
{
    /// <summary>
    /// Values are powers of two, so they can be tested with bitwise masks.
    /// </summary>
    public enum PressureRangeType
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 正压
        /// </summary>
        Positive = 2,
        /// <summary>
        /// 负压
        /// </summary>
        Negative = 4,
        /// <summary>
        /// 复合
        /// </summary>
        Compound = 8,
        /// <summary>Same as <see cref="Positive"/>.</summary>
        Gauge = Positive,
        /// <summary>Same as <see cref="Positive"/>.</summary>
        PositivePressure = Positive,
        /// <summary>Same as <see cref="Positive"/>.</summary>
        Number = Positive,
        /// <summary>Same as <see cref="Negative"/>.</summary>
        Vacuum = Negative,
        /// <summary>Same as <see cref="Negative"/>.</summary>
        Vac = Negative,
        /// <summary>Same as <see cref="Negative"/>.</summary>
        VacuumRange = Negative,
        /// <summary>Same as <see cref="Negative"/>.</summary>
        NegativeRange = Negative,
        /// <summary>Same as <see cref="Negative"/>.</summary>
        NegativePressure = Negative,
        /// <summary>Same as <see cref="Negative"/>.</summary>
        NegativeGuage = Negative,
        /// <summary>Same as <see cref="Negative"/>.</summary>
        AbsoluteType = Negative,
        /// <summary>Same as <see cref="Negative"/>.</summary>
        VariableAbsolute = Negative,
        /// <summary>Same as <see cref="Compound"/>.</summary>
        Both = Compound,
        /// <summary>Same as <see cref="Compound"/>.</summary>
        ComPressure = Compound,
        /// <summary>Same as <see cref="Compound"/>.</summary>
        NegativeToPositive = Compound,
        /// <summary>Same as <see cref="Compound"/>.</summary>
        NegativePositive = Compound,
        /// <summary>Same as <see cref="Compound"/>.</summary>
        PositiveNegativePressure = Compound,
        /// <summary>Same as <see cref="Compound"/>.</summary>
        PressureVacuum = Compound,
        /// <summary>Same as <see cref="Compound"/>.</summary>
        PressureVacuumRange = Compound,
        /// <summary>Same as <see cref="Compound"/>.</summary>
        VacuumAndPositive = Compound,
        /// <summary>Same as <see cref="Compound"/>.</summary>
        VacuumAndPositivePressure = Compound,
        /// <summary>Same as <see cref="Compound"/>.</summary>
        Bipolar = Compound,
        /// <summary>Same as <see cref="Compound"/>.</summary>
        Bidirectional = Compound,
        /// <summary>Same as <see cref="Compound"/>.</summary>
        Differential = Compound,
        /// <summary>Same as <see cref="Compound"/>.</summary>
        A5 = Compound,
        /// <summary>Same as <see cref="Compound"/>.</summary>
        FSP = Compound,
        /// <summary>Same as <see cref="Compound"/>.</summary>
        Absolute = Compound,
        /// <summary>Same as <see cref="Compound"/>.</summary>
        V负压表和压力真空表量程 = Compound,
        /// <summary>A range type the test-program base (198) names; the next free value in the steps of the others.</summary>
        ClosedRange = 16,
        /// <summary>A range type the test-program base (198) names; the next free value in the steps of the others.</summary>
        NegtiveClosedRange = 32,
        /// <summary>A range type the test-program base (198) names; the next free value in the steps of the others.</summary>
        BackPressure = 64,
        /// <summary>A range type the test-program base (198) names; the next free value in the steps of the others.</summary>
        DifferentialBarometer = 128,
        /// <summary>A range type the test-program base (198) names; the next free value in the steps of the others.</summary>
        LAVirtualDown = 256,
        /// <summary>A range type the data center (020) names; the next free value in the steps of the others.</summary>
        AA = 512,
        /// <summary>A range type the data center (020) names; the next free value in the steps of the others.</summary>
        MechanicalMV = 1024,
        /// <summary>A range type the data center (020) names; the next free value in the steps of the others.</summary>
        FrontZero = 2048,
    }

    /// <summary>
    /// 动态压力，基本量压力弄错了一个数值
    /// </summary>
    public enum Pro_RangeType
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 正压
        /// </summary>
        Positive = 2,
        /// <summary>
        /// 负压
        /// </summary>
        Negative = 4,
        /// <summary>
        /// 复合
        /// </summary>
        Compound = 8,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        Null = Unknown,
        /// <summary>Same as <see cref="Positive"/>.</summary>
        PositiveRange = Positive,
        /// <summary>Same as <see cref="Positive"/>.</summary>
        Positve = Positive,
        /// <summary>Same as <see cref="Negative"/>.</summary>
        NegativeRange = Negative,
        /// <summary>Same as <see cref="Compound"/>.</summary>
        PositiveNegativeRange = Compound,
        /// <summary>Same as <see cref="Compound"/>.</summary>
        PositveNegative = Compound,
    }
}
