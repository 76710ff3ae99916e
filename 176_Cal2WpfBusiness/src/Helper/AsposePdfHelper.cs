using System.Diagnostics;
using System.Drawing.Printing;

namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// Prints a PDF file. The rendering is left to the program the system opens PDF files with
    /// (its "printto" verb, which takes the printer); the page settings go with the printer's own.
    /// </summary>
    public static class AsposePdfHelper
    {
        /// <summary>
        /// Sends the PDF to the printer named in <paramref name="printerSettings"/> (the default
        /// printer when none is named), as many times as its copy count says.
        /// </summary>
        public static void PrintDocumentWithSettings(string pdfFilePath, PageSettings pageSettings, PrinterSettings printerSettings)
        {
            string printerName = printerSettings == null ? null : printerSettings.PrinterName;
            int copies = printerSettings == null ? 1 : System.Math.Max(1, (int)printerSettings.Copies);
            for (int i = 0; i < copies; i++)
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(pdfFilePath)
                {
                    UseShellExecute = true,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    Verb = string.IsNullOrEmpty(printerName) ? "print" : "printto",
                    Arguments = string.IsNullOrEmpty(printerName) ? string.Empty : "\"" + printerName + "\""
                };
                using (Process process = Process.Start(startInfo))
                {
                    if (process != null)
                    {
                        process.WaitForExit(60000);
                    }
                }
            }
        }
    }
}
