/*
 * Six SRPT_HR choices numbered 0 to 5, each carrying an EnumDescription text.
 */
namespace Selbera.Comm.Devices.TCB_P
{
    public enum SRPT_HR_Type
    {
        /// <summary>
        /// As with every member here, the description equals the member name.
        /// </summary>
        [EnumDescription("A6B6C6DW660_323")]
        A6B6C6DW660_323 = 0,
        [EnumDescription("A7B7C7")]
        A7B7C7 = 1,
        [EnumDescription("A8B8")]
        A8B8 = 2,
        [EnumDescription("A9B9")]
        A9B9 = 3,
        [EnumDescription("A10")]
        A10 = 4,
        [EnumDescription("A11")]
        A11 = 5
    }
}
