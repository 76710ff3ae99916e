/*
 * Kinds of measurement standard unique number; Null is -1 and SN is 0.
 */
namespace UserPlugsBase
{
    public enum MeasurementStandardUniqueNumberType
    {
        Null = -1,
        SN
    }
}
