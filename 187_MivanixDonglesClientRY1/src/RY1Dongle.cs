/*
 * Implements IUserDongle for the Rockey1S dongle on top of RY1ClientAPI, which sends each call to
 * the 32- or 64-bit native library. Callers find devices, open one to get a UserDongleInfo holding
 * the native handle, pass that object to the profile and LED methods, then close it. Every read
 * and write first verifies the same fixed user PIN, so no separate login step exists.
 */
using System;
using System.Text;
using Cal2.Dongles.Client.Interfaces;

namespace Cal2.Dongles.Client.RY1
{
    /// <summary>
    /// Represents the Rockey1S dongle.
    /// </summary>
    public class RY1Dongle : IUserDongle
    {
        /// <summary>
        /// Encoded once per instance as ASCII and sent on every PIN verification.
        /// </summary>
        private readonly byte[] userPin = Encoding.ASCII.GetBytes("USER_PIN_PLACEHOLDER");
        long IUserDongle.Find()
        {
            return (this as IUserDongle).Find("VENDOR_ID_PLACEHOLDER");
        }
        long IUserDongle.Find(string vendorID)
        {
            long count = 0;
            byte[] pid = Encoding.ASCII.GetBytes(vendorID);
            int returnCode = RY1ClientAPI.R1_Find(pid, ref count);

            // Any nonzero native return code yields 0, the same value returned when no device is
            // attached.
            return returnCode == 0 ? count : 0;
        }

        UserDongleInfo IUserDongle.Open(int index)
        {
            return (this as IUserDongle).Open("VENDOR_ID_PLACEHOLDER", index);
        }

        UserDongleInfo IUserDongle.Open(string vendorID, int index)
        {
            IntPtr h = IntPtr.Zero;
            byte[] pid = Encoding.ASCII.GetBytes(vendorID);
            // Callers use one-based indexes: index 1 opens native device 0.
            int returnCode = RY1ClientAPI.R1_Open(ref h, pid, index - 1);    

            if (returnCode != 0)
                return null;

            UserDongleInfo dongle = new UserDongleInfo();
            dongle.Handle = h;
            byte[] id = new byte[16];
            // Hardware ID and version are optional: if either query fails, that property keeps its
            // default and the dongle is still returned open.
            returnCode = RY1ClientAPI.R1_GetHID(dongle.Handle, id);
            if (returnCode == 0)
            {
                dongle.HardwareID = Encoding.ASCII.GetString(id);
            }

            byte versionMajor = 0;
            byte versionMinor = 0;
            returnCode = RY1ClientAPI.R1_GetVersion(dongle.Handle, ref versionMajor, ref versionMinor);
            if (returnCode == 0)
            {
                dongle.HardwareVersion = new Version(versionMajor, versionMinor);
            }

            dongle.Model = "RY1";

            return dongle;
        }


        void IUserDongle.Close(UserDongleInfo dongle, bool isReset)
        {
            // Resetting before closing drops the verified PIN state on the chip, so the next
            // session must verify again.
            if (isReset)
            {
                RY1ClientAPI.R1_ResetSecurityState(dongle.Handle);
            }
            RY1ClientAPI.R1_Close(dongle.Handle);      
        }



        bool IUserDongle.LoadProfile(UserDongleInfo dongle)
        {
            int errorCode = VerifyUserPin(dongle);
            if (errorCode != 0)
                return false;

            byte[] licenseBuffer = new byte[1024];
            short retBufferSize = 0;
            // The license comes from area 1 and the user profile from area 0, both 1024 bytes from
            // offset 0; a failed read of either returns false.
            errorCode = RY1ClientAPI.R1_Read(dongle.Handle, 0, 1024, licenseBuffer,ref  retBufferSize, 1);
            if (errorCode != 0)
                return false;
            dongle.License = (LicenseInfo)StructureHelper.ByteToStruct(licenseBuffer, typeof(LicenseInfo));

            byte[] userProfileBuffer = new byte[1024];
            retBufferSize = 0;
            errorCode = RY1ClientAPI.R1_Read(dongle.Handle, 0, 1024, userProfileBuffer,ref  retBufferSize, 0);
            if (errorCode != 0)
                return false;
            // A profile buffer that fails to convert is ignored: UserProfile keeps its earlier
            // value and the method still returns true.
            try
            {
                dongle.UserProfile = (UserProfile)StructureHelper.ByteToStruct(userProfileBuffer, typeof(UserProfile));
            }
            catch
            {
            }
            return true;
        }

        bool IUserDongle.WriteUserProfile(UserDongleInfo dongle)
        {
            int errorCode = VerifyUserPin(dongle);
            if (errorCode != 0)
                return false;

            short retBufferSize = 0;

            // Serialized to exactly 1024 bytes to match the fixed length written to area 0, where
            // LoadProfile reads it back.
            byte[] userProfileBuffer = StructureHelper.StructToBytes(dongle.UserProfile, 1024);
            errorCode = RY1ClientAPI.R1_Write(dongle.Handle, 0, 1024, userProfileBuffer, ref retBufferSize, 0);
            return errorCode == 0;
        }

        void IUserDongle.LEDControl(UserDongleInfo dongle, bool isOpen)
        {
            byte flag = isOpen ? (byte)0x01 : (byte)0x00;
            RY1ClientAPI.R1_LEDControl(dongle.Handle, flag);
        }




        private int VerifyUserPin(UserDongleInfo dongle)
        {
            byte retCount = 0;
            // The retry count from the device is discarded; callers see only the return code,
            // where 0 means success.
            return RY1ClientAPI.R1_VerifyUserPin(dongle.Handle, userPin, ref retCount);
        }


        bool IUserDongle.IsVirtual
        {
            get { return false; }
        }

        /// <summary>
        /// Backed by a static field, so setting it on any instance changes platform selection for
        /// every RY1Dongle and all RY1ClientAPI callers.
        /// </summary>
        bool IUserDongle.ForceCallX86PlatformAPI
        {
            get
            {
                return RY1ClientAPI.ForceCallX86PlatformAPI;
            }
            set
            {
                RY1ClientAPI.ForceCallX86PlatformAPI = value;
            }
        }
    }
}
