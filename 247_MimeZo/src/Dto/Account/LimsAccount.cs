/*
 * Holds a LIMS user's login state as a SimpleViewModel, with each property setter going through
 * SetPropertyValue and the property's name expression. CreateNew and Reset both put the account
 * into the logged-out state, with the placeholder real name and IsLoggedIn false. ToJson and
 * FromJson turn the object into a JSON string and back through JsonHelper.
 */
using Cal2.Windows.Mvvm;

using MimeZo.Utils;
using Cal2.UserPlugs.UserPlugsBase;

namespace MimeZo.Dto.Account
{
    public class LimsAccount: SimpleViewModel
    {
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName
        {
            get 
            {
                return _UserName; 
            }
            set
            {
                this.SetPropertyValue(ref _UserName, value, () => UserName);
            }
        }
        private string _UserName;

        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                this.SetPropertyValue(ref _Password, value, () => Password);
            }
        }
        private string _Password;

        /// <summary>
        /// 登陆用户真实姓名
        /// </summary>
        public string RealName
        {
            get
            {
                return _RealName;
            }
            set
            {
                this.SetPropertyValue(ref _RealName, value, () => RealName);
            }
        }
        private string _RealName;

        /// <summary>
        /// 是否已登陆
        /// </summary>
        public bool IsLoggedIn
        {
            get
            {
                return _IsLoggedIn;
            }
            set
            {
                this.SetPropertyValue(ref _IsLoggedIn, value, () => IsLoggedIn);
            }
        }
        private bool _IsLoggedIn;


        /// <summary>
        /// Only RealName and IsLoggedIn are set, so UserName and Password start as null.
        /// </summary>
        public static LimsAccount CreateNew()
        {
            return new LimsAccount
            {
                RealName = "未登录",
                IsLoggedIn = false,
            };
        }

        /// <summary>
        /// Clears only the display name and login flag; UserName and Password keep their current
        /// values. Returns the same instance, so a call can be chained or assigned directly.
        /// </summary>
        public LimsAccount Reset()
        {
            this.RealName = "未登录";
            this.IsLoggedIn = false;
            return this;
        }

        /// <summary>
        /// ToJson and FromJson are a pair for storing an account as a string and restoring it;
        /// which properties are written is decided by JsonHelper.
        /// </summary>
        public static string ToJson(LimsAccount accountInfo)
        {
            return JsonHelper.ObjectToJson(accountInfo);
        }

        public static LimsAccount FromJson(string accountInfoJson)
        {
            return JsonHelper.JsonToObject<LimsAccount>(accountInfoJson);
        }
    }
}
