/*
 * Backs a dialog that discovers GPIB instruments and lets the user pick one to bind. The
 * constructor runs a first scan that fills ScanedDeviceList, then starts a background thread whose
 * Scan loop repeatedly adds newly listed addresses. Each pass of that loop queries every device
 * with *IDN? to fill in manufacturer, model, serial number and firmware. InitScanChannels locks on
 * the list object and changes the list through DispatcherInvoke. Bind, CancelBind and a window
 * close each stop the scan thread before requesting the close, and BindingPort records whether the
 * user chose to bind.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Cal2.Core.Services;
using System.Threading;
using System.Diagnostics;
using Cal2.Wpf.ModuleBase;
using DeviceType= Cal2.DomainModel.TestConfiguration.ConfigurableDevice;
using System.Windows;
using Cal2.Windows.Mvvm;
using Cal2.Core.Interfaces;
using Localization = Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.ViewModels
{
    /// <summary>
    /// Encapsulates a ScanGPIBDevice view.
    /// </summary>
    public class ScanGPIBDeviceViewModel : Windows.Mvvm.ViewModel
    {
        #region Imports
        [Import]
        private Windows.Interfaces.IUIVisualizer _uiVisualizer = null;
        #endregion

        #region Commands
        /// <summary>
        /// Gets the CancelBindCommand.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand CancelBindCommand { get; private set; }
        /// <summary>
        /// Gets the BindCommand.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand BindCommand { get; private set; }
        public Windows.Interfaces.IDelegateCommand ResetCommand { get; private set; }
        public Windows.Interfaces.IDelegateCommand OnClosingWindowCommand { get; private set; }
        #endregion

        #region Fields
        /// <summary>
        /// Shared by the UI thread, the scan thread and Reset tasks; the list object is also the
        /// lock used by InitScanChannels.
        /// </summary>
        private ObservableCollection<ScanGPIBDevice> _ScanedDeviceList = new ObservableCollection<ScanGPIBDevice>();
        /// <summary>
        /// Gets or or set the ScanedDeviceList.
        /// </summary>
        public ObservableCollection<ScanGPIBDevice> ScanedDeviceList
        {
            get { return _ScanedDeviceList; }
            set { SetPropertyValue(ref _ScanedDeviceList, value, "ScanedDeviceList"); }
        }
        private ScanGPIBDevice _SelectedScanedDevice;
        /// <summary>
        /// Gets or or set the SelectedScanedDevice.
        /// </summary>
        public ScanGPIBDevice SelectedScanedDevice
        {
            get { return _SelectedScanedDevice; }
            set { SetPropertyValue(ref _SelectedScanedDevice, value, "SelectedScanedDevice"); }
        }
        /// <summary>
        /// Set by OK: true after Bind, false after CancelBind; it stays false when the window is
        /// closed another way.
        /// </summary>
        private bool _BindingPort;
        public bool BindingPort
        {
            get { return _BindingPort; }
            set { SetPropertyValue(ref _BindingPort, value, () => this.BindingPort); }
        }
        private string _Title=String.Empty;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }
        /// <summary>
        /// Background thread that runs Scan for the life of the dialog; Abort ends it.
        /// </summary>
        private Thread scanThread;
        #endregion

        #region Constructor & Init
        public ScanGPIBDeviceViewModel(DeviceType scanDevice)
        {
            
            BindCommand = new Windows.Mvvm.DelegateCommand(Bind);
            CancelBindCommand = new Windows.Mvvm.DelegateCommand(CancelBind);
            ResetCommand = new Windows.Mvvm.DelegateCommand(Reset);
            OnClosingWindowCommand = new Windows.Mvvm.DelegateCommand<CancelEventArgs>(OnClosingWindow);
            device = scanDevice;
            Title = Localization.LanguageHelper.Instance.GetString("LANG_MODULES_COMMUNICATION_BIND_VISAADDRESS");
            // The first pass runs here, before the thread starts, in rescan mode. That means it
            // clears the list, may show error dialogs and selects the first device.
            InitScanChannels(true);
            scanThread = new Thread(Scan);
            // A background thread does not keep the process alive on its own.
            scanThread.IsBackground = true;
            Localization.LanguageHelper.Instance.SetNonUIThreadCulture(scanThread);
            scanThread.Start();
        }

        private DeviceType device;
        /// <summary>
        /// Set once the user closes through Bind or CancelBind, so OnClosingWindow does not close
        /// the dialog a second time.
        /// </summary>
        bool userCloseFlag = false;

        private void InitScanChannels(bool rescanMode)
        {
            // Locking the list instance stops passes from the constructor, the scan thread and
            // Reset tasks from interleaving.
            lock (ScanedDeviceList)
            {
                base.DispatcherInvoke(() =>
                {
                    // A rescan clears the list first. The background loop passes false, which
                    // keeps existing entries and only adds new addresses.
                    if(rescanMode)   ScanedDeviceList.Clear();
                }
                );

                try
                {
                    // Lists resource addresses from the GPIB resource manager. An address already
                    // in the list, matched by exact string, keeps its existing entry and data.
                    string[] gpibAddressList = Selbera.Comm.Core.CommClient.GPIB.GPIBResourceManager.GetResources();
                    for (int i = 0; i < gpibAddressList.Length; i++)
                    {
                        string gpibAddress = gpibAddressList[i];
                        ScanGPIBDevice sd = this.ScanedDeviceList.FirstOrDefault(t => t.GPIBAddress == gpibAddress);
                        if (sd == null)
                        {
                            sd = new ScanGPIBDevice
                            {
                                GPIBAddress = gpibAddress,
                            };
                            base.DispatcherInvoke(() =>
                            {
                                ScanedDeviceList.Add(sd);
                            }
                            );
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only GPIBException failures during a rescan are reported. Errors in
                    // background passes are dropped, so the loop never opens dialogs.
                    var e1 = ex as Selbera.Comm.Core.CommClient.GPIB.GPIBException;
                    if (rescanMode&&e1!=null)
                    {
                            // The exception message is compared with enum member names to pick the
                            // message: Unknown and NoBoard show a plain error, while BadLibrary
                            // and NoLibrary offer a driver download.
                            if (e1.Message == Selbera.Comm.Core.CommClient.GPIB.GPIBExceptionMessage.Unknown.ToString())
                            {
                                ACalMessageBox.ShowResxError("LANG_DRIVERPROGRAM_GPIB_UNKNOWN");
                            }
                            if (e1.Message == Selbera.Comm.Core.CommClient.GPIB.GPIBExceptionMessage.BadLibrary.ToString())
                            {
                                ACalMessageBoxButton yes = new ACalMessageBoxButton()
                                {
                                    Content = Localization.LanguageHelper.Instance.GetString("LANG_DRIVERPROGRAM_GPIB_DOWNDRIVER"),
                                    ClickResult = MessageBoxResult.Yes,
                                    IsDefault = true
                                };
                                ACalMessageBoxButton ok = new ACalMessageBoxButton() { Content = Localization.LanguageHelper.Instance.GetString("LANG_BUTTON_OK"), ClickResult = MessageBoxResult.OK, IsDefault = true };
                                List<ACalMessageBoxButton> btns = new List<ACalMessageBoxButton> { yes, ok };

                                MessageBoxResult result = ACalMessageBox.Show(
                                Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_ERROR"),
                                Localization.LanguageHelper.Instance.GetString("LANG_DRIVERPROGRAM_GPIB_ERROR"),
                                MessageBoxImage.Error,
                                btns, MessageBoxResult.None, 0);

                                // Yes passes the localized download resource string to
                                // Process.Start; OK just closes the message.
                                if (result == MessageBoxResult.Yes)
                                {
                                    Process.Start(Localization.LanguageHelper.Instance.GetString("LANG_DRIVERPROGRAM_GPIB_DOWNDRIVERLINK"));
                                }
                            }
                            if (e1.Message == Selbera.Comm.Core.CommClient.GPIB.GPIBExceptionMessage.NoLibrary.ToString())
                            {
                                ACalMessageBoxButton yes = new ACalMessageBoxButton()
                                {
                                    Content = Localization.LanguageHelper.Instance.GetString("LANG_DRIVERPROGRAM_GPIB_DOWNDRIVER"),
                                    ClickResult = MessageBoxResult.Yes,
                                    IsDefault = true
                                };
                                ACalMessageBoxButton ok = new ACalMessageBoxButton() { Content = Localization.LanguageHelper.Instance.GetString("LANG_BUTTON_OK"), ClickResult = MessageBoxResult.OK, IsDefault = true };
                                List<ACalMessageBoxButton> btns = new List<ACalMessageBoxButton> { yes, ok };

                                MessageBoxResult result = ACalMessageBox.Show(
                                Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_ERROR"),
                                Localization.LanguageHelper.Instance.GetString("LANG_DRIVERPROGRAM_GPIB_NODRIVER"),
                                MessageBoxImage.Error,
                                btns, MessageBoxResult.None, 0);

                                if (result == MessageBoxResult.Yes)
                                {
                                    Process.Start(Localization.LanguageHelper.Instance.GetString("LANG_DRIVERPROGRAM_GPIB_DOWNDRIVERLINK"));
                                }
                            }
                            if (e1.Message == Selbera.Comm.Core.CommClient.GPIB.GPIBExceptionMessage.NoBoard.ToString())
                            {
                                ACalMessageBox.ShowResxError("LANG_DRIVERPROGRAM_GPIB_NOTFOUND");
                            }
                    }
                }

                // Runs after every pass, whether it succeeded or failed, and hands the list to
                // SequencingService.SetCollectionSequence.
                SequencingService.SetCollectionSequence<ScanGPIBDevice>(ScanedDeviceList);
                base.DispatcherInvoke(() =>
                    {
                // Only a rescan resets the selection to the first device; background passes leave
                // the user's choice alone.
                if (rescanMode && ScanedDeviceList.Count > 0)
                    SelectedScanedDevice = ScanedDeviceList[0];
                    }
                    );
            }
        }
        #endregion

        #region Action IMPL
        private void Bind()
        {
            OK(true);
        }

        private void CancelBind()
        {
            OK(false);
        }

        /// <summary>
        /// Action to ok.
        /// </summary>
        private void OK(bool binding)
        {
            // BindingPort and userCloseFlag are set and the scan thread is stopped before the
            // close request. If the window's Closing event then reaches OnClosingWindow, the flag
            // is already set and it does nothing.
            BindingPort = binding;
            userCloseFlag = true;
            Abort();
            // The dialog result is true for both Bind and CancelBind; BindingPort is what tells
            // them apart.
            RaiseCloseRequest(true);
        }

        private void OnClosingWindow(CancelEventArgs e)
        {
            // A close from the window frame stops the scan and requests a close with false;
            // e.Cancel stays false, so the close goes ahead.
            if (!userCloseFlag)
            {
                e.Cancel = false;
                Abort();
                RaiseCloseRequest(false);
            }
        }

        private void Abort()
        {
            if (this.scanThread != null)
            {
                // Any exception from Thread.Abort is swallowed, so closing the dialog does not
                // fail here.
                try { this.scanThread.Abort(); }
                catch { }
            }
        }

        private void Scan()
        {
            // Loops until the thread is aborted. Each pass re-reads addresses, queries every
            // listed device and then sleeps 500 ms.
            while (true)
            {
                try
                {
                    InitScanChannels(false);
                    for (int i = 0; i < this.ScanedDeviceList.Count; i++)
                    {
                        // A new client is opened for each device on each pass and disposed right
                        // after its query.
                        using (GPIBClient client = new GPIBClient(new GPIBCommSettings(ScanedDeviceList[i].GPIBAddress)))
                        {
                            // *IDN? is the SCPI identification query; the command is sent with a
                            // newline terminator and UTF-8 encoding.
                            iResult result = client.Execute(new iSCPICommand(new char[] { '\n' }, Encoding.UTF8, new string[] { "*IDN?" }), new iPolicy(1000, 500, 1));
                            {
                                if (result.IsCorrect)
                                {
                                    // CR and LF are stripped and the reply is split on commas.
                                    // With four or more fields, as in "Maker,Model1,SN1,FW1", they
                                    // fill Manufacturer, Model, DeviceSN and FirmwareVersion in
                                    // that order; shorter replies leave the entry unchanged.
                                    string resultStr = Encoding.UTF8.GetString(result.Data).Replace("\r", "").Replace("\n", "");
                                    string[] scanResult = resultStr.Split(',');
                                    if (scanResult.Count() > 3)
                                    {
                                        ScanedDeviceList[i].Manufacturer = scanResult[0];
                                        ScanedDeviceList[i].Model = scanResult[1];
                                        ScanedDeviceList[i].DeviceSN = scanResult[2];
                                        ScanedDeviceList[i].FirmwareVersion = scanResult[3];
                                    }
                                }
                            }
                        }
                   
                    }
                }
                catch
                {
                }
                // Any exception in a pass, including a failed query, is ignored, and the loop
                // waits 500 ms before the next pass.
                Thread.Sleep(500);
            }
        }

        private void Reset()
        {
            // Runs the rescan on a thread-pool task so the UI thread does not wait while addresses
            // are listed; the list lock keeps it from overlapping a background pass.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                InitScanChannels(true);
            });
        }
        #endregion
    }
}
