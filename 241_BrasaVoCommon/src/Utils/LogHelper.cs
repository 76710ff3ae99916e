/*
 * Writes debug messages through a shared NLog logger named "logFile". The first access to Instance
 * runs the constructor. The constructor publishes LogDirectory, or a default folder under local
 * application data, as the global diagnostics value CustomBaseDir. It then loads the NLog
 * configuration from an embedded resource. WriteLog does nothing until EnabledLog is set to true,
 * and it retries writes that fail with sharing or lock errors.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using NLog;
using NLog.Config;

namespace BrasaVo.Common.Utils
{
    public class LogHelper
    {
        /// <summary>
        /// Logger 
        /// </summary>
        public Logger NLogger { get; set; }

        /// <summary>
        /// The instance is created lazily on first read of Instance and can be replaced through the
        /// setter.
        /// </summary>
        private static LogHelper _Instance;

        private const int WRITE_LOG_MAX_RETRY_COUNT = 3;
        private const int RETRY_DELAY_MS = 100;

        public static LogHelper Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new LogHelper();
                }
                return _Instance;
            }
            set
            {
                _Instance = value;
            }
        }

        /// <summary>
        /// CustomBaseDir is set before the configuration is loaded, and LogDirectory is read only
        /// here. A directory assigned after the first Instance access therefore has no effect on
        /// the global value.
        /// </summary>
        public LogHelper()
        {
            // 设置全局变量
            SetGlobalDiagnosticsContext();

            // 加载NLog配置
            LoadNLogConfigFromEmbeddedResource();

            // 获取 Logger
            NLogger = LogManager.GetLogger("logFile");
        }

        /// <summary>
        /// 是否允许记录
        /// </summary>
        public static bool EnabledLog { get; set; }
        /// <remarks>
        /// 日志记录往哪里写
        /// 示例：${basedir}/logs 或 ${basedir}/开头的相对路径
        /// 如果为空，则回退到默认路径
        /// </remarks>
        public static string LogDirectory { get; set; }

        /// <summary>
        /// EnabledLog defaults to false, so nothing is written until it is set. An empty or
        /// whitespace message throws only when logging is enabled.
        /// </summary>
        public static void WriteLog(string message)
        {
            // 检查是否启用日志
            if (!EnabledLog) return;

            // 验证消息
            if (string.IsNullOrWhiteSpace(message))
                throw new ArgumentNullException(nameof(message), "日志内容不能为空");

            // 重试计数器（线程安全）
            int retry = 0;

            // There are at most three attempts: after the first and second sharing or lock
            // failures the loop sleeps and tries again, and the third failure throws.
            while (true)
            {
                try
                {
                    Instance.NLogger.Debug(message);
                }
                // ✅ 特异性优先：先捕获文件锁异常
                catch (IOException ioEx)
                {
                    // 精准获取 Win32 错误码（兼容 .NET Framework 4.0）
                    int hresult = GetHResult(ioEx);

                    // The low 16 bits are the Win32 error code; 32 and 33 are the sharing and lock
                    // violations that lead to a retry.
                    if ((hresult & 0xFFFF) == 32 || (hresult & 0xFFFF) == 33) // 共享冲突 / 被占用
                    {
                        retry++;
                        if (retry >= WRITE_LOG_MAX_RETRY_COUNT)
                        {
                            // 超过重试次数后抛出异常，保留 InnerException
                            throw new IOException($"超过最大重试次数({WRITE_LOG_MAX_RETRY_COUNT})，日志写入失败。", ioEx);
                        }

                        // Each wait is 100 ms, so a message that never gets through has waited
                        // about 200 ms before the exception.
                        Thread.Sleep(RETRY_DELAY_MS);
                        continue;
                    }
                    else
                    {
                        // 其他 IO 异常，直接包装，但保留原始异常
                        throw new IOException("写入日志失败。异常：" + ioEx.Message, ioEx);
                    }
                }
                catch (Exception ex)
                {
                    // 其他异常统一包装，保留原始栈
                    throw new IOException("写入日志失败。异常：" + ex.Message, ex);
                }

                // Reached only when Debug returned without throwing.
                break; // 成功写入，跳出循环
            }
        }

        /// <summary>
        /// 安全获取 Win32 错误码（兼容 .NET Framework 4.0）
        /// </summary>
        private static int GetHResult(Exception ex)
        {
            var type = typeof(System.Exception);
            // The HResult is read through the private _HResult field; if that field is not found
            // the result is 0, which never matches 32 or 33, so no retry happens.
            var hresultField = type.GetField("_HResult", BindingFlags.NonPublic | BindingFlags.Instance);
            return hresultField != null ? (int)hresultField.GetValue(ex) : 0;
        }

        private static void SetGlobalDiagnosticsContext()
        {
            // When empty, LogDirectory is filled with a fixed folder under local application data,
            // and that value stays in the static property afterwards.
            if (string.IsNullOrEmpty(LogDirectory))
            {
                var dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                var logFile = Path.Combine(dir, "Fabrikam\\ACalClient\\UserPlugin\\Logs");
                LogDirectory = logFile;
            }
            NLog.GlobalDiagnosticsContext.Set("CustomBaseDir", LogDirectory);
        }

        // 更推荐的嵌入式资源加载方式
        private static void LoadNLogConfigFromEmbeddedResource()
        {
            try
            {
                var assembly = Assembly.GetExecutingAssembly();
                var resourceName = "BrasaVo.Common.Utils.NLog.config";

                // 添加资源存在性检查
                var names = assembly.GetManifestResourceNames();
                // A missing resource throws with the list of all resource names, and this failure
                // surfaces from the constructor.
                if (!Array.Exists(names, r => r == resourceName))
                {
                    throw new Exception($"未找到嵌入资源：{resourceName}。所有资源：{string.Join(", ", names)}");
                }

                string configText;
                using (var stream = assembly.GetManifestResourceStream(resourceName))
                {
                    using (var reader = new StreamReader(stream, Encoding.UTF8)) // 添加编码指定
                    {
                        configText = reader.ReadToEnd();
                    }
                }

                // 使用字符串创建配置
                var config = XmlLoggingConfiguration.CreateFromXmlString(configText);
                // Assigning LogManager.Configuration replaces any NLog configuration already
                // active in the process.
                LogManager.Configuration = config;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
