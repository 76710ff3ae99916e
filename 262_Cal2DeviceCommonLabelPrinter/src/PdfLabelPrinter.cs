/*
 * Implements IMaker by turning label print jobs into PDF files through a caller-supplied
 * SaveToPdfFile handler and printing those PDFs with PrintHelper. Print handles only
 * LabelPrintJob<CertificateExcelInfo> jobs of four data types. For these it picks an .xls template
 * and resolves its path, and it may ask the user for print settings. Then, for each label data
 * source, it sets the template path, gets a PDF path from the handler and prints that file.
 * Enabled is the only device state: AutoSearchMaker sets it, and IsExist and Online read it
 * through _Maker. Several IDevice members throw NotImplementedException when called.
 */
using Cal2.Device.Interfaces.BarCodeMaker;
using Cal2.Device.Interfaces.Base;
using Cal2.MetrologyBase.BarcodeMaker;
using Cal2.MetrologyBase.Scanner;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using System;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Cal2.LabelComponent;
using Cal2.LabelComponent.PrintSettings;
using System.IO;
using Cal2.Wpf.Business.Views;
using ScannerDataReceivedHandler = Cal2.Device.Interfaces.ScannerDataReceivedHandler;
namespace Cal2.Device.CommonLabelPrinter
{
    public class PdfLabelPrinter:IMaker
    {
        /// <summary>
        /// Holds this instance typed as IMaker, so the class can reach its own explicitly
        /// implemented Enabled property.
        /// </summary>
        IMaker _Maker=null;
        public PdfLabelPrinter()
        {           
            _Maker = this;
        }
        private object _lock = new object();

        /// <summary>
        /// Receives a data source whose TemplateFilePath is already set and returns the PDF path it
        /// wrote; with several handlers attached, only the last handler's return value is used.
        /// </summary>
        public event Func<CertificateExcelInfo, string> SaveToPdfFile;
        
        object IMaker.Config
        {
            get;
            set;
        }

        event ScannerDataReceivedHandler IMaker.OnInstrumentComm
        {
            // Subscribing to or unsubscribing from this event throws.
            add { throw new NotImplementedException(); }
            remove { throw new NotImplementedException(); }
        }

        bool IMaker.AutoSearchMaker()
        {
            // Sets Enabled to true and returns it, so auto-search always reports the maker as
            // found.
            _Maker.Enabled = true;
            return _Maker.Enabled;
        }

        bool IMaker.IsExist()
        {
            return _Maker.Enabled;
        }
        private const string DUT_TEMPLATE_FULLFILENAME = "Label_DUT.xls";
        private const string REF_TEMPLATE_FULLFILENAME = "Label_REF.xls";
        private const string CERT_TEMPLATE_FULLFILENAME = "Label_CERT.xls";
        bool IMaker.Print(MetrologyBase.BarcodeMaker.BarCodePrintData printData)
        {
            // Becomes true only for the four recognised data types and is also the result, so
            // other types or print data of another class return false.
            bool isHandle = false;
            if (SaveToPdfFile == null)
            {
                return false;
            }

            if (printData is LabelPrintJob<CertificateExcelInfo>)
            {
                var labelpj = printData as LabelPrintJob<CertificateExcelInfo>;
                string fileName = null;
                //按照数据类型 确定使用的模板
                if (labelpj.DataType == Cal2.MetrologyBase.Scanner.ScannerDataType.Certificate)
                {
                    fileName = CERT_TEMPLATE_FULLFILENAME;
                    isHandle = true;
                }
                else if (labelpj.DataType == Cal2.MetrologyBase.Scanner.ScannerDataType.CalibrationRecord)
                {
                    fileName = CERT_TEMPLATE_FULLFILENAME;
                    isHandle = true;
                }
                else if (labelpj.DataType == Cal2.MetrologyBase.Scanner.ScannerDataType.UUT)
                {
                    fileName = DUT_TEMPLATE_FULLFILENAME;
                    isHandle = true;
                }
                else if (labelpj.DataType == Cal2.MetrologyBase.Scanner.ScannerDataType.LaBDevice)
                {
                    fileName = REF_TEMPLATE_FULLFILENAME;
                    isHandle = true;
                }

                if (isHandle)
                {
                    //刷新用户模板类型缓存
                    TemplateTypeHelper.RefreshLocalUserTemplates();
                    // fileName is set here, because isHandle is true only after one of the four
                    // branches assigned it.
                    string templateFilePath = TemplateTypeHelper.GetCertificateBarcodeTemplateFilePath(printData, fileName);

                    if (!File.Exists(templateFilePath))
                    {
                        return false;
                    }

                    IPrintSettings label;
                    // For ACalLabelPlus jobs the settings dialog is shown on every Print; a
                    // cancelled dialog returns false, and OK overwrites the job's PrintSettings.
                    // Other jobs keep the settings they came with.
                    if (labelpj.MakerType == MakerType.ACalLabelPlus)
                    {
                        var win = PrintHelper.ShowLabelPrintSettingsDialog();
                        if (!win.PrintDialogResult.HasFlag(PrintDialogResult.OK))
                            return false;

                        labelpj.PrintSettings = win.PrintSettings;
                    }

                    label = labelpj.PrintSettings;


                    foreach (var labelData in labelpj.LabelDataSources)
                    {
                        // Changes the caller's data source object, so the template path stays on
                        // it after Print.
                        labelData.TemplateFilePath = templateFilePath;

                        //根据模板生成pdf数据文件
                        var tempPdf = SaveToPdfFile(labelData);
                        // Skips only this label: with three sources where the second yields no
                        // file, two labels print and Print still returns true.
                        if (!File.Exists(tempPdf))
                        {
                            continue;
                        }
                        //打印符合打印机页的pdf文件
                        PrintHelper.PrintPdfByAsposePdf(tempPdf, label);
                    }
                }
            }
            // True for a recognised job even if every PDF was skipped.
            return isHandle;
        }

        int IDevice.DeviceAddress
        {
            get { throw new NotImplementedException(); }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { throw new NotImplementedException(); }
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { throw new NotImplementedException(); }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            // No comm device backs this maker.
            get { return null; }
        }

        Selbera.Comm.Core.CommSettings IDevice.CommSettings
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        bool IDevice.Online
        {
            // Mirrors Enabled, which is false until AutoSearchMaker or a setter enables it.
            get { return _Maker.Enabled; }
        }

        bool IDevice.Enabled
        {
            get;
            set;
        }

        bool IDevice.IsASyncReceived
        {
            get { throw new NotImplementedException(); }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Close does nothing, while Open, OnBeforeClose and Dispose throw.
        /// </summary>
        void IDevice.Close()
        {

        }

        void IDevice.OnBeforeClose()
        {
            throw new NotImplementedException();
        }

        bool IDevice.Open()
        {
            throw new NotImplementedException();
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            throw new NotImplementedException();
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            throw new NotImplementedException();
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Disposing this object, for example at the end of a using block, throws.
        /// </summary>
        void IDisposable.Dispose()
        {
            throw new NotImplementedException();
        }
    }

}
