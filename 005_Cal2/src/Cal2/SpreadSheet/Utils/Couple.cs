namespace Cal2.SpreadSheet.Utils
{
    /// <summary>
    /// A text function split at its separator: the key on the left, the format on the right,
    /// e.g. "CALDATE:DA2" gives Key "CALDATE" and Format "DA2".
    /// </summary>
    public class Couple<TKey, TFormat>
    {
        public Couple(TKey key, TFormat format)
        {
            Key = key;
            Format = format;
        }

        public TKey Key { get; private set; }

        public TFormat Format { get; private set; }
    }
}
