namespace Cal2.DomainModel
{
    /// <summary>
    /// The prefix/suffix kinds of a serial-number rule (the IDs of its PrefixSuffix rows; no file gives them, so they are numbered in order).
    /// </summary>
    public enum PreSufTypeEnum
    {
        Prefix,
        PreStyle,
        PreStyle_Sep,
        PreStyle_Prefix,
    }
}
