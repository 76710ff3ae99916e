namespace Cal2.Dongles.Client.Interfaces
{
    /// <summary>
    /// A kind of licence dongle: finding, opening and closing the keys attached, and reading and
    /// writing the licence and user profile they hold.
    /// </summary>
    public interface IUserDongle
    {
        /// <summary>
        /// The number of keys of the default vendor attached.
        /// </summary>
        long Find();

        long Find(string vendorID);

        /// <summary>
        /// Opens the key with the 1-based index; null when it cannot be opened.
        /// </summary>
        UserDongleInfo Open(int index);

        UserDongleInfo Open(string vendorID, int index);

        void Close(UserDongleInfo dongle, bool isReset);

        /// <summary>
        /// Reads the licence and user profile into the dongle info.
        /// </summary>
        bool LoadProfile(UserDongleInfo dongle);

        bool WriteUserProfile(UserDongleInfo dongle);

        void LEDControl(UserDongleInfo dongle, bool isOpen);

        bool IsVirtual { get; }

        bool ForceCallX86PlatformAPI { get; set; }
    }
}
