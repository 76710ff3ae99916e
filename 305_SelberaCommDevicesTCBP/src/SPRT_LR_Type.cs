/*
 * Two SPRT_LR choices, each tagged with an EnumDescription text matching its name.
 */
namespace Selbera.Comm.Devices.TCB_P
{
    public enum SPRT_LR_Type
    {
        [EnumDescription("A4B4")]
        A4B4 = 0,
        [EnumDescription("A5B5")]
        A5B5 = 1
    }
}
