namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    /// <summary>
    /// The date the lab device lists filter on: the index of the caption in
    /// DateTypeHelper.GetDateTypeForLab (the empty first caption is All, no date filter).
    /// </summary>
    public enum DateType
    {
        All = 0,
        CreateDate = 1,
        UpdateDate = 2,
        CalDate = 3,
        DueDate = 4,
    }
}
