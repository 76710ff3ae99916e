/*
 * Converts the application's standard-sensor records into the device's sensor data objects, and
 * handles display parameters, DAQ scanning, secondary-box channel switching and switch-mode setup.
 * Each of these works by turning application-side types into the communication layer's types and
 * calling _DeviceCommInstance. Most members wrap their device calls in lock(_lock), so they are
 * serialised against other members that take the same lock. SetChannelProfile first moves the
 * device into DAQ UI mode. If a scan is already running, it stops the scan, writes the channel
 * configs and starts the scan again. GetAllMeasureValue regroups per-channel reading series into
 * per-timestamp snapshots, and the secondary-box channel list is built once and cached in
 * _Channels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures.Function;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Data.TAU;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.TAU;
using Selbera.Domain.Thermology;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Base.TempFieldTestDevice;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.Common;
using Cal2.Device.Interfaces.TempFieldTest;
using Cal2.Device.Interfaces.Extends;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using DIFunctionChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionChannelConfig;
using DIReading = Selbera.Comm.Devices.DMM.Data.DIReading;
using DIScanInfo = Selbera.Comm.Devices.DMM.Data.DIScanInfo;
using DITemperatureReading = Selbera.Comm.Devices.DMM.Data.DITemperatureReading;
using DITransmitterReading = Selbera.Comm.Devices.DMM.Data.DITransmitterReading;
using NPLCType = Selbera.Comm.Devices.DMM.Data.NPLCType;
using UIFunctionType = Selbera.Comm.Devices.DMM.Data.UIFunctionType;
using TemperatureSensorInfo = Cal2.Device.Base.TemperatureSensorInfo;


namespace Cal2.Device.SOLTAFEN
{
    public partial class SOLTAFEN685 : MultimeterBase, IMultiChannelTemperatureCollector,
        IMultimeterWithMultiChannel, IPressureMultiplexSwitch, IPressureSwitchOfChannelCount, IPressureSwitchOfSetChannel, ITestPressureSwitchOfBELLEMEX,IMultiSwitchOfMeasuringGear,
        IMultiZero, IGetDataAcquisitionChannelProfile, ISetDataAcquisitionChannelProfile, IReadingMultiChannelData, IEffectiveReadingTemperatureSwitchValue,
        IReadingCascadeChannelTemperatureSwitchValue, IInnerColdJunctionCompensator, IDataAcquisitionRate, ICurrentCommutation,
        IThreeWireResistanceCurrentCommutation, IAutoMeasuringWire3RTD,ISharingDevice, IInstallDriver, ISmartConnection, IMultimeterAccuracyInfo, ISuperMeasurementMode, ITempFieldTestDevice, IMeasuringCapability,
        ICalibrationTaskCapability, ILargeGearMeasureRTD,ITemperatureCalibrator

    {
        #region 测量组件公共函数
        
        /// <summary>
        /// 转换标准器参数
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        protected TemperatureSensorInfoData ConvertSensorInfo(TemperatureSensorInfo sensor)
        {
            // Stays Guid.Empty when sensor.Id is null or not a valid GUID. Every branch below then
            // leaves the data object's Id and the result's ID unset rather than writing an empty
            // GUID.
            Guid standerId = Guid.Empty;

            Guid.TryParse(sensor.Id, out standerId);

            TemperatureSensorInfoData resultData = new TemperatureSensorInfoData();
            
            // Picks the conversion by the indicator's runtime type: RTD, SPRT, S-type standard
            // thermocouple or B-type standard thermocouple. Any other indicator makes the method
            // return null, so callers must handle a null result.
            if (sensor.TechnicalIndicator is RTDTechnicalIndicator)
            {
                RTDCVDSensor rtdSensorData = new RTDCVDSensor();
                if (standerId != Guid.Empty)
                {
                    rtdSensorData.Id = standerId; 
                }
                rtdSensorData.SN = sensor.SerialNumber;
                rtdSensorData.Name = sensor.Name;
                RTDTechnicalIndicator innerData = sensor.TechnicalIndicator as RTDTechnicalIndicator;
                // The range is converted to °C before TMin and TMax are filled, so the device
                // limits are in Celsius. MeasureRange is also built from this converted range and
                // takes its unit.
                PhysicalQuantityRange innerRange =
                    innerData.Range.ToOtherUnit(TemperatureUnit.C);
                rtdSensorData.R0 = innerData.R0;
                rtdSensorData.A = innerData.a;
                rtdSensorData.B = innerData.b;
                rtdSensorData.C = innerData.c;
                rtdSensorData.TMin = innerRange.Lower.Value;
                rtdSensorData.TMax = innerRange.Upper.Value;
                rtdSensorData.Type = Cal2.Device.Base.Thermometers.ThermometerType.RTD;
                resultData.MeasureRange = new TemperatureRange(innerRange.Lower.Value,innerRange.Upper.Value,innerRange.Unit);
                resultData.Base64Data = rtdSensorData;
                // The electrical unit id tells the device which kind of signal the sensor
                // produces. RTD and SPRT both use ElectricalUnit.RTD, while the thermocouple
                // branches use ElectricalUnit.Thermocouple.
                resultData.Base64Data.ElectricalUnitId = (int)Cal2.MetrologyBase.ElectricalUnit.RTD;
            }
            else if (sensor.TechnicalIndicator is SPRTTechnicalIndicator)
            {
                SPRTSensor sprtSensorData = new SPRTSensor();
                if (standerId != Guid.Empty)
                {
                    sprtSensorData.Id = standerId;
                }
                sprtSensorData.SN = sensor.SerialNumber;
                sprtSensorData.Name = sensor.Name;
                SPRTTechnicalIndicator innerData = sensor.TechnicalIndicator as SPRTTechnicalIndicator;
                PhysicalQuantityRange innerRange =
                    innerData.Range.ToOtherUnit(TemperatureUnit.C);
                // ResistanceRange.LR_25OHM is mapped to TAUResistanceRange.FT. Every other LRType,
                // and HRType, is cast straight to byte, so their numeric values must match what
                // the device layer expects.
                sprtSensorData.LRType = innerData.LRType == ResistanceRange.LR_25OHM
                                            ? (byte) TAUResistanceRange.FT
                                            : (byte) innerData.LRType;
                sprtSensorData.HRType = (byte) innerData.HRType;
                sprtSensorData.Rtp = innerData.Rtp;
                sprtSensorData.a = innerData.a;
                sprtSensorData.b = innerData.b;
                sprtSensorData.c = innerData.c;
                sprtSensorData.d = innerData.d;
                sprtSensorData.W660_323 = innerData.W660_323;
                sprtSensorData.a4 = innerData.a4;
                sprtSensorData.b4 = innerData.b4;
                sprtSensorData.TMin = innerRange.Lower.Value;
                sprtSensorData.TMax = innerRange.Upper.Value;
                sprtSensorData.Type = Cal2.Device.Base.Thermometers.ThermometerType.SPRT;
                resultData.MeasureRange = new TemperatureRange(innerRange.Lower.Value, innerRange.Upper.Value, innerRange.Unit);
                resultData.Base64Data = sprtSensorData;
                resultData.Base64Data.ElectricalUnitId = (int)Cal2.MetrologyBase.ElectricalUnit.RTD;
            }
            else if (sensor.TechnicalIndicator is STCTechnicalIndicator)
            {
                // Thermocouple indicators in polynomial form are not converted, and null is
                // returned before any data object is built.
                if ((sensor.TechnicalIndicator as STCTechnicalIndicator).IsPolynomial)
                {
                    return null;
                }
                TCSStandardSensor stcSensorData = new TCSStandardSensor();
                if (standerId != Guid.Empty)
                {
                    stcSensorData.Id = standerId;
                }
                stcSensorData.SN = sensor.SerialNumber;
                stcSensorData.Name = sensor.Name;
                STCTechnicalIndicator innerData = sensor.TechnicalIndicator as STCTechnicalIndicator;
                PhysicalQuantityRange innerRange =
                    innerData.Range.ToOtherUnit(TemperatureUnit.C);
                Dictionary<double, double> dataParam = new Dictionary<double, double>();
                // An Antimony value of exactly 0.0 selects Uncertain, and the table then uses the
                // Aluminum value. Any nonzero Antimony selects S, and Antimony takes the place of
                // Aluminum. In both cases each key is paired with the indicator field named in its
                // Add call.
                stcSensorData.ParamType = innerData.Antimony == 0.0d ? StandardTCType.Uncertain : StandardTCType.S;
                if (stcSensorData.ParamType == StandardTCType.Uncertain)
                {
                    dataParam.Add(419.527, innerData.Zinc);
                    dataParam.Add(660.323, innerData.Aluminum);
                    dataParam.Add(1084.62, innerData.Copper);
                }
                else
                {
                    dataParam.Add(419.527, innerData.Zinc);
                    dataParam.Add(630.630, innerData.Antimony);
                    dataParam.Add(1084.62, innerData.Copper);
                    
                }
                stcSensorData.SensorParameter = dataParam;
                stcSensorData.TMin = innerRange.Lower.Value;
                stcSensorData.TMax = innerRange.Upper.Value;
                stcSensorData.Type = Cal2.Device.Base.Thermometers.ThermometerType.Thermocouple;
                // The base thermocouple name is "S" for both parameter types, including Uncertain.
                stcSensorData.BaseTCName = "S";


                resultData.MeasureRange = new TemperatureRange(innerRange.Lower.Value, innerRange.Upper.Value, innerRange.Unit);
                resultData.Base64Data = stcSensorData;
                resultData.Base64Data.ElectricalUnitId = (int)Cal2.MetrologyBase.ElectricalUnit.Thermocouple;
            }
            else if (sensor.TechnicalIndicator is BTCTechnicalIndicator)
            {
                if ((sensor.TechnicalIndicator as BTCTechnicalIndicator).IsPolynomial)
                {
                    return null;
                }
                TCBStandardSensor btcSensorData = new TCBStandardSensor();
                if (standerId != Guid.Empty)
                {
                    btcSensorData.Id = standerId;
                }
                btcSensorData.SN = sensor.SerialNumber;
                btcSensorData.Name = sensor.Name;
                BTCTechnicalIndicator innerData = sensor.TechnicalIndicator as BTCTechnicalIndicator;
                PhysicalQuantityRange innerRange =
                    innerData.Range.ToOtherUnit(TemperatureUnit.C);

                // The B-type table has five entries, keyed 1100 to 1500 in steps of 100, and each
                // key takes its value from the matching C-prefixed indicator field.
                Dictionary<double, double> dataParam = new Dictionary<double, double>();
                dataParam.Add(1100, innerData.C1100);
                dataParam.Add(1200, innerData.C1200);
                dataParam.Add(1300, innerData.C1300);
                dataParam.Add(1400, innerData.C1400);
                dataParam.Add(1500, innerData.C1500);
                btcSensorData.SensorParameter = dataParam;
                btcSensorData.TMin = innerRange.Lower.Value;
                btcSensorData.TMax = innerRange.Upper.Value;
                btcSensorData.Type = Cal2.Device.Base.Thermometers.ThermometerType.Thermocouple;
                btcSensorData.BaseTCName = "B";
                resultData.MeasureRange = new TemperatureRange(innerRange.Lower.Value, innerRange.Upper.Value, innerRange.Unit);
                resultData.Base64Data = btcSensorData;
                resultData.Base64Data.ElectricalUnitId = (int)Cal2.MetrologyBase.ElectricalUnit.Thermocouple;
            }
            else
            {
                return null;
            }

            // The result ID is filled only when sensor.Id parsed as a non-empty GUID.
            if (standerId != Guid.Empty)
            {
                resultData.ID = standerId.ToString();
            }
            resultData.Name = sensor.Name;
            resultData.SerialNumber = sensor.SerialNumber;
            // With a stored calibration date, IndateDays is the whole-day span from that date to
            // the due date from GetCalRecordDueDatetime. TimeSpan.Days drops partial days, so a
            // due date 364.9 days later gives 364. If the interval value or type is missing,
            // IndateDays is left unset.
            if (sensor.CalDate != null)
            {
                resultData.Base64Data.CalibrateDate = sensor.CalDate.Value;
                if (sensor.CalIntervalValue != null && sensor.CalIntervalDateType!=null)
                {
                    DateTime time = CalibrationIntervalDateType.GetCalRecordDueDatetime(sensor.CalDate.Value,
                                                               sensor.CalIntervalValue.Value,
                                                               CalibrationIntervalDateType.Parse(
                                                                   sensor.CalIntervalDateType.Value));
                    resultData.Base64Data.IndateDays = (time - sensor.CalDate.Value).Days;
                }
            }
            else
            {
                // With no stored calibration date, the current time becomes the calibration date,
                // so the validity span is counted from now.
                resultData.Base64Data.CalibrateDate=DateTime.Now;
                if (sensor.CalIntervalValue != null && sensor.CalIntervalDateType != null)
                {
                    DateTime time = CalibrationIntervalDateType.GetCalRecordDueDatetime(resultData.Base64Data.CalibrateDate,
                                                               sensor.CalIntervalValue.Value,
                                                               CalibrationIntervalDateType.Parse(
                                                                   sensor.CalIntervalDateType.Value));
                    resultData.Base64Data.IndateDays = (time - resultData.Base64Data.CalibrateDate).Days;
                }
            }

            // The unit id comes from MeasureRange, which carries the unit of the converted range.
            resultData.Base64Data.TemperatureUnitId = resultData.MeasureRange.Unit.Value;
            // Smart sensors are marked read-only in the data sent to the device.
            resultData.Base64Data.IsReadOnly = sensor.TechnicalIndicator.IsSmartSensor;
            return resultData;
        }


        #endregion

        /// <summary>
        /// 设置T02机器是否启动三位半非显示模式
        /// </summary>
        /// <returns></returns>
        public bool SetScmmChartState(bool isShow)
        {
            // Devices below the minimum version list passed to IsMeetMinVersion are not sent the
            // command, and true is returned. Callers therefore see success on older devices.
            lock (_lock)
            {
                if (IsMeetMinVersion(this, new List<int>() { 1, 0, 0, 12 }))
                {
                    return _DeviceCommInstance.SetScmmChartState(isShow).IsCorrect;
                }
                else
                {
                    return true;
                }
            }
        }


        /// <summary>
        /// 获取用户选择的超级测量模式的显示参数
        /// </summary>
        /// <returns></returns>
        public List<string> GetDisplayParams()
        {
            lock (_lock)
            {
                // On success the returned string is split on commas into an ordered list, so
                // "a,b,c" becomes three items. On failure the method returns null rather than an
                // empty list.
                iResponse<string> response = _DeviceCommInstance.GetDisplayParams();
                if (response.IsCorrect)
                {
                    string displayParams = response.Result;
                    return displayParams.Split(',').ToList();
                }
                else
                {
                    return null;
                }
            }
        }

        public void SetDisplayParams(List<string> paramsList)
        {
            lock (_lock)
            {
                // paramsList needs at least three entries. The first two are converted to
                // integers, and the third is parsed as an NPLCType member name. If that parse
                // fails, nplc keeps NPLCType's default value. The last argument passed to the
                // device is always 1.
                int type = Convert.ToInt32(paramsList[0]);
                int class1 = Convert.ToInt32(paramsList[1]);
                NPLCType nplc;
                Enum.TryParse(paramsList[2], out nplc);
                _DeviceCommInstance.SetDisplayParams(type, class1, nplc, 1);
            }
        }

        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            // Tells consumers that display-range information for this capability is described
            // through IMultiChannelTemperatureCollector.
            get { return typeof (IMultiChannelTemperatureCollector); }
        }


        /// <summary>
        /// 设置下位机的状态为DAQ模式
        /// </summary>
        /// <returns></returns>
        bool ITempFieldTestDevice.SetDAQModel()
        {
            lock (_lock)
            {
                // The current UI function is queried first, so the set command is skipped when the
                // device is already in DAQ mode. If the query fails, the set is still attempted.
                iResponse<UIFunctionType> uiRes = _DeviceCommInstance.GetUIFunction();
                if (uiRes.IsCorrect && uiRes.Result == UIFunctionType.DAQ)
                {
                    return true;
                }
                return _DeviceCommInstance.SetUIFunction(UIFunctionType.DAQ).IsCorrect;
            }
        }

        /// <summary>
        /// 开始扫描
        /// </summary>
        /// <returns></returns>
        bool ITempFieldTestDevice.StartDAQScan()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.StartDAQScan().IsCorrect;
            }
        }
        /// <summary>
        /// 暂停扫描
        /// </summary>
        /// <returns></returns>
        bool ITempFieldTestDevice.PauseDQAScan()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.PauseDAQScan().IsCorrect;
            }
        }

        /// <summary>
        /// 停止扫描
        /// </summary>
        /// <returns></returns>
        bool ITempFieldTestDevice.StopDAQScan()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.StopDAQScan().IsCorrect;
            }
        }

        /// <summary>
        /// 获取扫描配置
        /// </summary>
        /// <returns></returns>
        Cal2.Device.Base.TempFieldTestDevice.DAQScanConfig ITempFieldTestDevice.GetDAQScanConfig()
        {
            lock (_lock)
            {
                // The comm-layer config is copied into the base-layer type, with NPLC cast to int.
                // A failed response or a null result returns null.
                iResponse<Selbera.Comm.Data.TAU.DAQScanConfig> result = _DeviceCommInstance.GetDAQScanConfig();
                if (result.IsCorrect && result.Result != null)
                {
                    return new Cal2.Device.Base.TempFieldTestDevice.DAQScanConfig() { Count = result.Result.Count, NPLC = (int)result.Result.NPLC };
                }
                return null;
            }
        }

        /// <summary>
        /// 设置扫描配置
        /// </summary>
        /// <returns></returns>
        bool ITempFieldTestDevice.SetDAQScanConfig(Cal2.Device.Base.TempFieldTestDevice.DAQScanConfig config)
        {
            lock (_lock)
            {
                Selbera.Comm.Data.TAU.DAQScanConfig sacnConfig = new Selbera.Comm.Data.TAU.DAQScanConfig();
                sacnConfig.Count = config.Count;
                // Only 100, 1000 and 4000 are mapped, so config.NPLC = 1000 becomes
                // NPLCType._1000. Any other value leaves NPLC at the default of the newly created
                // comm-layer object.
                if (config.NPLC == 100)
                    sacnConfig.NPLC = NPLCType._100;
                else if (config.NPLC == 1000)
                    sacnConfig.NPLC = NPLCType._1000;
                else if (config.NPLC == 4000)
                    sacnConfig.NPLC = NPLCType._4000;
                return _DeviceCommInstance.SetDAQScanConfig(sacnConfig).IsCorrect;
            }
        }

        /// <summary>
        /// 获取扫描的通道列表
        /// </summary>
        /// <returns></returns>
        List<string> ITempFieldTestDevice.GetDAQScanChanels()
        {
            lock (_lock)
            {
                // Returns the device's channel name list as received, or null when the response is
                // not correct.
                iResponse<List<string>> result = _DeviceCommInstance.GetDAQScanChanels();
                if (result.IsCorrect)
                    return result.Result;
                return null;
            }
        }

        /// <summary>
        /// 设置设备的时间
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        bool ITempFieldTestDevice.SetSystemDateTiem(DateTime time)
        {
            lock (_lock)
            {
                iResponse result = _DeviceCommInstance.SetDateTime(time);
                if (result.IsCorrect)
                    return result.IsCorrect;
                return true;
            }
        }

         /// <summary>
        /// 获取扫描的值
        /// </summary>
        /// <returns></returns>
        List<ChannelDatasWithTimeTick> ITempFieldTestDevice.GetAllMeasureValue(DateTime time)
        {
            lock (_lock)
            {
                // Fetches every channel's readings for the given time in one call. Each DIReading
                // carries its own list of tick times and its own series of values.
                iResponse<List<DIReading>> response = _DeviceCommInstance.GetAllMeasureValuePBData(time);
                if (response.IsCorrect)
                {
                    // Any exception while regrouping is swallowed, and the method then returns
                    // null at the end.
                    try
                    {
                        List<ChannelDatasWithTimeTick> result = new List<ChannelDatasWithTimeTick>();

                        List<DIReading> allChannelValue = response.Result;

                        // At least one channel is needed, and every channel must have a tick list.
                        // Otherwise null is returned rather than an empty list.
                        if (allChannelValue.Count > 0 && allChannelValue.All(t => t.DateTimeTicks != null))
                        {

                            // The snapshot count is the shortest channel's tick count, so index i
                            // stays in range for every channel's ticks. With channels of 5 and 3
                            // ticks, only indices 0 to 2 become snapshots.
                            int minCount = allChannelValue.Select(t => t.DateTimeTicks.Count).Min();
                            for (int i = 0; i < minCount; i++)
                            {
                                ChannelDatasWithTimeTick singleTickData = new ChannelDatasWithTimeTick();
                                // Each snapshot's timestamp comes from the first channel's i-th
                                // tick. The other channels' i-th values are taken as belonging to
                                // that same moment.
                                singleTickData.Time = allChannelValue.FirstOrDefault().DateTimeTicks[i].TickTime;
                                foreach (DIReading reading in allChannelValue)
                                {
                                    // Temperature readings use TempValues and TempUnit, and
                                    // transmitter readings use Values and Unit. A reading of any
                                    // other type adds nothing to the snapshot.
                                    if (reading is DITemperatureReading)
                                    {
                                        DITemperatureReading item = reading as DITemperatureReading;
                                        singleTickData.AllChannelData.Add(reading.ChannelName,
                                                                          PhysicalQuantity.CreateRightInstance(
                                                                              item.TempValues[i],
                                                                              Selbera.Domain.Unit.Parse(
                                                                                  (int)item.TempUnit)));
                                    }
                                    else if (reading is DITransmitterReading)
                                    {
                                        DITransmitterReading item = reading as DITransmitterReading;
                                        singleTickData.AllChannelData.Add(reading.ChannelName,
                                                                          PhysicalQuantity.CreateRightInstance(item.Values[i],
                                                                                                               Selbera.Domain.Unit.Parse
                                                                                                                   (
                                                                                                                       (int)
                                                                                                                       item.
                                                                                                                           Unit)));

                                    }
                                }
                                // Snapshots that IsEmpty reports as empty are dropped, so the
                                // result can hold fewer entries than minCount.
                                if (!singleTickData.IsEmpty())
                                    result.Add(singleTickData);
                            }
                            // The list is reversed, so the highest tick index comes first in the
                            // returned list.
                            result.Reverse();
                            return result;
                        }
                        return null;
                    }
                    catch { }
                }
                return null;
            }
        }
        /// <summary>
        /// 设置采样通道
        /// </summary>
        /// <param name="boardProfile"></param>
        /// <param name="isCloseOtherChannel">是否关闭其他已经打开的通道</param>
        /// <returns></returns>
        bool ITempFieldTestDevice.SetChannelProfile(List<DataAcquisitionChannelInfoBase> boardProfile, bool isCloseOtherChannel)
        {
            // The device must be in DAQ mode before channels are configured. If switching fails,
            // no channel config is written and false is returned.
            if (!((ITempFieldTestDevice)this).SetDAQModel())
            {
                return false;
            }
            else
            {
                List<DIFunctionChannelConfig> channelsConfgi = new List<DIFunctionChannelConfig>();

                foreach (DataAcquisitionChannelInfoBase item in boardProfile)
                {
                    // Each profile entry is converted by CreateChannelConfig. Entries for which it
                    // returns null are skipped, so the written config can cover fewer channels
                    // than boardProfile.
                    DIFunctionChannelConfig channelConfig = CreateChannelConfig(item, null, true);
                    if (channelConfig == null)
                        continue;
                    else channelsConfgi.Add(channelConfig);
                }
                //查询设备状态    
                DAQScanState state = _DeviceCommInstance.GetDAQScanState().Result;
                // The return value reflects only the SetChannelConfig response. The stop and
                // restart calls around it do not affect it.
                bool result = true;
                //若已经在扫描，则先停止，设置完通道后再启动扫描
                if (state == DAQScanState.Start)
                {
                    // A running scan is stopped, followed by a 500 ms pause, before the new
                    // channel configs are written. The scan is then restarted so acquisition
                    // carries on with the new channels.
                    _DeviceCommInstance.StopDAQScan();
                    Thread.Sleep(500);
                    result = _DeviceCommInstance.SetChannelConfig(channelsConfgi).IsCorrect;
                    _DeviceCommInstance.StartDAQScan();
                }
                else
                {
                    result = _DeviceCommInstance.SetChannelConfig(channelsConfgi).IsCorrect;
                }
                return result;
            }
        }
        /// <summary>
        /// 判断当前机器是否支持DAQ
        /// </summary>
        /// <returns></returns>
        bool ITempFieldTestDevice.IsSupportDAQScan()
        {
            // Uses the same minimum version list as SetScmmChartState, so DAQ scanning and the
            // chart-state command have the same version requirement.
            return IsMeetMinVersion(this, new List<int>() { 1, 0, 0, 12 });
        }

        /// <summary>
        /// 设置主机的切换
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="board"></param>
        /// <returns></returns>
        bool IPressureSwitchOfSetChannel.SetChannel(int channel, int board)
        {
            // The secondary-box flag is set before the scan command is sent, so it stays set even
            // if the command fails.
            _IsUseSecondaryBox = true;

            // board and channel are narrowed to byte to build the channel number, and its TAUName
            // is what the device receives.
            ChannelNumber measureChannel = new ChannelNumber((byte)board, (byte)channel);
            DIScanInfo scanInfo = new DIScanInfo();
            // Integration time follows the current acquisition rate: Fast uses _100 and Slow uses
            // _4000. Any other rate keeps _1000.
            scanInfo.NPLC = NPLCType._1000;
            DataAcquisitionRate datarate = ((IDataAcquisitionRate)this).PresentDataAcquisitionRate;
            if (datarate == DataAcquisitionRate.Fast)
            {
                scanInfo.NPLC = NPLCType._100;
            }
            else if (datarate == DataAcquisitionRate.Slow)
            {
                scanInfo.NPLC = NPLCType._4000;
            }
            scanInfo.ChannelName = measureChannel.TAUName;
            iResponse response = _DeviceCommInstance.StartScanChannel(scanInfo);
            if (response != null && response.IsCorrect)
            {
                // CurrentChannel changes only when the device accepts the scan command, so after a
                // failure it still names the previous channel.
                CurrentChannel = measureChannel.TAUName;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 本台机器的通道数量
        /// </summary>
        int IPressureSwitchOfChannelCount.ChannelCount
        {
            get
            {
                // Reports a fixed count of 9 without asking the device, even though
                // IsAutoGetChannelCount returns true.
                return 9;
            }
        }

        /// <summary>
        /// 自动获取通道数
        /// </summary>
        bool IPressureSwitchOfChannelCount.IsAutoGetChannelCount
        {
            get
            {
                return true;
            }
        }

        List<DataAcquisitionChannelInfo> IPressureSwitchOfChannelCount.Channels
        {
            get
            {
                // The channel list is built on first read and cached. If GetModuleInfo fails, an
                // empty list is cached, and later reads return it without querying the device
                // again.
                if (_Channels == null)
                {
                    _Channels = new List<DataAcquisitionChannelInfo>();
                    iResponse<List<Selbera.Comm.Data.TAU.DIModuleInfo>> response = _DeviceCommInstance.GetModuleInfo();
                    if (response.IsCorrect)
                    {
                        List<Selbera.Comm.Data.TAU.DIModuleInfo> boards = response.Result;
                        foreach (Selbera.Comm.Data.TAU.DIModuleInfo boardInfo in boards)
                        {
                            DataAcquisitionBoardInfo board = new DataAcquisitionBoardInfo();
                            board.BoardNumber = boardInfo.Index;
                            board.FirewareVersion = boardInfo.HwVersion;
                            board.SoftVersion = boardInfo.SwVersion;
                            board.SerialNumber = boardInfo.SN;
                            // Only modules in the Binary category contribute channels, and they
                            // are tagged as SecondaryBox boards. All other modules are skipped.
                            if (boardInfo.Category == (byte)DICategory.Binary)
                            {
                                board.BoardType = DataAcquisitionBoardType.SecondaryBox;
                                // Channels are numbered from 2 through TotalChannelCount
                                // inclusive, so a count of 9 gives 8 entries, numbered 2 to 9.
                                // Each entry gets current and voltage capabilities and shares the
                                // same board object.
                                for (int i = 2; i <= boardInfo.TotalChannelCount; i++)
                                {
                                    DataAcquisitionChannelInfo chInfo = new DataAcquisitionChannelInfo(i);
                                    chInfo.MeasuringCapabilitys = new List<MeasuringGearBase>();
                                    AddCurrentMeasuringCapabilitys(chInfo);
                                    AddVoltageMeasuringCapabilitys(chInfo);
                                    chInfo.BoardInfo = board;
                                    _Channels.Add(chInfo);
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                }

                return _Channels;
            }
        }

        /// <summary>
        /// 设置开关通道模式
        /// </summary>
        /// <param name="channelConfigs"></param>
        /// <returns></returns>
        public bool SetSwitchMode(List<SwitchConfig> channelConfigs)
        {
            lock (_lock)
            {
                // Both switch flags are cleared before the configs are written. isSwitchInitial is
                // set back to true after the write whether or not the device accepted it.
                isSwitchInitial = false;
                isScanningSwitchChannels = false;
                List<DIFunctionChannelConfig> switChConfigs = new List<DIFunctionChannelConfig>();
                foreach (SwitchConfig channelConfig in channelConfigs)
                {
                    // Builds the device channel name, padding the channel number to two digits.
                    // BoardNum 1 and ChannelNum 5 give "CH1-05".
                    string chName = string.Format("CH{0}-{1:D2}", channelConfig.BoardNum, channelConfig.ChannelNum);
                    // Only Passive, PNP and NPN produce a config. Any other SwitchType adds
                    // nothing, and the remaining channels are still written.
                    switch (channelConfig.SwitchType)
                    {
                        case SwitSubtype.Passive:
                            DIFunctionChannelConfig pasConfig = CreateDIFunctionSecondarySwitchChannelConfig(chName, SwitchMeasuringGear.Passive);
                            switChConfigs.Add(pasConfig);
                            break;
                        case SwitSubtype.PNP:
                            DIFunctionChannelConfig pnConfig = CreateDIFunctionSecondarySwitchChannelConfig(chName, SwitchMeasuringGear.PNP);
                            switChConfigs.Add(pnConfig);
                            break;
                        case SwitSubtype.NPN:
                            DIFunctionChannelConfig npConfig = CreateDIFunctionSecondarySwitchChannelConfig(chName, SwitchMeasuringGear.NPN);
                            switChConfigs.Add(npConfig);
                            break;
                    }
                }
                iResponse result = _DeviceCommInstance.SetChannelConfig(switChConfigs);
                isSwitchInitial = true;
                return result.IsCorrect;
            }
        }
    }
}
