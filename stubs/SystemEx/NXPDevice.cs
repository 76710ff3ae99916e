// Stand-in for the SystemEx ISP tool library: the description of an NXP microcontroller that the
// in-system programming calls read (where its RAM starts, the routine that reads its flash).

namespace SystemEx.Tool.ISP.Devices
{
    /// <summary>
    /// An NXP microcontroller as the boot loader calls see it.
    /// </summary>
    public class NXPDevice
    {
        /// <summary>
        /// The RAM address that routines are written to and started from.
        /// </summary>
        public ulong StartRAMAddress { get; set; }

        /// <summary>
        /// The routine that reads the flash, written into RAM and started before a read.
        /// </summary>
        public ReadFlashSetting ReadFlashSetting { get; set; } = new ReadFlashSetting();
    }

    /// <summary>
    /// The flash-reading routine of a device: its UU-encoded code, the checksum sent after it and
    /// the mode it is started in (0 Thumb, else ARM).
    /// </summary>
    public class ReadFlashSetting
    {
        public string RunCodeContent { get; set; } = string.Empty;

        public ulong RunChecksum { get; set; }

        public byte RunMode { get; set; }
    }
}
