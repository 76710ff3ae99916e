using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Cal2.SpreadSheet.CertificateTemplate
{
    /// <summary>
    /// The barcode settings of a barcode comment, e.g. "Writer":{"Format":"QR_CODE",
    /// "Options":{"Width":120,"Height":120,"Margin":0}}.
    /// </summary>
    public class CommentBarcodeWriter
    {
        /// <summary>
        /// A new instance on each read, so a rule that takes it may change it freely.
        /// </summary>
        public static CommentBarcodeWriter Default
        {
            get
            {
                return new CommentBarcodeWriter()
                {
                    Format = CommentBarcodeFormat.QR_CODE,
                    Options = new CommentBarcodeOptions() { Width = 100, Height = 100, Margin = 0 }
                };
            }
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public CommentBarcodeFormat Format { get; set; }

        public CommentBarcodeOptions Options { get; set; }
    }

    /// <summary>
    /// Size and quiet zone of a barcode picture, in pixels.
    /// </summary>
    public class CommentBarcodeOptions
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public int Margin { get; set; }
    }

    /// <summary>
    /// Barcode formats, named and numbered as the barcode writer's formats; Unknown means not set.
    /// </summary>
    public enum CommentBarcodeFormat
    {
        Unknown = 0,
        AZTEC = 1,
        CODABAR = 2,
        CODE_39 = 4,
        CODE_93 = 8,
        CODE_128 = 16,
        DATA_MATRIX = 32,
        EAN_8 = 64,
        EAN_13 = 128,
        ITF = 256,
        MAXICODE = 512,
        PDF_417 = 1024,
        QR_CODE = 2048,
        RSS_14 = 4096,
        RSS_EXPANDED = 8192,
        UPC_A = 16384,
        UPC_E = 32768,
        UPC_EAN_EXTENSION = 65536,
        MSI = 131072,
        PLESSEY = 262144,
        IMB = 524288,
        PHARMA_CODE = 1048576
    }
}
