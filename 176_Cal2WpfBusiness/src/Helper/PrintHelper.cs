/*
 * Shows print-settings dialogs and prints PDF or convertible office documents. Every dialog is
 * created and shown on the WPF dispatcher thread, so these methods can be called from worker
 * threads. The settings chosen in the dialog are stored back into the global certificate or label
 * settings only when the dialog reports OK. PrintPDF then converts the file if needed and hands it
 * to one of two print engines, picked by a global switch. It tracks success in
 * GlobalParam.Instance.CurrentPrintStateFlag.
 */
using Cal2.Wpf.Business.Views;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.LabelComponent.PrintSettings;
using Cal2.ServiceRef;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace Cal2.Wpf.Business.Helper
{
    public class PrintHelper
    {
        /// <summary>
        /// Fills the dialog from the global certificate settings and writes the edited settings
        /// back only when the OK flag is set. The dialog is returned either way, so the caller must
        /// still check the Print flag before printing.
        /// </summary>
        public static PdfPrintDialog ShowCertificatePrintSettingsDialog()
        {
            var dialog = ShowPrintDialog(GlobalParam.Instance.CertificatePrintSettings);
            if (dialog.PrintDialogResult.HasFlag(PrintDialogResult.OK))
            {
                GlobalParam.Instance.CertificatePrintSettings = dialog.PrintSettings;
            }
            return dialog;
        }

        /// <summary>
        /// Works like the certificate variant but reads and writes the global label settings, so
        /// labels and certificates keep separate printer choices.
        /// </summary>
        public static PdfPrintDialog ShowLabelPrintSettingsDialog()
        {
            var dialog = ShowPrintDialog(GlobalParam.Instance.LabelPrintSettings);
            if (dialog.PrintDialogResult.HasFlag(PrintDialogResult.OK))
            {
                GlobalParam.Instance.LabelPrintSettings = dialog.PrintSettings;
            }
            return dialog;
        }

        public static PdfPrintDialog ShowPrintDialog(PrintSettingsBase printSettings)
        {
            PdfPrintDialog dialog = null;
            // Dispatcher.Invoke is synchronous, so the captured dialog variable has been assigned
            // before this method returns it.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                dialog = new PdfPrintDialog();
                dialog.ImportPrintSettings(printSettings);
                // Null settings count as not hidden. In hidden mode the dialog is never shown, and
                // OK and Print are set at once, so callers store and print with the imported
                // settings as if the user had confirmed.
                if (printSettings?.IsHidePrintSettings ?? false)
                {
                    dialog.PrintDialogResult |= PrintDialogResult.OK | PrintDialogResult.Print;
                    return;
                }
                dialog.ShowDialog();
            }));
            return dialog;
        }

        /// <summary>
        /// No settings are imported here, but whether to skip the dialog is still decided by the
        /// global certificate settings.
        /// </summary>
        public static PdfPrintDialog ShowPrintDialog()
        {
            PdfPrintDialog dialog = null;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                dialog = new PdfPrintDialog();
                if (GlobalParam.Instance.CertificatePrintSettings?.IsHidePrintSettings ?? false)
                    dialog.PrintDialogResult |= PrintDialogResult.OK | PrintDialogResult.Print;
                else
                    dialog.ShowDialog();
            }));
            return dialog;
        }


        /// <summary>
        /// Starts from false and returns the nullable ShowDialog result, obtained on the UI thread
        /// so the call works from any thread.
        /// </summary>
        public static bool? DispatcherShowDialog(PdfPrintDialog dialog)
        {
            bool? result = false;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                result = dialog.ShowDialog();
            }));
            return result;
        }



        /// <summary>
        /// 打印Pdf文档
        /// </summary>
        public static void PrintPDF(string fileName)
        {
            // Uses the certificate dialog and stops unless the Print flag was set, so cancelling
            // leaves the file unprinted.
            var fileInfo = ShowCertificatePrintSettingsDialog();
            if (!fileInfo.PrintDialogResult.HasFlag(PrintDialogResult.Print)) return;
            PrintPDF(fileName, fileInfo);
        }

        /// <summary>
        /// 打印Pdf文档
        /// </summary>
        public static void PrintPDF(string fileName, PdfPrintDialog dialog)
        {
            // The flag is cleared first and set to true only at the end. Any early return (Print
            // flag missing, conversion failed, unsupported extension) leaves it false for callers
            // to inspect.
            GlobalParam.Instance.CurrentPrintStateFlag = false;

            if (!dialog.PrintDialogResult.HasFlag(PrintDialogResult.Print)) return;

            string pdfFilePath = null;
            var extension = Path.GetExtension(fileName);
            // An extension that OfficeHelper can convert yields a temporary PDF path through the
            // ref parameter. ".PDF" matches case-insensitively and prints the file itself.
            // Anything else, such as ".txt" when it is not convertible, returns without printing.
            if (OfficeHelper.IsConvertableExtension(extension))
            {
                if (!OfficeHelper.ConvertToPDF(fileName, ref pdfFilePath))
                    return;
            }
            else if (extension.ToLower() == ".pdf")
            {
                pdfFilePath = fileName;
            }
            else
            {
                return;
            }

            // Both engines receive the settings edited in the dialog, not the global copy.
            if (GlobalParam.Instance.EnabledAsposePrinting)
            {
                PrintPdfByAsposePdf(pdfFilePath, dialog.PrintSettings);
            }
            else
            {
                PrintPdfBySumatraPDF(pdfFilePath, dialog.PrintSettings);
            }

            // For the external-process engine this means the print job was launched, not that it
            // finished.
            GlobalParam.Instance.CurrentPrintStateFlag = true;
        }


        /// <summary>
        /// 打印PDF Sumatra PDF：1.能双面打印(需求要求使用) 2.打印效果非常好 3.免费
        /// </summary>
        /// <param name="pdfFilePath">PDF文件的全路径</param>
        public static void PrintPdfBySumatraPDF(string pdfFilePath, IPrintSettings printSettings)
        {
            Process pro = new Process();
            StringBuilder sbArgsofSumatraPDF = new StringBuilder();
            // Builds the command line for SumatraPDF.exe in the application folder: target
            // printer, silent mode, then one quoted comma-separated settings list.
            sbArgsofSumatraPDF.Append(string.Format(" -print-to \"{0}\"", printSettings.PrinterSettings.PrinterName));
            sbArgsofSumatraPDF.Append(" -silent");
            sbArgsofSumatraPDF.Append(" -print-settings \"");
            List<string> listPrintSetting = new List<string>();
            // Duplex.Default adds no token, so the printer's own duplex setting applies.
            if (printSettings.PrinterSettings.Duplex == System.Drawing.Printing.Duplex.Simplex)
            {
                listPrintSetting.Add("simplex");
            }
            else if (printSettings.PrinterSettings.Duplex == System.Drawing.Printing.Duplex.Vertical)
            {
                listPrintSetting.Add("duplexlong");
            }
            else if (printSettings.PrinterSettings.Duplex == System.Drawing.Printing.Duplex.Horizontal)
            {
                listPrintSetting.Add("duplexshort");
            }


            // One copy adds no token. For example, 3 copies adds "3x".
            if (printSettings.PrinterSettings.Copies > 1)
            {
                listPrintSetting.Add($"{printSettings.PrinterSettings.Copies}x");
            }

            // SomePages is formatted by PrintPageRange.ToString. All other options, including all
            // pages, add no token.
            switch (printSettings.PrintRangeOption)
            {
                case PrintRangeOption.SomePages:
                    listPrintSetting.Add(PrintPageRange.ToString(printSettings.SomePages));
                    break;
                case PrintRangeOption.OddPages:
                    listPrintSetting.Add("odd");
                    break;
                case PrintRangeOption.EvenPages:
                    listPrintSetting.Add("even");
                    break;
                default:
                    break;
            }

            string strPrintSettings = string.Join(",", listPrintSetting);
            sbArgsofSumatraPDF.Append(strPrintSettings);
            sbArgsofSumatraPDF.Append("\"");
            // Example: printer "P1", Duplex.Vertical, 2 copies and odd pages give ` -print-to "P1"
            // -silent -print-settings "duplexlong,2x,odd" "C:\a.pdf"`. With no tokens the list is
            // just "".
            string strArgsofSumatraPDF = string.Format("{0} \"{1}\"", sbArgsofSumatraPDF, pdfFilePath);
            // The path is resolved against the application folder, not the current working
            // directory.
            pro.StartInfo = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SumatraPDF.exe"), strArgsofSumatraPDF);
            pro.StartInfo.UseShellExecute = false;
            // The process is started without waiting for it to exit, so this method returns before
            // printing completes.
            pro.Start();
        }

        /// <summary>
        /// 打印PDF Aspose:1.打印效果好 2.不能双面打印
        /// </summary>
        /// <param name="pdfFilePath">PDF文件的全路径</param>
        /// <param name="printSettings">打印参数</param>
        public static void PrintPdfByAsposePdf(string pdfFilePath, IPrintSettings printSettings)
        {
            // Null settings print nothing.
            if (null == printSettings) return;
            PageSettings pageSettings = printSettings.PageSettings;
            PrinterSettings printerSettings = printSettings.PrinterSettings;
            AsposePdfHelper.PrintDocumentWithSettings(pdfFilePath, pageSettings, printerSettings);
        }
    }
}
