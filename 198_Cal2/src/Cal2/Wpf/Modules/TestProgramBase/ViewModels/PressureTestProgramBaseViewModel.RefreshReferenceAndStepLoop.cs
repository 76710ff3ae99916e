/*
 * Keeps the view model's reference-device and high-speed acquisition module display properties in
 * step with the configured lab devices, and drives pressure stepping in a background polling loop.
 * RefreshReference picks which device describes the reference: the first real pressure gauge among
 * the module's external devices, then among its inner devices when the configuration allows, and
 * otherwise the module itself. The acquisition module refresh loads the device by ID, re-syncs it
 * from its DLL and saves it if that changed anything, then shows whatever
 * SetConfigurableDeviceView returns. The step loop reads the _IsBeginStepControl and _IsUp flags
 * every 300 ms and, when a step fails, asks the user on the dispatcher thread whether to retry,
 * stop or pause.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading;
using Cal2.Util;
using Cal2.Device.Base.Exceptions;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.Device.Base;
using Cal2.Wpf.Modules.TestSolutions;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Wpf.Helpers;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        /// <summary>
        /// Compared with the failed step's InchingInfo, cast to int. When they match and the user
        /// picks retry, the working controller is put into measure mode before the loop tries the
        /// step again.
        /// </summary>
        private const int InchingInfoMeasureModeCode = 1014;

        /// <summary>
        /// With no reference device, all four display properties are cleared. Otherwise the
        /// branches run in priority order: external devices, then inner devices, then the module's
        /// own data.
        /// </summary>
        private void RefreshReference()
        {
            ConfigurableDevice externalReferenceModule = this.ReferenceConfigurableDevice;

            if (externalReferenceModule == null)
            {
                this.ReferenceDeviceName = "";
                this.ReferenceLogoPicture = null;
                this.ReferenceRange = "";
                this.ReferenceAccuracy = "";
                return;
            }

            // Only the first device that passes the filter is used, because of the break. If no
            // device matches, the four reference properties keep whatever values they held before.
            if (externalReferenceModule.ExternalDevices != null
                && externalReferenceModule.ExternalDevices.Count > 0)
            {
                ObservableCollection<ConfigurableDevice> configurableDeviceExternalList = LabDeviceDAO.GetConfigurableDevices(new ObservableCollection<LabDevice>(externalReferenceModule.ExternalDevices));

                if (configurableDeviceExternalList != null)
                {
                    foreach (ConfigurableDevice device in configurableDeviceExternalList)
                    {
                        // A device qualifies only if it has a communication instance, is not
                        // virtual, and implements IPressureGauge.
                        if (device.CommInstance != null
                            && !device.CommInstance.IsVirtualed
                            && device.CommInstance.AsOneTypeOf(typeof(Cal2.Device.Interfaces.Pressure.IPressureGauge))
                            )
                        {
                            this.ReferenceDeviceName = device.DeviceName;
                            this.ReferenceLogoPicture = device.LogoPicture;
                            // Range and accuracy are written only when LabDeviceInfo exists, so a
                            // device without it leaves the earlier range and accuracy on display.
                            if (device.LabDeviceInfo != null)
                            {
                                this.ReferenceRange = device.LabDeviceInfo.PressureGauge_Range;
                                this.ReferenceAccuracy = device.LabDeviceInfo.PressureGauge_Accuracy;
                            }
                            break;
                        }
                    }
                }

            }
            else if (!this.TestConfiguration.IsUsingSpecifiedReference && this.TestConfiguration.IsAddInnerModuleInfo && externalReferenceModule.InnerDevices != null)
            {
                // This branch runs only when there are no external devices, no specified reference
                // is in use, inner module info is enabled, and InnerDevices is not null. It
                // applies the same first-match filter as the external branch.
                ObservableCollection<ConfigurableDevice> configurableDeviceInnerList = LabDeviceDAO.GetConfigurableDevices(new ObservableCollection<LabDevice>(externalReferenceModule.InnerDevices));

                if (configurableDeviceInnerList != null)
                {
                    foreach (ConfigurableDevice device in configurableDeviceInnerList)
                    {
                        if (device.CommInstance != null
                            && !device.CommInstance.IsVirtualed
                            && device.CommInstance.AsOneTypeOf(typeof(Cal2.Device.Interfaces.Pressure.IPressureGauge))
                            )
                        {
                            this.ReferenceDeviceName = device.DeviceName;
                            this.ReferenceLogoPicture = device.LogoPicture;
                            if (device.LabDeviceInfo != null)
                            {
                                this.ReferenceRange = device.LabDeviceInfo.PressureGauge_Range;
                                this.ReferenceAccuracy = device.LabDeviceInfo.PressureGauge_Accuracy;
                            }
                            break;
                        }
                    }
                }

            }
            else
            {
                // Reached when the module has no external devices and the inner-device conditions
                // fail, for example when InnerDevices is null. In that case the module describes
                // itself.
                this.ReferenceDeviceName = externalReferenceModule.DeviceName;
                this.ReferenceLogoPicture = externalReferenceModule.LogoPicture;
                if (externalReferenceModule.LabDeviceInfo != null)
                {
                    this.ReferenceRange = externalReferenceModule.LabDeviceInfo.PressureGauge_Range;
                    this.ReferenceAccuracy = externalReferenceModule.LabDeviceInfo.PressureGauge_Accuracy;
                }
            }
        }

        private void RefreshDynamicPressureHighSpeedAcquisitionModuleConfigurableDevice()
        {
            ConfigurableDevice dynamicPressureHighSpeedAcquisitionModuleConfigurableDevice = null;

            // An ID of 0 means no acquisition module is configured. The local stays null and is
            // still passed to SetConfigurableDeviceView below.
            if (this.TestConfiguration.DynamicPressureHighSpeedAcquisitionModule.ID != 0)
            {
                dynamicPressureHighSpeedAcquisitionModuleConfigurableDevice = LabDeviceDAO
                    .GetConfigurableDeviceByID(this.TestConfiguration.DynamicPressureHighSpeedAcquisitionModule.ID);

                // If refreshing from the DLL reports a change, the device is saved, and the
                // instance returned by ModifyConfigurableDevice replaces the local one.
                if (this.RefreshConfigurableDeviceFromDLL(dynamicPressureHighSpeedAcquisitionModuleConfigurableDevice))
                    dynamicPressureHighSpeedAcquisitionModuleConfigurableDevice = LabDeviceDAO.ModifyConfigurableDevice(dynamicPressureHighSpeedAcquisitionModuleConfigurableDevice, true);
            }

            // Only the value returned here decides what is shown. If it is null, name, logo and
            // range are cleared.
            dynamicPressureHighSpeedAcquisitionModuleConfigurableDevice = this.SetConfigurableDeviceView(dynamicPressureHighSpeedAcquisitionModuleConfigurableDevice);

            if (dynamicPressureHighSpeedAcquisitionModuleConfigurableDevice == null)
            {
                this.DynamicPressureHighSpeedAcquisitionModuleName = "";
                this.DynamicPressureHighSpeedAcquisitionModuleLogoPicture = null;
                this.DynamicPressureHighSpeedAcquisitionModuleRange = "";                
                return;
            }

            this.DynamicPressureHighSpeedAcquisitionModuleName = dynamicPressureHighSpeedAcquisitionModuleConfigurableDevice.DeviceName;
            this.DynamicPressureHighSpeedAcquisitionModuleLogoPicture = dynamicPressureHighSpeedAcquisitionModuleConfigurableDevice.LogoPicture;
            if (dynamicPressureHighSpeedAcquisitionModuleConfigurableDevice.LabDeviceInfo != null)
            {
                DynamicPressureHighSpeedAcquisitionModuleRange = dynamicPressureHighSpeedAcquisitionModuleConfigurableDevice.LabDeviceInfo.PressureGauge_Range;
                this.ReferenceAccuracy = dynamicPressureHighSpeedAcquisitionModuleConfigurableDevice.LabDeviceInfo.PressureGauge_Accuracy;
            }
        }

        /// <summary>
        /// The loop never returns, so it must run on a thread that may block. Each failure blocks
        /// here until the dialog result is read.
        /// </summary>
        private void RunStepControlLoop(IStepPressureController stepController)
        {
            while (true)
            {
                if (this._IsBeginStepControl)
                {
                    // Starts as null because it is an out argument. The dialog reads
                    // errorInfo.Message, so it relies on the controller filling it whenever a step
                    // fails.
                    StepPressureControlException errorInfo = null;
                    bool isSucceeded;
                    // _IsUp picks the direction: StepAddPressure when it is true, StepLessPressure
                    // when it is false.
                    if (this._IsUp)
                        isSucceeded = stepController.StepAddPressure(out errorInfo);
                    else
                        isSucceeded = stepController.StepLessPressure(out errorInfo);

                    if (!isSucceeded)
                    {
                        MessageBoxResult result = MessageBoxResult.None;
                        // The dialog is built and shown through DispatcherInvoke. The result is
                        // captured by the lambda and read by the switch below; if it is still
                        // None, the default branch pauses.
                        this.DispatcherInvoke(new Action(() =>
                        {
                            string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                            string message = errorInfo.Message;
                            ACalMessageBoxButton retryButton = new ACalMessageBoxButton()
                            {
                                Content = LanguageHelper.Instance.GetString("LANG_BUTTON_RETRY"),
                                ClickResult = MessageBoxResult.Yes
                            };
                            ACalMessageBoxButton stopButton = new ACalMessageBoxButton()
                            {
                                Content = LanguageHelper.Instance.GetString("LANG_BUTTON_STOP"),
                                ClickResult = MessageBoxResult.No
                            };
                            // Pause is the default button, and Cancel is also passed to
                            // ShowQuestion. Cancel, and any result other than Yes or No, falls to
                            // the default branch.
                            ACalMessageBoxButton pauseButton = new ACalMessageBoxButton()
                            {
                                Content = LanguageHelper.Instance.GetString("LANG_BUTTON_PAUSE"),
                                ClickResult = MessageBoxResult.Cancel,
                                IsDefault = true
                            };
                            List<ACalMessageBoxButton> buttons = new List<ACalMessageBoxButton>() { retryButton, stopButton, pauseButton };
                            result = ACalMessageBox.ShowQuestion(title, message, buttons, MessageBoxResult.Cancel, 0);
                        }));

                        switch (result)
                        {
                            case MessageBoxResult.Yes:
                                // Retry takes no other action here. The next pass of the loop
                                // repeats the step as long as _IsBeginStepControl is still set.
                                // The null-conditional call is skipped when the working
                                // controller's instance is not an IPressureController.
                                if ((int)errorInfo.InchingInfo == InchingInfoMeasureModeCode)
                                {
                                    (this.WorkingPressureController.CommInstance as IPressureController).SetMeasureMode();
                                }
                                break;
                            case MessageBoxResult.No:
                                // Step control is stopped on this thread first, then
                                // StopCalibration is marshalled to the dispatcher.
                                this.StopStepControl();
                                this.DispatcherInvoke(new Action(() => this.StopCalibration()));
                                break;
                            default:
                                this.SetPauseStatus();
                                break;
                        }
                    }
                }
                // The sleep runs on every pass, whether step control is active or not. This gives
                // idle polling every 300 ms and also spaces each retry about 300 ms after the
                // dialog closes.
                Thread.Sleep(300);
            }
        }
    }
}
