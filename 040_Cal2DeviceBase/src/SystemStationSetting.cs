/*
 * Holds one mutable static flag, enabled by default and shared application-wide.
 */
namespace Cal2.Device.Base
{
    public class SystemStationSetting
    {
        public static bool EnablePressureTransmitter = true;
    }
}
