/*
 * Reads standard-sensor, DUT and switch values for a temperature calibration view model. Each read
 * picks either a multi-channel temperature collector or a multimeter behind a multiplex channel
 * switch, and a developer mode builds readings from the current standard temperature instead.
 * ReadStandardTemperatureSensor turns a channel reading into a temperature through the reference
 * sensor's conversion and publishes panel 1's result as StandardTemperature. ReadDUTSwitchValue
 * waits for or triggers that read before it samples switch states. RTD reads can reverse the
 * current through MeasureRTDWithCommutate, which averages two readings, and three-wire values are
 * derived from two partial readings. Reads share CurrentSetPoint, the working devices and the
 * panel lists, and many failures return null after logging instead of throwing.
 */
using Cal2.Device.Interfaces.Electrics;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Wpf.Modules.TestProgramBase;
using System;
using System.Threading;
using System.Collections.Generic;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration;
using System.Linq;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Selbera.Comm.Data.Common;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Electricity.Switch;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Electricity;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using ResistanceUnit = Selbera.Domain.Electricity.ResistanceUnit;
using Unit = Selbera.Domain.Unit;
using Math = System.Math;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
using Switch = Cal2.MetrologyBase.Electricity.Switch.Switch;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase : Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        #region 属性
       
  
        
        #endregion

        #region PublicMethods

        /// <summary>
        /// Reads the 1-based standard panel at index and returns its electrical value and
        /// temperature. It returns null when the index is below 1, the task stops, no usable device
        /// exists, a reading is empty or an exception other than a thread abort occurs. Whichever
        /// branch fills the data, a thermocouple result is compensated again further down.
        /// </summary>
        public CollectionDataBase ReadStandardTemperatureSensor(int index)
        {
            try
            {
                // Indexes are 1-based, so index 1 maps to StdTestPanelList[0]. An index past the
                // end throws and is caught, logged and returned as null.
                if (index < 1) return null;

                var panel = StdTestPanelList[index - 1];

                TSensorTechnicalIndicator tiTs = null;
                // tiTs stays null when the panel has no reference, and it is still passed to the
                // converter helper calls below.
                if (panel.Reference != null) tiTs = panel.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();

                CollectionDataBase collectionData = null;

                // Developer mode builds a thermocouple reading from StandardTemperature and
                // CoolendTemperature instead of reading hardware.
                if (TemperatureCalTaskManager.Instance.IsDeveloperMode)
                {
                    // Polls every 100 ms until CurrentTemperature is set, and returns null as soon
                    // as IsContinueRunningTask reports that the task should stop.
                    Thread.Sleep(500);
                    while (CurrentTemperature == null)
                    {
                        if (!IsContinueRunningTask()) return null;
                        Thread.Sleep(100);
                    }

                    // Publishes the channel number for display. Channel info of any other type
                    // leaves MultiplexCurrentChannelInfo unchanged.
                    if (panel.ChannelInfo is DataAcquisitionChannelInfo)
                    {
                        MultiplexCurrentChannelInfo = (panel.ChannelInfo as DataAcquisitionChannelInfo).ChannelNumber.ToString();
                    }
                    else if (panel.ChannelInfo is DataAcquisitionSubChannelInfo)
                    {
                        MultiplexCurrentChannelInfo = (panel.ChannelInfo as DataAcquisitionSubChannelInfo).ChannelNumber.ToString();
                    }

                    // The electrical value is worked back from StandardTemperature with the
                    // reference conversion's TtoE, so the compensation step below can turn it into
                    // a temperature again.
                    var tc = new CollectionDataTC(panel)
                    {
                        TemperatureValue = StandardTemperature,
                        OriginalElectricalValue = PhysicalQuantity.CreateRightInstance(
                            TSensorConverterHelper.GetReferenceSensorConversion(tiTs).TtoE(StandardTemperature),
                            Unit.Parse(CurrentSetPoint.Unit)),
                        CoolTempValue = CoolendTemperature
                    };
                    collectionData = tc;
                }
                else
                {
                    // On hardware, a collector that implements IReadingMultiChannelData is used
                    // before a multimeter with a multiplex switch. With neither, the method
                    // returns null.
                    PhysicalQuantity electricalValue = PhysicalQuantity.Empty;

                    if (WorkingMultiChannelTemperatureCollector != null && HasCommunicationCapability(WorkingMultiChannelTemperatureCollector) && WorkingMultiChannelTemperatureCollector.CommInstance is IReadingMultiChannelData)
                    {
                        // One collector call returns both the channel value and the collector's
                        // cold-junction temperature.
                        var tempDatas = ReadingMultiCollectorData(WorkingMultiChannelTemperatureCollector.CommInstance, panel.ChannelInfo);
                        if (tempDatas == null) return null;

                        if (panel.IsTC)
                        {
                            collectionData = new CollectionDataTC(panel)
                            {
                                OriginalElectricalValue = tempDatas.ChannelData,
                                CoolTempValue = tempDatas.CJCTemperature
                            };
                           
                            // The collector's own cold-junction temperature is kept unless it is
                            // replaced here. With channel configuration, the senior model chooses
                            // by the channel's CJC type: External uses CoolendTemperature, Fixed
                            // uses the profile's fixed value, and any other type keeps the
                            // collector's. The plain model uses CoolendTemperature only for
                            // auto-measure without an inner cold end, and the fixed value
                            // otherwise.
                            if (CoolTestDataPanel.IsNeedConfigChannel)
                            {
                                if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.IsSeniorCJCConfigModel)                              
                                {
                                    if (panel.ChannelInfo.ChannelProfile.SelectedCJCType.Type == CJCType.External)
                                    {
                                        (collectionData as CollectionDataTC).CoolTempValue = CoolendTemperature;
                                    }
                                    else if (panel.ChannelInfo.ChannelProfile.SelectedCJCType.Type == CJCType.Fixed)
                                    {
                                        (collectionData as CollectionDataTC).CoolTempValue = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                                    }
                                }
                                else
                                {
                                    if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure && !CurrentSetPoint.SubscribedTestSolution.CoolendProfile.EnableInnerCoolend)
                                    {
                                        (collectionData as CollectionDataTC).CoolTempValue = CoolendTemperature;
                                    }
                                    else
                                    {
                                        (collectionData as CollectionDataTC).CoolTempValue = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                                    }                                  
                                }
                            }
                            else
                            {
                                // Without channel configuration, the collector value is kept under
                                // auto-measure and replaced by the profile's fixed cold
                                // temperature otherwise.
                                if (!CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure)
                                {
                                    (collectionData as CollectionDataTC).CoolTempValue = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                                }
                            }

                            // A missing voltage or cold-junction value leaves the temperature
                            // empty instead of converting partial data.
                            if ((collectionData as CollectionDataTC).OriginalElectricalValue == null || (collectionData as CollectionDataTC).CoolTempValue == null)
                            {
                                collectionData.TemperatureValue = PhysicalQuantity.Empty;
                            }
                            else
                            {
                                collectionData.TemperatureValue = TSensorConverterHelper.GetReferenceSensorTemperature(tiTs, 
                                    tempDatas.ChannelData, 
                                    (collectionData as CollectionDataTC).CoolTempValue, 
                                    CurrentSetPoint.BindingCalPointTemperature.Unit);                               
                            }
                           
                          
                        }
                        else if (panel.IsRTD)
                        {
                            // The RTD reading is stored in ohms, while the temperature is
                            // converted from the raw channel data. A panel that is neither TC nor
                            // RTD leaves collectionData null.
                            collectionData = new CollectionDataRTD(panel)
                            {
                                ElectricalValue = tempDatas.ChannelData.ToOtherUnit(ResistanceUnit.Ohm),
                                TemperatureValue = TSensorConverterHelper.GetReferenceSensorTemperature(tiTs, tempDatas.ChannelData, CurrentSetPoint.BindingCalPointTemperature.Unit)
                            };
                        }
                    }
                    else if (WorkingMultimeter != null && HasCommunicationCapability(WorkingMultimeter) && WorkingMultimeter.CommInstance is IMultimeter)
                    {
                        // Without a reachable multiplex switch no channel can be selected, so the
                        // result, still null here, is returned.
                        if (!HasCommunicationCapability(WorkingMultiplexChannelSwitch)) return collectionData;

                        if (panel.Reference != null)
                        {
                            // The gear is set and the channel switched before any reading, so the
                            // multimeter reads the selected panel's input.
                            SetReferenceMeasuringGear(panel);
                            MultiplexChangeChannel(panel.ChannelInfo);
                            
                            if (panel.IsTC)
                            {
                                electricalValue = GetMultimeterMeasuringValue(true);
                                // A null or empty reading returns null before any data object is
                                // created.
                                if (electricalValue == null || electricalValue.IsEmpty()) return null;

                                // External CJC channels use the measured CoolendTemperature. Every
                                // other CJC type uses the profile's fixed cold temperature.
                                collectionData = new CollectionDataTC(panel)
                                {                              
                                    OriginalElectricalValue = electricalValue,
                                    CoolTempValue = panel.ChannelInfo.CJCType == CJCType.External ? CoolendTemperature : CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature,
                                };
                                collectionData.TemperatureValue = TSensorConverterHelper.GetReferenceSensorTemperature(tiTs, 
                                    electricalValue, (collectionData as CollectionDataTC).CoolTempValue, 
                                    CurrentSetPoint.BindingCalPointTemperature.Unit);
                            }
                            else if (panel.IsRTD)
                            {
                                var commRtdmc = WorkingMultiplexChannelSwitch.CommInstance as ICurrentCommutation;
                                var commRtdTmd = WorkingMultimeter.CommInstance as ICurrentCommutation;
                                TSensorConverterBase tsConversion;
                                // Current reversal is considered only when the unit under test is
                                // itself an RTD. Otherwise a single reading is taken.
                                if (CalibrationTask.UUTType.IsRTD())
                                {
                                    // The multimeter's own hardware commutation comes first. The
                                    // switch's commutation command is used only when the
                                    // multimeter lacks it, the switch reports itself compatible
                                    // with this multimeter, and the switch supports the command.
                                    bool isMeasDeviceSupportCmd = commRtdTmd != null && commRtdTmd.HardwareCurrentCommutation;
                                    bool isUsingMultplexSwitchCmd = !isMeasDeviceSupportCmd && commRtdmc != null && commRtdmc.IsCompatibleWithSpecifiedMultimeter(WorkingMultimeter.CommInstance) && commRtdmc.IsSupportCurrentCommutationCommand;
                                    // A reversal delay of zero turns off switch-driven
                                    // commutation, so a single plain reading is taken.
                                    if (CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.DelayOfReversingCurrent == 0)
                                    {
                                        isUsingMultplexSwitchCmd = false;
                                    }
                                    // When the multimeter commutates in hardware, the reversal
                                    // delay is waited out here before its single reading.
                                    if (isMeasDeviceSupportCmd) Thread.Sleep(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.DelayOfReversingCurrent);
                                  
                                    electricalValue = isUsingMultplexSwitchCmd
                                                      ? MeasureRTDWithCommutate(commRtdmc)
                                                      : GetMultimeterMeasuringValue();
                                }
                                else
                                {
                                    electricalValue = GetMultimeterMeasuringValue(true);
                                }

                                if (electricalValue == null || electricalValue.IsEmpty()) return null;
                            
                                // RTD standards are stored as a plain CollectionDataBase that
                                // holds the measured value and its converted temperature.
                                collectionData = new CollectionDataBase(panel);
                                tsConversion = TSensorConverterHelper.GetReferenceSensorConversion(tiTs);
                                collectionData.ElectricalValue = electricalValue;
                              
                                collectionData.TemperatureValue = 
                                    collectionData.TemperatureValue = TSensorConverterHelper.GetReferenceSensorTemperature(tiTs, collectionData.ElectricalValue, 
                                        CurrentSetPoint.BindingCalPointTemperature.Unit);
                            }
                        }
                    }
                    else
                    {
                        return null;
                    }                 
                }
          
                // Thermocouple results from every branch, developer mode included, are compensated
                // here. The cold-junction temperature is turned into an EMF with TtoE, added to
                // the measured EMF, and the sum is converted back with EtoT. For example, a
                // measured 4.0 mV plus a cold-junction EMF of 1.0 mV gives 5.0 mV, and its
                // temperature replaces the one set earlier.
                if (collectionData is CollectionDataTC)
                {
                    if (panel.IsTC)
                    {
                        var tsConversion = TSensorConverterHelper.GetReferenceSensorConversion(tiTs);
                        // With no conversion available, the temperature set by the branch above is
                        // kept as it is.
                        if (tsConversion != null)
                        {
                            if ((collectionData as CollectionDataTC).OriginalElectricalValue != null && (collectionData as CollectionDataTC).CoolTempValue != null)
                            {
                                double coolElectricalDelta = tsConversion.TtoE((collectionData as CollectionDataTC).CoolTempValue as Temperature);

                                (collectionData as CollectionDataTC).ElectricalValue = PhysicalQuantity.CreateRightInstance(
                                     (collectionData as CollectionDataTC).OriginalElectricalValue.Value + coolElectricalDelta, panel.Reference.ElectricUnitString);

                                collectionData.TemperatureValue = tsConversion.EtoT((collectionData as CollectionDataTC).ElectricalValue.Value, CurrentSetPoint.BindingCalPointTemperature.Unit);
                            }
                            else
                            {
                                (collectionData as CollectionDataTC).ElectricalValue = PhysicalQuantity.Empty;
                            }
                        }
                    }
                }

                // Only panel 1 updates the shared StandardTemperature, and a failed read there
                // resets it to Temperature.Empty. Other indexes leave it alone.
                if (collectionData == null)
                {
                    if (index == 1) StandardTemperature = Temperature.Empty;
                }
                else
                {
                    if (index == 1) StandardTemperature = collectionData.TemperatureValue as Temperature;
                }

                // The result is stored on the panel even when null, so a failed read clears the
                // panel's previous data.
                panel.TestPanelData = collectionData;
                return collectionData;
            }
            catch (Exception ex)
            {
                // Thread aborts are not logged, but every exception still comes back as null.
                if (!(ex is ThreadAbortException)) Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// The base implementation reads nothing and returns null; derived view models can override
        /// it.
        /// </summary>
        public virtual CollectionDataBase ReadDutElectricy(TemperatureDUTTestPanel dutPanel)
        {
            return null;
        }

        /// <summary>
        /// Copies the channel's current measuring value into database.ElectricalValue, taking
        /// ChannelData out of a DataAcquisitionChannelData. With a null channelInfo, or a value of
        /// another type, database is returned unchanged.
        /// </summary>
        public virtual CollectionDataBase ReadDutElectricy(CollectionDataBase database, DataAcquisitionChannelInfoBase channelInfo)
        {
            if (channelInfo != null)
            {
                var tempValue = GetCurrentMeasuringValue(channelInfo, true);
                if (tempValue is DataAcquisitionChannelData)
                {
                    database.ElectricalValue = (tempValue as DataAcquisitionChannelData).ChannelData;
                }
                else if (tempValue is PhysicalQuantity)
                {
                    database.ElectricalValue = tempValue as PhysicalQuantity;
                }
            }
            return database;
        }


        /// <summary>
        /// Only webcam panels yield data, with the panel's current MeasuringValue as the
        /// temperature. Any other panel type gives null.
        /// </summary>
        public virtual CollectionDataBase ReadDutImage(TemperatureDUTTestPanel dutPanel)
        {
            var tempDutPanel = dutPanel as TemperatureDUTWebcamTestPanel;
            if (tempDutPanel == null) return null;
            CollectionDataBase database = new CollectionDataBase(dutPanel);
            var tempValue = tempDutPanel.MeasuringValue;
            database.TemperatureValue = tempValue;
            return database;
        }

        /// <summary>
        /// Works like the one-argument overload but fills the given object, creating one only when
        /// null is passed. The temperature is set only when MeasuringValue is a PhysicalQuantity,
        /// and a non-webcam panel gets collectionData back untouched.
        /// </summary>
        public virtual CollectionDataBase ReadDutImage(TemperatureDUTTestPanel dutPanel, CollectionDataBase collectionData)
        {
            var tempDutPanel = dutPanel as TemperatureDUTWebcamTestPanel;
            if (tempDutPanel != null)
            {
                if (collectionData ==null)
                    collectionData = new CollectionDataBase(tempDutPanel);
                var tempValue = tempDutPanel.MeasuringValue;
                if (tempValue is PhysicalQuantity)
                    collectionData.TemperatureValue = tempValue;
            }
            return collectionData;
        }


        /// <summary>
        /// Measures the DUT RTD resistance on channelInfo and returns it in ohms, with the
        /// three-wire Ra and Rb parts where they apply. It returns null when the devices lack the
        /// needed capabilities or any step throws. A non-null labDevice selects the reference gear;
        /// otherwise the gear comes from channelInfo.
        /// </summary>
        public CollectionDataRTD ReadRTDElectricy(RTDWireType wireType, TemperatureDUTTestPanel dutPanel, DataAcquisitionChannelInfoBase channelInfo, LabDevice labDevice, 
            MeasuringGearBase gear,  bool isThermistor = false)
        {
            try
            {
                CollectionDataRTD collectionData = null;
                

                // rtdInfo supplies the lead resistance that is subtracted for wire types other
                // than Wire3 and Wire4.
                RTDInfo rtdInfo = dutPanel.UUTInfo as RTDInfo;
                if (WorkingMultiChannelTemperatureCollector != null && HasCommunicationCapability(WorkingMultiChannelTemperatureCollector) && WorkingMultiChannelTemperatureCollector.CommInstance is IReadingMultiChannelData)
                {
                    var commRtdmc = WorkingMultiChannelTemperatureCollector.CommInstance as ICurrentCommutation;
                    var autoMeasureRtdmt = WorkingMultiChannelTemperatureCollector.CommInstance as IAutoMeasuringWire3RTD;

                    // The collector path reads only when the collector commutates current in
                    // hardware. Otherwise the result stays null.
                    if (commRtdmc.HardwareCurrentCommutation)
                    {
                        DataAcquisitionChannelData tempDatas = null;                       
                        if (wireType == RTDWireType.Wire3)
                        {
                            // A three-wire reading needs hardware measurement of the wirewound
                            // resistance. Ra and Rb fall back to the channel value when the
                            // collector reports none.
                            if (autoMeasureRtdmt.HardwareMeasuringWirewoundResistance)
                            {
                                tempDatas = ReadingMultiCollectorData(WorkingMultiChannelTemperatureCollector.CommInstance, channelInfo);
                                if (tempDatas != null)
                                {
                                    collectionData = new CollectionDataRTD(dutPanel)
                                    {
                                        IsExistException = tempDatas.IsExistException,
                                        ElectricalValue = tempDatas.ChannelData.ToOtherUnit(ResistanceUnit.Ohm),
                                        Ra = (tempDatas.Ra != null ? tempDatas.Ra : tempDatas.ChannelData).ToOtherUnit(ResistanceUnit.Ohm),
                                        Rb = (tempDatas.Rb != null ? tempDatas.Rb : tempDatas.ChannelData).ToOtherUnit(ResistanceUnit.Ohm),
                                    };
                                }
                            }
                        }
                        else
                        {
                            tempDatas = ReadingMultiCollectorData(WorkingMultiChannelTemperatureCollector.CommInstance, channelInfo);
                            if (tempDatas != null)
                            {
                                collectionData = new CollectionDataRTD(dutPanel)
                                {
                                    IsExistException = tempDatas.IsExistException
                                };

                               
                                // Four-wire values are used as read. For other wire types the lead
                                // resistance is subtracted unless the sensor is a thermistor, so
                                // 101.2 Ω read with a 1.2 Ω lead gives 100.0 Ω.
                                if (wireType == RTDWireType.Wire4) collectionData.ElectricalValue = tempDatas.ChannelData.ToOtherUnit(ResistanceUnit.Ohm);
                                else
                                {
                                    if (!isThermistor) collectionData.ElectricalValue = PhysicalQuantity.CreateRightInstance(
                                        tempDatas.ChannelData.ToOtherUnit(ResistanceUnit.Ohm).Value - rtdInfo.LeadResistanceValue, ResistanceUnit.Ohm);
                                    else collectionData.ElectricalValue = PhysicalQuantity.CreateRightInstance(
                                        tempDatas.ChannelData.ToOtherUnit(ResistanceUnit.Ohm).Value, ResistanceUnit.Ohm);
                                }
                            }
                        }
                    }
                }
                else if (WorkingMultimeter != null && WorkingMultimeter.CommInstance is IMultimeter && WorkingMultiplexChannelSwitch != null)
                {
                    var commRtdmc = WorkingMultiplexChannelSwitch.CommInstance as ICurrentCommutation;
                    var autoMeasureRtdmc = WorkingMultiplexChannelSwitch.CommInstance as IAutoMeasuringWire3RTD;
                    var commRtdTmd = WorkingMultimeter.CommInstance as ICurrentCommutation;
                    var autoMeasureRtdTmd = WorkingMultimeter.CommInstance as IAutoMeasuringWire3RTD;

                    bool isMeasDeviceSupportCmd = commRtdTmd != null && commRtdTmd.HardwareCurrentCommutation;
                    bool isMeasDeviceSupportAuto = autoMeasureRtdTmd != null && autoMeasureRtdTmd.HardwareMeasuringWirewoundResistance;

                    // Measuring happens here only when the switch offers neither hardware
                    // commutation nor hardware three-wire measurement. Otherwise the result is
                    // null.
                    if (!commRtdmc.HardwareCurrentCommutation && !autoMeasureRtdmc.HardwareMeasuringWirewoundResistance)
                    {
                        if (labDevice != null)
                        {
                            SetReferenceMeasuringGear(labDevice);
                        }
                        else
                        {
                            SetMultimeterMeasuringGear(channelInfo);
                        }


                        // A three-wire channel on a multimeter that cannot auto-measure uses the
                        // switch's wiring-change command. That command selects the positions
                        // itself, so the ordinary channel change is skipped.
                        bool isUsingMultplexChangeCmd = wireType == RTDWireType.Wire3 && !isMeasDeviceSupportAuto && autoMeasureRtdmc.IsSupportChangingChannelWiringMethodCommand;
                        if (!isUsingMultplexChangeCmd) MultiplexChangeChannel(channelInfo);

                        bool isUsingMultplexSwitchCmd = !isMeasDeviceSupportCmd && commRtdmc.IsCompatibleWithSpecifiedMultimeter(WorkingMultimeter.CommInstance) && commRtdmc.IsSupportCurrentCommutationCommand;
                        if (CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.DelayOfReversingCurrent == 0)
                        {
                            isUsingMultplexSwitchCmd = false;
                        }
                        if (isMeasDeviceSupportCmd) Thread.Sleep(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.DelayOfReversingCurrent);
                        // The data object is created only after the gear, channel and reversal
                        // delay are set up.
                        collectionData = new CollectionDataRTD(dutPanel);

                        //三线制
                        if (wireType != RTDWireType.Wire3)
                        {
                            // A non-three-wire value is read once, with commutation through the
                            // switch when that is enabled.
                            collectionData.ElectricalValue = isUsingMultplexSwitchCmd ? MeasureRTDWithCommutate(commRtdmc) : GetMultimeterMeasuringValue();

                            if (wireType != RTDWireType.Wire4)
                            {
                                if (!isThermistor) collectionData.ElectricalValue = PhysicalQuantity.CreateRightInstance(collectionData.ElectricalValue.Value - rtdInfo.LeadResistanceValue, ResistanceUnit.Ohm);
                                else collectionData.ElectricalValue = PhysicalQuantity.CreateRightInstance(collectionData.ElectricalValue.Value, ResistanceUnit.Ohm);
                            }
                        }
                        else
                        {
                            if (isUsingMultplexChangeCmd)
                            {
                                // A shared device that wraps the switch is used for the position
                                // change when one exists. Otherwise the switch's own interface is
                                // used.
                                var sharingDevice = SharingDeviceManager.Instance.FindSharingDevice(WorkingMultiplexChannelSwitch);
                                if (sharingDevice != null)
                                {
                                    // Position 1 gives Ra and position 2 gives Rb, each after the
                                    // configured settling delay. The result is 2·Ra − Rb, so Ra
                                    // 100.6 Ω and Rb 101.2 Ω give 100.0 Ω.
                                    sharingDevice.Wire3SwitchChannel(channelInfo, 1);
                                    Thread.Sleep(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.ChangeConnectionDelayOfWire3RTD);
                                    collectionData.Ra = isUsingMultplexSwitchCmd ? MeasureRTDWithCommutate(commRtdmc) : GetMultimeterMeasuringValue();
                                    sharingDevice.Wire3SwitchChannel(channelInfo, 2);
                                    Thread.Sleep(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.ChangeConnectionDelayOfWire3RTD);
                                    collectionData.Rb = isUsingMultplexSwitchCmd ? MeasureRTDWithCommutate(commRtdmc) : GetMultimeterMeasuringValue();
                                    collectionData.ElectricalValue = collectionData.Ra + collectionData.Ra - collectionData.Rb;
                                }
                                else if (autoMeasureRtdmc != null)
                                {
                                    // Same two-position sequence and formula, driven directly
                                    // through the switch's IAutoMeasuringWire3RTD interface.
                                    autoMeasureRtdmc.SwitchChannel(channelInfo.ChannelNumber, 1);
                                    Thread.Sleep(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.ChangeConnectionDelayOfWire3RTD);
                                    collectionData.Ra = isUsingMultplexSwitchCmd ? MeasureRTDWithCommutate(commRtdmc) : GetMultimeterMeasuringValue();
                                    autoMeasureRtdmc.SwitchChannel(channelInfo.ChannelNumber, 2);
                                    Thread.Sleep(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.ChangeConnectionDelayOfWire3RTD);
                                    collectionData.Rb = isUsingMultplexSwitchCmd ? MeasureRTDWithCommutate(commRtdmc) : GetMultimeterMeasuringValue();
                                    collectionData.ElectricalValue = collectionData.Ra + collectionData.Ra - collectionData.Rb;
                                }                               
                            }
                            else
                            {
                                // Without the wiring-change command, a single reading is taken.
                                var tempR = isUsingMultplexSwitchCmd ? MeasureRTDWithCommutate(commRtdmc) : GetMultimeterMeasuringValue();
                                // A multimeter that measures three-wire resistance itself returns
                                // the final value, so Ra, Rb and the result are all set to that
                                // reading.
                                if (isMeasDeviceSupportAuto)
                                {
                                    collectionData.Ra = collectionData.Rb = collectionData.ElectricalValue = tempR;
                                }
                                else
                                {
                                    // Otherwise the reading becomes Rb, and Ra is Rb minus half
                                    // the unit's RChannel (0 Ω when RChannel is NaN). The result
                                    // 2·Ra − Rb then equals Rb − RChannel: 101.0 Ω with RChannel
                                    // 1.0 Ω gives Ra 100.5 Ω and a result of 100.0 Ω.
                                    collectionData.Rb = tempR;
                                    var rc = ((dutPanel.UUTInfo as RTDInfo).RChannel);
                                    var oneOfRC = Double.IsNaN(rc.Value) ? PhysicalQuantity.CreateRightInstance(0, "Ω") : PhysicalQuantity.CreateRightInstance(rc.Value / 2, rc.Unit);
                                    collectionData.Ra = collectionData.Rb - oneOfRC;
                                    collectionData.ElectricalValue = collectionData.Ra + collectionData.Ra - collectionData.Rb;
                                }
                            }
                        }
                    }
                }
                else
                {
                    throw new ArgumentException();
                }

                return collectionData;
            }
            catch (Exception ex)
            {
                if (!(ex is ThreadAbortException)) Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// Takes a reading, asks cc to reverse the current and waits the reversal delay when that
        /// call returns true, then takes a second reading. It returns the mean of the two
        /// magnitudes in the first reading's unit, so 100.02 and −99.98 give 100.0. An empty or
        /// null reading returns null, and when CurrentCommunicate returns false the second reading
        /// is still taken, without the wait.
        /// </summary>
        public PhysicalQuantity MeasureRTDWithCommutate(ICurrentCommutation cc)
        {
            var tempValue = GetMultimeterMeasuringValue();
            if (tempValue == null || tempValue.IsEmpty()) return null;

            if (cc.CurrentCommunicate())
            {
                Thread.Sleep(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.DelayOfReversingCurrent);
            }

            var tempValue2 = GetMultimeterMeasuringValue();
            if (tempValue2 == null || tempValue2.IsEmpty()) return null;

            return PhysicalQuantity.CreateRightInstance((Math.Abs(tempValue.Value) + Math.Abs(tempValue2.Value))/2,
                tempValue.Unit.Display);
        }


        /// <summary>
        /// Updates the DUT panels' switch states after making sure the standard temperature is
        /// current. If another read of it is running, this waits in 200 ms steps until it finishes
        /// or the task stops. Otherwise it reads the value here and adds a chart point when the
        /// reference is the data source.
        /// </summary>
        public virtual void ReadDUTSwitchValue(bool isReset)
        {
            if (isReadingStandardTemperature)
            {
                while (isReadingStandardTemperature)
                {
                    if (!IsContinueRunningTask())
                    {
                        break;
                    }
                    Thread.Sleep(200);
                }
            }
            else
            {
                ReadStandardValue(false);
                if (CurrentTemperatureDataSource == TemperatureDataSource.Reference)
                    AddChartPoint();
            }

            // Developer mode simulates switches. A reset clears each panel. Otherwise the first
            // call stamps the time and copies StandardTemperature, and a later call more than 5 s
            // after the stamp turns the switch On once, e.g. stamped at 0 s and called at 6 s.
            if (TemperatureCalTaskManager.Instance.IsDeveloperMode)
            {
                // The lambda always returns true, so All visits every panel and works as a
                // for-each.
                DUTTestPanelList.All(t =>
                {
                    if (isReset)
                    {
                        t.IsSwitchAction = false;
                        t.SwitchStatus = SwitchStatus.Off;
                        t.SwitchActionTime = null;
                    }
                    else
                    {
                        if (t.SwitchActionTime == null)
                        {
                            t.SwitchActionTime = DateTime.Now;
                            t.TemperatureValue = StandardTemperature;
                        }
                        else
                        {
                            if (!t.IsSwitchAction && (DateTime.Now - t.SwitchActionTime.Value).TotalSeconds > 5)
                            {
                                t.SwitchStatus = SwitchStatus.On;
                                t.IsSwitchAction = true;
                            }
                        }
                    }

                    return true;
                });
            }

            else if (HasCommunicationCapability(WorkingMultiplexChannelSwitch))
            {
                // The multiplex switch path is checked before the collector path.
                ReadMultimeterDutSwitchValue(isReset);
            }
            else if (HasCommunicationCapability(WorkingMultiChannelTemperatureCollector))
            {
                List<DataAcquisitionChannelData> channelDatas = null;
                // Switch calibration items on collectors with multi-switch or cascade reading use
                // the cached SwitchCalibrationData. All other cases read the collector now.
                if (CurrentCalibrationItem.IsSwitchCalibrationItem() && (
                    HasReadingMultiSwitchChannelDataInterface() || HasReadingCascadeChannelDataInterface()))
                {
                    if (SwitchCalibrationData != null) channelDatas = SwitchCalibrationData.SwitchChannelData;
                }
                else
                {
                    channelDatas = ReadTemperatureCollectorSwitchValue();
                }

                // A null result becomes an empty list, so panels find no data and keep their
                // state.
                if (channelDatas == null)
                {
                    channelDatas = new List<DataAcquisitionChannelData>();
                }

                // Only panels calibrating at the current set point are updated, and a panel with
                // no matching channel data is skipped.
                DUTTestPanelList.Where(t => t.IsCalibrating(CurrentSetPoint)).All(t =>
                {
                    var tempDatas = channelDatas.FirstOrDefault(y => y.ChannelInfo == t.ChannelInfo);
                    SwitchStatus tempSwitchStatus = SwitchStatus.Unknown;
                    if (tempDatas != null)
                    {
                        var switchValue = tempDatas.ChannelData as Switch;
                        // The switch value is cast to int and parsed into a SwitchStatus, which is
                        // then applied together with the reset flag.
                        tempSwitchStatus = MetrologyBase.Electricity.SwitchStatus.Parse((int)switchValue.Value);

                        SetDUTSwitchStatus(t, tempSwitchStatus, isReset);


                        // The temperature at switch action is captured only when the reference
                        // device implements ISwitchChannelWithReferenceTemperature, the panel has
                        // switched and the channel temperature is present.
                        if ((WorkingTemperatureReference.CommInstance is ISwitchChannelWithReferenceTemperature)
                            && t.IsSwitchAction && tempDatas.ChannelTemperature != null && !tempDatas.ChannelTemperature.IsEmpty())
                        {
                            t.TemperatureValue = tempDatas.ChannelTemperature;
                        }
                    }
                    return true;
                });
                // Progress is recorded for the whole panel list, not only the panels being
                // calibrated.
                AddSwitchCalProcessInfo(DUTTestPanelList);
            }
        }
        #endregion
    }
}
