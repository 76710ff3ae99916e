/*
 * Part of the temperature calibration view model that prepares the reference instruments, the
 * temperature field device and the current set point before readings are taken.
 * InitCurrentSetPoint resolves the working devices from the set point's test solution and builds
 * the standard device panels. If the set point has no references it can call
 * AutoGetMultiChannelReferences, which merges the sensors reported by the multi-channel collector
 * with stored lab device records and rebuilds the panels through InitStandardTestDataPanel.
 * InitializeTemperatureReference and InitializeTemperatureField then open and initialize
 * communication, using the working devices and panels that InitCurrentSetPoint assigns. Both share
 * the initializedDevices set, so a device's communication is opened once and later calls only
 * re-run device initialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Data;
using System.Collections.ObjectModel;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase;
namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// 温度测试缺省视图模型基类。
    /// </summary>
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        /// <summary>
        /// 自动获取多通道的参数
        /// </summary>
        public void AutoGetMultiChannelReferences()
        {
            // The cast yields null when the collector's comm instance does not implement
            // IChannelTemperatureSensor. Sensors are fetched only for thermostatic bath or
            // calibration furnace tasks; for any other UUT type the method does nothing.
            IChannelTemperatureSensor target = WorkingMultiChannelTemperatureCollector.CommInstance as IChannelTemperatureSensor;
            if (target != null && (this.CalibrationTask.UUTType.UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH || this.CalibrationTask.UUTType.UUTTypeID == UUTTypeConstant.T_CALIBRATION_FURNACE))
            {
                try
                {
                    // The flag is reset on the sensor before the collector is initialized through
                    // the shared-device check below.
                    target.IsSetChannelProfile = false;
                    List<LabDevice> NewLabDevices = new List<LabDevice>();
                    // The collector is initialized inside VerifyShareDeviceCommunication. The
                    // StringBuilder passed here is created inline and not kept, so any text it
                    // gathers is not shown by this method. On failure the method returns before
                    // any lab device is read or saved.
                    bool successForInit = VerifyShareDeviceCommunication(WorkingMultiChannelTemperatureCollector, () =>
                    {
                        return InitializeMultiChannelTemperatureCollector();
                    }, new StringBuilder());
                    if (!successForInit)
                    {
                        return;
                    }
                    // This is the same object as target, cast again.
                    List<TemperatureSensorInfo> sensorInfos = (this.WorkingMultiChannelTemperatureCollector.CommInstance as IChannelTemperatureSensor).GetTemperatureSensorInfo();
                    foreach (TemperatureSensorInfo info in sensorInfos)
                    {
                        // Null entries in the reported list are skipped, so they produce no lab
                        // device and do not shift the order of the others.
                        if (info == null)
                        {
                            continue;
                        }
                        else
                        {
                            // Sensors are matched to stored records by serial number under the
                            // TemperatureSensor device type. A sensor with no stored record gets a
                            // new LabDevice built from the reported info.
                            LabDevice labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(Device.Base.DeviceType.TemperatureSensor, info.SerialNumber);
                            if (labDevice == null)
                            {
                                labDevice = LabDevice.CreateInstanceFromTemperatureSensorInfo(info);
                            }
                            else
                            {
                                // For a known sensor, only the first stored indicator is used. Its
                                // grade, correction list, uncertainty, decimal digits, certificate
                                // uncertainty and KofUncertainty are copied onto the indicator the
                                // sensor reported. This keeps the stored values rather than the
                                // hardware values. For example, if the stored grade is A, the
                                // reported indicator leaves this block with grade A whatever the
                                // sensor itself reported.
                                TTechnicalIndicatorBase storeTechnicalIndicator = labDevice.TechnicalIndicatorManager.TechnicalIndicators.FirstOrDefault() as TTechnicalIndicatorBase;
                                TTechnicalIndicatorBase newTechnical = info.TechnicalIndicator;
                                if (storeTechnicalIndicator != null && newTechnical != null)
                                {
                                    newTechnical.Grade = storeTechnicalIndicator.Grade;
                                    newTechnical.CorrectionList = storeTechnicalIndicator.CorrectionList;
                                    newTechnical.Uncertainty = storeTechnicalIndicator.Uncertainty;
                                    newTechnical.DecimalDigits = storeTechnicalIndicator.DecimalDigits;
                                    newTechnical.TDecimalDigits = storeTechnicalIndicator.TDecimalDigits;
                                    newTechnical.UncertaintyOfCertificate = storeTechnicalIndicator.UncertaintyOfCertificate;
                                    newTechnical.KofUncertainty = storeTechnicalIndicator.KofUncertainty;
                                }
                                // This is tested apart from the null check above, so an SPRT W100
                                // value is carried over whenever both the stored and the reported
                                // indicator are SPRT indicators.
                                if (storeTechnicalIndicator is SPRTTechnicalIndicator && newTechnical is SPRTTechnicalIndicator)
                                {
                                    (newTechnical as SPRTTechnicalIndicator).W100 = (storeTechnicalIndicator as SPRTTechnicalIndicator).W100;
                                }
                                // The stored indicator list is emptied before the record is
                                // updated from info, whose indicator now carries the copied
                                // values.
                                labDevice.TechnicalIndicatorManager.TechnicalIndicators.Clear();
                                labDevice.UpdateTemperatureSensorInfo(info);
                            }
                            NewLabDevices.Add(labDevice);
                        }
                    }
                    // Saving and the panel rebuild happen only when at least one non-null sensor
                    // was read. With none, the existing panels and set point references stay as
                    // they were.
                    if (NewLabDevices.Count != 0)
                    {
                        // All collected devices, new and updated, are saved in one call.
                        LabDeviceDAO.Save(NewLabDevices, 1);
                        // The panels are rebuilt with one panel per device, and the first device's
                        // panel becomes StandardTestDataPanel.
                        InitStandardTestDataPanel(NewLabDevices);
                        // References are set only when there are at least two devices. With
                        // exactly one, the set point is left unchanged. The order follows the
                        // reported list with nulls removed. For example, sensors [s1, null, s3]
                        // give Reference = s1 and Reference2 = s3.
                        if (NewLabDevices.Count >= 2)
                        {
                            this.CurrentSetPoint.ReferenceID = NewLabDevices[0].DeviceID;
                            this.CurrentSetPoint.Reference = NewLabDevices[0];
                            this.CurrentSetPoint.ReferenceID2 = NewLabDevices[1].DeviceID;
                            this.CurrentSetPoint.Reference2 = NewLabDevices[1];
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is logged and swallowed. Because the method returns nothing,
                    // callers cannot tell that it failed. Devices already saved stay saved.
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }
        /// <summary>
        /// 初始化标准器。
        /// </summary>
        public virtual bool InitializeTemperatureReference()
        {
            // Returns false after showing a message when the reference cannot be used, and true
            // otherwise, including when there is nothing to communicate with.
            try
            {
                // For a bath or furnace whose collector is a channel sensor, no communication with
                // WorkingTemperatureReference is attempted. Only the panels built earlier are
                // validated.
                if (CalibrationTask.UUTType.UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH || CalibrationTask.UUTType.UUTTypeID == UUTTypeConstant.T_CALIBRATION_FURNACE)
                {
                    if (WorkingMultiChannelTemperatureCollector != null && WorkingMultiChannelTemperatureCollector.CommInstance is IChannelTemperatureSensor)
                    {
                        // At least two standard panels are required in this mode.
                        if (StdTestPanelList.Count < 2)
                        {
                            ShowModalResxError("LANG_MODULE_TESTCENTER_DEVICEDOESNOTMEETTESTREQUIREMENTS", "");
                            return false;
                        }
                        // Every panel must have a reference whose ElectricUnit equals that of the
                        // main panel's reference. A null main reference fails the check for every
                        // panel. The list has at least two entries here, so All cannot pass on an
                        // empty list. This failure is reported with ShowModalInfo rather than an
                        // error dialog.
                        if (!StdTestPanelList.All(t => t.Reference != null && StandardTestDataPanel.Reference != null && t.Reference.ElectricUnit == StandardTestDataPanel.Reference.ElectricUnit))
                        {
                            ShowModalInfo(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TESTSOLUTION_REFERENCE_REPEATOUTPUT"));
                            return false;
                        }
                        return true;
                    }
                }

                // The initialization argument asks for the ITemperatureReference interface for the
                // task's UUT type. The same argument is used for both the requirement check and
                // device initialization.
                var args = new Device.Base.DeviceInitializationArgument();
                args.UUTType = CalibrationTask.UUTType;
                args.InterfaceTypes = new List<Type>() { typeof(Device.Interfaces.Temperatures.ITemperatureReference) };
                // A reference without communication capability skips the whole block, and the
                // method returns true.
                if (HasCommunicationCapability(WorkingTemperatureReference))
                {
                    // Developer mode returns success before any requirement check, port opening or
                    // device query.
                    if(TemperatureCalTaskManager.Instance.IsDeveloperMode)
                        return true;
                    if (!this.WorkingTemperatureReference.CommInstance.IsMeetTestRequirements(args))
                    {
                        DispatcherInvoke(new Action(() =>
                        {
                            //not meet
                            ShowModalResxError("LANG_MODULE_TESTPROGRAME_DEVICEDOESNOTMEETTESTREQUIREMENTS", "");
                        }));
                        return false;
                    }
                    // The communication channel is opened only on the first successful call for
                    // this device. Later calls go straight to InitializeDevice.
                    if (!initializedDevices.Contains(WorkingTemperatureReference))
                    {
                        WorkingTemperatureReference.CommInstance.InitializeCommunication(WorkingTemperatureReference.CurrentCommunicationConfig);
                        // When Open fails or IsExist reports the device missing, the instance is
                        // closed and disposed. Errors during that cleanup are only logged. A
                        // communication error naming the device is then shown. The device is not
                        // added to initializedDevices, so the next call tries to open it again.
                        if (WorkingTemperatureReference.CommInstance.Open() == false || WorkingTemperatureReference.CommInstance.IsExist() == false)
                        {
                            try
                            {
                                WorkingTemperatureReference.CommInstance.Close();
                                WorkingTemperatureReference.CommInstance.Dispose();
                            }
                            catch (Exception ex)
                            {
                                Cal2Logger.Instance.Exception(ex);
                            }
                            //Communication is not on.                 
                            DispatcherInvoke(new Action(() =>
                            {
                                ShowModalResxError("LANG_MODULE_TESTCENTER_DEVICE_COMMUNICATION_ERROR", ":" + WorkingTemperatureReference.DeviceNameWithSequenceNumber);
                            }));
                            return false;
                        }
                        else
                        {
                            initializedDevices.Add(WorkingTemperatureReference);
                        }
                    }

                    // Device initialization runs on every call, even when communication was
                    // already open.
                    if (!WorkingTemperatureReference.CommInstance.InitializeDevice(args))
                    {
                        DispatcherInvoke(new Action(() =>
                        {
                            ShowModalResxError("LANG_MODULE_TESTPROGRAME_INITIALIZEDEVICEFAILED", "");
                        }));
                        return false;
                    }

                    // Either cast may be null. The external-sensor path below is taken only for an
                    // external sensor, and the gauge path only when the panel is not already in
                    // external mode.
                    var externalSensor = WorkingTemperatureReference.CommInstance as IExternalReferenceTemperatureSensor;
                    var gauge = WorkingTemperatureReference.CommInstance as ITemperatureGauge;
                    if (externalSensor != null)
                    {
                        // The external sensor is queried only when EnabledInnerControlTemperature
                        // is explicitly false (null skips it), the set point is not
                        // auto-configured and developer mode is off. An offline sensor is passed
                        // over silently. An online but disabled sensor is an error.
                        if (this.CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.EnabledInnerControlTemperature.HasValue && !this.CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.EnabledInnerControlTemperature.Value)
                        {
                            if (!CurrentSetPoint.IsAutoConfigExternalSensor)
                            {
                                if (!TemperatureCalTaskManager.Instance.IsDeveloperMode)
                                {
                                    TemperatureExternalSensorState externalSensorState = externalSensor.GetfExternalReferenceSensorAvailableState();
                                    if (externalSensorState.Online)
                                    {
                                        if (!externalSensorState.Enable)
                                        {
                                            DispatcherInvoke(new Action(() =>
                                            {
                                                ShowModalResxError("LANG_MODULE_TESTPROGRAME_EXTERNAL_SENSOR_ERROR_MSG", "");
                                            }));
                                            return false;
                                        }
                                        // If the sensor returns no info, the panels are left as
                                        // they are. Otherwise its record is looked up by serial
                                        // number or created. A new record's indicator takes its
                                        // decimal digits from ControllerDisplayDecimals, cast to
                                        // short.
                                        TemperatureSensorInfo sensorInfo = externalSensor.GetExternalReferenceSensorInfo();
                                        if (sensorInfo != null)
                                        {
                                            LabDevice labdevice = LabDeviceDAO.GetLabDeviceByDeviceNo(Device.Base.DeviceType.TemperatureSensor, sensorInfo.SerialNumber);
                                            if (labdevice == null)
                                            {
                                                labdevice = LabDevice.CreateInstanceFromTemperatureSensorInfo(sensorInfo);
                                                TSensorTechnicalIndicator techIndicator = labdevice.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                                                if (techIndicator != null)
                                                    techIndicator.DecimalDigits = (short)ControllerDisplayDecimals;
                                            }
                                            else
                                            {
                                                labdevice.UpdateTemperatureSensorInfo(sensorInfo);
                                            }
                                            // The record is saved whether it is new or updated.
                                            // The save result is not checked.
                                            LabDeviceDAO.Save(labdevice);
                                            // The main panel switches to external-sensor mode with
                                            // automatic reading and no channel configuration. The
                                            // same lab device becomes the reference of both the
                                            // set point and the panel.
                                            this.StandardTestDataPanel.ReferenceFeature = TemperatureReferenceFeature.ExternalReferenceTemperatureSensor;
                                            this.StandardTestDataPanel.IsNeedConfigChannel = false;
                                            this.StandardTestDataPanel.SupportAutoReadingReference = true;
                                            this.CurrentSetPoint.Reference = this.StandardTestDataPanel.Reference = labdevice;
                                            // The second panel copies only the mode flags, not the
                                            // reference.
                                            if (this.IsShowSecondReference)
                                            {
                                                this.StandardTestDataPanel2.ReferenceFeature = this.StandardTestDataPanel.ReferenceFeature;
                                                this.StandardTestDataPanel2.IsNeedConfigChannel = this.StandardTestDataPanel.IsNeedConfigChannel;
                                                this.StandardTestDataPanel2.SupportAutoReadingReference = this.StandardTestDataPanel.SupportAutoReadingReference;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // This holds after the branch above, or when the panel was already in external
                    // mode from an earlier call.
                    if (this.StandardTestDataPanel.ReferenceFeature == TemperatureReferenceFeature.ExternalReferenceTemperatureSensor)
                    {
                        this.WorkingTemperatureReference.LabDeviceInfo = this.DetectAndAddReference(this.WorkingTemperatureReference);
                        this.StandardTestDataPanel.SupportAutoReadingReference = true;
                        if (this.IsShowSecondReference)
                        {
                            this.StandardTestDataPanel2.SupportAutoReadingReference = this.StandardTestDataPanel.SupportAutoReadingReference;
                        }
                    }
                    else if (gauge != null)
                    {
                        // Gauge mode needs no channel configuration. The second panel mirrors the
                        // mode.
                        this.StandardTestDataPanel.ReferenceFeature = TemperatureReferenceFeature.TemperatureGauge;
                        this.StandardTestDataPanel.IsNeedConfigChannel = false; 

                        if (this.IsShowSecondReference)
                        {
                            this.StandardTestDataPanel2.ReferenceFeature = this.StandardTestDataPanel.ReferenceFeature;
                            this.StandardTestDataPanel2.IsNeedConfigChannel = this.StandardTestDataPanel.IsNeedConfigChannel; 
                        }
                        // If the device code is empty, the panel's reference is left untouched.
                        string deviceNo = "";
                        if (!TemperatureCalTaskManager.Instance.IsDeveloperMode)
                        {
                            deviceNo = WorkingTemperatureReference.CommInstance.GetDeviceCode();
                        }
                        if (!string.IsNullOrEmpty(deviceNo))
                        {
                            // The stored record is looked up by the device code. The second panel
                            // gets the same reference, even when it is null.
                            this.StandardTestDataPanel.Reference = LabDeviceDAO.GetLabDeviceByDeviceNo(WorkingTemperatureReference.ID, deviceNo);
                            this.StandardTestDataPanel.SupportAutoReadingReference = true;

                            if (this.IsShowSecondReference)
                            {
                                this.StandardTestDataPanel2.Reference = this.StandardTestDataPanel.Reference;
                                this.StandardTestDataPanel2.SupportAutoReadingReference = this.StandardTestDataPanel.SupportAutoReadingReference;
                            }
                            // With no stored record, a new lab device is created from the working
                            // device and given the code. If the gauge reports a non-empty range, a
                            // gauge indicator holding that range is set, and the technical
                            // specification XML is rebuilt from it.
                            if (this.StandardTestDataPanel.Reference == null)
                            {
                                var newLabDevice = WorkingTemperatureReference.CreateLabDeviceInstance();
                                newLabDevice.DeviceNo = deviceNo;
                                if (gauge != null)
                                {
                                    var range = gauge.GetTemperatureRange();
                                    if (!range.IsEmpty())
                                    {
                                        var indicator = new TGaugeTechnicalIndicator();
                                        indicator.Range = range;
                                        newLabDevice.TechnicalIndicatorManager.SetTechnicalIndicator(indicator);
                                        newLabDevice.TechnicalSpecification = newLabDevice.TechnicalIndicatorManager.BuildXml();
                                    }
                                }
                                // The new device becomes the reference of the working device, the
                                // set point and the main panel only if the save succeeds.
                                // Otherwise the panel reference stays null.
                                if (LabDeviceDAO.Save(newLabDevice) == true)
                                {
                                    this.WorkingTemperatureReference.LabDeviceInfo = this.CurrentSetPoint.Reference = this.StandardTestDataPanel.Reference = newLabDevice;
                                }
                            }
                        }
                    }
                }

                // Also reached when the reference has no communication capability, or when no
                // sensor or gauge branch applied.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as failure.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// 初始化温场。
        /// </summary>
        public virtual bool InitializeTemperatureField()
        {
            try
            {
                // Same sequence as the reference setup, but the argument asks for the
                // ITemperatureField interface.
                var args = new Device.Base.DeviceInitializationArgument();
                args.UUTType = CalibrationTask.UUTType;
                args.InterfaceTypes = new List<Type>() { typeof(Device.Interfaces.Temperatures.ITemperatureField) };
                if (HasCommunicationCapability(WorkingThermostat))
                {
                    // Developer mode returns success before any requirement check, port opening or
                    // device query.
                    if (TemperatureCalTaskManager.Instance.IsDeveloperMode)
                        return true;
                    if (!this.WorkingThermostat.CommInstance.IsMeetTestRequirements(args))
                    {
                        ShowModalResxError("LANG_MODULE_TESTPROGRAME_DEVICEDOESNOTMEETTESTREQUIREMENTS", "");
                        return false;
                    }
                    if (!initializedDevices.Contains(WorkingThermostat))
                    {
                        WorkingThermostat.CommInstance.InitializeCommunication(WorkingThermostat.CurrentCommunicationConfig);
                        // When the bath does not open or answer, an error is shown and false is
                        // returned, so the keyboard is not locked and the bath is not marked as
                        // initialized.
                        if (WorkingThermostat.CommInstance.Open() == false || WorkingThermostat.CommInstance.IsExist() == false)
                        {
                            //Communication is not on.                 
                            ShowModalError(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DEVICE_COMMUNICATION_ERROR") + ":" + WorkingThermostat.DeviceNameWithSequenceNumber);
                            return false;
                        }
                        // The keyboard is locked only when communication is first opened, together
                        // with marking the device as initialized. A device that fails to open is
                        // neither locked nor marked.
                        WorkingThermostat.CommInstance.LockKeyboard(true);
                        initializedDevices.Add(WorkingThermostat);
                    }
                    // Device initialization runs on every call, even when communication was
                    // already open.
                    if (!WorkingThermostat.CommInstance.InitializeDevice(args))
                    {
                        ShowModalResxError("LANG_MODULE_TESTPROGRAME_INITIALIZEDEVICEFAILED", "");
                        return false;
                    }
                    // The rated range and the set-point range are converted to the unit of the set
                    // point's bound temperature. A null range leaves the previous value, which is
                    // Empty after InitCurrentSetPoint. If the converted object is not a
                    // TemperatureRange, the 'as' cast stores null.
                    TemperatureRange range = (WorkingThermostat.CommInstance as ITemperatureField).GetTemperatureFieldRatedRange();
                    if (range != null)
                        ControlTemperatureRange = range.ToOtherUnit(CurrentSetPoint.BindingCalPointTemperature.Unit) as TemperatureRange;
                    range = (WorkingThermostat.CommInstance as ITemperatureField).GetTemperatureFieldSetPointRange();
                    if (range != null)
                        ControlSetPointTemperatureRange = range.ToOtherUnit(CurrentSetPoint.BindingCalPointTemperature.Unit) as TemperatureRange;
                    // The lab device record is detected only once. An existing LabDeviceInfo is
                    // kept.
                    if (this.WorkingThermostat.LabDeviceInfo == null)
                    {
                        this.WorkingThermostat.LabDeviceInfo = this.DetectAndAddReference(this.WorkingThermostat);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as failure.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// 初始化当前设定点。
        /// </summary>
        /// <param name="initializeTestSolution">指示是否初始化测试方案相关数据。</param>
        public virtual void InitCurrentSetPoint(bool initializeTestSolution)
        {
            // The arrows and the channel reading delay flag are reset on every call, even when
            // there is no current set point.
            IsShowAscTemperatureArrow = IsShowDescTemperatureArrow = false;
            isAppliedChannelReadingDelay = false;
            if (CurrentSetPoint != null)
            {
                // 是否正在切换设定点
                this.IsChangingTripSetPoint = IsChangingTripForNextSetPoint(this.CurrentSetPoint, IsAscCalibration);
                // The trip-switch state is computed first because the arrow display reads it.
                ShowSetPointTemperatureArrow();
                // The reference configuration is loaded before the test solution is read from the
                // subscribed solution.
                this.CurrentSetPoint.SubscribedTestSolution.LoadReferenceConfig();
                this.WorkingTestSolution = this.CurrentSetPoint.SubscribedTestSolution.TestSolution;
                // Channels are not needed when every DUT is a thermometer or an indicator and the
                // solution has no temperature sensor device. An empty DUT list satisfies the first
                // condition.
                IsNotNeedChannels = DUTTestPanelList.All(t => t.UUTInfo.UUTType.IsThermometer || t.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.T_INDICATOR) && WorkingTestSolution.SolutionDeviceList.All(t => t.DeviceType != Device.Base.DeviceType.TemperatureSensor);

                // A temperature control or fluctuation item, or an enabled instrument recognizer,
                // forces channels to be needed. For example, all-thermometer DUTs with no sensor
                // and a TemperatureControl item give false.
                if (CurrentCalibrationItem != null)
                    IsNotNeedChannels = IsNotNeedChannels && CurrentCalibrationItem.Type != TemperatureCalibrationItemType.TemperatureControl && CurrentCalibrationItem.Type != TemperatureCalibrationItemType.TemperatureFluctuationsAndUnit && EnableInstrumentRecognizer == false;
                // Working devices and panels are rebuilt only when requested. Otherwise only the
                // collection bindings and collect data below are refreshed.
                if (initializeTestSolution)
                {
                    //初始化温度基准（包含单温和多通道基准）
                    this.WorkingTemperatureReference = GetWorkingInterfaceDevice(WorkingTestSolution, typeof(ITemperatureReference).Name);
                    // A reference that cannot create its comm instance throws. The exception is
                    // not caught in this method.
                    if (!this.WorkingTemperatureReference.CreateCommInstance())
                    {
                        throw new ArgumentNullException("no found reference.");
                    }
                    //初始化数字表
                    this.WorkingMultimeter = GetWorkingInterfaceDevice(WorkingTestSolution, typeof(IMultimeter).Name);
                    // Sharing states are obtained for the multimeter, the collector and the
                    // channel switch. The controller and the thermostat get none here.
                    this.MultimeterState = SharingDeviceManager.Instance.GetSharingDeviceState(this.WorkingMultimeter, this);

                    //初始化多通道温度采集器
                    this.WorkingMultiChannelTemperatureCollector = GetWorkingInterfaceDevice(WorkingTestSolution, typeof(IMultiChannelTemperatureCollector).Name);
                    this.MultiChannelTemperatureCollectorState = SharingDeviceManager.Instance.GetSharingDeviceState(this.WorkingMultiChannelTemperatureCollector, this);

                    //初始化温度控制器
                    this.WorkingTemperatureController = GetWorkingInterfaceDevice(WorkingTestSolution, typeof(ITemperatureController).Name);

                    //初始化通道切换协议
                    this.WorkingMultiplexChannelSwitch = GetWorkingInterfaceDevice(WorkingTestSolution, typeof(IMultiplexChannelSwitch).Name);
                    this.MultiplexChannelSwitchState = SharingDeviceManager.Instance.GetSharingDeviceState(this.WorkingMultiplexChannelSwitch, this);

                    //初始化恒温箱
                    this.WorkingThermostat = GetWorkingInterfaceDevice(WorkingTestSolution, typeof(ITemperatureField).Name);

                    // Both ranges are reset to Empty and filled here only for a thermostat with a
                    // fixed range. Otherwise InitializeTemperatureField fills them later from the
                    // device.
                    this.ControlTemperatureRange = TemperatureRange.Empty;
                    this.ControlSetPointTemperatureRange = TemperatureRange.Empty;
                    if (this.WorkingThermostat.CreateCommInstance())
                    {
                        if ((this.WorkingThermostat.CommInstance as ITemperatureField).IsFixedTemperatureRange)
                        {
                            TemperatureRange range = (this.WorkingThermostat.CommInstance as ITemperatureField).GetTemperatureFieldRatedRange();
                            if (range != null)
                                ControlTemperatureRange = range.ToOtherUnit(CurrentSetPoint.BindingCalPointTemperature.Unit) as TemperatureRange;
                            range = (this.WorkingThermostat.CommInstance as ITemperatureField).GetTemperatureFieldSetPointRange();
                            if (range != null)
                                ControlSetPointTemperatureRange = range.ToOtherUnit(CurrentSetPoint.BindingCalPointTemperature.Unit) as TemperatureRange;
                        }
                    }

                    // A new collection replaces the previous panels before any are added.
                    StdTestPanelList = new ObservableCollection<StandardDeviceTestPanel>();

                    // References are fetched automatically only when the set point has none and
                    // the global option is on. The count is taken again afterwards, because the
                    // fetch may have set Reference and Reference2.
                    int referenceCount = this.CurrentSetPoint.GetAllReferences().Count;
                    if (referenceCount == 0 && GlobalParam.Instance.IsAutoGetReferenceParameters)
                    {
                        this.AutoGetMultiChannelReferences();
                    }
                    // With more than one reference, each reference gets its own channel-configured
                    // panel, and the first becomes the main panel. Otherwise a single panel is
                    // built for CurrentSetPoint.Reference, which may be null.
                    if (this.CurrentSetPoint.GetAllReferences().Count > 1)
                    {
                        //初始化多通道温度采集器     
                        InitStandardTestDataPanel(this.CurrentSetPoint.GetAllReferences());
                    }
                    else
                    {
                        //初始化温度测试器     
                        StandardTestDataPanel = new StandardDeviceTestPanel(this, this.CurrentSetPoint.Reference);
                        StandardTestDataPanel.ReferenceFeature = TemperatureReferenceFeature.None;
                        StandardTestDataPanel.IsNeedConfigChannel = false;
                        DispatcherInvoke(new Action(() =>
                        {
                            StdTestPanelList.Add(StandardTestDataPanel);

                        }));
                        // The single panel's mode depends on the reference type. With neither an
                        // external sensor nor a gauge, the panel is passive when the thermostat
                        // itself is a reference and the solution has no temperature sensor;
                        // otherwise it is a channel-configured general sensor.
                        IExternalReferenceTemperatureSensor externalSensor = this.WorkingTemperatureReference.CommInstance as IExternalReferenceTemperatureSensor;
                        ITemperatureGauge gauge = this.WorkingTemperatureReference.CommInstance as ITemperatureGauge;
                        ITemperatureReference reference = this.WorkingThermostat.CommInstance as ITemperatureReference;
                        if (externalSensor == null && gauge == null)
                        {
                            if (reference != null && this.WorkingTestSolution.SolutionDeviceList.All(t => t.DeviceType != Device.Base.DeviceType.TemperatureSensor))
                            {
                                StandardTestDataPanel.ReferenceFeature = TemperatureReferenceFeature.None;
                                StandardTestDataPanel.IsNeedConfigChannel = false; 
                                StandardTestDataPanel.SupportAutoReadingReference = false;
                            }
                            else
                            {
                                StandardTestDataPanel.ReferenceFeature = TemperatureReferenceFeature.GeneralTemperatureSensor;
                                StandardTestDataPanel.IsNeedConfigChannel = true; 
                                StandardTestDataPanel.SupportAutoReadingReference = true;
                            }
                        }
                        else if (gauge != null)
                        {
                            // A gauge reads automatically unless its comm instance is virtual. An
                            // external sensor that is not a gauge keeps mode None here;
                            // InitializeTemperatureReference may switch it to external mode later.
                            StandardTestDataPanel.ReferenceFeature = TemperatureReferenceFeature.TemperatureGauge;
                            StandardTestDataPanel.SupportAutoReadingReference = !WorkingTemperatureReference.CommInstance.IsVirtualed;
                        }
                    }

                    // The cold-end panel is built from the solution's coolend profile and never
                    // needs channel configuration. The cold-end temperature starts hidden.
                    CoolTestDataPanel = new CoolDeviceTestPanel(this, this.CurrentSetPoint.SubscribedTestSolution.CoolendProfile);
                    CoolTestDataPanel.IsNeedConfigChannel = false;
                    IsShowCoolendTemperature = false;
                    if (IsShowSecondReference)
                    {
                        // The second panel uses Reference2, or falls back to the first reference
                        // when there is none. It copies all three mode flags from the main panel.
                        if (CurrentSetPoint.Reference2 == null)
                            StandardTestDataPanel2 = new StandardDeviceTestPanel(this, this.CurrentSetPoint.Reference);
                        else
                            StandardTestDataPanel2 = new StandardDeviceTestPanel(this, this.CurrentSetPoint.Reference2);
                        StandardTestDataPanel2.ReferenceFeature = StandardTestDataPanel.ReferenceFeature;
                        StandardTestDataPanel2.IsNeedConfigChannel = StandardTestDataPanel.IsNeedConfigChannel;
                        StandardTestDataPanel2.SupportAutoReadingReference = StandardTestDataPanel.SupportAutoReadingReference;
                    }
                    #region 初始化仪器识别器
                    // Instrument recognizers are resolved from the same test solution.
                    GetWorkingRecognizerList(WorkingTestSolution, typeof(IInstrumentRecognizer).Name);
                    #endregion
                }
                // Runs for every call with a set point, whether or not the test solution was
                // reinitialized.
                UpdateCollectionBinding();
                InitCollectData(this.CurrentSetPoint);
            }
            // Runs even when there is no current set point.
            if (MeteorologicalDeviceFunctionEnable)
            {
                InitDUTTestPanelCommunicationConfig();
            }
        }
        /// <summary>
        /// Rebuilds StdTestPanelList with one panel per device, in list order. Each panel is a
        /// general temperature sensor that needs channel configuration. A null or empty list
        /// returns without clearing the existing panels. Clearing and adding go through
        /// DispatcherInvoke, while StandardTestDataPanel is assigned directly to the first device's
        /// panel. For example, devices [d1, d2] give two panels, and StandardTestDataPanel is the
        /// panel for d1.
        /// </summary>
        protected virtual void InitStandardTestDataPanel(List<LabDevice> labDevices)
        {
            if (labDevices == null || labDevices.Count == 0)
                return;
            DispatcherInvoke(new Action(() =>
            {
                StdTestPanelList.Clear();
            }));
            for (int i = 0; i < labDevices.Count; i++)
            {
                LabDevice item = labDevices[i];
                StandardDeviceTestPanel stdPanel = new StandardDeviceTestPanel(this, item);
                stdPanel.ReferenceFeature = TemperatureReferenceFeature.GeneralTemperatureSensor;
                stdPanel.IsNeedConfigChannel = true;
                DispatcherInvoke(new Action(() =>
                {
                    StdTestPanelList.Add(stdPanel);
                }));
                if (i == 0)
                {
                    StandardTestDataPanel = stdPanel;
                }
            }
        }
    }
}
