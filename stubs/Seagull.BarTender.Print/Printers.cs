// Stand-in for the printer list (Printers, Printer) of the BarTender print SDK
// (Seagull.BarTender.Print), which no registry here serves. No printer is attached here: the
// installed printers are the names in the environment variable BARTENDER_PRINTER (several
// separated by ';'), and each printer's driver has the printer's name. With the variable unset
// or empty, no printer is installed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Seagull.BarTender.Print
{
    /// <summary>
    /// The printers installed on this computer.
    /// </summary>
    public class Printers : IEnumerable<Printer>
    {
        /// <summary>
        /// The setting that names the installed printers.
        /// </summary>
        public const string PrinterSetting = "BARTENDER_PRINTER";

        private readonly List<Printer> _Printers;

        public Printers()
        {
            _Printers = Names().Select(name => new Printer(name)).ToList();
        }

        public IEnumerator<Printer> GetEnumerator()
        {
            return _Printers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal static string[] Names()
        {
            string setting = Environment.GetEnvironmentVariable(PrinterSetting) ?? "";
            return setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(name => name.Trim())
                .Where(name => name.Length > 0)
                .ToArray();
        }

        internal static bool IsInstalled(string printerName)
        {
            return !string.IsNullOrEmpty(printerName) && Names().Contains(printerName);
        }
    }

    /// <summary>
    /// An installed printer.
    /// </summary>
    public class Printer
    {
        private readonly string _PrinterName;

        internal Printer(string printerName)
        {
            _PrinterName = printerName;
            Driver = new PrinterDriver(printerName);
        }

        /// <summary>
        /// The printer's driver.
        /// </summary>
        public PrinterDriver Driver { get; private set; }

        /// <summary>
        /// The printer's name.
        /// </summary>
        public override string ToString()
        {
            return _PrinterName;
        }
    }

    /// <summary>
    /// A printer driver.
    /// </summary>
    public class PrinterDriver
    {
        internal PrinterDriver(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
