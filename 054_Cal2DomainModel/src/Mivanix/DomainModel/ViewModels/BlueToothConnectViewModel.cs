/*
 * Checks that the configured device's communication link opens and that the device answers, on a
 * background thread, and reports the result through bindable status, serial-number and
 * retry-button properties. The constructor starts this check at once. Retry closes the link and
 * runs the same check again on a fresh thread. Cancel and window closing both go through Abort,
 * which stops the running worker and ends the dialog with the current verified flag. The
 * verifyThread field is shared by all of these and holds the most recently started worker, whether
 * that worker verifies, re-verifies or closes the link.
 */
using System;
using System.Text;
using System.Threading;
using Cal2.Device.Interfaces.Base;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Device.Communications;

namespace Cal2.DomainModel.ViewModels
{
    /// <summary>
    /// 校验BlueTooth设备
    /// </summary>
    public class BlueToothConnectViewModel : ViewModel
    {
        /// <summary>
        /// 被校验设备实例
        /// </summary>
        public TestConfiguration.ConfigurableDevice Device { get; set; }

        #region Properties
        string _Title = string.Empty;
        public string Title
        {
            get => _Title;
            set
            {
                SetPropertyValue(ref _Title, value, nameof(Title));
            }
        }

        private string _StatusText;
        /// <summary>
        /// 获取或设置校验的文字描述
        /// </summary>
        public string StatusText
        {
            get => _StatusText;
            set
            {
                SetPropertyValue(ref _StatusText, value, nameof(StatusText));
            }
        }

        private string _DeviceSN;
        /// <summary>
        /// 获取或设置设备SN标签值
        /// </summary>
        public string DeviceSN
        {
            get => _DeviceSN;
            set
            {
                SetPropertyValue(ref _DeviceSN, value, nameof(DeviceSN));
            }
        }
        private bool _IsRetryShow = false;
        /// <summary>
        /// 设置是否显示重试按钮
        /// </summary>
        public bool IsRetryShow
        {
            get { return _IsRetryShow; }
            set { SetPropertyValue(ref _IsRetryShow, value, nameof(IsRetryShow)); }
        }
        #endregion

        #region Command
        /// <summary>
        /// 确定命令
        /// </summary>
        public IDelegateCommand OkCommand { get; private set; }
        /// <summary>
        /// 取消命令
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }
        /// <summary>
        /// 重试命令
        /// </summary>
        public IDelegateCommand RetryCommand { get; private set; }

        public IDelegateCommand OnClosingWindowCommand { get; private set; }
   
        #endregion

        #region Defines

        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #endregion

        #region Ctor
        /// <summary>
        /// isVerified seeds IsVerified. Verify never sets that flag back to false, so a dialog
        /// opened with true still closes with true on Cancel even if this run fails.
        /// </summary>
        public BlueToothConnectViewModel(TestConfiguration.ConfigurableDevice device, bool isVerified)
        {

            this.Device = device;
            this.IsVerified = isVerified;
            Title = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE");
            #region Command
            OkCommand = new DelegateCommand(Ok);
            CancelCommand = new DelegateCommand(Canecel);
            OnClosingWindowCommand = new DelegateCommand(CloseWindow);
            RetryCommand = new DelegateCommand(Retry);
            #endregion

            // Verification begins as soon as the view model is built, so no command is needed to
            // start it.
            StartVerify();// 开始校验
        }
        #endregion

        private Thread verifyThread;

        private void StartVerify()
        {
            verifyThread = new Thread(Verify);
            verifyThread.IsBackground = true;
            // Culture is configured through LanguageHelper before Start, because the worker
            // fetches the localized status texts.
            LanguageHelper.Instance.SetNonUIThreadCulture(verifyThread);
            verifyThread.Start();
        }

        private void StartReVerify()
        {
            // Same setup as StartVerify, but the worker runs ReVerify. The previous thread
            // reference is overwritten.
            verifyThread = new Thread(ReVerify);
            verifyThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(verifyThread);
            verifyThread.Start();
        }

        private bool _IsVerified;
        public bool IsVerified
        {
            get { return _IsVerified; }
            set { SetPropertyValue(ref _IsVerified, value, nameof(IsVerified)); }
        }

        /// <summary>
        /// Order matters here. The link must open before IsExist and GetDeviceCode can query the
        /// device. On success the link is closed again and IsVerified is set. On either failure
        /// path the retry button is shown and the link is left as it is, for ReVerify to close.
        /// </summary>
        private void Verify()
        {
            // 1.设置提示信息
            StatusText = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_BLEDCONNECT");

            // 2. 打开Comm打卡失败
            if (!this.Device.CommInstance.Open())
            {
                StatusText = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                IsRetryShow = true;
                return;
            }

            // The underlying communication object may be null. When it is present, its RetryCount
            // is set to 0 before the device is queried.
            if (this.Device.CommInstance.DeviceCommInstance != null)
                this.Device.CommInstance.DeviceCommInstance.RetryCount = 0;

            // 使用预留的(避免重复创建数据广播所监听的串口)设备实例通讯
            if (this.Device.CommInstance.IsExist())// 直接在本线程中校验
            {
                DeviceSN = this.Device.CommInstance.GetDeviceCode();
                // 3.校验成功
                this.Device.CommInstance.Close();
                StatusText = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_DEVICECONNECTED");
                // This is the only place IsVerified is set to true, and nothing in this class
                // clears it.
                IsVerified = true;
                IsRetryShow = false;
            }
            else
            {
                IsRetryShow = true;
                StatusText = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
            }
        }

        /// <summary>
        /// Closes the link first, then ends the dialog with IsVerified as its result. Abort runs
        /// this on a background worker.
        /// </summary>
        private void Close()
        {
            this.Device.CommInstance.Close();
            RaiseCloseRequest(IsVerified);
        }

        void ReVerify()
        {
            try
            {
                // Any error while closing is ignored, and finally runs Verify whether or not Close
                // threw.
                this.Device.CommInstance.Close();
            }
            catch (Exception)
            {

            }
            finally
            {
                Verify();
            }
        }

        /// <summary>
        /// Stops the current worker, then chooses how to end the dialog. An unverified device gets
        /// a disconnect status and has its link closed on a new worker before the close request. A
        /// verified device closes at once. If anything in the block throws, the exception is
        /// dropped and no close request is raised.
        /// </summary>
        private void Abort()
        {
            if (verifyThread != null)
            {
                try
                {
                    verifyThread.Abort();
                    // 2. 未校验
                    if (!IsVerified)
                    {
                        StatusText = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_BLEDISDCONNECT");
                        // verifyThread is reused for the closing worker, so a later Abort targets
                        // this worker rather than the verify thread.
                        verifyThread = new Thread(Close);
                        verifyThread.IsBackground = true;
                        LanguageHelper.Instance.SetNonUIThreadCulture(verifyThread);
                        verifyThread.Start();
                    }
                    // 1. 已校验
                    else
                    {
                        RaiseCloseRequest(IsVerified);
                    }
                }
                catch { }
            }
        }

        void Retry()
        {
            try 
            {
                // The retry button is hidden before the new worker starts. Verify shows it again
                // if the check fails.
                IsRetryShow = false;
                StartReVerify();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 确定，返回校验结果
        /// </summary>
        void Ok()
        {
            // Ends the dialog with true regardless of IsVerified.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 取消
        /// </summary>
        void Canecel()
        {
            Abort();
        }

        /// <summary>
        /// 关闭对话框
        /// </summary>
        void CloseWindow()
        {
            Abort();
        }
    }
}
