/*
 * Keeps a process-wide registry that maps an ACal device type key to the indicator types that
 * device supports. The static constructor registers a fixed set of device types, each keyed by an
 * identifier string and listing one or two ACalIndicator entries. GetByDeviceType looks up one
 * entry, and GetListByIndicatorType searches all entries the other way round. Lookup relies on the
 * key's own equality, and indicator matching relies on ACalIndicator's value equality.
 */
using System.Collections.Generic;
using System.Linq;

namespace MimeZo.Models
{
    /// <summary>
    /// ACal设备类型,指标
    /// </summary>
    public class ACalDeviceIndicator
    {
        /// <summary>
        /// Keys are compared with the default object equality, so an equal string finds the entry.
        /// Register uses Add, which throws on a key that is already present.
        /// </summary>
        public static Dictionary<object, ACalDeviceIndicator> ACalDeviceIndicatorsMapping = new Dictionary<object, ACalDeviceIndicator>();

        static ACalDeviceIndicator()
        {
            // Keys are opaque identifier strings. One indicator may appear under several device
            // types; ITemperatureGauge, for example, is listed twice.
            Register(new ACalDeviceIndicator("A9D27D1BF2DF4585A41DE11A6DC314AB", new List<ACalIndicator>()   // 压力真空压力表
            {
                new ACalIndicator("IPressureGauge"),      //压力
            }));

            Register(new ACalDeviceIndicator("00475EDF9FB3470C8DC814A30593924B", new List<ACalIndicator>()   //铂电阻温度计校准装置
            {
                new ACalIndicator("IPlatinumThermalResistance"),      //温度
            }));
            
            Register(new ACalDeviceIndicator("89852FE28CE446F4AF03A4EFFDBD6D82", new List<ACalIndicator>()   //湿度计校准装置
            {
                new ACalIndicator("ICVDSensor"),      //湿度
            }));
            Register(new ACalDeviceIndicator("0F15ADB1334C4F56A00144ADF5F5079A", new List<ACalIndicator>()   //S型热电偶校准装置
            {
                new ACalIndicator("ISThermocouple"),      //温度
            }));
            Register(new ACalDeviceIndicator("8647FFF6537145499AEDA8238BDF37F5", new List<ACalIndicator>()   //B型热电偶校准装置
            {
                new ACalIndicator("IBThermocouple"),      //温度
            }));
            Register(new ACalDeviceIndicator("E54AB13556034B54813E23A5A2A095F1", new List<ACalIndicator>()   //工业测温仪表
            {
                new ACalIndicator("ITemperatureGauge"),      //温度
            }));
            Register(new ACalDeviceIndicator("1E1C4A76DC084492B6A346BC3177CD37", new List<ACalIndicator>()   //万用表校准装置
            {
                new ACalIndicator("IMultimeter"),      //电流、电压、电阻
                new ACalIndicator("IMultiSource"),      //电流、电压、电阻
            }));
            Register(new ACalDeviceIndicator("26D1AB1D9C74497790B6F9134B0EAC6F", new List<ACalIndicator>()   //电感式露点仪校准装置
            {
                new ACalIndicator("IDewpointMeter"),      //露点
                new ACalIndicator("ITemperatureGauge"),      //温度
            }));
        }

        public ACalDeviceIndicator(object deviceType, List<ACalIndicator> indicators)
        {
            DeviceType = deviceType;
            Indicators = indicators;
        }

        public object DeviceType { get; set; }

        public List<ACalIndicator> Indicators { get; set; }



        /// <summary>
        /// Returns null for an unknown device type rather than throwing. A null deviceType makes
        /// ContainsKey throw ArgumentNullException.
        /// </summary>
        public static ACalDeviceIndicator GetByDeviceType(object deviceType)
        {
            ACalDeviceIndicator retVal = null;
            if (ACalDeviceIndicatorsMapping.ContainsKey(deviceType))
            {
                retVal = ACalDeviceIndicatorsMapping[deviceType];
            }
            return retVal;
        }
        /// <summary>
        /// 根据指标类型获取设备类型列表
        /// </summary>
        public static IEnumerable<ACalDeviceIndicator> GetListByIndicatorType(ACalIndicator acalIndicator)
        {
            // This is a lazy iterator: nothing runs until the result is enumerated, and results
            // follow the dictionary's enumeration order. The == used here is ACalIndicator's
            // overload, so a fresh ACalIndicator("ITemperatureGauge") matches the registered
            // instances and yields two device entries.
            foreach (var deviceIndicator in ACalDeviceIndicatorsMapping.Values)
            {
                if (deviceIndicator.Indicators.Any(i => i == acalIndicator))
                {
                    yield return deviceIndicator;
                }
            }
        }

        private static void Register(ACalDeviceIndicator deviceIndicator)
        {
            ACalDeviceIndicatorsMapping.Add(deviceIndicator.DeviceType, deviceIndicator);
        }
    }
}
