/*
 * Runs calls into the external user plugin program in one of two ways, chosen by
 * UserPluginProfile.EnabledResidentProcess. In process mode it starts the entry program with
 * quoted command-line arguments and waits for it to exit. In resident mode it sends a request over
 * the process-communication channel to a long-running copy of that program.
 * StartupUserPluginResidentProcess starts the resident copy and blocks until SessionConnected
 * reports a plugin session or 30 seconds pass. The event handlers update three pieces of shared
 * state that the request path reads: the session ID, the connection event and the request
 * cancellation source. StartACalProcessCommunication must run before any resident request, because
 * the request path returns null while the channel field is null.
 */
namespace Cal2.Wpf.Business.Base.UserPlugin
{
    using Cal2.DomainModel;
    using Cal2.MetrologyBase;
    using Cal2.UserPlugs.UserPlugsBase;
    using Cal2.UserPlugs.UserPlugsBase.Entities;
    using Cal2.UserPlugs.UserPlugsBase.Utils;
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase.Localization;
    using BrasaVo.Common.IPC.ProcessCommunication;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Microsoft.CSharp.RuntimeBinder;
    using INIFile = Cal2.Util.INIFile;
    using LogHelper = BrasaVo.Common.Utils.LogHelper;
    using FileSysHelper = Cal2.Util.FileSysHelper;

    public partial class UserPluginHelper
    {
        /// <summary>
        /// Tag written in brackets at the start of every pipe log line produced by the request
        /// path.
        /// </summary>
        private const string NAMED_PIPE_CLIENT_NAME = "A";

        /// <summary>
        /// Handle to the resident plugin process. Each startup replaces it. ExitUserPlugin and the
        /// shutdown path check it to see whether the process is still alive.
        /// </summary>
        private static Process _UserPluginResidentProcess;

        /// <summary>
        /// Shared channel that is null until StartACalProcessCommunication creates it and null
        /// again after StopACalProcessCommunication. While it is null, every resident-mode request
        /// returns null without contacting the plugin.
        /// </summary>
        public static BrasaVo.Common.IPC.ProcessCommunication.ACalProcessCommunication ACalProcessCommunication = null;

        /// <summary>
        /// Wraps a bare function code in a function info, leaving the calling method and file
        /// fields at their defaults.
        /// </summary>
        public static string CallUserPluginApp(string funcCode, params string[] otherArgs) {
            var functionInfo = new ACalPluginFunctionInfo { FuncCode = funcCode };
            return CallUserPluginApp(functionInfo, otherArgs);
        }

        /// <summary>
        /// 调用第三方应用
        /// </summary>
        /// <param name="functionInfo"></param>
        /// <param name="otherArgs"></param>
        /// <returns></returns>
        public static string CallUserPluginApp(ACalPluginFunctionInfo functionInfo, params string[] otherArgs) {
            if (!Directory.Exists(UserPluginProfile.DataExchangePath))
                Directory.CreateDirectory(UserPluginProfile.DataExchangePath);

            var funcCode = functionInfo.FuncCode;

            // 参数

            string arguments = "";
            // The function code always comes first, followed by the extra arguments in their given
            // order. When otherArgs is null or empty, only the code is sent.
            var list = new List<string>();
            list.Add(funcCode);
            if (otherArgs != null && otherArgs.Length > 0) {
                list.AddRange(otherArgs);
            }

            // Each value is wrapped in double quotes so a value with spaces stays one argument;
            // quotes inside a value are passed through unchanged. A null entry concatenates to
            // just the two quote characters. For example, code Login with args S1 and null yields
            // "Login" "S1" "".
            for (int i = 0; i < list.Count; i++) {
                list[i] = "\"" + list[i] + "\"";
            }

            if (list.Count > 1) {
                arguments = string.Join(" ", list.ToArray());
            } else {
                arguments = list[0];
            }

            // when enabled resident process , using named pipe communication
            if (UserPluginProfile.EnabledResidentProcess) {
                return CallUserPluginSendNamePipeRequest(UserPluginProfile.EntryProgram, arguments, functionInfo);
            } else {
                CallUserPluginStartProcess(UserPluginProfile.EntryProgram, arguments);
                return null;
            }
        }

        /// <summary>
        /// Blocks the calling thread until the entry program exits. The exit code is returned, but
        /// CallUserPluginApp discards it.
        /// </summary>
        private static int CallUserPluginStartProcess(string userPluginAppPath, string arguments) {
            var process = new Process { StartInfo = new ProcessStartInfo(userPluginAppPath, arguments) };
            process.Start();
            process.WaitForExit();
            return process.ExitCode;
        }

        /// <summary>
        /// The arguments come from UserPluginProfile, which OnUserPluginUserLogin fills just before
        /// this runs. Because the call is queued on a task, any exception stays on that task and
        /// never reaches the caller.
        /// </summary>
        public static void LoginUserPlugin(User user) {
            if (UserPluginProfile.EnabledLogin) {
                Task.Factory.StartNew(() => {
                    var functionInfo = new ACalPluginFunctionInfo() {
                        FuncCode = "Login",
                        CallingMethod = ACalPluginFunctionCallingMethod.Request
                    };
                    CallUserPluginApp(functionInfo
                       , UserPluginProfile.ACalSessionID
                       , UserPluginProfile.CurrentUser
                       , UserPluginProfile.NewUserID
                       );
                });
            }
        }

        /// <summary>
        /// ExitApplication is sent only while the resident process is alive and the profile enables
        /// the exit call; with no live process, nothing is sent.
        /// </summary>
        public static void ExitUserPlugin() {
            if (_UserPluginResidentProcess != null && !_UserPluginResidentProcess.HasExited) {
                if (UserPluginProfile.EnabledExitApplication) {
                    var functionInfo = new ACalPluginFunctionInfo() {
                        FuncCode = "ExitApplication",
                        CallingMethod = ACalPluginFunctionCallingMethod.Request
                    };
                    CallUserPluginApp(functionInfo
                       , UserPluginProfile.ACalSessionID
                       , UserPluginProfile.CurrentUser
                       , UserPluginProfile.NewUserID
                       );
                }
            }
        }

        /// <summary>
        /// Any existing resident process is shut down first, so the field holds at most one
        /// process, and the new one starts without a window. Reset followed by Wait blocks for up
        /// to 30000 ms until SessionConnected sets the event. The Wait result is not checked, so
        /// the process is returned whether or not a session arrived in time.
        /// </summary>
        public static Process StartupUserPluginResidentProcess(string fileName, string arguments) {

            ShutdownUserPluginResidentProcess();

            _UserPluginResidentProcess = new Process() {
                StartInfo = new ProcessStartInfo(fileName, arguments) {
                    CreateNoWindow = true
                }
            };

            _UserPluginResidentProcess.Start();
            int maximumWaitingTime = 30000;
            // 进程启动后，阻塞一段时间，等待连接初始化完成
            _UserPlugin_ConnectionEvent.Reset();// 标记为阻塞状态
            _UserPlugin_ConnectionEvent.Wait(maximumWaitingTime);// 最大等待时间

            return _UserPluginResidentProcess;
        }

        /// <summary>
        /// CloseMainWindow returns false when the process has no main window; in that case the 5000
        /// ms wait is skipped. Whatever is still running after that is killed, and every exception
        /// from these steps is swallowed.
        /// </summary>
        public static void ShutdownUserPluginResidentProcess() {
            try {
                if (_UserPluginResidentProcess != null && !_UserPluginResidentProcess.HasExited) {
                    if (_UserPluginResidentProcess.CloseMainWindow()) {
                        var exitWaitingTime = 5000;

                        _UserPluginResidentProcess.WaitForExit(exitWaitingTime);
                    }

                    // 主要是防止内存残留占用
                    // 主要是残留的进程没有清理也不影响，因为每次启动程序的时候都会初始化
                    if (!_UserPluginResidentProcess.HasExited) {
                        _UserPluginResidentProcess.Kill();
                    }
                }
            } catch (Exception) {
                // ignored
            }
        }

        /// <summary>
        /// The channel is created only once, keyed by the application session ID. Each handler is
        /// removed before it is added, so repeated calls never attach it twice. Start runs on every
        /// call.
        /// </summary>
        public static void StartACalProcessCommunication() {
            if (ACalProcessCommunication == null) {

                var communicationConfig = new BrasaVo.Common.IPC.ProcessCommunication.CommunicationConfig() {
                    SessionId = DomainModel.TestConfiguration.GlobalParam.Instance.SessionID
                };

                ACalProcessCommunication = new BrasaVo.Common.IPC.ProcessCommunication.ACalProcessCommunication(communicationConfig);
            }
            ACalProcessCommunication.MessageReceived -= ACalProcessCommunication_MessageReceived;
            ACalProcessCommunication.MessageReceived += ACalProcessCommunication_MessageReceived;

            ACalProcessCommunication.SessionConnected -= ACalProcessCommunication_SessionConnected;
            ACalProcessCommunication.SessionConnected += ACalProcessCommunication_SessionConnected;

            ACalProcessCommunication.SessionDisconnected -= ACalProcessCommunication_SessionDisconnected;
            ACalProcessCommunication.SessionDisconnected += ACalProcessCommunication_SessionDisconnected;

            ACalProcessCommunication.Start();
        }

        /// <summary>
        /// Detaches all three handlers and drops the channel, so the next
        /// StartACalProcessCommunication builds a fresh one.
        /// </summary>
        public static void StopACalProcessCommunication() {
            if (ACalProcessCommunication != null) {
                ACalProcessCommunication.MessageReceived -= ACalProcessCommunication_MessageReceived;
                ACalProcessCommunication.SessionConnected -= ACalProcessCommunication_SessionConnected;
                ACalProcessCommunication.SessionDisconnected -= ACalProcessCommunication_SessionDisconnected;

                ACalProcessCommunication.Stop();
                ACalProcessCommunication = null;
            }
        }

        /// <summary>
        /// Each request gets a new GUID as its message ID. If no plugin session exists, one is
        /// started first. If no session can be obtained, this throws with the localized message
        /// followed by the program path on a new line.
        /// </summary>
        private static string CallUserPluginSendNamePipeRequest(string userPluginAppPath, string arguments, ACalPluginFunctionInfo functionInfo) {
            if (ACalProcessCommunication == null) {
                return null;
            }

            string methodId = Guid.NewGuid().ToString();

            if (!EnsureUserPluginResidentProcessIsRunning(userPluginAppPath)) {
                var info = string.Concat(LanguageHelper.Instance.GetString("LANG_UUT_FAIL_START_USERPLUGIN"), Environment.NewLine, userPluginAppPath);
                throw new Exception(info);
            }

            var messageInfo = new UserPluginMessagePackageData();
            messageInfo.StartupParameter = arguments;
            messageInfo.MessageID = methodId;
            // Inline request text wins over the request file. With neither, the message is sent
            // without file content, carrying only the argument string.
            if (!string.IsNullOrEmpty(functionInfo.RequestFileContentText)) {
                messageInfo.FileContentText = functionInfo.RequestFileContentText;
            } else if (!string.IsNullOrEmpty(functionInfo.RequestFilePath) && File.Exists(functionInfo.RequestFilePath)) {
                var requestContentText = File.ReadAllText(functionInfo.RequestFilePath);
                messageInfo.FileContentText = requestContentText;
            }


            // The request is addressed to the current plugin session ID, so a plugin that
            // reconnects under a new session ID receives only requests built after that.
            var request = new ProcessRequestMessage() {
                MessageInfo = new ProcessMessageInfo() {
                    From = "ACal",
                    To = "UserPlugin",
                    ToSessionID = UserPlugin_SessionId
                },
                Data = messageInfo
            };

            // The queue name is used only in the log lines below.
            string queueName = request.MessageInfo.ToQueueName();
            string responseContent = null;

            try {

                InitializeLogHelper();

                string sessionId = request.MessageInfo.ToSessionID;


                // -1 ms equals Timeout.InfiniteTimeSpan, and it is also the value written to the
                // log.
                TimeSpan waitingTime = TimeSpan.FromMilliseconds(-1);
                // Uses the current request cancellation source, or no token once
                // SessionDisconnected has set that source to null. SessionConnected,
                // SessionDisconnected and a UserPluginExited message each cancel the source that
                // is current at that moment.
                var cancellationToken = UserPlugin_Request_CancellationTokenSource?.Token??CancellationToken.None;
                using (var source = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken)) {
                    var linkedCancellationToken = source.Token;

                    LogHelper.WriteLog($"[{NAMED_PIPE_CLIENT_NAME}]管道[{queueName}]发送请求，请求参数={messageInfo.StartupParameter}，请求内容字节数={messageInfo.FileContentText?.Length}，超时时间={waitingTime.TotalMilliseconds}ms");

                    var response = ACalProcessCommunication.SendMessageSync(sessionId, request, waitingTime, linkedCancellationToken);

                    // No reply, or a reply whose Data is not a UserPluginMessagePackageData, gives
                    // null. The text is stored on functionInfo, which is where GetResponseContent
                    // reads it in resident mode.
                    responseContent = (response?.Data as UserPluginMessagePackageData)?.FileContentText;
                    functionInfo.ResponseFileContentText = responseContent;

                    LogHelper.WriteLog($"[{NAMED_PIPE_CLIENT_NAME}]管道[{queueName}]发送请求回调解析，响应内容={responseContent}");
                }



            } catch (Exception ex) {
                // Every exception is logged and swallowed, so the caller receives null rather than
                // an error.
                LogHelper.WriteLog($"[{NAMED_PIPE_CLIENT_NAME}]管道[{queueName}]异常：{ex.Message}");
            }

            return responseContent;
        }

        private static readonly object _ResidentProcessStartLock = new object();



        /// <summary>
        /// Returns at once when a session ID already exists. Otherwise the check is repeated inside
        /// the lock, so a second caller waits until the first has started the process and then
        /// finds the ID set. The result is whether a session ID is set afterwards, and any
        /// exception yields false.
        /// </summary>
        private static bool EnsureUserPluginResidentProcessIsRunning(string userPluginAppPath) {
            try {
                if (!String.IsNullOrEmpty(UserPlugin_SessionId)) {
                    return true;
                }
                string processName = Path.GetFileNameWithoutExtension(userPluginAppPath);
                // need to lock in here , the login action will start a process in other thread; it will cause the duplicate process
                lock (_ResidentProcessStartLock) {
                    if (!String.IsNullOrEmpty(UserPlugin_SessionId)) {
                        return true;
                    }
                    var processes = Process.GetProcessesByName(processName);
                    if (processes.Length == 0 || String.IsNullOrEmpty(UserPlugin_SessionId)) {
                        // 处理程序启动
                        OnUserPluginStartup(null, null);
                    }
                }

                return !String.IsNullOrEmpty(UserPlugin_SessionId);
            } catch (Exception) {
                return false;
            }
        }

        #region LogHelper for UserPlugin 
        /// <summary>
        /// Logging is on only when the NLog global threshold is Trace or Debug, and off for Info
        /// and above. The log directory is filled in only while it is still empty.
        /// </summary>
        private static void InitializeLogHelper() {
            // level below debug  disable the logger  to increase the performance 
            var logLevel = NLog.LogManager.GlobalThreshold;
            if (logLevel <= NLog.LogLevel.Debug) {
                LogHelper.EnabledLog = true;
            } else {
                LogHelper.EnabledLog = false;
            }


            // 确保指定日志地址
            if (String.IsNullOrEmpty(LogHelper.LogDirectory)) {
                var directory = UserPluginConfigManagerBase.APPDATA_LOG_FOLDER;
                LogHelper.LogDirectory = directory;
            }
        }
        #endregion

        #region Session Connect 

        /// <summary>
        /// Set by SessionConnected for a plugin session and cleared by SessionDisconnected. A
        /// non-empty value is what the request path treats as the resident process being ready.
        /// </summary>
        public static string UserPlugin_SessionId { get; private set; }

        public static object UserPlugin_SessionId_Lock = new object();

        /// <summary>
        /// Starts unset. StartupUserPluginResidentProcess waits on it, and SessionConnected sets
        /// it.
        /// </summary>
        private static ManualResetEventSlim _UserPlugin_ConnectionEvent = new ManualResetEventSlim(false);

        /// <summary>
        /// Replaced on every plugin SessionConnected and set to null on that session's disconnect,
        /// so every reader has to allow for null.
        /// </summary>
        public static CancellationTokenSource UserPlugin_Request_CancellationTokenSource { get; private set; } = new CancellationTokenSource();

        /// <summary>
        /// 消息接收
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ACalProcessCommunication_MessageReceived(object sender, BrasaVo.Common.IPC.ProcessCommunication.MessageReceivedEventArgs e) {
            // Only plugin message packages are handled. A reply is built when the channel has not
            // supplied one, and StartupParameter selects the action.
            var data = e.Request.Data as BrasaVo.Common.IPC.ProcessCommunication.UserPluginMessagePackageData;
            if (data != null) {
                if (e.Response == null) {
                    e.Response = new BrasaVo.Common.IPC.ProcessCommunication.ProcessResponseMessage {
                        RequestMessage = e.Request,
                        MessageInfo = e.Request.MessageInfo.CreateReplyProcessMessageInfo()
                        , Data = null
                    };
                }

                switch (data.StartupParameter) {
                    case "UserPluginStarted":
                        // The reply carries a fresh GUID in N format, which is 32 hex digits
                        // without hyphens.
                        e.Response.Data = "UserPlugin_SessionId by ACal: " + Guid.NewGuid().ToString("N");
                        break;

                    case "UserPluginExited":
                        // Cancels the current request source, which is the token pending requests
                        // were linked to.
                        UserPlugin_Request_CancellationTokenSource?.Cancel();
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 会话连接 => 会话消息变更通知
        /// 如果远程程序断开，并且之后重新连接，新的远程程序是无法获取之前消息队列的消息了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ACalProcessCommunication_SessionConnected(object sender, BrasaVo.Common.IPC.ProcessCommunication.SessionConnectedEventArgs e) {
            var info = e.ProcessMessageInfo;
            // Only sessions whose sender is UserPlugin count. The lock keeps the ID and the
            // cancellation source changing together with the disconnect handler.
            if (info != null && info.From == "UserPlugin") {

                lock (UserPlugin_SessionId_Lock) {
                    UserPlugin_SessionId = e.SessionId;
                    // The old source is cancelled before a new one replaces it.
                    UserPlugin_Request_CancellationTokenSource?.Cancel();
                    UserPlugin_Request_CancellationTokenSource = new CancellationTokenSource();

                    // 释放阻塞状态
                    _UserPlugin_ConnectionEvent.Set();
                }
            }
        }

        private static void ACalProcessCommunication_SessionDisconnected(object sender, BrasaVo.Common.IPC.ProcessCommunication.SessionDisconnectedEventArgs e) {
            // The ID is compared before the lock is taken, so only the disconnect of the current
            // plugin session clears state.
            if (UserPlugin_SessionId == e.SessionId) {
                lock (UserPlugin_SessionId_Lock) {
                    UserPlugin_SessionId = null;
                    UserPlugin_Request_CancellationTokenSource?.Cancel();
                    UserPlugin_Request_CancellationTokenSource = null;
                }
            }
        }

        /// <summary>
        /// Does nothing unless resident mode is enabled. Startup args are used when there are at
        /// least four; otherwise the command line is a first slot of two quote characters followed
        /// by the quoted session ID, user and user ID. StartupUserPluginResidentProcess then
        /// restarts the process and blocks for up to 30 seconds.
        /// </summary>
        public static void OnUserPluginStartup(object sender, StartupEventArgs e) {
            if (UserPluginProfile.EnabledResidentProcess) {
                // e.Args请求参数
                // 自动生成文件传入参数
                // ACalSessionID User ActualUserId
                string ResidentProcessPath = UserPluginProfile.EntryProgram;

                // process args
                string[] args = null;
                if (e != null && e.Args != null && e.Args.Length >= 4) {
                    args = e.Args;
                } else {
                    args = new string[] { @"""""", "\"" + UserPluginProfile.ACalSessionID + "\"", "\"" + UserPluginProfile.CurrentUser + "\"", "\"" + UserPluginProfile.NewUserID + "\"" };
                }

                string ResidentProcessArguments = string.Join(" ", args);

                // 启动进程，注册
                StartupUserPluginResidentProcess(ResidentProcessPath, ResidentProcessArguments);
            }
        }

        /// <summary>
        /// Inside the task the order is fixed: profile user fields, then the login info file, then
        /// a fresh resident process, then the Login request. That way both the process and the
        /// request see the new user.
        /// </summary>
        public static void OnUserPluginUserLogin(User user) {
            Task.Factory.StartNew(() => {

                UserPluginProfile.CurrentUser = user.FullName;
                UserPluginProfile.NewUserID = user.NewUserID;

                SetCurrentLoginUser(user);
                OnUserPluginStartup(null, null);
                LoginUserPlugin(user);
            });

        }

        /// <summary>
        /// ExitApplication is sent first, and then shutdown closes or kills whatever is still
        /// running. Both steps run on a background task.
        /// </summary>
        public static void OnUserPluginExit(object sender) {
            if (UserPluginProfile.EnabledResidentProcess) {
                Task.Factory.StartNew(() => {
                    ExitUserPlugin();
                    ShutdownUserPluginResidentProcess();
                });
            }
        }

        #endregion Session Connect 

        /// <summary>
        /// The exchange path is read from the profile INI, not from
        /// UserPluginProfile.DataExchangePath. An empty value falls back to a fixed folder under
        /// the user's Personal folder, and a trailing backslash is added when it is missing.
        /// </summary>
        public static void ClearCacheData() {
            //清理缓存目录
            if (UserPluginProfile.Enabled) {
                string dataDirPath = INIFile.ReadINIValue(UserPluginProfile.ProfileFile, "General", "DataExchangePath");
                if (dataDirPath.Equals("")) {
                    dataDirPath =
                       Environment.GetFolderPath(
                           Environment.SpecialFolder.Personal) +
                            "\\BrasaVo\\";
                }
                if (!dataDirPath.EndsWith("\\")) {
                    dataDirPath += "\\";
                }
                DirectoryInfo theFolder = new DirectoryInfo(dataDirPath);
                // Only subfolders are deleted; files directly in the exchange folder are kept. A
                // folder that cannot be deleted is skipped. A missing folder has nothing to delete.
                if (!theFolder.Exists) return;
                // Only the immediate subfolders are listed.
                DirectoryInfo[] directoriesInfo = theFolder.GetDirectories("*.*", SearchOption.TopDirectoryOnly);
                if (directoriesInfo != null) {
                    foreach (DirectoryInfo dir in directoriesInfo) {
                        try {
                            FileSysHelper.DirectoryDelete(dir.FullName);
                        } catch (Exception) {
                            continue;
                        }
                    }
                }
            }
        }

    }
}
