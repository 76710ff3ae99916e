/*
 * Converts numbers between units by reducing both to the base at the end of their reference chains
 * and comparing base ids. HasBridge tells whether conversion is possible. The Transfer methods
 * perform it and signal units with different bases by NaN or decimal zero instead of throwing.
 */
namespace Selbera.ACal.Dto
{
    /// <summary>
    /// 物理量单位换算器。
    /// </summary>
    /// <remarks>
    /// 可以通过一次路由得到源物理量单位与目标物理量单位的换算关系。
    /// </remarks>
    public class UnitConverter
    {
        /// <summary>
        /// 按照源单位与目标单位的单位转换关系将当前物理量转换为目标物理量。
        /// </summary>
        /// <param name="value">当前物理量数值。</param>
        /// <param name="currentUnit">当前单位。</param>
        /// <param name="targetUnit">目标单位。</param>
        /// <returns></returns>
        public static double Transfer(double value, Unit currentUnit, Unit targetUnit)
        {
            // Equal units return the value unchanged without any lookup, so even units outside the
            // collection convert to themselves.
            if (currentUnit == targetUnit)
                return value;
            EquivalentAlgorithm current = currentUnit.Equivalence.EquivalentToBase();
            EquivalentAlgorithm target = targetUnit.Equivalence.EquivalentToBase();
            // Undoes current (base = (value - current.B) / current.K) and applies target (target.K
            // * base + target.B). With current K = 1, B = -10 and target K = 1, B = 0, a value of
            // 5 gives 15. The double is cast to decimal, which throws OverflowException for NaN,
            // infinity or out-of-range values.
            if (current.ReferenceID == target.ReferenceID)
                return (double)((((decimal)value - current.B) * target.K / current.K) + target.B);
            else
                return double.NaN;
        }
        /// <summary>
        /// 按照源单位与目标单位的单位转换关系将当前物理量转换为目标物理量。
        /// </summary>
        /// <param name="value">当前物理量数值。</param>
        /// <param name="currentUnit">当前单位。</param>
        /// <param name="targetUnit">目标单位。</param>
        /// <returns></returns>
        public static double Transfer_Span(double value, Unit currentUnit, Unit targetUnit)
        {
            if (currentUnit == targetUnit)
                return value;
            EquivalentAlgorithm current = currentUnit.Equivalence.EquivalentToBase();
            EquivalentAlgorithm target = targetUnit.Equivalence.EquivalentToBase();
            // Scales only and ignores B, which suits a difference of two values. With current K =
            // 1, B = -10 and target K = 2, a span of 5 becomes 10.
            if (current.ReferenceID == target.ReferenceID)
                return (double)((((decimal)value) * target.K / current.K));
            else
                return double.NaN;
        }

        public static decimal Transfer(decimal value, Unit currentUnit, Unit targetUnit)
        {
            if (currentUnit == targetUnit)
                return value;
            EquivalentAlgorithm current = currentUnit.Equivalence.EquivalentToBase();
            EquivalentAlgorithm target = targetUnit.Equivalence.EquivalentToBase();
            // Same formula in decimal; unrelated bases give decimal.Zero.
            if (current.ReferenceID == target.ReferenceID)
                return ((value - current.B) * target.K / current.K + target.B);
            else
                return decimal.Zero;
        }
        /// <summary>
        /// 判断是否有可以换算的规则存在。
        /// </summary>
        /// <param name="currentUnit"></param>
        /// <param name="targetUnit"></param>
        /// <returns></returns>
        public static bool HasBridge(Unit currentUnit, Unit targetUnit)
        {
            if (currentUnit == targetUnit)
                return true; 
            // Compares only base ids. This may throw UnitException if a reference chain loops.
            return (currentUnit.Equivalence.GetBaseID() == targetUnit.Equivalence.GetBaseID());
        }


    }
}
