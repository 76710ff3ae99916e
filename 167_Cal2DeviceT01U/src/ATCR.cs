/*
 * Makes a two-channel acquisition device usable by the calibration framework by implementing many
 * capability interfaces over the _DeviceCommInstance communication object. Channel setup goes
 * through SetChannelProfile, which turns each channel profile into a device command string and
 * executes it. Readings go through GetT01ChannelData, which polls whole-device electricity
 * snapshots and reduces them per channel with a DataFilter, or with a median triplet for 3-wire
 * resistance. HART members search for a device with 24 V power on, connect to it, read process
 * values and parse its info string, all inside lock (_lock) so these device exchanges do not
 * interleave. Many other members return fixed answers or throw NotSupportedException to report
 * what the hardware lacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Devices;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.ATCU.Data;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using System.Threading;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Selbera.Domain.Thermology;
using Selbera.Domain;
using Cal2.Device.Interfaces.Base;
using Selbera.Drivers.DriverInstaller;
using Cal2.Device.Interfaces;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;
using AllElectricityData = Selbera.Comm.Devices.PCB.Data.AllElectricityData;
using ChannelEnum = Selbera.Comm.Devices.PCB.Data.ChannelEnum;
using ElectricityItemType = Selbera.Comm.Devices.PCB.Data.ElectricityItemType;
using VoltageType = Selbera.Comm.Devices.ATC.Data.VoltageType;
using static Cal2.DomainModel.HART;
using SearchState = Selbera.Comm.Devices.ATC.Data.SearchState;
using Wire = Selbera.Comm.Devices.ATC.Task.Types.Wire;

namespace Cal2.Device.T01_U
{
    /// <summary>
    ///  U501010
    /// </summary>
    [ConfigurableDevice("6550")]
    public class ATCR : ATC2Base,
        IMultiChannelTemperatureCollector, IGetDataAcquisitionChannelProfile,
        ISetDataAcquisitionChannelProfile, IReadingMultiChannelData,
        IEffectiveReadingTemperatureSwitchValue, ICurrentCommutation, I24VPower,
        ISharingDevice, IHARTTransmitter, IFieldbusTransmitter, IMultimeterAccuracyInfo, IInstallDriver, IAutoMeasuringWire3RTD
    {
        /// <summary>
        /// Backing field for DriverInstaller; stays null until the property is first read.
        /// </summary>
        private USBDriverInstaller _DriverInstaller = null;

        /// <summary>
        /// Creates the installer with the "RTC" identifier on first access and returns that same
        /// instance to every IInstallDriver member afterwards.
        /// </summary>
        public USBDriverInstaller DriverInstaller
        {
            get
            {
                if (_DriverInstaller == null)
                    _DriverInstaller = new USBDriverInstaller("RTC");
                return _DriverInstaller;
            }
        }

        public ATCR()
        {
        }

        /// <summary>
        /// Same identifier string that DriverInstaller passes to USBDriverInstaller.
        /// </summary>
        protected override string CurrentDeviceID
        {
            get
            {
                return "RTC";
            }
        }

        /// <summary>
        /// Names RTC as the communication class type for this device.
        /// </summary>
        protected override Type DeviceCommInstanceType
        {
            get
            {
                return typeof(RTC);
            }
        }
        #region ICurrentCommutation Members

        /// <summary>
        /// Commutation is reported as done by the hardware, while
        /// IsSupportCurrentCommutationCommand is false, so the CurrentCommunicate overloads below
        /// throw instead of sending anything.
        /// </summary>
        bool ICurrentCommutation.HardwareCurrentCommutation
        {
            get
            {
                return true;
            }
        }

        ushort ICurrentCommutation.DefaultDelayOfCurrentCommutation
        {
            get
            {
                return 0;
            }
        }

        bool ICurrentCommutation.IsSupportCurrentCommutationCommand
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Always None, since the device exposes no commutation command whose direction could be
        /// tracked.
        /// </summary>
        public DirectionOfCurrent CurrentDirection { get { return DirectionOfCurrent.None; } }

        /// <summary>
        /// Throws for every call; callers must check IsSupportCurrentCommutationCommand first.
        /// </summary>
        bool ICurrentCommutation.CurrentCommunicate()
        {
            throw new NotSupportedException();
        }

        bool ICurrentCommutation.CurrentCommunicate(DirectionOfCurrent direction)
        {
            throw new NotSupportedException();
        }

        bool ICurrentCommutation.IsCompatibleWithSpecifiedMultimeter(ISolutionDevice multimeter)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IGetDataAcquisitionChannelProfile Members

        /// <summary>
        /// True because GetChannelProfile always builds the same board and channels, so callers
        /// cannot reshape the profile.
        /// </summary>
        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Builds one standalone board with channels 1 and 2, each listing the gears and RTD
        /// wirings it accepts; HART is added only on channel 1.
        /// </summary>
        List<DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {
            List<DataAcquisitionBoardInfo> resultboards = new List<DataAcquisitionBoardInfo>();

            // The board has no parent and is named "RTC"; it is added to the result before its
            // channels are filled, which works because the list holds the same object.
            DataAcquisitionBoardInfo atc = new DataAcquisitionBoardInfo(null, "RTC", DataAcquisitionBoardType.Standalone);
            resultboards.Add(atc);
            atc.Channels = new System.Collections.ObjectModel.ObservableCollection<DataAcquisitionChannelInfo>();
            atc.Describtion = atc.BoardType.Name;

            // Channel numbers 1 and 2 match ChannelEnum.Channel_1 and Channel_2, which
            // SetChannelProfile looks up by number.
            for (int i = 1; i <= 2; i++)
            {
                DataAcquisitionChannelInfo chInfo = new DataAcquisitionChannelInfo(atc, i);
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

                // Only channel 1 offers HART, so a HART profile is expected on channel 1.
                if (i == 1)
                    chInfo.MeasuringCapabilitys.Add(HARTMeasuringGear.AutoRange);

                chInfo.WireCapabilitys = new List<RTDWireType>();
                chInfo.WireCapabilitys.Add(RTDWireType.Wire2);
                chInfo.WireCapabilitys.Add(RTDWireType.Wire3);
                chInfo.WireCapabilitys.Add(RTDWireType.Wire4);

                atc.Channels.Add(chInfo);
            }
            return resultboards;
        }
        #endregion

        #region ISetDataAcquisitionChannelProfile Members

        /// <summary>
        /// Returns false at once for a null or empty list. Otherwise, for channels 1 and 2 in turn,
        /// finds the profile with that number, builds one command and executes it. A channel with
        /// no profile is skipped and does not affect the result. A channel whose gear builds no
        /// command, or whose command the device rejects, sets the result to false, but the loop
        /// goes on to the next channel. For example, channel 1 as TC and channel 2 missing gives
        /// one command and returns that command's success.
        /// </summary>
        bool ISetDataAcquisitionChannelProfile.SetChannelProfile(List<DataAcquisitionChannelInfoBase> channelProfiles, bool isCloseOtherChannel)
        {
            if (channelProfiles == null || channelProfiles.Count == 0)
                return false;

            List<ChannelEnum> channels = new List<ChannelEnum>() { ChannelEnum.Channel_1, ChannelEnum.Channel_2 };
            bool result = true;
            foreach (ChannelEnum channel in channels)
            {
                DataAcquisitionChannelInfoBase chInfo = channelProfiles.FirstOrDefault(t => t.ChannelNumber == (int)channel);
                string setCommand = string.Empty;
                if (chInfo == null)
                    continue;

                // Temperature kinds are tested on MeasuringItem and electrical kinds on Gear; the
                // first matching branch wins, so the temperature checks take precedence.
                if (chInfo.MeasuringItem is TCMeasuringGear)
                {
                    // When AtcVersion is set, the caller's SensorName is overwritten with "mV" on
                    // the profile object itself, so the caller sees the change after the call.
                    if (AtcVersion != null)
                    {
                        chInfo.SensorName = "mV";
                    }
                    setCommand = _DeviceCommInstance.CreateSetTCChannelProfileCommand((ChannelEnum)chInfo.ChannelNumber, chInfo.SensorName, chInfo.CJCType, chInfo.CJCFixedValue);
                }
                else if (chInfo.MeasuringItem is RTDMeasuringGear)
                {
                    // Default upper value of 400 applies when the instrument is none of the three
                    // sensor types below, which selects the R400 range.
                    double rTDSensorValue = 400;
                    if (chInfo.Instrument is Cal2.Device.Base.TemperatureSensorInfo)
                    {
                        rTDSensorValue = (chInfo.Instrument as Cal2.Device.Base.TemperatureSensorInfo).GetRTDSensorMaxEValue();
                    }
                    else if (chInfo.Instrument is Cal2.DomainModel.Calibration.UUTInfo.RTDInfo)
                    {
                        rTDSensorValue = (chInfo.Instrument as Cal2.DomainModel.Calibration.UUTInfo.RTDInfo).GetSensorMaxEValue();
                    }
                    else if (chInfo.Instrument is Cal2.DomainModel.Calibration.UUTInfo.SPRTInfo)
                    {
                        rTDSensorValue = (chInfo.Instrument as Cal2.DomainModel.Calibration.UUTInfo.SPRTInfo).GetSensorMaxEValue();
                    }

                    RTDSensorTypeList rTDSensorType = RTDSensorTypeList.R400;
                    // Range selection by the sensor's maximum value: 390 or exactly 400 gives
                    // "R400", while 401 or 1500 gives "R4k". The chosen name is also written back
                    // into the profile.
                    if (rTDSensorValue <= 400)
                    {
                        chInfo.SensorName = "R400";
                    }
                    else
                    {
                        chInfo.SensorName = "R4k";
                        rTDSensorType = RTDSensorTypeList.R4K;
                    }
                    // The wire count is converted through its int value, so RTDWireType and Wire
                    // must share the same numbering.
                    setCommand = _DeviceCommInstance.CreateSetRTDChannelProfileCommand((ChannelEnum)chInfo.ChannelNumber, chInfo.SensorName, chInfo.SensorSN, (Wire)((int)chInfo.RTDWireType));
                }
                else if (chInfo.MeasuringItem is ThermistorMeasuringGear)
                {
                    // Thermistors always use the "R4k" name and are configured through the same
                    // RTD command.
                    chInfo.SensorName = "R4k";
                    RTDSensorTypeList rTDSensorType = RTDSensorTypeList.R4K;
                    setCommand = _DeviceCommInstance.CreateSetRTDChannelProfileCommand((ChannelEnum)chInfo.ChannelNumber, chInfo.SensorName, chInfo.SensorSN, (Wire)((int)chInfo.RTDWireType));
                }
                else if (chInfo.Gear is CurrentMeasuringGear)
                {
                    // Current channels are set to the DC electricity item, with no range argument.
                    setCommand = _DeviceCommInstance.CreateSetChannelItemCommand((ChannelEnum)chInfo.ChannelNumber, ElectricityItemType.DC);
                }
                else if (chInfo.Gear is VoltageMeasuringGear)
                {
                    // Voltage range depends on the expected upper value: 12 selects V10 and 12.5
                    // or 24 selects V50. This command takes the channel number as a plain int.
                    setCommand = _DeviceCommInstance.CreateSetVoltageChannelProfileCommand(chInfo.ChannelNumber, chInfo.DUTVoltageUpperValue > 12 ?
                        VoltageType.V50 : VoltageType.V10);
                }
                else if (chInfo.Gear is SwitchMeasuringGear)
                {
                    // The switch type from the profile goes to the device unchanged.
                    setCommand = _DeviceCommInstance.CreateSetSwitchChannelProfileCommand(chInfo.ChannelNumber, chInfo.SwitchType);
                }
                else if (chInfo.Gear is HARTMeasuringGear)
                {
                    setCommand = _DeviceCommInstance.CreateSetChannelItemCommand((ChannelEnum)chInfo.ChannelNumber, ElectricityItemType.HART);
                }

                // An empty command means no branch matched the profile's gear.
                if (string.IsNullOrEmpty(setCommand))
                {
                    result = false;
                    continue;
                }
                // Each command is sent on its own; an earlier success is not undone when a later
                // channel fails.
                iResponse res = _DeviceCommInstance.OnExecuteCheckError(setCommand);
                if (!res.IsCorrect)
                {
                    result = false;
                    continue;
                }
            }

            return result;
        }

        /// <summary>
        /// Reports that profile setup needs no device lock.
        /// </summary>
        bool ISetDataAcquisitionChannelProfile.IsNeedLockDevice
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region IReadingMultiChannelData Members

        /// <summary>
        /// Scanning needs no device exchange; the data is fetched later when GetChannelData polls
        /// the device.
        /// </summary>
        CommResponse IReadingMultiChannelData.ScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            return new CommResponse(true);
        }

        /// <summary>
        /// Same no-op success as ScanChannel.
        /// </summary>
        CommResponse IReadingMultiChannelData.ReScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            return new CommResponse(true);
        }

        /// <summary>
        /// Returns at once, because GetT01ChannelData keeps polling until it holds enough samples.
        /// </summary>
        void IReadingMultiChannelData.WaitingForDataReady(DataAcquisitionChannelInfoBase channel)
        {

        }

        /// <summary>
        /// Reads a single channel through GetT01ChannelData. It returns null when polling fails,
        /// and the analysis output is always a new empty object.
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetChannelData(DataAcquisitionChannelInfoBase channel, out DataAcquistionChannelDataAnalysis analysis)
        {
            analysis = new DataAcquistionChannelDataAnalysis();
            List<DataAcquisitionChannelData> datas = GetT01ChannelData(new List<DataAcquisitionChannelInfoBase>() { channel });
            if (datas == null || datas.Count == 0)
                return null;

            return datas[0];
        }

        /// <summary>
        /// Same path as GetChannelData; for switch gears the state comes from the last snapshot
        /// only.
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetSwitchChannelData(DataAcquisitionChannelInfoBase channel)
        {
            List<DataAcquisitionChannelData> datas = GetT01ChannelData(new List<DataAcquisitionChannelInfoBase>() { channel });
            if (datas == null || datas.Count == 0)
                return null;

            return datas[0];
        }

        /// <summary>
        /// Reads the channels as the T01 (ConST660) does: channels[0].Times snapshots of all
        /// channels, reduced per channel by its filter; null when more than three reads in a row
        /// fail.
        /// </summary>
        private List<DataAcquisitionChannelData> GetT01ChannelData(List<DataAcquisitionChannelInfoBase> channels)
        {
            // Requires a non-empty list, since channels[0].Times sets how many snapshots are taken
            // for every channel. The do-while always takes at least one snapshot, even when Times
            // is 0.
            List<AllElectricityData> eDataList = new List<AllElectricityData>();
            // Failed reads add no sample, so the loop runs until Times successful snapshots exist;
            // any success resets the failure run.
            int errorTimes = 0;
            do
            {
                var response = _DeviceCommInstance.GetAllElectricityData();
                if (!response.IsCorrect)
                {
                    errorTimes++;
                    if (errorTimes > 3) return null;
                    continue;
                }
                errorTimes = 0;
                eDataList.Add(response.Result);
            } while (eDataList.Count < channels[0].Times);

            List<DataAcquisitionChannelData> channelDatas = new List<DataAcquisitionChannelData>();
            foreach (DataAcquisitionChannelInfoBase item in channels)
            {
                // Each item must be a DataAcquisitionChannelInfo, because dacInfo is dereferenced
                // right after the cast.
                DataAcquisitionChannelInfo dacInfo = item as DataAcquisitionChannelInfo;
                DataAcquisitionChannelData channelData = new DataAcquisitionChannelData() { ChannelInfo = dacInfo };
                if (dacInfo.MeasuringItem is RTDMeasuringGear || dacInfo.MeasuringItem is ThermistorMeasuringGear)
                {
                    // 3-wire channels report ChannelData, Ra and Rb from one chosen snapshot
                    // instead of a filtered average.
                    if (dacInfo.RTDWireType == RTDWireType.Wire3.GetWireTypeValue())
                    {
                        var re = GetWire3ResistanceValue(dacInfo, eDataList);
                        // If no snapshot carries both extra readings, the channel data is left
                        // unset.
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
                    channelData.CJCTemperature = GetCJCTemperature(dacInfo, eDataList);
                }
                else if (dacInfo.Gear is CurrentMeasuringGear || dacInfo.Gear is VoltageMeasuringGear)
                {
                    channelData.ChannelData = GetSV(dacInfo, eDataList);
                }
                else if (dacInfo.Gear is SwitchMeasuringGear)
                {
                    // Uses only the newest snapshot. The value is truncated to int and only 1
                    // means true, so 1.9 gives true and 0.9 or 2 gives false.
                    int state = 0;
                    if (dacInfo.ChannelNumber == 1)
                    {
                        state = (int)eDataList[eDataList.Count - 1].CH1.SV.Value;
                    }
                    else if (dacInfo.ChannelNumber == 2)
                    {
                        state = (int)eDataList[eDataList.Count - 1].CH2.SV.Value;
                    }
                    // The Switch is true only when the truncated state equals 1.
                    channelData.ChannelData = new Cal2.MetrologyBase.Electricity.Switch.Switch(state == 1);
                }
                else if (dacInfo.Gear is HARTMeasuringGear)
                {
                    // HART values are read through GetHARTProcessValue.
                    throw new NotSupportedException();
                }
                channelDatas.Add(channelData);
            }
            return channelDatas;
        }

        /// <summary>
        /// Collects the channel's SV values from every snapshot that has one, filters them with the
        /// channel's Times, method and extremum setting, and tags the result with the unit of the
        /// first snapshot. It returns null for channels other than 1 and 2, for no values, or for
        /// an empty unit.
        /// </summary>
        PhysicalQuantity GetSV(DataAcquisitionChannelInfo chInfo, List<AllElectricityData> eDataList)
        {
            IEnumerable<double> usedVs = null;
            Unit usedVUnit = Unit.unknown;
            if (chInfo.ChannelNumber == 1)
            {
                usedVs = eDataList.Where(t => t.CH1.SV.HasValue).Select<AllElectricityData, double>(t => t.CH1.SV.Value);
                // GetT01ChannelData always passes at least one snapshot, so FirstOrDefault yields
                // a real element here.
                usedVUnit = eDataList.FirstOrDefault().CH1.SVUnit;
            }
            else if (chInfo.ChannelNumber == 2)
            {
                usedVs = eDataList.Where(t => t.CH2.SV.HasValue).Select<AllElectricityData, double>(t => t.CH2.SV.Value);
                usedVUnit = eDataList.FirstOrDefault().CH2.SVUnit;
            }

            if (usedVs == null || usedVs.Count() == 0 || usedVUnit.IsEmpty())
                return null;

            // The filter uses this channel's own settings, even though the number of samples came
            // from the first channel's Times.
            Cal2.MetrologyBase.DataFilter dataFilter = new Cal2.MetrologyBase.DataFilter((int)chInfo.Times, chInfo.DataFilterMethod, chInfo.LeaveOutExtremums);

            dataFilter.AddRange(usedVs.ToArray());

            return PhysicalQuantity.CreateRightInstance(dataFilter.GetValue(), usedVUnit);
        }

        /// <summary>
        /// For each snapshot with both extra readings, computes 2*Extra1 - Extra2 and keeps it with
        /// the two raw values. It then returns the triplet whose computed value is the median. For
        /// example, Extra1 100.6 and Extra2 0.6 give 200.6. Returns null when no snapshot qualifies
        /// or the unit is empty.
        /// </summary>
        Cal2.MetrologyBase.Electricity.Resistance[] GetWire3ResistanceValue(DataAcquisitionChannelInfo chInfo, List<AllElectricityData> eDataList)
        {
            Unit usedVUnit = Unit.unknown;
            if (chInfo.ChannelNumber == 1)
            {
                usedVUnit = eDataList.FirstOrDefault().CH1.SVUnit;
            }
            else if (chInfo.ChannelNumber == 2)
            {
                usedVUnit = eDataList.FirstOrDefault().CH2.SVUnit;
            }

            List<Tuple<double, double, double>> ddic = new List<Tuple<double, double, double>>();
            foreach (AllElectricityData eData in eDataList)
            {
                if (chInfo.ChannelNumber == 1 && eData.CH1.Extra1.HasValue && eData.CH1.Extra2.HasValue)
                {
                    ddic.Add(new Tuple<double, double, double>(2 * eData.CH1.Extra1.Value - eData.CH1.Extra2.Value, eData.CH1.Extra1.Value, eData.CH1.Extra2.Value));
                }
                else if (chInfo.ChannelNumber == 2 && eData.CH2.Extra1.HasValue && eData.CH2.Extra2.HasValue)
                {
                    ddic.Add(new Tuple<double, double, double>(2 * eData.CH2.Extra1.Value - eData.CH2.Extra2.Value, eData.CH2.Extra1.Value, eData.CH2.Extra2.Value));
                }
            }

            if (ddic.Count() == 0 || usedVUnit.IsEmpty())
                return null;

            // 进行排序,获取中间值
            ddic.Sort((t1, t2) => { return t1.Item1.CompareTo(t2.Item1); });
            // Middle index after sorting: computed values 200.2, 200.5 and 200.3 sort so that
            // index 3/2 = 1 holds 200.3. With four entries, index 2 takes the upper of the two
            // middle values.
            var tempdi = ddic[ddic.Count / 2];

            // Order matters to the caller: [0] is the computed value stored as ChannelData, [1] is
            // Extra1 stored as Ra, and [2] is Extra2 stored as Rb. All three carry the channel's
            // SV unit.
            Resistance[] rs = new Resistance[3];
            rs[0] = new Resistance(tempdi.Item1, usedVUnit);
            rs[1] = new Resistance(tempdi.Item2, usedVUnit);
            rs[2] = new Resistance(tempdi.Item3, usedVUnit);
            return rs;
        }

        /// <summary>
        /// Filters the Extra1 reading of channels 1 to 4 across the snapshots with the channel's
        /// filter settings and returns the result in degrees Celsius, or null when there is no such
        /// reading.
        /// </summary>
        public Cal2.MetrologyBase.Temperatures.Temperature GetCJCTemperature(DataAcquisitionChannelInfo chInfo, List<AllElectricityData> eDataList)
        {
            IEnumerable<double> ctempdis = null;

            if (chInfo.ChannelNumber == 1)
            {
                ctempdis = eDataList.Where(t => t.CH1.Extra1.HasValue).Select<AllElectricityData, double>(t => t.CH1.Extra1.Value);
            }
            else if (chInfo.ChannelNumber == 2)
            {
                ctempdis = eDataList.Where(t => t.CH2.Extra1.HasValue).Select<AllElectricityData, double>(t => t.CH2.Extra1.Value);
            }
            else if (chInfo.ChannelNumber == 3)
            {
                ctempdis = eDataList.Where(t => t.CH3.Extra1.HasValue).Select<AllElectricityData, double>(t => t.CH3.Extra1.Value);
            }
            else if (chInfo.ChannelNumber == 4)
            {
                ctempdis = eDataList.Where(t => t.CH4.Extra1.HasValue).Select<AllElectricityData, double>(t => t.CH4.Extra1.Value);
            }

            if (ctempdis == null || ctempdis.Count() == 0)
                return null;

            Cal2.MetrologyBase.DataFilter dataFilter = new Cal2.MetrologyBase.DataFilter((int)chInfo.Times, chInfo.DataFilterMethod, chInfo.LeaveOutExtremums);
            dataFilter.AddRange(ctempdis.ToArray());

            // The unit is fixed to Celsius whatever unit the SV values carry.
            return new Cal2.MetrologyBase.Temperatures.Temperature(dataFilter.GetValue(), TemperatureUnit.C);
        }
        #endregion

        #region IEffectiveReadingTemperatureSwitchValue Members

        /// <summary>
        /// Accepts any standard/DUT channel pairing without checking it.
        /// </summary>
        bool IEffectiveReadingTemperatureSwitchValue.IsEffectiveSwitchChannelConfig(DataAcquisitionChannelInfoBase stdChannel,
            List<DataAcquisitionChannelInfoBase> dutChannels)
        {
            return true;
        }

        /// <summary>
        /// False because switch reading is done by polling through the base class, not by a
        /// separate scan.
        /// </summary>
        bool IEffectiveReadingTemperatureSwitchValue.EnabledScanSwitchChannel
        {
            get { return false; }
        }

        /// <summary>
        /// Nothing to start; reports success.
        /// </summary>
        bool IEffectiveReadingTemperatureSwitchValue.StartScanSwitchChannel(DataAcquisitionChannelInfo stdChannel)
        {
            return true;
        }

        /// <summary>
        /// Delegates to the base class's T01 switch reading.
        /// </summary>
        MultiSwitchCalibrationData IEffectiveReadingTemperatureSwitchValue.GetChannelSwitchData(DataAcquisitionChannelInfo stdChannel, List<DataAcquisitionChannelInfoBase> switchChannels)
        {
            return base.GetT01SwitchChannelData(stdChannel, switchChannels);
        }

        #endregion

        #region I24VPower Members

        /// <summary>
        /// Maps the flag to the open or close power state and returns whether the device accepted
        /// the command.
        /// </summary>
        bool I24VPower.Open24V(bool open)
        {
            iResponse setResult = _DeviceCommInstance.Set24VState(open ? Power24VState.Open24V : Power24VState.Close24V);

            return setResult.IsCorrect;
        }

        #endregion

        #region IFieldbusTransmitter Members

        /// <summary>
        /// Runs under _lock. IDs 22001010, 22001030 and 22001040 succeed without device traffic,
        /// and unknown IDs return false. The HART ID 22001020 returns true right away if a device
        /// is already connected. Otherwise it makes sure 24 V is on, searches for devices, connects
        /// to the first address found and then waits for the connection to be confirmed.
        /// </summary>
        bool IFieldbusTransmitter.ConnectTransmitter(int transmitterTypeID, bool reConnect, CancellationTokenSource cancellationTokenSource)
        {
            lock (_lock)
            {
                bool result = false;
                switch (transmitterTypeID)
                {
                    case 22001010:
                        result = true;
                        break;

                    case 22001020:

                        // HART,检查是否连上变送器,没有连接,进行连接
                        if (this.IsHARTTransmitterConnected())
                        {
                            result = true;
                        }
                        else
                        {
                            // Open24V is sent only when the state query itself is not acknowledged
                            // as correct.
                            iResponse rIs24VState = _DeviceCommInstance.Is24VOpen();
                            if (!rIs24VState.IsCorrect)
                                _DeviceCommInstance.Open24V();

                            this._DeviceCommInstance.SearchHart(SearchState.On);
                            iResponse<List<int>> rn = null;
                            // c1 starts at -1 and the loop continues while c1 <= 10, so there are
                            // at most 12 polls of 300 ms each. A break happens before the
                            // increment and leaves c1 at 10 or less, which the next check uses as
                            // "device found".
                            int c1 = -1;
                            do
                            {
                                Thread.Sleep(300);

                                rn = this._DeviceCommInstance.GetHartDevices();
                                if (rn.IsCorrect && rn.Result.Count > 0)
                                {
                                    break;
                                }

                                c1++;
                            } while (c1 <= 10);

                            // Connects to the first reported device; the left operand of &&
                            // ensures rn.Result was non-empty.
                            if (c1 <= 10 && this._DeviceCommInstance.ConnectHartDevice(rn.Result[0]).IsCorrect)
                            {
                                // The second wait also starts at -1 and stops once c1 reaches 20,
                                // giving up to 21 checks about 300 ms apart.
                                c1 = -1;
                                do
                                {
                                    System.Threading.Thread.Sleep(300);

                                    if (this.IsHARTTransmitterConnected())
                                    {
                                        result = true;
                                        break;
                                    }

                                    c1++;
                                } while (c1 < 20);
                            }
                        }
                        break;

                    case 22001030:
                        result = true;
                        break;

                    case 22001040:
                        result = true;
                        break;
                    default:
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Counts as connected only when the query was answered correctly and reported true.
        /// </summary>
        private bool IsHARTTransmitterConnected()
        {
            iResponse<bool> r = _DeviceCommInstance.IsHartDeviceConnected();

            return r.IsCorrect && r.Result;
        }

        /// <summary>
        /// Same ID mapping as ConnectTransmitter, but only queries the state; for 22001020 it does
        /// not try to connect.
        /// </summary>
        bool IFieldbusTransmitter.IsTransmitterOnline(int transmitterTypeID)
        {
            lock (_lock)
            {
                bool result = false;
                switch (transmitterTypeID)
                {
                    case 22001010:
                        result = true;
                        break;

                    case 22001020:
                        result = this.IsHARTTransmitterConnected();
                        break;

                    case 22001030:
                        result = true;
                        break;

                    case 22001040:
                        result = true;
                        break;
                    default:
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// Maps the process ID to a HART item; an unknown ID falls back to PV. Returns
        /// PhysicalQuantity.Empty when the device read fails, otherwise the value in the unit the
        /// device reports.
        /// </summary>
        PhysicalQuantity IHARTTransmitter.GetHARTProcessValue(int hartProcessTypeID)
        {
            lock (_lock)
            {
                PhysicalQuantity pq = PhysicalQuantity.Empty;
                Selbera.Comm.HartProtocal.HartProcessItem item = Selbera.Comm.HartProtocal.HartProcessItem.PV;
                if (hartProcessTypeID == PV.ID)
                {
                    item = Selbera.Comm.HartProtocal.HartProcessItem.PV;
                }
                else if (hartProcessTypeID == AO.ID)
                {
                    item = Selbera.Comm.HartProtocal.HartProcessItem.AO;
                }
                else if (hartProcessTypeID == Percent.ID)
                {
                    item = Selbera.Comm.HartProtocal.HartProcessItem.PercentRange;
                }
                else if (hartProcessTypeID == LOOP.ID)
                {
                    item = Selbera.Comm.HartProtocal.HartProcessItem.LoopCurrent;
                }

                iResponse<ValueAndUnit> voltageR = _DeviceCommInstance.GetHartDeviceProcessInfo(item);

                if (voltageR.IsCorrect)
                {
                    pq = PhysicalQuantity.CreateRightInstance(voltageR.Result.Value, voltageR.Result.Unit);
                }
                return pq;
            }
        }

        /// <summary>
        /// Takes the lock but sends nothing; always reports success.
        /// </summary>
        bool IHARTTransmitter.SetHARTParameter(string parameterID, string parameterValue)
        {
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// Same as SetHARTParameter: always succeeds with no device command.
        /// </summary>
        bool IHARTTransmitter.SetHartProcessDisplay(Selbera.Comm.HartProtocal.HartProcessItem item)
        {
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// Connects first, with reconnect false and no cancellation source, and builds info only
        /// for 22001020. Monitor locks are re-entrant on the same thread, so a nested call that
        /// takes _lock again does not block.
        /// </summary>
        TransmitterDeviceInfo IFieldbusTransmitter.GetTransmitterDeviceInfo(int transmitterTypeID)
        {
            lock (_lock)
            {
                TransmitterDeviceInfo transmitterInfo = null;
                if ((this.ISolutionDeviceInterface as IHARTTransmitter).ConnectTransmitter(transmitterTypeID, false, null))
                {
                    switch (transmitterTypeID)
                    {
                        case 22001010:
                            break;

                        case 22001020:
                            iResponse<string> responseDeviceInfo = _DeviceCommInstance.GetHartDeviceAllInfo();
                            if (responseDeviceInfo.IsCorrect)
                            {
                                // Expects at least three ';' sections split by '|'. Section 1
                                // gives tag, manufacturer, name and serial; section 2 gives the
                                // unit at [1], the range at [2] and [3], and the resolution at
                                // [4]; section 3 gives the transfer function at [4]. For example,
                                // section 2 "x|C|0|100|0.01" gives the range 0 to 100 with
                                // resolution 0.01.
                                string[] tss = responseDeviceInfo.Result.Split(';');
                                if (tss.Length > 2)
                                {
                                    var ts1 = tss[0].Split('|');
                                    var ts2 = tss[1].Split('|');
                                    var ts3 = tss[2].Split('|');
                                    // Too few fields leaves the result null rather than partly
                                    // filled.
                                    if (ts1.Length > 3 && ts2.Length > 4 && ts3.Length > 4)
                                    {
                                        try
                                        {
                                            transmitterInfo = new TransmitterDeviceInfo();
                                            transmitterInfo.Tag = ts1[0];
                                            transmitterInfo.Manufacturer = ts1[1];
                                            transmitterInfo.Name = ts1[2];
                                            transmitterInfo.SerialNumber = ts1[3];
                                            transmitterInfo.DUTRange = new Cal2.MetrologyBase.Temperatures.TemperatureRange(double.Parse(ts2[2]), double.Parse(ts2[3]), TemperatureUnit.Parse(ts2[1]));
                                            transmitterInfo.Resolution = double.Parse(ts2[4]);
                                            // Text containing "0" or "Linear" gives Linear;
                                            // anything else, for example "1" or "Sqrt", gives
                                            // Square.
                                            transmitterInfo.TransferFunction = (ts3[4].Contains("0") || ts3[4].Contains("Linear")) ? TransferFunction.Linear : TransferFunction.Square;
                                        }
                                        catch
                                        {
                                            // Any parse failure in the range, unit or resolution
                                            // discards the whole object and returns null.
                                            transmitterInfo = null;
                                        }
                                    }
                                }
                            }
                            break;

                        case 22001030:
                            break;

                        case 22001040:
                            break;
                        default:
                            break;
                    }
                }

                return transmitterInfo;
            }
        }

        /// <summary>
        /// Sends nothing and always reports success.
        /// </summary>
        bool IFieldbusTransmitter.DisconnectTransmitter(int transmitterTypeID)
        {

            return true;
        }
        #endregion

        #region IMultimeterAccuracyInfo Members

        /// <summary>
        /// Three fixed lines (mV, V, mA) with no trailing newline; GetAccuracyInfo lists the
        /// matching accuracies in the same order.
        /// </summary>
        string IMultimeterAccuracyInfo.GetRangeInfo()
        {
            StringBuilder rangeInfo = new StringBuilder();
            rangeInfo.AppendLine("(-75~75)mV");
            rangeInfo.AppendLine("(-30~30)V");
            rangeInfo.Append("(-30~30)mA");

            return rangeInfo.ToString();
        }

        /// <summary>
        /// Line n here gives the accuracy for line n of GetRangeInfo.
        /// </summary>
        string IMultimeterAccuracyInfo.GetAccuracyInfo()
        {
            StringBuilder accuracyInfo = new StringBuilder();
            accuracyInfo.AppendLine("±(0.01%RD+8µV)");
            accuracyInfo.AppendLine("±(0.01%RD+0.6mV)");
            accuracyInfo.Append("±(0.01%RD+2µA)");
            return accuracyInfo.ToString();
        }

        #endregion

        #region IInstallDriver Members

        /// <summary>
        /// Uses the lazily created installer shared by all driver members.
        /// </summary>
        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            return DriverInstaller.GetDeviceStatus();
        }

        /// <summary>
        /// Always allows automatic driver installation.
        /// </summary>
        bool IInstallDriver.EnableAutoInstallDriver
        {
            get { return true; }
        }

        bool IInstallDriver.AutoInstallDriver()
        {
            return DriverInstaller.AutoInstallDriver();
        }

        void IInstallDriver.ManualInstallDriver()
        {
            DriverInstaller.ManualInstallDriver();
        }

        #endregion

        #region IAutoMeasuringWire3RTD Members

        /// <summary>
        /// Reports that the hardware measures the wire resistance itself; with
        /// IsSupportChangingChannelWiringMethodCommand false, SwitchChannel throws.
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

        /// <summary>
        /// Throws for every call; callers must check IsSupportChangingChannelWiringMethodCommand
        /// first.
        /// </summary>
        bool IAutoMeasuringWire3RTD.SwitchChannel(int channelNum, int wiringMethod)
        {
            throw new NotSupportedException();
        }

        #endregion


        #region 8 周检相关

        /// <summary>
        /// Returns a new list on every read, so a caller that changes it does not affect later
        /// reads.
        /// </summary>
        public override List<int> TASK_TYPE_IDS
        {
            get
            {
                return new List<int>() {   
                200100,200000,200200,200400,//T
                220010,220000,220020,//P
                210000,210020,210010,210060,210040,//f
            };
            }
        }

        /// <summary>
        /// Also a new list on each read, holding two fixed reference identifiers.
        /// </summary>
        public override List<string> REFERENCE_TYPE_IDS
        {
            get
            {
                return new List<string>() { "89852FE28CE446F4AF03A4EFFDBD6D82", "00475EDF9FB3470C8DC814A30593924B" };
            }
        }

        #endregion
    }
}
