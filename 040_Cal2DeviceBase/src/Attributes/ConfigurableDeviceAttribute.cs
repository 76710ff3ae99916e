/*
 * Marks a device class with the device type it belongs to, either Unknown by default or one parsed
 * from a numeric type ID given as text.
 */
using System;

namespace Cal2.Device.Base.Attributes
{
    /// <summary>
    /// 指定设备类型，如果没指定，默认为Unknown类型
    /// </summary>
    public class ConfigurableDeviceAttribute : Attribute
    {
        public ConfigurableDeviceAttribute()
        {
            BelongDeviceType = DeviceType.Unknown;
        }

        public ConfigurableDeviceAttribute(string deviceTypeID)
        {
            int id;

            // If the text is not an integer, BelongDeviceType is left at its type's default
            // instead of being set to DeviceType.Unknown as the parameterless constructor does.
            if (int.TryParse(deviceTypeID, out id))
            {
                this.BelongDeviceType = DeviceType.Parse(id);
            }
        }

        public DeviceType BelongDeviceType { get; private set; }
    }
}
