/*
 * Event payload carrying one barcode string, which is given to the constructor and can still be
 * replaced through the public setter.
 */
using System;

namespace Cal2.Device.Base.InstrumentRecognizer
{
    public class AIRBarcodeEventArgs : EventArgs
    {
        private string _Data;

        public string Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        public AIRBarcodeEventArgs(string data)
        {
            Data = data;
        }
    }
}
