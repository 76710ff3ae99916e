/*
 * Uncertainty match criteria whose values are distinct powers of two, one bit each.
 */
using Cal2.MetrologyBase;
using System;

namespace Cal2.Wpf.Business.Uncertainty
{
    public enum UncertaintyMatchPriority
    {
        TestSolution = 1,

        Multimeter = 2,
        Reference = 4,
        Resolution = 8, //分辨力
        Accuracy = 16, //精度
        Range = 32,
    }
}
