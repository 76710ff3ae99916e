/*
 * Acts as a label-printer device: the IDevice side gives fixed answers (always online, no device
 * address, Open always succeeds), and the IMaker side prints through System.Drawing.Printing.
 * Print stores the request in the shared data field under a lock, then runs a PrintDocument whose
 * PrintPage handler, PrintLabel, reads that field, so the field must be set before pd.Print() is
 * called. PrintLabel picks a template file name from the request's data type, then draws the text
 * items of the layout built by PrintDrawingProfile.CreateTestProfile. AutoSearchMaker copies the
 * result of IsExist into Enabled.
 */
using System;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Selbera.Comm.Common;
using Cal2.MetrologyBase.Scanner;
using Cal2.MetrologyBase.BarcodeMaker;
using Cal2.Device.Interfaces.BarCodeMaker;
using System.Drawing;
using System.Drawing.Printing;

namespace Cal2.Device.PrintLabelDocument
{
    public class LabelCommonPrint : IMaker, IDevice, IDisposable
    {
        /// <summary>
        /// Serialises Print calls, so one request's data is not replaced while another request's
        /// page handler is still reading it.
        /// </summary>
        object _lock = new object();
        private const string DUT_TEMPLATEFILE = "DrawingPrinter_DUT.cfg";
        private const string REF_TEMPLATEFILE = "DrawingPrinter_REF.cfg";
        private const string CERT_TEMPLATEFILE = "DrawingPrinter_CERT.cfg";

        #region IDevice 成员

        /// <summary>
        /// Starts true; AutoSearchMaker overwrites it with the result of IsExist.
        /// </summary>
        private bool _Enabled = true;

        /// <summary>
        /// A fixed 255 goes with SupportDeviceAddress being false, and SetDeviceAddress ignores its
        /// argument.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return 255; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get { return null; }
        }

        Selbera.Comm.Core.CommSettings _CommSettings;
        Selbera.Comm.Core.CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }

        bool IDevice.Online
        {
            get { return true; }
        }

        bool IDevice.Enabled
        {
            get { return _Enabled; }
            set
            {
                _Enabled = value;
            }
        }

        bool IDevice.Open()
        {
            return true;
        }

        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {
        }

        private bool _IsASyncReceived;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }
       
        private bool _IsHandlingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {

        }

        private void CommInstance_DataReceived()
        {


        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
         
        }

        #endregion

        /// <summary>
        /// Print sets this and PrintLabel reads it during pd.Print(); after Print returns it still
        /// holds the last request.
        /// </summary>
        private BarCodePrintData data=null;
   
        /// <summary>
        /// Holds the printer name; Print uses its ToString() and fills in a fixed default name when
        /// it is null.
        /// </summary>
        private object _Config;
        public object Config
        {
            get { return _Config; }
            set { _Config = value; }
        }

        bool IMaker.IsExist()
        {
            return true;
        }

        bool IMaker.Print(BarCodePrintData printData)
        {
            lock(_lock)
            {
                // A request without barcode data returns false before any printer is touched.
                if (printData.BarcodeData == null) return false;
                if (Config == null) Config = "ZDesigner GT800 (EPL)";
                data = printData;
                try
                {
                    using (PrintDocument pd = new PrintDocument())
                    {
                        pd.PrinterSettings.PrinterName = Config.ToString();
                        // Uses the first paper size the selected printer's driver lists.
                        pd.DefaultPageSettings.PaperSize = pd.PrinterSettings.PaperSizes[0];
                        pd.PrintPage += new PrintPageEventHandler(PrintLabel);
                        // PrintLabel never sets HasMorePages, so each call prints a single page.
                        pd.Print();
                        pd.PrintPage -= new PrintPageEventHandler(PrintLabel);
                    }
                }
                catch (Exception ex)
                {

                    // Printer errors reach the caller as exceptions rather than as a false result.
                    throw ex;
                }
                return true;
            }
            
        }

        private void PrintLabel(object sender, PrintPageEventArgs e)
        {
            // The DUT template is the default, so UUT and any type not tested below use it;
            // Certificate and CalibrationRecord both map to the CERT template.
            string fileName = DUT_TEMPLATEFILE;
            if (data.DataType == ScannerDataType.UUT)
            {
                fileName = DUT_TEMPLATEFILE;
            }
            else if (data.DataType == ScannerDataType.LaBDevice)
            {
                fileName = REF_TEMPLATEFILE;
            }
            else if (data.DataType == ScannerDataType.Certificate)
            {
                fileName = CERT_TEMPLATEFILE;
            }
            else if (data.DataType == ScannerDataType.CalibrationRecord)
            {
                fileName = CERT_TEMPLATEFILE;
            }

            // Only Text items are drawn, each at its own X/Y with the font at its FontIndex in
            // Fonts; Fonts must contain that index or the lookup throws.
            PrintDrawingProfile profile = PrintDrawingProfile.CreateTestProfile();
            foreach (PrintDrawingItem item in profile.Items)
            {
                if (item.Type == PrintDrawingItemType.Text)
                {
                    e.Graphics.DrawString(item.ItemName, profile.Fonts[item.FontIndex], Brushes.Black, item.X, item.Y);
                }
            }

        }

        /// <summary>
        /// Subscribers are kept in the private _OnInstrumentComm delegate.
        /// </summary>
        event ScannerDataReceivedHandler IMaker.OnInstrumentComm{ add { _OnInstrumentComm += value; } remove { _OnInstrumentComm -= value; } }

        /// <summary>
        /// IsExist always returns true, so this always enables the device and returns true.
        /// </summary>
        bool IMaker.AutoSearchMaker()
        {
            bool exsit = ((IMaker)this).IsExist();
            ((IDevice)this).Enabled = exsit;
            return exsit;
        }
        private ScannerDataReceivedHandler _OnInstrumentComm;

        void IDisposable.Dispose()
        {

        }
    }
}
