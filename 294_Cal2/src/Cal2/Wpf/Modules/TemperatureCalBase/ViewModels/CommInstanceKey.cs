namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// Key for a device communication line; equal when both the device key and the line number
    /// match.
    /// </summary>
    public class CommInstanceKey
    {
        public string DevicePrimaryKey { get; set; }

        public int CommLineNo { get; set; }

        /// <summary>
        /// GetHashCode is not overridden, so hash-based collections will not treat equal keys as
        /// the same entry.
        /// </summary>
        public override bool Equals(object obj)
        {
            var otherKey = obj as CommInstanceKey;
            if (otherKey != null)
            {
                if (otherKey.DevicePrimaryKey == DevicePrimaryKey && otherKey.CommLineNo == CommLineNo)
                    return true;
            }
            return false;
        }
    }
}
