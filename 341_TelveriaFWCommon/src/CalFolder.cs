/*
 * Resolves where the program keeps its files: a root folder, a certificate-template folder beneath
 * it, a document folder that an INI setting can override, and the full path of each certificate
 * template workbook. Every property recomputes its value on each read, so changes to the
 * underlying settings show up on the next access. GetCertificateTemplate builds on TemplateFolder
 * for custom templates and on the application's startup folder otherwise, inserting the calling
 * thread's UI culture name in both cases.
 */
using System.Windows.Forms;
using System.Threading;

namespace Telveria.FW.Common
{
    public class CalFolder
    {
        /// <summary>
        /// Custom template paths derive from this value through TemplateFolder, so changing it
        /// moves where those templates are looked for.
        /// </summary>
        public static string RootFolder
        {
            get
            {
                return GlobalParameters.SoftwareMyDocumentsPath;
            }
        }

        /// <summary>
        /// The subfolder is appended after a literal backslash, so a RootFolder ending in a
        /// separator would yield a doubled backslash; a root of &lt;Root&gt; gives
        /// &lt;Root&gt;\CertificateTemplates.
        /// </summary>
        public static string TemplateFolder
        {
            get
            {
                return RootFolder + @"\CertificateTemplates";
            }
        }

        public static string DocumentFolder
        {
            get
            {
                // The INI file is read on every access rather than cached, so an edited
                // DefaultDirectory entry takes effect on the next read.
                string dir = CommonMethod.ReadINIValue(GlobalParameters.ProfileFilePath, "Globalization", "DefaultDirectory");
                // Both null and an empty entry fall back to the default documents directory; any
                // non-empty value is returned as is, whether or not that folder exists.
                return string.IsNullOrEmpty(dir) ? GlobalParameters.SoftwareMyDocumentsDirectoryPath : dir;
            }
        }

        /// <summary>
        /// Returns the .xls path for a template type; custom selects the user template folder under
        /// RootFolder instead of the installed one under the startup folder.
        /// </summary>
        public static string GetCertificateTemplate(CertificateType type, bool custom)
        {
            // Stays empty when type matches no case, so an unhandled CertificateType yields
            // string.Empty rather than an exception.
            string path = string.Empty;

            // Installed templates sit under the startup folder as <culture>\Templates\<name>.xls.
            if (!custom)
            {
                switch (type)
                {
                    case CertificateType.ADT761DialPressureGaugeTappedTaskTemplate:
                        // CultureInfo.ToString() gives the culture name, so on a thread whose UI
                        // culture is en-US this yields
                        // <StartupPath>\en-US\Templates\ADT761DialPressureGaugeTappedTaskTemplate.xls;
                        // a thread with another UI culture gets a different folder.
                        path = Application.StartupPath + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\Templates\ADT761DialPressureGaugeTappedTaskTemplate.xls";
                        break;
                    case CertificateType.ADT761DialPressureGaugeTaskTemplate:
                        path = Application.StartupPath + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\Templates\ADT761DialPressureGaugeTaskTemplate.xls";
                        break;
                    case CertificateType.ADT761DigitalPressureGaugeTaskTemplate:
                        path = Application.StartupPath + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\Templates\ADT761DigitalPressureGaugeTaskTemplate.xls";
                        break;
                    case CertificateType.ADT761IPConverterTaskTemplate:
                        path = Application.StartupPath + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\Templates\ADT761IPConverterTaskTemplate.xls";
                        break;
                    case CertificateType.ADT761PressureSwitchTaskTemplate:
                        path = Application.StartupPath + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\Templates\ADT761PressureSwitchTaskTemplate.xls";
                        break;
                    case CertificateType.ADT761PressureTransmitterTaskTemplate:
                        path = Application.StartupPath + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\Templates\ADT761PressureTransmitterTaskTemplate.xls";
                        break;
                    case CertificateType.TaskFlowVolumeTotalizersTemplate:
                        path = Application.StartupPath + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\Templates\TaskFlowVolumeTotalizersTemplate.xls";
                        break;
                    case CertificateType.TaskIndicatorTemplate:
                        path = Application.StartupPath + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\Templates\TaskIndicatorTemplate.xls";
                        break;
                    case CertificateType.TaskSwitchTemplate:
                        path = Application.StartupPath + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\Templates\TaskSwitchTemplate.xls";
                        break;
                    case CertificateType.TaskTransmitterTemplate:
                        path = Application.StartupPath + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\Templates\TaskTransmitterTemplate.xls";
                        break;

                }
            }
            else
            {
                // Custom templates use a different layout, <TemplateFolder>\<culture>\<name>.xls,
                // with no Templates subfolder, but the same file names as the installed set.
                switch (type)
                {
                    case CertificateType.ADT761DialPressureGaugeTappedTaskTemplate:
                        // For example, culture de-DE gives
                        // <RootFolder>\CertificateTemplates\de-DE\ADT761DialPressureGaugeTappedTaskTemplate.xls.
                        path = TemplateFolder + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\ADT761DialPressureGaugeTappedTaskTemplate.xls";
                        break;
                    case CertificateType.ADT761DialPressureGaugeTaskTemplate:
                        path = TemplateFolder + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\ADT761DialPressureGaugeTaskTemplate.xls";
                        break;
                    case CertificateType.ADT761DigitalPressureGaugeTaskTemplate:
                        path = TemplateFolder + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\ADT761DigitalPressureGaugeTaskTemplate.xls";
                        break;
                    case CertificateType.ADT761IPConverterTaskTemplate:
                        path = TemplateFolder + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\ADT761IPConverterTaskTemplate.xls";
                        break;
                    case CertificateType.ADT761PressureSwitchTaskTemplate:
                        path = TemplateFolder + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\ADT761PressureSwitchTaskTemplate.xls";
                        break;
                    case CertificateType.ADT761PressureTransmitterTaskTemplate:
                        path = TemplateFolder + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\ADT761PressureTransmitterTaskTemplate.xls";
                        break;
                    case CertificateType.TaskFlowVolumeTotalizersTemplate:
                        path = TemplateFolder + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\TaskFlowVolumeTotalizersTemplate.xls";
                        break;
                    case CertificateType.TaskIndicatorTemplate:
                        path = TemplateFolder + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\TaskIndicatorTemplate.xls";
                        break;
                    case CertificateType.TaskSwitchTemplate:
                        path = TemplateFolder + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\TaskSwitchTemplate.xls";
                        break;
                    case CertificateType.TaskTransmitterTemplate:
                        path = TemplateFolder + @"\" + Thread.CurrentThread.CurrentUICulture.ToString() + @"\TaskTransmitterTemplate.xls";
                        break;
                }
            }
            // No existence check is made, so callers opening this path must handle a missing file
            // or an empty string.
            return path;
        }

    }
}
