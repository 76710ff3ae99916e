/*
 * Builds device channel configurations from a board's channel list, reads back whether
 * square-rooting current is set, and starts channel scans with timed waits for data.
 * SetChannelProfile picks a config type for each channel from the runtime type of its
 * MeasuringItem, collects them, and sends them to _DeviceCommInstance in a single call.
 * ScanChannel and ReScanChannel turn the channel's Rate into an NPLC setting and start a scan;
 * only a successful scan updates CurrentChannel. ReScanChannel first scans a neighbouring channel
 * and then waits before it scans the target. WaitingForDataReady sleeps for a time derived from
 * the same Rate-to-NPLC mapping.
 */
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Temperatures;
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Core;
using DIFunctionChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionChannelConfig;
using DIFunctionFrontRTDChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionFrontRTDChannelConfig;
using DIFunctionRTDChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionRTDChannelConfig;
using DIFunctionTCChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionTCChannelConfig;
using DIFunctionThermistorChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionThermistorChannelConfig;
using DIScanInfo = Selbera.Comm.Devices.DMM.Data.DIScanInfo;
using NPLCType = Selbera.Comm.Devices.DMM.Data.NPLCType;

namespace Cal2.Device.SOLTAFEN
{
    using Base.TemperatureMultipexSwitch;
    using Base.Attributes;
    using Cal2.Device.Base.Multimeters;
    using Cal2.Device.Interfaces.Base;
    using Cal2.Device.Interfaces.Temperatures.Function;
    using Cal2.Device.Interfaces.Extends;
    using Cal2.MetrologyBase;
    using Selbera.Comm.Data.TAU;
    using Selbera.Comm.Devices;
    using Selbera.Comm.Devices.TAU;
    using System.Threading;
    using Cal2.Device.Interfaces.Electrics;
    #region TAU 6535设备接口定义
    /// <summary>
    /// KAM6535设备
    /// Cal2组件基类：继承于Cal2.Device.Base.Multimeters.MultimeterBase
    /// 接口：ISolutionDevice, IMeasuringCapability, ICalibrationTaskCapability,IDeviceCommand<IDeviceCommandParameter, string>,
    /// IMultimeterWithMultiChannel,IMultiChannelTemperatureCollector
    /// </summary>
    #endregion
    public partial class SOLTAFEN685
    {
        #region ISuperMeasurementMode 成员
        /// <summary>
        /// 设置通道规划
        /// </summary>
        /// <param name="boardProfile"></param>
        /// <param name="UsingSqureRooting2Current"></param>
        /// <returns></returns>
        bool ISuperMeasurementMode.SetChannelProfile(List<DataAcquisitionChannelInfoBase> boardProfile, bool usingSqureRooting2Current, bool usingSuperMeasurement)
        {
            // Every config built in the loop goes into this list and is sent in one call at the
            // end; an RTD channel in super-measurement mode adds two entries.
            List<DIFunctionChannelConfig> tauConfig = new List<DIFunctionChannelConfig>();
            Dictionary<Selbera.Comm.Devices.TAU.SensorType, List<Selbera.Comm.Devices.TAU.TemperatureSensorInfo>> sensorConfigInfo = new Dictionary<Selbera.Comm.Devices.TAU.SensorType, List<Selbera.Comm.Devices.TAU.TemperatureSensorInfo>>();
            foreach (DataAcquisitionChannelInfoBase channelInfo in boardProfile)
            {
                // The device channel name is resolved once and used as Name for every config built
                // for this channel, except the REF2 companion, which has a fixed name.
                ChannelNumber tauChannelNumber = GetTAUChannelNumber(channelInfo);
                // This is null when channelInfo is not a DataAcquisitionChannelInfo (for example a
                // sub-channel); the current and voltage branches then fall back to the plain,
                // non-secondary-box config.
                DataAcquisitionChannelInfo channelProfile = channelInfo as DataAcquisitionChannelInfo;
                // The first gear type that matches selects the branch; a channel whose gear
                // matches none of them adds no config and is not reported.
                if (channelInfo.MeasuringItem is TCMeasuringGear)
                {
                    DIFunctionTCChannelConfig tempChannelConfig = new DIFunctionTCChannelConfig();
                    tempChannelConfig.Enabled = true;
                    tempChannelConfig.Name = tauChannelNumber.TAUName;
                    tempChannelConfig.SensorName = "mV";
                    tempChannelConfig.Range = 0;
                    tempChannelConfig.IsOpenDetect = channelInfo.EnableTCOffDetection;
                    tempChannelConfig.ElectricalFunctionType = (byte)100;
                    // An RTD cold-junction type is sent as 0; any other CJC type is sent as the
                    // integer value of its enum.
                    tempChannelConfig.CjcType = channelInfo.CJCType == Selbera.Comm.Data.Common.CJCType.RTD ? (byte)0 : (byte)(int)channelInfo.CJCType;
                    tempChannelConfig.CJCFixedValue = (float)channelInfo.CJCFixedValue;
                    tempChannelConfig.IsOpenDetect = channelInfo.EnableTCOffDetection;
                    SetInstrumentInfo(tempChannelConfig, channelInfo);
                    tauConfig.Add(tempChannelConfig);
                }
                else if (channelInfo.MeasuringItem is RTDMeasuringGear)
                {
                    DIFunctionRTDChannelConfig tempChannelConfig = new DIFunctionRTDChannelConfig();
                    // This default is kept when the instrument is none of the three recognised
                    // types; 400 selects "R400" below.
                    Double rTDSensorMaxEValue = 400;
                    if (channelInfo.Instrument is Cal2.Device.Base.TemperatureSensorInfo)
                    {
                        rTDSensorMaxEValue = (channelInfo.Instrument as Cal2.Device.Base.TemperatureSensorInfo).GetRTDSensorMaxEValue();
                    }
                    else if (channelInfo.Instrument is DomainModel.Calibration.UUTInfo.RTDInfo)
                    {
                        rTDSensorMaxEValue = (channelInfo.Instrument as DomainModel.Calibration.UUTInfo.RTDInfo).GetSensorMaxEValue();
                    }
                    else if (channelInfo.Instrument is DomainModel.Calibration.UUTInfo.SPRTInfo)
                    {
                        // For an SPRT the config is replaced by the front-RTD subtype so that
                        // IsSuperThermometer can be set; the other instrument types keep the plain
                        // RTD config.
                        tempChannelConfig = new DIFunctionFrontRTDChannelConfig();
                        rTDSensorMaxEValue = (channelInfo.Instrument as DomainModel.Calibration.UUTInfo.SPRTInfo).GetSensorMaxEValue();
                        (tempChannelConfig as DIFunctionFrontRTDChannelConfig).IsSuperThermometer = usingSuperMeasurement;
                    }
                    tempChannelConfig.Enabled = true;
                    tempChannelConfig.Name = tauChannelNumber.TAUName;
                    tempChannelConfig.ElectricalFunctionType = (byte)3;
                    // The compensation interval has a floor of 200: a value of 150 is sent as 200,
                    // and a value of 500 is sent unchanged.
                    tempChannelConfig.CompensateInterval = (ushort)(channelInfo.CompensateInterval < 200 ? 200 : channelInfo.CompensateInterval);
                    tempChannelConfig.Wire = channelInfo.RTDWireType;
                    tempChannelConfig.IsSquareRooting2Current = usingSqureRooting2Current;
                    // The sensor range comes from the maximum value, and each upper bound is
                    // inclusive: 100 gives R100, 250 gives R400, 1000 gives R4k.
                    if (rTDSensorMaxEValue <= 100)
                    {
                        tempChannelConfig.SensorName = "R100";
                    }
                    else if (rTDSensorMaxEValue <= 400)
                    {
                        tempChannelConfig.SensorName = "R400";
                    }
                    else
                    {
                        tempChannelConfig.SensorName = "R4k";
                    }
                    SetInstrumentInfo(tempChannelConfig, channelInfo);
                    SetCurrentCommutationOfWire3RTD(tempChannelConfig);
                    tauConfig.Add(tempChannelConfig);
                    // In super-measurement mode a second, front-RTD config named "REF2" is added.
                    // It copies the wire type, the interval floor, the square-rooting flag and the
                    // instrument info of the main RTD config, but has its own function type.
                    if (usingSuperMeasurement)
                    {
                        DIFunctionFrontRTDChannelConfig tempChannelConfig1 = new DIFunctionFrontRTDChannelConfig();
                        tempChannelConfig1.Enabled = true;
                        tempChannelConfig1.Name = "REF2";
                        tempChannelConfig1.ElectricalFunctionType = (byte)110;
                        tempChannelConfig1.CompensateInterval = (ushort)(channelInfo.CompensateInterval < 200 ? 200 : channelInfo.CompensateInterval);
                        tempChannelConfig1.Wire = channelInfo.RTDWireType;
                        tempChannelConfig1.IsSquareRooting2Current = usingSqureRooting2Current;
                        // This is copied after the range selection above, so REF2 always uses the
                        // same sensor range as the main channel.
                        tempChannelConfig1.SensorName = tempChannelConfig.SensorName;
                        tempChannelConfig1.IsSuperThermometer = usingSuperMeasurement;
                        SetInstrumentInfo(tempChannelConfig1, channelInfo);
                        SetCurrentCommutationOfWire3RTD(tempChannelConfig1);
                        tauConfig.Add(tempChannelConfig1);
                    }
                }
                else if (channelInfo.MeasuringItem is ThermistorMeasuringGear)
                {
                    DIFunctionThermistorChannelConfig tempChannelConfig = new DIFunctionThermistorChannelConfig();
                    tempChannelConfig.Name = tauChannelNumber.TAUName;
                    tempChannelConfig.Enabled = true;
                    tempChannelConfig.ElectricalFunctionType = (byte)4;
                    // Thermistor channels use auto range, so no SensorName or Range is set here.
                    tempChannelConfig.IsAutoRange = true;
                    tempChannelConfig.Wire = channelInfo.RTDWireType;
                    SetInstrumentInfo(tempChannelConfig, channelInfo);
                    tauConfig.Add(tempChannelConfig);
                }
                else if (channelInfo.MeasuringItem is CurrentMeasuringGear)
                {
                    DIFunctionChannelConfig chanelConfig = null;
                    // A secondary-box board gets a config that also carries the power supply and
                    // the wire type; front panel, primary box and sub-channels get the plain
                    // current config.
                    if (channelProfile != null && channelProfile.BoardInfo.BoardType == DataAcquisitionBoardType.SecondaryBox)
                    {
                        chanelConfig =
                            CreateDIFunctionSecondaryBoxCurrentChannelConfig(tauChannelNumber.TAUName, channelProfile.PowerSupply, channelInfo.Gear, channelInfo.RTDWireType);
                    }
                    else
                    {
                        // Only the gear is passed here; the wire type and power supply are not
                        // used for non-secondary boards.
                        chanelConfig = CreateDIFunctionCurrentChannelConfig(tauChannelNumber.TAUName, channelInfo.Gear);
                    }
                    SetInstrumentInfo(chanelConfig, channelInfo);
                    tauConfig.Add(chanelConfig);
                }
                else if (channelInfo.MeasuringItem is VoltageMeasuringGear)
                {
                    DIFunctionChannelConfig chanelConfig = null;
                    if (channelProfile != null && channelProfile.BoardInfo.BoardType == DataAcquisitionBoardType.SecondaryBox)
                    {
                        chanelConfig = CreateDIFunctionSecondaryBoxVoltageChannelConfig(tauChannelNumber.TAUName, channelInfo.Gear, channelInfo.RTDWireType);
                    }
                    else
                    {
                        chanelConfig = CreateDIFunctionVoltageChannelConfig(tauChannelNumber.TAUName, channelInfo.Gear);
                    }
                    // Unlike the current branch, no instrument info is attached to voltage
                    // configs.
                    tauConfig.Add(chanelConfig);
                }
                else if (channelInfo.MeasuringItem is ResistanceMeasuringGear)//设置2/3/4线制电阻
                {
                    // The gear and the wire type are passed straight through, and no instrument
                    // info is attached.
                    DIFunctionChannelConfig chanelConfig = CreateDIFunctionResistanceChannelConfig(tauChannelNumber.TAUName, channelInfo.Gear, channelInfo.RTDWireType);
                    tauConfig.Add(chanelConfig);
                }
                else if (channelInfo.MeasuringItem is SwitchMeasuringGear)//转换开关
                {
                    // A switch on the front panel or the primary box is measured as a 2-wire 100 Ω
                    // resistance; a secondary box uses a switch-specific config. Any other board
                    // type leaves the config null, and nothing is added.
                    DIFunctionChannelConfig tempChannelConfig = null;
                    if (channelInfo is DataAcquisitionChannelInfo)
                    {
                        DataAcquisitionChannelInfo info = channelInfo as DataAcquisitionChannelInfo;
                        if (info.BoardInfo.BoardType == DataAcquisitionBoardType.FrontPanel || info.BoardInfo.BoardType == DataAcquisitionBoardType.PrimaryBox)
                        {
                            tempChannelConfig = CreateDIFunctionResistanceChannelConfig(tauChannelNumber.TAUName, ResistanceMeasuringGear.R100ohm, 2);
                        }
                        else if (info.BoardInfo.BoardType == DataAcquisitionBoardType.SecondaryBox)
                        {
                            tempChannelConfig = CreateDIFunctionSecondarySwitchChannelConfig(tauChannelNumber.TAUName, channelInfo.Gear);
                        }
                    }
                    else if (channelInfo is DataAcquisitionSubChannelInfo)
                    {
                        // A sub-channel takes its board type from its parent channel.
                        DataAcquisitionSubChannelInfo info = channelInfo as DataAcquisitionSubChannelInfo;
                        if (info.ParentChannelInfo.BoardInfo.BoardType == DataAcquisitionBoardType.FrontPanel || info.ParentChannelInfo.BoardInfo.BoardType == DataAcquisitionBoardType.PrimaryBox)
                        {
                            tempChannelConfig = CreateDIFunctionResistanceChannelConfig(tauChannelNumber.TAUName, ResistanceMeasuringGear.R100ohm, 2);
                        }
                        else if (info.ParentChannelInfo.BoardInfo.BoardType == DataAcquisitionBoardType.SecondaryBox)
                        {
                            tempChannelConfig = CreateDIFunctionSecondarySwitchChannelConfig(tauChannelNumber.TAUName, channelInfo.Gear);
                        }
                    }
                    if (tempChannelConfig != null)
                    {
                        tauConfig.Add(tempChannelConfig);
                    }
                }
            }
            // The return value is only the IsCorrect flag of the single device call; an empty
            // board profile still sends an empty list.
            return this._DeviceCommInstance.SetChannelConfig(tauConfig).IsCorrect;
        }

        /// <summary>
        /// Returns null when reading the config fails. Returns true if any RTD config, including
        /// the front-RTD subtype, has square-rooting set. Returns false otherwise, including when
        /// the module has no RTD channels.
        /// </summary>
        bool?  ISuperMeasurementMode.IsSquareRooting2Current(byte moduleIndex) //查询是否二次开方
        {
           iResponse<List<DIFunctionChannelConfig>> result = _DeviceCommInstance.GetChannelConfig(moduleIndex);//0 前面板(DMM)
           if (!result.IsCorrect)
               return null;

           //返回设备通道配置中任意一个为二次开方，则为true
           return  result.Result.Any(t => (t is DIFunctionRTDChannelConfig) && (t as DIFunctionRTDChannelConfig).IsSquareRooting2Current);
        }
        #endregion

        #region 读取数据的操作接口...IReadingMultiChannelData
        /// <summary>
        /// 开始扫描通道
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        CommResponse IReadingMultiChannelData.ScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            // Rate maps to NPLC as follows: MediumUnableFilter gives NPLC_1, Slow gives NPLC_4,
            // and every other rate keeps NPLC_0_1.
            ChannelNumber tauChannelNumber = GetTAUChannelNumber(channel);
            DIScanInfo scanInfo = new DIScanInfo();
            scanInfo.NPLC = NPLCType.NPLC_0_1;
            if (channel.Rate == DataAcquisitionRate.MediumUnableFilter)
            {
                scanInfo.NPLC = NPLCType.NPLC_1;
            }
            else if (channel.Rate == DataAcquisitionRate.Slow)
            {
                scanInfo.NPLC = NPLCType.NPLC_4;
            }
            scanInfo.ChannelName= tauChannelNumber.TAUName;
            iResponse response = _DeviceCommInstance.StartScanChannel(scanInfo);
			
            // CurrentChannel changes only after a successful scan. A failed or null response
            // returns null instead of a failed CommResponse, so callers must check for null.
            if (response != null && response.IsCorrect)
            {
                this.CurrentChannel = tauChannelNumber.TAUName;
                return new CommResponse(response);
            }
            return null;
        }

        /// <summary>
        /// 开始扫描通道
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        CommResponse IReadingMultiChannelData.ReScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            // This uses the same Rate-to-NPLC mapping as ScanChannel, so a rescan runs at the same
            // integration time.
            ChannelNumber tauChannelNumber = GetTAUChannelNumber(channel);
            DIScanInfo scanInfo = new DIScanInfo();
            scanInfo.NPLC = NPLCType.NPLC_0_1;
            if (channel.Rate == DataAcquisitionRate.MediumUnableFilter)
            {
                scanInfo.NPLC = NPLCType.NPLC_1;
            }
            else if (channel.Rate == DataAcquisitionRate.Slow)
            {
                scanInfo.NPLC = NPLCType.NPLC_4;
            }
            scanInfo.ChannelName = tauChannelNumber.TAUName;
            //切换测量前车检测通道
            iResponse response;
            int execCount = 0;
            // The secondary-box flag decides whether the detour channel number below carries the
            // "A" suffix.
            bool isSecondaryBox = channel.ChannelProfile.BoardType == DataAcquisitionBoardType.SecondaryBox;
            // Before the target is scanned, another channel is scanned with the same NPLC. The
            // multimeter channel and REF2 swap with each other; any other name keeps its prefix
            // and jumps between "01" and "10". For example, "X-01" on a front panel goes to
            // "X-10A", and "X-05" on a secondary box goes to "X-01".
            while (true)
            {
                if (scanInfo.ChannelName == MULTIMETER_CHANNEL_NAME)
                {
                    response = _DeviceCommInstance.StartScanChannel(new DIScanInfo() { NPLC = scanInfo.NPLC, ChannelName = "REF2" });
                }
                else if (scanInfo.ChannelName == "REF2")
                {
                    response = _DeviceCommInstance.StartScanChannel(new DIScanInfo() { NPLC = scanInfo.NPLC, ChannelName = MULTIMETER_CHANNEL_NAME });
                }
                else
                {
                    String actualChannelNo;
                    // Names other than the two fixed channels must contain '-', or channelArr[1]
                    // throws IndexOutOfRangeException.
                    String[] channelArr = scanInfo.ChannelName.Split('-');
                    // This is a substring test, so any second part that contains "01" (such as
                    // "010") counts as channel 01 and goes to 10.
                    if (channelArr[1].Contains("01"))
                    {
                        actualChannelNo = isSecondaryBox ? "10" : "10A";
                        response = _DeviceCommInstance.StartScanChannel(new DIScanInfo() { NPLC = scanInfo.NPLC, ChannelName= channelArr[0] + "-" + actualChannelNo});
                    }
                    else
                    {
                        actualChannelNo = isSecondaryBox ? "01" : "01A";
                        response = _DeviceCommInstance.StartScanChannel(new DIScanInfo() { NPLC = scanInfo.NPLC, ChannelName = channelArr[0] + "-" + actualChannelNo });
                    }
                }
                if (response.IsCorrect)
                {
                    break;
                }
                // The detour scan is attempted at most three times; the loop ends at the first
                // success or after the third failure.
                if (++execCount >= 3)
                    break;
            }
            // The 200 ms pause happens only when the detour scan succeeded; after three failures
            // the target is scanned at once.
            if (response.IsCorrect)
                Thread.Sleep(200);

            // The target channel is scanned whatever the result of the detour scan.
            response = _DeviceCommInstance.StartScanChannel(scanInfo);

            // As in ScanChannel, only success records CurrentChannel; any failure returns null.
            if (response != null && response.IsCorrect)
            {
                this.CurrentChannel = tauChannelNumber.TAUName;
                return new CommResponse(response);
            }
            return null;
        }

        /// <summary>
        /// 等待数据准备就绪
        /// </summary>
        /// <param name="channel"></param>
        void IReadingMultiChannelData.WaitingForDataReady(DataAcquisitionChannelInfoBase channel)
        {
            // This is the same Rate-to-NPLC mapping as the scan methods, checked in the opposite
            // order with the same outcome.
            NPLCType nplc = NPLCType.NPLC_0_1;
            if (channel.Rate == DataAcquisitionRate.Slow)
            {
                nplc = NPLCType.NPLC_4;
            }
            else if (channel.Rate == DataAcquisitionRate.MediumUnableFilter)
            {
                nplc = NPLCType.NPLC_1;
            }
            int wait = 0;
            if (channel.MeasuringItem is RTDMeasuringGear)
            {
                // The wait in milliseconds is the integer value of the NPLC enum plus
                // CompensateInterval plus 100 for RTD gears, and only the enum value for other
                // gears. The interval is used raw here, not raised to the 200 floor applied in the
                // configs.
                wait = (int)nplc + (int)channel.CompensateInterval + 100;
            }
            else
            {
                wait = (int)nplc;
            }
            // The per-reading wait is multiplied by Times. For example, an RTD with
            // CompensateInterval 200 and Times 3 sleeps (n + 300) × 3 ms, where n is the enum
            // value; Times 0 gives no sleep.
            Thread.Sleep(wait * channel.Times);
        }
        #endregion
    }
}
