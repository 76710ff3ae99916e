namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// The date a record query filters on (the dateType argument of the ICalibrationDataQuery
    /// implementations; the SQLite and MySQL queries compare the same numbers).
    /// </summary>
    public enum DataQueryDateType
    {
        None = 0,
        CreateDate = 1,
        UpdateDate = 2,
        CalDate = 3,
        DueDate = 4,
        AuditDate = 5
    }
}
