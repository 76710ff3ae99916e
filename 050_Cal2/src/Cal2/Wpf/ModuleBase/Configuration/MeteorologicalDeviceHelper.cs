/*
 * Loads descriptions of meteorological and pressure devices from the system's XML config file into
 * CommunicableDUTDeviceInfo objects, grouped by device category. Each category list is read on
 * first access and then kept in a static field. Most categories are read only when the matching
 * ACalProductInfo flag is set, pressure for the barometers and pressure gauge, temperature for the
 * thermometer and humidity for the humidity sensor; the dew point meter has no such check. Logo
 * images are found as resources embedded in the device's communication assembly, decoded, frozen
 * and cached by device ID in this class's own dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Cal2.Util;
using System.Windows.Media.Imaging;
using System.Reflection;
using System.IO;

namespace Cal2.Wpf.ModuleBase.Configuration
{
    /// <summary>
    /// U版可通讯设备信息
    /// </summary>
    public class MeteorologicalDeviceHelper
    {
        /// <summary>
        /// Filled on first read of UnknownDevice; stays null when the file has no unknown entry.
        /// </summary>
        private static CommunicableDUTDeviceInfo _UnknownDevice;
        public static Boolean MeteorologicalDeviceConfigXmlExisted
        {
            get
            {
                return System.IO.File.Exists(Cal2FileSystem.Instance.SystemMeteorologicalDeviceConfigFile);
            }
        }

        /// <summary>
        /// 未知设备
        /// </summary>
        public static CommunicableDUTDeviceInfo UnknownDevice
        {
            get
            {
                // A null result is not kept, so each read with no unknown entry parses the file
                // again.
                if (_UnknownDevice == null)
                {
                    _UnknownDevice = GetUnknownDevice();
                }
                return _UnknownDevice;
            }
        }

        private static List<CommunicableDUTDeviceInfo> _StandardDigitalBarometer;
        public static List<CommunicableDUTDeviceInfo> StandardDigitalBarometer
        {
            get
            {
                // The product flag is checked only on first access; the resulting list, even if
                // empty, is kept and shared by all callers.
                if (_StandardDigitalBarometer == null)
                {
                    _StandardDigitalBarometer = GetStandardDigitalBarometer();
                }
                return _StandardDigitalBarometer;
            }
        }

        private static List<CommunicableDUTDeviceInfo> _WorkDigitalBarometer;
        public static List<CommunicableDUTDeviceInfo> WorkDigitalBarometer
        {
            get
            {
                if (_WorkDigitalBarometer == null)
                {
                    _WorkDigitalBarometer = GetWorkDigitalBarometer();
                }
                return _WorkDigitalBarometer;
            }
        }

        private static List<CommunicableDUTDeviceInfo> _DigitalThermometer;
        public static List<CommunicableDUTDeviceInfo> DigitalThermometer
        {
            get
            {
                if (_DigitalThermometer == null)
                {
                    _DigitalThermometer = GetDigitalThermometer();
                }
                return _DigitalThermometer;
            }
        }

        private static List<CommunicableDUTDeviceInfo> _DewPointMeter;
        public static List<CommunicableDUTDeviceInfo> DewPointMeter
        {
            get
            {
                if (_DewPointMeter == null)
                {
                    _DewPointMeter = GetDewPointMeter();
                }
                return _DewPointMeter;
            }
        }

        private static List<CommunicableDUTDeviceInfo> _HumiditySensor;
        public static List<CommunicableDUTDeviceInfo> HumiditySensor
        {
            get
            {
                if (_HumiditySensor == null)
                {
                    _HumiditySensor = GetHumiditySensor();
                }
                return _HumiditySensor;
            }
        }

        private static List<CommunicableDUTDeviceInfo> _DigitalPressureGauge;
        public static List<CommunicableDUTDeviceInfo> DigitalPressureGauge
        {
            get
            {
                if (_DigitalPressureGauge == null)
                {
                    _DigitalPressureGauge = GetDigitalPressureGauge();
                }
                return _DigitalPressureGauge;
            }
        }

        public static CommunicableDUTDeviceInfo GetUnknownDevice()
        {
            return GetCommunicableDUTDevices("UnknownDevice").FirstOrDefault();
        }

        public static List<CommunicableDUTDeviceInfo> GetStandardDigitalBarometer()
        {
            // When IsPressureMet is false, the file is not opened and a new empty list is
            // returned.
            if (ACalProductInfo.IsPressureMet)
                return GetCommunicableDUTDevices("StandardDigitalBarometer");
            else
                return new List<CommunicableDUTDeviceInfo>();
        }

        public static List<CommunicableDUTDeviceInfo> GetWorkDigitalBarometer()
        {
            if (ACalProductInfo.IsPressureMet)
                return GetCommunicableDUTDevices("WorkDigitalBarometer");
            else
                return new List<CommunicableDUTDeviceInfo>();
        }

        public static List<CommunicableDUTDeviceInfo> GetDigitalThermometer()
        {
            if (ACalProductInfo.IsTemperatureMet)
                return GetCommunicableDUTDevices("DigitalThermometer");
            else
                return new List<CommunicableDUTDeviceInfo>();
        }

        public static List<CommunicableDUTDeviceInfo> GetDewPointMeter()
        {
            // Unlike the other categories, this one is read whatever the product flags are.
            return GetCommunicableDUTDevices("DewPointMeter");
        }

        public static List<CommunicableDUTDeviceInfo> GetHumiditySensor()
        {
            if (ACalProductInfo.IsHumidityMet)
                return GetCommunicableDUTDevices("HumiditySensor");
            else
                return new List<CommunicableDUTDeviceInfo>();
        }

        public static List<CommunicableDUTDeviceInfo> GetDigitalPressureGauge()
        {
            if (ACalProductInfo.IsPressureMet)
                return GetCommunicableDUTDevices("DigitalPressureGauge");
            else
                return new List<CommunicableDUTDeviceInfo>();
        }


        /// <summary>
        /// Parses the whole file per call and returns an empty list if it is missing; Load
        /// exceptions on a bad file reach the caller. Only the identity, channel, library and logo
        /// attributes are read, so ResxName, the broadcast settings, the default address and port,
        /// and IsStable are not set here.
        /// </summary>
        private static List<CommunicableDUTDeviceInfo> GetCommunicableDUTDevices(String nodeName)
        {
            List<CommunicableDUTDeviceInfo> items = new List<CommunicableDUTDeviceInfo>();

            if (!MeteorologicalDeviceConfigXmlExisted)
                return items;

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs or entities that the file references are not
            // fetched.
            doc.XmlResolver = null;

            doc.Load(Cal2FileSystem.Instance.SystemMeteorologicalDeviceConfigFile);

            // For example, "DewPointMeter" gives the path
            // //MeteorologicalDevices/DewPointMeter/DUTInfo.
            XmlNodeList nodeList = doc.SelectNodes("//MeteorologicalDevices/" + nodeName + "/DUTInfo");
            if (nodeList != null)
            {
                foreach (XmlNode node in nodeList)
                {
                    CommunicableDUTDeviceInfo item = new CommunicableDUTDeviceInfo();
                    item.PrimaryKey = XmlHelper.GetAttributeStringValue(node, "PrimaryKey");
                    item.DUTTypeID = XmlHelper.GetAttributeIntValue(node, "DUTTypeID");
                    item.Model = XmlHelper.GetAttributeStringValue(node, "Model");
                    item.Manufacturer = XmlHelper.GetAttributeStringValue(node, "Manufacturer");
                    item.Description = XmlHelper.GetAttributeStringValue(node, "Description");
                    item.DisplayName = XmlHelper.GetAttributeStringValue(node, "DisplayName");
                    item.ChannelCount = XmlHelper.GetAttributeIntValue(node, "ChannelCount");
                    item.DefaultChannel = XmlHelper.GetAttributeIntValue(node, "DefaultChannel");
                    item.CommunicationLibrary = XmlHelper.GetAttributeStringValue(node, "CommunicationLibrary");
                    item.LogoPath = XmlHelper.GetAttributeStringValue(node, "LogoPath");
                    items.Add(item);
                }
            }

            return items;
        }
        /// <summary>
        /// Separate from CommunicatibleDeviceHelper's cache, so the same device ID is cached
        /// independently in each helper.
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
            // Blank IDs return null uncached; a cache hit ignores assemblyEntry and logoPath, so
            // the first image stored for an ID always wins.
            if (String.IsNullOrWhiteSpace(deviceID)) return null;
            else
                if (caches.ContainsKey(deviceID)) return caches[deviceID];
            BitmapImage img = null;
            // All exceptions are swallowed and img is returned; failures are not cached, so later
            // calls retry.
            try
            {
                if (!String.IsNullOrEmpty(logoPath))
                {
                    Type type = TypeLoader.GetTypeWithCache(assemblyEntry);

                    if (type != null)
                    {
                        Assembly assembly = type.Assembly;
                        // Resource name is "<assembly name>.Logo." followed by logoPath; a missing
                        // resource returns null and is not cached.
                        using (Stream stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".Logo." + logoPath))
                        {
                            if (stream == null) return null;
                            BinaryReader reader = new BinaryReader(stream);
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
            if (data == null) return null;
            BitmapImage img = new BitmapImage();
            img.BeginInit();
            // OnLoad finishes decoding in EndInit, so the bitmap no longer needs the MemoryStream.
            img.CacheOption = BitmapCacheOption.OnLoad;
            img.StreamSource = new MemoryStream(data);
            img.EndInit();
            // Frozen so that the cached bitmap, shared by all callers, is read-only and usable
            // across threads.
            img.Freeze();
            return img;

        }
    }
}
