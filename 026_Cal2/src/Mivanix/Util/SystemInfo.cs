/*
 * Reads machine identifiers and environment details. CPU, baseboard and disk serials come from
 * WMI, and a MAC address comes from the NetBIOS API or WMI. It also finds a preferred local IPv4
 * address, an install path from the registry, the OS caption and the processor address width. The
 * four identifier getters and GetMacAddressByNetworkInformation first ask VirtualHardInfo and use
 * its value when it is not blank, and only then query the hardware. The nested structs mirror the
 * native NetBIOS control block and result buffers so Netbios in NETAPI32.DLL can be called by
 * reference.
 */
using System;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;

using System.Linq;
using System.Net;
using System.Net.Sockets;

using Microsoft.Win32;
using Cal2Common;

namespace Cal2.Util
{
    /// <summary>
    /// 系统信息类
    /// </summary>
    public class SystemInfo
    {
        /// <summary>
        /// Layout of the adapter status block that an NCBASTAT request writes into the buffer; only
        /// adapter_address, the six MAC bytes, is read back.
        /// </summary>
        public struct ADAPTER_STATUS
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] adapter_address;
            public byte rev_major;
            public byte reserved0;
            public byte adapter_type;
            public byte rev_minor;
            public ushort duration;
            public ushort frmr_recv;
            public ushort frmr_xmit;
            public ushort iframe_recv_err;
            public ushort xmit_aborts;
            public uint xmit_success;
            public uint recv_success;
            public ushort iframe_xmit_err;
            public ushort recv_buff_unavail;
            public ushort t1_timeouts;
            public ushort ti_timeouts;
            public uint reserved1;
            public ushort free_ncbs;
            public ushort max_cfg_ncbs;
            public ushort max_ncbs;
            public ushort xmit_buf_unavail;
            public ushort max_dgram_size;
            public ushort pending_sess;
            public ushort max_cfg_sess;
            public ushort max_sess;
            public ushort max_sess_pkt_size;
            public ushort name_count;
        }

        /// <summary>
        /// Command codes, the success return code and buffer sizes used when building NCB requests.
        /// </summary>
        public enum NCBCONST
        {
            NCBNAMSZ = 16,    /* absolute length of a net name         */
            MAX_LANA = 254,   /* lana's (0-254) network adapter nos*/
            NCBENUM = 0x37,  /* NCB ENUMERATE LANA NUMBERS             */
            NRC_GOODRET = 0x00,  /* good return                            */
            NCBRESET = 0x32,  /* NCB RESET                              */
            NCBASTAT = 0x33,  /* NCB ADAPTER STATUS                     */
            NUM_NAMEBUF = 30,   /* NAME_BUFFER[] */
        }

        /// <summary>
        /// Only the adapt member is filled in by GetMacAddress; NameBuff is not read.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        public struct ASTAT
        {
            public ADAPTER_STATUS adapt;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.NUM_NAMEBUF)]
            public NAME_BUFFER[] NameBuff;
        }

        /// <summary>
        /// Result of an NCBENUM request: length says how many leading entries of lana hold valid
        /// adapter numbers.
        /// </summary>
        public struct LANA_ENUM
        {
            public Byte length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.MAX_LANA)]
            public Byte[] lana;
        }

        public struct NAME_BUFFER
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.NCBNAMSZ)]
            public Byte[] name;
            public Byte name_num;
            public Byte name_flags;
        }

        /// <summary>
        /// NCB API被调用后，会根据相应的命令设置ncp_retcode字段。可以根据该字段判断调用的结果。
        /// DLL调用后返回的结构体
        /// </summary>
        public struct NCB
        {
            public Byte ncb_command;			//命令代码
            public Byte ncb_retcode;			//命令执行结果的返回代码
            public Byte ncb_lsn;				//本地会话号
            public Byte ncb_num;				//名字标识
            public IntPtr ncb_buffer;			//指向要发送或接收的包含消息指针
            public UInt16 ncb_length;			//ncb_buffer的长度
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.NCBNAMSZ)]
            public Byte[] ncb_callname;			//远端网络名字
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.NCBNAMSZ)]
            public Byte[] ncb_name;				//本地网络名字
            public Byte ncb_rto;				//接受超时时间
            public Byte ncb_sto;				//发送超时时间
            public IntPtr ncb_post;				//异步命令执行完成通知，回调函数原型，属内存地址
            public Byte ncb_lana_num;			//网卡号
            public Byte ncb_cmd_cplt;			//命令完成州态
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] ncb_reserve;			// 保留字段
            public IntPtr ncb_event;          //WINDOWS句柄，在异步执行DLL NetBIOS应用程序接口调用结束时通知这个句柄所指定WINDOWS事件
        }

        
        /// <summary>
        /// Netbios takes the control block by reference, so fields written by the native call are
        /// copied back into the managed struct; its return value is compared against NRC_GOODRET.
        /// </summary>
        public class Win32API
        {
            [DllImport("NETAPI32.DLL")]
            public static extern char Netbios(ref NCB ncb);
        }

        /// <summary>
        /// 获取CPU序列号(名称/描述/序列号，只需要其中一个)
        /// </summary>
        /// <returns></returns>
        public static string GetCpuId()
        {
            // A non-blank value from VirtualHardInfo takes precedence over the WMI query below.
            string cpuid = VirtualHardInfo.GetCpuId();
            if (!string.IsNullOrWhiteSpace(cpuid))
                return cpuid;

            try
            {
                ManagementClass MClass = new ManagementClass("Win32_Processor");
                ManagementObjectCollection MObject = MClass.GetInstances();
                string result = null;
                // Only the first Win32_Processor instance is read; a missing ProcessorId gives an
                // empty string, while no instance at all leaves result null.
                foreach (ManagementObject mo in MObject)
                {
                    result = mo.Properties["ProcessorId"]?.Value?.ToString();
                    if (result == null)
                    {
                        result = "";
                    }
                    break;
                }

                return result;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return "";
            }
        }

        /// <summary>
        /// 获取主板ID
        /// </summary>
        /// <returns></returns>
        public static string GetMainBoardID()
        {
            string mainBoardID = VirtualHardInfo.GetMainBoardID();
            if (!string.IsNullOrWhiteSpace(mainBoardID))
                return mainBoardID;

            try
            {
                // Starting from string.Empty means no baseboard rows returns an empty string
                // rather than null; only the first row's SerialNumber is used.
                string result = string.Empty;
                ManagementObjectSearcher Moquery = new ManagementObjectSearcher("select * from Win32_baseboard");
                foreach (var item in Moquery.Get())
                {
                    result = item["SerialNumber"]?.ToString();
                    if (result == null)
                    {
                        result = "";
                    }
                    break;
                }

                return result;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return "";
            }
        }

        /// <summary>
        /// 获取主硬盘Id
        /// </summary>
        /// <returns></returns>
        public static string GetMainHardDiskId()
        {
            string mainHardDiskId = VirtualHardInfo.GetMainHardDiskId();
            if (!string.IsNullOrWhiteSpace(mainHardDiskId))
                return mainHardDiskId;

            try
            {
                //使用WMI获取硬盘的序列号
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");

                string result = null;

                foreach (ManagementObject mo in searcher.Get())
                {
                    // Whitespace around the serial is trimmed; as in GetCpuId, no
                    // Win32_PhysicalMedia rows returns null and a missing serial returns an empty
                    // string.
                    result = mo["SerialNumber"]?.ToString()?.Trim();
                    if (result == null)
                    {
                        result = "";
                    }
                    break;
                }
                return result;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return "";
            }
        }

        /// <summary>
        /// 获取 MAC 地址
        /// </summary>
        /// <returns></returns>
        public static string GetMacAddress()
        {
            string mac = VirtualHardInfo.GetMacAddress();
            if (!string.IsNullOrWhiteSpace(mac))
                return mac;

            try
            {
                string MacAddress = "";

                NCB Ncb;
                Ncb = new NCB();
                // The first NetBIOS call, NCBENUM, fills a LANA_ENUM in unmanaged memory with the
                // adapter numbers to query.
                Ncb.ncb_command = (byte)NCBCONST.NCBENUM;

                int cb = Marshal.SizeOf(typeof(LANA_ENUM));
                Ncb.ncb_buffer = Marshal.AllocHGlobal(cb);
                Ncb.ncb_length = (ushort)cb;

                var nResult = Win32API.Netbios(ref Ncb);
                // The buffer is copied into a managed struct before FreeHGlobal releases it.
                var lana_enum = (LANA_ENUM)Marshal.PtrToStructure(Ncb.ncb_buffer, typeof(LANA_ENUM));
                Marshal.FreeHGlobal(Ncb.ncb_buffer);

                // If enumeration fails, the method returns an empty string without trying WMI;
                // only an exception leads to GetNetworkAdpaterID.
                if (nResult != (char)NCBCONST.NRC_GOODRET)
                    return "";

                for (int i = 0; i < lana_enum.length; i++)
                {
                    // Each adapter is reset before its status is requested, reusing the same NCB;
                    // a failed reset ends the whole method with an empty string even if earlier
                    // adapters succeeded.
                    Ncb.ncb_command = (byte)NCBCONST.NCBRESET;
                    Ncb.ncb_lana_num = lana_enum.lana[i];
                    nResult = Win32API.Netbios(ref Ncb);
                    if (nResult != (char)NCBCONST.NRC_GOODRET)
                        return "";

                    Ncb.ncb_command = (byte)NCBCONST.NCBASTAT;
                    Ncb.ncb_lana_num = lana_enum.lana[i];
                    Ncb.ncb_callname[0] = (byte)'*';

                    // The buffer holds the ADAPTER_STATUS header plus NUM_NAMEBUF (30) NAME_BUFFER
                    // entries, matching the ASTAT layout the call fills.
                    cb = Marshal.SizeOf(typeof(ADAPTER_STATUS)) + Marshal.SizeOf(typeof(NAME_BUFFER)) * (int)NCBCONST.NUM_NAMEBUF;
                    Ncb.ncb_buffer = Marshal.AllocHGlobal(cb);
                    Ncb.ncb_length = (ushort)cb;
                    nResult = Win32API.Netbios(ref Ncb);

                    ASTAT adapter;
                    // Only the ADAPTER_STATUS part is copied out, and this happens before the
                    // buffer is freed.
                    adapter.adapt = (ADAPTER_STATUS)Marshal.PtrToStructure(Ncb.ncb_buffer, typeof(ADAPTER_STATUS));
                    Marshal.FreeHGlobal(Ncb.ncb_buffer);

                    if (nResult == (char)NCBCONST.NRC_GOODRET)
                    {
                        if (i > 0)
                            MacAddress += ":";

                        // Each byte is formatted as uppercase hex right-aligned in two columns, so
                        // 0x0A becomes " A"; the Replace on return turns those padding spaces into
                        // zeros, giving "0A".
                        MacAddress = string.Format("{0,2:X}:{1,2:X}:{2,2:X}:{3,2:X}:{4,2:X}:{5,2:X}",
                                    adapter.adapt.adapter_address[0],
                                    adapter.adapt.adapter_address[1],
                                    adapter.adapt.adapter_address[2],
                                    adapter.adapt.adapter_address[3],
                                    adapter.adapt.adapter_address[4],
                                    adapter.adapt.adapter_address[5]);
                    }
                }

                return MacAddress.Replace(' ', '0');
            }
            catch
            {
                // Any exception in the NetBIOS path falls back to the WMI lookup, and if that
                // throws too the result is empty.
                try
                {
                    return GetNetworkAdpaterID();
                }
                catch
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Returns the MacAddress of the first adapter configuration with IPEnabled set, with the
        /// trailing space trimmed. No such adapter gives an empty string, and a failure returns the
        /// fixed literal below instead of an empty string.
        /// </summary>
        private static string GetNetworkAdpaterID()
        {
            try
            {
                string Mac = "";
                ManagementClass MClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection MObject = MClass.GetInstances();
                foreach (ManagementObject mo in MObject)
                    if ((bool)mo["IPEnabled"])
                    {
                        Mac += mo["MacAddress"].ToString() + " ";
                        break;
                    }
                MObject = null;
                MClass = null;
                return Mac.Trim();
            }
            catch (Exception)
            {
                return "uMnIk";
            }
        }

        /// <summary>
        /// Picks one local IPv4 address by adapter kind, preferring PCI, then USB, then wireless;
        /// within one kind the first address found wins. Adapters without a registry Connection
        /// key, or matching none of the three kinds, are never chosen. The result is null when
        /// nothing qualifies.
        /// </summary>
        public static IPAddress GetLocalDefaultIPAddress()
        {
            IPAddress pciLan = null;
            IPAddress usbLan = null;
            IPAddress others = null;

            NetworkInterface[] networkCards = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface card in networkCards)
            {
                bool funged = false;//匹配到了网卡
                bool isUsb = false; //USB口设备
                bool isWifiWireLess = false;//Wifi或无线网卡

                // The per-adapter Connection key under this network class key holds the
                // PnpInstanceID and MediaSubType values used to classify the card.
                string path = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + card.Id + @"\Connection";
                RegistryKey entry = Registry.LocalMachine.OpenSubKey(path, false);
                if (entry != null)
                {
                    string deviceIdentifier = entry.GetValue("PnpInstanceID", "").ToString();
                    int mediaSubType = Convert.ToInt32(entry.GetValue("MediaSubType", 0));

                    // The PCI test on the device identifier takes priority over MediaSubType;
                    // otherwise MediaSubType 1 is treated as wireless and 2 as USB.
                    if (deviceIdentifier.Length > 3 && deviceIdentifier.Substring(0, 3) == "PCI")
                        funged = true;
                    else if (mediaSubType == 1)
                        isWifiWireLess = true;
                    else if (mediaSubType == 2)
                        isUsb = true;
                }

                // Only interfaces that are up are considered, and only their IPv4 unicast
                // addresses.
                if (card.OperationalStatus == OperationalStatus.Up)
                {
                    IPInterfaceProperties ipInterface = card.GetIPProperties();
                    UnicastIPAddressInformationCollection collection = ipInterface.UnicastAddresses;
                    foreach (UnicastIPAddressInformation uipi in collection)
                    {
                        if (uipi.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            if (funged && pciLan == null)
                                pciLan = uipi.Address;
                            else if (isUsb && usbLan == null)
                                usbLan = uipi.Address;
                            else if (isWifiWireLess && others == null)
                                others = uipi.Address;
                        }
                    }
                }
            }

            if (pciLan != null)
            {
                return pciLan;
            }
            else if (usbLan != null)
            {
                return usbLan;
            }
            else
            {
                return others;
            }
        }

        /// <summary>
        /// Returns the MAC of the first Ethernet interface whose PnpInstanceID starts with "PCI",
        /// formatted with colons. It returns an empty string when none is found or any step throws.
        /// A non-blank VirtualHardInfo value is returned first.
        /// </summary>
        public static string GetMacAddressByNetworkInformation()
        {
            string mac = VirtualHardInfo.GetMacAddress();
            if (!string.IsNullOrWhiteSpace(mac))
                return mac;

            string pathPre = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\";
            string macAddress = string.Empty;
            try
            {
                NetworkInterface[] networkCards = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface card in networkCards)
                {
                    // Interfaces that report an empty physical address are skipped before the
                    // registry is read.
                    if (card.NetworkInterfaceType == NetworkInterfaceType.Ethernet &&
                        card.GetPhysicalAddress().ToString().Length != 0)
                    {
                        string path = pathPre + card.Id + @"\Connection";
                        RegistryKey entry = Registry.LocalMachine.OpenSubKey(path, false);
                        if (entry != null)
                        {
                            string deviceIdentifier = entry.GetValue("PnpInstanceID", "").ToString();
                            int mediaSubType = Convert.ToInt32(entry.GetValue("MediaSubType", 0));
                            if (deviceIdentifier.Length > 3 && deviceIdentifier.Substring(0, 3) == "PCI")
                            {
                                macAddress = card.GetPhysicalAddress().ToString();
                                // PhysicalAddress.ToString gives twelve hex digits with no
                                // separators; inserting at 2, 5, 8, 11 and 14 turns "001122334455"
                                // into "00:11:22:33:44:55".
                                for (int j = 1; j < 6; j++)
                                {
                                    macAddress = macAddress.Insert(3 * j - 1, ":");
                                }
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return macAddress;
        }

        /// <summary>
        /// 获取软件安装目录
        /// </summary>
        /// <param name="CompanyName"></param>
        /// <param name="softName"></param>
        /// <returns></returns>
        public static string GetAppPath(string CompanyName, string softName)
        {
            string regName = string.Empty;
            // On a 64-bit OS the path points into the Wow6432Node branch, where registry entries
            // of 32-bit applications are kept.
            if (Environment.Is64BitOperatingSystem)
            {
                regName = string.Format(@"SOFTWARE\Wow6432Node\{0}\{1}", CompanyName, softName);
            }
            else
            {
                regName = string.Format(@"SOFTWARE\{0}\{1}", CompanyName, softName);
            }
            string strPath = string.Empty;
            try
            {
                // A missing key or AppPath value throws, and the empty catch turns that into an
                // empty string.
                strPath = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regName).GetValue("AppPath").ToString();
            }
            catch
            {
            }
            return strPath;
        }

        /// <summary>
        /// The name of the operating system (its WMI caption), e.g. "Microsoft Windows 10 Pro".
        /// </summary>
        public static string OperatingSystem
        {
            get
            {
                try
                {
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem");
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        // The first row's caption is returned even if it is null; only an
                        // exception or an empty result reaches the OSVersion fallback.
                        return mo["Caption"]?.ToString()?.Trim();
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                return Environment.OSVersion.VersionString;
            }
        }

        /// <summary>
        /// 判断是否是64位操作系统
        /// </summary>
        /// <returns></returns>
        public static bool Is64BitOperatingSystem()
        {
            // Unlike the Environment.Is64BitOperatingSystem check in GetAppPath, this reads the
            // AddressWidth that WMI reports for the processors. The last instance's value decides,
            // and only "64" yields true. No exception is caught here.
            ConnectionOptions options = new ConnectionOptions();
            ManagementScope scope = new ManagementScope("\\\\localhost", options);
            ObjectQuery oq = new ObjectQuery("select AddressWidth from Win32_Processor");
            ManagementObjectSearcher mos = new ManagementObjectSearcher(scope, oq);
            ManagementObjectCollection moc = mos.Get();
            string s = null;
            foreach (ManagementObject o in moc)
            {
                s = o["AddressWidth"].ToString();
            }
            return s.Equals("64");
        }
    }
}
