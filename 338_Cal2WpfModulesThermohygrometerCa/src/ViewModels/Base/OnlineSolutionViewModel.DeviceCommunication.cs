/*
 * Checks that the devices a thermohygrometer calibration needs can communicate, then sends set
 * points to them and reads reference values back. VerifyTestSolutionCommunication picks which
 * generators and references to probe from the UUT type. It hands ordinary devices to
 * VerifyDeviceCommunication and the multi-channel collector to VerifySharingDeviceCommunication,
 * which registers it with SharingDeviceManager. HasCommunicationCapability separates real hardware
 * from virtual devices on every path. The SetTargetSetPoint overloads drive controller interfaces
 * or prompt the operator, and GetControllerIndex merges stability limits that BeginDataCollector
 * turns into DataCollectors fed by the ReadREF methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Cal2.DomainModel;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Thermohygrometer;

using Cal2.Metro;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.Humiditys;
using Selbera.Domain;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration;

using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TestSolutions;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Unit = Selbera.Domain.Unit;


namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base
{
    public partial class OnlineSolutionViewModel : Cal2.Windows.Mvvm.ViewModel, ILockSharingDeviceViewModel
    {
        #region For Communication Initialize Methods
        /// <summary>
        /// Returns true only when every device probed for the current UUT type answers. Each
        /// failing device adds its BindingDeviceName to the builder. A reference that answers while
        /// the solution has no default reference ID is detected and its ID is saved into
        /// WorkingSolution.
        /// </summary>
        public bool VerifyTestSolutionCommunication()
        {
            StringBuilder errorMsg = new StringBuilder();

            bool innerTest = true;
            // Starts true, so the collector does not affect the result when IsNeedChannelConfig is
            // false.
            bool mutilChannelNotValue = true;
            if (IsNeedChannelConfig)
            {
                // isAdd is true, so this view model joins the shared collector's entry and the
                // collector initializer runs.
                mutilChannelNotValue = VerifySharingDeviceCommunication(this.WorkingMultiChannelTemperatureCollector, InitializeMultiChannelTemperatureCollector, errorMsg,
                    true);
            }

            // For a dewpoint meter only the dewpoint generator and reference matter. The reference
            // is probed separately only when it is a different instance from the generator,
            // because the same object has just been checked.
            if (this.CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
            {

                bool tempGenerator = VerifyDeviceCommunication(this.WorkingDewpointGenerator, errorMsg);
                bool tempReference = true;
                if (WorkingDewpointReference != WorkingDewpointGenerator)
                {
                    tempReference = VerifyDeviceCommunication(this.WorkingDewpointReference, errorMsg);

                    // The reference's detected LabDeviceInfo is stored once. After
                    // DefaultReferenceDewPointMeterID is non-empty, later calls skip detection.
                    // The ID becomes null if detection returns no device info.
                    if (tempReference && string.IsNullOrEmpty(WorkingSolution.DefaultReferenceDewPointMeterID))
                    {
                        this.WorkingDewpointReference.LabDeviceInfo = DetectAndAddReference(this.WorkingDewpointReference);
                        this.WorkingSolution.DefaultReferenceDewPointMeterID = this.WorkingDewpointReference.LabDeviceInfo?.DeviceID;
                    }
                }

                if (!tempGenerator || !tempReference)
                    innerTest = false;
            }
            else if (this.CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR
                && (this.WorkingTemperatureGenerator == null || this.WorkingTemperatureReference == null))
            {
                // This branch runs only for a TH_SENSOR whose temperature generator or temperature
                // reference is missing, so only the humidity devices are probed.
                bool humidityGenerator = VerifyDeviceCommunication(this.WorkingHumidityGenerator, errorMsg);
                bool humidityRefer = true;
                if (WorkingHumidityReference != WorkingHumidityGenerator)
                {
                    humidityRefer = VerifyDeviceCommunication(this.WorkingHumidityReference, errorMsg);

                    // A humidity reference's ID is stored in DefaultReferenceDewPointMeterID, the
                    // same field the dewpoint branch uses.
                    if (humidityRefer && string.IsNullOrEmpty(WorkingSolution.DefaultReferenceDewPointMeterID))
                    {
                        this.WorkingHumidityReference.LabDeviceInfo = DetectAndAddReference(this.WorkingHumidityReference);
                        this.WorkingSolution.DefaultReferenceDewPointMeterID = this.WorkingHumidityReference.LabDeviceInfo?.DeviceID;
                    }
                }

                // Fails when the collector check, the humidity generator or a separate humidity
                // reference failed.
                if (!(mutilChannelNotValue && humidityGenerator != false) || !humidityRefer)
                {
                    innerTest = false;
                }
            }
            else
            {
                //3.0 Temperature using
                //Temp generator
                bool tempGenerator = VerifyDeviceCommunication(this.WorkingTemperatureGenerator, errorMsg);
                //hum generator
                bool humGenerator = VerifyDeviceCommunication(this.WorkingHumidityGenerator, errorMsg);

                //refer                 
                bool humidityRefer = true;
                // Both reference flags default to true, so a reference that is the generator
                // instance, or is skipped, counts as passing.
                bool tempRefer = true;

                // When IsTemperatureReferenceSensor is true, the reference is read through a
                // collector channel (see ReadREFTemperatureValue), so there is no instrument of
                // its own to probe.
                if (WorkingTemperatureReference != WorkingTemperatureGenerator
                    && !IsTemperatureReferenceSensor)
                {
                    tempRefer = VerifyDeviceCommunication(this.WorkingTemperatureReference, errorMsg);

                    if (tempRefer && string.IsNullOrEmpty(WorkingSolution.DefaultReferenceTemperatureSensorID))
                    {
                        this.WorkingTemperatureReference.LabDeviceInfo = DetectAndAddReference(this.WorkingTemperatureReference);
                        this.WorkingSolution.DefaultReferenceTemperatureSensorID = this.WorkingTemperatureReference.LabDeviceInfo?.DeviceID;
                    }
                }

                if (WorkingHumidityReference != WorkingHumidityGenerator)
                {
                    humidityRefer = VerifyDeviceCommunication(this.WorkingHumidityReference, errorMsg);

                    if (humidityRefer && string.IsNullOrEmpty(WorkingSolution.DefaultReferenceDewPointMeterID))
                    {
                        this.WorkingHumidityReference.LabDeviceInfo = DetectAndAddReference(this.WorkingHumidityReference);
                        this.WorkingSolution.DefaultReferenceDewPointMeterID = this.WorkingHumidityReference.LabDeviceInfo?.DeviceID;
                    }
                }

                // Fails if the collector, either generator, the temperature reference or the
                // humidity reference failed.
                if (!(mutilChannelNotValue && tempGenerator != false && humGenerator != false && tempRefer != false) || !humidityRefer)
                {
                    innerTest = false;
                }
            }


            return innerTest;
        }

        /// <summary>
        /// try to get a working interface device from configurable device
        /// return null is there is error
        /// </summary>
        /// <param name="ts"></param>
        /// <param name="interfaceID"></param>
        /// <returns></returns>
        public ConfigurableDevice GetWorkingInterfaceDevice(SubscribedTestSolutionDataView ts, string interfaceID)
        {
            // Only the first entry whose InterfaceID matches is examined, and from it only the
            // first device. string.Equals is ordinal, so case must match, and a null interfaceID
            // matches nothing.
            foreach (var dev in ts.SolutionConfigs)
            {
                if (dev.InterfaceInfo.InterfaceID.Equals(interfaceID))         //检查当前接口
                {
                    if (dev.InterfaceSolutionDevices == null || dev.InterfaceSolutionDevices.Count == 0) return null;     ///添加的设备数
                    return dev.InterfaceSolutionDevices[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Lazily creates and configures the communication instance, opens it and checks IsExist. A
        /// device without communication capability makes no I/O and passes only when it has a
        /// virtual communication instance; a null device returns false. Any exception is logged and
        /// counts as failure.
        /// </summary>
        public bool VerifyDeviceCommunication(ConfigurableDevice device, StringBuilder errorMsg, bool isClose = false)
        {
            bool flg = false;
            if (HasCommunicationCapability(device))
            {
                try
                {
                    if (device != null)
                    {
                        if (device.CommInstance == null)
                            device.CreateCommInstance();

                        // CurrentCommunicationConfig is applied only when the instance has no
                        // settings yet, so settings already in place are kept.
                        if (device.CommInstance.CommSettings == null)
                            device.CommInstance.InitializeCommunication(device.CurrentCommunicationConfig);

                        if (device.CommInstance.Open())
                        {
                            flg = device.CommInstance.IsExist();
                            // LockKeyboard(true) is sent only to a device that answered IsExist.
                            if (flg)
                                device.CommInstance.LockKeyboard(true);

                            // Without isClose the port stays open after a successful check for
                            // later commands. A failed Open leaves flg false.
                            if (flg && isClose) device.CommInstance.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                // Only capable devices that fail are reported by name.
                if (!flg) errorMsg.AppendLine(device.BindingDeviceName);
            }
            else
            {
                // A virtual device passes without opening any port.
                flg = device != null && device.CommInstance != null && device.CommInstance.IsVirtualed;
            }
            return flg;
        }

        /// <summary>
        /// for share device has call initializemethod once before
        /// </summary>
        /// <param name="errorMsg"></param>
        /// <param name="initDeviceMethod"></param>
        /// <param name="device"></param>
        public bool VerifySharingDeviceCommunication(ConfigurableDevice device, Func<bool> initDeviceMethod, StringBuilder errorMsg, bool isAdd = true, bool isRunning = false)
        {
            // Handles three cases. If the device is not shared yet and isAdd is true, it is
            // registered and initialized through its shared entry. If it is not shared and isAdd
            // is false, it gets a plain check that closes the port unless isRunning. If a shared
            // entry already exists, the result is true whatever initDeviceMethod returns.
            // Exceptions are logged and reported as a failure by name.
            bool flg = false;

            if (HasCommunicationCapability(device))
            {
                try
                {
                    SharingDevice shareDevice = SharingDeviceManager.Instance.FindSharingDevice(device);
                    if (shareDevice == null)
                    {
                        if (isAdd)
                        {
                            SharingDeviceManager.Instance.AddSharingDevice(device, this);

                            // Looks the device up again to get the entry AddSharingDevice just
                            // created, which performs the initialization.
                            shareDevice = SharingDeviceManager.Instance.FindSharingDevice(device);
                            flg = shareDevice.InitializeSharingDevice(this, initDeviceMethod);
                        }
                        else
                        {
                            flg = VerifyDeviceCommunication(device, errorMsg, !isRunning);
                        }
                    }
                    else
                    {
                        if (isAdd)
                        {
                            // The Contains check keeps registration idempotent, so repeated
                            // verifications do not list this view model twice.
                            if (!shareDevice.TaskProgramVMList.Contains(this))
                            {
                                shareDevice.TaskProgramVMList.Add(this);
                            }

                            // Adopts the shared entry's WorkingDevice as this view model's
                            // collector, then runs the initializer against it.
                            WorkingMultiChannelTemperatureCollector = shareDevice.WorkingDevice;
                            initDeviceMethod();
                        }

                        flg = true;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                if (!flg) errorMsg.AppendLine(device.BindingDeviceName);
            }
            return flg;
        }

        /// <summary>
        /// Initializes a real collector in a fixed order: requirement check, device initialization
        /// with the solution's data-collect rate, then reading of the hardware channel profile. An
        /// absent or virtual collector returns true without touching hardware. Any exception is
        /// logged and returns false.
        /// </summary>
        public virtual bool InitializeMultiChannelTemperatureCollector()
        {
            try
            {
                // WorkingSolution.DataCollectProfile must be set; a null profile throws here and
                // the method returns false.
                DeviceInitializationArgument argus = new DeviceInitializationArgument()
                {
                    InterfaceTypes = new System.Collections.Generic.List<Type>() { typeof(IMultiChannelTemperatureCollector) },
                    MultimeterRate = WorkingSolution.DataCollectProfile.Rate
                };

                if (HasCommunicationCapability(WorkingMultiChannelTemperatureCollector))
                {
                    if (!WorkingMultiChannelTemperatureCollector.CommInstance.IsMeetTestRequirements(argus))
                    {
                        return false;
                    }

                    if (!WorkingMultiChannelTemperatureCollector.CommInstance.InitializeDevice(argus))
                    {
                        return false;
                    }

                    //获取硬件的真实通道号，必须获取
                    IGetDataAcquisitionChannelProfile channelProfile = WorkingMultiChannelTemperatureCollector.CommInstance as IGetDataAcquisitionChannelProfile;
                    var dataBoard = channelProfile.GetChannelProfile();
                    // Without a channel profile the collector's channels cannot be mapped, so
                    // initialization fails.
                    if (dataBoard == null) return false;

                    SharingDevice shareDevice = SharingDeviceManager.Instance.FindSharingDevice(WorkingMultiChannelTemperatureCollector);
                    // The profile is stored on the shared entry only when the collector is
                    // registered. An unregistered collector still succeeds.
                    if (shareDevice != null)
                        shareDevice.SetShareChannelProfiles(dataBoard);
                }
                return true;

            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        #endregion

        #region Common Method
        /// <summary>
        /// Has a side effect: CreateCommInstance is called on every check. The null test
        /// short-circuits first, so a null device returns false without a call.
        /// </summary>
        public bool HasCommunicationCapability(ConfigurableDevice device)
        {
            return device != null && device.CreateCommInstance() && !device.CommInstance.IsVirtualed;
        }

        //3.0
        public bool SetTargetSetPoint(ThermohygroGeneralCalibrationPoint point)
        {
            // Chooses the controller from the point's type. Returns true when a controller
            // accepted the target, or when the operator was shown a manual-setting prompt. Returns
            // false when a capable device got an empty value, its instance lacks the controller
            // interface, the controller rejects the target, or an exception is logged.
            try
            {
                bool flag = false;

                // A dewpoint target is taken from BindingCalPointTemperature.
                if (point.PointType == ThermohygroCalibrationPointType.DewpointPoint)
                {
                    if (this.WorkingDewpointGenerator != null && HasCommunicationCapability(this.WorkingDewpointGenerator))
                    {
                        if (!point.BindingCalPointTemperature.IsEmpty())
                        {
                            var controller = this.WorkingDewpointGenerator.CommInstance as IDewpointController;
                            if (controller != null && controller.SetTargetDewpoint(point.BindingCalPointTemperature)) flag = true;
                        }
                    }
                    else
                    {
                        // With no capable dewpoint generator, the operator is shown the localized
                        // manual-control text followed by point.ToString(). The call counts as
                        // success.
                        ACalMessageBox.ShowInfo(string.Format("{0}{1}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONTROL_MANUALLY"), point.ToString()));
                        flag = true;
                    }

                }
                else if (point.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint && !point.EnableTemperatureControl)
                {
                    #region [ SingleHumidityPoint ]  
                    // Only humidity points without temperature control reach here.
                    // SetTargetHumidity still receives the point's temperature together with its
                    // humidity.
                    if (this.WorkingHumidityGenerator != null && HasCommunicationCapability(this.WorkingHumidityGenerator))
                    {
                        if (!point.BindingCalPointHumidity.IsEmpty())
                        {
                            var controller = this.WorkingHumidityGenerator.CommInstance as IHygroController;
                            if (controller != null && controller.SetTargetHumidity(point.BindingCalPointTemperature, point.BindingCalPointHumidity)) flag = true;
                        }
                    }
                    else
                    {
                        // Plays a sound on the UI dispatcher before the manual prompt. Audio
                        // errors are swallowed so they cannot stop the prompt.
                        this.DispatcherInvoke(() =>
                        {
                            try
                            {
                                AudioHelper.PlayMusic();
                            }
                            catch { }
                        });

                        //可以弹出消息框提示 手动设定参数湿度，不下发
                        ACalMessageBox.ShowInfo(string.Format("{0}{1}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONTROL_MANUALLY"), point.ToString()));

                        flag = true;
                    }
                    #endregion
                }
                else
                {
                    #region [ Temperature and Humidity ]  
                    // Both generators must be capable; otherwise the whole point is set manually.
                    // Humidity takes precedence: a non-empty humidity goes only to the hygro
                    // controller, with the temperature alongside. The temperature controller is
                    // used only when humidity is empty.
                    if (this.WorkingHumidityGenerator != null && HasCommunicationCapability(this.WorkingHumidityGenerator)
                        && this.WorkingTemperatureGenerator != null && HasCommunicationCapability(this.WorkingTemperatureGenerator))
                    {
                        if (!point.BindingCalPointHumidity.IsEmpty())
                        {
                            var controller = this.WorkingHumidityGenerator.CommInstance as IHygroController;
                            if (controller != null && controller.SetTargetHumidity(point.BindingCalPointTemperature, point.BindingCalPointHumidity)) flag = true;
                        }
                        else if (!point.BindingCalPointTemperature.IsEmpty())
                        {
                            var controller = this.WorkingTemperatureGenerator.CommInstance as IThermoController;
                            if (controller != null && controller.SetTargetTemperature(point.BindingCalPointTemperature)) flag = true;
                        }
                    }
                    else
                    {
                        ACalMessageBox.ShowInfo(string.Format("{0}{1}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONTROL_MANUALLY"), point.ToString()));
                        flag = true;
                    }
                    #endregion
                }


                return flag;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// Selects devices by UUT type, using the same three cases as
        /// VerifyTestSolutionCommunication. Unlike the point overload, it never prompts, so a
        /// missing or virtual generator returns false. Null or empty values are skipped. In the
        /// sensor branch a null temperature is passed to SetTargetHumidity unchanged.
        /// </summary>
        public bool SetTargetSetPoint(Temperature temperature, Humidity humidity)
        {
            try
            {
                //3.0

                bool flag = false;

                if (this.CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
                {
                    if (this.WorkingDewpointGenerator != null && HasCommunicationCapability(this.WorkingDewpointGenerator))
                    {
                        if (temperature!=null &&  !temperature.IsEmpty())
                        {
                            var controller = this.WorkingDewpointGenerator.CommInstance as IDewpointController;
                            if (controller != null && controller.SetTargetDewpoint(temperature)) flag = true;
                        }
                    }
                }
                else if (this.CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR
                    && (this.WorkingTemperatureGenerator == null || this.WorkingTemperatureReference == null))
                {
                    if (this.WorkingHumidityGenerator != null && HasCommunicationCapability(this.WorkingHumidityGenerator))
                    {
                        if (humidity != null && !humidity.IsEmpty())
                        {
                            var controller = this.WorkingHumidityGenerator.CommInstance as IHygroController;
                            if (controller != null && controller.SetTargetHumidity(temperature, humidity)) flag = true;
                        }
                    }
                }
                else
                {
                    if (this.WorkingTemperatureGenerator != null && HasCommunicationCapability(this.WorkingTemperatureGenerator)             ///正常的测试
                        && this.WorkingHumidityGenerator != null && HasCommunicationCapability(this.WorkingHumidityGenerator))
                    {
                        if (humidity != null && !humidity.IsEmpty())
                        {
                            var controller = this.WorkingHumidityGenerator.CommInstance as IHygroController;
                            if (controller != null && controller.SetTargetHumidity(temperature, humidity)) flag = true;
                        }
                        else if (temperature != null && !temperature.IsEmpty())
                        {
                            var controller = this.WorkingTemperatureGenerator.CommInstance as IThermoController;
                            if (controller != null && controller.SetTargetTemperature(temperature)) flag = true;
                        }
                    }
                }



                return flag;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        #endregion

        #region 属性
        public DataCollector TemperatureCollector
        {
            get { return _TemperatureCollector; }
            set { base.SetPropertyValue<DataCollector>(ref _TemperatureCollector, value, "TemperatureCollector"); }
        }

        public DataCollector HumidityCollector
        {
            get { return _HumidityCollector; }
            set { base.SetPropertyValue<DataCollector>(ref _HumidityCollector, value, "HumidityCollector"); }
        }


        public Temperature AllowTemperatureFluctuation
        {
            get { return _AllowTemperatureFluctuation; }
            set { base.SetPropertyValue<Temperature>(ref _AllowTemperatureFluctuation, value, "AllowTemperatureFluctuation"); }
        }

        public TimeSpan TemperatureFluctuationTime
        {
            get { return _TemperatureFluctuationTime; }
            set { base.SetPropertyValue<TimeSpan>(ref _TemperatureFluctuationTime, value, "TemperatureFluctuationTime"); }
        }


        public Humidity AllowHumidityFluctuation
        {
            get { return _AllowHumidityFluctuation; }
            set { base.SetPropertyValue<Humidity>(ref _AllowHumidityFluctuation, value, "AllowHumidityFluctuation"); }
        }

        public TimeSpan HumidityFluctuationTime
        {
            get { return _HumidityFluctuationTime; }
            set { base.SetPropertyValue<TimeSpan>(ref _HumidityFluctuationTime, value, "HumidityFluctuationTime"); }
        }


        public Temperature AllowTemperatureDeviation
        {
            get { return _AllowTemperatureDeviation; }
            set { base.SetPropertyValue<Temperature>(ref _AllowTemperatureDeviation, value, "AllowTemperatureDeviation"); }
        }

        public Humidity AllowHumidityDeviation
        {
            get { return _AllowHumidityDeviation; }
            set { base.SetPropertyValue<Humidity>(ref _AllowHumidityDeviation, value, "AllowHumidityDeviation"); }
        }


        public Temperature CurrentTemperatureFluctuation
        {
            get { return _CurrentTemperatureFluctuation; }
            set { base.SetPropertyValue<Temperature>(ref _CurrentTemperatureFluctuation, value, "CurrentTemperatureFluctuation"); }
        }

        public Humidity CurrentHumidityFluctuation
        {
            get { return _CurrentHumidityFluctuation; }
            set { base.SetPropertyValue<Humidity>(ref _CurrentHumidityFluctuation, value, "CurrentHumidityFluctuation"); }
        }

        public Temperature CurrentTemperatureDeviation
        {
            get { return _CurrentTemperatureDeviation; }
            set { base.SetPropertyValue<Temperature>(ref _CurrentTemperatureDeviation, value, "CurrentTemperatureDeviation"); }
        }

        public Humidity CurrentHumidityDeviation
        {
            get { return _CurrentHumidityDeviation; }
            set { base.SetPropertyValue<Humidity>(ref _CurrentHumidityDeviation, value, "CurrentHumidityDeviation"); }
        }


        public TimeSpan RunTime
        {
            get { return _RunTime; }
            set
            {
                base.SetPropertyValue<TimeSpan>(ref _RunTime, value, "RunTime");
                // The "hh" format shows only the hours component, so durations of a day or more
                // wrap. For example, 1 day 2:03:04 displays as "02:03:04".
                RunTimeString = value.ToString(@"hh\:mm\:ss");
            }
        }

        public string RunTimeString
        {
            get { return _RunTimeString; }
            set { base.SetPropertyValue<string>(ref _RunTimeString, value, "RunTimeString"); }
        }

        public DateTime BeginHeatPreservationTime
        {
            get { return _BeginHeatPreservationTime; }
            set { base.SetPropertyValue<DateTime>(ref _BeginHeatPreservationTime, value, "BeginHeatPreservationTime"); }
        }

        public TimeSpan HeatPreservationTimeSpan         //协议中保温时间
        {
            get { return _HeatPreservationTimeSpan; }
            set { base.SetPropertyValue<TimeSpan>(ref _HeatPreservationTimeSpan, value, "HeatPreservationTimeSpan"); }
        }

        #endregion       


        #region

        /// <summary>
        /// Merges the limits of every test program into the loosest set: the fluctuation with the
        /// largest value per minute, the largest deviation and the longest heat-preservation time.
        /// Limits already set take part in the comparison. Humidity limits are skipped for dewpoint
        /// meters. Temperature limits are converted to the current set point's unit, which
        /// CurrentSetPoint must supply in a parseable form.
        /// </summary>
        public void GetControllerIndex()
        {
            Unit u = Unit.Parse(CurrentSetPoint.Unit);


            foreach (ThermohygrometerTestProgramViewModelBase model in TestProgramViewModels)
            {
                if (this.CurrentUUTType.UUTTypeID != UUTTypeConstant.TH_DEWPOINTMETER)
                {
                    // Compares rates, not raw values. For example, 0.5 over 10 minutes is 0.05 per
                    // minute and 0.3 over 5 minutes is 0.06, so the 0.3/5 pair wins. A zero
                    // duration gives an infinite or NaN rate rather than an exception.
                    if (AllowHumidityFluctuation == null || AllowHumidityFluctuation.Value / HumidityFluctuationTime.TotalMinutes < model.AllowHumidityFluctuation.Value / model.HumidityFluctuationTime.TotalMinutes)
                    {
                        AllowHumidityFluctuation = model.AllowHumidityFluctuation;
                        HumidityFluctuationTime = model.HumidityFluctuationTime;
                    }

                    if (AllowHumidityDeviation == null || AllowHumidityDeviation < model.AllowHumidityDeviation)
                        AllowHumidityDeviation = model.AllowHumidityDeviation;
                }

                if (AllowTemperatureFluctuation == null || AllowTemperatureFluctuation.Value / TemperatureFluctuationTime.TotalMinutes < model.AllowTemperatureFluctuation.Value / model.TemperatureFluctuationTime.TotalMinutes)
                {
                    // The rate comparison uses the model's raw value, and only the stored copy is
                    // converted to unit u.
                    AllowTemperatureFluctuation = model.AllowTemperatureFluctuation.ToUnit(u);
                    TemperatureFluctuationTime = model.TemperatureFluctuationTime;
                }

                if (AllowTemperatureDeviation == null || AllowTemperatureDeviation < model.AllowTemperatureDeviation)
                    AllowTemperatureDeviation = model.AllowTemperatureDeviation.ToUnit(u);

                if (HeatPreservationTimeSpan < model.HeatPreservationTimeSpan)
                    HeatPreservationTimeSpan = model.HeatPreservationTimeSpan;
            }
        }

        /// <summary>
        /// Discards any previous collectors and builds new ones from the allowed fluctuation and
        /// its time window. The limits should come from GetControllerIndex first. A null limit
        /// leaves that collector null.
        /// </summary>
        public void BeginDataCollector()
        {
            TemperatureCollector = null;

            if (AllowTemperatureFluctuation != null)
            {
                TemperatureCollector = new DataCollector(AllowTemperatureFluctuation.Value, TemperatureFluctuationTime);
                //default add controller value
                if (ReferenceTemperature != null && !ReferenceTemperature.IsEmpty())
                {
                    TemperatureCollector.Add(ReferenceTemperature.Value);
                }
            }

            HumidityCollector = null;

            if (AllowHumidityFluctuation != null)
            {
                HumidityCollector = new DataCollector(AllowHumidityFluctuation.Value, HumidityFluctuationTime);
                //default add controller value
                if (ReferenceHumidity != null && !ReferenceHumidity.IsEmpty())
                {
                    HumidityCollector.Add(ReferenceHumidity.Value);
                }
            }


        }

        public void StopDataCollector()
        {
            TemperatureCollector = null;
            HumidityCollector = null;
        }

        /// <summary>
        /// Reads the reference temperature either through a multi-channel collector channel or from
        /// the reference instrument. When the sensor path runs, ReferenceTemperature is set from
        /// the result. On the instrument path, an empty reading leaves it unchanged.
        /// </summary>
        public Temperature ReadREFTemperatureValue()
        {
            Temperature currentInternalTemp = Temperature.Empty;
            //读取三等标准数值
            if (IsTemperatureReferenceSensor && TemperatureReferenceSensorChannel != null)
            {

                // The technical indicator from the reference's LabDeviceInfo is what converts raw
                // channel data into a temperature.
                var multipexSwitch = WorkingTemperatureReference.LabDeviceInfo.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();

                SharingDevice shareDevice = SharingDeviceManager.Instance.FindSharingDevice(this.WorkingMultiChannelTemperatureCollector);
                // Returns Empty without reading when the collector has no shared entry.
                if (shareDevice == null) return currentInternalTemp;
                var coll = ReadingMultiCollectorData(shareDevice, this.TemperatureReferenceSensorChannel);

                // RTD references convert from channel data alone. Others also need the collector's
                // CJCTemperature. Both results use the current set point's temperature unit.
                if (WorkingTemperatureReference.LabDeviceInfo.IsRTDReference())
                {
                    currentInternalTemp = TSensorConverterHelper.GetReferenceSensorTemperature(multipexSwitch, coll.ChannelData, CurrentSetPoint.BindingCalPointTemperature.Unit);
                }
                else
                {
                    currentInternalTemp = TSensorConverterHelper.GetReferenceSensorTemperature(multipexSwitch, coll.ChannelData, coll.CJCTemperature, CurrentSetPoint.BindingCalPointTemperature.Unit);
                }

                ReferenceTemperature = currentInternalTemp;
            }
            else
            {
                //判断是否是同一台设备
                if (WorkingTemperatureReference == WorkingTemperatureGenerator)
                {
                    // When the reference and generator are the same instance, CurrentTemperature
                    // is reused without a second read.
                    ReferenceTemperature = CurrentTemperature;
                    return CurrentTemperature;
                }

                // A reference that is not an ITemperatureGauge yields Empty and leaves
                // ReferenceTemperature as it was.
                if (WorkingTemperatureReference.CommInstance is ITemperatureGauge)
                    currentInternalTemp = (WorkingTemperatureReference.CommInstance as ITemperatureGauge).GetTemperature();

                if (currentInternalTemp != null && !currentInternalTemp.IsEmpty())
                {
                    ReferenceTemperature = currentInternalTemp;
                }
            }

            return currentInternalTemp;
        }


        /// <summary>
        /// The lock serializes concurrent humidity reads. The method returns the ReferenceHumidity
        /// property, not the fresh reading, so a failed or unsupported read returns the previous
        /// value.
        /// </summary>
        public Humidity ReadREFHumidityValue()
        {
            lock (_ReadHumidityValueLock)
            {
                Humidity currentReferenceHumidity = Humidity.Empty;

                //判断是否是同一台设备
                if (WorkingHumidityReference == WorkingHumidityGenerator)
                {
                    // When the reference and generator are the same instance, CurrentHumidity is
                    // reused without another read.
                    ReferenceHumidity = CurrentHumidity;
                    return CurrentHumidity;
                }

                // 读取露点湿度
                if (WorkingHumidityReference.CommInstance is IDewpointMeter)
                {
                    var humidityInfo = (WorkingHumidityReference.CommInstance as IDewpointMeter).GetDewDataInfo();


                    // The dewpoint from this meter is stored only when no separate dewpoint
                    // reference exists to supply it.
                    if (WorkingDewpointReference == null && humidityInfo != null)
                    {
                        ReferenceDewpoint = new Temperature(humidityInfo.DewPointTemperature.Value, humidityInfo.DewPointTemperature.Unit);
                    }

                    // Only the relative humidity value is copied into a new Humidity.
                    if (humidityInfo != null)
                        ReferenceHumidity = new Humidity(humidityInfo.RelativeHumidity.Value);
                }
                // 读取露点湿度 
                else if (WorkingHumidityReference.CommInstance is IHygroGauge)
                {
                    currentReferenceHumidity = (WorkingHumidityReference.CommInstance as IHygroGauge).GetHumidity();
                    if (currentReferenceHumidity != null && !currentReferenceHumidity.IsEmpty())
                    {
                        ReferenceHumidity = currentReferenceHumidity;
                    }
                    else
                    {
                        // An empty reading replaces ReferenceHumidity only when none exists yet,
                        // so the property is never left null after a hygro read.
                        if (ReferenceHumidity == null)
                        {
                            ReferenceHumidity = currentReferenceHumidity;
                        }
                    }
                }


                return ReferenceHumidity;
            }
        }

        #endregion
    }
}
