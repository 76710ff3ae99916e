/*
 * Declares a temperature-field test device that works as a data-acquisition scanner. Callers
 * configure the model and the scan settings, assign channel profiles, set the device clock, then
 * start, pause or stop scanning and pull channel data paired with time ticks for a given time. The
 * DeviceInterface attribute registers the interface in the temperature device interface group.
 */
using System;
using System.Collections.Generic;


using Cal2.Device.Base.Attributes;
using Cal2.Device.Base;
using Cal2.Device.Base.TempFieldTestDevice;


namespace Cal2.Device.Interfaces.TempFieldTest
{
    /// <summary>
    /// 热口强上面的测试设备接口, 用来支持BKM+的三个任务
    /// 前端设备支持
    /// </summary>
    [DeviceInterface(5000, "ITempFieldTestDevice", "TempFieldTestDevice", "LANG_DEVICE_INTERFACES_TEMPERATURE_FIELD_TEST_DEVICE",
     500, "Temperature Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_TEMPERATURES",
     "LANG_LABDEVICE_TECHNICALINDICATOR_MULTIMETER_MEASUREMENT"
      , "TEMPFILED:5000,Temperature Field Test Device,LANG_SOLUTIONDEVICE_ARGUMENT_TEMPERATURE_FILED_TEST_DEVICE")]
    public interface ITempFieldTestDevice
    {
        bool SetDAQModel();
        bool StartDAQScan();
        bool PauseDQAScan();
        bool StopDAQScan();

        List<string> GetDAQScanChanels();

        DAQScanConfig GetDAQScanConfig();
        bool SetDAQScanConfig(DAQScanConfig config);

        /// <summary>
        /// 设置当前系统时间
        /// </summary>
        bool SetSystemDateTiem(DateTime time);

       List<ChannelDatasWithTimeTick> GetAllMeasureValue(DateTime time);
       bool SetChannelProfile(List<Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase> boardProfile, bool isCloseOtherChannel);

       /// <summary>
       /// Capability check that callers can use before issuing the DAQ scan calls above.
       /// </summary>
       bool IsSupportDAQScan();
    }
}
