namespace Cal2.DomainModel
{
    /// <summary>
    /// The serial-number rule types the rule checks (the IDs of its SerialType rows; no file gives them, so they are numbered in order).
    /// </summary>
    public enum SerialTypeEnum
    {
        ManualInput,
        Auto,
    }
}
