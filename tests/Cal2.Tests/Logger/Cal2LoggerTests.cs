/*
 * Tests the process-wide Cal2Logger singleton against real files in a fresh temporary folder. One
 * Initialize overload writes folder/name.log at a given minimum level; the other puts name.log
 * under a Logs subfolder of a product path. ReadAll flushes NLog before reading, so every entry
 * logged so far is in the file. Dispose drops the NLog configuration first and only then deletes
 * the folder. The Logger collection turns off parallel runs, so nothing else writes to the shared
 * logger during these tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using NLog.Targets;
using Xunit;

namespace Cal2.Tests.Logger
{
    /// <summary>
    /// The logger writes the levels it is given to the file that Initialize names.
    /// (One class, run apart from all others, so no other test writes to the process-wide logger meanwhile.)
    /// </summary>
    [Collection("Logger")]
    public class Cal2LoggerTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder; the "N"
        /// format gives the GUID without hyphens.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "Cal2LoggerTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // The configuration is dropped before the delete so the file targets no longer hold
            // the log file open.
            LogManager.Configuration = null;
            if (Directory.Exists(_dir))
            {
                Directory.Delete(_dir, true);
            }
        }

        private static string ReadAll(string path)
        {
            LogManager.Flush();
            // FileShare.ReadWrite lets the read open the file while the logger still has it open
            // for writing.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void WritesTheGivenLevelsAndAboveToTheNamedFolder()
        {
            // Info is the minimum level here, so the Debug call below must not reach the file.
            Cal2Logger.Instance.Initialize("Fabrikam", "ACalClient", _dir, LogLevel.Info, 10, 1024 * 1024 * 5, FileArchivePeriod.Month);

            Cal2Logger.Instance.Debug("debug line");
            // The braces are written as given, not treated as a format placeholder, as the check
            // for "INFO info line {0}" shows.
            Cal2Logger.Instance.Info("info line {0}");
            Cal2Logger.Instance.Warn("warn line");
            // An exception is logged at ERROR with its message, and its type name and message also
            // appear in the file.
            Cal2Logger.Instance.Exception(new InvalidOperationException("boom"));

            string text = ReadAll(Path.Combine(_dir, "ACalClient.log"));
            Assert.DoesNotContain("debug line", text);
            Assert.Contains("INFO info line {0}", text);
            Assert.Contains("WARN warn line", text);
            Assert.Contains("ERROR boom", text);
            Assert.Contains("System.InvalidOperationException: boom", text);
        }

        [Fact]
        public void ProductPathGetsALogsFolderAndAppendsFromManyThreads()
        {
            string product = Path.Combine(_dir, "ACalAPIServices");
            Cal2Logger.Instance.Initialize("Fabrikam", product, LogLevel.Debug, false, 30, false);

            // 200 entries written from parallel threads must each appear exactly once, on a line
            // of their own.
            Parallel.For(0, 200, i => Cal2Logger.Instance.Debug("entry " + i));

            string[] lines = ReadAll(Path.Combine(product, "Logs", "ACalAPIServices.log"))
                .Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(200, lines.Length);
            // Cutting each line at "entry " drops its prefix, so Distinct counts entry numbers
            // only; 200 distinct values means none were lost or merged.
            Assert.Equal(200, lines.Select(l => l.Substring(l.IndexOf("entry ", StringComparison.Ordinal)).Trim()).Distinct().Count());
            Assert.All(lines, l => Assert.Contains(" DEBUG entry ", l));
        }
    }

    /// <summary>
    /// DisableParallelization keeps this collection from running alongside any other test
    /// collection.
    /// </summary>
    [CollectionDefinition("Logger", DisableParallelization = true)]
    public class LoggerCollection
    {
    }
}
