using System;

namespace Cal2.Dongles.Client.RY1
{
    /// <summary>
    /// Rockey1S 客户端API类
    /// </summary>
    public class RY1ClientAPI
    {
        /// <summary>
        /// If use the RockeyUSB Dongle on 64bit os, you need set this property to true the application will use the x86 process( 64bit application is unusable).
        /// </summary>
        public static bool ForceCallX86PlatformAPI = false;

        /// <summary>
        /// 查找设备
        /// </summary>
        /// <param name="pid">设备标识码</param>
        /// <param name="dwCount">返回值：该VendorID连接的设备数</param>
        /// <returns>返回值含义参见DK-Rockey USB接口相关文档中"返回值解释"的描述。</returns>
        public static int R1_Find(byte[] pid, ref long dwCount)
        {
            // The flag is checked before the OS test and overrides it, so every wrapper that
            // honours it sends the call to Rockey1S.dll even on a 64-bit system.
            if (ForceCallX86PlatformAPI)
                return RY1x86ClientAPI.R1_Find(pid, ref dwCount);

            // The library is chosen by the operating system's bitness, not the process's. A 32-bit
            // process on a 64-bit system therefore loads Rockey1S_64.dll unless
            // ForceCallX86PlatformAPI is set.
            return Environment.Is64BitOperatingSystem ? RY1x64ClientAPI.R1_Find(pid, ref dwCount) : RY1x86ClientAPI.R1_Find(pid, ref dwCount);
        }

        /// <summary>
        /// 打开设备
        /// </summary>
        /// <param name="handle">设备句柄</param>
        /// <param name="pid">设备标识码</param>
        /// <param name="nIndex">指定打开哪个设备</param>
        /// <returns>打开设备的任何API函数前，必须首先调用R1_Open函数打开设备，并获得有效的接口句柄。</returns>
        public static int R1_Open(ref IntPtr handle, byte[] pid, int nIndex)
        {
            if (ForceCallX86PlatformAPI)
                return  RY1x86ClientAPI.R1_Open(ref handle, pid, nIndex);

            // On success the driver writes the interface handle into handle. Every later call on
            // this class expects that handle, and R1_Close should release it.
            return Environment.Is64BitOperatingSystem ? RY1x64ClientAPI.R1_Open(ref handle, pid, nIndex) : RY1x86ClientAPI.R1_Open(ref handle, pid, nIndex);
        }

        /// <summary>
        /// 关闭设备
        /// </summary>
        /// <param name="handle">设备句柄</param>
        /// <returns>返回值含义参见DK-Rockey USB接口相关文档中"返回值解释"的描述。</returns>
        public static int R1_Close(IntPtr handle)
        {
            if (ForceCallX86PlatformAPI)
                return RY1x86ClientAPI.R1_Close(handle);

            return Environment.Is64BitOperatingSystem ? RY1x64ClientAPI.R1_Close(handle) : RY1x86ClientAPI.R1_Close(handle);
        }

        /// <summary>
        /// 获取数据区版本号
        /// </summary>
        /// <param name="handle">设备句柄</param>
        /// <param name="bVersionMajor">返回值：数据区主版本号，BCD码。</param>
        /// <param name="bVersionMinor">返回值：数据区副版本号，BCD码。</param>
        /// <returns>返回值含义参见DK-Rockey USB接口相关文档中"返回值解释"的描述。</returns>
        public static int R1_GetVersion(IntPtr handle, ref byte bVersionMajor, ref byte bVersionMinor)
        {
            if (ForceCallX86PlatformAPI)
                return RY1x86ClientAPI.R1_GetVersion(handle, ref bVersionMajor, ref bVersionMinor);

            return Environment.Is64BitOperatingSystem ? RY1x64ClientAPI.R1_GetVersion(handle, ref bVersionMajor, ref bVersionMinor) : RY1x86ClientAPI.R1_GetVersion(handle, ref bVersionMajor, ref bVersionMinor);
        }

        /// <summary>
        /// 获取芯片ID
        /// </summary>
        /// <param name="handle">设备句柄</param>
        /// <param name="hid">返回值：芯片ID</param>
        /// <returns>返回值含义参见DK-Rockey USB接口相关文档中"返回值解释"的描述。</returns>
        public static int R1_GetHID(IntPtr handle, byte[] hid)
        {
            if (ForceCallX86PlatformAPI)
                return RY1x86ClientAPI.R1_GetHID(handle, hid);

            // hid is filled in place by the driver, so the caller must pass a buffer at least as
            // long as the chip ID. The dongle class uses 16 bytes.
            return Environment.Is64BitOperatingSystem ? RY1x64ClientAPI.R1_GetHID(handle, hid) : RY1x86ClientAPI.R1_GetHID(handle, hid);
        }

        /// <summary>
        /// 校验用户PIN码
        /// </summary>
        /// <param name="handle">设备句柄</param>
        /// <param name="pin">需要校验的USER PIN码</param>
        /// <param name="tryCount">返回值：校验USER PIN码失败时的剩余重试校验次数，校验成功时为0xff。</param>
        /// <returns>返回值含义参见DK-Rockey USB接口相关文档中"返回值解释"的描述。</returns>
        public static int R1_VerifyUserPin(IntPtr handle, byte[] pin, ref byte tryCount)
        {
            if (ForceCallX86PlatformAPI)
                return RY1x86ClientAPI.R1_VerifyUserPin(handle, pin, ref tryCount);

            // tryCount is only meaningful after a failure, where it holds the remaining attempts.
            // On success it is 0xff, as the summary above states.
            return Environment.Is64BitOperatingSystem ? RY1x64ClientAPI.R1_VerifyUserPin(handle, pin, ref tryCount) : RY1x86ClientAPI.R1_VerifyUserPin(handle, pin, ref tryCount);
        }

        /// <summary>
        /// 读取数据区数据
        /// </summary>
        /// <param name="handle">设备句柄</param>
        /// <param name="wOffset">起始读取位置</param>
        /// <param name="wLength">读取长度</param>
        /// <param name="buf">用于存放返回数据</param>
        /// <param name="len">返回实际读取长度</param>
        /// <param name="bType">数据区：0:自定义数据区  1:USER区   2:ISO数据区</param>
        /// <returns>返回值含义参见DK-Rockey USB接口相关文档中"返回值解释"的描述。</returns>
        public static int R1_Read(IntPtr handle, short wOffset, short wLength, byte[] buf, ref short len, byte bType)
        {
            if (ForceCallX86PlatformAPI)
                return RY1x86ClientAPI.R1_Read(handle, wOffset, wLength, buf, ref len, bType);

            // buf must hold at least wLength bytes because the driver writes into it directly. len
            // reports how many bytes were actually read and may be smaller.
            return Environment.Is64BitOperatingSystem ? RY1x64ClientAPI.R1_Read(handle, wOffset, wLength, buf, ref len, bType) : RY1x86ClientAPI.R1_Read(handle, wOffset, wLength, buf, ref len, bType);
        }

        /// <summary>
        /// 写入数据区数据
        /// </summary>
        /// <param name="handle">设备句柄</param>
        /// <param name="wOffset">起始写入位置。</param>
        /// <param name="wLength">写入长度。</param>
        /// <param name="buf">需要写入的数据。</param>
        /// <param name="len">返回实际写入长度。</param>
        /// <param name="bType">数据区  0:自定义数据区  1:USER区   2:ISO数据区。</param>
        /// <returns>返回值含义参见DK-Rockey USB接口相关文档中"返回值解释"的描述。</returns>
        /// <remarks> 
        /// 只有通过R1_VerifyUserPin函数返回成功后，才可以调用该函数。
        /// USER区在出厂时缺省为不可写状态，因此若要对USER区写入，必须首先更改权限。
        /// </remarks>
        public static int R1_Write(IntPtr handle, short wOffset, short wLength, byte[] buf, ref short len, byte bType)
        {
            if (ForceCallX86PlatformAPI)
                return RY1x86ClientAPI.R1_Write(handle, wOffset, wLength, buf, ref len, bType);

            // wOffset and wLength are 16-bit signed values, so a length above 32767 cannot be
            // passed.
            return Environment.Is64BitOperatingSystem ? RY1x64ClientAPI.R1_Write(handle, wOffset, wLength, buf, ref len, bType) : RY1x86ClientAPI.R1_Write(handle, wOffset, wLength, buf, ref len, bType);
        }

        /// <summary>
        /// LED状态控制
        /// </summary>
        /// <param name="handle">设备句柄</param>
        /// <param name="bFlag">LED控制状态</param>
        /// <returns>返回值含义参见DK-Rockey USB接口相关文档中"返回值解释"的描述。</returns>
        public static int R1_LEDControl(IntPtr handle, Byte bFlag)
        {
            if (ForceCallX86PlatformAPI)
                return RY1x86ClientAPI.R1_LEDControl(handle, bFlag);

            return Environment.Is64BitOperatingSystem ? RY1x64ClientAPI.R1_LEDControl(handle, bFlag) : RY1x86ClientAPI.R1_LEDControl(handle, bFlag);
        }

        /// <summary>
        /// 重置加密芯片安全状态
        /// </summary>
        /// <param name="handle">设备句柄</param>
        /// <remarks>
        /// 调用该函数后，加密芯片的各种权限都会被取消，要想使用加密芯片的加密功能必须首先要进行校验计算，
        /// 方式1：重新校验USER PIN。
        /// 方式2：首先校验SO PIN，然后再次校验USER PIN。
        /// </remarks>
        public static int R1_ResetSecurityState(IntPtr handle)
        {
            if (ForceCallX86PlatformAPI)
                return RY1x86ClientAPI.R1_ResetSecurityState(handle);

            // After this call, any operation that needs permissions requires R1_VerifyUserPin
            // again.
            return Environment.Is64BitOperatingSystem ? RY1x64ClientAPI.R1_ResetSecurityState(handle) : RY1x86ClientAPI.R1_ResetSecurityState(handle);
        }


        /// <summary>
        /// TDes 加密
        /// </summary>
        /// <param name="handle">设备句柄</param>
        /// <param name="id">使用TDES密钥</param>
        /// <param name="buf">需要加密的数据</param>
        /// <param name="dwLen">数据长度，必须是8的整数倍</param>
        /// <remarks>执行该函数前，必须先通过R1_VerifyUserPin函数返回成功，才可调用执行该函数。</remarks>
        public static int R1_TDesEnc(IntPtr handle, byte id, byte[] buf, int dwLen)
        {
            if (ForceCallX86PlatformAPI)
                return RY1x86ClientAPI.R1_TDesEnc(handle,id,buf,dwLen);

            // The data in buf is encrypted in place, so the caller's array holds the result
            // afterwards.
            return Environment.Is64BitOperatingSystem ? RY1x64ClientAPI.R1_TDesEnc(handle, id, buf, dwLen) : RY1x86ClientAPI.R1_TDesEnc(handle, id, buf, dwLen);
        }
        /// <summary>
        /// TDes 解密
        /// </summary>
        /// <param name="handle">设备句柄</param>
        /// <param name="id">使用TDES密钥</param>
        /// <param name="buf">需要解密的数据。</param>
        /// <param name="dwLen">数据长度，必须是8的整数倍</param>
        /// <remarks>执行该函数前，必须先通过R1_VerifyUserPin函数返回成功，才可调用执行该函数。
        /// </remarks>
        public static int R1_TDesDec(IntPtr handle, byte id, byte[] buf, int dwLen)
        {
            if (ForceCallX86PlatformAPI)
                return RY1x86ClientAPI.R1_TDesDec(handle,id, buf, dwLen);

            // The data in buf is decrypted in place, with the same length rule as encryption.
            return Environment.Is64BitOperatingSystem ? RY1x64ClientAPI.R1_TDesDec(handle, id, buf, dwLen) : RY1x86ClientAPI.R1_TDesDec(handle, id, buf, dwLen);
        }

        /// <summary>
        /// RSA 加密
        /// </summary>
        /// <param name="handle">设备句柄</param>
        /// <param name="bFlag">标记由哪个隔离区的人来解密，1为GPIO,2为SPI</param>
        /// <param name="id">使用RSA密钥</param>
        /// <param name="bBuf">指向数据的指针，返回数据的指针</param>
        /// <param name="dwLen">数据长度，必须是8的整数倍</param>
        /// <remarks>执行该函数前，必须先通过R1_VerifyUserPin函数返回成功，才可调用执行该函数。
        /// </remarks>
        public static int R1_RSAEnc(IntPtr handle, Byte bFlag, byte id, byte[] bBuf, int dwLen)
        {
            if (ForceCallX86PlatformAPI)
                return RY1x86ClientAPI.R1_RSAEnc(handle, bFlag,id,bBuf,dwLen);

            return Environment.Is64BitOperatingSystem ? RY1x64ClientAPI.R1_RSAEnc(handle, bFlag, id, bBuf, dwLen) : RY1x86ClientAPI.R1_RSAEnc(handle, bFlag, id, bBuf, dwLen);
        }
        /// <summary>
        /// RSA 解密
        /// </summary>
        /// <param name="handle">设备句柄</param>
        /// <param name="bFlag">标记由哪个隔离区的人来解密，1为GPIO,2为SPI</param>
        /// <param name="id">使用RSA密钥</param>
        /// <param name="bBuf">指向数据的指针，返回数据的指针</param>
        /// <param name="dwLen">数据长度，必须是8的整数倍</param>
        /// <remarks>执行该函数前，必须先通过R1_VerifyUserPin函数返回成功，才可调用执行该函数。
        /// </remarks>
        public static int R1_RSADec(IntPtr handle, Byte bFlag, byte id, byte[] bBuf, int dwLen)
        {
            if (ForceCallX86PlatformAPI)
                return RY1x86ClientAPI.R1_RSADec(handle, bFlag, id, bBuf, dwLen);

            return Environment.Is64BitOperatingSystem ? RY1x64ClientAPI.R1_RSADec(handle, bFlag, id, bBuf, dwLen) : RY1x86ClientAPI.R1_RSADec(handle, bFlag, id, bBuf, dwLen);
        }

        /// <summary>
        /// 设置计数器
        /// </summary>
        /// <param name="handle">设备句柄</param>
        /// <param name="count">设置的可使用次数</param>
        /// <remarks>执行该函数前，必须先通过R1_VerifyUserPin函数返回成功，才可调用执行该函数。
        /// </remarks>
        public static int R1_SetCounter(IntPtr handle, byte count)
        {
            if (ForceCallX86PlatformAPI)
                return RY1x86ClientAPI.R1_SetCounter(handle, count);

            return Environment.Is64BitOperatingSystem ? RY1x64ClientAPI.R1_SetCounter(handle, count) : RY1x86ClientAPI.R1_SetCounter(handle, count);
        }
        /// <summary>
        /// 获取计数器
        /// </summary>
        /// <param name="handle">设备句柄</param>
        /// <param name="count">获取的当前可使用次数</param>
        public static int R1_GetCounter(IntPtr handle, ref byte count)
        {
            if (ForceCallX86PlatformAPI)
                return RY1x86ClientAPI.R1_GetCounter(handle, ref count);

            return Environment.Is64BitOperatingSystem ? RY1x64ClientAPI.R1_GetCounter(handle, ref count) : RY1x86ClientAPI.R1_GetCounter(handle, ref count);
        }
        /// <summary>
        /// 远程更新
        /// </summary>
        /// <param name="handle">设备句柄</param>
        /// <param name="bPackage">需要升级的数据，必须符合约定的格式</param>
        /// <param name="wLen">长度不能大于256（不包括包头）</param>
        public static int R1_Update(IntPtr handle, Byte[] bPackage, short wLen)
        {
            // This is the only wrapper here without the ForceCallX86PlatformAPI check, so it
            // always follows the OS bitness.
            return Environment.Is64BitOperatingSystem ? RY1x64ClientAPI.R1_Update(handle, bPackage, wLen) : RY1x86ClientAPI.R1_Update(handle, bPackage, wLen);
        }

    }
}
