using System.IO;

namespace Cal2.Tests.Devices
{
    /// <summary>
    /// The configuration files the installed program ships beside the library, as far as the
    /// adapters under test read them.
    /// </summary>
    public static class ProgramConfigFiles
    {
        /// <summary>
        /// The adapters read their serial defaults from Configs\Devices\SerialPortConfig.xml beside
        /// the library; an empty one is put there when it is missing (every device then takes its
        /// built-in defaults).
        /// </summary>
        public static void EnsureSerialPortDefaults()
        {
            string file = Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.DevicesSerialPortFile.Replace('\\', Path.DirectorySeparatorChar);
            lock (Lock)
            {
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllText(file, "<SerialPortConfig />");
                }
            }
        }

        /// <summary>Test classes run side by side; one of them writes the file.</summary>
        private static readonly object Lock = new object();
    }
}
