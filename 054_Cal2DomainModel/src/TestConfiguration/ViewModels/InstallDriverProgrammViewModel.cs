using Cal2.Core.Services;
using Cal2.Windows.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using Selbera.Drivers.DriverInstaller;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.ViewModel;
using Cal2.Windows.Mvvm;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using System.IO.Ports;

namespace Cal2.DomainModel.TestConfiguration.ViewModels
{
    /// <summary>
    /// InstallDriverProgrammViewModel
    /// </summary>
    public class InstallDriverProgrammViewModel : ViewModel
    {
        /// <summary>
        /// Set once the window is closing or the dialog has been closed, so a later close event or
        /// a failure on the worker thread does not close the dialog a second time or show an error.
        /// </summary>
        private bool userCloseFlag = false;

        /// <summary>
        /// Background worker that runs Install; Abort stops it when the user closes the window.
        /// </summary>
        private Thread generateThread;    
              
        #region private member
        List<ConfigurableDevice> _InstallDevices;

        ObservableCollection<ConfigurableDevice> _ManualInstallDrivers;

        List<KeyValuePair<string, string>> _InstallDeviceStrs;

        ObservableCollection<USBDriverInstaller> _ManualInstallDeviceStrs;

        string _Title;

        string _PromptInfo;

        bool _NeedManualInstallDriver;

        bool _IsConfigurableDevice;
        #endregion

        #region IDelegateCommand
        public IDelegateCommand OnClosingWindowCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ManualInstallDriverCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ManualInstallDriverStrCommand
        {
            get;
            private set;
        }
        #endregion

        #region property

        public ObservableCollection<ConfigurableDevice> ManualInstallDrivers
        {
            get{ return _ManualInstallDrivers; }
            set{ SetPropertyValue<ObservableCollection<ConfigurableDevice>>(ref _ManualInstallDrivers, value, () => ManualInstallDrivers); }
        }

        public ObservableCollection<USBDriverInstaller> ManualInstallDeviceStrs
        {
            get { return _ManualInstallDeviceStrs; }
            set { SetPropertyValue<ObservableCollection<USBDriverInstaller>>(ref _ManualInstallDeviceStrs, value, () => ManualInstallDeviceStrs); }
        }

        public string Title
        {
            get {return _Title;}
            set {SetPropertyValue<string>(ref _Title, value, "Title");}
        }

        public string PromptInfo
        {
            get {return _PromptInfo;}
            set {	SetPropertyValue<string>(ref _PromptInfo, value, "PromptInfo");}
        }

        public bool NeedManualInstallDriver
        {
            get {return _NeedManualInstallDriver;}
            set {	SetPropertyValue<bool>(ref _NeedManualInstallDriver, value, () => NeedManualInstallDriver);}
        }

        public bool IsConfigurableDevice
        {
            get { return _IsConfigurableDevice; }
            set { SetPropertyValue<bool>(ref _IsConfigurableDevice, value, () => IsConfigurableDevice); }
        }

        #endregion

        /// <summary>
        /// Device names that are never installed automatically from the string list; matched by
        /// substring against the upper-cased device key.
        /// </summary>
        List<string> ManualInstallDriverNames = new List<string>() { "STM32 VIRTUAL COMPORT" };

        /// <summary>
        /// Constructor
        /// </summary>
        public InstallDriverProgrammViewModel(List<ConfigurableDevice> devices)
        {
            Title = LanguageHelper.Instance.GetString("LANG_DRIVERPROGRAM_INSTALLDRIVER");
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);
            ManualInstallDriverCommand = new DelegateCommand<ConfigurableDevice>(ManualInstallDriver);
            _InstallDevices = devices;

            _ManualInstallDrivers = new ObservableCollection<ConfigurableDevice>();

            _InstallDeviceStrs = null;

            _ManualInstallDeviceStrs = null;

            Start();
        }

        /// <summary>
        /// Only one of the two device lists is ever set, and Install checks the device list before
        /// the string list; this one fills ManualInstallDeviceStrs and leaves ManualInstallDrivers
        /// null.
        /// </summary>
        public InstallDriverProgrammViewModel(List<KeyValuePair<string, string>> devices)
        {
            Title = LanguageHelper.Instance.GetString("LANG_DRIVERPROGRAM_INSTALLDRIVER");
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);
            ManualInstallDriverStrCommand = new DelegateCommand<USBDriverInstaller>(ManualInstallDriverStr);
            _InstallDeviceStrs = devices;

            _ManualInstallDeviceStrs = new ObservableCollection<USBDriverInstaller>();

            _InstallDevices = null;

            _ManualInstallDrivers = null;

            Start();
        }

        /// <summary>
        /// Runs only on the first close. The flag is set before aborting, so the
        /// ThreadAbortException raised in Install is swallowed there instead of being logged and
        /// shown.
        /// </summary>
        private void OnClosingWindow(CancelEventArgs e)
        {
            if (!userCloseFlag)
            {
                userCloseFlag = true;
                e.Cancel = false;
                Abort();
                RaiseCloseRequest(false);
            }
        }

        /// <summary>
        /// Exceptions from aborting a thread that has already finished or is stopping are ignored.
        /// </summary>
        private void Abort()
        {
            if (generateThread != null)
            {
                try
                {
                    generateThread.Abort();
                }
                catch (Exception)
                {
                }
            }
        }

        private void Start()
        {
            generateThread = new Thread(Install);
            generateThread.IsBackground = true;
            // The worker thread uses the UI language, so the progress lines it builds from
            // LanguageHelper are localized.
            LanguageHelper.Instance.SetNonUIThreadCulture(generateThread);
            generateThread.Start();
        }

        /// <summary>
        /// Runs on the worker thread. PromptInfo only ever grows, so the prompt keeps a running log
        /// of each device's start and result.
        /// </summary>
        public void Install()
        {
            try
            {
                if (_InstallDevices != null)
                {
                    foreach (var device in _InstallDevices)
                    {
                        if (device.EnableAutoInstallDriver)
                        {
                            PromptInfo += ">> " + LanguageHelper.Instance.GetString("LANG_COMMON_INSTALLING") + " " + device.BindingDeviceName + "..." + Environment.NewLine;

                            bool state = device.AutoInstallDriver();

                            PromptInfo += ">> " + (state ? LanguageHelper.Instance.GetString("LANG_COMMON_INSTALLATIONSUCCESSFUL") :
                            LanguageHelper.Instance.GetString("LANG_COMMON_INSTALLATIONFAIL")) + Environment.NewLine;
                        }
                        else
                        {
                            // Devices without auto install are collected once per ID; the view
                            // lists them for manual installation.
                            if (!_ManualInstallDrivers.Any(t => t.ID == device.ID))
                                _ManualInstallDrivers.Add(device);
                        }
                    }

                }
                else if (_InstallDeviceStrs != null)
                {
                    foreach (var device in _InstallDeviceStrs)
                    {
                        USBDriverInstaller driverInstaller = new USBDriverInstaller(device.Key);
                        // A device that matches a manual-only name and is not yet listed is queued
                        // instead of installed. A repeat of a queued name is not matched and falls
                        // through to auto install.
                        if (ManualInstallDriverNames.Any(t => t.Contains(device.Key.ToUpper())) && !ManualInstallDeviceStrs.Any(t => t.DeviceName == driverInstaller.DeviceName))
                        {
                            _ManualInstallDeviceStrs.Add(driverInstaller);
                            continue;
                        }

                        PromptInfo += ">> " + LanguageHelper.Instance.GetString("LANG_COMMON_INSTALLING") + device.Value + "..." + Environment.NewLine;

                        bool state = driverInstaller.AutoInstallDriver();

                        PromptInfo += ">> " + (state ? LanguageHelper.Instance.GetString("LANG_COMMON_INSTALLATIONSUCCESSFUL") :
                        LanguageHelper.Instance.GetString("LANG_COMMON_INSTALLATIONFAIL")) + Environment.NewLine;
                    }
                }

                // Must run after both loops, since it reads the collections they filled.
                GetInstallDriverState();

                // With nothing left to install by hand, the log stays visible for 3 seconds and
                // the dialog then closes with true. Otherwise it stays open until the user closes
                // it.
                if (!NeedManualInstallDriver)
                {
                    Thread.Sleep(3000);
                    userCloseFlag = true;
                    CloseDialog(true);
                }
            }
            catch (Exception ex)
            {
                // Skipped when the user already closed the dialog, so an abort during close is
                // neither logged nor reported.
                if (!userCloseFlag)
                {
                    Cal2Logger.Instance.Exception(ex);
                    userCloseFlag = true;
                    CloseDialog(false);
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowError(ex.Message);
                    });
                }
            }
        }

        /// <summary>
        /// RaiseCloseRequest has to run on the UI thread, and Install calls this from the worker.
        /// </summary>
        private void CloseDialog(bool dialogresult)
        {
            DispatcherInvoke(() => { RaiseCloseRequest(dialogresult); });
        }

        /// <summary>
        /// Shows the dialog modally; installation starts as soon as the view model is built.
        /// </summary>
        public static void InstallDriver(List<KeyValuePair<string, string>> deviceStrs)
        {
            IUIVisualizer uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();

            InstallDriverProgrammViewModel viewmodel = new InstallDriverProgrammViewModel(deviceStrs);
            uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_InstallDriverProgrammView", viewmodel);
        }       

        /// <summary>
        /// Resets both flags and then sets them from the lists. If both lists have entries, the
        /// string list wins and IsConfigurableDevice ends up false.
        /// </summary>
        private void GetInstallDriverState()
        {
            NeedManualInstallDriver = false;
            IsConfigurableDevice = false;

            if (_ManualInstallDrivers != null && _ManualInstallDrivers.Count > 0)
            {
                NeedManualInstallDriver = true;
                IsConfigurableDevice = true;
            }
            if (_ManualInstallDeviceStrs != null && _ManualInstallDeviceStrs.Count > 0)
            {
                NeedManualInstallDriver = true;
                IsConfigurableDevice = false;
            }
        }

        /// <summary>
        /// Installs on a thread-pool thread so the UI does not block; the result is never read.
        /// </summary>
        public void ManualInstallDriver(ConfigurableDevice device)
        {
            Action installDriverAction = () =>
            {
                if (device == null)
                    return;
                device.ManualInstallDriver();
            };
            installDriverAction.BeginInvoke(null, null);
        }

        public void ManualInstallDriverStr(USBDriverInstaller device)
        {
            Action installDriverAction = () =>
            {
                if (device == null)
                    return;
                device.ManualInstallDriver();
            };
            installDriverAction.BeginInvoke(null, null);
        }
    }
}
