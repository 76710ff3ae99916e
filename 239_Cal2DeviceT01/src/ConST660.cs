/*
 * Driver for a two-channel data acquisition unit. It publishes a fixed channel layout and turns
 * caller channel profiles into device command strings, which it sends in one batch. It reads
 * measurements by polling whole-device snapshots through _DeviceCommInstance, then filters each
 * channel's samples into a single value. It also reads switch states and the external standard
 * sensor, switches 24 V loop power, and connects to a HART transmitter and reads from it. The HART
 * members serialise on the shared _lock, and firmware-dependent behaviour is gated on AtcVersion.
 * Callers set channel profiles before reading data; GetTransmitterDeviceInfo connects to the
 * transmitter by itself before querying it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Electricity.Switch;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.ATC.Data;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;
using AllElectricityData = Selbera.Comm.Devices.PCB.Data.AllElectricityData;
using ChannelEnum = Selbera.Comm.Devices.PCB.Data.ChannelEnum;
using ElectricityItemType = Selbera.Comm.Devices.PCB.Data.ElectricityItemType;
using Wire = Selbera.Comm.Devices.ATC.Task.Types.Wire;


namespace Cal2.Device.T01
{
    /// <summary>
    /// Several of the capability interfaces listed here are answered with constants or with
    /// NotSupportedException, so callers must check the matching capability flags before using the
    /// related methods.
    /// </summary>
    [ConfigurableDevice("6550")]
    public class ConST660 : T01WithRefBase, IMultiChannelTemperatureCollector, IGetDataAcquisitionChannelProfile, ISetDataAcquisitionChannelProfile,
        IReadingMultiChannelData, IEffectiveReadingTemperatureSwitchValue, ICurrentCommutation, IAutoMeasuringWire3RTD,
        I24VPower, ISharingDevice, IHARTTransmitter, IFieldbusTransmitter, IMultimeterAccuracyInfo, ICalibrationTaskCapability
    {
        #region Constructors
        /// <summary>
        /// No setup happens here; all initialisation is left to the base class constructor, which
        /// runs implicitly.
        /// </summary>
        public ConST660()
        { }
        #endregion

        #region Properties
        /// <summary>
        /// Fixed identifier string for this model; it is a constant and is never read from the
        /// device.
        /// </summary>
        protected override string CurrentDeviceID
        {
            get { return "T01660"; }
        }
        #endregion

        #region IReadingMultiChannelData

        #region ICurrentCommutation
        /// <summary>
        /// 是否电流换向
        /// </summary>
        bool ICurrentCommutation.HardwareCurrentCommutation
        {
            // Reports that current reversal is handled by the hardware itself, which is why the
            // commutation methods below have nothing to do and throw.
            get { return true; }
        }

        /// <summary>
        /// 电流换向延时时间
        /// </summary>
        ushort ICurrentCommutation.DefaultDelayOfCurrentCommutation
        {
            // No extra delay is reported for current reversal.
            get { return 0; }
        }

        /// <summary>
        /// 是否支持电流换向命令
        /// </summary>
        bool ICurrentCommutation.IsSupportCurrentCommutationCommand
        {
            // False tells callers not to issue commutation commands; both CurrentCommunicate
            // overloads throw if called anyway.
            get { return false; }
        }

        /// <summary>
        /// 标准电流方向
        /// </summary>
        public DirectionOfCurrent CurrentDirection
        {
            // The device does not report a current direction, so this is always Unknown.
            get { return DirectionOfCurrent.Unknown; }
        }

        /// <summary>
        /// 电流换向
        /// </summary>
        /// <returns>bool若true换向成功,False失败</returns>
        bool ICurrentCommutation.CurrentCommunicate()
        {
            // Not available on this device; callers that honour IsSupportCurrentCommutationCommand
            // never reach this.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 电流换向
        /// </summary>
        /// <param name="direction">枚举 正、反方向</param>
        /// <returns>bool若true换向成功,False失败</returns>
        bool ICurrentCommutation.CurrentCommunicate(DirectionOfCurrent direction)
        {
            // Not available on this device, whichever direction is requested.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 检查当前是否与指定的数字多用表兼容电流换向
        /// </summary>
        /// <param name="multimeter">数字多用表实例</param>
        /// <returns></returns>
        bool ICurrentCommutation.IsCompatibleWithSpecifiedMultimeter(ISolutionDevice multimeter)
        {
            // Not implemented for this device; any multimeter argument leads to
            // NotSupportedException.
            throw new NotSupportedException();
        }
        #endregion

        #region IAutoMeasuringWire3RTD

        /// <summary>
        /// 是否硬件测量3线制
        /// </summary>
        bool IAutoMeasuringWire3RTD.HardwareMeasuringWirewoundResistance 
        { 
            // Three-wire lead compensation is done in hardware; GetWire3ResistanceValue reads the
            // lead values the device returns.
            get { return true; }
        }

        /// <summary>
        /// False signals that SwitchChannel must not be called; the wiring method is instead sent
        /// as part of the RTD profile in SetChannelProfile.
        /// </summary>
        bool IAutoMeasuringWire3RTD.IsSupportChangingChannelWiringMethodCommand
        {
            get { return false; }
        }

        /// <summary>
        /// 转换器件内部通道（Sensor通道）的接线方式
        /// </summary>
        /// <param name="channelNum">通道号</param>
        /// <param name="wiringMethod">转换器件内部通道的接线方式</param>
        /// <remarks>0-2线制 默认; 1-3线制; 2-4线制</remarks>
        /// <returns></returns>
        bool IAutoMeasuringWire3RTD.SwitchChannel(int channelNum, int wiringMethod)
        {
            // Wiring is set through the RTD channel profile command, so a direct switch is not
            // supported.
            throw new NotSupportedException();
        }

        #endregion

        #region IGetDataAcquisitionChannelProfile
        /// <summary>
        /// True because GetChannelProfile builds its layout from constants rather than by querying
        /// the hardware.
        /// </summary>
        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile
        {
            get { return true; }
        }

        /// <summary>
        /// Builds one standalone board with channels 1 and 2 and the capabilities of each, and
        /// returns it in a one-element list.
        /// </summary>
        List<DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {
            List<DataAcquisitionBoardInfo> boards = new List<DataAcquisitionBoardInfo>();
            // The board is created with no parent.
            DataAcquisitionBoardInfo dab = new DataAcquisitionBoardInfo(null, "T01_660", DataAcquisitionBoardType.Standalone);
            boards.Add(dab);
            // The collection must exist before the channel loop adds to it.
            dab.Channels = new System.Collections.ObjectModel.ObservableCollection<DataAcquisitionChannelInfo>();
            dab.Describtion = dab.BoardType.Name;
            // Channels are numbered from 1; numbers 1 and 2 later map to ChannelEnum values and to
            // the CH1/CH2 fields of each reading.
            for (int i = 1; i <= 2; i++)
            {
                // Each channel advertises automatic cold junction compensation, which matches the
                // CJC temperature returned for thermocouple readings.
                DataAcquisitionChannelInfo ch = new DataAcquisitionChannelInfo(dab, i)
                {
                    HasAutoColdJunctionCompensation = true,
                    MeasuringCapabilitys = new List<MeasuringGearBase>()
                };
                // Fixed measuring ranges and auto-range items that both channels support.
                ch.MeasuringCapabilitys.Add(CurrentMeasuringGear.I100mA);
                ch.MeasuringCapabilitys.Add(VoltageMeasuringGear.U100mV);
                ch.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R1Kohm);
                ch.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R10Kohm);
                ch.MeasuringCapabilitys.Add(SwitchMeasuringGear.AutoRange);
                ch.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
                ch.MeasuringCapabilitys.Add(ThermistorMeasuringGear.AutoRange);
                ch.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
                // HART capability is only added to channel 1.
                if (i == 1) ch.MeasuringCapabilitys.Add(HARTMeasuringGear.AutoRange);
                // Both channels accept 2-, 3- and 4-wire RTD connections.
                ch.WireCapabilitys = new List<RTDWireType>();
                ch.WireCapabilitys.Add(RTDWireType.Wire2);
                ch.WireCapabilitys.Add(RTDWireType.Wire3);
                ch.WireCapabilitys.Add(RTDWireType.Wire4);

                dab.Channels.Add(ch);
            }
            return boards;
        }
        #endregion

        #region ISetDataAcquisitionChannelProfile
        /// <summary>
        /// Builds one command string for each profile it recognises and sends them all in a single
        /// OnExecute call; the result is whether the device acknowledged that call. A null or empty
        /// list returns false without contacting the device. A profile matching none of the
        /// branches adds no command. Resistance and thermocouple items are tested on MeasuringItem,
        /// and the electrical items on Gear.
        /// </summary>
        bool ISetDataAcquisitionChannelProfile.SetChannelProfile(List<DataAcquisitionChannelInfoBase> channelProfiles, bool isCloseOtherChannel)
        {
            if (channelProfiles == null || channelProfiles.Count == 0) return false;
            List<string> list = new List<string>();
            foreach (var c in channelProfiles)
            {
                // RTD branch: the caller's profile object is modified here, because SensorName is
                // overwritten before the command is built.
                if (c.MeasuringItem is RTDMeasuringGear)
                {
                    // Only firmware at or above SupportTCmVFunctionMinimumVersion gets a range
                    // code in place of the sensor name; when AtcVersion is null or older, the
                    // caller's SensorName is sent unchanged.
                    if (AtcVersion != null && AtcVersion >= SupportTCmVFunctionMinimumVersion)
                    {
                        // Default used when the instrument is none of the three known sensor
                        // types, which selects "R400".
                        double sensorMaxE = 400.0;
                        if (c.Instrument is TemperatureSensorInfo)
                        {
                            sensorMaxE = (c.Instrument as TemperatureSensorInfo).GetRTDSensorMaxEValue();
                        }
                        else if (c.Instrument is RTDInfo)
                        {
                            sensorMaxE = (c.Instrument as RTDInfo).GetSensorMaxEValue();
                        }
                        else if (c.Instrument is SPRTInfo)
                        {
                            sensorMaxE = (c.Instrument as SPRTInfo).GetSensorMaxEValue();
                        }
                        // The sensor's maximum resistance picks the range, inclusive at 400: 350
                        // or exactly 400 gives "R400", and 1000 gives "R4k".
                        if (sensorMaxE <= 400) c.SensorName = "R400";
                        else c.SensorName = "R4k";
                    }
                    // The channel number is cast to ChannelEnum and the wire type to Wire, so they
                    // must hold values those enums define.
                    list.Add(_DeviceCommInstance.CreateSetRTDChannelProfileCommand((ChannelEnum)c.ChannelNumber, c.SensorName, c.SensorSN, (Wire)c.RTDWireType));
                    continue;
                }
                if (c.MeasuringItem is ThermistorMeasuringGear)
                {
                    // Thermistors get a range code with no firmware check, based on the upper DUT
                    // resistance: 300 gives "R400" and 3000 gives "R4k".
                    if (c.DUTResistanceUpperValue <= 400) c.SensorName = "R400"; else c.SensorName = "R4k";
                    // Thermistor channels are configured with the same RTD profile command.
                    list.Add(_DeviceCommInstance.CreateSetRTDChannelProfileCommand((ChannelEnum)c.ChannelNumber, c.SensorName, c.SensorSN, (Wire)c.RTDWireType));
                    continue;

                }
                if (c.MeasuringItem is TCMeasuringGear)
                {
                    // On firmware that is new enough, the thermocouple sensor name is replaced
                    // with "mV"; older firmware receives the caller's name.
                    if (AtcVersion != null && AtcVersion >= SupportTCmVFunctionMinimumVersion)
                    {
                        c.SensorName = "mV";
                    }
                    // The cold-junction mode and fixed cold-junction value travel with the
                    // thermocouple profile.
                    list.Add(_DeviceCommInstance.CreateSetTCChannelProfileCommand((ChannelEnum)c.ChannelNumber, c.SensorName, c.CJCType, c.CJCFixedValue));
                    continue;
                }
                if (c.Gear is CurrentMeasuringGear)
                {
                    list.Add(_DeviceCommInstance.CreateSetChannelItemCommand((ChannelEnum)c.ChannelNumber, ElectricityItemType.Current));
                    continue;
                }
                if (c.Gear is VoltageMeasuringGear)
                {
                    // The upper DUT voltage picks the range, with 12 as the cut-off: 15 selects
                    // the 20 V range, while 12 or below selects the 2 V range.
                    list.Add(_DeviceCommInstance.CreateSetVoltageChannelProfileCommand(c.ChannelNumber, c.DUTVoltageUpperValue > 12 ? VoltageType.Voltage20V : VoltageType.Voltage2V));
                    continue;
                }
                if (c.Gear is SwitchMeasuringGear)
                {
                    list.Add(_DeviceCommInstance.CreateSetSwitchChannelProfileCommand(c.ChannelNumber, c.SwitchType));
                    continue;
                }
                // HART uses the generic channel item command rather than a profile command.
                if (c.Gear is HARTMeasuringGear)
                {
                    list.Add(_DeviceCommInstance.CreateSetChannelItemCommand((ChannelEnum)c.ChannelNumber, ElectricityItemType.HART));
                    continue;
                }
            }
            // Commands are sent in the same order as the input profiles.
            iResponse<string> resp = _DeviceCommInstance.OnExecute(list.ToArray());
            return resp.IsCorrect;
        }

        /// <summary>
        /// Profile changes do not require the device to be locked.
        /// </summary>
        bool ISetDataAcquisitionChannelProfile.IsNeedLockDevice
        {
            get { return false; }
        }
        #endregion

        #region IReadingMultiChannelData
        /// <summary>
        /// 单通道采集
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        CommResponse IReadingMultiChannelData.ScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            // Returns success without contacting the device; the actual read happens in
            // GetChannelData, which polls fresh snapshots.
            return new CommResponse(true);
        }

        /// <summary>
        /// 单通道重新采集
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        CommResponse IReadingMultiChannelData.ReScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            // Like ScanChannel, a rescan is a no-op, because every GetChannelData call reads new
            // data.
            return new CommResponse(true);
        }

        void IReadingMultiChannelData.WaitingForDataReady(DataAcquisitionChannelInfoBase channel)
        {
            //ConST660总线协议已经确保，无数据返回一直等
        }

        /// <summary>
        /// The analysis output is always a new, empty object. The value comes from
        /// GetT01ChannelData for this single channel, and null means the reads failed or produced
        /// no entry.
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetChannelData(DataAcquisitionChannelInfoBase channel, out DataAcquistionChannelDataAnalysis analysis)
        {
            analysis = new DataAcquistionChannelDataAnalysis();
            List<DataAcquisitionChannelData> d = GetT01ChannelData(new List<DataAcquisitionChannelInfoBase> { channel });
            if (d == null || d.Count == 0) return null;
            return d[0];
        }

        /// <summary>
        /// Uses the same read path as GetChannelData; the switch branch in GetT01ChannelData turns
        /// the latest sample into a Switch.
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetSwitchChannelData(DataAcquisitionChannelInfoBase channel)
        {
            List<DataAcquisitionChannelData> d = GetT01ChannelData(new List<DataAcquisitionChannelInfoBase> { channel });
            if (d == null || d.Count == 0) return null;
            return d[0];
        }
        #endregion

        /// <summary>
        /// 获取T01数据
        /// </summary>
        private List<DataAcquisitionChannelData> GetT01ChannelData(List<DataAcquisitionChannelInfoBase> channels)
        {
            #region 获取数据
            // Each snapshot holds both channels, so one polling loop serves every requested
            // channel.
            List<AllElectricityData> eDataList = new List<AllElectricityData>();
            int errorTimes = 0;
            // Collects snapshots until their count reaches Times of the first channel, so the
            // channel list must not be empty. Because this is a do-while, at least one snapshot is
            // taken even when Times is 0 or less.
            do
            {
                var response = _DeviceCommInstance.GetAllElectricityData();
                if (!response.IsCorrect)
                {
                    errorTimes++;
                    // The failure counter only counts consecutive errors, so the read is abandoned
                    // with null on the fourth failure in a row. For example, fail, fail, success,
                    // fail, fail, fail still continues, because the success reset the count.
                    if (errorTimes > 3) return null;
                    continue;
                }
                // Resetting after each success keeps sporadic errors from adding up over a long
                // read.
                errorTimes = 0;
                eDataList.Add(response.Result);
            } while (eDataList.Count < channels[0].Times);
            #endregion

            List<DataAcquisitionChannelData> channelDatas = new List<DataAcquisitionChannelData>();
            foreach (DataAcquisitionChannelInfoBase item in channels)
            {
                // Channels are expected to be DataAcquisitionChannelInfo instances, because
                // dacInfo is used without a null check.
                DataAcquisitionChannelInfo dacInfo = item as DataAcquisitionChannelInfo;
                DataAcquisitionChannelData channelData = new DataAcquisitionChannelData() { ChannelInfo = dacInfo };

                #region 获取测量数据

                // This resistance block stands apart from the chain below, so a resistance channel
                // is also tested against the Gear branches that follow.
                if (dacInfo.MeasuringItem is RTDMeasuringGear || dacInfo.MeasuringItem is ThermistorMeasuringGear)
                {
                    //电阻
                    if (dacInfo.RTDWireType == RTDWireType.Wire3.GetWireTypeValue())
                    {
                        var re = GetWire3ResistanceValue(dacInfo, eDataList);
                        // When no usable 3-wire sample exists, ChannelData and the lead values are
                        // left unset instead of failing the whole read.
                        if (re != null && re.Length == 3)
                        {
                            channelData.ChannelData = re[0];
                            channelData.Ra = re[1];
                            channelData.Rb = re[2];
                        }
                    }
                    else
                    {
                        channelData.ChannelData = GetSV(dacInfo, eDataList);
                    }
                }
                if (dacInfo.MeasuringItem is TCMeasuringGear)
                {
                    channelData.ChannelData = GetSV(dacInfo, eDataList);
                    // For thermocouples the Extra1 field of each sample is read as the
                    // cold-junction temperature.
                    channelData.CJCTemperature = GetCJCTemperature(dacInfo, eDataList);
                }
                else if (dacInfo.Gear is CurrentMeasuringGear)
                {
                    //直流mA
                    channelData.ChannelData = GetSV(dacInfo, eDataList);
                }
                else if (dacInfo.Gear is VoltageMeasuringGear)
                {
                    //直流电压
                    channelData.ChannelData = GetSV(dacInfo, eDataList);
                }
                else if (dacInfo.Gear is SwitchMeasuringGear)
                {
                    int state = 0;
                    // Only the newest snapshot is used for a switch, and its SV is truncated to an
                    // integer.
                    if (dacInfo.ChannelNumber == 1)
                    {
                        state = (int)eDataList[eDataList.Count - 1].CH1.SV.Value;
                    }
                    else if (dacInfo.ChannelNumber == 2)
                    {
                        state = (int)eDataList[eDataList.Count - 1].CH2.SV.Value;
                    }
                    //开关量
                    channelData.ChannelData = new Cal2.MetrologyBase.Electricity.Switch.Switch(state == 1);
                }
                else if (dacInfo.Gear is HARTMeasuringGear)
                {
                    // HART values are not read through this path; GetHARTProcessValue serves them.
                    throw new NotSupportedException();
                }
                #endregion
                channelDatas.Add(channelData);
            }
            return channelDatas;
        }

        /// <summary>
        /// Builds a switch calibration record: the gauge temperature, one device snapshot, the
        /// external standard sensor value if that sensor is online, and a switch state for each
        /// switch-type DUT channel.
        /// </summary>
        private MultiSwitchCalibrationData GetT01SwitchChannelData(DataAcquisitionChannelInfoBase standardChannel, List<DataAcquisitionChannelInfoBase> dutChannels)
        {
            MultiSwitchCalibrationData data = new MultiSwitchCalibrationData();
            // The gauge temperature is read before the snapshot, through this object's
            // ITemperatureGauge implementation.
            data.TemperatureGaugeValue = ((ITemperatureGauge)this).GetTemperature();

            AllElectricityData eData = null;
            int errorTimes = 0;
            // Up to three attempts; the loop breaks on the first success with errorTimes still
            // below 3, so three failures return null.
            do
            {
                var ae = _DeviceCommInstance.GetAllElectricityData();
                if (ae.IsCorrect)
                {
                    eData = ae.Result;
                    break;
                }
                errorTimes++;
            } while (errorTimes < 3);
            if (errorTimes >= 3) return null;
            // When the external standard sensor is online but its value or unit is missing, the
            // whole result is null. When the sensor is offline, StandardSensorChannelData stays
            // unset and switch data is still returned.
            if (eData.IsOnlineOfExternalStandardSensor)
            {
                if (eData.StandardSensorData == null || !eData.StandardSensorData.SV.HasValue || eData.StandardSensorData.SVUnit.IsEmpty())
                    return null;
                data.StandardSensorChannelData = new Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelData() { ChannelInfo = standardChannel };
                // The quantity type comes from the reported unit, via CreateRightInstance.
                data.StandardSensorChannelData.ChannelData = Cal2.MetrologyBase.PhysicalQuantity.CreateRightInstance(eData.StandardSensorData.SV.Value, eData.StandardSensorData.SVUnit);
            }



            //目前使用T01+TPI181的方式是，开关量通道在结果通道下测量 20160729
            foreach (var item in dutChannels)
            {
                DataAcquisitionChannelInfo channel = item as DataAcquisitionChannelInfo;
                // Channels that are not switches are skipped and produce no entry.
                if (channel.Gear is SwitchMeasuringGear)
                {
                    DataAcquisitionChannelData channelData = new DataAcquisitionChannelData() { ChannelInfo = channel };
                    // Switch states here come from PV and not from SV, as they do in
                    // GetT01ChannelData; a value of exactly 1 means on.
                    if (channel.ChannelNumber == 1 && eData.CH1.PV.HasValue)
                    {
                        channelData.ChannelData = new Cal2.MetrologyBase.Electricity.Switch.Switch(eData.CH1.PV.Value == 1f);
                    }
                    else if (channel.ChannelNumber == 2 && eData.CH2.PV.HasValue)
                    {
                        channelData.ChannelData = new Cal2.MetrologyBase.Electricity.Switch.Switch(eData.CH2.PV.Value == 1f);
                    }
                    // The entry is added even when PV was missing, with ChannelData left unset, so
                    // the list holds one entry for each switch channel.
                    data.SwitchChannelData.Add(channelData);
                }
            }
            return data;
        }

        /// <summary>
        /// Gathers the channel's non-null SV values from every snapshot, takes the unit from the
        /// first snapshot, and reduces the values through DataFilter with the channel's Times,
        /// filter method and extremum setting. Null is returned if the channel number is not 1 or
        /// 2, if no values exist, or if the unit is empty.
        /// </summary>
        private PhysicalQuantity GetSV(DataAcquisitionChannelInfo chInfo, List<AllElectricityData> eDataList)
        {
            IEnumerable<double> data = null;
            Unit unit = Unit.unknown;
            if (chInfo.ChannelNumber == 1)
            {
                data = (from t in eDataList where t.CH1.SV != null select t.CH1.SV.Value).ToList();
                // The unit of the first snapshot is applied to all samples, so the unit is assumed
                // not to change during a read.
                unit = eDataList.FirstOrDefault().CH1.SVUnit;
            }
            else if (chInfo.ChannelNumber == 2)
            {
                data = (from t in eDataList where t.CH2.SV != null select t.CH2.SV.Value).ToList();
                unit = eDataList.FirstOrDefault().CH2.SVUnit;
            }
            if (data == null || data.Count() == 0 || unit.IsEmpty()) return null;
            // DataFilter turns the list of samples into one value; the samples are fed in the
            // order they were read.
            DataFilter dataFilter = new DataFilter(chInfo.Times, chInfo.DataFilterMethod, chInfo.LeaveOutExtremums);
            dataFilter.AddRange(data.ToArray());
            return PhysicalQuantity.CreateRightInstance(dataFilter.GetValue(), unit);
        }

        /// <summary>
        /// Each sample with both lead values yields a triple: main value = 2 * Extra1 - Extra2,
        /// then Extra1 and Extra2. The triples are sorted by main value, and the median triple is
        /// returned, so all three resistances come from the same sample. For example, Extra1 =
        /// 100.4 and Extra2 = 100.6 give 100.2.
        /// </summary>
        private Resistance[] GetWire3ResistanceValue(DataAcquisitionChannelInfo chInfo, List<AllElectricityData> eDataList)
        {
            Unit unit = Unit.unknown;
            if (chInfo.ChannelNumber == 1)
            {
                unit = eDataList.FirstOrDefault().CH1.SVUnit;
            }
            else if (chInfo.ChannelNumber == 2)
            {
                unit = eDataList.FirstOrDefault().CH2.SVUnit;
            }
            List<Tuple<double, double, double>> datas = new List<Tuple<double, double, double>>();
            foreach (var e in eDataList)
            {
                if (chInfo.ChannelNumber == 1 && e.CH1.Extra1.HasValue && e.CH1.Extra2.HasValue)
                {
                    datas.Add(new Tuple<double, double, double>(2 * e.CH1.Extra1.Value - e.CH1.Extra2.Value, e.CH1.Extra1.Value, e.CH1.Extra2.Value));
                }
                else if (chInfo.ChannelNumber == 2 && e.CH2.Extra1.HasValue && e.CH2.Extra2.HasValue)
                {
                    datas.Add(new Tuple<double, double, double>(2 * e.CH2.Extra1.Value - e.CH2.Extra2.Value, e.CH2.Extra1.Value, e.CH2.Extra2.Value));
                }
            }
            // Null when no sample had both lead values, or when the unit is empty.
            if (datas.Count() == 0 || unit.IsEmpty()) return null;
            datas.Sort((t1, t2) => { return t1.Item1.CompareTo(t2.Item1); });
            // With an even count this takes the upper middle entry: for 4 samples that is index 2,
            // the third smallest.
            var middle = datas[datas.Count / 2];
            return new Resistance[]
            {
                new Resistance(middle.Item1, unit),
                new Resistance(middle.Item2, unit),
                new Resistance(middle.Item3, unit)
            };
        }

        /// <summary>
        /// 获取冷端温度，多次读取后经数据滤波取值
        /// </summary>
        /// <returns></returns>
        public Temperature GetCJCTemperature(DataAcquisitionChannelInfo chInfo, List<AllElectricityData> eDataList)
        {
            // Deferred queries that pick up Extra1 values; they are evaluated by Count and again
            // by ToArray.
            IEnumerable<double> data = null;
            if (chInfo.ChannelNumber == 1)
            {
                data = from t in eDataList where t.CH1.Extra1 != null select t.CH1.Extra1.Value;
            }
            else if (chInfo.ChannelNumber == 2)
            {
                data = from t in eDataList where t.CH2.Extra1 != null select t.CH2.Extra1.Value;
            }
            if (data == null || data.Count() == 0) return null;
            DataFilter dataFilter = new DataFilter(chInfo.Times, chInfo.DataFilterMethod, chInfo.LeaveOutExtremums);
            dataFilter.AddRange(data.ToArray());
            // The result is always in degrees Celsius; no unit from the device is consulted.
            return new Temperature(dataFilter.GetValue(), TemperatureUnit.C);
        }
        #endregion

        #region IEffectiveReadingTemperatureSwitchValue
        /// <summary>
        /// 是否是开关则通道配置，T01可以读取开关量
        /// </summary>
        /// <param name="stdChannel"></param>
        /// <param name="dutChannels"></param>
        /// <returns></returns>
        bool IEffectiveReadingTemperatureSwitchValue.IsEffectiveSwitchChannelConfig(DataAcquisitionChannelInfoBase stdChannel, List<DataAcquisitionChannelInfoBase> dutChannels)
        {
            // Any channel combination is accepted as a valid switch configuration.
            return true;
        }

        /// <summary>
        /// 是否启用测量开关量之前切换通道功能
        /// </summary>
        /// <returns></returns>
        bool IEffectiveReadingTemperatureSwitchValue.EnabledScanSwitchChannel
        {
            // False, so callers skip StartScanSwitchChannel before reading switch states.
            get { return false; }
        }

        /// <summary>
        /// 开始扫描切换通道
        /// </summary>
        /// <param name="stdChannel"></param>
        /// <returns></returns>
        bool IEffectiveReadingTemperatureSwitchValue.StartScanSwitchChannel(DataAcquisitionChannelInfo stdChannel)
        {
            // Nothing needs switching; success is reported at once.
            return true;
        }

        /// <summary>
        /// 获取开关量
        /// </summary>
        /// <param name="stdChannel"></param>
        /// <param name="switchChannels"></param>
        /// <returns></returns>
        MultiSwitchCalibrationData IEffectiveReadingTemperatureSwitchValue.GetChannelSwitchData(DataAcquisitionChannelInfo stdChannel, List<DataAcquisitionChannelInfoBase> switchChannels)
        {
            // Returns null when the snapshot cannot be read or when an online standard sensor
            // gives incomplete data.
            return GetT01SwitchChannelData(stdChannel, switchChannels);
        }
        #endregion

        #region I24VPower
        bool I24VPower.Open24V(bool open)
        {
            // True sends Open, and false sends OffAndCharge rather than a plain off. The return
            // value only says whether the command was acknowledged.
            var response = _DeviceCommInstance.Set24VState(open ? Power24VState.Open : Power24VState.OffAndCharge);
            return response.IsCorrect;
        }
        #endregion

        #region IHart

        /// <summary>
        /// 连接变送器
        /// </summary>
        /// <param name="transmitterTypeID"></param>
        /// <param name="reConnect">是否强制重连</param>
        /// <param name="cancellationTokenSource"></param>
        /// <returns></returns>
        bool IFieldbusTransmitter.ConnectTransmitter(int transmitterTypeID, bool reConnect, CancellationTokenSource cancellationTokenSource)
        {
            // All transmitter operations lock _lock. Monitor locks are reentrant, so
            // GetTransmitterDeviceInfo can call this while holding the same lock.
            lock (_lock)
            {
                bool isSuccess = false;
                #region 连接变送器
                // Only type 22001020 talks to the device. Types 22001010, 22001030 and 22001040
                // report success at once, and any other ID returns false.
                switch (transmitterTypeID)
                {
                    case 22001010:
                        isSuccess = true;
                        break;
                    case 22001020:
                        // A transmitter that is already connected is reused without searching,
                        // whatever reConnect says.
                        if (IsHARTTransmitterConnected())
                        {
                            isSuccess = true;
                        }
                        else
                        {
                            // Open24V is sent only when the Is24VOpen query does not come back
                            // correct; neither reply is used further.
                            if (!_DeviceCommInstance.Is24VOpen().IsCorrect)
                                _DeviceCommInstance.Open24V();
                            _DeviceCommInstance.SearchHart(SearchState.Start);
                            // Starting at -1, this polls the device list every 300 ms up to 12
                            // times, about 3.6 s. A successful break leaves i at 10 or less, while
                            // exhausting the loop leaves i at 11.
                            int i = -1;
                            iResponse<List<int>> resp;
                            do
                            {
                                Thread.Sleep(300);
                                resp = _DeviceCommInstance.GetHartDevices();
                                if (resp.IsCorrect && resp.Result.Count > 0)
                                {
                                    break;
                                }
                                i++;
                            } while (i <= 10);
                            if (i <= 10)
                            {
                                // Connects to the first device found.
                                var connR = _DeviceCommInstance.ConnectHartDevice(resp.Result[0]);
                                if (connR.IsCorrect)
                                {
                                    // Starting again at -1, this checks the connection every 300
                                    // ms up to 21 times, about 6.3 s, before giving up with false.
                                    i = -1;
                                    do
                                    {
                                        Thread.Sleep(300);
                                        if (IsHARTTransmitterConnected())
                                        {
                                            isSuccess = true;
                                            break;
                                        }
                                        i++;
                                    } while (i < 20);
                                }
                            }
                        }
                        break;
                    case 22001030:
                        isSuccess = true;
                        break;
                    case 22001040:
                        isSuccess = true;
                        break;
                    default: break;
                }
                #endregion
                return isSuccess;
            }
        }

        /// <summary>
        /// True only when the query succeeded and the device reported a connection; a failed query
        /// counts as not connected.
        /// </summary>
        private bool IsHARTTransmitterConnected()
        {
            var resp = _DeviceCommInstance.IsHartDeviceConnected();
            return resp.IsCorrect && resp.Result;
        }

        /// <summary>
        /// 变送器是否在线
        /// </summary>
        /// <param name="transmitterTypeID"></param>
        /// <returns></returns>
        bool IFieldbusTransmitter.IsTransmitterOnline(int transmitterTypeID)
        {
            lock (_lock)
            {
                bool isOnline = false;
                // Mirrors ConnectTransmitter: only 22001020 is actually checked on the device, and
                // unknown IDs report offline.
                switch (transmitterTypeID)
                {
                    case 22001010:
                        isOnline = true;
                        break;
                    case 22001020:
                        isOnline = IsHARTTransmitterConnected();
                        break;
                    case 22001030:
                        isOnline = true;
                        break;
                    case 22001040:
                        isOnline = true;
                        break;
                    default: break;
                }
                return isOnline;
            }
        }

        /// <summary>
        /// 获取HART过程值
        /// </summary>
        /// <param name="hartProcessTypeID"></param>
        /// <returns></returns>
        PhysicalQuantity IHARTTransmitter.GetHARTProcessValue(int hartProcessTypeID)
        {
            lock (_lock)
            {
                // On a failed read, PhysicalQuantity.Empty is returned rather than null.
                PhysicalQuantity p = PhysicalQuantity.Empty;
                // An ID matching none of the four HART items below falls back to reading PV.
                Selbera.Comm.HartProtocal.HartProcessItem hp = Selbera.Comm.HartProtocal.HartProcessItem.PV;
                if (hartProcessTypeID == HART.PV.ID)
                {
                    hp = Selbera.Comm.HartProtocal.HartProcessItem.PV;
                }
                else if (hartProcessTypeID == HART.AO.ID)
                {
                    hp = Selbera.Comm.HartProtocal.HartProcessItem.AO;
                }
                else if (hartProcessTypeID == HART.Percent.ID)
                {
                    hp = Selbera.Comm.HartProtocal.HartProcessItem.Persent;
                }
                else if (hartProcessTypeID == HART.LOOP.ID)
                {
                    hp = Selbera.Comm.HartProtocal.HartProcessItem.Loop;
                }
                var resp = _DeviceCommInstance.GetHartDeviceProcessInfo(hp);
                if (resp.IsCorrect)
                {
                    // The quantity type is chosen from the unit the transmitter reports.
                    p = PhysicalQuantity.CreateRightInstance(resp.Result.Value, resp.Result.Unit);
                }
                return p;
            }
        }

        /// <summary>
        /// 设置HART参数
        /// </summary>
        /// <param name="parameterID"></param>
        /// <param name="parameterValue"></param>
        /// <returns></returns>
        bool IHARTTransmitter.SetHARTParameter(string parameterID, string parameterValue)
        {
            lock (_lock)
            {
                // No command is sent to the device; every call reports success.
                return true;
            }
        }

        /// <summary>
        /// 设置HART过程值显示
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool IHARTTransmitter.SetHartProcessDisplay(Selbera.Comm.HartProtocal.HartProcessItem item)
        {
            lock (_lock)
            {
                // No command is sent to the device; every call reports success.
                return true;
            }
        }

        /// <summary>
        /// 获取变送器信息
        /// </summary>
        /// <param name="transmitterTypeID">变送器类型ID</param>
        /// <returns></returns>
        TransmitterDeviceInfo IFieldbusTransmitter.GetTransmitterDeviceInfo(int transmitterTypeID)
        { 
            lock (_lock)
            {
                TransmitterDeviceInfo d = null;
                // Connects first, without forcing a reconnect, so a transmitter that cannot be
                // reached yields null.
                if ((ISolutionDeviceInterface as IHARTTransmitter).ConnectTransmitter(transmitterTypeID, false, null))
                {
                    // Only type 22001020 produces device information; every other type returns
                    // null even after connecting.
                    switch (transmitterTypeID)
                    {
                        case 22001010:
                            break;
                        case 22001020:
                            var info = _DeviceCommInstance.GetHartDeviceAllInfo();
                            if (info.IsCorrect)
                            {
                                // The reply holds ';'-separated groups of '|'-separated fields:
                                // group 0 is tag|manufacturer|name|serial, group 1 holds the unit,
                                // lower limit, upper limit and resolution at indexes 1 to 4, and
                                // group 2 gives the transfer function at index 4.
                                string[] id_r_tf = info.Result.Split(new char[] { ';' });
                                if (id_r_tf.Length > 2)
                                {
                                    string[] id = id_r_tf[0].Split(new char[] { '|' });
                                    string[] r = id_r_tf[1].Split(new char[] { '|' });
                                    string[] tf = id_r_tf[2].Split(new char[] { '|' });
                                    // Length checks guard against short replies. A reply that
                                    // fails any check, or any parse error caught below, leaves d
                                    // as null.
                                    if (id.Length > 3 && r.Length > 4 && tf.Length > 4)
                                        try
                                        {
                                            d = new TransmitterDeviceInfo();
                                            d.Tag = id[0];
                                            d.Manufacturer = id[1];
                                            d.Name = id[2];
                                            d.SerialNumber = id[3];
                                            // For example, range fields "C", "0" and "100" give a
                                            // range of 0 to 100 in that unit.
                                            d.DUTRange = new Cal2.MetrologyBase.Temperatures.TemperatureRange(double.Parse(r[2]), double.Parse(r[3]), TemperatureUnit.Parse(r[1]));
                                            d.Resolution = double.Parse(r[4]);
                                            // Linear is chosen when the field contains the
                                            // character "0" anywhere or contains "Linear"; any
                                            // other text gives Square.
                                            d.TransferFunction = tf[4].Contains("0") || tf[4].Contains("Linear") ? TransferFunction.Linear : TransferFunction.Square;
                                        }
                                        catch { d = null; }
                                }
                            }
                            break;
                        default: break;
                    }
                }
                return d;
            }
        }

        /// <summary>
        /// 断开变送器连接
        /// </summary>
        /// <param name="transmitterTypeID"></param>
        /// <returns></returns>
        bool IFieldbusTransmitter.DisconnectTransmitter(int transmitterTypeID)
        {
            // No command is sent; disconnecting always reports success.
            return true;
        }
        #endregion

        #region IMultimeterAccuracyInfo
        /// <summary>
        /// Three lines in a fixed order, voltage then resistance then current, with no newline
        /// after the last; GetAccuracyInfo returns its lines in the same order.
        /// </summary>
        string IMultimeterAccuracyInfo.GetRangeInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("(-75~75)mV");
            sb.AppendLine("(0~4000)Ω");
            sb.Append("(-30~30)mA");
            return sb.ToString();
        }

        /// <summary>
        /// Each line gives the accuracy for the range on the same line of GetRangeInfo.
        /// </summary>
        string IMultimeterAccuracyInfo.GetAccuracyInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("±(0.02%RD+5µV)");
            sb.AppendLine("±80ppm");
            sb.Append("±(0.02%RD+2µA)");
            return sb.ToString();
        }
        #endregion
    }
}
