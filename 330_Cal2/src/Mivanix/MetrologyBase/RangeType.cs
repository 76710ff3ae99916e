/*
 * Two range flags, with values 0x02 for positive and 0x04 for negative.
 */
namespace Cal2.MetrologyBase
{
    public enum RangeType
    {
        Positive = 0x02,
        Negative = 0x04
    }
}
