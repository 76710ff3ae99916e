/*
 * Kinds of UUT unique number; Null is -1 and the others count up from ConsignationNo at 0.
 */
namespace UserPlugsBase
{
    public enum UUTUniqueNumberType
    {
        Null = -1,
        ConsignationNo,
        FactoryNo,
        SampleNo,
        ReserveNoOne,
        ReserveNoTwo,
        UUTID,
        DUTNo,
        MAC
    }
}
