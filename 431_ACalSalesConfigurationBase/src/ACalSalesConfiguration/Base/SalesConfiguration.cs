using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Wpf.ModuleBase;

namespace ACalSalesConfiguration.Base
{
    /// <summary>
    /// The sales limit (payment term / expiry) of an installation: from when it runs, for how many
    /// days or payment terms, and the key shown when it runs out. The login keeps copies of it in
    /// the files of <see cref="CfgPathList"/>, and the network server hands it to its clients as XML
    /// (read back with XmlSerializer).
    /// </summary>
    public class SalesConfiguration
    {
        /// <summary>
        /// The file name of each copy.
        /// </summary>
        private const string FileName = "SalesConfiguration.xml";

        public SalesConfigurationType Type { get; set; }

        /// <summary>
        /// When the limited period began.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// The last login that passed the check (a later clock set back is refused).
        /// </summary>
        public DateTime ACalLastLoginTime { get; set; }

        /// <summary>
        /// Days allowed from <see cref="StartTime"/>; -1 (the login sets it only when the installer
        /// gives a number of days) means no day limit, the payment terms apply.
        /// </summary>
        public int AllowedDays { get; set; } = -1;

        public string MsgWhenExpired { get; set; }

        public int PaymentTimes { get; set; }

        public List<PaymentMonthPoint> PaymentMonthPoints { get; set; } = new List<PaymentMonthPoint>();

        /// <summary>
        /// The payment term in force (its <see cref="PaymentMonthPoint.Sequence"/>).
        /// </summary>
        public int CurrentPaymentIndex { get; set; }

        /// <summary>
        /// The key shown in the sales-limit dialog.
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// The default copies of the configuration: <c>SalesConfiguration.xml</c> in the program's
        /// own folder (the network server keeps it beside its exe) and in
        /// <c>&lt;common application data&gt;\&lt;company&gt;\ACal\</c>.
        /// </summary>
        public static List<string> CfgPathList
        {
            get
            {
                return new List<string>()
                {
                    Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName),
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        ACalProductInfo.Company.ToString(), "ACal", FileName)
                };
            }
        }

        /// <summary>
        /// The first default copy that exists and reads; null when there is none. When copies exist
        /// but none reads, the last read error is thrown: an unreadable copy must not read as no
        /// sales limit.
        /// </summary>
        public static SalesConfiguration ReadFilesFromDefaultPaths()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SalesConfiguration));
            Exception readError = null;
            foreach (string path in CfgPathList)
            {
                if (!File.Exists(path))
                    continue;
                try
                {
                    using (FileStream stream = File.OpenRead(path))
                    {
                        if (serializer.Deserialize(stream) is SalesConfiguration cfg)
                            return cfg;
                    }
                }
                catch (Exception ex)
                {
                    // An unreadable copy: the next one is tried.
                    readError = ex;
                }
            }
            if (readError != null)
                throw readError;
            return null;
        }

        /// <summary>
        /// Writes the configuration to every default path, creating the folders.
        /// </summary>
        public static void WriteFilesToDefaultPaths(SalesConfiguration cfg)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SalesConfiguration));
            foreach (string path in CfgPathList)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    serializer.Serialize(stream, cfg);
                }
            }
        }

        /// <summary>
        /// Deletes every default copy.
        /// </summary>
        public static void DeleteAllDefaultCfgs()
        {
            foreach (string path in CfgPathList)
            {
                if (File.Exists(path))
                    File.Delete(path);
            }
        }
    }
}
