namespace Cal2.UserPlugs.UserPlugsBase
{
    /// <summary>
    /// Names the side that receives an uploaded Excel file.
    /// </summary>
    public enum ExcelFileUploadMode
    {
        ACalServer,
        UserPlugin,
        /// <summary>All records of a task uploaded as one file.</summary>
        FreePage

    }
}
