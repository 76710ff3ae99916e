namespace Selbera.Comm.Commander
{
    /// <summary>
    /// Helpers for the data of CPPI version 3 commands.
    /// </summary>
    public static class iCPPIV3Command
    {
        /// <summary>
        /// The value as two bytes, low byte first.
        /// </summary>
        public static byte[] IntTo2ByteArrayLittleEndian(ushort value)
        {
            return new[] { (byte)value, (byte)(value >> 8) };
        }
    }
}
