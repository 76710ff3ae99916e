/*
 * Drives one calibrator through the communication object `_DeviceCommInstance`, for measuring,
 * sourcing and switch detection. Private helpers turn domain-model selections into the
 * communication layer's enums or numbers: task-number setting, HART variable, pressure-switch
 * control type, transfer function and UUT type IDs. Each measuring-mode change takes `locker`,
 * sends one change command, and records `_PresentMeasuringGear` only on success. Value reads share
 * one query whose unit is normalised by `UnitConverter`. Range and wire choices come from flags on
 * `ISolutionDeviceInterface.DeviceInfo`, read on each call. Switch reads keep state in
 * `_SwitchValue` between calls.
 */
namespace Cal2.Device.FenvaRex
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Cal2.Device.Base;
    using Cal2.Device.Base.Attributes;
    using Cal2.Device.Base.Multimeters;
    using Cal2.Device.Base.TemperatureMultipexSwitch;
    using Cal2.Device.Interfaces.Base;
    using Cal2.Device.Interfaces.Electrics;
    using Cal2.Device.Interfaces.Pressure;
    using Cal2.Device.Interfaces.Temperatures;
    using Cal2.Device.Interfaces.Extends;
    using Cal2.Device.Interfaces;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DomainModel.Temperatures;
    using Cal2.MetrologyBase;
    using Cal2.Wpf.ModuleBase;
    using Selbera.Comm.Data.Common;
    using Selbera.Comm.Data.DPC;
    using Selbera.Comm.Devices;
    using Selbera.Domain.Thermology;
    using Cal2.DomainModel.CalibratorTask;
    using TransferFunction = Selbera.Comm.Data.DPC.TransferFunction;

    /// <summary>
    /// The class of Telveria 223A series calibrator.不支持量程设置
    /// </summary>
    public partial class FenvaRex : MultimeterBase, IPressureGauge, ISolutionDevice, IDevice, IDisposable, IMultiChannelTemperatureCollector, IGetDataAcquisitionChannelProfile, ISetDataAcquisitionChannelProfile, IReadingMultiChannelData, IInnerColdJunctionCompensator, ISharingDevice, ICurrentCommutation, IAutoMeasuringWire3RTD, IDataAcquisitionRate, IMultimeter, IMultiSource, IMultiZero, I24VPower, IHARTTransmitter, IFieldbusTransmitter, ICalibratorTask, IMultimeterAccuracyInfo, ICalibrationTaskCapability, IPulse, ITemperatureMultiSource
    {
        #region coding to support optional parameter

        /// <summary>
        /// Gets the task no.
        /// </summary>
        /// <param name="uut">The UUT.</param>
        /// <returns>task no.</returns>
        private string GetTaskNo(UUT uut)
        {
            // Starting from the factory number means that if the selected setting's ID matches
            // none of the six known settings, the factory number is still returned.
            string taskNo = uut.FactoryNo;
            // The selected ID is compared with each known setting ID in turn. The first equal ID
            // decides which UUT field becomes the task number, and later branches are not checked.
            int taskNoTypeID = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
            if (taskNoTypeID.Equals(GlobalParam.Instance.FactoryNoSetting.ID))
            {
                taskNo = uut.FactoryNo;
            }
            else if (taskNoTypeID.Equals(GlobalParam.Instance.SampleNoSetting.ID))
            {
                taskNo = uut.SampleNo;
            }
            else if (taskNoTypeID.Equals(GlobalParam.Instance.ConsignationNoSetting.ID))
            {
                taskNo = uut.ConsignationNo;
            }
            else if (taskNoTypeID.Equals(GlobalParam.Instance.DUTNoSetting.ID))
            {
                taskNo = uut.DUTNo;
            }
            else if (taskNoTypeID.Equals(GlobalParam.Instance.ReserveNoOneSetting.ID))
            {
                taskNo = uut.ReserveNoOne;
            }
            else if (taskNoTypeID.Equals(GlobalParam.Instance.ReserveNoTwoSetting.ID))
            {
                taskNo = uut.ReserveNoTwo;
            }

            return taskNo;
        }

        #endregion

        #region public

        /// <summary>
        /// Gets the number of data decimals.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>The number of data decimals</returns>
        public static int GetDataDecimals(string data)
        {
            // Counts digits after the first character that is not a single decimal digit, so a
            // leading point counts as that separator; a leading minus sign is skipped. Examples:
            // "12.345" gives 3, "-1.5" gives 1, "123" gives 0.
            char[] chs = data.ToCharArray();
            // A value of -1 means no separator was found, so the whole string is taken as an
            // integer with zero decimals. An empty string also ends with -1 and returns 0.
            int pointIndex = -1;
            for (int i = 0; i < chs.Length; i++)
            {
                int index = 0;
                // Any character that does not parse as a single digit counts as the separator, not
                // only a point. For example, "1e5" stops at 'e' (index 1) and gives 5 - 1 - 1 = 1.
                if (!int.TryParse(chs[i].ToString(), out index) && !(i == 0 && chs[i] == '-'))
                {
                    pointIndex = i;
                    break;
                }
            }

            if (pointIndex == -1)
            {
                return 0;
            }
            else
            {
                // This counts the characters after the separator. For "12.345" the separator is at
                // index 2 and the length is 6, so 6 - 1 - 2 = 3. For "-1.5" it is at index 2 with
                // length 4, giving 1.
                return data.Length - 1 - pointIndex;
            }
        }

        /// <summary>
        /// Gets the HART transmitter type.
        /// </summary>
        /// <param name="selectedHART">The selected HART.</param>
        /// <returns>The HART transmitter type</returns>
        private HARTProcess GetHARTXmitVType(HART selectedHART)
        {
            // Casting -1 gives a value outside the named HARTProcess members. It is returned for
            // HART.UnKnown and for any ID that matches none of the four known variables.
            HARTProcess xmitType = (HARTProcess)(-1);
            int hartId = selectedHART.ID;
            if (hartId.Equals(HART.PV.ID))
            {
                xmitType = HARTProcess.PV;
            }
            else
            {
                hartId = selectedHART.ID;
                if (hartId.Equals(HART.AO.ID))
                {
                    xmitType = HARTProcess.AO;
                }
                else
                {
                    hartId = selectedHART.ID;
                    if (hartId.Equals(HART.Percent.ID))
                    {
                        xmitType = HARTProcess.Percent;
                    }
                    else
                    {
                        hartId = selectedHART.ID;
                        if (hartId.Equals(HART.LOOP.ID))
                        {
                            xmitType = HARTProcess.LOOP;
                        }
                        else
                        {
                            hartId = selectedHART.ID;
                            if (hartId.Equals(HART.UnKnown.ID))
                            {
                                xmitType = (HARTProcess)(-1);
                            }
                        }
                    }
                }
            }

            return xmitType;
        }
        
        /// <summary>
        /// Gets the HART application number.
        /// </summary>
        /// <param name="selectedHART">The selected HART.</param>
        /// <returns>The HART application number</returns>
        private int GetHartAppNumber(HART selectedHART)
        {
            // This starting number is returned for LOOP, for UnKnown and for any ID that matches
            // nothing. Only PV, AO and Percent select a different number, each a fixed literal
            // passed on unchanged.
            int appNo = 67305472;
            int hartId = selectedHART.ID;
            if (hartId.Equals(HART.PV.ID))
            {
                appNo = 67108864;
            }
            else
            {
                hartId = selectedHART.ID;
                if (hartId.Equals(HART.AO.ID))
                {
                    appNo = 67239936;
                }
                else
                {
                    hartId = selectedHART.ID;
                    if (hartId.Equals(HART.Percent.ID))
                    {
                        appNo = 67174400;
                    }
                    else
                    {
                        hartId = selectedHART.ID;
                        if (hartId.Equals(HART.LOOP.ID))
                        {
                            appNo = 67305472;
                        }
                        else
                        {
                            hartId = selectedHART.ID;
                            if (hartId.Equals(HART.UnKnown.ID))
                            {
                                appNo = 67305472;
                            }
                        }
                    }
                }
            }

            return appNo;
        }

        /// <summary>
        /// Gets the type of the pressure switch action.
        /// </summary>
        /// <param name="controlType">Type of the control.</param>
        /// <returns>The pressure switch action type</returns>
        private Selbera.Comm.Data.DPC.SwitchTripType GetPressureSwitchActionType(PressureSwitchSetPointControlType controlType)
        {
            // SwitchAction is the default. High and any unrecognised control type both give
            // SwitchAction, and only Low changes the result to SwitchReset.
            Selbera.Comm.Data.DPC.SwitchTripType switchTripType = Selbera.Comm.Data.DPC.SwitchTripType.SwitchAction;
            int typeId = controlType.ID;
            if (typeId.Equals(PressureSwitchSetPointControlType.High.ID))
            {
                switchTripType = Selbera.Comm.Data.DPC.SwitchTripType.SwitchAction;
            }
            else
            {
                typeId = controlType.ID;
                if (typeId.Equals(PressureSwitchSetPointControlType.Low.ID))
                {
                    switchTripType = Selbera.Comm.Data.DPC.SwitchTripType.SwitchReset;
                }
            }

            return switchTripType;
        }

        /// <summary>
        /// Gets the type of the transfer function (Such as A1000).
        /// </summary>
        /// <param name="aCalTransferFunction">A cal transfer function.</param>
        /// <returns>TransferFunction Type.</returns>
        private TransferFunction GetTransferFunction(DomainModel.TransferFunction aCalTransferFunction)
        {
            // Linear is the default, so a transfer function whose ID matches none of the three
            // checks is treated as linear.
            TransferFunction transferFunction = TransferFunction.Linear;
            int typeId = aCalTransferFunction.ID;
            if (typeId.Equals(DomainModel.TransferFunction.Square.ID))
            {
                transferFunction = TransferFunction.Square;
            }
            else
            {
                typeId = aCalTransferFunction.ID;
                if (typeId.Equals(DomainModel.TransferFunction.Linear.ID))
                {
                    transferFunction = TransferFunction.Linear;
                }
                else
                {
                    typeId = aCalTransferFunction.ID;
                    if (typeId.Equals(DomainModel.TransferFunction.Unknow.ID))
                    {
                        // An Unknow transfer function becomes the out-of-range value -1 rather
                        // than a named member. Callers must not assume the result is always Square
                        // or Linear.
                        transferFunction = (TransferFunction)(-1);
                    }
                }
            }

            return transferFunction;
        }

        /// <summary>
        /// Gets the data bits and decimals.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="unitName">Name of the unit.</param>
        /// <param name="databits">The databits.</param>
        /// <param name="decimals">The decimals.</param>
        /// <returns>if Gets the suc</returns>
        public static bool GetDataBitsAndDecimals(ItemStruct[] items, string unitName, out int databits, out int decimals)
        {
            // These defaults are written before the search, so a false return still leaves the out
            // parameters at 6 data bits and 4 decimals. An empty array returns false with these
            // values.
            databits = 6;
            decimals = 4;
            foreach (ItemStruct item in items)
            {
                // A null or empty unitName skips the filter, so the first item wins. Otherwise the
                // first item whose RangeUnit equals unitName exactly wins, case included. With
                // items "mV" then "V" and unitName "V", the second item is used.
                if (!string.IsNullOrEmpty(unitName) && item.RangeUnit != unitName)
                {
                    continue;
                }
                databits = item.DataBits;
                decimals = item.Decimals;
                return true;
            }

            return false;
        }

        #endregion

        #region IMultimeterAccuracyInfo 成员

        /// <summary>
        /// Returns three fixed range lines in the order millivolt, resistance, voltage. The last is
        /// added with Append, not AppendLine, so the text has no trailing newline.
        /// </summary>
        string IMultimeterAccuracyInfo.GetRangeInfo()
        {
            System.Text.StringBuilder resultStr = new System.Text.StringBuilder();

            resultStr.AppendLine("(-75~75)mV");
            resultStr.AppendLine("(0~400)Ω");
            resultStr.Append("(-30~30)V");

            return resultStr.ToString();
        }

        /// <summary>
        /// The accuracy lines follow the same order as GetRangeInfo, so line n here describes range
        /// line n there; adding a range means adding a line to both.
        /// </summary>
        string IMultimeterAccuracyInfo.GetAccuracyInfo()
        {
            System.Text.StringBuilder resultStr = new System.Text.StringBuilder();

            resultStr.AppendLine("±(0.01%RD+3.8µV)");
            resultStr.AppendLine("±(0.02%RD+0.02Ω)");
            resultStr.Append("±(0.02%RD+2mV)");

            return resultStr.ToString();
        }

        #endregion

        #region ITemperatureMultiSource 成员
        /// <summary>
        /// A thermocouple output needs two commands, a mode change and then the value. An RTD
        /// output is set by one combined call. Any other sensor type returns false without
        /// contacting the device.
        /// </summary>
        bool ITemperatureMultiSource.SetSourceOutput(UUTType sensorType, Cal2.MetrologyBase.Temperatures.Temperature temperature, TemperatureSourceCJCMode cjcMode, double fixValue)
        {
            if (SubUUTTypeConstant.IsTc(sensorType.UUTTypeID))
            {
                // Only Auto maps to automatic compensation. Every other mode becomes Fix, and
                // fixValue is passed with it as the compensation value.
                CoolEndCompensate coolEndCompensate = cjcMode == TemperatureSourceCJCMode.Auto ? CoolEndCompensate.Auto : CoolEndCompensate.Fix;
                TCSensorTypes tcSensorType = Get31xTCSensorType(sensorType.UUTTypeID);
                // If the mode change fails, the method returns before any value is sent, so the
                // device is not given a value for a mode it did not enter.
                if (!_DeviceCommInstance.ChangeToSource_TC(tcSensorType, temperature.ToXmasValue().Unit, coolEndCompensate, fixValue).IsCorrect)
                {
                    return false;
                }

                // A 100 ms pause separates the thermocouple mode change from the value command.
                // The unit was already given in the mode change, so only the number is sent next.
                System.Threading.Thread.Sleep(100);
                return _DeviceCommInstance.SetSourceValue(temperature.Value).IsCorrect;
            }
            else 
            if(SubUUTTypeConstant.IsRTD(sensorType.UUTTypeID)) 
            {
                RTDSensorTypes rtdSensorType = Get31xRTDSensorType(sensorType.UUTTypeID);
                // For RTDs the temperature's unit and value travel in the same command as the
                // sensor type, so no separate SetSourceValue or pause follows.
                return _DeviceCommInstance.ChangeToSource_RTD(rtdSensorType, temperature.ToXmasValue()).IsCorrect;  
            }
            else
            {
                return false;
            }
        }

        TemperatureSourceOutputInfo ITemperatureMultiSource.GetTemperatureSourceOutputInfo()
        {
            // Both the value and the item queries are always sent, even if the first fails. The
            // result is built only when both report correct.
            iResponse<FullSourceValueInfo> sourceValueResponse = _DeviceCommInstance.GetFullSourceValue();
            iResponse<FullSourceItemInfo> sourceItemResponse = _DeviceCommInstance.GetFullSourceItem();
            TemperatureSourceOutputInfo response = new TemperatureSourceOutputInfo();
            if (sourceValueResponse.IsCorrect && sourceItemResponse.IsCorrect)
            {
                // The units are passed to CreateRightInstance as the device reports them. If the
                // created quantity is not a Temperature, the `as` cast leaves Temperature null.
                response.Temperature = PhysicalQuantity.CreateRightInstance(sourceValueResponse.Result.TemperatureValue, sourceValueResponse.Result.TemperatureUnit) as Cal2.MetrologyBase.Temperatures.Temperature;
                response.Electric = PhysicalQuantity.CreateRightInstance(sourceValueResponse.Result.ElectricValue, sourceValueResponse.Result.ElectricUnit);
                // If Item is neither Read nor Source, the temperature and electric fields are
                // still filled. The CJC and item fields keep the TemperatureSourceOutputInfo
                // defaults.
                if (sourceItemResponse.Result.Item == SourceItem.Read)
                {
                    response.CJCMode = sourceItemResponse.Result.CJCMode;
                    response.CJCTemperatureValue = sourceItemResponse.Result.CJCValue;
                    response.SourceItem = TemperatureSourceItem.Read;
                    response.SourceItemSubType = sourceItemResponse.Result.SubType;
                }
                else if (sourceItemResponse.Result.Item == SourceItem.Source)
                {
                    // In Source mode no cold-junction data applies, so the mode is an empty string
                    // and the value is NaN instead of stale device numbers.
                    response.CJCMode = string.Empty;
                    response.CJCTemperatureValue = double.NaN;
                    response.SourceItem = TemperatureSourceItem.Source;
                    response.SourceItemSubType = sourceItemResponse.Result.SubType;
                }

                return response;
            }

            return null;
        }

        #endregion

        /// <summary>
        /// 供电模式，外供还是内供。
        /// </summary>
        /// <returns>返回PowerSupplyMode类型的bool值，外供(false)，内供(true)</returns>
        private PowerSupplyMode GetPowerSupplyMode()
        {
            // The flag is read from DeviceInfo on every call, so a changed setting takes effect on
            // the next command without caching.
            if (ISolutionDeviceInterface.DeviceInfo.IsInnerPowerSupply)
            {
                return PowerSupplyMode.Inner;
            }
            else
            {
                return PowerSupplyMode.Fridge;
            }
        }

        /// <summary>
        /// 电阻测量量程，4K量程（4000欧姆量程）还是否（400欧姆量程）？
        /// </summary>
        /// <returns>返回OhmRanges类型的bool值, 是4k量程吗(true)，非4k量程(flase)</returns>
        private OhmRanges GetOhmMeasureRanges()
        {
            // This measuring-range flag is separate from Is4000ohmSourceRanges, so measuring and
            // sourcing can use different resistance ranges.
            if (ISolutionDeviceInterface.DeviceInfo.Is4000ohmMeasureRanges)
            {
                return OhmRanges.Kilo;
            }
            else
            {
                return OhmRanges.Eco;
            }
        }

        /// <summary>
        /// 测量接线方式，2？3？4线
        /// </summary>
        /// <returns>返回OhmWires类型的值</returns>
        private OhmWires GetOhmMeasureWires()
        {
            // DeviceInfo stores the wire count as a plain number. Any count other than 2, 3 or 4,
            // including 0, falls back to two-wire.
            switch (ISolutionDeviceInterface.DeviceInfo.OhmMeasureWires)
            {
                case 2:
                    return OhmWires.TwoWire;
                case 3:
                    return OhmWires.ThreeWire;
                case 4:
                    return OhmWires.FourWire;
                default:
                    return OhmWires.TwoWire;
            }
        }

        /// <summary>
        /// 电阻发送，4K量程（4000欧姆量程）还是否（400欧姆量程）？
        /// </summary>
        /// <returns>返回OhmRanges类型的bool值, 是4k量程吗(true)，非4k量程(flase)</returns>
        private OhmRanges GetOhmSourceRanges()
        {
            if (ISolutionDeviceInterface.DeviceInfo.Is4000ohmSourceRanges)
            {
                return OhmRanges.Kilo;
            }
            else
            {
                return OhmRanges.Eco;
            }
        }

        /// <summary>
        /// 变换源类型
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        private bool ChangeSourceType(string unit)
        {
            SourceType sourceType = SourceType.Unknown;
            // The unit is upper-cased so matching ignores case. Any unit containing "HZ", such as
            // "kHz" (giving "KHZ"), is collapsed to "HZ" and selects frequency.
            string searchSourceUnit = unit.ToUpper();
            if (searchSourceUnit.Contains("HZ"))
            {
                searchSourceUnit = "HZ";
            }

            switch (searchSourceUnit)
            {
                case "HZ":
                case "CPM":
                case "CPH":
                    sourceType = SourceType.Frequency;
                    break;
                case "MA":
                    sourceType = SourceType.MilliAmpere;
                    break;
                case "MV":
                    sourceType = SourceType.MillVolt;
                    break;
                case "PULSE":
                    sourceType = SourceType.Pluse;
                    break;
                case "OHM":
                    sourceType = SourceType.Resistance;
                    break;
                case "V":
                    sourceType = SourceType.Voltage;
                    break;
                default:
                    // An unrecognised unit returns false before the current source type is
                    // checked, so the device is left as it was.
                    return false;
            }

            // SetSourceType is sent only when the type differs from CurrentSourceType. Repeated
            // calls with the same unit cost no device command and return true.
            if (((IMultiSource)this).CurrentSourceType != sourceType)
            {
                return ((IMultiSource)this).SetSourceType(sourceType);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 处理数据过滤
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        private double GetMeasureValueWithDataFilter(DataAcquisitionChannelInfoBase channel, List<double> values)
        {
            // A null or empty sample list gives NaN rather than throwing, so callers must check
            // for NaN.
            if (values == null || values.Count == 0)
            {
                return double.NaN;
            }
            else
                if (channel.DataFilterMethod == DataCollectorFilteringMethod.None)
                {
                    // With no filtering method the result is the plain arithmetic mean of all
                    // samples. For example, 1.0, 2.0 and 3.0 give 2.0.
                    return values.Average();
                }
                else
                {
                    // The filter is built from the channel's Times, method and LeaveOutExtremums
                    // settings. All samples are added at once before the single result is read.
                    DataFilter datafilter = new DataFilter((int)channel.Times, channel.DataFilterMethod, channel.LeaveOutExtremums);
                    datafilter.AddRange(values.ToArray());
                    return datafilter.GetValue();
                }

        }

        /// <summary>
        /// 获取测量的指定适
        /// </summary>
        /// <returns></returns>
        private PhysicalQuantity GetMeasureValueInner()
        {
            // The query takes no function argument, so the value reflects whichever function the
            // device is currently in. A ChangeToMeasure_* call must come first, and locker keeps
            // the two from interleaving with other commands.
            lock (this.locker)
            {
                iResponse<ValueAndUnit> response = this._DeviceCommInstance.GetMeasureValue();
                if (response.IsCorrect)
                {
                    // The reported unit passes through UnitConverter, so device codes such as "C"
                    // or "MV" become the display units PhysicalQuantity expects.
                    return PhysicalQuantity.CreateRightInstance(response.Result.Value, UnitConverter(response.Result.Unit));
                }

                // A failed query returns PhysicalQuantity.Empty, not null, so callers compare
                // against Empty.
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// 变换设备通道
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="wireType"></param>
        private bool ChangeToMeasure_RTD(DataAcquisitionChannelInfoBase channel, OhmWires wireType)
        {
            lock (this.locker)
            {
                iResponse response = new iResponse<bool>();
                // 400 is kept when the channel's instrument is none of the four recognised types,
                // so such channels use the ohm range.
                double resistance = 400;
                //查看通道仪表类型，匹配电阻类型
                if (channel.Instrument is TemperatureSensorInfo)
                    resistance = (channel.Instrument as TemperatureSensorInfo).GetRTDSensorMaxEValue();
                else if (channel.Instrument is RTDInfo)
                    resistance = (channel.Instrument as RTDInfo).GetSensorMaxEValue();
                else if (channel.Instrument is SPRTInfo)
                    resistance = (channel.Instrument as SPRTInfo).GetSensorMaxEValue();
                else if (channel.Instrument is ThermistorThermometerInfo)
                    resistance = (channel.DUTResistanceUpperValue);//默认没有标准热敏电阻，取用户自己电阻

                // A maximum of exactly 400 still selects the ohm range, while 400.1 or more
                // selects the kilo-ohm range. The wire type is passed through unchanged either
                // way.
                if (resistance <= 400)
                {
                    response = this._DeviceCommInstance.ChangeToMeasure_OHM(wireType);
                }
                else
                {
                    response = this._DeviceCommInstance.ChangeToMeasure_kOHM(wireType);
                }
                if (response.IsCorrect)
                {
                    // The gear is recorded only after the device accepts the command, so
                    // _PresentMeasuringGear never claims a mode the device refused.
                    this._PresentMeasuringGear = channel.Gear;
                    return true;
                }

                return false;
            }

        }


        /// <summary>
        /// 变换设备通道
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        private bool ChangeToMeasure_TC(DataAcquisitionChannelInfoBase channel)
        {
            lock (this.locker)
            {
                iResponse response = new iResponse<bool>();

                TCSensorTypes tcType;
                // InstrumentInfo3 is parsed case-insensitively as a TCSensorTypes name;
                // Enum.TryParse also accepts numeric strings. Null or unparseable text falls back
                // to type K.
                if (!Enum.TryParse(channel.InstrumentInfo3, true, out tcType))
                    tcType = TCSensorTypes.TypeK;

                // Only Internal maps to automatic compensation. Any other CJCType uses Fix with
                // the channel's CJCFixedValue.
                CoolEndCompensate coolEndType = channel.CJCType == Selbera.Comm.Data.Common.CJCType.Internal ? CoolEndCompensate.Auto : CoolEndCompensate.Fix;
                // The thermocouple reading unit is always degrees Celsius here, whatever unit the
                // channel displays.
                Selbera.Domain.Unit unit = Selbera.Domain.Unit.Parse("°C");
                response = this._DeviceCommInstance.ChangeToMeasure_TC(tcType, unit, coolEndType, channel.CJCFixedValue);


                if (response.IsCorrect)
                {
                    this._PresentMeasuringGear = channel.Gear;
                    return true;
                }

                return false;
            }
        }

        #region MultimeterBase 成员

        /// <summary>
        /// 变换设备测量电压档位
        /// </summary>
        /// <param name="gear">电压档的档位</param>
        /// <returns>成功返回true, 不成功返回false</returns>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            lock (this.locker)
            {
                iResponse response = new iResponse<bool>();
                // Only the U100mV gear selects the millivolt function. Every other gear object,
                // including one that is not a voltage gear, selects the volt function.
                if (gear == VoltageMeasuringGear.U100mV)
                    response = this._DeviceCommInstance.ChangeToMeasure_mV();
                else
                    response = this._DeviceCommInstance.ChangeToMeasure_V();
                if (response.IsCorrect)
                {
                    this._PresentMeasuringGear = gear;
                    return true;
                }

                return false;
            }

        }

        /// <summary>
        /// 变换设备测量开关档位
        /// </summary>
        /// <param name="gear">开关档的档位</param>
        /// <returns>成功返回true, 不成功返回false</returns>
        protected override bool ChangeToMeasure_Switch(MeasuringGearBase gear)
        {
            lock (this.locker)
            {
                iResponse response = new iResponse<bool>();

                // A gear of the wrong type returns false before any command is sent, so
                // _PresentMeasuringGear is unchanged.
                if (gear is Base.Multimeters.SwitchMeasuringGear)
                    response = this._DeviceCommInstance.ChangeToMeasure_Switch();
                else
                    return false;
                if (response.IsCorrect)
                {
                    this._PresentMeasuringGear = gear;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 获取开关档的测量值
        /// </summary>
        /// <returns>开关档的测量值</returns>
        protected override Cal2.MetrologyBase.Electricity.SwitchValue GetMeasureValue_Switch()
        {
            lock (this.locker)
            {
                // Switch reading tracks the last two distinct states in `_SwitchValue`, which
                // persists across calls. The same object is returned each time, so a caller
                // holding it sees later updates.
                iResponse<OpenCloseState> response = this._DeviceCommInstance.GetMeasureValue_Switch();
                if (response.IsCorrect)
                {
                    if (this._SwitchValue == null)
                        this._SwitchValue = new Cal2.MetrologyBase.Electricity.SwitchValue();
                    // An Unknown state returns null without touching the stored history, so one
                    // bad read does not shift the recorded states.
                    if (response.Result == OpenCloseState.Unknown)
                        return null;
                    // Close maps to On, and every other known state maps to Off.
                    Cal2.MetrologyBase.Electricity.SwitchStatus newStatus = response.Result == OpenCloseState.Close ? Cal2.MetrologyBase.Electricity.SwitchStatus.On : Cal2.MetrologyBase.Electricity.SwitchStatus.Off;
                    // While Status2 is still Unknown, the first known reading fills both slots and
                    // clears both action pressures. For example, first reading Off gives Status1 =
                    // Status2 = Off.
                    if (this._SwitchValue.Status2 == Cal2.MetrologyBase.Electricity.SwitchStatus.Unknown)
                    {
                        this._SwitchValue.Status1 = this._SwitchValue.Status2 = newStatus;
                        this._SwitchValue.ActionPressure1 = this._SwitchValue.ActionPressure2 = Cal2.MetrologyBase.Pressure.Empty;
                    }
                    else if (newStatus != this._SwitchValue.Status2)
                    {
                        this._SwitchValue.Status1 = this._SwitchValue.Status2;
                        this._SwitchValue.ActionPressure1 = this._SwitchValue.ActionPressure2;
                        this._SwitchValue.Status2 = newStatus;
                        this._SwitchValue.ActionPressure2 = Cal2.MetrologyBase.Pressure.Empty;
                    }
                    // CurrentStatus is updated on every known reading, even when the history does
                    // not shift.
                    this._SwitchValue.CurrentStatus = newStatus;
                    return this._SwitchValue;
                }

                return null;
            }
        }

        /// <summary>
        /// 获取电压档的测量值
        /// </summary>
        /// <returns>电压档值</returns>
        protected override PhysicalQuantity GetMeasureValue_V()
        {
            // All measure-value overrides share GetMeasureValueInner, so the returned quantity is
            // whatever the device's active function produces.
            return this.GetMeasureValueInner();
        }

        /// <summary>
        /// 变换设备测量电阻档位
        /// </summary>
        /// <param name="gear">电阻档的档位</param>
        /// <param name="wireType">The wire type.</param>
        /// <returns>成功返回true, 不成功返回false</returns>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            lock (this.locker)
            {
                iResponse response = new iResponse<bool>();
                // The range comes from DeviceInfo's 4000-ohm flag and the wire count from
                // DeviceInfo's wire setting. The gear is stored only after the device accepts the
                // change.
                if (this.GetOhmMeasureRanges() == OhmRanges.Kilo)
                    response = this._DeviceCommInstance.ChangeToMeasure_kOHM(this.GetOhmMeasureWires());
                else
                    response = this._DeviceCommInstance.ChangeToMeasure_OHM(this.GetOhmMeasureWires());
                if (response.IsCorrect)
                {
                    this._PresentMeasuringGear = gear;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 获取电阻档的测量值
        /// </summary>
        /// <returns>电阻档值</returns>
        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            return this.GetMeasureValueInner();
        }

        /// <summary>
        /// 变换设备测量电流档位
        /// </summary>
        /// <param name="gear">电流档的档位</param>
        /// <returns>成功返回true, 不成功返回false</returns>
        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            lock (this.locker)
            {
                iResponse response = new iResponse<bool>();

                // A gear that is not a current gear returns false without a command. A current
                // gear always selects the milliampere function.
                if (gear is Base.Multimeters.CurrentMeasuringGear)
                    response = this._DeviceCommInstance.ChangeToMeasure_mA();
                else
                    return false;
                if (response.IsCorrect)
                {
                    this._PresentMeasuringGear = gear;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 获取电流档值
        /// </summary>
        /// <returns>电流档值</returns>
        protected override PhysicalQuantity GetMeasureValue_A()
        {
            return this.GetMeasureValueInner();
        }

        /// <summary>
        /// 变换设备测量频率档位
        /// </summary>
        /// <param name="gear">频率档的档位</param>
        /// <returns>成功返回true, 不成功返回false</returns>
        protected override bool ChangeToMeasure_Frequency(MeasuringGearBase gear)
        {
            lock (this.locker)
            {
                iResponse response = new iResponse<bool>();

                // Only a frequency gear passes. The device is switched to its Hz function, and the
                // chosen unit is not sent here.
                if (gear is Base.Multimeters.FrequencyMeasuringGear)
                    response = this._DeviceCommInstance.ChangeToMeasure_Hz();
                else
                    return false;
                if (response.IsCorrect)
                {
                    this._PresentMeasuringGear = gear;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 获取频率档的测量值
        /// </summary>
        /// <returns>频率档值</returns>
        protected override PhysicalQuantity GetMeasureValue_Frequency()
        {
            return this.GetMeasureValueInner();
        }

        /// <summary>
        /// 变换设备测量脉冲档位
        /// </summary>
        /// <param name="gear">脉冲档的档位</param>
        /// <returns>成功返回true, 不成功返回false</returns>
        protected override bool ChangeToMeasure_Pluse(MeasuringGearBase gear)
        {
            lock (this.locker)
            {
                iResponse response = new iResponse<bool>();

                // Only a pulse gear passes. On device refusal, false is returned and the present
                // gear is kept.
                if (gear is Base.Multimeters.PluseMeasuringGear)
                    response = this._DeviceCommInstance.ChangeToMeasure_Pulse();
                else
                    return false;
                if (response.IsCorrect)
                {
                    this._PresentMeasuringGear = gear;
                    return true;
                }


                return false;
            }
        }

        /// <summary>
        /// 获取脉冲档的测量值
        /// </summary>
        /// <returns>脉冲档值</returns>
        protected override PhysicalQuantity GetMeasureValue_Pluse()
        {
            return this.GetMeasureValueInner();
        }

        /// <summary>
        /// Gets the 31X TC sensor type.
        /// </summary>
        /// <param name="uutTypeId">The uut type id.</param>
        /// <returns></returns>
        private TCSensorTypes Get31xTCSensorType(int uutTypeId)
        {
            // UUT type IDs not listed here fall back to type K; for example, 20010001 maps to type
            // J and an unlisted ID gives type K. The same fallback applies when the temperature
            // source calls this.
            TCSensorTypes tcSensorType = TCSensorTypes.TypeK;
            switch (uutTypeId)
            {
                case 20000001: tcSensorType = TCSensorTypes.TypeK; break;
                case 20000002: tcSensorType = TCSensorTypes.TypeB; break;
                case 20000003: tcSensorType = TCSensorTypes.TypeE; break;
                case 20010001: tcSensorType = TCSensorTypes.TypeJ; break;
                case 20010002: tcSensorType = TCSensorTypes.TypeN; break;
                case 20010003: tcSensorType = TCSensorTypes.TypeR; break;
                case 20010004: tcSensorType = TCSensorTypes.TypeS; break;
                case 20010005: tcSensorType = TCSensorTypes.TypeT; break;
                case 20011002: tcSensorType = TCSensorTypes.TypeU; break;
                case 20011003: tcSensorType = TCSensorTypes.TypeXK2; break;
                case 20011004: tcSensorType = TCSensorTypes.TypeC; break;
                case 20011005: tcSensorType = TCSensorTypes.TypeL; break;
                case 20011007: tcSensorType = TCSensorTypes.mv; break;
            }

            return tcSensorType;
        }

        /// <summary>
        /// Gets the 31X RT D sensor type.
        /// </summary>
        /// <param name="uutTypeId">The uut type id.</param>
        /// <returns></returns>
        private RTDSensorTypes Get31xRTDSensorType(int uutTypeId)
        {
            // Unlisted UUT type IDs fall back to PT100, so an unknown RTD ID is sourced as that
            // sensor type instead of failing.
            RTDSensorTypes rtdSensorType = RTDSensorTypes.PT100;
            switch (uutTypeId)
            {
                case 20020000: rtdSensorType = RTDSensorTypes.PT100; break;
                case 20020030: rtdSensorType = RTDSensorTypes.PT385_200; break;
                case 20020040: rtdSensorType = RTDSensorTypes.PT385_500; break;
                case 20021010: rtdSensorType = RTDSensorTypes.Pt25; break;
                case 20021030: rtdSensorType = RTDSensorTypes.Pt1000; break;
                case 20021060: rtdSensorType = RTDSensorTypes.JPT100; break;
                case 20021070: rtdSensorType = RTDSensorTypes.BA1; break;
                case 20022020: rtdSensorType = RTDSensorTypes.Cu50; break;
                case 20022010: rtdSensorType = RTDSensorTypes.Cu100; break;
                case 20022030: rtdSensorType = RTDSensorTypes.Ni100; break;
                case 20023020: rtdSensorType = RTDSensorTypes.Ni120; break;
                case 20023030: rtdSensorType = RTDSensorTypes.Pt100_BA2; break;
                case 20023040: rtdSensorType = RTDSensorTypes.Ni1000; break;
            }

            return rtdSensorType;
        }

        #endregion

        /// <summary>
        /// Units the converter.
        /// </summary>
        /// <param name="oldUnit">The old unit.</param>
        /// <returns></returns>
        public static string UnitConverter(string oldUnit)
        {
            // Matching ignores case, so "c" and "C" both give the Celsius display text. Unmatched
            // units, such as "V" or "Hz", are returned with their original casing.
            switch (oldUnit.ToUpper())
            {
                case "C":
                    return TemperatureUnit.C.Display;
                case "F":
                    return TemperatureUnit.F.Display;
                case "K":
                    return TemperatureUnit.K.Display;
                // Millivolt and milliampere are re-cased, so "MV" or "mv" becomes "mV" and "MA"
                // becomes "mA".
                case "MV":
                    return "mV";
                case "MA":
                    return "mA";
                default:
                    return oldUnit;
            }
        }

        /// <summary>
        /// read FullSourceItem  info
        /// </summary>
        /// <returns>FullSourceItem info</returns>
        public FullSourceItemInfo GetFullSourceItemInfo()
        {
            // The query runs under locker. A failed response or a null result gives null, so
            // callers must check before using the item info.
            lock (this.locker)
            {
                iResponse<FullSourceItemInfo> response = _DeviceCommInstance.GetFullSourceItem();
                if (response.IsCorrect && response.Result != null)
                {
                    // OutputUnit is replaced in place on the response object before it is
                    // returned, so callers see the display form, such as "mV", rather than the
                    // device code.
                    response.Result.OutputUnit = UnitConverter(response.Result.OutputUnit);
                    return response.Result;
                }

                return null;
            }
        }

        /// <summary>
        /// read FullSourceValue info
        /// </summary>
        /// <returns>FullSourceValue info</returns>
        public FullSourceValueInfo GetFullSourceValueInfo()
        {
            lock (this.locker)
            {
                // Runs under locker like GetFullSourceItemInfo and returns null on a failed or
                // empty response.
                iResponse<FullSourceValueInfo> response = _DeviceCommInstance.GetFullSourceValue();
                if (response.IsCorrect && response.Result != null)
                {
                    // Only TemperatureUnit is normalised here. ElectricUnit is returned as the
                    // device reported it.
                    response.Result.TemperatureUnit = FenvaRex.UnitConverter(response.Result.TemperatureUnit);
                    return response.Result;
                }

                return null;
            }
        }
    }
}
