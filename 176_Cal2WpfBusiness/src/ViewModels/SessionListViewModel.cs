/*
 * Prepares the data for a dialog that lists the sessions connected to a dongle server. The
 * constructor stores the session list, license and server name. It then turns the license into
 * display strings for the allowed session count, the registration state, the serial number and the
 * licensee. All other members are plain properties that keep whatever is assigned to them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.Dongles.Client.Interfaces;
using Cal2.ServiceRef.DongleServiceReference;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using ClientSession = Cal2.ServiceRef.DongleServiceReference.ClientSession;

namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// dongle在线用户界面VM
    /// </summary>
    [ExportViewModel("Cal2_Business_SessionListViewModel")]
    public class SessionListViewModel
    {
        public SessionListViewModel(List<ClientSession> sessionList, LicenseInfo license, string serverName)
        {
            SessionList = sessionList;
            License = license;
            ServerName = serverName;
            // The license must be non-null. A value of -1 shows the fetch-failed text, 0 shows the
            // unlimited text, and any other value, such as 25, is shown as the number "25".
            if (License.FactoryLicensePoints == -1)
            {
                AllowedSessionCountStr = LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_GETFAILED");
            }
            else if (License.FactoryLicensePoints == 0)
            {
                AllowedSessionCountStr = LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_NOLIMITED");
            }
            else
            {
                AllowedSessionCountStr = License.FactoryLicensePoints.ToString();
            }

            // Only a non-trial license with IntProperties2 equal to 0 counts as registered. In
            // every other case the serial number and licensee both show "---".
            if (!License.IsTrailVersion && License.IntProperties2 == 0)
            {
                IsReleaseLicenseStr = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_REGISTERED");
                LicenseSNStr = License.LicenseNumber;
                // The licensee bytes are decoded as UTF-8, and every NUL character is removed so
                // none reaches the displayed name.
                CompanyToLicense = System.Text.Encoding.UTF8.GetString(license.GetLicenseTo()).Replace("\0", "");
            }
            else
            {
                IsReleaseLicenseStr = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_UNREGISTERED");
                LicenseSNStr = "---";
                CompanyToLicense = "---";
            }
        }

        /// <summary>
        /// 预留空位的个数
        /// </summary>
        
        public int ReserverLength
        {
            get;
            set;
        }
        private int _ReserverLength = 10;

        /// <summary>
        /// 在线会话列表
        /// </summary>
        public List<ClientSession> SessionList
        {
            // Holds the same list object passed to the constructor, so later changes to that list
            // are visible here.
            get;
            set;
        }

        /// <summary>
        /// 授权信息
        /// </summary>
        public LicenseInfo License
        {
            get;
            set;
        }

        /// <summary>
        /// 服务器名
        /// </summary>
        public string ServerName
        {
            get;
            set;
        }

        /// <summary>
        /// 授权会话数计算结果
        /// </summary>
        public string AllowedSessionCountStr
        {
            get;
            set;
        }

        /// <summary>
        /// 授权信息是否发布为正式证书
        /// </summary>
        public string IsReleaseLicenseStr
        {
            get;
            set;
        }

        /// <summary>
        /// 授权信息SN号
        /// </summary>
        public string LicenseSNStr
        {
            get;
            set;
        }

        /// <summary>
        /// 授权信息中公司名
        /// </summary>
        public string CompanyToLicense
        {
            get;
            set;
        }

        /// <summary>
        /// 服务器类型，是否为Sass服务器
        /// </summary>
        public bool IsSass
        {
            get;
            set;
        }


    }
}
