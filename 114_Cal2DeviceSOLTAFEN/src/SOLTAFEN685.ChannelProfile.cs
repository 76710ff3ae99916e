/*
 * Switches the meter between current, voltage, resistance and switch measurement, and builds and
 * applies the data-acquisition channel profile. A gear change first moves the scan to
 * MULTIMETER_CHANNEL_NAME unless the secondary box is in use. It then builds one channel config
 * and sends it through _DeviceCommInstance.SetChannelConfig while holding _lock. The gear is
 * recorded only after the device accepts it. GetChannelProfile turns the device's module list into
 * a board, channel and sub-channel tree with capability and wire lists chosen by module category
 * and channel number. SetChannelProfile sends a caller-edited profile back to the device as a
 * single batch of configs.
 */
#region

using System; using System.Linq; using System.Text; using System.Collections.Generic; using System.IO; using System.Windows;

#endregion

using Cal2.Device.Base.Multimeters;

using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Extends;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Temperatures.Function;
using Cal2.Device.Interfaces.TempFieldTest;
using Cal2.DomainModel.Common;
using Cal2.Device.Interfaces;
using TAU = Selbera.Comm.Data.TAU;
using Cal2.Device.Interfaces.Pressure;
using Selbera.Domain;
using Selbera.Drivers.DriverInstaller;
using Cal2.DomainModel.TestConfiguration;
using Selbera.Comm.Devices.TAU;
using Selbera.Comm.Data.TAU;
using Selbera.Comm.Devices;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase;

using Cal2.MetrologyBase.Temperatures;
using DataAcquisitionBoardInfo = Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionBoardInfo;
using DataAcquisitionChannelInfoBase = Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase;
using DataAcquisitionChannelInfo = Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelInfo;
using DataAcquisitionSubChannelInfo = Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionSubChannelInfo;
using DataAcquisitionBoardType = Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionBoardType;
using RTDWireType = Cal2.DomainModel.Temperatures.RTDWireType;
using LanguageHelper = Cal2.Wpf.ModuleBase.Localization.LanguageHelper;
using System.Collections.ObjectModel;
using DIFunctionChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionChannelConfig;
using DIFunctionResistanceChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionResistanceChannelConfig;
using DIScanInfo = Selbera.Comm.Devices.DMM.Data.DIScanInfo;
using NPLCType = Selbera.Comm.Devices.DMM.Data.NPLCType;

namespace Cal2.Device.SOLTAFEN
{
    public partial class SOLTAFEN685 : MultimeterBase, ISolutionDevice, IDevice, IDisposable, IMultiChannelTemperatureCollector, IMultimeterWithMultiChannel, IMultimeter, IPressureMultiplexSwitch, IPressureSwitchOfChannelCount, IPressureSwitchOfSetChannel, ITestPressureSwitchOfBELLEMEX, IMultiSwitchOfMeasuringGear, IMultiZero, IGetDataAcquisitionChannelProfile, ISetDataAcquisitionChannelProfile, IReadingMultiChannelData, IEffectiveReadingTemperatureSwitchValue, IReadingCascadeChannelTemperatureSwitchValue, IInnerColdJunctionCompensator, IDataAcquisitionRate, ICurrentCommutation, IThreeWireResistanceCurrentCommutation, IAutoMeasuringWire3RTD, ISharingDevice, IInstallDriver, ISmartConnection, IMultimeterAccuracyInfo, ISuperMeasurementMode, ITempFieldTestDevice, IMeasuringCapability, ICalibrationTaskCapability, ITemperatureCalibrator, ICalibratorTask, ILargeGearMeasureRTD
    {
        #region 工作状态属性

        /// <summary>
        /// Checks the runtime type of gear and calls the matching ChangeToMeasure_* method. A gear
        /// type that no branch matches leaves isOk false, so the method returns false and
        /// _PresentMeasuringGear keeps its previous value. The wire argument is read only by the
        /// resistance branch.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
            // With the secondary box, the voltage and current configs target CurrentChannel
            // instead, so the scan is not moved here.
            if (!_IsUseSecondaryBox)
            {
                // Stop before changing the function if the scan could not be moved to the
                // multimeter channel; no config is sent in that case.
                if (!SetMultimeterChanne1())
                    return false;
            }

            bool isOk = false;
            if (gear is CurrentMeasuringGear)
            {
                isOk = ChangeToMeasure_A(gear);
            }
            else if (gear is VoltageMeasuringGear)
            {
                isOk = ChangeToMeasure_V(gear);
            }
            else if (gear is ResistanceMeasuringGear)
            {
                isOk = ChangeToMeasure_OHM(gear, wire);
            }
            else if (gear is SwitchMeasuringGear)
            {
                isOk = ChangeToMeasure_Switch(gear);
            }
            // Storing the gear only on success keeps _PresentMeasuringGear equal to the last
            // configuration the device accepted.
            if (isOk)
                _PresentMeasuringGear = gear;

            return isOk;
        }
        /// <summary>
        /// Resets the cached switch reading under _lock and creates the SwitchValue on first use.
        /// It sends nothing to the device and returns true on every call.
        /// </summary>
        bool IMultimeter.ClearSwitchStatus()
        {
            lock (_lock)
            {
                if (_SwitchValue == null)
                    _SwitchValue = new SwitchValue();
                else
                    _SwitchValue.ClearStatus();
                return true;
            }
        }
        #endregion

        #region 温度采集板相关


        /// <summary>
        /// Builds one voltage config and sends it as a one-item list; the result is the response's
        /// IsCorrect flag. _lock keeps the read of _IsUseSecondaryBox and CurrentChannel together
        /// with the send.
        /// </summary>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                string channelNamebaseh = MULTIMETER_CHANNEL_NAME;
                DIFunctionChannelConfig config = null;
                // On the secondary box, the config is built for whatever channel CurrentChannel
                // names, with 4 passed to the secondary-box builder. Otherwise the fixed
                // multimeter channel is used.
                if (_IsUseSecondaryBox)
                {
                    channelNamebaseh = CurrentChannel;
                    config = CreateDIFunctionSecondaryBoxVoltageChannelConfig(channelNamebaseh, gear, 4);
                }
                else
                {
                    config = CreateDIFunctionVoltageChannelConfig(channelNamebaseh, gear);
                }

                var result = _DeviceCommInstance.SetChannelConfig(new List<DIFunctionChannelConfig>() { config });
                return result.IsCorrect;
            }
        }

        /// <summary>
        /// Unlike the voltage and current paths, resistance always targets MULTIMETER_CHANNEL_NAME
        /// whatever _IsUseSecondaryBox holds. The wire type is converted with GetWireTypeValue
        /// before the config is built.
        /// </summary>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            lock (_lock)
            {
                DIFunctionResistanceChannelConfig config = CreateDIFunctionResistanceChannelConfig(MULTIMETER_CHANNEL_NAME, gear, wireType.GetWireTypeValue());
                var result = _DeviceCommInstance.SetChannelConfig(new List<DIFunctionChannelConfig>() { config });
                return result.IsCorrect;
            }
        }
        
        /// <summary>
        /// Same shape as ChangeToMeasure_V for current. On the secondary box it builds a config for
        /// CurrentChannel with the arguments 0 and 4; otherwise it builds a plain current config on
        /// the multimeter channel.
        /// </summary>
        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                string channelName = MULTIMETER_CHANNEL_NAME;
                DIFunctionChannelConfig config = null;
                if (_IsUseSecondaryBox)
                {
                    channelName = CurrentChannel;
                    config = CreateDIFunctionSecondaryBoxCurrentChannelConfig(channelName, 0, gear, 4);
                }
                else
                {
                    config = CreateDIFunctionCurrentChannelConfig(channelName, gear);
                }

                var result = _DeviceCommInstance.SetChannelConfig(new List<DIFunctionChannelConfig>() { config });
                return result.IsCorrect;
            }
        }

        /// <summary>
        /// Switch detection is configured as a resistance measurement on the multimeter channel
        /// with the R100ohm gear, so the gear argument is not read. The literal 2 sits where
        /// ChangeToMeasure_OHM passes the wire-type value.
        /// </summary>
        protected override bool ChangeToMeasure_Switch(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                string channelName = MULTIMETER_CHANNEL_NAME;
                DIFunctionChannelConfig config = null;
                config = CreateDIFunctionResistanceChannelConfig(channelName, ResistanceMeasuringGear.R100ohm, 2);
                var result = _DeviceCommInstance.SetChannelConfig(new List<DIFunctionChannelConfig>() { config });
                return result.IsCorrect;
            }
        }

        /// <summary>
        /// 设置当前通过
        /// </summary>
        /// <returns></returns>
        private bool SetMultimeterChanne1()
        {
            // The lock covers both the comparison and the update of CurrentChannel, so the check
            // and the scan start happen as one step.
            lock (_lock)
            {
                // When CurrentChannel already equals the multimeter channel, no command is sent
                // and the method returns true.
                if (CurrentChannel != MULTIMETER_CHANNEL_NAME)
                {
                    DIScanInfo diSanInfo = new DIScanInfo();
                    // NPLC follows the present acquisition rate. MediumUnableFilter maps to
                    // Medium, Slow maps to Slow, and every other rate keeps Fast.
                    DataAcquisitionRate dataAcquisitionRate = ((IDataAcquisitionRate)this).PresentDataAcquisitionRate;
                    diSanInfo.NPLC = NPLCType.Fast;
                    if (dataAcquisitionRate == DataAcquisitionRate.MediumUnableFilter)
                    {
                        diSanInfo.NPLC = NPLCType.Medium;
                    }
                    else if (dataAcquisitionRate == DataAcquisitionRate.Slow)
                    {
                        diSanInfo.NPLC = NPLCType.Slow;
                    }
                    diSanInfo.ChannelName = MULTIMETER_CHANNEL_NAME;
                    iResponse rsp = _DeviceCommInstance.StartScanChannel(diSanInfo);
                    // CurrentChannel changes only on a non-null, correct response. A null or
                    // failed response returns false and leaves CurrentChannel unchanged, so the
                    // next call tries the scan again.
                    if (rsp != null && rsp.IsCorrect)
                    {
                        CurrentChannel = MULTIMETER_CHANNEL_NAME;
                        return true;
                    }
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Always true, so callers must follow OpenZero with CloseZero.
        /// </summary>
        bool IMultiZero.IsNeedCloseZero
        {
            get { return true; }
        }
        /// <summary>
        /// Both zero calls act on the device's current channel and return the response's IsCorrect.
        /// Neither takes _lock.
        /// </summary>
        bool IMultiZero.OpenZero()
        {
            return _DeviceCommInstance.OpenCurrentChannelZero().IsCorrect;
        }
        bool IMultiZero.CloseZero()
        {
            return _DeviceCommInstance.CloseCurrentChannelZero().IsCorrect;
        }

        /// <summary>
        /// False, so the profile is not fixed and GetChannelProfile reads it from the device on
        /// each call.
        /// </summary>
        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile
        {
            get { return false; }
        }
        /// <summary>
        /// Each reported module becomes a board whose channels get measuring and wire capabilities
        /// from its category and the channel's 1-based number. The board with Index 0 is held back
        /// and appended after all others.
        /// </summary>
        List<DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {
            List<DataAcquisitionBoardInfo> channelBoardList = new List<DataAcquisitionBoardInfo>();
            iResponse<List<DIModuleInfo>> rsp = null;
            bool b = false;
            // Offline returns null, while a failed module query returns the empty list. Callers
            // must tell these two results apart.
            if (!((IDevice)this).Online)
                return null;
            rsp = _DeviceCommInstance.GetModuleInfo();
            if (rsp.IsCorrect || b)
            {
                List<Selbera.Comm.Data.TAU.DIModuleInfo> list = rsp.Result;
                DataAcquisitionBoardInfo primaryBox = null;
                foreach (Selbera.Comm.Data.TAU.DIModuleInfo diModuleInfo in list)
                {
                    DataAcquisitionBoardInfo channel = new DataAcquisitionBoardInfo();
                    channel.BoardNumber = diModuleInfo.Index;
                    channel.FirewareVersion = diModuleInfo.HwVersion;
                    channel.SoftVersion = diModuleInfo.SwVersion;
                    channel.SerialNumber = diModuleInfo.SN;

                    int count = 0;
                    byte? subchannelCount = null;
                    // Category sets the board type and channel count. Category 0 gives two
                    // channels. Category 1 gives TotalChannelCount/2 channels with two
                    // sub-channels each: 20 gives 10, and by integer division 21 also gives 10.
                    // Category 2 gives TotalChannelCount channels. Any other category leaves count
                    // at 0, so that board gets no channels.
                    if (diModuleInfo.Category == 0)
                    {
                        channel.BoardType = DataAcquisitionBoardType.FrontPanel;
                        count = 2;
                    }
                    else if (diModuleInfo.Category == 1)
                    {
                        channel.BoardType = DataAcquisitionBoardType.PrimaryBox;
                        count = diModuleInfo.TotalChannelCount / 2;
                        subchannelCount = 2;
                    }
                    else if (diModuleInfo.Category == 2)
                    {
                        channel.BoardType = DataAcquisitionBoardType.SecondaryBox;
                        count = diModuleInfo.TotalChannelCount;
                    }

                    // A non-blank label is added in parentheses. For example, Index 3, a primary
                    // box labelled A, becomes "3#" + type name + "(A)". Index 1 instead starts
                    // with the localized embedded-box text, and Index 0 has no prefix.
                    string boardname = "";
                    if (!string.IsNullOrWhiteSpace(diModuleInfo.Label))
                    {
                        boardname = string.Format("({0})", diModuleInfo.Label);
                    }
                    if (diModuleInfo.Index == 0)
                    {
                        channel.Describtion = channel.BoardType.Name + boardname;
                    }
                    else if (diModuleInfo.Index == 1)
                    {
                        channel.Describtion = LanguageHelper.Instance.GetString("LANG_BOARD_TYPE_EMBEDDED_BOX") + "#" + channel.BoardType.Name + boardname;
                    }
                    else
                    {
                        channel.Describtion = diModuleInfo.Index.ToString() + "#" + channel.BoardType.Name + boardname;
                    }

                    for (int i = 1; i <= count; i++)
                    {
                        DataAcquisitionChannelInfo subchannel = new DataAcquisitionChannelInfo(i);
                        subchannel.BoardInfo = channel;
                        subchannel.SubChannelInfoList = new ObservableCollection<DataAcquisitionSubChannelInfo>();
                        subchannel.MeasuringCapabilitys = new List<MeasuringGearBase>();
                        // The Index-0 board is captured inside the channel loop. It is captured
                        // only if that module yields at least one channel; otherwise primaryBox
                        // stays null, and that null is what gets appended at the end.
                        if (diModuleInfo.Index == 0)
                            primaryBox = channel;

                        // Current ranges go only to channel 1 of a category-0 board and to
                        // channels 2 and up of a category-2 board.
                        if ((diModuleInfo.Category == 0 && i == 1) 
                            || (diModuleInfo.Category == 2 && i != 1))
                        {
                            AddCurrentMeasuringCapabilitys(subchannel);
                        }

                        // Voltage goes to every front-panel and primary-box channel and to all
                        // secondary-box channels except channel 1. Resistance, just below, goes to
                        // front-panel and primary-box channels only.
                        if (channel.BoardType == DataAcquisitionBoardType.FrontPanel
                            || channel.BoardType == DataAcquisitionBoardType.PrimaryBox 
                            || (diModuleInfo.Category == 2 && i != 1))
                        {
                            AddVoltageMeasuringCapabilitys(subchannel);
                        }

                        if (channel.BoardType == DataAcquisitionBoardType.FrontPanel || channel.BoardType == DataAcquisitionBoardType.PrimaryBox )
                        {
                            AddResistanceMeasuringCapabilitys(subchannel);
                        }

                        // Thermocouple auto range goes to front-panel and primary-box channels and
                        // to secondary-box channel 1 only. Automatic cold-junction compensation is
                        // flagged only when the board's Index is above 0, so the Index-0 board
                        // never gets it.
                        if (channel.BoardType == DataAcquisitionBoardType.FrontPanel
                            || channel.BoardType == DataAcquisitionBoardType.PrimaryBox
                            || (channel.BoardType == DataAcquisitionBoardType.SecondaryBox && i == 1))
                        {
                            subchannel.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
                            if (diModuleInfo.Index > 0)
                                subchannel.HasAutoColdJunctionCompensation = true;
                        }
                        // RTD auto range uses the same channel rule as thermocouple.
                        if (channel.BoardType == DataAcquisitionBoardType.FrontPanel
                            || channel.BoardType == DataAcquisitionBoardType.PrimaryBox
                            || (channel.BoardType == DataAcquisitionBoardType.SecondaryBox && i == 1))
                        {
                            subchannel.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
                        }

                        // Thermistor auto range goes only to primary-box channels.
                        if (channel.BoardType == DataAcquisitionBoardType.PrimaryBox)
                        {
                            subchannel.MeasuringCapabilitys.Add(ThermistorMeasuringGear.AutoRange);
                        }
                        // Switch detection goes to front-panel and primary-box channels and to
                        // secondary-box channels after channel 1.
                        if (channel.BoardType == DataAcquisitionBoardType.FrontPanel
                            || channel.BoardType == DataAcquisitionBoardType.PrimaryBox 
                            || (channel.BoardType == DataAcquisitionBoardType.SecondaryBox && i>1))
                        {
                            subchannel.MeasuringCapabilitys.Add(SwitchMeasuringGear.AutoRange);
                        }
                        
                        subchannel.WireCapabilitys = new List<RTDWireType>();
                        // Secondary-box channel 1 offers 2- and 4-wire connection; every other
                        // channel offers 2, 3 and 4 wires.
                        if (channel.BoardType == DataAcquisitionBoardType.SecondaryBox && i == 1)
                        {
                            subchannel.WireCapabilitys.Add(RTDWireType.Wire2);
                            subchannel.WireCapabilitys.Add(RTDWireType.Wire4);
                        }
                        else
                        {
                            subchannel.WireCapabilitys.Add(RTDWireType.Wire2);
                            subchannel.WireCapabilitys.Add(RTDWireType.Wire3);
                            subchannel.WireCapabilitys.Add(RTDWireType.Wire4);
                        }

                        // Only category 1 sets subchannelCount, so only primary-box channels get
                        // sub-channels. The loop always makes two, j = 1 and 2, using the literal
                        // 2 rather than the stored value.
                        if (subchannelCount.HasValue)
                        {
                            for (int j = 1; j <= 2; j++)
                            {
                                DataAcquisitionSubChannelInfo subsubchannel = new DataAcquisitionSubChannelInfo(j);
                                subsubchannel.ParentChannelInfo = subchannel;
                                // Sub-channels start without cold-junction compensation. It is
                                // switched on below only for primary boxes with Index above 0.
                                subsubchannel.HasAutoColdJunctionCompensation = false;
                                subsubchannel.MeasuringCapabilitys = new List<MeasuringGearBase>();

                                if (channel.BoardType == DataAcquisitionBoardType.PrimaryBox)
                                {
                                    AddVoltageMeasuringCapabilitys(subsubchannel);
                                }

                                if (channel.BoardType == DataAcquisitionBoardType.PrimaryBox)
                                {
                                    AddResistanceMeasuringCapabilitys(subsubchannel);
                                }

                                if (channel.BoardType == DataAcquisitionBoardType.PrimaryBox)
                                {
                                    subsubchannel.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
                                    if (diModuleInfo.Index > 0)
                                        subsubchannel.HasAutoColdJunctionCompensation = true;
                                }

                                if (channel.BoardType == DataAcquisitionBoardType.PrimaryBox)
                                {
                                    subsubchannel.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
                                }

                                if (channel.BoardType == DataAcquisitionBoardType.PrimaryBox)
                                {
                                    subsubchannel.MeasuringCapabilitys.Add(ThermistorMeasuringGear.AutoRange);
                                }
                                if (channel.BoardType == DataAcquisitionBoardType.SecondaryBox)
                                {
                                    subsubchannel.MeasuringCapabilitys.Add(SwitchMeasuringGear.AutoRange);
                                }

                                // Sub-channels offer 2-wire connection only, whatever their parent
                                // channel allows.
                                subsubchannel.WireCapabilitys = new List<RTDWireType>();
                                subsubchannel.WireCapabilitys.Add(RTDWireType.Wire2);

                                subchannel.SubChannelInfoList.Add(subsubchannel);
                            }
                        }
                        channel.Channels.Add(subchannel);
                    }

                    if (diModuleInfo.Index != 0)
                        channelBoardList.Add(channel);
                }

                // Appended unconditionally, so this entry is null when no Index-0 board produced a
                // channel.
                channelBoardList.Add(primaryBox);
            }
            return channelBoardList;
        }
        /// <summary>
        /// Appends auto range plus the four fixed current ranges, 100 µA to 100 mA. The
        /// MeasuringCapabilitys list must already exist. Each call appends again, so calling it
        /// twice on one channel duplicates the entries.
        /// </summary>
        private void AddCurrentMeasuringCapabilitys(DataAcquisitionChannelInfoBase channelInfo)
        {
            channelInfo.MeasuringCapabilitys.Add(CurrentMeasuringGear.AutoRange);
            channelInfo.MeasuringCapabilitys.Add(CurrentMeasuringGear.I100uA);
            channelInfo.MeasuringCapabilitys.Add(CurrentMeasuringGear.I1mA);
            channelInfo.MeasuringCapabilitys.Add(CurrentMeasuringGear.I10mA);
            channelInfo.MeasuringCapabilitys.Add(CurrentMeasuringGear.I100mA);
        }
        /// <summary>
        /// Appends auto range plus the four fixed voltage ranges, 100 mV to 50 V, to an existing
        /// capability list.
        /// </summary>
        private void AddVoltageMeasuringCapabilitys(DataAcquisitionChannelInfoBase channelInfo)
        {
            channelInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.AutoRange);
            channelInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U100mV);
            channelInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U1V);
            channelInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U10V);
            channelInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U50V);
        }
        /// <summary>
        /// Appends auto range plus the seven fixed resistance ranges, 100 Ω to 100 MΩ, to an
        /// existing capability list.
        /// </summary>
        private void AddResistanceMeasuringCapabilitys(DataAcquisitionChannelInfoBase channelInfo)
        {
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.AutoRange);
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R100ohm);
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R1Kohm);
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R10Kohm);
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R100Kohm);
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R1Mohm);
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R10Mohm);
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R100Mohm);
        }
        /// <summary>
        /// 设置测温通路
        /// </summary>
        /// <param name="boardProfile"></param>
        /// <param name="isCloseOtherChannel"></param>
        /// <returns></returns>
        bool ISetDataAcquisitionChannelProfile.SetChannelProfile(List<DataAcquisitionChannelInfoBase> boardProfile,
                          bool isCloseOtherChannel)
        {
            // Converts each profile entry with CreateChannelConfig, passing no gear and false.
            // Entries that yield null are silently left out, and the rest go to the device in one
            // SetChannelConfig call whose IsCorrect is the result. An empty profile sends an empty
            // list. The method does not take _lock.
            var configlist = new List<DIFunctionChannelConfig>();
            foreach (var channel in boardProfile)
            {
                DIFunctionChannelConfig config = CreateChannelConfig(channel, null, false);
                if (config == null)
                    continue;
                configlist.Add(config);
            }
            return _DeviceCommInstance.SetChannelConfig(configlist).IsCorrect;
        }

        /// <summary>
        /// True whenever IsMeetMinVersion reports that the device does not reach the four-part
        /// minimum 1.0.0.81.
        /// </summary>
        bool ISetDataAcquisitionChannelProfile.IsNeedLockDevice
        {
            get { return !IsMeetMinVersion(this, new List<int>() { 1, 0, 0, 81 }); }
        }
        #endregion
    }
}
