/*
 * Holds a printer name as a plain property with no checks on the value.
 */
using Cal2.Device.Interfaces.BarCodeMaker;
namespace Cal2.Device.PrintLabelDocument
{
    public class LabelCommonPrintSettings
    {
        private string printerName;
        public string PrinterName
        {
            get { return printerName; }
            set { printerName = value; }
        }
    }
}
