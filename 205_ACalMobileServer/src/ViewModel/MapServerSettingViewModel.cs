/*
 * Shows and saves two server-wide terminal settings, whether terminals must log in and the default
 * audit state for new terminals, by HTTP posts to the API service at App.APIServiceIPAddress. The
 * constructor loads the current values through GetDefaultSetting. OK posts both values to
 * SetDefaultSetting and closes through CloseAction, while Cancel only closes. Cancel invokes
 * CloseAction directly, so the host sets it before either command can run.
 */
#region
using System;
using Cal2.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Cal2.Wpf.ModuleBase;
#endregion
namespace ACalMobileServer.ViewModel
{
    /// <summary>
    /// 地图服务端设置
    /// </summary>
    public class MapServerSettingViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        #region 初始化&销毁

        /// <summary>
        /// 构造函数
        /// </summary>
        public MapServerSettingViewModel()
            : base(false)
        {
            OKCommand = new Cal2.Windows.Mvvm.DelegateCommand(Save);
            CancelCommand = new Cal2.Windows.Mvvm.DelegateCommand(Cancel);
            Refresh();
        }
        #endregion
        #region 字段和属性
        /// <summary>
        /// Set by the window host; Cancel and a successful Save call it to close the window.
        /// </summary>
        public Action CloseAction { get; set; }
        /// <summary>
        /// 保存命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand OKCommand { get; private set; }
        /// <summary>
        /// 取消命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand CancelCommand { get; private set; }
        private bool _TerminalAuditDefaultState;
        /// <summary>
        /// 终端审核默认状态
        /// </summary>
        public bool TerminalAuditDefaultState
        {
            get { return _TerminalAuditDefaultState; }
            set { SetPropertyValue(ref _TerminalAuditDefaultState, value, "TerminalAuditDefaultState"); }
        }

        private bool _TerminalRequireLogin;
        /// <summary>
        /// 终端是否需要登录
        /// </summary>
        public bool TerminalRequireLogin
        {
            get { return _TerminalRequireLogin; }
            set { SetPropertyValue(ref _TerminalRequireLogin, value, "TerminalRequireLogin"); }
        }

        /// <summary>
        /// 原终端审核默认状态
        /// </summary>
        public bool OldEnabled { get; set; }
        #endregion
        #region 方法

        private void Refresh()
        {
            try
            {
                // Posts an empty body; the reply is JSON whose Data field holds the settings.
                var result = HttpHelper.HttpPost($"{App.APIServiceIPAddress}/ACal/MapBaseService/GetDefaultSetting", "");
                var jOResult = JObject.Parse(result);
                // Data is itself JSON text, so it is parsed a second time before the two booleans
                // are read.
                var jData = JObject.Parse(jOResult.Value<string>("Data"));
                TerminalRequireLogin = jData.Value<bool>("TerminalRequireLogin");
                TerminalAuditDefaultState = jData.Value<bool>("TerminalAuditDefaultState");
            }
            catch
            {
                // A failed request or parse leaves both flags at their current values, which are
                // false on first load, and asks the user to check the connection.
                CustomMessageBox.Show(Localization.GetString("Msg_CheckACalConnection"));
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            try
            {
                // Property names match those read in Refresh, giving JSON such as
                // {"TerminalAuditDefaultState":true,"TerminalRequireLogin":false}.
                var param = new { TerminalAuditDefaultState, TerminalRequireLogin };
                var result = HttpHelper.HttpPost($"{App.APIServiceIPAddress}/ACal/MapBaseService/SetDefaultSetting", JsonConvert.SerializeObject(param));
                // Any reply that parses as JSON counts as success; a failed request or an
                // unparseable reply goes to the catch.
                var jOResult = JObject.Parse(result);
                CustomMessageBox.Show(Localization.GetString("Msg_SettingSuccess"));
                Cancel();
            }
            catch
            {
                CustomMessageBox.Show(Localization.GetString("Msg_SettingFailed"));
                // On failure it passes false to the base class's RaiseCloseRequest instead of
                // calling CloseAction.
                RaiseCloseRequest(false);
            }
        }
        private void Cancel()
        {
            CloseAction();
        }
        #endregion

    }
}
