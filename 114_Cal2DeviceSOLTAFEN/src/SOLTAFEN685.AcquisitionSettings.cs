/*
 * Implements the device's acquisition-side interfaces: it reads standard-sensor values together
 * with cascade switch states, maps channel descriptions to the device's channel names, drives
 * smart connection, and reports fixed capability, rate and accuracy answers. Calls that talk to
 * the device go through `_DeviceCommInstance`, and most of them hold `_lock` so that one request
 * and its response finish before the next begins. The chosen rate is kept in `_PresentRate`, and
 * `GetIntegrationTimeMilliseconds` reads it back. Firmware-dependent features ask
 * `IsMeetMinVersion` first. `ConvertToXmasTemperatureSensorInfo` turns a calibration sensor record
 * into the sensor description type used by the communication library.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Net.Sockets;

using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Temperatures.Function;
using Cal2.Device.Interfaces.TempFieldTest;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Electricity.Switch;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Selbera.Comm;
using Selbera.Comm.Data.TAU;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DMM;
using Selbera.Comm.Devices.TAU;
using Selbera.Domain;
using Selbera.Drivers.DriverInstaller;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;
using DIReading = Selbera.Comm.Devices.DMM.Data.DIReading;
using DISwitchRTDReading = Selbera.Comm.Devices.DMM.Data.DISwitchRTDReading;
using DISwitchTCReading = Selbera.Comm.Devices.DMM.Data.DISwitchTCReading;
using DITCReading = Selbera.Comm.Devices.DMM.Data.DITCReading;
using UIFunctionType = Selbera.Comm.Devices.DMM.Data.UIFunctionType;
using Switch = Cal2.MetrologyBase.Electricity.Switch.Switch;


namespace Cal2.Device.SOLTAFEN
{
    public partial class SOLTAFEN685 : MultimeterBase, IMultiChannelTemperatureCollector, //基类
                                           IMultimeterWithMultiChannel, //IMultimeterWithMultiChannel : IMultimeter, 
                                           IPressureMultiplexSwitch, IMultiZero, IReadingCascadeChannelTemperatureSwitchValue,
                                           IDataAcquisitionRate, ICurrentCommutation, IThreeWireResistanceCurrentCommutation,
                                           IAutoMeasuringWire3RTD, ISharingDevice,
                                           IInstallDriver, ISmartConnection, IMultimeterAccuracyInfo,
                                           ICalibrationTaskCapability, ILargeGearMeasureRTD
    {
        #region IReadingCascadeChannelTemperatureSwitchValue 接口成员

        /// <summary>
        /// Builds one snapshot from a single device read. The standard channel's value comes from
        /// readings whose name matches a standard channel's Description. Each device channel on the
        /// same board gets an on/off state taken from a bit of the switch word. If an exception is
        /// thrown, it is swallowed and the result built so far is returned.
        /// </summary>
        MultiSwitchCalibrationData IReadingCascadeChannelTemperatureSwitchValue.GetChannelsSwitchData(List<DataAcquisitionChannelInfo> stdChannels, List<DataAcquisitionChannelInfoBase> dutChannels)
        {
            // The wait, the read and the parsing all happen under the shared device lock, so no
            // other command can be sent to the device in between.
            lock (_lock)
            {
                #region MyRegion
                MultiSwitchCalibrationData result = new MultiSwitchCalibrationData();

                DataAcquisitionChannelData stdChannelData = null;
                ushort switchValue = 0;
                List<DIReading> diReadings = new List<DIReading>();
                #endregion
                try
                {
                    // Waits 100 ms for each standard channel before reading; for example, 3
                    // standard channels give a 300 ms wait.
                    System.Threading.Thread.Sleep((stdChannels.Count)*100);
                    var response = _DeviceCommInstance.GetMeasureValues(1);
                    if (response != null && response.IsCorrect)
                    {
                        diReadings = response.Result;
                        foreach (var reading in diReadings)
                        {
                            // The match is by Description against the reading's channel name. It
                            // is null when no standard channel has that name.
                            var cinfo = stdChannels.Where(t => t.Description == reading.ChannelName).FirstOrDefault();
                            if (reading is DISwitchRTDReading)
                            {
                                DISwitchRTDReading dataAcquisitionChannelReading = reading as DISwitchRTDReading;
                                // Takes the last switch word of the reading, or 0 if the list is
                                // empty. The variable lives outside the loop, so a reading of
                                // another type reuses the word from the previous switch reading.
                                switchValue = dataAcquisitionChannelReading.SwitchValues.LastOrDefault();
                                if (cinfo != null && cinfo.IsStandardSensorChannel == true)
                                {
                                    var mValue = GetMeasureValue(cinfo, reading.Values);
                                    if (!double.IsNaN(mValue) && !double.IsInfinity(mValue))
                                    {
                                        // A new object is made for every valid standard reading,
                                        // so if several readings match, the last valid one becomes
                                        // the result's standard data.
                                        stdChannelData = new DataAcquisitionChannelData
                                                             {
                                                                 ChannelInfo = cinfo
                                                             };
                                        Unit stdUnit;
                                        // The reading's unit enum is looked up by its numeric
                                        // value as text. If the lookup fails, ChannelData stays
                                        // unset while the channel info is still kept.
                                        if (_DeviceCommInstance.GetUnitByID(((int)reading.Unit).ToString(), out stdUnit))
                                            stdChannelData.ChannelData = PhysicalQuantity.CreateRightInstance(mValue, stdUnit);
                                    }
                                }
                            }
                            else if (reading is DISwitchTCReading)
                            {
                                DISwitchTCReading dataAcquisitionChannelReading = reading as DISwitchTCReading;
                                switchValue = dataAcquisitionChannelReading.SwitchValues.LastOrDefault();
                                if (cinfo != null && cinfo.IsStandardSensorChannel == true)
                                {
                                    var mValue = GetMeasureValue(cinfo, reading.Values);
                                    if (!double.IsNaN(mValue) && !double.IsInfinity(mValue))
                                    {
                                        stdChannelData = new DataAcquisitionChannelData
                                                             {
                                                                 ChannelInfo = cinfo
                                                             };
                                        // Thermocouple values are stored as millivolts without a
                                        // unit lookup.
                                        stdChannelData.ChannelData = PhysicalQuantity.CreateRightInstance(mValue, Selbera.Domain.Electricity.VoltageUnit.mV);
                                        // The cold-junction value is computed the same way from
                                        // the CJC list. It is kept only when it is not NaN.
                                        mValue = GetMeasureValue(cinfo, ((DITCReading)dataAcquisitionChannelReading).CJCs.Cast<double>().ToList());
                                        if (!double.IsNaN(mValue)) stdChannelData.CJCTemperature = new Temperature(mValue, Selbera.Domain.Thermology.TemperatureUnit.C);
                                    }
                                }
                            }
                            // This runs once per reading, so a board that yields several readings
                            // adds its device channels again for each of them.
                            foreach (DataAcquisitionChannelInfoBase dutChannel in dutChannels)
                            {
                                DataAcquisitionChannelInfo dutCahnnelInfo = dutChannel as DataAcquisitionChannelInfo;
                                // cinfo is null when no standard channel matches the reading's
                                // name. Such a reading has no board to compare, so it is skipped.
                                if (cinfo == null || dutCahnnelInfo == null || dutCahnnelInfo.BoardInfo.BoardNumber != cinfo.BoardInfo.BoardNumber)
                                    continue;
                                var dutChannelData = new DataAcquisitionChannelData
                                                         {
                                                             ChannelInfo = dutChannel
                                                         };
                                // Device channel N reads bit N-2 of the switch word. For example,
                                // channel 5 with word 8 (binary 1000): 8 >> 3 = 1, so the switch
                                // is on.
                                Switch switchValues = new Switch(((switchValue >> ((dutChannel.ChannelNumber)-2))&(1))==1);
                                dutChannelData.ChannelData = switchValues;
                                result.SwitchChannelData.Add(dutChannelData);
                            }
                        }
                    }
                    // This is assigned even when no valid standard reading was found, which leaves
                    // it null.
                    result.StandardSensorChannelData = stdChannelData;

                }
                catch { }
                return result;
            }

        }

        #endregion
        #region IDataAcquisitionRate 接口成员
        List<DataAcquisitionRate> IDataAcquisitionRate.ConfigurableRates
        {
            get { return _MyRates; }
        }
        DataAcquisitionRate IDataAcquisitionRate.PresentDataAcquisitionRate
        {
            get { return _PresentRate; }
        }

        void IDataAcquisitionRate.SetPresentRate(DataAcquisitionRate rate)
        {
            _PresentRate = rate;
        }

        /// <summary>
        /// Maps the present rate to a time in milliseconds: Slow gives 4000, MediumUnableFilter
        /// gives 1000, and every other rate gives 100.
        /// </summary>
        int IDataAcquisitionRate.GetIntegrationTimeMilliseconds()
        {
            if (_PresentRate == DataAcquisitionRate.Slow)
            {
                return 1000*4;
            }
            else if (_PresentRate == DataAcquisitionRate.MediumUnableFilter)
            {
                return 1000;
            }
            return 100;
        }
        #endregion

        #region ICurrentCommutation 接口成员

        /// <summary>
        /// The commutation members below return constants and send nothing to the device.
        /// </summary>
        bool ICurrentCommutation.HardwareCurrentCommutation
        {
            get { return true; }
        }
        ushort ICurrentCommutation.DefaultDelayOfCurrentCommutation
        {
            // The default commutation delay is 200.
            get { return (ushort)(100 * 2); }
        }
        bool ICurrentCommutation.IsSupportCurrentCommutationCommand
        {
            get { return false; }
        }
        public DirectionOfCurrent CurrentDirection
        {
            get { return DirectionOfCurrent.Keep; }
        }
        /// <summary>
        /// Reports success without issuing any command, which agrees with
        /// IsSupportCurrentCommutationCommand being false.
        /// </summary>
        bool ICurrentCommutation.CurrentCommunicate()
        {
            return true;
        }

        bool ICurrentCommutation.CurrentCommunicate(DirectionOfCurrent direction)
        {
            return true;
        }

        /// <summary>
        /// No external multimeter is reported as compatible.
        /// </summary>
        bool ICurrentCommutation.IsCompatibleWithSpecifiedMultimeter(ISolutionDevice multimeter)
        {
            return false;
        }
        #endregion

        #region IThreeWireResistanceCurrentCommutation Members
        bool IThreeWireResistanceCurrentCommutation.IsSupportCommand()
        {
            return IsMeetMinVersion(this,new List<int>(new int[]{1,0,0,56}))
                ;
        }
        bool IThreeWireResistanceCurrentCommutation.EnableCurrentCommunicate(bool enable)
        {
            lock (_lock)
            {
                // Sends the enable or disable flag under the device lock and turns the response
                // status into the return value.
                var result = _DeviceCommInstance.SetChannelResistanceCommutation(enable);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region IAutoMeasuringWire3RTD Members
        bool IAutoMeasuringWire3RTD.HardwareMeasuringWirewoundResistance
        {
            get { return true; }
        }
        bool IAutoMeasuringWire3RTD.IsSupportChangingChannelWiringMethodCommand
        {
            get { return false; }
        }
        /// <summary>
        /// Always throws, which agrees with IsSupportChangingChannelWiringMethodCommand reporting
        /// false.
        /// </summary>
        bool IAutoMeasuringWire3RTD.SwitchChannel(int channelNum, int wiringMethod)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region ISmartConnection Members

        /// <summary>
        /// Tries the dedicated open command first. A socket error returns false at once. Any other
        /// exception falls back to switching the device UI to the SmartConnect function; if that
        /// also throws, the method returns false.
        /// </summary>
        bool ISmartConnection.OpenSmartConnection(byte moduleIndex)
        {
            {
                lock (_lock)
                {
                    try
                    {
                        return _DeviceCommInstance.OpenSmartConnection(moduleIndex).IsCorrect;
                    }
                    catch (SocketException)
                    {
                        return false;
                    }
                    catch (Exception)
                    {
                        try
                        {
                            return _DeviceCommInstance.SetUIFunction(UIFunctionType.SmartConnect).IsCorrect;
                        }
                        catch { }
                        return false;

                    }
                }
            }

        }
        bool ISmartConnection.CloseSmartConnection()
        {
            // Sends the same SmartConnect UI command that the open fallback uses, and does it
            // without taking the lock.
            return _DeviceCommInstance.SetUIFunction(UIFunctionType.SmartConnect).IsCorrect;
        }
        bool ISmartConnection.SetSmartConnectionMatchChannelTaskInfo(string taskInfo)
        {
            //当版本满足要求时，可在设置智能连接时写入任务资讯
            if (IsMeetMinVersion(this,new List<int> { 0,0,0,2332 }))
                return _DeviceCommInstance.SetSmartConnectionChannelMatchInfo(ChannelInfoType.Name, taskInfo).IsCorrect;
            // On firmware older than 0.0.0.2332, nothing is sent and the call still reports
            // success.
            return true;
        }
        /// <summary>
        /// Returns one entry per distinct channel name in the device's smart-connection data, or an
        /// empty list when the response is not correct or has no result.
        /// </summary>
        List<DataAcquisitionChannelData> ISmartConnection.GetConnectingChannelData()
        {
            lock (_lock)
            {
                List<DataAcquisitionChannelData> res = new List<DataAcquisitionChannelData>();
                var response = _DeviceCommInstance.ReadSmartConnectionData();
                if (response.IsCorrect && response.Result != null)
                {
                    foreach (DIReading reading in response.Result)
                    {
                        // If a channel name appears more than once, only its first reading is
                        // kept.
                        if (res.Exists(t => t.TAUChannelName == reading.ChannelName))
                            continue;
                        DataAcquisitionChannelData data = new DataAcquisitionChannelData();
                        data.TAUChannelName = reading.ChannelName;
                        if (reading is DITCReading)
                        {
                            DITCReading r = reading as DITCReading;
                            
                            Unit unit = Selbera.Domain.Electricity.VoltageUnit.mV;
                            // A thermocouple value that is missing, NaN or infinite becomes Empty,
                            // and in that case the cold-junction temperature is left unset.
                            if (r.Values.Count == 0 || double.IsNaN(r.Values[0]) || double.IsInfinity(r.Values[0]))
                                data.ChannelData = PhysicalQuantity.Empty;
                            else {
                                data.ChannelData = PhysicalQuantity.CreateRightInstance(r.Values[0], unit);
                                // The cold-junction temperature is only filled in when the first
                                // value is valid. A missing, NaN or infinite CJC becomes
                                // Temperature.Empty.
                                if(r.CJCs.Count == 0 || double.IsNaN(r.CJCs[0]) || double.IsInfinity(r.CJCs[0]))
                                    data.CJCTemperature = Temperature.Empty;
                                else 
                                {
                                    data.CJCTemperature = new Temperature(r.CJCs[0], Selbera.Domain.Thermology.TemperatureUnit.C);
                                }
                            }
                        }
                        else
                        {
                            Unit unit;
                            // Other readings need a first value that is not NaN and a unit ID the
                            // device can resolve; if either is missing, the value is Empty.
                            if (reading.Values.Count != 0 && !double.IsNaN(reading.Values[0]) && _DeviceCommInstance.GetUnitByID(((int)reading.Unit).ToString(), out unit))
                            {
                                data.ChannelData = PhysicalQuantity.CreateRightInstance(reading.Values[0], unit);
                            }
                            else
                                data.ChannelData = PhysicalQuantity.Empty;
                        }
                        res.Add(data);
                    }
                }
                return res;
            }
        }

        string ISmartConnection.GetChannelName(DataAcquisitionChannelInfoBase channelInfo)
        {
            // The channel name used here is the TAUName produced by GetTAUChannelNumber.
            return GetTAUChannelNumber(channelInfo).TAUName;
        }
        #endregion

        #region IInstallDriver 成员

        Selbera.Drivers.DriverInstaller.USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            // The driver members pass straight through to DriverInstaller.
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

        #region IMultimeterAccuracyInfo Members

        /// <summary>
        /// Returns three lines, one for each measuring function.
        /// </summary>
        string IMultimeterAccuracyInfo.GetRangeInfo()
        {
            StringBuilder info = new StringBuilder();
            info.AppendLine("(-100~100)mV");
            info.AppendLine("(0~400)Ω");
            info.Append("(-100~100)mA");
            return info.ToString();
        }

        /// <summary>
        /// The three lines follow the same order as GetRangeInfo: mV, Ω, then mA.
        /// </summary>
        string IMultimeterAccuracyInfo.GetAccuracyInfo()
        {
            StringBuilder info = new StringBuilder();
            info.AppendLine("4ppm+8ppm");
            info.AppendLine("18ppm or 0.8mΩ");
            info.Append("100ppm+2ppm");
            return info.ToString();
        }
        #endregion
        #region helper methods
        /// <summary>
        /// Builds the device channel address from a channel description. Secondary-box channels get
        /// sub-channel 0. Other board channels get a two-part address. A sub-channel uses its
        /// parent's board and channel numbers plus its own number. Any other type returns a default
        /// ChannelNumber.
        /// </summary>
        public ChannelNumber GetTAUChannelNumber(DataAcquisitionChannelInfoBase channel)
        {
            ChannelNumber channelNumber = new ChannelNumber();
            if (channel is DataAcquisitionChannelInfo)
            {
                var ch = channel as DataAcquisitionChannelInfo;
                if (ch.BoardInfo.BoardType == DataAcquisitionBoardType.SecondaryBox)
                    channelNumber = new ChannelNumber((byte)ch.BoardInfo.BoardNumber.Value, (byte)channel.ChannelNumber, (byte)0);
                else
                {
                    channelNumber = new ChannelNumber((byte)ch.BoardInfo.BoardNumber.Value, (byte)channel.ChannelNumber);
                    // A name that ends in neither A nor B and contains no "REF" gets a trailing
                    // "A".
                    if (channelNumber.TAUName.LastOrDefault() != 'A' && channelNumber.TAUName.LastOrDefault() != 'B'
                        && !channelNumber.TAUName.Contains("REF"))
                        channelNumber.TAUName += "A";
                }
            }
            else if (channel is DataAcquisitionSubChannelInfo)
            {
                channelNumber = new ChannelNumber((byte)(channel as DataAcquisitionSubChannelInfo).ParentChannelInfo.BoardInfo.BoardNumber.Value,
                    (byte)((channel as DataAcquisitionSubChannelInfo).ParentChannelInfo as DataAcquisitionChannelInfo).ChannelNumber, (byte)channel.ChannelNumber);
            }
            return channelNumber;
        }

        /// <summary>
        /// 如果<paramref name="device"/>为<code>null</code>或者<paramref name="device"/>获取不到版本号则返回<code>false</code>，
        /// 否则就起始版本号是否大于等于指定的<paramref name="minVersionNums"/>。
        /// </summary>
        public static bool IsMeetMinVersion(ISolutionDevice device, List<int> minVersionNums)
        {
            // A null device or a null version list gives false before the device is queried.
            if (device == null || minVersionNums == null) return false;
            try
            {
                string dv = device.GetDeviceVersion();
                if (string.IsNullOrEmpty(dv))
                    return false;
                string[] versionStrings = dv.ToUpper().Split('V');
                List<int> deviceVersions = versionStrings[1].Split('.').Select(t => int.Parse(t)).ToList();
                for (int i = 0; i < deviceVersions.Count; i++)
                {
                    // Once every part of the minimum has been matched, any extra device parts are
                    // ignored and the result is true.
                    if (i >= minVersionNums.Count)
                        return true;
                    if (deviceVersions[i] > minVersionNums[i])
                        return true;
                    if (deviceVersions[i] == minVersionNums[i])
                        continue;
                    return false;
                }
                // This is also reached when the device version has fewer parts than the minimum
                // and all the shared parts are equal. For example, [1,0] against [1,0,0,56] gives
                // true.
                return true;
            }
            catch { }
            return false;
        }


        /// <summary>
        /// Converts a calibration sensor record according to its indicator type: RTD, SPRT or
        /// standard thermocouple. It copies the coefficients, then the shared ID, name, dates and
        /// range.
        /// </summary>
        protected KeyValuePair<SensorType, TemperatureSensorInfo> ConvertToXmasTemperatureSensorInfo( Cal2.Device.Base.TemperatureSensorInfo sensor)
        {
            // If the Id does not parse, the GUID stays Empty and the new sensor's own Id is not
            // overwritten.
            Guid guid = Guid.Empty;
            Guid.TryParse(sensor.Id, out guid);
            // This default pair, with a null value, is returned unchanged when the indicator is
            // none of the three handled types.
            KeyValuePair<SensorType, TemperatureSensorInfo> result = new KeyValuePair<SensorType, TemperatureSensorInfo>(SensorType.TCK, null);
            MetrologyBase.TechnicalIndicator.TTechnicalIndicatorBase t = null;
            if (sensor.TechnicalIndicator is RTDTechnicalIndicator)
            {
                RTDCVDSensor sen = new RTDCVDSensor();
                result = new KeyValuePair<SensorType, TemperatureSensorInfo>(SensorType.RTD, sen);
                var psen = sensor.TechnicalIndicator as RTDTechnicalIndicator;
                t = psen;
                sen.R0 = psen.R0;
                sen.A = psen.a;
                sen.B = psen.b;
                sen.C = psen.c;
                // RTD and SPRT sensors set the same electrical unit ID; the standard thermocouple
                // branch sets 1241.
                sen.ElectricalUnitId = 1281;
                sen.Type = SensorType.RTD;
            }
            else if (sensor.TechnicalIndicator is SPRTTechnicalIndicator)
            {
                SPRTSensor sen = new SPRTSensor();
                result = new KeyValuePair<SensorType, TemperatureSensorInfo>(SensorType.SPRT, sen);
                var psen = sensor.TechnicalIndicator as SPRTTechnicalIndicator;
                t = psen;
                sen.Rtp = psen.Rtp;
                sen.a = psen.a;
                sen.b = psen.b;
                sen.c = psen.c;
                sen.d = psen.d;
                sen.a4 = psen.a4;
                sen.b4 = psen.b4;
                sen.W660_323 = psen.W660_323;
                sen.ElectricalUnitId = 1281;
                sen.Type = SensorType.SPRT;
            }
            else if (sensor.TechnicalIndicator is STCTechnicalIndicator)
            {
                StandardTCSensor sen = new StandardTCSensor();
                result = new KeyValuePair<SensorType, TemperatureSensorInfo>(SensorType.STC, sen);
                var psen = sensor.TechnicalIndicator as STCTechnicalIndicator;
                t = psen;
                sen.ParamA = psen.Zinc;
                // A positive aluminium coefficient is used as the second parameter. Otherwise, the
                // antimony value is used and the type is marked as Antimony.
                if (psen.Aluminum > 0)
                {
                    sen.ParamB = psen.Aluminum;
                    sen.ParamType = StandardTCType.Aluminum;
                }
                else
                {
                    sen.ParamB = psen.Antimony;
                    sen.ParamType = StandardTCType.Antimony;
                }
                sen.ParamC = psen.Copper;
                sen.Type = SensorType.STC;
                sen.ElectricalUnitId = 1241;
                sen.BaseTCName = "S";
            }
            if (result.Value != null)
            {
                var sen = result.Value;
                if (guid != Guid.Empty)
                {
                    sen.Id = guid;
                }
                sen.SN = sensor.SerialNumber;
                sen.Name = sensor.Model;
                if (sensor.CalDate != null)
                {
                    sen.CalibrateDate = sensor.CalDate.Value;
                    // Validity is the number of whole days from calibration to due date, truncated
                    // by the int cast; for example, 365.5 days becomes 365. It is only set when
                    // both dates exist.
                    if (sensor.DueDate != null)
                        sen.IndateDays = (int)(sensor.DueDate.Value - sensor.CalDate.Value).TotalDays;
                }
                // The temperature range is copied only when it exists and is not empty. The unit
                // ID is set only if the unit's ID text parses as an integer.
                if (t != null && t.Range != null && !t.Range.IsEmpty())
                {
                    sen.TMin = t.Range.Lower.Value;
                    sen.TMax = t.Range.Upper.Value;
                    int unitID;
                    if (int.TryParse(TAUBase.GetUnitID(t.Range.Unit), out unitID))
                    {
                        sen.TemperatureUnitId = unitID;
                    }
                }
            }
            return result;
        }
        #endregion
    }
}
