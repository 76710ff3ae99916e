using System;
using System.IO;
using System.Text;
using NLog;
using NLog.Config;
using NLog.Targets;

/// <summary>
/// The program's logger. <see cref="Initialize(string, string, LogLevel)"/> names the log file and
/// the lowest level written; each call then appends one entry to that file (through NLog, whose
/// file target serializes writes from several threads).
/// </summary>
/// <remarks>
/// Before Initialize, the calls write nothing.
/// </remarks>
public class Cal2Logger
{
    private static readonly Cal2Logger _Instance = new Cal2Logger();

    private readonly Logger _Logger = LogManager.GetLogger("Cal2");

    /// <summary>
    /// The one logger of the process.
    /// </summary>
    public static Cal2Logger Instance
    {
        get { return _Instance; }
    }

    /// <summary>
    /// Logs to "&lt;LocalApplicationData&gt;\company\product\Logs", the folder that the client's
    /// "open log folder" command copies; a rooted product path is used as it is.
    /// </summary>
    /// <param name="company">Company folder name.</param>
    /// <param name="product">Product folder name (or a full path).</param>
    /// <param name="level">The lowest level written.</param>
    /// <param name="logToConsole">Also write each entry to the console.</param>
    /// <param name="maxArchiveFiles">Number of archived (daily) log files kept.</param>
    /// <param name="concurrentWrites">Several processes write the same log folder.</param>
    public void Initialize(string company, string product, LogLevel level, bool logToConsole = false, int maxArchiveFiles = 30, bool concurrentWrites = false)
    {
        string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        string logDir = Path.Combine(localAppData, company, product, "Logs");
        Configure(product, logDir, level, logToConsole, maxArchiveFiles, 0, FileArchivePeriod.Day, concurrentWrites);
    }

    /// <summary>
    /// Logs to the given folder.
    /// </summary>
    /// <param name="company">Company folder name.</param>
    /// <param name="product">Product name, which names the log file.</param>
    /// <param name="logDir">Folder for the log.</param>
    /// <param name="level">The lowest level written.</param>
    /// <param name="maxArchiveFiles">Maximum number of archive files that are kept.</param>
    /// <param name="archiveAboveSize">Size in bytes above which the log file is archived.</param>
    /// <param name="archiveEvery">Period after which the log file is archived.</param>
    public void Initialize(string company, string product, string logDir, LogLevel level, int maxArchiveFiles, int archiveAboveSize, FileArchivePeriod archiveEvery)
    {
        Configure(product, logDir, level, false, maxArchiveFiles, archiveAboveSize, archiveEvery, false);
    }

    private void Configure(string product, string logDir, LogLevel level, bool logToConsole, int maxArchiveFiles, long archiveAboveSize, FileArchivePeriod archiveEvery, bool concurrentWrites)
    {
        Directory.CreateDirectory(logDir);
        string name = Path.GetFileName(product.TrimEnd('\\', '/'));
        if (string.IsNullOrEmpty(name))
        {
            name = "Cal2";
        }

        const string layout = "${longdate} [${threadid}] ${level:uppercase=true} ${message}${onexception:${newline}${exception:format=tostring}}";
        var fileTarget = new FileTarget("file")
        {
            FileName = Path.Combine(logDir, name + ".log"),
            ArchiveFileName = Path.Combine(logDir, "Archives", name + ".{#}.log"),
            ArchiveNumbering = ArchiveNumberingMode.DateAndSequence,
            ArchiveEvery = archiveEvery,
            MaxArchiveFiles = maxArchiveFiles,
            ConcurrentWrites = concurrentWrites,
            Encoding = Encoding.UTF8,
            Layout = layout,
        };
        if (archiveAboveSize > 0)
        {
            fileTarget.ArchiveAboveSize = archiveAboveSize;
        }

        var config = new LoggingConfiguration();
        config.AddRule(level, LogLevel.Fatal, fileTarget);
        if (logToConsole)
        {
            config.AddRule(level, LogLevel.Fatal, new ConsoleTarget("console") { Layout = layout });
        }
        LogManager.Configuration = config;
    }

    /// <summary>
    /// Writes an exception (message, type and stack trace) at the Error level.
    /// </summary>
    public void Exception(Exception ex)
    {
        _Logger.Error(ex, ex?.Message);
    }

    /// <summary>
    /// Writes a message at the Warn level.
    /// </summary>
    public void Warn(string message)
    {
        _Logger.Warn(message);
    }

    /// <summary>
    /// Writes a message at the Info level.
    /// </summary>
    public void Info(string message)
    {
        _Logger.Info(message);
    }

    /// <summary>
    /// Writes a message at the Debug level.
    /// </summary>
    public void Debug(string message)
    {
        _Logger.Debug(message);
    }
}
