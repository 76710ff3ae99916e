/*
 * Chooses multimeter measuring ranges for temperature channels and reads values either from a
 * multichannel temperature collector or from a multimeter behind a multiplex switch. The range
 * comes from a sensor's graduation type ID or from a reference lab device's technical indicator.
 * SetReferenceMeasuringGear applies a range only when it differs from the one recorded on the
 * multimeter's shared-device entry, and closes the multiplexer channels first. Readings go through
 * GetCurrentMeasuringValue, which sets the range and the channel, then calls
 * GetMultimeterMeasuringValue, which can average several samples and reverse the current when a
 * reading is negative. ReadExternalCJCTemperature uses this path to turn a cold-junction
 * resistance into CoolendTemperature, or takes a fixed configured value instead.
 */
using System;
using Cal2.DataAccess.Config;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.SpaceModel;
using Cal2.Util;
using Cal2.Device.Interfaces.Environment;
using Cal2.Wpf.Modules.TestProgramBase;
using Selbera.Domain.Electricity;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using System.Threading;
using Selbera.Domain;
using Cal2;
using Resistance = Cal2.MetrologyBase.Electricity.Resistance;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {












        /// <summary>
        /// Applies the range for a reference device to the working multimeter. When
        /// IsCurrMeasuringGearChanged reports no change, it returns true without touching the
        /// instrument. Otherwise it returns the multimeter's own result for SetMeasureGear.
        /// </summary>
        public bool SetReferenceMeasuringGear(LabDevice labDevice)
        {
            bool isSuccessed = false;
            RTDWireType wireType;
            // GetReferenceMeasuringGear also yields the wire type that is sent to the multimeter
            // with the gear. An unrecognised indicator gives a null gear and the wire type Unknow.
            MeasuringGearBase gear = GetReferenceMeasuringGear(labDevice, out wireType);

            // The check can also send a positive-current command to the multiplex switch before
            // the gear is set, so calling it has a side effect even when the answer is true.
            if (!IsCurrMeasuringGearChanged(gear))
            {
                return true;
            }

            // Every multiplexer channel is closed before the range change, and there is a 100 ms
            // pause on each side of the SetMeasureGear call.
            MultiplexCloseAllChannels();
            Thread.Sleep(100);
            isSuccessed = (WorkingMultimeter.CommInstance as IMultimeter).SetMeasureGear(gear, wireType);
            if (isSuccessed)
            {
                // The gear on the shared-device entry is recorded only after the multimeter
                // accepts it. A failed set keeps the old value, so the next call tries again. If
                // the multimeter has no shared entry, nothing is recorded and every later call
                // counts as a change.
                SharingDevice sharingDevice = SharingDeviceManager.Instance.FindSharingDevice(WorkingMultimeter);
                if (sharingDevice != null)
                {
                    sharingDevice.CurrMeasuringGear = gear;
                }
            }
            Thread.Sleep(100);
            return isSuccessed;

        }

        /// <summary>
        /// Returns false only when the multimeter has a shared-device entry whose recorded gear is
        /// == the requested one. Without an entry it always returns true.
        /// </summary>
        private bool IsCurrMeasuringGearChanged(MeasuringGearBase measuringGear)
        {
            SharingDevice sharingDevice = SharingDeviceManager.Instance.FindSharingDevice(WorkingMultimeter);
            if (sharingDevice != null)
            {
                if (sharingDevice.CurrMeasuringGear == measuringGear)
                {
                    return false;
                }

                //超大量程电流
                ICurrentCommutation currentCommSwitch = WorkingMultiplexChannelSwitch?.CommInstance as ICurrentCommutation;
                // If the switch can reverse current for this multimeter, current goes back to
                // positive when there is no recorded gear yet or when the gear class changes by
                // type name. For example, ResistanceMeasuringGear to VoltageMeasuringGear resets
                // it, but R100ohm to R1Kohm does not.
                if (currentCommSwitch != null && currentCommSwitch.IsSupportCurrentCommutationCommand
                   && currentCommSwitch.IsCompatibleWithSpecifiedMultimeter(WorkingMultimeter.CommInstance))
                {

                    //首个量程使用电流0
                    if (sharingDevice.CurrMeasuringGear == null
                        || sharingDevice.CurrMeasuringGear.GetType().Name != measuringGear.GetType().Name)
                    {
                        (WorkingMultiplexChannelSwitch.CommInstance as ICurrentCommutation).CurrentCommunicate(DirectionOfCurrent.Positive);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 获取当前通道测量值
        /// </summary>
        /// <returns></returns>
        public virtual MetrologyBase.PhysicalQuantity GetMultimeterMeasuringValue()
        {
            // The Empty start value is what a filtered read returns after too many failures. On
            // that early return MultimeterCurrentValue is not updated.
            MetrologyBase.PhysicalQuantity measurement = MetrologyBase.PhysicalQuantity.Empty;

            //获取积分时间
            int delay = 0;
            // Each read waits for the multimeter's reported integration time. A multimeter without
            // IDataAcquisitionRate gets a delay of 0, so the reads run back to back.
            IDataAcquisitionRate delayAbility = WorkingMultimeter.CommInstance as IDataAcquisitionRate;
            if (delayAbility != null)
            {
                delay = delayAbility.GetIntegrationTimeMilliseconds();
            }

            //启用软件滤波
            if (CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.EnableSoftFilter)
            {
                // failCount covers the whole loop and is never reset. Suppose the reads come back
                // good, empty, good, empty, empty, and the filter is still not full. Then the
                // fifth read returns Empty even though valid samples came in between.
                int failCount = 0;
                MetrologyBase.DataFilter filter = new MetrologyBase.DataFilter(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.DataCollectTimes
                    , CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.FilteringMethod
                    , CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.LeaveOutExtremums);

                // Null or empty readings are skipped and not added, so the loop only ends once the
                // filter holds enough valid values or the third failure occurs.
                while (!filter.IsFull)
                {
                    Thread.Sleep(delay);
                    measurement = (WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue();
                    if (measurement == null || measurement.IsEmpty())
                    {
                        ++failCount;
                        if (failCount >= 3)
                        {
                            return MetrologyBase.PhysicalQuantity.Empty;
                        }
                        continue;
                    }
                    filter.Add(measurement.Value);
                }
                // The filtered number takes the unit of the last reading. That reading was the one
                // just added before IsFull turned true, so it is always a valid sample.
                measurement = MetrologyBase.PhysicalQuantity.CreateRightInstance(filter.GetValue(),measurement.Unit);
            }//未启用
            else
            {
                // Without filtering, one read is taken after the integration delay and returned as
                // it is, even when it is null or empty.
                Thread.Sleep(delay);
                measurement = (WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue();
            }
            // The displayed value is updated on the single-read path and after a full filter. Only
            // the failure return skips it.
            MultimeterCurrentValue = measurement;
            return measurement;
        }

        /// <summary>
        /// Adds current reversal to the plain read. Reversal happens when checkPositive is set, the
        /// switch supports commutation for this multimeter, and DelayOfReversingCurrent is
        /// non-zero. In that case a negative reading switches to negative current, waits that many
        /// milliseconds and reads again. The second reading is returned whatever its sign. If the
        /// command fails, the first negative reading is kept.
        /// </summary>
        public virtual MetrologyBase.PhysicalQuantity GetMultimeterMeasuringValue(bool checkPositive)
        {
            ICurrentCommutation currentSwitch = WorkingMultiplexChannelSwitch?.CommInstance as ICurrentCommutation;
            bool isCommuter = false;
            if (currentSwitch != null)
            {
                isCommuter = currentSwitch.IsCompatibleWithSpecifiedMultimeter(WorkingMultimeter.CommInstance)
                    && currentSwitch.IsSupportCurrentCommutationCommand;

                // A zero reversing delay turns commutation off even on a capable switch.
                if (CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.DelayOfReversingCurrent == 0)
                {
                    isCommuter = false;
                }
            }

            MetrologyBase.PhysicalQuantity ret = GetMultimeterMeasuringValue();
            if (isCommuter & checkPositive)
            {
                if (ret != null && !ret.IsEmpty() && ret.Value < 0)
                {
                    if ((WorkingMultiplexChannelSwitch.CommInstance as ICurrentCommutation).CurrentCommunicate(DirectionOfCurrent.Negative))
                    {
                        Thread.Sleep(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.DelayOfReversingCurrent);
                        ret = GetMultimeterMeasuringValue();
                    }
                }

            }

            return ret;
        }

        /// <summary>
        /// 获取转换开关信息
        /// </summary>
        /// <param name="channelInfo"></param>
        /// <returns></returns>
        public virtual SwitchValue GetMultimeterSwitchValue(DataAcquisitionChannelInfoBase channelInfo)
        { 
            //设置量程为开关
            this.SetMultimeterMeasuringGear(SwitchMeasuringGear.AutoRange);
            //请求通道
            this.MultiplexChangeChannel(channelInfo);
            //读取数据
            return (WorkingMultimeter.CommInstance as IMultimeter).GetSwitchValue();
        }

        /// <summary>
        /// 获取当前通道测量值
        /// </summary>
        /// <returns></returns>
        public object GetCurrentMeasuringValue(DataAcquisitionChannelInfoBase channelInfo,bool checkPositive)
        {
            // The collector takes precedence. When WorkingMultiChannelTemperatureCollector is set
            // the multimeter is never used, even if the collector lacks IReadingMultiChannelData,
            // which gives null. The collector returns DataAcquisitionChannelData and the
            // multimeter returns a PhysicalQuantity. A missing device, lost communication or an
            // error gives null, so callers must test the type.
            try
            {
                //采集器情况
                if (this.WorkingMultiChannelTemperatureCollector != null)
                {
                    if (!HasCommunicationCapability(WorkingMultiChannelTemperatureCollector))
                    {
                        return null;
                    }

                    if (WorkingMultiChannelTemperatureCollector.CommInstance is IReadingMultiChannelData)
                    {
                        DataAcquisitionChannelData measurement = this.ReadingMultiCollectorData(this.WorkingMultiChannelTemperatureCollector.CommInstance, channelInfo);
                        return measurement;
                    }
                }
                else if (this.WorkingMultimeter != null)
                {
                    if (!HasCommunicationCapability(WorkingMultimeter))
                    {
                        return null;
                    }

                    // The range is set before the channel is switched, and the read comes last.
                    // SetMultimeterMeasuringGear may itself close channels while it changes the
                    // range.
                    if (WorkingMultimeter.CommInstance is IMultimeter)
                    {
                        //设置量程
                        this.SetMultimeterMeasuringGear(channelInfo);
                        //请求通道
                        this.MultiplexChangeChannel(channelInfo); 
                        return this.GetMultimeterMeasuringValue(checkPositive);
                    }
                }
            }
            catch (Exception ex)
            {
                // On any exception CoolendTemperature is cleared, and null is returned from below.
                // The error is logged unless it is a thread abort.
                CoolendTemperature = Temperature.Empty;
                if (!(ex is System.Threading.ThreadAbortException))
                    Cal2Logger.Instance.Exception(ex);
            }
            return null;
        }



        /// <summary>
        /// 通过传感器分度号获取量程
        /// </summary>
        /// <param name="graduationTypeID"></param>
        /// <returns></returns>
        public virtual MeasuringGearBase GetSensorMeasuringGear(int graduationTypeID)
        {
            // Maps a graduation type ID to a gear. The listed resistance IDs get fixed resistance
            // ranges or AutoRange. The IDs in the last group get the 100 mV voltage gear. Any ID
            // that is not listed falls to voltage AutoRange, never to a resistance gear.
            MeasuringGearBase gear = null;

            //获取量程
            switch (graduationTypeID)
            {
                case 20020000://Pt100
                case 20020010:
                case 20020020:
                case 20020030:
                case 20020040:
                    gear = ResistanceMeasuringGear.R1Kohm;
                    break;
                case 20021010://Cu50
                case 20021015:
                    gear = ResistanceMeasuringGear.R100ohm;
                    break;
                case 20021020://Cu100
                    gear = ResistanceMeasuringGear.AutoRange;
                    break;
                case 20021030://Cu53
                case 20021040:
                case 20021050:
                case 20021060://Cu-85
                    gear = ResistanceMeasuringGear.AutoRange;
                    break;
                case 20021070://Cu-90
                case 20021080://BA1
                    gear = ResistanceMeasuringGear.R10Kohm;
                    break;
                case 20022000://Ni30
                case 20022010://Ni100
                    gear = ResistanceMeasuringGear.R100ohm;
                    break;
                case 20022020://Ni300
                    gear = ResistanceMeasuringGear.R1Kohm;
                    break;
                case 20022030://Ni120
                    gear = ResistanceMeasuringGear.R100ohm;
                    break;
                case 20023000://Pt10
                case 20023010:
                case 20023020:
                case 20023030:
                case 20023040:
                    gear = ResistanceMeasuringGear.AutoRange;
                    break;
                case 20029999:
                    gear = ResistanceMeasuringGear.AutoRange;
                    break;
                case 200000:
                case 200100:
                case 20000001:
                case 20000002:
                case 20000003:
                case 20010001:
                case 20010002:
                case 20010003:
                case 20010004:
                case 20010005:
                case 20011001:
                case 20011002:
                case 20011003:
                case 20011004:
                case 20011005:
                case 20011006:
                case 20011007:
                    gear = VoltageMeasuringGear.U100mV;
                    break;
                default:
                    gear = VoltageMeasuringGear.AutoRange;
                    break;
            }
            return gear;
        }

        /// <summary>
        /// 根据设备类型获取其量程
        /// </summary>
        /// <param name="reference"></param>
        /// <returns></returns>
        public MeasuringGearBase GetReferenceMeasuringGear(LabDevice reference, out RTDWireType wireType)
        {
            // If the indicator matches none of the branches, the method returns gear null and wire
            // type Unknow. inputValue is the sensor's maximum electrical value; it is always
            // computed but used only by the resistance branches.
            wireType = RTDWireType.Unknow;
            MeasuringGearBase gear = null;
            TSensorTechnicalIndicator sensorTechnicalIndicator = reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
            double inputValue=reference.GetTemperatureSensorInfo().GetRTDSensorMaxEValue();
            // STC and BTC indicators always get the fixed 100 mV voltage gear and report Wire2.
            if (sensorTechnicalIndicator is STCTechnicalIndicator || sensorTechnicalIndicator is BTCTechnicalIndicator)
            {
                wireType = RTDWireType.Wire2;
                gear = VoltageMeasuringGear.U100mV;
            }
            else if (sensorTechnicalIndicator is SPRTTechnicalIndicator)
            {
                SPRTTechnicalIndicator technicalIndicator = sensorTechnicalIndicator as SPRTTechnicalIndicator;
                wireType = technicalIndicator.WireType;
                // GetSuitableGear picks a resistance range from the sensor's maximum value, and
                // the wire type comes from the indicator. The RTD branch below does the same.
                gear = ResistanceMeasuringGear.GetSuitableGear(inputValue);
            }
            else if (sensorTechnicalIndicator is RTDTechnicalIndicator)
            {
                RTDTechnicalIndicator technicalIndicator = sensorTechnicalIndicator as RTDTechnicalIndicator;
                wireType = technicalIndicator.WireType;
                gear = ResistanceMeasuringGear.GetSuitableGear(inputValue);
            } 
            return gear;
        }

        /// <summary>
        /// 读取外部冷端温度
        /// </summary>
        public void ReadExternalCJCTemperature()
        {
            try
            {
                // With AutoMeasure off, the fixed configured temperature is used. With it on, a
                // measurement is made only when the cold-test panel needs its channel configured;
                // otherwise CoolendTemperature stays unchanged.
                if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure)
                {
                    if (CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        MetrologyBase.PhysicalQuantity temp = null;
                        //断言采集器和数字多用表是否通讯
                        if (!HasCommunicationCapability(WorkingMultimeter)
                            && !HasCommunicationCapability(WorkingMultiChannelTemperatureCollector))
                        {
                            return;
                        }

                        //冷端是否为传感器
                        if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.UsingIndustrySensor)
                        {
                            // Developer mode fakes a reading without hardware. Resistance is 100 +
                            // NextDouble Ω, so 100 ≤ R < 101. The temperature is NextDouble / 20
                            // in the set point's unit, so 0 ≤ T < 0.05. The displayed channel and
                            // values are updated and then the method returns.
                            if (TemperatureCalTaskManager.Instance.IsDeveloperMode)
                            {
                                MetrologyBase.PhysicalQuantity temper = new Resistance(100 + new Random().NextDouble(), ResistanceUnit.Ohm);
                                DispatcherSleeper.Sleep(2);
                                MultiplexCurrentChannelInfo = CoolTestDataPanel.ChannelInfo.ChannelNumber.ToString();
                                temp = temper;
                                MultimeterCurrentValue = temper;
                                MultiChannelTemperatureCollectorCurrentValue = temp;

                                CoolendTemperature = new Temperature(new Random().NextDouble() / 20, Unit.Parse(CurrentSetPoint.Unit));
                                return;
                            }

                            // Passing checkPositive as true lets a negative reading trigger
                            // current reversal before conversion.
                            object ret = GetCurrentMeasuringValue(CoolTestDataPanel.ChannelInfo, true);
                            if (ret is DataAcquisitionChannelData)
                            {
                                // A collector returns its value inside DataAcquisitionChannelData,
                                // while a multimeter returns the quantity directly. Both are
                                // brought to one PhysicalQuantity here.
                                temp = (ret as DataAcquisitionChannelData).ChannelData;
                            }
                            else if (ret is MetrologyBase.PhysicalQuantity)
                            {
                                temp = ret as MetrologyBase.PhysicalQuantity;
                            }
                            
                        
                            // The converters expect ohms, so other units are converted. A value
                            // with an empty unit is used as it is.
                            if (!temp.Unit.IsEmpty()&&temp.Unit != ResistanceUnit.Ohm)
                                temp = temp.ToOtherUnit(ResistanceUnit.Ohm);

                            // The converter is looked up by the configured industry sensor ID. If
                            // none is found, CoolendTemperature keeps its previous value.
                            TSensorConverterBase converter = TSensorConverterHelper.GetRTDConversion(CurrentSetPoint.SubscribedTestSolution.CoolendProfile.IndustrySensorID);
                            if (converter != null)
                                CoolendTemperature = converter.EtoT(temp.Value, Unit.Parse(CurrentSetPoint.Unit));
                           
                        }
                        else//参考标准铂电阻冷端
                        {
                            // For a reference sensor the lab device is loaded by ID. If it is not
                            // found, nothing is measured and CoolendTemperature is unchanged.
                            LabDevice labDevice = LabDeviceDAO.GetLabDeviceByDeviceID(CurrentSetPoint.SubscribedTestSolution.CoolendProfile.ReferenceTemperatureSensorID);
                            if (labDevice != null)
                            {
                                if (TemperatureCalTaskManager.Instance.IsDeveloperMode)
                                {
                                    MetrologyBase.PhysicalQuantity temper = new Resistance(100 + new Random().NextDouble(), ResistanceUnit.Ohm);
                                    DispatcherSleeper.Sleep(2);
                                    MultiplexCurrentChannelInfo = CoolTestDataPanel.ChannelInfo.ChannelNumber.ToString();
                                    temp = temper;
                                    MultimeterCurrentValue = temper;
                                    MultiChannelTemperatureCollectorCurrentValue = temp;

                                    CoolendTemperature = new Temperature(new Random().NextDouble() / 20, Unit.Parse(CurrentSetPoint.Unit));
                                    return;
                                }
                                object ret = GetCurrentMeasuringValue(CoolTestDataPanel.ChannelInfo,true);
                                if (ret is DataAcquisitionChannelData)
                                {
                                    temp = (ret as DataAcquisitionChannelData).ChannelData;
                                }
                                else if (ret is MetrologyBase.PhysicalQuantity)
                                {
                                    temp = ret as MetrologyBase.PhysicalQuantity;
                                }

								if (!temp.Unit.IsEmpty() && temp.Unit != ResistanceUnit.Ohm)
									temp = temp.ToOtherUnit(ResistanceUnit.Ohm);

                                // Resistance is converted to temperature with the conversion taken
                                // from the reference device's own technical indicator. A missing
                                // indicator leaves CoolendTemperature unchanged.
                                TSensorTechnicalIndicator technicalIndicator = labDevice.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                                if (technicalIndicator != null)
                                {
                                    TSensorConverterBase converter = TSensorConverterHelper.GetReferenceSensorConversion(technicalIndicator);
                                    CoolendTemperature = converter.EtoT(temp.Value, Unit.Parse(CurrentSetPoint.Unit));
                                }
                            }
                        }
                    }
                }//不是自动测量
                else
                {
                    // The fixed cold-end temperature from the profile is used directly, without
                    // reading any device.
                    CoolendTemperature = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                }
            }
            catch (Exception ex)
            {
                // On any exception the cold-end temperature is cleared to Empty. The error is
                // logged unless it is a thread abort.
                CoolendTemperature = Temperature.Empty;
                if (!(ex is System.Threading.ThreadAbortException))
                    Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
