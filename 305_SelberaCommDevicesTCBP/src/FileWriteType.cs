/*
 * Two write modes, append and truncate; APPend is implicitly zero and so the default.
 */
namespace Selbera.Comm.Devices.TCB_P
{
    public enum FileWriteType
    {
        APPend,
        TRUNcate
    }
}
