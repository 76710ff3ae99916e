/*
 * Adapts a four-channel acquisition device to the calibration framework's device interfaces and
 * sends its commands through the inherited _DeviceCommInstance. Channel setup runs from
 * GetChannelProfile, which describes fixed capabilities, to SetChannelProfile, which sends one
 * command per configured channel. Readings run from GetChannelData and GetSwitchChannelData
 * through GetT01ChannelData, which collects whole-device snapshots and passes each channel's
 * series to GetSV and GetCJCTemperature for filtering. HART work runs through ConnectTransmitter,
 * which powers the loop and searches for a device, and then through GetHARTProcessValue and
 * GetTransmitterDeviceInfo; all of these take the shared _lock. The remaining members report fixed
 * range and accuracy text, switch 24 V power, and pass driver installation to a USB installer that
 * is created on first use.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.ATCU.Data;
using Selbera.Drivers.DriverInstaller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Selbera.Domain;
using Cal2.DomainModel;
using TemperatureMultipexSwitch = Cal2.Device.Base.TemperatureMultipexSwitch;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using ChannelEnum = Selbera.Comm.Devices.PCB.Data.ChannelEnum;
using ElectricityItemType = Selbera.Comm.Devices.PCB.Data.ElectricityItemType;
using VoltageType = Selbera.Comm.Devices.ATC.Data.VoltageType;

namespace Cal2.Device.T01_U
{
    /// <summary>
    /// Registers the class as a configurable standalone acquisition unit and HART host; most
    /// interface members are implemented explicitly, so callers reach them only through the
    /// interface types.
    /// </summary>
    [ConfigurableDevice("6550")]
    public class ATCU : ATC2Base,
        IMultiChannelTemperatureCollector, IGetDataAcquisitionChannelProfile, ISetDataAcquisitionChannelProfile,
        IReadingMultiChannelData, IEffectiveReadingTemperatureSwitchValue, ICurrentCommutation,
        I24VPower, ISharingDevice, IHARTTransmitter, IFieldbusTransmitter, IMultimeterAccuracyInfo, IInstallDriver
    {
        /// <summary>
        /// Backing field for DriverInstaller; it stays null until the property is first read.
        /// </summary>
        private USBDriverInstaller _DriverInstaller;
        public USBDriverInstaller DriverInstaller
        {
            // Creates the installer on first read and reuses it afterwards, keyed by
            // CurrentDeviceID, so every IInstallDriver call works on the same instance.
            get { return _DriverInstaller = _DriverInstaller ?? new USBDriverInstaller(CurrentDeviceID); }
        }

        public ATCU() { }

        /// <summary>
        /// The same identifier names the standalone board in GetChannelProfile and keys the USB
        /// driver installer.
        /// </summary>
        protected override string CurrentDeviceID { get { return "UTC"; } }

        protected override Type DeviceCommInstanceType
        {
            get { return typeof(UTC); }
        }

        /// <summary>
        /// Current direction is switched in hardware with no added delay, so no software command
        /// exists: IsSupportCurrentCommutationCommand is false and the three commutation methods
        /// below throw NotSupportedException.
        /// </summary>
        bool ICurrentCommutation.HardwareCurrentCommutation
        {
            get { return true; }
        }

        ushort ICurrentCommutation.DefaultDelayOfCurrentCommutation
        {
            get { return 0; }
        }

        bool ICurrentCommutation.IsSupportCurrentCommutationCommand
        {
            get { return false; }
        }

        /// <summary>
        /// Always Unknown, because the direction is never tracked in software.
        /// </summary>
        public Base.Multimeters.DirectionOfCurrent CurrentDirection
        {
            get { return Base.Multimeters.DirectionOfCurrent.Unknown; }
        }

        bool ICurrentCommutation.CurrentCommunicate()
        {
            throw new NotSupportedException();
        }

        bool ICurrentCommutation.CurrentCommunicate(Base.Multimeters.DirectionOfCurrent direction)
        {
            throw new NotSupportedException();
        }

        bool ICurrentCommutation.IsCompatibleWithSpecifiedMultimeter(ISolutionDevice multimeter)
        {
            throw new NotSupportedException();
        }


        #region IGetDataAcquisitionChannelProfile successors

        /// <summary>
        /// True tells callers that the profile from GetChannelProfile cannot be changed for this
        /// device.
        /// </summary>
        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile { get { return true; } }

        /// <summary>
        /// Builds one standalone board with four channels, each measuring thermocouples in auto
        /// range with automatic cold-junction compensation and 2-wire only. CH1 adds 100 mA
        /// current, 100 mV voltage, switch and HART; CH2 adds the same without HART; CH3 and CH4
        /// stay thermocouple only.
        /// </summary>
        List<TemperatureMultipexSwitch.DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {
            var returnValue = new List<TemperatureMultipexSwitch.DataAcquisitionBoardInfo>();

            //ATCU数采作为Standalone设备
            var board = new TemperatureMultipexSwitch.DataAcquisitionBoardInfo(null, this.CurrentDeviceID,
                TemperatureMultipexSwitch.DataAcquisitionBoardType.Standalone);
            returnValue.Add(board);
            // The board is added to the result before its channel collection exists; the list
            // holds a reference, so channels added later still appear in the returned board.
            board.Channels = new System.Collections.ObjectModel.ObservableCollection<TemperatureMultipexSwitch.DataAcquisitionChannelInfo>();
            board.Describtion = board.BoardType.Name;
            // Covers every integer value from CH1 through CH4 inclusive, each cast back into a
            // channel number.
            for (int c = (int)ChannelEnum.CH1; c <= (int)ChannelEnum.CH4; c++)
            {
                var channelInfo = new TemperatureMultipexSwitch.DataAcquisitionChannelInfo(board, c)
                {
                    HasAutoColdJunctionCompensation = true,
                    MeasuringCapabilitys = new List<Base.Multimeters.MeasuringGearBase>(),
                    WireCapabilitys = new List<DomainModel.Temperatures.RTDWireType>{DomainModel.Temperatures.RTDWireType.Wire2},
                };
                channelInfo.MeasuringCapabilitys.Add(Base.Multimeters.TCMeasuringGear.AutoRange);
                if (c==(int)ChannelEnum.CH1)
                {
                    channelInfo.MeasuringCapabilitys.Add(Base.Multimeters.CurrentMeasuringGear.I100mA);
                    channelInfo.MeasuringCapabilitys.Add(Base.Multimeters.VoltageMeasuringGear.U100mV);
                    channelInfo.MeasuringCapabilitys.Add(Base.Multimeters.SwitchMeasuringGear.AutoRange);
                    channelInfo.MeasuringCapabilitys.Add(Base.Multimeters.HARTMeasuringGear.AutoRange);
                }
                else if (c == (int)ChannelEnum.CH2)
                {
                    channelInfo.MeasuringCapabilitys.Add(Base.Multimeters.CurrentMeasuringGear.I100mA);
                    channelInfo.MeasuringCapabilitys.Add(Base.Multimeters.VoltageMeasuringGear.U100mV);
                    channelInfo.MeasuringCapabilitys.Add(Base.Multimeters.SwitchMeasuringGear.AutoRange);
                }
                board.Channels.Add(channelInfo);
            }

            return returnValue;
        }

        #endregion

        /// <summary>
        /// Sends one configuration command per channel, CH1 to CH4 in order, for each channel that
        /// has a profile. Channels missing from the list are left alone, and a second profile with
        /// the same channel number is ignored because only the first match is taken. A null or
        /// empty list returns false before anything is sent. A failing channel sets the result to
        /// false but does not stop the others, so true means every configured channel was accepted.
        /// </summary>
        bool ISetDataAcquisitionChannelProfile.SetChannelProfile(List<TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase> channelProfiles, bool isCloseOtherChannel)
        {
            if (channelProfiles == null || channelProfiles.Count == 0) return false;

            var channels = new List<ChannelEnum>{
                ChannelEnum.CH1,
                ChannelEnum.CH2,
                ChannelEnum.CH3,
                ChannelEnum.CH4
            };

            var isSetSuccessful = true;

            foreach (var channel in channels)
            {
                var channelProfile = channelProfiles.FirstOrDefault(t => t.ChannelNumber == (int)channel);
                var command = string.Empty;
                if (channelProfile == null) continue;

                // Thermocouple mode is detected on MeasuringItem, while the other modes are
                // detected on Gear.
                if (channelProfile.MeasuringItem is Base.Multimeters.TCMeasuringGear)
                {
                    // When AtcVersion is set, the caller's profile object has its SensorName
                    // overwritten with "mV" before the command is built, so the caller sees the
                    // change afterwards.
                    if (AtcVersion != null)
                        channelProfile.SensorName = "mV";
                    command = _DeviceCommInstance.CreateSetTCChannelProfileCommand((ChannelEnum)channelProfile.ChannelNumber,
                        channelProfile.SensorName, channelProfile.CJCType, channelProfile.CJCFixedValue);
                }
                else if (channelProfile.Gear is Base.Multimeters.CurrentMeasuringGear)
                {
                    command = _DeviceCommInstance.CreateSetChannelItemCommand((ChannelEnum)channelProfile.ChannelNumber, ElectricityItemType.Current);
                }
                else if (channelProfile.Gear is Base.Multimeters.VoltageMeasuringGear)
                {
                    // The range follows the DUT's upper voltage: 24 selects DC30V, while 12 or 10
                    // selects DC150mV, because only values strictly above 12 pick the higher
                    // range.
                    command = _DeviceCommInstance.CreateSetVoltageChannelProfileCommand((int)channelProfile.ChannelNumber,
                        channelProfile.DUTVoltageUpperValue > 12 ? VoltageType.DC30V : VoltageType.DC150mV);
                }
                else if (channelProfile.Gear is Base.Multimeters.SwitchMeasuringGear)
                {
                    command = _DeviceCommInstance.CreateSetSwitchChannelProfileCommand(channelProfile.ChannelNumber,
                        channelProfile.SwitchType);
                }
                else if (channelProfile.Gear is Base.Multimeters.HARTMeasuringGear)
                {
                    command = _DeviceCommInstance.CreateSetChannelItemCommand((ChannelEnum)channelProfile.ChannelNumber, ElectricityItemType.HART);
                }

                // A gear that matches none of the branches leaves the command empty, and that
                // counts as a failed channel.
                if (string.IsNullOrEmpty(command))
                {
                    isSetSuccessful = false;
                    continue;
                }
                // The command is executed, and the response's IsCorrect flag alone decides whether
                // this channel succeeded.
                var response = _DeviceCommInstance.OnExecuteCheckError(command);
                if (!response.IsCorrect)
                {
                    isSetSuccessful = false;
                    continue;
                }
            }

            return isSetSuccessful;
        }

        /// <summary>
        /// Configuration runs without locking the device.
        /// </summary>
        bool ISetDataAcquisitionChannelProfile.IsNeedLockDevice
        {
            get { return false; }
        }


        /// <summary>
        /// Scanning does nothing and reports success; the actual read happens in GetChannelData, so
        /// the usual scan, wait, read sequence still works.
        /// </summary>
        CommResponse IReadingMultiChannelData.ScanChannel(TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase channel)
        {
            return new CommResponse(true);
        }

        CommResponse IReadingMultiChannelData.ReScanChannel(TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase channel)
        {
            return new CommResponse(true);
        }

        void IReadingMultiChannelData.WaitingForDataReady(TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase channel) { }

        /// <summary>
        /// Reads a single channel through GetT01ChannelData and returns its only item, or null when
        /// reading failed; the analysis object is returned in its default state.
        /// </summary>
        TemperatureMultipexSwitch.DataAcquisitionChannelData IReadingMultiChannelData.GetChannelData(TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase channel, out TemperatureMultipexSwitch.DataAcquistionChannelDataAnalysis analysis)
        {
            analysis = new TemperatureMultipexSwitch.DataAcquistionChannelDataAnalysis();
            var datas = GetT01ChannelData(new List<TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase>() { channel });
            if (datas == null || datas.Count == 0)
                return null;
            return datas[0];
        }

        /// <summary>
        /// Same read path as GetChannelData, without an analysis object.
        /// </summary>
        TemperatureMultipexSwitch.DataAcquisitionChannelData IReadingMultiChannelData.GetSwitchChannelData(TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase channel)
        {
            var datas = GetT01ChannelData(new List<TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase>() { channel });
            if (datas == null || datas.Count == 0)
                return null;
            return datas[0];
        }

        /// <summary>
        /// Reads the channels as the T01 (ConST660) does: channels[0].Times snapshots of all
        /// channels, reduced per channel by its filter; null when more than three reads in a row
        /// fail. The channels offer no resistance measuring (see GetChannelProfile), so there is
        /// no resistance branch.
        /// </summary>
        private List<TemperatureMultipexSwitch.DataAcquisitionChannelData> GetT01ChannelData(List<TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase> channels)
        {
            // Each entry is one snapshot of all four channels from a single GetAllElectricityData
            // call.
            var eDataList = new List<Selbera.Comm.Devices.PCB.Data.AllElectricityData>();
            // Counts consecutive failures only, because each success resets it to zero.
            int errorTimes = 0;
            // Because this is a do-while, at least one snapshot is taken even when Times is zero
            // or negative; otherwise reads continue until the count reaches the first channel's
            // Times, which then applies to every channel in the list. Example: Times 5 with one
            // failed read in the middle takes six calls and yields five snapshots.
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

            var channelDatas = new List<TemperatureMultipexSwitch.DataAcquisitionChannelData>();
            foreach (var item in channels)
            {
                // Items must be DataAcquisitionChannelInfo instances; for any other type the
                // as-cast yields null and the member access below throws.
                var dacInfo = item as TemperatureMultipexSwitch.DataAcquisitionChannelInfo;
                var channelData = new TemperatureMultipexSwitch.DataAcquisitionChannelData() { ChannelInfo = dacInfo };
                // Thermocouple channels get both a filtered reading and a filtered cold-junction
                // temperature from the same snapshots.
                if (dacInfo.MeasuringItem is Base.Multimeters.TCMeasuringGear)
                {
                    channelData.ChannelData = GetSV(dacInfo, eDataList);
                    channelData.CJCTemperature = GetCJCTemperature(dacInfo, eDataList);
                }
                else if (dacInfo.Gear is Base.Multimeters.CurrentMeasuringGear || dacInfo.Gear is Base.Multimeters.VoltageMeasuringGear)
                {
                    channelData.ChannelData = GetSV(dacInfo, eDataList);
                }
                else if (dacInfo.Gear is Base.Multimeters.SwitchMeasuringGear)
                {
                    // Switch state uses only the latest snapshot, with no filtering: the SV is
                    // truncated to an int and only 1 gives true, so 1.7 gives true and 0.9 gives
                    // false. Channels other than CH1 and CH2 keep state 0 and report false.
                    int state = 0;
                    if (dacInfo.ChannelNumber == (int)ChannelEnum.CH1)
                    {
                        state = (int)eDataList[eDataList.Count - 1].CH1.SV.Value;
                    }
                    else if (dacInfo.ChannelNumber == (int)ChannelEnum.CH2)
                    {
                        state = (int)eDataList[eDataList.Count - 1].CH2.SV.Value;
                    }
                    channelData.ChannelData = new Cal2.MetrologyBase.Electricity.Switch.Switch(state == 1);
                }
                else if (dacInfo.Gear is Base.Multimeters.HARTMeasuringGear)
                {
                    // HART values are read through GetHARTProcessValue.
                    throw new NotSupportedException();
                }
                channelDatas.Add(channelData);
            }
            return channelDatas;
        }

        /// <summary>
        /// Collects the channel's SV values across all snapshots, skipping snapshots without a
        /// value, and reduces them with a DataFilter set from the channel's Times, filter method
        /// and extremum setting. Returns null when the channel number is outside CH1 to CH4, when
        /// no value is present, or when the unit is empty.
        /// </summary>
        private PhysicalQuantity GetSV(TemperatureMultipexSwitch.DataAcquisitionChannelInfo chInfo, List<Selbera.Comm.Devices.PCB.Data.AllElectricityData> eDataList)
        {
            IEnumerable<double> values = null;
            Selbera.Domain.Unit unit = Selbera.Domain.Unit.unknown;
            if (chInfo.ChannelNumber == (int)ChannelEnum.CH1)
            {
                values = eDataList.Where(t => t.CH1.SV.HasValue).Select(t => t.CH1.SV.Value);
                // The unit comes from the first snapshot only; the list is never empty here,
                // because GetT01ChannelData returns null before filtering unless at least one
                // snapshot was added.
                unit = eDataList.FirstOrDefault().CH1.SVUnit;
            }
            else if (chInfo.ChannelNumber == (int)ChannelEnum.CH2)
            {
                values = eDataList.Where(t => t.CH2.SV.HasValue).Select(t => t.CH2.SV.Value);
                unit = eDataList.FirstOrDefault().CH2.SVUnit;
            }
            else if (chInfo.ChannelNumber == (int)ChannelEnum.CH3)
            {
                values = eDataList.Where(t => t.CH3.SV.HasValue).Select(t => t.CH3.SV.Value);
                unit = eDataList.FirstOrDefault().CH3.SVUnit;
            }
            else if (chInfo.ChannelNumber == (int)ChannelEnum.CH4)
            {
                values = eDataList.Where(t => t.CH4.SV.HasValue).Select(t => t.CH4.SV.Value);
                unit = eDataList.FirstOrDefault().CH4.SVUnit;
            }

            if (values == null || values.Count() == 0 || unit.IsEmpty())
                return null;

            var filter = new DataFilter(
                    (int)chInfo.Times,
                    chInfo.DataFilterMethod,
                    chInfo.LeaveOutExtremums);
            filter.AddRange(values.ToArray());
            // Wraps the filtered value in a quantity carrying the first snapshot's unit.
            return PhysicalQuantity.CreateRightInstance(filter.GetValue(), unit);
        }

        /// <summary>
        /// Works like GetSV but reads each channel's Extra1 field as the cold-junction temperature
        /// and always labels the result in degrees Celsius. Returns null when no snapshot carries a
        /// value or the channel number is out of range.
        /// </summary>
        public Temperature GetCJCTemperature(TemperatureMultipexSwitch.DataAcquisitionChannelInfo chInfo, List<Selbera.Comm.Devices.PCB.Data.AllElectricityData> eDataList)
        {
            IEnumerable<double> values = null;
            if (chInfo.ChannelNumber == (int)ChannelEnum.CH1)
            {
                values = eDataList.Where(t => t.CH1.Extra1.HasValue).Select(t => t.CH1.Extra1.Value);
            }
            else if (chInfo.ChannelNumber == (int)ChannelEnum.CH2)
            {
                values = eDataList.Where(t => t.CH2.Extra1.HasValue).Select(t => t.CH2.Extra1.Value);
            }
            else if (chInfo.ChannelNumber == (int)ChannelEnum.CH3)
            {
                values = eDataList.Where(t => t.CH3.Extra1.HasValue).Select(t => t.CH3.Extra1.Value);
            }
            else if (chInfo.ChannelNumber == (int)ChannelEnum.CH4)
            {
                values = eDataList.Where(t => t.CH4.Extra1.HasValue).Select(t => t.CH4.Extra1.Value);
            }
            if (values == null || values.Count() == 0)
                return null;
            var filter = new DataFilter((int)chInfo.Times,
                         chInfo.DataFilterMethod,
                         chInfo.LeaveOutExtremums);
            filter.AddRange(values.ToArray());
            return new Temperature(filter.GetValue(), Selbera.Domain.Thermology.TemperatureUnit.C);
        }

        #region IEffectiveReadingTemperatureSwitchValue, IEnableScanSwitch successors

        bool IEffectiveReadingTemperatureSwitchValue.IsEffectiveSwitchChannelConfig(TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase stdChannel, List<TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase> dutChannels)
        {
            //不需要考虑冷端补偿，返回true
            return true;
        }

        /// <summary>
        /// Switch scanning is reported as disabled, and StartScanSwitchChannel simply reports
        /// success.
        /// </summary>
        bool IEffectiveReadingTemperatureSwitchValue.EnabledScanSwitchChannel
        {
            get { return false; }
        }

        bool IEffectiveReadingTemperatureSwitchValue.StartScanSwitchChannel(TemperatureMultipexSwitch.DataAcquisitionChannelInfo stdChannel)
        {
            return true;
        }

        /// <summary>
        /// Passes the standard channel and the switch channels unchanged to
        /// GetT01SwitchChannelData.
        /// </summary>
        TemperatureMultipexSwitch.MultiSwitchCalibrationData IEffectiveReadingTemperatureSwitchValue.GetChannelSwitchData(TemperatureMultipexSwitch.DataAcquisitionChannelInfo stdChannel, List<TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase> switchChannels)
        {
            return GetT01SwitchChannelData(stdChannel, switchChannels);
        }

        #endregion

        #region I24VPower successors

        /// <summary>
        /// Maps true to On and false to Off; the result only tells whether the device accepted the
        /// command.
        /// </summary>
        bool I24VPower.Open24V(bool open)
        {
            var response = _DeviceCommInstance.Set24VState(open ? Power24VState.On : Power24VState.Off);
            return response.IsCorrect;
        }

        #endregion

        #region IFieldbusTransmitter successors

        /// <summary>
        /// 连接变送器
        /// 如果变送器之前没有连接则检测并链接变送器
        /// 返回是否连接成功
        /// </summary>
        /// <param name="transmitterTypeID"></param>
        /// <returns></returns>
        bool IFieldbusTransmitter.ConnectTransmitter(int transmitterTypeID, bool reConnect, CancellationTokenSource cancellationTokenSource)
        {
            // Connecting, online checks and HART reads all lock _lock, so a connect sequence
            // lasting several seconds cannot interleave with other HART traffic on this instance.
            lock (_lock)
            {
                var returnValue = false;
                switch (transmitterTypeID)
                {
                    // Only the HART case does any device work; the other listed IDs report success
                    // at once, and an unlisted ID returns false.
                    case 22001010://fp1000p
                        returnValue = true;
                        break;
                    case 22001020://hart
                        // An existing HART connection is reused without searching again.
                        if (IsHARTTransmitterConnected())
                        {
                            returnValue = true;
                        }
                        else
                        {
                            // Loop power is switched on when the 24 V query response is not
                            // correct, and then a HART search starts.
                            if (!_DeviceCommInstance.Is24VOpen().IsCorrect)
                                _DeviceCommInstance.Open24V();

                            _DeviceCommInstance.SearchHart(0);
                            // Starting at -1 and looping while trycount <= 10 allows up to 12
                            // polls, each after a 300 ms wait, about 3.6 s in total. If no poll
                            // finds a device, trycount ends at 11 and the connect step is skipped;
                            // on success the loop breaks with trycount at 10 or less.
                            var trycount = -1;
                            Selbera.Comm.Devices.iResponse<List<int>> response;
                            do
                            {
                                Thread.Sleep(300);
                                response = _DeviceCommInstance.GetHartDevices();
                                if (response.IsCorrect && response.Result.Count > 0)
                                {
                                    break;
                                }
                                trycount++;
                            } while (trycount <= 10);

                            // Connects to the first device found; short-circuit evaluation ensures
                            // Result is indexed only after a successful poll.
                            if (trycount <= 10 && _DeviceCommInstance.ConnectHartDevice(response.Result[0]).IsCorrect)
                            {
                                // Second wait: starting at -1 and looping while trycount < 20
                                // gives up to 21 checks, 300 ms apart and about 6.3 s in total,
                                // for the link to report connected.
                                trycount = -1;
                                do
                                {
                                    Thread.Sleep(300);
                                    if (IsHARTTransmitterConnected())
                                    {
                                        returnValue = true;
                                        break;
                                    }
                                    trycount++;
                                } while (trycount < 20);
                            }
                        }

                        break;
                    case 22001030:
                        returnValue = true;
                        break;
                    case 22001040://fundation fielbus
                        returnValue = true;
                        break;
                }

                return returnValue;
            }
        }

        /// <summary>
        /// True only when the query succeeds and its result reports a connected HART device.
        /// </summary>
        private bool IsHARTTransmitterConnected()
        {
            var response = _DeviceCommInstance.IsHartDeviceConnected();
            return response.IsCorrect && response.Result;
        }

        /// <summary>
        /// Mirrors ConnectTransmitter without connecting: only the HART ID queries the device, the
        /// other listed IDs are always online, and an unlisted ID is not.
        /// </summary>
        bool IFieldbusTransmitter.IsTransmitterOnline(int transmitterTypeID)
        {
            lock (_lock)
            {
                var returnValue = false;
                switch (transmitterTypeID)
                {
                    case 22001010:
                        returnValue = true;
                        break;
                    case 22001020:
                        returnValue = IsHARTTransmitterConnected();
                        break;
                    case 22001030:
                        returnValue = true;
                        break;
                    case 22001040:
                        returnValue = true;
                        break;
                }

                return returnValue;
            }
        }

        #endregion

        #region IHARTTransmitter successors

        /// <summary>
        /// Maps the framework's HART process ID to a protocol item, falling back to PV for an
        /// unrecognized ID, and returns PhysicalQuantity.Empty when the read fails.
        /// </summary>
        PhysicalQuantity IHARTTransmitter.GetHARTProcessValue(int hartProcessTypeID)
        {
            lock (_lock)
            {
                var returnValue = PhysicalQuantity.Empty;

                var processItem = Selbera.Comm.HartProtocal.HartProcessItem.PV;
                if (hartProcessTypeID == HART.PV.ID)
                {
                    processItem = Selbera.Comm.HartProtocal.HartProcessItem.PV;
                }
                else if (hartProcessTypeID == HART.AO.ID)
                {
                    processItem = Selbera.Comm.HartProtocal.HartProcessItem.AO;
                }
                else if (hartProcessTypeID == HART.Percent.ID)
                {
                    processItem = Selbera.Comm.HartProtocal.HartProcessItem.Percent;
                }
                else if (hartProcessTypeID == HART.LOOP.ID)
                {
                    processItem = Selbera.Comm.HartProtocal.HartProcessItem.LOOP;
                }
                var response = _DeviceCommInstance.GetHartDeviceProcessInfo(processItem);
                if (response.IsCorrect)
                {
                    returnValue = PhysicalQuantity.CreateRightInstance(response.Result.Value, response.Result.Unit);
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Both setters only take the lock and report success; no command is sent to the device.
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
        #endregion

        #region IFieldbusTransmitter sbuScess
        /// <summary>
        /// Connects first, without reconnecting, through this device's own IFieldbusTransmitter
        /// interface, and then builds device info only for the HART ID. Every other ID, a failed
        /// connect, a short response or a parse error returns null.
        /// </summary>
        TransmitterDeviceInfo IFieldbusTransmitter.GetTransmitterDeviceInfo(int transmitterTypeID)
        {
            lock (_lock)
            {
                TransmitterDeviceInfo device = null;
                if (((IFieldbusTransmitter)((object)ISolutionDeviceInterface as IHARTTransmitter)).ConnectTransmitter(transmitterTypeID, false,null))
                {
                    switch (transmitterTypeID)
                    {
                        case 22001010:
                            
                            break;
                        case 22001020:
                            var response = _DeviceCommInstance.GetHartDeviceAllInfo();
                            if (response.IsCorrect)
                            {
                                // The text is split on ';' into header, range and
                                // transfer-function sections, each split on '|'. The header holds
                                // tag, manufacturer, name and serial in that order; the range
                                // holds the unit at 1, lower and upper limits at 2 and 3, and
                                // resolution at 4.
                                var infos = response.Result.Split(';');
                                if (infos.Length > 2)
                                {
                                    var headerInfos = infos[0].Split('|');
                                    var rangeInfos = infos[1].Split('|');
                                    var efInfo = infos[2].Split('|');

                                    // These length checks make sure every index read below exists.
                                    if (headerInfos.Length > 3 &&
                                        rangeInfos.Length > 4 &&
                                        efInfo.Length > 4)
                                    {
                                        try
                                        {
                                            device = new TransmitterDeviceInfo();
                                            device.Tag = headerInfos[0];
                                            device.Manufacturer = headerInfos[1];
                                            device.Name = headerInfos[2];
                                            device.SerialNumber = headerInfos[3];
                                            device.DUTRange = new Cal2.MetrologyBase.Temperatures.TemperatureRange(double.Parse(rangeInfos[2]), double.Parse(rangeInfos[3]), Selbera.Domain.Thermology.TemperatureUnit.Parse(rangeInfos[1]));
                                            device.Resolution = double.Parse(rangeInfos[4]);
                                            // Field 4 of the third section selects the function:
                                            // text containing "Linear" or the digit 0 gives
                                            // Linear, and anything else gives Square.
                                            device.TransferFunction = (efInfo[4].Contains("0")
                                                                        || efInfo[4].Contains("Linear")) ? DomainModel.TransferFunction.Linear : DomainModel.TransferFunction.Square;
                                        }
                                        catch
                                        {
                                            // If any number or the unit fails to parse, the partly
                                            // filled object is discarded.
                                            device = null;
                                        }
                                    }
                                }
                            }
                            break;
                        case 22001030:
                            break;
                        case 22001040:
                            break;
                    }
                }


                return device;
            }
        }

        /// <summary>
        /// Reports success for every ID without sending any device command.
        /// </summary>
        bool IFieldbusTransmitter.DisconnectTransmitter(int transmitterTypeID)
        {
            return true;
        }
        #endregion

        #region IThermocoupleMultimeterAccuracyInfo

        /// <summary>
        /// Returns three lines for the mV, V and mA ranges; GetAccuracyInfo returns accuracy lines
        /// in the same order, so line n of each describes the same function. The last line has no
        /// trailing newline.
        /// </summary>
        string IMultimeterAccuracyInfo.GetRangeInfo()
        {
            var returnValue = new System.Text.StringBuilder();
            returnValue.AppendLine("(-75~75)mV");
            returnValue.AppendLine("(-30~30)V");
            returnValue.Append("(-30~30)mA");
            return returnValue.ToString();
        }

        string IMultimeterAccuracyInfo.GetAccuracyInfo()
        {
            var returnValue = new System.Text.StringBuilder();
            returnValue.AppendLine("±(0.01%RD+8µV)");
            returnValue.AppendLine("±(0.01%RD+0.6mV)");
            returnValue.Append("±(0.01%RD+2µA)");
            return returnValue.ToString();
        }
        #endregion

        #region IInstallDriver Success

        /// <summary>
        /// The IInstallDriver members pass each call straight to the DriverInstaller property.
        /// </summary>
        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            return DriverInstaller.GetDeviceStatus();
        }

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

        /// <summary>
        /// A new list is built on every read, so a caller that changes it does not affect later
        /// reads.
        /// </summary>
        public override List<int> TASK_TYPE_IDS
        {
            get
            {
                return new List<int>() { 200100, 200000, 220010, 220000, 220020, 210000, 210020, 210010, 210060, 210040 };
            }
        }

        /// <summary>
        /// Like TASK_TYPE_IDS, a fresh list is returned on every read.
        /// </summary>
        public override List<string> REFERENCE_TYPE_IDS
        {
            get { return new List<string>() { "0F15ADB1334C4F56A00144ADF5F5079A", "8647FFF6537145499AEDA8238BDF37F5" }; }
        }
    }
}
