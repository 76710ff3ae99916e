/*
 * Opens calibration records and uncertainty evaluation records for viewing, using the same flow as
 * certificates. Each method checks office components, exports through CalibrationRecordHelper or
 * UncertaintyRecordHelper, and reads the exported path from RecordFilePath. It then shows the file
 * in a MainWindow keyed by that path, or hands it to the shell when EnabledExcelPreview is on.
 * Open windows are found by path and re-shown, and new ones get the path as their Tag so later
 * calls for the same file can find them. The list overload groups records by file and routes
 * window work through the dispatcher, while PreviewRecordFile skips export and shows a given file
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2PDFViewer;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;

namespace Cal2.Wpf.Business
{
    /// <summary>
    /// Every member is static and no fields are shared; calls interact only through windows found
    /// by file path.
    /// </summary>
    public class RecordPreviewHelper
    {
        /// <summary>
        /// Convenience overload with the audit flag false and no close callback.
        /// </summary>
        public static void PreviewRecord(CalibrationRecord record)
        {
            RecordPreviewHelper.PreviewRecord(record, false, null);
        }

        /// <summary>
        /// The export happens before the preview-mode check here. A failed export or component
        /// check returns silently, while an empty RecordFilePath after export shows an information
        /// message.
        /// </summary>
        public static void PreviewRecord(CalibrationRecord record, bool isShowAudit, Action<object, EventArgs> onPreviewWindowClosed = null)
        {
            if (!OfficeHelper.CheckOfficeComponents(true))
                return;

            string recordFileName = "";
            // The export takes a list, so the one record is wrapped before the call, and null is
            // passed as the configuration.
            if (!CalibrationRecordHelper.ExportRecordWithConfigTemplate(new List<CalibrationRecord> { record }, ExcelOperationType.Preview, null))
                return;
            recordFileName = record.RecordFilePath;

            // The flag is inverted: true means view in MainWindow, false means open with the
            // associated application.
            bool isPreviewOffice = !GlobalParam.Instance.EnabledExcelPreview;
            if (!OfficeHelper.CheckOfficeComponents(true, isPreviewOffice))
                return;

            if (string.IsNullOrEmpty(recordFileName))
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILEERROR"));
            else
            {
                if (isPreviewOffice)
                {
                    // The path is the lookup key, and it becomes the new window's Tag below so a
                    // repeat preview of the same file re-shows that window.
                    string winTag = recordFileName;
                    Window pdfWindow = WindowHelper.GetInstancedWindow(typeof(MainWindow), winTag);
                    if (pdfWindow != null)
                    {
                        // The callback is attached to a reused window as well, so it runs when
                        // that earlier-opened window closes.
                        if (onPreviewWindowClosed != null)
                        {
                            pdfWindow.Closed += new EventHandler(onPreviewWindowClosed.Invoke);
                        }
                        pdfWindow.Show();
                        pdfWindow.Focus();
                    }
                    else
                    {
                        // Example: rec.xlsx maps to rec.pdf, which is removed if it exists before
                        // the new window opens rec.xlsx.
                        string destPdfFile = Path.ChangeExtension(recordFileName, ".pdf");
                        if (File.Exists(destPdfFile))
                        {
                            File.Delete(destPdfFile);
                        }

                        // The log entry is written only when a new window is created, not when an
                        // open one is re-shown.
                        CalibrationRecordHelper.AddCalRecordLog(record, "LANG_MODULE_CERTIFICATE_PREVIEWRECORD");

                        MainWindow mw = new MainWindow(recordFileName, new List<CalibrationRecord> { record }.AsEnumerable());
                        if (onPreviewWindowClosed != null)
                        {
                            mw.Closed += new EventHandler(onPreviewWindowClosed.Invoke);
                        }
                        mw.Tag = winTag;
                        mw.Show();
                    }
                }
                else
                    Process.Start(recordFileName);
            }
        }

        /// <summary>
        /// Exports every record in one call, then opens one window per distinct exported file.
        /// </summary>
        public static void PreviewRecord(IEnumerable<CalibrationRecord> recordList, Action<object, EventArgs> onPreviewWindowClosed = null)
        {
            if (!OfficeHelper.CheckOfficeComponents(true))
                return;

            bool exportRecordResult = CalibrationRecordHelper.ExportRecordWithConfigTemplate(recordList, ExcelOperationType.Preview);
            if (!exportRecordResult)
                return;

            // Groups records by exported path, ignoring blank paths and files that do not exist.
            // Example: records r1 and r2 on x.xlsx and r3 on y.xlsx give two windows, and the
            // x.xlsx window gets r1 and r2.
            var recordDicts = new Dictionary<string, List<CalibrationRecord>>();
            recordList.All(t =>
            {
                if (!string.IsNullOrWhiteSpace(t.RecordFilePath) && File.Exists(t.RecordFilePath))
                {
                    if (!recordDicts.ContainsKey(t.RecordFilePath))
                        recordDicts.Add(t.RecordFilePath, new List<CalibrationRecord>());
                    recordDicts[t.RecordFilePath].Add(t);
                }
                return true;
            });

            // The mode and the component check are evaluated once before the loop, so a failure
            // here opens nothing at all.
            bool isPreviewOffice = !GlobalParam.Instance.EnabledExcelPreview;
            if (!OfficeHelper.CheckOfficeComponents(true, isPreviewOffice))
                return;

            foreach (var kv in recordDicts)
            {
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
                        // Dispatcher.Invoke runs the work synchronously on the window's own
                        // thread, so the window is touched correctly even if this method runs off
                        // the UI thread.
                        pdfWindow.Dispatcher.Invoke(() =>
                        {
                            if (onPreviewWindowClosed != null)
                            {
                                pdfWindow.Closed += new EventHandler(onPreviewWindowClosed.Invoke);
                            }
                            pdfWindow.Show();
                            pdfWindow.Focus();
                        });
                        // The loop moves on from a file whose window is already open. Files
                        // later in the dictionary are still previewed.
                        continue;
                    }
                    else
                    {
                        string destPdfFile = Path.ChangeExtension(kv.Key, ".pdf");
                        if (File.Exists(destPdfFile))
                            File.Delete(destPdfFile);
                        // The window is created on the application's dispatcher thread. Invoke
                        // blocks until it has been shown, so the kv and winTag captured by the
                        // lambda still hold this iteration's values.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            MainWindow mw = new MainWindow(kv.Key, kv.Value);
                            mw.Tag = winTag;
                            if (onPreviewWindowClosed != null)
                            {
                                mw.Closed += new EventHandler(onPreviewWindowClosed.Invoke);
                            }
                            mw.Show();
                        });
                    }

                }
                else
                {
                    // With Excel preview enabled, each grouped file is opened by the shell's
                    // associated application.
                    Process.Start(kv.Key);
                }
            }
        }

        /// <summary>
        /// Works like a direct file preview with no export and no log, and also accepts a close
        /// callback that is attached to both reused and new windows.
        /// </summary>
        public static void PreviewRecordFile(string recordFileName, Action<object, EventArgs> onPreviewWindowClosed = null)
        {
            bool isPreviewOffice = !GlobalParam.Instance.EnabledExcelPreview;
            if (!OfficeHelper.CheckOfficeComponents(true, isPreviewOffice))
                return;

            if (isPreviewOffice)
            {
                Window pdfWindow = WindowHelper.GetInstancedWindow(typeof(MainWindow), recordFileName);
                if (pdfWindow != null)
                {
                    if (onPreviewWindowClosed != null)
                    {
                        pdfWindow.Closed += new EventHandler(onPreviewWindowClosed.Invoke);
                    }
                    pdfWindow.Show();
                    pdfWindow.Focus();
                }
                else
                {
                    // A .pdf input is left alone because ChangeExtension would yield the same path
                    // and delete the file about to be shown.
                    if (!string.Equals(Path.GetExtension(recordFileName), ".pdf", StringComparison.OrdinalIgnoreCase))
                    {
                        string destPdfFile = Path.ChangeExtension(recordFileName, ".pdf");
                        if (File.Exists(destPdfFile))
                        {
                            File.Delete(destPdfFile);
                        }
                    }
                    MainWindow mw = new MainWindow(recordFileName);
                    mw.Tag = recordFileName;
                    if (onPreviewWindowClosed != null)
                    {
                        mw.Closed += new EventHandler(onPreviewWindowClosed.Invoke);
                    }
                    mw.Show();
                }
            }
            else
                Process.Start(recordFileName);
        }

        /// <summary>
        /// Exports one uncertainty record through UncertaintyRecordHelper and then applies the same
        /// view-or-open choice; it takes no close callback and writes no log entry.
        /// </summary>
        public static void PreviewUncertaintyRecord(UncertaintyEvaluationRecord record)
        {
            if (!OfficeHelper.CheckOfficeComponents(true))
                return;

            string recordFileName = "";
            if (!UncertaintyRecordHelper.ExportUncertaintyRecord(new List<UncertaintyEvaluationRecord> { record }, ExcelOperationType.Preview))
                return;
            recordFileName = record.RecordFilePath;

            bool isPreviewOffice = !GlobalParam.Instance.EnabledExcelPreview;
            if (!OfficeHelper.CheckOfficeComponents(true, isPreviewOffice))
                return;

            if (string.IsNullOrEmpty(recordFileName))
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILEERROR"));
            else
            {
                if (isPreviewOffice)
                {
                    string winTag = recordFileName;
                    Window pdfWindow = WindowHelper.GetInstancedWindow(typeof(MainWindow), winTag);
                    // An open window for this path is re-shown and focused rather than duplicated.
                    if (pdfWindow != null)
                    {
                        pdfWindow.Show();
                        pdfWindow.Focus();
                    }
                    else
                    {
                        // Example: u.xlsx maps to u.pdf, which is deleted if present before the
                        // new window is created for u.xlsx.
                        string destPdfFile = Path.ChangeExtension(recordFileName, ".pdf");
                        if (File.Exists(destPdfFile))
                        {
                            File.Delete(destPdfFile);
                        }
                        MainWindow mw = new MainWindow(recordFileName, new List<UncertaintyEvaluationRecord> { record }.AsEnumerable());
                        mw.Tag = winTag;
                        mw.Show();
                    }

                }
                else
                    Process.Start(recordFileName);
            }
        }
    }
}
