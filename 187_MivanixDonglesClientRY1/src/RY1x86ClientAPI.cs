/*
 * Declares the same native entry points as the 64-bit class against the 32-bit Rockey1S.dll;
 * RY1ClientAPI chooses it on a 32-bit OS or when ForceCallX86PlatformAPI is set. A 32-bit DLL
 * loads only into a 32-bit process, so reaching this path from a 64-bit process makes the first
 * call throw BadImageFormatException.
 */
using System;
using System.Runtime.InteropServices;

namespace Cal2.Dongles.Client.RY1
{
    /// <summary>
    /// Rockey1S X86客户端API类
    /// </summary>
    internal class RY1x86ClientAPI
    {
        /// <summary>
        /// The ref long passes a pointer to a 64-bit managed value that the native function fills
        /// with the device count.
        /// </summary>
        [DllImport("Rockey1S.dll")]
        public static extern int R1_Find(byte[] pid, ref long dwCount);

        [DllImport("Rockey1S.dll")]
        public static extern int R1_Open(ref IntPtr handle, byte[] pid, int nIndex);

        [DllImport("Rockey1S.dll")]
        public static extern int R1_Close(IntPtr handle);

        [DllImport("Rockey1S.dll")]
        public static extern int R1_GetVersion(IntPtr handle, ref byte bVersionMajor, ref byte bVersionMinor);

        [DllImport("Rockey1S.dll")]
        public static extern int R1_GetHID(IntPtr handle, byte[] hid);

        [DllImport("Rockey1S.dll")]
        public static extern int R1_VerifyUserPin(IntPtr handle, byte[] pin, ref byte tryCount);

        [DllImport("Rockey1S.dll")]
        public static extern int R1_Read(IntPtr handle, short wOffset, short wLength, byte[] buf, ref short len, byte bType);

        /// <summary>
        /// Same signature as R1_Read; len receives the number of bytes actually written rather than
        /// supplying it.
        /// </summary>
        [DllImport("Rockey1S.dll")]
        public static extern int R1_Write(IntPtr handle, short wOffset, short wLength, byte[] buf, ref short len, byte bType);

        [DllImport("Rockey1S.dll")]
        public static extern int R1_LEDControl(IntPtr handle, Byte bFlag);

        /// <summary>
        /// Takes only the handle; RY1Dongle calls it just before R1_Close when a reset is
        /// requested.
        /// </summary>
        [DllImport("Rockey1S.dll")]
        public static extern int R1_ResetSecurityState(IntPtr handle);

        [DllImport("Rockey1S.dll")]
        public static extern int R1_TDesEnc(IntPtr handle, byte id, byte[] buf, int dwLen);

        [DllImport("Rockey1S.dll")]
        public static extern int R1_TDesDec(IntPtr handle, byte id, byte[] buf, int dwLen);

        [DllImport("Rockey1S.dll")]
        public static extern int R1_RSAEnc(IntPtr handle, Byte bFlag, byte id, byte[] bBuf, int dwLen);

        [DllImport("Rockey1S.dll")]
        public static extern int R1_RSADec(IntPtr handle, Byte bFlag, byte id, byte[] bBuf, int dwLen);

        [DllImport("Rockey1S.dll")]
        public static extern int R1_SetCounter(IntPtr handle, byte count);

        [DllImport("Rockey1S.dll")]
        public static extern int R1_GetCounter(IntPtr handle, ref byte count);

        [DllImport("Rockey1S.dll")]
        public static extern int R1_Update(IntPtr handle, byte[] bPackage, short wLen);
    }
}
