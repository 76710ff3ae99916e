// Stand-in for the printer object (IPrinter) of the Brother b-PAC COM library (bpac). No printer
// is attached here: the installed printers are the names in the environment variable
// BPAC_PRINTER (several separated by ';'); each of them counts as supported and online. With the
// variable unset or empty, no printer is installed.
using System;
using System.Linq;

namespace bpac
{
    /// <summary>
    /// The printers that b-PAC can print on.
    /// </summary>
    public interface IPrinter
    {
        /// <summary>
        /// The names of the installed printers, as an array of strings.
        /// </summary>
        object GetInstalledPrinters();

        bool IsPrinterSupported(string printerName);

        bool IsPrinterOnline(string printerName);
    }

    /// <summary>
    /// The printers named in BPAC_PRINTER.
    /// </summary>
    public class Printer : IPrinter
    {
        /// <summary>
        /// The setting that names the installed printers.
        /// </summary>
        public const string PrinterSetting = "BPAC_PRINTER";

        public object GetInstalledPrinters()
        {
            return InstalledPrinters().Cast<object>().ToArray();
        }

        public bool IsPrinterSupported(string printerName)
        {
            return IsInstalled(printerName);
        }

        public bool IsPrinterOnline(string printerName)
        {
            return IsInstalled(printerName);
        }

        internal static string[] InstalledPrinters()
        {
            string setting = Environment.GetEnvironmentVariable(PrinterSetting) ?? "";
            return setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(name => name.Trim())
                .Where(name => name.Length > 0)
                .ToArray();
        }

        internal static bool IsInstalled(string printerName)
        {
            return !string.IsNullOrEmpty(printerName) && InstalledPrinters().Contains(printerName);
        }
    }
}
