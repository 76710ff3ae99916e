/*
 * Describes and drives a two-channel PCB acquisition board. GetChannelProfile builds a constant
 * layout of channels 1 and 2. SetChannelProfile turns each supplied channel profile into a command
 * string from _DeviceCommInstance and executes it. The reading members pass a single channel to
 * GetT01ChannelData or GetT01SwitchChannelData. The private helpers reduce a list of
 * AllElectricityData samples to one value for a channel: a filtered reading, a median-picked
 * resistance triple, or a cold-junction temperature. The switch-scan members and the 24V power
 * switch complete the interfaces; most of them answer without contacting the device.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.PCB;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.PCB;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.PCB;
using Selbera.Comm.Devices.PCB.Data;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.Device;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;
using RTDSensorTypeList = Selbera.Comm.Devices.ATCU.Data.RTDSensorTypeList;
using VoltageType = Selbera.Comm.Devices.ATC.Data.VoltageType;
using Wire = Selbera.Comm.Devices.ATC.Task.Types.Wire;
using TemperatureSensorInfo = Cal2.Device.Base.TemperatureSensorInfo;

namespace Cal2.Device.T05
{
    public partial class ConST650 
    {
        #region IMultiChannelTemperatureCollector 成员
 
        #region IGetDataAcquisitionChannelProfile 成员
        /// <summary>
        /// Reports true. GetChannelProfile below returns the same two-channel layout on every call,
        /// whatever the board's current setup.
        /// </summary>
        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile
        {
            get { return true; }
        }

        /// <summary>
        /// Builds a new list on each call, holding one standalone board described by its board type
        /// name. Each of channels 1 and 2 gets eight measuring gears and the 2-, 3- and 4-wire RTD
        /// types. Channel 1 also gets HART, so it ends up with nine gears and channel 2 with eight.
        /// </summary>
        List<DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {
            List<DataAcquisitionBoardInfo> list = new List<DataAcquisitionBoardInfo>();

            DataAcquisitionBoardInfo pcsInfo = new DataAcquisitionBoardInfo(null, "PCB", DataAcquisitionBoardType.Standalone);
            list.Add(pcsInfo);

            pcsInfo.Channels = new System.Collections.ObjectModel.ObservableCollection<DataAcquisitionChannelInfo>();
            pcsInfo.Describtion = pcsInfo.BoardType.Name;
            for (int channelNum = 1; channelNum <= 2; channelNum++)
            {
                DataAcquisitionChannelInfo chInfo = new DataAcquisitionChannelInfo(pcsInfo, channelNum);
                chInfo.HasAutoColdJunctionCompensation = true;

                chInfo.MeasuringCapabilitys = new List<MeasuringGearBase>();
                chInfo.MeasuringCapabilitys.Add(CurrentMeasuringGear.I100mA);
                chInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U100mV);

                chInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R1Kohm);
                chInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R10Kohm);

                chInfo.MeasuringCapabilitys.Add(SwitchMeasuringGear.AutoRange);

                chInfo.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
                chInfo.MeasuringCapabilitys.Add(ThermistorMeasuringGear.AutoRange);
                chInfo.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
                // HART capability is offered only on channel 1.
                if (channelNum == 1)
                    chInfo.MeasuringCapabilitys.Add(HARTMeasuringGear.AutoRange);

                chInfo.WireCapabilitys = new List<RTDWireType>();
                chInfo.WireCapabilitys.Add(RTDWireType.Wire2);
                chInfo.WireCapabilitys.Add(RTDWireType.Wire3);
                chInfo.WireCapabilitys.Add(RTDWireType.Wire4);

                pcsInfo.Channels.Add(chInfo);
            }
            return list;
        }

        #endregion

        #region ISetDataAcquisitionChannelProfile 成员
        /// <summary>
        /// Returns false at once for a null or empty list. Otherwise only channel numbers 1 and 2
        /// are looked at, and profiles with any other channel number are ignored. A channel with no
        /// profile is skipped and does not affect the result. Each matched channel is handled
        /// independently, so one failure does not stop the other channel from being configured. The
        /// result is true only if every matched channel produced a non-empty command and the device
        /// accepted it.
        /// </summary>
        bool ISetDataAcquisitionChannelProfile.SetChannelProfile(List<DataAcquisitionChannelInfoBase> channelProfiles, bool isCloseOtherChannel)
        {
            if (channelProfiles == null || channelProfiles.Count == 0)
                return false;
            var channels = new List<ChannelEnum>()
            { 
                ChannelEnum.Channel1,
                ChannelEnum.Channel2
            };
            bool result = true;
            foreach (var channel in channels)
            {
                // If several profiles share a channel number, only the first one is applied.
                var chInfo = channelProfiles.FirstOrDefault(t => t.ChannelNumber == (int)channel);

                String command = string.Empty;

                if (chInfo == null)
                {
                    continue;
                }
                // MeasuringItem is checked for TC, RTD and thermistor first. Gear is checked only
                // after those three fail, so a profile whose MeasuringItem is one of them is never
                // treated by its Gear.
                if (chInfo.MeasuringItem is TCMeasuringGear)
                {
                    // Overwrites SensorName on the caller's profile object, so the change is
                    // visible after this method returns.
                    if (AtcVersion != null)
                    {
                        chInfo.SensorName = "mV";
                    }
                    // The fixed cold-junction temperature is not sent as a temperature. It is
                    // converted with TtoE through the RTD converter obtained for this ID, and the
                    // converted value goes into the command.
                    RTDConverterBase rtdConverterBase = TSensorConverterHelper.GetRTDConversion(20020000);
                    double cjcFixedValue = rtdConverterBase.TtoE(chInfo.CJCFixedValue);
                    command = _DeviceCommInstance.CreateSetTCChannelProfileCommand((ChannelEnum)chInfo.ChannelNumber,
                        chInfo.SensorName, chInfo.CJCType, cjcFixedValue);
                }
                else if (chInfo.MeasuringItem is RTDMeasuringGear)
                {
                    // Falls back to 400 when the instrument is none of the three sensor-info types
                    // checked below.
                    double rDRatio = 400;
                    if (chInfo.Instrument is TemperatureSensorInfo)
                    {
                        rDRatio = (chInfo.Instrument as TemperatureSensorInfo).GetRTDSensorMaxEValue();
                    }
                    else if (chInfo.Instrument is RTDInfo)
                    {
                        rDRatio = (chInfo.Instrument as RTDInfo).GetSensorMaxEValue();
                    }
                    else if (chInfo.Instrument is SPRTInfo)
                    {
                        rDRatio = (chInfo.Instrument as SPRTInfo).GetSensorMaxEValue();
                    }
                    RTDSensorTypeList rtdSensorType = RTDSensorTypeList.R400;
                    // The comparison is strictly greater than 400. A sensor maximum of 400 selects
                    // "R400", while 4000 selects "R4k". The chosen name is written back into the
                    // caller's profile and passed in the command.
                    if (rDRatio > 400)
                    {
                        chInfo.SensorName = "R4k";
                        rtdSensorType = RTDSensorTypeList.R4K;
                    }
                    else
                    {
                        chInfo.SensorName = "R400";
                        rtdSensorType = RTDSensorTypeList.R400;
                    }
                    // The wire type is cast through int, so each RTDWireType value must have the
                    // same number as the matching Wire value.
                    command = _DeviceCommInstance.CreateSetRTDChannelProfileCommand((ChannelEnum)chInfo.ChannelNumber, chInfo.SensorName,
                        chInfo.SensorSN, (Wire)(int)chInfo.RTDWireType);
                }
                else if (chInfo.MeasuringItem is ThermistorMeasuringGear)
                {
                    // A thermistor always uses the RTD command with the "R4k" sensor name,
                    // whatever the instrument is.
                    chInfo.SensorName = "R4k";
                    RTDSensorTypeList rtdSensorType = RTDSensorTypeList.R4K;

                    command = _DeviceCommInstance.CreateSetRTDChannelProfileCommand((ChannelEnum)chInfo.ChannelNumber, chInfo.SensorName,
                        chInfo.SensorSN, (Wire)(int)chInfo.RTDWireType);
                }
                else if (chInfo.Gear is CurrentMeasuringGear)
                {
                    command = _DeviceCommInstance.CreateSetChannelItemCommand((ChannelEnum)chInfo.ChannelNumber, ElectricityItemType.Current);
                }
                else if (chInfo.Gear is VoltageMeasuringGear)
                {
                    // An upper value above 12 selects the 12V range. Exactly 12 or less, including
                    // 0, selects the 50mV range; for example, 24 gives Voltage12V and 10 gives
                    // Voltage50mV.
                    command = _DeviceCommInstance.CreateSetVoltageChannelProfileCommand(chInfo.ChannelNumber, chInfo.DUTVoltageUpperValue > 12 ? VoltageType.Voltage12V : VoltageType.Voltage50mV);
                }
                else if (chInfo.Gear is SwitchMeasuringGear)
                {
                    command = _DeviceCommInstance.CreateSetSwitchChannelProfileCommand(chInfo.ChannelNumber, chInfo.SwitchType);
                }
                else if (chInfo.Gear is HARTMeasuringGear)
                {
                    command = _DeviceCommInstance.CreateSetChannelItemCommand((ChannelEnum)chInfo.ChannelNumber, ElectricityItemType.HART);
                }
                // An empty command means no branch above matched. The channel is counted as a
                // failure, and the loop still goes on to the next channel.
                if (string.IsNullOrEmpty(command))
                {
                    result = false;
                }
                else
                {
                    // The device response decides the outcome. A response that is not correct
                    // marks the whole call as failed but does not stop the loop.
                    var resCommand = _DeviceCommInstance.OnExecuteCheckError(command);
                    if (!resCommand.IsCorrect)
                    {
                        result = false;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Reports that configuring channels does not require locking the device.
        /// </summary>
        bool ISetDataAcquisitionChannelProfile.IsNeedLockDevice
        {
            get { return false; }
        }
        #endregion

        /// <summary>
        /// Returns success at once without sending anything to the device; ReScanChannel below does
        /// the same.
        /// </summary>
        CommResponse IReadingMultiChannelData.ScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            return new CommResponse(true);
        }
        CommResponse IReadingMultiChannelData.ReScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            return new CommResponse(true);
        }

        /// <summary>
        /// Returns at once; readiness is not awaited before GetChannelData.
        /// </summary>
        void IReadingMultiChannelData.WaitingForDataReady(DataAcquisitionChannelInfoBase channel)
        {
        }

        /// <summary>
        /// The analysis output is always a new, empty object. The reading wraps the single channel
        /// in a list for GetT01ChannelData and returns its first element, or null when the list is
        /// null or empty.
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetChannelData(DataAcquisitionChannelInfoBase channel
            , out DataAcquistionChannelDataAnalysis analysis)
        {
            analysis = new DataAcquistionChannelDataAnalysis();
            var list = GetT01ChannelData(new List<DataAcquisitionChannelInfoBase> { channel });
            if (list == null || list.Count == 0)
                return null;
            else
                return list[0];
        }

        /// <summary>
        /// Takes the same path as GetChannelData, without the analysis output.
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetSwitchChannelData(DataAcquisitionChannelInfoBase channel)
        {
            var list = GetT01ChannelData(new List<DataAcquisitionChannelInfoBase> { channel });
            if (list == null || list.Count == 0)
                return null;
            else
                return list[0];
        }
        /// <summary>
        /// Collects the SV values of channel 1 or 2 from every sample that has one. The unit comes
        /// from the first sample, even when that sample had no SV value. The readings are reduced
        /// with a DataFilter configured by the channel's Times, filter method and extremum setting,
        /// and the result is combined with the unit through CreateRightInstance.
        /// </summary>
        private PhysicalQuantity GetSV(DataAcquisitionChannelInfo chInfo, List<AllElectricityData> eDataList)
        {
            IEnumerable<double> readingList = null;
            Unit ut = Unit.unknown;
            if (chInfo.ChannelNumber == (int)ChannelEnum.Channel1)
            {
                readingList = from t in eDataList where t.CH1.SV.HasValue select t.CH1.SV.Value;
                ut = eDataList.FirstOrDefault().CH1.SVUnit;
            }
            else if (chInfo.ChannelNumber == (int)ChannelEnum.Channel2)
            {
                readingList = from t in eDataList where t.CH2.SV.HasValue select t.CH2.SV.Value;
                ut = eDataList.FirstOrDefault().CH2.SVUnit;
            }
            // Any channel number other than 1 or 2 leaves readingList null, so the method returns
            // null, as it does for no readings or an empty unit.
            if (readingList == null || readingList.Count() == 0 || ut.IsEmpty())
                return null;
            DataFilter filter = new DataFilter(chInfo.Times, chInfo.DataFilterMethod, chInfo.LeaveOutExtremums);
            filter.AddRange(readingList.ToArray());
            return PhysicalQuantity.CreateRightInstance(filter.GetValue(), ut);
        }

        /// <summary>
        /// Builds one triple per sample that carries both Extra1 and Extra2: (2·Extra1 − Extra2,
        /// Extra1, Extra2). For example, Extra1 = 100.2 and Extra2 = 100.5 give (99.9, 100.2,
        /// 100.5). The triples are sorted by their first value and one triple is picked by
        /// position, not averaged. The three values are returned as resistances in the first
        /// sample's SV unit.
        /// </summary>
        private Resistance[] GetWire3ResistanceValue(DataAcquisitionChannelInfo chInfo, List<AllElectricityData> eDataList)
        {
            Unit ut = Unit.unknown;
            if (chInfo.ChannelNumber == (int)ChannelEnum.Channel1)
            {
                ut = eDataList.FirstOrDefault().CH1.SVUnit;
            }
            else if (chInfo.ChannelNumber == (int)ChannelEnum.Channel2)
            {
                ut = eDataList.FirstOrDefault().CH2.SVUnit;
            }
            var data = new List<Tuple<double, double, double>>();
            foreach (var item in eDataList)
            {
                if (chInfo.ChannelNumber == (int)ChannelEnum.Channel1 && item.CH1.Extra1.HasValue && item.CH1.Extra2.HasValue)
                {
                    data.Add(new Tuple<double, double, double>(2 * item.CH1.Extra1.Value - item.CH1.Extra2.Value, item.CH1.Extra1.Value, item.CH1.Extra2.Value));
                }
                else if (chInfo.ChannelNumber == (int)ChannelEnum.Channel2 && item.CH2.Extra1.HasValue && item.CH2.Extra2.HasValue)
                {
                    data.Add(new Tuple<double, double, double>(2 * item.CH2.Extra1.Value - item.CH2.Extra2.Value, item.CH2.Extra1.Value, item.CH2.Extra2.Value));
                }
            }
            // Returns null when no sample had both extra values for this channel, or when the unit
            // is empty.
            if (data.Count() == 0 || ut.IsEmpty())
                return null;
            data.Sort((t1, t2) =>
            {
                return t1.Item1.CompareTo(t2.Item1);
            });
            // With an odd count this is the middle triple. With an even count it is the upper of
            // the two middle ones; for example, four triples give index 2, the third smallest.
            var t = data[data.Count / 2];
            return new Resistance[]
            {
                new Resistance(t.Item1,ut),
                new Resistance(t.Item2,ut),
                new Resistance(t.Item3,ut)
            };
        }

        /// <summary>
        /// 获取机箱内的冷端温度
        /// </summary>
        /// <returns></returns>
        public Temperature GetCJCTemperature(DataAcquisitionChannelInfo chInfo, List<AllElectricityData> eDataList)
        {
            // Unlike the helpers above, this one accepts channels 1 to 4 and reads Extra1 rather
            // than SV. Any other channel number returns null.
            IEnumerable<double> readingList = null;
            if (chInfo.ChannelNumber == (int)ChannelEnum.Channel1)
            {
                readingList = from t in eDataList where t.CH1.Extra1.HasValue select t.CH1.Extra1.Value;
            }
            else if (chInfo.ChannelNumber == (int)ChannelEnum.Channel2)
            {
                readingList = from t in eDataList where t.CH2.Extra1.HasValue select t.CH2.Extra1.Value;
            }
            else if (chInfo.ChannelNumber == (int)ChannelEnum.Channel3)
            {
                readingList = from t in eDataList where t.CH3.Extra1.HasValue select t.CH3.Extra1.Value;
            }
            else if (chInfo.ChannelNumber == (int)ChannelEnum.Channel4)
            {
                readingList = from t in eDataList where t.CH4.Extra1.HasValue select t.CH4.Extra1.Value;
            }

            if (readingList == null || readingList.Count() == 0)
                return null;
            DataFilter filter = new DataFilter(chInfo.Times, chInfo.DataFilterMethod, chInfo.LeaveOutExtremums);
            filter.AddRange(readingList.ToArray());
            // The filtered value is always labelled as degrees Celsius; no unit is read from the
            // samples.
            return new Temperature(filter.GetValue(), TemperatureUnit.C);
        }
        #endregion

        #region IEffectiveReadingTemperatureSwitchValue 成员

        /// <summary>
        /// Accepts any combination of standard and DUT channels.
        /// </summary>
        bool IEffectiveReadingTemperatureSwitchValue.IsEffectiveSwitchChannelConfig(DataAcquisitionChannelInfoBase stdChannel, List<DataAcquisitionChannelInfoBase> dutChannels)
        {
            return true;
        }

        /// <summary>
        /// Reports false, and StartScanSwitchChannel below returns true without sending a command.
        /// </summary>
        bool IEffectiveReadingTemperatureSwitchValue.EnabledScanSwitchChannel
        {
            get { return false; }
        }

        bool IEffectiveReadingTemperatureSwitchValue.StartScanSwitchChannel(DataAcquisitionChannelInfo stdChannel)
        {
            return true;
        }

        /// <summary>
        /// Switch data for the standard channel and switch channels comes entirely from
        /// GetT01SwitchChannelData.
        /// </summary>
        MultiSwitchCalibrationData IEffectiveReadingTemperatureSwitchValue.GetChannelSwitchData(DataAcquisitionChannelInfo stdChannel, List<DataAcquisitionChannelInfoBase> switchChannels)
        {
            return GetT01SwitchChannelData(stdChannel, switchChannels);
        }
        #endregion
        #region I24VPower 成员
        /// <summary>
        /// Maps true to On and false to Off. Success depends only on whether the device response is
        /// correct.
        /// </summary>
        bool I24VPower.Open24V(bool open)
        {
            var resCommand = _DeviceCommInstance.Set24VState(open ? Power24VState.On : Power24VState.Off);
            return resCommand.IsCorrect;
        }
        #endregion
    }
}
