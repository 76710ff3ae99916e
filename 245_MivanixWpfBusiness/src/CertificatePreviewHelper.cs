/*
 * Opens calibration certificates for viewing. Each entry point first checks office components,
 * then exports through CertificateFileHelper and reads the exported path from CertBackupPath. When
 * EnabledExcelPreview is off, the file is shown in a MainWindow; a window already tagged with the
 * same path is re-shown, and otherwise a new one is created and tagged. When EnabledExcelPreview
 * is on, the file goes to the shell through Process.Start. The shorter overloads pass null for a
 * missing export configuration or close callback, and a supplied callback is subscribed to the
 * window's Closed event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2PDFViewer;
using System.Windows;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using System.Diagnostics;
using System.IO;
using Cal2.Util;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.ViewModels;

namespace Cal2.Wpf.Business
{
    /// <summary>
    /// Every member is static and no fields are shared, so calls depend on each other only through
    /// the open windows they find by path.
    /// </summary>
    public class CertificatePreviewHelper
    {
        /// <summary>
        /// Loads the certificate by the view row's CertID and does nothing when none is found; no
        /// export configuration or close callback is passed on.
        /// </summary>
        public static void PreviewCert(CertificateDataView cdv, bool isPreview, bool isTempCert)
        {
            Certificate cert = CertificateDAO.GetCertificate(cdv.CertID);
            if (cert == null)
                return;
            CertificatePreviewHelper.PreviewCert(cert, isPreview, isTempCert, null);
        }

        /// <summary>
        /// Same as the full overload, with no export configuration.
        /// </summary>
        public static void PreviewCert(Certificate cert, bool isPreview, bool isTempCert, Action<object, EventArgs> onPreviewWindowClosed = null)
        {
            CertificatePreviewHelper.PreviewCert(cert, isPreview, isTempCert, null, onPreviewWindowClosed);
        }

        /// <summary>
        /// Returns silently on a null certificate, a failed component check or a failed export. It
        /// shows an information message only when the export succeeded but left CertBackupPath
        /// empty.
        /// </summary>
        public static void PreviewCert(Certificate cert, bool isPreview, bool isTempCert, CertificateExportConfigViewModel certificateExportConfig, Action<object, EventArgs> onPreviewWindowClosed = null)
        {
            if (cert == null)
                return;

            // The flag is inverted: true means view in MainWindow, false means open with the
            // associated application, and the component check is told which mode will be used.
            bool isPreviewOffice = !GlobalParam.Instance.EnabledExcelPreview;
            if (!OfficeHelper.CheckOfficeComponents(true, isPreviewOffice))
                return;

            CertificateFileHelper certFileHelper = new CertificateFileHelper();
            string certFileName = "";

            // The export takes a collection, so the single certificate is wrapped in a one-item
            // list.
            var listCert = new ObservableCollection<Cal2.DomainModel.Calibration.Certificate>() { cert };
            //校准证书在预览时，直接直接导出至预览目录
            if (!certFileHelper.ExportCertificateWithConfigTemplate(listCert, ExcelOperationType.Preview, certificateExportConfig))
                return;

            // The exported file's location is taken from CertBackupPath after the export, and an
            // empty value is treated as an export error below.
            certFileName = cert.CertBackupPath;

            if (string.IsNullOrEmpty(certFileName))
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILEERROR"));
            else
            {
                if (isPreviewOffice)
                {
                    // The file path doubles as the window key: a new window's Tag is set to it
                    // below, so previewing the same file again finds and re-shows that window
                    // instead of opening a second one.
                    string winTag = certFileName;
                    Window pdfWindow = WindowHelper.GetInstancedWindow(typeof(MainWindow), winTag);
                    if (pdfWindow != null)
                    {
                        pdfWindow.Show();
                        pdfWindow.Focus();

                        // The callback is attached to a reused window too, so it runs when that
                        // window closes even though an earlier call opened it.
                        if (onPreviewWindowClosed != null)
                        {
                            pdfWindow.Closed += new EventHandler(onPreviewWindowClosed.Invoke);
                        }
                    }
                    else
                    {
                        // Example: cert.xlsx maps to cert.pdf, and that file is deleted if present
                        // before the new window is created for cert.xlsx.
                        string destPdfFile = Path.ChangeExtension(certFileName, ".pdf");
                        if (File.Exists(destPdfFile))
                        {
                            File.Delete(destPdfFile);
                        }

                        // A system log entry is written only when a new window is opened, not when
                        // an existing one is brought forward.
                        CertificateFileHelper.AddSystemLog(cert, "LANG_MODULE_CERTIFICATE_PREVIEWCERTIFICATE");

                        MainWindow mw = new MainWindow(certFileName, new List<Cal2.DomainModel.Calibration.Certificate>() { cert }, isPreview, isTempCert);
                        if (onPreviewWindowClosed != null)
                        {
                            mw.Closed += new EventHandler(onPreviewWindowClosed.Invoke);
                        }
                        mw.Tag = winTag;
                        mw.Show();
                    }
                }
                else
                    Process.Start(certFileName);
            }
        }

        /// <summary>
        /// Shows an existing file without exporting or logging; the given path itself is the window
        /// key.
        /// </summary>
        public static void PreviewCertFile(string certFileName)
        {
            bool isPreviewOffice = !GlobalParam.Instance.EnabledExcelPreview;
            if (!OfficeHelper.CheckOfficeComponents(true, isPreviewOffice))
                return;

            if (isPreviewOffice)
            {
                Window pdfWindow = WindowHelper.GetInstancedWindow(typeof(MainWindow), certFileName);
                if (pdfWindow != null)
                {
                    pdfWindow.Show();
                    pdfWindow.Focus();
                }
                else
                {
                    // A .pdf input is skipped here because ChangeExtension would return the same
                    // path and delete the very file being previewed.
                    if (!string.Equals(Path.GetExtension(certFileName), ".pdf", StringComparison.OrdinalIgnoreCase))
                    {
                        string destPdfFile = Path.ChangeExtension(certFileName, ".pdf");
                        if (File.Exists(destPdfFile))
                        {
                            File.Delete(destPdfFile);
                        }
                    }
                    MainWindow mw = new MainWindow(certFileName);
                    mw.Tag = certFileName;
                    mw.Show();
                }
            }
            else
                Process.Start(certFileName);
        }

        public static void BatchPreviewCert(IEnumerable<Certificate> certList, bool isPreview, bool isTempCert, Action<object, EventArgs> onPreviewWindowClosed = null)
        {
            CertificatePreviewHelper.BatchPreviewCert(certList, isPreview, isTempCert, null, onPreviewWindowClosed);
        }

        /// <summary>
        /// Exports all certificates in one call, and a failed export stops before any window opens.
        /// </summary>
        public static void BatchPreviewCert(IEnumerable<Certificate> certList, bool isPreview, bool isTempCert, CertificateExportConfigViewModel certificateExportConfig, Action<object, EventArgs> onPreviewWindowClosed = null)
        {
            if (!OfficeHelper.CheckOfficeComponents(true))
                return;

            CertificateFileHelper certFileHelper = new CertificateFileHelper();
            bool exportCertResult = certFileHelper.ExportCertificateWithConfigTemplate(certList, ExcelOperationType.Preview, certificateExportConfig);
            if (!exportCertResult)
                return;

            // Groups certificates by exported path, skipping blank paths and files that do not
            // exist. Example: if two certificates share a.xlsx and one has b.xlsx, there are two
            // entries, and the a.xlsx window receives both certificates.
            var certDicts = new Dictionary<string, List<Certificate>>();
            // All with a lambda that always returns true serves only to visit every element.
            certList.All(t =>
            {
                if (!string.IsNullOrWhiteSpace(t.CertBackupPath) && File.Exists(t.CertBackupPath))
                {
                    if (!certDicts.ContainsKey(t.CertBackupPath))
                        certDicts.Add(t.CertBackupPath, new List<Certificate>());
                    certDicts[t.CertBackupPath].Add(t);
                }
                return true;
            });

            foreach (var kv in certDicts)
            {
                // The check runs once per file, and a failure returns and leaves the remaining
                // files unshown.
                bool isPreviewOffice = !GlobalParam.Instance.EnabledExcelPreview;
                if (!OfficeHelper.CheckOfficeComponents(true, isPreviewOffice))
                    return;

                if (string.IsNullOrEmpty(kv.Key))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILEERROR"));
                    return;
                }

                if (isPreviewOffice)
                {
                    string winTag = kv.Key;
                    Window pdfWindow = WindowHelper.GetInstancedWindow(typeof(MainWindow), winTag);
                    if (pdfWindow != null)
                    {
                        if (onPreviewWindowClosed != null)
                        {
                            pdfWindow.Closed += new EventHandler(onPreviewWindowClosed.Invoke);
                        }
                        pdfWindow.Show();
                        pdfWindow.Focus();
                        // An already-open window is brought forward and later files are still
                        // shown.
                        continue;
                    }
                    else
                    {
                        string destPdfFile = Path.ChangeExtension(kv.Key, ".pdf");
                        if (File.Exists(destPdfFile))
                            File.Delete(destPdfFile);

                        // Each new window receives every certificate that shares its file.
                        MainWindow mw = new MainWindow(kv.Key, kv.Value, isPreview, isTempCert);
                        mw.Tag = winTag;
                        if (onPreviewWindowClosed != null)
                        {
                            mw.Closed += new EventHandler(onPreviewWindowClosed.Invoke);
                        }
                        mw.Show();
                    }

                }
                else
                {
                    // With Excel preview enabled, each distinct file is opened by the shell's
                    // associated application.
                    Process.Start(kv.Key);
                }
            }
        }
    }
}
