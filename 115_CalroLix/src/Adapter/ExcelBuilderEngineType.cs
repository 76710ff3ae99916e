namespace CalroLix.Adapter
{
    /// <summary>
    /// The spreadsheet engine behind ExcelBuilderAdapter. Default selects none.
    /// </summary>
    public enum ExcelBuilderEngineType
    {
        Default,
        Npoi,
        Aspose,
    }
}
