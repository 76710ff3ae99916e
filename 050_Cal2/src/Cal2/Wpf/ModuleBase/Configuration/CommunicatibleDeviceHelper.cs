/*
 * Loads descriptions of devices that can communicate from an XML file and turns each entry into a
 * bindable CommunicatibleDeviceInfo. CommunicatibleDeviceHelper reads the file at Cal2FileSystem's
 * path, selects the DUTInfo entries under a named group, and keeps the unknown-device entry and
 * the pressure-scanner list in lazily filled static fields. A device's Logo property calls back
 * into the helper, which finds an image embedded in the assembly of the device's communication
 * type, decodes it into a frozen bitmap and caches it under the device's primary key. Devices are
 * identified by PrimaryKey alone in Equals, GetHashCode, == and != and in the image cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Util;
using System.Windows.Media.Imaging;
using System.Reflection;
using System.IO;
using System.Xml;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.ModuleBase.Configuration
{
    /// <summary>
    /// U版可通讯设备信息
    /// </summary>
    public class CommunicatibleDeviceInfo : SimpleViewModel
    {
        /// <summary>
        /// Sole identity of a device: equality, hashing, the unknown-device check and the image
        /// cache key all use this string.
        /// </summary>
        private String _PrimaryKey;
        /// <summary>
        /// 设备主键，规范与部标DUT设备信息主键，以保证通讯故障报告更新功能有效运作
        /// </summary>
        public String PrimaryKey
        {
            get { return _PrimaryKey; }
            set { SetPropertyValue(ref _PrimaryKey, value, () => PrimaryKey); }
        }

        private Int32 _DUTTypeID;
        public Int32 DUTTypeID
        {
            get { return _DUTTypeID; }
            set { SetPropertyValue(ref _DUTTypeID, value, () => DUTTypeID); }
        }

        private String _Model;
        public String Model
        {
            get { return _Model; }
            set { SetPropertyValue(ref _Model, value, () => Model); }
        }

        private String _Manufacturer;
        public String Manufacturer
        {
            get { return _Manufacturer; }
            set { SetPropertyValue(ref _Manufacturer, value, () => Manufacturer); }
        }

        private String _Description;
        public String Description
        {
            get { return _Description; }
            set { SetPropertyValue(ref _Description, value, () => Description); }
        }

        private String _DisplayName;
        public String DisplayName
        {
            get { return _DisplayName; }
            set { SetPropertyValue(ref _DisplayName, value, () => DisplayName); }
        }

        private String _ResxName;
        public String ResxName
        {
            get { return _ResxName; }
            set { SetPropertyValue(ref _ResxName, value, () => ResxName); }
        }

        /// <summary>
        /// The default of 1 applies only to instances built in code; GetCommunicableDUTDevices
        /// always overwrites it with the value XmlHelper reads from the attribute.
        /// </summary>
        private Int32 _ChannelCount = 1;
        public Int32 ChannelCount
        {
            get { return _ChannelCount; }
            set
            {
                SetPropertyValue(ref _ChannelCount, value, () => ChannelCount);
            }
        }

        /// <summary>
        /// As with ChannelCount, objects loaded from the XML get the value read by XmlHelper rather
        /// than this default.
        /// </summary>
        private Int32 _DefaultChannel = 1;
        public Int32 DefaultChannel
        {
            get { return _DefaultChannel; }
            set
            {
                SetPropertyValue(ref _DefaultChannel, value, () => DefaultChannel);
            }
        }


        /// <summary>
        /// Used as a type name for TypeLoader.GetTypeWithCache; the assembly of the type found
        /// holds the embedded logo resources.
        /// </summary>
        private String _CommunicationLibrary;
        /// <summary>
        /// 通讯模块
        /// </summary>
        public String CommunicationLibrary
        {
            get { return _CommunicationLibrary; }
            set
            {
                SetPropertyValue(ref _CommunicationLibrary, value, () => CommunicationLibrary);

            }
        }

        /// <summary>
        /// Appended to "&lt;assembly name&gt;.Logo." to form the manifest resource name; for
        /// example, assembly Foo with LogoPath x.png gives Foo.Logo.x.png.
        /// </summary>
        private String _LogoPath;
        /// <summary>
        /// 资源文件在模块里的相对路径结构
        /// </summary>
        public String LogoPath
        {
            get { return _LogoPath; }
            set { SetPropertyValue(ref _LogoPath, value, () => LogoPath); }
        }

        private Boolean _IsSelected = false;
        /// <summary>
        /// 用于自动通讯的X90接口查询确认
        /// </summary>
        public Boolean IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue(ref _IsSelected, value, () => IsSelected); }
        }

        private Boolean _IsSupportBoardcast = false;
        /// <summary>
        /// 是否可以使用广播功能
        /// </summary>
        public Boolean IsSupportBoardcast
        {
            get { return _IsSupportBoardcast; }
            set { SetPropertyValue(ref _IsSupportBoardcast, value, () => IsSupportBoardcast); }
        }

        private Int32 _LocalPort;
        /// <summary>
        /// 本地广播端口
        /// </summary>
        public Int32 LocalPort
        {
            get { return _LocalPort; }
            set { SetPropertyValue(ref _LocalPort, value, () => LocalPort); }
        }

        private Int32 _BoardcastPort;
        /// <summary>
        /// 广播端口
        /// </summary>
        public Int32 BoardcastPort
        {
            get { return _BoardcastPort; }
            set { SetPropertyValue(ref _BoardcastPort, value, () => BoardcastPort); }
        }

        private String _BoardcastCommand;
        /// <summary>
        /// 广播命令
        /// </summary>
        public String BoardcastCommand
        {
            get { return _BoardcastCommand; }
            set { SetPropertyValue(ref _BoardcastCommand, value, () => BoardcastCommand); }
        }

        private String _DefaultIPAddress;
        /// <summary>
        /// 默认IP地址
        /// </summary>
        public String DefaultIPAddress
        {
            get { return _DefaultIPAddress; }
            set { SetPropertyValue(ref _DefaultIPAddress, value, () => DefaultIPAddress); }
        }

        private String _DefaultPort;
        /// <summary>
        /// 默认端口
        /// </summary>
        public String DefaultPort
        {
            get { return _DefaultPort; }
            set { SetPropertyValue(ref _DefaultPort, value, () => DefaultPort); }
        }

        private Boolean _IsStable;
        /// <summary>
        /// 设备已经现场验证通过，表示设备稳定
        /// </summary>
        public Boolean IsStable
        {
            get { return _IsStable; }
            set { SetPropertyValue(ref _IsStable, value, () => IsStable); }
        }

        /// <summary>
        /// Computed on each read with no backing field; repeated reads stay cheap only because
        /// GetDeviceImage caches by PrimaryKey. PrimaryKey must be non-null once both strings are
        /// set, since ToString is called on it.
        /// </summary>
        public BitmapImage Logo
        {
            get
            {
                if (!String.IsNullOrEmpty(LogoPath) && !String.IsNullOrEmpty(CommunicationLibrary))
                {
                    return CommunicatibleDeviceHelper.GetDeviceImage(
                        PrimaryKey.ToString(), 
                        CommunicationLibrary, 
                        LogoPath);
                }
                return null;
            }
        }

        /// <summary>
        /// 是否判定为多通道设备
        /// </summary>
        public Boolean IsMulitChannel
        {
            get 
            {
                // A count of 0 or less is treated as single-channel, the same as 1.
                return ChannelCount > 1;
            }
        }

        /// <summary>
        /// 是否未知设备
        /// </summary>
        public Boolean IsUnknownDevice
        {
            get
            {
                // Reading this loads UnknownDevice. If the XML has no unknown entry, that is null
                // and no device counts as unknown.
                CommunicatibleDeviceInfo unknown = CommunicatibleDeviceHelper.UnknownDevice;
                return (unknown != null && PrimaryKey == unknown.PrimaryKey);
            }
        }

        public override string ToString()
        {
            // May return null when the XML entry had no display name.
            return DisplayName;
        }

        /// <summary>
        /// String == is an ordinal, case-sensitive comparison, so keys "a1" and "A1" are different
        /// devices; two devices with null keys are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CommunicatibleDeviceInfo)
            {
                CommunicatibleDeviceInfo source = (CommunicatibleDeviceInfo)obj;
                return source.PrimaryKey == PrimaryKey;
            }
            return false;
        }

        /// <summary>
        /// Devices that are equal share a hash, so hash-based collections can find them by key.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash comes from PrimaryKey, as Equals does, so equal devices land in the same
            // bucket in hash collections.
            return PrimaryKey == null ? 0 : PrimaryKey.GetHashCode();
        }

        /// <summary>
        /// The casts to object make the null checks compare references instead of calling this
        /// operator again, which would recurse. Both null gives true, one null gives false,
        /// otherwise the PrimaryKeys decide.
        /// </summary>
        public static Boolean operator ==(CommunicatibleDeviceInfo r1, CommunicatibleDeviceInfo r2)
        {
            if ((object)r1 != null && (object)r2 != null)
            {
                return r1.PrimaryKey == r2.PrimaryKey;
            }
            else if ((object)r1 == null && (object)r2 == null)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Mirrors == case by case, so a != b is always the negation of a == b.
        /// </summary>
        public static Boolean operator !=(CommunicatibleDeviceInfo r1, CommunicatibleDeviceInfo r2)
        {
            if ((object)r1 != null && (object)r2 != null)
            {
                return r1.PrimaryKey != r2.PrimaryKey;
            }
            else if ((object)r1 == null && (object)r2 == null)
            {
                return false;
            }
            return true;


        }
    }

    /// <summary>
    /// All state is static and shared by the whole process: the two lazily loaded device sources
    /// and the image cache.
    /// </summary>
    public class CommunicatibleDeviceHelper
    {
        private static CommunicatibleDeviceInfo _UnknownDevice;
        /// <summary>
        /// Checked at the start of every XML load, so a file created after start-up is picked up by
        /// any later load that is not already cached.
        /// </summary>
        public static Boolean CommunicatibleDevicesConfigXmlExisted
        {
            get
            {
                return System.IO.File.Exists(Cal2FileSystem.Instance.CommunicatibleDevicesFilePath);
            }
        }

        /// <summary>
        /// 未知设备
        /// </summary>
        public static CommunicatibleDeviceInfo UnknownDevice
        {
            // A null result is not remembered, so when the file or the entry is missing, each read
            // parses the XML again.
            get 
            {
                if (_UnknownDevice == null)
                {
                    _UnknownDevice = GetUnknownDevice();
                }
                return _UnknownDevice; 
            }
        }

        private static List<CommunicatibleDeviceInfo> _PressureScannerDevices;
        public static List<CommunicatibleDeviceInfo> PressureScannerDevices
        {
            get 
            { 
                // An empty list is non-null and so stays cached; the file is read once, and every
                // caller gets the same list instance.
                if (_PressureScannerDevices == null)
                {
                    _PressureScannerDevices = GetPressureScannerDevices();
                }
                return _PressureScannerDevices; 
            }
        }

        /// <summary>
        /// Returns the first DUTInfo under the UnknownDevice group, or null when there is none or
        /// the file is missing.
        /// </summary>
        public static CommunicatibleDeviceInfo GetUnknownDevice()
        {
            return GetCommunicableDUTDevices("UnknownDevice").FirstOrDefault();
        }

        public static List<CommunicatibleDeviceInfo> GetPressureScannerDevices()
        {
            return GetCommunicableDUTDevices("PressureScanner");
        }

        /// <summary>
        /// Parses the whole file on every call and returns an empty list if it does not exist; a
        /// file that is present but malformed makes Load throw to the caller, because nothing here
        /// catches it.
        /// </summary>
        private static List<CommunicatibleDeviceInfo> GetCommunicableDUTDevices(String nodeName)
        {
            List<CommunicatibleDeviceInfo> items = new List<CommunicatibleDeviceInfo>();

            if (!CommunicatibleDevicesConfigXmlExisted)
                return items;

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs or entities that the file references are not fetched
            // while it loads.
            doc.XmlResolver = null;

            doc.Load(Cal2FileSystem.Instance.CommunicatibleDevicesFilePath);

            // nodeName is inserted as is, so it must be a plain element name; "PressureScanner"
            // gives the path //CommunicatibleDevices/PressureScanner/DUTInfo.
            XmlNodeList nodeList = doc.SelectNodes("//CommunicatibleDevices/" + nodeName + "/DUTInfo");
            if (nodeList != null)
            {
                foreach (XmlNode node in nodeList)
                {
                    CommunicatibleDeviceInfo item = new CommunicatibleDeviceInfo();
                    item.PrimaryKey = XmlHelper.GetAttributeStringValue(node, "PrimaryKey");
                    item.DUTTypeID = XmlHelper.GetAttributeIntValue(node, "DUTTypeID");
                    item.Model = XmlHelper.GetAttributeStringValue(node, "Model");
                    item.Manufacturer = XmlHelper.GetAttributeStringValue(node, "Manufacturer");
                    item.Description = XmlHelper.GetAttributeStringValue(node, "Description");
                    item.ResxName = XmlHelper.GetAttributeStringValue(node, "ResxName");
                    item.DisplayName = XmlHelper.GetAttributeStringValue(node, "DisplayName");
                    item.ChannelCount = XmlHelper.GetAttributeIntValue(node, "ChannelCount");
                    item.DefaultChannel = XmlHelper.GetAttributeIntValue(node, "DefaultChannel");
                    item.CommunicationLibrary = XmlHelper.GetAttributeStringValue(node, "CommunicationLibrary");
                    item.LogoPath = XmlHelper.GetAttributeStringValue(node, "LogoPath");
                    item.IsSupportBoardcast = XmlHelper.GetAttributeBooleanValue(node, "IsSupportBoardcast");
                    item.LocalPort = XmlHelper.GetAttributeIntValue(node, "LocalPort");
                    item.BoardcastPort = XmlHelper.GetAttributeIntValue(node, "BoardcastPort");
                    item.BoardcastCommand = XmlHelper.GetAttributeStringValue(node, "BoardcastCommand");
                    // 原来E5160客户机写如此防护命令
                    if (item.PrimaryKey.Equals("10007")) item.BoardcastCommand += "\r\n";
                    item.DefaultIPAddress = XmlHelper.GetAttributeStringValue(node, "DefaultIPAddress");
                    item.DefaultPort = XmlHelper.GetAttributeStringValue(node, "DefaultPort");
                    item.IsStable = XmlHelper.GetAttributeBooleanValue(node, "IsStable");
                    items.Add(item);
                }
            }

            return items;
        }
        /// <summary>
        /// Keyed by device ID and filled only with successfully decoded images; it is never
        /// cleared, so an image stays for the life of the process.
        /// </summary>
        private static Dictionary<String, BitmapImage> caches = new Dictionary<String, BitmapImage>();
        /// <summary>
        /// 根据设备Id,通讯模块与图片名获取设备图片
        /// </summary>
        /// <param name="deviceID"></param>
        /// <param name="assemblyEntry"></param>
        /// <param name="logoPath"></param>
        /// <returns></returns>
        public static BitmapImage GetDeviceImage(String deviceID, String assemblyEntry, String logoPath)
        {
            // A cache hit returns before assemblyEntry and logoPath are looked at, so a second
            // call with the same ID but a different logo still gets the first image.
            if (String.IsNullOrWhiteSpace(deviceID)) return null;
            else
                if (caches.ContainsKey(deviceID)) return caches[deviceID];
            BitmapImage img = null;
            // Any exception from type loading, reading or decoding is swallowed and img is
            // returned, usually null. Failures are never cached, so a later call tries again.
            try
            {
                if (!String.IsNullOrEmpty(logoPath))
                {
                    Type type = TypeLoader.GetTypeWithCache(assemblyEntry);

                    if (type != null)
                    {
                        Assembly assembly = type.Assembly;
                        // Disposing the stream is enough; the reader wraps it and the bytes are
                        // copied out before the block ends.
                        using (Stream stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".Logo." + logoPath))
                        {
                            // A missing resource returns null before caching, so the lookup is
                            // repeated on each call for that device.
                            if (stream == null) return null;
                            BinaryReader reader = new BinaryReader(stream);
                            // Reads the whole resource in one call; the length is cast to Int32,
                            // so resources are assumed to fit in an int.
                            img = GetImage(reader.ReadBytes((Int32)stream.Length));
                        }
                    }
                }
                if (img != null) caches.Add(deviceID, img);
            }
            catch
            {
            }
            return img;
        }
        /// <summary>
        /// 通过数据流获取图片
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static BitmapImage GetImage(byte[] data)
        {
            // A null array returns null, which GetDeviceImage then leaves out of the cache.
            if (data == null) return null;
            BitmapImage img = new BitmapImage();
            img.BeginInit();
            // OnLoad decodes the whole image during EndInit, so the bitmap does not depend on the
            // MemoryStream afterwards.
            img.CacheOption = BitmapCacheOption.OnLoad;
            img.StreamSource = new MemoryStream(data);
            img.EndInit();
            // Freezing makes the bitmap read-only and usable from any thread, which matters
            // because the cached instance is handed to every caller.
            img.Freeze();
            return img;

        }
    }
}
