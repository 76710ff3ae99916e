/*
 * Runs the modal check that a calibrator answers on its communication link. The constructor starts
 * a background thread running Verify. Verify first tries the calibrator's existing CommInstance
 * and otherwise builds a new device from CalibratorModel.AssemblyEntry; either way, success means
 * the device code read back equals the calibrator's serial number. On success it closes the dialog
 * with true through the dispatcher. On failure it swaps the verify grid for the result grid, where
 * Retry restarts the thread, Config edits and saves the calibrator's settings, and Cancel closes
 * with false. The worker thread changes the shared Calibrator's CommInstance and CommConfig.
 */
using Cal2.Core.Extensions;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.DomainModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using Cal2.Device;
using Selbera.IO.USB;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.CalibratorBase
{
    public class VerifyCalibratorCommunicationViewModel : ViewModel
    {
        /// <summary>
        /// The current worker thread; Retry replaces it, and Abort acts only on whichever thread it
        /// holds at that moment.
        /// </summary>
        Thread verifyThread;
        /// <summary>
        /// Shared with the worker thread, which may set its CommInstance and clear or fill
        /// CommConfig.Location.
        /// </summary>
        public ScanedCalibrators Calibrator = null;

        /// <summary>
        /// 設定關閉時的UI視窗
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        #region delegate commands

        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand RetryCommand { get; private set; }
        public IDelegateCommand ConfigCommand { get; private set; }

        #endregion

        private Visibility _VerifyGridVisibility;
        /// <summary>
        /// Shown while verification runs; Verify sets it and ResultGridVisibility as an opposite
        /// pair.
        /// </summary>
        public Visibility VerifyGridVisibility
        {
            set { SetPropertyValue(ref _VerifyGridVisibility, value, "VerifyGridVisibility"); }
            get { return _VerifyGridVisibility; }
        }

        private Visibility _ResultGridVisibility;
        public Visibility ResultGridVisibility
        {
            set { SetPropertyValue(ref _ResultGridVisibility, value, "ResultGridVisibility"); }
            get { return _ResultGridVisibility; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public VerifyCalibratorCommunicationViewModel(ScanedCalibrators calibrator)
        {
            //delegate commands
            this.CancelCommand = new DelegateCommand(Cancel);
            this.RetryCommand = new DelegateCommand(Retry);
            this.ConfigCommand = new DelegateCommand(Config);

            this.Calibrator = calibrator;

            //initial values
            Initial();
        }

        /// <summary>
        /// initialization
        /// </summary>
        private void Initial()
        {
            // Set before the thread starts so the dialog opens showing the progress grid.
            this.VerifyGridVisibility = Visibility.Visible;
            this.ResultGridVisibility = Visibility.Collapsed;

            //開始通訊驗證(新執行緒)
            verifyThread = new Thread(Verify);
            verifyThread.Name = "verifyThread";
            // As a background thread, it does not keep the process alive if the application exits
            // mid-check.
            verifyThread.IsBackground = true;
            // The culture is applied before Start, so the worker uses it from its first line.
            LanguageHelper.Instance.SetNonUIThreadCulture(verifyThread);
            verifyThread.Start();
        }

        private void Verify()
        {
            this.VerifyGridVisibility = Visibility.Visible;
            this.ResultGridVisibility = Visibility.Collapsed;
            Thread.Sleep(0500);//等畫面產生出來
            bool isSuccess = false;
            // A saved instance is tried first; a new one is created only when there is no saved
            // instance, it fails to open, or it reports the wrong code.
            if (!this.TryOpenExistingCommInstance(this.Calibrator))
                isSuccess = this.TryCreateAndOpenNewCommInstance(this.Calibrator);
            else
                isSuccess = true;
            if (!isSuccess)
            {
                this.VerifyGridVisibility = Visibility.Collapsed;
                this.ResultGridVisibility = Visibility.Visible;
            }
            else
            {
                //驗證成功 => 關閉dialog
                try
                {
                    // The close request is marshalled to the UI thread because Verify runs on the
                    // worker; any exception raised by the invoke is swallowed, so the worker
                    // simply ends.
                    this.DispatcherInvoke(new Action(() =>
                    {
                        this.RaiseCloseRequest(true); return;
                    }));
                }
                catch
                { }
            }
        }

        /// <summary>
        /// 重試
        /// </summary>
        private void Retry()
        {
            //先abort原thread
            Abort();
            // Unlike the first worker, the retry thread gets no name.
            verifyThread = new Thread(Verify);
            verifyThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(verifyThread);
            verifyThread.Start();
        }

        /// <summary>
        /// 重設驗證設定
        /// </summary>
        private void Config()
        {
            // Stops any running verification before opening the settings dialog. Config does not
            // restart verification afterwards; the result grid stays visible until the user
            // retries.
            Abort();
            ConfigCalibratorCommunicationViewModel vm = new ConfigCalibratorCommunicationViewModel(this.Calibrator);
            bool? result = _uiVisualizer.ShowDialog(Cal2.Wpf.ModuleBase.ModuleInventory.TASKMANAGEMENT_CONFIGCALIBRATORCOMMUNICATION_VIEW, vm);
            if (result ?? false)
            {
                // save rec into the file
                var calibrators = CalibratorConfigSaveHelper.LoadCalibratorList();
                if (calibrators != null)
                {
                    // Only an entry already in the saved list is updated; if the serial is absent,
                    // nothing is written.
                    var calibratorFind = calibrators.FirstOrDefault(c => c.SerialNumber == this.Calibrator.SerialNumber);
                    if (calibratorFind != null)
                    {
                        int index = calibrators.IndexOf(calibratorFind);
                        if (index >= 0)
                        {
                            // The saved entry is replaced with a Clone of Calibrator as it stands
                            // after the settings dialog.
                            calibrators[index] = this.Calibrator.Clone();
                        }
                        CalibratorConfigSaveHelper.SaveCalibratorList(calibrators);
                    }
                }
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void Cancel()
        {
            Abort();
            // Stops the worker before closing the dialog with false.
            this.RaiseCloseRequest(false); return;
        }

        private void Abort()
        {
            if (verifyThread != null)
            {
                // Does nothing when no worker exists or the worker has finished; any exception
                // thrown by Abort is ignored.
                if (verifyThread.IsAlive)
                {
                    try
                    {
                        verifyThread.Abort();
                    }
                    catch { }
                }
            }
        }


        private bool TryOpenExistingCommInstance(Cal2.DomainModel.ScanedCalibrators calibrator)
        {
            // Returns before the try block, so the finally block never runs against a null
            // instance.
            if (calibrator.CommInstance == null) return false;
            try
            {
                if (calibrator.CommInstance.Open())
                {
                    var code = calibrator.CommInstance.GetDeviceCode();
                    // The codes must be equal with exact, case-sensitive string equality; an empty
                    // or null code fails.
                    return !string.IsNullOrEmpty(code) && code.Equals(calibrator.SerialNumber);
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
            finally
            {
                try
                {
                    // The instance is closed on every path, including success, so the stored
                    // CommInstance is left closed; an error while closing is logged and does not
                    // change the result.
                    calibrator.CommInstance.Close();
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        private bool TryCreateAndOpenNewCommInstance(Cal2.DomainModel.ScanedCalibrators calibrator)
        {
            ISolutionDevice instance = null;
            //New instance
            Type instanceType = Type.GetType(calibrator.CalibratorModel.AssemblyEntry);
            // Type.GetType yields null when the name in AssemblyEntry cannot be resolved, and that
            // case counts as failure.
            if (instanceType == null) return false;
            instance = Activator.CreateInstance(instanceType) as ISolutionDevice;
            // A created object that does not implement ISolutionDevice also counts as failure.
            if (instance == null) return false;

            try
            {
                instance.InitializeCommunication(calibrator.CommConfig);

                if (!instance.Open())
                {
                    //cannot open
                    //take out location try again
                    if (instance.DefaultCommMode == CommunicationMode.USB && !string.IsNullOrEmpty(calibrator.CommConfig.Location))
                    {
                        calibrator.CommConfig.Location = string.Empty;
                        instance.InitializeCommunication(calibrator.CommConfig);
                        if (!instance.Open())
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

                //試著再讀取serial number，確認assign上去的port 是對應這個calibrator
                var code = instance.GetDeviceCode();
                // An opened port that reports a different or empty code fails verification, even
                // though it opened.
                if (string.IsNullOrEmpty(code) || !code.Equals(calibrator.SerialNumber))
                {
                    return false;
                }

                //少數情況下會無法直接對應，必須改用找藏在driver那邊的port number
                if (instance.DefaultCommMode == CommunicationMode.USB && string.IsNullOrEmpty(calibrator.CommConfig.Location))
                {
                    // Runs when USB is used with an empty Location, whether it was empty from the
                    // start or cleared above; the lookup yields an empty string if no device is
                    // found.
                    calibrator.CommConfig.Location = FindUSBDevicePort(calibrator.CommConfig.Vid, calibrator.CommConfig.Pid);
                }

                //verify is OK
                calibrator.CommInstance = instance;
                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
            finally
            {
                try
                {
                    instance.Close();
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// Parses VID and PID as hexadecimal: "04D8" becomes 0x04D8, which is 1240. Invalid hex, or
        /// a value above FFFF, throws inside the try block and is swallowed, so the method returns
        /// an empty string.
        /// </summary>
        public static string FindUSBDevicePort(string vid, string pid)
        {
            string portName = "";
            List<DeviceProperties> devices = new List<DeviceProperties>();
            try
            {
                UInt16 vidInt = 0;
                UInt16 pidInt = 0;

                vidInt = Convert.ToUInt16(vid, 16);
                pidInt = Convert.ToUInt16(pid, 16);

                USBDevice.Find(vidInt, pidInt, ref devices);

                // With several matching devices, only the first one's location is returned; with
                // none, the result stays empty.
                if (devices.Count() != 0)
                    portName = devices.FirstOrDefault().DeviceLocation;
            }
            catch
            {
            }
            return portName;
        }
    }
}
