/*
 * Prepares the devices a temperature calibration run needs and decides whether the run may start.
 * ValidateAndInitializeTestSolution drives the sequence. It verifies the multiplex switch,
 * multi-channel collector and multimeter through the sharing-device manager, handing each one its
 * matching Initialize method. It then checks type recognizers and opens or adopts a temperature
 * controller shared with other blended tasks. After that it initializes the reference, the
 * controller, the temperature field and the DUT panel in that order. The initializedDevices set is
 * cleared at the start of each validation, and any failure adds a device name to one message and
 * ends with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Temperatures.Function;
using Cal2.Device.Interfaces.Temperatures.SolutionDevice;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration;
using Cal2.DataAccess.Config;
using Cal2.Device.Base;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Metro;
using System.Windows.Controls;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// 温度校准作业Program
    /// 除了电气通道口校准的程序
    /// </summary>
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, TestProgramBase.ILockSharingDeviceViewModel
    {
        public virtual bool ValidateAndInitializeTestSolution()
        {
            // Collects one line per failing device, so that a single dialog at the end can list
            // all of them together.
            var initErrorMsg = new StringBuilder();
            // Cleared on each call so that the set holds only devices brought up during this
            // validation. Later steps use it to decide whether to reopen ports and lock keyboards.
            initializedDevices.Clear();

            #region 初始化测试设备，万用表，试验装置
            // Stays true when the switch is absent or virtual, so only a real switch can clear
            // this flag.
            bool initSuccess = true;


            //多路开关
            if (WorkingMultiplexChannelSwitch != null && !WorkingMultiplexChannelSwitch.CommInstance.IsVirtualed)
            {
                // The switch is registered and initialized through the sharing-device manager. On
                // failure its binding name is appended to initErrorMsg.
                initSuccess = VerifyShareDeviceCommunication(WorkingMultiplexChannelSwitch, InitializeWorkingMultiplexChannelSwitch, initErrorMsg);
            }
            //多路温度采集箱
            var multiChannelSuccess = VerifyShareDeviceCommunication(WorkingMultiChannelTemperatureCollector, InitializeMultiChannelTemperatureCollector, initErrorMsg);
            // The collector is verified unconditionally. A collector without communication
            // capability returns false without adding to the message, and its result only matters
            // through the combined check further down.
            if (multiChannelSuccess)
            {
                //设置电气参考
                ElectricalReference = WorkingMultiChannelTemperatureCollector.LabDeviceInfo;
            }
            // Verified after the collector, so when both succeed the multimeter's LabDeviceInfo is
            // the value left in ElectricalReference.
            var multimeterSuccess = VerifyShareDeviceCommunication(WorkingMultimeter, InitializeMultimeter, initErrorMsg);
            if (multimeterSuccess)
            {
                ElectricalReference = WorkingMultimeter.LabDeviceInfo;
            }

            //类型识别仪
            var isExistRecognizer = true;
            // Recognizers are only probed with IsExist; no port is configured or opened for them
            // here.
            if (EnableInstrumentRecognizer)
            {
                if (WorkingInstrumentRecognizerList != null)
                {
                    // ForEach runs on a ToList copy. Each recognizer that has communication
                    // capability but is not found adds "binding-name device-name" to the message
                    // and clears isExistRecognizer. One missing recognizer is enough to stop the
                    // run later.
                    WorkingInstrumentRecognizerList.ToList().ForEach(t =>
                        {
                            if (HasCommunicationCapability(t.Recognizer))
                                if (!t.Recognizer.CommInstance.IsExist())
                                {
                                    initErrorMsg.AppendLine(String.Format("{0} {1}", t.Recognizer.BindingDeviceName, t.DeviceName));
                                    isExistRecognizer = false;
                                }
                        }
                    );
                }
            }
            //温度控制器
            IsExistAvailableTempController = false;

            // The flag was reset just above, so a controller without communication capability
            // leaves it false. In that case none of the controller checks below can stop the run,
            // because they also require communication capability.
            if (HasCommunicationCapability(WorkingTemperatureController))
            {
                // In developer mode the controller counts as present without any communication.
                if (TemperatureCalTaskManager.Instance.IsDeveloperMode == false)
                {
                    // Communication settings are applied before any lookup, so the task's own
                    // controller is configured even when it is later swapped for a shared
                    // instance.
                    WorkingTemperatureController.CommInstance.InitializeCommunication(WorkingTemperatureController.CurrentCommunicationConfig);
                    // When the blend dictionary is null, nothing below sets the flag, so it stays
                    // false and the controller is reported as not found.
                    if (TemperatureCalTaskManager.Instance.BlendTaskDictionary != null)
                    {
                        // A non-null result means the manager already holds a matching controller.
                        // This task then joins that instance instead of opening its own
                        // connection.
                        var sameTempDevice = TemperatureCalTaskManager.Instance.FindSameTemperatureDevice(WorkingTemperatureController);
                        if (sameTempDevice == null)
                        {
                            //在原来基础上增加了上级线程之前添加相应的键，防止主线程其他程序占用该段代码
                            DispatcherInvoke(() =>
                            {
                                // Creates the blend manager keyed by this controller and registers
                                // this view model as its first member. Both steps run through
                                // DispatcherInvoke.
                                TemperatureCalTaskManager.Instance.BlendTaskDictionary.Add(WorkingTemperatureController, new BlendTemperatureCalTaskManager(WorkingTemperatureController));
                                TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController].BlendTestProgramViewModelList.Add(this);
                            });
                            //设备尚未初始化时才初始化，防止不断地关闭和打开串口
                            if (initializedDevices.Contains(WorkingTemperatureController) == false)
                            {
                                // Open and IsExist short-circuit, so IsExist is asked only when
                                // the port opened. Example: Open returning false yields false
                                // without probing, and the controller is still marked as
                                // initialized.
                                IsExistAvailableTempController = WorkingTemperatureController.CommInstance.Open() && WorkingTemperatureController.CommInstance.IsExist();
                                initializedDevices.Add(WorkingTemperatureController);
                            }
                            else
                            {
                                // initializedDevices was cleared at the start, so the controller
                                // can be found here only when an earlier step in this call added
                                // the same object. One such case is a controller that is also the
                                // multi-channel collector, which is checked again before locking
                                // the keyboard.
                                IsExistAvailableTempController = true;
                            }
                        }
                        else
                        {
                            // Swaps in the matching instance from the manager so that blended
                            // tasks talk through one comm instance.
                            WorkingTemperatureController = sameTempDevice;
                            // The membership check keeps this view model from being listed twice
                            // when validation runs again.
                            if (!TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController].BlendTestProgramViewModelList.Contains(this))
                            {
                                DispatcherInvoke(() => TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController].BlendTestProgramViewModelList.Add(this));
                            }

                            System.Threading.Thread.Sleep(500);

                            // After a 500 ms pause, a shared port that is already connected is
                            // only probed. A disconnected one is reopened first, again with
                            // IsExist asked only after Open succeeds.
                            if (WorkingTemperatureController.CommInstance.DeviceCommInstance.Connected == false)
                                IsExistAvailableTempController = WorkingTemperatureController.CommInstance.Open() && WorkingTemperatureController.CommInstance.IsExist();
                            else
                                IsExistAvailableTempController = WorkingTemperatureController.CommInstance.IsExist();

                            if (!initializedDevices.Contains(WorkingTemperatureController))
                            {
                                initializedDevices.Add(WorkingTemperatureController);
                            }
                        }

                        //因为多个任务测试对应的温度参考设备需要保持一致，所以需要利用已经初始化的判断
                        var sameTempRefDevice = TemperatureCalTaskManager.Instance.FindSameTemperatureDevice(WorkingTemperatureReference);
                        // The reference and the thermostat are likewise replaced by matching
                        // instances from the manager. When no match is found, this task keeps its
                        // own.
                        if (sameTempRefDevice != null)
                        {
                            WorkingTemperatureReference = sameTempRefDevice;
                        }
                        var sameThermostat = TemperatureCalTaskManager.Instance.FindSameTemperatureDevice(WorkingThermostat);
                        if (sameThermostat != null)
                        {
                            WorkingThermostat = sameThermostat;
                        }


                    }
                }
                else
                {
                    // Developer mode marks the controller available without opening it.
                    IsExistAvailableTempController = true;
                }

            }

            // Runs whenever a communicating controller ended up unavailable, whichever branch
            // above left the flag false.
            if (HasCommunicationCapability(WorkingTemperatureController) && !IsExistAvailableTempController)
            {
                try
                {
                    // The port is closed and disposed only when no other view model in this
                    // controller's blend list uses it. Example: no entry or a list of [this]
                    // closes it, while [this, other] leaves it open.
                    var blendTasks = TemperatureCalTaskManager.Instance.BlendTaskDictionary;
                    if (blendTasks == null || !blendTasks.ContainsKey(WorkingTemperatureController) ||
                        !blendTasks[WorkingTemperatureController].BlendTestProgramViewModelList.Any(p => p != this))
                    {
                        WorkingTemperatureController.CommInstance.Close();
                        WorkingTemperatureController.CommInstance.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    // A failure while closing is only logged; the not-found message is still added
                    // below.
                    Cal2Logger.Instance.Exception(ex);
                }
                // The line is the localized not-found text followed by the controller's name with
                // its sequence number.
                var info = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NO_TEMPERATURE_CONTROLLER_FOUND") + ":" + WorkingTemperatureController.DeviceNameWithSequenceNumber;
                initErrorMsg.AppendLine(info);
            }

            //任意环节是设备有问题都不行
            if (!IsNotNeedChannels)
            {
                // The electrical devices stop the run only in combination: the collector must fail
                // and either the switch or the multimeter must fail too. Example: collector false
                // with multimeter and switch true passes, while collector false with multimeter
                // false stops. A missing controller or recognizer stops the run on its own.
                if (((!initSuccess || !multimeterSuccess) && !multiChannelSuccess) || (HasCommunicationCapability(WorkingTemperatureController) && !IsExistAvailableTempController) || (EnableInstrumentRecognizer && !isExistRecognizer))
                {
                    // Lists the collected device names under the localized terminated message with
                    // the minor tip countdown. It returns before the reference is touched.
                    ShowModalInfo(String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DEVICE_NOT_FOUND_TASK_TERMINATED") + "：\r\n{0}", initErrorMsg.ToString()), minorTipCountDownSecond);
                    return false;
                }
            }
            else
            {
                //任意环节是设备有问题都不行
                if (
                    (HasCommunicationCapability(WorkingTemperatureController) && !IsExistAvailableTempController) ||
                    (EnableInstrumentRecognizer && !isExistRecognizer))
                {
                    // In this branch IsNotNeedChannels is set, so switch, collector and multimeter
                    // results are ignored. Only controller and recognizer failures stop the run.
                    ShowModalInfo(String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DEVICE_NOT_FOUND_TASK_TERMINATED") + "：\r\n{0}", initErrorMsg.ToString()), minorTipCountDownSecond);
                    return false;
                }


            }
            #endregion

            #region 初始化温度标准器
            // The reference is initialized only after the device checks passed. A failure stops
            // here without adding to initErrorMsg.
            if (!InitializeTemperatureReference())
            {
                return false;
            }
            #endregion

            //设置电气温度参考
            if (CurrentSetPoint.SubscribedTestSolution.EnableCustomTemperatureElectricReference)
            {
                // A configured custom electric reference replaces whatever the collector or
                // multimeter set earlier, so it takes precedence whenever it is enabled.
                ElectricalReference = LabDeviceDAO.GetLabDeviceByDeviceID(CurrentSetPoint.SubscribedTestSolution.TemperatureElectricReferenceID);
            }

            //初始化温度控制器
            if (IsExistAvailableTempController)
            {
                // Runs only when the controller was reached or developer mode marked it available.
                // A controller without communication capability skips this step entirely.
                if (!InitializeWorkingTemperatureController())
                {
                    return false;
                }
            }
            //初始化温场
            if (!InitializeTemperatureField())
            {
                return false;
            }

            // The DUT panel check is the last step and runs only when that function is enabled.
            if (MeteorologicalDeviceFunctionEnable)
            {
                if (!VerifyDUTTestPanelCommunicableDevice())
                {
                    return false;
                }
            }

            // Reached only when every step above succeeded.
            return true;
        }

        /// <summary>
        /// 校验共享设备是否可用
        /// </summary>
        /// <param name="device"></param>
        /// <param name="initDeviceMethod"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public virtual bool VerifyShareMultiChannelDeviceCommunication(ConfigurableDevice device, Func<bool> initDeviceMethod, StringBuilder errorMsg)
        {
            // Developer mode reports success without touching the device or the error message.
            if (TemperatureCalTaskManager.Instance.IsDeveloperMode == true) return true;

            // Stays false for a device without communication capability, and in that case nothing
            // is added to errorMsg.
            var initializeResult = false;
            if (HasCommunicationCapability(device))
            {
                try
                {
                    //多路通道的设备设备需要使用共享设备的管理，所以需要初始化
                    var device1 = SharingDeviceManager.Instance.FindSharingDevice(device);
                    // Unlike VerifyShareDeviceCommunication, this does not register a device the
                    // manager lacks. It falls back to opening the device directly and running
                    // initDeviceMethod itself.
                    if (device1 != null && device1.WorkingDevice.CommInstance is ISharingDevice)
                    {
                        initializeResult = device1.InitializeSharingDevice(this, initDeviceMethod);
                    }
                    else
                    {
                        device.CommInstance.InitializeCommunication(device.CurrentCommunicationConfig);
                        // initDeviceMethod runs only after the port opened and the device answered
                        // IsExist.
                        if (device.CommInstance.Open() && device.CommInstance.IsExist())
                        {
                            initializeResult = initDeviceMethod();
                        }
                    }
                    // Only successful devices are recorded, and each one only once.
                    if (initializeResult)
                        if (!initializedDevices.Contains(device))
                        {
                            initializedDevices.Add(device);
                        }

                }
                catch (Exception ex1)
                {
                    // Exceptions are logged and leave the result false, so the device name is
                    // still reported below.
                    Cal2Logger.Instance.Exception(ex1);
                }
                if (initializeResult == false) errorMsg.AppendLine(device.BindingDeviceName);
            }
            return initializeResult;
        }

        /// <summary>
        /// 校验共享设备是否可用
        /// </summary>
        /// <param name="device"></param>
        /// <param name="initDeviceMethod"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public virtual bool VerifyShareDeviceCommunication(ConfigurableDevice device, Func<bool> initDeviceMethod, StringBuilder errorMsg)
        {
            if (TemperatureCalTaskManager.Instance.IsDeveloperMode == true) return true;

            var initializeResult = false;
            if (HasCommunicationCapability(device))
            {
                //这里必须定义共享设备，否则会导致不能在串口或者网口被占用的情况下回退到上一段程序
                try
                {
                    //多路通道的设备设备需要使用共享设备的管理，所以需要初始化
                    var device1 = SharingDeviceManager.Instance.FindSharingDevice(device);
                    // A device the manager does not yet know is registered with this view model,
                    // and then the lookup is repeated.
                    if (device1 == null)
                    {
                        SharingDeviceManager.Instance.AddSharingDevice(device, this);

                    }
                    device1 = SharingDeviceManager.Instance.FindSharingDevice(device);
                    // Initialization proceeds only when the working device's comm instance
                    // implements ISharingDevice. Otherwise the result stays false and the device
                    // is reported as failed.
                    if (device1 != null && device1.WorkingDevice.CommInstance is ISharingDevice)
                    {
                        // initDeviceMethod is handed to the sharing device together with this view
                        // model rather than being called here.
                        initializeResult = device1.InitializeSharingDevice(this, initDeviceMethod);
                        if (initializeResult)
                            if (!initializedDevices.Contains(device))
                            {
                                initializedDevices.Add(device);
                            }
                    }

                }
                catch (Exception ex1)
                {
                    Cal2Logger.Instance.Exception(ex1);
                }
                // Any false result appends the binding name, whether it came from an exception, a
                // non-sharing comm instance or a failed initialization.
                if (initializeResult == false) errorMsg.AppendLine(device.BindingDeviceName);
            }
            return initializeResult;
        }

        /// <summary>
        /// 初始化工作中的温度控制器
        /// </summary>
        /// <returns></returns>
        public virtual bool InitializeWorkingTemperatureController()
        {
            try
            {
                // The argument carries the UUT type and the required ITemperatureController
                // interface. It feeds both the requirements check and InitializeDevice.
                var initParas = new DeviceInitializationArgument();
                initParas.UUTType = CalibrationTask.UUTType;
                initParas.InterfaceTypes = new List<Type>() { typeof(ITemperatureController) };

                //设备在通信正常的情况下
                if (HasCommunicationCapability(WorkingTemperatureController))
                {
                    //如果是混合温度，就从TemperatureCalTaskManager中获取控温速率
                    if (TemperatureCalTaskManager.Instance.BlendTaskDictionary.ContainsKey(WorkingTemperatureController) &&
                        TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController].BlendTestProgramViewModelList.Count > 1)
                    {
                        // With more than one task on this controller, this task copies the blend
                        // manager's rate range and picks display decimals. It then returns without
                        // checking requirements, initializing, locking the keyboard or writing the
                        // rate.
                        ControlTemperatureRate_Range = TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController].ControlTemperatureRate_Range;
                        // Decimal choice works as follows: a non-STS reference uses the inner
                        // setting, an STS reference uses the external setting, and a missing
                        // setting gives 3. Example: STS with external decimals null yields 3 even
                        // when inner decimals are set.
                        if (StandardTestDataPanel.ReferenceFeature != TemperatureReferenceFeature.STS && CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.InnerTemperatureDisplayDecimals.HasValue)
                            ControllerDisplayDecimals = CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.InnerTemperatureDisplayDecimals.Value;
                        else if (StandardTestDataPanel.ReferenceFeature == TemperatureReferenceFeature.STS && CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.ExternalTemperatureDisplayDecimals.HasValue)
                            ControllerDisplayDecimals = CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.ExternalTemperatureDisplayDecimals.Value;
                        else
                            ControllerDisplayDecimals = 3;

                        return true;
                    }

                    // The cast is reused for the rate and decimal calls below. The developer-mode
                    // exit just after it comes after the blend branch, so blended tasks still copy
                    // the shared rate in that mode.
                    var controller = WorkingTemperatureController.CommInstance as ITemperatureController;
                    //开发者模式下必须成功
                    if (TemperatureCalTaskManager.Instance.IsDeveloperMode == true) return true;

                    // Error dialogs are raised through DispatcherInvoke. A failed requirements
                    // check returns before InitializeDevice is tried.
                    if (!WorkingTemperatureController.CommInstance.IsMeetTestRequirements(initParas))
                    {
                        DispatcherInvoke(() =>
                        {
                            ShowModalResxError("LANG_MODULE_TESTPROGRAME_DEVICEDOESNOTMEETTESTREQUIREMENTS");
                        });
                        return false;
                    }

                    //初始化设备
                    if (!WorkingTemperatureController.CommInstance.InitializeDevice(initParas))
                    {
                        DispatcherInvoke(() =>
                        {
                            ShowModalResxError("LANG_MODULE_TESTPROGRAME_INITIALIZEDEVICEFAILED");
                        });
                        return false;
                    }


                    // The command info is read through null-conditional access, so a missing set
                    // point, solution or profile passes null.
                    if (WorkingTemperatureController.CommInstance is IAdaptiveCommandDevice)
                    {
                        (WorkingTemperatureController.CommInstance as IAdaptiveCommandDevice).InitializeCommandInfo(CurrentSetPoint?.SubscribedTestSolution?.TemperatureSolutionOtherProfile?.TemperatureControllerCommandInfo);
                    }


                    // The lab record is detected only when none is attached. The keyboard lock
                    // that follows is skipped when the controller is the same object as the
                    // multi-channel collector.
                    if (WorkingTemperatureController.LabDeviceInfo == null)
                    {
                        WorkingTemperatureController.LabDeviceInfo = DetectAndAddReference(WorkingTemperatureController);
                    }

                    //锁定键盘
                    if (WorkingTemperatureController != WorkingMultiChannelTemperatureCollector)
                        WorkingTemperatureController.CommInstance.LockKeyboard(true);

                    //获取控温速率
                    ControlTemperatureRate_Range = null;
                    // The range was cleared just above so that no earlier value survives. PWM
                    // controllers get a 0–100 % range and run at 100 %.
                    if (controller is ITemperatureSlewratePWM)
                    {
                        ControlTemperatureRate_Range = new Cal2.MetrologyBase.Percents.PercentRange(0, 100, Selbera.Domain.Percent.PercentUnit.Percent);
                        ControlTemperatureRate = new MetrologyBase.Percents.Percent(100, Selbera.Domain.Percent.PercentUnit.Percent);
                    }
                    else if (controller is ITemperatureSlewrateValue)
                    {
                        // Queries the range up to four times: i reaches 4 on the fourth call and
                        // breaks. Each of the first three calls is followed by a 300 ms pause,
                        // even a successful one. A null or empty range after that stops with an
                        // error.
                        int i = 0;
                        do//多尝试几次
                        {
                            ControlTemperatureRate_Range = (controller as ITemperatureSlewrateValue).GetSlewrateValueRange();
                            i++;
                            if (i > 3)
                            {
                                break;
                            }
                            System.Threading.Thread.Sleep(300);
                        } while (ControlTemperatureRate_Range == null || ControlTemperatureRate_Range.IsEmpty());
                        if (ControlTemperatureRate_Range == null || ControlTemperatureRate_Range.IsEmpty())
                        {
                            ShowModalResxError("LANG_MODULE_TESTCENTER_FAILED_TO_OBTAIN_TEMPERATURE_CONTROL_RATE");
                            return false;
                        }

                        //如果温度控制器的控温速度的单位与校准点控制速度的单位不一样，全部转成以校准点的单位为基础的单位
                        if (ControlTemperatureRate_Range.Unit != CurrentSetPoint.BindingCalPointTemperature.Unit)
                        {
                            // Both bounds are converted to the calibration point's unit with
                            // ToOtherUnit_Span and rebuilt as a TemperatureRange, so later use
                            // sees one unit.
                            var upper = ControlTemperatureRate_Range.Upper.ToOtherUnit_Span(CurrentSetPoint.BindingCalPointTemperature.Unit) as Temperature;
                            var lower = ControlTemperatureRate_Range.Lower.ToOtherUnit_Span(CurrentSetPoint.BindingCalPointTemperature.Unit) as Temperature;
                            ControlTemperatureRate_Range = new TemperatureRange(lower, upper);
                        }


                        //为了确保控温速度能够被正确地设置，所以进行多次设置
                        bool result = false;
                        // Writes the upper bound as the slew rate using the same loop shape: at
                        // most four attempts, with 300 ms after each of the first three.
                        int j = 0;
                        do
                        {
                            //设置控温速率
                            result = (controller as ITemperatureSlewrateValue).SetSlewrateValue(ControlTemperatureRate_Range.Upper as Temperature);
                            j++;
                            if (j > 3)
                            {
                                break;
                            }
                            System.Threading.Thread.Sleep(300);
                        }
                        while (!result);

                        if (!result)
                        {
                            ShowModalResxError("LANG_MODULE_TESTCENTER_FAILED_TO_SET_TEMPERATURE_CONTROL_RATE");
                            return false;
                        }

                        // The rate in use is the upper bound the controller reported, after any
                        // unit conversion.
                        ControlTemperatureRate = ControlTemperatureRate_Range.Upper;

                    }
                    else
                    {
                        // Controllers offering neither rate interface get the same 0–100 %, 100 %
                        // default as PWM ones.
                        ControlTemperatureRate_Range = new Cal2.MetrologyBase.Percents.PercentRange(0, 100, Selbera.Domain.Percent.PercentUnit.Percent);
                        ControlTemperatureRate = new MetrologyBase.Percents.Percent(100, Selbera.Domain.Percent.PercentUnit.Percent);
                    }



                    //设置温度控制器的显示位数
                    if (StandardTestDataPanel.ReferenceFeature == TemperatureReferenceFeature.STS && controller is IExternalReferenceTemperatureSensor)
                    {
                        // An STS reference on an external-sensor controller uses the external
                        // decimals, defaulting to 3, and sets them through that interface. An STS
                        // reference on any other controller falls through to the inner setting.
                        ControllerDisplayDecimals = CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.ExternalTemperatureDisplayDecimals.GetValueOrDefault(3);
                        (controller as IExternalReferenceTemperatureSensor).SetDisplayDecimals(ControllerDisplayDecimals);

                    }
                    else if (CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.InnerTemperatureDisplayDecimals.HasValue)
                    {
                        ControllerDisplayDecimals = CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.InnerTemperatureDisplayDecimals.Value;
                        controller.SetDisplayDecimals(ControllerDisplayDecimals);
                    }
                    else
                    {
                        ControllerDisplayDecimals = 3;
                        controller.SetDisplayDecimals(ControllerDisplayDecimals);
                    }


                    #region 如果温度控制器是外置传感器，并且在报告模板中将控温方式设置为外置传感器，增加该设备的刻度和配置信息
                    // Reset on each run. It becomes true only when sensor info was actually read
                    // and saved below.
                    IsExternalControlMethod = false;
                    var externalSensor = WorkingTemperatureController.CommInstance as IExternalReferenceTemperatureSensor;
                    if (externalSensor != null)
                    {
                        // External control applies only when EnabledInnerControlTemperature is
                        // explicitly false; a null value counts as inner control.
                        var isExternalControlMethod = CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.EnabledInnerControlTemperature != null &&
                                         !CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.EnabledInnerControlTemperature.Value;
                        if (isExternalControlMethod)
                        {
                            TemperatureSensorInfo info = null;
                            // Sensor info is read only when the set point does not auto-configure
                            // the sensor and developer mode is off.
                            if (!CurrentSetPoint.IsAutoConfigExternalSensor)
                            {
                                if (TemperatureCalTaskManager.Instance.IsDeveloperMode == false)
                                {
                                    //判断是否具备使用权限
                                    var result = externalSensor.GetfExternalReferenceSensorAvailableState();
                                    // An online sensor that is not enabled stops the run. An
                                    // offline sensor leaves info null, so nothing is saved and
                                    // IsExternalControlMethod stays false.
                                    if (result.Online)
                                    {
                                        if (!result.Enable)
                                        {
                                            DispatcherInvoke(() =>
                                            {
                                                ShowModalResxError("LANG_MODULE_TESTPROGRAME_EXTERNAL_SENSOR_ERROR_MSG");
                                            });
                                            return false;
                                        }
                                        info = externalSensor.GetExternalReferenceSensorInfo();
                                    }
                                }
                            }

                            if (info != null)
                            {
                                IsExternalControlMethod = true;
                                //判断设备库中该设备是否存在，不存在需要添加，存在需要更新
                                var sensor = LabDeviceDAO.GetLabDeviceByDeviceNo(DeviceType.TemperatureSensor, info.SerialNumber);
                                // Looked up by sensor type and serial number. A new sensor is
                                // created with its decimal digits set to the controller's display
                                // decimals, cast to short (for example 3). An existing sensor only
                                // receives UpdateTemperatureSensorInfo.
                                if (sensor == null)
                                {
                                    sensor = LabDevice.CreateInstanceFromTemperatureSensorInfo(info);
                                    //设备库中Scale.DecimalDigits的数量要和控制器中设置的小数位数相符
                                    var refIndicator = sensor.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                                    if (refIndicator != null)
                                        refIndicator.DecimalDigits = (short)ControllerDisplayDecimals;
                                }
                                else
                                {
                                    sensor.UpdateTemperatureSensorInfo(info);
                                }

                                // Saved in both the new and the existing case.
                                LabDeviceDAO.Save(sensor);
                            }
                        }
                    }
                    #endregion
                }

                // Also reached when the controller has no communication capability, which counts
                // as success.
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from any device call are logged and reported as failure without a
                // dialog.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }

        }

        /// <summary>
        /// 初始化工作中的多路切换开关
        /// </summary>
        /// <returns></returns>
        public virtual bool InitializeWorkingMultiplexChannelSwitch()
        {
            try
            {
                //需要根据任务测试类型来判断设备是否可以初始化
                var initParas = new DeviceInitializationArgument();
                // Carries the UUT type and the IMultiplexChannelSwitch interface for the
                // requirements check and initialization.
                initParas.UUTType = CalibrationTask.UUTType;
                initParas.InterfaceTypes = new List<Type>() { typeof(IMultiplexChannelSwitch) };
                //设备在通信正常的情况下
                if (HasCommunicationCapability(WorkingMultiplexChannelSwitch))
                {
                    //开发者模式下必须成功
                    if (TemperatureCalTaskManager.Instance.IsDeveloperMode == true) return true;

                    //判断设备是否符合要求
                    if (!WorkingMultiplexChannelSwitch.CommInstance.IsMeetTestRequirements(initParas))
                    {
                        DispatcherInvoke(() =>
                        {
                            ShowModalResxError("LANG_MODULE_TESTPROGRAME_DEVICEDOESNOTMEETTESTREQUIREMENTS");
                        });
                        return false;
                    }

                    //初始化设备
                    if (!WorkingMultiplexChannelSwitch.CommInstance.InitializeDevice(initParas))
                    {
                        DispatcherInvoke(() =>
                        {
                            ShowModalResxError("LANG_MODULE_TESTPROGRAME_INITIALIZEDEVICEFAILED");
                        });
                        return false;
                    }

                    //锁定键盘
                    if (!initializedDevices.Contains(WorkingMultiplexChannelSwitch))
                        WorkingMultiplexChannelSwitch.CommInstance.LockKeyboard(true);

                    //获取多路选择器支持的端子信息
                    var device = WorkingMultiplexChannelSwitch.CommInstance as IGetDataAcquisitionChannelProfile;
                    // The keyboard was locked just above only if the switch was not yet in
                    // initializedDevices. VerifyShareDeviceCommunication adds it only after this
                    // method returns true. A null channel profile fails without any dialog.
                    var channelProfile = device.GetChannelProfile();
                    if (channelProfile == null)
                    {
                        return false;
                    }
                    //更新共享设备通道信息
                    var sharingDevice = SharingDeviceManager.Instance.FindSharingDevice(WorkingMultiplexChannelSwitch);
                    // The profile is stored on the manager's entry for this switch when one
                    // exists. An unregistered switch skips this step.
                    if (sharingDevice != null)
                        sharingDevice.SetShareChannelProfiles(channelProfile);


                    // The lab record is detected only when none is attached.
                    if (WorkingMultiplexChannelSwitch.LabDeviceInfo == null)
                    {
                        WorkingMultiplexChannelSwitch.LabDeviceInfo = DetectAndAddReference(WorkingMultiplexChannelSwitch);
                    }

                    // Runs last, only after the switch was initialized and its profile stored.
                    MultiplexCloseAllChannels();
                }
                // Also returns true when the switch has no communication capability or developer
                // mode is on.
                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// 初始化多用表
        /// </summary>
        /// <returns></returns>
        public virtual bool InitializeMultimeter()
        {
            try
            {
                //需要根据任务测试类型来判断设备是否可以初始化
                var initParas = new DeviceInitializationArgument();
                // Carries the UUT type and the IMultimeter interface for the requirements check
                // and initialization.
                initParas.UUTType = CalibrationTask.UUTType;
                initParas.InterfaceTypes = new List<Type>() { typeof(IMultimeter) };

                //增加对IDataAcquisitionRate的支持
                var multimeter = WorkingMultimeter.CommInstance as IDataAcquisitionRate;
                // The solution's acquisition rate is passed only when the multimeter implements
                // IDataAcquisitionRate and both the solution and its collect profile exist.
                // Otherwise MultimeterRate is not assigned.
                if (multimeter != null && CurrentSetPoint.SubscribedTestSolution != null && CurrentSetPoint.SubscribedTestSolution.DataCollectProfile != null)
                {
                    initParas.MultimeterRate = CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.Rate;
                }

                //设备在通信正常的情况下
                if (HasCommunicationCapability(WorkingMultimeter))
                {
                    //开发者模式下必须成功
                    if (TemperatureCalTaskManager.Instance.IsDeveloperMode == true) return true;

                    //判断设备是否符合要求
                    if (!WorkingMultimeter.CommInstance.IsMeetTestRequirements(initParas))
                    {
                        DispatcherInvoke(() =>
                        {
                            ShowModalResxError("LANG_MODULE_TESTPROGRAME_DEVICEDOESNOTMEETTESTREQUIREMENTS");
                        });
                        return false;
                    }

                    //初始化设备
                    if (!WorkingMultimeter.CommInstance.InitializeDevice(initParas))
                    {
                        DispatcherInvoke(() =>
                        {
                            ShowModalResxError("LANG_MODULE_TESTPROGRAME_INITIALIZEDEVICEFAILED");
                        });
                        return false;
                    }

                    //锁定键盘
                    if (!initializedDevices.Contains(WorkingMultimeter))
                        WorkingMultimeter.CommInstance.LockKeyboard(true);

                    // The lab record is detected only when missing. It then becomes
                    // ElectricalReference, which ValidateAndInitializeTestSolution may later
                    // replace with a custom reference.
                    if (WorkingMultimeter.LabDeviceInfo == null)
                    {
                        WorkingMultimeter.LabDeviceInfo = DetectAndAddReference(WorkingMultimeter);
                    }
                    ElectricalReference = WorkingMultimeter.LabDeviceInfo;
                }
                // Also returns true when the multimeter has no communication capability or
                // developer mode is on.
                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// 初始化多路温度采集箱
        /// </summary>
        /// <returns></returns>
        public virtual bool InitializeMultiChannelTemperatureCollector()
        {
            try
            {
                //需要根据任务测试类型来判断设备是否可以初始化
                var initParas = new DeviceInitializationArgument();
                initParas.UUTType = CalibrationTask.UUTType;
                initParas.InterfaceTypes = new List<Type>() { typeof(IMultiChannelTemperatureCollector) };


                //增加对IDataAcquisitionRate和IThreeWireResistanceCurrentCommutation的支持
                var multiChannelCollector = WorkingMultiChannelTemperatureCollector.CommInstance as IDataAcquisitionRate;
                // condition1 guards each use of DataCollectProfile below. A missing solution or
                // profile leaves the rate, commutation and large-gear options unassigned.
                bool condition1 = CurrentSetPoint.SubscribedTestSolution != null && CurrentSetPoint.SubscribedTestSolution.DataCollectProfile != null;
                if (multiChannelCollector != null && condition1)
                {
                    initParas.MultimeterRate = CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.Rate;
                }

                // Three-wire current commutation is configured only for RTD tasks. If the device
                // supports the command, an unset profile value defaults to true; if it does not,
                // the option becomes null. Example: supported with profile null gives true, and
                // profile false gives false.
                var multiChannelCollector3Wire = WorkingMultiChannelTemperatureCollector.CommInstance as IThreeWireResistanceCurrentCommutation;
                //RTD=200200
                if (multiChannelCollector3Wire != null && condition1 && CalibrationTask.UUTType.UUTTypeID == UUTTypeConstant.T_RTD)
                {
                    if (multiChannelCollector3Wire.IsSupportCommand())
                    {
                        if (CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.EnableCurrentCommutationOfWire3RTD == null)
                            initParas.EnableCurrentCommutationOfWire3RTD = true;
                        else
                            initParas.EnableCurrentCommutationOfWire3RTD = CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.EnableCurrentCommutationOfWire3RTD;
                    }
                    else
                        initParas.EnableCurrentCommutationOfWire3RTD = null;
                }

                //如果是大齿轮
                var multiChannelCollectorLargeGear = WorkingMultiChannelTemperatureCollector.CommInstance as ILargeGearMeasureRTD;
                // The large-gear option is copied only for RTD tasks on devices implementing
                // ILargeGearMeasureRTD.
                if (multiChannelCollectorLargeGear != null && condition1 && CalibrationTask.UUTType.UUTTypeID == UUTTypeConstant.T_RTD)
                {
                    initParas.EnableRTDLargeGear = CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.EnableRTDLargeGear;
                }

                //设备在通信正常的情况下
                if (HasCommunicationCapability(WorkingMultiChannelTemperatureCollector))
                {
                    //开发者模式下必须成功
                    if (TemperatureCalTaskManager.Instance.IsDeveloperMode == true) return true;

                    //判断设备是否符合要求
                    if (!WorkingMultiChannelTemperatureCollector.CommInstance.IsMeetTestRequirements(initParas))
                    {
                        DispatcherInvoke(() =>
                        {
                            ShowModalResxError("LANG_MODULE_TESTPROGRAME_DEVICEDOESNOTMEETTESTREQUIREMENTS");
                        });
                        return false;
                    }

                    //初始化设备
                    if (!WorkingMultiChannelTemperatureCollector.CommInstance.InitializeDevice(initParas))
                    {
                        DispatcherInvoke(() =>
                        {
                            ShowModalResxError("LANG_MODULE_TESTPROGRAME_INITIALIZEDEVICEFAILED");
                        });
                        return false;
                    }

                    //锁定键盘
                    if (!initializedDevices.Contains(WorkingMultiChannelTemperatureCollector))
                        WorkingMultiChannelTemperatureCollector.CommInstance.LockKeyboard(true);

                    //获取多用采集箱支持的端子信息
                    var device = WorkingMultiChannelTemperatureCollector.CommInstance as IGetDataAcquisitionChannelProfile;
                    // A null channel profile fails without a dialog. A non-null one is stored on
                    // the manager's entry for the collector when that entry exists.
                    var channelProfile = device.GetChannelProfile();
                    if (channelProfile == null)
                    {
                        return false;
                    }
                    //更新共享设备通道信息
                    var sharingDevice = SharingDeviceManager.Instance.FindSharingDevice(WorkingMultiChannelTemperatureCollector);
                    if (sharingDevice != null)
                        sharingDevice.SetShareChannelProfiles(channelProfile);


                    // The lab record is detected only when missing. Unlike InitializeMultimeter,
                    // this method does not set ElectricalReference; the validation sets it from
                    // this record once verification succeeds.
                    if (WorkingMultiChannelTemperatureCollector.LabDeviceInfo == null)
                    {
                        WorkingMultiChannelTemperatureCollector.LabDeviceInfo = DetectAndAddReference(WorkingMultiChannelTemperatureCollector);
                    }
                }
                // Also returns true when the collector has no communication capability or
                // developer mode is on.
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and reported as failure, so the verification appends the
                // collector's name.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
    }
}
