/*
 * Checks for a newer client version on a background thread and exposes the result, the update log
 * and the download links to a bound view. The constructor first asks wininet, through NetworkTest,
 * whether any connection exists, and only then does StartCheckUpdate launch CheckUpdate.
 * CheckUpdate pings the official site, downloads the log page, extracts the newest log file name,
 * derives LatestVersion from it and downloads the log text. Setting LatestVersion compares it with
 * currentClient, which CurrentVersion loads lazily from the client INI file, and picks the status
 * message. IsConST selects each link, which is cached after its first read.
 */
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Cal2.Util;

namespace Cal2.Wpf.App.ViewModel
{
    public class CheckUpdateViewModel : Windows.Mvvm.ViewModel
    {
        #region 字段、属性

        private Thread checkUpdateThread = null;
        private Version currentClient;
        private string _LatestVersion = "---";
        private string _VersionMessage;
        private string _UpdateLogs;
        private string _UpdatePackageDownloadLink;
        private string _OfficialWebsiteLink;
        private string _UpdateLogsLink;
        private bool _IsConnectNetwork;

        public IDelegateCommand DownloadCommand { get; private set; }

        /// <summary>
        /// 当前版本
        /// </summary>
        public string CurrentVersion
        {
            get 
            {
                if (currentClient == null)//不为此属性赋值，有几率会导致更新失败。
                {
                    // The INI file is read only on the first access. The parsed value is also what
                    // the LatestVersion setter compares against.
                    string _clientVersion = INIFile.ReadINIValue(Cal2FileSystem.Instance.ClientFile, "Version", "ClientVersion");
                    currentClient = new Version(_clientVersion);
                }
                if(currentClient != null)
                    return string.Format("{0}.{1}.{2}", currentClient.Major, currentClient.Minor, currentClient.Build);
                else
                    return "1.0.0";
            }
        }
        /// <summary>
        /// 最新版本
        /// </summary>
        public string LatestVersion
        {
            get { return _LatestVersion; }
            set
            {
                SetPropertyValue(ref _LatestVersion, value, () => LatestVersion);
                // value must be a dotted version string. new Version throws otherwise, after the
                // raw text has already been stored and announced.
                var version = new Version(value);
                if (version != null)
                {
                    // Example: client 1.2.0 against latest 1.2.3 makes currentClient < version
                    // true, which selects the "can be updated" text. An equal or older latest
                    // version selects the up-to-date text. This comparison uses currentClient,
                    // which is filled by a read of CurrentVersion.
                    VersionMessage = LanguageHelper.Instance.GetString(currentClient < version
                                                                         ? "LANG_SOFTREGISTER_CANBEUPDATEDTOTHELATESTVERSION"
                                                                         : "LANG_SOFTREGISTER_UPDATEDTOTHELATESTVERSION");
                }
            }
        }
        /// <summary>
        /// 版本检测信息
        /// </summary>
        public string VersionMessage
        {
            get { return _VersionMessage; }
            set
            {
                SetPropertyValue(ref _VersionMessage, value, () => VersionMessage);
            }
        }
        /// <summary>
        /// 更新日志
        /// </summary>
        public string UpdateLogs
        {
            get { return _UpdateLogs; }
            set
            {
                SetPropertyValue(ref _UpdateLogs, value, () => UpdateLogs);
            }
        }
        /// <summary>
        /// 升级包下载链接
        /// </summary>
        public string UpdatePackageDownloadLink
        {
            get
            {
                // The link is chosen on first read and then cached in the backing field, since
                // nothing else assigns it. The same pattern applies to the two link properties
                // below.
                if (string.IsNullOrEmpty(_UpdatePackageDownloadLink))
                    _UpdatePackageDownloadLink = IsConST ? "https://www.partner-group.example/downloads/app/" : "http://www.vendor-site.example/product-detail.html/9530-automatic-pressure-software";
                return _UpdatePackageDownloadLink;
            }
        }
        /// <summary>
        /// 官网地址
        /// </summary>
        public string OfficialWebsiteLink
        {
            get
            {
                if (string.IsNullOrEmpty(_OfficialWebsiteLink))
                    _OfficialWebsiteLink = IsConST ? "www.partner-group.example" : "www.vendor-site.example";
                return _OfficialWebsiteLink;
            }
        }
        /// <summary>
        /// 更新日志网址
        /// </summary>
        public string UpdateLogsLink
        {
            get
            {
                if (string.IsNullOrEmpty(_UpdateLogsLink))
                    _UpdateLogsLink = IsConST ? "https://www.partner-group.example/downloads/app/" : "www.vendor-site.example";
                return _UpdateLogsLink;
            }
        }
        /// <summary>
        /// 是否连接网络
        /// </summary>
        public bool IsConnectNetwork
        {
            get { return _IsConnectNetwork; }
            set
            {
                SetPropertyValue(ref _IsConnectNetwork, value, () => IsConnectNetwork);
            }
        }
        /// <summary>
        /// 是否为合作公司版本
        /// </summary>
        public bool IsConST
        {
            get { return ACalProductInfo.Company == CompanyName.ConST; }
        }
        /// <summary>
        /// 网络版本
        /// </summary>
        public bool IsNetworkVersion
        {
            get { return ACalProductInfo.IsACalNetworkVersion; }
        }
        #endregion

        #region 构造函数

        public CheckUpdateViewModel()
        {
            DownloadCommand = new DelegateCommand(Download);

            // The checking message stays until the background thread sets LatestVersion. If
            // wininet reports no connection, the thread never starts and the failure message
            // replaces it.
            VersionMessage = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_CHECKINGFORUPDATES");
            if (NetworkTest.IsConnectNetwork)
                StartCheckUpdate();
            else
            {
                IsConnectNetwork = false;
                VersionMessage = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_CHECKUPDATEFAILED");
            }
        }

        #endregion

        #region 方法

        public void StartCheckUpdate()
        {
            checkUpdateThread = new Thread(CheckUpdate);
            // A background thread does not keep the process alive, so closing the app does not
            // wait for the retry loop.
            checkUpdateThread.IsBackground = true;
            checkUpdateThread.Name = "CheckUpdateThread";
            checkUpdateThread.Start();
        }

        /// <summary>
        /// Makes up to five attempts. count rises once per pass whether or not the pass throws, and
        /// only a non-empty log text ends the loop early through break. When IsConST is false, no
        /// version or log is parsed, so each pass repeats the ping and page download until count
        /// reaches 5.
        /// </summary>
        public void CheckUpdate()
        {
            int count = 0;

            do
            {
                try
                {
                    var ping = new Ping();
                    // OfficialWebsiteLink is a bare host name. Ping.Send throws if it cannot be
                    // resolved, and the catch below counts that as one attempt.
                    var pingReply = ping.Send(OfficialWebsiteLink);
                    IsConnectNetwork = pingReply.Status == IPStatus.Success;
                    if (IsConnectNetwork)
                    {
                        var webClient = new WebClient();
                        // The log page is read as UTF-8 text. It is only scanned for a file name
                        // and is not shown.
                        var upgradeStream = webClient.OpenRead(UpdateLogsLink);
                        var upgradeStreamReader = new StreamReader(upgradeStream, Encoding.UTF8);
                        var upgradeStreamContent = upgradeStreamReader.ReadToEnd();

                        if (IsConST)
                        {
                            // GetContent returns each piece of text running from 软件更新说明 up to the
                            // nearest following .txt, and the first piece is used as the log file
                            // name. If nothing matches, GetContent returns null, FirstOrDefault
                            // throws, and the catch counts the attempt.
                            string logfilename = GetContent(upgradeStreamContent, "软件更新说明", ".txt").FirstOrDefault();
                            // Example: 软件更新说明_V1.2.3.txt loses its last four characters (.txt).
                            // The part after the last underscore is V1.2.3, and stripping the
                            // leading letters leaves 1.2.3.
                            LatestVersion = Regex.Replace(logfilename.Substring(0, logfilename.Length - 4).Split('_').LastOrDefault(), "^[A-Za-z]+", string.Empty);
                            // The log file is fetched from the 升级包/ folder under the log page
                            // address. It is decoded with the system default code page, not UTF-8.
                            upgradeStream = webClient.OpenRead(UpdateLogsLink + "升级包/" + logfilename);
                            upgradeStreamReader = new StreamReader(upgradeStream, Encoding.Default);
                            upgradeStreamContent = upgradeStreamReader.ReadToEnd();
                            upgradeStream.Close();
                            upgradeStreamReader.Close();
                            if (!string.IsNullOrEmpty(upgradeStreamContent))
                            {
                                UpdateLogs = upgradeStreamContent;
                                break;
                            }
                        }
                    }
                }
                catch
                {
                    // In a do-while, continue jumps straight to the count < 5 test, so this
                    // increment is what stops failing passes from looping forever.
                    count++;
                    continue;
                }
                count++;
            } while (count < 5);
        }

        public void Download()
        {
            // Opens the download link outside the app. Nothing is downloaded or installed here.
            Process.Start(UpdatePackageDownloadLink);
        }

        /// <summary>
        /// Returns every shortest match between start and end, each rebuilt with start and end
        /// around it. Returns null when value is blank or nothing matches. start and end are
        /// inserted into the pattern unescaped, so characters in them, such as the dot in .txt,
        /// keep their regex meaning.
        /// </summary>
        private string[] GetContent(string value, string start, string end)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;
            // The lookbehind and lookahead keep the markers out of the match. [.\s\S]*? takes the
            // shortest text, newlines included, up to the first end marker.
            string pattern = string.Format(@"(?<=({0}))[.\s\S]*?(?=({1}))", start, end);
            bool isMatch = Regex.IsMatch(value, pattern);
            if (!isMatch) return null;
            MatchCollection mc = Regex.Matches(value, pattern);
            string[] x = new string[mc.Count];
            if (mc.Count > 0)
            {
                for (int i = 0; i < mc.Count; i++)
                {
                    x[i] = start + mc[i].Value + end;
                }
            }
            return x;
        }
        #endregion
    }

    public class NetworkTest
    {
        /// <summary>
        /// 检查网络是否已经连接网络
        /// </summary>
        /// <returns></returns>
        [DllImport("wininet.dll")]
        public extern static bool InternetGetConnectedState(out int conState, int reader);

        /// <summary>
        /// Reports wininet's InternetGetConnectedState result. This only says whether the system
        /// has some connection, not whether a given site answers, which is why CheckUpdate still
        /// pings.
        /// </summary>
        public static bool IsConnectNetwork
        {
            get
            {
                int conState; return InternetGetConnectedState(out conState, 0);
            }
        }
    }
}
