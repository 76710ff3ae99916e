using Cal2.Device.Interfaces.BarCodeMaker;
using Cal2.MetrologyBase.BarcodeMaker;
using Cal2.MetrologyBase.Scanner;

namespace Cal2.DataAccess
{
    /// <summary>
    /// The label printer (barcode maker) the program prints with, and what its labels hold: the
    /// data type of the label being printed and, for each kind of record, which field goes into
    /// the code and which into the text. One instance serves the whole program.
    /// </summary>
    public class MakerProvider
    {
        private static readonly MakerProvider _MakerInstance = new MakerProvider();

        /// <summary>
        /// The program's maker settings.
        /// </summary>
        public static MakerProvider MakerInstance
        {
            get { return _MakerInstance; }
        }

        /// <summary>
        /// The printer device; null while none is configured.
        /// </summary>
        public IMaker Maker { get; set; }

        /// <summary>
        /// The kind of printer configured (Unknown until one is chosen).
        /// </summary>
        public MakerType MakerType { get; set; }

        /// <summary>
        /// The data type of the label being printed.
        /// </summary>
        public ScannerDataType DataType { get; set; }

        /// <summary>
        /// The UUT field put into the code.
        /// </summary>
        public ScannerDataSubType SubDataType { get; set; }

        /// <summary>
        /// The UUT field printed as text.
        /// </summary>
        public ScannerDataSubType SubTextType { get; set; }

        public ScannerDataSubType CertificateDataType { get; set; }

        public ScannerDataSubType CertificateTextType { get; set; }

        public ScannerDataSubType CalibrationRecordDataType { get; set; }

        public ScannerDataSubType CalibrationRecordTextType { get; set; }

        public LabDeviceQRType LabDeviceDataType { get; set; }

        public LabDeviceQRType LabDeviceTextType { get; set; }

        /// <summary>
        /// Whether a certificate's QR code holds only the field, without the type prefix.
        /// </summary>
        public bool IsSimpleQRContentCertificate { get; set; }

        public bool IsSimpleQRContentCalibrationRecord { get; set; }

        public bool IsSimpleQRContentLabDevice { get; set; }

        /// <summary>
        /// Whether a printer is configured and connected.
        /// </summary>
        public bool Online()
        {
            return Maker != null && Maker.Online;
        }
    }
}
