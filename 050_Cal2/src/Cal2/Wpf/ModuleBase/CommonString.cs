namespace Cal2.Wpf.ModuleBase
{
    /// <summary>
    /// Common caption strings. No resource set of the tree holds them, so each has the plain
    /// meaning its key gives; only the keys that callers name are here.
    /// </summary>
    public static class CommonString
    {
        /// <summary>Caption of the UUT (category) field.</summary>
        public static string String_UUT
        {
            get { return "UUT"; }
        }

        /// <summary>Caption of the UUT name field.</summary>
        public static string String_UUTName
        {
            get { return "UUT name"; }
        }
    }
}
