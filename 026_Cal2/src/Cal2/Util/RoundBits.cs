namespace Cal2.Util
{
    /// <summary>
    /// Numbers of decimal digits to round to, for DecimalDigitsRound.
    /// </summary>
    public static class RoundBits
    {
        public const int Six = 6;
    }
}
