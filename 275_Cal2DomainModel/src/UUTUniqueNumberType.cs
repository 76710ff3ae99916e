namespace Cal2.DomainModel
{
    /// <summary>
    /// Null is -1 so that it stays apart from the real kinds. default(UUTUniqueNumberType) is
    /// ConsignationNo, not Null.
    /// </summary>
    public enum UUTUniqueNumberType
    {
        Null =  -1,
        ConsignationNo = 0 ,
        FactoryNo = 1,
        SampleNo = 2,
        ReserveNoOne = 3,
        ReserveNoTwo  = 4
    }
}
