/*
 * Turns acquisition-device readings into calibration data for single channels, switch states, and
 * scanned standard-plus-switch groups. Every device exchange except the profile upload runs under
 * _lock, and raw sample lists go through GetMeasureValue for averaging or filtering. Switch
 * reading starts a scan on channel 1 of a box, either singly or cascaded over several boxes. The
 * last scanned channel is recorded in CurrentChannel, and isScanningSwitchChannels lets repeated
 * start or stop calls return early. Three-wire RTD lead resistance is measured once and cached in
 * channel.r, so later reads can report Ra and Rb without switching wiring again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.TemperatureMultipexSwitch;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;

using Cal2.Device.Interfaces.Base;

using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Extends;

using Cal2.Device.Interfaces.Electrics;

using Cal2.Device.Interfaces.Pressure;

using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Temperatures.Function;

using Cal2.Device.Base.Multimeters;

using Selbera.Comm.Devices;

using Selbera.Comm.Data.TAU;

using Cal2.MetrologyBase.Electricity;

using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using Cal2.Device.Interfaces.TempFieldTest;
using Cal2.MetrologyBase.Electricity.Switch;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Resistance = Cal2.MetrologyBase.Electricity.Resistance;
using Unit = Selbera.Domain.Unit;
using DIFunctionChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionChannelConfig;
using DIFunctionRTDChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionRTDChannelConfig;
using DIFunctionTCChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionTCChannelConfig;
using DIReading = Selbera.Comm.Devices.DMM.Data.DIReading;
using DIScanInfo = Selbera.Comm.Devices.DMM.Data.DIScanInfo;
using DISwitchRTDReading = Selbera.Comm.Devices.DMM.Data.DISwitchRTDReading;
using DISwitchTCReading = Selbera.Comm.Devices.DMM.Data.DISwitchTCReading;
using DITCReading = Selbera.Comm.Devices.DMM.Data.DITCReading;
using NPLCType = Selbera.Comm.Devices.DMM.Data.NPLCType;
using ChannelNumber = Selbera.Comm.Devices.TAU.ChannelNumber;
using ResistanceRange = Cal2.MetrologyBase.Electricity.ResistanceRange;
using Switch = Cal2.MetrologyBase.Electricity.Switch.Switch;

namespace Cal2.Device.SOLTAFEN
{
    public partial class SOLTAFEN685 : MultimeterBase,
        IMultiChannelTemperatureCollector, IMultimeterWithMultiChannel,
        IPressureMultiplexSwitch,IPressureSwitchOfChannelCount,IPressureSwitchOfSetChannel,ITestPressureSwitchOfBELLEMEX,IMultiSwitchOfMeasuringGear, IMultiZero, IGetDataAcquisitionChannelProfile,
        ISetDataAcquisitionChannelProfile, IReadingMultiChannelData,
        IEffectiveReadingTemperatureSwitchValue,IReadingCascadeChannelTemperatureSwitchValue,
        IInnerColdJunctionCompensator, IDataAcquisitionRate, ICurrentCommutation, IThreeWireResistanceCurrentCommutation,
        IAutoMeasuringWire3RTD,ISharingDevice,IInstallDriver,ISmartConnection,IMultimeterAccuracyInfo,ISuperMeasurementMode,
        ITempFieldTestDevice,
        ICalibratorTask,ILargeGearMeasureRTD
    {
        #region IReadingMultiChannelData 成员提供对多通道数据的接口。

        /// <summary>
        /// Returns null on a failed exchange, a non-finite filtered value, an unknown unit, or any
        /// exception. Otherwise it returns the filled data. analysis is always a fresh object, so
        /// callers can still inspect what was exchanged after a null result.
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetChannelData(DataAcquisitionChannelInfoBase channel, out DataAcquistionChannelDataAnalysis analysis)
        {
            // The lock statement is re-entrant for the same thread, so GetSwitchChannelData can
            // call this method while already holding _lock.
            lock (_lock)
            {
                analysis = new DataAcquistionChannelDataAnalysis();
                try
                {
                    var n_channel = GetTAUChannelNumber(channel);

                    // No channel is selected here; the reading is whatever the device currently
                    // measures, taken channel.Times times.
                    var getDataResponse = this._DeviceCommInstance.GetMeasureValue(channel.Times);

                    // Sent commands and raw replies are copied before the correctness check, so
                    // failed exchanges are recorded too.
                    if (getDataResponse.Content.Count > 0)
                    {
                        analysis.SendContents = (from t in getDataResponse.Content select t.GetCommandString()).ToList();
                        analysis.ResultContents = (from t in getDataResponse.Content select t.GetResultString()).ToList();
                    }

                    if (getDataResponse.IsCorrect && getDataResponse.Result != null)
                    {
                        DIReading data = getDataResponse.Result;

                        var pData = new DataAcquisitionChannelData();

                        // A non-zero sub-channel index means the request targets a channel on a
                        // second-level expansion module. In that case the parent channel number
                        // and the board number are compared as well. ChannelInfo is attached only
                        // when all numbers resolved by GetTAUChannelNumber agree with the request.
                        if (n_channel.SubChannelIndex.HasValue && n_channel.SubChannelIndex != 0)//请求第一级通道为第二级扩展模块一个通道的话 
                        {
                            var myChannelInfo = channel as DataAcquisitionSubChannelInfo;
                            if (myChannelInfo.ChannelNumber == n_channel.SubChannelIndex.Value && (myChannelInfo.ParentChannelInfo as DataAcquisitionChannelInfo).ChannelNumber == n_channel.ChannelIndex && myChannelInfo.ParentChannelInfo.BoardInfo.BoardNumber == n_channel.BoxIndex)
                            {
                                pData.ChannelInfo = myChannelInfo;
                            }
                        }
                        else
                        {
                            var myChannelInfo = channel as DataAcquisitionChannelInfo;
                            if (myChannelInfo.ChannelNumber == n_channel.ChannelIndex && myChannelInfo.BoardInfo.BoardNumber == n_channel.BoxIndex)
                            {
                                pData.ChannelInfo = myChannelInfo;
                            }
                        }

                        var str_build = new StringBuilder();
                        // Thermocouple readings bring cold-junction values along with the voltage
                        // samples. Both are reduced through GetMeasureValue, and either one being
                        // NaN or infinite makes the whole read fail.
                        if (data is DITCReading)//热电偶时读取的数值将带冷端
                        {
                            DITCReading temperatureData = data as DITCReading;

                            str_build.AppendLine($"Channel: {data.ChannelName}");
                            str_build.AppendLine($"Values: {string.Join(",", data.Values)}");
                            str_build.AppendLine($"ValuesFiltered: {string.Join(",", data.ValuesFiltered)}");
                            str_build.AppendLine($"Unit: {Unit.Parse((int)data.Unit).ToString()}");
                            str_build.AppendLine($"CJCs: {string.Join(",", temperatureData.CJCs)}");
                            str_build.AppendLine($"CJCUnit: {Unit.Parse((int)temperatureData.CJCUnit).ToString()}");

                            str_build.AppendLine($"Temps: {string.Join(",", temperatureData.TempValues)}");
                            str_build.Append($"TempUnit: {Unit.Parse((int)temperatureData.TempUnit).ToString()}");

                            analysis.Description = str_build.ToString();

                            // The thermocouple value is always stored as millivolts. The device
                            // unit of the reading is only written into the description text.
                            Unit unit = VoltageUnit.mV;

                            var measureValue = this.GetMeasureValue(pData.ChannelInfo, temperatureData.Values);
                            if (double.IsNaN(measureValue))
                            {
                                return null;
                            }
                            if (double.IsInfinity(measureValue))
                            {
                                return null;
                            }
                            pData.ChannelData = PhysicalQuantity.CreateRightInstance(measureValue, unit);

                            // The CJC samples use the same channel filter settings as the voltage
                            // samples and are reported in degrees Celsius.
                            measureValue = this.GetMeasureValue(pData.ChannelInfo, (temperatureData.CJCs as IEnumerable<double>).Cast<double>().ToList());
                            if (double.IsNaN(measureValue))
                            {
                                return null;
                            }
                            if (double.IsInfinity(measureValue))
                            {
                                return null;
                            }
                            pData.CJCTemperature = new Temperature(measureValue, TemperatureUnit.C);
                        }
                        else
                        {
                            str_build.AppendLine($"Channel: {data.ChannelName}");
                            str_build.AppendLine($"Values: {string.Join(",", data.Values)}");
                            str_build.AppendLine($"ValuesFiltered: {string.Join(",", data.ValuesFiltered)}");
                            str_build.Append($"Unit: {Unit.Parse((int)data.Unit).ToString()}");

                            analysis.Description = str_build.ToString();

                            var measureValue = GetMeasureValue(pData.ChannelInfo, data.Values);
                            if (double.IsNaN(measureValue))
                            {
                                return null;
                            }
                            if (double.IsInfinity(measureValue))
                            {
                                return null;
                            }

                            Unit unit;
                            // The device unit id is mapped to a domain unit. An unmapped id
                            // returns null rather than a quantity with a wrong unit.
                            if (!this._DeviceCommInstance.GetUnitByID(data.Unit.ToString(), out unit))
                            {
                                return null;
                            }

                            pData.ChannelData = PhysicalQuantity.CreateRightInstance(measureValue, unit);

                            // For a three-wire RTD with no cached lead resistance (r is NaN), one
                            // extra reading is taken in two-wire mode with current commutation
                            // off. That reading includes both leads, so the difference from the
                            // three-wire value gives the per-lead resistance. If the configuration
                            // change fails, r stays NaN and the next read tries again.
                            if (channel.MeasuringItem is RTDMeasuringGear && channel.RTDWireType == RTDWireType.Three && double.IsNaN(channel.r))
                            {
                                #region 读取扩展电阻 r
                                var config = this.CreateChannelConfig(channel, null, false) as DIFunctionRTDChannelConfig;
                                config.Wire = 2;
                                config.IsCurrentCommutation = false;
                                if (this._DeviceCommInstance.SetChannelConfig(new List<DIFunctionChannelConfig>() { config }).IsCorrect)
                                {
                                    (this as IReadingMultiChannelData).WaitingForDataReady(channel);

                                    var response_rData = this._DeviceCommInstance.GetMeasureValue(channel.Times);
                                    if (response_rData.IsCorrect && response_rData.Result != null)
                                    {
                                        var twoWireValue = GetMeasureValue(pData.ChannelInfo, response_rData.Result.Values);
                                        if (!double.IsNaN(twoWireValue) && !double.IsInfinity(twoWireValue))
                                        {
                                            // Example: a three-wire value of 100.0 Ω and a
                                            // two-wire value of 100.4 Ω give r = (100.4 − 100.0) /
                                            // 2 = 0.2 Ω.
                                            channel.r = (twoWireValue - measureValue) / 2d;
                                        }
                                    }
                                    // Three-wire mode is restored afterwards. Commutation stays
                                    // off unless EnableCurrentCommutationOfWire3RTD has a value,
                                    // and the result of this restore call is not checked.
                                    config.Wire = 3;
                                    if (EnableCurrentCommutationOfWire3RTD.HasValue)
                                        config.IsCurrentCommutation = EnableCurrentCommutationOfWire3RTD.Value;
                                    this._DeviceCommInstance.SetChannelConfig(new List<DIFunctionChannelConfig>() { config });
                                }
                                #endregion
                            }
                            // With r = 0.2 Ω and a value of 100.0 Ω, Ra is 100.2 Ω and Rb is 100.4
                            // Ω, in the reading's unit.
                            if (!double.IsNaN(channel.r))
                            {
                                pData.Ra = PhysicalQuantity.CreateRightInstance(measureValue + channel.r, unit);
                                pData.Rb = PhysicalQuantity.CreateRightInstance(measureValue + 2 * channel.r, unit);
                            }
                        }

                        return pData;
                    }
                }
                catch (Exception e)
                {
                    // Exceptions are logged and then fall through to the shared null return below.
                    Cal2Logger.Instance.Exception(e);
                }
                return null;
            }

        }

        /// <summary>
        /// Reduces raw samples to one value. Null or empty input gives NaN, which callers treat as
        /// a failed read. With no filtering method the plain mean is used, so samples 1.0, 2.0 and
        /// 3.0 give 2.0. Otherwise a DataFilter built from the channel's Times, method and
        /// LeaveOutExtremums decides the value.
        /// </summary>
        private double GetMeasureValue(DataAcquisitionChannelInfoBase channel, List<double> values)
        {
            if (values == null || values.Count == 0)
                return double.NaN;

            if (channel.DataFilterMethod == DataCollectorFilteringMethod.None)
            {
                return values.Average(); ;
            }

            var dataFilter = new DataFilter(channel.Times, channel.DataFilterMethod, channel.LeaveOutExtremums);
            dataFilter.AddRange(values.ToArray());
            return dataFilter.GetValue();
        }

        /// <summary>
        /// Reads a switch as a resistance and reports it closed only when the value is a Resistance
        /// inside ±10 Ω. A null read, a non-resistance quantity or an out-of-range value all report
        /// open.
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetSwitchChannelData(DataAcquisitionChannelInfoBase channel)
        {
            lock (_lock)
            {
                var data = new DataAcquisitionChannelData() { ChannelInfo = channel };
                DataAcquistionChannelDataAnalysis analy = new DataAcquistionChannelDataAnalysis();
                int failTimes = 0;
                DataAcquisitionChannelData download_archives = null;
                do
                {
                    download_archives = (this as IReadingMultiChannelData).GetChannelData(channel, out analy);
                    if (download_archives == null)
                        System.Threading.Thread.Sleep(100);
                } while (download_archives == null && ++failTimes < 3);

                bool status = false;

                if (download_archives != null)
                {
                    var rValue = download_archives.ChannelData;
                    if (rValue is Resistance)
                    {
                        var out_of_tolerance_range = new ResistanceRange(-10, 10, ResistanceUnit.Ohm);//超出范围的话，就认为开断
                        status = out_of_tolerance_range.Contains(rValue);
                    }
                }

                data.ChannelData = new Switch(status);
                return data;
            }
        }

        #endregion

        #region IEffectiveReadingTemperatureSwitchValue 成员提供有效的切换通道的方法

        /// <summary>
        /// On a secondary box, the standard must sit on channel 1. No DUT channel may be channel 1
        /// of a secondary box. The standard and every DUT must be either all on secondary boxes or
        /// all off them. Entries that are not DataAcquisitionChannelInfo pass, and an empty DUT
        /// list passes because All returns true.
        /// </summary>
        bool IEffectiveReadingTemperatureSwitchValue.IsEffectiveSwitchChannelConfig(DataAcquisitionChannelInfoBase stdChannel, List<DataAcquisitionChannelInfoBase> dutChannels)
        {
            var stdChannelInfo = stdChannel as DataAcquisitionChannelInfo;
            if (stdChannelInfo != null)
            {
                if ((stdChannelInfo.BoardInfo.BoardType == DataAcquisitionBoardType.SecondaryBox && stdChannelInfo.ChannelNumber != 1))
                    return false;
            }
            return dutChannels.All(t =>
            {
                var channelInfo = t as DataAcquisitionChannelInfo;
                if (channelInfo != null)
                {
                    if (channelInfo.BoardInfo.BoardType == DataAcquisitionBoardType.SecondaryBox && channelInfo.ChannelNumber == 1)
                        return false;

                    if (stdChannelInfo != null)
                    {
                        // The check fails when exactly one of the two channels is on a secondary
                        // box.
                        if ((stdChannelInfo.BoardInfo.BoardType == DataAcquisitionBoardType.SecondaryBox && channelInfo.BoardInfo.BoardType != DataAcquisitionBoardType.SecondaryBox)
                            || (stdChannelInfo.BoardInfo.BoardType != DataAcquisitionBoardType.SecondaryBox && channelInfo.BoardInfo.BoardType == DataAcquisitionBoardType.SecondaryBox))
                            return false;
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// Switch-channel scanning is always reported as available.
        /// </summary>
        bool IEffectiveReadingTemperatureSwitchValue.EnabledScanSwitchChannel
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Scans channel 1 (sub-channel 0) of the standard's box. If that channel is already
        /// CurrentChannel, nothing is sent and the method returns true. CurrentChannel is updated
        /// only after the device accepts the scan.
        /// </summary>
        bool IEffectiveReadingTemperatureSwitchValue.StartScanSwitchChannel(DataAcquisitionChannelInfo stdChannel)
        {
            lock (_lock)
            {
                bool status = false;

                var CH_1ChannelNumber = new ChannelNumber((byte)stdChannel.BoardInfo.BoardNumber.Value, 1, 0);
                if (CH_1ChannelNumber.TAUName != CurrentChannel)
                {
                    DIScanInfo STD_scanInfo = new DIScanInfo();
                    STD_scanInfo.NPLC = NPLCType.Thousandth;
                    STD_scanInfo.ChannelName = CH_1ChannelNumber.TAUName;

                    var startScanChannelResult = _DeviceCommInstance.StartScanChannel(STD_scanInfo);
                    if (startScanChannelResult != null && startScanChannelResult.IsCorrect)
                    {
                        status = true;
                        CurrentChannel = CH_1ChannelNumber.TAUName;
                    }
                }
                else
                {
                    status = true;
                }
                return status;
            }
        }

        /// <summary>
        /// One read supplies both the standard's value and the switch word. The read uses
        /// stdChannel.Times samples, or 5 when no standard is given. A failed read returns empty
        /// data rather than null, while a NaN standard value or an unknown unit returns null. A
        /// reading that is neither switch type leaves the word at 0, so every switch decodes as
        /// open.
        /// </summary>
        MultiSwitchCalibrationData IEffectiveReadingTemperatureSwitchValue.GetChannelSwitchData(DataAcquisitionChannelInfo stdChannel, List<DataAcquisitionChannelInfoBase> switchChannels)
        {
            lock (_lock)
            {
                var data = new MultiSwitchCalibrationData();

                var times = stdChannel == null ? 5 : stdChannel.Times;
                var getDataResponse = this._DeviceCommInstance.GetMeasureValue(times);

                if (getDataResponse.IsCorrect && getDataResponse.Result != null)
                {
                    var measureValue = getDataResponse.Result;

                    var switchValue = (ushort)0;

                    if (measureValue is DISwitchRTDReading)
                    {
                        var switchData = measureValue as DISwitchRTDReading;

                        // Only the last switch word of the sample set is used. An empty list gives
                        // 0, so every switch reads open.
                        switchValue = switchData.SwitchValues.LastOrDefault();

                        if (stdChannel != null)
                        {
                            data.StandardSensorChannelData = new DataAcquisitionChannelData() { ChannelInfo = stdChannel };

                            var tValue = GetMeasureValue(stdChannel, measureValue.Values);
                            if (double.IsNaN(tValue))
                                return null;

                            Unit unit;
                            if (!this._DeviceCommInstance.GetUnitByID(measureValue.Unit.ToString(), out unit))
                            {
                                return null;
                            }
                            data.StandardSensorChannelData.ChannelData = PhysicalQuantity.CreateRightInstance(tValue, unit);
                        }
                    }
                    else if (measureValue is DISwitchTCReading)
                    {
                        var switchData = measureValue as DISwitchTCReading;

                        switchValue = switchData.SwitchValues.LastOrDefault();

                        if (stdChannel != null)
                        {

                            // As in GetChannelData, the thermocouple voltage of the standard is
                            // stored in millivolts and its CJC in degrees Celsius.
                            Unit unit = VoltageUnit.mV;

                            data.StandardSensorChannelData = new DataAcquisitionChannelData() { ChannelInfo = stdChannel };

                            var tValue = GetMeasureValue(stdChannel, switchData.Values);
                            if (double.IsNaN(tValue))
                                return null;

                            // An infinite voltage leaves the standard's value and CJC unset, but
                            // switch decoding below still runs.
                            if (!double.IsInfinity(tValue))
                            {
                                data.StandardSensorChannelData.ChannelData = PhysicalQuantity.CreateRightInstance(tValue, unit);
                                tValue = GetMeasureValue(stdChannel, (switchData.CJCs as IEnumerable<double>).Cast<double>().ToList());
                                if (double.IsNaN(tValue))
                                    return null;

                                data.StandardSensorChannelData.CJCTemperature = new Temperature(tValue, TemperatureUnit.C);
                            }
                        }
                    }

                    foreach (var subChannel in switchChannels)
                    {
                        var subChannelInfo = subChannel as DataAcquisitionChannelInfo;
                        // Only switch channels on the standard's box are decoded, since the switch
                        // word covers one box. Without a standard channel no box filter applies.
                        if (
                            subChannelInfo != null && (stdChannel == null || subChannelInfo.BoardInfo.BoardNumber == stdChannel.BoardInfo.BoardNumber)
                            )
                        {
                            var pData = new DataAcquisitionChannelData()
                            {
                                ChannelInfo = subChannel,
                            };
                            // Channel N maps to bit N − 2, so channel 2 is bit 0. Example: a word
                            // of 5 (binary 101) gives channel 2 closed, channel 3 open and channel
                            // 4 closed.
                            pData.ChannelData = new Switch(((switchValue >> (subChannelInfo.ChannelNumber - 2)) & 0x1) == 1);

                            data.SwitchChannelData.Add(pData);
                        }
                    }
                }
                return data;
            }
        }

        #endregion
        #region IReadingCascadeChannelTemperatureSwitchValue 成员提供扩展支持多第二级扫描开关支持

        /// <summary>
        /// The support flag comes from IsMeetMinVersion checked against the list 1, 0, 0, 56.
        /// </summary>
        bool IReadingCascadeChannelTemperatureSwitchValue.CanSupportExtendedChannels
        {
            get
            {
                return IsMeetMinVersion(this, new List<int>() { 1, 0, 0, 56 });
            }
        }

        /// <summary>
        /// Builds one configuration per channel and sends all of them in a single SetChannelConfig
        /// call, returning its IsCorrect. A channel without a measuring item gets a fixed default
        /// thermocouple setup with sensor "K", a fixed CJC value of 20, a single filter count and
        /// auto range. Channels whose CreateChannelConfig result is null are left out. Every sent
        /// config has its Delay forced to 0.
        /// </summary>
        bool IReadingCascadeChannelTemperatureSwitchValue.SetChannelsProfile(List<DataAcquisitionChannelInfo> stdChannels)
        {
            var channelsConfig = new List<DIFunctionChannelConfig>();

            foreach (var channel in stdChannels)
            {
                DIFunctionChannelConfig config;
                if (channel.MeasuringItem == null)
                {
                    config = new DIFunctionTCChannelConfig
                    {
                        Name = GetTAUChannelNumber(channel).TAUName,
                        CjcType = 1,
                        CJCFixedValue = 20,
                        FilteringCount = 1,
                        IsAutoRange = true,
                        IsOpenDetect = false,
                        SensorName = "K",
                        Delay = 0,
                        Enabled = true,
                    };
                    channelsConfig.Add(config);
                    continue;
                }
                config = this.CreateChannelConfig(channel, null, false);
                if (config == null)
                {
                    continue;
                }
                config.Delay = 0;
                channelsConfig.Add(config);
            }
            return _DeviceCommInstance.SetChannelConfig(channelsConfig).IsCorrect;
        }

        /// <summary>
        /// Does nothing while isScanningSwitchChannels is already set. Otherwise it queues channel
        /// 1 of each given box in one StartScanChannels call; duplicate boxes produce duplicate
        /// entries. The flag is set only when the device accepts the request.
        /// </summary>
        bool IReadingCascadeChannelTemperatureSwitchValue.StartScanSwitchChannels(List<DataAcquisitionChannelInfo> channelsInfo)
        {
            lock (_lock)
            {
                #region 当前已经扫描则跳过 if (isScanningSwitchChannels) return true;
                if (isScanningSwitchChannels)
                    return true;
                #endregion

                bool status = false;

                #region 设置扫描所需配置，启动扫描
                List<DIScanInfo> scanInfos = new List<DIScanInfo>();
                foreach (var channel in channelsInfo)
                {
                    var CH_1ChannelNumber = new ChannelNumber((byte)channel.BoardInfo.BoardNumber.Value, 1, 0);
                    DIScanInfo scanInfo = new DIScanInfo();
                    scanInfo.NPLC = NPLCType.Thousandth;
                    scanInfo.ChannelName = CH_1ChannelNumber.TAUName;
                    scanInfos.Add(scanInfo);
                }
                var startScanChannelResult = _DeviceCommInstance.StartScanChannels(scanInfos);
                if (startScanChannelResult != null && startScanChannelResult.IsCorrect)
                {
                    isScanningSwitchChannels = status = true;
                    // CurrentChannel is filled only when empty, so a channel already recorded by
                    // StartScanSwitchChannel is kept.
                    if (string.IsNullOrEmpty(CurrentChannel))
                        CurrentChannel = scanInfos.FirstOrDefault().ChannelName;
                }
                #endregion

                #region 等待测量就绪
                // The wait is one second per queued entry, so three boxes wait 3 s. It runs even
                // after a failed start and holds _lock throughout, which delays every other locked
                // call.
                System.Threading.Thread.Sleep(1000 * scanInfos.Count);
                #endregion

                return status;
            }
        }

        /// <summary>
        /// Stops the cascaded scan by issuing a single-channel scan on CurrentChannel, or on
        /// MULTIMETER_CHANNEL_NAME when none is recorded. The scanning flag is cleared only on
        /// success, so a failed stop can be retried. CurrentChannel is not changed here.
        /// </summary>
        bool IReadingCascadeChannelTemperatureSwitchValue.StopScanSwitchChannels()
        {
            lock (_lock)
            {
                #region 当前已经停止扫描则跳过 if (!isScanningSwitchChannels) return true;
                if (!isScanningSwitchChannels)
                    return true;
                #endregion

                bool status = false;

                var stopInfo = new DIScanInfo();
                stopInfo.NPLC = NPLCType.Thousandth;
                if (!string.IsNullOrEmpty(CurrentChannel))
                {
                    stopInfo.ChannelName = CurrentChannel;
                }
                else
                {
                    stopInfo.ChannelName = MULTIMETER_CHANNEL_NAME;
                }
                var stopScanChannelResult = this._DeviceCommInstance.StartScanChannel(stopInfo);
                if (stopScanChannelResult != null && stopScanChannelResult.IsCorrect)
                {
                    status = true;
                    isScanningSwitchChannels = false;
                }
                return status;
            }
        }

        #endregion
    }
}
