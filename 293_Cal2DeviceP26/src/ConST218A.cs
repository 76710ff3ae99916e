/*
 * Defines the P26c device variant and the communication setup that its subclasses ConST210 and
 * ConST218P inherit. InitializeCommunication turns a CommunicationConfiguration into serial,
 * socket or one of two BLE settings, stored in ISolutionDeviceInterface.CommSettings. Open must
 * run after it, because Open throws while those settings are null. Open then replaces any
 * connected link with a Telveria680A protocol object built from those settings.
 */
using System;
using System.Net;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.P26.Base;
using Cal2.Exceptions;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPG2.DPG4;
#pragma warning disable 1591
 
namespace Cal2.Device.P26
{
    [ConfigurableDevice("4000")]
    public class ConST218A : P26Base, ISolutionDevice, IDevice
    {

        string ISolutionDevice.DeviceID
        {
            get
            {
                return "P26c";
            }
        }

        public ConST218A()
            : base()
        {
            _DeviceInfo = new DeviceInfoBase("P26c");
        }

        /// <summary>
        /// The two BLE work modes set by InitializeCommunication get shorter idle and request
        /// timeouts, and every mode gets two retries. Exceptions other than missing settings are
        /// logged and reported as false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {    
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();
                _DeviceCommInstance = new Telveria680A(ISolutionDeviceInterface.CommSettings);
                if (_DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.WinBleDevice || _DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.WinBleDeviceNative)
                {
                    _DeviceCommInstance.Policy.ReceiveIdleTimeOut = 500;
                    _DeviceCommInstance.Policy.RequestTimeOut = 1000;
                }
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        /// <summary>
        /// 根据通讯设置构造相应的通信参数
        /// </summary>
        /// <param name="config">通讯设置参数</param>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // Modes other than serial, network and Bluetooth leave CommSettings as it was.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // A supplied serial config replaces the stored _SerialPortConfig and is kept for
                // later calls; without one, the previously stored config is used.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(
                    config.SerialPort,
                    _SerialPortConfig.Baudrate,
                    _SerialPortConfig.DataBits,
                    _SerialPortConfig.StopBits,
                    _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and Int32.Parse throw on malformed text, and this method does
                // not catch that exception.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), Int32.Parse(config.Port), true, 2500) 
                { MaxConnectRetryCount = 4 };
            }
            else if (config.CommunicationMode == CommunicationMode.Bluetooth)
            {
                // Colons are stripped from the MAC text and the rest is parsed as hex, so 0A:1B
                // becomes 0A1B, which is 2587. IsBLEDevice picks the settings type: false gives
                // BLECommSettings in WinBleDeviceNative mode, and true gives BLEDCommSettings with
                // the BLED serial port in WinBleDevice mode. Both modes trigger the BLE timeouts
                // in Open.
                if (!config.IsBLEDevice)
                {
                    ISolutionDeviceInterface.CommSettings = new BLECommSettings(
                        ulong.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber),
                        "0000ffe1-0000-1000-8000-00805f9b34fb",
                        "00002ae2-0000-1000-8000-00805f9b34fb",
                        "00002ae1-0000-1000-8000-00805f9b34fb",
                        config.AdvVersion)
                    { WorkMode = CommMode.WinBleDeviceNative };
                }
                else
                {
                    ISolutionDeviceInterface.CommSettings = new BLEDCommSettings(
                        config.BLEDSerialPort,
                        ulong.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber),
                        "0000ffe1-0000-1000-8000-00805f9b34fb",
                        "00002ae2-0000-1000-8000-00805f9b34fb",
                        "00002ae1-0000-1000-8000-00805f9b34fb",
                        config.AdvVersion)
                    { WorkMode = CommMode.WinBleDevice };
                }
            }
        }
    }
}
