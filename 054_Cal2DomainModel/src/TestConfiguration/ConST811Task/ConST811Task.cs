/*
 * A date and time held as separate integer fields, plus a switch state enum, open or closed.
 */
namespace Cal2.DomainModel.TestConfiguration.ConST811Task
{
    public struct aDateTime
    {
        public ushort Year;
        public byte Month;
        public byte Day;
        public byte Hour;
        public byte Minute;
        public byte Second;
    }

    public enum SwitchTypeMode
    {
        Open=0,
        Closed=1
    }
}
