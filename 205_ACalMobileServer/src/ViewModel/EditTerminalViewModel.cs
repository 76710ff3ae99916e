/*
 * Edits the enabled or disabled state of one MapAppClientInfo in a dialog. The constructor maps
 * the record's state to one of two BoolStr entries from a shared, localized list. Save writes the
 * chosen entry back to the record and stores it through MapAppInfoDAO. Only when the state differs
 * from the one at opening does it post the device ID, product key and new state to the API
 * service. Save and Cancel both end by calling CloseAction directly, so it must be set before
 * either runs.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace ACalMobileServer.ViewModel
{
    /// <summary>
    /// 编辑终端视图模型
    /// </summary>
    public class EditTerminalViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        /// <summary>
        /// 关闭Action
        /// </summary>
        public Action CloseAction { get; set; }

        /// <summary>
        /// Clears the cached list whenever the language changes, so the next read of StateTypeList
        /// rebuilds it with texts in the new language; dialogs that already picked a StateType keep
        /// their old entry object.
        /// </summary>
        static EditTerminalViewModel()
        {
            Localization.LanguageChanged += (_, __) =>
            {
                _stateTypeList = null;
            };
        }

        /// <summary>
        /// 命令-确定
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 命令-取消
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// 应用客户端对象
        /// </summary>
        private MapAppClientInfo _AppClientInfo;
        public MapAppClientInfo AppClientInfo
        {
            get { return _AppClientInfo; }
            set { SetPropertyValue(ref _AppClientInfo, value, "AppClientInfo"); }
        }

        /// <summary>
        /// Shared by every instance and built on first read: one entry with true for enabled and
        /// one with false for disabled.
        /// </summary>
        private static List<BoolStr> _stateTypeList;
        public static List<BoolStr> StateTypeList
        {
            get
            {
                if (_stateTypeList == null)
                {
                    _stateTypeList = new List<BoolStr>()
                     {
                        new BoolStr() { BoolValue = true, LangRes = Localization.GetString("Term_Enabled")},
                        new BoolStr() { BoolValue = false, LangRes = Localization.GetString("Term_Disabled")},
                     };
                }
                return _stateTypeList;
            } 
        }
        private BoolStr _StateType;

        /// <summary>
        /// 状态类型
        /// </summary>
        public BoolStr StateType
        {
            get { return _StateType; }
            set { SetPropertyValue(ref _StateType, value, "StateType"); }
        }

        /// <summary>
        /// The state at opening, kept so that Save posts to the API only when the state really
        /// changed.
        /// </summary>
        public MapAppClientInfoState OldState { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mapAppClientInfo"></param>
        public EditTerminalViewModel(MapAppClientInfo mapAppClientInfo) : base(false, false)
        {
            this.OKCommand = new DelegateCommand(Save);
            this.CancelCommand = new DelegateCommand(Cancel);
            this.AppClientInfo = mapAppClientInfo;
            // mapAppClientInfo must not be null, because its State is read here right away.
            OldState = this.AppClientInfo.State;

            if (AppClientInfo.State == MapAppClientInfoState.Enable)
            {
                // FirstOrDefault picks the single entry with the matching BoolValue from the
                // cached list.
                this.StateType = StateTypeList.FirstOrDefault(x => x.BoolValue == true);
            }
            else if (AppClientInfo.State == MapAppClientInfoState.Disable)
            {
                this.StateType = StateTypeList.FirstOrDefault(x => x.BoolValue == false);
            }
            else
            {
                // A state that is neither Enabled nor Disabled shows as "disabled". Saving
                // without a change then stores Disabled.
                this.StateType = StateTypeList.FirstOrDefault(x => x.BoolValue == false);
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            // The selected entry maps back to the two states: true gives Enable, false gives
            // Disable.
            if (this.StateType.BoolValue)
            {
                this.AppClientInfo.State = MapAppClientInfoState.Enable;
            }
            else
            {
                this.AppClientInfo.State = MapAppClientInfoState.Disable;
            }
     
            bool isInsert = false;
            
            // The record is stored before the sync call, so a failed post still leaves the saved
            // state in place.
            MapAppInfoDAO.SaveOrUpdate(this.AppClientInfo, ref isInsert, true, MapAppClientInfoState.Disable);
            //同步相关内容
            try
            {
                // Example: a record opened as Enable and saved as Disable posts AppState as the
                // integer value of Disable.
                if (OldState != AppClientInfo.State)
                {
                    var updateVM = new
                    {
                        DeviceID = this.AppClientInfo.DeviceId,
                        ProductKey = this.AppClientInfo.ProductKey,
                        AppState = (int)AppClientInfo.State
                    };
                    // Posts the object as JSON to UpdateAppEnabled with a 10000 argument and
                    // utf-8; the reply and any exception are ignored, so the dialog closes either
                    // way.
                    string msg = HttpHelper.HttpPost(App.APIServiceIPAddress + "/ACal/MapBaseService/UpdateAppEnabled", JsonConvert.SerializeObject(updateVM), null, 10000, "utf-8");
                }
            }
            catch (Exception)
            {
            }
            CloseAction();
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void Cancel()
        {
            // Closes without touching AppClientInfo, so the state chosen in the list is discarded.
            CloseAction();
        }
    }
}
