namespace Cal2.DomainModel
{
    /// <summary>
    /// The serial-number fields the rule falls back to (the IDs of its SerialField rows; no file gives them, so they are numbered in order).
    /// </summary>
    public enum SerialFieldEnum
    {
        MType,
    }
}
