/*
 * Serializable enum of measure items; UnKnown is the default zero value.
 */
namespace Selbera.Comm.Device.RenlaZo.Data
{
    [System.Serializable]
    public enum MeasureItem
    {
        UnKnown,
        V,
        I,
        T,
        S,
        H,
    }
}
