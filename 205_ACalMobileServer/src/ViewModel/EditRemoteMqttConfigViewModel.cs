/*
 * Edits the address, port and optional credentials of a remote MQTT broker in a dialog, checks
 * reachability on a worker thread, and hands the result to the caller through SaveAction and
 * CloseAction. Each input setter hides the test result and clears the passed flag, so a passed
 * test reflects only the values it was run with. Test validates the inputs, enters the testing
 * state, runs the check in the background and posts the outcome back through the WPF dispatcher,
 * dropping it if any input changed in the meantime. Apply builds a trimmed RemoteMqttConfigModel
 * on a separate thread, calls SaveAction, then closes on the dispatcher. Cancel only closes.
 */
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Media;

namespace ACalMobileServer.ViewModel
{
    public class EditRemoteMqttConfigViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        /// <summary>
        /// Set by the dialog's owner and invoked by Apply after saving and by Cancel; both call it
        /// with ?.Invoke, so a null value is tolerated.
        /// </summary>
        public Action CloseAction { get; set; }
        /// <summary>
        /// Receives the model built in Apply and is called on Apply's worker thread, before the
        /// dialog closes.
        /// </summary>
        public Action<RemoteMqttConfigModel> SaveAction { get; set; }

        public IDelegateCommand TestCommand { get; private set; }
        public IDelegateCommand ApplyCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        public string WindowTitle { get { return Localization.GetString("AMQ_Component"); } }
        public string HeaderTitle { get { return Localization.GetString("Btn_ManagetRemoteMqttConfig"); } }

        private string _remoteMqttIp;
        public string RemoteMqttIp
        {
            get { return _remoteMqttIp; }
            set
            {
                // Any assignment, even of the same text, hides the result area and clears the
                // passed flag, so an earlier test no longer counts.
                SetPropertyValue(ref _remoteMqttIp, value, "RemoteMqttIp");
                this.IsTestResultVisible = false;
                this.IsRemoteMqttTestPassed = false;
            }
        }

        /// <summary>
        /// The port is kept as text so any input can be typed; ValidateInputs parses it only when
        /// Test runs.
        /// </summary>
        private string _remoteMqttPort;
        public string RemoteMqttPort
        {
            get { return _remoteMqttPort; }
            set
            {
                SetPropertyValue(ref _remoteMqttPort, value, "RemoteMqttPort");
                this.IsTestResultVisible = false;
                this.IsRemoteMqttTestPassed = false;
            }
        }

        private bool _remoteMqttUseAuth;
        public bool RemoteMqttUseAuth
        {
            get { return _remoteMqttUseAuth; }
            set
            {
                SetPropertyValue(ref _remoteMqttUseAuth, value, "RemoteMqttUseAuth");
                this.IsTestResultVisible = false;
                this.IsRemoteMqttTestPassed = false;
            }
        }

        private string _remoteMqttUsername;
        public string RemoteMqttUsername
        {
            get { return _remoteMqttUsername; }
            set
            {
                SetPropertyValue(ref _remoteMqttUsername, value, "RemoteMqttUsername");
                this.IsTestResultVisible = false;
                this.IsRemoteMqttTestPassed = false;
            }
        }

        private string _remoteMqttPassword;
        public string RemoteMqttPassword
        {
            get { return _remoteMqttPassword; }
            set
            {
                // Unlike the other inputs, the password clears the test result only when the value
                // actually differs, so assigning the same text keeps a passed test.
                if (value != _remoteMqttPassword)
                {
                    this.IsTestResultVisible = false;
                    this.IsRemoteMqttTestPassed = false;
                }
                SetPropertyValue(ref _remoteMqttPassword, value, "RemoteMqttPassword");
            }
        }

        private bool _isMqttPasswordVisible;
        public bool IsMqttPasswordVisible
        {
            get { return _isMqttPasswordVisible; }
            set { SetPropertyValue(ref _isMqttPasswordVisible, value, "IsMqttPasswordVisible"); }
        }

        private bool _isRemoteMqttTestPassed;
        public bool IsRemoteMqttTestPassed
        {
            get { return _isRemoteMqttTestPassed; }
            set
            {
                SetPropertyValue(ref _isRemoteMqttTestPassed, value, "IsRemoteMqttTestPassed");
                // A passed result also ends the running state. A failed result leaves
                // IsTestRunning unchanged, so the dispatcher callbacks set it to false themselves.
                if (value)
                {
                    this.IsTestRunning = false;
                }
            }
        }

        private bool _isTestRunning;
        public bool IsTestRunning
        {
            get { return _isTestRunning; }
            set
            {
                // Setting this to false changes nothing else; the last status text and brush stay
                // until a caller overwrites them.
                SetPropertyValue(ref _isTestRunning, value, "IsTestRunning");
                if (value)
                {
                    // 开始测试时，显示测试结果区域并进入“测试中”状态，直到测试结束并提示结果
                    this.IsTestResultVisible = true;
                    this.RemoteMqttConnectionStatusText = Localization.GetString("RemoteMqtt_Status_Testing");
                    this.RemoteMqttConnectionStatusBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E6A23C"));
                }
            }
        }

        private bool _isApplyRunning;
        public bool IsApplyRunning
        {
            get { return _isApplyRunning; }
            set { SetPropertyValue(ref _isApplyRunning, value, "IsApplyRunning"); }
        }

        private bool _isTestResultVisible;
        public bool IsTestResultVisible
        {
            get { return _isTestResultVisible; }
            set { SetPropertyValue(ref _isTestResultVisible, value, "IsTestResultVisible"); }
        }

        private string _remoteMqttConnectionStatusText;
        public string RemoteMqttConnectionStatusText
        {
            get { return _remoteMqttConnectionStatusText; }
            set { SetPropertyValue(ref _remoteMqttConnectionStatusText, value, "RemoteMqttConnectionStatusText"); }
        }

        private Brush _remoteMqttConnectionStatusBrush;
        public Brush RemoteMqttConnectionStatusBrush
        {
            get { return _remoteMqttConnectionStatusBrush; }
            set { SetPropertyValue(ref _remoteMqttConnectionStatusBrush, value, "RemoteMqttConnectionStatusBrush"); }
        }

        public EditRemoteMqttConfigViewModel(RemoteMqttConfigModel model) : base(false, false)
        {
            this.TestCommand = new DelegateCommand(Test);
            this.ApplyCommand = new DelegateCommand(Apply);
            this.CancelCommand = new DelegateCommand(Cancel);

            // A null model or null fields fall back to an empty address and credentials and to
            // port 1883, the standard MQTT port.
            this.RemoteMqttIp = model != null ? (model.RemoteMqttIp ?? string.Empty) : string.Empty;
            this.RemoteMqttPort = model != null ? (model.RemoteMqttPort ?? "1883") : "1883";
            this.RemoteMqttUseAuth = model != null && model.RemoteMqttUseAuth;
            this.RemoteMqttUsername = model != null ? (model.RemoteMqttUsername ?? string.Empty) : string.Empty;
            this.RemoteMqttPassword = model != null ? (model.RemoteMqttPassword ?? string.Empty) : string.Empty;
            // The input setters above already cleared the test flags; these lines set the rest of
            // the display state, starting with a hidden result, empty text and the failure brush.
            this.IsMqttPasswordVisible = false;
            this.IsRemoteMqttTestPassed = false;
            this.IsTestRunning = false;
            this.IsApplyRunning = false;
            this.IsTestResultVisible = false;
            this.RemoteMqttConnectionStatusText = string.Empty;
            this.RemoteMqttConnectionStatusBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F56C6C"));
        }

        /// <summary>
        /// Checks the inputs in order and shows one message box for the first failure: a blank or
        /// whitespace-only address, a trimmed port that int.TryParse rejects, then ";;" in the user
        /// name or password. portInt is always assigned. It is 0 after an address failure;
        /// otherwise it holds the parsed value, e.g. " 8883 " gives 8883.
        /// </summary>
        private bool ValidateInputs(out int portInt)
        {
            var ip = (this.RemoteMqttIp ?? string.Empty).Trim();
            if (string.IsNullOrEmpty(ip))
            {
                CustomMessageBox.ShowNoCloseButton(Localization.GetString("Mqtt_InputAddress"));
                portInt = 0;
                return false;
            }

            var portStr = (this.RemoteMqttPort ?? string.Empty).Trim();
            if (!int.TryParse(portStr, out portInt))
            {
                CustomMessageBox.ShowNoCloseButton(Localization.GetString("Mqtt_PortError"));
                return false;
            }

            // A null or empty user name or password passes; only the two-character sequence ";;"
            // is rejected.
            if (!string.IsNullOrEmpty(this.RemoteMqttUsername) && this.RemoteMqttUsername.Contains(";;"))
            {
                CustomMessageBox.ShowNoCloseButton(Localization.GetString("Mqtt_UserInvalid"));
                return false;
            }

            if (!string.IsNullOrEmpty(this.RemoteMqttPassword) && this.RemoteMqttPassword.Contains(";;"))
            {
                CustomMessageBox.ShowNoCloseButton(Localization.GetString("Mqtt_PwdInvalid"));
                return false;
            }

            return true;
        }

        private void Test()
        {
            // A second press while a check is still running is ignored.
            if (IsTestRunning)
            {
                return;
            }

            int portInt;
            if (!ValidateInputs(out portInt))
            {
                // A failed validation only clears the passed flag; the result area keeps its
                // previous visibility.
                this.IsRemoteMqttTestPassed = false;
                return;
            }

            // Setting IsTestRunning to true already sets the testing text and brush; the next two
            // lines assign the same values again.
            this.IsTestRunning = true;
            this.RemoteMqttConnectionStatusText = Localization.GetString("RemoteMqtt_Status_Testing");
            this.RemoteMqttConnectionStatusBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E6A23C"));
            // The port text is captured at the click so the callback can tell whether the user
            // edited the port while the check ran.
            var testedPort = this.RemoteMqttPort;

            var t = new Thread(() =>
            {
                try
                {
                    // The address, auth flag and credentials are read only after this five-second
                    // wait, so edits made during the wait are the ones checked and compared.
                    Thread.Sleep(5000);

                    var ip = (this.RemoteMqttIp ?? string.Empty).Trim();
                    var useAuth = this.RemoteMqttUseAuth;
                    var user = this.RemoteMqttUsername;
                    var pwd = this.RemoteMqttPassword;
                    // With authentication enabled, the overload taking user name and password is
                    // used; without it, the overload taking an extra 5000 argument is used.
                    bool result = useAuth
                        ? MqttConnectionChecker.IsMqttReachable(ip, portInt, user, pwd)
                        : MqttConnectionChecker.IsMqttReachable(ip, portInt, 5000);

                    // If there is no running WPF application, the outcome is not reported and
                    // IsTestRunning stays true.
                    if (Application.Current != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsTestRunning = false;
                            // If any input differs from what was tested, the outcome is dropped:
                            // the running state ends but the result stays hidden, because the
                            // input setters already hid it. Example: the user tested "1883", then
                            // typed "1884", so the callback returns before IsRemoteMqttTestPassed
                            // is set.
                            if (testedPort != RemoteMqttPort || ip != (RemoteMqttIp ?? string.Empty).Trim() || useAuth != RemoteMqttUseAuth || user != RemoteMqttUsername || pwd != RemoteMqttPassword)
                            {
                                return;
                            }
                            IsRemoteMqttTestPassed = result;
                            IsTestResultVisible = true;
                            // Success shows the usable text with the success brush; failure shows
                            // the blocked text with the same failure brush the constructor uses.
                            RemoteMqttConnectionStatusText = Localization.GetString(result ? "RemoteMqtt_Status_Usable" : "RemoteMqtt_Status_ApplyBlocked");
                            RemoteMqttConnectionStatusBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(result ? "#67C23A" : "#F56C6C"));
                        }));
                    }
                }
                catch (Exception)
                {
                    // Any exception from the check is shown as a failed test, without the check
                    // for changed inputs used above.
                    if (Application.Current != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsTestRunning = false;
                            IsRemoteMqttTestPassed = false;
                            IsTestResultVisible = true;
                            RemoteMqttConnectionStatusText = Localization.GetString("RemoteMqtt_Status_ApplyBlocked");
                            RemoteMqttConnectionStatusBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F56C6C"));
                        }));
                    }
                }
            });
            t.IsBackground = true;
            t.Start();
        }

        private void Apply()
        {
            // Repeated presses are ignored while a save is in progress; IsApplyRunning is reset
            // after both success and failure.
            if (IsApplyRunning)
            {
                return;
            }

            IsApplyRunning = true;
            var t = new Thread(() =>
            {
                try
                {
                    // The address, port and user name are trimmed; the password is stored exactly
                    // as typed, with null turned into an empty string.
                    var model = new RemoteMqttConfigModel()
                    {
                        RemoteMqttIp = (this.RemoteMqttIp ?? string.Empty).Trim(),
                        RemoteMqttPort = (this.RemoteMqttPort ?? string.Empty).Trim(),
                        RemoteMqttUseAuth = this.RemoteMqttUseAuth,
                        RemoteMqttUsername = (this.RemoteMqttUsername ?? string.Empty).Trim(),
                        RemoteMqttPassword = this.RemoteMqttPassword ?? string.Empty
                    };
                    // SaveAction runs on this worker thread. If it throws, the catch below only
                    // resets IsApplyRunning and the dialog stays open.
                    SaveAction?.Invoke(model);

                    if (Application.Current != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                IsApplyRunning = false;
                                CloseAction?.Invoke();
                            }
                            finally
                            {
                            }
                        }));
                    }
                    else
                    {
                        // Without a WPF application, the flag is reset and the dialog closed
                        // directly on the worker thread.
                        IsApplyRunning = false;
                        CloseAction?.Invoke();
                    }
                }
                catch
                {
                    if (Application.Current != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsApplyRunning = false;
                        }));
                    }
                    else
                    {
                        IsApplyRunning = false;
                    }
                }
            });
            t.Start();
        }

        private void Cancel()
        {
            // Closes without saving; edits are not passed to SaveAction.
            this.CloseAction?.Invoke();
        }
    }

    /// <summary>
    /// Plain data holder that seeds the dialog and is passed out through SaveAction; the port is
    /// carried as text, not as a number.
    /// </summary>
    public class RemoteMqttConfigModel
    {
        public string RemoteMqttIp { get; set; }
        public string RemoteMqttPort { get; set; }
        public bool RemoteMqttUseAuth { get; set; }
        public string RemoteMqttUsername { get; set; }
        public string RemoteMqttPassword { get; set; }
    }
}
