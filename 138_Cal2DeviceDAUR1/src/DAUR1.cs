/*
 * Adapts a DAUR1Base device link to the IHygrothermogroph interface. InitializeCommunication turns
 * a CommunicationConfiguration into serial or socket CommSettings. Open then builds a DAUR1Base
 * from those settings, but only from serial ones. The read methods send request/response queries
 * through that instance under a shared lock. GetTemperatureHumidityData chains three queries
 * (online probes, measure configs, device state) and maps one probe channel's values to
 * temperature and, when present, humidity.
 */
using System;
using System.Net;
using System.Linq;

using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Environment;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using ProtoData;
using Cal2.Exceptions;
using Cal2.Device.Base;

namespace Cal2.Device.DAUR1
{
    /// <summary>
    /// DAUR1
    /// </summary>
    public class DAUR1 : IHygrothermogroph
    {
        /// <summary>
        /// Holds this instance typed as the interface, so the explicitly implemented members, such
        /// as CommSettings in Open, can be reached without a cast.
        /// </summary>
        private IHygrothermogroph Hygrothermogroph = null;
        private CommSettings _CommSettings = null;
        /// <summary>
        /// Serializes the query sequences in GetTemperatureHumidityData and GetDeviceCode, so their
        /// requests to the shared DAUR1Base do not interleave.
        /// </summary>
        private object _lock = new object();

        // Device
        protected DAUR1Base _DeviceCommInstance = null;

        /// <summary>
        /// 構造函式
        /// </summary>
        public DAUR1()
        {
            this.Hygrothermogroph = this;

            // Replaces the default from the field initializer with the stored "DAUR1" port
            // settings. InitializeCommunication uses these unless its config supplies its own.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("DAUR1");
        }

        #region IDevice Members
        /// <summary>
        /// 設備位址
        /// </summary>
        int Interfaces.Base.IDevice.DeviceAddress
        {
            // The device has no address, so a fixed 0xFF is reported and SetDeviceAddress ignores
            // its argument.
            get { return 0xFF; }
        }

        /// <summary>
        /// 是否支援裝置位址
        /// </summary>
        bool Interfaces.Base.IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        /// <summary>
        /// 設定通信位址
        /// </summary>
        /// <param name="deviceAddress"></param>
        void Interfaces.Base.IDevice.SetDeviceAddress(int deviceAddress)
        {
            // Do nothing
        }

        /// <summary>
        /// 是否支援於Config時, 取得USB設定
        /// </summary>
        bool Interfaces.Base.IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        /// <summary>
        /// 取得裝置 DeviceBase
        /// </summary>
        BaseDevice Interfaces.Base.IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        /// <summary>
        /// 通信設定
        /// </summary>
        CommSettings Interfaces.Base.IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }

        /// <summary>
        /// 取得裝置是否在線狀態, 表示通信埠是否完成開啟動作, 
        /// 並不是和設備的通信有沒有ok.
        /// </summary>
        bool Interfaces.Base.IDevice.Online
        {
            get
            {
                // Before the first successful Open the instance is null, and this reports false
                // instead of throwing.
                return _DeviceCommInstance?.Connected ?? false;
            }
        }

        /// <summary>
        /// 啟動或關閉裝置功能 (用於自動偵測功能)
        /// </summary>
        bool Interfaces.Base.IDevice.Enabled
        {
            get
            {
                // Unlike Online, this reads the instance without a null check, so Open must have
                // created it first.
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// 開啟通信埠連線
        /// </summary>
        /// <returns>TRUE: 開啟成功, FALSE:開啟失敗</returns>
        bool Interfaces.Base.IDevice.Open()
        {
            // Settings must come from InitializeCommunication or the CommSettings setter before
            // opening.
            if (Hygrothermogroph.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication before connecting");
            }
            try
            {
                // Closes a live connection before the instance is replaced, so the old port is
                // released first.
                if (_DeviceCommInstance?.Connected ?? false)
                    _DeviceCommInstance.Close();

                // Only serial settings create a device. With socket or any other settings the cast
                // yields null and Open returns false.
                SerialPortCommSettings csetting = Hygrothermogroph.CommSettings as Selbera.Comm.Core.SerialPortCommSettings;
                if (csetting != null)
                {
                    _DeviceCommInstance = new DAUR1Base(
                        csetting.PortName, csetting.Baudrate, csetting.DataBits, csetting.StopBits, csetting.Parity);

                    // Returns the port-open result. Exceptions from construction or opening are
                    // logged and turned into false.
                    return _DeviceCommInstance.Open();
                }
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

            return false;
        }

        /// <summary>
        /// Close前要發生的事件
        /// </summary>
        void Interfaces.Base.IDevice.OnBeforeClose()
        {
        }

        /// <summary>
        /// 關閉通信埠連線
        /// </summary>
        void Interfaces.Base.IDevice.Close()
        {
            _DeviceCommInstance?.Close();
        }

        bool _IsASyncReceived = false;
        /// <summary>
        /// 是否從設備來了AsyncMessage
        /// </summary>
        bool Interfaces.Base.IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool _IsHandingAsyncMessage = false;
        /// <summary>
        /// 判斷是否為正在處理非同步消息
        /// </summary>
        bool Interfaces.Base.IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandingAsyncMessage; }
        }

        string IEnvironmentDevice.DeviceID
        {
            // Asks the device for its serial number on every read, and gives null when no instance
            // exists yet.
            get { return _DeviceCommInstance?.GetSN(); }
        }

        /// <summary>
        /// 向通信類別註冊AsyncReceived事件
        /// </summary>
        void Interfaces.Base.IDevice.RegisterAsyncReceivedHandler()
        {
        }

        /// <summary>
        /// 取消向通信類別註冊AsyncReceived事件
        /// </summary>
        void Interfaces.Base.IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }
        #endregion

        /// <summary>
        /// Disposes only the underlying communication object. Disposal is skipped when nothing was
        /// opened.
        /// </summary>
        void IDisposable.Dispose()
        {
            ((IDisposable)_DeviceCommInstance?.CommInstance)?.Dispose();
        }

        /// <summary>
        /// Both outputs start as Empty and stay Empty on every false return. A fallback path can
        /// return true with only the temperature set.
        /// </summary>
        bool IHygrothermogroph.GetTemperatureHumidityData(out Temperature t, out Humidity h)
        {
            t = Temperature.Empty;
            h = Humidity.Empty;
            lock (_lock)
            {

                iResponse<OnlineProbes> onlineProbes = _DeviceCommInstance.GetOnlineProbes();
                if (onlineProbes.IsCorrect)
                {
                    iResponse<MeasureConfigInfo> measureConfigInfo = _DeviceCommInstance.GetMeasureConfigInfo();
                    if (measureConfigInfo.IsCorrect)
                    {
                        // The configs with MeasureType 0x01 and 0x02 supply the unit strings for
                        // the first and second measured values. Either may be missing.
                        MeasureConfig tUnit = measureConfigInfo.Result?.MeasureConfigs?.FirstOrDefault(c => c.MeasureType == 0x01);
                        MeasureConfig hUnit = measureConfigInfo.Result?.MeasureConfigs?.FirstOrDefault(c => c.MeasureType == 0x02);

                        iResponse<DeviceState> resp = _DeviceCommInstance.GetDeviceState();
                        // Requires a correct state response with at least one channel before any
                        // probe is matched to a channel.
                        if (resp.IsCorrect &&
                            resp.Result?.CurrentMeasureData?.ChannelMeasureDatas?.Count > 0)
                        {
                            // A probe of type 0x0A is used for both values, but only if both unit
                            // configs were found.
                            OnlineProbeInfo onlineProbe = onlineProbes.Result?.OnlineProbeLists?.FirstOrDefault(p => p.ProbeInfo.MeasureType == 0x0A);
                            if (onlineProbe != null &&
                                tUnit != null &&
                                hUnit != null)
                            {
                                // Links the probe to its data through ChannelIndex. For example, a
                                // probe on channel 2 reads the entry whose ChannelIndex is 2.
                                ChannelMeasureData channelMeasureData = resp.Result.CurrentMeasureData.ChannelMeasureDatas.FirstOrDefault(d => d.ChannelIndex == onlineProbe.ChannelIndex);
                                // Index 0 holds temperature and index 1 holds humidity, so at
                                // least two values are needed.
                                if (channelMeasureData?.MeasureValues?.Length >= 2)
                                {
                                    t = Temperature.Parse(channelMeasureData.MeasureValues[0], Unit.Parse(tUnit.Unit));
                                    h = new Humidity(channelMeasureData.MeasureValues[1], Unit.Parse(hUnit.Unit));
                                    return true;
                                }
                            }
                            else
                            {
                                // Runs when no 0x0A probe exists or a unit config is missing. It
                                // falls back to a 0x01 probe that gives temperature only, and h
                                // stays Empty.
                                onlineProbe = onlineProbes.Result?.OnlineProbeLists?.FirstOrDefault(p => p.ProbeInfo.MeasureType == 0x01);
                                if (onlineProbe != null &&
                                    tUnit != null)
                                {
                                    ChannelMeasureData channelMeasureData = resp.Result.CurrentMeasureData.ChannelMeasureDatas.FirstOrDefault(d => d.ChannelIndex == onlineProbe.ChannelIndex);
                                    if (channelMeasureData?.MeasureValues?.Length >= 1)
                                    {
                                        // Needs only the temperature unit config and one value.
                                        // Even so, the method reports success.
                                        t = Temperature.Parse(channelMeasureData.MeasureValues[0], Unit.Parse(tUnit.Unit));

                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Any failed query, missing probe, missing unit or short value array ends here
                // with false.
                return false;
            }
        }

        bool IEnvironmentDevice.IsExist()
        {
            // Runs without the lock and needs Open to have created the instance.
            return _DeviceCommInstance.IsExist();
        }

        string IEnvironmentDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // Reads the serial number inside the lock. A response that is not correct yields
                // an empty string, not an exception.
                var resp = _DeviceCommInstance.GetSerialNumber();
                if (resp.IsCorrect)
                {
                    return resp.Result;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Default settings, overwritten in the constructor by the stored DAUR1 settings.
        /// </summary>
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        void IEnvironmentDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    // A config that carries its own serial settings replaces the stored ones, and
                    // later calls without them reuse these.
                    _SerialPortConfig = config.SerialPortConfig;
                }
                // The port name always comes from the config, while the line parameters come from
                // _SerialPortConfig.
                _CommSettings = new SerialPortCommSettings(config.SerialPort,
                   _SerialPortConfig.Baudrate,
                   _SerialPortConfig.DataBits,
                   _SerialPortConfig.StopBits,
                   _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw a FormatException on malformed text. Modes
                // other than serial and network leave _CommSettings unchanged.
                _CommSettings = new SocketCommSettings(
                    IPAddress.Parse(config.IPAddress),
                    int.Parse(config.Port),
                    true,
                    10000);
            }
        }
       
    }
}
