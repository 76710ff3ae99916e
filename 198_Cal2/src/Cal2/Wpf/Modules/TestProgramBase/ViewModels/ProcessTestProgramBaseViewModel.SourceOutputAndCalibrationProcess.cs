/*
 * Part of a process-calibration view model that opens the ports of the devices in the chosen test
 * solution and prepares the reference source and multimeter. It drives the source to each
 * calibration point, either automatically or through a manual prompt, and then runs calibration
 * across all UUT test panels. WorkingCheckSource, WorkingMultimeter and the process calibration
 * profile are shared by the source-output, gear and initialization methods. The doNotTip flag is
 * shared between the output methods and SetSourceManuallyInfo, so that a user's "don't ask again"
 * choice persists until an automatic output succeeds. BeforeCalibrationProcess starts the TDAP
 * live-data feed, and CalibrationProcess always stops it in its finally block. In test mode
 * (SystemTestDevice.IsTestMode) most device steps return true at once without touching hardware.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Data;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.Device;
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using CalneVia.Windows.Drawing;
using Selbera.Comm.Core;
using Selbera.Domain.Thermology;

using System.Drawing.Imaging;
using TDAP;
using System.Timers;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using Cal2.Device.Base.Exceptions;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    /// <summary>
    /// 过程量程的校准程序基类
    /// </summary>
    public abstract partial class ProcessTestProgramBaseViewModel : TestProgramViewModelBase
    {
        /// <summary>
        /// 验证在测试方案中选择设备的Port状态.
        /// </summary>
        /// <returns></returns>
        protected virtual bool ValidTestSolutionDeviceOnlineStatus()
        {

            // Collects one localized header followed by the name of each device that could not be
            // opened, one per line; it stays empty when every device opened.
            string deviceOpenError = "";

            //都不为空并且不为虚拟仪表，验证端口是否存在，并且建立连接
            foreach (var device in UsingSolutionDevices)
            {
                // Virtual devices have no physical port, so they are skipped and never count as a
                // failure.
                if (device.CommInstance.IsVirtualed == false)
                {
                    int i;
                    // The loop runs for i = 0 through 3, which is up to four attempts, and it
                    // breaks as soon as Open succeeds. After a break i is at most 3, and only when
                    // every attempt fails does i reach 4.
                    for (i = 0; i <= 3; i++) //如果失败则重试3次.
                    {
                        // With no communication configuration no attempt is made, so the loop runs
                        // out and the device is reported as failed.
                        if (device.CurrentCommunicationConfig != null)
                        {
                            // The communication layer is reinitialized from the configuration
                            // before every Open, so each retry starts from a fresh setup.
                            device.CommInstance.InitializeCommunication(device.CurrentCommunicationConfig);
                            if (device.CommInstance.Open())
                            {
                                break;
                            }
                        }
                    }

                    // i > 3 means the loop ran to completion without a break, that is, no attempt
                    // succeeded.
                    if (i > 3)
                    {
                        // The localized header is added only once, before the first failed device
                        // name.
                        if (deviceOpenError.IsEmpty())
                        {
                            deviceOpenError += LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_FAILEDTOSTARTDEVICES") + "\r\n";
                        }
                        deviceOpenError = deviceOpenError + device.DeviceNameWithSequenceNumber + "\r\n";
                    }

                }
            }
            // All failures are reported together in one error box instead of one box per device.
            if (deviceOpenError.Length > 0)
            {
                // The message box is marshalled to the UI thread, so this check can be called from
                // the calibration worker thread.
                DispatcherInvoke(() => { ACalMessageBox.ShowError(deviceOpenError); });
                return false;
            }
            else
            {
                return true;
            }

        }
        /// <summary>
        /// 自动控制0点源输出
        /// </summary>
        public virtual bool AutoControlSourceOutput(UUTBaseInfo uutInfo, CalibrationPointInfo setPoint)
        {
            // In test mode no hardware is driven and every point counts as successfully set.
            if (Cal2.Device.Base.SystemTestDevice.IsTestMode)
            {
                return true;
            }
            bool success = true;
            // A missing or virtual source skips all device control and only waits briefly,
            // returning true.
            if (WorkingCheckSource != null && !WorkingCheckSource.CommInstance.IsVirtualed)
            {
                ProcessCalibrationProfile calibrationProfile = this.CalibrationProfile as ProcessCalibrationProfile;
                // Fixed compensation is chosen only when a process profile exists and its CJC mode
                // is not the inner one. A missing profile or the inner mode gives internal
                // compensation.
                var _jcType = calibrationProfile != null && (calibrationProfile.CJCModeSelected.CJCModeType != CJCMode.CJCMode_Inner.CJCModeType) ? TemperatureSourceCJCMode.FixCompensation : TemperatureSourceCJCMode.InternalCompensation;
                // Without a process profile the fixed cold-junction value falls back to 0.
                double CjcValue = calibrationProfile != null ? calibrationProfile.CJCValue : 0;
                // The source is probed for two capabilities: a temperature source that takes a
                // temperature directly, or a generic multi-source that takes an electrical
                // quantity. The temperature form is preferred when both are present.
                ITemperatureMultiSource multiSourceTemperature = WorkingCheckSource.CommInstance as ITemperatureMultiSource;
                IMultiSource multiSource = WorkingCheckSource.CommInstance as IMultiSource;
                // Both the set point and the cold-junction temperature are built in the set
                // point's unit. For example, a 100 °C point with a CJC value of 20 gives
                // Temperature(100, °C) and Temperature(20, °C).
                Temperature SetPoint = new Temperature(setPoint.SetPoint, TemperatureUnit.Parse(setPoint.Unit));
                Temperature cjcPoint = new Temperature(CjcValue, TemperatureUnit.Parse(setPoint.Unit));
                // Automatic output needs both a communicating source and the CanAutoOutputSource
                // permission. Otherwise the else branch falls back to a manual prompt or a fixed
                // wait.
                if (HasCommunicationCapability(WorkingCheckSource) && CanAutoOutputSource)
                {
                    Pro_TemperatureGaugeInfoBase tempuuut = uutInfo as Pro_TemperatureGaugeInfoBase;
                    if (tempuuut!=null)
                    {
                        if (multiSourceTemperature!=null)
                        {
                            // First attempt for a temperature UUT: the UUT's input signal type,
                            // the temperature, the compensation mode and the CJC value go straight
                            // to the source.
                            success = multiSourceTemperature.SetSourceOutput(tempuuut.InputSignalType, SetPoint, _jcType, CjcValue);
                        }
                        else if (multiSource != null)
                        {
                            PhysicalQuantity pq = PhysicalQuantity.Empty;
                            // A generic multi-source cannot take a temperature, so the UUT
                            // converts the set point and CJC temperature into the matching
                            // electrical value. A refused value returns false at once, without the
                            // retry below.
                            pq = tempuuut.GetElectricalData(SetPoint, cjcPoint);
                            if (!multiSource.SetSourceValue(pq))
                            {
                                return false;
                            }
                        }                        
                    }
                    else if(uutInfo is FLOWDeltaPressureFlowmetersGaugeInfo)
                    {
                        // Differential-pressure flowmeter points are not driven automatically. The
                        // user is prompted with the set point and unit, and the method returns
                        // true without trying the device.
                        string alertMsg = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_MANUALCONTROLPROCESSOUTPUT2"), setPoint.BindingSetPoint + setPoint.Unit);
                        SetSourceManuallyInfo(alertMsg);
                        return true;

                    }
                    else if (uutInfo is FLOWTachometersVortexMetersGaugeInfo)
                    {
                        // Vortex/tachometer flowmeter points are handled the same way: manual
                        // prompt, then return true.
                        string alertMsg = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_MANUALCONTROLPROCESSOUTPUT2"), setPoint.BindingSetPoint + setPoint.Unit);
                        SetSourceManuallyInfo(alertMsg);
                        return true;

                    }
                    else if(uutInfo is ProcessGaugeInfo)
                    {
                        // A generic process gauge takes the set point value and unit directly as a
                        // physical quantity.
                        success = (WorkingCheckSource.CommInstance as IMultiSource).SetSourceValue(new PhysicalQuantity(setPoint.SetPoint, setPoint.Unit));
                    }
                    
                    
                    // Second-chance path after a failed first attempt. It first checks that the
                    // device still exists, then repeats the output, this time with verification.
                    if (!success)
                    {
                        // If the device is gone, the user sees an info box and an exception ends
                        // the step instead of returning false.
                        success = WorkingCheckSource.CommInstance.IsExist();
                        if (!success)
                        {
                            DispatcherInvoke(() =>
                            {
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_CANNOTCONNECTTHESCANNERCORRECT"));
                            });
                            throw new Exception("The device not online!");
                           
                        }
                        Pro_TemperatureGaugeInfoBase _uutInfo = uutInfo as Pro_TemperatureGaugeInfoBase;
                        if (_uutInfo != null)
                        {
                            if (multiSourceTemperature != null)
                            {
                                // The retry always passes the UUT's input signal type. A reported
                                // success still becomes false if the read-back output info is
                                // missing or its temperature differs from SetPoint.
                                success = multiSourceTemperature.SetSourceOutput(_uutInfo.InputSignalType, SetPoint, _jcType, CjcValue);
                                if (success)
                                {
                                    var _cmderror = multiSourceTemperature.GetTemperatureSourceOutputInfo();
                                    if (_cmderror == null || _cmderror.Temperature != SetPoint)
                                    {
                                        success = false;
                                    }
                                }
                            }
                            else if (multiSource != null)
                            {
                                PhysicalQuantity pq = PhysicalQuantity.Empty;
                                // On the retry a refused electrical value returns false directly,
                                // without the error box below.
                                pq = _uutInfo.GetElectricalData(SetPoint, cjcPoint);
                                if (!multiSource.SetSourceValue(pq))
                                {
                                    return false;
                                }
                            }
                        }
                        else if(uutInfo is ProcessGaugeInfo)
                        {
                            
                            success = (WorkingCheckSource.CommInstance as IMultiSource).SetSourceValue(new PhysicalQuantity(setPoint.SetPoint, setPoint.Unit));

                        }
                        // A failure after the retry shows the localized output-error text plus the
                        // out-of-range set point, then throws to abort the step.
                        if (!success)
                        {
                            DispatcherInvoke(() =>
                            {
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_AUTOCONTROLPROCESSOUTPUTERROR") + "," + string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_SETTEMPERATUREOVERRANGE"), setPoint.SetPoint.ToString() + setPoint.Unit));
                            });
                            throw new Exception("Auto Set device Source Error!");
                        }
                    }
                    else
                    {
                        // A successful automatic output clears doNotTip, so the next manual prompt
                        // is shown even if the user chose "don't ask again" earlier. This branch
                        // is also reached when the UUT type matched none of the cases above,
                        // because success keeps its initial true.
                        doNotTip = false;
                    }
                }
                else
                {
                    // Without automatic output, the user is prompted to set the source by hand
                    // only when the multimeter can communicate. Otherwise the code just waits one
                    // second for the output to settle.
                    if (HasCommunicationCapability(WorkingMultimeter))
                    {
                        string alertMsg = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_MANUALCONTROLPROCESSOUTPUT2"), setPoint.BindingSetPoint + setPoint.Unit);
                        SetSourceManuallyInfo(alertMsg);
                    }
                    else
                    {
                        Thread.Sleep(1000);
                    }
                }
            }
            else
            {
                // A missing or virtual source gets a 200 ms pause and the method returns true.
                Thread.Sleep(200);
            }
            return success;

        }

        /// <summary>
        /// 自动控制0点表输出
        /// </summary>
        public virtual bool AutoControlSwitchOutput(UUTBaseInfo uutInfo, CalibrationPointInfo setPoint)
        {
            // Mirrors AutoControlSourceOutput with two differences. The first temperature attempt
            // passes null instead of the UUT's input signal type, and a missing or virtual source
            // returns true immediately with no wait.
            if (Cal2.Device.Base.SystemTestDevice.IsTestMode)
            {
                return true;
            }
            bool success = true;
            if (WorkingCheckSource != null)
            {
                if (!WorkingCheckSource.CommInstance.IsVirtualed)
                {
                    ProcessCalibrationProfile calibrationProfile = this.CalibrationProfile as ProcessCalibrationProfile;
                    // Compensation selection matches the source-output method: fixed only for a
                    // non-inner CJC mode on an existing process profile, internal otherwise, with
                    // a CJC value of 0 when there is no profile.
                    var _jcType = calibrationProfile != null && (calibrationProfile.CJCModeSelected.CJCModeType != CJCMode.CJCMode_Inner.CJCModeType) ? TemperatureSourceCJCMode.FixCompensation : TemperatureSourceCJCMode.InternalCompensation;
                    double CjcValue = calibrationProfile != null ? calibrationProfile.CJCValue : 0;
                    ITemperatureMultiSource multiSourceTemperature = WorkingCheckSource.CommInstance as ITemperatureMultiSource;
                    IMultiSource multiSource = WorkingCheckSource.CommInstance as IMultiSource;
                    Temperature SetPoint = new Temperature(setPoint.SetPoint, TemperatureUnit.Parse(setPoint.Unit));
                    Temperature cjcPoint = new Temperature(CjcValue, TemperatureUnit.Parse(setPoint.Unit));
                    if (HasCommunicationCapability(WorkingCheckSource) && CanAutoOutputSource)
                    {
                        Pro_TemperatureGaugeInfoBase tempuuut = uutInfo as Pro_TemperatureGaugeInfoBase;
                        if (tempuuut != null)
                        {
                            if (multiSourceTemperature != null)
                            {
                                // The first attempt sends no input signal type, leaving the source
                                // to use its current signal setting with the new temperature and
                                // compensation.
                                success = multiSourceTemperature.SetSourceOutput(null, SetPoint, _jcType, CjcValue);
                            }
                            else if (multiSource != null)
                            {
                                PhysicalQuantity pq = PhysicalQuantity.Empty;
                                // For a generic multi-source the UUT converts temperature plus CJC
                                // into an electrical quantity. A refusal returns false without the
                                // retry.
                                pq = tempuuut.GetElectricalData(SetPoint, cjcPoint);
                                if (!multiSource.SetSourceValue(pq))
                                {
                                    return false;
                                }
                            }
                        }
                        else if (uutInfo is FLOWDeltaPressureFlowmetersGaugeInfo)
                        {
                            // Flowmeter points are never driven automatically here either. The
                            // user gets the manual prompt and the method returns true.
                            string alertMsg = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_MANUALCONTROLPROCESSOUTPUT2"), setPoint.BindingSetPoint + setPoint.Unit);
                            SetSourceManuallyInfo(alertMsg);
                            return true;
                        }
                        else if (uutInfo is FLOWTachometersVortexMetersGaugeInfo)
                        {
                            string alertMsg = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_MANUALCONTROLPROCESSOUTPUT2"), setPoint.BindingSetPoint + setPoint.Unit);
                            SetSourceManuallyInfo(alertMsg);
                            return true;
                        }
                        else if (uutInfo is ProcessGaugeInfo)
                        {
                            // Generic process gauges receive the raw set point and unit as a
                            // physical quantity.
                            success = (WorkingCheckSource.CommInstance as IMultiSource).SetSourceValue(new PhysicalQuantity(setPoint.SetPoint, setPoint.Unit));
                        }
                        

                        // The retry block is the same as in AutoControlSourceOutput: an existence
                        // check, then a full repeat that includes the input signal type and
                        // read-back verification.
                        if (!success)
                        {
                            success = WorkingCheckSource.CommInstance.IsExist();
                            if (!success)
                            {
                                DispatcherInvoke(() =>
                                {
                                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_CANNOTCONNECTTHESCANNERCORRECT"));
                                });
                                throw new Exception("The device not online!");
                            }
                            Pro_TemperatureGaugeInfoBase _uutInfo = uutInfo as Pro_TemperatureGaugeInfoBase;
                            if (_uutInfo != null)
                            {
                                if (multiSourceTemperature != null)
                                {
                                    // Unlike the first attempt, the retry passes the UUT's real
                                    // input signal type.
                                    success = multiSourceTemperature.SetSourceOutput(_uutInfo.InputSignalType, SetPoint, _jcType, CjcValue);
                                    if (success)
                                    {
                                        TemperatureSourceOutputInfo _cmderror = multiSourceTemperature.GetTemperatureSourceOutputInfo();
                                        // Success also requires the read-back temperature to equal
                                        // the requested one, so a source that accepted the command
                                        // but settled elsewhere counts as a failure.
                                        if (_cmderror == null || _cmderror.Temperature != SetPoint)
                                        {
                                            success = false;
                                        }
                                    }
                                }
                                else if (multiSource != null)
                                {
                                    PhysicalQuantity pq = PhysicalQuantity.Empty;
                                    pq = _uutInfo.GetElectricalData(SetPoint, cjcPoint);
                                    if (!multiSource.SetSourceValue(pq))
                                    {
                                        return false;
                                    }
                                }
                            }
                            else if( uutInfo is ProcessGaugeInfo)
                            {
                                success = (WorkingCheckSource.CommInstance as IMultiSource).SetSourceValue(new PhysicalQuantity(setPoint.SetPoint, setPoint.Unit));

                            }
                            // A final failure shows the out-of-range message and throws, which
                            // stops the calibration step.
                            if (!success)
                            {
                                DispatcherInvoke(() =>
                                {
                                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_AUTOCONTROLPROCESSOUTPUTERROR") + "," + string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_SETTEMPERATUREOVERRANGE"), setPoint.SetPoint.ToString() + setPoint.Unit));
                                });
                                throw new Exception("Auto Set device Source Error!");
                            }
                        }
                        else
                        {
                            // Success resets doNotTip so manual prompts appear again later.
                            doNotTip = false;
                        }
                    }
                    else
                    {
                        // With no automatic output available, the user is prompted only when the
                        // multimeter communicates. Otherwise the code sleeps one second.
                        if (HasCommunicationCapability(WorkingMultimeter))
                        {
                            string alertMsg = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_MANUALCONTROLPROCESSOUTPUT2"), setPoint.BindingSetPoint + setPoint.Unit);
                            SetSourceManuallyInfo(alertMsg);
                        }
                        else
                        {
                            Thread.Sleep(1000);
                        }
                    }
                }
            }
            return success;

        }

        /// <summary>
        /// Shows a two-button prompt on the UI thread asking the user to set the source manually.
        /// The prompt is skipped entirely while doNotTip is set.
        /// </summary>
        public void SetSourceManuallyInfo(string content)
        {
            DispatcherInvoke(() =>
            {
                // doNotTip is read inside the dispatched lambda, so the check uses the value
                // current on the UI thread when the prompt would be shown.
                if (doNotTip)
                {
                    return;
                }
                ACalMessageBoxButton messageBoxButton = new ACalMessageBoxButton
                {
                    Content = LanguageHelper.Instance.GetString("LANG_BUTTON_OK"),
                    ClickResult = MessageBoxResult.Yes,
                    IsDefault = true
                };
                ACalMessageBoxButton messageBoxButton2 = new ACalMessageBoxButton
                {
                    Content = LanguageHelper.Instance.GetString("LANG_MESSAGE_DONOTASKMEAGAIN"),
                    ClickResult = MessageBoxResult.No
                };
                List<ACalMessageBoxButton> buttons = new List<ACalMessageBoxButton>
                    {
                        messageBoxButton,
                        messageBoxButton2
                    };
                // OK (Yes) is the default result. Choosing the "don't ask again" button (No) sets
                // doNotTip, which suppresses later prompts until a successful automatic output
                // clears it.
                MessageBoxResult messageBoxResult = ACalMessageBox.ShowQuestion("", content, buttons, MessageBoxResult.Yes);
                if (messageBoxResult == MessageBoxResult.No)
                {
                    doNotTip = true;
                }
            });
        }

        /// <summary>
        /// 设置数字表档位
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <returns></returns>
        public virtual bool SetMultimeterGear(UUTBaseInfo uutInfo)
        {

            // Test mode and runs without a multimeter skip range selection and report success.
            if (Cal2.Device.Base.SystemTestDevice.IsTestMode)
            {
                return true;
            }

            if (!IsUseMultimeter)
            {
                return true;
            }
            // The gear stays null for UUTs that are not Pro_GaugeInfoBase and for any output unit
            // other than mA, HART, volts or millivolts. Null is then passed to SetMeasureGear as
            // is.
            MeasuringGearBase _gear = null;
            IMultimeter _digitalmeter = WorkingMultimeter.CommInstance as IMultimeter;
            if (uutInfo is Pro_GaugeInfoBase)
            {
                var _pupp = uutInfo as Pro_GaugeInfoBase;
                // HART output is measured on the current range, the same as mA, because both are
                // read as loop current on the 100 mA range.
                if (_pupp.OutputSignalUnit == ElectricSignalUnit.mA || _pupp.OutputSignalUnit == ElectricSignalUnit.HART)
                {
                    _gear = CurrentMeasuringGear.I100mA;
                }
                else if (_pupp.OutputSignalUnit == ElectricSignalUnit.Volts)
                {
                    // Volt outputs use the 50 V range and millivolt outputs use the 100 mV range.
                    _gear = VoltageMeasuringGear.U50V;
                }
                else if (_pupp.OutputSignalUnit == ElectricSignalUnit.Millvolts)
                {
                    _gear = VoltageMeasuringGear.U100mV;
                }
            }
            // Stored readings are cleared before the range changes, so values taken on the
            // previous range are not mixed with new ones.
            MultimeterValueCollection.Clear();
            return _digitalmeter.SetMeasureGear(_gear);
        }

        public virtual bool SetSwitchGear()
        {
            // Selects auto-range switching on the multimeter. If that fails or the meter cannot
            // communicate, the user is shown an info message and one more attempt is made before
            // giving up.
            bool suc = false;
            if (HasCommunicationCapability(WorkingMultimeter))
            {
                suc = (WorkingMultimeter.CommInstance as IMultimeter).SetMeasureGear(SwitchMeasuringGear.AutoRange);

            }
            if (!suc)
            {
                DispatcherInvoke(() =>
                {
                    ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_SETSWITCHGEAR"));
                });

                // The second attempt is made even when the meter was not considered communicating,
                // after the user has seen the message.
                suc = (WorkingMultimeter.CommInstance as IMultimeter).SetMeasureGear(SwitchMeasuringGear.AutoRange);
            }
            if (!suc)
            {
                // Failing both attempts throws instead of returning false.
                throw new Exception("Set Switch Gear Error!");
            }
            return suc;
        }

        protected virtual bool InitializeWorkingCheckSource()
        {
            // Without a source or its communication instance, initialization reports failure.
            if (WorkingCheckSource == null || WorkingCheckSource.CommInstance == null)
            {
                return false;
            }
            if (SystemTestDevice.IsTestMode)
            {
                return true;
            }
            DeviceInitializationArgument _argument = new DeviceInitializationArgument();
            ProcessCalibrationProfile provessProfile = TestConfiguration.Profile as ProcessCalibrationProfile;
            // Profiles that are not process profiles, or that lack an input unit or signal type,
            // need no source initialization and report success.
            if (provessProfile==null||string.IsNullOrEmpty(provessProfile.InputSignalUnit)||provessProfile.InputSignalType==null)
            {
                return true;
            }
            _argument.UUTType = TestConfiguration.UUTType;
            // The device is asked to initialize for the temperature multi-source interface, using
            // the profile's unit and input signal type.
            _argument.InterfaceTypes = new List<System.Type>() { typeof(ITemperatureMultiSource) };
            _argument.Unit = Selbera.Domain.Unit.Parse(provessProfile.InputSignalUnit);
            _argument.SubUUTType =provessProfile.InputSignalType;

            // Only thermocouple and RTD signal types are initialized. Thermocouples also carry the
            // CJC type and fixed value, RTD needs nothing more, and any other type returns true
            // without touching the device.
            if (SubUUTTypeConstant.IsTc(_argument.SubUUTType.UUTTypeID))
            {
                _argument.CJCType = (TestConfiguration.Profile as ProcessCalibrationProfile).CJCModeSelected.CJCModeType == CJCMode.CJCMode_Inner.CJCModeType ? Selbera.Comm.Data.Common.CJCType.InnerCJC : Selbera.Comm.Data.Common.CJCType.OuterCJC; //CJCType.Inner固定为内部冷端补偿,其他任何值为外部冷端补偿
                _argument.FixedValue = (TestConfiguration.Profile as ProcessCalibrationProfile).CJCValue; //指定冷端补偿的固定温度值
            }
            else if (SubUUTTypeConstant.IsRTD(_argument.SubUUTType.UUTTypeID))
            {
            }
            else
            {
                return true;
            }
            // On failure the device's exception tree, made of each DeviceException and its
            // Children, is rendered with the device name before each message. This is shown under
            // a localized header, and the method returns false.
            if (!WorkingCheckSource.CommInstance.InitializeDevice(_argument))
            {
                string exceptionMessages = _argument.InitializeException?.AsHierarchical((DeviceException e) => e.Children)
                    .ToString((DeviceException e) => WorkingCheckSource.DeviceNameWithSequenceNumber + System.Environment.NewLine + e.Message, false);

                // If no exception was recorded, exceptionMessages is null and the error text is
                // just the header plus a newline.
                string errorMessage = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INITIALIZEDEVICEFAILED") + System.Environment.NewLine + exceptionMessages;
                DispatcherInvoke(() => { ACalMessageBox.ShowError(errorMessage); });
                return false;
            }
            else
            {
                return true;
            }


        }

        protected virtual bool InitializeWorkingMultimeter()
        {
            // The multimeter needs no device setup here. It only has to be assigned.
            return WorkingMultimeter != null;
        }


        protected virtual void BeforeCalibrationProcess()
        {
            // Live TDAP data is started only for setups that support TDAP device scanning.
            // CalibrationProcess stops it in its finally block whatever the outcome.
            if (IsSupportScanTDAPDevice)
            {
                StartGetLiveData();
            }
        }

        public virtual void CalibrationProcess()
        {
            try
            {
                // Every panel is enabled for automatic calibration before the program status
                // changes to Calibrating.
                UUTTestPanels.AsParallel().ForAll(t => { ((ProcessUUTTestPanelViewModelBase)t).CanStartAutoCalibration = true; });
                ProgramStatus = TestProgramStatus.Calibrating;
                IsShowCalibrationTips = false;
                var config = this.CalibrationProfile as ProcessCalibrationProfile;
                // Cycle count and the reverse-calibration flag are copied from the process profile
                // before any panel starts.
                CycleCount = config.Cycles;
                IsConverselyCalibration = config.IsConverselyCalibration;
                GetTDAPDUTCalibrationConfig();
                var testPanelIndex = 0;
                foreach (ProcessUUTTestPanelViewModelBase uutPanel in UUTTestPanels)
                {
                    CurrentUUTTestPanel = uutPanel;
                    // Panels run one after another. With multiplex-channel setup the switch moves
                    // to the panel's channel, and otherwise every panel after the first shows a
                    // blocking message asking the user to rewire to that panel.
                    if (IsNeedInitTestPanelChannelProfile && uutPanel.ChannelInfo != null)
                    {
                        (WorkingMultiplexChannelDevice.CommInstance as IMultiplexChannelSwitch).SwitchChannel(uutPanel.ChannelInfo);
                    }
                    else
                    {
                        if (testPanelIndex > 0)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_DONOTASKMEAGAIN"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_MANUALWIRECHANGETIP"), uutPanel.PanelName));
                        }
                    }
                    // The data format is set before AutoCalibration so that the panel's readings
                    // use the correct format.
                    uutPanel.SetUUTDataFormat();
                    uutPanel.AutoCalibration();
                    testPanelIndex++;
                }

                // Polls every 500 ms and leaves once every panel has finished, or once no panel is
                // still calibrating, which covers stopped or failed panels.
                while (true)
                {

                    if (UUTTestPanels.All(t => ((ProcessUUTTestPanelViewModelBase)t).IsCalibrationFinished))
                    {
                        break;
                    }

                    if (UUTTestPanels.All(t => !((ProcessUUTTestPanelViewModelBase)t).IsCalibrating))
                    {
                        break;
                    }
                    Thread.Sleep(500);

                }


                // The status is Stopped only when no panel finished at all. A single finished
                // panel makes the overall status Finished.
                if (UUTTestPanels.All(t => !((ProcessUUTTestPanelViewModelBase)t).IsCalibrationFinished))
                    ProgramStatus = TestProgramStatus.Stopped;
                else
                    ProgramStatus = TestProgramStatus.Finished;

            }
            catch (UserException)
            {
            }
            catch (Exception e)
            {
                // Exceptions are logged only while the program is still active. Errors thrown
                // during or after a stop or finish are silently dropped, as are UserExceptions
                // above.
                if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                {
                    Cal2Logger.Instance.Exception(e);
                }
            }
            finally
            {
                // The live-data feed started in BeforeCalibrationProcess is stopped here on every
                // exit path.
                StopGetLiveData();
            }
        }
    }
}
