/*
 * Serializable holder for the name of a printer.
 */
using System;
using System.Drawing.Printing;

namespace Cal2.LabelComponent
{
    [Serializable]
    public class LabelPrintSettings
    {
        public string PrinterName { get; set; }
    }
}
