/*
 * Static getters that keep no state and supply product metadata and the application's standard
 * folder and file paths. The four metadata strings read the first matching attribute of the entry
 * assembly and fall back to fixed text when it is missing or empty. Path getters recompute their
 * value on every read, and several create their folder as they do. The file paths are built on
 * those folder getters, so reading DatabaseFilePath creates the roaming folder but not the
 * database file. Template paths include the current thread's UI culture, so threads with different
 * cultures get different paths.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;

namespace Telveria.FW.Common
{
    public class GlobalParameters
    {
        #region public static string AssemblyTitle
        public static string AssemblyTitle
        {
            get
            {
                // Only the first AssemblyTitleAttribute is used, and passing false leaves out
                // inherited attributes.
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes.Length > 0)
                {
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    if (titleAttribute.Title != "")
                        return titleAttribute.Title;
                }
                // The fallback reads the executing assembly, the one holding this class, not the
                // entry assembly. A CodeBase URI ending in /Lib.dll yields Lib.
                return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }
        #endregion

        #region public static string AssemblyCompany
        public static string AssemblyCompany
        {
            get
            {
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attributes.Length > 0)
                {
                    AssemblyCompanyAttribute assemblyCompanyAttribute = (AssemblyCompanyAttribute)attributes[0];
                    if (assemblyCompanyAttribute.Company != "")
                        return assemblyCompanyAttribute.Company;
                }
                // An empty Company is treated as absent, so the fixed name is also returned in
                // that case.
                return "Telveria";
            }
        }
        #endregion

        #region public static string AssemblyProduct
        public static string AssemblyProduct
        {
            get
            {
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attributes.Length > 0)
                {
                    AssemblyProductAttribute assemblyProductAttribute = (AssemblyProductAttribute)attributes[0];
                    if (assemblyProductAttribute.Product != "")
                        return assemblyProductAttribute.Product;
                }
                return "Telveria/Cal";
            }
        }
        #endregion

        #region public static string AssemblyCopyright
        public static string AssemblyCopyright
        {
            get
            {
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length > 0)
                {
                    AssemblyCopyrightAttribute assemblyCopyrightAttribute = (AssemblyCopyrightAttribute)attributes[0];
                    if (assemblyCopyrightAttribute.Copyright != "")
                        return assemblyCopyrightAttribute.Copyright;
                }
                return "Copyright @ 2012 Telveria. All rights reserved.";
            }
        }
        #endregion

        #region public static Version AssemblyVersion
        public static Version AssemblyVersion
        {
            get
            {
                // Unlike the string getters this one has no fallback: the version comes straight
                // from the entry assembly's name.
                return Assembly.GetEntryAssembly().GetName().Version;
            }
        }
        #endregion

        #region public static string SoftwareAppDataRoamingDirectoryPath
        public static string SoftwareAppDataRoamingDirectoryPath
        {
            get
            {
                // ApplicationData is the per-user roaming folder, so the result has the form
                // <roaming>\Telveria\Telveria Cal.
                string directoryPath = string.Format(@"{0}\Telveria\Telveria Cal", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                // Directory.CreateDirectory also creates the missing Telveria parent and does
                // nothing if the folder exists, so this check only skips a call. Every read still
                // touches the file system.
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
                return directoryPath;
            }
        }
        #endregion

        #region public static string DatabaseFilePath
        public static string DatabaseFilePath
        {
            get
            {
                // Only the folder is ensured here, and the file itself is neither checked nor
                // created.
                return string.Format(@"{0}\TelveriaCal.db3", SoftwareAppDataRoamingDirectoryPath);
            }
        }
        #endregion

        #region public static string ProfileFilePath
        public static string ProfileFilePath
        {
            get
            {
                return string.Format(@"{0}\Profile.ini", SoftwareAppDataRoamingDirectoryPath);
            }
        }
        #endregion

        #region public static string SettingsXMLFilePath
        public static string SettingsXMLFilePath
        {
            get
            {
                return string.Format(@"{0}\Settings.config", SoftwareAppDataRoamingDirectoryPath);
            }
        }
        #endregion

        #region public static string ErrorLogDirectoryPath
        public static string ErrorLogDirectoryPath
        {
            get
            {
                // Reading this creates both the roaming folder, through the getter above, and its
                // Logs child.
                string directoryPath = string.Format(@"{0}\Logs", SoftwareAppDataRoamingDirectoryPath);
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
                return directoryPath;
            }
        }
        #endregion

        #region public static string SoftwareMyDocumentsPath
        public static string SoftwareMyDocumentsPath
        {
            get
            {
                // Personal resolves to the user's documents folder, which gives a parallel
                // Telveria\Telveria Cal tree there.
                string directoryPath = string.Format(@"{0}\Telveria\Telveria Cal", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
                return directoryPath;
            }
        }
        #endregion

        #region public static string SoftwareMyDocumentsDirectoryPath
        public static string SoftwareMyDocumentsDirectoryPath
        {
            get
            {
                // The path is built from the documents folder directly, not through
                // SoftwareMyDocumentsPath. CreateDirectory still makes the missing parents, so the
                // result is that same tree plus Documents.
                string directoryPath = string.Format(@"{0}\Telveria\Telveria Cal\Documents", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
                return directoryPath;
            }
        }
        #endregion

        #region public static string SoftwareUpdateProfileFilePath
        public static string SoftwareUpdateProfileFilePath
        {
            get
            {
                // The path is relative to the executable's folder, has no extension, and is
                // neither checked nor created.
                return string.Format(@"{0}\Profile", Application.StartupPath);
            }
        }
        #endregion

        #region public static string OriginalCertificateTemplateDirectoryPath
        public static string OriginalCertificateTemplateDirectoryPath
        {
            get
            {
                // With a UI culture of en-US the result is <startup>\en-US\Templates. Nothing is
                // created here.
                return string.Format(@"{0}\{1}\Templates", Application.StartupPath, Thread.CurrentThread.CurrentUICulture.ToString());
            }
        }
        #endregion

        #region public static string CustomCertificateTemplateDirectoryPath
        public static string CustomCertificateTemplateDirectoryPath
        {
            get
            {
                // Going through SoftwareMyDocumentsPath creates the base folder, but the
                // CertificateTemplates\<culture> part below it is not created.
                return string.Format(@"{0}\CertificateTemplates\{1}", SoftwareMyDocumentsPath, Thread.CurrentThread.CurrentUICulture.ToString());
            }
        }
        #endregion
    }
}
