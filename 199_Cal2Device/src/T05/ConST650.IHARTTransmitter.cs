/*
 * Implements HART and fieldbus transmitter access for the same device and also supplies fixed
 * range and accuracy text. Every transmitter method that touches the device holds _lock, so
 * connecting, polling and querying never overlap between threads. For type ID 22001020, connecting
 * powers 24V when needed, starts a HART search, polls for found devices, connects to the first one
 * and polls until the link is reported. The other known type IDs simply report success.
 * GetTransmitterDeviceInfo connects first and then parses a delimited info string into a
 * TransmitterDeviceInfo.
 */
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.PCB.Data;
using Selbera.Domain.Thermology;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using IAutoMeasuringWire3RTD = Cal2.Device.Interfaces.Temperatures.IAutoMeasuringWire3RTD;

namespace Cal2.Device.T05
{
    public partial class ConST650
    {
        #region IFieldbusTransmitter 成员

        /// <summary>
        /// Returns false for any type ID not listed in the switch.
        /// </summary>
        bool IFieldbusTransmitter.ConnectTransmitter(int transmitterTypeID, bool reConnect, CancellationTokenSource cancellationTokenSource)
        {
            lock (_lock)
            {
                bool result = false;
                switch (transmitterTypeID)
                {
                    case 22001010:
                #region HART连接
                        result = true;
                        break;
                    case 22001020:
                        // An existing HART link is reused without searching again.
                        if (this.IsHARTTransmitterConnected())
                        {
                            result = true;
                        }
                        else
                        {
                            // The 24V supply is switched on when the status query reports it off
                            // and also when the query itself fails.
                            if (!_DeviceCommInstance.Is24VOpen().IsCorrect)
                                _DeviceCommInstance.Open24V();
                            _DeviceCommInstance.SearchHart(SearchState.StartSearch);
                            // Starting at -1 with the loop condition times <= 10 gives at most 12
                            // polls, 300 ms apart, about 3.6 s in all. If the loop exits because
                            // of that limit, times is 11. If a device is found, the loop breaks
                            // with times still 10 or less, so the check below means "a device was
                            // found".
                            int times = -1;
                            iResponse<List<int>> searchResult;
                            do
                            {
                                System.Threading.Thread.Sleep(300);
                                searchResult = _DeviceCommInstance.GetHartDevices();
                                if (searchResult.IsCorrect && searchResult.Result.Count > 0)
                                {
                                    break;
                                }
                                times++;
                            } while (times <= 10);
                            // Only the first device returned by the search is connected.
                            if (times <= 10 && _DeviceCommInstance.ConnectHartDevice(searchResult.Result[0]).IsCorrect)
                            {
                                // This poll allows 21 tries, with times going from -1 to 19, 300
                                // ms apart, about 6.3 s. The result stays false if the link is
                                // never reported.
                                times = -1;
                                do
                                {
                                    Thread.Sleep(300);
                                    if (this.IsHARTTransmitterConnected())
                                    {
                                        result = true;
                                        break;
                                    }
                                    times++;
                                } while (times < 20);
                            }
                        }
                        break;
                #endregion
                    case 22001030:
                    case 22001040:
                        result = true;
                        break;
                }
                return result;
            }

        }
        /// <summary>
        /// True only when the query succeeded and the device reported a connection; a failed query
        /// counts as not connected.
        /// </summary>
        private bool IsHARTTransmitterConnected()
        {
            var resCommand = _DeviceCommInstance.IsHartDeviceConnected();
            return resCommand.IsCorrect && resCommand.Result;
        }
        /// <summary>
        /// Only type 22001020 queries the device; types 22001010, 22001030 and 22001040 always
        /// report online, and unknown IDs report offline.
        /// </summary>
        bool IFieldbusTransmitter.IsTransmitterOnline(int transmitterTypeID)
        {
            lock (_lock)
            {
                bool result = false;
                switch (transmitterTypeID)
                {
                    case 22001010:
                        #region HART连接
                        result = true;
                        break;
                        #endregion
                    case 22001020:
                        result = IsHARTTransmitterConnected();
                        break;
                    case 22001030:
                    case 22001040:
                        result = true;
                        break;
                }
                return result;
            }
        }
        #endregion
        #region IHARTTransmitter 成员

        /// <summary>
        /// Maps a process type ID to a HART item. IDs matching none of the four fall back to PV. If
        /// the device query fails, PhysicalQuantity.Empty is returned instead of null.
        /// </summary>
        PhysicalQuantity IHARTTransmitter.GetHARTProcessValue(int hartProcessTypeID)
        {
            lock (_lock)
            {
                PhysicalQuantity value = PhysicalQuantity.Empty;
                Selbera.Comm.HartProtocal.HartProcessItem item = Selbera.Comm.HartProtocal.HartProcessItem.PV;
                if (hartProcessTypeID == HART.PV.ID)
                {
                    item = Selbera.Comm.HartProtocal.HartProcessItem.PV;
                }
                else if (hartProcessTypeID == HART.AO.ID)
                {
                    item = Selbera.Comm.HartProtocal.HartProcessItem.AO;
                }
                else if (hartProcessTypeID == HART.Percent.ID)
                {
                    item = Selbera.Comm.HartProtocal.HartProcessItem.Percent;
                }
                else if (hartProcessTypeID == HART.LOOP.ID)
                {
                    item = Selbera.Comm.HartProtocal.HartProcessItem.LOOP;
                }

                var resCommand = _DeviceCommInstance.GetHartDeviceProcessInfo(item);
                if (resCommand.IsCorrect)
                {
                    value = PhysicalQuantity.CreateRightInstance(resCommand.Result.Value, resCommand.Result.Unit);
                }
                return value;
            }
        }
        /// <summary>
        /// Reports success without sending anything to the transmitter; SetHartProcessDisplay below
        /// does the same.
        /// </summary>
        bool IHARTTransmitter.SetHARTParameter(string parameterID, string parameterValue)
        {
            lock (_lock)
            {
                return true;
            }
        }

        bool IHARTTransmitter.SetHartProcessDisplay(Selbera.Comm.HartProtocal.HartProcessItem item)
        {
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// Connects first, with reConnect set to false and no cancellation source, and returns null
        /// if that fails. C# locks are re-entrant on the same thread, so if that call reaches this
        /// object's own ConnectTransmitter, taking _lock a second time does not block. Only type
        /// 22001020 fills in device information; the other types return null even after a
        /// successful connect.
        /// </summary>
        TransmitterDeviceInfo IFieldbusTransmitter.GetTransmitterDeviceInfo(int transmitterTypeID)
        {
            lock (_lock)
            {
                TransmitterDeviceInfo deviceInfo = null;
                if ((ISolutionDeviceInterface as IHARTTransmitter).ConnectTransmitter(transmitterTypeID, false, null))
                {
                    switch (transmitterTypeID)
                    {
                        case 22001010:
                            break;
                        case 22001020:
                            #region HART
                            var res = this._DeviceCommInstance.GetHartDeviceAllInfo();
                            if (res.IsCorrect)
                            {
                                // Expects at least three ';' sections, each split on '|'. Device
                                // section: tag, manufacturer, name, serial. Sensor section: index
                                // 1 unit, 2 lower limit, 3 upper limit, 4 resolution. Transmitter
                                // section: index 4 transfer function. Shorter sections leave the
                                // result null.
                                string[] pars = res.Result.Split(new char[] { ';' });
                                if (pars.Length > 2)
                                {
                                    string[] deviceInfoT = pars[0].Split(new char[] { '|' });
                                    string[] sensorInfo = pars[1].Split(new char[] { '|' });
                                    string[] transmitterInfo = pars[2].Split(new char[] { '|' });
                                    if (deviceInfoT.Length > 3 && sensorInfo.Length > 4 && transmitterInfo.Length > 4)
                                    {
                                        // Any parse failure discards the partly filled object, so
                                        // callers get either complete information or null.
                                        try
                                        {
                                            deviceInfo = new TransmitterDeviceInfo();
                                            deviceInfo.Tag = deviceInfoT[0];
                                            deviceInfo.Manufacturer = deviceInfoT[1];
                                            deviceInfo.Name = deviceInfoT[2];
                                            deviceInfo.SerialNumber = deviceInfoT[3];
                                            deviceInfo.DUTRange = new TemperatureRange(double.Parse(sensorInfo[2])
                                                , double.Parse(sensorInfo[3]), TemperatureUnit.Parse(sensorInfo[1]));
                                            deviceInfo.Resolution = double.Parse(sensorInfo[4]);
                                            // The transfer function is Linear when the text
                                            // contains "0" or "Linear", and Square otherwise. For
                                            // example, "Linear" or "10" gives Linear, while "1"
                                            // gives Square.
                                            deviceInfo.TransferFunction = transmitterInfo[4].Contains("0") || transmitterInfo[4].Contains("Linear") ? DomainModel.TransferFunction.Linear : DomainModel.TransferFunction.Square;
                                        }
                                        catch { deviceInfo = null; }
                                    }
                                }
                            }
                            #endregion
                            break;
                        case 22001030:
                        case 22001040:
                            break;
                    }
                }
                return deviceInfo;
            }
        }

        /// <summary>
        /// Reports success without sending anything to the device.
        /// </summary>
        bool IFieldbusTransmitter.DisconnectTransmitter(int transmitterTypeID)
        {
            return true;
        }

        #endregion

        #region IMultimeterAccuracyInfo 成员

        /// <summary>
        /// Returns three lines: voltage, resistance and current ranges.
        /// </summary>
        string IMultimeterAccuracyInfo.GetRangeInfo()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.AppendLine("(-75~75)mV");
            builder.AppendLine("(0~4000)Ω");
            builder.Append("(-30~30)mA");
            return builder.ToString();
        }

        /// <summary>
        /// The resistance accuracy is split at 25 Ω into two lines, so this text has four lines
        /// while the range text has three.
        /// </summary>
        string IMultimeterAccuracyInfo.GetAccuracyInfo()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.AppendLine("±(0.01%RD+5µV)");
            builder.AppendLine("±2.0mΩ@(0~25)Ω");
            builder.AppendLine("±0.004%RD@(25~4000)Ω");
            builder.Append("±(0.01%RD+2µA)");
            return builder.ToString();
        }

        #endregion
        #region IAutoMeasuringWire3RTD 成员

        /// <summary>
        /// Reports true, while IsSupportChangingChannelWiringMethodCommand below reports false.
        /// Callers that check that flag before calling SwitchChannel avoid its exception.
        /// </summary>
        bool IAutoMeasuringWire3RTD.HardwareMeasuringWirewoundResistance
        {
            get
            {
                return true;
            }
        }

        bool IAutoMeasuringWire3RTD.IsSupportChangingChannelWiringMethodCommand
        {
            get
            {
                return false;
            }
        }

        bool IAutoMeasuringWire3RTD.SwitchChannel(int channelNum, int wiringMethod)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
