/*
 * Serializable enum of three items with explicit values 4, 5 and 6.
 */
namespace Selbera.Comm.Device.RenlaZo.Data
{
    [System.Serializable]
    public enum HartFunctionItem
    {
        PV_MP=4,
        AO_MP = 5,
        AO_MI = 6,
    }
}
