/*
 * Serves as the base for test program screens: subclasses supply the View key and may override the
 * list view, tab header, title and initialization hooks. Its modal message helpers work from any
 * thread. On the window's UI thread they show a message box directly; from another thread they
 * publish a ModalDialogViewModel through ModalDialog and poll it in WaitDialogResult until it
 * closes or a countdown runs out. It also holds an optional TDAP helper: LoadTDAPComponent creates
 * it for a UUT type, and StartGetLiveData and StopGetLiveData attach and detach the live-data
 * handler, so calls should come in pairs.
 */
using System;
using System.Linq.Expressions;
using System.Text;

using Cal2Windows = Cal2.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Views;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Windows.Mvvm;
using Cal2.Util;
using Cal2.DomainModel;
using Cal2.Device.Interfaces;
using System.Collections.Generic;
using System.Windows;
using System.IO;
using Cal2Device = Cal2.Device;
using Cal2.Device.TDAPDevice;
namespace Cal2.DomainModel.TestConfiguration.TestProgram
{
    public abstract class TestProgramViewModelBase : ViewModel
    {
        /// <summary>
        /// Required view key; ShowSubWindow restores it as the active view key once a child dialog
        /// is done.
        /// </summary>
        public abstract string View
        {
            get;
        }

        public virtual string ListView
        {
            get
            {
                // Returns null unless a subclass supplies a list view key.
                return null;
            }
        }

        public virtual string TabHeaderView
        {
            get
            {
                // Resource key of the default tab header; subclasses return their own key to
                // change it.
                return "Cal2UI_TestProgram_TabHeader_Default";
            }
        }

        public TestProgramConfiguration TestConfiguration
        {
            get;
            set;
        }

        public bool IsXCal
        {
            get
            {
                // True only when the installer's recorded software version equals one specific
                // version value; it is evaluated on every read.
                return Wpf.ModuleBase.Installer.ACalInstallerProfile.Current.InstallerParameter.SoftVersion == Dongles.Client.Interfaces.WelteNixwareVersion.XCal22;
            }
        }

        public virtual bool? ShowSubWindow(Cal2Windows.Interfaces.IUIVisualizer _uiVisualizer, string viewKey,
            ViewModel viewModel)
        {
            // Captured before the switch so the finally block can hand the active view key back to
            // this program's View.
            var parentViewKey = View;
            try
            {
                // Marks the child view as the module's active view while the dialog is shown, with
                // this program's window as owner.
                ModuleManager.Instance.CurrentModuleActivatedViewKey = viewKey;

                return _uiVisualizer.ShowDialog(viewKey, viewModel, this.MyViewWindow);
            }
            catch (Exception ex)
            {
                // Failures while showing the dialog are logged and turned into false instead of
                // propagating.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
            finally
            {
                // Runs on success and failure alike, so the active view key does not stay on the
                // child view.
                ModuleManager.Instance.CurrentModuleActivatedViewKey = parentViewKey;
            }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public virtual string Name
        {
            get
            {
                // Falls back to ToString, so a subclass can set the title by overriding either
                // member.
                return this.ToString();
            }
        }

        public virtual string HeaderTip
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Prepares the program (commands, devices, panels) before its view is shown; the base
        /// does nothing, each kind of test program overrides it.
        /// </summary>
        public virtual void InitializeTestProgram()
        {
        }
        private bool _IsListView;
        public bool IsListView
        {
            get
            {
                return this._IsListView;
            }
            set
            {
                this.SetPropertyValue(ref this._IsListView, value, () => this.IsListView);
            }
        }


        /// <summary>
        /// Starts with a dialog model so bindings and WaitDialogResult find an object before any
        /// message is shown.
        /// </summary>
        private ModalDialogViewModel _ModalDialog = new ModalDialogViewModel();
        public ModalDialogViewModel ModalDialog
        {
            get { return _ModalDialog; }
            set
            {
                SetPropertyValue(ref _ModalDialog, value, () => ModalDialog);
            }
        }

        /// <summary>
        /// 弹出消息框（信息），在线程等待弹框的结果
        /// </summary>
        /// <param name="content">消息内容</param>
        public MessageBoxResult ShowModalInfo(string content)
        {
            return ShowModalInfo(content, 0);
        }

        /// <summary>
        /// 弹出消息框（信息），在线程等待弹框的结果 - 带倒计时
        /// </summary>
        /// <param name="content">消息内容</param>
        /// <param name="countdownSeconds">倒计时时长（单位：秒）</param>
        public MessageBoxResult ShowModalInfo(string content, int countdownSeconds)
        {
            // Compares managed thread ids to see whether the caller is the window's dispatcher
            // thread, the only thread where the message box is shown directly.
            if (MyViewWindow.Dispatcher.Thread.ManagedThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                ACalMessageBox.ShowInfoWithCountDown(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), content, countdownSeconds);
                // The direct path always reports OK, whatever the user does.
                return MessageBoxResult.OK;
            }
            else
            {
                // From another thread, the dialog is published through ModalDialog, which raises
                // change notification, and this thread then blocks in WaitDialogResult.
                ModalDialog = ModalDialogViewModel.GetInfoDialog(content);
                return WaitDialogResult(countdownSeconds);
            }
        }

        /// <summary>
        /// 弹出消息框（错误），在线程等待弹框的结果
        /// </summary>
        /// <param name="content">消息内容</param>
        public MessageBoxResult ShowModalError(string content)
        {
            if (MyViewWindow.Dispatcher.Thread.ManagedThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MESSAGE_ERROR"), content);
                return MessageBoxResult.OK;
            }
            else
            {
                ModalDialog = ModalDialogViewModel.GetInfoDialog(content);
                return WaitDialogResult(0);
            }
        }

        /// <summary>
        /// 弹出消息框（错误），在线程等待弹框的结果
        /// </summary>
        /// <param name="resxContent">消息内容的Key值</param>
        /// <param name="addTipContent">追加提示 - 默认为空</param>
        public MessageBoxResult ShowModalResxError(string resxContent, string addTipContent = "")
        {
            if (MyViewWindow.Dispatcher.Thread.ManagedThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                // addTipContent is appended straight after the localized text with no separator;
                // the default empty string leaves the text unchanged.
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString(resxContent) + addTipContent);
                return MessageBoxResult.OK;
            }
            else
            {
                ModalDialog =
                    ModalDialogViewModel.GetInfoDialog(LanguageHelper.Instance.GetString(resxContent) + addTipContent);
                return WaitDialogResult(0);
            }
        }

        /// <summary>
        /// 弹出消息框（询问） - 默认Title
        /// </summary>
        public MessageBoxResult ShowModalQuestion(string content)
        {
            // Uses the localized question title and no countdown; the overload chosen sets No as
            // the default button.
            return ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), content,
                0);
        }

        /// <summary>
        /// 弹出消息框（询问），在线程等待弹框的结果 - 默认Title
        /// </summary>
        /// <param name="content">消息内容</param>
        /// <param name="defaultbutton">默认按钮</param>
        /// <param name="countdownSeconds">倒计时时长（单位：秒）</param>
        public MessageBoxResult ShowModalQuestion(string content, MessageBoxResult defaultbutton, int countdownSeconds = 0)
        {
            return ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), content,
                defaultbutton, countdownSeconds);
        }

        /// <summary>
        /// 弹出消息框（询问），在线程等待弹框的结果 - 带倒计时
        /// </summary>
        public MessageBoxResult ShowModalQuestion(string title, string content, int countdownSeconds = 0)
        {
            if (MyViewWindow.Dispatcher.Thread.ManagedThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                // No is the default button here, and it is also the result when a countdown runs
                // out.
                return ACalMessageBox.ShowQuestionWithCountDown(title, content, MessageBoxResult.No, countdownSeconds);
            }
            else
            {
                ModalDialog = ModalDialogViewModel.GetQuestionDialog(title, content, MessageBoxResult.No);
                return WaitDialogResult(countdownSeconds);
            }
        }

        /// <summary>
        /// 弹出消息框（询问），在线程等待弹框的结果 - 带倒计时
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">消息内容</param>
        /// <param name="defaultbutton">默认按钮</param>
        /// <param name="countdownSeconds">倒计时时长（单位：秒）</param>
        public MessageBoxResult ShowModalQuestion(string title, string content, MessageBoxResult defaultbutton, int countdownSeconds)
        {
            if (MyViewWindow.Dispatcher.Thread.ManagedThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                return ACalMessageBox.ShowQuestionWithCountDown(title, content, defaultbutton, countdownSeconds);
            }
            else
            {
                ModalDialog = ModalDialogViewModel.GetQuestionDialog(title, content, defaultbutton);
                return WaitDialogResult(countdownSeconds);
            }
        }

        /// <summary>
        /// 弹出消息框（询问），在线程等待弹框的结果 - 带倒计时
        /// </summary>
        public MessageBoxResult ShowModalQuestion(string title, string content, ACalMessageBoxButton btn1, ACalMessageBoxButton btn2, ACalMessageBoxButton btn3, MessageBoxResult defaultbutton = MessageBoxResult.None, int countdownSeconds = 0)
        {
            if (MyViewWindow.Dispatcher.Thread.ManagedThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                // The three buttons are passed to the message box in the order given.
                return ACalMessageBox.ShowQuestion(title, content,
                    new List<ACalMessageBoxButton>() { btn1, btn2, btn3 }, defaultbutton,
                 countdownSeconds);
            }
            else
            {
                ModalDialog = ModalDialogViewModel.GetQuestionDialog(title, content, btn1, btn2, btn3, defaultbutton);
                return WaitDialogResult(countdownSeconds);
            }
        }

        /// <summary>
        /// 弹出消息框（询问），在线程等待弹框的结果
        /// </summary>
        /// <param name="contentViewModel">消息内容</param>
        public MessageBoxResult ShowModalQuestion(ModalDialogContentViewModelBase contentViewModel, MessageBoxResult defaultbutton)
        {
            // The overloads taking a content view model have no direct branch: they always publish
            // ModalDialog and poll, whichever thread calls them.
            ModalDialog = ModalDialogViewModel.GetQuestionDialog(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), contentViewModel, defaultbutton);
            return WaitDialogResult(0);
        }

        /// <summary>
        /// 弹出消息框（询问），在线程等待弹框的结果 - 带倒计时
        /// </summary>
        /// <param name="contentViewModel">消息内容</param>
        public MessageBoxResult ShowModalQuestion(ModalDialogContentViewModelBase contentViewModel, MessageBoxResult defaultbutton, int countdownSeconds)
        {
            ModalDialog = ModalDialogViewModel.GetQuestionDialog(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), contentViewModel, defaultbutton);
            return WaitDialogResult(countdownSeconds);
        }

        /// <summary>
        /// 弹出消息框（询问），在线程等待弹框的结果 - 带倒计时
        /// </summary>
        public MessageBoxResult ShowModalQuestion(string title, ModalDialogContentViewModelBase contentViewModel, ACalMessageBoxButton btn1, ACalMessageBoxButton btn2, ACalMessageBoxButton btn3, MessageBoxResult defaultbutton, int countdownSeconds = 0)
        {
            ModalDialog = ModalDialogViewModel.GetQuestionDialog(title, contentViewModel, btn1, btn2, btn3, defaultbutton);
            return WaitDialogResult(countdownSeconds);
        }

        /// <summary>
        /// Polls once a second on the calling thread until ModalDialog.IsOpen turns false. With a
        /// positive countdown it also stops once more than countdown seconds have passed and takes
        /// DefaultResult. For example, with countdown 10, CountdownValue shows "7" at 3.4 s, and
        /// past 10 s Result becomes DefaultResult. A countdown of 0 or less waits with no time
        /// limit.
        /// </summary>
        private MessageBoxResult WaitDialogResult(int countdown)
        {
            var beginTime = DateTime.Now;
            // Cleared first so a value left from an earlier countdown is not shown on this dialog.
            ModalDialog.CountdownValue = "";

            // Subclass hook, run after the dialog is published and before polling starts.
            BeforeWaitDialog();

            // If the dialog is already closed here, the loop is skipped and the current Result is
            // returned at once.
            while (ModalDialog.IsOpen)
            {
                var delta = DateTime.Now - beginTime;
                if (countdown > 0)
                {
                    if (delta.TotalSeconds > countdown)
                    {
                        ModalDialog.Result = ModalDialog.DefaultResult;
                        break;
                    }
                    else
                    {
                        // Elapsed seconds are truncated, so the shown value starts at the full
                        // countdown, e.g. "10", and drops by one each second.
                        ModalDialog.CountdownValue = (countdown - (int)delta.TotalSeconds).ToString();
                    }
                }
                // Polling runs once a second, so a close or a timeout is noticed up to a second
                // late.
                System.Threading.Thread.Sleep(1000);
            }
            // Needed after a timeout, when the user never closed the dialog.
            ModalDialog.IsOpen = false;
            return ModalDialog.Result;
        }

        /// <summary>
        /// Empty by default; subclasses override it to act before the waiting thread starts
        /// polling.
        /// </summary>
        protected virtual void BeforeWaitDialog()
        { }

        /// <summary>
        /// 是否支持扫描TDAP设备
        /// </summary>
        private bool _IsSupportScanTDAPDevice;
        public bool IsSupportScanTDAPDevice
        {
            get
            {
                return _IsSupportScanTDAPDevice;
            }
            set
            {
                SetPropertyValue(ref _IsSupportScanTDAPDevice, value, () => IsSupportScanTDAPDevice);
            }
        }

        /// <summary>
        /// Cleared by StopGetLiveData; nothing else in this class sets it.
        /// </summary>
        private bool _VerifyingLiveDataValidity;
        public bool VerifyingLiveDataValidity
        {
            get { return _VerifyingLiveDataValidity; }
            set
            {
                SetPropertyValue(ref _VerifyingLiveDataValidity, value, () => VerifyingLiveDataValidity);
            }
        }

        /// <summary>
        /// Null until LoadTDAPComponent runs; the live-data methods check for that and then do
        /// nothing.
        /// </summary>
        public TDAPComponentHelper TDAPComponentHelper { get; protected set; }

        /// <summary>
        /// TDAP设备路径
        /// </summary>
        public string TDAPDeviceCalibrationConfigFilePath { get; protected set; }

        protected virtual void LoadTDAPComponent(int uutTypeid)
        {
            TDAPComponentHelper = new TDAPComponentHelper(uutTypeid);
            // Without valid components, the scan flag and config path keep their previous values.
            // With them, an instrument type named X gives the file X.ini in the calibration config
            // folder.
            if (TDAPComponentHelper.HasValidComponents)
            {
                IsSupportScanTDAPDevice = true;
                TDAPDeviceCalibrationConfigFilePath = Path.Combine(
                Wpf.ModuleBase.Cal2FileSystem.Instance.CalibrationConfigPath,
                string.Format("{0}.ini", TDAPComponentHelper.InstrumentType.ToString()));
            }
        }

        protected virtual void StartGetLiveData()
        {
            if (TDAPComponentHelper == null || TDAPComponentHelper.TDAPDevice == null) return;
            // The handler is attached before the device starts. Each call attaches it again, so
            // every start needs exactly one matching StopGetLiveData.
            TDAPComponentHelper.TDAPDevice.LiveDatasChanged += TDAPDevice_LiveDatasChanged;
            TDAPComponentHelper.TDAPDevice.StartGetLiveData();
        }

        protected virtual void StopGetLiveData()
        {
            if (TDAPComponentHelper == null || TDAPComponentHelper.TDAPDevice == null) return;
            // Validity checking is switched off first, and the handler is detached only after the
            // device has stopped.
            VerifyingLiveDataValidity = false;
            TDAPComponentHelper.TDAPDevice.StopGetLiveData();
            TDAPComponentHelper.TDAPDevice.LiveDatasChanged -= TDAPDevice_LiveDatasChanged;
        }

        /// <summary>
        /// Empty in the base; subclasses override it to handle live data raised by the device.
        /// </summary>
        protected virtual void TDAPDevice_LiveDatasChanged(object sender, LiveDataChangedEventArgs e)
        {

        }
    }
}
