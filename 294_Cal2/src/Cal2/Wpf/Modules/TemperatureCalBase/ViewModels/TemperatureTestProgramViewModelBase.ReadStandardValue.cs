/*
 * Reads the reference (standard) sensor for the current set point and turns the reading into
 * collection data. The result is a CollectionDataRTD, a CollectionDataTC or a plain
 * CollectionDataBase holding the electrical value, the converted temperature and, for
 * thermocouples, the cold-junction temperature. ReadStandardValue picks the source from
 * ReferenceFeature and from the devices present: a simulated value in developer mode,
 * switch-calibration data, an external reference sensor, a temperature gauge, a multi-channel
 * collector or a multimeter behind a channel switch. Collector readings go through
 * SetStandardTestPanelData, which settles the cold junction from the coolend profile, stores the
 * data on the panel and updates StandardTemperature for the standard channel. Results land in
 * shared state (StandardTemperature, CoolendTemperature, panel TestPanelData,
 * SwitchCalibrationData) before the process log is written and UpdateControlDeviation is called.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.Device.Base;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestSolutions;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {








        /// <summary>
        /// Returns the new collection data, or null in several cases: the task stops in developer
        /// mode, a device read yields nothing, no usable device is present, the branch taken builds
        /// nothing, or any exception is thrown. rescanChannel is only read on the multi-channel
        /// collector path, where it rescans the standard channel before reading.
        /// </summary>
        public CollectionDataBase ReadStandardValue(bool rescanChannel = false)
        {
            try
            {
                // The reference's technical indicator selects the sensor conversion used below. It
                // stays null when the panel has no Reference, and the converter helper receives it
                // as is.
                TSensorTechnicalIndicator ti = null;
                if (StandardTestDataPanel.Reference != null)
                    ti = StandardTestDataPanel.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                // cd stays null unless a branch builds data, and it is what the method finally
                // returns.
                CollectionDataBase cd = null;
                #region 开发者模式
                // In developer mode no device is read; the reading is simulated from
                // CurrentTemperature. Unlike the RTD and gauge device branches, the simulated
                // branches do not store the result in StandardTestDataPanel.TestPanelData.
                if (TemperatureCalTaskManager.Instance.IsDeveloperMode)
                {
                    System.Threading.Thread.Sleep(500);
                    // Polls every 100 ms until CurrentTemperature has a value. If the task should
                    // no longer run, the method gives up with null instead of waiting.
                    while(CurrentTemperature == null)
                    {
                        if(!IsContinueRunningTask())
                            return null;
                        System.Threading.Thread.Sleep(100);
                    }
                    // The simulated reading is CurrentTemperature plus a Random.NextDouble offset
                    // in [0, 1), in the set point's unit; e.g. 100.0 with a draw of 0.37 gives
                    // 100.37.
                    StandardTemperature = new Temperature(CurrentTemperature.Value + new Random().NextDouble(),
                                                          Unit.Parse(CurrentSetPoint.Unit));
                    // Shows the standard panel's channel number whether its channel info is a main
                    // channel or a subchannel; other channel info types leave
                    // MultiplexCurrentChannelInfo unchanged.
                    if (StandardTestDataPanel.ChannelInfo is DataAcquisitionChannelInfo)
                    {
                        MultiplexCurrentChannelInfo =
                            ((DataAcquisitionChannelInfo) StandardTestDataPanel.ChannelInfo).ChannelNumber.ToString();
                    }
                    else if (StandardTestDataPanel.ChannelInfo is DataAcquisitionSubChannelInfo)
                    {
                        MultiplexCurrentChannelInfo = ((DataAcquisitionSubChannelInfo) StandardTestDataPanel.ChannelInfo).
                                                      ChannelNumber.ToString();
                    }
                    if (StandardTestDataPanel.ReferenceFeature == TemperatureReferenceFeature.RTD)
                    {
                        var ctrtd = new  CollectionDataRTD(StandardTestDataPanel);
                        // The simulated RTD electrical value is computed back from the simulated
                        // temperature through TtoE of the reference conversion and tagged with the
                        // set point's unit.
                        ctrtd.ElectricalValue =
                            PhysicalQuantity.CreateRightInstance(
                                TSensorConverterHelper.GetReferenceSensorConversion(ti).TtoE(StandardTemperature),
                                Unit.Parse(CurrentSetPoint.Unit));
                        ctrtd.TemperatureValue = StandardTemperature;
                        cd = ctrtd;
                    }
                    else if (StandardTestDataPanel.ReferenceFeature == TemperatureReferenceFeature.TemperatureGauge)
                    {
                        var ctrtd = new CollectionDataBase(StandardTestDataPanel);
                        ctrtd.TemperatureValue = StandardTemperature;
                        cd = ctrtd;
                    }
                    else if (StandardTestDataPanel.ReferenceFeature == TemperatureReferenceFeature.STC)
                    {
                        var ctrtc = new CollectionDataTC(StandardTestDataPanel);
                        ctrtc.TemperatureValue = StandardTemperature;
                        ctrtc.OriginalElectricalValue =
                        PhysicalQuantity.CreateRightInstance(
                                TSensorConverterHelper.GetReferenceSensorConversion(ti).TtoE(StandardTemperature),
                                Unit.Parse(CurrentSetPoint.Unit));
                        // Simulated thermocouple data takes the current CoolendTemperature as its
                        // cold junction.
                        ctrtc.CoolTempValue = CoolendTemperature;
                        cd = ctrtc;
                    }
                    
                }
                #endregion
                #region 非开发者模式
                else
                {
                    // For a switch calibration item whose devices offer a multi-switch or cascade
                    // reading interface, the switch data is read once up front, and the branches
                    // below can take the standard reading from it instead of reading again. A null
                    // read ends the method with null.
                    if (CurrentCalibrationItem.IsSwitchCalibrationItem())
                    {
                        if (HasReadingMultiSwitchChannelDataInterface() ||
                            HasReadingCascadeChannelDataInterface())
                        {
                            SwitchCalibrationData = ReadSwitchCalibrationDataEfficiently();
                            if(SwitchCalibrationData == null)
                                return null;
                        }
                    }
                    if (StandardTestDataPanel.ReferenceFeature == TemperatureReferenceFeature.RTD)
                    {
                        // While the set point is collecting data, normal or forced, the code waits
                        // ChannelReadingDealy from the data collection profile before reading; at
                        // other stages it reads at once.
                        if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.CollectingData ||
                            CurrentPointCalibrateProcess == SetPointCalibrateProcess.ForceCollectingData)
                            System.Threading.Thread.Sleep(
                                 CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.ChannelReadingDealy);
                        // The RTD-feature reading comes from the switch data when it was read
                        // above, otherwise from the working reference's external sensor interface.
                        DataAcquisitionChannelData dac = null;
                        if (CurrentCalibrationItem.IsSwitchCalibrationItem())
                        {
                            if (HasReadingMultiSwitchChannelDataInterface() ||
                                HasReadingCascadeChannelDataInterface())
                            {
                                dac = SwitchCalibrationData.StandardSensorChannelData;
                            }
                            else
                            {
                                // The working reference must implement
                                // IExternalReferenceTemperatureSensor; otherwise the cast throws
                                // and the catch turns that into a null result.
                                dac =
                                    ((IExternalReferenceTemperatureSensor)
                                     WorkingTemperatureReference.CommInstance).GetExternalReferenceSensorData();
                            }
                        }
                        else
                        {
                            dac = ((IExternalReferenceTemperatureSensor)WorkingTemperatureReference.CommInstance).GetExternalReferenceSensorData();
                        }
                        // A missing reading or missing channel data ends the method with null.
                        if(dac == null ||dac.ChannelData == null)
                            return null;
                        if (StandardTestDataPanel.IsRTD)
                        {
                            // Resistance is normalised to ohms before conversion, and the
                            // temperature comes out in the unit of the bound calibration point.
                            cd = new CollectionDataRTD(StandardTestDataPanel);
                            cd.ElectricalValue =
                                dac.ChannelData.ToOtherUnit(ResistanceUnit.Ohm);
                            cd.TemperatureValue =
                                TSensorConverterHelper.GetReferenceSensorConversion(ti).EtoT(
                                    dac.ChannelData.ToOtherUnit(ResistanceUnit.Ohm).Value,
                                    CurrentSetPoint.BindingCalPointTemperature.Unit);
                            // StandardTemperature is set through an as cast, so it becomes null if
                            // the converted value is not a Temperature.
                            StandardTemperature = cd.TemperatureValue as Temperature;
                        }
                        else if (StandardTestDataPanel.IsTC)
                        {
                            // The thermocouple path keeps the raw voltage and the channel's CJC
                            // temperature separately. EtoT gets the cold-junction temperature
                            // converted into the calibration point's unit, so both temperatures
                            // share one scale.
                            cd = new CollectionDataTC(StandardTestDataPanel);
                            ((CollectionDataTC) cd).OriginalElectricalValue = dac.ChannelData;
                            ((CollectionDataTC) cd).CoolTempValue = dac.CJCTemperature;
                            // The conversion is cast to TCConverterBase to reach the EtoT form
                            // that also takes a cold-junction temperature.
                            TCConverterBase cvt = TSensorConverterHelper.GetReferenceSensorConversion(ti) as TCConverterBase;
                            cd.TemperatureValue = cvt.EtoT(
                                dac.ChannelData.Value,
                                ((CollectionDataTC) cd).CoolTempValue.ToOtherUnit(
                                    CurrentSetPoint.BindingCalPointTemperature.Unit).Value,
                                CurrentSetPoint.BindingCalPointTemperature.Unit);
                            StandardTemperature = cd.TemperatureValue as Temperature;
                        }
                        // The panel keeps whatever was built; if the panel is neither RTD nor TC,
                        // cd is null and that null is stored and later returned.
                        StandardTestDataPanel.TestPanelData = cd;
                    }
                    else if (StandardTestDataPanel.ReferenceFeature == TemperatureReferenceFeature.TemperatureGauge)
                    {
                        // Same collecting-stage delay as in the RTD branch.
                        if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.CollectingData ||
                            CurrentPointCalibrateProcess == SetPointCalibrateProcess.ForceCollectingData)
                            System.Threading.Thread.Sleep(
                                CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.ChannelReadingDealy);
                        cd = new CollectionDataBase(StandardTestDataPanel);
                        // Switch data supplies the gauge temperature only for a switch item with a
                        // multi-switch reading interface whose switch data actually holds a gauge
                        // value; otherwise the gauge device is read directly.
                        if (CurrentCalibrationItem.IsSwitchCalibrationItem() &&
                            HasReadingMultiSwitchChannelDataInterface() &&
                            SwitchCalibrationData.TemperatureGaugeValue != null)
                        {
                            cd.TemperatureValue = SwitchCalibrationData.TemperatureGaugeValue;
                        }
                        else
                        {
                            // The working reference must implement ITemperatureGauge, or the cast
                            // throws and the method returns null through the catch.
                            cd.TemperatureValue = ((ITemperatureGauge) 
                                                    WorkingTemperatureReference.CommInstance).GetTemperature();
                        }
                       
                        StandardTemperature = cd.TemperatureValue as Temperature;
                        StandardTestDataPanel.TestPanelData = cd;
                    }
                    else if (StandardTestDataPanel.ReferenceFeature == TemperatureReferenceFeature.STC)
                    {
                        // In the STC feature the reading comes from a multi-channel temperature
                        // collector when one can communicate, otherwise from a multimeter; with
                        // neither, the method returns null.
                        PhysicalQuantity measuredValue = PhysicalQuantity.Empty;

                        // The collector is used only when it exists, has communication capability
                        // and implements IReadingMultiChannelData.
                        if (WorkingMultiChannelTemperatureCollector != null &&
                            HasCommunicationCapability(WorkingMultiChannelTemperatureCollector) &&
                            WorkingMultiChannelTemperatureCollector.CommInstance is IReadingMultiChannelData
                            )
                        {
                            DataAcquisitionChannelData dac = null;
                            List<DataAcquisitionChannelData> dacList = null;
                            // In switch calibration with a multi-switch interface, the standard
                            // reading is the one already held in SwitchCalibrationData and the
                            // collector is not read again.
                            if (CurrentCalibrationItem.IsSwitchCalibrationItem() &&
                                HasReadingMultiSwitchChannelDataInterface())
                            {
                                dac = SwitchCalibrationData.StandardSensorChannelData;
                            }
                            else
                            {
                                // On request, the standard channel is rescanned and the rescan is
                                // logged with the channel description. The code then waits the
                                // channel reading delay and calls the sharing device's
                                // DelayOfMultiTemperatureCollector for that channel before the
                                // next read.
                                if (rescanChannel && WorkingMultiChannelTemperatureCollector.CommInstance is IReadingMultiChannelData)
                                {
                                    var dacDevice = WorkingMultiChannelTemperatureCollector.CommInstance as IReadingMultiChannelData;
                                    dacDevice.ReScanChannel(StandardTestDataPanel.ChannelInfo);
                                    AddProcessInfo(
                                        CreateGeneralProcessInfo(
                                            string.Format(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_RESCANCHANNEL"),
                                                StandardTestDataPanel.ChannelInfo.Description),
                                            string.Format(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_RESCANCHANNEL"),
                                                StandardTestDataPanel.ChannelInfo.
                                                    Description)), false);
                                    System.Threading.Thread.Sleep(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.ChannelReadingDealy);

                                    var multiCh = SharingDeviceManager.Instance.FindSharingDevice(WorkingMultiChannelTemperatureCollector);
                                    multiCh.DelayOfMultiTemperatureCollector(StandardTestDataPanel.ChannelInfo);
                                }
                                // With several standard panels, every panel's channel is read in
                                // one pass, in parallel when the collector supports
                                // IParallelReadingMultiChannelData and otherwise one channel after
                                // another. With a single panel, only its own channel is read into
                                // dac.
                                if (StdTestPanelList.Count > 1)
                                {
                                    
                                    if (WorkingMultiChannelTemperatureCollector.CommInstance is IParallelReadingMultiChannelData)
                                    {
                                        var pDac = WorkingMultiChannelTemperatureCollector.CommInstance as IParallelReadingMultiChannelData;
                                        var channelInfos = new List<DataAcquisitionChannelInfoBase>();
                                        // The channel list follows StdTestPanelList order.
                                        StdTestPanelList.ForEach(t => channelInfos.Add(t.ChannelInfo));

                                        dacList = ParallelReadingMultiChannelData(WorkingMultiChannelTemperatureCollector.CommInstance, channelInfos);
                                    }
                                    else
                                    {
                                        dacList = new List<DataAcquisitionChannelData>();
                                        // The sequential fallback does one read per panel, so
                                        // dacList has one entry per panel in panel order; null
                                        // entries are handled in the loop below.
                                        StdTestPanelList.ForEach(t => dacList.Add(ReadingMultiCollectorData(WorkingMultiChannelTemperatureCollector.CommInstance, t.ChannelInfo)));
                                    }
                                }
                                else
                                {
                                    dac = ReadingMultiCollectorData(WorkingMultiChannelTemperatureCollector.CommInstance, StandardTestDataPanel.ChannelInfo);

                                }
                                
                            }
                            // dac and dacList are filled by exclusive paths; if neither holds
                            // anything, the method returns null.
                            if (dac == null && dacList == null)
                                return null;

                            if (dac != null)
                            {
                                // A single reading goes straight through SetStandardTestPanelData
                                // for the standard panel.
                                cd = SetStandardTestPanelData(StandardTestDataPanel, dac, ti);
                            }
                            else if (dacList != null)
                            {
                              
                                // tmpCds keeps one slot per dacList entry. Failed or unmatched
                                // entries get null, so positions still line up with dacList.
                                var tmpCds = new List<CollectionDataBase>();
                                foreach (var _dac in dacList)
                                {
                                    // An entry that is null or flagged IsExistException produces
                                    // no data and updates no panel.
                                    if (_dac == null || _dac.IsExistException)
                                    {
                                        tmpCds.Add(null);
                                        continue;
                                    }
                                   
                                    // Readings are matched to panels by BindingDescription, not by
                                    // list position, and the first panel with an equal description
                                    // is used.
                                    var panel =
                                        StdTestPanelList.Where(
                                            t => t.ChannelInfo.BindingDescription == _dac.ChannelInfo.BindingDescription).FirstOrDefault();
                                    if (panel == null)
                                    {
                                        tmpCds.Add(null);
                                        continue;
                                    }
                                    // Each panel converts with its own reference's indicator, and
                                    // this assignment overwrites ti.
                                    ti = panel.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                                    cd = SetStandardTestPanelData(panel, _dac, ti);
                                    // What is added here is the result of SetStandardTestPanelData.
                                    // That call also stores its result on the panel and updates
                                    // StandardTemperature itself.
                                    tmpCds.Add(cd);
                                }
                                // The result is the slot for the first dacList entry. It is null
                                // if that reading failed or matched no panel, even when later
                                // readings succeeded.
                                cd = tmpCds.FirstOrDefault();
                            }
                        }
                        else if (WorkingMultimeter!=null&&HasCommunicationCapability(WorkingMultimeter)
                            && WorkingMultimeter.CommInstance is IMultimeter)
                        {
                            // The multimeter path reads only when the standard panel has a
                            // Reference; without one, cd stays null.
                            if (StandardTestDataPanel.Reference != null)
                            {
                               
                                // The meter is configured for the reference and the multiplex
                                // switch is moved to the standard channel before any reading is
                                // taken.
                                SetReferenceMeasuringGear(StandardTestDataPanel);
                                MultiplexChangeChannel(StandardTestDataPanel.ChannelInfo);
                                if (StandardTestDataPanel.IsTC)
                                {
                                    // An empty or null meter reading ends the method with null.
                                    measuredValue = GetMultimeterMeasuringValue(true);
                                    if (measuredValue == null || measuredValue.IsEmpty())
                                        return null;
                                    // The cold junction is CoolendTemperature for an inner-CJC
                                    // channel, otherwise the fixed cool temperature from the
                                    // coolend profile.
                                    cd = new CollectionDataTC(StandardTestDataPanel);
                                    ((CollectionDataTC)cd).OriginalElectricalValue = measuredValue;
                                    ((CollectionDataTC)cd).CoolTempValue =
                                        StandardTestDataPanel.ChannelInfo.CJCType == CJCType.InnerCJC
                                            ? CoolendTemperature
                                            : CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                                    cd.TemperatureValue = TSensorConverterHelper.GetReferenceSensorTemperature(ti, measuredValue,((CollectionDataTC)cd).CoolTempValue, CurrentSetPoint.BindingCalPointTemperature.Unit);
                                    StandardTemperature = cd.TemperatureValue as Temperature;
                                }
                                else if (StandardTestDataPanel.IsRTD)
                                {
                                    // Current commutation is only considered when the device under
                                    // test is an RTD; otherwise the meter is read once with true,
                                    // as in the TC path.
                                    var multChanCurrentSwitchCom = WorkingMultiplexChannelSwitch != null
                                        ? WorkingMultiplexChannelSwitch.CommInstance as ICurrentCommutation
                                        : null;
                                    var meterCurrentCommutationCom =
                                        WorkingMultimeter.CommInstance as ICurrentCommutation;
                                    if (CalibrationTask.UUTType.IsRTD())
                                    {
                                        // When the meter reports HardwareCurrentCommutation,
                                        // software commutation is off and the code only waits
                                        // DelayOfReversingCurrent before a plain read.
                                        var isHardwareCommutation = meterCurrentCommutationCom!=null
                                                                    && meterCurrentCommutationCom.HardwareCurrentCommutation;
                                        // Software commutation needs every one of these: no
                                        // hardware commutation, a channel switch with the current
                                        // commutation interface, compatibility with this
                                        // multimeter, and support for the commutation command.
                                        var isSupportCommutate = !isHardwareCommutation && multChanCurrentSwitchCom != null &&
                                            multChanCurrentSwitchCom.IsCompatibleWithSpecifiedMultimeter(
                                                WorkingMultimeter.CommInstance) &&multChanCurrentSwitchCom.IsSupportCurrentCommutationCommand;
                                        // A reversing delay of 0 turns software commutation off;
                                        // e.g. a capable switch with delay 0 still goes to a plain
                                        // GetMultimeterMeasuringValue() read.
                                        if (CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.
                                                DelayOfReversingCurrent == 0)
                                        {
                                            isSupportCommutate = false;
                                        }
                                        if (isHardwareCommutation)
                                            System.Threading.Thread.Sleep(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.
                                                DelayOfReversingCurrent);
                                        measuredValue = isSupportCommutate
                                                            ? MeasureRTDWithCommutate(multChanCurrentSwitchCom)
                                                            : GetMultimeterMeasuringValue();
                                    }
                                    else
                                    {
                                        measuredValue = GetMultimeterMeasuringValue(true);
                                    }

                                    if (measuredValue == null || measuredValue.IsEmpty())
                                        return null;
                                    // The multimeter RTD result is a plain CollectionDataBase, not
                                    // a CollectionDataRTD, so the RTD log block after the branches
                                    // does not run for it, and it is not stored in TestPanelData
                                    // here.
                                    cd = new CollectionDataBase(StandardTestDataPanel);
                                    TSensorConverterBase cvt =
                                        TSensorConverterHelper.GetReferenceSensorConversion(ti);
                                    cd.ElectricalValue = measuredValue;
                                    // The temperature comes from GetReferenceSensorTemperature
                                    // with the measured value, the reference's indicator and the
                                    // calibration point's unit.
                                    cd.TemperatureValue = cd.TemperatureValue =
                                        TSensorConverterHelper.GetReferenceSensorTemperature(ti, cd.ElectricalValue, CurrentSetPoint.BindingCalPointTemperature.Unit);

                                    StandardTemperature = cd.TemperatureValue as Temperature;
                                }
                            }
                        }
                        else
                        {
                            // With no usable collector or multimeter, nothing is read and the
                            // result is null.
                            return null;
                        }
                    }

                }
                #endregion
                // Post-processing runs only when the data type and the standard panel type agree:
                // TC data on a TC panel, or RTD data on an RTD panel.
                if (cd is CollectionDataTC)
                {
                    if (StandardTestDataPanel.IsTC)
                    {
                        TSensorConverterBase cvt = TSensorConverterHelper.GetReferenceSensorConversion(ti);
                        if (cvt != null)
                        {
                            // For this one view, the raw voltage is reported as the electrical
                            // value with no cold-junction compensation, and the temperature
                            // computed above is kept.
                            if (View == "Cal2UI_TemperatureTestProgram_General_STC_TestProgramUserControl")
                            {
                                ((CollectionDataTC)cd).ElectricalValue = ((CollectionDataTC)cd).OriginalElectricalValue;
                            }
                            else if (((CollectionDataTC)cd).OriginalElectricalValue != null
                                && ((CollectionDataTC)cd).CoolTempValue != null)
                            {
                                // Cold-junction compensation converts the cold-junction
                                // temperature to its equivalent voltage, adds it to the raw
                                // reading and recomputes the temperature from the sum. For
                                // example, a raw 4.0 with TtoE(cold junction) = 1.0 gives 5.0 in
                                // the reference's electric unit, and EtoT(5.0) becomes the
                                // temperature. StandardTemperature keeps the value assigned
                                // earlier.
                                double coolMv = cvt.TtoE(((CollectionDataTC)cd).CoolTempValue as Temperature);
                                ((CollectionDataTC)cd).ElectricalValue = PhysicalQuantity.CreateRightInstance(((CollectionDataTC)cd).OriginalElectricalValue.Value + coolMv, StandardTestDataPanel.Reference.ElectricUnitString);
                                cd.TemperatureValue = cvt.EtoT(((CollectionDataTC)cd).ElectricalValue.Value, CurrentSetPoint.BindingCalPointTemperature.Unit);
                            }
                            else
                            {
                                ((CollectionDataTC)cd).ElectricalValue = PhysicalQuantity.Empty;

                            }
                            // The log entry records the raw voltage, cold-junction temperature,
                            // compensated voltage, temperature, unit and channel description.
                            AddProcessInfo(CreateChannelDataProcessInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_REFERENCEVALUE"),
                                    ((CollectionDataTC)cd).OriginalElectricalValue.Value,
                                    ((CollectionDataTC)cd).CoolTempValue.Value,
                                    ((CollectionDataTC)cd).ElectricalValue.Value,
                                    cd.TemperatureValue.Value,
                                    ((CollectionDataTC)cd).ElectricalValue.Unit.Display,
                                    StandardTestDataPanel.ChannelInfo != null ? StandardTestDataPanel.ChannelInfo.Description : null,
                                    LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE")),false);
                        }
                    }
                }
                else if (cd is CollectionDataRTD)
                {
                    if (StandardTestDataPanel.IsRTD)
                    {
                        // An RTD has no cold junction, so the log passes NaN in that slot and the
                        // electrical value in both the raw and final positions.
                        AddProcessInfo(CreateChannelDataProcessInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_REFERENCEVALUE"),
                                    ((CollectionDataRTD)cd).ElectricalValue.Value,
                                    double.NaN,
                                    ((CollectionDataRTD)cd).ElectricalValue.Value,
                                    ((CollectionDataRTD)cd).TemperatureValue.Value,
                                    ((CollectionDataRTD)cd).ElectricalValue.Unit.Display,
                                    StandardTestDataPanel.ChannelInfo != null ? StandardTestDataPanel.ChannelInfo.Description : null,
                                    LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE")),false);
                    }

                }
                // Early null returns skip UpdateControlDeviation, but every path that gets this
                // far calls it, even when cd is null.
                UpdateControlDeviation();
                return cd;
            }
            catch (Exception ex)
            {
                // ThreadAbortException is not logged, and every caught exception makes the method
                // return null.
                if (!(ex is System.Threading.ThreadAbortException))
                    Cal2Logger.Instance.Exception(ex);
                return null;
            }
            
        }

        /// <summary>
        /// Builds TC or RTD collection data for one panel from a collector channel reading and
        /// resolves its cold junction from the coolend profile. It stores the data on that panel,
        /// updates StandardTemperature when the panel is on the standard panel's channel, and
        /// returns the data with the reading's exception flag copied.
        /// </summary>
        private CollectionDataBase SetStandardTestPanelData(StandardDeviceTestPanel standardTestDataPanel, DataAcquisitionChannelData dac, TSensorTechnicalIndicator ti)
        {
            CollectionDataBase cd = null;
            if (standardTestDataPanel.IsTC)
            {
                cd = new CollectionDataTC(standardTestDataPanel);
                ((CollectionDataTC)cd).OriginalElectricalValue = dac.ChannelData;
                ((CollectionDataTC)cd).CoolTempValue = dac.CJCTemperature;
                // With device sharing off and inner coolend auto-measure on, the channel's CJC
                // reading becomes the shared CoolendTemperature, which the branches below may then
                // use.
                if (!CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.EnabledDeviceShareStrategy &&
                    CurrentSetPoint.SubscribedTestSolution.CoolendProfile.EnableInnerCoolend &&
                     CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure)
                    CoolendTemperature = dac.CJCTemperature;
                // Picks the cold junction. When the cool panel needs channel configuration, the
                // senior model follows the channel's selected CJC type: inner uses
                // CoolendTemperature, fixed uses the profile value, and any other type keeps the
                // channel's CJC reading. The simple model uses CoolendTemperature for auto-measure
                // without inner coolend and the fixed value otherwise. Without channel
                // configuration, the CJC reading is kept unless auto-measure is off, which forces
                // the fixed value.
                if (CoolTestDataPanel.IsNeedConfigChannel)
                {
                    if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.IsSeniorCJCConfigModel)
                    {
                        if (standardTestDataPanel.ChannelInfo.ChannelProfile.SelectedCJCType.Type ==
                            CJCType.InnerCJC)
                        {
                            ((CollectionDataTC)cd).CoolTempValue = CoolendTemperature;
                        }
                        else if (standardTestDataPanel.ChannelInfo.ChannelProfile.SelectedCJCType.Type ==
                            CJCType.FixCJC)
                        {
                            ((CollectionDataTC)cd).CoolTempValue = CurrentSetPoint.SubscribedTestSolution.
                                CoolendProfile.FixedCoolTemperature;
                        }
                    }
                    else
                    {
                        if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure &&
                            !CurrentSetPoint.SubscribedTestSolution.CoolendProfile.EnableInnerCoolend)
                        {
                            ((CollectionDataTC)cd).CoolTempValue = CoolendTemperature;
                        }
                        else
                        {
                            ((CollectionDataTC)cd).CoolTempValue = CurrentSetPoint.SubscribedTestSolution.
                                CoolendProfile.FixedCoolTemperature;
                        }
                    }
                }
                else
                {
                    if (!CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure)
                    {
                        ((CollectionDataTC)cd).CoolTempValue = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                    }
                }

                // A missing voltage or cold junction cannot be converted, so the temperature
                // becomes PhysicalQuantity.Empty and, on the standard channel, StandardTemperature
                // becomes Temperature.Empty.
                if (((CollectionDataTC)cd).OriginalElectricalValue == null ||
                    ((CollectionDataTC)cd).CoolTempValue == null)
                {
                    cd.TemperatureValue = PhysicalQuantity.Empty;
                    standardTestDataPanel.TestPanelData = cd;
                    // This compares against the standard panel's channel number, so in the
                    // multi-panel loop only the panel on that channel changes StandardTemperature;
                    // e.g. with panels on channels 3 and 5 and the standard on 3, only channel 3's
                    // data sets it.
                    if (standardTestDataPanel.ChannelInfo.ChannelNumber == StandardTestDataPanel.ChannelInfo.ChannelNumber)
                        StandardTemperature = Temperature.Empty;
                }
                else
                {
                    // The conversion uses the raw channel data, the cold junction settled above
                    // and the bound calibration point's unit.
                    cd.TemperatureValue = TSensorConverterHelper.GetReferenceSensorTemperature(ti, dac.ChannelData,((CollectionDataTC)cd).CoolTempValue, CurrentSetPoint.BindingCalPointTemperature.Unit);
                    standardTestDataPanel.TestPanelData = cd;
                    if (standardTestDataPanel.ChannelInfo.ChannelNumber == StandardTestDataPanel.ChannelInfo.ChannelNumber)
                        StandardTemperature = cd.TemperatureValue as Temperature;
                }
            }
            else if (standardTestDataPanel.IsRTD)
            {
                // The stored RTD electrical value is in ohms, while the temperature is converted
                // from the channel data as read.
                cd = new CollectionDataRTD(standardTestDataPanel);
                cd.ElectricalValue = dac.ChannelData.ToOtherUnit(ResistanceUnit.Ohm);
                cd.TemperatureValue = TSensorConverterHelper.GetReferenceSensorTemperature(ti, dac.ChannelData, CurrentSetPoint.BindingCalPointTemperature.Unit);
                standardTestDataPanel.TestPanelData = cd;
                if (standardTestDataPanel.ChannelInfo.ChannelNumber == StandardTestDataPanel.ChannelInfo.ChannelNumber)
                    StandardTemperature = cd.TemperatureValue as Temperature;
            }
            // Carries the reading's IsExistException flag onto the data, so callers see that the
            // channel reported an exception.
            cd.IsExistException = dac.IsExistException;
            return cd;
        }
    }
}
